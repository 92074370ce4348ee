/*
 * Draws a multi-part outline shape by building a declarative model and letting it produce the
 * paths. Render takes one adjustment value (default 25000), wraps it with a fixed table of 50
 * guide formulas, four anchors, one arc definition and one segment path into a WorkbookModel. It
 * then asks that model for GraphicsPaths sized to the element bounds at the stored origin. It
 * fills and strokes each path with anti-aliasing on, draws the text through the base
 * LayoutContent, and then puts back the earlier smoothing mode.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class ShapeOutlinePainter : ShapeElement
{
    internal ShapeOutlinePainter(RenderContext context, float originX, float originY, ShapeStyle3 style) : base(context, originX, originY, style)
    {
    }

    internal override void Render()
    {
        // The first adjustment is converted to a long and used as-is. Null or empty adjustments
        // fall back to 25000.
        long adjustment;
        if (element.Adjustments == null)
        {
            adjustment = 25000L;
        }
        else if (element.Adjustments.Values.Count <= 0)
        {
            adjustment = 25000L;
        }
        else
        {
            adjustment = Convert.ToInt64(element.Adjustments.Values[0]);
        }

        // The model receives the adjustment as a single unnamed entry, so it is the only
        // adjustment value the guides can read.
        NamedValue[] adjustments = new NamedValue[1];
        adjustments[0] = new NamedValue("", adjustment);

        // The guide table is built in a fixed order of 50 entries. Each entry is an operation kind
        // (Pin, AddSubtract or MultiplyDivide) with three long operands, passed through unchanged.
        // Reordering or removing entries changes which operands the later entries and the path
        // receive, so the table must stay intact.
        FormulaToken3[] guides = new FormulaToken3[50];
        guides[0] = new FormulaToken3("", PathCommandKind.Pin, 12500L, 27273042316901L, 46875L, false);
        guides[1] = new FormulaToken3("", PathCommandKind.AddSubtract, 50000L, 0L, -27273042329612L, false);
        guides[2] = new FormulaToken3("", PathCommandKind.MultiplyDivide, -27273042329613L, 30274L, 32768L, false);
        guides[3] = new FormulaToken3("", PathCommandKind.MultiplyDivide, -27273042329613L, 12540L, 32768L, false);
        guides[4] = new FormulaToken3("", PathCommandKind.AddSubtract, -27273042329614L, 50000L, 0L, false);
        guides[5] = new FormulaToken3("", PathCommandKind.AddSubtract, -27273042329615L, 50000L, 0L, false);
        guides[6] = new FormulaToken3("", PathCommandKind.AddSubtract, 50000L, 0L, -27273042329614L, false);
        guides[7] = new FormulaToken3("", PathCommandKind.AddSubtract, 50000L, 0L, -27273042329615L, false);
        guides[8] = new FormulaToken3("", PathCommandKind.MultiplyDivide, -27273042329613L, 23170L, 32768L, false);
        guides[9] = new FormulaToken3("", PathCommandKind.AddSubtract, 50000L, -27273042329620L, 0L, false);
        guides[10] = new FormulaToken3("", PathCommandKind.AddSubtract, 50000L, 0L, -27273042329620L, false);
        guides[11] = new FormulaToken3("", PathCommandKind.MultiplyDivide, -27273042329618L, 3L, 4L, false);
        guides[12] = new FormulaToken3("", PathCommandKind.MultiplyDivide, -27273042329619L, 3L, 4L, false);
        guides[13] = new FormulaToken3("", PathCommandKind.AddSubtract, -27273042329623L, 3662L, 0L, false);
        guides[14] = new FormulaToken3("", PathCommandKind.AddSubtract, -27273042329624L, 3662L, 0L, false);
        guides[15] = new FormulaToken3("", PathCommandKind.AddSubtract, -27273042329624L, 12500L, 0L, false);
        guides[16] = new FormulaToken3("", PathCommandKind.AddSubtract, 100000L, 0L, -27273042329623L, false);
        guides[17] = new FormulaToken3("", PathCommandKind.AddSubtract, 100000L, 0L, -27273042329625L, false);
        guides[18] = new FormulaToken3("", PathCommandKind.AddSubtract, 100000L, 0L, -27273042329626L, false);
        guides[19] = new FormulaToken3("", PathCommandKind.AddSubtract, 100000L, 0L, -27273042329627L, false);
        guides[20] = new FormulaToken3("", PathCommandKind.MultiplyDivide, -27273042329602L, 18436L, 21600L, false);
        guides[21] = new FormulaToken3("", PathCommandKind.MultiplyDivide, -27273042329603L, 3163L, 21600L, false);
        guides[22] = new FormulaToken3("", PathCommandKind.MultiplyDivide, -27273042329602L, 3163L, 21600L, false);
        guides[23] = new FormulaToken3("", PathCommandKind.MultiplyDivide, -27273042329603L, 18436L, 21600L, false);
        guides[24] = new FormulaToken3("", PathCommandKind.MultiplyDivide, -27273042329602L, -27273042329621L, 100000L, false);
        guides[25] = new FormulaToken3("", PathCommandKind.MultiplyDivide, -27273042329602L, -27273042329622L, 100000L, false);
        guides[26] = new FormulaToken3("", PathCommandKind.MultiplyDivide, -27273042329602L, -27273042329623L, 100000L, false);
        guides[27] = new FormulaToken3("", PathCommandKind.MultiplyDivide, -27273042329602L, -27273042329625L, 100000L, false);
        guides[28] = new FormulaToken3("", PathCommandKind.MultiplyDivide, -27273042329602L, -27273042329626L, 100000L, false);
        guides[29] = new FormulaToken3("", PathCommandKind.MultiplyDivide, -27273042329602L, -27273042329627L, 100000L, false);
        guides[30] = new FormulaToken3("", PathCommandKind.MultiplyDivide, -27273042329602L, -27273042329628L, 100000L, false);
        guides[31] = new FormulaToken3("", PathCommandKind.MultiplyDivide, -27273042329602L, -27273042329629L, 100000L, false);
        guides[32] = new FormulaToken3("", PathCommandKind.MultiplyDivide, -27273042329602L, -27273042329630L, 100000L, false);
        guides[33] = new FormulaToken3("", PathCommandKind.MultiplyDivide, -27273042329602L, -27273042329631L, 100000L, false);
        guides[34] = new FormulaToken3("", PathCommandKind.MultiplyDivide, -27273042329602L, -27273042329612L, 100000L, false);
        guides[35] = new FormulaToken3("", PathCommandKind.MultiplyDivide, -27273042329602L, -27273042329613L, 100000L, false);
        guides[36] = new FormulaToken3("", PathCommandKind.MultiplyDivide, -27273042329603L, -27273042329613L, 100000L, false);
        guides[37] = new FormulaToken3("", PathCommandKind.MultiplyDivide, -27273042329603L, -27273042329621L, 100000L, false);
        guides[38] = new FormulaToken3("", PathCommandKind.MultiplyDivide, -27273042329603L, -27273042329622L, 100000L, false);
        guides[39] = new FormulaToken3("", PathCommandKind.MultiplyDivide, -27273042329603L, -27273042329623L, 100000L, false);
        guides[40] = new FormulaToken3("", PathCommandKind.MultiplyDivide, -27273042329603L, -27273042329625L, 100000L, false);
        guides[41] = new FormulaToken3("", PathCommandKind.MultiplyDivide, -27273042329603L, -27273042329626L, 100000L, false);
        guides[42] = new FormulaToken3("", PathCommandKind.MultiplyDivide, -27273042329603L, -27273042329627L, 100000L, false);
        guides[43] = new FormulaToken3("", PathCommandKind.MultiplyDivide, -27273042329603L, -27273042329628L, 100000L, false);
        guides[44] = new FormulaToken3("", PathCommandKind.MultiplyDivide, -27273042329603L, -27273042329629L, 100000L, false);
        guides[45] = new FormulaToken3("", PathCommandKind.MultiplyDivide, -27273042329603L, -27273042329630L, 100000L, false);
        guides[46] = new FormulaToken3("", PathCommandKind.MultiplyDivide, -27273042329603L, -27273042329631L, 100000L, false);
        // Only these last three entries pass true as their final argument; all earlier entries
        // pass false.
        guides[47] = new FormulaToken3("", PathCommandKind.MultiplyDivide, -27273042329601L, 3L, 4L, true);
        guides[48] = new FormulaToken3("", PathCommandKind.MultiplyDivide, -27273042329601L, 1L, 2L, true);
        guides[49] = new FormulaToken3("", PathCommandKind.MultiplyDivide, -27273042329601L, 1L, 4L, true);

        // Four anchors are given, each with three operands. The last one has 0 as its third
        // operand, unlike the others.
        ArcAnchor[] anchors = new ArcAnchor[4];
        anchors[0] = new ArcAnchor(-27273042329606L, -27273042329609L, -27273042329659L);
        anchors[1] = new ArcAnchor(-27273042329608L, -27273042329607L, -27273042329660L);
        anchors[2] = new ArcAnchor(-27273042329606L, -27273042329611L, -27273042329661L);
        anchors[3] = new ArcAnchor(-27273042329610L, -27273042329607L, 0L);

        // A single arc definition is supplied. It is not flagged, and its first three operands
        // repeat the operands of the Pin entry in guides[0], in the same order.
        ArcDefinition[] arcs = new ArcDefinition[1];
        arcs[0] = new ArcDefinition(false, 27273042316901L, 12500L, 46875L, long.MaxValue, long.MaxValue, long.MaxValue, -27273042329646L, -27273042329607L);

        ShapePath[] paths = new ShapePath[1];
        // The 35 segment slots follow a repeating pattern of MoveTo, LineTo, LineTo for eight
        // groups (indices 0 to 30), then MoveTo and ArcTo at 32 and 33. Indices 3, 7, 11 and so on
        // up to 31, plus 34, are never assigned and keep the enum's default zero value.
        SegmentKind2[] segments = new SegmentKind2[35];
        segments[0] = SegmentKind2.MoveTo;
        segments[1] = SegmentKind2.LineTo;
        segments[2] = SegmentKind2.LineTo;
        segments[4] = SegmentKind2.MoveTo;
        segments[5] = SegmentKind2.LineTo;
        segments[6] = SegmentKind2.LineTo;
        segments[8] = SegmentKind2.MoveTo;
        segments[9] = SegmentKind2.LineTo;
        segments[10] = SegmentKind2.LineTo;
        segments[12] = SegmentKind2.MoveTo;
        segments[13] = SegmentKind2.LineTo;
        segments[14] = SegmentKind2.LineTo;
        segments[16] = SegmentKind2.MoveTo;
        segments[17] = SegmentKind2.LineTo;
        segments[18] = SegmentKind2.LineTo;
        segments[20] = SegmentKind2.MoveTo;
        segments[21] = SegmentKind2.LineTo;
        segments[22] = SegmentKind2.LineTo;
        segments[24] = SegmentKind2.MoveTo;
        segments[25] = SegmentKind2.LineTo;
        segments[26] = SegmentKind2.LineTo;
        segments[28] = SegmentKind2.MoveTo;
        segments[29] = SegmentKind2.LineTo;
        segments[30] = SegmentKind2.LineTo;
        segments[32] = SegmentKind2.MoveTo;
        segments[33] = SegmentKind2.ArcTo;
        // The coordinate list holds 54 operands, read in order together with the segment kinds
        // above. The final 21600000 is the only literal operand; all others are large negative
        // codes. The path is built with zero width and height, normal fill mode and two true
        // flags.
        paths[0] = new ShapePath(segments, new long[]
        {
            -27273042329610L, -27273042329607L, -27273042329642L, -27273042329658L, -27273042329642L, -27273042329654L,
            -27273042329632L, -27273042329633L, -27273042329643L, -27273042329653L, -27273042329644L, -27273042329652L,
            -27273042329606L, -27273042329609L, -27273042329645L, -27273042329651L, -27273042329641L, -27273042329651L,
            -27273042329634L, -27273042329633L, -27273042329640L, -27273042329652L, -27273042329639L, -27273042329653L,
            -27273042329608L, -27273042329607L, -27273042329638L, -27273042329654L, -27273042329638L, -27273042329658L,
            -27273042329634L, -27273042329635L, -27273042329639L, -27273042329657L, -27273042329640L, -27273042329656L,
            -27273042329606L, -27273042329611L, -27273042329641L, -27273042329655L, -27273042329645L, -27273042329655L,
            -27273042329632L, -27273042329635L, -27273042329644L, -27273042329656L, -27273042329643L, -27273042329657L,
            -27273042329646L, -27273042329607L, -27273042329647L, -27273042329648L, -27273042329660L, 21600000L
        }, 0L, 0L, FillMode2.Normal, true, true);

        // The two FieldPair arguments are passed to the model alongside the shape tables. The
        // render mode is set before BuildPaths is called.
        WorkbookModel model = new WorkbookModel(adjustments, guides, anchors, arcs, paths, new FieldPair(-27273042329637L, -27273042329650L), new FieldPair(-27273042329636L, -27273042329649L));
        model.Kind(RenderMode2.Default);

        // The bounds combine the stored origin with the width and height of the element bounds.
        // Each dimension is read from its own GetBounds call.
        float x = originX;
        float y = originY;
        RectangleF widthSource = element.GetBounds();
        float width = widthSource.Width;
        RectangleF heightSource = element.GetBounds();
        float height = heightSource.Height;
        RectangleF bounds = new RectangleF(x, y, width, height);

        // The current smoothing mode is saved so it can be set back after drawing, and
        // anti-aliasing is forced while paths and text are drawn. One pen is created from the line
        // settings and reused for every path.
        SmoothingMode previousMode = graphics.GetSmoothingMode();
        graphics.SetSmoothingMode(SmoothingMode.AntiAlias);
        Pen pen = ShapeGeometry2.CreatePen(element.GetLine());
        GraphicsPath[] shapes = model.BuildPaths(bounds.X, bounds.Y, bounds.Width, bounds.Height);
        int count = shapes.Length;
        // With no paths there is nothing to draw, so the method returns here, before the text is
        // drawn or the saved smoothing mode is set back.
        if (count == 0)
        {
            return;
        }

        // Each path is filled before it is stroked, so the outline is drawn over the fill. The
        // brush is created per path because CreatePathBrush takes that path as an argument.
        for (int index = 0; index < count; index++)
        {
            if (!element.GetFill().IsNone())
            {
                Brush brush = ShapeGeometry2.CreatePathBrush(element.GetFill(), shapes[index]);
                graphics.FillPath(brush, shapes[index]);
            }

            // The outline is skipped when the line is none, but the pen was still created above.
            if (!element.GetLine().IsNone())
            {
                graphics.DrawPath(pen, shapes[index]);
            }
        }

        // Text is laid out after all the shapes so it draws on top. The smoothing mode is restored
        // only after that, so the text is also anti-aliased.
        base.LayoutContent();
        graphics.SetSmoothingMode(previousMode);
    }
}
