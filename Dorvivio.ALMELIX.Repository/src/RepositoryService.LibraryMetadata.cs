/*
 * Exposes library, library revision, metadata, metadata revision and user message operations as
 * WCF REST endpoints, and every response is serialized as XML. Each method takes its identifiers
 * from the UriTemplate path and query, and for PUT and POST routes with a body also takes the bare
 * request body. It then calls WrapCall with the organization and a lambda. The lambda receives an
 * authentication handle and forwards the values to a static method on a domain type, and that
 * result becomes the response. Library and metadata routes mirror each other almost one for one,
 * and this part of the class keeps no shared state between calls.
 */
namespace Dorvivio.ALMELIX.Repository
{
    using System;
    using System.ServiceModel;
    using System.ServiceModel.Web;
    using System.ServiceModel.Activation;

    public partial class RepositoryService
    {
        /// <summary>
        /// Path variables bind to same-named string parameters, while includedeleted is a query
        /// value that WCF converts to bool. For example, GET
        /// /v1/org1/libraries/path/p1?includedeleted=true binds organization "org1", project "p1"
        /// and includeDeleted true. A request that omits the query value binds false.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "/v1/{organization}/libraries/path/{project}?includedeleted={includeDeleted}", BodyStyle = WebMessageBodyStyle.Bare, ResponseFormat = WebMessageFormat.Xml)]
        public LibraryCollection GetLibrariesFromProjectPath(string organization, string project, bool includeDeleted)
        {
            // The generic argument must equal the method's return type because WrapCall's result
            // is returned unchanged. The handle exists only as the lambda's parameter, so any call
            // that needs it has to stay inside the lambda.
            return WrapCall<LibraryCollection>(organization, (authenticationHandle) =>
            {
                // The project is located by its path string, not by an id. The includeDeleted flag
                // is forwarded as is, and what it includes is decided inside
                // LibraryCollectionPath.
                return LibraryCollection.LibraryCollectionPath(authenticationHandle, project, includeDeleted);
            });
        }

        /// <summary>
        /// DeleteLibrary uses the same URI, and WCF separates the two only by HTTP method, GET here
        /// and DELETE there. Editing one template without the other splits the pair.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "/v1/{organization}/library/id/library/{libraryId}", BodyStyle = WebMessageBodyStyle.Bare, ResponseFormat = WebMessageFormat.Xml)]
        public Library GetLibraryInfo(string organization, string libraryId)
        {
            return WrapCall<Library>(organization, (authenticationHandle) =>
            {
                return Library.LibraryData(authenticationHandle, libraryId);
            });
        }

        /// <summary>
        /// This is the same resource shape as the metadata revision list, with a library id in the
        /// path and an includedeleted query flag.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "/v1/{organization}/libraryrevisions/id/library/{libraryId}?includedeleted={includeDeleted}", BodyStyle = WebMessageBodyStyle.Bare, ResponseFormat = WebMessageFormat.Xml)]
        public LibraryRevisionCollection GetLibraryRevisionsFromLibrary(string organization, string libraryId, bool includeDeleted)
        {
            return WrapCall<LibraryRevisionCollection>(organization, (authenticationHandle) =>
            {
                // ClassIds.Library tells the collection builder which kind of object libraryId
                // refers to. The metadata counterpart passes ClassIds.Metadata to its own
                // collection type.
                return LibraryRevisionCollection.LibraryRevisionCollectionId(authenticationHandle, ClassIds.Library, libraryId, includeDeleted);
            });
        }

        /// <summary>
        /// With Bare body style, the whole request body is deserialized as the ObjectRefClass
        /// naming the revision, while the library comes from the path. The accepted and published
        /// routes share one Library method and differ only in the status literal.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "/v1/{organization}/library/id/library/{libraryId}/acceptedrevisionproperty", BodyStyle = WebMessageBodyStyle.Bare, Method = "PUT", ResponseFormat = WebMessageFormat.Xml)]
        public Library ChangeLibraryRevisionStatusAccepted(string organization, string libraryId, ObjectRefClass revisionId)
        {
            return WrapCall<Library>(organization, (authenticationHandle) =>
            {
                // The literal "accepted" selects which status is moved to the given revision. It
                // must match what ChangeLibraryRevisionStatus recognizes, since the published
                // route passes "published" to the same method.
                return Library.ChangeLibraryRevisionStatus(authenticationHandle, libraryId, revisionId, "accepted");
            });
        }

