/*
 * Wraps the Odin web service calls that change one stack at a time, each identified by the ODS_ID
 * column of a grid row. Every action method sends the view's system OId, the database alias label
 * and the current user. It then turns the integer return code into either nothing, for 0, or an
 * InvalidOperationException with a message chosen per code. This lets the controller catch and
 * record failures row by row. SetStackBackTo adds a local check that can reject a row before any
 * service call.
 */
using System;
using System.Windows.Forms;
using System.Data;

using Microsoft.Practices.CompositeUI;
using Microsoft.Practices.CompositeUI.Commands;
using Microsoft.Practices.CompositeUI.Utility;
using Microsoft.Practices.CompositeUI.EventBroker;
using Microsoft.Practices.CompositeUI.SmartParts;

using IxleRen.Common.Types;
using IxleRen.Common.Utils;
using IxleRen.DataProvider.Types;
using IxleRen.Odin.Utils;
using IxleRen.Odin.DataAccess;
using IxleRen.Repository.Types;
using IxleRen.Security.Types;


namespace IxleRen.Odin.OdinViews
{
    /// <summary>
    /// StackViewWorkItem
    /// </summary>
    public partial class StackViewWorkItem : AbstractOdinViewWorkItem<StackView>
    {
        public StackViewWorkItem(IWorkspace workspace)
            : base(workspace)
        {
        }

        /// <summary>
        /// Returns false as soon as CheckViews fails for the single view name ViewStacks, and true
        /// otherwise.
        /// </summary>
        public override bool InitialPreOpenCheck(RepositoryReference referenceToOpen, RepositoryItem itemToOpen)
        {
            string message;
            if (!CheckViews(new string[] { "ViewStacks" }, out message))
            {
                return false;
            }
            return true;
        }

        public override void Show(string title)
        {
            // The initialization check on the view and controller types runs before base.Show, so
            // the view is never displayed ahead of it.
            VerifyInitializedView<StackView, StackViewController>();
            base.Show(title);
        }

        /// <summary>
        /// Handles these return codes: 0 means success; -1, -2 and -3 map to fixed messages; -100
        /// passes the service's own errMsg through. Any other value, for example -7 with errMsg
        /// "x", goes to SR.ErrorUnknown(-7, "x"). The other action methods follow the same pattern
        /// with their own set of codes.
        /// </summary>
        public void StackDelete(DataRow row)
        {
            string errMsg = string.Empty;
            // Convert.ToString returns an empty string for DBNull, so a null ODS_ID reaches the
            // service as an empty id instead of failing here. A missing column throws from the row
            // indexer.
            string odsId = Convert.ToString(row["ODS_ID"]);
            int iRetCode = OdinWebService.DeleteStack(OdinViewSystemOId, DbAliasReference.ItemLabel, CurrentUser, odsId, out errMsg);
            switch (iRetCode)
            {
                case 0:
                    break;
                case -1:
                    throw new InvalidOperationException(SR.ErrorStackIdNotFound);
                case -2:
                    throw new InvalidOperationException(SR.ErrorStackIsLocked);
                // Here and in StackFree, -3 uses the NotLockedOrSuspended message. StackSetBack,
                // StackSetBackToStreaming, StackResubmit and SetStackBackTo map -3 to the
                // NotLocked message instead.
                case -3:
                    throw new InvalidOperationException(SR.ErrorStackIsNotLockedOrSuspended);
                case -100:
                    throw new InvalidOperationException(errMsg);
                default:
                    throw new InvalidOperationException(SR.ErrorUnknown(iRetCode, errMsg));
            }
        }

