/*
 * Exposes form, form folder, brandfolder, pagestyle, stylesheet, session, clipboard and garbage
 * operations of the repository as XML REST endpoints on the partial RepositoryService class. Most
 * endpoints are one-line adapters. They pass the organization route segment to WrapCall, and the
 * lambda WrapCall invokes receives an authentication handle. The lambda forwards that handle, with
 * the other route, query or body values, to a static method on a domain type such as Form,
 * FormFolder or Pagestyle, and the returned object is serialized as the XML response. Log-on and
 * the log-on probe skip WrapCall: they call LogOnNoThrow themselves and turn exceptions into web
 * faults through WebResponse. Void endpoints return null from their lambdas only because the
 * wrappers are generic over a result type.
 */
using System;
using System.Web;
using System.Web.SessionState;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Web;
using System.Xml;

using Dorvivio.ALMELIX.Repository;

namespace Dorvivio.ALMELIX.Repository
{
    public partial class RepositoryService
    {
        /// <summary>
        /// DELETE on the same route template that GetFormFolderInfo (GET) and
        /// CreateFormFolderIntoFolder (POST) use. The HTTP verb alone tells the three apart, so a
        /// change to this template has to be matched in the other two.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "DELETE", ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare, UriTemplate = "/v1/{organization}/formfolder/id/formfolder/{folderId}")]
        public FormFolder DeleteFormFolder(string organization, string folderId)
        {
            return WrapCall<FormFolder>(organization, (authenticationHandle) => FormFolder.DeleteFormFolder(authenticationHandle, folderId));
        }

