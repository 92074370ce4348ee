/*
 * Works out how much room one chart series' item labels need and returns it as a Size. Items are
 * labelled through FormatCellValue and ResolveLabelText and measured with TextMeasurer.msy inside
 * an area derived from two axis end points and the given bounds; the largest width and height are
 * kept. Two of the three measuring branches retry in a loop, either raising the series value
 * through IncreaseLabelInterval or shrinking the cross-axis ratio until the labels fit.
 * ExtendOverhang tracks how far the first and last labels reach past the axis ends. Along the way
 * the method writes its results into the series fields ozd, oze, ozb, ozc, ozf and ozg, and may
 * change the series and its style.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct ChartRenderer4
{
    /// <summary>
    /// Returns a zero size for any early-out case. Otherwise it returns the widest and tallest
    /// measured label, with the multi-level rows added on, and leaves the same numbers in the
    /// series fields.
    /// </summary>
    internal static Size ComputeLayoutSize(RenderContext2 context, ChartSeries2 series, Rectangle bounds, int tickCount, bool vertical, ChartModel3 model)
    {
        // The loops below read from a shallow copy of the series item list rather than from ozh
        // itself.
        ArrayList items = (ArrayList)series.ozh.Clone();
        TextStyle style = series.pah();
        if (!series.__n19581e27de7ced00ff1ce50b())
        {
            return new Size(0, 0);
        }

        if (series.__n6f4b6612125fb3a0daecd279() == ValueKind8.Hidden)
        {
            return new Size(0, 0);
        }

        if (items.Count == 0)
        {
            return new Size(0, 0);
        }

        if (MathHelper.ayjr(bounds))
        {
            return new Size(0, 0);
        }

        ChartModel4 chart = series.pab();
        ChartSeries2 owner = chart.ahcu();
        bool sameSize = owner.__nf5ca38f748a1d6eaf726b8a4() == owner.__n4b227777d4dd1fc61c6f884f();
        // A negative chart value skips the series when the owner's two values are equal or when
        // the series kind is anything but Auto.
        if (chart.__n59e19706d51d39f66711c265() < 0 && (sameSize || series.__n6f4b6612125fb3a0daecd279() != ValueKind8.Auto))
        {
            return new Size(0, 0);
        }

        bool isCategory = true;
        PointF[] points;
        // When pac() is zero the series takes the category path and its end points come from arxv;
        // otherwise they come from arxw. Either way, only points[0] and points[1] are used, as the
        // two ends of the axis.
        if (series.pac() == 0)
        {
            points = GeometryHelper.arxv(chart);
        }
        else
        {
            points = GeometryHelper.arxw(chart);
            isCategory = false;
        }

        bool rotateLabels = false;
        // Rotated category labels clear a series flag and set the value that IncreaseLabelInterval
        // increments back to 1, so the fitting loops start again from 1.
        if (isCategory && series.__n4e07408562bedb8b60ce05c1() == LabelPosition2.Rotated)
        {
            rotateLabels = true;
            series.__ne7f6c011776e8db7cd330b54(false);
            series.__n6b86b273ff34fce19d6b804e(1);
        }

        // The axis counts as horizontal only when both end points share a Y value exactly.
        bool isHorizontal = points[0].Y == points[1].Y;
        int divisions;
        if (isCategory)
        {
            // The series flag forces between-tick counting; otherwise the chart decides.
            bool betweenTicks = series.__n5feceb66ffc86f38d952786c() ? true : chart.__ne29c9c180c6279b0b02abd6a();
            if (rotateLabels)
            {
                int startUnit = (int)chart.__n4a44dc15364204a80fe80e90().__nb17ef6d19c7a5b1ee83b907c();
                int endUnit = (int)chart.__n4a44dc15364204a80fe80e90().__nf5ca38f748a1d6eaf726b8a4();
                AxisScale2 scale = series.__nd4735e3a265e16eee03f5971();
                if (betweenTicks)
                {
                    // Between ticks adds one division; the other case clamps zero to one so the
                    // steps below never divide by zero.
                    divisions = GetDateDifference(scale, startUnit, endUnit, series.pab().__n7a61b53701befdae0eeeffae()) + 1;
                }
                else
                {
                    divisions = GetDateDifference(scale, startUnit, endUnit, series.pab().__n7a61b53701befdae0eeeffae());
                    if (divisions == 0)
                    {
                        divisions = 1;
                    }
                }
            }
            else if (betweenTicks)
            {
                // With tickCount 5, between-tick counting gives 5 divisions and the other case
                // gives 4; with tickCount 1 the other case gives 0, which is raised to 1.
                divisions = tickCount;
            }
            else
            {
                divisions = tickCount - 1;
                if (divisions == 0)
                {
                    divisions = 1;
                }
            }
        }
        else
        {
            divisions = items.Count;
        }

        // Each step is the axis length per division; end points (0,100) and (400,100) with 4
        // divisions give stepX 100 and stepY 0.
        float stepX = Math.Abs((points[1].X - points[0].X) / divisions);
        float stepY = Math.Abs((points[1].Y - points[0].Y) / divisions);
        if (isCategory && vertical)
        {
            stepX = 0f;
            // For a vertical category axis, the step comes from the chart's ahcy().hmt() instead
            // of the end points.
            stepY = (float)(chart.ahcy().hmt() / divisions);
        }

        double angle;
        // An axis with equal X values would divide by zero, so it is given 90 degrees directly.
        // Otherwise the slope is folded into 0..π/2; for example (0,0) to (100,100) gives π/4,
        // which is 45 after conversion.
        if (points[1].X == points[0].X)
        {
            angle = Math.PI / 2;
        }
        else
        {
            angle = Math.Atan(Math.Abs((points[0].Y - points[1].Y) / (points[1].X - points[0].X)));
        }

        int angleDegrees = MathHelper.ayjp(angle * 180d / Math.PI);
        // The axis counts as near-horizontal when its rounded degrees do not exceed
        // MathHelper.ayjl.
        bool nearHorizontal = !(angleDegrees > MathHelper.ayjl);

        // A horizontal category axis, or a steep one, clears the style flag and zeroes the style
        // value passed as msy's fourth argument. This also moves the branch choice below from the
        // first branch to one of the others.
        if (style.__n7902699be42c8a8e46fbbb45() && ((isCategory && isHorizontal) || !nearHorizontal))
        {
            style.__nd4735e3a265e16eee03f5971(false);
            style.__n5feceb66ffc86f38d952786c(0);
        }

        // The level count sets the lowest span used for non-vertical label areas, whatever the
        // series value is.
        int levelCount = CountChildNodesRecursive(series);
        ArrayList entries = chart.ahcs().aryk();
        ArrayList[] levels = chart.ahcs().aryo();
        bool useCustom = chart.ahcs().aryf;
        // The multi-level rows are added only for category axes that have both level rows and
        // entries.
        bool hasMultiLevel = isCategory && levels != null && levels.Length > 0 && entries.Count > 0;
        float unitSize = MathHelper.ayjm(chart, vertical);
        bool hasCustomLabels = false;
        if (isCategory)
        {
            if (style.__n4e07408562bedb8b60ce05c1() && entries.Count > 0)
            {
                hasCustomLabels = true;
            }

            if (levels != null && levels.Length > 0 && entries.Count > 0)
            {
                hasCustomLabels = true;
            }
        }

        // Matching by value is used only for rotated labels with aryf set; otherwise
        // ResolveLabelText matches entries by position.
        bool matchByValue = rotateLabels && useCustom;
        SizeF area = new SizeF(0f, 0f);
        int width = 0;
        int height = 0;
        int lead = 0;
        int trail = 0;

        if (style.__n7902699be42c8a8e46fbbb45())
        {
            // The label area across the axis starts at 55% of the bounds and is shrunk by a fifth
            // on each retry.
            float ratio = 0.55f;
            Size sampleSize = TextMeasurer.mta(context, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5), style.__n5feceb66ffc86f38d952786c());
            float rowExtent = MeasureRowExtent(context, series, model);
            // Each pass measures all items again from zero. A pass either continues after raising
            // the series value, which makes the label area longer because the area is step times
            // that value, or after shrinking the ratio. It breaks once neither applies.
            while (true)
            {
                width = 0;
                height = 0;
                lead = 0;
                trail = 0;
                if (vertical)
                {
                    // For example, stepY 20 with the series value 3 gives an area 60 tall.
                    area.Height = stepY * series.__n535fa30d7e25dd8a49f15367();
                    area.Width = bounds.Width * ratio;
                    if (series.__nc2356069e9d1e79ca9243781())
                    {
                        if (Math.Abs(style.__nef2d127de37b942baad06145()) == 0)
                        {
                            if (area.Height < sampleSize.Height)
                            {
                                IncreaseLabelInterval(series);
                                continue;
                            }
                        }
                        else if (Math.Abs(style.__nef2d127de37b942baad06145()) == 90 && area.Height < rowExtent)
                        {
                            IncreaseLabelInterval(series);
                            continue;
                        }
                    }
                }
                else
                {
                    // The span is the larger of levelCount and the series value, so levelCount 2
                    // with value 1 gives 2.
                    int span = levelCount > series.__n535fa30d7e25dd8a49f15367() ? levelCount : series.__n535fa30d7e25dd8a49f15367();
                    if (isHorizontal || nearHorizontal)
                    {
                        area.Width = stepX * span;
                        area.Height = bounds.Height * ratio;
                    }
                    else
                    {
                        area.Width = bounds.Width * 0.5f;
                        area.Height = stepY * span;
                    }

                    if (series.__nc2356069e9d1e79ca9243781())
                    {
                        if (Math.Abs(style.__nef2d127de37b942baad06145()) == 0)
                        {
                            if (isHorizontal || nearHorizontal)
                            {
                                // Labels wider than their slot are handled in one of two ways. A
                                // horizontal category axis raises the series value. Otherwise the
                                // style value becomes 90 and the pass repeats, now taking the ±90
                                // check below, and the series value is also raised when even the
                                // sample height does not fit.
                                if (area.Width < rowExtent)
                                {
                                    if (isHorizontal && isCategory)
                                    {
                                        IncreaseLabelInterval(series);
                                        continue;
                                    }

                                    style.__n5feceb66ffc86f38d952786c(90);
                                    if (area.Width < sampleSize.Height)
                                    {
                                        IncreaseLabelInterval(series);
                                    }

                                    continue;
                                }
                            }
                            else if (area.Height < sampleSize.Height)
                            {
                                IncreaseLabelInterval(series);
                                continue;
                            }
                        }
                        else if (Math.Abs(style.__nef2d127de37b942baad06145()) == 90 && area.Width < sampleSize.Height)
                        {
                            IncreaseLabelInterval(series);
                            continue;
                        }
                    }
                }

                for (int index = 0; index < items.Count; index++)
                {
                    if (index == 0)
                    {
                        // On the first item of each pass, a value is written into series.pah(). It
                        // is computed from the sample width times that style's __n4b227777… value,
                        // divided by unitSize.
                        series.pah().__n6b86b273ff34fce19d6b804e(MathHelper.ayjn(sampleSize.Width * series.pah().__n4b227777d4dd1fc61c6f884f() / unitSize));
                    }

                    string label = FormatCellValue(series, items[index]);
                    if (isCategory && hasCustomLabels)
                    {
                        // Category labels with custom entries replace the formatted text with the
                        // resolved entry text.
                        label = ResolveLabelText(series, chart, entries, items[index], index, matchByValue, label);
                    }

                    if (hasMultiLevel && style.__nef2d127de37b942baad06145() == 0 && !vertical)
                    {
                        // For multi-level horizontal labels the area grows by one pixel before
                        // measuring. Only one item is measured, because of the break below.
                        area.Width += 1f;
                    }

                    Size measured = TextMeasurer.msy(context, label, style.__nef2d127de37b942baad06145(), style.__n5feceb66ffc86f38d952786c(), area, TextAlignment.Center, TextAlignment.Center);
                    if (measured.Width > width)
                    {
                        width = measured.Width;
                    }

                    if (measured.Height > height)
                    {
                        height = measured.Height;
                    }

                    if (index == 0)
                    {
                        // The lead and trail are half of the first and last label's extent along
                        // the axis; a first label 40 wide gives a lead of 20.
                        lead = vertical ? measured.Height / 2 : measured.Width / 2;
                    }

                    if (index == items.Count - 1)
                    {
                        trail = vertical ? measured.Height / 2 : measured.Width / 2;
                    }

                    // For multi-level horizontal labels only the first item is measured, so trail
                    // stays 0 unless there is a single item.
                    if (hasMultiLevel && index == 0 && style.__nef2d127de37b942baad06145() == 0 && !vertical)
                    {
                        break;
                    }
                }

                // These are written on every pass, so after the loop they hold the last pass's
                // values.
                series.ozd = height;
                series.oze = width;
                if (vertical)
                {
                    // The ratio goes 0.55, 0.44, 0.352, 0.2816, 0.225, 0.180, then stops at the
                    // 0.2 check, so it shrinks at most five times. A vertical axis also needs four
                    // fifths of the width to stay above rowExtent.
                    if (area.Height / height > 2f && ratio > 0.2 && area.Width * 4f / 5f > rowExtent)
                    {
                        ratio = ratio * 4f / 5f;
                        continue;
                    }
                }
                else if (!isHorizontal)
                {
                    // On a sloped axis, near-horizontal labels compare width and steeper ones
                    // compare height, to find how many times over the label fits.
                    float spare = nearHorizontal ? area.Width / width : area.Height / height;
                    if (spare > 2f && ratio > 0.2)
                    {
                        ratio = ratio * 4f / 5f;
                        continue;
                    }
                }

                break;
            }

            // The reversed series flag, which also mirrors positions in the last branch, swaps
            // which end gets the first label's half and which gets the last.
            if (series.__n44cb730c420480a0477b505a())
            {
                int swap = lead;
                lead = trail;
                trail = swap;
            }
        }
        else if (style.__nef2d127de37b942baad06145() == 0 || Math.Abs(style.__nef2d127de37b942baad06145()) == 90)
        {
            float ratio = 0.55f;
            Size sampleSize = TextMeasurer.mta(context, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5), style.__n5feceb66ffc86f38d952786c());
            float rowExtent = MeasureRowExtent(context, series, model);
            while (true)
            {
                width = 0;
                height = 0;
                lead = 0;
                trail = 0;
                if (vertical)
                {
                    area.Height = stepY * series.__n535fa30d7e25dd8a49f15367();
                    area.Width = bounds.Width * ratio;
                    if (series.__nc2356069e9d1e79ca9243781())
                    {
                        if (Math.Abs(style.__nef2d127de37b942baad06145()) == 0)
                        {
                            if (area.Height < sampleSize.Height)
                            {
                                IncreaseLabelInterval(series);
                                continue;
                            }
                        }
                        else if (Math.Abs(style.__nef2d127de37b942baad06145()) == 90 && area.Height < rowExtent)
                        {
                            IncreaseLabelInterval(series);
                            continue;
                        }
                    }
                }
                else
                {
                    int span = levelCount > series.__n535fa30d7e25dd8a49f15367() ? levelCount : series.__n535fa30d7e25dd8a49f15367();
                    if (isHorizontal || nearHorizontal)
                    {
                        area.Width = stepX * span;
                        area.Height = bounds.Height * ratio;
                    }
                    else
                    {
                        area.Width = bounds.Width * 0.5f;
                        area.Height = stepY * span;
                    }

                    if (series.__nc2356069e9d1e79ca9243781())
                    {
                        if (Math.Abs(style.__nef2d127de37b942baad06145()) == 0)
                        {
                            if (isHorizontal || nearHorizontal)
                            {
                                if (area.Width < rowExtent)
                                {
                                    IncreaseLabelInterval(series);
                                    continue;
                                }
                            }
                            else if (area.Height < sampleSize.Height)
                            {
                                IncreaseLabelInterval(series);
                                continue;
                            }
                        }
                        else if (Math.Abs(style.__nef2d127de37b942baad06145()) == 90 && area.Width < sampleSize.Height)
                        {
                            IncreaseLabelInterval(series);
                            continue;
                        }
                    }
                }

                for (int index = 0; index < items.Count; index++)
                {
                    if (index == 0)
                    {
                        series.pah().__n6b86b273ff34fce19d6b804e(MathHelper.ayjn(sampleSize.Width * series.pah().__n4b227777d4dd1fc61c6f884f() / unitSize));
                    }

                    // The same label text rules as the first branch.
                    string key = FormatCellValue(series, items[index]);
                    if (isCategory && hasCustomLabels)
                    {
                        key = ResolveLabelText(series, chart, entries, items[index], index, matchByValue, key);
                    }

                    if (hasMultiLevel && style.__nef2d127de37b942baad06145() == 0 && !vertical)
                    {
                        area.Width += 1f;
                    }

                    Size log = TextMeasurer.msy(context, key, style.__nef2d127de37b942baad06145(), style.__n5feceb66ffc86f38d952786c(), area, TextAlignment.Center, TextAlignment.Center);
                    if (log.Width > width)
                    {
                        width = log.Width;
                    }

                    if (log.Height > height)
                    {
                        height = log.Height;
                    }

                    if (index == 0)
                    {
                        lead = vertical ? log.Height / 2 : log.Width / 2;
                    }

                    if (index == items.Count - 1)
                    {
                        trail = vertical ? log.Height / 2 : log.Width / 2;
                    }
                }

                series.ozd = height;
                series.oze = width;
                if (vertical)
                {
                    if (area.Height / height > 2f && ratio > 0.2 && area.Width * 4f / 5f > rowExtent)
                    {
                        ratio = ratio * 4f / 5f;
                        continue;
                    }
                }
                else if (!isHorizontal)
                {
                    float spare = nearHorizontal ? area.Width / width : area.Height / height;
                    if (spare > 2f && ratio > 0.2)
                    {
                        ratio = ratio * 4f / 5f;
                        continue;
                    }
                }

                break;
            }

            if (series.__n44cb730c420480a0477b505a())
            {
                int swap = lead;
                lead = trail;
                trail = swap;
            }
        }
        else
        {
            // Any other style value is done in one pass, with no retries. Each label gets its own
            // area: what is left of the chart length after its position, never less than half of
            // the bounds.
            float minRatio = 0.5f;
            float slot = vertical ? stepY : stepX;
            for (int index = 0; index < items.Count; index++)
            {
                int mirrored = items.Count - 1 - index;
                // When the reversed flag matches the sign of the style value, items are placed in
                // order; otherwise they are mirrored.
                int position = series.__n44cb730c420480a0477b505a() == (style.__nef2d127de37b942baad06145() > 0) ? index : mirrored;
                if (vertical)
                {
                    area.Width = bounds.Width * minRatio;
                    // For example, slot 50, position 2 and hmr 400 give 400 − 100 − 25 = 275 along
                    // the axis.
                    area.Height = chart.ahcy().hmt() - position * slot - slot / 2f;
                }
                else
                {
                    area.Width = chart.ahcy().hmr() - position * slot - slot / 2f;
                    area.Height = bounds.Height * minRatio;
                }

                if (area.Width < bounds.Width * minRatio)
                {
                    area.Width = bounds.Width * minRatio;
                }

                if (area.Height < bounds.Height * minRatio)
                {
                    area.Height = bounds.Height * minRatio;
                }

                if (index == 0)
                {
                    // Here the sample is measured only for the first item, because this branch
                    // makes a single pass.
                    Size firstSize = TextMeasurer.mta(context, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5), style.__n5feceb66ffc86f38d952786c());
                    series.pah().__n6b86b273ff34fce19d6b804e(MathHelper.ayjn(firstSize.Width * series.pah().__n4b227777d4dd1fc61c6f884f() / unitSize));
                }

                string obj = FormatCellValue(series, items[index]);
                if (isCategory && hasCustomLabels)
                {
                    obj = ResolveLabelText(series, chart, entries, items[index], index, matchByValue, obj);
                }

                Size opt = TextMeasurer.msy(context, obj, style.__nef2d127de37b942baad06145(), style.__n5feceb66ffc86f38d952786c(), area, TextAlignment.Center, TextAlignment.Center);
                if (opt.Width > width)
                {
                    width = opt.Width;
                }

                if (opt.Height > height)
                {
                    height = opt.Height;
                }

                // The extent is the running largest size so far, not this label's own size. A big
                // early label therefore affects the overhang of later ones.
                int extent = vertical ? height : width;
                // Near and Center alignments grow the lead when the style value is positive; Far
                // and Justify alignments grow it when the value is negative. Any other alignment
                // adds no overhang.
                switch (series.ozv())
                {
                    case AlignmentKind5.Near:
                    case AlignmentKind5.Center:
                        ExtendOverhang(extent, style.__nef2d127de37b942baad06145() > 0, series.__n44cb730c420480a0477b505a(), index, mirrored, slot, ref lead, ref trail);
                        break;
                    case AlignmentKind5.Far:
                    case AlignmentKind5.Justify:
                        ExtendOverhang(extent, style.__nef2d127de37b942baad06145() < 0, series.__n44cb730c420480a0477b505a(), index, mirrored, slot, ref lead, ref trail);
                        break;
                }
            }

            series.oze = width;
            series.ozd = height;
        }

        if (hasMultiLevel)
        {
            // The multi-level rows are measured with the series value reset to 1. Their text uses
            // 90 when vertical and 0 otherwise.
            series.__n6b86b273ff34fce19d6b804e(1);
            int textAngle = vertical ? 90 : 0;
            for (int level = 0; level < levels.Length; level++)
            {
                IList row = levels[level];
                if (vertical)
                {
                    // Integer division splits the bounds evenly among a row's items; a width of
                    // 600 with 3 items gives 200 each.
                    area.Height = bounds.Height / row.Count;
                    area.Width = bounds.Width * 0.5f;
                }
                else
                {
                    area.Width = bounds.Width / row.Count;
                    area.Height = bounds.Height * 0.5f;
                }

                Size levelSize = MeasureTextSize(context, row, textAngle, style, area);
                if (vertical)
                {
                    // Vertical levels stack across the axis, adding to the width; horizontal
                    // levels add to the height.
                    width += levelSize.Width;
                }
                else
                {
                    height += levelSize.Height;
                }
            }
        }

        series.ozb = width;
        series.ozc = height;
        // Numeric cells get half the total size at both ends, and text-formatted cells keep the
        // measured lead and trail. Any other case leaves ozf and ozg as they were.
        if (IsNumericCell(series, model))
        {
            if (vertical)
            {
                series.ozf = height / 2f;
            }
            else
            {
                series.ozf = width / 2f;
            }

            series.ozg = series.ozf;
        }
        else if (IsFormattedAsText(series, model))
        {
            series.ozf = lead;
            series.ozg = trail;
        }

        return new Size(width, height);
    }

    private static void IncreaseLabelInterval(ChartSeries2 series)
    {
        // The loops depend on this raise because their label area is a step times this value. Each
        // call makes the next pass's area one step larger.
        series.__n6b86b273ff34fce19d6b804e(series.__n535fa30d7e25dd8a49f15367() + 1);
    }

    private static string ResolveLabelText(ChartSeries2 series, ChartModel4 chart, ArrayList entries, object value, int index, bool matchByValue, string text)
    {
        // The first entry whose converted number equals the value as an Int32 gives the text. If
        // none matches, the text passed in is returned.
        if (matchByValue)
        {
            foreach (CellValue3 entry in entries)
            {
                if (AxisTickCalculator.ConvertToInt(entry.__n5feceb66ffc86f38d952786c(), chart.__n7a61b53701befdae0eeeffae()) == Convert.ToInt32(value))
                {
                    return TextFormatter.bbja(series.pab().__n3d914f9348c9cc0ff8a79716(), value, entry.__nd4735e3a265e16eee03f5971(), entry.__n6b86b273ff34fce19d6b804e());
                }
            }

            return text;
        }

        // Entries are matched by index. An index past the end passes an empty text and a false
        // flag, and the result always comes from bbja, so the text argument is not used on this
        // path.
        string entryText = index < entries.Count ? ((CellValue3)entries[index]).__nd4735e3a265e16eee03f5971() : "";
        bool entryFlag = index < entries.Count && ((CellValue3)entries[index]).__n6b86b273ff34fce19d6b804e();
        return TextFormatter.bbja(series.pab().__n3d914f9348c9cc0ff8a79716(), value, entryText, entryFlag);
    }

    private static void ExtendOverhang(int extent, bool towardLead, bool reversed, int index, int mirrored, float slot, ref int lead, ref int trail)
    {
        // The position is mirrored when reversed equals towardLead, so the same item can add to
        // either end.
        int position = reversed == towardLead ? mirrored : index;
        // The label's centre lies half a slot into its position; slot 40 at position 0 gives 20.
        float center = position * slot + slot / 2f;
        if (!(extent > center))
        {
            return;
        }

        // An extent of 50 against a centre of 20 overhangs by 30. That raises the lead or trail
        // only if it is larger than the current value, after being cut to an int.
        float overhang = extent - center;
        if (towardLead)
        {
            if (overhang > lead)
            {
                lead = (int)overhang;
            }
        }
        else if (overhang > trail)
        {
            trail = (int)overhang;
        }
    }
}
