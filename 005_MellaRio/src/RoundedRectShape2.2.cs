/*
 * Builds a rectangle path with four rounded corners whose radius is a share of the shorter side,
 * and lays the shape's text out inside it. The path method stores that radius in a field that
 * LayoutContent reads for its corner-relative text offsets. The path must therefore be built
 * before text layout for those offsets to reflect the current radius.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class RoundedRectShape2 : ShapeElement
{
    private float cornerRadius;

    internal RoundedRectShape2(RenderContext context, float originX, float originY, ShapeStyle3 style) : base(context, originX, originY, style)
    {
    }

    internal override GraphicsPath __n5feceb66ffc86f38d952786c(RectangleF bounds)
    {
        GraphicsPath path = new GraphicsPath();

        if (element.arlw != null && element.arlw.mls.Count > 0)
        {
            // The adjustment is in hundred-thousandths of the shorter side. Without one the radius
            // is a fifth of it, so bounds of 100 by 60 give a radius of 12 and arcs 24 across.
            cornerRadius = Math.Min(bounds.Width, bounds.Height) * Convert.ToSingle(element.arlw.mls[0]) / 100000;
        }
        else
        {
            cornerRadius = Math.Min(bounds.Width, bounds.Height) * 0.2f;
        }

        // A zero or negative radius falls back to a plain rectangle.
        if (cornerRadius > 0)
        {
            float diameter = cornerRadius * 2f;
            // Create a SizeF structure to keep the size of the ellipse for arcs
            SizeF ellipsesize = new SizeF(diameter, diameter);
            //create rectangle
            RectangleF rectangle = new RectangleF(bounds.Location, ellipsesize);

            //draw the arcs now
            path.AddArc(rectangle, 180, 90);

            // The same arc box moves clockwise to the top-right, bottom-right and then bottom-left
            // corners, and each arc continues from the end of the previous one.
            rectangle.X = bounds.Right - diameter;
            path.AddArc(rectangle, 270, 90);

            rectangle.Y = bounds.Bottom - diameter;
            path.AddArc(rectangle, 0, 90);

            rectangle.X = bounds.Left;
            path.AddArc(rectangle, 90, 90);

            path.CloseFigure();
        }
        else
        {
            path.AddRectangle(bounds);
            path.CloseFigure();
        }
        return path;
    }

    internal override void LayoutContent()
    {
        float padding = 0;
        RectangleF textBounds = element.armr();

        if (!element.armt().akxe())
        {
            // When an outline is drawn, the text area shrinks by half the pen width on every side.
            textBounds.Inflate(-(element.armt().akxk() / 2), -(element.armt().akxk() / 2));
        }
        padding = ShapeGeometry2.GetFontPadding(element.armu());
        // General and Left kinds only lose the font padding from the width. TopLeft and BottomLeft
        // are pushed right and down by a share of the corner radius plus the padding.
        if (element.armw() == ShapeKind2.General || element.armw() == ShapeKind2.Left)
        {
            textBounds.Width -= padding;
        }
        else if (element.armw() == ShapeKind2.TopLeft || element.armw() == ShapeKind2.BottomLeft)
        {
            textBounds.X += ((cornerRadius * 0.25f) + padding);
            textBounds.Y += ((cornerRadius * 0.28f) + padding);
        }
        // A box shorter than one font line is grown to the font height, keeping its old vertical
        // middle.
        if (textBounds.Height < element.armu().Height)
        {
            float offset = (element.armu().Height - (textBounds.Height)) / 2;
            textBounds = new RectangleF(textBounds.X, (textBounds.Y - offset), textBounds.Width, element.armu().Height);
        }
        ShapeGeometry2.DrawRotatedText(graphics, element, textBounds, element.arng(), element.arna(), element.armu(), element.armv(), element.armw(), element.army());
    }
}