        /// <summary>
        /// This mirrors the accepted route except for the URI segment and the status literal. Both
        /// return the Library rather than the revision.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "/v1/{organization}/library/id/library/{libraryId}/publishedrevisionproperty", BodyStyle = WebMessageBodyStyle.Bare, Method = "PUT", ResponseFormat = WebMessageFormat.Xml)]
        public Library ChangeLibraryRevisionStatusPublished(string organization, string libraryId, ObjectRefClass revisionId)
        {
            return WrapCall<Library>(organization, (authenticationHandle) =>
            {
                return Library.ChangeLibraryRevisionStatus(authenticationHandle, libraryId, revisionId, "published");
            });
        }

        /// <summary>
        /// Rejecting a single revision is a PUT on that revision's rejectionproperty. Rejecting a
        /// library instead is a POST to the library's rejection resource.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "/v1/{organization}/libraryrevision/id/libraryrevision/{revisionId}/rejectionproperty", BodyStyle = WebMessageBodyStyle.Bare, Method = "PUT", ResponseFormat = WebMessageFormat.Xml)]
        public LibraryRevision RejectLibraryRevision(string organization, string revisionId, Rejection rejection)
        {
            return WrapCall<LibraryRevision>(organization, (authenticationHandle) =>
            {
                // Only Reason is read from the body. The rejection argument is dereferenced inside
                // the lambda, so an absent body fails during WrapCall's call rather than before
                // it.
                return LibraryRevision.RejectLibraryRevision(authenticationHandle, revisionId, rejection.Reason);
            });
        }

        /// <summary>
        /// POST and DELETE on this one URI form a pair that takes and releases the lock. Both
        /// return a LibraryRevision, not the Library named in the path.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "/v1/{organization}/libraryrevision/id/library/{libraryId}/lock", BodyStyle = WebMessageBodyStyle.Bare, Method = "POST", ResponseFormat = WebMessageFormat.Xml)]
        public LibraryRevision LockLibrary(string organization, string libraryId)
        {
            return WrapCall<LibraryRevision>(organization, (authenticationHandle) =>
            {
                // Only the library id is passed, and the revision to return is chosen inside
                // Library.LockLibrary.
                return Library.LockLibrary(authenticationHandle, libraryId);
            });
        }

        /// <summary>
        /// This is the DELETE half of the lock pair and must keep the same template as LockLibrary
        /// to stay paired with it.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "/v1/{organization}/libraryrevision/id/library/{libraryId}/lock", BodyStyle = WebMessageBodyStyle.Bare, Method = "DELETE", ResponseFormat = WebMessageFormat.Xml)]
        public LibraryRevision UnlockLibrary(string organization, string libraryId)
        {
            return WrapCall<LibraryRevision>(organization, (authenticationHandle) =>
            {
                return Library.UnlockLibrary(authenticationHandle, libraryId);
            });
        }

        /// <summary>
        /// WebInvoke with Method GET matches requests like WebGet does. The status value arrives as
        /// a raw string, and userindependent arrives as a query value converted to bool.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "/v1/{organization}/libraryrevision/id/library/{libraryId}?status={status}&userindependent={userIndependent}", BodyStyle = WebMessageBodyStyle.Bare, Method = "GET", ResponseFormat = WebMessageFormat.Xml)]
        public LibraryRevision ViewLibrary(string organization, string libraryId, string status, bool userIndependent)
        {
            return WrapCall<LibraryRevision>(organization, (authenticationHandle) =>
            {
                // The status string is forwarded without checks, so the values it may take are
                // defined by Library.ViewLibrary.
                return Library.ViewLibrary(authenticationHandle, libraryId, status, userIndependent);
            });
        }

        /// <summary>
        /// DeleteLibraryRevision uses the same revision URI, and only the HTTP method separates the
        /// two routes.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "/v1/{organization}/libraryrevision/id/libraryrevision/{libraryRevisionId}", BodyStyle = WebMessageBodyStyle.Bare, Method = "GET", ResponseFormat = WebMessageFormat.Xml)]
        public LibraryRevision GetLibraryRevision(string organization, string libraryRevisionId)
        {
            return WrapCall<LibraryRevision>(organization, (authenticationHandle) =>
            {
                return LibraryRevision.LibraryRevisionDetailsId(authenticationHandle, libraryRevisionId);
            });
        }

