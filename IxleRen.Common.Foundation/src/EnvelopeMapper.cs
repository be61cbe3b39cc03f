using System;
using System.ComponentModel;
using System.Data;
using System.Text.RegularExpressions;

using IxleRen.Common.Types;
using IxleRen.Repository.TypedDataSet;
using System.Globalization;
using IxleRen.Common.Utils;

namespace IxleRen.Common.Foundation
{
	/// <summary>
	/// Mapper for envelopes.
	/// </summary>
	public class EnvelopeMapper : AbstractORMapper
	{
		/// <summary>
		/// Filled once in the static constructor below, before any instance is used, and shared by
		/// all instances.
		/// </summary>
		private static PropertyDescriptorCollection fPropertyCollection;


		#region MAPPER Implemenation

		/// <summary>
		/// Gets the IxleRen object Type.
		/// </summary>
		public override IxleRenObjectType ObjectType
		{
			get { return IxleRenObjectType.Envelope; }
		}

		/// <summary>
		/// Gets the properties.
		/// </summary>
		/// <returns></returns>
		public override PropertyDescriptorCollection PropertyCollection
		{
			get{ return fPropertyCollection; }
		}

		/// <summary>
		/// Gets the name for the attribute table (as defined in the GetTableName enum).
		/// </summary>
		public override string SpecificAttributeDataTableName
		{
			get { return "MrEnvelopeAttr"; }
		}


		/// <summary>
		/// Gets the specific attribute table database name.
		/// </summary>
		public override string SpecificAttributeTableDatabaseName
		{
			get { return "MR_ENVELOPE_ATTR"; }
		}

		/// <summary>
		/// Gets the primary key of the attribut data table.
		/// </summary>
		public override string SpecificAttributeDataTablePK
		{
			get { return "ENV_DBID"; }
		}


		/// <summary>
		/// Gets the reference datatable name.
		/// </summary>
		public override string ReferenceDataTableName
		{
			// Null tells the base class that there is no reference table to load or save for
			// envelopes.
			get
			{
				// Envelopes do not have any references
				return null;
			}
		}


		/// <summary>
		/// Creates the typed data set for the mapped data.
		/// </summary>
		/// <returns></returns>
		public override DataSet CreateTypedDataSet()
		{
			return new DataSetEnvelope();
		}

		/// <summary>
		///  Indicates, if the mapper supports persistence (Save(...)) of children of the created class or not.
		/// </summary>
		public override bool CanHavePersistedChildren
		{
			get
			{
				return false;
			}
		}

        /// <summary>
        /// Gets the stored procedure for loading a mapped object.
        /// </summary>
        public override string StoredProcedureForSingleItemLoading
        {
            // The procedure name must exist in the database, because this mapper does not override
            // CreateGetStoredProcedure.
            get { return "GET_ENVELOPE"; }
        }

