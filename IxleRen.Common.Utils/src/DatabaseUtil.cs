using System;
using System.Data.Common;
using System.Text;

namespace IxleRen.Common.Utils
{
	/// <summary>
	/// Provides helpher methods for database based operations.
	/// </summary>
	public static class DatabaseUtil
	{
		#region Interface implementation

		#region Public Methods

		/// <summary>
		/// Convert the <paramref name="command"/>'s <c>DbParameters</c> into a string.
		/// </summary>
		/// <param name="command"><c>DbCommand</c> object to be dumped.</param>
		/// <remarks>This method must not be used in core, because of performing costly operation to generate debug string.</remarks>
		public static string DumpCommand(DbCommand command)
		{
			if (command == null)
			{
				throw new ArgumentNullException("command");
			}

			StringBuilder sb = new StringBuilder();

			// Costly string building meant for diagnostics. Each parameter is written as name and
			// value on its own line.
			sb.AppendLine(String.Format("DbCommand: '{0}'", command.CommandText));

			// dump DbParameters
			foreach (DbParameter parameter in command.Parameters)
			{
				sb.Append("DbParameter '");

				// DbParameter's name
				if (String.IsNullOrEmpty(parameter.ParameterName))
				{
					sb.Append("NULL");
				}
				else
				{
					sb.Append(parameter.ParameterName);
				}

				sb.Append("' Value: '");

				// DbParameter's value
				if (parameter.Value != null)
				{
					sb.Append(parameter.Value.ToString());
				}
				else
				{
					sb.Append("NULL");
				}

				sb.AppendLine("'");
			}

			return sb.ToString();
		}

		/// <summary>
		/// Returns the column ordinal of the given name from the <c>DbDataReader</c>.
		/// </summary>
		/// <param name="dataReader"><c>DbDataReader</c> to be processed.</param>
		/// <param name="columnName">The column name to look for.</param>
		public static int GetColumnOrdinalFromDataReader(DbDataReader dataReader, string columnName)
		{
      if (dataReader == null)
      {
        throw new ArgumentNullException("dataReader");
      }

      // An empty name also throws ArgumentNullException.
      if (String.IsNullOrEmpty(columnName))
      {
        throw new ArgumentNullException("columnName");
      }

      // Any failure from GetOrdinal, including an unknown name, becomes InvalidOperationException
      // naming the column.
      try
      {
        return dataReader.GetOrdinal(columnName);
      }
      catch
      {
        throw new InvalidOperationException(SR.ErrorColumnNotExist(columnName));
      }
		}

		#endregion

		#endregion
	}
}
