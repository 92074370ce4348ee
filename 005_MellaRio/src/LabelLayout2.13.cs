/*
 * Places and draws one text label per slot along a straight axis line, then optionally lays out
 * extra label rows. DrawLabels gets the line's two end points from Geometry.albd and shifts them
 * by an offset taken from the crossing scale's value. It splits the line into equal steps and, for
 * each index, builds a bounds rectangle. The rectangle depends on whether labels sit between ticks
 * or on them, which side of the line they go, and whether the line is horizontal, shallow or
 * steep. Text is drawn through DrawAngledText or DrawRotatedText. RenderStroke and LayoutEntries
 * are called last.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct LabelLayout2
{
	internal static void DrawLabels(RenderContext2 A_0, AxisScale A_1, int A_2, Rectangle A_3, bool A_4)
	{
		if (A_1.arvd().alfc().hli())
		{
			return;
		}
		// At this position all work is handed to PlaceSegmentLabels, and none of the geometry
		// below runs.
		if (A_1.__n4e07408562bedb8b60ce05c1() == LabelPosition2.bc)
		{
			PlaceSegmentLabels(A_0, A_1);
			return;
		}

		ChartModel chart = A_1.arvd();
		chart.alfh();
		PointF[] points = Geometry.albd(chart);
		AxisScale crossScale = chart.alfd();
		double maximum = crossScale.arvk();
		double minimum = crossScale.arvl();
		double crossValue = crossScale.arvc();
		bool sameBounds = crossScale.__nf5ca38f748a1d6eaf726b8a4() == crossScale.__n4b227777d4dd1fc61c6f884f();
		// crossValue becomes a distance from one end of the range: from maximum when the flag is
		// set, otherwise from minimum. With min 0, max 100 and cross 25 this gives 25, or 75 when
		// flagged.
		if (crossScale.__n73475cb40a568e8da8a045ce())
		{
			crossValue = maximum - crossValue;
		}
		else
		{
			crossValue -= minimum;
		}

		// The offset is the fraction of the range times agva(), truncated to int. For example, 25
		// / 100 * 400 gives 100.
		int offset = (int)(crossValue / (maximum - minimum) * chart.alfh().agva());
		if (offset != 0)
		{
			A_1.arvf().__n5feceb66ffc86f38d952786c(points[0].X, points[0].Y - offset, points[1].X, points[1].Y - offset);
		}
		if (chart.__n6208ef0f7750c111548cf90b() >= 0)
		{
			A_1.arvf().__n5feceb66ffc86f38d952786c(points[0].X, points[0].Y, points[1].X, points[1].Y);
		}
		// Only for ValueKind8.cc do the placement points follow the shifted line; for other kinds
		// the labels stay on the unshifted end points.
		if (A_1.__n6f4b6612125fb3a0daecd279() == ValueKind8.cc)
		{
			points[0].Y -= offset;
			points[1].Y -= offset;
		}

		chart.alfb();
		LabelStyle style = A_1.arvi();
		ArrayList items = chart.alfb().owm();
		float spacing = A_1.arvi().abkm();
		// For every kind except cd, the gap between line and label grows by arvo plus arvp.
		if (A_1.__n6f4b6612125fb3a0daecd279() != ValueKind8.cd)
		{
			spacing += (float)(A_1.arvo() + A_1.arvp());
		}

		bool betweenTicks = A_1.__n5feceb66ffc86f38d952786c() || chart.__ne29c9c180c6279b0b02abd6a();
		int segmentCount;
		// Between ticks, A_2 labels fill A_2 equal slots. On ticks, A_2 points need A_2-1 gaps;
		// this is clamped to 1 so a single label does not divide by zero.
		if (betweenTicks)
		{
			segmentCount = A_2;
		}
		else
		{
			segmentCount = A_2 - 1;
			if (segmentCount == 0)
			{
				segmentCount = 1;
			}
		}

		double angle;
		// angle is the line's slope from horizontal in [0, π/2]. A vertical line is special-cased
		// so the slope is never divided by zero; a drop of 100 over a run of 100 gives π/4.
		if (points[1].X == points[0].X)
		{
			angle = Math.PI / 2.0;
		}
		else
		{
			angle = Math.Atan(Math.Abs((points[0].Y - points[1].Y) / (points[1].X - points[0].X)));
		}
		// With x from 0 to 400 and four between-tick slots, stepX is 100; a negative step means
		// the line runs right to left.
		float stepX = (points[1].X - points[0].X) / segmentCount;
		float stepY = (points[1].Y - points[0].Y) / segmentCount;
		PointF anchor = PointF.Empty;

		for (int index = 0; index < A_2; index++)
		{
			int itemIndex = index;
			// Reversal changes only which item's text is used; the slot position still comes from
			// index.
			if (A_1.__n73475cb40a568e8da8a045ce())
			{
				itemIndex = A_2 - 1 - index;
			}

			string text = "";
			Color color = style.__n6b86b273ff34fce19d6b804e();
			// Slots past the end of arui keep empty text and the style's default colour.
			if (itemIndex < A_1.arui.Count)
			{
				text = FormatCellValue(A_1, A_1.arui[itemIndex]);
				color = CellRenderer3.ResolveColor(A_1.arui[itemIndex], style.__nd4735e3a265e16eee03f5971(), color);
				// When the style flag is set, the text and colour are rebuilt from the matching
				// LabelItem. A missing item gives an empty format and linked false.
				if (style.__n4e07408562bedb8b60ce05c1() && items.Count > 0)
				{
					string format = itemIndex < items.Count ? ((LabelItem)items[itemIndex]).__nd4735e3a265e16eee03f5971() : "";
					bool linked = itemIndex < items.Count && ((LabelItem)items[itemIndex]).__n6b86b273ff34fce19d6b804e();
					text = CellRenderer3.FormatValue(chart.__n3d914f9348c9cc0ff8a79716(), A_1.arui[itemIndex], format, linked);
					color = CellRenderer3.ResolveColor(A_1.arui[itemIndex], format, color);
				}
			}

			// The skip tests itemIndex, so an interval of 3 draws items 0, 3, 6 and so on, in item
			// order even when reversed.
			if (A_1.__n6f4b6612125fb3a0daecd279() == ValueKind8.cd || itemIndex % A_1.__n535fa30d7e25dd8a49f15367() != 0)
			{
				continue;
			}

			RectangleF bounds = new RectangleF(0f, 0f, 0f, 0f);
			bool useAnchor = false;
			// Between ticks, a bounds spans the whole slot from index*step to (index+1)*step, with
			// X kept as the left edge. With p0.X 400 and stepX -100, index 0 gives X 300 and width
			// 100.
			if (betweenTicks)
			{
				// A non-negative value puts labels at a larger Y than the line (below it in
				// System.Drawing coordinates), separated by spacing.
				if (chart.__n6208ef0f7750c111548cf90b() >= 0)
				{
					// Only this horizontal case sets an anchor, at the slot's centre on the top
					// edge of the bounds.
					if (points[0].Y == points[1].Y)
					{
						bounds.X = stepX < 0f ? points[0].X + (index + 1) * stepX : points[0].X + index * stepX;
						bounds.Y = points[0].Y + spacing;
						bounds.Width = Math.Abs(stepX);
						bounds.Height = A_1.arue;
						useAnchor = true;
						anchor.X = stepX < 0f ? bounds.X - stepX / 2f : bounds.X + stepX / 2f;
						anchor.Y = bounds.Y;
					}
					else if (angle <= Math.PI / 4.0)
					{
						bounds.X = stepX < 0f ? points[0].X + (index + 1) * stepX : points[0].X + index * stepX;
						bounds.Y = stepY > 0f ? points[0].Y + (index + 1) * stepY : points[0].Y + index * stepY;
						bounds.Width = Math.Abs(stepX);
						bounds.Height = A_1.arue;
					}
					else
					{
						bounds.X = stepY > 0f ? points[0].X + index * stepX : points[0].X + (index + 1) * stepX;
						bounds.X = stepX * stepY <= 0f ? bounds.X + spacing * (float)Math.Sin(angle) : bounds.X - spacing * (float)Math.Sin(angle) - A_1.aruf;
						bounds.Y = stepY > 0f ? points[0].Y + index * stepY : points[0].Y + (index + 1) * stepY;
						bounds.Y += (Math.Abs(stepY) - A_1.arue) * (float)Math.Sin(angle) / 2f;
						bounds.Width = A_1.aruf;
						bounds.Height = A_1.arue;
					}
				}
				else if (!sameBounds && A_1.__n6f4b6612125fb3a0daecd279() == ValueKind8.cc)
				{
					if (points[0].Y == points[1].Y)
					{
						bounds.X = stepX > 0f ? points[0].X + index * stepX : points[0].X + (index + 1) * stepX;
						bounds.Y = points[0].Y - A_1.arue - spacing;
						bounds.Width = Math.Abs(stepX);
						bounds.Height = A_1.arue;
					}
					else if (angle <= Math.PI / 4.0)
					{
						bounds.X = stepX < 0f ? points[0].X + (index + 1) * stepX : points[0].X + index * stepX;
						bounds.Y = stepY < 0f ? points[0].Y + (index + 1) * stepY : points[0].Y + index * stepY;
						bounds.Y -= A_1.arue;
						bounds.Width = Math.Abs(stepX);
						bounds.Height = A_1.arue;
					}
					else
					{
						bounds.X = stepY < 0f ? points[0].X + index * stepX : points[0].X + (index + 1) * stepX;
						bounds.X = stepX * stepY >= 0f ? bounds.X + spacing * (float)Math.Sin(angle) : bounds.X - spacing * (float)Math.Sin(angle) - A_1.aruf;
						bounds.Y = stepY < 0f ? points[0].Y + index * stepY : points[0].Y + (index + 1) * stepY;
						bounds.Y -= (Math.Abs(stepY) - A_1.arue) * (float)Math.Sin(angle) / 2f;
						bounds.Y -= A_1.arue;
						bounds.Width = A_1.aruf;
						bounds.Height = A_1.arue;
					}
				}
			}
			else if (chart.__n6208ef0f7750c111548cf90b() >= 0)
			{
				if (points[0].Y == points[1].Y)
				{
					bounds.X = stepX < 0f ? points[0].X + index * stepX + stepX / 2f : points[0].X + index * stepX - stepX / 2f;
					bounds.Y = points[0].Y + spacing;
					bounds.Width = Math.Abs(stepX);
					bounds.Height = A_1.arue;
				}
				else if (angle <= Math.PI / 4.0)
				{
					bounds.X = points[0].X + index * stepX - Math.Abs(stepX) / 2f;
					bounds.Y = points[0].Y + index * stepY + spacing;
					bounds.Width = Math.Abs(stepX);
					bounds.Height = A_1.arue;
				}
				else
				{
					bounds.X = points[0].X + index * stepX;
					bounds.X = stepX * stepY <= 0f ? bounds.X + spacing * (float)Math.Sin(angle) : bounds.X - spacing * (float)Math.Sin(angle) - A_1.aruf;
					bounds.Y = points[0].Y + index * stepY - A_1.arue / 2f;
					bounds.Width = A_1.aruf;
					bounds.Height = A_1.arue;
				}
			}
			else if (!sameBounds && A_1.__n6f4b6612125fb3a0daecd279() == ValueKind8.cc)
			{
				if (points[0].Y == points[1].Y)
				{
					bounds.X = stepX > 0f ? points[0].X + index * stepX - stepX / 2f : points[0].X + index * stepX + stepX / 2f;
					bounds.Y = points[0].Y - A_1.arue - spacing;
					bounds.Width = Math.Abs(stepX);
					bounds.Height = A_1.arue;
				}
				else if (angle <= Math.PI / 4.0)
				{
					bounds.X = points[0].X + index * stepX - Math.Abs(stepX) / 2f;
					bounds.Y = points[0].Y + index * stepY;
					bounds.Y -= A_1.arue + spacing;
					bounds.Width = Math.Abs(stepX);
					bounds.Height = A_1.arue;
				}
				else
				{
					bounds.X = points[0].X + index * stepX;
					bounds.X = stepX * stepY >= 0f ? bounds.X + spacing * (float)Math.Sin(angle) : bounds.X - spacing * (float)Math.Sin(angle) - A_1.aruf;
					bounds.Y = points[0].Y + index * stepY - A_1.arue / 2f;
					bounds.Width = A_1.aruf;
					bounds.Height = A_1.arue;
				}
			}

			// Free angles use the anchor only in the horizontal between-ticks case. Everything
			// else is measured and drawn inside the rectangle.
			if (style.__nef2d127de37b942baad06145() != 0 && style.__nef2d127de37b942baad06145() != 90 && style.__nef2d127de37b942baad06145() != -90 && useAnchor)
			{
				DrawAngledText(A_0, text, anchor, new SizeF(A_1.aruf, A_1.arue), style.__nef2d127de37b942baad06145(), style.__n5feceb66ffc86f38d952786c(), color, A_1.aruw());
			}
			else
			{
				Size textSize = TextMeasurer3.ague(A_0, text, style.__nef2d127de37b942baad06145(), style.__n5feceb66ffc86f38d952786c(), bounds.Size, (TextAlignment)1, (TextAlignment)1);
				TextMeasurer3.agud(A_0, text, style.__n5feceb66ffc86f38d952786c(), new SizeF(bounds.Height, bounds.Width));
				// The measured height replaces the layout height; the width from the slot is kept.
				bounds.Height = textSize.Height;
				DrawRotatedText(A_0, Rectangle.Round(bounds), text, style.__nef2d127de37b942baad06145(), style.__n5feceb66ffc86f38d952786c(), color, (TextAlignment)1, (TextAlignment)1);
			}
		}

		RenderStroke(A_0, A_1, offset, A_2);
		ArrayList[] rows = chart.alfb().owq();
		chart.alfd().__n73475cb40a568e8da8a045ce();
		float baseY = points[0].Y;
		TextAlignment alignment = (TextAlignment)9;
		// The extra rows are drawn only when rows and items both exist and the kind is not cd.
		if (rows == null || rows.Length <= 0 || items.Count <= 0 || A_1.__n6f4b6612125fb3a0daecd279() == ValueKind8.cd)
		{
			return;
		}

		IList firstRow = rows[0];
		LabelItem firstItem = (LabelItem)firstRow[0];
		string firstText = CellRenderer3.FormatValue(chart.__n3d914f9348c9cc0ff8a79716(), firstItem.__n5feceb66ffc86f38d952786c(), firstItem.__nd4735e3a265e16eee03f5971(), firstItem.__n6b86b273ff34fce19d6b804e());
		TextMeasurer3.ague(A_1.arvd().__n5feceb66ffc86f38d952786c(), firstText, 0, style.__n5feceb66ffc86f38d952786c(), new SizeF((float)A_3.Width, (float)A_3.Height), (TextAlignment)1, (TextAlignment)1);

		// The rows start at whichever end matches the reversal flag.
		float startX = A_1.__n73475cb40a568e8da8a045ce() ? points[1].X : points[0].X;
		// startY leaves one spacing per row plus one, plus arud, below baseY. baseY 300, spacing
		// 10, 2 rows and arud 5 give 335.
		float startY = baseY + spacing * (rows.Length + 1) + A_1.arud;
		float rowTop = baseY;
		// Extra rows are laid out only for a horizontal line; for sloped lines nothing more is
		// drawn.
		if (points[0].Y == points[1].Y)
		{
			LayoutEntries(A_0, rows, startX, startY, spacing, false, A_1, (double)stepX, style, alignment, rowTop, A_3, A_4);
		}
	}
}
