/*
 * Draws a table-defined shape with two adjust values. Where each value comes from depends on how
 * many guide entries GameApi.asux.afec holds and on the order in which their ids appear. The
 * chosen pair is stored in adjustValues and passed, with the static tables and one direction per
 * connection point, into a ShapeGeometry3. ShapeRenderer2 then draws it into the rectangle read
 * from GameApi before the base class makes its finishing call.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class CalloutShape : AdjustableShapeBase
{
	internal const int MinimumValue = -2147483648;

	internal CalloutShape(RenderContext3 context, float width, float height, ShapeStyle3 style) : base(context, width, height, style)
	{
	}

	internal override void __n5feceb66ffc86f38d952786c()
	{
		int x = (int)GameApi.asvk();
		int y = (int)GameApi.asvm();
		int width = (int)GameApi.asvh();
		int height = (int)GameApi.asvj();
		RectangleF dstRect = new RectangleF((float)x, (float)y, (float)width, (float)height);
		GraphicsContext.__n8527a891e224136950ff32ca();
		GraphicsContext.__n5feceb66ffc86f38d952786c(SmoothingMode.AntiAlias);
		// Zero is what any list that fits none of the cases below produces; e.g. a single entry
		// with id 329 yields {0, 0}.
		int adjust1 = 0;
		int adjust2 = 0;
		if (GameApi.asux.afec.Count > 0)
		{
			// Cases are chosen by count and by position rather than by id lookup, so the same ids
			// in another order can fall through to zeros; e.g. (328, 327) matches no pair below.
			int count = GameApi.asux.afec.Count;
			// A single guide sets one value, and the other gets a default: 2900 or 15100.
			if (count == 1)
			{
				GuideEntry first = (GuideEntry)GameApi.asux.afec[0];
				if (first.wqz() == 327)
				{
					adjust1 = Convert.ToInt32(first.wqy());
					adjust2 = 2900;
				}
				else if (first.wqz() == 328)
				{
					adjust1 = 15100;
					adjust2 = Convert.ToInt32(first.wqy());
				}
			}
			else if (count == 2)
			{
				GuideEntry first = (GuideEntry)GameApi.asux.afec[0];
				GuideEntry second = (GuideEntry)GameApi.asux.afec[1];
				if (first.wqz() == 327 && second.wqz() == 328)
				{
					// With 327 then 328, both values come from the list; e.g. 10000 and 5000 give
					// {10000, 5000}.
					adjust1 = Convert.ToInt32(first.wqy());
					adjust2 = Convert.ToInt32(second.wqy());
				}
				else if (first.wqz() == 327 && second.wqz() == 329)
				{
					// The value of the second entry, id 329, is not read here; only the first
					// entry sets adjust1.
					adjust1 = Convert.ToInt32(first.wqy());
					adjust2 = 2900;
				}
				else if (first.wqz() == 328 && second.wqz() == 329)
				{
					adjust1 = 15100;
					// The 328 entry's value becomes adjust2, and the 329 entry is again not read.
					adjust2 = Convert.ToInt32(first.wqy());
				}
			}
			else
			{
				// Three or more entries always restore the defaults, whatever their ids or values.
				adjust1 = 15100;
				adjust2 = 2900;
			}
			// The pair is stored only when the list is non-empty; an empty list keeps the previous
			// pair, which starts as {15100, 2900}.
			this.adjustValues = new int[]
			{
				adjust1,
				adjust2
			};
		}
		ShapeGeometry3 input = new ShapeGeometry3(CalloutShape.Vertices, CalloutShape.SegmentInfo, CalloutShape.Formulas, this.adjustValues, CalloutShape.TextRects, 21600, 21600, -2147483648, -2147483648, CalloutShape.ConnectionPoints, CalloutShape.ConnectionDirections);
		// This runs before asvr().wqu() is read for the renderer, so any change wqt makes is seen
		// there.
		if (GameApi.asvr().wqv())
		{
			GameApi.asvr().wqt(Color.White);
		}
		ShapeRenderer2 renderer = new ShapeRenderer2(ShapeKind2.BentArrow, x, y, width, height, GameApi.asvs().awfz(), GameApi.asvs().awgd(), GameApi.asvr().wqu(), input);
		// The float setting goes in before the drawing overload, so it affects this draw.
		renderer.algk((float)GameApi.asvo());
		renderer.algk(GraphicsContext, GameApi, dstRect);
		// The base finishing step runs only after the renderer has drawn.
		base.__n6b86b273ff34fce19d6b804e();
	}

	/// <summary>
	/// These are the same fallbacks the method uses: 15100 for adjust1 and 2900 for adjust2.
	/// </summary>
	private int[] adjustValues = new int[]
	{
		15100,
		2900
	};

	private static readonly Point[] Vertices = new Point[]
	{
		new Point(0, 21600),
		new Point(0, 12160),
		new Point(12427, -2147483647),
		new Point(int.MinValue, -2147483647),
		new Point(int.MinValue, 0),
		new Point(21600, 6079),
		new Point(int.MinValue, 12158),
		new Point(int.MinValue, -2147483646),
		new Point(12427, -2147483646),
		new Point(-2147483644, 12160),
		new Point(-2147483644, 21600)
	};

	private static readonly ushort[] SegmentInfo = new ushort[]
	{
		1,
		43009,
		6,
		42753,
		1,
		24576,
		32768
	};

	private static readonly Point[] ConnectionPoints = new Point[]
	{
		new Point(int.MinValue, 0),
		new Point(int.MinValue, 12158),
		new Point(-2147483645, 21600),
		new Point(21600, 6079)
	};

	private static readonly PathSegment[] Formulas = new PathSegment[]
	{
		new PathSegment(8192, 327, 0, 0),
		new PathSegment(8192, 328, 0, 0),
		new PathSegment(32768, 12158, 0, 328),
		new PathSegment(32768, 6079, 0, 328),
		new PathSegment(8193, 1027, 2, 1),
		new PathSegment(32768, 21600, 0, 1030),
		new PathSegment(24576, 1032, 1031, 6079),
		new PathSegment(32768, 6079, 0, 328),
		new PathSegment(32768, 21600, 0, 327)
	};

	private static readonly TextRectangle[] TextRects = new TextRectangle[]
	{
		new TextRectangle(12427, -2147483647, -2147483643, -2147483646)
	};

	/// <summary>
	/// There is one direction for each ConnectionPoints entry, in the same order; both arrays hold
	/// four entries.
	/// </summary>
	private static readonly PathCommand[] ConnectionDirections = new PathCommand[]
	{
		PathCommand.Top,
		PathCommand.Bottom,
		PathCommand.Bottom,
		PathCommand.Right
	};
}
