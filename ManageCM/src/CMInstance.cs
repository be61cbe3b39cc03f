/*
 * Imports a Contract Manager export XML file into a SQL Server database and registers or removes
 * core instances, all over one connection that the constructor opens. ImportDatabase checks the
 * root element and version and opens a transaction. It then walks the export's sections in a fixed
 * order, passing each element to an Import method that parses it with the Attr/OptAttr helpers and
 * wraps any failure with the record's identity. BeginTransaction, Commit and Rollback share one
 * SqlTransaction with a nesting counter, so RegisterCoreInstance joins an import's transaction.
 * New interfaces are also appended to an exposed services file whose earlier bytes are kept for
 * restoring.
 */
using System;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.XPath;
using System.Xml.Linq;
using System.Configuration;
using System.Security;
using System.Security.Authentication;
using System.Linq;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Data;

namespace ManageCM
{
    internal partial class CMInstance : IDisposable
    {

        /// <summary>
        /// XML namespace used to qualify every element lookup; attributes are read by plain name
        /// without it.
        /// </summary>
        private XNamespace ns = "urn:KCCMContractManagerExport5";

        private const string exportURN = "urn:KCCMContractManagerExport5";
        private const string exportVersion = "5.0";

        private string myDatabase;
        private string myPrefix;
        private string myUser;
        private string myPassword;
        private bool disposed = false;
        private SqlConnection myConnection;
        private SqlTransaction myTransaction = null;
        /// <summary>
        /// Depth of nested BeginTransaction calls; only a Commit at level 1 actually commits
        /// myTransaction.
        /// </summary>
        private int myTransactionLevel = 0;
        // Contents of the exposed services configuration before the current import changed it.
        private byte[] myExposedServicesOriginal = null;

        /// <summary>
        /// Index 0 holds the major and index 1 the minor database version, filled by the
        /// constructor; either stays 0 when its Configuration row is absent.
        /// </summary>
        private int[] myDatabaseVersion = new int[2];

        /// <summary>
        /// Availability flag per pair of strings, compared through CMEqualityComparer;
        /// RegisterCoreInstance logs each entry as a contract type name and version and needs at
        /// least one true value.
        /// </summary>
        private Dictionary<Tuple<string, string>, bool> myContractTypes = new Dictionary<Tuple<string, string>, bool>(CMEqualityComparer);

        /// <summary>
        /// Builds on OptAttrName, so the value is already trimmed and length-checked; both an
        /// absent attribute and one that is blank after trimming are rejected here.
        /// </summary>
        private string AttrName(XElement el, string name)
        {
            string value = OptAttrName(el, name);
            if (value == null)
                throw new Exception(string.Format("The required {0} attribute is missing.", name));
            if (value.Length == 0)
                throw new Exception(string.Format("The required {0} attribute has an empty value.", name));
            return value;
        }

        /// <summary>
        /// All parsing happens in OptAttrInt; this only turns an absent attribute into an error.
        /// </summary>
        private int AttrInt(XElement el, string name)
        {
            int? value = OptAttrInt(el, name);
            if (!value.HasValue)
                throw new Exception(string.Format("The required {0} attribute is missing.", name));
            return value.Value;
        }

        /// <summary>
        /// Returns null for an absent attribute, otherwise the trimmed value, which may be empty; a
        /// trimmed value longer than Extensions.MAX_NAME_LENGTH throws.
        /// </summary>
        private string OptAttrName(XElement el, string name)
        {
            XAttribute att = el.Attribute(name);
            if (att == null) return null;
            string value = att.Value.Trim();
            if (value.Length > Extensions.MAX_NAME_LENGTH)
                throw new Exception(string.Format("The {0} attribute has an invalid value ({2}) exceeding {1} characters).", name, Extensions.MAX_NAME_LENGTH, value));
            return value;
        }

        /// <summary>
        /// Same as OptAttrName but bounded by Extensions.MAX_PATH_LENGTH; used for the URL,
        /// hotfolder and manifest path attributes of contracts.
        /// </summary>
        private string OptAttrPath(XElement el, string name)
        {
            XAttribute att = el.Attribute(name);
            if (att == null) return null;
            string value = att.Value.Trim();
            if (value.Length > Extensions.MAX_PATH_LENGTH)
                throw new Exception(string.Format("The {0} attribute has an invalid value ({2}) exceeding {1} characters).", name, Extensions.MAX_PATH_LENGTH, value));
            return value;
        }

