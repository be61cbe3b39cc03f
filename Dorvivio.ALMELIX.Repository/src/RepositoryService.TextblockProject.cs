using System;
using System.Xml.Serialization;
using System.ServiceModel;
using System.ServiceModel.Web;
using System.ServiceModel.Activation;
using SystemWeb = System.Web;

namespace Dorvivio.ALMELIX.Repository {
    public partial class RepositoryService {

        // HTTP GET
        // To get the details for a specified textblock.
        [OperationContract]
        [WebGet(ResponseFormat=WebMessageFormat.Xml,
                BodyStyle=WebMessageBodyStyle.Bare,
                UriTemplate="/v1/{organization}/textblockdetails/id/textblock/{textblockId}")]
        public TextblockDetails GetTextblockDetailsInfo(string organization, string textblockId) {
            return WrapCall(organization, delegate(AuthenticationHandle authenticationHandle) {
                    return TextblockDetails.TextblockDetailsId(authenticationHandle, textblockId);
                });
        }

        // HTTP GET
        //
        // To get the revision list from a defined project
        //
        // - organization defines the company name
        // - projectId is the ID of the project
        //
        // If we set recursive to true, parents folders will be checked.
        //
        // If you set the status to wip, all of the tips in the project will be shown.
        // If you set status to accepted, all of the accepted tips shows up in the list
        // If you set status to published, all of the published tips shows up in
        // the list.
        //
        // includeDeleted set to true if you want deleted revisions included
        [OperationContract]
        [WebGet(ResponseFormat=WebMessageFormat.Xml,
                BodyStyle=WebMessageBodyStyle.Bare,
                UriTemplate="/v1/{organization}/textblockrevisions/id/project/{projectId}?status={status}&recursive={recursive}&includedeleted={includeDeleted}")]
        public TextblockRevisionCollection GetTextblockRevisionsFromProject(string organization, string projectId, string status, string recursive, bool includeDeleted) {
            // Every operation runs its body inside WrapCall, keyed by the organization from the
            // route. The delegate gets the AuthenticationHandle that WrapCall hands it, so
            // repository calls are never made outside it.
            return WrapCall(organization, delegate(AuthenticationHandle authenticationHandle) {
                // Only the literal "true", in any letter case, turns recursion on. A missing,
                // empty or otherwise spelled value such as "1" or "yes" stays false, and no error
                // is raised.
                bool recursiveBool = false;
                if ( !String.IsNullOrEmpty(recursive) ) {
                    recursiveBool = recursive.Equals("true", StringComparison.OrdinalIgnoreCase);
                }
                // If status not set and not recursive, we'll default a blank status
                if ( (String.IsNullOrEmpty(status)) && (!recursiveBool) ) {
                    status = String.Empty;
                }
                // The project id goes through exactly as it came in the route, with no check.
                // Status, recursion and includeDeleted are the normalised values from above.
                return TextblockRevisionCollection.TextblockRevisionCollectionParent(authenticationHandle, ClassIds.PROJECT, projectId, status, recursiveBool, includeDeleted);
            });
        }

        // HTTP GET
        //
        // To get the revision list from a defined repository
        //
        // - organization defines the company name
        //
        // If we set recursive to true, parents folders will be checked.
        //
        // If you set the status to wip, all of the tips in the project will be shown.
        // If you set status to accepted, all of the accepted tips shows up in the list
        // If you set status to published, all of the published tips shows up in
        // the list.
        //
        // includeDeleted set to true if you want deleted revisions included
        [OperationContract]
        [WebGet(ResponseFormat=WebMessageFormat.Xml,
                BodyStyle=WebMessageBodyStyle.Bare,
                UriTemplate="/v1/{organization}/textblockrevisions/rep?status={status}&recursive={recursive}&includedeleted={includeDeleted}")]
        public TextblockRevisionCollection GetTextblockRevisionsFromRepository(string organization, string status, string recursive, bool includeDeleted) {
            // Same parsing and status rule as the project listing. Keep the two methods in step so
            // both routes treat the query string alike.
            return WrapCall(organization, delegate(AuthenticationHandle authenticationHandle) {
                bool recursiveBool = false;
                if ( !String.IsNullOrEmpty(recursive) ) {
                    recursiveBool = recursive.Equals("true", StringComparison.OrdinalIgnoreCase);
                }
                // If status not set and not recursive, we'll default a blank status
                if ( (String.IsNullOrEmpty(status)) && (!recursiveBool) ) {
                    status = String.Empty;
                }
                // This route has no id segment, so the repository scope is always asked for with
                // the fixed parent id "0".
                return TextblockRevisionCollection.TextblockRevisionCollectionParent(authenticationHandle, ClassIds.REPOSITORY, "0", status, recursiveBool, includeDeleted);
            });
        }

