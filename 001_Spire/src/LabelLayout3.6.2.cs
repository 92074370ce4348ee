/*
 * Lays out vertical bars for one chart series inside a plot rectangle, stacking each point on the
 * earlier series of its axis group, and returns the data label placements. It chooses primary or
 * secondary axes and categories, finds the Y of the value axis zero line, and splits the width
 * into date-based category slots. For each category it accumulates same-sign values from earlier
 * series, draws any error bars and the bar, clips the bar rectangle to the area, and records a
 * label entry. The edges list is shared across all categories through DrawClippedEdges.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct LabelLayout3
{
	private static ArrayList BuildBarLayout(RenderContext context, ChartSeries2 series, Rectangle area)
	{
		ChartModel2 chartData = series.Presentation();
		ArrowType2 axisGroup = series.Mode();
		SymbolSet symbols = SymbolSet.All;
		NodeList seriesList = chartData.GetSeries();
		// Both settings are read as percentages and turned into fractions, so 50 becomes 0.5.
		float overlap = series.Rotation() / 100f;
		float gap = series.Duration() / 100f;

		AxisRange categoryAxis;
		AxisRange valueAxis;
		int seriesCount;
		ArrayList categories;
		if (axisGroup == ArrowType2.Primary)
		{
			categoryAxis = chartData.GetPrimaryCategoryAxis();
			valueAxis = chartData.GetPrimaryValueAxis();
			seriesCount = seriesList.CountByKindAndTemplate(ArrowType2.Primary, symbols);
			categories = ListHelper.ToCategoryList(chartData.GetSeries().GetNodes(), series.Presentation().Is1904DateSystem());
		}
		else
		{
			categoryAxis = chartData.GetSecondaryCategoryAxis();
			valueAxis = chartData.GetSecondaryValueAxis();
			seriesCount = seriesList.CountByKindAndTemplate(ArrowType2.Secondary, symbols);
			categories = ListHelper.ToCategoryList(chartData.GetSeries().GetLinks(), series.Presentation().Is1904DateSystem());
		}

		float baseline = 0f;
		if (valueAxis.IsReversed())
		{
			// The zero line sits Maximum/(Maximum-Minimum) of the height away from the top, or
			// from the bottom when reversed; with Minimum -50, Maximum 150 and Height 200 it lies
			// 150 pixels from that edge.
			baseline = area.Bottom - (float)valueAxis.Maximum() / (float)(valueAxis.Maximum() - valueAxis.Minimum()) * area.Height;
		}
		else
		{
			baseline = area.Y + (float)valueAxis.Maximum() / (float)(valueAxis.Maximum() - valueAxis.Minimum()) * area.Height;
		}

		ArrayList labels = new ArrayList();
		int categoryCount = categories.Count;
		CropMode baseUnit = categoryAxis.BaseUnit();
		int axisMin = (int)categoryAxis.Minimum();
		int axisMax = (int)categoryAxis.Maximum();
		int slotCount = 0;
		if (categoryAxis.IsCrossBetween() || chartData.IsCrossBetween())
		{
			// When the axis crosses between categories, both end dates get their own slot, hence
			// the extra one.
			slotCount = LayoutEngine.GetDateDifference(baseUnit, axisMax, axisMin, series.Presentation().Is1904DateSystem()) + 1;
		}
		else
		{
			slotCount = LayoutEngine.GetDateDifference(baseUnit, axisMax, axisMin, series.Presentation().Is1904DateSystem());
			if (slotCount == 0)
			{
				// Keeps slotWidth finite when the axis spans a single period.
				slotCount = 1;
			}
		}

		double slotWidth = (double)area.Width / (double)slotCount;
		ArrayList edges = new ArrayList();
		for (int index = 0; index < categoryCount; index++)
		{
			DataPoint point = series.Values2().GetPoint(index);
			// For a slot of 120 with 3 series, no overlap and gap 1.5, each bar is 120 / 4.5 ≈
			// 26.7 wide.
			float barWidth = (float)(slotWidth / (seriesCount - overlap * (seriesCount - 1) + gap));
			float overlapWidth = barWidth * overlap;
			float gapWidth = barWidth * gap;
			// Categories must hold integer text; int.Parse throws on anything else.
			int category = int.Parse(categories[index].ToString());
			category = LayoutEngine.GetPeriodStart(baseUnit, category, series.Presentation().Is1904DateSystem());
			int slot = LayoutEngine.GetDateDifference(baseUnit, category, axisMin, series.Presentation().Is1904DateSystem());
			float offset = (float)(slotWidth * slot);
			if (!categoryAxis.IsCrossBetween() && !chartData.IsCrossBetween())
			{
				// Without cross-between, categories sit on tick marks, so the slot is shifted back
				// half a width to centre the bar.
				offset -= (float)(slotWidth / 2d);
			}

			float left = 0f;
			if (categoryAxis.IsReversed())
			{
				left = area.X + area.Width - offset - gapWidth / 2f - barWidth - 1f;
			}
			else
			{
				left = area.X + offset + gapWidth / 2f + 1f;
			}

			IList groupSeries = seriesList.GetNodesByKindAndTemplates(axisGroup, new SymbolSet[] { symbols });
			int position = seriesList.IndexOfNodeByKindAndTemplates(series, axisGroup, new SymbolSet[] { symbols });
			if (position == -1)
			{
				// Position does not depend on the category, so this return happens on the first
				// pass with no labels collected.
				return labels;
			}

			int row = series.IndexInParent();
			if (categoryAxis.IsReversed())
			{
				// Each earlier series in the group moves this bar one bar width less the overlap.
				left -= position * (barWidth - overlapWidth);
			}
			else
			{
				left += position * (barWidth - overlapWidth);
			}

			ArrayList clipped = new ArrayList();
			if (point != null)
			{
				double value = point.Value();
				double stacked = value;
				// Positive values stack on earlier positive values, others on earlier non-positive
				// ones; with earlier 10 and -5 and this value 7, stacked is 17.
				if (value >= 0d)
				{
					for (int i = 0; i < position; i++)
					{
						DataPoint other = ((ChartSeries2)groupSeries[i]).Values2().GetPoint(index);
						if (other != null)
						{
							double otherValue = other.Value();
							if (otherValue > 0d)
							{
								stacked += otherValue;
							}
						}
					}
				}
				else
				{
					for (int i = 0; i < position; i++)
					{
						DataPoint other = ((ChartSeries2)groupSeries[i]).Values2().GetPoint(index);
						if (other != null)
						{
							double otherValue = other.Value();
							if (otherValue <= 0d)
							{
								stacked += otherValue;
							}
						}
					}
				}

				float barHeight = (float)Math.Abs(value) / (float)(valueAxis.Maximum() - valueAxis.Minimum()) * area.Height;
				// barTop is the distance from the zero line to the far end of the stacked bar,
				// later turned into a Y coordinate.
				float barTop = (float)Math.Abs(stacked) / (float)(valueAxis.Maximum() - valueAxis.Minimum()) * area.Height;
				bool isEmpty = false;
				if (barHeight == 0f)
				{
					isEmpty = true;
				}

				ValueSeries errorBars = series.Path();
				PointF errorPoint = new PointF(left + barWidth / 2f, baseline);
				double minus = 0d;
				double plus = 0d;
				float minusHeight = 0f;
				float plusHeight = 0f;
				if (errorBars != null)
				{
					switch (errorBars.ValueType())
					{
						case LabelMode.Custom:
						{
							double errorValue = 0d;
							try
							{
								errorValue = errorBars.MinusValues().Count > index ? Convert.ToDouble(errorBars.MinusValues()[index]) : 0d;
							}
							catch (Exception ex)
							{
								// A failed conversion is logged and does not stop the layout.
								GraphicsUtils.LogException(ex);
							}
							minus = errorValue;
							try
							{
								errorValue = errorBars.PlusValues().Count > index ? Convert.ToDouble(errorBars.PlusValues()[index]) : 0d;
							}
							catch (Exception ex)
							{
								GraphicsUtils.LogException(ex);
							}
							plus = errorValue;
							break;
						}
						case LabelMode.Fixed:
							minus = errorBars.Value();
							plus = minus;
							break;
						case LabelMode.Percentage:
							// With Value 10 and a bar value of -40, both error arms are 4.
							minus = errorBars.Value() * Math.Abs(value) / 100d;
							plus = minus;
							break;
					}

					minusHeight = (float)minus / (float)(valueAxis.Maximum() - valueAxis.Minimum()) * area.Height;
					plusHeight = (float)plus / (float)(valueAxis.Maximum() - valueAxis.Minimum()) * area.Height;
					if (valueAxis.IsReversed())
					{
						if (value < 0d)
						{
							// The error bar is anchored at the far end of the stacked bar, on the
							// side set by sign and axis direction.
							errorPoint.Y -= barTop;
						}
						else
						{
							errorPoint.Y += barTop;
						}
					}
					else
					{
						if (value < 0d)
						{
							errorPoint.Y += barTop;
						}
						else
						{
							errorPoint.Y -= barTop;
						}
					}

					errorBars.Draw(errorPoint, minusHeight, plusHeight);
				}

				if (valueAxis.IsReversed())
				{
					if (value < 0d)
					{
						// Turns the far-end distance into the bar's top Y; for a positive value on
						// a normal axis the top is above the zero line.
						barTop = baseline - barTop;
					}
					else
					{
						barTop = baseline + barTop - barHeight;
					}
				}
				else
				{
					if (value < 0d)
					{
						barTop = baseline + barTop - barHeight;
					}
					else
					{
						barTop = baseline - barTop;
					}
				}

				if (point.GetFormat().HasBorder())
				{
					// One pixel is taken off the height when the point has a border.
					barHeight--;
				}

				RectangleF bounds = new RectangleF(left, barTop, barWidth, barHeight + 1f);
				// Vertical clipping keeps the bar within the area, allowing one pixel below the
				// bottom.
				if (bounds.Y < area.Y)
				{
					bounds.Height -= area.Y - bounds.Y;
					bounds.Y = area.Y;
				}
				if (bounds.Bottom > area.Bottom + 1)
				{
					bounds.Height -= bounds.Bottom - area.Bottom;
				}

				// Bars entirely left or right of the area produce neither a drawing nor a label.
				if (bounds.Right >= area.X && bounds.Left <= area.Right)
				{
					if (bounds.X < area.X)
					{
						bounds.Width -= area.X - bounds.X;
						bounds.X = area.X;
					}
					else if (bounds.Right > area.Right)
					{
						bounds.Width -= bounds.Right - area.Right;
					}

					// Bars clipped to under about a third of their width are skipped.
					if (bounds.Width + 1f >= (barWidth - 1f) / 3f)
					{
						if (!isEmpty)
						{
							DrawCellBorder(context, point, bounds, chartData.GetPalette(series.Marked()).GetColor(row), baseline, valueAxis);
						}

						object[] label = new object[5];
						bool aboveBaseline;
						// The label goes above when the bar's centre is above the zero line; a
						// zero value follows the axis direction.
						if (bounds.Y + bounds.Height / 2f < baseline)
						{
							aboveBaseline = true;
						}
						else if (value == 0d)
						{
							aboveBaseline = !valueAxis.IsReversed();
						}
						else
						{
							aboveBaseline = false;
						}

						// Label entries are five-element arrays: row, category index, bounds,
						// category axis and the above flag.
						label[0] = row;
						label[1] = index;
						label[2] = bounds;
						label[3] = categoryAxis;
						label[4] = aboveBaseline;
						if (!point.IsLabelHidden())
						{
							labels.Add(label);
						}
						if (series.AutoPlay())
						{
							// Bounds and flag are added in pairs for DrawClippedEdges.
							clipped.Add(bounds);
							clipped.Add(aboveBaseline);
						}
					}
				}
			}

			// Runs for every category, even when the point is null and nothing was added.
			DrawClippedEdges(context, series, ref edges, clipped);
		}

		return labels;
	}
}
