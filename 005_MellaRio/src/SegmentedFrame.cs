/*
 * Draws the frame as five pieces: a central panel, a piece running out to each side edge, and two
 * small shaded pieces where those meet the panel. DrawFrame requests parts 0 to 4 from
 * BuildSegmentPath. Each call first recomputes the band depth and the panel half-width into the
 * two fields, then builds only the requested part. Fills follow the Sizer setting and outlines the
 * Spacer setting, each skipped when empty, and the element content is drawn last.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class SegmentedFrame : ShapeBase2
{
    /// <summary>
    /// Half the width of the central panel, rewritten on every BuildSegmentPath call.
    /// </summary>
    private float centerOffset;
    /// <summary>
    /// Depth of the lower band, measured up from the bottom edge, rewritten on every
    /// BuildSegmentPath call.
    /// </summary>
    private float ribbonDepth;

    internal SegmentedFrame(IGraphicsCanvas canvas, float width, float height, DiagramElement element) : base(canvas, width, height, element) { }

    internal override void DrawFrame()
    {
        float x = element.X();
        float y = element.Y();
        float width = element.Width();
        float height = element.Height();
        new RectangleF(x, y, width, height);
        Pen pen = DrawingHelper.CreatePen(element.Spacer());
        GraphicsPath graphicsPath = BuildSegmentPath(x, y, width, height, 0);
        Brush brush = DrawingHelper.CreateBrush(element.Sizer(), graphicsPath);
        GraphicsPath graphicsPath2 = BuildSegmentPath(x, y, width, height, 1);
        Brush brush2 = DrawingHelper.CreateBrush(element.Sizer(), graphicsPath2);
        GraphicsPath graphicsPath3 = BuildSegmentPath(x, y, width, height, 2);
        Brush brush3 = DrawingHelper.CreateBrush(element.Sizer(), graphicsPath3);
        GraphicsPath graphicsPath4 = BuildSegmentPath(x, y, width, height, 3);
        // Parts 3 and 4 alone get the shaded brush, and filling in 0 to 4 order paints them last,
        // over the side pieces.
        Brush brush4 = DrawingHelper.CreateShadedBrush(element.Sizer(), graphicsPath4, 0.8f, 0f);
        GraphicsPath graphicsPath5 = BuildSegmentPath(x, y, width, height, 4);
        Brush brush5 = DrawingHelper.CreateShadedBrush(element.Sizer(), graphicsPath5, 0.8f, 0f);

        if (!element.Sizer().IsEmpty())
        {
            canvas.FillPath(brush, graphicsPath);
            canvas.FillPath(brush2, graphicsPath2);
            canvas.FillPath(brush3, graphicsPath3);
            canvas.FillPath(brush4, graphicsPath4);
            canvas.FillPath(brush5, graphicsPath5);
        }

        if (!element.Spacer().IsEmpty())
        {
            canvas.DrawPathSimple(pen, graphicsPath);
            canvas.DrawPathSimple(pen, graphicsPath2);
            canvas.DrawPathSimple(pen, graphicsPath3);
            canvas.DrawPathSimple(pen, graphicsPath4);
            canvas.DrawPathSimple(pen, graphicsPath5);
        }

        base.DrawContent();
    }

    internal GraphicsPath BuildSegmentPath(float x, float y, float width, float height, int part)
    {
        GraphicsPath graphicsPath = new GraphicsPath();

        // Two parameters are taken by position: the first sets the depth, the second the panel
        // width. A single parameter is matched by id, 327 for depth and 328 for width, and the
        // other value keeps its default. The defaults are 5452 and 18753, also used for any other
        // count.
        if (element.Controller.Parameters.Count == 2)
        {
            ribbonDepth = element.Height() * Convert.ToSingle(((ShapeParameter)element.Controller.Parameters[0]).GetValue()) / coordinateSize;
            // A value equal to coordinateSize gives a centerOffset of a third of the width, so the
            // panel takes two thirds of it.
            centerOffset = element.Width() / 3 * Convert.ToSingle(((ShapeParameter)element.Controller.Parameters[1]).GetValue()) / coordinateSize;
        }
        else if (element.Controller.Parameters.Count == 1)
        {
            if (((ShapeParameter)element.Controller.Parameters[0]).GetId() == 327)
            {
                ribbonDepth = element.Height() * Convert.ToSingle(((ShapeParameter)element.Controller.Parameters[0]).GetValue()) / coordinateSize;
            }
            else
            {
                ribbonDepth = element.Height() * 5452 / coordinateSize;
            }

            if (((ShapeParameter)element.Controller.Parameters[0]).GetId() == 328)
            {
                centerOffset = element.Width() / 3 * Convert.ToSingle(((ShapeParameter)element.Controller.Parameters[0]).GetValue()) / coordinateSize;
            }
            else
            {
                centerOffset = element.Width() / 3 * 18753 / coordinateSize;
            }
        }
        else
        {
            ribbonDepth = element.Height() * 5452 / coordinateSize;
            centerOffset = element.Width() / 3 * 18753 / coordinateSize;
        }

        // Example: width 300, height 100, centerOffset 100 and ribbonDepth 25 give sideInset 50,
        // bandTop 75 and bandHeight 25, so the panel spans x 50 to 250. BandHeight always equals
        // ribbonDepth.
        float sideInset = width / 2 - centerOffset;
        float bandTop = height - ribbonDepth;
        float bandHeight = height - bandTop;

        if (part == 0)
        {
            // The panel's bottom edge at bandTop has corner arcs 0.0555·width wide; 0.0277 is half
            // that, where arcs meet lines. StartFigure then begins a separate run up the right
            // side, across the top and down the left.
            graphicsPath.AddArc(x + sideInset, y + bandTop, 0.0555f * width, bandHeight / 2, 180, 90);
            graphicsPath.AddLine(x + sideInset + 0.0277f * width, y + bandTop, x + width - 0.0277f * width - sideInset, y + bandTop);
            graphicsPath.AddArc(x + width - 0.0555f * width - sideInset, y + bandTop, 0.0555f * width, bandHeight / 2, -90, 90);
            graphicsPath.StartFigure();
            graphicsPath.AddLine(x + width - sideInset, y + height - 3 * bandHeight / 4, x + width - sideInset, y + bandHeight / 4);
            graphicsPath.AddArc(x + width - 0.0555f * width - sideInset, y, 0.0555f * width, bandHeight / 2, 0, -90);
            graphicsPath.AddLine(x + width - sideInset - 0.0277f * width, y, x + sideInset + 0.0277f * width, y);
            graphicsPath.AddArc(x + sideInset, y, 0.0555f * width, bandHeight / 2, 270, -90);
            graphicsPath.AddLine(x + sideInset, y + bandHeight / 4, x + sideInset, y + height - 3 * bandHeight / 4);
        }
        else if (part == 1)
        {
            // The piece starts at the left edge at y + bandHeight, runs to the panel side and
            // down, and curls under through two arcs. It returns to the edge via a point at x +
            // 0.125·width, which is (37.5, 62.5) in the example, and CloseFigure joins it to the
            // start.
            graphicsPath.AddLine(x, y + bandHeight, x + sideInset, y + bandHeight);
            graphicsPath.AddLine(x + sideInset, y + bandHeight, x + sideInset, y + height - 3 * bandHeight / 4);
            graphicsPath.AddArc(x + sideInset, y + bandTop, 0.0555f * width, bandHeight / 2, 180, -90);
            graphicsPath.AddLine(x + sideInset + 0.0277f * width, y + height - bandHeight / 2, x + sideInset + 0.1f * width, y + height - bandHeight / 2);
            graphicsPath.AddArc(x + sideInset + 0.0722f * width, y + bandTop + bandHeight / 2, 0.0555f * width, bandHeight / 2, 270, 180);
            graphicsPath.AddLine(x, y + height, x + 0.125f * width, y + bandHeight + bandTop / 2);
            graphicsPath.AddLine(x + 0.125f * width, y + bandHeight + bandTop / 2, x, y + bandHeight);
            graphicsPath.CloseFigure();
        }
        else if (part == 2)
        {
            // Mirrors part 1, with x terms measured back from x + width.
            graphicsPath.AddLine(x + width, y + bandHeight, x + width - sideInset, y + bandHeight);
            graphicsPath.AddLine(x + width - sideInset, y + bandHeight, x + width - sideInset, y + height - 3 * bandHeight / 4);
            graphicsPath.AddArc(x + width - 0.0555f * width - sideInset, y + bandTop, 0.0555f * width, bandHeight / 2, 0, 90);
            graphicsPath.AddArc(x + width - sideInset - 0.1277f * width, y + bandTop + bandHeight / 2, 0.0555f * width, bandHeight / 2, 270, -180);
            graphicsPath.AddLine(x + width, y + height, x + 0.875f * width, y + bandHeight + bandTop / 2);
            graphicsPath.AddLine(x + 0.875f * width, y + bandHeight + bandTop / 2, x + width, y + bandHeight);
            graphicsPath.CloseFigure();
        }
        else if (part == 3)
        {
            // An open arc run between the panel's corner and the curl arc, plus a separate
            // two-line figure at 0.1277·width from the panel side.
            graphicsPath.AddArc(x + sideInset, y + bandTop, 0.0555f * width, bandHeight / 2, 270, -180);
            graphicsPath.AddArc(x + sideInset + 0.0722f * width, y + bandTop + bandHeight / 2, 0.0555f * width, bandHeight / 2, 270, 90);
            graphicsPath.StartFigure();
            graphicsPath.AddLine(x + sideInset + 0.1277f * width, y + height - bandHeight / 4, x + sideInset + 0.1277f * width, y + bandTop);
            graphicsPath.AddLine(x + sideInset + 0.1277f * width, y + bandTop, x + sideInset + 0.0277f * width, y + bandTop);
        }
        else
        {
            graphicsPath.AddArc(x + width - 0.0555f * width - sideInset, y + bandTop, 0.0555f * width, bandHeight / 2, 270, 180);
            graphicsPath.AddArc(x + width - sideInset - 0.1277f * width, y + bandTop + bandHeight / 2, 0.0555f * width, bandHeight / 2, 270, -90);
            graphicsPath.StartFigure();
            graphicsPath.AddLine(x + width - sideInset - 0.1277f * width, y + height - bandHeight / 4, x + width - sideInset - 0.1277f * width, y + bandTop);
            graphicsPath.AddLine(x + width - sideInset - 0.1277f * width, y + bandTop, x + width - sideInset - 0.0277f * width, y + bandTop);
        }

        return graphicsPath;
    }
}
