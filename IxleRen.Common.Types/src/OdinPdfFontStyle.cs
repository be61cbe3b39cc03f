/*
 * Font style bits as int constants that combine with |; Bold | Italic gives 3.
 */
namespace IxleRen.Common.Types
{
    public static class OdinPdfFontStyle
    {
        public const int Normal = 0;

        public const int Bold = 1;

        public const int Italic = 2;

        public const int Underline = 4;

        public const int Strikethrough = 8;
    }
}
