/*
 * Draws a stack of three pages as an auto shape: a front page with a curved bottom edge, plus two
 * L-shaped bands for the pages behind it, each shifted up and to the right. Draw sizes the page
 * offsets from the shape bounds. It fills all three outlines when a fill is set, strokes the same
 * outlines when a line is set, and then calls DrawText. DrawText reads the offsets that Draw
 * stored in the fields, so it must run after Draw, and it places the text inside the front page.
 * Anti-aliasing is on while drawing, and the previous smoothing mode is restored at the end.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

internal class BubbleShape : ShapeBase2
{
    /// <summary>
    /// Horizontal shift between neighbouring pages. Draw writes it and DrawText reads it, so it is
    /// zero until Draw has run.
    /// </summary>
    private float pageOffsetX;

    /// <summary>
    /// Vertical shift between neighbouring pages, with the same lifetime as pageOffsetX.
    /// </summary>
    private float pageOffsetY;

    internal BubbleShape(RenderContext2 context, float left, float top, AutoShapeData shape) : base(context, left, top, shape)
    {
    }

    internal override void Draw()
    {
        // The offsets are fixed fractions of the bounds: for a 100 by 100 shape, pageOffsetX is
        // 7.4 and pageOffsetY is 9.2.
        pageOffsetX = 0.074f * transform.GetBounds().Width;
        pageOffsetY = 0.092f * transform.GetBounds().Height;
        SmoothingMode smoothingMode = canvas.GetSmoothingMode();
        canvas.SetSmoothingMode(SmoothingMode.AntiAlias);
        // The front page starts at the left edge, two vertical offsets down, and is two offsets
        // narrower and shorter than the bounds. For 100 by 100 it starts 18.4 down and measures
        // 85.2 by 81.6, so its bottom meets the bottom of the bounds.
        RectangleF frontPage = new RectangleF(originalLeft, originalTop + 2f * pageOffsetY, transform.GetBounds().Width - 2f * pageOffsetX, transform.GetBounds().Height - 2f * pageOffsetY);
        Pen pen = BrushFactory3.CreatePen(transform.GetLineFormat());
        GraphicsPath graphicsPath = new GraphicsPath();
        graphicsPath.AddRectangle(frontPage);
        // The brush is built against the front-page rectangle, and the same brush then fills all
        // three page outlines.
        Brush brush = BrushFactory3.CreateBrush(transform.GetFillFormat(), graphicsPath);

        if (!transform.GetFillFormat().IsNone())
        {
            GraphicsPath graphicsPath2 = new GraphicsPath();
            // In the front-page outline the right side ends at 80% of the page height and the left
            // side at 93%. The Bezier between them passes control points at 80% and 113% down,
            // which gives the wavy bottom edge. For a page 81.6 tall, the right corner is 65.28
            // down and the left corner 75.888.
            PointF[] points3 = new PointF[4]
            {
                new PointF(frontPage.X, frontPage.Y),
                new PointF(frontPage.X + frontPage.Width, frontPage.Y),
                new PointF(frontPage.X + frontPage.Width, frontPage.Y + 0.8f * frontPage.Height),
                new PointF(frontPage.X, frontPage.Y + 0.93f * frontPage.Height)
            };
            PointF point = new PointF(frontPage.X + frontPage.Width / 2f, frontPage.Y + frontPage.Height * 1.13f);
            PointF point2 = new PointF(frontPage.X + frontPage.Width / 2f, frontPage.Y + 0.8f * frontPage.Height);
            graphicsPath2.AddLine(points3[0], points3[1]);
            graphicsPath2.AddLine(points3[1], points3[2]);
            graphicsPath2.AddBezier(points3[2], point2, point, points3[3]);
            graphicsPath2.AddLine(points3[3], points3[0]);
            graphicsPath2.CloseFigure();
            canvas.FillPath(brush, graphicsPath2);
            GraphicsPath graphicsPath3 = new GraphicsPath();
            // The middle page is an L-shaped band one offset above the front page. It covers the
            // strip above the front page and the strip to its right, down to 66% of the shape
            // height. Its inner corner meets the front page's top-right corner.
            PointF[] points4 = new PointF[6]
            {
                new PointF(originalLeft + pageOffsetX, originalTop + 2f * pageOffsetY),
                new PointF(originalLeft + pageOffsetX, originalTop + pageOffsetY),
                new PointF(originalLeft + transform.GetShapeWidth() - pageOffsetX, originalTop + pageOffsetY),
                new PointF(originalLeft + transform.GetShapeWidth() - pageOffsetX, originalTop + pageOffsetY + 0.66f * transform.GetShapeHeight()),
                new PointF(originalLeft + transform.GetShapeWidth() - 2f * pageOffsetX, originalTop + pageOffsetY + 0.66f * transform.GetShapeHeight()),
                new PointF(originalLeft + transform.GetShapeWidth() - 2f * pageOffsetX, originalTop + 2f * pageOffsetY)
            };
            graphicsPath3.AddPolygon(points4);
            canvas.FillPath(brush, graphicsPath3);
            GraphicsPath graphicsPath4 = new GraphicsPath();
            // The back page is the same L shape moved one more offset up and to the right. It
            // reaches the top and right edges of the bounds and wraps the outside of the middle
            // band.
            PointF[] points5 = new PointF[6]
            {
                new PointF(originalLeft + 2f * pageOffsetX, originalTop + pageOffsetY),
                new PointF(originalLeft + 2f * pageOffsetX, originalTop),
                new PointF(originalLeft + transform.GetShapeWidth(), originalTop),
                new PointF(originalLeft + transform.GetShapeWidth(), originalTop + 0.66f * transform.GetShapeHeight()),
                new PointF(originalLeft + transform.GetShapeWidth() - pageOffsetX, originalTop + 0.66f * transform.GetShapeHeight()),
                new PointF(originalLeft + transform.GetShapeWidth() - pageOffsetX, originalTop + pageOffsetY)
            };
            graphicsPath4.AddPolygon(points5);
            canvas.FillPath(brush, graphicsPath4);
        }

        // The stroke pass rebuilds the same three outlines, so it works whether or not a fill was
        // set. It runs after the fill, so the strokes lie on top.
        if (!transform.GetLineFormat().IsNone())
        {
            GraphicsPath graphicsPath5 = new GraphicsPath();
            PointF[] points8 = new PointF[4]
            {
                new PointF(frontPage.X, frontPage.Y),
                new PointF(frontPage.X + frontPage.Width, frontPage.Y),
                new PointF(frontPage.X + frontPage.Width, frontPage.Y + 0.8f * frontPage.Height),
                new PointF(frontPage.X, frontPage.Y + 0.93f * frontPage.Height)
            };
            PointF point3 = new PointF(frontPage.X + frontPage.Width / 2f, frontPage.Y + frontPage.Height * 1.13f);
            PointF point4 = new PointF(frontPage.X + frontPage.Width / 2f, frontPage.Y + 0.8f * frontPage.Height);
            graphicsPath5.AddLine(points8[0], points8[1]);
            graphicsPath5.AddLine(points8[1], points8[2]);
            graphicsPath5.AddBezier(points8[2], point4, point3, points8[3]);
            graphicsPath5.AddLine(points8[3], points8[0]);
            graphicsPath5.CloseFigure();
            canvas.DrawPath(pen, graphicsPath5);
            GraphicsPath graphicsPath6 = new GraphicsPath();
            PointF[] points9 = new PointF[6]
            {
                new PointF(originalLeft + pageOffsetX, originalTop + 2f * pageOffsetY),
                new PointF(originalLeft + pageOffsetX, originalTop + pageOffsetY),
                new PointF(originalLeft + transform.GetShapeWidth() - pageOffsetX, originalTop + pageOffsetY),
                new PointF(originalLeft + transform.GetShapeWidth() - pageOffsetX, originalTop + pageOffsetY + 0.66f * transform.GetShapeHeight()),
                new PointF(originalLeft + transform.GetShapeWidth() - 2f * pageOffsetX, originalTop + pageOffsetY + 0.66f * transform.GetShapeHeight()),
                new PointF(originalLeft + transform.GetShapeWidth() - 2f * pageOffsetX, originalTop + 2f * pageOffsetY)
            };
            graphicsPath6.AddPolygon(points9);
            canvas.DrawPath(pen, graphicsPath6);
            GraphicsPath graphicsPath7 = new GraphicsPath();
            PointF[] points10 = new PointF[6]
            {
                new PointF(originalLeft + 2f * pageOffsetX, originalTop + pageOffsetY),
                new PointF(originalLeft + 2f * pageOffsetX, originalTop),
                new PointF(originalLeft + transform.GetShapeWidth(), originalTop),
                new PointF(originalLeft + transform.GetShapeWidth(), originalTop + 0.66f * transform.GetShapeHeight()),
                new PointF(originalLeft + transform.GetShapeWidth() - pageOffsetX, originalTop + 0.66f * transform.GetShapeHeight()),
                new PointF(originalLeft + transform.GetShapeWidth() - pageOffsetX, originalTop + pageOffsetY)
            };
            graphicsPath7.AddPolygon(points10);
            canvas.DrawPath(pen, graphicsPath7);
        }

        // Text is drawn before the smoothing mode is restored, so it is anti-aliased too.
        DrawText();
        canvas.SetSmoothingMode(smoothingMode);
    }

    internal override void DrawText()
    {
        RectangleF rectangleF = transform.GetBounds();
        if (!transform.GetLineFormat().IsNone())
        {
            // With a visible line, the text box shrinks by half the line weight on every side,
            // keeping the text inside the stroke.
            rectangleF.Inflate(-(transform.GetLineFormat().GetWeight() / 2f), -(transform.GetLineFormat().GetWeight() / 2f));
        }
        float num = BrushFactory3.MeasureIndent(transform.GetFont());
        // Leading and LeadingAlt move the box right by one indent, and Default and Trailing take
        // one indent off its width. Any other kind leaves the box as it is.
        if (transform.GetTextKind() == TokenKind7.Leading)
        {
            rectangleF.X += num;
        }
        else if (transform.GetTextKind() == TokenKind7.LeadingAlt)
        {
            rectangleF.X += num;
        }
        else if (transform.GetTextKind() == TokenKind7.Default)
        {
            rectangleF.Width -= num;
        }
        else if (transform.GetTextKind() == TokenKind7.Trailing)
        {
            rectangleF.Width -= num;
        }
        rectangleF.X += (float)transform.GetTextMargins().GetLeft();
        // The two extra vertical offsets move the top of the text box down to the top of the front
        // page.
        rectangleF.Y += (float)transform.GetTextMargins().GetTop() + pageOffsetY * 2f;
        // Three horizontal offsets come off the width, two of which match how much narrower the
        // front page is than the bounds.
        rectangleF.Width -= pageOffsetX * 3f;
        // A box shorter than the font height grows to that height around its centre. For example,
        // height 10 with font height 16 moves Y up by 3 and sets the height to 16.
        if (rectangleF.Height < transform.GetFont().Height)
        {
            float num2 = (transform.GetFont().Height - rectangleF.Height) / 2f;
            rectangleF = new RectangleF(rectangleF.X, rectangleF.Y - num2, rectangleF.Width, (float)transform.GetFont().Height);
        }
        BrushFactory3.DrawText(canvas, transform, rectangleF, transform.GetText(), transform.GetTextColor(), transform.GetFont(), transform.GetTextFrame(), transform.GetTextKind(), transform.GetWrapText());
    }
}
