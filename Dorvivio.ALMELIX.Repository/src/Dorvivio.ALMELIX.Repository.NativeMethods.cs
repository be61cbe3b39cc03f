/*
 * Declares the managed entry points into the native itpmdkapi.dll library, plus one INI-file
 * reader from kernel32, and guards the library's one-time initialization behind a shared static
 * flag. DoInitialize runs InitializeWithConfigfile once and passes its IntPtr result to
 * Native.HandleError. In the signatures, data flows from AuthenticationLogin, which yields a key
 * string, to LockAuthenticatedSession or LockAuthenticatedSessionWithOrganization, which turn that
 * key into the session IntPtr most other bindings take as their first argument. Results come back
 * either as values written into out parameters such as ObjectRef, or as raw IntPtr pointers, often
 * paired with a uint count, which calling code reads.
 */
namespace Dorvivio.ALMELIX.Repository
{
    using System;
    using System.Runtime.InteropServices;
    using System.Text;
    
    /// <summary>
    /// Every binding to itpmdkapi.dll returns an IntPtr, and the one call made inside this class
    /// routes that value through Native.HandleError. The extern methods do no managed checking of
    /// their own, so a caller that discards the return value also discards whatever it reports. The
    /// bindings use the default DllImport calling convention (Winapi), and only
    /// GetPrivateProfileString sets a CharSet, so string parameters get their wire format from
    /// their own MarshalAs attributes.
    /// </summary>
    internal static class NativeMethods
    {
        /// <summary>
        /// Shared flag read and written only by DoInitialize. It starts at the default false and
        /// becomes true once the native initialization call has been made and Native.HandleError
        /// has returned. Nothing in this class resets it, so once it is true, later DoInitialize
        /// calls skip the native call for the life of the AppDomain that holds this static field.
        /// </summary>
        private static bool isInitialized;
        
        /// <summary>
        /// An explicit static constructor, even an empty one, stops the C# compiler from marking
        /// the class beforefieldinit, so static initialization happens exactly at first access
        /// instead of at a point the runtime chooses. It does no work itself, and isInitialized
        /// relies on its default value of false.
        /// </summary>
        static NativeMethods()
        {
        }
        
        /// <summary>
        /// The configuration path is sent as a null-terminated UTF-16 pointer. DoInitialize, the
        /// only caller here, wraps this call in the isInitialized guard and hands the result to
        /// Native.HandleError. A direct call bypasses both the guard and that handling.
        /// </summary>
        [DllImport("itpmdkapi.dll", EntryPoint="InitializeWithConfigfile")]
        internal extern static System.IntPtr InitializeWithConfigfile([MarshalAs(UnmanagedType.LPWStr)] string cfgFile);
        
        /// <summary>
        /// User, organization and password go in as UTF-16 pointers, and interactive and sso as
        /// 4-byte Win32 BOOLs. Three results come back. Code is a 32-bit unsigned value. Message is
        /// a raw pointer that the marshaller leaves untouched rather than turning into a string.
        /// Key is a BSTR that the marshaller converts into a managed string and then frees. That
        /// key string is what AuthenticationLogout and both LockAuthenticatedSession variants take.
        /// </summary>
        [DllImport("itpmdkapi.dll", EntryPoint="AuthenticationLogin")]
        internal extern static System.IntPtr AuthenticationLogin([MarshalAs(UnmanagedType.LPWStr)] string user, [MarshalAs(UnmanagedType.LPWStr)] string organization, [MarshalAs(UnmanagedType.LPWStr)] string password, [MarshalAs(UnmanagedType.Bool)] bool interactive, [MarshalAs(UnmanagedType.Bool)] bool sso, [MarshalAs(UnmanagedType.U4)] out uint code, out System.IntPtr message, 
                    [MarshalAs(UnmanagedType.BStr)] out string key);
        
        /// <summary>
        /// Takes the key string that AuthenticationLogin returned, not a session IntPtr. A session
        /// obtained from one of the LockAuthenticatedSession variants is passed separately to
        /// ReleaseAuthenticatedSession.
        /// </summary>
        [DllImport("itpmdkapi.dll", EntryPoint="AuthenticationLogout")]
        internal extern static System.IntPtr AuthenticationLogout([MarshalAs(UnmanagedType.LPWStr)] string key);
        
        /// <summary>
        /// One of only two bindings in this class that write a session IntPtr, and that session is
        /// the first argument of most calls below. The key is marshaled as a UTF-16 pointer, so the
        /// managed key string from AuthenticationLogin can be passed as it is.
        /// </summary>
        [DllImport("itpmdkapi.dll", EntryPoint="LockAuthenticatedSession")]
        internal extern static System.IntPtr LockAuthenticatedSession([MarshalAs(UnmanagedType.LPWStr)] string key, out System.IntPtr session);
        
        /// <summary>
        /// Same key input and session output as LockAuthenticatedSession. It also writes the
        /// organization name back as a BSTR, which the marshaller converts into a managed string
        /// and frees, so no native string is left for the caller to release.
        /// </summary>
        [DllImport("itpmdkapi.dll", EntryPoint="LockAuthenticatedSessionWithOrganization")]
        internal extern static System.IntPtr LockAuthenticatedSessionWithOrganization([MarshalAs(UnmanagedType.LPWStr)] string key, out System.IntPtr session, [MarshalAs(UnmanagedType.BStr)] out string organization);
        
        /// <summary>
        /// The session IntPtr is passed by value, so the caller's own variable keeps its old value
        /// after this call. Code that reuses a session has to track for itself whether it has
        /// already been passed here.
        /// </summary>
        [DllImport("itpmdkapi.dll", EntryPoint="ReleaseAuthenticatedSession")]
        internal extern static System.IntPtr ReleaseAuthenticatedSession(System.IntPtr session);
        
        /// <summary>
        /// Unlike AuthenticationLogout and the LockAuthenticatedSession variants, which take the
        /// key as a UTF-16 string, this binding takes the key as a raw IntPtr. The managed string
        /// from AuthenticationLogin must therefore be copied into unmanaged memory before it can be
        /// passed here. The old and new passwords are sent as UTF-16 pointers.
        /// </summary>
        [DllImport("itpmdkapi.dll", EntryPoint="ChangeOwnPassword")]
        internal extern static System.IntPtr ChangeOwnPassword(System.IntPtr key, [MarshalAs(UnmanagedType.LPWStr)] string oldPassword, [MarshalAs(UnmanagedType.LPWStr)] string newPassword);
        
        /// <summary>
        /// The object is passed by ref, so the native side gets a pointer to the caller's
        /// ObjectRef, and anything it writes there is visible afterwards. The user id goes as a
        /// 32-bit unsigned value. The result is a count and an untyped pointer, and this class does
        /// not describe the element layout behind it. A count of 0 means there is no element to
        /// read.
        /// </summary>
        [DllImport("itpmdkapi.dll", EntryPoint="GetAllAutorizationsForUserAndObject")]
        internal extern static System.IntPtr GetAllAutorizationsForUserAndObject(System.IntPtr session, [MarshalAs(UnmanagedType.U4)] uint userId, ref ObjectRef objRef, out uint count, out System.IntPtr authsPtr);
        
        /// <summary>
        /// The write-side counterpart of the read above. The caller lays out count elements in
        /// unmanaged memory and passes the start address, because a bare IntPtr carries neither a
        /// length nor a type. The mode integer is forwarded unchanged.
        /// </summary>
        [DllImport("itpmdkapi.dll", EntryPoint="PutAuthorizations")]
        internal extern static System.IntPtr PutAuthorizations(System.IntPtr session, [MarshalAs(UnmanagedType.U4)] uint userId, ref ObjectRef objRef, uint count, System.IntPtr authsPtr, int mode);
        
        /// <summary>
        /// Authorization is marshaled as a pointer to a C-style structure (LPStruct). The [In]
        /// attribute means the marshaller does not copy changes the native side makes back into the
        /// managed object.
        /// </summary>
        [DllImport("itpmdkapi.dll", EntryPoint="AddAuthorizationTriple")]
        internal extern static System.IntPtr AddAuthorizationTriple(System.IntPtr session, [MarshalAs(UnmanagedType.LPStruct)] [In()] Authorization authDataPtr);
        
        /// <summary>
        /// Same signature and marshaling as AddAuthorizationTriple, so an Authorization instance
        /// built for one can be passed to the other unchanged. Only the entry point name decides
        /// which native operation runs.
        /// </summary>
        [DllImport("itpmdkapi.dll", EntryPoint="RemoveAuthorizationTriple")]
        internal extern static System.IntPtr RemoveAuthorizationTriple(System.IntPtr session, [MarshalAs(UnmanagedType.LPStruct)] [In()] Authorization authDataPtr);
        
        /// <summary>
        /// Works on names rather than ids: the user, role and project names go in as UTF-16
        /// strings, with add and reset as two independent BOOL flags. Whether roleNames and
        /// projectNames carry a single name or several is decided by the native side, not by this
        /// signature.
        /// </summary>
        [DllImport("itpmdkapi.dll", EntryPoint="ChangeAuthorization")]
        internal extern static System.IntPtr ChangeAuthorization(System.IntPtr session, [MarshalAs(UnmanagedType.LPWStr)] string userName, [MarshalAs(UnmanagedType.LPWStr)] string roleNames, [MarshalAs(UnmanagedType.LPWStr)] string projectNames, [MarshalAs(UnmanagedType.Bool)] bool add, [MarshalAs(UnmanagedType.Bool)] bool reset);
        
        /// <summary>
        /// The configuration comes back as an out BSTR that the marshaller converts into a managed
        /// string and frees. Unlike the out IntPtr results elsewhere, no native buffer is left to
        /// deal with after the call.
        /// </summary>
        [DllImport("itpmdkapi.dll", EntryPoint="BomConfigJson")]
        internal extern static System.IntPtr BomConfigJson(System.IntPtr session, [MarshalAs(UnmanagedType.BStr)] out string config);
        
        /// <summary>
        /// The only binding here that targets kernel32 instead of itpmdkapi.dll. CharSet.Unicode
        /// makes the runtime bind GetPrivateProfileStringW and marshal every string as UTF-16. The
        /// caller sizes retval and passes that capacity in characters as size. The return value is
        /// the number of characters copied, not counting the terminating null, and dflt is copied
        /// when the key is absent. Example: with a 256-character buffer and size 256, a
        /// 300-character value is cut to 255 characters and the call returns 255.
        /// </summary>
        [DllImport("kernel32", CharSet=CharSet.Unicode)]
        internal extern static int GetPrivateProfileString(string section, string key, string dflt, StringBuilder retval, int size, string filepath);
        
        /// <summary>
        /// A single ref ObjectRef serves here for either a changeset or a project, and the result
        /// is one pointer with no accompanying count, unlike the Collection calls.
        /// </summary>
        [DllImport("itpmdkapi.dll", EntryPoint="StatusInfo")]
        internal extern static System.IntPtr StatusInfo(System.IntPtr session, ref ObjectRef changesetOrProject, out System.IntPtr info);
        
        /// <summary>
        /// Two BOOL filters, includeDeleted and restrictToActive, narrow the list, and the result
        /// arrives as a count plus a pointer. A count of 0 means there is no element behind the
        /// pointer to read.
        /// </summary>
        [DllImport("itpmdkapi.dll", EntryPoint="ChangesetCollection")]
        internal extern static System.IntPtr ChangesetCollection(System.IntPtr session, ref ObjectRef project, [MarshalAs(UnmanagedType.Bool)] bool includeDeleted, [MarshalAs(UnmanagedType.Bool)] bool restrictToActive, out uint size, out System.IntPtr changesets);
        
        [DllImport("itpmdkapi.dll", EntryPoint="GetChangeset")]
        internal extern static System.IntPtr GetChangeset(System.IntPtr session, ref ObjectRef stampRef, out System.IntPtr changesets);
        
        /// <summary>
        /// Name and description go in as UTF-16 strings. The new changeset comes back as a pointer
        /// to native data, whereas CreateFolder and CreateProject write their new reference
        /// directly into an out ObjectRef.
        /// </summary>
        [DllImport("itpmdkapi.dll", EntryPoint="CreateNewChangeset")]
        internal extern static System.IntPtr CreateNewChangeset(System.IntPtr session, ref ObjectRef project, [MarshalAs(UnmanagedType.LPWStr)] string name, [MarshalAs(UnmanagedType.LPWStr)] string description, out System.IntPtr changeset);
        
        [DllImport("itpmdkapi.dll", EntryPoint="DisbandChangeset")]
        internal extern static System.IntPtr DisbandChangeset(System.IntPtr session, ref ObjectRef changeset);
        
        /// <summary>
        /// Status and description go in as strings. Message returns as a raw pointer rather than a
        /// marshaled string, the same way AuthenticationLogin returns its message, so turning it
        /// into text is left to the caller.
        /// </summary>
        [DllImport("itpmdkapi.dll", EntryPoint="PromoteChangeset")]
        internal extern static System.IntPtr PromoteChangeset(System.IntPtr session, ref ObjectRef changeset, [MarshalAs(UnmanagedType.LPWStr)] string status, [MarshalAs(UnmanagedType.LPWStr)] string description, out System.IntPtr message);
        
        /// <summary>
        /// The working changeset is written straight into an out ObjectRef, so the answer arrives
        /// as a value in the caller's variable rather than as a pointer to native data.
        /// </summary>
        [DllImport("itpmdkapi.dll", EntryPoint="GetWorkingChangesetForProject")]
        internal extern static System.IntPtr GetWorkingChangesetForProject(System.IntPtr session, ref ObjectRef project, out ObjectRef changeset);
        
