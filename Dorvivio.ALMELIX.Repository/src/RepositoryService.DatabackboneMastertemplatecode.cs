/*
 * Exposes databackbone, testdata, databackbone XSD and mastertemplatecode operations as XML web
 * endpoints, each a thin adapter from an HTTP route onto a static call of a domain type. Every
 * method follows the same path: the route binds the organization, ids and query values to
 * parameters, WrapCall is given the organization and a lambda, and the lambda receives an
 * authentication handle and forwards it, with the bound values, to the domain method. What that
 * lambda returns is typed as the operation's result and written back as bare XML. No state is kept
 * here, and no operation depends on another having been called first.
 */
namespace Dorvivio.ALMELIX.Repository {
    using System;
    using System.Security.AccessControl;
    using System.Security.Principal;
    using System.ComponentModel;
    using System.ServiceModel;
    using System.ServiceModel.Activation;
    using System.ServiceModel.Channels;
    using System.ServiceModel.Description;
    using System.ServiceModel.Security;
    using System.ServiceModel.Web;
    using System.Xml;
    using System.Xml.Serialization;
    
    
    public partial class RepositoryService {
        #region databackbonerevision
        /// <summary>
        /// GET is declared through WebInvoke rather than WebGet, which has the same effect for
        /// dispatch. Stamp, status and minstatus arrive as raw strings and are passed through
        /// unparsed, so an omitted query value reaches the callee as null rather than as a default.
        /// The route's first segment is databackbonerevision, which matches the revision type
        /// returned.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare, UriTemplate = "/v1/{organization}/databackbonerevision/id/databackbone/{databackboneId}?stamp={stamp}&status={status}&minstatus={minstatus}&userindependent={userIndependent}")]
        public Repository.DatabackboneRevision ViewDatabackbone(string organization, string databackboneId, string stamp, string status, string minStatus, bool userIndependent)
        {
            // The same generic type argument on WrapCall is used throughout this file, so the
            // lambda's return type and the operation's declared result always match.
            return WrapCall<Repository.DatabackboneRevision>(organization, (authenticationHandle) => 
            { 
              // All five query and path values go through in the order the route lists them, with
              // the databackbone id first. Resolving which revision matches the stamp and status
              // filters is left to the callee.
              return Databackbone.DatabackboneViewRevision(authenticationHandle, databackboneId, stamp, status, minStatus, userIndependent); 
            });
        }
        #endregion
        
        #region testdata
        /// <summary>
        /// This route is the only one here under the v0 prefix. The body is bare, so the whole
        /// request body is deserialized as the single non-URI parameter, testdataContent.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "PUT", ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare, UriTemplate = "/v0/{organization}/testdata/id/databackbonerevision/{databackboneRevisionId}")]
        public Repository.Testdata SetDatabackboneRevisionTestdata(string organization, string databackboneRevisionId, TestdataContent testdataContent)
        {
            // The testdataContent object is captured by the lambda; unlike the content save
            // further down, it is not also handed to WrapCall itself.
            return WrapCall<Repository.Testdata>(organization, (authenticationHandle) => 
            { 
              // The static call is made on the TestdataContent type, the same type as the
              // parameter, with the revision id from the path and the deserialized body.
              return TestdataContent.SetTestdataContent(authenticationHandle, databackboneRevisionId, testdataContent);
            });
        }
        
        /// <summary>
        /// Both the revision id and the testdata id come from the path, so a DELETE needs no body.
        /// The removed item's representation is the response.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "DELETE", ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare, UriTemplate = "/v1/{organization}/testdata/id/databackbonerevision/{databackboneRevisionId}/id/testdata/{testdataId}")]
        public Repository.Testdata RemoveDatabackboneRevisionTestdata(string organization, string databackboneRevisionId, string testdataId)
        {
            return WrapCall<Repository.Testdata>(organization, (authenticationHandle) => 
            { 
              // Both ids are passed, so the callee receives the owning revision together with the
              // testdata item.
              return Testdata.RemoveTestdata(authenticationHandle, databackboneRevisionId, testdataId);
            });
        }
        #endregion
        
