/// <summary>
/// Paints a curly-brace shape straight onto the graphics surface instead of returning a path. Kinds
/// 1 and 2 put the brace's tip on the left edge, kinds 3 and 4 put it on the right edge, and any
/// other kind draws no brace. Size comes from hex.arnm(), the brush from hex.arnn() and the pen
/// from hex.arno(), while the arc radius and tip height come from hex.armr.mmn when present.
/// Anti-aliasing stays on for the whole call, base.DrawContent included, and the earlier smoothing
/// mode is put back last.
/// </summary>
internal class RoundedFrameShape : ShapePainter2
{
    internal RoundedFrameShape(RenderContext2 context, float x, float y, ShapeStyle5 style) : base(context, x, y, style)
         { }

    internal override void __n5feceb66ffc86f38d952786c()
    {
        float left = OffsetX;
        float top = OffsetY;
        float width = this.hex.arnm().Width;
        float height = this.hex.arnm().Height;
        // The current mode is kept so that the restore at the end leaves the surface as the caller
        // set it.
        System.Drawing.Drawing2D.SmoothingMode oldMode = this.Graphics.__n8527a891e224136950ff32ca();
        this.Graphics.__n5feceb66ffc86f38d952786c(System.Drawing.Drawing2D.SmoothingMode.AntiAlias);

        System.Drawing.RectangleF bounds = new System.Drawing.RectangleF(OffsetX, OffsetY, width, height);
        System.Drawing.Drawing2D.GraphicsPath boundsPath = new System.Drawing.Drawing2D.GraphicsPath();
        boundsPath.AddRectangle(bounds);

        System.Drawing.Brush brush;
        // The brush is made over the full bounding rectangle rather than over the brace outline.
        brush = LabelLayout3.CreatePathBrush(this.hex.arnn(), boundsPath);

        System.Drawing.Pen pen = LabelLayout3.CreatePen(this.hex.arno());

        float arcRadius = 0.0f;
        float middle = 0.0f;

        if (this.hex.armr != null && this.hex.armr.mmn.Count > 0)
        {
            // Both values scale with height. For example, height 210 with mmn[0] = 10000 gives
            // arcRadius 210*10000/209999.98 ≈ 10, and mmn[1] = 40000 puts the tip at 84. Without a
            // second entry, the tip sits at half the height.
            arcRadius = height * System.Convert.ToSingle(this.hex.armr.mmn[0]) / 209999.980f;
            middle = this.hex.armr.mmn.Count > 1
                ? height * System.Convert.ToSingle(this.hex.armr.mmn[1]) / 100000.0f
                : 3.0f * height / 6.0f;
        }
        else
        {
            // For example, height 140 gives arcRadius 4 and a centred tip at middle 70.
            arcRadius = height / 35.0f;
            middle = 3.0f * height / 6.0f;
        }

        int kind = this.hex.arme;
        if (kind == 1 || kind == 2)
        {
            if (!this.hex.arnn().aeha())
            {
                System.Drawing.Drawing2D.GraphicsPath fillPath = new System.Drawing.Drawing2D.GraphicsPath();
                // Each arc box is as wide as the shape and shifted by half a width, so its quarter
                // meets the stem at left + width/2. The path runs from the top-right corner down
                // the stem, curls out to the tip at (left, top + middle), comes back to the stem
                // and ends at the bottom-right corner.
                fillPath.AddArc(left + width / 2.0f, top, width, 2.0f * arcRadius, 270.0f, -90.0f);
                fillPath.AddLine(left + width / 2.0f, top + arcRadius, left + width / 2.0f, top + middle - arcRadius);
                fillPath.AddArc(left - width / 2.0f, top + middle - 2.0f * arcRadius, width, 2.0f * arcRadius, 0.0f, 90.0f);
                fillPath.AddArc(left - width / 2.0f, top + middle, width, 2.0f * arcRadius, 270.0f, 90.0f);
                fillPath.AddLine(left + width / 2.0f, top + middle + arcRadius, left + width / 2.0f, top + height - arcRadius);
                fillPath.AddArc(left + width / 2.0f, top + height - 2.0f * arcRadius, width, 2.0f * arcRadius, 180.0f, -90.0f);
                // Closing joins the bottom end to the top end with a straight edge, so the region
                // can be filled.
                fillPath.CloseFigure();
                this.Graphics.__n5feceb66ffc86f38d952786c(brush, fillPath);
            }

            // The outline is stroked as four arcs and two stem lines with the fill's geometry, so
            // the closing edge is not drawn.
            if (!this.hex.arno().akxz())
            {
                this.Graphics.__n5feceb66ffc86f38d952786c(pen, left + width / 2.0f, top, width, 2.0f * arcRadius, 270.0f, -90.0f);
                this.Graphics.__n5feceb66ffc86f38d952786c(pen, left - width / 2.0f, top + middle - 2.0f * arcRadius, width, 2.0f * arcRadius, 0.0f, 90.0f);
                this.Graphics.__n5feceb66ffc86f38d952786c(pen, left - width / 2.0f, top + middle, width, 2.0f * arcRadius, 270.0f, 90.0f);
                this.Graphics.__n5feceb66ffc86f38d952786c(pen, left + width / 2.0f, top + height - 2.0f * arcRadius, width, 2.0f * arcRadius, 180.0f, -90.0f);
                this.Graphics.__n6b86b273ff34fce19d6b804e(pen, left + width / 2.0f, top + arcRadius, left + width / 2.0f, top + middle - arcRadius);
                this.Graphics.__n6b86b273ff34fce19d6b804e(pen, left + width / 2.0f, top + middle + arcRadius, left + width / 2.0f, top + height - arcRadius);
            }
        }
        else if (kind == 3 || kind == 4)
        {
            if (!this.hex.arnn().aeha())
            {
                System.Drawing.Drawing2D.GraphicsPath fillPath = new System.Drawing.Drawing2D.GraphicsPath();
                // This is the mirror image of the kind 1 and 2 path: it starts at the top-left
                // corner, its tip is at (left + width, top + middle), and it ends at the
                // bottom-left corner.
                fillPath.AddArc(left - width / 2.0f, top, width, 2.0f * arcRadius, 270.0f, 90.0f);
                fillPath.AddLine(left + width / 2.0f, top + arcRadius, left + width / 2.0f, top + middle - arcRadius);
                fillPath.AddArc(left + width / 2.0f, top + middle - 2.0f * arcRadius, width, 2.0f * arcRadius, 180.0f, -90.0f);
                fillPath.AddArc(left + width / 2.0f, top + middle, width, 2.0f * arcRadius, 270.0f, -90.0f);
                fillPath.AddLine(left + width / 2.0f, top + middle + arcRadius, left + width / 2.0f, top + height - arcRadius);
                fillPath.AddArc(left - width / 2.0f, top + height - 2.0f * arcRadius, width, 2.0f * arcRadius, 0.0f, 90.0f);
                fillPath.CloseFigure();
                this.Graphics.__n5feceb66ffc86f38d952786c(brush, fillPath);
            }

            if (!this.hex.arno().akxz())
            {
                this.Graphics.__n5feceb66ffc86f38d952786c(pen, left - width / 2.0f, top, width, 2.0f * arcRadius, 270.0f, 90.0f);
                this.Graphics.__n5feceb66ffc86f38d952786c(pen, left + width / 2.0f, top + middle - 2.0f * arcRadius, width, 2.0f * arcRadius, 180.0f, -90.0f);
                this.Graphics.__n5feceb66ffc86f38d952786c(pen, left + width / 2.0f, top + middle, width, 2.0f * arcRadius, 270.0f, -90.0f);
                this.Graphics.__n5feceb66ffc86f38d952786c(pen, left - width / 2.0f, top + height - 2.0f * arcRadius, width, 2.0f * arcRadius, 0.0f, 90.0f);
                this.Graphics.__n6b86b273ff34fce19d6b804e(pen, left + width / 2.0f, top + arcRadius, left + width / 2.0f, top + middle - arcRadius);
                this.Graphics.__n6b86b273ff34fce19d6b804e(pen, left + width / 2.0f, top + middle + arcRadius, left + width / 2.0f, top + height - arcRadius);
            }
        }

        // Base content is drawn for every kind while anti-aliasing is still on.
        base.DrawContent();

        this.Graphics.__n5feceb66ffc86f38d952786c(oldMode);
    }
}
