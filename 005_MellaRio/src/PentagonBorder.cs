/*
 * Builds a five-pointed star outline with tips at 18° + k·72° on an ellipse rescaled so the
 * polygon fills the bounds. Notches lie on a smaller ellipse sized from the first adjustValues
 * entry (default 20040) over adjustScale. shape.flipMode chooses the upright layout (1 or 4) or a
 * vertically mirrored one (2 or 3). For any other value neither loop runs and an empty path is
 * returned.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class PentagonBorder : ShapeBase
{
    internal PentagonBorder(IGraphicsCanvas canvas, float x, float y, DrawingShape shape) : base(canvas, x, y, shape)
    {
    }

    internal override GraphicsPath CreatePath(RectangleF bounds)
    {
        float left = bounds.X;
        float top = bounds.Y;
        float width = bounds.Width;
        float height = bounds.Height;

        float adjust = 20040f;
        if (shape.hyperlink != null && shape.hyperlink.adjustValues.Count > 0)
        {
            adjust = Convert.ToSingle(shape.hyperlink.adjustValues[0]);
        }
        float basis = width > height ? Math.Min(width, height) : Math.Max(width, height);
        float depth = basis * adjust / adjustScale;

        // The top tip is at 90° and the lowest tips are at 234° and 306° (sine = -sin 54°), so the
        // span is h'(1 + sin 54°)/2. For example, height 100 gives h' ≈ 110.56, centerY at top +
        // 55.28, and lowest tips at top + 100.
        height = (float)(2f * height / (1d + Math.Sin(AngleConverter.DegreesToRadians(54d))));
        // Side tips at 18° and 162° reach cos 18° of the half-width, so width 100 becomes ≈105.15.
        // left then moves by ≈2.58 to keep the center.
        width = (float)(width / Math.Cos(AngleConverter.DegreesToRadians(18d)));
        // The extra 6 pulls the notches inward, giving innerHeight = h' - bounds.Height + 2·depth
        // - 12.
        float inset = bounds.Height / 2f - depth + 6f;
        float innerHeight = height - 2f * inset;
        float innerWidth = innerHeight * width / height;
        left = (float)(left - width * (1d - Math.Cos(AngleConverter.DegreesToRadians(18d))) / 2d);

        float centerX = left + width / 2f;
        float centerY = top + height / 2f;
        // bottom is the rescaled bottom edge and is used only by the mirrored layout.
        float bottom = top + height;

        GraphicsPath path = new GraphicsPath();
        PointF[] points = new PointF[3];
        switch (shape.flipMode)
        {
            case 2:
            case 3:
                for (int point = 0; point < 5; point++)
                {
                    double startAngle = AngleConverter.DegreesToRadians(18 + point * 72);
                    double midAngle = AngleConverter.DegreesToRadians(54 + point * 72);
                    double endAngle = AngleConverter.DegreesToRadians(18 + (point + 1) * 72);

                    // bottom - (h'/2 - sin·h'/2) simplifies to centerY + sin·h'/2, the upright
                    // formula with the sine's sign flipped. So the 90° tip lands at top + h' and
                    // the star points downward. Coordinates are truncated by the (int) casts.
                    points[0] = new PointF((int)(centerX + Math.Cos(startAngle) * width / 2d), (int)(bottom - (height / 2f - Math.Sin(startAngle) * height / 2d)));
                    points[1] = new PointF((int)(centerX + Math.Cos(midAngle) * innerWidth / 2d), (int)(bottom - (height / 2f - Math.Sin(midAngle) * innerHeight / 2d)));
                    points[2] = new PointF((int)(centerX + Math.Cos(endAngle) * width / 2d), (int)(bottom - (height / 2f - Math.Sin(endAngle) * height / 2d)));
                    path.AddLine(points[0], points[1]);
                    path.AddLine(points[1], points[2]);
                }
                break;
            case 1:
            case 4:
                for (int point = 0; point < 5; point++)
                {
                    double startAngle = AngleConverter.DegreesToRadians(18 + point * 72);
                    double midAngle = AngleConverter.DegreesToRadians(54 + point * 72);
                    double endAngle = AngleConverter.DegreesToRadians(18 + (point + 1) * 72);

                    // Upright layout: the 90° tip touches top and the 234°/306° tips touch the
                    // original bottom.
                    points[0] = new PointF((int)(centerX + Math.Cos(startAngle) * width / 2d), (int)(centerY - Math.Sin(startAngle) * height / 2d));
                    points[1] = new PointF((int)(centerX + Math.Cos(midAngle) * innerWidth / 2d), (int)(centerY - Math.Sin(midAngle) * innerHeight / 2d));
                    points[2] = new PointF((int)(centerX + Math.Cos(endAngle) * width / 2d), (int)(centerY - Math.Sin(endAngle) * height / 2d));
                    path.AddLine(points[0], points[1]);
                    path.AddLine(points[1], points[2]);
                }
                break;
        }
        return path;
    }
}
