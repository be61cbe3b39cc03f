/*
 * Maps the BOM overlay object type onto its typed data set. A static constructor fills a shared
 * property descriptor collection, and each descriptor is bound to a column ordinal in the item
 * table or the overlay attribute table. The overridden properties then report the object type,
 * names, attribute table, database table, key column and stored procedure. The values are
 * constants or static, so all instances behave the same and hold no state of their own.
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
	public class BomOverlayMapper : AbstractORMapper
	{
		#region Private member fields

		/// <summary>
		/// Haelt die typisierten Properties.
		/// </summary>
		private static PropertyDescriptorCollection fPropertyCollection;

		#endregion

		#region Constructor

		/// <summary>
		/// Executes once before first use of the type. The two tables are created only to read
		/// column ordinals, which bind each descriptor to a column position.
		/// </summary>
		static BomOverlayMapper()
		{
			// DataTables referenzieren
			var itemTable = new DataSetBomOverlay.MrItemDataTable();
			// OverlayFilePath and OverlayMode read from this table, and OverlayMode defaults to
			// Background. The remaining descriptors use the item table.
			var bomOverlayAttrTable = new DataSetBomOverlay.MrBomOverlayAttrDataTable();

			// PropertyDescriptorCollection anzulegen
			var propertyDescriptors = new[]
			{
				new IxleRenPropertyDescriptor("description", "Description", typeof (string), string.Empty, false,
					false, true, true, SR.Description, SR.Common, RepositoryTable.MrItem, itemTable.ITM_DESCRIPTIONColumn.Ordinal),
				new IxleRenPropertyDescriptor("objectname", "ObjectName", typeof (string), string.Empty, true,
					true, true, false, SR.Descrobjname, SR.Identification, RepositoryTable.MrItem, itemTable.ITM_LABELColumn.Ordinal),
                new IxleRenPropertyDescriptor("overlayfilepath", "OverlayFilePath", typeof (string), string.Empty, false,
					false, false, true, SR.OverlayFilePath, SR.Common, RepositoryTable.MrBomOverlayAttr,
					bomOverlayAttrTable.OVL_OVERLAY_FILEPATHColumn.Ordinal),
                new IxleRenPropertyDescriptor("overlaymode", "OverlayMode", typeof (CcmOverlayMode), CcmOverlayMode.Background, 
					false, false, false, true, SR.OverlayMode, SR.Common, RepositoryTable.MrBomOverlayAttr,
					bomOverlayAttrTable.OVL_OVERLAY_MODEColumn.Ordinal ),
				new IxleRenPropertyDescriptor("objectid", "ObjectId", typeof (string), string.Empty, true, false, true,
					false, SR.Descrid, SR.Identification, RepositoryTable.MrItem, itemTable.ITM_OIDColumn.Ordinal),
				new IxleRenPropertyDescriptor("vernr", "Version", typeof (int), 0, true, false, true, false,
					SR.VersionNumber, SR.Identification, RepositoryTable.MrItem, itemTable.ITM_VERSION_NRColumn.Ordinal),
				new IxleRenPropertyDescriptor("verlabel", "VersionLabel", typeof (string), string.Empty, true, false,
					true, false, SR.VersionLabel, SR.Identification, RepositoryTable.MrItem,
					itemTable.ITM_VERSION_LABELColumn.Ordinal)
			};
			// Index 5 is vernr, so adding or moving entries before it would give the version
			// number converter to the wrong property.
			propertyDescriptors[5].SetTypeConverter(PropertyEditorConsts.AssemblyName,
				PropertyEditorConsts.TypeConverter.VersionNumberTypeConverter);

			// PropertyCollection anlegen aus obiger Liste
			fPropertyCollection = CreatePropertyDescriptorCollection(propertyDescriptors, typeof (BomOverlayMapper));
		}

		#endregion

		#region Public properties

		/// <summary>
		/// Der Objekttyp.
		/// </summary>
		public override IxleRenObjectType ObjectType
		{
			get { return IxleRenObjectType.BomOverlay; }
		}

		/// <summary>
		/// Der einfache Name für das Objekt.
		/// </summary>
		public override string SimpleName
		{
			get { return "bomoverlay"; }
		}

		/// <summary>
		/// Der Anzeigename.
		/// </summary>
		public override string DisplayName
		{
			get { return "BomOverlay"; }
		}

		/// <summary>
		/// Verwaltet die PropertyDescriptors zu den einzelnen Objekttypen.
		/// </summary>
		public override PropertyDescriptorCollection PropertyCollection
		{
			// Hands out the collection created once in the static constructor.
			get { return fPropertyCollection; }
		}

		public override string SpecificAttributeDataTableName
		{
			get
			{
				// Matches the attribute table of DataSetBomOverlay used in the static constructor.
				return "MrBomOverlayAttr";
			}
		}

		public override string SpecificAttributeTableDatabaseName
		{
			get
			{
				// Database table behind the overlay attributes.
				return "MR_BOM_OVERLAY_ATTR";
			}
		}

		public override string SpecificAttributeDataTablePK
		{
			get
			{
				// Key column of MR_BOM_OVERLAY_ATTR.
				return "OVL_DBID";
			}
		}

		public override DataSet CreateTypedDataSet()
		{
			// Creates a new data set on every call.
			return new DataSetBomOverlay();
		}

		public override bool CanHavePersistedChildren
		{
			get
			{
				// Always false for overlays.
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
			// Stored procedure used to load one overlay item.
			get { return "GET_BOM_OVERLAY"; }
		}

		#endregion
	}
}
