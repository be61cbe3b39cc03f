using System;
using System.ServiceModel;
using System.ServiceModel.Web;
using System.ServiceModel.Activation;

using System.Security.Principal;

namespace Dorvivio.ALMELIX.Repository
{
	public partial class RepositoryService
	{
        #region QuickDocuments

        /// <summary>
        /// Set tip to Published revision of the quick-document
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare, UriTemplate = "/v1/{organization}/quickdocument/id/quickdocument/{quickdocumentId}/publishedrevisionproperty/tip")]
        public Quickdocument ChangeQuickdocumentRevisionStatusPublishedTip(string organization, string quickdocumentId)
        {
            // The status is passed as the lowercase literal "published", the same one the Resource
            // and Staticdocument status calls use. The tip form takes no request body: it acts on
            // whichever revision the shared method treats as the tip, unlike the PUT forms that
            // name a revision in the body.
            return WrapCall(organization, (authenticationHandle) => Quickdocument.ChangeQuickdocumentRevisionStatusTip(authenticationHandle, quickdocumentId, "published"));
        }

        /// <summary>
        /// Set the Quick-Documents most advanced mature revision to rejected
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare, UriTemplate = "/v1/{organization}/quickdocument/id/quickdocument/{quickdocumentId}/rejection")]
        public Quickdocument RejectQuickdocument(string organization, string quickdocumentId, Rejection rejection)
        {
            // A request body is required. Reason is read inside the lambda, so a missing Rejection
            // surfaces as an exception from inside WrapCall rather than before it. The same rule
            // holds for every Reject operation in this class.
            return WrapCall(organization, authenticationHandle => Quickdocument.RejectQuickdocument(authenticationHandle, quickdocumentId, rejection.Reason));
        }
        #endregion

        #region QuickDocument Revisions

        /// <summary>
        /// Get all information about the specified revisions content object.
        /// </summary>
        [OperationContract]
        [WebGet(
                ResponseFormat = WebMessageFormat.Xml,
                BodyStyle = WebMessageBodyStyle.Bare,
                UriTemplate = "/v1/{organization}/quickdocumentrevisioncontent/id/quickdocumentrevision/{revisionId}")]
        public QuickdocumentContent GetQuickdocumentRevisionContent(string organization, string revisionId)
        {
            return WrapCall(organization, authenticationHandle => QuickdocumentContent.QuickdocumentContentId(authenticationHandle, revisionId));
        }

        /// <summary>
        /// Save the content of the specified quick-document revision on the server.
        /// </summary>
        [OperationContract]
        [WebInvoke(
                Method = "PUT",
                ResponseFormat = WebMessageFormat.Xml,
                BodyStyle = WebMessageBodyStyle.Bare,
                UriTemplate = "/v1/{organization}/quickdocumentrevisioncontent/id/quickdocumentrevision/{revisionId}"
                )]
        public QuickdocumentContent SaveQuickdocumentRevisionContent(string organization, string revisionId, QuickdocumentContent quickdocumentContent)

        {
            // Unlike most operations here, the deserialized request body is also handed to
            // WrapCall itself, next to the lambda that saves it. Keep both arguments when changing
            // this call, because the other WrapCall overload is the one that receives the body.
            return WrapCall(organization, quickdocumentContent,
               authenticationHandle => QuickdocumentContent.SaveQuickdocumentRevision(authenticationHandle, revisionId, quickdocumentContent));
        }
        #endregion

        #region Resources
        /// <summary>
        /// Get all Resources within the given project.
        /// </summary>
        /// <param name="projectId">Id of the project containing Resources to get.</param>
        /// <param name="includeDeleted">Flag to tell wether include or not deleted objects.</param>
        [OperationContract]
        [WebGet(
                ResponseFormat = WebMessageFormat.Xml,
                BodyStyle = WebMessageBodyStyle.Bare,
                UriTemplate = "/v1/{organization}/resources/id/project/{projectId}?includedeleted={includeDeleted}")]
        public ResourceCollection GetResourcesFromProjectId(string organization, string projectId, bool includeDeleted)
        {
            // The id route and the path route differ only by the "id" or "path" segment.
            // includeDeleted is bound from the query string, so a request that leaves it out gets
            // false.
            return WrapCall(organization,
                authenticationHandle => ResourceCollection.ResourceCollectionId(
                   authenticationHandle, projectId, includeDeleted));
        }

        /// <summary>
        /// Get all Resources within the given project.
        /// </summary>
        /// <param name="project">Path of the project containing Resources to get.</param>
        /// <param name="includeDeleted">Flag to tell wether include or not deleted objects.</param>
        [OperationContract]
        [WebGet(
                ResponseFormat = WebMessageFormat.Xml,
                BodyStyle = WebMessageBodyStyle.Bare,
                UriTemplate = "/v1/{organization}/resources/path/{project}?includedeleted={includeDeleted}")]
        public ResourceCollection GetResourcesFromProjectPath(string organization, string project, bool includeDeleted)
        {
            // The project path fills a single URI segment, so any '/' inside it must be escaped by
            // the client. The project is looked up by path here, not by id.
            return WrapCall(organization,
                authenticationHandle => ResourceCollection.ResourceCollectionPath(
                    authenticationHandle, project, includeDeleted));
        }

        /// <summary>
        /// Get all information about a resource.
        /// </summary>
        [OperationContract]
        [WebGet(
                ResponseFormat = WebMessageFormat.Xml,
                BodyStyle = WebMessageBodyStyle.Bare,
                UriTemplate = "/v1/{organization}/resource/id/resource/{resourceId}")]
        public Resource GetResourceInfo(string organization, string resourceId)
        {
            return WrapCall(organization,
                authenticationHandle => Resource.ResourceData(authenticationHandle, resourceId));
        }

        /// <summary>
        /// Get revisions of a Resource.
        /// </summary>
        /// <param name="resourceId">Id of the Resource to get.</param>
        /// <param name="includeDeleted">Flag to tell wether include or not deleted objects.</param>
        [OperationContract]
        [WebGet(
                ResponseFormat = WebMessageFormat.Xml,
                BodyStyle = WebMessageBodyStyle.Bare,
                UriTemplate = "/v1/{organization}/resourcerevisions/id/resource/{resourceId}?includedeleted={includeDeleted}"
            )]
        public ResourceRevisionCollection GetResourceRevisionsFromResource(string organization, string resourceId, bool includeDeleted)
        {
            // ClassIds.Resource tells the shared revision-collection call which kind of owner
            // resourceId refers to. It must match the owner type or the id is read as the wrong
            // class.
            return WrapCall(organization, authenticationHandle =>
                ResourceRevisionCollection.ResourceRevisionCollectionId(authenticationHandle, ClassIds.Resource, resourceId, includeDeleted));
        }

        /// <summary>
        /// Change advancement status of the specified Resource revision to accepted
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "PUT", ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare, UriTemplate = "/v1/{organization}/resource/id/resource/{resourceId}/acceptedrevisionproperty")]
        public Resource ChangeResourceRevisionStatusAccepted(string organization, string resourceId, ObjectRefClass revisionId)
        {
            // The target revision comes from the ObjectRefClass body, not the URI. The literal
            // "accepted" must match what the shared status method expects, and the Staticdocument
            // and tip variants use the same spelling.
            return WrapCall(organization, (authenticationHandle) => Resource.ChangeResourceRevisionStatus(authenticationHandle, resourceId, revisionId, "accepted"));
        }

        /// <summary>
        /// Set the specified Resource revision to Published
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "PUT", ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare, UriTemplate = "/v1/{organization}/resource/id/resource/{resourceId}/publishedrevisionproperty")]
        public Resource ChangeResourceRevisionStatusPublished(string organization, string resourceId, ObjectRefClass revisionId)
        {
            // Same route shape as the accepted call, differing only in the property segment and
            // the "published" literal. The published tip variant uses POST instead.
            return WrapCall(organization, (authenticationHandle) => Resource.ChangeResourceRevisionStatus(authenticationHandle, resourceId, revisionId, "published"));
        }

        /// <summary>
        /// Set the specified resource revision to rejected
        /// </summary>
        /// <param name="revisionId">The Revision to Reject</param>
        /// <param name="rejection">The rejection message</param>
        [OperationContract]
        [WebInvoke(Method = "PUT", ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare, UriTemplate = "/v1/{organization}/resourcerevision/id/resourcerevision/{revisionId}/rejectionproperty")]
        public ResourceRevision RejectResourceRevision(string organization, string revisionId, Rejection rejection)
        {
            return WrapCall(organization, authenticationHandle => ResourceRevision.RejectResourceRevision(authenticationHandle, revisionId, rejection.Reason));
        }

        /// <summary>
        /// Lock the Resource object with id "resourceId".
        /// </summary>
        /// <param name="resourceId">The client ID of the Resource object to lock.</param>
        /// <returns>
        /// Returns the ResourceRevision object created by locking the Resource.
        /// </returns>
        [OperationContract]
        [WebInvoke(Method = "POST", ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare, UriTemplate = "/v1/{organization}/resourcerevision/id/resource/{resourceId}/lock")]
        public ResourceRevision LockResource(string organization, string resourceId)
        {
            // Lock (POST) and unlock (DELETE) share one URI, so only the HTTP method selects the
            // operation. Locking returns a revision object, not the Resource.
            return WrapCall(organization, authenticationHandle => Resource.LockResource(authenticationHandle, resourceId));
        }

        /// <summary>
        /// Unlock the Resource object with id "resourceId".
        /// </summary>
        /// <param name="resourceId">The client ID of the Resource object to unlock.</param>
        [OperationContract]
        [WebInvoke(Method = "DELETE", ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare, UriTemplate = "/v1/{organization}/resourcerevision/id/resource/{resourceId}/lock")]
        public ResourceRevision UnlockResource(string organization, string resourceId)
        {
            // This uses the lock URI with DELETE. The return type is ResourceRevision, to match
            // LockResource.
            return WrapCall(organization, authenticationHandle => Resource.UnlockResource(authenticationHandle, resourceId));
        }

        /// <summary>
        /// Get the Resource object to use in a View action for the resource.
        /// </summary>
        /// <param name="resourceId">The client ID of the Resource object to view.</param>
        /// <param name="status">The status of the revision of the object to view.</param>
        /// <param name="userIndependent">Whether to disregard the current user and the settings of the object, and to always use developer mode for the object.</param>
        /// <returns>Returns the ResourceRevision object to use for viewing.</returns>
        [OperationContract]
        [WebInvoke(Method = "GET", ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare, UriTemplate = "/v1/{organization}/resourcerevision/id/resource/{resourceId}?status={status}&userindependent={userIndependent}")]
        public ResourceRevision ViewResource(string organization, string resourceId, string status, bool userIndependent)
        {
            // Declared with WebInvoke Method GET, which has the same effect as WebGet. status and
            // userIndependent are both taken from the query string.
            return WrapCall(organization, authenticationHandle => Resource.ViewResource(authenticationHandle, resourceId, status, userIndependent));
        }

        /// <summary>
        /// Get the parameters of a Resource Revision.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare, UriTemplate = "/v1/{organization}/resourcerevision/id/resourcerevision/{id}")]
        public ResourceRevision GetResourceRevision(string organization, string id)
        {
            return WrapCall(organization, authenticationHandle => ResourceRevision.ResourceRevisionDetailsId(authenticationHandle, id));
        }

        /// <summary>
        /// Delete the specified resource from its parent connection.
        /// </summary>
        /// <param name="resourceId">Id of the resource to remove from its parent connection.</param>
        [OperationContract]
        [WebInvoke(Method = "DELETE", ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare, UriTemplate = "/v1/{organization}/resource/id/resource/{resourceId}")]
        public Resource DeleteResource(string organization, string resourceId)
        {
            // DELETE on the resource URI; POST on the same URI copies the resource instead.
            return WrapCall(organization, authenticationHandle => Resource.DeleteResource(authenticationHandle, resourceId));
        }

        /// <summary>
        /// Delete a Resource Revision.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "DELETE", ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare, UriTemplate = "/v1/{organization}/resourcerevision/id/resourcerevision/{revisionId}")]
        public ResourceRevision DeleteResourceRevision(string organization, string revisionId)
        {
            return WrapCall(organization, authenticationHandle => ResourceRevision.DeleteResourceRevision(authenticationHandle, revisionId));
        }

        /// <summary>
        /// Create a new Resource within the specified project. The input message is an Resource object representing the new Resource.
        /// </summary>
        /// <param name="projectId">Id of the project to create resource in.</param>
        /// <param name="resource">Initial state of the new resource object.</param>
        [OperationContract]
        [WebInvoke(Method = "POST", ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare, UriTemplate = "/v1/{organization}/resource/id/project/{projectId}")]
        public ResultWithWarning CreateResourceInProject(string organization, string projectId, Resource resource)
        {
            // ClassIds.Project tells the create call that projectId names a project. The result
            // carries a warning alongside the created object.
            return WrapCall(organization, authenticationHandle => Resource.CreateNewResource(authenticationHandle,
                                                     ClassIds.Project,
                                                     projectId,
                                                     resource));
        }

        /// <summary>
        /// Copy the specified Resource and all its connections into the repository.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare, UriTemplate = "/v1/{organization}/resource/id/resource/{id}")]
        public Resource CopyResource(string organization, string id)
        {
            // The order matters here. MakeCopyHere runs first, and ResourceData then loads
            // whatever id it returns, so the response describes that returned object rather than
            // the resource named by id. Both calls share the one authentication handle from a
            // single WrapCall. This POST uses the same URI as GetResourceInfo (GET) and
            // DeleteResource (DELETE), so only the HTTP method tells them apart.
            return WrapCall(organization,
                authenticationHandle => Resource.ResourceData(authenticationHandle,
                    GenericActions.MakeCopyHere(authenticationHandle, ClassIds.Resource, id)));
        }

        /// <summary>
        /// Update the description of a resourcerevision object.
        /// </summary>
        /// <param name="revId">The id of the resourcerevision object to update.</param>
        /// <param name="resourceRevision">The description at the Description element.</param>
        [OperationContract]
        [WebInvoke(Method = "PUT", ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare, UriTemplate = "/v1/{organization}/resourcerevision/id/resourcerevision/{revId}/description")]
        public ResourceRevision SetResourceRevisionDescription(string organization, string revId, ResourceRevision resourceRevision)
        {
            // Only the Description of the body is used, and every other field of the posted
            // revision is ignored. The id always comes from the URI.
            return WrapCall(organization, authenticationHandle => ResourceRevision.ChangeResourceRevisionDescription(authenticationHandle, revId, resourceRevision.Description));
        }

        /// <summary>
        /// Update the name of an resource object.
        /// </summary>
        /// <param name="resourceId">The id of the resource object to update.</param>
        /// <param name="resource">The new name at the Name element.</param>
        [OperationContract]
        [WebInvoke(Method = "PUT", ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare, UriTemplate = "/v1/{organization}/resource/id/resource/{resourceId}/name")]
        public ResultWithWarning SetResourceName(string organization, string resourceId, Resource resource)
        {
            // Only resource.Name is read from the body; the id comes from the URI.
            return WrapCall(organization, authenticationHandle => Resource.ChangeResourceName(authenticationHandle, resourceId, resource.Name));
        }

        /// <summary>
        /// Change the advancement status of the most advanced Resource revision branch to accepted.
        /// </summary>
        /// <param name="resourceId">The client ID of the Resource object which revision node should be modified.</param>
        [OperationContract]
        [WebInvoke(Method = "POST", ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare, UriTemplate = "/v1/{organization}/resource/id/resource/{resourceId}/acceptedrevisionproperty/tip")]
        public Resource ChangeResourceRevisionStatusAcceptedTip(string organization, string resourceId)
        {
            // POST with no body acts on the tip revision branch. The PUT form with an
            // ObjectRefClass body targets one specific revision.
            return WrapCall(organization, (authenticationHandle) => Resource.ChangeResourceRevisionStatusTip(authenticationHandle, resourceId, "accepted"));
        }

        /// <summary>
        /// Set the most advanced Resource revision branch to Published.
        /// </summary>
        /// <param name="resourceId">The client ID of the Resource object which revision node should be modified.</param>
        [OperationContract]
        [WebInvoke(Method = "POST", ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare, UriTemplate = "/v1/{organization}/resource/id/resource/{resourceId}/publishedrevisionproperty/tip")]
        public Resource ChangeResourceRevisionStatusPublishedTip(string organization, string resourceId)
        {
            // Same as the accepted tip call, with the "published" literal.
            return WrapCall(organization, (authenticationHandle) => Resource.ChangeResourceRevisionStatusTip(authenticationHandle, resourceId, "published"));
        }

        /// <summary>
        /// Set the Resource objects most advanced mature revision to rejected.
        /// </summary>
        /// <param name="resourceId">The client ID of the Resource object which should be rejected.</param>
        [OperationContract]
        [WebInvoke(Method = "POST", ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare, UriTemplate = "/v1/{organization}/resource/id/resource/{resourceId}/rejection")]
        public Resource RejectResource(string organization, string resourceId, Rejection rejection)
        {
            // This rejects at the Resource level, while RejectResourceRevision targets a single
            // revision by its id. Both need a body with Reason.
            return WrapCall(organization, authenticationHandle => Resource.RejectResource(authenticationHandle, resourceId, rejection.Reason));
        }

        #endregion

        #region ResourceContent
        /// <summary>
        /// Get the content of a revision of ResourceContent.
        /// </summary>
        [OperationContract]
        [WebGet(
                ResponseFormat = WebMessageFormat.Xml,
                BodyStyle = WebMessageBodyStyle.Bare,
                UriTemplate = "/v1/{organization}/resourcerevisioncontent/id/resourcerevision/{revisionId}")]
        public ResourceContent GetResourceRevisionContent(string organization, string revisionId)
        {
            return WrapCall(organization, authenticationHandle => ResourceContent.ResourceContentId(authenticationHandle, revisionId));
        }

        /// <summary>
        /// Save a ResourceRevision on the server.
        /// </summary>
        [OperationContract]
        [WebInvoke(
                Method = "PUT",
                ResponseFormat = WebMessageFormat.Xml,
                BodyStyle = WebMessageBodyStyle.Bare,
                UriTemplate = "/v1/{organization}/resourcerevisioncontent/id/resourcerevision/{revisionId}/fileextension/{fileExtension}"
                )]
        public ResourceContent SaveResourceRevisionContent(string organization, string revisionId, ResourceContent resourceContent, string fileExtension)

        {
            // Like the quick-document save, the body object goes to WrapCall as well as into the
            // lambda. The file extension comes from its own path segment, so it cannot contain an
            // unescaped '/'.
            return WrapCall(organization, resourceContent,
               authenticationHandle => ResourceContent.SaveResourceRevision(authenticationHandle, revisionId, resourceContent, fileExtension));
        }
        #endregion

        #region Roles

        /// <summary>
        /// Gets all Roles in the organization
        /// </summary>
        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare, UriTemplate = "/v1/{organization}/roles")]
        public RoleCollection GetRoles(string organization)
        {
            return WrapCall(organization, authenticationHandle => RoleCollection.GetAllRoles(authenticationHandle));
        }

        /// <summary>
        /// Returns the information about the given role
        /// </summary>
        /// <param name="roleId">Role Id</param>
        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare, UriTemplate = "/v1/{organization}/role/id/role/{roleId}")]
        public Role GetRole(string organization, string roleId)
        {
            return WrapCall(organization, authenticationHandle => Role.GetRoleInfo(authenticationHandle, roleId));
        }

        /// <summary>
        /// Create a Role with specified properties.
        /// </summary>
        /// <param name="role">Role object with the properties of the new role</param>
        [OperationContract]
        [WebInvoke(Method = "POST", ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare, UriTemplate = "/v1/{organization}/role")]
        public Role CreateRole(string organization, Role role)
        {
            return WrapCall(organization, authenticationHandle => Role.CreateRole(authenticationHandle, role));
        }

        /// <summary>
        /// Set the role's properties
        /// </summary>
        /// <param name="roleId">Role id for the role object</param>
        [OperationContract]
        [WebInvoke(Method = "PUT", ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare, UriTemplate = "/v1/{organization}/role/id/role/{roleId}")]
        public Role UpdateRole(string organization, string roleId, Role role)
        {
            // The role id is taken from the URI and the properties from the body, so the roleId
            // route value is what identifies the role being updated.
            return WrapCall(organization, authenticationHandle => Role.UpdateRole(authenticationHandle, roleId, role));
        }

        /// <summary>
        /// Delete the specified role
        /// </summary>
        /// <param name="roleId">Role id for the role object</param>
        [OperationContract]
        [WebInvoke(Method = "DELETE", ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare, UriTemplate = "/v1/{organization}/role/id/role/{roleId}")]
        public Role DeleteRole(string organization, string roleId)
        {
            return WrapCall(organization, authenticationHandle => Role.DeleteRole(authenticationHandle, roleId));
        }

        #endregion

        #region ServerJob
        /// <summary>
        /// Execute a job on the server.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare, UriTemplate = "/v1/{organization}/serverjob")]
        public ServerJob ExecuteServerJob(string organization, ServerParameters parameters)
        {
            // The v1 job route uses ServerJob with ServerParameters.
            return WrapCall(organization, authenticationHandle => ServerJob.Execute(authenticationHandle, parameters));
        }

        /// <summary>
        /// Execute a job on the server.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare, UriTemplate = "/v2/{organization}/serverjob")]
        public ServerJob2 ExecuteServerJob2(string organization, ServerParameters2 parameters)
        {
            // The v2 route is separate from v1 and uses ServerJob2 and ServerParameters2. The two
            // routes differ only by their version segment.
            return WrapCall(organization, authenticationHandle => ServerJob2.Execute(authenticationHandle, parameters));
        }
        #endregion


        #region Staticdocuments
        /// <summary>
        /// Get all Staticdocuments within the given project.
        /// </summary>
        /// <param name="projectId">Id of the project containing Staticdocuments to get.</param>
        /// <param name="includeDeleted">Flag to tell wether include or not deleted objects.</param>
        [OperationContract]
        [WebGet(
                ResponseFormat = WebMessageFormat.Xml,
                BodyStyle = WebMessageBodyStyle.Bare,
                UriTemplate = "/v1/{organization}/staticdocuments/id/project/{projectId}?includedeleted={includeDeleted}")]
        public StaticdocumentCollection GetStaticdocumentsFromProjectId(string organization, string projectId, bool includeDeleted)
        {
            return WrapCall(organization,
                authenticationHandle => StaticdocumentCollection.StaticdocumentCollectionId(
                    authenticationHandle, projectId, includeDeleted));
        }

        /// <summary>
        /// Get all Staticdocuments within the given project.
        /// </summary>
        /// <param name="project">Path of the project containing Staticdocuments to get.</param>
        /// <param name="includeDeleted">Flag to tell wether include or not deleted objects.</param>
        [OperationContract]
        [WebGet(
                ResponseFormat = WebMessageFormat.Xml,
                BodyStyle = WebMessageBodyStyle.Bare,
                UriTemplate = "/v1/{organization}/staticdocuments/path/{project}?includedeleted={includeDeleted}")]
        public StaticdocumentCollection GetStaticdocumentsFromProjectPath(string organization, string project, bool includeDeleted)
        {
            return WrapCall(organization,
                authenticationHandle => StaticdocumentCollection.StaticdocumentCollectionPath(
                    authenticationHandle, project, includeDeleted));
        }

        /// <summary>
        /// Get all Staticdocuments that are locked by the current user.
        /// </summary>
        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Xml,
                BodyStyle = WebMessageBodyStyle.Bare,
                UriTemplate = "/v1/{organization}/staticdocuments/rep/lockedbyme")]
        public StaticdocumentCollection GetStaticdocumentsLockedByMe(string organization)
        {
            // The literal true is the argument that selects objects locked by the calling user. No
            // user id is taken from the request; it comes from the authentication handle.
            return WrapCall(organization,
                authenticationHandle => StaticdocumentCollection.StaticdocumentCollectionLockedByUser(
                    authenticationHandle, true));
        }

        /// <summary>
        /// Get all information about a staticdocument.
        /// </summary>
        [OperationContract]
        [WebGet(
                ResponseFormat = WebMessageFormat.Xml,
                BodyStyle = WebMessageBodyStyle.Bare,
                UriTemplate = "/v1/{organization}/staticdocument/id/staticdocument/{staticdocumentId}")]
        public Staticdocument GetStaticdocumentInfo(string organization, string staticdocumentId)
        {
            return WrapCall(organization,
                authenticationHandle => Staticdocument.StaticdocumentData(authenticationHandle, staticdocumentId));
        }

        /// <summary>
        /// Get revisions of a Staticdocument.
        /// </summary>
        /// <param name="staticdocumentId">Id of the Staticdocument to get.</param>
        /// <param name="includeDeleted">Flag to tell wether include or not deleted objects.</param>
        [OperationContract]
        [WebGet(
                ResponseFormat = WebMessageFormat.Xml,
                BodyStyle = WebMessageBodyStyle.Bare,
                UriTemplate = "/v1/{organization}/staticdocumentrevisions/id/staticdocument/{staticdocumentId}?includedeleted={includeDeleted}"
            )]
        public StaticdocumentRevisionCollection GetStaticdocumentRevisionsFromStaticdocument(string organization, string staticdocumentId, bool includeDeleted)
        {
            // ClassIds.Staticdocument plays the same role as ClassIds.Resource does for resource
            // revisions. Keep it in step with the owner type in the route.
            return WrapCall(organization, authenticationHandle =>
                StaticdocumentRevisionCollection.StaticdocumentRevisionCollectionId(authenticationHandle, ClassIds.Staticdocument, staticdocumentId, includeDeleted));
        }

        /// <summary>
        /// Change advancement status of the specified Staticdocument revision to accepted
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "PUT", ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare, UriTemplate = "/v1/{organization}/staticdocument/id/staticdocument/{staticdocumentId}/acceptedrevisionproperty")]
        public Staticdocument ChangeStaticdocumentRevisionStatusAccepted(string organization, string staticdocumentId, ObjectRefClass revisionId)
        {
            // Same pattern as the Resource accepted call: the revision comes from the body, and
            // the "accepted" literal must match the shared method.
            return WrapCall(organization, (authenticationHandle) => Staticdocument.ChangeStaticdocumentRevisionStatus(authenticationHandle, staticdocumentId, revisionId, "accepted"));
        }

        /// <summary>
        /// Set the specified Staticdocument revision to Published
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "PUT", ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare, UriTemplate = "/v1/{organization}/staticdocument/id/staticdocument/{staticdocumentId}/publishedrevisionproperty")]
        public Staticdocument ChangeStaticdocumentRevisionStatusPublished(string organization, string staticdocumentId, ObjectRefClass revisionId)
        {
            // The "published" literal goes to the same shared Staticdocument status method.
            return WrapCall(organization, (authenticationHandle) => Staticdocument.ChangeStaticdocumentRevisionStatus(authenticationHandle, staticdocumentId, revisionId, "published"));
        }

        /// <summary>
        /// Set the specified staticdocument revision to rejected
        /// </summary>
        /// <param name="revisionId">The Staticdocument Revision to Reject</param>
        /// <param name="rejection">The rejection message</param>
        [OperationContract]
        [WebInvoke(Method = "PUT", ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare, UriTemplate = "/v1/{organization}/staticdocumentrevision/id/staticdocumentrevision/{revisionId}/rejectionproperty")]
        public StaticdocumentRevision RejectStaticdocumentRevision(string organization, string revisionId, Rejection rejection)
        {
            return WrapCall(organization, authenticationHandle => StaticdocumentRevision.RejectStaticdocumentRevision(authenticationHandle, revisionId, rejection.Reason));
        }

        /// <summary>
        /// Lock the Staticdocument object with id "staticdocumentId".
        /// </summary>
        /// <param name="staticdocumentId">The client ID of the Staticdocument object to lock.</param>
        /// <returns>
        /// Returns the StaticdocumentRevision object created by locking the Staticdocument.
        /// </returns>
        [OperationContract]
        [WebInvoke(Method = "POST", ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare, UriTemplate = "/v1/{organization}/staticdocumentrevision/id/staticdocument/{staticdocumentId}/lock")]
        public StaticdocumentRevision LockStaticdocument(string organization, string staticdocumentId)
        {
            // Unlike resources, no unlock operation for static documents is declared in this file.
            // The lock returns the revision it creates.
            return WrapCall(organization, authenticationHandle => Staticdocument.LockStaticdocument(authenticationHandle, staticdocumentId));
        }

        #endregion

	}
}
