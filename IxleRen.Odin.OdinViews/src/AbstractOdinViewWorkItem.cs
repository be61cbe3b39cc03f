using System;
using System.Linq;
using Divelements.SandGrid;
using Microsoft.Practices.CompositeUI;
using Microsoft.Practices.CompositeUI.Commands;
using Microsoft.Practices.CompositeUI.SmartParts;
using Microsoft.Practices.CompositeUI.Utility;
using IxleRen.Common.Types;
using IxleRen.Odin.OdinViews.WorkItems;
using IxleRen.Repository.Types;
using IxleRen.Studio.Common;
using IxleRen.Studio.Common.CAB;
using IxleRen.Common.Forms;
using IxleRen.Odin.Types;
using IxleRen.Common.Foundation;
using Divelements.SandRibbon;
using System.Collections.Generic;

namespace IxleRen.Odin.OdinViews
{
  /// <summary>
  /// Base for the monitoring view work items; T names the concrete view, which must have a
  /// parameterless constructor and derive from AbstractOdinView.
  /// </summary>
  public abstract class AbstractOdinViewWorkItem<T> : AbstractOdinBaseWorkItem, IOdinViewWorkItem
      where T : AbstractOdinView, new()
  {
    //----------------------------------------------------------------------
    /// <summary>
    /// Constructor
    /// </summary>
    //----------------------------------------------------------------------
    public AbstractOdinViewWorkItem(IWorkspace workspace) : base(workspace)
    {
    }

    //----------------------------------------------------------------------
    /// <summary>
    /// The visibility of the widgets owned by this class is set by the
    /// framework using its own rules.
    /// The framework does not execute the do work item if there is no xxxxxxxxxxxxxxxx
    /// service assigned to the current container, effectively hiding the widget.
    /// As all CommonStudio widgets are registered as smart parts on the container
    /// and in the root container, the visibility of the widget is set to true.
    /// If the user executes an Item.Clear() without specifying the widget which
    /// should not be cleared from the hide list, the looking for a xxxxService
    /// will fail in the framework do work item and the widget remains hidden.
    /// </summary>
    /// <param name="visible"></param>
    //----------------------------------------------------------------------
    protected override void SetMenuItemsVisibility(bool visible)
    {
      // Only the show case is handled here; a hide request leaves the items as they are and does
      // not call the base implementation.
      if (visible)
      {
        OdinViewModuleInit.ToggleControlChunkItemsVisibility(GetType());
      }
    }

    protected IShellApplicationService ShellApplication
    {
      get { return Services.Get<IShellApplicationService>(); }
    }

    /// <summary>
    /// Returns false when any named view definition is missing, and on that path fills error with a
    /// message listing every missing view. An empty viewNames array returns true with an empty
    /// error.
    /// </summary>
    protected bool CheckViews(string[] viewNames, out string error)
    {
      error = string.Empty;
      var missingViews = new List<string>();
      bool hasAllViews = true;

      // Check for missing views
      foreach(string viewName in viewNames)
      {
        // The final false argument is passed through to the repository lookup; a null result
        // counts the view as missing.
        if(!(RepositoryService.ReadItemInfoByLabelAndType(OdinViewSystemOId, viewName, IxleRenObjectType.OdinView, false) != null))
        {
          missingViews.Add(viewName);
          hasAllViews = false;
        }
      }

      if(missingViews.Count > 0)
      {
        var sb = new System.Text.StringBuilder();

        sb.AppendLine("The selected views are not supported in the current system.");
        // The extra explanation is added when any of the four named views was requested, even if
        // the missing one is a different view.
        if(viewNames.Intersect(new[] { "ViewCommunication", "ViewCorrespondence", "ViewRequest", "ViewRequestSummary" }).Any())
        {
          sb.AppendLine("If the system was imported from a 5.0 or 5.1 installation, the RequestSummary, Request, Correspondence and Communication views are not applicable.");
        }
        sb.Append("Missing view definitions: ");
        sb.AppendLine(string.Join(", ", missingViews));
        error = sb.ToString();

        // The missing views are also traced here, so callers that discard the error text still
        // leave a log entry.
        ViewTraceSource.TraceEvent(System.Diagnostics.TraceEventType.Error, 0, error);
      }

      return hasAllViews;
    }
    
    //----------------------------------------------------------------------
    /// <value>The property grid objects container.</value>
    //----------------------------------------------------------------------
    public override IPropertyGridObjectsContainer PropertyGridObjectsContainer
    {
      // A new empty host object is returned on every read, so changes made to one instance are not
      // seen by the next read.
      get { return new IxleRenDesignTimeHostObject(); }
    }

    //----------------------------------------------------------------------
    /// <summary>
    /// For the document view, we apply same actions as a normal view close.
    /// </summary>
    //----------------------------------------------------------------------
    public override void DocumentClosing(object sender, CancelDataEventArgs<object> e)
    {
      base.DocumentClosing(sender, e);
      // User settings are saved only when no handler cancelled the close; a cancelled close keeps
      // the document open unsaved. This assumes View is an AbstractOdinView, otherwise the cast
      // yields null.
      if (!e.Cancel)
      {
        (this.View as AbstractOdinView).SaveUserSettings();
      }
    }//method

    public override void DocumentActivated(object sender, DataEventArgs<object> e)
    {
      // Setting Tag to true marks that condition changes come from code, not the user. The finally
      // block clears it even if activation throws, so later user changes are handled again.
      try
      {
        // turn off the conditions change event firing
        // only for setting the selection index
        OdinViewModuleInit.ConditionOptions.Tag = true;
        base.DocumentActivated(sender, e);
        OdinView.Activated();
      }
      finally
      {
        OdinViewModuleInit.ConditionOptions.Tag = null;
      }
    }//method

    public override void ViewInitialized()
    {
      try
      {
        // turn off the conditions change event firing
        // only for setting the selection index
        OdinViewModuleInit.ConditionOptions.Tag = true;
        // Initializing the view can set the condition selection, so the same Tag guard as in
        // activation applies here.
        OdinView.InitializeView();
      }
      finally
      {
        OdinViewModuleInit.ConditionOptions.Tag = null;
      }
    }//method

    public override void Show()
    {
      Show(ViewTitle);
    }//method

    public AbstractOdinView OdinView
    {
      get
      {
        return (AbstractOdinView)View;
      }
    }

    [CommandHandler("UpdateView")]
    public void UpdateView(object sender, EventArgs e)
    {
      // Command handlers are broadcast to every open view; the IsActive check makes only the
      // focused document react.
      if (IsActive)
      {
        UpdateView();
      }
    }

    [CommandHandler("GotoPrev")]
    public void GotoPreviousPage(object sender, EventArgs e)
    {
      if (IsActive)
      {
        OdinView.GotoPreviousPage();
      }
    }

    [CommandHandler("GotoNext")]
    public void GotoNextPage(object sender, EventArgs e)
    {
      if (IsActive)
      {
        OdinView.GotoNextPage();
      }
    }

    [CommandHandler("DisplayInfo")]
    public void DisplayInfo(object sender, EventArgs e)
    {
      if (IsActive)
      {
        OdinView.DisplayInfo();
      }
    }

    [CommandHandler("ConditionChanged")]
    public void ConditionChanged(object sender, EventArgs e)
    {
      if (IsActive)
      {
        OdinView.ConditionOptionsChanged();
      }
    }

    public virtual string ViewTitle
    {
      get
      {
        return string.Empty;
      }
    }

    private int fWorkItemCounter;
    public int WorkItemCounter
    {
      get
      {
        return fWorkItemCounter;
      }
      set
      {
        fWorkItemCounter = value;
        // Each assignment appends another " [n]" to the current title, so setting the counter
        // twice gives two suffixes, for example "Requests [1] [2]".
        WindowTitle = WindowTitle + " [" + fWorkItemCounter + "]";
        SetWindowTitle(WindowTitle);
      }
    }

    public void UpdateView()
    {
      OdinView.UpdatePage();
    }
  }
}
