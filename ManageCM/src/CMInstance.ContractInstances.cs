/*
 * Manages the contracts stored in this CM instance's SQL database. It lists and tests contracts,
 * removes them or their instance associations, binds a core instance to a contract under a chosen
 * status, and rolls a contract back to its previous instance; one static method edits a shared
 * resource path in web.xml and in a file found through the registry. Contract rows are keyed by
 * the partner and customer pair, and DispatchInfo rows by the two joined with an underscore. Each
 * method here that changes the database first checks the pair with ContractExists and runs its
 * preconditions as plain queries before any transaction. It then does its writes between
 * BeginTransaction and Commit, calling Rollback and rethrowing on any exception. ContractInstance
 * rows carry the Status values 'next', 'active', 'previous' or 'invalidated', and
 * ItpInstance.Available is cleared when an instance is taken.
 */
using System;
using System.Data.SqlClient;
using System.Linq;
using System.Text;
using System.Xml;
using System.Data;
using System.IO;
using System.Xml.Linq;
using System.Configuration;
using Microsoft.Win32;

namespace ManageCM
{
    partial class CMInstance : IDisposable
    {


        /// <summary>
        /// Prints a list of Contracts registered to this instance of CM.
        /// If a Customer is specified, only the details for that customer will be printed.
        /// </summary>
        /// <param name="partner"></param>
        /// <param name="customer"></param>
        public void ListContract(String partner, String customer)
        {
            // A null customer selects the short listing of every contract under the partner; any
            // other value selects the detailed view of one contract with its dispatch application,
            // Contract Types and instances.
            if (customer == null)
            {
                Console.WriteLine("Contracts:");
                using (SqlCommand cmd = newSqlCommand("SELECT CustomerId,ExternalCustomerId FROM Contract WHERE PartnerId=@part"))
                {
                    cmd.Parameters.Add("part", SqlDbType.NVarChar, 50).Value = partner;
                    using (var reader = cmd.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            // ExternalCustomerId is optional, so column 1 is tested for DBNull
                            // before GetString, which would throw on a null value; for example
                            // CustomerId 'C9' with external id 'X-1' prints 'C9 (X-1)', and
                            // without one prints just 'C9'.
                            if (reader.IsDBNull(1))
                            {
                                Console.WriteLine("- Customer : {0}", reader.GetString(0));
                            }
                            else
                            {
                                Console.WriteLine("- Customer : {0} ({1})", reader.GetString(0), reader.GetString(1));
                            }
                        }
                    }
                }
            }
            else
            {
                // found records whether the detail query returned any row; it decides whether the
                // dispatch, Contract Type and instance sections are printed at all.
                bool found = false;
                // The ordinal reads below rely on this column order: 0 partner, 1 customer, 2
                // external id, 3 shared resource, 4 export flag, 5 import flag, 6 redirect URL, 7
                // hotfolder, 8 manifest path.
                using (SqlCommand cmd = newSqlCommand("SELECT PartnerId,CustomerId,ExternalCustomerId,SharedResource,CanExport,CanImport,ItpOnLineRedirectUrl,OutputManagementHotfolder,CCMToolboxManifestPath FROM Contract WHERE PartnerId=@part AND CustomerId=@cust"))
                {
                    cmd.Parameters.Add("part", SqlDbType.NVarChar, 50).Value = partner;
                    cmd.Parameters.Add("cust", SqlDbType.NVarChar, 50).Value = customer;
                    using (var reader = cmd.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            found = true;
                            Console.WriteLine("Contract:");
                            Console.WriteLine("- Partner                    : {0}", reader.GetString(0));
                            if (reader.IsDBNull(2))
                            {
                                Console.WriteLine("- Customer                   : {0}", reader.GetString(1));
                            }
                            else
                            {
                                Console.WriteLine("- Customer                   : {0} ({1})" , reader.GetString(1), reader.GetString(2));
                            }
                            // Optional text settings print only when present, so a contract
                            // without them shows fewer lines; the two flags in columns 4 and 5 are
                            // read directly with GetBoolean and always printed.
                            if (!reader.IsDBNull(3))
                            {
                                Console.WriteLine("- Shared Resource            : {0}", reader.GetString(3));
                            }
                            if (!reader.IsDBNull(6))
                            {
                                Console.WriteLine("- Redirect URL               : {0}", reader.GetString(6));
                            }
                            if (!reader.IsDBNull(7))
                            {
                                Console.WriteLine("- OutputManagementHotfolder  : {0}", reader.GetString(7));
                            }
                            if (!reader.IsDBNull(8))
                            {
                                Console.WriteLine("- CCMToolboxManifestPath     : {0}", reader.GetString(8));
                            }
                            // Flags print as words, e.g. CanExport true and CanImport false give
                            // 'Export ... Enabled' and 'Import ... Disabled'.
                            Console.WriteLine("- Export                     : {0}", reader.GetBoolean(4) ? "Enabled" : "Disabled");
                            Console.WriteLine("- Import                     : {0}", reader.GetBoolean(5) ? "Enabled" : "Disabled");
                        }
                    }
                }
                // With no matching contract, the message goes to standard error and the method
                // returns, so the three dependent queries below never run for an unknown pair.
                if (!found)
                {
                    Console.Error.WriteLine("Could not locate a Contract for Partner '{0}' Customer '{1}'.", partner, customer);
                    return;
                }
                // DispatchInfo is keyed by one ContractId string rather than two columns; partner
                // 'P1' and customer 'C9' are looked up as 'P1_C9', which is why this parameter is
                // 200 characters wide instead of 50.
                using (SqlCommand cmd = newSqlCommand("SELECT InteractiveHttpApp FROM DispatchInfo WHERE ContractId=@id"))
                {
                    cmd.Parameters.Add("id", SqlDbType.NVarChar,200).Value = partner+"_"+customer;
                    using (var reader = cmd.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            string itpApp = reader.GetString(0);
                            // Two application codes are translated to display labels using
                            // case-insensitive comparison, so 'itpi' and 'ITPi' match alike; any
                            // other code is printed exactly as stored.
                            if (itpApp.Equals("ITPi", StringComparison.InvariantCultureIgnoreCase))
                            {
                                Console.WriteLine("- Application                : ComposerUI HTML5");
                            }
                            else if (itpApp.Equals("OnLine", StringComparison.InvariantCultureIgnoreCase))
                            {
                                Console.WriteLine("- Application                : ComposerUI J2EE");
                            }
                            else
                            {
                                Console.WriteLine("- Application                : {0}",itpApp);
                            }
                        }
                    }
                }
                Console.WriteLine();
                Console.WriteLine("Contract Types attached to this Contract:");
                // Types are sorted by name and, within one name, by version descending; versions
                // are read as strings, so the order follows the column's text collation rather
                // than numeric order.
                using (SqlCommand cmd = newSqlCommand("SELECT ContractTypeName,ContractTypeVersion FROM ContractContractType WHERE PartnerId=@part AND CustomerId=@cust ORDER BY ContractTypeName ASC, ContractTypeVersion DESC"))
                {
                    cmd.Parameters.Add("part", SqlDbType.NVarChar, 50).Value = partner;
                    cmd.Parameters.Add("cust", SqlDbType.NVarChar, 50).Value = customer;
                    using (var reader = cmd.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            Console.WriteLine("- {0} {1}", reader.GetString(0), reader.GetString(1));
                        }
                    }
                }
                Console.WriteLine();
                Console.WriteLine("Instances associated with this Contract:");
                using (SqlCommand cmd = newSqlCommand("SELECT ItpInstanceId,Status FROM ContractInstance WHERE PartnerId=@part AND CustomerId=@cust"))
                {
                    cmd.Parameters.Add("part", SqlDbType.NVarChar, 50).Value = partner;
                    cmd.Parameters.Add("cust", SqlDbType.NVarChar, 50).Value = customer;
                    using (var reader = cmd.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            string host, instId;
                            // Rows whose ItpInstanceId is not accepted by splitInstanceName are
                            // skipped without output; the status is left-aligned in a 10-character
                            // field, so 'active' is followed by four spaces before the host.
                            if (splitInstanceName(reader.GetString(0), out host, out instId))
                            {
                                Console.WriteLine("- {0,-10} {1} instance {2}", reader.GetString(1), host, instId);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Prints 0 or 1, depending whether a Contract is known for the specified Partner/Customer ID pair.
        /// </summary>
        /// <param name="partner"></param>
        /// <param name="customer"></param>
        public void TestContract(String partner, String customer)
        {
            // Output is meant for scripts: a single line holding 1 or 0 and nothing else, with no
            // error text for a missing contract.
            Console.WriteLine(ContractExists(partner, customer) ? "1" : "0");
        }

        /// <summary>
        /// Updates the Shared Resource Location configured to a new value, or
        /// prints the current value.
        /// </summary>
        /// <param name="location"></param>
        public static void SetResource(string location)
        {
            // web.xml element names are qualified with this namespace; every lookup below combines
            // it with the local name, and without it nothing would match.
            XNamespace ns = "http://java.sun.com/xml/ns/j2ee";
            string web;
            // The 32-bit registry view is opened explicitly, so the same key is read whether this
            // process runs as 32-bit or 64-bit.
            using (RegistryKey rk = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32))
            {
                // The subkey path ends in the static version value; a missing key means that
                // version is not installed, and the method returns after an error line.
                using (RegistryKey rk2 = rk.OpenSubKey(@"SOFTWARE\Dorvivio\Package\" + version))
                {
                    if (rk2 == null)
                    {
                        Console.Error.WriteLine("Could not locate the installation of CCM version {0}.", version);
                        return ;
                    }
                    // web holds the path of the deployment configuration file; it must name an
                    // existing file, and it outlives the registry keys because it is passed to
                    // IniAPI.WriteSetting at the end.
                    web = (String)rk2.GetValue("DeploymentConfiguration");
                    if (web == null || !File.Exists(web))
                    {
                        Console.Error.WriteLine("The installation of CCM version {0} is damaged: Cannot locate the deployment configuration.", version);
                        return;
                    }
                }
            }
            // ContractManagerApp gives the web application's deployment folder; the value '*'
            // means no such application is present for this version.
            string DeployHome = ConfigurationManager.AppSettings["ContractManagerApp"];
            if (DeployHome.Equals("*"))
            {
                Console.Error.WriteLine("There is no Contract Manager installed for version {0}.",version);
                return;
            }
            // For example, a deployment folder of D:\apps\cm gives D:\apps\cm\WEB-INF\web.xml.
            string deployConfiguration = Path.Combine(DeployHome, @"WEB-INF\web.xml");
            if (!File.Exists(deployConfiguration))
            {
                Console.Error.WriteLine("There is no Contract Manager installed for version {0}: web.xml is missing.", version);
                return;
            }
            XElement webXml;

            // Any load failure, such as malformed XML or an unreadable file, is rethrown as
            // XmlException with the original as inner exception, so callers see a single exception
            // type.
            try
            {
                webXml = XElement.Load(deployConfiguration);
            }
            catch (Exception xp)
            {
                throw new XmlException(String.Format("Unable to load Contract Manager configuration file"), xp);
            }
            // The root element must be web-app in the namespace above; any other root stops the
            // method with an exception before anything is written.
            if (!webXml.Name.Equals(ns + "web-app"))
            {
                throw new Exception(String.Format("Contract Manager configuration file is not a web.xml file."));
            }
            // SingleOrDefault returns null when no context-param is named SharedResourceLocation
            // and throws InvalidOperationException when more than one is, so the file may hold at
            // most one such entry.
            XElement cParam = webXml.Elements(ns + "context-param").Where(c => c.Element(ns + "param-name").Value.Equals("SharedResourceLocation")).SingleOrDefault();
            if (cParam == null)
            {
                Console.Error.WriteLine("No SharedResourceLocation found in the web.xml file.");
                return;
            }
            // The current value is always printed first; with a null location the method ends
            // after this, which makes it a query as well as a setter.
            string currentValue = cParam.Element(ns + "param-value").Value;
            Console.WriteLine("Shared Resource Location is currently '{0}'.", currentValue);
            if (location != null)
            {
                // A trailing backslash is added before comparing, e.g. 'D:\share\res' becomes
                // 'D:\share\res\', so input with or without it matches a stored value that has
                // one.
                if (!location.EndsWith(@"\"))
                {
                    location = location + @"\";
                }
                // The comparison ignores case, so 'd:\SHARE\' against a stored 'D:\share\' reports
                // no change and leaves both files untouched.
                if (location.Equals(currentValue,StringComparison.InvariantCultureIgnoreCase))
                {
                    Console.WriteLine("No change required.");
                    return;
                }
                Console.WriteLine("Changing Shared Resource Location to '{0}'.", location);
                // Only the param-value text is changed; the rest of the loaded tree is saved back,
                // and SaveOptions.None writes it indented.
                cParam.Element(ns + "param-value").SetValue(location);

                webXml.Save(deployConfiguration,SaveOptions.None);

                // The same location goes to the deployment configuration file under section
                // ContractManager and key SharedResourceLocation, after web.xml has been saved, so
                // both files carry the new value once this returns.
                IniAPI.WriteSetting("ContractManager", "SharedResourceLocation", location, web);
                Console.WriteLine();
                // The change is only on disk; the message tells the operator that the runtime
                // service for this version must be restarted before it takes effect.
                Console.WriteLine("NOTE: The Apache Tomcat CCMRuntime instance {0} must be restarted to",version);
                Console.WriteLine("      activate this change.");
            }
        }



        /// <summary>
        /// Removes all entries relating to the specified Partner/Customer ID pair.
        /// </summary>
        /// <param name="partner"></param>
        /// <param name="customer"></param>
        /// <param name="force">Proceed with the removal even if there are active instances assigned to the contract.</param>
        public void RemoveContract(String partner, String customer, bool force)
        {
            // An unknown pair is reported on standard error and returns normally, unlike the
            // precondition failures below, which throw.
            if (!ContractExists(partner, customer))
            {
                Console.Error.WriteLine("There is no contract registered for Partner '{0}' Customer '{1}'.", partner, customer);
                return;
            }

            // Without force, any active instance or any API privilege blocks removal with
            // ArgumentException; these checks run before BeginTransaction, so nothing has been
            // changed when they throw.
            if (!force)
            {
                using (SqlCommand cmd = newSqlCommand("SELECT COUNT(*) FROM ContractInstance WHERE PartnerId = @part AND CustomerId = @cust AND Status = 'active'"))
                {
                    cmd.Parameters.Add("part", SqlDbType.NVarChar, 50).Value = partner;
                    cmd.Parameters.Add("cust", SqlDbType.NVarChar, 50).Value = customer;
                    // COUNT(*) comes back as an int, so the unboxing cast matches the scalar's
                    // type.
                    if ((int)cmd.ExecuteScalar() > 0)
                    {
                        throw new ArgumentException(String.Format("There is an active Instance assigned to the Contract for Partner '{0}' Customer '{1}'. Use the /force flag to remove the Contract and possible active sessions.", partner, customer));
                    }
                }
                using (SqlCommand cmd = newSqlCommand("SELECT COUNT(*) FROM ApiPrivileges WHERE PartnerId = @partnerId AND CustomerId = @CustomerId"))
                {
                    cmd.Parameters.Add("PartnerId", SqlDbType.NVarChar, 50).Value = partner;
                    cmd.Parameters.Add("CustomerId", SqlDbType.NVarChar, 50).Value = customer;
                    if ((int)cmd.ExecuteScalar() > 0)
                    {
                        throw new ArgumentException(String.Format("There is a Privilege configured to the Contract for Partner '{0}' Customer '{1}'. Use the /force flag to remove the Contract and all related privileges.", partner, customer));
                    }
                }
            }
            // From here the writes run between BeginTransaction and Commit; an exception in any
            // step reaches the catch, which calls Rollback and rethrows the original exception
            // unchanged.
            BeginTransaction("RemoveContract");
            try
            {
                // Privileges are counted again inside the transaction because with force the check
                // above was skipped; RemovePrivilege is called only when at least one row exists,
                // with a Privilege built from just the pair.
                using (SqlCommand cmd = newSqlCommand("SELECT COUNT(*) FROM ApiPrivileges WHERE PartnerId = @partnerId AND CustomerId = @CustomerId"))
                {
                    cmd.Parameters.Add("PartnerId", SqlDbType.NVarChar, 50).Value = partner;
                    cmd.Parameters.Add("CustomerId", SqlDbType.NVarChar, 50).Value = customer;
                    if ((int)cmd.ExecuteScalar() > 0)
                    {
                        RemovePrivilege(new Privilege(partner, customer), true);
                    }
                }
                // Rows tied to the pair are deleted from DispatchInfo, ContractInstance and
                // ContractContractType before the Contract row, and the Customer row last; each
                // step prints a line only when it removed at least one row, so a pair without
                // dispatch data prints no dispatch line.
                using (SqlCommand cmd = newSqlCommand("DELETE FROM DispatchInfo WHERE ContractId = @cId"))
                {
                    cmd.Parameters.Add("cId", SqlDbType.NVarChar, 200).Value = partner+"_"+customer;
                    if (cmd.ExecuteNonQuery() > 0)
                    {
                        Console.WriteLine("Removed Dispatch Information for Partner '{0}' Customer '{1}'.", partner, customer);
                    }
                }
                using (SqlCommand cmd = newSqlCommand("DELETE FROM ContractInstance WHERE PartnerId = @part AND CustomerId = @cust"))
                {
                    cmd.Parameters.Add("part", SqlDbType.NVarChar, 50).Value = partner;
                    cmd.Parameters.Add("cust", SqlDbType.NVarChar, 50).Value = customer;
                    if (cmd.ExecuteNonQuery() > 0)
                    {
                        Console.WriteLine("Removed Instances for Partner '{0}' Customer '{1}'.", partner, customer);
                    }
                }
                using (SqlCommand cmd = newSqlCommand("DELETE FROM ContractContractType WHERE PartnerId = @part AND CustomerId = @cust"))
                {
                    cmd.Parameters.Add("part", SqlDbType.NVarChar, 50).Value = partner;
                    cmd.Parameters.Add("cust", SqlDbType.NVarChar, 50).Value = customer;
                    if (cmd.ExecuteNonQuery() > 0)
                    {
                        Console.WriteLine("Removed Contract definition for Partner '{0}' Customer '{1}'.", partner, customer);
                    }
                }
                using (SqlCommand cmd = newSqlCommand("DELETE FROM Contract WHERE PartnerId = @part AND CustomerId = @cust"))
                {
                    cmd.Parameters.Add("part", SqlDbType.NVarChar, 50).Value = partner;
                    cmd.Parameters.Add("cust", SqlDbType.NVarChar, 50).Value = customer;
                    if (cmd.ExecuteNonQuery() > 0)
                    {
                        Console.WriteLine("Removed contract for Partner '{0}' Customer '{1}'.", partner, customer);
                    }
                }
                using (SqlCommand cmd = newSqlCommand("DELETE FROM Customer WHERE PartnerId = @part and CustomerId = @cust"))
                {
                    cmd.Parameters.Add("part", SqlDbType.NVarChar, 50).Value = partner;
                    cmd.Parameters.Add("cust", SqlDbType.NVarChar, 50).Value = customer;
                    if (cmd.ExecuteNonQuery() > 0)
                    {
                        Console.WriteLine("Removed record for Partner '{0}' Customer '{1}'.", partner, customer);
                    }
                }
                // Commit is reached only after the optional privilege removal and all five deletes
                // have run without an exception.
                Commit();
            }
            catch
            {
                Rollback();
                throw;
            }
        }

        /// <summary>
        /// Removes all entries relating to the specified Instance that is associated with the Partner/Customer ID pair.
        /// </summary>
        /// <param name="partner"></param>
        /// <param name="customer"></param>
        public void RemoveInstanceAssociation(String partner, String customer, bool force)
        {

            if (!ContractExists(partner, customer))
            {
                Console.Error.WriteLine("There is no contract registered for Partner '{0}' Customer '{1}'.", partner, customer);
                return;
            }
            // activeInst ends up holding the id of the last active row read, or stays empty; only
            // its emptiness is used, as the test for whether an active instance exists.
            string activeInst = "";
            using (SqlCommand cmd = newSqlCommand("SELECT ItpInstanceId FROM ContractInstance WHERE PartnerId = @part AND CustomerId = @cust AND Status = 'active'"))
            {
                cmd.Parameters.Add("part", SqlDbType.NVarChar, 50).Value = partner;
                cmd.Parameters.Add("cust", SqlDbType.NVarChar, 50).Value = customer;
                using (var reader = cmd.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        activeInst = reader.GetString(0);
                    }
                }
            }
            // With force, an active instance does not stop the removal; without it, only a
            // contract with no active instance continues.
            if (!force && !String.IsNullOrEmpty(activeInst) )
            {
                throw new ArgumentException(String.Format("There is an active Instance assigned to the Contract for Partner '{0}' Customer '{1}'. Use the /force flag to remove the instance association.", partner, customer));
            }
            BeginTransaction("RemoveInstanceAssociation");
            try
            {
                // Only dispatch data and instance associations are deleted; the Contract row, its
                // Contract Types and its privileges stay, so ContractExists still holds for the
                // pair afterwards.
                using (SqlCommand cmd = newSqlCommand("DELETE FROM DispatchInfo WHERE ContractId = @cId"))
                {
                    cmd.Parameters.Add("cId", SqlDbType.NVarChar, 200).Value = partner + "_" + customer;
                    if (cmd.ExecuteNonQuery() > 0)
                    {
                        Console.WriteLine("Removed Dispatch Information for Partner '{0}' Customer '{1}'.", partner, customer);
                    }
                }
                // This delete has no Status filter, so 'next', 'previous' and 'invalidated' rows
                // go together with the active one.
                using (SqlCommand cmd = newSqlCommand("DELETE FROM ContractInstance WHERE PartnerId = @part AND CustomerId = @cust"))
                {
                    cmd.Parameters.Add("part", SqlDbType.NVarChar, 50).Value = partner;
                    cmd.Parameters.Add("cust", SqlDbType.NVarChar, 50).Value = customer;
                    if (cmd.ExecuteNonQuery() > 0)
                    {
                        Console.WriteLine("Removed Instances for Partner '{0}' Customer '{1}'.", partner, customer);
                    }
                }
                Console.WriteLine("All instances will remain unavailable until registration (after de-registration) is done again.");
                Commit();
            }
            catch
            {
                Rollback();
                throw;
            }
        }

        /// <summary>
        /// Associates the specified Instance with the Partner/Customer
        /// 
        /// It is an error if there is already an instance associated with this
        /// contract; the use should contact Technical Support if they believe this
        /// is necessary.
        /// </summary>
        /// <param name="partner"></param>
        /// <param name="customer"></param>
        /// <param name="host"></param>
        /// <param name="instanceNum"></param>
        /// <param name="force">If true, an instance already associated will be replaced by the new</param>
        /// <param name="activate">Immediately activate the instance.</param>
        /// <param name="legacyOnLine">Generate ManageDispatch for OnLine instance instead of ITP.</param>
        public void AssociateCoreInstance(String partner, String customer,String host, int instanceNum, bool force, bool activate, bool legacyOnLine)
        {

            if (!ContractExists(partner, customer))
            {
                Console.Error.WriteLine("There is no contract registered for Partner '{0}' Customer '{1}'.", partner, customer);
                return;
            }
            // instanceName(host, instanceNum) yields the ItpInstanceId key; the same key is used
            // for the availability check, the association row and the Available update.
            String instanceID = instanceName(host, instanceNum);

            using (SqlCommand cmd = newSqlCommand("SELECT Available FROM ItpInstance WHERE ItpInstanceId = @inst"))
            {
                cmd.Parameters.Add("inst", SqlDbType.NVarChar, 50).Value = instanceID;
                // ExecuteScalar returns null when no ItpInstance row matches, which is reported as
                // not registered; a row with Available false is reported as taken by another
                // contract. In these messages host is {0} and the number is {1}.
                object ret = cmd.ExecuteScalar();
                if (ret == null)
                {
                    throw new ArgumentException(String.Format("Instance {1} on Host {0} has not been registered yet.", host, instanceNum));
                }
                if (!(bool)ret)
                {
                    throw new ArgumentException(String.Format("Instance {1} on Host {0} has already been associated with another Contract.", host, instanceNum));
                }
            }

            bool updating = false;
            // Only a pending 'next' row blocks a new association; an existing 'active' row does
            // not, and the new instance waits in 'next' beside it. With force, the pending row is
            // overwritten in place, so no second 'next' row is inserted.
            using (SqlCommand cmd = newSqlCommand("SELECT COUNT(*) FROM ContractInstance WHERE PartnerId = @part AND CustomerId = @cust AND Status = 'next'"))
            {
                cmd.Parameters.Add("part", SqlDbType.NVarChar, 50).Value = partner;
                cmd.Parameters.Add("cust", SqlDbType.NVarChar, 50).Value = customer;
                if ((int)cmd.ExecuteScalar() > 0)
                {
                    if (!force)
                    {
                        throw new ArgumentException(String.Format("There is already an Instance pending activation for the Contract for Partner '{0}' Customer '{1}'. Use the /force flag to override this assignment.", partner, customer));
                    }
                    else
                    {
                        updating = true;
                    }
                }
            }


            // The capability check runs before the transaction and prints every Contract Type the
            // instance lacks before this throws.
            if (!CheckInstanceCapabilities(partner, customer, host, instanceNum))
            {
                throw new ArgumentException("One or more Contract Types are not provided by the requested Instance.");
            }

            BeginTransaction("AssociateInstance");
            try
            {
                // The command starts without text and gets one of two statements; both use the
                // same @inst, @part and @cust parameters, so these are added once after the
                // choice.
                using (SqlCommand cmd = newSqlCommand(null))
                {
                    Console.WriteLine("Associating Instance {1} on Host {0} with Partner '{2}' Customer '{3}'.", host, instanceNum, partner, customer);
                    if (updating)
                    {
                        cmd.CommandText = "UPDATE ContractInstance SET ItpInstanceId = @inst WHERE PartnerId = @part AND CustomerId = @cust AND Status = 'next'";
                    }
                    else
                    {
                        cmd.CommandText = "INSERT INTO ContractInstance (ItpInstanceId, PartnerId, CustomerId, Status) VALUES (@inst,@part,@cust,'next')";
                    }
                    cmd.Parameters.Add("inst", SqlDbType.NVarChar, 50).Value = instanceID;
                    cmd.Parameters.Add("part", SqlDbType.NVarChar, 50).Value = partner;
                    cmd.Parameters.Add("cust", SqlDbType.NVarChar, 50).Value = customer;
                    // Zero affected rows counts as failure; for the update branch this happens if
                    // the 'next' row disappeared after the count above, and the throw leads to
                    // Rollback.
                    if (cmd.ExecuteNonQuery() == 0)
                    {
                        throw new ArgumentException(String.Format("Could not associate Instance {3} on Host {2} with the Contract for Partner '{0}' Customer '{1}'.", partner, customer, host, instanceNum));
                    }
                }
                // Available is cleared in the same try block as the association, so a later
                // exception, including one from activation, leads to Rollback after both writes.
                using (SqlCommand cmd = newSqlCommand("UPDATE ItpInstance SET Available=0 WHERE ItpInstanceId = @inst"))
                {
                    cmd.Parameters.Add("inst", SqlDbType.NVarChar, 50).Value = instanceID;
                    if (cmd.ExecuteNonQuery() == 0)
                    {
                        throw new ArgumentException(String.Format("Could not mark Instance {1} on Host {0} as being in-use.", host, instanceNum));
                    }
                }
                // With activate, ActivateCoreInstance runs before Commit and with the same
                // legacyOnLine flag, so a failure there reaches the same catch as the association
                // writes.
                if (activate)
                {
                    ActivateCoreInstance(partner, customer, legacyOnLine, host, instanceNum);
                }
                Commit();
            }
            catch
            {
                Rollback();
                throw;
            }

        }



        /// <summary>
        /// Forcibly assigns an instance in a particular "update state" to a Contract.
        /// 
        /// Use with caution, and prefer the other Associate method. This is offered as the Contract may already
        /// have an active instance.
        /// 
        /// </summary>
        /// <param name="partner"></param>
        /// <param name="customer"></param>
        /// <param name="host"></param>
        /// <param name="instanceNum"></param>
        /// <param name="update">Update the existing Instance</param>
        /// <param name="state"></param>
        /// <param name="legacyOnLine"></param>
        public void AssociateCoreInstance(String partner, String customer, String host, int instanceNum, bool update, string state, bool legacyOnLine)
        {

            if (!ContractExists(partner, customer))
            {
                Console.Error.WriteLine("There is no contract registered for Partner '{0}' Customer '{1}'.", partner, customer);
                return;
            }
            String instanceID = instanceName(host, instanceNum);

            using (SqlCommand cmd = newSqlCommand("SELECT Available FROM ItpInstance WHERE ItpInstanceId = @inst"))
            {
                cmd.Parameters.Add("inst", SqlDbType.NVarChar, 50).Value = instanceID;
                object ret = cmd.ExecuteScalar();
                if (ret == null)
                {
                    throw new ArgumentException(String.Format("Instance {1} on Host {0} has not been registered yet.", host, instanceNum));
                }
                if (!(bool)ret)
                {
                    throw new ArgumentException(String.Format("Instance {1} on Host {0} has already been associated with another Contract.", host, instanceNum));
                }
            }

            bool updating = false;
            // Unlike the other overload, the caller chooses the Status to write, and only an
            // existing row with that same Status triggers the update-or-refuse decision; rows in
            // other statuses are left as they are.
            using (SqlCommand cmd = newSqlCommand("SELECT COUNT(*) FROM ContractInstance WHERE PartnerId = @part AND CustomerId = @cust AND Status = @state"))
            {
                cmd.Parameters.Add("part", SqlDbType.NVarChar, 50).Value = partner;
                cmd.Parameters.Add("cust", SqlDbType.NVarChar, 50).Value = customer;
                // Status is passed as a 10-character parameter here and in the insert or update
                // below.
                cmd.Parameters.Add("state", SqlDbType.NVarChar, 10).Value = state;
                if ((int)cmd.ExecuteScalar() > 0)
                {
                    if (!update)
                    {
                        throw new ArgumentException(String.Format("There is already an Instance assigned '{2}' for the Contract for Partner '{0}' Customer '{1}'.", partner, customer,state));
                    }
                    else
                    {
                        updating = true;
                    }
                }
            }


            if (!CheckInstanceCapabilities(partner, customer, host, instanceNum))
            {
                throw new ArgumentException("One or more Contract Types are not provided by the requested Instance.");
            }

            BeginTransaction("ForcedAssociateInstance");
            try
            {
                using (SqlCommand cmd = newSqlCommand(null))
                {
                    Console.WriteLine("Associating Instance {1} on Host {0} with Partner '{2}' Customer '{3}'.", host, instanceNum, partner, customer);
                    if (updating)
                    {
                        // The update rewrites only the row already holding the chosen Status; for
                        // example, state 'active' with update true points the current active row
                        // at the new instance.
                        cmd.CommandText = "UPDATE ContractInstance SET ItpInstanceId = @inst WHERE PartnerId = @part AND CustomerId = @cust AND Status=@state";
                    }
                    else
                    {
                        cmd.CommandText = "INSERT INTO ContractInstance (ItpInstanceId, PartnerId, CustomerId, Status) VALUES (@inst,@part,@cust,@state)";
                    }
                    cmd.Parameters.Add("inst", SqlDbType.NVarChar, 50).Value = instanceID;
                    cmd.Parameters.Add("part", SqlDbType.NVarChar, 50).Value = partner;
                    cmd.Parameters.Add("cust", SqlDbType.NVarChar, 50).Value = customer;
                    cmd.Parameters.Add("state", SqlDbType.NVarChar, 10).Value = state;
                    if (cmd.ExecuteNonQuery() == 0)
                    {
                        throw new ArgumentException(String.Format("Could not associate Instance {3} on Host {2} with the Contract for Partner '{0}' Customer '{1}'.", partner, customer, host, instanceNum));
                    }
                }
                using (SqlCommand cmd = newSqlCommand("UPDATE ItpInstance SET Available=0 WHERE ItpInstanceId = @inst"))
                {
                    cmd.Parameters.Add("inst", SqlDbType.NVarChar, 50).Value = instanceID;
                    if (cmd.ExecuteNonQuery() == 0)
                    {
                        throw new ArgumentException(String.Format("Could not mark Instance {1} on Host {0} as being in-use.", host, instanceNum));
                    }
                }

                // Dispatch data is updated only for state 'active', compared case-sensitively;
                // !updating is passed, which is true when a new row was inserted and false when an
                // existing one was overwritten.
                if (state == "active")
                {
                    UpdateDispatchInfo(partner+"_"+customer, !updating, instanceName(host, instanceNum), partner, customer, legacyOnLine);
                }
                Commit();
            }
            catch
            {
                Rollback();
                throw;
            }

        }

        /// <summary>
        /// Returns true when the instance at host and number offers every Contract Type, by name
        /// and version, attached to the contract. The LEFT OUTER JOIN keeps all the contract's
        /// types and leaves ItpInstanceId NULL where the instance has no matching row, so the
        /// result lists exactly the missing types. Example: the contract has types A 2 and B 1 and
        /// the instance offers only A 2; one row, B 1, comes back and is printed, and false is
        /// returned. A contract with no types yields no rows and true.
        /// </summary>
        private bool CheckInstanceCapabilities(String partner, String customer, String host, int instanceNum)
        {
            using (SqlCommand cmd = newSqlCommand(
                @"
SELECT c1.ContractTypeName,c1.ContractTypeVersion
FROM ContractContractType AS c1
 LEFT OUTER JOIN
   (
     SELECT * FROM ItpInstanceContractType WHERE ItpInstanceId = @inst
   ) AS c2
 ON 
 c1.ContractTypeName = c2.ContractTypeName AND
 c1.ContractTypeVersion = c2.ContractTypeVersion
 WHERE PartnerId = @part AND CustomerId = @cust AND ItpInstanceId IS NULL"))
            {
                cmd.Parameters.Add("part", SqlDbType.NVarChar, 50).Value = partner;
                cmd.Parameters.Add("cust", SqlDbType.NVarChar, 50).Value = customer;
                cmd.Parameters.Add("inst", SqlDbType.NVarChar, 50).Value = instanceName(host,instanceNum);
                using (var reader = cmd.ExecuteReader())
                {
                    // Every missing type is printed before the result is decided, so the operator
                    // sees the full list at once rather than only the first gap.
                    bool ret = false;
                    while (reader.Read())
                    {
                        ret = true;
                        Console.Error.WriteLine("Instance {1} on Host {0} does not provide Contract Type {2} version {3}.", host, instanceNum, reader.GetString(0), reader.GetString(1));
                    }
                    return !ret;
                }
            }
        }

        /// <summary>
        /// Rolls back the active instance associated with a Contract, restoring it to the previous
        /// running instance and associated information.
        /// </summary>
        /// <param name="partner"></param>
        /// <param name="customer"></param>
        public void RollBackCoreInstance(string partner, string customer, bool legacyOnLine, bool force)
        {

            if (!ContractExists(partner, customer))
            {
                Console.Error.WriteLine("There is no contract registered for Partner '{0}' Customer '{1}'.", partner, customer);
                return;
            }
            // There is one variable per status; if several rows share a status, the last one read
            // wins, and rows in any other status, such as 'invalidated', fall through the switch
            // unused.
            string activeInst = null;
            string prevInst = null;
            string nextInst = null;
            using (SqlCommand cmd = newSqlCommand("SELECT ItpInstanceId,Status FROM ContractInstance WHERE PartnerId = @part AND CustomerId = @cust"))
            {
                cmd.Parameters.Add("part", SqlDbType.NVarChar, 50).Value = partner;
                cmd.Parameters.Add("cust", SqlDbType.NVarChar, 50).Value = customer;
                using (var reader = cmd.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        string state = reader.GetString(1);
                        switch (state)
                        {
                            case "active":
                                activeInst = reader.GetString(0);
                                break;
                            case "previous":
                                prevInst = reader.GetString(0);
                                break;
                            case "next":
                                nextInst = reader.GetString(0);
                                break;
                        }
                    }
                }
            }
            string h, i;
            // A roll-back needs a 'previous' row whose id splitInstanceName accepts; h and i
            // receive the host and number parts used in messages and in the capability check.
            if ((prevInst == null) || !splitInstanceName(prevInst, out h, out i))
            {
                throw new ArgumentException(String.Format("Cannot roll back the Contract for Partner '{0}' Customer '{1}'. There is no previous Instance to roll back to.", partner, customer));
            }

            // i is parsed with Int32.Parse, so a non-numeric number part throws FormatException
            // here, before the transaction starts; the previous instance must also still offer all
            // the contract's current types.
            if (!CheckInstanceCapabilities(partner, customer, h,Int32.Parse(i)))
            {
                throw new ArgumentException("One or more Contract Types in the current Contract are not provided (anymore) by the requested Instance.");
            }
            // A pending 'next' instance blocks the roll-back unless force is set; with force it is
            // marked 'invalidated' below.
            if (nextInst != null && !force)
            {
                throw new ArgumentException(String.Format("Cannot roll back the Contract for Partner '{0}' Customer '{1}'. A new instance has been associated and activation is pending. Use /force to discard this pending activation.", partner, customer));
            }

            BeginTransaction("RollBackInstance");
            try
            {
                Console.WriteLine("Rolling Back to Instance {1} on Host {0} for Partner '{2}' Customer '{3}'.", h,i, partner, customer);
                // Dispatch data is switched to the previous instance, with false as the second
                // argument, before any status change; it is inside the try, so a failure in the
                // status updates still leads to Rollback.
                UpdateDispatchInfo(partner+"_"+customer, false, prevInst, partner, customer, legacyOnLine);
                // One command is reused for up to three updates with only the parameter values
                // changed; each update matches both the old Status and the exact instance id, and
                // a zero row count throws.
                using (SqlCommand cmd = newSqlCommand("UPDATE ContractInstance SET Status=@new WHERE Status = @old AND PartnerId = @part AND CustomerId = @cust AND ItpInstanceId = @inst"))
                {
                    cmd.Parameters.Add("part", SqlDbType.NVarChar, 50).Value = partner;
                    cmd.Parameters.Add("cust", SqlDbType.NVarChar, 50).Value = customer;
                    cmd.Parameters.Add("inst", SqlDbType.NVarChar, 50);
                    cmd.Parameters.Add("old", SqlDbType.NVarChar, 50);
                    cmd.Parameters.Add("new", SqlDbType.NVarChar, 50);
                    // The order ensures no two rows hold 'next' at once: the pending row leaves
                    // 'next' first, then the old active row takes 'next', then 'previous' becomes
                    // 'active'. Example: A active, B previous and C next end as C invalidated, A
                    // next and B active, with no 'previous' row left.
                    if (nextInst != null)
                    {
                        cmd.Parameters["inst"].Value = nextInst;
                        cmd.Parameters["old"].Value = "next";
                        cmd.Parameters["new"].Value = "invalidated";
                        if (cmd.ExecuteNonQuery() == 0)
                        {
                            throw new ArgumentException("Failed to disable 'next' Instance.");
                        }
                    }
                    // A contract with no active row skips this step and only has its previous
                    // instance promoted.
                    if (activeInst != null)
                    {
                        cmd.Parameters["inst"].Value = activeInst;
                        cmd.Parameters["old"].Value = "active";
                        cmd.Parameters["new"].Value = "next";
                        if (cmd.ExecuteNonQuery() == 0)
                        {
                            throw new ArgumentException("Failed to roll back the active Instance to 'pending' status.");
                        }
                    }
                    // The final step always runs; if the 'previous' row changed after it was read,
                    // zero rows are updated, and the throw leads to Rollback of the dispatch
                    // change and the earlier status updates.
                    cmd.Parameters["inst"].Value = prevInst;
                    cmd.Parameters["old"].Value = "previous";
                    cmd.Parameters["new"].Value = "active";
                    if (cmd.ExecuteNonQuery() == 0)
                    {
                        throw new ArgumentException("Failed to activate the previous Instance.");
                    }
                }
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
