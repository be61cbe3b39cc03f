/*
 * Exposes document template, document type and envelope operations as REST endpoints under an
 * organization segment, each one a thin adapter from URI and body to a static call on a domain
 * type. Every active handler hands WrapCall the organization and a lambda; WrapCall supplies the
 * authentication handle that the lambda passes on, and the lambda's result is returned as the
 * response. Responses are XML and bodies are bare, so each operation reads at most one request
 * body parameter, and the remaining arguments come from the URI template. The v1 test and prepare
 * routes throw instead of calling WrapCall, while the v2 to v4 routes differ only in the parameter
 * type they accept.
 */
using System;
using System.ServiceModel;
using System.ServiceModel.Activation;
using System.ServiceModel.Web;
using System.Web;

namespace Dorvivio.ALMELIX.Repository
{
    public partial class RepositoryService
    {
        #region APIv1


        #region Document Templates

        /// <summary>
        /// Marks the tip revision of a template as accepted; the route names no revision, so which
        /// revision counts as the tip is decided inside ChangeDocumenttemplateRevisionStatusTip.
        /// </summary>
        [OperationContract, WebInvoke(Method = "POST", UriTemplate = "/v1/{organization}/documenttemplate/id/documenttemplate/{documenttemplateId}/acceptedrevisionproperty/tip",
            ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare)]
        public Documenttemplate ChangeDocumenttemplateRevisionStatusAcceptedTip(string organization, string documenttemplateId)
        {
            // The status is the fixed string "accepted", and the published variant below differs
            // only in passing "published" to the same method, so a new status means a new route of
            // this shape.
            return WrapCall(organization, (authenticationHandle) =>
                Documenttemplate.ChangeDocumenttemplateRevisionStatusTip(
                    authenticationHandle, documenttemplateId, "accepted"));
        }

        /// <summary>
        /// Same shape as the accepted route but on publishedrevisionproperty/tip; both are POST
        /// with no body, unlike the document type status routes, which are PUT and carry a revision
        /// reference.
        /// </summary>
        [OperationContract, WebInvoke(Method = "POST", UriTemplate = "/v1/{organization}/documenttemplate/id/documenttemplate/{documenttemplateId}/publishedrevisionproperty/tip",
            ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare)]
        public Documenttemplate ChangeDocumenttemplateRevisionStatusPublishedTip(string organization, string documenttemplateId)
        {
            return WrapCall(organization, (authenticationHandle) =>
                Documenttemplate.ChangeDocumenttemplateRevisionStatusTip(
                    authenticationHandle, documenttemplateId, "published"));
        }

        /// <summary>
        /// Rejects a whole template rather than one revision; the reason comes from the Rejection
        /// body, and the updated Documenttemplate is returned.
        /// </summary>
        [OperationContract, WebInvoke(Method = "POST", UriTemplate = "/v1/{organization}/documenttemplate/id/documenttemplate/{documenttemplateId}/rejection",
            ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare)]
        public Documenttemplate RejectDocumenttemplate(string organization, string documenttemplateId, Rejection rejection)
        {
            // rejection.Reason is read inside the lambda, so it is evaluated only when WrapCall
            // invokes it, after the authentication handle is available.
            return WrapCall(organization, (authenticationHandle) =>
                Documenttemplate.RejectDocumenttemplate(
                    authenticationHandle, documenttemplateId, rejection.Reason));
        }

        /// <summary>
        /// The v1 test route stays bound so existing clients still get an answer, but it does no
        /// work and accepts ServerParameters only to keep the operation signature matching.
        /// </summary>
        [OperationContract, WebInvoke(Method = "POST", UriTemplate = "/v1/{organization}/testmodeldata/id/documenttemplate/{docId}?status={status}",
            ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare)]
        public TestModelData TestDocumenttemplate(string organization, string docId, string status, ServerParameters parameters)
        {
            // Always throws, so WrapCall is never reached; the ClientCompatibility category lets
            // callers tell this refusal apart from other data errors.
            throw new DataException(
                "The client calls an older version of this functionality. This version is no longer supported. Upgrade the client to at least 4.2.3w", DataExceptionCategory.ClientCompatibility);
        }

        #endregion


        #region Document Templates

