/*
 * Exposes REST operations on the partial RepositoryService that list the user actions available on
 * many kinds of repository object, browse view folders, views and view revisions, and create
 * views, view folders and copies of views. Every operation has the same shape: WCF binds the
 * organization and ids from the URI template, and the method passes the organization plus an
 * anonymous delegate to WrapCall. That delegate receives an AuthenticationHandle and forwards it,
 * with the bound values, to a static method on a model type such as UserActionCollection,
 * ViewCollection, View or ViewFolder. Among the available-actions endpoints the only thing that
 * changes is the ClassIds value passed next to the id. The id-based listings likewise pass a
 * ClassIds value for the parent, while the path-based listings pass names instead. All responses
 * are XML with bare body style, so the returned object is the whole response body.
 */
using System;
using System.ServiceModel;
using System.Web;
using System.Web.Configuration;

namespace Dorvivio.ALMELIX.Repository
{
    public partial class RepositoryService
    {

        /****************************************************************************

        AVAILABLE ACTIONS

        ****************************************************************************/

        // DOCUMENTONODO

        [OperationContract]
        [System.ServiceModel.Web.WebGet(ResponseFormat = System.ServiceModel.Web.WebMessageFormat.Xml, BodyStyle = System.ServiceModel.Web.WebMessageBodyStyle.Bare,
            UriTemplate = "/v1/{organization}/available-actions/id/includedocument/{id}")]
        public UserActionCollection AvailableActionsIncludedocument(string organization, string id)
        {
            // The result is whatever the delegate returns through WrapCall. The delegate's only
            // input is the AuthenticationHandle, so the handle comes from WrapCall and not from
            // the request, while organization goes to WrapCall and never reaches the delegate.
            return WrapCall<UserActionCollection>(organization, delegate (AuthenticationHandle authenticationHandle) 
            {
                // For GET /v1/org1/available-actions/id/includedocument/D7, organization is "org1"
                // and id is "D7". The string reaches AvailableActions unparsed, together with
                // ClassIds.Document.
                return UserActionCollection.AvailableActions(authenticationHandle, ClassIds.Document, id);
            });
        }

        /// <summary>
        /// Same flow as the include document endpoint, but the revision route sends
        /// ClassIds.DocumentRevision, so the id must identify a revision for that class value to
        /// match.
        /// </summary>
        [OperationContract]
        [System.ServiceModel.Web.WebGet(ResponseFormat = System.ServiceModel.Web.WebMessageFormat.Xml, BodyStyle = System.ServiceModel.Web.WebMessageBodyStyle.Bare,
            UriTemplate = "/v1/{organization}/available-actions/id/includedocumentrevision/{id}")]
        public UserActionCollection AvailableActionsIncludedocumentRevision(string organization, string id)
        {
            return WrapCall<UserActionCollection>(organization, delegate (AuthenticationHandle authenticationHandle)
            {
                // Only the class id differs from the document variant above; the handle and id are
                // passed through the same way.
                return UserActionCollection.AvailableActions(authenticationHandle, ClassIds.DocumentRevision, id);
            });
        }

        /// <summary>
        /// The include folder route is the only one in the include group that does not send a
        /// document class value; it sends ClassIds.IncludeFolder.
        /// </summary>
        [OperationContract]
        [System.ServiceModel.Web.WebGet(ResponseFormat = System.ServiceModel.Web.WebMessageFormat.Xml, BodyStyle = System.ServiceModel.Web.WebMessageBodyStyle.Bare, 
            UriTemplate = "/v1/{organization}/available-actions/id/includefolder/{id}")]
        public UserActionCollection AvailableActionsIncludefolder(string organization, string id)
        {
            return WrapCall<UserActionCollection>(organization, delegate (AuthenticationHandle authenticationHandle) 
            {
                // The id segment is a single URI segment, so a folder id containing a slash would
                // not match this template.
                return UserActionCollection.AvailableActions(authenticationHandle, ClassIds.IncludeFolder, id);
            });
        }

        // DOCUMENTATIONDOCUMENT

        [OperationContract]
        [System.ServiceModel.Web.WebGet(ResponseFormat = System.ServiceModel.Web.WebMessageFormat.Xml, BodyStyle = System.ServiceModel.Web.WebMessageBodyStyle.Bare,
            UriTemplate = "/v1/{organization}/available-actions/id/documentationdocument/{id}")]
        public UserActionCollection AvailableActionsDocumentationdocument(string organization, string id)
        {
            // The documentationdocument route sends ClassIds.Document, the same value the
            // includedocument route sends. For the same id both URIs therefore produce an
            // identical AvailableActions call.
            return WrapCall<UserActionCollection>(organization, delegate (AuthenticationHandle authenticationHandle) 
            {
                return UserActionCollection.AvailableActions(authenticationHandle, ClassIds.Document, id);
            });
        }

