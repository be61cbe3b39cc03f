/*
 * Exposes REST endpoints of the repository service for project operations, project groups, version
 * and validation data, and lists of available user actions per object type. Each operation takes
 * the organization from the URL and passes it to WrapCall with a lambda that receives an
 * authentication handle. That lambda calls into Project, ProjectGroupCollection, ValidationId or
 * UserActionCollection, and its return value becomes the operation's result. The two version
 * endpoints use WrapCallWithoutAuthentication instead, with lambdas that take no handle. Route
 * segments in braces bind by name to string parameters, and a parameter with no placeholder, such
 * as CreateProjectParams, is read from the request body.
 */
namespace Dorvivio.ALMELIX.Repository
{
	using System;
	using System.ServiceModel;
	using System.ServiceModel.Web;
	using System.ServiceModel.Syndication;
	using System.ServiceModel.Activation;
	using System.Xml.Serialization;
	using System.Web;

	public partial class RepositoryService
	{
		#region Project

		/// <summary>
		/// Fetches one project by the id taken from the route. The id stays a raw string here and
		/// goes to Project.GetProject without parsing, so any format check happens there.
		/// </summary>
		[OperationContract]
		[WebGet(UriTemplate = "/v1/{organization}/project/id/project/{projectId}")]
		public Project GetProject(string organization, string projectId)
		{
			return WrapCall(organization, authenticationHandle => Project.GetProject(authenticationHandle, projectId));
		}

		/// <summary>
		/// A PUT on the project's clipboard sub-resource pastes into the project. Both parameters
		/// come from the route, so no request body is read. The ResultWithWarning from
		/// Project.PasteInProject is what the lambda hands back to WrapCall.
		/// </summary>
		[OperationContract]
		[WebInvoke(
			Method = "PUT",
			UriTemplate = "/v1/{organization}/project/id/project/{projectId}/clipboard",
			ResponseFormat = WebMessageFormat.Xml
		)]
		public ResultWithWarning PasteIntoProject(
			string organization,
			string projectId
		)
		{
			return WrapCall(
				organization, authenticationHandle => Project.PasteInProject(authenticationHandle, projectId)
			);
		}

		/// <summary>
		/// Cleanup answers with a fixed acknowledgement instead of any result from
		/// Project.CleanupProject. Any value that call returns is not used.
		/// </summary>
		[OperationContract]
		[WebInvoke(
			Method = "POST",
			UriTemplate = "/v1/{organization}/project/id/project/{projectId}/cleanup",
			ResponseFormat = WebMessageFormat.Xml
		)]
		public Message CleanupProject(
			string organization,
			string projectId
		)
		{
			return WrapCall<Message>(
				organization, 
				authenticationHandle =>
				{
					// The acknowledgement below is built only after this call returns. If the call
					// throws, no message is created and the exception leaves the lambda inside
					// WrapCall.
					Project.CleanupProject(authenticationHandle, projectId);
					// The explicit cast picks the CreateMessage overload whose third parameter is
					// a Message array, since a bare null could fit more than one overload. The
					// code and text are constant, so every cleanup that gets this far returns the
					// same message.
					return Message.CreateMessage(
						"REP1342",
						"Operation has been started.", (Message[])null
					);
				}
			);
		}

		/// <summary>
		/// Creates a project from CreateProjectParams, which is read from the POST body because it
		/// has no placeholder in the route. The organization comes from the route. The Project
		/// returned by Project.NewProject is the response.
		/// </summary>
		[OperationContract]
		[WebInvoke(
			Method = "POST",
			UriTemplate = "/v1/{organization}/project",
			ResponseFormat = WebMessageFormat.Xml
		)]
		public Project CreateProject(
			string organization, 
			CreateProjectParams newProjectParameters
		)
		{
			return WrapCall(
				organization, authenticationHandle => Project.NewProject(
					authenticationHandle, newProjectParameters
				)
			);
		}

