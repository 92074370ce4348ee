/*
 * Draws a preset shape either directly over its bounds or as a path built from the static geometry
 * tables. The render method reads up to two adjustments keyed 327, 328 or 329 and scales them
 * against the 21600-unit shape space. It stores them in adjustValues, then either strokes and
 * fills the bounds or hands the tables and adjustValues to a PresetShape5. Both branches end in
 * RenderContent, which places the text in a reduced rectangle inside the shape's text area.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class ArcShape6 : ShapeRenderer3
{
	internal const int NoValue = -2147483648;

	private static readonly Point[] Vertices;

	private static readonly ushort[] Segments;

	private static readonly Point[] ConnectionPoints;

	private static readonly ShapeGuide[] Guides;

	private static readonly TextRect[] TextRects;

	/// <summary>
	/// Defaults. These are replaced only when the shape carries adjustments, so with none the
	/// geometry path uses these values or those left by an earlier render.
	/// </summary>
	private int[] adjustValues = new int[2] { 1350, 25920 };

	internal ArcShape6(RenderContext2 context, float offsetX, float offsetY, ShapeStyle style)
		: base(context, offsetX, offsetY, style)
	{
	}

	internal override void __n5feceb66ffc86f38d952786c()
	{
		int left = (int)Shape.autk();
		int top = (int)Shape.autm();
		int width = (int)Shape.auth();
		int height = (int)Shape.autj();
		RectangleF bounds = new RectangleF((float)left, (float)top, (float)width, (float)height);
		Canvas.__n8527a891e224136950ff32ca();
		Canvas.__n5feceb66ffc86f38d952786c(SmoothingMode.AntiAlias);
		// These stay zero when there are no adjustments, which forces the geometry branch below.
		int adjustX = 0;
		int adjustY = 0;
		if (Shape.ausx.agtn.Count > 0)
		{
			int count = Shape.ausx.agtn.Count;
			// With one entry, id 327 gives the first value and 328 the second, and the other value
			// falls back to its default. Any other id leaves both at zero.
			if (count == 1)
			{
				ShapeAdjustment first = (ShapeAdjustment)Shape.ausx.agtn[0];
				if (first.yaa() == 327)
				{
					adjustX = Convert.ToInt32(first.xzz());
					adjustY = 25920;
				}
				else if (first.yaa() == 328)
				{
					adjustX = 1350;
					adjustY = Convert.ToInt32(first.xzz());
				}
			}
			else if (count == 2)
			{
				// Two entries are matched only in these id orders. With 329 second, only the first
				// entry's value is used, and an unmatched pair stores zeros.
				ShapeAdjustment first = (ShapeAdjustment)Shape.ausx.agtn[0];
				ShapeAdjustment second = (ShapeAdjustment)Shape.ausx.agtn[1];
				if (first.yaa() == 327 && second.yaa() == 328)
				{
					adjustX = Convert.ToInt32(first.xzz());
					adjustY = Convert.ToInt32(second.xzz());
				}
				else if (first.yaa() == 327 && second.yaa() == 329)
				{
					adjustX = Convert.ToInt32(first.xzz());
					adjustY = 25920;
				}
				else if (first.yaa() == 328 && second.yaa() == 329)
				{
					adjustX = 1350;
					adjustY = Convert.ToInt32(first.xzz());
				}
			}
			else
			{
				adjustX = 1350;
				adjustY = 25920;
			}
			adjustValues = new int[2] { adjustX, adjustY };
		}
		// Adjustments are fractions of 21600. For example, 1350 on a width of 200 gives 12.5,
		// while the default 25920 gives 1.2 times the height, which fails the bounds test below.
		float scaledX = Math.Abs(bounds.Width * (adjustX / 21600f));
		float scaledY = Math.Abs(bounds.Height * (adjustY / 21600f));
		Pen pen = DrawingStyles.CreatePen(Shape.autt());
		// The direct branch needs both values positive and both scaled sizes inside the bounds;
		// otherwise the preset geometry draws the shape.
		if (adjustX > 0 && adjustY > 0 && scaledX <= bounds.Width && scaledY <= bounds.Height)
		{
			if (!Shape.autt().ayfa())
			{
				Canvas.__n5feceb66ffc86f38d952786c(pen, bounds);
			}
			if (!Shape.auts().xzt())
			{
				GraphicsPath path = new GraphicsPath();
				path.AddRectangle(bounds);
				Brush brush = DrawingStyles.CreatePathBrush(Shape.auts(), path);
				Canvas.__n5feceb66ffc86f38d952786c(brush, bounds);
			}
			RenderContent();
			return;
		}
		ShapeGeometry3 geometry = new ShapeGeometry3(Vertices, Segments, Guides, adjustValues, TextRects, 21600, 21600, int.MinValue, int.MinValue, ConnectionPoints);
		// When xzw() holds, the fill is set to white before its colour is read into the preset.
		if (Shape.auts().xzw())
		{
			Shape.auts().xzu(Color.White);
		}
		PresetShape5 preset = new PresetShape5(ShapeKind3.WedgeEllipseCallout, left, top, width, height, Shape.autt().ayfd(), Shape.autt().ayfh(), Shape.auts().xzv(), geometry);
		preset.Rotation((float)Shape.autp());
		preset.Draw(Canvas, Shape, bounds);
		RenderContent();
	}

	internal override void RenderContent()
	{
		Canvas.__n4e07408562bedb8b60ce05c1();
		RectangleF area = Shape.autr();
		// The text area is shifted right and down by a quarter of its size and takes half its
		// width and height.
		float x = area.X + Shape.autr().Width / 4f;
		float y = Shape.autr().Y + Shape.autr().Height / 4f;
		RectangleF textArea = new RectangleF(x, y, Shape.autr().Width / 2f, Shape.autr().Height / 2f);
		if (!Shape.autt().ayfa())
		{
			// Unless ayfa() holds, the rectangle shrinks by half of ayfh() on every side, so a
			// 100-wide area with ayfh() of 4 becomes 96 wide.
			textArea.Inflate(-(Shape.autt().ayfh() / 2f), -(Shape.autt().ayfh() / 2f));
		}
		float spacing = DrawingStyles.GetFontSpacing(Shape.autu());
		// Left and Distributed move the text right by the font spacing, while General and Right
		// narrow it by the same amount.
		if (Shape.autw() == ShapeKind2.Left || Shape.autw() == ShapeKind2.Distributed)
		{
			textArea.X += spacing;
		}
		else if (Shape.autw() == ShapeKind2.General || Shape.autw() == ShapeKind2.Right)
		{
			textArea.Width -= spacing;
		}
		textArea.X += (float)Shape.aute().aenp();
		textArea.Y += (float)Shape.aute().aenr();
		DrawingStyles.DrawTextInRect(Canvas, Shape, textArea, Shape.auti(), Shape.autz(), Shape.autu(), Shape.autv(), Shape.autw(), Shape.autx());
	}

	static ArcShape6()
	{
		Vertices = new Point[5]
		{
			new Point(0, 0),
			new Point(21600, 21600),
			new Point(int.MinValue, -2147483647),
			new Point(-2147483646, -2147483645),
			new Point(-2147483644, -2147483643)
		};
		Segments = new ushort[4] { 46340, 1, 24576, 32768 };
		// These are points in the 21600 space: the four edge midpoints, plus four points at 3160
		// or 18440 on both axes.
		ConnectionPoints = new Point[9]
		{
			new Point(10800, 0),
			new Point(3160, 3160),
			new Point(0, 10800),
			new Point(3160, 18440),
			new Point(10800, 21600),
			new Point(18440, 18440),
			new Point(21600, 10800),
			new Point(18440, 3160),
			new Point(-2147483644, -2147483643)
		};
		Guides = new ShapeGuide[15]
		{
			new ShapeGuide(16384, 10800, 1030, 0),
			new ShapeGuide(16384, 10800, 1031, 0),
			new ShapeGuide(16384, 10800, 1032, 0),
			new ShapeGuide(16384, 10800, 1033, 0),
			new ShapeGuide(8192, 327, 0, 0),
			new ShapeGuide(8192, 328, 0, 0),
			new ShapeGuide(16393, 10800, 1034, 0),
			new ShapeGuide(16394, 10800, 1034, 0),
			new ShapeGuide(16393, 10800, 1035, 0),
			new ShapeGuide(16394, 10800, 1035, 0),
			new ShapeGuide(8206, 1036, 0, 11),
			new ShapeGuide(8206, 1036, 11, 0),
			new ShapeGuide(24584, 1038, 1037, 0),
			new ShapeGuide(8192, 327, 0, 10800),
			new ShapeGuide(8192, 328, 0, 10800)
		};
		// One text box spanning 3200 to 18400 on both axes of the 21600 space.
		TextRects = new TextRect[1]
		{
			new TextRect(new Point(3200, 3200), new Point(18400, 18400))
		};
	}
}