        /// <summary>
        /// Like the document route in this group, this revision route reuses
        /// ClassIds.DocumentRevision, matching the include revision endpoint call for call.
        /// </summary>
        [OperationContract]
        [System.ServiceModel.Web.WebGet(ResponseFormat = System.ServiceModel.Web.WebMessageFormat.Xml, BodyStyle = System.ServiceModel.Web.WebMessageBodyStyle.Bare,
            UriTemplate = "/v1/{organization}/available-actions/id/documentationdocumentrevision/{id}")]
        public UserActionCollection AvailableActionsDocumentationdocumentRevision(string organization, string id)
        {
            return WrapCall<UserActionCollection>(organization, delegate (AuthenticationHandle authenticationHandle) 
            {
                // Because the class id is shared, changing it here changes only this route and not
                // the include revision route, which has its own literal.
                return UserActionCollection.AvailableActions(authenticationHandle, ClassIds.DocumentRevision, id);
            });
        }

        /// <summary>
        /// Unlike the document pair, the folder routes do not share a class value: this one sends
        /// ClassIds.DocumentationFolder, while includefolder sends ClassIds.IncludeFolder.
        /// </summary>
        [OperationContract]
        [System.ServiceModel.Web.WebGet(ResponseFormat = System.ServiceModel.Web.WebMessageFormat.Xml, BodyStyle = System.ServiceModel.Web.WebMessageBodyStyle.Bare,
            UriTemplate = "/v1/{organization}/available-actions/id/documentationfolder/{id}")]
        public UserActionCollection AvailableActionsDocumentationFolder(string organization, string id)
        {
            return WrapCall<UserActionCollection>(organization, delegate (AuthenticationHandle authenticationHandle) 
            {
                // The id is forwarded with ClassIds.DocumentationFolder and the handle supplied by
                // WrapCall.
                return UserActionCollection.AvailableActions(authenticationHandle, ClassIds.DocumentationFolder, id);
            });
        }

        /// <summary>
        /// The letter book endpoint follows the same pattern and is selected only by the letterbook
        /// path segment.
        /// </summary>
        [OperationContract]
        [System.ServiceModel.Web.WebGet(ResponseFormat = System.ServiceModel.Web.WebMessageFormat.Xml, BodyStyle = System.ServiceModel.Web.WebMessageBodyStyle.Bare,
            UriTemplate = "/v1/{organization}/available-actions/id/letterbook/{id}")]
        public UserActionCollection AvailableActionsLetterbook(string organization, string id)
        {
            return WrapCall<UserActionCollection>(organization, delegate (AuthenticationHandle authenticationHandle)
            {
                // GET /v1/org1/available-actions/id/letterbook/L3 ends up as
                // AvailableActions(handle, ClassIds.LetterBook, "L3").
                return UserActionCollection.AvailableActions(authenticationHandle, ClassIds.LetterBook, id);
            });
        }
        
        /// <summary>
        /// The method name uses the singular AvailableAction, but the route and body follow the
        /// same pattern as the other revision endpoints.
        /// </summary>
        [OperationContract]
        [System.ServiceModel.Web.WebGet(ResponseFormat = System.ServiceModel.Web.WebMessageFormat.Xml, BodyStyle = System.ServiceModel.Web.WebMessageBodyStyle.Bare,
            UriTemplate = "/v1/{organization}/available-actions/id/letterbookrevision/{id}")]
        public UserActionCollection AvailableActionLetterbookRevision (string organization, string id)
        {
            return WrapCall<UserActionCollection>(organization, delegate (AuthenticationHandle authenticationHandle)
            {
                // The revision variant sends ClassIds.LetterBookRevision. Object and revision ids
                // go to different class values, so an object id sent to this route is not treated
                // as the object.
                return UserActionCollection.AvailableActions(authenticationHandle, ClassIds.LetterBookRevision, id);
            });
        }

        /// <summary>
        /// The envelope endpoint is bound to the envelope path segment and sends ClassIds.Envelope.
        /// </summary>
        [OperationContract]
        [System.ServiceModel.Web.WebGet(ResponseFormat = System.ServiceModel.Web.WebMessageFormat.Xml, BodyStyle = System.ServiceModel.Web.WebMessageBodyStyle.Bare,
            UriTemplate = "/v1/{organization}/available-actions/id/envelope/{id}")]
        public UserActionCollection AvailableActionsEnvelope(string organization, string id)
        {
            return WrapCall<UserActionCollection>(organization, delegate (AuthenticationHandle authenticationHandle)
            {
                // The id is passed as received; any check that it names an envelope is left to
                // AvailableActions.
                return UserActionCollection.AvailableActions(authenticationHandle, ClassIds.Envelope, id);
            });
        }

        /// <summary>
        /// The envelope revision route pairs with the envelope route the same way the other
        /// object/revision pairs do.
        /// </summary>
        [OperationContract]
        [System.ServiceModel.Web.WebGet(ResponseFormat = System.ServiceModel.Web.WebMessageFormat.Xml, BodyStyle = System.ServiceModel.Web.WebMessageBodyStyle.Bare,
            UriTemplate = "/v1/{organization}/available-actions/id/enveloperevision/{id}")]
        public UserActionCollection AvailableActionsEnvelopeRevision(string organization, string id)
        {
            return WrapCall<UserActionCollection>(organization, delegate (AuthenticationHandle authenticationHandle)
            {
                // This call sends ClassIds.EnvelopeRevision.
                return UserActionCollection.AvailableActions(authenticationHandle, ClassIds.EnvelopeRevision, id);
            });
        }

