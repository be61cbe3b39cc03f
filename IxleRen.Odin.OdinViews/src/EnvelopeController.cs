/*
 * Runs one of four envelope operations over a batch of data rows through the controller's envelope
 * work item, one row at a time. Each batch method keeps a wait cursor up for the whole loop and
 * catches an exception from any single row, so the remaining rows still run. It returns the failed
 * rows mapped to their exception messages, and an empty dictionary means every row succeeded.
 */
using System;
using System.Collections.Generic;
using System.Data;
using IxleRen.Common.Forms;
using MessageBoxButtons = System.Windows.Forms.MessageBoxButtons;
using MessageBoxIcon = System.Windows.Forms.MessageBoxIcon;
using DialogResult = System.Windows.Forms.DialogResult;

namespace IxleRen.Odin.OdinViews {
   public class EnvelopeController : AbstractController {

      /// <summary>
      /// Rows are handled in array order, and a later failure leaves earlier rows' changes as they
      /// are.
      /// </summary>
      public Dictionary<DataRow, string> FreeEnvelopes(DataRow[] rows) {
         Dictionary<DataRow, string> exceptions = new Dictionary<DataRow, string>();
         using (CommonCursor.WaitCursor) {
            foreach (DataRow row in rows) {
               try {
                  this.EnvelopeViewWorkItem.FreeEnvelopes(row);
               } catch (Exception ex) {
                  // If the same failing row appears twice in the input, Add throws on the
                  // duplicate key and that exception leaves the method.
                  exceptions.Add(row, ex.Message);
               }
            }//next row
         }//end using
         return exceptions;
      }

      public Dictionary<DataRow, string> MoveEnvelopeToError(DataRow[] rows) {
         Dictionary<DataRow, string> exceptions = new Dictionary<DataRow, string>();
         using (CommonCursor.WaitCursor) {
            foreach (DataRow row in rows) {
               try {
                  this.EnvelopeViewWorkItem.MoveEnvelopeToError(row);
               } catch (Exception ex) {
                  exceptions.Add(row, ex.Message);
               }
            }//next row
         }//end using
         return exceptions;
      }

      public Dictionary<DataRow, string> AbandonEnvelope(DataRow[] rows) {
         Dictionary<DataRow, string> exceptions = new Dictionary<DataRow, string>();
         using (CommonCursor.WaitCursor) {
            foreach (DataRow row in rows) {
               try {
                  this.EnvelopeViewWorkItem.AbandonEnvelope(row);
               } catch (Exception ex) {
                  exceptions.Add(row, ex.Message);
               }
            }//next row
         }//end using
         return exceptions;
      }

      public Dictionary<DataRow, string> ResubmitEnvelope(DataRow[] rows) {
         Dictionary<DataRow, string> exceptions = new Dictionary<DataRow, string>();
         using (CommonCursor.WaitCursor) {
            foreach (DataRow row in rows) {
               try {
                  this.EnvelopeViewWorkItem.ResubmitEnvelope(row);
               } catch (Exception ex) {
                  exceptions.Add(row, ex.Message);
               }
            }//next row
         }//end using
         return exceptions;
      }

      public EnvelopeViewWorkItem EnvelopeViewWorkItem {
         get {
            // This is a direct cast, so a document work item of another type throws
            // InvalidCastException, while null passes through as null.
            return (EnvelopeViewWorkItem)this.DocumentWorkItem;
         }
      }

      /// <summary>
      /// The base class receives the same cast work item that the batch methods use.
      /// </summary>
      public override IOdinViewWorkItem OdinViewWorkItem {
         get { return this.EnvelopeViewWorkItem; }
      }
   }
}
