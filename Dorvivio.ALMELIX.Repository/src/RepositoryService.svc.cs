/*
 * Exposes fieldset, fieldset folder, form folder and form operations as XML REST endpoints under
 * /v1/{organization}/. Every operation passes its organization segment and a lambda to WrapCall,
 * which supplies the lambda with an authenticationHandle. The lambda calls a static member of a
 * domain type, and the method returns WrapCall's result as the response. Identifiers come from URL
 * segments and query strings. Request bodies use the Bare style, so the body is the parameter
 * itself, and most of them contribute only one property such as Name, Description or Reason.
 * Paired endpoints share one domain method and differ only in a ClassIds value or a status
 * literal.
 */
using System;
using System.ServiceModel;
using System.ServiceModel.Activation;
using System.ServiceModel.Web;

namespace Dorvivio.ALMELIX.Repository
{
	public partial class RepositoryService
	{
		/// <summary>
		/// The revision is addressed directly by its id, with no fieldset in the path. Because the
		/// style is Bare, the response root element is the FieldsetRevision itself rather than a
		/// wrapper.
		/// </summary>
		[OperationContract, WebGet(ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare, UriTemplate = "/v1/{organization}/fieldsetrevision/id/fieldsetrevision/{revisionId}")]
		public FieldsetRevision GetFieldsetRevisionInfo(string organization, string revisionId)
		{
			return WrapCall
            (
                organization,
                authenticationHandle => { return FieldsetRevision.FieldsetRevisionDetailsId(authenticationHandle, revisionId); }
            );
		}

		/// <summary>
		/// POST to .../lock and DELETE to the same resource pair up as lock and unlock. Both take a
		/// fieldset id rather than a revision id, yet both answer with a FieldsetRevision produced
		/// by the Fieldset method.
		/// </summary>
		[OperationContract, WebInvoke(Method = "POST", ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare, UriTemplate = "/v1/{organization}/fieldsetrevision/id/fieldset/{fieldsetId}/lock")]
		public FieldsetRevision LockFieldset(string organization, string fieldsetId)
		{
			return WrapCall
			(
				organization,
				authenticationHandle => { return Fieldset.LockFieldset(authenticationHandle, fieldsetId); }
			);
		}

		/// <summary>
		/// Counterpart of LockFieldset: same lock resource and the DELETE verb, with
		/// Fieldset.UnlockFieldset supplying the FieldsetRevision that is sent back.
		/// </summary>
		[OperationContract, WebInvoke(Method = "DELETE", ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare, UriTemplate = "/v1/{organization}/FieldsetRevision/id/fieldset/{fieldsetId}/lock")]
		public FieldsetRevision UnlockFieldset(string organization, string fieldsetId)
		{

			return WrapCall
			(
				organization,
				authenticationHandle => { return Fieldset.UnlockFieldset(authenticationHandle, fieldsetId); }
			);
		}

		/// <summary>
		/// Content is a separate resource (fieldsetrevisioncontent) from the revision metadata
		/// served by GetFieldsetRevisionInfo; both are keyed by the same revisionId.
		/// </summary>
		[OperationContract, WebGet(ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare, UriTemplate = "/v1/{organization}/fieldsetrevisioncontent/id/fieldsetrevision/{revisionId}")]
		public FieldsetContent GetFieldsetRevisionContent(string organization, string revisionId)
		{
			return WrapCall
			(
				organization,
				authenticationHandle => { return FieldsetContent.FieldsetContentId(authenticationHandle, revisionId); }
			);
		}

