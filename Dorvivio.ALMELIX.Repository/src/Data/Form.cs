/*
 * Exposes form operations as static methods that each forward to one shared Objects helper. Each
 * call passes a class id, an id and, for typed results, a NativeMethods getter that matches the
 * return type. Form adds an IsQForm flag that is serialized, sent at creation and mirrored as the
 * Subtype string. The other classes cover revisions, listings and content. FormContent also keeps
 * two older entry points that forward to the current read and save calls, so both paths reach the
 * same helpers.
 */
namespace Dorvivio.ALMELIX.Repository
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Runtime.Serialization;

    /// <summary>
    /// A form of a project, with the calls on it.
    /// </summary>
    [DataContract(Namespace = RepositoryNamespace.Uri)]
    public partial class Form : RepositoryObject
    {
        /// <summary>
        /// Serialized as a data member and also passed to the native create call as the form's
        /// kind.
        /// </summary>
        [DataMember]
        public bool IsQForm { get; set; }

        /// <summary>
        /// Maps IsQForm to and from a string: true reads "qform" and false an empty string. The
        /// setter compares exactly and case-sensitively, so "qform" sets true while "QForm", an
        /// empty string or null all set false.
        /// </summary>
        internal override string Subtype
        {
            get { return IsQForm ? "qform" : String.Empty; }
            set { IsQForm = value == "qform"; }
        }

        /// <summary>
        /// Returns a ResultWithWarning rather than the renamed Form.
        /// </summary>
        public static ResultWithWarning ChangeFormName(AuthenticationHandle authenticationHandle, string id, string name)
        {
            return Objects.Rename(authenticationHandle, ClassIds.Form, id, name);
        }

        /// <summary>
        /// Takes a revision reference; the Tip variant below omits it. Both return the Form through
        /// GetForm.
        /// </summary>
        public static Form ChangeFormRevisionStatus(AuthenticationHandle authenticationHandle, string id, ObjectRefClass revision, string status)
        {
            return Objects.ChangeStatus<Form>(authenticationHandle, ClassIds.Form, id, revision, status, NativeMethods.GetForm);
        }

        public static Form ChangeFormRevisionStatusTip(AuthenticationHandle authenticationHandle, string id, string status)
        {
            return Objects.ChangeStatusTip<Form>(authenticationHandle, ClassIds.Form, id, status, NativeMethods.GetForm);
        }

        public static ResultWithWarning CreateNewForm(AuthenticationHandle authenticationHandle, ClassIds parentClassId, string parentId, Form body)
        {
            // body is read only when Objects.Create runs the delegate, so Name and IsQForm are
            // taken then; a null body fails inside the helper. The helper supplies s and p, and
            // the native call writes its result to d.
            return Objects.Create(authenticationHandle, parentClassId, parentId, (IntPtr s, ref ObjectRef p, out IntPtr d) => NativeMethods.CreateNewForm(s, ref p, body.Name, body.IsQForm, out d));
        }

        public static Form DeleteForm(AuthenticationHandle authenticationHandle, string id)
        {
            return Objects.Delete<Form>(authenticationHandle, ClassIds.Form, id, NativeMethods.GetForm);
        }

        public static Form FormData(AuthenticationHandle authenticationHandle, string id)
        {
            return Objects.Data<Form>(authenticationHandle, ClassIds.Form, id, NativeMethods.GetForm);
        }

        /// <summary>
        /// Lock, Unlock and View use ClassIds.Form but read back with GetFormRevision, so they
        /// return a FormRevision.
        /// </summary>
        public static FormRevision LockForm(AuthenticationHandle authenticationHandle, string id)
        {
            return Objects.Lock<FormRevision>(authenticationHandle, ClassIds.Form, id, NativeMethods.GetFormRevision);
        }

        public static Form RejectForm(AuthenticationHandle authenticationHandle, string id, string reason)
        {
            return Objects.Reject<Form>(authenticationHandle, ClassIds.Form, id, reason, NativeMethods.GetForm);
        }

        public static FormRevision UnlockForm(AuthenticationHandle authenticationHandle, string id)
        {
            return Objects.Unlock<FormRevision>(authenticationHandle, ClassIds.Form, id, NativeMethods.GetFormRevision);
        }

        public static FormRevision ViewForm(AuthenticationHandle authenticationHandle, string id, string status, bool userIndependent)
        {
            return Objects.View<FormRevision>(authenticationHandle, ClassIds.Form, id, status, userIndependent, NativeMethods.GetFormRevision);
        }
    }

    /// <summary>
    /// A revision of a form.
    /// </summary>
    [DataContract(Namespace = RepositoryNamespace.Uri)]
    public partial class FormRevision : ObjectRevision
    {
        public static FormRevision ChangeFormDescription(AuthenticationHandle authenticationHandle, string id, string description)
        {
            return Objects.DescribeRevision<FormRevision>(authenticationHandle, ClassIds.FormRevision, id, description, NativeMethods.GetFormRevision);
        }

        public static FormRevision DeleteFormRevision(AuthenticationHandle authenticationHandle, string id)
        {
            return Objects.DeleteRevision<FormRevision>(authenticationHandle, ClassIds.FormRevision, id, NativeMethods.GetFormRevision);
        }

        /// <summary>
        /// Reads the details of one revision by its revision id, built by GetFormRevision.
        /// </summary>
        public static FormRevision FormRevisionDetailsId(AuthenticationHandle authenticationHandle, string id)
        {
            return Objects.Revision<FormRevision>(authenticationHandle, ClassIds.FormRevision, id, NativeMethods.GetFormRevision);
        }

        public static FormRevision RejectFormRevision(AuthenticationHandle authenticationHandle, string id, string reason)
        {
            return Objects.RejectRevision<FormRevision>(authenticationHandle, ClassIds.FormRevision, id, reason, NativeMethods.GetFormRevision);
        }
    }

    /// <summary>
    /// The forms found in a project or folder.
    /// </summary>
    [CollectionDataContract(Namespace = RepositoryNamespace.Uri, Name = "Forms", ItemName = "Form")]
    public partial class FormCollection : List<Form>
    {
        /// <summary>
        /// parent is a local so the lambda can pass it by ref; recurse and includeDeleted pass
        /// through unchanged.
        /// </summary>
        public static FormCollection FormCollectionId(AuthenticationHandle authenticationHandle, ClassIds parentClassId, string parentId, bool recurse, bool includeDeleted)
        {
            ObjectRef parent = new ObjectRef(parentClassId, parentId);
            return Objects.List<FormCollection, Form>(authenticationHandle, (IntPtr s, out uint n, out IntPtr a) => NativeMethods.FormCollection(s, ref parent, recurse, includeDeleted, out n, out a));
        }

        /// <summary>
        /// Unlike FormCollectionId, the path form takes and passes no recurse flag.
        /// </summary>
        public static FormCollection FormCollectionPath(AuthenticationHandle authenticationHandle, string project, string path, bool includeDeleted)
        {
            return Objects.List<FormCollection, Form>(authenticationHandle, (IntPtr s, out uint n, out IntPtr a) => NativeMethods.FormCollectionPath(s, project, path, includeDeleted, out n, out a));
        }
    }

    /// <summary>
    /// The revisions of a form.
    /// </summary>
    [CollectionDataContract(Namespace = RepositoryNamespace.Uri, Name = "FormRevisions", ItemName = "FormRevision")]
    public partial class FormRevisionCollection : List<FormRevision>
    {
        /// <summary>
        /// The caller names the parent class, and the result is built by Objects.Revisions.
        /// </summary>
        public static FormRevisionCollection FormRevisionCollectionId(AuthenticationHandle authenticationHandle, ClassIds parentClassId, string parentId, bool includeDeleted)
        {
            ObjectRef parent = new ObjectRef(parentClassId, parentId);
            return Objects.Revisions<FormRevisionCollection, FormRevision>(authenticationHandle, (IntPtr s, out uint n, out IntPtr a) => NativeMethods.FormRevisionCollection(s, ref parent, includeDeleted, out n, out a));
        }
    }

    /// <summary>
    /// The content of a form revision.
    /// </summary>
    [DataContract(Namespace = RepositoryNamespace.Uri)]
    public partial class FormContent : ObjectContent
    {
        /// <summary>
        /// Content is addressed by revision id with ClassIds.FormRevision and needs no getter.
        /// </summary>
        public static FormContent FormContentId(AuthenticationHandle authenticationHandle, string revisionId)
        {
            return Objects.Content<FormContent>(authenticationHandle, ClassIds.FormRevision, revisionId);
        }

        /// <summary>
        /// Forwards to FormContentId with the same arguments, so it returns exactly what that call
        /// returns.
        /// </summary>
        public static FormContent FormOldContentId(AuthenticationHandle authenticationHandle, string revisionId)
        {
            return FormContentId(authenticationHandle, revisionId);
        }

        /// <summary>
        /// Forwards unchanged to SaveFormRevision, so any change there applies here too.
        /// </summary>
        public static FormContent SaveContentwizardOldRevision(AuthenticationHandle authenticationHandle, string revisionId, FormContent content)
        {
            return SaveFormRevision(authenticationHandle, revisionId, content);
        }

        public static FormContent SaveFormRevision(AuthenticationHandle authenticationHandle, string revisionId, FormContent content)
        {
            // Returns the FormContent that Objects.Save gives back.
            return Objects.Save<FormContent>(authenticationHandle, ClassIds.FormRevision, revisionId, content);
        }
    }
}