        /// <summary>
        /// The new changeset goes in by ref, but the resulting active changeset is reported as a
        /// pointer to native data. Input and output therefore use different representations of the
        /// same kind of object.
        /// </summary>
        [DllImport("itpmdkapi.dll", EntryPoint="SetWorkingChangesetForProject")]
        internal extern static System.IntPtr SetWorkingChangesetForProject(System.IntPtr session, ref ObjectRef project, ref ObjectRef newActiveChangeset, out System.IntPtr activeChangeset);
        
        [DllImport("itpmdkapi.dll", EntryPoint="ClearWorkingChangesetForProject")]
        internal extern static System.IntPtr ClearWorkingChangesetForProject(System.IntPtr session, ref ObjectRef project);
        
        /// <summary>
        /// Reads a changeset's members as a count and pointer. The three bindings that follow send
        /// a list in the same count-plus-pointer shape, which the caller has to build in unmanaged
        /// memory itself.
        /// </summary>
        [DllImport("itpmdkapi.dll", EntryPoint="GetChangesetObjects")]
        internal extern static System.IntPtr GetChangesetObjects(System.IntPtr session, ref ObjectRef changeset, out uint count, out System.IntPtr collection);
        
        /// <summary>
        /// AddChangesetObjects, SetChangesetObjects and RemoveChangesetObjects have identical
        /// signatures. Swapping one entry point for another still compiles, and only the name
        /// decides which native operation runs. The count must match the number of elements
        /// actually laid out at the pointer, because nothing else tells the native side where the
        /// list ends.
        /// </summary>
        [DllImport("itpmdkapi.dll", EntryPoint="AddChangesetObjects")]
        internal extern static System.IntPtr AddChangesetObjects(System.IntPtr session, ref ObjectRef changeset, uint count, System.IntPtr collection);
        
        [DllImport("itpmdkapi.dll", EntryPoint="SetChangesetObjects")]
        internal extern static System.IntPtr SetChangesetObjects(System.IntPtr session, ref ObjectRef changeset, uint count, System.IntPtr collection);
        
        [DllImport("itpmdkapi.dll", EntryPoint="RemoveChangesetObjects")]
        internal extern static System.IntPtr RemoveChangesetObjects(System.IntPtr session, ref ObjectRef changeset, uint count, System.IntPtr collection);
        
        [DllImport("itpmdkapi.dll", EntryPoint="ChangesetSummary")]
        internal extern static System.IntPtr ChangesetSummary(System.IntPtr session, ref ObjectRef changeset, out System.IntPtr summary);
        
        /// <summary>
        /// GetTestModelTab, GetGeneralTab, GetStyleDocumentTab and GetProjectTab each return one
        /// pointer for the given object. SetProjectConfig takes the four matching tab types
        /// together in a single call.
        /// </summary>
        [DllImport("itpmdkapi.dll", EntryPoint="GetTestModelTab")]
        internal extern static System.IntPtr GetTestModelTab(System.IntPtr session, ref ObjectRef objRef, out System.IntPtr tabPtr);
        
        [DllImport("itpmdkapi.dll", EntryPoint="GetGeneralTab")]
        internal extern static System.IntPtr GetGeneralTab(System.IntPtr session, ref ObjectRef objRef, out System.IntPtr tabPtr);
        
        [DllImport("itpmdkapi.dll", EntryPoint="GetStyleDocumentTab")]
        internal extern static System.IntPtr GetStyleDocumentTab(System.IntPtr session, ref ObjectRef objRef, out System.IntPtr tabPtr);
        
        [DllImport("itpmdkapi.dll", EntryPoint="GetProjectTab")]
        internal extern static System.IntPtr GetProjectTab(System.IntPtr session, ref ObjectRef objRef, out System.IntPtr tabPtr);
        
        /// <summary>
        /// The four tab objects follow the ObjectRef in one call. They carry neither ref nor
        /// MarshalAs, so their marshaling follows the default rules for however GeneralTab,
        /// TestModelTab, StyleDocumentTab and ProjectTab are declared.
        /// </summary>
        [DllImport("itpmdkapi.dll", EntryPoint="SetProjectConfig")]
        internal extern static System.IntPtr SetProjectConfig(System.IntPtr session, ref ObjectRef objRef, GeneralTab cfgGeneral, TestModelTab cfgTest, StyleDocumentTab cfgStyle, 
                    ProjectTab cfgProject);
        
        /// <summary>
        /// Takes no session or key, so nothing in its signature ties it to a login. InstanceConfig
        /// is passed without ref or MarshalAs.
        /// </summary>
        [DllImport("itpmdkapi.dll", EntryPoint="SetInstanceConfig")]
        internal extern static System.IntPtr SetInstanceConfig(InstanceConfig config);
        
        /// <summary>
        /// The corporatebrand bindings follow a layout repeated for culture, documenttype,
        /// envelope, documenttemplate, library, outputchannel, quickdocument, resource, letterbook,
        /// metadata and staticdocument. Each has a Get for one object, a Collection keyed by
        /// ObjectRef, a CollectionPath keyed by project name, a Get for one revision, a
        /// RevisionCollection, and a CreateNew that returns a pointer.
        /// </summary>
        [DllImport("itpmdkapi.dll", EntryPoint="GetCorporatebrandData")]
        internal extern static System.IntPtr GetCorporatebrandData(System.IntPtr session, ref ObjectRef corporatebrandRef, out System.IntPtr corporatebrandData);
        
        /// <summary>
        /// The ObjectRef form takes both recurse and includeDeleted. The Path form that follows
        /// names the project by string and has no recurse flag, so the two are not interchangeable
        /// when nested results are wanted.
        /// </summary>
        [DllImport("itpmdkapi.dll", EntryPoint="CorporatebrandCollection")]
        internal extern static System.IntPtr CorporatebrandCollection(System.IntPtr session, ref ObjectRef project, [MarshalAs(UnmanagedType.Bool)] bool recurse, [MarshalAs(UnmanagedType.Bool)] bool includeDeleted, out uint size, out System.IntPtr corporatebrands);
        
        [DllImport("itpmdkapi.dll", EntryPoint="CorporatebrandCollectionPath")]
        internal extern static System.IntPtr CorporatebrandCollectionPath(System.IntPtr session, [MarshalAs(UnmanagedType.LPWStr)] string projectName, [MarshalAs(UnmanagedType.Bool)] bool includeDeleted, out uint size, out System.IntPtr corporatebrands);
        
        [DllImport("itpmdkapi.dll", EntryPoint="GetCorporatebrandRevision")]
        internal extern static System.IntPtr GetCorporatebrandRevision(System.IntPtr session, ref ObjectRef corporatebrandRevision, out System.IntPtr corporatebrandRevisionDetails);
        
        [DllImport("itpmdkapi.dll", EntryPoint="CorporatebrandRevisionCollection")]
        internal extern static System.IntPtr CorporatebrandRevisionCollection(System.IntPtr session, ref ObjectRef project, [MarshalAs(UnmanagedType.Bool)] bool includeDeleted, out uint size, out System.IntPtr corporatebrandRevisions);
        
        [DllImport("itpmdkapi.dll", EntryPoint="CreateNewCorporatebrand")]
        internal extern static System.IntPtr CreateNewCorporatebrand(System.IntPtr session, ref ObjectRef project, [MarshalAs(UnmanagedType.LPWStr)] string name, out System.IntPtr newCorporatebrand);
        
        [DllImport("itpmdkapi.dll", EntryPoint="GetCulture")]
        internal extern static System.IntPtr GetCulture(System.IntPtr session, ref ObjectRef cultureRef, out System.IntPtr cultureData);
        
        [DllImport("itpmdkapi.dll", EntryPoint="CultureCollection")]
        internal extern static System.IntPtr CultureCollection(System.IntPtr session, ref ObjectRef project, [MarshalAs(UnmanagedType.Bool)] bool recurse, [MarshalAs(UnmanagedType.Bool)] bool includeDeleted, out uint size, out System.IntPtr cultures);
        
        [DllImport("itpmdkapi.dll", EntryPoint="CultureCollectionPath")]
        internal extern static System.IntPtr CultureCollectionPath(System.IntPtr session, [MarshalAs(UnmanagedType.LPWStr)] string projectName, [MarshalAs(UnmanagedType.Bool)] bool includeDeleted, out uint size, out System.IntPtr cultures);
        
        [DllImport("itpmdkapi.dll", EntryPoint="GetCultureRevision")]
        internal extern static System.IntPtr GetCultureRevision(System.IntPtr session, ref ObjectRef cultureRevision, out System.IntPtr cultureRevisionDetails);
        
        [DllImport("itpmdkapi.dll", EntryPoint="CultureRevisionCollection")]
        internal extern static System.IntPtr CultureRevisionCollection(System.IntPtr session, ref ObjectRef project, [MarshalAs(UnmanagedType.Bool)] bool includeDeleted, out uint size, out System.IntPtr cultureRevisions);
        
        /// <summary>
        /// As with the other single-name CreateNew calls, the new culture comes back as a pointer,
        /// not as an ObjectRef, so getting a reference for later calls means reading it out of the
        /// returned data.
        /// </summary>
        [DllImport("itpmdkapi.dll", EntryPoint="CreateNewCulture")]
        internal extern static System.IntPtr CreateNewCulture(System.IntPtr session, ref ObjectRef project, [MarshalAs(UnmanagedType.LPWStr)] string name, out System.IntPtr newCulture);
        
        [DllImport("itpmdkapi.dll", EntryPoint="GetDocumenttypeData")]
        internal extern static System.IntPtr GetDocumenttypeData(System.IntPtr session, ref ObjectRef documenttypeRef, out System.IntPtr documenttypeData);
        
        [DllImport("itpmdkapi.dll", EntryPoint="DocumenttypeCollection")]
        internal extern static System.IntPtr DocumenttypeCollection(System.IntPtr session, ref ObjectRef project, [MarshalAs(UnmanagedType.Bool)] bool recurse, [MarshalAs(UnmanagedType.Bool)] bool includeDeleted, out uint size, out System.IntPtr documenttypes);
        
        [DllImport("itpmdkapi.dll", EntryPoint="DocumenttypeCollectionPath")]
        internal extern static System.IntPtr DocumenttypeCollectionPath(System.IntPtr session, [MarshalAs(UnmanagedType.LPWStr)] string projectName, [MarshalAs(UnmanagedType.Bool)] bool includeDeleted, out uint size, out System.IntPtr documenttypes);
        
        [DllImport("itpmdkapi.dll", EntryPoint="GetDocumenttypeRevision")]
        internal extern static System.IntPtr GetDocumenttypeRevision(System.IntPtr session, ref ObjectRef documenttypeRevision, out System.IntPtr documenttypeRevisionDetails);
        
        [DllImport("itpmdkapi.dll", EntryPoint="DocumenttypeRevisionCollection")]
        internal extern static System.IntPtr DocumenttypeRevisionCollection(System.IntPtr session, ref ObjectRef project, [MarshalAs(UnmanagedType.Bool)] bool includeDeleted, out uint size, out System.IntPtr documenttypeRevisions);
        
        [DllImport("itpmdkapi.dll", EntryPoint="CreateNewDocumenttype")]
        internal extern static System.IntPtr CreateNewDocumenttype(System.IntPtr session, ref ObjectRef project, [MarshalAs(UnmanagedType.LPWStr)] string name, out System.IntPtr newDocumenttype);
        
        /// <summary>
        /// Lists by parent folder and filters by a stylesheetOrPagestyle string, with
        /// includeDeleted but no recurse flag, unlike the project-level collections above.
        /// </summary>
        [DllImport("itpmdkapi.dll", EntryPoint="DocumentCollection")]
        internal extern static System.IntPtr DocumentCollection(System.IntPtr session, ref ObjectRef parentfolder, [MarshalAs(UnmanagedType.LPWStr)] string stylesheetOrPagestyle, [MarshalAs(UnmanagedType.Bool)] bool includeDeleted, out uint size, 
                    out System.IntPtr documents);
        
        /// <summary>
        /// The Path form needs both the project name and a folder path string, plus the same style
        /// filter and includeDeleted. The count and pointer come last, as in the ObjectRef form.
        /// </summary>
        [DllImport("itpmdkapi.dll", EntryPoint="DocumentCollectionPath")]
        internal extern static System.IntPtr DocumentCollectionPath(System.IntPtr session, [MarshalAs(UnmanagedType.LPWStr)] string projectName, [MarshalAs(UnmanagedType.LPWStr)] string path, [MarshalAs(UnmanagedType.LPWStr)] string stylesheetOrPagestyle, [MarshalAs(UnmanagedType.Bool)] bool includeDeleted, 
                    out uint size, out System.IntPtr documents);
        
        [DllImport("itpmdkapi.dll", EntryPoint="GetDocument")]
        internal extern static System.IntPtr GetDocument(System.IntPtr session, ref ObjectRef document, out System.IntPtr documentData);
        
        [DllImport("itpmdkapi.dll", EntryPoint="DocumentRevisionCollection")]
        internal extern static System.IntPtr DocumentRevisionCollection(System.IntPtr session, ref ObjectRef document, [MarshalAs(UnmanagedType.Bool)] bool includeDeleted, out uint size, out System.IntPtr documentRevisionCollections);
        
        [DllImport("itpmdkapi.dll", EntryPoint="GetDocumentRevision")]
        internal extern static System.IntPtr GetDocumentRevision(System.IntPtr session, ref ObjectRef documentRevision, out System.IntPtr documentRevisionDetails);
        
