/*
 * Sorts a chart's series by axis group, folds each series' chart type into a smaller set of base
 * types, and changes axis settings to suit those types. CollectChartTexts splits the series into
 * primary and secondary builders and runs ApplyChartTypes over all of them. It then moves any
 * primary series whose type differs from the first primary series onto the secondary group.
 * ResetChartFormats makes per-type axis changes, using the aggt()/aghb() pair for non-primary
 * series and the __n6b51d431df5d7f141cbececc()/agha() pair for primary ones. SetNumericValue
 * writes a number into an owner's scale, but only in Custom mode.
 */
using Spire.Presentation.Converter.Cells.Charts.Interface.Enums;

internal partial struct AxisLabelLayout
{
    /// <summary>
    /// Returns an empty string on every path, including when no series is on the primary axis
    /// group. Its useful work is the changes it makes to the series and to the model's axes.
    /// </summary>
    internal static string CollectChartTexts(ChartModel model)
    {
        // allSeries holds every series. Each series goes into exactly one of the two new builders
        // below, chosen by the AxisGroup that avkr() reports.
        ChartBuilder allSeries = model.aggy();
        ChartBuilder primarySeries = new ChartBuilder(model);
        ChartBuilder secondarySeries = new ChartBuilder(model);
        foreach (ChartSeries2 series in allSeries)
        {
            // Any group other than Primary counts as secondary here, so only series reporting
            // AxisGroup.Primary go into primarySeries.
            if (series.avkr() != AxisGroup.Primary)
            {
                secondarySeries.avlr(series);
            }
            else
            {
                primarySeries.avlr(series);
            }
        }
        // With no primary series the method stops before ApplyChartTypes runs, so no series type
        // is changed.
        if (primarySeries.Count == 0)
        {
            return "";
        }
        // Runs before the type comparisons below, so those comparisons see each series after
        // ApplyChartTypes has passed its type through avka.
        ApplyChartTypes(allSeries);
        ChartSeries2 firstPrimary = primarySeries.avlr(0);
        // Starts at 1 because index 0 is the reference series. Example: with primary types Column,
        // Column, Pie, only the third differs, so it is set to AxisGroup.Secondary and appended to
        // secondarySeries. It also stays in primarySeries, whose count does not change during this
        // loop.
        for (int i = 1; i < primarySeries.Count; i++)
        {
            ChartSeries2 current = primarySeries.avlr(i);
            if (current.__n7902699be42c8a8e46fbbb45() != firstPrimary.__n7902699be42c8a8e46fbbb45())
            {
                current.avka(AxisGroup.Secondary);
                secondarySeries.avlr(current);
            }
        }
        // Built with chart type Column so firstSecondary is never null. It is replaced by the
        // first secondary series when one exists.
        ChartSeries2 firstSecondary = new ChartSeries2(model, null, ChartType_Chart.Column);
        // With no secondary series, the axes reached through aggt() and aghb() both get false
        // through __n4e07408562bedb8b60ce05c1 and an empty ahxx() text.
        if (secondarySeries.Count <= 0)
        {
            model.aggt().__n4e07408562bedb8b60ce05c1(false);
            model.aggt().ahxx().__n5feceb66ffc86f38d952786c("");
            model.aghb().__n4e07408562bedb8b60ce05c1(false);
            model.aghb().ahxx().__n5feceb66ffc86f38d952786c("");
        }
        else
        {
            firstSecondary = secondarySeries.avlr(0);
        }
        // Runs only when there are two or more secondary series. A type that differs from the
        // first one returns at once, but with the same empty string as the end of the method.
        for (int j = 1; j < secondarySeries.Count; j++)
        {
            ChartSeries2 current = secondarySeries.avlr(j);
            if (current.__n7902699be42c8a8e46fbbb45() != firstSecondary.__n7902699be42c8a8e46fbbb45())
            {
                return "";
            }
        }
        return "";
    }

