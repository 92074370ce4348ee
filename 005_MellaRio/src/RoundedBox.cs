/*
 * Outlines a shape whose top and bottom edges are waves and whose sides are straight, then draws
 * the shape's text lower down inside it. The path method picks the wave direction from Shape.ausl.
 * RenderContent narrows and shifts the text rectangle before drawing.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

internal class RoundedBox : ShapeRenderer3
{
    internal RoundedBox(RenderContext2 A_0, float A_1, float A_2, ShapeStyle A_3) : base(A_0, A_1, A_2, A_3)
    {
    }

    /// <summary>
    /// Top and bottom each use two half-width arcs in a band 20% of the height tall, joined by
    /// straight sides from 10% to 90% of the height. For a 200 by 100 box at the origin, case 1
    /// dips to (50,20) and rises to (150,0) on top; the bottom rises to (150,80) and dips to
    /// (50,100). Cases 2 and 4 mirror this, and any other ausl returns an empty path.
    /// </summary>
    internal override GraphicsPath __n5feceb66ffc86f38d952786c(RectangleF A_0)
    {
        float x = A_0.X;
        float y = A_0.Y;
        float width = A_0.Width;
        float height = A_0.Height;
        GraphicsPath graphicsPath = new GraphicsPath();
        switch (Shape.ausl)
        {
            case 1:
            case 3:
                graphicsPath.AddArc(x, y, 0.5f * width, 0.2f * height, 180f, -180f);
                graphicsPath.AddArc(x + 0.5f * width, y, 0.5f * width, 0.2f * height, 180f, 180f);
                graphicsPath.AddLine(x + width, y + 0.1f * height, x + width, y + 0.9f * height);
                graphicsPath.AddArc(x + 0.5f * width, y + 0.8f * height, 0.5f * width, 0.2f * height, 0f, -180f);
                graphicsPath.AddArc(x, y + 0.8f * height, 0.5f * width, 0.2f * height, 0f, 180f);
                // Ends at the first arc's start point; each AddArc is joined to the previous point
                // by a straight segment.
                graphicsPath.AddLine(x, y + 0.9f * height, x, y + 0.1f * height);
                break;
            case 2:
            case 4:
                graphicsPath.AddArc(x, y, 0.5f * width, 0.2f * height, 180f, 180f);
                graphicsPath.AddArc(x + width * 0.5f, y, 0.5f * width, 0.2f * height, 180f, -180f);
                graphicsPath.AddLine(x + width, y + 0.1f * height, x + width, y + 0.9f * height);
                graphicsPath.AddArc(x + width * 0.5f, y + 0.8f * height, 0.5f * width, 0.2f * height, 0f, 180f);
                graphicsPath.AddArc(x, y + 0.8f * height, 0.5f * width, 0.2f * height, 0f, -180f);
                graphicsPath.AddLine(x, y + 0.9f * height, x, y + 0.1f * height);
                break;
        }
        return graphicsPath;
    }

    internal override void RenderContent()
    {
        Canvas.__n4e07408562bedb8b60ce05c1();
        RectangleF rectangleF = Shape.autr();
        if (!Shape.autt().ayfa())
        {
            // Negative Inflate pulls every edge in: an ayfh() of 4 moves each side in by 2.
            rectangleF.Inflate(-(Shape.autt().ayfh() / 2f), -(Shape.autt().ayfh() / 2f));
        }
        float fontSpacing = DrawingStyles.GetFontSpacing(Shape.autu());
        // Left and Distributed move the rectangle right by the spacing; General and Right shorten
        // it instead.
        if (Shape.autw() == ShapeKind2.Left || Shape.autw() == ShapeKind2.Distributed)
        {
            rectangleF.X += fontSpacing;
        }
        else if (Shape.autw() == ShapeKind2.General || Shape.autw() == ShapeKind2.Right)
        {
            rectangleF.Width -= fontSpacing;
        }
        rectangleF.X += (float)Shape.aute().aenp();
        // The extra 0.2 × autj() pushes the text below the top wave band; the height is left
        // unchanged.
        rectangleF.Y += (float)Shape.aute().aenr() + 0.2f * Shape.autj();
        if (rectangleF.Height < Shape.autu().Height)
        {
            // Centres the taller rectangle on the old one: height 10 with font height 16 gives an
            // offset of 3, so Y moves up 3 and the height becomes 16.
            float offset = (Shape.autu().Height - rectangleF.Height) / 2f;
            rectangleF = new RectangleF(rectangleF.X, rectangleF.Y - offset, rectangleF.Width, (float)Shape.autu().Height);
        }
        DrawingStyles.DrawTextInRect(Canvas, Shape, rectangleF, Shape.auti(), Shape.autz(), Shape.autu(), Shape.autv(), Shape.autw(), Shape.autx());
    }
}