        /// <summary>
        /// Besides the parent and name, this takes the same stylesheetOrPagestyle string the
        /// collection calls filter on, and an isText BOOL. The new document comes back as a
        /// pointer.
        /// </summary>
        [DllImport("itpmdkapi.dll", EntryPoint="CreateNewDocument")]
        internal extern static System.IntPtr CreateNewDocument(System.IntPtr session, ref ObjectRef parent, [MarshalAs(UnmanagedType.LPWStr)] string name, [MarshalAs(UnmanagedType.LPWStr)] string stylesheetOrPagestyle, [MarshalAs(UnmanagedType.Bool)] bool isText, 
                    out System.IntPtr newDocument);
        
        [DllImport("itpmdkapi.dll", EntryPoint="GetEnvelope")]
        internal extern static System.IntPtr GetEnvelope(System.IntPtr session, ref ObjectRef envelopeRef, out System.IntPtr envelopeData);
        
        /// <summary>
        /// Adds onlyNonInteractive and a status string to the usual recurse and includeDeleted
        /// filters. DocumenttemplateCollection takes the same extra pair in the same order.
        /// </summary>
        [DllImport("itpmdkapi.dll", EntryPoint="EnvelopeCollection")]
        internal extern static System.IntPtr EnvelopeCollection(System.IntPtr session, ref ObjectRef project, [MarshalAs(UnmanagedType.Bool)] bool recurse, [MarshalAs(UnmanagedType.Bool)] bool includeDeleted, [MarshalAs(UnmanagedType.Bool)] bool onlyNonInteractive, 
                    [MarshalAs(UnmanagedType.LPWStr)] string status, out uint size, out System.IntPtr envelopes);
        
        [DllImport("itpmdkapi.dll", EntryPoint="EnvelopeCollectionPath")]
        internal extern static System.IntPtr EnvelopeCollectionPath(System.IntPtr session, [MarshalAs(UnmanagedType.LPWStr)] string projectName, [MarshalAs(UnmanagedType.Bool)] bool includeDeleted, out uint size, out System.IntPtr envelopes);
        
        [DllImport("itpmdkapi.dll", EntryPoint="GetEnvelopeRevision")]
        internal extern static System.IntPtr GetEnvelopeRevision(System.IntPtr session, ref ObjectRef envelopeRevision, out System.IntPtr envelopeRevisionDetails);
        
        [DllImport("itpmdkapi.dll", EntryPoint="EnvelopeRevisionCollection")]
        internal extern static System.IntPtr EnvelopeRevisionCollection(System.IntPtr session, ref ObjectRef project, [MarshalAs(UnmanagedType.Bool)] bool includeDeleted, out uint size, out System.IntPtr envelopeRevisions);
        
        [DllImport("itpmdkapi.dll", EntryPoint="CreateNewEnvelope")]
        internal extern static System.IntPtr CreateNewEnvelope(System.IntPtr session, ref ObjectRef project, [MarshalAs(UnmanagedType.LPWStr)] string name, out System.IntPtr newEnvelope);
        
        /// <summary>
        /// Takes a status string and a TestParametersInterop. RunDocumenttemplate and
        /// PrepareDocumenttemplatecode accept the same parameter type, so one instance can be built
        /// once and passed to any of the three.
        /// </summary>
        [DllImport("itpmdkapi.dll", EntryPoint="PrepareDocumentTemplatePackRun")]
        internal extern static System.IntPtr PrepareDocumentTemplatePackRun(System.IntPtr session, ref ObjectRef documentpacktemplate, [MarshalAs(UnmanagedType.LPWStr)] string status, TestParametersInterop parameters, out System.IntPtr prepareModelData);
        
        /// <summary>
        /// The requested folder type is a ClassIds value marshaled as a 32-bit unsigned integer.
        /// The enum's numeric values are therefore what actually travel to the native side, and
        /// renumbering ClassIds changes what is sent.
        /// </summary>
        [DllImport("itpmdkapi.dll", EntryPoint="FolderCollection")]
        internal extern static System.IntPtr FolderCollection(System.IntPtr session, ref ObjectRef parentfolder, [MarshalAs(UnmanagedType.U4)] ClassIds requestedFolderType, [MarshalAs(UnmanagedType.Bool)] bool includeDeleted, out uint size, out System.IntPtr folders);
        
        [DllImport("itpmdkapi.dll", EntryPoint="FolderCollectionPath")]
        internal extern static System.IntPtr FolderCollectionPath(System.IntPtr session, [MarshalAs(UnmanagedType.LPWStr)] string projectName, [MarshalAs(UnmanagedType.LPWStr)] string path, [MarshalAs(UnmanagedType.U4)] ClassIds requestedFolderType, [MarshalAs(UnmanagedType.Bool)] bool includeDeleted, out uint size, out System.IntPtr folders);
        
        [DllImport("itpmdkapi.dll", EntryPoint="GetFolder")]
        internal extern static System.IntPtr GetFolder(System.IntPtr session, ref ObjectRef folderId, out System.IntPtr folder);
        
        /// <summary>
        /// The xmltype selector is a plain uint with no enum type behind it, so whatever number the
        /// caller passes goes over unchanged. The result is one pointer.
        /// </summary>
        [DllImport("itpmdkapi.dll", EntryPoint="GetDataXML")]
        internal extern static System.IntPtr GetDataXML(System.IntPtr session, uint xmltype, ref ObjectRef contentwizardRevision, out System.IntPtr objRevisionContent);
        
        /// <summary>
        /// Contentwizard, fieldset, form, textblock and view objects each have a folder collection,
        /// by ObjectRef and by path, and a GetXFolder call, alongside their object-level Get,
        /// Collection, revision and CreateNew bindings.
        /// </summary>
        [DllImport("itpmdkapi.dll", EntryPoint="GetContentwizard")]
        internal extern static System.IntPtr GetContentwizard(System.IntPtr session, ref ObjectRef contentwizard, out System.IntPtr contentwizardData);
        
        [DllImport("itpmdkapi.dll", EntryPoint="ContentwizardCollection")]
        internal extern static System.IntPtr ContentwizardCollection(System.IntPtr session, ref ObjectRef parentfolder, [MarshalAs(UnmanagedType.Bool)] bool recurse, [MarshalAs(UnmanagedType.Bool)] bool includeDeleted, out uint size, 
                    out System.IntPtr contentwizards);
        
        /// <summary>
        /// The Path form takes project name and folder path as strings and has no recurse flag,
        /// while ContentwizardCollection above does take recurse.
        /// </summary>
        [DllImport("itpmdkapi.dll", EntryPoint="ContentwizardCollectionPath")]
        internal extern static System.IntPtr ContentwizardCollectionPath(System.IntPtr session, [MarshalAs(UnmanagedType.LPWStr)] string projectName, [MarshalAs(UnmanagedType.LPWStr)] string path, [MarshalAs(UnmanagedType.Bool)] bool includeDeleted, out uint size, out System.IntPtr contentwizards);
        
        [DllImport("itpmdkapi.dll", EntryPoint="ContentwizardFolderCollection")]
        internal extern static System.IntPtr ContentwizardFolderCollection(System.IntPtr session, ref ObjectRef parentfolder, [MarshalAs(UnmanagedType.Bool)] bool includeDeleted, out uint size, out System.IntPtr contentwizardFolders);
        
        [DllImport("itpmdkapi.dll", EntryPoint="ContentwizardFolderCollectionPath")]
        internal extern static System.IntPtr ContentwizardFolderCollectionPath(System.IntPtr session, [MarshalAs(UnmanagedType.LPWStr)] string projectName, [MarshalAs(UnmanagedType.LPWStr)] string path, [MarshalAs(UnmanagedType.Bool)] bool includeDeleted, 
                    out uint size, out System.IntPtr contentwizardFolders);
        
        [DllImport("itpmdkapi.dll", EntryPoint="GetContentwizardRevision")]
        internal extern static System.IntPtr GetContentwizardRevision(System.IntPtr session, ref ObjectRef contentwizardRevision, out System.IntPtr contentwizardRevisionDetails);
        
        [DllImport("itpmdkapi.dll", EntryPoint="ContentwizardRevisionCollection")]
        internal extern static System.IntPtr ContentwizardRevisionCollection(System.IntPtr session, ref ObjectRef parent, [MarshalAs(UnmanagedType.Bool)] bool includeDeleted, out uint size, out System.IntPtr contentwizardRevisionCollections);
        
        /// <summary>
        /// The parent here is a folder-style reference named parent rather than a project, and the
        /// new content wizard comes back as a pointer.
        /// </summary>
        [DllImport("itpmdkapi.dll", EntryPoint="CreateNewContentwizard")]
        internal extern static System.IntPtr CreateNewContentwizard(System.IntPtr session, ref ObjectRef parent, [MarshalAs(UnmanagedType.LPWStr)] string name, out System.IntPtr newCw);
        
        [DllImport("itpmdkapi.dll", EntryPoint="GetContentwizardFolder")]
        internal extern static System.IntPtr GetContentwizardFolder(System.IntPtr session, ref ObjectRef folderId, out System.IntPtr folder);
        
        [DllImport("itpmdkapi.dll", EntryPoint="GetDatabackbone")]
        internal extern static System.IntPtr GetDatabackbone(System.IntPtr session, ref ObjectRef databackbone, out System.IntPtr databackboneData);
        
        [DllImport("itpmdkapi.dll", EntryPoint="GetDatabackboneRevision")]
        internal extern static System.IntPtr GetDatabackboneRevision(System.IntPtr session, ref ObjectRef databackboneRevision, out System.IntPtr databackboneRevisionDetails);
        
        [DllImport("itpmdkapi.dll", EntryPoint="DatabackboneRevisionCollection")]
        internal extern static System.IntPtr DatabackboneRevisionCollection(System.IntPtr session, ref ObjectRef parent, [MarshalAs(UnmanagedType.Bool)] bool includeDeleted, out uint size, out System.IntPtr databackboneRevisionCollections);
        
        /// <summary>
        /// The project's databackbone reference is written straight into the caller's ObjectRef.
        /// GetDatabackbone and DatabackboneRevisionSetTestdata then take such a reference.
        /// </summary>
        [DllImport("itpmdkapi.dll", EntryPoint="DatabackboneOfProject")]
        internal extern static System.IntPtr DatabackboneOfProject(System.IntPtr session, ref ObjectRef project, out ObjectRef dbbRef);
        
        /// <summary>
        /// Test data goes in through a DataBuffer passed by ref, next to a signed genId, and the
        /// stored result comes back as a pointer. SaveResourceRevision, SaveObjectRevision and
        /// CreateNewMetadata pass their content the same ref DataBuffer way.
        /// </summary>
        [DllImport("itpmdkapi.dll", EntryPoint="DatabackboneRevisionSetTestdata")]
        internal extern static System.IntPtr DatabackboneRevisionSetTestdata(System.IntPtr session, ref ObjectRef dbbRef, int genId, ref DataBuffer testdataContent, out System.IntPtr testData);

        [DllImport("itpmdkapi.dll", EntryPoint="GetTestdata")]
        internal extern static System.IntPtr GetTestdata(System.IntPtr session, ref ObjectRef testdataRef, out System.IntPtr testdataData);
        
        [DllImport("itpmdkapi.dll", EntryPoint="TestDataCollection")]
        internal extern static System.IntPtr TestDataCollection(System.IntPtr session, ref ObjectRef parent, [MarshalAs(UnmanagedType.Bool)] bool includeDeleted, out uint size, out System.IntPtr testdatacollection);
        
        [DllImport("itpmdkapi.dll", EntryPoint="SyncDatabackbone")]
        internal extern static System.IntPtr SyncDatabackbone(System.IntPtr session, ref ObjectRef dbbRef, SyncProject syncPrj);
        
        /// <summary>
        /// Names the project by string rather than by ObjectRef and adds a level string. The output
        /// is a single raw pointer with no count beside it.
        /// </summary>
        [DllImport("itpmdkapi.dll", EntryPoint="ProjectDatabackboneGetXsd")]
        internal extern static System.IntPtr ProjectDatabackboneGetXsd(System.IntPtr session, [MarshalAs(UnmanagedType.LPWStr)] string projectName, [MarshalAs(UnmanagedType.LPWStr)] string level, out System.IntPtr xsdzip);
        
        /// <summary>
        /// AvailableTextblocks, AvailableQForms, AvailableViews and AvailableFields share one
        /// signature, down to the output pointer being named textblocks in all four. Only the entry
        /// point differs, so the kind of element behind the pointer depends on which one was
        /// called.
        /// </summary>
        [DllImport("itpmdkapi.dll", EntryPoint="AvailableTextblocks")]
        internal extern static System.IntPtr AvailableTextblocks(System.IntPtr session, ref ObjectRef editRevision, out uint count, out System.IntPtr textblocks);
        
        [DllImport("itpmdkapi.dll", EntryPoint="AvailableQForms")]
        internal extern static System.IntPtr AvailableQForms(System.IntPtr session, ref ObjectRef editRevision, out uint count, out System.IntPtr textblocks);
        
        [DllImport("itpmdkapi.dll", EntryPoint="AvailableViews")]
        internal extern static System.IntPtr AvailableViews(System.IntPtr session, ref ObjectRef editRevision, out uint count, out System.IntPtr textblocks);
        
        [DllImport("itpmdkapi.dll", EntryPoint="AvailableFields")]
        internal extern static System.IntPtr AvailableFields(System.IntPtr session, ref ObjectRef editRevision, out uint count, out System.IntPtr textblocks);
        
        [DllImport("itpmdkapi.dll", EntryPoint="GetFieldset")]
        internal extern static System.IntPtr GetFieldset(System.IntPtr session, ref ObjectRef fieldset, out System.IntPtr fieldsetData);
        
        [DllImport("itpmdkapi.dll", EntryPoint="FieldsetCollection")]
        internal extern static System.IntPtr FieldsetCollection(System.IntPtr session, ref ObjectRef parentfolder, [MarshalAs(UnmanagedType.Bool)] bool recurse, [MarshalAs(UnmanagedType.Bool)] bool includeDeleted, out uint size, 
                    out System.IntPtr fieldsets);
        
