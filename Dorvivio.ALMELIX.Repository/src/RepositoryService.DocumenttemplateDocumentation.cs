using System;
using System.Linq;
using System.ServiceModel.Web;
using System.Web;

namespace Dorvivio.ALMELIX.Repository
{
    using System;
    using Microsoft.Win32;
    using System.ServiceModel;
    using System.ServiceModel.Activation;
    using System.Security.Principal;
    using System.Threading;

    /// <summary>
    /// Provides MDK HTTP web services.
    /// </summary>
    public partial class RepositoryService
    {
        /// <summary>
        /// Delete a DocumentationdocumentRevision instance by its ID.
        /// </summary>
        /// <param name="organization">
        /// The organization name, i.e. Repository
        /// </param>
        /// <param name="revisionId">
        /// The DocumentationdocumentRevision ID.
        /// </param>
        /// <returns>
        /// A view of the DocumentationdocumentRevision.
        /// </returns>
        [OperationContract]
        [WebInvoke(Method = "DELETE", ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare, UriTemplate = "/v1/{organization}/documentationdocumentrevision/id/documentationdocumentrevision/{revisionId}")]
        public DocumentationdocumentRevision DeleteDocumentationdocumentRevision(string organization, string revisionId)
        {
            // Every operation in this class goes through WrapCall. WrapCall receives the
            // organization from the route and supplies the authentication handle that the lambda
            // passes on to the domain call.
            return WrapCall<DocumentationdocumentRevision>(
                    organization,
                    (authenticationHandle) =>
                    DocumentationdocumentRevision.DeleteDocumentationRevision(authenticationHandle, revisionId));
        }

        /// <summary>
        /// Get a view of a specific version of a Documentationdocument.
        /// </summary>
        /// <param name="organization">
        /// The organization name, i.e. Repository
        /// </param>
        /// <param name="documentationId">
        /// The Documentationdocument ID.
        /// </param>
        /// <param name="status">
        /// The Documentationdocument-Revision status. (accepted, workingcopy, published)
        /// </param>
        /// <param name="userIndependent">
        /// Is the documentreference rendering user independent?
        /// </param>
        /// <returns>
        /// A view of the Documentationdocument.
        /// </returns>
        [OperationContract]
        [WebInvoke(Method = "GET", ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare, UriTemplate = "/v1/{organization}/documentationdocumentrevision/id/documentationdocument/{documentationId}?status={status}&userindependent={userIndependent}")]
        public DocumentationdocumentRevision ViewDocumentationdocument(string organization, string documentationId, string status, bool userIndependent)
        {
            // Both status and userIndependent come from the query string and are forwarded
            // unchanged to ViewDocumentation.
            return WrapCall<DocumentationdocumentRevision>(
                                organization,
                                (authenticationHandle) =>
                                Documentationdocument.ViewDocumentation(authenticationHandle, documentationId, status, userIndependent));
        }

        /// <summary>
        /// Get a Documentationdocument Revision
        /// </summary>
        /// <param name="organization">
        /// The organization in which the Documentationdocument resides.
        /// </param>
        /// <param name="id">
        /// The Id to be retrieved.
        /// </param>
        /// <returns>
        /// The Documentationdocument Revision.
        /// </returns>
        [OperationContract]
        [WebInvoke(Method = "GET", ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare, UriTemplate = "/v1/{organization}/documentationdocumentrevision/id/documentationdocumentrevision/{id}")]
        public DocumentationdocumentRevision GetDocumentationdocumentRevision(string organization, string id)
        {
            // The id in the route is a revision id, not a document id.
            return WrapCall<DocumentationdocumentRevision>(
                    organization,
                    (authenticationHandle) =>
                    DocumentationdocumentRevision.DocumentationRevisionDetailsId(authenticationHandle, id));
        }

        /// <summary>
        /// Sets a Documentationdocument Revision Description.
        /// </summary>
        /// <param name="organization">
        /// The organization in which the Documentationdocument Revision resides.
        /// </param>
        /// <param name="revId">
        /// The Id of the Documentationdocument Revision.
        /// </param>
        /// <param name="docRev">
        /// The object reference to the Documentationdocument Revision.
        /// </param>
        /// <returns>
        /// An object representing the Documentationdocument Revision containing the changes.
        /// </returns>
        [OperationContract]
        [WebInvoke(Method = "PUT", ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare, UriTemplate = "/v1/{organization}/documentationdocumentrevision/id/documentationdocumentrevision/{revId}/description")]
        public DocumentationdocumentRevision SetDocumentationdocumentRevisionDescription(string organization, string revId, DocumentationdocumentRevision docRev)
        {
            // The null check runs before WrapCall, so an empty body fails here with an
            // ArgumentException rather than inside the wrapped call. Only the Description of the
            // body is used, and the revision to change comes from revId in the route.
            if (docRev == null)
            {
                // The second argument names the parameter that was rejected, and it must match the
                // parameter name "docRev" above.
                throw new ArgumentException("No valid documentationdocument revision", "docRev");
            }

            return WrapCall<DocumentationdocumentRevision>(
                    organization,
                    (authenticationHandle) =>
                    DocumentationdocumentRevision.ChangeDocumentationDescription(
                            authenticationHandle,
                            revId,
                            docRev.Description));
        }

