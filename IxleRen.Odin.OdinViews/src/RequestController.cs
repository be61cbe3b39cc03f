/*
 * Mirrors the correspondence controller for request grid rows. Batch methods loop over
 * RequestGridDataRow items and call per-row resubmit, set-to-error or abandon methods on
 * RequestViewWorkItem. Each row runs under a wait cursor, and any exception becomes an error trace
 * with the row's REQ_ID, so the loop continues. One information trace closes each batch.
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
  public class RequestController : AbstractController
  {
    public RequestViewWorkItem RequestWorkItem
    {
      // Cast without a type check, so the document work item must be a RequestViewWorkItem.
      get { return (RequestViewWorkItem)DocumentWorkItem; }
    }

    public override IOdinViewWorkItem OdinViewWorkItem
    {
      get { return RequestWorkItem; }
    }

    public void ResubmitRequest(DataRow row)
    {
      using (CommonCursor.WaitCursor)
      {
        try
        {
          RequestWorkItem.ReSubmitRequest(row);
        }
        catch (Exception e)
        {
          // Swallowed here after tracing, so the batch method has no way to count failures.
          OdinViewWorkItem.ViewTraceSource.TraceEvent(TraceEventType.Error, (int)OdinTraceEvents.RalnoFenOdinViews, SR.ErrorResubmitRequest(row["REQ_ID"].ToString(), e.Message));
        }
      }
    }

    public void ResubmitRequests(IEnumerable<RequestGridDataRow> lstRequestRows)
    {
      // Select is lazy, so each DataRow is taken from its grid row only as the loop reaches it.
      foreach (var row in lstRequestRows.Select(row=> row.DataRow))
      {
        ResubmitRequest(row);
      }

      // Logged after every batch, including an empty one or one where all rows failed.
      OdinViewWorkItem.ViewTraceSource.TraceEvent(TraceEventType.Information, (int)OdinTraceEvents.RalnoFenOdinViews, SR.RequestResubmitLog); 
    }

    public void SetErrorRequest(DataRow row)
    {
      using (CommonCursor.WaitCursor)
      {
        try
        {
          RequestWorkItem.SetToError(row);
        }
        catch (Exception e)
        {
          OdinViewWorkItem.ViewTraceSource.TraceEvent(TraceEventType.Error, (int)OdinTraceEvents.RalnoFenOdinViews, SR.SetErrorRequest(row["REQ_ID"].ToString(), e.Message));
        }
      }
    }

    public void SetToErrorRequests(IEnumerable<RequestGridDataRow> lstRequestRows)
    {
      foreach (var row in lstRequestRows.Select(row => row.DataRow))
      {
        SetErrorRequest(row);
      }

      OdinViewWorkItem.ViewTraceSource.TraceEvent(TraceEventType.Information, (int)OdinTraceEvents.RalnoFenOdinViews, SR.RequestResetLog);
    }

    public void AbandonRequest(DataRow row)
    {
      using (CommonCursor.WaitCursor)
      {
        try
        {
          // Calls AbandonRequest, which sends only the request id, unlike the correspondence
          // abandon.
          RequestWorkItem.AbandonRequest(row);
        }
        catch (Exception e)
        {
          OdinViewWorkItem.ViewTraceSource.TraceEvent(TraceEventType.Error, (int)OdinTraceEvents.RalnoFenOdinViews, SR.ErrorAbandonRequest(row["REQ_ID"].ToString(), e.Message));
        }
      }
    }

    public void AbandonRequests(IEnumerable<RequestGridDataRow> lstRequestRows)
    {
      foreach (var row in lstRequestRows.Select(row => row.DataRow))
      {
        AbandonRequest(row);
      }
      OdinViewWorkItem.ViewTraceSource.TraceEvent(TraceEventType.Information, (int)OdinTraceEvents.RalnoFenOdinViews, SR.RequestAbandonLog);
    }
  }
}
