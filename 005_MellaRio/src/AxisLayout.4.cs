/*
 * Applies a numbered chart style's colors to every series in a worksheet and to each of its data
 * points. A palette sized for the series is fetched once, and each series takes the entry at its
 * own index. When agwn() is true, the series gets that color plus a scale and line weight that
 * depend on the style; otherwise, styles with a plain fill get the color computed by
 * TryGetPlainFillColor. Points repeat the same steps with a second palette sized by point count.
 */
using System.Drawing;

internal partial struct AxisLayout
{
    internal static void ApplyStyleColors(Worksheet3 owner)
    {
        SeriesList seriesList = owner.aldq();
        int seriesCount = seriesList.Count;
        int style = owner.__n785f3ec7eb32f30b90cd0fcf();
        // The palette is indexed by each series' own index rather than by the loop counter g, so
        // every series index must be below the length this returns.
        Color[] seriesColors = owner.aldz().rwm().amyq(style, seriesList.ovq());
        // Both theme colors are fetched once before the loop, because TryGetPlainFillColor needs
        // them for styles 9 to 16 and style 33 on every series and point.
        Color themeColor1 = owner.aldz().rwm().amys(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16));
        Color themeColor2 = owner.aldz().rwm().amys(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16));

        for (int g = 0; g < seriesCount; g++)
        {
            DataSeries series = seriesList.ovd(g);
            int index = series.__n5feceb66ffc86f38d952786c();
            Color seriesColor = seriesColors[index];
            Color plainColor;

            series.agvy().__n5feceb66ffc86f38d952786c(seriesColor);
            if (series.agwn())
            {
                series.agvx().agxj(seriesColor);
                // A scale of 0, returned for styles above 48, leaves the existing scale as it was.
                int scale = GetMarkerScale(style);
                if (scale > 0)
                {
                    SetColumnScale(series.agvx(), scale);
                }
            }
            else if (TryGetPlainFillColor(owner, style, seriesColor, themeColor1, themeColor2, out plainColor))
            {
                series.agvx().agxj(plainColor);
                // A plain fill always resets the scale to 1, whatever the style.
                SetColumnScale(series.agvx(), 1);
            }

            if (series.agwn())
            {
                series.agvz().aevo().agxj(seriesColor);
                int weight = GetLineWeightCode(style);
                if (weight > 0)
                {
                    series.agvz().aevm(weight);
                }
                series.agvz().__n6b86b273ff34fce19d6b804e(BoundsHelper.ayfx(series, index));
                int lineKind = (int)series.agvz().__n4e07408562bedb8b60ce05c1();
                // Line kinds 5, 6 and 8 get Color.Empty on aevn() instead of the series color.
                if (lineKind == 5 || lineKind == 6 || lineKind == 8)
                {
                    series.agvz().aevn().__n5feceb66ffc86f38d952786c(Color.Empty);
                }
                else
                {
                    series.agvz().aevn().__n5feceb66ffc86f38d952786c(seriesColor);
                }
            }

            CellList2 points = series.agwb();
            // The palette is fetched again for each series, sized by that series' point count.
            Color[] pointColors = owner.aldz().rwm().amyq(style, points.Count);
            TokenKind kind = series.__n8527a891e224136950ff32ca();
            // Only these eight token kinds let points keep their own palette entries when the
            // chart has more than one series.
            bool varyColors = kind == (TokenKind)44 || kind == (TokenKind)45 || kind == (TokenKind)48
                || kind == (TokenKind)49 || kind == (TokenKind)47 || kind == (TokenKind)46
                || kind == (TokenKind)35 || kind == (TokenKind)36;

            int pointCount = points.Count;
            for (int id = 0; id < pointCount; id++)
            {
                DataPoint point = points.hik(id);
                if (point == null)
                {
                    continue;
                }

                // For example, with two series of kind 44 and the flag set, point 3 takes
                // pointColors[3] and bounds index 3. With an unlisted kind, the point falls back
                // to the series color and index unless it is the only series.
                bool ownColor = series.__nb17ef6d19c7a5b1ee83b907c() && (varyColors || seriesCount == 1);
                Color pointColor = ownColor ? pointColors[id] : seriesColor;
                int boundsIndex = ownColor ? id : index;

                point.__nd4735e3a265e16eee03f5971().__n5feceb66ffc86f38d952786c(pointColor);
                if (series.agwn())
                {
                    point.arra().agxj(pointColor);
                    int scale = GetMarkerScale(style);
                    if (scale > 0)
                    {
                        SetColumnScale(point.arra(), scale);
                    }
                }
                else if (TryGetPlainFillColor(owner, style, seriesColor, themeColor1, themeColor2, out plainColor))
                {
                    point.arra().agxj(plainColor);
                    SetColumnScale(point.arra(), 1);
                }

                // Points of a series where agwn() is false get no line settings.
                if (!series.agwn())
                {
                    continue;
                }

                point.arqy().aevo().agxj(pointColor);
                int pointWeight = GetLineWeightCode(style);
                if (pointWeight > 0)
                {
                    point.arqy().aevm(pointWeight);
                }
                point.arqy().__n6b86b273ff34fce19d6b804e(BoundsHelper.ayfx(series, boundsIndex));
                int pointLineKind = (int)point.arqy().__n4e07408562bedb8b60ce05c1();
                if (pointLineKind == 5 || pointLineKind == 6 || pointLineKind == 8)
                {
                    point.arqy().aevn().__n5feceb66ffc86f38d952786c(Color.Empty);
                }
                else
                {
                    point.arqy().aevn().__n5feceb66ffc86f38d952786c(pointColor);
                }
            }
        }
    }

    /// <summary>
    /// For example, style 20 returns 5, style 30 returns 7 and style 50 returns 0. Styles up to 8,
    /// including zero or negative values, return 3.
    /// </summary>
    private static int GetMarkerScale(int style)
    {
        if (style <= 8)
        {
            return 3;
        }
        if (style <= 24)
        {
            return 5;
        }
        if (style <= 32)
        {
            return 7;
        }
        if (style <= 48)
        {
            return 5;
        }
        return 0;
    }

    /// <summary>
    /// This uses the same style bands as GetMarkerScale, and 0 tells the callers to skip aevm.
    /// </summary>
    private static int GetLineWeightCode(int style)
    {
        if (style <= 8)
        {
            return 7;
        }
        if (style <= 24)
        {
            return 9;
        }
        if (style <= 32)
        {
            return 13;
        }
        if (style <= 48)
        {
            return 9;
        }
        return 0;
    }

    /// <summary>
    /// Returns false with Color.Empty for any style outside 9 to 16, 33, 34 and 35 to 40, so the
    /// callers leave the fill untouched.
    /// </summary>
    private static bool TryGetPlainFillColor(Worksheet3 owner, int style, Color baseColor, Color themeColor1, Color themeColor2, out Color color)
    {
        if (style >= 9 && style <= 16)
        {
            color = QuantizeColor(themeColor1);
        }
        else if (style == 33)
        {
            color = owner.aldz().rwm().amyr(themeColor2, 0.925);
        }
        else if (style == 34)
        {
            color = owner.aldz().rwm().amyq(baseColor, 0.5);
        }
        else if (style >= 35 && style <= 40)
        {
            // Appends style minus 34 to the key, so styles 35 to 40 give suffixes 1 to 6, then
            // blends the looked-up color through amyq with 0.5.
            color = owner.aldz().rwm().amys(string.Concat((object)MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16), (object)(style - 34)));
            color = owner.aldz().rwm().amyq(color, 0.5);
        }
        else
        {
            color = Color.Empty;
            return false;
        }

        // Every successful branch has its alpha forced to 255, so the resulting fill is opaque.
        color = Color.FromArgb(255, color);
        return true;
    }
}
