/*
 * Computes the screen rectangle of every bar in one clustered-bar series and returns a list of
 * label entries, drawing each bar's border along the way. The series mode picks the primary or
 * secondary axes, and a date category axis is handed to LayoutRows. Otherwise each bar's width
 * comes from the slot width, overlap and gap, and the bar is shifted by the series' position in
 * the cluster. Its height comes from its distance to crossValue, and the bar is clipped to bounds.
 * Error bars get an anchor and lengths through AddBar.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct LabelLayout3
{
	internal static ArrayList BuildRowLayouts(RenderContext context, ChartSeries2 series, Rectangle bounds, float baseline, double crossValue, int categoryCount)
	{
		ArrayList result = new ArrayList();
		ChartModel2 chart = series.Presentation();
		NodeList seriesList = chart.SeriesList();
		ArrowType2 kind = series.Mode();
		AxisRange categoryAxis;
		AxisRange valueAxis;
		int kindCount;
		if (kind == ArrowType2.Primary)
		{
			categoryAxis = chart.PrimaryCategoryAxis();
			valueAxis = chart.PrimaryValueAxis();
			kindCount = seriesList.CountByKind(ArrowType2.Primary);
		}
		else
		{
			categoryAxis = chart.SecondaryCategoryAxis();
			valueAxis = chart.SecondaryValueAxis();
			kindCount = seriesList.CountByKind(ArrowType2.Secondary);
		}
		// Date category axes use LayoutRows, so none of the slot arithmetic below applies to them.
		if (categoryAxis.Kind() == AxisKind.Date)
		{
			return LayoutRows(context, series, bounds, baseline, crossValue);
		}
		bool logarithmic = valueAxis.IsLogarithmic();
		double maximum = logarithmic ? GeometryHelper.ComputeLog10(valueAxis.Maximum()) : valueAxis.Maximum();
		double minimum = logarithmic ? GeometryHelper.ComputeLog10(valueAxis.Minimum()) : valueAxis.Minimum();
		crossValue = logarithmic ? GeometryHelper.ComputeLog10(crossValue) : crossValue;

		// If no series of this kind is found, bars do not overlap and the gap is 150% of a bar's
		// width.
		float overlap = 0f;
		float gap = 1.5f;
		ChartSeries2 first = chart.SeriesList().FindFirstByKind(kind);
		if (first != null)
		{
			overlap = first.Rotation() / 100f;
			gap = first.Duration() / 100f;
		}

		int slots;
		// Between categories, each category owns a whole slot; on tick marks, 5 categories span 4
		// slots, and a single category is clamped to 1 slot to avoid dividing by zero.
		if (categoryAxis.CrossesBetween() || chart.IsBetweenCategories())
		{
			slots = categoryCount;
		}
		else
		{
			slots = categoryCount - 1;
			if (slots == 0)
			{
				slots = 1;
			}
		}

		double slotWidth = (double)bounds.Width / (double)slots;
		int position = seriesList.IndexOfNodeByKindAndTemplates(series, kind, new SymbolSet[] { SymbolSet.ClusteredBar });
		// A series not found among the clustered bars yields an empty list.
		if (position == -1)
		{
			return result;
		}
		int seriesIndex = series.IndexInParent();
		DataSeries points = series.Values2();
		for (int index = 0; index < points.Count; index++)
		{
			DataPoint point = points.GetPoint(index);
			// With slotWidth 100, two series, overlap 0 and gap 1.5, barWidth is 100/3.5 ≈ 28.6;
			// with overlap 0.5 the divisor becomes 3, giving ≈ 33.3.
			float barWidth = (float)slotWidth / (kindCount - overlap * (kindCount - 1) + gap);
			float overlapWidth = barWidth * overlap;
			float gapWidth = barWidth * gap;
			float offset = position * (barWidth - overlapWidth);
			float left = (float)slotWidth * index + gapWidth / 2f + offset;
			if (!categoryAxis.CrossesBetween() && !chart.IsBetweenCategories())
			{
				// On tick marks, a half-slot shift centres the cluster on its tick.
				left -= (float)(slotWidth / 2d);
			}
			if (!categoryAxis.IsReversed())
			{
				left = bounds.X + left;
			}
			else
			{
				// A reversed axis mirrors the bar; subtracting barWidth keeps left as the
				// rectangle's left edge.
				left = bounds.X + bounds.Width - left - barWidth;
			}
			if (point == null || point.IsEmpty())
			{
				continue;
			}

			double value = point.Value();
			// Height is signed: with range 0..100, bounds height 200, cross 0 and value 50, it is
			// -100, meaning the bar rises 100 pixels above the baseline.
			float height = (float)(crossValue - value) / (float)(maximum - minimum) * bounds.Height;
			bool zeroHeight = height == 0f;

			ValueSeries errorBars = series.Path();
			PointF anchor = new PointF(left + barWidth / 2f, baseline);
			double plus = 0d;
			double minus = 0d;
			float plusLength = 0f;
			float minusLength = 0f;
			if (errorBars != null)
			{
				switch (errorBars.ValueType())
				{
					case LabelMode.Custom:
						double custom = 0d;
						try
						{
							// A failed conversion is logged, and custom keeps whatever it held
							// before.
							custom = errorBars.PlusValues().Count <= index ? 0d : Convert.ToDouble(errorBars.PlusValues()[index]);
						}
						catch (Exception ex)
						{
							GraphicsUtils.LogException(ex);
						}
						plus = custom;
						try
						{
							custom = errorBars.MinusValues().Count <= index ? 0d : Convert.ToDouble(errorBars.MinusValues()[index]);
						}
						catch (Exception ex)
						{
							GraphicsUtils.LogException(ex);
						}
						minus = custom;
						break;
					case LabelMode.Fixed:
						plus = errorBars.Value();
						minus = plus;
						break;
					case LabelMode.Percentage:
						plus = errorBars.Value() * Math.Abs(value) / 100d;
						minus = plus;
						break;
				}
				plusLength = (float)plus / (float)(maximum - minimum) * bounds.Height;
				minusLength = (float)minus / (float)(maximum - minimum) * bounds.Height;
				// Moves the anchor from the baseline to the bar's value end.
				if (valueAxis.IsReversed())
				{
					anchor.Y -= height;
				}
				else
				{
					anchor.Y += height;
				}
				errorBars.AddBar(anchor, plusLength, minusLength);
			}

			float top = baseline;
			// After this block height is positive and top is the upper edge of the bar.
			if (valueAxis.IsReversed())
			{
				if (height < 0f)
				{
					height = -height;
				}
				else
				{
					top -= height;
				}
			}
			else if (height < 0f)
			{
				height = -height;
				top -= height;
			}

			RectangleF cell = new RectangleF(left, top, barWidth, height + 1f);
			// Clips the bar vertically to bounds, allowing one pixel of overflow at the bottom.
			if (cell.Y < bounds.Y)
			{
				cell.Height -= bounds.Y - cell.Y;
				cell.Y = bounds.Y;
			}
			if (cell.Bottom > bounds.Bottom + 1)
			{
				cell.Height -= cell.Bottom - bounds.Bottom;
			}
			// Bars lying wholly outside bounds horizontally get no entry.
			if (!(cell.Right >= bounds.X) || !(cell.Left <= bounds.Right))
			{
				continue;
			}
			if (cell.X < bounds.X)
			{
				cell.Width -= bounds.X - cell.X;
				cell.X = bounds.X;
			}
			else if (cell.Right > bounds.Right)
			{
				cell.Width -= cell.Right - bounds.Right;
			}
			// Bars clipped to less than about a third of their width are dropped.
			if (!(cell.Width + 1f >= (barWidth - 1f) / 3f))
			{
				continue;
			}
			// Zero-height bars skip the border but still get an entry.
			if (!zeroHeight)
			{
				DrawCellBorder(context, point, cell, chart.GetPalette(series.Marked()).GetColor(seriesIndex), baseline, valueAxis);
			}

			object[] entry = new object[5];
			bool above;
			// The label goes above when the bar starts above the baseline; for a zero value, the
			// axis direction decides.
			if (cell.Y < baseline)
			{
				above = true;
			}
			else if (value != 0d)
			{
				above = false;
			}
			else
			{
				above = !valueAxis.IsReversed();
			}
			entry[0] = seriesIndex;
			entry[1] = index;
			entry[2] = cell;
			entry[3] = categoryAxis;
			entry[4] = above;
			result.Add(entry);
		}
		return result;
	}
}
