/*
 * Builds a closed 17-point badge outline inside the rectangle A_0. Up to three entries in
 * GaugeMetrics.atmn.aftx override default proportions for the head inset, body inset and head
 * length. The other measures are derived from those three, and GaugeMetrics.atmb decides whether
 * the head points up (1 or 4) or down (2 or 3). The points go into a new GraphicsPath as one
 * polygon.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class BadgeShape : ShapeBase2 {
	internal BadgeShape(RenderContext A_0, float A_1, float A_2, ShapeStyle2 A_3) : base(A_0, A_1, A_2, A_3) {

	}

	internal override GraphicsPath __n5feceb66ffc86f38d952786c(RectangleF A_0) {
		GraphicsPath path;
		float left = A_0.X;
		float top = A_0.Y;
		float shape_width = A_0.Width;
		float shape_height = A_0.Height;
		float bodyWidth = 0f;
		float headDepth = 0f;
		float halfGap = 0f;
		float headInset = 0f;
		float bodyInset = 0f;
		float headLength = 0f;
		// The entry count sets how many defaults are overridden; zero entries or more than three
		// leave all three defaults in place.
		int adjustCount = GaugeMetrics.atmn.aftx.Count;
		switch (adjustCount) {
			case 1: {
					// With one entry, its xfu() result picks the measure it replaces: 327 the head
					// inset, 328 the body inset, and any other value the head length. Each
					// override is xft() divided by 21600 as a fraction of width or height, so
					// 10800 on a width of 100 gives 50.
					if (((AdjustValue)GaugeMetrics.atmn.aftx[0]).xfu() == 327) {
						headInset = shape_width * (Convert.ToSingle(((AdjustValue)GaugeMetrics.atmn.aftx[0]).xft()) / 21600f);
						bodyInset = shape_width * 0.40097222f;
						headLength = shape_height * 0.28800926f;
					} else if (((AdjustValue)GaugeMetrics.atmn.aftx[0]).xfu() == 328) {
						headInset = shape_width * 0.29833335f;
						bodyInset = shape_width * Convert.ToSingle(((AdjustValue)GaugeMetrics.atmn.aftx[0]).xft()) / 21600f;
						headLength = shape_height * 0.28800926f;
					} else {
						headInset = shape_width * 0.29833335f;
						bodyInset = shape_width * 0.40097222f;
						headLength = shape_height * Convert.ToSingle(((AdjustValue)GaugeMetrics.atmn.aftx[0]).xft()) / 21600f;
					}
					break;
				}
			case 2: {
					// With two entries, only these three xfu() pairs are recognized; any other
					// pair leaves all three measures at zero.
					if (((AdjustValue)GaugeMetrics.atmn.aftx[0]).xfu() == 327 && ((AdjustValue)GaugeMetrics.atmn.aftx[1]).xfu() == 328) {
						headInset = shape_width * (Convert.ToSingle(((AdjustValue)GaugeMetrics.atmn.aftx[0]).xft()) / 21600f);
						bodyInset = shape_width * Convert.ToSingle(((AdjustValue)GaugeMetrics.atmn.aftx[1]).xft()) / 21600f;
						headLength = shape_height * 0.28800926f;
					} else if (((AdjustValue)GaugeMetrics.atmn.aftx[0]).xfu() == 327 && ((AdjustValue)GaugeMetrics.atmn.aftx[1]).xfu() == 329) {
						headInset = shape_width * (Convert.ToSingle(((AdjustValue)GaugeMetrics.atmn.aftx[0]).xft()) / 21600f);
						bodyInset = shape_width * 0.40097222f;
						headLength = shape_height * Convert.ToSingle(((AdjustValue)GaugeMetrics.atmn.aftx[1]).xft()) / 21600f;
					} else if (((AdjustValue)GaugeMetrics.atmn.aftx[0]).xfu() == 328 && ((AdjustValue)GaugeMetrics.atmn.aftx[1]).xfu() == 329) {
						headInset = shape_width * 0.29833335f;
						bodyInset = shape_width * Convert.ToSingle(((AdjustValue)GaugeMetrics.atmn.aftx[0]).xft()) / 21600f;
						headLength = shape_height * Convert.ToSingle(((AdjustValue)GaugeMetrics.atmn.aftx[1]).xft()) / 21600f;
					}
					break;
				}
			case 3: {
					// With three entries, xfu() is not checked and the entries are taken in order
					// as head inset, body inset and head length.
					headInset = shape_width * (Convert.ToSingle(((AdjustValue)GaugeMetrics.atmn.aftx[0]).xft()) / 21600f);
					bodyInset = shape_width * Convert.ToSingle(((AdjustValue)GaugeMetrics.atmn.aftx[1]).xft()) / 21600f;
					headLength = shape_height * Convert.ToSingle(((AdjustValue)GaugeMetrics.atmn.aftx[2]).xft()) / 21600f;
					break;
				}
			default: {
					// For a 100 by 100 rectangle, the defaults give a head inset of 29.83, a body
					// inset of 40.10 and a head length of 28.80.
					headInset = shape_width * 0.29833335f;
					bodyInset = shape_width * 0.40097222f;
					headLength = shape_height * 0.28800926f;
					break;
				}
		}

		// Continuing that example: bodyWidth 19.81 and halfGap 20.17, then tipInset 21.20,
		// halfBody 9.90, neck 18.90 and bodySide 40.10, which equals the body inset.
		bodyWidth = shape_width - bodyInset * 2f;
		headDepth = headLength;
		halfGap = (shape_width - headInset * 2f) / 2f;

		float tipInset = shape_width / 2f - headDepth;
		float shaftOffset = halfGap;
		float halfBody = bodyWidth / 2f;
		float neck = headDepth - bodyWidth / 2f;
		float bodySide = shape_width / 2f - halfBody;
		PointF[] points = new PointF[17];
		// An atmb value outside 1 to 4 leaves every point at (0,0).
		switch (GaugeMetrics.atmb) {
			case 1:
			case 4: {
					// From the head's left shoulder, the outline climbs to the apex at top center
					// and runs down the right body edge. It goes out to the right tip at full
					// width (point 7), along the bottom to the left tip (point 12) and back up the
					// left body edge. In the example, point 7 is (100, 71.20).
					points[0] = new PointF(left + tipInset, top + shaftOffset);
					points[1] = new PointF(left + shape_width / 2f, top);
					points[2] = new PointF(left + shape_width - tipInset, top + shaftOffset);
					points[3] = new PointF(left + shape_width - bodySide, top + shaftOffset);
					points[4] = new PointF(left + shape_width - bodySide, top + shape_height - neck - 2f * halfBody);
					points[5] = new PointF(left + shape_width - shaftOffset, top + shape_height - neck - 2f * halfBody);
					points[6] = new PointF(left + shape_width - shaftOffset, top + shape_height - 2f * neck - 2f * halfBody);
					points[7] = new PointF(left + shape_width, top + shape_height - neck - halfBody);
					points[8] = new PointF(left + shape_width - shaftOffset, top + shape_height);
					points[9] = new PointF(left + shape_width - shaftOffset, top + shape_height - neck);
					points[10] = new PointF(left + shaftOffset, top + shape_height - neck);
					points[11] = new PointF(left + shaftOffset, top + shape_height);
					points[12] = new PointF(left, top + shape_height - neck - halfBody);
					points[13] = new PointF(left + shaftOffset, top + shape_height - 2f * neck - 2f * halfBody);
					points[14] = new PointF(left + shaftOffset, top + shape_height - neck - 2f * halfBody);
					points[15] = new PointF(left + bodySide, top + shape_height - neck - 2f * halfBody);
					points[16] = new PointF(left + bodySide, top + shaftOffset);
					break;
				}
			case 2:
			case 3: {
					// The same outline mirrored top to bottom, with the apex at bottom center.
					// Because neck plus halfBody equals headDepth, y values such as top + 2 *
					// headDepth mirror the longer expressions used above.
					points[0] = new PointF(left + tipInset, top + shape_height - shaftOffset);
					points[1] = new PointF(left + shape_width / 2f, top + shape_height);
					points[2] = new PointF(left + shape_width - tipInset, top + shape_height - shaftOffset);
					points[3] = new PointF(left + shape_width - bodySide, top + shape_height - shaftOffset);
					points[4] = new PointF(left + shape_width - bodySide, top + neck + bodyWidth);
					points[5] = new PointF(left + shape_width - shaftOffset, top + neck + bodyWidth);
					points[6] = new PointF(left + shape_width - shaftOffset, top + 2f * headDepth);
					points[7] = new PointF(left + shape_width, top + headDepth);
					points[8] = new PointF(left + shape_width - shaftOffset, top);
					points[9] = new PointF(left + shape_width - shaftOffset, top + neck);
					points[10] = new PointF(left + shaftOffset, top + neck);
					points[11] = new PointF(left + shaftOffset, top);
					points[12] = new PointF(left, top + headDepth);
					points[13] = new PointF(left + shaftOffset, top + 2f * headDepth);
					points[14] = new PointF(left + shaftOffset, top + 2f * headDepth - neck);
					points[15] = new PointF(left + bodySide, top + 2f * headDepth - neck);
					points[16] = new PointF(left + bodySide, top + shape_height - shaftOffset);
					break;
				}
		}

		path = new GraphicsPath();
		path.AddPolygon(points);
		return path;
	}
}
