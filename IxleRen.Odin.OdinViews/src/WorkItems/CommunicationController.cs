/*
 * Runs resubmit, set-to-error and abandon actions on communication rows through the communication
 * work item, one row at a time. Each single-row method shows a wait cursor for its own call only.
 * It catches any exception and writes it to the view's trace source as an Error with the row's
 * PC_ID, so failures are logged rather than returned. The plural methods loop over the grid rows
 * and then log one Information entry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Diagnostics;
using System.Windows.Forms;

using Microsoft.Practices.CompositeUI;
using Microsoft.Practices.CompositeUI.Commands;
using Microsoft.Practices.CompositeUI.Utility;


using IxleRen.Common.Forms;
using IxleRen.Common.Types;
using IxleRen.Odin.Types;

using IxleRen.Odin.OdinViews.GridDataObjects;
using IxleRen.Repository.Types;


namespace IxleRen.Odin.OdinViews.WorkItems
{
    /// <summary>
    /// Controller of the CommunicationView. 
    /// </summary>
    public class CommunicationController : AbstractController
    {
        public CommunicationViewWorkItem CommunicationWorkItem
        {
            get { return (CommunicationViewWorkItem)base.DocumentWorkItem; }
        }

        public override IOdinViewWorkItem OdinViewWorkItem
        {
            get { return CommunicationWorkItem; }
        }

        /// <summary>
        /// Never rethrows a failure from the work item, so callers learn of it only through the
        /// trace. Event id 2 is used for both errors and summary entries.
        /// </summary>
        public void ResubmitCommunication(DataRow row)
        {
            using (CommonCursor.WaitCursor)
            {
                try
                {
                    CommunicationWorkItem.ResubmitCommunication(row);
                }
                catch (Exception ex)
                {
                    OdinViewWorkItem.ViewTraceSource.TraceEvent(TraceEventType.Error, 2, 
                        SR.ErrorResubmitCommunication(row["PC_ID"].ToString(), ex.Message));
                }
            }
        }

        public void ResubmitCommunications(IEnumerable<CommunicationGridDataRow> lstCorrRows)
        {
            // Each grid row is unwrapped to its DataRow lazily. A failing row does not stop the
            // loop, and the Information entry below is written even when some or all rows failed,
            // or when the list is empty.
            foreach (DataRow row in lstCorrRows.Select(row => row.DataRow))
            {
                ResubmitCommunication(row);
            }
            OdinViewWorkItem.ViewTraceSource.TraceEvent(TraceEventType.Information, 2, SR.CommunicationResubmitLog);
        }

        public void  SetErrorCommunication(DataRow row)
        {
            using (CommonCursor.WaitCursor)
            {
                try
                {
                    CommunicationWorkItem.SetToError(row);
                }
                catch (Exception ex)
                {
                    OdinViewWorkItem.ViewTraceSource.TraceEvent(TraceEventType.Error, 2,
                        SR.SetErrorCommunication(row["PC_ID"].ToString(), ex.Message));
                }
            }
        }

        public void SetToErrorCommunications(IEnumerable<CommunicationGridDataRow> lstCorrRows)
        {
            foreach (DataRow row in lstCorrRows.Select(row => row.DataRow))
            {
                SetErrorCommunication(row);
            }
            OdinViewWorkItem.ViewTraceSource.TraceEvent(TraceEventType.Information, 2, SR.CommunicationResetLog);
        }


        public void AbandonCommunication(DataRow row)
        {
            using (CommonCursor.WaitCursor)
            {
                try
                {
                    CommunicationWorkItem.AbandonCommunication(row);
                }
                catch (Exception ex)
                {
                    OdinViewWorkItem.ViewTraceSource.TraceEvent(TraceEventType.Error, 2,
                        SR.ErrorAbandonCommunication(row["PC_ID"].ToString(), ex.Message));
                }
            }
        }

        /// <summary>
        /// Follows the same pattern as ResubmitCommunications, with a wait cursor per row rather
        /// than one for the whole batch.
        /// </summary>
        public void AbandonCommunications(IEnumerable<CommunicationGridDataRow> lstCorrRows)
        {
            foreach (DataRow row in lstCorrRows.Select(row => row.DataRow))
            {
                AbandonCommunication(row);
            }
            OdinViewWorkItem.ViewTraceSource.TraceEvent(TraceEventType.Information, 2, SR.CommunicationAbandonLog);
        }
    }
}