		/// <summary>
		/// Reads the caller's working project and returns only an ObjectRefClass reference, not the
		/// full Project that SetWorkingProject returns.
		/// </summary>
		[OperationContract]
		[WebGet(
			UriTemplate = "/v1/{organization}/project/working",
			ResponseFormat = WebMessageFormat.Xml
		)]
		public ObjectRefClass GetWorkingProject(string organization)
		{
			return WrapCall(
				organization, 
				authenticationHandle => Project.GetWorkingProject(authenticationHandle)
			);
		}

		/// <summary>
		/// GetWorkingProject, SetWorkingProject and ClearWorkingProject share one route and differ
		/// only by HTTP verb: GET reads, PUT sets, DELETE clears. The target arrives as an
		/// ObjectRefClass in the body, while the response is the full Project returned by
		/// Project.SetWorkingProject.
		/// </summary>
		[OperationContract]
		[WebInvoke(
			Method = "PUT",
			UriTemplate = "/v1/{organization}/project/working",
			ResponseFormat = WebMessageFormat.Xml
		)]
		public Project SetWorkingProject(string organization, ObjectRefClass projectId)
		{
			return WrapCall(organization, authenticationHandle => Project.SetWorkingProject(
				authenticationHandle, projectId
			));
		}

		/// <summary>
		/// Declared to return object, but the lambda below always returns null. The response
		/// therefore carries no project, and only the call to Project.ClearWorkingProject has an
		/// effect.
		/// </summary>
		[OperationContract]
		[WebInvoke(
			Method = "DELETE",
			UriTemplate = "/v1/{organization}/project/working",
			ResponseFormat = WebMessageFormat.Xml
		)]
		public object ClearWorkingProject(string organization)
		{
			// The type argument Project must be written out because the lambda's only return is
			// null, and C# cannot infer a type from that.
			return WrapCall<Project>(
				organization, 
				authenticationHandle =>
				{
					Project.ClearWorkingProject(authenticationHandle);
					return null;
				}
			);
		}

		/// <summary>
		/// The currentrevisionproperty route leads to an unlock. Project.BatchUnlockObject runs for
		/// the project id, with a description taken from the optional ObjectRevision body.
		/// </summary>
		[OperationContract]
		[WebInvoke(
			Method = "PUT",
			UriTemplate = "/v1/{organization}/project/id/project/{projectId}/currentrevisionproperty",
			ResponseFormat = WebMessageFormat.Xml
		)]
		public Message UnlockProject(
			string organization, 
			string projectId, 
			ObjectRevision rev
		)
		{
			// A request without a body leaves rev null, so an empty string is passed as the
			// description instead of dereferencing null. For example, a PUT with no body calls
			// BatchUnlockObject with the handle, the projectId and "".
			return WrapCall(
				organization, 
				authenticationHandle => Project.BatchUnlockObject(
					authenticationHandle, projectId, rev == null ? "" : rev.Description
				)
			);
		}

		/// <summary>
		/// AcceptProject and PublishProject differ only in the status literal passed to
		/// Project.BatchChangeObjectRevisionStatus. The literal is passed exactly as written, so
		/// changing its spelling changes what that method receives.
		/// </summary>
		[OperationContract]
		[WebInvoke(
			Method = "PUT",
			UriTemplate = "/v1/{organization}/project/id/project/{projectId}/acceptedrevisionproperty",
			ResponseFormat = WebMessageFormat.Xml
		)]
		public Message AcceptProject(string organization, string projectId)
		{
			return WrapCall(
				organization, 
				authenticationHandle  => Project.BatchChangeObjectRevisionStatus(
					authenticationHandle, projectId, "accepted"
				)
			);
		}

		/// <summary>
		/// Same pattern as AcceptProject, with "published" as the status literal on the
		/// publishedrevisionproperty route.
		/// </summary>
		[OperationContract]
		[WebInvoke(
			Method = "PUT",
			UriTemplate = "/v1/{organization}/project/id/project/{projectId}/publishedrevisionproperty",
			ResponseFormat = WebMessageFormat.Xml
		)]
		public Message PublishProject(string organization, string projectId)
		{
			return WrapCall(
				organization, 
				authenticationHandle  => Project.BatchChangeObjectRevisionStatus(
					authenticationHandle, projectId, "published"
				)
			);
		}

