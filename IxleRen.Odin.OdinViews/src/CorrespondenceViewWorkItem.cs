/*
 * Hosts the correspondence view and sends resubmit, set-to-error and abandon requests for one
 * correspondence row to the Odin web service. Each request is keyed by the row's REC_ID together
 * with the system id, database alias label and current user. Every call maps its integer result
 * the same way: 0 returns normally and every other value throws InvalidOperationException.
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
  public class CorrespondenceViewWorkItem : AbstractOdinViewWorkItem<CorrespondenceView>
  {
    public CorrespondenceViewWorkItem(IWorkspace workspace) : base(workspace)
    {
    }

    public override bool InitialPreOpenCheck(RepositoryReference referenceToOpen, RepositoryItem itemToOpen)
    {
      string error = string.Empty;
      // Opening is allowed only when the ViewCorrespondence definition exists in the repository
      // for this system.
      return CheckViews(new[] { "ViewCorrespondence" }, out error);
    }

    public override void Show(string title)
    {
      // Makes sure the view and its CorrespondenceController exist before the base class shows the
      // window.
      VerifyInitializedView<CorrespondenceView, CorrespondenceController>();
      base.Show(title);
    }

    public override string ViewTitle
    {
      get
      {
        return SR.MenuTitleCorrespondenceView;
      }
    }

    public void ReSubmitCorrespondence(DataRow row)
    {
      string errMessage;
      var id = row["REC_ID"].ToString();
      var result = OdinWebService.ResubmitCorrespondence(OdinViewSystemOId, DbAliasReference.ItemLabel, CurrentUser, id, out errMessage);
      // -100 carries the service's own message, and -1 a fixed failure text with the id. An
      // unexpected code such as -5 yields SR.ErrorUnknown(-5, errMessage).
      switch (result)
      {
        // Bad params
        case -100:
          throw new InvalidOperationException(errMessage);
        // Correspondence command unsuccessful
        case -1:
          throw new InvalidOperationException(SR.CorrespondenceUpdateFail(id));
        // Correspondence id updated
        case 0:
          break;
        default:
          throw new InvalidOperationException(SR.ErrorUnknown(result, errMessage));
      }
    }

    public void SetToError(DataRow row)
    {
      string errMessage;
      var id = row["REC_ID"].ToString();
      // Unlike the communication version, there is no print/electronic split; one call covers
      // every correspondence.
      var result = OdinWebService.SetStartedCorrespondenceIntoErrorState(OdinViewSystemOId, DbAliasReference.ItemLabel, CurrentUser, id, out errMessage);
      switch (result)
      {
        // Bad params
        case -100:
          throw new InvalidOperationException(errMessage);
        // Correspondence command unsuccessful
        case -1:
          throw new InvalidOperationException(SR.CorrespondenceUpdateFail(id));
        // Correspondence id updated
        case 0:
          break;
        default:
          throw new InvalidOperationException(SR.ErrorUnknown(result, errMessage));
      }
    }

    public void AbandonCorrespondence(DataRow row)
    {
      string errMessage;
      var id = row["REC_ID"].ToString();
      // Abandoning also sends the owning request id from REC_REQUEST_ID.
      var requestId = row["REC_REQUEST_ID"].ToString();
      var result = OdinWebService.AbandonCorrespondence(OdinViewSystemOId, DbAliasReference.ItemLabel, CurrentUser, id, requestId, out errMessage);
      switch (result)
      {
        // Bad params
        case -100:
          throw new InvalidOperationException(errMessage);
        // Correspondence command unsuccessful
        case -1:
          throw new InvalidOperationException(SR.CorrespondenceUpdateFail(id));
        // Correspondence id updated
        case 0:
          break;
        default:
          throw new InvalidOperationException(SR.ErrorUnknown(result, errMessage));
      }
    }
  }//class
}
