/*
 * Describes the simple text container type. Its seven properties are bound by ordinal to two typed
 * tables. The identification, description and version columns sit in the item table, while content
 * and content type sit in the text container attribute table. Version number gets its own type
 * converter. The overrides name the attribute table and its key, state that the type cannot have
 * persisted children, turn off the generated get stored procedure, and still name a single-item
 * loading procedure.
 */
using System; 
using System.Data;
using System.ComponentModel;
using IxleRen.Common.Types;
using IxleRen.Repository.TypedDataSet;

namespace IxleRen.Common.Foundation
{
	/// <summary>
	/// Mapper for the SimpleTextContainer type.
	/// </summary>
	public class SimpleTextContainerMapper : AbstractORMapper
	{
		// Member variables
		//----------------------------------------------------------------
		//
		private static PropertyDescriptorCollection fPropertyCollection;

		//	Initiate the module
		//----------------------------------------------------------------
		//
		static SimpleTextContainerMapper()
		{
			//Those declarations are used as table ordinal indicators for the strongly typed datatable
            DataSetSimpleTextContainer.MrItemDataTable itemDataTable = new DataSetSimpleTextContainer.MrItemDataTable();
            // Needed for the ordinals of the STC_CONTENT and STC_CONTENT_TYPE columns.
            DataSetSimpleTextContainer.MrTextContainerAttrDataTable textContainerAttrDataTable = new DataSetSimpleTextContainer.MrTextContainerAttrDataTable();


            // Holds objectid, objectname, description, content, contenttype, vernr and verlabel,
            // in that order. Contenttype uses the TextContainerType enum and defaults to RTF.
            // Vernr is an int defaulting to 0 and bound to ITM_VERSION_NR.
            IxleRenPropertyDescriptor[] descriptors = new IxleRenPropertyDescriptor[]
				{
					// Attributes comprising the Identification of Item
					new IxleRenPropertyDescriptor
					(
						"objectid",
						"ObjectId",
						typeof(string),
						string.Empty,
						true,
						true,
						true,
						false,
						SR.Descrid,
						SR.Identification,
						RepositoryTable.MrItem,
						itemDataTable.ITM_OIDColumn.Ordinal
					),

					new IxleRenPropertyDescriptor
					(
						"objectname",
						"ObjectName",
						typeof(string),
						string.Empty,
						true,
						true,
						true,
						false,
						SR.Descrobjname,
						SR.Identification,
						RepositoryTable.MrItem,
						itemDataTable.ITM_LABELColumn.Ordinal
					),

					// Common attributes
					new IxleRenPropertyDescriptor
					(
						"description",
						"Description",
						typeof(string),
						string.Empty,
						false,
						false,
						false,
						true,
						SR.Description,
						SR.Common,
						RepositoryTable.MrItem,
						itemDataTable.ITM_DESCRIPTIONColumn.Ordinal
					),

					// SpecificTextProcessorAttributes
					new IxleRenPropertyDescriptor
					(
						"content",
						"Content",
						typeof(string),
						string.Empty,
						false,
						true,
						true,
						true,
						SR.Content,
						SR.Common,
						RepositoryTable.MrTextContainerAttr,
						textContainerAttrDataTable.STC_CONTENTColumn.Ordinal
					),

					new IxleRenPropertyDescriptor
					(
						"contenttype",
						"ContentType",
						typeof(TextContainerType),
						TextContainerType.RTF,
						true,
						true,
						false,
						true,
						SR.ContentType,
						SR.Common,
						RepositoryTable.MrTextContainerAttr,
						textContainerAttrDataTable.STC_CONTENT_TYPEColumn.Ordinal
					),

					new IxleRenPropertyDescriptor
					(
						"vernr",
						"Version",
						typeof(int),
						0,
						true,
						false,
						true,
						false,
						SR.VersionNumber,
						SR.Identification,
						RepositoryTable.MrItem,
						itemDataTable.ITM_VERSION_NRColumn.Ordinal
					),

					new IxleRenPropertyDescriptor
					(
						"verlabel",
						"VersionLabel",
						typeof(string),
						string.Empty,
						true,
						false,
						true,
						false,
						SR.VersionLabel,
						SR.Identification,
						RepositoryTable.MrItem,
						itemDataTable.ITM_VERSION_LABELColumn.Ordinal
					)



				};
			// Index 5 is vernr. The converter is assigned by position, so reordering the array
			// would attach it to another property.
			descriptors[5].SetTypeConverter(PropertyEditorConsts.AssemblyName, PropertyEditorConsts.TypeConverter.VersionNumberTypeConverter);
			// The collection is created after the converter is set on the descriptor.
			fPropertyCollection = CreatePropertyDescriptorCollection (  descriptors, typeof (SimpleTextContainerMapper));
		}

		// Properties
		//----------------------------------------------------------------
		//
		// (overrides IPropertyDescriptorProviderMapper.PropertyDescriptorCollection)
		public override PropertyDescriptorCollection PropertyCollection 
		{
			get
			{ 
				// Returns the one static collection shared by all instances.
				return fPropertyCollection; 
			}
		}

		// (overrides AbstractORMapper.SimpleName)
		public override string SimpleName
		{
			get
			{ 
                // The XML element name for simple text container objects.
                return "simpletextcontainer"; 
			}
		}
		// (overrides AbstractMapper.DisplayName)
		public override string DisplayName
		{
			get
			{ 
                return "SimpleTextContainer"; 
			}
		}
		// (overrides AbstractORMapper.ObjectType)
		public override IxleRenObjectType ObjectType
		{
			get
			{ 
				// Identifies this mapper's type among the repository object types.
				return IxleRenObjectType.SimpleTextContainer; 
			}
		}
		// (overrides AbstractORMapper.SpecificAttributeDataTableName)
		public override string SpecificAttributeDataTableName
		{
			get
			{ 
				// The DataSet table holding the content columns.
				return "MrTextContainerAttr";
			}
		}
		// (overrides AbstractORMapper.SpecificAttributeTableDatabaseName)
		public override string SpecificAttributeTableDatabaseName
		{
			get
			{
				// The database table behind the MrTextContainerAttr DataSet table.
				return "MR_TEXT_CONTAINER_ATTR";
			}
		}
		// (overrides AbstractORMapper.SpecificAttributeDataTablePK)
		public override string SpecificAttributeDataTablePK
		{
			get
			{ 
				// The primary key column of the text container attribute table.
				return "STC_DBID";
			}
		}
        /// <summary>
        /// (overrides AbstractORMapper.CanHavePersistedChildren)
        /// </summary>
        public override bool CanHavePersistedChildren
        {
            get
            {
                // Text containers cannot have persisted children.
                return false;
            }
        }
		// (overrides AbstractMapper.CreateTypedDataSet)
		public override DataSet CreateTypedDataSet()
		{
			// Each call returns a new, empty typed DataSet.
			return new DataSetSimpleTextContainer();
		}
		// (overrides AbstractORMapper.StoredProcedureForSingleItemLoading)
		public override string StoredProcedureForSingleItemLoading
		{
			get
			{
				// The single-item loading procedure is named here even though
				// CreateGetStoredProcedure returns false.
				return "GET_TEXT_CONTAINER";
			}
		}

		// (overrides AbstractORMapper.CreateGetStoredProcedure)
		public override bool CreateGetStoredProcedure
		{
			get
			{
				// Turns off the generated get stored procedure for this type.
				return false;
			}
		}
	}
}
