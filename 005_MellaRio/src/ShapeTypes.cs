/*
 * Three ShapeBase subclasses that turn a shape's DrawingState (position, size, flips, and the
 * adjust values in Geometry, expressed in units of 1/100000) into GDI+ paths and paint them on
 * Canvas. RoundedButtonShape computes five separate paths with hand-tuned arcs and lines, fills
 * all of them, strokes all of them, then draws the shape's content. BezierFrameShape only supplies
 * a path through its GetPath override: a closed figure whose top and bottom edges are two-lobed
 * Bezier waves, mirrored according to the flip flags. SegmentedBorderShape builds a declarative
 * ChartLayout from two adjust values, four formula rules, two handles and one five-point path. It
 * asks the layout for paths sized to the shape bounds and strokes them with antialiasing.
 */
using System;
using System.Text;

using System.Drawing;
using System.Drawing.Drawing2D;

/// <summary>
/// Draws a five-part figure. Piece 0 is a top band with rounded corners, pieces 1 and 2 are notched
/// left and right flaps, and pieces 3 and 4 are small curled folds joining the band to each flap.
/// </summary>
internal class RoundedButtonShape : ShapeBase
{
    /// <summary>
    /// Overwritten on every GetPath call from the current DrawingState, so the values only hold for
    /// the call in progress.
    /// </summary>
    private float adjustwidth;
    private float adjustheight;

    /// <summary>
    /// Sets the drawing angle to 180 when the shape is not flipped vertically, and to 0 when it is.
    /// This choice is made once, at construction.
    /// </summary>
    internal RoundedButtonShape(RenderContext context, float x, float y, ShapeStyle style)
        : base(context, x, y, style)
    {
        if (!DrawingState.GetFlipV())
        {
            DrawingState.SetAngle(180);
        }
        else
        {
            DrawingState.SetAngle(0);
        }
    }
    /// <summary>
    /// Left, top, width and height are read once here and passed to each of the five GetPath calls,
    /// so all pieces share one coordinate frame.
    /// </summary>
    internal override void Draw()
    {
        float left = DrawingState.GetLeft();
        float top = DrawingState.GetTop();
        float width = DrawingState.GetWidth();
        float height = DrawingState.GetHeight();

        RectangleF rect = new RectangleF(left, top, width, height);

        // The fill brush is built against the whole bounding rectangle rather than against any
        // single piece, so one brush spans all five pieces.
        System.Drawing.Drawing2D.GraphicsPath boundpath = new System.Drawing.Drawing2D.GraphicsPath ();
        boundpath .AddRectangle (rect);

        Brush fill = BoundsCalculator.CreatePathBrush(DrawingState.GetFill(), boundpath);
        Pen line = BoundsCalculator.CreatePen(DrawingState.GetLine());

        // Indexes 0 to 4 select the band, left flap, right flap, left fold and right fold, in that
        // order.
        System.Drawing.Drawing2D.GraphicsPath path = GetPath(left, top, width, height,  0);
        System.Drawing.Drawing2D.GraphicsPath path2 = GetPath(left, top, width, height,  1);
        System.Drawing.Drawing2D.GraphicsPath path3 = GetPath(left, top, width, height,  2);
        System.Drawing.Drawing2D.GraphicsPath path4 = GetPath(left, top, width, height,  3);
        System.Drawing.Drawing2D.GraphicsPath path5 = GetPath(left, top, width, height,  4);

        // Every fill is done before any outline. If the pieces were filled and stroked one at a
        // time, a later fill could paint over an earlier piece's outline where the pieces meet.
        if (!DrawingState.GetFill().IsNoFill())
        {
            Canvas.FillPath(fill, path);
            Canvas.FillPath(fill, path2);
            Canvas.FillPath(fill, path3);
            Canvas.FillPath(fill, path4);
            Canvas.FillPath(fill, path5);
        }
        if (!DrawingState.GetLine().IsNoLine())
        {
            Canvas.DrawPath(line, path);
            Canvas.DrawPath(line, path2);
            Canvas.DrawPath(line, path3);
            Canvas.DrawPath(line, path4);
            Canvas.DrawPath(line, path5);
        }
        // Content is drawn after the outlines, so it sits on top of the shape.
        base.DrawContent();
    }

