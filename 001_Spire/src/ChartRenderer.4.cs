/*
 * Lays out the horizontal bars of one bar series, one per category point, and returns their
 * clipped rectangles. The series orientation picks the primary or secondary axes, and a
 * logarithmic value axis puts its range and crossing value on log scale. The plot height is split
 * into category rows, and each bar sits inside its row according to the series' position among the
 * bar series of the same orientation. Error bar geometry is set on the series' error bars along
 * the way. Each result entry is an object array holding the series index, the point index, the
 * bounds and a positive-side flag.
 */
using Spire.Presentation.Drawing;
using System;
using System.Collections;
using System.Drawing;

internal partial struct ChartRenderer
{
	/// <summary>
	/// originX is the x where every bar is anchored before its signed length is applied.
	/// </summary>
	private static ArrayList LayoutRows(LayoutContext context, DataSource dataSource, ChartSeries2 series, Rectangle plotArea, float originX, double crossValue)
	{
		Orientation orientation = series.GetOrientation();
		ChartBuilder seriesCollection = dataSource.GetSeries();
		Axis2 categoryAxis;
		Axis2 valueAxis;
		int seriesCount;
		ArrayList categories;
		if (orientation == Orientation.Primary)
		{
			categoryAxis = dataSource.GetPrimaryCategoryAxis();
			valueAxis = dataSource.GetPrimaryValueAxis();
			seriesCount = seriesCollection.Count(Orientation.Primary, Cell2.Bar);
			categories = ColumnCollector.Collect(dataSource.GetSeries().GetPrimaryCategories(), dataSource.GetBaseUnit());
		}
		else
		{
			categoryAxis = dataSource.GetSecondaryCategoryAxis();
			valueAxis = dataSource.GetSecondaryValueAxis();
			seriesCount = seriesCollection.Count(Orientation.Secondary, Cell2.Bar);
			categories = ColumnCollector.Collect(dataSource.GetSeries().GetSecondaryCategories(), dataSource.GetBaseUnit());
		}
		double maximum = valueAxis.IsLogarithmic() ? valueAxis.ToLogScale(valueAxis.GetMaximum()) : valueAxis.GetMaximum();
		double minimum = valueAxis.IsLogarithmic() ? valueAxis.ToLogScale(valueAxis.GetMinimum()) : valueAxis.GetMinimum();
		crossValue = valueAxis.IsLogarithmic() ? valueAxis.ToLogScale(crossValue) : crossValue;
		float overlap = series.GetOverlap() / 100f;
		float gapWidth = series.GetGapWidth() / 100f;
		ArrayList result = new ArrayList();
		int count = categories.Count;
		Cursor unit = categoryAxis.GetUnit();
		int axisMinimum = (int)categoryAxis.GetMinimum();
		int axisMaximum = (int)categoryAxis.GetMaximum();
		int rowCount;
		// Between tick marks gets one extra row so categories fall in row centres; otherwise the
		// count is kept at least 1 so the division below never divides by zero.
		if (categoryAxis.IsBetweenTickMarks() || dataSource.IsCrossBetween())
		{
			rowCount = LayoutMath.CountUnits(unit, axisMaximum, axisMinimum, dataSource.GetBaseUnit()) + 1;
		}
		else
		{
			rowCount = LayoutMath.CountUnits(unit, axisMaximum, axisMinimum, dataSource.GetBaseUnit());
			if (rowCount == 0)
			{
				rowCount = 1;
			}
		}
		double rowHeight = (double)plotArea.Height / (double)rowCount;
		for (int i = 0; i < count; i++)
		{
			DataPoint point = series.GetPoints().ItemAt(i);
			// With 2 series, overlap 0 and gap width 150%, the row height is divided by 2 - 0 +
			// 1.5 = 3.5, so a 70px row gives 20px bars and a 30px gap.
			float barHeight = (float)(rowHeight / (seriesCount - overlap * (seriesCount - 1) + gapWidth));
			float overlapHeight = barHeight * overlap;
			float gapHeight = barHeight * gapWidth;
			int category = int.Parse(categories[i].ToString());
			category = LayoutMath.Align(unit, category, dataSource.GetBaseUnit());
			int offset = LayoutMath.CountUnits(unit, category, axisMinimum, dataSource.GetBaseUnit());
			float rowOffset = (float)(rowHeight * offset);
			// Categories on tick marks shift back by half a row so each bar group is centred on
			// its tick.
			if (!categoryAxis.IsBetweenTickMarks() && !dataSource.IsCrossBetween())
			{
				rowOffset -= (float)(rowHeight / 2.0);
			}
			float top;
			if (!categoryAxis.IsReversed())
			{
				// Unreversed rows count upward from the plot bottom, and half the gap is left on
				// each side of the bar group.
				top = plotArea.Y + plotArea.Height - barHeight - rowOffset - gapHeight / 2f;
			}
			else
			{
				top = plotArea.Y + rowOffset + gapHeight / 2f;
			}
			int seriesIndex = seriesCollection.IndexOf(series, orientation, new Cell2[] { Cell2.Bar });
			// The list returned here is new and empty, so any bars already collected are dropped.
			if (seriesIndex == -1)
			{
				return new ArrayList();
			}
			int seriesNumber = series.GetIndex();
			if (!categoryAxis.IsReversed())
			{
				top -= seriesIndex * (barHeight - overlapHeight);
			}
			else
			{
				top += seriesIndex * (barHeight - overlapHeight);
			}
			// Empty points are skipped only after their slot is computed, so they still leave a
			// gap.
			if (point == null || point.IsEmpty())
			{
				continue;
			}
			double value = point.GetValue();
			// The length is signed and is negative when the value exceeds the crossing: crossing
			// 0, value 5, range 0..10 and width 200 give -100.
			float length = (float)(crossValue - value) / (float)(maximum - minimum) * plotArea.Width;
			bool zeroLength = false;
			if (length == 0f)
			{
				zeroLength = true;
			}
			float left = originX;
			ErrorBars errorBars = series.GetErrorBars();
			PointF errorOrigin = new PointF(originX, top + barHeight / 2f);
			double plus = 0.0;
			double minus = 0.0;
			float plusLength = 0f;
			float minusLength = 0f;
			if (errorBars != null)
			{
				switch (errorBars.GetValueType())
				{
				case FillMode.Custom:
				{
					double custom = 0.0;
					try
					{
						// An index past the end of the custom values gives 0.
						custom = (errorBars.GetPlusValues().Count <= i) ? 0.0 : Convert.ToDouble(errorBars.GetPlusValues()[i]);
					}
					catch (Exception exception)
					{
						ErrorLog.Write(exception);
					}
					plus = custom;
					try
					{
						custom = (errorBars.GetMinusValues().Count <= i) ? 0.0 : Convert.ToDouble(errorBars.GetMinusValues()[i]);
					}
					catch (Exception exception2)
					{
						ErrorLog.Write(exception2);
					}
					minus = custom;
					break;
				}
				case FillMode.Fixed:
					plus = errorBars.GetValue();
					minus = plus;
					break;
				case FillMode.Percentage:
					// The percentage is taken of the absolute value, so 10% of -40 gives 4 on each
					// side.
					plus = errorBars.GetValue() * Math.Abs(value) / 100.0;
					minus = plus;
					break;
				}
				plusLength = (float)plus / (float)(maximum - minimum) * plotArea.Width;
				minusLength = (float)minus / (float)(maximum - minimum) * plotArea.Width;
				if (valueAxis.IsReversed())
				{
					// This moves the error origin to the bar's far end, using the signed length
					// before it is made positive.
					errorOrigin.X += length;
				}
				else
				{
					errorOrigin.X -= length;
				}
				errorBars.SetGeometry(errorOrigin, plusLength, minusLength);
			}
			// This turns the length into a positive width and makes left the bar's left edge. On
			// an unreversed axis a negative length grows right from originX and a positive one
			// grows left. A reversed axis does the opposite.
			if (valueAxis.IsReversed())
			{
				if (length < 0f)
				{
					length = -length;
					left -= length;
				}
			}
			else if (length < 0f)
			{
				length = -length;
			}
			else
			{
				left -= length;
			}
			RectangleF bounds = new RectangleF(left, top, length + 1f, barHeight);
			// Vertical clipping; the bottom allows one pixel of overshoot.
			if (bounds.Y < plotArea.Y)
			{
				bounds.Height -= plotArea.Y - bounds.Y;
				bounds.Y = plotArea.Y;
			}
			if (bounds.Bottom > plotArea.Bottom + 1)
			{
				bounds.Height -= bounds.Bottom - plotArea.Bottom;
			}
			// Bars lying wholly outside the plot horizontally are dropped.
			if (bounds.Right < plotArea.X || bounds.Left > plotArea.Right)
			{
				continue;
			}
			if (bounds.X < plotArea.X)
			{
				bounds.Width -= plotArea.X - bounds.X;
				bounds.X = plotArea.X;
			}
			else if (bounds.Right > plotArea.Right)
			{
				bounds.Width -= bounds.Right - plotArea.Right;
			}
			// Bars clipped to less than about a third of their height are dropped.
			if (bounds.Height + 1f < (barHeight - 1f) / 3f)
			{
				continue;
			}
			if (!zeroLength)
			{
				ApplyBorderInset(context, point, bounds, originX, valueAxis);
			}
			// A zero value starting at originX takes its side from the value axis direction.
			bool positive;
			if (bounds.X < originX)
			{
				positive = false;
			}
			else if (value != 0.0)
			{
				positive = true;
			}
			else
			{
				positive = !valueAxis.IsReversed();
			}
			result.Add(new object[4]
			{
				seriesNumber,
				i,
				bounds,
				positive
			});
		}
		return result;
	}
}