        /// <summary>
        /// This shares its URI with GetLibraryInfo and returns a Library body even though the
        /// request is a DELETE.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "/v1/{organization}/library/id/library/{libraryId}", BodyStyle = WebMessageBodyStyle.Bare, Method = "DELETE", ResponseFormat = WebMessageFormat.Xml)]
        public Library DeleteLibrary(string organization, string libraryId)
        {
            return WrapCall<Library>(organization, (authenticationHandle) =>
            {
                return Library.DeleteLibrary(authenticationHandle, libraryId);
            });
        }

        [OperationContract]
        [WebInvoke(UriTemplate = "/v1/{organization}/libraryrevision/id/libraryrevision/{revisionId}", BodyStyle = WebMessageBodyStyle.Bare, Method = "DELETE", ResponseFormat = WebMessageFormat.Xml)]
        public LibraryRevision DeleteLibraryRevision(string organization, string revisionId)
        {
            return WrapCall<LibraryRevision>(organization, (authenticationHandle) =>
            {
                return LibraryRevision.DeleteLibraryRevision(authenticationHandle, revisionId);
            });
        }

        /// <summary>
        /// The body is deserialized as a Library, and the parent project id comes from the path.
        /// The result is a ResultWithWarning rather than the new Library.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "/v1/{organization}/library/id/project/{projectId}", BodyStyle = WebMessageBodyStyle.Bare, Method = "POST", ResponseFormat = WebMessageFormat.Xml)]
        public ResultWithWarning CreateLibraryInProject(string organization, string projectId, Library library)
        {
            return WrapCall<ResultWithWarning>(organization, (authenticationHandle) =>
            {
                // ClassIds.Project names the class of the parent object whose id is projectId.
                return Library.CreateNewLibrary(authenticationHandle, ClassIds.Project, projectId, library);
            });
        }

        /// <summary>
        /// The revision is identified only by revId from the path. Of the body's LibraryRevision,
        /// only Description is used, so any id or other field in the body has no effect.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "/v1/{organization}/libraryrevision/id/libraryrevision/{revId}/description", BodyStyle = WebMessageBodyStyle.Bare, Method = "PUT", ResponseFormat = WebMessageFormat.Xml)]
        public LibraryRevision SetLibraryRevisionDescription(string organization, string revId, LibraryRevision libraryRevision)
        {
            return WrapCall<LibraryRevision>(organization, (authenticationHandle) =>
            {
                return LibraryRevision.ChangeLibraryRevisionDescription(authenticationHandle, revId, libraryRevision.Description);
            });
        }

        /// <summary>
        /// As with the description route, only library.Name is read from the body, and the target
        /// library comes from libraryId in the path.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "/v1/{organization}/library/id/library/{libraryId}/name", BodyStyle = WebMessageBodyStyle.Bare, Method = "PUT", ResponseFormat = WebMessageFormat.Xml)]
        public ResultWithWarning SetLibraryName(string organization, string libraryId, Library library)
        {
            return WrapCall<ResultWithWarning>(organization, (authenticationHandle) =>
            {
                return Library.ChangeLibraryName(authenticationHandle, libraryId, library.Name);
            });
        }

        /// <summary>
        /// The tip routes take no body and no revision id, and they use POST rather than the PUT of
        /// the explicit-revision routes. Which revision counts as the tip is settled inside
        /// ChangeLibraryRevisionStatusTip.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "/v1/{organization}/library/id/library/{libraryId}/acceptedrevisionproperty/tip", BodyStyle = WebMessageBodyStyle.Bare, Method = "POST", ResponseFormat = WebMessageFormat.Xml)]
        public Library ChangeLibraryRevisionStatusAcceptedTip(string organization, string libraryId)
        {
            return WrapCall<Library>(organization, (authenticationHandle) =>
            {
                return Library.ChangeLibraryRevisionStatusTip(authenticationHandle, libraryId, "accepted");
            });
        }