        /// <summary>
        /// v2 test route: takes RunDocumentTemplateParameters and is the only test route that goes
        /// to TestDocumenttemplateIdOld.
        /// </summary>
        [OperationContract, WebInvoke(Method = "POST", UriTemplate = "/v2/{organization}/testmodeldata/id/documenttemplate/{docId}?status={status}",
            ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare)]
        public TestModelData TestDocumenttemplateV2(string organization, string docId, string status, RunDocumentTemplateParameters parameters)
        {
            // The status query value is passed through as a string without checks here, so any
            // validation of it lives in the called method.
            return WrapCall(organization, (authenticationHandle) =>
                Documenttemplate.TestDocumenttemplateIdOld(authenticationHandle, docId, parameters, status));
        }

        /// <summary>
        /// v3 test route: accepts the narrower TestParameters body but shares the v4 code path.
        /// </summary>
        [OperationContract, WebInvoke(Method = "POST", UriTemplate = "/v3/{organization}/testmodeldata/id/documenttemplate/{docId}?status={status}",
            ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare)]
        public TestModelData TestDocumenttemplateV3(string organization, string docId, string status, TestParameters parameters)
        {
            // Wrapping parameters in new TestParametersV4 lets v3 and v4 run the same
            // TestDocumenttemplateId call; any field TestParameters lacks takes whatever that
            // constructor gives it.
            return WrapCall(organization, (authenticationHandle) =>
                Documenttemplate.TestDocumenttemplateId(authenticationHandle, docId, new TestParametersV4(parameters), status));
        }

        /// <summary>
        /// v4 test route: the body already has the type TestDocumenttemplateId expects, so it is
        /// passed as received.
        /// </summary>
        [OperationContract, WebInvoke(Method = "POST", UriTemplate = "/v4/{organization}/testmodeldata/id/documenttemplate/{docId}?status={status}",
            ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare)]
        public TestModelData TestDocumenttemplateV4(string organization, string docId, string status, TestParametersV4 parameters)
        {
            // Argument order here is handle, id, parameters, status, which differs from the
            // route's id, status, parameters order, so keep it when editing.
            return WrapCall(organization, (authenticationHandle) =>
                Documenttemplate.TestDocumenttemplateId(authenticationHandle, docId, parameters, status));
        }

        /// <summary>
        /// The v1 prepare route mirrors the v1 test route: bound, but it only reports that the
        /// client is too old.
        /// </summary>
        [OperationContract, WebInvoke(Method = "POST", UriTemplate = "/v1/{organization}/preparemodeldata/id/documenttemplate/{docId}?status={status}",
            ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare)]
        public PrepareModelData PrepareDocumenttemplate(string organization, string docId, string status, ServerParameters parameters)
        {
            // Always throws the same ClientCompatibility DataException as the v1 test route,
            // before any authentication or data access takes place.
            throw new DataException(
                "The client calls an older version of this functionality. This version is no longer supported. Upgrade the client to at least 4.2.3w", DataExceptionCategory.ClientCompatibility);
        }

        /// <summary>
        /// v2 prepare route, the prepare counterpart of TestDocumenttemplateV2, taking
        /// RunDocumentTemplateParameters.
        /// </summary>
        [OperationContract, WebInvoke(Method = "POST", UriTemplate = "/v2/{organization}/preparemodeldata/id/documenttemplate/{docId}?status={status}",
            ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare)]
        public PrepareModelData PrepareDocumenttemplateV2(string organization, string docId, string status, RunDocumentTemplateParameters parameters)
        {
            // Goes to PrepareDocumenttemplateIdOld, the prepare path that still accepts
            // RunDocumentTemplateParameters.
            return WrapCall(organization, (authenticationHandle) =>
                Documenttemplate.PrepareDocumenttemplateIdOld(authenticationHandle, docId, parameters, status));
        }

        /// <summary>
        /// v3 prepare route: converts TestParameters to TestParametersV4 exactly as the v3 test
        /// route does.
        /// </summary>
        [OperationContract, WebInvoke(Method = "POST", UriTemplate = "/v3/{organization}/preparemodeldata/id/documenttemplate/{docId}?status={status}",
            ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare)]
        public PrepareModelData PrepareDocumenttemplateV3(string organization, string docId, string status, TestParameters parameters)
        {
            // After the conversion v3 and v4 share PrepareDocumenttemplateId, so a change to that
            // method affects both routes.
            return WrapCall(organization, (authenticationHandle) =>
                Documenttemplate.PrepareDocumenttemplateId(authenticationHandle, docId, new TestParametersV4(parameters), status));
        }

