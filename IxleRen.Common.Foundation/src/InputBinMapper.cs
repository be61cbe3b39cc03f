using System;
using System.ComponentModel;
using System.Data;
using IxleRen.Common.Types;
using IxleRen.Common.Utils;

using IxleRen.Repository.TypedDataSet;

namespace IxleRen.Common.Foundation
{
	/// <summary>
	/// Summary description for InputBinMapper.
	/// </summary>
	public class InputBinMapper : AbstractORMapper
	{
		/// <summary>
		/// Filled once in the static constructor; no AssemblyName override exists here, so the base
		/// class value is used for OdinInputBin.
		/// </summary>
		private static PropertyDescriptorCollection fPropertyCollection;


		#region IMapper implementation

		/// <summary>
		/// Gets the runtime object C# class name.
		/// </summary>
		public override string FullClassName
		{
			// The class must be found in the assembly reported by the inherited AssemblyName.
			get{return "IxleRen.Odin.RuntimeObjects.OdinInputBin";}
		}

		/// <summary>
		/// Gets the simple name of the class.
		/// </summary>
		public override string SimpleName
		{
			get
			{
				return "inputbin";
			}
		}

		/// <summary>
		/// Gets the displayed name of the class.
		/// </summary>
		public override string DisplayName
		{
			get
			{
				return "InputBin";
			}
		}

		/// <summary>
		/// Gets the properties.
		/// </summary>
		/// <returns></returns>
		public override PropertyDescriptorCollection PropertyCollection
		{
			get {return fPropertyCollection;}
		}
		#endregion

		#region IAttributeMapper implementation

		/// <summary>
		/// Gets the IxleRen object Type.
		/// </summary>
		public override IxleRenObjectType ObjectType
		{
			get {return IxleRenObjectType.InputBin;}
		}

		/// <summary>
		/// Gets the name for the attribute table (as defined in the GetTableName enum).
		/// </summary>
		public override string SpecificAttributeDataTableName
		{
			// Also loaded by the e-mail printer hierarchy procedure, so input bin rows arrive
			// together with their printer.
			get {return "MrInputBinAttr";}
		}

		/// <summary>
		/// Gets the specific attribute table database name.
		/// </summary>
		public override string SpecificAttributeTableDatabaseName
		{
			get {return "MR_INPUT_BIN_ATTR";}
		}

		/// <summary>
		/// Gets the primary key of the attribut data table.
		/// </summary>
		public override string SpecificAttributeDataTablePK
		{
			// Key column of MR_INPUT_BIN_ATTR linking attribute rows to their item.
			get {return "IB_DBID";}
		}

		/// <summary>
		/// Creates the typed data set for the mapped data.
		/// </summary>
		/// <returns></returns>
		public override DataSet CreateTypedDataSet()
		{
			return new DataSetInputBin();
		}
		#endregion

		#region IMapper implementation

		/// <summary>
		///  Indicates, if the mapper supports persistance (Save(...)) of children of the created class or not.
		/// </summary>
		public override bool CanHavePersistedChildren
		{
			get
			{
				// With false, children of an input bin are not saved through this mapper.
				return false;
			}
		}

        /// <summary>
        /// Gets the stored procedure for loading a mapped object.
        /// </summary>
        public override string StoredProcedureForSingleItemLoading
        {
            get { return "GET_INPUT_BIN"; }
        }