    /// <summary>
    /// Each series first receives the value of its __n8527a891e224136950ff32ca() through avka, so
    /// types with no case below keep that value.
    /// </summary>
    private static void ApplyChartTypes(ChartBuilder seriesList)
    {
        foreach (ChartSeries2 series in seriesList)
        {
            series.avka(series.__n8527a891e224136950ff32ca());
            ChartType_Chart chartType = series.__n8527a891e224136950ff32ca();
            // Area, line and column variants become Column, ColumnStacked or
            // Column100PercentStacked according to their stacking kind. For example,
            // LineStackedWithDataMarkers becomes ColumnStacked and Area100PercentStacked becomes
            // Column100PercentStacked. Bar, bubble, 3D column, doughnut, pie, radar and scatter
            // types map to their own base, except that Pie3DExploded maps to Doughnut, not Pie.
            switch (chartType)
            {
                case ChartType_Chart.Area:
                case ChartType_Chart.Column:
                case ChartType_Chart.Line:
                case ChartType_Chart.LineWithDataMarkers:
                    series.avka(ChartType_Chart.Column);
                    break;
                case ChartType_Chart.AreaStacked:
                case ChartType_Chart.ColumnStacked:
                case ChartType_Chart.LineStacked:
                case ChartType_Chart.LineStackedWithDataMarkers:
                    series.avka(ChartType_Chart.ColumnStacked);
                    break;
                case ChartType_Chart.Area100PercentStacked:
                case ChartType_Chart.Column100PercentStacked:
                case ChartType_Chart.Line100PercentStacked:
                case ChartType_Chart.Line100PercentStackedWithDataMarkers:
                    series.avka(ChartType_Chart.Column100PercentStacked);
                    break;
                case ChartType_Chart.Bar:
                    series.avka(ChartType_Chart.Bar);
                    break;
                case ChartType_Chart.BarStacked:
                    series.avka(ChartType_Chart.BarStacked);
                    break;
                case ChartType_Chart.Bar100PercentStacked:
                    series.avka(ChartType_Chart.Bar100PercentStacked);
                    break;
                case ChartType_Chart.Bubble:
                case ChartType_Chart.Bubble3D:
                    series.avka(ChartType_Chart.Bubble);
                    break;
                case ChartType_Chart.Column3DStacked:
                    series.avka(ChartType_Chart.Column3DStacked);
                    break;
                case ChartType_Chart.Column3D100PercentStacked:
                    series.avka(ChartType_Chart.Column3D100PercentStacked);
                    break;
                case ChartType_Chart.Doughnut:
                case ChartType_Chart.DoughnutExploded:
                case ChartType_Chart.Pie3DExploded:
                    series.avka(ChartType_Chart.Doughnut);
                    break;
                case ChartType_Chart.Pie:
                case ChartType_Chart.Pie3D:
                case ChartType_Chart.PiePie:
                case ChartType_Chart.PieExploded:
                case ChartType_Chart.PieBar:
                    series.avka(ChartType_Chart.Pie);
                    break;
                case ChartType_Chart.Radar:
                case ChartType_Chart.RadarWithDataMarkers:
                    series.avka(ChartType_Chart.Radar);
                    break;
                case ChartType_Chart.RadarFilled:
                    series.avka(ChartType_Chart.RadarFilled);
                    break;
                case ChartType_Chart.Scatter:
                case ChartType_Chart.ScatterConnectedByCurvesWithDataMarker:
                case ChartType_Chart.ScatterConnectedByCurvesWithoutDataMarker:
                case ChartType_Chart.ScatterConnectedByLinesWithDataMarker:
                case ChartType_Chart.ScatterConnectedByLinesWithoutDataMarker:
                    series.avka(ChartType_Chart.Scatter);
                    break;
                default:
                    break;
            }
        }
    }

