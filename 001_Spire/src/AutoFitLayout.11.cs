/*
 * Works out how much room a row of value labels needs beside rectangle r, returning that size and
 * storing the intermediate results on the diagram object. It gives an empty size at once for three
 * guard cases. Otherwise it turns each point value into text, measures the text with TextMeasurer3
 * and, on two of its three paths, repeats the layout until the label spacing (FrameCount), the
 * rotation angle and the area scale stop changing. Along the way it writes FrameCount, rotation,
 * skewX, skewY, scaleX, scaleY, alpha and KeyFrames on diagram, and may call format.SetSize, so a
 * later call starts from that changed state. isFontSizeDuplicate decides whether labels are laid
 * out along r's height or along its width.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct AutoFitLayout
{
    /// <summary>
    /// postion is passed to every measuring call. textLevel sets how many label slots are assumed.
    /// spPr supplies the format code and the flags that choose between per-slot and per-point
    /// spacing.
    /// </summary>
    internal static Size ComputeFitSize(RenderContext postion, AnimationEffect6 diagram,
        Rectangle r, int textLevel, bool isFontSizeDuplicate, ChartSeries2 spPr)
    {
        // Any of these three guards means no room is reserved: the diagram reports not preserved,
        // FillMode is 3, or r is degenerate.
        if (!diagram.IsPreserved())
            return new Size(0, 0);
        if (diagram.FillMode() == (QuadKind)3)
            return new Size(0, 0);
        if (ShapeLayoutHelper.IsDegenerateRectangle(r))
            return new Size(0, 0);

        bool useAllPoints = false;
        // For AxisKind 2 every point gets a slot, and frame stepping starts over from FrameCount 1
        // after IsAutoReverse(false) is called.
        if (diagram.__n4e07408562bedb8b60ce05c1() == (AxisKind)2)
        {
            useAllPoints = true;
            diagram.IsAutoReverse(false);
            diagram.FrameCount(1);
        }

        // ArrayList.Clone is a shallow copy, so writing the ComputePow results into the copy
        // leaves diagram.pathPoints unchanged.
        ArrayList textList = (ArrayList)diagram.pathPoints.Clone();
        if (diagram.IsRunning())
        {
            for (int c = 0; c < textList.Count; c++)
                textList[c] = diagram.ComputePow(Convert.ToDouble(textList[c]));
        }

        PrintLayout option = diagram.Slide();
        bool _value = option.HasMultiplePages();
        ArrayList labels;
        ArrayList[] levels;
        bool fixedLabels;
        // A nonzero Kind reads the srg/srh/sqz set of page-list data, and zero reads sre/sri/sqy.
        // The labels, levels and fixedLabels picked here drive captions, the extra level rows and
        // in-area measuring.
        if ((int)diagram.Kind() != 0)
        {
            labels = option.GetPageList().srg();
            levels = option.GetPageList().srh();
            fixedLabels = option.GetPageList().sqz;
        }
        else
        {
            labels = option.GetPageList().sre();
            levels = option.GetPageList().sri();
            fixedLabels = option.GetPageList().sqy;
        }

        // A null or empty levels array counts as no levels, so the level pass near the end is
        // skipped.
        bool hasLevels = levels != null && levels.Length > 0;
        int columnCount = ComputeColumnCount(diagram);
        ShapeTextFormat format = diagram.KeyFrames();
        const int baseSize = 300;
        // The format code and linked flag come from element 0. They are used only on the
        // scaled-value text path.
        string formatCode = spPr.oeq().__n5feceb66ffc86f38d952786c(0).__n4fc82b26aecb47d2868c4efb();
        bool linkedFlag = spPr.oeq().__n5feceb66ffc86f38d952786c(0).__n6b51d431df5d7f141cbececc();

        // With SymbolSet 60 or 12, captions depend only on the format flag. Otherwise labels must
        // be non-empty and either the format flag or hasLevels must hold.
        bool useCaptions = false;
        if (spPr.oez() == (SymbolSet)60 || spPr.oez() == (SymbolSet)12)
        {
            if (format.__n4e07408562bedb8b60ce05c1())
                useCaptions = true;
        }
        else
        {
            if (format.__n4e07408562bedb8b60ce05c1() && labels.Count > 0)
                useCaptions = true;
            if (hasLevels && labels.Count > 0)
                useCaptions = true;
        }

        SizeF area = new SizeF(0f, 0f);
        // visibleCount is the number of slots the length is split into. In the last case textLevel
        // 1 gives 0, which is raised to 1.
        int visibleCount;
        if (useAllPoints)
        {
            visibleCount = textList.Count;
        }
        else if (diagram.__n5feceb66ffc86f38d952786c() || option.IsModified())
        {
            visibleCount = textLevel;
        }
        else
        {
            visibleCount = textLevel - 1;
            if (visibleCount == 0)
                visibleCount = 1;
        }

        // frameStep is how far FrameCount jumps per retry. If a slot is under one pixel the step
        // is 10, and under a tenth of a pixel it is 100. For example, width 50 over 200 slots
        // gives 0.25 (step 10), and width 5 over 200 gives 0.025 (step 100).
        int frameStep = 1;
        if (!spPr.ofm())
        {
            if (isFontSizeDuplicate)
            {
                if ((float)r.Height / (float)visibleCount < 1f)
                {
                    float perItem = (float)r.Height / (float)visibleCount * 10f;
                    frameStep *= 10;
                    if (perItem < 1f)
                        frameStep *= 10;
                }
            }
            else
            {
                if ((float)r.Width / (float)visibleCount < 1f)
                {
                    float perItem = (float)r.Width / (float)visibleCount * 10f;
                    frameStep *= 10;
                    if (perItem < 1f)
                        frameStep *= 10;
                }
            }
        }

        int width = 0;
        int height = 0;
        int firstHalf = 0;
        int lastHalf = 0;

        // The first path caches text and measurements across passes. The second path covers angles
        // 0 and ±90, and the third handles every other angle in a single pass.
        if (format.GetDefaultSpacing())
        {
            // scale is the share of the cross-axis length given to labels. It starts at 0.55 and
            // shrinks by 4/5 while labels use less than half of their area.
            float scale = 0.55f;
            int lastWidth = 0;
            int lastHeight = 0;
            float lastExtent = 0f;
            bool settled = false;
            // sample is measured once and serves as a reference size in every threshold test
            // inside the loop.
            Size sample = TextMeasurer3.tsw(postion, Spire.Presentation.Collections.AnimationEffectCollection.b("", 1), format.GetDefaultSpacing());
            int pass = 0;
            // On pass 0 these arrays are filled, and later passes read them back, so a retry only
            // recomputes the areas. The exception is fixedLabels, which re-measures within the
            // area on every pass.
            float[,] measured = new float[textList.Count, 2];
            Size[] cached = new Size[textList.Count];
            string[] texts = new string[textList.Count];

            // Each continue starts a new pass with a changed FrameCount, scale or angle. break is
            // reached only when no adjustment fires.
            while (true)
            {
                width = 0;
                height = 0;
                firstHalf = 0;
                lastHalf = 0;
                float extent = 0f;

                // In spPr.ofm() mode each point gets length / count plus the rounded-up gap, and
                // FrameCount plays no part.
                if (spPr.ofm())
                {
                    SizeF gap = TextMeasurer3.tst(postion, Spire.Presentation.Collections.AnimationEffectCollection.b("", 1), format.GetDefaultSpacing());
                    if (isFontSizeDuplicate)
                    {
                        area.Height = (float)r.Height / (float)textList.Count;
                        area.Width = r.Width * scale;
                        area.Height += ShapeLayoutHelper.RoundUp(gap.Height);
                        extent = area.Height;
                    }
                    else
                    {
                        area.Width = (float)r.Width / (float)textList.Count;
                        area.Height = r.Height * scale;
                        area.Width += ShapeLayoutHelper.RoundUp(gap.Width);
                        extent = area.Width;
                    }
                }
                else if (isFontSizeDuplicate)
                {
                    // A slot spans FrameCount visible steps. For example, height 400, visibleCount
                    // 20 and FrameCount 2 give 40.
                    area.Height = (float)r.Height / (float)visibleCount * diagram.FrameCount();
                    area.Width = r.Width * scale;
                    // With auto reverse, a slot smaller than the sample text (height at 0°, width
                    // at 90°) widens FrameCount and restarts before anything is measured.
                    if (diagram.IsAutoReverse())
                    {
                        if (Math.Abs(format.__nef2d127de37b942baad06145()) == 0
                            && diagram.FrameCount() < visibleCount
                            && area.Height < sample.Height)
                        {
                            diagram.FrameCount(diagram.FrameCount() + frameStep);
                            continue;
                        }
                        if (Math.Abs(format.__nef2d127de37b942baad06145()) == 90
                            && area.Height < sample.Width
                            && diagram.FrameCount() < visibleCount)
                        {
                            diagram.FrameCount(diagram.FrameCount() + frameStep);
                            continue;
                        }
                    }
                    extent = area.Height;
                }
                else
                {
                    // The larger of columnCount and FrameCount is used as the multiplier. For
                    // example, width 600, visibleCount 30, FrameCount 1 and columnCount 3 give 60.
                    if (columnCount <= diagram.FrameCount())
                        area.Width = (float)r.Width / (float)visibleCount * diagram.FrameCount();
                    else
                        area.Width = (float)r.Width / (float)visibleCount * columnCount;
                    area.Height = r.Height * scale;
                    if (diagram.IsAutoReverse())
                    {
                        if (Math.Abs(format.__nef2d127de37b942baad06145()) == 0 && area.Width < sample.Width)
                        {
                            diagram.FrameCount(diagram.FrameCount() + frameStep);
                            continue;
                        }
                        // At 90° with a slot narrower than the sample height, FrameCount grows,
                        // and without levels 45 is also passed to SetSize.
                        if (Math.Abs(format.__nef2d127de37b942baad06145()) == 90 && area.Width < sample.Height)
                        {
                            diagram.FrameCount(diagram.FrameCount() + frameStep);
                            if (!hasLevels)
                                format.SetSize(45);
                            continue;
                        }
                    }
                    extent = area.Width;
                }

                // step is used only at 45°. Its int operands divide as integers before the
                // conversion to float, so 100 / 3 gives 33.
                float step = 0f;
                if (format.__nef2d127de37b942baad06145() == 45)
                {
                    if (spPr.ofm())
                        step = isFontSizeDuplicate ? r.Height / textList.Count : r.Width / textList.Count;
                    else
                        step = isFontSizeDuplicate ? r.Height / visibleCount : r.Width / visibleCount;
                }

                float maxWidth = 0f;
                float maxExtent = 0f;
                for (int index = 0; index < textList.Count; index++)
                {
                    // At 45° each label's area shrinks by its slot offset, with a floor of r times
                    // scale. For example, width 300, step 30, slot 2 and scale 0.55 give 300 − 60
                    // − 15 = 225, which stays above the floor of 165.
                    if (format.__nef2d127de37b942baad06145() == 45)
                    {
                        int mirrored = textList.Count - 1 - index;
                        // IsLooping decides whether slots are counted from the first point or from
                        // the last.
                        int slot = diagram.IsLooping() ? index : mirrored;
                        if (isFontSizeDuplicate)
                        {
                            area.Width = r.Width * scale;
                            area.Height = r.Height - slot * step - step / 2f;
                        }
                        else
                        {
                            area.Width = r.Width - slot * step - step / 2f;
                            area.Height = r.Height * scale;
                        }
                        if (area.Width < r.Width * scale)
                            area.Width = r.Width * scale;
                        if (area.Height < r.Height * scale)
                            area.Height = r.Height * scale;
                    }

                    // KeyFrames is set once per call, on the first item of pass 0. For example,
                    // sample width 20 and Index 150 give 20 × 150 / 300 = 10.
                    if (index == 0 && pass == 0)
                        diagram.KeyFrames().__n5feceb66ffc86f38d952786c(sample.Width * diagram.KeyFrames().Index() / baseSize);

                    string text;
                    // On later passes the text built on pass 0 is reused as is.
                    if (pass > 0)
                    {
                        text = texts[index];
                    }
                    else
                    {
                        if (useCaptions)
                        {
                            string caption = index < labels.Count ? ((LabelItem2)labels[index]).__nd4735e3a265e16eee03f5971() : "";
                            bool flag = index < labels.Count && ((LabelItem2)labels[index]).__n6b86b273ff34fce19d6b804e();
                            // For SymbolSet 60 or 12 the value is scaled by 10 to the power of the
                            // MotionPath value and formatted with the shared code. Otherwise the
                            // point's own label supplies the caption and flag, falling back to ""
                            // and false when there is no label.
                            if (spPr.oez() == (SymbolSet)60 || spPr.oez() == (SymbolSet)12)
                                text = TextBlockRenderer.FormatCellValue((double)textList[index] * Math.Pow(10d, (int)diagram.MotionPath().__nef2d127de37b942baad06145()), formatCode, linkedFlag);
                            else
                                text = TextBlockRenderer.FormatCellValue(textList[index], caption, flag);
                        }
                        else
                        {
                            text = FormatCellValue(diagram, textList[index]);
                        }
                        texts[index] = text;
                    }

                    float textWidth;
                    float textExtent;
                    if (pass > 0)
                    {
                        textWidth = measured[index, 0];
                        textExtent = measured[index, 1];
                    }
                    else
                    {
                        // Two sizes are kept per label: the tsu width, and the tsv width used as
                        // its extent. The largest of each drive the rotation choices below.
                        textWidth = TextMeasurer3.tsu(postion, text, format.GetDefaultSpacing(), !_value);
                        SizeF textSize = TextMeasurer3.tsv(postion, text, format.GetDefaultSpacing());
                        textExtent = textSize.Width;
                        measured[index, 0] = textWidth;
                        measured[index, 1] = textExtent;
                    }
                    if (textWidth > maxWidth)
                        maxWidth = textWidth;
                    if (textExtent > maxExtent)
                        maxExtent = textExtent;

                    Size itemSize;
                    // fixedLabels measures the text inside the current area, which changes between
                    // passes. Other labels use the unconstrained tsw size cached on pass 0.
                    if (fixedLabels)
                    {
                        itemSize = TextMeasurer3.tsv(postion, text, format.__nef2d127de37b942baad06145(), format.GetDefaultSpacing(), area, (TextAlignment)1, (TextAlignment)1);
                    }
                    else if (pass > 0)
                    {
                        itemSize = cached[index];
                    }
                    else
                    {
                        itemSize = TextMeasurer3.tsw(postion, text, format.GetDefaultSpacing());
                        cached[index] = itemSize;
                    }

                    // width and height hold the largest label size. firstHalf and lastHalf hold
                    // half of the first and last label's size along the layout axis.
                    if (itemSize.Width > width)
                        width = itemSize.Width;
                    if (itemSize.Height > height)
                        height = itemSize.Height;
                    if (index == 0)
                        firstHalf = isFontSizeDuplicate ? itemSize.Height / 2 : itemSize.Width / 2;
                    if (index == textList.Count - 1)
                        lastHalf = isFontSizeDuplicate ? itemSize.Height / 2 : itemSize.Width / 2;
                }

                // pass is counted before any retry, so every retry reads the caches. rotation and
                // skewX record this pass's largest height and width.
                pass++;
                diagram.rotation = height;
                diagram.skewX = width;

                // When the widest label exceeds the slot, the angle is raised step by step toward
                // 90°, with a new pass after each change.
                if (fixedLabels && maxWidth > extent)
                {
                    if (isFontSizeDuplicate)
                    {
                        if (format.__nef2d127de37b942baad06145() == 0 && height > sample.Height * 1.5f)
                        {
                            format.SetSize(45);
                            continue;
                        }
                        // At 45° the rotated footprint is maxExtent·cos + sample height·sin. For
                        // example, (60 + 14) × 0.707 ≈ 52.3, which is above a width of 50, so the
                        // angle moves to 90.
                        if (format.__nef2d127de37b942baad06145() == 45)
                        {
                            double angle = Math.Abs(format.__nef2d127de37b942baad06145()) / 180d * Math.PI;
                            double rotatedSize = maxExtent * Math.Cos(angle) + sample.Height * Math.Sin(angle);
                            if (rotatedSize > width)
                            {
                                format.SetSize(90);
                                continue;
                            }
                        }
                    }
                    else if (hasLevels)
                    {
                        if (format.__nef2d127de37b942baad06145() != 90)
                        {
                            format.SetSize(90);
                            continue;
                        }
                    }
                    else
                    {
                        // Going from 0°, a slot no deeper than 1.4 sample heights jumps straight
                        // to 90, and a deeper one goes to 45.
                        if (format.__nef2d127de37b942baad06145() == 0 && height > sample.Height * 1.5f)
                        {
                            if (extent <= sample.Height * 1.4)
                                format.SetSize(90);
                            else
                                format.SetSize(45);
                            continue;
                        }
                        if (format.__nef2d127de37b942baad06145() == 45 && extent <= sample.Height * 1.4)
                        {
                            format.SetSize(90);
                            continue;
                        }
                    }
                }
                else if (isFontSizeDuplicate)
                {
                    if (area.Height / height > 2f && scale > 0.2 && area.Width * 4f / 5f > maxWidth)
                    {
                        scale = scale * 4f / 5f;
                        continue;
                    }
                }
                else if (area.Width / width > 2f && scale > 0.3)
                {
                    scale = scale * 4f / 5f;
                    continue;
                }

                // FrameCount keeps growing while labels come within 5 px of filling their slot,
                // the count is below visibleCount, and the last pass changed size or extent. After
                // that it steps back once (never below 1), and settled allows one final pass.
                if (diagram.IsAutoReverse() && !settled)
                {
                    if (isFontSizeDuplicate)
                    {
                        bool unchanged = width == lastWidth && height == lastHeight && lastExtent == area.Height;
                        if (!unchanged && height > area.Height - 5f && diagram.FrameCount() < visibleCount)
                        {
                            lastWidth = width;
                            lastHeight = height;
                            lastExtent = area.Height;
                            diagram.FrameCount(diagram.FrameCount() + frameStep);
                            continue;
                        }
                    }
                    else
                    {
                        bool unchanged = width == lastWidth && height == lastHeight && lastExtent == area.Width;
                        if (!unchanged && width > area.Width - 5f && diagram.FrameCount() < visibleCount)
                        {
                            lastWidth = width;
                            lastHeight = height;
                            lastExtent = area.Width;
                            diagram.FrameCount(diagram.FrameCount() + frameStep);
                            continue;
                        }
                    }
                    if (diagram.FrameCount() > 1)
                    {
                        diagram.FrameCount(diagram.FrameCount() - frameStep);
                        if (diagram.FrameCount() < 1)
                            diagram.FrameCount(1);
                        settled = true;
                        continue;
                    }
                }
                break;
            }

            // With IsLooping the points run in reverse order, so the end halves swap.
            if (diagram.IsLooping())
            {
                int swap = firstHalf;
                firstHalf = lastHalf;
                lastHalf = swap;
            }
        }
        else if (format.__nef2d127de37b942baad06145() == 0
            || format.__nef2d127de37b942baad06145() == 90
            || format.__nef2d127de37b942baad06145() == -90)
        {
            // scale starts at 0.5 and never drops below 0.3 on either axis.
            float scale = 0.5f;
            int lastWidth = 0;
            int lastHeight = 0;
            bool settled = false;
            Size sample = TextMeasurer3.tsw(postion, Spire.Presentation.Collections.AnimationEffectCollection.b("", 1), format.GetDefaultSpacing());
            int pass = 0;
            string[] texts = new string[textList.Count];

            while (true)
            {
                width = 0;
                height = 0;
                firstHalf = 0;
                lastHalf = 0;

                if (spPr.ofm())
                {
                    SizeF gap = TextMeasurer3.tst(postion, Spire.Presentation.Collections.AnimationEffectCollection.b("", 1), format.GetDefaultSpacing());
                    if (isFontSizeDuplicate)
                    {
                        area.Height = (float)r.Height / (float)textList.Count;
                        area.Width = r.Width * scale;
                        area.Height += ShapeLayoutHelper.RoundUp(gap.Height);
                    }
                    else
                    {
                        area.Width = (float)r.Width / (float)textList.Count;
                        area.Height = r.Height * scale;
                        area.Width += ShapeLayoutHelper.RoundUp(gap.Width);
                    }
                }
                else if (isFontSizeDuplicate)
                {
                    area.Height = (float)r.Height / (float)visibleCount * diagram.FrameCount();
                    area.Width = r.Width * scale;
                    if (diagram.IsAutoReverse())
                    {
                        if (Math.Abs(format.__nef2d127de37b942baad06145()) == 0
                            && diagram.FrameCount() < visibleCount
                            && area.Height < sample.Height)
                        {
                            diagram.FrameCount(diagram.FrameCount() + frameStep);
                            continue;
                        }
                        if (Math.Abs(format.__nef2d127de37b942baad06145()) == 90
                            && area.Height < sample.Width
                            && diagram.FrameCount() < visibleCount)
                        {
                            diagram.FrameCount(diagram.FrameCount() + frameStep);
                            continue;
                        }
                    }
                }
                else
                {
                    if (columnCount <= diagram.FrameCount())
                        area.Width = (float)r.Width / (float)visibleCount * diagram.FrameCount();
                    else
                        area.Width = (float)r.Width / (float)visibleCount * columnCount;
                    area.Height = r.Height * scale;
                    if (diagram.IsAutoReverse())
                    {
                        if (Math.Abs(format.__nef2d127de37b942baad06145()) == 0 && area.Width < sample.Width)
                        {
                            diagram.FrameCount(diagram.FrameCount() + frameStep);
                            continue;
                        }
                        if (Math.Abs(format.__nef2d127de37b942baad06145()) == 90 && area.Width < sample.Height)
                        {
                            diagram.FrameCount(diagram.FrameCount() + frameStep);
                            continue;
                        }
                    }
                }

                // Only every FrameCount-th label is measured. With 10 labels and FrameCount 3 the
                // indexes are 0, 3, 6 and 9, so lastHalf is set. With FrameCount 4 the indexes are
                // 0, 4 and 8, and lastHalf stays 0.
                for (int index = 0; index < textList.Count; index += diagram.FrameCount())
                {
                    // This path rounds the KeyFrames value half up. The first path passes it
                    // unrounded.
                    if (index == 0 && pass == 0)
                        diagram.KeyFrames().__n5feceb66ffc86f38d952786c(ShapeLayoutHelper.RoundHalfUp((double)(sample.Width * diagram.KeyFrames().Index() / baseSize)));

                    string text;
                    // The null check is needed because a changed FrameCount can land on indexes
                    // that earlier passes skipped.
                    if (pass > 0 && texts[index] != null)
                    {
                        text = texts[index];
                    }
                    else
                    {
                        if (useCaptions)
                        {
                            string caption = index < labels.Count ? ((LabelItem2)labels[index]).__nd4735e3a265e16eee03f5971() : "";
                            bool flag = index < labels.Count && ((LabelItem2)labels[index]).__n6b86b273ff34fce19d6b804e();
                            // Here the scaled-value path is chosen by spPr.ofm() rather than by
                            // the SymbolSet test the other paths use.
                            if (spPr.ofm())
                                text = TextBlockRenderer.FormatCellValue((double)textList[index] * Math.Pow(10d, (int)diagram.MotionPath().__nef2d127de37b942baad06145()), formatCode, linkedFlag);
                            else
                                text = TextBlockRenderer.FormatCellValue(textList[index], caption, flag);
                        }
                        else
                        {
                            text = FormatCellValue(diagram, textList[index]);
                        }
                        texts[index] = text;
                    }

                    Size itemSize = TextMeasurer3.tsv(postion, text, format.__nef2d127de37b942baad06145(), format.GetDefaultSpacing(), area, (TextAlignment)1, (TextAlignment)1);
                    if (itemSize.Width > width)
                        width = itemSize.Width;
                    if (itemSize.Height > height)
                        height = itemSize.Height;
                    if (index == 0)
                        firstHalf = isFontSizeDuplicate ? itemSize.Height / 2 : itemSize.Width / 2;
                    if (index == textList.Count - 1)
                        lastHalf = isFontSizeDuplicate ? itemSize.Height / 2 : itemSize.Width / 2;
                }

                pass++;
                diagram.rotation = height;
                diagram.skewX = width;

                if (isFontSizeDuplicate)
                {
                    if (area.Height / height > 2f && scale > 0.3)
                    {
                        scale = scale * 4f / 5f;
                        continue;
                    }
                }
                else if (area.Width / width > 2f && scale > 0.3)
                {
                    scale = scale * 4f / 5f;
                    continue;
                }

                if (diagram.IsAutoReverse() && !settled)
                {
                    // Unlike the first path, unchanged compares only width and height, not the
                    // slot extent.
                    bool unchanged = width == lastWidth && height == lastHeight;
                    if (isFontSizeDuplicate)
                    {
                        if (!unchanged && height > area.Height - 5f && diagram.FrameCount() < visibleCount)
                        {
                            lastWidth = width;
                            lastHeight = height;
                            diagram.FrameCount(diagram.FrameCount() + frameStep);
                            continue;
                        }
                    }
                    else
                    {
                        if (!unchanged && width > area.Width - 5f && diagram.FrameCount() < visibleCount)
                        {
                            lastWidth = width;
                            lastHeight = height;
                            diagram.FrameCount(diagram.FrameCount() + frameStep);
                            continue;
                        }
                    }
                    if (diagram.FrameCount() > 1)
                    {
                        diagram.FrameCount(diagram.FrameCount() - frameStep);
                        if (diagram.FrameCount() < 1)
                            diagram.FrameCount(1);
                        settled = true;
                        continue;
                    }
                }
                break;
            }

            if (diagram.IsLooping())
            {
                int swap = firstHalf;
                firstHalf = lastHalf;
                lastHalf = swap;
            }
        }
        else
        {
            // There is no loop here: one pass gives each label an area that depends on its slot,
            // and overhang is tracked per end.
            float scale = 0.5f;
            float step;
            // r's int length is divided by the int count as integers before the gap is added. In
            // the else branches the same happens before the multiply by FrameCount.
            if (spPr.ofm())
            {
                SizeF gap = TextMeasurer3.tst(postion, Spire.Presentation.Collections.AnimationEffectCollection.b("", 1), format.GetDefaultSpacing());
                if (isFontSizeDuplicate)
                {
                    step = r.Height / textList.Count;
                    step += gap.Height;
                }
                else
                {
                    step = r.Width / textList.Count;
                    step += gap.Width;
                }
            }
            else if (isFontSizeDuplicate)
            {
                step = r.Height / visibleCount * diagram.FrameCount();
            }
            else
            {
                step = r.Width / visibleCount * diagram.FrameCount();
            }

            for (int index = 0; index < textList.Count; index++)
            {
                int mirrored = textList.Count - 1 - index;
                // The slot order depends on both IsLooping and the sign of the angle.
                int slot = diagram.IsLooping() == (format.__nef2d127de37b942baad06145() > 0) ? index : mirrored;
                if (isFontSizeDuplicate)
                {
                    area.Width = r.Width * scale;
                    area.Height = r.Height - slot * step - step / 2f;
                }
                else
                {
                    area.Width = r.Width - slot * step - step / 2f;
                    area.Height = r.Height * scale;
                }
                if (area.Width < r.Width * scale)
                    area.Width = r.Width * scale;
                if (area.Height < r.Height * scale)
                    area.Height = r.Height * scale;

                if (index == 0)
                {
                    Size sample = TextMeasurer3.tsw(postion, Spire.Presentation.Collections.AnimationEffectCollection.b("", 1), format.GetDefaultSpacing());
                    // On this path KeyFrames gets four times the value used on the other paths.
                    diagram.KeyFrames().__n5feceb66ffc86f38d952786c(sample.Width * diagram.KeyFrames().Index() / baseSize * 4);
                }

                string text;
                if (useCaptions)
                {
                    string caption = index < labels.Count ? ((LabelItem2)labels[index]).__nd4735e3a265e16eee03f5971() : "";
                    bool flag = index < labels.Count && ((LabelItem2)labels[index]).__n6b86b273ff34fce19d6b804e();
                    if (spPr.oez() == (SymbolSet)60 || spPr.oez() == (SymbolSet)12)
                        text = TextBlockRenderer.FormatCellValue((double)textList[index] * Math.Pow(10d, (int)diagram.MotionPath().__nef2d127de37b942baad06145()), formatCode, linkedFlag);
                    else
                        text = TextBlockRenderer.FormatCellValue(textList[index], caption, flag);
                }
                else
                {
                    text = FormatCellValue(diagram, textList[index]);
                }

                Size itemSize = TextMeasurer3.tsv(postion, text, format.__nef2d127de37b942baad06145(), format.GetDefaultSpacing(), area, (TextAlignment)1, (TextAlignment)1);
                if (itemSize.Width > width)
                    width = itemSize.Width;
                if (itemSize.Height > height)
                    height = itemSize.Height;

                // reach is the running maximum size along the axis, not this label's own size.
                int reach = width;
                if (isFontSizeDuplicate)
                    reach = height;

                bool towardsStart;
                // Group 0 or 1 sends overflow toward the start for a positive angle, and 2 or 3
                // does so for a negative angle. Any other value skips the overflow step for this
                // label, because continue acts on the for loop.
                switch (diagram.Group())
                {
                    case (SaveOption)0:
                    case (SaveOption)1:
                        towardsStart = format.__nef2d127de37b942baad06145() > 0;
                        break;
                    case (SaveOption)2:
                    case (SaveOption)3:
                        towardsStart = format.__nef2d127de37b942baad06145() < 0;
                        break;
                    default:
                        continue;
                }

                // offset is the centre of the label's slot, measured from the end it leans toward.
                // For example, step 40 and target 1 give offset 60, so a reach of 90 leaves 30 of
                // overflow.
                int target = diagram.IsLooping() == towardsStart ? mirrored : index;
                float offset = target * step + step / 2f;
                if (reach > offset)
                {
                    float overflow = reach - offset;
                    if (towardsStart)
                    {
                        if (overflow > firstHalf)
                            firstHalf = (int)overflow;
                    }
                    else if (overflow > lastHalf)
                    {
                        lastHalf = (int)overflow;
                    }
                }
            }

            // This path records width and height once, after all labels are measured.
            diagram.skewX = width;
            diagram.rotation = height;
        }

        // Each level row adds its measured depth, using 90° for height layouts and 0° otherwise.
        // The row's area is split evenly among its entries.
        if (hasLevels && labels.Count > 0)
        {
            diagram.FrameCount(1);
            int angle = 0;
            if (isFontSizeDuplicate)
                angle = 90;
            for (int n = 0; n < levels.Length; n++)
            {
                IList level = levels[n];
                if (isFontSizeDuplicate)
                {
                    area.Height = r.Height / level.Count;
                    area.Width = r.Width * 0.5f;
                }
                else
                {
                    area.Width = r.Width / level.Count;
                    area.Height = r.Height * 0.5f;
                }
                Size levelSize = MeasureTextBlock(postion, level, angle, format, area);
                if (isFontSizeDuplicate)
                    width += levelSize.Width;
                else
                    height += levelSize.Height;
            }
        }

        // scaleX and scaleY take the final size, levels included. ShouldSkipNode makes both end
        // margins half that size, ShouldKeepNode uses the measured end halves, and if neither
        // applies skewY and alpha are left as they were.
        diagram.scaleX = width;
        diagram.scaleY = height;
        if (ShouldSkipNode(diagram, spPr))
        {
            diagram.skewY = isFontSizeDuplicate ? height / 2f : width / 2f;
            diagram.alpha = diagram.skewY;
        }
        else if (ShouldKeepNode(diagram, spPr))
        {
            diagram.skewY = firstHalf;
            diagram.alpha = lastHalf;
        }
        return new Size(width, height);
    }
}
