/*
 * Outlines a zigzag ring of 32 teeth. The outer points lie on the ellipse that fills the bounds,
 * and the inner points lie on a smaller ellipse of the same proportions, sized by the first
 * adjustment value out of 10800.
 */
#region Using

using System;
using System.Drawing.Drawing2D;
using System.Drawing;

#endregion

internal class SerratedRingShape : ShapeBase2
{
    internal SerratedRingShape(RenderContext context, float x, float y, ShapeStyle2 style) : base(context, x, y, style)
    {
    }

    internal override GraphicsPath CreatePath(RectangleF bounds)
    {
        float x = bounds.X;
        float y = bounds.Y;
        float width = bounds.Width;
        float height = bounds.Height;
        float ringOffset = 0f;
        if (ShapeHost.ShapeData.Adjustments.Count > 0)
        {
            // A value of 0 gives ringOffset Height/2, which puts the inner points on the outer
            // ellipse; 10800 gives 0, which pulls them to the center. innerHeight below works out
            // to 2 * ringOffset.
            ringOffset = bounds.Height / 2f * (1f - Convert.ToSingle(((AdjustValue2)ShapeHost.ShapeData.Adjustments[0]).GetValue()) / 10800f);
        }
        else
        {
            ringOffset = bounds.Height / 2f * 0.7708333f;
        }
        float innerInset = bounds.Height / 2f - ringOffset;
        float innerHeight = bounds.Height - 2f * innerInset;
        float innerWidth = innerHeight * bounds.Width / bounds.Height;
        GraphicsPath graphicsPath = new GraphicsPath();
        PointF[] array = new PointF[3];
        // Each step spans 11.25 degrees, so 32 steps close the circle, and each inner point sits
        // half a step past its outer start. y uses -sin, so angles run counterclockwise on screen,
        // and all coordinates are truncated to whole units.
        for (int i = 0; i < 32; i++)
        {
            array[0] = new PointF((float)((int)(x + width / 2f + Math.Cos(AngleMath.ToRadians((double)i * 11.25)) * (double)width / 2.0)), (float)((int)(y + height / 2f + -Math.Sin(AngleMath.ToRadians((double)i * 11.25)) * (double)height / 2.0)));
            array[2] = new PointF((float)((int)(x + width / 2f + Math.Cos(AngleMath.ToRadians((double)(i + 1) * 11.25)) * (double)width / 2.0)), (float)((int)(y + height / 2f + -Math.Sin(AngleMath.ToRadians((double)(i + 1) * 11.25)) * (double)height / 2.0)));
            array[1] = new PointF((float)((int)(x + width / 2f + Math.Cos(AngleMath.ToRadians(5.625 + (double)i * 11.25)) * (double)innerWidth / 2.0)), (float)((int)(y + height / 2f + -Math.Sin(AngleMath.ToRadians(5.625 + (double)i * 11.25)) * (double)innerHeight / 2.0)));
            graphicsPath.AddLine(array[0], array[1]);
            graphicsPath.AddLine(array[1], array[2]);
        }
        return graphicsPath;
    }
}
