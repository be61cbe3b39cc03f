/*
 * Models a contract type: a named, versioned record with a Contract Manager API version, a type,
 * an HTTP web app and a list of referenced interfaces. It is moved between XML definitions, SQL
 * Server tables and in-memory checks. XML parsing flows from AllFromXML through FromXML to
 * InterfaceReference.FromXML, and every validation failure surfaces as an ArgumentException
 * wrapped with the contract type's context. All database methods run on a connection and
 * transaction supplied by the caller and store versions as "V"-prefixed strings. Insert and Update
 * write the ContractType row and then rewrite its ContractTypeInterface rows, while the delete
 * methods clear referencing tables before the main row. CanUpdateToWithoutBreaking and
 * HasCorrectInterfaces report problems as message lists rather than throwing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using System.Data.SqlClient;
using System.Data;
using System.Text.RegularExpressions;

namespace ManageCM
{
    public class ContractType
    {
        public string Name { get; private set; }

        public int Version { get; private set; }

        public int CMAPIVersion { get; private set; }

        public string Type { get; private set; }

        public string HttpWebApp { get; private set; }

        /// <summary>
        /// The five-argument constructor starts this list empty, and FromXML, FromSQL and
        /// AddInterface fill it. The name-and-version constructor does not assign it.
        /// </summary>
        public List<InterfaceReference> Interfaces { get; private set; }

        /// <summary>
        /// Produces the database form of a version, for example 3 becomes "V3". Every SQL parameter
        /// for a contract type version is built this way, into an NVarChar(10) column.
        /// </summary>
        public static string VersionString( int version )
        {
            return String.Format( "V{0}", version );
        }

        /// <summary>
        /// Uses the same "V"-prefixed form as VersionString, for example 2 becomes "V2". The result
        /// is stored in the ContractManagerAPIVersion column.
        /// </summary>
        public static string CMAPIVersionString( int version )
        {
            return String.Format( "V{0}", version );
        }

        /// <summary>
        /// Validates every field before assigning anything, so a thrown ArgumentException leaves no
        /// half-built object. The length limits match the parameter sizes used in the SQL commands:
        /// 50 for the name and web app, 10 for version strings. Type has no length check.
        /// </summary>
        public ContractType( string name,
            int version,
            int cmApiVersion,
            string type,
            string httpWebApp )
        {
            if ( String.IsNullOrWhiteSpace( name ) )
              throw new ArgumentException( "Missing or empty contract type name" );
            if ( name.Length > 50 )
                throw new ArgumentException( String.Format( "Name '{0}' for contract type is too long, max {1} characters", name, 50 ) );
            if ( version <= 0 )
                throw new ArgumentException( String.Format( "Invalid value '{0}' for version for contract type '{1}', it must be higher than 0", version, name ) );
            // The limit is checked on the formatted string, not the number. 999999999 gives
            // "V999999999" (10 characters) and is accepted, while any version from 1000000000
            // upward gives 11 characters and is rejected.
            if ( ContractType.VersionString( version ).Length > 10 )
                throw new ArgumentException( String.Format( "Version '{0}' for contract type '{1}' is too long, max {2} characters", ContractType.VersionString( version ), name, 10 ) );
            if ( cmApiVersion <= 0 )
                throw new ArgumentException( String.Format( "Invalid value '{0}' for CM API version for contract type '{1}', it must be higher than 0", cmApiVersion, name ) );
            if ( ContractType.CMAPIVersionString( cmApiVersion ).Length > 10 )
                throw new ArgumentException( String.Format( "CMAPIVersion '{0}' for contract type '{1}' is too long, max {2} characters", ContractType.CMAPIVersionString( cmApiVersion ), name, 10 ) );
            if ( String.IsNullOrWhiteSpace( type ) )
              throw new ArgumentException( String.Format( "Missing or empty type for contract type '{0}'", name ) );
            if ( String.IsNullOrWhiteSpace( httpWebApp ) )
              throw new ArgumentException( String.Format( "Missing or empty http web app for contract type '{0}'", name ) );
            if ( httpWebApp.Length > 50 )
                throw new ArgumentException( String.Format( "HttpWebApp '{0}' for contract type '{1}' is too long, max {2} characters", httpWebApp, name, 50 ) );

            Name = name;
            Version = version;
            CMAPIVersion = cmApiVersion;
            Type = type;
            HttpWebApp = httpWebApp;
            Interfaces = new List<InterfaceReference>();
        }

        /// <summary>
        /// Builds an instance keyed only by name and version, with the same checks as the full
        /// constructor for those two values. CMAPIVersion stays 0 and Type and HttpWebApp stay
        /// null. Exists and Delete use only Name and Version.
        /// </summary>
        public ContractType( string name, int version )
        {
            if ( String.IsNullOrWhiteSpace( name ) )
              throw new ArgumentException( "Missing or empty contract type name" );
            if ( name.Length > 50 )
                throw new ArgumentException( String.Format( "Name '{0}' for contract type is too long, max {1} characters", name, 50 ) );
            if ( version <= 0 )
                throw new ArgumentException( String.Format( "Invalid value '{0}' for version for contract type '{1}', it must be higher than 0", version, name ) );
            if ( ContractType.VersionString( version ).Length > 10 )
              throw new ArgumentException( String.Format( "Version '{0}' for contract type '{1}' is too long, max {2} characters", ContractType.VersionString( version ), name, 10 ) );

            Name = name;
            Version = version;
        }


        /// <summary>
        /// Only format version 1 is understood. It requires name, version and type child elements,
        /// and type must be a key of Interface.ExternalToInternalTypeMapV1. It also requires an
        /// interfaces element with at least one interface child. The first missing or invalid piece
        /// throws, so a contract type is never returned partially filled.
        /// </summary>
        public static ContractType FromXML( int formatVersion, XElement contractTypeElement )
        {
            String name = null;
            int version = 0;
            int cmApiVersion = 0;
            String type = null;
            String httpWebApp = null;
            if ( formatVersion == 1 )
            {
                // Format 1 XML carries no Contract Manager API version, so every contract type
                // read from it gets API version 1.
                cmApiVersion = 1;
                var nameElement = contractTypeElement.Element( "name" );
                if ( nameElement == null )
                    throw new ArgumentException( "Missing name element in XML for contract type" );
                name = nameElement.Value;
                var versionElement = contractTypeElement.Element( "version" );
                if ( versionElement == null )
                    throw new ArgumentException( String.Format( "Missing version element in XML for contract type '{0}'", name ) );
                if ( !int.TryParse( versionElement.Value, out version ) )
                    throw new ArgumentException( String.Format( "Value '{0}' for version in XML for contract type '{1}' is not a valid integer", versionElement.Value, name ) );
                var typeElement = contractTypeElement.Element( "type" );
                if ( typeElement == null )
                    throw new ArgumentException( String.Format( "Missing type element in XML for contract type '{0}'", name ) );
                // The type is lowercased before the key lookup. The stored Type is then the mapped
                // internal value, not the text from the XML.
                type = typeElement.Value.ToLower();
                if ( !Interface.ExternalToInternalTypeMapV1.Keys.Contains( type ) )
                    throw new ArgumentException( String.Format( "Invalid type '{0}' in XML for contract type '{1}'. Possible values: {2}", type, name, String.Join( ", ", Interface.ExternalToInternalTypeMapV1.Keys ) ) );
                type = Interface.ExternalToInternalTypeMapV1[type];
                // The web app is derived from the mapped type rather than read from XML:
                // "itponline" gives "OnLine" and any other type gives "ITPi".
                httpWebApp = type.Equals( "itponline", StringComparison.OrdinalIgnoreCase ) ? "OnLine" : "ITPi";
            }
            else
                throw new ArgumentException( String.Format( "Unsupported contract type XML version '{0}'", formatVersion ) );

            ContractType obj;
            try
            {
                // Constructor validation, such as a name over 50 characters or a version of 0, is
                // rethrown with the original exception kept as the inner exception.
                obj = new ContractType( name, version, cmApiVersion, type, httpWebApp );
            }
            catch ( ArgumentException e )
            {
                throw new ArgumentException( "Error creating Contract Type from XML", e );
            }

            if ( formatVersion == 1 )
            {
                // An empty interface list is rejected here, although the constructor and the
                // database paths accept one.
                var interfacesRoot = contractTypeElement.Element( "interfaces" );
                if ( interfacesRoot == null )
                    throw new ArgumentException( String.Format( "Missing interfaces element in XML for contract type '{0}'", name ) );
                var interfaceElements = interfacesRoot.Elements( "interface" ).ToList();
                if ( interfaceElements.Count == 0 )
                    throw new ArgumentException( String.Format( "No interface elements in XML for contract type '{0}'", name ) );
                foreach ( XElement interfaceElement in interfaceElements )
                {
                    try
                    {
                        // Each reference is validated by InterfaceReference.FromXML. The first bad
                        // one aborts the whole contract type, and the contract name is added to
                        // the message.
                        obj.Interfaces.Add( InterfaceReference.FromXML( formatVersion, interfaceElement ) );
                    }
                    catch ( ArgumentException e )
                    {
                        throw new ArgumentException( String.Format( "Error constructing interface reference from XML for contract type '{0}'", name ), e );
                    }
                }
            }
            else
                throw new ArgumentException( String.Format( "Unsupported contract type XML version '{0}'", formatVersion ) );

            return obj;
        }

        /// <summary>
        /// Accepts either a "contracttypes" wrapper or a single "contracttype" root. The root name
        /// is matched ignoring case, but the child lookup with Elements("contracttype") is
        /// case-sensitive. A wrapper with no matching children yields an empty list.
        /// </summary>
        public static List<ContractType> AllFromXML( int formatVersion, XElement rootElement )
        {
            var contractTypes = new List<ContractType>();
            if ( formatVersion == 1 )
            {
                if ( rootElement.Name.LocalName.Equals( "contracttypes", StringComparison.OrdinalIgnoreCase ) )
                {
                    // AddRange enumerates the lazy Select at once, so a parse error in any child
                    // throws here and no list is returned.
                    contractTypes.AddRange( rootElement.Elements( "contracttype" ).Select( ( contractTypeNode => ContractType.FromXML( formatVersion, contractTypeNode ) ) ) );
                }
                else if ( rootElement.Name.LocalName.Equals( "contracttype", StringComparison.OrdinalIgnoreCase ) )
                    contractTypes.Add( ContractType.FromXML( formatVersion, rootElement ) );
                else
                    throw new ArgumentException( "No root contracttype(s) element detected in contract type definition XML" );
            }
            else
                throw new ArgumentException( String.Format( "Unsupported contract type XML version '{0}'", formatVersion ) );

            return contractTypes;
        }

        /// <summary>
        /// Validation comes from the InterfaceReference constructor. Adding the same name and
        /// version twice is not prevented.
        /// </summary>
        public void AddInterface( string name, int version )
        {
            Interfaces.Add( new InterfaceReference( name, version ) );
        }

        public bool Exists( SqlConnection connection, SqlTransaction transaction )
        {
            return Exists( connection, transaction, Name, Version );
        }

        /// <summary>
        /// Returns true as soon as one matching row is read. The integer version is sent as its "V"
        /// string so that it matches the stored form.
        /// </summary>
        public static bool Exists( SqlConnection connection,
            SqlTransaction transaction,
            string name,
            int version )
        {
            using ( var command =
                new SqlCommand(
                    "SELECT [ContractTypeName],[ContractTypeVersion] FROM [ContractType] WHERE [ContractTypeName] = @name AND [ContractTypeVersion] = @version",
                    connection,
                    transaction ) )
            {
                command.Parameters.Add( "name", SqlDbType.NVarChar, 50 ).Value = name;
                command.Parameters.Add( "version", SqlDbType.NVarChar, 10 ).Value =
                    VersionString( version );
                using ( var reader = command.ExecuteReader() )
                {
                    return reader.Read();
                }
            }
        }

        /// <summary>
        /// Rows in ItpInstanceContractType and ContractTypeInterface are removed first so that they
        /// do not block the ContractType delete. All three statements run in the caller's
        /// transaction, so the caller decides whether a partial failure is rolled back.
        /// </summary>
        public void Delete( SqlConnection connection, SqlTransaction transaction )
        {
            DeleteItpInstanceReferences( connection, transaction );
            DeleteInterfaceReferences( connection, transaction );
            using ( var command =
                new SqlCommand(
                    "DELETE FROM [ContractType] WHERE [ContractTypeName] = @name AND [ContractTypeVersion] = @version",
                    connection,
                    transaction ) )
            {
                command.Parameters.Add( "name", SqlDbType.NVarChar, 50 ).Value = Name;
                command.Parameters.Add( "version", SqlDbType.NVarChar, 10 ).Value =
                    VersionString( Version );
                try
                {
                    // Finding no row is not an error here. It only prints a warning to standard
                    // error and the method returns normally.
                    if ( command.ExecuteNonQuery() == 0 )
                        Console.Error.WriteLine(
                            String.Format(
                                "WARNING: Attempted to delete contract type '{0}' ({1}), but no records were affected",
                                Name, VersionString( Version ) ) );
                }
                catch ( SqlException e )
                {
                    // A foreign-key violation means some other table still references this
                    // contract type, and it is turned into an "in use" InvalidOperationException.
                    // Any other SqlException is rethrown with its stack trace kept.
                    if ( e.IsForeignKeyConstraintError() )
                        throw new InvalidOperationException(
                            String.Format( "Could not delete contract type '{0}' ({1}) because it is in use", Name,
                                VersionString( Version ) ) );
                    throw;
                }
            }
        }

        /// <summary>
        /// Works like Delete, but also removes the contract type's rows from ApiPrivileges and
        /// ContractContractType before the main row. As a result, only references in other tables
        /// can still cause the "in use" error.
        /// </summary>
        public void DeleteFromContracts( SqlConnection connection, SqlTransaction transaction )
        {
            DeleteItpInstanceReferences( connection, transaction );
            DeleteInterfaceReferences( connection, transaction );

            //Referneces in API Privileges
            using ( var command =
                new SqlCommand(
                    "DELETE FROM [ApiPrivileges] WHERE [ContractTypeName] = @name AND [ContractTypeVersion] = @version",
                    connection,
                    transaction ) )
            {
                command.Parameters.Add( "name", SqlDbType.NVarChar, 50 ).Value = Name;
                command.Parameters.Add( "version", SqlDbType.NVarChar, 10 ).Value =
                    VersionString( Version );
                try
                {
                    if ( command.ExecuteNonQuery() == 0 )
                        Console.Error.WriteLine(
                            String.Format(
                                "WARNING: Attempted to delete contract type '{0}' ({1})  from Api Privileges , but no records were affected",
                                Name, VersionString( Version ) ) );
                }
                catch ( SqlException )
                {
                    throw;
                }
            }
            //Referneces in Contracts
            using ( var command =
                new SqlCommand(
                    "DELETE FROM [ContractContractType] WHERE [ContractTypeName] = @name AND [ContractTypeVersion] = @version",
                    connection,
                    transaction ) )
            {
                command.Parameters.Add( "name", SqlDbType.NVarChar, 50 ).Value = Name;
                command.Parameters.Add( "version", SqlDbType.NVarChar, 10 ).Value =
                    VersionString( Version );
                try
                {
                    if ( command.ExecuteNonQuery() == 0 )
                        Console.Error.WriteLine(
                            String.Format(
                                "WARNING: Attempted to delete contract type '{0}' ({1})  from contracts , but no records were affected",
                                Name, VersionString( Version ) ) );
                }
                catch ( SqlException )
                {
                    throw;
                }
            }


            using ( var command =
                new SqlCommand(
                    "DELETE FROM [ContractType] WHERE [ContractTypeName] = @name AND [ContractTypeVersion] = @version",
                    connection,
                    transaction ) )
            {
                command.Parameters.Add( "name", SqlDbType.NVarChar, 50 ).Value = Name;
                command.Parameters.Add( "version", SqlDbType.NVarChar, 10 ).Value =
                    VersionString( Version );
                try
                {
                    if ( command.ExecuteNonQuery() == 0 )
                        Console.Error.WriteLine(
                            String.Format(
                                "WARNING: Attempted to delete contract type '{0}' ({1}), but no records were affected",
                                Name, VersionString( Version ) ) );
                }
                catch ( SqlException e )
                {
                    if ( e.IsForeignKeyConstraintError() )
                        throw new InvalidOperationException(
                            String.Format( "Could not delete contract type '{0}' ({1}) because it is in use", Name,
                                VersionString( Version ) ) );
                    throw;
                }
            }
        }

        /// <summary>
        /// Removes all interface links for this name and version. The affected row count is
        /// ignored, because a contract type with no links is normal.
        /// </summary>
        private void DeleteInterfaceReferences( SqlConnection connection, SqlTransaction transaction )
        {
            using ( var command =
                new SqlCommand(
                    "DELETE FROM [ContractTypeInterface] WHERE [ContractTypeName] = @name AND [ContractTypeVersion] = @version",
                    connection,
                    transaction ) )
            {
                command.Parameters.Add( "name", SqlDbType.NVarChar, 50 ).Value = Name;
                command.Parameters.Add( "version", SqlDbType.NVarChar, 10 ).Value =
                    VersionString( Version );
                command.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Like DeleteInterfaceReferences, this ignores how many rows were removed, so it can run
        /// when no instance references exist.
        /// </summary>
        private void DeleteItpInstanceReferences( SqlConnection connection, SqlTransaction transaction )
        {
            using ( var command =
                new SqlCommand(
                    "DELETE FROM [ItpInstanceContractType] WHERE [ContractTypeName] = @name AND [ContractTypeVersion] = @version",
                    connection,
                    transaction ) )
            {
                command.Parameters.Add( "name", SqlDbType.NVarChar, 50 ).Value = Name;
                command.Parameters.Add( "version", SqlDbType.NVarChar, 10 ).Value =
                    VersionString( Version );
                command.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Name and version are the key and are never changed. Only the API version and web app
        /// columns are rewritten. Interface links are replaced wholesale: every old link is deleted
        /// before the update, then the current Interfaces list is inserted again.
        /// </summary>
        public void Update( SqlConnection connection, SqlTransaction transaction )
        {
            DeleteInterfaceReferences( connection, transaction );
            using (
                var command =
                    new SqlCommand(
                        "UPDATE [ContractType] SET [ContractManagerAPIVersion]=@apiversion,[InteractiveHttpApp]=@interactiveapp WHERE [ContractTypeName] = @name AND [ContractTypeVersion] = @version",
                        connection, transaction ) )
            {
                command.Parameters.Add( "name", SqlDbType.NVarChar, 50 ).Value = Name;
                command.Parameters.Add( "version", SqlDbType.NVarChar, 10 ).Value =
                    ContractType.VersionString( Version );
                command.Parameters.Add( "apiversion", SqlDbType.NVarChar, 10 ).Value =
                    ContractType.CMAPIVersionString( CMAPIVersion );
                command.Parameters.Add( "interactiveapp", SqlDbType.NVarChar, 50 ).Value =
                    HttpWebApp;
                // No matching row makes the whole update throw. The earlier link deletion is
                // undone only if the caller rolls back the transaction.
                if ( command.ExecuteNonQuery() == 0 )
                    throw new InvalidOperationException(
                        String.Format(
                            "Failed to update contract type '{0}' ({1}) in database; no rows affected",
                            Name, VersionString( Version ) ) );
            }
            InsertInterfaceReferences( connection, transaction );
        }

        /// <summary>
        /// The ContractType row is written before its interface links so that the links refer to an
        /// existing row. Type is not stored in any column. Readers such as FromSQL take it as a
        /// parameter instead.
        /// </summary>
        public void Insert( SqlConnection connection, SqlTransaction transaction )
        {
            using (
                var command =
                    new SqlCommand(
                        "INSERT INTO [ContractType] ([ContractTypeName],[ContractTypeVersion],[ContractManagerAPIVersion],[InteractiveHttpApp]) VALUES(@name,@version,@apiversion,@interactiveapp)",
                        connection, transaction ) )
            {
                command.Parameters.Add( "name", SqlDbType.NVarChar, 50 ).Value = Name;
                command.Parameters.Add( "version", SqlDbType.NVarChar, 10 ).Value =
                    ContractType.VersionString( Version );
                command.Parameters.Add( "apiversion", SqlDbType.NVarChar, 10 ).Value =
                    ContractType.CMAPIVersionString( CMAPIVersion );
                command.Parameters.Add( "interactiveapp", SqlDbType.NVarChar, 50 ).Value =
                    HttpWebApp;
                if ( command.ExecuteNonQuery() == 0 )
                    throw new InvalidOperationException(
                        String.Format(
                            "Failed to insert contract type '{0}' ({1}) into database; no rows affected",
                            Name, VersionString( Version ) ) );
            }
            InsertInterfaceReferences( connection, transaction );
        }

        /// <summary>
        /// Issues one INSERT per reference, in list order. The interface version is formatted by
        /// Interface.VersionString, and duplicates in Interfaces are sent as separate inserts.
        /// </summary>
        private void InsertInterfaceReferences( SqlConnection connection, SqlTransaction transaction )
        {
            foreach ( var interfaceReference in Interfaces )
            {
                using ( var command =
                    new SqlCommand(
                        "INSERT INTO [ContractTypeInterface] ([ContractTypeName],[ContractTypeVersion],[InterfaceName],[InterfaceVersion]) VALUES(@ctname,@ctversion,@interfacename,@interfaceversion)",
                        connection, transaction ) )
                {
                    command.Parameters.Add( "ctname", SqlDbType.NVarChar, 50 ).Value = Name;
                    command.Parameters.Add( "ctversion", SqlDbType.NVarChar, 10 ).Value =
                        VersionString( Version );
                    command.Parameters.Add( "interfacename", SqlDbType.NVarChar, 50 ).Value =
                        interfaceReference.Name;
                    command.Parameters.Add( "interfaceversion", SqlDbType.NVarChar, 10 )
                        .Value =
                        Interface.VersionString( interfaceReference.Version );
                    if ( command.ExecuteNonQuery() == 0 )
                        throw new
                            InvalidOperationException(
                                String.Format(
                                    "Failed to insert interface '{0}' ({1}) for contract type '{2}' ({3}) into database; no rows affected",
                                    interfaceReference.Name, Interface.VersionString( interfaceReference.Version ), Name,
                                    ContractType.VersionString( Version ) ) );
                }
            }
        }

        /// <summary>
        /// All keys are read into tempList before any further query runs, so the first reader is
        /// closed before FromSQL opens its own readers on the same connection. The returned
        /// sequence is lazy: each FromSQL query runs only when the item is enumerated, so the
        /// connection and transaction must still be open at that time. Every item gets the type
        /// "itpserver".
        /// </summary>
        public static IEnumerable<ContractType> AllFromSQL( SqlConnection connection, SqlTransaction transaction )
        {
            var tempList = new List<Tuple<String, String>>();
            using ( var command =
                new SqlCommand(
                    "SELECT [ContractTypeName],[ContractTypeVersion] FROM [ContractType]",
                    connection,
                    transaction ) )
            {
                using ( var reader = command.ExecuteReader() )
                {
                    while ( reader.Read() )
                    {
                        tempList.Add( new Tuple<string, string>( reader.GetString( 0 ), reader.GetString( 1 ) ) );
                    }
                }
            }
            return
                tempList.Select(
                    contractTypeRecord =>
                        FromSQL( connection, transaction, contractTypeRecord.Item1, contractTypeRecord.Item2,
                            "itpserver" ) );
        }

        public static ContractType FromSQL( SqlConnection connection, SqlTransaction transaction, string name, string version, string type  )
        {
            int versionInt;
            // Removing every non-digit turns the stored "V12" into "12" and then 12. A string with
            // no digits leaves "", which fails TryParse and throws.
            if ( !int.TryParse( Regex.Replace( version, @"\D+", "" ), out versionInt) )
                throw new ArgumentException( String.Format( "Version string '{0}' for interface '{1}' has no valid integer", version, name ) );
            return ContractType.FromSQL( connection, transaction, name, versionInt, type: type );
        }

        /// <summary>
        /// The first query loads the API version and web app, and a missing row throws
        /// InvalidOperationException. The second query loads the interface links. The first reader
        /// is disposed by its using block before the second command executes, so only one reader is
        /// open at a time. The type argument is passed through unchanged.
        /// </summary>
        public static ContractType FromSQL( SqlConnection connection, SqlTransaction transaction, string name, int version , string type)
        {
            ContractType obj;
            using (var command = new SqlCommand("SELECT [ContractManagerAPIVersion],[InteractiveHttpApp] FROM [ContractType] WHERE [ContractTypeName] = @name AND [ContractTypeVersion] = @version", connection, transaction))
            {
                command.Parameters.Add("name", SqlDbType.NVarChar, 50).Value = name;
                command.Parameters.Add("version", SqlDbType.NVarChar, 10).Value =
                    VersionString(version);
                using (var reader = command.ExecuteReader())
                {
                    if (!reader.Read())
                        throw new
                            InvalidOperationException(
                            String.Format("Cannot retrieve interface '{0}' ({1}) from database, because it does not exist", name, VersionString(version)));
                    try
                    {
                        int cmApiVersion;
                        // The stored API version is parsed the same way as the contract version,
                        // for example "V1" becomes 1. An unparsable value and any constructor
                        // rejection both end up in the wrapped ArgumentException below.
                        if ( !int.TryParse( Regex.Replace( reader.GetString( 0 ), @"\D+", "" ), out cmApiVersion ) )
                            throw new ArgumentException( String.Format( "Could not parse Contract Manager API Version value '{0}' from database for contract type '{1}' ({2})", reader.GetString( 0 ), name, VersionString( version ) ) );
                        obj = new ContractType( name, version, cmApiVersion, type, reader.GetString( 1 ) );
                    }
                    catch ( ArgumentException e )
                    {
                        throw new ArgumentException( String.Format( "Could not retrieve interface '{0}' ({1}) from database", name, VersionString( version ) ), e );
                    }
                }
            }
            using ( var command = new SqlCommand( "SELECT [InterfaceName],[InterfaceVersion] FROM [ContractTypeInterface] WHERE [ContractTypeName] = @name AND [ContractTypeVersion] = @version", connection, transaction ) )
            {
                command.Parameters.Add( "name", SqlDbType.NVarChar, 50 ).Value = name;
                command.Parameters.Add( "version", SqlDbType.NVarChar, 10 ).Value = VersionString( version );
                using ( var reader = command.ExecuteReader() )
                {
                    while ( reader.Read() )
                    {
                        try
                        {
                            int interfaceVersion;
                            // Each link's version goes through the same digit stripping. One bad
                            // row aborts the load, with the contract type's name and version in
                            // the message.
                            if ( !int.TryParse( Regex.Replace( reader.GetString( 1 ), @"\D+", "" ), out interfaceVersion ) )
                                throw new ArgumentException( String.Format( "Could not parse interface version value '{0}' from database for contract type '{1}' ({2})", reader.GetString( 1 ), name, VersionString( version ) ) );
                            obj.Interfaces.Add( new InterfaceReference( reader.GetString( 0 ), interfaceVersion ) );
                        }
                        catch ( ArgumentException e )
                        {
                            throw new ArgumentException( String.Format( "Could not retrieve interface reference for contract type '{0}' ({1}) from database", name, VersionString( version ) ), e );
                        }
                    }
                }
            }
            return obj;
        }

        /// <summary>
        /// Each current interface must appear in the new contract type with a name that matches
        /// ignoring case and exactly the same version. Extra interfaces in the new one are allowed.
        /// For example, current {A 1, B 2} against new {a 1, B 3} reports B at version 2 as missing
        /// and returns false. Each missing interface is reported both as a message and as a (name,
        /// formatted version) pair.
        /// </summary>
        public bool CanUpdateToWithoutBreaking( ContractType newContractType, out List<string> incompatibilityMessages, out List<Tuple<string, string>> missingInterfaces  )
        {
            var messages = new List<string>();
            missingInterfaces = new List<Tuple<string, string>>();
            foreach ( var currentInterface in this.Interfaces )
            {
                var newInterface =
                    newContractType.Interfaces.FirstOrDefault(
                        newInter =>
                        newInter.Name.Equals( currentInterface.Name, StringComparison.OrdinalIgnoreCase ) &&
                        newInter.Version == currentInterface.Version );
                if ( newInterface == null )
                {
                    missingInterfaces.Add(new Tuple<string, string>(currentInterface.Name, Interface.VersionString(currentInterface.Version)));
                    messages.Add( String.Format( "Interface '{0}' ({1}) is missing",
                        currentInterface.Name, Interface.VersionString( currentInterface.Version ) ) );
                }
            }
            incompatibilityMessages = messages;
            return messages.Count == 0;
        }

        /// <summary>
        /// Loads every referenced interface from the database first. A failed load throws, with the
        /// contract type added to the message, instead of becoming an incompatibility message. Only
        /// the type rules that follow produce messages, and the method returns true when none
        /// apply.
        /// </summary>
        public bool HasCorrectInterfaces( SqlConnection connection, SqlTransaction transaction, out List<string> incompatibilityMessages )
        {
            var messages = new List<string>();
            var interfaces = new List<Interface>();
            foreach ( var ifaceReference in Interfaces )
            {
                try
                {
                    interfaces.Add( Interface.FromSQL( connection, transaction, ifaceReference.Name,
                        ifaceReference.Version ) );
                }
                catch ( Exception e )
                {
                    throw new Exception( String.Format("Failed to retrieve full interface '{0}' ({1}) for contract type '{2}' ({3})", ifaceReference.Name, Interface.VersionString(ifaceReference.Version), this.Name, ContractType.VersionString(this.Version)), e);
                }
            }
            foreach ( var iface in interfaces )
            {
                // An "itpserver" contract type accepts only "itpserver" or "itprepository"
                // interfaces. An "itpi" contract type rejects "itponline" interfaces, and an
                // "itponline" contract type rejects "itpi" ones. Contract types of any other type
                // are not checked.
                if (
                    this.Type.Equals( "itpserver", StringComparison.OrdinalIgnoreCase )
                    && !iface.Type.Equals( "itpserver", StringComparison.OrdinalIgnoreCase ) && !iface.Type.Equals("itprepository", StringComparison.OrdinalIgnoreCase))
                    messages.Add( String.Format( "Interface '{0}' ({1}) has invalid type; contract type '{2}' ({3}) may only contain Core interfaces", iface.Name, Interface.VersionString(iface.Version), this.Name, ContractType.VersionString( this.Version ) ) );
                else if (
                this.Type.Equals( "itpi", StringComparison.OrdinalIgnoreCase )
                    && iface.Type.Equals( "itponline", StringComparison.OrdinalIgnoreCase ) )
                    messages.Add( String.Format( "Interface '{0}' ({1}) has invalid type; contract type '{2}' ({3}) may only contain ComposerUI-for-HTML5 or Core interfaces",
                        iface.Name, Interface.VersionString( iface.Version ), this.Name, ContractType.VersionString( this.Version ) ) );
                else if (
                this.Type.Equals( "itponline", StringComparison.OrdinalIgnoreCase )
                    && iface.Type.Equals( "itpi", StringComparison.OrdinalIgnoreCase ) )
                    messages.Add( String.Format( "Interface '{0}' ({1}) has invalid type; contract type '{2}' ({3}) may only contain ComposerUI-for-J2EE or Core interfaces",
                        iface.Name, Interface.VersionString( iface.Version ), this.Name, ContractType.VersionString( this.Version ) ) );
            }
            incompatibilityMessages = messages;
            return messages.Count == 0;
        }

        /// <summary>
        /// An immutable name and version pair naming one interface used by a contract type. The
        /// name must be non-blank and at most 50 characters, and the version must be above 0.
        /// </summary>
        public class InterfaceReference
        {
            public readonly string Name;
            public readonly int Version;

            public InterfaceReference( string name, int version )
            {
                if ( String.IsNullOrWhiteSpace( name ) )
                    throw new ArgumentException( "Missing or empty name for interface in contract type" );
                if (name.Length > 50)
                    throw new ArgumentException(String.Format("Name '{0}' for interface in contract type is too long, max {1} characters", name, 50));
                if ( version <= 0 )
                    throw new ArgumentException( String.Format( "Invalid value '{0}' for version for interface '{1}' in contract type, it must be higher than 0", version, name ) );
                Name = name;
                Version = version;
            }

            /// <summary>
            /// Joins the name and version with a "V" and no separator, for example ("abc", 3)
            /// becomes "abcV3".
            /// </summary>
            public string getCompoundName()
            {
                return string.Format("{0}V{1}",Name, Version);
            }

            /// <summary>
            /// Only format version 1 is supported. It requires name and version child elements, and
            /// version must parse as an integer. Constructor rejections, such as version 0, are
            /// wrapped with the original as the inner exception.
            /// </summary>
            public static InterfaceReference FromXML( int formatVersion, XElement interfaceElement )
            {
                String name = null;
                int version = 0;
                if ( formatVersion == 1 )
                {
                    var nameElement = interfaceElement.Element( "name" );
                    if ( nameElement == null )
                        throw new ArgumentException( "Missing name element in XML for interface in contract type definition" );
                    name = nameElement.Value;
                    var versionElement = interfaceElement.Element( "version" );
                    if ( versionElement == null )
                        throw new ArgumentException( String.Format( "Missing version element in XML for interface '{0}' in contract type definition", name ) );
                    if ( !int.TryParse( versionElement.Value, out version ) )
                        throw new ArgumentException( String.Format( "Value '{0}' for version element in XML for interface '{1}' in contract type definition is not a valid integer", versionElement.Value, name ) );
                }
                else
                    throw new ArgumentException( String.Format( "Unsupported contract type interface XML version '{0}'", formatVersion ) );

                try
                {
                    return new InterfaceReference( name, version );
                }
                catch ( ArgumentException e )
                {
                    throw new ArgumentException( "Error creating contract type interface from XML", e );
                }
            }
        }
    }
}
