using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Runtime.Serialization;
using System.ServiceModel;
using System.ServiceModel.Activation;
using System.ServiceModel.Channels;
using System.ServiceModel.Web;
using System.Threading.Tasks;
using System.Web;
using System.Web.Configuration;
using System.Xml;
using System.Xml.Linq;

namespace Dorvivio.ALMELIX.Repository {
  public partial class RepositoryService {

    /* *********** Implementation private methods *********** */

#region private methods

    private static int ParseWaitTime (string t, int defaultValue = 5000) {
      // Text that is null, unparsable or zero yields the default, while negative values pass
      // through unchanged. For example "abc" and "0" give 5000, and "-1" gives -1, which makes
      // WrapCall run the work synchronously.
      int n;
      if (!int.TryParse (t, out n) || n == 0) {
        n = defaultValue;
      }
      return (n);
    }

    /// <summary>
    /// Same rule as ParseWaitTime. Because zero maps to the default, MaxActiveTasks set to "0"
    /// still gives 5, and ErrorOnTimeout missing or "0" gives its default of 0.
    /// </summary>
    private static int ParseMaxTasks (string t, int defaultValue = 5) {
      int n;
      if (!int.TryParse (t, out n) || n == 0) {
        n = defaultValue;
      }
      return (n);
    }

    private static string StripUrl (string s) {
      if (s.StartsWith ("http", StringComparison.OrdinalIgnoreCase)) {
        int i = s.IndexOf ("/v", StringComparison.OrdinalIgnoreCase);
        if (i > 0) {
          s = s.Substring (i);
        }
      }
      return (s);
    }

    /// <summary>
    /// Writes the message, source and stack trace, plus one level of inner exception, as a single
    /// TraceError entry closed by a dashed line. Exceptions nested deeper than the first inner one
    /// are not written.
    /// </summary>
    private static void LogException (Exception ex) {
      string s = "\nException:\n" +
                 "    message: " + ex.Message + "\n" +
                 "    source:  " + ex.Source + "\n" +
                 "    trace:\n" + ex.StackTrace + "\n";
      if (ex.InnerException != null) {
        s += "Inner Exception:\n" +
             "    message: " + ex.InnerException.Message + "\n" +
             "    source:  " + ex.InnerException.Source + "\n" +
             "    trace:\n" + ex.InnerException.StackTrace + "\n";
      }
      s += "---------------";
      Trace.TraceError (s);
    }

    private static string DescribeDetails (DataExceptionDetails ded) {
      // Produces "(category) message", with the message expanded through Expanded.
      return ("(" + ded.ExceptionCategoryString + ") " + ded.Message.Expanded ());
    }

    private static void LogException (DataException ex) {
      // ProcessingInformation is the signal that a task is still running, and its message is the
      // continuation URI. It is therefore logged as information, with scheme and host stripped,
      // and not as an error.
      if (ex.DataExceptionDetails.Category == DataExceptionCategory.ProcessingInformation) {
        Trace.TraceInformation ("Still processing: " + StripUrl (ex.Message));
        return;
      }
      string s = "\nDataException:\n" +
                 "    details: " + DescribeDetails (ex.DataExceptionDetails) + "\n" +
                 "    message: " + ex.Message + "\n" +
                 "    trace:\n" + ex.StackTrace + "\n";
      if (ex.InnerException != null) {
        s += "Inner Exception:\n" +
             "    message: " + ex.InnerException.Message + "\n" +
             "    source:  " + ex.InnerException.Source + "\n" +
             "    trace:\n" + ex.InnerException.StackTrace + "\n";
      }
      s += "---------------";
      Trace.TraceError (s);
    }

