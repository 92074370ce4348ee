/// <summary>
/// Builds a closed horizontal arrow outline with a head at each end. The outline is placed at
/// originX/originY and sized only by the width and height of the given bounds. Up to two adjustment
/// values set the shaft thickness and the head length. Two degenerate cases return early; otherwise
/// ten points are joined into one figure.
/// </summary>
internal class ArrowShape2 : ShapeElement {
    internal ArrowShape2(RenderContext context, float x, float y, ShapeStyle3 style) : base(context, x, y, style) {
    }
    internal override System.Drawing.Drawing2D.GraphicsPath CreatePath(System.Drawing.RectangleF bounds) {
        float shaftHeight;
        float headInset;
        System.Drawing.PointF[] points = new System.Drawing.PointF[10];
        System.Drawing.Drawing2D.GraphicsPath path = new System.Drawing.Drawing2D.GraphicsPath();
        // With no adjustments, or an empty list, the result is the same as the else branch with
        // both values at 50000: a shaft half the height and heads min(width, height) * 0.5 long.
        if (element.Adjustments == null) {
            shaftHeight = bounds.Height * 0.5f;
            float ratio = System.Math.Max(1f, bounds.Width / bounds.Height);
            // The head length is width - headInset. For example, 200x100 gives ratio 2, headInset
            // = 200 * (1 - 0.25) = 150, and heads 50 long.
            headInset = bounds.Width * (1f - 50000f / (100000f * ratio));
        } else if (element.Adjustments.Values.Count <= 0) {
            shaftHeight = bounds.Height * 0.5f;
            float ratio = System.Math.Max(1f, bounds.Width / bounds.Height);
            headInset = bounds.Width * (1f - 50000f / (100000f * ratio));
        } else {
            // The first adjustment is a fraction of the height in 100000ths, and the second
            // defaults to 50000 when the list holds only one value.
            shaftHeight = bounds.Height * System.Convert.ToSingle(element.Adjustments.Values[0]) / 100000f;
            // Dividing by width/height only when the box is wider than tall makes the head length
            // min(width, height) * second value / 100000.
            float aspect;
            if (bounds.Width > bounds.Height) {
                aspect = bounds.Width / bounds.Height;
            } else {
                aspect = 1f;
            }
            headInset = bounds.Width * (1f - (element.Adjustments.Values.Count > 1 ? System.Convert.ToSingle(element.Adjustments.Values[1]) : 50000f) / (100000f * aspect));
        }
        if (shaftHeight <= 0f) {
            // A zero head length with no shaft gives an open path: a midline from left to right
            // plus a vertical line on the right edge, with no CloseFigure.
            if (headInset == bounds.Width) {
                points[0] = new System.Drawing.PointF(originX, bounds.Height / 2f + originY);
                points[1] = new System.Drawing.PointF(bounds.Width + originX, originY);
                points[2] = new System.Drawing.PointF(bounds.Width + originX, bounds.Height / 2f + originY);
                points[3] = new System.Drawing.PointF(bounds.Width + originX, bounds.Height + originY);
                path.AddLine(points[0], points[2]);
                path.AddLine(points[1], points[2]);
                path.AddLine(points[2], points[3]);
                return path;
            }
            // A head at least as long as the width collapses the shape to a triangle whose apex is
            // at the middle of the right edge.
            if (headInset <= 0f) {
                points[0] = new System.Drawing.PointF(originX, originY);
                points[1] = new System.Drawing.PointF(bounds.Width + originX, bounds.Height / 2f + originY);
                points[2] = new System.Drawing.PointF(originX, bounds.Height + originY);
                path.AddLine(points[0], points[1]);
                path.AddLine(points[1], points[2]);
                path.AddLine(points[2], points[0]);
                return path;
            }
        }
        // Direction values 1 through 4 all produce the same outline.
        switch (element.Direction) {
        case 1:
        case 2:
        case 3:
        case 4:
            // Points run clockwise from the left tip: up the left head, along the shaft top, up
            // the right head to the right tip, then back along the bottom.
            points[0] = new System.Drawing.PointF(originX, bounds.Height / 2f + originY);
            points[1] = new System.Drawing.PointF(bounds.Width - headInset + originX, originY);
            points[2] = new System.Drawing.PointF(bounds.Width - headInset + originX, (bounds.Height - shaftHeight) / 2f + originY);
            points[3] = new System.Drawing.PointF(headInset + originX, (bounds.Height - shaftHeight) / 2f + originY);
            points[4] = new System.Drawing.PointF(headInset + originX, originY);
            points[5] = new System.Drawing.PointF(bounds.Width + originX, bounds.Height / 2f + originY);
            points[6] = new System.Drawing.PointF(headInset + originX, bounds.Height + originY);
            points[7] = new System.Drawing.PointF(headInset + originX, (bounds.Height - shaftHeight) / 2f + shaftHeight + originY);
            points[8] = new System.Drawing.PointF(bounds.Width - headInset + originX, (bounds.Height - shaftHeight) / 2f + shaftHeight + originY);
            points[9] = new System.Drawing.PointF(bounds.Width - headInset + originX, bounds.Height + originY);
            break;
        }
        path.AddLine(points[0], points[1]);
        path.AddLine(points[1], points[2]);
        path.AddLine(points[2], points[3]);
        path.AddLine(points[3], points[4]);
        path.AddLine(points[4], points[5]);
        path.AddLine(points[5], points[6]);
        path.AddLine(points[6], points[7]);
        path.AddLine(points[7], points[8]);
        path.AddLine(points[8], points[9]);
        path.AddLine(points[9], points[0]);
        path.CloseFigure();
        return path;
    }
}
