/*
 * Builds a four-point star whose tips touch the midpoints of the bounds' edges, with its notches
 * on the diagonals of a smaller inner ellipse; ShapeBase2 draws the returned path.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class Star4Shape : ShapeBase2
{
    internal Star4Shape(IGraphicsCanvas canvas, float sizeX, float sizeY, DiagramElement element)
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
            innerRadius = height / 2f * (1f - Convert.ToSingle(((ShapeParameter)element.Controller.Adjustments[0]).Value()) / 10800f);
        }
        else
        {
            // With the default, a 100 by 100 box gets innerRadius of about 12.45, so each notch
            // sits about 12.45 from the center along its diagonal.
            innerRadius = height / 2f * 0.24898148f;
        }
        float inset = height / 2f - innerRadius;
        float innerHeight = height - 2f * inset;
        float innerWidth = innerHeight * width / height;
        GraphicsPath graphicsPath = new GraphicsPath();
        PointF[] points = new PointF[3];
        for (int i = 0; i < 4; i++)
        {
            // Unlike the 16-, 24- and 32-point stars, these coordinates are not cast to int, so
            // the vertices keep fractional positions.
            points[0] = new PointF((float)(x + width / 2f + Math.Cos(AngleConverter2.ToRadians(i * 90)) * (double)(width / 2f)), (float)(y + height / 2f + (0.0 - Math.Sin(AngleConverter2.ToRadians(i * 90))) * (double)(height / 2f)));
            points[1] = new PointF((float)(x + width / 2f + Math.Cos(AngleConverter2.ToRadians(45 + i * 90)) * (double)(innerWidth / 2f)), (float)(y + height / 2f + (0.0 - Math.Sin(AngleConverter2.ToRadians(45 + i * 90))) * (double)(innerHeight / 2f)));
            points[2] = new PointF((float)(x + width / 2f + Math.Cos(AngleConverter2.ToRadians((i + 1) * 90)) * (double)(width / 2f)), (float)(y + height / 2f + (0.0 - Math.Sin(AngleConverter2.ToRadians((i + 1) * 90))) * (double)(height / 2f)));
            graphicsPath.AddLine(points[0], points[1]);
            graphicsPath.AddLine(points[1], points[2]);
        }
        return graphicsPath;
    }
}