        /// <summary>
        /// This is the published counterpart of the accepted tip route, and it passes "published"
        /// to the same method.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "/v1/{organization}/library/id/library/{libraryId}/publishedrevisionproperty/tip", BodyStyle = WebMessageBodyStyle.Bare, Method = "POST", ResponseFormat = WebMessageFormat.Xml)]
        public Library ChangeLibraryRevisionStatusPublishedTip(string organization, string libraryId)
        {
            return WrapCall<Library>(organization, (authenticationHandle) =>
            {
                return Library.ChangeLibraryRevisionStatusTip(authenticationHandle, libraryId, "published");
            });
        }

        /// <summary>
        /// Only rejection.Reason reaches Library.RejectLibrary, and the library comes from the
        /// path.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "/v1/{organization}/library/id/library/{libraryId}/rejection", BodyStyle = WebMessageBodyStyle.Bare, Method = "POST", ResponseFormat = WebMessageFormat.Xml)]
        public Library RejectLibrary(string organization, string libraryId, Rejection rejection)
        {
            return WrapCall<Library>(organization, (authenticationHandle) =>
            {
                return Library.RejectLibrary(authenticationHandle, libraryId, rejection.Reason);
            });
        }

        /// <summary>
        /// SaveLibraryRevisionContent uses the same URI, and the two routes are separated by GET
        /// and PUT.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "/v1/{organization}/libraryrevisioncontent/id/libraryrevision/{revisionId}", BodyStyle = WebMessageBodyStyle.Bare, ResponseFormat = WebMessageFormat.Xml)]
        public LibraryContent GetLibraryRevisionContent(string organization, string revisionId)
        {
            return WrapCall<LibraryContent>(organization, (authenticationHandle) =>
            {
                return LibraryContent.LibraryContentId(authenticationHandle, revisionId);
            });
        }

        [OperationContract]
        [WebInvoke(UriTemplate = "/v1/{organization}/libraryrevisioncontent/id/libraryrevision/{revisionId}", BodyStyle = WebMessageBodyStyle.Bare, Method = "PUT", ResponseFormat = WebMessageFormat.Xml)]
        public LibraryContent SaveLibraryRevisionContent(string organization, string revisionId, LibraryContent libraryContent)
        {
            // This is the only route here that also passes its body to WrapCall, using a
            // three-argument overload. The lambda still uses libraryContent through its captured
            // parameter.
            return WrapCall<LibraryContent>(organization, libraryContent, (authenticationHandle) =>
            {
                return LibraryContent.SaveLibraryRevision(authenticationHandle, revisionId, libraryContent);
            });
        }

        /// <summary>
        /// The template variable {libraryrevisionId} and the parameter libraryRevisionId differ
        /// only in letter case. WCF matches these names case-insensitively, so a rename must keep
        /// them equal apart from case.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "/v1/{organization}/errordocumentcontent/id/libraryrevision/{libraryrevisionId}", BodyStyle = WebMessageBodyStyle.Bare, ResponseFormat = WebMessageFormat.Xml)]
        public ErrordocumentContent GetLibraryErrordocumentContent(string organization, string libraryRevisionId)
        {
            return WrapCall<ErrordocumentContent>(organization, (authenticationHandle) =>
            {
                // The error document content is fetched through a LibraryRevision method, keyed by
                // the revision id.
                return LibraryRevision.ErrordocumentContentId(authenticationHandle, libraryRevisionId);
            });
        }

        /// <summary>
        /// The available functions are looked up per project id, and the call lives on Library.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "/v1/{organization}/available-libraryfunctions/id/project/{projectId}", BodyStyle = WebMessageBodyStyle.Bare, ResponseFormat = WebMessageFormat.Xml)]
        public AvailableLibraryFunctionCollection GetAvailableLibraryFunctions(string organization, string projectId)
        {
            return WrapCall<AvailableLibraryFunctionCollection>(organization, (authenticationHandle) =>
            {
                return Library.AvailableLibraryFunctions(authenticationHandle, projectId);
            });
        }