        // HTTP GET
        //
        // To get the revision list from a defined textblock
        //
        // - organization defines the company name
        //
        // includeDeleted set to true if you want deleted revisions included
        [OperationContract]
        [WebGet(ResponseFormat=WebMessageFormat.Xml,
                BodyStyle=WebMessageBodyStyle.Bare,
                UriTemplate="/v1/{organization}/textblockrevisions/id/textblock/{textblockId}?includedeleted={includeDeleted}")]
        public TextblockRevisionCollection GetTextblockRevisionsFromTextblock(string organization, string textblockId, bool includeDeleted) {
            return WrapCall(organization, delegate(AuthenticationHandle authenticationHandle) {
                // Revisions of a single textblock take no status filter and no recursion. An empty
                // status and false are always sent, whatever the caller passes.
                return TextblockRevisionCollection.TextblockRevisionCollectionParent(authenticationHandle, ClassIds.TEXTBLOCK, textblockId, String.Empty, false, includeDeleted);
            });
        }

        // HTTP GET
        // To get the details on a revision object with a
        // specified revision ID
        [OperationContract]
        [WebGet(ResponseFormat=WebMessageFormat.Xml,
                BodyStyle=WebMessageBodyStyle.Bare,
                UriTemplate="/v1/{organization}/textblockrevision/id/textblockrevision/{revisionId}")]
        public TextblockRevision GetTextblockRevisionInfo(string organization, string revisionId) {
            return WrapCall(organization, delegate(AuthenticationHandle authenticationHandle) {
                return TextblockRevision.TextblockRevisionDetailsId(authenticationHandle, revisionId);
            });
        }

        // HTTP GET
        // To get the preview text for a textblock revision with a specified revision id
        [OperationContract]
        [WebGet(ResponseFormat=WebMessageFormat.Xml,
                BodyStyle=WebMessageBodyStyle.Bare,
                UriTemplate="/v1/{organization}/textblockrevisionpreview/id/textblockrevision/{revisionId}")]
        public TextblockContent GetTextblockRevisionPreview(string organization, string revisionId) {
            return WrapCall(organization, delegate(AuthenticationHandle authenticationHandle) {
                // The only difference from the content call below is this flag. Here it is true,
                // which asks TextblockContentId for the preview form.
                return TextblockContent.TextblockContentId(authenticationHandle, revisionId, true);
            });
        }

        // HTTP GET
        // To get the content of a textblock revision object with
        // a specified revision ID
        [OperationContract]
        [WebGet(ResponseFormat=WebMessageFormat.Xml,
                BodyStyle=WebMessageBodyStyle.Bare,
                UriTemplate="/v1/{organization}/textblockrevisioncontent/id/textblockrevision/{revisionId}")]
        public TextblockContent GetTextblockRevisionContent(string organization, string revisionId) {
            return WrapCall(organization, delegate(AuthenticationHandle authenticationHandle) {
                // Here the flag is false, so the full content is asked for from the same revision
                // id as the preview route.
                return TextblockContent.TextblockContentId(authenticationHandle, revisionId, false);
            });
        }

        // HTTP GET
        // To get the list of the objects containing the
        // specified textblock revision
        [OperationContract]
        [WebGet(ResponseFormat=WebMessageFormat.Xml,
                BodyStyle=WebMessageBodyStyle.Bare,
                UriTemplate="/v1/{organization}/impactlist/id/textblockrevision/{revisionId}")]
        public TextblockImpactCollection GetTextblockRevisionImpactList(string organization, string revisionId) {
            return WrapCall(organization, delegate(AuthenticationHandle authenticationHandle) {
                // The impact list is looked up by class TEXTBLOCKREVISION, so the id must be a
                // revision id and not a textblock id.
                return TextblockImpactCollection.TextblockImpactCollectionId(authenticationHandle, ClassIds.TEXTBLOCKREVISION, revisionId);
            });
        }

