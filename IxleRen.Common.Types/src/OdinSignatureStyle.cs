/*
 * Signature layouts, text alone or with an image, numbered 0 to 3.
 */
namespace IxleRen.Common.Types
{
    public enum OdinSignatureStyle
    {
        Text,

        Description,

        ImageAndText,

        ImageAndDescription
    }
}
