/*
 * Maps the text document reference type, a text mapper, onto its text system class and onto the
 * repository. It names the attribute table in both spellings, the key column, the typed data set
 * and the single-item stored procedure. The type declares no persisted children.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;

using IxleRen.Common.Types;
using IxleRen.Repository.TypedDataSet;

namespace IxleRen.Common.Foundation
{
  public class TextDocumentReferenceMapper : AbstractTextMapper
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
        return "IxleRen.Calvetro.TextSystem.TextDocumentReference";
      }
    }


    public override string SimpleName
    {
      get
      {
        return "textdocumentreference";
      }
    }


    public override string DisplayName
    {
      get
      {
        return "TextDocumentReference";
      }
    }


    /// <summary>
    /// False: a document reference holds no children of its own, so it has no hierarchy table list
    /// either.
    /// </summary>
    public override bool CanHavePersistedChildren
    {
      get
      {
        return false;
      }
    }


    public override IxleRenObjectType ObjectType
    {
      get
      {
        return IxleRenObjectType.TextDocumentReference;
      }
    }


    public override String SpecificAttributeDataTableName
    {
      get
      {
        return "MrTextDocRefAttr";
      }
    }


    public override string SpecificAttributeTableDatabaseName
    {
      get
      {
        return "MR_TEXT_DOC_REF_ATTR";
      }
    }


    public override string SpecificAttributeDataTablePK
    {
      get
      {
        return "TDR_DBID";
      }
    }



    /// <summary>
    /// Returns a new DataSetTextDocumentReference on each call.
    /// </summary>
    public override System.Data.DataSet CreateTypedDataSet()
    {
      return new DataSetTextDocumentReference();
    }

    public override string StoredProcedureForSingleItemLoading 
    {
      get
      {
        return "GET_TEXT_DOCUMENT_REFERENCE";
      }
    }

    #endregion
  }
}
