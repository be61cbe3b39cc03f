/*
 * Maps the Condition repository object to its typed data set and to the MonalisaCondition class.
 * The static constructor creates empty typed data tables only to read column ordinals from them.
 * Each descriptor is bound to the item table or the condition attribute table by those ordinals. A
 * type converter is then attached to the version descriptor by array index, and the collection is
 * built once for all instances. The remaining overrides give the attribute table's data set name,
 * database name and key column, the typed data set factory, and the stored procedure that loads
 * one item.
 */
using System;
using System.ComponentModel;

using IxleRen.Common.Types;
using IxleRen.Common.Utils;

using System.Data;

using IxleRen.Repository.TypedDataSet;

namespace IxleRen.Common.Foundation
{
    /// <summary>
    /// Mapper Class for the Condition Script.
    /// Contains the collection of properties of the Condition script.
    /// </summary>
    public class ConditionMapper : AbstractORMapper
    {
        #region fields

        /// <summary>
        /// Static, so every ConditionMapper instance shares the descriptors and their column
        /// bindings.
        /// </summary>
        static PropertyDescriptorCollection fPropertyCollection;

        #endregion fields

        #region properties
        static ConditionMapper()
        {
            // These tables are instantiated only so that their column Ordinal values can be read.
            // The ordinals link each descriptor to a column position, and reordering columns in
            // the typed data set changes which column a descriptor maps to.
            IxleRen.Repository.TypedDataSet.DataSetCondition.MrItemDataTable itemDataTable = new IxleRen.Repository.TypedDataSet.DataSetCondition.MrItemDataTable();
            IxleRen.Repository.TypedDataSet.DataSetCondition.MrConditionAttrDataTable attrDataTable = new IxleRen.Repository.TypedDataSet.DataSetCondition.MrConditionAttrDataTable();

            // Descriptors 0 and 2 read from MrConditionAttr; the rest read from MrItem. Condition
            // code and context are grouped under SR.Common, while name, id and version fields are
            // under SR.Identification. Context is enum-typed and defaults to Undefined, and
            // Version is an Int32 defaulting to 0.
            var descriptors = new IxleRenPropertyDescriptor[]{
            new IxleRenPropertyDescriptor("conditioncode", "ConditionCode", typeof(String), String.Empty, false, false, false, true, SR.Condition, SR.Common, RepositoryTable.MrConditionAttr, attrDataTable.COA_CONDITION_CODEColumn.Ordinal),
            new IxleRenPropertyDescriptor("description", "Description", typeof(String), String.Empty, false, false, false, true, SR.Description, SR.Common, RepositoryTable.MrItem, itemDataTable.ITM_DESCRIPTIONColumn.Ordinal),
            new IxleRenPropertyDescriptor("context", "Context", typeof(ScriptAndConditionContext), ScriptAndConditionContext.Undefined, false, false, true, true, SR.ContextDesc, SR.Common, RepositoryTable.MrConditionAttr, attrDataTable.COA_CONTEXTColumn.Ordinal),
            new IxleRenPropertyDescriptor("objectname", "ObjectName", typeof(String) ,String.Empty, true, true, true, false, SR.Descrobjname, SR.Identification, RepositoryTable.MrItem, itemDataTable.ITM_LABELColumn.Ordinal),
            new IxleRenPropertyDescriptor("objectid","ObjectId", typeof(String), String.Empty, true, false, false, false, SR.Descrid, SR.Identification, RepositoryTable.MrItem, itemDataTable.ITM_OIDColumn.Ordinal ),
            new IxleRenPropertyDescriptor("vernr","Version", typeof(Int32), 0, true, false, true, false, SR.VersionNumber, SR.Identification, RepositoryTable.MrItem, itemDataTable.ITM_VERSION_NRColumn.Ordinal),
            new IxleRenPropertyDescriptor("verlabel","VersionLabel", typeof(String), String.Empty, true, false, true, false, SR.VersionLabel, SR.Identification, RepositoryTable.MrItem, itemDataTable.ITM_VERSION_LABELColumn.Ordinal)
            };

            // Index 5 is "vernr" (Version). In CustomUIMapper the same descriptor sits at index 4,
            // so the index is specific to this array's order.
            descriptors[5].SetTypeConverter(PropertyEditorConsts.AssemblyName, PropertyEditorConsts.TypeConverter.VersionNumberTypeConverter);

            // Built after the type converter is attached, so the Version descriptor carries it in
            // the stored collection.
            fPropertyCollection = AbstractMapper.CreatePropertyDescriptorCollection(descriptors, typeof(ConditionMapper));
        }
        //---------------------------------------------------------------------
        public override string AssemblyName
        {
            get { return "IxleRen.Monalisa"; }
        }
        //---------------------------------------------------------------------
        public override String FullClassName
        {
            get { return "IxleRen.Monalisa.MonalisaCondition"; }
        }
        //---------------------------------------------------------------------
        public override String SimpleName
        {
            get { return "condition"; }
        }
        //---------------------------------------------------------------------
        public override String DisplayName
        {
            get { return "Condition"; }
        }
        //---------------------------------------------------------------------
        public override IxleRenObjectType ObjectType
        {
            get { return IxleRenObjectType.Condition; }
        }
        //---------------------------------------------------------------------
        public override PropertyDescriptorCollection PropertyCollection
        {
            get { return fPropertyCollection; }
        }
        //---------------------------------------------------------------------
        public override string SpecificAttributeDataTableName
        {
            // Equals the typed table name MrConditionAttr, whose columns supplied the ordinals
            // above. MR_CONDITION_ATTR is its database counterpart.
            get { return "MrConditionAttr"; }
        }
        //---------------------------------------------------------------------
        public override string SpecificAttributeTableDatabaseName
        {
            get { return "MR_CONDITION_ATTR"; }
        }
        //---------------------------------------------------------------------
        public override string SpecificAttributeDataTablePK
        {
            // The key column shares the COA_ prefix with the COA_CONDITION_CODE and COA_CONTEXT
            // columns bound above.
            get { return "COA_DBID"; }
        }
        //---------------------------------------------------------------------
        public override DataSet CreateTypedDataSet()
        {
            // Returns a new DataSetCondition on every call, the same typed data set whose nested
            // tables supplied the column ordinals.
            return new DataSetCondition();
        }
        //---------------------------------------------------------------------
        public override bool CanHavePersistedChildren
        {
            // Conditions are declared to have no persisted children.
            get { return false; }
        }
        //---------------------------------------------------------------------
        public override string ReferenceDataTableName
        {
            // Null means this mapper names no reference data table.
            get { return null; }
        }
        //---------------------------------------------------------------------
        public override string StoredProcedureForSingleItemLoading
        {
            // The stored procedure name used to load one condition item.
            get { return "GET_CONDITION"; }
        }

        #endregion properties

    } // class ConditionMapper
} // namespace
