/*
 * Describes the text component variable object type to the mapping layer. It gives the class and
 * element names, the attribute table in data set and database naming with its primary key, the
 * typed data set and the stored procedure for loading one item. Items of this type report that
 * they cannot have persisted children.
 */
using System.ComponentModel;
using System.Data;
using IxleRen.Repository.TypedDataSet;
using IxleRen.Common.Types;

namespace IxleRen.Common.Foundation
{
    /// <summary>
    /// AbstractORMapper for the TextComponentVariable level.
    /// </summary>
    public class TextComponentVariableMapper : AbstractTextMapper
    {
        #region Fields

        private static PropertyDescriptorCollection fPropertyCollection;
        
        #endregion

        #region Public properties

        public override string SpecificAttributeDataTableName
        {
            get
            {
                // This same string also appears in the hierarchy table lists of
                // TextComponentMapper and TextDocumentMapper, so a rename has to be made in all
                // three places to keep them matching.
                return "MrTextComponentVarAttr";
            }
        }

        #endregion

        #region Public methods

        public override DataSet CreateTypedDataSet()
        {
            return new DataSetTextComponentVar();
        }

        #endregion

        #region AbstractMapper

        public override IxleRenObjectType ObjectType
        {
            get
            {
                return IxleRenObjectType.TextComponentVariable;
            }
        }

        public override string FullClassName
        {
            get
            {
                return "IxleRen.Calvetro.TextSystem.TextComponentVariable";
            }
        }

        public override string SimpleName
        {
            // RepositoryItemTreeToXmlStrategy uses this as the XML element name for the object.
            get { return "textcomponentvariable"; }
        }

        public override string DisplayName
        {
            get
            {
                // Do not localize
                // Is part of File Extension
                return "TextComponentVariable";
            }
        }

        public override string SpecificAttributeTableDatabaseName
        {
            get
            {
                return "MR_TEXT_COMPONENT_VAR_ATTR";
            }
        }

        public override string SpecificAttributeDataTablePK
        {
            // Primary key column of MR_TEXT_COMPONENT_VAR_ATTR.
            get { return "TCV_DBID"; }
        }

        public override PropertyDescriptorCollection PropertyCollection
        {
            get
            {
                return fPropertyCollection;
            }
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
                return "GET_TEXT_COMPONENT_VAR";
            }
        }

        #endregion
    }
}