        #region databackbone
        /// <summary>
        /// POST with no body: the accepted status is moved to the tip revision, so the caller does
        /// not name a revision. The PUT route below names the revision explicitly.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare, UriTemplate = "/v1/{organization}/databackbone/id/databackbone/{databackboneId}/acceptedrevisionproperty/tip")]
        public Repository.Databackbone ChangeDatabackboneRevisionStatusAcceptedTip(string organization, string databackboneId)
        {
            return WrapCall<Repository.Databackbone>(organization, (authenticationHandle) => 
            { 
              // The status is fixed as the literal "accepted", so this route and the published one
              // differ only in that string. Any change to the status vocabulary must keep these
              // literals in step with what ChangeDatabackboneRevisionStatusTip accepts.
              return Databackbone.ChangeDatabackboneRevisionStatusTip(authenticationHandle, databackboneId, "accepted"); 
            });
        }
        
        /// <summary>
        /// This is the published counterpart of the accepted-tip route above. It has the same shape
        /// and the same lack of a body.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare, UriTemplate = "/v1/{organization}/databackbone/id/databackbone/{databackboneId}/publishedrevisionproperty/tip")]
        public Repository.Databackbone ChangeDatabackboneRevisionStatusPublishedTip(string organization, string databackboneId)
        {
            return WrapCall<Repository.Databackbone>(organization, (authenticationHandle) => 
            { 
              return Databackbone.ChangeDatabackboneRevisionStatusTip(authenticationHandle, databackboneId, "published"); 
            });
        }
        
        /// <summary>
        /// PUT on the acceptedrevisionproperty resource, with the chosen revision sent as an
        /// ObjectRefClass body rather than in the path. This is the explicit-revision form of the
        /// accepted-tip POST.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "PUT", ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare, UriTemplate = "/v1/{organization}/databackbone/id/databackbone/{databackboneId}/acceptedrevisionproperty")]
        public Repository.Databackbone ChangeDatabackboneRevisionStatusAccepted(string organization, string databackboneId, Repository.ObjectRefClass revisionId)
        {
            return WrapCall<Repository.Databackbone>(organization, (authenticationHandle) => 
            { 
              // The ObjectRefClass body is passed whole; reading the revision id out of it happens
              // in the callee.
              return Databackbone.ChangeDatabackboneRevisionStatus(authenticationHandle, databackboneId, revisionId, "accepted"); 
            });
        }
        
        /// <summary>
        /// The published counterpart of the explicit-revision PUT, differing only in route segment
        /// and status literal.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "PUT", ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare, UriTemplate = "/v1/{organization}/databackbone/id/databackbone/{databackboneId}/publishedrevisionproperty")]
        public Repository.Databackbone ChangeDatabackboneRevisionStatusPublished(string organization, string databackboneId, Repository.ObjectRefClass revisionId)
        {
            return WrapCall<Repository.Databackbone>(organization, (authenticationHandle) => 
            { 
              return Databackbone.ChangeDatabackboneRevisionStatus(authenticationHandle, databackboneId, revisionId, "published"); 
            });
        }
        
        /// <summary>
        /// This acts on one revision, addressed by revision id, and returns the revision. The
        /// databackbone-level rejection below takes a databackbone id and returns the databackbone.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "PUT", ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare, UriTemplate = "/v1/{organization}/databackbonerevision/id/databackbonerevision/{revisionId}/rejectionproperty")]
        public Repository.DatabackboneRevision RejectDatabackboneRevision(string organization, string revisionId, Repository.Rejection rejection)
        {
            return WrapCall<Repository.DatabackboneRevision>(organization, (authenticationHandle) => 
            { 
              // Only Reason is read from the Rejection body. The body must be present, because a
              // null rejection would throw here, inside the lambda, before the domain call is
              // made.
              return DatabackboneRevision.RejectDatabackboneRevision(authenticationHandle, revisionId, rejection.Reason); 
            });
        }
        
