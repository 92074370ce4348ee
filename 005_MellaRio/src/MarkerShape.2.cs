/*
 * Draws a circled cross in the rectangle at (heh, hei), sized by ShapeContext.aurv() and aurx().
 * The ellipse is filled unless ausf().xyj() is true, and the ellipse outline with its horizontal
 * and vertical diameters is drawn unless ausg().aydn() is true.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

internal class MarkerShape : ShapeBase2
{
    internal MarkerShape(RenderContext context, float x, float y, ShapeStyle style)
        : base(context, x, y, style)
    {

    }

    internal override void __n5feceb66ffc86f38d952786c()
    {
        SmoothingMode sp = Canvas2.__n8527a891e224136950ff32ca();
        Canvas2.__n5feceb66ffc86f38d952786c(SmoothingMode.AntiAlias);
        Pen pen = BrushFactory2.hev(ShapeContext.ausg());
        RectangleF recndle = new RectangleF(heh, hei, ShapeContext.aurv(), ShapeContext.aurx());
        if (!ShapeContext.ausf().xyj())
        {
            GraphicsPath path = new GraphicsPath();

            path.AddEllipse(recndle);
            Brush brush = BrushFactory2.hev(ShapeContext.ausf(), path);
            Canvas2.__n5feceb66ffc86f38d952786c(brush, recndle);
        }
        if (!ShapeContext.ausg().aydn())
        {
            PointF[] p = new PointF[4];

            // p[0] and p[2] are the left and right midpoints and p[1] and p[3] the top and bottom,
            // so the two lines cross at the centre.
            p[0] = new PointF(recndle.X, recndle.Y + recndle.Height / 2f);
            p[1] = new PointF(recndle.X + recndle.Width / 2f, recndle.Y);
            p[2] = new PointF(recndle.Right, recndle.Y + recndle.Height / 2f);
            p[3] = new PointF(recndle.X + recndle.Width / 2f, recndle.Bottom);
            Canvas2.__n5feceb66ffc86f38d952786c(pen, recndle);
            Canvas2.__n5feceb66ffc86f38d952786c(pen, p[0], p[2]);
            Canvas2.__n5feceb66ffc86f38d952786c(pen, p[1], p[3]);
        }
        // The smoothing mode is restored after the base call, so the base drawing is antialiased
        // as well.
        base.__n6b86b273ff34fce19d6b804e();
        Canvas2.__n5feceb66ffc86f38d952786c(sp);
    }

}
