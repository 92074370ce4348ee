/*
 * Builds a rectangle outline whose top or bottom edge is a curve instead of a straight line,
 * returned as a GraphicsPath. CreateOutline reads transform.tmy to pick which edge curves and
 * which way it slopes. It sets four corner points as fractions of rect and replaces one edge with
 * a cubic Bezier whose two control points both sit at the horizontal midpoint.
 */
using MellaRio.Core.Spreadsheet.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class CurvedRectangleShape : ShapeBase2
{
    /// <summary>
    /// Passes all arguments to the base constructor; this class adds only the outline geometry.
    /// </summary>
    internal CurvedRectangleShape(RenderContext2 context, float width, float height, spr័ data)
        : base(context, width, height, data)
    {

    }

    internal override GraphicsPath CreateOutline(RectangleF rect)
    {
        GraphicsPath graphicsPath = new GraphicsPath();
        // Corner order is points[0] top-left, points[1] top-right, points[2] bottom-right and
        // points[3] bottom-left, so in screen coordinates each case runs clockwise and ends back
        // at points[0].
        PointF[] points = new PointF[4];

        // Values 1 and 4 curve the bottom edge and 2 and 3 the top. Any other value matches no
        // case, so no segments are added before CloseFigure.
        switch (transform.tmy)
        {
            case 3:
            {
                // For a 100x100 rect at the origin: the curve runs from (0,20) through controls
                // (50,20) and (50,-13) to (100,7). The right side then goes to (100,100), the
                // bottom to (0,100) and the left side back up.
                points[0] = new PointF(rect.X, rect.Y + rect.Height * 0.2F);
                points[1] = new PointF(rect.X + rect.Width, rect.Y + rect.Height * 0.07F);
                points[2] = new PointF(rect.X + rect.Width, rect.Y + rect.Height);
                points[3] = new PointF(rect.X, rect.Y  +  rect.Height);
                PointF pointF0;
                PointF pointF1;
                pointF0 = new PointF(rect.X + rect.Width/2, rect.Y - rect.Height * 0.13F);
                pointF1 = new PointF(rect.X + rect.Width*0.5F, rect.Y + 0.2F * rect.Height);
                graphicsPath.AddBezier(points[0], pointF1, pointF0, points[1]);
                graphicsPath.AddLine(points[1], points[2]);
                graphicsPath.AddLine(points[2], points[3]);
                graphicsPath.AddLine(points[3], points[0]);

                break;
            }
            case 2:
            {
                // Mirror of case 3: the left end is at 7% and the right at 20%, and the control
                // points are passed in the opposite order, so the control above the rect (-13%)
                // comes first.
                points[0] = new PointF(rect.X, rect.Y + rect.Height * 0.07F);
                points[1] = new PointF(rect.X + rect.Width, rect.Y + rect.Height * 0.2F);
                points[2] = new PointF(rect.X + rect.Width, rect.Y + rect.Height);
                points[3] = new PointF(rect.X, rect.Y + rect.Height);
                PointF pointf0;
                PointF pointf1;
                pointf0 = new PointF(rect.X + rect.Width/2, rect.Y - rect.Height * 0.13F);
                pointf1 = new PointF(rect.X + rect.Width*0.5F, rect.Y + 0.2F * rect.Height);
                graphicsPath.AddBezier(points[0], pointf0, pointf1, points[1]);
                graphicsPath.AddLine(points[1], points[2]);
                graphicsPath.AddLine(points[2], points[3]);
                graphicsPath.AddLine(points[3], points[0]);
                break;
            }
            case 4:
            {
                // For a 100x100 rect at the origin: a straight top from (0,0) to (100,0), then
                // down to (100,93), then a curve to (0,80) through (50,113) and (50,80). The first
                // control point lies below the rect.
                points[0] = new PointF(rect.X, rect.Y);
                points[1] = new PointF(rect.X + rect.Width, rect.Y);
                points[2] = new PointF(rect.X + rect.Width, rect.Y + rect.Height * 0.93F);
                points[3] = new PointF(rect.X, rect.Y + rect.Height * 0.80F);
                PointF pointF0;
                PointF pointF1;
                pointF0 = new PointF(rect.X + rect.Width / 2, rect.Y + rect.Height * 1.13F);
                pointF1 = new PointF(rect.X + rect.Width*0.5F, rect.Y + 0.8F * rect.Height);
                graphicsPath.AddLine(points[0], points[1]);
                graphicsPath.AddLine(points[1], points[2]);
                graphicsPath.AddBezier(points[2], pointF0, pointF1, points[3]);
                graphicsPath.AddLine(points[3], points[0]);
                break;
            }
            case 1:
            {
                // Mirror of case 4: the right end is at 80% and the left at 93%, and the controls
                // are swapped so the deeper one (113%) is next to the left end.
                points[0] = new PointF(rect.X, rect.Y);
                points[1] = new PointF(rect.X + rect.Width, rect.Y);
                points[2] = new PointF(rect.X + rect.Width, rect.Y + 0.8F * rect.Height);
                points[3] = new PointF(rect.X, rect.Y + 0.93F * rect.Height);
                PointF pointf0;
                PointF pointf1;
                pointf0 = new PointF(rect.X + rect.Width / 2, rect.Y + rect.Height * 1.13F);
                pointf1 = new PointF(rect.X + rect.Width*0.5F, rect.Y + 0.8F * rect.Height);
                graphicsPath.AddLine(points[0], points[1]);
                graphicsPath.AddLine(points[1], points[2]);
                graphicsPath.AddBezier(points[2], pointf1, pointf0, points[3]);
                graphicsPath.AddLine(points[3], points[0]);
                break;
            }
        }

        // Joins the last point back to points[0], giving a closed figure that can be filled.
        graphicsPath.CloseFigure();

        return graphicsPath;
    }
}
