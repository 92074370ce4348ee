/*
 * Builds a 32-point star inside the element's bounds for ShapeBase2 to draw. Tips on the bounding
 * ellipse alternate with notches on an inner ellipse sized from the first adjustment or a default.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class Star32Shape : ShapeBase2
{
    internal Star32Shape(IGraphicsCanvas canvas, float sizeX, float sizeY, DiagramElement element)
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
        if (element.Controller.Adjustments.Count > 0)
        {
            // The first adjustment must be a ShapeParameter or the cast throws. Larger values give
            // a smaller inner radius.
            innerRadius = height / 2f * (1f - Convert.ToSingle(((ShapeParameter)element.Controller.Adjustments[0]).Value()) / 10800f);
        }
        else
        {
            innerRadius = height / 2f * 0.7708333f;
        }
        float inset = bounds.Height / 2f - innerRadius;
        // With the default on a 100-high box, innerRadius is about 38.54 and innerHeight about
        // 77.08. innerWidth scales that by width / height.
        float innerHeight = height - 2f * inset;
        float innerWidth = innerHeight * width / height;
        GraphicsPath graphicsPath = new GraphicsPath();
        PointF[] points = new PointF[3];
        for (int i = 0; i < 32; i++)
        {
            // Tips fall at i * 11.25 degrees and notches 5.625 degrees later. The last tip, at i =
            // 31, lands on 360 degrees, the same point as the first, so the outline ends where it
            // began.
            points[0] = new PointF((float)(int)(x + width / 2f + Math.Cos(AngleConverter2.ToRadians(i * 11.25)) * (double)(width / 2f)), (float)(int)(y + height / 2f + (0.0 - Math.Sin(AngleConverter2.ToRadians(i * 11.25))) * (double)(height / 2f)));
            points[2] = new PointF((float)(int)(x + width / 2f + Math.Cos(AngleConverter2.ToRadians((i + 1) * 11.25)) * (double)(width / 2f)), (float)(int)(y + height / 2f + (0.0 - Math.Sin(AngleConverter2.ToRadians((i + 1) * 11.25))) * (double)(height / 2f)));
            points[1] = new PointF((float)(int)(x + width / 2f + Math.Cos(AngleConverter2.ToRadians(5.625 + (double)i * 11.25)) * (double)(innerWidth / 2f)), (float)(int)(y + height / 2f + (0.0 - Math.Sin(AngleConverter2.ToRadians(5.625 + (double)i * 11.25))) * (double)(innerHeight / 2f)));
            graphicsPath.AddLine(points[0], points[1]);
            graphicsPath.AddLine(points[1], points[2]);
        }
        return graphicsPath;
    }
}
