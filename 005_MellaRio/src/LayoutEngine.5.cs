/*
 * Assigns fill, line and marker colours to every series of a plot area and to each data point in
 * those series. A palette is built once per series list from plotArea.alep().rxb() and the plot
 * area's __n785f3ec7eb32f30b90cd0fcf() value. Each series takes its palette entry by its own
 * colour index. The same value then selects one of several line schemes, split by whether
 * series.agxd() is true. Points either get their own palette entry, for pie and doughnut kinds or
 * single-series charts, or copy the series colours, so points are always handled after their
 * series.
 */
using System.Drawing;

internal partial struct LayoutEngine
{
    /// <summary>
    /// Only the plot area is read. All results are written into the series, point and marker
    /// objects it reaches, and nothing is returned.
    /// </summary>
    internal static void PaintGradientCells(PlotArea2 plotArea)
    {
        // key is passed unchanged to every RecordTableEnumerator.b call below, so each of those
        // calls gets the same arguments.
        int key = 11;
        SeriesCollection2 seriesList = plotArea.aleg();
        int seriesCount = seriesList.Count;
        // The series palette is requested once, outside the loop, so every series draws from the
        // same array; colours differ only by each series' colour index.
        Color[] seriesColors = plotArea.alep().rxb().amzg(plotArea.__n785f3ec7eb32f30b90cd0fcf(), seriesList.owf());
        // darkColor and lightColor are resolved once here and reused for every series and point in
        // the non-agxd branches.
        Color darkColor = plotArea.alep().rxb().amzi(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
        Color lightColor = plotArea.alep().rxb().amzi(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
        for (int seriesIndex = 0; seriesIndex < seriesCount; seriesIndex++)
        {
            Series2 series = seriesList.ovs(seriesIndex);
            // colorIndex selects this series' palette entry and is later passed to
            // LayoutHelper.GetMarkerKind. It must be a valid index into seriesColors or the array
            // access throws.
            int colorIndex = series.__n5feceb66ffc86f38d952786c();
            series.__n8527a891e224136950ff32ca();
            Color fillColor = seriesColors[colorIndex];
            Color baseColor = seriesColors[colorIndex];
            // fillColor, baseColor and lineColor are kept for the whole series iteration because
            // the non-varying point branch at the bottom copies them onto each point.
            Color lineColor = baseColor;
            series.agwo().__n5feceb66ffc86f38d952786c(fillColor);

            // With agxd() true, the line takes the palette colour and the
            // __n785f3ec7eb32f30b90cd0fcf() value picks the ayha argument: up to 8 gives 3, 9–24
            // gives 5, 25–32 gives 7 and 33–48 gives 5. For example, 20 falls into the second test
            // and passes 5. Above 48, ayha is not called.
            if (series.agxd())
            {
                series.agwn().agxz(baseColor);
                if (plotArea.__n785f3ec7eb32f30b90cd0fcf() <= 8)
                {
                    ayha(series.agwn(), 3);
                }
                else if (plotArea.__n785f3ec7eb32f30b90cd0fcf() <= 24)
                {
                    ayha(series.agwn(), 5);
                }
                else if (plotArea.__n785f3ec7eb32f30b90cd0fcf() <= 32)
                {
                    ayha(series.agwn(), 7);
                }
                else if (plotArea.__n785f3ec7eb32f30b90cd0fcf() <= 48)
                {
                    ayha(series.agwn(), 5);
                }
            }
            else
            {
                // With agxd() false, the line colour depends on the __n785f3ec7eb32f30b90cd0fcf()
                // value. 9–16 uses ComputeBalancedColor of darkColor, 33 uses amzh on lightColor
                // with 0.925, 34 uses amzg on the series colour with 0.5, and 35–40 uses an accent
                // colour. Each of these passes 1 to ayha. Values 1–8, 17–32 and above 40 match
                // none of them and leave the line untouched.
                if (plotArea.__n785f3ec7eb32f30b90cd0fcf() >= 9 && plotArea.__n785f3ec7eb32f30b90cd0fcf() <= 16)
                {
                    series.agwn().agxz(Color.FromArgb(255, ComputeBalancedColor(darkColor)));
                    ayha(series.agwn(), 1);
                }
                else if (plotArea.__n785f3ec7eb32f30b90cd0fcf() == 33)
                {
                    Color lighter = plotArea.alep().rxb().amzh(lightColor, 0.925);
                    // Color.FromArgb(255, c) keeps c's RGB and forces full alpha, so any alpha
                    // that amzh produced is dropped. The same wrapping is used after every colour
                    // transform in this method.
                    lighter = Color.FromArgb(255, lighter);
                    series.agwn().agxz(lighter);
                    ayha(series.agwn(), 1);
                }
                else if (plotArea.__n785f3ec7eb32f30b90cd0fcf() == 34)
                {
                    Color darker = plotArea.alep().rxb().amzg(baseColor, 0.5);
                    darker = Color.FromArgb(255, darker);
                    series.agwn().agxz(darker);
                    ayha(series.agwn(), 1);
                }
                // This is a separate if rather than another else-if. It still cannot overlap the
                // chain above, because that chain only matches 9–16, 33 and 34.
                if (plotArea.__n785f3ec7eb32f30b90cd0fcf() >= 35 && plotArea.__n785f3ec7eb32f30b90cd0fcf() <= 40)
                {
                    // accent runs from 1 to 6 across the 35–40 range; for example, 38 gives 4. It
                    // is added to the value from RecordTableEnumerator.b before amzi resolves it,
                    // and the result is then passed through amzg with 0.5.
                    int accent = plotArea.__n785f3ec7eb32f30b90cd0fcf() - 34;
                    Color accentColor = plotArea.alep().rxb().amzi(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key) + accent);
                    accentColor = plotArea.alep().rxb().amzg(accentColor, 0.5);
                    accentColor = Color.FromArgb(255, accentColor);
                    series.agwn().agxz(accentColor);
                    ayha(series.agwn(), 1);
                }
            }

            // Markers are configured only when agxd() is true. Their size argument to aewc follows
            // the same bands as ayha: 7, 9, 13 and 9, with no call above 48.
            if (series.agxd())
            {
                series.agwp().aewe().agxz(lineColor);
                if (plotArea.__n785f3ec7eb32f30b90cd0fcf() <= 8)
                {
                    series.agwp().aewc(7);
                }
                else if (plotArea.__n785f3ec7eb32f30b90cd0fcf() <= 24)
                {
                    series.agwp().aewc(9);
                }
                else if (plotArea.__n785f3ec7eb32f30b90cd0fcf() <= 32)
                {
                    series.agwp().aewc(13);
                }
                else if (plotArea.__n785f3ec7eb32f30b90cd0fcf() <= 48)
                {
                    series.agwp().aewc(9);
                }
                // The marker kind is assigned first and then read back as an int, so the fill
                // decision below uses the value actually stored.
                series.agwp().__n6b86b273ff34fce19d6b804e(LayoutHelper.GetMarkerKind(series, colorIndex));
                int markerKind = (int)series.agwp().__n4e07408562bedb8b60ce05c1();
                // Marker kinds 5, 6 and 8 get Color.Empty as their aewd fill; every other kind is
                // filled with the line colour.
                if (markerKind == 5 || markerKind == 6 || markerKind == 8)
                {
                    series.agwp().aewd().__n5feceb66ffc86f38d952786c(Color.Empty);
                }
                else
                {
                    series.agwp().aewd().__n5feceb66ffc86f38d952786c(lineColor);
                }
            }

            DataPointList points = series.agwr();
            int pointColorCount = points.Count;
            // The per-point palette is sized to the point count, so pointColors[pointIndex] below
            // stays in range for every index the loop visits.
            Color[] pointColors = plotArea.alep().rxb().amzg(plotArea.__n785f3ec7eb32f30b90cd0fcf(), pointColorCount);
            // varyColors is true only for the eight pie, bar-of-pie, pie-of-pie and doughnut token
            // kinds listed here.
            bool varyColors = series.__n8527a891e224136950ff32ca() == TokenKind.Pie
                || series.__n8527a891e224136950ff32ca() == TokenKind.Pie3D
                || series.__n8527a891e224136950ff32ca() == TokenKind.Pie3DExploded
                || series.__n8527a891e224136950ff32ca() == TokenKind.BarOfPie
                || series.__n8527a891e224136950ff32ca() == TokenKind.PieExploded
                || series.__n8527a891e224136950ff32ca() == TokenKind.PieOfPie
                || series.__n8527a891e224136950ff32ca() == TokenKind.Doughnut
                || series.__n8527a891e224136950ff32ca() == TokenKind.DoughnutExploded;

            int pointCount = points.Count;
            for (int pointIndex = 0; pointIndex < pointCount; pointIndex++)
            {
                DataPoint2 point = points.hiz(pointIndex);
                // Null entries in the point list are skipped, so such slots keep no colour
                // settings from this method.
                if (point == null)
                {
                    continue;
                }

                // Points get their own palette colour only when the series'
                // __nb17ef6d19c7a5b1ee83b907c() flag is set and either the chart kind varies
                // colours or there is just one series. With two series of a line kind, for
                // example, every point falls through to the else branch and copies the series
                // colours.
                if (series.__nb17ef6d19c7a5b1ee83b907c() && (varyColors || seriesCount == 1))
                {
                    // In this branch the fill, border and marker colours come from the point's own
                    // palette entry instead of the series entry.
                    Color pointFill = pointColors[pointIndex];
                    Color pointBase = pointColors[pointIndex];
                    Color pointLine = pointBase;
                    point.__nd4735e3a265e16eee03f5971().__n5feceb66ffc86f38d952786c(pointFill);

                    // The line-weight bands match the series block above: up to 8 gives 3, 9–24
                    // gives 5, 25–32 gives 7 and 33–48 gives 5.
                    if (series.agxd())
                    {
                        point.arrq().agxz(pointBase);
                        if (plotArea.__n785f3ec7eb32f30b90cd0fcf() <= 8)
                        {
                            ayha(point.arrq(), 3);
                        }
                        else if (plotArea.__n785f3ec7eb32f30b90cd0fcf() <= 24)
                        {
                            ayha(point.arrq(), 5);
                        }
                        else if (plotArea.__n785f3ec7eb32f30b90cd0fcf() <= 32)
                        {
                            ayha(point.arrq(), 7);
                        }
                        else if (plotArea.__n785f3ec7eb32f30b90cd0fcf() <= 48)
                        {
                            ayha(point.arrq(), 5);
                        }
                    }
                    else
                    {
                        // These colour cases repeat the series rules for 9–16, 33, 34 and 35–40,
                        // applied to the point's arrq() object.
                        if (plotArea.__n785f3ec7eb32f30b90cd0fcf() >= 9 && plotArea.__n785f3ec7eb32f30b90cd0fcf() <= 16)
                        {
                            point.arrq().agxz(Color.FromArgb(255, ComputeBalancedColor(darkColor)));
                            ayha(point.arrq(), 1);
                        }
                        else if (plotArea.__n785f3ec7eb32f30b90cd0fcf() == 33)
                        {
                            Color lighter = plotArea.alep().rxb().amzh(lightColor, 0.925);
                            lighter = Color.FromArgb(255, lighter);
                            point.arrq().agxz(lighter);
                            ayha(point.arrq(), 1);
                        }
                        else if (plotArea.__n785f3ec7eb32f30b90cd0fcf() == 34)
                        {
                            Color darker = plotArea.alep().rxb().amzg(baseColor, 0.5);
                            darker = Color.FromArgb(255, darker);
                            point.arrq().agxz(darker);
                            ayha(point.arrq(), 1);
                        }
                        if (plotArea.__n785f3ec7eb32f30b90cd0fcf() >= 35 && plotArea.__n785f3ec7eb32f30b90cd0fcf() <= 40)
                        {
                            int accent = plotArea.__n785f3ec7eb32f30b90cd0fcf() - 34;
                            Color accentColor = plotArea.alep().rxb().amzi(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key) + accent);
                            accentColor = plotArea.alep().rxb().amzg(accentColor, 0.5);
                            accentColor = Color.FromArgb(255, accentColor);
                            point.arrq().agxz(accentColor);
                            ayha(point.arrq(), 1);
                        }
                    }

                    // Point markers reuse the series size bands and the rule that kinds 5, 6 and 8
                    // get an empty fill.
                    if (series.agxd())
                    {
                        point.arro().aewe().agxz(pointLine);
                        if (plotArea.__n785f3ec7eb32f30b90cd0fcf() <= 8)
                        {
                            point.arro().aewc(7);
                        }
                        else if (plotArea.__n785f3ec7eb32f30b90cd0fcf() <= 24)
                        {
                            point.arro().aewc(9);
                        }
                        else if (plotArea.__n785f3ec7eb32f30b90cd0fcf() <= 32)
                        {
                            point.arro().aewc(13);
                        }
                        else if (plotArea.__n785f3ec7eb32f30b90cd0fcf() <= 48)
                        {
                            point.arro().aewc(9);
                        }
                        // Here the marker kind is chosen from pointIndex rather than colorIndex,
                        // so marker kinds can vary across the points of a varying series.
                        point.arro().__n6b86b273ff34fce19d6b804e(LayoutHelper.GetMarkerKind(series, pointIndex));
                        int markerKind = (int)point.arro().__n4e07408562bedb8b60ce05c1();
                        if (markerKind == 5 || markerKind == 6 || markerKind == 8)
                        {
                            point.arro().aewd().__n5feceb66ffc86f38d952786c(Color.Empty);
                        }
                        else
                        {
                            point.arro().aewd().__n5feceb66ffc86f38d952786c(pointLine);
                        }
                    }
                }
                else
                {
                    // In the non-varying path every point gets the series fillColor, so all points
                    // of the series share one fill.
                    point.__nd4735e3a265e16eee03f5971().__n5feceb66ffc86f38d952786c(fillColor);

                    // The line rules below are the series rules again, applied to each point with
                    // the series' baseColor.
                    if (series.agxd())
                    {
                        point.arrq().agxz(baseColor);
                        if (plotArea.__n785f3ec7eb32f30b90cd0fcf() <= 8)
                        {
                            ayha(point.arrq(), 3);
                        }
                        else if (plotArea.__n785f3ec7eb32f30b90cd0fcf() <= 24)
                        {
                            ayha(point.arrq(), 5);
                        }
                        else if (plotArea.__n785f3ec7eb32f30b90cd0fcf() <= 32)
                        {
                            ayha(point.arrq(), 7);
                        }
                        else if (plotArea.__n785f3ec7eb32f30b90cd0fcf() <= 48)
                        {
                            ayha(point.arrq(), 5);
                        }
                    }
                    else
                    {
                        if (plotArea.__n785f3ec7eb32f30b90cd0fcf() >= 9 && plotArea.__n785f3ec7eb32f30b90cd0fcf() <= 16)
                        {
                            point.arrq().agxz(Color.FromArgb(255, ComputeBalancedColor(darkColor)));
                            ayha(point.arrq(), 1);
                        }
                        else if (plotArea.__n785f3ec7eb32f30b90cd0fcf() == 33)
                        {
                            Color lighter = plotArea.alep().rxb().amzh(lightColor, 0.925);
                            lighter = Color.FromArgb(255, lighter);
                            point.arrq().agxz(lighter);
                            ayha(point.arrq(), 1);
                        }
                        else if (plotArea.__n785f3ec7eb32f30b90cd0fcf() == 34)
                        {
                            Color darker = plotArea.alep().rxb().amzg(baseColor, 0.5);
                            darker = Color.FromArgb(255, darker);
                            point.arrq().agxz(darker);
                            ayha(point.arrq(), 1);
                        }
                        if (plotArea.__n785f3ec7eb32f30b90cd0fcf() >= 35 && plotArea.__n785f3ec7eb32f30b90cd0fcf() <= 40)
                        {
                            int accent = plotArea.__n785f3ec7eb32f30b90cd0fcf() - 34;
                            Color accentColor = plotArea.alep().rxb().amzi(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key) + accent);
                            accentColor = plotArea.alep().rxb().amzg(accentColor, 0.5);
                            accentColor = Color.FromArgb(255, accentColor);
                            point.arrq().agxz(accentColor);
                            ayha(point.arrq(), 1);
                        }
                    }

                    // Point markers here use lineColor and the same size bands as the series
                    // markers.
                    if (series.agxd())
                    {
                        point.arro().aewe().agxz(lineColor);
                        if (plotArea.__n785f3ec7eb32f30b90cd0fcf() <= 8)
                        {
                            point.arro().aewc(7);
                        }
                        else if (plotArea.__n785f3ec7eb32f30b90cd0fcf() <= 24)
                        {
                            point.arro().aewc(9);
                        }
                        else if (plotArea.__n785f3ec7eb32f30b90cd0fcf() <= 32)
                        {
                            point.arro().aewc(13);
                        }
                        else if (plotArea.__n785f3ec7eb32f30b90cd0fcf() <= 48)
                        {
                            point.arro().aewc(9);
                        }
                        // Passing colorIndex gives every point the same marker kind as its series,
                        // unlike the varying branch, which passes pointIndex.
                        point.arro().__n6b86b273ff34fce19d6b804e(LayoutHelper.GetMarkerKind(series, colorIndex));
                        int markerKind = (int)point.arro().__n4e07408562bedb8b60ce05c1();
                        if (markerKind == 5 || markerKind == 6 || markerKind == 8)
                        {
                            point.arro().aewd().__n5feceb66ffc86f38d952786c(Color.Empty);
                        }
                        else
                        {
                            point.arro().aewd().__n5feceb66ffc86f38d952786c(lineColor);
                        }
                    }
                }
            }
        }
    }
}
