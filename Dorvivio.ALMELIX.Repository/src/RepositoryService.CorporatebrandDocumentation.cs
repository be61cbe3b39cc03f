/*
 * Exposes brand, metadata-content and documentation operations as WCF REST endpoints that answer
 * in XML, each bound to a UriTemplate under /v1/{organization}. Every operation is a one-line
 * forward: it hands the organization and a lambda to WrapCall, and the lambda receives an
 * authentication handle and calls a static method on the matching model type, whose return value
 * becomes the response. The three revision-content saves use a WrapCall overload that also takes
 * the request body. Parents are named either by an id plus a ClassIds constant or by a project
 * path, so one model method often serves several endpoints.
 */
using System;
using System.ServiceModel;
using System.ServiceModel.Activation;
using System.ServiceModel.Channels;

namespace Dorvivio.ALMELIX.Repository
{
    public partial class RepositoryService
    {        
        
        /// <summary>
        /// GET and PUT share this template, and WCF tells them apart only by HTTP method, so
        /// changing one template without the other splits the resource across two URIs. The
        /// revision id is handed to MetadataContentId as the raw path-segment string, with no
        /// parsing here.
        /// </summary>
        [OperationContract]
        [System.ServiceModel.Web.WebGet(BodyStyle = System.ServiceModel.Web.WebMessageBodyStyle.Bare, ResponseFormat = System.ServiceModel.Web.WebMessageFormat.Xml, UriTemplate = "/v1/{organization}/metadatarevisioncontent/id/metadatarevision/{revisionId}")]
        public MetadataContent GetMetadataRevisionContent(string organization, string revisionId)
        {
          return WrapCall( organization, (authenticationHandle) => MetadataContent.MetadataContentId( authenticationHandle, revisionId ) );
        }

        /// <summary>
        /// With Bare body style the whole request body is deserialized into metadataContent, which
        /// is why it is the one parameter not named in the template. This save passes the body to
        /// WrapCall as well as capturing it in the lambda, as the other two content saves below do;
        /// every other operation uses the two-argument overload.
        /// </summary>
        [OperationContract]
        [System.ServiceModel.Web.WebInvoke(BodyStyle = System.ServiceModel.Web.WebMessageBodyStyle.Bare, ResponseFormat = System.ServiceModel.Web.WebMessageFormat.Xml, UriTemplate = "/v1/{organization}/metadatarevisioncontent/id/metadatarevision/{revisionId}", Method = "PUT")]
        public MetadataContent SaveMetadataRevisionContent(string organization, string revisionId, MetadataContent metadataContent)
        {
          return WrapCall( organization, metadataContent, (authenticationHandle) => MetadataContent.SaveMetadataRevision( authenticationHandle, revisionId, metadataContent ) );
        }

        /// <summary>
        /// Lists brands under a project found by id. includeDeleted comes from the includedeleted
        /// query variable, and WCF converts that text to bool with its query-string converter
        /// before this method runs, so the model call always receives a typed flag.
        /// </summary>
        [OperationContract]
        [System.ServiceModel.Web.WebGet(BodyStyle = System.ServiceModel.Web.WebMessageBodyStyle.Bare, ResponseFormat = System.ServiceModel.Web.WebMessageFormat.Xml, UriTemplate = "/v1/{organization}/corporatebrands/id/project/{projectId}?includedeleted={includeDeleted}")]
        public CorporatebrandCollection GetCorporatebrandsFromProjectId(string organization, string projectId, bool includeDeleted)
        {
          return WrapCall( organization, (authenticationHandle) => CorporatebrandCollection.CorporatebrandCollectionId( authenticationHandle, projectId,  includeDeleted ) );
        }

        /// <summary>
        /// Same listing as the id route, but the project is given by name in the {project} segment
        /// and resolved by CorporatebrandCollectionPath. {project} matches a single path segment;
        /// the documentation path routes further down add {*documentationFolder} to reach nested
        /// folders.
        /// </summary>
        [OperationContract]
        [System.ServiceModel.Web.WebGet(BodyStyle = System.ServiceModel.Web.WebMessageBodyStyle.Bare, ResponseFormat = System.ServiceModel.Web.WebMessageFormat.Xml, UriTemplate = "/v1/{organization}/corporatebrands/path/{project}?includedeleted={includeDeleted}")]
        public CorporatebrandCollection GetCorporatebrandsFromProjectPath(string organization, string project, bool includeDeleted)
        {
          return WrapCall( organization, (authenticationHandle) => CorporatebrandCollection.CorporatebrandCollectionPath( authenticationHandle, project,  includeDeleted ) );
        }

