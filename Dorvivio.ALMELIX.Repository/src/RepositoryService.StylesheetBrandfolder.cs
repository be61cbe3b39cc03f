/*
 * Exposes a WCF REST surface over stylesheets, stylesheet revisions and their content, pagestyle
 * locks and review states, brandfolders, textblocks and textblock folders, each operation routed
 * by a UriTemplate whose first segment is the organization. Every method follows one pattern: it
 * hands the organization and an anonymous delegate to WrapCall, and the delegate receives an
 * AuthenticationHandle and forwards it, with the route values, to a static method on the matching
 * domain type. Responses are bare XML, so the returned object is the root element; on POST and PUT
 * routes the one parameter not named in the template is read from the request body. Several
 * operations share a template and differ only by HTTP verb, and several pairs differ only by a
 * constant passed through, such as a class id, a status string or a flag.
 */
namespace Dorvivio.ALMELIX.Repository {
    using System.ServiceModel;
    using System.ServiceModel.Web;


    public partial class RepositoryService {
        /// <summary>
        /// Lists stylesheets located by name rather than id. The {project} and {brandfolder}
        /// segments are single path segments with no catch-all, so the brandfolder must be nameable
        /// in one segment. For example,
        /// /v1/org/stylesheets/path/Main/Corporate?includedeleted=false gives project "Main",
        /// brandfolder "Corporate" and includeDeleted false. WCF converts the includedeleted query
        /// value to bool before the call, and StylesheetCollectionPath receives it unchanged.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute()]
        [System.ServiceModel.Web.WebGetAttribute(ResponseFormat=System.ServiceModel.Web.WebMessageFormat.Xml, BodyStyle=System.ServiceModel.Web.WebMessageBodyStyle.Bare, UriTemplate="/v1/{organization}/stylesheets/path/{project}/{brandfolder}?includedeleted={includeDel" +
            "eted}")]
        public StylesheetCollection GetStylesheetsFromParent(string organization, string project, string brandfolder, bool includeDeleted) {
            
            // The delegate runs inside WrapCall, which supplies the AuthenticationHandle. The
            // organization string itself is not passed to the domain call.
            return WrapCall(organization, delegate(AuthenticationHandle authenticationHandle) {
            return StylesheetCollection.StylesheetCollectionPath(authenticationHandle, project, brandfolder, includeDeleted); 
            });
        }
        
        /// <summary>
        /// This template is also used by DeleteStylesheet, and in its {id} form by CopyStyleSheet.
        /// WCF chooses among them only by verb (GET, DELETE, POST), so editing one template
        /// separates that route from the others.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute()]
        [System.ServiceModel.Web.WebGetAttribute(ResponseFormat=System.ServiceModel.Web.WebMessageFormat.Xml, BodyStyle=System.ServiceModel.Web.WebMessageBodyStyle.Bare, UriTemplate="/v1/{organization}/stylesheet/id/stylesheet/{stylesheetId}")]
        public Stylesheet GetStylesheetInfo(string organization, string stylesheetId) {
            return WrapCall(organization, delegate(AuthenticationHandle authenticationHandle) {
            return Stylesheet.StylesheetData(authenticationHandle, stylesheetId);
            });
        }
        
        /// <summary>
        /// A POST with a Stylesheet body creates a new stylesheet under the folder named in the
        /// path. The folder id is paired with ClassIds.c_UniFolder, the same class id the textblock
        /// routes give a project id. The caller receives a ResultWithWarning, not the created
        /// Stylesheet.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute()]
        [System.ServiceModel.Web.WebInvokeAttribute(Method="POST", ResponseFormat=System.ServiceModel.Web.WebMessageFormat.Xml, BodyStyle=System.ServiceModel.Web.WebMessageBodyStyle.Bare, UriTemplate="/v1/{organization}/stylesheet/id/brandfolder/{folderId}")]
        public ResultWithWarning CreateStylesheetToFolder(string organization, string folderId, Stylesheet doc) {
            return WrapCall(organization, delegate(AuthenticationHandle authenticationHandle) {
            return Stylesheet.CreateNewStylesheet(authenticationHandle, ClassIds.c_UniFolder, folderId, doc);
            });
        }
        
        /// <summary>
        /// A POST on a stylesheet's own URI makes a copy of it. The response describes whatever
        /// StylesheetData loads for the value MakeCopyHere returns, not the stylesheet named by the
        /// incoming id.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute()]
        [System.ServiceModel.Web.WebInvokeAttribute(Method="POST", ResponseFormat=System.ServiceModel.Web.WebMessageFormat.Xml, BodyStyle=System.ServiceModel.Web.WebMessageBodyStyle.Bare, UriTemplate="/v1/{organization}/stylesheet/id/stylesheet/{id}")]
        public Stylesheet CopyStyleSheet(string organization, string id) {
            return WrapCall(organization, delegate(AuthenticationHandle authenticationHandle) {
            // The copy must be made before the read because its result is the id that gets loaded,
            // and both calls share the one handle from this WrapCall. The source is addressed with
            // ClassIds.c_UniVersionedObject, the class id the revision-list routes also use.
            return Stylesheet.StylesheetData(authenticationHandle, GenericActions.MakeCopyHere(authenticationHandle, ClassIds.c_UniVersionedObject, id));
            });
        }
        
