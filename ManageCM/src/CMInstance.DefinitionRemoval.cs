/*
 * Removes interface and contract type definitions from a Contract Management database, and prints
 * installed interfaces as console text. Each public method opens a named transaction with
 * BeginTransaction and passes the shared myConnection and myTransaction to every lookup and
 * delete. It normally finishes with Commit, or with Rollback and a rethrow when anything fails.
 * Targets come either from a definition XML file, parsed by its formatversion and checked against
 * an embedded schema, or from a single name and version looked up in the database. Removing
 * interfaces also strips their lines from the exposed services text file before the database
 * deletes, and puts the saved original back if a later step throws. Tabularize is the table
 * printer that ListInterface fills with column arrays.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Schema;

namespace ManageCM
{
    partial class CMInstance : IDisposable
    {
        /// <summary>
        /// Remove an Interface and/or Contract Interface Reference from an installed Contract Management instance
        /// </summary>
        /// <param name="definitionFile">The name of a file containing the definition of the Interface to remove (null to ignore)</param>
        /// <param name="name">An interface name.  Only used if definitionFile is null/empty; ignored otherwise (null to ignore)</param>
        /// <param name="version">An interface version.  Only used if definitionFile is null/empty; ignored otherwise (null to ignore)</param>
        /// <param name="removeFromContractTypes">True to remove the reference from Contract Types, false to only mark
        /// the Interface in question to be removed from the list of exposed web services.</param>
        public void RemoveInterface(string definitionFile, string name, int? version, bool removeFromContractTypes)
        {
            // Opens the named transaction that myConnection and myTransaction carry into every
            // lookup and delete below; the normal paths end in Commit and the catch at the bottom
            // calls Rollback.
            BeginTransaction("RemoveInterface");
            // Contents of the exposed services configuration before this removal rewrote it.
            byte[] exposedServicesOriginal = null;
            try
            {
                // Collects only interfaces confirmed to exist in the database, whichever input
                // path is taken; missing ones are reported and skipped rather than failing the
                // call.
                List<Interface> interfacesToRemove = new List<Interface>();
                // A definition file takes precedence: when it is given, name and version are
                // ignored entirely.
                if (!string.IsNullOrEmpty(definitionFile))
                {
                    XDocument xmlDoc;
                    try
                    {
                        // Load failures such as a missing file or malformed XML are rewrapped as
                        // XmlException naming the file, with the original kept as the inner
                        // exception.
                        xmlDoc = XDocument.Load(definitionFile);
                    }
                    catch (Exception e)
                    {
                        throw new XmlException(string.Format("Error reading interface definition XML '{0}'", definitionFile), e);
                    }

                    // formatversion is read from the root element before any parsing, because it
                    // selects both the format passed to AllFromXML and the schema used for
                    // validation below.
                    XAttribute formatVersionAttribute = xmlDoc.Root.Attribute("formatversion");
                    if (formatVersionAttribute == null)
                    {
                        throw new XmlException(string.Format("Interface definition XML file '{0}' is missing a format version attribute", definitionFile));
                    }

                    int formatVersion;
                    if (!int.TryParse(formatVersionAttribute.Value, out formatVersion))
                    {
                        throw new XmlException(string.Format("Format version attribute value '{0}' in interface definition XML file '{1}' is not a valid integer", formatVersionAttribute.Value, definitionFile));
                    }

                    List<Interface> interfacesFromXML;
                    try
                    {
                        // Parsing runs before schema validation, so a document that parses but
                        // breaks the schema is only rejected at the validation step.
                        interfacesFromXML = Interface.AllFromXML(formatVersion, xmlDoc.Root);
                    }
                    catch (Exception e)
                    {
                        throw new XmlException(string.Format("Error parsing interface definition XML '{0}'", definitionFile), e);
                    }

                    // An empty result returns here, before schema validation and before the
                    // exposed services file is touched.
                    if (interfacesFromXML.Count == 0)
                    {
                        Console.WriteLine("No interface definitions found in XML, nothing to do");
                        return;
                    }

                    try
                    {
                        // Only format 1 has a schema; any other number, e.g. 2, throws
                        // InvalidOperationException, which the catch below rewraps as a validation
                        // failure.
                        if (formatVersion == 1)
                        {
                            xmlDoc.Validate(Properties.Resources.InterfaceV1);
                        }
                        else
                        {
                            throw new InvalidOperationException(string.Format("Unknown interface definition XML format {0}", formatVersion));
                        }
                    }
                    catch (Exception e)
                    {
                        throw new XmlException(string.Format("Interface definition XML '{0}' failed validation", definitionFile), e);
                    }

                    foreach (Interface interfaceToCheck in interfacesFromXML)
                    {
                        // Existence is checked per definition inside the open transaction, so a
                        // file naming three interfaces of which one is installed yields a single
                        // removal.
                        if (interfaceToCheck.Exists(myConnection, myTransaction))
                        {
                            interfacesToRemove.Add(interfaceToCheck);
                        }
                        else
                        {
                            Console.WriteLine("Interface '{0}' ({1}) does not exist; skipping removal", interfaceToCheck.Name, Interface.VersionString(interfaceToCheck.Version));
                        }
                    }
                }
                else if (!string.IsNullOrEmpty(name) && version.HasValue)
                {
                    // Name and version must both be present; a name without a version falls
                    // through to the ArgumentException below. The stored record is fetched from
                    // the database, so later steps work on its fields.
                    if (Interface.Exists(myConnection, myTransaction, name, version.Value))
                    {
                        try
                        {
                            interfacesToRemove.Add(Interface.FromSQL(myConnection, myTransaction, name, version.Value));
                        }
                        catch (Exception e)
                        {
                            throw new Exception(string.Format("Error retrieving interface '{0}' ({1}) from database", name, Interface.VersionString(version.Value)), e);
                        }
                    }
                    else
                    {
                        Console.WriteLine("Interface '{0}' ({1}) does not exist; skipping removal", name, Interface.VersionString(version.Value));
                    }
                }
                else
                {
                    throw new ArgumentException("Either definitionFile or name and version must be specified");
                }

                // The exposed services file is a plain text list of lines; its path comes from the
                // ExposedServicesCfg app setting, and the filtered copy is written to a sibling
                // file with a .new suffix.
                string exposedServicesCfgPath = System.Configuration.ConfigurationManager.AppSettings["ExposedServicesCfg"];
                string exposedServicesCfgNewPath = exposedServicesCfgPath + ".new";
                try
                {
                    // The writer below opens in append mode, so a stale .new file left by an
                    // earlier run must be deleted first or its lines would end up ahead of the new
                    // copy.
                    if (File.Exists(exposedServicesCfgNewPath))
                    {
                        File.Delete(exposedServicesCfgNewPath);
                    }

                    // Each key is the interface name with every dot removed, followed by its
                    // version string; for a name 'Billing.Lookup' the key starts 'BillingLookup'.
                    // When nothing is to be removed the list is empty and every line is copied
                    // unchanged.
                    List<string> appSettingKeys = (from Interface interfaceToRemove in interfacesToRemove
                                                   select string.Format("{0}{1}", interfaceToRemove.Name.Replace(".", string.Empty), Interface.VersionString(interfaceToRemove.Version))).ToList();

                    using (StreamWriter writer = new StreamWriter(exposedServicesCfgNewPath, true))
                    {
                        foreach (string line in File.ReadLines(exposedServicesCfgPath))
                        {
                            // A line is dropped only when it equals a key exactly apart from
                            // letter case; surrounding whitespace or any other text on the line
                            // keeps it.
                            if (!appSettingKeys.Any(str => str.Equals(line, StringComparison.OrdinalIgnoreCase)))
                            {
                                writer.WriteLine(line);
                            }
                        }
                    }

                    // The original bytes are captured just before the replace, so
                    // exposedServicesOriginal becomes non-null only once the filtered copy is
                    // complete, which is what tells the outer catch whether a restore is needed.
                    exposedServicesOriginal = File.ReadAllBytes(exposedServicesCfgPath);
                    // File.Replace swaps the filtered copy into place with no backup file, so the
                    // original survives only in memory.
                    File.Replace(exposedServicesCfgNewPath, exposedServicesCfgPath, null);
                }
                catch (Exception e)
                {
                    throw new Exception("Failed to remove interfaces from the exposed web services configuration", e);
                }
                finally
                {
                    try
                    {
                        // Clears the .new file on both success and failure; after a successful
                        // replace it no longer exists, and any error here is ignored so it cannot
                        // mask the outcome above.
                        File.Delete(exposedServicesCfgNewPath);
                    }
                    catch (Exception) { }
                }

                // Database deletions run after the file rewrite, so a failure in this loop reaches
                // the outer catch with the saved bytes available for the restore.
                if (interfacesToRemove.Count > 0)
                {
                    foreach (Interface interfaceToRemove in interfacesToRemove)
                    {
                        // With removeFromContractTypes, only the contract type references are
                        // deleted through DeleteFromContractTypes and no built-in check applies;
                        // otherwise the interface itself is deleted, but only if UsedByNameInAny
                        // finds no use by a contract type matching the built-in prefixes.
                        if (removeFromContractTypes)
                        {
                            Console.WriteLine("Uninstalling interface '{0}' ({1})", interfaceToRemove.Name, Interface.VersionString(interfaceToRemove.Version));
                            interfaceToRemove.DeleteFromContractTypes(myConnection, myTransaction);
                        }
                        else
                        {
                            if (!interfaceToRemove.UsedByNameInAny(myConnection, myTransaction, builtInContractTypePrefixes))
                            {
                                Console.WriteLine("Removing interface '{0}' ({1})", interfaceToRemove.Name, Interface.VersionString(interfaceToRemove.Version));
                                interfaceToRemove.Delete(myConnection, myTransaction);
                            }
                            else
                            {
                                // Throwing here aborts the whole batch: deletions made earlier in
                                // this loop are never committed because the catch calls Rollback,
                                // and the exposed services file is restored.
                                throw new Exception(string.Format("Could not remove interface '{0}' ({1}), as it is built-in",
                                    interfaceToRemove.Name, Interface.VersionString(interfaceToRemove.Version)));
                            }
                        }
                    }

                    Commit();
                    Console.WriteLine("Changes successfully committed");
                }
                else
                {
                    // Don't waste time rolling back, a commit makes the checks afterwards run faster as we're not sitting on an open connection
                    Commit();
                    Console.WriteLine("None of the requested interfaces to remove existed; nothing to do");
                }
            }
            catch (Exception)
            {
                // The removed service lines are put back, as the interfaces stay in the database.
                if (exposedServicesOriginal != null)
                {
                    RestoreExposedServices(exposedServicesOriginal);
                }
                Rollback();
                throw;
            }
        }

        /// <summary>
        /// Remove a Contract Type from an installed Contract Management instance
        /// </summary>
        /// <param name="definitionFile">The name of a file containing the definition of the Contract Type</param>
        /// <param name="removeFromContracts">True to remove the reference from Contracts, false to only check that it is not already being referenced</param>
        public void RemoveContractType(string definitionFile, string name, int? version, bool removeFromContracts)
        {
            // Follows the same sequence as RemoveInterface, reading definitions from a file or
            // looking up one name and version, but touches no configuration file, so a failure
            // only needs Rollback.
            BeginTransaction("RemoveContractType");
            try
            {
                List<ContractType> contractTypesToRemove = new List<ContractType>();
                // A definition file overrides name and version; both input paths add only contract
                // types that exist and report the rest.
                if (!string.IsNullOrEmpty(definitionFile))
                {
                    XDocument xmlDoc;
                    try
                    {
                        xmlDoc = XDocument.Load(definitionFile);
                    }
                    catch (Exception e)
                    {
                        throw new XmlException(string.Format("Error reading contract type definition XML '{0}'", definitionFile), e);
                    }

                    // As with interfaces, formatversion picks both the parser format and the
                    // schema; only 1 is accepted, and that check comes after parsing, so an empty
                    // definition returns early without validation.
                    XAttribute formatVersionAttribute = xmlDoc.Root.Attribute("formatversion");
                    if (formatVersionAttribute == null)
                    {
                        throw new XmlException(string.Format("Contract type definition XML file '{0}' is missing a format version attribute", definitionFile));
                    }

                    int formatVersion;
                    if (!int.TryParse(formatVersionAttribute.Value, out formatVersion))
                    {
                        throw new XmlException(string.Format("Format version attribute value '{0}' in contract type definition XML file '{1}' is not a valid integer", formatVersionAttribute.Value, definitionFile));
                    }

                    List<ContractType> contractTypesFromXML;
                    try
                    {
                        contractTypesFromXML = ContractType.AllFromXML(formatVersion, xmlDoc.Root);
                    }
                    catch (Exception e)
                    {
                        throw new XmlException(string.Format("Error parsing contract type definition XML '{0}'", definitionFile), e);
                    }

                    if (contractTypesFromXML.Count == 0)
                    {
                        Console.WriteLine("No contract type definitions found in XML, nothing to do");
                        return;
                    }

                    try
                    {
                        if (formatVersion == 1)
                        {
                            xmlDoc.Validate(Properties.Resources.ContractTypeV1);
                        }
                        else
                        {
                            throw new InvalidOperationException(string.Format("Unknown contract type definition XML format {0}", formatVersion));
                        }
                    }
                    catch (Exception e)
                    {
                        throw new XmlException(string.Format("Contract type definition XML '{0}' failed validation", definitionFile), e);
                    }

                    foreach (ContractType contractTypeToCheck in contractTypesFromXML)
                    {
                        if (contractTypeToCheck.Exists(myConnection, myTransaction))
                        {
                            contractTypesToRemove.Add(contractTypeToCheck);
                        }
                        else
                        {
                            Console.WriteLine("Contract type '{0}' ({1}) does not exist; skipping removal", contractTypeToCheck.Name, ContractType.VersionString(contractTypeToCheck.Version));
                        }
                    }
                }
                else if (!string.IsNullOrEmpty(name) && version.HasValue)
                {
                    // Name and version must both be set; otherwise this falls through to the
                    // ArgumentException below.
                    if (ContractType.Exists(myConnection, myTransaction, name, version.Value))
                    {
                        try
                        {
                            contractTypesToRemove.Add(ContractType.FromSQL(myConnection, myTransaction, name, version.Value,"itpserver"));
                        }
                        catch (Exception e)
                        {
                            throw new Exception(string.Format("Error retrieving contract type '{0}' ({1}) from database", name, ContractType.VersionString(version.Value)), e);
                        }
                    }
                    else
                    {
                        Console.WriteLine("Contract type '{0}' ({1}) does not exist; skipping removal", name, ContractType.VersionString(version.Value));
                    }
                }
                else
                {
                    throw new ArgumentException("Either definitionFile or name and version must be specified");
                }

                if (contractTypesToRemove.Count > 0)
                {
                    foreach (ContractType contractTypeToRemove in contractTypesToRemove)
                    {
                        // With removeFromContracts, the contract type's references in contracts
                        // are deleted via DeleteFromContracts; otherwise the contract type itself
                        // is deleted after a name check.
                        if (removeFromContracts)
                        {
                            Console.WriteLine("Uninstalling contract type '{0}' ({1})", contractTypeToRemove.Name, ContractType.VersionString(contractTypeToRemove.Version));
                            contractTypeToRemove.DeleteFromContracts(myConnection, myTransaction);
                        }
                        else
                        {
                            // The built-in test compares the contract type's own name against each
                            // prefix, ignoring case, whereas the interface path asks the database
                            // whether a built-in contract type uses the interface. A single match
                            // throws, and the catch rolls back every deletion made so far in this
                            // call.
                            if (!builtInContractTypePrefixes.Any(prefix => contractTypeToRemove.Name.StartsWith(prefix, StringComparison.OrdinalIgnoreCase)))
                            {
                                Console.WriteLine("Removing contract type '{0}' ({1})", contractTypeToRemove.Name, ContractType.VersionString(contractTypeToRemove.Version));
                                contractTypeToRemove.Delete(myConnection, myTransaction);
                            }
                            else
                            {
                                throw new Exception(string.Format("Could not remove contract type '{0}' ({1}), as it is built-in",
                                    contractTypeToRemove.Name, ContractType.VersionString(contractTypeToRemove.Version)));
                            }
                        }
                    }

                    Commit();
                    Console.WriteLine("Changes successfully committed");
                }
                else
                {
                    // Don't waste time rolling back, a commit makes the checks afterwards run faster as we're not sitting on an open connection
                    Commit();
                    Console.WriteLine("None of the requested contract types to remove existed; nothing to do");
                }
            }
            catch (Exception)
            {
                Rollback();
                throw;
            }
        }

        /// <summary>
        /// Prints a titled text table from column-major data: columnNames[i] heads columns[i].
        /// There must be at least one column, and every column must be non-null and as long as the
        /// first, or ArgumentException is thrown.
        /// </summary>
        static void Tabularize(string tableName, string[] columnNames, params string[][] columns)
        {
            if (columnNames.Length <= 0 || columnNames.Length != columns.Length || columns.Any(arr => arr == null) || columns.Any(arr => arr.Length != columns[0].Length))
            {
                throw new ArgumentException("Invalid table format");
            }

            // With zero rows only the title, a dash rule and 'No entries' are printed; the rule is
            // as long as the longer of the title and that text, e.g. 'Parameters' gives 10 dashes.
            if (columns[0].Length == 0)
            {
                int minimumTitleSeparatorLength = Math.Max(tableName.Length + 1, "No entries".Length + 1);
                Console.WriteLine(tableName);
                Console.WriteLine(new String('-', minimumTitleSeparatorLength - 1));
                Console.WriteLine("No entries");
            }
            else
            {
                // Each tuple holds a heading, its column width and its cells; the width is the
                // longer of the heading and the longest cell, with null cells counting as 0. Rows
                // exist here, so Max never sees an empty sequence.
                List<Tuple<string, int, string[]>> columnInfo = new List<Tuple<string, int, string[]>>();
                for (int i = 0; i < columnNames.Length; ++i)
                {
                    columnInfo.Add(new Tuple<string, int, string[]>(columnNames[i], Math.Max(columnNames[i].Length,
                        columns[i].Select(s => s == null ? 0 : s.Length).Max()), columns[i]));
                }

                // Total width adds every column width plus one per column for the separating
                // spaces, and the rule is one shorter; e.g. widths 5 and 7 give 14 and a 13-dash
                // rule, exactly a full row's width, unless the title is longer.
                int totalWidth = Math.Max(tableName.Length + 1, columnInfo.Select(col => col.Item2).Sum() + columnInfo.Count);
                Console.WriteLine(tableName);
                Console.WriteLine(new string('-', totalWidth - 1));
                // The built format string left-aligns each column to its width, e.g. '{0,-5}
                // {1,-1}'; the last column gets -1, so it is never padded and lines carry no
                // trailing spaces. The string array is passed as the format arguments.
                Console.WriteLine(string.Join(" ", Enumerable.Range(0, columnInfo.Count).Select(i => "{" + i + "," + (i + 1 == columnInfo.Count ? -1 : -columnInfo[i].Item2) + "}")), columnInfo.Select(col => col.Item1).ToArray());
                Console.WriteLine(new string('-', totalWidth - 1));
                for (int i = 0; i < columns[0].Length; ++i)
                {
                    // Rows reuse the same format, taking the i-th cell of each column; a null cell
                    // prints as empty.
                    Console.WriteLine(string.Join(" ", Enumerable.Range(0, columnInfo.Count).Select(j => "{" + j + "," + (j + 1 == columnInfo.Count ? -1 : -columnInfo[j].Item2) + "}")), columnInfo.Select(col => col.Item3[i]).ToArray());
                }

                Console.WriteLine(new string('-', totalWidth - 1));
            }
        }

        /// <summary>
        /// Prints either one interface in detail or a table of several, inside a transaction that
        /// is committed even though nothing is changed.
        /// </summary>
        public void ListInterface(string name, int? version)
        {
            BeginTransaction("ListInterface");
            try
            {
                List<Interface> interfacesToList = new List<Interface>();
                // Name and version together select a single interface, and a missing one throws;
                // anything less, including a name without a version, lists every installed
                // interface sorted by name and then version.
                if (!string.IsNullOrEmpty(name) && version.HasValue)
                {
                    if (Interface.Exists(myConnection, myTransaction, name, version.Value))
                    {
                        try
                        {
                            interfacesToList.Add(Interface.FromSQL(myConnection, myTransaction, name, version.Value));
                        }
                        catch (Exception e)
                        {
                            throw new Exception(string.Format("Error retrieving interface '{0}' ({1}) from database", name, Interface.VersionString(version.Value)), e);
                        }
                    }
                    else
                    {
                        throw new ArgumentException(string.Format("Interface '{0}' ({1}) does not exist", name, Interface.VersionString(version.Value)));
                    }
                }
                else
                {
                    try
                    {
                        interfacesToList.AddRange((from inf in Interface.AllFromSQL(myConnection, myTransaction)
                                                   orderby inf.Name, inf.Version
                                                   select inf).ToList());
                    }
                    catch (Exception e)
                    {
                        throw new Exception("Error retrieving all interfaces from database", e);
                    }
                }

                // The layout depends only on how many interfaces were found, so listing all of
                // them when exactly one is installed also gives the detailed view.
                if (interfacesToList.Count > 1)
                {
                    Console.WriteLine();
                    // Type and Session are shown by reverse lookup: the stored type is matched
                    // case-insensitively against the values of ExternalToInternalTypeMapV1, and
                    // the two session flags against the tuples of SessionToFlagsV1, printing the
                    // matching key. With no match, FirstOrDefault returns a default pair whose
                    // null key prints as an empty cell.
                    Tabularize("Interfaces", new string[] { "Name", "Version", "Type", "Core Script", "Session" },
                        (from Interface inf in interfacesToList select inf.Name).ToArray(),
                        (from Interface inf in interfacesToList select Interface.VersionString(inf.Version)).ToArray(),
                        (from Interface inf in interfacesToList select Interface.ExternalToInternalTypeMapV1.FirstOrDefault(kvp => kvp.Value.Equals(inf.Type, StringComparison.OrdinalIgnoreCase)).Key).ToArray(),
                        (from Interface inf in interfacesToList select inf.CoreScript).ToArray(),
                        (from Interface inf in interfacesToList select Interface.SessionToFlagsV1.FirstOrDefault(kvp => kvp.Value.Item1 == inf.RequireSession && kvp.Value.Item2 == inf.SetSession).Key).ToArray());
                    Console.WriteLine();
                }
                else if (interfacesToList.Count == 1)
                {
                    Interface interfaceToList = interfacesToList[0];

                    // Contract types that use the interface come back as name and version string
                    // pairs, sorted by name and then version.
                    List<Tuple<string, string>> contractTypes = (from ct in interfaceToList.UsedBy(myConnection, myTransaction)
                                                                 orderby ct.Item1, ct.Item2
                                                                 select ct).ToList();

                    // Parameters are grouped by their direction text and ordered by rank within
                    // each group.
                    List<Interface.Parameter> parameters = (from param in interfaceToList.Parameters
                                                            orderby param.Direction, param.ParamRank
                                                            select param).ToList();

                    Console.WriteLine();
                    Console.WriteLine("Interface");
                    Console.WriteLine("---------");
                    Console.WriteLine("{0} ({1})", interfaceToList.Name, Interface.VersionString(interfaceToList.Version));
                    Console.WriteLine();

                    Console.WriteLine("Type        : {0}", Interface.ExternalToInternalTypeMapV1.FirstOrDefault(kvp => kvp.Value.Equals(interfaceToList.Type, StringComparison.OrdinalIgnoreCase)).Key);

                    Console.WriteLine("Core Script : {0}", interfaceToList.CoreScript);

                    Console.WriteLine("Session     : {0}", Interface.SessionToFlagsV1.FirstOrDefault(kvp => kvp.Value.Item1 == interfaceToList.RequireSession && kvp.Value.Item2 == interfaceToList.SetSession).Key);

                    Console.WriteLine();
                    // A direction of 'in', in any case, shows as Input and every other value as
                    // Output; an interface with no parameters prints the 'No entries' form of the
                    // table.
                    Tabularize("Parameters", new string[] { "Direction", "Name", "Type", "Optional" },
                        (from param in parameters select param.Direction.Equals("in", StringComparison.OrdinalIgnoreCase) ? "Input" : "Output").ToArray(),
                        (from param in parameters select param.Name).ToArray(),
                        (from param in parameters select param.Type).ToArray(),
                        (from param in parameters select param.Optional ? "true" : "false").ToArray());
                    Console.WriteLine();

                    Tabularize("Available in these Contract Types", new string[] { "Name", "Version" },
                        (from ct in contractTypes select ct.Item1).ToArray(),
                        (from ct in contractTypes select ct.Item2).ToArray());
                    Console.WriteLine();
                }
                else
                {
                    Console.WriteLine("No Interfaces found to list; nothing to do");
                }

                // Commit ends the read-only transaction on every successful path, including when
                // nothing was found.
                Commit();
            }
            catch (Exception)
            {
                Rollback();
                throw;
            }
        }
    }
}
