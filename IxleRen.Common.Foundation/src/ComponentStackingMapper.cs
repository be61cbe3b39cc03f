/*
 * Describes the Stacking component to the mapper framework: its component type, names,
 * implementing class in IxleRen.CCM, and the assemblies to reference. Its property collection is
 * built once in the static constructor from an empty descriptor array, so no settings are
 * declared. The collection is shared by all instances through PropertyCollection.
 */
using System.ComponentModel;

using IxleRen.Common.Types;
using IxleRen.Common.Utils;

using IxleRen.Repository.TypedDataSet;

namespace IxleRen.Common.Foundation
{
    /// <summary>
    /// Mapper Class for the Stacking Component.
    /// Contains collection of properties of the xmlstacking Component.
    /// </summary>
    public class ComponentStackingMapper : AbstractComponentMapper
    {
        /// <summary>
        /// Static and set only by the static constructor, so every instance returns the same
        /// collection object.
        /// </summary>
        static PropertyDescriptorCollection _propertyCollection;

        #region properties

        public override IxleRenComponentType IxleRenComponentType
        {
            get { return IxleRenComponentType.Stacking; }
        }
        
        //---------------------------------------------------------------------
        static ComponentStackingMapper()
        {
            // An empty descriptor array. It still passes through
            // CreatePropertyDescriptorCollection, so the field is filled the same way as in
            // mappers that do declare settings.
            var descriptors = new IxleRenPropertyDescriptor[]
                              {
                              };

            _propertyCollection = AbstractMapper.CreatePropertyDescriptorCollection(descriptors, typeof(ComponentStackingMapper));
        }
        //---------------------------------------------------------------------
        public override string SimpleName
        {
            get { return "Stacking"; }
        }
        //---------------------------------------------------------------------
        public override string DisplayName
        {
            get { return "Stacking"; }
        }
        //---------------------------------------------------------------------
        public override string FullClassName
        {
            // The class named here must exist in the IxleRen.CCM assembly given by AssemblyName.
            get { return "IxleRen.CCM.StackingComponent"; }
        }
        //---------------------------------------------------------------------
        public override string AssemblyName
        {
            get { return "IxleRen.CCM"; }
        }
        //---------------------------------------------------------------------
        protected override string[] GetAssembliesToReference()
        {
            // Appends only IxleRen.CCM.dll to the base list, matching AssemblyName.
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
