/*
 * Exposes mastertemplatecode, mastertemplatecode folder, fieldset and "available item" lookups as
 * WCF REST operations on RepositoryService, each bound to a UriTemplate under /v1/{organization}
 * and answering in XML. Every operation follows the same path. WCF binds path segments, query
 * values and, where there is one, a single bare XML body to the method parameters. The method then
 * passes organization and an anonymous delegate to WrapCall, which hands the delegate an
 * AuthenticationHandle. The delegate calls a static domain method with that handle and the
 * captured parameters, and the object WrapCall returns is cast back to the declared response type.
 * Two operations check their body argument themselves, and they do so before WrapCall is reached.
 */
using System;
using System.ServiceModel;
using System.Web;

using Dorvivio.ALMELIX.Repository;

namespace Dorvivio.ALMELIX.Repository {
	public partial class RepositoryService{

		/// <summary>
		/// PUT with BodyStyle Bare, so the whole request body is deserialized as the ObjectRefClass
		/// revisionId, while organization and mastertemplatecodeId come from the path. The status
		/// string is fixed to "published" here rather than taken from the request.
		/// </summary>
		[System.ServiceModel.OperationContract]
		[System.ServiceModel.Web.WebInvoke(Method="PUT", ResponseFormat = System.ServiceModel.Web.WebMessageFormat.Xml, BodyStyle = System.ServiceModel.Web.WebMessageBodyStyle.Bare, UriTemplate = "/v1/{organization}/mastertemplatecode/id/mastertemplatecode/{mastertemplatecodeId}/publishedrevisionproperty")]	
		public Mastertemplatecode ChangeMastertemplatecodeRevisionStatusPublished(string organization, string mastertemplatecodeId, ObjectRefClass revisionId) {
			// The anonymous delegate captures mastertemplatecodeId and revisionId and runs with
			// the handle WrapCall supplies. If the returned object is not a Mastertemplatecode,
			// the explicit cast throws InvalidCastException, while a null result passes through
			// the cast unchanged.
			return (Mastertemplatecode)WrapCall(organization, delegate(AuthenticationHandle authenticationHandle) { 
				return Mastertemplatecode.ChangeMastertemplatecodeRevisionStatus(authenticationHandle, mastertemplatecodeId, revisionId, "published");
			});
		}
		/// <summary>
		/// Query keys and parameter names differ here: minstatus binds to lowestStatus and
		/// userindependent to userIndependent, because UriTemplate matches on the variable in
		/// braces, not on the key. For example,
		/// ?stamp=s1&amp;status=published&amp;minstatus=accepted&amp;userindependent=true gives
		/// stamp "s1", status "published", lowestStatus "accepted" and userIndependent true.
		/// </summary>
		[System.ServiceModel.OperationContract]
		[System.ServiceModel.Web.WebInvoke(Method="GET", ResponseFormat = System.ServiceModel.Web.WebMessageFormat.Xml, BodyStyle = System.ServiceModel.Web.WebMessageBodyStyle.Bare, UriTemplate = "/v1/{organization}/mastertemplatecoderevision/id/mastertemplatecode/{mastertemplatecodeId}?stamp={stamp}&status={status}&minstatus={lowestStatus}&userindependent={userIndependent}")]	
		public MastertemplatecodeRevision ViewMastertemplatecode(string organization, string mastertemplatecodeId, string stamp, string status, string lowestStatus, bool userIndependent) {
			// The result is cast to MastertemplatecodeRevision, not Mastertemplatecode: this route
			// returns one revision chosen from the mastertemplatecode named by
			// mastertemplatecodeId.
			return (MastertemplatecodeRevision)WrapCall(organization, delegate(AuthenticationHandle authenticationHandle) { 
				// All five filter values are passed through unchanged. How stamp, status,
				// lowestStatus and userIndependent combine to pick the revision is decided inside
				// Mastertemplatecode.ViewMastertemplatecode, not here.
				return Mastertemplatecode.ViewMastertemplatecode(authenticationHandle, mastertemplatecodeId, stamp, status, lowestStatus, userIndependent);
			});
		}
		/// <summary>
		/// Fetches one revision by its own id. ViewMastertemplatecode above instead starts from the
		/// owning mastertemplatecode id and filters.
		/// </summary>
		[System.ServiceModel.OperationContract]
		[System.ServiceModel.Web.WebInvoke(Method="GET", ResponseFormat = System.ServiceModel.Web.WebMessageFormat.Xml, BodyStyle = System.ServiceModel.Web.WebMessageBodyStyle.Bare, UriTemplate = "/v1/{organization}/mastertemplatecoderevision/id/mastertemplatecoderevision/{id}")]	
		public MastertemplatecodeRevision GetMastertemplatecodeRevision(string organization, string id) {
			return (MastertemplatecodeRevision)WrapCall(organization, delegate(AuthenticationHandle authenticationHandle) { 
				return MastertemplatecodeRevision.MastertemplatecodeRevisionDetailsId(authenticationHandle, id);
			});
		}

