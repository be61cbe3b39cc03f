/*
 * Exposes a versioned HTTP interface, rooted at /v1/{organization}/, over authorizations, BOM
 * configuration, changesets, cultures with their revisions and content, and libraries. Each
 * operation hands WrapCall the organization segment and an anonymous delegate, then returns
 * whatever WrapCall returns. The delegate takes an AuthenticationHandle and forwards it, with the
 * values bound from the URI template and any request body, to a static method or constructor on
 * the matching domain type. Operations with nothing to return use WrapCall<object> and have the
 * delegate return null. The class is partial, and its static fields are shared by every instance
 * and request in the process.
 */
namespace Dorvivio.ALMELIX.Repository {
    using System;
    using System.ServiceModel;
    using System.ServiceModel.Web;
    using System.CodeDom.Compiler;
    using System.Xml.Serialization;
    using System.ComponentModel;
    using System.ServiceModel.Activation;
    
    
    [System.ServiceModel.ServiceContractAttribute(Namespace="http://www.dorvivio-itp.com/repository/", Name="RepositoryService")]
    [System.ServiceModel.ServiceBehaviorAttribute(Name="Dorvivio.ITP.Repository.RepositoryService", ConfigurationName="Dorvivio.ITP.Repository.RepositoryService", Namespace ="http://www.dorvivio-itp.com/repository/")]
    [AspNetCompatibilityRequirements(RequirementsMode = AspNetCompatibilityRequirementsMode.Allowed)]
    public partial class RepositoryService {
        
        /// <summary>
        /// These fields are static, so each holds one value per application domain. Every service
        /// instance and every concurrent request sees the same values, and a write to them is not
        /// limited to a single call.
        /// </summary>
        private static TaskAdmin tasks;

        private static int defaultWaitTime;

        private static int maxActiveTasks;

        private static int errorOnTimeout;
        
        /// <summary>
        /// GET that takes user and object from the query string. With the bare body style, the
        /// result is serialized as the XML root element with no wrapper. Here and in
        /// PutAuthorizations, the compiler infers WrapCall's type argument from the delegate's
        /// return type; later operations name it explicitly.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute()]
        [WebGet(UriTemplate = "/v1/{organization}/authorizations?user={userId}&object={obj}", ResponseFormat=WebMessageFormat.Xml, BodyStyle= WebMessageBodyStyle.Bare)]
        public AuthorizationCollection GetAuthorizations(string organization, string userId, string obj) {
            return WrapCall(organization, delegate(AuthenticationHandle authenticationHandle) {
                return AuthorizationCollection.GetAuthorizations(authenticationHandle, userId, obj);
            });
        }
        
        /// <summary>
        /// PUT whose bare body is deserialized into the authorizations parameter, the one parameter
        /// not bound from the URI template. The mode value comes from the query string and is
        /// converted to int.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute()]
        [WebInvoke(UriTemplate = "/v1/{organization}/authorizations?user={userId}&object={obj}&mode={mode}", ResponseFormat=WebMessageFormat.Xml, BodyStyle= WebMessageBodyStyle.Bare, Method="PUT")]
        public AuthorizationCollection PutAuthorizations(string organization, string userId, string obj, AuthorizationCollection authorizations, int mode) {
            return WrapCall(organization, delegate(AuthenticationHandle authenticationHandle) {
                AuthorizationCollection.PutAuthorizations(authenticationHandle, userId, obj, authorizations, mode);
                // The response is the request body object as received, after the store call, not a
                // fresh read. The client therefore gets back what it sent.
                return authorizations;
            });
        }
        
        /// <summary>
        /// POST and DELETE on the same authorization URI both call
        /// Authorization.ChangeAuthorization and differ only in the fifth argument: true here,
        /// false in DeleteUserRole. roleNames and projectNames each arrive as a single query-string
        /// value and are passed through without parsing here.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute()]
        [WebInvoke(UriTemplate = "/v1/{organization}/authorization?user={userName}&roles={roleNames}&projects={projectNames}&reset={reset}", ResponseFormat=WebMessageFormat.Xml, BodyStyle=WebMessageBodyStyle.Bare, Method="POST")]
        public void AddUserRole(string organization, string userName, string roleNames, string projectNames, bool reset) {
            WrapCall<object>(organization, delegate(AuthenticationHandle authenticationHandle) {
                Authorization.ChangeAuthorization(authenticationHandle, userName, roleNames, projectNames, true, reset);
                // The operation is void, so null satisfies the delegate's object return type and
                // the value WrapCall returns is discarded.
                return null;
            });
        }
        
