/*
 * Builds the main window and a composite-UI root work item, fills the work item with the services
 * the Odin view module resolves, and then adds and loads that module. The constructor's order
 * matters: the controls exist before they are registered, the repository is read before the
 * navigator and data provider that use it, and the module is added and loaded last, once every
 * service it may ask for is in place. Ctrl+W is caught at form level to close the active document.
 */
using System;
using System.Configuration;
using System.Drawing;
using System.Windows.Forms;
using IxleRen.Common.SystemFramework;
using IxleRen.Common.Types;
using IxleRen.DataProvider.Types;
using IxleRen.Odin.OdinViews;
using IxleRen.OWS;
using IxleRen.Studio.Common;
using IxleRen.Studio.Common.CAB;
using Microsoft.Practices.CompositeUI;
using Microsoft.Practices.CompositeUI.SmartParts;
using Microsoft.Practices.CompositeUI.WinForms;

namespace OdinViewsShell
{
    /// <summary>
    /// The shell's main window (ribbon on top, document tabs below) and its root work item with
    /// the services the Odin views take: repository (settings file), navigator, data provider over
    /// the Odin database, the OWS client, ribbon, workspace and opened objects.
    /// </summary>
    public class Shell : Form
    {
        public Shell(string settingsFile, string owsEndpoint)
        {
            Text = "Odin Views";
            Size = new Size(1200, 800);
            Ribbon = new TabControl { Dock = DockStyle.Top, Height = 64 };
            Workspace = new TabWorkspace { Dock = DockStyle.Fill };
            // The Fill workspace is added before the Top ribbon, so the ribbon docks first and
            // takes its strip and the workspace fills what remains below it.
            Controls.Add(Workspace);
            Controls.Add(Ribbon);

            ShellRepository repository = new ShellRepository(settingsFile);
            RootWorkItem = new WorkItem();
            RootWorkItem.Services.Add<IRepository>(repository);
            // The navigator gets the system OID read from the same settings file, so the navigator
            // and the repository agree on the active system.
            RootWorkItem.Services.Add<INavigator>(new ShellNavigator(repository.SystemOId));
            RootWorkItem.Services.Add<IShellApplicationService>(new ShellApplicationService());
            RootWorkItem.Services.Add<IModuleInformation>(new ModuleInformation());
            RootWorkItem.Services.Add<IDataProvider>(new OdinDataProvider(repository));
            RootWorkItem.Services.Add<IWorkspace>(Workspace);
            RootWorkItem.Services.Add(new OpenedObjectsService());
            RibbonService ribbon = new RibbonService(Ribbon);
            ribbon.AddNamedChunk(StudioConstants.AdministrationRibbonChunk, "Start");
            RootWorkItem.Services.Add(ribbon);
            // The OWS client is registered only when an endpoint is configured; with a null or
            // empty endpoint, IOWSService is simply absent from the services.
            if (!string.IsNullOrEmpty(owsEndpoint))
            {
                RootWorkItem.Services.Add<IOWSService>(new OWSServiceClient(owsEndpoint));
            }

            // AddNew creates the module inside the root work item, so it can resolve the services
            // registered above; Load runs only after all of them are added.
            Module = RootWorkItem.Items.AddNew<OdinViewModuleInit>();
            Module.Load();
        }

        public TabControl Ribbon { get; private set; }

        public TabWorkspace Workspace { get; private set; }

        public WorkItem RootWorkItem { get; private set; }

        public OdinViewModuleInit Module { get; private set; }

        /// <summary>Closes the active document, as its tab's close would.</summary>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // Ctrl+W is handled here, before child controls see it; returning true consumes the
            // key, and without an active document the key goes on to the base handling.
            if (keyData == (Keys.Control | Keys.W) && Workspace.ActiveSmartPart != null)
            {
                Workspace.Close(Workspace.ActiveSmartPart);
                return true;
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }
    }
}