        /// <summary>
        /// Reads through OptAttrName, so the text is trimmed and length-checked before
        /// int.TryParse; an empty or non-numeric value such as 12a throws instead of returning
        /// null.
        /// </summary>
        private int? OptAttrInt(XElement el, string name)
        {
            string value = OptAttrName(el, name);
            if (value == null) return null;
            int num;
            if (!int.TryParse(value, out num))
                throw new Exception(string.Format("The required {0} attribute has an invalid value ({1}). This is not an integer value.", name, value));
            return num;
        }

        /// <summary>
        /// Only the exact strings true, false, 1 and 0 pass; the value is not trimmed and the match
        /// is case-sensitive, so True or ' 1' throws.
        /// </summary>
        private bool OptAttrBool(XElement el, string name)
        {
            XAttribute att = el.Attribute(name);
            if (att == null) return false; // missing attribute -> false
            string value = att.Value;
            if (value == "true" || value == "1") return true;
            if (value == "false" || value == "0") return false;
            throw new Exception(string.Format("The {0} attribute has an invalid value ({1}). Boolean values must be 'true', 'false', '1' or '0'.", name, value));
        }

        /// <summary>
        /// During an upgrade, a partner whose name matches an entry of builtInPartners ignoring
        /// case is passed to CreatePartner with update set, whatever the caller asked.
        /// </summary>
        private void ImportPartner(XElement partner, bool update, bool upgrade)
        {
            string create = null;
            try
            {
                create = AttrName(partner, "Partner");
                if (upgrade && builtInPartners.Any(str => str.Equals(create, StringComparison.OrdinalIgnoreCase)))
                    update = true;
                CreatePartner(create, update);
            }
            catch (Exception e)
            {
                // Only the caught message is carried into the new exception, prefixed with the
                // partner name when it had been read.
                if (create == null)
                    throw new Exception(string.Format("Cannot import a Partner record: {0}", e.Message));
                throw new Exception(string.Format("Cannot import the Partner record for '{1}': {0}", e.Message, create));
            }
        }

        /// <summary>
        /// Creates or changes one contract, then applies its ContractType and Instance child
        /// elements; the children are processed for new and existing contracts alike.
        /// </summary>
        private void ImportContract(XElement contract, bool update)
        {
            string partner = null;
            string customer = null;
            try
            {
                partner = AttrName(contract, "Partner");
                customer = AttrName(contract, "Customer");
                if (ContractExists(partner, customer))
                {
                    // Without update, a partner and customer pair that is already present aborts
                    // the record.
                    if (!update)
                        throw new Exception("The contract already exists.");
                    // current API does not allow to change partner/customer so all we can do is to change rest
                    ChangeContract(partner, customer, OptAttrPath(contract, "RedirectURL"), OptAttrPath(contract, "OutputManagementHotfolder"), OptAttrBool(contract, "Export"), OptAttrBool(contract, "Import"), OptAttrPath(contract, "CCMToolboxManifestPath"), true);
                }
                else
                {
                    // Absent optional attributes reach CreateContract as null paths and false
                    // flags; the four trailing arguments are passed as null.
                    CreateContract(partner, customer, OptAttrPath(contract, "RedirectURL"), OptAttrPath(contract, "OutputManagementHotfolder"), OptAttrBool(contract, "Export"), OptAttrBool(contract, "Import"), OptAttrPath(contract, "CCMToolboxManifestPath"), null, null, null, null);
                }
                // Contract Types
                foreach (XElement el in contract.Elements(ns + "ContractType"))
                {
                    string name = AttrName(el, "Name");
                    int ver = AttrInt(el, "Version");
                    // Each ContractType child needs a non-empty Name and an integer Version;
                    // ExtendContract receives the flags false and true.
                    ExtendContract(partner, customer, name, ver, false, true);
                }
                // Instances
                foreach (XElement el in contract.Elements(ns + "Instance"))
                {
                    string host = AttrName(el, "Host");
                    int num = AttrInt(el, "Instance");
                    string status = AttrName(el, "Status");
                    bool legacy = OptAttrBool(el, "OnLine");
                    // OnLine defaults to false when absent and is passed on as legacy together
                    // with the update flag.
                    AssociateCoreInstance(partner, customer, host, num, update, status, legacy);
                }
            }
            catch (Exception e)
            {
                // The message names as much of the record as was parsed before the failure:
                // nothing, the partner only, or partner and customer.
                if (partner == null)
                    throw new Exception(string.Format("Cannot import a Contract record: {0}", e.Message));
                if (customer == null)
                    throw new Exception(string.Format("Cannot import the Contract record for Partner '{1}': {0}", e.Message, partner));
                throw new Exception(string.Format("Cannot import the Contract record for Partner '{1}' and Customer '{2}': {0}", e.Message, partner, customer));
            }
        }

