/*
 * Draws a shape from fixed geometry tables laid out in a 21600 by 21600 space, placed in the
 * rectangle read from GameApi. The drawing method reads the guide entries in GameApi.asux.afec,
 * picks four adjust values by the entry ids 327 to 330, and keeps them in adjustValues so that a
 * later call with an empty list reuses them. Those values and the static vertex, segment, formula,
 * text and connection tables form a ShapeGeometry3, which ShapeRenderer2 draws before the base
 * class finishes the call.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Collections;

internal class BlockArrowShape : AdjustableShapeBase
{
	internal const int MinimumValue = -2147483648;

	internal BlockArrowShape(RenderContext3 context, float width, float height, ShapeStyle3 style) : base(context, width, height, style)
	{
	}

	internal override void __n5feceb66ffc86f38d952786c()
	{
		// The int casts drop any fractional part, so both the renderer and dstRect get whole-unit
		// bounds.
		int x = (int)GameApi.asvk();
		int y = (int)GameApi.asvm();
		int width = (int)GameApi.asvh();
		int height = (int)GameApi.asvj();
		RectangleF dstRect = new RectangleF((float)x, (float)y, (float)width, (float)height);
		GraphicsContext.__n8527a891e224136950ff32ca();
		// Anti-aliasing is set before anything is drawn, so the renderer's edges come out
		// smoothed.
		GraphicsContext.__n5feceb66ffc86f38d952786c(SmoothingMode.AntiAlias);
		ArrayList guides = GameApi.asux.afec;
		// These defaults stay for any id the list lacks; e.g. a list holding only id 328 with
		// value 20000 gives {-8280, 20000, -1800, 4050}.
		int adjust1 = -8280;
		int adjust2 = 24300;
		int adjust3 = -1800;
		int adjust4 = 4050;
		if (GameApi.asux.afec.Count > 0)
		{
			IEnumerator enumerator = guides.GetEnumerator();
			try
			{
				// Entries are matched by id, not by position, so their order only matters when an
				// id repeats: the last value read wins. Ids outside 327 to 330 are ignored.
				while (enumerator.MoveNext())
				{
					if (((GuideEntry)enumerator.Current).wqz() == 327)
					{
						adjust1 = Convert.ToInt32(((GuideEntry)enumerator.Current).wqy());
					}
					else if (((GuideEntry)enumerator.Current).wqz() == 330)
					{
						adjust4 = Convert.ToInt32(((GuideEntry)enumerator.Current).wqy());
					}
					else if (((GuideEntry)enumerator.Current).wqz() == 328)
					{
						adjust2 = Convert.ToInt32(((GuideEntry)enumerator.Current).wqy());
					}
					else if (((GuideEntry)enumerator.Current).wqz() == 329)
					{
						adjust3 = Convert.ToInt32(((GuideEntry)enumerator.Current).wqy());
					}
				}
			}
			finally
			{
				IDisposable disposable;
				// The enumerator is disposed only if it implements IDisposable, the same way
				// foreach handles it.
				if ((disposable = (enumerator as IDisposable)) != null)
				{
					disposable.Dispose();
				}
			}
			// The field is replaced only when the list is non-empty; an empty list keeps the
			// previous call's values, or the initial defaults.
			this.adjustValues = new int[]
			{
				adjust1,
				adjust2,
				adjust3,
				adjust4
			};
		}
		// The adjust values go in id order 327 to 330, the same order as the first four Formulas
		// entries.
		ShapeGeometry3 input = new ShapeGeometry3(BlockArrowShape.Vertices, BlockArrowShape.SegmentInfo, BlockArrowShape.Formulas, this.adjustValues, BlockArrowShape.TextRects, 21600, 21600, -2147483648, -2147483648, BlockArrowShape.ConnectionPoints);
		// This runs before asvr().wqu() is read below, so any change wqt makes is already in place
		// when the renderer is built.
		if (GameApi.asvr().wqv())
		{
			GameApi.asvr().wqt(Color.White);
		}
		ShapeRenderer2 renderer = new ShapeRenderer2(ShapeKind2.BorderCallout1, x, y, width, height, GameApi.asvs().awfz(), GameApi.asvs().awgd(), GameApi.asvr().wqu(), input);
		// The float setting is applied before the drawing overload runs, so it takes effect in
		// this draw.
		renderer.algk((float)GameApi.asvo());
		renderer.algk(GraphicsContext, GameApi, dstRect);
		base.__n6b86b273ff34fce19d6b804e();
	}

	/// <summary>
	/// These match the method's defaults, so a first call with no guides draws with them.
	/// </summary>
	private int[] adjustValues = new int[]
	{
		-8280,
		24300,
		-1800,
		4050
	};

	/// <summary>
	/// The first five points go round the four corners and back to (0, 0).
	/// </summary>
	private static readonly System.Drawing.Point[] Vertices = new System.Drawing.Point[]
	{
		new System.Drawing.Point(0, 0),
		new System.Drawing.Point(21600, 0),
		new System.Drawing.Point(21600, 21600),
		new System.Drawing.Point(0, 21600),
		new System.Drawing.Point(0, 0),
		new System.Drawing.Point(int.MinValue, -2147483647),
		new System.Drawing.Point(-2147483646, -2147483645)
	};

	private static readonly ushort[] SegmentInfo = new ushort[]
	{
		4,
		24576,
		32768,
		1,
		43520,
		32768
	};

	private static readonly PathSegment[] Formulas = new PathSegment[]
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
	/// Each point sits at the middle of one edge, top, left, bottom and right; 10800 is half of
	/// 21600.
	/// </summary>
	private static readonly System.Drawing.Point[] ConnectionPoints = new System.Drawing.Point[]
	{
		new System.Drawing.Point(10800, 0),
		new System.Drawing.Point(0, 10800),
		new System.Drawing.Point(10800, 21600),
		new System.Drawing.Point(21600, 10800),
		new System.Drawing.Point(int.MinValue, -2147483647)
	};

	/// <summary>
	/// One text rectangle covers the whole 21600 by 21600 space.
	/// </summary>
	private static readonly TextRectangle[] TextRects = new TextRectangle[]
	{
		new TextRectangle(0, 0, 21600, 21600)
	};
}
