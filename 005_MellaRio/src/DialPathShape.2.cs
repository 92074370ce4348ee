/*
 * Builds a 24-point star outline fitted to a rectangle. Its outer points lie on the ellipse that
 * fills the bounds, and its inner points lie on a smaller ellipse with the same centre, halfway
 * between neighbouring outer points. DialSettings.aonj sets the size of the inner ellipse when it
 * has entries; otherwise a default ratio is used.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal partial class DialPathShape : ShapeBase
{
    internal DialPathShape(RenderContext context, float width, float height, ShapeStyle style) : base(context, width, height, style)
    {
        // Empty constructor
    }

    internal override GraphicsPath __n5feceb66ffc86f38d952786c(RectangleF bounds)
    {
        float outAdj = 0f;
        if (DialSettings.aonj != null && DialSettings.aonj.kql.Count > 0)
        {
            // Both branches pick bounds.Height, so dim is always the height.
            float dim = bounds.Width > bounds.Height ? Math.Min(bounds.Width, bounds.Height) : Math.Max(bounds.Width, bounds.Height);
            // The first kql value is read in hundred-thousandths, so 50000 gives half the height.
            outAdj = dim * Convert.ToSingle(DialSettings.aonj.kql[0]) / 100000f;
        }
        else
        {
            float dim = bounds.Width > bounds.Height ? Math.Min(bounds.Width, bounds.Height) : Math.Max(bounds.Width, bounds.Height);
            outAdj = dim * 38542f / 100000f;
        }

        // With height 100 and the default, outAdj is 38.542, t is 11.458 and innerHeight is
        // 77.084.
        float t = bounds.Height / 2f - outAdj;
        float innerHeight = bounds.Height - 2f * t;
        // The inner ellipse keeps the aspect ratio of the bounds.
        float innerWidth = innerHeight * bounds.Width / bounds.Height;

        GraphicsPath gp = new GraphicsPath();
        PointF[] array = new PointF[3];
        int i = 0;
        while (i < 24)
        {
            // The int casts drop the fraction from each coordinate, and the negated sine turns the
            // y axis upward.
            array[0] = new PointF((float)(int)(bounds.X + bounds.Width / 2f + Math.Cos(AngleUtil.aebk(i * 15)) * bounds.Width / 2d), (float)(int)(bounds.Y + bounds.Height / 2f + -Math.Sin(AngleUtil.aebk(i * 15)) * bounds.Height / 2d));
            array[2] = new PointF((float)(int)(bounds.X + bounds.Width / 2f + Math.Cos(AngleUtil.aebk((i + 1) * 15)) * bounds.Width / 2d), (float)(int)(bounds.Y + bounds.Height / 2f + -Math.Sin(AngleUtil.aebk((i + 1) * 15)) * bounds.Height / 2d));
            // The inner point sits halfway between the two outer angles.
            array[1] = new PointF((float)(int)(bounds.X + bounds.Width / 2f + Math.Cos(AngleUtil.aebk(7.5 + i * 15)) * innerWidth / 2d), (float)(int)(bounds.Y + bounds.Height / 2f + -Math.Sin(AngleUtil.aebk(7.5 + i * 15)) * innerHeight / 2d));
            // The two lines give one spike, and each spike starts where the last one ended.
            gp.AddLine(array[0], array[1]);
            gp.AddLine(array[1], array[2]);
            i++;
        }

        return gp;
    }
}
