/*
 * Maps the postage item type onto the repository and onto its runtime class, and builds its
 * property descriptors once in the static constructor. Three descriptors are not bound to any
 * table column: an envelope reference type and two annex lists, each with its own editor. The
 * maximum weight descriptor validates input against a pattern built from the current culture's
 * decimal separator. PropertyCollection returns the shared result. The remaining members name the
 * runtime assembly and class, the attribute table and key, the typed data set and the single-item
 * procedure, and they declare that the type has no persisted children.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;


using System.Globalization;
using System.Text.RegularExpressions;
using System.Text;

using IxleRen.Repository.TypedDataSet;

using IxleRen.Common.Types;
using IxleRen.Repository;

namespace IxleRen.Common.Foundation
{
	/// <summary>
	/// Summary description for PostageMapper.
	/// </summary>
  public class PostageMapper : AbstractORMapper
	{
		#region Member

		private static PropertyDescriptorCollection fPropertyCollection = null;

		#endregion


    /// <summary>
    /// Public list of the two DLL names for the postage runtime object; these are the same pair
    /// that other mappers append in GetAssembliesToReference.
    /// </summary>
    public static String[] RuntimeAssemblyNames = new String[] {
              "IxleRen.Odin.Types.dll",
              "IxleRen.Odin.RuntimeObjects.dll"
    };


    static PostageMapper()
		{
      DataSetPostage.MrItemDataTable miDataTable = new DataSetPostage.MrItemDataTable();
      DataSetPostage.MrPostageAttrDataTable paDataTable = new DataSetPostage.MrPostageAttrDataTable();

			// create collection of IxleRenPropertyDescriptors
			//            (needed for infrastructure -> access to property grid)

			IxleRenPropertyDescriptor[] properties = new IxleRenPropertyDescriptor[]
			{
				new IxleRenPropertyDescriptor("description",    "Description", typeof(string), string.Empty, false,false, true, true,  SR.Description,SR.Common,         RepositoryTable.Item,        miDataTable.ITM_DESCRIPTIONColumn.Ordinal),
				new IxleRenPropertyDescriptor("objectname",     "ObjectName",  typeof(string), string.Empty, true, true, true, false, SR.Descrobjname, SR.Identification, RepositoryTable.Item,        miDataTable.ITM_LABELColumn.Ordinal),
				new IxleRenPropertyDescriptor("maxweight",     SR.MaxWeight,  typeof(decimal), decimal.One, false, true, true, true,  SR.Desc_MaxWeight,SR.Common,         RepositoryTable.Attributes, paDataTable.PO_MAX_WEIGHTColumn.Ordinal),
				null, // see below
				null, // see below
        null, // see below
        new IxleRenPropertyDescriptor("objectid",       "ObjectId",    typeof(string), string.Empty, true, true, false, false,   SR.Descrid,       SR.Identification, RepositoryTable.Item,        miDataTable.ITM_OIDColumn.Ordinal)
			};

			// Read only once, when the type is first used, so the weight pattern keeps the
			// separator of the culture current at that moment.
			string decimalSeparator = CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator;
			// Builds ^(\+)?\d{0,10}(\<sep>\d{0,9})?$, meaning an optional plus sign, up to ten
			// integer digits, and optionally the separator followed by up to nine fraction digits.
			// With "." as the separator, "12.5" and "+3" match, but "-1" and any eleven-digit
			// number do not. Because every part is optional, the empty string also matches.
			StringBuilder regEx = new StringBuilder(@"^(\+)?\d{0,10}(\");
			regEx.Append(decimalSeparator);
			regEx.Append(@"\d{0,9})?$");
			// Index 2 is maxweight; its descriptor holds the pattern together with
			// SR.InvalidWeight as the message for input that fails it.
			properties[2].ValidFormatRegEx = new Regex(regEx.ToString()); 
			properties[2].InvalidFormatMsg = SR.InvalidWeight;

      // Bound to no column (RepositoryTable.None, ordinal -1). It is typed as
      // RepositoryReferenceType, defaults to Envelope and is edited through a drop-down list.
      properties[3] = new IxleRenPropertyDescriptor("envelope", SR.Envelope, typeof(RepositoryReferenceType), RepositoryReferenceType.Envelope, false, true, true, true, SR.EnvelopeDesc, SR.Common, RepositoryTable.None, -1);
			properties[3].SetEditor(PropertyEditorConsts.AssemblyName, PropertyEditorConsts.UI.DropDownListEditor);
			
      // Both annex entries are unbound as well, share the multi-select drop-down editor and
      // ExclusiveStringConverter, and are grouped under SR.Beilagen.
      properties[4] = new IxleRenPropertyDescriptor("neutralannex", SR.NeutralAnnex, typeof(string), string.Empty, false, true, true, true, SR.NeutralAnnexDesc, SR.Beilagen, RepositoryTable.None, -1);
			properties[4].SetEditor(PropertyEditorConsts.AssemblyName, PropertyEditorConsts.UI.DropDownMultiListEditor);
			properties[4].SetTypeConverter(PropertyEditorConsts.AssemblyName, PropertyEditorConsts.TypeConverter.ExclusiveStringConverter);

      properties[5] = new IxleRenPropertyDescriptor("fixedannex", SR.FixedAnnex, typeof(string), string.Empty, false, true, true, true, SR.FixedAnnexDesc, SR.Beilagen, RepositoryTable.None, -1);
			properties[5].SetEditor(PropertyEditorConsts.AssemblyName, PropertyEditorConsts.UI.DropDownMultiListEditor);
			properties[5].SetTypeConverter(PropertyEditorConsts.AssemblyName, PropertyEditorConsts.TypeConverter.ExclusiveStringConverter);


			// Runs only after slots 3 to 5 are filled, so no null placeholder reaches the
			// collection.
			fPropertyCollection = AbstractMapper.CreatePropertyDescriptorCollection(properties, typeof(PostageMapper));
		}



    public override String AssemblyName
    {
      get
      {
        return "IxleRen.Odin.RuntimeObjects";
      }
    }

    public override string FullClassName
		{
      get
      {
        return "IxleRen.Odin.RuntimeObjects.OdinPostage";
      }
		}


		public override string SimpleName
		{
			get
			{
        return "postage";
			}
		}

    public override string DisplayName
    {
      get
      {
        return "Postage";
      }
    }


    public override IxleRenObjectType ObjectType
		{
			get
			{
        return IxleRenObjectType.Postage;
			}
		}


    public override PropertyDescriptorCollection PropertyCollection
    {
      get
      {
        return fPropertyCollection;
      }
    }


    public override String SpecificAttributeDataTableName
    {
      get
      {
        return "MrPostageAttr";
      }
    }


    public override string SpecificAttributeTableDatabaseName
		{
			get
			{
				return "MR_POSTAGE_ATTR";
			}
		}


    public override string SpecificAttributeDataTablePK
    {
      get
      {
        return "PO_DBID";
      }
    }


		public override System.Data.DataSet CreateTypedDataSet()
		{
			return new DataSetPostage();
		}

    /// <summary>
    /// False for postage, so it declares no persisted children.
    /// </summary>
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
        return "GET_POSTAGE";
      }
    }
	}

}
