using System.Configuration;
using IxleRen.Common.Types;
using IxleRen.Odin.Types;
namespace IxleRen.Odin.DataAccess {
    /// <summary>
    /// Static class that implements the creation of database access objects.
    /// </summary>
    /// <remarks>
    /// This enforces the single location decision for database access classes.
    /// </remarks>
    public static class DBAccessFactory {
        /// <summary>
        /// Create a database access object for the given database type.
        /// </summary>
        public static DBAccess CreateConcreteDataAccessObject(DatabaseAlias alias) {
            // Any database type other than SQL Server or Oracle is a configuration error, so a bad
            // alias fails here rather than when the first statement runs.
            switch(alias.DatabaseType) {
            case DBType.SQLServer:
                return new OdinDbAccessSqlServer(alias.ConnectionString);
            case DBType.Oracle:
                return new OdinDbAccessOracle(alias.ConnectionString);
            default:
                throw new ConfigurationErrorsException(SR.UnsupportedDBType(alias.DatabaseType.ToString()));
            }
        }
    }
}