    /// <summary>
    /// Same layout as the DataException overload. The inner exception is logged without its source.
    /// </summary>
    private static void LogException (WebFaultException<DataExceptionDetails> ex) {
      string s = "\nWebFaultException:\n" +
                 "    details: " + DescribeDetails (ex.Detail) + "\n" +
                 "    message: " + ex.Message + "\n" +
                 "    trace:\n" + ex.StackTrace + "\n";
      if (ex.InnerException != null) {
        s += "Inner Exception:\n" +
             "    message: " + ex.InnerException.Message + "\n" +
             "    trace:\n" + ex.InnerException.StackTrace + "\n";
      }
      s += "---------------";
      Trace.TraceError (s);
    }

    private static void LogOff (string organization) {
      // Ends the authentication session first when an id is present, then releases any tasks that
      // were parked for it.
      string sessId = WebResponse.RetrieveSessionIdFromRequest ();
      if (!string.IsNullOrEmpty (sessId)) {
        AuthenticationHandle.LogOff (sessId);
      }
      lock (tasks) {
        if (sessId != null && tasks.RunningTasks.ContainsKey (sessId)) {
          foreach (KeyValuePair<string,Task> kvp in tasks.RunningTasks[sessId]) {
            Task t = kvp.Value;
            try {
              // Wait(0) only checks the task's state. Finished tasks are disposed, a faulted task
              // throws here and is disposed and logged in the catch blocks, and a task that is
              // still running is left as is.
              if (t.Wait (0)) {
                t.Dispose ();
              }
            } catch (AggregateException ex) {
              Exception inner = ex.InnerException;
              t.Dispose ();
              PreserveStackTrace (inner);
              Trace.TraceError ("Task cleaned up on logoff has pending exception:");
              Trace.TraceError (inner.Message);
              Trace.TraceError (inner.StackTrace);
            } catch {
              t.Dispose ();
              Trace.TraceError ("Task cleaned up on logoff has unknown pending exception.");
            }
          }
          // The whole session entry is removed, including tasks still running, so none of its
          // continuation ids can be resumed afterwards.
          tasks.RunningTasks.Remove (sessId);
        }
      }
    }

    private static string LogOn (string organization, bool interactive, bool sso) {
      // With no basic credentials the response is set to unauthorized and null is returned.
      // WrapCall treats that null as "return an empty result".
      if (!WebResponse.HasBasicAuthenticationCredentials ()) {
        WebResponse.SetUnauthorized ();
        return (null);
      }
      string ua = WebResponse.RetrieveUserAgentFromRequest ();
      AuthenticationResult ar = AuthenticationHandle.LogOn (organization, WebResponse.UserName, WebResponse.Password, interactive, sso, ua);
      // A failed logon is turned into a web fault with category RequestCouldNotBeCompleted. On
      // success the new session id is returned.
      if (!ar.Success ()) {
        throw (WebResponse.GetWebFaultException (new DataException (ar.Message, DataExceptionCategory.RequestCouldNotBeCompleted)));
      }
      return (ar.SessionId);
    }

    private static AuthenticationResult LogOnNoThrow (string organization, bool interactive, bool sso) {
      // Same checks as LogOn, but a failed AuthenticationResult is returned to the caller instead
      // of being thrown. Null still means that no credentials were sent.
      if (!WebResponse.HasBasicAuthenticationCredentials ()) {
        WebResponse.SetUnauthorized ();
        return (null);
      }
      string ua = WebResponse.RetrieveUserAgentFromRequest ();
      return (AuthenticationHandle.LogOn (organization, WebResponse.UserName, WebResponse.Password, interactive, sso, ua));
    }

    private static AuthenticationHandle Authorize (string sessionId) {
      // An empty or null session id is rejected with a DataException. Any other id is wrapped in a
      // new AuthenticationHandle.
      if (string.IsNullOrEmpty (sessionId)) {
        throw (new DataException ("Missing session id in authorization"));
      }
      return (new AuthenticationHandle (sessionId));
    }

