/*
 * Draws a category axis's line and labels into the render context, handing radar axes to
 * RenderLabels. It first offsets the axis line by where the cross axis crosses and draws the
 * lines. It then splits the segment between the two axis points into equal steps and puts one
 * label box in each step; placement depends on chart direction, axis slope and whether labels sit
 * between ticks. Last, it calls QuariRialine and, for a horizontal axis, lays out multi-level
 * category groups with LayoutItemColumns.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct LabelLayout3 {
	internal static void PlaceLabels(RenderContext2 context, ValueAxis axis, int count, Rectangle bounds, bool mirrored) {
		// With empty bounds nothing is drawn, not even the axis line.
		if (MathUtil.IsEmpty(bounds)) {
			return;
		}
		if (axis.GetPosition() == AxisPosition.Radar) {
			RenderLabels(context, axis);
			return;
		}

		ChartModel2 chart = axis.GetChart();
		chart.GetPlotArea();
		PointF[] points = GeometryHelper2.GetAxisPoints(chart);
		ValueAxis crossAxis = chart.GetCrossAxis();
		double maximum = crossAxis.GetMaximum();
		double minimum = crossAxis.GetMinimum();
		double crossValue = crossAxis.GetCrossesAt();
		bool crossesAtMax = false;
		// crossesAtMax is only read later, to suppress label boxes when the direction is negative.
		if (crossAxis.GetCrossMode() == crossAxis.GetMaximumCrossMode()) {
			crossesAtMax = true;
		}
		// The crossing value becomes a distance from whichever end the cross axis starts at.
		if (crossAxis.IsReversed()) {
			crossValue = maximum - crossValue;
		} else {
			crossValue -= minimum;
		}

		// Example: min 0, max 100, crosses at 25, plot height 200 gives shift 50; if reversed, 100
		// - 25 = 75 gives shift 150. Equal min and max gives 0, which avoids dividing by zero.
		int shift = maximum == minimum ? 0 : (int)(crossValue / (maximum - minimum) * chart.GetPlotArea().GetHeight());
		if (shift != 0) {
			LineDrawer.DrawLine(context, points[0].X, points[0].Y - shift, points[1].X, points[1].Y - shift, axis.GetLineFormat());
		}
		if (chart.GetDirection() >= 0) {
			LineDrawer.DrawLine(context, points[0].X, points[0].Y, points[1].X, points[1].Y, axis.GetLineFormat());
		}
		if (axis.GetOrientation() == Orientation.NextTo) {
			// With NextTo, labels follow the shifted line rather than the unshifted axis points.
			points[0].Y -= shift;
			points[1].Y -= shift;
		}

		chart.GetCategoryData();
		TextFormat format = axis.GetTextFormat();
		ArrayList items = chart.GetCategoryData().GetItems();
		ArrayList[] levels = chart.GetCategoryData().GetLevels();
		float distance = axis.GetTextFormat().GetDistance();
		bool betweenTicks = axis.IsBetweenTicks() || chart.IsBetweenTicks();

		int divisions;
		// Example: count 5 gives 5 divisions between ticks and 4 on ticks. Count 1 on ticks would
		// give 0, so it is raised to 1 to keep the step division below finite.
		if (betweenTicks) {
			divisions = count;
		} else {
			divisions = count - 1;
			if (divisions == 0) {
				divisions = 1;
			}
		}

		double angle;
		// A vertical axis would divide by zero in the slope, so it is set to 90 degrees directly.
		if (points[1].X == points[0].X) {
			angle = Math.PI / 2;
		} else {
			// Example: points (0,0) and (100,-100) give atan(1), which rounds to 45 degrees.
			angle = Math.Atan(Math.Abs((points[0].Y - points[1].Y) / (points[1].X - points[0].X)));
		}
		int degrees = MathUtil.Round(angle * 180d / Math.PI);
		bool nearlyHorizontal = false;
		if (degrees <= MathUtil.HorizontalAngleThreshold) {
			nearlyHorizontal = true;
		}

		float stepWidth = (float)(points[1].X - points[0].X) / divisions;
		float stepHeight = (float)(points[1].Y - points[0].Y) / divisions;
		Alignment horizontal = Alignment.Center;
		Alignment vertical = Alignment.Center;

		for (int index = 0; index < count; index++) {
			int valueIndex = index;
			// Reversal changes which value is shown, not where the box goes; the box position
			// still uses index.
			if (axis.IsReversed()) {
				valueIndex = count - 1 - index;
			}

			string data = "";
			Color clr = format.GetColor();
			// Positions past the end of Values keep empty text and the format's color.
			if (valueIndex < axis.Values.Count) {
				data = FormatLabel(axis, axis.Values[valueIndex]);
				clr = TextFormatter2.ResolveColor(axis.Values[valueIndex], format.GetNumberFormat(), clr);
				if (format.IsSourceLinked() && items.Count > 0) {
					// A missing per-item entry falls back to an empty number format and no source
					// link.
					string numberFormat = valueIndex < items.Count ? ((LabelItem)items[valueIndex]).GetNumberFormat() : "";
					bool linked = valueIndex < items.Count ? ((LabelItem)items[valueIndex]).IsSourceLinked() : false;
					data = TextFormatter2.FormatValue(axis.Values[valueIndex], numberFormat, linked);
					clr = TextFormatter2.ResolveColor(axis.Values[valueIndex], numberFormat, clr);
				}
			}

			// The interval is tested on valueIndex, so on a reversed axis skipped labels are
			// counted from the value order.
			if (axis.GetOrientation() == Orientation.None || valueIndex % axis.GetLabelInterval() != 0) {
				continue;
			}

			RectangleF rf = RectangleF.Empty;
			horizontal = Alignment.Center;
			vertical = Alignment.Center;
			// Example: points[0].X 0, stepWidth 40, index 2 gives center 100, the middle of the
			// third step.
			float center = points[0].X + index * stepWidth + stepWidth / 2f;
			float rowCenter = points[0].Y + index * stepHeight + stepHeight / 2f;

			if (chart.GetDirection() >= 0) {
				if (points[0].Y == points[1].Y) {
					rf.X = center - axis.LabelWidth / 2f;
					rf.Y = points[0].Y + distance;
					vertical = Alignment.Top;
					if (!betweenTicks) {
						// On ticks, the box moves back half a step so it centers on the tick:
						// index 0 moves from 20 to 0.
						rf.X -= stepWidth / 2f;
					}
					rf.Width = axis.LabelWidth;
					rf.Height = axis.LabelHeight;
				} else {
					if (nearlyHorizontal) {
						rf.X = center - axis.LabelWidth / 2f;
						rf.Y = rowCenter + distance;
						vertical = Alignment.Top;
						rf.Width = axis.LabelWidth;
						rf.Height = axis.LabelHeight;
					} else {
						// This horizontal gap lets a box of LabelHeight clear the slanted line by
						// distance: half the height over tan(angle) plus distance over sin(angle).
						float offset = (float)(axis.LabelHeight / 2f / Math.Tan(angle) + distance / Math.Sin(angle));
						// The signs of the step pick the side of the line; on the left the text is
						// right-aligned against the line, and on the right it is left-aligned.
						if (stepWidth > 0f && stepHeight > 0f) {
							rf.X = center - offset - axis.LabelWidth;
							horizontal = Alignment.Right;
						} else if (stepWidth < 0f && stepHeight > 0f) {
							rf.X = center + offset;
							horizontal = Alignment.Left;
						} else if (stepWidth < 0f && stepHeight < 0f) {
							rf.X = center - offset - axis.LabelWidth;
							horizontal = Alignment.Right;
						} else {
							rf.X = center + offset;
							horizontal = Alignment.Left;
						}
						rf.Y = rowCenter - axis.LabelHeight / 2f;
						rf.Width = axis.LabelWidth;
						rf.Height = axis.LabelHeight;
					}
					if (!betweenTicks) {
						rf.X -= stepWidth / 2f;
						rf.Y -= stepHeight / 2f;
					}
				}
			} else if (chart.GetDirection() < 0 && !crossesAtMax && axis.GetOrientation() == Orientation.NextTo) {
				if (points[0].Y == points[1].Y) {
					rf.X = center - axis.LabelWidth / 2f;
					// Here the box sits above the line, so its height and the distance are
					// subtracted.
					rf.Y = points[0].Y - axis.LabelHeight - distance;
					if (!betweenTicks) {
						rf.X -= stepWidth / 2f;
					}
					rf.Width = axis.LabelWidth;
					rf.Height = axis.LabelHeight;
				} else {
					if (nearlyHorizontal) {
						rf.X = center - axis.LabelWidth / 2f;
						rf.Y = rowCenter;
						rf.Y -= distance;
						rf.Y -= axis.LabelHeight;
						vertical = Alignment.Bottom;
						rf.Width = axis.LabelWidth;
						rf.Height = axis.LabelHeight;
					} else {
						float offset = (float)(axis.LabelHeight / 2f / Math.Tan(angle) + distance / Math.Sin(angle));
						if (stepWidth > 0f && stepHeight < 0f) {
							rf.X = center - offset - axis.LabelWidth;
							horizontal = Alignment.Right;
						} else if (stepWidth < 0f && stepHeight < 0f) {
							rf.X = center + offset;
							horizontal = Alignment.Left;
						} else if (stepWidth < 0f && stepHeight > 0f) {
							rf.X = center - offset - axis.LabelWidth;
							horizontal = Alignment.Right;
						} else {
							rf.X = center + offset;
							horizontal = Alignment.Left;
						}
						rf.Y = rowCenter - axis.LabelHeight / 2f;
						rf.Width = axis.LabelWidth;
						rf.Height = axis.LabelHeight;
					}
					if (!betweenTicks) {
						rf.X -= stepWidth / 2f;
						rf.Y -= stepHeight / 2f;
					}
				}
			}

			// Boxes with no size are skipped instead of drawn.
			if (!rf.IsEmpty && rf.Width > 0f && rf.Height > 0f) {
				DrawRotatedText(context, Rectangle.Round(rf), data, format.GetRotation(), format.GetFont(), clr, horizontal, vertical);
			}
		}

		QuariRialine(context, axis, shift, count);
		chart.GetCrossAxis().IsReversed();
		float top = points[0].Y;
		vertical = Alignment.Top;
		// Grouped level labels need at least one level, at least one item and a visible
		// orientation.
		if (levels == null || levels.Length <= 0 || items.Count <= 0 || axis.GetOrientation() == Orientation.None) {
			return;
		}

		IList firstLevel = levels[0];
		LabelItem firstItem = (LabelItem)firstLevel[0];
		string sample = TextFormatter2.FormatValue(firstItem.GetValue(), firstItem.GetNumberFormat(), firstItem.IsSourceLinked());
		TextMeasurer.MeasureText(axis.GetChart().GetGraphics(), sample, 0, format.GetFont(), new SizeF((float)bounds.Width, (float)bounds.Height), Alignment.Center, Alignment.Center);

		float startX;
		if (axis.IsReversed()) {
			startX = points[1].X;
		} else {
			startX = points[0].X;
		}
		// Example: distance 4, two levels and LevelSpacing 10 place the level row at top + 22.
		float levelTop = top + distance * (levels.Length + 1) + axis.LevelSpacing;
		float baseline = top;
		bool wrap = false;
		// Column layout for levels is done only when both axis points share a Y, that is, for a
		// horizontal axis.
		if (points[0].Y == points[1].Y) {
			LayoutItemColumns(context, levels, startX, levelTop, distance, wrap, axis, (double)stepWidth, format, vertical, baseline, bounds, mirrored);
		}
	}
}