        /// <summary>
        /// Reads one brand by id. CopyCorporatebrand builds its response with the same
        /// CorporatebrandData call, so a change to what that method returns shows up in both
        /// endpoints.
        /// </summary>
        [OperationContract]
        [System.ServiceModel.Web.WebGet(BodyStyle = System.ServiceModel.Web.WebMessageBodyStyle.Bare, ResponseFormat = System.ServiceModel.Web.WebMessageFormat.Xml, UriTemplate = "/v1/{organization}/corporatebrand/id/corporatebrand/{corporatebrandId}")]
        public Corporatebrand GetCorporatebrandInfo(string organization, string corporatebrandId)
        {	
          return WrapCall( organization, (authenticationHandle) => Corporatebrand.CorporatebrandData( authenticationHandle, corporatebrandId ) );
        }
        
        /// <summary>
        /// Revisions are listed by parent class and id: ClassIds.Corporatebrand tells
        /// CorporatebrandRevisionCollectionId that corporatebrandId names a brand. Passing a
        /// different class constant would make the same id be looked up as another kind of object.
        /// </summary>
        [OperationContract]
        [System.ServiceModel.Web.WebGet(BodyStyle = System.ServiceModel.Web.WebMessageBodyStyle.Bare, ResponseFormat = System.ServiceModel.Web.WebMessageFormat.Xml, UriTemplate = "/v1/{organization}/corporatebrandrevisions/id/corporatebrand/{corporatebrandId}?includedeleted={includeDeleted}")]
        public CorporatebrandRevisionCollection GetCorporatebrandRevisionsFromCorporatebrand(string organization, string corporatebrandId, bool includeDeleted)
        {
          return WrapCall( organization, (authenticationHandle) => CorporatebrandRevisionCollection.CorporatebrandRevisionCollectionId( authenticationHandle, ClassIds.Corporatebrand, corporatebrandId, includeDeleted ) );
        }

        /// <summary>
        /// The brand comes from the path and the revision to act on comes from the body as an
        /// ObjectRefClass. The status literal "accepted" is fixed here; the published route below
        /// differs only in its URI suffix and in passing "published" to the same
        /// ChangeCorporatebrandRevisionStatus method.
        /// </summary>
        [OperationContract]
        [System.ServiceModel.Web.WebInvoke(BodyStyle = System.ServiceModel.Web.WebMessageBodyStyle.Bare, ResponseFormat = System.ServiceModel.Web.WebMessageFormat.Xml, UriTemplate = "/v1/{organization}/corporatebrand/id/corporatebrand/{corporatebrandId}/acceptedrevisionproperty", Method = "PUT")]
        public Corporatebrand ChangeCorporatebrandRevisionStatusAccepted(string organization, string corporatebrandId, ObjectRefClass revisionId)
        {
            return WrapCall(organization, (authenticationHandle) => Corporatebrand.ChangeCorporatebrandRevisionStatus(authenticationHandle, corporatebrandId, revisionId, "accepted"));
        }

        /// <summary>
        /// Twin of the accepted route above; both answer with the brand rather than with the
        /// revision whose status was changed.
        /// </summary>
        [OperationContract]
        [System.ServiceModel.Web.WebInvoke(BodyStyle = System.ServiceModel.Web.WebMessageBodyStyle.Bare, ResponseFormat = System.ServiceModel.Web.WebMessageFormat.Xml, UriTemplate = "/v1/{organization}/corporatebrand/id/corporatebrand/{corporatebrandId}/publishedrevisionproperty", Method = "PUT")]
        public Corporatebrand ChangeCorporatebrandRevisionStatusPublished(string organization, string corporatebrandId, ObjectRefClass revisionId)
        {
            return WrapCall(organization, (authenticationHandle) => Corporatebrand.ChangeCorporatebrandRevisionStatus(authenticationHandle, corporatebrandId, revisionId, "published"));
        }

