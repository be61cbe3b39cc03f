/*
 * Registers, updates, removes, lists and edits core instances in the Contract Manager database,
 * keeping ItpInstance, ItpInstanceContractType, HttpAppInstance, ContractInstance and DispatchInfo
 * in step. IdentifyContractTypes fills the shared myContractTypes map from the interfaces a core
 * supports. MustUpdateITPInstance and AddITPInstance then read that map to decide whether an
 * existing instance may be updated and which contract types to register. Removal and HTTP changes
 * run their writes inside BeginTransaction/Commit, with Rollback and rethrow on any failure. The
 * listing methods only read and print to the console.
 */
using System.Collections.Generic;
using System;
using System.Linq;
using System.Data.SqlClient;
using System.Data;
using System.Text;
using System.Configuration;

namespace ManageCM
{
    partial class CMInstance : IDisposable
    {
        /// <summary>
        /// Remove a Core instance from the Contract Manager.
        /// </summary>
        /// <param name="host">The name of the host where the instance has been defined</param>
        /// <param name="instanceNum">A sequential instance number to distinguish multiple instances on the same host</param>
        /// <param name="force">Remove the instance, event if a Contract depends/depended up on this instance.</param>
        private void RemoveCoreInstance(string host, int instanceNum, bool force)
        {
            // Instance numbers are limited to 1..99 before anything else, so an out-of-range
            // number fails here without touching the database.
            if (instanceNum < 1 || instanceNum > 99)
            {
                throw new ArgumentException(String.Format("Invalid /instance={0} number. Expected a value between 1 and 99.", instanceNum));
            }
            // The instance ID is derived from host and number, and every query below matches
            // ItpInstanceId against this single value.
            string instance = CMInstance.instanceName(host, instanceNum);
            bool isAvailable;
            // InstanceExists also reports availability. An available instance skips the contract
            // check below entirely, and any ContractInstance rows for it are still deleted later.
            if (InstanceExists(instance, out isAvailable))
            {
                // Only an unavailable instance is checked against its ContractInstance rows. Every
                // row is visited, so a single blocking status is enough to abort the removal.
                if (!isAvailable)
                {
                    // It is not available, is it still being used by a contract?
                    using (SqlCommand check = newSqlCommand("SELECT Status,PartnerId,CustomerId FROM ContractInstance WHERE ItpInstanceId=@id"))
                    {
                        // The ID parameter is declared as NVarChar(50), matching the other
                        // ItpInstanceId parameters in this class.
                        check.Parameters.Add("id", SqlDbType.NVarChar, 50).Value = instance;
                        using (SqlDataReader reader = check.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                string status = reader.GetString(0);
                                string partnerID = reader.GetString(1);
                                string customerId = reader.GetString(2);
                                // The status decides per row. "invalidated" passes, "previous" and
                                // "next" pass only with force, and any other status always throws,
                                // even with force. For example, a row with status "active" and
                                // force=true still raises the "is assigned" error.
                                switch (status)
                                {
                                    case "invalidated": // invalidated can always be removed, the contract will never return
                                        break;
                                    case "previous": // must use --force
                                        if (!force)
                                            throw new ArgumentException(String.Format("Instance {0} exists and was previously in use by a Contract for Partner '{1}' Customer '{2}'. Removing this instance would disable the rollback opion on this Contract. Use the /force flag to remove this instance.", instance, partnerID, customerId));
                                        break;
                                    case "next": // must use --force
                                        if (!force)
                                            throw new ArgumentException(String.Format("Instance {0} exists and is reserved for the Contract for Partner '{1}' Customer '{2}'. Removing this instance will cancel the reservation for this Contract. Use the /force flag to remove this instance.", instance, partnerID, customerId));
                                        break;
                                    default:
                                        throw new ArgumentException(String.Format("Instance {0} exists and is assigned to the Contract for Partner '{1}' Customer '{2}'.", instance, partnerID, customerId));
                                }
                            }
                        }
                    }
                }
            }
            else
            {
                // A missing instance is reported on stderr and the method returns normally without
                // opening a transaction, so removing an unknown instance is not treated as an
                // error.
                Console.Error.WriteLine("Instance {0} does not exist.", instance);
                return;
            }
            // The checks above have already finished when the transaction opens. Only the four
            // deletes below are covered by Commit/Rollback.
            BeginTransaction("RemoveInstance");
            try
            {
                // Rows that name the instance (HTTP apps, contract types, contract links) are
                // deleted first and the ItpInstance row last. A zero row count on any of these
                // deletes is not an error; it only suppresses the message.
                using (SqlCommand deleteHTTP = newSqlCommand("DELETE FROM HttpAppInstance WHERE ItpInstanceId = @id"))
                {
                    deleteHTTP.Parameters.Add("id", SqlDbType.NVarChar, 50).Value = instance;
                    if (deleteHTTP.ExecuteNonQuery() != 0)
                    {
                        Console.WriteLine("Removed HTTP configuration for Instance {0}.", instance);
                    }
                }
                using (SqlCommand deleteContractTypes = newSqlCommand("DELETE FROM ItpInstanceContractType WHERE ItpInstanceId = @id"))
                {
                    deleteContractTypes.Parameters.Add("id", SqlDbType.NVarChar, 50).Value = instance;
                    if (deleteContractTypes.ExecuteNonQuery() != 0)
                    {
                        Console.WriteLine("Removed Contract Types for Instance {0}.", instance);
                    }
                }
                using (SqlCommand deleteContract = newSqlCommand("DELETE FROM ContractInstance WHERE ItpInstanceId = @id"))
                {
                    deleteContract.Parameters.Add("id", SqlDbType.NVarChar, 50).Value = instance;
                    if (deleteContract.ExecuteNonQuery() != 0)
                    {
                        Console.WriteLine("Removed Contract associations for Instance {0}.", instance);
                    }
                }
                // With force, this removes the ItpInstance row even when ContractInstance rows
                // with status "previous" or "next" pointed at it. Those rows are deleted in the
                // step just above.
                using (SqlCommand delete = newSqlCommand("DELETE FROM ItpInstance WHERE ItpInstanceId = @id"))
                {
                    delete.Parameters.Add("id", SqlDbType.NVarChar, 50).Value = instance;
                    if (delete.ExecuteNonQuery() != 0)
                    {
                        Console.WriteLine("Removed Instance {0}.", instance);
                    }
                }

                // Commit is reached only if all four deletes succeed. Any exception goes to the
                // catch, which undoes every delete made so far.
                Commit();
            }
            catch
            {
                // Any exception rolls back and is rethrown unchanged, so callers see the original
                // error.
                Rollback();
                throw;
            }
        }

