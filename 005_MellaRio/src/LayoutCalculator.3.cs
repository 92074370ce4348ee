/*
 * Rewrites a chart's series types and axis settings by where each series is plotted.
 * ExtractRecordText splits the series by axis group. When any series is on the secondary group, it
 * folds every series' original chart type into a plain family through WriteRecordTypes, and it
 * hides the primary axes when no series is left on the primary group. ProcessSheetRanges walks the
 * series again and adjusts axis scale, visibility, titles, direction and gridlines by chart type.
 * It then passes series sets to EmitRecordsTo, which marks an axis as surface-only or mixed. The
 * methods keep no fields of their own; all state lives in the ChartData2 passed in.
 */
using MellaRio.Core.Spreadsheet.Shapes;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet.Collections;
using System;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Charts;

internal partial class LayoutCalculator
{
    /// <summary>
    /// The result depends only on the secondary group: with no secondary series the method returns
    /// the RecordTableEnumerator.b value at once and changes nothing; otherwise it returns an empty
    /// string on both later paths.
    /// </summary>
    internal static string ExtractRecordText(ChartData2 chartData)
    {
        SeriesCollection allSeries = chartData.GetSeries();
        // Any axis group other than Secondary counts as primary, so every series lands in exactly
        // one of the two collections.
        SeriesCollection secondarySeries = new SeriesCollection(chartData);
        SeriesCollection primarySeries = new SeriesCollection(chartData);
        foreach (ChartSeries2 series in allSeries)
        {
            if (series.GetAxisGroup() == Orientation3.Secondary)
            {
                secondarySeries.Add(series);
            }
            else
            {
                primarySeries.Add(series);
            }
        }
        // An empty secondary set ends the method before WriteRecordTypes runs, so series keep
        // their current chart types in that case.
        if (secondarySeries.Count == 0)
        {
            return RecordTableEnumerator.b("ﭣ", 12);
        }
        // All series are remapped, not only the secondary ones, so primary series also lose their
        // 3D, cone and cylinder variants.
        WriteRecordTypes(allSeries);
        new ChartSeries2(chartData, null, TokenKind3.ColumnClustered);
        if (primarySeries.Count > 0)
        {
            primarySeries.Add(0);
            return "";
        }
        // This is reached only when every series is on the secondary group. The primary category
        // and value axes are hidden and their titles cleared, so only the secondary axes show.
        chartData.GetPrimaryCategoryAxis().SetVisible(false);
        chartData.GetPrimaryCategoryAxis().GetTitle().SetText("");
        chartData.GetPrimaryValueAxis().SetVisible(false);
        chartData.GetPrimaryValueAxis().GetTitle().SetText("");
        return "";
    }

