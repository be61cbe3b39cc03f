/*
 * Describes the SQL condition type. It has six string properties, none bound to a repository table
 * column. The where, orderby, groupby and title texts get a multi-line editor. A static
 * constructor fills one shared collection, and the overrides supply only the names and the object
 * type.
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
	/// Mapper for the SQLCondition type.
	/// </summary>
	public class SQLConditionMapper : AbstractORMapper
	{
		// Member variables
		//----------------------------------------------------------------
		//
		private static PropertyDescriptorCollection fPropertyCollection;

		//	Initiate the module
		//----------------------------------------------------------------
		//
		static SQLConditionMapper()
		{
			// Holds objectname and description, then where, orderby, groupby and title. Their
			// positions in this array decide which of them get editors below.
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
						"where",
                        "Where",
						typeof(string),
						string.Empty,
						false,
						true,
						true,
                        false,
                        SR.WHERE,
						SR.Common,
						RepositoryTable.None,
						-1
					),
					new IxleRenPropertyDescriptor
					(
						"orderby",
                        "OrderBy",
						typeof(string),
						string.Empty,
						false,
						true,
						true,
                        true,
                        SR.ORDERBY,
						SR.Common,
						RepositoryTable.None,
						-1
					),
					new IxleRenPropertyDescriptor
					(
						"groupby",
                        "GroupBy",
						typeof(string),
						string.Empty,
						false,
						true,
						true,
                        true,
                        SR.GROUPBY,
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
                        SR.ParameterTitle,
						SR.Common,
						RepositoryTable.None,
						-1
					)
				};

            // Indexes 2 to 5 are where, orderby, groupby and title. Description, at index 1, keeps
            // the default editor in this mapper.
            descriptors[2].SetEditor(PropertyEditorConsts.AssemblyName, PropertyEditorConsts.UI.MultiLineEditor);
            descriptors[3].SetEditor(PropertyEditorConsts.AssemblyName, PropertyEditorConsts.UI.MultiLineEditor);
            descriptors[4].SetEditor(PropertyEditorConsts.AssemblyName, PropertyEditorConsts.UI.MultiLineEditor);
            descriptors[5].SetEditor(PropertyEditorConsts.AssemblyName, PropertyEditorConsts.UI.MultiLineEditor);

			// The editors are set before the collection is created from the array.
			fPropertyCollection = CreatePropertyDescriptorCollection (  descriptors, typeof (SQLConditionMapper));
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
				return IxleRenObjectType.SQLCondition; 
			}
		}
		//
		// (overrides AbstractORMapper.FullClassName)
		public override string FullClassName
		{
			get
			{ 
				// The runtime class that SQL conditions map to.
				return "IxleRen.DataProvider.SqlCondition"; 
			}
		}
		//
		// (overrides AbstractORMapper.SimpleName)
		public override string SimpleName
		{
			get
			{ 
				// The XML element name for SQL condition objects.
				return "sqlcondition"; 
			}
		}
		//
		// (overrides AbstractMapper.DisplayName)
		public override string DisplayName
		{
			get
			{ 
				return "SQLCondition"; 
			}
		}
	}
}