        /// <summary>
        /// Sets a Documentationdocument Name.
        /// </summary>
        /// <param name="organization">
        /// The organization in which the Documentationdocument resides.
        /// </param>
        /// <param name="docId">
        /// The Id of the Documentationdocument.
        /// </param>
        /// <param name="doc">
        /// The object reference to the Documentationdocument.
        /// </param>
        /// <returns>
        /// An object representing the Documentationdocument containing the changes.
        /// </returns>
        [OperationContract]
        [WebInvoke(Method = "PUT", ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare, UriTemplate = "/v1/{organization}/documentationdocument/id/documentationdocument/{docId}/name")]
        public ResultWithWarning SetDocumentationdocumentName(string organization, string docId, Documentationdocument doc)
        {
            // As with the revision description, an empty body is rejected before WrapCall runs.
            // Only doc.Name is read from it.
            if (doc == null)
            {
                // The second argument names the rejected parameter, and it must stay "doc" to
                // match the method signature.
                throw new ArgumentException("No valid Documentationdocument body", "doc");
            }

            return WrapCall<ResultWithWarning>(
                    organization,
                    (authenticationHandle) =>
                    Documentationdocument.ChangeDocumentationName(
                            authenticationHandle,
                            docId,
                            doc.Name));
        }

        /// <summary>
        /// Sets the Documentation Folder Name.
        /// </summary>
        /// <param name="organization">
        /// The organization in which the Documentation folder resides.
        /// </param>
        /// <param name="folderId">
        /// Id of the Documentation folder.
        /// </param>
        /// <param name="documentationFolder">
        /// The object reference to the Documentation Folder
        /// </param>
        /// <returns>
        /// An object representing the Documentation folder containing the changes.
        /// </returns>
        [OperationContract]
        [WebInvoke(Method = "PUT", ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare, UriTemplate = "/v1/{organization}/documentationfolder/id/documentationfolder/{folderId}/name")]
        public ResultWithWarning SetDocumentationFolderName(string organization, string folderId, DocumentationFolder documentationFolder)
        {
            // The folder is identified by folderId from the route. Only the Name of the body is
            // used.
            return WrapCall<ResultWithWarning>(
                    organization,
                    (authenticationHandle) =>
                    DocumentationFolder.ChangeDocumentationFolderName(
                            authenticationHandle,
                            folderId,
                            documentationFolder.Name));
        }

        /// <summary>
        /// Delete a documentation folder instance by its identifier.
        /// </summary>
        /// <param name="organization">
        /// The organization name, i.e. Repository
        /// </param>
        /// <param name="folderId">
        /// The documentation folder ID.
        /// </param>
        /// <returns>
        /// A view of the deleted documentation folder.
        /// </returns>
        [OperationContract]
        [WebInvoke(Method = "DELETE", ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare, UriTemplate = "/v1/{organization}/documentationfolder/id/documentationfolder/{folderId}")]
        public DocumentationFolder DeleteDocumentationFolder(string organization, string folderId)
        {
            // The folder is deleted through the DocumentationFolder factory, and the deleted
            // folder's view is returned.
            return WrapCall<DocumentationFolder>(
                    organization,
                    (authenticationHandle) =>
                    DocumentationFolder.Factory.Delete(authenticationHandle, folderId));
        }

        /// <summary>
        /// Locks the Documentationdocument if the user has the right permissions. If another user is in the document, the document will not be locked.
        /// </summary>
        /// <param name="organization">
        /// The organization name, i.e. Repository
        /// </param>
        /// <param name="documentationId">
        /// The Documentationdocument ID.
        /// </param>
        /// <returns>
        /// The Documentationdocument.
        /// </returns>
        [OperationContract]
        [WebInvoke(Method = "POST", ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare, UriTemplate = "/v1/{organization}/documentationdocumentrevision/id/documentationdocument/{documentationId}/lock")]
        public DocumentationdocumentRevision LockDocumentationdocument(string organization, string documentationId)
        {
            // Locking is addressed by document id. The result is a revision view, not the document
            // itself.
            return WrapCall<DocumentationdocumentRevision>(
                    organization,
                    (authenticationHandle) =>
                    Documentationdocument.Lock(authenticationHandle, documentationId));
        }

        /// <summary>
        /// Unlocks the Documentationdocument if the user has the right permissions. If another user is in the document, the document will not be unlocked ignoring the right permissions.
        /// </summary>
        /// <param name="organization">
        /// The organization name, i.e. 'repository'.
        /// </param>
        /// <param name="documentationId">
        /// The Documentationdocument ID to unlock.
        /// </param>
        /// <returns>
        /// The Documentationdocument unlocked
        /// </returns>
        [OperationContract]
        [WebInvoke(Method = "DELETE", ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare, UriTemplate = "/v1/{organization}/documentationdocumentrevision/id/documentationdocument/{documentationId}/lock")]
        public DocumentationdocumentRevision UnlockDocumentationdocument(string organization, string documentationId)
        {
            // This uses the same route as the lock operation, but DELETE releases the lock instead
            // of taking it.
            return WrapCall<DocumentationdocumentRevision>(
                    organization,
                    (authenticationHandle) =>
                    Documentationdocument.Unlock(authenticationHandle, documentationId));
        }