        /// <summary>
        /// An interface whose name UsedByNameInAny finds among the built-in contract type prefixes
        /// is left untouched. Otherwise it is updated (only when update is set) or inserted. Only
        /// an insert appends it to the exposed services file.
        /// </summary>
        private void ImportInterface(XElement intf, bool update)
        {
            string name = null;
            int version = 0;
            try
            {
                // Parse genral attributes
                name = AttrName(intf, "Name");
                version = AttrInt(intf, "Version");
                // Parameters are added before any database check, so a malformed Parameter element
                // fails the record even when the interface would then be left untouched.
                var interfaceObj = new Interface(null, name, version, AttrName(intf, "Type"), OptAttrBool(intf, "Legacy"), OptAttrBool(intf, "RequireSession"), OptAttrBool(intf, "CreateSession"), OptAttrName(intf, "Service"), true);
                // Parse all parameters
                foreach (XElement el in intf.Elements(ns + "Parameter"))
                {
                    // Name, Type, Order and InOut are required; Optional defaults to false and
                    // CoreOrder may be null.
                    interfaceObj.AddParameter(AttrName(el, "Name"), AttrName(el, "Type"), OptAttrBool(el, "Optional"), AttrInt(el, "Order"), OptAttrInt(el, "CoreOrder"), AttrName(el, "InOut"));
                }
                if (!interfaceObj.UsedByNameInAny(myConnection, myTransaction, builtInContractTypePrefixes))
                {
                    if (interfaceObj.Exists(myConnection, myTransaction))
                    {
                        if (!update)
                            throw new Exception("The Interface already exists.");
                        interfaceObj.Update(myConnection, myTransaction);
                    }
                    else
                    {
                        interfaceObj.Insert(myConnection, myTransaction);

                        // Add to exposed services - only new interfaces, not when updating
                        string cfg = ConfigurationManager.AppSettings["ExposedServicesCfg"];
                        // The copy is edited under a .new name and swapped in with File.Replace,
                        // so the live file is replaced whole rather than edited in place.
                        string tempFileName = cfg + ".new";
                        try
                        {
                            // Dots are removed from the name and V plus the version appended: name
                            // Doc.Print with version 3 gives DocPrintV3.
                            string service = string.Format("{0}V{1}", name.Replace(".", string.Empty), version);
                            // The bytes are captured only before the first change of an import, so
                            // a restore after a failure undoes every interface appended during
                            // that import, not just the last.
                            if (myExposedServicesOriginal == null)
                                myExposedServicesOriginal = File.ReadAllBytes(cfg);
                            File.Copy(cfg, tempFileName, true);
                            // Opening with append set to true writes the service as a new last
                            // line of the copy.
                            using (var writer = new StreamWriter(tempFileName, true))
                                writer.WriteLine(service);
                            File.Replace(tempFileName, cfg, null);
                        }
                        catch (Exception e)
                        {
                            throw new Exception("Failed to add interface to the exposed web services configuration", e);
                        }
                        finally // ignore error on cleanup
                        {
                            // After a successful File.Replace the temporary file is gone;
                            // File.Delete does not throw for a missing file, and any other cleanup
                            // error is dropped so it cannot replace the real outcome.
                            try { File.Delete(tempFileName); }
                            catch (Exception) {}
                        }
                    }
                }
            }
            catch (Exception e)
            {
                if (name == null)
                    throw new Exception(string.Format("Cannot import an Interface record: {0}", e.Message));
                // version is still 0 when the failure came before Version was read, which selects
                // the message with the name only.
                if (version == 0)
                    throw new Exception(string.Format("Cannot import the Interface record for Interface '{1}': {0}", e.Message, name));
                throw new Exception(string.Format("Cannot import the Interface record for Interface '{1}' version {2}: {0}", e.Message, name, version));
            }
        }