        // HTTP PUT
        // To mark a Tip accepted associated with a specified textblock ID
        [OperationContract]
        [WebInvoke(Method="PUT",
                   ResponseFormat=WebMessageFormat.Xml,
                   BodyStyle=WebMessageBodyStyle.Bare,
                   UriTemplate="/v1/{organization}/textblock/id/textblock/{textblockId}/acceptedrevisionproperty")]
        public Textblock ChangeTextblockRevisionStatusAccepted(string organization, string textblockId, ObjectRefClass revisionId) {
            // The revision to mark comes from the request body, and the textblock comes from the
            // route. Both are handed on together.
            return WrapCall(organization, delegate(AuthenticationHandle authenticationHandle) {
                    // The status word is a fixed lowercase string. The published route uses
                    // "published", and the tip variants further down use the same two words.
                    return Textblock.ChangeTextblockRevisionStatus(authenticationHandle, textblockId, revisionId, "accepted");
                });
        }

        // HTTP PUT
        // To mark a Tip published associated with a specified textblock ID
        [OperationContract]
        [WebInvoke(Method="PUT",
                   ResponseFormat=WebMessageFormat.Xml,
                   BodyStyle=WebMessageBodyStyle.Bare,
                   UriTemplate="/v1/{organization}/textblock/id/textblock/{textblockId}/publishedrevisionproperty")]
        public Textblock ChangeTextblockRevisionStatusPublished(string organization, string textblockId, ObjectRefClass revisionId) {
            return WrapCall(organization, delegate(AuthenticationHandle authenticationHandle) {
                    return Textblock.ChangeTextblockRevisionStatus(authenticationHandle, textblockId, revisionId, "published");
                });
        }

        // HTTP PUT
        // To reject a tip associated with a textblock revision id
        [OperationContract]
        [WebInvoke(Method="PUT",
                   ResponseFormat=WebMessageFormat.Xml,
                   BodyStyle=WebMessageBodyStyle.Bare,
                   UriTemplate="/v1/{organization}/textblockrevision/id/textblockrevision/{revisionId}/rejectionproperty")]
        public TextblockRevision RejectTextblockRevision(string organization, string revisionId, Rejection rejection) {
            // The request body must be present, because rejection.Reason is read without a null
            // check. A missing body throws inside the delegate.
            return WrapCall(organization, delegate(AuthenticationHandle authenticationHandle) {
                return TextblockRevision.RejectTextblockRevision(authenticationHandle, revisionId, rejection.Reason);
            });
        }

        // HTTP POST
        // To lock a textblock with a specified textblock ID
        [OperationContract]
        [WebInvoke(Method="POST",
                   ResponseFormat=WebMessageFormat.Xml,
                   BodyStyle=WebMessageBodyStyle.Bare,
                   UriTemplate="/v1/{organization}/textblockrevision/id/textblock/{textblockId}/lock")]
        public TextblockRevision LockTextblock(string organization, string textblockId) {
            // Lock and unlock share one URI. POST locks and DELETE unlocks, so changing either
            // method or template affects the other.
            return WrapCall(organization, delegate(AuthenticationHandle authenticationHandle) {
                return Textblock.LockTextblock(authenticationHandle, textblockId);
            });
        }

        // HTTP DELETE
        // To unlock a textblock with a specified textblock ID
        [OperationContract]
        [WebInvoke(Method="DELETE",
                   ResponseFormat=WebMessageFormat.Xml,
                   BodyStyle=WebMessageBodyStyle.Bare,
                   UriTemplate="/v1/{organization}/textblockrevision/id/textblock/{textblockId}/lock")]
        public TextblockRevision UnlockTextblock(string organization, string textblockId) {
            return WrapCall(organization, delegate(AuthenticationHandle authenticationHandle) {
                return Textblock.UnlockTextblock(authenticationHandle, textblockId);
            });
        }

        // HTTP GET
        // To get the current revision of the textblock.
        // If user needs to lock the document for edit or
        // check the locking of the textblock
        // textblockId - Id of the textblock
        // status - wip, accepted, or published status to get the tip
        // userIndependent - Is the tip returned user-independent
        //    true = A Tip that has no related workspace for the current user
        //    default is a tip for a edit document.
        [OperationContract]
        [WebInvoke(Method="GET",
                   ResponseFormat=WebMessageFormat.Xml,
                   BodyStyle=WebMessageBodyStyle.Bare,
                   UriTemplate="/v1/{organization}/textblockrevision/id/textblock/{textblockId}?status={status}&userindependent={userindependent}")]
        public TextblockRevision ViewTextblock(string organization, string textblockId, string status, bool userIndependent) {
            // The status and userIndependent query values go through unchanged. If userindependent
            // is missing from the query it binds as false, which returns the tip for an edit
            // document.
            return WrapCall(organization, delegate(AuthenticationHandle authenticationHandle) {
                return Textblock.ViewTextblock(authenticationHandle, textblockId, status, userIndependent);
            });
        }

