/*
 * Hosts the stack edit view for a single stack and forwards the user's edits on that stack, its
 * envelopes and its jobs to OdinWebService. Initialize stores the stack id and edit flag and hands
 * them to the view, while Show first makes sure the view and its StackEditController are set up.
 * Saving goes through the view, which reports whether priority or hold time changed. Every web
 * service wrapper sends the system OId, the database alias label and the current user, returns
 * normally only on result 0, and turns any other code into an InvalidOperationException.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using IxleRen.Common.Components;
using IxleRen.Common.Forms;
using IxleRen.Common.Types;
using IxleRen.Odin.Types;
using IxleRen.Repository.Types;
using Microsoft.Practices.CompositeUI.SmartParts;
using Microsoft.Practices.CompositeUI.Commands;

namespace IxleRen.Odin.OdinViews.WorkItems
{
   /// <summary>
   /// Work item bound to StackEditView; the base class supplies View, the workspace, tracing, the
   /// current user and the service proxy used below.
   /// </summary>
   public class StackEditViewWorkItem : AbstractOdinViewWorkItem<StackEditView>
   {
      #region Class Members

      /// <summary>
      /// Stack being edited, set only by Initialize; while it is null or empty, IsInitialized
      /// reports false.
      /// </summary>
      private string fStackId;
      /// <summary>
      /// Edit flag from the event args, stored and passed straight to the view.
      /// </summary>
      private bool fEdit;

      #endregion

      #region Constructors

      public StackEditViewWorkItem(IWorkspace workspace)
         : base(workspace)
      {
      }

      #endregion

      #region Abstract Method Implementations

      /// <summary>
      /// The open check passes only if all four database views used by the stack editor are
      /// available; any error text CheckViews reports is dropped, so callers only get the bool.
      /// </summary>
      public override bool InitialPreOpenCheck(RepositoryReference referenceToOpen, RepositoryItem itemToOpen)
      {
         string errorString = string.Empty;
         bool result = CheckViews(new string[] { "ViewStackEditStack",
                                                 "ViewStackEditEnvelopes",
                                                 "ViewStackEditEnvelopesJobs",
                                                 "ViewStackEditJobs"
                                               }, out errorString);
         return result;
      }

      #endregion

      #region Public Methods

      public override void Show(string title)
      {
         // Ensures the view and its StackEditController are wired up before the base class
         // displays anything.
         VerifyInitializedView<StackEditView, StackEditController>();
         base.Show(title);
      }

      /// <summary>
      /// Must run after the view exists, because it calls StackEditView; the title and view both
      /// use the same stack id from the args.
      /// </summary>
      public void Initialize(StackEditEventArgs args)
      {
         fStackId = args.StackId;
         fEdit = args.Edit;

         WindowTitle = string.Format(SR.TitleStackEdit(fStackId));

         StackEditView.Initialize(fStackId, fEdit);
      }

      /// <summary>
      /// Returns false in three cases: the item is not active, neither priority nor hold time
      /// changed, or the save failed or threw. It returns true only when the view's SaveChanges
      /// succeeds, so callers cannot tell "nothing to save" from a failure.
      /// </summary>
      public override bool SaveDocument(object sender, EventArgs e)
      {
         if (!IsActive) return false;
         if ((!StackEditView.PriorityChanged) && (!StackEditView.HoldTimeChanged)) return false;

         try
         {
            // The wait cursor is disposed on every exit from this block, including the early
            // returns and exceptions.
            using (CommonCursor.WaitCursor)
            {
               ViewTraceSource.TraceInformation("{0}", SR.SaveChanges);

               if (StackEditView.SaveChanges())
               {
                  // Clearing the modified flag and disabling the shared save button together keeps
                  // the toolbar from offering a save until the view changes again.
                  IsModified = false;
                  OdinViewModuleInit.StackEditSaveButton.Enabled = false;
                  return true;
               }
               else
               {
                  return false;
               }
            }
         }
         catch (Exception ex)
         {
            // Exceptions are traced under the SaveChanges error constant and swallowed, so nothing
            // above this method sees them.
            ViewTraceSource.TraceEvent(TraceEventType.Error, OdinViewErrorConstant.SaveChanges, SR.SaveError(string.Empty, ex.Message));
            return false;
         }
      }

      /// <summary>
      /// Command handler for the "SaveDocument" command; it discards the bool that SaveDocument
      /// returns.
      /// </summary>
      [CommandHandler("SaveDocument")]
      public void SaveChanges(object sender, EventArgs e)
      {
         SaveDocument(sender, e);
      }

      #region Web Service Access

      /// <summary>
      /// Sets a stack's priority on the server. For example, if the service answers -4 for priority
      /// 150, the exception carries SR.ErrorPriorityOutOfRange(150); the allowed range is decided
      /// by the service, not here.
      /// </summary>
      public void StackSetPriority(string stackId, int priority)
      {
         string errorString = string.Empty;

         int connectResult = OdinWebService.SetStackPriority(OdinViewSystemOId,
                                                             DbAliasReference.ItemLabel,
                                                             CurrentUser,
                                                             stackId,
                                                             priority,
                                                             out errorString);

         // -100 is handled apart from the other codes: the service's error string itself becomes
         // the exception message instead of a mapped resource text.
         if (connectResult != -100)
         {
            switch (connectResult)
            {
               case 0:      // Ok
                  break;

               case -1:     // Stack Id not found
                  throw new InvalidOperationException(SR.ErrorStackIdNotFound);

               case -2:     // Stack is locked
                  throw new InvalidOperationException(SR.ErrorStackIsLocked);

               case -3:     // Stack is not locked
                  throw new InvalidOperationException(SR.ErrorStackIsNotLocked);

               case -4:     // Priority is out of Range
                  throw new InvalidOperationException(SR.ErrorPriorityOutOfRange(priority));

               default:
                  // Codes without their own case keep both the number and the service text in the
                  // message.
                  throw new InvalidOperationException(SR.ErrorUnknown(connectResult, errorString));
            }
         }
         else
         {
            throw new InvalidOperationException(errorString);
         }
      }

      /// <summary>
      /// Follows the same pattern as StackSetPriority but has no range case, so a -4 here falls to
      /// the default and reports the raw code and error string.
      /// </summary>
      public void StackSetHoldTime(string stackId, int holdtime)
      {
         string errorString = string.Empty;

         int connectResult = OdinWebService.SetStackHoldtime(OdinViewSystemOId,
                                                             DbAliasReference.ItemLabel,
                                                             CurrentUser,
                                                             stackId,
                                                             holdtime,
                                                             out errorString);
         if (connectResult != -100)
         {
            switch (connectResult)
            {
               case 0:      // ok
                  break;

               case -1:     // stack Id not found
                  throw new InvalidOperationException(SR.ErrorStackIdNotFound);

               case -2:     // Stack is locked
                  throw new InvalidOperationException(SR.ErrorStackIsLocked);

               case -3:     // Stack is not locked
                  throw new InvalidOperationException(SR.ErrorStackIsNotLocked);

               default:
                  throw new InvalidOperationException(SR.ErrorUnknown(connectResult, errorString));
            }
         }

         else
         {
            throw new InvalidOperationException(errorString);
         }
      }

      /// <summary>
      /// Only "stack not found" has its own message here; lock-related codes, if returned, go
      /// through the default branch.
      /// </summary>
      public void StackUnlock(string stackId)
      {
         string errorString = string.Empty;

         int connectResult = OdinWebService.UnlockStack(OdinViewSystemOId,
                                                        DbAliasReference.ItemLabel,
                                                        CurrentUser,
                                                        stackId,
                                                        out errorString);
         if (connectResult != -100)
         {
            switch (connectResult)
            {
               case 0:      // ok
                  break;

               case -1:     // stack Id not found
                  throw new InvalidOperationException(SR.ErrorStackIdNotFound);

               default:
                  throw new InvalidOperationException(SR.ErrorUnknown(connectResult, errorString));
            }
         }

         else
         {
            throw new InvalidOperationException(errorString);
         }
      }
      #endregion

      #endregion

      #region Public Properties

      /// <summary>
      /// True once Initialize has stored a non-empty stack id.
      /// </summary>
      public bool IsInitialized
      {
         get { return !string.IsNullOrEmpty(fStackId); }
      }

      public override string ViewTitle
      {
         get { return SR.MenuTitleStackView; }
      }

      /// <summary>
      /// Typed access to the base View; every call into the view in this class goes through this
      /// cast.
      /// </summary>
      public StackEditView StackEditView
      {
         get { return (StackEditView)View; }
      }

      #endregion

      #region Internal Grid View Data Manipulation Methods

      /// <summary>
      /// Reads the job id and current state from a grid row, ODJ_ID and ODJ_STATE. When the row
      /// already holds the requested state the method returns with no service call. For example, a
      /// row with ODJ_STATE 2 and a jobState whose value is 2 produces no call at all.
      /// </summary>
      internal void SetJobState(OdinJobState jobState, DataRow row)
      {
         string errorString = string.Empty;
         string jobId = Convert.ToString(row["ODJ_ID"]);

         if (Convert.ToInt16(row["ODJ_STATE"]) == (int)jobState) return;

         int connectResult = OdinWebService.SetJobState(OdinViewSystemOId,
                                                        DbAliasReference.ItemLabel,
                                                        CurrentUser,
                                                        jobId,
                                                        (int)jobState,
                                                        out errorString);
         if (connectResult != -100)
         {
            switch (connectResult)
            {
               case 0:
                  break;

               case -1:    // Unknown Job ID
                  throw new InvalidOperationException(SR.ErrorJobIdNotFound);

               case -2:    // Job is locked
                  throw new InvalidOperationException(SR.ErrorJobIsLocked);

               default:
                  throw new InvalidOperationException(SR.ErrorUnknown(connectResult, errorString));
            }
         }
         else
         {
            throw new InvalidOperationException(errorString);
         }
      }

      /// <summary>
      /// Unlike SetJobState, this always calls the service even if the row already shows this
      /// printer; the printer type enum is sent as its integer value.
      /// </summary>
      internal void SetJobPrinter(string printerName, string printerOId, OdinPrinterType printerType, bool directPrint, DataRow row)
      {
         string errorString = string.Empty;
         string jobId = Convert.ToString(row["ODJ_ID"]);

         int connectResult = OdinWebService.SetJobPrinter(OdinViewSystemOId,
                                                          DbAliasReference.ItemLabel,
                                                          CurrentUser,
                                                          jobId,
                                                          printerName,
                                                          printerOId,
                                                          (int)printerType,
                                                          directPrint,
                                                          out errorString);
         if (connectResult != -100)
         {
            switch (connectResult)
            {
               case 0:
                  break;

               case -1:    // Unknown Job ID
                  throw new InvalidOperationException(SR.ErrorJobIdNotFound);

               default:
                  throw new InvalidOperationException(SR.ErrorUnknown(connectResult, errorString));
            }
         }
         else
         {
            throw new InvalidOperationException(errorString);
         }
      }

      /// <summary>
      /// Takes both the envelope id and its stack id from the envelope row, ODE_ID and
      /// ODE_STACK_ID, not from fStackId, so it acts on whichever stack the row belongs to.
      /// </summary>
      internal void RemoveEnvelopeFromStack(DataRow row)
      {
         string errorString = string.Empty;
         string envelopeId = Convert.ToString(row["ODE_ID"]);
         string stackId = Convert.ToString(row["ODE_STACK_ID"]);

         int connectResult = OdinWebService.RemoveEnvelope(OdinViewSystemOId, DbAliasReference.ItemLabel, CurrentUser, stackId, envelopeId, out errorString);

         if (connectResult != -100)
         {
            switch (connectResult)
            {
               case 0:
                  break;

               case -1:    // Unknown stackId
                  throw new InvalidOperationException(SR.ErrorStackIdNotFound);

               case -2:    // Stack is locked
                  throw new InvalidOperationException(SR.ErrorStackIsLocked);

               case -3:    // Stack is not locked
                  throw new InvalidOperationException(SR.ErrorStackIsNotLocked);

               case -4:    // Unknown Envelope Id
                  throw new InvalidOperationException(SR.ErrorEnvelopeNotFound);

               // The service refuses to remove a stack's last remaining envelope and answers -5.
               case -5:    // Could not delete last remaining envelope
                  throw new InvalidOperationException(SR.ErrorLastEnvelopeDelete);

               default:
                  throw new InvalidOperationException(SR.ErrorUnknown(connectResult, errorString));
            }
         }
         else
         {
            throw new InvalidOperationException(errorString);
         }
      }

      /// <summary>
      /// stackIndex and envelopeIndex are passed through as given; only the job id is read from the
      /// row. An empty envelopeIndex means the job is being removed directly from the stack, which
      /// decides the -6 message below.
      /// </summary>
      internal void RemoveJob(string stackIndex, string envelopeIndex, DataRow row)
      {
         string errorString = string.Empty;
         string jobId = Convert.ToString(row["ODJ_ID"]);

         int connectResult = OdinWebService.RemoveJob(OdinViewSystemOId, DbAliasReference.ItemLabel, CurrentUser, stackIndex, envelopeIndex, jobId, out errorString);

         if (connectResult != -100)
         {
            switch (connectResult)
            {
               case 0:
                  break;

               case -1:    // Unknown stackId
                  throw new InvalidOperationException(SR.ErrorStackIdNotFound);

               case -2:    // Stack is locked
                  throw new InvalidOperationException(SR.ErrorStackIsLocked);

               case -3:    // Stack is not locked
                  throw new InvalidOperationException(SR.ErrorStackIsNotLocked);

               case -4:    // Unknown Envelope Id
                  throw new InvalidOperationException(SR.ErrorEnvelopeNotFound);

               case -5:    // Unknown Job Id
                  throw new InvalidOperationException(SR.ErrorJobIdNotFound);

               // -6 means the job is the last one left. The message depends on the caller's
               // context: with no envelope index it names the stack, otherwise the envelope.
               case -6:
                  if (string.IsNullOrEmpty(envelopeIndex))
                     throw new InvalidOperationException(SR.ErrorLastStackJobDelete);     // Can't Delete Last Job in Stack
                  else
                     throw new InvalidOperationException(SR.ErrorLastEnvelopeJobDelete);  // Can't Delete Last Job in Envelope

               default:
                  throw new InvalidOperationException(SR.ErrorUnknown(connectResult, errorString));
            }
         }
         else
         {
            throw new InvalidOperationException(errorString);
         }
      }
      #endregion
   }
}