		/// <summary>
		/// PUT writes to the same URL that GetFieldsetRevisionContent reads, so a client can send
		/// back XML it fetched. The whole request body becomes the content parameter because of the
		/// Bare style.
		/// </summary>
		[OperationContract, WebInvoke(Method = "PUT", ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare, UriTemplate = "/v1/{organization}/fieldsetrevisioncontent/id/fieldsetrevision/{revisionId}")]
		public FieldsetContent SetFieldsetRevisionContent(string organization, string revisionId, FieldsetContent content)
		{
			// This WrapCall overload also receives content itself, unlike the other endpoints,
			// which pass only organization and the lambda.
			return WrapCall
			(
				organization,
				content,
				authenticationHandle =>
				{
					// The save runs first and the lambda then reloads by the same revisionId, so
					// the response shows what was stored rather than echoing the request.
					// Reversing the two calls would return the content as it was before the save.
					FieldsetContent.SaveFieldsetRevision(authenticationHandle, revisionId, content);
					return FieldsetContent.FieldsetContentId(authenticationHandle, revisionId);
				}
			);
		}

		/// <summary>
		/// Creating in a project and creating in a fieldset folder both call
		/// Fieldset.CreateNewFieldset; only the ClassIds value naming the parent's class and the
		/// parent id from the URL differ. The caller gets a ResultWithWarning, not the new
		/// Fieldset.
		/// </summary>
		[OperationContract, WebInvoke(Method = "POST", ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare, UriTemplate = "/v1/{organization}/fieldset/id/project/{projectId}")]
		public ResultWithWarning CreateFieldsetInProject(string organization, string projectId, Fieldset fieldset)
		{
			return WrapCall
			(
				organization,
				authenticationHandle => { return Fieldset.CreateNewFieldset(authenticationHandle, ClassIds.Project, projectId, fieldset); }
			);
		}

		/// <summary>
		/// POST on an existing fieldset's own URL makes a copy of it. No request body is read.
		/// </summary>
		[OperationContract, WebInvoke(Method = "POST", ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare, UriTemplate = "/v1/{organization}/fieldset/id/fieldset/{id}")]
		public Fieldset CopyFieldset(string organization, string id)
		{
			return WrapCall
            (
                organization,
                authenticationHandle =>
                {
                    // The inner call runs first. MakeCopyHere gets ClassIds.ClassFieldset and the
                    // source id, and whatever it returns is the identifier FieldsetData loads, so
                    // the response is built from that returned value and not from id.
                    return Fieldset.FieldsetData(authenticationHandle, GenericActions.MakeCopyHere(authenticationHandle, ClassIds.ClassFieldset, id));
                }
			);
		}

		/// <summary>
		/// Same creation path as CreateFieldsetInProject, with ClassIds.ClassFieldsetFolder as the
		/// parent class and the parent id taken from {folderId}.
		/// </summary>
		[OperationContract, WebInvoke(Method = "POST", ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare, UriTemplate = "/v1/{organization}/fieldset/id/fieldsetfolder/{folderId}")]
		public ResultWithWarning CreateFieldsetToFolder(string organization, string folderId, Fieldset fieldset)
		{
			return WrapCall
            (
                organization,
                authenticationHandle => { return Fieldset.CreateNewFieldset(authenticationHandle, ClassIds.ClassFieldsetFolder, folderId, fieldset); }
			);
		}

		/// <summary>
		/// Only Description is taken from the body. The revision is chosen by {revId} in the URL,
		/// so any identifier or other property inside the posted FieldsetRevision goes unused.
		/// </summary>
		[OperationContract, WebInvoke(Method = "PUT", ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare, UriTemplate = "/v1/{organization}/fieldsetrevision/id/fieldsetrevision/{revId}/description")]
		public FieldsetRevision SetFieldsetRevisionDescription(string organization, string revId, FieldsetRevision fieldsetRevision)
		{
			return WrapCall
            (
                organization,
                authenticationHandle =>
                {
                    return FieldsetRevision.ChangeFieldsetRevisionDescription(authenticationHandle, revId, fieldsetRevision.Description);
                }
            );
		}

