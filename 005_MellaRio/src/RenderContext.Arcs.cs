using System.Drawing;

/// <summary>
/// RenderContext's arcs under the numbered name the brace, frame and can painters call: a pen with a
/// box and a start and sweep angle (as six numbers or as a rectangle and two angles) draws that arc of
/// the box's ellipse (Graphics.DrawArc).
/// </summary>
internal partial class RenderContext
{
    internal void __n5feceb66ffc86f38d952786c(Pen pen, float x, float y, float width, float height, float startAngle, float sweepAngle) { graphics.DrawArc(pen, x, y, width, height, startAngle, sweepAngle); }

    internal void __n5feceb66ffc86f38d952786c(Pen pen, RectangleF rect, float startAngle, float sweepAngle) { graphics.DrawArc(pen, rect, startAngle, sweepAngle); }

    /// <summary>MultiplyTransform under the name the ribbon painter calls.</summary>
    internal void ApplyTransform(System.Drawing.Drawing2D.Matrix matrix) { graphics.MultiplyTransform(matrix); }
}