		#endregion Project

		#region ProjectGroup

		/// <summary>
		/// Lists project groups, using the collection's ETag to decide whether to return the
		/// collection at all.
		/// </summary>
		[OperationContract]
		[WebGet(
			UriTemplate = "/v1/{organization}/projectgroups",
			ResponseFormat = WebMessageFormat.Xml
		)]
		public ProjectGroupCollection GetGroups(string organization)
		{
			return WrapCall(
				organization, 
				authenticationHandle => {
					// The collection is constructed in full before any tag comparison, because the
					// ETag being checked is a property of the built instance.
					ProjectGroupCollection projectGroupCollection = new ProjectGroupCollection(authenticationHandle);

					// When ETag.CheckETag reports a match for this collection's tag, the lambda
					// returns null instead of the collection.
					if (ETag.CheckETag(projectGroupCollection.ETag))
					{
						return null;
					}

					// SetETag runs only on the non-matching path, after the check. A request whose
					// tag matched never reaches this call.
					ETag.SetETag(projectGroupCollection.ETag);

					return projectGroupCollection;
				}
			);
		}

		#endregion ProjectGroup

		#region Version

		/// <summary>
		/// The version endpoints go through WrapCallWithoutAuthentication, whose lambda takes no
		/// handle. ApiVersion is therefore built with its parameterless constructor, and the
		/// organization from the route is still passed along.
		/// </summary>
		[OperationContract]
		[WebGet(
			UriTemplate = "/v1/{organization}/apiversion",
			ResponseFormat = WebMessageFormat.Xml
		)]
		public ApiVersion GetApiVersion(string organization)
		{
			return WrapCallWithoutAuthentication(organization, 
				() => new ApiVersion()
			);
		}

		/// <summary>
		/// Same pattern as GetApiVersion: no handle is used, and ProductVersion is built with its
		/// parameterless constructor.
		/// </summary>
		[OperationContract]
		[WebGet(
			UriTemplate = "/v1/{organization}/productversion",
			ResponseFormat = WebMessageFormat.Xml
		)]
		public ProductVersion GetProductVersion(string organization)
		{
			return WrapCallWithoutAuthentication(organization, 
				() => new ProductVersion()
			);
		}

		/// <summary>
		/// Unlike the two version endpoints, the validation id goes through WrapCall and is
		/// constructed from the authentication handle.
		/// </summary>
		[OperationContract]
		[WebGet(
			UriTemplate = "/v1/{organization}/validationid",
			ResponseFormat = WebMessageFormat.Xml
		)]
		public ValidationId GetValidationId(string organization)
		{
			return WrapCall(organization,
				authenticationHandle => new ValidationId(authenticationHandle)
			);
		}

		/// <summary>
		/// The ValidationId read from the PUT body stores itself through Set with the handle, and
		/// whatever Set returns is the response. A request with no body leaves validationId null,
		/// so the lambda throws at the Set call.
		/// </summary>
		[OperationContract]
		[WebInvoke(
			Method = "PUT",
			UriTemplate = "/v1/{organization}/validationid",
			ResponseFormat = WebMessageFormat.Xml
		)]
		public ValidationId SetValidationId(string organization, ValidationId validationId)
		{
			return WrapCall(organization,
				authenticationHandle => validationId.Set(authenticationHandle)
			);
		}

		#endregion Version

		#region UserActions

		/// <summary>
		/// With no object type or id, this calls the AvailableActions overload that takes only the
		/// handle.
		/// </summary>
		[OperationContract]
		[WebGet(
			UriTemplate = "/v1/{organization}/available-actions",
			ResponseFormat = WebMessageFormat.Xml
		)]
		public UserActionCollection AvailableActions(string organization)
		{
			return WrapCall(organization, authenticationHandle =>
				UserActionCollection.AvailableActions(authenticationHandle)
			);
		}