    /// <summary>
    /// Builds one piece of the figure. The adjust sizes are recomputed from DrawingState's own
    /// width and height, not from the width and height parameters. Convert.ToSingle throws if a
    /// stored adjust value cannot be converted.
    /// </summary>
    public System.Drawing.Drawing2D.GraphicsPath GetPath(float left, float top, float width, float height, int index)
    {
        System.Drawing.Drawing2D.GraphicsPath path = new System.Drawing.Drawing2D.GraphicsPath();
        // The first adjust value scales the height. The optional second value scales half the
        // width and falls back to 50000 when it is absent.
        if (DrawingState.Geometry != null && DrawingState.Geometry.AdjustValues.Count > 0)
        {
            adjustheight = DrawingState.GetHeight() * Convert.ToSingle(DrawingState.Geometry.AdjustValues[0]) / 100000f;
            adjustwidth = DrawingState.GetWidth() / 2f * (DrawingState.Geometry.AdjustValues.Count > 1 ? Convert.ToSingle(DrawingState.Geometry.AdjustValues[1]) : 50000f) / 100000f;
        }
        else
        {
            // Example with no geometry, width 200 and height 100: adjustheight = 100*16667/100000
            // = 16.667, and adjustwidth = 100*50000/100000 = 50.
            adjustheight = DrawingState.GetHeight() * 16667f / 100000f;
            adjustwidth = DrawingState.GetWidth() / 2f * 50000f / 100000f;
        }

        // Continuing the example: InnerHorzPoint = 100 - 50 = 50, InnerVerPoint = 100 - 16.667 =
        // 83.333, and adjArrowHorzPoint = 16.667, which always equals adjustheight. Corner arcs
        // are then 0.0555*200 = 11.1 wide and 8.333 tall.
        float InnerHorzPoint = width / 2f - adjustwidth;
        float InnerVerPoint = height - adjustheight;
        float adjArrowHorzPoint = height - InnerVerPoint;

        // Band. The first figure is an open arc-line-arc along y = InnerVerPoint. StartFigure then
        // begins a second figure that runs up the right inner edge, across the top between two
        // rounded corners, and down the left inner edge. Both figures stay unclosed.
        if (index == 0)
        {
            path.AddArc(left + InnerHorzPoint, top + InnerVerPoint, 0.0555f * width, adjArrowHorzPoint / 2, 180, 90);
            path.AddLine(left + InnerHorzPoint + 0.0277f * width, top + InnerVerPoint, left + width - 0.0277f * width - InnerHorzPoint, top + InnerVerPoint);
            path.AddArc(left + width - 0.0555f * width - InnerHorzPoint, top + InnerVerPoint, 0.0555f * width, adjArrowHorzPoint / 2, -90, 90);
            path.StartFigure();
            path.AddLine(left + width - InnerHorzPoint, top + height - 3 * adjArrowHorzPoint / 4, left + width - InnerHorzPoint, top + adjArrowHorzPoint / 4);
            path.AddArc(left + width - 0.0555f * width - InnerHorzPoint, top, 0.0555f * width, adjArrowHorzPoint / 2, 0, -90);
            path.AddLine(left + width - InnerHorzPoint - 0.0277f * width, top, left + InnerHorzPoint + 0.0277f * width, top);
            path.AddArc(left + InnerHorzPoint, top, 0.0555f * width, adjArrowHorzPoint / 2, 270, -90);
            path.AddLine(left + InnerHorzPoint, top + adjArrowHorzPoint / 4, left + InnerHorzPoint, top + height - 3 * adjArrowHorzPoint / 4);
        }
        else if (index == 1)
        {
            // Left flap. It runs from the left edge at y = adjArrowHorzPoint to the inner left
            // edge and down, curls through two arcs, then goes diagonally to the bottom-left
            // corner and back up through a notch at 12.5% of the width. CloseFigure joins the
            // notch line back to the start.
            path.AddLine(left, top + adjArrowHorzPoint, left + InnerHorzPoint, top + adjArrowHorzPoint);
            path.AddLine(left + InnerHorzPoint, top + adjArrowHorzPoint, left + InnerHorzPoint, top + height - 3 * adjArrowHorzPoint / 4);
            path.AddArc(left + InnerHorzPoint, top + InnerVerPoint, 0.0555f * width, adjArrowHorzPoint / 2, 180, -90);
            path.AddLine(left + InnerHorzPoint + 0.0277f * width, top + height - adjArrowHorzPoint / 2, left + InnerHorzPoint + 0.1f * width, top + height - adjArrowHorzPoint / 2);
            path.AddArc(left + InnerHorzPoint + 0.0722f * width, top + InnerVerPoint + adjArrowHorzPoint / 2, 0.0555f * width, adjArrowHorzPoint / 2, 270, 180);
            path.AddLine(left, top + height, left + 0.125f * width, top + adjArrowHorzPoint + InnerVerPoint / 2);
            path.AddLine(left + 0.125f * width, top + adjArrowHorzPoint + InnerVerPoint / 2, left, top + adjArrowHorzPoint);

            path.CloseFigure();
        }
        else if (index == 2)
        {
            // Right flap: the mirror image of index 1, measured from the right edge, with its
            // notch at 87.5% of the width.
            path.AddLine(left + width, top + adjArrowHorzPoint, left + width - InnerHorzPoint, top + adjArrowHorzPoint);
            path.AddLine(left + width - InnerHorzPoint, top + adjArrowHorzPoint, left + width - InnerHorzPoint, top + height - 3 * adjArrowHorzPoint / 4);
            path.AddArc(left + width - 0.0555f * width - InnerHorzPoint, top + InnerVerPoint, 0.0555f * width, adjArrowHorzPoint / 2, 0, 90);
            path.AddArc(left + width - InnerHorzPoint - 0.1277f * width, top + InnerVerPoint + adjArrowHorzPoint / 2, 0.0555f * width, adjArrowHorzPoint / 2, 270, -180);
            path.AddLine(left + width, top + height, left + 0.875f * width, top + adjArrowHorzPoint + InnerVerPoint / 2);
            path.AddLine(left + 0.875f * width, top + adjArrowHorzPoint + InnerVerPoint / 2, left + width, top + adjArrowHorzPoint);

            path.CloseFigure();
        }
        else if (index == 3)
        {
            // Left fold. Two arcs form the curl. A separate open figure then adds the short
            // vertical and horizontal lines that tuck it under the band.
            path.AddArc(left + InnerHorzPoint, top + InnerVerPoint, 0.0555f * width, adjArrowHorzPoint / 2, 270, -180);
            path.AddArc(left + InnerHorzPoint + 0.0722f * width, top + InnerVerPoint + adjArrowHorzPoint / 2, 0.0555f * width, adjArrowHorzPoint / 2, 270, 90);
            path.StartFigure();
            path.AddLine(left + InnerHorzPoint + 0.1277f * width, top + height - adjArrowHorzPoint / 4, left + InnerHorzPoint + 0.1277f * width, top + InnerVerPoint);
            path.AddLine(left + InnerHorzPoint + 0.1277f * width, top + InnerVerPoint, left + InnerHorzPoint + 0.0277f * width, top + InnerVerPoint);
        }
        else
        {
            // Right fold, mirroring index 3. This branch also catches any index outside 0 to 3,
            // negative values included.
            path.AddArc(left + width - 0.0555f * width - InnerHorzPoint, top + InnerVerPoint, 0.0555f * width, adjArrowHorzPoint / 2, 270, 180);
            path.AddArc(left + width - InnerHorzPoint - 0.1277f * width, top + InnerVerPoint + adjArrowHorzPoint / 2, 0.0555f * width, adjArrowHorzPoint / 2, 270, -90);
            path.StartFigure();
            path.AddLine(left + width - InnerHorzPoint - 0.1277f * width, top + height - adjArrowHorzPoint / 4, left + width - InnerHorzPoint - 0.1277f * width, top + InnerVerPoint);
            path.AddLine(left + width - InnerHorzPoint - 0.1277f * width, top + InnerVerPoint, left + width - InnerHorzPoint - 0.0277f * width, top + InnerVerPoint);
        }
        return path;
    }

}
internal partial class BezierFrameShape : ShapeBase
{

