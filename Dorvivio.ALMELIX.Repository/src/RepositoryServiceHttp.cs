/*
 * Exposes envelope and include-document operations of the repository service as REST endpoints
 * that return XML. Each method's WebGet or WebInvoke attribute binds it to an HTTP verb and a URI
 * template. Template placeholders and query values fill the parameters of the same name, and a
 * Bare request body, when present, becomes the one parameter the template does not name. Every
 * method returns the result of WrapCall, handing it the organization and a lambda that receives an
 * authentication handle and forwards it, with the route values, to a static operation on a domain
 * type. The two content-saving endpoints use a WrapCall overload that also receives the request
 * body.
 */
namespace Dorvivio.ALMELIX.Repository
{
  using System;
  using System.ServiceModel;
  using System.ServiceModel.Web;
  using System.Web;

  /// <summary>
  /// Defines the DORVIVIO.ITP.Repository.RepositoryService
  /// </summary>
  public partial class RepositoryService
  {


    /// <summary>
    /// GET /v1/acme/enveloperevision/id/envelope/42?status=accepted&amp;userindependent=true binds
    /// organization "acme", envelopeId "42", status "accepted" and userIndependent true. The status
    /// string is passed to ViewEnvelope as it arrives. WebInvoke with Method "GET" behaves like the
    /// WebGet used by other read routes.
    /// </summary>
    [OperationContract]
    [WebInvoke(Method = "GET", BodyStyle = WebMessageBodyStyle.Bare, ResponseFormat = WebMessageFormat.Xml, UriTemplate = "/v1/{organization}/enveloperevision/id/envelope/{envelopeId}?status={status}&userindependent={userIndependent}")]
    public EnvelopeRevision ViewEnvelope(string organization, string envelopeId, string status, bool userIndependent)
    {
      return WrapCall<EnvelopeRevision>(organization, authenticationHandle => Envelope.ViewEnvelope(authenticationHandle, envelopeId, status, userIndependent));
    }

    /// <summary>
    /// Shares its URI template with CopyEnvelope; only the verb, DELETE here and POST there,
    /// decides which method handles a request.
    /// </summary>
    [OperationContract]
    [WebInvoke(Method = "DELETE", BodyStyle = WebMessageBodyStyle.Bare, ResponseFormat = WebMessageFormat.Xml, UriTemplate = "/v1/{organization}/envelope/id/envelope/{envelopeId}")]
    public Envelope DeleteEnvelope(string organization, string envelopeId)
    {
      return WrapCall<Envelope>(organization, authenticationHandle => { return Envelope.DeleteEnvelope(authenticationHandle, envelopeId); });
    }

    /// <summary>
    /// The revision is addressed by its own id, so no envelope id is needed to delete it.
    /// </summary>
    [OperationContract]
    [WebInvoke(Method = "DELETE", BodyStyle = WebMessageBodyStyle.Bare, ResponseFormat = WebMessageFormat.Xml, UriTemplate = "/v1/{organization}/enveloperevision/id/enveloperevision/{revisionId}")]
    public EnvelopeRevision DeleteEnvelopeRevision(string organization, string revisionId)
    {
      return WrapCall<EnvelopeRevision>(organization, authenticationHandle => EnvelopeRevision.DeleteEnvelopeRevision(authenticationHandle, revisionId));
    }

    /// <summary>
    /// The envelope body is passed whole to CreateNewEnvelope together with ClassIds.Project, which
    /// tells it what kind of parent projectId names. The reply is a ResultWithWarning rather than
    /// the created envelope.
    /// </summary>
    [OperationContract]
    [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Bare, ResponseFormat = WebMessageFormat.Xml, UriTemplate = "/v1/{organization}/envelope/id/project/{projectId}")]
    public ResultWithWarning CreateEnvelopeInProject(string organization, string projectId, Envelope envelope)
    {
      return WrapCall<ResultWithWarning>(organization, authenticationHandle => Envelope.CreateNewEnvelope(authenticationHandle, ClassIds.Project, projectId, envelope));
    }