        /// <summary>
        /// v4 prepare route, taking TestParametersV4 directly with no conversion.
        /// </summary>
        [OperationContract, WebInvoke(Method = "POST", UriTemplate = "/v4/{organization}/preparemodeldata/id/documenttemplate/{docId}?status={status}",
            ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare)]
        public PrepareModelData PrepareDocumenttemplateV4(string organization, string docId, string status, TestParametersV4 parameters)
        {
            // Returns PrepareModelData rather than TestModelData, the only difference from the
            // matching v4 test route besides the called method.
            return WrapCall(organization, (authenticationHandle) =>
                Documenttemplate.PrepareDocumenttemplateId(authenticationHandle, docId, parameters, status));
        }

        #endregion


        #region Document Types

        /// <summary>
        /// Lists a project's document types by project id; includedeleted is bound from the query
        /// string into a bool.
        /// </summary>
        [OperationContract, WebGet(UriTemplate = "/v1/{organization}/documenttypes/id/project/{projectId}?includedeleted={includeDeleted}",
            ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare)]
        public DocumenttypeCollection GetDocumenttypesFromProjectId(string organization, string projectId, bool includeDeleted)
        {
            // Both the id and path lookups pass includeDeleted straight through, so filtering out
            // deleted entries happens in the collection factory.
            return WrapCall(organization, (authenticationHandle) =>
                DocumenttypeCollection.DocumenttypeCollectionId(authenticationHandle, projectId, includeDeleted));
        }

        /// <summary>
        /// Same listing as above, but the project is addressed by path rather than id, and
        /// DocumenttypeCollectionPath resolves it.
        /// </summary>
        [OperationContract, WebGet(UriTemplate = "/v1/{organization}/documenttypes/path/{project}?includedeleted={includeDeleted}",
            ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare)]
        public DocumenttypeCollection GetDocumenttypesFromProjectPath(string organization, string project, bool includeDeleted)
        {
            // Swapping to DocumenttypeCollectionId here would treat the path text as an id, so the
            // two factory methods must stay paired with their routes.
            return WrapCall(organization, (authenticationHandle) =>
                DocumenttypeCollection.DocumenttypeCollectionPath(authenticationHandle, project, includeDeleted));
        }

        /// <summary>
        /// Returns the document type record itself, not a revision or its content.
        /// </summary>
        [OperationContract, WebGet(UriTemplate = "/v1/{organization}/documenttype/id/documenttype/{documenttypeId}",
            ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare)]
        public Documenttype GetDocumenttypeInfo(string organization, string documenttypeId)
        {
			return WrapCall(organization, (authenticationHandle) => Documenttype.DocumenttypeData(authenticationHandle, documenttypeId));
        }

        /// <summary>
        /// Lists revisions of one document type, including deleted ones only when includedeleted
        /// asks for them.
        /// </summary>
        [OperationContract, WebGet(UriTemplate = "/v1/{organization}/documenttyperevisions/id/documenttype/{documenttypeId}?includedeleted={includeDeleted}",
            ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare)]
        public DocumenttypeRevisionCollection GetDocumenttypeRevisionsFromDocumenttype(string organization, string documenttypeId, bool includeDeleted)
        {
            // The collection factory is generic over owner kind, so ClassIds.Documenttype states
            // that documenttypeId names a document type; the envelope route passes
            // ClassIds.Envelope to its own collection in the same way.
            return WrapCall(organization, (authenticationHandle) =>
                DocumenttypeRevisionCollection.DocumenttypeRevisionCollectionId(authenticationHandle, ClassIds.Documenttype, documenttypeId, includeDeleted));
        }

        /// <summary>
        /// Sets the accepted revision of a document type via PUT; the ObjectRefClass body names
        /// which revision, unlike the legacy tip routes that take no body.
        /// </summary>
        [OperationContract, WebInvoke(Method = "PUT", UriTemplate = "/v1/{organization}/documenttype/id/documenttype/{documenttypeId}/acceptedrevisionproperty",
            ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare)]
        public Documenttype ChangeDocumenttypeRevisionStatusAccepted(string organization, string documenttypeId, ObjectRefClass revisionId)
        {
            // Shares ChangeDocumenttypeRevisionStatus with the published route and differs only in
            // the "accepted" status string.
            return WrapCall(organization, (authenticationHandle) => Documenttype.ChangeDocumenttypeRevisionStatus(authenticationHandle, documenttypeId, revisionId, "accepted"));
        }

