/*
 * Maps the transfer job item type onto the repository and builds its four property descriptors
 * once, taking column ordinals from typed item and attribute tables. CreateItem lets the base
 * build the item from its rows and then passes the same reference rows to PopulateReferencePool
 * with the transfer job document reference type. The remaining members name the attribute table
 * and key, the typed data set and the single-item procedure, and they declare that the type has no
 * persisted children and is not versioned, which matches the lack of version descriptors here.
 */
using System;
using IxleRen.Common.Types;
using System.ComponentModel;

using IxleRen.Repository.TypedDataSet;

namespace IxleRen.Common.Foundation
{
	/// <summary>
	/// Summary description for TransferJobMapper.
	/// </summary>
  public class TransferJobMapper : AbstractORMapper
	{
		#region Member

		/// <summary>
		/// Shared by every instance and assigned once in the static constructor.
		/// </summary>
		private static PropertyDescriptorCollection fPropertyCollection = null;

		#endregion

		#region Overrides

		static TransferJobMapper()
		{
			// create collection of IxleRenPropertyDescr
			//            (needed for infrastructure -> access to property grid)
			DataSetTransferJob.MrItemDataTable       miDataTable = new DataSetTransferJob.MrItemDataTable();
			// Created only so descriptors can read the item and transfer job attribute column
			// ordinals.
			DataSetTransferJob.MrTransferJobAttrDataTable dataTable   = new DataSetTransferJob.MrTransferJobAttrDataTable();

			// The descriptors are passed inline with no placeholders, so no slot is patched after
			// the array is built.
			fPropertyCollection = AbstractMapper.CreatePropertyDescriptorCollection
				(
					new IxleRenPropertyDescriptor[]
					{
						new IxleRenPropertyDescriptor("description",       "Description",    typeof(string), string.Empty, false,false, true, true, SR.Description,       SR.Common,         RepositoryTable.Item,       miDataTable.ITM_DESCRIPTIONColumn.Ordinal),
						new IxleRenPropertyDescriptor("objectname",        "ObjectName",     typeof(string), string.Empty, true, true,  true, false,SR.Descrobjname,       SR.Identification, RepositoryTable.Item,       miDataTable.ITM_LABELColumn.Ordinal),
            new IxleRenPropertyDescriptor("targetsysteminfo",  "TargetSystemInfo", typeof(string), string.Empty, false,true, false,true, string.Empty,       SR.Common,         RepositoryTable.Attributes, dataTable.TFJ_TARGET_INFOColumn.Ordinal),
						new IxleRenPropertyDescriptor("objectid",          "ObjectId",       typeof(string), string.Empty, true, false, false,false,    SR.Descrid,          SR.Identification, RepositoryTable.Item,       miDataTable.ITM_OIDColumn.Ordinal)						
					},
					typeof(TransferJobMapper)
				);
		}


    /// <summary>
    /// The base call has to come first because PopulateReferencePool works on the item it returns.
    /// The referenceRows array given to base.CreateItem is passed again, together with
    /// RepositoryReferenceType.MrReferenceTransferJobDoc and true.
    /// </summary>
    public override RepositoryItem CreateItem(System.Data.DataRow itemRow, System.Data.DataRow attributeRow, System.Data.DataRow relationAttributeRow, System.Data.DataRow[] referenceRows, long? parentRelationId, bool inheritAttributes, String parentRelationOId, String externalChild)
    {
      RepositoryItem item = base.CreateItem(itemRow, attributeRow, relationAttributeRow, referenceRows, parentRelationId, inheritAttributes, parentRelationOId, externalChild);

      PopulateReferencePool(item, referenceRows, RepositoryReferenceType.MrReferenceTransferJobDoc, true);

      return item;
    }
		
		
    public override PropertyDescriptorCollection PropertyCollection
    {
      get
      {
        return fPropertyCollection;
      }
    }


    public override IxleRenObjectType ObjectType
		{
			get
			{
        return IxleRenObjectType.TransferJob;
			}
		}


    public override String SpecificAttributeDataTableName
    {
      get
      {
        return "MrTransferJobAttr";
      }
    }


    public override string SpecificAttributeTableDatabaseName
		{
			get
			{
				return "MR_TRANSFER_JOB_ATTR";
			}
		}


    public override string SpecificAttributeDataTablePK
    {
      get
      {
        return "TFJ_DBID";
      }
    }


		/// <summary>
		/// Returns a new DataSetTransferJob each time.
		/// </summary>
		public override System.Data.DataSet CreateTypedDataSet()
		{
			return new DataSetTransferJob();
		}
		
		
    public override bool CanHavePersistedChildren
    {
      get
      {
        return false;
      }
    }


    public override string StoredProcedureForSingleItemLoading 
    {
      get
      {
        return "GET_TRANSFERJOB";
      }
    }

    /// <summary>
    /// False for transfer jobs; unlike the postage definition and lookup table mappers, this mapper
    /// defines no vernr or verlabel descriptors.
    /// </summary>
    public override bool IsVersionedType
    {
      get
      {
        return false;
      }
    }


		#endregion
	}
}