        // HTTP PUT
        // To save a textblock content with a specified textblock ID
        [OperationContract]
        [WebInvoke(Method="PUT",
                   ResponseFormat=WebMessageFormat.Xml,
                   BodyStyle=WebMessageBodyStyle.Bare,
                   UriTemplate="/v1/{organization}/textblockrevisioncontent/id/textblockrevision/{revisionId}")]
        public TextblockContent SaveTextblockRevisionContent(string organization,string revisionId, TextblockContent textblockContent)  {
            // This is the only operation that hands the request body to WrapCall as well as to the
            // delegate. The other body-taking operations pass only the organization.
            return WrapCall(organization, textblockContent, delegate(AuthenticationHandle authenticationHandle) {
                return TextblockContent.SaveTextblockRevision(authenticationHandle, revisionId, textblockContent);
            });
        }

        // HTTP DELETE
        // To delete a textblock with a specified textblock ID
        [OperationContract]
        [WebInvoke(Method="DELETE",
                   ResponseFormat=WebMessageFormat.Xml,
                   BodyStyle=WebMessageBodyStyle.Bare,
                   UriTemplate="/v1/{organization}/textblock/id/textblock/{textblockId}")]
        public Textblock DeleteTextblock(string organization, string textblockId) {
            // Deleting a textblock uses the same URI that CopyTextblock answers with POST. Only
            // the HTTP method tells the two apart.
            return WrapCall(organization, delegate(AuthenticationHandle authenticationHandle) {
                return Textblock.DeleteTextblock(authenticationHandle, textblockId);
            });
        }

        // HTTP DELETE
        // To mark a revision object with a specified revision ID to be "deleted"
        [OperationContract]
        [WebInvoke(Method="DELETE",
                   ResponseFormat=WebMessageFormat.Xml,
                   BodyStyle=WebMessageBodyStyle.Bare,
                   UriTemplate="/v1/{organization}/textblockrevision/id/textblockrevision/{revisionId}")]
        public TextblockRevision DeleteTextblockRevision(string organization, string revisionId) {
            return WrapCall(organization, delegate(AuthenticationHandle authenticationHandle) {
                return TextblockRevision.DeleteTextblockRevision(authenticationHandle, revisionId);
            });
        }

        // HTTP DELETE
        // To delete a textblock folder with a specified textblock folder ID
        [OperationContract]
        [WebInvoke(Method="DELETE",
                   ResponseFormat=WebMessageFormat.Xml,
                   BodyStyle=WebMessageBodyStyle.Bare,
                   UriTemplate="/v1/{organization}/textblockfolder/id/textblockfolder/{folderId}")]
        public TextblockFolder DeleteTextblockFolder(string organization, string folderId) {
            return WrapCall(organization, delegate(AuthenticationHandle authenticationHandle) {
                return TextblockFolder.DeleteTextblockFolder(authenticationHandle, folderId);
            });
        }

