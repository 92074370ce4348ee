/*
 * Builds the outline of a four-pointed star inside a rectangle: the outer tips sit at the
 * midpoints of the rectangle's edges, and the inner corners lie on a smaller ellipse centred in
 * it. CreateOutline sizes that inner ellipse from the first adjustment value (13542 when there is
 * none), then goes round in four quarter turns, adding two line segments per quarter to the
 * GraphicsPath it returns.
 */
using System;

internal class ArcSegmentShape : ShapeBase2
{
    internal ArcSegmentShape(RenderContext2 context, float width, float height, ShapeTransform shapeTransform)
    : base(context, width, height, shapeTransform)
    {
    }
    internal override System.Drawing.Drawing2D.GraphicsPath CreateOutline(System.Drawing.RectangleF rect)
    {
        float left = rect.X;
        float top = rect.Y;
        float shapeWidth = rect.Width;
        float shapeHeight = rect.Height;
        float radius = 0;

        // Every branch of each size test comes down to the rect height times the adjustment over
        // 100000; a 100x50 rect with no adjustments gets radius = 50*13542/100000 = 6.771.
        if (transform.Adjustments == null)
        {
            if (shapeWidth > shapeHeight)
                radius = Math.Min(shapeWidth, shapeHeight) * 13542 / 100000;
            else radius = Math.Max(shapeWidth, shapeHeight) * 13542 / 100000;
        }
        else
        {
            if (transform.Adjustments.Values.Count > 0)
            {
                if (shapeWidth > shapeHeight)
                    radius = Math.Min(shapeWidth, shapeHeight) * Convert.ToSingle(transform.Adjustments.Values[0]) / 100000;
                else radius = Math.Max(shapeWidth, shapeHeight) * Convert.ToSingle(transform.Adjustments.Values[0]) / 100000;
            }
            else
            {
                if (shapeWidth > shapeHeight)
                    radius = Math.Min(shapeWidth, shapeHeight) * 13542 / 100000;
                else radius = Math.Max(shapeWidth, shapeHeight) * 13542 / 100000;
            }
        }
        // The inner ellipse is 2*radius tall and keeps the rect's aspect: for 100x50, minRadius =
        // 18.229, height = 50-2*18.229 = 13.542, width = 27.084.
        float minRadius = shapeHeight / 2 - radius;
        float height = shapeHeight - 2 * minRadius;
        float width = height * shapeWidth / shapeHeight;

        System.Drawing.Drawing2D.GraphicsPath graphicsPath = new System.Drawing.Drawing2D.GraphicsPath();
        System.Drawing.PointF[] curvePoints = new System.Drawing.PointF[3];
        // Sine is negated because y grows downward, so i=1 runs from the right tip up to the top
        // tip; the fourth quarter ends at 360 degrees, back on the start point.
        for (int i = 0; i < 4; i++)
        {
            curvePoints[0] = new System.Drawing.PointF((float)(left + shapeWidth / 2 + Math.Cos(AngleMath.DegreesToRadians(i * 90)) * shapeWidth / 2),
            (float)(top + shapeHeight / 2 + -Math.Sin(AngleMath.DegreesToRadians(i * 90)) * shapeHeight / 2));
            curvePoints[1] = new System.Drawing.PointF((float)(left + shapeWidth / 2 + Math.Cos(AngleMath.DegreesToRadians(45 + i * 90)) * width / 2),
            (float)(top + shapeHeight / 2 + -Math.Sin(AngleMath.DegreesToRadians(45 + i * 90)) * height / 2));
            curvePoints[2] = new System.Drawing.PointF((float)(left + shapeWidth / 2 + Math.Cos(AngleMath.DegreesToRadians((i + 1) * 90)) * shapeWidth / 2),
            (float)(top + shapeHeight / 2 + -Math.Sin(AngleMath.DegreesToRadians((i + 1) * 90)) * shapeHeight / 2));

            graphicsPath.AddLine(curvePoints[0], curvePoints[1]);
            graphicsPath.AddLine(curvePoints[1], curvePoints[2]);
        }

        return graphicsPath;
    }
}