        /// <summary>
        /// Unlike the other Path collections for folder-held objects, this one keeps a recurse flag
        /// between path and includeDeleted, so argument order differs from
        /// ContentwizardCollectionPath.
        /// </summary>
        [DllImport("itpmdkapi.dll", EntryPoint="FieldsetCollectionPath")]
        internal extern static System.IntPtr FieldsetCollectionPath(System.IntPtr session, [MarshalAs(UnmanagedType.LPWStr)] string projectName, [MarshalAs(UnmanagedType.LPWStr)] string path, [MarshalAs(UnmanagedType.Bool)] bool recurse, [MarshalAs(UnmanagedType.Bool)] bool includeDeleted, 
                    out uint size, out System.IntPtr fieldsets);
        
        [DllImport("itpmdkapi.dll", EntryPoint="FieldsetFolderCollection")]
        internal extern static System.IntPtr FieldsetFolderCollection(System.IntPtr session, ref ObjectRef parentfolder, [MarshalAs(UnmanagedType.Bool)] bool includeDeleted, out uint size, out System.IntPtr fieldsetFolders);
        
        [DllImport("itpmdkapi.dll", EntryPoint="FieldsetFolderCollectionPath")]
        internal extern static System.IntPtr FieldsetFolderCollectionPath(System.IntPtr session, [MarshalAs(UnmanagedType.LPWStr)] string projectName, [MarshalAs(UnmanagedType.LPWStr)] string path, [MarshalAs(UnmanagedType.Bool)] bool includeDeleted, 
                    out uint size, out System.IntPtr fieldsetFolders);
        
        [DllImport("itpmdkapi.dll", EntryPoint="GetFieldsetRevision")]
        internal extern static System.IntPtr GetFieldsetRevision(System.IntPtr session, ref ObjectRef fieldsetRevision, out System.IntPtr fieldsetRevisionDetails);
        
        [DllImport("itpmdkapi.dll", EntryPoint="FieldsetRevisionCollection")]
        internal extern static System.IntPtr FieldsetRevisionCollection(System.IntPtr session, ref ObjectRef parent, [MarshalAs(UnmanagedType.Bool)] bool includeDeleted, out uint size, out System.IntPtr fieldsetRevisionCollections);
        
        /// <summary>
        /// Takes only a parent and returns a count plus pointer, with no includeDeleted filter.
        /// </summary>
        [DllImport("itpmdkapi.dll", EntryPoint="FieldCollection")]
        internal extern static System.IntPtr FieldCollection(System.IntPtr session, ref ObjectRef parent, out uint size, out System.IntPtr fieldCollection);
        
        [DllImport("itpmdkapi.dll", EntryPoint="CreateNewFieldset")]
        internal extern static System.IntPtr CreateNewFieldset(System.IntPtr session, ref ObjectRef parent, [MarshalAs(UnmanagedType.LPWStr)] string name, [MarshalAs(UnmanagedType.Bool)] bool isStatus, out System.IntPtr newFsd);
        
        /// <summary>
        /// Reading gives a pointer to native content. SaveFieldsetRevision below accepts only a
        /// FieldsetContentInterop object, so content read here has to be put into that type before
        /// it can be written back.
        /// </summary>
        [DllImport("itpmdkapi.dll", EntryPoint="FieldsetRevisionContent")]
        internal extern static System.IntPtr FieldsetRevisionContent(System.IntPtr session, ref ObjectRef fieldsetrevision, out System.IntPtr fieldCollection);
        
        [DllImport("itpmdkapi.dll", EntryPoint="SaveFieldsetRevision")]
        internal extern static System.IntPtr SaveFieldsetRevision(System.IntPtr session, ref ObjectRef fieldsetrevision, FieldsetContentInterop fieldsetContent);
        
        [DllImport("itpmdkapi.dll", EntryPoint="GetFieldsetFolder")]
        internal extern static System.IntPtr GetFieldsetFolder(System.IntPtr session, ref ObjectRef folderId, out System.IntPtr folder);
        
        /// <summary>
        /// The form bindings mark their counts with MarshalAs(U4). A uint already marshals as a
        /// 4-byte unsigned integer, so this behaves the same as the unmarked counts elsewhere.
        /// </summary>
        [DllImport("itpmdkapi.dll", EntryPoint="FormFolderCollection")]
        internal extern static System.IntPtr FormFolderCollection(System.IntPtr session, ref ObjectRef parentfolder, [MarshalAs(UnmanagedType.Bool)] bool includeDeleted, [MarshalAs(UnmanagedType.U4)] out uint size, out System.IntPtr formFolders);
        
        [DllImport("itpmdkapi.dll", EntryPoint="FormFolderCollectionPath")]
        internal extern static System.IntPtr FormFolderCollectionPath(System.IntPtr session, [MarshalAs(UnmanagedType.LPWStr)] string projectName, [MarshalAs(UnmanagedType.LPWStr)] string path, [MarshalAs(UnmanagedType.Bool)] bool includeDeleted, 
                    [MarshalAs(UnmanagedType.U4)] out uint size, out System.IntPtr formFolders);
        
        [DllImport("itpmdkapi.dll", EntryPoint="FormCollection")]
        internal extern static System.IntPtr FormCollection(System.IntPtr session, ref ObjectRef parentfolder, [MarshalAs(UnmanagedType.Bool)] bool recurse, [MarshalAs(UnmanagedType.Bool)] bool includeDeleted, [MarshalAs(UnmanagedType.U4)] out uint size, 
                    out System.IntPtr forms);
        
        [DllImport("itpmdkapi.dll", EntryPoint="FormCollectionPath")]
        internal extern static System.IntPtr FormCollectionPath(System.IntPtr session, [MarshalAs(UnmanagedType.LPWStr)] string projectName, [MarshalAs(UnmanagedType.LPWStr)] string path, [MarshalAs(UnmanagedType.Bool)] bool includeDeleted, [MarshalAs(UnmanagedType.U4)] out uint size, 
                    out System.IntPtr forms);
        
        [DllImport("itpmdkapi.dll", EntryPoint="GetForm")]
        internal extern static System.IntPtr GetForm(System.IntPtr session, ref ObjectRef form, out System.IntPtr fromData);
        
        [DllImport("itpmdkapi.dll", EntryPoint="GetFormRevision")]
        internal extern static System.IntPtr GetFormRevision(System.IntPtr session, ref ObjectRef formRevision, out System.IntPtr formRevisionDetails);
        
        [DllImport("itpmdkapi.dll", EntryPoint="FormRevisionCollection")]
        internal extern static System.IntPtr FormRevisionCollection(System.IntPtr session, ref ObjectRef parent, [MarshalAs(UnmanagedType.Bool)] bool includeDeleted, [MarshalAs(UnmanagedType.U4)] out uint size, out System.IntPtr formRevisionCollections);
        
        /// <summary>
        /// The isQForm BOOL is the only thing that separates the two kinds of form this call can
        /// create. The new form is returned as a pointer.
        /// </summary>
        [DllImport("itpmdkapi.dll", EntryPoint="CreateNewForm")]
        internal extern static System.IntPtr CreateNewForm(System.IntPtr session, ref ObjectRef parent, [MarshalAs(UnmanagedType.LPWStr)] string name, [MarshalAs(UnmanagedType.Bool)] bool isQForm, out System.IntPtr newForm);
        
        [DllImport("itpmdkapi.dll", EntryPoint="GetFormFolder")]
        internal extern static System.IntPtr GetFormFolder(System.IntPtr session, ref ObjectRef folderId, out System.IntPtr folder);
        
        /// <summary>
        /// SetDescriptionOnObject has no output parameter beyond its IntPtr result. SetNameOnObject
        /// also writes resObj as a pointer.
        /// </summary>
        [DllImport("itpmdkapi.dll", EntryPoint="SetDescriptionOnObject")]
        internal extern static System.IntPtr SetDescriptionOnObject(System.IntPtr session, ref ObjectRef objRef, [MarshalAs(UnmanagedType.LPWStr)] string description);
        
        [DllImport("itpmdkapi.dll", EntryPoint="SetNameOnObject")]
        internal extern static System.IntPtr SetNameOnObject(System.IntPtr session, ref ObjectRef objRef, [MarshalAs(UnmanagedType.LPWStr)] string name, out System.IntPtr resObj);
        
        /// <summary>
        /// Takes a revision reference by ref and writes the matching object reference into an out
        /// ObjectRef, so both sides of the mapping are plain values.
        /// </summary>
        [DllImport("itpmdkapi.dll", EntryPoint="GetObjectFromRevision")]
        internal extern static System.IntPtr GetObjectFromRevision(System.IntPtr session, ref ObjectRef objRev, out ObjectRef obj);
        
        /// <summary>
        /// Both clipboard calls take the object count as a signed int, unlike the uint counts used
        /// elsewhere, so a caller holding a uint has to convert it. The objects themselves sit at
        /// the given pointer in unmanaged memory the caller prepares.
        /// </summary>
        [DllImport("itpmdkapi.dll", EntryPoint="TransferPutOnClipboardForCut")]
        internal extern static System.IntPtr TransferPutOnClipboardForCut(System.IntPtr session, int numberOfObjects, System.IntPtr objects);
        
        [DllImport("itpmdkapi.dll", EntryPoint="TransferPutOnClipboardForCopy")]
        internal extern static System.IntPtr TransferPutOnClipboardForCopy(System.IntPtr session, int numberOfObjects, System.IntPtr objects);
        
        /// <summary>
        /// The paste call carries only the target and no object list. Whatever it pastes must come
        /// from state outside its arguments, such as what a preceding TransferPutOnClipboard call
        /// supplied.
        /// </summary>
        [DllImport("itpmdkapi.dll", EntryPoint="TransferPaste")]
        internal extern static System.IntPtr TransferPaste(System.IntPtr session, ref ObjectRef target);
        
        /// <summary>
        /// Reports through a BOOL converted to a managed bool and a raw message pointer for the
        /// same target TransferPaste takes, so a caller can check before pasting.
        /// </summary>
        [DllImport("itpmdkapi.dll", EntryPoint="GetPasteWarning")]
        internal extern static System.IntPtr GetPasteWarning(System.IntPtr session, ref ObjectRef target, [MarshalAs(UnmanagedType.Bool)] out bool warningPresent, out System.IntPtr message);
        
        /// <summary>
        /// Takes the source by ref and writes the reference of the created copy into an out
        /// ObjectRef.
        /// </summary>
        [DllImport("itpmdkapi.dll", EntryPoint="MakeCopyHere")]
        internal extern static System.IntPtr MakeCopyHere(System.IntPtr session, ref ObjectRef source, out ObjectRef copy);
        
        /// <summary>
        /// The synchronous BOOL is the only argument besides the session.
        /// </summary>
        [DllImport("itpmdkapi.dll", EntryPoint="Purge")]
        internal extern static System.IntPtr Purge(System.IntPtr session, [MarshalAs(UnmanagedType.Bool)] bool synchronous);
        
        [DllImport("itpmdkapi.dll", EntryPoint="SetLanguage")]
        internal extern static System.IntPtr SetLanguage(System.IntPtr session, [MarshalAs(UnmanagedType.LPWStr)] string language);
        
        /// <summary>
        /// WriteLog, WriteLogLine and WriteLogMsg take the message as a BSTR. The marshaller
        /// allocates a BSTR copy of the managed string for the call and frees it afterwards. None
        /// of the three takes a session. WriteLogMsg adds an always BOOL ahead of the message.
        /// </summary>
        [DllImport("itpmdkapi.dll", EntryPoint="WriteLog")]
        internal extern static System.IntPtr WriteLog([MarshalAs(UnmanagedType.BStr)] string message);
        
        [DllImport("itpmdkapi.dll", EntryPoint="WriteLogLine")]
        internal extern static System.IntPtr WriteLogLine([MarshalAs(UnmanagedType.BStr)] string message);
        
        [DllImport("itpmdkapi.dll", EntryPoint="WriteLogMsg")]
        internal extern static System.IntPtr WriteLogMsg([MarshalAs(UnmanagedType.Bool)] bool always, [MarshalAs(UnmanagedType.BStr)] string message);
        
        /// <summary>
        /// RepositorySettings is passed by ref, so it goes both ways: what the caller set is
        /// visible to the native side, and what the native side writes ends up back in the caller's
        /// variable. No session is needed.
        /// </summary>
        [DllImport("itpmdkapi.dll", EntryPoint="GetSettings")]
        internal extern static System.IntPtr GetSettings(ref RepositorySettings settings);
        
        [DllImport("itpmdkapi.dll", EntryPoint="GetDocumenttemplate")]
        internal extern static System.IntPtr GetDocumenttemplate(System.IntPtr session, ref ObjectRef documenttemplateRef, out System.IntPtr documenttemplate);
        
        [DllImport("itpmdkapi.dll", EntryPoint="DocumenttemplateCollection")]
        internal extern static System.IntPtr DocumenttemplateCollection(System.IntPtr session, ref ObjectRef project, [MarshalAs(UnmanagedType.Bool)] bool recurse, [MarshalAs(UnmanagedType.Bool)] bool includeDeleted, [MarshalAs(UnmanagedType.Bool)] bool onlyNonInteractive, 
                    [MarshalAs(UnmanagedType.LPWStr)] string status, out uint size, out System.IntPtr documenttemplates);
        
        [DllImport("itpmdkapi.dll", EntryPoint="DocumenttemplateCollectionPath")]
        internal extern static System.IntPtr DocumenttemplateCollectionPath(System.IntPtr session, [MarshalAs(UnmanagedType.LPWStr)] string projectName, [MarshalAs(UnmanagedType.Bool)] bool includeDeleted, out uint size, out System.IntPtr documenttemplates);
        
