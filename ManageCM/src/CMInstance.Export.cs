/*
 * Writes chosen parts of the contract manager database out as one UTF-8 XML document.
 * ExportDatabase turns its start flags into a set of sections and writes them in a fixed order:
 * partners, contracts, contract types, interfaces, instances, then API applications and
 * privileges. Each section's export step both writes elements and adds the keys it references to
 * sorted sets that the next section reads, so contracts feed types and instances, and types feed
 * interfaces. When an export starts at a given level, a Select method fills that level's set from
 * name, partner, customer, version or host filters. Columns and tables that only exist in newer
 * databases are guarded by dbVersionIsAtleast.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;
using System.Xml;

namespace ManageCM
{
    partial class CMInstance : IDisposable
    {
        /// <summary>
        /// Split on ';' with empty entries dropped, so "a;;b;" gives two prefixes. ExportContract
        /// does not queue a linked contract type whose name starts with any of these, ignoring
        /// case. The app setting must be present, since Split is called directly on its value
        /// during static initialisation.
        /// </summary>
        public static readonly string[] builtInContractTypePrefixes = ConfigurationManager.AppSettings["PredefinedContractTypePrefixes"].Split(new char[]{';'},StringSplitOptions.RemoveEmptyEntries);
        /// <summary>
        /// Parsed the same way as the contract type prefixes: semicolon-separated, with empty
        /// entries removed.
        /// </summary>
        private static readonly string[] builtInPartners = ConfigurationManager.AppSettings["PredefinedPartners"].Split(new char[]{';'},StringSplitOptions.RemoveEmptyEntries);
        public static string version = ConfigurationManager.AppSettings["DatabaseVersionSuffix"];
        private static RNGCryptoServiceProvider crypto = new RNGCryptoServiceProvider();
        /// <summary>
        /// Orders and de-duplicates the (name, version) and (partner, customer) tuple sets built in
        /// ExportDatabase, which also fixes the order in which those items are written.
        /// </summary>
        private static CMObjectComparer CMComparer = new CMObjectComparer();
        private static CMObjectEqualityComparer CMEqualityComparer = new CMObjectEqualityComparer();

        /// <summary>
        /// Returns true when one or more ContractContractType rows match all four keys. The version
        /// is compared exactly as stored, so callers must pass the stored form rather than the XML
        /// form, which has its first character removed.
        /// </summary>
        private bool ContracttypeExistsWithinContract(string partner,string customer,string contracttypename,string contracttypeversion)
        {
            using (SqlCommand cmd = this.newSqlCommand("SELECT COUNT(*) FROM ContractContractType WHERE PartnerId = @PartnerId AND CustomerId = @CustomerId AND ContractTypeName = @ContractTypeName AND ContractTypeVersion = @ContractTypeVersion"))
            {
                cmd.Parameters.Add("PartnerId",SqlDbType.NVarChar,50).Value = partner;
                cmd.Parameters.Add("CustomerId",SqlDbType.NVarChar,50).Value = customer;
                cmd.Parameters.Add("ContractTypeName",SqlDbType.NVarChar,50).Value = contracttypename;
                cmd.Parameters.Add("ContractTypeVersion",SqlDbType.NVarChar,50).Value = contracttypeversion;
                // COUNT(*) comes back from SQL Server as an int, so the unboxing cast matches. A
                // missing row gives 0, not null.
                if ((int)cmd.ExecuteScalar() == 0)
                {
                    return false;
                }
                return true;
            }
        }
        /// <summary>
        /// Same pattern as the contract check: true when at least one ContractTypeInterface row
        /// links this contract type version to this interface version, with versions in their
        /// stored form.
        /// </summary>
        private bool InterfaceExistsForContractType(string contracttypename,string contracttypeversion,string interfacename,string interfaceversion)
        {
            using (SqlCommand cmd = this.newSqlCommand("SELECT COUNT(*) FROM ContractTypeInterface WHERE ContractTypeName = @ContractTypeName AND ContractTypeVersion = @ContractTypeVersion AND InterfaceName = @InterfaceName AND InterfaceVersion = @InterfaceVersion"))
            {
                cmd.Parameters.Add("ContractTypeName",SqlDbType.NVarChar,50).Value = contracttypename;
                cmd.Parameters.Add("ContractTypeVersion",SqlDbType.NVarChar,50).Value = contracttypeversion;
                cmd.Parameters.Add("InterfaceName",SqlDbType.NVarChar,50).Value = interfacename;
                cmd.Parameters.Add("InterfaceVersion",SqlDbType.NVarChar,50).Value = interfaceversion;
                if ((int)cmd.ExecuteScalar() == 0)
                {
                    return false;
                }
                return true;
            }
        }

        #region Native SQL export.
        /// <summary>
        /// Writes one Partner element per PartnerId row and records each name in the shared set,
        /// which ExportDatabase later walks to select contracts.
        /// </summary>
        private void ExportPartners(XmlWriter xml,SortedSet<string> partners)
        {
            using (SqlCommand cmd = this.newSqlCommand("SELECT PartnerId FROM Partner"))
            using (SqlDataReader dr = cmd.ExecuteReader())
            {
                while (dr.Read())
                {
                    var partner = dr.GetString(0);
                    // The set compares ignoring case, so a PartnerId that differs only in case
                    // from one already added is neither written nor added again.
                    if (partners.Add(partner))
                    {
                        xml.WriteStartElement("Partner");
                        xml.WriteAttributeString("Partner",partner);
                        xml.WriteEndElement();
                    }
                }
            }
        }
        /// <summary>
        /// Walks the contract keys in comparer order. The types and instances sets are shared
        /// across all contracts, so a contract type used by several contracts is queued only once.
        /// </summary>
        private void ExportContracts(XmlWriter xml,SortedSet<Tuple<string,string>> contracts,SortedSet<Tuple<string,string>> types,bool state,SortedSet<string> instances)
        {
            foreach (var key in contracts)
            {
                this.ExportContract(xml,key.Item1,key.Item2,types,state,instances);
            }
        }
        /// <summary>
        /// The Contract element is opened before the query, so every attribute read below lands on
        /// it. If no Contract row matches, an empty Contract element is still written. Child
        /// ContractType elements follow, then Instance elements when state is set, and the element
        /// is closed at the end.
        /// </summary>
        private void ExportContract(XmlWriter xml,string partner,string customer,SortedSet<Tuple<string,string>> types,bool state,SortedSet<string> instances)
        {
            xml.WriteStartElement("Contract");
            // Optional columns are appended only when the database has them:
            // OutputManagementHotfolder from version 6.4 and the toolbox path when SupportsToolbox
            // is true. The reads further down repeat the same checks, so these columns are only
            // read when they were selected.
            using (SqlCommand cmd = this.newSqlCommand("SELECT PartnerId,CustomerId,SharedResource,CanExport,CanImport,ItpOnLineRedirectUrl"+(this.dbVersionIsAtleast(6,4)?",OutputManagementHotfolder":"")+(this.SupportsToolbox()?",CCMToolboxManifestPath":"")+" FROM Contract WHERE PartnerId=@part AND CustomerId=@cust"))
            {
                cmd.Parameters.Add("part",SqlDbType.NVarChar,50).Value = partner;
                cmd.Parameters.Add("cust",SqlDbType.NVarChar,50).Value = customer;
                using (SqlDataReader dr = cmd.ExecuteReader())
                {
                    while (dr.Read())
                    {
                        xml.WriteAttributeString("Partner",dr.GetString(0));
                        xml.WriteAttributeString("Customer",dr.GetString(1));
                        // Nullable text columns become attributes only when they hold a value. A
                        // missing attribute therefore means NULL in the database.
                        if (!dr.IsDBNull(2))
                        {
                            xml.WriteAttributeString("Resource",dr.GetString(2));
                        }
                        // Flags are written only when non-null and true, so a NULL flag and a
                        // false flag look the same in the XML: the attribute is simply absent.
                        if (!dr.IsDBNull(3) && dr.GetBoolean(3))
                        {
                            xml.WriteAttributeString("Export","true");
                        }
                        if (!dr.IsDBNull(4) && dr.GetBoolean(4))
                        {
                            xml.WriteAttributeString("Import","true");
                        }
                        if (!dr.IsDBNull(5))
                        {
                            xml.WriteAttributeString("RedirectURL",dr.GetString(5));
                        }
                        if (this.dbVersionIsAtleast(6,4) && !dr.IsDBNull(6))
                        {
                            xml.WriteAttributeString("OutputManagementHotfolder",dr.GetString(6));
                        }
                        if (this.SupportsToolbox() && !dr.IsDBNull(7))
                        {
                            xml.WriteAttributeString("CCMToolboxManifestPath",dr.GetString(7));
                        }
                    }
                }
            }
            // Lists the contract types linked to this contract. Each one is written as a child
            // element, and non-built-in types are also queued for the ContractTypes section.
            using (SqlCommand cmd = this.newSqlCommand("SELECT ContractTypeName,ContractTypeVersion FROM ContractContractType WHERE PartnerId=@part AND CustomerId=@cust"))
            {
                cmd.Parameters.Add("part",SqlDbType.NVarChar,50).Value = partner;
                cmd.Parameters.Add("cust",SqlDbType.NVarChar,50).Value = customer;
                using (SqlDataReader dr = cmd.ExecuteReader())
                {
                    while (dr.Read())
                    {
                        xml.WriteStartElement("ContractType");
                        var typename = dr.GetString(0);
                        xml.WriteAttributeString("Name",typename);
                        // Substring(1) drops the first character of the stored version. For
                        // example "V3" is written as "3", matching the 'V' that
                        // SelectContractTypes prepends to numeric versions. The stored value must
                        // be at least one character long.
                        xml.WriteAttributeString("Version",dr.GetString(1).Substring(1));
                        xml.WriteEndElement();
                        // Types whose names start with a configured built-in prefix, compared
                        // case-insensitively, appear under the contract but are not exported as
                        // full ContractType definitions.
                        if (!builtInContractTypePrefixes.Any(prefix => typename.StartsWith(prefix,StringComparison.OrdinalIgnoreCase)))
                        {
                            // The stored version, with its leading character kept, is queued
                            // because ExportContractType uses it as a query key against
                            // ContractType.
                            types.Add(new Tuple<string,string>(dr.GetString(0),dr.GetString(1)));
                        }
                    }
                }
            }
            // Only with state set are runtime instances written under the contract and collected
            // for the Instances section.
            if (state)
            {
                string onlineSite = null;
                using (SqlCommand cmd = this.newSqlCommand("SELECT InteractiveSite FROM DispatchInfo WHERE ContractId=@id"))
                {
                    // The dispatch key is the partner and customer joined by an underscore, for
                    // example partner "P1" and customer "C1" give "P1_C1". ExecuteScalar returns
                    // null when no row exists, which leaves onlineSite null so no instance gets
                    // the OnLine flag.
                    cmd.Parameters.Add("id",SqlDbType.NVarChar,200).Value = partner+"_"+customer;
                    object site = cmd.ExecuteScalar();
                    if (site != null)
                    {
                        onlineSite = (string)site;
                    }
                }
                // Selects the contract's instances that are not 'invalidated' and that have an
                // HttpAppInstance row for the 'OnLine' app, together with that app's site and
                // start page.
                using (SqlCommand cmd = this.newSqlCommand(@"
SELECT i.ItpInstanceId,i.Status,h.Site,h.StartPage,d.DatabaseName
FROM ContractInstance AS i
LEFT OUTER JOIN HttpAppInstance AS h
ON i.ItpInstanceId = h.ItpInstanceId 
LEFT OUTER JOIN ItpInstance AS d
ON i.ItpInstanceId = d.ItpInstanceId
WHERE i.PartnerId=@part AND i.CustomerId=@cust AND i.Status <> 'invalidated' AND h.HttpAppName = 'OnLine'"))
                {
                    cmd.Parameters.Add("part",SqlDbType.NVarChar,50).Value = partner;
                    cmd.Parameters.Add("cust",SqlDbType.NVarChar,50).Value = customer;
                    using (SqlDataReader dr = cmd.ExecuteReader())
                    {
                        while (dr.Read())
                        {
                            string host,instance;
                            // Rows whose ID splitInstanceName cannot split are skipped completely.
                            // They are neither written nor added to the instances set.
                            if (this.splitInstanceName(dr.GetString(0),out host,out instance))
                            {
                                xml.WriteStartElement("Instance");
                                xml.WriteAttributeString("Host",host);
                                // Leading zeros are removed from the instance part, so "007"
                                // becomes "7", while "000" becomes an empty string.
                                xml.WriteAttributeString("Instance",instance.TrimStart(new[]{'0'}));
                                xml.WriteAttributeString("Status",dr.GetString(1));
                                if (!dr.IsDBNull(2))
                                {
                                    xml.WriteAttributeString("Site",dr.GetString(2));
                                    // OnLine is set only when the status is exactly "active" (a
                                    // case-sensitive match) and the instance site equals the
                                    // contract's DispatchInfo InteractiveSite, ignoring case.
                                    if (dr.GetString(1) == "active" && onlineSite != null && onlineSite.Equals(dr.GetString(2),StringComparison.InvariantCultureIgnoreCase))
                                    {
                                        xml.WriteAttributeString("OnLine","true");
                                    }
                                }
                                if (!dr.IsDBNull(3))
                                {
                                    xml.WriteAttributeString("StartPage",dr.GetString(3));
                                }
                                xml.WriteEndElement();
                                // The full, unsplit instance ID is kept so that ExportInstance can
                                // look it up again in the Instances section.
                                instances.Add(dr.GetString(0));
                            }
                        }
                    }
                }
            }
            xml.WriteEndElement();
        }
        /// <summary>
        /// Writes one ContractType definition per queued key in comparer order. Interfaces they
        /// reference are collected into the shared set for the Interfaces section.
        /// </summary>
        private void ExportContractTypes(XmlWriter xml,SortedSet<Tuple<string,string>> types,SortedSet<Tuple<string,string>> interfaces)
        {
            foreach (var key in types)
            {
                this.ExportContractType(xml,key.Item1,key.Item2,interfaces);
            }
        }
        /// <summary>
        /// The version argument is in stored form, with its leading character. The element is
        /// opened first so the attributes from the ContractType row attach to it, and Interface
        /// children follow. With no matching row, an attribute-less ContractType element is
        /// written.
        /// </summary>
        private void ExportContractType(XmlWriter xml,string name,string version,SortedSet<Tuple<string,string>> interfaces)
        {
            xml.WriteStartElement("ContractType");
            using (SqlCommand cmd = this.newSqlCommand(@"
SELECT ContractTypeName,ContractTypeVersion,ContractManagerAPIVersion,InteractiveHttpApp
FROM ContractType
WHERE ContractTypeName=@name AND ContractTypeVersion=@ver"))
            {
                cmd.Parameters.Add("name",SqlDbType.NVarChar,50).Value = name;
                cmd.Parameters.Add("ver",SqlDbType.NVarChar,10).Value = version;
                using (SqlDataReader dr = cmd.ExecuteReader())
                {
                    while (dr.Read())
                    {
                        xml.WriteAttributeString("Name",dr.GetString(0));
                        xml.WriteAttributeString("Version",dr.GetString(1).Substring(1));
                        // The API version is stored with a leading character too, and is written
                        // without it, just like the type version.
                        xml.WriteAttributeString("API",dr.GetString(2).Substring(1));
                        if (!dr.IsDBNull(3))
                        {
                            xml.WriteAttributeString("App",dr.GetString(3));
                        }
                    }
                }
            }
            // Lists the interfaces implemented by this contract type version. Each is written as a
            // reference and queued with its stored version for ExportInterface.
            using (SqlCommand cmd = this.newSqlCommand("SELECT InterfaceName,InterfaceVersion FROM ContractTypeInterface WHERE ContractTypeName=@name AND ContractTypeVersion=@ver"))
            {
                cmd.Parameters.Add("name",SqlDbType.NVarChar,50).Value = name;
                cmd.Parameters.Add("ver",SqlDbType.NVarChar,10).Value = version;
                using (SqlDataReader dr = cmd.ExecuteReader())
                {
                    while (dr.Read())
                    {
                        xml.WriteStartElement("Interface");
                        xml.WriteAttributeString("Name",dr.GetString(0));
                        xml.WriteAttributeString("Version",dr.GetString(1).Substring(1));
                        xml.WriteEndElement();
                        interfaces.Add(new Tuple<string,string>(dr.GetString(0),dr.GetString(1)));
                    }
                }
            }
            xml.WriteEndElement();
        }
        private void ExportInterfaces(XmlWriter xml,SortedSet<Tuple<string,string>> interfaces)
        {
            foreach (var key in interfaces)
            {
                this.ExportInterface(xml,key.Item1,key.Item2);
            }
        }
        /// <summary>
        /// Writes one Interface element with its attributes and its Parameter children.
        /// RequiresSessionState, CreatesSessionState and Legacy are read with GetBoolean without a
        /// null check, so they must be non-null, and each becomes an attribute only when true.
        /// </summary>
        private void ExportInterface(XmlWriter xml,string name,string version)
        {
            xml.WriteStartElement("Interface");
            using (SqlCommand cmd = this.newSqlCommand(@"
SELECT InterfaceName,InterfaceVersion,InterfaceType,RequiresSessionState,ItpServerService,CreatesSessionState,Legacy
FROM Interface
WHERE InterfaceName=@name AND InterfaceVersion=@ver"))
            {
                cmd.Parameters.Add("name",SqlDbType.NVarChar,50).Value = name;
                cmd.Parameters.Add("ver",SqlDbType.NVarChar,10).Value = version;
                using (SqlDataReader dr = cmd.ExecuteReader())
                {
                    while (dr.Read())
                    {
                        xml.WriteAttributeString("Name",dr.GetString(0));
                        xml.WriteAttributeString("Version",dr.GetString(1).Substring(1));
                        xml.WriteAttributeString("Type",dr.GetString(2));
                        if (!dr.IsDBNull(4))
                        {
                            xml.WriteAttributeString("Service",dr.GetString(4));
                        }
                        if (dr.GetBoolean(5))
                        {
                            xml.WriteAttributeString("CreateSession","true");
                        }
                        if (dr.GetBoolean(3))
                        {
                            xml.WriteAttributeString("RequireSession","true");
                        }
                        if (dr.GetBoolean(6))
                        {
                            xml.WriteAttributeString("Legacy","true");
                        }
                    }
                }
            }
            // The ORDER BY puts Parameter elements in ascending direction order and, within each
            // direction, by rank. Order carries ParamRank, and CoreOrder carries
            // ItpServerParamRank only when it is set.
            using (SqlCommand cmd = this.newSqlCommand(@"
SELECT ParamName,ParamDirection,ParamRank,ParamType,ItpServerParamRank,Optional
FROM InterfaceParam
WHERE InterfaceName=@name AND InterfaceVersion=@ver
ORDER BY ParamDirection ASC, ParamRank ASC"))
            {
                cmd.Parameters.Add("name",SqlDbType.NVarChar,50).Value = name;
                cmd.Parameters.Add("ver",SqlDbType.NVarChar,10).Value = version;
                using (SqlDataReader dr = cmd.ExecuteReader())
                {
                    while (dr.Read())
                    {
                        xml.WriteStartElement("Parameter");
                        xml.WriteAttributeString("Name",dr.GetString(0));
                        xml.WriteAttributeString("Type",dr.GetString(3));
                        xml.WriteAttributeString("InOut",dr.GetString(1));
                        xml.WriteAttributeString("Order",dr.GetInt32(2).ToString());
                        if (!dr.IsDBNull(4))
                        {
                            xml.WriteAttributeString("CoreOrder",dr.GetInt32(4).ToString());
                        }
                        if (dr.GetBoolean(5))
                        {
                            xml.WriteAttributeString("Optional","true");
                        }
                        xml.WriteEndElement();
                    }
                }
            }
            xml.WriteEndElement();
        }
        /// <summary>
        /// Adds (partner, customer) keys to the set. A non-null customer selects one partner's
        /// contracts whose CustomerId matches it as a LIKE pattern, so % and _ act as wildcards. A
        /// partner alone selects all of that partner's contracts, and neither selects every
        /// contract.
        /// </summary>
        private void SelectContracts(string partner,string customer,SortedSet<Tuple<string,string>> contracts)
        {
            // The command is created without text because the branch below sets both the text and
            // the parameters that text needs.
            using (SqlCommand cmd = this.newSqlCommand(null))
            {
                if (customer != null)
                {
                    cmd.CommandText = "SELECT PartnerId,CustomerId FROM Contract WHERE PartnerId=@part AND CustomerId LIKE @cust";
                    cmd.Parameters.Add("part",SqlDbType.NVarChar,50).Value = partner;
                    cmd.Parameters.Add("cust",SqlDbType.NVarChar,50).Value = customer;
                }
                else if (partner != null)
                {
                    cmd.CommandText = "SELECT PartnerId,CustomerId FROM Contract WHERE PartnerId=@part";
                    cmd.Parameters.Add("part",SqlDbType.NVarChar,50).Value = partner;
                }
                else
                {
                    cmd.CommandText = "SELECT PartnerId,CustomerId FROM Contract";
                }
                using (SqlDataReader dr = cmd.ExecuteReader())
                {
                    while (dr.Read())
                    {
                        contracts.Add(new Tuple<string,string>(dr.GetString(0),dr.GetString(1)));
                    }
                }
            }
        }
        /// <summary>
        /// Adds instance IDs to the set, which may already hold IDs gathered while exporting
        /// contracts. A host narrows the match by ID prefix, for example host "srv1" becomes the
        /// pattern "srv1_core_%". Without a host, every ItpInstance is added.
        /// </summary>
        private void SelectInstances(string host,SortedSet<string> instances)
        {
            using (SqlCommand cmd = this.newSqlCommand(null))
            {
                if (host != null)
                {
                    cmd.CommandText = "SELECT ItpInstanceId FROM ItpInstance WHERE ItpInstanceId LIKE @host";
                    cmd.Parameters.Add("host",SqlDbType.NVarChar,50).Value = host+"_core_%";
                }
                else
                {
                    cmd.CommandText = "SELECT ItpInstanceId FROM ItpInstance";
                }
                using (SqlDataReader dr = cmd.ExecuteReader())
                {
                    while (dr.Read())
                    {
                        instances.Add(dr.GetString(0));
                    }
                }
            }
        }
        /// <summary>
        /// Adds (name, stored version) keys. With a version, the name is a LIKE pattern and the
        /// version must match exactly. With only a name, all versions matching the pattern are
        /// added, and with neither, every contract type is added.
        /// </summary>
        private void SelectContractTypes(string name,int? version,SortedSet<Tuple<string,string>> types)
        {
            using (SqlCommand cmd = this.newSqlCommand(null))
            {
                if (version != null)
                {
                    cmd.CommandText = "SELECT ContractTypeName,ContractTypeVersion FROM ContractType WHERE ContractTypeName LIKE @name AND ContractTypeVersion=@ver";
                    cmd.Parameters.Add("name",SqlDbType.NVarChar,50).Value = name;
                    // char plus string concatenates, so version 2 becomes "V2", the stored form
                    // that ExportContractType strips again when writing.
                    cmd.Parameters.Add("ver",SqlDbType.NVarChar,10).Value = 'V'+version.ToString();
                }
                else if (name != null)
                {
                    cmd.CommandText = "SELECT ContractTypeName,ContractTypeVersion FROM ContractType WHERE ContractTypeName LIKE @name";
                    cmd.Parameters.Add("name",SqlDbType.NVarChar,50).Value = name;
                }
                else
                {
                    cmd.CommandText = "SELECT ContractTypeName,ContractTypeVersion FROM ContractType";
                }
                using (SqlDataReader dr = cmd.ExecuteReader())
                {
                    while (dr.Read())
                    {
                        types.Add(new Tuple<string,string>(dr.GetString(0),dr.GetString(1)));
                    }
                }
            }
        }
        /// <summary>
        /// Same three filter levels as SelectContractTypes, applied to Interface, with numeric
        /// versions again turned into their 'V'-prefixed stored form.
        /// </summary>
        private void SelectInterfaces(string name,int? version,SortedSet<Tuple<string,string>> interfaces)
        {
            using (SqlCommand cmd = this.newSqlCommand(null))
            {
                if (version != null)
                {
                    cmd.CommandText = "SELECT InterfaceName,InterfaceVersion FROM Interface WHERE InterfaceName LIKE @name AND InterfaceVersion=@ver";
                    cmd.Parameters.Add("name",SqlDbType.NVarChar,50).Value = name;
                    cmd.Parameters.Add("ver",SqlDbType.NVarChar,10).Value = 'V'+version.ToString();
                }
                else if (name != null)
                {
                    cmd.CommandText = "SELECT InterfaceName,InterfaceVersion FROM Interface WHERE InterfaceName LIKE @name";
                    cmd.Parameters.Add("name",SqlDbType.NVarChar,50).Value = name;
                }
                else
                {
                    cmd.CommandText = "SELECT InterfaceName,InterfaceVersion FROM Interface";
                }
                using (SqlDataReader dr = cmd.ExecuteReader())
                {
                    while (dr.Read())
                    {
                        interfaces.Add(new Tuple<string,string>(dr.GetString(0),dr.GetString(1)));
                    }
                }
            }
        }

        /// <summary>
        /// Writes the Instances section in case-insensitive ordinal order of the full instance IDs.
        /// </summary>
        private void ExportInstances(XmlWriter xml,SortedSet<string> instances)
        {
            foreach (var instance in instances)
            {
                this.ExportInstance(xml,instance);
            }
        }
        /// <summary>
        /// Instances whose ID cannot be split are left out of the output. The others get Host and
        /// Instance attributes, plus Available, Database, Site and StartPage from their 'OnLine'
        /// app row. With no such row, only Host and Instance are written.
        /// </summary>
        private void ExportInstance(XmlWriter xml,string instance)
        {
            string host,inst;
            if (this.splitInstanceName(instance,out host,out inst))
            {
                xml.WriteStartElement("Instance");
                xml.WriteAttributeString("Host",host);
                xml.WriteAttributeString("Instance",inst.TrimStart(new[]{'0'}));
                using (SqlCommand cmd = this.newSqlCommand(@"
SELECT h.Site,h.StartPage,i.Available,i.DatabaseName FROM ItpInstance AS i
LEFT OUTER JOIN HttpAppInstance AS h
ON i.ItpInstanceId = h.ItpInstanceId
WHERE h.ItpInstanceId=@id AND h.HttpAppName='OnLine'"))
                {
                    cmd.Parameters.Add("id",SqlDbType.NVarChar,50).Value = instance;
                    using (SqlDataReader dr = cmd.ExecuteReader())
                    {
                        while (dr.Read())
                        {
                            // Available is read with GetBoolean without a null check and is
                            // written only when true.
                            if (dr.GetBoolean(2))
                            {
                                xml.WriteAttributeString("Available","true");
                            }
                            if (!dr.IsDBNull(3))
                            {
                                xml.WriteAttributeString("Database",dr.GetString(3));
                            }
                            if (!dr.IsDBNull(0))
                            {
                                xml.WriteAttributeString("Site",dr.GetString(0));
                            }
                            if (!dr.IsDBNull(1))
                            {
                                xml.WriteAttributeString("StartPage",dr.GetString(1));
                            }
                        }
                    }
                }
                xml.WriteEndElement();
            }
        }
        /// <summary>
        /// Fills the set with every API application name. On databases older than 6.3 the set is
        /// left untouched.
        /// </summary>
        void SelectApplications(SortedSet<string> applications)
        {
            // there are no ApiApplications before 6.3
            // so when exporting an older database, don't try to export the ApiApplications table
            if (!dbVersionIsAtleast(6,3))
            {
                return;
            }
            using (SqlCommand cmd = this.newSqlCommand("SELECT application FROM [ApiApplications]"))
            {
                using (SqlDataReader dr = cmd.ExecuteReader())
                {
                    while (dr.Read())
                    {
                        applications.Add(dr.GetString(0));
                    }
                }
            }
        }
        /// <summary>
        /// Writes one Application element per collected name, in case-insensitive ordinal order.
        /// </summary>
        void ExportApplications(XmlWriter xml,SortedSet<string> applications)
        {
            foreach (var application in applications)
            {
                ExportApplication(xml, application);
            }
        }
        /// <summary>
        /// Compares myDatabaseVersion, whose index 0 is the major number and index 1 the minor,
        /// against the given version. For example, database 6.2 against (6,3) has an equal major
        /// and 2 &lt; 3, so false. Database 7.0 against (6,4) returns true on the major alone. The
        /// minor is only read when the majors are equal.
        /// </summary>
        bool dbVersionIsAtleast(int major,int minor)
        {
            if (myDatabaseVersion[0] < major) {
                return false;
            }
            if (myDatabaseVersion[0] > major) {
                return true;
            }
            if (myDatabaseVersion[1] >= minor) {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Writes the application's id, key and salt exactly as stored. Because the name is the
        /// query key, one Application element is written per matching row.
        /// </summary>
        void ExportApplication(XmlWriter xml, string application)
        {
            // there are no ApiApplications before 6.3
            // so when exporting an older database, don't try to export the ApiApplications table
            if (!dbVersionIsAtleast(6, 3))
            {
                return;
            }
            using (SqlCommand cmd = this.newSqlCommand("SELECT [application], [key], [salt] FROM [ApiApplications] WHERE [application] = @application"))
            {
              cmd.Parameters.Add("application", SqlDbType.NVarChar, 50).Value = application;
              using (SqlDataReader dr = cmd.ExecuteReader())
              {
                  while (dr.Read())
                  {
                      xml.WriteStartElement("Application");
                      xml.WriteAttributeString("id",dr.GetString(0));
                      xml.WriteAttributeString("key",dr.GetString(1));
                      xml.WriteAttributeString("salt",dr.GetString(2));
                      xml.WriteEndElement();
                  }
              }
            }
        }
        /// <summary>
        /// Appends (application, Privilege) pairs in reader order to a list, so no duplicates are
        /// merged. PartnerId is read without a null check and must be set. The narrower
        /// restrictions become null when their column is NULL, and a null application loads the
        /// privileges of every application.
        /// </summary>
        void SelectPrivileges(List<Tuple<string, Privilege>> privileges, string application)
        {
            // there are no ApiPrivileges until 6.3
            // so when exporting an older database, don't try to export the ApiPrivileges table
            if (!dbVersionIsAtleast(6, 3))
            {
                return;
            }
            using (SqlCommand cmd = this.newSqlCommand(null))
            {
                if (application != null)
                {
                    cmd.CommandText = "SELECT [application], [PartnerId], [CustomerId], [ContractTypeName], [ContractTypeVersion], [InterfaceName], [InterfaceVersion] FROM [ApiPrivileges] WHERE [application] = @application";
                    cmd.Parameters.Add("application", SqlDbType.NVarChar, 50).Value = application;
                }
                else
                {
                    cmd.CommandText = "SELECT [application], [PartnerId], [CustomerId], [ContractTypeName], [ContractTypeVersion], [InterfaceName], [InterfaceVersion] FROM [ApiPrivileges]";
                }
                using (SqlDataReader dr = cmd.ExecuteReader()) {
                    while (dr.Read())
                    {
                        string partner = dr.GetString(1);
                        string customer = dr.IsDBNull(2)?null:dr.GetString(2);
                        string contract_type_name = dr.IsDBNull(3)?null:dr.GetString(3);
                        string contract_type_version = dr.IsDBNull(4)?null:dr.GetString(4);
                        string interface_name = dr.IsDBNull(5)?null:dr.GetString(5);
                        string interface_version = dr.IsDBNull(6)?null:dr.GetString(6);
                        Privilege privilege = new Privilege (partner, customer, contract_type_name, contract_type_version, interface_name, interface_version);
                        privileges.Add (new Tuple<string, Privilege>(dr.GetString(0), privilege));
                    }
                }
            }
        }
        /// <summary>
        /// Writes the privileges in the order SelectPrivileges appended them.
        /// </summary>
        void ExportPrivileges(XmlWriter xml, List<Tuple<string, Privilege>> privileges)
        {
            foreach (var pair in privileges)
            {
                ExportPrivilege (xml, pair);
            }
        }
        /// <summary>
        /// Restrictions are nested: customer is written only when set, the contract type only when
        /// a customer is present, and the interface only when a contract type is present. A
        /// narrower restriction therefore does not appear if a broader one above it is null.
        /// </summary>
        void ExportPrivilege(XmlWriter xml, Tuple<string, Privilege> privilege)
        {
            Privilege priv = privilege.Item2;
            xml.WriteStartElement ("Privilege");
            xml.WriteAttributeString ("application", privilege.Item1);
            xml.WriteAttributeString ("partner", priv.getPartner ());
            // add optional restrictions below partner
            if (priv.getCustomer () != null) {
                xml.WriteAttributeString ("customer", priv.getCustomer ());
                if (priv.getContractTypeName () != null) {
                    xml.WriteAttributeString ("contracttypename", priv.getContractTypeName ());
                    xml.WriteAttributeString ("contracttypeversion", priv.getContractTypeVersion ());
                    if (priv.getInterfaceName () != null) {
                        xml.WriteAttributeString ("interfacename", priv.getInterfaceName ());
                        xml.WriteAttributeString ("interfaceversion", priv.getInterfaceVersion ());
                    }
                }
            }
            xml.WriteEndElement ();
        }
        /// <summary>
        /// Builds a single XML file whose sections depend on the start flags. With no flag set,
        /// everything is exported from partners down, with instances only when state is set. A
        /// start flag skips the levels above it, so startTypes alone writes contract types selected
        /// by name and version plus the interfaces they use. The security sections need database
        /// 6.3 or later.
        /// </summary>
        public void ExportDatabase(string file,bool startContracts,bool startTypes,bool startInterfaces,bool startInstances,bool startApplications,string partner,string customer,string name,int? version,bool state,string host)
        {
            XmlWriterSettings settings = new XmlWriterSettings();
            // CloseOutput makes disposing the writer also close the file it created.
            settings.CloseOutput = true;
            settings.Encoding = Encoding.UTF8;
            settings.Indent = false;
            using (XmlWriter xml = XmlWriter.Create(file,settings))
            {
                // The leading comment records the source server, the database and the local time
                // in "u" format, followed by the selection and key details added below.
                string comment = "Export from DataSource '"+this.myConnection.DataSource+"', Database '"+this.myConnection.Database+"' on "+DateTime.Now.ToString("u")+".";
                // Only the first set flag in this order is named in the comment, even if several
                // are set.
                if (startContracts)
                {
                    comment += " Selection: Contracts.";
                }
                else if (startTypes)
                {
                    comment += " Selection: Types.";
                }
                else if (startInterfaces)
                {
                    comment += " Selection: Interfaces.";
                }
                else if (startInstances)
                {
                    comment += " Selection: Instances.";
                }
                else if (startApplications)
                {
                    comment += " Selection: Applications.";
                }
                // Only one key description is added: the first non-null of customer, partner,
                // version, name and host, in that order.
                if (customer != null)
                {
                    comment += "Keys: Partner "+partner+", Customer "+customer+".";
                }
                else if (partner != null)
                {
                    comment += "Key: Partner "+partner+".";
                }
                else if (version != null)
                {
                    comment += "Keys: Name "+name+", Version "+version.ToString();
                }
                else if (name != null)
                {
                    comment += "Key: Name "+name+".";
                }
                else if (host != null)
                {
                    comment += "Key: Host "+host+".";
                }
                xml.WriteStartDocument();
                // The root element carries the export namespace and format version, which tells a
                // reader which layout follows.
                xml.WriteStartElement("Export",exportURN);
                xml.WriteAttributeString("Version",exportVersion);
                xml.WriteComment(" "+comment+" ");
                // Each section is on when no start flag below it is set. For example
                // startContracts alone turns on contracts, types and interfaces, plus instances
                // when state is set, and leaves partners, applications and privileges off.
                // Partners, applications and privileges all need the no-flag case, unless
                // startApplications is set for applications.
                bool partners = !startContracts && !startTypes && !startInterfaces && !startInstances && !startApplications;
                bool contracts = !startTypes && !startInterfaces && !startInstances && !startApplications;
                bool types = !startInterfaces && !startInstances && !startApplications;
                bool interfaces = !startInstances && !startApplications;
                bool instances = startInstances || (contracts && state);
                bool applications = startApplications || (!startContracts && !startTypes && !startInterfaces && !startInstances);
                // Partners, instances and applications de-duplicate ignoring case, while the tuple
                // sets use CMComparer. Privileges go in a plain list.
                SortedSet<string> selpartners = new SortedSet<string>(StringComparer.OrdinalIgnoreCase);
                SortedSet<Tuple<string,string>> selcontracts = new SortedSet<Tuple<string,string>>(CMComparer);
                SortedSet<Tuple<string,string>> seltypes = new SortedSet<Tuple<string,string>>(CMComparer);
                SortedSet<Tuple<string,string>> selifaces = new SortedSet<Tuple<string,string>>(CMComparer);
                SortedSet<string> selinstances = new SortedSet<string>(StringComparer.OrdinalIgnoreCase);
                SortedSet<string> selapplications = new SortedSet<string>(StringComparer.OrdinalIgnoreCase);
                List<Tuple<string,Privilege>> selprivileges = new List<Tuple<string, Privilege>> ();
                if (partners)
                {
                    Console.WriteLine("Exporting Partners.");
                    xml.WriteStartElement("Partners");
                    this.ExportPartners(xml,selpartners);
                    xml.WriteEndElement();
                }
                if (contracts)
                {
                    Console.WriteLine("Exporting Contracts.");
                    xml.WriteStartElement("Contracts");
                    // When starting at contracts, the filters choose them. Otherwise the contracts
                    // of every partner written above are selected, so the Partners section has to
                    // run first.
                    if (startContracts)
                    {
                        this.SelectContracts(partner,customer,selcontracts);
                    }
                    else
                    {
                        foreach (var part in selpartners)
                        {
                            this.SelectContracts(part,null,selcontracts);
                        }
                    }
                    this.ExportContracts(xml,selcontracts,seltypes,state,selinstances);
                    xml.WriteEndElement();
                }
                if (types)
                {
                    Console.WriteLine("Exporting Contract Types.");
                    xml.WriteStartElement("ContractTypes");
                    // Without startTypes, seltypes holds only the types queued while contracts
                    // were written, so this section has to come after Contracts.
                    if (startTypes)
                    {
                        this.SelectContractTypes(name,version,seltypes);
                    }
                    this.ExportContractTypes(xml,seltypes,selifaces);
                    xml.WriteEndElement();
                }
                if (interfaces)
                {
                    Console.WriteLine("Exporting Interfaces.");
                    xml.WriteStartElement("Interfaces");
                    // Without startInterfaces, selifaces holds only the interfaces referenced by
                    // the contract types written above.
                    if (startInterfaces)
                    {
                        this.SelectInterfaces(name,version,selifaces);
                    }
                    this.ExportInterfaces(xml,selifaces);
                    xml.WriteEndElement();
                }
                if (instances)
                {
                    Console.WriteLine("Exporting Instances.");
                    xml.WriteStartElement("Instances");
                    // Merges instances matching the host, or all instances when host is null, into
                    // any gathered from contracts, and duplicates collapse ignoring case.
                    this.SelectInstances(host,selinstances);
                    this.ExportInstances(xml,selinstances);
                    xml.WriteEndElement();
                }
                {
                    // API applications and privileges only exist from 6.3, so on older databases
                    // both sections are left out entirely rather than written empty.
                    var includeSecurityData = this.dbVersionIsAtleast(6, 3);
                    if (applications && includeSecurityData) {
                        Console.WriteLine ("Exporting API Applications");
                        xml.WriteStartElement ("Applications");
                        this.SelectApplications (selapplications);
                        this.ExportApplications (xml, selapplications);
                        xml.WriteEndElement ();
                    }
                    if (partners && includeSecurityData) {
                        Console.WriteLine ("Exporting API Privileges");
                        xml.WriteStartElement ("Privileges");
                        // Privileges are loaded for every application, and only in a full export,
                        // since partners is on only when no start flag is set.
                        this.SelectPrivileges (selprivileges, null);
                        this.ExportPrivileges (xml, selprivileges);
                        xml.WriteEndElement ();
                    }
                    // Closes the Export root and the document. The file is flushed and closed
                    // here, before the using block disposes the writer.
                    xml.WriteEndElement ();
                    xml.WriteEndDocument ();
                    xml.Flush ();
                    xml.Close ();
                }
            }
        }
        #endregion
    }
}
