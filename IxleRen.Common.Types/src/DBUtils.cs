/*
 * Helpers for provider connection strings and database field types. StripConnectionString
 * separates the password from a connection string and returns it encrypted through CryptString.
 * MakeConnectionString decrypts such a password and adds it back, so the output of one fits the
 * input of the other. Providers with an ADO.NET builder go through DbConnectionStringBuilder after
 * FilterConnectionString normalizes their properties, while SAP strings, which have no builder
 * here, are split and rebuilt by a regular expression. GetPasswordKeyword supplies each provider's
 * password key to all of these paths.
 */
using System;
using System.Text;
using System.Text.RegularExpressions;
using System.Data.Common;
using System.Data.SqlClient;
using System.Data.OleDb;
using System.Data.Odbc;
using System.Data.OracleClient;
using System.Collections.Generic;
using System.Linq;
using IxleRen.Common.Utils;

namespace IxleRen.Common.Types
{
    public static class DBUtils
    {
        public const string fConst_ConnectionString = "connectionstring";
        public const string fConst_DatabaseType = "dbtype";
        public const string fConst_EncryptedPassword = "encryptedpassword";
        public const string fConst_SqlTemplate = "sqltemplate";
        public const string fConst_SqlFieldTemplate = "sqlfieldtemplate";

        /// <summary>
        /// Only the listed types are recognized; any other type, including nullable ones such as
        /// int?, float or byte, maps to String.
        /// </summary>
        public static DBFieldType GetDBFieldTypeFromType(Type netType)
        {
            if (netType == typeof(string))
            {
                return DBFieldType.String;
            }
            else if (netType == typeof(Int64) ||
                netType == typeof(Int32) ||
                netType == typeof(Int16))
            {
                return DBFieldType.Integer;
            }
            else if (netType == typeof(decimal) ||
                netType == typeof(double))
            {
                return DBFieldType.Float;
            }
            else if (netType == typeof(DateTime))
            {
                return DBFieldType.DateTime;
            }
            else if (netType == typeof(bool))
            {
                return DBFieldType.Bool;
            }
            else if (netType == typeof(string[]))
            {
                return DBFieldType.Memo;
            }
            else if (netType == typeof(byte[]))
            {
                return DBFieldType.Binary;
            }

            return DBFieldType.String;
        }

        /// <summary>
        /// Only these four providers have a builder; DBSap, DBNone and any other value throw, which
        /// is why the SAP path never calls this.
        /// </summary>
        public static DbConnectionStringBuilder CreateConnectionStringBuilder(DBType dbtype)
        {
            switch (dbtype)
            {
                case DBType.DBMsSql: return new SqlConnectionStringBuilder();
                case DBType.DBOleDb: return new OleDbConnectionStringBuilder();
                case DBType.DBOdbc: return new OdbcConnectionStringBuilder();
                case DBType.DBOracle: return new OracleConnectionStringBuilder();
                default: throw new InvalidOperationException(SR.ErrorCreateConnectionStringBuilder);
            }
        }

        /// <summary>
        /// Splits a whitespace-separated SAP string into key=value pairs. For USER=a PASSWD="x y",
        /// the result is USER→a and PASSWD→x y. Text not shaped like key=value is skipped, and a
        /// repeated key makes Dictionary.Add throw ArgumentException.
        /// </summary>
        public static Dictionary<string, string> SplitSAPConnectionsString(string connectionString)
        {
            Dictionary<string, string> connectionParameters = new Dictionary<string, string>();
            string pwdKeyword = GetPasswordKeyword(DBType.DBSap);
            // A quoted value ends at the first quote that is followed by whitespace or the end of
            // the string.
            Regex csParser = new Regex("\\w+=(\\\".+?\\\"(?=\\s|$)|\\S+)",
                RegexOptions.Compiled
                | RegexOptions.CultureInvariant
                | RegexOptions.IgnoreCase
                | RegexOptions.IgnorePatternWhitespace
                );

            foreach (Match parameter in csParser.Matches(connectionString))
            {
                // Splitting at the first '=' only keeps values that contain '=' intact.
                string[] values = parameter.Value.Split(new char[] { '=' }, 2);
                if (String.Compare(values[0], pwdKeyword, true) == 0)
                {
                    string pwdValue = values[1];
                    // Only the password loses its enclosing quotes; other quoted values keep
                    // theirs.
                    if (values[1].StartsWith("\"") & values[1].EndsWith("\""))
                    {
                        pwdValue = values[1].Substring(1, values[1].Length - 2);
                    }
                    connectionParameters.Add(values[0], pwdValue);
                }
                else
                {
                    connectionParameters.Add(values[0], values[1]);
                }
            }
            return connectionParameters;
        }

