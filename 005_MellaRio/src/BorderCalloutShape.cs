/*
 * Draws a bordered callout. Render reads the shape's position and size and switches on
 * anti-aliasing. It then lays any adjustment entries from the shape over default adjust values and
 * builds a geometry object from static path tables on a 21600 by 21600 grid. That geometry goes to
 * a ShapeRenderer together with the shape's line settings and tint, the renderer draws onto
 * Canvas, and the base class then renders the content.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

internal partial class BorderCalloutShape : ShapeRenderer6
{
	internal const int MinInt = int.MinValue;

	private static readonly Point[] vertices = new Point[7]
	{
		new Point(0, 0),
		new Point(21600, 0),
		new Point(21600, 21600),
		new Point(0, 21600),
		new Point(0, 0),
		new Point(int.MinValue, -2147483647),
		new Point(-2147483646, -2147483645)
	};

	private static readonly ushort[] segments = new ushort[6] { 4, 24576, 32784, 1, 43520, 32768 };

	private static readonly Point[] connectionPoints = new Point[5]
	{
		new Point(10800, 0),
		new Point(0, 10800),
		new Point(10800, 21600),
		new Point(21600, 10800),
		new Point(int.MinValue, -2147483647)
	};

	/// <summary>
	/// Guide entries reference ids 327 to 334, but Render reads adjustment values only for ids 327
	/// to 330.
	/// </summary>
	private static readonly ShapeGuide2[] formulas = new ShapeGuide2[8]
	{
		new ShapeGuide2(8192, 327, 0, 0),
		new ShapeGuide2(8192, 328, 0, 0),
		new ShapeGuide2(8192, 329, 0, 0),
		new ShapeGuide2(8192, 330, 0, 0),
		new ShapeGuide2(8192, 331, 0, 0),
		new ShapeGuide2(8192, 332, 0, 0),
		new ShapeGuide2(8192, 333, 0, 0),
		new ShapeGuide2(8192, 334, 0, 0)
	};

	private static readonly ShapeGuide[] textRectangles = new ShapeGuide[1]
	{
		new ShapeGuide(0, 0, 21600, 21600)
	};

	/// <summary>
	/// Kept across calls: it is replaced only when the shape supplies adjustment entries, otherwise
	/// the last array stays in use.
	/// </summary>
	private int[] adjustValues = new int[4] { -1800, 24300, -1800, 4050 };

	internal BorderCalloutShape(RenderContext2 context, float x, float y, ShapeStyle style)
		: base(context, x, y, style)
	{
	}

	internal override void Render()
	{
		int left = (int)Shape.ᜆ();
		int top = (int)Shape.ᜦ();
		int width = (int)Shape.ᜏ();
		int height = (int)Shape.uwo();
		RectangleF rectangleF = new RectangleF(left, top, width, height);
		Canvas.__n01485efd6a05ab365aec7ee8();
		Canvas.ᜀ(SmoothingMode.AntiAlias);
		ArrayList adjustments = Shape.ᜮ.ᜀ;
		int adjust1 = -1800;
		int adjust2 = 24300;
		int adjust3 = -1800;
		int adjust4 = 4050;
		if (adjustments.Count > 0)
		{
			// Unknown ids are ignored and a repeated id keeps its last value; for example, a
			// single entry 328 = 20000 gives {-1800, 20000, -1800, 4050}.
			foreach (PathCommand2 item in adjustments)
			{
				switch (item.ᜀ())
				{
				case 327:
					adjust1 = Convert.ToInt32(item.ᜁ());
					break;
				case 328:
					adjust2 = Convert.ToInt32(item.ᜁ());
					break;
				case 329:
					adjust3 = Convert.ToInt32(item.ᜁ());
					break;
				case 330:
					adjust4 = Convert.ToInt32(item.ᜁ());
					break;
				}
			}
			adjustValues = new int[4] { adjust1, adjust2, adjust3, adjust4 };
		}
		sprᰤ geometry = new sprᰤ(vertices, segments, formulas, adjustValues, textRectangles, 21600, 21600, int.MinValue, int.MinValue, connectionPoints);
		// When an outline is set, the tint on the object Shape.ᜧ() returns is overwritten with
		// white before its Tint() is read for the renderer.
		if (Shape.ᜧ().HasOutline())
		{
			Shape.ᜧ().Tint(Color.White);
		}
		ShapeRenderer renderer = new ShapeRenderer(ShapeKind.ᝯ, left, top, width, height, Shape.ᜇ().ᜅ(), Shape.ᜇ().ᜃ(), Shape.ᜧ().Tint(), geometry);
		renderer.ᜀ((float)Shape.ᜠ());
		renderer.ᜀ(Canvas, Shape, rectangleF);
		base.RenderContent();
	}
}
