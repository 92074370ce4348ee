/*
 * Sets default colors and marker styles on a chart's plot area, series and data points, changing
 * the model in place. ApplyChartStyle walks each series, takes a fill color and a line color from
 * the model's palette, and writes them into the series fill, line and marker. It then makes the
 * same choices again for each non-null data point, either with per-point palette colors or with
 * the series' colors. Which rules apply depends on whether the series uses a custom palette, on
 * its chart type and on the marker style already set. The private predicates at the end sort chart
 * types, marker styles and color indices for those choices.
 */
using System.Drawing;
using Spire.Presentation.Converter.Cells.Charts.Interface.Enums;

/// <summary>
/// Applies default colors and marker styles to the series and data points of a chart.
/// </summary>
internal partial class ChartLayoutHelper
{
    /// <summary>
    /// A series with no data points still gets its fill, line and marker styled, and an empty
    /// series collection leaves only the plot area touched.
    /// </summary>
    internal static void ApplyChartStyle(ChartModel2 model)
    {
        // The plot area is recolored only when its fill is Automatic, and it always reads the
        // standard palette (GetPalette(false)), whatever palette the series use.
        if (model.GetChart().GetPlotArea().GetFillKind() == SixAlignment.Automatic)
        {
            // The alternate style takes palette entry 41, any other style entry 54.
            if (model.UsesAlternateStyle())
                model.GetChart().GetPlotArea().SetColor(model.GetPalette(false).GetColor(41));
            else
                model.GetChart().GetPlotArea().SetColor(model.GetPalette(false).GetColor(54));
        }

        // Its Count also decides below whether a series that varies colors gives each point its
        // own color when the chart is not a pie or doughnut.
        ChartBuilder seriesCollection = model.GetSeries();
        for (int seriesIndex = 0; seriesIndex < seriesCollection.Count; seriesIndex++)
        {
            ChartSeries2 series = seriesCollection.GetItem(seriesIndex);
            int colorIndex = series.GetColorIndex();
            ChartType_Chart type = series.GetChartType();
            bool hasMarkers = series.HasMarkers();
            // The fill color and the line color are read from the same palette, picked by the
            // series' UsesCustomPalette flag.
            Color fillColor = model.GetPalette(series.UsesCustomPalette()).GetColor(colorIndex);
            int lineColorIndex = colorIndex;
            // Only the standard palette shifts the line color by 8. For example, colorIndex 2
            // gives fill entry 2 and line entry 10 in the standard palette, but entry 2 for both
            // in a custom one.
            if (!series.UsesCustomPalette())
                lineColorIndex += 8;
            Color lineColor = model.GetPalette(series.UsesCustomPalette()).GetColor(lineColorIndex);
            // The series fill is overwritten whatever the chart type or earlier fill.
            series.GetFill().SetColor(fillColor);

            // Series line and marker
            if (series.UsesCustomPalette())
            {
                // The line color is written when the line fill is Automatic, or when the line is
                // visible with a fill other than None. A hidden line or a None line keeps its
                // color.
                if (series.GetLine().GetFillKind() == SixAlignment.Automatic ||
                    (series.GetLine().IsVisible() && series.GetLine().GetFillKind() != SixAlignment.None))
                {
                    // With a custom palette, only the line types in IsPlainLineType take the
                    // palette color. Types with data markers keep their line color.
                    if (IsPlainLineType(type))
                        series.GetLine().SetColor(lineColor);
                }

                if (hasMarkers)
                {
                    // Any non-Automatic style, None included, gets a black fill and a border in
                    // the line color. The style is then set to Circle in every case, so an
                    // Automatic marker also becomes a circle but keeps its colors.
                    if (series.GetMarker().GetStyle() != ShapeKind3.Automatic)
                    {
                        series.GetMarker().GetFill().SetColor(Color.Black);
                        series.GetMarker().GetBorder().SetColor(lineColor);
                    }
                    series.GetMarker().SetStyle(ShapeKind3.Circle);
                }
            }
            else
            {
                if (series.GetLine().GetFillKind() == SixAlignment.Automatic ||
                    (series.GetLine().IsVisible() && series.GetLine().GetFillKind() != SixAlignment.None))
                {
                    // RadarFilled is left out of the series line recolor even though IsLineType
                    // accepts it.
                    if (IsLineType(type) && type != ChartType_Chart.RadarFilled)
                        series.GetLine().SetColor(lineColor);
                }

                if (hasMarkers)
                {
                    // A None marker is replaced with the default style for this color index and
                    // filled in the line color. Its border is cleared or set to the line color
                    // according to IsBorderlessColorIndex.
                    if (series.GetMarker().GetStyle() == ShapeKind3.None)
                    {
                        series.GetMarker().GetFill().SetColor(lineColor);
                        // For example, colorIndex 3 leaves remainder 3 and gets an empty border,
                        // while colorIndex 1 gets a border in the line color.
                        if (IsBorderlessColorIndex(colorIndex))
                            series.GetMarker().GetBorder().SetColor(Color.Empty);
                        else
                            series.GetMarker().GetBorder().SetColor(lineColor);
                        series.GetMarker().SetStyle(ShapeDrawer2.GetDefaultMarkerStyle(series, colorIndex));
                    }
                    else if (series.GetMarker().GetStyle() != ShapeKind3.Automatic)
                    {
                        // An explicit marker style keeps its shape but takes the line color. An
                        // Automatic marker is left as it is.
                        series.GetMarker().GetFill().SetColor(lineColor);
                        if (IsOutlineMarker(series.GetMarker().GetStyle()))
                            series.GetMarker().GetBorder().SetColor(Color.Empty);
                        else
                            series.GetMarker().GetBorder().SetColor(lineColor);
                    }
                }
            }

            // isPie lets per-point colors apply even when the chart holds several series.
            bool isPie = IsPieType(series.GetChartType());

            // Data points
            PointCollection points = series.GetDataPoints();
            for (int pointIndex = 0; pointIndex < points.Count; pointIndex++)
            {
                DataPoint2 point = points.GetItem(pointIndex);
                // Null entries are skipped, but pointIndex still counts them, so later points keep
                // colors based on their position.
                if (point == null)
                    continue;

                // Per-point colors apply only when the series varies colors and is either a pie or
                // doughnut type or the only series. Otherwise the point copies the series' colors.
                if (series.IsVaryColors() && (isPie || seriesCollection.Count == 1))
                {
                    // Each point gets its own palette color
                    Color pointFillColor = model.GetPalette(series.UsesCustomPalette()).GetColor(pointIndex);
                    // This is the same offset rule as for the series, keyed on position. For
                    // example, the third point (pointIndex 2) in the standard palette gets fill
                    // entry 2 and line entry 10.
                    int pointLineIndex = pointIndex;
                    if (!series.UsesCustomPalette())
                        pointLineIndex += 8;
                    Color pointLineColor = model.GetPalette(series.UsesCustomPalette()).GetColor(pointLineIndex);
                    point.GetFill().SetColor(pointFillColor);

                    // The custom-palette rules for the point match those for the series, applied
                    // to the point's own line and marker with its per-point colors.
                    if (series.UsesCustomPalette())
                    {
                        if (point.GetLine().GetFillKind() == SixAlignment.Automatic ||
                            (point.GetLine().IsVisible() && point.GetLine().GetFillKind() != SixAlignment.None))
                        {
                            if (IsPlainLineType(type))
                                point.GetLine().SetColor(pointLineColor);
                        }

                        if (hasMarkers)
                        {
                            if (point.GetMarker().GetStyle() != ShapeKind3.Automatic)
                            {
                                point.GetMarker().GetFill().SetColor(Color.Black);
                                point.GetMarker().GetBorder().SetColor(pointLineColor);
                            }
                            // As for the series, the marker shape becomes Circle even when the
                            // style was Automatic.
                            point.GetMarker().SetStyle(ShapeKind3.Circle);
                        }
                    }
                    else
                    {
                        if (point.GetLine().GetFillKind() == SixAlignment.Automatic ||
                            (point.GetLine().IsVisible() && point.GetLine().GetFillKind() != SixAlignment.None))
                        {
                            // Unlike the series block above, RadarFilled is not excluded here.
                            if (IsLineType(type))
                                point.GetLine().SetColor(pointLineColor);
                        }

                        if (hasMarkers)
                        {
                            if (point.GetMarker().GetStyle() == ShapeKind3.None)
                            {
                                point.GetMarker().GetFill().SetColor(pointLineColor);
                                // The border check and the default style below use pointIndex, so
                                // default markers change shape and border from point to point.
                                if (IsBorderlessColorIndex(pointIndex))
                                    point.GetMarker().GetBorder().SetColor(Color.Empty);
                                else
                                    point.GetMarker().GetBorder().SetColor(pointLineColor);
                                point.GetMarker().SetStyle(ShapeDrawer2.GetDefaultMarkerStyle(series, pointIndex));
                            }
                            else if (point.GetMarker().GetStyle() != ShapeKind3.Automatic)
                            {
                                point.GetMarker().GetFill().SetColor(lineColor);
                                if (IsOutlineMarker(point.GetMarker().GetStyle()))
                                    point.GetMarker().GetBorder().SetColor(Color.Empty);
                                else
                                    point.GetMarker().GetBorder().SetColor(lineColor);
                            }
                        }
                    }
                }
                else
                {
                    // Point follows the series color
                    point.GetFill().SetColor(fillColor);

                    // This repeats the series rules on the point's own line and marker, using the
                    // series' fill and line colors, so an explicit point setting is brought back
                    // into line with its series.
                    if (series.UsesCustomPalette())
                    {
                        if (point.GetLine().GetFillKind() == SixAlignment.Automatic ||
                            (point.GetLine().IsVisible() && point.GetLine().GetFillKind() != SixAlignment.None))
                        {
                            if (IsPlainLineType(type))
                                point.GetLine().SetColor(lineColor);
                        }

                        if (hasMarkers)
                        {
                            if (point.GetMarker().GetStyle() != ShapeKind3.Automatic)
                            {
                                point.GetMarker().GetFill().SetColor(Color.Black);
                                point.GetMarker().GetBorder().SetColor(lineColor);
                            }
                            point.GetMarker().SetStyle(ShapeKind3.Circle);
                        }
                    }
                    else
                    {
                        if (point.GetLine().GetFillKind() == SixAlignment.Automatic ||
                            (point.GetLine().IsVisible() && point.GetLine().GetFillKind() != SixAlignment.None))
                        {
                            if (IsLineType(type))
                                point.GetLine().SetColor(lineColor);
                        }

                        if (hasMarkers)
                        {
                            if (point.GetMarker().GetStyle() == ShapeKind3.None)
                            {
                                point.GetMarker().GetFill().SetColor(lineColor);
                                // Using the series' colorIndex gives the point the same default
                                // marker shape and border as its series.
                                if (IsBorderlessColorIndex(colorIndex))
                                    point.GetMarker().GetBorder().SetColor(Color.Empty);
                                else
                                    point.GetMarker().GetBorder().SetColor(lineColor);
                                point.GetMarker().SetStyle(ShapeDrawer2.GetDefaultMarkerStyle(series, colorIndex));
                            }
                            else if (point.GetMarker().GetStyle() != ShapeKind3.Automatic)
                            {
                                point.GetMarker().GetFill().SetColor(lineColor);
                                if (IsOutlineMarker(point.GetMarker().GetStyle()))
                                    point.GetMarker().GetBorder().SetColor(Color.Empty);
                                else
                                    point.GetMarker().GetBorder().SetColor(lineColor);
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Line chart types without data markers whose line takes the palette color.
    /// </summary>
    private static bool IsPlainLineType(ChartType_Chart type)
    {
        return type == ChartType_Chart.Line ||
            type == ChartType_Chart.LineStacked ||
            type == ChartType_Chart.Line100PercentStacked ||
            type == ChartType_Chart.ScatterConnectedByCurvesWithoutDataMarker ||
            type == ChartType_Chart.ScatterConnectedByLinesWithoutDataMarker ||
            type == ChartType_Chart.Radar;
    }

    /// <summary>
    /// Chart types drawn with lines.
    /// </summary>
    private static bool IsLineType(ChartType_Chart type)
    {
        return type == ChartType_Chart.Line ||
            type == ChartType_Chart.Line100PercentStacked ||
            type == ChartType_Chart.Line100PercentStackedWithDataMarkers ||
            type == ChartType_Chart.LineStacked ||
            type == ChartType_Chart.LineStackedWithDataMarkers ||
            type == ChartType_Chart.LineWithDataMarkers ||
            type == ChartType_Chart.Scatter ||
            type == ChartType_Chart.ScatterConnectedByCurvesWithDataMarker ||
            type == ChartType_Chart.ScatterConnectedByCurvesWithoutDataMarker ||
            type == ChartType_Chart.ScatterConnectedByLinesWithDataMarker ||
            type == ChartType_Chart.ScatterConnectedByLinesWithoutDataMarker ||
            type == ChartType_Chart.Radar ||
            type == ChartType_Chart.RadarFilled ||
            type == ChartType_Chart.RadarWithDataMarkers;
    }

    /// <summary>
    /// Pie and doughnut chart types, including their exploded and 3D variants. The result lets
    /// per-point colors apply when the chart has more than one series.
    /// </summary>
    private static bool IsPieType(ChartType_Chart type)
    {
        return type == ChartType_Chart.Pie ||
            type == ChartType_Chart.Pie3D ||
            type == ChartType_Chart.Pie3DExploded ||
            type == ChartType_Chart.PieBar ||
            type == ChartType_Chart.PieExploded ||
            type == ChartType_Chart.PiePie ||
            type == ChartType_Chart.Doughnut ||
            type == ChartType_Chart.DoughnutExploded;
    }

    /// <summary>
    /// Color indices whose default marker has no border.
    /// </summary>
    private static bool IsBorderlessColorIndex(int index)
    {
        // The pattern repeats every 9 indices. For example, 12 gives remainder 3, so no border,
        // while 10 gives remainder 1, so a border. In C# a negative index gives a remainder of
        // zero or below, so it always returns false.
        int remainder = index % 9;
        return remainder == 3 || remainder == 4 || remainder == 6 || remainder == 7 || remainder == 8;
    }

    /// <summary>
    /// Marker styles drawn without a border.
    /// </summary>
    private static bool IsOutlineMarker(ShapeKind3 style)
    {
        // The marker blocks above use this to clear the border of explicit marker styles, which
        // the index-based check does not cover.
        return style == ShapeKind3.Star ||
            style == ShapeKind3.X ||
            style == ShapeKind3.Plus ||
            style == ShapeKind3.Dash ||
            style == ShapeKind3.Dot;
    }
}
