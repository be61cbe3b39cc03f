/*
 * Holds a database connection string and a provider type. The string is checked once in the
 * constructor and both values are read-only afterwards, so an instance never carries a null or
 * empty string.
 */
using System;

namespace IxleRen.Common.Types {
    [Serializable]
    public class SystemConnectionInfo {

        private string fDBConnectionString;
        private DBType fDBProviderType;

        public SystemConnectionInfo(string dbConnectionString, DBType dbProviderType) {

            // Only null and "" are rejected; a whitespace-only string passes. The message comes
            // from SR in its current culture.
            if (string.IsNullOrEmpty(dbConnectionString))
                throw new ArgumentException(SR.DbConnectionStringNullOrEmpty);

            fDBConnectionString = dbConnectionString;
            fDBProviderType = dbProviderType;
        }


        public string DBConnectionString {
            get { return fDBConnectionString; }
        }

        public DBType DBProviderType {
            get { return fDBProviderType; }
        }
    }
}
