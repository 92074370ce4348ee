/*
 * Builds GDI+ brushes from a ColorSource, either a solid colour or a brush made by the source's
 * hmy() object over a rectangle path. PaintFill fills bounds through the context with such a
 * brush, and the factor overload scales the colour.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

internal struct BrushPainter {
    public static void PaintFill(RenderContext context, RectangleF bounds, ColorSource source) {
        // Nothing is painted when this returns zero; the brush is disposed right after the fill.
        if (source.__n4b227777d4dd1fc61c6f884f() != 0) {
            using (Brush brush = CreateBrush(source, bounds)) {
                context.__n6b86b273ff34fce19d6b804e(brush, bounds);
            }
        }
    }

    public static Brush CreateBrush(ColorSource source, RectangleF bounds) {
        return CreateBrush(source, bounds, false);
    }

    public static Brush CreateBrush(ColorSource source, RectangleF bounds, bool primary) {
        Brush brush;
        // Without hmz(), primary picks which of the source's two colours becomes the solid brush.
        if (!source.hmz()) {
            if (primary) {
                brush = new SolidBrush(source.__n6b86b273ff34fce19d6b804e());
            } else {
                brush = new SolidBrush(source.__n4e07408562bedb8b60ce05c1());
            }
        } else {
            // The hmy() object shapes its brush from a path made from bounds; factor 1 keeps the
            // colour as it is.
            var path = new GraphicsPath();
            path.AddRectangle(bounds);
            brush = source.hmy().__n5feceb66ffc86f38d952786c(path, primary, 1f);
        }
        return brush;
    }

    public static Brush CreateBrush(ColorSource source, RectangleF bounds, float factor) {
        Brush brush;
        Color color;
        if (!source.hmz()) {
            // Each of the three components is multiplied by factor and truncated, e.g. 200 × 0.5
            // gives 100. FromArgb with three arguments sets alpha to 255 and throws if a result
            // falls outside 0–255.
            color = Color.FromArgb((int)(ColorUtil.afza(source.__n4e07408562bedb8b60ce05c1()) * factor),
                (int)(ColorUtil.afzb(source.__n4e07408562bedb8b60ce05c1()) * factor),
                (int)(ColorUtil.afzc(source.__n4e07408562bedb8b60ce05c1()) * factor));
            // When afyy holds, the scaled colour is dropped in favour of Color.Empty.
            if (ColorUtil.afyy(source.__n4e07408562bedb8b60ce05c1()))
                color = Color.Empty;
            brush = new SolidBrush(color);
        } else {
            var path = new GraphicsPath();
            path.AddRectangle(bounds);
            brush = source.hmy().__n5feceb66ffc86f38d952786c(path, false, factor);
        }

        return brush;
    }
}