        /// <summary>
        /// Removal counterpart of AddUserRole: same URI shape with HTTP DELETE, and false as
        /// ChangeAuthorization's fifth argument. The reset flag is forwarded unchanged in both
        /// operations.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute()]
        [WebInvoke(UriTemplate = "/v1/{organization}/authorization?user={username}&roles={rolenames}&projects={projectnames}&reset={reset}", ResponseFormat=WebMessageFormat.Xml, BodyStyle= WebMessageBodyStyle.Bare, Method="DELETE")]
        public void DeleteUserRole(string organization, string userName, string roleNames, string projectNames, bool reset) {
            WrapCall<object>(organization, delegate(AuthenticationHandle authenticationHandle) {
                Authorization.ChangeAuthorization(authenticationHandle, userName, roleNames, projectNames, false, reset);
                return null;
            });
        }
        
        /// <summary>
        /// GET that returns the organization's BomConfig through BomConfig.Get. The handle is the
        /// only input the delegate passes on.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute()]
        [WebGet(UriTemplate = "/v1/{organization}/bom-config", ResponseFormat=WebMessageFormat.Xml, BodyStyle= WebMessageBodyStyle.Bare)]
        public BomConfig GetBomConfig(string organization) {
            return WrapCall<BomConfig>(organization, delegate(AuthenticationHandle authenticationHandle) {
                return BomConfig.Get(authenticationHandle);
            });
        }
        
        /// <summary>
        /// projectId, includeDeleted and restrictToActive all come from the query string. The two
        /// flags are bound as bool and passed straight to
        /// ChangesetCollection.ChangesetCollectionId.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute()]
        [WebGet(UriTemplate = "/v1/{organization}/changesets?project={projectId}&includedeleted={includeDeleted}&active={restrictToActive}", ResponseFormat=WebMessageFormat.Xml, BodyStyle= WebMessageBodyStyle.Bare)]
        public ChangesetCollection GetChangesets(string organization, string projectId, bool includeDeleted, bool restrictToActive) {
            return WrapCall<ChangesetCollection>(organization, delegate(AuthenticationHandle authenticationHandle) {
                return ChangesetCollection.ChangesetCollectionId(authenticationHandle, projectId, includeDeleted, restrictToActive);
            });
        }
        
        /// <summary>
        /// The result is whatever the Changeset constructor builds from the handle and the id in
        /// the path, rather than the output of a static loader.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute()]
        [WebGet(UriTemplate = "/v1/{organization}/changeset/id/changeset/{changesetId}", ResponseFormat=WebMessageFormat.Xml, BodyStyle= WebMessageBodyStyle.Bare)]
        public Changeset GetChangeset(string organization, string changesetId) {
            return WrapCall<Changeset>(organization, delegate(AuthenticationHandle authenticationHandle) {
                return new Changeset(authenticationHandle, changesetId);
            });
        }
        
        /// <summary>
        /// DELETE on the same URI as GetChangeset. It returns the Changeset that
        /// Changeset.DeleteChangeset hands back instead of an empty response.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute()]
        [WebInvoke(UriTemplate = "/v1/{organization}/changeset/id/changeset/{changesetId}", ResponseFormat=WebMessageFormat.Xml, BodyStyle= WebMessageBodyStyle.Bare, Method="DELETE")]
        public Changeset DeleteChangeset(string organization, string changesetId) {
            return WrapCall<Changeset>(organization, delegate(AuthenticationHandle authenticationHandle) {
                return Changeset.DeleteChangeset(authenticationHandle, changesetId);
            });
        }
        