		#endregion

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="InputBinMapper"/> class.
		/// </summary>
		static InputBinMapper()
		{
			// Store DataSet instances to get its strongly typed data column names
			DataSetInputBin.MrItemDataTable itemTable = new DataSetInputBin.MrItemDataTable();
			// Created only to read the IB column ordinals for the descriptors below.
			DataSetInputBin.MrInputBinAttrDataTable inputBinAttrTable = new DataSetInputBin.MrInputBinAttrDataTable();

			// Indices into this array are used after it to attach editors: 3 nextinputbin, 5
			// outputformat, 7 forms, 8 physicalinputbin. Inserting or reordering entries moves
			// those editors onto other properties.
			IxleRenPropertyDescriptor[] descriptorArray = {
  new IxleRenPropertyDescriptor(
					"objectname",															// Name
					"ObjectName",															// Display
					typeof(string),															// Type
					String.Empty,															// Default value (not set -> use the sytem default)
					true,																	// Editable
					true,																	// Modifieable
					true,																	// Mandatory
					false,																	// Path
					SR.Descrobjname,														// Description (not set)
					SR.Identification,														// Category	 (-> Identification)							 
					RepositoryTable.MrIteration,											// the database table where to find the attribut
					itemTable.ITM_LABELColumn.Ordinal										// the db table column where to find the attribut
				),
				new IxleRenPropertyDescriptor(
					"description",															// Name
					"Description",															// Display
					typeof(string),															// Type
					String.Empty,															// Default value (not set -> use the sytem default)
					false,																	// Editable
					false,																	// Modifieable
					false,																	// Mandatory
					true,																	// Path
					SR.Description,															// Description (not set)
					SR.Common,    															// Category (-> Common)
					RepositoryTable.MrIteration,											// the db table where to find the attribut
					itemTable.ITM_DESCRIPTIONColumn.Ordinal									// the db table column where to find the attribut
				),
				new IxleRenPropertyDescriptor(
					"objectid",																// Name
					"ObjectId",																// Display
					typeof(string),															// Type
					String.Empty,															// Default value (not set -> use the sytem default)
					true,																	// Editable
					true,																	// Modifieable
					false,																	// Mandatory
					false,																	// Path
					SR.Descrid,																// Description (not set)
					SR.Identification,														// Category	 (-> Identification)							 
					RepositoryTable.MrIteration,											// the db table where to find the attribut
					itemTable.ITM_OIDColumn.Ordinal											// the db table column where to find the attribut
				),
                
				new IxleRenPropertyDescriptor(
					"nextinputbin",											                // Name
					SR.NextInputBin,											            // Display
					typeof(string),													        // Type
					string.Empty,															// Default value (not set -> use the sytem default)
					false,																	// Editable
					true,																	// Modifieable
					true,																	// Mandatory
					true,																	// Path
					SR.NextInputBinDesc,									                // Description (not set)
					SR.Common,   												            // Category {-> Common)
					RepositoryTable.MrInputBin,										        // the database table where to find the attribut
					inputBinAttrTable.IB_NEXT_INPUT_BINColumn.Ordinal						// the db table column where to find the attribut
				),

				new IxleRenPropertyDescriptor(
					"duplex",											                    // Name
					SR.Duplex,											                    // Display
					typeof(OdinDuplexSetting),												// Type
					OdinDuplexSetting.Simplex,												// Default value (not set -> use the sytem default; but must be same as for constructor!)
					false,																	// Editable
					true,																	// Modifieable
					true,																	// Mandatory
					true,																	// Path
					SR.DuplexDesc,											                // Description (not set)
					SR.Common,   															// Category {-> Common)
					RepositoryTable.MrInputBin,												// the database table where to find the attribut
					inputBinAttrTable.IB_DUPLEXColumn.Ordinal								// the db table column where to find the attribut
					),

				new IxleRenPropertyDescriptor(
					"outputformat",											                // Name
					"OutputFormat",                											        // Display
					typeof(string),													        // Type
					string.Empty,															// Default value (not set -> use the sytem default; but must be same as for constructor!)
					false,																	// Editable
					true,																	// Modifieable
					true,																	// Mandatory
					true,																	// Path
					SR.OutputFormat,										                // Description (not set)
					SR.Common,   															// Category {-> Common)
					RepositoryTable.MrInputBin,												// the database table where to find the attribut
					inputBinAttrTable.IB_OUTPUT_FORMATColumn.Ordinal						// the db table column where to find the attribut
					),

				new IxleRenPropertyDescriptor(
					"binid",												                // Name
					"BinId",               													// Display
					typeof(string),															// Type
					string.Empty,															// Default value (not set -> use the sytem default; but must be same as for constructor!)
					false,																	// Editable
					true,																	// Modifieable
					false,																	// Mandatory
					true,																	// Path
					SR.BinId,                												// Description (not set)
					SR.Common,																// Category {-> Common)
					RepositoryTable.MrInputBin,												// the database table where to find the attribut
					inputBinAttrTable.IB_BIN_IDColumn.Ordinal								// the db table column where to find the attribut
					),

				new IxleRenPropertyDescriptor(
					"forms",                 										        // Name
					SR.Forms,                										        // Display
					typeof(string),															// Type
					string.Empty,															// Default value (not set -> use the sytem default; but must be same as for constructor!)
					false,																	// Editable
					false,																	// Modifieable
					true,																	// Mandatory
					true,																	// Path
					SR.FormsDesc,                									        // Description (not set)
					SR.Common,																// Category {-> Common)
					RepositoryTable.Unknown,										        // the database table where to find the attribut
					-1																		// the db table column where to find the attribut
					),

				new IxleRenPropertyDescriptor(
					"physicalinputbin",										                // Name
					SR.PhysicalInputBin,                                                    // Display
					typeof(string),															// Type
					string.Empty,															// Default value (not set -> use the sytem default; but must be same as for constructor!)
					false,																	// Editable
					false,																	// Modifieable
					true,																	// Mandatory
					true,																	// Path
					SR.PhysicalInputBinDesc,                                                // Description (not set)
					SR.Common,																// Category {-> Common)
					RepositoryTable.MrInputBin,												// the database table where to find the attribut
					inputBinAttrTable.IB_PHYSICAL_NAMEColumn.Ordinal						// the db table column where to find the attribut
					),
                    new IxleRenPropertyDescriptor(
					"bintype",												// Name
					"BinType",                                              // Display
					typeof(OdinEmailPrinterBinType),                        // Type
					OdinEmailPrinterBinType.Document,                       // Default value (not set -> use the sytem default; but must be same as for constructor!)
					false,													// Editable
					true,													// Modifieable
					true,													// Mandatory
					true,													// Path
					SR.BinType ,                                            // Description (not set)
					SR.Common,												// Category {-> Common)
					RepositoryTable.MrInputBin,								// the database table where to find the attribut
					inputBinAttrTable.IB_BIN_TYPEColumn.Ordinal             // the db table column where to find the attribut
					)
				};

			// Set editors and type converters
			descriptorArray[3].SetEditor(PropertyEditorConsts.AssemblyName, PropertyEditorConsts.UI.DropDownListEditor);
			// Index 3 is nextinputbin, chosen from a single drop-down list.
			descriptorArray[3].SetTypeConverter(PropertyEditorConsts.AssemblyName, PropertyEditorConsts.TypeConverter.ExclusiveStringConverter);
			// Index 5 is outputformat, with its own output format converter for the list values.
			descriptorArray[5].SetEditor(PropertyEditorConsts.AssemblyName, PropertyEditorConsts.UI.DropDownListEditor);
			descriptorArray[5].SetTypeConverter(PropertyEditorConsts.AssemblyName, PropertyEditorConsts.TypeConverter.OdinOutputFormatTypeConverter);
			// Index 7 is forms, the one multi-selection list; it has no database column
			// (RepositoryTable.Unknown, ordinal -1).
			descriptorArray[7].SetEditor(PropertyEditorConsts.AssemblyName, PropertyEditorConsts.UI.DropDownMultiListEditor);
			descriptorArray[7].SetTypeConverter(PropertyEditorConsts.AssemblyName, PropertyEditorConsts.TypeConverter.ExclusiveStringConverter);
			// Index 8 is physicalinputbin, chosen from a single drop-down list.
			descriptorArray[8].SetEditor(PropertyEditorConsts.AssemblyName, PropertyEditorConsts.UI.DropDownListEditor);
			descriptorArray[8].SetTypeConverter(PropertyEditorConsts.AssemblyName, PropertyEditorConsts.TypeConverter.ExclusiveStringConverter);

            // Runs after the editors are set, so the collection is built from the fully configured
            // descriptors.
            fPropertyCollection = CreatePropertyDescriptorCollection(descriptorArray, typeof(InputBinMapper));
		}
		#endregion
	}
}
