/*
 * Draws column headers for multi-column sorting. A SortGridColumn gets a gradient header and a
 * sort triangle taken from its own SortDirection while the grid has no single SortColumn. All
 * other headers are left to WindowsXPRenderer. SortGridColumn.DrawCell applies the same test to
 * tint its cells, so headers and cells agree on when this look applies.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using Divelements.SandGrid;
using Divelements.SandGrid.Rendering;
using DrawItemState = Divelements.SandGrid.Rendering.DrawItemState;

namespace IxleRen.Odin.OdinViews.GridDataObjects
{
    public class MultiSortColumnRenderer : WindowsXPRenderer
    {
        #region public methods

        public override void DrawColumnHeader(Graphics graphics, GridColumn column, Rectangle bounds, TextFormattingInformation textFormat, DrawItemState state)
        {
            // Because | binds tighter than ||, a null column falls back at once. Otherwise the
            // header falls back when its type is not exactly SortGridColumn (which excludes
            // subclasses) or when the grid has its own SortColumn.
            if (column == null || column.GetType() != typeof(SortGridColumn) | column.Grid.SortColumn != null)
            {
                base.DrawColumnHeader(graphics, column, bounds, textFormat, state);
                return;
            }

            if (SystemInformation.HighContrast)
            {
                graphics.FillRectangle(SystemBrushes.Control, bounds);
            }
            else
            {
                // The gradient's end colour mixes Control with ControlDark by factor 0.4 while the
                // header is pressed and 0.9 otherwise.
                float amount = (state & DrawItemState.Pressed) == DrawItemState.Pressed ? 0.4F : 0.9F;
                using (var brush = new LinearGradientBrush(new Point(bounds.Left, bounds.Top - 1), new Point(bounds.Left, bounds.Bottom), SystemColors.Control, DrawingMethods.InterpolateColors(SystemColors.Control, SystemColors.ControlDark, amount)))
                {
                    // Factors 0, 0 and 0.9 at positions 0, 0.75 and 1 keep the top three quarters
                    // plain Control and shade only the lowest quarter, towards 90% of the end
                    // colour.
                    var blend = new Blend(3);
                    blend.Positions[0] = 0;
                    blend.Factors[0] = 0.0F;
                    blend.Positions[1] = 0.75F;
                    blend.Factors[1] = 0.0F;
                    blend.Positions[2] = 1;
                    blend.Factors[2] = 0.9F;
                    brush.Blend = blend;
                    graphics.FillRectangle(brush, bounds);
                }
            }

            graphics.DrawLine(SystemPens.ControlDark, bounds.X, bounds.Bottom - 1, bounds.Right - 1, bounds.Bottom - 1);

            // Hot-tracked headers get a light overlay at alpha 150 and a two-pixel orange line
            // along the bottom. Both are skipped in high contrast.
            if (!SystemInformation.HighContrast && (state & DrawItemState.HotLight) == DrawItemState.HotLight)
            {
                using (var brush = new SolidBrush(Color.FromArgb(150, SystemColors.ControlLightLight)))
                {
                    graphics.FillRectangle(brush, bounds);
                }

                graphics.DrawLine(Pens.Orange, bounds.X, bounds.Bottom - 1, bounds.Right - 1, bounds.Bottom - 1);
                graphics.DrawLine(Pens.Orange, bounds.X, bounds.Bottom - 2, bounds.Right - 1, bounds.Bottom - 2);
            }

            // The left highlight is drawn only when another column precedes this one, so the first
            // header has no left separator.
            if (column == null || column.PreviousColumn != null)
                graphics.DrawLine(SystemPens.ControlLightLight, bounds.Left, bounds.Top + 2, bounds.Left, bounds.Bottom - 5);

            graphics.DrawLine(SystemPens.ControlDark, bounds.Right - 1, bounds.Top + 2, bounds.Right - 1, bounds.Bottom - 5);
            graphics.DrawLine(SystemPens.ControlLightLight, bounds.Left, bounds.Top, bounds.Right - 1, bounds.Top);

            if (column != null)
            {
                // The text area shifts one pixel right and down while pressed, and loses 12 pixels
                // of width when sorted to leave room for the triangle.
                bounds = column.TextBounds;
                if ((state & DrawItemState.Pressed) == DrawItemState.Pressed)
                    bounds.Offset(1, 1);

                if (((SortGridColumn)column).SortDirection != SortOrder.None)
                    bounds.Width -= 12;

                IndependentText.DrawText(graphics, column.HeaderText, column.Font, bounds, textFormat, SystemColors.ControlText, SystemBrushes.ControlText);

                if (column.HeaderImage != null)
                {
                    bounds = column.ImageBounds;
                    if ((state & DrawItemState.Pressed) == DrawItemState.Pressed)
                        bounds.Offset(1, 1);

                    graphics.DrawImage(column.HeaderImage, bounds);
                }

                if (((SortGridColumn)column).SortDirection != SortOrder.None)
                {
                    int triangleLeft;
                    // The triangle sits opposite the text: at the text area's left edge for
                    // far-aligned text in left-to-right grids or near-aligned text in
                    // right-to-left ones, and 11 pixels in from the right edge otherwise.
                    if ((column.HorizontalAlignment == StringAlignment.Far
                         && !column.Grid.RightToLeft)
                        || (column.HorizontalAlignment == StringAlignment.Near
                            && column.Grid.RightToLeft))
                    {
                        triangleLeft = column.TextBounds.Left;
                    }
                    else
                    {
                        triangleLeft = column.TextBounds.Right - 11;
                    }

                    // Both tests need a text area wider than 9 pixels. Example: Left 10 and Right
                    // 60 give 49, which passes; Right 15 gives 4, which is below Left, so no
                    // triangle is drawn.
                    if (triangleLeft < column.TextBounds.Right - 9)
                    {
                        if (triangleLeft >= column.TextBounds.Left)
                        {
                            Point[] points;
                            var verticalTriangleMiddle = column.Bounds.Top + column.Bounds.Height / 2;
                            // Descending draws a 9-pixel triangle pointing down; ascending draws a
                            // 10-pixel triangle pointing up. Both are centred on the header's
                            // vertical middle and filled with ControlText at alpha 70.
                            if (((SortGridColumn)column).SortDirection == SortOrder.Descending)
                            {
                                points = new[]{
                                    new Point(triangleLeft, verticalTriangleMiddle - 3),
                                    new Point(triangleLeft + 9, verticalTriangleMiddle - 3),
                                    new Point(triangleLeft + 4, verticalTriangleMiddle + 2)};
                            }
                            else
                            {
                                points = new[]{
                                    new Point(triangleLeft, verticalTriangleMiddle + 2),
                                    new Point(triangleLeft + 10, verticalTriangleMiddle + 2),
                                    new Point(triangleLeft + 5, verticalTriangleMiddle - 4)};
                            }

                            using (var brush = new SolidBrush(Color.FromArgb(70, SystemColors.ControlText)))
                            {
                                graphics.FillPolygon(brush, points);
                            }
                        }
                    }
                }
            }
        }
        #endregion
    }
}
