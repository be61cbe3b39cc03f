/*
 * Hands out one blank bitmap per image list type, created on the first request and cached in
 * fBlank so later calls for that type get the same instance.
 */
using System.Collections.Generic;
using System.Drawing;

namespace IxleRen.Common.Resources
{
    public enum ImageListType
    {
        Small,
        Medium,
        Large,
        Form
    }

    /// <summary>
    /// The shared icons of the shell, by name. The icons are blank placeholders.
    /// </summary>
    public static class GlobalImageList
    {
        private static readonly Dictionary<ImageListType, Image> fBlank = new Dictionary<ImageListType, Image>();

        public static Image GetImage(ImageListType listType, ImageConstants image)
        {
            Image result;
            if (!fBlank.TryGetValue(listType, out result))
            {
                // Small gives 16 by 16 pixels, Medium 24 by 24, and Large and Form both 32 by 32.
                int size = listType == ImageListType.Small ? 16 : listType == ImageListType.Medium ? 24 : 32;
                result = new Bitmap(size, size);
                fBlank.Add(listType, result);
            }
            return result;
        }
    }
}
