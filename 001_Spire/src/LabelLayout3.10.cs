/*
 * Measures how much room an axis's tick labels need inside a given rectangle and, as a side
 * effect, tunes the axis so the labels fit. MeasureLayout picks one of three strategies by the
 * text format's rotation: an auto-rotation loop that can change label step, label-area factor and
 * rotation between passes; a loop for fixed 0 or ±90 degree labels; and a single pass for any
 * other fixed angle. Every label string comes from BuildLabelText, which chooses between category
 * formatting, per-label format codes and the series' own value format. Results are written back
 * into the axis (label step, label distance, rotation, measured sizes, margins) as well as
 * returned, so later layout reads them from the axis.
 */
using System;
using System.Collections;
using System.Drawing;
using Spire.Presentation.Converter.Cells.Charts.Interface.Enums;

internal partial struct LabelLayout3 {
    /// <summary>
    /// Returns the largest label width and height, plus the depth of any multi-level category rows
    /// stacked across the axis. vertical selects which bounds dimension runs along the axis, and
    /// tickCount sets how many slots the labels share. The call mutates axis and its TextFormat, so
    /// a repeated call on the same axis starts from the state the previous call left.
    /// </summary>
    internal static Size MeasureLayout(RenderContext2 context, ValueAxis axis, Rectangle bounds, int tickCount, bool vertical, ChartSeries2 series) {
        // Hidden axes, labels with no position and empty bounds all take no room, and the axis is
        // left unchanged for them.
        if (!axis.IsVisible()) {
            return new Size(0, 0);
        }
        if (axis.GetTickLabelPosition() == Orientation.None) {
            return new Size(0, 0);
        }
        if (MathUtil.IsEmpty(bounds)) {
            return new Size(0, 0);
        }

        // Category axes label every value: rounding is turned off and the step reset to 1 before
        // measuring, which undoes any step an earlier call chose.
        bool categoryMode = false;
        if (axis.GetAxisType() == AxisPosition.Category) {
            categoryMode = true;
            axis.SetRoundValues(false);
            axis.SetLabelStep(1);
        }

        // Rounding works on a clone, so the axis's own label values stay unrounded.
        ArrayList values = (ArrayList)axis.LabelValues.Clone();
        if (axis.GetRoundValues()) {
            for (int c = 0; c < values.Count; c++) {
                values[c] = MathUtil.Round(Convert.ToDouble(values[c]));
            }
        }

        ChartModel2 dataSource = axis.GetDataSource();
        ArrayList formats;
        ArrayList[] levels;
        bool isCategory;
        // Any non-zero group reads the secondary label source; group zero reads the primary one.
        if ((int)axis.GetAxisGroup() != 0) {
            formats = dataSource.GetLabelSource().GetSecondaryFormats();
            levels = dataSource.GetLabelSource().GetSecondaryLevels();
            isCategory = dataSource.GetLabelSource().SecondaryIsText;
        } else {
            formats = dataSource.GetLabelSource().GetPrimaryFormats();
            levels = dataSource.GetLabelSource().GetPrimaryLevels();
            isCategory = dataSource.GetLabelSource().PrimaryIsText;
        }

        // Multi-level handling needs level rows, at least one format and a non-zero level count on
        // the axis.
        bool hasMultiLevel = levels != null && levels.Length > 0 && formats.Count > 0 && axis.LevelCount != 0;

        TextFormat textFormat = axis.GetTextFormat();
        float scale = MathUtil.GetScale(dataSource, vertical);
        string seriesFormat = series.GetValueFormats().GetItem(0).GetFormatCode();
        bool seriesLinked = series.GetValueFormats().GetItem(0).IsSourceLinked();
        // Scatter and bubble series use per-label formats whenever the axis text is linked to
        // source; other chart types also need at least one format, or use formats whenever level
        // rows and formats both exist.
        bool useFormats = false;
        if (series.GetChartType() == ChartType_Chart.Scatter || series.GetChartType() == ChartType_Chart.Bubble) {
            if (textFormat.IsLinkedToSource()) {
                useFormats = true;
            }
        } else {
            if (textFormat.IsLinkedToSource() && formats.Count > 0) {
                useFormats = true;
            }
            if (levels != null && levels.Length > 0 && formats.Count > 0) {
                useFormats = true;
            }
        }

        SizeF area = new SizeF(0f, 0f);
        // A slot is the span one label may use. Category axes get one per value, text or
        // cross-between axes one per tick, and value axes one per gap between ticks, so 5 ticks
        // give 4 slots; a single tick would give 0 and is raised to 1.
        int slotCount;
        if (categoryMode) {
            slotCount = values.Count;
        } else if (axis.IsTextAxis() || dataSource.IsCrossBetween()) {
            slotCount = tickCount;
        } else {
            slotCount = tickCount - 1;
            if (slotCount == 0) {
                slotCount = 1;
            }
        }

        int maxStep = GetMaxStep(axis);
        // When slots are under one pixel each, the step grows in jumps of 10 or 100 instead of 1,
        // so the fitting loops need far fewer passes. Height 50 over 200 slots is 0.25 px, giving
        // an increment of 10; over 1000 slots it is 0.05 px, still 0.5 after multiplying by 10, so
        // the increment becomes 100. Value-based series skip this.
        int stepIncrement = 1;
        if (!series.IsValueBased()) {
            if (vertical) {
                if ((float)bounds.Height / (float)slotCount < 1f) {
                    float spacing = (float)bounds.Height / (float)slotCount * 10f;
                    stepIncrement *= 10;
                    if (spacing < 1f) {
                        stepIncrement *= 10;
                    }
                }
            } else if ((float)bounds.Width / (float)slotCount < 1f) {
                float spacing = (float)bounds.Width / (float)slotCount * 10f;
                stepIncrement *= 10;
                if (spacing < 1f) {
                    stepIncrement *= 10;
                }
            }
        }

        int maxWidth = 0;
        int maxHeight = 0;
        int startMargin = 0;
        int endMargin = 0;
        // Only scatter and bubble values get the display unit applied, and only in the
        // auto-rotation and other-angle branches.
        bool scaledByChart = series.GetChartType() == ChartType_Chart.Scatter || series.GetChartType() == ChartType_Chart.Bubble;

        // The auto-rotation loop reruns the whole measurement after each change of label step,
        // rotation or area factor, and leaves only through the final break.
        if (textFormat.IsAutoRotation()) {
            // factor is the share of the bounds' depth across the axis that a label may use; it
            // starts at 0.55 and shrinks by 4/5 while labels use much less than their area.
            float factor = 0.55f;
            int lastWidth = 0;
            int lastHeight = 0;
            float lastExtent = 0f;
            bool stepFixed = false;
            // The measured size of an empty string in the label font is the reference size for the
            // step, rotation and distance tests below.
            Size sample = TextMeasurer.Measure(context, "", textFormat.GetFont());
            int passCount = 0;
            // Texts, word and line widths and plain sizes are filled on the first pass and reused
            // later, since only the area and rotation change between passes.
            float[,] textWidths = new float[values.Count, 2];
            Size[] sizes = new Size[values.Count];
            string[] texts = new string[values.Count];
            while (true) {
                maxWidth = 0;
                maxHeight = 0;
                startMargin = 0;
                endMargin = 0;
                float available = 0f;
                int rotation = textFormat.GetRotation();
                // Value-based series give each value an equal share of the axis, widened by the
                // padding size, and ignore the label step.
                if (series.IsValueBased()) {
                    SizeF padding = TextMeasurer.MeasureF(context, "", textFormat.GetFont());
                    if (vertical) {
                        area.Height = (float)bounds.Height / (float)values.Count;
                        area.Width = bounds.Width * factor;
                        area.Height += MathUtil.RoundToInt(padding.Height);
                        available = area.Height;
                    } else {
                        area.Width = (float)bounds.Width / (float)values.Count;
                        area.Height = bounds.Height * factor;
                        area.Width += MathUtil.RoundToInt(padding.Width);
                        available = area.Width;
                    }
                } else if (vertical) {
                    // Otherwise each label gets its slot share times the current step, e.g. 300 px
                    // over 30 slots at step 3 gives 30 px.
                    area.Height = (float)bounds.Height / (float)slotCount * axis.GetLabelStep();
                    area.Width = bounds.Width * factor;
                    // With auto step, a slot shorter than the reference height for upright labels,
                    // or than its width for labels turned 90 degrees, raises the step and restarts
                    // the pass before anything is measured.
                    if (axis.IsAutoStep()) {
                        int angle = Math.Abs(rotation);
                        if (angle == 0 && axis.GetLabelStep() < slotCount && area.Height < sample.Height) {
                            axis.SetLabelStep(axis.GetLabelStep() + stepIncrement);
                            continue;
                        }
                        if (angle == 90 && area.Height < sample.Width && axis.GetLabelStep() < slotCount) {
                            axis.SetLabelStep(axis.GetLabelStep() + stepIncrement);
                            continue;
                        }
                    }
                    available = area.Height;
                } else {
                    // Horizontally the step used for the width is never less than
                    // GetMaxStep(axis).
                    if (maxStep <= axis.GetLabelStep()) {
                        area.Width = (float)bounds.Width / (float)slotCount * axis.GetLabelStep();
                    } else {
                        area.Width = (float)bounds.Width / (float)slotCount * maxStep;
                    }
                    area.Height = bounds.Height * factor;
                    if (axis.IsAutoStep()) {
                        int angle = Math.Abs(rotation);
                        if (angle == 0 && area.Width < sample.Width) {
                            axis.SetLabelStep(axis.GetLabelStep() + stepIncrement);
                            continue;
                        }
                        if (angle == 90 && area.Width < sample.Height) {
                            axis.SetLabelStep(axis.GetLabelStep() + stepIncrement);
                            continue;
                        }
                    }
                    available = area.Width;
                }

                float spacing = 0f;
                // At 45 degrees each label may reach past its own slot toward the end of the axis,
                // so the per-slot spacing is kept for the per-label areas. The divisions here are
                // on integers, so spacing is truncated to whole pixels.
                if (rotation == 45) {
                    if (series.IsValueBased()) {
                        spacing = vertical ? bounds.Height / values.Count : bounds.Width / values.Count;
                    } else {
                        spacing = vertical ? bounds.Height / slotCount : bounds.Width / slotCount;
                    }
                }

                float longestWord = 0f;
                float widestLine = 0f;
                for (int index = 0; index < values.Count; index++) {
                    if (rotation == 45) {
                        // With width 400, 4 slots (spacing 100) and factor 0.55, not reversed,
                        // index 0 has slot 3 and gets 400 - 300 - 50 = 50 px, raised to the 220 px
                        // floor, while index 3 has slot 0 and gets 350 px.
                        int slot = axis.IsReversed() ? index : values.Count - 1 - index;
                        if (vertical) {
                            area.Width = bounds.Width * factor;
                            area.Height = bounds.Height - slot * spacing - spacing / 2f;
                        } else {
                            area.Width = bounds.Width - slot * spacing - spacing / 2f;
                            area.Height = bounds.Height * factor;
                        }
                        if (area.Width < bounds.Width * factor) {
                            area.Width = bounds.Width * factor;
                        }
                        if (area.Height < bounds.Height * factor) {
                            area.Height = bounds.Height * factor;
                        }
                    }
                    // On the first pass the axis's label distance is rescaled by the reference
                    // width and the chart scale, rounded to an int, and written back to the text
                    // format.
                    if (index == 0 && passCount <= 0) {
                        axis.GetTextFormat().SetLabelDistance(MathUtil.RoundToInt(sample.Width * axis.GetTextFormat().GetLabelDistance() / scale));
                    }

                    string text;
                    if (passCount > 0) {
                        text = texts[index];
                    } else {
                        // scaledByChart is passed as the scaled argument, so only scatter and
                        // bubble values are multiplied by the display unit.
                        text = BuildLabelText(axis, dataSource, values, formats, index, categoryMode, useFormats, isCategory, scaledByChart, seriesFormat, seriesLinked);
                        texts[index] = text;
                    }

                    float wordWidth;
                    float lineWidth;
                    if (passCount > 0) {
                        wordWidth = textWidths[index, 0];
                        lineWidth = textWidths[index, 1];
                    } else {
                        // The longest single word decides whether labels can stay upright, and the
                        // widest full line feeds the 45-degree depth test after the loop.
                        wordWidth = TextMeasurer.MeasureLongestWord(context, text, textFormat.GetFont());
                        SizeF line = TextMeasurer.MeasureLine(context, text, textFormat.GetFont());
                        lineWidth = line.Width;
                        textWidths[index, 0] = wordWidth;
                        textWidths[index, 1] = lineWidth;
                    }
                    if (wordWidth > longestWord) {
                        longestWord = wordWidth;
                    }
                    if (lineWidth > widestLine) {
                        widestLine = lineWidth;
                    }
                    // Adds one pixel before the first label is measured; the matching break below
                    // ends the loop after that label.
                    if (hasMultiLevel && rotation == 0 && !vertical) {
                        area.Width += 1f;
                    }

                    Size size;
                    // Text labels are measured wrapped inside the current area at the current
                    // rotation, so they are remeasured on every pass; other labels use a plain
                    // size cached from the first pass.
                    if (isCategory) {
                        size = TextMeasurer.MeasureRotated(context, text, rotation, textFormat.GetFont(), area, Alignment.Center, Alignment.Center);
                    } else if (passCount > 0) {
                        size = sizes[index];
                    } else {
                        size = TextMeasurer.Measure(context, text, textFormat.GetFont());
                        sizes[index] = size;
                    }
                    if (size.Width > maxWidth) {
                        maxWidth = size.Width;
                    }
                    if (size.Height > maxHeight) {
                        maxHeight = size.Height;
                    }
                    // Margins are half the first and last labels' extent along the axis, their
                    // overhang past the end ticks.
                    if (index == 0) {
                        startMargin = vertical ? size.Height / 2 : size.Width / 2;
                    }
                    if (index == values.Count - 1) {
                        endMargin = vertical ? size.Height / 2 : size.Width / 2;
                    }
                    // For multi-level horizontal upright labels only the first label is measured;
                    // decrementing passCount cancels the increment after the loop, so each pass
                    // counts as the first and the caches are refilled.
                    if (hasMultiLevel && index == 0 && rotation == 0 && !vertical) {
                        passCount--;
                        break;
                    }
                }

                passCount++;
                axis.MeasuredHeight = maxHeight;
                axis.MeasuredWidth = maxWidth;
                // Text labels whose longest word is wider than the space along the axis are
                // turned: upright labels taller than 1.5 reference heights go to 45 degrees, and
                // 45-degree labels go to 90 when their projected depth exceeds the measured size
                // across the axis.
                if (isCategory && available < longestWord) {
                    if (rotation == 0 && maxHeight > sample.Height * 1.5f) {
                        textFormat.SetRotation(45);
                        continue;
                    }
                    if (rotation == 45) {
                        // Example: a widest line of 100 px and reference height 14 project to 100
                        // * cos 45 + 14 * sin 45 ≈ 80.6 px, so with maxHeight 60 on a horizontal
                        // axis the labels are turned to 90 degrees.
                        double angle = Math.Abs(rotation) / 180d * Math.PI;
                        double extent = widestLine * Math.Cos(angle) + sample.Height * Math.Sin(angle);
                        if (extent > (vertical ? maxWidth : maxHeight)) {
                            textFormat.SetRotation(90);
                            continue;
                        }
                    }
                } else if (vertical) {
                    // When the area along the axis is over twice the label extent, the factor
                    // shrinks by 4/5 and the pass reruns. Vertically the longest word must also
                    // fit in 4/5 of the area width and shrinking stops once factor is 0.2 or less,
                    // at most five times from 0.55; horizontally it stops at 0.3 or less, after
                    // 0.44, 0.352 and 0.2816.
                    if (area.Height / maxHeight > 2f && factor > 0.2 && area.Width * 4f / 5f > longestWord) {
                        factor = factor * 4f / 5f;
                        continue;
                    }
                } else if (area.Width / maxWidth > 2f && factor > 0.3) {
                    factor = factor * 4f / 5f;
                    continue;
                }

                // The step rises while the largest label comes within 5 px of its area along the
                // axis, the step is under the slot count, and the label sizes or area differ from
                // the last rise; the last fields keep a rise that changes nothing from repeating.
                if (axis.IsAutoStep() && !stepFixed) {
                    if (vertical) {
                        if ((maxWidth != lastWidth || maxHeight != lastHeight || lastExtent != area.Height) && maxHeight > area.Height - 5f && axis.GetLabelStep() < slotCount) {
                            lastWidth = maxWidth;
                            lastHeight = maxHeight;
                            lastExtent = area.Height;
                            axis.SetLabelStep(axis.GetLabelStep() + stepIncrement);
                            continue;
                        }
                    } else if ((maxWidth != lastWidth || maxHeight != lastHeight || lastExtent != area.Width) && maxWidth > area.Width - 5f && axis.GetLabelStep() < slotCount) {
                        lastWidth = maxWidth;
                        lastHeight = maxHeight;
                        lastExtent = area.Width;
                        axis.SetLabelStep(axis.GetLabelStep() + stepIncrement);
                        continue;
                    }
                    // When no further rise is called for, a step above 1 is lowered by one
                    // increment, never below 1, and fixed, so one last pass measures at that step
                    // before the loop ends.
                    if (axis.GetLabelStep() > 1) {
                        axis.SetLabelStep(axis.GetLabelStep() - stepIncrement);
                        if (axis.GetLabelStep() < 1) {
                            axis.SetLabelStep(1);
                        }
                        stepFixed = true;
                        continue;
                    }
                }
                break;
            }
            // A reversed axis draws the first label at the far end, so the two overhangs swap.
            if (axis.IsReversed()) {
                int swap = startMargin;
                startMargin = endMargin;
                endMargin = swap;
            }
        } else if (textFormat.GetRotation() == 0 || textFormat.GetRotation() == 90 || textFormat.GetRotation() == -90) {
            float factor = 0.5f;
            int lastWidth = 0;
            int lastHeight = 0;
            bool stepFixed = false;
            Size sample = TextMeasurer.Measure(context, "", textFormat.GetFont());
            int passCount = 0;
            string[] texts = new string[values.Count];
            while (true) {
                maxWidth = 0;
                maxHeight = 0;
                startMargin = 0;
                endMargin = 0;
                int rotation = textFormat.GetRotation();
                if (series.IsValueBased()) {
                    SizeF padding = TextMeasurer.MeasureF(context, "", textFormat.GetFont());
                    if (vertical) {
                        area.Height = (float)bounds.Height / (float)values.Count;
                        area.Width = bounds.Width * factor;
                        area.Height += MathUtil.RoundToInt(padding.Height);
                    } else {
                        area.Width = (float)bounds.Width / (float)values.Count;
                        area.Height = bounds.Height * factor;
                        area.Width += MathUtil.RoundToInt(padding.Width);
                    }
                } else if (vertical) {
                    area.Height = (float)bounds.Height / (float)slotCount * axis.GetLabelStep();
                    area.Width = bounds.Width * factor;
                    if (axis.IsAutoStep()) {
                        int angle = Math.Abs(rotation);
                        if (angle == 0 && axis.GetLabelStep() < slotCount && area.Height < sample.Height) {
                            axis.SetLabelStep(axis.GetLabelStep() + stepIncrement);
                            continue;
                        }
                        if (angle == 90 && area.Height < sample.Width && axis.GetLabelStep() < slotCount) {
                            axis.SetLabelStep(axis.GetLabelStep() + stepIncrement);
                            continue;
                        }
                    }
                } else {
                    if (maxStep <= axis.GetLabelStep()) {
                        area.Width = (float)bounds.Width / (float)slotCount * axis.GetLabelStep();
                    } else {
                        area.Width = (float)bounds.Width / (float)slotCount * maxStep;
                    }
                    area.Height = bounds.Height * factor;
                    if (axis.IsAutoStep()) {
                        int angle = Math.Abs(rotation);
                        if (angle == 0 && area.Width < sample.Width) {
                            axis.SetLabelStep(axis.GetLabelStep() + 1);
                            continue;
                        }
                        if (angle == 90 && area.Width < sample.Height) {
                            axis.SetLabelStep(axis.GetLabelStep() + stepIncrement);
                            continue;
                        }
                    }
                }

                // Only labels the step will show are measured, so the end margin is set only when
                // the last index is reached: 10 values at step 3 reach index 9, but at step 4 stop
                // at 8 and leave it 0.
                for (int index = 0; index < values.Count; index += axis.GetLabelStep()) {
                    if (index == 0 && passCount <= 0) {
                        // Here the label distance is rounded up rather than to the nearest int.
                        axis.GetTextFormat().SetLabelDistance(MathUtil.CeilingToInt(sample.Width * axis.GetTextFormat().GetLabelDistance() / scale));
                    }

                    string text;
                    // The step changes between passes, so a later pass can reach indices that
                    // earlier passes skipped; those texts are still null and are built now.
                    if (passCount > 0 && texts[index] != null) {
                        text = texts[index];
                    } else {
                        // This branch passes the series' value-based flag as the scaled argument,
                        // unlike the other two branches.
                        text = BuildLabelText(axis, dataSource, values, formats, index, categoryMode, useFormats, isCategory, series.IsValueBased(), seriesFormat, seriesLinked);
                        texts[index] = text;
                    }

                    // Every label is measured inside the current area at the fixed rotation, so
                    // sizes are not cached.
                    Size size = TextMeasurer.MeasureRotated(context, text, rotation, textFormat.GetFont(), area, Alignment.Center, Alignment.Center);
                    if (size.Width > maxWidth) {
                        maxWidth = size.Width;
                    }
                    if (size.Height > maxHeight) {
                        maxHeight = size.Height;
                    }
                    if (index == 0) {
                        startMargin = vertical ? size.Height / 2 : size.Width / 2;
                    }
                    if (index == values.Count - 1) {
                        endMargin = vertical ? size.Height / 2 : size.Width / 2;
                    }
                }

                passCount++;
                axis.MeasuredHeight = maxHeight;
                axis.MeasuredWidth = maxWidth;
                if (vertical) {
                    // In both orientations the factor shrinks only while above 0.3, so from 0.5 it
                    // can shrink at most three times: 0.4, 0.32, 0.256.
                    if (area.Height / maxHeight > 2f && factor > 0.3) {
                        factor = factor * 4f / 5f;
                        continue;
                    }
                } else if (area.Width / maxWidth > 2f && factor > 0.3) {
                    factor = factor * 4f / 5f;
                    continue;
                }

                if (axis.IsAutoStep() && !stepFixed) {
                    if (vertical) {
                        // Unlike the auto-rotation loop, only the label sizes are compared with
                        // the last rise, not the area.
                        if ((maxWidth != lastWidth || maxHeight != lastHeight) && maxHeight > area.Height - 5f && axis.GetLabelStep() < slotCount) {
                            lastWidth = maxWidth;
                            lastHeight = maxHeight;
                            axis.SetLabelStep(axis.GetLabelStep() + stepIncrement);
                            continue;
                        }
                    } else if ((maxWidth != lastWidth || maxHeight != lastHeight) && maxWidth > area.Width - 5f && axis.GetLabelStep() < slotCount) {
                        lastWidth = maxWidth;
                        lastHeight = maxHeight;
                        axis.SetLabelStep(axis.GetLabelStep() + stepIncrement);
                        continue;
                    }
                    if (axis.GetLabelStep() > 1) {
                        axis.SetLabelStep(axis.GetLabelStep() - stepIncrement);
                        if (axis.GetLabelStep() < 1) {
                            axis.SetLabelStep(1);
                        }
                        stepFixed = true;
                        continue;
                    }
                }
                break;
            }
            if (axis.IsReversed()) {
                int swap = startMargin;
                startMargin = endMargin;
                endMargin = swap;
            }
        } else {
            float factor = 0.5f;
            float spacing = 0f;
            // spacing is the axis length per label: value-based series divide the length by the
            // value count as integers and add the padding size, others use the slot share times
            // the label step.
            if (series.IsValueBased()) {
                SizeF padding = TextMeasurer.MeasureF(context, "", textFormat.GetFont());
                if (vertical) {
                    spacing = bounds.Height / values.Count;
                    spacing += padding.Height;
                } else {
                    spacing = bounds.Width / values.Count;
                    spacing += padding.Width;
                }
            } else if (vertical) {
                spacing = bounds.Height / slotCount * axis.GetLabelStep();
            } else {
                spacing = bounds.Width / slotCount * axis.GetLabelStep();
            }

            int rotation = textFormat.GetRotation();
            for (int index = 0; index < values.Count; index++) {
                int reverseIndex = values.Count - 1 - index;
                // position counts the slots between a label and the end it slants toward, which
                // depends on both reversal and the sign of the angle; the label's area runs from
                // its slot to that end, floored at factor times the bounds as in the 45-degree
                // case.
                int position = axis.IsReversed() == (rotation > 0) ? index : reverseIndex;
                if (vertical) {
                    area.Width = bounds.Width * factor;
                    area.Height = bounds.Height - position * spacing - spacing / 2f;
                } else {
                    area.Width = bounds.Width - position * spacing - spacing / 2f;
                    area.Height = bounds.Height * factor;
                }
                if (area.Width < bounds.Width * factor) {
                    area.Width = bounds.Width * factor;
                }
                if (area.Height < bounds.Height * factor) {
                    area.Height = bounds.Height * factor;
                }
                // The label distance is rescaled once, on the first label.
                if (index == 0) {
                    Size sample = TextMeasurer.Measure(context, "", textFormat.GetFont());
                    axis.GetTextFormat().SetLabelDistance(MathUtil.RoundToInt(sample.Width * axis.GetTextFormat().GetLabelDistance() / scale));
                }

                string text = BuildLabelText(axis, dataSource, values, formats, index, categoryMode, useFormats, isCategory, scaledByChart, seriesFormat, seriesLinked);
                Size size = TextMeasurer.MeasureRotated(context, text, rotation, textFormat.GetFont(), area, Alignment.Center, Alignment.Center);
                if (size.Width > maxWidth) {
                    maxWidth = size.Width;
                }
                if (size.Height > maxHeight) {
                    maxHeight = size.Height;
                }

                // extent is the largest label size along the axis so far, not this label's own
                // size.
                int extent = vertical ? maxHeight : maxWidth;
                HorizontalAlignment alignment = axis.GetTickLabelAlignment();
                if (alignment == HorizontalAlignment.Left || alignment == HorizontalAlignment.Center || alignment == HorizontalAlignment.Right || alignment == HorizontalAlignment.Justify) {
                    // For Left and Center alignment positive angles overhang the start, for Right
                    // and Justify negative ones do; any other alignment adds no margin.
                    bool towardStart = alignment == HorizontalAlignment.Left || alignment == HorizontalAlignment.Center ? rotation > 0 : rotation < 0;
                    int slot = towardStart == axis.IsReversed() ? reverseIndex : index;
                    // center is the distance from the label's slot middle to the axis end it
                    // overhangs. With spacing 40, slot 0 gives center 20; an extent of 50
                    // overflows by 30, which replaces the start or end margin if larger.
                    float center = slot * spacing + spacing / 2f;
                    if (extent > center) {
                        float overflow = extent - center;
                        if (towardStart) {
                            if (overflow > startMargin) {
                                startMargin = (int)overflow;
                            }
                        } else if (overflow > endMargin) {
                            endMargin = (int)overflow;
                        }
                    }
                }
            }
            // No reversal swap follows, since slot already takes reversal into account.
            axis.MeasuredWidth = maxWidth;
            axis.MeasuredHeight = maxHeight;
        }

        // Level rows stack beside the labels: the step is reset to 1, each level is measured
        // upright on a horizontal axis or at 90 degrees on a vertical one in equal integer shares
        // of the length per item, and its depth is added to the height or width.
        if (levels != null && levels.Length > 0 && formats.Count > 0) {
            axis.SetLabelStep(1);
            int levelRotation = 0;
            if (vertical) {
                levelRotation = 90;
            }
            for (int level = 0; level < levels.Length; level++) {
                IList levelItems = levels[level];
                if (vertical) {
                    area.Height = (float)(bounds.Height / levelItems.Count);
                    area.Width = bounds.Width * 0.5f;
                } else {
                    area.Width = (float)(bounds.Width / levelItems.Count);
                    area.Height = bounds.Height * 0.5f;
                }
                Size levelSize = MeasureLevel(context, levelItems, levelRotation, textFormat, area);
                if (vertical) {
                    maxWidth += levelSize.Width;
                } else {
                    maxHeight += levelSize.Height;
                }
            }
        }

        // Centered margins are half the largest label along the axis at both ends, edge margins
        // use the per-end overhangs, and when neither applies the axis keeps its previous margins.
        axis.LabelsWidth = maxWidth;
        axis.LabelsHeight = maxHeight;
        if (UsesCenteredMargins(axis, series)) {
            axis.StartMargin = vertical ? maxHeight / 2f : maxWidth / 2f;
            axis.EndMargin = axis.StartMargin;
        } else if (UsesEdgeMargins(axis, series)) {
            axis.StartMargin = startMargin;
            axis.EndMargin = endMargin;
        }
        return new Size(maxWidth, maxHeight);
    }