        /// <summary>
        /// Sets the published revision, with the same body and method as the accepted route.
        /// </summary>
        [OperationContract, WebInvoke(Method = "PUT", UriTemplate = "/v1/{organization}/documenttype/id/documenttype/{documenttypeId}/publishedrevisionproperty",
            ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare)]
        public Documenttype ChangeDocumenttypeRevisionStatusPublished(string organization, string documenttypeId, ObjectRefClass revisionId)
        {
            // Passes "published" as the status; the rest of the call is identical to the accepted
            // variant.
            return WrapCall(organization, (authenticationHandle) => Documenttype.ChangeDocumenttypeRevisionStatus(authenticationHandle, documenttypeId, revisionId, "published"));
        }

        /// <summary>
        /// Rejects one revision addressed by revision id, in contrast to the legacy
        /// RejectDocumenttype, which is addressed by the document type id.
        /// </summary>
        [OperationContract, WebInvoke(Method = "PUT", UriTemplate = "/v1/{organization}/documenttyperevision/id/documenttyperevision/{revisionId}/rejectionproperty",
            ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare)]
        public DocumenttypeRevision RejectDocumenttypeRevision(string organization, string revisionId, Rejection rejection)
        {
            // Returns the rejected DocumenttypeRevision; the reason is taken from the body inside
            // the lambda.
            return WrapCall(organization, (authenticationHandle) => DocumenttypeRevision.RejectDocumenttypeRevision(authenticationHandle, revisionId, rejection.Reason));
        }

		/// <summary>
		/// Locking is a POST on the lock sub-resource of a document type, and the response is a
		/// revision, not the document type.
		/// </summary>
		[OperationContract, WebInvoke(Method = "POST", UriTemplate = "/v1/{organization}/documenttyperevision/id/documenttype/{documenttypeId}/lock",
            ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare)]
		public DocumenttypeRevision LockDocumenttype(string organization, string documenttypeId)
		{
			// LockDocumenttype gets only the document type id, so which revision it locks is
			// decided inside that method.
			return WrapCall(organization, (authenticationHandle) => Documenttype.LockDocumenttype(authenticationHandle, documenttypeId));
		}

		/// <summary>
		/// Uses the same URI as the lock route; the DELETE method is the only thing that sends the
		/// request here instead of to LockDocumenttype.
		/// </summary>
		[OperationContract, WebInvoke(Method = "DELETE", UriTemplate = "/v1/{organization}/documenttyperevision/id/documenttype/{documenttypeId}/lock",
			ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare)]
		public DocumenttypeRevision UnlockDocumenttype(string organization, string documenttypeId)
		{
			// Mirrors the lock call and also returns a DocumenttypeRevision.
			return WrapCall(organization, (authenticationHandle) => Documenttype.UnlockDocumenttype(authenticationHandle, documenttypeId));
		}

        /// <summary>
        /// Declared with WebInvoke and Method GET rather than WebGet; the status and
        /// userindependent query values pick which revision is returned.
        /// </summary>
        [OperationContract, WebInvoke(Method = "GET", UriTemplate = "/v1/{organization}/documenttyperevision/id/documenttype/{documenttypeId}?status={status}&userindependent={userIndependent}",
            ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare)]
        public DocumenttypeRevision ViewDocumenttype(string organization, string documenttypeId, string status, bool userIndependent)
        {
            // status is passed as free text and userIndependent as a bool, both unchanged, to
            // Documenttype.ViewDocumenttype.
            return WrapCall(organization, (authenticationHandle) => Documenttype.ViewDocumenttype(authenticationHandle, documenttypeId, status, userIndependent));
        }

        /// <summary>
        /// Deletes the whole document type; the route deleting a single revision sits under
        /// documenttyperevision instead.
        /// </summary>
        [OperationContract, WebInvoke(Method = "DELETE", UriTemplate = "/v1/{organization}/documenttype/id/documenttype/{documenttypeId}",
            ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare)]
        public Documenttype DeleteDocumenttype(string organization, string documenttypeId)
        {
            // Returns the Documenttype after deletion, so callers get the record back rather than
            // an empty body.
            return WrapCall(organization, (authenticationHandle) => Documenttype.DeleteDocumenttype(authenticationHandle, documenttypeId));
        }

