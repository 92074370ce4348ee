/*
 * Gives each series of a chart, and each of its data points, default colors and style values. One
 * palette comes from the model's style number and the series count, and each series also gets a
 * palette sized to its point count. The style number then picks, through fixed ranges, the numbers
 * and derived colors written into the avkf/amhz and avkh/amhx formats. The avku() check on the
 * series decides which of two paths the series and its points take. Points either take their own
 * palette entry (pie and doughnut types, or a lone series) or repeat the series settings.
 */
using System.Drawing;
using Spire.Presentation.Collections;
using Spire.Presentation.Converter.Cells.Charts.Interface.Enums;

internal partial struct AxisLabelLayout
{
    /// <summary>
    /// Works in place on the series and points reached from model.aggy() and returns nothing. The
    /// style number from model.__nf5ca38f748a1d6eaf726b8a4() is read again at each branch rather
    /// than cached. Every tier below therefore assumes that value does not change while the method
    /// runs.
    /// </summary>
    internal static void ApplySeriesColors(ChartModel model)
    {
        // This key is passed to TextLineFormatCollection.b every time a palette color is looked up
        // by key. The shade lookups for styles 35 to 40 add an index to the value b returns.
        int stringKey = 13;
        ChartBuilder chart = model.aggy();
        // The count is taken once, before the loop. The check on a lone series further down
        // compares against this value, not against chart.Count at the time.
        int seriesCount = chart.Count;
        // The palette has one entry per palette slot, sized by chart.avme(). Each series indexes
        // it with its own color index, so that index must fall inside the array or the lookup
        // throws.
        Color[] seriesColors = model.__ne629fa6598d732768f7c726b().ajrg().axrh(model.__nf5ca38f748a1d6eaf726b8a4(), chart.avme());
        // The color used for styles 9 to 16, after BalanceColorChannels and forcing alpha to 255.
        Color baseColor = model.__ne629fa6598d732768f7c726b().ajrg().axrk(TextLineFormatCollection.b("", stringKey));
        // The color used for style 33, darkened through axri with a factor of 0.925.
        Color accentColor = model.__ne629fa6598d732768f7c726b().ajrg().axrk(TextLineFormatCollection.b("", stringKey));
        for (int seriesIndex = 0; seriesIndex < chart.Count; seriesIndex++)
        {
            ChartSeries2 series = chart.avlr(seriesIndex);
            // The series' own color index picks its palette entry. It is also passed to
            // ChartLayout.fdq for the series marker and for the markers of points that repeat the
            // series settings.
            int colorIndex = series.__n5feceb66ffc86f38d952786c();
            series.__n8527a891e224136950ff32ca();
            // Fill and outline take the same palette entry. They are split into separate locals so
            // the later per-point branches can tell which role each color plays.
            Color fillColor = seriesColors[colorIndex];
            Color seriesColor = seriesColors[colorIndex];
            Color lineColor = seriesColor;
            // The series fill is always overwritten with the palette color, whatever was set
            // before.
            series.avkg().__n5feceb66ffc86f38d952786c(fillColor);

            // On the avku() path the avkf format gets the series color and a number chosen by the
            // style tier. On the other path it gets a color derived from the style.
            if (series.avku())
            {
                series.avkf().tcw(seriesColor);
                // The style tiers run as follows: up to 8 gives 3, 9 to 24 gives 5, 25 to 32 gives
                // 7, and 33 to 48 gives 5. Above 48 no number is set, and the format keeps its
                // earlier value. For example, style 20 fails the first test and passes the second,
                // so it gets 5.
                if (model.__nf5ca38f748a1d6eaf726b8a4() <= 8)
                {
                    SetNumericValue(series.avkf(), 3);
                }
                else if (model.__nf5ca38f748a1d6eaf726b8a4() <= 24)
                {
                    SetNumericValue(series.avkf(), 5);
                }
                else if (model.__nf5ca38f748a1d6eaf726b8a4() <= 32)
                {
                    SetNumericValue(series.avkf(), 7);
                }
                else if (model.__nf5ca38f748a1d6eaf726b8a4() <= 48)
                {
                    SetNumericValue(series.avkf(), 5);
                }
            }
            else
            {
                // Styles 9 to 16 go to the else branch. Outside that range, only 33 and 34 set a
                // color here. Every other style leaves avkf untouched, unless the 35 to 40 block
                // below sets it.
                if (model.__nf5ca38f748a1d6eaf726b8a4() < 9 || model.__nf5ca38f748a1d6eaf726b8a4() > 16)
                {
                    if (model.__nf5ca38f748a1d6eaf726b8a4() == 33)
                    {
                        // FromArgb(255, c) keeps the RGB of the derived color but makes it fully
                        // opaque, whatever alpha axri returned.
                        Color darkened = model.__ne629fa6598d732768f7c726b().ajrg().axri(accentColor, 0.925);
                        darkened = Color.FromArgb(255, darkened);
                        series.avkf().tcw(darkened);
                        SetNumericValue(series.avkf(), 1);
                    }
                    else if (model.__nf5ca38f748a1d6eaf726b8a4() == 34)
                    {
                        // Style 34 passes the series' own palette color through axrh with 0.5,
                        // then forces it opaque.
                        Color faded = model.__ne629fa6598d732768f7c726b().ajrg().axrh(seriesColor, 0.5);
                        faded = Color.FromArgb(255, faded);
                        series.avkf().tcw(faded);
                        SetNumericValue(series.avkf(), 1);
                    }
                }
                else
                {
                    // Styles 9 to 16 ignore the palette. They all share one color built from
                    // baseColor, so every series gets the same avkf color.
                    series.avkf().tcw(Color.FromArgb(255, BalanceColorChannels(baseColor)));
                    SetNumericValue(series.avkf(), 1);
                }

                // Styles 35 to 40 always reach this point, because they are above 16 and are
                // neither 33 nor 34. Their shade is written here, and the number 1 goes with it.
                if (model.__nf5ca38f748a1d6eaf726b8a4() >= 35 && model.__nf5ca38f748a1d6eaf726b8a4() <= 40)
                {
                    // The shade index maps style 35 to 1 and style 40 to 6. For example, style 37
                    // gives 3, so the color is looked up with the key from b plus 3.
                    int shadeIndex = model.__nf5ca38f748a1d6eaf726b8a4() - 34;
                    Color shade = model.__ne629fa6598d732768f7c726b().ajrg().axrk(TextLineFormatCollection.b("", stringKey) + shadeIndex);
                    shade = model.__ne629fa6598d732768f7c726b().ajrg().axrh(shade, 0.5);
                    shade = Color.FromArgb(255, shade);
                    series.avkf().tcw(shade);
                    SetNumericValue(series.avkf(), 1);
                }
            }

            // Only avku() series get the avkh block. Its atgu value follows the same style ranges
            // as above, but with 7, 9, 13 and 9. Styles above 48 again leave it unchanged.
            if (series.avku())
            {
                series.avkh().atgw().tcw(lineColor);
                if (model.__nf5ca38f748a1d6eaf726b8a4() <= 8)
                {
                    series.avkh().atgu(7);
                }
                else if (model.__nf5ca38f748a1d6eaf726b8a4() <= 24)
                {
                    series.avkh().atgu(9);
                }
                else if (model.__nf5ca38f748a1d6eaf726b8a4() <= 32)
                {
                    series.avkh().atgu(13);
                }
                else if (model.__nf5ca38f748a1d6eaf726b8a4() <= 48)
                {
                    series.avkh().atgu(9);
                }
                // ChartLayout.fdq is given the series and its color index, and its result is
                // stored on avkh. The kind is read back immediately after, so it reflects what fdq
                // produced.
                series.avkh().__n6b86b273ff34fce19d6b804e(ChartLayout.fdq(series, colorIndex));
                int lineKind = (int)series.avkh().__n4e07408562bedb8b60ce05c1();
                // For kinds 5, 6 and 8 the atgv color is set to Color.Empty; for every other kind
                // it gets the outline color.
                if (lineKind == 5 || lineKind == 6 || lineKind == 8)
                {
                    series.avkh().atgv().__n5feceb66ffc86f38d952786c(Color.Empty);
                }
                else
                {
                    series.avkh().atgv().__n5feceb66ffc86f38d952786c(lineColor);
                }
            }

            // A second palette is built from the same style number, with one entry per point. Pie
            // and doughnut charts can then color each slice separately.
            DataPointCollection2 points = series.avkj();
            int pointCount = points.Count;
            Color[] pointColors = model.__ne629fa6598d732768f7c726b().ajrg().axrh(model.__nf5ca38f748a1d6eaf726b8a4(), pointCount);
            bool varyByPoint = false;
            // Only these eight pie and doughnut types color each point separately. Other types do
            // so only when the chart holds a single series.
            if (series.__n8527a891e224136950ff32ca() == ChartType_Chart.Pie
                || series.__n8527a891e224136950ff32ca() == ChartType_Chart.Pie3D
                || series.__n8527a891e224136950ff32ca() == ChartType_Chart.Pie3DExploded
                || series.__n8527a891e224136950ff32ca() == ChartType_Chart.PieBar
                || series.__n8527a891e224136950ff32ca() == ChartType_Chart.PieExploded
                || series.__n8527a891e224136950ff32ca() == ChartType_Chart.PiePie
                || series.__n8527a891e224136950ff32ca() == ChartType_Chart.Doughnut
                || series.__n8527a891e224136950ff32ca() == ChartType_Chart.DoughnutExploded)
            {
                varyByPoint = true;
            }

            // Points are visited by position. A null entry is skipped but still uses up its index,
            // so the palette entries stay lined up with point positions.
            for (int pointIndex = 0; pointIndex < points.Count; pointIndex++)
            {
                DataPoint point = points.aeoa(pointIndex);
                if (point == null)
                {
                    continue;
                }

                // Per-point coloring needs both the series flag and either a pie-type chart or a
                // lone series. Otherwise, the point copies the series look in the else branch.
                if (series.__nb17ef6d19c7a5b1ee83b907c() && (varyByPoint || seriesCount == 1))
                {
                    Color pointFill = pointColors[pointIndex];
                    Color pointColor = pointColors[pointIndex];
                    Color pointLineColor = pointColor;
                    // An existing point fill is kept. Only a point whose fill is still Color.Empty
                    // gets its palette color.
                    if (point.amhy().__n4e07408562bedb8b60ce05c1() == Color.Empty)
                    {
                        point.amhy().__n5feceb66ffc86f38d952786c(pointFill);
                    }

                    // This repeats the series tiers, using the point's palette color and the
                    // point's amhz format. Style 34, however, still derives its color from
                    // seriesColor, not from pointColor.
                    if (series.avku())
                    {
                        point.amhz().tcw(pointColor);
                        if (model.__nf5ca38f748a1d6eaf726b8a4() <= 8)
                        {
                            SetNumericValue(point.amhz(), 3);
                        }
                        else if (model.__nf5ca38f748a1d6eaf726b8a4() <= 24)
                        {
                            SetNumericValue(point.amhz(), 5);
                        }
                        else if (model.__nf5ca38f748a1d6eaf726b8a4() <= 32)
                        {
                            SetNumericValue(point.amhz(), 7);
                        }
                        else if (model.__nf5ca38f748a1d6eaf726b8a4() <= 48)
                        {
                            SetNumericValue(point.amhz(), 5);
                        }
                    }
                    else
                    {
                        if (model.__nf5ca38f748a1d6eaf726b8a4() < 9 || model.__nf5ca38f748a1d6eaf726b8a4() > 16)
                        {
                            if (model.__nf5ca38f748a1d6eaf726b8a4() == 33)
                            {
                                Color darkened = model.__ne629fa6598d732768f7c726b().ajrg().axri(accentColor, 0.925);
                                darkened = Color.FromArgb(255, darkened);
                                point.amhz().tcw(darkened);
                                SetNumericValue(point.amhz(), 1);
                            }
                            else if (model.__nf5ca38f748a1d6eaf726b8a4() == 34)
                            {
                                Color faded = model.__ne629fa6598d732768f7c726b().ajrg().axrh(seriesColor, 0.5);
                                faded = Color.FromArgb(255, faded);
                                point.amhz().tcw(faded);
                                SetNumericValue(point.amhz(), 1);
                            }
                        }
                        else
                        {
                            point.amhz().tcw(Color.FromArgb(255, BalanceColorChannels(baseColor)));
                            SetNumericValue(point.amhz(), 1);
                        }

                        if (model.__nf5ca38f748a1d6eaf726b8a4() >= 35 && model.__nf5ca38f748a1d6eaf726b8a4() <= 40)
                        {
                            int shadeIndex = model.__nf5ca38f748a1d6eaf726b8a4() - 34;
                            Color shade = model.__ne629fa6598d732768f7c726b().ajrg().axrk(TextLineFormatCollection.b("", stringKey) + shadeIndex);
                            shade = model.__ne629fa6598d732768f7c726b().ajrg().axrh(shade, 0.5);
                            shade = Color.FromArgb(255, shade);
                            point.amhz().tcw(shade);
                            SetNumericValue(point.amhz(), 1);
                        }
                    }

                    if (series.avku())
                    {
                        point.amhx().atgw().tcw(pointLineColor);
                        if (model.__nf5ca38f748a1d6eaf726b8a4() <= 8)
                        {
                            point.amhx().atgu(7);
                        }
                        else if (model.__nf5ca38f748a1d6eaf726b8a4() <= 24)
                        {
                            point.amhx().atgu(9);
                        }
                        else if (model.__nf5ca38f748a1d6eaf726b8a4() <= 32)
                        {
                            point.amhx().atgu(13);
                        }
                        else if (model.__nf5ca38f748a1d6eaf726b8a4() <= 48)
                        {
                            point.amhx().atgu(9);
                        }
                        // Here fdq gets the point's position rather than the series color index,
                        // so each marker can differ along the series.
                        point.amhx().__n6b86b273ff34fce19d6b804e(ChartLayout.fdq(series, pointIndex));
                        int pointLineKind = (int)point.amhx().__n4e07408562bedb8b60ce05c1();
                        if (pointLineKind == 5 || pointLineKind == 6 || pointLineKind == 8)
                        {
                            point.amhx().atgv().__n5feceb66ffc86f38d952786c(Color.Empty);
                        }
                        else
                        {
                            point.amhx().atgv().__n5feceb66ffc86f38d952786c(pointLineColor);
                        }
                    }
                }
                else
                {
                    // Unlike the per-point branch, the fill here is written even when the point
                    // already has one, so the series fill always wins.
                    point.amhy().__n5feceb66ffc86f38d952786c(fillColor);

                    if (series.avku())
                    {
                        point.amhz().tcw(seriesColor);
                        if (model.__nf5ca38f748a1d6eaf726b8a4() <= 8)
                        {
                            SetNumericValue(point.amhz(), 3);
                        }
                        else if (model.__nf5ca38f748a1d6eaf726b8a4() <= 24)
                        {
                            SetNumericValue(point.amhz(), 5);
                        }
                        else if (model.__nf5ca38f748a1d6eaf726b8a4() <= 32)
                        {
                            SetNumericValue(point.amhz(), 7);
                        }
                        else if (model.__nf5ca38f748a1d6eaf726b8a4() <= 48)
                        {
                            SetNumericValue(point.amhz(), 5);
                        }
                    }
                    else
                    {
                        if (model.__nf5ca38f748a1d6eaf726b8a4() < 9 || model.__nf5ca38f748a1d6eaf726b8a4() > 16)
                        {
                            if (model.__nf5ca38f748a1d6eaf726b8a4() == 33)
                            {
                                Color darkened = model.__ne629fa6598d732768f7c726b().ajrg().axri(accentColor, 0.925);
                                darkened = Color.FromArgb(255, darkened);
                                point.amhz().tcw(darkened);
                                SetNumericValue(point.amhz(), 1);
                            }
                            else if (model.__nf5ca38f748a1d6eaf726b8a4() == 34)
                            {
                                Color faded = model.__ne629fa6598d732768f7c726b().ajrg().axrh(seriesColor, 0.5);
                                faded = Color.FromArgb(255, faded);
                                point.amhz().tcw(faded);
                                SetNumericValue(point.amhz(), 1);
                            }
                        }
                        else
                        {
                            point.amhz().tcw(Color.FromArgb(255, BalanceColorChannels(baseColor)));
                            SetNumericValue(point.amhz(), 1);
                        }

                        if (model.__nf5ca38f748a1d6eaf726b8a4() >= 35 && model.__nf5ca38f748a1d6eaf726b8a4() <= 40)
                        {
                            int shadeIndex = model.__nf5ca38f748a1d6eaf726b8a4() - 34;
                            Color shade = model.__ne629fa6598d732768f7c726b().ajrg().axrk(TextLineFormatCollection.b("", stringKey) + shadeIndex);
                            shade = model.__ne629fa6598d732768f7c726b().ajrg().axrh(shade, 0.5);
                            shade = Color.FromArgb(255, shade);
                            point.amhz().tcw(shade);
                            SetNumericValue(point.amhz(), 1);
                        }
                    }

                    if (series.avku())
                    {
                        point.amhx().atgw().tcw(lineColor);
                        if (model.__nf5ca38f748a1d6eaf726b8a4() <= 8)
                        {
                            point.amhx().atgu(7);
                        }
                        else if (model.__nf5ca38f748a1d6eaf726b8a4() <= 24)
                        {
                            point.amhx().atgu(9);
                        }
                        else if (model.__nf5ca38f748a1d6eaf726b8a4() <= 32)
                        {
                            point.amhx().atgu(13);
                        }
                        else if (model.__nf5ca38f748a1d6eaf726b8a4() <= 48)
                        {
                            point.amhx().atgu(9);
                        }
                        // Points that copy the series use the series color index with fdq, so all
                        // their markers match the series marker.
                        point.amhx().__n6b86b273ff34fce19d6b804e(ChartLayout.fdq(series, colorIndex));
                        int markerLineKind = (int)point.amhx().__n4e07408562bedb8b60ce05c1();
                        if (markerLineKind == 5 || markerLineKind == 6 || markerLineKind == 8)
                        {
                            point.amhx().atgv().__n5feceb66ffc86f38d952786c(Color.Empty);
                        }
                        else
                        {
                            point.amhx().atgv().__n5feceb66ffc86f38d952786c(lineColor);
                        }

                        // A series value is copied to the point only when it is a number and
                        // strictly positive. NaN, zero and negative values leave the point's own
                        // value as it was.
                        if (!double.IsNaN(series.__n2c624232cdd221771294dfbb().__n6b86b273ff34fce19d6b804e().__n6b86b273ff34fce19d6b804e().__n5feceb66ffc86f38d952786c())
                            && series.__n2c624232cdd221771294dfbb().__n6b86b273ff34fce19d6b804e().__n6b86b273ff34fce19d6b804e().__n5feceb66ffc86f38d952786c() > 0d)
                        {
                            // The cast through float rounds the value to single precision before
                            // it is stored back as a double. The point can therefore differ from
                            // the series in the low digits.
                            point.__n7902699be42c8a8e46fbbb45().__n6b86b273ff34fce19d6b804e().__n6b86b273ff34fce19d6b804e().__n5feceb66ffc86f38d952786c((double)(float)series.__n2c624232cdd221771294dfbb().__n6b86b273ff34fce19d6b804e().__n6b86b273ff34fce19d6b804e().__n5feceb66ffc86f38d952786c());
                        }
                    }
                }
            }
        }
    }
}