        /// <summary>
        /// Rejects by revision id, unlike RejectCorporatebrand further down, which takes a brand id
        /// on a POST. Only Reason is read from the body, and it is read inside the lambda, so the
        /// body is first touched when WrapCall runs the call.
        /// </summary>
        [OperationContract]
        [System.ServiceModel.Web.WebInvoke(BodyStyle = System.ServiceModel.Web.WebMessageBodyStyle.Bare, ResponseFormat = System.ServiceModel.Web.WebMessageFormat.Xml, UriTemplate = "/v1/{organization}/corporatebrandrevision/id/corporatebrandrevision/{revisionId}/rejectionproperty", Method = "PUT")]
        public CorporatebrandRevision RejectCorporatebrandRevision(string organization, string revisionId, Rejection rejection)
        {
            return WrapCall(organization, (authenticationHandle) => CorporatebrandRevision.RejectCorporatebrandRevision(authenticationHandle, revisionId, rejection.Reason));
        }

        /// <summary>
        /// Lock and unlock share this URI and differ only by POST versus DELETE, so the lock is
        /// handled like a sub-resource that is created and then removed. Both return a
        /// CorporatebrandRevision even though the path carries a brand id.
        /// </summary>
        [OperationContract]
        [System.ServiceModel.Web.WebInvoke(BodyStyle = System.ServiceModel.Web.WebMessageBodyStyle.Bare, ResponseFormat = System.ServiceModel.Web.WebMessageFormat.Xml, UriTemplate = "/v1/{organization}/corporatebrandrevision/id/corporatebrand/{corporatebrandId}/lock", Method = "POST")]
        public CorporatebrandRevision LockCorporatebrand(string organization, string corporatebrandId)
        {
          return WrapCall( organization, (authenticationHandle) => Corporatebrand.LockCorporatebrand( authenticationHandle, corporatebrandId ) );
        }

        [OperationContract]
        [System.ServiceModel.Web.WebInvoke(BodyStyle = System.ServiceModel.Web.WebMessageBodyStyle.Bare, ResponseFormat = System.ServiceModel.Web.WebMessageFormat.Xml, UriTemplate = "/v1/{organization}/corporatebrandrevision/id/corporatebrand/{corporatebrandId}/lock", Method = "DELETE")]
        public CorporatebrandRevision UnlockCorporatebrand(string organization, string corporatebrandId)
        {
          // Same template as the lock POST above; the DELETE method alone routes here.
          return WrapCall( organization, (authenticationHandle) => Corporatebrand.UnlockCorporatebrand( authenticationHandle, corporatebrandId ) );
        }

        /// <summary>
        /// WebInvoke with Method = "GET" behaves like WebGet. status is passed through as free text
        /// and userIndependent as a bool, both unchanged to ViewCorporatebrand; the template has no
        /// /lock suffix, so it does not collide with the lock routes on the same base path.
        /// </summary>
        [OperationContract]
        [System.ServiceModel.Web.WebInvoke(BodyStyle = System.ServiceModel.Web.WebMessageBodyStyle.Bare, ResponseFormat = System.ServiceModel.Web.WebMessageFormat.Xml, UriTemplate = "/v1/{organization}/corporatebrandrevision/id/corporatebrand/{corporatebrandId}?status={status}&userIndependent={userIndependent}", Method = "GET")]
        public CorporatebrandRevision ViewCorporatebrand(string organization, string corporatebrandId, string status, bool userIndependent)
        {
          return WrapCall(organization, (authenticationHandle) => Corporatebrand.ViewCorporatebrand(authenticationHandle, corporatebrandId, status, userIndependent));
        }

        /// <summary>
        /// DELETE on the brand URI, whose POST on the same template copies the brand. WCF allows
        /// this because no two operations share both template and method.
        /// </summary>
        [OperationContract]
        [System.ServiceModel.Web.WebInvoke(BodyStyle = System.ServiceModel.Web.WebMessageBodyStyle.Bare, ResponseFormat = System.ServiceModel.Web.WebMessageFormat.Xml, UriTemplate = "/v1/{organization}/corporatebrand/id/corporatebrand/{corporatebrandId}", Method = "DELETE")]
        public Corporatebrand DeleteCorporatebrand(string organization, string corporatebrandId)
        {
          return WrapCall( organization, (authenticationHandle) => Corporatebrand.DeleteCorporatebrand( authenticationHandle, corporatebrandId ) );
        }

