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

		//	Properties
		//----------------------------------------------------------------
		//
		//
		// (overrides IPropertyDescriptorProviderMapper.PropertyDescriptorCollection)
		public override PropertyDescriptorCollection PropertyCollection 
		{
			get
			{ 
				// Returns the static collection; this class assigns it nowhere in the code shown
				// here.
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