    /// <summary>
    /// No request body is read; the route value alone identifies the envelope to copy.
    /// </summary>
    [OperationContract]
    [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Bare, ResponseFormat = WebMessageFormat.Xml, UriTemplate = "/v1/{organization}/envelope/id/envelope/{id}")]
    public Envelope CopyEnvelope(string organization, string id)
    {
      // MakeCopyHere runs first, and its return value goes into the argument slot that other
      // lookups fill with an id. EnvelopeData therefore describes what the copy produced, not the
      // envelope named by the route id.
      return WrapCall<Envelope>(organization, authenticationHandle => Envelope.EnvelopeData(authenticationHandle, GenericActions.MakeCopyHere(authenticationHandle, ClassIds.Envelope, id)));
    }

    /// <summary>
    /// Only the Description of the posted EnvelopeRevision is forwarded; any other member of the
    /// body is ignored.
    /// </summary>
    [OperationContract]
    [WebInvoke(Method = "PUT", BodyStyle = WebMessageBodyStyle.Bare, ResponseFormat = WebMessageFormat.Xml, UriTemplate = "/v1/{organization}/enveloperevision/id/enveloperevision/{revId}/description")]
    public EnvelopeRevision SetEnvelopeRevisionDescription(string organization, string revId, EnvelopeRevision envelopeRevision)
    {
      return WrapCall<EnvelopeRevision>(organization, authenticationHandle => EnvelopeRevision.ChangeEnvelopeRevisionDescription(authenticationHandle, revId, envelopeRevision.Description));
    }

    /// <summary>
    /// Only Name is taken from the posted envelope, and the outcome comes back as a
    /// ResultWithWarning rather than as the renamed envelope.
    /// </summary>
    [OperationContract]
    [WebInvoke(Method = "PUT", BodyStyle = WebMessageBodyStyle.Bare, ResponseFormat = WebMessageFormat.Xml, UriTemplate = "/v1/{organization}/envelope/id/envelope/{envelopeId}/name")]
    public ResultWithWarning SetEnvelopeName(string organization, string envelopeId, Envelope envelope)
    {
      return WrapCall<ResultWithWarning>(organization, authenticationHandle => Envelope.ChangeEnvelopeName(authenticationHandle, envelopeId, envelope.Name));
    }

    /// <summary>
    /// This route and the published route differ only in the literal status passed to
    /// ChangeEnvelopeRevisionStatusTip. The string is fixed in code, not read from the request, so
    /// another status would need its own route and literal.
    /// </summary>
    [OperationContract]
    [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Bare, ResponseFormat = WebMessageFormat.Xml, UriTemplate = "/v1/{organization}/envelope/id/envelope/{envelopeId}/acceptedrevisionproperty/tip")]
    public Envelope ChangeEnvelopeRevisionStatusAcceptedTip(string organization, string envelopeId)
    {
      return WrapCall<Envelope>(organization, authenticationHandle => Envelope.ChangeEnvelopeRevisionStatusTip(authenticationHandle, envelopeId, "accepted"));
    }

    [OperationContract]
    [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Bare, ResponseFormat = WebMessageFormat.Xml, UriTemplate = "/v1/{organization}/envelope/id/envelope/{envelopeId}/publishedrevisionproperty/tip")]
    public Envelope ChangeEnvelopeRevisionStatusPublishedTip(string organization, string envelopeId)
    {
      return WrapCall<Envelope>(organization, authenticationHandle => Envelope.ChangeEnvelopeRevisionStatusTip(authenticationHandle, envelopeId, "published"));
    }

    /// <summary>
    /// Only Reason is taken from the posted Rejection body; the reply is the envelope returned by
    /// RejectEnvelope.
    /// </summary>
    [OperationContract]
    [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Bare, ResponseFormat = WebMessageFormat.Xml, UriTemplate = "/v1/{organization}/envelope/id/envelope/{envelopeId}/rejection")]
    public Envelope RejectEnvelope(string organization, string envelopeId, Rejection rejection)
    {
      return WrapCall<Envelope>(organization, authenticationHandle => Envelope.RejectEnvelope(authenticationHandle, envelopeId, rejection.Reason));
    }

    /// <summary>
    /// Reads the content of one envelope revision. SaveEnvelopeRevisionContent uses the same URI
    /// template with PUT, so the verb alone separates reading from writing.
    /// </summary>
    [OperationContract]
    [WebGet(BodyStyle = WebMessageBodyStyle.Bare, ResponseFormat = WebMessageFormat.Xml, UriTemplate = "/v1/{organization}/enveloperevisioncontent/id/enveloperevision/{revisionId}")]
    public EnvelopeContent GetEnvelopeRevisionContent(string organization, string revisionId)
    {
      return WrapCall<EnvelopeContent>(organization, authenticationHandle => EnvelopeContent.EnvelopeContentId(authenticationHandle, revisionId));
    }

    [OperationContract]
    [WebInvoke(Method = "PUT", BodyStyle = WebMessageBodyStyle.Bare, ResponseFormat = WebMessageFormat.Xml, UriTemplate = "/v1/{organization}/enveloperevisioncontent/id/enveloperevision/{revisionId}")]
    public EnvelopeContent SaveEnvelopeRevisionContent(string organization, string revisionId, EnvelopeContent envelopeContent)
    {
      // This WrapCall overload receives envelopeContent as well as the lambda. The lambda also
      // captures envelopeContent and passes it, with revisionId, to SaveEnvelopeRevision.
      return WrapCall(organization, envelopeContent, authenticationHandle => EnvelopeContent.SaveEnvelopeRevision(authenticationHandle, revisionId, envelopeContent));
    }


    /// <summary>
    /// Combines a query value, status, with a Bare body deserialised as TestParametersV4.
    /// PrepareDocumentpacktemplateId takes parameters before status, the reverse of this method's
    /// own parameter order.
    /// </summary>
    [OperationContract]
    [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Bare, ResponseFormat = WebMessageFormat.Xml, UriTemplate = "/v1/{organization}/preparemodeldata/id/envelope/{id}?status={status}")]
    public PrepareModelData PrepareDocumentpacktemplate(string organization, string id, string status, TestParametersV4 parameters)
    {
      return WrapCall<PrepareModelData>(organization, authenticationHandle => Envelope.PrepareDocumentpacktemplateId(authenticationHandle, id, parameters, status));
    }

    /// <summary>
    /// The three include-folder listings all return IncludefolderCollection. The two id routes call
    /// IncludefolderCollectionId and differ only in the ClassIds value naming the parent kind. The
    /// path route calls IncludefolderCollectionPath with names instead of ids.
    /// </summary>
    [OperationContract]
    [WebGet(BodyStyle = WebMessageBodyStyle.Bare, ResponseFormat = WebMessageFormat.Xml, UriTemplate = "/v1/{organization}/includefolders/id/project/{projectId}?includedeleted={includeDeleted}")]
    public IncludefolderCollection GetIncludefoldersFromProject(string organization, string projectId, bool includeDeleted)
    {
      return WrapCall<IncludefolderCollection>(organization, authenticationHandle => IncludefolderCollection.IncludefolderCollectionId(authenticationHandle, ClassIds.Project, projectId, includeDeleted));
    }

    [OperationContract]
    [WebGet(BodyStyle = WebMessageBodyStyle.Bare, ResponseFormat = WebMessageFormat.Xml, UriTemplate = "/v1/{organization}/includefolders/id/includefolder/{folderId}?includedeleted={includeDeleted}")]
    public IncludefolderCollection GetIncludefoldersFromFolder(string organization, string folderId, bool includeDeleted)
    {
      return WrapCall<IncludefolderCollection>(organization, authenticationHandle => IncludefolderCollection.IncludefolderCollectionId(authenticationHandle, ClassIds.Includefolder, folderId, includeDeleted));
    }

    /// <summary>
    /// The starred segment captures the rest of the path. For example,
    /// /v1/acme/includefolders/path/P1/a/b?includedeleted=false yields project "P1" and
    /// includefolder "a/b", so nested folders can be named in one request.
    /// </summary>
    [OperationContract]
    [WebGet(BodyStyle = WebMessageBodyStyle.Bare, ResponseFormat = WebMessageFormat.Xml, UriTemplate = "/v1/{organization}/includefolders/path/{project}/{*includefolder}?includedeleted={includeDeleted}")]
    public IncludefolderCollection GetIncludefoldersFromParent(string organization, string project, string includefolder, bool includeDeleted)
    {
      return WrapCall<IncludefolderCollection>(organization, authenticationHandle => IncludefolderCollection.IncludefolderCollectionPath(authenticationHandle, project, includefolder, includeDeleted));
    }

    /// <summary>
    /// Mirrors the include-folder listings for documents: ClassIds.Project here and
    /// ClassIds.Includefolder in the folder route select the parent kind for the same
    /// IncludedocumentCollectionId call.
    /// </summary>
    [OperationContract]
    [WebGet(BodyStyle = WebMessageBodyStyle.Bare, ResponseFormat = WebMessageFormat.Xml, UriTemplate = "/v1/{organization}/includedocuments/id/project/{projectId}?includedeleted={includeDeleted}")]
    public IncludedocumentCollection GetIncludeDocumentsFromProject(string organization, string projectId, bool includeDeleted)
    {
      return WrapCall<IncludedocumentCollection>(organization, authenticationHandle => IncludedocumentCollection.IncludedocumentCollectionId(authenticationHandle, ClassIds.Project, projectId, includeDeleted));
    }

    [OperationContract]
    [WebGet(BodyStyle = WebMessageBodyStyle.Bare, ResponseFormat = WebMessageFormat.Xml, UriTemplate = "/v1/{organization}/includedocuments/id/includefolder/{folderId}?includedeleted={includeDeleted}")]
    public IncludedocumentCollection GetIncludeDocumentsFromFolder(string organization, string folderId, bool includeDeleted)
    {
      return WrapCall<IncludedocumentCollection>(organization, authenticationHandle => IncludedocumentCollection.IncludedocumentCollectionId(authenticationHandle, ClassIds.Includefolder, folderId, includeDeleted));
    }

    /// <summary>
    /// Uses the same wildcard binding as GetIncludefoldersFromParent, so includefolder may hold
    /// several slash-separated segments.
    /// </summary>
    [OperationContract]
    [WebGet(BodyStyle = WebMessageBodyStyle.Bare, ResponseFormat = WebMessageFormat.Xml, UriTemplate = "/v1/{organization}/includedocuments/path/{project}/{*includefolder}?includedeleted={includeDeleted}")]
    public IncludedocumentCollection GetIncludeDocumentsFromParent(string organization, string project, string includefolder, bool includeDeleted)
    {
      return WrapCall<IncludedocumentCollection>(organization, authenticationHandle => IncludedocumentCollection.IncludedocumentCollectionPath(authenticationHandle, project, includefolder, includeDeleted));
    }

    /// <summary>
    /// Shares its URI template with CopyIncludedocument (POST) and DeleteIncludedocument (DELETE);
    /// the verb alone selects read, copy or delete.
    /// </summary>
    [OperationContract]
    [WebGet(BodyStyle = WebMessageBodyStyle.Bare, ResponseFormat = WebMessageFormat.Xml, UriTemplate = "/v1/{organization}/includedocument/id/includedocument/{includeId}")]
    public Includedocument GetIncludedocumentInfo(string organization, string includeId)
    {
      return WrapCall<Includedocument>(organization, authenticationHandle => { return Includedocument.IncludedocumentData(authenticationHandle, includeId); });
    }

    /// <summary>
    /// The two include-document create routes differ only in the ClassIds value and the route id.
    /// Both pass the whole posted doc on and return a ResultWithWarning.
    /// </summary>
    [OperationContract]
    [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Bare, ResponseFormat = WebMessageFormat.Xml, UriTemplate = "/v1/{organization}/includedocument/id/project/{projectId}")]
    public ResultWithWarning CreateIncludedocumentToProject(string organization, string projectId, Includedocument doc)
    {
      return WrapCall<ResultWithWarning>(organization, authenticationHandle => Includedocument.CreateNewIncludedocument(authenticationHandle, ClassIds.Project, projectId, doc));
    }

    [OperationContract]
    [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Bare, ResponseFormat = WebMessageFormat.Xml, UriTemplate = "/v1/{organization}/includedocument/id/includedocument/{id}")]
    public Includedocument CopyIncludedocument(string organization, string id)
    {
      // As in CopyEnvelope, the value returned by MakeCopyHere is handed to IncludedocumentData,
      // so the reply describes the result of the copy rather than the source named by id.
      return WrapCall<Includedocument>(organization, authenticationHandle => Includedocument.IncludedocumentData(authenticationHandle, GenericActions.MakeCopyHere(authenticationHandle, ClassIds.Includedocument, id)));
    }

    [OperationContract]
    [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Bare, ResponseFormat = WebMessageFormat.Xml, UriTemplate = "/v1/{organization}/includedocument/id/includefolder/{folderId}")]
    public ResultWithWarning CreateIncludedocumentToFolder(string organization, string folderId, Includedocument doc)
    {
      return WrapCall<ResultWithWarning>(organization, authenticationHandle => Includedocument.CreateNewIncludedocument(authenticationHandle, ClassIds.Includefolder, folderId, doc));
    }

    /// <summary>
    /// Folder creation differs from include-document creation in three ways: it uses a separate
    /// method per parent kind, passes only the posted Name, and returns an Includefolder.
    /// </summary>
    [OperationContract]
    [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Bare, ResponseFormat = WebMessageFormat.Xml, UriTemplate = "/v1/{organization}/includefolder/id/project/{projectId}")]
    public Includefolder CreateIncludefolderInProject(string organization, string projectId, Includefolder newFolder)
    {
      return WrapCall<Includefolder>(organization, authenticationHandle => Includefolder.NewIncludefolderInProject(authenticationHandle, projectId, newFolder.Name));
    }

    [OperationContract]
    [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Bare, ResponseFormat = WebMessageFormat.Xml, UriTemplate = "/v1/{organization}/includefolder/id/includefolder/{folderId}")]
    public Includefolder CreateIncludefolderInFolder(string organization, string folderId, Includefolder newFolder)
    {
      return WrapCall<Includefolder>(organization, authenticationHandle => Includefolder.NewIncludefolderInFolder(authenticationHandle, folderId, newFolder.Name));
    }

    [OperationContract]
    [WebGet(BodyStyle = WebMessageBodyStyle.Bare, ResponseFormat = WebMessageFormat.Xml, UriTemplate = "/v1/{organization}/includedocumentrevisioncontent/id/includedocumentrevision/{revisionId}")]
    public IncludedocumentContent GetIncludedocumentRevisionContent(string organization, string revisionId)
    {
      return WrapCall<IncludedocumentContent>(organization, authenticationHandle => IncludedocumentContent.IncludedocumentContentId(authenticationHandle, revisionId));
    }

    /// <summary>
    /// Like SaveEnvelopeRevisionContent, this route uses the WrapCall overload that also receives
    /// the request body, which the lambda forwards with revisionId.
    /// </summary>
    [OperationContract]
    [WebInvoke(Method = "PUT", BodyStyle = WebMessageBodyStyle.Bare, ResponseFormat = WebMessageFormat.Xml, UriTemplate = "/v1/{organization}/includedocumentrevisioncontent/id/includedocumentrevision/{revisionId}")]
    public IncludedocumentContent SaveIncludedocumentRevisionContent(string organization, string revisionId, IncludedocumentContent includedocumentContent)
    {
      return WrapCall(organization, includedocumentContent, authenticationHandle => IncludedocumentContent.SaveIncludedocumentRevision(authenticationHandle, revisionId, includedocumentContent));
    }

    [OperationContract]
    [WebInvoke(Method = "DELETE", BodyStyle = WebMessageBodyStyle.Bare, ResponseFormat = WebMessageFormat.Xml, UriTemplate = "/v1/{organization}/includedocument/id/includedocument/{includeId}")]
    public Includedocument DeleteIncludedocument(string organization, string includeId)
    {
      return WrapCall<Includedocument>(organization, authenticationHandle => Includedocument.DeleteIncludedocument(authenticationHandle, includeId));
    }

    /// <summary>
    /// This delete and GetIncludedocumentRevision address a single revision by its own id, whereas
    /// view, lock and unlock address the include document.
    /// </summary>
    [OperationContract]
    [WebInvoke(Method = "DELETE", BodyStyle = WebMessageBodyStyle.Bare, ResponseFormat = WebMessageFormat.Xml, UriTemplate = "/v1/{organization}/includedocumentrevision/id/includedocumentrevision/{revisionId}")]
    public IncludedocumentRevision DeleteIncludedocumentRevision(string organization, string revisionId)
    {
      return WrapCall<IncludedocumentRevision>(organization, authenticationHandle => IncludedocumentRevision.DeleteIncludedocumentRevision(authenticationHandle, revisionId));
    }

    /// <summary>
    /// Declared as WebInvoke with GET, which is equivalent to WebGet. The status and
    /// userIndependent query values are forwarded to Includedocument.ViewIncludedocument as they
    /// arrive.
    /// </summary>
    [OperationContract]
    [WebInvoke(Method = "GET", BodyStyle = WebMessageBodyStyle.Bare, ResponseFormat = WebMessageFormat.Xml, UriTemplate = "/v1/{organization}/includedocumentrevision/id/includedocument/{includeId}?status={status}&userindependent={userIndependent}")]
    public IncludedocumentRevision ViewIncludedocument(string organization, string includeId, string status, bool userIndependent)
    {
      return WrapCall<IncludedocumentRevision>(organization, authenticationHandle => Includedocument.ViewIncludedocument(authenticationHandle, includeId, status, userIndependent));
    }

    /// <summary>
    /// Shares its template with DeleteIncludedocumentRevision: GET reads the revision details and
    /// DELETE removes the revision.
    /// </summary>
    [OperationContract]
    [WebInvoke(Method = "GET", BodyStyle = WebMessageBodyStyle.Bare, ResponseFormat = WebMessageFormat.Xml, UriTemplate = "/v1/{organization}/includedocumentrevision/id/includedocumentrevision/{id}")]
    public IncludedocumentRevision GetIncludedocumentRevision(string organization, string id)
    {
      return WrapCall<IncludedocumentRevision>(organization, authenticationHandle => IncludedocumentRevision.IncludedocumentRevisionDetailsId(authenticationHandle, id));
    }

    [OperationContract]
    [WebInvoke(Method = "PUT", BodyStyle = WebMessageBodyStyle.Bare, ResponseFormat = WebMessageFormat.Xml, UriTemplate = "/v1/{organization}/includedocumentrevision/id/includedocumentrevision/{revId}/description")]
    public IncludedocumentRevision SetIncludedocumentRevisionDescription(string organization, string revId, IncludedocumentRevision docRev)
    {
      // The null check runs before WrapCall, so a request without a body raises ArgumentException
      // naming docRev from this method itself, not from inside the lambda.
      if (docRev == null)
      {
        throw new ArgumentException("No valid includedocument revision", "docRev");
      }
      return WrapCall<IncludedocumentRevision>(organization, authenticationHandle => IncludedocumentRevision.ChangeIncludedocumentDescription(authenticationHandle, revId, docRev.Description));
    }

    [OperationContract]
    [WebInvoke(Method = "PUT", BodyStyle = WebMessageBodyStyle.Bare, ResponseFormat = WebMessageFormat.Xml, UriTemplate = "/v1/{organization}/includedocument/id/includedocument/{docId}/name")]
    public ResultWithWarning SetIncludedocumentName(string organization, string docId, Includedocument doc)
    {
      // Same pre-check as the description setter, here naming the doc parameter; only doc.Name is
      // forwarded.
      if (doc == null)
      {
        throw new ArgumentException("No valid Includedocument body", "doc");
      }
      return WrapCall<ResultWithWarning>(organization, authenticationHandle => Includedocument.ChangeIncludedocumentName(authenticationHandle, docId, doc.Name));
    }

    /// <summary>
    /// Only Name is read from the posted folder, and the result is a ResultWithWarning.
    /// </summary>
    [OperationContract]
    [WebInvoke(Method = "PUT", BodyStyle = WebMessageBodyStyle.Bare, ResponseFormat = WebMessageFormat.Xml, UriTemplate = "/v1/{organization}/includefolder/id/includefolder/{folderId}/name")]
    public ResultWithWarning SetIncludefolderName(string organization, string folderId, Includefolder includefolder)
    {
      return WrapCall<ResultWithWarning>(organization, authenticationHandle => Includefolder.ChangeIncludefolderName(authenticationHandle, folderId, includefolder.Name));
    }

    [OperationContract]
    [WebInvoke(Method = "DELETE", BodyStyle = WebMessageBodyStyle.Bare, ResponseFormat = WebMessageFormat.Xml, UriTemplate = "/v1/{organization}/includefolder/id/includefolder/{folderId}")]
    public Includefolder DeleteIncludefolder(string organization, string folderId)
    {
      // Deletion goes through Includefolder.Factory.Delete, not through a static method on
      // Includefolder as the other folder routes use.
      return WrapCall<Includefolder>(organization, authenticationHandle => { return Includefolder.Factory.Delete(authenticationHandle, folderId); });
    }

    /// <summary>
    /// Lock and unlock share one URI template: POST takes the lock and DELETE releases it. Both
    /// return an IncludedocumentRevision.
    /// </summary>
    [OperationContract]
    [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Bare, ResponseFormat = WebMessageFormat.Xml, UriTemplate = "/v1/{organization}/includedocumentrevision/id/includedocument/{includeId}/lock")]
    public IncludedocumentRevision LockIncludedocument(string organization, string includeId)
    {
      return WrapCall<IncludedocumentRevision>(organization, authenticationHandle => Includedocument.Lock(authenticationHandle, includeId));
    }

    [OperationContract]
    [WebInvoke(Method = "DELETE", BodyStyle = WebMessageBodyStyle.Bare, ResponseFormat = WebMessageFormat.Xml, UriTemplate = "/v1/{organization}/includedocumentrevision/id/includedocument/{includeId}/lock")]
    public IncludedocumentRevision UnlockIncludedocument(string organization, string includeId)
    {
      return WrapCall<IncludedocumentRevision>(organization, authenticationHandle => Includedocument.Unlock(authenticationHandle, includeId));
    }

    /// <summary>
    /// Shares its URI template with DeleteIncludefolder and CreateIncludefolderInFolder, so GET,
    /// DELETE and POST on the same folder address select read, delete and create-child.
    /// </summary>
    [OperationContract]
    [WebGet(BodyStyle = WebMessageBodyStyle.Bare, ResponseFormat = WebMessageFormat.Xml, UriTemplate = "/v1/{organization}/includefolder/id/includefolder/{folderId}")]
    public Includefolder GetIncludefolderInfo(string organization, string folderId)
    {
      return WrapCall<Includefolder>(organization, authenticationHandle => Includefolder.IncludefolderId(authenticationHandle, folderId));
    }

    /// <summary>
    /// A PUT with no body: only the target folderId comes from the request, and nothing about what
    /// is pasted is read from it.
    /// </summary>
    [OperationContract]
    [WebInvoke(Method = "PUT", BodyStyle = WebMessageBodyStyle.Bare, ResponseFormat = WebMessageFormat.Xml, UriTemplate = "/v1/{organization}/includefolder/id/includefolder/{folderId}/clipboard")]
    public ResultWithWarning PasteIntoIncludefolder(string organization, string folderId)
    {
      return WrapCall<ResultWithWarning>(organization, authenticationHandle => Includefolder.PasteInIncludefolder(authenticationHandle, folderId));
    }

    /// <summary>
    /// Lists the revisions of one include document, with ClassIds.Includedocument naming the parent
    /// kind. The includedeleted query value is bound as a bool and forwarded unchanged.
    /// </summary>
    [OperationContract]
    [WebGet(BodyStyle = WebMessageBodyStyle.Bare, ResponseFormat = WebMessageFormat.Xml, UriTemplate = "/v1/{organization}/includedocumentrevisions/id/includedocument/{includeId}?includedeleted={includeDeleted}")]
    public IncludedocumentRevisionCollection GetIncludedocumentRevisionsFromIncludedocument(string organization, string includeId, bool includeDeleted)
    {
      return WrapCall<IncludedocumentRevisionCollection>(organization, authenticationHandle => IncludedocumentRevisionCollection.IncludedocumentRevisionCollectionId(authenticationHandle, ClassIds.Includedocument, includeId, includeDeleted));
    }
  }
}
