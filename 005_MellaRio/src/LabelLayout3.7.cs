/*
 * Computes bounding rectangles and line end points for a ShapeStyle5 through four independent
 * static helpers that read and write only the passed shape. GetAdjustedBounds and GetInsetBounds
 * scale adjust values from sh.armr.mmn (read as parts of 100000) by sh.arnf() and sh.arng(), or
 * use built-in fractions. They then widen a rectangle at (arni(), arnj()) by how far those values
 * overhang and inflate it by half of arno().akyf(). PositionLabels stores the two line end points
 * in sh.armm and sh.armn, pulled in from corners of sh.arok() chosen by sh.arme. BuildDefaultShape
 * builds a ShapeGeometry from fixed tables and returns the bounds of its first path.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

internal partial struct LabelLayout3
{
    /// <summary>
    /// Adjust values are used only when mmn has at least eight entries; odd indices scale by arnf()
    /// into W1..W4 and even indices by arng() into H1..H4, so mmn[1] = -8333 gives W1 = -0.08333 ×
    /// arnf().
    /// </summary>
    internal static RectangleF GetAdjustedBounds(ShapeStyle5 sh)
    {
        float W1, H1, W2, H2, W3, H3, W4, H4;

        // calculate shape rectangle basing on auto size mode
        if (sh.armr != null && sh.armr.mmn.Count > 7)
        {
            // calucate W1, H1 with adjust values
            W1 = System.Convert.ToSingle((sh.armr.mmn[1])) / 100000f * sh.arnf();
            H1 = System.Convert.ToSingle((sh.armr.mmn[0])) / 100000f * sh.arng();

            // calucate W2, H2 with adjust values
            W2 = System.Convert.ToSingle(sh.armr.mmn[3]) / 100000f * sh.arnf();
            H2 = System.Convert.ToSingle(sh.armr.mmn[2]) / 100000f * sh.arng();

            // calucate W3, H3 with adjust values
            W3 = System.Convert.ToSingle(sh.armr.mmn[5]) / 100000f * sh.arnf();
            H3 = System.Convert.ToSingle(sh.armr.mmn[4]) / 100000f * sh.arng();

            // calucate W4, H4 with adjust values
            W4 = System.Convert.ToSingle(sh.armr.mmn[7]) / 100000f * sh.arnf();
            H4 = System.Convert.ToSingle(sh.armr.mmn[6]) / 100000f * sh.arng();
        }
        else
        {
            // Built-in fractions on the same scale as an mmn value divided by 100000, used when
            // armr is null or has fewer than eight entries.
            W1 = -0.08333f * sh.arnf();
            H1 = 0.1875f * sh.arng();
            W2 = -0.08333f * sh.arnf();
            H2 = 0.1875f * sh.arng();
            W3 = -0.16667f * sh.arnf();
            H3 = 1f * sh.arng();
            W4 = -0.08918f * sh.arnf();
            H4 = 1.12963f * sh.arng();
        }

        // horizontal extent of the adjust points
        float widthExtra = 0;
        // Points left of zero add their distance and points past arnf() add their overshoot, and
        // both can apply; with arnf() = 120 the fallback W3 is about -20 and nothing exceeds 120,
        // so widthExtra is about 20.
        float minX = Math.Min(Math.Min(W1, W2), W3);
        minX = Math.Min(minX, W4);
        float maxX = Math.Max(Math.Max(W1, W2), W3);
        maxX = Math.Max(maxX, W4);
        if (minX < 0) widthExtra += -minX;
        if (maxX > sh.arnf()) widthExtra += maxX - sh.arnf();

        // vertical extent of the adjust points
        float heightExtra = 0;
        // With the fallback values and arng() = 100, H4 is 112.963, so heightExtra is about 12.963
        // and minY stays positive.
        float minY = Math.Min(Math.Min(H1, H2), H3);
        minY = Math.Min(minY, H4);
        float maxY = Math.Max(Math.Max(H1, H2), H3);
        maxY = Math.Max(maxY, H4);
        if (minY < 0) heightExtra += -minY;
        if (maxY > sh.arng()) heightExtra += maxY - sh.arng();

        // create rectangle
        RectangleF rect = new RectangleF(sh.arni(), sh.arnj(),
                           sh.arnf() + widthExtra,
                           sh.arng() + heightExtra);

        // Inflating by half of akyf() on each side grows width and height by the full akyf() and
        // moves the origin up and left by half of it.
        rect.Inflate(sh.arno().akyf() / 2f, sh.arno().akyf() / 2f);
        return rect;
    }

    /// <summary>
    /// Adjust values need at least two mmn entries: index 0 scales the value the code calls ShWidth
    /// and index 1 scales ShHeight.
    /// </summary>
    internal static RectangleF GetInsetBounds(ShapeStyle5 sh)
    {
        float TxtWidth, TxtHeight, ShWidth, ShHeight;

        ShWidth = sh.arnf();
        ShHeight = sh.arng();

        TxtWidth = 0;
        TxtHeight = 0;
        // adj0 and adj1 are ref aliases, so every assignment below lands in TxtWidth and
        // TxtHeight.
        ref float adj0 = ref TxtWidth;
        ref float adj1 = ref TxtHeight;

        // calculate shape rectangle basing on auto size mode
        if (sh.armr != null && sh.armr.mmn.Count > 1)
        {
            // calucate width, height increasing with adjust values
            adj0 = System.Convert.ToSingle((sh.armr.mmn[0])) / 100000f * ShWidth;
            adj1 = System.Convert.ToSingle((sh.armr.mmn[1])) / 100000f * ShHeight;
        }
        else
        {
            // calucate width, height increasing with adjust values
            adj0 = -0.20833f * ShWidth;
            adj1 = 0.625f * ShHeight;
        }

        float widthExtra = 0;
        float heightExtra = 0;
        // Extra size appears only when an adjust's magnitude passes half the dimension, as the
        // overhang plus a thirty-sixth of it; with ShHeight = 72 the fallback adj1 is 45, giving
        // 45 - 36 + 2 = 11, while the fallback adj0 at 0.20833 of the width adds nothing.
        if (Math.Abs(adj0) > ShWidth / 2)         widthExtra = Math.Abs(adj0) - ShWidth / 2 + ShWidth / 36;
        else widthExtra = 0;
        if (Math.Abs(adj1) > ShHeight / 2)         heightExtra = Math.Abs(adj1) - ShHeight / 2 + ShHeight / 36;
        else heightExtra = 0;

        // create rectangle
        RectangleF rect = new RectangleF(sh.arni(), sh.arnj(),
                           sh.arnf() + widthExtra,
                           sh.arng() + heightExtra);
        rect.Inflate(sh.arno().akyf() / 2f, sh.arno().akyf() / 2f);
        return rect;
    }

    /// <summary>
    /// Returns without touching armm or armn when line.akxz() is true.
    /// </summary>
    internal static void PositionLabels(ShapeStyle5 sh)
    {
        double theta, diaAdjLeft, diaAdjTop, conAdj, conAdjWidth, conAdjHeight, endAdj, endAdjWidth, endAdjHeight, lnWidth, diaWidth;
        double startX, startY, startAdjX, startAdjY, endX, endY, endAdjX, endAdjY;
        LineStyle4 line = sh.arno();

        if (line.akxz())
            return;

        // calculate lines rectagles basing on thier width and arrow's head
        lnWidth = (float)line.akyf();
        theta = Math.Atan(sh.arok().Height / sh.arok().Width);
        diaWidth = Math.Sqrt(Math.Pow(sh.arok().Width, 2)
                + Math.Pow(sh.arok().Height, 2));

        // Half the line width projected with sin(theta) horizontally and cos(theta) vertically,
        // the offset used for ends without a marker.
        diaAdjLeft = lnWidth / 2 * Math.Sin(theta);
        diaAdjTop = lnWidth / 2 * Math.Cos(theta);

        // start arrow head
        conAdj = 0;

        // Triangle, Stealth, Diamond and Arrow pull the end back by one line width and Oval by √2
        // line widths; any other value leaves conAdj at 0.
        switch (line.akyg())
        {
            case ProtectionFlag.Triangle:
            case ProtectionFlag.Stealth:
            case ProtectionFlag.Diamond:
            case ProtectionFlag.Arrow:
                conAdj = lnWidth; break;

            case ProtectionFlag.Oval:
                conAdj = Math.Sqrt(2) * lnWidth; break;
        }

        // Splits conAdj along the diagonal; for a 30 × 40 rectangle, diaWidth is 50, so with
        // lnWidth 2 and Arrow the offsets are 1.2 and 1.6.
        conAdjWidth = sh.arok().Width * conAdj / diaWidth;
        conAdjHeight = sh.arok().Height * conAdj / diaWidth;

        // arme 1 starts top-left, 2 bottom-left, 3 bottom-right, 4 top-right; any other value
        // falls to the right and bottom branches.
        if (sh.arme == 1 || sh.arme == 2)
        {
            startX = sh.arok().X + diaAdjLeft;
            startAdjX = sh.arok().X + conAdjWidth;
        }
        else
        {
            startX = sh.arok().Right - diaAdjLeft;
            startAdjX = sh.arok().Right - conAdjWidth;
        }

        if (sh.arme == 1 || sh.arme == 4)
        {
            startY = sh.arok().Y + diaAdjTop;
            startAdjY = sh.arok().Y + conAdjHeight;
        }
        else
        {
            startY = sh.arok().Bottom - diaAdjTop;
            startAdjY = sh.arok().Bottom - conAdjHeight;
        }

        // A flag outside the switch but not None keeps conAdj at 0, so the start is exactly the
        // corner.
        if (line.akyg() != ProtectionFlag.None)
            sh.armm = new PointF((float)startAdjX, (float)startAdjY);
        else
            sh.armm = new PointF((float)startX, (float)startY);

        // end arrow head
        endAdj = 0;

        switch (line.akyi())
        {
            case ProtectionFlag.Triangle:
            case ProtectionFlag.Stealth:
            case ProtectionFlag.Diamond:
            case ProtectionFlag.Arrow:
                endAdj = lnWidth; break;

            case ProtectionFlag.Oval:
                endAdj = Math.Sqrt(2) * lnWidth; break;
        }

        endAdjWidth = sh.arok().Width * endAdj / diaWidth;
        endAdjHeight = sh.arok().Height * endAdj / diaWidth;

        // The end takes the corner opposite the start for arme 1 to 4; for other values both ends
        // land on the right-bottom corner.
        if (sh.arme == 3 || sh.arme == 4)
        {
            endX = sh.arok().X + diaAdjLeft;
            endAdjX = sh.arok().X + endAdjWidth;
        }
        else
        {
            endX = sh.arok().Right - diaAdjLeft;
            endAdjX = sh.arok().Right - endAdjWidth;
        }

        if (sh.arme == 3 || sh.arme == 2)
        {
            endY = sh.arok().Y + diaAdjTop;
            endAdjY = sh.arok().Y + endAdjHeight;
        }
        else
        {
            endY = sh.arok().Bottom - diaAdjTop;
            endAdjY = sh.arok().Bottom - endAdjHeight;
        }

        // Same choice as the start: marker-adjusted point unless akyi() is None.
        if (line.akyi() != ProtectionFlag.None)
            sh.armn = new PointF((float)endAdjX, (float)endAdjY);
        else
            sh.armn = new PointF((float)endX, (float)endY);
    }

    internal static RectangleF BuildDefaultShape(ShapeStyle5 sh)
    {
        const int kf = 6;

        long adj0;
        ShapeGeometry path;
        float x, y, width, height;
        GraphicsPath[] path1;
        RectangleF bounds;

        // calc tail adjust
        if (sh.armr != null && sh.armr.mmn.Count > 0)
            adj0 = System.Convert.ToInt64(sh.armr.mmn[0]);
        else
            adj0 = 50000;

        // The only value here taken from the shape is adj0; every other constant in these tables
        // is fixed.
        Snapshot[] adjusts = new Snapshot[1] { new Snapshot(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(string.Empty, kf), adj0) };
        SegmentRecord[] guides = new SegmentRecord[1] { new SegmentRecord(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(string.Empty, kf), ContentKind.None, -27273042329602L, 27273042316901L, 100000L, false) };
        AxisLayout[] axes = new AxisLayout[1] { new AxisLayout(false, 27273042316901L, -2147483647L, 2147483647L, long.MaxValue, long.MaxValue, long.MaxValue, -27273042329612L, -27273042329607L) };
        CommentVisibility[] visibilities = new CommentVisibility[4] { CommentVisibility.Visible, CommentVisibility.Hidden, CommentVisibility.Hidden, CommentVisibility.Hidden };
        ChartSeriesData[] seriesData = new ChartSeriesData[1] { new ChartSeriesData(visibilities, new long[8] { -27273042329608L, -27273042329609L, -27273042329612L, -27273042329609L, -27273042329612L, -27273042329611L, -27273042329610L, -27273042329611L }, 0, 0, FillMode4.Normal, true, true) };
        path = new ShapeGeometry(adjusts, guides, null, axes, seriesData, new ValueRange(-27273042329608L, -27273042329609L), new ValueRange(-27273042329610L, -27273042329611L));
        path.State(RenderMode.Normal);
        x = sh.arni();
        y = sh.arnj();
        // Size comes from arnm(), not from arnf() and arng(), while the origin still comes from
        // arni() and arnj().
        width = sh.arnm().Width;
        height = sh.arnm().Height;
        RectangleF rect = new RectangleF(x, y, width, height);
        path1 = path.BuildPaths(rect.X, rect.Y, rect.Width, rect.Height);
        // Only the first built path is measured, so BuildPaths must return at least one.
        bounds = PathConverter.adtb(path1[0]);

        return bounds;
    }
}