        /// <summary>
        /// The parameter names here read logicalModelRevision even though the entry point is
        /// GetDocumenttemplateRevision. The binding matches by entry point only, so the names have
        /// no effect on the call.
        /// </summary>
        [DllImport("itpmdkapi.dll", EntryPoint="GetDocumenttemplateRevision")]
        internal extern static System.IntPtr GetDocumenttemplateRevision(System.IntPtr session, ref ObjectRef logicalModelRevision, out System.IntPtr logicalModelRevisionDetails);
        
        [DllImport("itpmdkapi.dll", EntryPoint="DocumenttemplateRevisionCollection")]
        internal extern static System.IntPtr DocumenttemplateRevisionCollection(System.IntPtr session, ref ObjectRef project, [MarshalAs(UnmanagedType.Bool)] bool includeDeleted, out uint size, out System.IntPtr documenttemplates);
        
        /// <summary>
        /// Unlike the other CreateNew calls, this also takes a description, a revision title and a
        /// DocumenttemplateRevisionInterop at creation time. Revision content is therefore supplied
        /// together with the name, and the result is a pointer.
        /// </summary>
        [DllImport("itpmdkapi.dll", EntryPoint="CreateNewDocumenttemplate")]
        internal extern static System.IntPtr CreateNewDocumenttemplate(System.IntPtr session, ref ObjectRef project, [MarshalAs(UnmanagedType.LPWStr)] string name, [MarshalAs(UnmanagedType.LPWStr)] string description, 
                    [MarshalAs(UnmanagedType.LPWStr)] string revisionTitle, DocumenttemplateRevisionInterop newRevision, out System.IntPtr newDocumenttemplate);
        
        [DllImport("itpmdkapi.dll", EntryPoint="CreateNewDocumenttemplateFromObject")]
        internal extern static System.IntPtr CreateNewDocumenttemplateFromObject(System.IntPtr session, ref ObjectRef objectRef, out System.IntPtr newDocumenttemplate);
        
        /// <summary>
        /// generationId goes in and genId comes out as separate 32-bit values. SaveResourceRevision
        /// and SaveObjectRevision use the same in-and-out pair of generation numbers around their
        /// content.
        /// </summary>
        [DllImport("itpmdkapi.dll", EntryPoint="SaveDocumenttemplateRevision")]
        internal extern static System.IntPtr SaveDocumenttemplateRevision(System.IntPtr session, ref ObjectRef documenttemplateRevision, uint generationId, DocumenttemplateRevisionInterop documenttemplateContent, out uint genId);
        
        [DllImport("itpmdkapi.dll", EntryPoint="RunDocumenttemplate")]
        internal extern static System.IntPtr RunDocumenttemplate(System.IntPtr session, ref ObjectRef documenttemplate, [MarshalAs(UnmanagedType.LPWStr)] string status, TestParametersInterop parameters, 
                    out System.IntPtr testModelData);
        
        /// <summary>
        /// Keyed by an arbitrary ObjectRef rather than a project, filtered by a status string and
        /// includeDeleted, and returning the usual count and pointer.
        /// </summary>
        [DllImport("itpmdkapi.dll", EntryPoint="DocumenttemplateCollectionUsing")]
        internal extern static System.IntPtr DocumenttemplateCollectionUsing(System.IntPtr session, ref ObjectRef objectref, [MarshalAs(UnmanagedType.LPWStr)] string status, [MarshalAs(UnmanagedType.Bool)] bool includeDeleted, out uint size, 
                    out System.IntPtr documenttemplates);
        
        [DllImport("itpmdkapi.dll", EntryPoint="PrepareDocumenttemplatecode")]
        internal extern static System.IntPtr PrepareDocumenttemplatecode(System.IntPtr session, ref ObjectRef documenttemplate, [MarshalAs(UnmanagedType.LPWStr)] string status, TestParametersInterop parameters, out System.IntPtr prepareModelData);
        
        [DllImport("itpmdkapi.dll", EntryPoint="GetLibrary")]
        internal extern static System.IntPtr GetLibrary(System.IntPtr session, ref ObjectRef libraryRef, out System.IntPtr libraryData);
        
        [DllImport("itpmdkapi.dll", EntryPoint="LibraryCollection")]
        internal extern static System.IntPtr LibraryCollection(System.IntPtr session, ref ObjectRef project, [MarshalAs(UnmanagedType.Bool)] bool recurse, [MarshalAs(UnmanagedType.Bool)] bool includeDeleted, out uint size, out System.IntPtr libraries);
        
        [DllImport("itpmdkapi.dll", EntryPoint="LibraryCollectionPath")]
        internal extern static System.IntPtr LibraryCollectionPath(System.IntPtr session, [MarshalAs(UnmanagedType.LPWStr)] string projectName, [MarshalAs(UnmanagedType.Bool)] bool includeDeleted, out uint size, out System.IntPtr libraries);
        
        [DllImport("itpmdkapi.dll", EntryPoint="GetLibraryRevision")]
        internal extern static System.IntPtr GetLibraryRevision(System.IntPtr session, ref ObjectRef libraryRevision, out System.IntPtr libraryRevisionDetails);
        
        [DllImport("itpmdkapi.dll", EntryPoint="LibraryRevisionCollection")]
        internal extern static System.IntPtr LibraryRevisionCollection(System.IntPtr session, ref ObjectRef project, [MarshalAs(UnmanagedType.Bool)] bool includeDeleted, out uint size, out System.IntPtr libraryRevisions);
        
        /// <summary>
        /// Besides name and extension strings, a new library takes a uint level that is forwarded
        /// unchanged. The new library comes back as a pointer.
        /// </summary>
        [DllImport("itpmdkapi.dll", EntryPoint="CreateNewLibrary")]
        internal extern static System.IntPtr CreateNewLibrary(System.IntPtr session, ref ObjectRef project, [MarshalAs(UnmanagedType.LPWStr)] string name, [MarshalAs(UnmanagedType.LPWStr)] string extension, uint level, 
                    out System.IntPtr newLibrary);
        
        [DllImport("itpmdkapi.dll", EntryPoint="AvailableLibraryFunctions")]
        internal extern static System.IntPtr AvailableLibraryFunctions(System.IntPtr session, ref ObjectRef project, out uint count, out System.IntPtr functions);
        
        /// <summary>
        /// Takes no ObjectRef, so messages are listed for the session as a whole, with a single
        /// BOOL deciding whether read messages are included.
        /// </summary>
        [DllImport("itpmdkapi.dll", EntryPoint="GetMessageCollection")]
        internal extern static System.IntPtr GetMessageCollection(System.IntPtr session, [MarshalAs(UnmanagedType.Bool)] bool includeReadMessages, out uint count, out System.IntPtr msgs);
        
        /// <summary>
        /// The message is identified by an ObjectRef, and the updated message comes back as a
        /// pointer.
        /// </summary>
        [DllImport("itpmdkapi.dll", EntryPoint="SetMessageAsRead")]
        internal extern static System.IntPtr SetMessageAsRead(System.IntPtr session, ref ObjectRef msgid, out System.IntPtr msg);
        
        [DllImport("itpmdkapi.dll", EntryPoint="GetOutputchannel")]
        internal extern static System.IntPtr GetOutputchannel(System.IntPtr session, ref ObjectRef outputchannelRef, out System.IntPtr outputchannelData);
        
        [DllImport("itpmdkapi.dll", EntryPoint="OutputchannelCollection")]
        internal extern static System.IntPtr OutputchannelCollection(System.IntPtr session, ref ObjectRef project, [MarshalAs(UnmanagedType.Bool)] bool recurse, [MarshalAs(UnmanagedType.Bool)] bool includeDeleted, out uint size, 
                    out System.IntPtr outputchannels);
        
        [DllImport("itpmdkapi.dll", EntryPoint="OutputchannelCollectionPath")]
        internal extern static System.IntPtr OutputchannelCollectionPath(System.IntPtr session, [MarshalAs(UnmanagedType.LPWStr)] string projectName, [MarshalAs(UnmanagedType.Bool)] bool includeDeleted, out uint size, out System.IntPtr outputchannels);
        
        [DllImport("itpmdkapi.dll", EntryPoint="GetOutputchannelRevision")]
        internal extern static System.IntPtr GetOutputchannelRevision(System.IntPtr session, ref ObjectRef outputchannelRevision, out System.IntPtr outputchannelRevisionDetails);
        
        [DllImport("itpmdkapi.dll", EntryPoint="OutputchannelRevisionCollection")]
        internal extern static System.IntPtr OutputchannelRevisionCollection(System.IntPtr session, ref ObjectRef project, [MarshalAs(UnmanagedType.Bool)] bool includeDeleted, out uint size, out System.IntPtr outputchannelRevisions);
        
        /// <summary>
        /// The LockedByUser variants for outputchannels, quickdocuments, staticdocuments and
        /// textblocks take no ObjectRef or project name. Their only filter is a thisuser BOOL.
        /// </summary>
        [DllImport("itpmdkapi.dll", EntryPoint="OutputchannelCollectionLockedByUser")]
        internal extern static System.IntPtr OutputchannelCollectionLockedByUser(System.IntPtr session, [MarshalAs(UnmanagedType.Bool)] bool thisuser, out uint size, out System.IntPtr outputchannels);
        
        [DllImport("itpmdkapi.dll", EntryPoint="CreateNewOutputchannel")]
        internal extern static System.IntPtr CreateNewOutputchannel(System.IntPtr session, ref ObjectRef project, [MarshalAs(UnmanagedType.LPWStr)] string name, out System.IntPtr newOutputchannel);
        
        [DllImport("itpmdkapi.dll", EntryPoint="GetQuickdocument")]
        internal extern static System.IntPtr GetQuickdocument(System.IntPtr session, ref ObjectRef quickdocumentRef, out System.IntPtr quickdocumentData);
        
        [DllImport("itpmdkapi.dll", EntryPoint="QuickdocumentCollection")]
        internal extern static System.IntPtr QuickdocumentCollection(System.IntPtr session, ref ObjectRef project, [MarshalAs(UnmanagedType.Bool)] bool recurse, [MarshalAs(UnmanagedType.Bool)] bool includeDeleted, out uint size, 
                    out System.IntPtr quickdocuments);
        
        [DllImport("itpmdkapi.dll", EntryPoint="QuickdocumentCollectionPath")]
        internal extern static System.IntPtr QuickdocumentCollectionPath(System.IntPtr session, [MarshalAs(UnmanagedType.LPWStr)] string projectName, [MarshalAs(UnmanagedType.Bool)] bool includeDeleted, out uint size, out System.IntPtr quickdocuments);

        [DllImport("itpmdkapi.dll", EntryPoint="GetQuickdocumentRevision")]
        internal extern static System.IntPtr GetQuickdocumentRevision(System.IntPtr session, ref ObjectRef quickdocumentRevision, out System.IntPtr quickdocumentRevisionDetails);
        
        [DllImport("itpmdkapi.dll", EntryPoint="QuickdocumentRevisionCollection")]
        internal extern static System.IntPtr QuickdocumentRevisionCollection(System.IntPtr session, ref ObjectRef project, [MarshalAs(UnmanagedType.Bool)] bool includeDeleted, out uint size, out System.IntPtr quickdocumentRevisions);
        
        [DllImport("itpmdkapi.dll", EntryPoint="QuickdocumentCollectionLockedByUser")]
        internal extern static System.IntPtr QuickdocumentCollectionLockedByUser(System.IntPtr session, [MarshalAs(UnmanagedType.Bool)] bool thisuser, out uint size, out System.IntPtr quickdocuments);
        
        /// <summary>
        /// Quickdocuments, staticdocuments and libraries take an extension string at creation.
        /// Resources take a resourceType string in the same position.
        /// </summary>
        [DllImport("itpmdkapi.dll", EntryPoint="CreateNewQuickdocument")]
        internal extern static System.IntPtr CreateNewQuickdocument(System.IntPtr session, ref ObjectRef project, [MarshalAs(UnmanagedType.LPWStr)] string name, [MarshalAs(UnmanagedType.LPWStr)] string extension, out System.IntPtr newQuickdocument);
        
        [DllImport("itpmdkapi.dll", EntryPoint="GetResource")]
        internal extern static System.IntPtr GetResource(System.IntPtr session, ref ObjectRef resourceRef, out System.IntPtr resourceData);
        
        [DllImport("itpmdkapi.dll", EntryPoint="ResourceCollection")]
        internal extern static System.IntPtr ResourceCollection(System.IntPtr session, ref ObjectRef project, [MarshalAs(UnmanagedType.Bool)] bool recurse, [MarshalAs(UnmanagedType.Bool)] bool includeDeleted, out uint size, 
                    out System.IntPtr recources);
        
        [DllImport("itpmdkapi.dll", EntryPoint="ResourceCollectionPath")]
        internal extern static System.IntPtr ResourceCollectionPath(System.IntPtr session, [MarshalAs(UnmanagedType.LPWStr)] string projectName, [MarshalAs(UnmanagedType.Bool)] bool includeDeleted, out uint size, out System.IntPtr resources);
        
        [DllImport("itpmdkapi.dll", EntryPoint="GetResourceRevision")]
        internal extern static System.IntPtr GetResourceRevision(System.IntPtr session, ref ObjectRef resourceRevision, out System.IntPtr resourceRevisionDetails);
        
        [DllImport("itpmdkapi.dll", EntryPoint="ResourceRevisionCollection")]
        internal extern static System.IntPtr ResourceRevisionCollection(System.IntPtr session, ref ObjectRef project, [MarshalAs(UnmanagedType.Bool)] bool includeDeleted, out uint size, out System.IntPtr resourceRevisions);
        
