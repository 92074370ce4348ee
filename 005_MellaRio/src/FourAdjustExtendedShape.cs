/*
 * Renders a diagram element from a fixed custom geometry with four adjust values, mapped from
 * shape parameter ids 327 to 330. Render truncates the element bounds to ints, overlays any
 * matching parameters on the defaults, then builds the geometry and passes it to a ShapeRenderer2
 * tagged Value120 with the rotation before calling the base vmethod_4. It has the same tables as
 * FourAdjustShape except for a different first default and two extra vertices with a longer
 * segment list.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class FourAdjustExtendedShape : ShapeBase2
{
	/// <summary>
	/// Defaults for ids 327 to 330. The array is rebuilt by Render whenever any parameters exist.
	/// </summary>
	private int[] adjustValues = new int[4]
	{
		-8280,
		24300,
		-1800,
		4050
	};

	internal const int Unspecified = -2147483648;

	/// <summary>
	/// The first five points close the 21600 square, starting and ending at 0,0.
	/// </summary>
	private static readonly System.Drawing.Point[] vertices = new System.Drawing.Point[9]
	{
		new System.Drawing.Point(0, 0),
		new System.Drawing.Point(21600, 0),
		new System.Drawing.Point(21600, 21600),
		new System.Drawing.Point(0, 21600),
		new System.Drawing.Point(0, 0),
		new System.Drawing.Point(-2147483648, -2147483647),
		new System.Drawing.Point(-2147483646, -2147483645),
		new System.Drawing.Point(-2147483646, 0),
		new System.Drawing.Point(-2147483646, 21600)
	};

	private static readonly ushort[] segments = new ushort[9] { 4, 24576, 32768, 1, 43520, 32768, 1, 43520, 32803 };

	/// <summary>
	/// Edge midpoints of the 21600 square (top, left, bottom, right), plus one further entry passed
	/// through unchanged.
	/// </summary>
	private static readonly System.Drawing.Point[] connectionSites = new System.Drawing.Point[5]
	{
		new System.Drawing.Point(10800, 0),
		new System.Drawing.Point(0, 10800),
		new System.Drawing.Point(10800, 21600),
		new System.Drawing.Point(21600, 10800),
		new System.Drawing.Point(-2147483648, -2147483647)
	};

	private static readonly PathCommand2[] formulas = new PathCommand2[8]
	{
		new PathCommand2(8192, 327, 0, 0),
		new PathCommand2(8192, 328, 0, 0),
		new PathCommand2(8192, 329, 0, 0),
		new PathCommand2(8192, 330, 0, 0),
		new PathCommand2(8192, 331, 0, 0),
		new PathCommand2(8192, 332, 0, 0),
		new PathCommand2(8192, 333, 0, 0),
		new PathCommand2(8192, 334, 0, 0)
	};

	private static readonly PathGuide[] textBoxes = new PathGuide[1]
	{
		new PathGuide(0, 0, 21600, 21600)
	};

	internal FourAdjustExtendedShape(IGraphicsCanvas canvas, float offsetX, float offsetY, DiagramElement element)
		: base(canvas, offsetX, offsetY, element)
	{
	}

	internal override void Render()
	{
		int num = (int)class1240_0.X();
		int num2 = (int)class1240_0.Y();
		int num3 = (int)class1240_0.Width();
		int num4 = (int)class1240_0.Height();
		System.Drawing.RectangleF rect = new System.Drawing.RectangleF(num, num2, num3, num4);
		interface83_0.GetSmoothingMode();
		interface83_0.SetSmoothingMode(SmoothingMode.AntiAlias);
		ArrayList parameters = class1240_0.Controller.arrayList_0;
		// These repeat the field defaults, so every Render with a non-empty list starts over from
		// them; an id missing this time is reset to its default.
		int num5 = -8280;
		int num6 = 24300;
		int num7 = -1800;
		int num8 = 4050;
		if (class1240_0.Controller.arrayList_0.Count > 0)
		{
			// If an id repeats, the last entry wins. Convert.ToInt32 rounds fractional values to
			// the nearest even integer and throws on text it cannot parse.
			foreach (ShapeParameter item in parameters)
			{
				if (item.method_2() == 327)
				{
					num5 = Convert.ToInt32(item.method_0());
				}
				if (item.method_2() == 328)
				{
					num6 = Convert.ToInt32(item.method_0());
				}
				if (item.method_2() == 329)
				{
					num7 = Convert.ToInt32(item.method_0());
				}
				if (item.method_2() == 330)
				{
					num8 = Convert.ToInt32(item.method_0());
				}
			}
			// With an empty list the field keeps whatever the previous Render stored. Example: ids
			// 327 = 0 and 330 = 5000 give 0, 24300, -1800, 5000.
			adjustValues = new int[4] { num5, num6, num7, num8 };
		}
		CustomGeometry geometry = new CustomGeometry(vertices, segments, formulas, adjustValues, textBoxes, 21600, 21600, int.MinValue, int.MinValue, connectionSites);
		if (class1240_0.Sizer().method_6())
		{
			class1240_0.Sizer().method_3(System.Drawing.Color.White);
		}
		ShapeRenderer2 renderer = new ShapeRenderer2(TokenKind2.Value120, num, num2, num3, num4, class1240_0.Spacer().method_4(), class1240_0.Spacer().method_12(), class1240_0.Sizer().method_2(), geometry);
		// The rotation is set on the renderer before method_10 draws onto the canvas, and the base
		// step follows that call.
		renderer.method_23(class1240_0.Rotation());
		renderer.method_10(interface83_0, class1240_0, rect);
		base.vmethod_4();
	}
}
