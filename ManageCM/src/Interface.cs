/*
 * Models a versioned interface definition and its ordered parameters, and moves it between XML
 * definitions and SQL Server tables. XML input goes from AllFromXML to FromXML, which maps XML
 * type and session names to stored values through the V1 dictionaries and validates them. It then
 * builds the object through the constructor and attaches parameters from Parameter.FromXML with
 * computed ranks. AllFromSQL and FromSQL rebuild the same object from database rows, without a
 * format version. Insert, Update, Delete and DeleteFromContractTypes write on a caller-supplied
 * connection and transaction, and CanUpdateToWithoutBreaking compares a stored definition with a
 * new one.
 */
#region

using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Linq;

#endregion

namespace ManageCM
{
    /// <summary>
    /// Every property has a private setter, so after construction only the contents of the
    /// Parameters list can change, through AddParameter, the XML and SQL loaders, or callers that
    /// modify the exposed list.
    /// </summary>
    public class Interface
    {
        #region Shared by Version

        // If this needs to be modified, the user interface and Core API must understand/use the new values!
        // Each new format version needs its own type mapping dictionary
        static readonly Dictionary<string, Tuple<string, bool>> externalToInternalTypesV1 = new Dictionary<string, Tuple<string, bool>>
        {
            { "core", new Tuple<string, bool>("itpserver", false) },
            { "composeruihtml5", new Tuple<string, bool>("itpi", false) },
            { "composeruij2ee", new Tuple<string, bool>("itponline", false) },
            { "designer", new Tuple<string, bool>("itprepository", true) },
            { "administration", new Tuple<string, bool>("itpserver", true) }
        };

        public static string VersionString(int version)
        {
            // Produces the stored form of a version, so 3 gives "V3". Every SQL query here
            // compares [InterfaceVersion] with this string, not with the integer.
            return string.Format("V{0}", version);
        }

        public static Dictionary<string, string> ExternalToInternalTypeMapV1
        {
            // Keeps only entries whose Item2 is false, meaning types that require a core script,
            // and drops the flag. Core, composeruihtml5 and composeruij2ee pass, while designer
            // and administration are filtered out. ToDictionary builds a new dictionary on each
            // read, so changes made to it leave the internal map untouched.
            get { return externalToInternalTypesV1.Where(kvp => kvp.Value.Item2 == false).ToDictionary(dict => dict.Key, dict => dict.Value.Item1); }
        }

        /// <summary>
        /// Item1 becomes RequireSession and Item2 becomes SetSession: require gives (true,false),
        /// create gives (false,true) and none gives (false,false). No entry sets both flags.
        /// </summary>
        static readonly Dictionary<string, Tuple<bool, bool>> sessionSpecToFlagsV1 = new Dictionary<string, Tuple<bool, bool>>
        {
            { "require", new Tuple<bool, bool>(true, false) },
            { "create", new Tuple<bool, bool>(false, true) },
            { "none", new Tuple<bool, bool>(false, false) }
        };

