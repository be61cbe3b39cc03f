/*
 * Describes the Streaming component: its component type, names, implementing class in IxleRen.CCM,
 * and the assemblies to reference. The static constructor creates the property collection once
 * from an empty descriptor array, and PropertyCollection returns that shared instance. Unlike the
 * other descriptor-less mappers here (Bundling and Stacking), it also references the Odin runtime
 * component assembly.
 */
using System.ComponentModel;

using IxleRen.Common.Types;
using IxleRen.Common.Utils;

using IxleRen.Repository.TypedDataSet;

namespace IxleRen.Common.Foundation
{
    /// <summary>
    /// Mapper Class for the Streaming Component.
    /// Contains the collection of properties of the Streaming component.
    /// </summary>
    public class ComponentStreamingMapper : AbstractComponentMapper
    {
        #region fields

        /// <summary>
        /// One collection shared by all Streaming mapper instances. It is set once in the static
        /// constructor.
        /// </summary>
        static PropertyDescriptorCollection _propertyCollection;

        #endregion fields

        #region properties

        /// <summary>
        /// The enum value returned here is fixed per mapper class and is the same for every
        /// instance.
        /// </summary>
        public override IxleRenComponentType IxleRenComponentType
        {
            get { return IxleRenComponentType.Streaming; }
        }

        //---------------------------------------------------------------------
        static ComponentStreamingMapper()
        {
            // No descriptors are defined, but the collection is still created.
            var descriptors = new IxleRenPropertyDescriptor[]
                              {
                              };

            // The collection is assigned through the shared helper, with this mapper's own type as
            // the owner.
            _propertyCollection = AbstractMapper.CreatePropertyDescriptorCollection(descriptors, typeof(ComponentStreamingMapper));
        }
        //---------------------------------------------------------------------
        public override string SimpleName
        {
            get { return "Streaming"; }
        }
        //---------------------------------------------------------------------
        public override string DisplayName
        {
            get { return "Streaming"; }
        }
        //---------------------------------------------------------------------
        public override string FullClassName
        {
            // The class named here lives in the IxleRen.CCM assembly returned by AssemblyName.
            get { return "IxleRen.CCM.StreamingComponent"; }
        }
        //---------------------------------------------------------------------
        public override string AssemblyName
        {
            get { return "IxleRen.CCM"; }
        }
        //---------------------------------------------------------------------
        protected override string[] GetAssembliesToReference()
        {
            // Adds the Odin runtime component assembly next to IxleRen.CCM.dll, so the referenced
            // list is longer than the one for Bundling or Stacking.
            return ArrayUtils.Concat<string>(
                base.GetAssembliesToReference(),
                new string[] {
            
            "IxleRen.CCM.dll", "IxleRen.Odin.RuntimeComponent.dll"});
        }
        //---------------------------------------------------------------------
        public override PropertyDescriptorCollection PropertyCollection
        {
            get { return _propertyCollection; }
        }

        #endregion
    }
}
