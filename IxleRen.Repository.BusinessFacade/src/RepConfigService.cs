namespace IxleRen.Repository.BusinessFacade
{
    using System;
    using System.Configuration;
    using System.IO;
    using System.Linq;
    using IxleRen.Common.Types;

    /// <summary>
    /// The repository settings of the running program, from its configuration file: the repository
    /// database (connection string "IxleRenRepository") and the RWS work directory (app setting
    /// "RwsWorkDirectory", relative to the program's folder unless rooted), in which transfers
    /// keep their folders.
    /// </summary>
    public static class RepConfigService
    {
        internal static string ConnectionString
        {
            get { return ConfigurationManager.ConnectionStrings["IxleRenRepository"].ConnectionString; }
        }

        /// <summary>
        /// The path of the transfer folder of that name in the RWS work directory.
        /// </summary>
        public static string CreateTransferDirectoryPath(string folderOId)
        {
            var workDirectory = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, ConfigurationManager.AppSettings["RwsWorkDirectory"]);
            return Path.Combine(workDirectory, folderOId);
        }

        /// <summary>
        /// The OIds of the systems in the repository, in lower case.
        /// </summary>
        public static string[] ExistingSystemOId
        {
            get
            {
                using (var db = new RepositoryDatabase())
                {
                    return db.Query(
                            "SELECT ITM_OID FROM MR_ITEM WHERE ITM_ITEM_TYPE_DBID = @type AND ITM_IS_DELETED = 'n' ORDER BY ITM_OID",
                            "@type", (short)IxleRenObjectType.System)
                        .Select(row => ((string)row["ITM_OID"]).ToLowerInvariant())
                        .ToArray();
                }
            }
        }
    }
}