        /// <summary>
        /// Deletes a single revision by its own id rather than through its brand, and returns the
        /// revision.
        /// </summary>
        [OperationContract]
        [System.ServiceModel.Web.WebInvoke(BodyStyle = System.ServiceModel.Web.WebMessageBodyStyle.Bare, ResponseFormat = System.ServiceModel.Web.WebMessageFormat.Xml, UriTemplate = "/v1/{organization}/corporatebrandrevision/id/corporatebrandrevision/{revisionId}", Method = "DELETE")]
        public CorporatebrandRevision DeleteCorporatebrandRevision(string organization, string revisionId)
        {
          return WrapCall( organization, (authenticationHandle) => CorporatebrandRevision.DeleteCorporatebrandRevision( authenticationHandle, revisionId ) );
        }

        /// <summary>
        /// The parent is given as ClassIds.Project plus projectId and the new brand comes from the
        /// body. The answer is a ResultWithWarning from CreateNewCorporatebrand, not the stored
        /// brand, so a caller wanting the brand reads it with a separate GET.
        /// </summary>
        [OperationContract]
        [System.ServiceModel.Web.WebInvoke(BodyStyle = System.ServiceModel.Web.WebMessageBodyStyle.Bare, ResponseFormat = System.ServiceModel.Web.WebMessageFormat.Xml, UriTemplate = "/v1/{organization}/corporatebrand/id/project/{projectId}", Method = "POST")]
        public ResultWithWarning CreateCorporatebrandInProject(string organization, string projectId, Corporatebrand corporatebrand)
        {
		        return WrapCall(organization, (authenticationHandle) => Corporatebrand.CreateNewCorporatebrand(authenticationHandle, ClassIds.Project, projectId, corporatebrand));        
        }

        /// <summary>
        /// POST to an existing brand's URI makes a copy. MakeCopyHere runs first and its return
        /// value is passed as the id to CorporatebrandData, so the response describes the new copy,
        /// not the source; both steps use the same handle inside one WrapCall.
        /// </summary>
        [OperationContract]
        [System.ServiceModel.Web.WebInvoke(BodyStyle = System.ServiceModel.Web.WebMessageBodyStyle.Bare, ResponseFormat = System.ServiceModel.Web.WebMessageFormat.Xml, UriTemplate = "/v1/{organization}/corporatebrand/id/corporatebrand/{id}", Method="POST")]
        public Corporatebrand CopyCorporatebrand(string organization, string id)
        {
        	return WrapCall(organization,
            (authenticationHandle) =>Corporatebrand.CorporatebrandData(authenticationHandle,
            GenericActions.MakeCopyHere(authenticationHandle, ClassIds.Corporatebrand,id)));
        }
           
        /// <summary>
        /// Only Description is taken from the posted revision; the revision itself is chosen by
        /// revId from the path, so an id inside the body plays no part.
        /// </summary>
        [OperationContract]
        [System.ServiceModel.Web.WebInvoke(BodyStyle = System.ServiceModel.Web.WebMessageBodyStyle.Bare, 
            ResponseFormat = System.ServiceModel.Web.WebMessageFormat.Xml, 
            UriTemplate = "/v1/{organization}/corporatebrandrevision/id/corporatebrandrevision/{revId}/description", Method="PUT")]
        public CorporatebrandRevision SetCorporatebrandRevisionDescription(string organization, string revId, CorporatebrandRevision corporatebrandRevision)
        {     
            return WrapCall(organization,
            (authenticationHandle) =>  CorporatebrandRevision.ChangeCorporatebrandRevisionDescription
            (authenticationHandle,revId,corporatebrandRevision.Description));
        }

        /// <summary>
        /// Renames a brand using only Name from the body; like creation it answers with
        /// ResultWithWarning rather than with the brand.
        /// </summary>
        [OperationContract]
        [System.ServiceModel.Web.WebInvoke(BodyStyle = System.ServiceModel.Web.WebMessageBodyStyle.Bare, ResponseFormat = System.ServiceModel.Web.WebMessageFormat.Xml, UriTemplate = "/v1/{organization}/corporatebrand/id/corporatebrand/{corporatebrandId}/name", Method="PUT")]
        public ResultWithWarning SetCorporatebrandName(string organization, string corporatebrandId, Corporatebrand corporatebrand)
        {
        	return WrapCall(organization,
            (authenticationHandle) =>  Corporatebrand.ChangeCorporatebrandName(authenticationHandle,corporatebrandId,corporatebrand.Name));
        }