        /// <summary>
        /// The document type route uses the lowercase segment documenttype. UriTemplate matching of
        /// literal segments is case-insensitive in WCF, so DocumentType in a request URI also
        /// matches.
        /// </summary>
        [OperationContract]
        [System.ServiceModel.Web.WebGet(ResponseFormat = System.ServiceModel.Web.WebMessageFormat.Xml, BodyStyle = System.ServiceModel.Web.WebMessageBodyStyle.Bare,
            UriTemplate = "/v1/{organization}/available-actions/id/documenttype/{id}")]
        public UserActionCollection AvailableActionsDocumenttype(string organization, string id)
        {
            return WrapCall<UserActionCollection>(organization, delegate (AuthenticationHandle authenticationHandle)
            {
                // This call sends ClassIds.DocumentType.
                return UserActionCollection.AvailableActions(authenticationHandle, ClassIds.DocumentType, id);
            });
        }

        /// <summary>
        /// The revision counterpart of the document type endpoint.
        /// </summary>
        [OperationContract]
        [System.ServiceModel.Web.WebGet(ResponseFormat = System.ServiceModel.Web.WebMessageFormat.Xml, BodyStyle = System.ServiceModel.Web.WebMessageBodyStyle.Bare,
            UriTemplate = "/v1/{organization}/available-actions/id/documenttyperevision/{id}")]
        public UserActionCollection AvailableActionsDocumenttypeRevision(string organization, string id)
        {
            return WrapCall<UserActionCollection>(organization, delegate (AuthenticationHandle authenticationHandle)
            {
                // This call sends ClassIds.DocumentTypeRevision.
                return UserActionCollection.AvailableActions(authenticationHandle, ClassIds.DocumentTypeRevision, id);
            });
        }

        /// <summary>
        /// The URI segment is spelled corporatebrand, while the class constant is spelled
        /// CoorporateBrand. Anyone searching for one spelling will not find the other.
        /// </summary>
        [OperationContract]
        [System.ServiceModel.Web.WebGet(ResponseFormat = System.ServiceModel.Web.WebMessageFormat.Xml, BodyStyle = System.ServiceModel.Web.WebMessageBodyStyle.Bare,
            UriTemplate = "/v1/{organization}/available-actions/id/corporatebrand/{id}")]
        public UserActionCollection AvailableActionsCorporatebrand(string organization, string id)
        {
            return WrapCall<UserActionCollection>(organization, delegate (AuthenticationHandle authenticationHandle)
            {
                // The CoorporateBrand class value is passed with the id from the corporatebrand
                // segment.
                return UserActionCollection.AvailableActions(authenticationHandle, ClassIds.CoorporateBrand, id);
            });
        }

        /// <summary>
        /// The revision counterpart of the corporate brand route, with the same spelling split
        /// between URI and constant.
        /// </summary>
        [OperationContract]
        [System.ServiceModel.Web.WebGet(ResponseFormat = System.ServiceModel.Web.WebMessageFormat.Xml, BodyStyle = System.ServiceModel.Web.WebMessageBodyStyle.Bare,
            UriTemplate = "/v1/{organization}/available-actions/id/corporatebrandrevision/{id}")]
        public UserActionCollection AvailableActionsCorporatebrandRevision(string organization, string id)
        {
            return WrapCall<UserActionCollection>(organization, delegate (AuthenticationHandle authenticationHandle)
            {
                // This call sends ClassIds.CoorporateBrandRevision.
                return UserActionCollection.AvailableActions(authenticationHandle, ClassIds.CoorporateBrandRevision, id);
            });
        }

        /// <summary>
        /// The output channel endpoint sends ClassIds.OutputChannel.
        /// </summary>
        [OperationContract]
        [System.ServiceModel.Web.WebGet(ResponseFormat = System.ServiceModel.Web.WebMessageFormat.Xml, BodyStyle = System.ServiceModel.Web.WebMessageBodyStyle.Bare,
            UriTemplate = "/v1/{organization}/available-actions/id/outputchannel/{id}")]
        public UserActionCollection AvailableActionsOutputchannel(string organization, string id)
        {
            return WrapCall<UserActionCollection>(organization, delegate (AuthenticationHandle authenticationHandle)
            {
                // The handle and id reach AvailableActions exactly as in every other endpoint in
                // this group.
                return UserActionCollection.AvailableActions(authenticationHandle, ClassIds.OutputChannel, id);
            });
        }

        /// <summary>
        /// The revision counterpart of the output channel route.
        /// </summary>
        [OperationContract]
        [System.ServiceModel.Web.WebGet(ResponseFormat = System.ServiceModel.Web.WebMessageFormat.Xml, BodyStyle = System.ServiceModel.Web.WebMessageBodyStyle.Bare,
            UriTemplate = "/v1/{organization}/available-actions/id/outputchannelrevision/{id}")]
        public UserActionCollection AvailableActionsOutputchannelRevision(string organization, string id)
        {
            return WrapCall<UserActionCollection>(organization, delegate (AuthenticationHandle authenticationHandle)
            {
                // This call sends ClassIds.OutputChannelRevision.
                return UserActionCollection.AvailableActions(authenticationHandle, ClassIds.OutputChannelRevision, id);
            });
        }