		/// <summary>
		/// Of the MastertemplatecodeRevision body, only Description is read and passed on; any
		/// other fields the client sends are not used by this operation. The path variable revId
		/// selects which revision changes.
		/// </summary>
		[System.ServiceModel.OperationContract]
		[System.ServiceModel.Web.WebInvoke(Method="PUT", ResponseFormat = System.ServiceModel.Web.WebMessageFormat.Xml, BodyStyle = System.ServiceModel.Web.WebMessageBodyStyle.Bare, UriTemplate = "/v1/{organization}/mastertemplatecoderevision/id/mastertemplatecoderevision/{revId}/description")]	
		public MastertemplatecodeRevision SetMastertemplatecodeRevisionDescription(string organization, string revId, MastertemplatecodeRevision docRev) {
			// Checked before WrapCall, so a missing body raises ArgumentException naming docRev
			// without the delegate ever running. Without this check, docRev.Description inside the
			// delegate would be read from a null reference.
			if (docRev == null)
				throw new ArgumentException("No valid mastertemplatecode revision", "docRev");

			return (MastertemplatecodeRevision)WrapCall(organization, delegate(AuthenticationHandle authenticationHandle) { 
				return MastertemplatecodeRevision.ChangeMastertemplatecodeDescription(authenticationHandle, revId, docRev.Description);
			});
		}
		/// <summary>
		/// Only doc.Name is read from the bare body, and docId from the path picks the target. The
		/// response type is ResultWithWarning, not Mastertemplatecode as in the status and
		/// rejection operations.
		/// </summary>
		[System.ServiceModel.OperationContract]
		[System.ServiceModel.Web.WebInvoke(Method="PUT", ResponseFormat = System.ServiceModel.Web.WebMessageFormat.Xml, BodyStyle = System.ServiceModel.Web.WebMessageBodyStyle.Bare, UriTemplate = "/v1/{organization}/mastertemplatecode/id/mastertemplatecode/{docId}/name")]	
		public ResultWithWarning SetMastertemplatecodeName(string organization, string docId, Mastertemplatecode doc) {
			// Same early guard as for docRev above: a null body stops here with ArgumentException
			// naming doc, before WrapCall is called.
			if (doc == null)
				throw new ArgumentException("No valid Mastertemplatecode body", "doc");

			return (ResultWithWarning) WrapCall(organization, delegate(AuthenticationHandle authenticationHandle) { 
				return Mastertemplatecode.ChangeMastertemplatecodeName(authenticationHandle, docId, doc.Name);
			});
		}
		/// <summary>
		/// POST with no body parameter: the route's docId is the only input besides organization.
		/// The response is the TestModelData produced by
		/// Mastertemplatecode.TestMastertemplatecodeId.
		/// </summary>
		[System.ServiceModel.OperationContract]
		[System.ServiceModel.Web.WebInvoke(Method="POST", ResponseFormat = System.ServiceModel.Web.WebMessageFormat.Xml, BodyStyle = System.ServiceModel.Web.WebMessageBodyStyle.Bare, UriTemplate = "/v1/{organization}/testmodeldata/id/mastertemplatecode/{docId}")]	
		public TestModelData TestMastertemplatecode(string organization, string docId) {
			return (TestModelData)WrapCall(organization, delegate(AuthenticationHandle authenticationHandle) { 
				return Mastertemplatecode.TestMastertemplatecodeId(authenticationHandle, docId);
			});
		}

