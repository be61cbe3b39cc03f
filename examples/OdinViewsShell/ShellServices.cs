/*
 * Implements three shell services with fixed or minimal answers. The application service reports
 * that this is not the studio, the module information collects registered assemblies in a list,
 * and the navigator reports only the settings' system while offering no folders, selections,
 * context menu or item creation.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Reflection;
using IxleRen.Common.Types;
using IxleRen.Studio.Common;

namespace OdinViewsShell
{
    /// <summary>The standalone shell: not the studio, so the module reads its own settings.</summary>
    public class ShellApplicationService : IShellApplicationService
    {
        public bool IsCalvetroStudio
        {
            // This is constant, so the module always takes the non-studio path and reads its own
            // settings.
            get { return false; }
        }
    }

    /// <summary>The module assemblies the shell has loaded.</summary>
    public class ModuleInformation : IModuleInformation
    {
        public ModuleInformation()
        {
            // Starts empty; Register appends without checking for duplicates, so an assembly
            // registered twice is listed twice.
            Modules = new List<Assembly>();
        }

        public List<Assembly> Modules { get; private set; }

        public void Register(Assembly moduleAssembly)
        {
            Modules.Add(moduleAssembly);
        }
    }

    /// <summary>
    /// The shell has no repository navigator: its active system is the one of its settings, and it
    /// shows no folders or selections.
    /// </summary>
    public class ShellNavigator : INavigator
    {
        public ShellNavigator(string activeSystemOId)
        {
            ActiveSystemOId = activeSystemOId;
        }

        public string ActiveSystemOId { get; private set; }
        /// <summary>
        /// There is no separate system name, so the OID also serves as the name.
        /// </summary>
        public string ActiveSystemName { get { return ActiveSystemOId; } }
        public long RootFolderDbId { get { return 0; } }
        public long ActualFolderDbId { get { return 0; } }
        public bool InFolder { get { return false; } }
        /// <summary>
        /// Returns a new empty array on each read, never null.
        /// </summary>
        public RepositoryReference[] SelectedItems { get { return new RepositoryReference[0]; } }
        public RepositoryReference CurrentDefaultWordTemplate { get { return null; } }

        /// <summary>
        /// No menu item is created; callers get null as the handle and later pass it to
        /// RemoveItemFromContextMenu, which does nothing.
        /// </summary>
        public object AddItemToContextMenu(string text, string eventMessage, Image image, object shortcutKeys, IxleRenObjectType itemType) { return null; }
        public object AddItemToContextMenu(string text, string eventMessage, Image image, object shortcutKeys, IxleRenObjectType[] itemTypes) { return null; }
        public void RemoveItemFromContextMenu(object menuItem) { }
        public void RefreshFolderContent() { }
        public void Refresh() { }
        /// <summary>
        /// Creating or opening repository items throws NotSupportedException.
        /// </summary>
        public RepositoryReference CreateAndOpenItem(IxleRenObjectType objectType, ScriptAndConditionContext context) { throw new NotSupportedException("The shell has no repository navigator."); }
        public void OpenRepositoryItem(RepositoryReference reference) { throw new NotSupportedException("The shell has no repository navigator."); }
    }
}