        /// <summary>
        /// The tip routes take no body and pass no revision reference, unlike the PUT status routes
        /// above; ChangeCorporatebrandRevisionStatusTip gets only the brand id and the status
        /// literal. They sit on a /tip sub-path with POST, so they cannot clash with the PUT
        /// templates.
        /// </summary>
        [OperationContract]
        [System.ServiceModel.Web.WebInvoke(BodyStyle = System.ServiceModel.Web.WebMessageBodyStyle.Bare, ResponseFormat = System.ServiceModel.Web.WebMessageFormat.Xml, UriTemplate = "/v1/{organization}/corporatebrand/id/corporatebrand/{corporatebrandId}/acceptedrevisionproperty/tip", Method = "POST")]
        public Corporatebrand ChangeCorporatebrandRevisionStatusAcceptedTip(string organization, string corporatebrandId)
        {
          return WrapCall( organization, (authenticationHandle) => Corporatebrand.ChangeCorporatebrandRevisionStatusTip(authenticationHandle, corporatebrandId, "accepted") );
        }

        /// <summary>
        /// Same as the accepted tip route, with the literal "published".
        /// </summary>
        [OperationContract]
        [System.ServiceModel.Web.WebInvoke(BodyStyle = System.ServiceModel.Web.WebMessageBodyStyle.Bare, ResponseFormat = System.ServiceModel.Web.WebMessageFormat.Xml, UriTemplate = "/v1/{organization}/corporatebrand/id/corporatebrand/{corporatebrandId}/publishedrevisionproperty/tip", Method = "POST")]
        public Corporatebrand ChangeCorporatebrandRevisionStatusPublishedTip(string organization, string corporatebrandId)
        {
          return WrapCall( organization, (authenticationHandle) => Corporatebrand.ChangeCorporatebrandRevisionStatusTip(authenticationHandle, corporatebrandId, "published") );
        }

        /// <summary>
        /// Brand-level rejection; compare RejectCorporatebrandRevision, which targets a revision id
        /// with PUT. Only Reason from the body is passed on.
        /// </summary>
        [OperationContract]
        [System.ServiceModel.Web.WebInvoke(BodyStyle = System.ServiceModel.Web.WebMessageBodyStyle.Bare, ResponseFormat = System.ServiceModel.Web.WebMessageFormat.Xml, UriTemplate = "/v1/{organization}/corporatebrand/id/corporatebrand/{corporatebrandId}/rejection", Method = "POST")]
        public Corporatebrand RejectCorporatebrand(string organization, string corporatebrandId, Rejection rejection)
        {
          return WrapCall( organization, (authenticationHandle) => Corporatebrand.RejectCorporatebrand(authenticationHandle, corporatebrandId, rejection.Reason) );
        }
        
        /// <summary>
        /// GET and PUT on this template read and save a brand revision's content, mirroring the
        /// metadata-content pair at the top.
        /// </summary>
        [OperationContract]
        [System.ServiceModel.Web.WebGet(BodyStyle = System.ServiceModel.Web.WebMessageBodyStyle.Bare, ResponseFormat = System.ServiceModel.Web.WebMessageFormat.Xml, UriTemplate = "/v1/{organization}/corporatebrandrevisioncontent/id/corporatebrandrevision/{revisionId}")]
        public CorporatebrandContent GetCorporatebrandRevisionContent(string organization, string revisionId)
        {
          return WrapCall( organization, (authenticationHandle) => CorporatebrandContent.CorporatebrandContentId( authenticationHandle, revisionId ) );
				}

        /// <summary>
        /// Like the metadata save, the body goes to WrapCall alongside the lambda that saves it.
        /// </summary>
        [OperationContract]
        [System.ServiceModel.Web.WebInvoke(BodyStyle = System.ServiceModel.Web.WebMessageBodyStyle.Bare, ResponseFormat = System.ServiceModel.Web.WebMessageFormat.Xml, UriTemplate = "/v1/{organization}/corporatebrandrevisioncontent/id/corporatebrandrevision/{revisionId}", Method = "PUT")]
        public CorporatebrandContent SaveCorporatebrandRevisionContent(string organization, string revisionId, CorporatebrandContent corporatebrandContent)
        {
          return WrapCall( organization, corporatebrandContent, (authenticationHandle) => CorporatebrandContent.SaveCorporatebrandRevision( authenticationHandle, revisionId, corporatebrandContent ) );
				}

