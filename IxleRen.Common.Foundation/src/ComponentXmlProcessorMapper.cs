using System;
using System.Data;
using System.ComponentModel;

using IxleRen.Common.Types;
using IxleRen.Common.Utils;

namespace IxleRen.Common.Foundation
{
    /// <summary>
    /// Mapper to handle the xml file processor component.
    /// </summary>
    public class ComponentXmlProcessorMapper : AbstractComponentMapper
    {
        /// <summary>
        /// Gets the ixleren component type.
        /// </summary>
        /// <value>The ixleren component type.</value>
        public override IxleRenComponentType IxleRenComponentType
        {
            get
            {
                // This value ties the mapper to the xml file processor component type.
                return IxleRenComponentType.XmlFileProcessor;
            }
        }
        
        /// <summary>
        /// Built once in the static constructor and shared by all instances.
        /// </summary>
        private static PropertyDescriptorCollection fPropertyCollection;
        
        /// <summary>
        /// Initializes the <see cref="ComponentXmlProcessorMapper"/> class.
        /// Defines the Property Collection.
        /// </summary>
        static ComponentXmlProcessorMapper()
        {
            // Both settings use Undefined, so no repository column stores them. They are grouped
            // under the Identification category.
            fPropertyCollection = 
                CreatePropertyDescriptorCollection(
                                                   new IxleRenPropertyDescriptor[] {
                                                        new IxleRenPropertyDescriptor(
                                                         "searchdirectory",
                                                         "SearchDirectory",
                                                         typeof(string), 
                                                         string.Empty,
                                                         false,
                                                         true,
                                                         true,
                                                         true,
                                                         SR.Descr_SearchDirectory,
                                                         SR.Identification,
                                                         IxleRen.Common.Types.RepositoryTable.Undefined),
                                                         new IxleRenPropertyDescriptor(
                                                         "jobelementpath",
                                                         "JobElementPath",
                                                         typeof(string), 
                                                         string.Empty,
                                                         false,
                                                         true,
                                                         true,
                                                         true,
                                                         SR.Descr_JobElementPath,
                                                         SR.Identification,
                                                         IxleRen.Common.Types.RepositoryTable.Undefined)
                                                   },
                                                   typeof(ComponentXmlProcessorMapper));
        }

        /// <summary>
        /// The single version of a database table, which stores the Types's name in a
        /// simple and unique way.
        /// </summary>
        public override string SimpleName
        {
            // Generated code relies on this name.
            get { return "xmljobprocessor"; }
        }
		
		
		/// <summary>
		/// Name of Type to be created on a PS
		/// </summary>
		public override string DisplayName
		{
			// This overrides the base DisplayName with a fixed label.
			get { return "XmlJobProcessor"; }
		}
		

        /// <summary>
        /// the class name of this mapper
        /// </summary>
        public override string FullClassName
        {
            // The class name and the assembly name below must name the same type, or it cannot be
            // resolved.
            get {return @"IxleRen.Context.Utils.XmlFileProcessor";}
        }
		
		
        /// <summary>
        /// the name of the assembly, were the type mapped here can be found.
        /// </summary>
        public override string AssemblyName
        {
            // This assembly must match the dll added in GetAssembliesToReference.
            get {return "IxleRen.Context.Utils"; }
        }

        
        /// <summary>
        /// The name of an editor for this type
        /// </summary>
        public override string EditorClassName
        {
            // The editor type is resolved together with EditorAssemblyName.
            get { return "IxleRen.Context.Utils.Editors.XmlFileProcessorSettingsEditor"; }
        }
        
                
        /// <summary>
        /// the name of the assembly, were the editor mapped here can be found.
        /// </summary>
        public override string EditorAssemblyName
        {
            // This is the assembly that contains the editor class named above.
            get {return "IxleRen.Context.Utils.Editors"; }
        }
		
		
		/// <summary>
		/// Property Collection
		/// </summary>
		public override PropertyDescriptorCollection PropertyCollection
		{
			// This returns the shared collection built in the static constructor.
			get { return fPropertyCollection; }
		}
        
		
        /// <summary>
        /// Gets the assemblies to reference.
        /// </summary>
        /// <returns>All assemblies which are required.</returns>
        protected override string[] GetAssembliesToReference()
        {
            // The processor assembly is added after the base references. Leaving it out would drop
            // the assembly that contains FullClassName.
            return ArrayUtils.Concat(base.GetAssembliesToReference(),new string [] {"IxleRen.Context.Utils.dll"});
        }
    }
}
