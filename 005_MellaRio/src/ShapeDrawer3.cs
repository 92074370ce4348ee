/*
 * Draws a preset bent arrow from static tables in a 21600 by 21600 coordinate space. The draw
 * method prepares the canvas and turns the shape's adjustments into two values. It packs those
 * with the static vertex, segment, guide, text-rectangle and connection-site tables into a
 * ShapeGeometry3. A PresetShape5 built from that geometry is rotated and drawn into the shape's
 * bounds, then the base class renders the content. The static constructor fills the tables once
 * for all instances.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class ShapeDrawer3 : ShapeRenderer3
{
	internal const int UnsetValue = int.MinValue;

	private static readonly Point[] vertices;

	private static readonly ushort[] segmentInfo;

	private static readonly Point[] connectionSites;

	private static readonly ShapeGuide[] guides;

	private static readonly TextRect[] textRects;

	private static readonly DataValidationType[] connectionSiteDirections;

	/// <summary>
	/// The instance keeps whatever the last draw with adjustments wrote here, so a later draw with
	/// none reuses it.
	/// </summary>
	private int[] adjustValues = new int[2]
	{
		15100,
		2900
	};

	internal ShapeDrawer3(RenderContext2 context, float x, float y, ShapeStyle style)
		: base(context, x, y, style)
	{
	}

	internal override void __n5feceb66ffc86f38d952786c()
	{
		// Bounds are truncated to whole units.
		int left = (int)Shape.autk();
		int top = (int)Shape.autm();
		int width = (int)Shape.auth();
		int height = (int)Shape.autj();
		RectangleF location = new RectangleF(left, top, width, height);
		Canvas.__n8527a891e224136950ff32ca();
		Canvas.__n5feceb66ffc86f38d952786c(SmoothingMode.AntiAlias);
		int adjust1 = 0;
		int adjust2 = 0;
		// Adjustments are matched by yaa() id: 327 feeds the first value, 328 the second, and
		// 15100 or 2900 fills in a missing one.
		if (Shape.ausx.agtn.Count > 0)
		{
			int count = Shape.ausx.agtn.Count;
			// A single adjustment whose id is neither 327 nor 328 leaves both values at 0.
			if (count == 1)
			{
				if (((ShapeAdjustment)Shape.ausx.agtn[0]).yaa() == 327)
				{
					adjust1 = Convert.ToInt32(((ShapeAdjustment)Shape.ausx.agtn[0]).xzz());
					// The second default here is 2900, the same as the field's initial default.
					adjust2 = 2900;
				}
				else if (((ShapeAdjustment)Shape.ausx.agtn[0]).yaa() == 328)
				{
					adjust1 = 15100;
					adjust2 = Convert.ToInt32(((ShapeAdjustment)Shape.ausx.agtn[0]).xzz());
				}
			}
			else if (count == 2)
			{
				if (((ShapeAdjustment)Shape.ausx.agtn[0]).yaa() == 327 && ((ShapeAdjustment)Shape.ausx.agtn[1]).yaa() == 328)
				{
					adjust1 = Convert.ToInt32(((ShapeAdjustment)Shape.ausx.agtn[0]).xzz());
					adjust2 = Convert.ToInt32(((ShapeAdjustment)Shape.ausx.agtn[1]).xzz());
				}
				else if (((ShapeAdjustment)Shape.ausx.agtn[0]).yaa() == 327 && ((ShapeAdjustment)Shape.ausx.agtn[1]).yaa() == 329)
				{
					adjust1 = Convert.ToInt32(((ShapeAdjustment)Shape.ausx.agtn[0]).xzz());
					adjust2 = 2900;
				}
				else if (((ShapeAdjustment)Shape.ausx.agtn[0]).yaa() == 328 && ((ShapeAdjustment)Shape.ausx.agtn[1]).yaa() == 329)
				{
					adjust1 = 15100;
					adjust2 = Convert.ToInt32(((ShapeAdjustment)Shape.ausx.agtn[0]).xzz());
				}
			}
			else
			{
				adjust1 = 15100;
				adjust2 = 2900;
			}
			adjustValues = new int[2] { adjust1, adjust2 };
		}
		// Both int.MinValue arguments equal UnsetValue.
		ShapeGeometry3 geometry = new ShapeGeometry3(vertices, segmentInfo, guides, adjustValues, textRects, 21600, 21600, int.MinValue, int.MinValue, connectionSites, connectionSiteDirections);
		// When Shape.auts().xzw() is true, xzu is given white before that object's xzv() is passed
		// to the shape.
		if (Shape.auts().xzw())
		{
			Shape.auts().xzu(Color.White);
		}
		PresetShape5 presetShape = new PresetShape5(ShapeKind3.BentArrow, left, top, width, height, Shape.autt().ayfd(), Shape.autt().ayfh(), Shape.auts().xzv(), geometry);
		presetShape.Rotation((float)Shape.autp());
		presetShape.Draw(Canvas, Shape, location);
		// Runs only after the shape has been drawn.
		base.RenderContent();
	}

	static ShapeDrawer3()
	{
		// Values near int.MinValue are passed unchanged to ShapeGeometry3 along with the plain
		// coordinates.
		vertices = new Point[11]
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
		segmentInfo = new ushort[7]
		{
			1,
			43009,
			6,
			42753,
			1,
			24576,
			32768
		};
		connectionSites = new Point[4]
		{
			new Point(int.MinValue, 0),
			new Point(int.MinValue, 12158),
			new Point(-2147483645, 21600),
			new Point(21600, 6079)
		};
		// The first two guides name 327 and 328, the same ids the draw method matches on
		// adjustments.
		guides = new ShapeGuide[9]
		{
			new ShapeGuide(8192, 327, 0, 0),
			new ShapeGuide(8192, 328, 0, 0),
			new ShapeGuide(32768, 12158, 0, 328),
			new ShapeGuide(32768, 6079, 0, 328),
			new ShapeGuide(8193, 1027, 2, 1),
			new ShapeGuide(32768, 21600, 0, 1030),
			new ShapeGuide(24576, 1032, 1031, 6079),
			new ShapeGuide(32768, 6079, 0, 328),
			new ShapeGuide(32768, 21600, 0, 327)
		};
		textRects = new TextRect[1]
		{
			new TextRect(12427, -2147483647, -2147483643, -2147483646)
		};
		// Four entries, the same count as connectionSites.
		connectionSiteDirections = new DataValidationType[4]
		{
			DataValidationType.Top,
			DataValidationType.Bottom,
			DataValidationType.Bottom,
			DataValidationType.Right
		};
	}
}
