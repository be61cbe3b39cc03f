/*
 * Describes the CCM registration component and its three folder settings: the request, error and
 * trace directories. The static constructor first stores the trace-directory description text. It
 * then builds three string descriptors, gives each a folder-name editor, and wraps them in a
 * property collection shared by all instances. The remaining overrides supply the component type,
 * names, implementing class and assembly, and the extra assembly to reference.
 */
using System;
using System.ComponentModel;

using IxleRen.Common.Types;
using IxleRen.Common.Utils;

using IxleRen.Repository.TypedDataSet;


namespace IxleRen.Common.Foundation
{
    /// <summary>
    /// Mapper Class for the Harmonical Registration Component.
    /// </summary>    
    public class ComponentRegistrationMapper : AbstractComponentMapper
    {
        #region fields

        static PropertyDescriptorCollection _propertyCollection;
        /// <summary>
        /// Must be assigned before the descriptor array is built. A static readonly string starts
        /// as null, so reading it any earlier would give the trace-directory descriptor a null
        /// description.
        /// </summary>
        private static readonly string _descriptionTraceDirectory;

        #endregion fields

        #region properties

        public override IxleRenComponentType IxleRenComponentType
        {
            get { return IxleRenComponentType.Registration; }
        }

        //---------------------------------------------------------------------
        static ComponentRegistrationMapper()
        {
            // A literal string rather than an SR resource, so this description stays the same
            // whatever SR resources supply for the other two settings.
            _descriptionTraceDirectory = "Base directory path to write trace XMLs to. When not set, no trace XMLs will be written. The trace XMLs represent the intermediate states of the application rules.";

            // All three settings are strings defaulting to String.Empty under the SR.Common
            // category. They pass RepositoryTable.None and -1 where the repository mappers pass a
            // table and a column ordinal.
            var descriptors = new IxleRenPropertyDescriptor[]
           {            
            new IxleRenPropertyDescriptor("requestDirectory", "RequestDirectory", typeof(String), String.Empty, false, true, true, true, SR.Desc_RequestDir, SR.Common, (IxleRen.Common.Types.RepositoryTable)(-1), -1),
            new IxleRenPropertyDescriptor("errorDirectory", "ErrorDirectory", typeof(String), String.Empty, false, true, true, true, SR.Desc_ErrorDir, SR.Common, (IxleRen.Common.Types.RepositoryTable)(-1), -1),
            new IxleRenPropertyDescriptor("traceDirectory", "TraceDirectory", typeof(String), String.Empty, false, true, true, true, _descriptionTraceDirectory, SR.Common, (IxleRen.Common.Types.RepositoryTable)(-1), -1),
           };
            // All three indexes get the same folder-name editor, so here the array order does not
            // change which editor a setting receives. The table argument in the array above is -1
            // cast to RepositoryTable rather than a named enum member.
            descriptors[0].SetEditor(PropertyEditorConsts.AssemblySystemDesign, PropertyEditorConsts.UI.FolderNameEditor);
            descriptors[1].SetEditor(PropertyEditorConsts.AssemblySystemDesign, PropertyEditorConsts.UI.FolderNameEditor);
            descriptors[2].SetEditor(PropertyEditorConsts.AssemblySystemDesign, PropertyEditorConsts.UI.FolderNameEditor);

            // Runs once and only after the editors are set, so every instance sees the same three
            // configured descriptors.
            _propertyCollection = AbstractMapper.CreatePropertyDescriptorCollection(descriptors, typeof(ComponentRegistrationMapper));
        }
        //---------------------------------------------------------------------
        public override string SimpleName
        {
            // SimpleName and DisplayName differ in wording ("ccmregistration" versus "CCM
            // Registration"), so neither can be derived from the other or from the class name.
            get { return "ccmregistration"; }
        }
        //---------------------------------------------------------------------
        public override string DisplayName
        {
            get { return "CCM Registration"; }
        }
        //---------------------------------------------------------------------
        public override string FullClassName
        {
            get { return "IxleRen.CCM.RegistrationComponent"; }
        }
        //---------------------------------------------------------------------
        public override string AssemblyName
        {
            get { return "IxleRen.CCM"; }
        }
        //---------------------------------------------------------------------
        protected override string[] GetAssembliesToReference()
        {
            // Adds only IxleRen.CCM.dll, the file that matches AssemblyName.
            return ArrayUtils.Concat<string>(
                base.GetAssembliesToReference(),
                new string[] {
            
            "IxleRen.CCM.dll"});
        }
        //---------------------------------------------------------------------
        public override PropertyDescriptorCollection PropertyCollection
        {
            get { return _propertyCollection; }
        }

        #endregion properties

    } // class ComponentRegistrationMapper
} // namespace
