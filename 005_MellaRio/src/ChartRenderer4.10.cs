/*
 * Measures the band that an axis's labels need inside a bounds rectangle and returns it as a Size,
 * also writing the measured sizes and edge overflows back onto the axis. MeasureCell copies the
 * labels, picks a cell-value list, level lists and a source-format flag according to pac(), and
 * works out how many slots share the axis length. It then measures along one of several paths,
 * chosen by a text-style flag and the label rotation. Most paths rerun a measuring pass after
 * shrinking a scale factor, passing a new rotation to the text style, or passing a new value to
 * __n6b86b273ff34fce19d6b804e, whose counterpart __n535fa30d7e25dd8a49f15367 is the stride the
 * label loops step by. FormatAxisLabel builds each label's text on every path, and any level lists
 * add one band each after the labels are measured.
 */
using System;
using System.Collections;
using System.Drawing;
using MellaRio.Core.Spreadsheet.Collections;

internal partial struct ChartRenderer4
{
    /// <summary>
    /// Returns an empty size when the axis check fails, the value kind is None, or MathHelper.ayjr
    /// rejects bounds. Besides the result it writes ozb and ozc (final size including level bands),
    /// ozd and oze (label size before level bands), and, for two cell kinds, ozf and ozg. It also
    /// calls methods on the axis and on its text style that later passes read back, so a second
    /// call on the same axis can start from a different stride or rotation.
    /// </summary>
    internal static Size MeasureCell(RenderContext2 context, ChartSeries2 axis, Rectangle bounds, int categoryCount, bool vertical, ChartModel3 chart)
    {
        if (!axis.__n19581e27de7ced00ff1ce50b())
        {
            return new Size(0, 0);
        }
        if (axis.__n6f4b6612125fb3a0daecd279() == ValueKind8.None)
        {
            return new Size(0, 0);
        }
        if (MathHelper.ayjr(bounds))
        {
            return new Size(0, 0);
        }

        // For MultiLevel labels, showAll gives one slot per label and selects the value-matching
        // path in FormatAxisLabel. The axis is passed false and a stride of 1 before the labels
        // are copied, so the conversion step just below reads the flag after that change.
        bool showAll = false;
        if (axis.__n4e07408562bedb8b60ce05c1() == LabelPosition2.MultiLevel)
        {
            showAll = true;
            axis.__ne7f6c011776e8db7cd330b54(false);
            axis.__n6b86b273ff34fce19d6b804e(1);
        }

        // Clone gives a separate list, so replacing entries with converted doubles below changes
        // only the copy and leaves axis.ozh as it was.
        ArrayList labels = (ArrayList)axis.ozh.Clone();
        if (axis.__ne7f6c011776e8db7cd330b54())
        {
            for (int i = 0; i < labels.Count; i++)
            {
                labels[i] = MathHelper.ayjr(Convert.ToDouble(labels[i]));
            }
        }

        ChartModel4 model = axis.pab();
        ArrayList cellValues;
        ArrayList[] levels;
        bool useSourceFormat;
        // A nonzero pac() selects the arym/aryp/aryg set from ahcs(), otherwise aryk/aryo/aryf.
        // The cell values supply per-label formats, the ArrayList array supplies the level bands
        // added at the end, and the flag chooses measuring each label against its slot with
        // TextMeasurer.msy.
        if ((int)axis.pac() != 0)
        {
            cellValues = model.ahcs().arym();
            levels = model.ahcs().aryp();
            useSourceFormat = model.ahcs().aryg;
        }
        else
        {
            cellValues = model.ahcs().aryk();
            levels = model.ahcs().aryo();
            useSourceFormat = model.ahcs().aryf;
        }

        // hasLevels also requires a nonzero ozi. It only affects the horizontal unrotated pass and
        // the 45-degree decision; the level bands at the end are added without the ozi test.
        bool hasLevels = levels != null && levels.Length > 0 && cellValues.Count > 0 && axis.ozi != 0;

        TextStyle textStyle = axis.pah();
        // scale divides the sample width whenever a value is passed to pah() on the first label.
        float scale = MathHelper.ayjm(model, vertical);
        // The first mvy() entry's format and flag are used only when FormatAxisLabel is asked to
        // scale values.
        string defaultFormat = chart.mvy().__n5feceb66ffc86f38d952786c(0).__n6b51d431df5d7f141cbececc();
        bool defaultLinked = chart.mvy().__n5feceb66ffc86f38d952786c(0).__n3fdba35f04dc8c462986c992();
        TokenKind kind = chart.__n4a44dc15364204a80fe80e90();
        bool percentChart = kind == TokenKind.PercentStacked3D || kind == TokenKind.PercentStacked;

        // For percent charts the cell formats are used whenever the text style flag holds, even
        // with no cell values. FormatAxisLabel then falls back to an empty format and an unlinked
        // flag for indexes past the end of cellValues.
        bool useCellFormats = false;
        if (percentChart)
        {
            if (textStyle.__n4e07408562bedb8b60ce05c1())
            {
                useCellFormats = true;
            }
        }
        else
        {
            if (textStyle.__n4e07408562bedb8b60ce05c1() && cellValues.Count > 0)
            {
                useCellFormats = true;
            }
            if (levels != null && levels.Length > 0 && cellValues.Count > 0)
            {
                useCellFormats = true;
            }
        }

        // slotCount is how many equal parts the axis length is split into: one per label for
        // MultiLevel, one per category when either flag holds, otherwise one per gap between
        // categories, so 5 categories give 4 slots. A single category would give 0 and is raised
        // to 1 because the axis length is divided by slotCount below.
        SizeF slotSize = new SizeF(0f, 0f);
        int slotCount;
        if (showAll)
        {
            slotCount = labels.Count;
        }
        else if (axis.__n5feceb66ffc86f38d952786c() || model.__ne29c9c180c6279b0b02abd6a())
        {
            slotCount = categoryCount;
        }
        else
        {
            slotCount = categoryCount - 1;
            if (slotCount == 0)
            {
                slotCount = 1;
            }
        }

        // childCount sets the minimum number of slots a horizontal label may span.
        int childCount = CountChildNodesRecursive(axis);
        // step is how far the stride moves per change. When a slot is under one pixel it becomes
        // 10, and 100 below a tenth of a pixel. For example, 50 px over 200 slots is 0.25 px,
        // which gives 10, while 50 px over 1000 slots is 0.05 px, which gives 100.
        int step = 1;
        if (!chart.mww())
        {
            if (vertical)
            {
                if ((float)bounds.Height / (float)slotCount < 1f)
                {
                    float density = (float)bounds.Height / (float)slotCount * 10f;
                    step *= 10;
                    if (density < 1f)
                    {
                        step *= 10;
                    }
                }
            }
            else
            {
                if ((float)bounds.Width / (float)slotCount < 1f)
                {
                    float density = (float)bounds.Width / (float)slotCount * 10f;
                    step *= 10;
                    if (density < 1f)
                    {
                        step *= 10;
                    }
                }
            }
        }

        int width = 0;
        int height = 0;
        int startOverflow = 0;
        int endOverflow = 0;

        // This path measures every label on each pass. Texts, text extents and unrotated sizes
        // from the first pass are cached, so reruns only recompute slot sizes and, when
        // useSourceFormat is set, the msy measurement.
        if (textStyle.__n7902699be42c8a8e46fbbb45())
        {
            // scaleFactor is the share of the bounds' cross dimension that a label slot may use;
            // it shrinks between passes when labels are much smaller than their slots.
            float scaleFactor = 0.55f;
            // lastWidth, lastHeight and lastSlotExtent remember the previous pass so the stride
            // stops growing once raising it no longer changes the measurement.
            int lastWidth = 0;
            int lastHeight = 0;
            float lastSlotExtent = 0f;
            // Once the stride has been stepped back, no further stride changes happen and the next
            // pass ends the loop.
            bool steppedBack = false;
            // sampleSize is the measured size of a fixed sample string from
            // RecordTableEnumerator.b and serves as the reference text size in every fit test
            // below.
            Size sampleSize = TextMeasurer.mta(context, RecordTableEnumerator.b("", 4), textStyle.__n5feceb66ffc86f38d952786c());
            int passCount = 0;
            // Caches are indexed by label position and filled only on a pass where passCount is
            // zero.
            float[,] cachedExtents = new float[labels.Count, 2];
            Size[] cachedSizes = new Size[labels.Count];
            string[] cachedTexts = new string[labels.Count];

            // Each pass resets the results and recomputes the slot. Every continue reruns the pass
            // after a change, and only the final break leaves the loop.
            while (true)
            {
                width = 0;
                height = 0;
                startOverflow = 0;
                endOverflow = 0;
                float slotExtent = 0f;
                // The rotation is read again at the start of every pass.
                int rotation = textStyle.__nef2d127de37b942baad06145();

                // When mww() holds, each label gets an equal share of the bounds plus the rounded
                // padding from msz, and the stride plays no part in the slot size.
                if (chart.mww())
                {
                    SizeF padding = TextMeasurer.msz(context, RecordTableEnumerator.b("", 4), textStyle.__n5feceb66ffc86f38d952786c());
                    if (vertical)
                    {
                        slotSize.Height = (float)bounds.Height / (float)labels.Count;
                        slotSize.Width = bounds.Width * scaleFactor;
                        slotSize.Height += MathHelper.ayjn(padding.Height);
                        slotExtent = slotSize.Height;
                    }
                    else
                    {
                        slotSize.Width = (float)bounds.Width / (float)labels.Count;
                        slotSize.Height = bounds.Height * scaleFactor;
                        slotSize.Width += MathHelper.ayjn(padding.Width);
                        slotExtent = slotSize.Width;
                    }
                }
                else if (vertical)
                {
                    // The slot height is the per-slot height times the stride, so 300 px, 30 slots
                    // and stride 2 give 20 px.
                    slotSize.Height = (float)bounds.Height / (float)slotCount * axis.__n535fa30d7e25dd8a49f15367();
                    slotSize.Width = bounds.Width * scaleFactor;
                    // When this axis flag holds, the pass asks for stride plus step and restarts
                    // before any text is measured. This happens if an unrotated sample is taller
                    // than the slot, or a 90-degree sample is wider than it, while the stride is
                    // still below slotCount.
                    if (axis.__nc2356069e9d1e79ca9243781())
                    {
                        int angle = Math.Abs(rotation);
                        if (angle == 0 && axis.__n535fa30d7e25dd8a49f15367() < slotCount && slotSize.Height < sampleSize.Height)
                        {
                            axis.__n6b86b273ff34fce19d6b804e(axis.__n535fa30d7e25dd8a49f15367() + step);
                            continue;
                        }
                        if (angle == 90 && slotSize.Height < sampleSize.Width && axis.__n535fa30d7e25dd8a49f15367() < slotCount)
                        {
                            axis.__n6b86b273ff34fce19d6b804e(axis.__n535fa30d7e25dd8a49f15367() + step);
                            continue;
                        }
                    }
                    slotExtent = slotSize.Height;
                }
                else
                {
                    // A horizontal slot covers max(childCount, stride) slots. For example, 400 px
                    // over 20 slots with stride 2 and childCount 0 gives 40 px.
                    int span = childCount > axis.__n535fa30d7e25dd8a49f15367() ? childCount : axis.__n535fa30d7e25dd8a49f15367();
                    slotSize.Width = (float)bounds.Width / (float)slotCount * span;
                    slotSize.Height = bounds.Height * scaleFactor;
                    if (axis.__nc2356069e9d1e79ca9243781())
                    {
                        int angle = Math.Abs(rotation);
                        if (angle == 0 && slotSize.Width < sampleSize.Width)
                        {
                            axis.__n6b86b273ff34fce19d6b804e(axis.__n535fa30d7e25dd8a49f15367() + step);
                            continue;
                        }
                        if (angle == 90 && slotSize.Width < sampleSize.Height)
                        {
                            axis.__n6b86b273ff34fce19d6b804e(axis.__n535fa30d7e25dd8a49f15367() + step);
                            continue;
                        }
                    }
                    slotExtent = slotSize.Width;
                }

                // At 45 degrees, pitch is a whole-pixel share per label or per slot, because
                // Rectangle sizes are ints and the division is integer. For example, 500 px over 7
                // gives 71.
                float pitch = 0f;
                if (rotation == 45)
                {
                    if (chart.mww())
                    {
                        pitch = vertical ? bounds.Height / labels.Count : bounds.Width / labels.Count;
                    }
                    else
                    {
                        pitch = vertical ? bounds.Height / slotCount : bounds.Width / slotCount;
                    }
                }

                float maxWidth = 0f;
                float maxHeight = 0f;
                for (int index = 0; index < labels.Count; index++)
                {
                    // At 45 degrees each label gets its own slot length: the bounds length minus
                    // the pitches before its position and half a pitch, never less than the bounds
                    // times scaleFactor. With 500 px, pitch 71 and position 2, that is 322.5 px.
                    // __n44cb730c420480a0477b505a decides whether positions count from the first
                    // label or the last.
                    if (rotation == 45)
                    {
                        int slot = axis.__n44cb730c420480a0477b505a() ? index : labels.Count - 1 - index;
                        if (vertical)
                        {
                            slotSize.Width = bounds.Width * scaleFactor;
                            slotSize.Height = bounds.Height - slot * pitch - pitch / 2f;
                        }
                        else
                        {
                            slotSize.Width = bounds.Width - slot * pitch - pitch / 2f;
                            slotSize.Height = bounds.Height * scaleFactor;
                        }
                        if (slotSize.Width < bounds.Width * scaleFactor)
                        {
                            slotSize.Width = bounds.Width * scaleFactor;
                        }
                        if (slotSize.Height < bounds.Height * scaleFactor)
                        {
                            slotSize.Height = bounds.Height * scaleFactor;
                        }
                    }

                    // On the first label of the first pass only, pah() is passed the sample width
                    // times its own __n4b227777d4dd1fc61c6f884f value divided by scale, rounded by
                    // ayjn.
                    if (index == 0 && passCount <= 0)
                    {
                        axis.pah().__n6b86b273ff34fce19d6b804e(MathHelper.ayjn(sampleSize.Width * axis.pah().__n4b227777d4dd1fc61c6f884f() / scale));
                    }

                    string text;
                    if (passCount > 0)
                    {
                        text = cachedTexts[index];
                    }
                    else
                    {
                        // FormatAxisLabel is given percentChart as its scaling switch on this
                        // path.
                        text = FormatAxisLabel(axis, model, labels, cellValues, index, showAll, useCellFormats, useSourceFormat, percentChart, defaultFormat, defaultLinked);
                        cachedTexts[index] = text;
                    }

                    float textWidth;
                    float textHeight;
                    if (passCount > 0)
                    {
                        textWidth = cachedExtents[index, 0];
                        textHeight = cachedExtents[index, 1];
                    }
                    else
                    {
                        // The first cached extent comes from mtc; the second is the Width of the
                        // SizeF returned by mtb. Both feed maxWidth and maxHeight, which drive the
                        // rotation tests.
                        textWidth = TextMeasurer.mtc(context, text, textStyle.__n5feceb66ffc86f38d952786c());
                        SizeF measured = TextMeasurer.mtb(context, text, textStyle.__n5feceb66ffc86f38d952786c());
                        textHeight = measured.Width;
                        cachedExtents[index, 0] = textWidth;
                        cachedExtents[index, 1] = textHeight;
                    }
                    if (textWidth > maxWidth)
                    {
                        maxWidth = textWidth;
                    }
                    if (textHeight > maxHeight)
                    {
                        maxHeight = textHeight;
                    }

                    // In the horizontal unrotated case with levels, the slot is widened by one
                    // pixel before measuring.
                    if (hasLevels && rotation == 0 && !vertical)
                    {
                        slotSize.Width += 1f;
                    }

                    Size labelSize;
                    // With useSourceFormat the label is measured against the current slot on every
                    // pass, since the slot changes between passes; otherwise the unrotated size
                    // does not depend on the slot and the cached size is reused.
                    if (useSourceFormat)
                    {
                        labelSize = TextMeasurer.msy(context, text, rotation, textStyle.__n5feceb66ffc86f38d952786c(), slotSize, TextAlignment.Center, TextAlignment.Center);
                    }
                    else if (passCount > 0)
                    {
                        labelSize = cachedSizes[index];
                    }
                    else
                    {
                        labelSize = TextMeasurer.mta(context, text, textStyle.__n5feceb66ffc86f38d952786c());
                        cachedSizes[index] = labelSize;
                    }

                    if (labelSize.Width > width)
                    {
                        width = labelSize.Width;
                    }
                    if (labelSize.Height > height)
                    {
                        height = labelSize.Height;
                    }
                    // The start and end overflows are half the first and last label sizes along
                    // the axis, the parts that stick out past the axis ends when labels are
                    // centred on them.
                    if (index == 0)
                    {
                        startOverflow = vertical ? labelSize.Height / 2 : labelSize.Width / 2;
                    }
                    if (index == labels.Count - 1)
                    {
                        endOverflow = vertical ? labelSize.Height / 2 : labelSize.Width / 2;
                    }

                    // With levels in the horizontal unrotated case only the first label is
                    // measured. passCount is lowered so the increment after the loop leaves it
                    // unchanged, and the next pass formats and measures again instead of reading
                    // caches that were never filled.
                    if (hasLevels && index == 0 && rotation == 0 && !vertical)
                    {
                        passCount--;
                        break;
                    }
                }

                // ozd and oze are rewritten on every pass, so they keep the values from the last
                // pass.
                passCount++;
                axis.ozd = height;
                axis.oze = width;

                // When the widest text exceeds the slot, an unrotated pass whose tallest label is
                // over 1.5 sample heights passes 45 to the text style and reruns.
                if (useSourceFormat && slotExtent < maxWidth)
                {
                    if (rotation == 0 && height > sampleSize.Height * 1.5f)
                    {
                        textStyle.__n5feceb66ffc86f38d952786c(45);
                        continue;
                    }
                    // At 45 degrees the rotated extent is maxHeight·cos + sampleHeight·sin; with
                    // maxHeight 40 and a sample 10 px high this is about 35.4. Vertical axes or
                    // levels then compare it with the label width, and horizontal axes use the two
                    // tests below. In any of these cases 90 is passed to the text style.
                    if (rotation == 45)
                    {
                        double angle = Math.Abs(rotation) / 180d * Math.PI;
                        double extent = maxHeight * Math.Cos(angle) + sampleSize.Height * Math.Sin(angle);
                        if (vertical || hasLevels)
                        {
                            if (extent > width)
                            {
                                textStyle.__n5feceb66ffc86f38d952786c(90);
                                continue;
                            }
                        }
                        else
                        {
                            // Horizontal 45-degree labels are also switched when the extent is
                            // over 30% of the bounds height and the slot is over 2.5 sample
                            // heights, or when two cos-scaled sample heights plus 3 px exceed the
                            // slot. For a 10 px sample that second test needs a slot under about
                            // 17.1 px.
                            if (extent > bounds.Height * 0.3f && slotExtent > 2.5 * sampleSize.Height)
                            {
                                textStyle.__n5feceb66ffc86f38d952786c(90);
                                continue;
                            }
                            if (sampleSize.Height * Math.Cos(angle) * 2d + 3d > slotExtent)
                            {
                                textStyle.__n5feceb66ffc86f38d952786c(90);
                                continue;
                            }
                        }
                    }
                }
                else if (vertical
                    ? slotSize.Height / height > 2f && scaleFactor > 0.2 && slotSize.Width * 4f / 5f > maxWidth
                    : slotSize.Width / width > 2f && scaleFactor > 0.3)
                {
                    // The slot is more than twice the label, so the scale factor shrinks by a
                    // fifth and the pass reruns. Horizontally 0.55 becomes 0.44, 0.352 and 0.2816,
                    // then stops at 0.3; vertically it continues to 0.225 and 0.18, which ends it
                    // at 0.2.
                    scaleFactor = scaleFactor * 4f / 5f;
                    continue;
                }

                // While labels come within 5 px of filling their slot and the measurement still
                // changes, the stride grows by step up to slotCount. After that, a stride above 1
                // is reduced by one step, clamped at 1, and one last pass is made.
                if (axis.__nc2356069e9d1e79ca9243781() && !steppedBack)
                {
                    float currentExtent = vertical ? slotSize.Height : slotSize.Width;
                    int currentSize = vertical ? height : width;
                    bool unchanged = width == lastWidth && height == lastHeight && lastSlotExtent == currentExtent;
                    if (!unchanged && currentSize > currentExtent - 5f && axis.__n535fa30d7e25dd8a49f15367() < slotCount)
                    {
                        lastWidth = width;
                        lastHeight = height;
                        lastSlotExtent = currentExtent;
                        axis.__n6b86b273ff34fce19d6b804e(axis.__n535fa30d7e25dd8a49f15367() + step);
                        continue;
                    }
                    if (axis.__n535fa30d7e25dd8a49f15367() > 1)
                    {
                        axis.__n6b86b273ff34fce19d6b804e(axis.__n535fa30d7e25dd8a49f15367() - step);
                        if (axis.__n535fa30d7e25dd8a49f15367() < 1)
                        {
                            axis.__n6b86b273ff34fce19d6b804e(1);
                        }
                        steppedBack = true;
                        continue;
                    }
                }
                // A pass that needs no change ends the fitting loop.
                break;
            }

            // When __n44cb730c420480a0477b505a holds, the label order is reversed along the axis,
            // so the start and end overflows trade places.
            if (axis.__n44cb730c420480a0477b505a())
            {
                int swap = startOverflow;
                startOverflow = endOverflow;
                endOverflow = swap;
            }
        }
        else
        {
            // On this path the rotation is read once and not changed; the loop only adjusts the
            // scale factor and the stride.
            int labelRotation = textStyle.__nef2d127de37b942baad06145();
            if (labelRotation == 0 || labelRotation == 90 || labelRotation == -90)
            {
                // This path caches only the label texts, because the labels are measured against
                // the slot with msy on every pass.
                float scaleFactor = 0.5f;
                int lastWidth = 0;
                int lastHeight = 0;
                bool steppedBack = false;
                Size sampleSize = TextMeasurer.mta(context, RecordTableEnumerator.b("", 4), textStyle.__n5feceb66ffc86f38d952786c());
                int passCount = 0;
                string[] cachedTexts = new string[labels.Count];
                float widestLabel = 0f;

                // Before any pass, the widest text among the labels visited at the current stride
                // is found. Here and on the later paths FormatAxisLabel receives chart.mww() as
                // its scaling switch, whereas the first path and the angled path pass
                // percentChart.
                for (int index = 0; index < labels.Count; index += axis.__n535fa30d7e25dd8a49f15367())
                {
                    string text = FormatAxisLabel(axis, model, labels, cellValues, index, showAll, useCellFormats, useSourceFormat, chart.mww(), defaultFormat, defaultLinked);
                    float textWidth = TextMeasurer.mtc(context, text, textStyle.__n5feceb66ffc86f38d952786c());
                    if (textWidth > widestLabel)
                    {
                        widestLabel = textWidth;
                    }
                }

                while (true)
                {
                    width = 0;
                    height = 0;
                    startOverflow = 0;
                    endOverflow = 0;

                    if (chart.mww())
                    {
                        SizeF padding = TextMeasurer.msz(context, RecordTableEnumerator.b("", 4), textStyle.__n5feceb66ffc86f38d952786c());
                        if (vertical)
                        {
                            slotSize.Height = (float)bounds.Height / (float)labels.Count;
                            slotSize.Width = bounds.Width * scaleFactor;
                            slotSize.Height += MathHelper.ayjn(padding.Height);
                        }
                        else
                        {
                            slotSize.Width = (float)bounds.Width / (float)labels.Count;
                            slotSize.Height = bounds.Height * scaleFactor;
                            slotSize.Width += MathHelper.ayjn(padding.Width);
                        }
                    }
                    else if (vertical)
                    {
                        // These slot and stride tests follow the same rules as the first path's,
                        // using the fixed rotation.
                        slotSize.Height = (float)bounds.Height / (float)slotCount * axis.__n535fa30d7e25dd8a49f15367();
                        slotSize.Width = bounds.Width * scaleFactor;
                        if (axis.__nc2356069e9d1e79ca9243781())
                        {
                            int angle = Math.Abs(labelRotation);
                            if (angle == 0 && axis.__n535fa30d7e25dd8a49f15367() < slotCount && slotSize.Height < sampleSize.Height)
                            {
                                axis.__n6b86b273ff34fce19d6b804e(axis.__n535fa30d7e25dd8a49f15367() + step);
                                continue;
                            }
                            if (angle == 90 && slotSize.Height < sampleSize.Width && axis.__n535fa30d7e25dd8a49f15367() < slotCount)
                            {
                                axis.__n6b86b273ff34fce19d6b804e(axis.__n535fa30d7e25dd8a49f15367() + step);
                                continue;
                            }
                        }
                    }
                    else
                    {
                        int span = childCount > axis.__n535fa30d7e25dd8a49f15367() ? childCount : axis.__n535fa30d7e25dd8a49f15367();
                        slotSize.Width = (float)bounds.Width / (float)slotCount * span;
                        slotSize.Height = bounds.Height * scaleFactor;
                        if (axis.__nc2356069e9d1e79ca9243781())
                        {
                            int angle = Math.Abs(labelRotation);
                            if (angle == 0 && slotSize.Width < sampleSize.Width)
                            {
                                // An unrotated horizontal label wider than its slot asks for
                                // stride plus 1 rather than plus step.
                                axis.__n6b86b273ff34fce19d6b804e(axis.__n535fa30d7e25dd8a49f15367() + 1);
                                continue;
                            }
                            if (angle == 90 && slotSize.Width < sampleSize.Height)
                            {
                                axis.__n6b86b273ff34fce19d6b804e(axis.__n535fa30d7e25dd8a49f15367() + step);
                                continue;
                            }
                        }
                        // Unrotated horizontal slots are widened to the widest label when the
                        // stride is fixed or has already been stepped back, so msy measures
                        // against at least the widest text.
                        if (Math.Abs(labelRotation) == 0 && (!axis.__nc2356069e9d1e79ca9243781() || steppedBack) && slotSize.Width < widestLabel)
                        {
                            slotSize.Width = widestLabel;
                        }
                    }

                    // The loop steps by the current stride, so a rerun after a stride change can
                    // visit indexes not formatted before. The null test below formats those
                    // indexes instead of reading an empty cache entry.
                    for (int index = 0; index < labels.Count; index += axis.__n535fa30d7e25dd8a49f15367())
                    {
                        if (index == 0 && passCount <= 0)
                        {
                            axis.pah().__n6b86b273ff34fce19d6b804e(MathHelper.ayjp(sampleSize.Width * axis.pah().__n4b227777d4dd1fc61c6f884f() / scale));
                        }

                        string text;
                        if (passCount > 0 && cachedTexts[index] != null)
                        {
                            text = cachedTexts[index];
                        }
                        else
                        {
                            text = FormatAxisLabel(axis, model, labels, cellValues, index, showAll, useCellFormats, useSourceFormat, chart.mww(), defaultFormat, defaultLinked);
                            cachedTexts[index] = text;
                        }

                        Size labelSize = TextMeasurer.msy(context, text, labelRotation, textStyle.__n5feceb66ffc86f38d952786c(), slotSize, TextAlignment.Center, TextAlignment.Center);
                        if (labelSize.Width > width)
                        {
                            width = labelSize.Width;
                        }
                        if (labelSize.Height > height)
                        {
                            height = labelSize.Height;
                        }
                        if (index == 0)
                        {
                            startOverflow = vertical ? labelSize.Height / 2 : labelSize.Width / 2;
                        }
                        if (index == labels.Count - 1)
                        {
                            endOverflow = vertical ? labelSize.Height / 2 : labelSize.Width / 2;
                        }
                    }

                    passCount++;
                    axis.ozd = height;
                    axis.oze = width;

                    // Both orientations shrink the scale factor while the slot is over twice the
                    // label and the factor is above 0.3: 0.5 becomes 0.4, 0.32, and then 0.256,
                    // which stops.
                    if ((vertical ? slotSize.Height / height : slotSize.Width / width) > 2f && scaleFactor > 0.3)
                    {
                        scaleFactor = scaleFactor * 4f / 5f;
                        continue;
                    }

                    // Stride growth and back-off work as on the first path, but the unchanged test
                    // here compares only width and height, not the slot extent.
                    if (axis.__nc2356069e9d1e79ca9243781() && !steppedBack)
                    {
                        float currentExtent = vertical ? slotSize.Height : slotSize.Width;
                        int currentSize = vertical ? height : width;
                        bool unchanged = width == lastWidth && height == lastHeight;
                        if (!unchanged && currentSize > currentExtent - 5f && axis.__n535fa30d7e25dd8a49f15367() < slotCount)
                        {
                            lastWidth = width;
                            lastHeight = height;
                            axis.__n6b86b273ff34fce19d6b804e(axis.__n535fa30d7e25dd8a49f15367() + step);
                            continue;
                        }
                        if (axis.__n535fa30d7e25dd8a49f15367() > 1)
                        {
                            axis.__n6b86b273ff34fce19d6b804e(axis.__n535fa30d7e25dd8a49f15367() - step);
                            if (axis.__n535fa30d7e25dd8a49f15367() < 1)
                            {
                                axis.__n6b86b273ff34fce19d6b804e(1);
                            }
                            steppedBack = true;
                            continue;
                        }
                    }
                    break;
                }

                if (axis.__n44cb730c420480a0477b505a())
                {
                    int swap = startOverflow;
                    startOverflow = endOverflow;
                    endOverflow = swap;
                }
            }
            else if (labelRotation == 255)
            {
                // For rotation value 255 only the sample is measured. The width is one sample
                // width and the height is the longest label's character count times the sample
                // height, capped at half the bounds height: 8 characters at 12 px give 96, cut to
                // 75 when the bounds are 150 high. No overflow is recorded.
                Size sampleSize = TextMeasurer.mta(context, RecordTableEnumerator.b("", 4), textStyle.__n5feceb66ffc86f38d952786c());
                string longest = "";
                // The longest label is chosen by character count, and the first one wins among
                // equals.
                for (int index = 0; index < labels.Count; index += axis.__n535fa30d7e25dd8a49f15367())
                {
                    if (index == 0)
                    {
                        axis.pah().__n6b86b273ff34fce19d6b804e(MathHelper.ayjp(sampleSize.Width * axis.pah().__n4b227777d4dd1fc61c6f884f() / scale));
                    }
                    string text = FormatAxisLabel(axis, model, labels, cellValues, index, showAll, useCellFormats, useSourceFormat, chart.mww(), defaultFormat, defaultLinked);
                    if (text.Length > longest.Length)
                    {
                        longest = text;
                    }
                }
                width = sampleSize.Width;
                height = longest.Length * sampleSize.Height;
                if (height > bounds.Height / 2)
                {
                    height = bounds.Height / 2;
                }
                axis.ozd = height;
                axis.oze = width;
            }
            else
            {
                // Other angles are measured in a single pass with a fixed scale factor of 0.5 and
                // no stride changes.
                float scaleFactor = 0.5f;
                float area;
                // area is the length per label along the axis. Both branches divide the bounds
                // with integer arithmetic, so 500 px over 7 slots with stride 2 gives 71 × 2 =
                // 142.
                if (chart.mww())
                {
                    SizeF padding = TextMeasurer.msz(context, RecordTableEnumerator.b("", 4), textStyle.__n5feceb66ffc86f38d952786c());
                    if (vertical)
                    {
                        area = bounds.Height / labels.Count;
                        area += padding.Height;
                    }
                    else
                    {
                        area = bounds.Width / labels.Count;
                        area += padding.Width;
                    }
                }
                else
                {
                    area = vertical
                        ? bounds.Height / slotCount * axis.__n535fa30d7e25dd8a49f15367()
                        : bounds.Width / slotCount * axis.__n535fa30d7e25dd8a49f15367();
                }

                for (int index = 0; index < labels.Count; index++)
                {
                    int mirrored = labels.Count - 1 - index;
                    // A label's position counts from the first label or from the last. The choice
                    // depends on whether __n44cb730c420480a0477b505a agrees with the sign of the
                    // rotation.
                    int slot = (axis.__n44cb730c420480a0477b505a() == (labelRotation > 0)) ? index : mirrored;
                    // The slot length is the bounds length minus the areas before the label's
                    // position and half an area, never less than half the bounds.
                    if (vertical)
                    {
                        slotSize.Width = bounds.Width * scaleFactor;
                        slotSize.Height = bounds.Height - slot * area - area / 2f;
                    }
                    else
                    {
                        slotSize.Width = bounds.Width - slot * area - area / 2f;
                        slotSize.Height = bounds.Height * scaleFactor;
                    }
                    if (slotSize.Width < bounds.Width * scaleFactor)
                    {
                        slotSize.Width = bounds.Width * scaleFactor;
                    }
                    if (slotSize.Height < bounds.Height * scaleFactor)
                    {
                        slotSize.Height = bounds.Height * scaleFactor;
                    }

                    if (index == 0)
                    {
                        Size sampleSize = TextMeasurer.mta(context, RecordTableEnumerator.b("", 4), textStyle.__n5feceb66ffc86f38d952786c());
                        axis.pah().__n6b86b273ff34fce19d6b804e(MathHelper.ayjn(sampleSize.Width * axis.pah().__n4b227777d4dd1fc61c6f884f() / scale));
                    }

                    string text = FormatAxisLabel(axis, model, labels, cellValues, index, showAll, useCellFormats, useSourceFormat, percentChart, defaultFormat, defaultLinked);
                    Size labelSize = TextMeasurer.msy(context, text, labelRotation, textStyle.__n5feceb66ffc86f38d952786c(), slotSize, TextAlignment.Center, TextAlignment.Center);
                    if (labelSize.Width > width)
                    {
                        width = labelSize.Width;
                    }
                    if (labelSize.Height > height)
                    {
                        height = labelSize.Height;
                    }
                    // extent is the running maximum over the labels measured so far, not this
                    // label's size alone.
                    float extent = vertical ? height : width;

                    // Left and Center alignments put the overflow at the start side for positive
                    // angles, and Right and Justify for negative angles. Any other alignment skips
                    // the overflow step for this label, though its size has already been counted.
                    bool startSide;
                    switch (axis.ozv())
                    {
                        case AlignmentKind5.Left:
                        case AlignmentKind5.Center:
                            startSide = labelRotation > 0;
                            break;
                        case AlignmentKind5.Right:
                        case AlignmentKind5.Justify:
                            startSide = labelRotation < 0;
                            break;
                        default:
                            continue;
                    }

                    // The label's centre along the axis is centerIndex·area + area/2. Whatever
                    // part of extent lies beyond it becomes an overflow, truncated to int. With
                    // area 50 and centerIndex 0 the centre is 25, so an extent of 60 gives 35.
                    int centerIndex = (axis.__n44cb730c420480a0477b505a() == startSide) ? mirrored : index;
                    float center = centerIndex * area + area / 2f;
                    if (extent > center)
                    {
                        float overflow = extent - center;
                        if (startSide)
                        {
                            if (overflow > startOverflow)
                            {
                                startOverflow = (int)overflow;
                            }
                        }
                        else if (overflow > endOverflow)
                        {
                            endOverflow = (int)overflow;
                        }
                    }
                }
                axis.oze = width;
                axis.ozd = height;
            }
        }

        // Each level list adds one band after the labels: to the width on vertical axes, to the
        // height on horizontal ones. The stride is first passed back as 1.
        if (levels != null && levels.Length > 0 && cellValues.Count > 0)
        {
            axis.__n6b86b273ff34fce19d6b804e(1);
            int levelRotation = vertical ? 90 : 0;
            for (int level = 0; level < levels.Length; level++)
            {
                IList items = levels[level];
                if (vertical)
                {
                    // Each level's slot is the bounds length split evenly among its items using
                    // integer division, with half the cross dimension; level text is measured at
                    // 90 degrees on vertical axes and 0 on horizontal ones.
                    slotSize.Height = bounds.Height / items.Count;
                    slotSize.Width = bounds.Width * 0.5f;
                }
                else
                {
                    slotSize.Width = bounds.Width / items.Count;
                    slotSize.Height = bounds.Height * 0.5f;
                }
                Size levelSize = MeasureTextSize(context, items, levelRotation, textStyle, slotSize);
                if (vertical)
                {
                    width += levelSize.Width;
                }
                else
                {
                    height += levelSize.Height;
                }
            }
        }

        // ozb and ozc include the level bands, unlike ozd and oze.
        axis.ozb = width;
        axis.ozc = height;
        // For numeric cells both edge overflows become half the band size along the axis.
        // Text-formatted cells use the overflows measured above. In any other case ozf and ozg
        // keep their earlier values.
        if (IsNumericCell(axis, chart))
        {
            axis.ozf = vertical ? height / 2f : width / 2f;
            axis.ozg = axis.ozf;
        }
        else if (IsFormattedAsText(axis, chart))
        {
            axis.ozf = startOverflow;
            axis.ozg = endOverflow;
        }
        return new Size(width, height);
    }

