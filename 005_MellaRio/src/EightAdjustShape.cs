/*
 * Draws one diagram element as a fixed custom outline. Render reads the element's bounds and
 * merges any shape parameters with ids 327 to 334 over eight default adjust values. It then builds
 * a CustomGeometry from those values and the static vertex, segment, formula, text box and
 * connection tables. A ShapeRenderer2 tagged Value122 is given the rotation and called with the
 * canvas, and the base vmethod_4 step runs last. The adjust array is instance state, so a Render
 * that sees parameters changes what the object holds afterwards.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class EightAdjustShape : ShapeBase2
{
	/// <summary>
	/// Defaults for the eight adjust values, in id order 327 to 334. Render replaces the whole
	/// array whenever the parameter list is non-empty, so after that the field holds the last
	/// merged set instead of these numbers.
	/// </summary>
	private int[] adjustValues = new int[8]
	{
		23400,
		24400,
		25200,
		21600,
		25200,
		4050,
		23400,
		4050
	};

	internal const int Unspecified = -2147483648;

	/// <summary>
	/// Points in the 21600 by 21600 space handed to CustomGeometry; the first five trace the full
	/// square 0,0 to 21600,0 to 21600,21600 to 0,21600 and back to 0,0.
	/// </summary>
	private static readonly System.Drawing.Point[] vertices = new System.Drawing.Point[11]
	{
		new System.Drawing.Point(0, 0),
		new System.Drawing.Point(21600, 0),
		new System.Drawing.Point(21600, 21600),
		new System.Drawing.Point(0, 21600),
		new System.Drawing.Point(0, 0),
		new System.Drawing.Point(-2147483648, -2147483647),
		new System.Drawing.Point(-2147483646, -2147483645),
		new System.Drawing.Point(-2147483644, -2147483643),
		new System.Drawing.Point(-2147483642, -2147483641),
		new System.Drawing.Point(-2147483642, 0),
		new System.Drawing.Point(-2147483642, 21600)
	};

	private static readonly ushort[] segments = new ushort[9] { 4, 24576, 32768, 3, 43520, 32768, 1, 43520, 32803 };

	/// <summary>
	/// The first four sites are the midpoints of the top, left, bottom and right edges of the 21600
	/// square.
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

	/// <summary>
	/// One text area covering the whole 21600 by 21600 space.
	/// </summary>
	private static readonly PathGuide[] textBoxes = new PathGuide[1]
	{
		new PathGuide(0, 0, 21600, 21600)
	};

	internal EightAdjustShape(IGraphicsCanvas canvas, float offsetX, float offsetY, DiagramElement element)
		: base(canvas, offsetX, offsetY, element)
	{
	}

	internal override void Render()
	{
		// Casting the float bounds to int truncates toward zero, so an X of 10.9 becomes 10.
		int num = (int)class1240_0.X();
		int num2 = (int)class1240_0.Y();
		int num3 = (int)class1240_0.Width();
		int num4 = (int)class1240_0.Height();
		System.Drawing.RectangleF rect = new System.Drawing.RectangleF(num, num2, num3, num4);
		interface83_0.GetSmoothingMode();
		interface83_0.SetSmoothingMode(SmoothingMode.AntiAlias);
		ArrayList parameters = class1240_0.Controller.arrayList_0;
		// The locals start at the field's defaults, so an id absent from a non-empty list falls
		// back to its default, not to a value kept from an earlier Render.
		int num5 = 23400;
		int num6 = 24400;
		int num7 = 25200;
		int num8 = 21600;
		int num9 = 25200;
		int num10 = 4050;
		int num11 = 23400;
		int num12 = 4050;
		if (class1240_0.Controller.arrayList_0.Count > 0)
		{
			// Each id is tested on its own, so if an id appears twice the later entry wins.
			// Convert.ToInt32 gives 0 for null, rounds 2.5 to 2 and throws on values it cannot
			// convert.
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
				if (item.method_2() == 331)
				{
					num9 = Convert.ToInt32(item.method_0());
				}
				if (item.method_2() == 332)
				{
					num10 = Convert.ToInt32(item.method_0());
				}
				if (item.method_2() == 333)
				{
					num11 = Convert.ToInt32(item.method_0());
				}
				if (item.method_2() == 334)
				{
					num12 = Convert.ToInt32(item.method_0());
				}
			}
			// Example: a list holding only id 328 with value 20000 gives 23400, 20000, 25200,
			// 21600, 25200, 4050, 23400, 4050.
			adjustValues = new int[8] { num5, num6, num7, num8, num9, num10, num11, num12 };
		}
		CustomGeometry geometry = new CustomGeometry(vertices, segments, formulas, adjustValues, textBoxes, 21600, 21600, int.MinValue, int.MinValue, connectionSites);
		if (class1240_0.Sizer().method_6())
		{
			class1240_0.Sizer().method_3(System.Drawing.Color.White);
		}
		ShapeRenderer2 renderer = new ShapeRenderer2(TokenKind2.Value122, num, num2, num3, num4, class1240_0.Spacer().method_4(), class1240_0.Spacer().method_12(), class1240_0.Sizer().method_2(), geometry);
		// The rotation is handed over before method_10 gets the canvas, element and rectangle, and
		// base.vmethod_4 runs only after that call returns.
		renderer.method_23(class1240_0.Rotation());
		renderer.method_10(interface83_0, class1240_0, rect);
		base.vmethod_4();
	}
}
