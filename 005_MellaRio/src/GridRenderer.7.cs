/*
 * Draws category labels beside an axis whose orientation is not Vertical (Vertical axes go to
 * RenderRows). It picks a label column from the placement mode and splits the bounds height into
 * equal cells. At each step boundary it calls LayoutRun and DrawBorderedRows. It then hands
 * grouped labels to DrawColumnGroups, which calls DrawNestedLabels for child items. All
 * coordinates flow downward as plain floats derived from bounds, axisX and the axis sizes.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct GridRenderer {
	internal static void DrawRowItems(RenderContext context, AxisRange axis, bool isRightSide, float axisX, Rectangle bounds, int categoryCount) {
		if (MathHelper.aduu(bounds)) {
			return;
		}
		if (axis.__n4e07408562bedb8b60ce05c1() == Orientation3.Vertical) {
			RenderRows(context, axis, isRightSide, axisX, bounds);
			return;
		}
		axis.aqnf().afxf(axisX, (float)bounds.Y, axisX, (float)bounds.Bottom);
		ChartArea area = axis.aqnd();
		float labelX = 0f;
		float anchorX = 0f;
		// Gap between the axis and the label column, combining two axis measures and a style
		// measure; it is also reused as the spacing between group columns.
		float labelOffset = axis.aqng() + axis.aqnn() + axis.__ne7f6c011776e8db7cd330b54().__n5feceb66ffc86f38d952786c();
		float halfHeight = axis.aqmd / 2f;
		TextAlignment alignment = TextAlignment.Right;
		float labelExtent = 0f;
		// Only angles of 0 and ±90 set an extent, so labels at any other angle keep the side-based
		// default alignment.
		if (axis.__ne7f6c011776e8db7cd330b54().__nef2d127de37b942baad06145() == 0) {
			labelExtent = axis.aqmd;
		}
		else if (Math.Abs(axis.__ne7f6c011776e8db7cd330b54().__nef2d127de37b942baad06145()) == 90) {
			labelExtent = axis.aqmc;
		}
		// Labels whose extent exceeds 1.5 times the style's text height are centered instead of
		// edge-aligned.
		if (labelExtent > axis.__ne7f6c011776e8db7cd330b54().__n19581e27de7ced00ff1ce50b().Height * 1.5f) {
			alignment = TextAlignment.Center;
		}
		// Placement mode 1 puts labels left of bounds, 2 right of bounds, 3 beside axisX on the
		// side given by isRightSide, and 0 draws no labels or groups.
		if (axis.aqmj == 1) {
			labelX = bounds.X - axis.aqmf - labelOffset;
			anchorX = bounds.X - labelOffset;
		}
		else if (axis.aqmj == 2) {
			labelX = bounds.Right + labelOffset;
			anchorX = bounds.Right + labelOffset;
			alignment = TextAlignment.Left;
		}
		else if (axis.aqmj == 3) {
			if (isRightSide) {
				labelX = axisX + labelOffset;
				anchorX = axisX + labelOffset;
				alignment = TextAlignment.Left;
			}
			else {
				labelX = axisX - labelOffset - axis.aqmf;
				anchorX = axisX - labelOffset;
			}
		}
		int divisions;
		// When labels are centered in cells, each category gets its own cell; otherwise labels sit
		// on boundaries and there is one gap fewer. For example, 4 categories over a height of 300
		// give cells of 75 or 100. The clamp to 1 keeps a single category from dividing by zero.
		if (axis.__n5feceb66ffc86f38d952786c() || area.__ne29c9c180c6279b0b02abd6a()) {
			divisions = categoryCount;
		}
		else {
			divisions = categoryCount - 1;
			if (divisions == 0) {
				divisions = 1;
			}
		}
		double cellHeight = (double)bounds.Height / (double)divisions;
		TextStyle2 style = axis.__ne7f6c011776e8db7cd330b54();
		ArrayList items;
		ArrayList[] groups;
		if (axis.aqne() != 0) {
			items = area.akaz().omk();
			groups = area.akaz().oml();
		}
		else {
			items = area.akaz().omi();
			groups = area.akaz().omm();
		}
		bool useItems = false;
		// Label items are used for text only when the style enables it and the area actually
		// supplies some.
		if (style.__n4e07408562bedb8b60ce05c1() && items.Count > 0) {
			useItems = true;
		}
		for (int index = 0; index < categoryCount; index++) {
			// offset counts cells from the start edge; in centered mode the extra half cell moves
			// the label into its cell's middle. With cell 75, index 0 gets offset 112.5, so labelY
			// is 112.5 - 75 = 37.5 from the edge.
			double offset = (index + 1) * cellHeight;
			if (axis.__n5feceb66ffc86f38d952786c() || axis.aqnd().__ne29c9c180c6279b0b02abd6a()) {
				offset += cellHeight / 2d;
			}
			float lineY;
			float labelY;
			float anchorY;
			// This flag decides whether rows run downward from bounds.Y or upward from the bottom,
			// and every Y below is mirrored to match.
			if (axis.__n2c624232cdd221771294dfbb()) {
				lineY = (float)(bounds.Y + (index + 1) * cellHeight);
				labelY = (float)(bounds.Y + offset - cellHeight);
				anchorY = (float)(bounds.Y + offset - cellHeight);
			}
			else {
				lineY = (float)(bounds.Y + bounds.Height - (index + 1) * cellHeight);
				labelY = (float)(bounds.Y + bounds.Height - offset + cellHeight);
				anchorY = (float)(bounds.Y + bounds.Height - offset + cellHeight);
			}
			// A label is drawn only when placement is active, the index falls on the label step
			// and a value exists for that index.
			if (axis.aqmj != 0 && index % axis.__n535fa30d7e25dd8a49f15367() == 0 && index < axis.aqmi.Count) {
				string text;
				Color color = style.__n6b86b273ff34fce19d6b804e();
				if (useItems) {
					string itemText = index < items.Count ? ((LabelItem)items[index]).__nd4735e3a265e16eee03f5971() : "";
					bool itemFlag = index < items.Count && ((LabelItem)items[index]).__n6b86b273ff34fce19d6b804e();
					text = TextFormatter2.xfv(area.__n3d914f9348c9cc0ff8a79716(), axis.aqmi[index], itemText, itemFlag);
					color = TextFormatter2.xfv(axis.aqmi[index], itemText, color);
				}
				else {
					text = FormatCellValue(axis, axis.aqmi[index]);
					color = TextFormatter2.xfv(axis.aqmi[index], style.__nd4735e3a265e16eee03f5971(), color);
				}
				RectangleF labelRect = new RectangleF(labelX, labelY - halfHeight, axis.aqmf, axis.aqme);
				// Labels at 0 or 90 degrees are boxed and aligned; other angles are drawn from an
				// anchor point.
				if (style.__nef2d127de37b942baad06145() == 0 || style.__nef2d127de37b942baad06145() == 90) {
					DrawRotatedText(context, Rectangle.Round(labelRect), text, style.__nef2d127de37b942baad06145(), style.__n19581e27de7ced00ff1ce50b(), color, alignment, TextAlignment.Center);
				}
				else {
					DrawAngledLabel(context, text, new PointF(anchorX, anchorY), new SizeF(axis.aqmf, axis.aqme), style.__nef2d127de37b942baad06145(), style.__n19581e27de7ced00ff1ce50b(), color, axis.aqmw());
				}
			}
			// The loop's lineY starts one cell in, so the start edge itself is handled once here.
			if (index == 0) {
				float firstLineY;
				if (axis.__n2c624232cdd221771294dfbb()) {
					firstLineY = bounds.Y;
				}
				else {
					firstLineY = bounds.Bottom;
				}
				if (firstLineY >= bounds.Y && firstLineY <= bounds.Y + bounds.Height) {
					LayoutRun(context, axis, isRightSide, axisX, firstLineY);
				}
				float firstBorderY = firstLineY;
				if (axis.__n2c624232cdd221771294dfbb()) {
					// The border position is shifted by half a step of cells, e.g. cell 100 and
					// step 2 move it by 100.
					firstBorderY -= (float)(cellHeight * axis.__nb7a56873cd771f2c446d369b() / 2d);
				}
				else {
					firstBorderY += (float)(cellHeight * axis.__nb7a56873cd771f2c446d369b() / 2d);
				}
				if (firstBorderY >= bounds.Y && firstBorderY <= bounds.Y + bounds.Height) {
					DrawBorderedRows(context, axis, isRightSide, axisX, firstBorderY, bounds);
				}
			}
			// Boundary work happens after every step-th category, counted from 1.
			if ((index + 1) % axis.__nb7a56873cd771f2c446d369b() == 0) {
				if (lineY >= bounds.Y && lineY <= bounds.Y + bounds.Height) {
					LayoutRun(context, axis, isRightSide, axisX, lineY);
				}
				float borderY = lineY;
				if (axis.__n2c624232cdd221771294dfbb()) {
					borderY -= (float)(cellHeight * axis.__nb7a56873cd771f2c446d369b() / 2d);
				}
				else {
					borderY += (float)(cellHeight * axis.__nb7a56873cd771f2c446d369b() / 2d);
				}
				if (borderY >= bounds.Y && borderY <= bounds.Y + bounds.Height) {
					DrawBorderedRows(context, axis, isRightSide, axisX, borderY, bounds);
				}
			}
		}
		// Groups need group lists, at least one item and an active placement mode.
		if (groups == null || groups.Length <= 0 || items.Count <= 0 || axis.aqmj == 0) {
			return;
		}
		// Group columns start beyond all label columns, e.g. spacing 8 with 2 groups gives 24.
		float groupOffset = labelOffset * (groups.Length + 1);
		bool groupsReversed = false;
		float groupX = bounds.X;
		if (axis.aqmj == 1) {
			labelX = bounds.X - axis.aqmc - groupOffset;
			groupsReversed = true;
		}
		else if (axis.aqmj == 2) {
			labelX = bounds.Right + groupOffset + axis.aqmc;
			groupX = bounds.Right;
		}
		else if (axis.aqmj == 3) {
			if (isRightSide) {
				labelX = axisX + groupOffset + axis.aqmc;
			}
			else {
				labelX = axisX - groupOffset - axis.aqmc;
				groupsReversed = true;
			}
			groupX = axisX;
		}
		float groupY;
		if (axis.__n2c624232cdd221771294dfbb()) {
			groupY = bounds.Y;
		}
		else {
			groupY = bounds.Bottom;
		}
		DrawColumnGroups(context, groups, groupsReversed, axis, style, cellHeight, bounds, labelOffset, groupX, labelX, groupY);
	}

	/// <summary>
	/// Walks each group level outward from the labels. Each item spans as many cells as
	/// SumNestedCounts reports and gets a 90-degree label centered on that span. Separator segments
	/// are passed at the item edges, and child items are handed to DrawNestedLabels. After a level,
	/// lineY is reset to the start edge and labelX moves outward by the last measured text width
	/// plus spacing.
	/// </summary>
	private static void DrawColumnGroups(RenderContext context, ArrayList[] groups, bool reversed, AxisRange axis, TextStyle2 style, double cellHeight, Rectangle bounds, float spacing, float lineX, float labelX, float lineY) {
		ChartArea area = axis.aqnd();
		float startY = lineY;
		for (int groupIndex = 0; groupIndex < groups.Length; groupIndex++) {
			Size textSize = new Size(0, 0);
			IList group = groups[groupIndex];
			for (int itemIndex = 0; itemIndex < group.Count; itemIndex++) {
				LabelItem item = (LabelItem)group[itemIndex];
				int depth = SumNestedCounts((DepthCounter)item);
				float itemHeight = (float)(depth * cellHeight);
				string text = TextFormatter2.xfv(area.__n3d914f9348c9cc0ff8a79716(), item.__n5feceb66ffc86f38d952786c(), item.__nd4735e3a265e16eee03f5971(), item.__n6b86b273ff34fce19d6b804e());
				RenderContext measureContext = axis.aqnd().__n5feceb66ffc86f38d952786c();
				textSize = TextMeasurer2.afsj(measureContext, text, 90, style.__n19581e27de7ced00ff1ce50b(), new SizeF(bounds.Size.Width, (float)bounds.Size.Height), TextAlignment.Center, TextAlignment.Center);
				float textX;
				// In reversed placement labelX is the text's near edge; otherwise the text ends at
				// labelX.
				if (reversed) {
					textX = labelX;
				}
				else {
					textX = labelX - textSize.Width;
				}
				float textY;
				if (axis.__n2c624232cdd221771294dfbb()) {
					textY = lineY + itemHeight / 2f - textSize.Height / 2;
				}
				else {
					textY = lineY - itemHeight / 2f - textSize.Height / 2;
				}
				RectangleF textRect = new RectangleF(textX, textY, (float)textSize.Width, (float)textSize.Height);
				DrawRotatedText(context, Rectangle.Round(textRect), text, 90, style.__n19581e27de7ced00ff1ce50b(), style.__n6b86b273ff34fce19d6b804e(), TextAlignment.Center, TextAlignment.Middle);
				axis.aqnf().afxf(lineX, lineY, labelX, lineY);
				// Child separators are drawn only when the alignment setting is not None and the
				// item has children. They start one text width plus spacing further out.
				if (axis.__n3fdba35f04dc8c462986c992() != Alignment3.None && item.__nef2d127de37b942baad06145() != null) {
					float childX;
					if (reversed) {
						childX = labelX + (spacing + textSize.Width);
					}
					else {
						childX = labelX - (spacing + textSize.Width);
					}
					DrawNestedLabels(context, item.__nef2d127de37b942baad06145(), lineX, childX, lineY, axis, cellHeight);
				}
				// Advancing by the item's span puts the next item's segment at this item's far
				// edge.
				if (axis.__n2c624232cdd221771294dfbb()) {
					lineY += itemHeight;
				}
				else {
					lineY -= itemHeight;
				}
			}
			// Closes the level with a segment at the end of its last item.
			axis.aqnf().afxf(lineX, lineY, labelX, lineY);
			lineY = startY;
			if (reversed) {
				labelX = labelX + textSize.Width + spacing;
			}
			else {
				labelX = labelX - textSize.Width - spacing;
			}
		}
	}

	/// <summary>
	/// Moves lineY forward by each child's span before passing the segment, so each segment marks a
	/// child's far edge rather than its start.
	/// </summary>
	private static void DrawNestedLabels(RenderContext context, NodeList2 nodes, float startX, float endX, float startY, AxisRange axis, double cellHeight) {
		float lineY = startY;
		for (int index = 0; index < nodes.Count; index++) {
			LabelItem item = (LabelItem)(object)nodes.__n5feceb66ffc86f38d952786c(index);
			int depth = SumNestedCounts((DepthCounter)item);
			float itemHeight = (float)(depth * cellHeight);
			if (axis.__n2c624232cdd221771294dfbb()) {
				lineY += itemHeight;
			}
			else {
				lineY -= itemHeight;
			}
			axis.aqnf().afxf(startX, lineY, endX, lineY);
		}
	}

	/// <summary>
	/// Chooses which side of x receives a short segment of the axis length. Cross uses both sides.
	/// Inside defaults to after on the left and before on the right. Outside mirrors that. When the
	/// child source's flag is set, the chosen side is swapped. Any other alignment passes no
	/// segment.
	/// </summary>
	private static void DrawBorderedRows(RenderContext context, AxisRange axis, bool isRightSide, float x, float y, Rectangle bounds) {
		AxisRange source = SelectChildSource(axis);
		bool drawAfter = false;
		bool drawBefore = false;
		switch (axis.__n4523540f1504cd17100c4835()) {
			case Alignment3.Cross:
				drawAfter = true;
				drawBefore = true;
				break;
			case Alignment3.Inside:
				drawAfter = true;
				if (isRightSide) {
					drawAfter = false;
					drawBefore = true;
				}
				if (source.aqml) {
					if (isRightSide) {
						drawAfter = true;
						drawBefore = false;
					}
					else {
						drawAfter = false;
						drawBefore = true;
					}
				}
				break;
			case Alignment3.Outside:
				drawBefore = true;
				if (isRightSide) {
					drawBefore = false;
					drawAfter = true;
				}
				if (source.aqml) {
					if (isRightSide) {
						drawAfter = false;
						drawBefore = true;
					}
					else {
						drawAfter = true;
						drawBefore = false;
					}
				}
				break;
		}
		if (drawAfter) {
			axis.aqnf().afxf(x, y, x + axis.aqnn(), y);
		}
		if (drawBefore) {
			axis.aqnf().afxf(x - axis.aqnn(), y, x, y);
		}
	}
}
