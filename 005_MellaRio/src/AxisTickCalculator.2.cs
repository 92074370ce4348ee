/*
 * Renders a complete chart from a ChartModel4 in one pass. It arranges the model if needed and
 * splits its series into primary and secondary axis groups, using each group's first series, or a
 * placeholder Column series, to choose how axes are handled. It computes axis crossing coordinates
 * and draws the plot area and axis structures. Each series is then laid out into column, line, bar
 * or radar item lists, which are rendered after error bars and point markers. Titles, axis labels,
 * data labels, the data table and the legend follow. The text rendering hint is captured first and
 * restored after each section that switches it to AntiAlias.
 */
using System.Collections;
using System.Drawing;
using System.Drawing.Text;

internal partial class AxisTickCalculator
{
    /// <summary>
    /// Order matters throughout: item lists must be filled before their Render calls, and label
    /// layouts are sized to the plot area before any label is drawn.
    /// </summary>
    internal static void RenderItems(ChartModel4 rr)
    {
        // Arrange runs only when the model is not yet arranged, so calling this repeatedly does
        // not redo layout.
        if (!rr.IsArranged)
            Arrange(rr);

        // The hint is saved before any drawing so every later AntiAlias switch can put back the
        // caller's setting.
        TextRenderingHint savedHint = rr.GetRenderContext().GetTextRenderingHint();
        // DrawSeries runs before the empty checks below, so it is issued even when the method
        // returns early with no series or only empty series.
        ChartRenderer.DrawSeries(rr);
        RenderContext2 context = rr.GetRenderContext();
        SeriesCollection allSeries = rr.GetSeries();
        if (rr.GetSeries().Count == 0)
            return;
        // A model whose series all hold zero items also stops here, after the plot-area call above
        // but before the plot area itself is drawn.
        if (GetLargestCount(rr.GetSeries().GetList()) == 0)
            return;

        // Any series whose axis group is not Primary goes to the secondary collection, so the two
        // collections together hold every series exactly once.
        SeriesCollection primarySeries = new SeriesCollection(rr);
        SeriesCollection secondarySeries = new SeriesCollection(rr);
        foreach (ChartModel3 series in allSeries)
        {
            if (series.GetAxisGroup() != LegendPosition.Primary)
                secondarySeries.Add(series);
            else
                primarySeries.Add(series);
        }

        // When a group is empty a placeholder Column series with a null source stands in, so the
        // type checks below never see null and treat that group as a plain column chart.
        ChartModel3 primaryFirst = primarySeries.Count > 0 ? primarySeries.GetAt(0) : new ChartModel3(rr, null, TokenKind.Column);
        ChartModel3 secondaryFirst = new ChartModel3(rr, null, TokenKind.Column);
        if (secondarySeries.Count > 0)
            secondaryFirst = (ChartModel3)secondarySeries.GetItem(0);

        // These flags steer every later choice between the two axis-label and crossing-position
        // routines for their group.
        bool primaryFlag = IsNavigationKey(primaryFirst.GetSeriesType());
        bool secondaryFlag = IsNavigationKey(secondaryFirst.GetSeriesType());
        // GetLargestCount gives the largest series count in each group; an empty group gives 0,
        // which is passed on as the item count for that group.
        int primaryCount = GetLargestCount(primarySeries.GetList());
        int secondaryCount = GetLargestCount(secondarySeries.GetList());
        // Emptiness is read before ResetFill or DrawPlotArea touch the plot area, and it later
        // decides whether any series layout happens.
        bool plotAreaEmpty = rr.GetPlotArea().IsEmpty();

        // Pie charts get their plot area fill reset instead of drawn, since a pie has no
        // rectangular plot background.
        if (primaryFirst.GetChartKind() == TokenKind.Pie || primaryFirst.GetChartKind() == TokenKind.PieExploded)
            rr.GetPlotArea().ResetFill();
        else
            BorderPainter.DrawPlotArea(context, rr.GetPlotArea());

        Rectangle bounds = rr.GetPlotArea().Bounds;
        // Horizontal crossings use bounds.X and Width, vertical ones bounds.Y and Height; the
        // origins are kept as data values for the layout calls.
        float primaryX = InterpolateValue(rr.GetValueAxis(), bounds.X, bounds.Width, primaryFlag);
        double primaryOrigin = rr.GetValueAxis().GetOrigin();
        float secondaryX = InterpolateValue(rr.GetSecondaryValueAxis(), bounds.X, bounds.Width, secondaryFlag);
        double secondaryOrigin = rr.GetSecondaryValueAxis().GetOrigin();
        float primaryY = InterpolateValue(rr.GetValueAxis(), bounds.Y, bounds.Height, primaryFlag);
        float secondaryY = InterpolateValue(rr.GetSecondaryValueAxis(), bounds.Y, bounds.Height, secondaryFlag);
        // Category crossings also take the group's series, so each group's positions reflect only
        // its own data.
        float categoryY = InterpolateWithRange(rr.GetCategoryAxis(), bounds.Y, bounds.Height, primaryFlag, primarySeries);
        float secondaryCategoryY = InterpolateWithRange(rr.GetSecondaryCategoryAxis(), bounds.Y, bounds.Height, secondaryFlag, secondarySeries);
        float categoryX;
        float secondaryCategoryX;

        // For bubble and scatter the category axis goes through InterpolateValue, like a value
        // axis, with the flag inverted; every other type uses the range-based routine.
        if (primaryFirst.GetSeriesType() == TokenKind.Bubble || primaryFirst.GetSeriesType() == TokenKind.Scatter)
            categoryX = InterpolateValue(rr.GetCategoryAxis(), bounds.X, bounds.Width, !primaryFlag);
        else
            categoryX = InterpolateWithRange(rr.GetCategoryAxis(), bounds.X, bounds.Width, primaryFlag, primarySeries);

        if (secondaryFirst.GetSeriesType() == TokenKind.Bubble || secondaryFirst.GetSeriesType() == TokenKind.Scatter)
            secondaryCategoryX = InterpolateValue(rr.GetSecondaryCategoryAxis(), bounds.X, bounds.Width, !secondaryFlag);
        else
            secondaryCategoryX = InterpolateWithRange(rr.GetSecondaryCategoryAxis(), bounds.X, bounds.Width, secondaryFlag, secondarySeries);

        // A radar group draws a polygon sized by its item count instead of splitting its category
        // and value axes.
        if (!primaryFirst.IsRadar())
        {
            ChartRenderer4.SolveSplit(context, rr.GetCategoryAxis(), bounds, primaryFlag, primaryFirst);
            ChartRenderer4.SolveSplit(context, rr.GetValueAxis(), bounds, primaryFlag, primaryFirst);
        }
        else
        {
            ChartRenderer4.DrawRadarPolygon(context, rr.GetValueAxis(), bounds, primaryCount);
        }

        if (!secondaryFirst.IsRadar())
        {
            ChartRenderer4.SolveSplit(context, rr.GetSecondaryCategoryAxis(), bounds, secondaryFlag, secondaryFirst);
            ChartRenderer4.SolveSplit(context, rr.GetSecondaryValueAxis(), bounds, secondaryFlag, secondaryFirst);
        }
        else
        {
            ChartRenderer4.DrawRadarPolygon(context, rr.GetSecondaryValueAxis(), bounds, secondaryCount);
        }

        // Every data-label layout at series, point-label and point level is given the plot area
        // size before drawing, so labels are measured against the area they sit in.
        for (int seriesIndex = 0; seriesIndex < allSeries.Count; seriesIndex++)
        {
            LabelInfo seriesLabels = allSeries.GetAt(seriesIndex).GetDataLabels();
            seriesLabels.GetLayout().SetWidth(rr.GetPlotArea().Bounds.Width);
            seriesLabels.GetLayout().SetHeight(rr.GetPlotArea().Bounds.Height);

            for (int labelIndex = 0; labelIndex < allSeries.GetItem(seriesIndex).GetPointLabels().Count; labelIndex++)
            {
                LabelInfo pointLabels = allSeries.GetAt(seriesIndex).GetPointLabels().GetAt(labelIndex).GetDataLabels();
                pointLabels.GetLayout().SetWidth(rr.GetPlotArea().Bounds.Width);
                pointLabels.GetLayout().SetHeight(rr.GetPlotArea().Bounds.Height);
            }

            for (int pointIndex = 0; pointIndex < allSeries.GetAt(seriesIndex).GetPoints().Count; pointIndex++)
            {
                DataLabel2 point = allSeries.GetAt(seriesIndex).GetPoints().GetPoint(pointIndex);
                point.GetDataLabels().GetLayout().SetWidth(rr.GetPlotArea().Bounds.Width);
                point.GetDataLabels().GetLayout().SetHeight(rr.GetPlotArea().Bounds.Height);
            }
        }

        // The item lists collect layout results per drawing family so that, for example, all
        // columns are rendered together after all series have been laid out.
        IList seriesList = allSeries.GetSeriesList();
        ArrayList columnItems = new ArrayList();
        ArrayList lineItems = new ArrayList();
        ArrayList barItems = new ArrayList();
        ArrayList radarItems = new ArrayList();
        // Only the first pie or doughnut series is drawn; a later one fails this branch and falls
        // through to the radar and bubble checks.
        bool pieDrawn = false;

        // With an empty plot area no layout runs, the lists stay empty and their render calls
        // below draw nothing, while error bars and point markers are still issued.
        if (!plotAreaEmpty)
        {
            for (int i = 0; i < seriesList.Count; i++)
            {
                ChartModel3 series = (ChartModel3)seriesList[i];
                int itemCount;
                float valueX;
                double valueOrigin;
                float valueY;

                // Each series takes the item count, crossing and origin of its own axis group.
                if (series.GetAxisGroup() != LegendPosition.Primary)
                {
                    itemCount = secondaryCount;
                    valueX = secondaryX;
                    valueOrigin = secondaryOrigin;
                    valueY = secondaryY;
                }
                else
                {
                    itemCount = primaryCount;
                    valueX = primaryX;
                    valueOrigin = primaryOrigin;
                    valueY = primaryY;
                }

                // When UseActiveValueAxis is set, the active axis overrides the group choice: a
                // reference other than the primary value axis selects the secondary values. The
                // item count is not overridden.
                if (rr.UseActiveValueAxis)
                {
                    if (rr.GetValueAxis() != rr.ActiveValueAxis)
                    {
                        valueX = secondaryX;
                        valueOrigin = secondaryOrigin;
                        valueY = secondaryY;
                    }
                    else
                    {
                        valueX = primaryX;
                        valueOrigin = primaryOrigin;
                        valueY = primaryY;
                    }
                }

                // Branches are tested in order and the first match wins; a series matching none,
                // including an empty plot of unknown type, adds nothing to any list.
                if (series.IsSeriesTypeOf(new TokenKind[] { TokenKind.Column }))
                    columnItems.AddRange(ChartLayout2.LayoutCells(context, series, bounds, valueY, valueOrigin, itemCount));
                else if (series.IsSeriesTypeOf(new TokenKind[] { TokenKind.ColumnStacked }))
                    columnItems.AddRange(ChartLayout2.BuildBarLayout(context, series, bounds, itemCount));
                else if (series.IsSeriesTypeOf(new TokenKind[] { TokenKind.ColumnStacked100 }))
                    columnItems.AddRange(ChartLayout2.LayoutSeries(context, series, bounds, itemCount));
                else if (series.IsSeriesTypeOf(new TokenKind[] { TokenKind.Line, TokenKind.LineMarkers }))
                    lineItems.AddRange(ChartLayout2.BuildSeriesPoints(context, series, bounds, valueY, valueOrigin, itemCount));
                else if (series.IsSeriesTypeOf(new TokenKind[] { TokenKind.LineStacked, TokenKind.LineMarkersStacked }))
                    lineItems.AddRange(ChartLayout2.BuildSeriesLayout(context, series, bounds, valueY, itemCount));
                else if (series.IsSeriesTypeOf(new TokenKind[] { TokenKind.LineStacked100, TokenKind.LineMarkersStacked100 }))
                    lineItems.AddRange(ChartLayout2.DrawSeries(context, series, bounds, valueY, itemCount));
                else if (series.IsSeriesTypeOf(new TokenKind[] { TokenKind.Bar }))
                    barItems.AddRange(BarLayout.CollectRows(context, rr, series, bounds, valueX, valueOrigin, itemCount));
                else if (series.IsSeriesTypeOf(new TokenKind[] { TokenKind.BarStacked }))
                    barItems.AddRange(BarLayout.BuildStackedRows(context, rr, series, bounds, itemCount));
                else if (series.IsSeriesTypeOf(new TokenKind[] { TokenKind.BarStacked100 }))
                    barItems.AddRange(BarLayout.BuildRows(context, rr, series, bounds, itemCount));
                else if (series.IsChartKindOf(new TokenKind[] { TokenKind.Scatter }))
                    lineItems.AddRange(LabelLayout.BuildLabelPositions(context, series, bounds, valueY, valueOrigin, itemCount));
                else if (series.IsSeriesTypeOf(new TokenKind[] { TokenKind.Area }))
                    lineItems.AddRange(BranchRenderer.LayoutRows(context, rr, series, bounds, valueY, valueOrigin, itemCount));
                else if (series.IsSeriesTypeOf(new TokenKind[] { TokenKind.AreaStacked }))
                    lineItems.AddRange(BranchRenderer.BuildSeriesPoints(context, rr, series, bounds, valueY, itemCount));
                else if (series.IsSeriesTypeOf(new TokenKind[] { TokenKind.AreaStacked100 }))
                    lineItems.AddRange(BranchRenderer.LayoutSeries(context, rr, series, bounds, valueY, itemCount));
                else if (series.IsChartKindOf(new TokenKind[] { TokenKind.Pie, TokenKind.Doughnut }) && !pieDrawn)
                {
                    // The pie is drawn immediately rather than queued, so it comes before every
                    // list-based render call below.
                    PieChartRenderer.DrawChart(context, bounds, series);
                    pieDrawn = true;
                }
                else if (series.IsRadar())
                    radarItems.AddRange(SpanBuilder.BuildRadarSeries(context, series, bounds, itemCount));
                else if (series.IsSeriesTypeOf(new TokenKind[] { TokenKind.Bubble, TokenKind.Bubble3D }))
                    lineItems.AddRange(ChartLayout3.BuildPlotRows(context, series, bounds, valueY, valueOrigin, itemCount));
            }
        }

        // Error bars are issued for every series, both X and Y, before point markers and the
        // queued item lists.
        for (int i = 0; i < seriesList.Count; i++)
        {
            ChartModel3 series = (ChartModel3)seriesList[i];
            MathHelper.DrawErrorBars(context, series.GetXErrorBars(), series.GetSeriesType(), bounds);
            MathHelper.DrawErrorBars(context, series.GetYErrorBars(), series.GetSeriesType(), bounds);
        }

        // This pass recomputes group values without the UseActiveValueAxis override, so point
        // markers always follow the series' own axis group.
        for (int i = 0; i < seriesList.Count; i++)
        {
            ChartModel3 series = (ChartModel3)seriesList[i];
            float valueX;
            double valueOrigin;
            float valueY;

            if (series.GetAxisGroup() != LegendPosition.Primary)
            {
                valueX = secondaryX;
                valueOrigin = secondaryOrigin;
                valueY = secondaryY;
            }
            else
            {
                valueX = primaryX;
                valueOrigin = primaryOrigin;
                valueY = primaryY;
            }

            // Series with no points are skipped; bar types use horizontal positions, all others
            // the vertical value crossing.
            if (series.GetPoints().Count <= 0)
                continue;

            if (series.GetSeriesType() == TokenKind.Bar || series.GetSeriesType() == TokenKind.BarStacked || series.GetSeriesType() == TokenKind.BarStacked100)
                ChartRenderer.DrawSeriesItems(context, series, bounds, valueX, valueOrigin);
            else
                ChartRenderer.PlotLinePoints(context, series, bounds, valueY, valueOrigin);
        }

        // Render calls run in this fixed order: columns, then lines (including area, scatter and
        // bubble), bars, and radar.
        ChartLayout2.RenderBarSegments(context, rr, columnItems);
        ChartLayout2.RenderSegments(context, rr, lineItems);
        BarLayout.RenderRows(context, rr, bounds, barItems);
        SpanBuilder.RenderRadarSeries(context, rr, radarItems);

        if (rr.GetTitle().IsVisible())
            LabelRenderer.RenderLabel(rr, rr.GetTitle());

        // AntiAlias applies only to the block of title-free axis labels below and is undone before
        // data labels are drawn.
        if (rr.GetChartArea().GetTextFormat().UseAntiAlias())
            rr.GetRenderContext().SetTextRenderingHint(TextRenderingHint.AntiAlias);

        // A radar group gets radial category labels whatever the category axis visibility;
        // otherwise labels appear only for a visible axis.
        if (primaryFirst.IsRadar())
        {
            ChartRenderer4.RenderRadialLabels(context, primarySeries, rr.GetCategoryAxis(), bounds);
        }
        else if (rr.GetCategoryAxis().IsVisible())
        {
            // The flag picks the row routine with the horizontal crossing; otherwise XY types get
            // their own label routine and other types the default, both at the vertical crossing.
            if (primaryFlag)
                ChartRenderer4.DrawRows(context, rr.GetCategoryAxis(), rr.GetValueAxis().IsReversed(), primaryX, bounds, primaryCount);
            else if (!primaryFirst.IsXYType())
                ChartRenderer4.RenderItems(context, rr.GetCategoryAxis(), rr.GetValueAxis().IsReversed(), primaryY, bounds, primaryCount, primaryFlag);
            else
                ChartRenderer4.RenderAxisLabels(context, rr.GetCategoryAxis(), rr.GetValueAxis().IsReversed(), primaryY, bounds, primaryFirst);
        }

        // Same choice as for the primary group, using the secondary axes and the secondary
        // placeholder or first series.
        if (secondaryFirst.IsRadar())
        {
            ChartRenderer4.RenderRadialLabels(context, secondarySeries, rr.GetSecondaryCategoryAxis(), bounds);
        }
        else if (rr.GetSecondaryCategoryAxis().IsVisible())
        {
            if (secondaryFlag)
                ChartRenderer4.DrawRows(context, rr.GetSecondaryCategoryAxis(), rr.GetSecondaryValueAxis().IsReversed(), secondaryX, bounds, secondaryCount);
            else if (!secondaryFirst.IsXYType())
                ChartRenderer4.RenderItems(context, rr.GetSecondaryCategoryAxis(), rr.GetSecondaryValueAxis().IsReversed(), secondaryY, bounds, secondaryCount, secondaryFlag);
            else
                ChartRenderer4.RenderAxisLabels(context, rr.GetSecondaryCategoryAxis(), rr.GetSecondaryValueAxis().IsReversed(), secondaryY, bounds, secondaryFirst);
        }

        // Value-axis labels are positioned on the category crossing computed earlier, reversed
        // according to the category axis.
        if (rr.GetValueAxis().IsVisible())
        {
            if (primaryFlag)
                ChartRenderer4.RenderAxisLabels2(context, rr.GetValueAxis(), rr.GetCategoryAxis().IsReversed(), categoryY, bounds, primaryFirst);
            else if (!primaryFirst.IsRadar())
                ChartRenderer4.DrawSeriesLabels(context, rr.GetValueAxis(), rr.GetCategoryAxis().IsReversed(), categoryX, bounds, primaryFirst);
            else
                ChartRenderer4.DrawRadarSeries(context, primarySeries, rr.GetValueAxis(), bounds);
        }

        // The secondary value axis uses the secondary category crossings and falls back to radar
        // labels for a radar group.
        if (rr.GetSecondaryValueAxis().IsVisible())
        {
            if (secondaryFlag)
                ChartRenderer4.RenderAxisLabels2(context, rr.GetSecondaryValueAxis(), rr.GetSecondaryCategoryAxis().IsReversed(), secondaryCategoryY, bounds, secondaryFirst);
            else if (!secondaryFirst.IsRadar())
                ChartRenderer4.DrawSeriesLabels(context, rr.GetSecondaryValueAxis(), rr.GetSecondaryCategoryAxis().IsReversed(), secondaryCategoryX, bounds, secondaryFirst);
            else
                ChartRenderer4.DrawRadarSeries(context, secondarySeries, rr.GetSecondaryValueAxis(), bounds);
        }

        // This restores the hint saved at the start only if it was changed above, keeping the two
        // conditions identical.
        if (rr.GetChartArea().GetTextFormat().UseAntiAlias())
            rr.GetRenderContext().SetTextRenderingHint(savedHint);

        // Data labels are drawn after every series shape and axis label so they are not covered by
        // them.
        for (int i = 0; i < seriesList.Count; i++)
        {
            ChartModel3 series = (ChartModel3)seriesList[i];
            ChartRenderer.DrawChartLabels(context, series);
        }

        // Each visible axis title is resized to the plot area before it is drawn.
        if (rr.GetCategoryAxis().GetTitle().IsVisible())
        {
            rr.GetCategoryAxis().GetTitle().GetLayout().SetHeight(rr.GetPlotArea().Bounds.Height);
            rr.GetCategoryAxis().GetTitle().GetLayout().SetWidth(rr.GetPlotArea().Bounds.Width);
            LabelRenderer.RenderLabel(rr, rr.GetCategoryAxis().GetTitle());
        }

        if (rr.GetValueAxis().GetTitle().IsVisible())
        {
            rr.GetValueAxis().GetTitle().GetLayout().SetHeight(rr.GetPlotArea().Bounds.Height);
            rr.GetValueAxis().GetTitle().GetLayout().SetWidth(rr.GetPlotArea().Bounds.Width);
            LabelRenderer.RenderLabel(rr, rr.GetValueAxis().GetTitle());
        }

        // Secondary titles are drawn only when at least one series uses the secondary group, so an
        // unused secondary axis never shows a title.
        if (rr.GetSecondaryCategoryAxis().GetTitle().IsVisible() && secondarySeries.Count > 0)
        {
            rr.GetSecondaryCategoryAxis().GetTitle().GetLayout().SetHeight(rr.GetPlotArea().Bounds.Height);
            rr.GetSecondaryCategoryAxis().GetTitle().GetLayout().SetWidth(rr.GetPlotArea().Bounds.Width);
            LabelRenderer.RenderLabel(rr, rr.GetSecondaryCategoryAxis().GetTitle());
        }

        if (rr.GetSecondaryValueAxis().GetTitle().IsVisible() && secondarySeries.Count > 0)
        {
            rr.GetSecondaryValueAxis().GetTitle().GetLayout().SetHeight(rr.GetPlotArea().Bounds.Height);
            rr.GetSecondaryValueAxis().GetTitle().GetLayout().SetWidth(rr.GetPlotArea().Bounds.Width);
            LabelRenderer.RenderLabel(rr, rr.GetSecondaryValueAxis().GetTitle());
        }

        // The data table has its own AntiAlias section, opened and closed under the same
        // condition.
        if (rr.HasDataTable())
        {
            if (rr.GetChartArea().GetTextFormat().UseAntiAlias())
                rr.GetRenderContext().SetTextRenderingHint(TextRenderingHint.AntiAlias);

            bool keepTablePosition;
            // If HasMatchingValues or ScanRecordTable returns true, the table keeps its existing Y
            // and only its X and width follow the plot area; otherwise it is also moved to the
            // plot area's bottom edge.
            if (HasMatchingValues(rr.GetCategoryAxis()))
                keepTablePosition = true;
            else
                keepTablePosition = ScanRecordTable(rr.GetSeriesAxis());

            if (!keepTablePosition)
            {
                rr.GetDataTable().Bounds.X = rr.GetPlotArea().Bounds.X;
                rr.GetDataTable().Bounds.Y = rr.GetPlotArea().Bounds.Bottom;
                rr.GetDataTable().Bounds.Width = rr.GetPlotArea().Bounds.Width;
            }
            else
            {
                rr.GetDataTable().Bounds.X = rr.GetPlotArea().Bounds.X;
                rr.GetDataTable().Bounds.Width = rr.GetPlotArea().Bounds.Width;
            }

            // The primary flag is passed on so the table can match the primary group's
            // orientation.
            GridRenderer.DrawSheet(context, rr.GetDataTable(), primaryFlag);

            if (rr.GetChartArea().GetTextFormat().UseAntiAlias())
                rr.GetRenderContext().SetTextRenderingHint(savedHint);
        }

        // VaryColors is read before the legend check; it only matters if a legend exists.
        bool varyColors = rr.GetLegend().VaryColors;
        if (!rr.HasLegend())
            return;

        // Legend text is antialiased only when both the chart area and the legend frame request
        // it.
        if (rr.GetChartArea().GetTextFormat().UseAntiAlias() && rr.GetLegend().GetFrame().GetTextFormat().UseAntiAlias())
            rr.GetRenderContext().SetTextRenderingHint(TextRenderingHint.AntiAlias);

        // Per-point legend entries are used only without a secondary group, and only for a pie or
        // doughnut first series or when the legend varies colours; all other charts list one entry
        // per series.
        if (secondarySeries.Count == 0
            && (primaryFirst.GetSeriesType() == TokenKind.Pie || primaryFirst.GetSeriesType() == TokenKind.Doughnut || varyColors))
        {
            ChartModel3 legendSeries = primaryFirst;
            // For doughnuts the legend uses the series with the most point labels. Ties keep the
            // earlier series: with counts 3, 5, 5 the series at index 1 is chosen. Series with
            // null label collections are skipped.
            if (primaryFirst.GetChartKind() == TokenKind.Doughnut || primaryFirst.GetChartKind() == TokenKind.DoughnutExploded)
            {
                for (int i = 1; i < rr.GetSeries().Count; i++)
                {
                    if (rr.GetSeries().GetItem(i).GetPointLabels() == null)
                        continue;
                    if (legendSeries.GetPointLabels() == null)
                        continue;
                    if (rr.GetSeries().GetItem(i).GetPointLabels().Count <= legendSeries.GetPointLabels().Count)
                        continue;
                    legendSeries = rr.GetSeries().GetAt(i);
                }
            }
            // Index 0 is never re-tested because the search starts from primaryFirst, which is the
            // first primary series whenever this branch runs.
            CellPainter.DrawPointEntries(context, rr.GetLegend(), legendSeries);
        }
        else
        {
            CellPainter.DrawSeriesEntries(context, rr.GetLegend(), primaryFlag, primaryFirst);
        }

        // The hint is restored under exactly the condition that set it, so a legend without
        // AntiAlias leaves the earlier restored value intact.
        if (rr.GetChartArea().GetTextFormat().UseAntiAlias() && rr.GetLegend().GetFrame().GetTextFormat().UseAntiAlias())
            rr.GetRenderContext().SetTextRenderingHint(savedHint);
    }
}
