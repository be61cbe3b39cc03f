/*
 * Feature bits as hex powers of two, without a Flags attribute.
 */
namespace IxleRen.Common.Types
{
    public enum LicenseFeature
    {
        None = 0x0,
        Basic = 0x1,
        Xdata = 0x2,
        Odin = 0x4,
        ObjectVersioning = 0x8
    }
}
