// ShapeDrawer2: draws a chart marker's symbol centred on a point (tfd and DrawMarker are the names its callers give the
// step). Written from its callers, the line layouts: the symbol is filled with the marker's fill and outlined with its
// border; the dash, the cross and the plus are strokes only. Automatic draws a square, None and Picture draw nothing.
using System.Drawing;
using System.Drawing.Drawing2D;

internal static class ShapeDrawer2
{
    internal static void tfd(RenderContext context, float x, float y, ChartMarker marker, float size) => DrawMarker(context, x, y, marker, size);

    internal static void DrawMarker(RenderContext context, float x, float y, ChartMarker marker, float size)
    {
        if (marker == null || size <= 0f)
        {
            return;
        }
        float h = size / 2f;
        RectangleF box = new RectangleF(x - h, y - h, size, size);
        GraphicsPath path = new GraphicsPath();
        bool filled = true;
        switch (marker.GetStyle())
        {
            case ShapeKind3.Circle:
                path.AddEllipse(box);
                break;
            case ShapeKind3.Dot:
                path.AddEllipse(x - h / 2f, y - h / 2f, h, h);
                break;
            case ShapeKind3.Diamond:
                path.AddPolygon(new[] { new PointF(x, box.Top), new PointF(box.Right, y), new PointF(x, box.Bottom), new PointF(box.Left, y) });
                break;
            case ShapeKind3.Triangle:
                path.AddPolygon(new[] { new PointF(x, box.Top), new PointF(box.Right, box.Bottom), new PointF(box.Left, box.Bottom) });
                break;
            case ShapeKind3.Square:
            case ShapeKind3.Automatic:
                path.AddRectangle(box);
                break;
            case ShapeKind3.Dash:
                filled = false;
                path.AddLine(box.Left, y, box.Right, y);
                break;
            case ShapeKind3.Plus:
                filled = false;
                path.AddLine(box.Left, y, box.Right, y);
                path.StartFigure();
                path.AddLine(x, box.Top, x, box.Bottom);
                break;
            case ShapeKind3.X:
            case ShapeKind3.Star:
                filled = false;
                path.AddLine(box.Left, box.Top, box.Right, box.Bottom);
                path.StartFigure();
                path.AddLine(box.Left, box.Bottom, box.Right, box.Top);
                if (marker.GetStyle() == ShapeKind3.Star)
                {
                    path.StartFigure();
                    path.AddLine(x, box.Top, x, box.Bottom);
                }
                break;
            default:
                return;
        }
        if (filled && marker.GetFill().IsVisible())
        {
            context.FillPath(marker.GetFill().CreateBrush(box), path);
        }
        if (marker.GetBorder().HasFill)
        {
            context.DrawPath(StrokeDrawing.CreatePen(marker.GetBorder()), path);
        }
    }
}
