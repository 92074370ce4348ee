/// <summary>
/// Fills a rectangle at Left and Top with the model's width and height, outlines it, and crosses it
/// with a horizontal and a vertical line through its centre, then has the base class draw
/// decorations. Render saves the canvas smoothing mode, switches to anti-aliasing for all of this,
/// and puts the saved mode back last, so the switch does not carry over to later drawing.
/// </summary>
internal class DiamondShape : ShapeBase
{
    internal DiamondShape(RenderContext context, float left, float top, ShapeStyle2 style)
        : base(context, left, top, style)
    {
    }

    internal override void Render()
    {
        System.Drawing.Drawing2D.SmoothingMode previousMode;
        System.Drawing.Pen pen;
        System.Drawing.RectangleF bounds;
        System.Drawing.Drawing2D.GraphicsPath path;
        System.Drawing.Brush brush;
        System.Drawing.PointF[] points;
        // Kept for the final restore; decorations run before that restore and so are drawn
        // anti-aliased as well.
        previousMode = Canvas.GetSmoothingMode();
        Canvas.SetSmoothingMode(System.Drawing.Drawing2D.SmoothingMode.AntiAlias);
        pen = DrawingHelper2.CreatePen(ShapeModel.GetLine());
        bounds = new System.Drawing.RectangleF(Left, Top, ShapeModel.GetWidth(), ShapeModel.GetHeight());
        if (!ShapeModel.GetFill().IsNoFill())
        {
            path = new System.Drawing.Drawing2D.GraphicsPath();
            path.AddRectangle(bounds);
            brush = DrawingHelper2.CreateBrush(ShapeModel.GetFill(), path);
            Canvas.FillRectangle(brush, bounds);
        }
        // With no line, both the outline and the cross are skipped, but the fill above is still
        // drawn.
        if (!ShapeModel.GetLine().IsNoLine())
        {
            points = new System.Drawing.PointF[4];
            // The half points pass through the centre of the bounds; at Left 10 and width 100 the
            // line's X is 60.
            points[0] = new System.Drawing.PointF(bounds.X, bounds.Y + bounds.Height / 2f);
            points[1] = new System.Drawing.PointF(bounds.X + bounds.Width / 2f, bounds.Y);
            points[2] = new System.Drawing.PointF(bounds.Right, bounds.Y + bounds.Height / 2f);
            points[3] = new System.Drawing.PointF(bounds.X + bounds.Width / 2f, bounds.Bottom);
            Canvas.DrawRectangle(pen, bounds);
            // points[0] to points[2] is the horizontal centre line; points[1] to points[3] is the
            // vertical one.
            Canvas.DrawLine(pen, points[0], points[2]);
            Canvas.DrawLine(pen, points[1], points[3]);
        }
        base.RenderDecorations();
        Canvas.SetSmoothingMode(previousMode);
    }
}
