/*
 * Lays out a chart model and draws it onto the model's render context in a fixed back-to-front
 * order. `LayoutChartElements` splits the series into primary and secondary axis groups and fits
 * the plot area. It computes the axis offsets for each group and draws the axis lines or radar
 * spirals. Each series is sent to a per-type layout routine that fills one of four layout lists,
 * and the lists are drawn after the connector lines and data-label points. The title, axis labels,
 * per-series labels, axis titles, legend and data table are drawn last. The text rendering hint
 * read at the start is restored after each anti-aliased text block.
 */
using Spire.Presentation.Converter.Cells.Charts.Interface.Enums;
using System.Collections;
using System.Drawing;
using System.Drawing.Text;

internal partial class ChartLayoutHelper
{
	/// <summary>
	/// Lays out the plot area, axes, series, labels, titles, legend and data table of a chart and draws them.
	/// </summary>
	/// <param name="model"></param>
	internal static void LayoutChartElements(ChartModel2 model)
	{
		// Layout runs only once per model; a model that is already laid out keeps its existing
		// element bounds and is only drawn.
		if (!model.IsLaidOut)
		{
			LayoutChart(model);
		}
		// The hint is captured before any drawing so that each block that switches to anti-aliased
		// text can put the context back to this value.
		TextRenderingHint savedHint = model.GetRenderContext().GetTextRenderingHint();
		ChartRenderer.RenderSeries(model);
		RenderContext3 context = model.GetRenderContext();
		ChartBuilder allSeries = model.GetSeries();
		// With no series, or when `MaxItemCount` reports zero items across every value list, the
		// method returns here. Only the `RenderSeries` call above has run, so no axes, title,
		// legend or data table are drawn.
		if (model.GetSeries().Count == 0)
		{
			return;
		}
		if (MaxItemCount((IList)model.GetSeries().GetValueLists()) == 0)
		{
			return;
		}

		// Series are partitioned by axis group in their original order, and anything not marked
		// `Primary` goes to the secondary group. Each group later gets its own chart type, item
		// count and axis offsets.
		ChartBuilder primarySeries = new ChartBuilder(model);
		ChartBuilder secondarySeries = new ChartBuilder(model);
		foreach (ChartSeries2 series in allSeries)
		{
			if (series.GetAxisGroup() != AxisGroup.Primary)
			{
				secondarySeries.Add(series);
			}
			else
			{
				primarySeries.Add(series);
			}
		}
		// When a group is empty, a placeholder `Column` series with no source stands in for it.
		// This lets the type checks below run without null tests, and an empty group is then
		// treated as vertical and non-radar.
		ChartSeries2 primary = primarySeries.Count > 0 ? primarySeries.Get(0) : new ChartSeries2(model, null, ChartType_Chart.Column);
		ChartSeries2 secondary = new ChartSeries2(model, null, ChartType_Chart.Column);
		if (secondarySeries.Count > 0)
		{
			secondary = (ChartSeries2)secondarySeries.GetItem(0);
		}

		// `IsBarType` decides orientation from the group's first series. The flag flows into the
		// axis offsets, border drawing, axis label placement, legend and data table.
		bool primaryHorizontal = IsBarType(primary.GetChartType());
		bool secondaryHorizontal = IsBarType(secondary.GetChartType());
		int primaryCount = MaxItemCount((IList)primarySeries.GetValueLists());
		int secondaryCount = MaxItemCount((IList)secondarySeries.GetValueLists());
		// This emptiness test is taken before the plot area is squared or fitted. If it is true,
		// the series layout loop below is skipped entirely.
		bool plotEmpty = model.GetPlotArea().IsEmpty();

		// Pie and exploded pie base types get a square plot area; every other type is fitted
		// through `FitPlotArea`.
		if (primary.GetBaseChartType() == ChartType_Chart.Pie || primary.GetBaseChartType() == ChartType_Chart.PieExploded)
		{
			model.GetPlotArea().MakeSquare();
		}
		else
		{
			ChartBoundsHelper.FitPlotArea(context, model.GetPlotArea());
		}

		// `Rectangle` is a struct, so `plotBounds` is a snapshot of the fitted plot area. Every
		// offset and layout call below measures against this copy.
		Rectangle plotBounds = model.GetPlotArea().Bounds;
		// Value-axis offsets are computed against the horizontal extent of the plot for X and the
		// vertical extent for Y. Each is computed with its group's orientation flag. The minimums
		// are read alongside so later steps can position values relative to the axis start.
		float primaryValueX = ComputeAxisOffset(model.GetPrimaryValueAxis(), plotBounds.X, plotBounds.Width, primaryHorizontal);
		double primaryMinimum = model.GetPrimaryValueAxis().GetMinimum();
		float secondaryValueX = ComputeAxisOffset(model.GetSecondaryValueAxis(), plotBounds.X, plotBounds.Width, secondaryHorizontal);
		double secondaryMinimum = model.GetSecondaryValueAxis().GetMinimum();
		float primaryValueY = ComputeAxisOffset(model.GetPrimaryValueAxis(), plotBounds.Y, plotBounds.Height, primaryHorizontal);
		float secondaryValueY = ComputeAxisOffset(model.GetSecondaryValueAxis(), plotBounds.Y, plotBounds.Height, secondaryHorizontal);
		// Category-axis offsets also receive the group's series list, unlike the value-axis calls.
		float primaryCategoryY = ComputeAxisOffset(model.GetPrimaryCategoryAxis(), plotBounds.Y, plotBounds.Height, primaryHorizontal, primarySeries);
		float secondaryCategoryY = ComputeAxisOffset(model.GetSecondaryCategoryAxis(), plotBounds.Y, plotBounds.Height, secondaryHorizontal, secondarySeries);
		float primaryCategoryX;
		float secondaryCategoryX;
		// For bubble and scatter, the category-axis X offset uses the value-axis overload without
		// a series list and with the orientation flag inverted.
		if (primary.GetChartType() == ChartType_Chart.Bubble || primary.GetChartType() == ChartType_Chart.Scatter)
		{
			primaryCategoryX = ComputeAxisOffset(model.GetPrimaryCategoryAxis(), plotBounds.X, plotBounds.Width, !primaryHorizontal);
		}
		else
		{
			primaryCategoryX = ComputeAxisOffset(model.GetPrimaryCategoryAxis(), plotBounds.X, plotBounds.Width, primaryHorizontal, primarySeries);
		}
		if (secondary.GetChartType() == ChartType_Chart.Bubble || secondary.GetChartType() == ChartType_Chart.Scatter)
		{
			secondaryCategoryX = ComputeAxisOffset(model.GetSecondaryCategoryAxis(), plotBounds.X, plotBounds.Width, !secondaryHorizontal);
		}
		else
		{
			secondaryCategoryX = ComputeAxisOffset(model.GetSecondaryCategoryAxis(), plotBounds.X, plotBounds.Width, secondaryHorizontal, secondarySeries);
		}

		// axis lines and grid
		if (primary.IsRadar())
		{
			ChartLabelLayout3.DrawSpiral(context, model.GetPrimaryValueAxis(), plotBounds, primaryCount);
		}
		else
		{
			ChartLabelLayout3.RenderBorders(context, model.GetPrimaryCategoryAxis(), plotBounds, primaryHorizontal, primary);
			ChartLabelLayout3.RenderBorders(context, model.GetPrimaryValueAxis(), plotBounds, primaryHorizontal, primary);
		}
		if (secondary.IsRadar())
		{
			ChartLabelLayout3.DrawSpiral(context, model.GetSecondaryValueAxis(), plotBounds, secondaryCount);
		}
		else
		{
			ChartLabelLayout3.RenderBorders(context, model.GetSecondaryCategoryAxis(), plotBounds, secondaryHorizontal, secondary);
			ChartLabelLayout3.RenderBorders(context, model.GetSecondaryValueAxis(), plotBounds, secondaryHorizontal, secondary);
		}

		// give every series, point and data label the size of the plot area
		for (int seriesIndex = 0; seriesIndex < allSeries.Count; seriesIndex++)
		{
			// Every series, point and data label is given the plot area's width and height, read
			// live from the model, before any per-type layout uses them.
			BoundsHolder seriesBounds = allSeries.Get(seriesIndex).GetBounds();
			seriesBounds.GetSize().SetWidth(model.GetPlotArea().Bounds.Width);
			seriesBounds.GetSize().SetHeight(model.GetPlotArea().Bounds.Height);
			for (int pointIndex = 0; pointIndex < allSeries.GetItem(seriesIndex).GetPoints().Count; pointIndex++)
			{
				BoundsHolder pointBounds = allSeries.Get(seriesIndex).GetPoints().GetPoint(pointIndex).GetBounds();
				pointBounds.GetSize().SetWidth(model.GetPlotArea().Bounds.Width);
				pointBounds.GetSize().SetHeight(model.GetPlotArea().Bounds.Height);
			}
			for (int labelIndex = 0; labelIndex < allSeries.Get(seriesIndex).GetDataLabels().Count; labelIndex++)
			{
				ChartElement label = allSeries.Get(seriesIndex).GetDataLabels().GetLabel(labelIndex);
				label.GetBounds().GetSize().SetWidth(model.GetPlotArea().Bounds.Width);
				label.GetBounds().GetSize().SetHeight(model.GetPlotArea().Bounds.Height);
			}
		}

		int itemCount = 0;
		float xOffset = 0f;
		float yOffset = 0f;
		double minimum = 0d;
		IList orderedSeries = allSeries.GetSeriesList();
		ArrayList columnLayouts = new ArrayList();
		ArrayList pointLayouts = new ArrayList();
		ArrayList barLayouts = new ArrayList();
		ArrayList markerLayouts = new ArrayList();
		bool pieDrawn = false;
		// Each series picks the item count, offsets and minimum of its own axis group. The
		// comparison uses `!= Primary`, so any non-primary group maps to the secondary values.
		for (int index = 0; index < orderedSeries.Count && !plotEmpty; index++)
		{
			ChartSeries2 series = (ChartSeries2)orderedSeries[index];
			if (series.GetAxisGroup() != AxisGroup.Primary)
			{
				itemCount = secondaryCount;
				xOffset = secondaryValueX;
				minimum = secondaryMinimum;
				yOffset = secondaryValueY;
			}
			else
			{
				itemCount = primaryCount;
				xOffset = primaryValueX;
				minimum = primaryMinimum;
				yOffset = primaryValueY;
			}
			// With a common axis, the offsets and minimum come from whichever value axis is the
			// common one. The item count still comes from the series' own group.
			if (model.UseCommonAxis)
			{
				if (model.GetPrimaryValueAxis() == model.CommonAxis)
				{
					xOffset = primaryValueX;
					minimum = primaryMinimum;
					yOffset = primaryValueY;
				}
				else
				{
					xOffset = secondaryValueX;
					minimum = secondaryMinimum;
					yOffset = secondaryValueY;
				}
			}

			// Dispatch is first-match in this order and feeds four lists. Column types go to
			// `columnLayouts`, and line, scatter, area and bubble types go to `pointLayouts`. Bar
			// types go to `barLayouts` and radar goes to `markerLayouts`. A series matching no
			// branch adds nothing.
			if (series.IsType(new ChartType_Chart[] { ChartType_Chart.Column }))
			{
				columnLayouts.AddRange(ChartLayoutEngine.CollectLabelLayouts(context, series, plotBounds, yOffset, minimum, itemCount));
			}
			else if (series.IsType(new ChartType_Chart[] { ChartType_Chart.ColumnStacked }))
			{
				columnLayouts.AddRange(ChartLayoutEngine.BuildLabelPositions(context, series, plotBounds, itemCount));
			}
			else if (series.IsType(new ChartType_Chart[] { ChartType_Chart.Column100PercentStacked }))
			{
				columnLayouts.AddRange(ChartLayoutEngine.ArrangeBars(context, series, plotBounds, itemCount));
			}
			else if (series.IsType(new ChartType_Chart[] { ChartType_Chart.Line, ChartType_Chart.LineWithDataMarkers }))
			{
				pointLayouts.AddRange(ChartLayoutEngine.RenderSeries(context, series, plotBounds, yOffset, minimum, itemCount));
			}
			else if (series.IsType(new ChartType_Chart[] { ChartType_Chart.LineStacked, ChartType_Chart.LineStackedWithDataMarkers }))
			{
				pointLayouts.AddRange(ChartLayoutEngine.LayoutChartSeries(context, series, plotBounds, yOffset, itemCount));
			}
			else if (series.IsType(new ChartType_Chart[] { ChartType_Chart.Line100PercentStacked, ChartType_Chart.Line100PercentStackedWithDataMarkers }))
			{
				pointLayouts.AddRange(ChartLayoutEngine.BuildLabelPositions(context, series, plotBounds, yOffset, itemCount));
			}
			else if (series.IsType(new ChartType_Chart[] { ChartType_Chart.Bar }))
			{
				// Bar layouts receive `xOffset` because the value axis of a bar chart runs
				// horizontally. The column, line and area branches use `yOffset` instead.
				barLayouts.AddRange(BarChartLayout.ComputeBarLayout(context, model, series, plotBounds, xOffset, minimum, itemCount));
			}
			else if (series.IsType(new ChartType_Chart[] { ChartType_Chart.BarStacked }))
			{
				barLayouts.AddRange(BarChartLayout.CollectBarRects(context, model, series, plotBounds, itemCount));
			}
			else if (series.IsType(new ChartType_Chart[] { ChartType_Chart.Bar100PercentStacked }))
			{
				barLayouts.AddRange(BarChartLayout.LayoutSeries(context, model, series, plotBounds, itemCount));
			}
			else if (series.IsBaseType(new ChartType_Chart[] { ChartType_Chart.Scatter }))
			{
				pointLayouts.AddRange(PlotLayoutBuilder.BuildSeriesPoints(context, series, plotBounds, yOffset, minimum, itemCount));
			}
			else if (series.IsType(new ChartType_Chart[1]))
			{
				pointLayouts.AddRange(ChartAreaLayout.LayoutSeries(context, model, series, plotBounds, yOffset, minimum, itemCount));
			}
			else if (series.IsType(new ChartType_Chart[] { ChartType_Chart.AreaStacked }))
			{
				pointLayouts.AddRange(ChartAreaLayout.ComputeSeriesPoints(context, model, series, plotBounds, yOffset, itemCount));
			}
			else if (series.IsType(new ChartType_Chart[] { ChartType_Chart.Area100PercentStacked }))
			{
				pointLayouts.AddRange(ChartAreaLayout.LayoutChartPoints(context, model, series, plotBounds, yOffset, itemCount));
			}
			else if (series.IsBaseType(new ChartType_Chart[] { ChartType_Chart.Pie, ChartType_Chart.Doughnut }) && !pieDrawn)
			{
				PieChartRenderer.DrawPieChart(context, plotBounds, series);
				pieDrawn = true;
			}
			else if (series.IsRadar())
			{
				markerLayouts.AddRange(ChartMarkerBuilder.BuildMarkers(context, series, plotBounds, itemCount));
			}
			else if (series.IsType(new ChartType_Chart[] { ChartType_Chart.Bubble, ChartType_Chart.Bubble3D }))
			{
				pointLayouts.AddRange(ChartRenderer3.LayoutLabels(context, series, plotBounds, yOffset, minimum, itemCount));
			}
		}

		// Upper and lower connector lines are drawn for every series. They are drawn before any
		// collected layout, and this pass does not depend on `plotEmpty`.
		for (int index = 0; index < orderedSeries.Count; index++)
		{
			ChartSeries2 series = (ChartSeries2)orderedSeries[index];
			MathUtil.DrawLines(context, series.GetUpperLines(), series.GetChartType(), plotBounds);
			MathUtil.DrawLines(context, series.GetLowerLines(), series.GetChartType(), plotBounds);
		}

		// Offsets here are chosen by axis group only, without the common-axis override used in the
		// layout loop. Series without data labels are skipped.
		for (int index = 0; index < orderedSeries.Count; index++)
		{
			ChartSeries2 series = (ChartSeries2)orderedSeries[index];
			if (series.GetAxisGroup() != AxisGroup.Primary)
			{
				xOffset = secondaryValueX;
				minimum = secondaryMinimum;
				yOffset = secondaryValueY;
			}
			else
			{
				xOffset = primaryValueX;
				minimum = primaryMinimum;
				yOffset = primaryValueY;
			}
			if (series.GetDataLabels().Count > 0)
			{
				// The three bar types place label points against the horizontal value offset; all
				// other types use the vertical one.
				if (series.GetChartType() == ChartType_Chart.Bar || series.GetChartType() == ChartType_Chart.BarStacked || series.GetChartType() == ChartType_Chart.Bar100PercentStacked)
				{
					ChartRenderer.RenderPoints(context, series, plotBounds, xOffset, minimum);
				}
				else
				{
					ChartRenderer.RenderPointLayout(context, series, plotBounds, yOffset, minimum);
				}
			}
		}

		// The collected layouts are drawn after the connector lines and label points, in the order
		// columns, line and area points, bars, then radar markers. Later lists therefore paint
		// over earlier ones where they overlap.
		ChartLayoutEngine.PlaceAllLabels(context, model, columnLayouts);
		ChartLayoutEngine.RenderAllSeries(context, model, pointLayouts);
		BarChartLayout.RenderSavedBars(context, model, plotBounds, barLayouts);
		ChartMarkerBuilder.DrawMarkers(context, model, markerLayouts);

		// The chart title is drawn after the plot content, so it sits on top of anything that
		// overlaps it.
		if (model.GetTitle().IsVisible())
		{
			TextPainter.DrawContent(model, model.GetTitle());
		}

		// axis labels
		if (model.GetChartArea().GetFont().UseAntiAlias())
		{
			model.GetRenderContext().SetTextRenderingHint(TextRenderingHint.AntiAlias);
		}
		// Category labels are placed radially for radar groups. For bar groups they are placed
		// along the value-axis X offset with the group's item count. A series with its own label
		// layout gets axis-label placement, and any other series uses `DrawTree`. Each call is
		// passed the reversed state of the opposite axis.
		if (primary.IsRadar())
		{
			ChartLabelLayout3.PlaceRadialLabels(context, primarySeries, model.GetPrimaryCategoryAxis(), plotBounds);
		}
		else if (model.GetPrimaryCategoryAxis().IsVisible())
		{
			if (primaryHorizontal)
			{
				ChartLabelLayout3.DrawNode(context, model.GetPrimaryCategoryAxis(), model.GetPrimaryValueAxis().IsReversed(), primaryValueX, plotBounds, primaryCount);
			}
			else if (primary.HasLabelLayout())
			{
				ChartLabelLayout3.PlaceAxisLabels(context, model.GetPrimaryCategoryAxis(), model.GetPrimaryValueAxis().IsReversed(), primaryValueY, plotBounds, primary);
			}
			else
			{
				ChartLabelLayout3.DrawTree(context, model.GetPrimaryCategoryAxis(), model.GetPrimaryValueAxis().IsReversed(), primaryValueY, plotBounds, primaryCount, primaryHorizontal);
			}
		}
		if (secondary.IsRadar())
		{
			ChartLabelLayout3.PlaceRadialLabels(context, secondarySeries, model.GetSecondaryCategoryAxis(), plotBounds);
		}
		else if (model.GetSecondaryCategoryAxis().IsVisible())
		{
			if (secondaryHorizontal)
			{
				ChartLabelLayout3.DrawNode(context, model.GetSecondaryCategoryAxis(), model.GetSecondaryValueAxis().IsReversed(), secondaryValueX, plotBounds, secondaryCount);
			}
			else if (secondary.HasLabelLayout())
			{
				ChartLabelLayout3.PlaceAxisLabels(context, model.GetSecondaryCategoryAxis(), model.GetSecondaryValueAxis().IsReversed(), secondaryValueY, plotBounds, secondary);
			}
			else
			{
				ChartLabelLayout3.DrawTree(context, model.GetSecondaryCategoryAxis(), model.GetSecondaryValueAxis().IsReversed(), secondaryValueY, plotBounds, secondaryCount, secondaryHorizontal);
			}
		}
		// Value-axis labels mirror the category case and are positioned against the category-axis
		// offset. Bar groups use the Y offset, radar groups place labels around the plot, and
		// other groups use the X offset.
		if (model.GetPrimaryValueAxis().IsVisible())
		{
			if (primaryHorizontal)
			{
				ChartLabelLayout3.LayoutSeriesLabels(context, model.GetPrimaryValueAxis(), model.GetPrimaryCategoryAxis().IsReversed(), primaryCategoryY, plotBounds, primary);
			}
			else if (primary.IsRadar())
			{
				ChartLabelLayout3.PlaceLabels(context, primarySeries, model.GetPrimaryValueAxis(), plotBounds);
			}
			else
			{
				ChartLabelLayout3.DrawDataLabels(context, model.GetPrimaryValueAxis(), model.GetPrimaryCategoryAxis().IsReversed(), primaryCategoryX, plotBounds, primary);
			}
		}
		if (model.GetSecondaryValueAxis().IsVisible())
		{
			if (secondaryHorizontal)
			{
				ChartLabelLayout3.LayoutSeriesLabels(context, model.GetSecondaryValueAxis(), model.GetSecondaryCategoryAxis().IsReversed(), secondaryCategoryY, plotBounds, secondary);
			}
			else if (secondary.IsRadar())
			{
				ChartLabelLayout3.PlaceLabels(context, secondarySeries, model.GetSecondaryValueAxis(), plotBounds);
			}
			else
			{
				ChartLabelLayout3.DrawDataLabels(context, model.GetSecondaryValueAxis(), model.GetSecondaryCategoryAxis().IsReversed(), secondaryCategoryX, plotBounds, secondary);
			}
		}
		if (model.GetChartArea().GetFont().UseAntiAlias())
		{
			model.GetRenderContext().SetTextRenderingHint(savedHint);
		}

		// Per-series labels are drawn after all axis labels and outside the anti-alias block, so
		// they use the saved hint.
		for (int index = 0; index < orderedSeries.Count; index++)
		{
			ChartSeries2 series = (ChartSeries2)orderedSeries[index];
			ChartRenderer.RenderChartLabels(context, series);
		}

		// axis titles
		if (model.GetPrimaryCategoryAxis().GetTitle().IsVisible())
		{
			model.GetPrimaryCategoryAxis().GetTitle().GetSize().SetHeight(model.GetPlotArea().Bounds.Height);
			model.GetPrimaryCategoryAxis().GetTitle().GetSize().SetWidth(model.GetPlotArea().Bounds.Width);
			TextPainter.DrawContent(model, model.GetPrimaryCategoryAxis().GetTitle());
		}
		if (model.GetPrimaryValueAxis().GetTitle().IsVisible())
		{
			model.GetPrimaryValueAxis().GetTitle().GetSize().SetHeight(model.GetPlotArea().Bounds.Height);
			model.GetPrimaryValueAxis().GetTitle().GetSize().SetWidth(model.GetPlotArea().Bounds.Width);
			TextPainter.DrawContent(model, model.GetPrimaryValueAxis().GetTitle());
		}
		if (model.GetSecondaryCategoryAxis().GetTitle().IsVisible() && secondarySeries.Count > 0)
		{
			model.GetSecondaryCategoryAxis().GetTitle().GetSize().SetHeight(model.GetPlotArea().Bounds.Height);
			model.GetSecondaryCategoryAxis().GetTitle().GetSize().SetWidth(model.GetPlotArea().Bounds.Width);
			TextPainter.DrawContent(model, model.GetSecondaryCategoryAxis().GetTitle());
		}
		if (model.GetSecondaryValueAxis().GetTitle().IsVisible() && secondarySeries.Count > 0)
		{
			model.GetSecondaryValueAxis().GetTitle().GetSize().SetHeight(model.GetPlotArea().Bounds.Height);
			model.GetSecondaryValueAxis().GetTitle().GetSize().SetWidth(model.GetPlotArea().Bounds.Width);
			TextPainter.DrawContent(model, model.GetSecondaryValueAxis().GetTitle());
		}

		// legend below the plot area
		if (model.HasLegend())
		{
			if (model.GetChartArea().GetFont().UseAntiAlias())
			{
				model.GetRenderContext().SetTextRenderingHint(TextRenderingHint.AntiAlias);
			}
			// The legend is anchored at the bottom-left of the plot area and stretched to its
			// width. Its height is left as it was before this call.
			model.GetLegend().Bounds.X = model.GetPlotArea().Bounds.X;
			model.GetLegend().Bounds.Y = model.GetPlotArea().Bounds.Bottom;
			model.GetLegend().Bounds.Width = model.GetPlotArea().Bounds.Width;
			LegendRenderer.DrawLegend(context, model.GetLegend(), primaryHorizontal);
			if (model.GetChartArea().GetFont().UseAntiAlias())
			{
				model.GetRenderContext().SetTextRenderingHint(savedHint);
			}
		}

		// data table
		bool byCategory = model.GetDataTable().ByCategory;
		if (model.HasDataTable())
		{
			// Anti-aliasing for the table requires both the chart area font and the table's own
			// font to ask for it.
			if (model.GetChartArea().GetFont().UseAntiAlias() && model.GetDataTable().GetArea().GetFont().UseAntiAlias())
			{
				model.GetRenderContext().SetTextRenderingHint(TextRenderingHint.AntiAlias);
			}
			// A category table is drawn only when there are no secondary series and either the
			// primary series is a pie or doughnut or the table is set to by-category. All other
			// cases get the series table.
			if (secondarySeries.Count == 0 && (primary.GetChartType() == ChartType_Chart.Pie || primary.GetChartType() == ChartType_Chart.Doughnut || byCategory))
			{
				// For doughnut base types, the table uses the series with the most points. With no
				// secondary series, the scan from index 1 compares every other series against the
				// first primary one. For point counts 3, 5 and 4 the 5-point series wins, and a
				// tie keeps the earlier series because the comparison is strict.
				ChartSeries2 widestSeries = primary;
				if (primary.GetBaseChartType() == ChartType_Chart.Doughnut || primary.GetBaseChartType() == ChartType_Chart.DoughnutExploded)
				{
					for (int index = 1; index < model.GetSeries().Count; index++)
					{
						if (model.GetSeries().GetItem(index).GetPoints() != null && widestSeries.GetPoints() != null && model.GetSeries().GetItem(index).GetPoints().Count > widestSeries.GetPoints().Count)
						{
							widestSeries = model.GetSeries().Get(index);
						}
					}
				}
				ShapeDrawer2.DrawCategoryTable(context, model.GetDataTable(), widestSeries);
			}
			else
			{
				ShapeDrawer2.DrawSeriesTable(context, model.GetDataTable(), primaryHorizontal, primary);
			}
			if (model.GetChartArea().GetFont().UseAntiAlias() && model.GetDataTable().GetArea().GetFont().UseAntiAlias())
			{
				model.GetRenderContext().SetTextRenderingHint(savedHint);
			}
		}
	}
}