		/// <summary>
		/// Renames a fieldset using only fieldset.Name from the body; the target is fixed by
		/// {fieldsetId}. Returns a ResultWithWarning instead of the renamed object.
		/// </summary>
		[OperationContract, WebInvoke(Method = "PUT", ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare, UriTemplate = "/v1/{organization}/fieldset/id/fieldset/{fieldsetId}/name")]
		public ResultWithWarning SetFieldsetName(string organization, string fieldsetId, Fieldset fieldset)
		{
			return WrapCall
			(
                organization,
                authenticationHandle => { return Fieldset.ChangeFieldsetName(authenticationHandle, fieldsetId, fieldset.Name); }
			);
		}

		/// <summary>
		/// The accepted and published endpoints differ only in the status literal handed to
		/// Fieldset.ChangeFieldsetRevisionStatus. Here the ObjectRefClass body names the revision
		/// that gets the status, and the fieldset comes from the URL.
		/// </summary>
		[OperationContract, WebInvoke(Method = "PUT", ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare, UriTemplate = "/v1/{organization}/fieldset/id/fieldset/{fieldsetId}/acceptedrevisionproperty")]
		public Fieldset ChangeFieldsetRevisionStatusAccepted(string organization, string fieldsetId, ObjectRefClass revisionId)
		{
			return WrapCall
			(
				organization,
                authenticationHandle => { return Fieldset.ChangeFieldsetRevisionStatus(authenticationHandle, fieldsetId, revisionId, "accepted"); }
			);
		}

		/// <summary>
		/// Identical to the accepted variant except for the literal "published", which is passed
		/// unchanged to ChangeFieldsetRevisionStatus.
		/// </summary>
		[OperationContract, WebInvoke(Method = "PUT", ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare, UriTemplate = "/v1/{organization}/fieldset/id/fieldset/{fieldsetId}/publishedrevisionproperty")]
		public Fieldset ChangeFieldsetRevisionStatusPublished(string organization, string fieldsetId, ObjectRefClass revisionId)
		{
			return WrapCall
			(
				organization,
				authenticationHandle => { return Fieldset.ChangeFieldsetRevisionStatus(authenticationHandle, fieldsetId, revisionId, "published"); }
			);
		}

		/// <summary>
		/// Declared through WebInvoke with Method GET, which routes like the WebGet used elsewhere.
		/// status and userindependent arrive as query-string values; WCF turns the userindependent
		/// text into a bool before the method body runs, and both values go straight to
		/// Fieldset.ViewFieldset.
		/// </summary>
		[OperationContract, WebInvoke(Method = "GET", ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare, UriTemplate = "/v1/{organization}/fieldsetrevision/id/fieldset/{fieldsetId}?status={status}&userindependent={userIndependent}")]
		public FieldsetRevision ViewFieldset(string organization, string fieldsetId, string status, bool userIndependent)
		{
			return WrapCall
			(
				organization,
				authenticationHandle => { return Fieldset.ViewFieldset(authenticationHandle, fieldsetId, status, userIndependent); }
			);
		}

		/// <summary>
		/// Only newFolder.Name is read from the body, and the parent project is the {projectId}
		/// segment. Unlike fieldset creation, a folder parent is handled by a separate factory
		/// method rather than a ClassIds value.
		/// </summary>
		[OperationContract, WebInvoke(Method = "POST", ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare, UriTemplate = "/v1/{organization}/fieldsetfolder/id/project/{projectId}")]
		public FieldsetFolder CreateFieldsetFolderInProject(string organization, string projectId, FieldsetFolder newFolder)
		{
			return WrapCall
			(
				organization,
				authenticationHandle => { return FieldsetFolder.NewFieldsetFolderInProject(authenticationHandle, projectId, newFolder.Name); }
			);
		}
        /// <summary>
        /// Nests a new fieldset folder under an existing folder. As in the project variant,
        /// NewFieldsetFolderInFolder receives only the name, and its FieldsetFolder is the
        /// response.
        /// </summary>
        [OperationContract, WebInvoke(Method = "POST", ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare, UriTemplate = "/v1/{organization}/fieldsetfolder/id/fieldsetfolder/{folderId}")]
        public FieldsetFolder CreateFieldsetFolderInFolder(string organization, string folderId, FieldsetFolder newFolder)
        {
            return WrapCall
            (
                organization,
                authenticationHandle => { return FieldsetFolder.NewFieldsetFolderInFolder(authenticationHandle, folderId, newFolder.Name); }
            );
        }

