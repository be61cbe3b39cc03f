using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Divelements.SandGrid;
using IxleRen.Common.Types;
using IxleRen.Odin.OdinViews;
using IxleRen.Odin.OdinViews.GridDataObjects;
using IxleRen.Odin.OdinViews.WorkItems;
using IxleRen.Security.Types;
using IxleRen.Studio.Common.CAB;
using OdinViewsShell;

namespace IxleRen.Odin.OdinViews.Tests
{
    /// <summary>
    /// The shell in its own application domain: opens views from its ribbon menu, reads their grids
    /// and runs their actions through the views' controllers, as the views' menus do.
    /// </summary>
    public class ShellDriver : MarshalByRefObject
    {
        private Shell fShell;

        public void Start(string settingsFile)
        {
            Thread.CurrentPrincipal = new CalvetroPrincipal(FakeUser.Create());
            // As Program.Main: no WinForms synchronization context for the OWS calls made on this thread.
            WindowsFormsSynchronizationContext.AutoInstall = false;
            SynchronizationContext.SetSynchronizationContext(null);
            fShell = new Shell(settingsFile, ConfigurationManager.AppSettings["owsendpoint"]);
            fShell.Show();
            Application.DoEvents();
        }

        /// <summary>Opens the view of the menu title; the message of the error it raises, or null.</summary>
        public string Open(string title)
        {
            try
            {
                Program.OpenView(fShell, title);
                Application.DoEvents();
                return null;
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
        }

        public string ActiveTitle
        {
            get { return fShell.Workspace.SelectedTab.Text; }
        }

        /// <summary>The rows of the active view's grid (in control order), each as "value|value|...".</summary>
        public string[] Rows(string grid)
        {
            return Grid(grid).DisplayedRows.Select(r => string.Join("|", r.Cells.Select(c => System.Convert.ToString(c.GetValue())).ToArray())).ToArray();
        }

        /// <summary>The names of the active view's other visible controls, each "over the grid" where it lies over it.</summary>
        public string[] ControlsBeside(string grid)
        {
            SandGrid target = Grid(grid);
            Rectangle area = target.RectangleToScreen(target.ClientRectangle);
            return ((Control)fShell.Workspace.ActiveSmartPart).Controls.Cast<Control>().Where(c => c.Visible && !c.Contains(target))
                .Select(c => c.Name + (c.RectangleToScreen(c.ClientRectangle).IntersectsWith(area) ? " over the grid" : string.Empty)).ToArray();
        }

        /// <summary>The client size of the active view and the size of its grid.</summary>
        public Size[] Sizes(string grid)
        {
            return new[] { ((Control)fShell.Workspace.ActiveSmartPart).ClientSize, Grid(grid).Size };
        }

        private SandGrid Grid(string name)
        {
            return Grids().Single(g => g.Name == name);
        }

        private List<SandGrid> Grids()
        {
            List<SandGrid> grids = new List<SandGrid>();
            Collect((Control)fShell.Workspace.ActiveSmartPart, grids);
            return grids;
        }

        private static void Collect(Control control, List<SandGrid> grids)
        {
            if (control is SandGrid)
            {
                grids.Add((SandGrid)control);
            }
            foreach (Control child in control.Controls)
            {
                Collect(child, grids);
            }
        }

        private DataRow[] DataRows(string grid, string idColumn, params long[] ids)
        {
            return Grid(grid).DisplayedRows.OfType<BaseGridDataRow>().Select(r => r.DataRow)
                .Where(r => ids.Contains(System.Convert.ToInt64(r[idColumn]))).ToArray();
        }

        private T Controller<T>() where T : CommonStudioController
        {
            return (T)((CommonStudioView)fShell.Workspace.ActiveSmartPart).Controller;
        }

        public void UpdateView()
        {
            fShell.RootWorkItem.Commands["UpdateView"].Execute();
        }

        private static string Errors(Dictionary<DataRow, string> errors)
        {
            return string.Join("; ", errors.Values.ToArray());
        }

        public string Process(string command, long processId)
        {
            return Errors(Controller<ProcessController>().ExecuteCommand((ProcessCommand)Enum.Parse(typeof(ProcessCommand), command), DataRows("fProcessGrid", "ODP_ID", processId)));
        }

        public string Stack(string command, long stackId)
        {
            return Errors(Controller<StackViewController>().ExecuteStackCommand((StackCommand)Enum.Parse(typeof(StackCommand), command), DataRows("gridStack", "ODS_ID", stackId)));
        }

        /// <summary>The stack view's Stack bookmark on a stack.</summary>
        public void Bookmark(long stackId)
        {
            Grid("gridStack").SelectElement(Grid("gridStack").DisplayedRows.OfType<BaseGridDataRow>().Single(r => System.Convert.ToInt64(r.DataRow["ODS_ID"]) == stackId));
            Invoke("cmiStackBookmark_Click", this, EventArgs.Empty);
        }

        /// <summary>The stack view's command item reached by its shortcut key on a stack, its context menu never opened.</summary>
        public void StackShortcut(string menuItem, long stackId)
        {
            Grid("gridStack").SelectElement(Grid("gridStack").DisplayedRows.OfType<BaseGridDataRow>().Single(r => System.Convert.ToInt64(r.DataRow["ODS_ID"]) == stackId));
            object view = fShell.Workspace.ActiveSmartPart;
            Invoke("cmiStackCommand_Click", view.GetType().GetField(menuItem, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(view), EventArgs.Empty);
        }

        /// <summary>
        /// The process view's Multi column sort: in the dialog the first column is set to descending,
        /// moved down and up again, then Ok; the dialog's column names before and after each move.
        /// </summary>
        public string[][] SortProcesses()
        {
            List<string[]> names = new List<string[]>();
            System.Windows.Forms.Timer drive = new System.Windows.Forms.Timer { Interval = 200 };
            drive.Tick += delegate
            {
                foreach (Form dialog in Application.OpenForms.OfType<Dialogs.ViewGridSortColumnsDialog>().ToArray())
                {
                    drive.Stop();
                    // Cancel unless Ok is reached, so that the dialog never waits for a click.
                    dialog.DialogResult = DialogResult.Cancel;
                    try
                    {
                        SandGrid columns = dialog.Controls.OfType<SandGrid>().Single();
                        Action snapshot = () => names.Add(columns.Rows.Select(r => System.Convert.ToString(r.Cells[0].GetValue())).ToArray());
                        snapshot();
                        columns.Rows[0].Cells[1].SetValue("Sort descending");
                        columns.SelectElement(columns.Rows[0]);
                        ((Button)dialog.Controls["buttonDown"]).PerformClick();
                        snapshot();
                        ((Button)dialog.Controls["buttonUp"]).PerformClick();
                        snapshot();
                        ((Button)dialog.Controls["buttonOk"]).PerformClick();
                    }
                    catch (Exception ex)
                    {
                        names.Add(new[] { ex.Message });
                    }
                }
            };
            drive.Start();
            Invoke("cmiMultiColumnSortProcess_Click", this, EventArgs.Empty);
            drive.Dispose();
            return names.ToArray();
        }

        /// <summary>Whether the active view offers its context menu item of that field name.</summary>
        public bool Offered(string menuItem)
        {
            object view = fShell.Workspace.ActiveSmartPart;
            return ((ToolStripItem)view.GetType().GetField(menuItem, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(view)).Available;
        }

        /// <summary>
        /// The process view's Set job printer on a job of a process, the printer select dialog
        /// accepted with its first printer; the errors the view lists.
        /// </summary>
        public string SetJobPrinter(long processId, long jobId)
        {
            Grid("fProcessGrid").SelectElement(Grid("fProcessGrid").DisplayedRows.OfType<BaseGridDataRow>().Single(r => System.Convert.ToInt64(r.DataRow["ODP_ID"]) == processId));
            Invoke("fProcessGrid_DoubleClick", this, EventArgs.Empty);
            Grid("fJobGrid").SelectElement(Grid("fJobGrid").DisplayedRows.OfType<BaseGridDataRow>().Single(r => System.Convert.ToInt64(r.DataRow["ODJ_ID"]) == jobId));
            System.Windows.Forms.Timer accept = new System.Windows.Forms.Timer { Interval = 200 };
            accept.Tick += delegate
            {
                foreach (Form form in Application.OpenForms.OfType<PrinterSelectDialog>().ToArray())
                {
                    accept.Stop();
                    form.DialogResult = DialogResult.OK;
                }
            };
            accept.Start();
            Invoke("cmiSetJobPrinter_Click", this, EventArgs.Empty);
            accept.Dispose();
            return string.Join("; ", Rows("gridError"));
        }

        private void Invoke(string method, params object[] arguments)
        {
            object view = fShell.Workspace.ActiveSmartPart;
            view.GetType().GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(view, arguments);
        }

        public void ShowStack(long stackId, bool edit)
        {
            if (edit)
            {
                Controller<StackViewController>().EditStack(stackId.ToString());
            }
            else
            {
                Controller<StackViewController>().ShowStack(stackId.ToString());
            }
            Application.DoEvents();
        }

        /// <summary>In the open stack edit view: sets priority and hold time and saves as the ribbon's Save does.</summary>
        public bool SaveStack(int priority, int holdTime)
        {
            StackEditView view = (StackEditView)fShell.Workspace.ActiveSmartPart;
            NumericUpDown[] values = view.Controls.OfType<FlowLayoutPanel>().First().Controls.OfType<NumericUpDown>().ToArray();
            values[0].Value = priority;
            values[1].Value = holdTime;
            bool enabled = fShell.Module.StackEditSaveButton.Enabled;
            // An error box of the save is closed, and fails the test, instead of waiting for a click.
            string message = null;
            System.Windows.Forms.Timer dismiss = new System.Windows.Forms.Timer { Interval = 200 };
            dismiss.Tick += delegate
            {
                foreach (Form form in Application.OpenForms.OfType<Form>().Where(f => f != fShell).ToArray())
                {
                    message = form.Text;
                    form.Close();
                }
            };
            dismiss.Start();
            fShell.RootWorkItem.Commands["SaveDocument"].Execute();
            dismiss.Dispose();
            if (message != null)
            {
                throw new InvalidOperationException(message);
            }
            return enabled;
        }

        public string CreateStackFromOpenJobs(params long[] jobIds)
        {
            Controller<OpenJobController>().CreateStackFromOpenJobs(OdinStackState.Wait, DataRows("fJobGrid", "ODJ_ID", jobIds));
            return null;
        }

        public string Envelope(string action, long envelopeId)
        {
            EnvelopeController controller = Controller<EnvelopeController>();
            DataRow[] rows = DataRows("fEnvelopeGrid", "ODE_ID", envelopeId);
            switch (action)
            {
                case "Free": return Errors(controller.FreeEnvelopes(rows));
                case "MoveToError": return Errors(controller.MoveEnvelopeToError(rows));
                case "Abandon": return Errors(controller.AbandonEnvelope(rows));
                default: return Errors(controller.ResubmitEnvelope(rows));
            }
        }

        public void ResubmitCorrespondence(long id)
        {
            ((CorrespondenceViewWorkItem)Controller<CorrespondenceController>().DocumentWorkItem).ReSubmitCorrespondence(DataRows("fCorrespondenceGrid", "REC_ID", id).Single());
        }

        public void ResubmitCommunication(long id)
        {
            ((CommunicationViewWorkItem)Controller<CommunicationController>().DocumentWorkItem).ResubmitCommunication(DataRows("fCommunicationGrid", "PC_ID", id).Single());
        }

        public void AbandonRequest(long id)
        {
            Controller<RequestController>().AbandonRequest(DataRows("fRequestGrid", "REQ_ID", id).Single());
        }

        public void Close()
        {
            fShell.Close();
            fShell.Dispose();
        }
    }
}
