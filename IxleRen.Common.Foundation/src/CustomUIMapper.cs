/*
 * Maps the CustomUI repository object to its typed data set and to the CustomUI class in
 * IxleRen.TextSystem. The static constructor reads column ordinals from empty typed data tables
 * and binds six descriptors to the item table or the CustomUI attribute table. It attaches a
 * version type converter by index and builds one collection shared by all instances. The other
 * overrides name the attribute table in the data set and the database, its key column, the data
 * set factory and the single-item stored procedure.
 */
using System;
using System.ComponentModel;
using System.Data;

using IxleRen.Common.Types;
using IxleRen.Common.Utils;

using IxleRen.Repository.TypedDataSet;

namespace IxleRen.Common.Foundation
{
    /// <summary>
    /// Mapper class for the CustomUI.
    /// Contains collection of properties of the CustomUI.
    /// </summary>
    public class CustomUIMapper : AbstractORMapper
    {
        #region fields

        static PropertyDescriptorCollection fPropertyCollection;

        #endregion fields

        #region properties

        static CustomUIMapper()
        {
            // Created only so their Ordinal values can be read. They come from DataSetCustomUI,
            // the same type CreateTypedDataSet returns.
            IxleRen.Repository.TypedDataSet.DataSetCustomUI.MrItemDataTable itemDataTable = new IxleRen.Repository.TypedDataSet.DataSetCustomUI.MrItemDataTable();
            IxleRen.Repository.TypedDataSet.DataSetCustomUI.MrCustomUIAttrDataTable attrDataTable = new IxleRen.Repository.TypedDataSet.DataSetCustomUI.MrCustomUIAttrDataTable();

            // Only "customui" (index 3) reads from MrCustomUIAttr. The other five read from MrItem
            // columns for the label, OID, description, version number and version label. Compared
            // with ConditionMapper, Description has its third flag set to true here.
            var descriptors = new IxleRenPropertyDescriptor[]{
            new IxleRenPropertyDescriptor("objectname", "ObjectName", typeof(String) ,String.Empty, true, true, true, false, SR.Descrobjname, SR.Identification, RepositoryTable.MrItem, itemDataTable.ITM_LABELColumn.Ordinal),
            new IxleRenPropertyDescriptor("objectid","ObjectId", typeof(String), String.Empty, true, false, false, false, SR.Descrid, SR.Identification, RepositoryTable.MrItem, itemDataTable.ITM_OIDColumn.Ordinal ),
            new IxleRenPropertyDescriptor("description", "Description", typeof(String), String.Empty, false, false, true, true, SR.Description, SR.Common, RepositoryTable.MrItem, itemDataTable.ITM_DESCRIPTIONColumn.Ordinal),
            new IxleRenPropertyDescriptor("customui", "CustomUI", typeof(String), String.Empty, false, false, false, true, SR.Descr_CustomUI, SR.Common, RepositoryTable.MrCustomUIAttr, attrDataTable.CUI_CUSTOM_UIColumn.Ordinal),
            new IxleRenPropertyDescriptor("vernr","Version", typeof(Int32), 0, true, false, true, false, SR.VersionNumber, SR.Identification, RepositoryTable.MrItem, itemDataTable.ITM_VERSION_NRColumn.Ordinal),
            new IxleRenPropertyDescriptor("verlabel","VersionLabel", typeof(String), String.Empty, true, false, true, false, SR.VersionLabel, SR.Identification, RepositoryTable.MrItem, itemDataTable.ITM_VERSION_LABELColumn.Ordinal)
            };

            // Index 4 is "vernr" (Version). Adding or moving a descriptor before it would move the
            // converter onto a different setting.
            descriptors[4].SetTypeConverter(PropertyEditorConsts.AssemblyName, PropertyEditorConsts.TypeConverter.VersionNumberTypeConverter);

            // Called last, so the stored collection already holds the descriptor with the version
            // converter.
            fPropertyCollection = AbstractMapper.CreatePropertyDescriptorCollection(descriptors, typeof(CustomUIMapper));
        }
        //---------------------------------------------------------------------
        public override IxleRenObjectType ObjectType
        {
            get { return IxleRenObjectType.CustomUI; }
        }
        //---------------------------------------------------------------------
        public override string AssemblyName
        {
            // The assembly named here must contain the type given by FullClassName.
            get { return "IxleRen.TextSystem"; }
        }
        //---------------------------------------------------------------------
        public override string FullClassName
        {
            get { return "IxleRen.TextSystem.CustomUI"; }
        }
        //---------------------------------------------------------------------
        public override string SimpleName
        {
            get { return "customui"; }
        }
        //---------------------------------------------------------------------
        public override string DisplayName
        {
            get { return "CustomUI"; }
        }
        //---------------------------------------------------------------------
        public override PropertyDescriptorCollection PropertyCollection
        {
            get { return fPropertyCollection; }
        }
        //---------------------------------------------------------------------
        public override string SpecificAttributeDataTableName
        {
            // The typed table MrCustomUIAttr supplied the CUI_CUSTOM_UI ordinal above, and
            // MR_CUSTOM_UI_ATTR is the matching database name.
            get { return "MrCustomUIAttr"; }
        }
        //---------------------------------------------------------------------
        public override string SpecificAttributeTableDatabaseName
        {
            get { return "MR_CUSTOM_UI_ATTR"; }
        }
        //---------------------------------------------------------------------
        public override string SpecificAttributeDataTablePK
        {
            // The key column uses the same CUI_ prefix as the attribute column bound above.
            get { return "CUI_DBID"; }
        }
        //---------------------------------------------------------------------
        public override DataSet CreateTypedDataSet()
        {
            // A new DataSetCustomUI is returned on each call, so callers do not share data set
            // instances.
            return new DataSetCustomUI();
        }
        //---------------------------------------------------------------------
        public override bool CanHavePersistedChildren
        {
            get { return false; }
        }
        //---------------------------------------------------------------------
        public override string ReferenceDataTableName
        {
            // Returning null means this mapper names no reference data table.
            get { return null; }
        }
        //---------------------------------------------------------------------
        public override string StoredProcedureForSingleItemLoading
        {
            // The stored procedure name used when loading one CustomUI item.
            get { return "GET_CUSTOM_UI"; }
        }

        #endregion properties

    } // class CustomUIMapper
} // namespace
