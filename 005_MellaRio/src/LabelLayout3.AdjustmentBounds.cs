/*
 * Computes an enclosing rectangle for a shape whose four, six or eight extra points may lie
 * outside its base box. Each method reads coordinates from shape.armr.mmn as fractions of 100000,
 * or uses built-in defaults when the list is absent or too short, and scales them by arnf() and
 * arng(). Overshoot past zero or past that size on each axis is added to width and height, keeping
 * the origin from arni() and arnj(). The rectangle is then inflated by half of arno().akyf(). The
 * methods share no state.
 */
using System;
using System.Drawing;

internal partial struct LabelLayout3
{
	/// <summary>
	/// Odd indexes give x values scaled by arnf() and even indexes give y values scaled by arng();
	/// the pairs (1,0), (3,2) and (5,4) form the three points.
	/// </summary>
	internal static RectangleF CalculateSixPointBounds(ShapeStyle5 shape)
	{
		float num2;
		float num3;
		float num4;
		float num5;
		float num6;
		float num7;
		// All six entries must be present, so a list of five or fewer falls back to the defaults
		// entirely rather than mixing entries with defaults.
		if (shape.armr != null && shape.armr.mmn.Count > 5)
		{
			num2 = Convert.ToSingle(shape.armr.mmn[5]) / 100000f * shape.arnf();
			num3 = Convert.ToSingle(shape.armr.mmn[4]) / 100000f * shape.arng();
			num4 = Convert.ToSingle(shape.armr.mmn[1]) / 100000f * shape.arnf();
			num5 = Convert.ToSingle(shape.armr.mmn[0]) / 100000f * shape.arng();
			num6 = Convert.ToSingle(shape.armr.mmn[3]) / 100000f * shape.arnf();
			num7 = Convert.ToSingle(shape.armr.mmn[2]) / 100000f * shape.arng();
		}
		else
		{
			// With arnf() = 100 and arng() = 80 the defaults give x values -46.667, -8.333 and
			// -16.667, and y values 90, 15 and 15.
			num2 = -0.46667f * shape.arnf();
			num3 = 1.125f * shape.arng();
			num4 = -0.08333f * shape.arnf();
			num5 = 0.1875f * shape.arng();
			num6 = -0.16667f * shape.arnf();
			num7 = 0.1875f * shape.arng();
		}
		// A point left of zero adds its distance, and a point past arnf() adds the excess; both
		// can apply at once. In the example, the minimum -46.667 adds 46.667 and the maximum
		// -8.333 adds nothing.
		float num8 = 0f;
		float num14 = Math.Min(num6, Math.Min(num2, num4));
		float num16 = Math.Max(num6, Math.Max(num2, num4));
		if (num14 < 0f)
		{
			num8 += 0f - num14;
		}
		if (num16 > shape.arnf())
		{
			num8 += num16 - shape.arnf();
		}
		// In the example the minimum y of 15 adds nothing, and the maximum of 90 exceeds 80 by 10.
		float num19 = 0f;
		float num23 = Math.Min(num7, Math.Min(num3, num5));
		float num26 = Math.Max(num7, Math.Max(num3, num5));
		if (num23 < 0f)
		{
			num19 += 0f - num23;
		}
		if (num26 > shape.arng())
		{
			num19 += num26 - shape.arng();
		}
		// The origin is not shifted toward negative points; only the size grows, to 146.667 by 90
		// in the example. Inflate then moves the origin back by akyf()/2 and grows each dimension
		// by akyf() in total.
		RectangleF result = new RectangleF(shape.arni(), shape.arnj(), shape.arnf() + num8, shape.arng() + num19);
		result.Inflate(shape.arno().akyf() / 2f, shape.arno().akyf() / 2f);
		return result;
	}

	/// <summary>
	/// Follows the six-point steps with a fourth point from indexes 7 and 6; at least eight entries
	/// are needed before any are read.
	/// </summary>
	internal static RectangleF CalculateEightPointBounds(ShapeStyle5 shape)
	{
		float num10;
		float num11;
		float num12;
		float num13;
		float num14;
		float num15;
		float num16;
		float num17;
		if (shape.armr != null && shape.armr.mmn.Count > 7)
		{
			num10 = Convert.ToSingle(shape.armr.mmn[1]) / 100000f * shape.arnf();
			num11 = Convert.ToSingle(shape.armr.mmn[0]) / 100000f * shape.arng();
			num12 = Convert.ToSingle(shape.armr.mmn[3]) / 100000f * shape.arnf();
			num13 = Convert.ToSingle(shape.armr.mmn[2]) / 100000f * shape.arng();
			num14 = Convert.ToSingle(shape.armr.mmn[5]) / 100000f * shape.arnf();
			num15 = Convert.ToSingle(shape.armr.mmn[4]) / 100000f * shape.arng();
			num16 = Convert.ToSingle(shape.armr.mmn[7]) / 100000f * shape.arnf();
			num17 = Convert.ToSingle(shape.armr.mmn[6]) / 100000f * shape.arng();
		}
		else
		{
			num10 = -0.08333f * shape.arnf();
			num11 = 0.1875f * shape.arng();
			num12 = -0.16667f * shape.arnf();
			num13 = 0.1875f * shape.arng();
			num14 = -0.16667f * shape.arnf();
			num15 = 1f * shape.arng();
			num16 = -0.08333f * shape.arnf();
			num17 = 1.12963f * shape.arng();
		}
		// Only the extreme values on each side count, so inner points never change the size.
		float num18 = 0f;
		float num23 = Math.Min(num16, Math.Min(num14, Math.Min(num10, num12)));
		float num28 = Math.Max(num16, Math.Max(num14, Math.Max(num10, num12)));
		if (num23 < 0f)
		{
			num18 += 0f - num23;
		}
		if (num28 > shape.arnf())
		{
			num18 += num28 - shape.arnf();
		}
		float num35 = 0f;
		float num40 = Math.Min(num17, Math.Min(num15, Math.Min(num11, num13)));
		float num45 = Math.Max(num17, Math.Max(num15, Math.Max(num11, num13)));
		if (num40 < 0f)
		{
			num35 += 0f - num40;
		}
		if (num45 > shape.arng())
		{
			num35 += num45 - shape.arng();
		}
		RectangleF result = new RectangleF(shape.arni(), shape.arnj(), shape.arnf() + num18, shape.arng() + num35);
		result.Inflate(shape.arno().akyf() / 2f, shape.arno().akyf() / 2f);
		return result;
	}