        /// <summary>
        /// POST to the project's changeset URI. The bare body becomes the changeset parameter, and
        /// the result is a ResultWithWarning rather than the changeset itself.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute()]
        [WebInvoke(UriTemplate = "/v1/{organization}/changeset/id/project/{projectId}", ResponseFormat=WebMessageFormat.Xml, BodyStyle= WebMessageBodyStyle.Bare, Method="POST")]
        public ResultWithWarning CreateChangesetInProject(string organization, string projectId, Changeset changeset) {
            return WrapCall<ResultWithWarning>(organization, delegate(AuthenticationHandle authenticationHandle) {
                return Changeset.CreateNewChangeset(authenticationHandle, projectId, changeset);
            });
        }
        
        /// <summary>
        /// Only the Name of the body object is read, and its other fields are ignored. changeset
        /// must be non-null because its Name is read inside the delegate.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute()]
        [WebInvoke(UriTemplate = "/v1/{organization}/changeset/id/changeset/{changesetId}/name", ResponseFormat=WebMessageFormat.Xml, BodyStyle= WebMessageBodyStyle.Bare, Method="PUT")]
        public ResultWithWarning SetChangesetName(string organization, string changesetId, Changeset changeset) {
            return WrapCall<ResultWithWarning>(organization, delegate(AuthenticationHandle authenticationHandle) {
                return Changeset.ChangeChangesetName(authenticationHandle, changesetId, changeset.Name);
            });
        }
        
        /// <summary>
        /// Same shape as SetChangesetName, but it reads only Description. It returns the Changeset
        /// from ChangeChangesetDescription instead of a ResultWithWarning.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute()]
        [WebInvoke(UriTemplate = "/v1/{organization}/changeset/id/changeset/{changesetId}/description", ResponseFormat=WebMessageFormat.Xml, BodyStyle= WebMessageBodyStyle.Bare, Method="PUT")]
        public Changeset SetChangesetDescription(string organization, string changesetId, Changeset changeset) {
            return WrapCall<Changeset>(organization, delegate(AuthenticationHandle authenticationHandle) {
                return Changeset.ChangeChangesetDescription(authenticationHandle, changesetId, changeset.Description);
            });
        }
        
        /// <summary>
        /// PUT on .../active takes a whole Changeset body, but only its IsActive value is forwarded
        /// to Changeset.Disband.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute()]
        [WebInvoke(UriTemplate = "/v1/{organization}/changeset/id/changeset/{changesetId}/active", ResponseFormat=WebMessageFormat.Xml, BodyStyle=WebMessageBodyStyle.Bare, Method="PUT")]
        public Changeset Disband(string organization, string changesetId, Changeset changeset) {
            return WrapCall<Changeset>(organization, delegate(AuthenticationHandle authenticationHandle) {
                return Changeset.Disband(authenticationHandle, changesetId, changeset.IsActive);
            });
        }
        
        /// <summary>
        /// Reads the working changeset for the project given in the query string. It returns an
        /// ObjectRefClass reference, not a full Changeset.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute()]
        [WebGet(UriTemplate = "/v1/{organization}/changeset/working?project={projectId}", ResponseFormat=WebMessageFormat.Xml, BodyStyle= WebMessageBodyStyle.Bare)]
        public ObjectRefClass GetWorkingChangeset(string organization, string projectId) {
            return WrapCall<ObjectRefClass>(organization, delegate(AuthenticationHandle authenticationHandle) {
                return Changeset.GetWorkingChangesetForProject(authenticationHandle, projectId);
            });
        }
        
        /// <summary>
        /// PUT on the same URI as GetWorkingChangeset takes an ObjectRefClass body and forwards
        /// only its Changeset member. The value returned is a full Changeset.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute()]
        [WebInvoke(UriTemplate = "/v1/{organization}/changeset/working?project={projectId}", ResponseFormat=WebMessageFormat.Xml, BodyStyle= WebMessageBodyStyle.Bare, Method="PUT")]
        public Changeset SetWorkingChangeset(string organization, string projectId, ObjectRefClass changeset) {
            return WrapCall<Changeset>(organization, delegate(AuthenticationHandle authenticationHandle) {
                return Changeset.SetWorkingChangesetForProject(authenticationHandle, projectId, changeset.Changeset);
            });
        }
        
