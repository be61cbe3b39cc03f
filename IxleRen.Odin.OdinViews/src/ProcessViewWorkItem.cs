/*
 * Lets a user act on rows of a process list, such as unlocking, suspending, resuming, deleting,
 * abandoning or resubmitting a process, assigning a printer to a job, or grouping jobs into a
 * stack. Every action follows the same path: it reads the row's process or job id, calls the
 * matching OdinWebService operation with the view's system OId, the database alias label and the
 * current user, and turns any nonzero return code into an InvalidOperationException. Show first
 * pairs the ProcessView with a ProcessController and then defers to the base class, and the
 * pre-open check only tests that the two listed views are available.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Practices.CompositeUI;
using Microsoft.Practices.CompositeUI.SmartParts;
using IxleRen.Odin.DataAccess;
using IxleRen.Common.Types;
using System.Data;

namespace IxleRen.Odin.OdinViews
{
    public class ProcessViewWorkItem : AbstractOdinViewWorkItem<ProcessView>
    {
        public ProcessViewWorkItem(IWorkspace workspace)
            : base(workspace)
        {
        }

        /// <summary>
        /// Returns whatever CheckViews reports for the two view names; the error text it produces
        /// is discarded, so callers only learn pass or fail.
        /// </summary>
        public override bool InitialPreOpenCheck(RepositoryReference referenceToOpen, RepositoryItem itemToOpen)
        {
            string errorMsg = string.Empty;
            return CheckViews(new string[] {      
                "ViewProcess" ,
                "ViewProcessJobs"}, out errorMsg);
        }

        public override void Show(string title)
        {
            // Runs before base.Show so the view is set up with its ProcessController before it is
            // displayed.
            VerifyInitializedView<ProcessView, ProcessController>();

            base.Show(title);

        }

        public void UnlockProcess(DataRow row)
        {
            string msg = string.Empty;
            // ToString on a DBNull cell yields an empty string, so a row without an id still
            // reaches the service, which can then answer with the not-found code.
            string id = row["ODP_ID"].ToString();

            // Return codes: 0 is success, -100 means the service's own message in msg is shown as
            // is, -1 means the id was not found, and any other value is reported together with
            // msg.
            int ret = OdinWebService.UnlockProcess(OdinViewSystemOId, DbAliasReference.ItemLabel, CurrentUser, id, out msg);

            if (ret == -100)
                throw new InvalidOperationException(msg);
            else if (ret == -1)
                throw new InvalidOperationException(SR.ErrorProcIdNotFound(id));
            else if (ret != 0)
                throw new InvalidOperationException(SR.ErrorUnknown(ret, msg));
        }

        public void SuspendProcess(DataRow row)
        {
            string msg = string.Empty;
            string id = row["ODP_ID"].ToString();

            // Same mapping as unlocking, with -2 added for a process that is locked.
            int ret = OdinWebService.SuspendProcess(OdinViewSystemOId, DbAliasReference.ItemLabel, CurrentUser, id, out msg);

            if (ret == -100)
                throw new InvalidOperationException(msg);
            else if (ret == -1)
                throw new InvalidOperationException(SR.ErrorProcIdNotFound(id));
            else if (ret == -2)
                throw new InvalidOperationException(SR.ErrorProcessIsLocked(id));
            else if (ret != 0)
                throw new InvalidOperationException(SR.ErrorUnknown(ret, msg));
        }

        public void ResumeProcess(DataRow row, OdinProcessState newState)
        {
            string msg = string.Empty;
            string id = row["ODP_ID"].ToString();

            // The enum is sent as its integer value, so the service sees the numeric value of
            // newState.
            int ret = OdinWebService.ResumeProcess(OdinViewSystemOId, DbAliasReference.ItemLabel, CurrentUser, id, (int)newState, out msg);

            if (ret == -100)
                throw new InvalidOperationException(msg);
            else if (ret == -1)
                throw new InvalidOperationException(SR.ErrorProcIdNotFound(id));
            else if (ret == -2)
                throw new InvalidOperationException(SR.ErrorProcessIsLocked(id));
            else if (ret == -3)
                throw new InvalidOperationException(SR.ErrorInvalidParameter(id));
            else if (ret == -4)
                throw new InvalidOperationException(SR.ErrorProcessIsNotLocked(id));
            else if (ret == -5)
                throw new InvalidOperationException(SR.ErrorNoRenditionCreated(id));
            else if (ret != 0)
                throw new InvalidOperationException(SR.ErrorUnknown(ret, msg));
        }

        public void DeleteProcess(DataRow row)
        {
            string msg = string.Empty;
            string id = row["ODP_ID"].ToString();

            // Deletion can also be refused with -4 while jobs are still assigned to the process.
            int ret = OdinWebService.DeleteProcess(OdinViewSystemOId, DbAliasReference.ItemLabel, CurrentUser, id, out msg);

            if (ret == -100)
                throw new InvalidOperationException(msg);
            else if (ret == -1)
                throw new InvalidOperationException(SR.ErrorProcIdNotFound(id));
            else if (ret == -2)
                throw new InvalidOperationException(SR.ErrorProcessIsLocked(id));
            else if (ret == -3)
                throw new InvalidOperationException(SR.ErrorProcessIsNotLocked(id));
            else if (ret == -4)
                throw new InvalidOperationException(SR.ErrorProcessWithAssignedJobs(id));
            else if (ret != 0)
                throw new InvalidOperationException(SR.ErrorUnknown(ret, msg));
        }

        public void MoveProcessToError(DataRow row)
        {
            string msg = string.Empty;
            string id = row["ODP_ID"].ToString();

            // Only the not-found case is singled out; every other nonzero code falls through to
            // the generic error.
            int ret = OdinWebService.MoveProcessToError(OdinViewSystemOId, DbAliasReference.ItemLabel, CurrentUser, id, out msg);

            if (ret == -100)
                throw new InvalidOperationException(msg);
            else if (ret == -1)
                throw new InvalidOperationException(SR.ErrorProcIdNotFound(id));
            else if (ret != 0)
                throw new InvalidOperationException(SR.ErrorUnknown(ret, msg));
        }

        public void AbandonProcess(DataRow row)
        {
            string msg = string.Empty;
            string id = row["ODP_ID"].ToString();

            int ret = OdinWebService.AbandonProcess(OdinViewSystemOId, DbAliasReference.ItemLabel, CurrentUser, id, out msg);

            if (ret == -100)
                throw new InvalidOperationException(msg);
            else if (ret == -1)
                throw new InvalidOperationException(SR.ErrorProcIdNotFound(id));
            else if (ret != 0)
                throw new InvalidOperationException(SR.ErrorUnknown(ret, msg));
        }

        public void ResubmitProcess(DataRow row)
        {
            string msg = string.Empty;
            string id = row["ODP_ID"].ToString();

            // Uses the same three-way return-code mapping as moving to error and abandoning.
            int ret = OdinWebService.ResubmitProcess(OdinViewSystemOId, DbAliasReference.ItemLabel, CurrentUser, id, out msg);

            if (ret == -100)
                throw new InvalidOperationException(msg);
            else if (ret == -1)
                throw new InvalidOperationException(SR.ErrorProcIdNotFound(id));
            else if (ret != 0)
                throw new InvalidOperationException(SR.ErrorUnknown(ret, msg));
        }

        public void SetJobPrinter(string printerName, string printerOId, OdinPrinterType printerType, bool directPrint, DataRow row)
        {
            string msg = string.Empty;
            // Reads the job id column ODJ_ID rather than ODP_ID, because this action targets a
            // single job; Convert.ToString turns a DBNull cell into an empty string.
            string id = Convert.ToString(row["ODJ_ID"]);

            int ret = OdinWebService.SetJobPrinter(OdinViewSystemOId, DbAliasReference.ItemLabel, CurrentUser, id, printerName, printerOId, (int)printerType, directPrint, out msg);

            if (ret == -100)
                throw new InvalidOperationException(msg);
            else if (ret == -1)
                throw new InvalidOperationException(SR.ErrorJobIdNotFound);
            else if (ret == -2)
                throw new InvalidOperationException(SR.ErrorJobIsLocked);
            else if (ret != 0)
                throw new InvalidOperationException(SR.ErrorUnknown(ret, msg));
        }

        /// <summary>
        /// Groups the selected job rows into one stack, with the given state, hold time, priority
        /// and printer settings, in a single service call.
        /// </summary>
        public void CreateStackFromOpenJobs(OdinStackState state, DataRow[] rows, int holdtime, int priority, string printerName, string printerOId, OdinPrinterType printerType, bool directPrint)
        {
            // An empty selection is rejected before any service call is made.
            if (rows.Length == 0)
            {
                throw new ArgumentOutOfRangeException("rows");
            }

            List<string> idList = new List<string>();

            foreach (DataRow row in rows)
            {
                idList.Add(Convert.ToString(row["ODJ_ID"]));
            }

            string[] ids = idList.ToArray();
            // The ids are sent as one comma-separated string; for example, rows with ODJ_ID 12 and
            // 15 give "12,15".
            string jobIds = string.Join(",", ids);

            string msg = string.Empty;

            // The literal "manual" is passed as the stack's origin argument, and both enums are
            // sent as their integer values.
            int ret = OdinWebService.CreateStackFromOpenJobs(OdinViewSystemOId,
                DbAliasReference.ItemLabel, CurrentUser, (int)state, "manual",
                holdtime, priority, printerName, printerOId, (int)printerType, directPrint,
                jobIds, out msg);

            if (ret == -100)
                throw new InvalidOperationException(msg);
            else if (ret == -1)
                throw new InvalidOperationException(SR.ErrorCreateStackFromOpenJobsUpdate);
            else if (ret != 0)
                throw new InvalidOperationException(SR.ErrorUnknown(ret, msg));

        }

        /// <summary>
        /// The menu title text from SR serves as the view's title.
        /// </summary>
        public override string ViewTitle
        {
            get
            {
                return SR.MenuTitleProcessView;
            }
        }
    }
}
