// Stand-in for the interop type that a COM reference to the Windows mscoree type library (the CLR
// hosting interface) generates: the interface slots up to the last member this project calls.
// There is no COM under Mono, so creating the host fails there.
using System;
using System.Runtime.InteropServices;

namespace mscoree
{
    [ComImport]
    [Guid("CB2F6722-AB3A-11D2-9C40-00C04FA30A3E")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface CorRuntimeHost
    {
        void CreateLogicalThreadState();
        void DeleteLogicalThreadState();
        void SwitchInLogicalThreadState(IntPtr fiberCookie);
        void SwitchOutLogicalThreadState(out IntPtr fiberCookie);
        void LocksHeldByLogicalThread(out uint count);
        void MapFile(IntPtr file, out IntPtr mapAddress);
        void GetConfiguration([MarshalAs(UnmanagedType.IUnknown)] out object configuration);
        void Start();
        void Stop();
        void CreateDomain([MarshalAs(UnmanagedType.LPWStr)] string friendlyName, [MarshalAs(UnmanagedType.IUnknown)] object identityArray, [MarshalAs(UnmanagedType.IUnknown)] out object appDomain);
        void GetDefaultDomain([MarshalAs(UnmanagedType.IUnknown)] out object appDomain);
        void EnumDomains(out IntPtr enumHandle);
        void NextDomain(IntPtr enumHandle, [MarshalAs(UnmanagedType.IUnknown)] out object appDomain);
        void CloseEnum(IntPtr enumHandle);
    }
}
