/*
 * Lays out and draws the column bars of one series on a date-based category axis. LayoutRows
 * places each point in a slot counted in base-unit periods from the axis minimum. It sizes bars
 * from the group's overlap and gap, clips them to the plot bounds, draws error bars and the bar
 * through DrawCellBorder, and records a five-element label entry per kept bar. DrawRows later
 * unpacks those entries by position for PlaceLabel, so the entry layout must stay the same in both
 * methods.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

internal partial struct LabelLayout3
{
	/// <summary>
	/// Each entry is colour index, point index, clipped rectangle, category axis and label-above
	/// flag. If the series is not found among column series of its group, the check fails on the
	/// first point and an empty list comes back.
	/// </summary>
	private static ArrayList LayoutRows(RenderContext context, ChartSeries2 series, Rectangle bounds, float baseline, double crossValue)
	{
		ChartModel2 chartData = series.Presentation();
		NodeList seriesList = chartData.SeriesList();
		ArrowType2 axisGroup = series.Mode();
		// With no series of this group found, overlap stays 0 and gap 1.5; otherwise Rotation and
		// Duration are percentages, so 150 becomes 1.5.
		float overlap = 0f;
		float gapWidth = 1.5f;
		ChartSeries2 groupSeries = chartData.SeriesList().FindFirstByKind(axisGroup);
		if (groupSeries != null)
		{
			overlap = groupSeries.Rotation() / 100f;
			gapWidth = groupSeries.Duration() / 100f;
		}
		AxisRange categoryAxis;
		AxisRange valueAxis;
		int seriesCount;
		ArrayList categories;
		if (axisGroup == ArrowType2.Primary)
		{
			categoryAxis = chartData.PrimaryCategoryAxis();
			valueAxis = chartData.PrimaryValueAxis();
			seriesCount = seriesList.CountByKind(ArrowType2.Primary);
			categories = ListHelper.ToCategoryList((IList)chartData.SeriesList().GetNodes(), series.Presentation().UseDate1904());
		}
		else
		{
			categoryAxis = chartData.SecondaryCategoryAxis();
			valueAxis = chartData.SecondaryValueAxis();
			seriesCount = seriesList.CountByKind(ArrowType2.Secondary);
			categories = ListHelper.ToCategoryList((IList)chartData.SeriesList().GetLinks(), series.Presentation().UseDate1904());
		}
		double max = valueAxis.IsLogarithmic() ? GeometryHelper.ComputeLog10(valueAxis.MaxValue) : valueAxis.MaxValue;
		double min = valueAxis.IsLogarithmic() ? GeometryHelper.ComputeLog10(valueAxis.MinValue) : valueAxis.MinValue;
		crossValue = valueAxis.IsLogarithmic() ? GeometryHelper.ComputeLog10(crossValue) : crossValue;
		ArrayList result = new ArrayList();
		int categoryCount = categories.Count;
		CropMode baseUnit = categoryAxis.BaseUnit();
		int minDate = (int)categoryAxis.MinValue;
		int maxDate = (int)categoryAxis.MaxValue;
		int slotCount = 0;
		// Between-tick or bar layout counts both end periods, so a minimum of 0 and a maximum of 4
		// days gives 5 slots. On-tick layout uses the bare difference, raised to 1 so slotWidth
		// stays finite.
		if (categoryAxis.IsCrossBetween() || chartData.IsBarLayout())
		{
			slotCount = LayoutEngine.GetDateDifference(baseUnit, maxDate, minDate, series.Presentation().UseDate1904()) + 1;
		}
		else
		{
			slotCount = LayoutEngine.GetDateDifference(baseUnit, maxDate, minDate, series.Presentation().UseDate1904());
			if (slotCount == 0)
			{
				slotCount = 1;
			}
		}
		double slotWidth = (double)bounds.Width / (double)slotCount;
		for (int index = 0; index < categoryCount; index++)
		{
			DataPoint point = series.Values2().GetItem(index);
			// Each series gets one bar width, adjacent bars share overlap, and one gap is added.
			// Slot 100 with 2 series, overlap 0 and gap 1.5 gives 100/3.5 ≈ 28.6 wide bars and a
			// gap of ≈ 42.9.
			float barWidth = (float)(slotWidth / (seriesCount - overlap * (seriesCount - 1) + gapWidth));
			float overlapWidth = barWidth * overlap;
			float gapSpace = barWidth * gapWidth;
			// Categories are integer date serials; int.Parse throws on anything else, and nothing
			// here catches it.
			int category = int.Parse(categories[index].ToString());
			category = LayoutEngine.GetPeriodStart(baseUnit, category, series.Presentation().UseDate1904());
			int offset = LayoutEngine.GetDateDifference(baseUnit, category, minDate, series.Presentation().UseDate1904());
			float slotOffset = (float)(slotWidth * offset);
			if (!categoryAxis.IsCrossBetween() && !chartData.IsBarLayout())
			{
				// On-tick placement moves the slot back half a width so the bar group centres on
				// the tick.
				slotOffset -= (float)(slotWidth / 2d);
			}
			float left = 0f;
			if (!categoryAxis.IsReversed())
			{
				left = bounds.X + slotOffset + gapSpace / 2f + 1f;
			}
			else
			{
				// A reversed axis mirrors from the right edge and subtracts barWidth so the
				// rectangle still extends rightward from left.
				left = bounds.X + bounds.Width - slotOffset - gapSpace / 2f - barWidth - 1f;
			}
			int seriesIndex = seriesList.IndexOfNodeByKindAndTemplates(series, axisGroup, new SymbolSet[] { SymbolSet.Column });
			if (seriesIndex == -1)
			{
				return result;
			}
			int colorIndex = series.IndexInParent();
			if (!categoryAxis.IsReversed())
			{
				// Each earlier series in the group shifts the bar by one width minus the overlap.
				left += seriesIndex * (barWidth - overlapWidth);
			}
			else
			{
				left -= seriesIndex * (barWidth - overlapWidth);
			}
			if (point == null || point.IsEmpty())
			{
				continue;
			}
			double value = point.Value();
			// Height is measured from the cross value, so values above it give negative heights,
			// meaning upward. On a log axis min, max and crossValue are already log10, and so is
			// value, which the arrange step converted.
			float barHeight = (float)(crossValue - value) / (float)(max - min) * bounds.Height;
			bool isZeroHeight = false;
			// A zero-height bar is not drawn, but its entry is still recorded so its label is
			// placed.
			if (barHeight == 0f)
			{
				isZeroHeight = true;
			}
			ValueSeries errorBars = series.Path();
			PointF errorPoint = new PointF(left + barWidth / 2f, baseline);
			double plusAmount = 0d;
			double minusAmount = 0d;
			float plusHeight = 0f;
			float minusHeight = 0f;
			if (errorBars != null)
			{
				switch (errorBars.Kind())
				{
					case LabelMode.Custom:
					{
						double errorAmount = 0d;
						try
						{
							// A missing index gives 0. A failed conversion is logged and
							// errorAmount keeps its previous value, so a bad minus value repeats
							// the plus amount.
							errorAmount = errorBars.PlusValues().Count <= index ? 0d : Convert.ToDouble(errorBars.PlusValues()[index]);
						}
						catch (Exception ex)
						{
							GraphicsUtils.LogException(ex);
						}
						plusAmount = errorAmount;
						try
						{
							errorAmount = errorBars.MinusValues().Count <= index ? 0d : Convert.ToDouble(errorBars.MinusValues()[index]);
						}
						catch (Exception ex2)
						{
							GraphicsUtils.LogException(ex2);
						}
						minusAmount = errorAmount;
						break;
					}
					case LabelMode.FixedValue:
						plusAmount = errorBars.Amount();
						minusAmount = plusAmount;
						break;
					case LabelMode.Percentage:
						// Percentage uses the absolute value: 10% of -20 gives 2 each way.
						plusAmount = errorBars.Amount() * Math.Abs(value) / 100d;
						minusAmount = plusAmount;
						break;
				}
				// Error amounts use the same pixels-per-unit as the bar height.
				plusHeight = (float)plusAmount / (float)(max - min) * bounds.Height;
				minusHeight = (float)minusAmount / (float)(max - min) * bounds.Height;
				if (valueAxis.IsReversed())
				{
					// The error bar starts at the bar's far end; a reversed value axis flips the
					// direction.
					errorPoint.Y -= barHeight;
				}
				else
				{
					errorPoint.Y += barHeight;
				}
			}
			if (errorBars != null)
			{
				errorBars.Draw(errorPoint, plusHeight, minusHeight);
			}
			// Heights are made positive and top adjusted. On a normal axis a negative height grows
			// up from the baseline. On a reversed axis a positive height grows up and a negative
			// one grows down.
			float top = baseline;
			if (valueAxis.IsReversed())
			{
				if (barHeight < 0f)
				{
					barHeight = -barHeight;
				}
				else
				{
					top -= barHeight;
				}
			}
			else if (barHeight < 0f)
			{
				barHeight = -barHeight;
				top -= barHeight;
			}
			// The extra pixel keeps a zero-height bar one pixel tall. Top and bottom are then
			// clipped, the bottom allowing one pixel of slack.
			RectangleF rect = new RectangleF(left, top, barWidth, barHeight + 1f);
			if (rect.Y < bounds.Y)
			{
				rect.Height -= bounds.Y - rect.Y;
				rect.Y = (float)bounds.Y;
			}
			if (rect.Bottom > bounds.Bottom + 1)
			{
				rect.Height -= rect.Bottom - bounds.Bottom;
			}
			if (!(rect.Right >= bounds.X) || !(rect.Left <= bounds.Right))
			{
				continue;
			}
			if (rect.X < bounds.X)
			{
				rect.Width -= bounds.X - rect.X;
				rect.X = (float)bounds.X;
			}
			else if (rect.Right > bounds.Right)
			{
				rect.Width -= rect.Right - bounds.Right;
			}
			// Bars clipped too narrow are dropped: with barWidth 28 the clipped width must reach
			// 8.
			if (!(rect.Width + 1f >= (barWidth - 1f) / 3f))
			{
				continue;
			}
			if (!isZeroHeight)
			{
				DrawCellBorder(context, point, rect, chartData.GetPalette(series.Marked()).GetColor(colorIndex), baseline, valueAxis);
			}
			object[] entry = new object[5];
			bool labelAbove;
			// A bar whose top lies above the baseline labels above; for a zero value the axis
			// direction decides.
			if (rect.Y < baseline)
			{
				labelAbove = true;
			}
			else if (value != 0d)
			{
				labelAbove = false;
			}
			else
			{
				labelAbove = !valueAxis.IsReversed();
			}
			entry[0] = colorIndex;
			entry[1] = index;
			entry[2] = rect;
			entry[3] = categoryAxis;
			entry[4] = labelAbove;
			result.Add(entry);
		}
		return result;
	}

	private static void DrawCellBorder(RenderContext context, DataPoint point, RectangleF rect, Color color, float baseline, AxisRange valueAxis)
	{
		// X is truncated to a whole pixel before filling and stroking.
		rect.X = (float)((int)rect.X);
		// The first effect's setting decides inversion, unless the fill is disabled, in which case
		// the fill's own inverted flag does.
		bool invertIfNegative = point.Effects().GetFirst().Settings().IsEnabled();
		if (!point.Fill().Enabled)
		{
			invertIfNegative = point.Fill().IsInverted();
		}
		bool useAlternateFill = false;
		// The alternate fill applies only when the bar extends more than 2 pixels past the
		// baseline on the negative side for the axis direction.
		if (rect.Bottom - 2f > baseline && invertIfNegative && !valueAxis.IsReversed())
		{
			useAlternateFill = true;
		}
		else if (rect.Y + 2f < baseline && invertIfNegative && valueAxis.IsReversed())
		{
			useAlternateFill = true;
		}
		if ((int)point.Fill().FillType() != 0)
		{
			Brush brush = BrushFactory.CreateBrush(point.Fill(), rect, useAlternateFill);
			// This half-pixel upward shift stays in rect, so the border and shadow use it too.
			rect.Y -= 0.5f;
			context.FillRectangle(brush, rect);
		}
		// The border is inset by half the line width only when the side is longer than that.
		if (rect.Width > point.Line().Width().Value() / 2.0)
		{
			rect.Width -= (float)(point.Line().Width().Value() / 2.0);
		}
		if (rect.Height > point.Line().Width().Value() / 2.0)
		{
			rect.Height -= (float)point.Line().Width().Value() / 2f;
		}
		StrokeDrawing.DrawRectangle(context, rect, point.Line());
		bool aboveBaseline = false;
		// The shadow always draws the right edge, but draws the bottom edge only when the bar's
		// bottom lies at or below the baseline minus 2 pixels.
		if (rect.Bottom - 2f < baseline)
		{
			aboveBaseline = true;
		}
		if (point.HasShadow() && ((int)point.Fill().FillType() != 0 || (int)point.Line().LineFillType() != 0))
		{
			Pen pen_ = new Pen(Color.Black, 2f);
			int num = 2;
			int num2 = 1;
			GraphicsPath graphicsPath = new GraphicsPath();
			graphicsPath.AddLine(rect.Right + (float)num2, rect.Y + (float)num, rect.Right + (float)num2, rect.Bottom + (float)num2);
			if (!aboveBaseline)
			{
				graphicsPath.AddLine(rect.X + num, rect.Bottom + num2, rect.Right + num2, rect.Bottom + num2);
			}
			context.DrawPath(pen_, graphicsPath);
		}
	}

	private static void DrawCellBackground(RenderContext context, BorderStyle3 style, RectangleF rect)
	{
		// Fills first, then strokes the outline inset by half the line width. A flat rectangle is
		// given 1 pixel of height so its outline still shows.
		if ((int)style.Fill().FillType() != 0)
		{
			Brush brush = BrushFactory.CreateBrush(style.Fill(), rect);
			context.FillRectangle(brush, rect);
		}
		if (style.Line().IsVisible())
		{
			if (rect.Width > style.Line().Width().Value() / 2.0)
			{
				rect.Width -= (float)style.Line().Width().Value() / 2f;
			}
			if (rect.Height < 1f)
			{
				rect.Height = 1f;
			}
			StrokeDrawing.DrawRectangle(context, rect, style.Line());
		}
	}

	internal static void DrawRows(RenderContext context, ChartModel2 chartData, ArrayList entries)
	{
		if (entries.Count > 0)
		{
			for (int i = 0; i < entries.Count; i++)
			{
				object[] array = (object[])entries[i];
				int colorIndex = (int)array[0];
				int index = (int)array[1];
				RectangleF rect = (RectangleF)array[2];
				AxisRange axisRange = (AxisRange)array[3];
				bool bLineVisible = (bool)array[4];
				// The label offset is the zoom factor times HandleScale, truncated, and is the
				// same for every entry.
				int restoreY = (int)((double)chartData.ZoomFactor() * GeometryHelper.HandleScale);
				PlaceLabel(context, axisRange, colorIndex, index, rect, bLineVisible, restoreY);
			}
		}
	}
}
