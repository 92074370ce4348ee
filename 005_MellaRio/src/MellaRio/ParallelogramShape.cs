/*
 * Builds a bar with rounded ends across the bounds: two half-ellipses, each 30 percent of the
 * width wide and full height, joined by bottom and top lines. For a width of 100, the straight
 * edges run from x + 15 to x + 85.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
namespace MellaRio 
{
    internal class ParallelogramShape : ShapeBase
    {
        internal ParallelogramShape(RenderContext3 worksheetHelper, float left, float top, ShapeStyle presetType) : base(worksheetHelper, left, top, presetType)
        {
        }

        internal override GraphicsPath CreatePath(RectangleF rect)
        {
            float x = rect.X;
            float y = rect.Y;
            float width = rect.Width;
            float height = rect.Height;

            GraphicsPath path = new GraphicsPath();
            // Starting the right cap at 270 degrees puts the first point at (x + 0.85w, y), which
            // is where the final top line ends, so the outline meets itself.
            path.AddArc(x + 0.7f * width, y, 0.3f * width, height, 270, 180);
            path.AddLine(x + 0.85f * width, y + height, x + 0.15f * width, y + height);
            path.AddArc(x, y, 0.3f * width, height, 90, 180);
            path.AddLine(x + 0.15f * width, y, x + 0.85f * width, y);
            return path;
        }
    }
}
