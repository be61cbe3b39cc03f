using System.Runtime.InteropServices;
using System.ComponentModel;
using System.Security.Principal;
using System.Text;

namespace IxleRen.Common.Utils.NetUse
{
    /// <summary>
    /// NetUse API http://msdn.microsoft.com/en-us/library/windows/desktop/aa370655%28v=vs.85%29.aspx
    /// </summary>
    public static class NetUse
    {
        /// <summary>
        /// The field order and Unicode strings must match the native USE_INFO_2 layout exactly;
        /// reordering the fields corrupts the call.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        internal struct USE_INFO_2
        {
            internal string ui2_local;
            internal string ui2_remote;
            internal string ui2_password;
            internal uint ui2_status;
            internal uint ui2_asg_type;
            internal uint ui2_refcount;
            internal uint ui2_usecount;
            internal string ui2_username;
            internal string ui2_domainname;
        }

        [DllImport("NetApi32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        internal static extern uint NetUseAdd(string UncServerName, int Level,
                    ref USE_INFO_2 Buf, out uint ParmError);

        [DllImport("NetApi32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        internal static extern uint NetUseDel(string UncServerName,
                    string UseName, int ForceCond);


        /// <summary>
        /// The service provider does not determine the drive letters that are available. To avoid mapping to 
        /// in-use drive letters, query the system for their current usage. 
        /// </summary>
        /// <param name="strLocalName">[in]Pointer to a constant null-terminated string that specifies the name of 
        /// the local resource for which to retrieve the associated network name. For example, this parameter may 
        /// specify a local drive (D:) or a local spool (LPT1:) device.</param>
        /// <param name="strbldRemoteName">[out]Pointer to a buffer for the null-terminated string that represents the
        /// network name associated with the local name upon a successful return.</param>
        /// <param name="intRemoteNameLength">[in/out]Pointer to the size of the buffer pointed to by the remoteName 
        /// parameter. After the function returns, this integer value contains the actual number of characters copied
        /// into the buffer (3.51 and later). If the remoteName parameter is null and the function succeeds, 
        /// the value of this variable is the number of bytes required to store the result.(3.1 and earlier) 
        /// If the remoteName parameter is null and the call succeeds, the variable contains the required buffer size.
        /// If the call failed because the buffer was too small, the variable contains the required buffer size.
        /// </param>
        /// <returns>0 if success, other value for an error.</returns>
        [DllImport("mpr.dll")]
        public static extern int WNetGetConnection(string strLocalName, StringBuilder strbldRemoteName, ref int intRemoteNameLength);

        /// <summary>
        /// Use the Add method to connect a local device to a network resource.
        /// </summary>
        /// <param name="localName">Name of the local device to be redirected.</param>
        /// <param name="remoteName">Network path to which the local_name is to be mapped..</param>
        /// <param name="traceInformation">Information about the result in the background.</param>
        /// <returns>0 for success, other values for errors or warnings.</returns>
        public static int Add(string localName,
                    string remoteName, out string traceInformation)
        {
            // Null credentials mean the connection uses the current user's credentials.
            return Add(localName, remoteName, null, null, null, out traceInformation);
        }

        /// <summary>
        /// Use the Add method to connect a local device to a network resource.
        /// </summary>
        /// <param name="localName">Name of the local device to be redirected.</param>
        /// <param name="remoteName">Network path to which the local_name is to be mapped..</param>
        /// <param name="userName">User name for explicit credentials.</param>
        /// <param name="password">Password for explicit credentials.</param>
        /// <param name="domainName">Name of the domain for domain users.</param>
        /// <param name="traceInformation">Information about the result in the background.</param>
        /// <returns>0 for success, other values for errors or warnings.</returns>
        public static int Add(string localName,
                    string remoteName, string userName, string password, string domainName, out string traceInformation)
        {
            string remoteNameOfLocalName;
            // A return of 0 means the drive is already connected, and the return value decides the
            // branches below.
            int returnCode = CheckDrive(localName, out remoteNameOfLocalName);
            string currentUser = "n.v.";
            WindowsIdentity currentIdentity = WindowsIdentity.GetCurrent();
            if (currentIdentity != null)
            {
                currentUser = currentIdentity.Name;
            }

            // The details text is added to every trace and error message so failures show the
            // drive's state before the mapping.
            var details = $"CheckDriveDetails: returnCode '{returnCode}', drive '{localName}', remoteName '{remoteNameOfLocalName}', userName '{currentUser}'";

            if (returnCode == 0)
            {
                // drive is already mapped
                if (string.Compare(remoteName, remoteNameOfLocalName, System.StringComparison.InvariantCultureIgnoreCase) == 0)
                {
                    // warning, nothing need to do
                    traceInformation = $"Drive '{localName}' was already mapped to '{remoteName}', no action was performed. ({details})";
                    // Return codes are: 0 mapped now, 1 already mapped to the same path, 2 drive
                    // taken by another path; a failed mapping throws instead.
                    return 1;
                }

                // localName is already mapped to another remotename
                traceInformation = $"Could not map drive '{localName}' to '{remoteName}' as the remote path '{remoteNameOfLocalName}' is already mapped to drive '{localName}'. ({details})";
                return 2;
            }

            USE_INFO_2 useinfo = new USE_INFO_2();

            useinfo.ui2_local = localName;
            useinfo.ui2_remote = remoteName;
            useinfo.ui2_asg_type = 0;
            useinfo.ui2_usecount = 1;
            useinfo.ui2_username = userName;
            useinfo.ui2_password = password;
            useinfo.ui2_domainname = domainName;

            uint paramErrorIndex;
            // An empty server name means the local computer, and level 2 selects the USE_INFO_2
            // layout.
            uint retval = NetUseAdd(string.Empty, 2, ref useinfo, out paramErrorIndex);
            if (retval != 0)
            {
                // ERROR_INVALID_PARAMETER
                if (retval == 87)
                {
                    // Convert the paramErrorIndex into the actual by name parameter.
                    string paramError;
                    switch (paramErrorIndex)
                    {
                        // USE_LOCAL_PARMNUM: the ui2_local member was the member in error.
                        case 1:
                            paramError = "localName";
                            break;

                        // USE_REMOTE_PARMNUM: the ui2_remote member was the member in error.
                        case 2:
                            paramError = "remoteName";
                            break;

                        // USE_PASSWORD_PARMNUM: the ui2_password member was the member in error.
                        case 3:
                            paramError = "password";
                            break;

                        // USE_ASGTYPE_PARMNUM: the ui2_asg_type member was the member in error.
                        case 4:
                            paramError = "asgType";
                            break;

                        // USE_USERNAME_PARMNUM: the ui2_username member was the member in error.
                        case 5:
                            paramError = "userName";
                            break;

                        // USE_DOMAINNAME_PARMNUM: the ui2_domainname member was the member in error.
                        case 6:
                            paramError = "domainName";
                            break;

                        default:
                            paramError = string.Empty;
                            break;
                    }
                    // An unknown parameter index falls through to the general Win32Exception
                    // below.
                    if (!string.IsNullOrEmpty(paramError))
                        throw new Win32Exception((int)retval, SR.ErrorNetUseAdd(localName, paramError));
                }

                Win32Exception ex = new Win32Exception((int)retval);
                throw new Win32Exception($"{ex.Message}. ({details})", ex);
            }

            traceInformation = $"Mapped drive '{localName}' to '{remoteName}'. ({details})";
            return 0;
        }

        /// <summary>
        /// Use the Delete function to remove the connection between the redirected device and the shared resource that the device points to.
        /// </summary>
        /// <param name="localName">Name of the local device whose connection is to be removed. 
        /// The name can be a device name or a drive letter (e.g. "F:","LPT1:").</param>
        public static void Delete(string localName)
        {
            // USE_LOTS_OF_FORCE
            uint rc = NetUseDel(string.Empty, localName, 2);
            if (rc != 0)
            {
                throw new Win32Exception((int)rc);
            }
        }

        /// <summary>
        /// Check if drive letter is already mapped.
        /// </summary>
        /// <param name="driveLetter">Driveletter to check, for example 'N:'.</param>
        /// <param name="remoteName">Remote name of driveletter if connected.</param>
        /// <returns>WinIO error code.</returns>
        public static int CheckDrive(string driveLetter, out string remoteName)
        {
            StringBuilder connectedPath = new StringBuilder();
            // The buffer holds 256 characters; WNetGetConnection reports through size if a longer
            // path needs more room.
            int size = 256;
            connectedPath.Capacity = size;
            int returnValue = WNetGetConnection(driveLetter, connectedPath, ref size);
            remoteName = connectedPath.ToString();

            return returnValue;
        }
    }
}
