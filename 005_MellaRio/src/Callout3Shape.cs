/*
 * Draws the Callout3 preset shape from fixed geometry tables, which the static constructor builds
 * once, and eight per-shape adjustment values. Draw reads integer bounds and any adjustment
 * overrides from GuideValues and merges the overrides over the defaults. It then builds a
 * ShapeGeometry in a 21600 by 21600 coordinate space and has ShapeRenderer draw it with the line
 * and fill settings and rotation. Text is rendered last.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class Callout3Shape : ShapeBase2
{
	internal const int UnboundedLimit = int.MinValue;

	private static readonly Point[] vertices;

	private static readonly ushort[] segments;

	private static readonly Point[] connectionSites;

	private static readonly GeometryGuide[] guides;

	private static readonly PointPair[] textBoxRects;

	/// <summary>
	/// Holds the defaults until a Draw finds at least one adjustment and replaces the array. When a
	/// Draw finds none, it reuses the previous Draw's values or these defaults.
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

	internal Callout3Shape(RenderContext context, float x, float y, ShapeProperties properties)
		: base(context, x, y, properties)
	{
	}

	internal override void Draw()
	{
		PathCommand command = null;
		// The int casts truncate the bounds, so a left of 10.7 becomes 10.
		int left = (int)GuideValues.GetLeft();
		int top = (int)GuideValues.GetTop();
		int width = (int)GuideValues.GetWidth();
		int height = (int)GuideValues.GetHeight();
		RectangleF rect = new RectangleF(left, top, width, height);
		Canvas.GetSmoothingMode();
		Canvas.SetSmoothingMode(SmoothingMode.AntiAlias);
		ArrayList adjustments = GuideValues.Adjustments.Items;
		int adjust1 = 23400;
		int adjust2 = 24400;
		int adjust3 = 25200;
		int adjust4 = 21600;
		int adjust5 = 25200;
		int adjust6 = 4050;
		int adjust7 = 23400;
		int adjust8 = 4050;
		// Ids 327 to 334 map in order to adjust1 through adjust8. Unknown ids are ignored, a
		// repeated id keeps its last value, and an absent id keeps its default. An item that is
		// not a PathCommand throws on the cast, and Convert.ToInt32 throws for values that are not
		// numeric or don't fit an int.
		if (GuideValues.Adjustments.Items.Count > 0)
		{
			IEnumerator enumerator = adjustments.GetEnumerator();
			try
			{
				while (enumerator.MoveNext())
				{
					command = (PathCommand)enumerator.Current;
					switch (command.GetId())
					{
					case 327:
						adjust1 = Convert.ToInt32(command.GetValue());
						break;
					case 328:
						adjust2 = Convert.ToInt32(command.GetValue());
						break;
					case 329:
						adjust3 = Convert.ToInt32(command.GetValue());
						break;
					case 330:
						adjust4 = Convert.ToInt32(command.GetValue());
						break;
					case 331:
						adjust5 = Convert.ToInt32(command.GetValue());
						break;
					case 332:
						adjust6 = Convert.ToInt32(command.GetValue());
						break;
					case 333:
						adjust7 = Convert.ToInt32(command.GetValue());
						break;
					case 334:
						adjust8 = Convert.ToInt32(command.GetValue());
						break;
					}
				}
			}
			finally
			{
				if (enumerator is IDisposable disposable)
				{
					disposable.Dispose();
				}
			}
			// A fresh array is built from all eight locals, so values not overridden still reach
			// the geometry as their defaults.
			adjustValues = new int[8]
			{
				adjust1,
				adjust2,
				adjust3,
				adjust4,
				adjust5,
				adjust6,
				adjust7,
				adjust8
			};
		}
		// The two int.MinValue arguments equal UnboundedLimit. The 21600 pair is the coordinate
		// space the static tables below are written in.
		ShapeGeometry geometry = new ShapeGeometry(vertices, segments, guides, adjustValues, textBoxRects, 21600, 21600, int.MinValue, int.MinValue, connectionSites);
		// An automatic fill is set to white before the renderer is constructed, because the
		// constructor reads the fill color.
		if (GuideValues.GetFill().IsAutomatic())
		{
			GuideValues.GetFill().SetColor(Color.White);
		}
		ShapeRenderer renderer = new ShapeRenderer(ShapeType.Callout3, left, top, width, height, GuideValues.GetLine().GetColor(), GuideValues.GetLine().GetWidth(), GuideValues.GetFill().GetColor(), geometry);
		renderer.SetRotation((float)GuideValues.GetRotation());
		renderer.Render(Canvas, GuideValues, rect);
		// Text is rendered after the shape, so it is drawn over the fill and outline.
		base.RenderText();
	}

	static Callout3Shape()
	{
		// The first five points trace the closed border of the 21600 square, from (0,0) back to
		// (0,0). The last four pairs are consecutive values counting up from int.MinValue.
		vertices = new Point[9]
		{
			new Point(0, 0),
			new Point(21600, 0),
			new Point(21600, 21600),
			new Point(0, 21600),
			new Point(0, 0),
			new Point(int.MinValue, -2147483647),
			new Point(-2147483646, -2147483645),
			new Point(-2147483644, -2147483643),
			new Point(-2147483642, -2147483641)
		};
		segments = new ushort[6]
		{
			4,
			24576,
			32768,
			3,
			43520,
			32768
		};
		// The first four connection sites are the midpoints of the top, left, bottom and right
		// sides of the 21600 square.
		connectionSites = new Point[5]
		{
			new Point(10800, 0),
			new Point(0, 10800),
			new Point(10800, 21600),
			new Point(21600, 10800),
			new Point(int.MinValue, -2147483647)
		};
		// Each guide carries one of the ids 327 to 334, the same ids the Draw switch reads, in the
		// same order.
		guides = new GeometryGuide[8]
		{
			new GeometryGuide(8192, 327, 0, 0),
			new GeometryGuide(8192, 328, 0, 0),
			new GeometryGuide(8192, 329, 0, 0),
			new GeometryGuide(8192, 330, 0, 0),
			new GeometryGuide(8192, 331, 0, 0),
			new GeometryGuide(8192, 332, 0, 0),
			new GeometryGuide(8192, 333, 0, 0),
			new GeometryGuide(8192, 334, 0, 0)
		};
		// The single text box spans the whole 0 to 21600 square.
		textBoxRects = new PointPair[1]
		{
			new PointPair(0, 0, 21600, 21600)
		};
	}
}