        /// <summary>
        /// POST to a rejection sub-resource of the databackbone itself, where the revision route
        /// above uses a PUT to a rejectionproperty of one revision.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare, UriTemplate = "/v1/{organization}/databackbone/id/databackbone/{databackboneId}/rejection")]
        public Repository.Databackbone RejectDatabackbone(string organization, string databackboneId, Repository.Rejection rejection)
        {
            return WrapCall<Repository.Databackbone>(organization, (authenticationHandle) => 
            { 
              // As with the revision rejection, only the Reason field of the body is forwarded.
              return Databackbone.RejectDatabackbone(authenticationHandle, databackboneId, rejection.Reason); 
            });
        }
        
        /// <summary>
        /// The v1 sync takes only a reference to the project to sync with, sent as an
        /// ObjectRefClass body.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "PUT", ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare, UriTemplate = "/v1/{organization}/databackbone/id/databackbone/{databackboneId}/sync")]
        public Repository.Databackbone SyncDatabackbone(string organization, string databackboneId, Repository.ObjectRefClass syncProjectId)
        {
            return WrapCall<Repository.Databackbone>(organization, (authenticationHandle) => 
            { 
              return Databackbone.SyncDatabackbone(authenticationHandle, databackboneId, syncProjectId); 
            });
        }
        
        /// <summary>
        /// The v2 route has the same path as v1 except for the version prefix, but takes a full
        /// SyncProject body, so the two are dispatched as separate operations.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "PUT", ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare, UriTemplate = "/v2/{organization}/databackbone/id/databackbone/{databackboneId}/sync")]
        public Repository.Databackbone SyncDatabackbone2(string organization, string databackboneId, Repository.SyncProject syncProject)
        {
            return WrapCall<Repository.Databackbone>(organization, (authenticationHandle) => 
            { 
              // This goes to SyncDatabackbone2 rather than SyncDatabackbone, so behaviour for v1
              // and v2 callers can differ even though the path shapes match.
              return Databackbone.SyncDatabackbone2(authenticationHandle, databackboneId, syncProject); 
            });
        }
        
        /// <summary>
        /// Lock and unlock share one route and are told apart only by the HTTP method, POST here
        /// and DELETE below. Both return a revision, not the databackbone, which matches the
        /// databackbonerevision route segment.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare, UriTemplate = "/v1/{organization}/databackbonerevision/id/databackbone/{databackboneId}/lock")]
        public Repository.DatabackboneRevision LockDatabackbone(string organization, string databackboneId)
        {
            return WrapCall<Repository.DatabackboneRevision>(organization, (authenticationHandle) => 
            { 
              return Databackbone.LockDatabackbone(authenticationHandle, databackboneId);
            });
        }
        
        /// <summary>
        /// DELETE on the lock resource releases it. The databackbone id alone identifies what to
        /// unlock, with no revision id.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "DELETE", ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare, UriTemplate = "/v1/{organization}/databackbonerevision/id/databackbone/{databackboneId}/lock")]
        public Repository.DatabackboneRevision UnlockDatabackbone(string organization, string databackboneId)
        {
            return WrapCall<Repository.DatabackboneRevision>(organization, (authenticationHandle) => 
            { 
              return Databackbone.UnlockDatabackbone(authenticationHandle, databackboneId);
            });
        }
        
        /// <summary>
        /// Only the Description field of the Databackbone body is used. Any other fields sent in
        /// the body are ignored by this route.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "PUT", ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare, UriTemplate = "/v1/{organization}/databackbone/id/databackbone/{id}/description")]
        public Repository.Databackbone SetDatabackboneDescription(string organization, string id, Repository.Databackbone databackbone)
        {
            return WrapCall<Repository.Databackbone>(organization, (authenticationHandle) => 
            { 
              // The id comes from the path, not from the body, so an id inside the body has no
              // effect.
              return Databackbone.ChangeDescription(authenticationHandle, id, databackbone.Description); 
            });
        }
        