        /// <summary>
        /// The culture endpoint binds {id} from the segment after culture/.
        /// </summary>
        [OperationContract]
        [System.ServiceModel.Web.WebGet(ResponseFormat = System.ServiceModel.Web.WebMessageFormat.Xml, BodyStyle = System.ServiceModel.Web.WebMessageBodyStyle.Bare,
            UriTemplate = "/v1/{organization}/available-actions/id/culture/{id}")]
        public UserActionCollection AvailableActionsCulture(string organization, string id)
        {
            return WrapCall<UserActionCollection>(organization, delegate (AuthenticationHandle authenticationHandle)
            {
                // This call sends ClassIds.Culture.
                return UserActionCollection.AvailableActions(authenticationHandle, ClassIds.Culture, id);
            });
        }

        /// <summary>
        /// The revision counterpart of the culture route.
        /// </summary>
        [OperationContract]
        [System.ServiceModel.Web.WebGet(ResponseFormat = System.ServiceModel.Web.WebMessageFormat.Xml, BodyStyle = System.ServiceModel.Web.WebMessageBodyStyle.Bare,
            UriTemplate = "/v1/{organization}/available-actions/id/culturerevision/{id}")]
        public UserActionCollection AvailableActionsCultureRevision(string organization, string id)
        {
            return WrapCall<UserActionCollection>(organization, delegate (AuthenticationHandle authenticationHandle)
            {
                // This call sends ClassIds.CultureRevision.
                return UserActionCollection.AvailableActions(authenticationHandle, ClassIds.CultureRevision, id);
            });
        }

        // METADATA

        [OperationContract]
        [System.ServiceModel.Web.WebGet(ResponseFormat = System.ServiceModel.Web.WebMessageFormat.Xml, BodyStyle = System.ServiceModel.Web.WebMessageBodyStyle.Bare,
            UriTemplate = "/v1/{organization}/available-actions/id/metadata/{id}")]
        public UserActionCollection AvailableActionsMetadata(string organization, string id)
        {
            // The metadata route's URI segment says metadata, but the class value is
            // MetadataModel.
            return WrapCall<UserActionCollection>(organization, delegate (AuthenticationHandle authenticationHandle)
            {
                // GET /v1/org1/available-actions/id/metadata/M1 becomes AvailableActions(handle,
                // ClassIds.MetadataModel, "M1").
                return UserActionCollection.AvailableActions(authenticationHandle, ClassIds.MetadataModel, id);
            });
        }

        /// <summary>
        /// The revision counterpart of the metadata route.
        /// </summary>
        [OperationContract]
        [System.ServiceModel.Web.WebGet(ResponseFormat = System.ServiceModel.Web.WebMessageFormat.Xml, BodyStyle = System.ServiceModel.Web.WebMessageBodyStyle.Bare,
            UriTemplate = "/v1/{organization}/available-actions/id/metadatarevision/{id}")]
        public UserActionCollection AvailableActionsMetadataRevision(string organization, string id)
        {
            return WrapCall<UserActionCollection>(organization, delegate (AuthenticationHandle authenticationHandle)
            {
                // This call sends ClassIds.MetadataModelRevision.
                return UserActionCollection.AvailableActions(authenticationHandle, ClassIds.MetadataModelRevision, id);
            });
        }

        // QUICKDOCUMENT

        [OperationContract]
        [System.ServiceModel.Web.WebGet(ResponseFormat = System.ServiceModel.Web.WebMessageFormat.Xml, BodyStyle = System.ServiceModel.Web.WebMessageBodyStyle.Bare,
            UriTemplate = "/v1/{organization}/available-actions/id/quickdocument/{id}")]
        public UserActionCollection AvailableActionsQuickdocument(string organization, string id)
        {
            // The quick document object endpoint sends ClassIds.QuickDocument.
            return WrapCall<UserActionCollection>(organization, delegate (AuthenticationHandle authenticationHandle)
            {
                return UserActionCollection.AvailableActions(authenticationHandle, ClassIds.QuickDocument, id);
            });
        }

        /// <summary>
        /// The quick document revision endpoint uses the same delegate shape.
        /// </summary>
        [OperationContract]
        [System.ServiceModel.Web.WebGet(ResponseFormat = System.ServiceModel.Web.WebMessageFormat.Xml, BodyStyle = System.ServiceModel.Web.WebMessageBodyStyle.Bare,
            UriTemplate = "/v1/{organization}/available-actions/id/quickdocumentrevision/{id}")]
        public UserActionCollection AvailableActionsQuickdocumentRevision(string organization, string id)
        {
            return WrapCall<UserActionCollection>(organization, delegate (AuthenticationHandle authenticationHandle)
            {
                // This call sends ClassIds.QuickDocumentRevision.
                return UserActionCollection.AvailableActions(authenticationHandle, ClassIds.QuickDocumentRevision, id);
            });
        }

        // STATICDOCUMENT

