/*
 * Turns stack actions chosen in the stack view into calls on the stack work item and collects the
 * outcome for each row. The two Execute methods loop over the selected rows under a single wait
 * cursor and pass each row to the work item, which throws when the service reports a nonzero code.
 * Each exception message is stored against its row, so one failure does not stop the batch.
 * ShowStack and EditStack publish the same event and differ only in its edit flag.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Data;

using Microsoft.Practices.CompositeUI;
using Microsoft.Practices.CompositeUI.Commands;
using Microsoft.Practices.CompositeUI.EventBroker;
using Microsoft.Practices.CompositeUI.Utility;

using IxleRen.Common.Types;
using IxleRen.Common.Utils;
using IxleRen.Odin.Types;
using IxleRen.Odin.Utils;
using IxleRen.Repository.Types;

using IxleRen.Odin.DataAccess;

using IxleRen.Odin.OdinViews.WorkItems;
using IxleRen.Common.Forms;

namespace IxleRen.Odin.OdinViews
{
    /// <summary>
    /// Controller of the StackView. 
    /// </summary>
    public class StackViewController : AbstractController
    {
        public StackViewWorkItem StackWorkItem
        {
            get { return (StackViewWorkItem)base.DocumentWorkItem; }
        }

        public override IOdinViewWorkItem OdinViewWorkItem
        {
            get { return StackWorkItem; }
        }

        /// <summary>
        /// Maps one command to the matching work item method for a single row. Any exception from
        /// that method, including the one from the default case, propagates to ExecuteStackCommand,
        /// which records it against the row.
        /// </summary>
        private void DispatchStackCommand(StackCommand command, DataRow row)
        {
            switch (command)
            {
                case StackCommand.Unlock:
                    StackWorkItem.StackUnlock(row);
                    break;
                case StackCommand.Delete:
                    StackWorkItem.StackDelete(row);
                    break;
                case StackCommand.Free:
                    StackWorkItem.StackFree(row);
                    break;
                case StackCommand.Suspend:
                    StackWorkItem.StackSuspend(row);
                    break;
                case StackCommand.SetBack:
                    StackWorkItem.StackSetBack(row);
                    break;
                case StackCommand.SetBackToStreaming:
                    StackWorkItem.StackSetBackToStreaming(row);
                    break;
                case StackCommand.Resubmit:
                    StackWorkItem.StackResubmit(row);
                    break;
                case StackCommand.MoveToError:
                    StackWorkItem.MoveStackToError(row);
                    break;
                case StackCommand.Abandon:
                    StackWorkItem.AbandonStack(row);
                    break;
                default:
                    // A command with no case here fails every row in the same way, so three
                    // selected rows give three entries with the same message.
                    throw new InvalidOperationException(SR.ErrorDispatchStackCommand(command));
            }
        }

        /// <summary>
        /// Returns only the failures. An empty array, or a batch in which every call succeeds,
        /// yields an empty dictionary, so Count == 0 means full success.
        /// </summary>
        public Dictionary<DataRow, string> ExecuteStackCommand(StackCommand command, DataRow[] rows)
        {
            Dictionary<DataRow, string> errors = new Dictionary<DataRow, string>();
            using (CommonCursor.WaitCursor)
            {
                foreach (DataRow row in rows)
                {
                    try
                    {
                        DispatchStackCommand(command, row);
                    }
                    catch (Exception ex)
                    {
                        // Rows are dictionary keys. If the same row appears twice and fails both
                        // times, Add throws ArgumentException from inside the catch, which ends
                        // the loop and leaves the method.
                        errors.Add(row, ex.Message);
                    }
                }
            }
            return errors;
        }

        /// <summary>
        /// Collects per-row errors the same way as ExecuteStackCommand, but gives every row the
        /// same target type and retry options through SetStackBackTo.
        /// </summary>
        public Dictionary<DataRow, string> ExecuteCommandSetStackBackTo(int stackType, int retryOptions, DataRow[] rows)
        {
            Dictionary<DataRow, string> errors = new Dictionary<DataRow, string>();
            using (CommonCursor.WaitCursor)
            {
                foreach (DataRow row in rows)
                {
                    try
                    {
                        StackWorkItem.SetStackBackTo(stackType, retryOptions, row);
                    }
                    catch (Exception ex)
                    {
                        errors.Add(row, ex.Message);
                    }
                }
            }
            return errors;
        }

        [EventPublication("topic://CalvetroStudio/OdinViews/ShowStack")]
        public event EventHandler<DataEventArgs<StackEditEventArgs>> ShowStackEvent;
        /// <summary>
        /// Subscribers to the published topic receive the stack id with the edit flag false;
        /// EditStack sends true.
        /// </summary>
        public void ShowStack(string stackId)
        {
            ShowStackEvent(this, new DataEventArgs<StackEditEventArgs>(new StackEditEventArgs(stackId, false)));
        }

        public void EditStack(string stackId)
        {
            ShowStackEvent(this, new DataEventArgs<StackEditEventArgs>(new StackEditEventArgs(stackId, true)));
        }
    }
}
