/*
 * Describes the data selection component. Its implementing class is DataSelectionManager in
 * IxleRen.Xdata.RuntimeComponent, rather than a class in IxleRen.CCM as with several other
 * component mappers. It supplies the component type, names and assembly, returns its property
 * collection from a static field, and adds the runtime component file to the references.
 */
using System;
using System.ComponentModel;
using IxleRen.Common.Types;
using IxleRen.Common.Utils;

using IxleRen.Repository.TypedDataSet;

namespace IxleRen.Common.Foundation
{
    /// <summary>
    /// Mapper Class for the DataSelectionManager Component.
    /// Contains collection of properties of the DataSelectionManager Component.
    /// </summary>
    public class ComponentSelectionExecuterMapper : AbstractComponentMapper
    {
        #region Fields

        /// <summary>
        /// Static, so one value is shared by every instance of this mapper. PropertyCollection
        /// returns it unchanged.
        /// </summary>
        private static PropertyDescriptorCollection fPropertyCollection;
        
        #endregion Fields

        #region Properties

        //---------------------------------------------------------------------
        public override IxleRenComponentType IxleRenComponentType
        {
            get { return IxleRenComponentType.DataSelection; }
        }

        //---------------------------------------------------------------------
        public override string SimpleName
        {
            // The lower-case SimpleName "dataselection" and the DisplayName "DataSelectionManager"
            // are independent strings; changing one does not change the other.
            get { return "dataselection"; }
        }

        //---------------------------------------------------------------------
        public override string DisplayName
        {
            get { return "DataSelectionManager"; }
        }

        //---------------------------------------------------------------------
        public override string FullClassName
        {
            // FullClassName must name a type inside the assembly given by AssemblyName.
            // IxleRen.Xdata.RuntimeComponent.dll is the matching file that
            // GetAssembliesToReference adds.
            get { return "IxleRen.Xdata.RuntimeComponent.DataSelectionManager"; }
        }

        //---------------------------------------------------------------------
        public override string AssemblyName
        {
            get { return "IxleRen.Xdata.RuntimeComponent"; }
        }

        //---------------------------------------------------------------------
        public override PropertyDescriptorCollection PropertyCollection
        {
            get { return fPropertyCollection; }
        }

        #endregion


        #region Protected Methods

        //---------------------------------------------------------------------
        protected override String[] GetAssembliesToReference()
        {
            // Combines the base class's list with the single runtime component file.
            return ArrayUtils.Concat<string>(
                base.GetAssembliesToReference(), 
                new string[] {                
                "IxleRen.Xdata.RuntimeComponent.dll"});
        }

        #endregion Protected Methods

    } // class ComponentSelectionExecuterMapper
} // namespace