        /// <summary>
        /// Registers one core instance from its export record and, when registration took place,
        /// applies the exported Site and StartPage.
        /// </summary>
        private void ImportInstance(XElement instance, bool update, bool offline, bool upgrade)
        {
            string host = null;
            int num = 0;
            try
            {
                host = AttrName(instance, "Host");
                num = AttrInt(instance, "Instance");
                if (upgrade) // when Upgrading instances associated with contracts are updated anyway so we may need to re-register the instance
                    update = true;
                // A false result means the instance settings could not be queried; Site and
                // StartPage are then not applied.
                if (RegisterCoreInstance(host, num, update, false, offline))
                {
                    // Remember changes to the instance -- except for the Site & StartPage they are provided mostly by the setup program
                    var site = OptAttrName(instance, "Site");
                    // The export holds the stored site, to which ChangeCoreInstance adds the OnLine prefix again.
                    if (site != null && site.StartsWith(onLineAppName(num, ""))) site = site.Substring(onLineAppName(num, "").Length);
                    var startPage = OptAttrName(instance, "StartPage");
                    // ChangeCoreInstance runs only if either value is present; for instance 7 an
                    // exported site onl_core_07/app/portal arrives as portal, and upgrade is
                    // passed as its last argument.
                    if (site != null || startPage != null)
                        ChangeCoreInstance(host, num, site, startPage, upgrade);
                }
            }
            catch (Exception e)
            {
                // num stays 0 until Instance is parsed, which selects the message with the host
                // only.
                if (host == null)
                    throw new Exception(string.Format("Cannot import an Instance record: {0}", e.Message));
                if (num == 0)
                    throw new Exception(string.Format("Cannot import a Instance record for Host '{1}': {0}", e.Message, host));
                throw new Exception(string.Format("Cannot import the Instance record for Host '{1}' Instance {2}: {0}", e.Message, host, num));
            }
        }

        /// <summary>
        /// Contract types whose name starts with a built-in prefix, compared ignoring case, are
        /// parsed but never written.
        /// </summary>
        private void ImportContractType(XElement type, bool update)
        {
            string name = null;
            int version = 0;
            try
            {
                // Parse genral attributes
                name = AttrName(type, "Name");
                version = AttrInt(type, "Version");
                // API and App are required, so a malformed record fails here before the built-in
                // prefix check.
                var ctype = new ContractType(name, version, AttrInt(type, "API"), "dummy", AttrName(type, "App"));
                // Parse all used interfaces
                foreach (XElement el in type.Elements(ns + "Interface"))
                {
                    ctype.AddInterface(AttrName(el, "Name"), AttrInt(el, "Version"));
                }
                if (!builtInContractTypePrefixes.Any(prefix => ctype.Name.StartsWith(prefix, StringComparison.OrdinalIgnoreCase)))
                {
                    // Same create-or-update rule as interfaces: an existing contract type needs
                    // update, otherwise it is inserted.
                    if (ctype.Exists(myConnection, myTransaction))
                    {
                        if (!update)
                            throw new Exception("The Contract Type already exists.");
                        ctype.Update(myConnection, myTransaction);
                    }
                    else
                    {
                        ctype.Insert(myConnection, myTransaction);
                    }
                }
            }
            catch (Exception e)
            {
                if (name == null)
                    throw new Exception(string.Format("Cannot import a Contract Type: {0}", e.Message));
                if (version == 0)
                    throw new Exception(string.Format("Cannot import the Contract Type record for {1}': {0}", e.Message, name));
                throw new Exception(string.Format("Cannot import the Contract Type record for {1} version {2}: {0}", e.Message, name, version));
            }
        }

        /// <summary>
        /// Each section reader looks up its wrapper element under ns and does nothing when the
        /// section is absent. It imports child elements in document order, so the first failing
        /// record aborts the whole import.
        /// </summary>
        private void ImportPartners(XElement xml, bool update, bool upgrade)
        {
            XElement partners = xml.Element(ns + "Partners");
            if (partners != null)
            {
                foreach (XElement el in partners.Elements(ns + "Partner"))
                {
                    ImportPartner(el, update, upgrade);
                }
            }
        }

        private void ImportContracts(XElement xml, bool update)
        {
            XElement contracts = xml.Element(ns + "Contracts");
            if (contracts != null)
            {
                foreach (XElement el in contracts.Elements(ns + "Contract"))
                {
                    ImportContract(el, update);
                }
            }
        }