        /// <summary>
        /// The query key includeread differs from the parameter name. Binding follows the name
        /// inside the braces, includeAlreadyRead, which is converted to bool and is false when the
        /// key is omitted.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "/v1/{organization}/usermessages?includeread={includeAlreadyRead}", BodyStyle = WebMessageBodyStyle.Bare, ResponseFormat = WebMessageFormat.Xml)]
        public UserMessageCollection GetMessageCollection(string organization, bool includeAlreadyRead)
        {
            return WrapCall<UserMessageCollection>(organization, (authenticationHandle) =>
            {
                return UserMessageCollection.GetMessageCollection(authenticationHandle, includeAlreadyRead);
            });
        }

        /// <summary>
        /// This is a PUT with no body, so the message id in the path is the only input besides the
        /// organization.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "/v1/{organization}/usermessage/id/usermessage/{id}/read", BodyStyle = WebMessageBodyStyle.Bare, Method = "PUT", ResponseFormat = WebMessageFormat.Xml)]
        public UserMessage SetMessageRead(string organization, string id)
        {
            return WrapCall<UserMessage>(organization, (authenticationHandle) =>
            {
                return UserMessage.SetMessageAsRead(authenticationHandle, id);
            });
        }

        /// <summary>
        /// This route and the path-based one below return the same MetadataCollection. One locates
        /// the project by id and the other by path.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "/v1/{organization}/metadatas/id/project/{projectId}?includedeleted={includeDeleted}", BodyStyle = WebMessageBodyStyle.Bare, ResponseFormat = WebMessageFormat.Xml)]
        public MetadataCollection GetMetadatasFromProjectId(string organization, string projectId, bool includeDeleted)
        {
            return WrapCall<MetadataCollection>(organization, (authenticationHandle) =>
            {
                return MetadataCollection.MetadataCollectionId(authenticationHandle, projectId, includeDeleted);
            });
        }

        /// <summary>
        /// This mirrors GetLibrariesFromProjectPath, with project as a path string and
        /// includeDeleted taken from the query.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "/v1/{organization}/metadatas/path/{project}?includedeleted={includeDeleted}", BodyStyle = WebMessageBodyStyle.Bare, ResponseFormat = WebMessageFormat.Xml)]
        public MetadataCollection GetMetadatasFromProjectPath(string organization, string project, bool includeDeleted)
        {
            return WrapCall<MetadataCollection>(organization, (authenticationHandle) =>
            {
                return MetadataCollection.MetadataCollectionPath(authenticationHandle, project, includeDeleted);
            });
        }

        /// <summary>
        /// DeleteMetadata uses this same URI, and only GET and DELETE distinguish them.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "/v1/{organization}/metadata/id/metadata/{metadataId}", BodyStyle = WebMessageBodyStyle.Bare, ResponseFormat = WebMessageFormat.Xml)]
        public Metadata GetMetadataInfo(string organization, string metadataId)
        {
            return WrapCall<Metadata>(organization, (authenticationHandle) =>
            {
                return Metadata.MetadataData(authenticationHandle, metadataId);
            });
        }

        [OperationContract]
        [WebGet(UriTemplate = "/v1/{organization}/metadatarevisions/id/metadata/{metadataId}?includedeleted={includeDeleted}", BodyStyle = WebMessageBodyStyle.Bare, ResponseFormat = WebMessageFormat.Xml)]
        public MetadataRevisionCollection GetMetadataRevisionsFromMetadata(string organization, string metadataId, bool includeDeleted)
        {
            return WrapCall<MetadataRevisionCollection>(organization, (authenticationHandle) =>
            {
                // ClassIds.Metadata marks metadataId as a metadata id for the revision collection
                // builder.
                return MetadataRevisionCollection.MetadataRevisionCollectionId(authenticationHandle, ClassIds.Metadata, metadataId, includeDeleted);
            });
        }

        /// <summary>
        /// The body is the ObjectRefClass of the revision to mark, and "accepted" selects the
        /// status in Metadata.ChangeMetadataRevisionStatus.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "/v1/{organization}/metadata/id/metadata/{metadataId}/acceptedrevisionproperty", BodyStyle = WebMessageBodyStyle.Bare, Method = "PUT", ResponseFormat = WebMessageFormat.Xml)]
        public Metadata ChangeMetadataRevisionStatusAccepted(string organization, string metadataId, ObjectRefClass revisionId)
        {
            return WrapCall<Metadata>(organization, (authenticationHandle) =>
            {
                return Metadata.ChangeMetadataRevisionStatus(authenticationHandle, metadataId, revisionId, "accepted");
            });
        }

