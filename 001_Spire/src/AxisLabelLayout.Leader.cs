// AxisLabelLayout.DrawLeaderLine: the leader line from a data label that was moved off its bar to the bar's end.
// Written from its callers (the bar label layouts): the line starts at the middle of the label box's side that
// faces the target, and is drawn only when it is longer than the given minimum length.
using System;
using System.Drawing;

internal partial struct AxisLabelLayout
{
    internal static void DrawLeaderLine(RenderContext context, LabelFormat line, Rectangle labelBounds, PointF target, float minLength)
    {
        PointF start;
        if (target.X > labelBounds.Right)
        {
            start = new PointF(labelBounds.Right, labelBounds.Y + labelBounds.Height / 2f);
        }
        else if (target.X < labelBounds.X)
        {
            start = new PointF(labelBounds.X, labelBounds.Y + labelBounds.Height / 2f);
        }
        else if (target.Y < labelBounds.Y)
        {
            start = new PointF(labelBounds.X + labelBounds.Width / 2f, labelBounds.Y);
        }
        else
        {
            start = new PointF(labelBounds.X + labelBounds.Width / 2f, labelBounds.Bottom);
        }
        float dx = target.X - start.X;
        float dy = target.Y - start.Y;
        if (Math.Sqrt(dx * dx + dy * dy) <= minLength)
        {
            return;
        }
        StrokeDrawing.DrawLine(context, start, target, line);
    }
}
