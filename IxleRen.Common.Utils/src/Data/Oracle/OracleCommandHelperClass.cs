/*
 * Splits script text into single commands and reads back the dbms_output buffer of an Oracle
 * session. ExtractOracleCommand cuts text at lines holding only "/" and drops a fixed set of
 * sqlplus-only lines. GetMultipleLinesFromDbmsOutput runs a get_line block repeatedly on the same
 * connection to collect the buffered lines. OracleClientExtensions.ExecuteSqlFileContent uses the
 * first to run commands one by one, and the second after any command that mentions dbms_output.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OracleClient;
using System.IO;
using System.Text;

namespace IxleRen.Common.Utils.Data.Oracle
{
    /// <summary>
    /// Helper class to handle the different kind of import, depending on oracle keyword or nothing.
    /// </summary>
    public class OracleCommandHelperClass
    {
        /// <summary>
        /// Yields lazily, so the reader is only disposed once enumeration ends. For "a\n/\nb" it
        /// yields "a" and then "b", each ending with a newline. Lines starting with "set
        /// serveroutput", or equal to "disconnect;", "quit" or "commit;" (ignoring case), are
        /// dropped.
        /// </summary>
        public static IEnumerable<string> ExtractOracleCommand(string sqlCommand)
        {
            using (StringReader sr = new StringReader(sqlCommand))
            {
                StringBuilder sqlCommands = new StringBuilder();
                string line = sr.ReadLine();
                while (line != null)
                {
                    // The separator line itself is never appended; surrounding whitespace is
                    // allowed.
                    if (String.Compare(line.Trim(), "/") == 0)
                    {
                        yield return sqlCommands.ToString();
                        sqlCommands = new StringBuilder();
                    }
                    else if (!line.TrimStart().StartsWith("set serveroutput", StringComparison.CurrentCultureIgnoreCase) &&
                        String.Compare(line.Trim(), "disconnect;", StringComparison.CurrentCultureIgnoreCase) != 0 &&
                        String.Compare(line.Trim(), "quit", StringComparison.CurrentCultureIgnoreCase) != 0 &&
                        String.Compare(line.Trim(), "commit;", StringComparison.CurrentCultureIgnoreCase) != 0)
                    {
                        // filter start for other sqlplus commands
                        sqlCommands.AppendLine(line);
                    }

                    line = sr.ReadLine();
                }

                // The tail after the last "/" is always yielded, even when empty, so callers must
                // skip blank segments.
                yield return sqlCommands.ToString();
            }
        }


        /// <summary>
        /// Needs the command that filled the buffer to have already run on this same connection.
        /// </summary>
        public static string GetMultipleLinesFromDbmsOutput(OracleConnection oracleConnection)
        {
            var line_status = new OracleParameter
            {
                ParameterName = "status",
                OracleType = OracleType.Int32,
                Direction = ParameterDirection.Output
            };

            // A size of 32767 characters is set for the output parameter's buffer.
            var line = new OracleParameter
            {
                ParameterName = "line",
                OracleType = OracleType.VarChar,
                Size = 32767,
                Direction = ParameterDirection.Output
            };

            OracleCommand oracleCommand = new OracleCommand
            {
                Connection = oracleConnection,
                CommandText = "begin dbms_output.get_line(:line, :status); end;",
                CommandType = CommandType.Text,
            };

            using (OracleCommand cmd = oracleCommand)
            {
                cmd.Parameters.Add(line);
                cmd.Parameters.Add(line_status);
                StringBuilder sb = new StringBuilder();

                // first by hand ...
                cmd.ExecuteNonQuery();
                // The first call's value is appended even if status is non-zero. The loop also
                // appends the value of the final call, the one that ends it.
                sb.AppendLine(line.Value.ToString());

                // then in a loop.
                while (line_status.Value.ToString() == "0")
                {
                    cmd.ExecuteNonQuery();
                    sb.AppendLine(line.Value.ToString());
                }

                return sb.ToString();
            }
        }
    }
}
