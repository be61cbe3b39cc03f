using System;
using System.ComponentModel;
using System.Data;
using IxleRen.Common.Types;
using IxleRen.Common.Utils;
using IxleRen.Repository.TypedDataSet;

namespace IxleRen.Common.Foundation
{
    /// <summary>
    /// Mapper for e-mail printers.
    /// </summary>
    public class EMailPrinterMapper : AbstractORMapper
    {
        /// <summary>
        /// No static constructor in this class assigns this field, so PropertyCollection returns
        /// null unless it is set elsewhere.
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
            get { return "IxleRen.Odin.RuntimeObjects.EmailPrinter"; }
        }

        /// <summary>
        /// Gets the simple name of the class.
        /// </summary>
        public override string SimpleName
        {
            get
            {
                return "emailprinter";
            }
        }

        /// <summary>
        /// Gets the displayed name of the class.
        /// </summary>
        public override string DisplayName
        {
            get
            {
                return "EmailPrinter";
            }
        }

        /// <summary>
        /// Gets the assemblies to reference.
        /// </summary>
        /// <returns></returns>
        protected override string[] GetAssembliesToReference()
        {
            // Both Odin assemblies are added after the base list, the types assembly first.
            return ArrayUtils.Concat(new string[][] { base.GetAssembliesToReference(), new string[] { "IxleRen.Odin.Types.dll", "IxleRen.Odin.RuntimeObjects.dll" } });
        }
        #endregion

        #region IAttributeMapper implementation

        /// <summary>
        /// Gets the IxleRen object Type.
        /// </summary>
        public override IxleRenObjectType ObjectType
        {
            get { return IxleRenObjectType.EmailPrinter; }
        }

        /// <summary>
        /// Gets the name for the attribute table (as defined in the GetTableName enum).
        /// </summary>
        public override string SpecificAttributeDataTableName
        {
            get { return "MrEMailPrinterAttr"; }
        }

        /// <summary>
        /// Gets the specific attribute table database name.
        /// </summary>
        public override string SpecificAttributeTableDatabaseName
        {
            get { return "MR_EMAIL_PRINTER_ATTR"; }
        }

        /// <summary>
        /// Gets the primary key of the attribut data table.
        /// </summary>
        public override string SpecificAttributeDataTablePK
        {
            get { return "EPR_DBID"; }
        }

        /// <summary>
        /// Creates the typed data set for the mapped data.
        /// </summary>
        /// <returns></returns>
        public override DataSet CreateTypedDataSet()
        {
            return new DataSetEMailPrinter();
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
        /// Gets the stored procedure for loading a single mapped object.
        /// </summary>
        public override string StoredProcedureForSingleItemLoading
        {
            get { return "GET_EMAIL_PRINTER"; }
        }

        /// <summary>
        /// Gets the stored procedure for complete hierarchy loading.
        /// by default it is the same stored procedure as <see cref="StoredProcedureForSingleItemLoading"/>.
        /// </summary>
        /// <value>The stored procedure for loading complete hierarchy.</value>
        public override string StoredProcedureForCompleteHierarchyLoading
        {
            // The hierarchy procedure differs from the single item one here and must return result
            // sets matching TableNamesForCompleteHierarchyLoading.
            get { return "GET_EMAIL_PRINTER_EX"; }
        }

        /// <summary>
        /// Gets the names of all tables that have to be filled in case of loading a complete hierarchy.
        /// </summary>
        /// <value>The table names.</value>
        public override string[] TableNamesForCompleteHierarchyLoading
        {
            get
            {
                // Order and names must match the result sets of GET_EMAIL_PRINTER_EX; the printer
                // attributes come with their input bins, forms and references in one load.
                return new string[] { "MrHierarchy", "MrItem", "MrEMailPrinterAttr", "MrInputBinAttr", "MrFormAttr", "MrReference" };
            }
        }
        #endregion
    }
}