        public void StackFree(DataRow row)
        {
            string errMsg = string.Empty;
            string odsId = Convert.ToString(row["ODS_ID"]);
            int iRetCode = OdinWebService.FreeStack(OdinViewSystemOId, DbAliasReference.ItemLabel, CurrentUser, odsId, -1, out errMsg);
            switch (iRetCode)
            {
                case 0 :
                    break;
                case -1 :
                    throw new InvalidOperationException(SR.ErrorStackIdNotFound);
                case -2 :
                    throw new InvalidOperationException(SR.ErrorStackIsLocked);
                case -3:
                    throw new InvalidOperationException(SR.ErrorStackIsNotLockedOrSuspended);
                // Only StackFree (job state) and StackSetBackToStreaming (stack type) map -4, each
                // with a different message. The same code therefore means different things for
                // different calls.
                case -4:
                    throw new InvalidOperationException(SR.ErrorInvalidJobState);
                case -100:
                    throw new InvalidOperationException(errMsg);
                default:
                    throw new InvalidOperationException(SR.ErrorUnknown(iRetCode, errMsg));
            }
        }

        public void MoveStackToError(DataRow row)
        {
            string errMsg = string.Empty;
            string odsId = Convert.ToString(row["ODS_ID"]);
            int iRetCode = OdinWebService.MoveStackToError(OdinViewSystemOId, DbAliasReference.ItemLabel, CurrentUser, odsId, out errMsg);
            // Only -1 and -100 are mapped here, as in AbandonStack and StackUnlock. A -2 or -3
            // from this call falls to the default and is reported through SR.ErrorUnknown.
            switch(iRetCode)
            {
                case 0:
                    break;
                case -1:
                    throw new InvalidOperationException(SR.ErrorStackIdNotFound);
                case -100:
                    throw new InvalidOperationException(errMsg);
                default:
                    throw new InvalidOperationException(SR.ErrorUnknown(iRetCode, errMsg));
            }
        }

        public void AbandonStack(DataRow row)
        {
            string errMsg = string.Empty;
            string odsId = Convert.ToString(row["ODS_ID"]);
            int iRetCode = OdinWebService.AbandonStack(OdinViewSystemOId, DbAliasReference.ItemLabel, CurrentUser, odsId, out errMsg);
            switch (iRetCode)
            {
                case 0:
                    break;
                case -1:
                    throw new InvalidOperationException(SR.ErrorStackIdNotFound);
                case -100:
                    throw new InvalidOperationException(errMsg);
                default:
                    throw new InvalidOperationException(SR.ErrorUnknown(iRetCode, errMsg));
            }
        }

        public void StackSuspend(DataRow row)
        {
            string errMsg = string.Empty;
            string odsId = Convert.ToString(row["ODS_ID"]);
            int iRetCode = OdinWebService.SuspendStack(OdinViewSystemOId, DbAliasReference.ItemLabel, CurrentUser, odsId, out errMsg);
            // Suspend maps -1 and -2 but not -3, so a -3 here appears as an unknown code.
            switch (iRetCode)
            {
                case 0:
                    break;
                case -1:
                    throw new InvalidOperationException(SR.ErrorStackIdNotFound);
                case -2:
                    throw new InvalidOperationException(SR.ErrorStackIsLocked);
                case -100:
                    throw new InvalidOperationException(errMsg);
                default:
                    throw new InvalidOperationException(SR.ErrorUnknown(iRetCode, errMsg));
            }
        }

        public void StackSetBack(DataRow row)
        {
            string errMsg = string.Empty;
            string odsId = Convert.ToString(row["ODS_ID"]);
            int iRetCode = OdinWebService.ResumeStack(OdinViewSystemOId, DbAliasReference.ItemLabel, CurrentUser, odsId, out errMsg);
            switch (iRetCode)
            {
                case 0:
                    break;
                case -1:
                    throw new InvalidOperationException(SR.ErrorStackIdNotFound);
                case -2:
                    throw new InvalidOperationException(SR.ErrorStackIsLocked);
                case -3:
                    throw new InvalidOperationException(SR.ErrorStackIsNotLocked);
                case -100:
                    throw new InvalidOperationException(errMsg);
                default:
                    throw new InvalidOperationException(SR.ErrorUnknown(iRetCode, errMsg));
            }
        }