        /// <summary>
        /// Deletes one revision, addressed by revision id and not by document type.
        /// </summary>
        [OperationContract, WebInvoke(Method = "DELETE", UriTemplate = "/v1/{organization}/documenttyperevision/id/documenttyperevision/{revisionId}",
            ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare)]
        public DocumenttypeRevision DeleteDocumenttypeRevision(string organization, string revisionId)
        {
            // Returns the affected DocumenttypeRevision from DeleteDocumenttypeRevision.
            return WrapCall(organization, (authenticationHandle) => DocumenttypeRevision.DeleteDocumenttypeRevision(authenticationHandle, revisionId));
        }

        /// <summary>
        /// Creates a document type under a project; the new record comes from the request body and
        /// the result carries warnings as well as the outcome.
        /// </summary>
        [OperationContract, WebInvoke(Method = "POST", UriTemplate = "/v1/{organization}/documenttype/id/project/{projectId}",
            ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare)]
        public ResultWithWarning CreateDocumenttypeInProject(string organization, string projectId, Documenttype documenttype)
        {
			// The project id is passed with ClassIds.Folder, so CreateNewDocumenttype is told the
			// parent is of the folder class even though the route names a project.
			return WrapCall(organization, (authenticationHandle) => Documenttype.CreateNewDocumenttype(authenticationHandle, ClassIds.Folder, projectId, documenttype));
		}

        /// <summary>
        /// Changes a revision's description; the body is a whole DocumenttypeRevision, but only
        /// Description is used.
        /// </summary>
        [OperationContract, WebInvoke(Method = "PUT", UriTemplate = "/v1/{organization}/documenttyperevision/id/documenttyperevision/{revId}/description",
            ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare)]
        public DocumenttypeRevision SetDocumenttypeRevisionDescription(string organization, string revId, DocumenttypeRevision documenttypeRevision)
        {
			// Any other field set in the body is ignored, since only
			// documenttypeRevision.Description reaches ChangeDocumenttypeRevisionDescription.
			return WrapCall(organization, (authenticationHandle) => DocumenttypeRevision.ChangeDocumenttypeRevisionDescription(authenticationHandle, revId, documenttypeRevision.Description));
		}

        /// <summary>
        /// Renames a document type and returns ResultWithWarning, like creation, rather than the
        /// updated record.
        /// </summary>
        [OperationContract, WebInvoke(Method = "PUT", UriTemplate = "/v1/{organization}/documenttype/id/documenttype/{documenttypeId}/name",
            ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare)]
        public ResultWithWarning SetDocumenttypeName(string organization, string documenttypeId, Documenttype documenttype)
        {
			// Only documenttype.Name is taken from the body; other fields sent with it have no
			// effect.
			return WrapCall(organization, (authenticationHandle) => Documenttype.ChangeDocumenttypeName(authenticationHandle, documenttypeId, documenttype.Name));
		}

		#region Legacy Functions

		/// <summary>
		/// Legacy tip route for document types, matching the document template tip routes: POST, no
		/// body, status fixed to "accepted".
		/// </summary>
		[OperationContract, WebInvoke(Method = "POST", UriTemplate = "/v1/{organization}/documenttype/id/documenttype/{documenttypeId}/acceptedrevisionproperty/tip",
			ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare)]
		public Documenttype ChangeDocumenttypeRevisionStatusAcceptedTip(string organization, string documenttypeId)
		{
			// ChangeDocumenttypeRevisionStatusTip chooses the revision itself, unlike
			// ChangeDocumenttypeRevisionStatus, which is given one.
			return WrapCall(organization, (authenticationHandle) =>
				Documenttype.ChangeDocumenttypeRevisionStatusTip(
					authenticationHandle, documenttypeId, "accepted"));
		}

		/// <summary>
		/// Legacy published tip route, identical to the accepted one except for the status string.
		/// </summary>
		[OperationContract, WebInvoke(Method = "POST", UriTemplate = "/v1/{organization}/documenttype/id/documenttype/{documenttypeId}/publishedrevisionproperty/tip",
			ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare)]
		public Documenttype ChangeDocumenttypeRevisionStatusPublishedTip(string organization, string documenttypeId)
		{
			// Passes "published"; the tip revision is resolved by the called method.
			return WrapCall(organization, (authenticationHandle) =>
				Documenttype.ChangeDocumenttypeRevisionStatusTip(
					authenticationHandle, documenttypeId, "published"));
		}

