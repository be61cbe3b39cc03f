/*
 * Exposes content-wizard, content-wizard folder, revision and data-backbone operations as WCF REST
 * endpoints that answer in XML. Every endpoint binds its URI template segments, query values and
 * any XML body to parameters, then hands the organization and an anonymous delegate to WrapCall.
 * The delegate receives an AuthenticationHandle and forwards it, with the parameters, to one
 * static member or constructor of a domain type; its return value becomes the response. Pairs of
 * endpoints often share one domain method and differ only by a ClassIds constant or a status
 * literal. None of these methods keeps state of its own, so each request stands alone.
 */
using System;
using System.ServiceModel;
using System.ServiceModel.Web;
using System.ServiceModel.Activation;

namespace Dorvivio.ALMELIX.Repository
{
    public partial class RepositoryService
    {
        /// <summary>
        /// Lists model languages under a GET on the organization root. The organization still goes
        /// through WrapCall, but the delegate ignores the handle it receives. CollectLanguages
        /// takes no arguments, so the result does not depend on the caller or the organization.
        /// </summary>
        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare, UriTemplate = "/v1/{organization}/modellanguages")]
        #region Implementation of RepositoryService
        public ModelLanguageCollection ListModelLanguages(string organization)
        {
            // The anonymous delegate returns a ModelLanguageCollection, so C# infers WrapCall's
            // type argument from it. No explicit generic argument is needed here, unlike the void
            // endpoint below.
            return WrapCall(organization, delegate(AuthenticationHandle authenticationHandle)
                                              {
                                                  return ModelLanguageCollection.CollectLanguages();
                                              });
        }
        #region Documenttypes related functions
        /// <summary>
        /// Serves the master template code types at the mastertemplatecodetypes route. The method
        /// is named ListProjectTypes, but it returns document file formats from
        /// CollectDocumenttypes. Like the model language list, it takes no input beyond the
        /// organization.
        /// </summary>
        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare, UriTemplate = "/v1/{organization}/mastertemplatecodetypes")]

        public ProjectDocumentFileFormatCollection ListProjectTypes(string organization)
        {
            return WrapCall(organization, delegate(AuthenticationHandle authenticationHandle)
                                              {
                                                  // The handle is not passed on, so this list is the
                                                  // same for every authenticated caller of the same
                                                  // organization.
                                                  return ProjectDocumentFileFormatCollection.CollectDocumenttypes();
                                              });
        }
        #endregion
        /// <summary>
        /// PUT endpoint that replaces the instance configuration with the XML body. The method
        /// returns void, so the client gets an empty response unless WrapCall throws.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "PUT", ResponseFormat = WebMessageFormat.Xml, RequestFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare, UriTemplate = "/v1/{organization}/instanceconfig")]
        public void SetInstanceConfiguration(string organization, InstanceConfig instanceConfig)
        {
            // The type argument object is written out because the delegate's only return is the
            // null literal, and C# cannot infer a generic type from null alone.
            WrapCall<object>(organization,
                                          delegate(AuthenticationHandle authenticationHandle)
                                              {
                                                  // The organization is used only by WrapCall.
                                                  // InstanceConfig.Set receives just the deserialized
                                                  // body and no handle or organization.
                                                  InstanceConfig.Set(instanceConfig);
                                                  // The null result is thrown away, because
                                                  // SetInstanceConfiguration has no return value.
                                                  return null;
                                              }
                );
        }
        #region Contentwizardfolder related functions
        /// <summary>
        /// Lists the folders directly under a project identified by id. The includedeleted query
        /// value is bound to a bool, so the URI must carry a value that parses as a boolean.
        /// </summary>
        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare, UriTemplate = "/v1/{organization}/contentwizardfolders/id/project/{projectId}?includedeleted={includeDeleted}")]
        public ContentwizardFolderCollection GetContentwizardFoldersFromProject(string organization, string projectId, bool includeDeleted)
        {
            return WrapCall(organization, delegate(AuthenticationHandle authenticationHandle)
            {
                // ClassIds.Project tells the shared collection factory what kind of id projectId
                // is. The folder-under-folder endpoint calls the same factory with a different
                // constant.
                return ContentwizardFolderCollection.ContentwizardFolderCollectionId(authenticationHandle, ClassIds.Project, projectId, includeDeleted);
            });
        }
        /// <summary>
        /// Same lookup as the project variant, but the parent is a content-wizard folder id.
        /// </summary>
        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare, UriTemplate = "/v1/{organization}/contentwizardfolders/id/contentwizardfolder/{folderId}?includedeleted={includeDeleted}")]
        public ContentwizardFolderCollection GetContentwizardFoldersFromFolder(string organization, string folderId, bool includeDeleted)
        {
            return WrapCall(organization, delegate(AuthenticationHandle authenticationHandle)
            {
                return ContentwizardFolderCollection.ContentwizardFolderCollectionId(authenticationHandle, ClassIds.ContentwizardFolder, folderId, includeDeleted);
            });
        }
        /// <summary>
        /// Looks folders up by a readable path instead of ids. The {*contentwizardFolder} wildcard
        /// takes the rest of the path, slashes included. For example,
        /// /v1/org/contentwizardfolders/path/P1/A/B?includedeleted=true gives project "P1" and
        /// contentwizardFolder "A/B".
        /// </summary>
        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare, UriTemplate = "/v1/{organization}/contentwizardfolders/path/{project}/{*contentwizardFolder}?includedeleted={includeDeleted}")]
        public ContentwizardFolderCollection GetContentwizardFoldersFromParent(string organization, string project, string contentwizardFolder, bool includeDeleted)
        {
            return WrapCall(organization, delegate(AuthenticationHandle authenticationHandle)
            {
                // Project name and folder path are passed through unchanged. Resolving them to
                // objects is left to ContentwizardFolderCollectionPath.
                return ContentwizardFolderCollection.ContentwizardFolderCollectionPath(authenticationHandle, project, contentwizardFolder, includeDeleted);
            });
        }


        #endregion
        #region Contentwizard related functions
        /// <summary>
        /// Lists content wizards under a project by id. This is the only content-wizard listing
        /// whose caller chooses recurse through the query string.
        /// </summary>
        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare, UriTemplate = "/v1/{organization}/contentwizards/id/project/{projectId}?recurse={recurse}&includedeleted={includeDeleted}")]
        public ContentwizardCollection GetContentwizardsFromProject(string organization, string projectId, bool recurse, bool includeDeleted)
        {
            return WrapCall(organization, delegate(AuthenticationHandle authenticationHandle)
            {
                // Argument order for this factory is handle, ClassIds constant, id, recurse,
                // includeDeleted. The folder variant below keeps the same order and fixes recurse
                // to false.
                return ContentwizardCollection.ContentwizardCollectionId(authenticationHandle, ClassIds.Project, projectId, recurse, includeDeleted);
            });
        }
        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare, UriTemplate = "/v1/{organization}/contentwizards/id/contentwizardfolder/{folderId}?includedeleted={includeDeleted}")]
        public ContentwizardCollection GetContentwizardsFromFolder(string organization, string folderId, bool includeDeleted)
        {
            // recurse is false because in parent, folder is listed
            return WrapCall(organization, delegate(AuthenticationHandle authenticationHandle)
            {
                return ContentwizardCollection.ContentwizardCollectionId(authenticationHandle, ClassIds.ContentwizardFolder, folderId, false, includeDeleted);
            });
        }
        /// <summary>
        /// Path-based content-wizard listing. The wildcard segment binds exactly as in the folder
        /// path endpoint. ContentwizardCollectionPath takes no recurse flag.
        /// </summary>
        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare, UriTemplate = "/v1/{organization}/contentwizards/path/{project}/{*contentwizardFolder}?includedeleted={includeDeleted}")]
        public ContentwizardCollection GetContentwizardsFromParent(string organization, string project, string contentwizardFolder, bool includeDeleted)
        {
            return WrapCall(organization, delegate(AuthenticationHandle authenticationHandle)
            {
                return ContentwizardCollection.ContentwizardCollectionPath(authenticationHandle, project, contentwizardFolder, includeDeleted);
            });
        }
        /// <summary>
        /// Returns the metadata of one content wizard by id, without its revisions. The copy
        /// endpoint below reuses the same Contentwizard.ContentwizardData call to describe a fresh
        /// copy.
        /// </summary>
        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare, UriTemplate = "/v1/{organization}/contentwizard/id/contentwizard/{contentwizardId}")]
        public Contentwizard GetContentwizardInfo(string organization, string contentwizardId)
        {
            return WrapCall(organization, delegate(AuthenticationHandle authenticationHandle)
            {
                return Contentwizard.ContentwizardData(authenticationHandle, contentwizardId);
            });
        }
        #endregion
        #region Contentwizardrevision related functions
        /// <summary>
        /// Returns a single folder's details by id, even though it sits in the revision region.
        /// </summary>
        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare, UriTemplate = "/v1/{organization}/contentwizardfolder/id/contentwizardfolder/{contentwizardFolderId}")]
        public ContentwizardFolder GetContentwizardFolderInfo(string organization, string contentwizardFolderId)
        {
            return WrapCall(organization, delegate(AuthenticationHandle authenticationHandle)
            {
                return ContentwizardFolder.ContentwizardFolderId(authenticationHandle, contentwizardFolderId);
            });
        }
        /// <summary>
        /// Lists the revisions of one content wizard. ClassIds.Contentwizard marks contentwizardId
        /// as a content-wizard id for the shared revision collection factory.
        /// </summary>
        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare, UriTemplate = "/v1/{organization}/contentwizardrevisions/id/contentwizard/{contentwizardId}?includedeleted={includeDeleted}")]
        public ContentwizardRevisionCollection GetContentwizardRevisionsFromContentwizard(string organization, string contentwizardId, bool includeDeleted)
        {
            return WrapCall(organization, delegate(AuthenticationHandle authenticationHandle)
            {
                return ContentwizardRevisionCollection.ContentwizardRevisionCollectionId(authenticationHandle, ClassIds.Contentwizard, contentwizardId, includeDeleted);
            });
        }
        /// <summary>
        /// WebInvoke with Method "GET" behaves like WebGet here. It picks a revision of the content
        /// wizard from the status string and the userindependent flag. Both are passed unchanged to
        /// Contentwizard.ViewContentwizard, which returns a ContentwizardRevision rather than a
        /// Contentwizard.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare, UriTemplate = "/v1/{organization}/contentwizardrevision/id/contentwizard/{contentwizardId}?status={status}&userindependent={userIndependent}")]
        public ContentwizardRevision ViewContentwizard(string organization, string contentwizardId, string status, bool userIndependent)
        {
            return WrapCall(organization, delegate(AuthenticationHandle authenticationHandle)
            {
                return Contentwizard.ViewContentwizard(authenticationHandle, contentwizardId, status, userIndependent);
            });
        }
        /// <summary>
        /// Revision metadata only; the revision's body is served by the revisioncontent endpoint
        /// below.
        /// </summary>
        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare, UriTemplate = "/v1/{organization}/contentwizardrevision/id/contentwizardrevision/{revisionId}")]
        public ContentwizardRevision GetContentwizardRevisionInfo(string organization, string revisionId)
        {
            return WrapCall(organization, delegate(AuthenticationHandle authenticationHandle)
            {
                return ContentwizardRevision.ContentwizardRevisionDetailsId(authenticationHandle, revisionId);
            });
        }
        /// <summary>
        /// Reads the stored content of a revision. This route matches the save endpoint below, and
        /// only GET versus PUT tells them apart.
        /// </summary>
        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare, UriTemplate = "/v1/{organization}/contentwizardrevisioncontent/id/contentwizardrevision/{revisionId}")]
        public ContentwizardContent GetContentwizardRevisionContent(string organization, string revisionId)
        {
            return WrapCall(organization, delegate(AuthenticationHandle authenticationHandle)
            {
                return ContentwizardContent.ContentwizardContentId(authenticationHandle, revisionId);
            });
        }
        #endregion
        /// <summary>
        /// Marks a revision as accepted. The XML body is an ObjectRefClass that names the revision,
        /// while the content wizard comes from the URI. Its published twin has the same shape and
        /// differs only in the status literal.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "PUT", ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare, UriTemplate = "/v1/{organization}/contentwizard/id/contentwizard/{contentwizardId}/acceptedrevisionproperty")]
        public Contentwizard ChangeContentwizardRevisionStatusAccepted(string organization, string contentwizardId, ObjectRefClass revisionId)
        {
            return WrapCall(organization, delegate(AuthenticationHandle authenticationHandle)
            {
                // The literal "accepted" is the only thing that separates this call from the
                // published endpoint's call. Renaming it changes what status is requested.
                return Contentwizard.ChangeContentwizardRevisionStatus(authenticationHandle, contentwizardId, revisionId, "accepted");
            });
        }
        [OperationContract]
        [WebInvoke(Method = "PUT", ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare, UriTemplate = "/v1/{organization}/contentwizard/id/contentwizard/{contentwizardId}/publishedrevisionproperty")]
        public Contentwizard ChangeContentwizardRevisionStatusPublished(string organization, string contentwizardId, ObjectRefClass revisionId)
        {
            return WrapCall(organization, delegate(AuthenticationHandle authenticationHandle)
            {
                return Contentwizard.ChangeContentwizardRevisionStatus(authenticationHandle, contentwizardId, revisionId, "published");
            });
        }
        /// <summary>
        /// Lock and unlock share one URI. POST maps to LockContentwizard and DELETE to
        /// UnlockContentwizard, so both the method and the route decide which operation runs. Each
        /// returns a ContentwizardRevision, not the content wizard itself.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare, UriTemplate = "/v1/{organization}/contentwizardrevision/id/contentwizard/{contentwizardId}/lock")]
        public ContentwizardRevision LockContentwizard(string organization, string contentwizardId)
        {
            return WrapCall(organization, delegate(AuthenticationHandle authenticationHandle)
            {
                return Contentwizard.LockContentwizard(authenticationHandle, contentwizardId);
            });
        }
        [OperationContract]
        [WebInvoke(Method = "DELETE", ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare, UriTemplate = "/v1/{organization}/contentwizardrevision/id/contentwizard/{contentwizardId}/lock")]
        public ContentwizardRevision UnlockContentwizard(string organization, string contentwizardId)
        {
            return WrapCall(organization, delegate(AuthenticationHandle authenticationHandle)
            {
                return Contentwizard.UnlockContentwizard(authenticationHandle, contentwizardId);
            });
        }
        /// <summary>
        /// Saves a revision's content from the XML body. Unlike the other endpoints, it calls the
        /// WrapCall overload that also takes the request body, ahead of the delegate.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "PUT", ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare, UriTemplate = "/v1/{organization}/contentwizardrevisioncontent/id/contentwizardrevision/{revisionId}")]
        public ContentwizardContent SaveContentwizardRevisionContent(string organization, string revisionId, ContentwizardContent contentwizardContent)
        {
            return WrapCall(organization, contentwizardContent, delegate(AuthenticationHandle authenticationHandle)
            {
                // The same contentwizardContent object goes both to WrapCall and, through the
                // closure, to SaveContentwizardRevision. The response is whatever that method
                // returns, not the body that was sent.
                return ContentwizardContent.SaveContentwizardRevision(authenticationHandle, revisionId, contentwizardContent);
            });
        }
        /// <summary>
        /// Renames a content wizard. From the body, only contentwizard.Name is read and every other
        /// field is ignored. A missing body would make the Name access throw inside the delegate.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "PUT", ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare, UriTemplate = "/v1/{organization}/contentwizard/id/contentwizard/{contentwizardId}/name")]
        public ResultWithWarning SetContentwizardName(string organization, string contentwizardId, Contentwizard contentwizard)
        {
            return WrapCall(organization, delegate(AuthenticationHandle authenticationHandle)
            {
                return Contentwizard.ChangeContentwizardName(authenticationHandle, contentwizardId, contentwizard.Name);
            });
        }
        /// <summary>
        /// DELETE on the content-wizard URI returns the affected Contentwizard, so the client
        /// receives its resulting state instead of an empty reply.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "DELETE", ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare, UriTemplate = "/v1/{organization}/contentwizard/id/contentwizard/{contentwizardId}")]
        public Contentwizard DeleteContentwizard(string organization, string contentwizardId)
        {
            return WrapCall(organization, delegate(AuthenticationHandle authenticationHandle)
            {
                return Contentwizard.DeleteContentwizard(authenticationHandle, contentwizardId);
            });
        }
        /// <summary>
        /// Deletes a single revision by id, on the same route that GET uses to read it. Lists only
        /// show such revisions when their includedeleted flag is set.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "DELETE", ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare, UriTemplate = "/v1/{organization}/contentwizardrevision/id/contentwizardrevision/{revisionId}")]
        public ContentwizardRevision DeleteContentwizardRevision(string organization, string revisionId)
        {
            return WrapCall(organization, delegate(AuthenticationHandle authenticationHandle)
            {
                return ContentwizardRevision.DeleteContentwizardRevision(authenticationHandle, revisionId);
            });
        }
        /// <summary>
        /// Sets a revision's description. Only contentwizardRev.Description is taken from the body.
        /// The route's revId names the target, even if the body carries an id of its own.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "PUT", ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare, UriTemplate = "/v1/{organization}/contentwizardrevision/id/contentwizardrevision/{revId}/description")]
        public ContentwizardRevision SetContentwizardRevisionDescription(string organization, string revId, ContentwizardRevision contentwizardRev)
        {
            return WrapCall(organization, delegate(AuthenticationHandle authenticationHandle)
            {
                return ContentwizardRevision.ChangeContentwizardDescription(authenticationHandle, revId, contentwizardRev.Description);
            });
        }
        /// <summary>
        /// Creates a content wizard under a project. CreateNewContentwizard takes the ClassIds
        /// constant before the parent id, and the whole posted object is passed, not just its name.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare, UriTemplate = "/v1/{organization}/contentwizard/id/project/{projectId}")]
        public ResultWithWarning CreateContentwizardInProject(string organization, string projectId, Contentwizard contentwizard)
        {
            return WrapCall(organization, delegate(AuthenticationHandle authenticationHandle)
            {
                return Contentwizard.CreateNewContentwizard(authenticationHandle, ClassIds.Project, projectId, contentwizard);
            });
        }
        /// <summary>
        /// Same creation call, but the parent is a folder, chosen by ClassIds.ContentwizardFolder.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare, UriTemplate = "/v1/{organization}/contentwizard/id/contentwizardfolder/{folderId}")]
        public ResultWithWarning CreateContentwizardToFolder(string organization, string folderId, Contentwizard contentwizard)
        {
            return WrapCall(organization, delegate(AuthenticationHandle authenticationHandle)
            {
                return Contentwizard.CreateNewContentwizard(authenticationHandle, ClassIds.ContentwizardFolder, folderId, contentwizard);
            });
        }
        /// <summary>
        /// POST on an existing content wizard's URI makes a copy of it. The call order matters:
        /// MakeCopyHere runs first, and its result is used as the id for ContentwizardData. The
        /// response therefore describes the new copy, not the source.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare, UriTemplate = "/v1/{organization}/contentwizard/id/contentwizard/{id}")]
        public Contentwizard CopyContentwizard(string organization, string id)
        {
            return WrapCall(organization, delegate(AuthenticationHandle authenticationHandle)
            {
                return Contentwizard.ContentwizardData(authenticationHandle, GenericActions.MakeCopyHere(authenticationHandle, ClassIds.Contentwizard, id));
            });
        }
        /// <summary>
        /// Creates a folder under a project using only newFolder.Name. NewContentwizardFolder takes
        /// the parent id before the ClassIds constant, the reverse of CreateNewContentwizard, so
        /// swapping them by habit would pass the wrong types.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare, UriTemplate = "/v1/{organization}/contentwizardfolder/id/project/{projectId}")]
        public ContentwizardFolder CreateContentwizardFolderInProject(string organization, string projectId, ContentwizardFolder newFolder)
        {
            return WrapCall(organization, delegate(AuthenticationHandle authenticationHandle)
            {
                return ContentwizardFolder.NewContentwizardFolder(authenticationHandle, projectId, ClassIds.Project, newFolder.Name);
            });
        }
        /// <summary>
        /// Folder-into-folder variant; the same argument order applies, with
        /// ClassIds.ContentwizardFolder as the parent kind.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare, UriTemplate = "/v1/{organization}/contentwizardfolder/id/contentwizardfolder/{folderId}")]
        public ContentwizardFolder CreateContentwizardFolderIntoFolder(string organization, string folderId, ContentwizardFolder newFolder)
        {
            return WrapCall(organization, delegate(AuthenticationHandle authenticationHandle)
            {
                return ContentwizardFolder.NewContentwizardFolder(authenticationHandle, folderId, ClassIds.ContentwizardFolder, newFolder.Name);
            });
        }
        /// <summary>
        /// Deletes a folder by id and returns the resulting ContentwizardFolder.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "DELETE", ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare, UriTemplate = "/v1/{organization}/contentwizardfolder/id/contentwizardfolder/{folderId}")]
        public ContentwizardFolder DeleteContentwizardFolder(string organization, string folderId)
        {
            return WrapCall(organization, delegate(AuthenticationHandle authenticationHandle)
            {
                return ContentwizardFolder.DeleteContentwizardFolder(authenticationHandle, folderId);
            });
        }
        /// <summary>
        /// Renames a folder from contentwizardFolder.Name and returns a ResultWithWarning, as the
        /// content-wizard rename does.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "PUT", ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare, UriTemplate = "/v1/{organization}/contentwizardfolder/id/contentwizardfolder/{contentwizardFolderId}/name")]
        public ResultWithWarning SetContentwizardFolderName(string organization, string contentwizardFolderId, ContentwizardFolder contentwizardFolder)
        {
            return WrapCall(organization, delegate(AuthenticationHandle authenticationHandle)
            {
                return ContentwizardFolder.ChangeContentwizardFolderName(authenticationHandle, contentwizardFolderId, contentwizardFolder.Name);
            });
        }
        /// <summary>
        /// PUT with no request body. Everything PasteInContentwizardFolder gets is the handle and
        /// the target folder id.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "PUT", ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare, UriTemplate = "/v1/{organization}/contentwizardfolder/id/contentwizardfolder/{contentwizardFolderId}/clipboard")]
        public ResultWithWarning PasteIntoContentwizardFolder(string organization, string contentwizardFolderId)
        {
            return WrapCall(organization, delegate(AuthenticationHandle authenticationHandle)
            {
                return ContentwizardFolder.PasteInContentwizardFolder(authenticationHandle, contentwizardFolderId);
            });
        }
        #region Tip controls
        /// <summary>
        /// POST variant of the accepted-status change. No revision reference is sent;
        /// ChangeContentwizardRevisionStatusTip receives only the content wizard id and the
        /// literal.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare, UriTemplate = "/v1/{organization}/contentwizard/id/contentwizard/{contentwizardId}/acceptedrevisionproperty/tip")]
        public Contentwizard ChangeContentwizardRevisionStatusAcceptedTip(string organization, string contentwizardId)
        {
            return WrapCall(organization, delegate(AuthenticationHandle authenticationHandle)
            {
                return Contentwizard.ChangeContentwizardRevisionStatusTip(authenticationHandle, contentwizardId, "accepted");
            });
        }
        /// <summary>
        /// Published counterpart of the tip endpoint above; only the status literal differs.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare, UriTemplate = "/v1/{organization}/contentwizard/id/contentwizard/{contentwizardId}/publishedrevisionproperty/tip")]
        public Contentwizard ChangeContentwizardRevisionStatusPublishedTip(string organization, string contentwizardId)
        {
            return WrapCall(organization, delegate(AuthenticationHandle authenticationHandle)
            {
                return Contentwizard.ChangeContentwizardRevisionStatusTip(authenticationHandle, contentwizardId, "published");
            });
        }
        #endregion
        /// <summary>
        /// Rejects a single revision with a PUT on its rejectionproperty. Only rejection.Reason is
        /// read from the body.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "PUT", ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare, UriTemplate = "/v1/{organization}/contentwizardrevision/id/contentwizardrevision/{revisionId}/rejectionproperty")]
        public ContentwizardRevision RejectContentwizardRevision(string organization, string revisionId, Rejection rejection)
        {
            return WrapCall(organization, delegate(AuthenticationHandle authenticationHandle)
            {
                return ContentwizardRevision.RejectContentwizardRevision(authenticationHandle, revisionId, rejection.Reason);
            });
        }
        /// <summary>
        /// Rejects at the content-wizard level with a POST instead. It passes the same Reason field
        /// to Contentwizard.RejectContentwizard and returns the Contentwizard.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare, UriTemplate = "/v1/{organization}/contentwizard/id/contentwizard/{contentwizardId}/rejection")]
        public Contentwizard RejectContentwizard(string organization, string contentwizardId, Rejection rejection)
        {
            return WrapCall(organization, delegate(AuthenticationHandle authenticationHandle)
            {
                return Contentwizard.RejectContentwizard(authenticationHandle, contentwizardId, rejection.Reason);
            });
        }
        #region Databackbone related functions
        /// <summary>
        /// Returns one data backbone's details by its own id.
        /// </summary>
        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare, UriTemplate = "/v1/{organization}/databackbone/id/databackbone/{databackboneId}")]
        public Databackbone GetDatabackboneInfo(string organization, string databackboneId)
        {
            return WrapCall(organization, delegate(AuthenticationHandle authenticationHandle)
            {
                return Databackbone.DatabackboneData(authenticationHandle, databackboneId);
            });
        }

        /// <summary>
        /// Lists the revisions of a data backbone. The constant used is ClassIds.DataBackbone, with
        /// a capital B, unlike the content-wizard constants.
        /// </summary>
        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare, UriTemplate = "/v1/{organization}/databackbonerevisions/id/databackbone/{databackboneId}?includedeleted={includeDeleted}")]
        public DatabackboneRevisionCollection GetDatabackboneRevisionsFromDatabackbone(string organization, string databackboneId, bool includeDeleted)
        {
            return WrapCall(organization, delegate(AuthenticationHandle authenticationHandle)
            {
                // This collection is built with a constructor instead of a static factory. The
                // arguments follow the same handle, ClassIds, id, includeDeleted order as the
                // content-wizard revision factory.
                return new DatabackboneRevisionCollection(authenticationHandle, ClassIds.DataBackbone, databackboneId, includeDeleted);
            });



        }
        /// <summary>
        /// Details of a single data backbone revision by revision id.
        /// </summary>
        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare, UriTemplate = "/v1/{organization}/databackbonerevision/id/databackbonerevision/{revisionId}")]
        public DatabackboneRevision GetDatabackboneRevisionInfo(string organization, string revisionId)
        {
            return WrapCall(organization, delegate(AuthenticationHandle authenticationHandle)
            {
                return DatabackboneRevision.DatabackboneRevisionDetailsId(authenticationHandle, revisionId);
            });
        }
        /// <summary>
        /// Looks up a data backbone from the project that holds it, so the caller needs only the
        /// project id.
        /// </summary>
        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare, UriTemplate = "/v1/{organization}/databackbone/id/project/{projectId}")]
        public Databackbone GetDatabackboneOfProject(string organization, string projectId)
        {
            return WrapCall(organization, delegate(AuthenticationHandle authenticationHandle)
            {
                return Databackbone.GetDatabackboneOfProject(authenticationHandle, projectId);
            });
        }
        #endregion
        #endregion
    }
}