		/// <summary>
		/// Reads only the Name of the bare MastertemplatecodeFolder body; the folder to rename
		/// comes from mastertemplatecodeFolderId in the path. The outcome is reported as a
		/// ResultWithWarning.
		/// </summary>
		[System.ServiceModel.OperationContract]
		[System.ServiceModel.Web.WebInvoke(Method="PUT", ResponseFormat = System.ServiceModel.Web.WebMessageFormat.Xml, BodyStyle = System.ServiceModel.Web.WebMessageBodyStyle.Bare, UriTemplate = "/v1/{organization}/mastertemplatecodefolder/id/mastertemplatecodefolder/{mastertemplatecodeFolderId}/name")]	
		public ResultWithWarning SetMastertemplatecodeFolderName(string organization, string mastertemplatecodeFolderId, MastertemplatecodeFolder mastertemplatecodeFolder) { 
			return (ResultWithWarning) WrapCall(organization, delegate(AuthenticationHandle authenticationHandle) { 
				return MastertemplatecodeFolder.ChangeMastertemplatecodeFolderName(authenticationHandle, mastertemplatecodeFolderId, mastertemplatecodeFolder.Name);
			});
		}
		/// <summary>
		/// DELETE with no body. The response carries the MastertemplatecodeFolder object that the
		/// factory's Delete returns.
		/// </summary>
		[System.ServiceModel.OperationContract]
		[System.ServiceModel.Web.WebInvoke(Method="DELETE", ResponseFormat = System.ServiceModel.Web.WebMessageFormat.Xml, BodyStyle = System.ServiceModel.Web.WebMessageBodyStyle.Bare, UriTemplate = "/v1/{organization}/mastertemplatecodefolder/id/mastertemplatecodefolder/{folderId}")]	
		public MastertemplatecodeFolder DeleteMastertemplatecodeFolder(string organization, string folderId) {
			return (MastertemplatecodeFolder)WrapCall(organization, delegate(AuthenticationHandle authenticationHandle) { 
				// The explicit cast to IObjectFactory<MastertemplatecodeFolder> binds the call to
				// that interface's Delete, so it compiles even if Factory's declared type exposes
				// Delete only through the interface. If Factory does not implement the interface,
				// the cast throws InvalidCastException inside the delegate.
				return ((IObjectFactory<MastertemplatecodeFolder>)MastertemplatecodeFolder.Factory).Delete(authenticationHandle, folderId);
			});
		}
		/// <summary>
		/// WebGet is the GET form of WebInvoke. The folder id from the path goes to
		/// MastertemplatecodeFolder.MastertemplatecodeFolderId, whose result is cast back to
		/// MastertemplatecodeFolder.
		/// </summary>
		[System.ServiceModel.OperationContract]
		[System.ServiceModel.Web.WebGet(ResponseFormat = System.ServiceModel.Web.WebMessageFormat.Xml, BodyStyle = System.ServiceModel.Web.WebMessageBodyStyle.Bare, UriTemplate = "/v1/{organization}/mastertemplatecodefolder/id/mastertemplatecodefolder/{mastertemplatecodeFolderId}")]	
		public MastertemplatecodeFolder GetMastertemplatecodeFolderInfo(string organization, string mastertemplatecodeFolderId) {
			return (MastertemplatecodeFolder)WrapCall(organization, delegate(AuthenticationHandle authenticationHandle) { 
				return MastertemplatecodeFolder.MastertemplatecodeFolderId(authenticationHandle, mastertemplatecodeFolderId);
			});
		}
		/// <summary>
		/// PUT to .../clipboard with no body parameter: the folder id is the only input. What gets
		/// pasted is determined inside PasteInMastertemplatecodeFolder, not by anything in the
		/// request.
		/// </summary>
		[System.ServiceModel.OperationContract]
		[System.ServiceModel.Web.WebInvoke(Method="PUT", ResponseFormat = System.ServiceModel.Web.WebMessageFormat.Xml, BodyStyle = System.ServiceModel.Web.WebMessageBodyStyle.Bare, UriTemplate = "/v1/{organization}/mastertemplatecodefolder/id/mastertemplatecodefolder/{mastertemplatecodeFolderId}/clipboard")]	
		public ResultWithWarning PasteIntoMastertemplatecodeFolder(string organization, string mastertemplatecodeFolderId) {
			return (ResultWithWarning) WrapCall(organization, delegate(AuthenticationHandle authenticationHandle) { 
				return MastertemplatecodeFolder.PasteInMastertemplatecodeFolder(authenticationHandle, mastertemplatecodeFolderId);
			});
		}
	

		/// <summary>
		/// Pairs with the next operation. Both POST to a /tip route with no body and call
		/// ChangeMastertemplatecodeRevisionStatusTip, differing only in the fixed status string,
		/// here "accepted". Unlike ChangeMastertemplatecodeRevisionStatusPublished, no revision
		/// reference is sent, so the domain method picks the revision from mastertemplatecodeId
		/// alone.
		/// </summary>
		[System.ServiceModel.OperationContract]
		[System.ServiceModel.Web.WebInvoke(Method="POST", ResponseFormat = System.ServiceModel.Web.WebMessageFormat.Xml, BodyStyle = System.ServiceModel.Web.WebMessageBodyStyle.Bare, UriTemplate = "/v1/{organization}/mastertemplatecode/id/mastertemplatecode/{mastertemplatecodeId}/acceptedrevisionproperty/tip")]	
		public Mastertemplatecode ChangeMastertemplatecodeRevisionStatusAcceptedTip(string organization, string mastertemplatecodeId) {
			return (Mastertemplatecode)WrapCall(organization, delegate(AuthenticationHandle authenticationHandle) { 
				return Mastertemplatecode.ChangeMastertemplatecodeRevisionStatusTip(authenticationHandle, mastertemplatecodeId, "accepted");
			});
		}

