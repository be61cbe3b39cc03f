using System.Data.OracleClient;
using System.IO;
using System.Text;

namespace IxleRen.Common.Utils.Data.Oracle
{
    /// <summary>
    /// Extension method class for oracle database handling.
    /// </summary>
    public static class OracleClientExtensions
    {
        /// <summary>
        /// A sql file can contain multiple sql commands, splitted with a slash (in the own line) into multiple sql commands. 
        /// Executes the sql file content by executing this commands one per one.
        /// </summary>
        /// <param name="connection">The OracleConnection to execute the sql file on.</param>
        /// <param name="sqlFilePath">The filename of the sql file.</param>
        /// <param name="encoding">Optional parameter for the file encoding.</param>
        /// <param name="dbmsOutputDelegate">Optional parameter to handle dbms_output (DbmsOutputDelegate is the
        /// delegate to implement for a method).</param>
        public static void LoadAndExecuteSqlFile(this OracleConnection connection, string sqlFilePath, Encoding encoding = null, DbmsOutputDelegate dbmsOutputDelegate = null)
        {
            if (connection == null)
            {
                throw new System.ArgumentNullException(nameof(connection));
            }

            if (string.IsNullOrEmpty(sqlFilePath))
            {
                throw new System.ArgumentNullException(nameof(sqlFilePath));
            }

            // Without an encoding, ReadAllText detects a byte order mark and otherwise reads the
            // file as UTF-8.
            string sqlFileContent = encoding == null ? File.ReadAllText(sqlFilePath) : File.ReadAllText(sqlFilePath, encoding);
            ExecuteSqlFileContent(connection, sqlFileContent, dbmsOutputDelegate);
        }

        /// <summary>
        /// A sql file can contain multiple sql commands, splitted with a slash (in the own line) into multiple sql commands. 
        /// Executes the sql file content by executing this commands one per one.
        /// </summary>
        /// <param name="connection">The OracleConnection to execute the sql file on.</param>
        /// <param name="sqlFileContent">The content of the sql file.</param>
        /// <param name="dbmsOutputDelegate">Optional parameter to handle dbms_output (DbmsOutputDelegate is the
        /// delegate to implement for a method).</param>
        public static void ExecuteSqlFileContent(this OracleConnection connection, string sqlFileContent, DbmsOutputDelegate dbmsOutputDelegate)
        {
            if (connection == null)
            {
                throw new System.ArgumentNullException(nameof(connection));
            }

            if (string.IsNullOrEmpty(sqlFileContent))
            {
                throw new System.ArgumentNullException(nameof(sqlFileContent));
            }

            foreach (string sqlCommand in OracleCommandHelperClass.ExtractOracleCommand(sqlFileContent))
            {
                // if is not empty string
                if (!string.IsNullOrEmpty(sqlCommand.Trim()))
                {
                    try
                    {
                        ExecuteNonQuery(connection, sqlCommand);

                        // Output is collected only when the command text mentions dbms_output. and
                        // a delegate was given; output from other commands is left unread.
                        if (sqlCommand.IndexOf("dbms_output.", System.StringComparison.CurrentCultureIgnoreCase) >= 0 && dbmsOutputDelegate != null)
                        {
                            dbmsOutputDelegate(connection, sqlCommand, OracleCommandHelperClass.GetMultipleLinesFromDbmsOutput(connection));
                        }
                    }
                    catch (System.Exception exception)
                    {
                        // The key is built from a literal, while the SqlClient version uses
                        // nameof.
                        exception.Data.Add($"{typeof(OracleClientExtensions).FullName}.{nameof(ExecuteSqlFileContent)}.SqlCommand", sqlCommand);
                        throw;
                    }
                }
            }
        }

        public static int ExecuteNonQuery(this OracleConnection connection, string sql)
        {
            if (connection == null)
            {
                throw new System.ArgumentNullException(nameof(connection));

            }
            if (string.IsNullOrEmpty(sql))
            {
                throw new System.ArgumentNullException(nameof(sql));
            }

            OracleCommand oracleCommand = new OracleCommand(sql, connection);
            try
            {
                return oracleCommand.ExecuteNonQuery();
            }
            finally
            {
                oracleCommand.Dispose();
            }
        }

        public delegate void DbmsOutputDelegate(OracleConnection connection, string sqlCommand, string dbmsOutputText);
    }
}