        /// <summary>
        /// DELETE on the working-changeset URI. It is declared to return object, but the delegate
        /// returns null, so no object comes back.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute()]
        [WebInvoke(UriTemplate = "/v1/{organization}/changeset/working?project={projectId}", ResponseFormat=WebMessageFormat.Xml, BodyStyle= WebMessageBodyStyle.Bare, Method="DELETE")]
        public object ClearWorkingChangeset(string organization, string projectId) {
            return WrapCall<object>(organization, delegate(AuthenticationHandle authenticationHandle) {
                Changeset.ClearWorkingChangesetForProject(authenticationHandle, projectId);
                return null;
            });
        }
        
        /// <summary>
        /// Lists the object references held by changeset {id}.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute()]
        [WebGet(UriTemplate = "/v1/{organization}/changeset/id/changeset/{id}/objects", ResponseFormat=WebMessageFormat.Xml, BodyStyle= WebMessageBodyStyle.Bare)]
        public ObjectRefCollection GetChangesetObjects(string organization, string id) {
            return WrapCall<ObjectRefCollection>(organization, delegate(AuthenticationHandle authenticationHandle) {
                return Changeset.GetObjects(authenticationHandle, id);
            });
        }
        
        /// <summary>
        /// POST, PUT and DELETE on this objects URI add to, replace and clear the list. This
        /// operation and the three after it set no ResponseFormat, so the endpoint's default
        /// response format applies instead of the explicit XML used elsewhere.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute()]
        [WebInvoke(Method="POST", UriTemplate="/v1/{organization}/changeset/id/changeset/{id}/objects", BodyStyle=WebMessageBodyStyle.Bare)]
        public Changeset AddChangesetObjects(string organization, string id, ObjectRefCollection objects) {
            return WrapCall<Changeset>(organization, delegate(AuthenticationHandle authenticationHandle) {
                return Changeset.AddObjects(authenticationHandle, id, objects);
            });
        }
        
        /// <summary>
        /// Replaces the changeset's whole object list with the body collection through
        /// Changeset.SetObjects.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute()]
        [WebInvoke(UriTemplate = "/v1/{organization}/changeset/id/changeset/{id}/objects", BodyStyle= WebMessageBodyStyle.Bare, Method="PUT")]
        public Changeset SetChangesetObjects(string organization, string id, ObjectRefCollection objects) {
            return WrapCall<Changeset>(organization, delegate(AuthenticationHandle authenticationHandle) {
                return Changeset.SetObjects(authenticationHandle, id, objects);
            });
        }
        
        /// <summary>
        /// Clears the list by replacing it with a new, empty ObjectRefCollection through the same
        /// SetObjects path as the PUT. There is no separate clear routine.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute()]
        [WebInvoke(UriTemplate = "/v1/{organization}/changeset/id/changeset/{id}/objects", BodyStyle= WebMessageBodyStyle.Bare, Method="DELETE")]
        public Changeset ClearChangesetObjects(string organization, string id) {
            return WrapCall<Changeset>(organization, delegate(AuthenticationHandle authenticationHandle) {
                return Changeset.SetObjects(authenticationHandle, id, new ObjectRefCollection());
            });
        }
        
        /// <summary>
        /// Removes one object named by the {type} and {objectId} path segments. For example,
        /// .../objects/id/T/42 removes the reference with type T and id 42.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute()]
        [WebInvoke(UriTemplate = "/v1/{organization}/changeset/id/changeset/{id}/objects/id/{type}/{objectId}", BodyStyle= WebMessageBodyStyle.Bare, Method="DELETE")]
        public Changeset RemoveChangesetObject(string organization, string id, string type, string objectId) {
            return WrapCall<Changeset>(organization, delegate(AuthenticationHandle authenticationHandle) {
                // RemoveObjects takes a collection, so the single reference is wrapped in a
                // one-element ObjectRefCollection.
                ObjectRefCollection objects = new ObjectRefCollection();
                objects.Add(new ObjectRefClass(type, objectId));
                return Changeset.RemoveObjects(authenticationHandle, id, objects);
            });
        }
        