        /// <summary>
        /// The project and folder listings both go through DocumentationFolderCollectionId; the
        /// ClassIds constant is all that tells it whether the id names a project or a folder.
        /// </summary>
        [OperationContract]
        [System.ServiceModel.Web.WebGet(BodyStyle = System.ServiceModel.Web.WebMessageBodyStyle.Bare, ResponseFormat = System.ServiceModel.Web.WebMessageFormat.Xml, UriTemplate = "/v1/{organization}/documentationfolders/id/project/{projectId}?includedeleted={includeDeleted}")]
        public DocumentationFolderCollection GetDocumentationFoldersFromProject(string organization, string projectId, bool includeDeleted)
        {
          return WrapCall( organization, (authenticationHandle) => DocumentationFolderCollection.DocumentationFolderCollectionId( authenticationHandle, ClassIds.Project, projectId, includeDeleted ) );
        }

        /// <summary>
        /// Differs from the project route only in ClassIds.DocumentationFolder and the
        /// /documentationfolder/ path segment.
        /// </summary>
        [OperationContract]
        [System.ServiceModel.Web.WebGet(BodyStyle = System.ServiceModel.Web.WebMessageBodyStyle.Bare, ResponseFormat = System.ServiceModel.Web.WebMessageFormat.Xml, UriTemplate = "/v1/{organization}/documentationfolders/id/documentationfolder/{folderId}?includedeleted={includeDeleted}")]
        public DocumentationFolderCollection GetDocumentationFoldersFromFolder(string organization, string folderId, bool includeDeleted)
        {
          return WrapCall( organization, (authenticationHandle) => DocumentationFolderCollection.DocumentationFolderCollectionId( authenticationHandle, ClassIds.DocumentationFolder, folderId, includeDeleted ) );
        }

        /// <summary>
        /// {*documentationFolder} is a catch-all that takes the rest of the path, slashes included,
        /// and must be the last path segment, which is why the query follows it directly. For
        /// example, /path/P/A/B binds project = "P" and documentationFolder = "A/B".
        /// </summary>
        [OperationContract]
        [System.ServiceModel.Web.WebGet(BodyStyle = System.ServiceModel.Web.WebMessageBodyStyle.Bare, ResponseFormat = System.ServiceModel.Web.WebMessageFormat.Xml, UriTemplate = "/v1/{organization}/documentationfolders/path/{project}/{*documentationFolder}?includedeleted={includeDeleted}")]
        public DocumentationFolderCollection GetDocumentationFoldersFromParent(string organization, string project, string documentationFolder, bool includeDeleted)
        {
          return WrapCall( organization, (authenticationHandle) => DocumentationFolderCollection.DocumentationFolderCollectionPath( authenticationHandle, project, documentationFolder, includeDeleted ) );
        }

        /// <summary>
        /// Documents follow the same three-way pattern as folders: by project id, by folder id, and
        /// by project path plus catch-all folder path.
        /// </summary>
        [OperationContract]
        [System.ServiceModel.Web.WebGet(BodyStyle = System.ServiceModel.Web.WebMessageBodyStyle.Bare, ResponseFormat = System.ServiceModel.Web.WebMessageFormat.Xml, UriTemplate = "/v1/{organization}/documentationdocuments/id/project/{projectId}?includedeleted={includeDeleted}")]
        public DocumentationdocumentCollection GetDocumentationDocumentsFromProject(string organization, string projectId, bool includeDeleted)
        {
          return WrapCall( organization, (authenticationHandle) => DocumentationdocumentCollection.DocumentationdocumentCollectionId( authenticationHandle, ClassIds.Project, projectId, includeDeleted ) );
        }

