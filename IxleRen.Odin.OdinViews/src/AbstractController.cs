/*
 * Gives the Odin view controllers a shared base. It fetches the data provider, repository and
 * navigator services from the root work item, and builds data requests tagged with the current
 * view's system id and database alias. It also loads result pages as DataSets, reads view
 * definitions from the repository and raises the XPS viewer topic. Subclasses supply
 * OdinViewWorkItem, which every data and repository call here reads, so it must resolve before any
 * of them run. A request from LoadDataRequestInfo is normally passed on to LoadData for each page.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using Microsoft.Practices.CompositeUI;
using Microsoft.Practices.CompositeUI.EventBroker;
using Microsoft.Practices.CompositeUI.Utility;
using IxleRen.Common.Types;
using IxleRen.Odin.OdinViews.WorkItems;
using IxleRen.DataProvider.Types;
using IxleRen.Repository.Types;
using IxleRen.Studio.Common.CAB;
using System.Data;
using IxleRen.Common.Foundation;
using IxleRen.Studio.Common;

namespace IxleRen.Odin.OdinViews
{
  public abstract class AbstractController : CommonStudioController
  {
    /// <summary>
    /// Each subclass returns its document work item cast to this interface; it supplies the system
    /// id and database alias used below.
    /// </summary>
    public abstract IOdinViewWorkItem OdinViewWorkItem { get; }

    //----------------------------------------------------------------------
    /// <summary>
    /// Gets the data provider service.
    /// </summary>
    /// <value>The data provider service.</value>
    //----------------------------------------------------------------------
    protected IDataProvider DataProviderService
    {
      get
      {
        // 1- let's get the service
        IDataProvider dataProvider = WorkItem.RootWorkItem.Services.Get<IDataProvider>();
        // A missing provider is a setup error, so it surfaces as a configuration exception rather
        // than as a null that would fail later inside LoadData.
        if (dataProvider == null)
        {
          throw new ConfigurationErrorsException(SR.DPSNotAvailable);
        }

        return dataProvider;
      }
    }

    public IRepository RepositoryService
    {
      // Unlike DataProviderService, the result is returned without a null check.
      get { return WorkItem.RootWorkItem.Services.Get<IRepository>(); }
    }

    public INavigator NavigatorService
    {
      get { return WorkItem.RootWorkItem.Services.Get<INavigator>(true); }
    }

    public DataSet LoadData(DataRequestInfo request, int pageNumber)
    {
      // The alias is overwritten on every call, so a request points at the active view's database
      // even if it was built elsewhere.
      request.DatabaseAliasReference = OdinViewWorkItem.DbAliasReference;
      var dataSet = DataProviderService.GetDataAsDataSet(request, pageNumber);
      // A null DataSet from the provider becomes an exception, so callers never get null back.
      if (dataSet == null)
      {
        throw new InvalidOperationException(SR.ErrorCannotLoadData);
      }

      return dataSet;
    }

    public DataRequestInfo LoadDataRequestInfo(string select, string condition, Dictionary<string, string> requestParams)
    {
      var requestParameters = new List<RequestParameter>();

      // Null parameters yield an empty array; {"Status":"Open"} yields one
      // RequestParameter("Status","Open").
      if (requestParams != null)
      {
        foreach (var kvp in requestParams)
        {
          requestParameters.Add(new RequestParameter(kvp.Key, kvp.Value));
        }
      }
      var requestParametersArray = requestParameters.ToArray();
      var dataRequestInfo = DataProviderService.GetDataRequestInfo(OdinViewWorkItem.OdinViewSystemOId, select, condition, requestParametersArray);
      if (dataRequestInfo == null) { throw new InvalidOperationException(SR.ErrorCannotLoadDataRequestInfo); }
      dataRequestInfo.DatabaseAliasReference = OdinViewWorkItem.DbAliasReference;
      return dataRequestInfo;
    }

    protected IShellApplicationService ShellApplication
    {
      get { return WorkItem.Services.Get<IShellApplicationService>(); }
    }

    public IxleRenDesignTimeHostObject LoadDataProviderDefintion(string select)
    {
      var hostObj = new IxleRenDesignTimeHostObject();
      // The item is looked up against OdinViewSystemOId, as CheckViews does.
      // If no XML attribute is present, an empty host is returned.
      var objXml = RepositoryService.ReadItemByLabelAndType(OdinViewWorkItem.OdinViewSystemOId, select, IxleRenObjectType.OdinView, 0, false).GetAttribute<string>("xml");
      if (!string.IsNullOrEmpty(objXml))
      {
        // The reader fills hostObj in place, so the same instance is returned whether or not XML
        // was found.
        ObjectTreeXmlReader.ReadFromString(objXml, hostObj);
      }
      return hostObj;
    }

    //----------------------------------------------------------------------
    /// <summary>
    /// Publish the change to the model Xps Viewer
    /// </summary>
    //----------------------------------------------------------------------
    [EventPublication("topic://CalvetroStudio/OdinViews/ShowXpsViewer")]
    public event EventHandler<DataEventArgs<XpsViewerEventArgs>> ShowXpsViewerEvent;

    /// <summary>
    /// Wraps the id, job flag and title in the event payload and raises it at once through
    /// ShowXpsViewerEvent.
    /// </summary>
    public void ShowXps(long id, bool isJob, string viewTitle)
    {
      ShowXpsViewerEvent(this, new DataEventArgs<XpsViewerEventArgs>(new XpsViewerEventArgs(id, isJob, viewTitle)));
    }

    protected IxleRenDesignTimeHostObject fEmptyHost = new IxleRenDesignTimeHostObject();
  }
}