		/// <summary>
		/// Like SetFieldsetName, this reads just Name from the body and returns a ResultWithWarning
		/// rather than the folder.
		/// </summary>
		[OperationContract, WebInvoke(Method = "PUT", ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare, UriTemplate = "/v1/{organization}/fieldsetfolder/id/fieldsetfolder/{fieldsetFolderId}/name")]
		public ResultWithWarning SetFieldsetFolderName(string organization, string fieldsetFolderId, FieldsetFolder fieldsetFolder)
		{
			return WrapCall
			(
				organization,
				authenticationHandle => { return FieldsetFolder.ChangeFieldsetFolderName(authenticationHandle, fieldsetFolderId, fieldsetFolder.Name); }
			);
		}

		/// <summary>
		/// Reads folder details by id; the same URL also accepts DELETE through
		/// DeleteFieldsetFolder.
		/// </summary>
		[OperationContract, WebGet(ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare, UriTemplate = "/v1/{organization}/fieldsetfolder/id/fieldsetfolder/{fieldsetFolderId}")]
		public FieldsetFolder GetFieldsetFolderInfo(string organization, string fieldsetFolderId)
		{
			return WrapCall
			(
				organization,
				authenticationHandle => { return FieldsetFolder.FieldsetFolderId(authenticationHandle, fieldsetFolderId); }
			);
		}

		/// <summary>
		/// PUT to the folder's clipboard sub-resource pastes into the folder. No body is read, so
		/// FieldsetFolder.PasteInFieldsetFolder receives only the handle and the folder id.
		/// </summary>
		[OperationContract, WebInvoke(Method = "PUT", ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare, UriTemplate = "/v1/{organization}/fieldsetfolder/id/fieldsetfolder/{fieldsetFolderId}/clipboard")]
		public ResultWithWarning PasteIntoFieldsetFolder(string organization, string fieldsetFolderId)
		{
			return WrapCall
			(
				organization,
				authenticationHandle => { return FieldsetFolder.PasteInFieldsetFolder(authenticationHandle, fieldsetFolderId); }
			);
		}

		/// <summary>
		/// Unlike the other deletes, which call a static method on the domain type, this one goes
		/// through FieldsetFolder.Factory.Delete. Its result is returned as the FieldsetFolder
		/// response.
		/// </summary>
		[OperationContract, WebInvoke(Method = "DELETE", ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare, UriTemplate = "/v1/{organization}/fieldsetfolder/id/fieldsetfolder/{folderId}")]
		public FieldsetFolder DeleteFieldsetFolder(string organization, string folderId)
		{
			return WrapCall
			(
				organization,
				authenticationHandle => { return FieldsetFolder.Factory.Delete(authenticationHandle, folderId); }
			);
		}

		/// <summary>
		/// The tip variants use POST and carry no body. Because the client names no revision,
		/// choosing one is left to Fieldset.ChangeFieldsetRevisionStatusTip, which gets only the
		/// fieldset id and the status literal.
		/// </summary>
		[OperationContract, WebInvoke(Method = "POST", ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare, UriTemplate = "/v1/{organization}/fieldset/id/fieldset/{fieldsetId}/acceptedrevisionproperty/tip")]
		public Fieldset ChangeFieldsetRevisionStatusAcceptedTip(string organization, string fieldsetId)
		{
			return WrapCall
			(
				organization,
				authenticationHandle => { return Fieldset.ChangeFieldsetRevisionStatusTip(authenticationHandle, fieldsetId, "accepted"); }
			);
		}