        /// <summary>
        /// This shares a method with the accepted route and differs only in the "published" literal
        /// and the URI segment.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "/v1/{organization}/metadata/id/metadata/{metadataId}/publishedrevisionproperty", BodyStyle = WebMessageBodyStyle.Bare, Method = "PUT", ResponseFormat = WebMessageFormat.Xml)]
        public Metadata ChangeMetadataRevisionStatusPublished(string organization, string metadataId, ObjectRefClass revisionId)
        {
            return WrapCall<Metadata>(organization, (authenticationHandle) =>
            {
                return Metadata.ChangeMetadataRevisionStatus(authenticationHandle, metadataId, revisionId, "published");
            });
        }

        /// <summary>
        /// Only rejection.Reason is forwarded, and the revision is identified by the path.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "/v1/{organization}/metadatarevision/id/metadatarevision/{revisionId}/rejectionproperty", BodyStyle = WebMessageBodyStyle.Bare, Method = "PUT", ResponseFormat = WebMessageFormat.Xml)]
        public MetadataRevision RejectMetadataRevision(string organization, string revisionId, Rejection rejection)
        {
            return WrapCall<MetadataRevision>(organization, (authenticationHandle) =>
            {
                return MetadataRevision.RejectMetadataRevision(authenticationHandle, revisionId, rejection.Reason);
            });
        }

        /// <summary>
        /// POST and DELETE on this one URI take and release the metadata lock, and each returns a
        /// MetadataRevision.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "/v1/{organization}/metadatarevision/id/metadata/{metadataId}/lock", BodyStyle = WebMessageBodyStyle.Bare, Method = "POST", ResponseFormat = WebMessageFormat.Xml)]
        public MetadataRevision LockMetadata(string organization, string metadataId)
        {
            return WrapCall<MetadataRevision>(organization, (authenticationHandle) =>
            {
                return Metadata.LockMetadata(authenticationHandle, metadataId);
            });
        }

        /// <summary>
        /// This route must keep LockMetadata's template to remain the DELETE half of the pair.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "/v1/{organization}/metadatarevision/id/metadata/{metadataId}/lock", BodyStyle = WebMessageBodyStyle.Bare, Method = "DELETE", ResponseFormat = WebMessageFormat.Xml)]
        public MetadataRevision UnlockMetadata(string organization, string metadataId)
        {
            return WrapCall<MetadataRevision>(organization, (authenticationHandle) =>
            {
                return Metadata.UnlockMetadata(authenticationHandle, metadataId);
            });
        }

        /// <summary>
        /// The status string is forwarded without checks to Metadata.ViewMetadata, and
        /// userindependent is converted from the query to bool.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "/v1/{organization}/metadatarevision/id/metadata/{metadataId}?status={status}&userindependent={userIndependent}", BodyStyle = WebMessageBodyStyle.Bare, Method = "GET", ResponseFormat = WebMessageFormat.Xml)]
        public MetadataRevision ViewMetadata(string organization, string metadataId, string status, bool userIndependent)
        {
            return WrapCall<MetadataRevision>(organization, (authenticationHandle) =>
            {
                return Metadata.ViewMetadata(authenticationHandle, metadataId, status, userIndependent);
            });
        }

        /// <summary>
        /// This DELETE shares its URI with GetMetadataInfo and returns a Metadata body.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "/v1/{organization}/metadata/id/metadata/{metadataId}", BodyStyle = WebMessageBodyStyle.Bare, Method = "DELETE", ResponseFormat = WebMessageFormat.Xml)]
        public Metadata DeleteMetadata(string organization, string metadataId)
        {
            return WrapCall<Metadata>(organization, (authenticationHandle) =>
            {
                return Metadata.DeleteMetadata(authenticationHandle, metadataId);
            });
        }

        [OperationContract]
        [WebInvoke(UriTemplate = "/v1/{organization}/metadatarevision/id/metadatarevision/{revisionId}", BodyStyle = WebMessageBodyStyle.Bare, Method = "DELETE", ResponseFormat = WebMessageFormat.Xml)]
        public MetadataRevision DeleteMetadataRevision(string organization, string revisionId)
        {
            return WrapCall<MetadataRevision>(organization, (authenticationHandle) =>
            {
                return MetadataRevision.DeleteMetadataRevision(authenticationHandle, revisionId);
            });
        }

