/*
 * Draws a rectangle at the shape's origin, sized from hex.arnm(). It fills the rectangle unless
 * hex.arnn().aeha() is true, and strokes the outline and two inner lines unless hex.arno().akxz()
 * is true. It then draws the base content, all with antialiasing switched on.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

internal class FrameShape2 : ShapePainter2
{
    internal FrameShape2(RenderContext2 autoShape, float x, float y, ShapeStyle5 template)
        : base(autoShape, x, y, template)
    {

    }

    internal override void __n5feceb66ffc86f38d952786c()
    {
        float left = this.OriginX;
        float top = this.OriginY;
        RectangleF widthBounds = hex.arnm();
        float width = widthBounds.Width;
        RectangleF heightBounds = hex.arnm();
        float height = heightBounds.Height;
        RectangleF frame = new RectangleF(left, top, width, height);
        GraphicsPath path = new GraphicsPath();
        path.AddRectangle(frame);

        Brush brush = LabelLayout3.CreatePathBrush(hex.arnn(), path);


        // The previous smoothing mode is kept and restored after base.DrawContent, so drawing done
        // after this method is not left antialiased.
        SmoothingMode mode = Graphics.__n8527a891e224136950ff32ca();
        Graphics.__n5feceb66ffc86f38d952786c(SmoothingMode.AntiAlias);
        Pen pen = LabelLayout3.CreatePen(hex.arno());

        if (!hex.arnn().aeha())
        {
            Graphics.__n6b86b273ff34fce19d6b804e(brush, frame);
        }

        if (!hex.arno().akxz())
        {
            Graphics.__nd4735e3a265e16eee03f5971(pen, left, top, width, height);
            Graphics.__n6b86b273ff34fce19d6b804e(pen, left + width / 8, top, left + width / 8, top + height);
            Graphics.__n6b86b273ff34fce19d6b804e(pen, left, top + height / 8, left + width, top + height / 8);
        }

        base.DrawContent();
        Graphics.__n5feceb66ffc86f38d952786c(mode);

    }
}
