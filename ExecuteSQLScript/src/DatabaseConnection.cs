/*
 * Runs a SQL script file against SQL Server or Oracle. Each run method reads the whole file, opens
 * one connection and splits the text into batches: SQL Server batches end at "go" lines and Oracle
 * batches end at "/" lines. The batches are executed one after another on that connection, and the
 * run stops at the first failing batch, which is printed before the exception is rethrown. SQL
 * Server info messages go to the console through an event handler. For Oracle, dbms_output is
 * enabled first and read back after each batch that mentions it. The connection is closed in a
 * finally block whether the run succeeds or fails.
 */
using System;
using System.IO;
using System.Text;
using System.Data;
using System.Data.SqlClient;
using System.Data.OracleClient;
using System.Collections.Generic;

namespace ExecuteSQLScript
{
    public class DatabaseConnection
    {
        /// <summary>
        /// Both fields are set once by the constructor and are only read by the two Run methods.
        /// </summary>
        private string connectionString;
        private string scriptFile;

        public DatabaseConnection(string _connectionString, string _sqlScript)
        {

            connectionString = _connectionString;
            scriptFile = _sqlScript;
        }

        #region SQL Server
        /// <summary>
        /// The file is read before the connection is created, so a missing or unreadable file fails
        /// without contacting the server. Any exception has its message written to stderr and is
        /// then rethrown to the caller.
        /// </summary>
        public void RunSQLServerScript()
        {           
            SqlConnection connection = null;

            try
            {
                string script = File.ReadAllText(this.scriptFile);

                connection =
                     new SqlConnection(this.connectionString);

                // The handler is attached before Open, so PRINT output and other informational
                // messages from every batch reach the console.
                connection.InfoMessage +=
                  new SqlInfoMessageEventHandler(conn_InfoMessage);

                connection.Open();

                // The extractor is an iterator, so the script is split lazily while
                // ExecuteSqlFileContent enumerates it, and parsing and execution interleave batch
                // by batch.
                IEnumerable<string> commandStrings =
                   ExtractSqlServerCommands(script);

                ExecuteSqlFileContent(connection, commandStrings);
            }
            catch (Exception ex)
            {
                Console.Error.WriteLine(ex.Message);
                throw;
            }
            finally
            {
                // connection is still null here if ReadAllText or the SqlConnection constructor
                // threw.
                if (connection != null)
                {
                    connection.Close();
                }
            }
        }  

        private static void ExecuteSqlFileContent(SqlConnection connection, IEnumerable<string> Commands)
        {
            if (connection == null)
            {
                throw new ArgumentNullException("connection");
            }

            // No transaction is opened here, so batches that already ran stay executed when a
            // later batch fails.
            foreach (string commandString in Commands)
            {
                // Blank batches are skipped, for example the one between two consecutive "go"
                // lines or the empty remainder after a final "go".
                if (!String.IsNullOrEmpty(commandString.Trim()))
                {
                    try
                    {
                        using (SqlCommand command = new SqlCommand(commandString, connection))
                        {
                            command.ExecuteNonQuery();
                        }
                    }
                    catch (Exception)
                    {
                        Console.WriteLine("Error encountered during execution SQL Commands in SQL File");
                        Console.WriteLine(String.Format("Last SQL command: {0}", commandString));
                        throw;        
                    }
                }
            }
            Console.WriteLine("Finished executing SQL Commands in SQL file");
        }

        private static IEnumerable<string> ExtractSqlServerCommands(string sqlCommand)
        {
            using (StringReader sr =
               new StringReader(sqlCommand))
            {
                StringBuilder sb = new StringBuilder();

                string line = sr.ReadLine();
                while (line != null)
                {
                    int iopenIndex = sb.ToString().LastIndexOf("/*", StringComparison.CurrentCultureIgnoreCase);
                    int icloseIndex = sb.ToString().LastIndexOf("*/", StringComparison.CurrentCultureIgnoreCase);

                    bool isInsideCommentBlock = false;

                    if (iopenIndex >= 0)
                    {
                        isInsideCommentBlock = true;

                        if (icloseIndex >= 0 && icloseIndex > iopenIndex)
                        {
                            isInsideCommentBlock = false;
                        }
                    }

                    if (!isInsideCommentBlock)
                    {
                        if (line.Trim().Equals("go", StringComparison.CurrentCultureIgnoreCase))
                        {                                
                            yield return sb.ToString();

                            sb = new StringBuilder();
                        }
                        else
                        {                       
                            sb.AppendLine(line);
                        }
                    }
                    else
                    {                                              
                        sb.AppendLine(line);
                    }
                    line = sr.ReadLine();
                }

                // Yields the text after the last "go", which may be empty.
                yield return sb.ToString();
            }
        }

        static void conn_InfoMessage(object sender, SqlInfoMessageEventArgs e)
        {
            Console.WriteLine(e.Message);
        }
        #endregion

        #region Oracle