    private static void PreserveStackTrace (Exception e) {
      DataException ex = e as DataException;
      // Applies only to non-DataExceptions and to DataExceptions of category UnknownException. It
      // round-trips the exception's serialization data through an ObjectManager, the known
      // technique for storing the current stack trace, so that a later "throw (inner)" keeps the
      // original frames instead of starting at the rethrow.
      if ((ex == null) || (ex.DataExceptionDetails.Category == DataExceptionCategory.UnknownException)) {
        StreamingContext ctx = new StreamingContext (StreamingContextStates.CrossAppDomain);  
        ObjectManager mgr = new ObjectManager (null, ctx);
        SerializationInfo si = new SerializationInfo (e.GetType (), new FormatterConverter ());
        e.GetObjectData (si, ctx);
        mgr.RegisterObject (e, 1, si);
        mgr.DoFixups ();
      }
    }

    private static T WrapCall<T> (string organization, Func<AuthenticationHandle,T> work) where T: class {
      // Passes null content, so Work has no object to copy a request generation id into.
      return (WrapCall (organization, null as T, work));
    }

    private static string CurrentUri (string parameter = null) {
      // Rebuilds the request URI with its host replaced by the base URI's host. On a continuation
      // request the URI already holds contid, so calling it with no parameter points the client
      // back at the same continuation.
      UriBuilder u = new UriBuilder (WebOperationContext.Current.IncomingRequest.UriTemplateMatch.RequestUri);
      u.Host = WebOperationContext.Current.IncomingRequest.UriTemplateMatch.BaseUri.Host;
      if (!string.IsNullOrEmpty (parameter)) {
        // The Query getter includes the leading "?", which Substring(1) drops before joining. For
        // example "?status=a" plus "contid=7" becomes "status=a&contid=7". A query of just "?"
        // counts as empty.
        if ((u.Query != null) && (u.Query.Length > 1)) {
          u.Query = u.Query.Substring (1) + "&" + parameter;
        } else {
          u.Query = parameter;
        }
      }
      return (u.Uri.AbsoluteUri);
    }

    /// <summary>
    /// Used only for continuations of tasks that are already started. A timeout of -1 makes
    /// Task.Wait wait without limit.
    /// </summary>
    private static T WaitForTaskResult<T> (Task<T> task, int timeout, string sesskey, string contid) where T: class {
      bool done = false;
      try {
        done = task.Wait (timeout);
      } catch (AggregateException ex) {
        // Marking a failed task as done makes the finally block remove its entry, so a faulted
        // continuation cannot be requested twice.
        done = true;
        Exception inner = ex.InnerException;
        task.Dispose ();
        PreserveStackTrace (inner);
        // Rethrows only the first inner exception of the AggregateException, with its stack trace
        // kept by PreserveStackTrace.
        throw (inner);
      } catch {
        done = true;
        task.Dispose ();
        throw;
      } finally {
        if (done) {
          // Any finished or failed task leaves the table here. A task still running keeps its
          // entry so that the next poll can find it.
          lock (tasks) {
            tasks.RunningTasks[sesskey].Remove (contid);
          }
        }
      }
      if (!done) {
        // Still running: the client gets the same continuation URI back and can poll again.
        throw (new DataException (CurrentUri (), DataExceptionCategory.ProcessingInformation));
      }
      T result = task.Result;
      task.Dispose ();
      // A result that carries a generation id has it copied into the response headers before the
      // result is returned.
      IGenerationId gi = result as IGenerationId;
      if (gi != null) {
        WebResponse.StoreGenerationIdInResponse (gi.GenerationId);
      }
      return (result);
    }

