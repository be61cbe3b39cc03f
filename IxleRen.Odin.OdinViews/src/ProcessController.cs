namespace IxleRen.Odin.OdinViews
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Windows.Forms;
    using Common = IxleRen.Common;
    using CommonTypes = IxleRen.Common.Types;
    using IxleRen.Odin.OdinViews.WorkItems;
    using IxleRen.Odin.Types;
    using Microsoft.Practices.CompositeUI.EventBroker;
    using Microsoft.Practices.CompositeUI.Utility;

    /// <summary>
    /// The process controller supplies indirect access to application operations
    /// that the process view requires.
    /// </summary>
    public class ProcessController : AbstractController
    {
        /// <summary>
        /// Event raised when a stack is to be shown.
        /// </summary>
        [EventPublication("topic://CalvetroStudio/OdinViews/ShowStack")]
        public event EventHandler<DataEventArgs<StackEditEventArgs>> ShowStackEvent;


        /// <summary>
        /// Gets the process view work item in charge of this document.
        /// </summary>
        public ProcessViewWorkItem ProcessWorkItem
        {
            get
            {
                return (ProcessViewWorkItem)DocumentWorkItem;
            }
        }


        /// <summary>
        /// Gets the work associated with this document.
        /// </summary>
        public override IOdinViewWorkItem OdinViewWorkItem
        {
            get
            {
                return ProcessWorkItem;
            }
        }


        /// <summary>
        /// Instructs the works to show the given stack.
        /// </summary>
        /// <param name="stackId">The ID of the stack to show record for.</param>
        public void ShowStack(string stackId)
        {
            // Raising the event throws if nothing has subscribed to the broker topic.
            ShowStackEvent(
                this,
                new DataEventArgs<StackEditEventArgs>(new StackEditEventArgs(stackId, false)));
        }

        /// <summary>
        /// Executes a command on all the given rows.
        /// </summary>
        /// <param name="command">The type of command to run.</param>
        /// <param name="rows">The row(s) of data to apply the command on.</param>
        /// <returns>A empty dictionary if no errors occured.</returns>
        public Dictionary<DataRow, string> ExecuteCommand(
            ProcessCommand command, DataRow[] rows)
        {
            // Failures are collected per row instead of stopping the loop, so one bad row never
            // prevents the command from running on the rest.
            Dictionary<DataRow, string> errors = new Dictionary<DataRow, string>();

            // The wait cursor is restored when the using block ends, even if a row's command
            // throws.
            using (Common.Forms.CommonCursor.WaitCursor)
            {
                foreach (DataRow row in rows)
                {
                    try
                    {
                        DispatchProcessCommand(command, row);
                    }
                    catch (Exception ex)
                    {
                        // Rows act as dictionary keys, so passing the same row twice in the array
                        // would make this Add throw on the second failure and abort the remaining
                        // rows.
                        errors.Add(row, ex.Message);
                    }

                } // foreach row to process
            }

            // An empty dictionary means every row succeeded; callers report failures row by row
            // from the keys.
            return errors;
        }


        /// <summary>
        /// Sets the output printer for the given rows.
        /// </summary>
        /// <param name="printerName">The name of the printer to set.</param>
        /// <param name="printerOId">The OID of the printer to set.</param>
        /// <param name="printerType">The type of printer being set.</param>
        /// <param name="rows">The process rows that need to have the output printer set.</param>
        /// <returns>A empty dictionary if no errors occured.</returns>
        public Dictionary<DataRow, string> SetJobPrinter(
            string printerName, string printerOId, CommonTypes.OdinPrinterType printerType, DataRow[] rows)
        {
            // Same per-row error collection as ExecuteCommand: each row is tried independently and
            // its exception message is kept against it.
            Dictionary<DataRow, string> errors = new Dictionary<DataRow, string>();

            // some things can really take a long time
            using (Common.Forms.CommonCursor.WaitCursor)
            {
                foreach (DataRow row in rows)
                {
                    try
                    {
                        // The flag passed as true is fixed for every row set from this view.
                        ProcessWorkItem.SetJobPrinter(printerName, printerOId, printerType, true, row);
                    }
                    catch (Exception ex)
                    {
                        // A row listed twice in the array would make this Add throw on its second
                        // failure, ending the loop early.
                        errors.Add(row, ex.Message);
                    }

                } // foreach row to process
            }

            return errors;
        }


        /// <summary>
        /// Creates a stack from the given process rows.
        /// </summary>
        /// <param name="state">Stack state to create the stack into.</param>
        /// <param name="rows">The rows that represent the selected jobs to create the stack out of.</param>
        /// <param name="holdtime">Hold time of the stack when created.</param>
        /// <param name="priority">Priority of the stack when created.</param>
        /// <param name="printerName">Printer to have the stack point to when shown.</param>
        /// <param name="printerOId">OID of the printer to have the stack point to when shown.</param>
        /// <param name="printerType">Type of the printer to have the stack point to when shown.</param>
        /// <param name="directPrint">True to mark the new stack as a direct print stack.</param>
        public void CreateStackFromOpenJobs(
            CommonTypes.OdinStackState state, DataRow[] rows, int holdtime, int priority, string printerName,
            string printerOId, CommonTypes.OdinPrinterType printerType, bool directPrint)
        {
            // Unlike the per-row commands, stack creation is one operation over all rows, so a
            // failure is shown to the user in a message box rather than returned.
            using (Common.Forms.CommonCursor.WaitCursor)
            {
                try
                {
                    ProcessWorkItem.CreateStackFromOpenJobs(
                        state, rows, holdtime, priority, printerName, printerOId, printerType, directPrint);
                }
                catch (Exception ex)
                {
                    // Any exception from the work item is caught here, so callers never see a
                    // stack creation failure as an exception.
                    MessageBox.Show(
                        SR.ErrorProcessCreateStack(ex.Message), SR.TitleProcessCreateStack,
                        MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            } // using wait cursor
        }


        /// <summary>
        /// Executes the given command on the given row.  The row's process identifier is used
        /// to specify the item to operate on.
        /// </summary>
        /// <param name="command">The process command to carry out.</param>
        /// <param name="row">The row of the selected process to operator on.</param>
        private void DispatchProcessCommand(ProcessCommand command, DataRow row)
        {
            // Each command maps to exactly one work item call on the single row; both resume
            // commands share one call and differ only in the target process state.
            switch (command)
            {
                case ProcessCommand.Unlock:
                    ProcessWorkItem.UnlockProcess(row);
                    break;
                case ProcessCommand.Suspend:
                    ProcessWorkItem.SuspendProcess(row);
                    break;
                case ProcessCommand.Delete:
                    ProcessWorkItem.DeleteProcess(row);
                    break;
                case ProcessCommand.MoveProcessToError:
                    ProcessWorkItem.MoveProcessToError(row);
                    break;
                case ProcessCommand.AbandonProcess:
                    ProcessWorkItem.AbandonProcess(row);
                    break;
                case ProcessCommand.ResubmitProcess:
                    ProcessWorkItem.ResubmitProcess(row);
                    break;
                case ProcessCommand.ResumeToImport:
                    ProcessWorkItem.ResumeProcess(row, CommonTypes.OdinProcessState.Import);
                    break;
                case ProcessCommand.ResumeToRenditionCreated:
                    ProcessWorkItem.ResumeProcess(row, CommonTypes.OdinProcessState.RenditionCreated);
                    break;
                default:
                    // A command with no case here throws, which ExecuteCommand records as an error
                    // for that row instead of stopping the others.
                    throw new InvalidOperationException(SR.ErrorDispatchProcessCommand(command));
            }
        }
    }
}
