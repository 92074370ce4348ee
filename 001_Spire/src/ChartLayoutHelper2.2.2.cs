/*
 * Draws a full chart onto its render context in a fixed back-to-front order: lay out, split series
 * into primary and secondary groups, compute axis offsets and scales per group, draw axis borders,
 * collect per-chart-type layouts, then paint overlays, series labels, the collected layouts,
 * titles, axis labels, data labels, the data table, the legend and finally the chart-area border.
 * Series that are not primary all share the secondary axes, offsets and scale. The text rendering
 * hint on the context is shared state: it is saved once, switched to anti-aliasing around smoothed
 * text and put back afterwards.
 */
using System.Collections;
using System.Drawing;
using System.Drawing.Text;
using Spire.Presentation.Converter.Cells.Charts.Interface.Enums;

internal partial struct ChartLayoutHelper2
{
	/// <summary>
	/// Lays the chart out first if needed, then draws everything in one pass; returns early, after
	/// labels are prepared, when there are no series or the chart-type classification of all series
	/// yields 0.
	/// </summary>
	internal static void RenderChartSeries(ChartModel2 chart)
	{
		if (!chart.IsLaidOut)
		{
			LayoutChartElements(chart);
		}
		// Captured before any drawing so every later switch to anti-aliasing can be undone with
		// this exact value.
		TextRenderingHint savedHint = chart.GetRenderContext().GetTextRenderingHint();
		LabelRenderer.PrepareLabels(chart);
		RenderContext2 context = chart.GetRenderContext();
		ChartBuilder allSeries = chart.GetSeries();
		// The early return comes after layout and label preparation, so those side effects happen
		// even for a chart that draws nothing.
		if (chart.GetSeries().Count == 0 || ClassifySeries(chart.GetSeries().GetChartTypeList()) == 0)
		{
			return;
		}

		ChartBuilder primarySeries = new ChartBuilder(chart);
		ChartBuilder secondarySeries = new ChartBuilder(chart);
		// Any grouping other than Primary lands in the secondary list, so the secondary axes serve
		// every non-primary series.
		foreach (ChartSeries3 series in allSeries)
		{
			if (series.GetGrouping() != ChartGrouping.Primary)
			{
				secondarySeries.Add(series);
			}
			else
			{
				primarySeries.Add(series);
			}
		}

		// A column series with no data stands in when a group is empty, so the type checks below
		// never meet null; its type makes an empty group count as vertical, non-radar and
		// non-scatter.
		ChartSeries3 firstPrimary = primarySeries.Count > 0 ? primarySeries.GetAt(0) : new ChartSeries3(chart, null, ChartType_Chart.Column);
		ChartSeries3 firstSecondary = new ChartSeries3(chart, null, ChartType_Chart.Column);
		if (secondarySeries.Count > 0)
		{
			firstSecondary = (ChartSeries3)secondarySeries.GetItem(0);
		}

		bool primaryHorizontal = IsHorizontal(firstPrimary.GetChartType());
		bool secondaryHorizontal = IsHorizontal(firstSecondary.GetChartType());
		int primaryGroup = ClassifySeries(primarySeries.GetChartTypeList());
		int secondaryGroup = ClassifySeries(secondarySeries.GetChartTypeList());
		// Read before ApplyLayout runs; when true, the whole per-type layout loop below is
		// skipped.
		bool manualLayout = chart.GetPlotArea().HasManualLayout();
		chart.GetPlotArea().ApplyLayout();
		Rectangle plotBounds = chart.GetPlotArea().Bounds;
		// Value-axis offsets and scales are worked out once per group here and reused by both
		// per-series loops below.
		float primaryValueX = GetAxisOffset(chart.GetValueAxis(), plotBounds.X, plotBounds.Width, primaryHorizontal);
		double primaryScale = chart.GetValueAxis().GetScale();
		float secondaryValueX = GetAxisOffset(chart.GetSecondaryValueAxis(), plotBounds.X, plotBounds.Width, secondaryHorizontal);
		double secondaryScale = chart.GetSecondaryValueAxis().GetScale();
		float primaryValueY = GetAxisOffset(chart.GetValueAxis(), plotBounds.Y, plotBounds.Height, primaryHorizontal);
		float secondaryValueY = GetAxisOffset(chart.GetSecondaryValueAxis(), plotBounds.Y, plotBounds.Height, secondaryHorizontal);
		// Category-axis offsets use the overload that also takes the group's series.
		float primaryCategoryY = GetAxisOffset(chart.GetCategoryAxis(), plotBounds.Y, plotBounds.Height, primaryHorizontal, primarySeries);
		float secondaryCategoryY = GetAxisOffset(chart.GetSecondaryCategoryAxis(), plotBounds.Y, plotBounds.Height, secondaryHorizontal, secondarySeries);

		float primaryCategoryX;
		// For bubble and scatter the category axis is placed with the orientation flag inverted
		// and without the series, unlike other types.
		if (firstPrimary.GetChartType() == ChartType_Chart.Bubble || firstPrimary.GetChartType() == ChartType_Chart.Scatter)
		{
			primaryCategoryX = GetAxisOffset(chart.GetCategoryAxis(), plotBounds.X, plotBounds.Width, !primaryHorizontal);
		}
		else
		{
			primaryCategoryX = GetAxisOffset(chart.GetCategoryAxis(), plotBounds.X, plotBounds.Width, primaryHorizontal, primarySeries);
		}

		float secondaryCategoryX;
		if (firstSecondary.GetChartType() == ChartType_Chart.Bubble || firstSecondary.GetChartType() == ChartType_Chart.Scatter)
		{
			secondaryCategoryX = GetAxisOffset(chart.GetSecondaryCategoryAxis(), plotBounds.X, plotBounds.Width, !secondaryHorizontal);
		}
		else
		{
			secondaryCategoryX = GetAxisOffset(chart.GetSecondaryCategoryAxis(), plotBounds.X, plotBounds.Width, secondaryHorizontal, secondarySeries);
		}

		// Radar types draw their value axis radially instead of drawing category and value axis
		// borders; the same choice is made on its own for the secondary group.
		if (firstPrimary.GetChartType() == ChartType_Chart.Radar || firstPrimary.GetChartType() == ChartType_Chart.RadarFilled)
		{
			AxisLabelLayout.ArrangeRadially(context, chart.GetValueAxis(), plotBounds, primaryGroup);
		}
		else
		{
			AxisLabelLayout.DrawBorders(context, chart.GetCategoryAxis(), plotBounds, primaryHorizontal, firstPrimary);
			AxisLabelLayout.DrawBorders(context, chart.GetValueAxis(), plotBounds, primaryHorizontal, firstPrimary);
		}

		if (firstSecondary.GetChartType() == ChartType_Chart.Radar || firstSecondary.GetChartType() == ChartType_Chart.RadarFilled)
		{
			AxisLabelLayout.ArrangeRadially(context, chart.GetSecondaryValueAxis(), plotBounds, secondaryGroup);
		}
		else
		{
			AxisLabelLayout.DrawBorders(context, chart.GetSecondaryCategoryAxis(), plotBounds, secondaryHorizontal, firstSecondary);
			AxisLabelLayout.DrawBorders(context, chart.GetSecondaryValueAxis(), plotBounds, secondaryHorizontal, firstSecondary);
		}

		// These four values are overwritten for each series in both loops below and only hold the
		// current series' group settings.
		int group = 0;
		float valueX = 0f;
		float valueY = 0f;
		double scale = 0d;
		IList orderedSeries = allSeries.GetOrderedSeries();
		ArrayList columnLayouts = new ArrayList();
		ArrayList lineLayouts = new ArrayList();
		ArrayList barLayouts = new ArrayList();
		ArrayList radarLayouts = new ArrayList();
		bool pieDrawn = false;

		// With a manual plot-area layout no layouts are collected and no pie is drawn, so the four
		// layout lists reach their render calls empty.
		if (!manualLayout)
		{
			for (int index = 0; index < orderedSeries.Count; index++)
			{
				ChartSeries3 series = (ChartSeries3)orderedSeries[index];
				if (series.GetGrouping() != ChartGrouping.Primary)
				{
					group = secondaryGroup;
					valueX = secondaryValueX;
					scale = secondaryScale;
					valueY = secondaryValueY;
				}
				else
				{
					group = primaryGroup;
					valueX = primaryValueX;
					scale = primaryScale;
					valueY = primaryValueY;
				}

				// When the chart uses a reference axis it overrides the group choice for offset
				// and scale, but group keeps the value picked above; the primary settings are used
				// only when the value axis is the reference axis itself.
				if (chart.UsesReferenceAxis)
				{
					if (!ReferenceEquals(chart.GetValueAxis(), chart.ReferenceAxis))
					{
						valueX = secondaryValueX;
						scale = secondaryScale;
						valueY = secondaryValueY;
					}
					else
					{
						valueX = primaryValueX;
						scale = primaryScale;
						valueY = primaryValueY;
					}
				}

				// The checks run in order and the first match wins; each column, line, bar,
				// scatter, area-like, radar and bubble result is appended to one of four shared
				// lists for drawing later.
				if (series.IsOfType(new ChartType_Chart[] { ChartType_Chart.Column }))
				{
					columnLayouts.AddRange(ChartLabelLayout2.ComputeChartLayout(context, series, plotBounds, valueY, scale, group));
				}
				else if (series.IsOfType(new ChartType_Chart[] { ChartType_Chart.ColumnStacked }))
				{
					columnLayouts.AddRange(ChartLabelLayout2.BuildLayout(context, series, plotBounds, group));
				}
				else if (series.IsOfType(new ChartType_Chart[] { ChartType_Chart.Column100PercentStacked }))
				{
					columnLayouts.AddRange(ChartLabelLayout2.BuildPercentLayout(context, series, plotBounds, group));
				}
				else if (series.IsOfType(new ChartType_Chart[] { ChartType_Chart.Line, ChartType_Chart.LineWithDataMarkers }))
				{
					lineLayouts.AddRange(ChartLabelLayout2.LayoutSeriesLabels(context, series, plotBounds, valueY, scale, group));
				}
				else if (series.IsOfType(new ChartType_Chart[] { ChartType_Chart.LineStacked, ChartType_Chart.LineStackedWithDataMarkers }))
				{
					lineLayouts.AddRange(ChartLabelLayout2.BuildSeriesLayout(context, series, plotBounds, valueY, group));
				}
				else if (series.IsOfType(new ChartType_Chart[] { ChartType_Chart.Line100PercentStacked, ChartType_Chart.Line100PercentStackedWithDataMarkers }))
				{
					lineLayouts.AddRange(ChartLabelLayout2.LayoutSeriesLabels(context, series, plotBounds, valueY, group));
				}
				else if (series.IsOfType(new ChartType_Chart[] { ChartType_Chart.Bar }))
				{
					barLayouts.AddRange(BarChartLayout.ArrangeChartLabels(context, chart, series, plotBounds, valueX, scale, group));
				}
				else if (series.IsOfType(new ChartType_Chart[] { ChartType_Chart.BarStacked }))
				{
					barLayouts.AddRange(BarChartLayout.CalculateDataPointLayout(context, chart, series, plotBounds, group));
				}
				else if (series.IsOfType(new ChartType_Chart[] { ChartType_Chart.Bar100PercentStacked }))
				{
					barLayouts.AddRange(BarChartLayout.LayoutBars(context, chart, series, plotBounds, group));
				}
				else if (series.IsOfFamily(new ChartType_Chart[] { ChartType_Chart.Scatter }))
				{
					lineLayouts.AddRange(BarChartLayout3.BuildBarLayout(context, series, plotBounds, valueY, scale, group));
				}
				else if (series.IsOfType(new ChartType_Chart[1]))
				{
					lineLayouts.AddRange(ChartLayoutBuilder.BuildBarLayout(context, chart, series, plotBounds, valueY, scale, group));
				}
				else if (series.IsOfType(new ChartType_Chart[] { ChartType_Chart.AreaStacked }))
				{
					lineLayouts.AddRange(ChartLayoutBuilder.BuildSeriesPoints2(context, chart, series, plotBounds, valueY, group));
				}
				else if (series.IsOfType(new ChartType_Chart[] { ChartType_Chart.Area100PercentStacked }))
				{
					lineLayouts.AddRange(ChartLayoutBuilder.BuildSeriesPoints(context, chart, series, plotBounds, valueY, group));
				}
				else if (series.IsOfFamily(new ChartType_Chart[] { ChartType_Chart.Pie, ChartType_Chart.Doughnut }) && !pieDrawn)
				{
					PieChartRenderer.DrawPieChart(context, plotBounds, series);
					pieDrawn = true;
				}
				else if (series.IsOfFamily(new ChartType_Chart[] { ChartType_Chart.Radar, ChartType_Chart.RadarFilled }))
				{
					radarLayouts.AddRange(ValueLineRenderer.BuildRadarLayout(context, series, plotBounds, group));
				}
				else if (series.IsOfType(new ChartType_Chart[] { ChartType_Chart.Bubble, ChartType_Chart.Bubble3D }))
				{
					lineLayouts.AddRange(AxisDrawer2.BuildBubbleLayout(context, series, plotBounds, valueY, scale, group));
				}
			}
		}

		// Upper and lower overlays of every series are drawn after layout and before any labels or
		// collected layouts, so those paint over them; this runs even with a manual layout.
		for (int index = 0; index < orderedSeries.Count; index++)
		{
			ChartSeries3 series = (ChartSeries3)orderedSeries[index];
			MathHelper.DrawOverlay(context, series.GetUpperOverlay(), series.GetChartType(), plotBounds);
			MathHelper.DrawOverlay(context, series.GetLowerOverlay(), series.GetChartType(), plotBounds);
		}

		// Picks group settings again from the grouping alone; unlike the first loop, the
		// reference-axis override is not applied here.
		for (int index = 0; index < orderedSeries.Count; index++)
		{
			ChartSeries3 series = (ChartSeries3)orderedSeries[index];
			if (series.GetGrouping() != ChartGrouping.Primary)
			{
				group = secondaryGroup;
				valueX = secondaryValueX;
				scale = secondaryScale;
				valueY = secondaryValueY;
			}
			else
			{
				group = primaryGroup;
				valueX = primaryValueX;
				scale = primaryScale;
				valueY = primaryValueY;
			}

			// Series without data points get no series labels.
			if (series.GetDataPoints().Count <= 0)
			{
				continue;
			}

			// Bar types place labels along the horizontal value offset, all other types along the
			// vertical one.
			if (series.GetChartType() == ChartType_Chart.Bar || series.GetChartType() == ChartType_Chart.BarStacked || series.GetChartType() == ChartType_Chart.Bar100PercentStacked)
			{
				LabelRenderer.DrawBarLabels(context, series, plotBounds, valueX, scale);
			}
			else
			{
				LabelRenderer.DrawSeriesLabels(context, series, plotBounds, valueY, scale);
			}
		}

		// The collected layouts are drawn after the series labels, columns first, then lines, bars
		// and radar, so each later list paints over earlier ones.
		ChartLabelLayout2.RenderColumns(context, chart, columnLayouts);
		ChartLabelLayout2.RenderEntries(context, chart, lineLayouts);
		BarChartLayout.DrawLabelList(context, chart, plotBounds, barLayouts);
		ValueLineRenderer.RenderRadar(context, chart, radarLayouts);

		if (chart.GetChartTitle().IsVisible())
		{
			chart.GetChartTitle().Draw();
		}

		// Anti-aliasing switches on after the chart title is drawn and covers axis labels until
		// the restore below.
		if (chart.GetChartArea().GetTextFormat().IsSmoothed())
		{
			chart.GetRenderContext().SetTextRenderingHint(TextRenderingHint.AntiAlias);
		}

		// When the first series of a group shows data labels they are drawn instead of
		// category-axis labels; radar types get no category labels either way.
		if (firstPrimary.HasDataLabels())
		{
			AxisLabelLayout.DrawPieLabels(context, primarySeries, chart.GetCategoryAxis(), plotBounds);
		}
		else if (chart.GetCategoryAxis().IsVisible() && firstPrimary.GetChartType() != ChartType_Chart.Radar && firstPrimary.GetChartType() != ChartType_Chart.RadarFilled)
		{
			// Horizontal charts take the value-axis X offset, scatter and bubble get their own
			// styled layout, and all others use the Y offset with the group classification.
			if (primaryHorizontal)
			{
				AxisLabelLayout.LayoutPage(context, chart.GetCategoryAxis(), chart.GetValueAxis().IsReversed(), primaryValueX, plotBounds, primaryGroup);
			}
			else if (firstPrimary.GetChartType() == ChartType_Chart.Scatter || firstPrimary.GetChartType() == ChartType_Chart.Bubble)
			{
				AxisLabelLayout.LayoutItemsWithStyle(context, chart.GetCategoryAxis(), chart.GetValueAxis().IsReversed(), primaryValueY, plotBounds, firstPrimary);
			}
			else
			{
				AxisLabelLayout.ArrangeItems(context, chart.GetCategoryAxis(), chart.GetValueAxis().IsReversed(), primaryValueY, plotBounds, primaryGroup, primaryHorizontal);
			}
		}

		if (firstSecondary.HasDataLabels())
		{
			AxisLabelLayout.DrawPieLabels(context, secondarySeries, chart.GetSecondaryCategoryAxis(), plotBounds);
		}
		else if (chart.GetSecondaryCategoryAxis().IsVisible() && firstSecondary.GetChartType() != ChartType_Chart.Radar && firstSecondary.GetChartType() != ChartType_Chart.RadarFilled)
		{
			if (secondaryHorizontal)
			{
				AxisLabelLayout.LayoutPage(context, chart.GetSecondaryCategoryAxis(), chart.GetSecondaryValueAxis().IsReversed(), secondaryValueX, plotBounds, secondaryGroup);
			}
			else if (firstSecondary.GetChartType() == ChartType_Chart.Scatter || firstSecondary.GetChartType() == ChartType_Chart.Bubble)
			{
				AxisLabelLayout.LayoutItemsWithStyle(context, chart.GetSecondaryCategoryAxis(), chart.GetSecondaryValueAxis().IsReversed(), secondaryValueY, plotBounds, firstSecondary);
			}
			else
			{
				AxisLabelLayout.ArrangeItems(context, chart.GetSecondaryCategoryAxis(), chart.GetSecondaryValueAxis().IsReversed(), secondaryValueY, plotBounds, secondaryGroup, secondaryHorizontal);
			}
		}

		// Value-axis labels are placed against the category-axis offsets; radar draws sorted
		// labels from the group's series instead.
		if (chart.GetValueAxis().IsVisible())
		{
			if (primaryHorizontal)
			{
				AxisLabelLayout.DrawAxisItems(context, chart.GetValueAxis(), chart.GetCategoryAxis().IsReversed(), primaryCategoryY, plotBounds, firstPrimary);
			}
			else if (firstPrimary.GetChartType() == ChartType_Chart.Radar || firstPrimary.GetChartType() == ChartType_Chart.RadarFilled)
			{
				AxisLabelLayout.DrawSortedLabels(context, primarySeries, chart.GetValueAxis(), plotBounds);
			}
			else
			{
				AxisLabelLayout.PaintBulletItems(context, chart.GetValueAxis(), chart.GetCategoryAxis().IsReversed(), primaryCategoryX, plotBounds, firstPrimary);
			}
		}

		if (chart.GetSecondaryValueAxis().IsVisible())
		{
			if (secondaryHorizontal)
			{
				AxisLabelLayout.DrawAxisItems(context, chart.GetSecondaryValueAxis(), chart.GetSecondaryCategoryAxis().IsReversed(), secondaryCategoryY, plotBounds, firstSecondary);
			}
			else if (firstSecondary.GetChartType() == ChartType_Chart.Radar || firstSecondary.GetChartType() == ChartType_Chart.RadarFilled)
			{
				AxisLabelLayout.DrawSortedLabels(context, secondarySeries, chart.GetSecondaryValueAxis(), plotBounds);
			}
			else
			{
				AxisLabelLayout.PaintBulletItems(context, chart.GetSecondaryValueAxis(), chart.GetSecondaryCategoryAxis().IsReversed(), secondaryCategoryX, plotBounds, firstSecondary);
			}
		}

		// Restores the hint saved at the start only when it was changed above, so an unsmoothed
		// chart leaves the hint as it is.
		if (chart.GetChartArea().GetTextFormat().IsSmoothed())
		{
			chart.GetRenderContext().SetTextRenderingHint(savedHint);
		}

		// Each series' labels get anti-aliasing only when both the chart area and the plot area
		// are smoothed, and the saved hint is put back after every series.
		for (int index = 0; index < orderedSeries.Count; index++)
		{
			if (chart.GetChartArea().GetTextFormat().IsSmoothed() && chart.GetPlotArea().GetTextFormat().IsSmoothed())
			{
				chart.GetRenderContext().SetTextRenderingHint(TextRenderingHint.AntiAlias);
			}
			ChartSeries3 series = (ChartSeries3)orderedSeries[index];
			LabelRenderer.DrawLabels(context, series);
			if (chart.GetChartArea().GetTextFormat().IsSmoothed() && chart.GetPlotArea().GetTextFormat().IsSmoothed())
			{
				chart.GetRenderContext().SetTextRenderingHint(savedHint);
			}
		}

		if (chart.GetCategoryAxis().GetTitle().IsVisible())
		{
			chart.GetCategoryAxis().GetTitle().Draw();
		}
		if (chart.GetValueAxis().GetTitle().IsVisible())
		{
			chart.GetValueAxis().GetTitle().Draw();
		}
		// Secondary axis titles are drawn only when at least one series is secondary, even if they
		// are marked visible.
		if (chart.GetSecondaryCategoryAxis().GetTitle().IsVisible() && secondarySeries.Count > 0)
		{
			chart.GetSecondaryCategoryAxis().GetTitle().Draw();
		}
		if (chart.GetSecondaryValueAxis().GetTitle().IsVisible() && secondarySeries.Count > 0)
		{
			chart.GetSecondaryValueAxis().GetTitle().Draw();
		}

		// The data table always takes the plot area's X and width; its Y moves to the plot area's
		// bottom only when HasValidSeries is false for the category axis, otherwise the Y it
		// already has is kept.
		if (chart.HasDataTable())
		{
			bool hasValidSeries = HasValidSeries(chart.GetCategoryAxis());
			if (!hasValidSeries)
			{
				chart.GetDataTable().Bounds.X = chart.GetPlotArea().Bounds.X;
				chart.GetDataTable().Bounds.Y = chart.GetPlotArea().Bounds.Bottom;
				chart.GetDataTable().Bounds.Width = chart.GetPlotArea().Bounds.Width;
			}
			else
			{
				chart.GetDataTable().Bounds.X = chart.GetPlotArea().Bounds.X;
				chart.GetDataTable().Bounds.Width = chart.GetPlotArea().Bounds.Width;
			}
			TableRenderer.DrawRows(context, chart.GetDataTable(), chart.GetDataTable().Bounds.X, chart.GetDataTable().Bounds.Y, chart.GetDataTable().Bounds.Width, primaryHorizontal);
		}

		// Read before the legend check, so it is evaluated even when no legend is drawn.
		bool showsPoints = chart.GetLegend().ShowsPoints;
		if (chart.HasLegend())
		{
			if (chart.GetChartArea().GetTextFormat().IsSmoothed() && chart.GetLegend().GetFrame().GetTextFormat().IsSmoothed())
			{
				chart.GetRenderContext().SetTextRenderingHint(TextRenderingHint.AntiAlias);
			}

			// A per-point legend is used only when no series is secondary and the first primary
			// series is pie or doughnut, or the legend shows points; otherwise a per-series legend
			// is drawn.
			if (secondarySeries.Count == 0 && (firstPrimary.GetChartType() == ChartType_Chart.Pie || firstPrimary.GetChartType() == ChartType_Chart.Doughnut || showsPoints))
			{
				ChartSeries3 legendSeries = firstPrimary;
				// For doughnut base types the legend may come from another series: from index 1
				// onward, a series is chosen whenever its category count exceeds the value count
				// of the series chosen so far. For example, with 3 values in the first series, a
				// series with 5 categories replaces it, and the next series is then compared
				// against that one's value count.
				if (firstPrimary.GetBaseChartType() == ChartType_Chart.Doughnut || firstPrimary.GetBaseChartType() == ChartType_Chart.DoughnutExploded)
				{
					for (int index = 1; index < chart.GetSeries().Count; index++)
					{
						if (chart.GetSeries().GetItem(index).GetCategories() != null && legendSeries.GetValues() != null && chart.GetSeries().GetItem(index).GetCategories().Count > legendSeries.GetValues().Count)
						{
							legendSeries = chart.GetSeries().GetAt(index);
						}
					}
				}
				ChartLegendLayout.RenderChartLegend(context, chart.GetLegend(), legendSeries);
			}
			else
			{
				ChartLegendLayout.RenderLegend(context, chart.GetLegend(), primaryHorizontal, firstPrimary);
			}

			// The anti-alias switch for the legend mirrors the one before it, so the hint is
			// restored under the same two-flag condition that set it.
			if (chart.GetChartArea().GetTextFormat().IsSmoothed() && chart.GetLegend().GetFrame().GetTextFormat().IsSmoothed())
			{
				chart.GetRenderContext().SetTextRenderingHint(savedHint);
			}
		}

		// The chart-area border is drawn last, so it sits above every other element.
		chart.GetChartArea().GetBorder().Draw(chart.GetChartArea().Bounds);
	}
}
