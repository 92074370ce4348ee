using System.Drawing;

/// <summary>
/// RenderContext's arcs and ellipses under the numbered name the brace, frame, can, smiley and flowchart
/// painters call: a pen with a box and a start and sweep angle (as six numbers or as a rectangle and two
/// angles) draws that arc of the box's ellipse (Graphics.DrawArc); a pen or a brush with a box alone
/// draws or fills the box's ellipse (the can's caps, the smiley's face and eyes, the Or symbol's circle).
/// </summary>
internal partial class RenderContext
{
    internal void __n5feceb66ffc86f38d952786c(Pen pen, float x, float y, float width, float height, float startAngle, float sweepAngle) { graphics.DrawArc(pen, x, y, width, height, startAngle, sweepAngle); }

    internal void __n5feceb66ffc86f38d952786c(Pen pen, RectangleF rect, float startAngle, float sweepAngle) { graphics.DrawArc(pen, rect, startAngle, sweepAngle); }

    internal void __n5feceb66ffc86f38d952786c(Pen pen, RectangleF rect) { graphics.DrawEllipse(pen, rect); }

    internal void __n5feceb66ffc86f38d952786c(Brush brush, RectangleF rect) { graphics.FillEllipse(brush, rect); }

    internal void __n5feceb66ffc86f38d952786c(Pen pen, float x, float y, float width, float height) { graphics.DrawEllipse(pen, x, y, width, height); }

    internal void __n5feceb66ffc86f38d952786c(Brush brush, float x, float y, float width, float height) { graphics.FillEllipse(brush, x, y, width, height); }

    /// <summary>MultiplyTransform under the name the ribbon painter calls.</summary>
    internal void ApplyTransform(System.Drawing.Drawing2D.Matrix matrix) { graphics.MultiplyTransform(matrix); }

    /// <summary>The smoothing mode, read where a painter starts drawing (the other versions of the same
    /// painters read it there as __n8527a891e224136950ff32ca or GetSmoothingMode; the result is not used).</summary>
    internal System.Drawing.Drawing2D.SmoothingMode BeginDraw() { return graphics.SmoothingMode; }

    /// <summary>MultiplyTransform under the name the flipping painters call.</summary>
    internal void Transform(System.Drawing.Drawing2D.Matrix matrix) { graphics.MultiplyTransform(matrix); }
}