    /// <summary>
    /// Every listed type is mapped to a base family. For example, ConeStacked and Column3DStacked
    /// both become ColumnStacked, and Area3D becomes Area.
    /// </summary>
    private static void WriteRecordTypes(SeriesCollection seriesCollection)
    {
        foreach (ChartSeries2 series in seriesCollection)
        {
            // Resetting to the original type first means a type that matches no case below keeps
            // its original value instead of a type set earlier.
            series.SetChartType(series.GetOriginalType());
            switch (series.GetOriginalType())
            {
                case TokenKind3.Column3DClustered:
                case TokenKind3.ColumnClustered:
                case TokenKind3.CylinderClustered:
                case TokenKind3.ConeClustered:
                    series.SetChartType(TokenKind3.ColumnClustered);
                    break;
                case TokenKind3.Column3DStacked:
                case TokenKind3.ColumnStacked:
                case TokenKind3.CylinderStacked:
                case TokenKind3.ConeStacked:
                    series.SetChartType(TokenKind3.ColumnStacked);
                    break;
                case TokenKind3.Column3DPercentStacked:
                case TokenKind3.ColumnPercentStacked:
                case TokenKind3.CylinderPercentStacked:
                case TokenKind3.ConePercentStacked:
                    series.SetChartType(TokenKind3.ColumnPercentStacked);
                    break;
                case TokenKind3.Pie:
                    series.SetChartType(TokenKind3.Pie);
                    break;
                case TokenKind3.PieExploded:
                    series.SetChartType(TokenKind3.PieExploded);
                    break;
                case TokenKind3.Doughnut:
                    series.SetChartType(TokenKind3.Doughnut);
                    break;
                case TokenKind3.Radar:
                    series.SetChartType(TokenKind3.Radar);
                    break;
                case TokenKind3.RadarFilled:
                    series.SetChartType(TokenKind3.RadarFilled);
                    break;
                case TokenKind3.Line:
                case TokenKind3.Line3D:
                    series.SetChartType(TokenKind3.Line);
                    break;
                case TokenKind3.Scatter:
                    series.SetChartType(TokenKind3.Scatter);
                    break;
                case TokenKind3.Bubble:
                    series.SetChartType(TokenKind3.Bubble);
                    break;
                case TokenKind3.Area:
                case TokenKind3.Area3D:
                case TokenKind3.AreaStacked:
                    series.SetChartType(TokenKind3.Area);
                    break;
                // Marker, stacked and percent-stacked line variants all collapse to LineMarkers,
                // while plain Line and Line3D go to Line above.
                case TokenKind3.LineMarkers:
                case TokenKind3.LineStacked:
                case TokenKind3.LinePercentStacked:
                case TokenKind3.LineMarkersStacked:
                case TokenKind3.LineMarkersPercentStacked:
                    series.SetChartType(TokenKind3.LineMarkers);
                    break;
                case TokenKind3.StockHighLowClose:
                case TokenKind3.StockOpenHighLowClose:
                    series.SetChartType(TokenKind3.StockHighLowClose);
                    break;
                case TokenKind3.StockVolumeHighLowClose:
                    series.SetChartType(TokenKind3.StockVolumeHighLowClose);
                    break;
                // Contour and wireframe variants become Surface, which EmitRecordsTo later treats
                // as the surface case.
                case TokenKind3.Surface:
                case TokenKind3.Surface3D:
                case TokenKind3.SurfaceWireframe:
                case TokenKind3.Contour:
                case TokenKind3.ContourWireframe:
                    series.SetChartType(TokenKind3.Surface);
                    break;
            }
        }
    }

