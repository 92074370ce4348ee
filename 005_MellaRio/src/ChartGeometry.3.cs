/*
 * Computes screen points for one series of a 100%-stacked chart, where each value's height is its
 * share of the category's total. The points for this series and for the series just below it in
 * the stack are gathered as rows. Error bars for this series are drawn along the way. The rows
 * then go to RenderCurveSegments, which fills the returned list.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct ChartGeometry
{
	internal static ArrayList BuildSeriesPoints(RenderContext context, Analyzer analyzer, DataPoint series, Rectangle bounds, float baseline, int pointCount)
	{
		ArrayList result = new ArrayList();
		// With fewer than two points the method returns the empty list without reading any axis.
		if (pointCount < 2)
		{
			return result;
		}

		AxisSide side = series.GetAxisSide();
		FormatOptions kind = FormatOptions.Stacked100;

		ValueRange categoryAxis;
		ValueRange valueAxis;
		if (side == AxisSide.Secondary)
		{
			categoryAxis = analyzer.GetSecondaryCategoryAxis();
			valueAxis = analyzer.GetSecondaryValueAxis();
		}
		else
		{
			categoryAxis = analyzer.GetPrimaryCategoryAxis();
			valueAxis = analyzer.GetPrimaryValueAxis();
		}

		// Date category axes are handled by BuildLabelPoints instead.
		if (categoryAxis.GetKind() == StepKind2.Date)
		{
			return BuildLabelPoints(context, analyzer, series, bounds, baseline, side);
		}

		float zero;
		// This is the pixel position of value zero. For example, an axis of 0 to 100 with bounds.Y
		// 10 and height 200 puts it at 10 + 100/100 * 200 = 210 when not reversed.
		if (valueAxis.IsReversed())
		{
			zero = bounds.Bottom - (float)valueAxis.Maximum() / (float)(valueAxis.Maximum() - valueAxis.Minimum()) * bounds.Height;
		}
		else
		{
			zero = bounds.Y + (float)valueAxis.Maximum() / (float)(valueAxis.Maximum() - valueAxis.Minimum()) * bounds.Height;
		}

		SeriesCollection collection = analyzer.GetSeriesCollection();
		bool smooth = series.IsSmoothed();
		LayoutOptions layout = series.GetLayoutOptions();

		int categoryCount = pointCount;
		if (categoryAxis.HasMaximum)
		{
			categoryCount = (int)categoryAxis.Maximum();
		}

		// When points sit between categories, each category gets a full slot; otherwise points sit
		// on the edges, so n categories give n - 1 gaps. A single category still gets one gap,
		// which avoids dividing by zero.
		int intervals;
		if (categoryAxis.IsBetweenCategories() || analyzer.IsCrossBetween())
		{
			intervals = categoryCount;
		}
		else
		{
			intervals = categoryCount - 1;
			if (intervals == 0)
			{
				intervals = 1;
			}
		}

		double step = (double)bounds.Width / (double)intervals;
		ArrayList rows = new ArrayList();
		IList stacked = collection.FindAll(side, new FormatOptions[] { kind });
		ArrayList drawn = new ArrayList();
		int position = collection.IndexOf(series, side, new FormatOptions[] { kind });
		DataPoint previousSeries = null;
		// Only the series directly below this one is added, so a pair of rows can be handed on to
		// RenderCurveSegments.
		if (position > 0)
		{
			previousSeries = collection.Find(position - 1, side, new FormatOptions[] { kind });
		}
		if (previousSeries != null)
		{
			drawn.Add(previousSeries);
		}
		drawn.Add(series);

		for (int seriesIndex = 0; seriesIndex < drawn.Count; seriesIndex++)
		{
			DataPoint current = (DataPoint)drawn[seriesIndex];
			int stackIndex = collection.IndexOf(current, side, new FormatOptions[] { kind });
			ArrayList points = new ArrayList();
			ChartSheet values = collection.GetByIndex(current.GetIndex()).GetPoints();

			for (int pointIndex = 0; pointIndex < pointCount; pointIndex++)
			{
				ChartElement element = values.GetElement(pointIndex);
				double x = (float)step * pointIndex + 1f;
				if (categoryAxis.IsBetweenCategories() || analyzer.IsCrossBetween())
				{
					x += (float)(step / 2d);
				}
				if (categoryAxis.IsReversed())
				{
					x = bounds.X + bounds.Width - x;
				}
				else
				{
					x = bounds.X + x;
				}

				// A missing value reuses the point at the same index in an earlier row. The first
				// row falls back to the baseline, so every row keeps a point for each index.
				if (element == null)
				{
					for (int previous = seriesIndex; previous > 0; previous--)
					{
						object earlier = ((ArrayList)rows[previous - 1])[pointIndex];
						if (earlier != null)
						{
							points.Add((PointF)earlier);
							break;
						}
					}
					if (seriesIndex == 0)
					{
						points.Add(new PointF((float)x, baseline));
					}
					continue;
				}

				double value = element.Left();
				double stackedValue = value;
				double total = 0d;
				// The running total adds every lower series in the stack. The grand total adds the
				// absolute values of all stacked series at this index.
				for (int below = 0; below < stackIndex; below++)
				{
					ChartElement lower = ((DataPoint)stacked[below]).GetPoints().GetElement(pointIndex);
					if (lower != null)
					{
						stackedValue += lower.Left();
					}
				}
				for (int column = 0; column < stacked.Count; column++)
				{
					ChartElement cell = ((DataPoint)stacked[column]).GetPoints().GetElement(pointIndex);
					if (cell != null)
					{
						total += Math.Abs(cell.Left());
					}
				}

				float offset = 0f;
				// The stacked value becomes a percentage of the total, then pixels. For example, a
				// stacked value of 5 with a total of 10 is 50%; on a 0 to 100 axis with height
				// 200, that is an offset of 100 px.
				if (total != 0d)
				{
					offset = (float)Math.Abs(stackedValue) * 100f / (float)total / (float)(valueAxis.Maximum() - valueAxis.Minimum()) * bounds.Height;
				}

				float y;
				if (valueAxis.IsReversed())
				{
					y = stackedValue <= 0d ? zero - offset : zero + offset;
				}
				else
				{
					y = stackedValue <= 0d ? zero + offset : zero - offset;
				}

				PointF point = new PointF((float)x, y);
				points.Add(point);

				// Error bars apply only to the requested series, not to the series drawn below it.
				if (!current.Equals(series))
				{
					continue;
				}

				AxisScale errorBars = series.GetErrorBars();
				if (errorBars == null)
				{
					continue;
				}

				double plus = 0d;
				double minus = 0d;
				switch (errorBars.GetValueType())
				{
					case Alignment2.Custom:
						// For custom values, an index past the end of the list counts as zero.
						plus = errorBars.PlusValues().Count > pointIndex ? errorBars.ToDouble(errorBars.PlusValues()[pointIndex]) : 0d;
						minus = errorBars.MinusValues().Count > pointIndex ? errorBars.ToDouble(errorBars.MinusValues()[pointIndex]) : 0d;
						break;
					case Alignment2.Fixed:
						plus = errorBars.GetAmount();
						minus = plus;
						break;
					case Alignment2.Percentage:
						plus = errorBars.GetAmount() * Math.Abs(value) / 100d;
						minus = plus;
						break;
				}

				// Error amounts are scaled by the same percentage rule as the values, and are zero
				// when the total is zero.
				minus = total != 0d ? minus * 100d / total : 0d;
				plus = total != 0d ? plus * 100d / total : 0d;
				float plusHeight = (float)plus / (float)(valueAxis.Maximum() - valueAxis.Minimum()) * bounds.Height;
				float minusHeight = (float)minus / (float)(valueAxis.Maximum() - valueAxis.Minimum()) * bounds.Height;
				errorBars.Draw(point, plusHeight, minusHeight);
			}

			rows.Add(points);
		}

		RenderCurveSegments(context, drawn, rows, baseline, smooth, layout, result, categoryAxis, bounds);
		return result;
	}
}
