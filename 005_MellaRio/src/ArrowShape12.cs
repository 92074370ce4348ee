/*
 * Draws a preset shape from fixed geometry tables in a 21600 by 21600 coordinate space. The tables
 * are built once in the static constructor and shared by all instances. RenderContent merges the
 * shape's adjustment list into four adjust values, builds a ShapeGeometry3, and draws it through a
 * PresetShape5 at the shape's bounds and rotation.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Collections;

internal class ArrowShape12 : ShapeRenderer3
{
	internal const int UnsetValue = -2147483648;

	private static readonly Point[] Vertices;

	private static readonly ushort[] Segments;

	private static readonly Point[] ConnectionPoints;

	private static readonly ShapeGuide[] Guides;

	private static readonly TextRect[] TextRects;

	/// <summary>
	/// Holds this instance's adjust values; the defaults match the locals in RenderContent and stay
	/// in effect while the shape has no adjustments.
	/// </summary>
	private int[] adjustValues = new int[4] { -8280, 24300, -1800, 4050 };

	internal ArrowShape12(RenderContext2 context, float offsetX, float offsetY, ShapeStyle style)
		: base(context, offsetX, offsetY, style)
	{
	}

	internal override void RenderContent()
	{
		ShapeAdjustment adjustment = default(ShapeAdjustment);
		ArrayList adjustments = Shape.ausx.agtn;
		int adjust1 = -8280;
		int adjust2 = 24300;
		int adjust3 = -1800;
		int adjust4 = 4050;
		// The locals restart from the defaults on every call, so an id missing from the list takes
		// its default. Ids other than 327 to 330 are ignored, and a later entry overwrites an
		// earlier one with the same id. An empty list leaves adjustValues as it was.
		if (adjustments.Count > 0)
		{
			foreach (ShapeAdjustment item in adjustments)
			{
				adjustment = item;
				if (adjustment.yaa() == 327)
				{
					adjust1 = Convert.ToInt32(adjustment.xzz());
					continue;
				}
				if (adjustment.yaa() == 328)
				{
					adjust2 = Convert.ToInt32(adjustment.xzz());
					continue;
				}
				if (adjustment.yaa() == 329)
				{
					adjust3 = Convert.ToInt32(adjustment.xzz());
					continue;
				}
				if (adjustment.yaa() == 330)
				{
					adjust4 = Convert.ToInt32(adjustment.xzz());
				}
			}
			adjustValues = new int[4] { adjust1, adjust2, adjust3, adjust4 };
		}
		ShapeGeometry3 geometry = new ShapeGeometry3(Vertices, Segments, Guides, adjustValues, TextRects, 21600, 21600, int.MinValue, int.MinValue, ConnectionPoints);
		int left = (int)Shape.autk();
		int top = (int)Shape.autm();
		int width = (int)Shape.auth();
		int height = (int)Shape.autj();
		RectangleF textBoundRect = new RectangleF(left, top, width, height);
		Canvas.BeginDraw();
		Canvas.SetSmoothingMode(SmoothingMode.AntiAlias);
		if (Shape.auts().xzw())
		{
			Shape.auts().xzu(Color.White);
		}
		PresetShape5 presetShape = new PresetShape5(ShapeKind3.AccentBorderCallout1, left, top, width, height, Shape.autt().ayfd(), Shape.autt().ayfh(), Shape.auts().xzv(), geometry);
		// Rotation is set before Draw so the outline is drawn rotated; base.RenderContent runs
		// only after the shape is on the canvas.
		presetShape.Rotation((float)Shape.autp());
		presetShape.Draw(Canvas, Shape, textBoundRect);
		base.RenderContent();
	}

	static ArrowShape12()
	{
		// The first five vertices trace the 21600 square's corners back to the origin. The single
		// text rectangle covers that whole square. The first four connection points are the
		// midpoints of its top, left, bottom and right edges.
		Vertices = new Point[9]
		{
			new Point(0, 0),
			new Point(21600, 0),
			new Point(21600, 21600),
			new Point(0, 21600),
			new Point(0, 0),
			new Point(-2147483648, -2147483647),
			new Point(-2147483646, -2147483645),
			new Point(-2147483646, 0),
			new Point(-2147483646, 21600)
		};
		Segments = new ushort[9] { 4, 24576, 32768, 1, 43520, 32768, 1, 43520, 32803 };
		ConnectionPoints = new Point[5]
		{
			new Point(10800, 0),
			new Point(0, 10800),
			new Point(10800, 21600),
			new Point(21600, 10800),
			new Point(-2147483648, -2147483647)
		};
		// The guides reference ids 327 to 334; the first four are the adjustment ids read in
		// RenderContent.
		Guides = new ShapeGuide[8]
		{
			new ShapeGuide(8192, 327, 0, 0),
			new ShapeGuide(8192, 328, 0, 0),
			new ShapeGuide(8192, 329, 0, 0),
			new ShapeGuide(8192, 330, 0, 0),
			new ShapeGuide(8192, 331, 0, 0),
			new ShapeGuide(8192, 332, 0, 0),
			new ShapeGuide(8192, 333, 0, 0),
			new ShapeGuide(8192, 334, 0, 0)
		};
		TextRects = new TextRect[1]
		{
			new TextRect(0, 0, 21600, 21600)
		};
	}
}
