using Divelements.SandGrid;
using IxleRen.Common.Resources;

namespace IxleRen.Common.Components
{
    /// <summary>
    /// The grid used by the shell's views.
    /// </summary>
    public class SandGridEx : SandGrid
    {
    }

    /// <summary>
    /// Base of the rows that the shell's views put in their grids.
    /// </summary>
    public class BaseGridRow : GridRow
    {
        public BaseGridRow()
        {
        }

        public BaseGridRow(GridCell[] cells)
            : base(cells)
        {
        }

        /// <summary>Whether the row shows an image (in the cell of ImageColumnIndex).</summary>
        public bool ShowImages { get; set; }

        public int ImageColumnIndex { get; set; }

        /// <summary>The shared icon that the row shows.</summary>
        public ImageConstants ImageKey { get; set; }
    }
}