		/// <summary>
		/// Published counterpart of ChangeFieldsetRevisionStatusAcceptedTip; only the literal
		/// differs.
		/// </summary>
		[OperationContract, WebInvoke(Method = "POST", ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare, UriTemplate = "/v1/{organization}/fieldset/id/fieldset/{fieldsetId}/publishedrevisionproperty/tip")]
		public Fieldset ChangeFieldsetRevisionStatusPublishedTip(string organization, string fieldsetId)
		{
			return WrapCall
			(
				organization,
				authenticationHandle => { return Fieldset.ChangeFieldsetRevisionStatusTip(authenticationHandle, fieldsetId, "published"); }
			);
		}

		/// <summary>
		/// Rejects one revision through a PUT on its rejectionproperty. Only rejection.Reason is
		/// forwarded.
		/// </summary>
		[OperationContract, WebInvoke(Method = "PUT", ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare, UriTemplate = "/v1/{organization}/fieldsetrevision/id/fieldsetrevision/{revisionId}/rejectionproperty")]
		public FieldsetRevision RejectFieldsetRevision(string organization, string revisionId, Rejection rejection)
		{
			return WrapCall
			(
				organization,
				authenticationHandle => { return FieldsetRevision.RejectFieldsetRevision(authenticationHandle, revisionId, rejection.Reason); }
			);
		}

		/// <summary>
		/// Rejection at fieldset level uses POST on .../rejection and takes the fieldset id instead
		/// of a revision id. As with revision rejection, only Reason is read from the body.
		/// </summary>
		[OperationContract, WebInvoke(Method = "POST", ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare, UriTemplate = "/v1/{organization}/fieldset/id/fieldset/{fieldsetId}/rejection")]
		public Fieldset RejectFieldset(string organization, string fieldsetId, Rejection rejection)
		{
			return WrapCall
			(
				organization,
				authenticationHandle => { return Fieldset.RejectFieldset(authenticationHandle, fieldsetId, rejection.Reason); }
			);
		}

		/// <summary>
		/// Deletes a whole fieldset, whereas DeleteFieldsetRevision targets a single revision; each
		/// returns the type of the object it addresses.
		/// </summary>
		[OperationContract, WebInvoke(Method = "DELETE", ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare, UriTemplate = "/v1/{organization}/fieldset/id/fieldset/{fieldsetId}")]
		public Fieldset DeleteFieldset(string organization, string fieldsetId)
		{
			return WrapCall
			(
				organization,
				authenticationHandle => { return Fieldset.DeleteFieldset(authenticationHandle, fieldsetId); }
			);
		}

		[OperationContract, WebInvoke(Method = "DELETE", ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare, UriTemplate = "/v1/{organization}/fieldsetrevision/id/fieldsetrevision/{revisionId}")]
		public FieldsetRevision DeleteFieldsetRevision(string organization, string revisionId)
		{
			return WrapCall
			(
				organization,
				authenticationHandle => { return FieldsetRevision.DeleteFieldsetRevision(authenticationHandle, revisionId); }
			);
		}

		/// <summary>
		/// Lists form folders directly under a project. The folder variant below reuses
		/// FormFolderCollectionId with ClassIds.ClassFormFolder, so the ClassIds value selects the
		/// kind of parent. includedeleted is forwarded as given.
		/// </summary>
		[OperationContract, WebGet(ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare, UriTemplate = "/v1/{organization}/formfolders/id/project/{projectId}?includedeleted={includeDeleted}")]
		public FormFolderCollection GetFormFoldersFromProject(string organization, string projectId, bool includeDeleted)
		{
			return WrapCall
			(
				organization,
				authenticationHandle => { return FormFolderCollection.FormFolderCollectionId(authenticationHandle, ClassIds.Project, projectId, includeDeleted); }
			);
		}

		[OperationContract, WebGet(ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare, UriTemplate = "/v1/{organization}/formfolders/id/formfolder/{folderId}?includedeleted={includeDeleted}")]
		public FormFolderCollection GetFormFoldersFromFolder(string organization, string folderId, bool includeDeleted)
		{
			return WrapCall
			(
				organization,
				authenticationHandle => { return FormFolderCollection.FormFolderCollectionId(authenticationHandle, ClassIds.ClassFormFolder, folderId, includeDeleted); }
			);
		}