    private static T StartAndWaitForTaskResult<T> (Task<T> task, string sessionId, int timeout) where T: class {
      bool done;

      try {
        // The task runs Work, which rebinds the captured request context on its own thread.
        task.Start ();
        done = task.Wait (timeout);
      } catch (AggregateException ex) {
        Exception inner = ex.InnerException;
        task.Dispose ();
        PreserveStackTrace (inner);
        throw (inner);
      } catch {
        task.Dispose ();
        throw;
      }
      if (done) {
        T result = task.Result;
        task.Dispose ();
        IGenerationId gi = result as IGenerationId;
        if (gi != null) {
          WebResponse.StoreGenerationIdInResponse (gi.GenerationId);
        }
        return (result);
      }
      // When ErrorOnTimeout is nonzero, timeouts are reported as errors and no continuation id is
      // issued.
      if (errorOnTimeout != 0) {
        throw (new DataException ("Processing time exceeded timeout maximum"));
      }
      string cid;
      lock (tasks) {
        // The counter is shared by all sessions and incremented under the lock, so ids are unique
        // within the process. For example, with TaskId at 41 the new cid is "42" and the client is
        // sent back the URI with "contid=42".
        cid = Convert.ToString (++tasks.TaskId, CultureInfo.InvariantCulture);
        if (!tasks.RunningTasks.ContainsKey (sessionId)) {
          tasks.RunningTasks.Add (sessionId, new Dictionary<string,Task> ());
        }
        tasks.RunningTasks[sessionId].Add (cid, task);
      }
      // This exception is the normal "come back later" reply. WrapCall logs it as information and
      // turns it into a web fault.
      throw (new DataException (CurrentUri ("contid=" + cid), DataExceptionCategory.ProcessingInformation));
    }

    private static T Continue<T> (string sessionId, string continuationId, int timeout) where T: class {
      if (string.IsNullOrEmpty (sessionId)) {
        // Coded errors CMA0045, CMA0013 and CMA0014 cover a missing session id, a session with no
        // parked tasks, and an unknown continuation id.
        throw (new DataException ("CMA0045", "Continuation requested but no session id given", new Message [0]));
      }
      Task<T> t;
      lock (tasks) {
        if (!tasks.RunningTasks.ContainsKey (sessionId)) {
          throw (new DataException ("CMA0013", "No continuations for this session", new Message [0]));
        }
        if (!tasks.RunningTasks[sessionId].ContainsKey (continuationId)) {
          throw (new DataException ("CMA0014", "Unknown continuation id $1", new Message [] { Message.CreateMessage (continuationId) }));
        }
        // The cast assumes the continuation was created by an operation returning the same T. If
        // the types differ an InvalidCastException is thrown, which WrapCall maps as a general
        // exception.
        t = (Task<T>) tasks.RunningTasks[sessionId][continuationId];
      }
      return (WaitForTaskResult (t, timeout, sessionId, continuationId));
    }

    private static T Work<T> (WebOperationContext ctx, string sessionId, string organization, T content, Func<AuthenticationHandle,T> work) where T: class {
      // WebOperationContext.Current is tied to the request thread, so the context captured by
      // WrapCall is bound here and cleared in finally, whether Work runs inline or on a task.
      WebResponse.SetContext (ctx);
      try {
        using (AuthenticationHandle session = Authorize (sessionId)) {
          if (session == null) {
            return ((T) null);
          }
          // The organization in the URL must match the session's organization, compared
          // case-insensitively. Otherwise the request fails with CMA0012.
          if (!string.Equals (organization, session.Organization, StringComparison.OrdinalIgnoreCase)) {
            throw (new DataException ("CMA0012", "Request for organization '$1' issued against session for organization '$2'", new Message [] { Message.CreateMessage (organization), Message.CreateMessage (session.Organization) }));
          }
          lock (tasks) {
            // Only tasks that timed out are stored in RunningTasks, so this limit counts parked
            // continuations of the session and not requests currently in flight. For example, with
            // a limit of 5, the sixth new request after five timeouts gets CMA0015.
            if (tasks.RunningTasks.ContainsKey (sessionId) && (tasks.RunningTasks[sessionId].Count >= maxActiveTasks)) {
              throw (new DataException ("CMA0015", "Maximum number of active tasks reached", DataExceptionCategory.ResourceLimitReachedExceeded));
            }
          }
          // Only when content implements IGenerationId and the request carries a non-empty
          // generation id is that id copied into the content before the work runs.
          var gi = content as IGenerationId;
          if (gi != null) {
            string gid = WebResponse.RetrieveGenerationIdFromRequest ();
            if (!string.IsNullOrEmpty(gid)) {
              gi.GenerationId = gid;
            }
          }
          // The using block disposes the session handle after the work returns or throws.
          return (work (session));
        }
      }
      finally {
        WebResponse.SetContext (null);
      }
    }