		/// <summary>
		/// Same shape as the accepted tip operation above; the literal "published" passed to
		/// ChangeMastertemplatecodeRevisionStatusTip is the only difference between the two.
		/// </summary>
		[System.ServiceModel.OperationContract]
		[System.ServiceModel.Web.WebInvoke(Method="POST", ResponseFormat = System.ServiceModel.Web.WebMessageFormat.Xml, BodyStyle = System.ServiceModel.Web.WebMessageBodyStyle.Bare, UriTemplate = "/v1/{organization}/mastertemplatecode/id/mastertemplatecode/{mastertemplatecodeId}/publishedrevisionproperty/tip")]	
		public Mastertemplatecode ChangeMastertemplatecodeRevisionStatusPublishedTip(string organization, string mastertemplatecodeId) {
			return (Mastertemplatecode)WrapCall(organization, delegate(AuthenticationHandle authenticationHandle) { 
				return Mastertemplatecode.ChangeMastertemplatecodeRevisionStatusTip(authenticationHandle, mastertemplatecodeId, "published");
			});
		}

		/// <summary>
		/// Revision-level rejection: PUT with a bare Rejection body, of which only Reason is passed
		/// on, together with revisionId from the path. The changed revision is returned.
		/// </summary>
		[System.ServiceModel.OperationContract]
		[System.ServiceModel.Web.WebInvoke(Method="PUT", ResponseFormat = System.ServiceModel.Web.WebMessageFormat.Xml, BodyStyle = System.ServiceModel.Web.WebMessageBodyStyle.Bare, UriTemplate = "/v1/{organization}/mastertemplatecoderevision/id/mastertemplatecoderevision/{revisionId}/rejectionproperty")]	
		public MastertemplatecodeRevision RejectMastertemplatecodeRevision(string organization, string revisionId, Rejection rejection) {
			return (MastertemplatecodeRevision)WrapCall(organization, delegate(AuthenticationHandle authenticationHandle) { 
				return MastertemplatecodeRevision.RejectMastertemplatecodeRevision(authenticationHandle, revisionId, rejection.Reason);
			});
		}
		/// <summary>
		/// Mastertemplatecode-level counterpart of the revision rejection above. It uses POST
		/// instead of PUT, is keyed by mastertemplatecodeId, and returns the Mastertemplatecode
		/// rather than a revision.
		/// </summary>
		[System.ServiceModel.OperationContract]
		[System.ServiceModel.Web.WebInvoke(Method="POST", ResponseFormat = System.ServiceModel.Web.WebMessageFormat.Xml, BodyStyle = System.ServiceModel.Web.WebMessageBodyStyle.Bare, UriTemplate = "/v1/{organization}/mastertemplatecode/id/mastertemplatecode/{mastertemplatecodeId}/rejection")]	
		public Mastertemplatecode RejectMastertemplatecode(string organization, string mastertemplatecodeId, Rejection rejection) {
			return (Mastertemplatecode)WrapCall(organization, delegate(AuthenticationHandle authenticationHandle) { 
				return Mastertemplatecode.RejectMastertemplatecode(authenticationHandle, mastertemplatecodeId, rejection.Reason);
			});
		}

		/// <summary>
		/// Passes ClassIds.MASTERTEMPLATECODE together with mastertemplatecodeId to
		/// MastertemplatecodeRevisionCollectionId. The includedeleted query value binds to
		/// includeDeleted, so ?includedeleted=true passes true and ?includedeleted=false passes
		/// false.
		/// </summary>
		[System.ServiceModel.OperationContract]
		[System.ServiceModel.Web.WebGet(ResponseFormat = System.ServiceModel.Web.WebMessageFormat.Xml, BodyStyle = System.ServiceModel.Web.WebMessageBodyStyle.Bare, UriTemplate = "/v1/{organization}/mastertemplatecoderevisions/id/mastertemplatecode/{mastertemplatecodeId}?includedeleted={includeDeleted}")]	
		public MastertemplatecodeRevisionCollection GetMastertemplatecodeRevisionsFromMastertemplatecode(string organization, string mastertemplatecodeId, bool includeDeleted) {
			return (MastertemplatecodeRevisionCollection) WrapCall(organization, delegate(AuthenticationHandle authenticationHandle) { 
				return MastertemplatecodeRevisionCollection.MastertemplatecodeRevisionCollectionId(authenticationHandle, ClassIds.MASTERTEMPLATECODE, mastertemplatecodeId, includeDeleted);
			});
		}

		/// <summary>
		/// The parameters are looked up on a revision, so ClassIds.MASTERTEMPLATECODEREVISION is
		/// passed with revisionId. This contrasts with the MASTERTEMPLATECODE class id used for the
		/// revision list above.
		/// </summary>
		[System.ServiceModel.OperationContract]
		[System.ServiceModel.Web.WebGet(ResponseFormat = System.ServiceModel.Web.WebMessageFormat.Xml, BodyStyle = System.ServiceModel.Web.WebMessageBodyStyle.Bare, UriTemplate = "/v1/{organization}/mastertemplatecodeparameters/id/mastertemplatecoderevision/{revisionId}")]	
		public MastertemplatecodeParameterCollection GetMastertemplatecodeParametersFromMastertemplatecodeRevision(string organization, string revisionId) {
			return (MastertemplatecodeParameterCollection) WrapCall(organization, delegate(AuthenticationHandle authenticationHandle) { 
				return MastertemplatecodeParameterCollection.MastertemplatecodeParameters(authenticationHandle, ClassIds.MASTERTEMPLATECODEREVISION, revisionId);
			});
		}