        /// <summary>
        /// Follows the same flow as RunSQLServerScript, with the same stderr report and rethrow.
        /// Oracle has no info-message handler, so server output comes through dbms_output instead.
        /// </summary>
        public void RunOracleScript()
        {
            OracleConnection connection = null;

            try
            {
                string script = File.ReadAllText(this.scriptFile);

                connection =
                     new OracleConnection(this.connectionString);

                connection.Open();

                IEnumerable<string> commandStrings = ExtractOracleCommands(script);

                ExecuteOracleFileContent(connection, commandStrings);
            }
            catch (Exception ex)
            {
                Console.Error.WriteLine(ex.Message);
                throw;
            }
            finally
            {
                if (connection != null)
                {
                    connection.Close();
                }
            }
        }

        private static void ExecuteOracleFileContent(OracleConnection connection, IEnumerable<string> Commands)
        {
            if (connection == null)
            {
                throw new ArgumentNullException("connection");
            }            

            // One command object is reused for the enable call and every batch, and only its
            // CommandText changes.
            using (OracleCommand cmd = connection.CreateCommand())
            {
                try
                {
                    //Enable DBMS Output
                    cmd.CommandText = "begin dbms_output.enable; end;";
                    cmd.ExecuteNonQuery();
                }
                catch(OracleException ex1)
                {
                    // A failure to enable output is only reported, and the script still runs.
                    Console.WriteLine(String.Format("Error while initializing output: {0}", ex1.Message));
                }

                foreach (string commandString in Commands)
                {
                    if (!String.IsNullOrEmpty(commandString.Trim()))
                    {
                        try
                        {                            
                            cmd.CommandText = commandString;
                            cmd.ExecuteNonQuery();

                            // The buffer is read only after batches whose text contains
                            // "dbms_output." in any case. Output produced by other batches is not
                            // read right after them.
                            if (commandString.IndexOf("dbms_output.", StringComparison.OrdinalIgnoreCase) >= 0)
                            {
                                Console.WriteLine(GetMultipleLinesFromDbmsOutput(connection));
                            }
                        }
                        catch (Exception)
                        {
                            Console.WriteLine("Error encountered during execution SQL Commands in SQL File");
                            Console.WriteLine(String.Format("Last SQL command: {0}", commandString));
                            throw;
                        }
                    }
                }
                Console.WriteLine("Finished executing SQL Commands in SQL file");
            }
        }

        /// <summary>
        /// A line that is exactly "/" after trimming ends a batch. Whole lines that start with "set
        /// serveroutput", or that equal "disconnect;", "quit" or "commit;" in any case, are
        /// dropped. For example, a line "COMMIT;" disappears, but "commit; -- x" is kept. Unlike
        /// the SQL Server splitter, comments are not tracked.
        /// </summary>
        private static IEnumerable<string> ExtractOracleCommands(string sqlCommand)
        {
            using (StringReader sr =
               new StringReader(sqlCommand))
            {
                StringBuilder sb = new StringBuilder();

                string line = sr.ReadLine();
                while (line != null)
                {
                    if (line.Trim().Equals("/"))
                    {
                        // add the command to the list
                        yield return sb.ToString();

                        // and start a new
                        sb = new StringBuilder();
                    }
                    else if (!line.TrimStart().StartsWith("set serveroutput", StringComparison.OrdinalIgnoreCase)
                                && !line.Trim().Equals("disconnect;", StringComparison.OrdinalIgnoreCase)
                                && !line.Trim().Equals("quit", StringComparison.OrdinalIgnoreCase)
                                && !line.Trim().Equals("commit;", StringComparison.OrdinalIgnoreCase))
                    {                   
                        sb.AppendLine(line);
                    }

                    line = sr.ReadLine();
                }

                // Yields the text after the last "/", which may be empty.
                yield return sb.ToString();
            }
        }

        /// <summary>
        /// Calls get_line repeatedly until status is non-zero; the last call's line value is
        /// appended too, which adds a trailing line when the buffer runs out.
        /// </summary>
        private static string GetMultipleLinesFromDbmsOutput(OracleConnection oracleConnection)
        {
            // A separate command is built for each read and disposed by the using block below.
            OracleCommand cmd = new OracleCommand();
            cmd.Connection = oracleConnection;
            cmd.CommandText = "begin dbms_output.get_line(:line, :status); end;";
            cmd.CommandType = CommandType.Text;

            using (OracleCommand command = cmd)
            {
                // dbms_output.get_line out variables
                OracleParameter lineParameter = new OracleParameter("line", OracleType.VarChar);
                lineParameter.Size = 32767;
                lineParameter.Direction = ParameterDirection.Output;
                command.Parameters.Add(lineParameter);

                OracleParameter statusParameter = new OracleParameter("status", OracleType.Int32);
                statusParameter.Direction = ParameterDirection.Output;
                command.Parameters.Add(statusParameter);

                StringBuilder sb = new StringBuilder();

                // call to get the first line
                command.ExecuteNonQuery();

                // The first value is appended before status is checked, so a line is added even
                // when the buffer was already empty.
                sb.AppendLine(lineParameter.Value.ToString());

                // continue calling while a line was returned
                while (statusParameter.Value.ToString() == "0")
                {
                    // repeat call to get the each line
                    command.ExecuteNonQuery();

                    sb.AppendLine(lineParameter.Value.ToString());
                }

                return sb.ToString();
            }
        }

        #endregion
    }
}
