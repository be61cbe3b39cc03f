using System.Data;

namespace IxleRen.Common.Utils
{
    /// <summary>
    /// Wertet eine numerische Formel aus.
    /// Arithmetische Operatoren "+ - * /" sind erlaubt, 
    /// hinzu kommt noch die Klammerung.
    /// </summary>
    public sealed class ExpressionEvaluator
    {
        /// <summary>
        /// Only static use is intended, so construction is blocked.
        /// </summary>
        private ExpressionEvaluator() { }

        public static double Evaluate(string expression)
        {
            using var loDataTable = new DataTable();
            // The formula is handed to the DataColumn expression engine, so its syntax and errors
            // are those of DataColumn.Expression, and an invalid formula throws here.
            var loDataColumn = new DataColumn { DataType = typeof(double), Expression = expression };
            loDataTable.Columns.Add(loDataColumn);
            // One empty row is needed so the computed column has a cell to evaluate.
            loDataTable.Rows.Add(new object[] { });
            // The result is parsed back from text with the current culture.
            return double.Parse(loDataTable.Rows[0][0].ToString()!);
        }
    }
}
