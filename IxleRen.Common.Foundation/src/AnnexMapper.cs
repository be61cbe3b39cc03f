/*
 * Maps annexes to the runtime class OdinAnnex in IxleRen.Odin.RuntimeObjects. Most descriptors
 * carry a regular expression and a message for checking input formats. The isfixannex flag is a
 * relation property kept in the relation-attribute table MrAnnexRelAttr, while the annex's own
 * values sit in MrAnnexAttr and MrItem. Annexes name no reference table, cannot have persisted
 * children and set CreateGetStoredProcedure to false, though GET_ANNEX is still given for
 * single-item loading.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Globalization;
using System.Text.RegularExpressions;

using IxleRen.Common.Types;
using IxleRen.Repository.TypedDataSet;
using IxleRen.Common.Utils;

namespace IxleRen.Common.Foundation
{
	public class AnnexMapper : AbstractORMapper
	{
        private static readonly PropertyDescriptorCollection fPropertyCollection;

        /// <summary>
        /// Public so other code can name the two Odin assemblies; nothing in this class reads it.
        /// </summary>
        public static readonly string[] RuntimeAssemblyNames = new string[] {"IxleRen.Odin.Types.dll", "IxleRen.Odin.RuntimeObjects.dll"};
        
		static AnnexMapper()
		{
            // All three typed tables are created only to read column ordinals.
            DataSetAnnex.MrItemDataTable itemTable = new DataSetAnnex.MrItemDataTable();
			DataSetAnnex.MrAnnexAttrDataTable annexAttrTable = new DataSetAnnex.MrAnnexAttrDataTable();
			DataSetAnnex.MrAnnexRelAttrDataTable annexRelAttrTable = new DataSetAnnex.MrAnnexRelAttrDataTable();

            // The description check accepts 0 to 1000 of any characters, with line breaks allowed
            // through Singleline. The weight check allows an optional plus sign, up to 10 digits,
            // then an optional separator with up to 9 digits. That separator comes from the
            // current culture when the static constructor runs, so "12.5" matches under a culture
            // using "." but not under one using ",". isfixannex is flagged as a relation property
            // and defaults to true.
            IxleRenPropertyDescriptor[] myProperties = new IxleRenPropertyDescriptor[] 
			{
				new IxleRenPropertyDescriptor("objectname", "ObjectName", typeof(string), string.Empty, true, true, true, false,
                                                    SR.Descrobjname,
                                                    SR.Identification, 
                                                    RepositoryTable.MrItem, 
                                                    itemTable.ITM_LABELColumn.Ordinal )
												{
													// Matches 1 to 256 characters with no whitespace, so
													// both an empty name and a name containing a space
													// are rejected.
													ValidFormatRegEx = new Regex(@"^\S{1,256}$"),
													InvalidFormatMsg = SR.StringIsLongerThanConfiguredSize("ObjectName", 256)
												},

                new IxleRenPropertyDescriptor("description", "Description", typeof(string), string.Empty, false, false, true, true, 
                                                    SR.Description, 
                                                    SR.Common,
                                                    RepositoryTable.MrItem, 
                                                    itemTable.ITM_DESCRIPTIONColumn.Ordinal )
															{
																ValidFormatRegEx = new Regex(@"^.{0,1000}$", RegexOptions.Singleline),
																InvalidFormatMsg = SR.StringIsLongerThanConfiguredSize("Description", 1000)
															},

				new IxleRenPropertyDescriptor("weight", SR.Weight, typeof(decimal),   1.0m, false, true, true, true,
                                                                                  SR.Desc_Weight,
                                                                                  SR.Common,
                                                                                  RepositoryTable.MrAnnexAttr, 
                                                                                  annexAttrTable.AN_WEIGHTColumn.Ordinal )
																					{
																						ValidFormatRegEx = new Regex(@"^(\+)?\d{0,10}(\" + CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator + @"\d{0,9})?$"),
																						InvalidFormatMsg = SR.InvalidWeight
																					},

                new IxleRenPropertyDescriptor("tray", SR.TrayAnnex, typeof(int), 1, false, true, true, true, 
                                                    SR.DescrTrayAnnex,
                                                    SR.Common,
                                                    RepositoryTable.MrAnnexAttr, 
                                                    annexAttrTable.AN_TRAYColumn.Ordinal )
													{
														ValidFormatRegEx = new Regex(@"\d\d?" ),
														InvalidFormatMsg = SR.InvalidTray
													},
                
				new IxleRenPropertyDescriptor("isfixannex", "IsFixAnnex", typeof(bool), true, false, true, false, 
                                                    true, 
                                                    string.Empty, 
                                                    SR.Common, 
                                                    RepositoryTable.MrAnnexRelAttr, 
                                                    annexRelAttrTable.ARA_IS_FIX_ANNEXColumn.Ordinal)
													{IsRelationProperty = true},
                
				new IxleRenPropertyDescriptor("objectid", "ObjectId", typeof(string), string.Empty, true, true, false, false, 
                                                    SR.Descrid, 
                                                    SR.Identification, 
                                                    RepositoryTable.MrItem,
                                                    itemTable.ITM_OIDColumn.Ordinal ),
                
				new IxleRenPropertyDescriptor("vernr", "Version", typeof(int), 0, true, false, true, false,
                                                    SR.VersionNumber, 
                                                    SR.Identification, 
                                                    RepositoryTable.MrItem, 
                                                    itemTable.ITM_VERSION_NRColumn.Ordinal ),
                
				new IxleRenPropertyDescriptor("verlabel", "VersionLabel", typeof(string), string.Empty, true, false, true, false,
                                                    SR.VersionLabel, 
                                                    SR.Identification, 
                                                    RepositoryTable.MrItem, 
                                                    itemTable.ITM_VERSION_LABELColumn.Ordinal )
            };
            // A fixed index: counting from 0, the order objectname, description, weight, tray,
            // isfixannex, objectid puts "vernr" at 6. Inserting an entry earlier in the array
            // would move the converter.
            myProperties[6].SetTypeConverter(PropertyEditorConsts.AssemblyName, PropertyEditorConsts.TypeConverter.VersionNumberTypeConverter);
            fPropertyCollection = CreatePropertyDescriptorCollection(myProperties, typeof(AnnexMapper));
		}

		/// <summary>
		/// Overrides the base assembly so that OdinAnnex resolves from
		/// IxleRen.Odin.RuntimeObjects.
		/// </summary>
		public override string AssemblyName
		{
			get { return "IxleRen.Odin.RuntimeObjects"; }
		}
		
		/// <summary>
		/// Pairs with AssemblyName above to locate the runtime class.
		/// </summary>
		public override string FullClassName
		{
            get { return "IxleRen.Odin.RuntimeObjects.OdinAnnex"; }
		}

		public override string SimpleName 
		{ 
			get { return "annex"; } 
		}

		public override string DisplayName
		{ 
			get { return "Annex"; }
		}

		public override PropertyDescriptorCollection PropertyCollection
		{
			get { return fPropertyCollection; }
		}

		public override IxleRenObjectType ObjectType
		{
			get { return IxleRenObjectType.Annex; }
		}


		public override string SpecificAttributeDataTableName
		{
			get { return "MrAnnexAttr"; }
		}

		public override string SpecificAttributeTableDatabaseName
		{
			get { return "MR_ANNEX_ATTR"; }
		}

		public override string SpecificAttributeDataTablePK
		{
			get { return "AN_DBID"; }
		}

		public override DataSet CreateTypedDataSet()
		{
			return new DataSetAnnex();
		}

		public override bool CanHavePersistedChildren
		{
			get { return false; }
		}

		/// <summary>
		/// Returns null, so no reference table is named for annexes; this matches the absence of
		/// references in the hierarchy of an annex.
		/// </summary>
		public override string ReferenceDataTableName
		{ 
			get { return null; }
		}

		/// <summary>
		/// Holds the per-relation values such as isfixannex, which is the only descriptor tied to
		/// RepositoryTable.MrAnnexRelAttr.
		/// </summary>
		public override string RelationAttributeDataTableName
		{
			get { return "MrAnnexRelAttr"; }
		}

		public override string RelationAttributeDataTablePK
		{
			get { return "ARA_DBID"; }
		}

		/// <summary>
		/// Database name of the relation-attribute table; its key column is ARA_DBID above.
		/// </summary>
		public override string RelationAttributeTableDatabaseName
		{
			get { return "MR_ANNEX_REL_ATTR"; }
		}

		public override string StoredProcedureForSingleItemLoading
		{
			get {return "GET_ANNEX"; }
		}

		/// <summary>
		/// Returns false for annexes, even though a single-item procedure name is supplied above.
		/// </summary>
		public override bool CreateGetStoredProcedure
		{
			get { return false; }
		}
    }
}
