/*
 * Describes the Bundling component to the mapper framework. It supplies the component type, its
 * names, the class and assembly that implement it, the assemblies to reference, and a property
 * collection. The static constructor builds that collection once from an empty descriptor array,
 * so no configurable settings are declared for this component. Every instance's PropertyCollection
 * returns the same shared object.
 */
using System.ComponentModel;

using IxleRen.Common.Types;
using IxleRen.Common.Utils;

using IxleRen.Repository.TypedDataSet;

namespace IxleRen.Common.Foundation
{
    /// <summary>
    /// Mapper Class for the Bundling Component.
    /// Contains the collection of properties of the Bundling component.
    /// </summary>
    public class ComponentBundlingMapper : AbstractComponentMapper
    {
        #region fields

        /// <summary>
        /// Shared by all instances. It is assigned only in the static constructor, which the
        /// runtime runs before any member of the type is first used.
        /// </summary>
        static PropertyDescriptorCollection _propertyCollection;

        #endregion fields

        #region properties

        public override IxleRenComponentType IxleRenComponentType
        {
            get { return IxleRenComponentType.Bundling; }
        }

        //---------------------------------------------------------------------
        static ComponentBundlingMapper()
        {
            // The array is empty, but it still goes through the same helper that mappers with
            // settings use, so the field is filled the same way.
            var descriptors = new IxleRenPropertyDescriptor[]
                              {
                              };

            _propertyCollection = AbstractMapper.CreatePropertyDescriptorCollection(descriptors, typeof(ComponentBundlingMapper));
        }
        //---------------------------------------------------------------------
        public override string SimpleName
        {
            get { return "Bundling"; }
        }
        //---------------------------------------------------------------------
        public override string DisplayName
        {
            get { return "Bundling"; }
        }
        //---------------------------------------------------------------------
        public override string FullClassName
        {
            get { return "IxleRen.CCM.BundlingComponent"; }
        }
        //---------------------------------------------------------------------
        public override string AssemblyName
        {
            get { return "IxleRen.CCM"; }
        }
        //---------------------------------------------------------------------
        protected override string[] GetAssembliesToReference()
        {
            // Combines the base class's assembly list with the component's own file. The file name
            // is AssemblyName followed by ".dll".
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

        #endregion
    }
}