        private void ImportContractTypes(XElement xml, bool update)
        {
            XElement types = xml.Element(ns + "ContractTypes");
            if (types != null)
            {
                foreach (XElement el in types.Elements(ns + "ContractType"))
                {
                    ImportContractType(el, update);
                }
            }
        }

        private void ImportInterfaces(XElement xml, bool update)
        {
            XElement intfs = xml.Element(ns + "Interfaces");
            if (intfs != null)
            {
                foreach (XElement el in intfs.Elements(ns + "Interface"))
                {
                    ImportInterface(el, update);
                }
            }
        }

        /// <summary>
        /// offline and upgrade are passed unchanged to each ImportInstance.
        /// </summary>
        private void ImportInstances(XElement xml, bool update, bool offline, bool upgrade)
        {
            XElement intfs = xml.Element(ns + "Instances");
            if (intfs != null)
            {
                foreach (XElement el in intfs.Elements(ns + "Instance"))
                {
                    ImportInstance(el, update, offline, upgrade);
                }
            }
        }

        /// <summary>
        /// The application id is lower-cased before ImportApplication, so ids that differ only in
        /// case name one application; key and salt are passed as read.
        /// </summary>
        private void ImportApplications(XElement xml, bool update)
        {
            XElement apps = xml.Element(ns + "Applications");
            if (apps != null)
            {
                foreach (XElement el in apps.Elements(ns + "Application"))
                {
                    ImportApplication(el.Attribute("id").Value.ToLower(), el.Attribute("key").Value, el.Attribute("salt").Value, update);
                }
            }
        }

        /// <summary>
        /// The attributes present choose the privilege's scope: partner, customer, contract type
        /// version or interface version.
        /// </summary>
        private void ImportPrivileges(XElement xml, bool update)
        {
            XElement privs = xml.Element(ns + "Privileges");
            if (privs != null)
            {
                foreach (XElement el in privs.Elements(ns + "Privilege"))
                {
                    var app = el.Attribute("application").Value.ToLower();
                    var partner = el.Attribute("partner");
                    var customer = el.Attribute("customer");
                    var type = el.Attribute("contracttypename");
                    var version = el.Attribute("contracttypeversion");
                    var intfname = el.Attribute("interfacename");
                    var intfversion = el.Attribute("interfaceversion");
                    // Cases are tried in order. No customer gives a partner privilege; customer
                    // without contracttypename gives a customer privilege; a contract type version
                    // without interfacename gives a contract type privilege. Version,
                    // interfacename and interfaceversion together give an interface privilege. Any
                    // other mix, such as interfacename without interfaceversion, throws. Each is
                    // added with the flags true and false.
                    if (customer == null)
                        AddPrivilegeForApplication(app, new Privilege(partner.Value), true, false);
                    else if (type == null)
                        AddPrivilegeForApplication(app, new Privilege(partner.Value, customer.Value), true, false);
                    else if (intfname == null && version != null)
                        AddPrivilegeForApplication(app, new Privilege(partner.Value, customer.Value, type.Value, version.Value), true, false);
                    else if (version != null && intfname != null && intfversion != null)
                        AddPrivilegeForApplication(app, new Privilege(partner.Value, customer.Value, type.Value, version.Value, intfname.Value, intfversion.Value), true, false);
                    else
                        throw new ArgumentException(string.Format("Invalid privilege for application {0}", app));
                }
            }
        }