        /// <summary>
        /// Reads the content of one revision by revision id. SaveStylesheetRevisionContent writes
        /// to the same template with PUT.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute()]
        [System.ServiceModel.Web.WebGetAttribute(ResponseFormat=System.ServiceModel.Web.WebMessageFormat.Xml, BodyStyle=System.ServiceModel.Web.WebMessageBodyStyle.Bare, UriTemplate="/v1/{organization}/stylesheetrevisioncontent/id/stylesheetrevision/{revisionId}")]
        public StylesheetContent GetStylesheetRevisionContent(string organization, string revisionId) {
            return WrapCall(organization, delegate(AuthenticationHandle authenticationHandle) {
            return StylesheetContent.StylesheetContentId(authenticationHandle, revisionId);
            });
        }
        
        /// <summary>
        /// A PUT whose bare body is deserialized into stylesheetContent. The value
        /// SaveStylesheetRevision returns becomes the response.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute()]
        [System.ServiceModel.Web.WebInvokeAttribute(Method="PUT", ResponseFormat=System.ServiceModel.Web.WebMessageFormat.Xml, BodyStyle=System.ServiceModel.Web.WebMessageBodyStyle.Bare, UriTemplate="/v1/{organization}/stylesheetrevisioncontent/id/stylesheetrevision/{revisionId}")]
        public StylesheetContent SaveStylesheetRevisionContent(string organization, string revisionId, StylesheetContent stylesheetContent) {
            
            // This WrapCall overload also receives the body object itself, unlike the other routes
            // here, which pass only the organization and the delegate. The same object is then
            // handed to SaveStylesheetRevision inside the delegate.
            return WrapCall(organization, stylesheetContent, delegate(AuthenticationHandle authenticationHandle) {
            return StylesheetContent.SaveStylesheetRevision(authenticationHandle, revisionId, stylesheetContent); 
            });
        }
        
        /// <summary>
        /// A DELETE on the stylesheet URI, keyed by stylesheet id. It returns the Stylesheet that
        /// Stylesheet.DeleteStylesheet yields.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute()]
        [System.ServiceModel.Web.WebInvokeAttribute(Method="DELETE", ResponseFormat=System.ServiceModel.Web.WebMessageFormat.Xml, BodyStyle=System.ServiceModel.Web.WebMessageBodyStyle.Bare, UriTemplate="/v1/{organization}/stylesheet/id/stylesheet/{stylesheetId}")]
        public Stylesheet DeleteStylesheet(string organization, string stylesheetId) {
            return WrapCall(organization, delegate(AuthenticationHandle authenticationHandle) {
            return Stylesheet.DeleteStylesheet(authenticationHandle, stylesheetId);
            });
        }
        
        /// <summary>
        /// Removes one revision, keyed by revision id on the stylesheetrevision segment.
        /// DeleteStylesheet instead takes a stylesheet id on the stylesheet segment.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute()]
        [System.ServiceModel.Web.WebInvokeAttribute(Method="DELETE", ResponseFormat=System.ServiceModel.Web.WebMessageFormat.Xml, BodyStyle=System.ServiceModel.Web.WebMessageBodyStyle.Bare, UriTemplate="/v1/{organization}/stylesheetrevision/id/stylesheetrevision/{revisionId}")]
        public StylesheetRevision DeleteStylesheetRevision(string organization, string revisionId) {
            return WrapCall(organization, delegate(AuthenticationHandle authenticationHandle) {
            return StylesheetRevision.DeleteStylesheetRevision(authenticationHandle, revisionId);
            });
        }
        
        /// <summary>
        /// Declared through WebInvoke with Method "GET", so it is routed like a WebGet. The status
        /// query value is passed as raw text, while userindependent is converted to bool. For
        /// example, ?status=published&amp;userindependent=true gives status "published" and
        /// userIndependent true.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute()]
        [System.ServiceModel.Web.WebInvokeAttribute(Method="GET", ResponseFormat=System.ServiceModel.Web.WebMessageFormat.Xml, BodyStyle=System.ServiceModel.Web.WebMessageBodyStyle.Bare, UriTemplate="/v1/{organization}/stylesheetrevision/id/stylesheet/{stylesheetId}?status={status}&userinde" +
            "pendent={userIndependent}")]
        public StylesheetRevision ViewStylesheet(string organization, string stylesheetId, string status, bool userIndependent) {
            return WrapCall(organization, delegate(AuthenticationHandle authenticationHandle) {
            return Stylesheet.ViewStylesheet(authenticationHandle, stylesheetId, status, userIndependent);
            });
        }
        
