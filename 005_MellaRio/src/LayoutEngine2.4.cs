/*
 * Assigns automatic colors to a chart's area fill, then to each series' line, fill and marker,
 * then to each of its points. Colors come from the palette that chart.GetPalette returns for the
 * series' UsesBasePalette flag. When that flag is false, fill colors sit 8 entries after line
 * colors, fill only applies to chart types accepted by IsSeriesFillType or IsPointFillType, and
 * markers may get an empty background. When it is true, markers get a black foreground and Square
 * style. Points reuse the series colors unless per-point variation applies, in which case the
 * point index picks the palette entry.
 */
using System.Drawing;

internal partial class LayoutEngine2
{
    internal static void ApplyAutomaticColors(ChartModel chart)
    {
        // The area fill is replaced only when its mode is Automatic; any other mode is left as
        // set.
        if (chart.GetChartArea().GetFill().GetMode() == FillMode.Automatic)
        {
            chart.ApplyAutomaticFill();
        }

        SeriesCollection seriesList = chart.GetSeries();
        for (int seriesIndex = 0; seriesIndex < seriesList.Count; seriesIndex++)
        {
            DataSeries series = seriesList.ItemAt(seriesIndex);
            int seriesNumber = series.GetIndex();
            ElementKind2 chartType = series.GetChartType();
            bool hasMarkers = series.HasMarkers();
            // The palette is indexed by the series' own GetIndex value, not by its position in the
            // loop, so series numbering drives the color.
            Color lineColor = chart.GetPalette(series.UsesBasePalette()).GetColor(seriesNumber);
            int colorIndex = seriesNumber;
            if (!series.UsesBasePalette())
            {
                // Example: series number 2 on the non-base palette takes its line color from entry
                // 2 and its fill color from entry 10; on the base palette both come from entry 2.
                colorIndex += 8;
            }
            Color fillColor = chart.GetPalette(series.UsesBasePalette()).GetColor(colorIndex);
            series.GetLine().SetColor(lineColor);

            if (!series.UsesBasePalette())
            {
                // The fill is recolored when its mode is Automatic, or when it is still default
                // and its mode is not None, so an explicit None fill stays empty; the chart type
                // must also pass IsSeriesFillType.
                if ((series.GetFill().GetMode() == FillMode.Automatic
                        || (series.GetFill().IsDefault() && series.GetFill().GetMode() != FillMode.None))
                    && IsSeriesFillType(chartType))
                {
                    series.GetFill().SetForeColor(fillColor);
                }
                if (hasMarkers)
                {
                    var marker = series.GetMarker();
                    // An Automatic marker picks a hollow background by its series number's
                    // position in a cycle of nine, while any other non-None style picks it from
                    // the style itself.
                    if (marker.GetStyle() == CellStyle8.Automatic)
                    {
                        marker.GetForeground().SetColor(fillColor);
                        marker.GetBackground().SetColor(IsHollowPosition(seriesNumber) ? Color.Empty : fillColor);
                    }
                    else if (marker.GetStyle() != CellStyle8.None)
                    {
                        marker.GetForeground().SetColor(fillColor);
                        marker.GetBackground().SetColor(IsHollowMarker(marker.GetStyle()) ? Color.Empty : fillColor);
                    }
                    // The Automatic style is only replaced after the colors above are set, so the
                    // position-based hollow rule is used for it.
                    if (marker.GetStyle() == CellStyle8.Automatic)
                    {
                        marker.SetStyle(BackgroundPainter.GetAutoMarkerStyle(series, seriesNumber));
                    }
                }
            }
            else
            {
                if ((series.GetFill().GetMode() == FillMode.Automatic
                        || (series.GetFill().IsDefault() && series.GetFill().GetMode() != FillMode.None))
                    && IsBasePaletteFillType(chartType))
                {
                    series.GetFill().SetForeColor(fillColor);
                }
                if (hasMarkers)
                {
                    var marker = series.GetMarker();
                    // Colors are set only for styles other than None, yet the style is then made
                    // Square in every case, so a None marker becomes Square with colors left
                    // unset.
                    if (marker.GetStyle() != CellStyle8.None)
                    {
                        marker.GetForeground().SetColor(Color.Black);
                        marker.GetBackground().SetColor(fillColor);
                    }
                    marker.SetStyle(CellStyle8.Square);
                }
            }

            // Pie and doughnut types get one color per point by default; other types do so only
            // when the series is the chart's only series.
            bool colorsByPoint = VariesColorsByDefault(series.GetChartType());
            NodeList points = series.GetPoints();
            for (int pointIndex = 0; pointIndex < points.Count; pointIndex++)
            {
                DataPoint3 point = points.ItemAt(pointIndex);
                // Empty entries in the point list are skipped, and the point index still advances
                // past them, so later points keep their palette positions.
                if (point == null)
                {
                    continue;
                }

                // Example: a non-base pie series with VaryColors on gives point 1 its line color
                // from entry 1 and its fill from entry 9.
                if (series.VaryColors() && (colorsByPoint || seriesList.Count == 1))
                {
                    Color pointLineColor = chart.GetPalette(series.UsesBasePalette()).GetColor(pointIndex);
                    int pointColorIndex = pointIndex;
                    if (!series.UsesBasePalette())
                    {
                        pointColorIndex += 8;
                    }
                    Color pointFillColor = chart.GetPalette(series.UsesBasePalette()).GetColor(pointColorIndex);
                    point.GetLine().SetColor(pointLineColor);

                    if (!series.UsesBasePalette())
                    {
                        // Points use IsPointFillType, which also accepts ScatterLineMarkers and
                        // ScatterSmoothed.
                        if ((point.GetFill().GetMode() == FillMode.Automatic
                                || (point.GetFill().IsDefault() && point.GetFill().GetMode() != FillMode.None))
                            && IsPointFillType(chartType))
                        {
                            point.GetFill().SetForeColor(pointFillColor);
                        }
                        if (hasMarkers)
                        {
                            var marker = point.GetMarker();
                            if (marker.GetStyle() == CellStyle8.Automatic)
                            {
                                marker.GetForeground().SetColor(pointFillColor);
                                // Here the hollow cycle and the automatic marker style are keyed
                                // by the point index, so neighbouring points can differ.
                                marker.GetBackground().SetColor(IsHollowPosition(pointIndex) ? Color.Empty : pointFillColor);
                            }
                            else if (marker.GetStyle() != CellStyle8.None)
                            {
                                marker.GetForeground().SetColor(pointFillColor);
                                marker.GetBackground().SetColor(IsHollowMarker(marker.GetStyle()) ? Color.Empty : pointFillColor);
                            }
                            if (marker.GetStyle() == CellStyle8.Automatic)
                            {
                                marker.SetStyle(BackgroundPainter.GetAutoMarkerStyle(series, pointIndex));
                            }
                        }
                    }
                    else
                    {
                        if ((point.GetFill().GetMode() == FillMode.Automatic
                                || (point.GetFill().IsDefault() && point.GetFill().GetMode() != FillMode.None))
                            && IsBasePaletteFillType(chartType))
                        {
                            point.GetFill().SetForeColor(pointFillColor);
                        }
                        if (hasMarkers)
                        {
                            var marker = point.GetMarker();
                            if (marker.GetStyle() != CellStyle8.None)
                            {
                                // As with series markers, base-palette point markers get a black
                                // foreground and fill-colored background, then are forced to
                                // Square.
                                marker.GetForeground().SetColor(Color.Black);
                                marker.GetBackground().SetColor(pointFillColor);
                            }
                            marker.SetStyle(CellStyle8.Square);
                        }
                    }
                }
                else
                {
                    // Without per-point variation, each point takes the series' line and fill
                    // colors, so it matches its series.
                    point.GetLine().SetColor(lineColor);

                    if (!series.UsesBasePalette())
                    {
                        if ((point.GetFill().GetMode() == FillMode.Automatic
                                || (point.GetFill().IsDefault() && point.GetFill().GetMode() != FillMode.None))
                            && IsPointFillType(chartType))
                        {
                            point.GetFill().SetForeColor(fillColor);
                        }
                        if (hasMarkers)
                        {
                            var marker = point.GetMarker();
                            if (marker.GetStyle() == CellStyle8.Automatic)
                            {
                                marker.GetForeground().SetColor(fillColor);
                                // The hollow decision uses the series number, not the point index,
                                // so every point of the series shares one marker look.
                                marker.GetBackground().SetColor(IsHollowPosition(seriesNumber) ? Color.Empty : fillColor);
                            }
                            else if (marker.GetStyle() != CellStyle8.None)
                            {
                                marker.GetForeground().SetColor(fillColor);
                                marker.GetBackground().SetColor(IsHollowMarker(marker.GetStyle()) ? Color.Empty : fillColor);
                            }
                            if (marker.GetStyle() == CellStyle8.Automatic)
                            {
                                // The automatic style is resolved with the series number, matching
                                // the style chosen for the series marker.
                                marker.SetStyle(BackgroundPainter.GetAutoMarkerStyle(series, seriesNumber));
                            }
                        }
                    }
                    else
                    {
                        if ((point.GetFill().GetMode() == FillMode.Automatic
                                || (point.GetFill().IsDefault() && point.GetFill().GetMode() != FillMode.None))
                            && IsBasePaletteFillType(chartType))
                        {
                            point.GetFill().SetForeColor(fillColor);
                        }
                        if (hasMarkers)
                        {
                            var marker = point.GetMarker();
                            if (marker.GetStyle() != CellStyle8.None)
                            {
                                marker.GetForeground().SetColor(Color.Black);
                                marker.GetBackground().SetColor(fillColor);
                            }
                            marker.SetStyle(CellStyle8.Square);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Returns true only for pie, exploded pie, pie-of-pie, bar-of-pie, 3D pie and doughnut
    /// variants.
    /// </summary>
    private static bool VariesColorsByDefault(ElementKind2 chartType)
    {
        return chartType == ElementKind2.PieOfPie
            || chartType == ElementKind2.PieExploded
            || chartType == ElementKind2.Doughnut
            || chartType == ElementKind2.DoughnutExploded
            || chartType == ElementKind2.BarOfPie
            || chartType == ElementKind2.Pie3DExploded
            || chartType == ElementKind2.Pie
            || chartType == ElementKind2.Pie3D;
    }

    /// <summary>
    /// Line, radar and some scatter types whose series fill is recolored on the non-base palette.
    /// </summary>
    private static bool IsSeriesFillType(ElementKind2 chartType)
    {
        return chartType == ElementKind2.Line
            || chartType == ElementKind2.LineFullStacked
            || chartType == ElementKind2.LineMarkersFullStacked
            || chartType == ElementKind2.LineStacked
            || chartType == ElementKind2.LineMarkersStacked
            || chartType == ElementKind2.LineMarkers
            || chartType == ElementKind2.ScatterLine
            || chartType == ElementKind2.RadarMarkers
            || chartType == ElementKind2.Radar
            || chartType == ElementKind2.RadarFilled
            || chartType == ElementKind2.ScatterMarkers
            || chartType == ElementKind2.ScatterSmoothedMarkers;
    }

    /// <summary>
    /// Widens IsSeriesFillType by two scatter types; only the point branches use it.
    /// </summary>
    private static bool IsPointFillType(ElementKind2 chartType)
    {
        return IsSeriesFillType(chartType)
            || chartType == ElementKind2.ScatterLineMarkers
            || chartType == ElementKind2.ScatterSmoothed;
    }

    /// <summary>
    /// A smaller set than IsSeriesFillType; both series and points on the base palette use it.
    /// </summary>
    private static bool IsBasePaletteFillType(ElementKind2 chartType)
    {
        return chartType == ElementKind2.Line
            || chartType == ElementKind2.LineStacked
            || chartType == ElementKind2.LineFullStacked
            || chartType == ElementKind2.Radar
            || chartType == ElementKind2.RadarFilled
            || chartType == ElementKind2.ScatterMarkers;
    }

    /// <summary>
    /// For these five styles the marker background is set to Color.Empty instead of the fill color.
    /// </summary>
    private static bool IsHollowMarker(CellStyle8 style)
    {
        return style == CellStyle8.X
            || style == CellStyle8.Star
            || style == CellStyle8.Plus
            || style == CellStyle8.Dash
            || style == CellStyle8.Dot;
    }

    private static bool IsHollowPosition(int index)
    {
        // Example: index 12 gives position 3, so it is hollow; index 5 gives 5, so it is filled. A
        // negative index gives a negative remainder in C#, so it is never hollow.
        int position = index % 9;
        return position == 3 || position == 4 || position == 6 || position == 7 || position == 8;
    }
}
