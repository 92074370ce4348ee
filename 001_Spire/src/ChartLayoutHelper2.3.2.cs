/*
 * Prepares chart series for drawing. BuildSeriesLabels splits the series by grouping and maps each
 * series' chart type to a smaller set of drawing types through ApplyChartTypes. It then moves any
 * primary series whose mapped type differs from the first primary series into the secondary group,
 * and hides the secondary axes when that group stays empty. ResetChartAxes tests the mapped types,
 * for example Bubble for a Bubble3D series, so series should pass through ApplyChartTypes before
 * it runs. SetAxisValue changes an outline's width only when the outline is solid.
 */
using Spire.Presentation.Converter.Cells.Charts.Interface.Enums;

internal partial struct ChartLayoutHelper2
{
    /// <summary>
    /// Splits the series of a chart into a primary and a secondary group and checks that the secondary group keeps one chart type.
    /// </summary>
    internal static string BuildSeriesLabels(ChartModel2 chart)
    {
        //get all series in chart
        ChartBuilder allSeries = chart.GetSeries();
        ChartBuilder primarySeries = new ChartBuilder(chart);
        ChartBuilder secondarySeries = new ChartBuilder(chart);

        // Each series lands in exactly one list; any grouping other than Primary counts as
        // secondary.
        foreach (ChartSeries3 series in allSeries)
        {
            if (series.GetGrouping() == ChartGrouping.Primary)
                primarySeries.Add(series);
            else
                secondarySeries.Add(series);
        }

        // With no primary series the method stops here, so chart types are not mapped and the
        // secondary axes are left as they were.
        if (primarySeries.Count == 0)
            return "";

        // Mapping must happen before the comparison below, because that comparison uses mapped
        // types. For example, a Line series and a Column series both become Column and stay
        // primary, while a Bar series next to a Column series differs and moves to the secondary
        // group.
        ApplyChartTypes(allSeries);

        //series whose type differs from the first primary series go to the secondary group
        ChartSeries3 firstPrimary = primarySeries.GetAt(0);
        // Index 0 is the reference series, so the scan starts at 1.
        for (int i = 1; i < primarySeries.Count; i++)
        {
            ChartSeries3 series = primarySeries.GetAt(i);
            if (series.GetChartType() != firstPrimary.GetChartType())
            {
                // The grouping is changed on the series itself, so later code such as
                // ResetChartAxes treats it as secondary.
                series.SetGrouping(ChartGrouping.Secondary);
                secondarySeries.Add(series);
            }
        }

        // Placeholder used only when the secondary group is empty; otherwise the first secondary
        // series replaces it.
        ChartSeries3 firstSecondary = new ChartSeries3(chart, null, ChartType_Chart.Column);
        if (secondarySeries.Count > 0)
        {
            firstSecondary = secondarySeries.GetAt(0);
        }
        else
        {
            //no secondary series, hide the secondary axes
            chart.GetSecondaryCategoryAxis().SetVisible(false);
            chart.GetSecondaryCategoryAxis().GetTitle().SetValue("");
            chart.GetSecondaryValueAxis().SetVisible(false);
            chart.GetSecondaryValueAxis().GetTitle().SetValue("");
        }

        // Compares each later secondary series with the first one; with zero or one secondary
        // series the loop body never runs.
        for (int i = 1; i < secondarySeries.Count; i++)
        {
            ChartSeries3 series = secondarySeries.GetAt(i);
            if (series.GetChartType() != firstSecondary.GetChartType())
                return "";
        }

        return "";
    }

