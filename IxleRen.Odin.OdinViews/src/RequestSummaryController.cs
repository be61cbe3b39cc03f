/*
 * Ties the request summary view to AbstractController by exposing its document work item. The
 * inherited data loading and repository helpers then use the summary view's system id and database
 * alias.
 */
using Microsoft.Practices.CompositeUI;
using Microsoft.Practices.CompositeUI.Commands;
using Microsoft.Practices.CompositeUI.EventBroker;
using Microsoft.Practices.CompositeUI.SmartParts;
using IxleRen.Common.Types;
using IxleRen.DataProvider.Types;
using IxleRen.Odin.OdinViews.WorkItems;
using IxleRen.Repository.Types;
using IxleRen.Studio.Common;
using IxleRen.Studio.Common.CAB;
using Divelements.SandRibbon;
using Divelements.SandGrid;
using IxleRen.Common.Forms;
namespace IxleRen.Odin.OdinViews
{
  public class RequestSummaryController : AbstractController
  {
    //=======================================================================
    /// <summary>
    /// Property to get typed reference to the document work item
    /// </summary>
    //=======================================================================
    public RequestSummaryViewWorkItem RequestWorkItem
    {
      get 
      { 
        // A direct cast: a document work item of any other type throws InvalidCastException here.
        return (RequestSummaryViewWorkItem)DocumentWorkItem; 
      }
    }

    public override IOdinViewWorkItem OdinViewWorkItem
    {
      get { return RequestWorkItem; }
    }
  }
}
