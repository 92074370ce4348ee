/*
 * Draws an arrow-callout shape by filling a table-driven geometry and handing it to a shared
 * renderer. The method reads position and size from GameApi, turns on antialiasing, and merges any
 * guide entries into eight adjustment slots by id. It then combines the static vertex, segment,
 * formula, text-area and connection-site tables with those slots into a ShapeGeometry3, and a
 * ShapeRenderer2 draws it into the truncated bounds. The adjustValues field carries state between
 * calls, because it is replaced only when guides are present.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class ArrowCalloutShape : AdjustableShapeBase
{
	internal ArrowCalloutShape(RenderContext3 context, float width, float height, ShapeStyle3 style) : base(context, width, height, style)
	{
	}

	internal override void __n5feceb66ffc86f38d952786c()
	{
		// Each cast truncates toward zero, so a left of 10.7 becomes 10, and bounds is built from
		// these truncated values rather than the originals.
		int left = (int)GameApi.asvk();
		int top = (int)GameApi.asvm();
		int width = (int)GameApi.asvh();
		int height = (int)GameApi.asvj();
		RectangleF bounds = new RectangleF((float)left, (float)top, (float)width, (float)height);
		// This call and the switch to antialiasing both happen before anything is drawn below.
		GraphicsContext.__n8527a891e224136950ff32ca();
		GraphicsContext.__n5feceb66ffc86f38d952786c(SmoothingMode.AntiAlias);
		ArrayList guides = GameApi.asux.afec;
		// These defaults match the field's initial array and are reset on every call, so a guide
		// list that omits an id gets the default rather than the value from the previous call.
		int adjust1 = 23400;
		int adjust2 = 24400;
		int adjust3 = 25200;
		int adjust4 = 21600;
		int adjust5 = 25200;
		int adjust6 = 4050;
		int adjust7 = 23400;
		int adjust8 = 4050;
		// With an empty guide list the field keeps the array it already holds, which on a first
		// call is the initializer at the bottom of the class.
		if (GameApi.asux.afec.Count > 0)
		{
			foreach (GuideEntry guide in guides)
			{
				// Guide ids 327 to 334 fill slots one to eight in order, and any other id is
				// ignored. A repeated id lets the later entry win. Convert.ToInt32 rounds a
				// fractional value to the nearest even integer at halves, so 2.5 gives 2.
				switch (guide.wqz())
				{
					case 327:
						adjust1 = Convert.ToInt32(guide.wqy());
						break;
					case 328:
						adjust2 = Convert.ToInt32(guide.wqy());
						break;
					case 329:
						adjust3 = Convert.ToInt32(guide.wqy());
						break;
					case 330:
						adjust4 = Convert.ToInt32(guide.wqy());
						break;
					case 331:
						adjust5 = Convert.ToInt32(guide.wqy());
						break;
					case 332:
						adjust6 = Convert.ToInt32(guide.wqy());
						break;
					case 333:
						adjust7 = Convert.ToInt32(guide.wqy());
						break;
					case 334:
						adjust8 = Convert.ToInt32(guide.wqy());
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
		// The width and height of 21600 give the extent that the static tables are written in, and
		// the two int.MinValue arguments are passed through as given.
		ShapeGeometry3 geometry = new ShapeGeometry3(ArrowCalloutShape.vertices, ArrowCalloutShape.segmentInfo, ArrowCalloutShape.pathSegments, this.adjustValues, ArrowCalloutShape.textRectangles, 21600, 21600, int.MinValue, int.MinValue, ArrowCalloutShape.connectionSites);
		if (GameApi.asvr().wqv())
		{
			GameApi.asvr().wqt(Color.White);
		}
		ShapeRenderer2 renderer = new ShapeRenderer2(ShapeKind2.ArrowCallout, left, top, width, height, GameApi.asvs().awfz(), GameApi.asvs().awgd(), GameApi.asvr().wqu(), geometry);
		// The float overload runs before the drawing overload, which takes the context, the API
		// object and the truncated bounds.
		renderer.algk((float)GameApi.asvo());
		renderer.algk(GraphicsContext, GameApi, bounds);
		base.__n6b86b273ff34fce19d6b804e();
	}

	internal const int MinCoordinate = -2147483648;

	/// <summary>
	/// The first five points trace the corners of the 0–21600 square and return to the start. Later
	/// entries are not plain coordinates and are read by ShapeGeometry3.
	/// </summary>
	private static readonly Point[] vertices = new Point[]
	{
		new Point(0, 0),
		new Point(Convert.ToInt32(21600), 0),
		new Point(Convert.ToInt32(21600), Convert.ToInt32(21600)),
		new Point(0, Convert.ToInt32(21600)),
		new Point(0, 0),
		new Point(int.MinValue, -2147483647),
		new Point(Convert.ToInt32(-2147483646), Convert.ToInt32(-2147483645)),
		new Point(Convert.ToInt32(-2147483644), Convert.ToInt32(-2147483643)),
		new Point(Convert.ToInt32(-2147483642), Convert.ToInt32(-2147483641)),
		new Point(Convert.ToInt32(-2147483642), 0),
		new Point(Convert.ToInt32(-2147483642), Convert.ToInt32(21600))
	};

	private static readonly ushort[] segmentInfo = new ushort[]
	{
		4,
		24576,
		32784,
		3,
		43520,
		32768,
		1,
		43520,
		32803
	};

	/// <summary>
	/// These are the midpoints of the top, left, bottom and right edges, followed by one entry
	/// outside the coordinate range.
	/// </summary>
	private static readonly Point[] connectionSites = new Point[]
	{
		new Point(Convert.ToInt32(10800), 0),
		new Point(0, Convert.ToInt32(10800)),
		new Point(Convert.ToInt32(10800), Convert.ToInt32(21600)),
		new Point(Convert.ToInt32(21600), Convert.ToInt32(10800)),
		new Point(int.MinValue, -2147483647)
	};

	/// <summary>
	/// There is one entry per guide id, 327 to 334, in the same order as the adjustment slots.
	/// </summary>
	private static readonly PathSegment[] pathSegments = new PathSegment[]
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

	/// <summary>
	/// A single text area covers the whole square.
	/// </summary>
	private static readonly TextRectangle[] textRectangles = new TextRectangle[]
	{
		new TextRectangle(0, 0, Convert.ToInt32(21600), Convert.ToInt32(21600))
	};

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
}
