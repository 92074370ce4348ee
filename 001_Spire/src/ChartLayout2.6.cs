/*
 * Lays out line-type series on a plot rectangle and queues their point labels. BuildSeriesCommands
 * walks every plain line or line-with-markers series on the same axis group and turns each
 * category value into a pixel point. For the series being laid out it also records error bars,
 * drop lines, label positions and commands, and draws its connecting line. A final pass compares
 * the same category across all those series to add high-low lines and up/down bars. RenderPoints
 * takes the returned four-item commands in the same order and lays out each point's labels.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Drawing;
using LanvoDex;
using LanvoDex.Graphics;

internal partial struct ChartLayout2
{
	/// <summary>
	/// Each command is an object array of series order, point index, PointF position and category
	/// axis, in that order. The label scale is the chart scale times ScaleFactor, truncated to an
	/// int.
	/// </summary>
	internal static void RenderPoints(RenderContext3 context, ChartModel chart, System.Collections.ArrayList commands)
	{
		for (int index = 0; index < commands.Count; index++)
		{
			object[] array = (object[])commands[index];
			int seriesOrder = (int)array[0];
			int pointIndex = (int)array[1];
			System.Drawing.PointF position = (System.Drawing.PointF)array[2];
			AxisScale2 categoryAxis = (AxisScale2)array[3];
			int scale = (int)(chart.GetScale() * MathHelper3.ScaleFactor);
			ChartLayout2.LayoutPointLabels(context, categoryAxis, seriesOrder, pointIndex, position, scale);
		}
	}

	/// <summary>
	/// originY is the pixel y of the value origin and originValue is its data value. The other
	/// series on the axis group are still walked so that the cross-series pass can compare them.
	/// The returned list holds commands only for points of the given series.
	/// </summary>
	private static System.Collections.ArrayList BuildSeriesCommands(RenderContext3 context, ChartSeries2 series, System.Drawing.Rectangle bounds, float originY, double originValue)
	{
		ChartModel chart = series.GetChart();
		Spire.Presentation.Converter.Cells.Charts.Interface.Enums.ChartType_Chart[] lineTypes = new Spire.Presentation.Converter.Cells.Charts.Interface.Enums.ChartType_Chart[]
		{
			Spire.Presentation.Converter.Cells.Charts.Interface.Enums.ChartType_Chart.Line,
			Spire.Presentation.Converter.Cells.Charts.Interface.Enums.ChartType_Chart.LineWithDataMarkers
		};
		AxisGroup axisGroup = series.GetAxisGroup();
		ChartBuilder builder = chart.GetSeriesBuilder();
		// Gap width is a percentage, so 150 gives a ratio of 1.5, which later narrows the up/down
		// bars.
		float gapRatio = series.GetGapWidth() / 100f;

		AxisScale2 categoryAxis;
		AxisScale2 valueAxis;
		System.Collections.ArrayList categories;
		if (axisGroup == AxisGroup.Secondary)
		{
			categoryAxis = chart.GetSecondaryCategoryAxis();
			valueAxis = chart.GetSecondaryValueAxis();
			categories = AxisLabelLayout.CollectDescendants(chart.GetSeriesBuilder().GetSecondaryCategories(), chart.IsDateAxis());
		}
		else
		{
			categoryAxis = chart.GetCategoryAxis();
			valueAxis = chart.GetValueAxis();
			categories = AxisLabelLayout.CollectDescendants(chart.GetSeriesBuilder().GetCategories(), chart.IsDateAxis());
		}

		// On a logarithmic axis the maximum, minimum and origin are all converted with ToLogScale
		// before the offsets below are taken from them.
		double maximum = valueAxis.IsLogarithmic() ? valueAxis.ToLogScale(valueAxis.GetMaximum()) : valueAxis.GetMaximum();
		double minimum = valueAxis.IsLogarithmic() ? valueAxis.ToLogScale(valueAxis.GetMinimum()) : valueAxis.GetMinimum();
		if (valueAxis.IsLogarithmic())
		{
			originValue = valueAxis.ToLogScale(originValue);
		}

		bool hasDropLines = series.HasDropLines();
		AxisOwner dropLines = series.GetDropLines();
		AxisOwner highLowLines = series.GetHighLowLines();
		LabelBounds upBars = series.GetUpBars();
		LabelBounds downBars = series.GetDownBars();
		int categoryCount = categories.Count;
		PairedIndex indexMap = categoryAxis.GetIndexMap();
		int axisMinimum = (int)categoryAxis.GetMinimum();
		int axisMaximum = (int)categoryAxis.GetMaximum();

		int slotCount;
		// An extra slot is added when points sit between categories or bars share the chart, so
		// each point can be shifted half a slot to a slot centre. Otherwise a zero count is raised
		// to 1 so the slot-width division has a non-zero divisor. For example, a count of 4 gives
		// 5 slots, each 100 pixels wide on a 500-pixel plot.
		if (categoryAxis.IsBetweenCategories() || chart.HasBarSeries())
		{
			slotCount = ChartLabelLayout.CountCategories(indexMap, axisMaximum, axisMinimum, chart.IsDateAxis()) + 1;
		}
		else
		{
			slotCount = ChartLabelLayout.CountCategories(indexMap, axisMaximum, axisMinimum, chart.IsDateAxis());
			if (slotCount == 0)
			{
				slotCount = 1;
			}
		}

		double slotWidth = (double)bounds.Width / (double)slotCount;
		// Holds the width of the last laid-out category, which later sizes every up/down bar.
		float categoryWidth = 0f;
		System.Collections.ArrayList commands = new System.Collections.ArrayList();
		System.Collections.ArrayList seriesPoints = new System.Collections.ArrayList();
		System.Collections.IList lineSeries = builder.GetSeries(axisGroup, lineTypes);

		for (int seriesIndex = 0; seriesIndex < lineSeries.Count; seriesIndex++)
		{
			ChartSeries2 current = (ChartSeries2)lineSeries[seriesIndex];
			builder.PrepareSeries(current, axisGroup, lineTypes);
			int seriesOrder = current.GetIndex();
			// positions is kept sorted by x for line drawing. columnPoints stays aligned with
			// category indexes, so the final pass can match points across series by index.
			System.Collections.ArrayList positions = new System.Collections.ArrayList();
			System.Collections.ArrayList columnPoints = new System.Collections.ArrayList();

			double mean = 0d;
			int averagedCount = 0;
			for (int index = 0; index < categoryCount; index++)
			{
				DataPoint point = series.GetPoints().GetItem(index);
				if (point != null && !point.IsEmpty() && !point.IsMissing())
				{
					mean += point.GetValue();
					averagedCount++;
				}
			}
			// The mean is read from the series being laid out, not from the current one in the
			// loop, and is divided by the number of points summed, so an empty or missing point is
			// left out. It is only used to centre standard-deviation error bars.
			if (averagedCount > 0)
			{
				mean /= averagedCount;
			}

			for (int pointIndex = 0; pointIndex < categoryCount; pointIndex++)
			{
				DataPoint row = current.GetPoints().GetItem(pointIndex);
				// A null or empty point adds a null placeholder to both lists, which keeps
				// columnPoints aligned with the category indexes.
				if (row == null || row.IsEmpty())
				{
					positions.Add(null);
					columnPoints.Add(null);
					continue;
				}

				// The category text must parse as an integer, or int.Parse throws. For example, an
				// offset of 2 with 100-pixel slots gives left 200, or 250 once centred.
				int category = int.Parse(categories[pointIndex].ToString());
				category = ChartLabelLayout.MapCategoryIndex(indexMap, category, chart.IsDateAxis());
				int offset = ChartLabelLayout.CountCategories(indexMap, category, axisMinimum, chart.IsDateAxis());
				float left = (float)(slotWidth * offset);
				// The category width is the number of categories between this category and the one
				// a major unit later, times the slot width.
				categoryWidth = (float)(slotWidth * ChartLabelLayout.CountCategories(indexMap, ChartLabelLayout.AdvanceCategory(categoryAxis.GetIndexMap(), categoryAxis.GetBaseUnit(), (int)categoryAxis.GetMajorUnit(), category, chart.IsDateAxis()), category, chart.IsDateAxis()));
				if (categoryAxis.IsBetweenCategories() || chart.HasBarSeries())
				{
					left += (float)(slotWidth / 2d);
				}

				float x;
				// A reversed axis measures from the right edge. With bounds X 10, width 500 and
				// left 100, x is 110 normally and 410 when reversed.
				if (!categoryAxis.IsReversed())
				{
					x = bounds.X + left;
				}
				else
				{
					x = bounds.X + bounds.Width - left;
				}

				float y = originY;
				float value = (float)row.GetValue();
				// The offset is the value's share of the axis range times the plot height. A value
				// of 30 on a 0 to 100 axis with origin 0 and height 400 gives 120 pixels.
				float offsetY = (float)(value - originValue) / (float)(maximum - minimum) * bounds.Height;
				SeriesFormat errorBars = series.GetErrorBars();
				System.Drawing.PointF barOrigin = new System.Drawing.PointF(x, originY);
				float plusLength = 0f;
				float minusLength = 0f;

				if (errorBars != null)
				{
					double length;
					// Error-bar lengths convert data amounts to pixels through the tick spacing.
					// With height 400 and 5 ticks the spacing is 100, so with a major unit of 20 a
					// custom value of 10 gives 50 pixels. With fewer than two ticks every length
					// is 0.
					double tickInterval = valueAxis.Ticks.Count > 1 ? (double)bounds.Height / (valueAxis.Ticks.Count - 1) : 0d;
					switch (errorBars.GetValueType())
					{
					case TabStop.Custom:
					{
						double customValue = 0d;
						// A missing index gives 0. A failed conversion is logged and customValue
						// keeps its previous value, so the minus length can reuse the plus amount.
						try
						{
							customValue = errorBars.GetPlusValues().Count <= pointIndex ? 0d : System.Convert.ToDouble(errorBars.GetPlusValues()[pointIndex]);
						}
						catch (System.Exception ex)
						{
							ErrorLogger.Log(ex);
						}
						length = tickInterval * (customValue / valueAxis.GetMajorUnit());
						// The double is reparsed from its text. If parsing fails, the out value is
						// 0.
						float.TryParse(length.ToString(), out plusLength);
						try
						{
							customValue = errorBars.GetMinusValues().Count <= pointIndex ? 0d : System.Convert.ToDouble(errorBars.GetMinusValues()[pointIndex]);
						}
						catch (System.Exception ex)
						{
							ErrorLogger.Log(ex);
						}
						length = tickInterval * (customValue / valueAxis.GetMajorUnit());
						float.TryParse(length.ToString(), out minusLength);
						break;
					}
					case TabStop.FixedValue:
						length = tickInterval * (errorBars.GetValue() / valueAxis.GetMajorUnit());
						float.TryParse(length.ToString(), out plusLength);
						minusLength = plusLength;
						break;
					case TabStop.Percentage:
						// For example, a value of 50 with a major unit of 10 and 20% gives exactly
						// one tick spacing.
						length = tickInterval * (row.GetValue() / valueAxis.GetMajorUnit() * (errorBars.GetValue() / 100d));
						float.TryParse(length.ToString(), out plusLength);
						minusLength = plusLength;
						break;
					case TabStop.StandardDeviation:
					{
						// The value multiplies the tick spacing directly, without dividing by the
						// major unit.
						length = tickInterval * errorBars.GetValue();
						float.TryParse(length.ToString(), out plusLength);
						minusLength = plusLength;
						// Standard-deviation bars are centred on the series mean rather than on
						// the point, and they are added here for the series being laid out only.
						float meanY = originY - (float)((mean - originValue) / (maximum - minimum) * bounds.Height);
						if (current.Equals(series))
						{
							errorBars.AddBar(new System.Drawing.PointF(barOrigin.X, meanY), plusLength, minusLength);
						}
						break;
					}
					case TabStop.StandardError:
						// Standard-error bars ignore the data. They are 1.2 tick spacings long
						// when the plot is no taller than wide, and 0.8 otherwise.
						if (bounds.Height <= bounds.Width)
						{
							plusLength = (float)(tickInterval * 1.2);
						}
						else
						{
							plusLength = (float)(tickInterval * 0.8);
						}
						minusLength = plusLength;
						break;
					}

					// Every bar type except standard deviation is moved from the origin to the
					// point's own y, using the same offset as the point.
					if (errorBars.GetValueType() != TabStop.StandardDeviation)
					{
						if (valueAxis.IsReversed())
						{
							barOrigin.Y += offsetY;
						}
						else
						{
							barOrigin.Y -= offsetY;
						}
					}
				}

				if (current.Equals(series) && errorBars != null && errorBars.GetValueType() != TabStop.StandardDeviation)
				{
					errorBars.AddBar(barOrigin, plusLength, minusLength);
				}

				if (valueAxis.IsReversed())
				{
					y += offsetY;
				}
				else
				{
					y -= offsetY;
				}

				System.Drawing.PointF position = new System.Drawing.PointF(x, y);
				columnPoints.Add(position);
				// The insertion keeps positions in ascending x, skipping nulls. A point with an
				// equal x goes after the existing ones, and the largest x is appended. This
				// ordering matters on a reversed axis, where categories arrive in descending x.
				if (positions.Count == 0)
				{
					positions.Add(position);
				}
				else
				{
					int insertAt = 0;
					for (; insertAt < positions.Count; insertAt++)
					{
						if (positions[insertAt] != null && position.X < ((System.Drawing.PointF)positions[insertAt]).X)
						{
							positions.Insert(insertAt, position);
							break;
						}
					}
					if (insertAt == positions.Count)
					{
						positions.Add(position);
					}
				}

				if (current.Equals(series))
				{
					if (hasDropLines)
					{
						// The drop line runs straight down or up from the point to the origin
						// line.
						dropLines.AddLine(x, y, x, originY);
					}
					row.GetLabel().SetPosition(x, y);
					object[] command = new object[4];
					command[0] = seriesOrder;
					command[1] = pointIndex;
					command[2] = position;
					command[3] = categoryAxis;
					commands.Add(command);
				}
			}

			// The count includes null placeholders, so a line can be requested with only one real
			// point.
			if (current.Equals(series) && positions.Count > 1)
			{
				DrawSeriesLines(context, series, positions, bounds);
			}
			seriesPoints.Add(columnPoints);
		}

		// For each category, every series' point at that index is compared to find the extremes
		// and the first and last series' positions.
		for (int pointIndex = 0; pointIndex < categoryCount; pointIndex++)
		{
			bool hasMax = false;
			bool hasMin = false;
			float maxY = 0f;
			float minY = 0f;
			float centerX = 0f;
			bool hasFirst = false;
			bool hasLast = false;
			float firstY = 0f;
			float lastY = 0f;

			for (int seriesIndex = 0; seriesIndex < seriesPoints.Count; seriesIndex++)
			{
				System.Collections.ArrayList positions = (System.Collections.ArrayList)seriesPoints[seriesIndex];
				if (positions.Count <= pointIndex || positions[pointIndex] == null)
				{
					continue;
				}

				System.Drawing.PointF position = (System.Drawing.PointF)positions[pointIndex];
				centerX = position.X;
				// The first point seeds maxY, and the second decides which of the two is the
				// larger pixel y. A high-low line therefore needs at least two series with a point
				// in this category.
				if (!hasMax)
				{
					maxY = position.Y;
					hasMax = true;
				}
				else if (!hasMin)
				{
					if (maxY < position.Y)
					{
						minY = maxY;
						maxY = position.Y;
					}
					else
					{
						minY = position.Y;
					}
					hasMin = true;
				}
				else
				{
					if (maxY < position.Y)
					{
						maxY = position.Y;
					}
					if (minY > position.Y)
					{
						minY = position.Y;
					}
				}

				// First and last refer to list order. With a single series the first branch always
				// wins, so hasLast stays false and no up/down bar is made.
				if (seriesIndex == 0)
				{
					firstY = position.Y;
					hasFirst = true;
				}
				else if (seriesIndex == seriesPoints.Count - 1)
				{
					lastY = position.Y;
					hasLast = true;
				}
			}

			if (series.HasHighLowLines() && hasMax && hasMin)
			{
				highLowLines.AddLine(centerX, maxY, centerX, minY);
			}

			if (series.HasUpDownBars() && hasFirst && hasLast)
			{
				// For example, a 100-pixel category with a 150% gap gives a bar 40 pixels wide,
				// truncated to an int.
				int barWidth = (int)(categoryWidth / (1f + gapRatio));
				System.Drawing.RectangleF bar = default(System.Drawing.RectangleF);
				// When the last series lies at a larger pixel y, the rectangle goes to the down
				// bars, otherwise to the up bars. Either way it spans from the smaller y to the
				// larger.
				if (firstY <= lastY)
				{
					bar.Width = (float)barWidth;
					bar.Height = lastY - firstY;
					bar.X = centerX - bar.Width / 2f;
					bar.Y = firstY;
					FitLabelRect(context, downBars, bar);
				}
				else
				{
					bar.Width = (float)barWidth;
					bar.Height = firstY - lastY;
					bar.X = centerX - bar.Width / 2f;
					bar.Y = lastY;
					FitLabelRect(context, upBars, bar);
				}
			}
		}

		// Only the given series' points are in this list, in category order.
		return commands;
	}
}
