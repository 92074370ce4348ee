/*
 * Builds a five-point star for ShapeBase2. Its reference ellipse is enlarged and shifted so that
 * the star's tips, rather than the ellipse, span the bounds. element.zoom selects an upward or a
 * mirrored downward layout, and any value other than 1 to 4 returns an empty path.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class Star5Shape : ShapeBase2
{
    internal Star5Shape(IGraphicsCanvas canvas, float sizeX, float sizeY, DiagramElement element)
        : base(canvas, sizeX, sizeY, element)
    {
    }

    internal override GraphicsPath CreatePath(RectangleF bounds)
    {
        float x = bounds.X;
        float y = bounds.Y;
        float width = bounds.Width;
        float height = bounds.Height;
        float innerRadius = 0f;
        // The inner radius does not read the element's adjustments. It is always 0.4 of half the
        // original bounds height.
        innerRadius = height / 2f * 0.4f;
        // Height is scaled by 2 / (1 + sin 54°), width by 1 / cos 18°, and x is moved left by the
        // matching margin. In the upward layout this puts the top tip at y, the two lower tips at
        // y plus the original height, and the side tips at x and x plus the original width.
        height = (float)(2f * height / (1.0 + Math.Sin(AngleConverter2.ToRadians(54.0))));
        width = (float)((double)width / Math.Cos(AngleConverter2.ToRadians(18.0)));
        // inset uses the original height plus 6. For a 100-high box, innerRadius is 20, inset is
        // 36, the stretched height is about 110.6 and innerHeight is about 38.6.
        float inset = bounds.Height / 2f - innerRadius + 6f;
        float innerHeight = height - 2f * inset;
        float innerWidth = innerHeight * width / height;
        x = (float)((double)x - (double)width * (1.0 - Math.Cos(AngleConverter2.ToRadians(18.0))) / 2.0);
        GraphicsPath graphicsPath = new GraphicsPath();
        PointF[] points = new PointF[3];
        switch (element.zoom)
        {
            case 2:
            case 3:
                for (int j = 0; j < 5; j++)
                {
                    // Cases 2 and 3 reflect each y about the stretched ellipse's center, which
                    // mirrors the star top to bottom so it points down.
                    points[0] = new PointF((float)(int)(x + width / 2f + Math.Cos(AngleConverter2.ToRadians(18 + j * 72)) * (double)(width / 2f)), (float)(int)((double)(y + height) - ((double)(height / 2f) + (0.0 - Math.Sin(AngleConverter2.ToRadians(18 + j * 72))) * (double)(height / 2f))));
                    points[1] = new PointF((float)(int)(x + width / 2f + Math.Cos(AngleConverter2.ToRadians(54 + j * 72)) * (double)(innerWidth / 2f)), (float)(int)((double)(y + height) - ((double)(height / 2f) + (0.0 - Math.Sin(AngleConverter2.ToRadians(54 + j * 72))) * (double)(innerHeight / 2f))));
                    points[2] = new PointF((float)(int)(x + width / 2f + Math.Cos(AngleConverter2.ToRadians(18 + (j + 1) * 72)) * (double)(width / 2f)), (float)(int)((double)(y + height) - ((double)(height / 2f) + (0.0 - Math.Sin(AngleConverter2.ToRadians(18 + (j + 1) * 72))) * (double)(height / 2f))));
                    graphicsPath.AddLine(points[0], points[1]);
                    graphicsPath.AddLine(points[1], points[2]);
                }
                break;
            case 1:
            case 4:
                {
                    for (int i = 0; i < 5; i++)
                    {
                        // Tips fall at 18 + 72i degrees, with notches 36 degrees later on the
                        // inner ellipse. Coordinates are truncated to whole pixels.
                        points[0] = new PointF((float)(int)(x + width / 2f + Math.Cos(AngleConverter2.ToRadians(18 + i * 72)) * (double)(width / 2f)), (float)(int)(y + height / 2f + (0.0 - Math.Sin(AngleConverter2.ToRadians(18 + i * 72))) * (double)(height / 2f)));
                        points[1] = new PointF((float)(int)(x + width / 2f + Math.Cos(AngleConverter2.ToRadians(54 + i * 72)) * (double)(innerWidth / 2f)), (float)(int)(y + height / 2f + (0.0 - Math.Sin(AngleConverter2.ToRadians(54 + i * 72))) * (double)(innerHeight / 2f)));
                        points[2] = new PointF((float)(int)(x + width / 2f + Math.Cos(AngleConverter2.ToRadians(18 + (i + 1) * 72)) * (double)(width / 2f)), (float)(int)(y + height / 2f + (0.0 - Math.Sin(AngleConverter2.ToRadians(18 + (i + 1) * 72))) * (double)(height / 2f)));
                        graphicsPath.AddLine(points[0], points[1]);
                        graphicsPath.AddLine(points[1], points[2]);
                    }
                    break;
                }
        }
        return graphicsPath;
    }
}