		/// <summary>
		/// The available-* operations below share one pattern. The route names the kind of
		/// revision, and the method turns that into a ClassIds constant, passed with revisionId
		/// (and databackboneNode where given) to an EditFunctions lookup. Here the kind is
		/// FORMREVISION and the lookup returns a TextblockCollection.
		/// </summary>
		[System.ServiceModel.OperationContract]
		[System.ServiceModel.Web.WebGet(ResponseFormat = System.ServiceModel.Web.WebMessageFormat.Xml, BodyStyle = System.ServiceModel.Web.WebMessageBodyStyle.Bare, UriTemplate = "/v1/{organization}/available-textblocks/id/formrevision/{revisionId}/databackbonenode/{databackboneNode}")]
		public TextblockCollection AvailableTextblocksForFormRevision(string organization, string revisionId, string databackboneNode) {
			return (TextblockCollection)WrapCall(organization, delegate(AuthenticationHandle authenticationHandle) { 
				return EditFunctions.AvailableTextblocks(authenticationHandle, ClassIds.FORMREVISION, revisionId, databackboneNode);
			});
		}
		/// <summary>
		/// Same textblock lookup as for form revisions; only the class id changes, to
		/// CONTENTWIZARDREVISION.
		/// </summary>
		[System.ServiceModel.OperationContract]
		[System.ServiceModel.Web.WebGet(ResponseFormat = System.ServiceModel.Web.WebMessageFormat.Xml, BodyStyle = System.ServiceModel.Web.WebMessageBodyStyle.Bare, UriTemplate = "/v1/{organization}/available-textblocks/id/contentwizardrevision/{revisionId}/databackbonenode/{databackboneNode}")]
		public TextblockCollection AvailableTextblocksForContentwizardRevision(string organization, string revisionId, string databackboneNode) {
			return (TextblockCollection)WrapCall(organization, delegate(AuthenticationHandle authenticationHandle) { 
				return EditFunctions.AvailableTextblocks(authenticationHandle, ClassIds.CONTENTWIZARDREVISION, revisionId, databackboneNode);
			});
		}
		/// <summary>
		/// Returns the FormCollection from EditFunctions.AvailableQforms for a content wizard
		/// revision, passing the databackbone node from the path as the fourth argument.
		/// </summary>
		[System.ServiceModel.OperationContract]
		[System.ServiceModel.Web.WebGet(ResponseFormat = System.ServiceModel.Web.WebMessageFormat.Xml, BodyStyle = System.ServiceModel.Web.WebMessageBodyStyle.Bare, UriTemplate = "/v1/{organization}/available-qforms/id/contentwizardrevision/{revisionId}/databackbonenode/{databackboneNode}")]
		public FormCollection AvailableQformsForContentwizards(string organization, string revisionId, string databackboneNode) {
			return (FormCollection)WrapCall(organization, delegate(AuthenticationHandle authenticationHandle) { 
				return EditFunctions.AvailableQforms(authenticationHandle, ClassIds.CONTENTWIZARDREVISION, revisionId, databackboneNode);
			});
		}
		[System.ServiceModel.OperationContract]
		[System.ServiceModel.Web.WebGet(ResponseFormat = System.ServiceModel.Web.WebMessageFormat.Xml, BodyStyle = System.ServiceModel.Web.WebMessageBodyStyle.Bare, UriTemplate = "/v1/{organization}/available-fields/id/contentwizardrevision/{revisionId}/databackbonenode/{databackboneNode}")]
		public AvailableFieldsetCollection AvailableFieldsForContentwizardRevisionDbb(string organization, string revisionId, string databackboneNode) {
			return (AvailableFieldsetCollection)WrapCall(organization, delegate(AuthenticationHandle authenticationHandle) { 
				return EditFunctions.AvailableFields(authenticationHandle, ClassIds.CONTENTWIZARDREVISION, revisionId);
			});
		}
		/// <summary>
		/// Fields lookup keyed only by class id and revision id. The form, textblock and
		/// quickdocument operations that follow differ from this one only in the ClassIds constant
		/// they pass.
		/// </summary>
		[System.ServiceModel.OperationContract]
		[System.ServiceModel.Web.WebGet(ResponseFormat = System.ServiceModel.Web.WebMessageFormat.Xml, BodyStyle = System.ServiceModel.Web.WebMessageBodyStyle.Bare, UriTemplate = "/v1/{organization}/available-fields/id/contentwizardrevision/{revisionId}")]
		public AvailableFieldsetCollection AvailableFieldsForContentwizardRevision(string organization, string revisionId) {
			return (AvailableFieldsetCollection)WrapCall(organization, delegate(AuthenticationHandle authenticationHandle) { 
				return EditFunctions.AvailableFields(authenticationHandle, ClassIds.CONTENTWIZARDREVISION, revisionId);
			});
		}
		[System.ServiceModel.OperationContract]
		[System.ServiceModel.Web.WebGet(ResponseFormat = System.ServiceModel.Web.WebMessageFormat.Xml, BodyStyle = System.ServiceModel.Web.WebMessageBodyStyle.Bare, UriTemplate = "/v1/{organization}/available-fields/id/formrevision/{revisionId}")]
		public AvailableFieldsetCollection AvailableFieldsForFormRevision(string organization, string revisionId) {
			return (AvailableFieldsetCollection)WrapCall(organization, delegate(AuthenticationHandle authenticationHandle) { 
				return EditFunctions.AvailableFields(authenticationHandle, ClassIds.FORMREVISION, revisionId);
			});
		}
		/// <summary>
		/// A textblock revision is itself a subject for the field lookup, via
		/// ClassIds.TEXTBLOCKREVISION.
		/// </summary>
		[System.ServiceModel.OperationContract]
		[System.ServiceModel.Web.WebGet(ResponseFormat = System.ServiceModel.Web.WebMessageFormat.Xml, BodyStyle = System.ServiceModel.Web.WebMessageBodyStyle.Bare, UriTemplate = "/v1/{organization}/available-fields/id/textblockrevision/{revisionId}")]
		public AvailableFieldsetCollection AvailableFieldsForTextblockRevision(string organization, string revisionId) {
			return (AvailableFieldsetCollection)WrapCall(organization, delegate(AuthenticationHandle authenticationHandle) { 
				return EditFunctions.AvailableFields(authenticationHandle, ClassIds.TEXTBLOCKREVISION, revisionId);
			});
		}
		[System.ServiceModel.OperationContract]
		[System.ServiceModel.Web.WebGet(ResponseFormat = System.ServiceModel.Web.WebMessageFormat.Xml, BodyStyle = System.ServiceModel.Web.WebMessageBodyStyle.Bare, UriTemplate = "/v1/{organization}/available-fields/id/quickdocumentrevision/{revisionId}")]
		public AvailableFieldsetCollection AvailableFieldsForQuickdocumentRevision(string organization, string revisionId) {
			return (AvailableFieldsetCollection)WrapCall(organization, delegate(AuthenticationHandle authenticationHandle) { 
				return EditFunctions.AvailableFields(authenticationHandle, ClassIds.QUICKDOCUMENTREVISION, revisionId);
			});
		}
		[System.ServiceModel.OperationContract]
		[System.ServiceModel.Web.WebGet(ResponseFormat = System.ServiceModel.Web.WebMessageFormat.Xml, BodyStyle = System.ServiceModel.Web.WebMessageBodyStyle.Bare, UriTemplate = "/v1/{organization}/available-fields/id/quicktemplaterevision/{revisionId}")]
		public AvailableFieldsetCollection AvailableFieldsForQuicktemplateRevision(string organization, string revisionId) {
			return (AvailableFieldsetCollection)WrapCall(organization, delegate(AuthenticationHandle authenticationHandle) { 
				return EditFunctions.AvailableFields(authenticationHandle, ClassIds.QUICKDOCUMENTREVISION, revisionId);
			});
		}
		/// <summary>
		/// View lookups come in two shapes. The Dbb routes pass databackboneNode as a fourth
		/// argument, while the plain routes call the three-argument EditFunctions.AvailableViews
		/// overload, so both overloads are reached from this group.
		/// </summary>
		[System.ServiceModel.OperationContract]
		[System.ServiceModel.Web.WebGet(ResponseFormat = System.ServiceModel.Web.WebMessageFormat.Xml, BodyStyle = System.ServiceModel.Web.WebMessageBodyStyle.Bare, UriTemplate = "/v1/{organization}/available-views/id/contentwizardrevision/{revisionId}/databackbonenode/{databackboneNode}")]
		public ViewCollection AvailableViewsForContentwizardRevisionDbb(string organization, string revisionId, string databackboneNode) {
			return (ViewCollection)WrapCall(organization, delegate(AuthenticationHandle authenticationHandle) { 
				return EditFunctions.AvailableViews(authenticationHandle, ClassIds.CONTENTWIZARDREVISION, revisionId, databackboneNode);
			});
		}
		[System.ServiceModel.OperationContract]
		[System.ServiceModel.Web.WebGet(ResponseFormat = System.ServiceModel.Web.WebMessageFormat.Xml, BodyStyle = System.ServiceModel.Web.WebMessageBodyStyle.Bare, UriTemplate = "/v1/{organization}/available-views/id/contentwizardrevision/{revisionId}")]
		public ViewCollection AvailableViewsForContentwizardRevision(string organization, string revisionId) {
			return (ViewCollection)WrapCall(organization, delegate(AuthenticationHandle authenticationHandle) { 
				return EditFunctions.AvailableViews(authenticationHandle, ClassIds.CONTENTWIZARDREVISION, revisionId);
			});
		}
		/// <summary>
		/// Form revision counterpart of the two content wizard view routes above, again with a
		/// databackbone node here and without one in the next operation.
		/// </summary>
		[System.ServiceModel.OperationContract]
		[System.ServiceModel.Web.WebGet(ResponseFormat = System.ServiceModel.Web.WebMessageFormat.Xml, BodyStyle = System.ServiceModel.Web.WebMessageBodyStyle.Bare, UriTemplate = "/v1/{organization}/available-views/id/formrevision/{revisionId}/databackbonenode/{databackboneNode}")]
		public ViewCollection AvailableViewsForFormRevisionDbb(string organization, string revisionId, string databackboneNode) {
			return (ViewCollection)WrapCall(organization, delegate(AuthenticationHandle authenticationHandle) { 
				return EditFunctions.AvailableViews(authenticationHandle, ClassIds.FORMREVISION, revisionId, databackboneNode);
			});
		}
		[System.ServiceModel.OperationContract]
		[System.ServiceModel.Web.WebGet(ResponseFormat = System.ServiceModel.Web.WebMessageFormat.Xml, BodyStyle = System.ServiceModel.Web.WebMessageBodyStyle.Bare, UriTemplate = "/v1/{organization}/available-views/id/formrevision/{revisionId}")]
		public ViewCollection AvailableViewsForFormRevision(string organization, string revisionId) {
			return (ViewCollection)WrapCall(organization, delegate(AuthenticationHandle authenticationHandle) { 
				return EditFunctions.AvailableViews(authenticationHandle, ClassIds.FORMREVISION, revisionId);
			});
		}

