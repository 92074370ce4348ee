/*
 * Outlines a seven-point arrow inside a rectangle: a centred rectangular shaft joined to a
 * triangular head whose base spans the full width. CreateOutline turns the two adjustment values
 * (50000 each by default) into a shaft width and shaft length. When the width is zero or less and
 * the length is at an extreme, it returns bare lines or a triangle. Otherwise it places seven
 * vertices by transform.Direction and joins them into one closed figure.
 */
using System;

internal class HeptagonBarShape : ShapeBase2
{
    internal HeptagonBarShape(RenderContext2 context, float width, float height, ShapeTransform shapeTransform)
    : base(context, width, height, shapeTransform)
    {
    }
    internal override System.Drawing.Drawing2D.GraphicsPath CreateOutline(System.Drawing.RectangleF rect)
    {
        // Placeholders only; both branches below overwrite these values.
        float shaftWidth = 1f;
        float shaftLength = 1f;
        System.Drawing.PointF[] points = new System.Drawing.PointF[7];
        System.Drawing.Drawing2D.GraphicsPath graphicsPath = new System.Drawing.Drawing2D.GraphicsPath();
        // Dividing by this ratio makes the head length min(width, height)*adj1/100000: a 40x100
        // rect has ratio 2.5, so the default head is 100*50000/250000 = 20 = 40*0.5 and the shaft
        // is 80 long.
        float ratio = rect.Height > rect.Width ? rect.Height / rect.Width : 1f;

        // Both adjustments are read once any exist; a list holding only one value keeps the
        // default of 50000 for index 1.
        if (transform.Adjustments != null && transform.Adjustments.Values.Count > 0)
        {
            shaftWidth = rect.Width * Convert.ToSingle(transform.Adjustments.Values[0]) / 100000;
            shaftLength = rect.Height * (1 - (transform.Adjustments.Values.Count > 1 ? Convert.ToSingle(transform.Adjustments.Values[1]) : 50000f) / (100000 * ratio));
        }
        else
        {
            // Same result as an adjustment pair of 50000 and 50000; a 40x100 rect gets a 20-wide,
            // 80-long shaft.
            shaftWidth = rect.Width * 0.5f;
            shaftLength = rect.Height * (1 - 50000f / (100000 * ratio));
        }

        // A shaft width of zero or less changes the shape only at the two length extremes; any
        // other length falls through to the normal outline with a shaft of that width.
        if (shaftWidth <= 0)
        {
            // Head length zero (second adjustment 0): returns open lines along the top edge plus a
            // vertical line from top middle to bottom middle, with no closed figure.
            if (shaftLength == rect.Height)
            {
                points[0] = new System.Drawing.PointF(rect.X, rect.Y);
                points[1] = new System.Drawing.PointF(rect.X + rect.Width / 2, rect.Y);
                points[2] = new System.Drawing.PointF(rect.Width + rect.X, rect.Y);
                points[3] = new System.Drawing.PointF(rect.Width / 2 + rect.X, rect.Height + rect.Y);
                graphicsPath.AddLine(points[0], points[1]);
                graphicsPath.AddLine(points[1], points[2]);
                graphicsPath.AddLine(points[1], points[3]);
                return graphicsPath;
            }
            // Head fills the whole height: returns a triangle with its apex at the top middle and
            // its base along the bottom edge.
            if (shaftLength <= 0)
            {
                points[0] = new System.Drawing.PointF(rect.Width / 2 + rect.X, rect.Y);
                points[1] = new System.Drawing.PointF(rect.Width + rect.X, rect.Height + rect.Y);
                points[2] = new System.Drawing.PointF(rect.X, rect.Height + rect.Y);
                graphicsPath.AddLine(points[0], points[1]);
                graphicsPath.AddLine(points[1], points[2]);
                graphicsPath.AddLine(points[2], points[0]);
                return graphicsPath;
            }
        }

        // Directions 1 and 4 give identical points, as do 2 and 3; any other value leaves every
        // point at (0,0), so all seven lines collapse to the origin.
        switch (transform.Direction)
        {
            // Shaft hangs from the top edge, the head's base crosses at top + shaftLength, and the
            // tip is at the bottom middle.
            case 1:
                {
                    points[0] = new System.Drawing.PointF((rect.Width - shaftWidth) / 2 + rect.X, rect.Y);
                    points[1] = new System.Drawing.PointF((rect.Width - shaftWidth) / 2 + shaftWidth + rect.X, rect.Y);
                    points[2] = new System.Drawing.PointF((rect.Width - shaftWidth) / 2 + shaftWidth + rect.X, shaftLength + rect.Y);
                    points[3] = new System.Drawing.PointF(rect.Width + rect.X, shaftLength + rect.Y);
                    points[4] = new System.Drawing.PointF(rect.Width / 2 + rect.X, rect.Height + rect.Y);
                    points[5] = new System.Drawing.PointF(rect.X, shaftLength + rect.Y);
                    points[6] = new System.Drawing.PointF((rect.Width - shaftWidth) / 2 + rect.X, shaftLength + rect.Y);
                }
                break;
            // Mirror of case 1: tip at the top middle, head base at height - shaftLength from the
            // top, shaft running down to the bottom edge.
            case 2:
                {
                    points[0] = new System.Drawing.PointF(rect.X, rect.Height - shaftLength + rect.Y);
                    points[1] = new System.Drawing.PointF(rect.Width / 2 + rect.X, rect.Y);
                    points[2] = new System.Drawing.PointF(rect.Width + rect.X, rect.Height - shaftLength + rect.Y);
                    points[3] = new System.Drawing.PointF((rect.Width - shaftWidth) / 2 + shaftWidth + rect.X, rect.Height - shaftLength + rect.Y);
                    points[4] = new System.Drawing.PointF((rect.Width - shaftWidth) / 2 + shaftWidth + rect.X, rect.Height + rect.Y);
                    points[5] = new System.Drawing.PointF((rect.Width - shaftWidth) / 2 + rect.X, rect.Height + rect.Y);
                    points[6] = new System.Drawing.PointF((rect.Width - shaftWidth) / 2 + rect.X, rect.Height - shaftLength + rect.Y);
                }
                break;
            case 3:
                {
                    points[0] = new System.Drawing.PointF(rect.X, rect.Height - shaftLength + rect.Y);
                    points[1] = new System.Drawing.PointF(rect.Width / 2 + rect.X, rect.Y);
                    points[2] = new System.Drawing.PointF(rect.Width + rect.X, rect.Height - shaftLength + rect.Y);
                    points[3] = new System.Drawing.PointF((rect.Width - shaftWidth) / 2 + shaftWidth + rect.X, rect.Height - shaftLength + rect.Y);
                    points[4] = new System.Drawing.PointF((rect.Width - shaftWidth) / 2 + shaftWidth + rect.X, rect.Height + rect.Y);
                    points[5] = new System.Drawing.PointF((rect.Width - shaftWidth) / 2 + rect.X, rect.Height + rect.Y);
                    points[6] = new System.Drawing.PointF((rect.Width - shaftWidth) / 2 + rect.X, rect.Height - shaftLength + rect.Y);
                }
                break;
            case 4:
                {
                    points[0] = new System.Drawing.PointF((rect.Width - shaftWidth) / 2 + rect.X, rect.Y);
                    points[1] = new System.Drawing.PointF((rect.Width - shaftWidth) / 2 + shaftWidth + rect.X, rect.Y);
                    points[2] = new System.Drawing.PointF((rect.Width - shaftWidth) / 2 + shaftWidth + rect.X, shaftLength + rect.Y);
                    points[3] = new System.Drawing.PointF(rect.Width + rect.X, shaftLength + rect.Y);
                    points[4] = new System.Drawing.PointF(rect.Width / 2 + rect.X, rect.Height + rect.Y);
                    points[5] = new System.Drawing.PointF(rect.X, shaftLength + rect.Y);
                    points[6] = new System.Drawing.PointF((rect.Width - shaftWidth) / 2 + rect.X, shaftLength + rect.Y);
                }
                break;
        }

        // Each vertex joins the next and the last joins the first; CloseFigure then marks the
        // figure closed for filling.
        graphicsPath.AddLine(points[0], points[1]);
        graphicsPath.AddLine(points[1], points[2]);
        graphicsPath.AddLine(points[2], points[3]);
        graphicsPath.AddLine(points[3], points[4]);
        graphicsPath.AddLine(points[4], points[5]);
        graphicsPath.AddLine(points[5], points[6]);
        graphicsPath.AddLine(points[6], points[0]);
        graphicsPath.CloseFigure();

        return graphicsPath;
    }
}