    internal BezierFrameShape(RenderContext context, float x, float y, ShapeStyle style)
        : base(context, x, y, style)
    {
    }

    /// <summary>
    /// Position and size come from DrawingState and are forwarded to the four-argument overload.
    /// </summary>
    internal override System.Drawing.Drawing2D.GraphicsPath GetPath(RectangleF bounds)
    {
        float left = DrawingState.GetLeft();
        float top = DrawingState.GetTop();
        float width = DrawingState.GetWidth();
        float height = DrawingState.GetHeight();
        return GetPath(left, top, width, height);
    }

    /// <summary>
    /// Builds a closed figure whose top and bottom edges are each made of two Bezier lobes. GDI+
    /// joins consecutive Beziers whose ends do not meet with straight segments, and these segments
    /// form the side edges. CloseFigure adds the last side.
    /// </summary>
    public System.Drawing.Drawing2D.GraphicsPath GetPath(float left, float top, float width, float height)
    {
        System.Drawing.Drawing2D.GraphicsPath path = new System.Drawing.Drawing2D.GraphicsPath();

        float ShapeHeight = 0;
        float ShapeWidth = 0;
        // The first adjust value sets the wave amplitude as a fraction of the height. The optional
        // second value sets a horizontal offset as a fraction of the width and defaults to 0 when
        // missing. With no geometry, the amplitude is 6.52% of the height and the offset is 0.
        if (DrawingState.Geometry != null && DrawingState.Geometry.AdjustValues.Count > 0)
        {
            ShapeHeight = Convert.ToSingle(DrawingState.Geometry.AdjustValues[0]) * height / 100000f;
            ShapeWidth = DrawingState.Geometry.AdjustValues.Count > 1 ? Convert.ToSingle(DrawingState.Geometry.AdjustValues[1]) * width / 100000f : 0f;
        }
        else
        {
            ShapeHeight = 6520f * height / 100000f;
            ShapeWidth = 0f * width / 100000f;
        }
        // Example: width 200, height 100, adjust values 6520 and 10000 give ShapeHeight 6.52,
        // ShapeWidth 20 and innerWidth 200 - 40 = 160. If the offset's magnitude exceeds half the
        // width, innerWidth becomes negative.
        float innerWidth = width - 2 * Math.Abs(ShapeWidth);

        // Equal flip flags (both set or both clear) keep the unmirrored layout. Otherwise the else
        // branch draws the same waves mirrored left to right.
        if (DrawingState.GetFlipH() == DrawingState.GetFlipV())
        {
            if (ShapeWidth >= 0f)
            {
                // With a non-negative offset, the top wave runs from left to left + innerWidth at
                // top + ShapeHeight. In the example that is x 0 to 160, with control points at top
                // - 2h and top + 4h. The bottom wave then runs from the right edge back to left +
                // 2*|ShapeWidth|, which is x 200 to 40, so the bottom edge sits shifted right.
                path.AddBezier(left, top + ShapeHeight, left + innerWidth / 4, top - 2 * ShapeHeight, left + innerWidth / 4, top + 4 * ShapeHeight, left + innerWidth / 2, top + ShapeHeight);
                path.AddBezier(left + innerWidth / 2, top + ShapeHeight, left + innerWidth / 2 + innerWidth / 4, top - 2 * ShapeHeight, left + innerWidth / 2 + innerWidth / 4, top + 4 * ShapeHeight, left + innerWidth, top + ShapeHeight);
                path.AddBezier(left + width, top + height - ShapeHeight, left + 2 * Math.Abs(ShapeWidth) + 3 * innerWidth / 4, top + height + 2 * ShapeHeight, left + 2 * Math.Abs(ShapeWidth) + 3 * innerWidth / 4, top + height - 4 * ShapeHeight, left + 2 * Math.Abs(ShapeWidth) + innerWidth / 2, top + height - ShapeHeight);
                path.AddBezier(left + 2 * Math.Abs(ShapeWidth) + innerWidth / 2, top + height - ShapeHeight, left + 2 * Math.Abs(ShapeWidth) + innerWidth / 4, top + height + 2 * ShapeHeight, left + 2 * Math.Abs(ShapeWidth) + innerWidth / 4, top + height - 4 * ShapeHeight, left + 2 * Math.Abs(ShapeWidth), top + height - ShapeHeight);
                path.CloseFigure();
            }
            else
            {
                // A negative offset swaps which edge is shifted: the top wave starts at left +
                // 2*|ShapeWidth|, and the bottom wave ends at the left edge.
                path.AddBezier(left + 2 * Math.Abs(ShapeWidth), top + ShapeHeight, left + 2 * Math.Abs(ShapeWidth) + innerWidth / 4, top - 2 * ShapeHeight, left + 2 * Math.Abs(ShapeWidth) + innerWidth / 4, top + 4 * ShapeHeight, left + 2 * Math.Abs(ShapeWidth) + innerWidth / 2, top + ShapeHeight);
                path.AddBezier(left + 2 * Math.Abs(ShapeWidth) + innerWidth / 2, top + ShapeHeight, left + 2 * Math.Abs(ShapeWidth) + innerWidth / 2 + innerWidth / 4, top - 2 * ShapeHeight, left + 2 * Math.Abs(ShapeWidth) + innerWidth / 2 + innerWidth / 4, top + 4 * ShapeHeight, left + width, top + ShapeHeight);
                path.AddBezier(left + innerWidth, top + height - ShapeHeight, left + 3 * innerWidth / 4, top + height + 2 * ShapeHeight, left + 3 * innerWidth / 4, top + height - 4 * ShapeHeight, left + innerWidth / 2, top + height - ShapeHeight);
                path.AddBezier(left + innerWidth / 2, top + height - ShapeHeight, left + innerWidth / 4, top + height + 2 * ShapeHeight, left + innerWidth / 4, top + height - 4 * ShapeHeight, left, top + height - ShapeHeight);
                path.CloseFigure();
            }
        }
        else
        {
            if (ShapeWidth >= 0f)
            {
                // Mirrored version: the top wave runs right to left, from the right edge to left +
                // 2*|ShapeWidth|, and the bottom wave runs left to right, from the left edge to
                // left + innerWidth.
                path.AddBezier(left + width, top + ShapeHeight, left + 2 * Math.Abs(ShapeWidth) + 3 * innerWidth / 4, top - 2 * ShapeHeight, left + 2 * Math.Abs(ShapeWidth) + 3 * innerWidth / 4, top + 4 * ShapeHeight, left + 2 * Math.Abs(ShapeWidth) + innerWidth / 2, top + ShapeHeight);
                path.AddBezier(left + 2 * Math.Abs(ShapeWidth) + innerWidth / 2, top + ShapeHeight, left + 2 * Math.Abs(ShapeWidth) + innerWidth / 4, top - 2 * ShapeHeight, left + 2 * Math.Abs(ShapeWidth) + innerWidth / 4, top + 4 * ShapeHeight, left + 2 * Math.Abs(ShapeWidth), top + ShapeHeight);
                path.AddBezier(left, top + height - ShapeHeight, left + innerWidth / 4, top + height + 2 * ShapeHeight, left + innerWidth / 4, top + height - 4 * ShapeHeight, left + innerWidth / 2, top + height - ShapeHeight);
                path.AddBezier(left + innerWidth / 2, top + height - ShapeHeight, left + 3 * innerWidth / 4, top + height + 2 * ShapeHeight, left + 3 * innerWidth / 4, top + height - 4 * ShapeHeight, left + innerWidth, top + height - ShapeHeight);
                path.CloseFigure();
            }
            else
            {
                path.AddBezier(left + innerWidth, top + ShapeHeight, left + 3 * innerWidth / 4, top - 2 * ShapeHeight, left + 3 * innerWidth / 4, top + 4 * ShapeHeight, left + innerWidth / 2, top + ShapeHeight);
                path.AddBezier(left + innerWidth / 2, top + ShapeHeight, left + innerWidth / 4, top - 2 * ShapeHeight, left + innerWidth / 4, top + 4 * ShapeHeight, left, top + ShapeHeight);
                path.AddBezier(left + 2 * Math.Abs(ShapeWidth), top + height - ShapeHeight, left + 2 * Math.Abs(ShapeWidth) + innerWidth / 4, top + height + 2 * ShapeHeight, left + 2 * Math.Abs(ShapeWidth) + innerWidth / 4, top + height - 4 * ShapeHeight, left + 2 * Math.Abs(ShapeWidth) + innerWidth / 2, top + height - ShapeHeight);
                path.AddBezier(left + 2 * Math.Abs(ShapeWidth) + innerWidth / 2, top + height - ShapeHeight, left + 2 * Math.Abs(ShapeWidth) + 3 * innerWidth / 4, top + height + 2 * ShapeHeight, left + 2 * Math.Abs(ShapeWidth) + 3 * innerWidth / 4, top + height - 4 * ShapeHeight, left + width, top + height - ShapeHeight);
                path.CloseFigure();
            }
        }
        return path;

    }

}
internal class SegmentedBorderShape : ShapeBase
{

