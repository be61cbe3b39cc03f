using System;
using System.ComponentModel;
using System.Data;

using IxleRen.Common.Types;
using IxleRen.Common.Utils;
using IxleRen.Repository.TypedDataSet;

namespace IxleRen.Common.Foundation
{
    /// <summary>
    /// Mapper für DataProviderDefinitions
    /// </summary>
    public class DataProviderDefinitionMapper : AbstractORMapper
    {

        /// <summary>
        /// Filled once by the static constructor.
        /// </summary>
        private static PropertyDescriptorCollection fPropertyCollection;

        /// <summary>
        /// A view's select: its name, the tables (FROM clause) its columns and conditions read, and
        /// the rows of one page.
        /// </summary>
        static DataProviderDefinitionMapper()
        {
            DataSetDataProviderDefinition.MrItemDataTable itemDataTable = new DataSetDataProviderDefinition.MrItemDataTable();
            IxleRenPropertyDescriptor[] descriptors = new IxleRenPropertyDescriptor[]
            {
				new IxleRenPropertyDescriptor("objectname", "ObjectName", typeof(string), string.Empty, false, false, true, false, SR.Descrobjname, SR.Identification, RepositoryTable.MrItem, itemDataTable.ITM_LABELColumn.Ordinal),
				new IxleRenPropertyDescriptor("description", "Description", typeof(string), string.Empty, false, false, true, true, SR.Description, SR.Common, RepositoryTable.MrItem, itemDataTable.ITM_DESCRIPTIONColumn.Ordinal),
				new IxleRenPropertyDescriptor("tables", "Tables", typeof(string), string.Empty, false, false, true, true, SR.Description, SR.Common, RepositoryTable.None, -1),
				new IxleRenPropertyDescriptor("rowsperpage", "RowsPerPage", typeof(int), 50, false, false, true, true, SR.RowsPerPage, SR.Common, RepositoryTable.None, -1)
            };
            fPropertyCollection = CreatePropertyDescriptorCollection(descriptors, typeof(DataProviderDefinitionMapper));
        }


        /// <summary>
        /// Gets the DataSetDataProviderDefinition properties
        /// </summary>
        public override PropertyDescriptorCollection PropertyCollection
        {
            // Returns the shared static collection, so every instance of this mapper sees the same
            // descriptors.
            get { return fPropertyCollection; }
        }

        /// <summary>
        /// Gets the IxleRen object Type.
        /// </summary>
        public override IxleRenObjectType ObjectType
        {
            get { return IxleRenObjectType.DataProviderDefinition; }
        }

        /// <summary>
        /// Gets the Assembly, in which the runtime object is located.
        /// </summary>
        public override string AssemblyName
        {
            get { return "IxleRen.DataProvider"; }
        }

        /// <summary>
        /// Gets the assemblies to reference.
        /// </summary>
        /// <returns></returns>
        protected override string[] GetAssembliesToReference()
        {
            // Appends the data provider assembly to the base list, keeping the base assemblies
            // first; the base list is not replaced.
            return ArrayUtils.Concat(new string[][] { base.GetAssembliesToReference(), new string[] { "IxleRen.DataProvider.dll" } });
        }

        /// <summary>
        /// Gets the runtime object C# class name.
        /// </summary>
        public override string FullClassName
        {
            get { return "IxleRen.DataProvider.DataProviderDefinition"; }
        }

        /// <summary>
        /// Gets the simple name of the class.
        /// </summary>
        public override string SimpleName
        {
            get { return "dataproviderdefinition"; }
        }

        /// <summary>
        /// Gets the displayed name of the class.
        /// </summary>
        public override string DisplayName
        {
            get { return "DataProviderDefinition"; }

        }

        /// <summary>
        /// Gets the name for the attribute table (as defined in the GetTableName enum).
        /// </summary>
        public override string SpecificAttributeDataTableName
        {
            // This name must match the attribute table of DataSetDataProviderDefinition, while the
            // next property gives the database table; both have to change together.
            get { return "MrDataProviderDefinitionAttr"; }
        }