		/// <summary>
		/// Each endpoint from here down maps one route segment to a ClassIds value and passes it,
		/// with the route id, to the three-argument UserActionCollection.AvailableActions. The
		/// segment name and the ClassIds name do not always match, so the constant, not the URL,
		/// decides which class the id is treated as.
		/// </summary>
		[OperationContract]
		[WebGet(
			UriTemplate = "/v1/{organization}/available-actions/id/contentwizard/{id}",
			ResponseFormat = WebMessageFormat.Xml
		)]
		public UserActionCollection AvailableActionsContentwizard(string organization, string id)
		{
			return WrapCall(organization, authenticationHandle =>
				UserActionCollection.AvailableActions(authenticationHandle, ClassIds.Contentwizard, id)
			);
		}

		[OperationContract]
		[WebGet(
			UriTemplate = "/v1/{organization}/available-actions/id/contentwizardfolder/{id}",
			ResponseFormat = WebMessageFormat.Xml
		)]
		public UserActionCollection AvailableActionsContentwizardFolder(string organization, string id)
		{
			return WrapCall(organization, authenticationHandle =>
				UserActionCollection.AvailableActions(authenticationHandle, ClassIds.ContentwizardFolder, id)
			);
		}

		[OperationContract]
		[WebGet(
			UriTemplate = "/v1/{organization}/available-actions/id/contentwizardrevision/{id}",
			ResponseFormat = WebMessageFormat.Xml
		)]
		public UserActionCollection AvailableActionsContentwizardRevision(string organization, string id)
		{
			return WrapCall(organization, authenticationHandle =>
				UserActionCollection.AvailableActions(authenticationHandle, ClassIds.ContentwizardRevision, id)
			);
		}

		[OperationContract]
		[WebGet(
			UriTemplate = "/v1/{organization}/available-actions/id/databackbone/{id}",
			ResponseFormat = WebMessageFormat.Xml
		)]
		public UserActionCollection AvailableActionsDatabackbone(string organization, string id)
		{
			return WrapCall(organization, authenticationHandle =>
				UserActionCollection.AvailableActions(authenticationHandle, ClassIds.Databackbone, id)
			);
		}

		[OperationContract]
		[WebGet(
			UriTemplate = "/v1/{organization}/available-actions/id/databackbonerevision/{id}",
			ResponseFormat = WebMessageFormat.Xml
		)]
		public UserActionCollection AvailableActionsDatabackboneRevision(string organization, string id)
		{
			return WrapCall(organization, authenticationHandle =>
				UserActionCollection.AvailableActions(authenticationHandle, ClassIds.DatabackboneRevision, id)
			);
		}

		/// <summary>
		/// The mastertemplatecode route passes ClassIds.Model, the same constant
		/// AvailableActionsModel uses. Both routes therefore give identical results for the same
		/// id.
		/// </summary>
		[OperationContract]
		[WebGet(
			UriTemplate = "/v1/{organization}/available-actions/id/mastertemplatecode/{id}",
			ResponseFormat = WebMessageFormat.Xml
		)]
		public UserActionCollection AvailableActionsMastertemplatecode(string organization, string id)
		{
			return WrapCall(organization, authenticationHandle =>
				UserActionCollection.AvailableActions(authenticationHandle, ClassIds.Model, id)
			);
		}

		/// <summary>
		/// Passes ClassIds.ModelRevision, matching AvailableActionsModelRevision, so this route and
		/// the modelrevision route give the same result for the same id.
		/// </summary>
		[OperationContract]
		[WebGet(
			UriTemplate = "/v1/{organization}/available-actions/id/mastertemplatecoderevision/{id}",
			ResponseFormat = WebMessageFormat.Xml
		)]
		public UserActionCollection AvailableActionsMastertemplatecodeRevision(string organization, string id)
		{
			return WrapCall(organization, authenticationHandle =>
				UserActionCollection.AvailableActions(authenticationHandle, ClassIds.ModelRevision, id)
			);
		}