    private static T WrapCall<T> (string organization, T content, Func<AuthenticationHandle,T> work) where T: class {
      Trace.TraceInformation ("Processing " + WebOperationContext.Current.IncomingRequest.Method + " " + StripUrl (WebOperationContext.Current.IncomingRequest.UriTemplateMatch.RequestUri.ToString()));
      try {
        string sessionId = WebResponse.RetrieveSessionIdFromRequest ();
        // With no session id on the request, a non-interactive, non-SSO logon is made from basic
        // credentials.
        if (string.IsNullOrEmpty (sessionId)) {
          sessionId = LogOn (organization, false, false);
        }
        // A null or empty id here means LogOn has already set an unauthorized response.
        if (string.IsNullOrEmpty (sessionId)) {
          return (null);
        }
        WebResponse.StoreSessionIdInResponse (sessionId);
        // When contid is present this is a poll: any content from the new request is ignored and
        // the parked task's result is returned.
        string contid = WebOperationContext.Current.IncomingRequest.UriTemplateMatch.QueryParameters.Get ("contid");
        // The AsyncTimeout header overrides the configured default. A missing, zero or invalid
        // header falls back to defaultWaitTime.
        int timeout = ParseWaitTime (WebOperationContext.Current.IncomingRequest.Headers ["AsyncTimeout"], defaultWaitTime);
        if (!string.IsNullOrEmpty (contid)) {
          return (Continue<T> (sessionId, contid, timeout));
        }
        // Captured on the request thread because the task's thread has no current operation
        // context of its own.
        WebOperationContext ctx = WebOperationContext.Current;
        // A negative timeout runs the work inline. In that case no task is created and the
        // generation id is not stored in the response by the wait helpers.
        if (timeout < 0) {
          return (Work<T> (ctx, sessionId, organization, content, work));
        }
        return (StartAndWaitForTaskResult<T> (new Task<T> (() => { return Work (ctx, sessionId, organization, content, work); }), sessionId, timeout));
      } catch (DataException dex) {
        LogException (dex);
        throw (WebResponse.GetWebFaultException (dex));
      } catch (WebFaultException<DataExceptionDetails> wfe) {
        LogException (wfe);
        throw;
      } catch (Exception e) {
        LogException (e);
        throw (WebResponse.GetWebFaultException (e));
      }
    }

    private static T WrapCallWithoutAuthentication<T> (string organization, Func<T> func) {
      try {
        // Same exception mapping as WrapCall, but with no session, continuation or logging.
        return (func ());
      } catch (DataException dex) {
        throw (WebResponse.GetWebFaultException (dex));
      } catch (WebFaultException<DataExceptionDetails>) {
        throw;
      } catch (Exception e) {
        throw (WebResponse.GetWebFaultException (e));
      }
    }

#endregion

    /* ***********  View implementation *********** */

#region View interface implementation

    [OperationContract]
    [WebInvoke (Method = "DELETE", ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare, UriTemplate = "/v1/{organization}/view/id/view/{viewId}")]
    public View DeleteView (string organization, string viewId) {
      // Every view endpoint passes its route values to one domain call inside WrapCall, so each
      // one shares the logon, timeout and continuation behaviour.
      return (WrapCall<View> (organization, (authenticationHandle) => { return (View.DeleteView (authenticationHandle, viewId)); }));
    }

