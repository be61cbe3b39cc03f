/*
 * Exposes staticdocument, status info, testdata, usage info, user, databackbone, form, content
 * wizard and project configuration operations as XML REST endpoints of the repository service.
 * Every method passes the organization from the URI to WrapCall along with a lambda. WrapCall
 * supplies an authentication handle, and the lambda forwards the other URI values and the request
 * body to a static method or constructor of a domain type, whose result becomes the response.
 * Three save operations use a WrapCall overload that also receives the request body object. Routes
 * under /v1/ and /v0/ coexist, and several paths are shared by more than one operation, told apart
 * only by HTTP method. Bodies and responses are bare XML, so the single parameter not bound from
 * the URI is read as the whole request body.
 */
using System;
using System.ServiceModel;
using System.ServiceModel.Web;
using System.ServiceModel.Activation;
using System.Xml;
using System.Configuration;

namespace Dorvivio.ALMELIX.Repository
{
    public partial class RepositoryService
    {
        ////////////////////////////
        // Staticdocument

        [WebInvoke(Method = "DELETE", ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare, UriTemplate = "/v1/{organization}/staticdocumentrevision/id/staticdocument/{staticdocumentId}/lock")]
        [OperationContract]
        public StaticdocumentRevision UnlockStaticdocument(string organization, string staticdocumentId)
        {
            // Unlocking is expressed as a DELETE on the /lock sub-resource, and the response is
            // the revision that Staticdocument.UnlockStaticdocument returns, not the
            // staticdocument itself.
            return WrapCall(organization, authenticationHandle => Staticdocument.UnlockStaticdocument(authenticationHandle, staticdocumentId));
        }

        /// <summary>
        /// This GET shares its path prefix with the DELETE .../lock route above, but the template
        /// differs, so the two never collide; status is bound as text and userindependent is
        /// converted to bool by WCF's query string conversion.
        /// </summary>
        [WebInvoke(Method = "GET", ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare, UriTemplate = "/v1/{organization}/staticdocumentrevision/id/staticdocument/{staticdocumentId}?status={status}&userindependent={userIndependent}")]
        [OperationContract]
        public StaticdocumentRevision ViewStaticdocument(string organization, string staticdocumentId, string status, bool userIndependent)
        {
            // Both query values go straight to Staticdocument.ViewStaticdocument; this layer does
            // no checking of status.
            return WrapCall(organization, authenticationHandle => Staticdocument.ViewStaticdocument(authenticationHandle, staticdocumentId, status, userIndependent));
        }

        /// <summary>
        /// Fetches one revision by its own id, whereas ViewStaticdocument starts from the
        /// staticdocument id.
        /// </summary>
        [WebInvoke(Method = "GET", ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare, UriTemplate = "/v1/{organization}/staticdocumentrevision/id/staticdocumentrevision/{id}")]
        [OperationContract]
        public StaticdocumentRevision GetStaticdocumentRevision(string organization, string id)
        {
            // id is passed unchanged to StaticdocumentRevisionDetailsId, under the handle WrapCall
            // provides for the organization.
            return WrapCall(organization, authenticationHandle => StaticdocumentRevision.StaticdocumentRevisionDetailsId(authenticationHandle, id));
        }

        /// <summary>
        /// This path is shared with CopyStaticdocument below, and WCF selects the operation by verb
        /// (DELETE here, POST there), so changing either verb changes which operation a request
        /// reaches.
        /// </summary>
        [WebInvoke(Method = "DELETE", ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare, UriTemplate = "/v1/{organization}/staticdocument/id/staticdocument/{staticdocumentId}")]
        [OperationContract]
        public Staticdocument DeleteStaticdocument(string organization, string staticdocumentId)
        {
            // The response is whatever Staticdocument.DeleteStaticdocument returns for the removed
            // document.
            return WrapCall(organization, authenticationHandle => Staticdocument.DeleteStaticdocument(authenticationHandle, staticdocumentId));
        }

        /// <summary>
        /// Removes a single revision rather than the whole document; the path is identical to
        /// GetStaticdocumentRevision's and differs only in the verb.
        /// </summary>
        [WebInvoke(Method = "DELETE", ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare, UriTemplate = "/v1/{organization}/staticdocumentrevision/id/staticdocumentrevision/{revisionId}")]
        [OperationContract]
        public StaticdocumentRevision DeleteStaticdocumentRevision(string organization, string revisionId)
        {
            return WrapCall(organization, authenticationHandle => StaticdocumentRevision.DeleteStaticdocumentRevision(authenticationHandle, revisionId));
        }

