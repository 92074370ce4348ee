internal partial struct AxisPainter {
    /// <summary>
    /// Measures the box that a range's label texts need and returns it as width and height. On the
    /// way it writes results onto range (apxh, apxi, apxj, apxk, apxl, apxm). It can also change
    /// the range's step value through __n6b86b273ff34fce19d6b804e and the style's angle. Which of
    /// three strategies runs depends on style: an iterative loop that may rotate labels, an
    /// iterative loop for 0 and ±90 degrees, or a single pass for any other angle.
    /// </summary>
    internal static System.Drawing.Size ComputeCellSize(RenderContext3 context, AxisRange range, System.Drawing.Rectangle bounds, System.Drawing.Rectangle plotBounds, int tickCount, bool vertical, CellFormat4 format) {
        // Every RecordTableEnumerator.b call below gets this key together with an empty string.
        // Each sample measurement and the date-mode check therefore use the same arguments.
        int textKey = 3;
        // Each of these three guards returns a zero size before this method writes anything to
        // range.
        if (!range.__n19581e27de7ced00ff1ce50b()) {
            return new System.Drawing.Size(0, 0);
        }
        if (range.__n6f4b6612125fb3a0daecd279() == LayoutMode2.None) {
            return new System.Drawing.Size(0, 0);
        }
        if (MathUtil.adhg(bounds)) {
            return new System.Drawing.Size(0, 0);
        }

        bool slotPerValue = false;
        // With Direction.Both every value gets its own slot, and slotCount later becomes
        // values.Count. Before the conversion check below, __ne7f6c011776e8db7cd330b54 is called
        // with false and the step value is set to 1.
        if (range.__n4e07408562bedb8b60ce05c1() == Direction.Both) {
            slotPerValue = true;
            range.__ne7f6c011776e8db7cd330b54(false);
            range.__n6b86b273ff34fce19d6b804e(1);
        }

        // This branch edits range.apxn in place, not a copy. Each entry that casts to string and
        // parses with Convert.ToDateTime under the current culture is replaced by its short date
        // text. Any entry that throws is left untouched because the catch is empty.
        if (range.__n785f3ec7eb32f30b90cd0fcf().__nd4735e3a265e16eee03f5971() == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", textKey)) {
            for (int k = 0; k < range.apxn.Count; k++) {
                try {
                    string source = (string)range.apxn[k];
                    System.DateTime date = System.Convert.ToDateTime(source);
                    string shortDate = date.ToShortDateString();
                    range.apxn[k] = shortDate;
                } catch {
                }
            }
        }

        // The clone is shallow, so replacing items by index below changes only this local list and
        // leaves range.apxn as it was.
        System.Collections.ArrayList values = (System.Collections.ArrayList)range.apxn.Clone();
        if (range.__ne7f6c011776e8db7cd330b54()) {
            for (int k = 0; k < values.Count; k++) {
                values[k] = range.apyc(System.Convert.ToDouble(values[k]));
            }
        }

        TextMetrics metrics = range.apyi();
        bool metricsFlag = metrics.ajnc();
        System.Collections.ArrayList labelItems;
        System.Collections.ArrayList[] groups;
        bool rotateLabels;
        // When apyj is nonzero, the second set of label items, groups and rotation flag from
        // metrics.ajms() is used; otherwise the first set is used.
        if ((int)range.apyj() != 0) {
            labelItems = metrics.ajms().oaz();
            groups = metrics.ajms().obc();
            rotateLabels = metrics.ajms().oat;
        } else {
            labelItems = metrics.ajms().oax();
            groups = metrics.ajms().obb();
            rotateLabels = metrics.ajms().oas;
        }

        // Groups count only when the array is non-null and has at least one entry. The same test
        // decides whether labels may be forced to 90 degrees and whether group sizes are added at
        // the end.
        bool hasGroups = groups != null && groups.Length > 0;
        // The horizontal branches use autoFitStep as the smallest span, so a cell never covers
        // fewer slots than this.
        int autoFitStep = MeasureAutoFitHeight(range);
        LabelStyle style = range.apyn();
        // The divisor in the per-pass size adjustment. For example, a sample width of 60 and a
        // value of 150 give 60 * 150 / 300 = 30.
        int baseSize = 300;
        // The number format and its flag always come from entry 0 of format.afib(). Only the
        // scaled text path below reads them.
        string numberFormat = format.afib().__n5feceb66ffc86f38d952786c(0).__n6b51d431df5d7f141cbececc();
        bool formatFlag = format.afib().__n5feceb66ffc86f38d952786c(0).__n3fdba35f04dc8c462986c992();
        string itemFormat = "";
        bool itemFlag = false;
        bool useItems = false;
        // Scaled formats format each value times ten to the power read from range.apyc(), using
        // the number format above rather than the per-item format.
        bool scaledFormat = format.__n4a44dc15364204a80fe80e90() == TokenKind3.ScaledCustom || format.__n4a44dc15364204a80fe80e90() == TokenKind3.Scaled;
        // For scaled formats the style flag alone turns on item formatting. Otherwise items are
        // used only when some exist and either the style flag is set or groups are present.
        if (scaledFormat) {
            if (style.__n4e07408562bedb8b60ce05c1()) {
                useItems = true;
            }
        } else {
            if (style.__n4e07408562bedb8b60ce05c1() && labelItems.Count > 0) {
                useItems = true;
            }
            if (hasGroups && labelItems.Count > 0) {
                useItems = true;
            }
        }

        System.Drawing.SizeF cellSize = new System.Drawing.SizeF(0f, 0f);
        int slotCount;
        // Without per-value slots, the labels fill the gaps between ticks. For example, 5 ticks
        // give 4 slots, unless the range flag or the metrics flag makes it 5. One tick would give
        // 0, which is raised to 1 so the divisions below stay finite.
        if (slotPerValue) {
            slotCount = values.Count;
        } else if (range.__n5feceb66ffc86f38d952786c() || metrics.__ne29c9c180c6279b0b02abd6a()) {
            slotCount = tickCount;
        } else {
            slotCount = tickCount - 1;
            if (slotCount == 0) {
                slotCount = 1;
            }
        }

        // When a slot would be under one pixel, step grows tenfold, or a hundredfold if even ten
        // slots are under a pixel. For example, a side of 50 over 200 slots is 0.25, and times 10
        // is 2.5, so step is 10. Over 1000 slots it is 0.05, then 0.5, so step is 100.
        int step = 1;
        if (!format.afix()) {
            float side = vertical ? bounds.Height : bounds.Width;
            if (side / (float)slotCount < 1f) {
                float scaled = side / (float)slotCount * 10f;
                step *= 10;
                if (scaled < 1f) {
                    step *= 10;
                }
            }
        }

        // width and height hold the largest label box measured. The two overhangs hold how far the
        // first and last labels reach past their slot centres along the axis.
        int width = 0;
        int height = 0;
        int leadOverhang = 0;
        int trailOverhang = 0;

        // First strategy: a loop that re-measures after each change to the step value, the label
        // angle or fillRatio, until none of its retry conditions holds.
        if (style.__n7902699be42c8a8e46fbbb45()) {
            // fillRatio is the share of the cross-axis bound a cell may use. It starts at 0.55 and
            // shrinks by 4/5 while labels leave much spare room.
            float fillRatio = 0.55f;
            // These remember the size and extent from the last step increase, so step growth stops
            // once a pass measures exactly the same again.
            int lastWidth = 0;
            int lastHeight = 0;
            float lastExtent = 0f;
            // Set once the step value has been backed off, so growth and back-off each happen at
            // most once per loop.
            bool stepLocked = false;
            System.Drawing.Size sampleSize = TextLayoutHelper.MeasureTextSize(context, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", textKey), style.__n5feceb66ffc86f38d952786c());
            int pass = 0;
            // Per-index caches filled on pass 0. Texts and line widths depend only on the value
            // and font, so later passes, which change only angle, step or ratio, reuse them.
            // Column 0 holds the longest line and column 1 the unbounded width.
            float[,] lineWidths = new float[values.Count, 2];
            System.Drawing.Size[] textSizes = new System.Drawing.Size[values.Count];
            string[] texts = new string[values.Count];
            while (true) {
                width = 0;
                height = 0;
                leadOverhang = 0;
                trailOverhang = 0;
                float available;
                // In this mode cells are sized by the number of values, not slots, and widened by
                // MathUtil.adhd of the sample's overflow.
                if (format.afix()) {
                    System.Drawing.SizeF padding = TextLayoutHelper.MeasureTextOverflow(context, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", textKey), style.__n5feceb66ffc86f38d952786c());
                    if (vertical) {
                        cellSize.Height = (float)bounds.Height / (float)values.Count;
                        cellSize.Width = bounds.Width * fillRatio;
                        cellSize.Height += MathUtil.adhd(padding.Height);
                        available = cellSize.Height;
                    } else {
                        cellSize.Width = (float)bounds.Width / (float)values.Count;
                        cellSize.Height = bounds.Height * fillRatio;
                        cellSize.Width += MathUtil.adhd(padding.Width);
                        available = cellSize.Width;
                    }
                } else if (vertical) {
                    // For example, a height of 400 over 20 slots with a step value of 2 gives 40
                    // per cell.
                    cellSize.Height = (float)bounds.Height / (float)slotCount * range.__n535fa30d7e25dd8a49f15367();
                    cellSize.Width = bounds.Width * fillRatio;
                    // While auto-stepping is on, the step value grows by step until one sample
                    // line fits. At 0 degrees the check is against the sample's height; at 90
                    // degrees it is against the sample's width, because the text runs along the
                    // axis.
                    if (range.__nc2356069e9d1e79ca9243781()) {
                        int angle = System.Math.Abs(style.__nef2d127de37b942baad06145());
                        if (angle == 0 && range.__n535fa30d7e25dd8a49f15367() < slotCount && cellSize.Height < sampleSize.Height) {
                            System.Drawing.SizeF fullSize = context.__n5feceb66ffc86f38d952786c(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", textKey), style.__n5feceb66ffc86f38d952786c());
                            System.Drawing.SizeF innerSize = context.__n5feceb66ffc86f38d952786c(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", textKey), style.__n5feceb66ffc86f38d952786c());
                            double lineHeight = fullSize.Height - innerSize.Height;
                            double half = (innerSize.Height - lineHeight) / 2d;
                            lineHeight += half;
                            if (cellSize.Height < lineHeight) {
                                range.__n6b86b273ff34fce19d6b804e(range.__n535fa30d7e25dd8a49f15367() + step);
                                continue;
                            }
                        } else if (angle == 90 && cellSize.Height < sampleSize.Width && range.__n535fa30d7e25dd8a49f15367() < slotCount) {
                            range.__n6b86b273ff34fce19d6b804e(range.__n535fa30d7e25dd8a49f15367() + step);
                            continue;
                        }
                    }
                    available = cellSize.Height;
                } else {
                    // For example, with autoFitStep 3 and a step value of 1, span is 3, so a width
                    // of 600 over 30 slots gives 60.
                    int span = autoFitStep <= range.__n535fa30d7e25dd8a49f15367() ? range.__n535fa30d7e25dd8a49f15367() : autoFitStep;
                    cellSize.Width = (float)bounds.Width / (float)slotCount * span;
                    cellSize.Height = bounds.Height * fillRatio;
                    if (range.__nc2356069e9d1e79ca9243781()) {
                        int angle = System.Math.Abs(style.__nef2d127de37b942baad06145());
                        if (angle == 0 && cellSize.Width < sampleSize.Width) {
                            range.__n6b86b273ff34fce19d6b804e(range.__n535fa30d7e25dd8a49f15367() + step);
                            continue;
                        }
                        // At 90 degrees a cell narrower than the sample's height grows by step.
                        // Without groups the angle also drops to 45, which needs less width per
                        // label.
                        if (angle == 90 && cellSize.Width < sampleSize.Height) {
                            range.__n6b86b273ff34fce19d6b804e(range.__n535fa30d7e25dd8a49f15367() + step);
                            if (!hasGroups) {
                                style.__n5feceb66ffc86f38d952786c(45);
                            }
                            continue;
                        }
                    }
                    available = cellSize.Width;
                }

                // At 45 degrees each label is sized from its own slot position, so the slot pitch
                // is needed; it stays 0 otherwise.
                float slotSize = 0f;
                if (style.__nef2d127de37b942baad06145() == 45) {
                    if (format.afix()) {
                        slotSize = vertical ? bounds.Height / values.Count : bounds.Width / values.Count;
                    } else {
                        slotSize = vertical ? bounds.Height / slotCount : bounds.Width / slotCount;
                    }
                }

                float longestLine = 0f;
                float widestText = 0f;
                for (int index = 0; index < values.Count; index++) {
                    // A tilted label may run from its slot centre to the far edge of bounds. For
                    // example, width 600, pitch 60 and slot 2 give 600 - 120 - 30 = 450. The
                    // result is floored at the fillRatio share, and __n73475cb40a568e8da8a045ce
                    // chooses between forward and reversed slot order.
                    if (style.__nef2d127de37b942baad06145() == 45) {
                        int reverseIndex = values.Count - 1 - index;
                        int slot = range.__n73475cb40a568e8da8a045ce() ? index : reverseIndex;
                        if (vertical) {
                            cellSize.Width = bounds.Width * fillRatio;
                            cellSize.Height = bounds.Height - slot * slotSize - slotSize / 2f;
                        } else {
                            cellSize.Width = bounds.Width - slot * slotSize - slotSize / 2f;
                            cellSize.Height = bounds.Height * fillRatio;
                        }
                        if (cellSize.Width < bounds.Width * fillRatio) {
                            cellSize.Width = bounds.Width * fillRatio;
                        }
                        if (cellSize.Height < bounds.Height * fillRatio) {
                            cellSize.Height = bounds.Height * fillRatio;
                        }
                    }
                    // Runs once, on the first value of the first pass, scaling the sample width by
                    // baseSize as in the example above.
                    if (index == 0 && pass <= 0) {
                        range.apyn().__n6b86b273ff34fce19d6b804e(sampleSize.Width * range.apyn().__n4b227777d4dd1fc61c6f884f() / baseSize);
                    }

                    string text;
                    // Later passes reuse the cached texts, so formatting runs once per value
                    // however many retries follow.
                    if (pass > 0) {
                        text = texts[index];
                    } else {
                        if (!useItems) {
                            text = FormatCellText(range, values[index]);
                        } else {
                            itemFormat = index < labelItems.Count ? ((LabelItem2)labelItems[index]).__nd4735e3a265e16eee03f5971() : "";
                            itemFlag = index < labelItems.Count && ((LabelItem2)labelItems[index]).__n6b86b273ff34fce19d6b804e();
                            if (scaledFormat) {
                                text = TextFormatter2.wtg(metrics.__n3d914f9348c9cc0ff8a79716(), System.Convert.ToDouble(values[index]) * System.Math.Pow(10d, (int)range.apyc().__n6b86b273ff34fce19d6b804e()), numberFormat, formatFlag);
                            } else {
                                text = TextFormatter2.wtg(metrics.__n3d914f9348c9cc0ff8a79716(), values[index], itemFormat, itemFlag);
                            }
                        }
                        texts[index] = text;
                    }

                    float lineWidth;
                    float textWidth;
                    if (pass > 0) {
                        lineWidth = lineWidths[index, 0];
                        textWidth = lineWidths[index, 1];
                    } else {
                        lineWidth = TextLayoutHelper.MeasureLongestLine2(context, text, style.__n5feceb66ffc86f38d952786c(), !metricsFlag);
                        textWidth = TextLayoutHelper.MeasureUnboundedText(context, text, style.__n5feceb66ffc86f38d952786c()).Width;
                        lineWidths[index, 0] = lineWidth;
                        lineWidths[index, 1] = textWidth;
                    }
                    if (lineWidth > longestLine) {
                        longestLine = lineWidth;
                    }
                    if (textWidth > widestText) {
                        widestText = textWidth;
                    }

                    System.Drawing.Size textSize;
                    // Rotated sizes depend on the current angle and cellSize, so they are measured
                    // again every pass. Plain sizes come from the cache after pass 0.
                    if (rotateLabels) {
                        textSize = TextLayoutHelper.MeasureRotatedText(context, text, style.__nef2d127de37b942baad06145(), style.__n5feceb66ffc86f38d952786c(), cellSize, TextAlignment.Center, TextAlignment.Center);
                    } else if (pass > 0) {
                        textSize = textSizes[index];
                    } else {
                        textSize = TextLayoutHelper.MeasureTextSize(context, text, style.__n5feceb66ffc86f38d952786c());
                        textSizes[index] = textSize;
                    }
                    if (textSize.Width > width) {
                        width = textSize.Width;
                    }
                    if (textSize.Height > height) {
                        height = textSize.Height;
                    }
                    // Half of the first and last labels' extent along the axis becomes the lead
                    // and trail overhang.
                    if (index == 0) {
                        leadOverhang = vertical ? textSize.Height / 2 : textSize.Width / 2;
                    }
                    if (index == values.Count - 1) {
                        trailOverhang = vertical ? textSize.Height / 2 : textSize.Width / 2;
                    }
                }

                // The sizes from every pass are written to range, so after the loop apxj and apxk
                // hold the last pass's values.
                pass++;
                range.apxj = height;
                range.apxk = width;
                int rotation = style.__nef2d127de37b942baad06145();

                // When rotation is allowed and a line is longer than the room, the angle is
                // stepped up and the pass is repeated. In vertical layout, 0 degrees becomes 45
                // once height is over 1.5 times the cell height.
                if (rotateLabels && longestLine > available) {
                    if (vertical) {
                        if (rotation == 0 && height > cellSize.Height * 1.5f) {
                            style.__n5feceb66ffc86f38d952786c(45);
                            continue;
                        }
                        if (rotation == 45) {
                            // The rotated extent of the widest text at 45 degrees. For example, a
                            // width of 100 and a sample height of 20 give about 70.7 + 14.1 =
                            // 84.9, so a measured width of 80 moves the angle to 90.
                            double radians = System.Math.Abs(rotation) / 180d * System.Math.PI;
                            double rotatedExtent = widestText * System.Math.Cos(radians) + sampleSize.Height * System.Math.Sin(radians);
                            if (rotatedExtent > width) {
                                style.__n5feceb66ffc86f38d952786c(90);
                                continue;
                            }
                        }
                    } else if (hasGroups) {
                        // With groups, horizontal labels that overflow go straight to 90 degrees.
                        if (rotation != 90) {
                            style.__n5feceb66ffc86f38d952786c(90);
                            continue;
                        }
                    } else {
                        // With a sample height of 20 the threshold is 28. Room of 28 or less jumps
                        // from 0 to 90, and more room picks 45. At 45, room of 28 or less still
                        // moves on to 90.
                        if (rotation == 0 && height > sampleSize.Height * 1.5f) {
                            style.__n5feceb66ffc86f38d952786c(available <= sampleSize.Height * 1.4 ? 90 : 45);
                            continue;
                        }
                        if (rotation == 45 && available <= sampleSize.Height * 1.4) {
                            style.__n5feceb66ffc86f38d952786c(90);
                            continue;
                        }
                    }
                } else if (vertical) {
                    // Labels using under half the cell shrink fillRatio by 4/5. Vertically this
                    // also needs the longest line to fit in 80% of the width and stops at 0.2.
                    // Horizontally it stops at 0.3, so 0.55 goes to 0.44, then 0.352, then 0.2816,
                    // and stops.
                    if (cellSize.Height / height > 2f && fillRatio > 0.2 && cellSize.Width * 4f / 5f > longestLine) {
                        fillRatio = fillRatio * 4f / 5f;
                        continue;
                    }
                } else if (cellSize.Width / width > 2f && fillRatio > 0.3) {
                    fillRatio = fillRatio * 4f / 5f;
                    continue;
                }

                // The step value grows by step while the label extent comes within 5 px of the
                // cell and stays below slotCount, as long as the measurement has changed. When
                // growth stops and the value is above 1, it is lowered by step, clamped to 1 and
                // locked, and one final pass measures at that value.
                if (range.__nc2356069e9d1e79ca9243781() && !stepLocked) {
                    float extentNow = vertical ? cellSize.Height : cellSize.Width;
                    int measured = vertical ? height : width;
                    bool unchanged = width == lastWidth && height == lastHeight && lastExtent == extentNow;
                    if (!unchanged && measured > extentNow - 5f && range.__n535fa30d7e25dd8a49f15367() < slotCount) {
                        lastWidth = width;
                        lastHeight = height;
                        lastExtent = extentNow;
                        range.__n6b86b273ff34fce19d6b804e(range.__n535fa30d7e25dd8a49f15367() + step);
                        continue;
                    }
                    if (range.__n535fa30d7e25dd8a49f15367() > 1) {
                        range.__n6b86b273ff34fce19d6b804e(range.__n535fa30d7e25dd8a49f15367() - step);
                        if (range.__n535fa30d7e25dd8a49f15367() < 1) {
                            range.__n6b86b273ff34fce19d6b804e(1);
                        }
                        stepLocked = true;
                        continue;
                    }
                }
                break;
            }
            // With reversed order the first value sits at the far end, so the two overhangs trade
            // places.
            if (range.__n73475cb40a568e8da8a045ce()) {
                int swap = leadOverhang;
                leadOverhang = trailOverhang;
                trailOverhang = swap;
            }
        } else if (style.__nef2d127de37b942baad06145() == 0 || style.__nef2d127de37b942baad06145() == 90 || style.__nef2d127de37b942baad06145() == -90) {
            float ratio = 0.5f;
            int prevWidth = 0;
            int prevHeight = 0;
            bool shrinkDone = false;
            // When metrics.ajmt() reports false, step tuning is skipped from the start.
            if (!metrics.ajmt().__n4fc82b26aecb47d2868c4efb()) {
                shrinkDone = true;
            }
            System.Drawing.Size probeSize = TextLayoutHelper.MeasureTextSize(context, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", textKey), style.__n5feceb66ffc86f38d952786c());
            int pass = 0;
            // Only indexes reached by the current stride are filled, so a changed step value can
            // reach slots still null. The null check below formats those on demand.
            string[] cachedTexts = new string[values.Count];
            while (true) {
                width = 0;
                height = 0;
                leadOverhang = 0;
                trailOverhang = 0;
                if (format.afix()) {
                    System.Drawing.SizeF overflow = TextLayoutHelper.MeasureTextOverflow(context, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", textKey), style.__n5feceb66ffc86f38d952786c());
                    if (vertical) {
                        cellSize.Height = (float)bounds.Height / (float)values.Count;
                        cellSize.Width = bounds.Width * ratio;
                        cellSize.Height += MathUtil.adhd(overflow.Height);
                    } else {
                        cellSize.Width = (float)bounds.Width / (float)values.Count;
                        cellSize.Height = bounds.Height * ratio;
                        cellSize.Width += MathUtil.adhd(overflow.Width);
                    }
                } else if (vertical) {
                    cellSize.Height = (float)bounds.Height / (float)slotCount * range.__n535fa30d7e25dd8a49f15367();
                    cellSize.Width = bounds.Width * ratio;
                    if (range.__nc2356069e9d1e79ca9243781()) {
                        int angle = System.Math.Abs(style.__nef2d127de37b942baad06145());
                        if (angle == 0 && range.__n535fa30d7e25dd8a49f15367() < slotCount && cellSize.Height < probeSize.Height) {
                            range.__n6b86b273ff34fce19d6b804e(range.__n535fa30d7e25dd8a49f15367() + step);
                            continue;
                        }
                        if (angle == 90 && cellSize.Height < probeSize.Width && range.__n535fa30d7e25dd8a49f15367() < slotCount) {
                            range.__n6b86b273ff34fce19d6b804e(range.__n535fa30d7e25dd8a49f15367() + step);
                            continue;
                        }
                    }
                } else {
                    int span = autoFitStep <= range.__n535fa30d7e25dd8a49f15367() ? range.__n535fa30d7e25dd8a49f15367() : autoFitStep;
                    cellSize.Width = (float)bounds.Width / (float)slotCount * span;
                    // Horizontal cell height has three cases. With the metrics flag it is a ratio
                    // share of the plot height. When bounds reaches below the plot, it is 0.
                    // Otherwise the share is capped by the gap under the plot.
                    if (metrics.ajmt().__n4fc82b26aecb47d2868c4efb()) {
                        cellSize.Height = plotBounds.Height * ratio;
                    } else if (bounds.Bottom > plotBounds.Bottom) {
                        cellSize.Height = 0f;
                    } else {
                        cellSize.Height = plotBounds.Height * ratio;
                        int limit = plotBounds.Bottom - bounds.Bottom;
                        // When the data spans both signs, the cap becomes the plot's bottom times
                        // the positive share. For example, a max of 30 and a min of -10 give 0.75,
                        // so a bottom of 400 caps the height at 300.
                        if (metrics.ajmu().__nb17ef6d19c7a5b1ee83b907c() > 0d && metrics.ajmu().__nf5ca38f748a1d6eaf726b8a4() < 0d) {
                            double maxValue = metrics.ajmu().__nb17ef6d19c7a5b1ee83b907c();
                            double minValue = -metrics.ajmu().__nf5ca38f748a1d6eaf726b8a4();
                            double share = maxValue / (maxValue + minValue);
                            limit = (int)(plotBounds.Bottom * share);
                        }
                        if (cellSize.Height > limit) {
                            cellSize.Height = (float)limit;
                        }
                    }
                    if (range.__nc2356069e9d1e79ca9243781()) {
                        int angle = System.Math.Abs(style.__nef2d127de37b942baad06145());
                        if (angle == 0 && cellSize.Width < probeSize.Width) {
                            range.__n6b86b273ff34fce19d6b804e(range.__n535fa30d7e25dd8a49f15367() + step);
                            continue;
                        }
                        if (angle == 90 && cellSize.Width < probeSize.Height) {
                            range.__n6b86b273ff34fce19d6b804e(range.__n535fa30d7e25dd8a49f15367() + step);
                            continue;
                        }
                    }
                }

                // The stride is the range's step value, so with a value of 3 only indexes 0, 3, 6
                // and so on are measured. The trailing overhang is set only when the stride lands
                // on the last index.
                for (int index = 0; index < values.Count; index += range.__n535fa30d7e25dd8a49f15367()) {
                    if (index == 0 && pass <= 0) {
                        range.apyn().__n6b86b273ff34fce19d6b804e(MathUtil.adhf(probeSize.Width * range.apyn().__n4b227777d4dd1fc61c6f884f() / baseSize));
                    }

                    string text;
                    if (pass > 0 && cachedTexts[index] != null) {
                        text = cachedTexts[index];
                    } else {
                        if (!useItems) {
                            text = FormatCellText(range, values[index]);
                        } else {
                            itemFormat = index < labelItems.Count ? ((LabelItem2)labelItems[index]).__nd4735e3a265e16eee03f5971() : "";
                            itemFlag = index < labelItems.Count && ((LabelItem2)labelItems[index]).__n6b86b273ff34fce19d6b804e();
                            // Here the scaled path is chosen by format.afix(), not by scaledFormat
                            // as in the other two strategies.
                            if (format.afix()) {
                                text = TextFormatter2.wtg(metrics.__n3d914f9348c9cc0ff8a79716(), System.Convert.ToDouble(values[index]) * System.Math.Pow(10d, (int)range.apyc().__n6b86b273ff34fce19d6b804e()), numberFormat, formatFlag);
                            } else {
                                text = TextFormatter2.wtg(metrics.__n3d914f9348c9cc0ff8a79716(), values[index], itemFormat, itemFlag);
                            }
                        }
                        cachedTexts[index] = text;
                    }

                    System.Drawing.Size layoutSize = TextLayoutHelper.MeasureRotatedText(context, text, style.__nef2d127de37b942baad06145(), style.__n5feceb66ffc86f38d952786c(), cellSize, TextAlignment.Center, TextAlignment.Center);
                    System.Drawing.Size plainSize = TextLayoutHelper.MeasureTextSize(context, text, style.__n5feceb66ffc86f38d952786c());
                    // ArrangeRegion combines the rotated and plain sizes with the probe size, the
                    // plot height and the angle into the box used for this label.
                    layoutSize = ArrangeRegion(plainSize, layoutSize, probeSize, plotBounds.Height, style.__nef2d127de37b942baad06145());
                    if (layoutSize.Width > width) {
                        width = layoutSize.Width;
                    }
                    if (layoutSize.Height > height) {
                        height = layoutSize.Height;
                    }
                    if (index == 0) {
                        leadOverhang = vertical ? layoutSize.Height / 2 : layoutSize.Width / 2;
                    }
                    if (index == values.Count - 1) {
                        trailOverhang = vertical ? layoutSize.Height / 2 : layoutSize.Width / 2;
                    }
                }

                pass++;
                range.apxj = height;
                range.apxk = width;

                // When labels use under half the cell along the axis, ratio shrinks by 4/5 down to
                // a floor: 0.5, 0.4, 0.32, 0.256, then stop.
                bool roomy = vertical ? cellSize.Height / height > 2f : cellSize.Width / width > 2f;
                if (roomy && ratio > 0.3) {
                    ratio = ratio * 4f / 5f;
                    continue;
                }

                // Same growth and back-off as in the first strategy, except that "unchanged"
                // compares only width and height, not the cell extent.
                if (range.__nc2356069e9d1e79ca9243781() && !shrinkDone) {
                    float extentNow = vertical ? cellSize.Height : cellSize.Width;
                    int measured = vertical ? height : width;
                    bool unchanged = width == prevWidth && height == prevHeight;
                    if (!unchanged && measured > extentNow - 5f && range.__n535fa30d7e25dd8a49f15367() < slotCount) {
                        prevWidth = width;
                        prevHeight = height;
                        range.__n6b86b273ff34fce19d6b804e(range.__n535fa30d7e25dd8a49f15367() + step);
                        continue;
                    }
                    if (range.__n535fa30d7e25dd8a49f15367() > 1) {
                        range.__n6b86b273ff34fce19d6b804e(range.__n535fa30d7e25dd8a49f15367() - step);
                        if (range.__n535fa30d7e25dd8a49f15367() < 1) {
                            range.__n6b86b273ff34fce19d6b804e(1);
                        }
                        shrinkDone = true;
                        continue;
                    }
                }
                break;
            }
            if (range.__n73475cb40a568e8da8a045ce()) {
                int swap = leadOverhang;
                leadOverhang = trailOverhang;
                trailOverhang = swap;
            }
        } else {
            // Third strategy, for any other angle: a single pass with a fixed 0.5 ratio and no
            // retries, where each label gets room from its slot to the far edge of bounds.
            float slotRatio = 0.5f;
            float slotPitch = 0f;
            if (format.afix()) {
                System.Drawing.SizeF overflow = TextLayoutHelper.MeasureTextOverflow(context, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", textKey), style.__n5feceb66ffc86f38d952786c());
                if (vertical) {
                    slotPitch = bounds.Height / values.Count;
                    slotPitch += overflow.Height;
                } else {
                    slotPitch = bounds.Width / values.Count;
                    slotPitch += overflow.Width;
                }
            } else if (vertical) {
                slotPitch = bounds.Height / slotCount * range.__n535fa30d7e25dd8a49f15367();
            } else {
                slotPitch = bounds.Width / slotCount * range.__n535fa30d7e25dd8a49f15367();
            }

            for (int index = 0; index < values.Count; index++) {
                int reverseIndex = values.Count - 1 - index;
                // Slots run forward when the reverse flag matches whether the angle is positive,
                // and backward otherwise.
                int slot = range.__n73475cb40a568e8da8a045ce() == (style.__nef2d127de37b942baad06145() > 0) ? index : reverseIndex;
                if (vertical) {
                    cellSize.Width = bounds.Width * slotRatio;
                    cellSize.Height = bounds.Height - slot * slotPitch - slotPitch / 2f;
                } else {
                    cellSize.Width = bounds.Width - slot * slotPitch - slotPitch / 2f;
                    cellSize.Height = bounds.Height * slotRatio;
                }
                if (cellSize.Width < bounds.Width * slotRatio) {
                    cellSize.Width = bounds.Width * slotRatio;
                }
                if (cellSize.Height < bounds.Height * slotRatio) {
                    cellSize.Height = bounds.Height * slotRatio;
                }
                if (index == 0) {
                    System.Drawing.Size sample = TextLayoutHelper.MeasureTextSize(context, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", textKey), style.__n5feceb66ffc86f38d952786c());
                    // Same scaling as in the other strategies, but multiplied by 4 for these
                    // tilted labels.
                    range.apyn().__n6b86b273ff34fce19d6b804e(sample.Width * range.apyn().__n4b227777d4dd1fc61c6f884f() / baseSize * 4);
                }

                string text;
                if (!useItems) {
                    text = FormatCellText(range, values[index]);
                } else {
                    itemFormat = index < labelItems.Count ? ((LabelItem2)labelItems[index]).__nd4735e3a265e16eee03f5971() : "";
                    itemFlag = index < labelItems.Count && ((LabelItem2)labelItems[index]).__n6b86b273ff34fce19d6b804e();
                    if (scaledFormat) {
                        text = TextFormatter2.wtg(metrics.__n3d914f9348c9cc0ff8a79716(), System.Convert.ToDouble(values[index]) * System.Math.Pow(10d, (int)range.apyc().__n6b86b273ff34fce19d6b804e()), numberFormat, formatFlag);
                    } else {
                        text = TextFormatter2.wtg(metrics.__n3d914f9348c9cc0ff8a79716(), values[index], itemFormat, itemFlag);
                    }
                }

                System.Drawing.Size textSize = TextLayoutHelper.MeasureRotatedText(context, text, style.__nef2d127de37b942baad06145(), style.__n5feceb66ffc86f38d952786c(), cellSize, TextAlignment.Center, TextAlignment.Center);
                if (textSize.Width > width) {
                    width = textSize.Width;
                }
                if (textSize.Height > height) {
                    height = textSize.Height;
                }

                // The largest extent so far along the axis is compared to slot centres. A label
                // reaching past the centre of its edge slot pushes the overhang out.
                int extent = vertical ? height : width;
                // Near modes grow the lead overhang for positive angles and the trail overhang
                // otherwise; Far modes do the reverse. Any other mode leaves both overhangs at 0.
                switch (range.apyb()) {
                    case ContentMode.Near:
                    case ContentMode.NearInside: {
                        bool positive = style.__nef2d127de37b942baad06145() > 0;
                        int edgeSlot = range.__n73475cb40a568e8da8a045ce() == positive ? reverseIndex : index;
                        float center = edgeSlot * slotPitch + slotPitch / 2f;
                        if (positive) {
                            ExtendOverhang(extent, center, ref leadOverhang);
                        } else {
                            ExtendOverhang(extent, center, ref trailOverhang);
                        }
                        break;
                    }
                    case ContentMode.Far:
                    case ContentMode.FarInside: {
                        // Unlike the Near case, this test counts 0 as positive.
                        bool positive = style.__nef2d127de37b942baad06145() >= 0;
                        int edgeSlot = range.__n73475cb40a568e8da8a045ce() == positive ? index : reverseIndex;
                        float center = edgeSlot * slotPitch + slotPitch / 2f;
                        if (positive) {
                            ExtendOverhang(extent, center, ref trailOverhang);
                        } else {
                            ExtendOverhang(extent, center, ref leadOverhang);
                        }
                        break;
                    }
                }
            }
            // Stored once, because this strategy makes a single pass.
            range.apxk = width;
            range.apxj = height;
        }

        // Group rows sit beside the labels. The step value is reset to 1, and each group is
        // measured at 90 degrees when vertical or 0 otherwise. Its size is added across the axis:
        // for example, two vertical groups 30 wide each add 60 to width.
        if (hasGroups && labelItems.Count > 0) {
            range.__n6b86b273ff34fce19d6b804e(1);
            int groupAngle = vertical ? 90 : 0;
            for (int k = 0; k < groups.Length; k++) {
                System.Collections.IList group = groups[k];
                if (vertical) {
                    cellSize.Height = (float)(bounds.Height / group.Count);
                    cellSize.Width = bounds.Width * 0.5f;
                } else {
                    cellSize.Width = (float)(bounds.Width / group.Count);
                    cellSize.Height = bounds.Height * 0.5f;
                }
                System.Drawing.Size groupSize = MeasureTextBlock(context, group, groupAngle, style, cellSize);
                if (vertical) {
                    width += groupSize.Width;
                } else {
                    height += groupSize.Height;
                }
            }
        }

        range.apxh = width;
        range.apxi = height;
        // When text is displayed, both overhangs are half of the total extent along the axis. When
        // only numeric layout applies, the measured overhangs are used. If neither holds, apxl and
        // apxm are left as they were.
        if (IsTextDisplayed(range, format)) {
            range.apxl = vertical ? height / 2f : width / 2f;
            range.apxm = range.apxl;
        } else if (NeedsNumericLayout(range, format)) {
            range.apxl = leadOverhang;
            range.apxm = trailOverhang;
        }
        return new System.Drawing.Size(width, height);
    }

    /// <summary>
    /// Raises overhang to how far extent passes center, truncated to an int, and never lowers it.
    /// For example, an extent of 80 at a centre of 30 gives 50, which replaces any smaller
    /// overhang.
    /// </summary>
    private static void ExtendOverhang(int extent, float center, ref int overhang) {
        if (extent > center) {
            float excess = extent - center;
            if (excess > overhang) {
                overhang = (int)excess;
            }
        }
    }
}