		/// <summary>
		/// The lookup is path-based. {project} is one segment and {*formFolder} is a catch-all that
		/// takes every remaining segment, slashes included. For example, /path/P/A/B gives project
		/// "P" and formFolder "A/B"; the query string is not part of formFolder.
		/// </summary>
		[OperationContract, WebGet(ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare, UriTemplate = "/v1/{organization}/formfolders/path/{project}/{*formFolder}?includedeleted={includeDeleted}")]
		public FormFolderCollection GetFormFoldersFromParent(string organization, string project, string formFolder, bool includeDeleted)
		{
			return WrapCall
			(
				organization,
				authenticationHandle => { return FormFolderCollection.FormFolderCollectionPath(authenticationHandle, project, formFolder, includeDeleted); }
			);
		}

		/// <summary>
		/// Only the project listing exposes recurse, and it is passed through alongside
		/// includeDeleted.
		/// </summary>
		[OperationContract, WebGet(ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare, UriTemplate = "/v1/{organization}/forms/id/project/{projectId}?recurse={recurse}&includedeleted={includeDeleted}")]
		public FormCollection GetFormFromProject(string organization, string projectId, bool recurse, bool includeDeleted)
		{
			return WrapCall
			(
				organization,
				authenticationHandle => { return FormCollection.FormCollectionId(authenticationHandle, ClassIds.Project, projectId, recurse, includeDeleted); }
			);
		}

		/// <summary>
		/// Folder listings always pass false for recurse, so this endpoint cannot ask for forms in
		/// nested folders.
		/// </summary>
		[OperationContract, WebGet(ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare, UriTemplate = "/v1/{organization}/forms/id/formfolder/{folderId}?includedeleted={includeDeleted}")]
		public FormCollection GetFormFromFolder(string organization, string folderId, bool includeDeleted)
		{
			return WrapCall
			(
				organization,
				authenticationHandle => { return FormCollection.FormCollectionId(authenticationHandle, ClassIds.ClassFormFolder, folderId, false, includeDeleted); }
			);
		}

		/// <summary>
		/// Splits project and catch-all path the same way as GetFormFoldersFromParent but returns
		/// forms. There is no recurse option here.
		/// </summary>
		[OperationContract, WebGet(ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare, UriTemplate = "/v1/{organization}/forms/path/{project}/{*formFolder}?includedeleted={includeDeleted}")]
		public FormCollection GetFormsFromParent(string organization, string project, string formFolder, bool includeDeleted)
		{
			return WrapCall
			(
				organization,
				authenticationHandle => { return FormCollection.FormCollectionPath(authenticationHandle, project, formFolder, includeDeleted); }
			);
		}
		
		[OperationContract, WebGet(ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare, UriTemplate = "/v1/{organization}/form/id/form/{formId}")]
		public Form GetFormInfo(string organization, string formId)
		{
			return WrapCall
			(
				organization,
				authenticationHandle => { return Form.FormData(authenticationHandle, formId); }
			);
		}
		
		/// <summary>
		/// Revisions are listed with ClassIds.ClassForm as the parent class and the form id,
		/// filtered by includeDeleted.
		/// </summary>
		[OperationContract, WebGet(ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare, UriTemplate = "/v1/{organization}/formrevisions/id/form/{formId}?includedeleted={includeDeleted}")]
		public FormRevisionCollection GetFormRevisionsFromForm(string organization, string formId, bool includeDeleted)
		{
			return WrapCall
			(
				organization,
				authenticationHandle => { return FormRevisionCollection.FormRevisionCollectionId(authenticationHandle, ClassIds.ClassForm, formId, includeDeleted); }
			);
		}
		
