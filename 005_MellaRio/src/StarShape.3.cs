/// <summary>
/// Builds a star outline inside a rectangle. An inner radius comes from the first adjustment value,
/// or from a default ratio of 42533/100000, and is applied against the height. Ten passes then add
/// lines that alternate between an outer ellipse at 18°+36°·i and an inner ellipse at 36°+36°·i.
/// </summary>
internal class StarShape : ShapeBase
{
	internal StarShape(RenderContext context, float left, float top, ShapeStyle style)
		: base(context, left, top, style)
	{
	}

	internal override System.Drawing.Drawing2D.GraphicsPath CreatePath(System.Drawing.RectangleF bounds)
	{
		float num = bounds.X;
		float num2 = bounds.Y;
		float width = bounds.Width;
		float num3 = bounds.Height;
		float num4 = 0f;
		if (DrawingState.Adjustments != null)
		{
			if (DrawingState.Adjustments.Values.Count > 0)
			{
				// Both branches scale by the height: min(w,h) when w>h and max(w,h) otherwise. For
				// example, an adjustment of 50000 with height 200 gives 100.
				if (width > num3)
				{
					num4 = System.Convert.ToSingle(DrawingState.Adjustments.Values[0]) * System.Math.Min(width, num3) / 100000f;
				}
				else
				{
					num4 = System.Convert.ToSingle(DrawingState.Adjustments.Values[0]) * System.Math.Max(width, num3) / 100000f;
				}
			}
			else if (width > num3)
			{
				num4 = System.Math.Min(width, num3) * 42533f / 100000f;
			}
			else
			{
				num4 = System.Math.Max(width, num3) * 42533f / 100000f;
			}
		}
		else if (width > num3)
		{
			num4 = System.Math.Min(width, num3) * 42533f / 100000f;
		}
		else
		{
			num4 = System.Math.Max(width, num3) * 42533f / 100000f;
		}
		// The horizontal radius is stretched by 1/cos 18°, so points at ±18° reach the original
		// width.
		width = (float)((double)width / System.Math.Cos(AngleConverter3.ToRadians(18.0)));
		float num5 = bounds.Height / 2f - num4;
		// Equals 2·num4, the inner vertical diameter; for a height of 200 with the default ratio,
		// that is about 170.
		float num6 = num3 - 2f * num5;
		float num7 = num6 * width / num3;
		// Shifts left by half the added width, which keeps the horizontal center where it was.
		num = (float)((double)num - (double)width * (1.0 - System.Math.Cos(AngleConverter3.ToRadians(18.0))) / 2.0);
		System.Drawing.Drawing2D.GraphicsPath graphicsPath = new System.Drawing.Drawing2D.GraphicsPath();
		System.Drawing.PointF[] array = new System.Drawing.PointF[3];
		for (int i = 0; i < 10; i++)
		{
			// The (int) casts truncate every vertex to whole units.
			array[0] = new System.Drawing.PointF((float)(int)(num + width / 2f + System.Math.Cos(AngleConverter3.ToRadians(18 + i * 36)) * (double)width / 2.0), (float)(int)(num2 + num3 / 2f + (0.0 - System.Math.Sin(AngleConverter3.ToRadians(18 + i * 36))) * (double)num3 / 2.0));
			array[2] = new System.Drawing.PointF((float)(int)(num + width / 2f + System.Math.Cos(AngleConverter3.ToRadians(18 + (i + 1) * 36)) * (double)width / 2.0), (float)(int)(num2 + num3 / 2f + (0.0 - System.Math.Sin(AngleConverter3.ToRadians(18 + (i + 1) * 36))) * (double)num3 / 2.0));
			array[1] = new System.Drawing.PointF((float)(int)(num + width / 2f + System.Math.Cos(AngleConverter3.ToRadians(36 + i * 36)) * (double)num7 / 2.0), (float)(int)(num2 + num3 / 2f + (0.0 - System.Math.Sin(AngleConverter3.ToRadians(36 + i * 36))) * (double)num6 / 2.0));
			graphicsPath.AddLine(array[0], array[1]);
			graphicsPath.AddLine(array[1], array[2]);
		}
		return graphicsPath;
	}
}