        /// <summary>
        /// Loads one revision directly by its own id. ViewStylesheet instead starts from a
        /// stylesheet id and passes a status to select the revision.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute()]
        [System.ServiceModel.Web.WebInvokeAttribute(Method="GET", ResponseFormat=System.ServiceModel.Web.WebMessageFormat.Xml, BodyStyle=System.ServiceModel.Web.WebMessageBodyStyle.Bare, UriTemplate="/v1/{organization}/stylesheetrevision/id/stylesheetrevision/{id}")]
        public StylesheetRevision GetStyleSheetRevision(string organization, string id) {
            return WrapCall(organization, delegate(AuthenticationHandle authenticationHandle) {
                return StylesheetRevision.StylesheetRevisionDetailsId(authenticationHandle, id);
            });
        }
        
        /// <summary>
        /// Only docRev.Description is read from the body; any other fields the client sends are not
        /// passed on.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute()]
        [System.ServiceModel.Web.WebInvokeAttribute(Method="PUT", ResponseFormat=System.ServiceModel.Web.WebMessageFormat.Xml, BodyStyle=System.ServiceModel.Web.WebMessageBodyStyle.Bare, UriTemplate="/v1/{organization}/stylesheetrevision/id/stylesheetrevision/{revId}/description")]
        public StylesheetRevision SetStylesheetRevisionDescription(string organization, string revId, StylesheetRevision docRev) {
            
            // The check runs before WrapCall, so a missing body fails with an ArgumentException
            // naming docRev and no AuthenticationHandle is ever requested. Without it,
            // docRev.Description inside the delegate would throw a NullReferenceException instead.
            if ((docRev == null)) {
                throw new System.ArgumentException("No valid stylesheet revision", "docRev");
            }
            
            // docRev is captured by the delegate, and its Description is read only when WrapCall
            // invokes it.
            return WrapCall(organization, delegate(AuthenticationHandle authenticationHandle) {
            return StylesheetRevision.ChangeStylesheetDescription(authenticationHandle, revId, docRev.Description); 
            });
        }
        
        /// <summary>
        /// Renames a stylesheet through ChangeStylesheetName using only doc.Name from the body. The
        /// caller receives a ResultWithWarning rather than a Stylesheet.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute()]
        [System.ServiceModel.Web.WebInvokeAttribute(Method="PUT", ResponseFormat=System.ServiceModel.Web.WebMessageFormat.Xml, BodyStyle=System.ServiceModel.Web.WebMessageBodyStyle.Bare, UriTemplate="/v1/{organization}/stylesheet/id/stylesheet/{docId}/name")]
        public ResultWithWarning SetStylesheetName(string organization, string docId, Stylesheet doc) {
            
            // This is the same early body check as the revision description route, made before
            // WrapCall is entered.
            if ((doc == null)) {
                throw new System.ArgumentException("No valid Stylesheet body", "doc");
            }
            
            // doc.Name is read inside the delegate, after the check above has ruled out a null
            // doc.
            return WrapCall(organization, delegate(AuthenticationHandle authenticationHandle) {
            return Stylesheet.ChangeStylesheetName(authenticationHandle, docId, doc.Name); 
            });
        }
        
        /// <summary>
        /// A POST on …/lock calls Stylesheet.Lock, and a DELETE on the same URI calls
        /// Stylesheet.Unlock. Both are keyed by stylesheet id and return a StylesheetRevision.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute()]
        [System.ServiceModel.Web.WebInvokeAttribute(Method="POST", ResponseFormat=System.ServiceModel.Web.WebMessageFormat.Xml, BodyStyle=System.ServiceModel.Web.WebMessageBodyStyle.Bare, UriTemplate="/v1/{organization}/stylesheetrevision/id/stylesheet/{stylesheetId}/lock")]
        public StylesheetRevision LockStylesheet(string organization, string stylesheetId) {
            return WrapCall(organization, delegate(AuthenticationHandle authenticationHandle) {
            return Stylesheet.Lock(authenticationHandle, stylesheetId);
            });
        }
        
        [System.ServiceModel.OperationContractAttribute()]
        [System.ServiceModel.Web.WebInvokeAttribute(Method="DELETE", ResponseFormat=System.ServiceModel.Web.WebMessageFormat.Xml, BodyStyle=System.ServiceModel.Web.WebMessageBodyStyle.Bare, UriTemplate="/v1/{organization}/stylesheetrevision/id/stylesheet/{stylesheetId}/lock")]
        public StylesheetRevision UnlockStylesheet(string organization, string stylesheetId) {
            return WrapCall(organization, delegate(AuthenticationHandle authenticationHandle) {
            return Stylesheet.Unlock(authenticationHandle, stylesheetId);
            });
        }
        