        /// <summary>
        /// The Staticdocument body is deserialized bare because it is the only parameter not bound
        /// from the URI template.
        /// </summary>
        [WebInvoke(Method = "POST", ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare, UriTemplate = "/v1/{organization}/staticdocument/id/project/{projectId}")]
        [OperationContract]
        public ResultWithWarning CreateStaticdocumentInProject(string organization, string projectId, Staticdocument staticdocument)
        {
            // ClassIds.Project tells CreateNewStaticdocument what kind of parent projectId names;
            // the result is a ResultWithWarning rather than the created document.
            return WrapCall(organization, authenticationHandle => Staticdocument.CreateNewStaticdocument(authenticationHandle, ClassIds.Project, projectId, staticdocument));
        }

        /// <summary>
        /// A POST with no body on an existing staticdocument path makes a copy of it.
        /// </summary>
        [WebInvoke(Method = "POST", ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare, UriTemplate = "/v1/{organization}/staticdocument/id/staticdocument/{id}")]
        [OperationContract]
        public Staticdocument CopyStaticdocument(string organization, string id)
        {
            // Two steps share one handle in a single WrapCall: GenericActions.MakeCopyHere copies
            // the object of class ClassIds.Staticdocument with this id, and its return value goes
            // directly to Staticdocument.StaticdocumentData to build the response.
            return WrapCall(organization, authenticationHandle => Staticdocument.StaticdocumentData(authenticationHandle, GenericActions.MakeCopyHere(authenticationHandle, ClassIds.Staticdocument, id)));
        }

        /// <summary>
        /// The body is a whole StaticdocumentRevision, but only its Description is used.
        /// </summary>
        [WebInvoke(Method = "PUT", ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare, UriTemplate = "/v1/{organization}/staticdocumentrevision/id/staticdocumentrevision/{revId}/description")]
        [OperationContract]
        public StaticdocumentRevision SetStaticdocumentRevisionDescription(string organization, string revId, StaticdocumentRevision staticdocumentRevision)
        {
            // Any other fields in the body, including an id, are ignored; the revision is chosen
            // only by revId from the URI.
            return WrapCall(organization, authenticationHandle => StaticdocumentRevision.ChangeStaticdocumentRevisionDescription(authenticationHandle, revId, staticdocumentRevision.Description));
        }

        /// <summary>
        /// Renaming reads a full Staticdocument body but uses only its Name.
        /// </summary>
        [WebInvoke(Method = "PUT", ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare, UriTemplate = "/v1/{organization}/staticdocument/id/staticdocument/{staticdocumentId}/name")]
        [OperationContract]
        public ResultWithWarning SetStaticdocumentName(string organization, string staticdocumentId, Staticdocument staticdocument)
        {
            // As with creation, the result is a ResultWithWarning rather than the updated
            // document.
            return WrapCall(organization, authenticationHandle => Staticdocument.ChangeStaticdocumentName(authenticationHandle, staticdocumentId, staticdocument.Name));
        }

        /// <summary>
        /// The accepted and published endpoints below run the same operation and differ only in the
        /// status text passed.
        /// </summary>
        [WebInvoke(Method = "POST", ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare, UriTemplate = "/v1/{organization}/staticdocument/id/staticdocument/{staticdocumentId}/acceptedrevisionproperty/tip")]
        [OperationContract]
        public Staticdocument ChangeStaticdocumentRevisionStatusAcceptedTip(string organization, string staticdocumentId)
        {
            // The literal "accepted" is the only difference from the published endpoint that
            // follows.
            return WrapCall(organization, authenticationHandle => Staticdocument.ChangeStaticdocumentRevisionStatusTip(authenticationHandle, staticdocumentId, "accepted"));
        }

        [WebInvoke(Method = "POST", ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare, UriTemplate = "/v1/{organization}/staticdocument/id/staticdocument/{staticdocumentId}/publishedrevisionproperty/tip")]
        [OperationContract]
        public Staticdocument ChangeStaticdocumentRevisionStatusPublishedTip(string organization, string staticdocumentId)
        {
            // Same call as the accepted endpoint, with "published" as the status text.
            return WrapCall(organization, authenticationHandle => Staticdocument.ChangeStaticdocumentRevisionStatusTip(authenticationHandle, staticdocumentId, "published"));
        }


