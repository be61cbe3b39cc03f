/*
 * Maps the text data reference type, a text mapper, onto its text system class and onto the
 * repository: its attribute table by data set name and database name, the key column, the typed
 * data set and the single-item loading procedure. The type declares no persisted children.
 */
using System.ComponentModel;
using System.ComponentModel.Design;

using IxleRen.Common.Types;
using IxleRen.Repository.TypedDataSet;


namespace IxleRen.Common.Foundation
{
	public class TextDataReferenceMapper:AbstractTextMapper
	{
    #region Member
    private static PropertyDescriptorCollection fPropertyCollection = null;
    #endregion



		#region AbstractOMapper overrides

		public override string SpecificAttributeDataTableName
		{
			get
			{
				return "MrTextDataRefAttr";
			}
		}


    public override string SpecificAttributeTableDatabaseName
		{
			get
			{
				return "MR_TEXT_DATA_REF_ATTR";
			}
		}


    public override PropertyDescriptorCollection PropertyCollection
    {
      get
      {
        return fPropertyCollection;
      }
    }


    public override string FullClassName
    {
      get
      {
        return "IxleRen.Calvetro.TextSystem.TextDataReference";
      }
    }


		/// <summary>
		/// Unlike the class name, both SimpleName and DisplayName leave out the word Text.
		/// </summary>
		public override string SimpleName
		{
			get
			{
				return "datareference";
			}
		}

    public override string DisplayName
    {
      get
      {
        return "DataReference";
      }
    }

		
    public override IxleRenObjectType ObjectType
		{
			get
			{
        return IxleRenObjectType.TextDataReference;
			}
		}


    public override string SpecificAttributeDataTablePK
		{
			get
			{
				return "TDL_DBID";
			}
		}


		/// <summary>
		/// Returns a new DataSetTextDataReference each time.
		/// </summary>
		public override System.Data.DataSet CreateTypedDataSet()
		{
			return new DataSetTextDataReference();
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
        return "GET_TEXT_DATA_REFERENCE";
      }
    }

		#endregion
	}
}