        [OperationContract]
        [System.ServiceModel.Web.WebGet(ResponseFormat = System.ServiceModel.Web.WebMessageFormat.Xml, BodyStyle = System.ServiceModel.Web.WebMessageBodyStyle.Bare,
            UriTemplate = "/v1/{organization}/available-actions/id/staticdocument/{id}")]
        public UserActionCollection AvailableActionsStaticdocument(string organization, string id)
        {
            // The static document endpoint uses the same pattern.
            return WrapCall<UserActionCollection>(organization, delegate (AuthenticationHandle authenticationHandle)
            {
                // This call sends ClassIds.StaticDocument.
                return UserActionCollection.AvailableActions(authenticationHandle, ClassIds.StaticDocument, id);
            });
        }

        /// <summary>
        /// The revision counterpart of the static document route.
        /// </summary>
        [OperationContract]
        [System.ServiceModel.Web.WebGet(ResponseFormat = System.ServiceModel.Web.WebMessageFormat.Xml, BodyStyle = System.ServiceModel.Web.WebMessageBodyStyle.Bare,
            UriTemplate = "/v1/{organization}/available-actions/id/staticdocumentrevision/{id}")]
        public UserActionCollection AvailableActionsStaticdocumentRevision(string organization, string id)
        {
            return WrapCall<UserActionCollection>(organization, delegate (AuthenticationHandle authenticationHandle)
            {
                // This call sends ClassIds.StaticDocumentRevision.
                return UserActionCollection.AvailableActions(authenticationHandle, ClassIds.StaticDocumentRevision, id);
            });
        }

        // LIBRARY

        [OperationContract]
        [System.ServiceModel.Web.WebGet(ResponseFormat = System.ServiceModel.Web.WebMessageFormat.Xml, BodyStyle = System.ServiceModel.Web.WebMessageBodyStyle.Bare,
            UriTemplate = "/v1/{organization}/available-actions/id/library/{id}")]
        public UserActionCollection AvailableActionsLibrary(string organization, string id)
        {
            // The library endpoint sends ClassIds.Library.
            return WrapCall<UserActionCollection>(organization, delegate (AuthenticationHandle authenticationHandle)
            {
                return UserActionCollection.AvailableActions(authenticationHandle, ClassIds.Library, id);
            });
        }

        /// <summary>
        /// The revision counterpart of the library route.
        /// </summary>
        [OperationContract]
        [System.ServiceModel.Web.WebGet(ResponseFormat = System.ServiceModel.Web.WebMessageFormat.Xml, BodyStyle = System.ServiceModel.Web.WebMessageBodyStyle.Bare,
            UriTemplate = "/v1/{organization}/available-actions/id/libraryrevision/{id}")]
        public UserActionCollection AvailableActionsLibraryRevision(string organization, string id)
        {
            return WrapCall<UserActionCollection>(organization, delegate (AuthenticationHandle authenticationHandle)
            {
                // This call sends ClassIds.LibraryRevision.
                return UserActionCollection.AvailableActions(authenticationHandle, ClassIds.LibraryRevision, id);
            });
        }

        // RESOURCE

        [OperationContract]
        [System.ServiceModel.Web.WebGet(ResponseFormat = System.ServiceModel.Web.WebMessageFormat.Xml, BodyStyle = System.ServiceModel.Web.WebMessageBodyStyle.Bare,
            UriTemplate = "/v1/{organization}/available-actions/id/resource/{id}")]
        public UserActionCollection AvailableActionsResource(string organization, string id)
        {
            // The resource endpoint sends ClassIds.Resource.
            return WrapCall<UserActionCollection>(organization, delegate (AuthenticationHandle authenticationHandle)
            {
                return UserActionCollection.AvailableActions(authenticationHandle, ClassIds.Resource, id);
            });
        }

        /// <summary>
        /// The revision counterpart of the resource route.
        /// </summary>
        [OperationContract]
        [System.ServiceModel.Web.WebGet(ResponseFormat = System.ServiceModel.Web.WebMessageFormat.Xml, BodyStyle = System.ServiceModel.Web.WebMessageBodyStyle.Bare,
            UriTemplate = "/v1/{organization}/available-actions/id/resourcerevision/{id}")]
        public UserActionCollection AvailableActionsResourceRevision(string organization, string id)
        {
            return WrapCall<UserActionCollection>(organization, delegate (AuthenticationHandle authenticationHandle)
            {
                // This call sends ClassIds.ResourceRevision.
                return UserActionCollection.AvailableActions(authenticationHandle, ClassIds.ResourceRevision, id);
            });
        }

        // CHANGESET

        [OperationContract]
        [System.ServiceModel.Web.WebGet(ResponseFormat = System.ServiceModel.Web.WebMessageFormat.Xml, BodyStyle = System.ServiceModel.Web.WebMessageBodyStyle.Bare,
            UriTemplate = "/v1/{organization}/available-actions/id/changeset/{id}")]
        public UserActionCollection AvailableActionsChangeset(string organization, string id)
        {
            // The changeset route has a single endpoint, with no revision counterpart among these
            // operations.
            return WrapCall<UserActionCollection>(organization, delegate (AuthenticationHandle authenticationHandle)
            {
                // This call sends ClassIds.Changeset.
                return UserActionCollection.AvailableActions(authenticationHandle, ClassIds.Changeset, id);
            });
        }

        // VIRTUALFOLDER

