/*
 * Navigator for scripts that reports the active system, root and current folder ids and the
 * selected items, adds and removes context menu entries, refreshes views, and creates or opens
 * repository items.
 */
using System.Drawing;

namespace IxleRen.Common.Types
{
    #region partial definitions

    #endregion

    #region explicit interface definitions

    public interface INavigator
    {
        #region Properties

        string ActiveSystemOId { get; }

        long RootFolderDbId { get; }

        long ActualFolderDbId { get; }
        
        bool InFolder { get; }

        RepositoryReference[] SelectedItems { get; }
        #endregion

        #region Methods

        /// <summary>
        /// One overload takes a single item type and the other an array of them, and shortcutKeys
        /// and the returned menu item are typed only as object.
        /// </summary>
        object AddItemToContextMenu(string text, string eventMessage, Image image, object shortcutKeys, IxleRenObjectType itemType);

        object AddItemToContextMenu(string text, string eventMessage, Image image, object shortcutKeys, IxleRenObjectType[] itemTypes);

        void RemoveItemFromContextMenu(object menuItem);

        void RefreshFolderContent();

        void Refresh();

        RepositoryReference CreateAndOpenItem(IxleRenObjectType objectType, ScriptAndConditionContext context);

        void OpenRepositoryItem(RepositoryReference reference);

        RepositoryReference CurrentDefaultWordTemplate { get; }


        string ActiveSystemName { get;  }
        #endregion
    }
    #endregion

    #region old interface definitions
    #endregion
}
