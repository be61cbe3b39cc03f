using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Divelements.SandRibbon;
using IxleRen.Security.Types;
using Button = Divelements.SandRibbon.Button;
using Menu = Divelements.SandRibbon.Menu;

namespace OdinViewsShell
{
    /// <summary>
    /// OdinViewsShell.exe [settings.xml] [--open "menu title"]... : starts the shell with the
    /// repository items of the settings file (default sample/odinviews.xml) and, with --open, opens
    /// the views of those menu titles as their menu items would. The module's settings
    /// (odinviewsystemoid, odinviewdbalias) and the OWS endpoint (appSettings owsendpoint) are in
    /// the shell's .exe.config. An error the module raises is shown as its message.
    /// </summary>
    public static class Program
    {
        [STAThread]
        public static int Main(string[] args)
        {
            Application.EnableVisualStyles();
            // The views call OWS on the UI thread; under Mono the HTTP client's continuations would be
            // posted to that waiting thread through the WinForms synchronization context, so none is set.
            WindowsFormsSynchronizationContext.AutoInstall = false;
            Application.ThreadException += (s, e) => ShowError(e.Exception);
            Thread.CurrentPrincipal = new CalvetroPrincipal(FakeUser.Create());
            string settings = args.FirstOrDefault(a => !a.StartsWith("--") && !IsOpenArgument(args, a)) ?? Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "sample", "odinviews.xml");
            Shell shell = new Shell(settings, System.Configuration.ConfigurationManager.AppSettings["owsendpoint"]);
            shell.Shown += (s, e) =>
            {
                for (int i = 0; i < args.Length - 1; i++)
                {
                    if (args[i] == "--open")
                    {
                        try
                        {
                            OpenView(shell, args[i + 1]);
                        }
                        catch (Exception ex)
                        {
                            ShowError(ex);
                        }
                    }
                }
            };
            Application.Run(shell);
            return 0;
        }

        private static bool IsOpenArgument(string[] args, string value)
        {
            int i = Array.IndexOf(args, value);
            return i > 0 && args[i - 1] == "--open";
        }

        /// <summary>Activates the menu item of the Odin views button with that title.</summary>
        public static void OpenView(Shell shell, string title)
        {
            foreach (ToolStripItem item in ((ToolStrip)shell.Ribbon.TabPages[0].Controls[0]).Items)
            {
                Button button = item.Tag as Button;
                if (button != null && button.PopupWidget != null)
                {
                    foreach (Menu menu in button.PopupWidget.Items.OfType<Menu>())
                    {
                        foreach (WidgetBase entry in menu.Items)
                        {
                            if (entry.Text == title)
                            {
                                entry.PerformActivate();
                                return;
                            }
                        }
                    }
                }
            }
            throw new ArgumentException("No view '" + title + "' in the Odin views menu.");
        }

        private static void ShowError(Exception exception)
        {
            Console.Error.WriteLine(exception);
            MessageBox.Show(exception.Message, "Odin Views", MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
    }
}