        public static string StripConnectionString(DBType dbtype,
            string connectionString, out string encryptedPassword)
        {
            return StripConnectionString(dbtype, connectionString, true, out encryptedPassword);
        }

        /// <summary>
        /// Returns the string without its password and puts the encrypted password into the out
        /// value, or empty when nothing was encrypted. The password is removed even when
        /// encryptPassword is false. Every error is rethrown as InvalidOperationException carrying
        /// the original message.
        /// </summary>
        public static string StripConnectionString(DBType dbtype
            , string connectionString, bool encryptPassword, out string encryptedPassword)
        {
            try
            {
                string retVal = string.Empty;
                encryptedPassword = string.Empty;

                // Blank input or DBNone returns the input unchanged; encryptedPassword has already
                // been set to empty, so the out parameter is assigned.
                if (string.IsNullOrWhiteSpace(connectionString) || dbtype == DBType.DBNone)
                {
                    return connectionString;
                }
                string pwdKeyword = DBUtils.GetPasswordKeyword(dbtype);

                if (dbtype != DBType.DBSap)
                {
                    DbConnectionStringBuilder csb = DBUtils.CreateConnectionStringBuilder(dbtype);
                    // Filtering first drops a Provider entry for non-OleDb types, rewrites the
                    // encryption and integrated security keywords and drops user ids under
                    // integrated security, all before the builder parses the string.
                    csb.ConnectionString = DBUtils.FilterConnectionString(connectionString, false, dbtype);

                    object pwd = null;
                    if (csb.TryGetValue(pwdKeyword, out pwd))
                    {
                        object integratedSecurity;
                        csb.TryGetValue("Integrated Security", out integratedSecurity);

                        if (encryptPassword)
                        {
                            // Encryption is skipped when integrated security holds anything but
                            // false or empty. After filtering, a "true" has become "SSPI", which
                            // also skips it.
                            if (integratedSecurity == null
                            || integratedSecurity.ToString().ToLower() == "false"
                            || integratedSecurity.ToString() == string.Empty
                            )

                            {
                                string tempPwd = (string)pwd;
                                if (dbtype == DBType.DBOdbc)
                                {
                                    // When the ODBC password value is wrapped in braces, the
                                    // braces are removed before encryption.
                                    if (tempPwd.StartsWith("{") && tempPwd.EndsWith("}"))
                                    {
                                        tempPwd = tempPwd.Substring(1, tempPwd.Length - 2);
                                    }
                                }
                                encryptedPassword = CryptString.Encrypt(tempPwd);
                            }
                        }
                        // Removal happens whenever a password is present, so the returned string
                        // never carries it.
                        csb.Remove(pwdKeyword);
                    }
                    retVal = csb.ConnectionString;
                }
                else //SAP DB
                {
                    Dictionary<string, string> connectionParameters = SplitSAPConnectionsString(connectionString);
                    StringBuilder modifiedConnectionString = new StringBuilder();
                    // The SAP string is rebuilt from the parsed pairs joined by single spaces,
                    // leaving out the password pair; the original spacing and any unparsed text
                    // are not kept.
                    foreach (var itm in connectionParameters)
                    {
                        if (String.Compare(itm.Key, pwdKeyword, true) == 0)
                        { // name of password parameter
                            if (encryptPassword)
                            {
                                string tempPwd = itm.Value;
                                // SplitSAPConnectionsString has already removed one pair of
                                // enclosing quotes, so this strips a further pair only if present.
                                if (tempPwd.StartsWith("\"") & tempPwd.EndsWith("\""))
                                {
                                    tempPwd = tempPwd.Substring(1, tempPwd.Length - 2);
                                }
                                encryptedPassword = CryptString.Encrypt(tempPwd);
                            }
                        }
                        else
                        {
                            if (modifiedConnectionString.Length == 0)
                                modifiedConnectionString.AppendFormat("{0}={1}", itm.Key, itm.Value);
                            else
                                modifiedConnectionString.AppendFormat(" {0}={1}", itm.Key, itm.Value);
                        }
                    }
                    retVal = modifiedConnectionString.ToString();
                }
                return retVal;
            }
            catch (Exception ex)
            {
                throw new InvalidOperationException(SR.ErrorModifyConnectionString("RemovePassword",ex.Message));
            }
        }