        [OperationContract]
        [System.ServiceModel.Web.WebGet(ResponseFormat = System.ServiceModel.Web.WebMessageFormat.Xml, BodyStyle = System.ServiceModel.Web.WebMessageBodyStyle.Bare,
            UriTemplate = "/v1/{organization}/available-actions/id/virtualfolder/{id}")]
        public UserActionCollection AvailableActionsVirtualFolder(string organization, string id)
        {
            // The virtual folder route also has a single endpoint.
            return WrapCall<UserActionCollection>(organization, delegate (AuthenticationHandle authenticationHandle)
            {
                // This call sends ClassIds.VirtualFolder.
                return UserActionCollection.AvailableActions(authenticationHandle, ClassIds.VirtualFolder, id);
            });
        }

        /****************************************************************************

        VIEWFOLDERS

        ****************************************************************************/

        [OperationContract]
        [System.ServiceModel.Web.WebGet(ResponseFormat = System.ServiceModel.Web.WebMessageFormat.Xml, BodyStyle = System.ServiceModel.Web.WebMessageBodyStyle.Bare,
            UriTemplate = "/v1/{organization}/viewfolders/id/project/{projectId}?includedeleted={includeDeleted}")]
        public ViewFolderCollection GetViewFoldersFromProject(string organization, string projectId, bool includeDeleted)
        {
            // WCF converts the includedeleted query value to bool before this method runs, and the
            // flag is passed on unchanged. For
            // /v1/org1/viewfolders/id/project/P1?includedeleted=true, the parent is
            // ClassIds.ProjectId with "P1" and the flag is true.
            return WrapCall<ViewFolderCollection>(organization, delegate (AuthenticationHandle authenticationHandle)
            {
                // ViewFolderCollectionId receives the parent's class value and id separately. The
                // same method serves both the project route and the folder route below.
                return ViewFolderCollection.ViewFolderCollectionId(authenticationHandle, ClassIds.ProjectId, projectId, includeDeleted);
            });
        }

        /// <summary>
        /// Lists the folders under a view folder instead of under a project, by changing only the
        /// class value.
        /// </summary>
        [OperationContract]
        [System.ServiceModel.Web.WebGet(ResponseFormat = System.ServiceModel.Web.WebMessageFormat.Xml, BodyStyle = System.ServiceModel.Web.WebMessageBodyStyle.Bare,
            UriTemplate = "/v1/{organization}/viewfolders/id/viewfolder/{folderId}?includedeleted={includeDeleted}")]
        public ViewFolderCollection GetViewFoldersFromFolder(string organization, string folderId, bool includeDeleted)
        {
            return WrapCall<ViewFolderCollection>(organization, delegate (AuthenticationHandle authenticationHandle)
            {
                // ClassIds.ViewFolder tells ViewFolderCollectionId that folderId names a view
                // folder, not a project.
                return ViewFolderCollection.ViewFolderCollectionId(authenticationHandle, ClassIds.ViewFolder, folderId, includeDeleted);
            });
        }

        /// <summary>
        /// {*viewFolder} is a wildcard that captures every remaining path segment, slashes
        /// included. For /v1/org1/viewfolders/path/Proj/A/B?includedeleted=false, project is "Proj"
        /// and viewFolder is "A/B".
        /// </summary>
        [OperationContract]
        [System.ServiceModel.Web.WebGet(ResponseFormat = System.ServiceModel.Web.WebMessageFormat.Xml, BodyStyle = System.ServiceModel.Web.WebMessageBodyStyle.Bare,
            UriTemplate = "/v1/{organization}/viewfolders/path/{project}/{*viewFolder}?includedeleted={includeDeleted}")]
        public ViewFolderCollection GetViewFoldersFromParent(string organization, string project, string viewFolder, bool includeDeleted)
        {
            return WrapCall<ViewFolderCollection>(organization, delegate (AuthenticationHandle authenticationHandle)
            {
                // The path variant sends no ClassIds value. The project name and folder path go to
                // ViewFolderCollectionPath as separate strings, unsplit.
                return ViewFolderCollection.ViewFolderCollectionPath(authenticationHandle, project, viewFolder, includeDeleted);
            });
        }

        /****************************************************************************

        VIEWS

        ****************************************************************************/

        [OperationContract]
        [System.ServiceModel.Web.WebGet(ResponseFormat = System.ServiceModel.Web.WebMessageFormat.Xml, BodyStyle = System.ServiceModel.Web.WebMessageBodyStyle.Bare,
            UriTemplate = "/v1/{organization}/views/id/project/{projectId}?includedeleted={includeDeleted}")]
        public ViewCollection GetViewsFromProject(string organization, string projectId, bool includeDeleted)
        {
            // Mirrors the view folder listing but returns views. The project id and includeDeleted
            // flag are bound from the URI and query string the same way.
            return WrapCall<ViewCollection>(organization, delegate (AuthenticationHandle authenticationHandle)
            {
                // ViewCollectionId takes the same arguments in the same order as
                // ViewFolderCollectionId.
                return ViewCollection.ViewCollectionId(authenticationHandle, ClassIds.ProjectId, projectId, includeDeleted);
            });
        }

