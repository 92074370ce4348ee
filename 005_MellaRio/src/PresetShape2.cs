/*
 * Draws a preset outline from fixed tables on a 21600-by-21600 grid, scaled to the shape's
 * position and size. The static constructor fills the shared vertex, segment, connection-site,
 * guide and text-rectangle tables once. RenderShape collects up to eight adjustment values by id
 * and packs them with those tables into a ShapeGeometry3. A PresetShape5 then applies the rotation
 * and draws it, and the base RenderContent adds the text.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
class PresetShape2 : ShapeRenderer3 {
	internal const int MinimumInt = -2147483648;
	/// <summary>
	/// These are the eight values passed to the geometry. RenderShape replaces the array when the
	/// shape has any adjustments; otherwise the values already held here are used.
	/// </summary>
	private int[] adjustValues = new int[]{23400, 24400, 25200, 21600, 25200, 4050, 23400, 4050};
	private static readonly Point[] vertices;
	private static readonly ushort[] segmentInfo;
	private static readonly Point[] connectionSites;
	private static readonly ShapeGuide[] guides;
	private static readonly TextRect[] textRects;
	internal PresetShape2(RenderContext2 context, float width, float height, ShapeStyle style) : base(context, width, height, style) {
	}
	internal override void RenderShape() {
		ShapeGeometry3 geometry = default(ShapeGeometry3);
		int left;
		int top;
		int width;
		int height;
		RectangleF bounds;
		ArrayList adjustments;
		int adjust1;
		int adjust2;
		int adjust3;
		int adjust4;
		int adjust5;
		int adjust6;
		int adjust7;
		int adjust8;
		PresetShape5 preset;
		int[]     values;
		// Position and size are truncated to whole units before the bounds are built, so a width
		// of 120.9 becomes 120.
		left = (int)Shape.GetLeft();
		top = (int)Shape.GetTop();
		width = (int)Shape.GetWidth();
		height = (int)Shape.GetHeight();
		bounds = new RectangleF((float)left, (float)top, (float)width, (float)height);
		Canvas.ResetState();
		Canvas.SetSmoothingMode(SmoothingMode.AntiAlias);
		adjustments = Shape.Data.ShapeAdjustments;
		// Each local starts at the same default as adjustValues, so an id missing from the list
		// keeps its default. If an id appears twice, the later entry wins.
		adjust1 = 23400;
		adjust2 = 24400;
		adjust3 = 25200;
		adjust4 = 21600;
		adjust5 = 25200;
		adjust6 = 4050;
		adjust7 = 23400;
		adjust8 = 4050;
		if (adjustments.Count > 0) {
			foreach (ShapeAdjustment adjustment in adjustments) {
				if (adjustment.GetId() == 327) {
					adjust1 = Convert.ToInt32(adjustment.GetValue());
				}
				else if (adjustment.GetId() == 328) {
					adjust2 = Convert.ToInt32(adjustment.GetValue());
				}
				else if (adjustment.GetId() == 329) {
					adjust3 = Convert.ToInt32(adjustment.GetValue());
				}
				else if (adjustment.GetId() == 330) {
					adjust4 = Convert.ToInt32(adjustment.GetValue());
				}
				else if (adjustment.GetId() == 331) {
					adjust5 = Convert.ToInt32(adjustment.GetValue());
				}
				else if (adjustment.GetId() == 332) {
					adjust6 = Convert.ToInt32(adjustment.GetValue());
				}
				else if (adjustment.GetId() == 333) {
					adjust7 = Convert.ToInt32(adjustment.GetValue());
				}
				else if (adjustment.GetId() == 334) {
					adjust8 = Convert.ToInt32(adjustment.GetValue());
				}
			}
			values = new int[8];
			values[0] = adjust1;
			values[1] = adjust2;
			values[2] = adjust3;
			values[3] = adjust4;
			values[4] = adjust5;
			values[5] = adjust6;
			values[6] = adjust7;
			values[7] = adjust8;
			adjustValues = values;
		}
		geometry = new ShapeGeometry3(vertices, segmentInfo, guides, adjustValues, textRects, 21600, 21600, int.MinValue, int.MinValue, connectionSites);
		// An automatic fill is changed to white on the shape itself before its colour is read for
		// the preset.
		if (Shape.GetFill().IsAutomatic()) {
			Shape.GetFill().SetColor(Color.White);
		}
		preset = new PresetShape5(ShapeKind3.AccentBorderCallout3, left, top, width, height, Shape.GetLine().GetColor(), Shape.GetLine().GetWidth(), Shape.GetFill().GetColor(), geometry);
		preset.Rotation((float)Shape.GetRotation());
		preset.Draw(Canvas, Shape, bounds);
		// The text is drawn last so it sits on top of the filled outline.
		base.RenderContent();
	}
	static PresetShape2() {
		vertices = new Point[]{new Point(0, 0), new Point(21600, 0), new Point(21600, 21600), new Point(0, 21600), new Point(0, 0), new Point(int.MinValue, -2147483647), new Point(-2147483646, -2147483645), new Point(-2147483644, -2147483643), new Point(-2147483642, -2147483641), new Point(-2147483642, 0), new Point(-2147483642, 21600)};
		segmentInfo = new ushort[]{4, 24576, 32768, 3, 43520, 32768, 1, 43520, 32803};
		connectionSites = new Point[]{new Point(10800, 0), new Point(0, 10800), new Point(10800, 21600), new Point(21600, 10800), new Point(int.MinValue, -2147483647)};
		// The guides carry the ids 327 to 334 that RenderShape matches, in the same order as
		// adjustValues.
		guides = new ShapeGuide[]{new ShapeGuide(8192, 327, 0, 0), new ShapeGuide(8192, 328, 0, 0), new ShapeGuide(8192, 329, 0, 0), new ShapeGuide(8192, 330, 0, 0), new ShapeGuide(8192, 331, 0, 0), new ShapeGuide(8192, 332, 0, 0), new ShapeGuide(8192, 333, 0, 0), new ShapeGuide(8192, 334, 0, 0)};
		textRects = new TextRect[]{new TextRect(0, 0, 21600, 21600)};
	}
}