        /// <summary>
        /// Adds a decrypted password to a connection string produced by StripConnectionString. An
        /// empty encryptedPassword returns the string as given, and any failure becomes
        /// InvalidOperationException.
        /// </summary>
        public static string MakeConnectionString(DBType dbtype, string connectionString,
            string encryptedPassword)
        {
            try
            {
                string retVal = connectionString;
                if (!String.IsNullOrEmpty(encryptedPassword))
                {
                    string pwdKeyword = GetPasswordKeyword(dbtype);

                    string decrPwd = CryptString.Decrypt(encryptedPassword);
                    if (dbtype == DBType.DBSap)
                    {
                        // Quoting a password that holds a quote, space or '=' lets the SAP parser
                        // read it as one value: a decrypted a b is appended as PASSWD="a b".
                        if (decrPwd.Contains("\"") | decrPwd.Contains(" ") | decrPwd.Contains("="))
                        {
                            decrPwd = "\"" + decrPwd + "\"";
                        }

                        retVal = connectionString + " " + pwdKeyword + "=" + decrPwd;
                    }
                    else
                    {

                        DbConnectionStringBuilder csb = DBUtils.CreateConnectionStringBuilder(dbtype);

                        csb.ConnectionString = connectionString;
                        // Add sets the keyword's value, replacing any existing one, and the
                        // builder quotes the value when its characters require it.
                        csb.Add(pwdKeyword, decrPwd);
                        retVal = csb.ConnectionString;
                    }
                }
                return retVal;
            }
            catch (Exception ex)
            {
                throw new InvalidOperationException(SR.ErrorModifyConnectionString("AddPassword", ex.Message));
            }
        }


        /// <summary>
        /// SAP uses PASSWD, ODBC uses PWD, and every other type, DBNone included, uses Password.
        /// </summary>
        public static string GetPasswordKeyword(DBType dbtype)
        {
            string pwdKeyword = "Password";
            if (dbtype == DBType.DBSap)
            {
                pwdKeyword = "PASSWD";
            }
            else if (dbtype == DBType.DBOdbc)
            {
                pwdKeyword = "PWD";
            }
            return pwdKeyword;
        }

        /// <summary>
        /// Sets integrated security to SSPI if the value "true" was set.
        /// </summary>
        public static string SetConnectionStringValueForIntegratedSecurityToSspi(string connectionString)
        {
            return SetConnectionStringValue(connectionString, "Integrated Security", "true", "SSPI");
        }

