/*
 * Declares the shared types and COM contracts of the component: a delegate and a dispatch event
 * interface for sending notifications and Base64 payloads to a scripting host, internal enums for
 * transfer results and file access styles, the imported IObjectSafety interface a host can query
 * about scripting safety, and the dual IFileUtil interface with upload, download, select and
 * configuration members.
 */
using System;
using System.Security;
using System.Security.Permissions;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace MitaFen
{
    /// <summary>
    /// Its signature matches IExposedEvents.Base64Data, so a handler can pass the name and Base64
    /// text straight through.
    /// </summary>
    public delegate void Base64DataEvent(string name, string base64);

    // enums

    internal enum FileTransferResult
    {
        OK,
        FileTooLarge,
        IncorrectFileExtension,
        GeneralError
    }

    internal enum FileAccessStyles
    {
        Http,
        FileDirect,
        FileLocalCopy,
        Base64
    }

    /// <summary>
    /// PreserveSig hands the method's return value back as a raw status code, so a failure is not
    /// turned into an exception.
    /// </summary>
    [ComImport, Guid("CB5BDC81-93C1-11CF-8F20-00805F2CD064"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [ComVisible(true)]
    public interface IObjectSafety
    {
        [MethodImplAttribute(MethodImplOptions.PreserveSig)]
        long GetInterfaceSafetyOptions(ref Guid id, out int supportedOptions, out int enabledOptions);

        [MethodImplAttribute(MethodImplOptions.PreserveSig)]
        long SetInterfaceSafetyOptions(ref Guid id, int optionSetMask, int enabledOptions);
    }

    [Guid("0F0CA8CA-1FC1-4599-8DBE-7AE74CD0A668")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    [ComVisible(true)]
    public interface IExposedEvents
    {
        /// <summary>
        /// Script hosts bind events by these DispId numbers, so changing them breaks existing event
        /// handlers.
        /// </summary>
        [DispId(1)]
        void Ready();

        [DispId(2)]
        void ReadyError();

        [DispId(3)]
        void Focus();

        [DispId(4)]
        void Saved();

        [DispId(5)]
        void Base64Data(string name, string base64);
    }

    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    [ComVisibleAttribute(true)]
    [Guid("D6866802-2F42-4279-911C-8A9E2E881163")]
    public interface IFileUtil
    {
        /// <summary>
        /// A LinkDemand checks only the immediate caller's unmanaged-code permission, once, when
        /// the call is linked.
        /// </summary>
        [SecurityPermission(SecurityAction.LinkDemand, UnmanagedCode = true)]                            
        int DoUploadLimited(string url, int maxSizeInKB);
        
        [SecurityPermission(SecurityAction.LinkDemand, UnmanagedCode = true)]
        int DoUpload(string url);

        [SecurityPermission(SecurityAction.LinkDemand, UnmanagedCode = true)]
        int DoDownLoad(string url);

        int DoSelect();

        string LastError { get; }

        void AddAllowedFileExtension(string label, string extension);

        string LocationOnClient { get; set; }
        string LocationOnITPServer { get; set; }
        string Version { get; }
        bool Logging { get; set; }
    }
}