    /// <summary>
    /// Handles series one at a time, so two series on the same axis group can both write to the
    /// same axes; the last one processed sets the final values.
    /// </summary>
    private static void ProcessSheetRanges(ChartData2 chartData, SeriesCollection firstSeries, SeriesCollection secondSeries)
    {
        SeriesCollection allSeries = chartData.GetSeries();
        foreach (ChartSeries2 series in allSeries)
        {
            // Every series except Surface and Line types raises a ChartType change notice, and
            // this happens before the switch on its type.
            if (series.GetChartType() != TokenKind3.Surface && series.GetChartType() != TokenKind3.Line)
            {
                series.GetNotifier().Raise(ChangeKind.ChartType);
            }
            TokenKind3 chartType = series.GetChartType();
            switch (chartType)
            {
                // Line series turn off auto scale only on the category axis of their own group.
                case TokenKind3.Line:
                    if (series.GetAxisGroup() == Orientation3.Secondary)
                    {
                        chartData.GetSecondaryCategoryAxis().SetAutoScale(false);
                    }
                    else
                    {
                        chartData.GetPrimaryCategoryAxis().SetAutoScale(false);
                    }
                    break;
                // Area and LineMarkers series hide both axes of their group, clear both titles and
                // remove major and minor gridlines. Chart-wide auto format is also turned off for
                // the whole chart.
                case TokenKind3.Area:
                case TokenKind3.LineMarkers:
                    if (series.IsSmooth())
                    {
                        series.SetSmooth(true);
                    }
                    chartData.SetAutoFormat(false);
                    if (series.GetAxisGroup() == Orientation3.Secondary)
                    {
                        chartData.GetSecondaryCategoryAxis().SetVisible(false);
                        chartData.GetSecondaryCategoryAxis().GetTitle().SetText("");
                        chartData.GetSecondaryValueAxis().SetVisible(false);
                        chartData.GetSecondaryValueAxis().GetTitle().SetText("");
                        chartData.GetSecondaryCategoryAxis().GetMajorGridlines().SetStyle(BorderStyle3.None);
                        chartData.GetSecondaryCategoryAxis().GetMinorGridlines().SetStyle(BorderStyle3.None);
                        chartData.GetSecondaryValueAxis().GetMajorGridlines().SetStyle(BorderStyle3.None);
                        chartData.GetSecondaryValueAxis().GetMinorGridlines().SetStyle(BorderStyle3.None);
                    }
                    else
                    {
                        chartData.GetPrimaryCategoryAxis().SetVisible(false);
                        chartData.GetPrimaryCategoryAxis().GetTitle().SetText("");
                        chartData.GetPrimaryValueAxis().SetVisible(false);
                        chartData.GetPrimaryValueAxis().GetTitle().SetText("");
                        chartData.GetPrimaryCategoryAxis().GetMajorGridlines().SetStyle(BorderStyle3.None);
                        chartData.GetPrimaryCategoryAxis().GetMinorGridlines().SetStyle(BorderStyle3.None);
                        chartData.GetPrimaryValueAxis().GetMajorGridlines().SetStyle(BorderStyle3.None);
                        chartData.GetPrimaryValueAxis().GetMinorGridlines().SetStyle(BorderStyle3.None);
                    }
                    break;
                // Stock series reverse the category axis and clear both titles, but leave the
                // value axis visible with its gridlines.
                case TokenKind3.StockHighLowClose:
                case TokenKind3.StockVolumeHighLowClose:
                    chartData.SetAutoFormat(false);
                    if (series.GetAxisGroup() == Orientation3.Secondary)
                    {
                        chartData.GetSecondaryCategoryAxis().SetDirection(Direction.Reverse);
                        chartData.GetSecondaryCategoryAxis().GetTitle().SetText("");
                        chartData.GetSecondaryValueAxis().GetTitle().SetText("");
                        chartData.GetSecondaryCategoryAxis().GetMajorGridlines().SetStyle(BorderStyle3.None);
                        chartData.GetSecondaryCategoryAxis().GetMinorGridlines().SetStyle(BorderStyle3.None);
                    }
                    else
                    {
                        chartData.GetPrimaryCategoryAxis().SetDirection(Direction.Reverse);
                        chartData.GetPrimaryCategoryAxis().GetTitle().SetText("");
                        chartData.GetPrimaryValueAxis().GetTitle().SetText("");
                        chartData.GetPrimaryCategoryAxis().GetMajorGridlines().SetStyle(BorderStyle3.None);
                        chartData.GetPrimaryCategoryAxis().GetMinorGridlines().SetStyle(BorderStyle3.None);
                    }
                    break;
            }
        }
        // With a shared secondary category axis, all series are judged together against it and the
        // result is copied to the primary category axis, so both axes agree.
        if (chartData.GetSecondaryCategoryAxis().IsShared)
        {
            EmitRecordsTo(allSeries, chartData.GetSecondaryCategoryAxis());
            chartData.GetPrimaryCategoryAxis().IsMixed = chartData.GetSecondaryCategoryAxis().IsMixed;
            chartData.GetPrimaryCategoryAxis().SetAutoScale(chartData.GetSecondaryCategoryAxis().GetAutoScale());
        }
        else
        {
            // Without sharing, firstSeries is judged against the secondary category axis and
            // secondSeries against the primary one.
            EmitRecordsTo(firstSeries, chartData.GetSecondaryCategoryAxis());
            EmitRecordsTo(secondSeries, chartData.GetPrimaryCategoryAxis());
        }
    }

    /// <summary>
    /// Only sets values and never clears them, so IsMixed or a false auto scale set earlier on this
    /// axis stays in place. An empty collection leaves the axis unchanged.
    /// </summary>
    private static void EmitRecordsTo(SeriesCollection seriesCollection, AxisScale axis)
    {
        bool hasSurface = false;
        bool hasOther = false;
        // Each series counts as either Surface or other, so the two flags together describe the
        // whole set.
        foreach (ChartSeries2 series in seriesCollection)
        {
            if (series.GetChartType() != TokenKind3.Surface)
            {
                hasOther = true;
            }
            else
            {
                hasSurface = true;
            }
        }
        // Surface-only sets turn off auto scale; for example, two Surface series give hasSurface
        // true and hasOther false.
        if (hasSurface && !hasOther)
        {
            axis.SetAutoScale(false);
        }
        // One Surface and one Line series give both flags true, so the axis is marked mixed and
        // auto scale is left as it was.
        if (hasSurface && hasOther)
        {
            axis.IsMixed = true;
        }
    }
}
