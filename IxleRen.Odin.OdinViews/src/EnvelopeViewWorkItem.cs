/*
 * Hosts the envelope view and forwards per-row envelope actions (free, move to error, abandon,
 * resubmit) to the Odin web service, turning any nonzero status into an InvalidOperationException.
 * Each action reads the ODE_ID column of the given DataRow, passes it as a string together with
 * the view's system id, the database alias label and the current user, then maps the returned code
 * to success or an exception. Show runs VerifyInitializedView for the EnvelopeView and
 * EnvelopeController pair before the base class displays the view.
 */
using System;
using System.Data;
using IxleRen.Common.Types;
using Microsoft.Practices.CompositeUI.SmartParts;

namespace IxleRen.Odin.OdinViews
{
    public class EnvelopeViewWorkItem : AbstractOdinViewWorkItem<EnvelopeView>
    {
        public EnvelopeViewWorkItem(IWorkspace workspace)
            : base(workspace)
        {
        }

        /// <summary>
        /// The reference and item to open are not used; the result is just whether CheckViews
        /// accepts both named views.
        /// </summary>
        public override bool InitialPreOpenCheck(RepositoryReference referenceToOpen, RepositoryItem itemToOpen)
        {
            string errorMsg = string.Empty;

            // The error text from CheckViews is discarded, so a false result reaches the caller
            // without any explanation.
            return CheckViews(new[] { "ViewOpenEnvelopes", "ViewOpenEnvelopesJobs" }, out errorMsg);
        }

        public override void Show(string title)
        {
            // Verification has to run before base.Show so that the view and its controller are
            // checked before anything is displayed.
            VerifyInitializedView<EnvelopeView, EnvelopeController>();
            base.Show(title);
        }

        //*************************************************************
        public void FreeEnvelopes(DataRow row)
        {
            var errorMsg = string.Empty;
            var id = Convert.ToString(row["ODE_ID"]);
            // Status codes: 0 returns normally, -100 throws the service's own text from errorMsg,
            // -1 is reported as envelope id not found, and any other code is reported with both
            // the number and the text, e.g. -5 gives SR.ErrorUnknown(-5, errorMsg).
            int response = OdinWebService.FreeEnvelope(OdinViewSystemOId, DbAliasReference.ItemLabel, CurrentUser, id, out errorMsg);

            switch (response)
            {
                case 0:
                    break;

                case -100:
                    throw new InvalidOperationException(errorMsg);

                case -1:
                    // ODE_ID is read here as a boxed long, so the column must hold Int64 values;
                    // any other type throws InvalidCastException from this cast instead.
                    throw new InvalidOperationException(SR.ErrorEnvelopeIdNotFound((long) row["ODE_ID"]));

                default:
                    throw new InvalidOperationException(SR.ErrorUnknown(response, errorMsg));
            }
        }

        //*************************************************************
        public void MoveEnvelopeToError(DataRow row)
        {
            var errorMsg = string.Empty;
            var id = Convert.ToString(row["ODE_ID"]);
            // Same status mapping as FreeEnvelopes; only the service operation differs.
            int response = OdinWebService.MoveEnvelopeToError(OdinViewSystemOId, DbAliasReference.ItemLabel, CurrentUser, id, out errorMsg);

            switch (response)
            {
                case 0:
                    break;

                case -100:
                    throw new InvalidOperationException(errorMsg);

                case -1:
                    throw new InvalidOperationException(SR.ErrorEnvelopeIdNotFound((long) row["ODE_ID"]));

                default:
                    throw new InvalidOperationException(SR.ErrorUnknown(response, errorMsg));
            }
        }

        //*************************************************************
        public void AbandonEnvelope(DataRow row)
        {
            var errorMsg = string.Empty;
            var id = Convert.ToString(row["ODE_ID"]);
            // Same status mapping as FreeEnvelopes, including the Int64 requirement on ODE_ID for
            // the -1 message.
            int response = OdinWebService.AbandonEnvelope(OdinViewSystemOId, DbAliasReference.ItemLabel, CurrentUser, id, out errorMsg);

            switch (response)
            {
                case 0:
                    break;

                case -100:
                    throw new InvalidOperationException(errorMsg);

                case -1:
                    throw new InvalidOperationException(SR.ErrorEnvelopeIdNotFound((long)row["ODE_ID"]));

                default:
                    throw new InvalidOperationException(SR.ErrorUnknown(response, errorMsg));
            }
        }

        //*************************************************************
        public void ResubmitEnvelope(DataRow row)
        {
            var errorMsg = string.Empty;
            var id = Convert.ToString(row["ODE_ID"]);
            // Same status mapping as FreeEnvelopes; a thrown exception means the resubmit did not
            // report success.
            int response = OdinWebService.ResubmitEnvelope(OdinViewSystemOId, DbAliasReference.ItemLabel, CurrentUser, id, out errorMsg);

            switch (response)
            {
                case 0:
                    break;

                case -100:
                    throw new InvalidOperationException(errorMsg);

                case -1:
                    throw new InvalidOperationException(SR.ErrorEnvelopeIdNotFound((long)row["ODE_ID"]));

                default:
                    throw new InvalidOperationException(SR.ErrorUnknown(response, errorMsg));
            }
        }

        /// <summary>
        /// Fixed title, regardless of the envelope data being shown.
        /// </summary>
        public override string ViewTitle
        {
            get { return "Envelope"; }
        }
    }
}