        /// <summary>
        /// Lists the views under a view folder. Only the class value differs from the project
        /// variant.
        /// </summary>
        [OperationContract]
        [System.ServiceModel.Web.WebGet(ResponseFormat = System.ServiceModel.Web.WebMessageFormat.Xml, BodyStyle = System.ServiceModel.Web.WebMessageBodyStyle.Bare,
            UriTemplate = "/v1/{organization}/views/id/viewfolder/{folderId}?includedeleted={includeDeleted}")]
        public ViewCollection GetViewsFromFolder(string organization, string folderId, bool includeDeleted)
        {
            return WrapCall<ViewCollection>(organization, delegate (AuthenticationHandle authenticationHandle)
            {
                // This call sends ClassIds.ViewFolder with folderId and includeDeleted.
                return ViewCollection.ViewCollectionId(authenticationHandle, ClassIds.ViewFolder, folderId, includeDeleted);
            });
        }

        /// <summary>
        /// Same wildcard binding as the view folder path route. For
        /// /v1/org1/views/path/Proj/A?includedeleted=true, project is "Proj" and viewFolder is "A".
        /// </summary>
        [OperationContract]
        [System.ServiceModel.Web.WebGet(ResponseFormat = System.ServiceModel.Web.WebMessageFormat.Xml, BodyStyle = System.ServiceModel.Web.WebMessageBodyStyle.Bare,
            UriTemplate = "/v1/{organization}/views/path/{project}/{*viewFolder}?includedeleted={includeDeleted}")]
        public ViewCollection GetViewsFromParent(string organization, string project, string viewFolder, bool includeDeleted)
        {
            return WrapCall<ViewCollection>(organization, delegate (AuthenticationHandle authenticationHandle)
            {
                // ViewCollectionPath receives names instead of ids, so no class value is needed.
                return ViewCollection.ViewCollectionPath(authenticationHandle, project, viewFolder, includeDeleted);
            });
        }

        /****************************************************************************

        VIEW DETAIL

        ****************************************************************************/

        [OperationContract]
        [System.ServiceModel.Web.WebGet(ResponseFormat = System.ServiceModel.Web.WebMessageFormat.Xml, BodyStyle = System.ServiceModel.Web.WebMessageBodyStyle.Bare,
            UriTemplate = "/v1/{organization}/view/id/view/{viewId}")]
        public View GetViewInfo(string organization, string viewId)
        {
            // Returns a single View. This GET shares its URI template with the CopyView POST, and
            // WCF tells the two apart only by HTTP method.
            return WrapCall<View>(organization, delegate (AuthenticationHandle authenticationHandle)
            {
                // ViewData takes only the handle and the view id; no class value is passed.
                return View.ViewData(authenticationHandle, viewId);
            });
        }

        /****************************************************************************

        VIEW REVISIONS

        ****************************************************************************/

        [OperationContract]
        [System.ServiceModel.Web.WebGet(ResponseFormat = System.ServiceModel.Web.WebMessageFormat.Xml, BodyStyle = System.ServiceModel.Web.WebMessageBodyStyle.Bare,
            UriTemplate = "/v1/{organization}/viewrevisions/id/view/{viewId}?includedeleted={includeDeleted}")]
        public ViewRevisionCollection GetViewRevisionsFromView(string organization, string viewId, bool includeDeleted)
        {
            // Lists the revisions of one view. The includeDeleted flag comes from the query string
            // as in the listing routes.
            return WrapCall<ViewRevisionCollection>(organization, delegate (AuthenticationHandle authenticationHandle)
            {
                // ClassIds.View tells ViewRevisionCollectionId that viewId is the parent whose
                // revisions are listed.
                return ViewRevisionCollection.ViewRevisionCollectionId(authenticationHandle, ClassIds.View, viewId, includeDeleted);
            });
        }

        /****************************************************************************

        VIEW REVISION DETAIL

        ****************************************************************************/

        [OperationContract]
        [System.ServiceModel.Web.WebGet(ResponseFormat = System.ServiceModel.Web.WebMessageFormat.Xml, BodyStyle = System.ServiceModel.Web.WebMessageBodyStyle.Bare,
            UriTemplate = "/v1/{organization}/viewrevision/id/viewrevision/{revisionId}")]
        public ViewRevision GetViewRevisionInfo(string organization, string revisionId)
        {
            // Returns the details of one revision by its id, with no class value or flag.
            return WrapCall<ViewRevision>(organization, delegate (AuthenticationHandle authenticationHandle)
            {
                // Only the revision id and handle are forwarded.
                return ViewRevision.ViewRevisionDetailsId(authenticationHandle, revisionId);
            });
        }

        /****************************************************************************

        MANAGE VIEWS

        ****************************************************************************/

        [OperationContract]
        [System.ServiceModel.Web.WebInvoke(Method = "POST",
            ResponseFormat = System.ServiceModel.Web.WebMessageFormat.Xml,
            BodyStyle = System.ServiceModel.Web.WebMessageBodyStyle.Bare,
            UriTemplate = "/v1/{organization}/view/id/project/{projectId}")]
        public ResultWithWarning CreateViewInProject(string organization, string projectId, View view)
        {
            // With bare body style, the POST body is deserialized directly as the View parameter,
            // not wrapped in an element named after it. The whole object, not selected fields, is
            // handed to CreateNewView.
            return WrapCall<ResultWithWarning>(organization, delegate (AuthenticationHandle authenticationHandle)
            {
                // The parent is given as ClassIds.ProjectId plus projectId. The ResultWithWarning
                // from CreateNewView is returned unchanged.
                return View.CreateNewView(authenticationHandle, ClassIds.ProjectId, projectId, view);
            });
        }

