/*
 * Contract for an item carrying a settable display name and bitmap.
 */
using System.Drawing;

namespace IxleRen.Common.Types
{
    public interface IToolboxItem
    {
        string DisplayName { get; set; }

        Bitmap Bitmap { get; set; }
    }
}