        /// <summary>
        /// Get a Documentationfolder based on its Identifier.
        /// </summary>
        /// <param name="organization">
        /// The organization in which the Documentationfolder resides.
        /// </param>
        /// <param name="folderId">
        /// The Documentationfolder ID.
        /// </param>
        /// <returns>
        /// The Documentationfolder.
        /// </returns>
        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare, UriTemplate = "/v1/{organization}/documentationfolder/id/documentationfolder/{folderId}")]
        public DocumentationFolder GetDocumentationFolderInfo(string organization, string folderId)
        {
            // The folder is fetched by its id.
            return WrapCall<DocumentationFolder>(
                    organization,
                    (authenticationHandle) =>
                    DocumentationFolder.DocumentationFolderId(authenticationHandle, folderId));
        }

        /// <summary>
        /// Pastes the clipboard contents into a Documentationfolder.
        /// </summary>
        /// <param name="organization">
        /// The organization name, i.e. Repository
        /// </param>
        /// <param name="folderId">
        /// The folder Id
        /// </param>
        /// <returns>
        /// The result of the paste, with any warnings.
        /// </returns>
        [OperationContract]
        [WebInvoke(Method = "PUT", ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare, UriTemplate = "/v1/{organization}/documentationfolder/id/documentationfolder/{folderId}/clipboard")]
        public ResultWithWarning PasteIntoDocumentationFolder(string organization, string folderId)
        {
            // The route takes no body. What gets pasted is decided by PasteInDocumentationFolder
            // for the authenticated caller, and only the target folder comes from the route.
            return WrapCall<ResultWithWarning>(
                    organization,
                    (authenticationHandle) =>
                    DocumentationFolder.PasteInDocumentationFolder(authenticationHandle, folderId));
        }

        /// <summary>
        /// Get all Documentationdocument Revisions from a specific Documentationdocument.
        /// </summary>
        /// <param name="organization">
        /// The name of the organization.
        /// </param>
        /// <param name="documentationId">
        /// The Documentationdocument ID.
        /// </param>
        /// <param name="includeDeleted">
        /// Include deleted Documentationdocument Revisions (default: false).
        /// </param>
        /// <returns>
        /// A collection of views of Documentationdocument Revisions.
        /// </returns>
        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare, UriTemplate = "/v1/{organization}/documentationdocumentrevisions/id/documentationdocument/{documentationId}?includedeleted={includeDeleted}")]
        public DocumentationdocumentRevisionCollection GetDocumentationdocumentRevisionsFromDocumentationdocument(
            string organization,
            string documentationId,
            bool includeDeleted)
        {
            // The class id tells the shared revision collection lookup that documentationId names
            // a documentation document. The template revisions route uses the same pattern with a
            // different class id.
            return WrapCall<DocumentationdocumentRevisionCollection>(
                organization,
                (authenticationHandle) => DocumentationdocumentRevisionCollection.DocumentationRevisionCollectionId(
                    authenticationHandle,
                    ClassIds.ClassDocumentationDocument,
                    documentationId,
                    includeDeleted));
        }

        /// <summary>
        /// Gets a collection of Documenttemplates in specified project id.
        /// </summary>
        /// <param name="organization">
        /// The name of the organization.
        /// </param>
        /// <param name="projectId">
        /// The ancestor project id to be retrieved.
        /// </param>
        /// <param name="includeDeleted">
        /// Include deleted Documenttemplates (default: false).
        /// </param>
        /// <param name="status">
        /// The status for which the revisionversion will be fetched.
        /// </param>
        /// <param name="onlyNonInteractive">
        /// If true, only returns Documenttemplates that can be used without interaction.
        /// </param>
        /// <returns>
        /// A collection of views of Documenttemplates.
        /// </returns>
        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare, UriTemplate = "/v1/{organization}/documenttemplates/id/project/{projectId}?includedeleted={includeDeleted}&status={status}&onlyNonInteractive={onlyNonInteractive}")]
        public DocumenttemplateCollection GetDocumenttemplatesFromProjectId(
            string organization,
            string projectId,
            bool includeDeleted,
            string status,
            bool onlyNonInteractive)
        {
            // The status and onlyNonInteractive values come straight from the query string. They
            // are passed on unchanged, together with includeDeleted.
            return WrapCall<DocumenttemplateCollection>(
                organization,
                (authenticationHandle) => DocumenttemplateCollection.DocumenttemplateCollectionId(
                    authenticationHandle,
                    projectId,
                    includeDeleted,
                    status,
                    onlyNonInteractive));
        }

        /// <summary>
        /// Gets a collection of Documenttemplates from specified project path.
        /// </summary>
        /// <param name="organization">
        /// The name of the organization.
        /// </param>
        /// <param name="project">
        /// The ancestor branch to be retrieved.
        /// </param>
        /// <param name="includeDeleted">
        /// Include deleted Documenttemplates (default: false).
        /// </param>
        /// <returns>
        /// A collection of views of Documenttemplates.
        /// </returns>
        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare, UriTemplate = "/v1/{organization}/documenttemplates/path/{project}?includedeleted={includeDeleted}")]
        public DocumenttemplateCollection GetDocumenttemplatesFromProjectPath(
            string organization,
            string project,
            bool includeDeleted)
        {
            // The project is addressed by path here, not by id, so it goes to the path-based
            // collection lookup.
            return WrapCall<DocumenttemplateCollection>(
                organization,
                (authenticationHandle) => DocumenttemplateCollection.DocumenttemplateCollectionPath(
                    authenticationHandle,
                    project,
                    includeDeleted));
        }

        /// <summary>
        /// Get a collection of Documenttemplates specified on their Identifier using a MasterTemplateCode
        /// </summary>
        /// <param name="organization">
        /// The name of the organization.
        /// </param>
        /// <param name="objectId">
        /// The object identifier.
        /// </param>
        /// <param name="status">
        /// The status by which the revision should be fetched.
        /// </param>
        /// <param name="includeDeleted">
        /// Include deleted subdirectories and Documenttemplates (default: false).
        /// </param>
        /// <returns>
        /// A collection of views of Documenttemplates.
        /// </returns>
        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare, UriTemplate = "/v1/{organization}/documenttemplates/id/mastertemplatecode/{objectId}?status={status}&includedeleted={includeDeleted}")]
        public DocumenttemplateCollection GetDocumenttemplatesForMastertemplatecode(string organization, string objectId, string status, bool includeDeleted)
        {
            // The five "documenttemplates/id/..." lookups share DocumenttemplateCollectionUsing.
            // They differ only in the ClassIds value, which tells the callee what kind of object
            // objectId refers to. Here it is a master template code.
            return WrapCall<DocumenttemplateCollection>(
                   organization,
                   (authenticationHandle) => DocumenttemplateCollection.DocumenttemplateCollectionUsing(
                       authenticationHandle,
                       ClassIds.ClassMasterTemplateCode,
                       objectId,
                       status,
                       includeDeleted));
        }

        /// <summary>
        /// Get a collection of Documenttemplates specified on their Identifier using a QuickDocument
        /// </summary>
        /// <param name="organization">
        /// The name of the organization.
        /// </param>
        /// <param name="objectId">
        /// The object identifier.
        /// </param>
        /// <param name="status">
        /// The status by which the revision should be fetched.
        /// </param>
        /// <param name="includeDeleted">
        /// Include deleted subdirectories and Documenttemplates (default: false).
        /// </param>
        /// <returns>
        /// A collection of views of Documenttemplates.
        /// </returns>
        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare, UriTemplate = "/v1/{organization}/documenttemplates/id/quickdocument/{objectId}?status={status}&includedeleted={includeDeleted}")]
        public DocumenttemplateCollection GetDocumenttemplatesForQuickdocument(string organization, string objectId, string status, bool includeDeleted)
        {
            // This is the same lookup as the master template code route, with objectId read as a
            // quick document through ClassIds.ClassQuickDocument.
            return WrapCall<DocumenttemplateCollection>(
                   organization,
                   (authenticationHandle) => DocumenttemplateCollection.DocumenttemplateCollectionUsing(
                       authenticationHandle,
                       ClassIds.ClassQuickDocument,
                       objectId,
                       status,
                       includeDeleted));
        }

        /// <summary>
        /// Get a collection of Documenttemplates specified on their Identifier using a ContentWizard
        /// </summary>
        /// <param name="organization">
        /// The name of the organization.
        /// </param>
        /// <param name="objectId">
        /// The object identifier.
        /// </param>
        /// <param name="status">
        /// The status by which the revision should be fetched.
        /// </param>
        /// <param name="includeDeleted">
        /// Include deleted subdirectories and Documenttemplates (default: false).
        /// </param>
        /// <returns>
        /// A collection of views of Documenttemplates.
        /// </returns>
        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare, UriTemplate = "/v1/{organization}/documenttemplates/id/contentwizard/{objectId}?status={status}&includedeleted={includeDeleted}")]
        public DocumenttemplateCollection GetDocumenttemplatesForWizard(string organization, string objectId, string status, bool includeDeleted)
        {
            // This is the same lookup, with objectId read as a content wizard through
            // ClassIds.ClassContentWizard.
            return WrapCall<DocumenttemplateCollection>(
                   organization,
                   (authenticationHandle) => DocumenttemplateCollection.DocumenttemplateCollectionUsing(
                       authenticationHandle,
                       ClassIds.ClassContentWizard,
                       objectId,
                       status,
                       includeDeleted));
        }

        /// <summary>
        /// Get a collection of Documenttemplates specified on their Identifier using a Form
        /// </summary>
        /// <param name="organization">
        /// The name of the organization.
        /// </param>
        /// <param name="objectId">
        /// The object identifier.
        /// </param>
        /// <param name="status">
        /// The status by which the revision should be fetched.
        /// </param>
        /// <param name="includeDeleted">
        /// Include deleted subdirectories and Documenttemplates (default: false).
        /// </param>
        /// <returns>
        /// A collection of views of Documenttemplates.
        /// </returns>
        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare, UriTemplate = "/v1/{organization}/documenttemplates/id/form/{objectId}?status={status}&includedeleted={includeDeleted}")]
        public DocumenttemplateCollection GetDocumenttemplatesForForm(string organization, string objectId, string status, bool includeDeleted)
        {
            // This is the same lookup, with objectId read as a form through ClassIds.ClassForm.
            return WrapCall<DocumenttemplateCollection>(
                   organization,
                   (authenticationHandle) => DocumenttemplateCollection.DocumenttemplateCollectionUsing(
                       authenticationHandle,
                       ClassIds.ClassForm,
                       objectId,
                       status,
                       includeDeleted));
        }

        /// <summary>
        /// Get a collection of Documenttemplates specified on their Identifier using a TextBlock
        /// </summary>
        /// <param name="organization">
        /// The name of the organization.
        /// </param>
        /// <param name="objectId">
        /// The object identifier.
        /// </param>
        /// <param name="status">
        /// The status by which the revision should be fetched.
        /// </param>
        /// <param name="includeDeleted">
        /// Include deleted subdirectories and Documenttemplates (default: false).
        /// </param>
        /// <returns>
        /// A collection of views of Documenttemplates.
        /// </returns>
        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare, UriTemplate = "/v1/{organization}/documenttemplates/id/textblock/{objectId}?status={status}&includedeleted={includeDeleted}")]
        public DocumenttemplateCollection GetDocumenttemplatesForTextblock(string organization, string objectId, string status, bool includeDeleted)
        {
            // This is the same lookup, with objectId read as a text block through
            // ClassIds.ClassTextBlock.
            return WrapCall<DocumenttemplateCollection>(
                   organization,
                   (authenticationHandle) => DocumenttemplateCollection.DocumenttemplateCollectionUsing(
                       authenticationHandle,
                       ClassIds.ClassTextBlock,
                       objectId,
                       status,
                       includeDeleted));
        }

        /// <summary>
        /// Get a Documenttemplate.
        /// </summary>
        /// <param name="organization">
        /// The name of the organization.
        /// </param>
        /// <param name="documenttemplateId">
        /// The object identifier.
        /// </param>
        /// <returns>
        /// The requested Documenttemplate.
        /// </returns>
        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare, UriTemplate = "/v1/{organization}/documenttemplate/id/documenttemplate/{documenttemplateId}")]
        public Documenttemplate GetDocumenttemplateInfo(string organization, string documenttemplateId)
        {
            // The template is fetched by its id.
            return WrapCall<Documenttemplate>(
                organization,
                (authenticationHandle) => Documenttemplate.DocumenttemplateData(authenticationHandle, documenttemplateId));
        }

        /// <summary>
        /// Get all Documenttemplate Revisions from a specific Documenttemplate.
        /// </summary>
        /// <param name="organization">
        /// The name of the organization.
        /// </param>
        /// <param name="documenttemplateId">
        /// The Documenttemplate ID.
        /// </param>
        /// <param name="includeDeleted">
        /// Include deleted Documenttemplate Revisions (default: false).
        /// </param>
        /// <returns>
        /// A collection of views of Documenttemplate Revisions.
        /// </returns>
        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare, UriTemplate = "/v1/{organization}/documenttemplaterevisions/id/documenttemplate/{documenttemplateId}?includedeleted={includeDeleted}")]
        public DocumenttemplateRevisionCollection GetDocumenttemplateRevisionsFromDocumenttemplate(
            string organization,
            string documenttemplateId,
            bool includeDeleted)
        {
            // ClassIds.ClassDocumenttemplate makes documenttemplateId be read as a template id by
            // the shared revision collection lookup.
            return WrapCall<DocumenttemplateRevisionCollection>(
                organization,
                (authenticationHandle) => DocumenttemplateRevisionCollection.DocumenttemplateRevisionCollectionId(
                    authenticationHandle,
                    ClassIds.ClassDocumenttemplate,
                    documenttemplateId,
                    includeDeleted));
        }

        /// <summary>
        /// Sets documenttemplate revision status to accepted.
        /// </summary>
        /// <param name="organization">
        /// The organization in which the documenttemplate resides.
        /// </param>
        /// <param name="documenttemplateId">
        /// The documenttemplate ID.
        /// </param>
        /// <param name="revisionId">
        /// The ID of the revision to change the status as object Ref.
        /// </param>
        /// <returns>
        /// The changed Documenttemplate.
        /// </returns>
        [OperationContract]
        [WebInvoke(Method = "PUT", ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare, UriTemplate = "/v1/{organization}/documenttemplate/id/documenttemplate/{documenttemplateId}/acceptedrevisionproperty")]
        public Documenttemplate ChangeDocumenttemplateRevisionStatusAccepted(string organization, string documenttemplateId, ObjectRefClass revisionId)
        {
            // The status is sent as the fixed literal "accepted". It must match the status word
            // that ChangeDocumenttemplateRevisionStatus expects. The revision is identified by the
            // ObjectRefClass body, not by the route.
            return WrapCall<Documenttemplate>(
                organization,
                (authenticationHandle) => Documenttemplate.ChangeDocumenttemplateRevisionStatus(authenticationHandle, documenttemplateId, revisionId, "accepted"));
        }

        /// <summary>
        /// Sets documenttemplate revision status to published.
        /// </summary>
        /// <param name="organization">
        /// The organization in which the documenttemplate resides.
        /// </param>
        /// <param name="documenttemplateId">
        /// The documenttemplate ID.
        /// </param>
        /// <param name="revisionId">
        /// The ID of the revision to change the status as object Ref.
        /// </param>
        /// <returns>
        /// The changed Documenttemplate.
        /// </returns>
        [OperationContract]
        [WebInvoke(Method = "PUT", ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare, UriTemplate = "/v1/{organization}/documenttemplate/id/documenttemplate/{documenttemplateId}/publishedrevisionproperty")]
        public Documenttemplate ChangeDocumenttemplateRevisionStatusPublished(string organization, string documenttemplateId, ObjectRefClass revisionId)
        {
            // This is the same call as the accepted route, differing only in the literal
            // "published". Keep the two literals in step with the status words that
            // ChangeDocumenttemplateRevisionStatus recognises.
            return WrapCall<Documenttemplate>(
                organization,
                (authenticationHandle) => Documenttemplate.ChangeDocumenttemplateRevisionStatus(authenticationHandle, documenttemplateId, revisionId, "published"));
        }

        /// <summary>
        /// Reject a Documenttemplate revision.
        /// </summary>
        /// <param name="organization">
        /// The organization in which the Documenttemplate resides.
        /// </param>
        /// <param name="revisionId">
        /// The Documenttemplate revision Id to be returned.
        /// </param>
        /// <param name="rejection">
        /// A Rejection instance with a rejection reason specified.
        /// </param>
        /// <returns>
        /// A view of the updated Documenttemplate revision
        /// </returns>
        [OperationContract]
        [WebInvoke(Method = "PUT", ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare, UriTemplate = "/v1/{organization}/documenttemplaterevision/id/documenttemplaterevision/{revisionId}/rejectionproperty")]
        public DocumenttemplateRevision RejectDocumenttemplateRevision(string organization, string revisionId, Rejection rejection)
        {
            // Only rejection.Reason is passed on. The revision to reject is taken from revisionId
            // in the route.
            return WrapCall<DocumenttemplateRevision>(
                    organization,
                    (authenticationHandle) => DocumenttemplateRevision.RejectDocumenttemplateRevision(
                        authenticationHandle,
                        revisionId,
                        rejection.Reason));
        }

        /// <summary>
        /// Locks the documenttemplate if the user has the right permissions. If another user is in the document, the document will not be locked.
        /// </summary>
        /// <param name="organization">
        /// The organization name, i.e. Repository
        /// </param>
        /// <param name="documenttemplateId">
        /// The Documenttemplate ID.
        /// </param>
        /// <returns>
        /// The DocumenttemplateRevision.
        /// </returns>
        [OperationContract]
        [WebInvoke(Method = "POST", ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare, UriTemplate = "/v1/{organization}/documenttemplaterevision/id/documenttemplate/{documenttemplateId}/lock")]
        public DocumenttemplateRevision LockDocumenttemplate(string organization, string documenttemplateId)
        {
            // Locking is addressed by template id, and the locked revision is returned.
            return WrapCall<DocumenttemplateRevision>(
                organization,
                (authenticationHandle) => Documenttemplate.LockDocumenttemplate(authenticationHandle, documenttemplateId));
        }

        /// <summary>
        /// Unlock a Documenttemplate instance by its ID.
        /// </summary>
        /// <param name="organization">
        /// The organization name, i.e. Repository
        /// </param>
        /// <param name="documenttemplateId">
        /// The Documenttemplate ID.
        /// </param>
        /// <returns>
        /// A view of the DocumenttemplateRevision.
        /// </returns>
        [OperationContract]
        [WebInvoke(Method = "DELETE", ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare, UriTemplate = "/v1/{organization}/documenttemplaterevision/id/documenttemplate/{documenttemplateId}/lock")]
        public DocumenttemplateRevision UnlockDocumenttemplate(string organization, string documenttemplateId)
        {
            // This uses the same route as the template lock operation, but DELETE releases the
            // lock.
            return WrapCall<DocumenttemplateRevision>(
                    organization,
                    (authenticationHandle) => Documenttemplate.UnlockDocumenttemplate(authenticationHandle, documenttemplateId));
        }

        /// <summary>
        /// Get a view of a specific version of a Documenttemplate.
        /// </summary>
        /// <param name="organization">
        /// The organization name, i.e. Repository
        /// </param>
        /// <param name="documenttemplateId">
        /// The Documenttemplate ID.
        /// </param>
        /// <param name="status">
        /// The Documenttemplate-Revision status. (accepted, workingcopy, published)
        /// </param>
        /// <param name="userIndependent">
        /// Is the view user independent?
        /// </param>
        /// <returns>
        /// A view of the Documenttemplate.
        /// </returns>
        [OperationContract]
        [WebInvoke(Method = "GET", ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare, UriTemplate = "/v1/{organization}/documenttemplaterevision/id/documenttemplate/{documenttemplateId}?status={status}&userindependent={userIndependent}")]
        public DocumenttemplateRevision ViewDocumenttemplate(string organization, string documenttemplateId, string status, bool userIndependent)
        {
            // Both status and userIndependent come from the query string and are forwarded
            // unchanged to ViewDocumenttemplate.
            return WrapCall<DocumenttemplateRevision>(
                   organization,
                   (authenticationHandle) => Documenttemplate.ViewDocumenttemplate(
                       authenticationHandle,
                       documenttemplateId,
                       status,
                       userIndependent));
        }

        /// <summary>
        /// Get a Documenttemplate Revision
        /// </summary>
        /// <param name="organization">
        /// The organization in which the Documenttemplate resides.
        /// </param>
        /// <param name="revisionId">
        /// The Id of the Documenttemplate Revision to be retrieved.
        /// </param>
        /// <returns>
        /// The Documenttemplate Revision.
        /// </returns>
        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare, UriTemplate = "/v1/{organization}/documenttemplaterevision/id/documenttemplaterevision/{revisionId}")]
        public DocumenttemplateRevision GetDocumenttemplateRevision(string organization, string revisionId)
        {
            // The revision is fetched directly by its revision id.
            return WrapCall<DocumenttemplateRevision>(
                    organization,
                    (authenticationHandle) => DocumenttemplateRevision.GetById(authenticationHandle, revisionId));
        }

        /// <summary>
        /// Save documenttemplate Revision details to repository.
        /// </summary>
        /// <param name="organization">
        /// The name of the organization in which the Documenttemplate resides.
        /// </param>
        /// <param name="revisionId">
        /// The revision Id of the Documenttemplate.
        /// </param>
        /// <param name="documenttemplateRevision">
        /// The object representing the Documenttemplate containing the configuration to be saved.
        /// </param>
        /// <returns>
        /// The Documenttemplate Revision.
        /// </returns>
        [OperationContract]
        [WebInvoke(Method = "PUT", ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare, UriTemplate = "/v1/{organization}/documenttemplaterevision/id/documenttemplaterevision/{revisionId}")]
        public DocumenttemplateRevision SaveDocumenttemplateRevisionContent(string organization, string revisionId, DocumenttemplateRevision documenttemplateRevision)
        {
            // This call uses the WrapCall overload that also takes the request body. No other
            // operation here passes its body to WrapCall, and this one sends the whole revision
            // object, not a single field.
            return WrapCall<DocumenttemplateRevision>(
                    organization,
                    documenttemplateRevision,
                    (authenticationHandle) => DocumenttemplateRevision.SaveDocumenttemplateRevisionId(
                        authenticationHandle,
                        revisionId,
                        documenttemplateRevision));
        }

        /// <summary>
        /// Delete a Documenttemplate instance by its ID.
        /// </summary>
        /// <param name="organization">
        /// The organization name, i.e. Repository
        /// </param>
        /// <param name="documenttemplateId">
        /// The Documenttemplate ID.
        /// </param>
        /// <returns>
        /// A view of the Documenttemplate.
        /// </returns>
        [OperationContract]
        [WebInvoke(Method = "DELETE", ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare, UriTemplate = "/v1/{organization}/documenttemplate/id/documenttemplate/{documenttemplateId}")]
        public Documenttemplate DeleteDocumenttemplate(string organization, string documenttemplateId)
        {
            // This deletes the whole template. Deleting a single revision uses the revision route
            // below.
            return WrapCall<Documenttemplate>(
                    organization,
                    (authenticationHandle) =>
                    Documenttemplate.DeleteDocumenttemplate(authenticationHandle, documenttemplateId));
        }

        /// <summary>
        /// Delete a Documenttemplate revision by its ID.
        /// </summary>
        /// <param name="organization">
        /// The organization name, i.e. Repository
        /// </param>
        /// <param name="revisionId">
        /// The Documenttemplate revision ID.
        /// </param>
        /// <returns>
        /// A view of the Documenttemplate revision.
        /// </returns>
        [OperationContract]
        [WebInvoke(Method = "DELETE", ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare, UriTemplate = "/v1/{organization}/documenttemplaterevision/id/documenttemplaterevision/{revisionId}")]
        public DocumenttemplateRevision DeleteDocumenttemplateRevision(string organization, string revisionId)
        {
            // This deletes only the revision named by revisionId.
            return WrapCall<DocumenttemplateRevision>(
                    organization,
                    (authenticationHandle) =>
                    DocumenttemplateRevision.DeleteDocumenttemplateRevision(
                        authenticationHandle,
                        revisionId));
        }

        /// <summary>
        /// Creates a new Documenttemplate in project.
        /// </summary>
        /// <param name="organization">
        /// The organization in which the Documenttemplate should be created.
        /// </param>
        /// <param name="projectId">
        /// The ProjectId in which the Documenttemplate should be created.
        /// </param>
        /// <param name="documenttemplate">
        /// The Documenttemplate instance to be used.
        /// </param>
        /// <returns>
        /// The ResultWithWarning.
        /// </returns>
        [OperationContract]
        [WebInvoke(Method = "POST", ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare, UriTemplate = "/v1/{organization}/documenttemplate/id/project/{projectId}")]
        public ResultWithWarning CreateDocumenttemplateInProject(string organization, string projectId, CreateDocumenttemplate documenttemplate)
        {
            // ClassIds.ClassProject marks projectId as the parent under which the new template is
            // created. The whole CreateDocumenttemplate body is passed through unchanged.
            return WrapCall<ResultWithWarning>(
                    organization,
                    (authenticationHandle) =>
                    Documenttemplate.CreateNewDocumenttemplate(
                            authenticationHandle,
                            ClassIds.ClassProject,
                            projectId,
                            documenttemplate));
        }

        /// <summary>
        /// Creates a new Documenttemplate from quickdocument in project.
        /// </summary>
        /// <param name="organization">
        /// The organization in which the Documenttemplate should be created.
        /// </param>
        /// <param name="quickdocumentId">
        /// The QuickDocumentId from which the Documenttemplate should be created.
        /// </param>
        /// <returns>
        /// The ResultWithWarning.
        /// </returns>
        [OperationContract]
        [WebInvoke(Method = "POST", ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare, UriTemplate = "/v1/{organization}/documenttemplate/id/quickdocument/{quickdocumentId}")]
        public ResultWithWarning CreateDocumenttemplateFromQuickdocument(
            string organization,
            string quickdocumentId)
        {
            // The quick document is the source object for the new template.
            // ClassIds.ClassQuickDocument tells CreateNewDocumenttemplateFromObject how to read
            // quickdocumentId.
            return WrapCall<ResultWithWarning>(
                    organization,
                    (authenticationHandle) =>
                    Documenttemplate.CreateNewDocumenttemplateFromObject(
                            authenticationHandle,
                            ClassIds.ClassQuickDocument,
                            quickdocumentId));
        }

        /// <summary>
        /// Creates a new Documenttemplate from staticdocument in project.
        /// </summary>
        /// <param name="organization">
        /// The organization in which the Documenttemplate should be created.
        /// </param>
        /// <param name="staticdocumentId">
        /// The StaticdocumentId from which the Documenttemplate should be created.
        /// </param>
        /// <returns>
        /// The ResultWithWarning.
        /// </returns>
        [OperationContract]
        [WebInvoke(Method = "POST", ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare, UriTemplate = "/v1/{organization}/documenttemplate/id/staticdocument/{staticdocumentId}")]
        public ResultWithWarning CreateDocumenttemplateFromStaticdocument(
            string organization,
            string staticdocumentId)
        {
            // This is the same creation path as the quick document route, with the source read as
            // a static document through ClassIds.ClassStaticDocument.
            return WrapCall<ResultWithWarning>(
                    organization,
                    (authenticationHandle) =>
                    Documenttemplate.CreateNewDocumenttemplateFromObject(
                            authenticationHandle,
                            ClassIds.ClassStaticDocument,
                            staticdocumentId));
        }

        /// <summary>
        /// Copy a documenttemplate.
        /// </summary>
        /// <param name="organization">
        /// The organization in which the Documenttemplate resides.
        /// </param>
        /// <param name="id">
        /// The documenttemplate to duplicate.
        /// </param>
        /// <returns>
        /// The new duplicate Documenttemplate instance.
        /// </returns>
        [OperationContract]
        [WebInvoke(Method = "POST", ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare, UriTemplate = "/v1/{organization}/documenttemplate/id/documenttemplate/{id}")]
        public Documenttemplate CopyDocumenttemplate(string organization, string id)
        {
            // There are two steps, and their order matters. MakeCopyHere first creates the copy
            // and yields its identifier. DocumenttemplateData then loads that new identifier, not
            // the source id, so the caller gets the duplicate back. Both steps run under the same
            // authentication handle inside one WrapCall.
            return WrapCall<Documenttemplate>(
                organization,
                (authenticationHandle) => Documenttemplate.DocumenttemplateData(authenticationHandle, GenericActions.MakeCopyHere(authenticationHandle, ClassIds.ClassDocumenttemplate, id)));
        }

        /// <summary>
        /// Sets a Documenttemplate Description.
        /// </summary>
        /// <param name="organization">
        /// The organization in which the Documenttemplate resides.
        /// </param>
        /// <param name="id">
        /// The Id of the Documenttemplate.
        /// </param>
        /// <param name="documenttemplate">
        /// The object reference to the Documenttemplate.
        /// </param>
        /// <returns>
        /// An object representing the Documenttemplate containing the changes.
        /// </returns>
        [OperationContract]
        [WebInvoke(Method = "PUT", ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare, UriTemplate = "/v1/{organization}/documenttemplate/id/documenttemplate/{id}/description")]
        public Documenttemplate SetDocumenttemplateDescription(string organization, string id, Documenttemplate documenttemplate)
        {
            // Only the Description of the body is used. The template is identified by id from the
            // route.
            return WrapCall<Documenttemplate>(
                    organization,
                    (authenticationHandle) =>
                    Documenttemplate.ChangeDocumenttemplateDescription(
                            authenticationHandle,
                            id,
                            documenttemplate.Description));
        }

        /// <summary>
        /// Sets a Documenttemplate Revision Description.
        /// </summary>
        /// <param name="organization">
        /// The organization in which the Documenttemplate Revision resides.
        /// </param>
        /// <param name="revId">
        /// The Id of the Documenttemplate Revision.
        /// </param>
        /// <param name="documenttemplateRev">
        /// The object reference to the Documenttemplate Revision.
        /// </param>
        /// <returns>
        /// An object representing the Documenttemplate Revision containing the changes.
        /// </returns>
        [OperationContract]
        [WebInvoke(Method = "PUT", ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare, UriTemplate = "/v1/{organization}/documenttemplaterevision/id/documenttemplaterevision/{revId}/description")]
        public DocumenttemplateRevision SetDocumenttemplateRevisionDescription(string organization, string revId, DocumenttemplateRevision documenttemplateRev)
        {
            // Only the Description of the body is used. The revision is identified by revId from
            // the route.
            return WrapCall<DocumenttemplateRevision>(
                    organization,
                    (authenticationHandle) =>
                    DocumenttemplateRevision.ChangeDocumenttemplateDescription(
                            authenticationHandle,
                            revId,
                            documenttemplateRev.Description));
        }

        /// <summary>
        /// Sets a Documenttemplate Name.
        /// </summary>
        /// <param name="organization">
        /// The organization in which the Documenttemplate resides.
        /// </param>
        /// <param name="documenttemplateId">
        /// The Id of the Documenttemplate.
        /// </param>
        /// <param name="documenttemplate">
        /// The object reference to the Documenttemplate.
        /// </param>
        /// <returns>
        /// The result of the rename, with any warnings.
        /// </returns>
        [OperationContract]
        [WebInvoke(Method = "PUT", ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare, UriTemplate = "/v1/{organization}/documenttemplate/id/documenttemplate/{documenttemplateId}/name")]
        public ResultWithWarning SetDocumenttemplateName(string organization, string documenttemplateId, Documenttemplate documenttemplate)
        {
            // Only the Name of the body is used. The rename result comes back as a
            // ResultWithWarning, not as the template.
            return WrapCall<ResultWithWarning>(
                    organization,
                    (authenticationHandle) =>
                    Documenttemplate.ChangeDocumenttemplateName(
                            authenticationHandle,
                            documenttemplateId,
                            documenttemplate.Name));
        }
    }
}
