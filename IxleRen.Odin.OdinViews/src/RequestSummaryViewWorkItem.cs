/*
 * Hosts the request summary view. Before opening, it checks that its view definition exists, and
 * it sets up the view with RequestSummaryController before showing it.
 */
using Divelements.SandRibbon;
using Microsoft.Practices.CompositeUI;
using Microsoft.Practices.CompositeUI.SmartParts;
using IxleRen.Common.Types;
using IxleRen.Studio.Common.CAB;
using IxleRen.Odin.OdinViews.WorkItems;
using IxleRen.Repository.Types;

namespace IxleRen.Odin.OdinViews
{
  public class RequestSummaryViewWorkItem : AbstractOdinViewWorkItem<RequestSummaryView>
  {
    public RequestSummaryViewWorkItem(IWorkspace workspace) : base(workspace)
    {
    }

    public override bool InitialPreOpenCheck(RepositoryReference referenceToOpen, RepositoryItem itemToOpen)
    {
      string error = string.Empty;
      // The check looks up the ViewRequest definition, the same name RequestViewWorkItem checks.
      return CheckViews(new string[] { "ViewRequest" }, out error);
    }

    public override void Show(string title)
    {
      VerifyInitializedView<RequestSummaryView, RequestSummaryController>();
      base.Show(title);
    }

    public override string ViewTitle
    {
      get
      {
        // Supplies the title used when Show() is called without one.
        return SR.MenuTitleRequestSummaryView;
      }
    }
  }//class
}