		[OperationContract]
		[WebGet(
			UriTemplate = "/v1/{organization}/available-actions/id/fieldset/{id}",
			ResponseFormat = WebMessageFormat.Xml
		)]
		public UserActionCollection AvailableActionsFieldset(string organization, string id)
		{
			return WrapCall(organization, authenticationHandle =>
				UserActionCollection.AvailableActions(authenticationHandle, ClassIds.Fieldset, id)
			);
		}

		[OperationContract]
		[WebGet(
			UriTemplate = "/v1/{organization}/available-actions/id/fieldsetfolder/{id}",
			ResponseFormat = WebMessageFormat.Xml
		)]
		public UserActionCollection AvailableActionsFieldsetFolder(string organization, string id)
		{
			return WrapCall(organization, authenticationHandle =>
				UserActionCollection.AvailableActions(authenticationHandle, ClassIds.FieldsetFolder, id)
			);
		}

		[OperationContract]
		[WebGet(
			UriTemplate = "/v1/{organization}/available-actions/id/fieldsetrevision/{id}",
			ResponseFormat = WebMessageFormat.Xml
		)]
		public UserActionCollection AvailableActionsFieldsetRevision(string organization, string id)
		{
			return WrapCall(organization, authenticationHandle =>
				UserActionCollection.AvailableActions(authenticationHandle, ClassIds.FieldsetRevision, id)
			);
		}

		/// <summary>
		/// ClassIds.Folder is also used by the brandfolder and project routes, so anything tied to
		/// that constant affects all three endpoints together.
		/// </summary>
		[OperationContract]
		[WebGet(
			UriTemplate = "/v1/{organization}/available-actions/id/folder/{id}",
			ResponseFormat = WebMessageFormat.Xml
		)]
		public UserActionCollection AvailableActionsFolder(string organization, string id)
		{
			return WrapCall(organization, authenticationHandle =>
				UserActionCollection.AvailableActions(authenticationHandle, ClassIds.Folder, id)
			);
		}

		/// <summary>
		/// Unlike the other mastertemplatecode routes, which reuse the Model constants, the folder
		/// variant has its own ClassIds.MasterTemplateCodeFolder.
		/// </summary>
		[OperationContract]
		[WebGet(
			UriTemplate = "/v1/{organization}/available-actions/id/mastertemplatecodefolder/{id}",
			ResponseFormat = WebMessageFormat.Xml
		)]
		public UserActionCollection AvailableActionsMastertemplatecodeFolder(string organization, string id)
		{
			return WrapCall(organization, authenticationHandle =>
				UserActionCollection.AvailableActions(authenticationHandle, ClassIds.MasterTemplateCodeFolder, id)
			);
		}

		/// <summary>
		/// The brandfolder route passes ClassIds.Folder, so it returns exactly what the folder
		/// route returns for the same id.
		/// </summary>
		[OperationContract]
		[WebGet(
			UriTemplate = "/v1/{organization}/available-actions/id/brandfolder/{id}",
			ResponseFormat = WebMessageFormat.Xml
		)]
		public UserActionCollection AvailableActionsBrandfolder(string organization, string id)
		{
			return WrapCall(organization, authenticationHandle =>
				UserActionCollection.AvailableActions(authenticationHandle, ClassIds.Folder, id)
			);
		}

		[OperationContract]
		[WebGet(
			UriTemplate = "/v1/{organization}/available-actions/id/form/{id}",
			ResponseFormat = WebMessageFormat.Xml
		)]
		public UserActionCollection AvailableActionsForm(string organization, string id)
		{
			return WrapCall(organization, authenticationHandle =>
				UserActionCollection.AvailableActions(authenticationHandle, ClassIds.Form, id)
			);
		}

		[OperationContract]
		[WebGet(
			UriTemplate = "/v1/{organization}/available-actions/id/formfolder/{id}",
			ResponseFormat = WebMessageFormat.Xml
		)]
		public UserActionCollection AvailableActionsFormFolder(string organization, string id)
		{
			return WrapCall(organization, authenticationHandle =>
				UserActionCollection.AvailableActions(authenticationHandle, ClassIds.FormFolder, id)
			);
		}

