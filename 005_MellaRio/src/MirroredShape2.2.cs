/// <summary>
/// Paints a shape from a geometry model. One adjustment value, twelve guide formulas, three
/// anchors, one arc definition and two segment paths go into a WorkbookModel, which builds
/// GraphicsPaths for the element's box. The constructor may set a horizontal mirror on the graphics
/// before painting starts. The paint step switches on anti-aliasing, then fills and outlines the
/// second built path. It then runs base.LayoutContent and restores the earlier smoothing mode.
/// </summary>
internal class MirroredShape2 : ShapeElement
{
    internal MirroredShape2(RenderContext context, float x, float y, ShapeStyle3 style) : base(context, x, y, style)
    {
        // An arlj value of 1 or 4 mirrors the drawing horizontally. The matrix maps x to
        // arnp().Width − x and leaves y alone, so with width 100 a point at x 30 lands at 70. It
        // is set here, before the paint method runs.
        int flip = this.element.arlj;
        if (flip == 1 || flip == 4)
        {
            System.Drawing.Drawing2D.Matrix mirror = new System.Drawing.Drawing2D.Matrix(-1f, 0f, 0f, 1f, this.element.arnp().Width, 0f);
            this.graphics.__n6b86b273ff34fce19d6b804e(mirror);
        }
    }
    internal override void __n5feceb66ffc86f38d952786c()
    {
        int nameKey = 9;
        long adjust = 0L;
        // The first adjustment value is taken as a whole number. Without one, the default 8333 is
        // used.
        if (this.element.arlw != null && this.element.arlw.mls.Count > 0)
        {
            adjust = System.Convert.ToInt64(this.element.arlw.mls[0]);
        }
        else
        {
            adjust = 8333L;
        }
        NamedValue[] adjustValues = new NamedValue[1];
        // The first argument here, and for every guide below, is the same RecordTableEnumerator.b
        // call with key 9.
        adjustValues[0] = new NamedValue(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", nameKey), adjust);
        // The guides are handed to the model in this order. The last three set the final flag to
        // true, and all three take the same first operand with the pairs (1, 4), (3, 4) and (1,
        // 2).
        FormulaToken3[] guides = new FormulaToken3[12];
        guides[0] = new FormulaToken3(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", nameKey), PathCommandKind.MultiplyDivide, 50000L, -27273042329603L, -27273042329604L, false);
        guides[1] = new FormulaToken3(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", nameKey), PathCommandKind.Pin, 0L, 27273042316901L, -27273042329612L, false);
        guides[2] = new FormulaToken3(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", nameKey), PathCommandKind.MultiplyDivide, -27273042329604L, -27273042329613L, 100000L, false);
        guides[3] = new FormulaToken3(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", nameKey), PathCommandKind.AddSubtract, -27273042329611L, 0L, -27273042329614L, false);
        guides[4] = new FormulaToken3(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", nameKey), PathCommandKind.Cosine, -27273042329602L, 2700000L, 0L, false);
        guides[5] = new FormulaToken3(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", nameKey), PathCommandKind.Sine, -27273042329614L, 2700000L, 0L, false);
        guides[6] = new FormulaToken3(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", nameKey), PathCommandKind.AddSubtract, -27273042329608L, -27273042329616L, 0L, false);
        guides[7] = new FormulaToken3(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", nameKey), PathCommandKind.AddSubtract, -27273042329614L, 0L, -27273042329617L, false);
        guides[8] = new FormulaToken3(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", nameKey), PathCommandKind.AddSubtract, -27273042329611L, -27273042329617L, -27273042329614L, false);
        guides[9] = new FormulaToken3(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", nameKey), PathCommandKind.MultiplyDivide, -27273042329601L, 1L, 4L, true);
        guides[10] = new FormulaToken3(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", nameKey), PathCommandKind.MultiplyDivide, -27273042329601L, 3L, 4L, true);
        guides[11] = new FormulaToken3(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", nameKey), PathCommandKind.MultiplyDivide, -27273042329601L, 1L, 2L, true);
        ArcAnchor[] anchors = new ArcAnchor[3];
        anchors[0] = new ArcAnchor(-27273042329608L, -27273042329609L, -27273042329621L);
        anchors[1] = new ArcAnchor(-27273042329608L, -27273042329611L, -27273042329622L);
        anchors[2] = new ArcAnchor(-27273042329610L, -27273042329607L, -27273042329623L);
        ArcDefinition[] arcs = new ArcDefinition[1];
        arcs[0] = new ArcDefinition(false, long.MaxValue, long.MaxValue, long.MaxValue, 27273042316901L, 0L, -27273042329612L, -27273042329610L, -27273042329614L);
        // Both paths share one point list and the move, arc, line, arc sequence. The first path
        // uses FillMode2.Normal with false flags; the second uses FillMode2.None with true flags.
        ShapePath[] shapePaths = new ShapePath[2];
        SegmentKind2[] fillSegments = new SegmentKind2[5];
        fillSegments[0] = SegmentKind2.MoveTo;
        fillSegments[1] = SegmentKind2.ArcTo;
        fillSegments[2] = SegmentKind2.LineTo;
        fillSegments[3] = SegmentKind2.ArcTo;
        shapePaths[0] = new ShapePath(fillSegments, new long[] { -27273042329608L, -27273042329609L, -27273042329602L, -27273042329614L, -27273042329622L, -27273042329621L, -27273042329610L, -27273042329615L, -27273042329602L, -27273042329614L, 0L, -27273042329621L }, 0L, 0L, FillMode2.Normal, false, false);
        SegmentKind2[] strokeSegments = new SegmentKind2[4];
        strokeSegments[0] = SegmentKind2.MoveTo;
        strokeSegments[1] = SegmentKind2.ArcTo;
        strokeSegments[2] = SegmentKind2.LineTo;
        strokeSegments[3] = SegmentKind2.ArcTo;
        shapePaths[1] = new ShapePath(strokeSegments, new long[] { -27273042329608L, -27273042329609L, -27273042329602L, -27273042329614L, -27273042329622L, -27273042329621L, -27273042329610L, -27273042329615L, -27273042329602L, -27273042329614L, 0L, -27273042329621L }, 0L, 0L, FillMode2.None, true, true);
        WorkbookModel model = new WorkbookModel(adjustValues, guides, anchors, arcs, shapePaths, new FieldPair(-27273042329608L, -27273042329619L), new FieldPair(-27273042329618L, -27273042329620L));
        // The render mode is set before BuildPaths is called.
        model.Kind(RenderMode2.Default);
        float left = this.originX;
        float top = this.originY;
        // The box starts at originX/originY and takes its size from armr().
        float width = this.element.armr().Width;
        float height = this.element.armr().Height;
        System.Drawing.RectangleF bounds = new System.Drawing.RectangleF(left, top, width, height);
        System.Drawing.Drawing2D.SmoothingMode previousMode = this.graphics.__n8527a891e224136950ff32ca();
        this.graphics.__n5feceb66ffc86f38d952786c(System.Drawing.Drawing2D.SmoothingMode.AntiAlias);
        System.Drawing.Pen pen = ShapeGeometry2.CreatePen(this.element.armt());
        System.Drawing.Drawing2D.GraphicsPath[] outlines = model.BuildPaths(bounds.X, bounds.Y, bounds.Width, bounds.Height);
        // An empty result returns at once, so nothing is filled, outlined or laid out.
        if (outlines.Length == 0)
        {
            return;
        }
        // The brush is created from the second built path, outlines[1], and that same path is used
        // for both the fill and the outline. The fill step is skipped when arms().aegf() is true,
        // and the outline step is skipped when armt().akxe() is true.
        System.Drawing.Brush brush = ShapeGeometry2.CreatePathBrush(this.element.arms(), outlines[1]);
        if (!this.element.arms().aegf())
        {
            this.graphics.__n5feceb66ffc86f38d952786c(brush, outlines[1]);
        }
        if (!this.element.armt().akxe())
        {
            this.graphics.__n5feceb66ffc86f38d952786c(pen, outlines[1]);
        }
        base.LayoutContent();
        // Restores the smoothing mode saved before anti-aliasing was switched on.
        this.graphics.__n5feceb66ffc86f38d952786c(previousMode);
    }

}
