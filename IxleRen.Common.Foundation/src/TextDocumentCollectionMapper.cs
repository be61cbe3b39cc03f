/*
 * Maps the text document collection type, a text mapper, onto its text system class and onto the
 * repository. It names the collection attribute table and key, the typed data set, and the
 * procedures for loading one item or the complete hierarchy. The table list for the hierarchy load
 * covers the collection's own attributes plus the attribute tables of the three reference kinds
 * that the other text mappers handle, along with group and activation definitions.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using IxleRen.Common.Types;

using IxleRen.Repository.TypedDataSet;
using IxleRen.Repository;

namespace IxleRen.Common.Foundation
{
  public class TextDocumentCollectionMapper : AbstractTextMapper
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
        return "IxleRen.Calvetro.TextSystem.TextDocumentCollection";
      }
    }


    public override string SimpleName
    {
      get
      {
        return "textdocumentcollection";
      }
    }

    public override string DisplayName
    {
      get
      {
        return "TextDocumentCollection";
      }
    }


    public override IxleRenObjectType ObjectType
    {
      get
      {
        return IxleRenObjectType.TextDocumentCollection;
      }
    }


     public override String SpecificAttributeDataTableName
    {
      get
      {
        return "MrTextDocCollAttr";
      }
    }


    public override string SpecificAttributeTableDatabaseName
    {
      get
      {
        return "MR_TEXT_DOC_COLL_ATTR";
      }
    }


    public override string SpecificAttributeDataTablePK
    {
      get
      {
        return "TDC_DBID";
      }
    }


    /// <summary>
    /// Each call yields a new, empty DataSetTextDocumentCollection.
    /// </summary>
    public override System.Data.DataSet CreateTypedDataSet()
    {
      return new DataSetTextDocumentCollection();
    }

    public override string StoredProcedureForSingleItemLoading 
    {
      get
      {
        return "GET_TEXT_DOC_COLL";
      }
    }

    
    public override string StoredProcedureForCompleteHierarchyLoading 
    {
      get
      {
        return "GET_TEXT_DOC_COLL_EX";
      }
    }

    /// <summary>
    /// Returns a new array on every get. MrTextDocRefAttr, MrTextCopyRefAttr and MrTextDataRefAttr
    /// are the attribute tables named by the document, copy and data reference mappers.
    /// </summary>
    public override String[] TableNamesForCompleteHierarchyLoading
    {
      get
      {
        return new string[] {
              "MrHierarchy",
              "MrItem",
              "MrTextDocCollAttr",
              "MrTextDocRefAttr",
              "MrTextCopyRefAttr",
              "MrTextDataRefAttr",
              "MrGroupDefinitionAttr",
              "MrActivationDefinitionAttr",
              "MrReference"
            };
      }

    }

    #endregion

  }
}