		[OperationContract]
		[WebGet(
			UriTemplate = "/v1/{organization}/available-actions/id/formrevision/{id}",
			ResponseFormat = WebMessageFormat.Xml
		)]
		public UserActionCollection AvailableActionsFormRevision(string organization, string id)
		{
			return WrapCall(organization, authenticationHandle =>
				UserActionCollection.AvailableActions(authenticationHandle, ClassIds.FormRevision, id)
			);
		}

		[OperationContract]
		[WebGet(
			UriTemplate = "/v1/{organization}/available-actions/id/model/{id}",
			ResponseFormat = WebMessageFormat.Xml
		)]
		public UserActionCollection AvailableActionsModel(string organization, string id)
		{
			return WrapCall(organization, authenticationHandle =>
				UserActionCollection.AvailableActions(authenticationHandle, ClassIds.Model, id)
			);
		}

		[OperationContract]
		[WebGet(
			UriTemplate = "/v1/{organization}/available-actions/id/modelrevision/{id}",
			ResponseFormat = WebMessageFormat.Xml
		)]
		public UserActionCollection AvailableActionsModelRevision(string organization, string id)
		{
			return WrapCall(organization, authenticationHandle =>
				UserActionCollection.AvailableActions(authenticationHandle, ClassIds.ModelRevision, id)
			);
		}

		/// <summary>
		/// The project route passes ClassIds.Folder, so a project id is treated here as a folder.
		/// The project operations above go through Project instead.
		/// </summary>
		[OperationContract]
		[WebGet(
			UriTemplate = "/v1/{organization}/available-actions/id/project/{id}",
			ResponseFormat = WebMessageFormat.Xml
		)]
		public UserActionCollection AvailableActionsProject(string organization, string id)
		{
			return WrapCall(organization, authenticationHandle =>
				UserActionCollection.AvailableActions(authenticationHandle, ClassIds.Folder, id)
			);
		}

		[OperationContract]
		[WebGet(
			UriTemplate = "/v1/{organization}/available-actions/id/textblock/{id}",
			ResponseFormat = WebMessageFormat.Xml
		)]
		public UserActionCollection AvailableActionsTextblock(string organization, string id)
		{
			return WrapCall(organization, authenticationHandle =>
				UserActionCollection.AvailableActions(authenticationHandle, ClassIds.Textblock, id)
			);
		}

		[OperationContract]
		[WebGet(
			UriTemplate = "/v1/{organization}/available-actions/id/textblockfolder/{id}",
			ResponseFormat = WebMessageFormat.Xml
		)]
		public UserActionCollection AvailableActionsTextblockFolder(string organization, string id)
		{
			return WrapCall(organization, authenticationHandle =>
				UserActionCollection.AvailableActions(authenticationHandle, ClassIds.TextblockFolder, id)
			);
		}

		[OperationContract]
		[WebGet(
			UriTemplate = "/v1/{organization}/available-actions/id/textblockrevision/{id}",
			ResponseFormat = WebMessageFormat.Xml
		)]
		public UserActionCollection AvailableActionsTextblockRevision(string organization, string id)
		{
			return WrapCall(organization, authenticationHandle =>
				UserActionCollection.AvailableActions(authenticationHandle, ClassIds.TextblockRevision, id)
			);
		}

		[OperationContract]
		[WebGet(
			UriTemplate = "/v1/{organization}/available-actions/id/view/{id}",
			ResponseFormat = WebMessageFormat.Xml
		)]
		public UserActionCollection AvailableActionsView(string organization, string id)
		{
			return WrapCall(organization, authenticationHandle =>
				UserActionCollection.AvailableActions(authenticationHandle, ClassIds.View, id)
			);
		}

		[OperationContract]
		[WebGet(
			UriTemplate = "/v1/{organization}/available-actions/id/viewfolder/{id}",
			ResponseFormat = WebMessageFormat.Xml
		)]
		public UserActionCollection AvailableActionsViewFolder(string organization, string id)
		{
			return WrapCall(organization, authenticationHandle =>
				UserActionCollection.AvailableActions(authenticationHandle, ClassIds.ViewFolder, id)
			);
		}

