/*
 * Describes the text document object type to the mapping layer: class and element names, attribute
 * table and key, typed data set, and stored procedures for single-item and complete-hierarchy
 * loading. Its hierarchy load also covers the attribute tables of the other text types, which is
 * why its table list is the longest among these mappers.
 */
using System.ComponentModel;
using System.Data;
using IxleRen.Repository.TypedDataSet;
using IxleRen.Common.Types;

namespace IxleRen.Common.Foundation
{
    /// <summary>
    /// AbstractORMapper for the TextDocument level.
    /// </summary>
    public class TextDocumentMapper : AbstractTextMapper
    {
        #region Fields

        private static PropertyDescriptorCollection fPropertyCollection;

        #endregion

        #region Public properties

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
                return "IxleRen.Calvetro.TextSystem.TextDocument";
            }
        }

        public override string SimpleName
        {
            // RepositoryItemTreeToXmlStrategy uses this as the XML element name for the object.
            get { return "textdocument"; }
        }

        public override string DisplayName
        {
            get
            {
                // Do not localize
                // Is part of File Extension
                return "TextDocument";
            }
        }

        public override IxleRenObjectType ObjectType
        {
            get
            {
                return IxleRenObjectType.TextDocument;
            }
        }

        public override string SpecificAttributeDataTableName
        {
            get
            {
                return "MrTextDocAttr";
            }
        }

        public override string SpecificAttributeTableDatabaseName
        {
            get
            {
                return "MR_TEXT_DOC_ATTR";
            }
        }

        public override string SpecificAttributeDataTablePK
        {
            // Primary key column of MR_TEXT_DOC_ATTR.
            get { return "TDA_DBID"; }
        }

        #endregion

        #region Public methods

        public override DataSet CreateTypedDataSet()
        {
            return new DataSetTextDocument();
        }

        #endregion

        #region AbstractMapper

        public override string StoredProcedureForCompleteHierarchyLoading
        {
            get
            {
                return "GET_TEXT_DOCUMENT_EX";
            }
        }

        public override string[] TableNamesForCompleteHierarchyLoading
        {
            get
            {
                // Built fresh on each read. Besides the document's own attribute table, it lists
                // the tables that TextComponentMapper, TextComponentVariableMapper and
                // TextWorkVariableMapper name as their attribute tables, plus group and activation
                // definition tables. A document's hierarchy load therefore fills rows for all of
                // those types.
                return new string[]
                {
                    "MrHierarchy",
                    "CustomAttrLink",
                    "MrItem",
                    "MrTextDocAttr",
                    "MrTextComponentAttr",
                    "MrTextComponentVarAttr",
                    "MrGroupDefinitionAttr",
                    "MrActivationDefinitionAttr",
                    "MrTextWorkVarAttr",
                    "MrReference"
                };
            }
        }

        public override string StoredProcedureForSingleItemLoading
        {
            get
            {
                return "GET_TEXT_DOCUMENT";
            }
        }

        #endregion
    }
}
