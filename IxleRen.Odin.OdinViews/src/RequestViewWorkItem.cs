/*
 * Hosts the request view and sends resubmit, set-to-error and abandon requests for one request row
 * to the Odin web service. Each request is keyed by the row's REQ_ID with the system id, database
 * alias label and current user. Every result code maps the same way: 0 returns, -100 throws the
 * service message, and -1 throws a failure naming the id. Anything else throws an unknown-error
 * message with the code.
 */
using System;
using System.Data;
using Microsoft.Practices.CompositeUI;
using Microsoft.Practices.CompositeUI.SmartParts;
using IxleRen.Common.Forms;
using IxleRen.Common.Types;
using IxleRen.Odin.OdinViews.WorkItems;
using IxleRen.Repository.Types;
using IxleRen.Studio.Common;
using IxleRen.Studio.Common.CAB;
namespace IxleRen.Odin.OdinViews
{
  public class RequestViewWorkItem : AbstractOdinViewWorkItem<RequestView>
  {
    public RequestViewWorkItem(IWorkspace workspace) : base(workspace)
    {
    }

    public override bool InitialPreOpenCheck(RepositoryReference referenceToOpen, RepositoryItem itemToOpen)
    {
      string error = string.Empty;
      // Returns false, blocking the open, when ViewRequest is absent from the repository;
      // CheckViews traces the detail text.
      return CheckViews(new[] { "ViewRequest" }, out error);
    }

    public override void Show(string title)
    {
      // The view and RequestController must be initialized before the base Show runs.
      VerifyInitializedView<RequestView, RequestController>();
      base.Show(title);
    }

    public override string ViewTitle
    {
      get
      {
        return SR.MenuTitleRequestView;
      }
    }

    public void ReSubmitRequest(DataRow row)
    {
      string errMessage;
      var id = row["REQ_ID"].ToString();
      var result = OdinWebService.ResubmitRequest(OdinViewSystemOId, DbAliasReference.ItemLabel, CurrentUser, id, out errMessage);
      // Example: a result of 2 falls to default and throws SR.ErrorUnknown(2, errMessage).
      switch (result)
      {
        // Bad params
        case -100:
          throw new InvalidOperationException(errMessage);
        // Request command unsuccessful
        case -1:
          throw new InvalidOperationException(SR.RequestUpdateFail(id));
        // Request id updated
        case 0:
          break;
        default:
          throw new InvalidOperationException(SR.ErrorUnknown(result, errMessage));
      }
    }

    public void SetToError(DataRow row)
    {
      string errMessage;
      var id = row["REQ_ID"].ToString();
      var result = OdinWebService.SetStartedRequestIntoErrorState(OdinViewSystemOId, DbAliasReference.ItemLabel, CurrentUser, id, out errMessage);
      switch (result)
      {
        // Bad params
        case -100:
          throw new InvalidOperationException(errMessage);
        // Request command unsuccessful
        case -1:
          throw new InvalidOperationException(SR.RequestUpdateFail(id));
        // Request id updated
        case 0:
          break;
        default:
          throw new InvalidOperationException(SR.ErrorUnknown(result, errMessage));
      }
    }

    public void AbandonRequest(DataRow row)
    {
      string errMessage;
      var id = row["REQ_ID"].ToString();
      // Unlike the correspondence and communication abandon calls, only the request's own id is
      // sent.
      var result = OdinWebService.AbandonRequest(OdinViewSystemOId, DbAliasReference.ItemLabel, CurrentUser, id, out errMessage);
      switch (result)
      {
        // Bad params
        case -100:
          throw new InvalidOperationException(errMessage);
        // Request command unsuccessful
        case -1:
          throw new InvalidOperationException(SR.RequestUpdateFail(id));
        // Request id updated
        case 0:
          break;
        default:
          throw new InvalidOperationException(SR.ErrorUnknown(result, errMessage));
      }
    }
  }//class
}
