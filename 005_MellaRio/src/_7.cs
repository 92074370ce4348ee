/*
 * Draws two shape outlines and offers a degree and radian helper. BezierArcShape turns up to two
 * adjust commands from Shape.ᜮ into a wave amplitude and a horizontal shift on a 21600-unit scale.
 * It then traces a closed figure whose top and bottom edges are each two cubic Bezier half-waves.
 * BorderCalloutShape gathers adjust commands 327 to 330 into four values, combines them with fixed
 * geometry tables, and hands the result to a ShapeRenderer before the base content pass.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class BezierArcShape : ShapeRenderer6
{
	internal BezierArcShape(RenderContext2 context, float offsetX, float offsetY, ShapeStyle style)
		: base(context, offsetX, offsetY, style)
	{
	}

	internal override GraphicsPath CreatePath(RectangleF bounds)
	{
		float left = Shape.ᜆ();
		float top = Shape.ᜦ();
		float num = Shape.ᜏ();
		float num2 = Shape.uwo();
		return BuildPath(left, top, num, num2);
	}

	/// <summary>
	/// BuildPath is public and takes explicit coordinates, so the same wave can be traced into any
	/// rectangle.
	/// </summary>
	public GraphicsPath BuildPath(float left, float top, float width, float height)
	{
		GraphicsPath graphicsPath = new GraphicsPath();
		float waveHeight = 0f;
		float shift = 0f;
		// Adjust values are in 1/21600 of the frame. A single command counts as amplitude when its
		// id is 327 and as shift otherwise. Two commands are taken by position as amplitude then
		// shift, with no id check. None, or more than two, fall back to amplitude 2880 and no
		// shift.
		int count = Shape.ᜮ.ᜀ.Count;
		switch (count)
		{
		case 1:
			if (((PathCommand2)Shape.ᜮ.ᜀ[0]).ᜀ() == 327)
			{
				waveHeight = Convert.ToSingle(((PathCommand2)Shape.ᜮ.ᜀ[0]).ᜁ()) * height / 21600f;
				shift = 0f;
			}
			else
			{
				waveHeight = 2880f * height / 21600f;
				// The shift is centred on 10800, so smaller values move the waves left and larger
				// values move them right. Example: 12960 on a 216-wide frame gives (12960 - 10800)
				// * 216 / 21600 = 21.6.
				shift = (Convert.ToSingle(((PathCommand2)Shape.ᜮ.ᜀ[0]).ᜁ()) - 10800f) * width / 21600f;
			}
			break;
		case 2:
			waveHeight = Convert.ToSingle(((PathCommand2)Shape.ᜮ.ᜀ[0]).ᜁ()) * height / 21600f;
			shift = (Convert.ToSingle(((PathCommand2)Shape.ᜮ.ᜀ[1]).ᜁ()) - 10800f) * width / 21600f;
			break;
		default:
			waveHeight = 2880f * height / 21600f;
			shift = 0f;
			break;
		}
		// Each wave is narrowed by twice the shift's magnitude, and one edge is pushed over by
		// that amount. Continuing the example, waveWidth is 216 - 43.2 = 172.8 and offset is 43.2,
		// so one edge spans x 0 to 172.8 and the other spans 43.2 to 216.
		float waveWidth = width - 2f * Math.Abs(shift);
		float offset = 2f * Math.Abs(shift);
		float bottom = top + height;
		// When ᜢ and ᜑ return different values, the edge carrying the offset is swapped compared
		// with the equal case, and the top is traced right to left. Straight sides join the
		// separate edges, and CloseFigure closes the last gap.
		if (Shape.ᜢ() != Shape.ᜑ())
		{
			if (shift >= 0f)
			{
				// Each half-wave starts and ends waveHeight inside its edge. Its first control
				// point lies 2 waveHeight beyond the edge and its second 4 waveHeight inside it,
				// so the curve swings outward and then back in.
				graphicsPath.AddBezier(left + width, top + waveHeight, left + offset + 3f * waveWidth / 4f, top - 2f * waveHeight, left + offset + 3f * waveWidth / 4f, top + 4f * waveHeight, left + offset + waveWidth / 2f, top + waveHeight);
				graphicsPath.AddBezier(left + offset + waveWidth / 2f, top + waveHeight, left + offset + waveWidth / 4f, top - 2f * waveHeight, left + offset + waveWidth / 4f, top + 4f * waveHeight, left + offset, top + waveHeight);
				graphicsPath.AddBezier(left, bottom - waveHeight, left + waveWidth / 4f, bottom + 2f * waveHeight, left + waveWidth / 4f, bottom - 4f * waveHeight, left + waveWidth / 2f, bottom - waveHeight);
				graphicsPath.AddBezier(left + waveWidth / 2f, bottom - waveHeight, left + 3f * waveWidth / 4f, bottom + 2f * waveHeight, left + 3f * waveWidth / 4f, bottom - 4f * waveHeight, left + waveWidth, bottom - waveHeight);
				graphicsPath.CloseFigure();
			}
			else
			{
				graphicsPath.AddBezier(left + waveWidth, top + waveHeight, left + 3f * waveWidth / 4f, top - 2f * waveHeight, left + 3f * waveWidth / 4f, top + 4f * waveHeight, left + waveWidth / 2f, top + waveHeight);
				graphicsPath.AddBezier(left + waveWidth / 2f, top + waveHeight, left + waveWidth / 4f, top - 2f * waveHeight, left + waveWidth / 4f, top + 4f * waveHeight, left, top + waveHeight);
				graphicsPath.AddBezier(left + offset, bottom - waveHeight, left + offset + waveWidth / 4f, bottom + 2f * waveHeight, left + offset + waveWidth / 4f, bottom - 4f * waveHeight, left + offset + waveWidth / 2f, bottom - waveHeight);
				graphicsPath.AddBezier(left + offset + waveWidth / 2f, bottom - waveHeight, left + offset + 3f * waveWidth / 4f, bottom + 2f * waveHeight, left + offset + 3f * waveWidth / 4f, bottom - 4f * waveHeight, left + width, bottom - waveHeight);
				graphicsPath.CloseFigure();
			}
		}
		else if (shift >= 0f)
		{
			graphicsPath.AddBezier(left, top + waveHeight, left + waveWidth / 4f, top - 2f * waveHeight, left + waveWidth / 4f, top + 4f * waveHeight, left + waveWidth / 2f, top + waveHeight);
			graphicsPath.AddBezier(left + waveWidth / 2f, top + waveHeight, left + 3f * waveWidth / 4f, top - 2f * waveHeight, left + 3f * waveWidth / 4f, top + 4f * waveHeight, left + waveWidth, top + waveHeight);
			graphicsPath.AddBezier(left + width, bottom - waveHeight, left + offset + 3f * waveWidth / 4f, bottom + 2f * waveHeight, left + offset + 3f * waveWidth / 4f, bottom - 4f * waveHeight, left + offset + waveWidth / 2f, bottom - waveHeight);
			graphicsPath.AddBezier(left + offset + waveWidth / 2f, bottom - waveHeight, left + offset + waveWidth / 4f, bottom + 2f * waveHeight, left + offset + waveWidth / 4f, bottom - 4f * waveHeight, left + offset, bottom - waveHeight);
			graphicsPath.CloseFigure();
		}
		else
		{
			graphicsPath.AddBezier(left + offset, top + waveHeight, left + offset + waveWidth / 4f, top - 2f * waveHeight, left + offset + waveWidth / 4f, top + 4f * waveHeight, left + offset + waveWidth / 2f, top + waveHeight);
			graphicsPath.AddBezier(left + offset + waveWidth / 2f, top + waveHeight, left + offset + 3f * waveWidth / 4f, top - 2f * waveHeight, left + offset + 3f * waveWidth / 4f, top + 4f * waveHeight, left + width, top + waveHeight);
			graphicsPath.AddBezier(left + waveWidth, bottom - waveHeight, left + 3f * waveWidth / 4f, bottom + 2f * waveHeight, left + 3f * waveWidth / 4f, bottom - 4f * waveHeight, left + waveWidth / 2f, bottom - waveHeight);
			graphicsPath.AddBezier(left + waveWidth / 2f, bottom - waveHeight, left + waveWidth / 4f, bottom + 2f * waveHeight, left + waveWidth / 4f, bottom - 4f * waveHeight, left, bottom - waveHeight);
			graphicsPath.CloseFigure();
		}
		return graphicsPath;
	}
}
internal partial class BorderCalloutShape : ShapeRenderer6
{
	internal const int MinIntSentinel = int.MinValue;

	private static readonly Point[] Vertices = new Point[9]
	{
		new Point(0, 0),
		new Point(21600, 0),
		new Point(21600, 21600),
		new Point(0, 21600),
		new Point(0, 0),
		new Point(int.MinValue, -2147483647),
		new Point(-2147483646, -2147483645),
		new Point(-2147483646, 0),
		new Point(-2147483646, 21600)
	};

	private static readonly ushort[] Segments = new ushort[9]
	{
		4,
		24576,
		32768,
		1,
		43520,
		32768,
		1,
		43520,
		32803
	};

	private static readonly Point[] ConnectionSites = new Point[5]
	{
		new Point(10800, 0),
		new Point(0, 10800),
		new Point(10800, 21600),
		new Point(21600, 10800),
		new Point(int.MinValue, -2147483647)
	};

	private static readonly ShapeGuide2[] Handles = new ShapeGuide2[8]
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

	private static readonly ShapeGuide[] TextRectangles = new ShapeGuide[1]
	{
		new ShapeGuide(0, 0, 21600, 21600)
	};

	/// <summary>
	/// Holds the adjust values last used by Render. It starts at the same defaults as the locals
	/// there and is replaced only when the shape has commands.
	/// </summary>
	private int[] adjustValues = new int[4]
	{
		-8280,
		24300,
		-1800,
		4050
	};

	internal BorderCalloutShape(RenderContext2 context, float offsetX, float offsetY, ShapeStyle style)
		: base(context, offsetX, offsetY, style)
	{
	}

	internal override void Render()
	{
		// The casts truncate the frame to whole units, so a left of 10.7 becomes 10.
		int left = (int)Shape.ᜆ();
		int top = (int)Shape.ᜦ();
		int width = (int)Shape.ᜏ();
		int height = (int)Shape.uwo();
		RectangleF rect = new RectangleF(left, top, width, height);
		Canvas.__n01485efd6a05ab365aec7ee8();
		Canvas.ᜀ(SmoothingMode.AntiAlias);
		ArrayList commands = Shape.ᜮ.ᜀ;
		int adjust1 = -8280;
		int adjust2 = 24300;
		int adjust3 = -1800;
		int adjust4 = 4050;
		// Ids 327 to 330 set the four values in order, and a later duplicate overwrites an earlier
		// one. Other ids are skipped, and missing ids keep their defaults. With no commands, the
		// field keeps whatever it already held.
		if (Shape.ᜮ.ᜀ.Count > 0)
		{
			foreach (PathCommand2 item in commands)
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
			adjustValues = new int[4]
			{
				adjust1,
				adjust2,
				adjust3,
				adjust4
			};
		}
		// The geometry pairs the fixed tables with the current adjust values on a 21600-unit
		// square, matching the corner vertices and the single full-square text rectangle.
		sprᰤ geometry = new sprᰤ(Vertices, Segments, Handles, adjustValues, TextRectangles, 21600, 21600, int.MinValue, int.MinValue, ConnectionSites);
		// This assignment comes before the renderer is built, because the next line reads
		// Shape.ᜧ().ᜀ().
		if (Shape.ᜧ().ᜂ())
		{
			Shape.ᜧ().ᜀ(Color.White);
		}
		ShapeRenderer renderer = new ShapeRenderer(ShapeKind.AccentBorderCallout1, left, top, width, height, Shape.ᜇ().ᜅ(), Shape.ᜇ().ᜃ(), Shape.ᜧ().ᜀ(), geometry);
		renderer.ᜀ((float)Shape.ᜠ());
		renderer.ᜀ(Canvas, Shape, rect);
		base.RenderContent();
	}
}
/// <summary>
/// Holds only static helpers, and the private constructor keeps the class from being instantiated.
/// </summary>
internal class AngleConverter
{
	private AngleConverter()
	{
	}

	/// <summary>
	/// Example: 180 degrees gives π, and 90 degrees gives π/2.
	/// </summary>
	public static double ToRadians(double degrees)
	{
		return Math.PI / 180.0 * degrees;
	}

	public static double ToDegrees(double radians)
	{
		return 180.0 / Math.PI * radians;
	}
}
