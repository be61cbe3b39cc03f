/*
 * Describes the SQL column type. Its six properties are not bound to any repository table column.
 * A static constructor builds them, gives three string properties a multi-line editor, and stores
 * the result in one shared collection. The overrides supply only the element name, the runtime
 * class name, the display name and the object type. Size defaults to -1 and isvisible defaults to
 * true.
 */
using System.Data;
using System.ComponentModel;
using IxleRen.Common.Types;
using IxleRen.Repository.TypedDataSet;
using DataSetProfile = IxleRen.Repository.TypedDataSet.DataSetProfile;
using DataSetSQL = IxleRen.Repository.TypedDataSet.DataSetSQL;

namespace IxleRen.Common.Foundation
{
	/// <summary>
	/// Mapper for the SQLColumn type.
	/// </summary>
	public class SQLColumnMapper : AbstractORMapper
	{
		// Member variables
		//----------------------------------------------------------------
		//
		private static PropertyDescriptorCollection fPropertyCollection;

		//	Initiate the module
		//----------------------------------------------------------------
		//
		static SQLColumnMapper()
		{
			// Every descriptor passes RepositoryTable.None and ordinal -1, so none of these
			// properties is bound to a repository table column.
			IxleRenPropertyDescriptor[] descriptors = 
				new IxleRenPropertyDescriptor[]
				{
					// Attributes comprising the identification of an item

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
						RepositoryTable.None,
						-1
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
						true,
						true,
						SR.Description,
						SR.Common,
						RepositoryTable.None,
						-1
					),
					new IxleRenPropertyDescriptor
					(
						"title",
						"Title",
						typeof(string),
						string.Empty,
						false,
						true,
						true,
						true,
						SR.ColumnTitle,
						SR.Common,
						RepositoryTable.None,
						-1
					),
					new IxleRenPropertyDescriptor
					(
						"dbcolumnname",
						SR.DBColumnName,
						typeof(string),
						string.Empty,
						false,
						true,
						true,
						true,
						SR.DBColumnNameDesc,
						SR.Common,
						RepositoryTable.None,
						-1
					),
                    new IxleRenPropertyDescriptor
                    (
                        "size",
                        SR.ColumnSize,
                        typeof(int),
                        -1,
                        false,
                        false,
                        true,
                        true,
                        SR.ColumnSizeDesc,
                        SR.Common,
                        RepositoryTable.None,
                        -1
                    ),
                    new IxleRenPropertyDescriptor
                    (
                        "isvisible",
                        "IsVisible",
                        typeof(bool),
                        true,
                        false,
                        false,
                        true,
                        true,
                        SR.IsVisible,
                        SR.Common,
                        RepositoryTable.None,
                        -1
                    )
				};

            // The editors are assigned by array index: 1 is description, 2 is title, 3 is
            // dbcolumnname. Inserting or reordering descriptors above these indexes would move the
            // editor to a different property.
            descriptors[1].SetEditor(PropertyEditorConsts.AssemblyName, PropertyEditorConsts.UI.MultiLineEditor);
            descriptors[2].SetEditor(PropertyEditorConsts.AssemblyName, PropertyEditorConsts.UI.MultiLineEditor);
            descriptors[3].SetEditor(PropertyEditorConsts.AssemblyName, PropertyEditorConsts.UI.MultiLineEditor);

			// The editors are assigned before the descriptors are passed to
			// CreatePropertyDescriptorCollection.
			fPropertyCollection = CreatePropertyDescriptorCollection (  descriptors, typeof (SQLColumnMapper));
		}

		//	Properties
		//----------------------------------------------------------------
		//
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
		//
		// (overrides AbstractORMapper.ObjectType)
		public override IxleRenObjectType ObjectType
		{
			get
			{ 
				// Identifies this mapper's type among the repository object types.
				return IxleRenObjectType.SQLColumn; 
			}
		}
		//
		// (overrides AbstractORMapper.FullClassName)
		public override string FullClassName
		{
			get
			{ 
                // The runtime class that SQL columns map to.
                return "IxleRen.DataProvider.SqlColumn"; 
			}
		}
		//
		// (overrides AbstractORMapper.SimpleName)
		public override string SimpleName
		{
			get
			{ 
				// The XML element name for SQL column objects.
				return "sqlcolumn"; 
			}
		}
		//
		// (overrides AbstractMapper.DisplayName)
		public override string DisplayName
		{
			get
			{ 
				// The name shown for this type.
				return "SQLColumn"; 
			}
		}
	}
}