        [OperationContract]
        [System.ServiceModel.Web.WebGet(BodyStyle = System.ServiceModel.Web.WebMessageBodyStyle.Bare, ResponseFormat = System.ServiceModel.Web.WebMessageFormat.Xml, UriTemplate = "/v1/{organization}/documentationdocuments/id/documentationfolder/{folderId}?includedeleted={includeDeleted}")]
        public DocumentationdocumentCollection GetDocumentationDocumentsFromFolder(string organization, string folderId, bool includeDeleted)
        {
          return WrapCall( organization, (authenticationHandle) => DocumentationdocumentCollection.DocumentationdocumentCollectionId( authenticationHandle, ClassIds.DocumentationFolder, folderId, includeDeleted ) );
        }

        /// <summary>
        /// Same catch-all binding as the folder path route, passed on to
        /// DocumentationdocumentCollectionPath.
        /// </summary>
        [OperationContract]
        [System.ServiceModel.Web.WebGet(BodyStyle = System.ServiceModel.Web.WebMessageBodyStyle.Bare, ResponseFormat = System.ServiceModel.Web.WebMessageFormat.Xml, UriTemplate = "/v1/{organization}/documentationdocuments/path/{project}/{*documentationFolder}?includedeleted={includeDeleted}")]
        public DocumentationdocumentCollection GetDocumentationDocumentsFromParent(string organization, string project, string documentationFolder, bool includeDeleted)
        {
          return WrapCall( organization, (authenticationHandle) => DocumentationdocumentCollection.DocumentationdocumentCollectionPath( authenticationHandle, project, documentationFolder, includeDeleted ) );
        }

        /// <summary>
        /// Reads one document by id; the copy route reuses this call to build its response.
        /// </summary>
        [OperationContract]
        [System.ServiceModel.Web.WebGet(BodyStyle = System.ServiceModel.Web.WebMessageBodyStyle.Bare, ResponseFormat = System.ServiceModel.Web.WebMessageFormat.Xml, UriTemplate = "/v1/{organization}/documentationdocument/id/documentationdocument/{documentationId}")]
        public Documentationdocument GetDocumentationdocumentInfo(string organization, string documentationId)
        {
          return WrapCall( organization, (authenticationHandle) => Documentationdocument.DocumentationdocumentData( authenticationHandle, documentationId ) );
        }

        /// <summary>
        /// Creates a document under a project; the folder route below differs only in
        /// ClassIds.DocumentationFolder. Both answer with ResultWithWarning.
        /// </summary>
        [OperationContract]
        [System.ServiceModel.Web.WebInvoke(BodyStyle = System.ServiceModel.Web.WebMessageBodyStyle.Bare, ResponseFormat = System.ServiceModel.Web.WebMessageFormat.Xml, UriTemplate = "/v1/{organization}/documentationdocument/id/project/{projectId}", Method = "POST")]
        public ResultWithWarning CreateDocumentationdocumentToProject(string organization, string projectId, Documentationdocument doc)
        {
          return WrapCall( organization, (authenticationHandle) => Documentationdocument.CreateNewDocumentationdocument( authenticationHandle, ClassIds.Project, projectId, doc ) );
        }

        /// <summary>
        /// Same copy-then-read order as CopyCorporatebrand, with ClassIds.Documentationdocument:
        /// the id returned by MakeCopyHere is the one read back.
        /// </summary>
        [OperationContract]
        [System.ServiceModel.Web.WebInvoke(BodyStyle = System.ServiceModel.Web.WebMessageBodyStyle.Bare, ResponseFormat = System.ServiceModel.Web.WebMessageFormat.Xml, UriTemplate = "/v1/{organization}/documentationdocument/id/documentationdocument/{id}", Method="POST")]
        public Documentationdocument CopyDocumentationdocument(string organization, string id)
        {
        	return WrapCall(organization,
            (authenticationHandle) =>Documentationdocument.DocumentationdocumentData(authenticationHandle,
            GenericActions.MakeCopyHere(authenticationHandle, ClassIds.Documentationdocument,id)));
        }
        
        /// <summary>
        /// Shares CreateNewDocumentationdocument with the project route; the parent class constant
        /// decides how folderId is interpreted.
        /// </summary>
        [OperationContract]
        [System.ServiceModel.Web.WebInvoke(BodyStyle = System.ServiceModel.Web.WebMessageBodyStyle.Bare, ResponseFormat = System.ServiceModel.Web.WebMessageFormat.Xml, UriTemplate = "/v1/{organization}/documentationdocument/id/documentationfolder/{folderId}", Method = "POST")]
        public ResultWithWarning CreateDocumentationdocumentToFolder(string organization, string folderId, Documentationdocument doc)
        {
          return WrapCall( organization, (authenticationHandle) => Documentationdocument.CreateNewDocumentationdocument( authenticationHandle, ClassIds.DocumentationFolder, folderId, doc ) );
        }

