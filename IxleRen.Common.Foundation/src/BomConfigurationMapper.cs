/*
 * Maps the BOM configuration object type onto its typed data set. A static constructor builds one
 * property descriptor collection, and each descriptor is tied to a column ordinal in either the
 * item table or the configuration attribute table. The overridden properties supply the object
 * type, names, attribute table, database table, key column and single-item stored procedure. Every
 * instance returns the same static collection and constant values, so no instance holds state of
 * its own.
 */
using System;
using System.ComponentModel;
using System.Data;
using IxleRen.Common.Types;
using IxleRen.Repository.TypedDataSet;

namespace IxleRen.Common.Foundation
{
	/// <summary>
	/// Zuständig für das Mapping.
	/// </summary>
	public class BomConfigurationMapper : AbstractORMapper
	{
		#region Private member fields

		/// <summary>
		/// Haelt die typisierten Properties.
		/// </summary>
		private static PropertyDescriptorCollection fPropertyCollection;

		#endregion

		#region Constructor

		/// <summary>
		/// Runs once before the type is first used, so every mapper instance shares the collection
		/// it builds. The two tables are created only so that their column ordinals can be read.
		/// </summary>
		static BomConfigurationMapper()
		{
			// DataTables referenzieren
			var itemTable = new DataSetBomConfiguration.MrItemDataTable();
			// The Xml and ConfigurationType descriptors point into this attribute table. All other
			// descriptors point into the item table.
			var bomConfigurationAttrTable = new DataSetBomConfiguration.MrBomConfigurationAttrDataTable();

			// PropertyDescriptorCollection anzulegen
			var propertyDescriptors = new[]
			{
				new IxleRenPropertyDescriptor("description", "Description", typeof (string), string.Empty, false,
					false, true, true, SR.Description, SR.Common, RepositoryTable.MrItem, itemTable.ITM_DESCRIPTIONColumn.Ordinal),
				new IxleRenPropertyDescriptor("objectname", "ObjectName", typeof (string), string.Empty, true,
					true, true, false, SR.Descrobjname, SR.Identification, RepositoryTable.MrItem, itemTable.ITM_LABELColumn.Ordinal),
				new IxleRenPropertyDescriptor("xml", "Xml", typeof (string), string.Empty, false, false, false, true, SR.Xml, SR.Common, RepositoryTable.MrBomConfigurationAttr,
					bomConfigurationAttrTable.BXC_XMLColumn.Ordinal),
				new IxleRenPropertyDescriptor("configurationtype", "ConfigurationType", typeof (BomConfigurationType), BomConfigurationType.None, 
					false, false, true, true, SR.BomConfigurationType, SR.Common, RepositoryTable.MrBomConfigurationAttr,
					bomConfigurationAttrTable.BXC_CONFIGURATION_TYPEColumn.Ordinal ),
				new IxleRenPropertyDescriptor("objectid", "ObjectId", typeof (string), string.Empty, true, false, false,
					false, SR.Descrid, SR.Identification, RepositoryTable.MrItem, itemTable.ITM_OIDColumn.Ordinal),
				new IxleRenPropertyDescriptor("vernr", "Version", typeof (int), 0, true, false, true, false,
					SR.VersionNumber, SR.Identification, RepositoryTable.MrItem, itemTable.ITM_VERSION_NRColumn.Ordinal),
				new IxleRenPropertyDescriptor("verlabel", "VersionLabel", typeof (string), string.Empty, true, false,
					true, false, SR.VersionLabel, SR.Identification, RepositoryTable.MrItem,
					itemTable.ITM_VERSION_LABELColumn.Ordinal)
			};
			// Index 5 is the vernr descriptor, so inserting or reordering entries ahead of it
			// would attach the version number converter to a different property.
			propertyDescriptors[5].SetTypeConverter(PropertyEditorConsts.AssemblyName,
				PropertyEditorConsts.TypeConverter.VersionNumberTypeConverter);

			// PropertyCollection anlegen aus obiger Liste
			fPropertyCollection = CreatePropertyDescriptorCollection(propertyDescriptors, typeof (BomConfigurationMapper));
		}

		#endregion

		#region Public properties

		/// <summary>
		/// Der Objekttyp.
		/// </summary>
		public override IxleRenObjectType ObjectType
		{
			get { return IxleRenObjectType.BomConfiguration; }
		}

		/// <summary>
		/// Der einfache Name für das Objekt.
		/// </summary>
		public override string SimpleName
		{
			get { return "bomconfiguration"; }
		}

		/// <summary>
		/// Der Anzeigename.
		/// </summary>
		public override string DisplayName
		{
			get { return "BomConfiguration"; }
		}

		/// <summary>
		/// Verwaltet die PropertyDescriptors zu den einzelnen Objekttypen.
		/// </summary>
		public override PropertyDescriptorCollection PropertyCollection
		{
			// Returns the collection built in the static constructor rather than building one per
			// instance.
			get { return fPropertyCollection; }
		}

		public override string SpecificAttributeDataTableName
		{
			get
			{
				// Names the attribute table of DataSetBomConfiguration, the same table whose
				// ordinals the static constructor reads. It works together with the database table
				// name and key column below.
				return "MrBomConfigurationAttr";
			}
		}

		public override string SpecificAttributeTableDatabaseName
		{
			get
			{
				// Database table that holds the configuration attributes.
				return "MR_BOM_XML_CONFIG_ATTR";
			}
		}

		public override string SpecificAttributeDataTablePK
		{
			get
			{
				// Key column of that attribute table.
				return "BXC_DBID";
			}
		}

		public override DataSet CreateTypedDataSet()
		{
			// Each call creates a new data set, so callers never share rows through this method.
			return new DataSetBomConfiguration();
		}

		public override bool CanHavePersistedChildren
		{
			get
			{
				// Always false for this object type.
				return false;
			}
		}

		/// <summary>
		/// Tabellenname für Referenz-DataTable, falls Objektmapper Referenzen besitzt, ansonsten NULL.
		/// </summary>
		public override string ReferenceDataTableName
		{
			get
			{
				return null;
			}
		}

		public override string StoredProcedureForSingleItemLoading
		{
			// Stored procedure called when a single configuration item is loaded.
			get { return "GET_BOM_XML_CONFIG"; }
		}

		#endregion
	}
}