    /// <summary>
    /// Builds the text for values[index]: category formatting unless formats apply, the series
    /// format with the display unit when scaled, or else the format at the same index.
    /// </summary>
    private static string BuildLabelText(ValueAxis axis, ChartModel2 dataSource, ArrayList values, ArrayList formats, int index, bool categoryMode, bool useFormats, bool isCategory, bool scaled, string seriesFormat, bool seriesLinked) {
        object value = values[index];
        if (categoryMode) {
            if (!useFormats || !isCategory) {
                return FormatCategory(axis, value);
            }
            // In category mode a format applies to the value whose number equals the item's index
            // resolved against the date base; the first match wins and values without one keep the
            // category text.
            string text = FormatCategory(axis, value);
            foreach (LabelItem item in formats) {
                if (ListHelper.ResolveIndex(item.GetIndex(), dataSource.GetDateBase()) == Convert.ToInt32(value)) {
                    text = TextFormatter2.Format(value, item.GetFormatCode(), item.IsSourceLinked());
                    break;
                }
            }
            return text;
        }
        if (!useFormats) {
            return FormatCategory(axis, value);
        }
        if (scaled) {
            // The value is multiplied by 10 raised to the display unit's power, e.g. power 3 turns
            // 2.5 into 2500; the unboxing cast needs values[index] to hold a double.
            return TextFormatter2.Format((double)value * Math.Pow(10d, (int)axis.GetDisplayUnit().GetPower()), seriesFormat, seriesLinked);
        }
        // Values past the end of formats get an empty format code and are not source linked.
        string formatCode = index < formats.Count ? ((LabelItem)formats[index]).GetFormatCode() : "";
        bool sourceLinked = index < formats.Count && ((LabelItem)formats[index]).IsSourceLinked();
        return TextFormatter2.Format(value, formatCode, sourceLinked);
    }
}
