/*
 * Measures how much room an axis's tick labels need inside the given bounds and returns the
 * largest label width and height. It also writes that size, the last pass's label extents and the
 * start and end margins back onto the axis. The axis values are copied first, with each passed
 * through PowerOfTen when __n4fc82b26aecb47d2868c4efb is true. Labels are formatted from the chart
 * model's label entries, then measured by one of three strategies chosen by whether the text
 * format has default spacing and by its angle. The iterative strategies repeat passes, changing
 * the axis stride, the cross-axis size factor or the format, until no rule asks for another pass.
 * Group label rows are added afterwards, and IsShapeSupported or IsShapeRotatable decides how
 * axis.twk and axis.twl are set.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct LayoutEngine
{
    /// <summary>
    /// Returns an empty size without writing any axis field when one of the three guards trips.
    /// Otherwise the returned pair equals what is stored in axis.twg and axis.twh. The count
    /// argument only feeds slotCount and is never compared with the number of values.
    /// </summary>
    internal static Size MeasureCellSize(RenderContext context, AxisRange axis, Rectangle bounds, int count, bool vertical, ChartSeries2 series)
    {
        // First guard: when __nc6f3ac57944a531490cd3990() is false, nothing is measured.
        if (!axis.__nc6f3ac57944a531490cd3990())
        {
            return new Size(0, 0);
        }
        if (axis.__n6f4b6612125fb3a0daecd279() == QuadKind.Hidden)
        {
            return new Size(0, 0);
        }
        // A true result from CheckRectangleSize also ends with an empty size, so the divisions by
        // bounds.Width and bounds.Height below run only for bounds it lets through.
        if (GeometryHelper.CheckRectangleSize(bounds))
        {
            return new Size(0, 0);
        }
        // For a Date axis, labels come from FormatCellValue plus label-entry matching, and
        // slotCount becomes the number of values. The two axis calls run before any measuring; the
        // second passes 1, which is the value later read back through __n535fa30d7e25dd8a49f15367
        // as the stride.
        bool formatFromAxis = false;
        if (axis.__n4e07408562bedb8b60ce05c1() == AxisKind.Date)
        {
            formatFromAxis = true;
            axis.__nd4735e3a265e16eee03f5971(false);
            axis.__n6b86b273ff34fce19d6b804e(1);
        }
        // ArrayList.Clone makes a new list, so replacing elements below leaves axis.twm holding
        // its own entries, although the element objects are shared.
        ArrayList values = (ArrayList)axis.twm.Clone();
        // When this flag is set, each value is replaced by PowerOfTen of its double form.
        // Formatting and the Convert.ToInt32 label matching below then see the converted numbers.
        if (axis.__n4fc82b26aecb47d2868c4efb())
        {
            for (int index = 0; index < values.Count; index++)
            {
                values[index] = GeometryHelper.PowerOfTen(Convert.ToDouble(values[index]));
            }
        }
        ChartModel2 data = axis.txb();
        ArrayList labelEntries;
        ArrayList[] itemGroups;
        bool matchLabels;
        // axis.txc() selects which label-entry list, group array and match flag are taken from
        // data.msc(). Every later label lookup uses only the chosen trio.
        if (axis.txc() != 0)
        {
            labelEntries = data.msc().rdt();
            itemGroups = data.msc().rdu();
            matchLabels = data.msc().rdn;
        }
        else
        {
            labelEntries = data.msc().rdr();
            itemGroups = data.msc().rdv();
            matchLabels = data.msc().rdm;
        }
        // Groups count here only when there is a group, at least one entry and a nonzero axis.twn.
        // This flag drives just the width nudge and early break in the spaced loop. The group
        // measuring near the end checks its own condition and ignores twn.
        bool hasGroups = itemGroups != null && itemGroups.Length > 0 && labelEntries.Count > 0 && axis.twn != 0;
        TextFormat format = axis.__ne7f6c011776e8db7cd330b54();
        float scalePercent = GeometryHelper.ComputeScalePercent(data, vertical);
        // The series format and flag come from the first element of series.Values2() and are used
        // only to format scaled label text.
        string seriesFormat = series.Values2().__n5feceb66ffc86f38d952786c(0).__n4fc82b26aecb47d2868c4efb();
        bool seriesFlag = series.Values2().__n5feceb66ffc86f38d952786c(0).__n6b51d431df5d7f141cbececc();
        string labelFormat = "";
        bool labelFlag = false;
        bool hasLabels = false;
        // For Percent and PercentStacked targets, the format flag alone turns labels on. Other
        // targets also need at least one label entry, or groups together with entries.
        bool scaledKind = series.TargetKind() == SymbolSet.PercentStacked || series.TargetKind() == SymbolSet.Percent;
        if (scaledKind)
        {
            if (format.__n4e07408562bedb8b60ce05c1())
            {
                hasLabels = true;
            }
        }
        else
        {
            if (format.__n4e07408562bedb8b60ce05c1() && labelEntries.Count > 0)
            {
                hasLabels = true;
            }
            if (itemGroups != null && itemGroups.Length > 0 && labelEntries.Count > 0)
            {
                hasLabels = true;
            }
        }
        // One cellSize is shared by all strategies and rewritten before each measurement; the
        // group section reuses it as well.
        SizeF cellSize = new SizeF(0f, 0f);
        // Worked example: with count 5 and neither the axis flag nor the model flag set, slotCount
        // is 4. With count 1 it would be 0 and is raised to 1, so the divisions by slotCount never
        // divide by zero.
        int slotCount;
        if (formatFromAxis)
        {
            slotCount = values.Count;
        }
        else if (axis.__n5feceb66ffc86f38d952786c() || data.__n624b60c58c9d8bfb6ff1886c())
        {
            slotCount = count;
        }
        else
        {
            slotCount = count - 1;
            if (slotCount == 0)
            {
                slotCount = 1;
            }
        }
        // In the horizontal cases, maxStep acts as a floor on the multiplier used for cell width:
        // whichever is larger of maxStep and the stride scales the per-slot width.
        int maxStep = ComputeMaxFontSize(axis);
        // stepIncrement grows when a slot gets less than one pixel. For example, height 30 over
        // 100 slots gives 0.3, so the step becomes 10. Height 5 over 100 slots gives 0.05, times
        // 10 is 0.5, still under 1, so the step becomes 100. Stride changes then move in larger
        // jumps.
        int stepIncrement = 1;
        if (!series.IsOleKind())
        {
            if (vertical)
            {
                if ((float)bounds.Height / (float)slotCount < 1f)
                {
                    float heightRatio = (float)bounds.Height / (float)slotCount * 10f;
                    stepIncrement *= 10;
                    if (heightRatio < 1f)
                    {
                        stepIncrement *= 10;
                    }
                }
            }
            else if ((float)bounds.Width / (float)slotCount < 1f)
            {
                float widthRatio = (float)bounds.Width / (float)slotCount * 10f;
                stepIncrement *= 10;
                if (widthRatio < 1f)
                {
                    stepIncrement *= 10;
                }
            }
        }
        int maxWidth = 0;
        int maxHeight = 0;
        int startMargin = 0;
        int endMargin = 0;
        // Spaced strategy: repeated passes with per-item caches, which can switch the format to 45
        // or 90, shrink the cross-axis factor, and raise or back off the stride.
        if (format.HasDefaultSpacing())
        {
            // The cross-axis cell size starts at 55% of the bounds and is multiplied by 4/5 each
            // time the labels use less than half of the cell.
            float sizeFactor = 0.55f;
            // These remember the previous pass's maxima and cell extent, so a stride increase that
            // changes nothing is not repeated forever.
            int lastWidth = 0;
            int lastHeight = 0;
            float lastExtent = 0f;
            bool stepFixed = false;
            // Reference size of the sample text returned by that call. It is the yardstick for
            // deciding a cell is too small for one label.
            Size sampleSize = TextMeasurer.MeasureTextSize(context, Spire.Presentation.Collections.AnimationEffectCollection.b(@"", 6), format.GetDefaultSpacing());
            // passCount greater than 0 means texts, textExtents and textSizes already hold the
            // first pass's results, and later passes read them instead of formatting and measuring
            // again.
            int passCount = 0;
            float[,] textExtents = new float[values.Count, 2];
            Size[] textSizes = new Size[values.Count];
            string[] texts = new string[values.Count];
            // Exits only through the break after the stride rules. Each continue starts a new pass
            // with the maxima and margins cleared.
            while (true)
            {
                maxWidth = 0;
                maxHeight = 0;
                startMargin = 0;
                endMargin = 0;
                // The angle is read again on every pass, so a format change made at the end of one
                // pass is picked up by the next.
                int angle = format.__nef2d127de37b942baad06145();
                float availableExtent;
                // Ole series split the bounds evenly over all values, then add the rounded-up
                // overflow of the sample text. The stride plays no part and no stride check runs.
                if (series.IsOleKind())
                {
                    SizeF overflowSize = TextMeasurer.MeasureTextOverflow(context, Spire.Presentation.Collections.AnimationEffectCollection.b(@"", 6), format.GetDefaultSpacing());
                    if (!vertical)
                    {
                        cellSize.Width = (float)bounds.Width / (float)values.Count;
                        cellSize.Height = bounds.Height * sizeFactor;
                        cellSize.Width += GeometryHelper.CeilToInt(overflowSize.Width);
                        availableExtent = cellSize.Width;
                    }
                    else
                    {
                        cellSize.Height = (float)bounds.Height / (float)values.Count;
                        cellSize.Width = bounds.Width * sizeFactor;
                        cellSize.Height += GeometryHelper.CeilToInt(overflowSize.Height);
                        availableExtent = cellSize.Height;
                    }
                }
                else if (vertical)
                {
                    // Worked example: height 300 over 10 slots with stride 2 gives a cell 60 high.
                    cellSize.Height = (float)bounds.Height / (float)slotCount * axis.__n535fa30d7e25dd8a49f15367();
                    cellSize.Width = bounds.Width * sizeFactor;
                    // While __nc2356069e9d1e79ca9243781() holds, a cell shorter than the sample
                    // text (angle 0) or than its width (angle 90) raises the stride and restarts,
                    // as long as the stride is below slotCount.
                    if (axis.__nc2356069e9d1e79ca9243781())
                    {
                        if (Math.Abs(angle) == 0)
                        {
                            if (axis.__n535fa30d7e25dd8a49f15367() < slotCount && cellSize.Height < sampleSize.Height)
                            {
                                axis.__n6b86b273ff34fce19d6b804e(axis.__n535fa30d7e25dd8a49f15367() + stepIncrement);
                                continue;
                            }
                        }
                        else if (Math.Abs(angle) == 90 && cellSize.Height < sampleSize.Width && axis.__n535fa30d7e25dd8a49f15367() < slotCount)
                        {
                            axis.__n6b86b273ff34fce19d6b804e(axis.__n535fa30d7e25dd8a49f15367() + stepIncrement);
                            continue;
                        }
                    }
                    availableExtent = cellSize.Height;
                }
                else
                {
                    // Worked example: width 400 over 10 slots, with stride 1 and maxStep 3, gives
                    // a cell 120 wide.
                    if (maxStep <= axis.__n535fa30d7e25dd8a49f15367())
                    {
                        cellSize.Width = (float)bounds.Width / (float)slotCount * axis.__n535fa30d7e25dd8a49f15367();
                    }
                    else
                    {
                        cellSize.Width = (float)bounds.Width / (float)slotCount * maxStep;
                    }
                    cellSize.Height = bounds.Height * sizeFactor;
                    if (axis.__nc2356069e9d1e79ca9243781())
                    {
                        if (Math.Abs(angle) == 0)
                        {
                            // At angle 0 a horizontal cell narrower than the sample width raises
                            // the stride and restarts. At 90 the comparison is against the sample
                            // height instead.
                            if (cellSize.Width < sampleSize.Width)
                            {
                                axis.__n6b86b273ff34fce19d6b804e(axis.__n535fa30d7e25dd8a49f15367() + stepIncrement);
                                continue;
                            }
                        }
                        else if (Math.Abs(angle) == 90 && cellSize.Width < sampleSize.Height)
                        {
                            axis.__n6b86b273ff34fce19d6b804e(axis.__n535fa30d7e25dd8a49f15367() + stepIncrement);
                            continue;
                        }
                    }
                    availableExtent = cellSize.Width;
                }
                // At angle 45 each slot gets an equal whole-pixel share of the axis length. For
                // example, width 400 over 10 slots gives a spacing of 40.
                float slotSpacing = 0f;
                if (angle == 45)
                {
                    if (series.IsOleKind())
                    {
                        slotSpacing = vertical ? bounds.Height / values.Count : bounds.Width / values.Count;
                    }
                    else
                    {
                        slotSpacing = vertical ? bounds.Height / slotCount : bounds.Width / slotCount;
                    }
                }
                float widestLine = 0f;
                float widestText = 0f;
                for (int itemIndex = 0; itemIndex < values.Count; itemIndex++)
                {
                    // At 45 the cell along the axis shrinks with the slot position and is floored
                    // at sizeFactor times the bounds. For example, width 400, spacing 40, slot 3
                    // gives 400 - 120 - 20 = 260, above the floor of 0.55 × 400 = 220.
                    if (angle == 45)
                    {
                        int reverseIndex = values.Count - 1 - itemIndex;
                        // Because angle is 45 here, angle > 0 is true. The slot therefore counts
                        // forward when __n2c624232cdd221771294dfbb() is true and from the end when
                        // it is false.
                        int slot = axis.__n2c624232cdd221771294dfbb() == (angle > 0) ? itemIndex : reverseIndex;
                        if (vertical)
                        {
                            cellSize.Width = bounds.Width * sizeFactor;
                            cellSize.Height = bounds.Height - slot * slotSpacing - slotSpacing / 2f;
                        }
                        else
                        {
                            cellSize.Width = bounds.Width - slot * slotSpacing - slotSpacing / 2f;
                            cellSize.Height = bounds.Height * sizeFactor;
                        }
                        if (cellSize.Width < bounds.Width * sizeFactor)
                        {
                            cellSize.Width = bounds.Width * sizeFactor;
                        }
                        if (cellSize.Height < bounds.Height * sizeFactor)
                        {
                            cellSize.Height = bounds.Height * sizeFactor;
                        }
                    }
                    // Runs once, on the first item of the first pass. It stores the rounded-up
                    // value of sample width × Index() / scalePercent; for example, 40 × 100 / 80
                    // gives 50.
                    if (itemIndex == 0 && passCount <= 0)
                    {
                        axis.__ne7f6c011776e8db7cd330b54().__n5feceb66ffc86f38d952786c(GeometryHelper.CeilToInt(sampleSize.Width * axis.__ne7f6c011776e8db7cd330b54().Index() / scalePercent));
                    }
                    string text;
                    // Later passes reuse the text built on the first pass, because formatting does
                    // not depend on cell size.
                    if (passCount > 0)
                    {
                        text = texts[itemIndex];
                    }
                    else
                    {
                        text = "";
                        if (formatFromAxis)
                        {
                            // Date values start from FormatCellValue. When labels are on and
                            // matching is enabled, the first entry whose ListHelper.usd result
                            // equals the value as an integer replaces the text with that entry's
                            // format.
                            text = FormatCellValue(axis, values[itemIndex]);
                            if (hasLabels && matchLabels)
                            {
                                foreach (LabelEntry entry in labelEntries)
                                {
                                    if (ListHelper.usd(entry.__n5feceb66ffc86f38d952786c(), data.__n9f14025af0065b30e47e23eb()) != Convert.ToInt32(values[itemIndex]))
                                    {
                                        continue;
                                    }
                                    labelFormat = entry.__nd4735e3a265e16eee03f5971();
                                    labelFlag = entry.__n6b86b273ff34fce19d6b804e();
                                    text = TextLayoutHelper.FormatValue(values[itemIndex], labelFormat, labelFlag);
                                    break;
                                }
                            }
                        }
                        else if (hasLabels)
                        {
                            // Entries are matched by position. Past the end of the list, the empty
                            // format and false flag are used.
                            labelFormat = itemIndex < labelEntries.Count ? ((LabelEntry)labelEntries[itemIndex]).__nd4735e3a265e16eee03f5971() : "";
                            labelFlag = itemIndex < labelEntries.Count ? ((LabelEntry)labelEntries[itemIndex]).__n6b86b273ff34fce19d6b804e() : false;
                            if (scaledKind)
                            {
                                // Scaled text multiplies the value by ten to the axis exponent,
                                // taken as an integer. For example, 0.25 with exponent 2 becomes
                                // 25, formatted with the series format, not the entry's format.
                                text = TextLayoutHelper.FormatValue((object)((double)values[itemIndex] * Math.Pow(10d, (double)(int)axis.__n4b227777d4dd1fc61c6f884f().__n6b86b273ff34fce19d6b804e())), seriesFormat, seriesFlag);
                            }
                            else
                            {
                                text = TextLayoutHelper.FormatValue(values[itemIndex], labelFormat, labelFlag);
                            }
                        }
                        else
                        {
                            text = FormatCellValue(axis, values[itemIndex]);
                        }
                        texts[itemIndex] = text;
                    }
                    float lineWidth;
                    float textWidth;
                    if (passCount > 0)
                    {
                        lineWidth = textExtents[itemIndex, 0];
                        textWidth = textExtents[itemIndex, 1];
                    }
                    else
                    {
                        // Both widths are measured once and cached. widestLine is compared with
                        // availableExtent, and widestText feeds the 45-degree extent check.
                        lineWidth = TextMeasurer.MeasureWidestLine(context, text, format.GetDefaultSpacing());
                        textWidth = TextMeasurer.MeasureUnboundedText(context, text, format.GetDefaultSpacing()).Width;
                        textExtents[itemIndex, 0] = lineWidth;
                        textExtents[itemIndex, 1] = textWidth;
                    }
                    if (lineWidth > widestLine)
                    {
                        widestLine = lineWidth;
                    }
                    if (textWidth > widestText)
                    {
                        widestText = textWidth;
                    }
                    // With groups at angle 0 on a horizontal axis, the cell widens by one pixel
                    // before the item is measured. Because of the break below, only one item is
                    // measured per pass.
                    if (hasGroups && angle == 0 && !vertical)
                    {
                        cellSize.Width += 1f;
                    }
                    Size textSize = new Size(0, 0);
                    // When labels match, each item is measured rotated inside the current cell on
                    // every pass, because the cell changes between passes. Otherwise the plain
                    // size is cached on the first pass.
                    if (matchLabels)
                    {
                        textSize = TextMeasurer.MeasureRotatedText(context, text, angle, format.GetDefaultSpacing(), cellSize, TextAlignment.Center, TextAlignment.Center);
                    }
                    else if (passCount > 0)
                    {
                        textSize = textSizes[itemIndex];
                    }
                    else
                    {
                        textSize = TextMeasurer.MeasureTextSize(context, text, format.GetDefaultSpacing());
                        textSizes[itemIndex] = textSize;
                    }
                    if (textSize.Width > maxWidth)
                    {
                        maxWidth = textSize.Width;
                    }
                    if (textSize.Height > maxHeight)
                    {
                        maxHeight = textSize.Height;
                    }
                    // Half of the first and half of the last label along the axis become the start
                    // and end margins.
                    if (itemIndex == 0)
                    {
                        startMargin = vertical ? textSize.Height / 2 : textSize.Width / 2;
                    }
                    if (itemIndex == values.Count - 1)
                    {
                        endMargin = vertical ? textSize.Height / 2 : textSize.Width / 2;
                    }
                    // Stopping after item 0 and lowering passCount keeps it at 0 after the
                    // increment below. The next pass therefore formats and measures again instead
                    // of reading cache slots that were never filled.
                    if (hasGroups && itemIndex == 0 && angle == 0 && !vertical)
                    {
                        passCount--;
                        break;
                    }
                }
                passCount++;
                // These are overwritten on every pass, so the axis keeps the maxima of the final
                // pass only.
                axis.twi = maxHeight;
                axis.twj = maxWidth;
                // When matching labels overflow the available extent, wrapped text taller than 1.5
                // sample heights at angle 0 calls SetSize(45), and a 45-degree extent above the
                // current maximum calls SetSize(90). Either way the pass repeats. If neither
                // applies, the shrink rules are skipped.
                if (matchLabels && availableExtent < widestLine)
                {
                    if (angle == 0 && maxHeight > sampleSize.Height * 1.5f)
                    {
                        format.SetSize(45);
                        continue;
                    }
                    if (angle == 45)
                    {
                        // Worked example: widestText 100 and sample height 20 at 45 degrees give
                        // 100 × 0.707 + 20 × 0.707 ≈ 84.9, compared with maxWidth when vertical or
                        // maxHeight when horizontal.
                        double angleRad = Math.Abs(angle) / 180d * Math.PI;
                        double rotatedExtent = widestText * Math.Cos(angleRad) + sampleSize.Height * Math.Sin(angleRad);
                        if (rotatedExtent > (vertical ? maxWidth : maxHeight))
                        {
                            format.SetSize(90);
                            continue;
                        }
                    }
                }
                else if (vertical)
                {
                    // Vertical shrink needs a cell more than twice the label height, a factor
                    // above 0.2, and the widest line within 4/5 of the cell width. The factor goes
                    // 0.55, 0.44, 0.352, 0.2816, 0.225, 0.18 and then stops.
                    if (cellSize.Height / maxHeight > 2f && sizeFactor > 0.2 && cellSize.Width * 4f / 5f > widestLine)
                    {
                        sizeFactor = sizeFactor * 4f / 5f;
                        continue;
                    }
                }
                else if (cellSize.Width / maxWidth > 2f && sizeFactor > 0.3)
                {
                    sizeFactor = sizeFactor * 4f / 5f;
                    continue;
                }
                // Stride rules run until stepFixed is set. A label within 5 pixels of filling its
                // cell raises the stride, unless the last raise left sizes and extent unchanged.
                // Otherwise a stride above 1 is lowered one step, clamped to 1, locked, and
                // measured once more.
                if (axis.__nc2356069e9d1e79ca9243781() && !stepFixed)
                {
                    bool unchanged = maxWidth == lastWidth && maxHeight == lastHeight;
                    if (vertical)
                    {
                        if (!(unchanged && lastExtent == cellSize.Height) && maxHeight > cellSize.Height - 5f && axis.__n535fa30d7e25dd8a49f15367() < slotCount)
                        {
                            lastWidth = maxWidth;
                            lastHeight = maxHeight;
                            lastExtent = cellSize.Height;
                            axis.__n6b86b273ff34fce19d6b804e(axis.__n535fa30d7e25dd8a49f15367() + stepIncrement);
                            continue;
                        }
                    }
                    else if (!(unchanged && lastExtent == cellSize.Width) && maxWidth > cellSize.Width - 5f && axis.__n535fa30d7e25dd8a49f15367() < slotCount)
                    {
                        lastWidth = maxWidth;
                        lastHeight = maxHeight;
                        lastExtent = cellSize.Width;
                        axis.__n6b86b273ff34fce19d6b804e(axis.__n535fa30d7e25dd8a49f15367() + stepIncrement);
                        continue;
                    }
                    if (axis.__n535fa30d7e25dd8a49f15367() > 1)
                    {
                        axis.__n6b86b273ff34fce19d6b804e(axis.__n535fa30d7e25dd8a49f15367() - stepIncrement);
                        if (axis.__n535fa30d7e25dd8a49f15367() < 1)
                        {
                            axis.__n6b86b273ff34fce19d6b804e(1);
                        }
                        stepFixed = true;
                        continue;
                    }
                }
                // Reached when no rule asked for another pass; the maxima and margins of this pass
                // are final.
                break;
            }
            // When __n2c624232cdd221771294dfbb() is true, the start and end margins are exchanged.
            if (axis.__n2c624232cdd221771294dfbb())
            {
                int swap = startMargin;
                startMargin = endMargin;
                endMargin = swap;
            }
        }
        else
        {
            // Without default spacing, the straight angles 0, 90 and -90 use a looping strategy,
            // and every other angle is measured once.
            int angle = format.__nef2d127de37b942baad06145();
            if (angle == 0 || angle == 90 || angle == -90)
            {
                // Same scheme as the spaced strategy but starting at half the cross-axis size,
                // with one text cache and no size cache.
                float straightFactor = 0.5f;
                int prevWidth = 0;
                int prevHeight = 0;
                bool stepLocked = false;
                Size referenceSize = TextMeasurer.MeasureTextSize(context, Spire.Presentation.Collections.AnimationEffectCollection.b(@"", 6), format.GetDefaultSpacing());
                int straightPass = 0;
                string[] straightTexts = new string[values.Count];
                while (true)
                {
                    maxWidth = 0;
                    maxHeight = 0;
                    startMargin = 0;
                    endMargin = 0;
                    if (series.IsOleKind())
                    {
                        SizeF overflowSize = TextMeasurer.MeasureTextOverflow(context, Spire.Presentation.Collections.AnimationEffectCollection.b(@"", 6), format.GetDefaultSpacing());
                        if (vertical)
                        {
                            cellSize.Height = (float)bounds.Height / (float)values.Count;
                            cellSize.Width = bounds.Width * straightFactor;
                            cellSize.Height += GeometryHelper.CeilToInt(overflowSize.Height);
                        }
                        else
                        {
                            cellSize.Width = (float)bounds.Width / (float)values.Count;
                            cellSize.Height = bounds.Height * straightFactor;
                            cellSize.Width += GeometryHelper.CeilToInt(overflowSize.Width);
                        }
                    }
                    else if (vertical)
                    {
                        cellSize.Height = (float)bounds.Height / (float)slotCount * axis.__n535fa30d7e25dd8a49f15367();
                        cellSize.Width = bounds.Width * straightFactor;
                        if (axis.__nc2356069e9d1e79ca9243781())
                        {
                            if (Math.Abs(angle) == 0)
                            {
                                if (axis.__n535fa30d7e25dd8a49f15367() < slotCount && cellSize.Height < referenceSize.Height)
                                {
                                    axis.__n6b86b273ff34fce19d6b804e(axis.__n535fa30d7e25dd8a49f15367() + stepIncrement);
                                    continue;
                                }
                            }
                            else if (Math.Abs(angle) == 90 && cellSize.Height < referenceSize.Width && axis.__n535fa30d7e25dd8a49f15367() < slotCount)
                            {
                                axis.__n6b86b273ff34fce19d6b804e(axis.__n535fa30d7e25dd8a49f15367() + stepIncrement);
                                continue;
                            }
                        }
                    }
                    else
                    {
                        if (maxStep <= axis.__n535fa30d7e25dd8a49f15367())
                        {
                            cellSize.Width = (float)bounds.Width / (float)slotCount * axis.__n535fa30d7e25dd8a49f15367();
                        }
                        else
                        {
                            cellSize.Width = (float)bounds.Width / (float)slotCount * maxStep;
                        }
                        cellSize.Height = bounds.Height * straightFactor;
                        if (axis.__nc2356069e9d1e79ca9243781())
                        {
                            if (Math.Abs(angle) == 0)
                            {
                                if (cellSize.Width < referenceSize.Width)
                                {
                                    axis.__n6b86b273ff34fce19d6b804e(axis.__n535fa30d7e25dd8a49f15367() + 1);
                                    continue;
                                }
                            }
                            else if (Math.Abs(angle) == 90 && cellSize.Width < referenceSize.Height)
                            {
                                axis.__n6b86b273ff34fce19d6b804e(axis.__n535fa30d7e25dd8a49f15367() + stepIncrement);
                                continue;
                            }
                        }
                    }
                    // Steps by the current stride. With stride 3 and 10 values it visits 0, 3, 6
                    // and 9. With 9 values it visits 0, 3 and 6, so endMargin stays 0.
                    for (int itemIndex = 0; itemIndex < values.Count; itemIndex += axis.__n535fa30d7e25dd8a49f15367())
                    {
                        if (itemIndex == 0 && straightPass <= 0)
                        {
                            axis.__ne7f6c011776e8db7cd330b54().__n5feceb66ffc86f38d952786c(GeometryHelper.RoundToInt(referenceSize.Width * axis.__ne7f6c011776e8db7cd330b54().Index() / scalePercent));
                        }
                        string text;
                        // The null check is needed because only visited indexes are cached, and a
                        // different stride can visit new ones.
                        if (straightPass > 0 && straightTexts[itemIndex] != null)
                        {
                            text = straightTexts[itemIndex];
                        }
                        else
                        {
                            text = "";
                            if (formatFromAxis)
                            {
                                text = FormatCellValue(axis, values[itemIndex]);
                                if (hasLabels && matchLabels)
                                {
                                    foreach (LabelEntry entry in labelEntries)
                                    {
                                        if (ListHelper.usd(entry.__n5feceb66ffc86f38d952786c(), data.__n9f14025af0065b30e47e23eb()) != Convert.ToInt32(values[itemIndex]))
                                        {
                                            continue;
                                        }
                                        labelFormat = entry.__nd4735e3a265e16eee03f5971();
                                        labelFlag = entry.__n6b86b273ff34fce19d6b804e();
                                        text = TextLayoutHelper.FormatValue(values[itemIndex], labelFormat, labelFlag);
                                        break;
                                    }
                                }
                            }
                            else if (hasLabels)
                            {
                                labelFormat = itemIndex < labelEntries.Count ? ((LabelEntry)labelEntries[itemIndex]).__nd4735e3a265e16eee03f5971() : "";
                                labelFlag = itemIndex < labelEntries.Count ? ((LabelEntry)labelEntries[itemIndex]).__n6b86b273ff34fce19d6b804e() : false;
                                // In this strategy, scaled text depends on series.IsOleKind()
                                // rather than on the target kind.
                                if (series.IsOleKind())
                                {
                                    text = TextLayoutHelper.FormatValue((object)((double)values[itemIndex] * Math.Pow(10d, (double)(int)axis.__n4b227777d4dd1fc61c6f884f().__n6b86b273ff34fce19d6b804e())), seriesFormat, seriesFlag);
                                }
                                else
                                {
                                    text = TextLayoutHelper.FormatValue(values[itemIndex], labelFormat, labelFlag);
                                }
                            }
                            else
                            {
                                text = FormatCellValue(axis, values[itemIndex]);
                            }
                            straightTexts[itemIndex] = text;
                        }
                        // Every label is measured rotated inside the current cell, so the
                        // cross-axis factor changes the result on each pass.
                        Size textSize = TextMeasurer.MeasureRotatedText(context, text, angle, format.GetDefaultSpacing(), cellSize, TextAlignment.Center, TextAlignment.Center);
                        if (textSize.Width > maxWidth)
                        {
                            maxWidth = textSize.Width;
                        }
                        if (textSize.Height > maxHeight)
                        {
                            maxHeight = textSize.Height;
                        }
                        if (itemIndex == 0)
                        {
                            startMargin = vertical ? textSize.Height / 2 : textSize.Width / 2;
                        }
                        if (itemIndex == values.Count - 1)
                        {
                            endMargin = vertical ? textSize.Height / 2 : textSize.Width / 2;
                        }
                    }
                    straightPass++;
                    axis.twi = maxHeight;
                    axis.twj = maxWidth;
                    // Both directions shrink by 4/5 while the cell is more than twice the label
                    // extent and the factor is above 0.3. There is no widest-line condition here.
                    if (vertical)
                    {
                        if (cellSize.Height / maxHeight > 2f && straightFactor > 0.3)
                        {
                            straightFactor = straightFactor * 4f / 5f;
                            continue;
                        }
                    }
                    else if (cellSize.Width / maxWidth > 2f && straightFactor > 0.3)
                    {
                        straightFactor = straightFactor * 4f / 5f;
                        continue;
                    }
                    // As in the spaced strategy, but a repeat is detected by unchanged sizes
                    // alone, with no cell-extent comparison.
                    if (axis.__nc2356069e9d1e79ca9243781() && !stepLocked)
                    {
                        bool unchanged = maxWidth == prevWidth && maxHeight == prevHeight;
                        if (vertical)
                        {
                            if (!unchanged && maxHeight > cellSize.Height - 5f && axis.__n535fa30d7e25dd8a49f15367() < slotCount)
                            {
                                prevWidth = maxWidth;
                                prevHeight = maxHeight;
                                axis.__n6b86b273ff34fce19d6b804e(axis.__n535fa30d7e25dd8a49f15367() + stepIncrement);
                                continue;
                            }
                        }
                        else if (!unchanged && maxWidth > cellSize.Width - 5f && axis.__n535fa30d7e25dd8a49f15367() < slotCount)
                        {
                            prevWidth = maxWidth;
                            prevHeight = maxHeight;
                            axis.__n6b86b273ff34fce19d6b804e(axis.__n535fa30d7e25dd8a49f15367() + stepIncrement);
                            continue;
                        }
                        if (axis.__n535fa30d7e25dd8a49f15367() > 1)
                        {
                            axis.__n6b86b273ff34fce19d6b804e(axis.__n535fa30d7e25dd8a49f15367() - stepIncrement);
                            if (axis.__n535fa30d7e25dd8a49f15367() < 1)
                            {
                                axis.__n6b86b273ff34fce19d6b804e(1);
                            }
                            stepLocked = true;
                            continue;
                        }
                    }
                    break;
                }
                // The margins are exchanged on the same condition as in the spaced strategy.
                if (axis.__n2c624232cdd221771294dfbb())
                {
                    int swap = startMargin;
                    startMargin = endMargin;
                    endMargin = swap;
                }
            }
            else
            {
                // Other angles are handled in one pass: each label gets a cell shortened by its
                // slot position, and any overhang past the axis start or end widens that margin.
                float rotatedFactor = 0.5f;
                // Worked example: a non-Ole horizontal axis 400 wide over 10 slots with stride 2
                // gives a spacing of 80.
                float rotatedSpacing = 0f;
                if (series.IsOleKind())
                {
                    SizeF overflowSize = TextMeasurer.MeasureTextOverflow(context, Spire.Presentation.Collections.AnimationEffectCollection.b(@"", 6), format.GetDefaultSpacing());
                    if (vertical)
                    {
                        rotatedSpacing = bounds.Height / values.Count;
                        rotatedSpacing += overflowSize.Height;
                    }
                    else
                    {
                        rotatedSpacing = bounds.Width / values.Count;
                        rotatedSpacing += overflowSize.Width;
                    }
                }
                else if (vertical)
                {
                    rotatedSpacing = bounds.Height / slotCount * axis.__n535fa30d7e25dd8a49f15367();
                }
                else
                {
                    rotatedSpacing = bounds.Width / slotCount * axis.__n535fa30d7e25dd8a49f15367();
                }
                for (int rotatedIndex = 0; rotatedIndex < values.Count; rotatedIndex++)
                {
                    int rotatedReverse = values.Count - 1 - rotatedIndex;
                    // The slot counts forward when __n2c624232cdd221771294dfbb() equals the sign
                    // test angle > 0, and from the end otherwise.
                    int slot = axis.__n2c624232cdd221771294dfbb() == (angle > 0) ? rotatedIndex : rotatedReverse;
                    if (vertical)
                    {
                        cellSize.Width = bounds.Width * rotatedFactor;
                        cellSize.Height = bounds.Height - slot * rotatedSpacing - rotatedSpacing / 2f;
                    }
                    else
                    {
                        cellSize.Width = bounds.Width - slot * rotatedSpacing - rotatedSpacing / 2f;
                        cellSize.Height = bounds.Height * rotatedFactor;
                    }
                    if (cellSize.Width < bounds.Width * rotatedFactor)
                    {
                        cellSize.Width = bounds.Width * rotatedFactor;
                    }
                    if (cellSize.Height < bounds.Height * rotatedFactor)
                    {
                        cellSize.Height = bounds.Height * rotatedFactor;
                    }
                    // Stores the rounded-up sample width × Index() / scalePercent, as the other
                    // strategies do, once per call.
                    if (rotatedIndex == 0)
                    {
                        Size rotatedSample = TextMeasurer.MeasureTextSize(context, Spire.Presentation.Collections.AnimationEffectCollection.b(@"", 6), format.GetDefaultSpacing());
                        axis.__ne7f6c011776e8db7cd330b54().__n5feceb66ffc86f38d952786c(GeometryHelper.CeilToInt(rotatedSample.Width * axis.__ne7f6c011776e8db7cd330b54().Index() / scalePercent));
                    }
                    string text = "";
                    if (formatFromAxis)
                    {
                        text = FormatCellValue(axis, values[rotatedIndex]);
                        if (hasLabels && matchLabels)
                        {
                            foreach (LabelEntry entry in labelEntries)
                            {
                                if (ListHelper.usd(entry.__n5feceb66ffc86f38d952786c(), data.__n9f14025af0065b30e47e23eb()) != Convert.ToInt32(values[rotatedIndex]))
                                {
                                    continue;
                                }
                                labelFormat = entry.__nd4735e3a265e16eee03f5971();
                                labelFlag = entry.__n6b86b273ff34fce19d6b804e();
                                text = TextLayoutHelper.FormatValue(values[rotatedIndex], labelFormat, labelFlag);
                                break;
                            }
                        }
                    }
                    else if (hasLabels)
                    {
                        labelFormat = rotatedIndex < labelEntries.Count ? ((LabelEntry)labelEntries[rotatedIndex]).__nd4735e3a265e16eee03f5971() : "";
                        labelFlag = rotatedIndex < labelEntries.Count ? ((LabelEntry)labelEntries[rotatedIndex]).__n6b86b273ff34fce19d6b804e() : false;
                        if (scaledKind)
                        {
                            text = TextLayoutHelper.FormatValue((object)((double)values[rotatedIndex] * Math.Pow(10d, (double)(int)axis.__n4b227777d4dd1fc61c6f884f().__n6b86b273ff34fce19d6b804e())), seriesFormat, seriesFlag);
                        }
                        else
                        {
                            text = TextLayoutHelper.FormatValue(values[rotatedIndex], labelFormat, labelFlag);
                        }
                    }
                    else
                    {
                        text = FormatCellValue(axis, values[rotatedIndex]);
                    }
                    Size rotatedSize = TextMeasurer.MeasureRotatedText(context, text, angle, format.GetDefaultSpacing(), cellSize, TextAlignment.Center, TextAlignment.Center);
                    if (rotatedSize.Width > maxWidth)
                    {
                        maxWidth = rotatedSize.Width;
                    }
                    if (rotatedSize.Height > maxHeight)
                    {
                        maxHeight = rotatedSize.Height;
                    }
                    // Overhang uses the largest extent seen so far, not just this label's extent.
                    int extent = vertical ? maxHeight : maxWidth;
                    bool towardStart;
                    // On Top or Bottom, positive angles overhang toward the start; on Left or
                    // Right, negative angles do. For any other side the item's margin step is
                    // skipped.
                    switch (axis.twv())
                    {
                        case SaveOption.Top:
                        case SaveOption.Bottom:
                            towardStart = angle > 0;
                            break;
                        case SaveOption.Left:
                        case SaveOption.Right:
                            towardStart = angle < 0;
                            break;
                        default:
                            continue;
                    }
                    // Worked example: spacing 40 and edgeIndex 0 put the edge at 20. An extent of
                    // 50 overhangs by 30, so the margin rises to 30 if it was smaller.
                    int edgeIndex = axis.__n2c624232cdd221771294dfbb() == towardStart ? rotatedReverse : rotatedIndex;
                    float edge = edgeIndex * rotatedSpacing + rotatedSpacing / 2f;
                    if (extent > edge)
                    {
                        float overflow = extent - edge;
                        if (towardStart)
                        {
                            if (overflow > startMargin)
                            {
                                startMargin = (int)overflow;
                            }
                        }
                        else if (overflow > endMargin)
                        {
                            endMargin = (int)overflow;
                        }
                    }
                }
                // Written once after the single pass, unlike the looping strategies.
                axis.twj = maxWidth;
                axis.twi = maxHeight;
            }
        }
        // Group rows are measured whenever groups and entries exist, regardless of axis.twn, and
        // the stride is reset through the call with 1.
        if (itemGroups != null && itemGroups.Length > 0 && labelEntries.Count > 0)
        {
            axis.__n6b86b273ff34fce19d6b804e(1);
            // Group labels are horizontal on a horizontal axis and turned to 90 degrees on a
            // vertical one.
            int groupAngle = 0;
            if (vertical)
            {
                groupAngle = 90;
            }
            for (int groupIndex = 0; groupIndex < itemGroups.Length; groupIndex++)
            {
                IList group = itemGroups[groupIndex];
                // Each group shares the axis length evenly. For example, width 400 with 4 items
                // gives cells 100 wide and half the height.
                if (vertical)
                {
                    cellSize.Height = (float)(bounds.Height / group.Count);
                    cellSize.Width = bounds.Width * 0.5f;
                }
                else
                {
                    cellSize.Width = (float)(bounds.Width / group.Count);
                    cellSize.Height = bounds.Height * 0.5f;
                }
                // Each group row's size is added across the axis: to the width when vertical, to
                // the height when horizontal. Rows therefore stack beside the tick labels.
                Size groupSize = MeasureItemSize(context, group, groupAngle, format, cellSize);
                if (vertical)
                {
                    maxWidth += groupSize.Width;
                }
                else
                {
                    maxHeight += groupSize.Height;
                }
            }
        }
        // twg and twh include the group rows, while twi and twj hold only the tick-label maxima.
        axis.twg = maxWidth;
        axis.twh = maxHeight;
        // Supported shapes get equal margins of half the along-axis label size. Rotatable shapes
        // get the computed start and end margins. Otherwise twk and twl are not written.
        if (IsShapeSupported(axis, series))
        {
            if (vertical)
            {
                axis.twk = maxHeight / 2f;
            }
            else
            {
                axis.twk = maxWidth / 2f;
            }
            axis.twl = axis.twk;
        }
        else if (IsShapeRotatable(axis, series))
        {
            axis.twk = startMargin;
            axis.twl = endMargin;
        }
        // The returned size matches the values just stored in twg and twh.
        return new Size(maxWidth, maxHeight);
    }
}