        /// <summary>
        /// Rejection is posted as its own body type so that a reason can accompany it.
        /// </summary>
        [WebInvoke(Method = "POST", ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare, UriTemplate = "/v1/{organization}/staticdocument/id/staticdocument/{staticdocumentId}/rejection")]
        [OperationContract]
        public Staticdocument RejectStaticdocument(string organization, string staticdocumentId, Rejection rejection)
        {
            // Only rejection.Reason is passed to RejectStaticdocument.
            return WrapCall(organization, authenticationHandle => Staticdocument.RejectStaticdocument(authenticationHandle, staticdocumentId, rejection.Reason));
        }

        /// <summary>
        /// WebGet makes this a GET, and SaveStaticdocumentRevisionContent below uses the same path
        /// with PUT.
        /// </summary>
        [WebGet(ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare, UriTemplate = "/v1/{organization}/staticdocumentrevisioncontent/id/staticdocumentrevision/{revisionId}")]
        [OperationContract]
        public StaticdocumentContent GetStaticdocumentRevisionContent(string organization, string revisionId)
        {
            return WrapCall(organization, authenticationHandle => StaticdocumentContent.StaticdocumentContentId(authenticationHandle, revisionId));
        }

        /// <summary>
        /// Saving content uses the same path as reading it, told apart by the PUT verb.
        /// </summary>
        [WebInvoke(Method = "PUT", ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare, UriTemplate = "/v1/{organization}/staticdocumentrevisioncontent/id/staticdocumentrevision/{revisionId}")]
        [OperationContract]
        public StaticdocumentContent SaveStaticdocumentRevisionContent(string organization, string revisionId, StaticdocumentContent staticdocumentContent)
        {
            // This WrapCall overload also receives the body object, and the lambda then passes
            // that same staticdocumentContent to SaveStaticdocumentRevision.
            return WrapCall(organization, staticdocumentContent, authenticationHandle => StaticdocumentContent.SaveStaticdocumentRevision(authenticationHandle, revisionId, staticdocumentContent));
        }

        ///////////////////////////
        // Status Info

        [WebGet(ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare, UriTemplate = "/v1/{organization}/statusinfo/id/{classname}/{id}")]
        [OperationContract]
        public StatusInfo GetStatusInfo(string organization, string className, string id)
        {
            // className and id are combined into an ObjectRefClass, so one route serves status
            // info for any class named in the path; the template's {classname} binds to className
            // because WCF matches template variable names without regard to case.
            return WrapCall(organization, authenticationHandle => StatusInfo.Info(authenticationHandle, new ObjectRefClass(className, id)));
        }



        ///////////////////////////
        ///////////////////////////
        // Testdata

        [WebGet(ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare, UriTemplate = "/v1/{organization}/testdatas/id/databackbonerevision/{databackbonerevisionId}?includedeleted={includeDeleted}")]
        [OperationContract]
        public TestdataCollection GetTestdataFromDatabackboneRevision(string organization, string databackboneRevisionId, bool includeDeleted)
        {
            // The URI carries a databackbone revision id, the call passes ClassIds.Databackbone as
            // its class, and includeDeleted is forwarded unchanged from the query string.
            return WrapCall(organization, authenticationHandle => TestdataCollection.TestdataCollectionId(authenticationHandle, ClassIds.Databackbone, databackboneRevisionId, includeDeleted));
        }

        [WebGet(ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare, UriTemplate = "/v1/{organization}/testdatacontent/id/testdata/{testdataId}")]
        [OperationContract]
        public TestdataContent GetTestdataContent(string organization, string testdataId)
        {
            // Content is looked up by the testdata id alone, with no class id passed.
            return WrapCall(organization, authenticationHandle => TestdataContent.TestdataContentId(authenticationHandle, testdataId));
        }

        /// <summary>
        /// The template spells the variable {testDataId}, and it still binds to the testdataId
        /// parameter because variable names match case-insensitively.
        /// </summary>
        [WebInvoke(Method = "PUT", ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare, UriTemplate = "/v1/{organization}/testdata/id/testdata/{testDataId}/name")]
        [OperationContract]
        public ResultWithWarning RenameTestdata(string organization, string testdataId, Testdata testdata)
        {
            // Only testdata.Name is forwarded, and the result is a ResultWithWarning.
            return WrapCall(organization, authenticationHandle => Testdata.ChangeTestdataName(authenticationHandle, testdataId, testdata.Name));
        }