        /// <summary>
        /// Folder creation uses a separate model method per parent kind instead of a ClassIds
        /// constant, passes only Name from the body, and returns the folder rather than
        /// ResultWithWarning.
        /// </summary>
        [OperationContract]
        [System.ServiceModel.Web.WebInvoke(BodyStyle = System.ServiceModel.Web.WebMessageBodyStyle.Bare, ResponseFormat = System.ServiceModel.Web.WebMessageFormat.Xml, UriTemplate = "/v1/{organization}/documentationfolder/id/project/{projectId}", Method = "POST")]
        public DocumentationFolder CreateDocumentationFolderInProject(string organization, string projectId, DocumentationFolder newFolder)
        {
          return WrapCall( organization, (authenticationHandle) => DocumentationFolder.NewDocumentationFolderInProject( authenticationHandle, projectId, newFolder.Name ) );
        }

        [OperationContract]
        [System.ServiceModel.Web.WebInvoke(BodyStyle = System.ServiceModel.Web.WebMessageBodyStyle.Bare, ResponseFormat = System.ServiceModel.Web.WebMessageFormat.Xml, UriTemplate = "/v1/{organization}/documentationfolder/id/documentationfolder/{folderId}", Method = "POST")]
        public DocumentationFolder CreateDocumentationFolderInFolder(string organization, string folderId, DocumentationFolder newFolder)
        {
          return WrapCall( organization, (authenticationHandle) => DocumentationFolder.NewDocumentationFolderInFolder( authenticationHandle, folderId, newFolder.Name ) );
        }
        /// <summary>
        /// Content read for a document revision; the model method called is DocumentationContentId,
        /// and the PUT below shares this template.
        /// </summary>
        [OperationContract]
        [System.ServiceModel.Web.WebGet(BodyStyle = System.ServiceModel.Web.WebMessageBodyStyle.Bare, ResponseFormat = System.ServiceModel.Web.WebMessageFormat.Xml, UriTemplate = "/v1/{organization}/documentationdocumentrevisioncontent/id/documentationdocumentrevision/{revisionId}")]
        public DocumentationdocumentContent GetDocumentationdocumentRevisionContent(string organization, string revisionId)
        {
          return WrapCall( organization, (authenticationHandle) => DocumentationdocumentContent.DocumentationContentId( authenticationHandle, revisionId ) );
				}

        /// <summary>
        /// As with the other content saves, the body is handed to WrapCall as well as to
        /// SaveDocumentationRevision.
        /// </summary>
        [OperationContract]
        [System.ServiceModel.Web.WebInvoke(BodyStyle = System.ServiceModel.Web.WebMessageBodyStyle.Bare, ResponseFormat = System.ServiceModel.Web.WebMessageFormat.Xml, UriTemplate = "/v1/{organization}/documentationdocumentrevisioncontent/id/documentationdocumentrevision/{revisionId}", Method = "PUT")]
        public DocumentationdocumentContent SaveDocumentationdocumentRevisionContent(string organization, string revisionId, DocumentationdocumentContent documentationdocumentContent)
        {
          return WrapCall( organization, documentationdocumentContent, (authenticationHandle) => DocumentationdocumentContent.SaveDocumentationRevision( authenticationHandle, revisionId, documentationdocumentContent ) );
				}

        /// <summary>
        /// DELETE on the same template whose POST copies the document; it calls
        /// Documentationdocument.DeleteDocumentation and returns the document.
        /// </summary>
        [OperationContract]
        [System.ServiceModel.Web.WebInvoke(BodyStyle = System.ServiceModel.Web.WebMessageBodyStyle.Bare, ResponseFormat = System.ServiceModel.Web.WebMessageFormat.Xml, UriTemplate = "/v1/{organization}/documentationdocument/id/documentationdocument/{documentationId}", Method = "DELETE")]
        public Documentationdocument DeleteDocumentationdocument(string organization, string documentationId)
        {
          return WrapCall( organization, (authenticationHandle) => Documentationdocument.DeleteDocumentation( authenticationHandle, documentationId ) );
        }
	  }
}
