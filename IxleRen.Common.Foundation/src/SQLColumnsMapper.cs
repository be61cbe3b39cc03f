/*
 * Describes the SQL column collection type. It has two properties, objectname and description,
 * neither bound to any repository table column. Description gets a multi-line editor. The
 * overrides supply only the names and the object type, and the static collection is shared by
 * every instance.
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
	/// Mapper for the SQLColumns type.
	/// </summary>
	public class SQLColumnsMapper : AbstractORMapper
	{
		// Member variables
		//----------------------------------------------------------------
		//
		private static PropertyDescriptorCollection fPropertyCollection;

		//	Initiate the module
		//----------------------------------------------------------------
		//
		static SQLColumnsMapper()
		{
			// Both descriptors pass RepositoryTable.None and ordinal -1, so neither is stored in a
			// repository column.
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
						false,
						false,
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
					)
				};

            // Index 1 is description. The assignment is by position, so reordering the array
            // changes which property gets the editor.
            descriptors[1].SetEditor(PropertyEditorConsts.AssemblyName, PropertyEditorConsts.UI.MultiLineEditor);
			fPropertyCollection = CreatePropertyDescriptorCollection (  descriptors, typeof (SQLColumnsMapper));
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
				return IxleRenObjectType.SQLColumns; 
			}
		}
		//
		// (overrides AbstractORMapper.FullClassName)
		public override string FullClassName
		{
			get
			{ 
                // The runtime class that SQL column collections map to.
                return "IxleRen.DataProvider.SqlColumnCollection"; 
			}
		}
		//
		// (overrides AbstractORMapper.SimpleName)
		public override string SimpleName
		{
			get
			{ 
				// The XML element name for SQL column collection objects.
				return "sqlcolumns"; 
			}
		}
		//
		// (overrides AbstractMapper.DisplayName)
		public override string DisplayName
		{
			get
			{ 
				return "SQLColumns"; 
			}
		}
	}
}
