/*
 * Draws a sideways cylinder-like figure in the rectangle at (hdp, hdq) sized by ShapeModel.armb():
 * two end ellipses a third of the width wide, joined by top and bottom lines between their
 * centres. The fill is skipped when armc().aefp() is true and the outline when armd().akwo() is
 * true.
 */
using System.Drawing.Drawing2D;

internal class GlyphShape : ShapeBase
{
    internal GlyphShape(RenderContext context, float x, float y, ShapeStyle2 style)
        : base(context, x, y, style)
    {
    }

    internal override void __n5feceb66ffc86f38d952786c()
    {
        float val1 = hdp;
        float val2 = hdq;
        float distance = ShapeModel.armb().Width;
        float result = ShapeModel.armb().Height;
        System.Drawing.RectangleF recndle = new System.Drawing.RectangleF(val1, val2, distance,
          result);
        // The mode is restored only after base.__n6b86b273ff34fce19d6b804e, so the base drawing is
        // antialiased too.
        System.Drawing.Drawing2D.SmoothingMode before = Canvas.__n8527a891e224136950ff32ca();
        Canvas.__n5feceb66ffc86f38d952786c(SmoothingMode.AntiAlias);
        GraphicsPath path2 = new GraphicsPath();
        path2.AddRectangle(recndle);
        // The brush is built over the whole rectangle, so a gradient spans the full bounds rather
        // than the body path alone.
        System.Drawing.Brush brush = DrawingHelper2.otf(ShapeModel.armc(), path2);
        System.Drawing.Pen pen = DrawingHelper2.otf(ShapeModel.armd());
        if (!ShapeModel.armc().aefp())
        {
            // The right end ellipse is filled first and the body over it; the body edges run from
            // x + w/6 to x + 5w/6, which for width 90 is 15 to 75 past the left edge.
            Canvas.__n5feceb66ffc86f38d952786c(brush, val1 + distance / 3f * 2f, val2, distance / 3f, result);
            GraphicsPath path = new GraphicsPath();
            path.AddArc(val1 + distance / 3f * 2f, val2, distance / 3f, result, 90f, 180f);
            path.AddLine(val1 + distance / 6f * 5f, val2 + result, val1 + distance / 6f, val2 + result);
            path.AddArc(val1, val2, distance / 3f, result, 90f, 180f);
            path.AddLine(val1 + distance / 6f, val2, val1 + distance / 6f * 5f, val2);
            path.CloseFigure();
            Canvas.__n5feceb66ffc86f38d952786c(brush, path);
        }
        if (!ShapeModel.armd().akwo())
        {
            // The outline is drawn as separate strokes, and the right half of the left ellipse is
            // never stroked.
            Canvas.__n5feceb66ffc86f38d952786c(pen, val1 + distance / 3f * 2f, val2, distance / 3f, result);
            Canvas.__n5feceb66ffc86f38d952786c(pen, val1 + distance / 3f * 2f, val2, distance / 3f, result, 90f, 180f);
            Canvas.__n6b86b273ff34fce19d6b804e(pen, val1 + distance / 6f * 5f, val2 + result, val1 + distance / 6f, val2 + result);
            Canvas.__n5feceb66ffc86f38d952786c(pen, val1, val2, distance / 3f, result, 90f, 180f);
            Canvas.__n6b86b273ff34fce19d6b804e(pen, val1 + distance / 6f, val2, val1 + distance / 6f * 5f, val2);
        }
        base.__n6b86b273ff34fce19d6b804e();
        Canvas.__n5feceb66ffc86f38d952786c(before);
    }
}