        ///////////////////////////
        ///////////////////////////
        // Usage Info

        [WebGet(ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare, UriTemplate = "/v1/{organization}/usageinfo/id/{classname}/{objectid}")]
        [OperationContract]
        public UsageInfo UsageInfoFor(string organization, string className, string objectId)
        {
            // UsageInfo is built through its constructor inside the lambda, so it still runs with
            // the handle from WrapCall; the object reference is formed the same way as in
            // GetStatusInfo.
            return WrapCall(organization, authenticationHandle => new UsageInfo(authenticationHandle, new ObjectRefClass(className, objectId)));
        }

        ///////////////////////////
        ///////////////////////////
        // User

        [WebGet(ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare, UriTemplate = "/v1/{organization}/users")]
        [OperationContract]
        public UserCollection GetUsers(string organization)
        {
            // There is no filter or paging parameter; the collection is whatever GetAllUsers
            // returns for this handle.
            return WrapCall(organization, authenticationHandle => UserCollection.GetAllUsers(authenticationHandle));
        }

        /// <summary>
        /// The literal segment "current" forms a separate template from user/id/user/{userId}, so
        /// this request never reaches GetUser.
        /// </summary>
        [WebGet(ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare, UriTemplate = "/v1/{organization}/user/current")]
        [OperationContract]
        public User GetSessionUser(string organization)
        {
            // The user is resolved from the authentication handle alone, and no id is read from
            // the request.
            return WrapCall(organization, authenticationHandle => User.GetSessionUser(authenticationHandle));
        }

        [WebGet(ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare, UriTemplate = "/v1/{organization}/user/id/user/{userId}")]
        [OperationContract]
        public User GetUser(string organization, string userId)
        {
            // userId is passed unchanged to User.GetUserInfo.
            return WrapCall(organization, authenticationHandle => User.GetUserInfo(authenticationHandle, userId));
        }

        [WebInvoke(Method = "POST", ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare, UriTemplate = "/v1/{organization}/user")]
        [OperationContract]
        public User CreateUser(string organization, User user)
        {
            // The whole User body is handed to User.CreateUser, and its result is returned as the
            // response.
            return WrapCall(organization, authenticationHandle => User.CreateUser(authenticationHandle, user));
        }

        /// <summary>
        /// This path is separate from /user because the body type differs, and it returns a
        /// ResultWithWarning rather than the created user.
        /// </summary>
        [WebInvoke(Method = "POST", ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare, UriTemplate = "/v1/{organization}/userwithinitialroles")]
        [OperationContract]
        public ResultWithWarning CreateUserInitialRoles(string organization, UserWithInitialRoles newUser)
        {
            return WrapCall(organization, authenticationHandle => UserWithInitialRoles.CreateUserWithRoles(authenticationHandle, newUser));
        }

        [WebInvoke(Method = "POST", ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare, UriTemplate = "/v1/{organization}/usercopy")]
        [OperationContract]
        public User CopyUser(string organization, UserCopy userCopy)
        {
            // The UserCopy body carries the copy request, and the response is the User that
            // UserCopy.CopyUser returns.
            return WrapCall(organization, authenticationHandle => UserCopy.CopyUser(authenticationHandle, userCopy));
        }

        /// <summary>
        /// PUT and DELETE share this path with GetUser and are told apart by verb.
        /// </summary>
        [WebInvoke(Method = "PUT", ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare, UriTemplate = "/v1/{organization}/user/id/user/{userId}")]
        [OperationContract]
        public User UpdateUser(string organization, string userId, User user)
        {
            // Both userId from the URI and the full User body are passed to User.UpdateUser.
            return WrapCall(organization, authenticationHandle => User.UpdateUser(authenticationHandle, userId, user));
        }

        [WebInvoke(Method = "DELETE", ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare, UriTemplate = "/v1/{organization}/user/id/user/{userId}")]
        [OperationContract]
        public User DeleteUser(string organization, string userId)
        {
            // The deleted user's data, as returned by User.DeleteUser, becomes the response.
            return WrapCall(organization, authenticationHandle => User.DeleteUser(authenticationHandle, userId));
        }


        ////////////////////////////
        // Databackbone