    internal SegmentedBorderShape(RenderContext context, float x, float y, ShapeStyle style)
        : base(context, x, y, style)
    {
    }
    /// <summary>
    /// Builds the border as a parametric ChartLayout rather than by direct path arithmetic, then
    /// only strokes the result. No fill is painted here.
    /// </summary>
    internal override void Draw()
    {
        long adjust1 = 0L;
        long adjust2 = 0L;
        // Both adjust values default to 50000, and a missing second value also becomes 50000.
        // Convert.ToInt64 throws on a value that cannot be converted.
        if (DrawingState.Geometry != null && DrawingState.Geometry.AdjustValues.Count > 0)
        {
            adjust1 = Convert.ToInt64(DrawingState.Geometry.AdjustValues[0]);
            adjust2 = (DrawingState.Geometry.AdjustValues.Count > 1) ? Convert.ToInt64(DrawingState.Geometry.AdjustValues[1]) : 50000L;
        }
        else
        {
            adjust1 = 50000L;
            adjust2 = 50000L;
        }

        // The two named inputs to the layout, carrying the adjust values in their 1/100000 units.
        NamedValue[] values = new NamedValue[2];
        values[0] = new NamedValue(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 9), adjust1);
        values[1] = new NamedValue(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 9), adjust2);

        // Four formula rules, evaluated by the layout. Two are multiply-divide rules with divisor
        // 100000, and two are add-divide rules with divisor 2.
        RangeRule[] rules = new RangeRule[4];
        rules[0] = new RangeRule(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 9), CodeKind2.MultiplyDivide, -27273042329602L, 27273042316901L, 100000L, false);
        rules[1] = new RangeRule(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 9), CodeKind2.AddDivide, -27273042329612L, -27273042329610L, 2L, false);
        rules[2] = new RangeRule(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 9), CodeKind2.MultiplyDivide, -27273042329603L, 27273042316902L, 100000L, false);
        rules[3] = new RangeRule(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 9), CodeKind2.AddDivide, -27273042329609L, -27273042329614L, 2L, false);

        // Two drag handles. The first constrains its first axis to plus or minus 2147483647, the
        // second constrains its other axis the same way, and long.MaxValue fills the slots each
        // handle leaves unused.
        BoundsRule[] handles = new BoundsRule[2];
        handles[0] = new BoundsRule(false, 27273042316901L, -2147483647L, 2147483647L, long.MaxValue, long.MaxValue, long.MaxValue, -27273042329612L, -27273042329615L);
        handles[1] = new BoundsRule(false, long.MaxValue, long.MaxValue, long.MaxValue, 27273042316902L, -2147483647L, 2147483647L, -27273042329613L, -27273042329614L);

        // A single path of five commands, one move and four lines. It takes ten values, read as
        // five x,y pairs.
        DataTable[] paths = new DataTable[1];
        TagKind[] types = new TagKind[5];
        types[0] = TagKind.MoveTo;
        types[1] = TagKind.LineTo;
        types[2] = TagKind.LineTo;
        types[3] = TagKind.LineTo;
        types[4] = TagKind.LineTo;
        paths[0] = new DataTable(types, new long[]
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
        }, 0L, 0L, AxisType2.Normal, true, true);

        // The null argument is passed where a fourth table would go. The two AdjustPoint values
        // are the last arguments.
        ChartLayout layout = new ChartLayout(values, rules, null, handles, paths, new AdjustPoint(-27273042329608L, -27273042329609L), new AdjustPoint(-27273042329610L, -27273042329611L));
        layout.SetMode(RenderMode2.Normal);

        float left;
        float top;
        // Offset or embedded shapes are drawn at OffsetX and OffsetY. Other shapes subtract the
        // frame origin, so the shape is placed relative to its frame.
        if (DrawingState.HasOffset || DrawingState.IsEmbedded)
        {
            left = OffsetX;
            top = OffsetY;
        }
        else
        {
            left = -DrawingState.GetFrameBounds().X;
            top = -DrawingState.GetFrameBounds().Y;
        }
        float width = DrawingState.GetBounds().Width;
        float height = DrawingState.GetBounds().Height;
        RectangleF rect = new RectangleF(left, top, width, height);

        // The current smoothing mode is saved so that it can be put back after the antialiased
        // drawing.
        SmoothingMode smoothingMode = Canvas.GetSmoothingMode();
        Canvas.SetSmoothingMode(SmoothingMode.AntiAlias);

        GraphicsPath rectPath = new GraphicsPath();
        rectPath.AddRectangle(rect);

        BoundsCalculator.CreatePathBrush(DrawingState.GetFill(), rectPath);
        Pen line = BoundsCalculator.CreatePen(DrawingState.GetLine());

        // The layout evaluates its rules against this rectangle and returns the scaled paths. When
        // it returns none, the method exits at once and skips content drawing.
        GraphicsPath[] resultPath = layout.GetPaths(rect.X, rect.Y, rect.Width, rect.Height);
        int ArrayLength = resultPath.Length;
        if (ArrayLength == 0)
        {
            return;
        }

        // Each returned path is stroked with the shared pen, and only when the shape has a line.
        for (int i = 0; i < ArrayLength; i++)
        {
            if (!DrawingState.GetLine().IsNoLine())
            {
                Canvas.DrawPath(line, resultPath[i]);
            }
        }
        // Content is drawn before the saved smoothing mode is restored, so it is also rendered
        // antialiased.
        base.DrawContent();
        Canvas.SetSmoothingMode(smoothingMode);
    }
}
