/*
 * Builds a closed-looking zigzag outline of 16 teeth around an ellipse. Outer points lie on the
 * ellipse that fits the rectangle, and inner points lie between them at half-step angles on a
 * smaller ellipse whose size comes from the first shape adjustment.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class RadialSegmentPathBuilder : ShapeRenderer3
{
    internal RadialSegmentPathBuilder(RenderContext2 wordArtObject, float width, float height, ShapeStyle wrdsetting)
        : base(wordArtObject, width, height, wrdsetting)
    {
    }

    internal override GraphicsPath CreatePolygon(RectangleF rect)
    {
        float outRectX = rect.X;
        float outRectY = rect.Y;
        float outRectWidth = rect.Width;
        float outRectHeight = rect.Height;
        float innerOffset = 0f;
        // The adjustment is on a 0 to 10800 scale; with a height of 100 and a value of 2700, the
        // offset is 50 times 0.75, giving 37.5.
        if (Shape.Geometry.ShapeAdjustments.Count > 0)
            innerOffset = outRectHeight / 2 * (1f - Convert.ToSingle(((ShapeAdjustment)Shape.Geometry.ShapeAdjustments[0]).GetValue()) / 10800f);
        else
            innerOffset = outRectHeight / 2 * 0.7708333f;
        float updownspace = rect.Height / 2 - innerOffset;
        // This simplifies to twice the inner offset, so the inner ellipse is 75 high in that
        // example, and its width keeps the rectangle's aspect ratio.
        float heightShn = outRectHeight - 2 * updownspace;
        float widthShn = heightShn * outRectWidth / outRectHeight;
        GraphicsPath outPath = new GraphicsPath();
        PointF[] arcPoints = new PointF[3];
        for (int i = 0; i < 16; i++)
        {
            // The sine is negated because screen y grows downward, and the int casts snap each
            // point to whole pixels.
            arcPoints[0] = new PointF((float)(int)(outRectX + outRectWidth / 2 + Math.Cos(AngleConverter.ToRadians(i * 22.5)) * outRectWidth / 2),
                (float)(int)(outRectY + outRectHeight / 2 + -Math.Sin(AngleConverter.ToRadians(i * 22.5)) * outRectHeight / 2));
            arcPoints[2] = new PointF((float)(int)(outRectX + outRectWidth / 2 + Math.Cos(AngleConverter.ToRadians((i + 1) * 22.5)) * outRectWidth / 2),
                (float)(int)(outRectY + outRectHeight / 2 + -Math.Sin(AngleConverter.ToRadians((i + 1) * 22.5)) * outRectHeight / 2));
            arcPoints[1] = new PointF((float)(int)(outRectX + outRectWidth / 2 + Math.Cos(AngleConverter.ToRadians(11.25 + i * 22.5)) * widthShn / 2),
                (float)(int)(outRectY + outRectHeight / 2 + -Math.Sin(AngleConverter.ToRadians(11.25 + i * 22.5)) * heightShn / 2));
            // Each step adds two lines, out-in-out; the last step ends at 360 degrees, back at the
            // first point.
            outPath.AddLine(arcPoints[0], arcPoints[1]);
            outPath.AddLine(arcPoints[1], arcPoints[2]);
        }
        return outPath;
    }
}
