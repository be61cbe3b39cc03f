using System;
using System.ComponentModel;
using System.Data;
using System.Text.RegularExpressions;
using IxleRen.Common.Types;
using IxleRen.Common.Utils;

using IxleRen.Repository.TypedDataSet;
using System.Globalization;

namespace IxleRen.Common.Foundation
{
    /// <summary>
    /// Mapper for forms.
    /// </summary>
    public class FormMapper : AbstractORMapper
    {
        /// <summary>
        /// Filled once in the static constructor, shared by all FormMapper instances.
        /// </summary>
        private static PropertyDescriptorCollection fPropertyCollection;

        #region IMapper implementation

        /// <summary>
        /// Gets the Assembly, in which the runtime object is located.
        /// </summary>
        public override string AssemblyName
        {
            get { return "IxleRen.Odin.RuntimeObjects"; }
        }

        /// <summary>
        /// Gets the runtime object C# class name.
        /// </summary>
        public override string FullClassName
        {
            // Resolved in the IxleRen.Odin.RuntimeObjects assembly given by AssemblyName; the two
            // names must agree.
            get { return "IxleRen.Odin.RuntimeObjects.OdinForm"; }
        }

        /// <summary>
        /// Gets the simple name of the class.
        /// </summary>
        public override string SimpleName
        {
            get
            {
                return "form";
            }
        }

        /// <summary>
        /// Gets the displayed name of the class.
        /// </summary>
        public override string DisplayName
        {
            get
            {
                return "Form";
            }
        }
        #endregion

        #region IMapper implementation

        /// <summary>
        /// Gets the properties.
        /// </summary>
        /// <returns></returns>
        public override PropertyDescriptorCollection PropertyCollection
        {
            get { return fPropertyCollection; }
        }

        /// <summary>
        /// Gets the IxleRen object Type.
        /// </summary>
        public override IxleRenObjectType ObjectType
        {
            get { return IxleRenObjectType.Form; }
        }

        /// <summary>
        /// Gets the name for the attribute table (as defined in the GetTableName enum).
        /// </summary>
        public override string SpecificAttributeDataTableName
        {
            // Also listed among the tables for the e-mail printer hierarchy load, so renaming it
            // affects that mapper too.
            get { return "MrFormAttr"; }
        }

        /// <summary>
        /// Gets the specific attribute table database name.
        /// </summary>
        public override string SpecificAttributeTableDatabaseName
        {
            get { return "MR_FORM_ATTR"; }
        }

        /// <summary>
        /// Gets the primary key of the attribut data table.
        /// </summary>
        public override string SpecificAttributeDataTablePK
        {
            // Key column of MR_FORM_ATTR linking attribute rows to their item.
            get { return "FO_DBID"; }
        }

        /// <summary>
        /// Creates the typed data set for the mapped data.
        /// </summary>
        /// <returns></returns>
        public override DataSet CreateTypedDataSet()
        {
            return new DataSetForm();
        }
        #endregion

        #region IMapper implementation

        /// <summary>
        ///  Indicates, if the mapper supports persistence (Save(...)) of children of the created class or not.
        /// </summary>
        public override bool CanHavePersistedChildren
        {
            get
            {
                // With false, children of a form are not saved through this mapper.
                return false;
            }
        }

        /// <summary>
        /// Gets the stored procedure for loading a mapped object.
        /// </summary>
        public override string StoredProcedureForSingleItemLoading
        {
            get { return "GET_FORM"; }
        }

        /// <summary>
        /// Gets the reference datatable name.
        /// </summary>
        public override string ReferenceDataTableName
        {
            // Null tells the base class that forms have no reference table.
            get
            {
                // Forms do not have any references
                return null;
            }
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="FormMapper"/> class.
        /// </summary>
        static FormMapper()
        {
            // Store DataSet instances to get its strongly typed data column names
            DataSetForm.MrItemDataTable itemTable = new DataSetForm.MrItemDataTable();
            // Created only to read column ordinals such as FO_WEIGHT, keeping the descriptors in
            // line with the typed data set schema.
            DataSetForm.MrFormAttrDataTable formAttrTable = new DataSetForm.MrFormAttrDataTable();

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
				SR.Description,																// Description (not set)
				SR.Common,      															// Category (-> Common)							 
				RepositoryTable.MrIteration,												// the database table where to find the attribut
				itemTable.ITM_LABELColumn.Ordinal											// the db table column where to find the attribut
				) {ValidFormatRegEx = new Regex("^\\S{1,256}$"),							// Regular expression for a valid format
                 InvalidFormatMsg = SR.StringIsLongerThanConfiguredSize("ObjectName", 256)},// Invalid format message

                new IxleRenPropertyDescriptor(
                "objectid",																    // Name
                "ObjectId",													                // Display
                typeof(string),														        // Type
                String.Empty,														        // Default value (not set -> use the sytem default)
                true,																        // Editable
                true,																        // Modifieable
                true,																        // Mandatory
                false,																        // Path
                SR.Descrid,													                // Description (not set)
                SR.Identification,											                // Category	 (-> Identification)	
                RepositoryTable.MrIteration,										        // the db tabel where to find the attribut
                itemTable.ITM_OIDColumn.Ordinal								                // the db table column where to find the attribut
                ),


					new IxleRenPropertyDescriptor(
					"description",															// Name
					"Description",															// Display
					typeof(string),															// Type
					String.Empty,															// Default value (not set -> use the sytem default)
					false,																	// Editable
					false,																	// Modifieable
					true,																	// Mandatory
					false,																	// Path
					SR.Description,															// Description (not set)
					SR.Common,                                                              // Category (-> Common)
					RepositoryTable.MrIteration,										// the db table where to find the attribut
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
					formAttrTable.FO_WEIGHTColumn.Ordinal								// the db table column where to find the attribut
					){ValidFormatRegEx = new Regex("^(\\+)?\\d{0,10}(\\" + decimalSeparator + 
                    @"\d{0,9})?$"),														// Enable only positiv values with maximum 10 digits before and nine digits behind the , 
                    InvalidFormatMsg = SR.InvalidWeight},								// Invalid format message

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

            // The type converter was set by index 4 above; here that is the vernr entry, because
            // ObjectId comes second in this array, unlike the envelope order. Moving entries
            // shifts which descriptor gets it.
            fPropertyCollection = CreatePropertyDescriptorCollection(propertyDescriptorArray, typeof(FormMapper));
        }
        #endregion
    }
}
