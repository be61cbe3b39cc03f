/*
 * Manages, from the console, contract type listings, API applications and the privileges those
 * applications hold, all stored in SQL Server tables. Public methods that write wrap their
 * statements in BeginTransaction, then Commit, with Rollback and rethrow on any exception.
 * Existence checks such as ApplicationExists run before that transaction starts. Application keys
 * are generated here: only a salted SHA-256 hash of each key is stored, and the key is printed
 * once after the commit. Privileges arrive as Privilege objects whose column data
 * PrivilegeCondition turns into WHERE clauses for lookups and deletes. GetPrivilegeXML exports
 * them, and SetPrivileges reads them back after checking the root element and version.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Xml;
using System.Xml.Linq;

namespace ManageCM
{
    partial class CMInstance : IDisposable
    {
        /// <summary>
        /// Lists one contract type in detail when name and version are both given, otherwise a
        /// summary table of all contract types.
        /// </summary>
        public void ListContractType(string name, int? version)
        {
            // Even this read-only listing runs in a transaction. It commits on success and rolls
            // back on any exception before rethrowing it.
            BeginTransaction("ListContractType");
            try
            {
                List<ContractType> contractTypesToList = new List<ContractType>();
                // Both name and version are needed for a single lookup. A name without a version
                // falls through to listing every contract type.
                if (!string.IsNullOrEmpty(name) && version.HasValue)
                {
                    if (!ContractType.Exists(myConnection, myTransaction, name, version.Value))
                    {
                        throw new ArgumentException(string.Format("Contract type '{0}' ({1}) does not exist", name, ContractType.VersionString(version.Value)));
                    }
                    contractTypesToList.Add(ContractType.FromSQL(myConnection, myTransaction, name, version.Value, "itpserver"));
                }
                else
                {
                    // Sorted by name, then by version.
                    contractTypesToList.AddRange((from ct in ContractType.AllFromSQL(myConnection, myTransaction)
                                                  orderby ct.Name, ct.Version
                                                  select ct).ToList());
                }

                // The detail view is chosen by count, not by the arguments, so a database holding
                // exactly one contract type shows it in detail even when no name was given.
                if (contractTypesToList.Count > 1)
                {
                    Console.WriteLine();
                    Tabularize("Contract Types", new string[] { "Name", "Version", "API", "Application", "Interfaces" },
                        (from ct in contractTypesToList select ct.Name).ToArray(),
                        (from ct in contractTypesToList select ContractType.VersionString(ct.Version)).ToArray(),
                        (from ct in contractTypesToList select ContractType.CMAPIVersionString(ct.CMAPIVersion)).ToArray(),
                        (from ct in contractTypesToList select ct.HttpWebApp).ToArray(),
                        (from ct in contractTypesToList select Convert.ToString(ct.Interfaces.Count)).ToArray());
                    Console.WriteLine();
                }
                else if (contractTypesToList.Count == 1)
                {
                    ContractType contractTypeToList = contractTypesToList[0];
                    List<ContractType.InterfaceReference> interfaces = (from iface in contractTypeToList.Interfaces
                                                                        orderby iface.Name, iface.Version
                                                                        select iface).ToList();
                    List<Tuple<string, string>> contracts = new List<Tuple<string, string>>();
                    // The version column holds the formatted version string, so the parameter is
                    // built with VersionString rather than the number.
                    using (SqlCommand cmd = newSqlCommand("SELECT PartnerId,CustomerId FROM ContractContractType WHERE ContractTypeName=@name AND ContractTypeVersion=@ver ORDER BY PartnerId, CustomerId"))
                    {
                        cmd.Parameters.Add("name", SqlDbType.NVarChar, 50).Value = contractTypeToList.Name;
                        cmd.Parameters.Add("ver", SqlDbType.NVarChar, 10).Value = ContractType.VersionString(contractTypeToList.Version);
                        using (SqlDataReader reader = cmd.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                contracts.Add(new Tuple<string, string>(reader.GetString(0), reader.GetString(1)));
                            }
                        }
                    }

                    Console.WriteLine();
                    Console.WriteLine("Contract Type");
                    Console.WriteLine("-------------");
                    Console.WriteLine("{0} ({1})", contractTypeToList.Name, ContractType.VersionString(contractTypeToList.Version));
                    Console.WriteLine();
                    Console.WriteLine("API         : {0}", ContractType.CMAPIVersionString(contractTypeToList.CMAPIVersion));
                    Console.WriteLine("Application : {0}", contractTypeToList.HttpWebApp);
                    Console.WriteLine();
                    // Tabularize takes the header array followed by one array per column, each in
                    // the same row order.
                    Tabularize("Interfaces", new string[] { "Name", "Version" },
                        (from iface in interfaces select iface.Name).ToArray(),
                        (from iface in interfaces select Interface.VersionString(iface.Version)).ToArray());
                    Console.WriteLine();
                    Tabularize("Used by these Contracts", new string[] { "Partner", "Customer" },
                        (from c in contracts select c.Item1).ToArray(),
                        (from c in contracts select c.Item2).ToArray());
                    Console.WriteLine();
                }
                else
                {
                    // Reached when the database has no contract types. A missing named type has
                    // already thrown above.
                    Console.WriteLine("No Contract Types found to list; nothing to do");
                }

                Commit();
            }
            catch (Exception)
            {
                Rollback();
                throw;
            }
        }

        private bool PartnerExists(string partner)
        {
            using (SqlCommand cmd = newSqlCommand("SELECT COUNT(*) FROM Partner WHERE PartnerId=@part"))
            {
                cmd.Parameters.Add("part", SqlDbType.NVarChar, 50).Value = partner;
                // COUNT(*) yields an int in SQL Server, so the cast holds. Any count above zero
                // means the row exists.
                return (int)cmd.ExecuteScalar() > 0;
            }
        }

        private bool ApplicationExists(string application)
        {
            using (SqlCommand cmd = newSqlCommand("SELECT COUNT(*) FROM [ApiApplications] WHERE [application] = @application"))
            {
                cmd.Parameters.Add("application", SqlDbType.NVarChar, 50).Value = application;
                return (int)cmd.ExecuteScalar() > 0;
            }
        }

        /// <summary>
        /// Makes a new key for an application. The key itself is printed once and never stored:
        /// the [key] column holds the Base64 SHA-256 hash of salt + key, with a fresh salt.
        /// </summary>
        private static string NewApplicationKey(out string salt, out string hashedKey)
        {
            // 32 random bytes give a 44-character Base64 key, and the 16-byte salt gives 24
            // characters.
            byte[] keyBytes = new byte[32];
            byte[] saltBytes = new byte[16];
            crypto.GetBytes(keyBytes);
            crypto.GetBytes(saltBytes);
            string key = Convert.ToBase64String(keyBytes);
            salt = Convert.ToBase64String(saltBytes);
            using (SHA256 sha = SHA256.Create())
            {
                // The hash input is the Base64 salt text followed by the Base64 key text, encoded
                // as UTF-8. A key can only be checked by repeating exactly this order and
                // encoding. The 32-byte digest is 44 Base64 characters, which fits the
                // 100-character key parameter.
                hashedKey = Convert.ToBase64String(sha.ComputeHash(Encoding.UTF8.GetBytes(salt + key)));
            }
            return key;
        }

        /// <summary>
        /// Inserts the application, or with update replaces its key and salt; returns the rows written.
        /// </summary>
        private int StoreApplication(string application, string key, string salt, bool update)
        {
            // An UPDATE that matches no application returns 0. Callers treat that result as a
            // missing application or a failed insert.
            using (SqlCommand cmd = newSqlCommand(update
                ? "UPDATE [ApiApplications] SET [key] = @key, [salt] = @salt WHERE [application] = @application"
                : "INSERT INTO [ApiApplications] ([application], [key], [salt]) VALUES (@application, @key, @salt)"))
            {
                cmd.Parameters.Add("application", SqlDbType.NVarChar, 50).Value = application;
                cmd.Parameters.Add("key", SqlDbType.NVarChar, 100).Value = key;
                cmd.Parameters.Add("salt", SqlDbType.NVarChar, 50).Value = salt;
                return cmd.ExecuteNonQuery();
            }
        }

        public void AddApplication(string application)
        {
            // The duplicate check runs before the transaction begins, so it gives a clear message
            // instead of depending on the insert failing.
            if (ApplicationExists(application))
            {
                throw new ArgumentException(string.Format("Application '{0}' already exists.", application));
            }
            string salt, hashedKey;
            string key = NewApplicationKey(out salt, out hashedKey);
            BeginTransaction("AddApplication");
            try
            {
                // The hash and salt are stored, never the key itself.
                if (StoreApplication(application, hashedKey, salt, false) == 0)
                {
                    throw new ArgumentException(string.Format("Failed to add application '{0}'.", application));
                }
                Commit();
            }
            catch
            {
                Rollback();
                throw;
            }
            // The key is printed only after a successful commit, so a rolled-back add shows no key
            // that was never stored.
            Console.WriteLine("Added application '{0}'.", application);
            Console.WriteLine("Key: {0}", key);
        }

        public void GetNewKeyForApplication(string application)
        {
            string salt, hashedKey;
            string key = NewApplicationKey(out salt, out hashedKey);
            BeginTransaction("GetNewKeyForApplication");
            try
            {
                // Zero rows updated means the application does not exist. The exception rolls
                // back, and the old key stays valid.
                if (StoreApplication(application, hashedKey, salt, true) == 0)
                {
                    throw new ArgumentException(string.Format("Application '{0}' does not exist.", application));
                }
                Commit();
            }
            catch
            {
                Rollback();
                throw;
            }
            Console.WriteLine("New key for application '{0}': {1}", application, key);
        }

        /// <summary>
        /// Removes the application together with all its privileges.
        /// </summary>
        public void RemoveApplication(string application)
        {
            BeginTransaction("RemoveApplication");
            try
            {
                // The privileges are deleted first. If the application then turns out to be
                // missing, the exception rolls back the privilege deletion as well.
                using (SqlCommand cmd = newSqlCommand("DELETE FROM [ApiPrivileges] WHERE [application] = @application"))
                {
                    cmd.Parameters.Add("application", SqlDbType.NVarChar, 50).Value = application;
                    int count = cmd.ExecuteNonQuery();
                    if (count > 0)
                    {
                        Console.WriteLine("Removed {0} privilege(s) of application '{1}'.", count, application);
                    }
                }
                using (SqlCommand cmd = newSqlCommand("DELETE FROM [ApiApplications] WHERE [application] = @application"))
                {
                    cmd.Parameters.Add("application", SqlDbType.NVarChar, 50).Value = application;
                    if (cmd.ExecuteNonQuery() == 0)
                    {
                        throw new ArgumentException(string.Format("Application '{0}' does not exist.", application));
                    }
                }
                Commit();
            }
            catch
            {
                Rollback();
                throw;
            }
            Console.WriteLine("Removed application '{0}'.", application);
        }

        public void ListApplications()
        {
            // Names that differ only in case collapse into one entry and are listed in
            // case-insensitive order.
            SortedSet<string> applications = new SortedSet<string>(StringComparer.OrdinalIgnoreCase);
            SelectApplications(applications);
            Console.WriteLine("Applications:");
            foreach (string application in applications)
            {
                Console.WriteLine("- {0}", application);
            }
        }

        /// <summary>
        /// The key and salt are stored exactly as given, with no hashing. There is no transaction
        /// here, so the caller's transaction applies.
        /// </summary>
        public void ImportApplication(string application, string key, string salt, bool update)
        {
            bool exists = ApplicationExists(application);
            // An existing application without update throws. An existing one with update is
            // updated, and a missing one is inserted whatever update says.
            if (exists && !update)
            {
                throw new Exception(string.Format("Cannot import the Application record for '{0}': The application already exists.", application));
            }
            StoreApplication(application, key, salt, exists);
        }

        /// <summary>
        /// Returns "column = @column" (or "column IS NULL") for each column, joined by AND, and
        /// adds the parameters to cmd.
        /// </summary>
        private static string PrivilegeCondition(SqlCommand cmd, IEnumerable<ColumnData> columns)
        {
            List<string> conditions = new List<string>();
            foreach (ColumnData column in columns)
            {
                // Null values become IS NULL, because "= NULL" never matches in SQL.
                if (column.value == null)
                {
                    conditions.Add(string.Format("[{0}] IS NULL", column.name));
                }
                else
                {
                    // The parameter name equals the column name, and both are put into the SQL
                    // text. For example, columns A = "x" and B = null give "[A] = @A AND [B] IS
                    // NULL", with one parameter @A.
                    conditions.Add(string.Format("[{0}] = @{0}", column.name));
                    cmd.Parameters.Add(column.name, column.type, column.size).Value = column.value;
                }
            }
            return string.Join(" AND ", conditions);
        }

        /// <summary>
        /// ignoreExisting: an existing identical privilege is not an error. validate: the partner,
        /// contract, contract type and interface named by the privilege must exist.
        /// </summary>
        public void AddPrivilegeForApplication(string application, Privilege privilege, bool ignoreExisting, bool validate)
        {
            // These existence checks run outside the transaction, before anything is written.
            if (!ApplicationExists(application))
            {
                throw new ArgumentException(string.Format("Application '{0}' does not exist.", application));
            }
            if (validate)
            {
                if (!PartnerExists(privilege.getPartner()))
                    throw new ArgumentException(string.Format("Partner '{0}' does not exist.", privilege.getPartner()));
                // Each check runs only when the privilege names that level: customer means a
                // contract, then contract type within that contract, then interface within that
                // contract type.
                if (privilege.getCustomer() != null && !ContractExists(privilege.getPartner(), privilege.getCustomer()))
                    throw new ArgumentException(string.Format("There is no Contract for Partner '{0}' and Customer '{1}'.", privilege.getPartner(), privilege.getCustomer()));
                if (privilege.getContractTypeName() != null && !ContracttypeExistsWithinContract(privilege.getPartner(), privilege.getCustomer(), privilege.getContractTypeName(), privilege.getFormattedContractTypeVersion()))
                    throw new ArgumentException(string.Format("Contract Type '{0}' ({1}) is not assigned to the Contract for Partner '{2}' and Customer '{3}'.", privilege.getContractTypeName(), privilege.getFormattedContractTypeVersion(), privilege.getPartner(), privilege.getCustomer()));
                if (privilege.getInterfaceName() != null && !InterfaceExistsForContractType(privilege.getContractTypeName(), privilege.getFormattedContractTypeVersion(), privilege.getInterfaceName(), privilege.getFormattedInterfaceVersion()))
                    throw new ArgumentException(string.Format("Interface '{0}' ({1}) is not part of Contract Type '{2}' ({3}).", privilege.getInterfaceName(), privilege.getFormattedInterfaceVersion(), privilege.getContractTypeName(), privilege.getFormattedContractTypeVersion()));
            }
            // Passing true gives the same column list DeletePrivileges uses when narrower
            // privileges are excluded, so the duplicate check matches exactly this privilege.
            List<ColumnData> columns = privilege.getPrivilegeColumnData(true);
            BeginTransaction("AddPrivilege");
            try
            {
                using (SqlCommand cmd = newSqlCommand(null))
                {
                    cmd.Parameters.Add("application", SqlDbType.NVarChar, 50).Value = application;
                    // The application parameter is added first, then PrivilegeCondition adds one
                    // parameter per non-null column to the same command.
                    cmd.CommandText = "SELECT COUNT(*) FROM [ApiPrivileges] WHERE [application] = @application AND " + PrivilegeCondition(cmd, columns);
                    if ((int)cmd.ExecuteScalar() > 0)
                    {
                        if (!ignoreExisting)
                        {
                            throw new ArgumentException(string.Format("Application '{0}' already has the privilege ({1}).", application, privilege.getReadablePrivilege()));
                        }
                        // With ignoreExisting, an identical privilege ends the method quietly: the
                        // empty transaction is committed and no "Added" line is printed.
                        Commit();
                        return;
                    }
                }
                using (SqlCommand cmd = newSqlCommand(null))
                {
                    cmd.Parameters.Add("application", SqlDbType.NVarChar, 50).Value = application;
                    foreach (ColumnData column in columns)
                    {
                        // Unlike the lookup, the insert passes nulls as DBNull.Value so that those
                        // columns are stored as NULL.
                        cmd.Parameters.Add(column.name, column.type, column.size).Value = (object)column.value ?? DBNull.Value;
                    }
                    // Worked example: columns A and B give "INSERT INTO [ApiPrivileges]
                    // ([application],[A],[B]) VALUES (@application,@A,@B)".
                    cmd.CommandText = "INSERT INTO [ApiPrivileges] ([application]," + string.Join(",", columns.Select(c => "[" + c.name + "]")) + ") VALUES (@application," + string.Join(",", columns.Select(c => "@" + c.name)) + ")";
                    cmd.ExecuteNonQuery();
                }
                Commit();
            }
            catch
            {
                Rollback();
                throw;
            }
            Console.WriteLine("Added privilege ({0}) for application '{1}'.", privilege.getReadablePrivilege(), application);
        }

        /// <summary>
        /// Deletes the privilege of one application (or of all when application is null). With
        /// includeNarrower the privileges within its scope go too, e.g. a partner privilege takes
        /// the customer privileges of that partner along. Returns the number removed.
        /// </summary>
        private int DeletePrivileges(string application, Privilege privilege, bool includeNarrower)
        {
            using (SqlCommand cmd = newSqlCommand(null))
            {
                string sql = "DELETE FROM [ApiPrivileges] WHERE ";
                // A null application leaves out the application filter, so the delete hits every
                // application.
                if (application != null)
                {
                    sql += "[application] = @application AND ";
                    cmd.Parameters.Add("application", SqlDbType.NVarChar, 50).Value = application;
                }
                // includeNarrower inverts the flag passed to getPrivilegeColumnData, the same flag
                // AddPrivilegeForApplication passes as true for an exact match.
                cmd.CommandText = sql + PrivilegeCondition(cmd, privilege.getPrivilegeColumnData(!includeNarrower));
                return cmd.ExecuteNonQuery();
            }
        }

        public void RemovePrivilegeFromApplication(string application, Privilege privilege, bool ignoreMissing, bool includeNarrower)
        {
            BeginTransaction("RemovePrivilege");
            try
            {
                int count = DeletePrivileges(application, privilege, includeNarrower);
                // Zero deleted rows is an error unless ignoreMissing is set. In that case the
                // count 0 is still reported.
                if (count == 0 && !ignoreMissing)
                {
                    throw new ArgumentException(string.Format("Application '{0}' does not have the privilege ({1}).", application, privilege.getReadablePrivilege()));
                }
                Commit();
                Console.WriteLine("Removed {0} privilege(s) ({1}) from application '{2}'.", count, privilege.getReadablePrivilege(), application);
            }
            catch
            {
                Rollback();
                throw;
            }
        }

        /// <summary>
        /// Removes the privilege from every application; runs inside the caller's transaction.
        /// </summary>
        private void RemovePrivilege(Privilege privilege, bool includeNarrower)
        {
            // No transaction is opened here; the caller must provide it.
            int count = DeletePrivileges(null, privilege, includeNarrower);
            Console.WriteLine("Removed {0} privilege(s) ({1}).", count, privilege.getReadablePrivilege());
        }

        /// <summary>
        /// Removes the privileges on one interface of a contract type from every application. The
        /// versions are the stored "V" strings.
        /// </summary>
        private void RemovePrivileges(string contractTypeName, string contractTypeVersion, string interfaceName, string interfaceVersion)
        {
            // All four columns must match exactly. No application filter is used, so every
            // application loses the privilege.
            using (SqlCommand cmd = newSqlCommand("DELETE FROM [ApiPrivileges] WHERE [ContractTypeName] = @ctname AND [ContractTypeVersion] = @ctversion AND [InterfaceName] = @name AND [InterfaceVersion] = @version"))
            {
                cmd.Parameters.Add("ctname", SqlDbType.NVarChar, 50).Value = contractTypeName;
                cmd.Parameters.Add("ctversion", SqlDbType.NVarChar, 10).Value = contractTypeVersion;
                cmd.Parameters.Add("name", SqlDbType.NVarChar, 50).Value = interfaceName;
                cmd.Parameters.Add("version", SqlDbType.NVarChar, 10).Value = interfaceVersion;
                // The delete runs while the message arguments are evaluated, so the printed count
                // is the number of rows removed.
                Console.WriteLine("Removed {0} privilege(s) on interface '{1}' ({2}) of contract type '{3}' ({4}).", cmd.ExecuteNonQuery(), interfaceName, interfaceVersion, contractTypeName, contractTypeVersion);
            }
        }

        public void ListPrivileges(string application)
        {
            // An unknown application throws. A known one with no privileges prints only the
            // heading.
            if (!ApplicationExists(application))
            {
                throw new ArgumentException(string.Format("Application '{0}' does not exist.", application));
            }
            List<Tuple<string, Privilege>> privileges = new List<Tuple<string, Privilege>>();
            SelectPrivileges(privileges, application);
            Console.WriteLine("Privileges of application '{0}':", application);
            foreach (var privilege in privileges)
            {
                Console.WriteLine("- {0}", privilege.Item2.getReadablePrivilege());
            }
        }

        /// <summary>
        /// Writes the privileges of all applications as an export file holding only the
        /// Privileges section, which SetPrivileges reads back.
        /// </summary>
        public void GetPrivilegeXML(string file)
        {
            List<Tuple<string, Privilege>> privileges = new List<Tuple<string, Privilege>>();
            // A null application selects the privileges of all applications.
            SelectPrivileges(privileges, null);
            XmlWriterSettings settings = new XmlWriterSettings();
            settings.Encoding = Encoding.UTF8;
            settings.Indent = true;
            using (XmlWriter xml = XmlWriter.Create(file, settings))
            {
                xml.WriteStartDocument();
                // The root element carries the export namespace and the Version attribute, which
                // are the two things SetPrivileges checks before importing.
                xml.WriteStartElement("Export", exportURN);
                xml.WriteAttributeString("Version", exportVersion);
                xml.WriteStartElement("Privileges");
                ExportPrivileges(xml, privileges);
                xml.WriteEndElement();
                xml.WriteEndElement();
                xml.WriteEndDocument();
            }
            Console.WriteLine("Wrote {0} privilege(s) to {1}.", privileges.Count, file);
        }

        /// <summary>
        /// Adds the privileges of the file; mode "replace" first removes all existing privileges.
        /// </summary>
        public void SetPrivileges(string file, string mode)
        {
            XElement xml;
            try
            {
                xml = XElement.Load(file);
            }
            catch (Exception e)
            {
                // Any load failure is rethrown as an XmlException that names the file and keeps
                // the original as its inner exception.
                throw new XmlException(string.Format("Error reading privilege XML '{0}'", file), e);
            }
            // The root name and the Version attribute are both checked before the database is
            // touched, so a wrong file changes nothing.
            if (!xml.Name.Equals(ns + "Export"))
                throw new ArgumentException(string.Format("Expected <Export> root element, found <{0}> instead.", xml.Name));
            XAttribute version = xml.Attribute("Version");
            if (version == null || !version.Value.Equals(exportVersion))
                throw new ArgumentException(string.Format("Version {0} of the privilege file is not supported.", version == null ? "(none)" : version.Value));

            BeginTransaction("SetPrivileges");
            try
            {
                // The mode is compared exactly and is case-sensitive. Any value other than
                // "replace" adds to the existing privileges.
                if (mode == "replace")
                {
                    // All privileges of every application are deleted inside the same transaction,
                    // so a failing import restores them through the rollback.
                    using (SqlCommand cmd = newSqlCommand("DELETE FROM [ApiPrivileges]"))
                    {
                        Console.WriteLine("Removed {0} privilege(s).", cmd.ExecuteNonQuery());
                    }
                }
                ImportPrivileges(xml, false);
                Commit();
            }
            catch
            {
                Rollback();
                throw;
            }
        }
    }
}