        [DllImport("itpmdkapi.dll", EntryPoint="CreateNewResource")]
        internal extern static System.IntPtr CreateNewResource(System.IntPtr session, ref ObjectRef project, [MarshalAs(UnmanagedType.LPWStr)] string name, [MarshalAs(UnmanagedType.LPWStr)] string resourceType, out System.IntPtr newResource);
        
        /// <summary>
        /// Content goes in as a ref DataBuffer together with contentGenId, and genId comes back as
        /// a separate 32-bit value. fileExtension and valid follow the out parameter, so this
        /// argument order differs from SaveObjectRevision, which ends with the out values.
        /// </summary>
        [DllImport("itpmdkapi.dll", EntryPoint="SaveResourceRevision")]
        internal extern static System.IntPtr SaveResourceRevision(System.IntPtr session, ref ObjectRef objRevRef, [MarshalAs(UnmanagedType.U4)] uint contentGenId, ref DataBuffer newContent, [MarshalAs(UnmanagedType.U4)] out uint genId, 
                    [MarshalAs(UnmanagedType.LPWStr)] string fileExtension, [MarshalAs(UnmanagedType.Bool)] bool valid);
        
        [DllImport("itpmdkapi.dll", EntryPoint="GetLetterbook")]
        internal extern static System.IntPtr GetLetterbook(System.IntPtr session, ref ObjectRef letterbookRef, out System.IntPtr letterbookData);
        
        /// <summary>
        /// Filters by a status string as EnvelopeCollection does, but without the
        /// onlyNonInteractive flag.
        /// </summary>
        [DllImport("itpmdkapi.dll", EntryPoint="LetterbookCollection")]
        internal extern static System.IntPtr LetterbookCollection(System.IntPtr session, ref ObjectRef project, [MarshalAs(UnmanagedType.Bool)] bool recurse, [MarshalAs(UnmanagedType.Bool)] bool includeDeleted, 
                    [MarshalAs(UnmanagedType.LPWStr)] string status, out uint size, out System.IntPtr letterbooks);
        
        [DllImport("itpmdkapi.dll", EntryPoint="LetterbookCollectionPath")]
        internal extern static System.IntPtr LetterbookCollectionPath(System.IntPtr session, [MarshalAs(UnmanagedType.LPWStr)] string projectName, [MarshalAs(UnmanagedType.Bool)] bool includeDeleted, out uint size, out System.IntPtr letterbooks);
        
        [DllImport("itpmdkapi.dll", EntryPoint="GetLetterbookRevision")]
        internal extern static System.IntPtr GetLetterbookRevision(System.IntPtr session, ref ObjectRef letterbookRevision, out System.IntPtr letterbookRevisionDetails);
        
        [DllImport("itpmdkapi.dll", EntryPoint="LetterbookRevisionCollection")]
        internal extern static System.IntPtr LetterbookRevisionCollection(System.IntPtr session, ref ObjectRef project, [MarshalAs(UnmanagedType.Bool)] bool includeDeleted, out uint size, out System.IntPtr letterbookRevisions);
        
        [DllImport("itpmdkapi.dll", EntryPoint="CreateNewLetterbook")]
        internal extern static System.IntPtr CreateNewLetterbook(System.IntPtr session, ref ObjectRef project, [MarshalAs(UnmanagedType.LPWStr)] string name, out System.IntPtr newLetterbook);
        
        /// <summary>
        /// The collection is keyed by a parent folder and takes recurse. The Path form that follows
        /// takes project name and path but no recurse.
        /// </summary>
        [DllImport("itpmdkapi.dll", EntryPoint="MastertemplatecodeCollection")]
        internal extern static System.IntPtr MastertemplatecodeCollection(System.IntPtr session, ref ObjectRef parentfolder, [MarshalAs(UnmanagedType.Bool)] bool recurse, [MarshalAs(UnmanagedType.Bool)] bool includeDeleted, 
                    out uint size, out System.IntPtr mastertemplatecodes);
        
        [DllImport("itpmdkapi.dll", EntryPoint="MastertemplatecodeCollectionPath")]
        internal extern static System.IntPtr MastertemplatecodeCollectionPath(System.IntPtr session, [MarshalAs(UnmanagedType.LPWStr)] string projectName, [MarshalAs(UnmanagedType.LPWStr)] string path, [MarshalAs(UnmanagedType.Bool)] bool includeDeleted, 
                    out uint size, out System.IntPtr mastertemplatecodes);
        
        [DllImport("itpmdkapi.dll", EntryPoint="MastertemplatecodeRevisionCollection")]
        internal extern static System.IntPtr MastertemplatecodeRevisionCollection(System.IntPtr session, ref ObjectRef mtc, [MarshalAs(UnmanagedType.Bool)] bool includeDeleted, out uint size, out System.IntPtr mastertemplatecodeRevisionCollections);
        
        [DllImport("itpmdkapi.dll", EntryPoint="GetMastertemplatecodeRevision")]
        internal extern static System.IntPtr GetMastertemplatecodeRevision(System.IntPtr session, ref ObjectRef mastertemplatecodeRevision, out System.IntPtr mastertemplatecodeRevisionDetails);
        
        [DllImport("itpmdkapi.dll", EntryPoint="GetMastertemplatecode")]
        internal extern static System.IntPtr GetMastertemplatecode(System.IntPtr session, ref ObjectRef mastertemplatecode, out System.IntPtr mastertemplatecodeData);
        
        [DllImport("itpmdkapi.dll", EntryPoint="CreateNewMastertemplatecode")]
        internal extern static System.IntPtr CreateNewMastertemplatecode(System.IntPtr session, ref ObjectRef parent, [MarshalAs(UnmanagedType.LPWStr)] string name, [MarshalAs(UnmanagedType.Bool)] bool isText, out System.IntPtr newMastertemplatecode);
        
        /// <summary>
        /// The two compile entry points differ only in that this one also returns genId. Both
        /// report isCompiled as a 4-byte BOOL converted to a managed bool.
        /// </summary>
        [DllImport("itpmdkapi.dll", EntryPoint="CompileMastertemplatecode")]
        internal extern static System.IntPtr CompileMastertemplatecode(System.IntPtr session, ref ObjectRef mastertemplatecodeRevRef, [MarshalAs(UnmanagedType.U4)] out uint genId, [MarshalAs(UnmanagedType.Bool)] out bool isCompiled);
        
        [DllImport("itpmdkapi.dll", EntryPoint="CompileMastertemplatecode2")]
        internal extern static System.IntPtr CompileMastertemplatecode2(System.IntPtr session, ref ObjectRef mastertemplatecodeRevRef, [MarshalAs(UnmanagedType.Bool)] out bool isCompiled);
        
        [DllImport("itpmdkapi.dll", EntryPoint="RunMastertemplatecode")]
        internal extern static System.IntPtr RunMastertemplatecode(System.IntPtr session, ref ObjectRef mastertemplatecode, out System.IntPtr testModelData);
        
        /// <summary>
        /// Returns only the isCompiled flag for a revision reference, without the genId that
        /// CompileMastertemplatecode writes.
        /// </summary>
        [DllImport("itpmdkapi.dll", EntryPoint="GetIsCompiled")]
        internal extern static System.IntPtr GetIsCompiled(System.IntPtr session, ref ObjectRef mastTempRev, [MarshalAs(UnmanagedType.Bool)] out bool isCompiled);
        
        /// <summary>
        /// Parameters of a revision come back as a count plus an untyped pointer, like the
        /// collection calls.
        /// </summary>
        [DllImport("itpmdkapi.dll", EntryPoint="GetMasterTemplateCodeParameters")]
        internal extern static System.IntPtr GetMasterTemplateCodeParameters(System.IntPtr session, ref ObjectRef revision, out uint size, out System.IntPtr parameters);
        
        [DllImport("itpmdkapi.dll", EntryPoint="GetMetadata")]
        internal extern static System.IntPtr GetMetadata(System.IntPtr session, ref ObjectRef metadataRef, out System.IntPtr metadataData);
        
        [DllImport("itpmdkapi.dll", EntryPoint="MetadataCollection")]
        internal extern static System.IntPtr MetadataCollection(System.IntPtr session, ref ObjectRef project, [MarshalAs(UnmanagedType.Bool)] bool recurse, [MarshalAs(UnmanagedType.Bool)] bool includeDeleted, out uint size, 
                    out System.IntPtr metadatas);
        
        [DllImport("itpmdkapi.dll", EntryPoint="MetadataCollectionPath")]
        internal extern static System.IntPtr MetadataCollectionPath(System.IntPtr session, [MarshalAs(UnmanagedType.LPWStr)] string projectName, [MarshalAs(UnmanagedType.Bool)] bool includeDeleted, out uint size, out System.IntPtr metadatas);
        
        [DllImport("itpmdkapi.dll", EntryPoint="GetMetadataRevision")]
        internal extern static System.IntPtr GetMetadataRevision(System.IntPtr session, ref ObjectRef metadataRevision, out System.IntPtr metadataRevisionDetails);
        
        [DllImport("itpmdkapi.dll", EntryPoint="MetadataRevisionCollection")]
        internal extern static System.IntPtr MetadataRevisionCollection(System.IntPtr session, ref ObjectRef project, [MarshalAs(UnmanagedType.Bool)] bool includeDeleted, out uint size, out System.IntPtr metadataRevisions);
        
        /// <summary>
        /// Unlike the other CreateNew calls, metadata is created from an initial DataBuffer passed
        /// by ref and takes no name string. The new metadata comes back as a pointer.
        /// </summary>
        [DllImport("itpmdkapi.dll", EntryPoint="CreateNewMetadata")]
        internal extern static System.IntPtr CreateNewMetadata(System.IntPtr session, ref ObjectRef project, ref DataBuffer initialContent, out System.IntPtr newMetadata);
        
        /// <summary>
        /// ObjectRevisionContent reads from a revision reference and ObjectContent from an object
        /// reference. Both return a single pointer.
        /// </summary>
        [DllImport("itpmdkapi.dll", EntryPoint="ObjectRevisionContent")]
        internal extern static System.IntPtr ObjectRevisionContent(System.IntPtr session, ref ObjectRef objRevision, out System.IntPtr objRevisionContent);
        
        [DllImport("itpmdkapi.dll", EntryPoint="ObjectContent")]
        internal extern static System.IntPtr ObjectContent(System.IntPtr session, ref ObjectRef obj, out System.IntPtr objContent);
        
        /// <summary>
        /// Takes both the object and the revision reference, while ChangeObjectRevisionStatusTip
        /// takes only the object. Both write the resulting reference into an out ObjectRef rather
        /// than a pointer.
        /// </summary>
        [DllImport("itpmdkapi.dll", EntryPoint="ChangeObjectRevisionStatus")]
        internal extern static System.IntPtr ChangeObjectRevisionStatus(System.IntPtr session, ref ObjectRef objRef, ref ObjectRef objRevisionRef, [MarshalAs(UnmanagedType.LPWStr)] string status, 
                    out ObjectRef objData);
        
        /// <summary>
        /// RejectRevision and RejectObject share a shape, a reference plus a status string, and
        /// differ only in which kind of reference the entry point expects.
        /// </summary>
        [DllImport("itpmdkapi.dll", EntryPoint="RejectRevision")]
        internal extern static System.IntPtr RejectRevision(System.IntPtr session, ref ObjectRef revRef, [MarshalAs(UnmanagedType.LPWStr)] string status);
        
        [DllImport("itpmdkapi.dll", EntryPoint="RejectObject")]
        internal extern static System.IntPtr RejectObject(System.IntPtr session, ref ObjectRef objRef, [MarshalAs(UnmanagedType.LPWStr)] string status);
        
        [DllImport("itpmdkapi.dll", EntryPoint="ChangeObjectRevisionStatusTip")]
        internal extern static System.IntPtr ChangeObjectRevisionStatusTip(System.IntPtr session, ref ObjectRef objRef, [MarshalAs(UnmanagedType.LPWStr)] string status, out ObjectRef objData);
        
        /// <summary>
        /// The batch form works on a parent folder and reports through a pointer instead of an out
        /// ObjectRef. UnlockObjectBatch uses the same folder-plus-string shape with a label.
        /// </summary>
        [DllImport("itpmdkapi.dll", EntryPoint="ChangeObjectRevisionStatusBatch")]
        internal extern static System.IntPtr ChangeObjectRevisionStatusBatch(System.IntPtr session, ref ObjectRef parentfolder, [MarshalAs(UnmanagedType.LPWStr)] string status, out System.IntPtr report);
        
        /// <summary>
        /// UnlockObject and LockObject both write the affected revision reference into an out
        /// ObjectRef, so the caller gets a usable reference without reading native memory.
        /// </summary>
        [DllImport("itpmdkapi.dll", EntryPoint="UnlockObject")]
        internal extern static System.IntPtr UnlockObject(System.IntPtr session, ref ObjectRef objRef, out ObjectRef objRevRef);
        
        [DllImport("itpmdkapi.dll", EntryPoint="UnlockObjectBatch")]
        internal extern static System.IntPtr UnlockObjectBatch(System.IntPtr session, ref ObjectRef parentFolder, [MarshalAs(UnmanagedType.LPWStr)] string label, out System.IntPtr report);
        
        [DllImport("itpmdkapi.dll", EntryPoint="LockObject")]
        internal extern static System.IntPtr LockObject(System.IntPtr session, ref ObjectRef objRef, out ObjectRef objRevRef);
        
