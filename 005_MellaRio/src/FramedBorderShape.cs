/// <summary>
/// Draws a banner made of five separate GraphicsPaths: a central band with rounded corners, two end
/// pieces with a notch in their outer edge, and two small fold pieces. BuildPath builds each piece
/// from its part index 0 to 4, using the same frame. Each pass first fills every piece and then
/// strokes every piece with one pen, skipping the fills or strokes when the fill or pen data
/// reports so. Each BuildPath call recomputes the inset and offset fields from the context's adjust
/// values before it uses them.
/// </summary>
class FramedBorderShape : ShapeBase2
{
    /// <summary>
    /// Every BuildPath call overwrites both fields and reads them straight after, so they carry
    /// only the latest call's values.
    /// </summary>
    private float horizontalInset;
    private float verticalOffset;
    internal FramedBorderShape(RenderContext context, float x, float y, ShapeStyle style) : base(context, x, y, style)
    {
    }

    internal override void __n5feceb66ffc86f38d952786c()
    {
        float left, top, width, height;
        System.Drawing.Pen pen; System.Drawing.Drawing2D.GraphicsPath bandPath; System.Drawing.Brush bandBrush;
        System.Drawing.Drawing2D.GraphicsPath leftEndPath; System.Drawing.Brush leftEndBrush; System.Drawing.Drawing2D.GraphicsPath rightEndPath; System.Drawing.Brush rightEndBrush;
        System.Drawing.Drawing2D.GraphicsPath leftFoldPath; System.Drawing.Brush leftFoldBrush; System.Drawing.Drawing2D.GraphicsPath rightFoldPath; System.Drawing.Brush rightFoldBrush;

        left = base.ShapeContext.aury();
        top = base.ShapeContext.ausa();
        width = base.ShapeContext.aurv();
        height = base.ShapeContext.aurx();
        pen = BrushFactory2.hev(base.ShapeContext.ausg());
        bandPath = this.BuildPath(left, top, width, height, 0);
        // Each fill brush is made from ausf() together with the path it fills. The two fold
        // brushes also get 0.8f and 0.0f, which the other parts don't.
        bandBrush = BrushFactory2.hev(base.ShapeContext.ausf(), bandPath);
        leftEndPath = this.BuildPath(left, top, width, height, 1);
        leftEndBrush = BrushFactory2.hev(base.ShapeContext.ausf(), leftEndPath);
        rightEndPath = this.BuildPath(left, top, width, height, 2);
        rightEndBrush = BrushFactory2.hev(base.ShapeContext.ausf(), rightEndPath);
        leftFoldPath = this.BuildPath(left, top, width, height, 3);
        leftFoldBrush = BrushFactory2.hev(base.ShapeContext.ausf(), leftFoldPath, 0.8f, 0.0f);
        rightFoldPath = this.BuildPath(left, top, width, height, 4);
        rightFoldBrush = BrushFactory2.hev(base.ShapeContext.ausf(), rightFoldPath, 0.8f, 0.0f);
        // Fills run in the order band, ends, folds, so later parts paint over the band where they
        // overlap. The whole fill step is skipped when ausf().xyj() is true.
        if (!base.ShapeContext.ausf().xyj())
        {
            base.Canvas2.__n5feceb66ffc86f38d952786c(bandBrush, bandPath);
            base.Canvas2.__n5feceb66ffc86f38d952786c(leftEndBrush, leftEndPath);
            base.Canvas2.__n5feceb66ffc86f38d952786c(rightEndBrush, rightEndPath);
            base.Canvas2.__n5feceb66ffc86f38d952786c(leftFoldBrush, leftFoldPath);
            base.Canvas2.__n5feceb66ffc86f38d952786c(rightFoldBrush, rightFoldPath);
        }

        // Outlines come after all fills, so no fill covers a stroke. This step is skipped when
        // ausg().aydn() is true.
        if (!base.ShapeContext.ausg().aydn())
        {
            base.Canvas2.__n5feceb66ffc86f38d952786c(pen, bandPath);
            base.Canvas2.__n5feceb66ffc86f38d952786c(pen, leftEndPath);
            base.Canvas2.__n5feceb66ffc86f38d952786c(pen, rightEndPath);
            base.Canvas2.__n5feceb66ffc86f38d952786c(pen, leftFoldPath);
            base.Canvas2.__n5feceb66ffc86f38d952786c(pen, rightFoldPath);
        }

        base.__n6b86b273ff34fce19d6b804e();
    }