        /// <summary>
        /// The revision-level twin of the description setter above. It addresses a revision by
        /// revId and likewise forwards only Description.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "PUT", ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare, UriTemplate = "/v1/{organization}/databackbonerevision/id/databackbonerevision/{revId}/description")]
        public Repository.DatabackboneRevision SetDatabackboneRevisionDescription(string organization, string revId, Repository.DatabackboneRevision databackboneRev)
        {
            return WrapCall<Repository.DatabackboneRevision>(organization, (authenticationHandle) => 
            { 
              return DatabackboneRevision.ChangeDescription(authenticationHandle, revId, databackboneRev.Description); 
            });
        }
        #endregion
        
        #region dbbxsd
        /// <summary>
        /// Here the project is given by path name rather than by id. Status is an optional query
        /// string passed through as given, and the result is raw data rather than a typed document.
        /// </summary>
        [OperationContract]
        [WebGet(ResponseFormat=WebMessageFormat.Xml, BodyStyle=WebMessageBodyStyle.Bare, UriTemplate="/v1/{organization}/dbbxsd/path/{project}?status={status}")]
        public Repository.RawData GetDatabackboneRevisionXsd(string organization, string project, string status)
        {
            return WrapCall<Repository.RawData>(organization, (authenticationHandle) => 
            { 
              // The project path and status are forwarded unchanged, and the returned RawData
              // becomes the response body.
              return DatabackboneRevision.DatabackboneRevisionXsdZip(authenticationHandle, project, status);
            });
        }
        #endregion
        
        #region mastertemplatecodefolder
        /// <summary>
        /// This lists the folders directly under a project addressed by id. includeDeleted is
        /// converted from the query string to bool by the web binding before the method runs, so a
        /// value that is not a boolean fails before the lambda is reached.
        /// </summary>
        [OperationContract]
        [WebGet(ResponseFormat=WebMessageFormat.Xml, BodyStyle=WebMessageBodyStyle.Bare, UriTemplate="/v1/{organization}/mastertemplatecodefolders/id/project/{projectId}?includedeleted={includeDeleted}")]
        public Repository.MastertemplatecodeFolderCollection GetMastertemplatecodeFoldersFromProject(string organization, string projectId, bool includeDeleted)
        {
            return WrapCall<Repository.MastertemplatecodeFolderCollection>(organization, (authenticationHandle) => 
            { 
              // The parent id comes with the class id for a project, so the callee can tell a
              // project id from a folder id in the same argument slot. The folder route below
              // passes the folder class id instead.
              return MastertemplatecodeFolderCollection.MastertemplatecodeFolderCollectionId(authenticationHandle, Repository.ClassIds.Project, projectId, includeDeleted);
            });
        }
        
        /// <summary>
        /// The folder id is passed with the folder's own class id, not the project class id of the
        /// route above.
        /// </summary>
        [OperationContract]
        [WebGet(ResponseFormat=WebMessageFormat.Xml, BodyStyle=WebMessageBodyStyle.Bare, UriTemplate="/v1/{organization}/mastertemplatecodefolders/id/mastertemplatecodefolder/{folderId}?includedeleted={includeDeleted}")]
        public Repository.MastertemplatecodeFolderCollection GetMastertemplatecodeFoldersFromFolder(string organization, string folderId, bool includeDeleted)
        {
            return WrapCall<Repository.MastertemplatecodeFolderCollection>(organization, (authenticationHandle) => 
            { 
              // Identical to the project lookup except for ClassIds.MastertemplatecodeFolder, so
              // the same collection method serves both kinds of parent.
              return MastertemplatecodeFolderCollection.MastertemplatecodeFolderCollectionId(authenticationHandle, Repository.ClassIds.MastertemplatecodeFolder, folderId, includeDeleted);
            });
        }
        
