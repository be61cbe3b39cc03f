/*
 * Drives bulk actions on correspondence grid rows. Each batch method walks the selected rows,
 * calls the per-row method, then writes one information trace. Per-row methods show a wait cursor
 * and delegate to CorrespondenceViewWorkItem. They turn any exception into an error trace naming
 * the REC_ID, so one failing row does not stop the rest.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Linq;
using IxleRen.Common.Forms;
using IxleRen.Odin.OdinViews.GridDataObjects;

namespace IxleRen.Odin.OdinViews
{
  public class CorrespondenceController : AbstractController
  {
    public CorrespondenceViewWorkItem CorrespondenceWorkItem
    {
      // DocumentWorkItem is cast directly, so this controller works only under a
      // CorrespondenceViewWorkItem; any other type throws InvalidCastException.
      get { return (CorrespondenceViewWorkItem)DocumentWorkItem; }
    }

    public override IOdinViewWorkItem OdinViewWorkItem
    {
      get { return CorrespondenceWorkItem; }
    }

    public void ResubmitCorrespondence(DataRow row)
    {
      using (CommonCursor.WaitCursor)
      {
        try
        {
          CorrespondenceWorkItem.ReSubmitCorrespondence(row);
        }
        catch (Exception e)
        {
          // Errors are logged, not rethrown, so callers cannot tell from the return whether the
          // row succeeded.
          OdinViewWorkItem.ViewTraceSource.TraceEvent(TraceEventType.Error, (int)OdinTraceEvents.RalnoFenOdinViews, SR.ErrorResubmitCorrespondence(row["REC_ID"].ToString(), e.Message));
        }
      }
    }

    public void ResubmitCorrespondences(IEnumerable<CorrespondenceGridDataRow> lstCorrRows)
    {
      // Rows are handled one at a time in order, each with its own wait cursor and error handling.
      foreach (var row in lstCorrRows.Select(row => row.DataRow))
      {
        ResubmitCorrespondence(row);
      }

      // Written once after the loop, even when some or all rows failed or the list was empty.
      OdinViewWorkItem.ViewTraceSource.TraceEvent(TraceEventType.Information, (int)OdinTraceEvents.RalnoFenOdinViews, SR.CorrespondenceResubmitLog);
    }

    public void SetErrorCorrespondence(DataRow row)
    {
      using (CommonCursor.WaitCursor)
      {
        try
        {
          CorrespondenceWorkItem.SetToError(row);
        }
        catch (Exception e)
        {
          OdinViewWorkItem.ViewTraceSource.TraceEvent(TraceEventType.Error, (int)OdinTraceEvents.RalnoFenOdinViews, SR.SetErrorCorrespondence(row["REC_ID"].ToString(), e.Message));
        }
      }
    }

    public void SetToErrorCorrespondences(IEnumerable<CorrespondenceGridDataRow> lstCorrRows)
    {
      foreach (var row in lstCorrRows.Select(row => row.DataRow))
      {
        SetErrorCorrespondence(row);
      }

      OdinViewWorkItem.ViewTraceSource.TraceEvent(TraceEventType.Information, (int)OdinTraceEvents.RalnoFenOdinViews, SR.CorrespondenceResetLog);
    }

    public void AbandonCorrespondence(DataRow row)
    {
      using (CommonCursor.WaitCursor)
      {
        try
        {
          CorrespondenceWorkItem.AbandonCorrespondence(row);
        }
        catch (Exception e)
        {
          OdinViewWorkItem.ViewTraceSource.TraceEvent(TraceEventType.Error, (int)OdinTraceEvents.RalnoFenOdinViews, SR.ErrorAbandonCorrespondence(row["REC_ID"].ToString(), e.Message));
        }
      }
    }

    /// <summary>
    /// Same loop-then-log pattern as ResubmitCorrespondences, applied to abandoning.
    /// </summary>
    public void AbandonCorrespondences(IEnumerable<CorrespondenceGridDataRow> lstCorrRows)
    {
      foreach (var row in lstCorrRows.Select(row => row.DataRow))
      {
        AbandonCorrespondence(row);
      }
      OdinViewWorkItem.ViewTraceSource.TraceEvent(TraceEventType.Information, (int)OdinTraceEvents.RalnoFenOdinViews, SR.CorrespondenceAbandonLog);
    }
  }
}
