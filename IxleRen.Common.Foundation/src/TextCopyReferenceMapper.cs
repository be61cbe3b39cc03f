/*
 * Maps the text copy reference type, a text mapper, onto its class in the text system namespace
 * and onto the repository. It names the attribute table under its data set and database names, the
 * table's key column, the typed data set to create and the single-item stored procedure. It
 * declares that the type has no persisted children.
 */
using System.ComponentModel;
using System.ComponentModel.Design;

using IxleRen.Common.Types;
using IxleRen.Repository.TypedDataSet;

namespace IxleRen.Common.Foundation
{
  public class TextCopyReferenceMapper : AbstractTextMapper
  {
    #region Member
    private static PropertyDescriptorCollection fPropertyCollection = null;
    #endregion

    #region AbstractMapper overrides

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
        return "IxleRen.Calvetro.TextSystem.TextCopyReference";
      }
    }


    public override string SimpleName
    {
      get
      {
        return "textcopyreference";
      }
    }


    public override string DisplayName
    {
      get
      {
        return "TextCopyReference";
      }
    }


    public override IxleRenObjectType ObjectType
    {
      get
      {
        return IxleRenObjectType.TextCopyReference;
      }
    }


    /// <summary>
    /// False, so a text copy reference carries no children of its own in the repository.
    /// </summary>
    public override bool CanHavePersistedChildren
    {
      get
      {
        return false;
      }
    }


    public override string SpecificAttributeDataTableName
    {
      get
      {
        return "MrTextCopyRefAttr";
      }
    }


    public override string SpecificAttributeTableDatabaseName
    {
      get
      {
        return "MR_TEXT_COPY_REF_ATTR";
      }
    }


    public override string SpecificAttributeDataTablePK
    {
      get
      {
        return "TCR_DBID";
      }
    }


    /// <summary>
    /// Returns a new, empty DataSetTextCopyReference each time.
    /// </summary>
    public override System.Data.DataSet CreateTypedDataSet()
    {
      return new DataSetTextCopyReference();
    }

    public override string StoredProcedureForSingleItemLoading 
    {
      get
      {
        return "GET_TEXT_COPY_REFERENCE";
      }
    }

    #endregion
  }
}