        /// <summary>
        /// The catch-all segment {*mastertemplatecodeFolder} captures the rest of the path, slashes
        /// included, so a nested folder path such as a/b/c binds as one string. This lets the
        /// parent be addressed by project name and folder path instead of by id.
        /// </summary>
        [OperationContract]
        [WebGet(ResponseFormat=WebMessageFormat.Xml, BodyStyle=WebMessageBodyStyle.Bare, UriTemplate="/v1/{organization}/mastertemplatecodefolders/path/{project}/{*mastertemplatecodeFolder}?includedeleted={includeDeleted}")]
        public Repository.MastertemplatecodeFolderCollection GetMastertemplatecodeFoldersFromParent(string organization, string project, string mastertemplatecodeFolder, bool includeDeleted)
        {
            return WrapCall<Repository.MastertemplatecodeFolderCollection>(organization, (authenticationHandle) => 
            { 
              // The path-based lookup goes through a separate collection method that receives the
              // project name and the joined folder path.
              return MastertemplatecodeFolderCollection.MastertemplatecodeFolderCollectionPath(authenticationHandle, project, mastertemplatecodeFolder, includeDeleted);
            });
        }
        #endregion
        
        #region mastertemplatecode
        /// <summary>
        /// This listing alone accepts a recurse query flag, which is forwarded to the collection
        /// method.
        /// </summary>
        [OperationContract]
        [WebGet(ResponseFormat=WebMessageFormat.Xml, BodyStyle=WebMessageBodyStyle.Bare, UriTemplate="/v1/{organization}/mastertemplatecodes/id/project/{projectId}?recurse={recurse}&includedeleted={includeDeleted}")]
        public Repository.MastertemplatecodeCollection GetMastertemplatecodeFromProject(string organization, string projectId, bool recurse, bool includeDeleted)
        {
            return WrapCall<Repository.MastertemplatecodeCollection>(organization, (authenticationHandle) => 
            { 
              // The project class id marks projectId as a project id, and recurse and
              // includeDeleted pass through in that order after it.
              return MastertemplatecodeCollection.MastertemplatecodeCollectionId(authenticationHandle, Repository.ClassIds.Project, projectId, recurse, includeDeleted);
            });
        }
        
        /// <summary>
        /// The folder form of the listing has no recurse query parameter in its route.
        /// </summary>
        [OperationContract]
        [WebGet(ResponseFormat=WebMessageFormat.Xml, BodyStyle=WebMessageBodyStyle.Bare, UriTemplate="/v1/{organization}/mastertemplatecodes/id/mastertemplatecodefolder/{folderId}?includedeleted={includeDeleted}")]
        public Repository.MastertemplatecodeCollection GetMastertemplatecodesFromFolder(string organization, string folderId, bool includeDeleted)
        {
            return WrapCall<Repository.MastertemplatecodeCollection>(organization, (authenticationHandle) => 
            { 
              // recurse is fixed to false, so listing from a folder returns only that folder's own
              // items even though the collection method supports recursion. Adding a recurse
              // option here would need both the route and this argument changed.
              return MastertemplatecodeCollection.MastertemplatecodeCollectionId(authenticationHandle, Repository.ClassIds.MastertemplatecodeFolder, folderId, false, includeDeleted);
            });
        }
        
        /// <summary>
        /// The catch-all folder path works as in the folder listing route, capturing nested
        /// segments as one string.
        /// </summary>
        [OperationContract]
        [WebGet(ResponseFormat=WebMessageFormat.Xml, BodyStyle=WebMessageBodyStyle.Bare, UriTemplate="/v1/{organization}/mastertemplatecodes/path/{project}/{*mastertemplatecodeFolder}?includedeleted={includeDeleted}")]
        public Repository.MastertemplatecodeCollection GetMastertemplatecodesFromParent(string organization, string project, string mastertemplatecodeFolder, bool includeDeleted)
        {
            return WrapCall<Repository.MastertemplatecodeCollection>(organization, (authenticationHandle) => 
            { 
              // The path form of the collection call takes no recurse argument.
              return MastertemplatecodeCollection.MastertemplatecodeCollectionPath(authenticationHandle, project, mastertemplatecodeFolder, includeDeleted);
            });
        }
        
