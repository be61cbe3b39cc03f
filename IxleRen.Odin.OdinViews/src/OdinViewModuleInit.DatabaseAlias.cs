using System.Configuration;
using IxleRen.Common.SystemFramework;
using IxleRen.Common.Types;

namespace IxleRen.Odin.OdinViews
{
    public partial class OdinViewModuleInit
    {
        /// <summary>
        /// Picks the Odin database alias that the views open: the repository's DbAlias item named by
        /// the "odinviewdbalias" setting, in the Odin view system. With no setting, or no such item,
        /// fDbAliasReference stays null and the views that open are closed again.
        /// </summary>
        private void SelectOdinDatabaseAlias()
        {
            fDbAliasReference = null;
            string aliasName = IxleRenConfigurationManager.AppSettings[fConst_CfgDbAlias];
            if (string.IsNullOrEmpty(aliasName))
            {
                throw new ConfigurationErrorsException(SR.OdinViewDBAliasNotConfigured);
            }
            RepositoryItem aliasItem = RepositoryService.ReadItemByLabelAndType(OdinViewSystemOId, aliasName, IxleRenObjectType.DbAlias, 0, false);
            if (aliasItem != null)
            {
                fDbAliasReference = new RepositoryReference(aliasItem.ObjectName, aliasItem.DatabaseId, aliasItem.ObjectId,
                    IxleRenObjectType.DbAlias, RepositoryReferenceType.None, OdinViewSystemOId);
            }
        }
    }
}
