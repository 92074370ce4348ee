internal partial struct AxisLayout
{
    /// <summary>
    /// Gives every series in the context, and each non-null point of those series, its fill, line
    /// and marker colors. The choices depend on the context's __n8e460346e8391531988bbcb9() value.
    /// The method only writes to the series and point objects and returns nothing.
    /// </summary>
    internal static void FillGradientCells(LayoutContext context)
    {
        spr⃭ seriesList = context.ᜪ();
        int seriesCount = seriesList.Count;
        // The palette is built once for all series from the context value and a value read from
        // seriesList. Each series indexes it with its own colorIndex, so that index must fall
        // inside the array, or the lookup two lines below throws.
        System.Drawing.Color[] palette = context.ᜬ().ᜀ().ᜀ(context.__n8e460346e8391531988bbcb9(), seriesList.ᜎ());
        // primaryColor and secondaryColor are read through the same lookup with the same argument
        // expression. They are used only by the else-branch cases for values 9 to 16 and 33, in
        // both the series and the point passes.
        System.Drawing.Color primaryColor = context.ᜬ().ᜀ().ᜂ(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12));
        System.Drawing.Color secondaryColor = context.ᜬ().ᜀ().ᜂ(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12));
        // seriesCount is read once before the loop, so the bound stays fixed even if the list's
        // count changes while colors are being assigned.
        for (int seriesIndex = 0; seriesIndex < seriesCount; seriesIndex++)
        {
            DataSeries series = seriesList.ᜁ(seriesIndex);
            // colorIndex comes from the series itself, not from seriesIndex. Two series that
            // report the same index therefore get the same palette entry.
            int colorIndex = series.ᜪ();
            series.ᝇ();
            // Fill and line start as the same palette entry. borderColor copies the line color, so
            // later marker code, including the shared-color point branch, reuses this series
            // color.
            System.Drawing.Color fillColor = palette[colorIndex];
            System.Drawing.Color lineColor = palette[colorIndex];
            System.Drawing.Color borderColor = lineColor;
            series.ᜎ().ᜀ(fillColor);

            // When series.ᜐ() is true, the line gets the palette color and the width argument
            // comes from the context value: up to 8 gives 3, 9 to 24 gives 5, 25 to 32 gives 7,
            // and 33 to 48 gives 5. Above 48 no width call is made. For example, value 20 fails
            // the first test and passes the second, so the argument is 5.
            if (series.ᜐ())
            {
                series.ᜫ().ᜀ(lineColor);
                if (context.__n8e460346e8391531988bbcb9() <= 8)
                {
                    ᜀ(series.ᜫ(), 3);
                }
                else if (context.__n8e460346e8391531988bbcb9() <= 24)
                {
                    ᜀ(series.ᜫ(), 5);
                }
                else if (context.__n8e460346e8391531988bbcb9() <= 32)
                {
                    ᜀ(series.ᜫ(), 7);
                }
                else if (context.__n8e460346e8391531988bbcb9() <= 48)
                {
                    ᜀ(series.ᜫ(), 5);
                }
            }
            else
            {
                // Otherwise only the listed values replace the line: 9 to 16, 33, 34 and 35 to 40.
                // Each of them passes 1 as the width argument. Any other value (8 or less, 17 to
                // 32, 41 and above) leaves the line color and width as they were.
                if (context.__n8e460346e8391531988bbcb9() >= 9 && context.__n8e460346e8391531988bbcb9() <= 16)
                {
                    // FromArgb(255, c) keeps the red, green and blue of c and forces full opacity.
                    // Every color written to a line in these branches passes through it.
                    series.ᜫ().ᜀ(System.Drawing.Color.FromArgb(255, QuantizeColor(primaryColor)));
                    ᜀ(series.ᜫ(), 1);
                }
                else if (context.__n8e460346e8391531988bbcb9() == 33)
                {
                    // secondaryColor is passed to the helper with the factor 0.925, and the result
                    // is then made opaque.
                    System.Drawing.Color tinted = context.ᜬ().ᜀ().ᜀ(secondaryColor, 0.925);
                    tinted = System.Drawing.Color.FromArgb(255, tinted);
                    series.ᜫ().ᜀ(tinted);
                    ᜀ(series.ᜫ(), 1);
                }
                else if (context.__n8e460346e8391531988bbcb9() == 34)
                {
                    // The value-34 case works from the series lineColor with the factor 0.5, not
                    // from the fixed primary or secondary color.
                    System.Drawing.Color shaded = context.ᜬ().ᜀ().ᜁ(lineColor, 0.5);
                    shaded = System.Drawing.Color.FromArgb(255, shaded);
                    series.ᜫ().ᜀ(shaded);
                    ᜀ(series.ᜫ(), 1);
                }
                else if (context.__n8e460346e8391531988bbcb9() >= 35 && context.__n8e460346e8391531988bbcb9() <= 40)
                {
                    // For values 35 to 40, offset runs from 1 to 6 and is added to the integer
                    // from RecordTableEnumerator.b to pick another entry of the same lookup. For
                    // example, value 37 gives offset 3, and that color is then passed with 0.5 and
                    // made opaque.
                    int offset = context.__n8e460346e8391531988bbcb9() - 34;
                    System.Drawing.Color styleColor = context.ᜬ().ᜀ().ᜂ(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12) + offset);
                    styleColor = context.ᜬ().ᜀ().ᜁ(styleColor, 0.5);
                    styleColor = System.Drawing.Color.FromArgb(255, styleColor);
                    series.ᜫ().ᜀ(styleColor);
                    ᜀ(series.ᜫ(), 1);
                }
            }

            // Marker settings are written only when series.ᜐ() is true. The size steps 7, 9, 13
            // and 9 follow the same bands as the line widths, and above 48 the size is left
            // unchanged.
            if (series.ᜐ())
            {
                series.ozv().ᜃ().ᜀ(borderColor);
                if (context.__n8e460346e8391531988bbcb9() <= 8)
                {
                    series.ozv().ᜁ(7);
                }
                else if (context.__n8e460346e8391531988bbcb9() <= 24)
                {
                    series.ozv().ᜁ(9);
                }
                else if (context.__n8e460346e8391531988bbcb9() <= 32)
                {
                    series.ozv().ᜁ(13);
                }
                else if (context.__n8e460346e8391531988bbcb9() <= 48)
                {
                    series.ozv().ᜁ(9);
                }
                // The value from CellPainter.ᜀ(series, colorIndex) is assigned after the size. It
                // is then read back through ozv().ᜁ() as an int to decide the next color.
                series.ozv().ᜁ(CellPainter.ᜀ(series, colorIndex));
                int markerStyle = (int)series.ozv().ᜁ();
                // Marker style values 5, 6 and 8 get Color.Empty on ᜆ(); every other value gets
                // borderColor.
                if (markerStyle == 5 || markerStyle == 6 || markerStyle == 8)
                {
                    series.ozv().ᜆ().ᜀ(System.Drawing.Color.Empty);
                }
                else
                {
                    series.ozv().ᜆ().ᜀ(borderColor);
                }
            }

            // pointPalette is built separately for each series with paletteSize set to
            // points.Count. The pointIndex used below therefore never reaches the count that was
            // passed in.
            sprἢ points = series.ᜏ();
            int paletteSize = points.Count;
            System.Drawing.Color[] pointPalette = context.ᜬ().ᜀ().ᜀ(context.__n8e460346e8391531988bbcb9(), paletteSize);
            // varyColors is true when series.ᝇ() equals any of the eight listed spr‿ values, and
            // false for every other value.
            bool varyColors = series.ᝇ() == spr‿.ᜬ
                || series.ᝇ() == spr‿.ᜭ
                || series.ᝇ() == spr‿.ᜰ
                || series.ᝇ() == spr‿.ᜱ
                || series.ᝇ() == spr‿.ᜯ
                || series.ᝇ() == spr‿.ᜮ
                || series.ᝇ() == spr‿.ᜣ
                || series.ᝇ() == spr‿.ᜤ;

            // pointCount reads points.Count again. It matches paletteSize as long as the
            // collection is not changed in between.
            int pointCount = points.Count;
            for (int pointIndex = 0; pointIndex < pointCount; pointIndex++)
            {
                DataPoint point = points.ᜁ(pointIndex);
                // Null entries are skipped without writing anything, so the loop tolerates gaps in
                // the point list.
                if (point == null)
                {
                    continue;
                }

                // Per-point colors are used only when series.ᜣ() is true and either varyColors
                // holds or there is exactly one series. For example, a lone series with three
                // points takes pointPalette[0], [1] and [2] even when varyColors is false. With
                // two series and varyColors false, every point falls to the shared branch.
                if (series.ᜣ() && (varyColors || seriesCount == 1))
                {
                    System.Drawing.Color pointFill = pointPalette[pointIndex];
                    System.Drawing.Color pointLine = pointPalette[pointIndex];
                    System.Drawing.Color pointBorder = pointLine;
                    point.trf().ᜀ(pointFill);

                    // This uses the same value bands as the series block. The three copies of this
                    // ladder (series, per-point and shared) need to be kept in step when a band or
                    // width changes.
                    if (series.ᜐ())
                    {
                        point.ᜣ().ᜀ(pointLine);
                        if (context.__n8e460346e8391531988bbcb9() <= 8)
                        {
                            ᜀ(point.ᜣ(), 3);
                        }
                        else if (context.__n8e460346e8391531988bbcb9() <= 24)
                        {
                            ᜀ(point.ᜣ(), 5);
                        }
                        else if (context.__n8e460346e8391531988bbcb9() <= 32)
                        {
                            ᜀ(point.ᜣ(), 7);
                        }
                        else if (context.__n8e460346e8391531988bbcb9() <= 48)
                        {
                            ᜀ(point.ᜣ(), 5);
                        }
                    }
                    else
                    {
                        if (context.__n8e460346e8391531988bbcb9() >= 9 && context.__n8e460346e8391531988bbcb9() <= 16)
                        {
                            point.ᜣ().ᜀ(System.Drawing.Color.FromArgb(255, QuantizeColor(primaryColor)));
                            ᜀ(point.ᜣ(), 1);
                        }
                        else if (context.__n8e460346e8391531988bbcb9() == 33)
                        {
                            System.Drawing.Color tinted = context.ᜬ().ᜀ().ᜀ(secondaryColor, 0.925);
                            tinted = System.Drawing.Color.FromArgb(255, tinted);
                            point.ᜣ().ᜀ(tinted);
                            ᜀ(point.ᜣ(), 1);
                        }
                        else if (context.__n8e460346e8391531988bbcb9() == 34)
                        {
                            // Here the shaded color still comes from the series lineColor, not
                            // pointLine. In the value-34 case every point in this branch therefore
                            // gets the same line color.
                            System.Drawing.Color shaded = context.ᜬ().ᜀ().ᜁ(lineColor, 0.5);
                            shaded = System.Drawing.Color.FromArgb(255, shaded);
                            point.ᜣ().ᜀ(shaded);
                            ᜀ(point.ᜣ(), 1);
                        }
                        else if (context.__n8e460346e8391531988bbcb9() >= 35 && context.__n8e460346e8391531988bbcb9() <= 40)
                        {
                            int offset = context.__n8e460346e8391531988bbcb9() - 34;
                            System.Drawing.Color styleColor = context.ᜬ().ᜀ().ᜂ(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12) + offset);
                            styleColor = context.ᜬ().ᜀ().ᜁ(styleColor, 0.5);
                            styleColor = System.Drawing.Color.FromArgb(255, styleColor);
                            point.ᜣ().ᜀ(styleColor);
                            ᜀ(point.ᜣ(), 1);
                        }
                    }

                    if (series.ᜐ())
                    {
                        // The point's border uses pointBorder, its own palette entry, rather than
                        // the series borderColor.
                        point.ᜄ().ᜃ().ᜀ(pointBorder);
                        if (context.__n8e460346e8391531988bbcb9() <= 8)
                        {
                            point.ᜄ().ᜁ(7);
                        }
                        else if (context.__n8e460346e8391531988bbcb9() <= 24)
                        {
                            point.ᜄ().ᜁ(9);
                        }
                        else if (context.__n8e460346e8391531988bbcb9() <= 32)
                        {
                            point.ᜄ().ᜁ(13);
                        }
                        else if (context.__n8e460346e8391531988bbcb9() <= 48)
                        {
                            point.ᜄ().ᜁ(9);
                        }
                        // In this branch the marker style call is passed pointIndex. The series
                        // block and the shared branch pass colorIndex instead, so here the result
                        // can differ from point to point.
                        point.ᜄ().ᜁ(CellPainter.ᜀ(series, pointIndex));
                        int pointMarkerStyle = (int)point.ᜄ().ᜁ();
                        // The same rule as for the series applies: styles 5, 6 and 8 clear the ᜆ()
                        // color to Color.Empty, and all other styles take the point's border.
                        if (pointMarkerStyle == 5 || pointMarkerStyle == 6 || pointMarkerStyle == 8)
                        {
                            point.ᜄ().ᜆ().ᜀ(System.Drawing.Color.Empty);
                        }
                        else
                        {
                            point.ᜄ().ᜆ().ᜀ(pointBorder);
                        }
                    }
                }
                else
                {
                    // In the shared branch, each point receives the series fillColor, lineColor
                    // and borderColor. Its colors then match the series it belongs to, point by
                    // point.
                    point.trf().ᜀ(fillColor);

                    if (series.ᜐ())
                    {
                        point.ᜣ().ᜀ(lineColor);
                        if (context.__n8e460346e8391531988bbcb9() <= 8)
                        {
                            ᜀ(point.ᜣ(), 3);
                        }
                        else if (context.__n8e460346e8391531988bbcb9() <= 24)
                        {
                            ᜀ(point.ᜣ(), 5);
                        }
                        else if (context.__n8e460346e8391531988bbcb9() <= 32)
                        {
                            ᜀ(point.ᜣ(), 7);
                        }
                        else if (context.__n8e460346e8391531988bbcb9() <= 48)
                        {
                            ᜀ(point.ᜣ(), 5);
                        }
                    }
                    else
                    {
                        // Only values 9 to 16, 33, 34 and 35 to 40 write a line color here,
                        // matching the series else-branch. Other values leave the point's line
                        // untouched.
                        if (context.__n8e460346e8391531988bbcb9() >= 9 && context.__n8e460346e8391531988bbcb9() <= 16)
                        {
                            point.ᜣ().ᜀ(System.Drawing.Color.FromArgb(255, QuantizeColor(primaryColor)));
                            ᜀ(point.ᜣ(), 1);
                        }
                        else if (context.__n8e460346e8391531988bbcb9() == 33)
                        {
                            System.Drawing.Color tinted = context.ᜬ().ᜀ().ᜀ(secondaryColor, 0.925);
                            tinted = System.Drawing.Color.FromArgb(255, tinted);
                            point.ᜣ().ᜀ(tinted);
                            ᜀ(point.ᜣ(), 1);
                        }
                        else if (context.__n8e460346e8391531988bbcb9() == 34)
                        {
                            System.Drawing.Color shaded = context.ᜬ().ᜀ().ᜁ(lineColor, 0.5);
                            shaded = System.Drawing.Color.FromArgb(255, shaded);
                            point.ᜣ().ᜀ(shaded);
                            ᜀ(point.ᜣ(), 1);
                        }
                        else if (context.__n8e460346e8391531988bbcb9() >= 35 && context.__n8e460346e8391531988bbcb9() <= 40)
                        {
                            int offset = context.__n8e460346e8391531988bbcb9() - 34;
                            System.Drawing.Color styleColor = context.ᜬ().ᜀ().ᜂ(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12) + offset);
                            styleColor = context.ᜬ().ᜀ().ᜁ(styleColor, 0.5);
                            styleColor = System.Drawing.Color.FromArgb(255, styleColor);
                            point.ᜣ().ᜀ(styleColor);
                            ᜀ(point.ᜣ(), 1);
                        }
                    }

                    if (series.ᜐ())
                    {
                        point.ᜄ().ᜃ().ᜀ(borderColor);
                        if (context.__n8e460346e8391531988bbcb9() <= 8)
                        {
                            point.ᜄ().ᜁ(7);
                        }
                        else if (context.__n8e460346e8391531988bbcb9() <= 24)
                        {
                            point.ᜄ().ᜁ(9);
                        }
                        else if (context.__n8e460346e8391531988bbcb9() <= 32)
                        {
                            point.ᜄ().ᜁ(13);
                        }
                        else if (context.__n8e460346e8391531988bbcb9() <= 48)
                        {
                            point.ᜄ().ᜁ(9);
                        }
                        // Passing colorIndex here gives each point the same marker style argument
                        // as its series.
                        point.ᜄ().ᜁ(CellPainter.ᜀ(series, colorIndex));
                        int pointMarkerStyle = (int)point.ᜄ().ᜁ();
                        if (pointMarkerStyle == 5 || pointMarkerStyle == 6 || pointMarkerStyle == 8)
                        {
                            point.ᜄ().ᜆ().ᜀ(System.Drawing.Color.Empty);
                        }
                        else
                        {
                            point.ᜄ().ᜆ().ᜀ(borderColor);
                        }
                    }
                }
            }
        }
    }
}