        /// <summary>
        /// A GET that fetches one mastertemplatecode by id. The same data call is reused by the
        /// copy route below to return the new copy.
        /// </summary>
        [OperationContract]
        [WebGet(ResponseFormat=WebMessageFormat.Xml, BodyStyle=WebMessageBodyStyle.Bare, UriTemplate="/v1/{organization}/mastertemplatecode/id/mastertemplatecode/{mastertemplatecodeId}")]
        public Repository.Mastertemplatecode GetMastertemplatecodeInfo(string organization, string mastertemplatecodeId)
        {
            return WrapCall<Repository.Mastertemplatecode>(organization, (authenticationHandle) => 
            { 
              return Mastertemplatecode.MastertemplatecodeData(authenticationHandle, mastertemplatecodeId);
            });
        }
        
        /// <summary>
        /// The new item is created under a project. The result is a ResultWithWarning rather than
        /// the created item, so a caller reads any warning from that wrapper.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare, UriTemplate = "/v1/{organization}/mastertemplatecode/id/project/{projectId}")]
        public Repository.ResultWithWarning CreateMastertemplatecodeInProject(string organization, string projectId, Repository.Mastertemplatecode mastertemplatecode)
        {
            return WrapCall<Repository.ResultWithWarning>(organization, (authenticationHandle) => 
            { 
              // The project class id tells the creation method what kind of parent projectId is.
              // The folder route below uses the same method with the folder class id.
              return Mastertemplatecode.CreateNewMastertemplatecode(authenticationHandle, Repository.ClassIds.Project, projectId, mastertemplatecode);
            });
        }
        
        /// <summary>
        /// POST with no body on an existing item's route makes a copy of it, and the response is
        /// the copy's data.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare, UriTemplate = "/v1/{organization}/mastertemplatecode/id/mastertemplatecode/{id}")]
        public Repository.Mastertemplatecode CopyMastertemplatecode(string organization, string id)
        {
            return WrapCall<Repository.Mastertemplatecode>(organization, (authenticationHandle) => 
            { 
              // Two steps run in order with the same handle: MakeCopyHere copies the item named by
              // id under the mastertemplatecode class id, and its result fills the id argument of
              // MastertemplatecodeData, the slot the info route fills from the path. The response
              // therefore describes the copy, not the source.
              return Mastertemplatecode.MastertemplatecodeData(authenticationHandle, GenericActions.MakeCopyHere(authenticationHandle, Repository.ClassIds.Mastertemplatecode, id));
            });
        }
        
        /// <summary>
        /// This creates the item in a folder, named by the folder's own class id.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare, UriTemplate = "/v1/{organization}/mastertemplatecode/id/mastertemplatecodefolder/{folderId}")]
        public Repository.ResultWithWarning CreateMastertemplatecodeToFolder(string organization, string folderId, Repository.Mastertemplatecode doc)
        {
            // As with the other routes, the organization alone goes to WrapCall, and the body
            // named doc is used only inside the lambda.
            return WrapCall<Repository.ResultWithWarning>(organization, (authenticationHandle) => 
            { 
              // The call matches the project creation call except for the parent's class id and
              // id.
              return Mastertemplatecode.CreateNewMastertemplatecode(authenticationHandle, Repository.ClassIds.MastertemplatecodeFolder, folderId, doc);
            });
        }
        
        /// <summary>
        /// Only Name is read from the folder body, so other folder fields sent by the caller are
        /// dropped.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare, UriTemplate = "/v1/{organization}/mastertemplatecodefolder/id/project/{projectId}")]
        public Repository.MastertemplatecodeFolder CreateMastertemplatecodeFolderInProject(string organization, string projectId, Repository.MastertemplatecodeFolder newFolder)
        {
            return WrapCall<Repository.MastertemplatecodeFolder>(organization, (authenticationHandle) => 
            { 
              // A dedicated project-parent creation method is called here instead of a shared
              // method with a class id, unlike item creation.
              return MastertemplatecodeFolder.NewMastertemplatecodeFolderInProject(authenticationHandle, projectId, newFolder.Name);
            });
        }
        