    /// <summary>
    /// Resets the chart type of each series and maps it to the type used for drawing.
    /// </summary>
    private static void ApplyChartTypes(ChartBuilder seriesList)
    {
        foreach (ChartSeries3 series in seriesList)
        {
            // Restoring the original type first means types not listed in the switch keep their
            // original value. It also means a second call gives the same result rather than
            // remapping an already mapped type.
            series.SetChartType(series.GetOriginalType());
            ChartType_Chart chartType = series.GetOriginalType();

            switch (chartType)
            {
                // Plain area, column and line variants all draw as Column, so a Line series ends
                // with type Column.
                case ChartType_Chart.Area:
                case ChartType_Chart.Column:
                case ChartType_Chart.Line:
                case ChartType_Chart.LineWithDataMarkers:
                    series.SetChartType(ChartType_Chart.Column);
                    break;

                // Stacked variants keep their stacking: each maps to ColumnStacked.
                case ChartType_Chart.AreaStacked:
                case ChartType_Chart.ColumnStacked:
                case ChartType_Chart.LineStacked:
                case ChartType_Chart.LineStackedWithDataMarkers:
                    series.SetChartType(ChartType_Chart.ColumnStacked);
                    break;

                case ChartType_Chart.Area100PercentStacked:
                case ChartType_Chart.Column100PercentStacked:
                case ChartType_Chart.Line100PercentStacked:
                case ChartType_Chart.Line100PercentStackedWithDataMarkers:
                    series.SetChartType(ChartType_Chart.Column100PercentStacked);
                    break;

                // Bar types map to themselves, so they stay distinct from the column family in the
                // grouping comparison.
                case ChartType_Chart.Bar:
                    series.SetChartType(ChartType_Chart.Bar);
                    break;
                case ChartType_Chart.BarStacked:
                    series.SetChartType(ChartType_Chart.BarStacked);
                    break;
                case ChartType_Chart.Bar100PercentStacked:
                    series.SetChartType(ChartType_Chart.Bar100PercentStacked);
                    break;

                case ChartType_Chart.Bubble:
                case ChartType_Chart.Bubble3D:
                    series.SetChartType(ChartType_Chart.Bubble);
                    break;

                case ChartType_Chart.Column3DStacked:
                    series.SetChartType(ChartType_Chart.Column3DStacked);
                    break;
                case ChartType_Chart.Column3D100PercentStacked:
                    series.SetChartType(ChartType_Chart.Column3D100PercentStacked);
                    break;

                // Pie3DExploded is grouped with the doughnut types here, not with the pie types
                // below.
                case ChartType_Chart.Doughnut:
                case ChartType_Chart.DoughnutExploded:
                case ChartType_Chart.Pie3DExploded:
                    series.SetChartType(ChartType_Chart.Doughnut);
                    break;

                case ChartType_Chart.Pie:
                case ChartType_Chart.Pie3D:
                case ChartType_Chart.PiePie:
                case ChartType_Chart.PieExploded:
                case ChartType_Chart.PieBar:
                    series.SetChartType(ChartType_Chart.Pie);
                    break;

                case ChartType_Chart.Radar:
                case ChartType_Chart.RadarWithDataMarkers:
                    series.SetChartType(ChartType_Chart.Radar);
                    break;
                case ChartType_Chart.RadarFilled:
                    series.SetChartType(ChartType_Chart.RadarFilled);
                    break;

                // Every scatter variant, with or without curves, lines or markers, collapses to
                // Scatter.
                case ChartType_Chart.Scatter:
                case ChartType_Chart.ScatterConnectedByCurvesWithDataMarker:
                case ChartType_Chart.ScatterConnectedByCurvesWithoutDataMarker:
                case ChartType_Chart.ScatterConnectedByLinesWithDataMarker:
                case ChartType_Chart.ScatterConnectedByLinesWithoutDataMarker:
                    series.SetChartType(ChartType_Chart.Scatter);
                    break;

                // Unlisted types keep the original type restored at the top of the loop.
                default:
                    break;
            }
        }
    }

