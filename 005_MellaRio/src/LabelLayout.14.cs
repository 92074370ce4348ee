/*
 * Lays out and draws category labels along a straight axis line running from corners[0] to
 * corners[1]. DrawBranch returns early on one flag and hands ScaleKind2.Series scales to
 * PlaceSegmentLabels. Otherwise it works out how far the crossing point sits from the axis line,
 * draws the axis lines, splits the line into equal steps and gives each label a box chosen by line
 * slope, label side and whether labels sit between ticks or on them. It then calls DrawStroke and,
 * for a horizontal line, lays out grouped rows below it with LayoutCellRows.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct LabelLayout
{
	internal static void DrawBranch(RenderContext context, Canvas2 canvas, int count, Rectangle area, bool clip)
	{
		if (canvas.arui().aleh().hkn())
		{
			return;
		}
		if (canvas.__n4e07408562bedb8b60ce05c1() == ScaleKind2.Series)
		{
			PlaceSegmentLabels(context, canvas);
			return;
		}
		PlotArea2 plotArea = canvas.arui();
		plotArea.alem();
		PointF[] corners = ChartLabelLayout2.GetLabelCorners(plotArea);
		Canvas2 valueScale = plotArea.alei();
		double maximum = valueScale.arup();
		double minimum = valueScale.aruq();
		double crossing = valueScale.aruh();
		bool collapsed = false;
		// When these two value-scale members are equal, collapsed is set, and the labels in the
		// NextToAxis branches (used when __n6208ef0f7750c111548cf90b() is negative) are then left
		// without a box.
		if (valueScale.__nf5ca38f748a1d6eaf726b8a4() == valueScale.__n4b227777d4dd1fc61c6f884f())
		{
			collapsed = true;
		}
		// On a reversed value scale the crossing is measured from the maximum. Example: max 100,
		// crossing 25 gives 75; otherwise min 0 gives 25.
		if (valueScale.__n73475cb40a568e8da8a045ce())
		{
			crossing = maximum - crossing;
		}
		else
		{
			crossing -= minimum;
		}
		// Distance from the axis line to the crossing point, scaled by the fraction of the value
		// range. Example: min 0, max 100, crossing 25, extent 200 gives offset 50. When maximum
		// equals minimum there is no range to scale by, so the offset is zero.
		int offset = (maximum == minimum) ? 0 : (int)(crossing / (maximum - minimum) * plotArea.alem().aguf());
		// A second line is drawn at the crossing only when it is shifted from the base line.
		if (offset != 0)
		{
			canvas.aruk().__n5feceb66ffc86f38d952786c(corners[0].X, corners[0].Y - offset, corners[1].X, corners[1].Y - offset);
		}
		if (plotArea.__n6208ef0f7750c111548cf90b() >= 0)
		{
			canvas.aruk().__n5feceb66ffc86f38d952786c(corners[0].X, corners[0].Y, corners[1].X, corners[1].Y);
		}
		// In NextToAxis mode the corners move up by offset, so every later box follows the
		// crossing line instead of the plot edge.
		if (canvas.__n6f4b6612125fb3a0daecd279() == LayoutMode2.NextToAxis)
		{
			corners[0].Y -= offset;
			corners[1].Y -= offset;
		}
		plotArea.aleg();
		LabelStyle labelStyle = canvas.arun();
		ArrayList formats = plotArea.aleg().ovr();
		float spacing = canvas.arun().abjr();
		// Any mode other than None adds the arut and aruu gaps to the base spacing.
		if (canvas.__n6f4b6612125fb3a0daecd279() != LayoutMode2.None)
		{
			spacing += canvas.arut() + canvas.aruu();
		}
		// Between ticks, count labels fill count intervals; on ticks, count labels mark count-1
		// intervals. Example: count 5 gives 5 or 4. A single on-tick label is given 1 interval so
		// the step division below never divides by zero.
		bool betweenTicks = canvas.__n5feceb66ffc86f38d952786c() || plotArea.__ne29c9c180c6279b0b02abd6a();
		int intervals;
		if (betweenTicks)
		{
			intervals = count;
		}
		else
		{
			intervals = count - 1;
			if (intervals == 0)
			{
				intervals = 1;
			}
		}
		double angle;
		// The angle is the absolute slope of the axis line, from 0 to π/2. A vertical line is set
		// to π/2 directly because the slope would divide by zero. Example: (0,200) to (100,100)
		// gives atan(1) = π/4, which still takes the "<= π/4" branches.
		if (corners[1].X == corners[0].X)
		{
			angle = 1.5707963267948966;
		}
		else
		{
			angle = Math.Atan((double)Math.Abs((corners[0].Y - corners[1].Y) / (corners[1].X - corners[0].X)));
		}
		// Steps are signed, so a line running right to left gives a negative stepX. Example: X
		// from 400 to 0 over 4 intervals gives -100.
		float stepX = (corners[1].X - corners[0].X) / (float)intervals;
		float stepY = (corners[1].Y - corners[0].Y) / (float)intervals;
		PointF anchor = PointF.Empty;
		for (int index = 0; index < count; index++)
		{
			// When this canvas flag is set, items are read in reverse order while boxes still
			// advance by index. So position 0 shows the last item.
			int itemIndex = canvas.__n73475cb40a568e8da8a045ce() ? (count - 1 - index) : index;
			string text = "";
			Color color = labelStyle.__n6b86b273ff34fce19d6b804e();
			// Items beyond canvas.artn get empty text and the style's default color, but they
			// still take a position.
			if (itemIndex < canvas.artn.Count)
			{
				text = FormatCellValue(canvas, canvas.artn[itemIndex]);
				color = TextFormatter2.ybm(canvas.artn[itemIndex], labelStyle.__nd4735e3a265e16eee03f5971(), color);
				// When the label style flag is on and formats exist, the text and color are
				// formatted again using the item's own number format. Items beyond the formats
				// list use an empty format and a false link flag.
				if (labelStyle.__n4e07408562bedb8b60ce05c1() && formats.Count > 0)
				{
					string numberFormat = (itemIndex < formats.Count) ? ((CellValue4)formats[itemIndex]).__nd4735e3a265e16eee03f5971() : "";
					bool linked = (itemIndex < formats.Count) ? ((CellValue4)formats[itemIndex]).__n6b86b273ff34fce19d6b804e() : false;
					text = TextFormatter2.ybm(plotArea.__n3d914f9348c9cc0ff8a79716(), canvas.artn[itemIndex], numberFormat, linked);
					color = TextFormatter2.ybm(canvas.artn[itemIndex], numberFormat, color);
				}
			}
			// Labels are skipped in None mode and for items that are not a multiple of the
			// interval. Example: an interval of 2 draws items 0, 2 and 4.
			if (canvas.__n6f4b6612125fb3a0daecd279() == LayoutMode2.None || itemIndex % canvas.__n535fa30d7e25dd8a49f15367() != 0)
			{
				continue;
			}
			RectangleF bounds = new RectangleF(0f, 0f, 0f, 0f);
			bool useAnchor = false;
			if (betweenTicks)
			{
				if (plotArea.__n6208ef0f7750c111548cf90b() >= 0)
				{
					// On a horizontal line each box fills one step. With a negative step the left
					// edge is at index+1. Example: stepX -100, index 0, X from 400 gives a box
					// from 300 to 400, with its anchor at 350. Only this case sets useAnchor.
					if (corners[0].Y == corners[1].Y)
					{
						bounds.X = ((stepX < 0f) ? (corners[0].X + (float)(index + 1) * stepX) : (corners[0].X + (float)index * stepX));
						bounds.Y = corners[0].Y + spacing;
						bounds.Width = Math.Abs(stepX);
						bounds.Height = canvas.artj;
						useAnchor = true;
						anchor.X = ((stepX < 0f) ? (bounds.X - stepX / 2f) : (bounds.X + stepX / 2f));
						anchor.Y = bounds.Y;
					}
					else if (angle <= 0.78539816339744828)
					{
						bounds.X = ((stepX < 0f) ? (corners[0].X + (float)(index + 1) * stepX) : (corners[0].X + (float)index * stepX));
						bounds.Y = ((stepY > 0f) ? (corners[0].Y + (float)(index + 1) * stepY) : (corners[0].Y + (float)index * stepY));
						bounds.Width = Math.Abs(stepX);
						bounds.Height = canvas.artj;
					}
					else
					{
						bounds.X = ((stepY > 0f) ? (corners[0].X + (float)index * stepX) : (corners[0].X + (float)(index + 1) * stepX));
						bounds.X = ((stepX * stepY <= 0f) ? (bounds.X + spacing * (float)Math.Sin(angle)) : (bounds.X - spacing * (float)Math.Sin(angle) - canvas.artk));
						bounds.Y = ((stepY > 0f) ? (corners[0].Y + (float)index * stepY) : (corners[0].Y + (float)(index + 1) * stepY));
						bounds.Y += (Math.Abs(stepY) - canvas.artj) * (float)Math.Sin(angle) / 2f;
						bounds.Width = canvas.artk;
						bounds.Height = canvas.artj;
					}
				}
				else if (!collapsed && canvas.__n6f4b6612125fb3a0daecd279() == LayoutMode2.NextToAxis)
				{
					// Here labels sit above the line: Y is reduced by the box height and the
					// spacing rather than increased by the spacing.
					if (corners[0].Y == corners[1].Y)
					{
						bounds.X = ((stepX > 0f) ? (corners[0].X + (float)index * stepX) : (corners[0].X + (float)(index + 1) * stepX));
						bounds.Y = corners[0].Y - canvas.artj - spacing;
						bounds.Width = Math.Abs(stepX);
						bounds.Height = canvas.artj;
					}
					else if (angle <= 0.78539816339744828)
					{
						bounds.X = ((stepX < 0f) ? (corners[0].X + (float)(index + 1) * stepX) : (corners[0].X + (float)index * stepX));
						bounds.Y = ((stepY < 0f) ? (corners[0].Y + (float)(index + 1) * stepY) : (corners[0].Y + (float)index * stepY));
						bounds.Y -= canvas.artj;
						bounds.Width = Math.Abs(stepX);
						bounds.Height = canvas.artj;
					}
					else
					{
						bounds.X = ((stepY < 0f) ? (corners[0].X + (float)index * stepX) : (corners[0].X + (float)(index + 1) * stepX));
						bounds.X = ((stepX * stepY >= 0f) ? (bounds.X + spacing * (float)Math.Sin(angle)) : (bounds.X - spacing * (float)Math.Sin(angle) - canvas.artk));
						bounds.Y = ((stepY < 0f) ? (corners[0].Y + (float)index * stepY) : (corners[0].Y + (float)(index + 1) * stepY));
						bounds.Y -= (Math.Abs(stepY) - canvas.artj) * (float)Math.Sin(angle) / 2f;
						bounds.Y -= canvas.artj;
						bounds.Width = canvas.artk;
						bounds.Height = canvas.artj;
					}
				}
			}
			else if (plotArea.__n6208ef0f7750c111548cf90b() >= 0)
			{
				// With labels on ticks, each box is centred on its tick, not placed after it.
				// Example: X from 0, stepX 100, index 2 gives a box from 150 to 250, centred on
				// 200.
				if (corners[0].Y == corners[1].Y)
				{
					bounds.X = ((stepX < 0f) ? (corners[0].X + (float)index * stepX + stepX / 2f) : (corners[0].X + (float)index * stepX - stepX / 2f));
					bounds.Y = corners[0].Y + spacing;
					bounds.Width = Math.Abs(stepX);
					bounds.Height = canvas.artj;
				}
				else if (angle <= 0.78539816339744828)
				{
					bounds.X = corners[0].X + (float)index * stepX - Math.Abs(stepX) / 2f;
					bounds.Y = corners[0].Y + (float)index * stepY + spacing;
					bounds.Width = Math.Abs(stepX);
					bounds.Height = canvas.artj;
				}
				else
				{
					bounds.X = corners[0].X + (float)index * stepX;
					bounds.X = ((stepX * stepY <= 0f) ? (bounds.X + spacing * (float)Math.Sin(angle)) : (bounds.X - spacing * (float)Math.Sin(angle) - canvas.artk));
					bounds.Y = corners[0].Y + (float)index * stepY - canvas.artj / 2f;
					bounds.Width = canvas.artk;
					bounds.Height = canvas.artj;
				}
			}
			else if (!collapsed && canvas.__n6f4b6612125fb3a0daecd279() == LayoutMode2.NextToAxis)
			{
				if (corners[0].Y == corners[1].Y)
				{
					bounds.X = ((stepX > 0f) ? (corners[0].X + (float)index * stepX - stepX / 2f) : (corners[0].X + (float)index * stepX + stepX / 2f));
					bounds.Y = corners[0].Y - canvas.artj - spacing;
					bounds.Width = Math.Abs(stepX);
					bounds.Height = canvas.artj;
				}
				else if (angle <= 0.78539816339744828)
				{
					bounds.X = corners[0].X + (float)index * stepX - Math.Abs(stepX) / 2f;
					bounds.Y = corners[0].Y + (float)index * stepY;
					bounds.Y -= canvas.artj + spacing;
					bounds.Width = Math.Abs(stepX);
					bounds.Height = canvas.artj;
				}
				else
				{
					bounds.X = ((stepY < 0f) ? (corners[0].X + (float)index * stepX) : (corners[0].X + (float)index * stepX));
					bounds.X = ((stepX * stepY >= 0f) ? (bounds.X + spacing * (float)Math.Sin(angle)) : (bounds.X - spacing * (float)Math.Sin(angle) - canvas.artk));
					bounds.Y = corners[0].Y + (float)index * stepY - canvas.artj / 2f;
					bounds.Width = canvas.artk;
					bounds.Height = canvas.artj;
				}
			}
			// Angled text is drawn around the anchor only for rotations other than 0 and ±90, and
			// only when the horizontal between-ticks case set useAnchor. Every other label is
			// drawn into its box.
			if (labelStyle.__nef2d127de37b942baad06145() != 0 && labelStyle.__nef2d127de37b942baad06145() != 90 && labelStyle.__nef2d127de37b942baad06145() != -90 && useAnchor)
			{
				DrawAngledText(context, text, anchor, new SizeF(canvas.artk, canvas.artj), labelStyle.__nef2d127de37b942baad06145(), labelStyle.__n5feceb66ffc86f38d952786c(), color, canvas.arub());
			}
			else
			{
				Size size = TextLayoutHelper.MeasureTextSize2(context, text, labelStyle.__nef2d127de37b942baad06145(), labelStyle.__n5feceb66ffc86f38d952786c(), bounds.Size, TextAlignment.Center, TextAlignment.Center);
				TextLayoutHelper.MeasureTextLayout(context, text, labelStyle.__n5feceb66ffc86f38d952786c(), new SizeF(bounds.Height, bounds.Width));
				// The box height is replaced with the measured text height before drawing, so the
				// text is centred in a box that fits it.
				bounds.Height = (float)size.Height;
				DrawRotatedText(context, Rectangle.Round(bounds), text, labelStyle.__nef2d127de37b942baad06145(), labelStyle.__n5feceb66ffc86f38d952786c(), color, TextAlignment.Center, TextAlignment.Center);
			}
		}
		// The stroke is drawn after all labels and uses the same crossing offset and count.
		DrawStroke(context, canvas, offset, count);
		ArrayList[] groups = plotArea.aleg().ovv();
		plotArea.alei().__n73475cb40a568e8da8a045ce();
		float baseY = corners[0].Y;
		TextAlignment alignment = TextAlignment.Distributed;
		// Grouped rows are laid out only when there are groups, number formats and a mode other
		// than None.
		if (groups != null && groups.Length > 0 && formats.Count > 0 && canvas.__n6f4b6612125fb3a0daecd279() != LayoutMode2.None)
		{
			IList group = groups[0];
			CellValue4 first = (CellValue4)group[0];
			// The first cell of the first group is formatted and measured using the full area
			// size.
			string sample = TextFormatter2.ybm(plotArea.__n3d914f9348c9cc0ff8a79716(), first.__n5feceb66ffc86f38d952786c(), first.__nd4735e3a265e16eee03f5971(), first.__n6b86b273ff34fce19d6b804e());
			TextLayoutHelper.MeasureTextSize2(canvas.arui().__n5feceb66ffc86f38d952786c(), sample, 0, labelStyle.__n5feceb66ffc86f38d952786c(), new SizeF((float)area.Width, (float)area.Height), TextAlignment.Center, TextAlignment.Center);
			// Rows start at corners[1].X on a reversed canvas and at corners[0].X otherwise.
			float startX = canvas.__n73475cb40a568e8da8a045ce() ? corners[1].X : corners[0].X;
			// Rows start below the labels by one spacing per group plus one, then arti more.
			// Example: baseY 300, spacing 4, 2 groups, arti 12 gives 324.
			float startY = baseY + spacing * (float)(groups.Length + 1) + canvas.arti;
			float originY = baseY;
			bool centered = false;
			// Grouped rows are placed only when the axis line is horizontal.
			if (corners[0].Y == corners[1].Y)
			{
				LayoutCellRows(context, groups, startX, startY, spacing, centered, canvas, (double)stepX, labelStyle, alignment, originY, area, clip);
			}
		}
	}
}