        /// <summary>
        /// The pagestyle counterpart of the stylesheet lock pair uses the same POST and DELETE
        /// split on one URI and returns a PagestyleRevision.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute()]
        [System.ServiceModel.Web.WebInvokeAttribute(Method="POST", ResponseFormat=System.ServiceModel.Web.WebMessageFormat.Xml, BodyStyle=System.ServiceModel.Web.WebMessageBodyStyle.Bare, UriTemplate="/v1/{organization}/pagestylerevision/id/pagestyle/{pagestyleId}/lock")]
        public PagestyleRevision LockPagestyle(string organization, string pagestyleId) {
            return WrapCall(organization, delegate(AuthenticationHandle authenticationHandle) {
            return Pagestyle.Lock(authenticationHandle, pagestyleId);
            });
        }
        
        /// <summary>
        /// Calls Pagestyle.Unlock through the same template LockPagestyle uses, distinguished only
        /// by the DELETE verb.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute()]
        [System.ServiceModel.Web.WebInvokeAttribute(Method="DELETE", ResponseFormat=System.ServiceModel.Web.WebMessageFormat.Xml, BodyStyle=System.ServiceModel.Web.WebMessageBodyStyle.Bare, UriTemplate="/v1/{organization}/pagestylerevision/id/pagestyle/{pagestyleId}/lock")]
        public PagestyleRevision UnlockPagestyle(string organization, string pagestyleId) {
            return WrapCall(organization, delegate(AuthenticationHandle authenticationHandle) {
            return Pagestyle.Unlock(authenticationHandle, pagestyleId);
            });
        }
        
        /// <summary>
        /// The v1 brandfolder lookup. GetBrandfolderInfo2 has the same path shape under /v2 but
        /// returns Brandfolder2 from Brandfolder2.BrandfolderId, so both response types can be
        /// requested side by side.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute()]
        [System.ServiceModel.Web.WebGetAttribute(ResponseFormat=System.ServiceModel.Web.WebMessageFormat.Xml, BodyStyle=System.ServiceModel.Web.WebMessageBodyStyle.Bare, UriTemplate="/v1/{organization}/brandfolder/id/brandfolder/{brandFolderId}")]
        public Brandfolder GetBrandfolderInfo(string organization, string brandfolderId) {
            return WrapCall(organization, delegate(AuthenticationHandle authenticationHandle) {
            return Brandfolder.BrandfolderId(authenticationHandle, brandfolderId);
            });
        }
        
        [System.ServiceModel.OperationContractAttribute()]
        [System.ServiceModel.Web.WebGetAttribute(ResponseFormat=System.ServiceModel.Web.WebMessageFormat.Xml, BodyStyle=System.ServiceModel.Web.WebMessageBodyStyle.Bare, UriTemplate="/v2/{organization}/brandfolder/id/brandfolder/{brandFolderId}")]
        public Brandfolder2 GetBrandfolderInfo2(string organization, string brandfolderId) {
            return WrapCall(organization, delegate(AuthenticationHandle authenticationHandle) {
            return Brandfolder2.BrandfolderId(authenticationHandle, brandfolderId);
            });
        }
        
        /// <summary>
        /// A PUT to the clipboard sub-resource with no body parameter. Only the target brandfolder
        /// id travels in the request; what gets pasted is decided inside PasteInBrandfolder.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute()]
        [System.ServiceModel.Web.WebInvokeAttribute(Method="PUT", ResponseFormat=System.ServiceModel.Web.WebMessageFormat.Xml, BodyStyle=System.ServiceModel.Web.WebMessageBodyStyle.Bare, UriTemplate="/v1/{organization}/brandfolder/id/brandfolder/{brandFolderId}/clipboard")]
        public ResultWithWarning PasteIntoBrandfolder(string organization, string brandfolderId) {
            return WrapCall(organization, delegate(AuthenticationHandle authenticationHandle) {
            return Brandfolder.PasteInBrandfolder(authenticationHandle, brandfolderId);
            });
        }
        
        [System.ServiceModel.OperationContractAttribute()]
        [System.ServiceModel.Web.WebInvokeAttribute(Method="PUT", ResponseFormat=System.ServiceModel.Web.WebMessageFormat.Xml, BodyStyle=System.ServiceModel.Web.WebMessageBodyStyle.Bare, UriTemplate="/v1/{organization}/brandfolder/id/brandfolder/{folderId}/name")]
        public ResultWithWarning SetBrandfolderName(string organization, string folderId, Brandfolder brandfolder) {
            return WrapCall(organization, delegate(AuthenticationHandle authenticationHandle) {
                // Unlike the stylesheet rename routes, this null check runs inside the delegate.
                // It therefore happens after WrapCall has produced the handle, and a failure is
                // raised from within the wrapped call.
                ParameterCheck.NonNull(brandfolder, "brandfolder");
                // Only brandfolder.Name from the body is used, and the folder id comes from the
                // path.
                return Brandfolder.Rename(authenticationHandle, folderId, brandfolder.Name);
            });
        }
        
