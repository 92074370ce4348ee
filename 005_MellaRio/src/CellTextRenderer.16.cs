/*
 * Draws one text label for each entry of cell.aqmn, spaced evenly along a line whose two end
 * points come from Geometry.ajxe, and then draws the axis line. A vertical offset, rotateY, is
 * first derived from three values of area.akbg(). The line is then passed to afxi, and for
 * AxisKind2.Low the label line itself is moved by that offset. GetDateDifference decides how many
 * equal steps the line is cut into. Each label's box depends on the marker mode, the slope of the
 * line and the side of the line the labels sit on.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct CellTextRenderer {

	private static void DrawDataLabels(RenderContext context, CellContext2 cell) {
		ChartArea area = cell.aqni();
		area.akbk();
		PointF[] points = Geometry.ajxe(area);
		double dis = 0;
		if (area.akbg().__n2c624232cdd221771294dfbb()) {
			dis = area.akbg().__nb17ef6d19c7a5b1ee83b907c() - area.akbg().__n5f9c4ab08cac7457e9111a30();
		}
		else {
			dis = area.akbg().__n5f9c4ab08cac7457e9111a30() - area.akbg().__nf5ca38f748a1d6eaf726b8a4();
		}
		// The offset is the fraction dis of the full span (b17 minus f5c), scaled by afti and
		// truncated. For example, b17=100, f5c=0, 5f9=25 with the flag off gives dis=25, and with
		// afti=200 that gives rotateY=(int)(0.25*200)=50.
		int rotateY = (int)(dis / (area.akbg().__nb17ef6d19c7a5b1ee83b907c() - area.akbg().__nf5ca38f748a1d6eaf726b8a4()) * area.akbk().afti());
		if (rotateY != 0) {
			cell.aqnk().afxi(points[0].X, points[0].Y - rotateY, points[1].X, points[1].Y - rotateY);
		}
		// This check is separate from the one above, so afxi can run twice: once on the shifted
		// line and once on the unshifted one.
		if (area.__n59e19706d51d39f66711c265() >= 0) {
			cell.aqnk().afxi(points[0].X, points[0].Y, points[1].X, points[1].Y);
		}
		// For Low, the points are moved too, so that every label box computed below follows the
		// shifted line.
		if (cell.__n6f4b6612125fb3a0daecd279() == AxisKind2.Low) {
			points[0].Y -= rotateY;
			points[1].Y -= rotateY;
		}
		area.akbe();
		LabelStyle font = cell.__ne7f6c011776e8db7cd330b54();
		ArrayList markers = area.akbe().omk();
		// erroY is the gap between the line and the label box; when an axis kind is set, aqnl and
		// aqns widen it.
		float erroY = cell.__ne7f6c011776e8db7cd330b54().__n5feceb66ffc86f38d952786c();
		if (cell.__n6f4b6612125fb3a0daecd279() != AxisKind2.None) {
			erroY += cell.aqnl() + cell.aqns();
		}
		double angle;
		// A vertical line gets π/2 directly so the slope never divides by zero. Otherwise angle
		// lies in [0, π/2), for example (0,0)-(100,-100) gives atan(1)=π/4.
		if (points[1].X == points[0].X) {
			angle = 1.5707963267948966;
		}
		else {
			angle = Math.Atan((double)Math.Abs((points[0].Y - points[1].Y) / (points[1].X - points[0].X)));
		}
		int width = (int)cell.__nb17ef6d19c7a5b1ee83b907c();
		int height = (int)cell.__nf5ca38f748a1d6eaf726b8a4();
		DateUnit dimension = cell.__nd4735e3a265e16eee03f5971();
		bool solidMarker;
		if (cell.__n5feceb66ffc86f38d952786c()) {
			solidMarker = true;
		}
		else {
			solidMarker = area.__ne29c9c180c6279b0b02abd6a();
		}

		int markerCount;
		// In solid mode, each label fills a whole step between two ticks, so one extra step is
		// counted. Otherwise labels are centred on the ticks, and a count of at least 1 keeps the
		// divisions below from dividing by zero.
		if (solidMarker) {
			markerCount = GetDateDifference(dimension, width, height, cell.aqni().__n7a61b53701befdae0eeeffae()) + 1;
		}
		else {
			markerCount = GetDateDifference(dimension, width, height, cell.aqni().__n7a61b53701befdae0eeeffae());
			if (markerCount == 0) {
				markerCount = 1;
			}
		}
		// The steps keep their sign, so a line running right-to-left or upward gives negative
		// offsets, and the placement below picks its edge from that sign.
		float offWidth = (float)(points[1].X - points[0].X) / markerCount;
		float offHeight = (float)(points[1].Y - points[0].Y) / markerCount;
		ArrayList nums = cell.aqmn;
		for (int i = 0; i < nums.Count; i++) {
			int num = i;
			// When the flag is set, the text comes from the reversed index while the position
			// still uses i. With 5 items, i=0 shows the entry at index 4.
			if (cell.__n2c624232cdd221771294dfbb()) {
				num = (nums.Count - 1) - i;
			}
			int category = Convert.ToInt32(cell.aqmn[i]);
			GetDateDifference(dimension, category, height, cell.aqni().__n7a61b53701befdae0eeeffae());
			string value = "";
			Color ware = font.__n6b86b273ff34fce19d6b804e();
			if (num < cell.aqmn.Count) {
				value = FormatCellValue(cell, cell.aqmn[num]);
				ware = TextFormatter3.xfy(cell.aqmn[num], font.__nd4735e3a265e16eee03f5971(), ware);
				// When this font flag is set and markers exist, the text and flag of the matching
				// marker replace the value and colour. A missing marker yields "" and false.
				if (font.__n4e07408562bedb8b60ce05c1()) {
					if (markers.Count > 0) {
						string text = "";
						bool isChanged = false;
						if (num < markers.Count) {
							text = ((Item)markers[num]).__nd4735e3a265e16eee03f5971();
						}
						if (num < markers.Count) {
							isChanged = ((Item)markers[num]).__n6b86b273ff34fce19d6b804e();
						}
						value = TextFormatter3.xfy(area.__n3d914f9348c9cc0ff8a79716(), cell.aqmn[num], text, isChanged);
						ware = TextFormatter3.xfy(cell.aqmn[num], text, ware);
					}
				}
			}
			// With no axis kind, the text is still formatted but nothing is drawn for the item.
			if (cell.__n6f4b6612125fb3a0daecd279() == AxisKind2.None) {
				continue;
			}
			// If neither placement branch below applies, the box stays zero-sized at the origin
			// and is still passed on for drawing.
			RectangleF point = new RectangleF(0f, 0f, 0f, 0f);
			if (solidMarker) {
				if (area.__n59e19706d51d39f66711c265() >= 0) {
					if (points[0].Y == points[1].Y) {
						// On a horizontal line, a negative step means the slot's left edge is the
						// next tick. For example, X0=200, offWidth=-40, i=0 gives X=160 and width
						// 40.
						point.X = (offWidth < 0) ? (points[0].X + (i + 1) * offWidth) : (points[0].X + i * offWidth);
						point.Y = points[0].Y + erroY;
						point.Width = Math.Abs(offWidth);
						point.Height = cell.aqmi;
					}
					else {
						// Lines of 45° or less keep the box at the step position. Steeper lines
						// move it sideways by erroY·sin(angle), to the left of the line (also
						// subtracting aqmh) when both steps share a sign.
						if (angle <= Math.PI / 4) {
							point.X = (offWidth < 0) ? (points[0].X + (i + 1) * offWidth) : (points[0].X + i * offWidth);
							point.Y = (offHeight > 0) ? (points[0].Y + (i + 1) * offHeight) : (points[0].Y + i * offHeight); point.Width = cell.aqmh; point.Height = cell.aqmi;
						}
						else {
							point.X = (offHeight > 0) ? (points[0].X + i * offWidth) : (points[0].X + (i + 1) * offWidth);
							point.X = offWidth * offHeight <= 0 ? (point.X + erroY * (float)Math.Sin(angle)) : (point.X - erroY * (float)Math.Sin(angle) - cell.aqmh);
							point.Y = offHeight > 0 ? (points[0].Y + i * offHeight) : (points[0].Y + (i + 1) * offHeight);
							// This centres the box within the vertical span of its step, scaled by
							// sin(angle).
							point.Y += (Math.Abs(offHeight) - cell.aqmi) * (float)Math.Sin(angle) / 2;
							point.Width = cell.aqmh;
							point.Height = cell.aqmi;
						}
					}
				}
				else if (dis != 0 && cell.__n6f4b6612125fb3a0daecd279() == AxisKind2.Low) {
					if (points[0].Y == points[1].Y) {
						point.X = (offWidth > 0) ? (points[0].X + i * offWidth) : (points[0].X + (i + 1) * offWidth);
						point.Y = points[0].Y - cell.aqmi - erroY;
						point.Width = cell.aqmh;
						point.Height = cell.aqmi;
					}
					else {
						if (angle <= Math.PI / 4) {
							point.X = (offWidth < 0) ? (points[0].X + (i + 1) * offWidth) : (points[0].X + i * offWidth);
							point.Y = (offHeight < 0) ? (points[0].Y + (i + 1) * offHeight) : (points[0].Y + i * offHeight); point.Y -= cell.aqmi; point.Width = cell.aqmh; point.Height = cell.aqmi;
						}
						else {
							point.X = (offHeight < 0) ? (points[0].X + i * offWidth) : (points[0].X + (i + 1) * offWidth);
							point.X = offWidth * offHeight >= 0 ? (point.X + erroY * (float)Math.Sin(angle)) : (point.X - erroY * (float)Math.Sin(angle) - cell.aqmh);
							point.Y = offHeight < 0 ? (points[0].Y + i * offHeight) : (points[0].Y + (i + 1) * offHeight);
							point.Y -= (Math.Abs(offHeight) - cell.aqmi) * (float)Math.Sin(angle) / 2; point.Y -= cell.aqmi; point.Width = cell.aqmh; point.Height = cell.aqmi;
						}
					}
				}
			}
			else {
				if (area.__n59e19706d51d39f66711c265() >= 0) {
					if (points[0].Y == points[1].Y) {
						// Each box spans half a step on both sides of tick i. For example, X0=0,
						// offWidth=50, i=2 gives X=75 and width 50, centred on 100.
						point.X = (offWidth < 0) ? (points[0].X + i * offWidth + offWidth / 2) : (points[0].X + i * offWidth - offWidth / 2);
						point.Y = points[0].Y + erroY;
						point.Width = Math.Abs(offWidth);
						point.Height = cell.aqmi;
					}
					else {
						if (angle <= Math.PI / 4) {
							point.X = points[0].X + i * offWidth - Math.Abs(offWidth) / 2;
							point.Y = points[0].Y + i * offHeight + erroY;
							point.Width = Math.Abs(offWidth);
							point.Height = cell.aqmi;
						}
						else {
							point.X = points[0].X + i * offWidth;
							point.X = offWidth * offHeight <= 0 ? (point.X + erroY * (float)Math.Sin(angle)) : (point.X - erroY * (float)Math.Sin(angle) - cell.aqmh);
							point.Y = points[0].Y + i * offHeight - cell.aqmi / 2f;
							point.Width = cell.aqmh;
							point.Height = cell.aqmi;
						}
					}
				}
				else if (dis != 0 && cell.__n6f4b6612125fb3a0daecd279() == AxisKind2.Low) {
					if (points[0].Y == points[1].Y) {
						point.X = (offWidth > 0) ? (points[0].X + i * offWidth - offWidth / 2) : (points[0].X + i * offWidth + offWidth / 2);
						point.Y = points[0].Y - cell.aqmi - erroY;
						point.Width = Math.Abs(offWidth);
						point.Height = cell.aqmi;
					}
					else {
						if (angle <= Math.PI / 4) {
							point.X = points[0].X + i * offWidth - Math.Abs(offWidth) / 2;
							point.Y = points[0].Y + i * offHeight; point.Y -= cell.aqmi + erroY; point.Width = Math.Abs(offWidth); point.Height = cell.aqmi;
						}
						else {
							point.X = (offHeight < 0) ? (points[0].X + i * offWidth) : (points[0].X + i * offWidth); point.X = offWidth * offHeight >= 0 ? (point.X + erroY * (float)Math.Sin(angle)) : (point.X - erroY * (float)Math.Sin(angle) - cell.aqmh); point.Y = points[0].Y + i * offHeight - cell.aqmi / 2f; point.Width = cell.aqmh; point.Height = cell.aqmi;
						}
					}
				}
			}
			// The box is rounded to whole pixels, and the text is centred in it both ways.
			DrawRotatedText(context, Rectangle.Round(point), value, font.__nef2d127de37b942baad06145(), font.__n19581e27de7ced00ff1ce50b(), ware, Alignment4.Center, Alignment4.Center);
		}
		// The axis line gets the same rotateY offset that was applied to the labels.
		DrawAxisLine(context, cell, rotateY);
	}
}
