/*
 * Exposes letterbooks, their revisions and content, and quickdocuments as XML web operations that
 * the WCF web programming model routes by HTTP method and URI template. Each operation binds path
 * segments, query values and, where there is one, the request body to its parameters. It then
 * passes the organization and a lambda to WrapCall, which supplies the authentication handle the
 * lambda uses to call a static method on a domain class. The methods keep no state of their own,
 * and their results come back as bare XML.
 */
using System;
using System.Security.Principal;
using System.ServiceModel;
using System.ServiceModel.Activation;
using System.ServiceModel.Web;


namespace Dorvivio.ALMELIX.Repository
{
    public partial class RepositoryService
    {
        #region Letterbook
        /// <summary>
        /// Lists letterbooks under a project given by id; the status query value is passed through
        /// unchanged, and includedeleted is converted to bool by the framework before the body
        /// runs.
        /// </summary>
        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare, UriTemplate = "/v1/{organization}/letterbooks/id/project/{projectId}?includedeleted={includeDeleted}&status={status}")]
        public LetterbookCollection GetLetterbooksFromProjectId(string organization, string projectId, bool includeDeleted, string status)
        {
            // The organization goes to WrapCall and never reaches the lambda; only the handle
            // WrapCall hands in is used to call the domain method.
            return WrapCall(organization,
                authenticationHandle => 
                    LetterbookCollection.LetterbookCollectionId(authenticationHandle, projectId, includeDeleted, status));
        }

        /// <summary>
        /// Path-based twin of the id lookup: {project} is a single URI segment, and unlike the id
        /// variant there is no status filter.
        /// </summary>
        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare, UriTemplate = "/v1/{organization}/letterbooks/path/{project}?includedeleted={includeDeleted}")]
        public LetterbookCollection GetLetterbooksFromProjectPath(string organization, string project, bool includeDeleted)
        {
            // Same delegation as the id lookup, but the project string goes to
            // LetterbookCollectionPath rather than LetterbookCollectionId.
            return WrapCall(organization,
                authenticationHandle =>
                    LetterbookCollection.LetterbookCollectionPath(authenticationHandle, project, includeDeleted));
        }

        /// <summary>
        /// Shares its URI pattern with CopyLetterbook (POST) and DeleteLetterbook (DELETE), so only
        /// the HTTP verb decides whether a request reads, copies or deletes a letterbook.
        /// </summary>
        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare, UriTemplate = "/v1/{organization}/letterbook/id/letterbook/{letterbookId}")]
        public Letterbook GetLetterbookInfo(string organization, string letterbookId)
        {
            // Returns whatever LetterbookData builds for this id through the handle from WrapCall.
            return WrapCall(organization,
                authenticationHandle =>
                    Letterbook.LetterbookData(authenticationHandle, letterbookId));
        }

        /// <summary>
        /// The letterbook id arrives in the path, and includedeleted is a query value bound to a
        /// bool.
        /// </summary>
        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare, UriTemplate = "/v1/{organization}/letterbookrevisions/id/letterbook/{letterbookId}?includedeleted={includeDeleted}")]
        public LetterbookRevisionCollection GetLetterbookRevisionsFromLetterbook(string organization, string letterbookId, bool includeDeleted)
        {
            // ClassIds.Letterbook tells the shared revision-collection loader what kind of parent
            // letterbookId names; the quickdocument variant passes ClassIds.Quickdocument to the
            // same kind of loader.
            return WrapCall(organization,
                authenticationHandle =>
                    LetterbookRevisionCollection.LetterbookRevisionCollectionId(authenticationHandle, ClassIds.Letterbook, letterbookId, includeDeleted));
        }

        /// <summary>
        /// The revision to mark is not in the URI; it is the ObjectRefClass deserialized from the
        /// bare XML body, while the letterbook comes from the path.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "PUT", ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare, UriTemplate = "/v1/{organization}/letterbook/id/letterbook/{letterbookId}/acceptedrevisionproperty")]
        public Letterbook ChangeLetterbookRevisionStatusAccepted(string organization, string letterbookId, ObjectRefClass revisionId)
        {
            // Accepted and published share ChangeLetterbookRevisionStatus and differ only in the
            // literal status string passed here.
            return WrapCall(organization,
                authenticationHandle =>
                    Letterbook.ChangeLetterbookRevisionStatus(authenticationHandle, letterbookId, revisionId, "accepted"));
        }

        /// <summary>
        /// Same shape as the accepted endpoint, with a sibling URI ending in
        /// publishedrevisionproperty.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "PUT", ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare, UriTemplate = "/v1/{organization}/letterbook/id/letterbook/{letterbookId}/publishedrevisionproperty")]
        public Letterbook ChangeLetterbookRevisionStatusPublished(string organization, string letterbookId, ObjectRefClass revisionId)
        {
            // Passes "published" where the accepted endpoint passes "accepted"; everything else is
            // identical.
            return WrapCall(organization,
                authenticationHandle =>
                    Letterbook.ChangeLetterbookRevisionStatus(authenticationHandle, letterbookId, revisionId, "published"));
        }

        /// <summary>
        /// The rejection is addressed to a single revision id, and the body carries a Rejection
        /// object of which only Reason is used.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "PUT", ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare, UriTemplate = "/v1/{organization}/letterbookrevision/id/letterbookrevision/{revisionId}/rejectionproperty")]
        public LetterbookRevision RejectLetterbookRevision(string organization, string revisionId, Rejection rejection)
        {
            // rejection.Reason is read inside the lambda, so a request whose body leaves rejection
            // null throws only after WrapCall has been entered, not during binding.
            return WrapCall(organization,
                authenticationHandle =>
                    LetterbookRevision.RejectLetterbookRevision(authenticationHandle, revisionId, rejection.Reason));
        }

        /// <summary>
        /// Lock and unlock share one URI; POST locks and DELETE unlocks, and both return a
        /// LetterbookRevision rather than the letterbook.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare, UriTemplate = "/v1/{organization}/letterbookrevision/id/letterbook/{letterbookId}/lock")]
        public LetterbookRevision LockLetterbook(string organization, string letterbookId)
        {
            // No body is read, so locking depends only on the letterbook id and the caller behind
            // the handle.
            return WrapCall(organization,
                authenticationHandle =>
                    Letterbook.LockLetterbook(authenticationHandle, letterbookId));
        }

        /// <summary>
        /// DELETE counterpart of LockLetterbook on the identical URI template.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "DELETE", ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare, UriTemplate = "/v1/{organization}/letterbookrevision/id/letterbook/{letterbookId}/lock")]
        public LetterbookRevision UnlockLetterbook(string organization, string letterbookId)
        {
            // Mirrors LockLetterbook, calling UnlockLetterbook with the same two arguments.
            return WrapCall(organization,
                authenticationHandle =>
                    Letterbook.UnlockLetterbook(authenticationHandle, letterbookId));
        }

        /// <summary>
        /// Declared through WebInvoke with Method set to GET, so it behaves as a read; status stays
        /// a string and userindependent is converted to bool.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare, UriTemplate = "/v1/{organization}/letterbookrevision/id/letterbook/{letterbookId}?status={status}&userindependent={userIndependent}")]
        public LetterbookRevision ViewLetterbook(string organization, string letterbookId, string status, bool userIndependent)
        {
            // The status string and the userIndependent flag go to ViewLetterbook unchanged; any
            // interpretation of them happens there.
            return WrapCall(organization,
                                authenticationHandle =>
                                    Letterbook.ViewLetterbook(authenticationHandle, letterbookId, status, userIndependent));
        }

        /// <summary>
        /// DELETE on the same template as GetLetterbookInfo, and the deleted letterbook's
        /// representation comes back as the response.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "DELETE", ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare, UriTemplate = "/v1/{organization}/letterbook/id/letterbook/{letterbookId}")]
        public Letterbook DeleteLetterbook(string organization, string letterbookId)
        {
            // Deletion is delegated entirely; nothing here checks locks or revisions first.
            return WrapCall(organization,
                                authenticationHandle =>
                                    Letterbook.DeleteLetterbook(authenticationHandle, letterbookId));
        }

        /// <summary>
        /// Deletes a single revision by its own id, and shares its URI shape with no other
        /// operation in this class.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "DELETE", ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare, UriTemplate = "/v1/{organization}/letterbookrevision/id/letterbookrevision/{revisionId}")]
        public LetterbookRevision DeleteLetterbookRevision(string organization, string revisionId)
        {
            // Returns the LetterbookRevision that DeleteLetterbookRevision produces.
            return WrapCall(organization,
                                authenticationHandle =>
                                    LetterbookRevision.DeleteLetterbookRevision(authenticationHandle, revisionId));
        }

        /// <summary>
        /// Creates a letterbook under a project; the new letterbook's data is the body and the
        /// project id comes from the path.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare, UriTemplate = "/v1/{organization}/letterbook/id/project/{projectId}")]
        public ResultWithWarning CreateLetterbookInProject(string organization, string projectId, Letterbook letterbook)
        {
            // ClassIds.Project marks projectId as a project reference for CreateNewLetterbook, and
            // the result is a ResultWithWarning, not a Letterbook.
            return WrapCall(organization,
                                authenticationHandle =>
                                    Letterbook.CreateNewLetterbook(authenticationHandle, ClassIds.Project, projectId, letterbook));
        }

        /// <summary>
        /// POST on the letterbook's own URI makes a copy; the route variable is named {id} here but
        /// fills the same segment as {letterbookId} elsewhere.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare, UriTemplate = "/v1/{organization}/letterbook/id/letterbook/{id}")]
        public Letterbook CopyLetterbook(string organization, string id)
        {
            // Two calls share one handle inside a single WrapCall. MakeCopyHere runs first with
            // the source id, and the value it returns becomes the id that LetterbookData loads, so
            // the response describes what MakeCopyHere returned rather than the source.
            return WrapCall(organization,
                authenticationHandle =>
                    Letterbook.LetterbookData(authenticationHandle, GenericActions.MakeCopyHere(authenticationHandle,
                        ClassIds.Letterbook, id)));
        }

        /// <summary>
        /// The body is a full LetterbookRevision, but only its Description is read; other fields in
        /// the body are ignored by this endpoint.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "PUT", ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare, UriTemplate = "/v1/{organization}/letterbookrevision/id/letterbookrevision/{revId}/description")]
        public LetterbookRevision SetLetterbookRevisionDescription(string organization, string revId, LetterbookRevision letterbookRevision)
        {
            // revId from the path picks the revision, and letterbookRevision.Description is read
            // inside the lambda, so a null body throws there.
            return WrapCall(organization,
                                authenticationHandle =>
                                    LetterbookRevision.ChangeLetterbookRevisionDescription(authenticationHandle, revId, letterbookRevision.Description));
        }

        /// <summary>
        /// Renames a letterbook; the body is a Letterbook of which only Name is passed on.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "PUT", ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare, UriTemplate = "/v1/{organization}/letterbook/id/letterbook/{letterbookId}/name")]
        public ResultWithWarning SetLetterbookName(string organization, string letterbookId, Letterbook letterbook)
        {
            // The result is ResultWithWarning, the same type returned when a letterbook is
            // created.
            return WrapCall(organization,
                                authenticationHandle =>
                                    Letterbook.ChangeLetterbookName(authenticationHandle, letterbookId, letterbook.Name));
        }

        /// <summary>
        /// The tip form takes no revision reference, unlike the PUT on acceptedrevisionproperty,
        /// and is reached by POST to the URI with /tip appended.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare, UriTemplate = "/v1/{organization}/letterbook/id/letterbook/{letterbookId}/acceptedrevisionproperty/tip")]
        public Letterbook ChangeLetterbookRevisionStatusAcceptedTip(string organization, string letterbookId)
        {
            // ChangeLetterbookRevisionStatusTip receives only the letterbook id and "accepted";
            // which revision counts as the tip is decided there.
            return WrapCall(organization,
                authenticationHandle =>
                    Letterbook.ChangeLetterbookRevisionStatusTip(authenticationHandle, letterbookId, "accepted"));
        }

        /// <summary>
        /// Published counterpart of the accepted tip endpoint, also without a body.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare, UriTemplate = "/v1/{organization}/letterbook/id/letterbook/{letterbookId}/publishedrevisionproperty/tip")]
        public Letterbook ChangeLetterbookRevisionStatusPublishedTip(string organization, string letterbookId)
        {
            // Identical to the accepted tip call except for the "published" literal.
            return WrapCall(organization,
                authenticationHandle =>
                    Letterbook.ChangeLetterbookRevisionStatusTip(authenticationHandle, letterbookId, "published"));
        }

        /// <summary>
        /// Rejects at letterbook level by POST. This differs from RejectLetterbookRevision, which
        /// is a PUT addressed to a revision id.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare, UriTemplate = "/v1/{organization}/letterbook/id/letterbook/{letterbookId}/rejection")]
        public Letterbook RejectLetterbook(string organization, string letterbookId, Rejection rejection)
        {
            // Only rejection.Reason is forwarded, read inside the lambda, so a null rejection
            // throws there.
            return WrapCall(organization,
                authenticationHandle =>
                    Letterbook.RejectLetterbook(authenticationHandle, letterbookId, rejection.Reason));
        }

        #endregion

        #region LetterbookContent

        /// <summary>
        /// GET and PUT share this revision-content URI; GET reads the content and PUT saves it.
        /// </summary>
        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare, UriTemplate = "/v1/{organization}/letterbookrevisioncontent/id/letterbookrevision/{revisionId}")]
        public LetterbookContent GetLetterbookRevisionContent(string organization, string revisionId)
        {
            // Loads content by revision id through LetterbookContentId.
            return WrapCall(organization,
                            authenticationHandle =>
                                    LetterbookContent.LetterbookContentId(authenticationHandle, revisionId));
        }


        /// <summary>
        /// Saves content for one revision, with the new LetterbookContent taken from the bare XML
        /// request body.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "PUT", ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare, UriTemplate = "/v1/{organization}/letterbookrevisioncontent/id/letterbookrevision/{revisionId}")]
        public LetterbookContent SaveLetterbookRevisionContent(string organization, string revisionId, LetterbookContent letterbookContent)
        {
            // This is the only operation here that uses the WrapCall overload with an extra
            // argument. It passes the body to WrapCall itself as well as capturing it in the
            // lambda for SaveLetterbookRevision.
            return WrapCall(organization,
                            letterbookContent,
                            authenticationHandle =>
                                    LetterbookContent.SaveLetterbookRevision(authenticationHandle, revisionId, letterbookContent));
        }

        #endregion

        #region Quickdocuments
        /// <summary>
        /// Quickdocument counterpart of the project-id letterbook listing, but without a status
        /// query value.
        /// </summary>
        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare, UriTemplate = "/v1/{organization}/quickdocuments/id/project/{projectId}?includedeleted={includeDeleted}")]
        public QuickdocumentCollection GetQuickdocumentsFromProjectId(string organization, string projectId, bool includeDeleted)
        {
            // Passes projectId and the includeDeleted flag to QuickdocumentCollectionId.
            return WrapCall(organization,
                authenticationHandle =>
                    QuickdocumentCollection.QuickdocumentCollectionId(authenticationHandle, projectId, includeDeleted));
        }

        /// <summary>
        /// Path-based listing; {project} binds one URI segment.
        /// </summary>
        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare, UriTemplate = "/v1/{organization}/quickdocuments/path/{project}?includedeleted={includeDeleted}")]
        public QuickdocumentCollection GetQuickdocumentsFromProjectPath(string organization, string project, bool includeDeleted)
        {
            // Same flow as the id lookup, but the project string goes to
            // QuickdocumentCollectionPath.
            return WrapCall(organization,
                authenticationHandle =>
                    QuickdocumentCollection.QuickdocumentCollectionPath(authenticationHandle, project, includeDeleted));
        }

        /// <summary>
        /// Takes only the organization, with no project or id, so the result spans whatever
        /// QuickdocumentCollectionLockedByUser returns for the caller behind the handle.
        /// </summary>
        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare, UriTemplate = "/v1/{organization}/quickdocuments/rep/lockedbyme")]
        public QuickdocumentCollection GetQuickdocumentsLockedByMe(string organization)
        {
            // The literal true is the only argument besides the handle; callers cannot change it
            // through this URI.
            return WrapCall(organization,
                authenticationHandle =>
                    QuickdocumentCollection.QuickdocumentCollectionLockedByUser(authenticationHandle, true));
        }

        /// <summary>
        /// Shares its template with CopyQuickdocument (POST) and DeleteQuickdocument (DELETE), so
        /// the verb picks the action.
        /// </summary>
        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare, UriTemplate = "/v1/{organization}/quickdocument/id/quickdocument/{quickdocumentId}")]
        public Quickdocument GetQuickdocumentInfo(string organization, string quickdocumentId)
        {
            // Reads quickdocument data by id through the handle that WrapCall supplies.
            return WrapCall(organization,
                authenticationHandle =>
                    Quickdocument.QuickdocumentData(authenticationHandle, quickdocumentId));
        }

        /// <summary>
        /// Lists revisions of one quickdocument, optionally including deleted ones.
        /// </summary>
        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare, UriTemplate = "/v1/{organization}/quickdocumentrevisions/id/quickdocument/{quickdocumentId}?includedeleted={includeDeleted}")]
        public QuickdocumentRevisionCollection GetQuickdocumentRevisionsFromQuickdocument(string organization, string quickdocumentId, bool includeDeleted)
        {
            // ClassIds.Quickdocument identifies the kind of parent that quickdocumentId refers to.
            return WrapCall(organization,
                authenticationHandle =>
                    QuickdocumentRevisionCollection.QuickdocumentRevisionCollectionId(authenticationHandle, ClassIds.Quickdocument, quickdocumentId, includeDeleted));
        }

        /// <summary>
        /// The revision reference comes from the request body as an ObjectRefClass, and the
        /// quickdocument id comes from the path.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "PUT", ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare, UriTemplate = "/v1/{organization}/quickdocument/id/quickdocument/{quickdocumentId}/acceptedrevisionproperty")]
        public Quickdocument ChangeQuickdocumentRevisionStatusAccepted(string organization, string quickdocumentId, ObjectRefClass revisionId)
        {
            // Shares ChangeQuickdocumentRevisionStatus with the published endpoint; only the
            // status literal differs.
            return WrapCall(organization,
                authenticationHandle =>
                    Quickdocument.ChangeQuickdocumentRevisionStatus(authenticationHandle, quickdocumentId, revisionId, "accepted"));
        }

        /// <summary>
        /// Published counterpart of the accepted endpoint, at a URI ending in
        /// publishedrevisionproperty.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "PUT", ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare, UriTemplate = "/v1/{organization}/quickdocument/id/quickdocument/{quickdocumentId}/publishedrevisionproperty")]
        public Quickdocument ChangeQuickdocumentRevisionStatusPublished(string organization, string quickdocumentId, ObjectRefClass revisionId)
        {
            // Passes "published" to the same status-change helper.
            return WrapCall(organization,
                authenticationHandle =>
                    Quickdocument.ChangeQuickdocumentRevisionStatus(authenticationHandle, quickdocumentId, revisionId, "published"));
        }

        /// <summary>
        /// Rejects one quickdocument revision, with the reason in the Rejection body.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "PUT", ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare, UriTemplate = "/v1/{organization}/quickdocumentrevision/id/quickdocumentrevision/{revisionId}/rejectionproperty")]
        public QuickdocumentRevision RejectQuickdocumentRevision(string organization, string revisionId, Rejection rejection)
        {
            // rejection.Reason is read inside the lambda, so a null body throws after WrapCall is
            // entered.
            return WrapCall(organization,
                authenticationHandle =>
                    QuickdocumentRevision.RejectQuickdocumentRevision(authenticationHandle, revisionId, rejection.Reason));
        }

        /// <summary>
        /// POST locks and DELETE on the same URI unlocks; both return a QuickdocumentRevision.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare, UriTemplate = "/v1/{organization}/quickdocumentrevision/id/quickdocument/{quickdocumentId}/lock")]
        public QuickdocumentRevision LockQuickdocument(string organization, string quickdocumentId)
        {
            // Locking uses only the quickdocument id and the handle; no body is read.
            return WrapCall(organization,
                authenticationHandle =>
                    Quickdocument.LockQuickdocument(authenticationHandle, quickdocumentId));
        }

        /// <summary>
        /// DELETE twin of LockQuickdocument on the identical template.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "DELETE", ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare, UriTemplate = "/v1/{organization}/quickdocumentrevision/id/quickdocument/{quickdocumentId}/lock")]
        public QuickdocumentRevision UnlockQuickdocument(string organization, string quickdocumentId)
        {
            // Calls UnlockQuickdocument with the same arguments that LockQuickdocument gets.
            return WrapCall(organization,
                authenticationHandle =>
                    Quickdocument.UnlockQuickdocument(authenticationHandle, quickdocumentId));
        }

        /// <summary>
        /// A read declared through WebInvoke with Method GET; status stays a string and
        /// userindependent is converted to bool.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare, UriTemplate = "/v1/{organization}/quickdocumentrevision/id/quickdocument/{quickdocumentId}?status={status}&userindependent={userIndependent}")]
        public QuickdocumentRevision ViewQuickdocument(string organization, string quickdocumentId, string status, bool userIndependent)
        {
            // Forwards status and userIndependent unchanged to ViewQuickdocument.
            return WrapCall(organization,
                                authenticationHandle =>
                                    Quickdocument.ViewQuickdocument(authenticationHandle, quickdocumentId, status, userIndependent));
        }

        /// <summary>
        /// Fetches one revision by its own id. DeleteQuickdocumentRevision uses the same URI shape
        /// with DELETE.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare, UriTemplate = "/v1/{organization}/quickdocumentrevision/id/quickdocumentrevision/{id}")]
        public QuickdocumentRevision GetQuickdocumentRevision(string organization, string id)
        {
            // Details come from QuickdocumentRevisionDetailsId.
            return WrapCall(organization,
                                authenticationHandle =>
                                    QuickdocumentRevision.QuickdocumentRevisionDetailsId(authenticationHandle, id));
        }

        /// <summary>
        /// DELETE on the quickdocument's own URI; the response is the Quickdocument that the delete
        /// call returns.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "DELETE", ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare, UriTemplate = "/v1/{organization}/quickdocument/id/quickdocument/{quickdocumentId}")]
        public Quickdocument DeleteQuickdocument(string organization, string quickdocumentId)
        {
            // Deletion is delegated with no checks in this method.
            return WrapCall(organization,
                                authenticationHandle =>
                                    Quickdocument.DeleteQuickdocument(authenticationHandle, quickdocumentId));
        }

        /// <summary>
        /// Deletes one revision by id; GET on the same shape goes to GetQuickdocumentRevision.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "DELETE", ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare, UriTemplate = "/v1/{organization}/quickdocumentrevision/id/quickdocumentrevision/{revisionId}")]
        public QuickdocumentRevision DeleteQuickdocumentRevision(string organization, string revisionId)
        {
            // Returns the QuickdocumentRevision produced by DeleteQuickdocumentRevision.
            return WrapCall(organization,
                                authenticationHandle =>
                                    QuickdocumentRevision.DeleteQuickdocumentRevision(authenticationHandle, revisionId));
        }

        /// <summary>
        /// Creates a quickdocument under a project; its data is the bare XML body.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare, UriTemplate = "/v1/{organization}/quickdocument/id/project/{projectId}")]
        public ResultWithWarning CreateQuickdocumentInProject(string organization, string projectId, Quickdocument quickdocument)
        {
            // ClassIds.Project tags projectId as the parent kind, and the outcome is a
            // ResultWithWarning.
            return WrapCall(organization,
                                authenticationHandle =>
                                    Quickdocument.CreateNewQuickdocument(authenticationHandle, ClassIds.Project, projectId, quickdocument));
        }

        /// <summary>
        /// POST on the quickdocument's URI copies it, with the route variable named {id}.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare, UriTemplate = "/v1/{organization}/quickdocument/id/quickdocument/{id}")]
        public Quickdocument CopyQuickdocument(string organization, string id)
        {
            // MakeCopyHere runs first, and its return value is the id QuickdocumentData then
            // loads, all under one WrapCall and one handle.
            return WrapCall(organization,
                authenticationHandle =>
                    Quickdocument.QuickdocumentData(authenticationHandle, GenericActions.MakeCopyHere(authenticationHandle,
                        ClassIds.Quickdocument, id)));
        }

        /// <summary>
        /// Only Description is taken from the QuickdocumentRevision body; revId in the path selects
        /// the revision.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "PUT", ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare, UriTemplate = "/v1/{organization}/quickdocumentrevision/id/quickdocumentrevision/{revId}/description")]
        public QuickdocumentRevision SetQuickdocumentRevisionDescription(string organization, string revId, QuickdocumentRevision quickdocumentRevision)
        {
            // quickdocumentRevision.Description is read inside the lambda, so a null body throws
            // there.
            return WrapCall(organization,
                                authenticationHandle =>
                                    QuickdocumentRevision.ChangeQuickdocumentRevisionDescription(authenticationHandle, revId, quickdocumentRevision.Description));
        }

        /// <summary>
        /// Renames a quickdocument using only the Name field of the body.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "PUT", ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare, UriTemplate = "/v1/{organization}/quickdocument/id/quickdocument/{quickdocumentId}/name")]
        public ResultWithWarning SetQuickdocumentName(string organization, string quickdocumentId, Quickdocument quickdocument)
        {
            // The rename result is a ResultWithWarning, as for quickdocument creation.
            return WrapCall(organization,
                                authenticationHandle =>
                                    Quickdocument.ChangeQuickdocumentName(authenticationHandle, quickdocumentId, quickdocument.Name));
        }

        /// <summary>
        /// Tip form of the accepted status change, reached by POST with no body and no revision
        /// reference.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare, UriTemplate = "/v1/{organization}/quickdocument/id/quickdocument/{quickdocumentId}/acceptedrevisionproperty/tip")]
        public Quickdocument ChangeQuickdocumentRevisionStatusAcceptedTip(string organization, string quickdocumentId)
        {
            // ChangeQuickdocumentRevisionStatusTip gets the quickdocument id and "accepted";
            // choosing the tip revision happens there.
            return WrapCall(organization,
                authenticationHandle =>
                    Quickdocument.ChangeQuickdocumentRevisionStatusTip(authenticationHandle, quickdocumentId, "accepted"));
        }        

        #endregion


}
}