        [WebGet(ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare, UriTemplate = "/v0/{organization}/databackbonerevisioncontent/id/databackbonerevision/{revisionId}")]
        [OperationContract]
        public DatabackboneContent GetDatabackboneRevisionContentXBap(string organization, string revisionId)
        {
            return WrapCall(organization, authenticationHandle => DatabackboneContent.DatabackboneContentId(authenticationHandle, revisionId));
        }

        /// <summary>
        /// The fieldsetxml route takes the class from its path segment: ClassIds.Databackbone here
        /// and ClassIds.Contentwizard under contentwizardrevision, both for the same
        /// DataXml.GetFieldsetXml call.
        /// </summary>
        [WebGet(ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare, UriTemplate = "/v0/{organization}/fieldsetxml/id/databackbonerevision/{revisionId}")]
        [OperationContract]
        public DataXml GetDatabackboneFieldsetXmlXBap(string organization, string revisionId)
        {
            return WrapCall(organization, authenticationHandle => DataXml.GetFieldsetXml(authenticationHandle, ClassIds.Databackbone, revisionId));
        }

        ////////////////////////////
        // Form

        [WebGet(ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare, UriTemplate = "/v0/{organization}/formrevisioncontent/id/formrevision/{revisionId}")]
        [OperationContract]
        public FormContent GetFormRevisionContentXBap(string organization, string revisionId)
        {
            // Form content is read through FormContent.FormOldContentId.
            return WrapCall(organization, authenticationHandle => FormContent.FormOldContentId(authenticationHandle, revisionId));
        }

        /// <summary>
        /// This save shares its path with the GET above and is selected by PUT.
        /// </summary>
        [WebInvoke(Method = "PUT", ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare, UriTemplate = "/v0/{organization}/formrevisioncontent/id/formrevision/{revisionId}")]
        [OperationContract]
        public FormContent SaveFormRevisionContentXBap(string organization, string revisionId, FormContent formContent)
        {
            // The save calls FormContent.SaveContentwizardOldRevision and, like the other saves,
            // also hands formContent to WrapCall.
            return WrapCall(organization, formContent, authenticationHandle => FormContent.SaveContentwizardOldRevision(authenticationHandle, revisionId, formContent));
        }

        [WebGet(ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare, UriTemplate = "/v0/{organization}/textblockxml/id/formrevision/{revisionId}")]
        [OperationContract]
        public DataXml GetFormTextblockXmlXBap(string organization, string revisionId)
        {
            // This is the same DataXml.GetTextblockXml call as the content wizard textblock
            // endpoint, with ClassIds.Form instead.
            return WrapCall(organization, authenticationHandle => DataXml.GetTextblockXml(authenticationHandle, ClassIds.Form, revisionId));
        }

        /// <summary>
        /// The path names a view revision, and the result is a TextblockCollection from
        /// DataXml.GetTextblockFromView, with no class id passed.
        /// </summary>
        [WebGet(ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare, UriTemplate = "/v0/{organization}/textblocks/id/viewrevision/{revisionId}")]
        [OperationContract]
        public TextblockCollection GetTextblocksForViewXBap(string organization, string revisionId)
        {
            return WrapCall(organization, authenticationHandle => DataXml.GetTextblockFromView(authenticationHandle, revisionId));
        }

        /// <summary>
        /// The route addresses a form revision id, and the method is declared to return DataXml,
        /// built from ViewWithTextblocksCollection.ViewWithTextblocksCollectionId.
        /// </summary>
        [WebGet(ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare, UriTemplate = "/v0/{organization}/viewxml/id/formrevision/{revisionId}")]
        [OperationContract]
        public DataXml GetViewsWithTextblocksForViewXBap(string organization, string revisionId)
        {
            return WrapCall(organization, authenticationHandle => ViewWithTextblocksCollection.ViewWithTextblocksCollectionId(authenticationHandle, revisionId));
        }


        ////////////////////////////
        // ContentWizard

        [WebGet(ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare, UriTemplate = "/v0/{organization}/contentwizardrevisioncontent/id/contentwizardrevision/{revisionId}")]
        [OperationContract]
        public ContentwizardContent GetContentwizardRevisionContentXBap(string organization, string revisionId)
        {
            // Content wizard content is read through
            // ContentwizardContent.ContentwizardOldContentId.
            return WrapCall(organization, authenticationHandle => ContentwizardContent.ContentwizardOldContentId(authenticationHandle, revisionId));
        }