        /// <summary>
        /// Declared as WebInvoke with Method GET rather than WebGet. The status and userindependent
        /// query values bind to the parameters, and userindependent must convert to a bool before
        /// the method runs.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare, UriTemplate = "/v1/{organization}/formrevision/id/form/{formId}" +
            "?status={status}&userindependent={userIndependent}")]
        public FormRevision ViewForm(string organization, string formId, string status, bool userIndependent)
        {
            // The status string goes to Form.ViewForm unchanged. This method does not check it
            // against any set of values.
            return WrapCall<FormRevision>(organization, (authenticationHandle) => Form.ViewForm(authenticationHandle, formId, status, userIndependent));
        }

        /// <summary>
        /// This and SavePagestyleRevisionContent are the only endpoints here that use the WrapCall
        /// overload taking the request body as an extra argument. The FormContent is therefore
        /// handed to the wrapper and is also captured by the lambda.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "PUT", ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare, UriTemplate = "/v1/{organization}/formrevisioncontent/id/formrevision/{revisionId}")]
        public FormContent SaveFormRevisionContent(string organization, string revisionId, FormContent formContent)
        {
            return WrapCall<FormContent>(organization, formContent, (authenticationHandle) => FormContent.SaveFormRevision(authenticationHandle, revisionId, formContent));
        }

        /// <summary>
        /// Only the Name of the Form body is read. The reply is a ResultWithWarning from
        /// Form.ChangeFormName, not the updated form.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "PUT", ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare, UriTemplate = "/v1/{organization}/form/id/form/{formId}/name")]
        public ResultWithWarning SetFormName(string organization, string formId, Form form)
        {
            return WrapCall<ResultWithWarning>(organization, (authenticationHandle) => Form.ChangeFormName(authenticationHandle, formId, form.Name));
        }

        /// <summary>
        /// Only the Description of the FormRevision body is read. The revision to change comes from
        /// the revId route segment, not from the body.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "PUT", ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare, UriTemplate = "/v1/{organization}/formrevision/id/formrevision/{revId}/description")]
        public FormRevision SetFormRevisionDescription(string organization, string revId, FormRevision formRev)
        {
            return WrapCall<FormRevision>(organization, (authenticationHandle) => FormRevision.ChangeFormDescription(authenticationHandle, revId, formRev.Description));
        }

        /// <summary>
        /// Uses the same Form.CreateNewForm call as CreateFormToFolder. The two differ only in the
        /// class id that says what kind of parent the route id names: ClassIds.CateProject here,
        /// ClassIds.CateFormfolder there.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare, UriTemplate = "/v1/{organization}/form/id/project/{projectId}")]
        public ResultWithWarning CreateFormInProject(string organization, string projectId, Form form)
        {
            return WrapCall<ResultWithWarning>(organization, (authenticationHandle) => Form.CreateNewForm(authenticationHandle, ClassIds.CateProject, projectId, form));
        }

        /// <summary>
        /// POST to a form's own id route makes a copy. Both steps run inside one WrapCall with the
        /// same handle: GenericActions.MakeCopyHere runs first with ClassIds.CateForm and the id,
        /// and its result goes straight to Form.FormData, whose Form becomes the response.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare, UriTemplate = "/v1/{organization}/form/id/form/{id}")]
        public Form CopyForm(string organization, string id)
        {
            return WrapCall<Form>(organization, (authenticationHandle) => Form.FormData(authenticationHandle, GenericActions.MakeCopyHere(authenticationHandle, ClassIds.CateForm, id)));
        }

        [OperationContract]
        [WebInvoke(Method = "POST", ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare, UriTemplate = "/v1/{organization}/form/id/formfolder/{folderId}")]
        public ResultWithWarning CreateFormToFolder(string organization, string folderId, Form form)
        {
            // The whole Form body is passed on, and folderId is paired with
            // ClassIds.CateFormfolder so CreateNewForm treats it as a form folder id.
            return WrapCall<ResultWithWarning>(organization, (authenticationHandle) => Form.CreateNewForm(authenticationHandle, ClassIds.CateFormfolder, folderId, form));
        }

        /// <summary>
        /// Folders are not created the way forms are, with one method and a class id. Project and
        /// folder parents go to two separate FormFolder methods, and only newFolder.Name is read
        /// from the body.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare, UriTemplate = "/v1/{organization}/formfolder/id/project/{projectId}")]
        public FormFolder CreateFormFolderInProject(string organization, string projectId, FormFolder newFolder)
        {
            return WrapCall<FormFolder>(organization, (authenticationHandle) => FormFolder.NewFormFolderInProject(authenticationHandle, projectId, newFolder.Name));
        }

        [OperationContract]
        [WebInvoke(Method = "POST", ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare, UriTemplate = "/v1/{organization}/formfolder/id/formfolder/{folderId}")]
        public FormFolder CreateFormFolderIntoFolder(string organization, string folderId, FormFolder newFolder)
        {
            return WrapCall<FormFolder>(organization, (authenticationHandle) => FormFolder.NewFormFolderInFolder(authenticationHandle, folderId, newFolder.Name));
        }

        /// <summary>
        /// Only the Name of the FormFolder body is read. The folder to rename is taken from the
        /// formFolderId route segment.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "PUT", ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare, UriTemplate = "/v1/{organization}/formfolder/id/formfolder/{formFolderId}/name")]
        public ResultWithWarning SetFormFolderName(string organization, string formFolderId, FormFolder formFolder)
        {
            return WrapCall<ResultWithWarning>(organization, (authenticationHandle) => FormFolder.ChangeFormFolderName(authenticationHandle, formFolderId, formFolder.Name));
        }

        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare, UriTemplate = "/v1/{organization}/formfolder/id/formfolder/{formFolderId}")]
        public FormFolder GetFormFolderInfo(string organization, string formFolderId)
        {
            return WrapCall<FormFolder>(organization, (authenticationHandle) => FormFolder.FormFolderId(authenticationHandle, formFolderId));
        }

        /// <summary>
        /// PUT to the folder's clipboard route with no request body. The route id is the only input
        /// passed to FormFolder.PasteInFormFolder.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "PUT", ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare, UriTemplate = "/v1/{organization}/formfolder/id/formfolder/{formFolderId}/clipboard")]
        public ResultWithWarning PasteIntoFormFolder(string organization, string formFolderId)
        {
            return WrapCall<ResultWithWarning>(organization, (authenticationHandle) => FormFolder.PasteInFormFolder(authenticationHandle, formFolderId));
        }

        #region CommonStatus
        /// <summary>
        /// Both tip endpoints call Form.ChangeFormRevisionStatusTip and differ only in the status
        /// literal: "accepted" here and "published" below. The template is split with + but built
        /// only from constants, as attribute arguments must be, so it forms one fixed route.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare, UriTemplate = "/v1/{organization}/form/id/form/{formId}" +
            "/" + "acceptedrevisionproperty/tip")]
        public Form ChangeFormRevisionStatusAcceptedTip(string organization, string formId)
        {
            return WrapCall<Form>(organization, (authenticationHandle) => Form.ChangeFormRevisionStatusTip(authenticationHandle, formId, "accepted"));
        }

        [OperationContract]
        [WebInvoke(Method = "POST", ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare, UriTemplate = "/v1/{organization}/form/id/form/{formId}" +
            "/" + "publishedrevisionproperty/tip")]
        public Form ChangeFormRevisionStatusPublishedTip(string organization, string formId)
        {
            return WrapCall<Form>(organization, (authenticationHandle) => Form.ChangeFormRevisionStatusTip(authenticationHandle, formId, "published"));
        }
        #endregion

        #region reject
        #region reject formrevision property

        /// <summary>
        /// Revision rejection uses PUT on a revision property route, while RejectForm below uses
        /// POST on the form route. Both read only Rejection.Reason from the body.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "PUT", ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare, UriTemplate = "/v1/{organization}/formrevision/id/formrevision/{revisionId}/rejectionproperty")]
        public FormRevision RejectFormRevision(string organization, string revisionId, Rejection rejection)
        {
            return WrapCall<FormRevision>(organization, authenticationHandle => FormRevision.RejectFormRevision(authenticationHandle, revisionId, rejection.Reason));
        }

        #endregion

        #region reject form object property

        [OperationContract]
        [WebInvoke(Method = "POST", ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare, UriTemplate = "/v1/{organization}/form/id/form/{formId}/rejection")]
        public Form RejectForm(string organization, string formId, Rejection rejection)
        {
            return WrapCall<Form>(organization, authenticationHandle => Form.RejectForm(authenticationHandle, formId, rejection.Reason));
        }

        #endregion
        #endregion
        #region Authentication

        /// <summary>
        /// Does its own exception handling instead of using WrapCall. The interactive and sso query
        /// values bind as bools and are passed to LogOnNoThrow unchanged.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare, UriTemplate = "/v1/{organization}/session" +
            "?interactive={interactive}&sso={sso}")]
        public Session AuthenticationLogOn(string organization, bool interactive, bool sso)
        {
            try
            {
                AuthenticationResult result = LogOnNoThrow(organization, interactive, sso);
                // A null result means no credentials were supplied. Any non-null result continues,
                // whether or not the log-on succeeded.
                if (result == null)
                {
                    // This DataException is caught by the first catch clause below and converted
                    // by WebResponse.GetWebFaultException. A request without credentials therefore
                    // leaves as a web fault, not as a raw exception.
                    throw new DataException("No credentials supplied", DataExceptionCategory.Argument);
                }
                // The session id is written into the response and also returned in Session.Id.
                // Result Code and Message are copied into the Session, so the client can read the
                // outcome even when the log-on was not successful.
                WebResponse.StoreSessionIdInResponse(result.SessionId);
                return new Session { Id = result.SessionId, Code = result.Code, Info = result.Message };
            }
            catch (DataException exception)
            {
                throw WebResponse.GetWebFaultException(exception);
            }
            catch (WebFaultException<DataExceptionDetails>)
            {
                // Catch order matters here. A WebFaultException<DataExceptionDetails> that was
                // already built is rethrown unchanged; without this clause the general Exception
                // catch below would convert it a second time.
                throw;
            }
            catch (Exception exception)
            {
                // Every other exception type goes through the WebResponse.GetWebFaultException
                // overload that takes a plain Exception.
                throw WebResponse.GetWebFaultException(exception);
            }
        }

        [OperationContract]
        [WebInvoke(Method = "DELETE", ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare, UriTemplate = "/v1/{organization}/session")]
        public void AuthenticationLogOff(string organization)
        {
            // Uses the wrapper that supplies no authentication handle, so LogOff receives only the
            // organization. The lambda returns null because the endpoint is void and the wrapper
            // needs a result type.
            WrapCallWithoutAuthentication<object>(organization, () =>
                {
                    LogOff(organization);
                    return null;
                });
        }

        /// <summary>
        /// Check if the specified credentials make it possible to log on. Does not create a session or log on if the credentials are OK, and does not log off if not OK.
        /// Only checks in the specified organization.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare, UriTemplate = "/v1/{organization}/canlogon" +
            "?interactive={interactive}")]
        public Session CanLogOn(string organization, bool interactive)
        {
            try
            {
                // sso is fixed to true here. In AuthenticationLogOn the caller chooses it through
                // the query string.
                AuthenticationResult result = LogOnNoThrow(organization, interactive, true);
                // Without credentials LogOnNoThrow has already set the response to unauthorized
                // (401) and returned null, so there is nothing to check.
                if (result == null)
                {
                    return null;
                }
                if (result.Success())
                {
                    // OK. Log off again to avoid the other successful log on being shadowed by another session created in the same method call.
                    AuthenticationHandle.LogOff(result.SessionId);
                }
                // An empty session id is stored in the response on both success and failure, so
                // the probe never returns a session id to the client. Code and Message still tell
                // the caller whether a log-on with these credentials would succeed.
                WebResponse.StoreSessionIdInResponse(string.Empty);
                return new Session { Id = string.Empty, Code = result.Code, Info = result.Message };
            }
            catch (DataException exception)
            {
                throw WebResponse.GetWebFaultException(exception);
            }
            catch (WebFaultException<DataExceptionDetails>)
            {
                // Same three-step fault handling as AuthenticationLogOn. Already-built web faults
                // pass through as they are, and DataException and other exceptions are converted
                // by WebResponse.
                throw;
            }
            catch (Exception exception)
            {
                throw WebResponse.GetWebFaultException(exception);
            }
        }

        #endregion

        #region User
        [OperationContract]
        [WebInvoke(Method = "PUT", ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare, UriTemplate = "/v1/{organization}/user/current/password")]
        public void ChangePassword(string organization, PasswordUpdate passwordUpdate)
        {
            // The whole PasswordUpdate body is handed to PasswordUpdate.ChangePassword with the
            // handle. The null return only satisfies WrapCall's result type and is discarded.
            WrapCall<object>(organization, (authenticationHandle) =>
            {
                PasswordUpdate.ChangePassword(authenticationHandle, passwordUpdate);
                return null;
            });
        }
        #endregion

        #region Common
        /// <summary>
        /// Put the specified object(s) on the clipboard.
        /// </summary>
        /// <param name="organization">Organization name</param>
        /// <param name="objects">Objects to put on the clipboard</param>
        /// <returns>Void</returns>
        [OperationContract]
        [WebInvoke(Method = "PUT", ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare, UriTemplate = "/v1/{organization}/clipboard")]
        public void PutOnClipboard(string organization, ClipboardContents objects)
        {
            // The ClipboardContents body is passed whole to GenericActions.TransferPutOnClipboard.
            // The lambda returns null because this endpoint sends no content back.
            WrapCall<object>(organization, (authenticationHandle) =>
            {
                GenericActions.TransferPutOnClipboard(authenticationHandle, objects);
                return null;
            });
        }

        /// <summary>
        /// Empty the garbage. Deletion automatically syncs when the synchronous parameter is true.
        /// </summary>
        /// <param name="organization">Organization name</param>
        /// <param name="synchronous">Sync garbage after delete</param>
        /// <returns>Void</returns>
        [OperationContract]
        [WebInvoke(Method = "DELETE", ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare, UriTemplate = "/v1/{organization}/garbage?synchronous={synchronous}")]
        public void DeleteGarbage(string organization, bool synchronous)
        {
            // The synchronous query value binds as a bool and goes to GenericActions.Purge
            // unchanged. Nothing is returned to the client.
            WrapCall<object>(organization, (authenticationHandle) => { GenericActions.Purge(authenticationHandle, synchronous); return null; });
        }

        /// <summary>
        /// Set the language for the session of the authenticated user.
        /// </summary>
        /// <param name="organization">Organization name</param>
        /// <param name="language">Language</param>
        /// <returns>Void</returns>
        [OperationContract]
        [WebInvoke(Method = "PUT", ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare, UriTemplate = "/v1/{organization}/session/language")]
        public void SetSessionLanguage(string organization, SessionData language)
        {
            // Only the Language field of the SessionData body is read and passed to
            // GenericActions.SetLanguage with the handle.
            WrapCall<object>(organization, (authenticationHandle) => { GenericActions.SetLanguage(authenticationHandle, language.Language); return null; });
        }
        #endregion

        #region Brandfolder
        /// <summary>
        /// The v1 and v2 brandfolder listings differ only in the version segment of the route and
        /// in the collection type returned. Both pass ClassIds.CateProject, the project id and
        /// includeDeleted to their collection method.
        /// </summary>
        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare, UriTemplate = "/v1/{organization}/brandfolders/id/project/{projectId}" +
            "?includedeleted={includeDeleted}")]
        public BrandfolderCollection GetBrandfoldersFromProject(string organization, string projectId, bool includeDeleted)
        {
            return WrapCall<BrandfolderCollection>(organization, (authenticationHandle) => BrandfolderCollection.BrandfolderCollectionId(authenticationHandle, ClassIds.CateProject, projectId, includeDeleted));
        }

        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare, UriTemplate = "/v2/{organization}/brandfolders/id/project" +
            "/{projectId}" + "?includedeleted={includeDeleted}")]
        public Brandfolder2Collection GetBrandfolders2FromProject(string organization, string projectId, bool includeDeleted)
        {
            return WrapCall<Brandfolder2Collection>(organization, (authenticationHandle) => Brandfolder2Collection.Brandfolder2CollectionId(authenticationHandle, ClassIds.CateProject, projectId, includeDeleted));
        }
        #endregion

        #region Pagestyle
        /// <summary>
        /// includeDeleted comes from the query string as a bool and is passed through unchanged.
        /// folderId is the brandfolder segment of the route.
        /// </summary>
        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare, UriTemplate = "/v1/{organization}/pagestyles/id/brandfolder/{folderId}" +
            "?includedeleted={includeDeleted}")]
        public PagestyleCollection GetPagestylesFromFolder(string organization, string folderId, bool includeDeleted)
        {
            return WrapCall<PagestyleCollection>(organization, (authenticationHandle) => PagestyleCollection.PagestyleCollectionId(authenticationHandle, ClassIds.CateProject, folderId, includeDeleted));
        }

        /// <summary>
        /// Path-based counterpart of GetPagestylesFromFolder. The project and brandfolder arrive as
        /// two route segments instead of one id, and both go to PagestyleCollectionPath along with
        /// includeDeleted.
        /// </summary>
        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare, UriTemplate = "/v1/{organization}/pagestyles/path/{project}/{brandfolder}" +
            "?includedeleted={includeDeleted}")]
        public PagestyleCollection GetPagestylesFromParent(string organization, string project, string brandfolder, bool includeDeleted)
        {
            return WrapCall<PagestyleCollection>(organization, (authenticationHandle) => PagestyleCollection.PagestyleCollectionPath(authenticationHandle, project, brandfolder, includeDeleted));
        }

        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare, UriTemplate = "/v1/{organization}/pagestyle/id/pagestyle" +
            "/{pagestyleId}")]
        public Pagestyle GetPagestyleInfo(string organization, string pagestyleId)
        {
            return WrapCall<Pagestyle>(organization, (authenticationHandle) => Pagestyle.PagestyleData(authenticationHandle, pagestyleId));
        }

        /// <summary>
        /// The whole Pagestyle body is passed to Pagestyle.CreateNewPagestyle with folderId from
        /// the route. The reply is a ResultWithWarning, not the new pagestyle.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare, UriTemplate = "/v1/{organization}/pagestyle/id/brandfolder" +
            "/{folderId}")]
        public ResultWithWarning CreatePagestyleToFolder(string organization, string folderId, Pagestyle doc)
        {
            return WrapCall<ResultWithWarning>(organization, (authenticationHandle) => Pagestyle.CreateNewPagestyle(authenticationHandle, ClassIds.CateProject, folderId, doc));
        }

        /// <summary>
        /// Same two-step copy as CopyForm, with ClassIds.CatePagestyle: the result of MakeCopyHere
        /// goes straight to Pagestyle.PagestyleData. POST on this template copies, and DELETE on
        /// the same template removes the pagestyle.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare, UriTemplate = "/v1/{organization}/pagestyle/id/" +
            "pagestyle" + "/{id}")]
        public Pagestyle CopyPagestyle(string organization, string id)
        {
            return WrapCall<Pagestyle>(organization, (authenticationHandle) => Pagestyle.PagestyleData(authenticationHandle, GenericActions.MakeCopyHere(authenticationHandle, ClassIds.CatePagestyle, id)));
        }

        /// <summary>
        /// v1 and v2 brandfolder creation share the route suffix and differ only in the version
        /// segment and the Brandfolder type used. Both read only the Name from the body.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare, UriTemplate = "/v1/{organization}/brandfolder/id/project" +
            "/{projectId}")]
        public Brandfolder CreateBrandfolderInProject(string organization, string projectId, Brandfolder newFolder)
        {
            return WrapCall<Brandfolder>(organization, (authenticationHandle) => Brandfolder.NewBrandfolderInProject(authenticationHandle, projectId, newFolder.Name));
        }

        [OperationContract]
        [WebInvoke(Method = "POST", ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare, UriTemplate = "/v2/{organization}/brandfolder/id/project" +
            "/{projectId}")]
        public Brandfolder2 CreateBrandfolder2InProject(string organization, string projectId, Brandfolder2 newFolder)
        {
            return WrapCall<Brandfolder2>(organization, (authenticationHandle) => Brandfolder2.NewBrandfolderInProject(authenticationHandle, projectId, newFolder.Name));
        }
        #endregion

        #region PagestyleRevision

        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare, UriTemplate = "/v1/{organization}/pagestylerevisioncontent/id/" +
            "pagestylerevision" + "/{revisionId}")]
        public PagestyleContent GetPagestyleRevisionContent(string organization, string revisionId)
        {
            return WrapCall<PagestyleContent>(organization, (authenticationHandle) => PagestyleContent.PagestyleContentId(authenticationHandle, revisionId));
        }
 
        /// <summary>
        /// Mirrors SaveFormRevisionContent and likewise uses the WrapCall overload that also
        /// receives the PagestyleContent body.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "PUT", ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare, UriTemplate = "/v1/{organization}/pagestylerevisioncontent/id/pagestylerevision/{revisionId}")]
        public PagestyleContent SavePagestyleRevisionContent(string organization, string revisionId, PagestyleContent pagestyleContent)
        {
            return WrapCall<PagestyleContent>(organization, pagestyleContent, (authenticationHandle) => PagestyleContent.SavePagestyleRevision(authenticationHandle, revisionId, pagestyleContent));
        }
        #endregion

        #region ObjectsRestLater
        [OperationContract]
        [WebInvoke(Method = "DELETE", ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare, UriTemplate = "/v1/{organization}/pagestyle/id/" +
            "pagestyle" + "/{pagestyleId}")]
        public Pagestyle DeletePagestyle(string organization, string pagestyleId)
        {
            return WrapCall<Pagestyle>(organization, (authenticationHandle) => Pagestyle.DeletePagestyle(authenticationHandle, pagestyleId));
        }

        /// <summary>
        /// DeletePagestyleRevision and GetPagestyleRevision use the same template and are told
        /// apart only by the verb: DELETE here, GET below.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "DELETE", ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare, UriTemplate = "/v1/{organization}/pagestylerevision/id/" +
            "pagestylerevision" + "/{revisionId}")]
        public PagestyleRevision DeletePagestyleRevision(string organization, string revisionId)
        {
            return WrapCall<PagestyleRevision>(organization, (authenticationHandle) => PagestyleRevision.DeletePagestyleRevision(authenticationHandle, revisionId));
        }

        /// <summary>
        /// Unlike GetPagestyleRevision, this looks up by pagestyle id with the status and
        /// userindependent query values. It still returns a PagestyleRevision, obtained through
        /// Pagestyle.ViewPagestyle.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare, UriTemplate = "/v1/{organization}/pagestylerevision/id/" +
            "pagestyle" + "/{pagestyleId}?status={status}&userindependent={userIndependent}")]
        public PagestyleRevision ViewPagestyle(string organization, string pagestyleId, string status, bool userIndependent)
        {
            return WrapCall<PagestyleRevision>(organization, (authenticationHandle) => Pagestyle.ViewPagestyle(authenticationHandle, pagestyleId, status, userIndependent));
        }

        [OperationContract]
        [WebInvoke(Method = "GET", ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare, UriTemplate = "/v1/{organization}/pagestylerevision/id/" +
            "pagestylerevision" + "/{id}")]
        public PagestyleRevision GetPagestyleRevision(string organization, string id)
        {
            return WrapCall<PagestyleRevision>(organization, (authenticationHandle) => PagestyleRevision.PagestyleRevisionDetailsId(authenticationHandle, id));
        }

        [OperationContract]
        [WebInvoke(Method = "PUT", ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare, UriTemplate = "/v1/{organization}/pagestylerevision/id/" +
            "pagestylerevision" + "/{revId}/description")]
        public PagestyleRevision SetPagestyleRevisionDescription(string organization, string revId, PagestyleRevision docRev)
        {
            // The body is checked before WrapCall runs, so a missing body throws ArgumentException
            // directly out of this method rather than inside the wrapper. After this check the
            // lambda can read docRev.Description without guarding against null.
            if (docRev == null)
            {
                throw new ArgumentException("No valid pagestyle revision", "docRev");
            }
            return WrapCall<PagestyleRevision>(organization, (authenticationHandle) => PagestyleRevision.ChangePagestyleDescription(authenticationHandle, revId, docRev.Description));
        }

        [OperationContract]
        [WebInvoke(Method = "PUT", ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare, UriTemplate = "/v1/{organization}/pagestyle/id/" +
            "pagestyle" + "/{docId}/name")]
        public ResultWithWarning SetPagestyleName(string organization, string docId, Pagestyle doc)
        {
            // As in SetPagestyleRevisionDescription, a null body throws ArgumentException before
            // WrapCall is entered. Only doc.Name is passed on to Pagestyle.ChangePagestyleName.
            if (doc == null)
            {
                throw new ArgumentException("No valid Pagestyle body", "doc");
            }
            return WrapCall<ResultWithWarning>(organization, (authenticationHandle) => Pagestyle.ChangePagestyleName(authenticationHandle, docId, doc.Name));
        }
        #endregion

        #region Stylesheet

        /// <summary>
        /// includeDeleted comes from the query string as a bool and folderId from the route. Both
        /// go with the handle to StylesheetCollection.StylesheetCollectionId.
        /// </summary>
        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare, UriTemplate = "/v1/{organization}/stylesheets/id/brandfolder/{folderId}" +
            "?includedeleted={includeDeleted}")]
        public StylesheetCollection GetStylesheetsFromFolder(string organization, string folderId, bool includeDeleted)
        {
            return WrapCall<StylesheetCollection>(organization, (authenticationHandle) => StylesheetCollection.StylesheetCollectionId(authenticationHandle, ClassIds.CateProject, folderId, includeDeleted));
        }
        #endregion
    }
}
