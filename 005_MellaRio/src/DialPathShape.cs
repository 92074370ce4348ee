/*
 * Builds a closed-looking sixteen-point star outline inside a bounding rectangle. Outer points lie
 * on the rectangle's ellipse and inner points on a smaller concentric ellipse. The first geometry
 * adjustment sets how deep the inner points sit; without one, a fixed default ratio is used.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal partial class DialPathShape : ShapeBase
{
	internal DialPathShape(RenderContext A_0, float A_1, float A_2, ShapeStyle A_3) : base(A_0, A_1, A_2, A_3) { }
	
	internal override GraphicsPath CreatePath(RectangleF A_0)
	{
		float float_2 = A_0.X;
		float float_3 = A_0.Y;
		float width = A_0.Width;
		float height = A_0.Height;
		float single_ = 0f;
		if (host.Geometry.Adjustments.Count > 0)
		{
			// Inner radius factor is 1 - adj/10800, so an adjustment of 0 puts the inner points on
			// the outer ellipse and 10800 collapses them to the centre.
			single_ = height / 2f * (1f - Convert.ToSingle(((ShapeParameter)host.Geometry.Adjustments[0]).GetValue()) / 10800f);
		}
		else
		{
			single_ = height / 2f * 0.7708333f;
		}
		float num = A_0.Height / 2f - single_;
		// num2 is the inner ellipse height; e.g. default with height 100 gives num = 11.46 and
		// num2 = 77.08, and width 200 then gives num3 = 154.17.
		float num2 = height - 2f * num;
		float num3 = num2 * width / height;
		GraphicsPath graphicsPath = new GraphicsPath();
		PointF[] array = new PointF[3];
		for (int i = 0; i < 16; i++)
		{
			// Each of the 16 steps spans 22.5 degrees; sine is negated so angles run
			// counterclockwise on a y-down surface, and coordinates are truncated to whole pixels.
			array[0] = new PointF((float)(int)(float_2 + width / 2f + Math.Cos(AngleConverter.ToRadians((double)i * 22.5)) * (double)width / 2.0), (float)(int)(float_3 + height / 2f + -Math.Sin(AngleConverter.ToRadians((double)i * 22.5)) * (double)height / 2.0));
			array[2] = new PointF((float)(int)(float_2 + width / 2f + Math.Cos(AngleConverter.ToRadians((double)(i + 1) * 22.5)) * (double)width / 2.0), (float)(int)(float_3 + height / 2f + -Math.Sin(AngleConverter.ToRadians((double)(i + 1) * 22.5)) * (double)height / 2.0));
			// The inner point sits halfway between the two outer points (offset 11.25 degrees),
			// producing one spike per iteration.
			array[1] = new PointF((float)(int)(float_2 + width / 2f + Math.Cos(AngleConverter.ToRadians(11.25 + (double)i * 22.5)) * (double)num3 / 2.0), (float)(int)(float_3 + height / 2f + -Math.Sin(AngleConverter.ToRadians(11.25 + (double)i * 22.5)) * (double)num2 / 2.0));
			graphicsPath.AddLine(array[0], array[1]);
			graphicsPath.AddLine(array[1], array[2]);
		}
		return graphicsPath;
	}
}