        /// <summary>
        /// This is the only /v2 route in this file. Unlike library creation, which takes a Library,
        /// its body is a MetadataContent.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "/v2/{organization}/metadata/id/project/{projectId}", BodyStyle = WebMessageBodyStyle.Bare, Method = "POST", ResponseFormat = WebMessageFormat.Xml)]
        public ResultWithWarning CreateMetadataInProject(string organization, string projectId, MetadataContent content)
        {
            return WrapCall<ResultWithWarning>(organization, (authenticationHandle) =>
            {
                // ClassIds.Project names the class of the parent object, and the whole content
                // body is handed to CreateNewMetadata.
                return Metadata.CreateNewMetadata(authenticationHandle, ClassIds.Project, projectId, content);
            });
        }

        /// <summary>
        /// Only Description is read from the body's MetadataRevision, and the revision comes from
        /// revId in the path.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "/v1/{organization}/metadatarevision/id/metadatarevision/{revId}/description", BodyStyle = WebMessageBodyStyle.Bare, Method = "PUT", ResponseFormat = WebMessageFormat.Xml)]
        public MetadataRevision SetMetadataRevisionDescription(string organization, string revId, MetadataRevision metadataRevision)
        {
            return WrapCall<MetadataRevision>(organization, (authenticationHandle) =>
            {
                return MetadataRevision.ChangeMetadataRevisionDescription(authenticationHandle, revId, metadataRevision.Description);
            });
        }

        /// <summary>
        /// Only metadata.Name is read from the body, and the result is a ResultWithWarning rather
        /// than the renamed Metadata.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "/v1/{organization}/metadata/id/metadata/{metadataId}/name", BodyStyle = WebMessageBodyStyle.Bare, Method = "PUT", ResponseFormat = WebMessageFormat.Xml)]
        public ResultWithWarning SetMetadataName(string organization, string metadataId, Metadata metadata)
        {
            return WrapCall<ResultWithWarning>(organization, (authenticationHandle) =>
            {
                return Metadata.ChangeMetadataName(authenticationHandle, metadataId, metadata.Name);
            });
        }

        /// <summary>
        /// This route takes no body or revision id, and the tip revision is selected inside
        /// ChangeMetadataRevisionStatusTip.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "/v1/{organization}/metadata/id/metadata/{metadataId}/acceptedrevisionproperty/tip", BodyStyle = WebMessageBodyStyle.Bare, Method = "POST", ResponseFormat = WebMessageFormat.Xml)]
        public Metadata ChangeMetadataRevisionStatusAcceptedTip(string organization, string metadataId)
        {
            return WrapCall<Metadata>(organization, (authenticationHandle) =>
            {
                return Metadata.ChangeMetadataRevisionStatusTip(authenticationHandle, metadataId, "accepted");
            });
        }

        /// <summary>
        /// This is the published tip counterpart and passes "published" to the same method.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "/v1/{organization}/metadata/id/metadata/{metadataId}/publishedrevisionproperty/tip", BodyStyle = WebMessageBodyStyle.Bare, Method = "POST", ResponseFormat = WebMessageFormat.Xml)]
        public Metadata ChangeMetadataRevisionStatusPublishedTip(string organization, string metadataId)
        {
            return WrapCall<Metadata>(organization, (authenticationHandle) =>
            {
                return Metadata.ChangeMetadataRevisionStatusTip(authenticationHandle, metadataId, "published");
            });
        }

        /// <summary>
        /// Only Reason from the body reaches Metadata.RejectMetadata, and the metadata comes from
        /// the path.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "/v1/{organization}/metadata/id/metadata/{metadataId}/rejection", BodyStyle = WebMessageBodyStyle.Bare, Method = "POST", ResponseFormat = WebMessageFormat.Xml)]
        public Metadata RejectMetadata(string organization, string metadataId, Rejection rejection)
        {
            return WrapCall<Metadata>(organization, (authenticationHandle) =>
            {
                return Metadata.RejectMetadata(authenticationHandle, metadataId, rejection.Reason);
            });
        }    
    }
}
