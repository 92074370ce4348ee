/// <summary>
/// Turns a FillStyle into a GDI+ brush and can paint a rectangle with it. FillRegion draws only
/// when the fill's __n4b227777d4dd1fc61c6f884f() is nonzero. It gets its brush from CreateBrush,
/// which is CreateShapedBrush with alternate set to false, and it disposes the brush after the draw
/// call. When fill.aqaf() is true, both factories pass a rectangle path of the bounds to
/// fill.aqae() to build the brush. Otherwise they build a SolidBrush from one of the fill's colors.
/// </summary>
internal struct BrushHelper {
    public static void FillRegion(RenderContext context, System.Drawing.RectangleF bounds, FillStyle fill) {
        if (fill.__n4b227777d4dd1fc61c6f884f() != 0) {
            System.Drawing.Brush brush;
            brush = CreateBrush(fill, bounds);
            try {
                context.__n6b86b273ff34fce19d6b804e(brush, bounds);
            } finally {
                // Runs in finally so the brush is released even when the draw call throws.
                if (brush != null) brush.Dispose();
            }
        }
    }

    public static System.Drawing.Brush CreateBrush(FillStyle fill, System.Drawing.RectangleF bounds) {
        return CreateShapedBrush(fill, bounds, false);
    }

    public static System.Drawing.Brush CreateShapedBrush(FillStyle fill, System.Drawing.RectangleF bounds, bool alternate) {
        System.Drawing.Brush brush = null;
        if (fill.aqaf()) {
            System.Drawing.Drawing2D.GraphicsPath gp = new System.Drawing.Drawing2D.GraphicsPath();
            gp.AddRectangle(bounds);
            brush = fill.aqae().__n5feceb66ffc86f38d952786c(gp, alternate, 1);
        } else {
            // The alternate flag picks which of the fill's two colors the solid brush uses.
            if (alternate) {
                brush = new System.Drawing.SolidBrush(fill.__n6b86b273ff34fce19d6b804e());
            } else {
                brush = new System.Drawing.SolidBrush(fill.__n4e07408562bedb8b60ce05c1());
            }
        }
        return brush;
    }

    public static System.Drawing.Brush CreateScaledBrush(FillStyle fill, System.Drawing.RectangleF bounds, float scale) {
        System.Drawing.Brush brush = null;
        System.Drawing.Color color = System.Drawing.Color.Empty;
        if (fill.aqaf()) {
            System.Drawing.Drawing2D.GraphicsPath gp = new System.Drawing.Drawing2D.GraphicsPath();
            gp.AddRectangle(bounds);
            brush = fill.aqae().__n5feceb66ffc86f38d952786c(gp, false, scale);
            return brush;
        }
        // FromArgb(r, g, b) sets alpha to 255, and each channel is scaled and truncated, so 201,
        // 100, 50 at scale 0.5 becomes 100, 50, 25. A result outside 0 to 255 makes FromArgb
        // throw.
        color = System.Drawing.Color.FromArgb((int)(ColorUtil.fwm(fill.__n4e07408562bedb8b60ce05c1()) * scale), (int)(ColorUtil.fwn(fill.__n4e07408562bedb8b60ce05c1()) * scale), (int)(ColorUtil.fwo(fill.__n4e07408562bedb8b60ce05c1()) * scale));
        if (ColorUtil.fwk(fill.__n4e07408562bedb8b60ce05c1()))
            color = System.Drawing.Color.Empty;
        brush = new System.Drawing.SolidBrush(color);
        return brush;
    }
}
