/*
 * Renders a diamond node. One method returns a closed outline whose four vertices are the edge
 * midpoints of a box. RenderContent builds a smaller rectangle from the shape's bounds, adjusts it
 * by border spacing, offsets and thickness, and passes it to DrawingStyles.DrawTextInRect.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

internal class DiamondShape : ShapeRenderer3
{
    // Methods
    internal DiamondShape(RenderContext2 context, float left, float top, ShapeStyle style)
        : base(context, left, top, style)
    {
    }

    internal override GraphicsPath __n5feceb66ffc86f38d952786c(RectangleF bounds)
    {
        GraphicsPath path = new GraphicsPath();
        PointF[] points = new PointF[4];
        // Vertices take their size from the bounds' width and height but their position from
        // OriginLeft and OriginTop; width 100, height 60 and origin (10, 20) give (60, 20), (110,
        // 50), (60, 80) and (10, 50).
        points[0] = new PointF((bounds.Width / 2f) + OriginLeft, 0f + OriginTop);
        points[1] = new PointF(bounds.Width + OriginLeft, (bounds.Height / 2f) + OriginTop);
        points[2] = new PointF((bounds.Width / 2f) + OriginLeft, bounds.Height + OriginTop);
        points[3] = new PointF(0f + OriginLeft, (bounds.Height / 2f) + OriginTop);
        path.AddLine(points[0], points[1]);
        path.AddLine(points[1], points[2]);
        path.AddLine(points[2], points[3]);
        path.AddLine(points[3], points[0]);
        path.CloseFigure();
        return path;
    }

    internal override void RenderContent()
    {
        float spacing;
        RectangleF textRect;
        float offset;

        Canvas.__n4e07408562bedb8b60ce05c1();
        // Text starts at the bounds' corner with 47% of the width and 60% of the height, and the
        // shifts below move it inward.
        textRect = new RectangleF(Shape.autr().X, Shape.autr().Y, Shape.autr().Width * 0.47f, Shape.autr().Height * 0.6f);
        if (Shape.autt().Active)
        {
            spacing = DrawingStyles.GetFontSpacing(Shape.autu());
            // When Active is true, autw() picks a side: Right or TopRight narrows the rectangle by
            // the spacing, Left or TopLeft moves its left edge right by it, and other values leave
            // it unchanged.
            if ((Shape.autw() == ShapeKind2.Right) || (Shape.autw() == ShapeKind2.TopRight))
            {
                textRect.Width -= spacing;
            }
            else if ((Shape.autw() == ShapeKind2.Left) || (Shape.autw() == ShapeKind2.TopLeft))
            {
                textRect.X += spacing;
            }
        }
        textRect.X += ((float) Shape.aute().aenp()) + (0.26f * Shape.auth());
        textRect.Y += ((float) Shape.aute().aenr()) + (0.2f * Shape.autj());
        // Negative inflation trims half the thickness from every side, so a thickness of 4 moves X
        // and Y by 2 and cuts width and height by 4.
        textRect.Inflate(-(Shape.autt().Thickness / 2f), -(Shape.autt().Thickness / 2f));
        // A rectangle shorter than autu().Height grows to that height, centred on its old middle:
        // height 10 against 14 gives an offset of 2, so Y moves up by 2.
        if (textRect.Height < Shape.autu().Height)
        {
            offset = (Shape.autu().Height - textRect.Height) / 2f;
            textRect = new RectangleF(textRect.X, textRect.Y - offset, textRect.Width, Shape.autu().Height);
        }
        DrawingStyles.DrawTextInRect(Canvas, Shape, textRect, Shape.auti(), Shape.autz(), Shape.autu(), Shape.autv(), Shape.autw(), Shape.autx());
    }
}
