namespace IxleRen.Odin.OdinViews
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using Common = IxleRen.Common;
    using CommonTypes = IxleRen.Common.Types;
    using IxleRen.Odin.Types;
    using Microsoft.Practices.CompositeUI.SmartParts;

    /// <summary>
    /// An open job view work item handles communications between its attached open jobs
    /// view and the outside world.
    /// </summary>
    public class OpenJobViewWorkItem : AbstractOdinViewWorkItem<OpenJobView>
    {
        /// <summary>
        /// Initializes a new instance of the OpenJobViewWorkItem class.
        /// </summary>
        /// <param name="workspace">Encloses the interactions between parts.</param>
        public OpenJobViewWorkItem(IWorkspace workspace)
            : base(workspace)
        {
        }


        /// <summary>
        /// Called when work is about to check the open jobs view, in order to validate
        /// it is OK to show it.
        /// </summary>
        /// <param name="referenceToOpen">The repository reference itemToOpen's 
        /// repository item is in.</param>
        /// <param name="itemToOpen">The repository item we want to open.</param>
        /// <returns>True if we can open the open job view, false otherwise.</returns>
        public override bool InitialPreOpenCheck(
            CommonTypes.RepositoryReference referenceToOpen, CommonTypes.RepositoryItem itemToOpen)
        {
            string errorMessage = string.Empty;
            // The error text from the check is discarded; only the pass/fail result decides
            // whether the view may open.
            return CheckViews(new string[] { "ViewOpenJobs" }, out errorMessage);
        }


        /// <summary>
        /// Shows the open job view.
        /// </summary>
        /// <param name="title">The header text for the open job view's window.</param>
        public override void Show(string title)
        {
            // ensure we are live
            VerifyInitializedView<OpenJobView, OpenJobController>();

            // ok now really get our view to the top
            base.Show(title);
        }


        /// <summary>
        /// Gets the console/tab title for this view.
        /// </summary>
        public override string ViewTitle
        {
            get
            {
                return SR.MenuTitleOpenJobView;
            }
        }


        /// <summary>
        /// Creates a new ODIN stack from the selected open jobs.
        /// </summary>
        /// <param name="state">Desired state of the stack.</param>
        /// <param name="rows">The rows representing the open jobs to stack.</param>
        public void CreateStackFromOpenJobs(CommonTypes.OdinStackState state, DataRow[] rows)
        {
            // An empty selection is rejected before any remote call, so the service is never asked
            // to build a stack with no jobs.
            if (rows.Length == 0)
            {
                throw new ArgumentOutOfRangeException("rows");
            }

            List<string> keys = new List<string>();

            foreach (DataRow row in rows)
            {
                // Each job is identified by its ODJ_ID column; a missing or null value would
                // become an empty key in the list.
                keys.Add(Convert.ToString(row["ODJ_ID"]));
            }

            string[] stringKeys = keys.ToArray();
            // The service takes the keys as one comma-joined string, e.g. IDs 12, 15 and 40 become
            // "12,15,40".
            string pkeys = string.Join(",", stringKeys);
            string messageText = string.Empty;

            // The stack is created as "manual" with fixed defaults for the remaining settings;
            // only the state and the job keys vary here.
            int result = OdinWebService.CreateStackFromOpenJobs(
                OdinViewSystemOId, 
                DbAliasReference.ItemLabel, 
                CurrentUser, 
                (int)state, 
                "manual", 
                -1, 
                -1, 
                string.Empty, 
                string.Empty, 
                0, 
                false,
                pkeys, 
                out messageText);

            // Zero is the only success code; -100 carries the service's own message, -1 maps to a
            // fixed update error, and any other code is reported with its value and message.
            switch (result)
            {

                case -100:
                    throw new InvalidOperationException(messageText);
                
                case -1:
                    throw new InvalidOperationException(SR.ErrorCreateStackFromOpenJobsUpdate);

                case 0:
                    break;

                default:
                    throw new InvalidOperationException(SR.ErrorUnknown(result, messageText));
            }
        }
    }
}