		/// <summary>
		/// Legacy rejection addressed by document type id and sent by POST, while the current
		/// RejectDocumenttypeRevision is a PUT on a revision.
		/// </summary>
		[OperationContract, WebInvoke(Method = "POST", UriTemplate = "/v1/{organization}/documenttype/id/documenttype/{documenttypeId}/rejection",
			ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare)]
		public Documenttype RejectDocumenttype(string organization, string documenttypeId, Rejection rejection)
		{
			// Returns the Documenttype, whereas the revision-level rejection returns a
			// DocumenttypeRevision.
			return WrapCall(organization, (authenticationHandle) =>
				Documenttype.RejectDocumenttype(
					authenticationHandle, documenttypeId, rejection.Reason));
		}

		#endregion

		#region Document Type Contents

        /// <summary>
        /// Reads the content of one document type revision, addressed by revision id.
        /// </summary>
        [OperationContract, WebGet(UriTemplate = "/v1/{organization}/documenttyperevisioncontent/id/documenttyperevision/{revisionId}",
            ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare)]
        public DocumenttypeContent GetDocumenttypeRevisionContent(string organization, string revisionId)
        {
            // DocumenttypeContentId loads the content for that revision; nothing in this handler
            // changes it.
            return WrapCall(organization, (authenticationHandle) => DocumenttypeContent.DocumenttypeContentId(authenticationHandle, revisionId));
        }

        /// <summary>
        /// Saves content to a revision with PUT; the body is the full DocumenttypeContent, which is
        /// also what gets returned.
        /// </summary>
        [OperationContract, WebInvoke(Method = "PUT", UriTemplate = "/v1/{organization}/documenttyperevisioncontent/id/documenttyperevision/{revisionId}",
            ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare)]
        public DocumenttypeContent SaveDocumenttypeRevisionContent(string organization, string revisionId, DocumenttypeContent documenttypeContent)
        {
            // The only handler using the WrapCall overload that also receives the request body;
            // the same documenttypeContent object is then saved by SaveDocumenttypeRevision.
            return WrapCall(organization, documenttypeContent, (authenticationHandle) => DocumenttypeContent.SaveDocumenttypeRevision(authenticationHandle, revisionId, documenttypeContent));
        }

        #endregion

        #endregion

        #region Envelopes


		/// <summary>
		/// Lists envelopes of a project by id, filtered by includedeleted, a status string and
		/// onlyNonInteractive, all from the query string.
		/// </summary>
		[OperationContract, WebGet(UriTemplate = "/v1/{organization}/envelopes/id/project/{projectId}?includedeleted={includeDeleted}&status={status}&onlyNonInteractive={onlyNonInteractive}",
            ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare)]
		public EnvelopeCollection GetEnvelopesFromProjectId(string organization, string projectId, bool includeDeleted, string status, bool onlyNonInteractive)
        {
			// All four filter values go unchanged to EnvelopeCollectionId, which applies them.
			return WrapCall(organization, (authenticationHandle) => EnvelopeCollection.EnvelopeCollectionId(authenticationHandle, projectId, includeDeleted, status, onlyNonInteractive));
        }

        /// <summary>
        /// The path-based listing accepts only includedeleted; status and onlyNonInteractive
        /// filtering is available through the id route alone.
        /// </summary>
        [OperationContract, WebGet(UriTemplate = "/v1/{organization}/envelopes/path/{project}?includedeleted={includeDeleted}",
            ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare)]
        public EnvelopeCollection GetEnvelopesFromProjectPath(string organization, string project, bool includeDeleted)
        {
            // EnvelopeCollectionPath resolves the project path and applies includeDeleted.
            return WrapCall(organization, (authenticationHandle) => EnvelopeCollection.EnvelopeCollectionPath(authenticationHandle, project, includeDeleted));
        }

        /// <summary>
        /// Returns the envelope record itself, not one of its revisions.
        /// </summary>
        [OperationContract, WebGet(UriTemplate = "/v1/{organization}/envelope/id/envelope/{envelopeId}",
            ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare)]
        public Envelope GetEnvelopeInfo(string organization, string envelopeId)
        {
			// Envelope.EnvelopeData loads the envelope by id.
			return WrapCall(organization, (authenticationHandle) => Envelope.EnvelopeData(authenticationHandle, envelopeId));
        }