    /// <summary>
    /// Builds one label's text from its value and a format chosen by the flags. The MultiLevel path
    /// matches a cell by value. Otherwise the cell at the same index supplies the format, or, when
    /// scaleValues is set, the default format is applied to the value scaled by a power of ten.
    /// </summary>
    private static string FormatAxisLabel(ChartSeries2 axis, ChartModel4 model, ArrayList labels, ArrayList cellValues, int index, bool showAll, bool useCellFormats, bool useSourceFormat, bool scaleValues, string defaultFormat, bool defaultLinked)
    {
        if (showAll)
        {
            // Starts from FormatCellValue and uses a cell's format only when both format flags
            // hold and a matching cell is found.
            string text = FormatCellValue(axis, labels[index]);
            if (useCellFormats && useSourceFormat)
            {
                foreach (CellValue3 cell in cellValues)
                {
                    // A cell matches when its ConvertToInt value equals the label converted with
                    // Convert.ToInt32, which rounds to the nearest integer with halves going to
                    // even, so a label of 2.5 matches a cell value of 2.
                    if (AxisTickCalculator.ConvertToInt(cell.__n5feceb66ffc86f38d952786c(), model.__n7a61b53701befdae0eeeffae()) != Convert.ToInt32(labels[index]))
                    {
                        continue;
                    }
                    // Only the first matching cell is used.
                    text = TextFormatter.bbja(axis.pab().__n3d914f9348c9cc0ff8a79716(), labels[index], cell.__nd4735e3a265e16eee03f5971(), cell.__n6b86b273ff34fce19d6b804e());
                    break;
                }
            }
            return text;
        }

        if (!useCellFormats)
        {
            return FormatCellValue(axis, labels[index]);
        }

        // Indexes past the end of cellValues get an empty format and an unlinked flag.
        string format = index < cellValues.Count ? ((CellValue3)cellValues[index]).__nd4735e3a265e16eee03f5971() : "";
        bool sourceLinked = index < cellValues.Count && ((CellValue3)cellValues[index]).__n6b86b273ff34fce19d6b804e();
        // With scaleValues the label is multiplied by ten to the integer power read from ozw(),
        // then formatted with the default format and flag. For example, 0.25 with an exponent of 2
        // becomes 25.
        if (scaleValues)
        {
            return TextFormatter.bbja(axis.pab().__n3d914f9348c9cc0ff8a79716(), (object)(Convert.ToDouble(labels[index]) * Math.Pow(10d, (int)axis.ozw().__n6b86b273ff34fce19d6b804e())), defaultFormat, defaultLinked);
        }
        return TextFormatter.bbja(axis.pab().__n3d914f9348c9cc0ff8a79716(), labels[index], format, sourceLinked);
    }
}
