/*
 * Draws a frame shape that is outlined only. It reads up to two adjustment values and passes them,
 * together with fixed formula, arc and path tables, into a WorkbookModel. It then asks that model
 * for GraphicsPaths fitted to the element's bounds and strokes each one with the element's line
 * pen. Where the frame is placed depends on whether the element sits in a parent or a group. The
 * smoothing mode is switched to anti-aliasing for the drawing and put back once drawing and layout
 * finish.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

internal class ChartFrameRenderer : ShapeElement
{
    internal ChartFrameRenderer(RenderContext context, float x, float y, ShapeStyle3 style) : base(context, x, y, style)
    {
    }

    internal override void Render()
    {
        long adjust1;
        long adjust2;
        // Adjustment values are read by position, and a missing second value falls back to 50000
        // on its own. So Values = [25000] gives adjust1 = 25000 and adjust2 = 50000, and no
        // adjustments at all give 50000 for both.
        if (element.Adjustments != null && element.Adjustments.Values.Count > 0)
        {
            adjust1 = System.Convert.ToInt64(element.Adjustments.Values[0]);
            adjust2 = (element.Adjustments.Values.Count > 1) ? System.Convert.ToInt64(element.Adjustments.Values[1]) : 50000L;
        }
        else
        {
            adjust1 = 50000L;
            adjust2 = 50000L;
        }

        // The two adjustments are the model's only named values and sit beside the fixed formula,
        // arc and path tables. The single path is one MoveTo followed by four LineTo segments, so
        // its ten longs form five coordinate pairs.
        WorkbookModel model = new WorkbookModel(new NamedValue[2]
        {
            new NamedValue("", adjust1),
            new NamedValue("", adjust2)
        }, new FormulaToken3[4]
        {
            new FormulaToken3("", PathCommandKind.MultiplyDivide, -27273042329602L, 27273042316901L, 100000L, false),
            new FormulaToken3("", PathCommandKind.AddDivide, -27273042329612L, -27273042329610L, 2L, false),
            new FormulaToken3("", PathCommandKind.MultiplyDivide, -27273042329603L, 27273042316902L, 100000L, false),
            new FormulaToken3("", PathCommandKind.AddDivide, -27273042329609L, -27273042329614L, 2L, false)
        }, (ArcAnchor[])null, new ArcDefinition[2]
        {
            new ArcDefinition(false, 27273042316901L, -2147483647L, 2147483647L, long.MaxValue, long.MaxValue, long.MaxValue, -27273042329612L, -27273042329615L),
            new ArcDefinition(false, long.MaxValue, long.MaxValue, long.MaxValue, 27273042316902L, -2147483647L, 2147483647L, -27273042329613L, -27273042329614L)
        }, new ShapePath[1]
        {
            new ShapePath(new SegmentKind2[5]
            {
                SegmentKind2.MoveTo,
                SegmentKind2.LineTo,
                SegmentKind2.LineTo,
                SegmentKind2.LineTo,
                SegmentKind2.LineTo
            }, new long[10]
            {
                -27273042329608L,
                -27273042329609L,
                -27273042329612L,
                -27273042329609L,
                -27273042329612L,
                -27273042329614L,
                -27273042329610L,
                -27273042329614L,
                -27273042329610L,
                -27273042329611L
            }, 0L, 0L, FillMode2.Normal, true, true)
        }, new FieldPair(-27273042329608L, -27273042329609L), new FieldPair(-27273042329610L, -27273042329611L));
        model.Kind(RenderMode2.Default);

        float x = 0f;
        float y = 0f;
        // A nested or grouped element draws at the renderer's originX/originY. A top-level element
        // is shifted back by its own offset, so an offset of (40, 10) places the frame at (-40,
        // -10).
        if (element.HasParent || element.IsInGroup)
        {
            x = originX;
            y = originY;
        }
        else
        {
            PointF pointF = element.GetOffset();
            x = 0f - pointF.X;
            PointF pointF2 = element.GetOffset();
            y = 0f - pointF2.Y;
        }

        RectangleF rectangleF = element.GetBounds();
        float width = rectangleF.Width;
        RectangleF rectangleF2 = element.GetBounds();
        float height = rectangleF2.Height;
        RectangleF rectangleF3 = new RectangleF(x, y, width, height);
        // The earlier smoothing mode is kept here and restored only on the last line, after
        // LayoutContent.
        SmoothingMode smoothingMode = graphics.GetSmoothingMode();
        graphics.SetSmoothingMode(SmoothingMode.AntiAlias);
        GraphicsPath graphicsPath = new GraphicsPath();
        graphicsPath.AddRectangle(rectangleF3);
        ShapeGeometry2.CreatePathBrush(element.GetFill(), graphicsPath);
        Pen pen = ShapeGeometry2.CreatePen(element.GetLine());
        // The model lays its paths out inside the frame rectangle. If it returns no paths, the
        // method leaves at once, before LayoutContent runs.
        GraphicsPath[] array = model.BuildPaths(rectangleF3.X, rectangleF3.Y, rectangleF3.Width, rectangleF3.Height);
        int pathCount = array.Length;
        if (pathCount == 0)
        {
            return;
        }

        // Paths are only stroked here, never filled, and nothing is drawn when the element's line
        // is none.
        for (int i = 0; i < pathCount; i++)
        {
            if (!element.GetLine().IsNone())
            {
                graphics.DrawPath(pen, array[i]);
            }
        }

        base.LayoutContent();
        graphics.SetSmoothingMode(smoothingMode);
    }
}
