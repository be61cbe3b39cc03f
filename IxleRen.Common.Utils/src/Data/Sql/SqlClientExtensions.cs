using System.Data.SqlClient;
using System.IO;

namespace IxleRen.Common.Utils.Data.Sql
{
    public static class SqlClientExtensions
    {
        /// <summary>
        /// A sql file can contain multiple sql commands, splitted with the keyword go (in the own line) into multiple sql commands. 
        /// Executes the sql file content by executing this commands one per one.
        /// </summary>
        /// <param name="connection">The SqlConnection to execute the sql file on.</param>
        /// <param name="sqlFilePath">The filename of the sql file.</param>
        public static void LoadAndExecuteSqlFile(this SqlConnection connection, string sqlFilePath)
        {
            if (connection == null)
            {
                throw new System.ArgumentNullException(nameof(connection));
            }

            if (string.IsNullOrEmpty(sqlFilePath))
            {
                throw new System.ArgumentNullException(nameof(sqlFilePath));
            }

            string sqlFileContent = File.ReadAllText(sqlFilePath);
            ExecuteSqlFileContent(connection, sqlFileContent);
        }

        /// <summary>
        /// A sql file can contain multiple sql commands, splitted with the keyword go (in the own line) into multiple sql commands. 
        /// Executes the sql file content by executing this commands one per one.
        /// </summary>
        /// <param name="connection">The SqlConnection to execute the sql file on.</param>
        /// <param name="sqlFileContent">The content of the sql file.</param>
        public static void ExecuteSqlFileContent(this SqlConnection connection, string sqlFileContent)
        {
            if (connection == null)
            {
                throw new System.ArgumentNullException(nameof(connection));
            }

            if (string.IsNullOrEmpty(sqlFileContent))
            {
                throw new System.ArgumentNullException(nameof(sqlFileContent));
            }

            // The splitter always yields one last chunk, even when the text ends with go, so blank
            // chunks are skipped here.
            foreach (string sqlCommand in SqlCommandHelperClass.ExtractSqlCommands(sqlFileContent))
            {
                // if is not empty string
                if (!string.IsNullOrEmpty(sqlCommand.Trim()))
                {
                    try
                    {
                        ExecuteNonQuery(connection, sqlCommand);
                    }
                    catch (System.Exception exception)
                    {
                        // The failing command text is put into the exception's Data under a fixed
                        // key. Data.Add throws if that key is already there.
                        exception.Data.Add($"{typeof(SqlClientExtensions).FullName}.{nameof(ExecuteSqlFileContent)}.{nameof(SqlCommand)}", sqlCommand);

                        // A plain throw keeps the original stack trace.
                        throw;
                    }
                }
            }
        }

        public static int ExecuteNonQuery(this SqlConnection connection, string sql)
        {
            if (connection == null)
            {
                throw new System.ArgumentNullException(nameof(connection));
            }

            if (string.IsNullOrEmpty(sql))
            {
                throw new System.ArgumentNullException(nameof(sql));
            }

            // The command uses no transaction, so each chunk commits on its own and earlier chunks
            // stay applied if a later one fails.
            SqlCommand sqlCommand = new SqlCommand(sql, connection);
            try
            {
                return sqlCommand.ExecuteNonQuery();
            }
            finally
            {
                sqlCommand.Dispose();
            }
        }
    }
}
