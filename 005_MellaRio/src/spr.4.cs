/*
 * Sets chart colors, line settings and marker settings on every series in a DataSeriesSource, then
 * on each series' data points. One style number, read repeatedly from
 * _data.__n8e460346e8391531988bbcb9(), picks every value through fixed thresholds. ApplyCellStyles
 * builds a palette for the series list and walks the series in order. Each series gets a palette
 * fill, then either a palette line or a computed shade, then marker settings. Its points then take
 * either colors from their own palette or the series' colors, using the same thresholds.
 */
using System.Drawing;

internal partial struct sprᵣ
{
    /// <summary>
    /// Nothing is returned; all results are written into the series and point objects reached
    /// through _data.ᜪ(). Each series is finished, points included, before the next one starts.
    /// </summary>
    internal static void ApplyCellStyles(DataSeriesSource _data)
    {
        // Every RecordTableEnumerator.b call in this method uses this same key, so the base,
        // accent and offset colors are all read from the same table with one key.
        int stringKey = 15;
        spr⃫ items = _data.ᜪ();
        int itemCount = items.Count;
        // The palette is built from the style number and items.ᜎ(). It is indexed by each series'
        // item.ᜪ() value, not by the loop counter, so that value must stay below the array length
        // or the lookup throws IndexOutOfRangeException.
        Color[] itemColors = _data.ᜬ().ᜀ().ᜀ(_data.__n8e460346e8391531988bbcb9(), items.ᜎ());
        // baseColor is used only for style numbers 9 to 16, through BalanceColor. accentColor is
        // used only for style 33, through the 0.925 shade.
        Color baseColor = _data.ᜬ().ᜀ().ᜂ(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey));
        Color accentColor = _data.ᜬ().ᜀ().ᜂ(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey));

        for (int col = 0; col < itemCount; col++)
        {
            ChartData item = items.ᜁ(col);
            int colorIndex = item.ᜪ();
            item.ᝇ();
            Color fillColor = itemColors[colorIndex];
            // Fill, line and marker all start from the same palette entry, so a series with
            // colorIndex 2 uses itemColors[2] for all three.
            Color lineColor = itemColors[colorIndex];
            Color markerColor = lineColor;
            item.ᜎ().ᜀ(fillColor);

            // When item.ᜐ() is true, the line takes the palette color unchanged. Otherwise it gets
            // a derived shade, or nothing at all.
            if (item.ᜐ())
            {
                item.ᜫ().ᜀ(lineColor);
                // Thresholds: 8 or less gives 3, 9 to 24 gives 5, 25 to 32 gives 7, 33 to 48 gives
                // 5, and above 48 SetColumnWidth is not called. For example, style 20 fails the
                // first test and passes the second, giving 5.
                if (_data.__n8e460346e8391531988bbcb9() <= 8)
                {
                    SetColumnWidth(item.ᜫ(), 3);
                }
                else if (_data.__n8e460346e8391531988bbcb9() <= 24)
                {
                    SetColumnWidth(item.ᜫ(), 5);
                }
                else if (_data.__n8e460346e8391531988bbcb9() <= 32)
                {
                    SetColumnWidth(item.ᜫ(), 7);
                }
                else if (_data.__n8e460346e8391531988bbcb9() <= 48)
                {
                    SetColumnWidth(item.ᜫ(), 5);
                }
            }
            else
            {
                // Outside the range 9 to 16, only styles 33 and 34 set anything here. Style 20 on
                // this path leaves the line color untouched.
                if (_data.__n8e460346e8391531988bbcb9() < 9 || _data.__n8e460346e8391531988bbcb9() > 16)
                {
                    if (_data.__n8e460346e8391531988bbcb9() == 33)
                    {
                        Color shade = _data.ᜬ().ᜀ().ᜀ(accentColor, 0.925);
                        // FromArgb(0xff, shade) keeps the shade's RGB but forces it fully opaque,
                        // whatever alpha the shade calculation returned.
                        shade = Color.FromArgb(0xff, shade);
                        item.ᜫ().ᜀ(shade);
                        SetColumnWidth(item.ᜫ(), 1);
                    }
                    else if (_data.__n8e460346e8391531988bbcb9() == 34)
                    {
                        // Style 34 derives its shade from the series' own palette color with
                        // factor 0.5, through ᜁ rather than the ᜀ used for style 33.
                        Color shade = _data.ᜬ().ᜀ().ᜁ(lineColor, 0.5);
                        shade = Color.FromArgb(0xff, shade);
                        item.ᜫ().ᜀ(shade);
                        SetColumnWidth(item.ᜫ(), 1);
                    }
                }
                else
                {
                    // Styles 9 to 16 all share one opaque color derived from baseColor, so series
                    // on this path are not told apart by line color.
                    item.ᜫ().ᜀ(Color.FromArgb(0xff, BalanceColor(baseColor)));
                    SetColumnWidth(item.ᜫ(), 1);
                }

                // This check is separate from the one above. Styles 35 to 40 are above 16 and are
                // neither 33 nor 34, so that block sets nothing for them and only this block
                // applies.
                if (_data.__n8e460346e8391531988bbcb9() >= 35 && _data.__n8e460346e8391531988bbcb9() <= 40)
                {
                    // offset runs from 1 to 6. For example, style 37 gives 37 - 34 = 3, which is
                    // combined with the b(...) result before the ᜂ lookup.
                    int offset = _data.__n8e460346e8391531988bbcb9() - 34;
                    Color shade = _data.ᜬ().ᜀ().ᜂ(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey) + offset);
                    shade = _data.ᜬ().ᜀ().ᜁ(shade, 0.5);
                    shade = Color.FromArgb(0xff, shade);
                    item.ᜫ().ᜀ(shade);
                    SetColumnWidth(item.ᜫ(), 1);
                }
            }

            // Marker settings are applied only to series with item.ᜐ() true. Sizes follow the same
            // thresholds as the line values: 7, 9, 13, then 9, and nothing above 48.
            if (item.ᜐ())
            {
                item.oyj().ᜃ().ᜀ(markerColor);
                if (_data.__n8e460346e8391531988bbcb9() <= 8)
                {
                    item.oyj().ᜁ(7);
                }
                else if (_data.__n8e460346e8391531988bbcb9() <= 24)
                {
                    item.oyj().ᜁ(9);
                }
                else if (_data.__n8e460346e8391531988bbcb9() <= 32)
                {
                    item.oyj().ᜁ(13);
                }
                else if (_data.__n8e460346e8391531988bbcb9() <= 48)
                {
                    item.oyj().ᜁ(9);
                }
                // Placement for the series is computed from its colorIndex, not its position in
                // the list.
                item.oyj().ᜁ(LayoutHelper.GetLabelPlacement(item, colorIndex));
                int styleType = (int)item.oyj().ᜁ();
                // The cast value read back decides the second marker color: 5, 6 or 8 clear it to
                // Color.Empty, and any other value gets the marker color.
                if (styleType == 5 || styleType == 6 || styleType == 8)
                {
                    item.oyj().ᜆ().ᜀ(Color.Empty);
                }
                else
                {
                    item.oyj().ᜆ().ᜀ(markerColor);
                }
            }

            sprἤ rowFields = item.ᜏ();
            int rowFieldCount = rowFields.Count;
            // This second palette has one color per point and uses the same style number. It is
            // read only when points are colored individually.
            Color[] color_temps = _data.ᜬ().ᜀ().ᜀ(_data.__n8e460346e8391531988bbcb9(), rowFieldCount);
            bool varyColors = false;
            // varyColors is true only for these eight TokenKind values. Any other kind falls back
            // to the series' colors unless it is the only series.
            if (item.ᝇ() == TokenKind.Automatic2 || item.ᝇ() == TokenKind.ᜭ || item.ᝇ() == TokenKind.ᜰ
                || item.ᝇ() == TokenKind.ᜱ || item.ᝇ() == TokenKind.ᜯ || item.ᝇ() == TokenKind.ᜮ
                || item.ᝇ() == TokenKind.Image2 || item.ᝇ() == TokenKind.Chart)
            {
                varyColors = true;
            }

            // This is the same count the per-point palette was built with, so color_temps[row]
            // stays in range for every row.
            int pointCount = rowFields.Count;
            for (int row = 0; row < pointCount; row++)
            {
                DataPoint rowField_temp = rowFields.ᜁ(row);
                // Null entries are skipped and receive no fill, line or marker settings.
                if (rowField_temp == null)
                {
                    continue;
                }

                // Example: a single series with four points, whose kind is not in the list, still
                // gets color_temps[0] to color_temps[3] on its points, because itemCount == 1.
                if (item.ᜣ() && (varyColors || itemCount == 1))
                {
                    Color pointFill = color_temps[row];
                    Color pointLine = color_temps[row];
                    Color pointMarker = pointLine;
                    rowField_temp.tpt().ᜀ(pointFill);

                    if (item.ᜐ())
                    {
                        // This block repeats the series line rules, but the line color comes from
                        // the point's own palette entry.
                        rowField_temp.ᜣ().ᜀ(pointLine);
                        if (_data.__n8e460346e8391531988bbcb9() <= 8)
                        {
                            SetColumnWidth(rowField_temp.ᜣ(), 3);
                        }
                        else if (_data.__n8e460346e8391531988bbcb9() <= 24)
                        {
                            SetColumnWidth(rowField_temp.ᜣ(), 5);
                        }
                        else if (_data.__n8e460346e8391531988bbcb9() <= 32)
                        {
                            SetColumnWidth(rowField_temp.ᜣ(), 7);
                        }
                        else if (_data.__n8e460346e8391531988bbcb9() <= 48)
                        {
                            SetColumnWidth(rowField_temp.ᜣ(), 5);
                        }
                    }
                    else
                    {
                        if (_data.__n8e460346e8391531988bbcb9() < 9 || _data.__n8e460346e8391531988bbcb9() > 16)
                        {
                            if (_data.__n8e460346e8391531988bbcb9() == 33)
                            {
                                Color shade = _data.ᜬ().ᜀ().ᜀ(accentColor, 0.925);
                                shade = Color.FromArgb(0xff, shade);
                                rowField_temp.ᜣ().ᜀ(shade);
                                SetColumnWidth(rowField_temp.ᜣ(), 1);
                            }
                            else if (_data.__n8e460346e8391531988bbcb9() == 34)
                            {
                                // Style 34 still shades the series' lineColor here, not pointLine,
                                // so points whose fills differ share this line shade.
                                Color shade = _data.ᜬ().ᜀ().ᜁ(lineColor, 0.5);
                                shade = Color.FromArgb(0xff, shade);
                                rowField_temp.ᜣ().ᜀ(shade);
                                SetColumnWidth(rowField_temp.ᜣ(), 1);
                            }
                        }
                        else
                        {
                            rowField_temp.ᜣ().ᜀ(Color.FromArgb(0xff, BalanceColor(baseColor)));
                            SetColumnWidth(rowField_temp.ᜣ(), 1);
                        }

                        if (_data.__n8e460346e8391531988bbcb9() >= 35 && _data.__n8e460346e8391531988bbcb9() <= 40)
                        {
                            int offset = _data.__n8e460346e8391531988bbcb9() - 34;
                            // Same offset rule as for the series: styles 35 to 40 map to offsets 1
                            // to 6.
                            Color shade = _data.ᜬ().ᜀ().ᜂ(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey) + offset);
                            shade = _data.ᜬ().ᜀ().ᜁ(shade, 0.5);
                            shade = Color.FromArgb(0xff, shade);
                            rowField_temp.ᜣ().ᜀ(shade);
                            SetColumnWidth(rowField_temp.ᜣ(), 1);
                        }
                    }

                    if (item.ᜐ())
                    {
                        // Point markers follow the same size thresholds as the series marker,
                        // colored with this point's palette entry.
                        rowField_temp.ᜄ().ᜃ().ᜀ(pointMarker);
                        if (_data.__n8e460346e8391531988bbcb9() <= 8)
                        {
                            rowField_temp.ᜄ().ᜁ(7);
                        }
                        else if (_data.__n8e460346e8391531988bbcb9() <= 24)
                        {
                            rowField_temp.ᜄ().ᜁ(9);
                        }
                        else if (_data.__n8e460346e8391531988bbcb9() <= 32)
                        {
                            rowField_temp.ᜄ().ᜁ(13);
                        }
                        else if (_data.__n8e460346e8391531988bbcb9() <= 48)
                        {
                            rowField_temp.ᜄ().ᜁ(9);
                        }
                        // Placement here is keyed by the point's row index, not by the series
                        // colorIndex used in the shared-color branch below.
                        rowField_temp.ᜄ().ᜁ(LayoutHelper.GetLabelPlacement(item, row));
                        int dataField = (int)rowField_temp.ᜄ().ᜁ();
                        if (dataField == 5 || dataField == 6 || dataField == 8)
                        {
                            rowField_temp.ᜄ().ᜆ().ᜀ(Color.Empty);
                        }
                        else
                        {
                            rowField_temp.ᜄ().ᜆ().ᜀ(pointMarker);
                        }
                    }
                }
                else
                {
                    // In this branch every point repeats the series fill, line and marker values.
                    // The points then match the series exactly apart from any placement-dependent
                    // marker color.
                    rowField_temp.tpt().ᜀ(fillColor);

                    if (item.ᜐ())
                    {
                        rowField_temp.ᜣ().ᜀ(lineColor);
                        if (_data.__n8e460346e8391531988bbcb9() <= 8)
                        {
                            SetColumnWidth(rowField_temp.ᜣ(), 3);
                        }
                        else if (_data.__n8e460346e8391531988bbcb9() <= 24)
                        {
                            SetColumnWidth(rowField_temp.ᜣ(), 5);
                        }
                        else if (_data.__n8e460346e8391531988bbcb9() <= 32)
                        {
                            SetColumnWidth(rowField_temp.ᜣ(), 7);
                        }
                        else if (_data.__n8e460346e8391531988bbcb9() <= 48)
                        {
                            SetColumnWidth(rowField_temp.ᜣ(), 5);
                        }
                    }
                    else
                    {
                        if (_data.__n8e460346e8391531988bbcb9() < 9 || _data.__n8e460346e8391531988bbcb9() > 16)
                        {
                            if (_data.__n8e460346e8391531988bbcb9() == 33)
                            {
                                Color shade = _data.ᜬ().ᜀ().ᜀ(accentColor, 0.925);
                                shade = Color.FromArgb(0xff, shade);
                                rowField_temp.ᜣ().ᜀ(shade);
                                SetColumnWidth(rowField_temp.ᜣ(), 1);
                            }
                            else if (_data.__n8e460346e8391531988bbcb9() == 34)
                            {
                                Color shade = _data.ᜬ().ᜀ().ᜁ(lineColor, 0.5);
                                shade = Color.FromArgb(0xff, shade);
                                rowField_temp.ᜣ().ᜀ(shade);
                                SetColumnWidth(rowField_temp.ᜣ(), 1);
                            }
                        }
                        else
                        {
                            rowField_temp.ᜣ().ᜀ(Color.FromArgb(0xff, BalanceColor(baseColor)));
                            SetColumnWidth(rowField_temp.ᜣ(), 1);
                        }

                        if (_data.__n8e460346e8391531988bbcb9() >= 35 && _data.__n8e460346e8391531988bbcb9() <= 40)
                        {
                            int offset = _data.__n8e460346e8391531988bbcb9() - 34;
                            Color shade = _data.ᜬ().ᜀ().ᜂ(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey) + offset);
                            shade = _data.ᜬ().ᜀ().ᜁ(shade, 0.5);
                            shade = Color.FromArgb(0xff, shade);
                            rowField_temp.ᜣ().ᜀ(shade);
                            SetColumnWidth(rowField_temp.ᜣ(), 1);
                        }
                    }

                    if (item.ᜐ())
                    {
                        rowField_temp.ᜄ().ᜃ().ᜀ(markerColor);
                        if (_data.__n8e460346e8391531988bbcb9() <= 8)
                        {
                            rowField_temp.ᜄ().ᜁ(7);
                        }
                        else if (_data.__n8e460346e8391531988bbcb9() <= 24)
                        {
                            rowField_temp.ᜄ().ᜁ(9);
                        }
                        else if (_data.__n8e460346e8391531988bbcb9() <= 32)
                        {
                            rowField_temp.ᜄ().ᜁ(13);
                        }
                        else if (_data.__n8e460346e8391531988bbcb9() <= 48)
                        {
                            rowField_temp.ᜄ().ᜁ(9);
                        }
                        // The placement key is the series colorIndex, so all points of a series on
                        // this path receive the same placement.
                        rowField_temp.ᜄ().ᜁ(LayoutHelper.GetLabelPlacement(item, colorIndex));
                        int dataField = (int)rowField_temp.ᜄ().ᜁ();
                        if (dataField == 5 || dataField == 6 || dataField == 8)
                        {
                            rowField_temp.ᜄ().ᜆ().ᜀ(Color.Empty);
                        }
                        else
                        {
                            rowField_temp.ᜄ().ᜆ().ᜀ(markerColor);
                        }
                    }
                }
            }
        }
    }
}
