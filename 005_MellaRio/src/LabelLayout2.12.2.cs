/*
 * Measures the space a set of chart axis labels needs and writes the results back onto the
 * ValueRange it is given. MeasureCellText first rules out cases that give a zero size. It then
 * takes corner or leader points from the chart model, derives a step per label and the slope of
 * the axis, and measures the labels with TextMeasurer using one of three sizing strategies chosen
 * by the style. Two of those strategies retry in a loop, either raising an integer setting on
 * textBox or shrinking a ratio until the text fits. The sizes of label groups are then added, and
 * the width, height and end overhangs are stored in textBox fields before the size is returned.
 * The method changes textBox and its style while it measures, so a later call may start from
 * different settings.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct LabelLayout2
{
    /// <summary>
    /// 自适应计算文本框的大小
    /// </summary>
    /// <returns>返回文本框的大小</returns>
    internal static Size MeasureCellText(RenderContext book, ValueRange textBox, Rectangle textRect, int disWidth, bool disScaleFactor, DataSeries xlsSheetImpl)
    {
        // ArrayList.Clone makes a shallow copy, so the list the loops walk belongs to this method,
        // while the label objects themselves stay shared.
        ArrayList labels = (ArrayList)textBox.oym.Clone();
        TextStyle style = textBox.ozm();
        // Each guard below returns an empty size before anything is measured: when this textBox
        // check is false, when the layout mode is Hidden, when there are no labels, or when
        // MathHelper2.ayiw rejects the target rectangle.
        if (!textBox.__n19581e27de7ced00ff1ce50b())
        {
            return new Size(0, 0);
        }
        if (textBox.__n6f4b6612125fb3a0daecd279() == LayoutMode2.Hidden)
        {
            return new Size(0, 0);
        }
        if (labels.Count == 0)
        {
            return new Size(0, 0);
        }
        if (MathHelper2.ayiw(textRect))
        {
            return new Size(0, 0);
        }

        ChartModel2 xf = textBox.ozg();
        ValueRange range = xf.ahbz();
        // Measuring stops when the value from xf is negative and either the two range values are
        // equal or the mode is not Custom; a negative value only goes on under Custom with
        // differing range values.
        bool sameSize = range.__nf5ca38f748a1d6eaf726b8a4() == range.__n4b227777d4dd1fc61c6f884f();
        if (xf.__n59e19706d51d39f66711c265() < 0 && (sameSize || textBox.__n6f4b6612125fb3a0daecd279() != LayoutMode2.Custom))
        {
            return new Size(0, 0);
        }

        bool corner;
        PointF[] pointf;
        // A zero from ozh selects the corner path; every later corner test depends on this choice,
        // including the slot count, the date handling, the series styling and the group sizes.
        if (textBox.ozh() == 0)
        {
            corner = true;
            pointf = ChartLabelLayout.ComputeLabelCorners(xf);
        }
        else
        {
            corner = false;
            pointf = ChartLabelLayout.ComputeLeaderPoints(xf);
        }

        bool isDate = false;
        // On the corner path with a Date scale kind, two textBox settings are forced to false and
        // 1 before measuring, and the slot count below switches to counting years.
        if (corner && textBox.__n4e07408562bedb8b60ce05c1() == ScaleKind2.Date)
        {
            isDate = true;
            textBox.__ne7f6c011776e8db7cd330b54(false);
            textBox.__n6b86b273ff34fce19d6b804e(1);
        }
        // flat is true when the first two points share a Y coordinate, so the axis line is
        // horizontal; it decides which box dimension gets a fixed share of textRect.
        bool flat = pointf[0].Y == pointf[1].Y;

        // count splits the axis length into slots. Example: disWidth 5 gives 5 slots when between
        // is true and 4 otherwise; disWidth 1 without between gives 0, which is raised to 1 so the
        // step division below has a non-zero divisor.
        int count = 0;
        if (corner)
        {
            bool between = textBox.__n5feceb66ffc86f38d952786c() || xf.__ne29c9c180c6279b0b02abd6a();
            if (isDate)
            {
                // start and end come from the same xf object and are truncated to int before
                // CountYearsBetween counts across them with the scale and another xf value.
                int start = (int)xf.__n4a44dc15364204a80fe80e90().__nb17ef6d19c7a5b1ee83b907c();
                int end = (int)xf.__n4a44dc15364204a80fe80e90().__nf5ca38f748a1d6eaf726b8a4();
                ScaleInfo scale = textBox.__nd4735e3a265e16eee03f5971();
                if (between)
                {
                    // Adding one gives an extra slot when between is true, the same way the
                    // non-date path keeps disWidth slots instead of disWidth minus one.
                    count = CountYearsBetween(scale, start, end, textBox.ozg().__n7a61b53701befdae0eeeffae()) + 1;
                }
                else
                {
                    count = CountYearsBetween(scale, start, end, textBox.ozg().__n7a61b53701befdae0eeeffae());
                    if (count == 0)
                        count = 1;
                }
            }
            else if (between)
            {
                count = disWidth;
            }
            else
            {
                count = disWidth - 1;
                if (count == 0)
                    count = 1;
            }
        }
        else
        {
            // On the leader path each label gets its own slot, and the earlier guard keeps this
            // count above zero.
            count = labels.Count;
        }

        // stepX and stepY are the horizontal and vertical distance per slot along the line from
        // pointf[0] to pointf[1]. Example: points (0,0) and (400,300) with count 4 give stepX 100
        // and stepY 75.
        float stepX = (float)Math.Abs((pointf[1].X - pointf[0].X) / count);
        float stepY = (float)Math.Abs((pointf[1].Y - pointf[0].Y) / count);
        // On the corner path with disScaleFactor the horizontal step is dropped, and stepY becomes
        // the xf.ahcd().hly() length split over count.
        if (corner && disScaleFactor)
        {
            stepX = 0f;
            stepY = (float)(xf.ahcd().hly() / count);
        }

        // dRad is the slope angle, between 0 and pi/2 because both differences are absolute; a
        // vertical line is given pi/2 directly because the run would be a zero divisor. Example: a
        // rise of 300 over a run of 300 gives atan(1), which is 45 degrees.
        double dRad;
        if (pointf[1].X == pointf[0].X)
            dRad = Math.PI / 2;
        else
            dRad = Math.Atan((double)Math.Abs((pointf[0].Y - pointf[1].Y) / (pointf[1].X - pointf[0].X)));
        // The angle in degrees goes through MathHelper2.ayiu, and shallow compares it with
        // MathHelper2.ayiq; shallow lines take their box width from the step below.
        int iAngle = MathHelper2.ayiu(dRad * 180 / Math.PI);
        bool shallow = iAngle <= MathHelper2.ayiq;

        // When the style flag is set and the line is either flat on the corner path or not
        // shallow, two style settings are reset to false and 0 before any measuring, so the text
        // is measured with them cleared.
        if (style.__n7902699be42c8a8e46fbbb45() && ((corner && flat) || !shallow))
        {
            style.__nd4735e3a265e16eee03f5971(false);
            style.__n5feceb66ffc86f38d952786c(0);
        }

        // autoCount from ComputeAutoHeight is a floor for the rows value used when disScaleFactor
        // is false; the larger of it and the textBox setting wins.
        int autoCount = ComputeAutoHeight(textBox);
        // items, groups and matchByValue all come from the same xf object; hasGroups needs the
        // corner path with at least one group and at least one item.
        ArrayList items = xf.ahbx().arxp();
        ArrayList[] groups = xf.ahbx().arxt();
        bool matchByValue = xf.ahbx().arxk;
        bool hasGroups = corner && groups != null && groups.Length > 0 && items.Count > 0;

        // fontScale from MathHelper2.ayir is the divisor used when the first label rescales the
        // textBox style below.
        float fontScale = MathHelper2.ayir(xf, disScaleFactor);
        string Italic = "";
        bool Bold = false;
        bool useSeries = false;
        // useSeries lets each label be restyled from a SeriesItem. It needs the corner path and at
        // least one item, plus either the style flag or a non-empty groups array.
        if (corner)
        {
            if (style.__n4e07408562bedb8b60ce05c1() && items.Count > 0)
                useSeries = true;
            if (groups != null && groups.Length > 0 && items.Count > 0)
                useSeries = true;
        }

        // width and height end as the largest label extents, and first and last hold the extent at
        // each end of the axis; the retry loops reset all four at the start of every pass.
        SizeF size = new SizeF(0f, 0f);
        int width = 0;
        int height = 0;
        int first = 0;
        int last = 0;

        // Three sizing strategies follow: this one when the style flag is set, a second for a
        // style value of 0 or plus or minus 90, and a third for any other value. The first two
        // retry in a loop, and the third measures each label once.
        if (style.__n7902699be42c8a8e46fbbb45())
        {
            // avgRatio is the share of textRect given to the dimension not driven by the step. It
            // starts at 0.55 and shrinks by a fifth on each retry that finds the box more than
            // twice the text.
            float avgRatio = 0.55f;
            // colSize is a reference size from TextMeasurer.msd for the current style value, and
            // colFit comes from FitTextSize; the retry checks compare the box against both.
            Size colSize = TextMeasurer.msd(book, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2), style.__n5feceb66ffc86f38d952786c());
            float colFit = FitTextSize(book, textBox, xlsSheetImpl);
            // Every continue either raises the textBox setting by one or shrinks avgRatio, and
            // each pass rebuilds the box before measuring; only the break at the bottom leaves the
            // loop.
            while (true)
            {
                width = 0;
                height = 0;
                first = 0;
                last = 0;
                // With disScaleFactor the box height is stepY times the textBox setting, so
                // raising the setting by one adds one slot of height. Example: stepY 20 with a
                // setting of 2 gives 40.
                if (disScaleFactor)
                {
                    size.Height = stepY * textBox.__n535fa30d7e25dd8a49f15367();
                    size.Width = textRect.Width * avgRatio;
                    if (textBox.__nc2356069e9d1e79ca9243781())
                    {
                        // At style value 0 the retry compares the box height with the reference
                        // height, and at 90 with colFit; only a smaller box raises the setting and
                        // restarts the pass.
                        if (Math.Abs(style.__nef2d127de37b942baad06145()) == 0)
                        {
                            if (size.Height < colSize.Height)
                            {
                                textBox.__n6b86b273ff34fce19d6b804e(textBox.__n535fa30d7e25dd8a49f15367() + 1);
                                continue;
                            }
                        }
                        else if (Math.Abs(style.__nef2d127de37b942baad06145()) == 90)
                        {
                            if (size.Height < colFit)
                            {
                                textBox.__n6b86b273ff34fce19d6b804e(textBox.__n535fa30d7e25dd8a49f15367() + 1);
                                continue;
                            }
                        }
                    }
                }
                else
                {
                    // rows is the larger of autoCount and the textBox setting. Flat or shallow
                    // lines take the box width from the step, and other lines take the height from
                    // the step with half of textRect as the width.
                    int rows = autoCount > textBox.__n535fa30d7e25dd8a49f15367() ? autoCount : textBox.__n535fa30d7e25dd8a49f15367();
                    if (flat || shallow)
                    {
                        size.Width = stepX * rows;
                        size.Height = textRect.Height * avgRatio;
                    }
                    else
                    {
                        size.Width = textRect.Width * 0.5f;
                        size.Height = stepY * rows;
                    }
                    if (textBox.__nc2356069e9d1e79ca9243781())
                    {
                        if (Math.Abs(style.__nef2d127de37b942baad06145()) == 0)
                        {
                            // For a flat line that is too narrow, the corner path only raises the
                            // setting. The leader path first switches the style value to 90 and
                            // raises the setting only if the width is still below the reference
                            // height. Either way the pass restarts with the new values.
                            if (flat)
                            {
                                if (size.Width < colFit)
                                {
                                    if (corner)
                                    {
                                        textBox.__n6b86b273ff34fce19d6b804e(textBox.__n535fa30d7e25dd8a49f15367() + 1);
                                    }
                                    else
                                    {
                                        style.__n5feceb66ffc86f38d952786c(90);
                                        if (size.Width < colSize.Height)
                                            textBox.__n6b86b273ff34fce19d6b804e(textBox.__n535fa30d7e25dd8a49f15367() + 1);
                                    }
                                    continue;
                                }
                            }
                            else if (shallow)
                            {
                                // A shallow line that is not flat gets the same switch to 90 on
                                // both paths.
                                if (size.Width < colFit)
                                {
                                    style.__n5feceb66ffc86f38d952786c(90);
                                    if (size.Width < colSize.Height)
                                        textBox.__n6b86b273ff34fce19d6b804e(textBox.__n535fa30d7e25dd8a49f15367() + 1);
                                    continue;
                                }
                            }
                            else if (size.Height < colSize.Height)
                            {
                                // A steep line at style value 0 retries when the box height is
                                // below the reference height.
                                textBox.__n6b86b273ff34fce19d6b804e(textBox.__n535fa30d7e25dd8a49f15367() + 1);
                                continue;
                            }
                        }
                        else if (Math.Abs(style.__nef2d127de37b942baad06145()) == 90)
                        {
                            // At 90 the box width is compared with the reference height instead of
                            // the reference width.
                            if (size.Width < colSize.Height)
                            {
                                textBox.__n6b86b273ff34fce19d6b804e(textBox.__n535fa30d7e25dd8a49f15367() + 1);
                                continue;
                            }
                        }
                    }
                }

                for (int day = 0; day < labels.Count; day++)
                {
                    // On the first label only, the style from textBox.ozm() is rescaled from the
                    // reference width times its current value divided by fontScale, so the rescale
                    // happens once per pass, before any measuring.
                    if (day == 0)
                    {
                        textBox.ozm().__n6b86b273ff34fce19d6b804e(MathHelper2.ayis(colSize.Width * textBox.ozm().__n4b227777d4dd1fc61c6f884f() / fontScale));
                    }
                    string str = FormatCellText(textBox, labels[day]);
                    // With useSeries, a date axis matched by value looks up the first SeriesItem
                    // whose converted value equals the label as an int. Otherwise items pair with
                    // labels by position, and labels past the end of items get an empty string and
                    // false.
                    if (corner && useSeries)
                    {
                        if (isDate && matchByValue)
                        {
                            foreach (SeriesItem kvp in items)
                            {
                                // System.Convert.ToInt32 needs a label that converts to int. If no
                                // item matches, str keeps the FormatCellText result.
                                if (ChartLayoutHelper.ConvertToInt(kvp.__n5feceb66ffc86f38d952786c(), xf.__n7a61b53701befdae0eeeffae()) == System.Convert.ToInt32(labels[day]))
                                {
                                    Italic = kvp.__nd4735e3a265e16eee03f5971();
                                    Bold = kvp.__n6b86b273ff34fce19d6b804e();
                                    str = TextFormatter.bbif(textBox.ozg().__n3d914f9348c9cc0ff8a79716(), labels[day], Italic, Bold);
                                    break;
                                }
                            }
                        }
                        else
                        {
                            Italic = day < items.Count ? ((SeriesItem)items[day]).__nd4735e3a265e16eee03f5971() : "";
                            Bold = day < items.Count && ((SeriesItem)items[day]).__n6b86b273ff34fce19d6b804e();
                            str = TextFormatter.bbif(textBox.ozg().__n3d914f9348c9cc0ff8a79716(), labels[day], Italic, Bold);
                        }
                    }
                    // The box width grows by one for each label measured in this pass, on top of
                    // the width set before the loop. Under the same conditions this loop stops
                    // after the first label, so here it grows only once.
                    if (hasGroups && style.__nef2d127de37b942baad06145() == 0 && !disScaleFactor)
                    {
                        size.Width += 1f;
                    }
                    // Each label is measured inside the current box, centred both ways, with the
                    // style value and setting; width and height keep the maxima.
                    Size exp = TextMeasurer.msb(book, str, style.__nef2d127de37b942baad06145(), style.__n5feceb66ffc86f38d952786c(), size, TextAlignment.Center, TextAlignment.Center);
                    if (exp.Width > width)
                        width = exp.Width;
                    if (exp.Height > height)
                        height = exp.Height;
                    // first and last are half the size of the first and last label along the axis:
                    // the height with disScaleFactor, the width otherwise. With a single label
                    // both come from it.
                    if (day == 0)
                        first = disScaleFactor ? exp.Height / 2 : exp.Width / 2;
                    if (day == labels.Count - 1)
                        last = disScaleFactor ? exp.Height / 2 : exp.Width / 2;
                    // With groups on the corner path at style value 0 and no disScaleFactor, only
                    // the first label is measured, so last stays 0 unless that label is also the
                    // last.
                    if (hasGroups && day == 0 && style.__nef2d127de37b942baad06145() == 0 && !disScaleFactor)
                        break;
                }
                // oyi and oyj get this pass's label maxima, and a retry overwrites them.
                textBox.oyi = height;
                textBox.oyj = width;

                // The shrink retry fires when the box is more than twice the text. With
                // disScaleFactor it checks height and also needs the shrunk width to stay above
                // colFit; flat lines never shrink. avgRatio goes 0.55, 0.44, 0.352, 0.2816,
                // 0.2253, 0.1802, and the 0.2 check then stops, so there are at most five shrinks.
                if (disScaleFactor)
                {
                    if (size.Height / height > 2f && avgRatio > 0.2 && size.Width * 4f / 5f > colFit)
                    {
                        avgRatio = avgRatio * 4f / 5f;
                        continue;
                    }
                }
                else if (!flat)
                {
                    if (shallow)
                    {
                        if (size.Width / width > 2f && avgRatio > 0.2)
                        {
                            avgRatio = avgRatio * 4f / 5f;
                            continue;
                        }
                    }
                    else if (size.Height / height > 2f && avgRatio > 0.2)
                    {
                        avgRatio = avgRatio * 4f / 5f;
                        continue;
                    }
                }
                break;
            }
            // When this textBox flag is set, first and last are swapped, matching the third
            // strategy, where the same flag exchanges index and reverse.
            if (textBox.__n44cb730c420480a0477b505a())
            {
                int temp = first;
                first = last;
                last = temp;
            }
        }
        else if (style.__nef2d127de37b942baad06145() == 0 || Math.Abs(style.__nef2d127de37b942baad06145()) == 90)
        {
            // This strategy runs when the style flag is false and the style value is 0 or plus or
            // minus 90. It repeats the loop above with gapRatio, but never switches the style
            // value to 90 and never stops after the first label.
            float gapRatio = 0.55f;
            Size gapSize = TextMeasurer.msd(book, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2), style.__n5feceb66ffc86f38d952786c());
            float gapFit = FitTextSize(book, textBox, xlsSheetImpl);
            while (true)
            {
                width = 0;
                height = 0;
                first = 0;
                last = 0;
                if (disScaleFactor)
                {
                    size.Height = stepY * textBox.__n535fa30d7e25dd8a49f15367();
                    size.Width = textRect.Width * gapRatio;
                    if (textBox.__nc2356069e9d1e79ca9243781())
                    {
                        if (Math.Abs(style.__nef2d127de37b942baad06145()) == 0)
                        {
                            if (size.Height < gapSize.Height)
                            {
                                textBox.__n6b86b273ff34fce19d6b804e(textBox.__n535fa30d7e25dd8a49f15367() + 1);
                                continue;
                            }
                        }
                        else if (Math.Abs(style.__nef2d127de37b942baad06145()) == 90)
                        {
                            if (size.Height < gapFit)
                            {
                                textBox.__n6b86b273ff34fce19d6b804e(textBox.__n535fa30d7e25dd8a49f15367() + 1);
                                continue;
                            }
                        }
                    }
                }
                else
                {
                    int rows = autoCount > textBox.__n535fa30d7e25dd8a49f15367() ? autoCount : textBox.__n535fa30d7e25dd8a49f15367();
                    if (flat || shallow)
                    {
                        size.Width = stepX * rows;
                        size.Height = textRect.Height * gapRatio;
                    }
                    else
                    {
                        size.Width = textRect.Width * 0.5f;
                        size.Height = stepY * rows;
                    }
                    if (textBox.__nc2356069e9d1e79ca9243781())
                    {
                        if (Math.Abs(style.__nef2d127de37b942baad06145()) == 0)
                        {
                            // For flat or shallow lines at style value 0, a box that is too narrow
                            // only raises the setting, on both paths.
                            if (flat || shallow)
                            {
                                if (size.Width < gapFit)
                                {
                                    textBox.__n6b86b273ff34fce19d6b804e(textBox.__n535fa30d7e25dd8a49f15367() + 1);
                                    continue;
                                }
                            }
                            else if (size.Height < gapSize.Height)
                            {
                                textBox.__n6b86b273ff34fce19d6b804e(textBox.__n535fa30d7e25dd8a49f15367() + 1);
                                continue;
                            }
                        }
                        else if (Math.Abs(style.__nef2d127de37b942baad06145()) == 90)
                        {
                            if (size.Width < gapSize.Height)
                            {
                                textBox.__n6b86b273ff34fce19d6b804e(textBox.__n535fa30d7e25dd8a49f15367() + 1);
                                continue;
                            }
                        }
                    }
                }

                for (int ctn = 0; ctn < labels.Count; ctn++)
                {
                    if (ctn == 0)
                    {
                        textBox.ozm().__n6b86b273ff34fce19d6b804e(MathHelper2.ayis(gapSize.Width * textBox.ozm().__n4b227777d4dd1fc61c6f884f() / fontScale));
                    }
                    string key = FormatCellText(textBox, labels[ctn]);
                    if (corner && useSeries)
                    {
                        if (isDate && matchByValue)
                        {
                            foreach (SeriesItem kvp in items)
                            {
                                if (ChartLayoutHelper.ConvertToInt(kvp.__n5feceb66ffc86f38d952786c(), xf.__n7a61b53701befdae0eeeffae()) == System.Convert.ToInt32(labels[ctn]))
                                {
                                    Italic = kvp.__nd4735e3a265e16eee03f5971();
                                    Bold = kvp.__n6b86b273ff34fce19d6b804e();
                                    key = TextFormatter.bbif(textBox.ozg().__n3d914f9348c9cc0ff8a79716(), labels[ctn], Italic, Bold);
                                    break;
                                }
                            }
                        }
                        else
                        {
                            Italic = ctn < items.Count ? ((SeriesItem)items[ctn]).__nd4735e3a265e16eee03f5971() : "";
                            Bold = ctn < items.Count && ((SeriesItem)items[ctn]).__n6b86b273ff34fce19d6b804e();
                            key = TextFormatter.bbif(textBox.ozg().__n3d914f9348c9cc0ff8a79716(), labels[ctn], Italic, Bold);
                        }
                    }
                    // Here the width grows by one for every label measured, not just the first.
                    // Example: three labels add three to the width set before the loop.
                    if (hasGroups && style.__nef2d127de37b942baad06145() == 0 && !disScaleFactor)
                    {
                        size.Width += 1f;
                    }
                    Size keySize = TextMeasurer.msb(book, key, style.__nef2d127de37b942baad06145(), style.__n5feceb66ffc86f38d952786c(), size, TextAlignment.Center, TextAlignment.Center);
                    if (keySize.Width > width)
                        width = keySize.Width;
                    if (keySize.Height > height)
                        height = keySize.Height;
                    if (ctn == 0)
                        first = disScaleFactor ? keySize.Height / 2 : keySize.Width / 2;
                    if (ctn == labels.Count - 1)
                        last = disScaleFactor ? keySize.Height / 2 : keySize.Width / 2;
                }
                textBox.oyi = height;
                textBox.oyj = width;

                if (disScaleFactor)
                {
                    if (size.Height / height > 2f && gapRatio > 0.2 && size.Width * 4f / 5f > gapFit)
                    {
                        gapRatio = gapRatio * 4f / 5f;
                        continue;
                    }
                }
                else if (!flat)
                {
                    if (shallow)
                    {
                        if (size.Width / width > 2f && gapRatio > 0.2)
                        {
                            gapRatio = gapRatio * 4f / 5f;
                            continue;
                        }
                    }
                    else if (size.Height / height > 2f && gapRatio > 0.2)
                    {
                        gapRatio = gapRatio * 4f / 5f;
                        continue;
                    }
                }
                break;
            }
            // The same swap as in the first strategy applies here.
            if (textBox.__n44cb730c420480a0477b505a())
            {
                int temp = first;
                first = last;
                last = temp;
            }
        }
        else
        {
            // Any other style value is handled without retries, and minRatio 0.5 is also the lower
            // bound for both box dimensions.
            float minRatio = 0.5f;
            float step = disScaleFactor ? stepY : stepX;
            for (int index = 0; index < labels.Count; index++)
            {
                // slot counts from the near or the far end depending on the sign of the style
                // value and the textBox flag. Example: four labels, index 0, a positive value and
                // the flag false give slot 3.
                int reverse = labels.Count - 1 - index;
                int slot;
                if (textBox.__n44cb730c420480a0477b505a())
                    slot = style.__nef2d127de37b942baad06145() > 0 ? index : reverse;
                else
                    slot = style.__nef2d127de37b942baad06145() > 0 ? reverse : index;

                // The box length along the axis is the axis length minus the earlier slots and
                // half a slot. Example: hlw 400, step 100 and slot 1 give 250; anything under half
                // of textRect is raised to that half.
                if (disScaleFactor)
                {
                    size.Width = textRect.Width * minRatio;
                    size.Height = xf.ahcd().hly() - slot * step - step / 2f;
                }
                else
                {
                    size.Width = xf.ahcd().hlw() - slot * step - step / 2f;
                    size.Height = textRect.Height * minRatio;
                }
                if (size.Width < textRect.Width * minRatio)
                    size.Width = textRect.Width * minRatio;
                if (size.Height < textRect.Height * minRatio)
                    size.Height = textRect.Height * minRatio;

                // The style rescale happens once, on the first label, using a freshly measured
                // reference size.
                if (index == 0)
                {
                    Size baseSize = TextMeasurer.msd(book, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2), style.__n5feceb66ffc86f38d952786c());
                    textBox.ozm().__n6b86b273ff34fce19d6b804e(MathHelper2.ayis(baseSize.Width * textBox.ozm().__n4b227777d4dd1fc61c6f884f() / fontScale));
                }

                string text = FormatCellText(textBox, labels[index]);
                if (corner && useSeries)
                {
                    if (isDate && matchByValue)
                    {
                        foreach (SeriesItem kvp in items)
                        {
                            if (ChartLayoutHelper.ConvertToInt(kvp.__n5feceb66ffc86f38d952786c(), xf.__n7a61b53701befdae0eeeffae()) == System.Convert.ToInt32(labels[index]))
                            {
                                Italic = kvp.__nd4735e3a265e16eee03f5971();
                                Bold = kvp.__n6b86b273ff34fce19d6b804e();
                                text = TextFormatter.bbif(textBox.ozg().__n3d914f9348c9cc0ff8a79716(), labels[index], Italic, Bold);
                                break;
                            }
                        }
                    }
                    else
                    {
                        Italic = index < items.Count ? ((SeriesItem)items[index]).__nd4735e3a265e16eee03f5971() : "";
                        Bold = index < items.Count && ((SeriesItem)items[index]).__n6b86b273ff34fce19d6b804e();
                        text = TextFormatter.bbif(textBox.ozg().__n3d914f9348c9cc0ff8a79716(), labels[index], Italic, Bold);
                    }
                }

                Size textSize = TextMeasurer.msb(book, text, style.__nef2d127de37b942baad06145(), style.__n5feceb66ffc86f38d952786c(), size, TextAlignment.Center, TextAlignment.Center);
                if (textSize.Width > width)
                    width = textSize.Width;
                if (textSize.Height > height)
                    height = textSize.Height;

                // extent is the running maximum width, or height with disScaleFactor, and not only
                // this label's size.
                int extent = width;
                if (disScaleFactor)
                    extent = height;

                // The overhang is extent minus offset, where offset is the centre of the label's
                // slot measured from one end, and only the largest positive overhang is kept. Near
                // and Center put positive style values on first and the rest on last, and Far and
                // Justify do the reverse. Example: extent 180, step 100 and index 0 give offset 50
                // and an overhang of 130.
                switch (textBox.oza())
                {
                    case AlignmentMode.Near:
                    case AlignmentMode.Center:
                        if (style.__nef2d127de37b942baad06145() > 0)
                        {
                            float offset = (textBox.__n44cb730c420480a0477b505a() ? reverse : index) * step + step / 2f;
                            if (extent > offset && extent - offset > first)
                                first = (int)(extent - offset);
                        }
                        else
                        {
                            float offset = (textBox.__n44cb730c420480a0477b505a() ? index : reverse) * step + step / 2f;
                            if (extent > offset && extent - offset > last)
                                last = (int)(extent - offset);
                        }
                        break;
                    case AlignmentMode.Far:
                    case AlignmentMode.Justify:
                        if (style.__nef2d127de37b942baad06145() < 0)
                        {
                            float offset = (textBox.__n44cb730c420480a0477b505a() ? reverse : index) * step + step / 2f;
                            if (extent > offset && extent - offset > first)
                                first = (int)(extent - offset);
                        }
                        else
                        {
                            float offset = (textBox.__n44cb730c420480a0477b505a() ? index : reverse) * step + step / 2f;
                            if (extent > offset && extent - offset > last)
                                last = (int)(extent - offset);
                        }
                        break;
                }
            }
            // oyj and oyi get the maxima over all labels.
            textBox.oyj = width;
            textBox.oyi = height;
        }

        // Each group is measured with MeasureTextBlock after the textBox setting is reset to 1,
        // and its size is added to the width with disScaleFactor or to the height otherwise.
        if (corner && groups != null && groups.Length > 0 && items.Count > 0)
        {
            textBox.__n6b86b273ff34fce19d6b804e(1);
            int angle = 0;
            if (disScaleFactor)
                angle = 90;
            for (int j = 0; j < groups.Length; j++)
            {
                IList group = groups[j];
                if (disScaleFactor)
                {
                    // The rectangle is split with integer division before the float cast. Example:
                    // a height of 100 over 3 items gives 33, not 33.33.
                    size.Height = (float)(textRect.Height / group.Count);
                    size.Width = textRect.Width * 0.5f;
                }
                else
                {
                    size.Width = (float)(textRect.Width / group.Count);
                    size.Height = textRect.Height * 0.5f;
                }
                Size groupSize = MeasureTextBlock(book, group, angle, style, size);
                if (disScaleFactor)
                    width += groupSize.Width;
                else
                    height += groupSize.Height;
            }
        }

        // oyg and oyh hold the final size including the groups, while oyi and oyj keep only the
        // label maxima.
        textBox.oyg = width;
        textBox.oyh = height;
        // With IsValueVisible both end overhangs are half the full extent, with IsEditableValue
        // they take the measured first and last, and otherwise they are left unchanged. Example:
        // width 120 without disScaleFactor gives 60 on both sides.
        if (IsValueVisible(textBox, xlsSheetImpl))
        {
            if (disScaleFactor)
                textBox.oyk = height / 2f;
            else
                textBox.oyk = width / 2f;
            textBox.oyl = textBox.oyk;
        }
        else if (IsEditableValue(textBox, xlsSheetImpl))
        {
            textBox.oyk = first;
            textBox.oyl = last;
        }
        // The returned size equals oyg and oyh.
        return new Size(width, height);
    }
}