        /// <summary>
        /// PUT on .../status reads Status and Description from the PromotionInfo body and returns
        /// the Message produced by Changeset.Promote. promotionInfo must be non-null because both
        /// of its members are read.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute()]
        [WebInvoke(UriTemplate = "/v1/{organization}/changeset/id/changeset/{changesetId}/status", ResponseFormat=WebMessageFormat.Xml, BodyStyle= WebMessageBodyStyle.Bare, Method="PUT")]
        public Message PromoteChangeset(string organization, string changesetId, PromotionInfo promotionInfo) {
            return WrapCall<Message>(organization, delegate(AuthenticationHandle authenticationHandle) {
                return Changeset.Promote(authenticationHandle, changesetId, promotionInfo.Status, promotionInfo.Description);
            });
        }
        
        /// <summary>
        /// Returns the changeset summary as RawData from Changeset.Summary, with the id taken from
        /// the path.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute()]
        [WebGet(UriTemplate = "/v1/{organization}/changeset/id/changeset/{id}/summary", ResponseFormat=WebMessageFormat.Xml, BodyStyle= WebMessageBodyStyle.Bare)]
        public RawData ChangesetSummary(string organization, string id) {
            return WrapCall<RawData>(organization, delegate(AuthenticationHandle authenticationHandle) {
                return Changeset.Summary(authenticationHandle, id);
            });
        }
        
        /// <summary>
        /// The cultures of a project can be looked up in two ways: by project id here, or by
        /// project path in GetCulturesFromProjectPath. Both take includeDeleted from the query
        /// string.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute()]
        [WebGet(UriTemplate = "/v1/{organization}/cultures/id/project/{projectId}?includedeleted={includeDeleted}", ResponseFormat=WebMessageFormat.Xml, BodyStyle= WebMessageBodyStyle.Bare)]
        public CultureCollection GetCulturesFromProjectId(string organization, string projectId, bool includeDeleted) {
            return WrapCall<CultureCollection>(organization, delegate(AuthenticationHandle authenticationHandle) {
                return CultureCollection.CultureCollectionId(authenticationHandle, projectId, includeDeleted);
            });
        }
        
        /// <summary>
        /// The {project} segment is passed as a path string to
        /// CultureCollection.CultureCollectionPath, not as an id.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute()]
        [WebGet(UriTemplate = "/v1/{organization}/cultures/path/{project}?includedeleted={includeDeleted}", ResponseFormat=WebMessageFormat.Xml, BodyStyle= WebMessageBodyStyle.Bare)]
        public CultureCollection GetCulturesFromProjectPath(string organization, string project, bool includeDeleted) {
            return WrapCall<CultureCollection>(organization, delegate(AuthenticationHandle authenticationHandle) {
                return CultureCollection.CultureCollectionPath(authenticationHandle, project, includeDeleted);
            });
        }
        
        /// <summary>
        /// Loads one culture through Culture.CultureData, the same call CopyCulture uses to return
        /// its copy.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute()]
        [WebGet(UriTemplate = "/v1/{organization}/culture/id/culture/{cultureId}", ResponseFormat=WebMessageFormat.Xml, BodyStyle= WebMessageBodyStyle.Bare)]
        public Culture GetCultureInfo(string organization, string cultureId) {
            return WrapCall<Culture>(organization, delegate(AuthenticationHandle authenticationHandle) {
                return Culture.CultureData(authenticationHandle, cultureId);
            });
        }
        
        /// <summary>
        /// Passes ClassIds.Culture together with the culture id, so the revisions are looked up
        /// under a culture owner.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute()]
        [WebGet(UriTemplate = "/v1/{organization}/culturerevisions/id/culture/{cultureId}?includedeleted={includeDeleted}", ResponseFormat=WebMessageFormat.Xml, BodyStyle= WebMessageBodyStyle.Bare)]
        public CultureRevisionCollection GetCultureRevisionsFromCulture(string organization, string cultureId, bool includeDeleted) {
            return WrapCall<CultureRevisionCollection>(organization, delegate(AuthenticationHandle authenticationHandle) {
                return CultureRevisionCollection.CultureRevisionCollectionId(authenticationHandle, ClassIds.Culture, cultureId, includeDeleted);
            });
        }
        