        [System.ServiceModel.OperationContractAttribute()]
        [System.ServiceModel.Web.WebInvokeAttribute(Method="DELETE", ResponseFormat=System.ServiceModel.Web.WebMessageFormat.Xml, BodyStyle=System.ServiceModel.Web.WebMessageBodyStyle.Bare, UriTemplate="/v1/{organization}/brandfolder/id/brandfolder/{folderId}")]
        public Brandfolder DeleteBrandfolder(string organization, string folderId) {
            
            return WrapCall(organization, delegate(AuthenticationHandle authenticationHandle) {
            // The cast invokes Delete through IObjectFactory<Brandfolder>, which reaches the
            // interface member even when Factory implements it explicitly. If Factory did not
            // implement that interface, the cast would throw InvalidCastException at run time.
            return ((IObjectFactory<Brandfolder>)Brandfolder.Factory).Delete(authenticationHandle, folderId);
            });
        }
        
        /// <summary>
        /// Moves the stylesheet's tip revision to accepted. This route and the published route call
        /// the same ChangeStylesheetRevisionStatusTip and differ only in the literal status string.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute()]
        [System.ServiceModel.Web.WebInvokeAttribute(Method="POST", ResponseFormat=System.ServiceModel.Web.WebMessageFormat.Xml, BodyStyle=System.ServiceModel.Web.WebMessageBodyStyle.Bare, UriTemplate="/v1/{organization}/stylesheet/id/stylesheet/{stylesheetId}/acceptedrevisionprop" +
            "erty/tip")]
        public Stylesheet ChangeStylesheetRevisionStatusAcceptedTip(string organization, string stylesheetId) {
            return WrapCall(organization, delegate(AuthenticationHandle authenticationHandle) {
            return Stylesheet.ChangeStylesheetRevisionStatusTip(authenticationHandle, stylesheetId, "accepted");
            });
        }
        
        /// <summary>
        /// Same call as the accepted route but with "published", on the
        /// publishedrevisionproperty/tip path instead of acceptedrevisionproperty/tip.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute()]
        [System.ServiceModel.Web.WebInvokeAttribute(Method="POST", ResponseFormat=System.ServiceModel.Web.WebMessageFormat.Xml, BodyStyle=System.ServiceModel.Web.WebMessageBodyStyle.Bare, UriTemplate="/v1/{organization}/stylesheet/id/stylesheet/{stylesheetId}/publishedrevision" +
            "property/tip")]
        public Stylesheet ChangeStylesheetRevisionStatusPublishedTip(string organization, string stylesheetId) {
            return WrapCall(organization, delegate(AuthenticationHandle authenticationHandle) {
            return Stylesheet.ChangeStylesheetRevisionStatusTip(authenticationHandle, stylesheetId, "published");
            });
        }
        
        /// <summary>
        /// A PUT on a revision's rejectionproperty with a Rejection body; only rejection.Reason is
        /// forwarded. RejectStylesheet, by contrast, addresses the stylesheet by id and uses POST.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute()]
        [System.ServiceModel.Web.WebInvokeAttribute(Method="PUT", ResponseFormat=System.ServiceModel.Web.WebMessageFormat.Xml, BodyStyle=System.ServiceModel.Web.WebMessageBodyStyle.Bare, UriTemplate="/v1/{organization}/stylesheetrevision/id/stylesheetrevision/{revisionId}/rejectionpro" +
            "perty")]
        public StylesheetRevision RejectStylesheetRevision(string organization, string revisionId, Rejection rejection) {
            // The Rejection body is dereferenced inside the delegate, so its Reason is read only
            // once WrapCall runs the call.
            return WrapCall(organization, delegate(AuthenticationHandle authenticationHandle) {
            return StylesheetRevision.RejectStylesheetRevision(authenticationHandle, revisionId, rejection.Reason);
            });
        }
        
        /// <summary>
        /// A POST on the stylesheet's rejection sub-resource, passing rejection.Reason to
        /// Stylesheet.RejectStylesheet. The caller receives a Stylesheet, not a revision.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute()]
        [System.ServiceModel.Web.WebInvokeAttribute(Method="POST", ResponseFormat=System.ServiceModel.Web.WebMessageFormat.Xml, BodyStyle=System.ServiceModel.Web.WebMessageBodyStyle.Bare, UriTemplate="/v1/{organization}/stylesheet/id/stylesheet/{stylesheetId}/rejection")]
        public Stylesheet RejectStylesheet(string organization, string stylesheetId, Rejection rejection) {
            return WrapCall(organization, delegate(AuthenticationHandle authenticationHandle) {
            return Stylesheet.RejectStylesheet(authenticationHandle, stylesheetId, rejection.Reason);
            });
        }
        