        /// <summary>
        /// Add or update an ITP Instance
        /// </summary>
        /// <param name="host">The name of the host where the instance has been defined</param>
        /// <param name="instance">A unique identifier for this instance, e.g. CM_core_01</param>
        /// <param name="instanceNum">A sequential instance number to distinguish multiple instances on the same host</param>
        /// <param name="validationId">A unique ID, identifying the installed content of the instance</param>
        /// <param name="repDB">The name of the Design Environment database used by the instance</param>
        /// <param name="isAnUpdate">If true, this is a content update. If false, it is a fresh installation.</param>
        private void AddITPInstance(String host, String instance, int instanceNum, String validationId, String repDB, bool isAnUpdate)
        {
            // DatabaseHost is stored as the fixed value "-" for both insert and update; the host
            // argument is used only for the HTTP rows and messages.
            var local_host = "-";

            // A validation ID starting with "***" is treated as one that could not be determined,
            // and registration stops before any write. In the message, {1} is the instance number
            // and {0} the host.
            if (validationId.StartsWith("***"))
            {
                throw new ArgumentException(String.Format("Could not determine the Validation ID for Instance {1} on Host {0}. Set the ID and restart all CCM applications.", host, instanceNum));
            }

            // For an update, the ItpInstance row must already exist. Zero affected rows throws
            // rather than silently creating nothing. Available is not changed here, unlike the
            // insert path, which sets it to 1.
            if (isAnUpdate)
            {
                // Update the validation ID
                using (SqlCommand update = newSqlCommand("UPDATE ItpInstance SET ItpValidationId=@val,SoftwareVersion='V2',DatabaseHost=@host,DatabaseName=@name WHERE ItpInstanceId=@id"))
                {
                    update.Parameters.Add("id", SqlDbType.NVarChar, 50).Value = instance;
                    update.Parameters.Add("val", SqlDbType.NVarChar, 50).Value = validationId;
                    update.Parameters.Add("host", SqlDbType.NVarChar, 30).Value = local_host;
                    update.Parameters.Add("name", SqlDbType.NVarChar, 30).Value = repDB;
                    Console.WriteLine("Updating Instance {0}.", instance);
                    // Throwing here skips the contract-type and dispatch steps. Any rollback is up
                    // to the caller's transaction handling.
                    if (update.ExecuteNonQuery() == 0)
                    {
                        throw new ArgumentException("Failed to update Instance. No records affected.");
                    }
                }
                // update validation Id in Onlinespec ... 
                String contractId = "";
                // Only contracts with Status 'active' are looked at. updateRequired is set if any
                // such row has both a non-empty partner and a non-empty customer.
                bool updateRequired = false;
                using (SqlCommand select = newSqlCommand("SELECT PartnerId,CustomerId FROM ContractInstance WHERE ItpInstanceId = @id AND Status = 'active'"))
                {
                    select.Parameters.Add("id", SqlDbType.NVarChar, 50).Value = instance;
                    using (SqlDataReader rdr = select.ExecuteReader())
                    {
                        while (rdr.Read())
                        {
                            string partnerID = "";
                            string customerID = "";


                            // The contract ID is built as Partner_Customer. Each row overwrites
                            // contractId, so with several active rows the value from the last row
                            // read is used.
                            partnerID = rdr.GetString(0);
                            customerID = rdr.GetString(1);
                            contractId = partnerID + "_" + customerID;
                            if ((!partnerID.Equals("")) && (!customerID.Equals("")))
                            {
                                updateRequired = true;

                            }

                        }
                    }

                }
                if (updateRequired == true)
                {
                    // DispatchInfo is keyed by the same Partner_Customer string. Zero affected
                    // rows is accepted and just prints nothing.
                    using (SqlCommand cmd = newSqlCommand("UPDATE DispatchInfo SET ItpValidationId=@val WHERE ContractId=@id"))
                    {
                        cmd.Parameters.Add("id", SqlDbType.NVarChar, 50).Value = contractId;
                        cmd.Parameters.Add("val", SqlDbType.NVarChar, 50).Value = validationId;
                        Console.WriteLine("Updating contract information for {0}.", contractId);
                        if (cmd.ExecuteNonQuery() != 0)
                        {
                            Console.WriteLine("Updated dispatch info for contract {0}.", contractId);
                        }
                        // else this is a non-onlineSpec project contract 
                    }
                }
            }
            else
            {
                // A fresh instance is inserted with Available=1 and SoftwareVersion 'V2'. A
                // duplicate ID or a zero row count surfaces as an exception.
                using (SqlCommand insert = newSqlCommand("INSERT INTO ItpInstance (ItpInstanceId,ItpValidationId,SoftwareVersion,Available,DatabaseHost,DatabaseName) VALUES(@id,@val,'V2',1,@host,@name)"))
                {
                    insert.Parameters.Add("id", SqlDbType.NVarChar, 50).Value = instance;
                    insert.Parameters.Add("val", SqlDbType.NVarChar, 50).Value = validationId;
                    insert.Parameters.Add("host", SqlDbType.NVarChar, 30).Value = local_host;
                    insert.Parameters.Add("name", SqlDbType.NVarChar, 30).Value = repDB;
                    Console.WriteLine("Registering Instance {0}.", instance);
                    if (insert.ExecuteNonQuery() == 0)
                    {
                        throw new ArgumentException("Failed to register Instance. No records affected.");
                    }
                }
            }

            // Contract types are replaced wholesale: all existing rows for the instance go first,
            // then the current set is inserted. On an update, any type no longer supported
            // disappears from the instance this way.
            using (SqlCommand deleteContractTypes = newSqlCommand("DELETE FROM ItpInstanceContractType WHERE ItpInstanceId = @id"))
            {
                deleteContractTypes.Parameters.Add("id", SqlDbType.NVarChar, 50).Value = instance;
                if (deleteContractTypes.ExecuteNonQuery() != 0)
                {
                    Console.WriteLine("Removed existing Contract Types for Instance {0}.", instance);
                }
            }
            // The command is prepared once. The name and version values are filled per entry
            // through parameter positions 1 and 2, which depend on the order of the Add calls
            // below.
            using (SqlCommand insert = newSqlCommand("INSERT INTO ItpInstanceContractType (ItpInstanceId,ContractTypeName,ContractTypeVersion) VALUES(@id,@name,@ver)"))
            {
                insert.Parameters.Add("id", SqlDbType.NVarChar, 50).Value = instance;
                insert.Parameters.Add("name", SqlDbType.NVarChar, 50);
                insert.Parameters.Add("ver", SqlDbType.NVarChar, 10);
                Console.WriteLine("Registering Contract Types for Instance {0}.", instance);
                // Only entries whose value is true are registered. IdentifyContractTypes sets
                // false for a type when at least one of its interfaces is unsupported. An empty
                // myContractTypes registers nothing and does not throw.
                foreach (KeyValuePair<Tuple<string, string>, bool> ctype in myContractTypes)
                {
                    if (ctype.Value)
                    {
                        insert.Parameters[1].Value = ctype.Key.Item1;
                        insert.Parameters[2].Value = ctype.Key.Item2;
                        if (insert.ExecuteNonQuery() == 0)
                        {
                            throw new ArgumentException("Failed to register Instance Contract Type. No records were reported to have been affected.");
                        }
                    }
                }
            }
            //
            // Set up HTTP Applications
            //
            if (!isAnUpdate)               // default HTTP config
            {
                // Default HTTP apps are created only on a fresh install. An update keeps the
                // existing HttpAppInstance rows, including any changed through ChangeCoreInstance.
                using (SqlCommand insert = newSqlCommand("INSERT INTO HttpAppInstance (ItpInstanceId,Host,Port,Site,StartPage,HttpAppName) VALUES(@id,@host,@port,@site,@page,@app)"))
                {
                    insert.Parameters.Add("id", SqlDbType.NVarChar, 50).Value = instance;
                    insert.Parameters.Add("host", SqlDbType.NVarChar, 50);
                    insert.Parameters.Add("port", SqlDbType.NVarChar, 50);
                    insert.Parameters.Add("site", SqlDbType.NVarChar, 50);
                    insert.Parameters.Add("page", SqlDbType.NVarChar, 50);
                    insert.Parameters.Add("app", SqlDbType.NVarChar, 50);

                    // The suffix is the instance number padded to two digits: 3 gives "_03" and 12
                    // gives "_12". PadLeft never truncates, so 123 would give "_123".
                    var instanceSuffixLong = "_" + Convert.ToString(instanceNum).PadLeft(2, '0');

                    // instanceId used as a prefix nums
                    var base_lb = Convert.ToString(CCMCoreInstance.baseLBPort(instanceNum));
                    // The port values are computed by CCMCoreInstance from the instance number,
                    // and are converted to strings because the Port column is bound as NVarChar.
                    var online_site = onLineAppName(instanceNum, "composerui");
                    var repClientPort = Convert.ToString(CCMCoreInstance.baseRepPort(instanceNum));
                    // The internal repository port is the client repository port plus 10000. If
                    // baseRepPort returned 5000, the internal port would be 15000.
                    var reqInternalPort = Convert.ToString(CCMCoreInstance.baseRepPort(instanceNum) + 10000);

                    //ItpInstanceId, Host, Port, Site, StartPage, HttpAppName
                    Console.WriteLine("Registering HTTP Types for Instance {0}.", instance);
                    // Six apps are registered through one reused command. The OnLine and ITPi
                    // names here are the HttpAppName values that ChangeCoreInstance and
                    // ListCoreInstance look for. Three ports come from appSettings keys instead of
                    // the instance number, so they are shared by all instances on the host.
                    RegisterHTTP(insert, host, ConfigurationManager.AppSettings["ComposerUIJ2EEPort"], online_site, "modelbegin.jsp", "OnLine");
                    RegisterHTTP(insert, host, ConfigurationManager.AppSettings["DesignerWebPort"], "ccm_designer" + instanceSuffixLong, "login.jsf", "Repository");
                    // The Server, RepositoryServerInternal and RepositoryServerClient entries have
                    // empty site and start page and carry only a host and port.
                    RegisterHTTP(insert, host, base_lb, "", "", "Server");
                    RegisterHTTP(insert, host, ConfigurationManager.AppSettings["ComposerUIHTML5Port"], "itpi_core" + instanceSuffixLong + "/Interactive", "Start", "ITPi");
                    RegisterHTTP(insert, host, reqInternalPort, "", "", "RepositoryServerInternal");
                    RegisterHTTP(insert, host, repClientPort, "", "", "RepositoryServerClient");                    
                }
            }            
        }