    [OperationContract]
    [WebInvoke (Method = "DELETE", ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare, UriTemplate = "/v1/{organization}/viewrevision/id/viewrevision/{revisionId}")]
    public ViewRevision DeleteViewRevision (string organization, string revisionId) {
      return (WrapCall<ViewRevision> (organization, (authenticationHandle) => { return (ViewRevision.DeleteViewRevision (authenticationHandle, revisionId)); }));
    }

    [OperationContract]
    [WebInvoke (Method = "POST", ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare, UriTemplate = "/v1/{organization}/viewrevision/id/view/{viewId}/lock")]
    public ViewRevision LockView (string organization, string viewId) {
      return (WrapCall<ViewRevision> (organization, (authenticationHandle) => { return (View.LockView (authenticationHandle, viewId)); }));
    }

    [OperationContract]
    [WebInvoke (Method = "DELETE", ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare, UriTemplate = "/v1/{organization}/viewrevision/id/view/{viewId}/lock")]
    public ViewRevision UnlockView (string organization, string viewId) {
      return (WrapCall<ViewRevision> (organization, (authenticationHandle) => { return (View.UnlockView (authenticationHandle, viewId)); }));
    }

    [OperationContract]
    [WebInvoke (Method = "PUT", ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare, UriTemplate = "/v1/{organization}/view/id/view/{viewId}/acceptedrevisionproperty")]
    public View ChangeViewRevisionStatusAccepted (string organization, string viewId, ObjectRefClass revisionId) {
      return (WrapCall<View> (organization, (authenticationHandle) => {
        // The accepted and published endpoints differ only in the status literal they pass. The
        // PUT variants take the revision from the body.
        return (View.ChangeViewRevisionStatus (authenticationHandle, viewId, revisionId, "accepted"));
      }));
    }

    [OperationContract]
    [WebInvoke (Method = "POST", ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare, UriTemplate = "/v1/{organization}/view/id/view/{viewId}/acceptedrevisionproperty/tip")]
    public View ChangeViewRevisionStatusAcceptedTip (string organization, string viewId) {
      return (WrapCall<View> (organization, (authenticationHandle) => {
        // The POST "tip" variants take no revision in the body and call
        // ChangeViewRevisionStatusTip with only the view id.
        return (View.ChangeViewRevisionStatusTip (authenticationHandle, viewId, "accepted"));
      }));
    }

    [OperationContract]
    [WebInvoke (Method = "PUT", ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare, UriTemplate = "/v1/{organization}/view/id/view/{viewId}/publishedrevisionproperty")]
    public View ChangeViewRevisionStatusPublished (string organization, string viewId, ObjectRefClass revisionId) {
      return (WrapCall<View> (organization, (authenticationHandle) => {
        return (View.ChangeViewRevisionStatus (authenticationHandle, viewId, revisionId, "published"));
      }));
    }

    [OperationContract]
    [WebInvoke (Method = "POST", ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare, UriTemplate = "/v1/{organization}/view/id/view/{viewId}/publishedrevisionproperty/tip")]
    public View ChangeViewRevisionStatusPublishedTip (string organization, string viewId) {
      return (WrapCall<View> (organization, (authenticationHandle) => {
        return (View.ChangeViewRevisionStatusTip (authenticationHandle, viewId, "published"));
      }));
    }

    [OperationContract]
    [WebInvoke (Method = "PUT", ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare, UriTemplate = "/v1/{organization}/viewrevision/id/viewrevision/{revisionId}/rejectionproperty")]
    public ViewRevision RejectViewRevision (string organization, string revisionId, Rejection rejection) {
      return (WrapCall<ViewRevision> (organization, (authenticationHandle) => {
        return (ViewRevision.RejectViewRevision (authenticationHandle, revisionId, rejection.Reason));
      }));
    }

    [OperationContract]
    [WebInvoke (Method = "POST", ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare, UriTemplate = "/v1/{organization}/view/id/view/{viewId}/rejection")]
    public View RejectView (string organization, string viewId, Rejection rejection) {
      return (WrapCall<View> (organization, (authenticationHandle) => {
        return (View.RejectView (authenticationHandle, viewId, rejection.Reason));
      }));
    }

