using System;
using System.Collections;
using System.Collections.Generic;
using IxleRen.Common.Types;


namespace IxleRen.Odin.Types
{

    /// <summary>
    /// Represent a row from envelope/job/stack table.
    /// </summary>
    public class OdinTextDataRow : AbstractOdinDataRow, IOdinDataRow, IOdinReadOnlyDataRow
    {
        /// <summary>
        /// Column name to value. Keys use the dictionary's default, case-sensitive comparer, so
        /// "Name" and "name" are separate columns.
        /// </summary>
        private Dictionary<string, string> fData;
        private OdinDataRowType fDataType;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="dataType">
        /// OdinDataRowType.
        /// </param>
        public OdinTextDataRow(OdinDataRowType dataType)
        {
            fData = new Dictionary<string, string>();
            fDataType = dataType;
        }

        /// <summary>
        /// Pass up any exceptions received from enumerator.
        /// </summary>
        /// <param name="sender">
        /// OdinTextDataRowFieldEnumerator.
        /// </param>
        /// <param name="e">
        /// Exception that occured.
        /// </param>
        void Enumerator_ErrorHandler(object sender, OdinExceptionErrorEventArgs e)
        {
            OnError(e.Exception);
        }

        #region IOdinDataRow implementation

        /// <summary>
        /// Add or set data value.
        /// </summary>
        /// <param name="columnName">
        /// Column Name.
        /// </param>
        /// <param name="value">
        /// New value.
        /// </param>
        public void AddData(string columnName, string value)
        {
            // Upsert: an existing column is overwritten and a new one is added. This differs from
            // SetValue, which only updates.
            if (fData.ContainsKey(columnName))
            {
                fData[columnName] = value;
            }
            else
            {
                fData.Add(columnName, value);
            }
        }

        /// <summary>
        /// Data Row Type.
        /// </summary>
        public OdinDataRowType DataType
        {
            get { return fDataType; }
        }

        /// <summary>
        /// Hash Dictionary Data.
        /// The key represents the column name, and the value represents its value.
        /// </summary>
        public Dictionary<string, string> Data
        {
            get { return fData; }
        }

        /// <summary>
        /// Set value for cache.
        /// </summary>
        /// <param name="columnName">
        /// Column Name
        /// </param>
        /// <param name="newValue">
        /// New Value
        /// </param>
        public void SetValue(string columnName, string newValue)
        {
            // Updates only columns that already exist. An unknown column is ignored silently,
            // without adding or throwing.
            if (fData.ContainsKey(columnName))
            {
                fData[columnName] = newValue;
            }
        }

        /// <summary>
        /// Return the value for a given column.
        /// </summary>
        /// <param name="columnName">
        /// Column Name.
        /// </param>
        /// <returns>
        /// Data inside column.
        /// </returns>
        public string GetValue(string columnName)
        {
            if (fData.ContainsKey(columnName))
            {
                return fData[columnName];
            }
            // A missing column reads as empty, so callers cannot tell it apart from a column
            // stored with an empty value.
            return string.Empty;
        }

        /// <summary>
        /// Return an enumerator object that can be used to enumerate field names.
        /// </summary>
        /// <returns>
        /// OdinTextDataRowFieldEnumerator.
        /// </returns>
        public IEnumerator GetFieldNameEnumerator()
        {
            OdinTextDataRowFieldEnumerator enumerator
                = new OdinTextDataRowFieldEnumerator(this);

            // Wires the enumerator's errors into this row's Error event, which a containing
            // OdinStackContext forwards in turn.
            enumerator.Error += Enumerator_ErrorHandler;
            
            return enumerator;
        }

        #endregion IOdinDataRow implementation

    }
}