        [WebInvoke(Method = "PUT", ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare, UriTemplate = "/v0/{organization}/contentwizardrevisioncontent/id/contentwizardrevision/{revisionId}")]
        [OperationContract]
        public ContentwizardContent SaveContentwizardRevisionContentXBap(string organization, string revisionId, ContentwizardContent contentwizardContent)
        {
            // As with the form save, the body object goes both to WrapCall and to the save method.
            return WrapCall(organization, contentwizardContent, authenticationHandle => ContentwizardContent.SaveContentwizardOldRevision(authenticationHandle, revisionId, contentwizardContent));
        }

        /// <summary>
        /// This GET and the four after it call DataXml getters with ClassIds.Contentwizard and the
        /// revision id; only the path segment and the getter differ.
        /// </summary>
        [WebGet(ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare, UriTemplate = "/v0/{organization}/textblockxml/id/contentwizardrevision/{revisionId}")]
        [OperationContract]
        public DataXml GetContentwizardTextblockXmlXBap(string organization, string revisionId)
        {
            return WrapCall(organization, authenticationHandle => DataXml.GetTextblockXml(authenticationHandle, ClassIds.Contentwizard, revisionId));
        }

        /// <summary>
        /// The qformxml route exists only for content wizard revisions among these endpoints.
        /// </summary>
        [WebGet(ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare, UriTemplate = "/v0/{organization}/qformxml/id/contentwizardrevision/{revisionId}")]
        [OperationContract]
        public DataXml GetContentwizardQformXmlXBap(string organization, string revisionId)
        {
            return WrapCall(organization, authenticationHandle => DataXml.GetQformXml(authenticationHandle, ClassIds.Contentwizard, revisionId));
        }

        [WebGet(ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare, UriTemplate = "/v0/{organization}/viewxml/id/contentwizardrevision/{revisionId}")]
        [OperationContract]
        public DataXml GetContentwizardViewXmlXBap(string organization, string revisionId)
        {
            return WrapCall(organization, authenticationHandle => DataXml.GetViewXml(authenticationHandle, ClassIds.Contentwizard, revisionId));
        }

        /// <summary>
        /// DataXml.GetDatabackboneXml is called with the content wizard's revision id, not a
        /// databackbone id.
        /// </summary>
        [WebGet(ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare, UriTemplate = "/v0/{organization}/databackbonexml/id/contentwizardrevision/{revisionId}")]
        [OperationContract]
        public DataXml GetContentwizardDatabackboneXmlXBap(string organization, string revisionId)
        {
            return WrapCall(organization, authenticationHandle => DataXml.GetDatabackboneXml(authenticationHandle, ClassIds.Contentwizard, revisionId));
        }

        [WebGet(ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare, UriTemplate = "/v0/{organization}/fieldsetxml/id/contentwizardrevision/{revisionId}")]
        [OperationContract]
        public DataXml GetContentwizardFieldsetXmlXBap(string organization, string revisionId)
        {
            return WrapCall(organization, authenticationHandle => DataXml.GetFieldsetXml(authenticationHandle, ClassIds.Contentwizard, revisionId));
        }


        ////////////////////////////
        ////////////////////////////
        // Object Configuration

        [WebInvoke(Method = "GET", ResponseFormat = WebMessageFormat.Xml, RequestFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare, UriTemplate = "/v1/{organization}/objectconfig/id/project/{projectId}")]
        [OperationContract]
        public ObjectConfig GetProjectConfiguration(string organization, string projectId)
        {
            // Although declared through WebInvoke, Method is GET, so this is a read; RequestFormat
            // is set, but no body parameter exists.
            return WrapCall(organization, authenticationHandle => ObjectConfig.GetObjectConfigurationId(authenticationHandle, ClassIds.Project, projectId));
        }

        /// <summary>
        /// The PUT shares its path with the GET above and sends the whole ObjectConfig as the body.
        /// </summary>
        [WebInvoke(Method = "PUT", ResponseFormat = WebMessageFormat.Xml, RequestFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare, UriTemplate = "/v1/{organization}/objectconfig/id/project/{projectId}")]
        [OperationContract]
        public ObjectConfig SetProjectConfiguration(string organization, string projectId, ObjectConfig objectConfig)
        {
            // ClassIds.Project names the owner kind for projectId, as in
            // CreateStaticdocumentInProject, and the response is what SetObjectConfigurationId
            // returns.
            return WrapCall(organization, authenticationHandle => ObjectConfig.SetObjectConfigurationId(authenticationHandle, ClassIds.Project, projectId, objectConfig));
        }

    }
}