	/// <summary>
	/// The vertical extent uses the two y values from indexes 0 and 2.
	/// </summary>
	internal static RectangleF CalculateFourPointBounds(ShapeStyle5 shape)
	{
		// Only two points are read, and at least four entries are needed.
		float num3;
		float num4;
		float num5;
		float num6;
		if (shape.armr != null && shape.armr.mmn.Count > 3)
		{
			num3 = Convert.ToSingle(shape.armr.mmn[1]) / 100000f * shape.arnf();
			num4 = Convert.ToSingle(shape.armr.mmn[3]) / 100000f * shape.arnf();
			num5 = Convert.ToSingle(shape.armr.mmn[0]) / 100000f * shape.arng();
			num6 = Convert.ToSingle(shape.armr.mmn[2]) / 100000f * shape.arng();
		}
		else
		{
			num3 = -0.08333f * shape.arnf();
			num4 = -0.38333f * shape.arnf();
			num5 = 0.1875f * shape.arng();
			num6 = 1.125f * shape.arng();
		}
		// With arnf() = 100 the default x values are -8.333 and -38.333, so the width grows by
		// 38.333.
		float num2 = 0f;
		float num = Math.Min(num3, num4);
		float num17 = Math.Max(num3, num4);
		if (num < 0f)
		{
			num2 += 0f - num;
		}
		if (num17 > shape.arnf())
		{
			num2 += num17 - shape.arnf();
		}
		// With arng() = 80 the default y values of 15 and 90 add 10 to the height.
		float num23 = 0f;
		float num27 = Math.Min(num6, num5);
		float num34 = Math.Max(num6, num5);
		if (num27 < 0f)
		{
			num23 += 0f - num27;
		}
		if (num34 > shape.arng())
		{
			num23 += num34 - shape.arng();
		}
		RectangleF result = new RectangleF(shape.arni(), shape.arnj(), shape.arnf() + num2, shape.arng() + num23);
		result.Inflate(shape.arno().akyf() / 2f, shape.arno().akyf() / 2f);
		return result;
	}

	/// <summary>
	/// Reads the same indexes and defaults and takes the same steps as CalculateSixPointBounds, so
	/// both return equal rectangles for the same shape.
	/// </summary>
	internal static RectangleF CalculateSixPointAltBounds(ShapeStyle5 shape)
	{
		float num2;
		float num3;
		float num4;
		float num5;
		float num6;
		float num7;
		if (shape.armr != null && shape.armr.mmn.Count > 5)
		{
			num2 = Convert.ToSingle(shape.armr.mmn[5]) / 100000f * shape.arnf();
			num3 = Convert.ToSingle(shape.armr.mmn[4]) / 100000f * shape.arng();
			num4 = Convert.ToSingle(shape.armr.mmn[1]) / 100000f * shape.arnf();
			num5 = Convert.ToSingle(shape.armr.mmn[0]) / 100000f * shape.arng();
			num6 = Convert.ToSingle(shape.armr.mmn[3]) / 100000f * shape.arnf();
			num7 = Convert.ToSingle(shape.armr.mmn[2]) / 100000f * shape.arng();
		}
		else
		{
			num2 = -0.46667f * shape.arnf();
			num3 = 1.125f * shape.arng();
			num4 = -0.08333f * shape.arnf();
			num5 = 0.1875f * shape.arng();
			num6 = -0.16667f * shape.arnf();
			num7 = 0.1875f * shape.arng();
		}
		float num8 = 0f;
		float num14 = Math.Min(num6, Math.Min(num2, num4));
		float num16 = Math.Max(num6, Math.Max(num2, num4));
		if (num14 < 0f)
		{
			num8 += 0f - num14;
		}
		if (num16 > shape.arnf())
		{
			num8 += num16 - shape.arnf();
		}
		float num19 = 0f;
		float num23 = Math.Min(num7, Math.Min(num3, num5));
		float num26 = Math.Max(num7, Math.Max(num3, num5));
		if (num23 < 0f)
		{
			num19 += 0f - num23;
		}
		if (num26 > shape.arng())
		{
			num19 += num26 - shape.arng();
		}
		RectangleF result = new RectangleF(shape.arni(), shape.arnj(), shape.arnf() + num8, shape.arng() + num19);
		result.Inflate(shape.arno().akyf() / 2f, shape.arno().akyf() / 2f);
		return result;
	}
}
