internal partial class BorderedShape: ShapeBase
{
internal BorderedShape(RenderContext context, float x, float y, ShapeStyle style) : base(context, x, y, style)
{
}

    /// <summary>
    /// Fills aqfp() with a brush from aqfq(), then strokes the border with a pen from aqfr(), so
    /// the stroke lies on top of the fill.
    /// </summary>
    private static void DrawBackgroundAndBorder(RenderContext context, ShapeStyle style)
    {
        if (!style.aqfq().adfm())
        {
            System.Drawing.Drawing2D.GraphicsPath path = new System.Drawing.Drawing2D.GraphicsPath();
            path.AddRectangle(style.aqfp());
            System.Drawing.Brush brush = DashConverter.okn(style.aqfq(), path);
            context.__n6b86b273ff34fce19d6b804e(brush, style.aqfp());
        }

        if (style.aqfr().ajua())
        {
            return;
        }

        BorderSide startSide = style.aqfr().ajuh();
        BorderSide endSide = style.aqfr().ajuk();
        // Both ajuh() and ajuk() are cleared only while okn builds the pen, then put back
        // afterwards so the style is unchanged for later callers.
        style.aqfr().ajtz(default(BorderSide));
        style.aqfr().ajub(default(BorderSide));
        System.Drawing.Pen pen = DashConverter.okn(style.aqfr());

        // A width above 1, or NaN, uses aqfm() and aqfn(); a width of 1 or less uses the position
        // of aqgm() instead.
        if (!(style.aqfr().ajug() <= 1f))
        {
            context.__nd4735e3a265e16eee03f5971(pen, style.aqfm(), style.aqfn(), style.aqfi(), style.aqfk());
        }
        else
        {
            System.Drawing.RectangleF bounds = style.aqgm();
            context.__nd4735e3a265e16eee03f5971(pen, bounds.X, bounds.Y, style.aqfi(), style.aqfk());
        }

        style.aqfr().ajtz(startSide);
        style.aqfr().ajub(endSide);
    }

    internal override void RenderShape()
    {
        DrawBackgroundAndBorder(hcd, hch);

        if (hch.aqfj() == 1)
        {
            hcd.__n4e07408562bedb8b60ce05c1();
        }

        System.Drawing.RectangleF textBounds = hch.aqfp();
        if (!hch.aqfr().ajua())
        {
            // Shrinks the box by half the border width on each side, e.g. width 4 turns 0,0,100,50
            // into 2,2,96,46.
            textBounds.Inflate(-(hch.aqfr().ajug() / 2f), -(hch.aqfr().ajug() / 2f));
        }

        float indent = DashConverter.okn(hch.aqfs());
        // Left and Distributed shift the box right without narrowing it; General and Right narrow
        // it instead.
        if (hch.aqfu() == ArrowStyle.Left || hch.aqfu() == ArrowStyle.Distributed)
        {
            textBounds.X += indent;
        }
        else if (hch.aqfu() == ArrowStyle.General || hch.aqfu() == ArrowStyle.Right)
        {
            textBounds.Width -= indent;
        }

        textBounds.X += (float) hch.aqfc().adfb();
        textBounds.Y += (float) hch.aqfc().adfd();
        textBounds.Width -= (float) hch.aqfc().adfc();
        textBounds.Height -= (float) hch.aqfc().adfe();

        // A box shorter than aqfs().Height grows to that height about the same centre, e.g. Y 10
        // and H 8 against 12 becomes Y 8 and H 12.
        if (textBounds.Height < hch.aqfs().Height)
        {
            float offset = (hch.aqfs().Height - textBounds.Height) / 2f;
            textBounds = new System.Drawing.RectangleF(textBounds.X, textBounds.Y - offset, textBounds.Width, (float) hch.aqfs().Height);
        }

        DashConverter.okn(hcd, hch, textBounds, hch.aqgd(), hch.aqfy(), hch.aqfs(), hch.aqft(), hch.aqfu(), hch.aqfv());
    }
}