        /// <summary>
        /// Pagestyle mirror of the stylesheet status routes; it passes "accepted" to
        /// ChangePagestyleRevisionStatusTip.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute()]
        [System.ServiceModel.Web.WebInvokeAttribute(Method="POST", ResponseFormat=System.ServiceModel.Web.WebMessageFormat.Xml, BodyStyle=System.ServiceModel.Web.WebMessageBodyStyle.Bare, UriTemplate="/v1/{organization}/pagestyle/id/pagestyle/{pagestyleId}/acceptedrevisionproperty/tip")]
        public Pagestyle ChangePagestyleRevisionStatusAcceptedTip(string organization, string pagestyleId) {
            return WrapCall(organization, delegate(AuthenticationHandle authenticationHandle) {
            return Pagestyle.ChangePagestyleRevisionStatusTip(authenticationHandle, pagestyleId, "accepted");
            });
        }
        
        /// <summary>
        /// Same as the accepted pagestyle route but passes "published".
        /// </summary>
        [System.ServiceModel.OperationContractAttribute()]
        [System.ServiceModel.Web.WebInvokeAttribute(Method="POST", ResponseFormat=System.ServiceModel.Web.WebMessageFormat.Xml, BodyStyle=System.ServiceModel.Web.WebMessageBodyStyle.Bare, UriTemplate="/v1/{organization}/pagestyle/id/pagestyle/{pagestyleId}/publishedrevisionproperty/t" +
            "ip")]
        public Pagestyle ChangePagestyleRevisionStatusPublishedTip(string organization, string pagestyleId) {
            return WrapCall(organization, delegate(AuthenticationHandle authenticationHandle) {
            return Pagestyle.ChangePagestyleRevisionStatusTip(authenticationHandle, pagestyleId, "published");
            });
        }
        
        /// <summary>
        /// Pagestyle mirror of RejectStylesheetRevision: a PUT keyed by revision id, with only the
        /// Reason of the body used.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute()]
        [System.ServiceModel.Web.WebInvokeAttribute(Method="PUT", ResponseFormat=System.ServiceModel.Web.WebMessageFormat.Xml, BodyStyle=System.ServiceModel.Web.WebMessageBodyStyle.Bare, UriTemplate="/v1/{organization}/pagestylerevision/id/pagestylerevision/{revisionId}/rejectionprope" +
            "rty")]
        public PagestyleRevision RejectPagestyleRevision(string organization, string revisionId, Rejection rejection) {
            return WrapCall(organization, delegate(AuthenticationHandle authenticationHandle) {
            return PagestyleRevision.RejectPagestyleRevision(authenticationHandle, revisionId, rejection.Reason);
            });
        }

        /// <summary>
        /// Pagestyle mirror of RejectStylesheet: a POST on the pagestyle's rejection sub-resource,
        /// returning a Pagestyle.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute()]
        [System.ServiceModel.Web.WebInvokeAttribute(Method="POST", ResponseFormat=System.ServiceModel.Web.WebMessageFormat.Xml, BodyStyle=System.ServiceModel.Web.WebMessageBodyStyle.Bare, UriTemplate="/v1/{organization}/pagestyle/id/pagestyle/{pagestyleId}/rejection")]
        public Pagestyle RejectPagestyle(string organization, string pagestyleId, Rejection rejection) {
            return WrapCall(organization, delegate(AuthenticationHandle authenticationHandle) {
            return Pagestyle.RejectPagestyle(authenticationHandle, pagestyleId, rejection.Reason);
            });
        }
        
        /// <summary>
        /// Lists the revisions of one pagestyle. The pagestyle id is paired with
        /// ClassIds.c_UniVersionedObject, the class id CopyStyleSheet also uses for its source.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute()]
        [System.ServiceModel.Web.WebGetAttribute(ResponseFormat=System.ServiceModel.Web.WebMessageFormat.Xml, BodyStyle=System.ServiceModel.Web.WebMessageBodyStyle.Bare, UriTemplate="/v1/{organization}/pagestylerevisions/id/pagestyle/{pagestyleId}?includedeleted={includeD" +
            "eleted}")]
        public PagestyleRevisionCollection GetPagestyleRevisionsFromPagestyle(string organization, string pagestyleId, bool includeDeleted) {
            
            return WrapCall(organization, delegate(AuthenticationHandle authenticationHandle) {
            return PagestyleRevisionCollection.PagestyleRevisionCollectionId(authenticationHandle, ClassIds.c_UniVersionedObject, pagestyleId, includeDeleted); 
            });
        }
        
