/*
 * Describes the text work variable object type to the mapping layer. A static constructor builds
 * six property descriptors once, and every instance shares them. Identification properties take
 * column ordinals from the item table, while the variable's type, default value and manual flag
 * take them from its own attribute table, so each descriptor records where its stored value lives.
 * The mapper also names its attribute table and key, its typed data set and its single-item stored
 * procedure. It reports that it has no persisted children and names no reference table.
 */
using System.ComponentModel;
using System.Data;
using IxleRen.Repository.TypedDataSet;
using IxleRen.Common.Types;

namespace IxleRen.Common.Foundation
{
    /// <summary>
    /// AbstractORMapper for the TextWorkVariable level.
    /// </summary>
    public class TextWorkVariableMapper : AbstractTextMapper
    {
        #region Statics

        private static PropertyDescriptorCollection fPropertyCollection;

        static TextWorkVariableMapper()
        {
            // These tables exist only so that column positions can be read from them. Taking
            // Ordinal from the typed tables keeps each descriptor tied to its column even if the
            // typed data set's column order changes.
            DataSetTextWorkVariable.MrItemDataTable itemDataTable = new DataSetTextWorkVariable.MrItemDataTable();
            DataSetTextWorkVariable.MrTextWorkVarAttrDataTable variableDataTable = new DataSetTextWorkVariable.MrTextWorkVarAttrDataTable();

            // Of the six descriptors, objectid and objectname are tagged MrHierarchy but take
            // their ordinals from the item table's ITM_OID and ITM_LABEL columns. Childid carries
            // no table or ordinal. Variabletype, defaultvalue and ismanual map to
            // MrTextWorkVarAttr columns, with defaults of TextWorkVariableDataType.Text, an empty
            // string and false.
            IxleRenPropertyDescriptor[] propertArray = new IxleRenPropertyDescriptor[] {
				new IxleRenPropertyDescriptor("objectid", "ObjectId", typeof(string), string.Empty,
						true, true, true, false, SR.Descrid, SR.Identification, RepositoryTable.MrHierarchy, itemDataTable.ITM_OIDColumn.Ordinal),
				new IxleRenPropertyDescriptor("objectname", "ObjectName", typeof(string), string.Empty,
						true, true, true, false, SR.Descrobjname, SR.Identification, RepositoryTable.MrHierarchy, itemDataTable.ITM_LABELColumn.Ordinal),
				new IxleRenPropertyDescriptor("childid", "ChildId", typeof(string), string.Empty,
                true, false, true, false, SR.DescriptionChildId, SR.Identification),
                new IxleRenPropertyDescriptor("variabletype",
                                                "VariableType",
                                                typeof(TextWorkVariableDataType),
                                                TextWorkVariableDataType.Text,
                                                false,
                                                true,
                                                true,
                                                true,
                                                SR.VariableType,
                                                SR.Common,
                                                RepositoryTable.MrTextWorkVarAttr,
                                                variableDataTable.TWV_VARIABLE_TYPEColumn.Ordinal),
                new IxleRenPropertyDescriptor("defaultvalue",
                                                 "DefaultValue",
                                                 typeof(string),
                                                 string.Empty,
                                                 false,
                                                 true,
                                                 true,
                                                 true,
                                                 SR.DefaultValue,
                                                 SR.Common,
                                                 RepositoryTable.MrTextWorkVarAttr,
                                                 variableDataTable.TWV_DEFAULT_VALUEColumn.Ordinal),
                new IxleRenPropertyDescriptor("ismanual",
                                                 "IsManual",
                                                 typeof(bool),
                                                 false,
                                                 false,
                                                 true,
                                                 true,
                                                 true,
                                                 SR.IsManual,
                                                 SR.Common,
                                                 RepositoryTable.MrTextWorkVarAttr,
                                                 variableDataTable.TWV_IS_MANUALColumn.Ordinal)
            };

            // The static constructor runs once per application domain, before the type is first
            // used, so PropertyCollection returns this same collection from every instance.
            fPropertyCollection = CreatePropertyDescriptorCollection(propertArray, typeof(TextWorkVariableMapper));
        }

        #endregion

        #region Public properties

        public override IxleRenObjectType ObjectType
        {
            get
            {
                return IxleRenObjectType.TextWorkingVar;
            }
        }

        public override string FullClassName
        {
            get
            {
                return "IxleRen.Calvetro.TextSystem.TextWorkVariable";
            }
        }

        public override string SimpleName
        {
            // RepositoryItemTreeToXmlStrategy uses this as the XML element name for the object.
            get { return "textworkvariable"; }
        }

        public override string DisplayName
        {
            get
            {
                // Do not localize
                // Is part of File Extension
                return "TextWorkVariable";
            }
        }

        public override string SpecificAttributeDataTableName
        {
            get
            {
                return "MrTextWorkVarAttr";
            }
        }

        public override string SpecificAttributeTableDatabaseName
        {
            get
            {
                return "MR_TEXT_WORK_VAR_ATTR";
            }
        }

        #endregion

        #region Public methods

        public override DataSet CreateTypedDataSet()
        {
            return new DataSetTextWorkVariable();
        }

        #endregion

        #region AbstractMapper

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

        public override string ReferenceDataTableName
        {
            get
            {
                // No reference data table is named for this type, so any code reading this
                // property has to cope with null.
                return null;
            }
        }

        public override string SpecificAttributeDataTablePK
        {
            // Primary key column of MR_TEXT_WORK_VAR_ATTR, the table whose columns the last three
            // descriptors map to.
            get { return "TWV_DBID"; }
        }

        public override string StoredProcedureForSingleItemLoading
        {
            get
            {
                return "GET_TEXT_WORKING_VAR";
            }
        }

        #endregion
    }
}
