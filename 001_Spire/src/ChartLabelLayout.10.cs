/*
 * Measures the labels of one chart axis to find how much space they need, returning the largest
 * label width and height and storing sizes and end overflows on the axis object. LayoutLabels
 * returns an empty size when axis.__n19581e27de7ced00ff1ce50b() is false, when the chart kind is
 * Pie, or when MathHelper3.rce(bounds) is true. Otherwise it copies the axis values, picks item
 * lists and groups from the chart model, and derives a division count and a retry step. One of
 * three branches then measures the labels: a retry loop over every value that may change rotation,
 * area scale and stride; a similar loop for 0 and ±90 degrees over every stride-th value; or a
 * single pass for other angles. Group bands are added last, and the axis and its text style keep
 * any changes made along the way.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct ChartLabelLayout
{
    /// <summary>
    /// bounds supplies the length along the axis (Height when isVertical, otherwise Width) and the
    /// cross length that is scaled into each label's area. Apart from the returned maxima, the
    /// method calls setters on the axis and style while retrying and writes its results into ahwx,
    /// ahwy, ahwv, ahww and, in two of the three final cases, ahwz and ahxa.
    /// </summary>
    internal static Size LayoutLabels(RenderContext3 context, AxisScale2 axis, Rectangle bounds, int divisionCount, bool isVertical, ChartSeries2 series)
    {
        // stringKey is passed with an empty string to TextLineFormatCollection.b. The result
        // serves both as the reference text measured for sample sizes and as the marker searched
        // for in each label at 281.
        int stringKey = 15;
        if (!axis.__n19581e27de7ced00ff1ce50b())
        {
            return new Size(0, 0);
        }
        if (axis.__n6f4b6612125fb3a0daecd279() == ChartKind.Pie)
        {
            return new Size(0, 0);
        }
        if (MathHelper3.rce(bounds))
        {
            return new Size(0, 0);
        }

        // Centred labels give each value its own division (see 92), after ahxv(false) and ahxl(1)
        // are called on the axis.
        bool centered = false;
        if (axis.__n4e07408562bedb8b60ce05c1() == LabelPosition.Center)
        {
            centered = true;
            axis.ahxv(false);
            axis.ahxl(1);
        }

        // A clone is taken so that the conversion below rewrites only the local list. The trimming
        // at 296 still writes into axis.ahxb itself.
        ArrayList values = (ArrayList)axis.ahxb.Clone();
        if (axis.__ne7f6c011776e8db7cd330b54())
        {
            // Each value is replaced by the result of axis.ahxl(double), so all later formatting
            // sees the converted numbers.
            for (int k = 0; k < values.Count; k++)
            {
                values[k] = axis.ahxl(Convert.ToDouble(values[k]));
            }
        }

        ChartModel model = axis.ahxq();
        bool modelFlag = model.aghh();
        ArrayList items;
        ArrayList[] groups;
        bool measureWrapped;
        // ahxr() selects which item list and group array are taken from model.aggy(). It also
        // selects the matching wrapped-measurement flag, avlm or avll.
        if (axis.ahxr() != 0)
        {
            items = model.aggy().avls();
            groups = model.aggy().avlv();
            measureWrapped = model.aggy().avlm;
        }
        else
        {
            items = model.aggy().avlq();
            groups = model.aggy().avlu();
            measureWrapped = model.aggy().avll;
        }

        // Groups count only when the array exists and is non-empty, so a null groups array never
        // reaches the loop at 783.
        bool hasGroups = groups != null && groups.Length > 0;
        // maxLabels acts as a minimum multiplier in the horizontal area width. With width 600, 12
        // divisions, stride 2 and maxLabels 3, each label gets 600 / 12 × 3 = 150.
        int maxLabels = pac(axis);
        TextStyle3 style = axis.ahxw();
        int fontScaleBase = 300;
        string formatCode = series.avkj().__n5feceb66ffc86f38d952786c(0).__n4fc82b26aecb47d2868c4efb();
        bool linkedFormat = series.avkj().__n5feceb66ffc86f38d952786c(0).__n6b51d431df5d7f141cbececc();
        // Scatter and bubble labels are formatted with formatCode and linkedFormat, both taken
        // from series.avkj().__n5feceb66ffc86f38d952786c(0). The value is rescaled by a power of
        // ten, and per-item formats are not used.
        bool isScatterLike = series.__n7902699be42c8a8e46fbbb45() == Spire.Presentation.Converter.Cells.Charts.Interface.Enums.ChartType_Chart.Scatter
            || series.__n7902699be42c8a8e46fbbb45() == Spire.Presentation.Converter.Cells.Charts.Interface.Enums.ChartType_Chart.Bubble;

        // For scatter and bubble, the style flag alone enables item formatting, even with an empty
        // item list; each label then gets an empty format. Other chart types need at least one
        // item, and groups with items also enable it.
        bool useItems = false;
        if (isScatterLike)
        {
            if (style.__n4e07408562bedb8b60ce05c1())
            {
                useItems = true;
            }
        }
        else
        {
            if (style.__n4e07408562bedb8b60ce05c1() && items.Count > 0)
            {
                useItems = true;
            }
            if (hasGroups && items.Count > 0)
            {
                useItems = true;
            }
        }

        SizeF area = new SizeF(0f, 0f);
        // divisions is the number of slots the axis length is split into and is used later as a
        // divisor. The default case subtracts one but clamps at 1: divisionCount 1 gives 0, which
        // becomes 1.
        int divisions;
        if (centered)
        {
            divisions = values.Count;
        }
        else if (axis.__n5feceb66ffc86f38d952786c() || model.__n624b60c58c9d8bfb6ff1886c())
        {
            divisions = divisionCount;
        }
        else
        {
            divisions = divisionCount - 1;
            if (divisions == 0)
            {
                divisions = 1;
            }
        }

        // step is the amount the stride moves per retry. It becomes 10 when a division is shorter
        // than one unit and 100 when it is shorter than a tenth of a unit. For example, 50 units
        // over 200 divisions gives 0.25, so step is 10; over 1000 divisions it gives 0.05, which
        // is 0.5 after multiplying by ten, so step is 100.
        int step = 1;
        if (!series.avle())
        {
            float ratio = (isVertical ? bounds.Height : bounds.Width) / (float)divisions;
            if (ratio < 1f)
            {
                step *= 10;
                if (ratio * 10f < 1f)
                {
                    step *= 10;
                }
            }
        }

        int width = 0;
        int height = 0;
        int startOverflow = 0;
        int endOverflow = 0;

        // First branch: a retry loop that measures every value and caches results from pass 0. It
        // adjusts rotation, area scale and stride until no rule asks for another pass.
        if (style.__n7902699be42c8a8e46fbbb45())
        {
            // scale is the share of the cross length given to each label's area. It starts at 0.55
            // and only ever shrinks, by factors of 4/5.
            float scale = 0.55f;
            int lastWidth = 0;
            int lastHeight = 0;
            float lastExtent = 0f;
            bool stepAdjusted = false;
            // sample is measured once, before the loop. It supplies the thresholds for the stride
            // and rotation checks and the value set at 251.
            Size sample = TextMeasurer2.aemr(context, Spire.Presentation.Collections.TextLineFormatCollection.b("", stringKey), style.__n5feceb66ffc86f38d952786c());
            int pass = 0;
            // These per-index caches are filled on pass 0. extents holds the rotated and plain
            // widths, sizes the unwrapped size, and texts the formatted label, so later passes
            // skip formatting and most measurement.
            float[,] extents = new float[values.Count, 2];
            Size[] sizes = new Size[values.Count];
            string[] texts = new string[values.Count];

            while (true)
            {
                // Maxima and overflows restart each pass because the area, rotation or stride may
                // have changed since the previous pass.
                width = 0;
                height = 0;
                startOverflow = 0;
                endOverflow = 0;
                float slotExtent;

                // With series.avle(), each value owns an equal share of the axis length, widened
                // by the keyed text's padding from aemo passed through MathHelper3.rcc. The stride
                // plays no part here.
                if (series.avle())
                {
                    SizeF padding = TextMeasurer2.aemo(context, Spire.Presentation.Collections.TextLineFormatCollection.b("", stringKey), style.__n5feceb66ffc86f38d952786c());
                    if (isVertical)
                    {
                        area.Height = bounds.Height / (float)values.Count;
                        area.Width = bounds.Width * scale;
                        area.Height += MathHelper3.rcc(padding.Height);
                        slotExtent = area.Height;
                    }
                    else
                    {
                        area.Width = bounds.Width / (float)values.Count;
                        area.Height = bounds.Height * scale;
                        area.Width += MathHelper3.rcc(padding.Width);
                        slotExtent = area.Width;
                    }
                }
                else if (isVertical)
                {
                    // The value read by __n535fa30d7e25dd8a49f15367() is the stride: the number of
                    // divisions one label spans, used as the index step at 545. It is passed to
                    // ahxl, plus or minus step, when retrying.
                    area.Height = bounds.Height / (float)divisions * axis.__n535fa30d7e25dd8a49f15367();
                    area.Width = bounds.Width * scale;
                    // Before any measuring, a stride too small for even the reference text is
                    // raised and the pass restarted. At angle 0 the slot is compared with the
                    // sample height; at 90 it is compared with the sample width, because rotated
                    // text runs along the axis. These restarts stop once the stride reaches
                    // divisions.
                    if (axis.__nc2356069e9d1e79ca9243781())
                    {
                        if (Math.Abs(style.__nef2d127de37b942baad06145()) == 0 && axis.__n535fa30d7e25dd8a49f15367() < divisions && area.Height < sample.Height)
                        {
                            axis.ahxl(axis.__n535fa30d7e25dd8a49f15367() + step);
                            continue;
                        }
                        if (Math.Abs(style.__nef2d127de37b942baad06145()) == 90 && area.Height < sample.Width && axis.__n535fa30d7e25dd8a49f15367() < divisions)
                        {
                            axis.ahxl(axis.__n535fa30d7e25dd8a49f15367() + step);
                            continue;
                        }
                    }
                    slotExtent = area.Height;
                }
                else
                {
                    // Horizontal slots are bounds.Width / divisions times the larger of the stride
                    // and maxLabels.
                    area.Width = bounds.Width / (float)divisions * (maxLabels <= axis.__n535fa30d7e25dd8a49f15367() ? axis.__n535fa30d7e25dd8a49f15367() : maxLabels);
                    area.Height = bounds.Height * scale;
                    if (axis.__nc2356069e9d1e79ca9243781())
                    {
                        if (Math.Abs(style.__nef2d127de37b942baad06145()) == 0 && area.Width < sample.Width)
                        {
                            axis.ahxl(axis.__n535fa30d7e25dd8a49f15367() + step);
                            continue;
                        }
                        // At 90 degrees, a slot narrower than the sample height also raises the
                        // stride. Without groups, 45 is also passed to the style, so the next pass
                        // tries a diagonal layout.
                        if (Math.Abs(style.__nef2d127de37b942baad06145()) == 90 && area.Width < sample.Height)
                        {
                            axis.ahxl(axis.__n535fa30d7e25dd8a49f15367() + step);
                            if (!hasGroups)
                            {
                                style.__n5feceb66ffc86f38d952786c(45);
                            }
                            continue;
                        }
                    }
                    slotExtent = area.Width;
                }

                // At 45 degrees, slotSize is one label's share of the axis length. Both operands
                // are integers, so for example 100 / 3 yields 33 before conversion to float.
                float slotSize = 0f;
                if (style.__nef2d127de37b942baad06145() == 45)
                {
                    if (series.avle())
                    {
                        slotSize = isVertical ? bounds.Height / values.Count : bounds.Width / values.Count;
                    }
                    else
                    {
                        slotSize = isVertical ? bounds.Height / divisions : bounds.Width / divisions;
                    }
                }

                float maxRotated = 0f;
                float maxSpan = 0f;
                for (int index = 0; index < values.Count; index++)
                {
                    // Each 45-degree label gets an area reaching from its slot's centre to the far
                    // end of the bounds, floored at the scaled cross length. For example, width
                    // 400, slotSize 50 and slot 2 give 400 - 100 - 25 = 275. The slot index is
                    // mirrored unless __n2c624232cdd221771294dfbb() is true.
                    if (style.__nef2d127de37b942baad06145() == 45)
                    {
                        int mirrored = values.Count - 1 - index;
                        int slot = axis.__n2c624232cdd221771294dfbb() ? index : mirrored;
                        if (isVertical)
                        {
                            area.Width = bounds.Width * scale;
                            area.Height = bounds.Height - slot * slotSize - slotSize / 2f;
                        }
                        else
                        {
                            area.Width = bounds.Width - slot * slotSize - slotSize / 2f;
                            area.Height = bounds.Height * scale;
                        }
                        if (area.Width < bounds.Width * scale)
                        {
                            area.Width = bounds.Width * scale;
                        }
                        if (area.Height < bounds.Height * scale)
                        {
                            area.Height = bounds.Height * scale;
                        }
                    }

                    // Only on the first label of the first pass, ahxw() receives sample.Width
                    // times its __n4b227777d4dd1fc61c6f884f(), divided by 300. For example, 12 ×
                    // 150 / 300 = 6.
                    if (index == 0 && pass <= 0)
                    {
                        axis.ahxw().__n6b86b273ff34fce19d6b804e(sample.Width * axis.ahxw().__n4b227777d4dd1fc61c6f884f() / fontScaleBase);
                    }

                    string text;
                    // Later passes reuse the pass-0 texts, so format choices are fixed after the
                    // first pass.
                    if (pass > 0)
                    {
                        text = texts[index];
                    }
                    else
                    {
                        if (!useItems)
                        {
                            text = pad(axis, values[index]);
                        }
                        else
                        {
                            string itemFormat = index < items.Count ? ((ListItem)items[index]).__nd4735e3a265e16eee03f5971() : "";
                            bool itemFlag = index < items.Count ? ((ListItem)items[index]).__n6b86b273ff34fce19d6b804e() : false;
                            if (isScatterLike)
                            {
                                // The value is multiplied by ten to the power of the truncated
                                // __n6b86b273ff34fce19d6b804e() of axis.ahxl(). For example, 2.5
                                // with exponent 3 formats as 2500.
                                text = TextLayoutHelper.FormatValue((double)values[index] * Math.Pow(10d, (double)(int)axis.ahxl().__n6b86b273ff34fce19d6b804e()), formatCode, linkedFormat);
                            }
                            else
                            {
                                text = TextLayoutHelper.FormatValue(values[index], itemFormat, itemFlag);
                            }
                        }
                        texts[index] = text;
                    }

                    // When the keyed marker occurs more than once, a run of more than three '0'
                    // characters directly before its last occurrence is cut off, together with
                    // everything after it. The shortened text replaces that entry of axis.ahxb.
                    // With the marker at 1 and 8 and zeros at 3 to 7, zeros is 5 and the first 3
                    // characters are kept.
                    int first = text.IndexOf(Spire.Presentation.Collections.TextLineFormatCollection.b("", stringKey));
                    if (first >= 0)
                    {
                        int last = text.LastIndexOf(Spire.Presentation.Collections.TextLineFormatCollection.b("", stringKey));
                        char[] chars = text.ToCharArray();
                        int zeros = 0;
                        if (last > first)
                        {
                            for (int position = last - 1; position > first && chars[position] == '0'; position--)
                            {
                                zeros++;
                            }
                            if (zeros > 3)
                            {
                                text = text.Substring(0, last - zeros);
                                axis.ahxb[index] = text;
                            }
                        }
                    }

                    float rotated;
                    float span;
                    // Rotated and plain widths are measured once on pass 0 and then reused. Their
                    // maxima, maxRotated and maxSpan, feed the rotation rules after the loop.
                    if (pass > 0)
                    {
                        rotated = extents[index, 0];
                        span = extents[index, 1];
                    }
                    else
                    {
                        rotated = TextMeasurer2.aemp(context, text, style.__n5feceb66ffc86f38d952786c(), !modelFlag);
                        SizeF plain = TextMeasurer2.aemq(context, text, style.__n5feceb66ffc86f38d952786c());
                        span = plain.Width;
                        extents[index, 0] = rotated;
                        extents[index, 1] = span;
                    }
                    if (rotated > maxRotated)
                    {
                        maxRotated = rotated;
                    }
                    if (span > maxSpan)
                    {
                        maxSpan = span;
                    }

                    Size labelSize;
                    // With measureWrapped, each label is remeasured every pass against the current
                    // area and rotation with centred alignment, because both change between
                    // passes. Otherwise the pass-0 size is reused.
                    if (measureWrapped)
                    {
                        labelSize = TextMeasurer2.aemq(context, text, style.__nef2d127de37b942baad06145(), style.__n5feceb66ffc86f38d952786c(), area, TextAlignment.Center, TextAlignment.Center);
                    }
                    else if (pass > 0)
                    {
                        labelSize = sizes[index];
                    }
                    else
                    {
                        labelSize = TextMeasurer2.aemr(context, text, style.__n5feceb66ffc86f38d952786c());
                        sizes[index] = labelSize;
                    }

                    if (labelSize.Width > width)
                    {
                        width = labelSize.Width;
                    }
                    if (labelSize.Height > height)
                    {
                        height = labelSize.Height;
                    }
                    // Half of the first and the last label's length along the axis is how far each
                    // reaches past its axis end. For example, a 40-wide first label on a
                    // horizontal axis gives 20.
                    if (index == 0)
                    {
                        startOverflow = isVertical ? labelSize.Height / 2 : labelSize.Width / 2;
                    }
                    if (index == values.Count - 1)
                    {
                        endOverflow = isVertical ? labelSize.Height / 2 : labelSize.Width / 2;
                    }
                }

                // axis.ahwx and ahwy are overwritten on every pass, so after the loop they hold
                // the last pass's maxima.
                pass++;
                axis.ahwx = height;
                axis.ahwy = width;

                // When wrapped labels are wider than a slot, the rules below may pass a new angle
                // to the style and rerun. Each of these rules fires only from a specific current
                // angle and moves to 45 or 90.
                if (measureWrapped && maxRotated > slotExtent)
                {
                    if (isVertical)
                    {
                        // A label that wraps to more than 1.5 reference heights at angle 0 tilts
                        // to 45.
                        if (style.__nef2d127de37b942baad06145() == 0 && height > sample.Height * 1.5f)
                        {
                            style.__n5feceb66ffc86f38d952786c(45);
                            continue;
                        }
                        if (style.__nef2d127de37b942baad06145() == 45)
                        {
                            // At 45 degrees, the width needed is maxSpan·cos + sample height·sin.
                            // With maxSpan 40 and sample height 10 that is about 35.4, and a
                            // widest label narrower than that switches to 90.
                            double radians = Math.Abs(style.__nef2d127de37b942baad06145()) / 180d * Math.PI;
                            double needed = maxSpan * Math.Cos(radians) + sample.Height * Math.Sin(radians);
                            if (needed > width)
                            {
                                style.__n5feceb66ffc86f38d952786c(90);
                                continue;
                            }
                        }
                    }
                    else if (hasGroups)
                    {
                        if (style.__nef2d127de37b942baad06145() != 90)
                        {
                            style.__n5feceb66ffc86f38d952786c(90);
                            continue;
                        }
                    }
                    else
                    {
                        // With a reference height of 10 the threshold is 14: slots at most 14 long
                        // go straight to 90, and longer ones go to 45 first.
                        if (style.__nef2d127de37b942baad06145() == 0 && height > sample.Height * 1.5f)
                        {
                            if (slotExtent <= sample.Height * 1.4)
                            {
                                style.__n5feceb66ffc86f38d952786c(90);
                            }
                            else
                            {
                                style.__n5feceb66ffc86f38d952786c(45);
                            }
                            continue;
                        }
                        if (style.__nef2d127de37b942baad06145() == 45 && slotExtent <= sample.Height * 1.4)
                        {
                            style.__n5feceb66ffc86f38d952786c(90);
                            continue;
                        }
                    }
                }
                else if (isVertical)
                {
                    // With no overflow, an area more than twice the label extent shrinks the scale
                    // by 4/5 and remeasures. The vertical floor of 0.2 allows five shrinks from
                    // 0.55, down to about 0.18. Vertically, the shrunken width must still exceed
                    // the widest rotated label.
                    if (area.Height / height > 2f && scale > 0.2 && area.Width * 4f / 5f > maxRotated)
                    {
                        scale = scale * 4f / 5f;
                        continue;
                    }
                }
                else
                {
                    // The horizontal floor of 0.3 allows three shrinks from 0.55: 0.44, 0.352 and
                    // then about 0.28.
                    if (area.Width / width > 2f && scale > 0.3)
                    {
                        scale = scale * 4f / 5f;
                        continue;
                    }
                }

                // While labels come within 5 units of filling their slot, the stride grows by step
                // and the pass reruns. Growth stops early when width, height and slot extent
                // repeat the previous growth attempt, meaning growth no longer has any effect.
                // Afterwards the stride drops by one step, not below 1, and stepAdjusted limits
                // that drop to one final pass.
                if (axis.__nc2356069e9d1e79ca9243781() && !stepAdjusted)
                {
                    if (isVertical)
                    {
                        bool unchanged = width == lastWidth && height == lastHeight && lastExtent == area.Height;
                        if (!unchanged && height > area.Height - 5f && axis.__n535fa30d7e25dd8a49f15367() < divisions)
                        {
                            lastWidth = width;
                            lastHeight = height;
                            lastExtent = area.Height;
                            axis.ahxl(axis.__n535fa30d7e25dd8a49f15367() + step);
                            continue;
                        }
                    }
                    else
                    {
                        bool unchanged = width == lastWidth && height == lastHeight && lastExtent == area.Width;
                        if (!unchanged && width > area.Width - 5f && axis.__n535fa30d7e25dd8a49f15367() < divisions)
                        {
                            lastWidth = width;
                            lastHeight = height;
                            lastExtent = area.Width;
                            axis.ahxl(axis.__n535fa30d7e25dd8a49f15367() + step);
                            continue;
                        }
                    }
                    if (axis.__n535fa30d7e25dd8a49f15367() > 1)
                    {
                        axis.ahxl(axis.__n535fa30d7e25dd8a49f15367() - step);
                        if (axis.__n535fa30d7e25dd8a49f15367() < 1)
                        {
                            axis.ahxl(1);
                        }
                        stepAdjusted = true;
                        continue;
                    }
                }
                break;
            }

            // When __n2c624232cdd221771294dfbb() is true, the two overflows trade ends, matching
            // the mirrored slot order.
            if (axis.__n2c624232cdd221771294dfbb())
            {
                int swap = startOverflow;
                startOverflow = endOverflow;
                endOverflow = swap;
            }
        }
        else if (style.__nef2d127de37b942baad06145() == 0 || style.__nef2d127de37b942baad06145() == 90 || style.__nef2d127de37b942baad06145() == -90)
        {
            // Second branch, for angles 0 and ±90: like the first, but scale starts at 0.5. It
            // measures only every stride-th value, always against the area, and caches only the
            // texts.
            float scale = 0.5f;
            int lastWidth = 0;
            int lastHeight = 0;
            bool stepAdjusted = false;
            Size sample = TextMeasurer2.aemr(context, Spire.Presentation.Collections.TextLineFormatCollection.b("", stringKey), style.__n5feceb66ffc86f38d952786c());
            int pass = 0;
            string[] texts = new string[values.Count];

            while (true)
            {
                width = 0;
                height = 0;
                startOverflow = 0;
                endOverflow = 0;

                if (series.avle())
                {
                    SizeF padding = TextMeasurer2.aemo(context, Spire.Presentation.Collections.TextLineFormatCollection.b("", stringKey), style.__n5feceb66ffc86f38d952786c());
                    if (isVertical)
                    {
                        area.Height = bounds.Height / (float)values.Count;
                        area.Width = bounds.Width * scale;
                        area.Height += MathHelper3.rcc(padding.Height);
                    }
                    else
                    {
                        area.Width = bounds.Width / (float)values.Count;
                        area.Height = bounds.Height * scale;
                        area.Width += MathHelper3.rcc(padding.Width);
                    }
                }
                else if (isVertical)
                {
                    area.Height = bounds.Height / (float)divisions * axis.__n535fa30d7e25dd8a49f15367();
                    area.Width = bounds.Width * scale;
                    if (axis.__nc2356069e9d1e79ca9243781())
                    {
                        if (Math.Abs(style.__nef2d127de37b942baad06145()) == 0 && axis.__n535fa30d7e25dd8a49f15367() < divisions && area.Height < sample.Height)
                        {
                            axis.ahxl(axis.__n535fa30d7e25dd8a49f15367() + step);
                            continue;
                        }
                        if (Math.Abs(style.__nef2d127de37b942baad06145()) == 90 && area.Height < sample.Width && axis.__n535fa30d7e25dd8a49f15367() < divisions)
                        {
                            axis.ahxl(axis.__n535fa30d7e25dd8a49f15367() + step);
                            continue;
                        }
                    }
                }
                else
                {
                    area.Width = bounds.Width / (float)divisions * (maxLabels <= axis.__n535fa30d7e25dd8a49f15367() ? axis.__n535fa30d7e25dd8a49f15367() : maxLabels);
                    area.Height = bounds.Height * scale;
                    if (axis.__nc2356069e9d1e79ca9243781())
                    {
                        if (Math.Abs(style.__nef2d127de37b942baad06145()) == 0 && area.Width < sample.Width)
                        {
                            axis.ahxl(axis.__n535fa30d7e25dd8a49f15367() + step);
                            continue;
                        }
                        if (Math.Abs(style.__nef2d127de37b942baad06145()) == 90 && area.Width < sample.Height)
                        {
                            axis.ahxl(axis.__n535fa30d7e25dd8a49f15367() + step);
                            continue;
                        }
                    }
                }

                // The indices visited depend on the current stride, so endOverflow is set only
                // when values.Count - 1 is a multiple of it. Ten values with stride 3 visit 0, 3,
                // 6 and 9; with stride 4 they visit only 0, 4 and 8.
                for (int index = 0; index < values.Count; index += axis.__n535fa30d7e25dd8a49f15367())
                {
                    if (index == 0 && pass <= 0)
                    {
                        axis.ahxw().__n6b86b273ff34fce19d6b804e(MathHelper3.rce((double)(sample.Width * axis.ahxw().__n4b227777d4dd1fc61c6f884f() / fontScaleBase)));
                    }

                    string text;
                    // A stride change may visit indices never formatted before, so the cache is
                    // used only when an entry exists.
                    if (pass > 0 && texts[index] != null)
                    {
                        text = texts[index];
                    }
                    else
                    {
                        if (!useItems)
                        {
                            text = pad(axis, values[index]);
                        }
                        else
                        {
                            string itemFormat = index < items.Count ? ((ListItem)items[index]).__nd4735e3a265e16eee03f5971() : "";
                            bool itemFlag = index < items.Count ? ((ListItem)items[index]).__n6b86b273ff34fce19d6b804e() : false;
                            // Here, the rescaled numeric format is chosen by series.avle() rather
                            // than by the scatter or bubble check.
                            if (series.avle())
                            {
                                text = TextLayoutHelper.FormatValue((double)values[index] * Math.Pow(10d, (double)(int)axis.ahxl().__n6b86b273ff34fce19d6b804e()), formatCode, linkedFormat);
                            }
                            else
                            {
                                text = TextLayoutHelper.FormatValue(values[index], itemFormat, itemFlag);
                            }
                        }
                        texts[index] = text;
                    }

                    Size labelSize = TextMeasurer2.aemq(context, text, style.__nef2d127de37b942baad06145(), style.__n5feceb66ffc86f38d952786c(), area, TextAlignment.Center, TextAlignment.Center);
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
                        startOverflow = isVertical ? labelSize.Height / 2 : labelSize.Width / 2;
                    }
                    if (index == values.Count - 1)
                    {
                        endOverflow = isVertical ? labelSize.Height / 2 : labelSize.Width / 2;
                    }
                }

                pass++;
                axis.ahwx = height;
                axis.ahwy = width;

                // Both directions shrink the scale while the area is more than twice the label
                // extent and scale is above 0.3. That allows three shrinks from 0.5: 0.4, 0.32 and
                // 0.256.
                if (isVertical)
                {
                    if (area.Height / height > 2f && scale > 0.3)
                    {
                        scale = scale * 4f / 5f;
                        continue;
                    }
                }
                else
                {
                    if (area.Width / width > 2f && scale > 0.3)
                    {
                        scale = scale * 4f / 5f;
                        continue;
                    }
                }

                // This is the same stride tuning as in the first branch, except that growth ends
                // only when width and height repeat; the slot extent is not compared.
                if (axis.__nc2356069e9d1e79ca9243781() && !stepAdjusted)
                {
                    bool unchanged = width == lastWidth && height == lastHeight;
                    if (isVertical)
                    {
                        if (!unchanged && height > area.Height - 5f && axis.__n535fa30d7e25dd8a49f15367() < divisions)
                        {
                            lastWidth = width;
                            lastHeight = height;
                            axis.ahxl(axis.__n535fa30d7e25dd8a49f15367() + step);
                            continue;
                        }
                    }
                    else
                    {
                        if (!unchanged && width > area.Width - 5f && axis.__n535fa30d7e25dd8a49f15367() < divisions)
                        {
                            lastWidth = width;
                            lastHeight = height;
                            axis.ahxl(axis.__n535fa30d7e25dd8a49f15367() + step);
                            continue;
                        }
                    }
                    if (axis.__n535fa30d7e25dd8a49f15367() > 1)
                    {
                        axis.ahxl(axis.__n535fa30d7e25dd8a49f15367() - step);
                        if (axis.__n535fa30d7e25dd8a49f15367() < 1)
                        {
                            axis.ahxl(1);
                        }
                        stepAdjusted = true;
                        continue;
                    }
                }
                break;
            }

            if (axis.__n2c624232cdd221771294dfbb())
            {
                int swap = startOverflow;
                startOverflow = endOverflow;
                endOverflow = swap;
            }
        }
        else
        {
            // Third branch, for other angles: a single pass with no retries. Each label gets an
            // area from its slot centre to the far end, and end overflows come from how far labels
            // reach past their slot offsets.
            float scale = 0.5f;
            float slotSize;
            // slotSize is the length per label. With series.avle() it is one value's share plus
            // padding; otherwise it is bounds / divisions times the stride, where the integer
            // division truncates first, so 100 / 3 × 2 = 66.
            if (series.avle())
            {
                SizeF padding = TextMeasurer2.aemo(context, Spire.Presentation.Collections.TextLineFormatCollection.b("", stringKey), style.__n5feceb66ffc86f38d952786c());
                if (isVertical)
                {
                    slotSize = bounds.Height / values.Count;
                    slotSize += padding.Height;
                }
                else
                {
                    slotSize = bounds.Width / values.Count;
                    slotSize += padding.Width;
                }
            }
            else if (isVertical)
            {
                slotSize = bounds.Height / divisions * axis.__n535fa30d7e25dd8a49f15367();
            }
            else
            {
                slotSize = bounds.Width / divisions * axis.__n535fa30d7e25dd8a49f15367();
            }

            for (int index = 0; index < values.Count; index++)
            {
                int mirrored = values.Count - 1 - index;
                // The slot is mirrored when __n2c624232cdd221771294dfbb() disagrees with whether
                // the angle is positive, so the direction depends on both.
                int slot = axis.__n2c624232cdd221771294dfbb() == (style.__nef2d127de37b942baad06145() > 0) ? index : mirrored;
                if (isVertical)
                {
                    area.Width = bounds.Width * scale;
                    area.Height = bounds.Height - slot * slotSize - slotSize / 2f;
                }
                else
                {
                    area.Width = bounds.Width - slot * slotSize - slotSize / 2f;
                    area.Height = bounds.Height * scale;
                }
                if (area.Width < bounds.Width * scale)
                {
                    area.Width = bounds.Width * scale;
                }
                if (area.Height < bounds.Height * scale)
                {
                    area.Height = bounds.Height * scale;
                }

                // The value on ahxw() is set once, on the first label, from a reference size
                // measured only here.
                if (index == 0)
                {
                    Size sample = TextMeasurer2.aemr(context, Spire.Presentation.Collections.TextLineFormatCollection.b("", stringKey), style.__n5feceb66ffc86f38d952786c());
                    axis.ahxw().__n6b86b273ff34fce19d6b804e(sample.Width * axis.ahxw().__n4b227777d4dd1fc61c6f884f() / fontScaleBase);
                }

                string text;
                if (!useItems)
                {
                    text = pad(axis, values[index]);
                }
                else
                {
                    string itemFormat = index < items.Count ? ((ListItem)items[index]).__nd4735e3a265e16eee03f5971() : "";
                    bool itemFlag = index < items.Count ? ((ListItem)items[index]).__n6b86b273ff34fce19d6b804e() : false;
                    if (isScatterLike)
                    {
                        text = TextLayoutHelper.FormatValue((double)values[index] * Math.Pow(10d, (double)(int)axis.ahxl().__n6b86b273ff34fce19d6b804e()), formatCode, linkedFormat);
                    }
                    else
                    {
                        text = TextLayoutHelper.FormatValue(values[index], itemFormat, itemFlag);
                    }
                }

                Size labelSize = TextMeasurer2.aemq(context, text, style.__nef2d127de37b942baad06145(), style.__n5feceb66ffc86f38d952786c(), area, TextAlignment.Center, TextAlignment.Center);
                if (labelSize.Width > width)
                {
                    width = labelSize.Width;
                }
                if (labelSize.Height > height)
                {
                    height = labelSize.Height;
                }

                // extent is the running maximum over the labels so far, not this label's own size.
                float extent = isVertical ? height : width;
                // axis.ahxk() is read only as a LineJoin to choose a side. Miter and Bevel count
                // toward the start for positive angles, and Round and MiterClipped for negative
                // ones. Any other value records no overflow.
                LineJoin side = axis.ahxk();
                if (side == LineJoin.Miter || side == LineJoin.Bevel || side == LineJoin.Round || side == LineJoin.MiterClipped)
                {
                    bool atStart = (side == LineJoin.Miter || side == LineJoin.Bevel)
                        ? style.__nef2d127de37b942baad06145() > 0
                        : style.__nef2d127de37b942baad06145() < 0;
                    int position = axis.__n2c624232cdd221771294dfbb() == atStart ? mirrored : index;
                    // offset is the distance from the axis end to the label's slot centre. With
                    // extent 80, position 1 and slotSize 50, the offset is 75 and the overflow is
                    // 5, truncated to an int.
                    float offset = position * slotSize + slotSize / 2f;
                    if (extent > offset)
                    {
                        float overflow = extent - offset;
                        if (atStart)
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
            }

            // ahwx and ahwy are written once, after all labels, because this branch has no passes.
            axis.ahwy = width;
            axis.ahwx = height;
        }

        // Group labels are measured after the main labels, once ahxl(1) has been called. Each
        // group's size adds a band: widths add up on a vertical axis, heights on a horizontal one.
        if (hasGroups && items.Count > 0)
        {
            axis.ahxl(1);
            int groupAngle = isVertical ? 90 : 0;
            for (int g = 0; g < groups.Length; g++)
            {
                IList group = groups[g];
                if (isVertical)
                {
                    // Each group splits the axis length by its item count in integer arithmetic,
                    // before the cast, so every group must be non-empty.
                    area.Height = (float)(bounds.Height / group.Count);
                    area.Width = bounds.Width * 0.5f;
                }
                else
                {
                    area.Width = (float)(bounds.Width / group.Count);
                    area.Height = bounds.Height * 0.5f;
                }
                // pad measures the group at 90 degrees on a vertical axis and at 0 otherwise,
                // inside an area that is half the cross length.
                Size groupSize = pad(context, group, groupAngle, style, area);
                if (isVertical)
                {
                    width += groupSize.Width;
                }
                else
                {
                    height += groupSize.Height;
                }
            }
        }

        // ahwv and ahww keep the totals, including group bands, while ahwx and ahwy keep the
        // maxima from label measurement alone.
        axis.ahwv = width;
        axis.ahww = height;
        // When pac(axis, series) holds, both end overflows are half the total extent; height 30
        // gives 15. Failing that, the measured first and last overflows are used when pad(axis,
        // series) holds. Otherwise ahwz and ahxa are not written.
        if (pac(axis, series))
        {
            axis.ahwz = isVertical ? height / 2f : width / 2f;
            axis.ahxa = axis.ahwz;
        }
        else if (pad(axis, series))
        {
            axis.ahwz = startOverflow;
            axis.ahxa = endOverflow;
        }
        return new Size(width, height);
    }
}
