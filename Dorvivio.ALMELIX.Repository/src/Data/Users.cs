/*
 * Exposes repository users, roles, authorizations, password changes and user messages as
 * serializable contract types whose static methods call the native library through NativeMethods.
 * Each call passes the session of the AuthenticationHandle and its inputs, then sends the returned
 * status to Native.HandleError, which throws a DataException for any nonzero status. It then reads
 * the out block with Native.Read or Native.ReadArray, which free it. User and Authorization are
 * marshalled directly because their fields match the native layout, while roles and messages go
 * through interop records and From converters. Update methods write the id argument into the given
 * object, send it, then fetch the stored record again.
 */
namespace Dorvivio.ALMELIX.Repository
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Runtime.InteropServices;
    using System.Runtime.Serialization;

    /// <summary>
    /// A user of the repository. The same layout is handed to and read from the native library;
    /// the password is only ever sent, never returned.
    /// </summary>
    [DataContract(Namespace = RepositoryNamespace.Uri)]
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public class User
    {
        /// <summary>
        /// With sequential layout and Unicode strings, the declaration order and types of these
        /// fields are the native layout, so reordering, adding or retyping one changes what the
        /// library reads and writes. The public properties below are the serialized face of these
        /// fields.
        /// </summary>
        internal uint id;
        internal string name;
        internal string fullName;
        internal string email;
        internal string password;
        internal string language;
        internal string roles;

        [DataMember]
        public string Id
        {
            // The numeric id travels as a string, formatted with the invariant culture so it is
            // always plain digits; an unset id reads as "0".
            get { return id.ToString(CultureInfo.InvariantCulture); }
            // Null or empty becomes 0, so a user built without an id carries 0. Anything else must
            // parse as an unsigned 32-bit number: "42" gives 42, while "-1" or "abc" throws here.
            set { id = String.IsNullOrEmpty(value) ? 0 : UInt32.Parse(value, CultureInfo.InvariantCulture); }
        }

        [DataMember]
        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        [DataMember]
        public string FullName
        {
            get { return fullName; }
            set { fullName = value; }
        }

        [DataMember]
        public string Email
        {
            get { return email; }
            set { email = value; }
        }

        /// <summary>
        /// With EmitDefaultValue false, a null password is left out of the serialized user
        /// altogether instead of being written as an empty element.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public string Password
        {
            get { return password; }
            set { password = value; }
        }

        [DataMember]
        public string Language
        {
            get { return language; }
            set { language = value; }
        }

        /// <summary>
        /// The names of the user's roles, separated by commas.
        /// </summary>
        [DataMember]
        public string Roles
        {
            get { return roles; }
            set { roles = value; }
        }

        /// <summary>
        /// The user is addressed by a reference made of the User class id and the id string. A
        /// nonzero status throws before anything is read; otherwise the out block becomes a new
        /// User and is freed.
        /// </summary>
        public static User GetUserInfo(AuthenticationHandle authenticationHandle, string userId)
        {
            ObjectRef user = new ObjectRef(ClassIds.User, userId);
            IntPtr data;
            Native.HandleError(NativeMethods.GetUser(authenticationHandle.Session, ref user, out data));
            return Native.Read<User>(authenticationHandle.Session, data);
        }

        /// <summary>
        /// Works like GetUserInfo, but the native call picks the user the session belongs to, so no
        /// id is passed.
        /// </summary>
        public static User GetSessionUser(AuthenticationHandle authenticationHandle)
        {
            IntPtr data;
            Native.HandleError(NativeMethods.GetSessionUser(authenticationHandle.Session, out data));
            return Native.Read<User>(authenticationHandle.Session, data);
        }

        /// <summary>
        /// The given user is marshalled by the field layout above. The returned User is read from
        /// the library's out block, not taken from the object passed in.
        /// </summary>
        public static User CreateUser(AuthenticationHandle authenticationHandle, User user)
        {
            ParameterCheck.NonNull(user, "user");
            IntPtr data;
            Native.HandleError(NativeMethods.NewUser(authenticationHandle.Session, user, out data));
            return Native.Read<User>(authenticationHandle.Session, data);
        }

        public static User UpdateUser(AuthenticationHandle authenticationHandle, string userId, User user)
        {
            ParameterCheck.NonNull(user, "user");
            // The id argument overwrites whatever id the body carried, and the caller's object
            // keeps it after return. Because it goes through the Id setter, an empty id becomes 0
            // and a non-numeric one throws before the native call.
            user.Id = userId;
            Native.HandleError(NativeMethods.SetUser(authenticationHandle.Session, user));
            // SetUser hands back no data, so the stored record is fetched again. If that read
            // fails, the exception comes after the update has already succeeded.
            return GetUserInfo(authenticationHandle, userId);
        }

        public static User DeleteUser(AuthenticationHandle authenticationHandle, string userId)
        {
            // The record is read before the delete, because afterwards it is gone. The method
            // therefore returns the user as it was, and an unknown id throws here without deleting
            // anything.
            User user = GetUserInfo(authenticationHandle, userId);
            ObjectRef userRef = new ObjectRef(ClassIds.User, userId);
            // Users are removed through the generic object delete, addressed by class id and id
            // like the lookup above.
            Native.HandleError(NativeMethods.DeleteObjectOrRevision(authenticationHandle.Session, ref userRef));
            return user;
        }
    }

    [CollectionDataContract(Namespace = RepositoryNamespace.Uri, Name = "Users", ItemName = "User")]
    public class UserCollection : List<User>
    {
        public static UserCollection GetAllUsers(AuthenticationHandle authenticationHandle)
        {
            uint size;
            IntPtr data;
            // size is the element count the library reports. ReadArray reads that many User
            // layouts one after the other, frees the block, and gives an empty list when the block
            // pointer is null.
            Native.HandleError(NativeMethods.GetAllUsers(authenticationHandle.Session, out size, out data));
            UserCollection users = new UserCollection();
            users.AddRange(Native.ReadArray<User>(authenticationHandle.Session, size, data));
            return users;
        }
    }

    /// <summary>
    /// Copies an existing user, with the roles it has, under a new name.
    /// </summary>
    [DataContract(Namespace = RepositoryNamespace.Uri)]
    public class UserCopy
    {
        [DataMember]
        public string UserName { get; set; }

        [DataMember]
        public string Password { get; set; }

        [DataMember]
        public string NewUserName { get; set; }

        [DataMember]
        public string NewPassword { get; set; }

        public static User CopyUser(AuthenticationHandle authenticationHandle, UserCopy userCopy)
        {
            ParameterCheck.NonNull(userCopy, "userCopy");
            IntPtr data;
            // The source name and password and the new name and password all go to the library
            // exactly as given; the copy it creates is read back from the out block.
            Native.HandleError(NativeMethods.CopyUser(authenticationHandle.Session, userCopy.UserName, userCopy.Password, userCopy.NewUserName, userCopy.NewPassword, out data));
            return Native.Read<User>(authenticationHandle.Session, data);
        }
    }

    /// <summary>
    /// A new user with the roles to give it from the start.
    /// </summary>
    [DataContract(Namespace = RepositoryNamespace.Uri)]
    public class UserWithInitialRoles
    {
        [DataMember]
        public User User { get; set; }

        [DataMember]
        public List<string> Roles { get; set; }

        public static ResultWithWarning CreateUserWithRoles(AuthenticationHandle authenticationHandle, UserWithInitialRoles newUser)
        {
            ParameterCheck.NonNull(newUser, "newUser");
            // A null role list is treated as empty, so the user is then created with no initial
            // roles.
            List<string> roles = newUser.Roles ?? new List<string>();
            // The block holds one pointer slot per role, but always at least one slot, so an empty
            // list still gets a valid block. In a 64-bit process, three roles take 24 bytes and no
            // roles take 8.
            IntPtr names = Marshal.AllocHGlobal(Math.Max(roles.Count, 1) * IntPtr.Size);
            try
            {
                for (int i = 0; i < roles.Count; i++)
                {
                    // Each role name is copied to unmanaged memory as a UTF-16 string, and its
                    // address is stored in slot i.
                    Marshal.WriteIntPtr(names, i * IntPtr.Size, Marshal.StringToHGlobalUni(roles[i]));
                }
                IntPtr data;
                // The count passed is the real number of roles, 0 for an empty list, not the
                // number of slots allocated.
                Native.HandleError(NativeMethods.CreateUserWithRoles(authenticationHandle.Session, newUser.User, (uint)roles.Count, names, out data));
                User created = Native.Read<User>(authenticationHandle.Session, data);
                // Only a reference to the created user is returned, built from the User class id
                // and the id read back, with a null warning.
                return new ResultWithWarning(new ObjectRef(ClassIds.User, created.Id), null);
            }
            finally
            {
                // Each name string is freed before the pointer array, and this happens whether the
                // native call succeeds or throws.
                for (int i = 0; i < roles.Count; i++)
                {
                    Marshal.FreeHGlobal(Marshal.ReadIntPtr(names, i * IntPtr.Size));
                }
                Marshal.FreeHGlobal(names);
            }
        }
    }

    /// <summary>
    /// A role users can have.
    /// </summary>
    [DataContract(Namespace = RepositoryNamespace.Uri)]
    public class Role
    {
        [DataMember]
        public string Id { get; set; }

        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public string Description { get; set; }

        /// <summary>
        /// The numeric role id becomes an invariant-culture string, and name and description are
        /// copied unchanged.
        /// </summary>
        internal static Role From(RoleInterop role)
        {
            return new Role { Id = role.Id.ToString(CultureInfo.InvariantCulture), Name = role.Name, Description = role.Description };
        }

        private RoleInterop ToInterop()
        {
            // This is the reverse of From: a null or empty Id becomes 0, as for a role not yet
            // created, while "7" gives 7 and a non-numeric Id throws.
            return new RoleInterop { Id = String.IsNullOrEmpty(Id) ? 0 : UInt32.Parse(Id, CultureInfo.InvariantCulture), Name = Name, Description = Description };
        }

        public static Role GetRoleInfo(AuthenticationHandle authenticationHandle, string roleId)
        {
            IntPtr data;
            // The role id is parsed before the call, so a null or non-numeric id throws without
            // reaching the library.
            Native.HandleError(NativeMethods.GetRole(authenticationHandle.Session, UInt32.Parse(roleId, CultureInfo.InvariantCulture), out data));
            return From(Native.Read<RoleInterop>(authenticationHandle.Session, data));
        }

        public static Role CreateRole(AuthenticationHandle authenticationHandle, Role role)
        {
            ParameterCheck.NonNull(role, "role");
            IntPtr data;
            Native.HandleError(NativeMethods.NewRole(authenticationHandle.Session, role.ToInterop(), out data));
            return From(Native.Read<RoleInterop>(authenticationHandle.Session, data));
        }

        public static Role UpdateRole(AuthenticationHandle authenticationHandle, string roleId, Role role)
        {
            ParameterCheck.NonNull(role, "role");
            // As in UpdateUser, the caller's object keeps the id from the argument, and ToInterop
            // parses it when building the record to send.
            role.Id = roleId;
            Native.HandleError(NativeMethods.SetRole(authenticationHandle.Session, role.ToInterop()));
            // SetRole hands back no data, so the role is read again by its id.
            return GetRoleInfo(authenticationHandle, roleId);
        }

        public static Role DeleteRole(AuthenticationHandle authenticationHandle, string roleId)
        {
            // The role is read first so it can still be returned after the delete; an unknown id
            // throws here before anything is deleted.
            Role role = GetRoleInfo(authenticationHandle, roleId);
            ObjectRef roleRef = new ObjectRef(ClassIds.Role, roleId);
            Native.HandleError(NativeMethods.DeleteObjectOrRevision(authenticationHandle.Session, ref roleRef));
            return role;
        }
    }

    [CollectionDataContract(Namespace = RepositoryNamespace.Uri, Name = "Roles", ItemName = "Role")]
    public class RoleCollection : List<Role>
    {
        public static RoleCollection GetAllRoles(AuthenticationHandle authenticationHandle)
        {
            uint size;
            IntPtr data;
            Native.HandleError(NativeMethods.GetAllRoles(authenticationHandle.Session, out size, out data));
            RoleCollection roles = new RoleCollection();
            // Each RoleInterop read from the block is converted with Role.From; ReadArray has
            // already freed the block by then.
            roles.AddRange(Native.ReadArray<RoleInterop>(authenticationHandle.Session, size, data).ConvertAll(Role.From));
            return roles;
        }
    }

    /// <summary>
    /// A role a user has on an object. The same layout is handed to the native library.
    /// </summary>
    [DataContract(Namespace = RepositoryNamespace.Uri)]
    [StructLayout(LayoutKind.Sequential)]
    public class Authorization
    {
        /// <summary>
        /// These fields are the native layout, and PutAuthorizations also writes it with
        /// StructureToPtr, so their order and types must stay as they are.
        /// </summary>
        internal uint userId;
        internal ObjectRef objectRef;
        internal uint roleId;

        [DataMember]
        public string UserId
        {
            get { return userId.ToString(CultureInfo.InvariantCulture); }
            // Unlike User.Id there is no empty-string case here: the value must parse as an
            // unsigned number, and null or empty throws.
            set { userId = UInt32.Parse(value, CultureInfo.InvariantCulture); }
        }

        [DataMember]
        public ObjectRefClass Object
        {
            // Each read wraps the stored reference in a new ObjectRefClass.
            get { return new ObjectRefClass(objectRef); }
            // Setting null stores a default ObjectRef instead of keeping the previous object.
            set { objectRef = value == null ? new ObjectRef() : value.ObjectRef; }
        }

        [DataMember]
        public string RoleId
        {
            get { return roleId.ToString(CultureInfo.InvariantCulture); }
            set { roleId = UInt32.Parse(value, CultureInfo.InvariantCulture); }
        }

        /// <summary>
        /// Gives the user (add) or takes away (not add) the roles on the projects, both lists
        /// separated by commas; reset first takes away every role the user had.
        /// </summary>
        public static void ChangeAuthorization(AuthenticationHandle authenticationHandle, string userName, string roleNames, string projectNames, bool add, bool reset)
        {
            // The user, role and project names go to the library as plain strings; no splitting of
            // the comma-separated lists happens here.
            Native.HandleError(NativeMethods.ChangeAuthorization(authenticationHandle.Session, userName, roleNames, projectNames, add, reset));
        }
    }

    [CollectionDataContract(Namespace = RepositoryNamespace.Uri, Name = "Authorizations", ItemName = "Authorization")]
    public class AuthorizationCollection : List<Authorization>
    {
        public static AuthorizationCollection GetAuthorizations(AuthenticationHandle authenticationHandle, string userId, string obj)
        {
            // The object comes as one string and becomes a reference through the string
            // constructor of ObjectRef; the user id is parsed as an unsigned number in the call
            // below.
            ObjectRef objRef = new ObjectRef(obj);
            uint count;
            IntPtr data;
            Native.HandleError(NativeMethods.GetAllAutorizationsForUserAndObject(authenticationHandle.Session, UInt32.Parse(userId, CultureInfo.InvariantCulture), ref objRef, out count, out data));
            AuthorizationCollection authorizations = new AuthorizationCollection();
            authorizations.AddRange(Native.ReadArray<Authorization>(authenticationHandle.Session, count, data));
            return authorizations;
        }

        public static void PutAuthorizations(AuthenticationHandle authenticationHandle, string userId, string obj, AuthorizationCollection authorizations, int mode)
        {
            ParameterCheck.NonNull(authorizations, "authorizations");
            ObjectRef objRef = new ObjectRef(obj);
            int size = Marshal.SizeOf(typeof(Authorization));
            // At least one byte is allocated, so an empty collection still yields a block; the
            // count passed is then 0.
            IntPtr block = Marshal.AllocHGlobal(Math.Max(size * authorizations.Count, 1));
            try
            {
                for (int i = 0; i < authorizations.Count; i++)
                {
                    // Item i is written at byte offset i × size, so item 2 starts at twice the
                    // layout size. The false argument skips freeing old contents, since the block
                    // is freshly allocated.
                    Marshal.StructureToPtr(authorizations[i], new IntPtr(block.ToInt64() + (long)i * size), false);
                }
                // mode is passed through to the native call unchanged.
                Native.HandleError(NativeMethods.PutAuthorizations(authenticationHandle.Session, UInt32.Parse(userId, CultureInfo.InvariantCulture), ref objRef, (uint)authorizations.Count, block, mode));
            }
            finally
            {
                // The block is released whether PutAuthorizations succeeds or throws.
                Marshal.FreeHGlobal(block);
            }
        }
    }

    /// <summary>
    /// A change of the logged-on user's own password.
    /// </summary>
    [DataContract(Namespace = RepositoryNamespace.Uri)]
    public class PasswordUpdate
    {
        [DataMember]
        public string OldPassword { get; set; }

        [DataMember]
        public string NewPassword { get; set; }

        public static void ChangePassword(AuthenticationHandle authenticationHandle, PasswordUpdate passwordUpdate)
        {
            ParameterCheck.NonNull(passwordUpdate, "passwordUpdate");
            // Unlike the other calls, this one takes the session id as a UTF-16 string in
            // unmanaged memory rather than the session pointer; the copy is freed in the finally.
            IntPtr key = Marshal.StringToHGlobalUni(authenticationHandle.SessionId);
            try
            {
                Native.HandleError(NativeMethods.ChangeOwnPassword(key, passwordUpdate.OldPassword, passwordUpdate.NewPassword));
            }
            finally
            {
                Marshal.FreeHGlobal(key);
            }
        }
    }

    /// <summary>
    /// Settings of the current session.
    /// </summary>
    [DataContract(Namespace = RepositoryNamespace.Uri)]
    public class SessionData
    {
        [DataMember]
        public string Language { get; set; }
    }

    /// <summary>
    /// A message the repository left for the user.
    /// </summary>
    [DataContract(Namespace = RepositoryNamespace.Uri)]
    public class UserMessage
    {
        [DataMember]
        public string Id { get; set; }

        [DataMember]
        public string Text { get; set; }

        [DataMember]
        public string Date { get; set; }

        [DataMember]
        public bool Read { get; set; }

        internal static UserMessage From(UserMessageData data)
        {
            // The message id is the object id part of the native reference; text, date and the
            // read flag are copied unchanged.
            return new UserMessage { Id = data.Ref.ObjectId, Text = data.Text, Date = data.Date, Read = data.Read };
        }

        public static UserMessage SetMessageAsRead(AuthenticationHandle authenticationHandle, string id)
        {
            ObjectRef message = new ObjectRef(ClassIds.UserMessage, id);
            IntPtr data;
            // The message is addressed by the UserMessage class id, and the record the library
            // returns is converted with From.
            Native.HandleError(NativeMethods.SetMessageAsRead(authenticationHandle.Session, ref message, out data));
            return From(Native.Read<UserMessageData>(authenticationHandle.Session, data));
        }
    }

    [CollectionDataContract(Namespace = RepositoryNamespace.Uri, Name = "UserMessages", ItemName = "UserMessage")]
    public class UserMessageCollection : List<UserMessage>
    {
        public static UserMessageCollection GetMessageCollection(AuthenticationHandle authenticationHandle, bool includeAlreadyRead)
        {
            uint count;
            IntPtr data;
            // includeAlreadyRead is passed to the library unchanged; each returned record is
            // converted with UserMessage.From after ReadArray frees the block.
            Native.HandleError(NativeMethods.GetMessageCollection(authenticationHandle.Session, includeAlreadyRead, out count, out data));
            UserMessageCollection messages = new UserMessageCollection();
            messages.AddRange(Native.ReadArray<UserMessageData>(authenticationHandle.Session, count, data).ConvertAll(UserMessage.From));
            return messages;
        }
    }
}