        /// <summary>
        /// Gets the specific attribute table database name.
        /// </summary>
        public override string SpecificAttributeTableDatabaseName
        {
            get { return "MR_DATA_PROVIDER_DEF_ATTR"; }
        }

        /// <summary>
        /// Gets the primary key of the attribut data table.
        /// </summary>
        public override string SpecificAttributeDataTablePK
        {
            // Key column joining the attribute table rows to their item; the DPD prefix ties it to
            // this table only.
            get { return "DPD_DBID"; }
        }

        /// <summary>
        /// Gets the stored procedure for loading a mapped object.
        /// </summary>
        public override string StoredProcedureForSingleItemLoading
        {
            get { return "GET_DATA_PROVIDER_DEFINITION"; }
        }

        /// <summary>
        /// Creates the typed data set for the mapped data.
        /// </summary>
        /// <returns></returns>
        public override DataSet CreateTypedDataSet()
        {
            return new DataSetDataProviderDefinition();
        }

        /// <summary>
        ///  Indicates, if the mapper supports persistence (Save(...)) of children of the created class or not.
        /// </summary>
        public override bool CanHavePersistedChildren
        {
            get
            {
                // With false, children of a data provider definition are not saved through this
                // mapper.
                return false;
            }
        }

        /// <summary>
        /// Indicates, if the automatic creation of the stored procedure should really be executed or not.
        /// </summary>
        public override bool CreateGetStoredProcedure
        {
            // Returning false skips the automatic creation of GET_DATA_PROVIDER_DEFINITION, so
            // that procedure has to exist in the database already.
            get { return false; }
        }

        /// <summary>
        /// Creates a runtime object of given Type (given by the mapper).
        /// </summary>
        /// <param name="itemRow">The item row, containg the object's identifying data.</param>
        /// <param name="attributeRow">The attribute row, containing the object's attribute data.</param>
        /// <param name="relationAttributeRow">The relation attribute row, containing the object's relation attribute data, of <c>null</c> if not existing.</param>
        /// <param name="referenceRows">The reference rows, describing the objects references to other objects or <c>null</c>, if no references exist.</param>
        /// <param name="parentRelationId">The parent relation id, of <c>null</c> if the object is a root element.</param>
        /// <param name="inheritAttributes">if set to <c>true</c> the object and all child object will inherit the attribute values of their parents if set.</param>
        /// <param name="parentRelationOId">The OID of the parent relation; or String.Empty if unknown or NA.</param>
        /// <param name="externalChild">Set to any value other than <see cref="String.Empty"/> to get into the <see cref="RepositoryItem.ExternalChild"/> property.</param>
        /// <returns>
        /// The created runtime object of given Type.
        /// </returns>
        public override RepositoryItem CreateItem(System.Data.DataRow itemRow, System.Data.DataRow attributeRow, System.Data.DataRow relationAttributeRow, System.Data.DataRow[] referenceRows, Int64? parentRelationId, bool inheritAttributes, string parentRelationOId, string externalChild)
        {
            // The base class builds the item first; the reference pool can only be filled once the
            // item exists.
            RepositoryItem item = base.CreateItem(itemRow, attributeRow, relationAttributeRow, referenceRows, parentRelationId, inheritAttributes, parentRelationOId, externalChild);
            // referenceRows may be null when the definition has no references, so
            // PopulateReferencePool receives the same null the caller passed.
            this.PopulateReferencePool(item, referenceRows);
            return item;
        }

        /// <summary>
        /// create new objects with reference attriutes with deleted reference for UI, explorer
        /// </summary>
        public override bool MarkAllReferencesAsDeletedIfLoadingDataSet
        {
            // With true, references loaded with a data set start out marked as deleted for the UI
            // and explorer.
            get { return true; }
        }

    }
}
