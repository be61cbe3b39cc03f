/*
 * Describes the text component object type to the mapping layer. It gives the class and element
 * names, the attribute table in both data set and database naming with its key, and the typed data
 * set. It also names the stored procedures for loading a single item or a complete hierarchy,
 * along with the tables filled by the hierarchy load.
 */
using System.ComponentModel;
using System.Data;
using IxleRen.Repository.TypedDataSet;
using IxleRen.Common.Types;

namespace IxleRen.Common.Foundation
{
    /// <summary>
    /// AbstractORMapper for the TextComponent level.
    /// </summary>
    public class TextComponentMapper : AbstractTextMapper
    {
        #region Fields

        private static PropertyDescriptorCollection fPropertyCollection;

        #endregion

        #region Public properties

        public override string SpecificAttributeDataTableName
        {
            get
            {
                return "MrTextComponentAttr";
            }
        }

        public override string SpecificAttributeTableDatabaseName
        {
            get
            {
                return "MR_TEXT_COMPONENT_ATTR";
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
                return "IxleRen.Calvetro.TextSystem.TextComponent";
            }
        }

        public override string SimpleName
        {
            get
            {
                // RepositoryItemTreeToXmlStrategy uses this as the XML element name for the
                // object, so changing it changes serialized output.
                return "textcomponent";
            }
        }

        public override string DisplayName
        {
            get
            {
                // Do not localize
                // Is part of File Extension
                return "TextComponent";
            }
        }

        public override IxleRenObjectType ObjectType
        {
            get
            {
                return IxleRenObjectType.TextComponent;
            }
        }

        public override string SpecificAttributeDataTablePK
        {
            // Primary key column of the attribute table named above.
            get { return "TCA_DBID"; }
        }

        #endregion

        #region Public methods

        public override DataSet CreateTypedDataSet()
        {
            // Each call returns a new typed data set for loading this type.
            return new DataSetTextComponent();
        }

        #endregion

        #region AbstractMapper

        public override string StoredProcedureForCompleteHierarchyLoading
        {
            get
            {
                return "GET_TEXT_COMPONENT_EX";
            }
        }

        public override string[] TableNamesForCompleteHierarchyLoading
        {
            get
            {
                // A new array is built on each read, so a caller that changes it affects no other
                // caller. Besides shared hierarchy, item and reference tables, it lists the
                // component's own attribute table and the variable attribute table that
                // TextComponentVariableMapper names as its own.
                return new string[]
                {
                    "MrHierarchy",
                    "CustomAttrLink",
                    "MrItem",
                    "MrTextComponentAttr",
                    "MrTextComponentVarAttr",
                    "MrReference"
                };
            }
        }

        public override string StoredProcedureForSingleItemLoading
        {
            get
            {
                return "GET_TEXT_COMPONENT";
            }
        }

        #endregion
    }
}
