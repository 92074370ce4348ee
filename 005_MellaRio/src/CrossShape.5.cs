/*
 * Builds the outline of a bent arrow with a head at each end, as one closed 12-point polygon
 * fitted to a bounding rectangle. Shaft width, head width and head length are scaled from the
 * shorter side of the box. They are read from the adjustment list hch.aqeu.mdt, or set to a
 * quarter each when that list is absent or empty. The value of hch.aqeh then picks one of four
 * mirrored layouts, which place the L-shaped shaft and its two heads in different corners.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

class CrossShape : ShapeBase
{
	internal CrossShape(RenderContext context, float first, float second, ShapeStyle style)
		: base(context, first, second, style)
	{
	}

	/// <summary>
	/// Returns a new path; every length is a share of the shorter side, so a wide box lengthens the
	/// shaft but does not enlarge the heads.
	/// </summary>
	internal override GraphicsPath __n5feceb66ffc86f38d952786c(RectangleF bounds)
	{
		var x = bounds.X;
		var y = bounds.Y;
		var w = bounds.Width;
		var h = bounds.Height;
		float shaftWidth;
		float headWidth;
		float headLength;
		// For a 200 by 100 box, size is 100 and each default length is 25.
		var size = Math.Min(w, h);
		// A null list and an empty list both take the quarter defaults, so index 0 is read only
		// when it exists.
		if (hch.aqeu == null || hch.aqeu.mdt.Count <= 0)
		{
			shaftWidth = size * 0.25f;
			headWidth = size * 0.25f;
			headLength = size * 0.25f;
		}
		else
		{
			// Adjustment values are read in hundred-thousandths, so 25000 gives a quarter of the
			// shorter side. A missing second or third entry keeps the quarter default.
			shaftWidth = size * (Convert.ToSingle(hch.aqeu.mdt[0]) / 100000f);
			headWidth = hch.aqeu.mdt.Count > 1 ? size * Convert.ToSingle(hch.aqeu.mdt[1]) / 100000f : size * 0.25f;
			headLength = hch.aqeu.mdt.Count > 2 ? size * Convert.ToSingle(hch.aqeu.mdt[2]) / 100000f : size * 0.25f;
		}

		var path = new GraphicsPath();
		// Each head is centred headWidth from the box edge, so the shaft's outer edge lies this
		// far in; with the defaults it is 25 - 12.5 = 12.5.
		var inset = headWidth - shaftWidth / 2f;
		var points = new PointF[12];
		switch (hch.aqeh)
		{
		// Here points[1] is an upward tip on the top edge, headWidth from the right, and points[7]
		// is a leftward tip on the left edge, headWidth above the bottom; the shaft bends at the
		// bottom right. In the 200 by 100 example these tips are (x+175, y) and (x, y+75).
		case 1:
			points[0] = new PointF(x + (w - 2f * headWidth), y + headLength);
			points[1] = new PointF(x + (w - headWidth), y);
			points[2] = new PointF(x + w, y + headLength);
			points[3] = new PointF(x + (w - inset), y + headLength);
			points[4] = new PointF(x + (w - inset), y + (h - inset));
			points[5] = new PointF(x + headLength, y + (h - inset));
			points[6] = new PointF(x + headLength, y + h);
			points[7] = new PointF(x, y + (h - headWidth));
			points[8] = new PointF(x + headLength, y + (h - 2f * headWidth));
			points[9] = new PointF(x + headLength, y + (h - 2f * headWidth + inset));
			points[10] = new PointF(x + (w - 2f * headWidth + inset), y + (h - 2f * headWidth + inset));
			points[11] = new PointF(x + (w - 2f * headWidth + inset), y + headLength);
			break;
		// Reflects case 1 top to bottom: the right head points down, and the left head sits
		// headWidth below the top.
		case 2:
			points[0] = new PointF(x + (w - 2f * headWidth), y + h - headLength);
			points[1] = new PointF(x + (w - headWidth), y + h);
			points[2] = new PointF(x + w, y + h - headLength);
			points[3] = new PointF(x + (w - inset), y + h - headLength);
			points[4] = new PointF(x + (w - inset), y + inset);
			points[5] = new PointF(x + headLength, y + inset);
			points[6] = new PointF(x + headLength, y);
			points[7] = new PointF(x, y + headWidth);
			points[8] = new PointF(x + headLength, y + 2f * headWidth);
			points[9] = new PointF(x + headLength, y + 2f * headWidth - inset);
			points[10] = new PointF(x + (w - 2f * headWidth + inset), y + 2f * headWidth - inset);
			points[11] = new PointF(x + (w - 2f * headWidth + inset), y + h - headLength);
			break;
		// Reflects case 2 left to right: the head on the left points down, and the head on the
		// right edge sits headWidth below the top.
		case 3:
			points[0] = new PointF(x + 2f * headWidth, y + h - headLength);
			points[1] = new PointF(x + headWidth, y + h);
			points[2] = new PointF(x, y + h - headLength);
			points[3] = new PointF(x + inset, y + h - headLength);
			points[4] = new PointF(x + inset, y + inset);
			points[5] = new PointF(x + w - headLength, y + inset);
			points[6] = new PointF(x + w - headLength, y);
			points[7] = new PointF(x + w, y + headWidth);
			points[8] = new PointF(x + w - headLength, y + 2f * headWidth);
			points[9] = new PointF(x + w - headLength, y + 2f * headWidth - inset);
			points[10] = new PointF(x + 2f * headWidth - inset, y + 2f * headWidth - inset);
			points[11] = new PointF(x + 2f * headWidth - inset, y + h - headLength);
			break;
		// Reflects case 1 left to right: one head points up at the top left, and one points right,
		// headWidth above the bottom.
		case 4:
			points[0] = new PointF(x + 2f * headWidth, y + headLength);
			points[1] = new PointF(x + headWidth, y);
			points[2] = new PointF(x, y + headLength);
			points[3] = new PointF(x + inset, y + headLength);
			points[4] = new PointF(x + inset, y + h - inset);
			points[5] = new PointF(x + w - headLength, y + h - inset);
			points[6] = new PointF(x + w - headLength, y + h);
			points[7] = new PointF(x + w, y + h - headWidth);
			points[8] = new PointF(x + w - headLength, y + h - 2f * headWidth);
			points[9] = new PointF(x + w - headLength, y + h - 2f * headWidth + inset);
			points[10] = new PointF(x + 2f * headWidth - inset, y + h - 2f * headWidth + inset);
			points[11] = new PointF(x + 2f * headWidth - inset, y + headLength);
			break;
		}

		// The polygon is closed automatically, so the last vertex does not repeat the first.
		path.AddPolygon(points);
		return path;
	}
}