        /// <summary>
        /// This creates a folder inside a folder. The parent is taken from the path and only the
        /// name from the body.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare, UriTemplate = "/v1/{organization}/mastertemplatecodefolder/id/mastertemplatecodefolder/{folderId}")]
        public Repository.MastertemplatecodeFolder CreateMastertemplatecodeFolderInFolder(string organization, string folderId, Repository.MastertemplatecodeFolder newFolder)
        {
            return WrapCall<Repository.MastertemplatecodeFolder>(organization, (authenticationHandle) => 
            { 
              // This is the folder-parent twin of the project call above, again forwarding only
              // Name.
              return MastertemplatecodeFolder.NewMastertemplatecodeFolderInFolder(authenticationHandle, folderId, newFolder.Name);
            });
        }
        
        /// <summary>
        /// The content is read by revision id, not by mastertemplatecode id, so a caller must first
        /// know which revision it wants.
        /// </summary>
        [OperationContract]
        [WebGet(ResponseFormat=WebMessageFormat.Xml, BodyStyle=WebMessageBodyStyle.Bare, UriTemplate="/v1/{organization}/mastertemplatecoderevisioncontent/id/mastertemplatecoderevision/{revisionId}")]
        public Repository.MastertemplatecodeContent GetMastertemplatecodeRevisionContent(string organization, string revisionId)
        {
            return WrapCall<Repository.MastertemplatecodeContent>(organization, (authenticationHandle) => 
            { 
              return MastertemplatecodeContent.MastertemplatecodeContentId(authenticationHandle, revisionId);
            });
        }
        
        /// <summary>
        /// The error document content for a revision is served under its own errordocumentcontent
        /// resource, but it is still addressed by the mastertemplatecode revision id.
        /// </summary>
        [OperationContract]
        [WebGet(ResponseFormat=WebMessageFormat.Xml, BodyStyle=WebMessageBodyStyle.Bare, UriTemplate="/v1/{organization}/errordocumentcontent/id/mastertemplatecoderevision/{mastertemplatecodeRevisionId}")]
        public Repository.ErrordocumentContent GetMastertemplatecodeErrordocumentContent(string organization, string mastertemplatecodeRevisionId)
        {
            return WrapCall<Repository.ErrordocumentContent>(organization, (authenticationHandle) => 
            { 
              // The lookup is a static method of MastertemplatecodeRevision that receives the
              // revision id.
              return MastertemplatecodeRevision.ErrordocumentContentId(authenticationHandle, mastertemplatecodeRevisionId);
            });
        }
        
        /// <summary>
        /// The PUT body is the full MastertemplatecodeContent, and it is also the type returned, so
        /// the saved content is echoed back.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "PUT", ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare, UriTemplate = "/v1/{organization}/mastertemplatecoderevisioncontent/id/mastertemplatecoderevision/{revisionId}")]
        public Repository.MastertemplatecodeContent SaveMastertemplatecodeRevisionContent(string organization, string revisionId, Repository.MastertemplatecodeContent mastertemplatecodeContent)
        {
            // This is the only call in the file that hands the request body to WrapCall as well as
            // capturing it in the lambda. It uses a separate WrapCall overload, so anything that
            // overload does with the content happens around the save.
            return WrapCall<Repository.MastertemplatecodeContent>(organization, mastertemplatecodeContent, (authenticationHandle) => 
            { 
              return MastertemplatecodeContent.SaveMastertemplatecodeRevision(authenticationHandle, revisionId, mastertemplatecodeContent);
            });
        }
        
        /// <summary>
        /// DELETE on the item's route returns a Mastertemplatecode rather than no content, so the
        /// caller receives the deleted item's representation.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "DELETE", ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare, UriTemplate = "/v1/{organization}/mastertemplatecode/id/mastertemplatecode/{mastertemplatecodeId}")]
        public Repository.Mastertemplatecode DeleteMastertemplatecode(string organization, string mastertemplatecodeId)
        {
            return WrapCall<Repository.Mastertemplatecode>(organization, (authenticationHandle) => 
            { 
              return Mastertemplatecode.DeleteMastertemplatecode(authenticationHandle, mastertemplatecodeId);
            });
        }
        