        /// <summary>
        /// Accepted and published status changes both use Culture.ChangeCultureRevisionStatus and
        /// differ only in the status string literal. The body names the revision as an
        /// ObjectRefClass.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute()]
        [WebInvoke(UriTemplate = "/v1/{organization}/culture/id/culture/{cultureId}/acceptedrevisionproperty", ResponseFormat=WebMessageFormat.Xml, BodyStyle= WebMessageBodyStyle.Bare, Method="PUT")]
        public Culture ChangeCultureRevisionStatusAccepted(string organization, string cultureId, ObjectRefClass revisionId) {
            return WrapCall<Culture>(organization, delegate(AuthenticationHandle authenticationHandle) {
                return Culture.ChangeCultureRevisionStatus(authenticationHandle, cultureId, revisionId, "accepted");
            });
        }
        
        [System.ServiceModel.OperationContractAttribute()]
        [WebInvoke(UriTemplate = "/v1/{organization}/culture/id/culture/{cultureId}/publishedrevisionproperty", ResponseFormat=WebMessageFormat.Xml, BodyStyle= WebMessageBodyStyle.Bare, Method="PUT")]
        public Culture ChangeCultureRevisionStatusPublished(string organization, string cultureId, ObjectRefClass revisionId) {
            return WrapCall<Culture>(organization, delegate(AuthenticationHandle authenticationHandle) {
                return Culture.ChangeCultureRevisionStatus(authenticationHandle, cultureId, revisionId, "published");
            });
        }
        
        /// <summary>
        /// Rejects one revision by id and forwards only the Reason from the Rejection body.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute()]
        [WebInvoke(UriTemplate = "/v1/{organization}/culturerevision/id/culturerevision/{revisionId}/rejectionproperty", ResponseFormat=WebMessageFormat.Xml, BodyStyle= WebMessageBodyStyle.Bare, Method="PUT")]
        public CultureRevision RejectCultureRevision(string organization, string revisionId, Rejection rejection) {
            return WrapCall<CultureRevision>(organization, delegate(AuthenticationHandle authenticationHandle) {
                return CultureRevision.RejectCultureRevision(authenticationHandle, revisionId, rejection.Reason);
            });
        }
        
        /// <summary>
        /// Lock and unlock share one URI: POST calls Culture.LockCulture and DELETE calls
        /// Culture.UnlockCulture. Both return a CultureRevision.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute()]
        [WebInvoke(UriTemplate = "/v1/{organization}/culturerevision/id/culture/{cultureId}/lock", ResponseFormat=WebMessageFormat.Xml, BodyStyle= WebMessageBodyStyle.Bare, Method="POST")]
        public CultureRevision LockCulture(string organization, string cultureId) {
            return WrapCall<CultureRevision>(organization, delegate(AuthenticationHandle authenticationHandle) {
                return Culture.LockCulture(authenticationHandle, cultureId);
            });
        }
        
        [System.ServiceModel.OperationContractAttribute()]
        [WebInvoke(UriTemplate = "/v1/{organization}/culturerevision/id/culture/{cultureId}/lock", ResponseFormat=WebMessageFormat.Xml, BodyStyle= WebMessageBodyStyle.Bare, Method="DELETE")]
        public CultureRevision UnlockCulture(string organization, string cultureId) {
            return WrapCall<CultureRevision>(organization, delegate(AuthenticationHandle authenticationHandle) {
                return Culture.UnlockCulture(authenticationHandle, cultureId);
            });
        }
        
        /// <summary>
        /// Declared with WebInvoke and Method GET, which routes the same way as WebGet. status is a
        /// free string passed through as is, and userIndependent is bound as a bool from the query.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute()]
        [WebInvoke(Method="GET", UriTemplate="/v1/{organization}/culturerevision/id/culture/{cultureId}?status={status}&userindependent={userIndependent}", BodyStyle= WebMessageBodyStyle.Bare, ResponseFormat=WebMessageFormat.Xml)]
        public CultureRevision ViewCulture(string organization, string cultureId, string status, bool userIndependent) {
            return WrapCall<CultureRevision>(organization, delegate(AuthenticationHandle authenticationHandle) {
                return Culture.ViewCulture(authenticationHandle, cultureId, status, userIndependent);
            });
        }