        /// <summary>
        /// Chooses a revision to show from a status string and a userIndependent BOOL. The
        /// WithMinimalStatus variant that follows takes a stamp string ahead of the status instead
        /// of the flag.
        /// </summary>
        [DllImport("itpmdkapi.dll", EntryPoint="GetObjectViewRevision")]
        internal extern static System.IntPtr GetObjectViewRevision(System.IntPtr session, ref ObjectRef objRef, [MarshalAs(UnmanagedType.LPWStr)] string status, [MarshalAs(UnmanagedType.Bool)] bool userIndependent, out ObjectRef objShowRef);
        
        [DllImport("itpmdkapi.dll", EntryPoint="GetObjectViewRevisionWithMinimalStatus")]
        internal extern static System.IntPtr GetObjectViewRevisionWithMinimalStatus(System.IntPtr session, ref ObjectRef objRef, [MarshalAs(UnmanagedType.LPWStr)] string stamp, [MarshalAs(UnmanagedType.LPWStr)] string status, out ObjectRef objShowRef);
        
        /// <summary>
        /// errorMessage is passed by ref as a BSTR. The marshaller sends a BSTR copy of the
        /// caller's string in, and after the call converts whatever BSTR the native side left there
        /// back into the managed variable, so the caller's string may be replaced. A null managed
        /// string goes across as a null BSTR. genId and isvalid come back as a 32-bit value and a
        /// BOOL converted to bool.
        /// </summary>
        [DllImport("itpmdkapi.dll", EntryPoint="SaveObjectRevision")]
        internal extern static System.IntPtr SaveObjectRevision(System.IntPtr session, ref ObjectRef objRevRef, [MarshalAs(UnmanagedType.U4)] uint contentGenId, ref DataBuffer newContent, [MarshalAs(UnmanagedType.BStr)] ref string errorMessage, 
                    [MarshalAs(UnmanagedType.U4)] out uint genId, [MarshalAs(UnmanagedType.Bool)] out bool isvalid);
        
        /// <summary>
        /// One ObjectRef parameter serves here for either an object or a revision, and there is no
        /// output parameter beyond the IntPtr result.
        /// </summary>
        [DllImport("itpmdkapi.dll", EntryPoint="DeleteObjectOrRevision")]
        internal extern static System.IntPtr DeleteObjectOrRevision(System.IntPtr session, ref ObjectRef objRef);
        
        [DllImport("itpmdkapi.dll", EntryPoint="ErrorDocumentContent")]
        internal extern static System.IntPtr ErrorDocumentContent(System.IntPtr session, ref ObjectRef objRef, out System.IntPtr objRefContent);
        
        /// <summary>
        /// newFolderClass is a plain int, while FolderCollection types its folder kind as ClassIds,
        /// so moving a value between the two needs an explicit cast. The new folder's reference is
        /// written into an out ObjectRef.
        /// </summary>
        [DllImport("itpmdkapi.dll", EntryPoint="CreateFolder")]
        internal extern static System.IntPtr CreateFolder(System.IntPtr session, ref ObjectRef parentFolderRef, int newFolderClass, [MarshalAs(UnmanagedType.Bool)] bool styleFolders, [MarshalAs(UnmanagedType.LPWStr)] string newFolderName, 
                    out ObjectRef newFolderRef);
        
        /// <summary>
        /// The extension comes back as a BSTR that the marshaller converts into a managed string
        /// and frees.
        /// </summary>
        [DllImport("itpmdkapi.dll", EntryPoint="GetObjectExtension")]
        internal extern static System.IntPtr GetObjectExtension(System.IntPtr session, ref ObjectRef objRef, [MarshalAs(UnmanagedType.BStr)] out string extension);
        
        /// <summary>
        /// Takes a session and a data pointer, matching the out IntPtr results that session-based
        /// calls hand back. Nothing in this class calls it, so whether and when such a pointer is
        /// passed here is up to the code using these bindings.
        /// </summary>
        [DllImport("itpmdkapi.dll", EntryPoint="ITPMDKAPI_FreeData")]
        internal extern static System.IntPtr ITPMDKAPI_FreeData(System.IntPtr session, System.IntPtr data);
        
        /// <summary>
        /// Takes a single pointer and no session, a shape that fits the raw message pointer
        /// AuthenticationLogin writes before any session exists.
        /// </summary>
        [DllImport("itpmdkapi.dll", EntryPoint="ITPMDKAPI_FreeMsg")]
        internal extern static System.IntPtr ITPMDKAPI_FreeMsg(System.IntPtr apimsg);
        
        /// <summary>
        /// Projects are listed within a group named by string, and ProjectGroups below returns the
        /// groups as a count and pointer.
        /// </summary>
        [DllImport("itpmdkapi.dll", EntryPoint="ProjectCollection")]
        internal extern static System.IntPtr ProjectCollection(System.IntPtr session, [MarshalAs(UnmanagedType.LPWStr)] string groupName, [MarshalAs(UnmanagedType.Bool)] bool includeDeleted, out uint size, out System.IntPtr projects);
        
        [DllImport("itpmdkapi.dll", EntryPoint="ProjectGroups")]
        internal extern static System.IntPtr ProjectGroups(System.IntPtr session, out uint size, out System.IntPtr groups);
        
        /// <summary>
        /// Document type, modeling language and online URI go in as UTF-16 strings. The new
        /// project's reference is written straight into an out ObjectRef.
        /// </summary>
        [DllImport("itpmdkapi.dll", EntryPoint="CreateProject")]
        internal extern static System.IntPtr CreateProject(System.IntPtr session, [MarshalAs(UnmanagedType.LPWStr)] string newProjectName, [MarshalAs(UnmanagedType.LPWStr)] string docType, [MarshalAs(UnmanagedType.LPWStr)] string modLang, [MarshalAs(UnmanagedType.LPWStr)] string onLineUri, 
                    out ObjectRef newProjectRef);
        
        [DllImport("itpmdkapi.dll", EntryPoint="ProjectStdFolders")]
        internal extern static System.IntPtr ProjectStdFolders(System.IntPtr session, ref ObjectRef projectRef, out System.IntPtr projectInfo);
        
        [DllImport("itpmdkapi.dll", EntryPoint="GetProject")]
        internal extern static System.IntPtr GetProject(System.IntPtr session, ref ObjectRef projectId, out System.IntPtr project);
        
        [DllImport("itpmdkapi.dll", EntryPoint="CleanupProject")]
        internal extern static System.IntPtr CleanupProject(System.IntPtr session, ref ObjectRef projectRef);
        
        /// <summary>
        /// SetActiveProject takes the project by ref and GetActiveProject writes one back through
        /// an out ObjectRef. Both take the session and nothing else.
        /// </summary>
        [DllImport("itpmdkapi.dll", EntryPoint="SetActiveProject")]
        internal extern static System.IntPtr SetActiveProject(System.IntPtr session, ref ObjectRef projectRef);
        
        [DllImport("itpmdkapi.dll", EntryPoint="GetActiveProject")]
        internal extern static System.IntPtr GetActiveProject(System.IntPtr session, out ObjectRef projectRef);
        
        /// <summary>
        /// About and Version take neither session nor key. About returns four BSTR strings that the
        /// marshaller converts and frees, and Version returns four 32-bit unsigned values.
        /// </summary>
        [DllImport("itpmdkapi.dll", EntryPoint="About")]
        internal extern static System.IntPtr About([MarshalAs(UnmanagedType.BStr)] out string company, [MarshalAs(UnmanagedType.BStr)] out string product, [MarshalAs(UnmanagedType.BStr)] out string version, 
                    [MarshalAs(UnmanagedType.BStr)] out string copyright);
        
        [DllImport("itpmdkapi.dll", EntryPoint="Version")]
        internal extern static System.IntPtr Version(out uint version, out uint release, out uint modification, out uint build);
        
        /// <summary>
        /// GetPanicId writes its value as an out BSTR converted to a managed string. SetPanicId
        /// sends one as a BSTR that the marshaller allocates for the call.
        /// </summary>
        [DllImport("itpmdkapi.dll", EntryPoint="GetPanicId")]
        internal extern static System.IntPtr GetPanicId(System.IntPtr session, [MarshalAs(UnmanagedType.BStr)] out string panicId);
        
        [DllImport("itpmdkapi.dll", EntryPoint="SetPanicId")]
        internal extern static System.IntPtr SetPanicId(System.IntPtr session, [MarshalAs(UnmanagedType.BStr)] string panicId);
        
        [DllImport("itpmdkapi.dll", EntryPoint="GetAllRoles")]
        internal extern static System.IntPtr GetAllRoles(System.IntPtr session, out uint size, out System.IntPtr roles);
        
        /// <summary>
        /// Roles are addressed by a numeric uint id, while users are addressed by ObjectRef in
        /// GetUser. The two lookups are not interchangeable.
        /// </summary>
        [DllImport("itpmdkapi.dll", EntryPoint="GetRole")]
        internal extern static System.IntPtr GetRole(System.IntPtr session, uint roleId, out System.IntPtr roleInfo);
        
        /// <summary>
        /// NewRole and SetRole pass RoleInterop as a pointer to a C-style structure marked [In], so
        /// native changes are not copied back. Only NewRole returns a pointer for the created role.
        /// </summary>
        [DllImport("itpmdkapi.dll", EntryPoint="NewRole")]
        internal extern static System.IntPtr NewRole(System.IntPtr session, [MarshalAs(UnmanagedType.LPStruct)] [In()] RoleInterop roleInfo, out System.IntPtr newRoleInfo);
        
        [DllImport("itpmdkapi.dll", EntryPoint="SetRole")]
        internal extern static System.IntPtr SetRole(System.IntPtr session, [MarshalAs(UnmanagedType.LPStruct)] [In()] RoleInterop roleInfo);
        
        /// <summary>
        /// ServerParameters2Interop is passed without ref or MarshalAs, and the job comes back as a
        /// pointer.
        /// </summary>
        [DllImport("itpmdkapi.dll", EntryPoint="ExecuteServerJob")]
        internal extern static System.IntPtr ExecuteServerJob(System.IntPtr session, ServerParameters2Interop parameters, out System.IntPtr job2Ptr);
        
        [DllImport("itpmdkapi.dll", EntryPoint="GetStaticdocument")]
        internal extern static System.IntPtr GetStaticdocument(System.IntPtr session, ref ObjectRef staticdocumentRef, out System.IntPtr staticdocumentData);
        
        [DllImport("itpmdkapi.dll", EntryPoint="StaticdocumentCollection")]
        internal extern static System.IntPtr StaticdocumentCollection(System.IntPtr session, ref ObjectRef project, [MarshalAs(UnmanagedType.Bool)] bool recurse, [MarshalAs(UnmanagedType.Bool)] bool includeDeleted, out uint size, 
                    out System.IntPtr staticdocuments);
        
        [DllImport("itpmdkapi.dll", EntryPoint="StaticdocumentCollectionPath")]
        internal extern static System.IntPtr StaticdocumentCollectionPath(System.IntPtr session, [MarshalAs(UnmanagedType.LPWStr)] string projectName, [MarshalAs(UnmanagedType.Bool)] bool includeDeleted, out uint size, out System.IntPtr staticdocuments);
        
        [DllImport("itpmdkapi.dll", EntryPoint="GetStaticdocumentRevision")]
        internal extern static System.IntPtr GetStaticdocumentRevision(System.IntPtr session, ref ObjectRef staticdocumentRevision, out System.IntPtr staticdocumentRevisionDetails);
        
        [DllImport("itpmdkapi.dll", EntryPoint="StaticdocumentRevisionCollection")]
        internal extern static System.IntPtr StaticdocumentRevisionCollection(System.IntPtr session, ref ObjectRef project, [MarshalAs(UnmanagedType.Bool)] bool includeDeleted, out uint size, out System.IntPtr staticdocumentRevisions);
        
        [DllImport("itpmdkapi.dll", EntryPoint="StaticdocumentCollectionLockedByUser")]
        internal extern static System.IntPtr StaticdocumentCollectionLockedByUser(System.IntPtr session, [MarshalAs(UnmanagedType.Bool)] bool thisuser, out uint size, out System.IntPtr staticdocuments);
        
        [DllImport("itpmdkapi.dll", EntryPoint="CreateNewStaticdocument")]
        internal extern static System.IntPtr CreateNewStaticdocument(System.IntPtr session, ref ObjectRef project, [MarshalAs(UnmanagedType.LPWStr)] string name, [MarshalAs(UnmanagedType.LPWStr)] string extension, out System.IntPtr newStaticdocument);
        
        /// <summary>
        /// The entry point name starts with a lowercase s. Export lookup is case-sensitive, so the
        /// EntryPoint string has to keep that casing for the binding to resolve.
        /// </summary>
        [DllImport("itpmdkapi.dll", EntryPoint="setStaticdocumentExtension")]
        internal extern static System.IntPtr setStaticdocumentExtension(System.IntPtr session, ref ObjectRef revision, [MarshalAs(UnmanagedType.LPWStr)] string extension);
        
        [DllImport("itpmdkapi.dll", EntryPoint="GetBrandFolder")]
        internal extern static System.IntPtr GetBrandFolder(System.IntPtr session, ref ObjectRef folderId, out System.IntPtr folder);
        
        /// <summary>
        /// Brand folders have a collection by parent folder and a GetBrandFolder lookup, with no
        /// Path form taking a project name.
        /// </summary>
        [DllImport("itpmdkapi.dll", EntryPoint="BrandFolderCollection")]
        internal extern static System.IntPtr BrandFolderCollection(System.IntPtr session, ref ObjectRef parentfolder, [MarshalAs(UnmanagedType.Bool)] bool includeDeleted, out uint size, out System.IntPtr folders);
        
        [DllImport("itpmdkapi.dll", EntryPoint="TextblockFolderCollection")]
        internal extern static System.IntPtr TextblockFolderCollection(System.IntPtr session, ref ObjectRef parentfolder, [MarshalAs(UnmanagedType.Bool)] bool includeDeleted, out uint size, out System.IntPtr textblockFolders);
        
