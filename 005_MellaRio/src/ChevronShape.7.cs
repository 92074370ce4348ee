/*
 * Draws a chevron shape by passing a table-driven geometry to the shared renderer, in the same
 * sequence as the arrow callout. The method reads position and size from GameApi as integers,
 * enables antialiasing, and overrides six default adjustment values with any guide entries whose
 * ids match. It then builds a ShapeGeometry3 from the static tables and these values and renders
 * it. The adjustValues field persists across calls and is reassigned only when guides exist.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class ChevronShape : AdjustableShapeBase
{
	internal ChevronShape(RenderContext3 context, float width, float height, ShapeStyle3 style) : base(context, width, height, style)
	{
	}

	internal override void __n5feceb66ffc86f38d952786c()
	{
		// The casts truncate, so fractional positions and sizes lose their fractions before
		// drawing.
		int left = (int)GameApi.asvk();
		int top = (int)GameApi.asvm();
		int width = (int)GameApi.asvh();
		int height = (int)GameApi.asvj();
		RectangleF bounds = new RectangleF((float)left, (float)top, (float)width, (float)height);
		GraphicsContext.__n8527a891e224136950ff32ca();
		GraphicsContext.__n5feceb66ffc86f38d952786c(SmoothingMode.AntiAlias);
		ArrayList guides = GameApi.asux.afec;
		// Three of these defaults are negative. They are restored on each call, so an omitted id
		// never keeps an earlier guide's value.
		int adjust1 = -10080;
		int adjust2 = 24300;
		int adjust3 = -3600;
		int adjust4 = 4050;
		int adjust5 = -1800;
		int adjust6 = 4050;
		// With no guides, the stored array from an earlier call, or the initializer, is used
		// unchanged.
		if (GameApi.asux.afec.Count > 0)
		{
			foreach (GuideEntry guide in guides)
			{
				// Ids 327 to 332 map to slots one to six, other ids are skipped, and a later
				// duplicate overwrites an earlier one.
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
				}
			}
			this.adjustValues = new int[]
			{
				adjust1,
				adjust2,
				adjust3,
				adjust4,
				adjust5,
				adjust6
			};
		}
		// The adjustment array here has six entries, while the pathSegments table lists ids 327 to
		// 334.
		ShapeGeometry3 geometry = new ShapeGeometry3(ChevronShape.vertices, ChevronShape.segmentInfo, ChevronShape.pathSegments, this.adjustValues, ChevronShape.textRectangles, 21600, 21600, int.MinValue, int.MinValue, ChevronShape.connectionSites);
		// This call runs before asvr().wqu() is read for the renderer on the line below.
		if (GameApi.asvr().wqv())
		{
			GameApi.asvr().wqt(Color.White);
		}
		ShapeRenderer2 renderer = new ShapeRenderer2(ShapeKind2.Chevron, left, top, width, height, GameApi.asvs().awfz(), GameApi.asvs().awgd(), GameApi.asvr().wqu(), geometry);
		// The float overload is applied before the drawing overload receives the context and the
		// truncated bounds.
		renderer.algk((float)GameApi.asvo());
		renderer.algk(GraphicsContext, GameApi, bounds);
		base.__n6b86b273ff34fce19d6b804e();
	}

	internal const int MinCoordinate = -2147483648;

	/// <summary>
	/// The first five points walk the corners of the 0–21600 square back to the origin. The
	/// remaining entries lie outside that range and are read by ShapeGeometry3.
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
		new Point(Convert.ToInt32(-2147483644), 0),
		new Point(Convert.ToInt32(-2147483644), Convert.ToInt32(21600))
	};

	private static readonly ushort[] segmentInfo = new ushort[]
	{
		4,
		24576,
		32784,
		2,
		43520,
		32768,
		1,
		43520,
		32803
	};

	/// <summary>
	/// These are the edge midpoints of the square, plus one out-of-range entry.
	/// </summary>
	private static readonly Point[] connectionSites = new Point[]
	{
		new Point(Convert.ToInt32(10800), 0),
		new Point(0, Convert.ToInt32(10800)),
		new Point(Convert.ToInt32(10800), Convert.ToInt32(21600)),
		new Point(Convert.ToInt32(21600), Convert.ToInt32(10800)),
		new Point(int.MinValue, -2147483647)
	};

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
	/// A single text area spans the full square.
	/// </summary>
	private static readonly TextRectangle[] textRectangles = new TextRectangle[]
	{
		new TextRectangle(0, 0, Convert.ToInt32(21600), Convert.ToInt32(21600))
	};

	private int[] adjustValues = new int[]
	{
		-10080,
		24300,
		-3600,
		4050,
		-1800,
		4050
	};
}