        /// <summary>
        /// Stylesheet counterpart of the pagestyle revision list, with the same class id and
        /// includeDeleted handling, returning a StylesheetRevisionCollection.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute()]
        [System.ServiceModel.Web.WebGetAttribute(ResponseFormat=System.ServiceModel.Web.WebMessageFormat.Xml, BodyStyle=System.ServiceModel.Web.WebMessageBodyStyle.Bare, UriTemplate="/v1/{organization}/stylesheetrevisions/id/stylesheet/{stylesheetId}?includedeleted={inclu" +
            "deDeleted}")]
        public StylesheetRevisionCollection GetStylesheetRevisionsFromStylesheet(string organization, string stylesheetId, bool includeDeleted) {
            
            return WrapCall(organization, delegate(AuthenticationHandle authenticationHandle) {
            return StylesheetRevisionCollection.StylesheetRevisionCollectionId(authenticationHandle, ClassIds.c_UniVersionedObject, stylesheetId, includeDeleted); 
            });
        }
        
        /// <summary>
        /// The textblock folder routes reach TextblockFolderCollection in two ways: by id together
        /// with a class id saying what kind of parent the id names, or by a path. Here the id names
        /// a project and is paired with ClassIds.c_UniFolder.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute()]
        [System.ServiceModel.Web.WebGetAttribute(ResponseFormat=System.ServiceModel.Web.WebMessageFormat.Xml, BodyStyle=System.ServiceModel.Web.WebMessageBodyStyle.Bare, UriTemplate="/v1/{organization}/textblockfolders/id/project/{projectId}?includedeleted={includeDelet" +
            "ed}")]
        public TextblockFolderCollection GetTextblockFoldersFromProject(string organization, string projectId, bool includeDeleted) {
            
            return WrapCall(organization, delegate(AuthenticationHandle authenticationHandle) {
            return TextblockFolderCollection.TextblockFolderCollectionId(authenticationHandle, ClassIds.c_UniFolder, projectId, includeDeleted); 
            });
        }
        
        /// <summary>
        /// Same collection call, but the id names a textblock folder, so the class id switches to
        /// ClassIds.c_UniTextBlockFolder. The class id and the id must describe the same kind of
        /// parent.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute()]
        [System.ServiceModel.Web.WebGetAttribute(ResponseFormat=System.ServiceModel.Web.WebMessageFormat.Xml, BodyStyle=System.ServiceModel.Web.WebMessageBodyStyle.Bare, UriTemplate="/v1/{organization}/textblockfolders/id/textblockfolder/{folderId}?includedeleted={include" +
            "Deleted}")]
        public TextblockFolderCollection GetTextblockFoldersFromFolder(string organization, string folderId, bool includeDeleted) {
            
            return WrapCall(organization, delegate(AuthenticationHandle authenticationHandle) {
            return TextblockFolderCollection.TextblockFolderCollectionId(authenticationHandle, ClassIds.c_UniTextBlockFolder, folderId, includeDeleted); 
            });
        }
        
        /// <summary>
        /// The {*textblockFolder} catch-all takes the rest of the path, slashes included, so nested
        /// folders can be named. For example,
        /// /v1/org/textblockfolders/path/Main/Legal/Contracts?includedeleted=false gives project
        /// "Main" and textblockFolder "Legal/Contracts". The stylesheet path route allows only one
        /// segment.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute()]
        [System.ServiceModel.Web.WebGetAttribute(ResponseFormat=System.ServiceModel.Web.WebMessageFormat.Xml, BodyStyle=System.ServiceModel.Web.WebMessageBodyStyle.Bare, UriTemplate="/v1/{organization}/textblockfolders/path/{project}/{*textblockFolder}?includedeleted={inc" +
            "ludeDeleted}")]
        public TextblockFolderCollection GetTextblockFoldersFromParent(string organization, string project, string textblockFolder, bool includeDeleted) {
            
            return WrapCall(organization, delegate(AuthenticationHandle authenticationHandle) {
            return TextblockFolderCollection.TextblockFolderCollectionPath(authenticationHandle, project, textblockFolder, includeDeleted); 
            });
        }
        
