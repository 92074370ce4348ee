/*
 * Applies the chart's style number to every series and data point, setting their colors and fill
 * and border settings. Each series first gets its entry from a style palette as its base color.
 * Its agxi part and, when agxy() is true, its agxk border part are then set from the style range.
 * The same rules run again for each data point. Pie and doughnut kinds, or a chart with a single
 * series, can give each point its own palette color instead of the series color.
 */
using System.Drawing;

internal partial struct AxisLabelLayout
{
    internal static void ApplyCellColors(ChartModel chart)
    {
        // Passed to RecordTableEnumerator.b with an empty string each time the theme lookups below
        // need a key.
        int key = 13;
        int style = chart.__n785f3ec7eb32f30b90cd0fcf();
        SeriesCollection2 seriesList = chart.alfb();
        int seriesCount = seriesList.Count;
        // Palette requested for the style, sized from seriesList.oxa(); each series picks its
        // entry by its own colorIndex rather than by its position in the list.
        Color[] seriesColors = chart.alfk().rxw().anab(style, seriesList.oxa());
        Color firstThemeColor = chart.alfk().rxw().anad(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
        Color secondThemeColor = chart.alfk().rxw().anad(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
        for (int seriesIndex = 0; seriesIndex < seriesCount; seriesIndex++)
        {
            DataSeries series = seriesList.own(seriesIndex);
            int colorIndex = series.__n5feceb66ffc86f38d952786c();
            TokenKind kind = series.__n8527a891e224136950ff32ca();
            Color seriesColor = seriesColors[colorIndex];
            series.agxj().__n5feceb66ffc86f38d952786c(seriesColor);

            // When agxy() is true, the fill takes the series color and ayhv gets a level from the
            // style range: up to 8 gives 3, 9 to 24 gives 5, 25 to 32 gives 7, and 33 to 48 gives
            // 5. A style above 48 sets the color but calls no ayhv.
            if (series.agxy())
            {
                series.agxi().agyu(seriesColor);
                if (style <= 8)
                {
                    ayhv(series.agxi(), 3);
                }
                else if (style <= 24)
                {
                    ayhv(series.agxi(), 5);
                }
                else if (style <= 32)
                {
                    ayhv(series.agxi(), 7);
                }
                else if (style <= 48)
                {
                    ayhv(series.agxi(), 5);
                }
            }
            else if (style >= 9 && style <= 16)
            {
                series.agxi().agyu(Color.FromArgb(255, BlendColor(firstThemeColor)));
                ayhv(series.agxi(), 1);
            }
            else if (style == 33)
            {
                Color shade = chart.alfk().rxw().anac(secondThemeColor, 0.925);
                // Color.FromArgb(255, c) keeps the RGB of c and forces full opacity, so a blend
                // result never carries partial alpha into the fill.
                shade = Color.FromArgb(255, shade);
                series.agxi().agyu(shade);
                ayhv(series.agxi(), 1);
            }
            else if (style == 34)
            {
                Color tint = chart.alfk().rxw().anab(seriesColor, 0.5);
                tint = Color.FromArgb(255, tint);
                series.agxi().agyu(tint);
                ayhv(series.agxi(), 1);
            }
            else if (style >= 35 && style <= 40)
            {
                // Example: style 37 gives themeIndex 3, which is appended to the looked-up string
                // to form the theme key, and that color is then passed to anab with 0.5.
                int themeIndex = style - 34;
                Color themeColor = chart.alfk().rxw().anad(string.Concat(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), themeIndex));
                themeColor = chart.alfk().rxw().anab(themeColor, 0.5);
                themeColor = Color.FromArgb(255, themeColor);
                series.agxi().agyu(themeColor);
                ayhv(series.agxi(), 1);
            }

            if (series.agxy())
            {
                series.agxk().aewz().agyu(seriesColor);
                // Border levels follow the same ranges as the fill levels but with larger numbers:
                // 7, 9, 13 and 9.
                if (style <= 8)
                {
                    series.agxk().aewx(7);
                }
                else if (style <= 24)
                {
                    series.agxk().aewx(9);
                }
                else if (style <= 32)
                {
                    series.agxk().aewx(13);
                }
                else if (style <= 48)
                {
                    series.agxk().aewx(9);
                }
                series.agxk().__n6b86b273ff34fce19d6b804e(BorderDrawer.ayhk(series, colorIndex));
                int lineStyle = (int)series.agxk().__n4e07408562bedb8b60ce05c1();
                // Line styles 5, 6 and 8 get Color.Empty on aewy; every other line style takes the
                // series color.
                if (lineStyle == 5 || lineStyle == 6 || lineStyle == 8)
                {
                    series.agxk().aewy().__n5feceb66ffc86f38d952786c(Color.Empty);
                }
                else
                {
                    series.agxk().aewy().__n5feceb66ffc86f38d952786c(seriesColor);
                }
            }

            DataPointCollection points = series.agxm();
            // Requested with points.Count entries, so pointColors[pointIndex] stays in range for
            // the loop below.
            Color[] pointColors = chart.alfk().rxw().anab(style, points.Count);
            // Only these pie, doughnut, bar-of-pie and 3D pie kinds color points one by one when
            // there is more than one series.
            bool colorEachPoint = kind == TokenKind.PieOfPie
                || kind == TokenKind.PieExploded
                || kind == TokenKind.Doughnut
                || kind == TokenKind.DoughnutExploded
                || kind == TokenKind.BarOfPie
                || kind == TokenKind.Pie3DExploded
                || kind == TokenKind.Pie
                || kind == TokenKind.Pie3D;
            int pointCount = points.Count;
            for (int pointIndex = 0; pointIndex < pointCount; pointIndex++)
            {
                DataPoint2 point = points.GetPoint(pointIndex);
                // Null slots are skipped and keep whatever settings they already had.
                if (point == null)
                {
                    continue;
                }

                // Example: in a single-series chart with the series flag set, point 2 takes
                // pointColors[2] and border index 2. With the flag cleared it takes seriesColor
                // and colorIndex, matching the series itself.
                bool usePointColor = series.__nb17ef6d19c7a5b1ee83b907c() && (colorEachPoint || seriesCount == 1);
                Color pointColor = usePointColor ? pointColors[pointIndex] : seriesColor;
                int borderIndex = usePointColor ? pointIndex : colorIndex;
                point.__nd4735e3a265e16eee03f5971().__n5feceb66ffc86f38d952786c(pointColor);

                if (series.agxy())
                {
                    point.arsl().agyu(pointColor);
                    if (style <= 8)
                    {
                        ayhv(point.arsl(), 3);
                    }
                    else if (style <= 24)
                    {
                        ayhv(point.arsl(), 5);
                    }
                    else if (style <= 32)
                    {
                        ayhv(point.arsl(), 7);
                    }
                    else if (style <= 48)
                    {
                        ayhv(point.arsl(), 5);
                    }
                }
                else if (style >= 9 && style <= 16)
                {
                    point.arsl().agyu(Color.FromArgb(255, BlendColor(firstThemeColor)));
                    ayhv(point.arsl(), 1);
                }
                else if (style == 33)
                {
                    Color shade = chart.alfk().rxw().anac(secondThemeColor, 0.925);
                    shade = Color.FromArgb(255, shade);
                    point.arsl().agyu(shade);
                    ayhv(point.arsl(), 1);
                }
                else if (style == 34)
                {
                    Color tint = chart.alfk().rxw().anab(seriesColor, 0.5);
                    tint = Color.FromArgb(255, tint);
                    point.arsl().agyu(tint);
                    ayhv(point.arsl(), 1);
                }
                else if (style >= 35 && style <= 40)
                {
                    int themeIndex = style - 34;
                    Color themeColor = chart.alfk().rxw().anad(string.Concat(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), themeIndex));
                    themeColor = chart.alfk().rxw().anab(themeColor, 0.5);
                    themeColor = Color.FromArgb(255, themeColor);
                    point.arsl().agyu(themeColor);
                    ayhv(point.arsl(), 1);
                }

                // Without agxy() the point's arsj border part is never written, just as the
                // series' agxk part is skipped above.
                if (!series.agxy())
                {
                    continue;
                }

                point.arsj().aewz().agyu(pointColor);
                if (style <= 8)
                {
                    point.arsj().aewx(7);
                }
                else if (style <= 24)
                {
                    point.arsj().aewx(9);
                }
                else if (style <= 32)
                {
                    point.arsj().aewx(13);
                }
                else if (style <= 48)
                {
                    point.arsj().aewx(9);
                }
                // borderIndex follows the same choice as pointColor, so the border from
                // BorderDrawer.ayhk and the point's color come from the same index.
                point.arsj().__n6b86b273ff34fce19d6b804e(BorderDrawer.ayhk(series, borderIndex));
                int pointLineStyle = (int)point.arsj().__n4e07408562bedb8b60ce05c1();
                // Same rule as for the series: line styles 5, 6 and 8 clear aewy to Color.Empty,
                // and any other line style takes the point's color.
                if (pointLineStyle == 5 || pointLineStyle == 6 || pointLineStyle == 8)
                {
                    point.arsj().aewy().__n5feceb66ffc86f38d952786c(Color.Empty);
                }
                else
                {
                    point.arsj().aewy().__n5feceb66ffc86f38d952786c(pointColor);
                }
            }
        }
    }
}