		/// <summary>
		/// Folder listings come in three forms: under a project (ClassIds.PROJECTFOLDER with
		/// projectId), under another fieldset folder (ClassIds.FIELDSETFOLDER with folderId), and
		/// by path. The class id tells FieldsetFolderCollectionId which kind of parent the id
		/// names.
		/// </summary>
		[System.ServiceModel.OperationContract]
		[System.ServiceModel.Web.WebGet(ResponseFormat = System.ServiceModel.Web.WebMessageFormat.Xml, BodyStyle = System.ServiceModel.Web.WebMessageBodyStyle.Bare, UriTemplate = "/v1/{organization}/fieldsetfolders/id/project/{projectId}?includedeleted={includeDeleted}")]	
		public FieldsetFolderCollection GetFieldsetFoldersFromProject(string organization, string projectId, bool includeDeleted) {
			return (FieldsetFolderCollection) WrapCall(organization, delegate(AuthenticationHandle authenticationHandle) { 
				return FieldsetFolderCollection.FieldsetFolderCollectionId(authenticationHandle, ClassIds.PROJECTFOLDER, projectId, includeDeleted);
			});
		}
		[System.ServiceModel.OperationContract]
		[System.ServiceModel.Web.WebGet(ResponseFormat = System.ServiceModel.Web.WebMessageFormat.Xml, BodyStyle = System.ServiceModel.Web.WebMessageBodyStyle.Bare, UriTemplate = "/v1/{organization}/fieldsetfolders/id/fieldsetfolder/{folderId}?includedeleted={includeDeleted}")]	
		public FieldsetFolderCollection GetFieldsetFoldersFromFolder(string organization, string folderId, bool includeDeleted) {
			return (FieldsetFolderCollection) WrapCall(organization, delegate(AuthenticationHandle authenticationHandle) { 
				return FieldsetFolderCollection.FieldsetFolderCollectionId(authenticationHandle, ClassIds.FIELDSETFOLDER, folderId, includeDeleted);
			});
		}
		/// <summary>
		/// {*fieldsetFolder} is a UriTemplate catch-all that takes the rest of the path, slashes
		/// included. For example, /fieldsetfolders/path/p1/a/b?includedeleted=false binds project
		/// "p1", fieldsetFolder "a/b" and includeDeleted false. The pair goes to
		/// FieldsetFolderCollectionPath instead of an id-based lookup.
		/// </summary>
		[System.ServiceModel.OperationContract]
		[System.ServiceModel.Web.WebGet(ResponseFormat = System.ServiceModel.Web.WebMessageFormat.Xml, BodyStyle = System.ServiceModel.Web.WebMessageBodyStyle.Bare, UriTemplate = "/v1/{organization}/fieldsetfolders/path/{project}/{*fieldsetFolder}?includedeleted={includeDeleted}")]	
		public FieldsetFolderCollection GetFieldsetFoldersFromParent(string organization, string project, string fieldsetFolder, bool includeDeleted) {
			return (FieldsetFolderCollection) WrapCall(organization, delegate(AuthenticationHandle authenticationHandle) { 
				return FieldsetFolderCollection.FieldsetFolderCollectionPath(authenticationHandle, project, fieldsetFolder, includeDeleted);
			});
		}

