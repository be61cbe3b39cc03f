/*
 * Hosts the communication view and runs three state changes on a selected communication row
 * through the Odin web service. Each action reads PC_ID from the row, picks the print or
 * electronic service call from the TYPE column, and maps the integer result to success or an
 * exception. Opening is gated by InitialPreOpenCheck, and Show makes sure the view and its
 * CommunicationController are set up before the window is shown.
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
  public class CommunicationViewWorkItem : AbstractOdinViewWorkItem<CommunicationView>
  {
    public CommunicationViewWorkItem(IWorkspace workspace) : base(workspace)
    {
    }

    public override void Show(string title)
    {
      // The view and controller must be initialized before base.Show displays them.
      VerifyInitializedView<CommunicationView, CommunicationController>();
      base.Show(title);
    }

    public override bool InitialPreOpenCheck(RepositoryReference referenceToOpen, RepositoryItem itemToOpen)
    {
      string error = string.Empty;
      // Only the boolean reaches the caller; the message text is left in a local, and CheckViews
      // traces it itself.
      return CheckViews(new[] { "ViewCommunication" }, out error);
    }
    
    public override string ViewTitle
    {
      get
      {
        return SR.MenuTitleCommunicationView;
      }
    }

    public void ResubmitCommunication(DataRow row)
    {
      string errMessage;
      var id = row["PC_ID"].ToString();
      // Only the exact string "Print" selects the print call; any other TYPE value, including an
      // empty one, goes to the electronic call.
      var result = (row["TYPE"].ToString() == "Print") ?
          OdinWebService.ResubmitPrintCommunication(OdinViewSystemOId, DbAliasReference.ItemLabel, CurrentUser, id, out errMessage) :
          OdinWebService.ResubmitElectronicCommunication(OdinViewSystemOId, DbAliasReference.ItemLabel, CurrentUser, id, out errMessage);
      // 0 means success. -100 rethrows the service's own message, and -1 reports the id. Any other
      // code, say 3, becomes SR.ErrorUnknown(3, errMessage).
      switch (result)
      {
        // Bad params
        case -100:
          throw new InvalidOperationException(errMessage);
        // Communication command unsuccessful
        case -1:
          throw new InvalidOperationException(SR.CommunicationUpdateFail(id));
        // Communication id updated
        case 0:
          break;
        default:
          throw new InvalidOperationException(SR.ErrorUnknown(result, errMessage));
      }
    }

    public void SetToError(DataRow row)
    {
      string errMessage;
      var id = row["PC_ID"].ToString();
      // Same Print/electronic split and result mapping as ResubmitCommunication.
      var result = (row["TYPE"].ToString() == "Print") ?
          OdinWebService.SetStartedPrintCommunicationIntoErrorState(OdinViewSystemOId, DbAliasReference.ItemLabel, CurrentUser, id, out errMessage) :
          OdinWebService.SetStartedElectronicCommunicationIntoErrorState(OdinViewSystemOId, DbAliasReference.ItemLabel, CurrentUser, id, out errMessage);
      switch (result)
      {
        // Bad params
        case -100:
          throw new InvalidOperationException(errMessage);
        // Communication command unsuccessful
        case -1:
          throw new InvalidOperationException(SR.CommunicationUpdateFail(id));
        // Communication id updated
        case 0:
          break;
        default:
          throw new InvalidOperationException(SR.ErrorUnknown(result, errMessage));
      }
    }

    public void AbandonCommunication(DataRow row)
    {
      string errMessage;
      var id = row["PC_ID"].ToString();
      // Abandoning also needs the id of the request the communication belongs to, taken from
      // PC_REQUEST_ID.
      var requestId = row["PC_REQUEST_ID"].ToString();
      var result = (row["TYPE"].ToString() == "Print") ?
          OdinWebService.AbandonPrintCommunication(OdinViewSystemOId, DbAliasReference.ItemLabel, CurrentUser, id, requestId, out errMessage) :
OdinWebService.AbandonElectronicCommunication(OdinViewSystemOId, DbAliasReference.ItemLabel, CurrentUser, id, requestId, out errMessage);
      switch (result)
      {
        // Bad params
        case -100:
          throw new InvalidOperationException(errMessage);
        // Communication command unsuccessful
        case -1:
          throw new InvalidOperationException(SR.CommunicationUpdateFail(id));
        // Communication id updated
        case 0:
          break;
        default:
          throw new InvalidOperationException(SR.ErrorUnknown(result, errMessage));
      }
    }
  }//class
}