    [OperationContract]
    [WebInvoke (Method = "GET", ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare, UriTemplate = "/v1/{organization}/viewrevision/id/view/{viewId}?status={status}&userindependent={userIndependent}")]
    public ViewRevision ViewView (string organization, string viewId, string status, bool userIndependent) {
      return (WrapCall<ViewRevision> (organization, (authenticationHandle) => {
        return (View.ViewViewRevision (authenticationHandle, viewId, status, userIndependent));
      }));
    }

    [OperationContract]
    [WebInvoke (Method = "PUT", ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare, UriTemplate = "/v1/{organization}/viewrevision/id/viewrevision/{revId}/description")]
    public ViewRevision SetViewRevisionDescription (string organization, string revId, ViewRevision viewRev) {
      // This check runs before WrapCall, so a missing body raises an ArgumentException that
      // WrapCall neither logs nor converts.
      if (viewRev == null) {
        throw (new ArgumentException ("No valid view revision", "viewRev"));
      }
      return (WrapCall<ViewRevision>(organization, (authenticationHandle) => {
        return (ViewRevision.ChangeViewDescription (authenticationHandle, revId, viewRev.Description));
      }));
    }

    [OperationContract]
    [WebInvoke (Method = "PUT", ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare, UriTemplate = "/v1/{organization}/view/id/view/{viewId}/name")]
    public ResultWithWarning SetViewName (string organization, string viewId, View view) {
      if (view == null) {
        throw (new ArgumentException ("No valid View body", "view"));
      }
      return (WrapCall<ResultWithWarning>(organization, (authenticationHandle) => {
        return (View.ChangeViewName (authenticationHandle, viewId, view.Name));
      }));
    }

    [OperationContract]
    [WebGet (ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare, UriTemplate = "/v1/{organization}/viewrevisioncontent/id/viewrevision/{revisionId}")]
    public ViewContent GetViewRevisionContent (string organization, string revisionId) {
      return (WrapCall<ViewContent> (organization, (authenticationHandle) => {
        return (ViewContent.ViewContentId (authenticationHandle, revisionId));
      }));
    }

    [OperationContract]
    [WebInvoke (Method = "PUT", ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare, UriTemplate = "/v1/{organization}/viewrevisioncontent/id/viewrevision/{revisionId}")]
    public ViewContent SetViewRevisionContent (string organization, string revisionId, ViewContent content) {
      // The only endpoint here that passes content, so a request generation id is copied into
      // content before the save. The revision is read back afterwards, and the response returns
      // the stored state.
      return (WrapCall<ViewContent> (organization, content, (authenticationHandle) => {
        ViewContent.SaveViewRevision (authenticationHandle, revisionId, content);
        return (ViewContent.ViewContentId (authenticationHandle, revisionId));
      }));
    }

#endregion

    /* ***********  ViewFolder implementation *********** */

#region ViewFolder interface implementation

    [OperationContract]
    [WebInvoke (Method = "PUT", ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare, UriTemplate = "/v1/{organization}/viewfolder/id/viewfolder/{viewFolderId}/name")]
    public ResultWithWarning SetViewFolderName (string organization, string viewFolderId, ViewFolder viewFolder) {
      return (WrapCall<ResultWithWarning>(organization, (authenticationHandle) => {
        return (ViewFolder.ChangeViewFolderName (authenticationHandle, viewFolderId, viewFolder.Name));
      }));
    }

    [OperationContract]
    [WebInvoke (Method = "DELETE", ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare, UriTemplate = "/v1/{organization}/viewfolder/id/viewfolder/{folderId}")]
    public ViewFolder DeleteViewFolder (string organization, string folderId) {
      return (WrapCall<ViewFolder> (organization, (authenticationHandle) => {
        // Deletion goes through the factory's IObjectFactory interface rather than a static
        // ViewFolder method.
        return (((IObjectFactory<ViewFolder>) ViewFolder.Factory).Delete (authenticationHandle, folderId));
      }));
    }