		[OperationContract, WebGet(ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare, UriTemplate = "/v1/{organization}/formrevision/id/formrevision/{revisionId}")]
		public FormRevision GetFormRevisionInfo(string organization, string revisionId)
		{
			return WrapCall
			(
				organization,
				authenticationHandle => { return FormRevision.FormRevisionDetailsId(authenticationHandle, revisionId); }
			);
		}

		/// <summary>
		/// As with fieldsets, revision metadata and revision content are separate GETs keyed by the
		/// same revisionId.
		/// </summary>
		[OperationContract, WebGet(ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare, UriTemplate = "/v1/{organization}/formrevisioncontent/id/formrevision/{revisionId}")]
		public FormContent GetFormRevisionContent(string organization, string revisionId)
		{
			return WrapCall
			(
				organization,
				authenticationHandle => { return FormContent.FormContentId(authenticationHandle, revisionId); }
			);
		}
		
		/// <summary>
		/// Form status endpoints mirror the fieldset ones: the ObjectRefClass body names the
		/// revision, and the literal picks the status passed to Form.ChangeFormRevisionStatus.
		/// </summary>
		[OperationContract, WebInvoke(Method = "PUT", ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare, UriTemplate = "/v1/{organization}/form/id/form/{formId}/acceptedrevisionproperty")]
		public Form ChangeFormRevisionStatusAccepted(string organization, string formId, ObjectRefClass revisionId)
		{
			return WrapCall
			(
				organization,
				authenticationHandle => { return Form.ChangeFormRevisionStatus(authenticationHandle, formId, revisionId, "accepted"); }
			);
		}
		
		/// <summary>
		/// Same as the accepted variant except for the literal "published".
		/// </summary>
		[OperationContract, WebInvoke(Method = "PUT", ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare, UriTemplate = "/v1/{organization}/form/id/form/{formId}/publishedrevisionproperty")]
		public Form ChangeFormRevisionStatusPublished(string organization, string formId, ObjectRefClass revisionId)
		{
			return WrapCall
			(
				organization,
				authenticationHandle => { return Form.ChangeFormRevisionStatus(authenticationHandle, formId, revisionId, "published"); }
			);
		}

		/// <summary>
		/// Deletes the whole form, whereas DeleteFormRevision removes a single revision addressed
		/// by revisionId.
		/// </summary>
		[OperationContract, WebInvoke(Method = "DELETE", ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare, UriTemplate = "/v1/{organization}/form/id/form/{formId}")]
		public Form DeleteForm(string organization, string formId)
		{
			return WrapCall
			(
				organization,
				authenticationHandle => { return Form.DeleteForm(authenticationHandle, formId); }
			);
		}

		[OperationContract, WebInvoke(Method = "DELETE", ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare, UriTemplate = "/v1/{organization}/formrevision/id/formrevision/{revisionId}")]
		public FormRevision DeleteFormRevision(string organization, string revisionId)
		{
			return WrapCall
			(
				organization,
				authenticationHandle => { return FormRevision.DeleteFormRevision(authenticationHandle, revisionId); }
			);
		}

		/// <summary>
		/// Lock and unlock share the formrevision lock resource under the form and differ only by
		/// verb. Both call static Form methods with the form id and return a FormRevision.
		/// </summary>
		[OperationContract, WebInvoke(Method = "POST", ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare, UriTemplate = "/v1/{organization}/formrevision/id/form/{formId}/lock")]
		public FormRevision LockForm(string organization, string formId)
		{
			return WrapCall
			(
				organization,
				authenticationHandle => { return Form.LockForm(authenticationHandle, formId); }
			);
		}
		
		/// <summary>
		/// Counterpart of LockForm. Form.UnlockForm supplies the FormRevision returned to the
		/// caller.
		/// </summary>
		[OperationContract, WebInvoke(Method = "DELETE", ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare, UriTemplate = "/v1/{organization}/FormRevision/id/form/{formId}/lock")]
		public FormRevision UnlockForm(string organization, string formId)
		{
			return WrapCall
			(
				organization,
				authenticationHandle => { return Form.UnlockForm(authenticationHandle, formId); }
			);
		}
	}
}
