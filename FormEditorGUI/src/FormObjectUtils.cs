/*
 * Declares interop types for OLE data transfer and rich edit objects: a character range, a
 * FORMATETC layout, the option enums for clipboard and object queries, and COM imports of
 * IDataObject and IEnumFORMATETC. Because they are declared in this namespace, they take
 * precedence here over the same-named types in System.Runtime.InteropServices.ComTypes. STGMEDIUM,
 * DVASPECT, TYMED and the advise interfaces still come from that namespace.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;

namespace FormEditorGUI {
	[StructLayout(LayoutKind.Sequential)]
	public struct CHARRANGE 
	{
    public int cpMin;          // First character of range (0 for start of doc)
    public int cpMax;          // Last character of range (-1 for end of doc)
	}

  [StructLayout(LayoutKind.Sequential), ComVisible(false)]
  public struct FORMATETC
  {
    /// <summary>
    /// The format is marshalled as a 16-bit value, and the aspect and medium type below as 32-bit
    /// unsigned values, to match the native structure layout.
    /// </summary>
    [MarshalAs(UnmanagedType.U2)]
    public CLIPFORMAT cfFormat;
    public IntPtr ptd;
    [MarshalAs(UnmanagedType.U4)]
    public DVASPECT dwAspect;
    public int lindex;
    [MarshalAs(UnmanagedType.U4)]
    public TYMED tymed;
  }

	public enum GETCLIPBOARDDATAFLAGS 
	{
		/// <summary>
		/// These are separate operation codes, not flags to combine.
		/// </summary>
		RECO_PASTE = 0x0000,
			RECO_DROP   = 0x0001,
			RECO_COPY   = 0x0002,
			RECO_CUT    = 0x0003,
			RECO_DRAG   = 0x0004
	}

	public enum GETOBJECTOPTIONS 
	{
		REO_GETOBJ_NO_INTERFACES  = 0x00000000,
		REO_GETOBJ_POLEOBJ        = 0x00000001,
		REO_GETOBJ_PSTG           = 0x00000002,
		REO_GETOBJ_POLESITE       = 0x00000004,
		/// <summary>
		/// Equals 1 | 2 | 4 and asks for every interface listed above.
		/// </summary>
		REO_GETOBJ_ALL_INTERFACES = 0x00000007
	}

  [ComImport(), InterfaceType(ComInterfaceType.InterfaceIsIUnknown), Guid("0000010E-0000-0000-C000-000000000046"), ComVisible(true)]
  public interface IDataObject
  {

    /// <summary>
    /// The methods must keep this order, because a ComImport interface maps its declarations onto
    /// vtable slots in sequence. PreserveSig hands back each HRESULT as a number instead of
    /// throwing.
    /// </summary>
    [MethodImpl(MethodImplOptions.PreserveSig)]
    uint GetData (ref FORMATETC a, ref STGMEDIUM b );
    [MethodImplAttribute(MethodImplOptions.PreserveSig)]
    uint GetDataHere ([In] ref FORMATETC pFormatetc,out STGMEDIUM pMedium );
    [MethodImplAttribute(MethodImplOptions.PreserveSig)]
    uint QueryGetData( [In] ref FORMATETC pFormatetc );
    [MethodImplAttribute(MethodImplOptions.PreserveSig)]
    uint GetCanonicalFormatEtc ( [In] ref FORMATETC  pformatectIn,out FORMATETC pformatetcOut );
    [MethodImplAttribute(MethodImplOptions.PreserveSig)]
    uint SetData([In] ref FORMATETC pFormatectIn, [In] ref STGMEDIUM pmedium, [In,MarshalAs(UnmanagedType.Bool)] bool fRelease );
    [MethodImplAttribute(MethodImplOptions.PreserveSig)]
    uint EnumFormatEtc ( uint dwDirection,[MarshalAs(UnmanagedType.Interface)] out IEnumFORMATETC penum );
    [MethodImplAttribute(MethodImplOptions.PreserveSig)]
    uint DAdvise([In] ref FORMATETC pFormatetc, int advf,[In,MarshalAs(UnmanagedType.Interface)] IAdviseSink pAdvSink, out uint pdwConnection );
    [MethodImplAttribute(MethodImplOptions.PreserveSig)]
    uint DUnadvise(uint dwConnection );
    [MethodImplAttribute(MethodImplOptions.PreserveSig)]
    uint EnumDAdvise([MarshalAs(UnmanagedType.Interface)] out IEnumSTATDATA ppenumAdvise );
  }

  [ComImport,Guid("00000103-0000-0000-C000-000000000046"),InterfaceType(ComInterfaceType.InterfaceIsIUnknown),ComVisible(true)]
  public interface IEnumFORMATETC
  {
    [MethodImplAttribute(MethodImplOptions.PreserveSig)][return: MarshalAs(UnmanagedType.I4)]
    int Next([In,MarshalAs(UnmanagedType.U4)] int celt,[Out]FORMATETC rgelt, [In,Out,MarshalAs(UnmanagedType.LPArray)] int[] pceltFetched);
    [MethodImplAttribute(MethodImplOptions.PreserveSig)][return: MarshalAs(UnmanagedType.I4)]
    int Skip([In,MarshalAs(UnmanagedType.U4)]int celt);
    [MethodImplAttribute(MethodImplOptions.PreserveSig)][return: MarshalAs(UnmanagedType.I4)]
    int Reset();
    [MethodImplAttribute(MethodImplOptions.PreserveSig)][return: MarshalAs(UnmanagedType.I4)]
    int Clone([Out,MarshalAs(UnmanagedType.LPArray)] IEnumFORMATETC[] ppenum);
  }

}
