/*
 * Lays out the horizontal bars of one bar-chart series as one clipped rectangle per drawable data
 * point. It uses the primary or secondary axis scales and divides the plot height into category
 * bands. Each band is shared among the bar series on that scale, with overlap and gap, and each
 * bar is shifted by its series' order. Bar length is the distance from the point value to
 * baseValue, scaled over the value range, and error bars are added to the series' axis model
 * before clipping. Each entry in the result holds series index, point index, rectangle and a
 * direction flag.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct ChartLayout3
{
	private static ArrayList LayoutRows(RenderContext context, Worksheet3 chart, DataSeries series, Rectangle bounds, float baseX, double baseValue)
	{
		ScaleMode scaleMode = series.GetScaleMode();
		TokenKind kind = TokenKind.Bar;
		SeriesList seriesList = chart.GetSeriesList();

		AxisScale categoryScale;
		AxisScale valueScale;
		int seriesCount;
		ArrayList categories;
		if (scaleMode == ScaleMode.Primary)
		{
			categoryScale = chart.GetCategoryScale();
			valueScale = chart.GetValueScale();
			seriesCount = seriesList.CountSeries(ScaleMode.Primary, kind);
			categories = AxisLayout.CollectChildLists(chart.GetSeriesList().GetPrimaryGroups(), chart.IsMultiLevelCategory());
		}
		else
		{
			categoryScale = chart.GetSecondaryCategoryScale();
			valueScale = chart.GetSecondaryValueScale();
			seriesCount = seriesList.CountSeries(ScaleMode.Secondary, kind);
			categories = AxisLayout.CollectChildLists(chart.GetSeriesList().GetSecondaryGroups(), chart.IsMultiLevelCategory());
		}

		// On a logarithmic scale, maximum, minimum and baseValue are all moved into log space, so
		// the width ratio below uses one unit.
		double maximum = valueScale.IsLogarithmic() ? valueScale.ToLog(valueScale.GetMaximum()) : valueScale.GetMaximum();
		double minimum = valueScale.IsLogarithmic() ? valueScale.ToLog(valueScale.GetMinimum()) : valueScale.GetMinimum();
		if (valueScale.IsLogarithmic())
		{
			baseValue = valueScale.ToLog(baseValue);
		}

		// Overlap and gap width are stored as percentages, so overlap 0 and gap 150 become 0 and
		// 1.5.
		float overlap = series.GetOverlap() / 100f;
		float gapWidth = series.GetGapWidth() / 100f;
		ArrayList rows = new ArrayList();
		int categoryCount = categories.Count;
		ScaleInfo scaleInfo = categoryScale.GetScaleInfo();
		int categoryMin = (int)categoryScale.GetMinimum();
		int categoryMax = (int)categoryScale.GetMaximum();

		int bandCount;
		// Between-category placement or a category gap adds one band for the half bands at both
		// ends. Otherwise the count is forced to at least 1, so the division below never divides
		// by zero.
		if (categoryScale.IsBetweenCategories() || chart.HasCategoryGap())
		{
			bandCount = ChartRenderer.GetCategoryOffset(scaleInfo, categoryMax, categoryMin, chart.IsMultiLevelCategory()) + 1;
		}
		else
		{
			bandCount = ChartRenderer.GetCategoryOffset(scaleInfo, categoryMax, categoryMin, chart.IsMultiLevelCategory());
			if (bandCount == 0)
			{
				bandCount = 1;
			}
		}

		double bandHeight = (double)bounds.Height / (double)bandCount;
		for (int index = 0; index < categoryCount; index++)
		{
			DataPoint point = series.GetPoints().GetItem(index);
			// For example, band height 60, two series, overlap 0 and gap 1.5 give 60 / (2 + 1.5),
			// about 17.1 per bar, and a gap of about 25.7 split above and below.
			float barHeight = (float)(bandHeight / (seriesCount - overlap * (seriesCount - 1) + gapWidth));
			float overlapHeight = barHeight * overlap;
			float gapHeight = barHeight * gapWidth;
			int category = int.Parse(categories[index].ToString());
			category = ChartRenderer.ToCategoryIndex(scaleInfo, category, chart.IsMultiLevelCategory());
			int offset = ChartRenderer.GetCategoryOffset(scaleInfo, category, categoryMin, chart.IsMultiLevelCategory());
			float bandOffset = (float)(bandHeight * offset);
			if (!categoryScale.IsBetweenCategories() && !chart.HasCategoryGap())
			{
				// Without between-category placement, bands are centred on the tick, so the band
				// moves back by half its height.
				bandOffset -= (float)(bandHeight / 2d);
			}

			float top;
			if (categoryScale.IsReversed())
			{
				top = (float)(bounds.Y + bandOffset + gapHeight / 2f);
			}
			else
			{
				// When not reversed, bands count up from the bottom edge of bounds.
				top = bounds.Y + bounds.Height - barHeight - bandOffset - gapHeight / 2f;
			}

			// If the series is not among this scale's bar series, the whole call returns an empty
			// list.
			int order = seriesList.IndexOfSeries(series, scaleMode, new TokenKind[] { kind });
			if (order == -1)
			{
				return new ArrayList();
			}

			int seriesIndex = series.GetIndex();
			if (categoryScale.IsReversed())
			{
				// Each later series moves by one bar height less its overlap.
				top += order * (barHeight - overlapHeight);
			}
			else
			{
				top -= order * (barHeight - overlapHeight);
			}

			if (point == null || point.IsBlank())
			{
				continue;
			}

			double value = point.GetValue();
			// Width is negative when the value is above the base. For example, base 0, value 50,
			// range 0..100 and bounds width 400 give -200.
			float width = (float)(baseValue - value) / (float)(maximum - minimum) * bounds.Width;
			bool isEmptyBar = width == 0f;

			float left = baseX;
			AxisModel errorBars = series.GetAxisModel();
			PointF anchor = new PointF(baseX, top + barHeight / 2f);
			double plus = 0d;
			double minus = 0d;
			float plusLength = 0f;
			float minusLength = 0f;
			if (errorBars != null)
			{
				switch (errorBars.GetKind())
				{
				case LabelAlignment.Custom:
					plus = errorBars.GetPlusValues().Count > index ? errorBars.ToDouble(errorBars.GetPlusValues()[index]) : 0d;
					minus = errorBars.GetMinusValues().Count > index ? errorBars.ToDouble(errorBars.GetMinusValues()[index]) : 0d;
					break;
				case LabelAlignment.Fixed:
					plus = errorBars.GetAmount();
					minus = plus;
					break;
				case LabelAlignment.Percent:
					plus = errorBars.GetAmount() * Math.Abs(value) / 100d;
					minus = plus;
					break;
				}

				plusLength = (float)plus / (float)(maximum - minimum) * bounds.Width;
				minusLength = (float)minus / (float)(maximum - minimum) * bounds.Width;
				if (valueScale.IsReversed())
				{
					// This moves the error-bar anchor from baseX to the value end of the bar.
					anchor.X += width;
				}
				else
				{
					anchor.X -= width;
				}
				errorBars.AddBar(anchor, plusLength, minusLength);
			}

			// A negative width is flipped and left is adjusted, so the bar lies on the side of
			// baseX its value and axis direction call for.
			if (valueScale.IsReversed())
			{
				if (width < 0f)
				{
					width = -width;
					left -= width;
				}
			}
			else if (width < 0f)
			{
				width = -width;
			}
			else
			{
				left -= width;
			}

			// The extra pixel of width keeps the bar from ending one pixel short.
			RectangleF rect = new RectangleF(left, top, width + 1f, barHeight);
			if (rect.Y < bounds.Y)
			{
				rect.Height -= bounds.Y - rect.Y;
				rect.Y = bounds.Y;
			}
			// The bottom is trimmed only when it overshoots by more than one pixel.
			if (rect.Bottom > bounds.Bottom + 1)
			{
				rect.Height -= rect.Bottom - bounds.Bottom;
			}
			// Bars lying wholly outside the plot horizontally are dropped.
			if (!(rect.Right >= bounds.X) || !(rect.Left <= bounds.Right))
			{
				continue;
			}
			if (rect.X < bounds.X)
			{
				rect.Width -= bounds.X - rect.X;
				rect.X = bounds.X;
			}
			else if (rect.Right > bounds.Right)
			{
				rect.Width -= rect.Right - bounds.Right;
			}
			// Bars trimmed below about a third of their full height are skipped.
			if (!(rect.Height + 1f >= (barHeight - 1f) / 3f))
			{
				continue;
			}

			if (!isEmptyBar)
			{
				// Zero-length bars skip content fitting.
				FitCellContent(context, point, rect, baseX, valueScale);
			}

			object[] entry = new object[4];
			bool pointsForward;
			// The flag is false when the bar starts left of baseX. Zero values take the direction
			// of the value axis.
			if (rect.X < baseX)
			{
				pointsForward = false;
			}
			else if (value != 0d)
			{
				pointsForward = true;
			}
			else
			{
				pointsForward = !valueScale.IsReversed();
			}

			entry[0] = seriesIndex;
			entry[1] = index;
			entry[2] = rect;
			entry[3] = pointsForward;
			rows.Add(entry);
		}

		return rows;
	}
}
