/*
 * Document formats numbered 0 to 5 implicitly, with Unknown as the default.
 */
namespace IxleRen.Common.Types
{
    public enum OdinDocumentType
    {
        Unknown,

        DynamicWord,

        StaticWord,

        PDF,

        TIFF,

        XPS
    }
}
