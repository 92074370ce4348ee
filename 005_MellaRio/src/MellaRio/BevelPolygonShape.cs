/*
 * Builds a four-sided outline that fills the given bounds except that one corner is moved 20
 * percent of the height toward the opposite edge, so the top or bottom edge slants. The shared
 * AppState.Orientation value is read on each call and picks which corner moves. The points are
 * then turned into a closed polygon path for the caller.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
namespace MellaRio 
{
    internal class BevelPolygonShape : ShapeBase
    {
        internal BevelPolygonShape(RenderContext3 worksheetHelper, float left, float top, ShapeStyle presetType) : base(worksheetHelper, left, top, presetType)
        {
        }

        internal override GraphicsPath CreatePath(RectangleF rect)
        {
            float x = rect.X;
            float y = rect.Y;
            float width = rect.Width;
            float height = rect.Height;

            // The points run clockwise on screen from the top-left corner, so AddPolygon traces
            // the outline without crossing itself.
            PointF[] points = new PointF[4];
            int this_orientationType = AppState.Orientation;
           
            switch (this_orientationType)
            {
                // Orientation 1 lowers the top-left corner. For a rect at (0,0) sized 100 by 50,
                // the points are (0,10), (100,0), (100,50), (0,50).
                case 1:
                    {
                        points[0] = new PointF(x, y + 0.2f * height);
                        points[1] = new PointF(x + width, y);
                        points[2] = new PointF(x + width, y + height);
                        points[3] = new PointF(x, y + height);
                        break;
                    }
                // Orientation 2 raises the bottom-left corner to 80 percent of the height, so the
                // bottom edge slopes down toward the right.
                case 2:
                    {
                        points[0] = new PointF(x, y);
                        points[1] = new PointF(x + width, y);
                        points[2] = new PointF(x + width, y + height);
                        points[3] = new PointF(x, y + 0.8f * height);
                        break;
                    }
                // Orientation 3 raises the bottom-right corner instead, so the bottom edge slopes
                // up toward the right.
                case 3:
                    {
                        points[0] = new PointF(x, y);
                        points[1] = new PointF(x + width, y);
                        points[2] = new PointF(x + width, y + 0.8f * height);
                        points[3] = new PointF(x, y + height);
                        break;
                    }
                // Orientation 4 lowers the top-right corner by 20 percent of the height.
                case 4:
                    {
                        points[0] = new PointF(x, y);
                        points[1] = new PointF(x + width, y + 0.2f * rect.Height);
                        points[2] = new PointF(x + width, y + height);
                        points[3] = new PointF(x, y + height);
                        break;
                    }
            }

            // AddPolygon adds a closed figure, so no CloseFigure call is needed.
            GraphicsPath path = new GraphicsPath();
            path.AddPolygon(points);
            return path;
        }
    }
}