        public void StackSetBackToStreaming(DataRow row)
        {
            string errMsg = string.Empty;
            string odsId = Convert.ToString(row["ODS_ID"]);
            int iRetCode = OdinWebService.ResumeStackForStreaming(OdinViewSystemOId, DbAliasReference.ItemLabel, CurrentUser, odsId, out errMsg);
            switch (iRetCode)
            {
                case 0:
                    break;
                case -1:
                    throw new InvalidOperationException(SR.ErrorStackIdNotFound);
                case -2:
                    throw new InvalidOperationException(SR.ErrorStackIsLocked);
                case -3:
                    throw new InvalidOperationException(SR.ErrorStackIsNotLocked);
                case -4:
                    throw new InvalidOperationException(SR.ErrorInvalidStackType);
                case -100:
                    throw new InvalidOperationException(errMsg);
                default:
                    throw new InvalidOperationException(SR.ErrorUnknown(iRetCode, errMsg));
            }
        }

        public void StackResubmit(DataRow row)
        {
            string errMsg = string.Empty;
            string odsId = Convert.ToString(row["ODS_ID"]);
            int iRetCode = OdinWebService.ResubmitStack(OdinViewSystemOId, DbAliasReference.ItemLabel, CurrentUser, odsId, out errMsg);
            switch (iRetCode)
            {
                case 0:
                    break;
                case -1:
                    throw new InvalidOperationException(SR.ErrorStackIdNotFound);
                case -2:
                    throw new InvalidOperationException(SR.ErrorStackIsLocked);
                case -3:
                    throw new InvalidOperationException(SR.ErrorStackIsNotLocked);
                case -100:
                    throw new InvalidOperationException(errMsg);
                default:
                    throw new InvalidOperationException(SR.ErrorUnknown(iRetCode, errMsg));
            }
        }

        public void StackUnlock(DataRow row)
        {
            string errMsg = string.Empty;
            string odsId = Convert.ToString(row["ODS_ID"]);
            int iRetCode = OdinWebService.UnlockStack(OdinViewSystemOId, DbAliasReference.ItemLabel, CurrentUser, odsId, out errMsg);
            switch (iRetCode)
            {
                case 0:
                    break;
                case -1:
                    throw new InvalidOperationException(SR.ErrorStackIdNotFound);
                case -100:
                    throw new InvalidOperationException(errMsg);
                default:
                    throw new InvalidOperationException(SR.ErrorUnknown(iRetCode, errMsg));
            }
        }

        /// <summary>
        /// Runs CheckStackRowSetBackTo on the row first and calls SetStackType only when the check
        /// returns 0. A nonzero check result skips the service and goes straight to the switch,
        /// with errMsg still empty.
        /// </summary>
        public void SetStackBackTo(int stackType, int retryOptions, DataRow row)
        {
            string errMsg = string.Empty;
            string odsId = Convert.ToString(row["ODS_ID"]);
            int ok = CheckStackRowSetBackTo(stackType, row);
            // For example, a check result of -51 throws the not-allowed message without contacting
            // the service. A check result of 0 followed by a service result of -2 throws the
            // locked message.
            if (ok == 0) ok = OdinWebService.SetStackType(OdinViewSystemOId, DbAliasReference.ItemLabel, CurrentUser, odsId, stackType, retryOptions, out errMsg);
            switch (ok)
            {
                case 0:
                    break;
                case -1:
                    throw new InvalidOperationException(SR.ErrorStackIdNotFound);
                case -2:
                    throw new InvalidOperationException(SR.ErrorStackIsLocked);
                case -3:
                    throw new InvalidOperationException(SR.ErrorStackIsNotLocked);
                case -100:
                    throw new InvalidOperationException(errMsg);
                // Both -50 and -51 format the requested type through OdinStackType. A value that
                // matches a defined member prints its name; any other value prints as its number,
                // because enum ToString falls back to the numeric value.
                case -50:
                    throw new InvalidOperationException(SR.ErrorStackSetBackToTypeAlreadySet(((OdinStackType)stackType).ToString()));
                case -51:
                    throw new InvalidOperationException(SR.ErrorStackSetBackToTypeNotAllowed(((OdinStackType)stackType).ToString()));
                default:
                    throw new InvalidOperationException(SR.ErrorUnknown(ok, errMsg));
            }
        }

        public override string ViewTitle
        {
            get
            {
                return SR.MenuTitleStackView;
            }
        }

    }
}
