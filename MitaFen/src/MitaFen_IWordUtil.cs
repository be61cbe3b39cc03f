using System;
using System.Web;
using System.Windows.Forms;
using System.Security.Permissions;
using System.Runtime.InteropServices;
using Microsoft.Win32;

namespace MitaFen
{
	#region ObjectSafetyOptions enums
	/// <summary>
	/// Each member is a distinct bit, so the Flags attribute lets them be OR-combined; for example,
	/// 0x1 | 0x2 gives 3, meaning both untrusted caller and untrusted data.
	/// </summary>
	[Flags]
	enum ObjectSafetyOptions
	{
            INTERFACESAFE_FOR_UNTRUSTED_CALLER = 0x00000001,
            INTERFACESAFE_FOR_UNTRUSTED_DATA = 0x00000002,
            INTERFACE_USES_DISPEX = 0x00000004,
            INTERFACE_USES_SECURITY_MANAGER = 0x00000008
	}
	#endregion
	
	/// <summary>
	/// The fixed GUID identifies this interface to COM clients, and the dual type exposes it
	/// through both IDispatch and a vtable, so changing the GUID or member order breaks clients
	/// already bound to it.
	/// </summary>
	[Guid("AEA6837B-54EC-4430-AA0E-834B86089D34")]
	[InterfaceType(ComInterfaceType.InterfaceIsDual)]
	[ComVisible(true)]
	public interface IWordUtil
	{
		/// <summary>
		/// Properties become COM get/put pairs; those declared without set are read-only to
		/// callers.
		/// </summary>
		int FileAccessStyle { get; set; }
		string LastError { get; }
		int FileCheckTimeout { get; set; }
		int FileCheckInterval { get; set; }
		bool DeleteAfterUpload { get; set; }
		bool UploadAfterSave { get; set; }
		bool NewInstanceUponError { get; set; }
		bool SuppressInteraction { get; set; }
		string OLSUploadURL { get; set; }
		string OLSDownloadURL { get; set; }
		bool IsDocumentClosed { get; }
		bool Logging { get; set; }
		string Version { get; }

		/// <summary>
		/// LinkDemand checks only the immediate caller, at JIT link time, for unmanaged code
		/// permission.
		/// </summary>
		[SecurityPermission(SecurityAction.LinkDemand, UnmanagedCode = true)]
		bool EditBase64(string name, string base64);
		[SecurityPermission(SecurityAction.LinkDemand, UnmanagedCode = true)]
		bool EditDocument(int callId, string location);
		[SecurityPermission(SecurityAction.LinkDemand, UnmanagedCode = true)]
		bool Edit(string name, string location);		
		[SecurityPermission(SecurityAction.LinkDemand, UnmanagedCode = true)]
		bool PrintDocument(int callId, string location, string printer, bool inBackground);
		[SecurityPermission(SecurityAction.LinkDemand, UnmanagedCode = true)]
		bool Print(string name, string location, string printer, bool inBackground);
		[SecurityPermission(SecurityAction.LinkDemand, UnmanagedCode = true)]
		bool UploadDocument();
	}
}