        /// <summary>
        /// DELETE on a culture returns the Culture from Culture.DeleteCulture.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute()]
        [WebInvoke(Method="DELETE", BodyStyle= WebMessageBodyStyle.Bare, ResponseFormat=WebMessageFormat.Xml, UriTemplate="/v1/{organization}/culture/id/culture/{cultureId}")]
        public Culture DeleteCulture(string organization, string cultureId) {
            return WrapCall<Culture>(organization, delegate(AuthenticationHandle authenticationHandle) {
                return Culture.DeleteCulture(authenticationHandle, cultureId);
            });
        }

        /// <summary>
        /// Deletes a single culture revision by id and returns what
        /// CultureRevision.DeleteCultureRevision gives back.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute()]
        [WebInvoke(Method="DELETE", BodyStyle= WebMessageBodyStyle.Bare, ResponseFormat=WebMessageFormat.Xml, UriTemplate="/v1/{organization}/culturerevision/id/culturerevision/{revisionId}")]
        public CultureRevision DeleteCultureRevision(string organization, string revisionId) {
            return WrapCall<CultureRevision>(organization, delegate(AuthenticationHandle authenticationHandle) {
                return CultureRevision.DeleteCultureRevision(authenticationHandle, revisionId);
            });
        }
        
        /// <summary>
        /// Passes ClassIds.Project as the owner class, so the new culture is created under the
        /// project given by projectId.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute()]
        [WebInvoke(UriTemplate = "/v1/{organization}/culture/id/project/{projectId}", ResponseFormat=WebMessageFormat.Xml, BodyStyle= WebMessageBodyStyle.Bare, Method="POST")]
        public ResultWithWarning CreateCultureInProject(string organization, string projectId, Culture culture) {
            return WrapCall<ResultWithWarning>(organization, delegate(AuthenticationHandle authenticationHandle) {
                return Culture.CreateNewCulture(authenticationHandle, ClassIds.Project, projectId, culture);
            });
        }
        
        /// <summary>
        /// POST on an existing culture's URI makes a copy of that culture rather than updating it.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute()]
        [WebInvoke(UriTemplate = "/v1/{organization}/culture/id/culture/{id}", ResponseFormat=WebMessageFormat.Xml, BodyStyle= WebMessageBodyStyle.Bare, Method="POST")]
        public Culture CopyCulture(string organization, string id) {
            return WrapCall<Culture>(organization, delegate(AuthenticationHandle authenticationHandle) {
                // This takes two steps. GenericActions.MakeCopyHere returns the id of the new
                // copy, and that id, not the source id, is used to load the Culture that is
                // returned.
                string newId = GenericActions.MakeCopyHere(authenticationHandle, ClassIds.Culture, id);
                return Culture.CultureData(authenticationHandle, newId);
            });
        }

        /// <summary>
        /// Only the Description of the CultureRevision body is read.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute()]
        [WebInvoke(UriTemplate = "/v1/{organization}/culturerevision/id/culturerevision/{revId}/description", ResponseFormat=WebMessageFormat.Xml, BodyStyle= WebMessageBodyStyle.Bare, Method="PUT")]
        public CultureRevision SetCultureRevisionDescription(string organization, string revId, CultureRevision cultureRevision) {
            return WrapCall<CultureRevision>(organization, delegate(AuthenticationHandle authenticationHandle) {
                return CultureRevision.ChangeCultureRevisionDescription(authenticationHandle, revId, cultureRevision.Description);
            });
        }
        
        /// <summary>
        /// Renames a culture from the body's Name and returns a ResultWithWarning, as
        /// SetChangesetName does.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute()]
        [WebInvoke(UriTemplate = "/v1/{organization}/culture/id/culture/{cultureId}/name", ResponseFormat=WebMessageFormat.Xml, BodyStyle= WebMessageBodyStyle.Bare, Method="PUT")]
        public ResultWithWarning SetCultureName(string organization, string cultureId, Culture culture) {
            return WrapCall<ResultWithWarning>(organization, delegate(AuthenticationHandle authenticationHandle) {
                return Culture.ChangeCultureName(authenticationHandle, cultureId, culture.Name);
            });
        }
        