        /// <summary>
        /// A POST with no body that duplicates the view named by id. The route matches
        /// GetViewInfo's template, so sending GET instead of POST reads the view without copying
        /// it.
        /// </summary>
        [OperationContract]
        [System.ServiceModel.Web.WebInvoke(Method = "POST",
            ResponseFormat = System.ServiceModel.Web.WebMessageFormat.Xml,
            BodyStyle = System.ServiceModel.Web.WebMessageBodyStyle.Bare,
            UriTemplate = "/v1/{organization}/view/id/view/{id}")]
        public View CopyView(string organization, string id)
        {
            // Both the copy and the read run inside one delegate, with the same
            // AuthenticationHandle.
            return WrapCall<View>(organization, delegate (AuthenticationHandle authenticationHandle)
            {
                // MakeCopyHere runs first, and its return value is used as the view id for
                // ViewData. The response therefore describes the new copy, not the source view. If
                // MakeCopyHere throws, ViewData is never called.
                return View.ViewData(authenticationHandle, GenericActions.MakeCopyHere(authenticationHandle, ClassIds.View, id));
            });
        }

        /// <summary>
        /// Same as CreateViewInProject, except the new view's parent is a view folder.
        /// </summary>
        [OperationContract]
        [System.ServiceModel.Web.WebInvoke(Method = "POST",
            ResponseFormat = System.ServiceModel.Web.WebMessageFormat.Xml,
            BodyStyle = System.ServiceModel.Web.WebMessageBodyStyle.Bare,
            UriTemplate = "/v1/{organization}/view/id/viewfolder/{folderId}")]
        public ResultWithWarning CreateViewInFolder(string organization, string folderId, View view)
        {
            return WrapCall<ResultWithWarning>(organization, delegate (AuthenticationHandle authenticationHandle)
            {
                // This call sends ClassIds.ViewFolder and folderId; the posted view is passed as
                // is.
                return View.CreateNewView(authenticationHandle, ClassIds.ViewFolder, folderId, view);
            });
        }

        /// <summary>
        /// Creates a view folder directly under a project from the posted ViewFolder. Only its Name
        /// is used; any other properties in the body are not forwarded.
        /// </summary>
        [OperationContract]
        [System.ServiceModel.Web.WebInvoke(Method = "POST",
            ResponseFormat = System.ServiceModel.Web.WebMessageFormat.Xml,
            BodyStyle = System.ServiceModel.Web.WebMessageBodyStyle.Bare,
            UriTemplate = "/v1/{organization}/viewfolder/id/project/{projectId}")]
        public ViewFolder CreateViewFolderInProject(string organization, string projectId, ViewFolder newFolder)
        {
            // The null check runs before WrapCall, so this ArgumentException is raised outside
            // whatever WrapCall does around the delegate. It also keeps newFolder.Name from
            // throwing NullReferenceException inside the delegate.
            if (newFolder == null)
            {
                // The second argument names the parameter that failed. Name itself is not checked
                // here, so a body with a null or empty name still reaches NewViewFolderInProject.
                throw new ArgumentException("No valid view folder", "newFolder");
            }
            return WrapCall<ViewFolder>(organization, delegate (AuthenticationHandle authenticationHandle)
            {
                // Only projectId and newFolder.Name are passed. The ViewFolder returned by
                // NewViewFolderInProject, not the posted object, becomes the response.
                return ViewFolder.NewViewFolderInProject(authenticationHandle, projectId, newFolder.Name);
            });
        }

        /// <summary>
        /// Creates a view folder nested under an existing view folder. It follows the same
        /// validation and forwarding steps as the project variant.
        /// </summary>
        [OperationContract]
        [System.ServiceModel.Web.WebInvoke(Method = "POST",
            ResponseFormat = System.ServiceModel.Web.WebMessageFormat.Xml,
            BodyStyle = System.ServiceModel.Web.WebMessageBodyStyle.Bare,
            UriTemplate = "/v1/{organization}/viewfolder/id/viewfolder/{folderId}")]
        public ViewFolder CreateViewFolderInFolder(string organization, string folderId, ViewFolder newFolder)
        {
            // As in the project variant, a missing body is rejected before WrapCall is reached.
            if (newFolder == null)
            {
                throw new ArgumentException("No valid view folder", "newFolder");
            }
            // The delegate captures newFolder from the enclosing method; the null check above
            // guarantees it is non-null when the delegate reads it.
            return WrapCall<ViewFolder>(organization, delegate (AuthenticationHandle authenticationHandle)
            {
                // NewViewFolderInFolder receives the parent folder id and the posted name, and its
                // result becomes the response.
                return ViewFolder.NewViewFolderInFolder(authenticationHandle, folderId, newFolder.Name);
            });
        }

    }
}