        public static Dictionary<string, Tuple<bool, bool>> SessionToFlagsV1
        {
            // Returns the internal dictionary itself rather than a copy, unlike
            // ExternalToInternalTypeMapV1, so anything changed through it also changes what
            // FromXML accepts.
            get { return sessionSpecToFlagsV1; }
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Null when the object is built from the database. FromXML sets it, and
        /// CanUpdateToWithoutBreaking reads it on the new interface to decide whether to print XML
        /// names in its messages.
        /// </summary>
        public int? FormatVersion { get; private set; }
        public string Name { get; private set; }
        /// <summary>
        /// A positive integer that is stored and queried as the string from VersionString.
        /// </summary>
        public int Version { get; private set; }
        /// <summary>
        /// Holds the stored type value, such as itpserver, rather than the XML type name.
        /// </summary>
        public string Type { get; private set; }
        public bool UseLegacySessionId { get; private set; }
        /// <summary>
        /// RequireSession and SetSession both come from one session specifier, so an object loaded
        /// from XML never has both set.
        /// </summary>
        public bool RequireSession { get; private set; }
        public bool SetSession { get; private set; }
        /// <summary>
        /// Stored in [ItpServerService]. It is null for designer and administration objects loaded
        /// from XML, and null whenever the column holds DBNull.
        /// </summary>
        public string CoreScript { get; private set; }
        /// <summary>
        /// Input and output parameters share this list. Direction separates them, and ParamRank
        /// orders them within a direction.
        /// </summary>
        public List<Parameter> Parameters { get; private set; }

        #endregion

        /// <summary>
        /// Applies the same length limits as the NVarChar sizes used for the SQL parameters below:
        /// name, type and core script up to 50 characters, and the version string up to 10.
        /// allowEmptyCoreScript only relaxes the presence check, so a supplied core script is still
        /// length-checked.
        /// </summary>
        public Interface(int? formatVersion, string name, int version, string type, bool useLegacySessionId, bool requireSession, bool setSession, string coreScript, bool allowEmptyCoreScript = false)
        {
            if (string.IsNullOrWhiteSpace(name))
            {
                throw new ArgumentException("Missing or empty interface name");
            }
            if (name.Length > 50)
            {
                throw new ArgumentException(string.Format("Interface name '{0}' is too long, max {1} characters", name, 50));
            }

            // A missing format version is allowed. Only a given value of 0 or less is rejected.
            if (formatVersion.HasValue && formatVersion <= 0)
            {
                throw new ArgumentException(string.Format("Invalid value '{0}' for format version for interface '{1}', it must be higher than 0", formatVersion, name));
            }

            if (version <= 0)
            {
                throw new ArgumentException(string.Format("Invalid value '{0}' for version for interface '{1}', it must be higher than 0", version, name));
            }
            // Checks the string form: 999999999 gives "V999999999", which is 10 characters and
            // passes, while 1000000000 gives 11 characters and is rejected.
            if (VersionString(version).Length > 10)
            {
                throw new ArgumentException(string.Format("Version '{0}' for interface '{1}' is too long, max {2} characters", VersionString(version), name, 10));
            }
            if (string.IsNullOrWhiteSpace(type))
            {
                throw new ArgumentException(string.Format("Missing or empty type for interface '{0}'", name));
            }
            if (type.Length > 50)
            {
                throw new ArgumentException(string.Format("Type '{0}' for interface '{1}' is too long, max {2} characters", type, name, 50));
            }
            // Whitespace-only scripts count as missing here. That is stricter than FromXML's
            // IsNullOrEmpty test, so such a value gets past FromXML and then fails here, wrapped
            // by FromXML's catch.
            if (!allowEmptyCoreScript && string.IsNullOrWhiteSpace(coreScript))
            {
                throw new ArgumentException(string.Format("Missing or empty core script for interface '{0}'", name));
            }
            if (coreScript != null && coreScript.Length > 50)
            {
                throw new ArgumentException(string.Format("Core script '{0}' for interface '{1}' is too long, max {2} characters", coreScript, name, 50));
            }

            FormatVersion = formatVersion;
            Name = name;
            Version = version;
            Type = type;
            UseLegacySessionId = useLegacySessionId;
            RequireSession = requireSession;
            SetSession = setSession;
            CoreScript = coreScript;
            // Starts with an empty parameter list, which the loaders fill after construction.
            Parameters = new List<Parameter>();
        }

        /// <summary>
        /// Works in two stages guarded by formatVersion. First the scalar fields are read, checked
        /// and passed to the constructor. Then the parameters are read, because they need the
        /// constructed object and the final core script. Any other format version throws before
        /// anything is built. Every failure surfaces as ArgumentException, with constructor and
        /// parameter errors wrapped as inner exceptions.
        /// </summary>
        public static Interface FromXML(int formatVersion, XElement interfaceElement)
        {
            string name = null;
            var version = 0;
            string type = null;
            var useLegacySessionId = false;
            var requireSession = false;
            var setSession = false;
            string coreScript = null;
            // The defaults matter only for the optional legacy attribute: when it is absent,
            // useLegacySessionId stays false. Every other value is either set or causes a throw in
            // the V1 branch.
            var allowEmptyCoreScript = false;

            if (formatVersion == 1)
            {
                XElement nameElement = interfaceElement.Element("name");
                if (nameElement == null)
                {
                    throw new ArgumentException("Missing name element in interface XML");
                }
                // The element text is taken as it is. Emptiness and length are checked later by
                // the constructor, so an empty name element fails there.
                name = nameElement.Value;

                XElement versionElement = interfaceElement.Element("version");
                if (versionElement == null)
                {
                    throw new ArgumentException(string.Format("Missing version element in XML for interface '{0}'", name));
                }
                // The element must hold an integer. Positivity and the 10-character limit are left
                // to the constructor.
                if (!int.TryParse(versionElement.Value, out version))
                {
                    throw new ArgumentException(string.Format("Unable to parse value '{0}' as integer for version number in XML for interface '{1}'", versionElement.Value, name));
                }

                XElement typeElement = interfaceElement.Element("type");
                if (typeElement == null)
                {
                    throw new ArgumentException(string.Format("Missing type element in XML for interface '{0}'", name));
                }
                // The value is lowered because the map keys are lowercase. For example, "Designer"
                // becomes designer, which gives type itprepository and allowEmptyCoreScript true.
                string externalType = typeElement.Value.ToLower();
                if (!externalToInternalTypesV1.Keys.Contains(externalType))
                {
                    throw new ArgumentException(string.Format("Unknown interface type '{0}' given in XML for interface '{1}'. Possible values: {2}", externalType, name, string.Join(", ", externalToInternalTypesV1.Keys)));
                }
                type = externalToInternalTypesV1[externalType].Item1;
                allowEmptyCoreScript = externalToInternalTypesV1[externalType].Item2;

                XAttribute legacySessionIdAttribute = interfaceElement.Attribute("uselegacysessionid");
                // The attribute is optional. When present, it must parse through TryParseAsXMLBool
                // or the interface is rejected.
                if (legacySessionIdAttribute != null && !legacySessionIdAttribute.Value.TryParseAsXMLBool(out useLegacySessionId))
                {
                    throw new ArgumentException(string.Format("Invalid boolean value '{0}' for the legacy session id flag in XML for interface '{1}'", legacySessionIdAttribute.Value, name));
                }

                XAttribute sessionSpecAttribute = interfaceElement.Attribute("session");
                if (sessionSpecAttribute == null)
                {
                    throw new ArgumentException(string.Format("Missing session specifier attribute in XML for interface '{0}'", name));
                }
                // Unlike the legacy flag, the session attribute is mandatory, and its value is
                // lowered before the lookup.
                string sessionSpec = sessionSpecAttribute.Value.ToLower();
                if (!sessionSpecToFlagsV1.Keys.Contains(sessionSpec))
                {
                    throw new ArgumentException(string.Format("Invalid value '{0}' for session specifier in XML for interface '{1}'. Possible values: {2}", sessionSpec, name, string.Join(", ", sessionSpecToFlagsV1.Keys)));
                }
                requireSession = sessionSpecToFlagsV1[sessionSpec].Item1;
                setSession = sessionSpecToFlagsV1[sessionSpec].Item2;
                // Only itpserver and itprepository types may create a session, and itprepository
                // may not require one. For example, composeruihtml5 (itpi) with create throws and
                // designer (itprepository) with require throws, while designer with create or none
                // passes.
                if ((setSession && !type.Equals("itpserver", StringComparison.OrdinalIgnoreCase) && !type.Equals("itprepository", StringComparison.OrdinalIgnoreCase)) ||
                    (requireSession && type.Equals("itprepository", StringComparison.OrdinalIgnoreCase)))
                {
                    throw new ArgumentException(string.Format("Session specifier '{0}' is not permitted for interface type '{1}' in XML for interface '{2}'", sessionSpec, externalType, name));
                }

                XElement coreScriptElement = interfaceElement.Element("corescript");
                if (coreScriptElement != null)
                {
                    // An empty corescript element yields an empty string, which the next checks
                    // treat the same as a missing element.
                    coreScript = coreScriptElement.Value;
                }
                // Types whose map entry has Item2 false must supply a non-empty core script. The
                // error message lists those XML type names.
                if (string.IsNullOrEmpty(coreScript) && !allowEmptyCoreScript)
                {
                    throw new ArgumentException(string.Format("Missing or empty core script element for interface type '{0}' in XML for interface '{1}'. Core script is mandatory for the following types: {2}.",
                                                               externalType, name, string.Join(", ", externalToInternalTypesV1.Where(kvp => kvp.Value.Item2 == false).Select(kvp => kvp.Key))));
                }
                // Types whose map entry has Item2 true must not supply a script, so designer and
                // administration reject any non-empty corescript element.
                if (!string.IsNullOrEmpty(coreScript))
                {
                    if (allowEmptyCoreScript)
                    {
                        throw new ArgumentException(string.Format("No core script element allowed for interface type '{0}' in XML for interface '{1}'. Core script is not allowed for the following types: {2}.",
                                                                   externalType, name,
                                                                   string.Join(", ", externalToInternalTypesV1.Where(kvp => kvp.Value.Item2 == true).Select(kvp => kvp.Key))));
                    }
                }

                if (allowEmptyCoreScript)
                {
                    // Turns an empty string into null, so Insert and Update write DBNull to
                    // [ItpServerService].
                    coreScript = null;
                }
            }
            else
            {
                throw new ArgumentException(string.Format("Unsupported interface definition format '{0}'", formatVersion));
            }

            Interface result;
            try
            {
                // Passing allowEmptyCoreScript lets the constructor accept the null script for
                // designer and administration. Its ArgumentException is wrapped with a message
                // naming this step.
                result = new Interface(formatVersion, name, version, type, useLegacySessionId, requireSession, setSession, coreScript, allowEmptyCoreScript);
            }
            catch (ArgumentException ex)
            {
                throw new ArgumentException("Error creating interface from XML", ex);
            }

            // Parameters are parsed only now because each one is added to result.Parameters and
            // needs the final coreScript, which is null for types that allow no script.
            if (formatVersion == 1)
            {
                XElement parametersElement = interfaceElement.Element("parameters");
                if (parametersElement != null)
                {
                    XElement inputElement = parametersElement.Element("input");
                    if (inputElement != null)
                    {
                        // paramRank numbers every input parameter from 1, while itpServerParamRank
                        // advances only past non-document parameters. For inputs message,
                        // document, name, the ranks are 1, 2, 3 and the server ranks are 1, none,
                        // 2. Parameter.FromXML replaces the server rank with null for the document
                        // parameter.
                        var paramRank = 1;
                        var itpServerParamRank = 1;
                        foreach (XElement paramElement in inputElement.Elements("param"))
                        {
                            try
                            {
                                // paramRank++ passes the current value and then increments it, so
                                // the first parameter gets 1. A failing parameter aborts the whole
                                // interface through the rethrow.
                                var parameter = Parameter.FromXML(formatVersion, paramElement, "in", paramRank++, itpServerParamRank, coreScript);
                                result.Parameters.Add(parameter);
                                // Checked after the add, on the lowercased Type, so only
                                // non-document parameters move the server rank on for the next
                                // parameter.
                                if (!parameter.Type.Equals("document", StringComparison.OrdinalIgnoreCase))
                                {
                                    ++itpServerParamRank;
                                }
                            }
                            catch (ArgumentException ex)
                            {
                                throw new ArgumentException(string.Format("Error parsing input argument XML for interface '{0}'", name), ex);
                            }
                        }
                    }
                    XElement outputElement = parametersElement.Element("output");
                    if (outputElement != null)
                    {
                        // Output ranks restart at 1, independently of the inputs. The 0 passed as
                        // server rank never reaches the constructor, because Parameter.FromXML
                        // maps every out parameter to a null server rank.
                        var paramRank = 1;
                        foreach (XElement paramElement in outputElement.Elements("param"))
                        {
                            try
                            {
                                result.Parameters.Add(Parameter.FromXML(formatVersion, paramElement, "out", paramRank++, 0, coreScript));
                            }
                            catch (ArgumentException ex)
                            {
                                throw new ArgumentException(string.Format("Error parsing output argument XML for interface '{0}'", name), ex);
                            }
                        }
                    }
                }
            }
            else
            {
                throw new ArgumentException(string.Format("Unsupported interface definition format '{0}", formatVersion));
            }

            return result;
        }

        /// <summary>
        /// Accepts either an interfaces wrapper, whose interface children are each parsed, or a
        /// single interface element as the root. The root name is compared ignoring case, but child
        /// elements must be named exactly interface. The first invalid interface throws out of
        /// AddRange, so no list is returned for a partly valid document. An empty wrapper yields an
        /// empty list.
        /// </summary>
        public static List<Interface> AllFromXML(int formatVersion, XElement rootElement)
        {
            var result = new List<Interface>();
            if (formatVersion == 1)
            {
                if (rootElement.Name.LocalName.Equals("interfaces", StringComparison.OrdinalIgnoreCase))
                {
                    result.AddRange(rootElement.Elements("interface").Select(interfaceNode => FromXML(formatVersion, interfaceNode)));
                }
                else if (rootElement.Name.LocalName.Equals("interface", StringComparison.OrdinalIgnoreCase))
                {
                    result.Add(FromXML(formatVersion, rootElement));
                }
                else
                {
                    throw new ArgumentException("No root interface(s) element detected in interface definition XML");
                }
            }
            else
            {
                throw new ArgumentException(string.Format("Unsupported interface XML version '{0}'", formatVersion));
            }
            return result;
        }

        /// <summary>
        /// The instance form of the static check below, using this object's name and version.
        /// </summary>
        public bool Exists(SqlConnection connection, SqlTransaction transaction)
        {
            return Exists(connection, transaction, Name, Version);
        }

        public static bool Exists(SqlConnection connection, SqlTransaction transaction, string name, int version)
        {
            // Returns true when at least one row matches. The version is compared in its stored
            // form, so looking for version 2 queries InterfaceVersion "V2".
            using (var command = new SqlCommand("SELECT [InterfaceName],[InterfaceVersion] FROM [Interface] WHERE [InterfaceName] = @name AND [InterfaceVersion] = @version", connection, transaction))
            {
                command.Parameters.Add("name", SqlDbType.NVarChar, 50).Value = name;
                command.Parameters.Add("version", SqlDbType.NVarChar, 10).Value = VersionString(version);
                using (SqlDataReader reader = command.ExecuteReader())
                {
                    return reader.Read();
                }
            }
        }

        public bool UsedByNameInAny(SqlConnection connection, SqlTransaction transaction, string[] contractTypePrefixes)
        {
            return UsedByNameInAny(connection, transaction, Name, contractTypePrefixes);
        }

        /// <summary>
        /// Checks every contract type linked to the interface name, whatever the interface version.
        /// It returns true as soon as one contract type name starts with any prefix, ignoring case:
        /// prefix "abc" matches "ABCOrder". An empty prefix array returns false without querying.
        /// </summary>
        public static bool UsedByNameInAny(SqlConnection connection, SqlTransaction transaction, string interfaceName, string[] contractTypePrefixes)
        {
            if (contractTypePrefixes.Length == 0)
            {
                return false;
            }

            using (var command = new SqlCommand("SELECT [ContractTypeName] FROM [ContractTypeInterface] WHERE [InterfaceName] = @name", connection, transaction))
            {
                command.Parameters.Add("name", SqlDbType.NVarChar, 50).Value = interfaceName;
                using (SqlDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        string contractTypeName = reader.GetString(0);
                        if (contractTypePrefixes.Any(ctp => contractTypeName.StartsWith(ctp, StringComparison.OrdinalIgnoreCase)))
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Removes the interface along with other rows carrying its name and version. Parameters go
        /// first, then ApiPrivileges rows, then ContractTypeInterface rows, and finally the
        /// Interface row. If the final delete still hits a foreign-key error, it becomes an
        /// InvalidOperationException saying the interface is in use. Zero affected rows only print
        /// warnings to standard error. Every command runs on the given transaction, so the caller
        /// decides whether partial deletions are committed.
        /// </summary>
        public void DeleteFromContractTypes(SqlConnection connection, SqlTransaction transaction)
        {
            DeleteParameters(connection, transaction);

            using (var command = new SqlCommand("DELETE FROM [ApiPrivileges] WHERE [InterfaceName] = @name AND [InterfaceVersion] = @version", connection, transaction))
            {
                command.Parameters.Add("name", SqlDbType.NVarChar, 50).Value = Name;
                command.Parameters.Add("version", SqlDbType.NVarChar, 10).Value = VersionString(Version);
                try
                {
                    // ExecuteNonQuery returns the affected row count, so 0 means there were no
                    // privilege rows for this version. That case is reported but not treated as an
                    // error.
                    if (command.ExecuteNonQuery() == 0)
                    {
                        Console.Error.WriteLine(string.Format("WARNING: Attempted to delete interface '{0}' ({1}) from Api Privileges, but no records were affected", Name, VersionString(Version)));
                    }
                }
                catch (SqlException)
                {
                    throw;
                }
            }
            using (var command = new SqlCommand("DELETE FROM [ContractTypeInterface] WHERE [InterfaceName] = @name AND [InterfaceVersion] = @version", connection, transaction))
            {
                command.Parameters.Add("name", SqlDbType.NVarChar, 50).Value = Name;
                command.Parameters.Add("version", SqlDbType.NVarChar, 10).Value = VersionString(Version);
                try
                {
                    if (command.ExecuteNonQuery() == 0)
                    {
                        Console.Error.WriteLine(string.Format("WARNING: Attempted to delete interface '{0}' ({1}) from Contract Types, but no records were affected", Name, VersionString(Version)));
                    }
                }
                catch (SqlException)
                {
                    throw;
                }
            }
            using (var command = new SqlCommand("DELETE FROM [Interface] WHERE [InterfaceName] = @name AND [InterfaceVersion] = @version", connection, transaction))
            {
                command.Parameters.Add("name", SqlDbType.NVarChar, 50).Value = Name;
                command.Parameters.Add("version", SqlDbType.NVarChar, 10).Value = VersionString(Version);
                try
                {
                    if (command.ExecuteNonQuery() == 0)
                    {
                        Console.Error.WriteLine(string.Format("WARNING: Attempted to delete interface '{0}' ({1}), but no records were affected", Name, VersionString(Version)));
                    }
                }
                catch (SqlException ex)
                {
                    // Only errors classed by IsForeignKeyConstraintError are translated. Any other
                    // SQL error is rethrown unchanged.
                    if (ex.IsForeignKeyConstraintError())
                    {
                        throw new InvalidOperationException(string.Format("Could not delete interface '{0}' ({1}) because it is in use", Name, VersionString(Version)));
                    }
                    throw;
                }
            }
        }

        /// <summary>
        /// Unlike DeleteFromContractTypes, this leaves ApiPrivileges and ContractTypeInterface rows
        /// in place. Removing an interface that is still linked elsewhere can therefore fail on the
        /// final delete and be reported as in use. Parameter rows are removed first, on the same
        /// transaction.
        /// </summary>
        public void Delete(SqlConnection connection, SqlTransaction transaction)
        {
            DeleteParameters(connection, transaction);
            using (var command = new SqlCommand("DELETE FROM [Interface] WHERE [InterfaceName] = @name AND [InterfaceVersion] = @version", connection, transaction))
            {
                command.Parameters.Add("name", SqlDbType.NVarChar, 50).Value = Name;
                command.Parameters.Add("version", SqlDbType.NVarChar, 10).Value = VersionString(Version);
                try
                {
                    if (command.ExecuteNonQuery() == 0)
                    {
                        Console.Error.WriteLine(string.Format("WARNING: Attempted to delete interface '{0}' ({1}), but no records were affected", Name, VersionString(Version)));
                    }
                }
                catch (SqlException ex)
                {
                    if (ex.IsForeignKeyConstraintError())
                    {
                        throw new InvalidOperationException(string.Format("Could not delete interface '{0}' ({1}) because it is in use", Name, VersionString(Version)));
                    }
                    throw;
                }
            }
        }

        /// <summary>
        /// Removes every InterfaceParam row for this name and version. The affected count is
        /// ignored because an interface may have no parameters. Delete, DeleteFromContractTypes and
        /// Update all call this before touching the Interface row.
        /// </summary>
        void DeleteParameters(SqlConnection connection, SqlTransaction transaction)
        {
            using (var command = new SqlCommand("DELETE FROM [InterfaceParam] WHERE [InterfaceName] = @name AND [InterfaceVersion] = @version", connection, transaction))
            {
                command.Parameters.Add("name", SqlDbType.NVarChar, 50).Value = Name;
                command.Parameters.Add("version", SqlDbType.NVarChar, 10).Value = VersionString(Version);
                command.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Replaces the stored definition. It deletes all stored parameters, overwrites the
        /// Interface row's columns and re-inserts every entry of Parameters, so the database ends
        /// up holding exactly this object's parameter list. Name and version select the row and are
        /// not changed. If no row matches, it throws after the parameter rows were already deleted
        /// in the transaction, leaving rollback to the caller.
        /// </summary>
        public void Update(SqlConnection connection, SqlTransaction transaction)
        {
            DeleteParameters(connection, transaction);

            // Update interface
            using (
                var command =
                    new SqlCommand(
                        "UPDATE [Interface] SET [InterfaceType]=@type,[RequiresSessionState]=@requiresession,[ItpServerService]=@corescript,[CreatesSessionState]=@setsession,[Legacy]=@legacy WHERE [InterfaceName] = @name AND [InterfaceVersion] = @version",
                        connection, transaction))
            {
                command.Parameters.Add("name", SqlDbType.NVarChar, 50).Value = Name;
                command.Parameters.Add("version", SqlDbType.NVarChar, 10).Value = VersionString(Version);
                command.Parameters.Add("type", SqlDbType.NVarChar, 50).Value = Type;
                command.Parameters.Add("requiresession", SqlDbType.Bit).Value = RequireSession;
                // ADO.NET treats a null parameter Value as a missing parameter, so a null script
                // must become DBNull.Value. The cast to object lets ?? combine a string with
                // DBNull.
                command.Parameters.Add("corescript", SqlDbType.NVarChar, 50).Value = (object) CoreScript ?? DBNull.Value;
                command.Parameters.Add("setsession", SqlDbType.Bit).Value = SetSession;
                command.Parameters.Add("legacy", SqlDbType.Bit).Value = UseLegacySessionId;

                if (command.ExecuteNonQuery() == 0)
                {
                    throw new InvalidOperationException(string.Format("Failed to update interface '{0}' ({1}) in database; no rows affected", Name, VersionString(Version)));
                }
            }

            InsertParameters(connection, transaction);
        }

        /// <summary>
        /// Builds a Parameter from explicit ranks and validates it in the Parameter constructor. No
        /// rank is computed here, so the caller supplies what FromXML would otherwise work out.
        /// </summary>
        public void AddParameter(string name, string type, bool optional, int paramRank, int? itpServerParamRank, string direction)
        {
            Parameters.Add(new Parameter(name, type, optional, paramRank, itpServerParamRank, direction));
        }

        /// <summary>
        /// An immutable description of one interface argument. All fields are readonly and set only
        /// in the constructor, which validates XML and database values the same way.
        /// </summary>
        public class Parameter
        {
            public readonly string Name;
            public readonly string Type;
            public readonly bool Optional;
            /// <summary>
            /// A 1-based position among parameters of the same direction.
            /// </summary>
            public readonly int ParamRank;
            /// <summary>
            /// The position among non-document input parameters. From XML it is null for outputs,
            /// for document parameters and for interfaces without a core script. A null value is
            /// stored as SQL NULL.
            /// </summary>
            public readonly int? ItpServerParamRank;
            /// <summary>
            /// Holds in or out as assigned by Interface.FromXML, stored as given without
            /// lowercasing.
            /// </summary>
            public readonly string Direction;

            public Parameter(string name, string type, bool optional, int paramRank, int? itpServerParamRank, string direction)
            {
                if (string.IsNullOrWhiteSpace(name))
                {
                    throw new ArgumentException("Missing or empty parameter name");
                }
                if (name.Length > 50)
                {
                    throw new ArgumentException(string.Format("Name '{0}' for interface parameter is too long, max {1} characters", name, 50));
                }
                if (string.IsNullOrWhiteSpace(type))
                {
                    throw new ArgumentException(string.Format("Missing or empty type for parameter '{0}'", name));
                }
                if (type.Length > 50)
                {
                    throw new ArgumentException(string.Format("Type '{0}' for interface parameter '{1}' is too long, max {2} characters", type, name, 50));
                }
                if (string.IsNullOrWhiteSpace(direction))
                {
                    throw new ArgumentException(string.Format("Missing or empty value for direction for parameter '{0}'", name));
                }
                if (direction.Length > 10)
                {
                    throw new ArgumentException(string.Format("Direction '{0}' for interface parameter '{1}' is too long, max {2} characters", direction, name, 10));
                }
                // Both ranks are 1-based. A null server rank is allowed, so only a supplied zero
                // or negative value fails.
                if (paramRank <= 0 || (itpServerParamRank.HasValue && itpServerParamRank.Value <= 0))
                {
                    throw new ArgumentException(
                        string.Format("Invalid parameter rank values '{0}','{1}' for type for parameter '{2}', they must be greater than 0 if given", paramRank, itpServerParamRank, name));
                }
                Name = name;
                // Type is lowercased so the document checks and the exact type comparison in
                // CanUpdateToWithoutBreaking behave without regard to case. Name and direction
                // keep their case.
                Type = type.ToLower();
                Optional = optional;
                ParamRank = paramRank;
                ItpServerParamRank = itpServerParamRank;
                Direction = direction;
            }

            /// <summary>
            /// Parses one param element: a name element, a required optional attribute, and a type
            /// element whose value must be in allowedTypesV1. The direction, rank and server rank
            /// come from the caller, and parentCoreScript decides whether a server rank is kept at
            /// all.
            /// </summary>
            public static Parameter FromXML(int formatVersion, XElement paramElement, string direction, int paramRank, int itpServerParamRank, string parentCoreScript)
            {
                // Do the first level of validation
                string name = null;
                string type = null;
                var optional = false;

                if (formatVersion == 1)
                {
                    XElement nameElement = paramElement.Element("name");
                    if (nameElement == null)
                    {
                        throw new ArgumentException("Missing name element in interface parameter XML");
                    }
                    name = nameElement.Value;

                    XAttribute optionalAttribute = paramElement.Attribute("optional");
                    if (optionalAttribute == null)
                    {
                        throw new ArgumentException(string.Format("Missing optional attribute in XML for interface parameter '{0}'", name));
                    }
                    // The attribute named optional must itself be present, and its value must
                    // parse as a boolean through TryParseAsXMLBool.
                    if (!optionalAttribute.Value.TryParseAsXMLBool(out optional))
                    {
                        throw new ArgumentException(string.Format("Invalid boolean value '{0}' for optional attribute in XML for interface parameter '{1}'", optionalAttribute.Value, name));
                    }

                    XElement typeElement = paramElement.Element("type");
                    if (typeElement == null)
                    {
                        throw new ArgumentException(string.Format("Missing type element in XML for interface parameter '{0}'", name));
                    }
                    // Lowercased before the lookup so that "Document" matches document.
                    type = typeElement.Value.ToLower();
                    if (!allowedTypesV1.Contains(type))
                    {
                        throw new ArgumentException(string.Format("Unknown type '{0}' for parameter '{1} in XML for interface parameter. Allowed values: {2}'",
                                                                   type, name, string.Join(", ", allowedTypesV1)));
                    }
                }
                else
                {
                    throw new ArgumentException(string.Format("Unsupported interface parameter XML version '{0}'", formatVersion));
                }

                try
                {
                    // The conditional operator binds more loosely than ||, so the whole OR chain
                    // is the condition. The server rank becomes null for out parameters, for
                    // document parameters, or when the interface has no core script, and is kept
                    // otherwise. For example, an in name parameter with server rank 2 under a
                    // non-empty core script keeps 2.
                    return new Parameter(name, type, optional, paramRank, direction.Equals("out", StringComparison.OrdinalIgnoreCase) ||
                                                                          type.Equals("document", StringComparison.OrdinalIgnoreCase) || string.IsNullOrEmpty(parentCoreScript) ? (int?) null : itpServerParamRank,
                                          direction);
                }
                catch (ArgumentException ex)
                {
                    throw new ArgumentException("Error creating interface parameter from XML", ex);
                }
            }

            /// <summary>
            /// The whitelist of V1 parameter types, all lowercase, compared after the XML value is
            /// lowercased.
            /// </summary>
            static readonly string[] allowedTypesV1 = new[] { "boolean", "document", "interactiveresult", "ltburi", "message", "name", "repositoryobjectname", "url" };
        }

        /// <summary>
        /// Adds a new Interface row from this object's properties, then writes each parameter
        /// through InsertParameters on the same transaction.
        /// </summary>
        public void Insert(SqlConnection connection, SqlTransaction transaction)
        {
            using (
                var command =
                    new SqlCommand(
                        "INSERT INTO [Interface] ([InterfaceName],[InterfaceVersion],[InterfaceType],[RequiresSessionState],[ItpServerService],[CreatesSessionState],[Legacy]) VALUES(@name,@version,@type,@requiresession,@corescript,@setsession,@legacy)",
                        connection, transaction))
            {
                command.Parameters.Add("name", SqlDbType.NVarChar, 50).Value = Name;
                command.Parameters.Add("version", SqlDbType.NVarChar, 10).Value = VersionString(Version);
                command.Parameters.Add("type", SqlDbType.NVarChar, 50).Value = Type;
                command.Parameters.Add("requiresession", SqlDbType.Bit).Value = RequireSession;
                command.Parameters.Add("corescript", SqlDbType.NVarChar, 50).Value = (object) CoreScript ?? DBNull.Value;
                command.Parameters.Add("setsession", SqlDbType.Bit).Value = SetSession;
                command.Parameters.Add("legacy", SqlDbType.Bit).Value = UseLegacySessionId;

                // Throwing here stops InsertParameters from running when no interface row was
                // added.
                if (command.ExecuteNonQuery() == 0)
                {
                    throw new InvalidOperationException(string.Format("Failed to insert interface '{0}' ({1}) into database; no rows affected", Name, VersionString(Version)));
                }
            }

            InsertParameters(connection, transaction);
        }

        /// <summary>
        /// Issues one INSERT per parameter, in list order. A null ItpServerParamRank is written as
        /// DBNull so the column holds SQL NULL. If any row fails, it throws and leaves the earlier
        /// rows in the open transaction.
        /// </summary>
        void InsertParameters(SqlConnection connection, SqlTransaction transaction)
        {
            foreach (Parameter currentParameter in Parameters)
            {
                using (
                    var command =
                        new SqlCommand(
                            "INSERT INTO [InterfaceParam] ([InterfaceName],[InterfaceVersion],[ParamName],[ParamDirection],[ParamRank],[ParamType],[ItpServerParamRank],[Optional]) VALUES(@interfacename,@interfaceversion,@name,@direction,@rank,@type,@corerank,@optional)",
                            connection, transaction))
                {
                    command.Parameters.Add("interfacename", SqlDbType.NVarChar, 50).Value = Name;
                    command.Parameters.Add("interfaceversion", SqlDbType.NVarChar, 10).Value = VersionString(Version);
                    command.Parameters.Add("name", SqlDbType.NVarChar, 50).Value = currentParameter.Name;
                    command.Parameters.Add("direction", SqlDbType.NVarChar, 10).Value = currentParameter.Direction;
                    command.Parameters.Add("rank", SqlDbType.Int).Value = currentParameter.ParamRank;
                    command.Parameters.Add("type", SqlDbType.NVarChar, 50).Value = currentParameter.Type;
                    command.Parameters.Add("optional", SqlDbType.Bit).Value = currentParameter.Optional;
                    if (currentParameter.ItpServerParamRank.HasValue)
                    {
                        command.Parameters.Add("corerank", SqlDbType.Int).Value = currentParameter.ItpServerParamRank.Value;
                    }
                    else
                    {
                        command.Parameters.Add("corerank", SqlDbType.Int).Value = DBNull.Value;
                    }

                    if (command.ExecuteNonQuery() == 0)
                    {
                        throw new InvalidOperationException(string.Format("Failed to insert parameter '{0}' for direction '{1}' for interface '{2}' ({3}) into database; no rows affected", currentParameter.Name,
                                                                           currentParameter.Direction, Name, VersionString(Version)));
                    }
                }
            }
        }

        /// <summary>
        /// Reads every name and version pair into memory and closes that reader before FromSQL
        /// opens its own readers on the same connection. The Select is evaluated lazily: FromSQL
        /// runs only when the result is enumerated, so the connection and transaction must still be
        /// usable then, and each new enumeration queries again.
        /// </summary>
        public static IEnumerable<Interface> AllFromSQL(SqlConnection connection, SqlTransaction transaction)
        {
            List<Tuple<string, string>> interfaceRecords = new List<Tuple<string, string>>();
            using (var command = new SqlCommand("SELECT [InterfaceName],[InterfaceVersion] FROM [Interface]", connection, transaction))
            using (SqlDataReader reader = command.ExecuteReader())
            {
                while (reader.Read())
                {
                    interfaceRecords.Add(new Tuple<string, string>(reader.GetString(0), reader.GetString(1)));
                }
            }

            return interfaceRecords.Select(interfaceRecord => FromSQL(connection, transaction, interfaceRecord.Item1, interfaceRecord.Item2));
        }

        public static Interface FromSQL(SqlConnection connection, SqlTransaction transaction, string name, string version)
        {
            int versionInt;
            // Strips every run of non-digits before parsing, so a stored "V12" gives 12. A string
            // with no digits becomes empty and throws. The other overload then turns 12 back into
            // "V12" for its queries.
            if (!int.TryParse(Regex.Replace(version, @"\D+", ""), out versionInt))
            {
                throw new ArgumentException(string.Format("Version string '{0}' for interface '{1}' has no valid integer", version, name));
            }

            return FromSQL(connection, transaction, name, versionInt);
        }

        /// <summary>
        /// Loads the Interface row, then every InterfaceParam row for the same name and version. A
        /// missing interface throws InvalidOperationException, while invalid stored values throw
        /// ArgumentException from the constructors. Parameters are added in whatever order the
        /// query returns them, since there is no ORDER BY. CanUpdateToWithoutBreaking sorts its own
        /// copies.
        /// </summary>
        public static Interface FromSQL(SqlConnection connection, SqlTransaction transaction, string name, int version)
        {
            // Retrieve interface base info
            Interface result;
            using (var command = new SqlCommand("SELECT [InterfaceType],[RequiresSessionState],[ItpServerService],[CreatesSessionState],[Legacy] FROM [Interface] WHERE [InterfaceName] = @name AND [InterfaceVersion] = @version", connection, transaction))
            {
                command.Parameters.Add("name", SqlDbType.NVarChar, 50).Value = name;
                command.Parameters.Add("version", SqlDbType.NVarChar, 10).Value = VersionString(version);
                using (SqlDataReader reader = command.ExecuteReader())
                {
                    if (reader.Read())
                    {
                        try
                        {
                            // Columns map by position from the SELECT: 0 is the type, 1
                            // RequiresSessionState gives requireSession, 2 ItpServerService gives
                            // coreScript (DBNull becomes null), 3 CreatesSessionState gives
                            // setSession, and 4 Legacy gives useLegacySessionId. Empty core
                            // scripts are permitted here because rows without a script hold NULL.
                            result = new Interface( null, name, version, reader.GetString(0), reader.GetBoolean(4), reader.GetBoolean(1), reader.GetBoolean(3),
                                                    reader.IsDBNull(2) ? null : reader.GetString(2), allowEmptyCoreScript: true);
                        }
                        catch (ArgumentException ex)
                        {
                            throw new ArgumentException(string.Format("Could not retrieve interface '{0}' ({1}) from database", name, VersionString(version)), ex);
                        }
                    }
                    else
                    {
                        // Absence is reported as InvalidOperationException, while invalid stored
                        // data is reported as ArgumentException.
                        throw new InvalidOperationException(string.Format("Cannot retrieve interface '{0}' ({1}) from database, because it does not exist", name, VersionString(version)));
                    }
                }
            }

            // Retrieve params
            using (
                var command =
                    new SqlCommand(
                        "SELECT [ParamName],[ParamDirection],[ParamRank],[ParamType],[ItpServerParamRank],[Optional] FROM [InterfaceParam] WHERE [InterfaceName] = @name AND [InterfaceVersion] = @version",
                        connection, transaction))
            {
                command.Parameters.Add("name", SqlDbType.NVarChar, 50).Value = name;
                command.Parameters.Add("version", SqlDbType.NVarChar, 10).Value = VersionString(version);
                using (SqlDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        try
                        {
                            // Columns map by position to the constructor arguments: 0 name, 3
                            // type, 5 optional, 2 rank, 4 server rank (DBNull becomes null) and 1
                            // direction.
                            result.Parameters.Add(new Parameter(reader.GetString(0), reader.GetString(3), reader.GetBoolean(5), reader.GetInt32(2), reader.IsDBNull(4) ? (int?) null : reader.GetInt32(4),
                                                                 reader.GetString(1)));
                        }
                        catch (ArgumentException ex)
                        {
                            throw new ArgumentException(string.Format("Could not retrieve parameter for interface '{0}' ({1}) from database", name, VersionString(version)), ex);
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Lists every contract type name and version pair linked to exactly this interface name
        /// and version, unlike UsedByNameInAny, which ignores the version. An empty list means
        /// there are no links.
        /// </summary>
        public List<Tuple<string, string>> UsedBy(SqlConnection connection, SqlTransaction transaction)
        {
            var result = new List<Tuple<string, string>>();
            using (
                var command =
                    new SqlCommand(
                        "SELECT [ContractTypeName],[ContractTypeVersion] FROM [ContractTypeInterface] WHERE [InterfaceName] = @name AND [InterfaceVersion] = @version",
                        connection, transaction))
            {
                command.Parameters.Add("name", SqlDbType.NVarChar, 50).Value = Name;
                command.Parameters.Add("version", SqlDbType.NVarChar, 10).Value = VersionString(Version);
                using (SqlDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        result.Add(new Tuple<string, string>(reader.GetString(0), reader.GetString(1)));
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Collects every incompatibility rather than stopping at the first, and returns true only
        /// when the list is empty. Type, core script, legacy flag and session flags must stay the
        /// same. Existing parameters must keep their name, direction, type and both ranks, and must
        /// not change from optional to required. New parameters must be optional and ranked after
        /// every existing one in their direction. The out list is always assigned.
        /// </summary>
        public bool CanUpdateToWithoutBreaking(Interface newInterface, out List<string> incompatibilityMessages)
        {
            var messages = new List<string>();
            // Check interface
            if (!Type.Equals(newInterface.Type, StringComparison.OrdinalIgnoreCase))
            {
                // Show the external type instead if possible, as this is very confusing otherwise
                string orgType = Type;
                // Only the new interface's format version decides whether XML names are printed.
                // An interface loaded from the database has none, so the stored type names are
                // printed as they are.
                string newType = newInterface.Type;
                if (newInterface.FormatVersion != null)
                {
                    switch (newInterface.FormatVersion.Value)
                    {
                        case 1:
                            // A reverse lookup by stored type. When nothing matches,
                            // FirstOrDefault returns a default pair whose Key is null, so ?? keeps
                            // the stored name. Core and administration both store itpserver, so
                            // either name may be shown for it.
                            orgType = externalToInternalTypesV1.FirstOrDefault(kvp => kvp.Value.Item1.Equals(orgType, StringComparison.OrdinalIgnoreCase)).Key ?? orgType;
                            newType = externalToInternalTypesV1.FirstOrDefault(kvp => kvp.Value.Item1.Equals(newType, StringComparison.OrdinalIgnoreCase)).Key ?? newType;
                            break;
                        default:
                            throw new InvalidOperationException(string.Format("Unknown format version {0} for interface XML", newInterface.FormatVersion.Value));
                    }
                }
                messages.Add(string.Format("Interface type cannot change from '{0}' to '{1}'", orgType, newType));
            }
            var existingCoreScript = CoreScript ?? string.Empty; // In this case null must be an empty string
            var newCoreScript = newInterface.CoreScript ?? string.Empty; // In this case null must be an empty string
            // Compared ignoring case, so Run and RUN count as the same script.
            if (!existingCoreScript.Equals(newCoreScript, StringComparison.OrdinalIgnoreCase))
            {
                messages.Add(string.Format("Interface Core script cannot change from '{0}' to '{1}'", existingCoreScript, newCoreScript));
            }
            if (UseLegacySessionId != newInterface.UseLegacySessionId)
            {
                messages.Add(string.Format("Interface legacy session id flag cannot change from '{0}' to '{1}'", UseLegacySessionId, newInterface.UseLegacySessionId));
            }
            // Without a format version, only SetSession picks the label: true gives create, and
            // anything else, including both flags false, gives require.
            if (SetSession != newInterface.SetSession || RequireSession != newInterface.RequireSession)
            {
                // Show the external sessionVariable instead if possible, as this is very confusing otherwise
                var externalSessionSpec = SetSession ? "create" : "require";
                var newSessionSpec = newInterface.SetSession ? "create" : "require";
                if (newInterface.FormatVersion != null)
                {
                    switch (newInterface.FormatVersion.Value)
                    {
                        case 1:
                            // Tuple.Equals compares the components, so the pair (RequireSession,
                            // SetSession) finds its XML name; for example, (false,false) finds
                            // none.
                            externalSessionSpec = sessionSpecToFlagsV1.FirstOrDefault(kvp => kvp.Value.Equals(new Tuple<bool, bool>(RequireSession, SetSession))).Key ?? externalSessionSpec;
                            newSessionSpec = sessionSpecToFlagsV1.FirstOrDefault(kvp => kvp.Value.Equals(new Tuple<bool, bool>(newInterface.RequireSession, newInterface.SetSession))).Key ?? newSessionSpec;
                            break;
                        default:
                            throw new InvalidOperationException(string.Format("Unknown format version {0} for interface XML", newInterface.FormatVersion.Value));
                    }
                }
                messages.Add(string.Format("Interface session specifier cannot change from '{0}' to '{1}'", externalSessionSpec, newSessionSpec));
            }

            // Check ranks and directions
            var thisParameters = Parameters.OrderBy(param => param.Direction).ThenBy(param => param.ParamRank).ToList();
            // Sorting by direction and then rank puts in parameters before out ones, each group in
            // rank order. This mostly sets the order of the messages, since maxRanks only needs
            // the maximum.
            var newParameters = newInterface.Parameters.OrderBy(param => param.Direction).ThenBy(param => param.ParamRank).ToList();
            // Holds the highest existing rank per direction, filled while the existing parameters
            // are scanned. Its keys are the two directions FromXML assigns. Existing in ranks 1
            // and 2 give maxRanks["in"] = 2.
            var maxRanks = new Dictionary<string, int>{{"in", 0}, {"out", 0}};
            foreach (Parameter currentParameter in thisParameters)
            {
                // Check all parameters in this interface version against new interface
                maxRanks[currentParameter.Direction] = Math.Max(maxRanks[currentParameter.Direction], currentParameter.ParamRank);
                // Parameters are matched by name and direction ignoring case, not by position, so
                // a renamed parameter appears as one missing and one added.
                Parameter newParameter = newParameters.FirstOrDefault(param => currentParameter.Name.Equals(param.Name, StringComparison.OrdinalIgnoreCase) &&
                                                                                currentParameter.Direction.Equals(param.Direction, StringComparison.OrdinalIgnoreCase));
                if (newParameter == null)
                {
                    messages.Add(string.Format("Parameter '{0}' in direction '{1}' is missing", currentParameter.Name, currentParameter.Direction));
                    // A missing parameter skips the remaining checks, because they need its
                    // counterpart.
                    continue;
                }
                // Changing from required to optional is accepted; only the change from optional to
                // required is reported.
                if (currentParameter.Optional && !newParameter.Optional)
                {
                    messages.Add(string.Format("Parameter '{0}' in direction '{1}' cannot become required", currentParameter.Name, currentParameter.Direction));
                }
                // The types are compared exactly, but both were lowercased by the Parameter
                // constructor, so case alone never counts as a change.
                if (!currentParameter.Type.Equals(newParameter.Type))
                {
                    messages.Add(string.Format("Parameter '{0}' in direction '{1}' cannot change type from '{2}' to '{3}'", currentParameter.Name, currentParameter.Direction, currentParameter.Type, newParameter.Type));
                }
                // The rank and the server rank must both stay the same. A null server rank is
                // printed as -1, as in '2,-1' to '3,-1'.
                if (currentParameter.ParamRank != newParameter.ParamRank ||
                    currentParameter.ItpServerParamRank != newParameter.ItpServerParamRank)
                {
                    messages.Add(
                        string.Format("Parameter '{0}' in direction '{1}' cannot change position from '{2},{3}' to '{4},{5}'",
                                       currentParameter.Name, currentParameter.Direction, currentParameter.ParamRank, currentParameter.ItpServerParamRank ?? -1, newParameter.ParamRank,
                                       newParameter.ItpServerParamRank ?? -1));
                }
            }
            foreach (Parameter newParameter in newParameters)
            {
                // Check all parameters in new interface against this interface
                Parameter currentParameter = thisParameters.FirstOrDefault(param => newParameter.Name.Equals(param.Name, StringComparison.OrdinalIgnoreCase) &&
                                                                                    newParameter.Direction.Equals(param.Direction, StringComparison.OrdinalIgnoreCase));
                if (currentParameter == null)
                {
                    // New parameter
                    if (!newParameter.Optional)
                    {
                        messages.Add(string.Format("Cannot add non-optional parameter '{0}' for direction '{1}'", newParameter.Name, newParameter.Direction));
                    }
                    // A new parameter must rank above every existing one in its direction. With
                    // existing in ranks 1 and 2, a new optional parameter at rank 3 passes, while
                    // one at rank 2 is reported as inserted in the middle, even though it is
                    // optional.
                    if (newParameter.ParamRank <= maxRanks[newParameter.Direction])
                    {
                        messages.Add(string.Format("Cannot insert parameter '{0}' for direction '{1}' into the middle of existing parameters", newParameter.Name, newParameter.Direction));
                    }
                }
            }
            incompatibilityMessages = messages;
            return messages.Count == 0;
        }
    }
}
