/*
 * Draws a shape on a 21600 by 21600 unit grid from fixed static tables and eight adjustment
 * values. Draw reads the shape's guides for ids 327 to 334 to override the default adjustments. It
 * then combines the tables and adjustments into a ShapeGeometry3 and gives that, with the line and
 * fill settings, to a ShapeRenderer2 that renders with the shape's rotation. Finally it draws the
 * text.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class GeometryShape : AdjustableShapeBase
{
	/// <summary>
	/// This equals int.MinValue, the same literal that Draw passes twice to the ShapeGeometry3
	/// constructor.
	/// </summary>
	internal const int NoValue = -2147483648;

	/// <summary>
	/// The eight adjustment values, in the order of guide ids 327 to 334. Draw replaces the whole
	/// array whenever the shape has any guides and otherwise leaves the current contents as they
	/// are.
	/// </summary>
	private int[] adjustValues = new int[]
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

	private static readonly Point[] vertices;

	private static readonly ushort[] segmentInfo;

	private static readonly Point[] connectionPoints;

	private static readonly PathSegment[] formulas;

	private static readonly TextRectangle[] textRectangles;

	internal GeometryShape(RenderContext3 context, float left, float top, ShapeStyle3 style) : base(context, left, top, style)
	{
	}

	internal override void Draw()
	{
		int x = (int)this.GameApi.GetLeft();
		int y = (int)this.GameApi.GetTop();
		int width = (int)this.GameApi.GetWidth();
		int height = (int)this.GameApi.GetHeight();
		// Position and size are truncated to whole numbers before the bounds are built, so a left
		// of 10.7 becomes 10.
		RectangleF bounds = new RectangleF((float)x, (float)y, (float)width, (float)height);
		this.GraphicsContext.Save();
		this.GraphicsContext.SetSmoothingMode(SmoothingMode.AntiAlias);
		ArrayList guides = this.GameApi.Geometry.Guides;
		// Each local starts at its slot's fixed default and not at the field's current value. A
		// guide list that lacks an id therefore resets that slot to the default.
		int adjust1 = 23400;
		int adjust2 = 24400;
		int adjust3 = 25200;
		int adjust4 = 21600;
		int adjust5 = 25200;
		int adjust6 = 4050;
		int adjust7 = 23400;
		int adjust8 = 4050;
		if (guides.Count > 0)
		{
			foreach (GuideEntry guide in guides)
			{
				// Ids outside 327 to 334 are ignored, and if an id appears more than once the last
				// entry wins.
				switch (guide.GetId())
				{
				case 327:
					adjust1 = Convert.ToInt32(guide.GetValue());
					break;
				case 328:
					adjust2 = Convert.ToInt32(guide.GetValue());
					break;
				case 329:
					adjust3 = Convert.ToInt32(guide.GetValue());
					break;
				case 330:
					adjust4 = Convert.ToInt32(guide.GetValue());
					break;
				case 331:
					adjust5 = Convert.ToInt32(guide.GetValue());
					break;
				case 332:
					adjust6 = Convert.ToInt32(guide.GetValue());
					break;
				case 333:
					adjust7 = Convert.ToInt32(guide.GetValue());
					break;
				case 334:
					adjust8 = Convert.ToInt32(guide.GetValue());
					break;
				}
			}
			this.adjustValues = new int[]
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
		// The static tables and the current adjustments share one geometry on the 21600 by 21600
		// grid.
		ShapeGeometry3 geometry = new ShapeGeometry3(GeometryShape.vertices, GeometryShape.segmentInfo, GeometryShape.formulas, this.adjustValues, GeometryShape.textRectangles, 21600, 21600, -2147483648, -2147483648, GeometryShape.connectionPoints);
		// A default fill is set to white before the renderer reads the fill colour below.
		if (this.GameApi.GetFill().IsDefault())
		{
			this.GameApi.GetFill().SetColor(Color.White);
		}
		ShapeRenderer2 renderer = new ShapeRenderer2(ShapeKind2.AccentBorderCallout3, x, y, width, height, this.GameApi.GetLine().GetColor(), this.GameApi.GetLine().GetWidth(), this.GameApi.GetFill().GetColor(), geometry);
		renderer.SetRotation((float)this.GameApi.GetRotation());
		renderer.Render(this.GraphicsContext, this.GameApi, bounds);
		base.DrawText();
	}

	/// <summary>
	/// Runs once before first use and builds the tables that every instance shares. Coordinates are
	/// in the same 21600-unit grid that Draw passes to the geometry.
	/// </summary>
	static GeometryShape()
	{
		GeometryShape.vertices = new Point[]
		{
			new Point(0, 0),
			new Point(21600, 0),
			new Point(21600, 21600),
			new Point(0, 21600),
			new Point(0, 0),
			new Point(-2147483648, -2147483647),
			new Point(-2147483646, -2147483645),
			new Point(-2147483644, -2147483643),
			new Point(-2147483642, -2147483641),
			new Point(-2147483642, 0),
			new Point(-2147483642, 21600)
		};
		GeometryShape.segmentInfo = new ushort[]
		{
			4,
			24576,
			32768,
			3,
			43520,
			32768,
			1,
			43520,
			32803
		};
		GeometryShape.connectionPoints = new Point[]
		{
			new Point(10800, 0),
			new Point(0, 10800),
			new Point(10800, 21600),
			new Point(21600, 10800),
			new Point(-2147483648, -2147483647)
		};
		// Each entry carries one guide id from 327 to 334, in the same order as the adjustment
		// values.
		GeometryShape.formulas = new PathSegment[]
		{
			new PathSegment(8192, 327, 0, 0),
			new PathSegment(8192, 328, 0, 0),
			new PathSegment(8192, 329, 0, 0),
			new PathSegment(8192, 330, 0, 0),
			new PathSegment(8192, 331, 0, 0),
			new PathSegment(8192, 332, 0, 0),
			new PathSegment(8192, 333, 0, 0),
			new PathSegment(8192, 334, 0, 0)
		};
		// A single text rectangle that spans the whole grid.
		GeometryShape.textRectangles = new TextRectangle[]
		{
			new TextRectangle(0, 0, 21600, 21600)
		};
	}
}