    /// <summary>
    /// Walks every series in the model and changes series and axis settings according to the value
    /// each series returns from __n7902699be42c8a8e46fbbb45().
    /// </summary>
    private static void ResetChartFormats(ChartModel model)
    {
        ChartBuilder allSeries = model.aggy();
        foreach (ChartSeries2 series in allSeries)
        {
            // Every series except Scatter and Bubble gets rcv(ErrorBarDirectionCode.Y) on its
            // avke() object.
            if (series.__n7902699be42c8a8e46fbbb45() != ChartType_Chart.Scatter
                && series.__n7902699be42c8a8e46fbbb45() != ChartType_Chart.Bubble)
            {
                series.avke().rcv(ErrorBarDirectionCode.Y);
            }
            ChartType_Chart chartType = series.__n7902699be42c8a8e46fbbb45();
            // Pie and doughnut series pass false to model.__n6b86b273ff34fce19d6b804e. They also
            // reset one axis pair: false, an empty ahxx() text, and Auto on both ahxt() and
            // ahxu().
            if (chartType == ChartType_Chart.Doughnut || chartType == ChartType_Chart.Pie)
            {
                // The series gets true through __nd4735e3a265e16eee03f5971 only when avkl() is
                // true; otherwise that setting is left untouched.
                if (series.avkl())
                {
                    series.__nd4735e3a265e16eee03f5971(true);
                }
                model.__n6b86b273ff34fce19d6b804e(false);
                // Non-primary series reset the aggt()/aghb() pair and primary series reset the
                // __n6b51d431df5d7f141cbececc()/agha() pair, with the same steps in the same
                // order.
                if (series.avkr() != AxisGroup.Primary)
                {
                    model.aggt().__n4e07408562bedb8b60ce05c1(false);
                    model.aggt().ahxx().__n5feceb66ffc86f38d952786c("");
                    model.aghb().__n4e07408562bedb8b60ce05c1(false);
                    model.aghb().ahxx().__n5feceb66ffc86f38d952786c("");
                    model.aggt().ahxt().__n5feceb66ffc86f38d952786c(SixAlignment.Auto);
                    model.aggt().ahxu().__n5feceb66ffc86f38d952786c(SixAlignment.Auto);
                    model.aghb().ahxt().__n5feceb66ffc86f38d952786c(SixAlignment.Auto);
                    model.aghb().ahxu().__n5feceb66ffc86f38d952786c(SixAlignment.Auto);
                }
                else
                {
                    model.__n6b51d431df5d7f141cbececc().__n4e07408562bedb8b60ce05c1(false);
                    model.__n6b51d431df5d7f141cbececc().ahxx().__n5feceb66ffc86f38d952786c("");
                    model.agha().__n4e07408562bedb8b60ce05c1(false);
                    model.agha().ahxx().__n5feceb66ffc86f38d952786c("");
                    model.__n6b51d431df5d7f141cbececc().ahxt().__n5feceb66ffc86f38d952786c(SixAlignment.Auto);
                    model.__n6b51d431df5d7f141cbececc().ahxu().__n5feceb66ffc86f38d952786c(SixAlignment.Auto);
                    model.agha().ahxt().__n5feceb66ffc86f38d952786c(SixAlignment.Auto);
                    model.agha().ahxu().__n5feceb66ffc86f38d952786c(SixAlignment.Auto);
                }
            }
            else
            {
                switch (chartType)
                {
                    // Radar types also pass false to model.__n6b86b273ff34fce19d6b804e, but they
                    // do not give the axes false. Instead they set LabelPosition.Low on the pair's
                    // first axis, clear both ahxx() texts, and set Auto only on the first axis.
                    case ChartType_Chart.Radar:
                    case ChartType_Chart.RadarFilled:
                        model.__n6b86b273ff34fce19d6b804e(false);
                        if (series.avkr() != AxisGroup.Primary)
                        {
                            model.aggt().ahxl(LabelPosition.Low);
                            model.aggt().ahxx().__n5feceb66ffc86f38d952786c("");
                            model.aghb().ahxx().__n5feceb66ffc86f38d952786c("");
                            model.aggt().ahxt().__n5feceb66ffc86f38d952786c(SixAlignment.Auto);
                            model.aggt().ahxu().__n5feceb66ffc86f38d952786c(SixAlignment.Auto);
                        }
                        else
                        {
                            model.__n6b51d431df5d7f141cbececc().ahxl(LabelPosition.Low);
                            model.__n6b51d431df5d7f141cbececc().ahxx().__n5feceb66ffc86f38d952786c("");
                            model.agha().ahxx().__n5feceb66ffc86f38d952786c("");
                            model.__n6b51d431df5d7f141cbececc().ahxt().__n5feceb66ffc86f38d952786c(SixAlignment.Auto);
                            model.__n6b51d431df5d7f141cbececc().ahxu().__n5feceb66ffc86f38d952786c(SixAlignment.Auto);
                        }
                        break;
                    // Scatter series only pass false to one axis, chosen by axis group. Bubble and
                    // all other types fall to default and change nothing in this switch.
                    case ChartType_Chart.Scatter:
                        if (series.avkr() != AxisGroup.Primary)
                        {
                            model.aggt().__n5feceb66ffc86f38d952786c(false);
                        }
                        else
                        {
                            model.__n6b51d431df5d7f141cbececc().__n5feceb66ffc86f38d952786c(false);
                        }
                        break;
                    default:
                        break;
                }
            }
        }
    }

    /// <summary>
    /// Returns at once unless the owner's __nd4735e3a265e16eee03f5971() reports
    /// SixAlignment.Custom. Otherwise it writes value as a double into the AxisScale from tcx(), so
    /// 5 becomes 5.0.
    /// </summary>
    private static void SetNumericValue(AxisOwner owner, int value)
    {
        if (owner.__nd4735e3a265e16eee03f5971() != SixAlignment.Custom)
        {
            return;
        }
        AxisScale scale = owner.tcx();
        scale.__n5feceb66ffc86f38d952786c((double)value);
    }
}