        /// <summary>
        /// Sets connection string value if keyword and expected value match
        /// </summary>
        public static string SetConnectionStringValue(string connectionString, string keyword, string expectedValue, string newValue)
        {
            if (string.IsNullOrEmpty(connectionString)) { throw new ArgumentNullException("connectionString"); }
            if (string.IsNullOrEmpty(keyword)) { throw new ArgumentNullException("keyword"); }

            // A plain DbConnectionStringBuilder parses keyword=value pairs without validating
            // keywords for a particular provider.
            DbConnectionStringBuilder builder = new DbConnectionStringBuilder()
            {
                ConnectionString = connectionString
            };

            // Replaces the value only when the key exists and its value matches ignoring case:
            // Integrated Security=True becomes SSPI, while a value of false is left unchanged.
            if (builder.ContainsKey(keyword) && builder[keyword].ToString().Equals(expectedValue, StringComparison.CurrentCultureIgnoreCase))
            {
                builder[keyword] = newValue;
            }

            return builder.ConnectionString;
        }
        
        /// <summary>
        /// Removes wrong properties for database
        /// </summary>
        public static string FilterConnectionString(string connectionString, bool adaptParametersForSelectionWindow, DBType dbtype)
        {
            // Works on the raw text split at ';', so each property is tested by substring on its
            // key=value text rather than parsed.
            string[] connectionStringCollectionWithFilteredValues = connectionString.Split(';');

            StringBuilder connectionStringBuilder = new StringBuilder();
            foreach (string property in connectionStringCollectionWithFilteredValues)
            {
                // A property whose key contains PROVIDER is kept only for OleDb.
                if (!property.Split('=')[0].ContainsIgnoreCase("PROVIDER") || (dbtype == DBType.DBOleDb))
                {
                    // The match needs the exact text INTEGRATED SECURITY=TRUE in any case, so
                    // "Integrated Security=True" is rewritten to SSPI but "Integrated Security =
                    // True" with spaces is not.
                    if (property.ContainsIgnoreCase("INTEGRATED SECURITY=TRUE"))
                    {
                        connectionStringBuilder.Append("INTEGRATED SECURITY=SSPI;");
                        continue;
                    }
                    else if (connectionStringCollectionWithFilteredValues.Any(x => x.ContainsIgnoreCase("INTEGRATED SECURITY=TRUE")
                        || x.ContainsIgnoreCase("INTEGRATED SECURITY=SSPI"))
                        && (property.ContainsIgnoreCase("USER ID") || property.Split('=')[0].ContainsIgnoreCase("CODE")))
                    {
                        // Reached when any property turns on integrated security and this one
                        // contains USER ID or has a key containing CODE; such properties are
                        // dropped.
                        continue;
                    }
                    else if (property.ToUpper().Contains("USE ENCRYPTION FOR DATA") && !adaptParametersForSelectionWindow)
                    {
                        // Without adaptParametersForSelectionWindow, Use Encryption for Data=true
                        // is rewritten as Encrypt=true.
                        connectionStringBuilder.AppendFormat("Encrypt={0};", property.Split('=')[1]);
                        continue;
                    }
                    else if (property.ToUpper().Contains("ENCRYPT") & adaptParametersForSelectionWindow)
                    {
                        // With adaptParametersForSelectionWindow, any property containing ENCRYPT,
                        // the long form included, is rewritten as USE ENCRYPTION FOR DATA with its
                        // value.
                        connectionStringBuilder.AppendFormat("USE ENCRYPTION FOR DATA={0};", property.Split('=')[1]);
                        continue;
                    }
                    connectionStringBuilder.Append(property + ";");
                }
            }

            // For DBMsSql, Provider=X;Data Source=s;Integrated Security=True;User ID=u becomes
            // Data Source=s;INTEGRATED SECURITY=SSPI, and trimming removes the trailing separator
            // left by the loop.
            return connectionStringBuilder.ToString().TrimEnd(';');
        }

        /// <summary>
        /// Lowercases both strings with the current culture before the substring test; a null base
        /// string throws.
        /// </summary>
        private static bool ContainsIgnoreCase(this string baseString, string value) => 
            baseString.ToLower().Contains(value.ToLower());
    }
}