        /// <summary>
        /// Fills parameters 1..5 of a command built with id at position 0 followed by host, port,
        /// site, page and app, then runs it. The id stays as set by the caller, so one command can
        /// be executed repeatedly for different apps.
        /// </summary>
        private void RegisterHTTP(SqlCommand insert, string host, string port, string site, string page, string app)
        {
            insert.Parameters[1].Value = host;
            insert.Parameters[2].Value = port;
            insert.Parameters[3].Value = site;
            insert.Parameters[4].Value = page;
            insert.Parameters[5].Value = app;

            // An insert that reports zero rows is turned into an exception. That aborts the rest
            // of AddITPInstance's HTTP registrations.
            if (insert.ExecuteNonQuery() == 0)
            {
                throw new ArgumentException("Failed to register Instance HTTP Application. No records were reported to have been affected.");
            }
        }

        /// <summary>
        /// Tests whether an instance is already registered
        /// </summary>
        /// <param name="instance">The ID of the instance</param>
        /// <param name="isAvailable">out parameter, indicating if the instance is available (any value if not found)</param>
        /// <returns>True if the instance is registered, otherwise false.</returns>
        private bool InstanceExists(string instance, out bool isAvailable)
        {
            // exists becomes true if at least one row matches the ID.
            bool exists = false;
            // allAvailable starts true, so with no rows the out value is true. Callers are
            // expected to check the return value before trusting it.
            bool allAvailable = true;
            using (SqlCommand available = newSqlCommand("SELECT Available FROM ItpInstance WHERE ItpInstanceId = @id"))
            {
                available.Parameters.Add("id", SqlDbType.NVarChar, 50).Value = instance;
                using (SqlDataReader reader = available.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        exists = true;
                        // Availability is the AND over all matching rows. A NULL Available gives
                        // SqlBoolean.Null, whose IsTrue is false, so NULL counts as not available.
                        allAvailable = allAvailable && reader.GetSqlBoolean(0).IsTrue;
                    }
                }
            }
            isAvailable = allAvailable;
            return exists;
        }

        /// <summary>
        /// Tests whether an instance should be updated or created.
        /// </summary>
        /// <param name="instance">The ID of the instance</param>
        /// <returns>True if the instance exists and should be updated, otherwise false. Exception if the instance exists, but update was not specified.</returns>
        private bool MustUpdateITPInstance(string instance, bool update, bool force)
        {
            bool isAvailable;
            // Four outcomes: missing gives false (create), present without update throws, present
            // and available with update gives true, present and unavailable with update falls
            // through to the contract-type check.
            bool exists = InstanceExists(instance, out isAvailable);
            if (exists)
            {
                // The two messages differ only in wording. Both require /update, whatever the
                // availability.
                if (!update)
                {
                    if (isAvailable)
                    {
                        throw new ArgumentException(String.Format("Instance {0} exists. The /update flag is required to update an existing instance.", instance));
                    }
                    else
                    {
                        throw new ArgumentException(String.Format("Instance {0} exists and is assigned to a live contract. The /update flag is required to update an existing instance.", instance));
                    }
                }   // else always allow updating of available instances!!
                // Available instances are updated without comparing contract types, because no
                // contract is tied to them.
                if (isAvailable)
                {
                    return true;    // Update an available instance
                }
            }
            else
            {
                // A missing instance is always a create, regardless of the update and force flags.
                return false;       // Not existing instance, create the instance
            }
            // For an unavailable instance, each registered contract type must still be present and
            // true in myContractTypes. That map comes from IdentifyContractTypes, so it reflects
            // the core only if that ran beforehand.
            using (SqlCommand ictypes = newSqlCommand("SELECT ContractTypeName,ContractTypeVersion FROM ItpInstanceContractType WHERE ItpInstanceId = @id"))
            {
                ictypes.Parameters.Add("id", SqlDbType.NVarChar, 50).Value = instance;
                using (SqlDataReader reader = ictypes.ExecuteReader())
                {
                    // abort is raised inside the loop but checked only after it, so every missing
                    // type is reported on stderr before the single exception.
                    bool abort = false;
                    while (reader.Read())
                    {
                        string ctypeName = reader.GetString(0);
                        string ctypeVersion = reader.GetString(1);
                        bool supported;
                        // A type counts as missing when it is absent from myContractTypes or
                        // mapped to false. For example, a registered ("X","2") with
                        // myContractTypes[("X","2")]=false blocks the update unless force is set.
                        if (!myContractTypes.TryGetValue(new Tuple<string, string>(ctypeName, ctypeVersion), out supported) || !supported)
                        {
                            // With force, the type is only warned about here. It is actually
                            // dropped when AddITPInstance deletes and re-inserts the contract
                            // types.
                            if (force)
                            {
                                Console.Error.WriteLine("WARNING: Removing Contract Type {0} version {1} from instance {2} with /force. This could break existing Contracts.", ctypeName, ctypeVersion, instance);
                            }
                            else
                            {
                                abort = true;
                                Console.Error.WriteLine("Contract Type {0} version {1} is not available on the instance (anymore).", ctypeName, ctypeVersion);
                            }
                        }
                    }
                    if (abort)
                    {
                        throw new ArgumentException(String.Format("Instance {0} cannot be updated as one or more interfaces are now missing. Use the /force flag to force a breaking update.", instance));
                    }
                }
            }
            // Reached only for an existing, unavailable instance that passed or forced the
            // contract-type check.
            return true;    // Update an unavailable instance
        }

        /// <summary>
        /// Determines which interfaces types are available
        /// </summary>
        private void IdentifyContractTypes(CCMCoreInstance core)
        {
            // First identify the interfaces that are supported by the ITP instance
            Dictionary<Tuple<string, string>, string> itpInterfaces = new Dictionary<Tuple<string, string>, string>(CMEqualityComparer);
            // Interface rows are copied into a list first, so this reader is closed before
            // Interface.FromSQL and UsedByNameInAny run their own queries on the same connection
            // and transaction.
            List<Tuple<string, string>> interfaces = new List<Tuple<string, string>>();
            using (SqlCommand cmd = newSqlCommand("SELECT InterfaceName,InterfaceVersion FROM Interface"))
            {
                using (SqlDataReader reader = cmd.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        string InterfaceName = reader.GetString(0);
                        string InterfaceVersion = reader.GetString(1);
                        interfaces.Add(new Tuple<string, string>(InterfaceName, InterfaceVersion));
                    }
                }
            }

            // Each interface is classified. A null CoreScript counts as supported (stored with
            // ""), otherwise core.Supports decides using the names that use the interface.
            // Unsupported interfaces are left out of itpInterfaces and logged with the reason.
            foreach (Tuple<string, string> interf in interfaces)
            {
                string name = interf.Item1;
                string version = interf.Item2;
                Interface iface = Interface.FromSQL(myConnection, myTransaction, name, version);
                string reason;
                if (iface.CoreScript == null)
                {
                    itpInterfaces[new Tuple<string, string>(name, version)] = "";
                }
                else if (core.Supports(iface, iface.UsedByNameInAny(myConnection, myTransaction, builtInContractTypePrefixes), out reason))
                {
                    itpInterfaces[new Tuple<string, string>(name, version)] = iface.CoreScript;
                }
                else
                {
                    Console.WriteLine("Skipping Interface {0} {1} : {2}.", name, version, reason);
                }
            }

            // And the validate the concrete contract type against these interfaces
            myContractTypes.Clear();
            // myContractTypes is rebuilt from scratch from the ContractTypeInterface rows, one row
            // per pair of contract type and interface.
            using (SqlCommand cmd = newSqlCommand("SELECT ContractTypeName,ContractTypeVersion,InterfaceName,InterfaceVersion FROM ContractTypeInterface"))
            {
                using (SqlDataReader reader = cmd.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        Tuple<string, string> ctype = new Tuple<string, string>(reader.GetString(0), reader.GetString(1));
                        string InterfaceName = reader.GetString(2);
                        string InterfaceVersion = reader.GetString(3);
                        // A supported interface sets true only when the type has no entry yet,
                        // while an unsupported one always sets false. So one missing interface
                        // marks the whole type false for good. With interfaces I1 (supported) and
                        // I2 (not), the order I1,I2 gives true then false, and I2,I1 gives false
                        // and it stays false.
                        if (itpInterfaces.ContainsKey(new Tuple<string, string>(InterfaceName, InterfaceVersion)))
                        {
                            // This instance indeed implements the interface, ok
                            if (!myContractTypes.ContainsKey(ctype))
                            {
                                myContractTypes[ctype] = true;
                            }
                        }
                        else
                        {
                            // This instance does not support this interface, break support for Contract
                            myContractTypes[ctype] = false;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// List all instances, optionally limited to the instances of one host.
        /// </summary>
        /// <param name="host">The host name, optional</param>
        /// <param name="available">true if listing should be limited to available instances</param>
        /// <param name="outputlist">true for tab separated output without summary</param>
        private void ListInstances(string host, bool available, bool outputlist)
        {
            // The command text is chosen below; only the host-filtered variant adds a parameter
            // and an ORDER BY.
            using (SqlCommand command = newSqlCommand(null))
            {
                // Without a host, every instance is listed in whatever order the server returns.
                // The blank line between host groups then depends on that order.
                if (host == null)
                {
                    command.CommandText = "\r\nSELECT i.ItpInstanceId, i.Available, c.Status" +
                        "\r\nFROM ItpInstance AS i" +
                        "\r\nLEFT JOIN ContractInstance AS c" +
                        "\r\nON i.ItpInstanceId = c.ItpInstanceId";
                }
                else
                {
                    // The LEFT JOIN returns one row per ContractInstance row, or one row with NULL
                    // Status when an instance has no contract. An instance with several contracts
                    // is therefore printed several times.
                    command.CommandText = "\r\nSELECT i.ItpInstanceId, i.Available, c.Status" +
                        "\r\nFROM ItpInstance AS i" +
                        "\r\nLEFT JOIN ContractInstance AS c" +
                        "\r\nON i.ItpInstanceId = c.ItpInstanceId" +
                        "\r\nWHERE i.ItpInstanceId LIKE @inst" +
                        "\r\nORDER BY i.ItpInstanceId ASC";
                    // Instance IDs are matched as the upper-cased host followed by "_core_" and
                    // anything. The parameter is 51 characters, one more than the ID columns
                    // elsewhere.
                    command.Parameters.Add("inst", SqlDbType.NVarChar, 51).Value = host.ToUpperInvariant() + "_core_%";
                }
                using (SqlDataReader reader = command.ExecuteReader())
                {
                    // previousHost tracks the last printed host so a blank line separates groups
                    // of instances from different hosts.
                    string previousHost = null;
                    int count = 0;
                    while (reader.Read())
                    {
                        // count is incremented before the availability filter, so the summary
                        // counts every joined row read, including ones not printed.
                        count++;
                        bool isAvailable = reader.GetBoolean(1);
                        if (isAvailable || !available)
                        {
                            // Available instances show "available " whatever their contracts are.
                            // Unavailable ones show the contract Status, or "unavailable" when the
                            // join found no contract.
                            string status = isAvailable ? "available " : reader.IsDBNull(2) ? "unavailable" : reader.GetString(2);
                            string instanceHost, instanceNum;
                            // When the ID splits into host and number, the number is printed as an
                            // int, so "07" shows as 7. IDs that do not split are printed raw.
                            if (splitInstanceName(reader.GetString(0), out instanceHost, out instanceNum))
                            {
                                // The host comparison ignores case, so hosts differing only in
                                // case stay in one group.
                                if (previousHost != null && !previousHost.Equals(instanceHost, StringComparison.InvariantCultureIgnoreCase))
                                {
                                    Console.WriteLine();
                                }
                                if (outputlist)
                                {
                                    // List mode prints tab-separated host, number and status, for
                                    // parsing, with no summary.
                                    Console.WriteLine("{0}\t{1}\t{2}", instanceHost, int.Parse(instanceNum), status);
                                }
                                else
                                {
                                    // Readable mode pads the host to 30 characters and
                                    // right-aligns the number in two columns.
                                    Console.WriteLine("{0,-30} {1,2} : {2}", instanceHost, int.Parse(instanceNum), status);
                                }
                                previousHost = instanceHost;
                            }
                            else
                            {
                                if (outputlist)
                                {
                                    Console.WriteLine("{0}\t\t{1}", reader.GetString(0), status);
                                }
                                else
                                {
                                    Console.WriteLine("{0} : {1}", reader.GetString(0), status);
                                }
                                // After an unsplittable ID the grouping is reset, so the next row
                                // never gets a separating blank line.
                                previousHost = null;
                            }
                        }
                    }
                    // The trailing blank line and the count are printed only in readable mode.
                    if (!outputlist)
                    {
                        Console.WriteLine();
                        Console.WriteLine("{0} Instances found.", count);
                    }
                }
            }
        }

        /// <summary>
        /// List all instances, filtered by host, or even with a specific instance number.
        /// Filtering by host AND/OR a specific instance number requires the host to be set.
        /// </summary>
        /// <param name="host">The host name, optional</param>
        /// <param name="instanceNum">The instance number, optional (requires host)</param>
        /// <param name="available">true if listing should be limited to available instances</param>
        public void ListCoreInstance(string host, int? instanceNum, bool available, bool outputlist)
        {
            // Details are shown only when both host and number are given. A number without a host
            // falls back to the full list, and a host alone lists that host's instances.
            if (host == null || instanceNum == null)
            {
                ListInstances(host, available, outputlist);
                return;
            }
            else
            {
                // instanceNum is known to be non-null here, so the ?? 0 fallback is never used.
                string instance = instanceName(host, instanceNum ?? 0);
                // The ItpInstance row is printed first. If it is missing, the method stops before
                // printing any of the sections below.
                using (SqlCommand command = newSqlCommand("SELECT ItpInstanceId,ItpValidationId,Available,DatabaseName FROM ItpInstance WHERE ItpInstanceId = @id"))
                {
                    command.Parameters.Add("id", SqlDbType.NVarChar, 50).Value = instance;
                    bool found = false;
                    using (SqlDataReader reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            Console.WriteLine("Instance {1} on host {0}:", host, instanceNum);
                            Console.WriteLine("- Instance ID   : {0}", reader.GetString(0));
                            Console.WriteLine("- Validation ID : {0}", reader.GetString(1));
                            Console.WriteLine("- Available     : {0}", reader.GetBoolean(2) ? "Yes" : "No");
                            Console.WriteLine("- Content");
                            Console.WriteLine("    Database    : {0}", reader.GetString(3));
                            found = true;
                        }
                    }
                    if (!found)
                    {
                        Console.Error.WriteLine("Instance {1} on host {0} is not registered at this Contract Manager.", host, instanceNum);
                        return;
                    }
                }

                // Contract Types
                Console.WriteLine();
                Console.WriteLine("Contract Types:");
                // Contract types are sorted by name, with the highest version string first within
                // each name.
                using (SqlCommand command = newSqlCommand("SELECT ContractTypeName,ContractTypeVersion FROM ItpInstanceContractType WHERE ItpInstanceId = @id ORDER BY ContractTypeName ASC, ContractTypeVersion DESC"))
                {
                    command.Parameters.Add("id", SqlDbType.NVarChar, 50).Value = instance;
                    using (SqlDataReader reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            Console.WriteLine("- {0} {1}", reader.GetString(0), reader.GetString(1));
                        }
                    }
                }

                // HTTP Application Instances
                Console.WriteLine();
                // Columns are collected as separate lists in the same order as headers and passed
                // to Tabularize as one array per column.
                string[] headers = new string[] { "AppName", "Host", "Port", "Site", "StartPage" };
                List<List<string>> columns = new List<List<string>>();
                foreach (string hdr in headers)
                {
                    columns.Add(new List<string>());
                }
                // The query's column order differs from the header order. The Add calls below map
                // HttpAppName to column 0, Host to 1, Port to 2, Site to 3 and StartPage to 4.
                using (SqlCommand command = newSqlCommand("SELECT Host,Port,Site,HttpAppName,StartPage FROM HttpAppInstance WHERE ItpInstanceId = @id ORDER BY HttpAppName ASC"))
                {
                    command.Parameters.Add("id", SqlDbType.NVarChar, 50).Value = instance;
                    using (SqlDataReader reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            columns[0].Add(reader.GetString(3));
                            columns[1].Add(reader.GetString(0));
                            columns[2].Add(reader.GetString(1));
                            columns[3].Add(reader.GetString(2));
                            columns[4].Add(reader.GetString(4));
                        }
                    }
                }
                Tabularize("Services", headers,
                    new string[][] { columns[0].ToArray(), columns[1].ToArray(), columns[2].ToArray(), columns[3].ToArray(), columns[4].ToArray() });

                Console.WriteLine();
                Console.WriteLine("Contract associated with this Instance:");
                // Contracts are buffered first, so the ContractInstance reader is closed before
                // the DispatchInfo query runs inside the loop.
                List<Tuple<string, string, string>> contractInstance = new List<Tuple<string, string, string>>();
                using (SqlCommand command = newSqlCommand("SELECT PartnerId,CustomerId,Status FROM ContractInstance WHERE ItpInstanceId=@id"))
                {
                    command.Parameters.Add("id", SqlDbType.NVarChar, 50).Value = instance;
                    using (SqlDataReader reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            contractInstance.Add(new Tuple<string, string, string>(reader.GetString(0), reader.GetString(1), reader.GetString(2)));
                        }
                    }
                }
                foreach (Tuple<string, string, string> ci in contractInstance)
                {
                    Console.WriteLine("- Partner     : {0}", ci.Item1);
                    Console.WriteLine("- Customer    : {0}", ci.Item2);
                    Console.WriteLine("- Status      : {0}", ci.Item3);
                    // Only active contracts are looked up in DispatchInfo, keyed by
                    // Partner_Customer. That parameter allows 200 characters, wider than
                    // elsewhere.
                    if (ci.Item3 == "active")
                    {
                        using (SqlCommand command = newSqlCommand("SELECT InteractiveHttpApp FROM DispatchInfo WHERE ContractId=@id"))
                        {
                            command.Parameters.Add("id", SqlDbType.NVarChar, 200).Value = ci.Item1 + "_" + ci.Item2;
                            using (SqlDataReader reader = command.ExecuteReader())
                            {
                                while (reader.Read())
                                {
                                    string app = reader.GetString(0);

                                    // The ITPi and OnLine names registered by AddITPInstance are
                                    // shown as their ComposerUI variants, compared
                                    // case-insensitively. Any other value is printed as stored.
                                    if (app.Equals("ITPi", StringComparison.InvariantCultureIgnoreCase))
                                        Console.WriteLine("- Application : ComposerUI HTML5");
                                    else if (app.Equals("OnLine", StringComparison.InvariantCultureIgnoreCase))
                                        Console.WriteLine("- Application : ComposerUI J2EE");
                                    else
                                        Console.WriteLine("- Application : {0}", app);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Change parameters of an existing instance.
        /// </summary>
        /// <param name="host">The host name of the instance to change.</param>
        /// <param name="instanceNum">The instance number of the instance to change.</param>
        /// <param name="site">The new base URL for the ComposerUI app.</param>
        /// <param name="page">The new start page for starting the ITPi (ModelBegin.jsp, etc.).</param>
        /// <param name="force">Whether to change an active instance.</param>
        public void ChangeCoreInstance(String host, int instanceNum, String site, String page, bool? force = null)
        {
            // The instance must exist before any change. COUNT(*) returns an int from SQL Server,
            // which makes the direct cast valid.
            string instance = CMInstance.instanceName(host, instanceNum);
            using (SqlCommand command = newSqlCommand("SELECT COUNT(*) FROM ItpInstance WHERE ItpInstanceId = @id"))
            {
                command.Parameters.Add("id", SqlDbType.NVarChar, 50).Value = instance;
                if ((int)command.ExecuteScalar() == 0)
                {
                    throw new ArgumentException(string.Format("Instance {1} on Host {0} is not registered at this Contract Manager.", host, instanceNum));
                }
            }
            // force is tri-state. true skips the active-contract check, null fails with a plain
            // message, and false fails with a hint to use /force.
            if (force != true)
            {
                using (SqlCommand command = newSqlCommand("SELECT COUNT(*) FROM ContractInstance WHERE ItpInstanceId = @id AND Status = 'active'"))
                {
                    command.Parameters.Add("id", SqlDbType.NVarChar, 50).Value = instance;
                    if ((int)command.ExecuteScalar() > 0)
                    {
                        if (force == null)
                        {
                            throw new ArgumentException(string.Format("Instance {1} on Host {0} is currently in use by a Contract.", host, instanceNum));
                        }
                        else
                        {
                            throw new ArgumentException(string.Format("Instance {1} on Host {0} is currently in use by a Contract. Use /force to perform changes on an active Instance.", host, instanceNum));
                        }
                    }
                }
            }
            // Both checks run before the transaction opens. The transaction covers only the HTTP
            // update and the DispatchInfo sync.
            BeginTransaction("ChangeInstance");
            try
            {
                Console.WriteLine("Updating Instance {1} on Host {0}.", host, instanceNum);
                using (SqlCommand command = newSqlCommand(null))
                {
                    // Only the OnLine app row is changed. The SET clause includes just the values
                    // that were given, with both, site only, or page only.
                    if (site != null && page != null)
                    {
                        command.CommandText = "UPDATE HttpAppInstance SET Site = @site, StartPage = @page WHERE ItpInstanceId = @id AND HttpAppName = 'OnLine'";
                    }
                    else if (site != null)
                    {
                        command.CommandText = "UPDATE HttpAppInstance SET Site = @site WHERE ItpInstanceId = @id AND HttpAppName = 'OnLine'";
                    }
                    else
                    {
                        command.CommandText = "UPDATE HttpAppInstance SET StartPage = @page WHERE ItpInstanceId = @id AND HttpAppName = 'OnLine'";
                    }
                    // The new site goes through onLineAppName with the instance number, the same
                    // way AddITPInstance builds the default OnLine site.
                    if (site != null) command.Parameters.Add("site", SqlDbType.NVarChar, 50).Value = onLineAppName(instanceNum, site);
                    if (page != null) command.Parameters.Add("page", SqlDbType.NVarChar, 50).Value = page;
                    command.Parameters.Add("id", SqlDbType.NVarChar, 50).Value = instance;
                    // Zero updated rows, for example when no OnLine row exists for the instance,
                    // throws, and the catch rolls back.
                    if (command.ExecuteNonQuery() == 0)
                    {
                        throw new ArgumentException(string.Format("Failed to update Instance {1} on host {0}.", host, instanceNum));
                    }
                    // DispatchInfo is re-synced in the same transaction, so the HTTP change and
                    // the dispatch data commit or roll back together.
                    SyncDispatchInfoWithHttpApps(instance);
                    Commit();
                }
            }
            catch
            {
                Rollback();
                throw;
            }
        }

        /// <summary>
        /// Syncs the HttpApps with the dispatchInfo belonging to the provided instance.
        /// </summary>
        /// <param name="instance">The instance to sync</param>
        private void SyncDispatchInfoWithHttpApps(String instance)
        {
            // A null instance is rejected with an ArgumentException rather than being passed on to
            // the queries.
            if (instance == null)
            {
                throw new ArgumentException(String.Format("Could not synchronize the HttpAapps to DispatchInfo: instance was not provided"));
            }
            else
            {
                // Only an active contract is synced. With none, the method returns without
                // changes.
                string contractId = getContractIdForInstance(instance);
                if (contractId != null)
                {
                    // The contract ID is split on '_' and its first two pieces are passed as
                    // partner and customer, alongside the legacy-OnLine flag computed for that
                    // contract.
                    bool legacyOnlineIsUsed = contractUsesLegacyOnline(contractId);
                    var splittedContractId = contractId.Split('_');
                    UpdateDispatchInfo(contractId, false, instance, splittedContractId[0], splittedContractId[1], legacyOnlineIsUsed);
                }
            }
        }

        /// <summary>
        /// Gets the contract Id for a provided instance.
        /// </summary>
        /// <param name="instance">The instance to get the active contract Id for</param>
        /// <returns>Returns the contract Id for the instance or null if there is no contract bound to this instance.</returns>
        private string getContractIdForInstance(string instance)
        {
            // Only contracts with status 'active' are considered, and the ID is built as
            // PartnerId_CustomerId, the same format used for DispatchInfo.ContractId.
            using (SqlCommand command = newSqlCommand("SELECT PartnerID, CustomerId FROM ContractInstance WHERE ItpInstanceId=@Instance AND status='active'"))
            {
                command.Parameters.Add("Instance", SqlDbType.NVarChar, 50).Value = instance;
                using (SqlDataReader reader = command.ExecuteReader())
                {
                    // The first active row read is returned at once and the using blocks still
                    // dispose the reader and command. Further active rows are ignored.
                    while (reader.Read())
                    {
                        return reader.GetString(0) + "_" + reader.GetString(1);
                    }
                }
            }
            // null means no active contract is bound to the instance.
            return null;
        }
    }
}