        /// <summary>
        /// A single revision is deleted by its own id, and the returned value is that revision.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "DELETE", ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare, UriTemplate = "/v1/{organization}/mastertemplatecoderevision/id/mastertemplatecoderevision/{revisionId}")]
        public Repository.MastertemplatecodeRevision DeleteMastertemplatecodeRevision(string organization, string revisionId)
        {
            return WrapCall<Repository.MastertemplatecodeRevision>(organization, (authenticationHandle) => 
            { 
              return MastertemplatecodeRevision.DeleteMastertemplatecodeRevision(authenticationHandle, revisionId);
            });
        }
        
        /// <summary>
        /// Lock and unlock share one route, POST to lock and DELETE to unlock. Both are addressed
        /// by mastertemplatecode id and both return a revision.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare, UriTemplate = "/v1/{organization}/mastertemplatecoderevision/id/mastertemplatecode/{mastertemplatecodeId}/lock")]
        public Repository.MastertemplatecodeRevision LockMastertemplatecode(string organization, string mastertemplatecodeId)
        {
            return WrapCall<Repository.MastertemplatecodeRevision>(organization, (authenticationHandle) => 
            { 
              return Mastertemplatecode.LockMastertemplatecode(authenticationHandle, mastertemplatecodeId);
            });
        }
        
        /// <summary>
        /// Releasing the lock needs only the item id, with no revision id in the path.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "DELETE", ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare, UriTemplate = "/v1/{organization}/mastertemplatecoderevision/id/mastertemplatecode/{mastertemplatecodeId}/lock")]
        public Repository.MastertemplatecodeRevision UnlockMastertemplatecode(string organization, string mastertemplatecodeId)
        {
            return WrapCall<Repository.MastertemplatecodeRevision>(organization, (authenticationHandle) => 
            { 
              return Mastertemplatecode.UnlockMastertemplatecode(authenticationHandle, mastertemplatecodeId);
            });
        }
        
        /// <summary>
        /// This compile route sits under mastertemplatecoderevision and returns a revision. The
        /// route below compiles the same item but sits under mastertemplatecode and returns the
        /// item.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare, UriTemplate = "/v1/{organization}/mastertemplatecoderevision/id/mastertemplatecode/{mastertemplatecodeId}/compile")]
        public Repository.MastertemplatecodeRevision CompileMastertemplatecode(string organization, string mastertemplatecodeId)
        {
            return WrapCall<Repository.MastertemplatecodeRevision>(organization, (authenticationHandle) => 
            { 
              // CompileMastertemplatecode is the revision-returning variant, while
              // CompileMastertemplatecode2 backs the other route.
              return Mastertemplatecode.CompileMastertemplatecode(authenticationHandle, mastertemplatecodeId);
            });
        }
        
        /// <summary>
        /// Only the first path segment separates this route from the one above, so both can coexist
        /// with the same method and trailing path.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare, UriTemplate = "/v1/{organization}/mastertemplatecode/id/mastertemplatecode/{mastertemplatecodeId}/compile")]
        public Repository.Mastertemplatecode CompileMastertemplatecode2(string organization, string mastertemplatecodeId)
        {
            return WrapCall<Repository.Mastertemplatecode>(organization, (authenticationHandle) => 
            { 
              return Mastertemplatecode.CompileMastertemplatecode2(authenticationHandle, mastertemplatecodeId);
            });
        }
        
        /// <summary>
        /// This is the only status route for mastertemplatecode. Like its databackbone counterpart,
        /// it takes the revision as an ObjectRefClass body.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "PUT", ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare, UriTemplate = "/v1/{organization}/mastertemplatecode/id/mastertemplatecode/{mastertemplatecodeId}/acceptedrevisionproperty")]
        public Repository.Mastertemplatecode ChangeMastertemplatecodeRevisionStatusAccepted(string organization, string mastertemplatecodeId, Repository.ObjectRefClass revisionId)
        {
            return WrapCall<Repository.Mastertemplatecode>(organization, (authenticationHandle) => 
            { 
              // The status literal "accepted" is passed exactly as in the databackbone routes, so
              // both families must keep to the same status strings.
              return Mastertemplatecode.ChangeMastertemplatecodeRevisionStatus(authenticationHandle, mastertemplatecodeId, revisionId, "accepted"); 
            });
        }
        #endregion
        
    }
    
}