        /// <summary>
        /// The project listing takes recurse from the query and passes string.Empty as the filter.
        /// The folder listing instead fixes recurse to false and takes the filter from the query.
        /// For example, ?recurse=true&amp;includedeleted=false reaches TextblockCollectionId as
        /// recurse true and includeDeleted false.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute()]
        [System.ServiceModel.Web.WebGetAttribute(ResponseFormat=System.ServiceModel.Web.WebMessageFormat.Xml, BodyStyle=System.ServiceModel.Web.WebMessageBodyStyle.Bare, UriTemplate="/v1/{organization}/textblocks/id/project/{projectId}?recurse={recurse}&includedeleted={in" +
            "cludeDeleted}")]
        public TextblockCollection GetTextblocksFromProject(string organization, string projectId, bool recurse, bool includeDeleted) {
            
            return WrapCall(organization, delegate(AuthenticationHandle authenticationHandle) {
            return TextblockCollection.TextblockCollectionId(authenticationHandle, ClassIds.c_UniFolder, projectId, recurse, includeDeleted, string.Empty); 
            });
        }
        
        /// <summary>
        /// The constant false in the recurse position means this route cannot request recursion.
        /// The filter query value is passed through as received, and the folder id is paired with
        /// ClassIds.c_UniTextBlockFolder.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute()]
        [System.ServiceModel.Web.WebGetAttribute(ResponseFormat=System.ServiceModel.Web.WebMessageFormat.Xml, BodyStyle=System.ServiceModel.Web.WebMessageBodyStyle.Bare, UriTemplate="/v1/{organization}/textblocks/id/textblockfolder/{folderId}?includedeleted={includeDeleted}" +
            "&filter={filter}")]
        public TextblockCollection GetTextblocksFromFolder(string organization, string folderId, bool includeDeleted, string filter) {
            
            return WrapCall(organization, delegate(AuthenticationHandle authenticationHandle) {
            return TextblockCollection.TextblockCollectionId(authenticationHandle, ClassIds.c_UniTextBlockFolder, folderId, false, includeDeleted, filter); 
            });
        }
        
        /// <summary>
        /// Path-based textblock listing that uses the same catch-all folder segment as
        /// GetTextblockFoldersFromParent, so a nested path arrives as one slash-separated string.
        /// It takes no recurse or filter value.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute()]
        [System.ServiceModel.Web.WebGetAttribute(ResponseFormat=System.ServiceModel.Web.WebMessageFormat.Xml, BodyStyle=System.ServiceModel.Web.WebMessageBodyStyle.Bare, UriTemplate="/v1/{organization}/textblocks/path/{project}/{*textblockFolder}?includedeleted={includeD" +
            "eleted}")]
        public TextblockCollection GetTextblocksFromParent(string organization, string project, string textblockFolder, bool includeDeleted) {
            
            return WrapCall(organization, delegate(AuthenticationHandle authenticationHandle) {
            return TextblockCollection.TextblockCollectionPath(authenticationHandle, project, textblockFolder, includeDeleted); 
            });
        }
        
        /// <summary>
        /// The locked-by-me and locked-by-others routes call TextblockCollectionLockedByUser and
        /// differ only in the bool: true here, false on the other route. Neither takes an id or a
        /// filter, so the handle and the flag are the only inputs.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute()]
        [System.ServiceModel.Web.WebGetAttribute(ResponseFormat=System.ServiceModel.Web.WebMessageFormat.Xml, BodyStyle=System.ServiceModel.Web.WebMessageBodyStyle.Bare, UriTemplate="/v1/{organization}/textblocks/rep/lockedbyme")]
        public TextblockCollection GetTextblocksLockedByMe(string organization) {
            
            return WrapCall(organization, delegate(AuthenticationHandle authenticationHandle) {
            return TextblockCollection.TextblockCollectionLockedByUser(authenticationHandle, true); 
            });
        }
        
        /// <summary>
        /// Passes false to the same method as GetTextblocksLockedByMe.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute()]
        [System.ServiceModel.Web.WebGetAttribute(ResponseFormat=System.ServiceModel.Web.WebMessageFormat.Xml, BodyStyle=System.ServiceModel.Web.WebMessageBodyStyle.Bare, UriTemplate="/v1/{organization}/textblocks/rep/lockedbyothers")]
        public TextblockCollection GetTextblocksLockedByOthers(string organization) {
            
            return WrapCall(organization, delegate(AuthenticationHandle authenticationHandle) {
            return TextblockCollection.TextblockCollectionLockedByUser(authenticationHandle, false); 
            });
        }
        
        /// <summary>
        /// Loads one textblock by id through Textblock.TextblockData, mirroring GetStylesheetInfo
        /// for stylesheets.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute()]
        [System.ServiceModel.Web.WebGetAttribute(ResponseFormat=System.ServiceModel.Web.WebMessageFormat.Xml, BodyStyle=System.ServiceModel.Web.WebMessageBodyStyle.Bare, UriTemplate="/v1/{organization}/textblock/id/textblock/{textblockId}")]
        public Textblock GetTextblockInfo(string organization, string textblockId) {
            return WrapCall(organization, delegate(AuthenticationHandle authenticationHandle) {
            return Textblock.TextblockData(authenticationHandle, textblockId);
            });
        }
    }
}
