using System.Data;
using System.ComponentModel;
using IxleRen.Common.Types;
using IxleRen.Repository.TypedDataSet;
using DataSetProfile = IxleRen.Repository.TypedDataSet.DataSetProfile;
using DataSetSQL = IxleRen.Repository.TypedDataSet.DataSetSQL;

namespace IxleRen.Common.Foundation
{
	/// <summary>
	/// Mapper for the SQLConditionParameter type.
	/// </summary>
	public class SQLConditionParameterMapper : AbstractORMapper
	{
		// Member variables
		//----------------------------------------------------------------
		//
		private static PropertyDescriptorCollection fPropertyCollection;

		/// <summary>
		/// A parameter of a view's condition: its name, title, default value and whether the user is
		/// asked for it.
		/// </summary>
		static SQLConditionParameterMapper()
		{
			IxleRenPropertyDescriptor[] descriptors = new IxleRenPropertyDescriptor[]
			{
				new IxleRenPropertyDescriptor("objectname", "ObjectName", typeof(string), string.Empty, false, false, true, false, SR.Descrobjname, SR.Common, RepositoryTable.None, -1),
				new IxleRenPropertyDescriptor("title", "Title", typeof(string), string.Empty, false, false, true, true, SR.Description, SR.Common, RepositoryTable.None, -1),
				new IxleRenPropertyDescriptor("defaultvalue", "DefaultValue", typeof(string), string.Empty, false, false, true, true, SR.Description, SR.Common, RepositoryTable.None, -1),
				new IxleRenPropertyDescriptor("prompt", "Prompt", typeof(bool), true, false, false, true, true, SR.Description, SR.Common, RepositoryTable.None, -1)
			};
			fPropertyCollection = CreatePropertyDescriptorCollection(descriptors, typeof(SQLConditionParameterMapper));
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
				// Returns the static collection that the static constructor fills.
				return fPropertyCollection; 
			}
		}
		//
		// (overrides AbstractORMapper.ObjectType)
		public override IxleRenObjectType ObjectType
		{
			get
			{ 
				return IxleRenObjectType.SQLConditionParameter; 
			}
		}
		//
		// (overrides AbstractORMapper.FullClassName)
		public override string FullClassName
		{
			get
			{ 
				// The mapped runtime class is the data provider's SqlConditionParameter.
				return "IxleRen.DataProvider.SqlConditionParameter"; 
			}
		}
		//
		// (overrides AbstractORMapper.SimpleName)
		public override string SimpleName
		{
			get
			{ 
				// This value is the XML element name for condition parameters.
				return "sqlconditionparameter"; 
			}
		}
		//
		// (overrides AbstractMapper.DisplayName)
		public override string DisplayName
		{
			get
			{ 
				return "SQLConditionParameter"; 
			}
		}
	}
}
