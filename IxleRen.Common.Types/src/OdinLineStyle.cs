/*
 * Line styles numbered implicitly from 0, with Solid as the default value.
 */
namespace IxleRen.Common.Types
{
    public enum OdinLineStyle
    {
        Solid,

        Dashed,

        Dotted
    }
}
