/*
 * Maps BOM channels. Eleven descriptors are built once in the static constructor: description,
 * object name, object id, version number and version label read MrItem, and six channel settings
 * read MrBomChannelAttr. Those six are output type (default PDF), delivery interval (0), priority
 * (10), cover-letter flag (false), and the DP name and project. The version number gets a type
 * converter. Channels name no reference table, cannot have persisted children and give only a
 * single-item loading procedure.
 */
using System;
using System.ComponentModel;
using System.Data;
using IxleRen.Common.Types;
using IxleRen.Repository.TypedDataSet;

namespace IxleRen.Common.Foundation
{
	/// <summary>
    /// Mapper for BomChannel objects
    /// </summary>
    public class BomChannelMapper : AbstractORMapper
    {
        #region Class Declarations
        /// <summary>
        /// Shared by all instances and assigned once in the static constructor.
        /// </summary>
        private static readonly PropertyDescriptorCollection fPropertyCollection;
        #endregion

        #region Constructors
        static BomChannelMapper()
        {
            // The typed tables are created only to read the column ordinals used by each
            // descriptor.
            DataSetBomChannel.MrItemDataTable itemTable = new DataSetBomChannel.MrItemDataTable();
            DataSetBomChannel.MrBomChannelAttrDataTable bomChannelAttrTable = new DataSetBomChannel.MrBomChannelAttrDataTable();
            IxleRenPropertyDescriptor[] myProperties = {
				new IxleRenPropertyDescriptor( "description", "Description", typeof(string), string.Empty, false, false, true, true, SR.Description, SR.Common, RepositoryTable.MrItem, itemTable.ITM_DESCRIPTIONColumn.Ordinal ),
				new IxleRenPropertyDescriptor( "objectname", "ObjectName", typeof(string), string.Empty, true, true, true, false, SR.Descrobjname, SR.Identification, RepositoryTable.MrItem, itemTable.ITM_LABELColumn.Ordinal ),
				new IxleRenPropertyDescriptor( "outputtype", "OutputType", typeof(BomOutputType), BomOutputType.PDF, false, false, false, true, SR.BomOutputType, SR.Common, RepositoryTable.MrBomChannelAttr, bomChannelAttrTable.BCL_OUTPUT_TYPEColumn.Ordinal ),
				new IxleRenPropertyDescriptor( "deliveryinterval", "DeliveryInterval", typeof(int), 0, false, false, false, true, SR.DeliveryInterval, SR.Common, RepositoryTable.MrBomChannelAttr, bomChannelAttrTable.BCL_DELIVERY_INTERVALColumn.Ordinal ),
				new IxleRenPropertyDescriptor( "priority", "Priority", typeof(int), 10, false, false, false, true, SR.Priority, SR.Common, RepositoryTable.MrBomChannelAttr, bomChannelAttrTable.BCL_PRIORITYColumn.Ordinal ),
				new IxleRenPropertyDescriptor( "coverletterflag", "CoverLetterFlag", typeof(bool), false, false, false, false, true, SR.CoverletterCreation, SR.Common, RepositoryTable.MrBomChannelAttr, bomChannelAttrTable.BCL_COVER_LETTER_FLAGColumn.Ordinal ),
				new IxleRenPropertyDescriptor( "dpname", "DPName", typeof(string), string.Empty, false, false, false, true, SR.DpName, SR.Common, RepositoryTable.MrBomChannelAttr, bomChannelAttrTable.BCL_DP_NAMEColumn.Ordinal ),
				new IxleRenPropertyDescriptor( "dpproject", "DPProject", typeof(string), string.Empty, false, false, false, true, SR.DpProject, SR.Common, RepositoryTable.MrBomChannelAttr, bomChannelAttrTable.BCL_DP_PROJECTColumn.Ordinal ),
				new IxleRenPropertyDescriptor( "objectid", "ObjectId", typeof(string), string.Empty, true, false, true, false, SR.Descrid, SR.Identification, RepositoryTable.MrItem, itemTable.ITM_OIDColumn.Ordinal ),
				new IxleRenPropertyDescriptor( "vernr", "Version", typeof(int), 0, true, false, true, false, SR.VersionNumber, SR.Identification, RepositoryTable.MrItem, itemTable.ITM_VERSION_NRColumn.Ordinal ),
				new IxleRenPropertyDescriptor( "verlabel", "VersionLabel", typeof(string), string.Empty, true, false, true, false, SR.VersionLabel, SR.Identification, RepositoryTable.MrItem, itemTable.ITM_VERSION_LABELColumn.Ordinal ) 
            };
            // With eleven entries, Length-2 is index 9, the "vernr" descriptor. Appending after
            // verlabel would shift which entry receives the converter.
            myProperties[myProperties.Length-2].SetTypeConverter(PropertyEditorConsts.AssemblyName, PropertyEditorConsts.TypeConverter.VersionNumberTypeConverter);
            // Built after the converter is set, so the shared collection includes it.
            fPropertyCollection = CreatePropertyDescriptorCollection ( myProperties, typeof ( BomChannelMapper ) );
        }

        #endregion
       
        #region IORMapper Members
        public override IxleRenObjectType ObjectType
        {
            get { return IxleRenObjectType.BomChannelPersistent; }
        }

        public override string SimpleName
        {
            get { return "bomchannel"; }
        }
		
		/// <summary>
		/// A fixed display name, separate from the lower-case SimpleName "bomchannel".
		/// </summary>
		public override string DisplayName
		{ 
			get { return "BomChannel"; }
		}

        public override PropertyDescriptorCollection PropertyCollection
        {
            get { return fPropertyCollection; }
        }

		/// <summary>
		/// Called MrBomChannelAttr in the typed dataset and MR_BOM_CHANNEL_ATTR in the database,
		/// with BCL_DBID as its key.
		/// </summary>
		public override string SpecificAttributeDataTableName
		{
			get { return "MrBomChannelAttr"; }
		}

		public override string SpecificAttributeTableDatabaseName
		{
			get { return "MR_BOM_CHANNEL_ATTR"; }
		}

		public override string SpecificAttributeDataTablePK
		{
			get { return "BCL_DBID"; }
		}

		/// <summary>
		/// Each call returns a new dataset of the same typed tables the descriptor ordinals were
		/// read from.
		/// </summary>
		public override DataSet CreateTypedDataSet()
		{
			return new DataSetBomChannel();
		}

        /// <summary>
        /// Channels are stored without child items.
        /// </summary>
        public override bool CanHavePersistedChildren
        {
            get { return false; }
        }

        /// <summary>
        /// Returns null, so no reference table is named for channels.
        /// </summary>
        public override string ReferenceDataTableName
        {
            get { return null; }
        }

		/// <summary>
		/// No hierarchy-loading procedure or table list is overridden here, unlike
		/// ActivationDefinitionMapper and AliasTableMapper.
		/// </summary>
		public override string StoredProcedureForSingleItemLoading
		{
			get {return "GET_BOM_CHANNEL"; }
		}
        #endregion

    }
}