		[OperationContract]
		[WebGet(
			UriTemplate = "/v1/{organization}/available-actions/id/viewrevision/{id}",
			ResponseFormat = WebMessageFormat.Xml
		)]
		public UserActionCollection AvailableActionsViewRevision(string organization, string id)
		{
			return WrapCall(organization, authenticationHandle =>
				UserActionCollection.AvailableActions(authenticationHandle, ClassIds.ViewRevision, id)
			);
		}

		[OperationContract]
		[WebGet(
			UriTemplate = "/v1/{organization}/available-actions/id/stylesheet/{id}",
			ResponseFormat = WebMessageFormat.Xml
		)]
		public UserActionCollection AvailableActionsStylesheet(string organization, string id)
		{
			return WrapCall(organization, authenticationHandle =>
				UserActionCollection.AvailableActions(authenticationHandle, ClassIds.Stylesheet, id)
			);
		}

		[OperationContract]
		[WebGet(
			UriTemplate = "/v1/{organization}/available-actions/id/stylesheetrevision/{id}",
			ResponseFormat = WebMessageFormat.Xml
		)]
		public UserActionCollection AvailableActionsStylesheetRevision(string organization, string id)
		{
			return WrapCall(organization, authenticationHandle =>
				UserActionCollection.AvailableActions(authenticationHandle, ClassIds.StylesheetRevision, id)
			);
		}

		/// <summary>
		/// The pagestyle route passes ClassIds.Stylesheet, so it returns the same actions as the
		/// stylesheet route for the same id.
		/// </summary>
		[OperationContract]
		[WebGet(
			UriTemplate = "/v1/{organization}/available-actions/id/pagestyle/{id}",
			ResponseFormat = WebMessageFormat.Xml
		)]
		public UserActionCollection AvailableActionsPagestyle(string organization, string id)
		{
			return WrapCall(organization, authenticationHandle =>
				UserActionCollection.AvailableActions(authenticationHandle, ClassIds.Stylesheet, id)
			);
		}

		/// <summary>
		/// Passes ClassIds.StylesheetRevision, the same constant as
		/// AvailableActionsStylesheetRevision.
		/// </summary>
		[OperationContract]
		[WebGet(
			UriTemplate = "/v1/{organization}/available-actions/id/pagestylerevision/{id}",
			ResponseFormat = WebMessageFormat.Xml
		)]
		public UserActionCollection AvailableActionsPagestyleRevision(string organization, string id)
		{
			return WrapCall(organization, authenticationHandle =>
				UserActionCollection.AvailableActions(authenticationHandle, ClassIds.StylesheetRevision, id)
			);
		}

		/// <summary>
		/// The documenttemplate route passes ClassIds.PdfTemplate. The route segment and the
		/// constant name differ, so a search by either name alone will not find this mapping.
		/// </summary>
		[OperationContract]
		[WebGet(
			UriTemplate = "/v1/{organization}/available-actions/id/documenttemplate/{id}",
			ResponseFormat = WebMessageFormat.Xml
		)]
		public UserActionCollection AvailableActionsDocumenttemplate(string organization, string id)
		{
			return WrapCall(organization, authenticationHandle =>
				UserActionCollection.AvailableActions(authenticationHandle, ClassIds.PdfTemplate, id)
			);
		}

		/// <summary>
		/// The revision variant pairs documenttemplaterevision with ClassIds.PdfTemplateRevision,
		/// in the same way as the route above.
		/// </summary>
		[OperationContract]
		[WebGet(
			UriTemplate = "/v1/{organization}/available-actions/id/documenttemplaterevision/{id}",
			ResponseFormat = WebMessageFormat.Xml
		)]
		public UserActionCollection AvailableActionsDocumenttemplateRevision(string organization, string id)
		{
			return WrapCall(organization, authenticationHandle =>
				UserActionCollection.AvailableActions(authenticationHandle, ClassIds.PdfTemplateRevision, id)
			);
		}

		#endregion UserActions
	}
}
