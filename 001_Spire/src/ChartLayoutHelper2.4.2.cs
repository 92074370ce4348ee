/*
 * Applies a numbered chart style to each series and each data point of a chart model, taking
 * colors from the formatting manager's color maps. For each series it sets the font color, then
 * the fill, then for line-type series the marker color, size and shape. It then applies the same
 * rules to each non-null data point of that series. When colors vary per point, the point's
 * position selects its color; otherwise the point inherits its series color. Every branch is
 * chosen by the style number, so styles outside the tested ranges leave some settings untouched.
 */
using System;
using System.Drawing;
using Spire.Presentation.Converter.Cells.Charts.Interface.Enums;

/// <summary>
/// 处理图形外观
/// </summary>
internal partial struct ChartLayoutHelper2
{
    /// <summary>
    /// 转化
    /// </summary>
    /// <param name="chart">模型图对象</param>
    internal static void ApplyRichTextFormat(ChartModel2 chart)
    {
        ChartBuilder seriesList = chart.GetSeriesList();
        // This total is reused later: when a chart has exactly one series, non-pie series may also
        // vary colors per point.
        int count = seriesList.Count;//颜色分组总数
        int style = chart.ChartStyle;
        var manager = chart.ExtendChart.GetFormattingManager();
        // The map's size comes from GetColorCount, and each series' Index() is used directly as a
        // position in it.
        Color[] pieColorMap = manager.GetColorMap(style, seriesList.GetColorCount());

        // Both base colors are fetched once, before the loop, and shared by all series and points.
        Color shadeBaseColor = manager.GetColor("");
        Color lightBaseColor = manager.GetColor("");

        for (int i = 0; i < seriesList.Count; i++)
        {
            ChartSeries3 series = seriesList.GetSeries(i);
            int key = series.Index();

            // Font, fill and marker colors all start from the same map entry, but they are kept in
            // separate variables and used separately below.
            Color color = pieColorMap[key];

            Color co = pieColorMap[key];
            Color markerColor = co;

            //设置图表详细样式
            series.GetFontColor().Color = color;

            // Line types take the series color plus a SetAxisValue argument chosen by style band:
            // up to 8 gives 3, 9–24 gives 5, 25–32 gives 7, and 33–48 gives 5. Above 48, no call
            // is made.
            if (series.IsLineType())
            {
                var line = series.GetFillFormat();
                line.SetColor(co);
                if (style <= 8)
                {
                    SetAxisValue(line, 3);
                }
                else if (style <= 24)
                {
                    SetAxisValue(line, 5);
                }
                else if (style <= 32)
                {
                    SetAxisValue(line, 7);
                }
                else if (style <= 48)
                {
                    SetAxisValue(line, 5);
                }
            }
            else
            {
                var fill = series.GetFillFormat();
                // For other chart types, styles 9–16 use the shaded base color. Style 33 mixes the
                // light base toward white at 0.925, and style 34 mixes the series color halfway
                // toward black. Any other style leaves the fill unchanged at this step.
                if (style < 9 || style > 16)
                {
                    if (style == 33)
                    {
                        Color light = manager.GetMixedColorWhite(lightBaseColor, 0.925);
                        // Alpha is forced to 255 so the mixed color is fully opaque.
                        light = Color.FromArgb(255, light);
                        fill.SetColor(light);
                        SetAxisValue(fill, 1);
                    }
                    else if (style == 34)
                    {
                        Color dark = manager.GetMixedColorBlack(co, 0.5);
                        dark = Color.FromArgb(255, dark);
                        fill.SetColor(dark);
                        SetAxisValue(fill, 1);
                    }
                }
                else
                {
                    fill.SetColor(Color.FromArgb(255, GetShadeColor(shadeBaseColor)));
                    SetAxisValue(fill, 1);
                }

                // This runs after the block above and overrides it for styles 35–40. For example,
                // style 37 gives 3, so the manager color keyed by the text "3" is darkened halfway
                // and applied.
                if (style >= 35 && style <= 40)
                {
                    int fontSize = style - 34;
                    Color font = manager.GetColor("" + fontSize);
                    font = manager.GetMixedColorBlack(font, 0.5);
                    font = Color.FromArgb(255, font);
                    fill.SetColor(font);
                    SetAxisValue(fill, 1);
                }
            }

            // Markers are styled for line types only, with sizes 7, 9, 13 and 9 over the same
            // style bands as the line.
            if (series.IsLineType())
            {
                var marker = series.GetMarker();
                marker.GetFill().SetColor(markerColor);
                if (style <= 8)
                {
                    marker.SetSize(7);
                }
                else if (style <= 24)
                {
                    marker.SetSize(9);
                }
                else if (style <= 32)
                {
                    marker.SetSize(13);
                }
                else if (style <= 48)
                {
                    marker.SetSize(9);
                }

                // The shape is picked from the series index. Symbol types 5, 6 and 8 get an empty
                // outline, and every other type is outlined in the marker color.
                marker.Symbol = ChartLegendLayout.GetMarkerShape(series, key);
                int symbol = (int)marker.SymbolType;
                if (symbol == 5 || symbol == 6 || symbol == 8)
                {
                    marker.GetLine().Color = Color.Empty;
                }
                else
                {
                    marker.GetLine().Color = markerColor;
                }
            }

            PointCollection points = series.GetDataPoints();
            int pointCount = points.Count;
            // This second map is sized by the point count, so each point position selects its own
            // entry.
            Color[] pointColorMap = manager.GetColorMap(style, pointCount);
            bool isPie = false;
            // Every pie and doughnut variant counts as pie when deciding whether points vary
            // colors.
            switch (series.ChartType)
            {
                case ChartType_Chart.Pie:
                case ChartType_Chart.Pie3D:
                case ChartType_Chart.Pie3DExploded:
                case ChartType_Chart.PieBar:
                case ChartType_Chart.PieExploded:
                case ChartType_Chart.PiePie:
                case ChartType_Chart.Doughnut:
                case ChartType_Chart.DoughnutExploded:
                    isPie = true;
                    break;
                default:
                    break;
            }

            for (int index = 0; index < points.Count; index++)
            {
                DataPoint3 point = points.GetPoint(index);
                // Missing points are skipped and receive no styling.
                if (point == null)
                {
                    continue;
                }

                // Per-point colors apply only when the series asks for varied colors and is either
                // a pie-family series or the chart's only series. For example, a single column
                // series with VaryColors takes entry 2 of pointColorMap for its third point.
                bool varyColors = series.VaryColors && (isPie || count == 1);
                Color pointColor = varyColors ? pointColorMap[index] : color;
                Color pointFillColor = varyColors ? pointColorMap[index] : co;
                Color pointMarkerColor = varyColors ? pointColorMap[index] : markerColor;

                // In vary mode, an explicitly set point font color is kept; otherwise the font
                // color is always overwritten.
                if (varyColors)
                {
                    if (point.GetFontColor().ExplicitColor == Color.Empty)
                    {
                        point.GetFontColor().Color = pointColor;
                    }
                }
                else
                {
                    point.GetFontColor().Color = pointColor;
                }

                // The point fill follows exactly the same style rules as the series fill, but uses
                // the per-point color.
                var pointFill = point.GetFillFormat();
                if (series.IsLineType())
                {
                    pointFill.SetColor(pointFillColor);
                    if (style <= 8)
                    {
                        SetAxisValue(pointFill, 3);
                    }
                    else if (style <= 24)
                    {
                        SetAxisValue(pointFill, 5);
                    }
                    else if (style <= 32)
                    {
                        SetAxisValue(pointFill, 7);
                    }
                    else if (style <= 48)
                    {
                        SetAxisValue(pointFill, 5);
                    }
                }
                else
                {
                    if (style < 9 || style > 16)
                    {
                        if (style == 33)
                        {
                            Color light = manager.GetMixedColorWhite(lightBaseColor, 0.925);
                            light = Color.FromArgb(255, light);
                            pointFill.SetColor(light);
                            SetAxisValue(pointFill, 1);
                        }
                        else if (style == 34)
                        {
                            Color dark = manager.GetMixedColorBlack(co, 0.5);
                            dark = Color.FromArgb(255, dark);
                            pointFill.SetColor(dark);
                            SetAxisValue(pointFill, 1);
                        }
                    }
                    else
                    {
                        pointFill.SetColor(Color.FromArgb(255, GetShadeColor(shadeBaseColor)));
                        SetAxisValue(pointFill, 1);
                    }

                    if (style >= 35 && style <= 40)
                    {
                        int fontSize = style - 34;
                        Color font = manager.GetColor("" + fontSize);
                        font = manager.GetMixedColorBlack(font, 0.5);
                        font = Color.FromArgb(255, font);
                        pointFill.SetColor(font);
                        SetAxisValue(pointFill, 1);
                    }
                }

                // Non-line points stop here, so markers and explosion are applied to line-type
                // points only.
                if (!series.IsLineType())
                {
                    continue;
                }

                var pointMarker = point.GetMarker();
                pointMarker.GetFill().SetColor(pointMarkerColor);
                if (style <= 8)
                {
                    pointMarker.SetSize(7);
                }
                else if (style <= 24)
                {
                    pointMarker.SetSize(9);
                }
                else if (style <= 32)
                {
                    pointMarker.SetSize(13);
                }
                else if (style <= 48)
                {
                    pointMarker.SetSize(9);
                }

                // In vary mode the point's position picks the shape, so neighbouring points can
                // differ; otherwise every point takes the series shape.
                pointMarker.Symbol = ChartLegendLayout.GetMarkerShape(series, varyColors ? index : key);
                int pointSymbol = (int)pointMarker.SymbolType;
                if (pointSymbol == 5 || pointSymbol == 6 || pointSymbol == 8)
                {
                    pointMarker.GetLine().Color = Color.Empty;
                }
                else
                {
                    pointMarker.GetLine().Color = pointMarkerColor;
                }

                // Without per-point colors, a positive, non-NaN series explosion value is copied
                // onto each point, narrowed to float.
                if (!varyColors)
                {
                    double explosion = series.Format.Pie.Explosion.Value;
                    if (!double.IsNaN(explosion) && explosion > 0d)
                    {
                        point.Format.Pie.Explosion.Value = (float)explosion;
                    }
                }
            }
        }
    }
}
