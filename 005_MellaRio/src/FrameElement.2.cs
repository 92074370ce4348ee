/*
 * Paints a rectangular frame: the box at hdp, hdq sized from ShapeModel.armb() is filled, then
 * outlined with two inner vertical rules, and base.Paint() runs before the canvas smoothing mode
 * is restored.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

internal class FrameElement : ShapeBase
{
    internal FrameElement(RenderContext context, float x, float y, ShapeStyle2 style)
        : base(context, x, y, style)
    {
    }

    internal override void __n5feceb66ffc86f38d952786c()
    {
        float left = hdp;
        float top = hdq;
        float width = ShapeModel.armb().Width;
        float height = ShapeModel.armb().Height;
        RectangleF bounds = new RectangleF(left, top, width, height);
        // The current smoothing mode is kept so it can be put back after base.Paint(), leaving
        // anti-aliasing as the caller had it.
        SmoothingMode smoothingMode = Canvas.__n8527a891e224136950ff32ca();
        Canvas.__n5feceb66ffc86f38d952786c(SmoothingMode.AntiAlias);
        GraphicsPath graphicsPath = new GraphicsPath();
        graphicsPath.AddRectangle(bounds);
        Brush brush = DrawingHelper2.otf(ShapeModel.armc(), graphicsPath);
        Pen pen = DrawingHelper2.otf(ShapeModel.armd());
        if (!ShapeModel.armc().aefp())
        {
            Canvas.__n6b86b273ff34fce19d6b804e(brush, bounds);
        }
        if (!ShapeModel.armd().akwo())
        {
            Canvas.__nd4735e3a265e16eee03f5971(pen, left, top, width, height);
            // The rules sit at one-eighth and seven-eighths of the width; for width 80 they fall
            // at left + 10 and left + 70.
            Canvas.__n6b86b273ff34fce19d6b804e(pen, left + width / 8f, top, left + width / 8f, top + height);
            Canvas.__n6b86b273ff34fce19d6b804e(pen, left + 7f * width / 8f, top, left + 7f * width / 8f, top + height);
        }
        base.Paint();
        Canvas.__n5feceb66ffc86f38d952786c(smoothingMode);
    }
}