		/// <summary>
		/// Lists revisions of one envelope, through the same collection pattern as document type
		/// revisions.
		/// </summary>
		[OperationContract, WebGet(UriTemplate = "/v1/{organization}/enveloperevisions/id/envelope/{envelopeId}?includedeleted={includeDeleted}",
            ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare)]
		public EnvelopeRevisionCollection GetEnvelopeRevisionsFromEnvelope(string organization, string envelopeId, bool includeDeleted)
        {
			// ClassIds.Envelope tells the generic revision factory that envelopeId names an
			// envelope.
			return WrapCall(organization, (authenticationHandle) => EnvelopeRevisionCollection.EnvelopeRevisionCollectionId(authenticationHandle, ClassIds.Envelope, envelopeId, includeDeleted));
        }

        /// <summary>
        /// Sets the accepted envelope revision named by the ObjectRefClass body, in the same way as
        /// the document type route.
        /// </summary>
        [OperationContract, WebInvoke(Method = "PUT", UriTemplate = "/v1/{organization}/envelope/id/envelope/{envelopeId}/acceptedrevisionproperty",
            ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare)]
        public Envelope ChangeEnvelopeRevisionStatusAccepted(string organization, string envelopeId, ObjectRefClass revisionId)
        {
            // Shares ChangeEnvelopeRevisionStatus with the published route and passes "accepted".
            return WrapCall(organization, (authenticationHandle) => Envelope.ChangeEnvelopeRevisionStatus(authenticationHandle, envelopeId, revisionId, "accepted"));
        }

        /// <summary>
        /// Sets the published envelope revision, with the same body and PUT method as the accepted
        /// route.
        /// </summary>
        [OperationContract, WebInvoke(Method = "PUT", UriTemplate = "/v1/{organization}/envelope/id/envelope/{envelopeId}/publishedrevisionproperty",
            ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare)]
        public Envelope ChangeEnvelopeRevisionStatusPublished(string organization, string envelopeId, ObjectRefClass revisionId)
        {
            // Passes "published"; the called method is the same as above.
            return WrapCall(organization, (authenticationHandle) => Envelope.ChangeEnvelopeRevisionStatus(authenticationHandle, envelopeId, revisionId, "published"));
        }

		/// <summary>
		/// Rejects one envelope revision by revision id, with the reason taken from the Rejection
		/// body.
		/// </summary>
		[OperationContract, WebInvoke(Method = "PUT", UriTemplate = "/v1/{organization}/enveloperevision/id/enveloperevision/{revisionId}/rejectionproperty",
			ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare)]
		public EnvelopeRevision RejectEnvelopeRevision(string organization, string revisionId, Rejection rejection)
		{
			// Returns the rejected EnvelopeRevision; rejection.Reason is read when WrapCall runs
			// the lambda.
			return WrapCall(organization, (authenticationHandle) => EnvelopeRevision.RejectEnvelopeRevision(authenticationHandle, revisionId, rejection.Reason));
		}

		/// <summary>
		/// Locks an envelope with POST on its lock sub-resource and returns an EnvelopeRevision.
		/// </summary>
		[OperationContract, WebInvoke(Method = "POST", UriTemplate = "/v1/{organization}/enveloperevision/id/envelope/{envelopeId}/lock",
			ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare)]
		public EnvelopeRevision LockEnvelope(string organization, string envelopeId)
		{
			// Envelope.LockEnvelope gets only the envelope id and decides which revision to lock.
			return WrapCall(organization, (authenticationHandle) => Envelope.LockEnvelope(authenticationHandle, envelopeId));
		}

		/// <summary>
		/// Same URI as the lock route, selected by DELETE, as with the document type lock pair.
		/// </summary>
		[OperationContract, WebInvoke(Method = "DELETE", UriTemplate = "/v1/{organization}/enveloperevision/id/envelope/{envelopeId}/lock",
			ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare)]
		public EnvelopeRevision UnlockEnvelope(string organization, string envelopeId)
		{
			// Envelope.UnlockEnvelope reverses the lock and returns the affected EnvelopeRevision.
			return WrapCall(organization, (authenticationHandle) => Envelope.UnlockEnvelope(authenticationHandle, envelopeId));
		}

        #endregion
        #endregion
    }
}
