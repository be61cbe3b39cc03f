/*
 * Describes the outsourcing printer object type to the repository layer. It names the runtime
 * class and its assembly, the assemblies to reference, and the specific attribute table by data
 * set name, database name and key column. It also names the stored procedures for loading a single
 * item and a complete hierarchy, and the tables used for hierarchy loading.
 */
using System.ComponentModel;
using System.Data;
using IxleRen.Common.Types;
using IxleRen.Repository.TypedDataSet;
using IxleRen.Common.Utils;

namespace IxleRen.Common.Foundation
{
	/// <summary>
	/// This mapper class is used in the designtime repository package.
	/// Therefore these mappers have to have their design cameleon.
	/// </summary>
	public class OutsourcingPrinterMapper : AbstractORMapper
	{
		#region "members"
		private static PropertyDescriptorCollection fPropertyCollection;
		#endregion "members"


		#region "Properties"

		public override string AssemblyName
		{
			get { return "IxleRen.Odin.RuntimeObjects"; }
		}

		public override string FullClassName
		{
			get { return "IxleRen.Odin.RuntimeObjects.OutsourcingPrinter"; }
		}

		public override string SimpleName
		{
			get { return "outsourcingprinter"; }
		}

		public override string DisplayName
		{
			get { return "OutsourcingPrinter"; }
		}

		protected override string[] GetAssembliesToReference()
		{
			// Combines the base mapper's assembly list with the two outsourcing printer
			// assemblies.
			return ArrayUtils.Concat(
				base.GetAssembliesToReference(), new string[]
				{
					"IxleRen.Odin.Types.dll",
					"IxleRen.Odin.RuntimeObjects.dll"
				});
		}

		public override IxleRenObjectType ObjectType
		{
			get { return IxleRenObjectType.OutsourcingPrinter; }
		}

		/// <summary>
		/// This name, the database table name and the key column below all refer to one table, and
		/// it also appears in the hierarchy table list.
		/// </summary>
		public override string SpecificAttributeDataTableName
		{
			get { return "MrOutsourcingPrinterAttr"; }
		}

		public override string SpecificAttributeTableDatabaseName
		{
			get { return "MR_OUTSOURCING_PRINTER_ATTR"; }
		}

		public override string SpecificAttributeDataTablePK
		{
			get { return "OPR_DBID"; }
		}

		/// <summary>
		/// Each call returns a new, empty typed data set.
		/// </summary>
		public override DataSet CreateTypedDataSet()
		{
			return new DataSetOutsourcingPrinter();
		}

		/// <summary>
		/// Read only property
		/// gets the propertydescriptors
		/// </summary>
		public override System.ComponentModel.PropertyDescriptorCollection PropertyCollection
		{
			get { return fPropertyCollection; }
		}

		public override string StoredProcedureForSingleItemLoading
		{
			get { return "GET_OUTSRC_PRINTER"; }
		}

		public override string StoredProcedureForCompleteHierarchyLoading
		{
			get { return "GET_OUTSRC_PRINTER_EX"; }
		}

		public override string[] TableNamesForCompleteHierarchyLoading
		{
			get
			{
				// Each call builds a new array, so callers can change it without affecting later
				// calls.
				return new string[] {
					"MrHierarchy",
					"MrItem",
					"MrOutsourcingPrinterAttr",
					"MrInputBinAttr",
					"MrFormAttr",
					"MrReference"
				};
			}
		}
		#endregion
	}
}
