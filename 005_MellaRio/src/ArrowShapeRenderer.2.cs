/// <summary>
/// Draws an arrow-like shape, with its text, into the owning painter's graphics. The constructor
/// can pass a mirroring matrix to the graphics wrapper, chosen by `this.hex.arme`. The override
/// then reads two adjustment values and takes one of two paths. If those values keep both extents
/// inside the shape's size, it draws a plain filled and outlined rectangle. Otherwise it builds a
/// `ShapeGeometry` from fixed guide formulas, then fills and strokes each resulting path with
/// anti-aliasing. Both paths end in `DrawContent`, which places the text in an inner box derived
/// from `this.hex.arnm()`.
/// </summary>
internal class ArrowShapeRenderer : ShapePainter2 {
    internal ArrowShapeRenderer(RenderContext2 renderContext, float originX, float originY, ShapeStyle5 shapeStyle) : base(renderContext, originX, originY, shapeStyle) {
        // Only the values 2, 3 and 4 produce a matrix. Any other value leaves the graphics
        // untouched. Each matrix maps the box from `arok()` onto itself, so drawn content stays
        // inside the same area.
        switch (this.hex.arme) {
            case 2: {
                // The matrix is y' = -y + Height with x unchanged, which mirrors vertically. For
                // example, with a height of 40, y = 0 maps to 40 and y = 40 maps to 0.
                base.Graphics.__n6b86b273ff34fce19d6b804e(new System.Drawing.Drawing2D.Matrix(1f, 0f, 0f, -1f, 0f, this.hex.arok().Height));
                break;
            }
            case 3: {
                // Both axes are negated and then shifted by the width and height. This turns the
                // box half a turn about its centre, so the corner (0, 0) lands on (Width, Height).
                base.Graphics.__n6b86b273ff34fce19d6b804e(new System.Drawing.Drawing2D.Matrix(-1f, 0f, 0f, -1f, this.hex.arok().Width, this.hex.arok().Height));
                break;
            }
            case 4: {
                // Only x is negated and shifted by the width, which mirrors horizontally. For
                // example, with a width of 100, x = 10 maps to 90.
                base.Graphics.__n6b86b273ff34fce19d6b804e(new System.Drawing.Drawing2D.Matrix(-1f, 0f, 0f, 1f, this.hex.arok().Width, 0f));
                break;
            }
        }
    }

