/*
 * Draws a cylinder straight onto graphics: a top ellipse one third of the height tall, and a body
 * bounded by the lower halves of that ellipse and of a matching bottom ellipse. The fill and the
 * outline are each drawn only when their style check returns false. Base content is laid out next,
 * all under anti-aliasing, and the smoothing mode read at the start is handed back at the end.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

internal class CylinderShape : ShapeElement
{
    internal CylinderShape(RenderContext context, float x, float y, ShapeStyle3 style)
        : base(context, x, y, style)
    {
    }

    internal override void __n5feceb66ffc86f38d952786c()
    {
        float x = originX;
        float y = originY;
        float width = element.armr().Width;
        float height = element.armr().Height;
        RectangleF rect = new RectangleF(x, y, width, height);

        SmoothingMode previousMode = graphics.__n8527a891e224136950ff32ca();
        graphics.__n5feceb66ffc86f38d952786c(SmoothingMode.AntiAlias);

        // The brush is made from a path of the full rectangle, not from the ellipse or body paths.
        GraphicsPath outline = new GraphicsPath();
        outline.AddRectangle(rect);
        Brush brush = ShapeGeometry2.CreatePathBrush(element.arms(), outline);
        Pen pen = ShapeGeometry2.CreatePen(element.armt());

        if (!element.arms().aegf())
        {
            graphics.__n5feceb66ffc86f38d952786c(brush, x, y, width, height / 3f);
            GraphicsPath body = new GraphicsPath();
            // For example, height 90 puts the top ellipse at y to y+30 and the bottom one at y+60
            // to y+90. Their centres, at height/6 (15) and 5*height/6 (75), are where the side
            // lines start and end. The -180 sweep runs the bottom arc from left to right through
            // its lowest point.
            body.AddArc(x, y, width, height / 3f, 0f, 180f);
            body.AddLine(x, y + height / 6f, x, y + 5f * height / 6f);
            body.AddArc(x, y + 2f * height / 3f, width, height / 3f, 180f, -180f);
            body.AddLine(x + width, y + 5f * height / 6f, x + width, y + height / 6f);
            body.CloseFigure();
            graphics.__n5feceb66ffc86f38d952786c(brush, body);
        }

        if (!element.armt().akxe())
        {
            graphics.__n5feceb66ffc86f38d952786c(pen, x, y, width, height / 3f);
            graphics.__n5feceb66ffc86f38d952786c(pen, x, y, width, height / 3f, 0f, 180f);
            graphics.__n6b86b273ff34fce19d6b804e(pen, x, y + height / 6f, x, y + 5f * height / 6f);
            graphics.__n5feceb66ffc86f38d952786c(pen, x, y + 2f * height / 3f, width, height / 3f, 180f, -180f);
            graphics.__n6b86b273ff34fce19d6b804e(pen, x + width, y + 5f * height / 6f, x + width, y + height / 6f);
        }

        base.LayoutContent();
        graphics.__n5feceb66ffc86f38d952786c(previousMode);
    }
}
