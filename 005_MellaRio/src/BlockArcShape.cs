/*
 * Draws a shape described by fixed geometry tables in a 21600 by 21600 coordinate space, passed
 * with the element's box to ShapeRenderer2. On each draw, the static vertex, segment, formula,
 * text box and connection site arrays go unchanged into a new CustomGeometry. With them goes a
 * one-entry adjustment array, taken from the element or set to 3600. Draw then turns an automatic
 * Sizer white and builds the renderer from the Spacer's color and weight and the Sizer's fill. It
 * applies the element's rotation, renders, and draws the text.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class BlockArcShape : ShapeBase2
{
	/// <summary>
	/// Passed as the two CustomGeometry arguments that follow the 21600 by 21600 size.
	/// </summary>
	internal const int UnsetValue = int.MinValue;

	private static readonly Point[] vertices = new Point[17]
	{
		new Point(int.MinValue, 0),
		new Point(0, -2147483647),
		new Point(0, -2147483646),
		new Point(int.MinValue, 21600),
		new Point(-2147483645, 21600),
		new Point(21600, -2147483646),
		new Point(21600, -2147483647),
		new Point(-2147483645, 0),
		new Point(int.MinValue, 0),
		new Point(int.MinValue, 0),
		new Point(0, -2147483647),
		new Point(0, -2147483646),
		new Point(int.MinValue, 21600),
		new Point(-2147483645, 21600),
		new Point(21600, -2147483646),
		new Point(21600, -2147483647),
		new Point(-2147483645, 0)
	};

	private static readonly ushort[] segments = new ushort[18]
	{
		42753,
		1,
		43009,
		1,
		42753,
		1,
		43009,
		1,
		24576,
		33044,
		42753,
		1,
		43009,
		32768,
		42753,
		1,
		43009,
		32768
	};

	/// <summary>
	/// Four connection points in geometry units, at the middle of the top, left, bottom and right
	/// edges of the 21600 square.
	/// </summary>
	private static readonly Point[] connectionSites = new Point[4]
	{
		new Point(10800, 0),
		new Point(0, 10800),
		new Point(10800, 21600),
		new Point(21600, 10800)
	};

	private static readonly PathCommand2[] formulas = new PathCommand2[16]
	{
		new PathCommand2(24576, 320, 327, 0),
		new PathCommand2(24576, 321, 327, 0),
		new PathCommand2(40960, 323, 0, 327),
		new PathCommand2(40960, 322, 0, 327),
		new PathCommand2(8322, 327, 0, 450),
		new PathCommand2(8192, 1028, 0, 10800),
		new PathCommand2(32768, 0, 0, 327),
		new PathCommand2(40960, 1030, 0, 1029),
		new PathCommand2(40960, 320, 0, 1031),
		new PathCommand2(40960, 321, 0, 1031),
		new PathCommand2(24576, 322, 1031, 0),
		new PathCommand2(24576, 323, 1031, 0),
		new PathCommand2(40960, 320, 0, 1029),
		new PathCommand2(40960, 321, 0, 1029),
		new PathCommand2(24576, 322, 1029, 0),
		new PathCommand2(24576, 323, 1029, 0)
	};

	private static readonly PathGuide[] textBoxes = new PathGuide[1]
	{
		new PathGuide(new Point(-2147483640, -2147483639), new Point(-2147483638, -2147483637))
	};

	/// <summary>
	/// Per-instance adjustment handed to CustomGeometry; Draw replaces it before every use, so this
	/// initializer is never the value rendered.
	/// </summary>
	private int[] adjustValues = new int[1] { 3600 };

	internal BlockArcShape(IGraphicsCanvas canvas, float left, float top, DiagramElement element)
		: base(canvas, left, top, element)
	{
	}

	internal override void Draw()
	{
		// Position and size are truncated to whole units here, so fractional bounds lose their
		// fraction before rendering.
		int x = (int)element.X();
		int y = (int)element.Y();
		int width = (int)element.Width();
		int height = (int)element.Height();
		RectangleF bounds = new RectangleF(x, y, width, height);
		canvas.GetSmoothingMode();
		canvas.SetSmoothingMode(SmoothingMode.AntiAlias);
		int adjustValue = 0;
		if (element.Controller.adjustments.Count > 0)
		{
			adjustValue = Convert.ToInt32(((ShapeParameter)element.Controller.adjustments[0]).GetValue());
			// The array is rebuilt on every draw so the geometry always gets the element's current
			// adjustment. When there is none, 3600 is used.
			adjustValues = new int[1] { adjustValue };
		}
		else
		{
			adjustValues = new int[1] { 3600 };
		}
		CustomGeometry geometry = new CustomGeometry(vertices, segments, formulas, adjustValues, textBoxes, 21600, 21600, UnsetValue, UnsetValue, connectionSites);
		// The white color is set on the Sizer before GetFill is read below, so the renderer
		// receives white instead of the automatic setting.
		if (element.Sizer().IsAutomatic())
		{
			element.Sizer().SetColor(Color.White);
		}
		ShapeRenderer2 renderer = new ShapeRenderer2(TokenKind2.Value24, x, y, width, height, element.Spacer().GetColor(), element.Spacer().GetWeight(), element.Sizer().GetFill(), geometry);
		// Rotation is applied to the renderer before Render is called with the element's bounds.
		renderer.SetRotation(element.Rotation());
		renderer.Render(canvas, element, bounds);
		base.DrawText();
	}
}
