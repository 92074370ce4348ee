/*
 * Draws a brace-pair shape and then its text. Render fills a custom geometry from static vertex,
 * segment, formula, text-rectangle and handle tables plus one adjustment value. It passes that
 * geometry to a ShapeRenderer along with the shape's line, fill and rotation. It then calls
 * RenderContent, which shrinks the shape's bounds by the brace inset and line width before drawing
 * the text.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;

internal class ShapeRenderer5 : ShapeRenderer6
{
	internal const int UnsetValue = -2147483648;

	/// <summary>
	/// Replaced on every Render call with the first adjustment value, or 1800 if there is none,
	/// before it is passed to the geometry.
	/// </summary>
	private int[] adjustValues = new int[] { 1800 };

	/// <summary>
	/// The same 14-point run appears twice, at indices 1 to 14 and 15 to 28. The table is handed
	/// unchanged to CustomShapeGeometry, which reads its encoded entries.
	/// </summary>
	private static readonly Point[] Vertices = new Point[29]
	{
		new Point(-2147483644, 0),
		new Point(int.MinValue, -2147483647),
		new Point(int.MinValue, -2147483642),
		new Point(0, 10800),
		new Point(int.MinValue, -2147483641),
		new Point(int.MinValue, -2147483646),
		new Point(-2147483644, 21600),
		new Point(-2147483640, 21600),
		new Point(-2147483645, -2147483646),
		new Point(-2147483645, -2147483641),
		new Point(21600, 10800),
		new Point(-2147483645, -2147483642),
		new Point(-2147483645, -2147483647),
		new Point(-2147483640, 0),
		new Point(-2147483644, 0),
		new Point(-2147483644, 0),
		new Point(int.MinValue, -2147483647),
		new Point(int.MinValue, -2147483642),
		new Point(0, 10800),
		new Point(int.MinValue, -2147483641),
		new Point(int.MinValue, -2147483646),
		new Point(-2147483644, 21600),
		new Point(-2147483640, 21600),
		new Point(-2147483645, -2147483646),
		new Point(-2147483645, -2147483641),
		new Point(21600, 10800),
		new Point(-2147483645, -2147483642),
		new Point(-2147483645, -2147483647),
		new Point(-2147483640, 0)
	};

	/// <summary>
	/// Segment commands that CustomShapeGeometry interprets together with Vertices, in table order.
	/// </summary>
	private static readonly ushort[] Segments = new ushort[30]
	{
		42753, 1, 43009, 42753, 1, 43009, 1, 42753, 1, 43009,
		42753, 1, 43009, 1, 24576, 32784, 42753, 1, 43009, 42753,
		1, 43009, 32768, 42753, 1, 43009, 42753, 1, 43009, 32768
	};

	/// <summary>
	/// Handle positions at the four edge midpoints of the 21600 by 21600 space passed to the
	/// geometry.
	/// </summary>
	private static readonly Point[] Handles = new Point[4]
	{
		new Point(10800, 0),
		new Point(0, 10800),
		new Point(10800, 21600),
		new Point(21600, 10800)
	};

	/// <summary>
	/// Guide formulas that CustomShapeGeometry evaluates against adjustValues.
	/// </summary>
	private static readonly ShapeGuide2[] Formulas = new ShapeGuide2[15]
	{
		new ShapeGuide2(24576, 320, 327, 0),
		new ShapeGuide2(24576, 321, 327, 0),
		new ShapeGuide2(40960, 323, 0, 327),
		new ShapeGuide2(40960, 322, 0, 327),
		new ShapeGuide2(8193, 1024, 2, 1),
		new ShapeGuide2(8193, 327, 2, 1),
		new ShapeGuide2(32768, 10800, 0, 327),
		new ShapeGuide2(32768, 21600, 0, 1030),
		new ShapeGuide2(40960, 322, 0, 1029),
		new ShapeGuide2(8193, 327, 1, 3),
		new ShapeGuide2(24576, 1033, 327, 0),
		new ShapeGuide2(24576, 320, 1034, 0),
		new ShapeGuide2(24576, 321, 1033, 0),
		new ShapeGuide2(40960, 322, 0, 1034),
		new ShapeGuide2(40960, 323, 0, 1033)
	};

	private static readonly ShapeGuide[] TextRects = new ShapeGuide[1]
	{
		new ShapeGuide(new Point(-2147483637, -2147483636), new Point(-2147483635, -2147483634))
	};

	internal ShapeRenderer5(RenderContext2 context, float x, float y, ShapeStyle style)
		: base(context, x, y, style)
	{
	}

	internal override void Render()
	{
		int x = (int)Shape.GetX();
		int y = (int)Shape.GetY();
		int width = (int)Shape.GetWidth();
		int height = (int)Shape.GetHeight();
		System.Drawing.RectangleF srcRect = new System.Drawing.RectangleF(x, y, width, height);
		Canvas.BeginRender();
		Canvas.SetSmoothingMode(SmoothingMode.AntiAlias);
		int num = 0;
		// Only the first adjustment is used; any others are ignored.
		if (Shape.Adjustments.Items.Count > 0)
		{
			num = Convert.ToInt32(((PathCommand2)Shape.Adjustments.Items[0]).GetValue());
			adjustValues = new int[1]
			{
				num
			};
		}
		else
		{
			adjustValues = new int[1]
			{
				1800
			};
		}
		CustomShapeGeometry geometry = new CustomShapeGeometry(Vertices, Segments, Formulas, adjustValues, TextRects, 21600, 21600, int.MinValue, int.MinValue, Handles);
		// This writes white into the shape's own fill when the fill is default, and it must happen
		// before the renderer below reads the fill color.
		if (Shape.GetFill().IsDefault())
		{
			Shape.GetFill().SetColor(Color.White);
		}
		// Position and size are passed as truncated ints, with the same rectangle also used as
		// srcRect when drawing.
		ShapeRenderer renderer = new ShapeRenderer(ShapeKind.BracePair, x, y, width, height, Shape.GetLine().GetColor(), Shape.GetLine().GetWidth(), Shape.GetFill().GetColor(), geometry);
		renderer.SetRotation((float)Shape.GetRotation());
		renderer.Draw(Canvas, Shape, srcRect);
		// Text is drawn after the outline, so it appears on top of it.
		RenderContent();
	}

	internal override void RenderContent()
	{
		// Clears canvas state left by the outline drawing before the text is laid out.
		Canvas.ResetState();
		RectangleF rect = Shape.GetBounds();
		float size = 0f;
		RectangleF rectangleF = Shape.GetBounds();
		float num3 = rectangleF.Width;
		RectangleF rectangleF2 = Shape.GetBounds();
		float height = rectangleF2.Height;
		if (Shape.Adjustments.Items.Count > 0)
		{
			size = Convert.ToSingle(((PathCommand2)Shape.Adjustments.Items[0]).GetValue());
		}
		else
		{
			size = 1736f;
		}
		float num4;
		if (num3 <= height)
		{
			num4 = num3;
		}
		else
		{
			num4 = height;
		}
		// The inset scales with the smaller side. For bounds 216 by 100 with no adjustment, num =
		// 1736 * 100 / 21600 = 8.04.
		float num = size * num4 / 21600f;
		if (!Shape.GetLine().IsHidden())
		{
			// With line width 1, the rectangle shrinks by (8.04 + 16) / 2 = 12.02 on each
			// horizontal side and by 8 on each vertical side. A hidden line skips all shrinking,
			// including the brace inset.
			rect.Inflate(-((num + Shape.GetLine().GetWidth() * 16f) / 2f), -(Shape.GetLine().GetWidth() * 16f / 2f));
		}
		// The font-based indent is applied on only one side, chosen by horizontal alignment.
		float num2 = BrushFactory2.MeasureIndent(Shape.GetFont());
		switch (Shape.GetHorizontalAlignment())
		{
		// Left and Justify move the text start right, keeping the width; General and Right narrow
		// the width instead. Other alignments get no indent.
		case TokenKind7.Left:
		case TokenKind7.Justify:
			rect.X += num2;
			break;
		case TokenKind7.General:
		case TokenKind7.Right:
			rect.Width -= num2;
			break;
		}
		BrushFactory2.DrawText(Canvas, Shape, rect, Shape.GetText(), Shape.GetTextColor(), Shape.GetFont(), Shape.GetTextDirection(), Shape.GetHorizontalAlignment(), Shape.GetVerticalAlignment());
	}
}
