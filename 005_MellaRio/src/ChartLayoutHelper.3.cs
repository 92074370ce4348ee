/*
 * Draws a whole chart into its render context in a fixed order: plot border or doughnut reset,
 * grid lines or radar axes, series shapes, error bars, trendlines, axis labels, data labels, axis
 * titles, data table and legend. Series are split into a primary and a secondary group by axis
 * kind, and the first series of each group picks the orientation flag, grid style and label style
 * for that group's axes. Pixel positions of the axis crossings are computed once from the plot
 * frame and reused by the shape builders, trendlines and label painters. Shape builders return
 * rows that are queued by family and painted together after error bars and trendlines; pie and
 * doughnut series are painted on the spot instead. When the chart area format asks for it, the
 * text rendering hint is switched to anti-aliasing around text passes and then set back to the
 * value saved at the start.
 */
using System.Collections;
using System.Drawing;
using System.Drawing.Text;

internal partial class ChartLayoutHelper
{
    /// <summary>
    /// Layout is arranged on demand, so callers need not call ArrangeLayout first. The method
    /// returns early, having drawn nothing past RenderSeries, when there are no series or
    /// FindMaxOffset over all series gives 0. It also stops before the legend when the chart has
    /// none.
    /// </summary>
    internal static void LayoutTable(ChartModel2 chart)
    {
        if (!chart.IsArranged)
        {
            ArrangeLayout(chart);
        }

        // Captured before anything here changes the hint, so each anti-aliased text pass below can
        // put back the caller's setting; the early returns all come before any change, so they
        // need no restore.
        TextRenderingHint savedHint = chart.GetRenderContext().GetTextRenderingHint();
        // Runs before the empty-series checks, so it is called even when the method then returns
        // without drawing anything else.
        ChartRenderer3.RenderSeries(chart);
        RenderContext context = chart.GetRenderContext();
        SeriesCollection allSeries = chart.GetSeries();
        if (chart.GetSeries().Count == 0)
        {
            return;
        }
        // A series list whose largest offset is 0 also ends the method; the per-group offsets used
        // below come from the same helper.
        if (FindMaxOffset(chart.GetSeries().GetItems()) == 0)
        {
            return;
        }

        // Any axis kind other than Primary counts as secondary, so every series lands in exactly
        // one group and keeps its relative order within it.
        SeriesCollection primarySeries = new SeriesCollection(chart);
        SeriesCollection secondarySeries = new SeriesCollection(chart);
        foreach (DataSeries series in allSeries)
        {
            if (series.GetAxisKind() == AxisKind.Primary)
            {
                primarySeries.Add(series);
            }
            else
            {
                secondarySeries.Add(series);
            }
        }

        // When a group is empty, a column-kind series with no data is used as its first series, so
        // the kind checks below always have a series to ask. An empty secondary group therefore
        // still goes through the grid and label branches chosen for a column series.
        DataSeries primaryFirst = primarySeries.Count > 0 ? primarySeries.GetItem(0) : new DataSeries(chart, null, TokenKind.Column);
        DataSeries secondaryFirst = new DataSeries(chart, null, TokenKind.Column);
        if (secondarySeries.Count > 0)
        {
            secondaryFirst = (DataSeries)secondarySeries.GetAt(0);
        }

        // The flag from IsNavigationKey on each group's first series applies to the whole group:
        // it steers interpolation, grid lines and label painters, and for the primary group also
        // the data table and legend.
        bool primaryHorizontal = IsNavigationKey(primaryFirst.GetKind());
        bool secondaryHorizontal = IsNavigationKey(secondaryFirst.GetKind());
        int primaryOffset = FindMaxOffset(primarySeries.GetItems());
        int secondaryOffset = FindMaxOffset(secondarySeries.GetItems());
        // A hidden plot area skips only the shape-building loop. Grid lines, error bars,
        // trendlines, labels, titles, table and legend are still drawn.
        bool plotHidden = chart.GetPlotArea().IsHidden();

        // Doughnut plots get their plot-area layout reset instead of a border. The frame is read
        // only after this step, so the shapes use whatever frame it leaves.
        if (primaryFirst.GetBaseKind() == TokenKind.Doughnut || primaryFirst.GetBaseKind() == TokenKind.DoughnutExploded)
        {
            chart.GetPlotArea().ResetLayout();
        }
        else
        {
            BorderDrawer.DrawPlotBorder(context, chart.GetPlotArea());
        }

        Rectangle bounds = chart.GetPlotArea().Frame;
        // Each axis is mapped to a pixel coordinate within the frame's X or Y extent. The ValueX
        // and ValueY results are the baseline and position handed to the shape builders and also
        // anchor the category-axis labels; the CategoryX and CategoryY results anchor the
        // value-axis labels.
        float primaryValueX = InterpolateValue(chart.GetValueAxis(), bounds.X, bounds.Width, primaryHorizontal);
        double primaryCross = chart.GetValueAxis().GetCrossesAt();
        float secondaryValueX = InterpolateValue(chart.GetSecondaryValueAxis(), bounds.X, bounds.Width, secondaryHorizontal);
        double secondaryCross = chart.GetSecondaryValueAxis().GetCrossesAt();
        float primaryValueY = InterpolateValue(chart.GetValueAxis(), bounds.Y, bounds.Height, primaryHorizontal);
        float secondaryValueY = InterpolateValue(chart.GetSecondaryValueAxis(), bounds.Y, bounds.Height, secondaryHorizontal);
        // Category Y always uses the range-based mapping, even for scatter and bubble series; only
        // the X coordinate has the value-axis case below.
        float primaryCategoryY = InterpolateAcrossRange(chart.GetCategoryAxis(), bounds.Y, bounds.Height, primaryHorizontal, primarySeries);
        float secondaryCategoryY = InterpolateAcrossRange(chart.GetSecondaryCategoryAxis(), bounds.Y, bounds.Height, secondaryHorizontal, secondarySeries);

        float primaryCategoryX;
        // Bubble and scatter series carry numbers on the category axis, so it is interpolated like
        // a value axis with the orientation flag inverted. Other kinds spread the category axis
        // across the range of the group's series.
        if (primaryFirst.GetKind() == TokenKind.Bubble || primaryFirst.GetKind() == TokenKind.Scatter)
        {
            primaryCategoryX = InterpolateValue(chart.GetCategoryAxis(), bounds.X, bounds.Width, !primaryHorizontal);
        }
        else
        {
            primaryCategoryX = InterpolateAcrossRange(chart.GetCategoryAxis(), bounds.X, bounds.Width, primaryHorizontal, primarySeries);
        }

        float secondaryCategoryX;
        if (secondaryFirst.GetKind() == TokenKind.Bubble || secondaryFirst.GetKind() == TokenKind.Scatter)
        {
            secondaryCategoryX = InterpolateValue(chart.GetSecondaryCategoryAxis(), bounds.X, bounds.Width, !secondaryHorizontal);
        }
        else
        {
            secondaryCategoryX = InterpolateAcrossRange(chart.GetSecondaryCategoryAxis(), bounds.X, bounds.Width, secondaryHorizontal, secondarySeries);
        }

        // A radar group gets a radar axis drawn from its value axis and offset. Any other group
        // gets category grid lines and then value grid lines over the same frame.
        if (primaryFirst.IsRadar())
        {
            LabelLayout2.DrawRadarAxis(context, chart.GetValueAxis(), bounds, primaryOffset);
        }
        else
        {
            LabelLayout2.DrawGridLines(context, chart.GetCategoryAxis(), bounds, primaryHorizontal, primaryFirst);
            LabelLayout2.DrawGridLines(context, chart.GetValueAxis(), bounds, primaryHorizontal, primaryFirst);
        }

        if (secondaryFirst.IsRadar())
        {
            LabelLayout2.DrawRadarAxis(context, chart.GetSecondaryValueAxis(), bounds, secondaryOffset);
        }
        else
        {
            LabelLayout2.DrawGridLines(context, chart.GetSecondaryCategoryAxis(), bounds, secondaryHorizontal, secondaryFirst);
            LabelLayout2.DrawGridLines(context, chart.GetSecondaryValueAxis(), bounds, secondaryHorizontal, secondaryFirst);
        }

        // Every label layout (series label, each point label and each trendline label) is sized to
        // the current plot frame before any label is painted, so labels painted later in this
        // method see the frame size.
        for (int seriesIndex = 0; seriesIndex < allSeries.Count; seriesIndex++)
        {
            SliceLabel seriesLabel = allSeries.GetItem(seriesIndex).GetDataLabel();
            seriesLabel.GetLayout().SetWidth(chart.GetPlotArea().Frame.Width);
            seriesLabel.GetLayout().SetHeight(chart.GetPlotArea().Frame.Height);

            for (int pointIndex = 0; pointIndex < allSeries.GetAt(seriesIndex).GetDataPoints().Count; pointIndex++)
            {
                SliceLabel pointLabel = allSeries.GetItem(seriesIndex).GetPoints().GetPoint(pointIndex).GetDataLabel();
                pointLabel.GetLayout().SetWidth(chart.GetPlotArea().Frame.Width);
                pointLabel.GetLayout().SetHeight(chart.GetPlotArea().Frame.Height);
            }

            for (int trendlineIndex = 0; trendlineIndex < allSeries.GetItem(seriesIndex).GetTrendlines().Count; trendlineIndex++)
            {
                Bounds trendline = allSeries.GetItem(seriesIndex).GetTrendlines().GetItem(trendlineIndex);
                trendline.GetLabel().GetLayout().SetWidth(chart.GetPlotArea().Frame.Width);
                trendline.GetLabel().GetLayout().SetHeight(chart.GetPlotArea().Frame.Height);
            }
        }

        // All per-series loops below walk the list from GetOrderedItems, so shapes, error bars,
        // trendlines and data labels follow one order.
        IList ordered = allSeries.GetOrderedItems();
        // Shapes are queued in four lists by family and painted later in a fixed order: columns,
        // then line, area, scatter and bubble rows, then bars, then radar paths.
        ArrayList columnRows = new ArrayList();
        ArrayList seriesRows = new ArrayList();
        ArrayList barRows = new ArrayList();
        ArrayList radarPaths = new ArrayList();
        // Only the first pie or doughnut series in the order is drawn. Later ones fall through to
        // the radar and bubble checks instead.
        bool pieDrawn = false;

        // The hidden-plot flag is part of the loop condition, so a hidden plot queues no shapes,
        // while the painting calls below still run on the empty lists.
        for (int index = 0; index < ordered.Count && !plotHidden; index++)
        {
            DataSeries series = (DataSeries)ordered[index];
            int offset;
            float baseline;
            double crossValue;
            float position;
            if (series.GetAxisKind() == AxisKind.Primary)
            {
                offset = primaryOffset;
                baseline = primaryValueX;
                crossValue = primaryCross;
                position = primaryValueY;
            }
            else
            {
                offset = secondaryOffset;
                baseline = secondaryValueX;
                crossValue = secondaryCross;
                position = secondaryValueY;
            }

            // With a shared axis, the baseline, crossing value and position come from the primary
            // group when the primary value axis is SharedAxis, and from the secondary group
            // otherwise, whichever group the series is in. The offset still comes from the series'
            // own group.
            if (chart.UseSharedAxis)
            {
                if (chart.GetValueAxis() == chart.SharedAxis)
                {
                    baseline = primaryValueX;
                    crossValue = primaryCross;
                    position = primaryValueY;
                }
                else
                {
                    baseline = secondaryValueX;
                    crossValue = secondaryCross;
                    position = secondaryValueY;
                }
            }

            // Branches are tried top to bottom and the first match wins. Most test the exact kind,
            // while scatter, pie and doughnut test the base kind and radar uses IsRadar. A series
            // that matches none of them queues nothing.
            if (series.MatchesKind(new TokenKind[] { TokenKind.Column }))
            {
                columnRows.AddRange(ChartRenderer2.CollectLabelRows(context, series, bounds, position, crossValue, offset));
            }
            else if (series.MatchesKind(new TokenKind[] { TokenKind.ColumnStacked }))
            {
                // The stacked and 100% stacked column and bar builders get neither baseline nor
                // position, and no stacked builder gets the crossing value. The plain column,
                // line, bar, area, scatter and bubble builders do receive it.
                columnRows.AddRange(ChartRenderer2.BuildBarLayout(context, series, bounds, offset));
            }
            else if (series.MatchesKind(new TokenKind[] { TokenKind.ColumnStacked100 }))
            {
                columnRows.AddRange(ChartRenderer2.BuildFullStackLayout(context, series, bounds, offset));
            }
            else if (series.MatchesKind(new TokenKind[] { TokenKind.Line, TokenKind.LineMarkers }))
            {
                seriesRows.AddRange(ChartRenderer2.LayoutLabels(context, series, bounds, position, crossValue, offset));
            }
            else if (series.MatchesKind(new TokenKind[] { TokenKind.LineStacked, TokenKind.LineMarkersStacked }))
            {
                seriesRows.AddRange(ChartRenderer2.LayoutSeries(context, series, bounds, position, offset));
            }
            else if (series.MatchesKind(new TokenKind[] { TokenKind.LineStacked100, TokenKind.LineMarkersStacked100 }))
            {
                seriesRows.AddRange(ChartRenderer2.RenderSeries(context, series, bounds, position, offset));
            }
            else if (series.MatchesKind(new TokenKind[] { TokenKind.Bar }))
            {
                // Bar builders take the X baseline rather than the Y position and, unlike the
                // column builders, also receive the chart.
                barRows.AddRange(ChartLayout.BuildBarRows(context, chart, series, bounds, baseline, crossValue, offset));
            }
            else if (series.MatchesKind(new TokenKind[] { TokenKind.BarStacked }))
            {
                barRows.AddRange(ChartLayout.BuildBarLayout(context, chart, series, bounds, offset));
            }
            else if (series.MatchesKind(new TokenKind[] { TokenKind.BarStacked100 }))
            {
                barRows.AddRange(ChartLayout.LayoutRows(context, chart, series, bounds, offset));
            }
            else if (series.MatchesBaseKind(new TokenKind[] { TokenKind.Scatter }))
            {
                seriesRows.AddRange(Aggregator.BuildScatterPoints(context, series, bounds, position, crossValue, offset));
            }
            else if (series.MatchesKind(new TokenKind[] { TokenKind.Area }))
            {
                seriesRows.AddRange(ChartLayout2.BuildPolyline(context, chart, series, bounds, position, crossValue, offset));
            }
            else if (series.MatchesKind(new TokenKind[] { TokenKind.AreaStacked }))
            {
                seriesRows.AddRange(ChartLayout2.LayoutSeries(context, chart, series, bounds, position, offset));
            }
            else if (series.MatchesKind(new TokenKind[] { TokenKind.AreaStacked100 }))
            {
                seriesRows.AddRange(ChartLayout2.BuildSeriesPoints(context, chart, series, bounds, position, offset));
            }
            else if (series.MatchesBaseKind(new TokenKind[] { TokenKind.Doughnut, TokenKind.Pie }) && !pieDrawn)
            {
                // Painted at once rather than queued, so it comes before the error bars, while the
                // queued shapes are painted after them.
                PieChartRenderer2.DrawPie(context, bounds, series);
                pieDrawn = true;
            }
            else if (series.IsRadar())
            {
                radarPaths.AddRange(PathBuilder.BuildRadarPath(context, series, bounds, offset));
            }
            else if (series.MatchesKind(new TokenKind[] { TokenKind.Bubble, TokenKind.Bubble3D }))
            {
                seriesRows.AddRange(GraphRenderer.BuildLabelRows(context, series, bounds, position, crossValue, offset));
            }
        }

        // Error bars, X and then Y, are drawn for every series in order, even when the plot is
        // hidden, and before the queued shapes are painted.
        for (int index = 0; index < ordered.Count; index++)
        {
            DataSeries series = (DataSeries)ordered[index];
            MathHelper2.DrawErrorBars(context, series.GetErrorBarsX(), series.GetKind(), bounds);
            MathHelper2.DrawErrorBars(context, series.GetErrorBarsY(), series.GetKind(), bounds);
        }

        // Trendlines use the series' own axis group. Unlike the shape loop, the shared-axis
        // override is not applied here.
        for (int index = 0; index < ordered.Count; index++)
        {
            DataSeries series = (DataSeries)ordered[index];
            float baseline;
            double crossValue;
            float position;
            if (series.GetAxisKind() == AxisKind.Primary)
            {
                baseline = primaryValueX;
                crossValue = primaryCross;
                position = primaryValueY;
            }
            else
            {
                baseline = secondaryValueX;
                crossValue = secondaryCross;
                position = secondaryValueY;
            }

            if (series.GetTrendlines().Count > 0)
            {
                // Bar kinds pass the X baseline and every other kind the Y position, matching the
                // coordinates the bar and non-bar builders received.
                if (series.GetKind() == TokenKind.Bar || series.GetKind() == TokenKind.BarStacked || series.GetKind() == TokenKind.BarStacked100)
                {
                    ChartRenderer3.RenderSeriesItems(context, series, bounds, baseline, crossValue);
                }
                else
                {
                    ChartRenderer3.DrawSeriesMarkers(context, series, bounds, position, crossValue);
                }
            }
        }

        // The queued lists are painted only now, after error bars and trendlines: columns, then
        // line, area, scatter and bubble rows, then bars with the frame, then radar paths.
        ChartRenderer2.DrawLabelRows(context, chart, columnRows);
        ChartRenderer2.DrawQueuedLabels(context, chart, seriesRows);
        ChartLayout.DrawBarRows(context, chart, bounds, barRows);
        PathBuilder.DrawRadarPaths(context, chart, radarPaths);

        // The chart title is painted with whatever hint the context has at this point, before the
        // anti-aliased axis-label pass begins.
        if (chart.GetChartTitle().HasText())
        {
            RotatedTextRenderer.PaintNode(chart, chart.GetChartTitle());
        }

        // This anti-aliasing covers only the axis-label passes up to the restore below. The data
        // table and legend have their own toggles, and data labels and axis titles have none.
        if (chart.GetChartArea().GetFormat().UseAntiAliasing())
        {
            chart.GetRenderContext().SetTextRenderingHint(TextRenderingHint.AntiAlias);
        }

        // A radar group draws radial category labels without checking the category axis'
        // visibility. Other groups draw category labels only when the axis is visible: row items
        // at the ValueX anchor when the flag is set, a label group at the ValueY anchor for
        // grouped series, and cells otherwise. Each pass is told whether the value axis is
        // reversed.
        if (primaryFirst.IsRadar())
        {
            LabelLayout2.DrawRadialLabels(context, primarySeries, chart.GetCategoryAxis(), bounds);
        }
        else if (chart.GetCategoryAxis().IsVisible())
        {
            if (primaryHorizontal)
            {
                LabelLayout2.DrawRowItems(context, chart.GetCategoryAxis(), chart.GetValueAxis().IsReversed(), primaryValueX, bounds, primaryOffset);
            }
            else if (primaryFirst.IsGrouped())
            {
                LabelLayout2.DrawLabelGroup(context, chart.GetCategoryAxis(), chart.GetValueAxis().IsReversed(), primaryValueY, bounds, primaryFirst);
            }
            else
            {
                LabelLayout2.PaintCells(context, chart.GetCategoryAxis(), chart.GetValueAxis().IsReversed(), primaryValueY, bounds, primaryOffset, primaryHorizontal);
            }
        }

        // The secondary group repeats the same choice with its own axes and anchors; when it is
        // empty, the default column series picks the branch.
        if (secondaryFirst.IsRadar())
        {
            LabelLayout2.DrawRadialLabels(context, secondarySeries, chart.GetSecondaryCategoryAxis(), bounds);
        }
        else if (chart.GetSecondaryCategoryAxis().IsVisible())
        {
            if (secondaryHorizontal)
            {
                LabelLayout2.DrawRowItems(context, chart.GetSecondaryCategoryAxis(), chart.GetSecondaryValueAxis().IsReversed(), secondaryValueX, bounds, secondaryOffset);
            }
            else if (secondaryFirst.IsGrouped())
            {
                LabelLayout2.DrawLabelGroup(context, chart.GetSecondaryCategoryAxis(), chart.GetSecondaryValueAxis().IsReversed(), secondaryValueY, bounds, secondaryFirst);
            }
            else
            {
                LabelLayout2.PaintCells(context, chart.GetSecondaryCategoryAxis(), chart.GetSecondaryValueAxis().IsReversed(), secondaryValueY, bounds, secondaryOffset, secondaryHorizontal);
            }
        }

        // Value-axis labels need the axis to be visible. The orientation flag is tested before the
        // radar check here, the reverse of the category-label order above. The anchor is CategoryY
        // when the flag is set and CategoryX otherwise.
        if (chart.GetValueAxis().IsVisible())
        {
            if (primaryHorizontal)
            {
                LabelLayout2.DrawAxisLabels(context, chart.GetValueAxis(), chart.GetCategoryAxis().IsReversed(), primaryCategoryY, bounds, primaryFirst);
            }
            else if (primaryFirst.IsRadar())
            {
                LabelLayout2.DrawRadarLabels(context, primarySeries, chart.GetValueAxis(), bounds);
            }
            else
            {
                LabelLayout2.DrawValueLabels(context, chart.GetValueAxis(), chart.GetCategoryAxis().IsReversed(), primaryCategoryX, bounds, primaryFirst);
            }
        }

        if (chart.GetSecondaryValueAxis().IsVisible())
        {
            if (secondaryHorizontal)
            {
                LabelLayout2.DrawAxisLabels(context, chart.GetSecondaryValueAxis(), chart.GetSecondaryCategoryAxis().IsReversed(), secondaryCategoryY, bounds, secondaryFirst);
            }
            else if (secondaryFirst.IsRadar())
            {
                LabelLayout2.DrawRadarLabels(context, secondarySeries, chart.GetSecondaryValueAxis(), bounds);
            }
            else
            {
                LabelLayout2.DrawValueLabels(context, chart.GetSecondaryValueAxis(), chart.GetSecondaryCategoryAxis().IsReversed(), secondaryCategoryX, bounds, secondaryFirst);
            }
        }

        // Restores the hint saved at the start, so the data labels and axis titles below use the
        // caller's setting.
        if (chart.GetChartArea().GetFormat().UseAntiAliasing())
        {
            chart.GetRenderContext().SetTextRenderingHint(savedHint);
        }

        // Data labels for every series are painted after the shapes, grid lines and all axis
        // labels.
        for (int index = 0; index < ordered.Count; index++)
        {
            DataSeries series = (DataSeries)ordered[index];
            ChartRenderer3.DrawDataLabels(context, series);
        }

        // Each axis title layout is sized to the plot frame just before painting. The two
        // secondary titles are painted only when the secondary group has series, so an empty
        // secondary group never shows a title.
        if (chart.GetCategoryAxis().GetTitle().HasText())
        {
            chart.GetCategoryAxis().GetTitle().GetLayout().SetHeight(chart.GetPlotArea().Frame.Height);
            chart.GetCategoryAxis().GetTitle().GetLayout().SetWidth(chart.GetPlotArea().Frame.Width);
            RotatedTextRenderer.PaintNode(chart, chart.GetCategoryAxis().GetTitle());
        }

        if (chart.GetValueAxis().GetTitle().HasText())
        {
            chart.GetValueAxis().GetTitle().GetLayout().SetHeight(chart.GetPlotArea().Frame.Height);
            chart.GetValueAxis().GetTitle().GetLayout().SetWidth(chart.GetPlotArea().Frame.Width);
            RotatedTextRenderer.PaintNode(chart, chart.GetValueAxis().GetTitle());
        }

        if (chart.GetSecondaryCategoryAxis().GetTitle().HasText() && secondarySeries.Count > 0)
        {
            chart.GetSecondaryCategoryAxis().GetTitle().GetLayout().SetHeight(chart.GetPlotArea().Frame.Height);
            chart.GetSecondaryCategoryAxis().GetTitle().GetLayout().SetWidth(chart.GetPlotArea().Frame.Width);
            RotatedTextRenderer.PaintNode(chart, chart.GetSecondaryCategoryAxis().GetTitle());
        }

        if (chart.GetSecondaryValueAxis().GetTitle().HasText() && secondarySeries.Count > 0)
        {
            chart.GetSecondaryValueAxis().GetTitle().GetLayout().SetHeight(chart.GetPlotArea().Frame.Height);
            chart.GetSecondaryValueAxis().GetTitle().GetLayout().SetWidth(chart.GetPlotArea().Frame.Width);
            RotatedTextRenderer.PaintNode(chart, chart.GetSecondaryValueAxis().GetTitle());
        }

        // The table always starts at the plot frame's left edge and spans its width. It is moved
        // to the frame's bottom edge only when neither ShouldSkipSeries on the category axis nor
        // IsNumericKind on the chart kind holds; otherwise its current Y is kept.
        if (chart.HasDataTable())
        {
            if (chart.GetChartArea().GetFormat().UseAntiAliasing())
            {
                chart.GetRenderContext().SetTextRenderingHint(TextRenderingHint.AntiAlias);
            }

            bool fitToPlotWidth = ShouldSkipSeries(chart.GetCategoryAxis()) || IsNumericKind(chart.GetChartKind());
            if (fitToPlotWidth)
            {
                chart.GetDataTable().Area.X = chart.GetPlotArea().Frame.X;
                chart.GetDataTable().Area.Width = chart.GetPlotArea().Frame.Width;
            }
            else
            {
                chart.GetDataTable().Area.X = chart.GetPlotArea().Frame.X;
                chart.GetDataTable().Area.Y = chart.GetPlotArea().Frame.Bottom;
                chart.GetDataTable().Area.Width = chart.GetPlotArea().Frame.Width;
            }

            // The primary group's orientation flag is passed to the table renderer.
            TableRenderer.RenderTable(context, chart.GetDataTable(), primaryHorizontal);

            if (chart.GetChartArea().GetFormat().UseAntiAliasing())
            {
                chart.GetRenderContext().SetTextRenderingHint(savedHint);
            }
        }

        // The per-point flag is read before the legend check. With no legend the method returns
        // here, before any hint change of its own, so no restore is needed.
        bool perPointLegend = chart.GetLegend().IsPerPoint;
        if (!chart.HasLegend())
        {
            return;
        }

        // Legend text is anti-aliased only when both the chart area format and the legend text
        // area format ask for it; the matching restore below tests the same pair.
        if (chart.GetChartArea().GetFormat().UseAntiAliasing() && chart.GetLegend().GetTextArea().GetFormat().UseAntiAliasing())
        {
            chart.GetRenderContext().SetTextRenderingHint(TextRenderingHint.AntiAlias);
        }

        // A per-point legend is used only when there is no secondary series and either the first
        // primary series is exactly Doughnut or Pie, or the legend is flagged per-point. Because
        // this test uses the exact kind, an exploded pie or doughnut goes to DrawLegend unless the
        // per-point flag is set.
        if (secondarySeries.Count == 0
            && (primaryFirst.GetKind() == TokenKind.Doughnut || primaryFirst.GetKind() == TokenKind.Pie || perPointLegend))
        {
            DataSeries legendSeries = primaryFirst;
            // For pie base kinds, the legend uses the series with the most points. All series are
            // scanned from index 1 in the chart's own order with a strictly greater test, so the
            // earliest one wins ties: for counts 3, 5, 5 and 4, the series at index 1 is chosen. A
            // series whose point list is null is skipped.
            if (primaryFirst.GetBaseKind() == TokenKind.Pie || primaryFirst.GetBaseKind() == TokenKind.PieExploded)
            {
                for (int index = 1; index < chart.GetSeries().Count; index++)
                {
                    if (chart.GetSeries().GetAt(index).GetDataPoints() != null
                        && legendSeries.GetPoints() != null
                        && chart.GetSeries().GetAt(index).GetDataPoints().Count > legendSeries.GetPoints().Count)
                    {
                        legendSeries = chart.GetSeries().GetItem(index);
                    }
                }
            }
            CellDrawer.DrawPointLegend(context, chart.GetLegend(), legendSeries);
        }
        else
        {
            CellDrawer.DrawLegend(context, chart.GetLegend(), primaryHorizontal, primaryFirst);
        }

        if (chart.GetChartArea().GetFormat().UseAntiAliasing() && chart.GetLegend().GetTextArea().GetFormat().UseAntiAliasing())
        {
            chart.GetRenderContext().SetTextRenderingHint(savedHint);
        }
    }
}