    [OperationContract]
    [WebGet (ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare, UriTemplate = "/v1/{organization}/viewfolder/id/viewfolder/{viewFolderId}")]
    public ViewFolder GetViewFolderInfo (string organization, string viewFolderId) {
      return (WrapCall<ViewFolder> (organization, (authenticationHandle) => {
        return (ViewFolder.ViewFolderId (authenticationHandle, viewFolderId));
      }));
    }

    [OperationContract]
    [WebInvoke (Method = "PUT", ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare, UriTemplate = "/v1/{organization}/viewfolder/id/viewfolder/{viewFolderId}/clipboard")]
    public ResultWithWarning PasteIntoViewFolder (string organization, string viewFolderId) {
      return (WrapCall<ResultWithWarning>(organization, (authenticationHandle) => {
        // Takes no body; the domain call receives only the view folder id.
        return (ViewFolder.PasteInViewFolder (authenticationHandle, viewFolderId));
      }));
    }

#endregion

    /* ***********  Global initialization *********** */

#region Global initialization

    static RepositoryService () {
      // Runs once per application domain, before any operation. Missing or zero settings fall back
      // to 5000 ms and 5 tasks, and ErrorOnTimeout defaults to 0, which means parking tasks as
      // continuations.
      defaultWaitTime = ParseWaitTime (WebConfigurationManager.AppSettings ["DefaultWaitTime"], 5000);
      maxActiveTasks = ParseMaxTasks (WebConfigurationManager.AppSettings ["MaxActiveTasks"], 5);
      errorOnTimeout = ParseMaxTasks (WebConfigurationManager.AppSettings ["ErrorOnTimeout"], 0);
      // The listener is added before TaskAdmin is built, so its "loaded" message already reaches
      // this listener.
      Trace.Listeners.Add (new ApiTraceListener ());
      tasks = new TaskAdmin ();
      InitObjects.Init ();
    }

#endregion
  }

  /* ***********  Global task admin class *********** */

#region Global task admin

  static class ETag {
    internal static void SetETag (string etag) {
    }

    internal static bool CheckETag (string currentTag) {
      return false;
    }

  }

  /// <summary>
  /// Holds the continuation counter and a two-level map from session id to continuation id to task.
  /// It does no locking of its own; callers lock the instance.
  /// </summary>
  class TaskAdmin {
    private int taskId;
    private IDictionary<string,IDictionary<string,Task>> runningTasks = new Dictionary<string,IDictionary<string,Task>> ();

    public TaskAdmin () {
      Trace.TraceInformation ("The API was loaded by the web server");
    }

    ~TaskAdmin () {
      // RunningTasks.Count is the number of sessions in the outer map, not the number of tasks
      // inside it.
      if (RunningTasks.Count > 1) {
        Trace.TraceWarning ("The API was unloaded by the web server while there were still " + RunningTasks.Count + " tasks running. Active sessions may face a disrupted service");
      } else if (RunningTasks.Count == 1) {
        Trace.TraceWarning ("The API was unloaded by the web server while there was still a task running. Active sessions may face a disrupted service");
      } else {
        Trace.TraceInformation ("The API was unloaded by the web server");
      }
    }

    /// <summary>
    /// Incremented only under the tasks lock in StartAndWaitForTaskResult. In the default unchecked
    /// context it wraps to a negative number after int.MaxValue.
    /// </summary>
    internal int TaskId {
      get {
        return (taskId);
      }
      set {
        taskId = value;
      }
    }

    /// <summary>
    /// The map is handed out directly, so callers change it in place and must hold the lock on the
    /// owning TaskAdmin.
    /// </summary>
    internal IDictionary<string,IDictionary<string,Task>> RunningTasks {
      get {
        return (runningTasks);
      }
    }
  }

#endregion
}
