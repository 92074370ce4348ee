/*
 * Draws an ellipse filling the shape's box with a cross through its centre, filling the ellipse
 * when a fill is set and stroking the ellipse and cross when the line is visible, then drawing the
 * shape's content.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

internal class BadgeShape : ShapeRenderer3
{
    internal BadgeShape(RenderContext2 context, float left, float top, ShapeStyle style)
        : base(context, left, top, style)
    {
    }

    internal override void Draw()
    {
        // The current smoothing mode is saved and only restored after the content is drawn, so
        // anti-aliasing covers the ellipse, the cross and the content alike.
        SmoothingMode smoothingMode = Canvas.GetSmoothingMode();
        Canvas.SetSmoothingMode(SmoothingMode.AntiAlias);
        Pen penByLineColor = DrawingStyles.CreatePen(Shape.GetLine());
        var rect = new RectangleF(Left, Top, Shape.GetWidth(), Shape.GetHeight());
        if (!Shape.GetFill().IsEmpty())
        {
            GraphicsPath graphicsPath = new GraphicsPath();
            graphicsPath.AddEllipse(rect);
            // The fill brush is created from the ellipse path, so it is sized to the shape rather
            // than to the canvas.
            Brush brushByFillFormat = DrawingStyles.CreatePathBrush(Shape.GetFill(), graphicsPath);
            Canvas.FillEllipse(brushByFillFormat, rect);
        }

        if (!Shape.GetLine().IsHidden())
        {
            var array = new PointF[4];
            // The cross points pass through the centre of the rectangle, so they line up with
            // the ellipse wherever it is placed.
            array[0] = new PointF(rect.X, rect.Y + rect.Height / 2f);
            array[1] = new PointF(rect.X + rect.Width / 2f, rect.Y);
            array[2] = new PointF(rect.Right, rect.Y + rect.Height / 2f);
            array[3] = new PointF(rect.X + rect.Width / 2f, rect.Bottom);
            Canvas.DrawEllipse(penByLineColor, rect);
            Canvas.DrawLine(penByLineColor, array[0], array[2]);
            Canvas.DrawLine(penByLineColor, array[1], array[3]);
        }

        base.RenderContent();
        Canvas.SetSmoothingMode(smoothingMode);
    }
}