        /// <summary>
        /// The tip variants take no body and no revision id. They pass only the status literal to
        /// Culture.ChangeCultureRevisionStatusTip, so that method picks the revision instead of the
        /// caller.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute()]
        [WebInvoke(UriTemplate = "/v1/{organization}/culture/id/culture/{cultureId}/acceptedrevisionproperty/tip", ResponseFormat=WebMessageFormat.Xml, BodyStyle=WebMessageBodyStyle.Bare, Method="POST")]
        public Culture ChangeCultureRevisionStatusAcceptedTip(string organization, string cultureId) {
            return WrapCall<Culture>(organization, delegate(AuthenticationHandle authenticationHandle) {
                return Culture.ChangeCultureRevisionStatusTip(authenticationHandle, cultureId, "accepted");

            });
        }
        
        [System.ServiceModel.OperationContractAttribute()]
        [WebInvoke(UriTemplate = "/v1/{organization}/culture/id/culture/{cultureId}/publishedrevisionproperty/tip", ResponseFormat=WebMessageFormat.Xml, BodyStyle=WebMessageBodyStyle.Bare, Method="POST")]
        public Culture ChangeCultureRevisionStatusPublishedTip(string organization, string cultureId) {
            return WrapCall<Culture>(organization, delegate(AuthenticationHandle authenticationHandle) {
                return Culture.ChangeCultureRevisionStatusTip(authenticationHandle, cultureId, "published");
            });
        }
        
        /// <summary>
        /// Rejection at the culture level, separate from RejectCultureRevision, which targets a
        /// single revision by id. Only the body's Reason is forwarded.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute()]
        [WebInvoke(Method="POST", UriTemplate="/v1/{organization}/culture/id/culture/{cultureId}/rejection", BodyStyle=WebMessageBodyStyle.Bare, ResponseFormat=WebMessageFormat.Xml)]
        public Culture RejectCulture(string organization, string cultureId, Rejection rejection) {
            return WrapCall<Culture>(organization, delegate(AuthenticationHandle authenticationHandle) {
                return Culture.RejectCulture(authenticationHandle, cultureId, rejection.Reason);
            });
        }
        
        /// <summary>
        /// Fetches the content of one revision through CultureContent.CultureContentId.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute()]
        [WebGet(UriTemplate = "/v1/{organization}/culturerevisioncontent/id/culturerevision/{revisionId}", ResponseFormat=WebMessageFormat.Xml, BodyStyle= WebMessageBodyStyle.Bare)]
        public CultureContent GetCultureRevisionContent(string organization, string revisionId) {
            return WrapCall<CultureContent>(organization, delegate(AuthenticationHandle authenticationHandle) {
                return CultureContent.CultureContentId(authenticationHandle, revisionId);
            });
        }
        
        /// <summary>
        /// PUT that replaces a revision's content with the bare body.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute()]
        [WebInvoke(Method="PUT", BodyStyle=WebMessageBodyStyle.Bare, ResponseFormat=WebMessageFormat.Xml, UriTemplate="/v1/{organization}/culturerevisioncontent/id/culturerevision/{revisionId}")]
        public CultureContent SaveCultureRevisionContent(string organization, string revisionId, CultureContent cultureContent) {
            // The only call in this class that uses the WrapCall overload taking the request body
            // as an extra argument. The delegate still captures cultureContent and passes it to
            // SaveCultureRevision itself.
            return WrapCall<CultureContent>(organization, cultureContent, delegate(AuthenticationHandle authenticationHandle) {
                return CultureContent.SaveCultureRevision(authenticationHandle, revisionId, cultureContent);
            });
        }
        
        /// <summary>
        /// Lists a project's libraries by project id, with includeDeleted taken from the query
        /// string.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute()]
        [WebGet(UriTemplate = "/v1/{organization}/libraries/id/project/{projectId}?includedeleted={includeDeleted}", ResponseFormat=WebMessageFormat.Xml, BodyStyle= WebMessageBodyStyle.Bare)]
        public LibraryCollection GetLibrariesFromProjectId(string organization, string projectId, bool includeDeleted) {
            return WrapCall<LibraryCollection>(organization, delegate(AuthenticationHandle authenticationHandle) {
                return LibraryCollection.LibraryCollectionId(authenticationHandle, projectId, includeDeleted);
            });
        }
    }
}