    /// <summary>
    /// Decides between a simple rectangle and the full arrow geometry, then draws the text. The
    /// smoothing mode is changed only on the geometry path, and that path restores it after
    /// `DrawContent`.
    /// </summary>
    internal override void __n5feceb66ffc86f38d952786c() {
        // `stringKey` is the second argument to every `RecordTableEnumerator.b` call below. It is
        // used with the same empty first argument each time.
        int stringKey = 3;
        long adjustX = 0L;
        long adjustY = 0L;
        // When `armr` is null, the defaults are set and the extent test is skipped entirely, so
        // the geometry path is always taken.
        if (this.hex.armr == null) {
            adjustX = -20833L;
            adjustY = 62500L;
        }
        else {
            // An empty `mmn` list falls back to the same defaults as the null case. Those defaults
            // fail the extent test, because the y extent is 0.5 + 0.625 = 1.125 of the height.
            if (this.hex.armr.mmn.Count <= 0) {
                adjustX = -20833L;
                adjustY = 62500L;
            }
            else {
                // Index 1 is read directly whenever the list is non-empty. `Convert.ToInt64`
                // accepts any convertible element type.
                adjustX = System.Convert.ToInt64(this.hex.armr.mmn[0]);
                adjustY = System.Convert.ToInt64(this.hex.armr.mmn[1]);
            }
            // Each extent is half the size plus the absolute adjustment taken as a fraction of
            // 100000 of that size. For example, with a width of 200 and `adjustX` of -20833, the
            // extent is 100 + 200 * 0.20833 ≈ 141.7.
            float extentX = this.hex.arnf() / 2f + this.hex.arnf() * System.Math.Abs(adjustX / 100000f);
            float extentY = this.hex.arng() / 2f + this.hex.arng() * System.Math.Abs(adjustY / 100000f);
            // Both extents must fit within the width and height. For example, adjustments of 20000
            // and 30000 give 0.7 and 0.8 of the size, so the rectangle is drawn and the method
            // returns early. Any extent above 1.0 of its size falls through to the geometry.
            if (extentX <= this.hex.arnf() && extentY <= this.hex.arng()) {
                // The fill is skipped when `arnn().aeha()` is true. Otherwise the brush is built
                // for a path holding exactly the rectangle that is then filled.
                if (!this.hex.arnn().aeha()) {
                    System.Drawing.Drawing2D.GraphicsPath framePath = new System.Drawing.Drawing2D.GraphicsPath();
                    framePath.AddRectangle(new System.Drawing.RectangleF(this.hex.arni(), this.hex.arnj(), this.hex.arnf(), this.hex.arng()));
                    System.Drawing.Brush frameBrush = LabelLayout3.CreatePathBrush(this.hex.arnn(), framePath);
                    base.Graphics.__n5feceb66ffc86f38d952786c(frameBrush, this.hex.arni(), this.hex.arnj(), this.hex.arnf(), this.hex.arng());
                }
                // The outline is drawn over the fill, so it stays visible. It is skipped when
                // `arno().akxz()` is true.
                if (!this.hex.arno().akxz()) {
                    System.Drawing.Pen framePen = LabelLayout3.CreatePen(this.hex.arno());
                    base.Graphics.__n5feceb66ffc86f38d952786c(framePen, this.hex.arni(), this.hex.arnj(), this.hex.arnf(), this.hex.arng());
                }
                this.DrawContent();
                return;
            }
        }
        // The two adjustment values feed the geometry as its only inputs. `adjustX` comes first
        // and `adjustY` second.
        Snapshot[] adjustments = new Snapshot[] { new Snapshot(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), adjustX), new Snapshot(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), adjustY) };
        // The 32 guide records are combined by the operation named in each `ContentKind`. Operands
        // are fixed numbers or identifiers shared with other guides, the triples and the path. The
        // last four records pass true as their final argument, unlike the first 28.
        SegmentRecord[] guides = new SegmentRecord[32];
        guides[0] = new SegmentRecord(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), ContentKind.MultiplyDivide, -27273042329602L, 27273042316901L, 100000L, false);
        guides[1] = new SegmentRecord(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), ContentKind.MultiplyDivide, -27273042329603L, 27273042316902L, 100000L, false);
        guides[2] = new SegmentRecord(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), ContentKind.AddSubtract, -27273042329606L, -27273042329612L, 0L, false);
        guides[3] = new SegmentRecord(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), ContentKind.AddSubtract, -27273042329607L, -27273042329613L, 0L, false);
        guides[4] = new SegmentRecord(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), ContentKind.MultiplyDivide, -27273042329612L, -27273042329603L, 1L, false);
        guides[5] = new SegmentRecord(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), ContentKind.MultiplyDivide, -27273042329613L, -27273042329602L, 1L, false);
        guides[6] = new SegmentRecord(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), ContentKind.ArcTan2, -27273042329616L, -27273042329617L, 0L, false);
        guides[7] = new SegmentRecord(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), ContentKind.AddSubtract, -27273042329618L, 660000L, 0L, false);
        guides[8] = new SegmentRecord(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), ContentKind.AddSubtract, -27273042329618L, 0L, 660000L, false);
        guides[9] = new SegmentRecord(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), ContentKind.Cosine, -27273042329640L, -27273042329619L, 0L, false);
        guides[10] = new SegmentRecord(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), ContentKind.Sine, -27273042329641L, -27273042329619L, 0L, false);
        guides[11] = new SegmentRecord(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), ContentKind.AddSubtract, -27273042329606L, -27273042329621L, 0L, false);
        guides[12] = new SegmentRecord(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), ContentKind.AddSubtract, -27273042329607L, -27273042329622L, 0L, false);
        guides[13] = new SegmentRecord(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), ContentKind.Cosine, -27273042329640L, -27273042329620L, 0L, false);
        guides[14] = new SegmentRecord(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), ContentKind.Sine, -27273042329641L, -27273042329620L, 0L, false);
        guides[15] = new SegmentRecord(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), ContentKind.AddSubtract, -27273042329606L, -27273042329625L, 0L, false);
        guides[16] = new SegmentRecord(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), ContentKind.AddSubtract, -27273042329607L, -27273042329626L, 0L, false);
        guides[17] = new SegmentRecord(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), ContentKind.ArcTan2, -27273042329621L, -27273042329622L, 0L, false);
        guides[18] = new SegmentRecord(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), ContentKind.ArcTan2, -27273042329625L, -27273042329626L, 0L, false);
        guides[19] = new SegmentRecord(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), ContentKind.AddSubtract, -27273042329630L, 0L, -27273042329629L, false);
        guides[20] = new SegmentRecord(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), ContentKind.AddSubtract, -27273042329631L, 21600000L, 0L, false);
        guides[21] = new SegmentRecord(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), ContentKind.IfElse, -27273042329631L, -27273042329631L, -27273042329632L, false);
        guides[22] = new SegmentRecord(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), ContentKind.Cosine, -27273042329640L, 2700000L, 0L, false);
        guides[23] = new SegmentRecord(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), ContentKind.Sine, -27273042329641L, 2700000L, 0L, false);
        guides[24] = new SegmentRecord(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), ContentKind.AddSubtract, -27273042329606L, 0L, -27273042329634L, false);
        guides[25] = new SegmentRecord(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), ContentKind.AddSubtract, -27273042329606L, -27273042329634L, 0L, false);
        guides[26] = new SegmentRecord(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), ContentKind.AddSubtract, -27273042329607L, 0L, -27273042329635L, false);
        guides[27] = new SegmentRecord(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), ContentKind.AddSubtract, -27273042329607L, -27273042329635L, 0L, false);
        guides[28] = new SegmentRecord(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), ContentKind.MultiplyDivide, -27273042329602L, 1L, 2L, true);
        guides[29] = new SegmentRecord(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), ContentKind.MultiplyDivide, -27273042329603L, 1L, 2L, true);
        guides[30] = new SegmentRecord(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), ContentKind.MultiplyDivide, -27273042329601L, 3L, 4L, true);
        guides[31] = new SegmentRecord(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), ContentKind.MultiplyDivide, -27273042329601L, 1L, 4L, true);
        // Eight coordinate triples are built from the shared identifiers. Only the sixth has a
        // zero third value.
        CoordinateTriple[] triples = new CoordinateTriple[] { new CoordinateTriple(-27273042329606L, -27273042329609L, -27273042329642L), new CoordinateTriple(-27273042329636L, -27273042329638L, -27273042329642L), new CoordinateTriple(-27273042329636L, -27273042329639L, -27273042329643L), new CoordinateTriple(-27273042329606L, -27273042329611L, -27273042329643L), new CoordinateTriple(-27273042329637L, -27273042329639L, -27273042329643L), new CoordinateTriple(-27273042329610L, -27273042329607L, 0L), new CoordinateTriple(-27273042329637L, -27273042329638L, -27273042329642L), new CoordinateTriple(-27273042329614L, -27273042329615L, -27273042329618L) };
        // A single axis layout pairs two identifiers with ±2147483647 limits. These are the
        // extremes of a 32-bit int except `int.MinValue`.
        AxisLayout[] axes = new AxisLayout[] { new AxisLayout(false, 27273042316901L, -2147483647L, 2147483647L, 27273042316902L, -2147483647L, 2147483647L, -27273042329614L, -27273042329615L) };
        // The one path is a sequence of commands: move, line, arc, then a default command. Its
        // eight values are consumed by those commands, and it is passed `FillMode4.Normal` and two
        // true flags.
        ChartSeriesData[] pathData = new ChartSeriesData[] { new ChartSeriesData(new CommentVisibility[] { CommentVisibility.MoveTo, CommentVisibility.LineTo, CommentVisibility.ArcTo, default(CommentVisibility) }, new long[] { -27273042329614L, -27273042329615L, -27273042329623L, -27273042329624L, -27273042329640L, -27273042329641L, -27273042329629L, -27273042329633L }, 0L, 0L, FillMode4.Normal, true, true) };
        // The two `ValueRange` arguments pair identifiers that also appear in the triples.
        ShapeGeometry geometry = new ShapeGeometry(adjustments, guides, triples, axes, pathData, new ValueRange(-27273042329636L, -27273042329638L), new ValueRange(-27273042329637L, -27273042329639L));
        geometry.State(RenderMode.Normal);
        // The geometry is sized by `arnm()` but positioned at the painter's origin, not at
        // `arnm()`'s own X and Y.
        float left = this.OriginX;
        float top = this.OriginY;
        float width = this.hex.arnm().Width;
        float height = this.hex.arnm().Height;
        System.Drawing.RectangleF bounds = new System.Drawing.RectangleF(left, top, width, height);
        // The current smoothing mode is kept so it can be put back after the anti-aliased drawing.
        System.Drawing.Drawing2D.SmoothingMode previousMode = base.Graphics.__n8527a891e224136950ff32ca();
        base.Graphics.__n5feceb66ffc86f38d952786c(System.Drawing.Drawing2D.SmoothingMode.AntiAlias);
        // One pen is shared by every path. In contrast, a brush is built per path, so
        // gradient-style brushes can follow each path's shape.
        System.Drawing.Pen outlinePen = LabelLayout3.CreatePen(this.hex.arno());
        System.Drawing.Drawing2D.GraphicsPath[] shapePaths = geometry.BuildPaths(bounds.X, bounds.Y, bounds.Width, bounds.Height);
        int pathCount = shapePaths.Length;
        // When `BuildPaths` returns no paths, the method returns before `DrawContent` and before
        // the smoothing mode is restored.
        if (pathCount == 0) {
            return;
        }
        // Each path is filled before it is stroked, so outlines are not covered by the fill of the
        // same path.
        for (int index = 0; index < pathCount; index++) {
            if (!this.hex.arnn().aeha()) {
                System.Drawing.Brush pathBrush = LabelLayout3.CreatePathBrush(this.hex.arnn(), shapePaths[index]);
                base.Graphics.__n5feceb66ffc86f38d952786c(pathBrush, shapePaths[index]);
            }
            if (!this.hex.arno().akxz()) {
                base.Graphics.__n5feceb66ffc86f38d952786c(outlinePen, shapePaths[index]);
            }
        }
        this.DrawContent();
        // Restoring after `DrawContent` means the text is also drawn with anti-aliasing.
        base.Graphics.__n5feceb66ffc86f38d952786c(previousMode);
    }

    /// <summary>
    /// Computes a text box inside `arnm()`, adjusts it for alignment, outline width and an offset,
    /// then passes it to `LabelLayout3.DrawRotatedText`.
    /// </summary>
    internal override void DrawContent() {
        System.Drawing.RectangleF bounds = this.hex.arnm();
        // The box starts at 17% of the width and 21% of the height, and spans 65% of the width and
        // 60% of the height. For example, bounds of (0, 0, 100, 50) give a box of (17, 10.5, 65,
        // 30).
        float left = bounds.X + this.hex.arnm().Width * 0.17f;
        float top = this.hex.arnm().Y + this.hex.arnm().Height * 0.21f;
        System.Drawing.RectangleF widthSource = this.hex.arnm();
        float width = widthSource.Width * 0.65f;
        System.Drawing.RectangleF heightSource = this.hex.arnm();
        System.Drawing.RectangleF textArea = new System.Drawing.RectangleF(left, top, width, heightSource.Height * 0.6f);
        float lineSpacing = LabelLayout3.LineSpacing(this.hex.arnp());
        // Left alignments narrow the box by one line spacing on its right side. Right alignments
        // instead shift it right by one line spacing while keeping its width. Other alignments
        // leave it as is.
        switch (this.hex.arnr()) {
            case ShapeKind2.Left:
            case ShapeKind2.LeftJustify: {
                textArea.Width -= lineSpacing;
                break;
            }
            case ShapeKind2.Right:
            case ShapeKind2.RightJustify: {
                textArea.X = textArea.X + lineSpacing;
                break;
            }
        }
        // A negative inflate of half the pen width on each side shrinks the box by one full pen
        // width in each direction. With a 4-unit pen, a 65 × 30 box becomes 61 × 26.
        if (!this.hex.arno().akxz()) {
            textArea.Inflate(-(this.hex.arno().akyf() / 2f), -(this.hex.arno().akyf() / 2f));
        }
        // The offsets from `armz()` are applied last, so they move the box without changing its
        // size.
        textArea.X = textArea.X + (float)this.hex.armz().aegp();
        textArea.Y = textArea.Y + (float)this.hex.armz().aegr();
        LabelLayout3.DrawRotatedText(base.Graphics, this.hex, textArea, this.hex.arob(), this.hex.arnv(), this.hex.arnp(), this.hex.arnq(), this.hex.arnr(), this.hex.arnt());
    }
}