        /// <summary>
        /// Imports a whole export file in one transaction; nothing is written until the root is
        /// Export in the expected namespace and carries a Version attribute of exactly 5.0.
        /// </summary>
        public void ImportDatabase(string file, bool update, bool offline, bool upgrade)
        {
            XElement xml;
            try
            {
                // Any load error, including a missing file, surfaces as an XmlException naming the
                // file, with the cause as the inner exception.
                xml = XElement.Load(file);
            }
            catch (Exception e)
            {
                throw new XmlException(string.Format("Error reading interface definition XML '{0}'", file), e);
            }

            // Check whether the XML looks sane
            if (!xml.Name.Equals(ns + "Export"))
                throw new ArgumentException(string.Format("Expected <Export> root element, found <{0}> instead.", xml.Name));
            XAttribute version = xml.Attribute("Version");
            if (version == null)
                throw new ArgumentException("Expected Version attribute not found.");
            // Exact string comparison, so 5 or 5.00 is rejected.
            if (!version.Value.Equals(exportVersion))
                throw new ArgumentException(string.Format("Version {0} of the ManageCM Export file is not supported.", version.Value));

            Console.WriteLine("Importing Contract Manager database from file {0}.", file);
            // Opened before any section so that RegisterCoreInstance's nested BeginTransaction
            // joins it and only the final Commit writes anything.
            BeginTransaction("ImportDatabase");
            try
            {
                // Sections run so that records come after the ones they refer to: contract types
                // list interfaces, contracts list contract types and instances, and privileges
                // name applications, partners, contracts and interfaces.
                ImportInterfaces(xml, update);
                ImportContractTypes(xml, update);
                ImportInstances(xml, update, offline, upgrade);
                ImportPartners(xml, update, upgrade);
                ImportContracts(xml, update);
                ImportApplications(xml, update);
                ImportPrivileges(xml, update);
                Commit();
                // Clearing the saved bytes after commit makes the next import capture the file
                // afresh.
                myExposedServicesOriginal = null;
            }
            catch (Exception)
            {
                try
                {
                    // The transaction could have been aborted already (when generating an error inside the SQL server), in which case .Rollback() will also generate an exception...
                    Rollback();
                }
                catch (Exception e)
                {
                    Console.Error.WriteLine("Failed to roll back database import: {0} ({1})", e.Message, e.GetType());
                }
                // The exposed services file lies outside the database transaction, so it is put
                // back separately from the saved bytes.
                if (myExposedServicesOriginal != null)
                {
                    RestoreExposedServices(myExposedServicesOriginal);
                    myExposedServicesOriginal = null;
                }
                // Rethrows the original import exception with its stack; rollback and restore
                // errors have only been logged.
                throw;
            }
        }

        /// <summary>
        /// Writes the exposed web services configuration back as it was before it was changed.
        /// </summary>
        private static void RestoreExposedServices(byte[] original)
        {
            // Overwrites the configured path with the saved bytes; a failure is only logged, so
            // the import's own error remains the one reported.
            try { File.WriteAllBytes(ConfigurationManager.AppSettings["ExposedServicesCfg"], original); }
            catch (Exception e)
            {
                Console.Error.WriteLine("Failed to restore the exposed web services configuration: {0} ({1})", e.Message, e.GetType());
            }
        }

        // Constructor

        public CMInstance(string database, string prefix, string user, string password)
        {
            // The connection opens at construction, so the object is only usable when the server
            // is reachable; the catalog name comes from dbNamespace().
            myDatabase = database;
            myPrefix = prefix;
            myUser = user;
            myPassword = password;

            SqlConnectionStringBuilder builder = new SqlConnectionStringBuilder();
            builder.DataSource = myDatabase;
            builder.InitialCatalog = dbNamespace();
            builder.UserID = myUser;
            builder.Password = myPassword;
            // Uses SQL Server authentication with the given user and password instead of Windows
            // authentication, and waits up to 30 seconds to connect.
            builder.IntegratedSecurity = false;
            builder.ConnectTimeout = 30;
            myConnection = new SqlConnection(builder.ConnectionString);
            myConnection.Open();

            // Read the database version from the configuration table
            using (SqlCommand cmd = newSqlCommand("SELECT [ConfigKey],[ConfigValue] FROM [Configuration]"))
            {
                using (SqlDataReader reader = cmd.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        // The first character of each version value is dropped before parsing, so
                        // a stored V6 gives 6; a remainder that is not an integer makes int.Parse
                        // throw and the constructor fail.
                        if (reader.GetString(0) == "DBMajorVersion")
                            myDatabaseVersion[0] = int.Parse(reader.GetString(1).Substring(1));
                        else if (reader.GetString(0) == "DBMinorVersion")
                            myDatabaseVersion[1] = int.Parse(reader.GetString(1).Substring(1));
                    }
                }
            }
        }

        /// <summary>
        /// Toolbox support is tied to database version 6.5 or later as judged by
        /// dbVersionIsAtleast.
        /// </summary>
        private bool SupportsToolbox()
        {
            return dbVersionIsAtleast(6, 5);
        }

