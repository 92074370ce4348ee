/*
 * Reshapes a chart model's series and axes in place. SplitSeriesByAxis sorts every series of the
 * model into a primary and a secondary group by axis group. When any secondary series exists, it
 * folds each series' chart type into a smaller set of types through NormalizeChartTypes. It then
 * either acts on the primary group or switches off the model's cxg/cxo pair.
 * ApplyChartTypeFormatting separately walks the same series list and, by each series' type and
 * axis group, switches off or blanks parts of the shared ChartModel2. The methods keep no state of
 * their own; all changes land on the model and its series.
 */
using Spire.Presentation.Converter.Cells.Interface;
using Spire.Presentation.Collections;
using Spire.Presentation.Converter.Common;
using Spire.Presentation.Drawing;
using Spire.Presentation.Charts;
using Spire.Presentation.Converter.Cells.Charts.Interface.Enums;
using Spire.Presentation.Converter.Cells.Charts.Interface.Data;
using Spire.Presentation.Tables.TableStyles;
using Spire.Presentation.Tables;
using Spire.Presentation.Comments;
using Spire.Presentation.Media;
using Spire.Presentation.Slicers;
using Spire.Presentation.SmartArt;
using Spire.Presentation.OleObjects;
using Spire.Presentation.Interface.Input;
using Spire.Presentation.Converter.Cells.Charts.Interface;
using Spire.Presentation.Collections.Generic;
using Spire.Presentation.Charts.Collections;
using Spire.Presentation.Drawing.Collections;
using LanvoDex.Exporting.XPS.Schema;
internal partial class ChartLayoutHelper
{
    /// <summary>
    /// Returns an empty string whenever at least one series is on the secondary axis. With none, it
    /// returns the string from TextLineFormatCollection.b and leaves every series' chart type
    /// untouched.
    /// </summary>
    internal static string SplitSeriesByAxis(ChartModel2 chartModel)
    {
        ChartBuilder allSeries = chartModel.cxl();
        // Both groups wrap the same model. Any AxisGroup other than Secondary counts as primary,
        // so each series lands in exactly one group.
        ChartBuilder secondarySeries = new ChartBuilder(chartModel);
        ChartBuilder primarySeries = new ChartBuilder(chartModel);
        foreach (ChartSeries2 series in allSeries)
        {
            if (series.axvd() == AxisGroup.Secondary)
            {
                secondarySeries.atjd(series);
            }
            else
            {
                primarySeries.atjd(series);
            }
        }
        // Early exit with no secondary series: nothing is normalized and neither axis pair is
        // changed.
        if (secondarySeries.Count == 0)
        {
            return Spire.Presentation.Collections.TextLineFormatCollection.b("", 4);
        }
        // Normalization runs over all series, not just the secondary group, so primary series are
        // folded too.
        NormalizeChartTypes(allSeries);
        new ChartSeries2(chartModel, null, ChartType_Chart.Column);
        // Example: two primary series and one secondary series take this branch; three secondary
        // series and no primary skip to the reset below.
        if (primarySeries.Count > 0)
        {
            primarySeries.atjd(0);
            return "";
        }
        // Reached only when every series is secondary. The cxg and cxo pair, which
        // ApplyChartTypeFormatting handles for the primary group, gets
        // __n2c624232cdd221771294dfbb(false) and an empty pdd text.
        chartModel.cxg().__n2c624232cdd221771294dfbb(false);
        chartModel.cxg().pdd().__n5feceb66ffc86f38d952786c("");
        chartModel.cxo().__n2c624232cdd221771294dfbb(false);
        chartModel.cxo().pdd().__n5feceb66ffc86f38d952786c("");
        return "";
    }
    /// <summary>
    /// Rewrites each series' type through axum, mapping many area, line, pie, radar, scatter and
    /// bubble variants onto one representative type each.
    /// </summary>
    private static void NormalizeChartTypes(ChartBuilder seriesList)
    {
        ChartSeries2 series = null;
        ChartType_Chart chartType = ChartType_Chart.Column;
        foreach (ChartSeries2 item in seriesList)
        {
            series = item;
            // Seeds axum with the series' current type, so any type the switch does not change
            // keeps its own value. That includes the 3D shapes listed at the end.
            series.axum(series.__n8527a891e224136950ff32ca());
            chartType = series.__n8527a891e224136950ff32ca();
            switch (chartType)
            {
                // Plain area, column and line forms, with or without markers, become clustered
                // Column; for example, LineWithDataMarkers becomes Column.
                case ChartType_Chart.Area:
                case ChartType_Chart.Column:
                case ChartType_Chart.Line:
                case ChartType_Chart.LineWithDataMarkers:
                    series.axum(ChartType_Chart.Column);
                    break;
                // Stacked area, column and line forms all become ColumnStacked, and the 100%
                // stacked forms below become Column100PercentStacked.
                case ChartType_Chart.AreaStacked:
                case ChartType_Chart.ColumnStacked:
                case ChartType_Chart.LineStacked:
                case ChartType_Chart.LineStackedWithDataMarkers:
                    series.axum(ChartType_Chart.ColumnStacked);
                    break;
                case ChartType_Chart.Area100PercentStacked:
                case ChartType_Chart.Column100PercentStacked:
                case ChartType_Chart.Line100PercentStacked:
                case ChartType_Chart.Line100PercentStackedWithDataMarkers:
                    series.axum(ChartType_Chart.Column100PercentStacked);
                    break;
                // Flat bar types and the stacked 3D bar and column types map to themselves,
                // restating the value seeded above.
                case ChartType_Chart.Bar:
                    series.axum(ChartType_Chart.Bar);
                    break;
                case ChartType_Chart.BarStacked:
                    series.axum(ChartType_Chart.BarStacked);
                    break;
                case ChartType_Chart.Bar100PercentStacked:
                    series.axum(ChartType_Chart.Bar100PercentStacked);
                    break;
                case ChartType_Chart.Bar3DStacked:
                    series.axum(ChartType_Chart.Bar3DStacked);
                    break;
                case ChartType_Chart.Bar3D100PercentStacked:
                    series.axum(ChartType_Chart.Bar3D100PercentStacked);
                    break;
                case ChartType_Chart.Column3DStacked:
                    series.axum(ChartType_Chart.Column3DStacked);
                    break;
                case ChartType_Chart.Column3D100PercentStacked:
                    series.axum(ChartType_Chart.Column3D100PercentStacked);
                    break;
                // Bubble3D is reduced to plain Bubble.
                case ChartType_Chart.Bubble:
                case ChartType_Chart.Bubble3D:
                    series.axum(ChartType_Chart.Bubble);
                    break;
                // Pie3DExploded is grouped with the doughnut types here and becomes Doughnut,
                // while the pie forms below become Pie.
                case ChartType_Chart.Doughnut:
                case ChartType_Chart.DoughnutExploded:
                case ChartType_Chart.Pie3DExploded:
                    series.axum(ChartType_Chart.Doughnut);
                    break;
                case ChartType_Chart.Pie:
                case ChartType_Chart.Pie3D:
                case ChartType_Chart.PiePie:
                case ChartType_Chart.PieExploded:
                case ChartType_Chart.PieBar:
                    series.axum(ChartType_Chart.Pie);
                    break;
                case ChartType_Chart.Radar:
                case ChartType_Chart.RadarWithDataMarkers:
                    series.axum(ChartType_Chart.Radar);
                    break;
                case ChartType_Chart.RadarFilled:
                    series.axum(ChartType_Chart.RadarFilled);
                    break;
                // All five scatter variants, with or without connecting lines or markers, become
                // plain Scatter.
                case ChartType_Chart.Scatter:
                case ChartType_Chart.ScatterConnectedByCurvesWithDataMarker:
                case ChartType_Chart.ScatterConnectedByCurvesWithoutDataMarker:
                case ChartType_Chart.ScatterConnectedByLinesWithDataMarker:
                case ChartType_Chart.ScatterConnectedByLinesWithoutDataMarker:
                    series.axum(ChartType_Chart.Scatter);
                    break;
                // 3D area, clustered 3D bar and column, Line3D and the cone, cylinder and pyramid
                // shapes are left alone, keeping the type seeded above.
                case ChartType_Chart.Area3D:
                case ChartType_Chart.Area3DStacked:
                case ChartType_Chart.Area3D100PercentStacked:
                case ChartType_Chart.Bar3DClustered:
                case ChartType_Chart.Column3D:
                case ChartType_Chart.Column3DClustered:
                case ChartType_Chart.Cone:
                case ChartType_Chart.ConeStacked:
                case ChartType_Chart.Cone100PercentStacked:
                case ChartType_Chart.ConicalBar:
                case ChartType_Chart.ConicalBarStacked:
                case ChartType_Chart.ConicalBar100PercentStacked:
                case ChartType_Chart.ConicalColumn3D:
                case ChartType_Chart.Cylinder:
                case ChartType_Chart.CylinderStacked:
                case ChartType_Chart.Cylinder100PercentStacked:
                case ChartType_Chart.CylindricalBar:
                case ChartType_Chart.CylindricalBarStacked:
                case ChartType_Chart.CylindricalBar100PercentStacked:
                case ChartType_Chart.CylindricalColumn3D:
                case ChartType_Chart.Line3D:
                case ChartType_Chart.Pyramid:
                case ChartType_Chart.PyramidStacked:
                case ChartType_Chart.Pyramid100PercentStacked:
                case ChartType_Chart.PyramidBar:
                case ChartType_Chart.PyramidBarStacked:
                case ChartType_Chart.PyramidBar100PercentStacked:
                case ChartType_Chart.PyramidColumn3D:
                    break;
            }
        }
    }
    /// <summary>
    /// Adjusts the model by each series' type and axis group. Pie, doughnut and radar series clear
    /// parts of one axis pair, and scatter or bubble series switch one flag off.
    /// </summary>
    private static void ApplyChartTypeFormatting(ChartModel2 chartModel)
    {
        ChartSeries2 series = null;
        ChartType_Chart chartType = new ChartType_Chart();
        ChartBuilder chartSeriesList = chartModel.cxl();
        // Changes build up across the loop and are never reverted. For example, a secondary pie
        // series and a primary pie series together clear both pairs.
        foreach (ChartSeries2 item in chartSeriesList)
        {
            series = item;
            // Every series other than Scatter or Bubble gets ComboStyle2 on its axuq object,
            // whatever its axis group.
            if (series.__n7902699be42c8a8e46fbbb45() != ChartType_Chart.Scatter && series.__n7902699be42c8a8e46fbbb45() != ChartType_Chart.Bubble)
            {
                series.axuq().aeov(ErrorBarDirectionCode.ComboStyle2);
            }
            chartType = series.__n7902699be42c8a8e46fbbb45();
            switch (chartType)
            {
                case ChartType_Chart.Pie:
                case ChartType_Chart.Doughnut:
                    // When axux() is true, the series gets __nd4735e3a265e16eee03f5971(true);
                    // otherwise that setting is left as it was.
                    if (series.axux())
                    {
                        series.__nd4735e3a265e16eee03f5971(true);
                    }
                    // Any pie, doughnut, radar or filled radar series sets this model-level value
                    // to false.
                    chartModel.__n6b86b273ff34fce19d6b804e(false);
                    // Secondary series act on cxf and cxn, all others on cxg and cxo. Each member
                    // of the chosen pair gets __n2c624232cdd221771294dfbb(false), an empty pdd
                    // text, and None in both pda and pdb.
                    if (series.axvd() == AxisGroup.Secondary)
                    {
                        chartModel.cxf().__n2c624232cdd221771294dfbb(false);
                        chartModel.cxf().pdd().__n5feceb66ffc86f38d952786c("");
                        chartModel.cxn().__n2c624232cdd221771294dfbb(false);
                        chartModel.cxn().pdd().__n5feceb66ffc86f38d952786c("");
                        chartModel.cxf().pda().__n5feceb66ffc86f38d952786c(SixAlignment.None);
                        chartModel.cxf().pdb().__n5feceb66ffc86f38d952786c(SixAlignment.None);
                        chartModel.cxn().pda().__n5feceb66ffc86f38d952786c(SixAlignment.None);
                        chartModel.cxn().pdb().__n5feceb66ffc86f38d952786c(SixAlignment.None);
                    }
                    else
                    {
                        chartModel.cxg().__n2c624232cdd221771294dfbb(
                        false);
                        chartModel.cxg().pdd().__n5feceb66ffc86f38d952786c("");
                        chartModel.cxo().__n2c624232cdd221771294dfbb(
                        false);
                        chartModel.cxo().pdd().__n5feceb66ffc86f38d952786c("");
                        chartModel.cxg().pda().__n5feceb66ffc86f38d952786c(SixAlignment.None);
                        chartModel.cxg().pdb().__n5feceb66ffc86f38d952786c(SixAlignment.None);
                        chartModel.cxo().pda().__n5feceb66ffc86f38d952786c(SixAlignment.None);
                        chartModel.cxo().pdb().__n5feceb66ffc86f38d952786c(SixAlignment.None);
                    }
                    break;
                case ChartType_Chart.Radar:
                case ChartType_Chart.RadarFilled:
                    chartModel.__n6b86b273ff34fce19d6b804e(false);
                    // Radar treats the pair unevenly. Only the first member (cxf or cxg) gets
                    // LabelPosition.None and None alignments, while both members get an empty pdd
                    // text; __n2c624232cdd221771294dfbb is not called here.
                    if (series.axvd() == AxisGroup.Secondary)
                    {
                        chartModel.cxf().pcs(LabelPosition.None);
                        chartModel.cxf().pdd().__n5feceb66ffc86f38d952786c("");
                        chartModel.cxn().pdd().__n5feceb66ffc86f38d952786c("");
                        chartModel.cxf().pda().__n5feceb66ffc86f38d952786c(SixAlignment.None);
                        chartModel.cxf().pdb().__n5feceb66ffc86f38d952786c(SixAlignment.None);
                    }
                    else
                    {
                        chartModel.cxg().pcs(LabelPosition.None);
                        chartModel.cxg().pdd().__n5feceb66ffc86f38d952786c("");
                        chartModel.cxo().pdd().__n5feceb66ffc86f38d952786c("");
                        chartModel.cxg().pda().__n5feceb66ffc86f38d952786c(SixAlignment.None);
                        chartModel.cxg().pdb().__n5feceb66ffc86f38d952786c(SixAlignment.None);
                    }
                    break;
                case ChartType_Chart.Scatter:
                case ChartType_Chart.Bubble:
                    // Scatter and bubble only switch off __n5feceb66ffc86f38d952786c on cxf for
                    // secondary series or cxg otherwise; the error-bar style above was skipped for
                    // them.
                    if (series.axvd() == AxisGroup.Secondary)
                    {
                        chartModel.cxf().__n5feceb66ffc86f38d952786c(false);
                    }
                    else
                    {
                        chartModel.cxg().__n5feceb66ffc86f38d952786c(false);
                    }
                    break;
            }
        }
    }
}
