using System;
using System.ComponentModel;
using System.Data;
using IxleRen.Common.Types;
using IxleRen.Common.Utils;
using System.Reflection;

namespace IxleRen.Common.Foundation
{
    /// <summary>
    /// Mapper for XWS Data Selection Manager.
    /// </summary>
    public class ComponentXwsSelectionExecuterMapper : AbstractComponentMapper
    {
        /// <summary>
        /// Set once in the static constructor; it holds no descriptors.
        /// </summary>
        static PropertyDescriptorCollection fPropertyCollection;

        static ComponentXwsSelectionExecuterMapper()
        {
            fPropertyCollection = AbstractMapper.CreatePropertyDescriptorCollection(new IxleRenPropertyDescriptor[] { }, typeof(ComponentXwsSelectionExecuterMapper));
        }

        /// <summary>
        /// Gets the IxleRen Component Type.
        /// </summary>
        public override IxleRenComponentType IxleRenComponentType
        {
            get { return IxleRenComponentType.XwsDataSelectionManager; }
        }

        /// <summary>
        /// Gets the simple name of the class.
        /// </summary>
        public override string SimpleName
        {
            get { return "xwsdataselection"; }
        }

        /// <summary>
        /// Gets the displayed name of the class.
        /// </summary>
        public override string DisplayName
        {
            get { return "XwsDataSelectionManager"; }
        }

        /// <summary>
        /// Gets the runtime object C# class name.
        /// </summary>
        public override string FullClassName
        {
            // Resolved in IxleRen.Xdata.RuntimeComponent, which AssemblyName returns and
            // GetAssembliesToReference lists.
            get { return "IxleRen.Xdata.RuntimeComponent.XwsDataSelectionManager"; }
        }

        /// <summary>
        /// Gets the Assembly, in which this Mapper resides.
        /// </summary>
        public override string AssemblyName
        {
            get { return "IxleRen.Xdata.RuntimeComponent"; }
        }

        /// <summary>
        /// Gets the properties.
        /// </summary>
        /// <returns></returns>
        public override PropertyDescriptorCollection PropertyCollection
        {
            get { return fPropertyCollection; }
        }

        #region IMapper implementation

        /// <summary>
        /// Gets the assemblies to reference.
        /// </summary>
        /// <returns></returns>
        protected override string[] GetAssembliesToReference()
        {
            // Adds the runtime component and the Xdata types assemblies after the base list, so
            // code referring to the manager type can resolve both.
            return ArrayUtils.Concat(new string[][] { base.GetAssembliesToReference(), new string[] { "IxleRen.Xdata.RuntimeComponent.dll", "IxleRen.Xdata.Types.dll" } });
        }
        #endregion
    }
}