        public void Dispose()
        {
            //Execute dispose, allowing the CLR to garbage-collect
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Managed cleanup runs only when disposing is true. An open transaction is rolled back
        /// with errors ignored before the connection is disposed, and the disposed flag makes
        /// repeated calls do nothing.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposed)
            {
                //If disposing equals true, dispose of all managed
                //and unmanaged resources
                if (disposing)
                {
                    // Roll-back any uncommitted transactions...
                    if (myTransaction != null)
                    {
                        try { myTransaction.Rollback(); } catch { }
                        myTransaction = null;
                    }

                    //If there is a connection to the SQL server, dispose of it
                    if (myConnection != null)
                    {
                        myConnection.Dispose();
                        myConnection = null;
                    }
                }
                disposed = true;
            }
        }

        // Basic

        protected void BeginTransaction(string tag)
        {
            // Only the outermost call starts a SqlTransaction; nested calls just deepen the level,
            // so callers can bracket work without knowing whether a transaction is already open.
            if (myTransaction == null)
            {
                myTransaction = myConnection.BeginTransaction(tag);
                myTransactionLevel = 1;
            }
            else
                ++myTransactionLevel;
        }

        protected void Commit()
        {
            // Level 1 commits; deeper levels unwind one step; level 0 does nothing. Example:
            // import begins (1), RegisterCoreInstance begins (2), its Commit drops to 1, and the
            // import's Commit then commits.
            if (myTransactionLevel == 1)
            {
                myTransaction.Commit();
                myTransaction = null;
                myTransactionLevel = 0;
            }
            else if (myTransactionLevel > 1)
                --myTransactionLevel;
        }

        protected void Rollback()
        {
            // A rollback at any depth discards the whole transaction and resets the level to 0, so
            // an inner failure also undoes the outer caller's work and the outer Rollback then
            // finds no transaction.
            if (myTransaction != null)
            {
                try
                {
                    myTransaction.Rollback();
                }
                catch (Exception e)
                {
                    Console.Error.WriteLine("Rollback failed: {0} ({1})", e.Message, e.GetType());
                }
            }
            myTransaction = null;
            myTransactionLevel = 0;
        }

        /// <summary>
        /// Each command is bound to the transaction open when it is created, or to none when
        /// myTransaction is null.
        /// </summary>
        protected SqlCommand newSqlCommand(string cmd)
        {
            return new SqlCommand(cmd, myConnection, myTransaction);
        }

        private string dbNamespace()
        {
            // Catalog of the Contract Manager itself: the prefix, then _CM_, then the version
            // member.
            return myPrefix+"_CM_"+version;
        }

        private string dbNamespace(int instance)
        {
            // Per-instance catalog: prefix ABC and instance 7 give ABC_07_ followed by version.
            return myPrefix+"_"+Convert.ToString(instance).PadLeft(2, '0') + "_" + version;
        }

        private static string instanceName(string host, int instance)
        {
            // Upper-cases the host and pads the number to two digits: host web1 with instance 7
            // gives WEB1_core_07.
            return host.ToUpperInvariant() + "_core_" + Convert.ToString(instance).PadLeft(2, '0');
        }

        private bool splitInstanceName(string id, out string host, out string instance)
        {
            // Reverses instanceName: WEB1_core_07 splits into WEB1 and 07, where 6 is the length
            // of _core_; only the first occurrence counts and the instance part stays a string.
            int p = id.IndexOf("_core_");
            if (p != -1)
            {
                host = id.Substring(0, p);
                instance = id.Substring(p + 6);
                return true;
            }
            else
            {
                host = instance = null;
                return false;
            }
        }

        private string onLineAppName(int instance, string app)
        {
            // Instance 7 with app portal gives onl_core_07/app/portal; with an empty app this is
            // the prefix ImportInstance strips from exported sites.
            return "onl_core_" + Convert.ToString(instance).PadLeft(2, '0') + "/app/" + app;
        }

        private bool ContractExists(string partner, string customer)
        {
            // COUNT(*) returns an int, which the cast relies on; partner and customer are sent as
            // NVarChar(50) parameters.
            using (SqlCommand cmd = newSqlCommand("SELECT COUNT(*) FROM Contract WHERE PartnerId=@part AND CustomerId=@cust"))
            {
                cmd.Parameters.Add("part", SqlDbType.NVarChar, 50).Value = partner;
                cmd.Parameters.Add("cust", SqlDbType.NVarChar, 50).Value = customer;
                return (int)cmd.ExecuteScalar() > 0;
            }
        }

