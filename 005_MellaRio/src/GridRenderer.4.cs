/*
 * Lays out one horizontal axis strip inside bounds: an axis segment, a label per item, ticks, and
 * grid connectors, then hands any grouped labels to LayoutStackedItems. LayoutItems picks the
 * label row from range.aqmj, splits bounds.Width into equal cells and walks the items once. For
 * each item it may draw a label, and every __nb7a56873cd771f2c446d369b() items it calls
 * DrawLeaderLine and DrawConnectors. DrawLeaderLine decides which side of axisPosition each tick
 * extends to. The label loop can write to the shared style object, so later items see those
 * changes.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct GridRenderer {
	internal static void LayoutItems(RenderContext context, AxisRange range, bool flipped, float axisPosition, Rectangle bounds, int itemCount, bool extraOption) {
		// Nothing is drawn when MathHelper.aduu reports true for bounds.
		if (MathHelper.aduu(bounds)) {
			return;
		}
		// This orientation value is drawn entirely by DrawItems, with no ticks or groups from
		// here.
		if (range.__n4e07408562bedb8b60ce05c1() == (Orientation3)2) {
			DrawItems(context, range, flipped, axisPosition, bounds);
			return;
		}
		range.aqnf().afxf(bounds.X, axisPosition, bounds.Right, axisPosition);
		float labelY = 0f;
		TextAlignment textAlign = (TextAlignment)9;
		float labelOffset = range.__ne7f6c011776e8db7cd330b54().__n5feceb66ffc86f38d952786c();
		// An aqmj of 0 means no labels: labelOffset gets no tick extras, no label is drawn in the
		// loop and the group step returns early.
		if (range.aqmj != 0) {
			labelOffset += range.aqng() + range.aqnn();
		}
		float baseY = 0f;
		// aqmj 1 places labels below bounds and 2 above it, where labelY also subtracts the label
		// height aqme. 3 places them at the axis, above it when flipped.
		if (range.aqmj == 1) {
			labelY = bounds.Bottom + labelOffset;
			baseY = bounds.Bottom + labelOffset;
		}
		else if (range.aqmj == 2) {
			textAlign = (TextAlignment)0;
			labelY = bounds.Y - labelOffset - range.aqme;
			baseY = bounds.Y - labelOffset;
		}
		else if (range.aqmj == 3) {
			if (flipped) {
				labelY = axisPosition - labelOffset - range.aqme;
				baseY = axisPosition - labelOffset;
				textAlign = (TextAlignment)0;
			}
			else {
				labelY = axisPosition + labelOffset;
				baseY = axisPosition + labelOffset;
			}
		}
		ChartArea area = range.aqnd();
		area.akaz();
		TextStyle2 style = range.__ne7f6c011776e8db7cd330b54();
		ArrayList items;
		ArrayList[] groups;
		if (range.aqne() == 0) {
			items = area.akaz().omi();
			groups = area.akaz().omm();
		}
		else {
			items = area.akaz().omk();
			groups = area.akaz().oml();
		}
		LabelItem firstItem = null;
		bool showLabels = true;
		if (items != null && items.Count > 0) {
			firstItem = (LabelItem)items[0];
			// When the first item has null or empty text, labels are turned off only if
			// __nc2356069e9d1e79ca9243781() is false and the label step is positive.
			if (!range.__nc2356069e9d1e79ca9243781() && range.__n535fa30d7e25dd8a49f15367() > 0
				&& (firstItem.__n5feceb66ffc86f38d952786c() == null || firstItem.__n5feceb66ffc86f38d952786c().Equals(""))) {
				showLabels = false;
			}
		}
		bool useItemText = false;
		if (style.__n4e07408562bedb8b60ce05c1() && items != null && items.Count > 0) {
			useItemText = true;
		}
		if (groups != null && groups.Length > 0 && items != null && items.Count > 0) {
			useItemText = true;
		}
		int divisions = 0;
		int count = itemCount;
		if (range.aqmm) {
			count = (int)range.__nb17ef6d19c7a5b1ee83b907c();
		}
		// With either flag set, each item owns a full cell and labels sit at cell centres.
		// Otherwise labels sit on the division points and one fewer division is used, with a
		// minimum of 1. Example: width 300 and 4 items give cellWidth 100, and the labels centre
		// on X, X+100, X+200 and X+300.
		if (range.__n5feceb66ffc86f38d952786c() || area.__ne29c9c180c6279b0b02abd6a()) {
			divisions = count;
		}
		else {
			divisions = count - 1;
			if (divisions == 0) {
				divisions = 1;
			}
		}
		double cellWidth = (double)bounds.Width / (double)divisions;
		SizeF maxLabelSize = new SizeF(range.aqmf, range.aqme);
		float lastTickX = -1f;
		float lastGridX = -1f;
		for (int index = 0; index < count; index++) {
			// For index 0 with cellWidth 100 in the unflagged case, cellOffset = 100 - 50 = 50.
			// That makes labelX = X and centres the label rectangle on X.
			double cellOffset = (index + 1) * cellWidth;
			if (!range.__n5feceb66ffc86f38d952786c() && !range.aqnd().__ne29c9c180c6279b0b02abd6a()) {
				cellOffset -= cellWidth / 2d;
			}
			float tickX;
			float cellStart;
			float labelX;
			// When __n2c624232cdd221771294dfbb() is true, every position is mirrored, measured
			// leftward from the right edge of bounds.
			if (range.__n2c624232cdd221771294dfbb()) {
				tickX = (float)(bounds.X + bounds.Width - (index + 1) * cellWidth);
				cellStart = (float)(bounds.X + bounds.Width - cellOffset);
				labelX = (float)(bounds.X + bounds.Width - cellOffset + cellWidth / 2d);
			}
			else {
				tickX = (float)(bounds.X + (index + 1) * cellWidth);
				cellStart = (float)(bounds.X + cellOffset - cellWidth);
				labelX = (float)(bounds.X + cellOffset - cellWidth / 2d);
			}
			// A label is drawn only for every __n535fa30d7e25dd8a49f15367()th index, and only
			// while a value exists in aqmi.
			if (range.aqmj != 0 && index % range.__n535fa30d7e25dd8a49f15367() == 0 && index < range.aqmi.Count && showLabels) {
				string text;
				Color color = style.__n6b86b273ff34fce19d6b804e();
				if (useItemText) {
					string format = index < items.Count ? ((LabelItem)items[index]).__nd4735e3a265e16eee03f5971() : "";
					bool linked = index < items.Count ? ((LabelItem)items[index]).__n6b86b273ff34fce19d6b804e() : false;
					text = TextFormatter2.xfv(area.__n3d914f9348c9cc0ff8a79716(), range.aqmi[index], format, linked);
					color = TextFormatter2.xfv(range.aqmi[index], format, color);
				}
				else {
					text = FormatCellValue(range, range.aqmi[index]);
					color = TextFormatter2.xfv(range.aqmi[index], style.__nd4735e3a265e16eee03f5971(), color);
				}
				// The label height is capped by the measured text height. For example, aqme 20
				// with a measured height of 14 gives 14.
				float labelHeight = range.aqme;
				Size measured = TextMeasurer2.afsj(context, text, style.__nef2d127de37b942baad06145(), style.__n19581e27de7ced00ff1ce50b(), maxLabelSize, (TextAlignment)1, (TextAlignment)1);
				if (measured.Height < range.aqme) {
					labelHeight = measured.Height;
				}
				RectangleF textRect = new RectangleF((float)(cellStart + cellWidth / 2d - range.aqmf / 2f), labelY, range.aqmf, labelHeight);
				// For angle magnitudes above 90 this writes to the shared style object, so the
				// change persists for later items and later calls.
				if (Math.Abs(style.__nef2d127de37b942baad06145()) > 90) {
					if (style.__nef2d127de37b942baad06145() == 1000) {
						style.__n6b86b273ff34fce19d6b804e(0);
					}
					else {
						style.__n6b86b273ff34fce19d6b804e(style.__nef2d127de37b942baad06145() % 90);
					}
				}
				if (style.__nef2d127de37b942baad06145() == 0 || style.__nef2d127de37b942baad06145() == 90 || style.__nef2d127de37b942baad06145() == -90) {
					TextAlignment horizontalAlign = (TextAlignment)1;
					TextAlignment verticalAlign = (TextAlignment)1;
					if (style.__nef2d127de37b942baad06145() == 90 || style.__nef2d127de37b942baad06145() == -90) {
						Size rotatedSize = TextMeasurer2.afsj(context, text, style.__nef2d127de37b942baad06145(), style.__n19581e27de7ced00ff1ce50b(), textRect.Size, horizontalAlign, verticalAlign);
						SizeF textSize = TextMeasurer2.afsi(context, text, style.__n19581e27de7ced00ff1ce50b(), new SizeF(textRect.Height, textRect.Width));
						RectangleF rotatedRect = new RectangleF((float)(cellStart + cellWidth / 2d - rotatedSize.Width / 2), labelY, rotatedSize.Width, rotatedSize.Height);
						// For vertical text the rectangle is shifted up by half the gap between
						// the rotated height and the unrotated text width. It is widened to the
						// text height plus 1 when it is narrower than its height.
						rotatedRect.Y -= (rotatedSize.Height - textSize.Width) / 2f;
						if (rotatedRect.Width < rotatedSize.Height) {
							rotatedRect.Width = textSize.Height + 1f;
						}
						DrawRotatedEllipsisText(context, Rectangle.Round(rotatedRect), text, style.__nef2d127de37b942baad06145(), style.__n19581e27de7ced00ff1ce50b(), color, horizontalAlign, verticalAlign);
					}
					else {
						DrawRotatedEllipsisText(context, Rectangle.Round(textRect), text, style.__nef2d127de37b942baad06145(), style.__n19581e27de7ced00ff1ce50b(), color, horizontalAlign, verticalAlign);
					}
				}
				else {
					// Any other angle is drawn around the point (labelX, baseY) instead of inside
					// textRect.
					DrawAngledLabel(area.__n5feceb66ffc86f38d952786c(), text, new PointF(labelX, baseY), new SizeF(range.aqmf, labelHeight), style.__nef2d127de37b942baad06145(), style.__n19581e27de7ced00ff1ce50b(), color, range.aqmw());
				}
			}
			// The first item also gets a tick at the starting edge of bounds and a connector half
			// a tick interval before it. That connector is drawn only when it falls strictly
			// inside bounds.
			if (index == 0) {
				float firstTickX = range.__n2c624232cdd221771294dfbb() ? bounds.Right : bounds.X;
				if (firstTickX >= bounds.X && firstTickX <= bounds.X + bounds.Width) {
					DrawLeaderLine(context, range, flipped, firstTickX, axisPosition, bounds);
				}
				float firstGridX = firstTickX;
				if (range.__n2c624232cdd221771294dfbb()) {
					firstGridX += (float)(cellWidth * range.__nb7a56873cd771f2c446d369b() / 2d);
				}
				else {
					firstGridX -= (float)(cellWidth * range.__nb7a56873cd771f2c446d369b() / 2d);
				}
				if (firstGridX > bounds.X && firstGridX < bounds.X + bounds.Width) {
					DrawConnectors(context, range, flipped, firstGridX, axisPosition, bounds);
				}
			}
			// Ticks and connectors are skipped if they land within half of
			// range.aqnf().__n6b86b273ff34fce19d6b804e() of the last one drawn. This prevents
			// overdraw when cells are narrow. The -1 start values let the first one through.
			if ((index + 1) % range.__nb7a56873cd771f2c446d369b() == 0) {
				if (tickX >= bounds.X && tickX <= bounds.X + bounds.Width
					&& Math.Abs(lastTickX - tickX) > range.aqnf().__n6b86b273ff34fce19d6b804e() / 2f) {
					DrawLeaderLine(context, range, flipped, tickX, axisPosition, bounds);
					lastTickX = tickX;
				}
				float gridX = tickX;
				if (range.__n2c624232cdd221771294dfbb()) {
					gridX += (float)(cellWidth * range.__nb7a56873cd771f2c446d369b() / 2d);
				}
				else {
					gridX -= (float)(cellWidth * range.__nb7a56873cd771f2c446d369b() / 2d);
				}
				if (gridX > bounds.X && gridX < bounds.X + bounds.Width
					&& Math.Abs(lastGridX - gridX) > range.aqnf().__n6b86b273ff34fce19d6b804e() / 2f) {
					DrawConnectors(context, range, flipped, gridX, axisPosition, bounds);
					lastGridX = gridX;
				}
			}
		}
		if (groups == null || groups.Length <= 0 || items == null || items.Count <= 0 || range.aqmj == 0) {
			return;
		}
		// The group rows start past one label row per group level plus one. For example, 2 groups
		// with labelOffset 10 give 30. The first item of groups[0] is read, so that group must be
		// non-empty.
		float groupHeight = (groups.Length + 1) * labelOffset;
		IList firstGroup = groups[0];
		LabelItem firstGroupItem = (LabelItem)firstGroup[0];
		string firstGroupText = TextFormatter2.xfv(area.__n3d914f9348c9cc0ff8a79716(), firstGroupItem.__n5feceb66ffc86f38d952786c(), firstGroupItem.__nd4735e3a265e16eee03f5971(), firstGroupItem.__n6b86b273ff34fce19d6b804e());
		Size groupTextSize = TextMeasurer2.afsj(range.aqnd().__n5feceb66ffc86f38d952786c(), firstGroupText, 0, style.__n19581e27de7ced00ff1ce50b(), bounds.Size, (TextAlignment)1, (TextAlignment)1);
		float groupBase = 0f;
		bool groupAbove = true;
		if (range.aqmj == 1) {
			labelY = bounds.Bottom + groupHeight + range.aqmd;
			groupBase = bounds.Bottom;
			groupAbove = false;
		}
		else if (range.aqmj == 2) {
			labelY = bounds.Y - groupHeight - range.aqmd;
			groupBase = bounds.Y;
			groupAbove = true;
		}
		else if (range.aqmj == 3) {
			if (flipped) {
				// At the axis, the measured group text height is subtracted from the offset, so
				// the rows sit one text height closer to the axis.
				labelY = axisPosition - groupHeight - range.aqmd + groupTextSize.Height;
				groupAbove = true;
			}
			else {
				labelY = axisPosition + groupHeight + range.aqmd - groupTextSize.Height;
				groupAbove = false;
			}
			groupBase = axisPosition;
		}
		float groupStart = range.__n2c624232cdd221771294dfbb() ? bounds.Right : bounds.X;
		LayoutStackedItems(context, groups, groupStart, labelY, labelOffset, groupAbove, range, cellWidth, style, textAlign, groupBase, bounds, extraOption);
	}
	/// <summary>
	/// Draws a tick of length range.aqng() at position. drawBefore covers the span from
	/// axisPosition - aqng() up to the axis, and drawAfter covers the span from the axis to
	/// axisPosition + aqng().
	/// </summary>
	private static void DrawLeaderLine(RenderContext context, AxisRange range, bool flipped, float position, float axisPosition, Rectangle bounds) {
		AxisRange source = SelectChildSource(range);
		bool drawBefore = false;
		bool drawAfter = false;
		// Alignment 0 draws both halves. Alignment 1 draws the before half, and 3 draws the after
		// half. flipped swaps the side, and source.aqml sets 1 to the after half and 3 to the
		// before half, with flipped swapping that too. Any other value draws nothing.
		switch (range.__n3fdba35f04dc8c462986c992()) {
		case (Alignment3)0:
			drawBefore = true;
			drawAfter = true;
			break;
		case (Alignment3)1:
			drawBefore = true;
			if (flipped) {
				drawBefore = false;
				drawAfter = true;
			}
			if (source.aqml) {
				if (flipped) {
					drawBefore = true;
					drawAfter = false;
				}
				else {
					drawBefore = false;
					drawAfter = true;
				}
			}
			break;
		case (Alignment3)3:
			drawAfter = true;
			if (flipped) {
				drawAfter = false;
				drawBefore = true;
			}
			if (source.aqml) {
				if (flipped) {
					drawBefore = false;
					drawAfter = true;
				}
				else {
					drawBefore = true;
					drawAfter = false;
				}
			}
			break;
		}
		if (drawBefore) {
			range.aqnf().afxf(position, axisPosition - range.aqng(), position, axisPosition);
		}
		if (drawAfter) {
			range.aqnf().afxf(position, axisPosition, position, axisPosition + range.aqng());
		}
	}
}