		/// <summary>
		/// Adds recurse to the folder-listing pattern. Both booleans come from the query, e.g.
		/// ?recurse=true&amp;includedeleted=false, and are passed in that order after the parent
		/// class id and projectId.
		/// </summary>
		[System.ServiceModel.OperationContract]
		[System.ServiceModel.Web.WebGet(ResponseFormat = System.ServiceModel.Web.WebMessageFormat.Xml, BodyStyle = System.ServiceModel.Web.WebMessageBodyStyle.Bare, UriTemplate = "/v1/{organization}/fieldsets/id/project/{projectId}?recurse={recurse}&includedeleted={includeDeleted}")]	
		public FieldsetCollection GetFieldsetsFromProject(string organization, string projectId, bool recurse, bool includeDeleted) {
			return (FieldsetCollection) WrapCall(organization, delegate(AuthenticationHandle authenticationHandle) { 
				return FieldsetCollection.FieldsetCollectionId(authenticationHandle, ClassIds.PROJECTFOLDER, projectId, recurse, includeDeleted);
			});
		}
		/// <summary>
		/// Same as the project form above, but with ClassIds.FIELDSETFOLDER, so folderId is taken
		/// as a fieldset folder id.
		/// </summary>
		[System.ServiceModel.OperationContract]
		[System.ServiceModel.Web.WebGet(ResponseFormat = System.ServiceModel.Web.WebMessageFormat.Xml, BodyStyle = System.ServiceModel.Web.WebMessageBodyStyle.Bare, UriTemplate = "/v1/{organization}/fieldsets/id/fieldsetfolder/{folderId}?recurse={recurse}&includedeleted={includeDeleted}")]	
		public FieldsetCollection GetFieldsetsFromFolder(string organization, string folderId, bool recurse, bool includeDeleted) {
			return (FieldsetCollection) WrapCall(organization, delegate(AuthenticationHandle authenticationHandle) { 
				return FieldsetCollection.FieldsetCollectionId(authenticationHandle, ClassIds.FIELDSETFOLDER, folderId, recurse, includeDeleted);
			});
		}
		/// <summary>
		/// Path form of the fieldset listing. It uses the same catch-all folder path as
		/// GetFieldsetFoldersFromParent, plus recurse, and calls FieldsetCollectionPath.
		/// </summary>
		[System.ServiceModel.OperationContract]
		[System.ServiceModel.Web.WebGet(ResponseFormat = System.ServiceModel.Web.WebMessageFormat.Xml, BodyStyle = System.ServiceModel.Web.WebMessageBodyStyle.Bare, UriTemplate = "/v1/{organization}/fieldsets/path/{project}/{*fieldsetFolder}?recurse={recurse}&includedeleted={includeDeleted}")]	
		public FieldsetCollection GetFieldsetsFromParent(string organization, string project, string fieldsetFolder, bool recurse, bool includeDeleted) {
			return (FieldsetCollection) WrapCall(organization, delegate(AuthenticationHandle authenticationHandle) { 
				return FieldsetCollection.FieldsetCollectionPath(authenticationHandle, project, fieldsetFolder, recurse, includeDeleted);
			});
		}
		/// <summary>
		/// Single fieldset by id, read through Fieldset.FieldsetData and cast to Fieldset.
		/// </summary>
		[System.ServiceModel.OperationContract]
		[System.ServiceModel.Web.WebGet(ResponseFormat = System.ServiceModel.Web.WebMessageFormat.Xml, BodyStyle = System.ServiceModel.Web.WebMessageBodyStyle.Bare, UriTemplate = "/v1/{organization}/fieldset/id/fieldset/{fieldsetId}")]	
		public Fieldset GetFieldsetInfo(string organization, string fieldsetId) {
			return (Fieldset) WrapCall(organization, delegate(AuthenticationHandle authenticationHandle) { 
				return Fieldset.FieldsetData(authenticationHandle, fieldsetId);
			});
		}
		/// <summary>
		/// Revision list for a fieldset. It passes ClassIds.FIELDSET with the fieldset id, the same
		/// way the mastertemplatecode revision list passes ClassIds.MASTERTEMPLATECODE.
		/// </summary>
		[System.ServiceModel.OperationContract]
		[System.ServiceModel.Web.WebGet(ResponseFormat = System.ServiceModel.Web.WebMessageFormat.Xml, BodyStyle = System.ServiceModel.Web.WebMessageBodyStyle.Bare, UriTemplate = "/v1/{organization}/fieldsetrevisions/id/fieldset/{fieldsetId}?includedeleted={includeDeleted}")]	
		public FieldsetRevisionCollection GetFieldsetRevisionsFromFieldset(string organization, string fieldsetId, bool includeDeleted) {
			return (FieldsetRevisionCollection) WrapCall(organization, delegate(AuthenticationHandle authenticationHandle) { 
				return FieldsetRevisionCollection.FieldsetRevisionCollectionId(authenticationHandle, ClassIds.FIELDSET, fieldsetId, includeDeleted);
			});
		}

	}
}