        private bool ContractTypeExists(string name, int version)
        {
            using (SqlCommand cmd = newSqlCommand("SELECT COUNT(*) FROM ContractType WHERE ContractTypeName=@type AND ContractTypeVersion=@ver"))
            {
                cmd.Parameters.Add("type", SqlDbType.NVarChar, 50).Value = name;
                // Versions are matched as text with a V prefix: version 3 is looked up as V3.
                cmd.Parameters.Add("ver", SqlDbType.NVarChar, 10).Value = "V" + Convert.ToString(version);
                return (int)cmd.ExecuteScalar() > 0;
            }
        }

        // Add a new instance to the Contract Manager by reading values from the System
        public void RegisterCoreInstance(string host, string instance, bool update, bool force)
        {
            // Accepts one number or an inclusive range: 3 registers instance 3, and 3-5 registers
            // 3, 4 and 5. A range whose first value exceeds its last registers nothing, and input
            // with two or more dashes matches no branch. Non-numeric parts make int.Parse throw.
            string[] values = instance.Split('-');
            if (values.Length == 1)
            {
                // read values from CCM Core
                RegisterCoreInstance(host, int.Parse(values[0]), update, force, false);
            }
            else if (values.Length == 2)
            {
                int first = int.Parse(values[0]);
                int last = int.Parse(values[1]);
                for (int n = first; n <= last; ++n)
                {
                    // Outside an enclosing transaction each instance commits on its own, so
                    // instances earlier in a range stay registered if a later one throws.
                    RegisterCoreInstance(host, n, update, force, false);
                }
            }
        }

        // Add a new instance to the Contract Manager by reading values from the System returns whether the instance was actually added (it's skipped when it exists and is up-to-date and update!=false)
        private bool RegisterCoreInstance(string host, int instance, bool update, bool force, bool offline)
        {
            // Instance number must fit into two digits.
            if (instance < 1 || instance > 99)
                throw new ArgumentException(string.Format("Invalid /instance={0} number. Expected a value between 1 and 99.", instance));

            // Settings are read with the offline flag passed to Query; a false result skips the
            // instance without error.
            CCMCoreInstance instanceSettings = new CCMCoreInstance(host, instance);

            // Recover CCM Core settings from its database or configuration files.
            if (!instanceSettings.Query(offline)) return false;
            
            // Check status of contract types. At least one of them must be online.

            IdentifyContractTypes(instanceSettings);

            // The flags are OR-ed over every entry, so one available contract type is enough.
            bool typeavail = false;
            foreach (var kv in myContractTypes)
            {
                typeavail |= kv.Value;
                Console.WriteLine("Contract Type {0} ({1}) is {2}available", kv.Key.Item1, kv.Key.Item2, kv.Value ? "" : "not ");
            }
            Console.WriteLine();
            if (!typeavail)
                throw new ArgumentException(string.Format("CCM Core on host {0} does not expose any Contract Types.", host));

            // Add the instance to the Contract Manager database.

            string dbName = dbNamespace(instance);
            // Joins the enclosing transaction when one is open, as during ImportDatabase.
            BeginTransaction("RegisterInstance");
            try
            {
                // MustUpdateITPInstance decides from the instance name and the update and force
                // flags whether AddITPInstance overwrites; the validation id comes from the
                // queried settings and the catalog name from dbNamespace.
                bool forceUpdate = MustUpdateITPInstance(instanceName(host, instance), update, force);
                AddITPInstance(host, instanceName(host, instance), instance, instanceSettings.validationId, dbName, forceUpdate);
                
                Commit();
            }
            catch
            {
                // Rollback discards the whole transaction, including an enclosing import's work,
                // before the error is rethrown.
                Rollback();
                throw;
            }

            return true;
        }

        // Remove an instance from the Contract Manager
        public void RemoveCoreInstance(string host, string instance, bool force)
        {
            // Same parsing of a single number or an inclusive range as RegisterCoreInstance, with
            // force passed to each removal.
            string[] values = instance.Split('-');
            if (values.Length == 1)
            {
                RemoveCoreInstance(host, int.Parse(values[0]), force);
            }
            else if (values.Length == 2)
            {
                int first = int.Parse(values[0]);
                int last = int.Parse(values[1]);
                for (int n = first; n <= last; ++n)
                {
                    RemoveCoreInstance(host, n, force);
                }
            }
        }
    }
}
