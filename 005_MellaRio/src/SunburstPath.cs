/*
 * Builds a 24-spike star outline as a GraphicsPath that alternates between the ellipse inscribed
 * in the bounds and a smaller inner ellipse. The inner size comes from the first adjustment value
 * or from a default of 38542.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class SunburstPath : ShapeBase
{
    internal SunburstPath(RenderContext context,float x,float y,ShapeStyle2 style) : base(context,x,y,style)
    {
    }
    internal override System.Drawing.Drawing2D.GraphicsPath CreatePath(RectangleF bounds)
    {
        float left = bounds.X;
        float top = bounds.Y;
        float width = bounds.Width;
        float height = bounds.Height;
        float radius = 0f;

        // The adjustment is read in units of 1/100000 of the shorter side when the bounds are
        // wider than tall, and of the longer side otherwise. For example, width 80, height 100 and
        // the default give a radius of 38.542.
        if(ShapeModel.Adjustments != null && ShapeModel.Adjustments.Values.Count > 0)
        {
            if(width > height)
                radius = System.Math.Min(width,height) * Convert.ToSingle(ShapeModel.Adjustments.Values[0])/100000f;
            else
                radius = System.Math.Max(width,height) * Convert.ToSingle(ShapeModel.Adjustments.Values[0])/100000f;
        }
        else
        {
            if(width > height)
                radius = System.Math.Min(width,height) * 38542f/100000f;
            else
                radius = System.Math.Max(width,height) * 38542f/100000f;
        }

        // The inner height works out to 2 * radius, and the inner width keeps the bounds' aspect
        // ratio. For example, width 200, height 100 and radius 38.542 give 77.084 by 154.168.
        float margin = bounds.Height/2f - radius;
        float innerHeight = height - 2f * margin;
        float innerWidth = innerHeight * width / height;

        GraphicsPath path = new GraphicsPath();
        PointF [] points = new PointF[3];

        for(int index = 0; index < 24; index++)
        {
            // Angles run counterclockwise in 15-degree steps; sine is negated because screen y
            // grows downward, and the casts truncate each coordinate to a whole number.
            points[0] = new PointF(
                (float)(int)(left + width/2f + Math.Cos(AngleHelper.ToRadians(index * 15)) * width /2d),
                (float)(int)(top + height/2f + -Math.Sin(AngleHelper.ToRadians(index * 15)) * height /2d));

            points[2] = new PointF(
                (float)(int)(left + width/2f + Math.Cos(AngleHelper.ToRadians((index + 1) * 15)) * width /2d),
                (float)(int)(top + height/2f + -Math.Sin(AngleHelper.ToRadians((index + 1) * 15)) * height /2d));

            // The inner point sits halfway between the two outer points, 7.5 degrees on.
            points[1] = new PointF(
                (float)(int)(left + width/2f + Math.Cos(AngleHelper.ToRadians(7.5 + index * 15)) * innerWidth /2d),
                (float)(int)(top + height/2f + -Math.Sin(AngleHelper.ToRadians(7.5 + index * 15)) * innerHeight /2d));

            path.AddLine(points[0],points[1]);
            path.AddLine(points[1],points[2]);
        }

        return path;
    }
}
