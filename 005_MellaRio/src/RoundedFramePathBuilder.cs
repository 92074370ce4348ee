/*
 * Draws a frame shape straight onto the canvas. It has four convex quarter-arc corners, and its
 * side edges are set in by one radius and reach out to the frame edge at mid-height through a pair
 * of concave arcs. Fill and outline use the same arc sequence, and the base label is drawn last.
 * Unlike the path builders, it takes its position from shape.Left() and Top() rather than
 * originX/originY, and it leaves the canvas smoothing mode unchanged.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

internal class RoundedFramePathBuilder : ShapeBase
{
    internal RoundedFramePathBuilder(IGraphicsCanvas canvas, float x, float y, DrawingShape shape) : base(canvas, x, y, shape)
    {
    }

    internal override void DrawShape()
    {
        float adjust = 0f;
        float x = shape.Left();
        float y = shape.Top();
        float width = shape.Frame().Width;
        float height = shape.Frame().Height;
        RectangleF bounds = new RectangleF(x, y, width, height);
        Pen pen = GraphicsHelper.CreateLinePen(shape.Outline());
        if (shape.hyperlink != null)
        {
            if (shape.hyperlink.values.Count > 0)
            {
                adjust = System.Convert.ToSingle(shape.hyperlink.values[0]);
            }
            else
            {
                adjust = 8333f;
            }
        }
        else
        {
            adjust = 8333f;
        }

        // The radius is adjust times the shorter side, divided by adjustScale, where adjust is
        // values[0] as read or 8333 when there is none. Each arc sits in a square two radii wide,
        // so the straight runs between arcs keep a non-negative length only while both width and
        // height are at least four radii.
        float radius = adjust * ((width > height) ? height : width) / adjustScale;
        if (!shape.TextBody().IsNone())
        {
            GraphicsPath graphicsPath = new GraphicsPath();
            // The eight arcs run clockwise from the top-right corner. GraphicsPath joins each arc
            // to the next with a straight line, which produces the top and bottom edges and the
            // inset side edges.
            graphicsPath.AddArc(x + width - 3f * radius, y, 2f * radius, 2f * radius, 270f, 90f);
            graphicsPath.AddArc(x + width - radius, y + height / 2f - 2f * radius, 2f * radius, 2f * radius, 180f, -90f);
            graphicsPath.AddArc(x + width - radius, y + height / 2f, 2f * radius, 2f * radius, 270f, -90f);
            graphicsPath.AddArc(x + width - 3f * radius, y + height - 2f * radius, 2f * radius, 2f * radius, 0f, 90f);
            graphicsPath.AddArc(x + radius, y + height - 2f * radius, 2f * radius, 2f * radius, 90f, 90f);
            graphicsPath.AddArc(x - radius, y + height / 2f, 2f * radius, 2f * radius, 0f, -90f);
            graphicsPath.AddArc(x - radius, y + height / 2f - 2f * radius, 2f * radius, 2f * radius, 90f, -90f);
            graphicsPath.AddArc(x + radius, y, 2f * radius, 2f * radius, 180f, 90f);
            graphicsPath.CloseFigure();
            // The fill brush is built from the finished path, so its layout follows the path's
            // shape rather than the frame rectangle.
            Brush brush = GraphicsHelper.CreatePathFillBrush(shape.TextBody(), graphicsPath);
            canvas.FillPath(brush, graphicsPath);
        }

        if (!shape.Outline().IsNone())
        {
            GraphicsPath outlinePath = new GraphicsPath();
            // The outline uses the same arcs, split by StartFigure into an open right-hand figure
            // and an open left-hand figure with no CloseFigure. As a result, the straight top and
            // bottom runs between the corners are not stroked.
            outlinePath.StartFigure();
            outlinePath.AddArc(x + width - 3f * radius, y, 2f * radius, 2f * radius, 270f, 90f);
            outlinePath.AddArc(x + width - radius, y + height / 2f - 2f * radius, 2f * radius, 2f * radius, 180f, -90f);
            outlinePath.AddArc(x + width - radius, y + height / 2f, 2f * radius, 2f * radius, 270f, -90f);
            outlinePath.AddArc(x + width - 3f * radius, y + height - 2f * radius, 2f * radius, 2f * radius, 0f, 90f);
            outlinePath.StartFigure();
            outlinePath.AddArc(x + radius, y + height - 2f * radius, 2f * radius, 2f * radius, 90f, 90f);
            outlinePath.AddArc(x - radius, y + height / 2f, 2f * radius, 2f * radius, 0f, -90f);
            outlinePath.AddArc(x - radius, y + height / 2f - 2f * radius, 2f * radius, 2f * radius, 90f, -90f);
            outlinePath.AddArc(x + radius, y, 2f * radius, 2f * radius, 180f, 90f);
            outlinePath.StartFigure();
            canvas.DrawPathSimple(pen, outlinePath);
        }

        // Called after the fill and the outline so the label is drawn on top of both.
        base.DrawLabel();
    }
}
