/*
 * Checks whether a database login is fit for an installation, on SQL Server or Oracle.
 * CreateConnection builds a connection for each check: ODBC for the default flavor, and the native
 * SqlClient or OracleClient provider otherwise. The connection is opened and handed to the vendor
 * branch. On SQL Server the login must hold db_owner, plus ALTER TRACE server-wide for the runtime
 * flavor; for the schema check it must have dbo as its default schema. On Oracle, the required
 * privileges and package execute grants live in two instance dictionaries that start false and are
 * set to true while user, role and sub-role grants are read; the default tablespace quota is
 * checked after that.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data.Common;
using System.Data.SqlClient;
using System.Data.Odbc;
using System.Data.OracleClient;

namespace CheckDatabase
{
    /// <summary>
    /// Selects which permission set is checked. Default checks the base set over an ODBC
    /// connection. The two Output Management flavors use the native provider and add Oracle
    /// privileges, and the repository flavor adds the most. On SQL Server, only the runtime flavor
    /// adds a server-level permission.
    /// </summary>
    public enum CheckDatabaseFlavor
    {
        Default = 0,
        OutputManagementRuntime = 1,
        OutputManagementRepository = 2,
    }

    public class DatabaseConnection
    {
        private string myConnectionString;
        /// <summary>
        /// The raw type text is kept as given so that error messages can quote it.
        /// </summary>
        private string myDatabaseType;

        /// <summary>
        /// Parsed from the constructor's databaseType string. With unknown, native connection
        /// creation throws and the check methods return false.
        /// </summary>
        private enum DatabaseTypes
        {
            unknown = 0,
            SQLServer = 1,
            Oracle = 2
        }

        private DatabaseTypes dbType;

        /// <summary>
        /// Set when an UNLIMITED TABLESPACE privilege is seen during the privilege scan, or when
        /// the default tablespace quota is -1; when true, the free-space check is skipped. It is
        /// never reset, so it carries over to later checks on the same instance.
        /// </summary>
        private bool OracleUnlimitedTablespace;

        /// <summary>
        /// AddAdditionalPermissions adds these to OraclePermissions for both Output Management
        /// flavors.
        /// </summary>
        private static readonly string[] AdditionalOutputManagementOraclePermissions = { "ALTER SESSION", "CREATE VIEW", "CREATE PROCEDURE", "CREATE SEQUENCE" };

        /// <summary>
        /// Added on top of the previous list, only for the repository flavor.
        /// </summary>
        private static readonly string[] AdditionalOutputManagementRepositoryOraclePermissions = { "CREATE TYPE", "CREATE TRIGGER" };

        /// <summary>
        /// Packages on which the repository flavor requires EXECUTE rights; they seed
        /// OracleExecutionGrants.
        /// </summary>
        private static readonly string[] AdditionalOutputManagementRepositoryOracleExecutionGrants = { "DBMS_LOCK", "DBMS_LOB", "DBMS_OUTPUT", "CTX_DDL" };

        /// <summary>
        /// Threshold in megabytes; the free space on the default tablespace must be strictly
        /// greater than this.
        /// </summary>
        private int Min_Oracle_Free_Space = 60;

        // Maps a permission name to whether or not the user has been granted that privilege.
        private Dictionary<string, bool> OraclePermissions = new Dictionary<string, bool>(StringComparer.OrdinalIgnoreCase) { { "CREATE SESSION", false }, { "CREATE TABLE", false } };

        // Maps a package name to whether or not the user has already been granted execution rights
        // on the package.
        private Dictionary<string, bool> OracleExecutionGrants = new Dictionary<string, bool>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// Matches databaseType case-insensitively through ToLower against "sqlserver" and
        /// "oracle"; anything else gives unknown, which callers detect with KnownDatabaseType. A
        /// null databaseType throws NullReferenceException here.
        /// </summary>
        public DatabaseConnection(string connectionString, string databaseType)
        {
            ErrorCode = 0;
            myConnectionString = connectionString;
            myDatabaseType = databaseType;

            switch (myDatabaseType.ToLower())
            {
                case "sqlserver": dbType = DatabaseTypes.SQLServer; break;
                case "oracle": dbType = DatabaseTypes.Oracle; break;
                default: dbType = DatabaseTypes.unknown; break;
            }
        }

        public bool KnownDatabaseType() { return dbType != DatabaseTypes.unknown; }

        public int ErrorCode { get; set; }

        /// <summary>
        /// The default flavor gets an OdbcConnection whatever the database type, so its connection
        /// string must use ODBC syntax. Other flavors get SqlConnection or OracleConnection, and an
        /// unknown type throws InvalidOperationException. The caller owns the returned connection,
        /// which is not yet open, and must dispose it.
        /// </summary>
        private System.Data.Common.DbConnection CreateConnection(CheckDatabaseFlavor flavor)
        {
            if (flavor == CheckDatabaseFlavor.Default)
            {
                return new System.Data.Odbc.OdbcConnection(this.myConnectionString);
            }

            switch (this.dbType)
            {
                case DatabaseTypes.SQLServer: return new System.Data.SqlClient.SqlConnection(this.myConnectionString);
                case DatabaseTypes.Oracle: return new System.Data.OracleClient.OracleConnection(this.myConnectionString);
                default:
                    throw new System.InvalidOperationException("Cannot create connection for unknown DB type.");
            }
        }

        /// <summary>
        /// Opens a connection for the flavor and dispatches to the vendor check. Any exception is
        /// rethrown wrapped in a message naming the database type, so the caller can print the
        /// inner chain; this covers a failed open, SQL errors and the unknown-type
        /// InvalidOperationException. With the default flavor and an unknown type, neither branch
        /// runs and false is returned.
        /// </summary>
        public bool CheckPermisions(CheckDatabaseFlavor flavor)
        {
            try
            {
                using (System.Data.Common.DbConnection connection = this.CreateConnection(flavor))
                {
                    connection.Open();
                    if (dbType == DatabaseTypes.SQLServer)
                    {
                        return CheckSQLServerPermissions(connection, flavor);
                    }
                    else if (dbType == DatabaseTypes.Oracle)
                    {
                        return CheckOraclePermissions(connection, flavor);
                    }
                }
            }
            catch (Exception e)
            {
                throw new Exception(String.Format("Error while connecting to {0} database", myDatabaseType), e);
            }
            // Reached only when dbType is neither SQL Server nor Oracle.
            return false;
        }

        /// <summary>
        /// Always uses the default flavor, hence ODBC. Oracle has no schema rule here and passes
        /// once the connection opens; SQL Server requires dbo as the default schema. Errors are
        /// wrapped the same way as in CheckPermisions.
        /// </summary>
        public bool CheckShema()
        {
            try
            {
                using (System.Data.Common.DbConnection connection = this.CreateConnection(flavor: CheckDatabaseFlavor.Default))
                {
                    connection.Open();
                    if (dbType == DatabaseTypes.SQLServer)
                    {
                        return CheckSQLServerSchema(connection);
                    }
                    else if (dbType == DatabaseTypes.Oracle)
                    {
                        return true;
                    }
                }
            }
            catch (Exception e)
            {
                throw new Exception(String.Format("Error while connecting to {0} database", myDatabaseType), e);
            }

            return false;
        }

        /// <summary>
        /// Returns true only if the current user is a member of db_owner. Membership is read from
        /// sys.database_role_members for the principal whose name equals CURRENT_USER, and the role
        /// names found are printed to stderr.
        /// </summary>
        private bool CheckSQLServerRoles(System.Data.Common.DbConnection connection)
        {
            string GetRoleSQLStr = "SELECT pr2.name FROM sys.database_principals pr2 WHERE pr2.principal_id in (SELECT rm.role_principal_id FROM sys.database_role_members rm (NOLOCK) WHERE rm.member_principal_id = (SELECT pr.principal_id FROM sys.database_principals pr WHERE pr.name = (SELECT CURRENT_USER)))";

            bool isDbOwner = false;
            string strRoles = String.Empty;

            using (DbCommand cmd = connection.CreateCommand())
            {
                cmd.CommandText = GetRoleSQLStr;
                using (DbDataReader dr = cmd.ExecuteReader())
                {
                    if (!dr.HasRows)
                    {
                        Console.Error.WriteLine("Did not find any roles for user");
                    }
                    else
                    {
                        while (dr.Read())
                        {
                            string role = dr.GetString(0);
                            strRoles += role + ",";
                            if (role.Equals("db_owner", StringComparison.OrdinalIgnoreCase))
                            {
                                isDbOwner = true;
                            }
                        }

                        // Each role was appended with a trailing comma, and cutting at the last
                        // comma drops it: "db_owner,db_datareader," becomes
                        // "db_owner,db_datareader". This branch has read at least one row, so a
                        // comma is always present.
                        strRoles = strRoles.Remove(strRoles.LastIndexOf(','));
                        Console.Error.WriteLine("Found role(s) {0} for user", strRoles);
                    }
                }
            }

            return isDbOwner;
        }

        /// <summary>
        /// Takes a comma-separated list of server permission names and marks each one found when
        /// fn_my_permissions at SERVER scope returns it. It fails and lists the names that were not
        /// returned. Matching is case-insensitive, and a null or empty list passes. ToDictionary
        /// throws ArgumentException if the list names the same permission twice, even in different
        /// case.
        /// </summary>
        private bool CheckSQLServerWidePermissions(System.Data.Common.DbConnection connection, string serverPermissions)
        {
            if (String.IsNullOrEmpty(serverPermissions))
            {
                return true;
            }

            var permissions = serverPermissions.Split(',').ToDictionary(key => key, key => false, StringComparer.InvariantCultureIgnoreCase);

            string GetPermissionSQLStr = "SELECT permission_name FROM fn_my_permissions (NULL, 'SERVER')";

            using (DbCommand cmd = connection.CreateCommand())
            {
                cmd.CommandText = GetPermissionSQLStr;
                using (DbDataReader dr = cmd.ExecuteReader())
                {
                    if (!dr.HasRows)
                    {
                        Console.Error.WriteLine("Did not find any permissions for user");
                    }
                    else
                    {
                        while (dr.Read())
                        {
                            var permission = dr.GetString(0);
                            if (permissions.ContainsKey(permission))
                            {
                                permissions[permission] = true;
                            }
                        }
                    }
                }
            }

            // validate server-wide user permissions
            if (!permissions.Values.All(v => v))
            {
                Console.Error.WriteLine("Missing server-wide user permissions: {0}", String.Join(", ", permissions.Where(kvp => !kvp.Value).Select(kvp => kvp.Key)));
                return false;
            }

            return true;
        }

        /// <summary>
        /// Reads the default schema of the principal named CURRENT_USER and returns true only when
        /// it is dbo. The schema found goes to stdout, while the no-row message goes to stderr.
        /// </summary>
        private bool CheckSQLServerSchema(System.Data.Common.DbConnection connection)
        {
            bool isDboSchema = false;
            string GetSchemaSQLStr = "SELECT pr.default_schema_name FROM sys.database_principals pr WHERE pr.name = (SELECT CURRENT_USER)";
            using (DbCommand cmd = connection.CreateCommand())
            {
                cmd.CommandText = GetSchemaSQLStr;
                using (DbDataReader dr = cmd.ExecuteReader())
                {
                    if (!dr.HasRows)
                    {
                        Console.Error.WriteLine("Did not find any schema for user");
                    }
                    else
                    {
                        while (dr.Read())
                        {
                            string schema = dr.GetString(0);
                            Console.WriteLine("Found default schema {0} for user", schema);
                            if (schema.Equals("dbo", StringComparison.OrdinalIgnoreCase))
                            {
                                isDboSchema = true;
                            }
                        }
                    }
                }
            }
            return isDboSchema;
        }

        /// <summary>
        /// Every flavor needs db_owner, and the runtime flavor also needs ALTER TRACE at server
        /// level. The short-circuit &amp;&amp; skips the server query when db_owner is missing. The
        /// repository flavor adds nothing on SQL Server.
        /// </summary>
        private bool CheckSQLServerPermissions(System.Data.Common.DbConnection connection, CheckDatabaseFlavor flavor)
        {
            bool hasPermissions = CheckSQLServerRoles(connection);

            if (flavor == CheckDatabaseFlavor.OutputManagementRuntime)
            {
                hasPermissions = hasPermissions && CheckSQLServerWidePermissions(connection, serverPermissions: "ALTER TRACE");
            }

            return hasPermissions;
        }

        // In Oracle, both roles and privileges can be granted to users. Thus we have two methods to update
        // the permission dictionary.
        private void UpdatePermissions(string privilege)
        {
            // UNLIMITED TABLESPACE is not one of the required keys; it is noted here so that
            // CheckOracleTablespace can skip its quota and free-space queries.
            if (privilege.Equals("UNLIMITED TABLESPACE", StringComparison.OrdinalIgnoreCase))
            {
                OracleUnlimitedTablespace = true;
            }

            // Privileges not in the dictionary are ignored, so only the flavor's required set is
            // tracked; the dictionary's comparer makes the match case-insensitive.
            if (OraclePermissions.ContainsKey(privilege))
            {
                OraclePermissions[privilege] = true;
            }

            return;
        }

        private void UpdateExecutionGrants(string package)
        {
            // Packages not requested by the flavor are ignored, in the same way as unrequested
            // privileges.
            if (OracleExecutionGrants.ContainsKey(package))
            {
                OracleExecutionGrants[package] = true;
            }

            return;
        }

        private bool MissingPermissions()
        {
            // True while any required privilege is still unseen. It decides both the final verdict
            // and whether role traversal must go on.
            return OraclePermissions.ContainsValue(false);
        }

        private bool MissingExecutionGrants()
        {
            // With an empty dictionary this is false, so flavors without package requirements
            // pass.
            return OracleExecutionGrants.ContainsValue(false);
        }

        private bool HasAllPermissions()
        {
            bool missingPermissions = MissingPermissions();
            if (missingPermissions)
            {
                // Names each privilege still false, for example "CREATE TABLE", so that the user
                // can grant exactly what is missing.
                Console.Error.WriteLine("User is missing the following privileges: {0}", String.Join(", ", OraclePermissions.Where(kvp => !kvp.Value).Select(kvp => kvp.Key)));
            }

            return !missingPermissions;
        }

        private bool HasAllExecutionGrants()
        {
            bool missingGrants = MissingExecutionGrants();
            if (missingGrants)
            {
                // Names each requested package, such as DBMS_LOB, whose EXECUTE grant was not
                // found.
                Console.Error.WriteLine("User is missing execute rights on the following packages: {0}", String.Join(", ", OracleExecutionGrants.Where(kvp => !kvp.Value).Select(kvp => kvp.Key)));
            }

            return !missingGrants;
        }

        /// <summary>
        /// Treats the schema as already installed when the user's own tables include both T100 and
        /// T1500, compared case-insensitively; either table alone does not count.
        /// </summary>
        private bool ExistingInstallation(System.Data.Common.DbConnection connection)
        {
            bool containsT100Table = false;
            bool containsT1500Table = false;
            string GetTablenameSQLStr = "SELECT TABLE_NAME FROM USER_TABLES";
            using (DbCommand cmd = connection.CreateCommand())
            {
                cmd.CommandText = GetTablenameSQLStr;
                using (DbDataReader dr = cmd.ExecuteReader())
                {
                    while (dr.Read())
                    {
                        string tablename = dr.GetString(0);

                        if (tablename.Equals("T100", StringComparison.OrdinalIgnoreCase))
                        {
                            containsT100Table = true;
                        }
                        else if (tablename.Equals("T1500", StringComparison.OrdinalIgnoreCase))
                        {
                            containsT1500Table = true;
                        }
                    }
                }
            }

            return (containsT100Table && containsT1500Table);
        }

        // Make sure user has unlimited tablespace or enough space on default
        // tablespace to complete the package installation.
        private bool CheckOracleTablespace(System.Data.Common.DbConnection connection, CheckDatabaseFlavor flavor)
        {
            // Check first if user has any quota on default tablespace.
            if (OracleUnlimitedTablespace == false)
            {
                // A MAX_BYTES of -1 in USER_TS_QUOTAS means no quota limit, which counts the same
                // as the privilege. With no quota row, ExecuteScalar returns null, which is not
                // DBNull, and Convert.ToInt64(null) yields 0, so the user stays limited.
                string defaultTablespaceQuotaStr = "SELECT q.MAX_BYTES FROM USER_TS_QUOTAS q, USER_USERS us WHERE q.TABLESPACE_NAME = us.DEFAULT_TABLESPACE";
                using (DbCommand quotaCmd = connection.CreateCommand())
                {
                    quotaCmd.CommandText = defaultTablespaceQuotaStr;
                    long maxBytes = 0;
                    object maxBytesObj = quotaCmd.ExecuteScalar();
                    if (maxBytesObj != System.DBNull.Value)
                    {
                        maxBytes = Convert.ToInt64(maxBytesObj);
                    }

                    if (maxBytes == -1)
                    {
                        OracleUnlimitedTablespace = true;
                    }
                }
            }
            
            if (OracleUnlimitedTablespace == false)
            {
                // Without unlimited tablespace, more than Min_Oracle_Free_Space megabytes
                // must be free on the default tablespace.

                // For the default flavor, an existing installation (tables T100 and T1500
                // present) skips the free space check. For the Output Management flavors
                // the free space is always checked.
                if ((flavor != CheckDatabaseFlavor.Default) || !ExistingInstallation(connection))
                {
                    // Free space is the quota minus the used bytes, in megabytes. Example:
                    // MAX_BYTES 104857600 and BYTES 41943040 give 60, which fails because the test
                    // is <= 60, while 61 would pass. A missing row or a NULL result leaves
                    // freeSpace at 0 and fails.
                    string defaultTablespaceFreeStr = "SELECT (q.MAX_BYTES - q.BYTES) / (1024 * 1024) FROM USER_TS_QUOTAS q, USER_USERS us WHERE q.TABLESPACE_NAME = us.DEFAULT_TABLESPACE";
                    using (DbCommand freeCmd = connection.CreateCommand())
                    {
                        freeCmd.CommandText = defaultTablespaceFreeStr;
                        double freeSpace = 0;
                        object freeSpaceObj = freeCmd.ExecuteScalar();
                        if (freeSpaceObj != System.DBNull.Value)
                        {
                            freeSpace = Convert.ToDouble(freeSpaceObj);
                        }

                        bool lessThanMinSpaceRequired = (freeSpace <= Min_Oracle_Free_Space);
                        if (lessThanMinSpaceRequired)
                        {
                            Console.Error.WriteLine("Default tablespace available for user = ({0}M). At least ({1}M) tablespace needed. ", freeSpace, Min_Oracle_Free_Space);
                            return false;
                        }

                        return true;
                    }
                }
            }

            // Reached with unlimited tablespace, or for the default flavor on an existing
            // installation.
            return true;
        }

        // Roles can be granted to other roles.
        // In order to validate all permissions in such a scenario, we must recursively
        // traverse to sub-roles and check the granted privileges on those roles as well.
        private void CheckOracleRolePermissions(System.Data.Common.DbConnection connection, string role)
        {
            // ODBC binds parameters by position with "?", while OracleClient uses the named
            // ":role" placeholder. The parameter is named "role" in both cases, so one setup
            // serves both providers.
            string roleParameter = connection is System.Data.Odbc.OdbcConnection ? "?" : ":role";
            string rptRolePermissionsSQLStr = "SELECT PRIVILEGE FROM ROLE_SYS_PRIVS WHERE ROLE=" + roleParameter;
            using (DbCommand rpCmd = connection.CreateCommand())
            {
                rpCmd.CommandText = rptRolePermissionsSQLStr;
                DbParameter rpParam = rpCmd.CreateParameter();
                rpParam.ParameterName = "role";
                rpParam.DbType = System.Data.DbType.String;
                rpParam.Value = role;
                rpCmd.Parameters.Add(rpParam);

                using (System.Data.Common.DbDataReader rpReader = rpCmd.ExecuteReader())
                {
                    while (rpReader.Read())
                    {
                        string rPermission = rpReader.GetString(0); // Privilege
                        UpdatePermissions(rPermission);
                    }
                }
            }

            // Some users have privileges granted to their roles, whereas other has privileges granted to a
            // sub-role of their role.
            // The latter is common when a master-role has different sub-roles that supports all the needed privileges.
            // If the required privileges are not granted by the master-role,
            // then we continue to check the granted privileges on the sub-roles as well.
            if (MissingPermissions())
            {
                // Sub-roles are visited depth-first; each reads its own privileges and recurses
                // again only while something is still missing, so traversal stops once every
                // required privilege is found. An UNLIMITED TABLESPACE held only on a role not yet
                // visited at that point is not recorded, and the quota query decides instead.
                string roleRoleSQLStr = "SELECT GRANTED_ROLE FROM ROLE_ROLE_PRIVS WHERE ROLE=" + roleParameter;
                using (DbCommand rrCmd = connection.CreateCommand())
                {
                    rrCmd.CommandText = roleRoleSQLStr;
                    DbParameter rrParam = rrCmd.CreateParameter();
                    rrParam.ParameterName = "role";
                    rrParam.DbType = System.Data.DbType.String;
                    rrParam.Value = role;
                    rrCmd.Parameters.Add(rrParam);

                    using (System.Data.Common.DbDataReader rrReader = rrCmd.ExecuteReader())
                    {
                        while (rrReader.Read())
                        {
                            string subRole = rrReader.GetString(0);
                            CheckOracleRolePermissions(connection, subRole);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Reads privileges granted directly to the user first, and walks role grants from
        /// USER_ROLE_PRIVS only if something is still missing. Results accumulate in
        /// OraclePermissions, so this must run after AddAdditionalPermissions has added the
        /// flavor's keys.
        /// </summary>
        private void CheckOracleUserPermissions(System.Data.Common.DbConnection connection)
        {
            string userPermissionsSQLStr = "SELECT PRIVILEGE FROM USER_SYS_PRIVS";
            using (DbCommand upCmd = connection.CreateCommand())
            {
                upCmd.CommandText = userPermissionsSQLStr;
                using (System.Data.Common.DbDataReader upReader = upCmd.ExecuteReader())
                {
                    while (upReader.Read())
                    {
                        string permission = upReader.GetString(0); // Privilege
                        UpdatePermissions(permission);
                    }
                }
            }

            if (MissingPermissions())
            {
                string userRolesSQLStr = "SELECT GRANTED_ROLE FROM USER_ROLE_PRIVS";
                using (DbCommand rCmd = connection.CreateCommand())
                {
                    rCmd.CommandText = userRolesSQLStr;
                    using (System.Data.Common.DbDataReader rReader = rCmd.ExecuteReader())
                    {
                        while (rReader.Read())
                        {
                            string role = rReader.GetString(0);
                            CheckOracleRolePermissions(connection, role);
                        }
                    }
                }
            }
        }

        // Responsible for getting a list of all packages that the user has execution grant on.
        private void CheckOracleUserExecutionGrants(System.Data.Common.DbConnection connection)
        {
            // If OracleExecutionGrants is empty, then we can exit.
            if (OracleExecutionGrants.Count == 0)
            {
                return;
            }

            // Names of packages on which an EXECUTE grant shows in ALL_TAB_PRIVS are matched
            // against the requested ones.
            string userExecutionGrantsSQLStr = "SELECT table_name FROM all_tab_privs JOIN all_objects ON (table_name = object_name) WHERE object_type = 'PACKAGE' AND privilege = 'EXECUTE'";
            using (DbCommand upCmd = connection.CreateCommand())
            {
                upCmd.CommandText = userExecutionGrantsSQLStr;
                using (System.Data.Common.DbDataReader upReader = upCmd.ExecuteReader())
                {
                    while (upReader.Read())
                    {
                        string package = upReader.GetString(0);
                        UpdateExecutionGrants(package);
                    }
                }
            }
        }

        /// <summary>
        /// Adds the Output Management privileges with the value false. Dictionary.Add throws on an
        /// existing key, so for a non-default flavor this can run only once per instance.
        /// </summary>
        private void AddAdditionalPermissions(CheckDatabaseFlavor flavor)
        {
            if (flavor == CheckDatabaseFlavor.Default)
            {
                // nothing to do
                return;
            }

            foreach (var permission in AdditionalOutputManagementOraclePermissions)
            {
                OraclePermissions.Add(permission, false);
            }

            if (flavor == CheckDatabaseFlavor.OutputManagementRepository)
            {
                foreach (var repoPermission in AdditionalOutputManagementRepositoryOraclePermissions)
                {
                    OraclePermissions.Add(repoPermission, false);
                }
            }
        }

        /// <summary>
        /// Only the repository flavor requires package grants; for the others OracleExecutionGrants
        /// stays empty and the grant check passes. The same once-per-instance rule on Add applies.
        /// </summary>
        private void AddAdditionalExecutionGrants(CheckDatabaseFlavor flavor)
        {
            if (flavor != CheckDatabaseFlavor.OutputManagementRepository)
            {
                return;
            }

            foreach (var missingExecutionGrant in AdditionalOutputManagementRepositoryOracleExecutionGrants)
            {
                OracleExecutionGrants.Add(missingExecutionGrant, false);
            }
        }

        /// <summary>
        /// Order matters: the flavor keys must exist before the scan marks them. The tablespace
        /// check runs last because the privilege scan may already have set
        /// OracleUnlimitedTablespace. Each stage runs only if the previous one passed, so only the
        /// first failing stage is reported.
        /// </summary>
        private bool CheckOraclePermissions(System.Data.Common.DbConnection connection, CheckDatabaseFlavor flavor)
        {
            // For Output Management, we check for additional permissions.
            AddAdditionalPermissions(flavor);

            // We do not want to throw in this function, as we want to report errors to
            // the user to make it easy to remedy problems.
            CheckOracleUserPermissions(connection);
            bool hasPermissions = HasAllPermissions();

            // For Output Management ...
            if (hasPermissions == true)
            {
                AddAdditionalExecutionGrants(flavor);
                CheckOracleUserExecutionGrants(connection);
                hasPermissions = HasAllExecutionGrants();
            }

            // ... we continue with tablespace checks.
            if (hasPermissions == true)
            {
                hasPermissions = CheckOracleTablespace(connection, flavor);
                if (hasPermissions == false)
                {
                    // The value 4 matches CheckDatabaseResult.NotEnoughTableSpace in Program,
                    // which returns ErrorCode as the exit code. Privilege or grant failures leave
                    // ErrorCode at 0 and surface as NotOk.
                    ErrorCode = 4;
                }
            }

            return hasPermissions;
        }
    }
}
