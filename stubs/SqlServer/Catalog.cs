// SQL Server stand-in (not SQL Server): the catalog queries that 002 CheckDatabase sends (the
// database roles of CURRENT_USER, fn_my_permissions(NULL, 'SERVER') and the user's default schema),
// which MariaDB has no views for. They are answered from the logged-in MariaDB account's own grants
// (SHOW GRANTS) for the current database: all privileges on it make db_owner, SELECT db_datareader,
// INSERT, UPDATE and DELETE db_datawriter; every login holds CONNECT SQL, and the server-wide
// administration privilege (SUPER) gives ALTER TRACE; a user of the database has the default schema
// dbo, as MariaDB has no schemas within a database.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using MySqlConnector;

namespace SqlServerStandIn
{
    internal static class Catalog
    {
        private const RegexOptions Options = RegexOptions.IgnoreCase | RegexOptions.Singleline;

        private static readonly Regex Roles = new Regex(@"^SELECT\s+\w+\.name\s+FROM\s+sys\.database_principals\s+\w+\s+WHERE\s+.*\bsys\.database_role_members\b.*\bCURRENT_USER\b", Options);
        private static readonly Regex ServerPermissions = new Regex(@"^SELECT\s+permission_name\s+FROM\s+fn_my_permissions\s*\(\s*NULL\s*,\s*'SERVER'\s*\)$", Options);
        private static readonly Regex DefaultSchema = new Regex(@"^SELECT\s+\w+\.default_schema_name\s+FROM\s+sys\.database_principals\s+\w+\s+WHERE\s+.*\bCURRENT_USER\b", Options);

        // One line of SHOW GRANTS: the privileges and the level they are granted on (*.* or `db`.*; "db".* in sql_mode MSSQL).
        private static readonly Regex Grant = new Regex(@"^GRANT\s+(.+?)\s+ON\s+(\*|`(?:[^`]|``)*`|""(?:[^""]|"""")*"")\.\*\s+TO\s", Options);

        /// <summary>The statement itself, or for one of 002's catalog queries, a SELECT of its answer.</summary>
        public static string Answer(string statement, MySqlConnection db)
        {
            if (Roles.IsMatch(statement)) return Select("name", DatabaseRoles(db));
            if (ServerPermissions.IsMatch(statement)) return Select("permission_name", ServerPermissionNames(db));
            if (DefaultSchema.IsMatch(statement)) return Select("default_schema_name", Database(db) == null ? new string[0] : new[] { "dbo" });
            return statement;
        }

        private static IEnumerable<string> DatabaseRoles(MySqlConnection db)
        {
            HashSet<string> held = Privileges(db, Database(db));
            if (held.Contains("ALL PRIVILEGES"))
            {
                yield return "db_owner";
                yield break;
            }
            if (held.Contains("SELECT")) yield return "db_datareader";
            if (held.Contains("INSERT") && held.Contains("UPDATE") && held.Contains("DELETE")) yield return "db_datawriter";
        }

        private static IEnumerable<string> ServerPermissionNames(MySqlConnection db)
        {
            yield return "CONNECT SQL";
            HashSet<string> global = Privileges(db, null);
            if (global.Contains("ALL PRIVILEGES") || global.Contains("SUPER")) yield return "ALTER TRACE";
        }

        private static string Database(MySqlConnection db)
        {
            using (MySqlCommand cmd = new MySqlCommand("SELECT DATABASE()", db))
            {
                return cmd.ExecuteScalar() as string;
            }
        }

        /// <summary>The privileges the account holds on all databases (*.*), and with a database, on that database too.</summary>
        private static HashSet<string> Privileges(MySqlConnection db, string database)
        {
            HashSet<string> held = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            using (MySqlCommand cmd = new MySqlCommand("SHOW GRANTS", db))
            using (MySqlDataReader r = cmd.ExecuteReader())
            {
                while (r.Read())
                {
                    Match m = Grant.Match(r.GetString(0));
                    if (!m.Success) continue;
                    string on = m.Groups[2].Value;
                    bool applies = on == "*" || (database != null
                        && on.Substring(1, on.Length - 2).Replace(new string(on[0], 2), on.Substring(0, 1)).Replace(@"\_", "_").Replace(@"\%", "%").Equals(database, StringComparison.OrdinalIgnoreCase));
                    if (!applies) continue;
                    foreach (string privilege in m.Groups[1].Value.Split(',')) held.Add(privilege.Trim());
                }
            }
            return held;
        }

        private static string Select(string column, IEnumerable<string> values)
        {
            // The values are the fixed names above, never text from the client.
            List<string> rows = values.Select(v => "SELECT '" + v + "' AS " + column).ToList();
            return rows.Count > 0 ? String.Join(" UNION ALL ", rows) : "SELECT '' AS " + column + " FROM DUAL WHERE 1 = 0";
        }
    }
}