        // HTTP POST
        // To create new textblock object in a textblock object in a specified project
        [OperationContract]
        [WebInvoke(Method="POST",
                   ResponseFormat=WebMessageFormat.Xml,
                   BodyStyle=WebMessageBodyStyle.Bare,
                   UriTemplate="/v1/{organization}/textblock/id/project/{projectId}")]
        public ResultWithWarning CreateTextblockInProject(string organization, string projectId, Textblock textblock) {
            // Creating in a project and creating in a folder both call CreateNewTextblock. They
            // differ only in the parent class id, PROJECT here and TEXTBLOCKFOLDER below.
            return WrapCall(organization, delegate(AuthenticationHandle authenticationHandle) {
                return Textblock.CreateNewTextblock(authenticationHandle, ClassIds.PROJECT, projectId, textblock);
            });
        }
        /// <summary>
        /// HTTP POST. This copies the textblock with the given id and returns the copy's data.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method="POST",
                   ResponseFormat=WebMessageFormat.Xml,
                   BodyStyle=WebMessageBodyStyle.Bare,
                   UriTemplate="/v1/{organization}/textblock/id/textblock/{id}")]
        public Textblock CopyTextblock(string organization, string id) {
            // The copy is made first, and its result is then read back as textblock data. The
            // response therefore describes the object MakeCopyHere produced, not the source id.
            return WrapCall(organization, delegate(AuthenticationHandle authenticationHandle) {
                return Textblock.TextblockData(authenticationHandle, GenericActions.MakeCopyHere(authenticationHandle, ClassIds.TEXTBLOCK, id));
            });

        }

        // HTTP POST
        // To create new textblock object in a textblock object in a specified textblock folder
        [OperationContract]
        [WebInvoke(Method="POST",
                   ResponseFormat=WebMessageFormat.Xml,
                   BodyStyle=WebMessageBodyStyle.Bare,
                   UriTemplate="/v1/{organization}/textblock/id/textblockfolder/{folderId}")]
        public ResultWithWarning CreateTextblockToFolder(string organization, string folderId, Textblock textblock) {
            return WrapCall(organization, delegate(AuthenticationHandle authenticationHandle) {
                return Textblock.CreateNewTextblock(authenticationHandle, ClassIds.TEXTBLOCKFOLDER, folderId, textblock);
            });
        }

        // HTTP POST
        // To create new textblock folder object in a textblock object in a specified project
        [OperationContract]
        [WebInvoke(Method="POST",
                   ResponseFormat=WebMessageFormat.Xml,
                   BodyStyle=WebMessageBodyStyle.Bare,
                   UriTemplate="/v1/{organization}/textblockfolder/id/project/{projectId}")]
        public TextblockFolder CreateTextblockFolderInProject(string organization, string projectId, TextblockFolder newFolder) {
            // Only the Name of the posted folder is used, and its other fields are ignored. The
            // body must not be null, because Name is read directly.
            return WrapCall(organization, delegate(AuthenticationHandle authenticationHandle) {
                return TextblockFolder.NewTextblockFolderInProject(authenticationHandle, projectId, newFolder.Name);
            });
        }

        // HTTP POST
        // To create new textblock object in a textblock folder object in a specified textblock folder
        [OperationContract]
        [WebInvoke(Method="POST",
                   ResponseFormat=WebMessageFormat.Xml,
                   BodyStyle=WebMessageBodyStyle.Bare,
                   UriTemplate="/v1/{organization}/textblockfolder/id/textblockfolder/{folderId}")]
        public TextblockFolder CreateTextblockFolderInFolder(string organization, string folderId, TextblockFolder newFolder) {
            // As with the project variant, only newFolder.Name is read from the body. The parent
            // is the folder id from the route.
            return WrapCall(organization, delegate(AuthenticationHandle authenticationHandle) {
                return TextblockFolder.NewTextblockFolderInFolder(authenticationHandle, folderId, newFolder.Name);
            });
        }

        // HTTP PUT
        // To change the description of the current textblock revision
        [OperationContract]
        [WebInvoke(Method="PUT",
                   ResponseFormat=WebMessageFormat.Xml,
                   BodyStyle=WebMessageBodyStyle.Bare,
                   UriTemplate="/v1/{organization}/textblockrevision/id/textblockrevision/{revId}/description")]
        public TextblockRevision SetTextblockRevisionDescription(string organization, string revId, TextblockRevision textblockRev) {
            // Only the Description of the posted revision is used. The revision to change is
            // always the one named by revId in the route.
            return WrapCall(organization, delegate(AuthenticationHandle authenticationHandle) {
                return TextblockRevision.ChangeTextblockDescription(authenticationHandle, revId, textblockRev.Description);
            });
        }

        // HTTP PUT
        // To change the name of the textblock
        [OperationContract]
        [WebInvoke(Method="PUT",
                   ResponseFormat=WebMessageFormat.Xml,
                   BodyStyle=WebMessageBodyStyle.Bare,
                   UriTemplate="/v1/{organization}/textblock/id/textblock/{textblockId}/name")]
        public ResultWithWarning SetTextblockName(string organization, string textblockId, Textblock textblock) {
            // Only textblock.Name is read from the body, and the id in the route decides which
            // textblock is renamed. The result can carry a warning rather than failing.
            return WrapCall(organization, delegate(AuthenticationHandle authenticationHandle) {
                return Textblock.ChangeTextblockName(authenticationHandle, textblockId, textblock.Name);
            });
        }

        // HTTP GET
        // To get the textblock configuration of the textblock folder and its ancestors
        //     textblockFolderId - Id of the textblock folder whose configuration is being queried
        //     TextblockFolderConfig - Object containing the configuration of the textblock folder and its ancestors
        [OperationContract]
        [WebInvoke(Method="GET",
                   ResponseFormat=WebMessageFormat.Xml,
                   BodyStyle=WebMessageBodyStyle.Bare,
                   UriTemplate="/v1/{organization}/textblockfolderconfig/id/textblockfolder/{textblockFolderId}")]
        public TextblockFolderConfig GetTextblockFolderConfig(string organization, string textblockFolderId) {
            // The v1 and v2 folder configuration routes bind to different types,
            // TextblockFolderConfig and TextblockFolderConfig2. They must stay on separate version
            // prefixes.
            return WrapCall(organization, delegate(AuthenticationHandle authenticationHandle) {
                return TextblockFolderConfig.GetTextblockFolderConfig(authenticationHandle, textblockFolderId);
            });
        }

        // HTTP PUT
        // To set the textblock configuration of the given textblock folder
        //     textblockFolderId - Id of the textblock folder whose configuration is being set
        //     config - Object containing the new configuration of the textblock folder
        [OperationContract]
        [WebInvoke(Method="PUT",
                   ResponseFormat=WebMessageFormat.Xml,
                   BodyStyle=WebMessageBodyStyle.Bare,
                   UriTemplate="/v1/{organization}/textblockfolderconfig/id/textblockfolder/{textblockfolderId}")]
        public TextblockFolderConfig SetTextblockFolderConfig(string organization, string textblockFolderId, TextblockFolderConfig config) {
            // The template variable is spelled {textblockfolderId} while the parameter is
            // textblockFolderId. WCF matches template variables to parameters without regard to
            // case, so they still bind.
            return WrapCall(organization, delegate(AuthenticationHandle authenticationHandle) {
                return TextblockFolderConfig.SetTextblockFolderConfig(authenticationHandle, textblockFolderId, config);
            });
        }

        // HTTP GET
        // To get the textblock configuration of the textblock folder and its ancestors
        //     textblockFolderId - Id of the textblock folder whose configuration is being queried
        //     TextblockFolderConfig2 - Object containing the configuration of the textblock folder and its ancestors
        [OperationContract]
        [WebInvoke(Method="GET",
                   ResponseFormat=WebMessageFormat.Xml,
                   BodyStyle=WebMessageBodyStyle.Bare,
                   UriTemplate="/v2/{organization}/textblockfolderconfig/id/textblockfolder/{textblockFolderId}")]
        public TextblockFolderConfig2 GetTextblockFolderConfig2(string organization, string textblockFolderId) {
            return WrapCall(organization, delegate(AuthenticationHandle authenticationHandle) {
                return TextblockFolderConfig2.GetTextblockFolderConfig(authenticationHandle, textblockFolderId);
            });
        }

        // HTTP PUT
        // To set the textblock configuration of the given textblock folder
        //     textblockFolderId - Id of the textblock folder whose configuration is being set
        //     config - Object containing the new configuration of the textblock folder
        [OperationContract]
        [WebInvoke(Method="PUT",
                   ResponseFormat=WebMessageFormat.Xml,
                   BodyStyle=WebMessageBodyStyle.Bare,
                   UriTemplate="/v2/{organization}/textblockfolderconfig/id/textblockfolder/{textblockfolderId}")]
        public TextblockFolderConfig2 SetTextblockFolderConfig2(string organization, string textblockFolderId, TextblockFolderConfig2 config) {
            // Same binding rule as the v1 setter. The variable case differs from the parameter
            // name, and it still binds.
            return WrapCall(organization, delegate(AuthenticationHandle authenticationHandle) {
                return TextblockFolderConfig2.SetTextblockFolderConfig(authenticationHandle, textblockFolderId, config);
            });
        }

        // HTTP PUT
        // To set the textblock reference folder name
        //   textblockFolderId - Id of the textblock folder whose name is to be set
        //   textblockFolder - Object containing the new name of the textblock folder
        [OperationContract]
        [WebInvoke(Method="PUT",
                   ResponseFormat=WebMessageFormat.Xml,
                   BodyStyle=WebMessageBodyStyle.Bare,
                   UriTemplate="/v1/{organization}/textblockfolder/id/textblockfolder/{textblockFolderId}/name")]
        public ResultWithWarning SetTextblockFolderName(string organization, string textblockFolderId, TextblockFolder textblockFolder) {
            // Only textblockFolder.Name is taken from the body, so a missing body throws when Name
            // is read.
            return WrapCall(organization, delegate(AuthenticationHandle authenticationHandle) {
                return TextblockFolder.ChangeTextblockFolderName(authenticationHandle, textblockFolderId, textblockFolder.Name);
            });
        }

        // HTTP GET
        // To get details for a textblock folder
        //   textblockFolderId - Id of the textblock folder whose details are to be retrieved
        //   TextblockFolder - Object containing properties of textblock folder
        [OperationContract]
        [WebGet(ResponseFormat=WebMessageFormat.Xml,
                BodyStyle=WebMessageBodyStyle.Bare,
                UriTemplate="/v1/{organization}/textblockfolder/id/textblockfolder/{textblockFolderId}")]
        public TextblockFolder GetTextblockFolderInfo(string organization, string textblockFolderId) {
            return WrapCall(organization, delegate(AuthenticationHandle authenticationHandle) {
                return TextblockFolder.TextblockFolderId(authenticationHandle, textblockFolderId);
            });
        }

        // HTTP PUT
        // To paste a textblock folder with a specified textblock Folder ID
        [OperationContract]
        [WebInvoke(Method="PUT",
                   ResponseFormat=WebMessageFormat.Xml,
                   BodyStyle=WebMessageBodyStyle.Bare,
                   UriTemplate="/v1/{organization}/textblockfolder/id/textblockfolder/{textblockFolderId}/clipboard")]
        public ResultWithWarning PasteIntoTextblockFolder(string organization, string textblockFolderId) {
            // No body is sent. The content to paste is whatever PasteInTextblockFolder finds for
            // the current session, placed into the folder from the route.
            return WrapCall(organization, delegate(AuthenticationHandle authenticationHandle) {
                return TextblockFolder.PasteInTextblockFolder(authenticationHandle, textblockFolderId);
            });
        }

        // HTTP PUT
        // To get the warning message for a pasting textblock folder with a specified textblock Folder ID
        [OperationContract]
        [WebInvoke(Method="PUT",
                   ResponseFormat=WebMessageFormat.Xml,
                   BodyStyle=WebMessageBodyStyle.Bare,
                   UriTemplate="/v1/{organization}/warning/id/textblockfolder/{textblockFolderId}/clipboard")]
        public Warning GetPasteWarning(string organization, string textblockFolderId) {
            // The warning is fetched on its own path with the same folder id as the paste route. A
            // client can therefore ask for it before pasting.
            return WrapCall(organization, delegate(AuthenticationHandle authenticationHandle) {
                return TextblockFolder.GetPasteWarning(authenticationHandle, textblockFolderId);
            });
        }

        // HTTP POST
        // To mark a Tip accepted at the TIP associated with a specified textblock ID
        [OperationContract]
        [WebInvoke(Method="POST",
                   ResponseFormat=WebMessageFormat.Xml,
                   BodyStyle=WebMessageBodyStyle.Bare,
                   UriTemplate="/v1/{organization}/textblock/id/textblock/{textblockId}/acceptedrevisionproperty/tip")]
        public Textblock ChangeTextblockRevisionStatusAcceptedTip(string organization, string textblockId) {
            // The tip variants take no revision in the body. ChangeTextblockRevisionStatusTip
            // picks the revision from the textblock id alone.
            return WrapCall(organization, delegate(AuthenticationHandle authenticationHandle) {
                    return Textblock.ChangeTextblockRevisionStatusTip(authenticationHandle, textblockId, "accepted");
                });
        }

        // HTTP POST
        // To set a Tip published associated with a specified textblock ID
        [OperationContract]
        [WebInvoke(Method="POST",
                   ResponseFormat=WebMessageFormat.Xml,
                   BodyStyle=WebMessageBodyStyle.Bare,
                   UriTemplate="/v1/{organization}/textblock/id/textblock/{textblockId}/publishedrevisionproperty/tip")]
        public Textblock ChangeTextblockRevisionStatusPublishedTip(string organization, string textblockId) {
            return WrapCall(organization, delegate(AuthenticationHandle authenticationHandle) {
                    return Textblock.ChangeTextblockRevisionStatusTip(authenticationHandle, textblockId, "published");
                });
        }

        // HTTP POST
        // To reject a textblock with a specified textblock ID
        [OperationContract]
        [WebInvoke(Method="POST",
                   ResponseFormat=WebMessageFormat.Xml,
                   BodyStyle=WebMessageBodyStyle.Bare,
                   UriTemplate="/v1/{organization}/textblock/id/textblock/{textblockId}/rejection")]
        public Textblock RejectTextblock(string organization, string textblockId, Rejection rejection) {
            // As with revision rejection, the body must be present because rejection.Reason is
            // read directly.
            return WrapCall(organization, delegate(AuthenticationHandle authenticationHandle) {
                return Textblock.RejectTextblock(authenticationHandle, textblockId, rejection.Reason);
            });
        }

        // HTTP GET
        // To get the list of projects in a defined org
        //   organization defines the company name
        //   groupName defines the group to which the projects belong
        //   includeDeleted defines whether deleted objects should be included
        [OperationContract]
        [WebGet(ResponseFormat=WebMessageFormat.Xml,
                BodyStyle=WebMessageBodyStyle.Bare,
                UriTemplate="/v1/{organization}/projects?group={groupName}&includedeleted={includeDeleted}")]
        public ProjectCollection GetAllProjects(string organization, string groupName, bool includeDeleted) {
            // A missing group query value binds as null, and only null is turned into "*all". An
            // empty string, such as from "?group=", is passed on unchanged as an empty group.
            return WrapCall(organization, delegate(AuthenticationHandle authenticationHandle) {
                // If includedeleted is missing from the query, it binds as false.
                string group = groupName==null ? "*all" : groupName;
                return ProjectCollection.ProjectCollectionId(authenticationHandle, group, includeDeleted);
            });
        }

        // HTTP GET
        // To get the list of projects in a defined org and groupname
        //     organization defines the company name
        //     groupName defines the group to which the projects belong
        //     includeDeleted defines whether deleted objects should be included
        [OperationContract]
        [WebGet(ResponseFormat=WebMessageFormat.Xml,
                BodyStyle=WebMessageBodyStyle.Bare,
                UriTemplate="/v1/{organization}/projects/path/group/{groupname}?includedeleted={includeDeleted}")]
        public ProjectCollection GetProjects(string organization, string groupName, bool includeDeleted) {
             // The parameter groupName binds to {groupname} because template matching ignores
             // case. No "*all" default is applied on this route.
             return WrapCall(organization, delegate(AuthenticationHandle authenticationHandle) {
                return ProjectCollection.ProjectCollectionId(authenticationHandle, groupName, includeDeleted);
            });
        }

        // HTTP GET
        // To get the list of projects in a defined org
        //   organization defines the company name
        //   includeDeleted defines whether deleted objects should be included
        [OperationContract]
        [WebGet(ResponseFormat=WebMessageFormat.Xml,
                BodyStyle=WebMessageBodyStyle.Bare,
                UriTemplate="/v1/{organization}/projects/path/group?includedeleted={includeDeleted}")]
        public ProjectCollection GetEmptyGroupProjects(string organization, bool includeDeleted) {
            // The path without a group segment maps to the empty-string group. Going through
            // GetProjects means the call still runs inside WrapCall.
            return GetProjects(organization, String.Empty, includeDeleted);
        }

        // HTTP GET
        // To get the project info with a specified project id
        [OperationContract]
        [WebGet(ResponseFormat=WebMessageFormat.Xml,
                BodyStyle=WebMessageBodyStyle.Bare,
                UriTemplate="/v1/{organization}/projectinfo/id/project/{projectId}")]
        public ProjectInfo GetProjectInfo(string organization, string projectId) {
            // The v1 and v2 project info routes return different types from separate Project
            // methods. Clients pick the shape by the version prefix.
            return WrapCall(organization, delegate(AuthenticationHandle authenticationHandle) {
                return Project.GetProjectInfo(authenticationHandle, projectId);
            });
        }

        // HTTP GET
        // To get the project2 info with a specified project id
        [OperationContract]
        [WebGet(ResponseFormat=WebMessageFormat.Xml,
                BodyStyle=WebMessageBodyStyle.Bare,
                UriTemplate="/v2/{organization}/projectinfo/id/project/{projectId}")]
        public ProjectInfo2 GetProjectInfo2(string organization, string projectId) {
            return WrapCall(organization, delegate(AuthenticationHandle authenticationHandle) {
                return Project.GetProjectInfo2(authenticationHandle, projectId);
            });
        }
    }
}