        [DllImport("itpmdkapi.dll", EntryPoint="TextblockFolderCollectionPath")]
        internal extern static System.IntPtr TextblockFolderCollectionPath(System.IntPtr session, [MarshalAs(UnmanagedType.LPWStr)] string projectName, [MarshalAs(UnmanagedType.LPWStr)] string path, [MarshalAs(UnmanagedType.Bool)] bool includeDeleted, 
                    out uint size, out System.IntPtr textblockFolders);
        
        /// <summary>
        /// Filters by a free-form filter string and takes recurse. The Path form that follows has
        /// neither, so results from the two can differ for the same folder.
        /// </summary>
        [DllImport("itpmdkapi.dll", EntryPoint="TextblockCollection")]
        internal extern static System.IntPtr TextblockCollection(System.IntPtr session, ref ObjectRef parentfolder, [MarshalAs(UnmanagedType.Bool)] bool recurse, [MarshalAs(UnmanagedType.Bool)] bool includeDeleted, 
                    [MarshalAs(UnmanagedType.LPWStr)] string filter, out uint size, out System.IntPtr textblocks);
        
        [DllImport("itpmdkapi.dll", EntryPoint="TextblockCollectionPath")]
        internal extern static System.IntPtr TextblockCollectionPath(System.IntPtr session, [MarshalAs(UnmanagedType.LPWStr)] string projectName, [MarshalAs(UnmanagedType.LPWStr)] string path, [MarshalAs(UnmanagedType.Bool)] bool includeDeleted, 
                    out uint size, out System.IntPtr textblocks);
        
        [DllImport("itpmdkapi.dll", EntryPoint="TextblockCollectionLockedByUser")]
        internal extern static System.IntPtr TextblockCollectionLockedByUser(System.IntPtr session, [MarshalAs(UnmanagedType.Bool)] bool thisuser, out uint size, out System.IntPtr textblocks);
        
        [DllImport("itpmdkapi.dll", EntryPoint="GetTextblockData")]
        internal extern static System.IntPtr GetTextblockData(System.IntPtr session, ref ObjectRef textblock, out System.IntPtr textblockData);
        
        [DllImport("itpmdkapi.dll", EntryPoint="GetTextblockDetailsData")]
        internal extern static System.IntPtr GetTextblockDetailsData(System.IntPtr session, ref ObjectRef textblock, out System.IntPtr textblockDetails);
        
        [DllImport("itpmdkapi.dll", EntryPoint="TextblockRevisionDetails")]
        internal extern static System.IntPtr TextblockRevisionDetails(System.IntPtr session, ref ObjectRef textblockRevision, out System.IntPtr textblockRevisionDetails);
        
        /// <summary>
        /// Filters revisions by a status string and a recursive BOOL before includeDeleted, an
        /// order the native side reads positionally.
        /// </summary>
        [DllImport("itpmdkapi.dll", EntryPoint="TextblockRevisionCollection")]
        internal extern static System.IntPtr TextblockRevisionCollection(System.IntPtr session, ref ObjectRef parent, [MarshalAs(UnmanagedType.LPWStr)] string status, [MarshalAs(UnmanagedType.Bool)] bool recursive, [MarshalAs(UnmanagedType.Bool)] bool includeDeleted, 
                    out uint size, out System.IntPtr textblockRevisionCollections);
        
        /// <summary>
        /// Impact information for one revision comes back as a count and pointer, with no filter
        /// arguments.
        /// </summary>
        [DllImport("itpmdkapi.dll", EntryPoint="TextblockRevisionImpactCollection")]
        internal extern static System.IntPtr TextblockRevisionImpactCollection(System.IntPtr session, ref ObjectRef textblockRevision, out uint size, out System.IntPtr textblockImpactCollection);
        
        /// <summary>
        /// The isReadonly BOOL comes before the ObjectRef here, unlike most calls where flags
        /// follow the reference, so argument order must be kept as declared.
        /// </summary>
        [DllImport("itpmdkapi.dll", EntryPoint="TextblockRevisionContent")]
        internal extern static System.IntPtr TextblockRevisionContent(System.IntPtr session, [MarshalAs(UnmanagedType.Bool)] bool isReadonly, ref ObjectRef textblockRevision, out System.IntPtr textblockContent);
        
        [DllImport("itpmdkapi.dll", EntryPoint="CreateNewTextblock")]
        internal extern static System.IntPtr CreateNewTextblock(System.IntPtr session, ref ObjectRef parent, [MarshalAs(UnmanagedType.LPWStr)] string name, [MarshalAs(UnmanagedType.Bool)] bool isRich, out System.IntPtr newTextblock);
        
        /// <summary>
        /// A single ref ObjectRef serves for either a folder or a project. Reading returns a
        /// pointer, while SetTextblockFolderConfig below takes a TextblockFolderConfigInterop2
        /// object.
        /// </summary>
        [DllImport("itpmdkapi.dll", EntryPoint="GetTextblockFolderConfig")]
        internal extern static System.IntPtr GetTextblockFolderConfig(System.IntPtr session, ref ObjectRef folderOrProject, out System.IntPtr textblockFolderConfig);
        
        [DllImport("itpmdkapi.dll", EntryPoint="SetTextblockFolderConfig")]
        internal extern static System.IntPtr SetTextblockFolderConfig(System.IntPtr session, ref ObjectRef folderOrProject, TextblockFolderConfigInterop2 textblockFolderConfig);
        
        [DllImport("itpmdkapi.dll", EntryPoint="GetTextblockFolder")]
        internal extern static System.IntPtr GetTextblockFolder(System.IntPtr session, ref ObjectRef folderId, out System.IntPtr folder);
        
        /// <summary>
        /// Returns two independent count-and-pointer pairs in one call, nUsed with useds and nUsing
        /// with usings. Each count describes only its own pointer, so they must not be mixed when
        /// reading.
        /// </summary>
        [DllImport("itpmdkapi.dll", EntryPoint="UsageInfo")]
        internal extern static System.IntPtr UsageInfo(System.IntPtr session, ref ObjectRef forObject, out uint nUsed, out System.IntPtr useds, out uint nUsing, out System.IntPtr usings);
        
        [DllImport("itpmdkapi.dll", EntryPoint="AvailableActions")]
        internal extern static System.IntPtr AvailableActions(System.IntPtr session, ref ObjectRef context, out uint size, out System.IntPtr actions);
        
        [DllImport("itpmdkapi.dll", EntryPoint="GetAllUsers")]
        internal extern static System.IntPtr GetAllUsers(System.IntPtr session, out uint size, out System.IntPtr users);
        
        /// <summary>
        /// Returns the session's own user as a pointer without any ObjectRef. GetUser below needs a
        /// reference to a specific user.
        /// </summary>
        [DllImport("itpmdkapi.dll", EntryPoint="GetSessionUser")]
        internal extern static System.IntPtr GetSessionUser(System.IntPtr session, out System.IntPtr userInfo);
        
        [DllImport("itpmdkapi.dll", EntryPoint="GetUser")]
        internal extern static System.IntPtr GetUser(System.IntPtr session, ref ObjectRef user, out System.IntPtr userInfo);
        
        /// <summary>
        /// NewUser and SetUser pass User as a pointer to a C-style structure marked [In], so native
        /// changes are not copied back into the managed object.
        /// </summary>
        [DllImport("itpmdkapi.dll", EntryPoint="NewUser")]
        internal extern static System.IntPtr NewUser(System.IntPtr session, [MarshalAs(UnmanagedType.LPStruct)] [In()] User userInfo, out System.IntPtr newUserInfo);
        
        /// <summary>
        /// The role names arrive as nRoles plus a raw pointer, so the caller lays out that many
        /// names in unmanaged memory. The user itself is passed the same LPStruct [In] way as
        /// NewUser.
        /// </summary>
        [DllImport("itpmdkapi.dll", EntryPoint="CreateUserWithRoles")]
        internal extern static System.IntPtr CreateUserWithRoles(System.IntPtr session, [MarshalAs(UnmanagedType.LPStruct)] [In()] User userInfo, uint nRoles, System.IntPtr rolenames, out System.IntPtr newUser);
        
        [DllImport("itpmdkapi.dll", EntryPoint="SetUser")]
        internal extern static System.IntPtr SetUser(System.IntPtr session, [MarshalAs(UnmanagedType.LPStruct)] [In()] User user);
        
        /// <summary>
        /// Source user and password and the new user name and password go in as four UTF-16
        /// strings. The created user comes back as a pointer.
        /// </summary>
        [DllImport("itpmdkapi.dll", EntryPoint="CopyUser")]
        internal extern static System.IntPtr CopyUser(System.IntPtr session, [MarshalAs(UnmanagedType.LPWStr)] string userName, [MarshalAs(UnmanagedType.LPWStr)] string password, [MarshalAs(UnmanagedType.LPWStr)] string newUserName, 
                    [MarshalAs(UnmanagedType.LPWStr)] string newPassword, out System.IntPtr newUserInfo);
        
        [DllImport("itpmdkapi.dll", EntryPoint="GetView")]
        internal extern static System.IntPtr GetView(System.IntPtr session, ref ObjectRef view, out System.IntPtr viewData);
        
        [DllImport("itpmdkapi.dll", EntryPoint="ViewCollection")]
        internal extern static System.IntPtr ViewCollection(System.IntPtr session, ref ObjectRef parentfolder, [MarshalAs(UnmanagedType.Bool)] bool recurse, [MarshalAs(UnmanagedType.Bool)] bool includeDeleted, out uint size, out System.IntPtr views);
        
        /// <summary>
        /// The Path form for views takes project name and path, and, unlike ViewCollection, no
        /// recurse flag.
        /// </summary>
        [DllImport("itpmdkapi.dll", EntryPoint="ViewCollectionPath")]
        internal extern static System.IntPtr ViewCollectionPath(System.IntPtr session, [MarshalAs(UnmanagedType.LPWStr)] string projectName, [MarshalAs(UnmanagedType.LPWStr)] string path, [MarshalAs(UnmanagedType.Bool)] bool includeDeleted, out uint size, out System.IntPtr views);
        
        [DllImport("itpmdkapi.dll", EntryPoint="ViewFolderCollection")]
        internal extern static System.IntPtr ViewFolderCollection(System.IntPtr session, ref ObjectRef parentfolder, [MarshalAs(UnmanagedType.Bool)] bool includeDeleted, out uint size, out System.IntPtr viewFolders);
        
        [DllImport("itpmdkapi.dll", EntryPoint="ViewFolderCollectionPath")]
        internal extern static System.IntPtr ViewFolderCollectionPath(System.IntPtr session, [MarshalAs(UnmanagedType.LPWStr)] string projectName, [MarshalAs(UnmanagedType.LPWStr)] string path, [MarshalAs(UnmanagedType.Bool)] bool includeDeleted, 
                    out uint size, out System.IntPtr viewFolders);
        
        [DllImport("itpmdkapi.dll", EntryPoint="GetViewRevision")]
        internal extern static System.IntPtr GetViewRevision(System.IntPtr session, ref ObjectRef viewRevision, out System.IntPtr viewRevisionDetails);
        
        [DllImport("itpmdkapi.dll", EntryPoint="ViewRevisionCollection")]
        internal extern static System.IntPtr ViewRevisionCollection(System.IntPtr session, ref ObjectRef parent, [MarshalAs(UnmanagedType.Bool)] bool includeDeleted, out uint size, out System.IntPtr viewRevisionCollections);
        
        [DllImport("itpmdkapi.dll", EntryPoint="CreateNewView")]
        internal extern static System.IntPtr CreateNewView(System.IntPtr session, ref ObjectRef parent, [MarshalAs(UnmanagedType.LPWStr)] string viewName, out System.IntPtr newView);
        
        [DllImport("itpmdkapi.dll", EntryPoint="ViewRevisionContent")]
        internal extern static System.IntPtr ViewRevisionContent(System.IntPtr session, ref ObjectRef viewRev, out System.IntPtr revContent);
        
        /// <summary>
        /// The isList BOOL comes before the revision reference, and the content goes in as a
        /// ViewContentInterop object rather than the pointer ViewRevisionContent returns.
        /// </summary>
        [DllImport("itpmdkapi.dll", EntryPoint="SaveViewRevision")]
        internal extern static System.IntPtr SaveViewRevision(System.IntPtr session, [MarshalAs(UnmanagedType.Bool)] bool isList, ref ObjectRef viewRev, ViewContentInterop revContent);
        
        [DllImport("itpmdkapi.dll", EntryPoint="GetViewFolder")]
        internal extern static System.IntPtr GetViewFolder(System.IntPtr session, ref ObjectRef folderId, out System.IntPtr folder);

        /// <summary>
        /// Guarded entry to InitializeWithConfigfile. While isInitialized is false the native
        /// initialization runs, and afterwards calls return at once. Example: DoInitialize("a.cfg")
        /// followed by DoInitialize("b.cfg") initializes with a.cfg only, and the second path is
        /// ignored without any error.
        /// </summary>
        internal static void DoInitialize(string cfgFile)
        { 
            // Only the flag is checked, and cfgFile plays no part in deciding whether to
            // initialize.
            if (!NativeMethods.isInitialized)
            {
                // The native result goes straight to Native.HandleError before the flag is
                // touched.
                Native.HandleError(NativeMethods.InitializeWithConfigfile(cfgFile));
                // Reached only after HandleError returns normally. If it throws, the flag stays
                // false and the next DoInitialize call repeats the native call with whatever path
                // that call supplies.
                NativeMethods.isInitialized = true;
            }
        }
    }
}