    /// <summary>
    /// Hides or resets the axes of a chart depending on the type of its series.
    /// </summary>
    private static void ResetChartAxes(ChartModel2 chart)
    {
        ChartBuilder allSeries = chart.GetSeries();

        foreach (ChartSeries3 series in allSeries)
        {
            // Markers are removed from every series except Scatter and Bubble, the only types
            // where they are kept.
            if (series.GetChartType() != ChartType_Chart.Scatter && series.GetChartType() != ChartType_Chart.Bubble)
                series.GetMarker().SetStyle(MarkerStyle.None);

            ChartType_Chart chartType = series.GetChartType();

            // Pie and doughnut series hide the axes of their own group only, then continue so the
            // switch below is skipped.
            if (chartType == ChartType_Chart.Doughnut || chartType == ChartType_Chart.Pie)
            {
                // Colors vary per point only when the series carries custom colors.
                if (series.HasCustomColors())
                    series.SetVaryColors(true);

                chart.SetHasAxes(false);

                // The primary or secondary axis pair is chosen by the series' grouping, which
                // BuildSeriesLabels may have changed.
                if (series.GetGrouping() == ChartGrouping.Primary)
                {
                    chart.GetPrimaryCategoryAxis().SetVisible(false);
                    chart.GetPrimaryCategoryAxis().GetTitle().SetValue("");
                    chart.GetPrimaryValueAxis().SetVisible(false);
                    chart.GetPrimaryValueAxis().GetTitle().SetValue("");
                    chart.GetPrimaryCategoryAxis().GetMajorGridlines().SetValue(BorderStyle2.None);
                    chart.GetPrimaryCategoryAxis().GetMinorGridlines().SetValue(BorderStyle2.None);
                    chart.GetPrimaryValueAxis().GetMajorGridlines().SetValue(BorderStyle2.None);
                    chart.GetPrimaryValueAxis().GetMinorGridlines().SetValue(BorderStyle2.None);
                }
                else
                {
                    chart.GetSecondaryCategoryAxis().SetVisible(false);
                    chart.GetSecondaryCategoryAxis().GetTitle().SetValue("");
                    chart.GetSecondaryValueAxis().SetVisible(false);
                    chart.GetSecondaryValueAxis().GetTitle().SetValue("");
                    chart.GetSecondaryCategoryAxis().GetMajorGridlines().SetValue(BorderStyle2.None);
                    chart.GetSecondaryCategoryAxis().GetMinorGridlines().SetValue(BorderStyle2.None);
                    chart.GetSecondaryValueAxis().GetMajorGridlines().SetValue(BorderStyle2.None);
                    chart.GetSecondaryValueAxis().GetMinorGridlines().SetValue(BorderStyle2.None);
                }
                continue;
            }

            switch (chartType)
            {
                // Radar series keep their value axes visible but move the category axis to the
                // bottom. They clear both titles and remove only the category gridlines.
                case ChartType_Chart.Radar:
                case ChartType_Chart.RadarFilled:
                    chart.SetHasAxes(false);
                    if (series.GetGrouping() == ChartGrouping.Primary)
                    {
                        chart.GetPrimaryCategoryAxis().SetPosition(AxisPosition.Bottom);
                        chart.GetPrimaryCategoryAxis().GetTitle().SetValue("");
                        chart.GetPrimaryValueAxis().GetTitle().SetValue("");
                        chart.GetPrimaryCategoryAxis().GetMajorGridlines().SetValue(BorderStyle2.None);
                        chart.GetPrimaryCategoryAxis().GetMinorGridlines().SetValue(BorderStyle2.None);
                    }
                    else
                    {
                        chart.GetSecondaryCategoryAxis().SetPosition(AxisPosition.Bottom);
                        chart.GetSecondaryCategoryAxis().GetTitle().SetValue("");
                        chart.GetSecondaryValueAxis().GetTitle().SetValue("");
                        chart.GetSecondaryCategoryAxis().GetMajorGridlines().SetValue(BorderStyle2.None);
                        chart.GetSecondaryCategoryAxis().GetMinorGridlines().SetValue(BorderStyle2.None);
                    }
                    break;

                // Scatter series change only the category axis of their own group.
                case ChartType_Chart.Scatter:
                    if (series.GetGrouping() == ChartGrouping.Primary)
                        chart.GetPrimaryCategoryAxis().SetValue(false);
                    else
                        chart.GetSecondaryCategoryAxis().SetValue(false);
                    break;

                default:
                    break;
            }
        }
    }

    /// <summary>
    /// Sets the width of a visible outline.
    /// </summary>
    private static void SetAxisValue(OutlineFormat outline, int value)
    {
        // Outlines that are not solid are left unchanged.
        if (outline.Visibility() != BorderStyle2.Solid)
        {
            return;
        }

        LineFormat line = outline.Line();
        // The integer width is widened to double, so a value of 2 becomes a width of 2.0.
        line.SetWidth((double)value);
    }
}