    internal System.Drawing.Drawing2D.GraphicsPath BuildPath(float x, float y, float width, float height,
        int part)
    {
        float inset, lowerTop, foldHeight;
        System.Drawing.Drawing2D.GraphicsPath path = new System.Drawing.Drawing2D.GraphicsPath();
        // Adjust values are scaled out of 21600: the offset as a share of the height, and the
        // inset as a share of a third of the width. With two entries, the first sets the offset
        // and the second the inset. With one entry, its xyq() code picks which of the two it sets,
        // and the other takes its default. With any other count, both take defaults.
        if (base.ShapeContext.aurl.agsc.Count == 2)
        {
            this.verticalOffset = base.ShapeContext.aurx() *
                System.Convert.ToSingle(((AdjustValue)base.ShapeContext.aurl.agsc[0]).xyp()) / 21600.0f;
            this.horizontalInset = base.ShapeContext.aurv() / 3.0f *
                System.Convert.ToSingle(((AdjustValue)base.ShapeContext.aurl.agsc[1]).xyp()) / 21600.0f;
        }
        else if (base.ShapeContext.aurl.agsc.Count == 1)
        {
            if (((AdjustValue)base.ShapeContext.aurl.agsc[0]).xyq() == 327)
            {
                this.verticalOffset = base.ShapeContext.aurx() *
                    System.Convert.ToSingle(((AdjustValue)base.ShapeContext.aurl.agsc[0]).xyp()) / 21600.0f;
            }
            else
            {
                this.verticalOffset = base.ShapeContext.aurx() * 5452.0f / 21600.0f;
            }

            if (((AdjustValue)base.ShapeContext.aurl.agsc[0]).xyq() == 328)
            {
                this.horizontalInset = base.ShapeContext.aurv() / 3.0f *
                    System.Convert.ToSingle(((AdjustValue)base.ShapeContext.aurl.agsc[0]).xyp()) / 21600.0f;
            }
            else
            {
                this.horizontalInset = base.ShapeContext.aurv() / 3.0f * 18753.0f / 21600.0f;
            }
        }
        else
        {
            // Defaults worked for a 300-wide, 100-high frame: verticalOffset is 100 × 5452 / 21600
            // ≈ 25.24, and horizontalInset is 100 × 18753 / 21600 ≈ 86.82.
            this.verticalOffset = base.ShapeContext.aurx() * 5452.0f / 21600.0f;
            this.horizontalInset = base.ShapeContext.aurv() / 3.0f * 18753.0f / 21600.0f;
        }

        // In that example, inset is 150 − 86.82 ≈ 63.18 from each side to the band's vertical
        // edges. lowerTop ≈ 74.76 is where the band's lower edge starts, and foldHeight always
        // equals verticalOffset.
        inset = width / 2.0f - this.horizontalInset;
        lowerTop = height - this.verticalOffset;
        foldHeight = height - lowerTop;

        switch (part)
        {
            // The band is drawn as two figures. The first is the lower edge: two corner arcs
            // joined by a line. The second runs up the right side, across the top with rounded
            // corners and down the left side. Corner ellipses are 0.0555 of the width wide, so the
            // 0.0277 offsets on the lines meet the arc ends.
            case 0:
                path.AddArc(x + inset, y + lowerTop, 0.0555f * width, foldHeight / 2.0f, 180.0f, 90.0f);
                path.AddLine(x + inset + 0.0277f * width, y + lowerTop,
                    x + width - 0.0277f * width - inset, y + lowerTop);
                path.AddArc(x + width - 0.0555f * width - inset, y + lowerTop, 0.0555f * width,
                    foldHeight / 2.0f, -90.0f, 90.0f);
                path.StartFigure();
                path.AddLine(x + width - inset, y + height - 3.0f * foldHeight / 4.0f, x + width - inset,
                    y + foldHeight / 4.0f);
                path.AddArc(x + width - 0.0555f * width - inset, y, 0.0555f * width, foldHeight / 2.0f, 0.0f,
                    -90.0f);
                path.AddLine(x + width - inset - 0.0277f * width, y, x + inset + 0.0277f * width, y);
                path.AddArc(x + inset, y, 0.0555f * width, foldHeight / 2.0f, 270.0f, -90.0f);
                path.AddLine(x + inset, y + foldHeight / 4.0f, x + inset,
                    y + height - 3.0f * foldHeight / 4.0f);
                break;
            // The left end runs in from the outer edge at foldHeight to the band edge, goes down
            // and around into a loop, and closes through a notch. The notch point sits 0.125 of
            // the width in, halfway between foldHeight and the bottom.
            case 1:
                path.AddLine(x, y + foldHeight, x + inset, y + foldHeight);
                path.AddLine(x + inset, y + foldHeight, x + inset,
                    y + height - 3.0f * foldHeight / 4.0f);
                path.AddArc(x + inset, y + lowerTop, 0.0555f * width, foldHeight / 2.0f, 180.0f, -90.0f);
                path.AddLine(x + inset + 0.0277f * width, y + height - foldHeight / 2.0f,
                    x + inset + 0.1f * width, y + height - foldHeight / 2.0f);
                path.AddArc(x + inset + 0.0722f * width, y + lowerTop + foldHeight / 2.0f, 0.0555f * width,
                    foldHeight / 2.0f, 270.0f, 180.0f);
                path.AddLine(x, y + height, x + 0.125f * width, y + foldHeight + lowerTop / 2.0f);
                path.AddLine(x + 0.125f * width, y + foldHeight + lowerTop / 2.0f, x, y + foldHeight);
                path.CloseFigure();
                break;
            // The right end mirrors the left end, using width − inset and a notch point at 0.875
            // of the width.
            case 2:
                path.AddLine(x + width, y + foldHeight, x + width - inset, y + foldHeight);
                path.AddLine(x + width - inset, y + foldHeight, x + width - inset,
                    y + height - 3.0f * foldHeight / 4.0f);
                path.AddArc(x + width - 0.0555f * width - inset, y + lowerTop, 0.0555f * width, foldHeight / 2.0f,
                    0.0f, 90.0f);
                path.AddArc(x + width - inset - 0.1277f * width, y + lowerTop + foldHeight / 2.0f,
                    0.0555f * width, foldHeight / 2.0f, 270.0f, -180.0f);
                path.AddLine(x + width, y + height, x + 0.875f * width, y + foldHeight + lowerTop / 2.0f);
                path.AddLine(x + 0.875f * width, y + foldHeight + lowerTop / 2.0f, x + width, y + foldHeight);
                path.CloseFigure();
                break;
            // The left fold is two arcs tracing the curl below the band, followed by a separate
            // open figure for its short vertical and horizontal edges.
            case 3:
                path.AddArc(x + inset, y + lowerTop, 0.0555f * width, foldHeight / 2.0f, 270.0f, -180.0f);
                path.AddArc(x + inset + 0.0722f * width, y + lowerTop + foldHeight / 2.0f, 0.0555f * width,
                    foldHeight / 2.0f, 270.0f, 90.0f);
                path.StartFigure();
                path.AddLine(x + inset + 0.1277f * width, y + height - foldHeight / 4.0f,
                    x + inset + 0.1277f * width, y + lowerTop);
                path.AddLine(x + inset + 0.1277f * width, y + lowerTop, x + inset + 0.0277f * width,
                    y + lowerTop);
                break;
            // Part 4, or any other value outside 0 to 3, gives the right fold, the mirror of part
            // 3.
            default:
                path.AddArc(x + width - 0.0555f * width - inset, y + lowerTop, 0.0555f * width, foldHeight / 2.0f,
                    270.0f, 180.0f);
                path.AddArc(x + width - inset - 0.1277f * width, y + lowerTop + foldHeight / 2.0f,
                    0.0555f * width, foldHeight / 2.0f, 270.0f, -90.0f);
                path.StartFigure();
                path.AddLine(x + width - inset - 0.1277f * width, y + height - foldHeight / 4.0f,
                    x + width - inset - 0.1277f * width, y + lowerTop);
                path.AddLine(x + width - inset - 0.1277f * width, y + lowerTop, x + width - inset - 0.0277f * width,
                    y + lowerTop);
                break;
        }

        return path;
    }
}
