/*
 * Builds a 16-point star inside the element's bounds for the ShapeBase2 drawing path. The outer
 * tips lie on the bounding ellipse, and the inner notches lie on a smaller ellipse with the same
 * proportions, sized from the first adjustment or a default.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class Star16Shape : ShapeBase2
{
    internal Star16Shape(IGraphicsCanvas canvas, float sizeX, float sizeY, DiagramElement element)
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
            // innerRadius = height / 2 * (1 - value / 10800). With height 100 and value 2700 it is
            // 37.5; a value of 10800 gives 0 and pulls every notch to the center.
            innerRadius = height / 2f * (1f - Convert.ToSingle(((ShapeParameter)element.Controller.Adjustments[0]).Value()) / 10800f);
        }
        else
        {
            innerRadius = height / 2f * 0.7708333f;
        }
        float inset = bounds.Height / 2f - innerRadius;
        // innerHeight works out to 2 * innerRadius, and innerWidth keeps the bounds' aspect ratio.
        // A 200 by 100 box with innerRadius 37.5 gets an inner ellipse of 150 by 75.
        float innerHeight = height - 2f * inset;
        float innerWidth = innerHeight * width / height;
        GraphicsPath graphicsPath = new GraphicsPath();
        PointF[] points = new PointF[3];
        for (int i = 0; i < 16; i++)
        {
            // Tips sit at i * 22.5 degrees and notches halfway between them. The sine is negated
            // because screen y grows downward, and the int cast truncates each coordinate to a
            // whole pixel.
            points[0] = new PointF((float)(int)(x + width / 2f + Math.Cos(AngleConverter2.ToRadians((double)i * 22.5)) * (double)(width / 2f)), (float)(int)(y + height / 2f + (0.0 - Math.Sin(AngleConverter2.ToRadians((double)i * 22.5))) * (double)(height / 2f)));
            points[2] = new PointF((float)(int)(x + width / 2f + Math.Cos(AngleConverter2.ToRadians((double)(i + 1) * 22.5)) * (double)(width / 2f)), (float)(int)(y + height / 2f + (0.0 - Math.Sin(AngleConverter2.ToRadians((double)(i + 1) * 22.5))) * (double)(height / 2f)));
            points[1] = new PointF((float)(int)(x + width / 2f + Math.Cos(AngleConverter2.ToRadians(11.25 + (double)i * 22.5)) * (double)(innerWidth / 2f)), (float)(int)(y + height / 2f + (0.0 - Math.Sin(AngleConverter2.ToRadians(11.25 + (double)i * 22.5))) * (double)(innerHeight / 2f)));
            graphicsPath.AddLine(points[0], points[1]);
            graphicsPath.AddLine(points[1], points[2]);
        }
        return graphicsPath;
    }
}