		#endregion


		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="EnvelopeMapper"/> class.
		/// </summary>
		static EnvelopeMapper()
		{
			// Store DataSet instances to get its strongly typed data column names
			DataSetEnvelope.MrItemDataTable itemTable = new DataSetEnvelope.MrItemDataTable();
			// These tables are created only to read column ordinals, so the descriptors follow the
			// generated schema and no column index is hard coded.
			DataSetEnvelope.MrEnvelopeAttrDataTable envAttrTable = new DataSetEnvelope.MrEnvelopeAttrDataTable();

			// Get the decimal separator to evaluate the weight
			String decimalSeparator = System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator;

			// Array including descriptor for properties sorted in the same order as they are displayed
			IxleRenPropertyDescriptor[] propertyDescriptorArray = {
				new IxleRenPropertyDescriptor(
				"objectname",																// Name
				"ObjectName",																// Display
				typeof(string),																// Type
				String.Empty,																// Default value (not set -> use the sytem default)
				true,																		// Editable
				true,																		// Modifieable
				true,																		// Mandatory
				false,																		// Path
				SR.Descrobjname,															// Description (not set)
				SR.Identification,															// Category	 (-> Identification)							 
				RepositoryTable.MrIteration,												// the database table where to find the attribut
				itemTable.ITM_LABELColumn.Ordinal											// the db table column where to find the attribut
				) {ValidFormatRegEx = new Regex("^\\S{1,256}$"),							// Regular expression for a valid format
				 InvalidFormatMsg = SR.StringIsLongerThanConfiguredSize("ObjectName", 256)},// Invalid format message

					new IxleRenPropertyDescriptor(
					"description",															// Name
					"Description",															// Display
					typeof(string),															// Type
					String.Empty,															// Default value (not set -> use the sytem default)
					false,																	// Editable
					false,																	// Modifieable
					true,																	// Mandatory
					true,																	// Path
					SR.Description,															// Description (not set)
					SR.Common,                                                              // Category (-> Common)
					RepositoryTable.MrIteration,										    // the db table where to find the attribut
					itemTable.ITM_DESCRIPTIONColumn.Ordinal									// the db table column where to find the attribut
					){ValidFormatRegEx = new Regex("^.{0,1000}$", RegexOptions.Singleline),	// Regular expression for a valid format
						InvalidFormatMsg = SR.StringIsLongerThanConfiguredSize("Description", 1000)},	// Invalid format message

					new IxleRenPropertyDescriptor(
						"weight", 															// Name
						SR.Weight,															// Display
						typeof(decimal),														// Type
						1.0m,																	// Default value (not set -> use the sytem default)
						false, 																// Editable
						true,																// Modifieable
						true,																// Mandatory
						true,																// Path
						SR.Desc_Weight,														// Description (not set)
						SR.Common, 															// Category {-> Common)
						RepositoryTable.MrForm,												// the database table where to find the attribute
						envAttrTable.ENV_WEIGHTColumn.Ordinal								// the db table column where to find the attribut
						){ValidFormatRegEx = new Regex("^(\\+)?\\d{0,10}(\\" + decimalSeparator + 
						@"\d{0,9})?$"),														// Enable only positiv values with maximum 10 digits before and nine digits behind the , 
						InvalidFormatMsg = SR.InvalidWeight},								// Invalid format message

					new IxleRenPropertyDescriptor(
						"objectid",															// Name
						"ObjectId",															// Display
						typeof(string),														// Type
						String.Empty,														// Default value (not set -> use the sytem default)
						true,																// Editable
						false,																// Modifieable
						false,																// Mandatory
						false,																// Path
						SR.Descrid,															// Description (not set)
						SR.Identification,													// Category	 (-> Identification)	
						RepositoryTable.MrIteration,										// the db tabel where to find the attribut
						itemTable.ITM_OIDColumn.Ordinal										// the db table column where to find the attribut
						),	

					new IxleRenPropertyDescriptor(
						"vernr",															// Name
						"Version",															// Display
						typeof(int),														// Type
						0,																	// Default value (not set -> use the sytem default)
						true,																// Editable
						false,																// Modifieable
						true,																// Mandatory
						false,																// Path
						SR.VersionNumber,													// Description (not set)
						SR.Identification,													// Category	 (-> Identification)	
						RepositoryTable.MrIteration,										// the db tabel where to find the attribut
						itemTable.ITM_VERSION_NRColumn.Ordinal								// the db table column where to find the attribut
						),

					new IxleRenPropertyDescriptor(
						"verlabel",															// Name
						"VersionLabel",														// Display
						typeof(string),														// Type
						String.Empty,														// Default value (not set -> use the sytem default)
						true,																// Editable
						false,																// Modifieable
						true,																// Mandatory
						false,																// Path
						SR.VersionLabel,													// Description (not set)
						SR.Identification,													// Category	 (-> Identification)	
						RepositoryTable.MrIteration,										// the db tabel where to find the attribut
						itemTable.ITM_VERSION_LABELColumn.Ordinal							// the db table column where to find the attribut
						)
					};

			// Set TypeConverter for Version Number
			propertyDescriptorArray[4].SetTypeConverter(PropertyEditorConsts.AssemblyName, PropertyEditorConsts.TypeConverter.VersionNumberTypeConverter);

            // The descriptors are read by index above, so inserting or reordering entries in the
            // array changes which property gets the version converter.
            fPropertyCollection = CreatePropertyDescriptorCollection(propertyDescriptorArray, typeof(EnvelopeMapper));
		}
		#endregion
	}
}
