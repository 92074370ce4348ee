internal partial struct AxisPainter {
    internal static void DrawNodes(RenderContext3 context, AxisRange axis, bool isAbove, float axisY, System.Drawing.Rectangle bounds, int categoryCount, bool wrapLabels) {
        if (MathUtil.IsEmptyRect(bounds)) {
            return;
        }
        if (axis.GetDirection() == Direction.Vertical) {
            DrawRowItems(context, axis, isAbove, axisY, bounds);
            return;
        }
        // The axis line spans the full width of bounds at axisY; ticks and labels below are placed
        // relative to this line.
        axis.GetAxisLine().DrawLine((float)bounds.X, axisY, (float)bounds.Right, axisY);
        float labelTop = 0f;
        TextAlignment alignment = TextAlignment.Auto;
        // The base label offset is also reused further down as the spacing unit for the
        // multi-level label rows.
        float offset = axis.GetLabelStyle().GetOffset();
        // A LabelPosition of 0 means no labels; any other position pushes the labels out past the
        // tick length and the label gap so that text does not overlap the tick marks.
        if (axis.LabelPosition != 0) {
            offset += axis.GetTickLength() + axis.GetLabelGap();
        }
        float labelY = 0f;
        // Position 1 puts labels below the bounds and position 2 puts them above the bounds, with
        // Near alignment and the top raised by LabelHeight; position 3 puts them beside the axis
        // line on the side chosen by isAbove. labelTop is the top of the text box, while labelY is
        // the anchor used for angled text.
        if (axis.LabelPosition == 1) {
            labelTop = bounds.Bottom + offset;
            labelY = bounds.Bottom + offset;
        } else if (axis.LabelPosition == 2) {
            alignment = TextAlignment.Near;
            labelTop = bounds.Y - offset - axis.LabelHeight;
            labelY = bounds.Y - offset;
        } else if (axis.LabelPosition == 3) {
            if (isAbove) {
                labelTop = axisY - offset - axis.LabelHeight;
                labelY = axisY - offset;
                alignment = TextAlignment.Near;
            } else {
                labelTop = axisY + offset;
                labelY = axisY + offset;
            }
        }
        TextMetrics metrics = axis.GetTextMetrics();
        metrics.GetCategoryData();
        LabelStyle style = axis.GetLabelStyle();
        System.Collections.ArrayList labels;
        System.Collections.ArrayList[] levels;
        // A non-zero axis group takes the secondary label and level lists from the category data;
        // group 0 takes the primary lists.
        if ((int)axis.GetAxisGroup() != 0) {
            labels = metrics.GetCategoryData().GetSecondaryLabels();
            levels = metrics.GetCategoryData().GetSecondaryLevels();
        } else {
            labels = metrics.GetCategoryData().GetPrimaryLabels();
            levels = metrics.GetCategoryData().GetPrimaryLevels();
        }
        bool drawLabels = true;
        // Labels are suppressed when the text is not taken from the source, the interval is
        // positive, and the first label item has null or empty text.
        if (labels != null && labels.Count > 0) {
            LabelItem2 firstItem = (LabelItem2)labels[0];
            if (!axis.IsTextFromSource() && axis.GetLabelInterval() > 0 && (firstItem.GetText() == null || firstItem.GetText().Equals(""))) {
                drawLabels = false;
            }
        }
        bool useSourceText = false;
        // Source formatting applies when the label style is source-linked or level rows exist, and
        // in either case only when the label list is non-empty.
        if (style.IsSourceLinked() && labels != null && labels.Count > 0) {
            useSourceText = true;
        }
        if (levels != null && levels.Length > 0 && labels != null && labels.Count > 0) {
            useSourceText = true;
        }
        int count = categoryCount;
        // An explicit category count on the axis overrides the categoryCount argument.
        if (axis.IsCountSpecified) {
            count = (int)axis.GetCategoryCount();
        }
        int slotCount;
        // Between-category axes and charts with bar series give each category its own slot.
        // Otherwise categories sit on the tick marks, so count categories span count - 1
        // intervals, with a minimum of one. For a width of 400 and 5 categories, that gives slots
        // of 80 or 100.
        if (axis.IsBetweenCategories() || metrics.HasBarSeries()) {
            slotCount = count;
        } else {
            slotCount = count - 1;
            if (slotCount == 0) {
                slotCount = 1;
            }
        }
        double slotWidth = (double)bounds.Width / (double)slotCount;
        System.Drawing.SizeF labelBox = new System.Drawing.SizeF(axis.LabelWidth, axis.LabelHeight);
        float lastTick = -1f;
        float lastMinorTick = -1f;
        for (int index = 0; index < count; index++) {
            // labelOffset is the right edge of the slot in between mode, or the slot centre in
            // on-tick mode. With on-tick slots of 100, index 0 is centred at bounds.X and index 4
            // at bounds.X + 400, while tickX is always bounds.X + (index + 1) * slotWidth.
            double labelOffset = (index + 1) * slotWidth;
            if (!axis.IsBetweenCategories() && !axis.GetTextMetrics().HasBarSeries()) {
                labelOffset -= slotWidth / 2d;
            }
            float tickX;
            float slotStart;
            float slotCenter;
            // A reversed axis mirrors every position from the right edge of the bounds instead of
            // the left.
            if (axis.IsReversed()) {
                tickX = (float)(bounds.X + bounds.Width - (index + 1) * slotWidth);
                slotStart = (float)(bounds.X + bounds.Width - labelOffset);
                slotCenter = (float)(bounds.X + bounds.Width - labelOffset + slotWidth / 2d);
            } else {
                tickX = (float)(bounds.X + (index + 1) * slotWidth);
                slotStart = (float)(bounds.X + labelOffset - slotWidth);
                slotCenter = (float)(bounds.X + labelOffset - slotWidth / 2d);
            }
            // A label is drawn only for indexes that are multiples of the label interval and that
            // have an entry in axis.Labels.
            if (axis.LabelPosition != 0 && index % axis.GetLabelInterval() == 0 && index < axis.Labels.Count && drawLabels) {
                string text = "";
                System.Drawing.Color color = style.GetColor();
                if (useSourceText) {
                    string format = "";
                    bool isDate = false;
                    // The label item list may be shorter than axis.Labels; indexes past its end
                    // are formatted with an empty format and as non-dates.
                    if (index < labels.Count) {
                        format = ((LabelItem2)labels[index]).GetNumberFormat();
                        isDate = ((LabelItem2)labels[index]).IsDateValue();
                    }
                    text = TextFormatter2.Format(metrics.GetFormatProvider(), axis.Labels[index], format, isDate);
                    color = TextFormatter2.ResolveColor(axis.Labels[index], format, color);
                } else {
                    text = FormatCellText(axis, axis.Labels[index]);
                    color = TextFormatter2.ResolveColor(axis.Labels[index], style.GetNumberFormat(), color);
                }
                // The text height is LabelHeight, reduced to the measured height of the rotated
                // text when that is smaller.
                float textHeight = axis.LabelHeight;
                System.Drawing.Size measured = TextLayoutHelper.MeasureRotatedText(context, text, style.GetRotation(), style.GetFont(), labelBox, TextAlignment.Center, TextAlignment.Center);
                if (measured.Height < axis.LabelHeight) {
                    textHeight = measured.Height;
                }
                // The text box is LabelWidth wide and centred on the slot centre (slotStart +
                // slotWidth / 2).
                System.Drawing.RectangleF textRect = new System.Drawing.RectangleF((float)(slotStart + slotWidth / 2d - axis.LabelWidth / 2f), labelTop, axis.LabelWidth, textHeight);
                // Rotations beyond ±90 are normalized and written back through style.SetRotation,
                // so later labels read the normalized angle. A value of 1000 becomes 0, and any
                // other value is reduced modulo 90, so 135 becomes 45 and -120 becomes -30.
                if (System.Math.Abs(style.GetRotation()) > 90) {
                    if (style.GetRotation() == 1000) {
                        style.SetRotation(0);
                    } else {
                        style.SetRotation(style.GetRotation() % 90);
                    }
                }
                // Horizontal and vertical text is drawn in a box with ellipsizing; any other angle
                // goes to DrawAngledText, anchored at (slotCenter, labelY).
                if (style.GetRotation() == 0 || style.GetRotation() == 90 || style.GetRotation() == -90) {
                    TextAlignment horizontalAlignment = TextAlignment.Center;
                    TextAlignment verticalAlignment = TextAlignment.Center;
                    if (style.GetRotation() == 90 || style.GetRotation() == -90) {
                        // For vertical text, the rotated size is measured and the unrotated text
                        // is measured in a box with width and height swapped. The box is then
                        // centred on the slot and moved up by half the difference between the
                        // rotated height and the unrotated width. It is widened to the unrotated
                        // height + 1 when it is narrower than the rotated height.
                        System.Drawing.Size rotatedSize = TextLayoutHelper.MeasureRotatedText(context, text, style.GetRotation(), style.GetFont(), textRect.Size, horizontalAlignment, verticalAlignment);
                        System.Drawing.SizeF boxSize = TextLayoutHelper.MeasureTextInBox(context, text, style.GetFont(), new System.Drawing.SizeF(textRect.Height, textRect.Width));
                        System.Drawing.RectangleF rotatedRect = new System.Drawing.RectangleF((float)(slotStart + slotWidth / 2d - rotatedSize.Width / 2), labelTop, (float)rotatedSize.Width, (float)rotatedSize.Height);
                        rotatedRect.Y -= (rotatedSize.Height - boxSize.Width) / 2f;
                        if (rotatedRect.Width < rotatedSize.Height) {
                            rotatedRect.Width = boxSize.Height + 1f;
                        }
                        DrawEllipsizedText(context, System.Drawing.Rectangle.Round(rotatedRect), text, style.GetRotation(), style.GetFont(), color, horizontalAlignment, verticalAlignment);
                    } else {
                        DrawEllipsizedText(context, System.Drawing.Rectangle.Round(textRect), text, style.GetRotation(), style.GetFont(), color, horizontalAlignment, verticalAlignment);
                    }
                } else {
                    DrawAngledText(metrics.GetRenderContext(), text, new System.Drawing.PointF(slotCenter, labelY), new System.Drawing.SizeF(axis.LabelWidth, textHeight), style.GetRotation(), style.GetFont(), color, axis.GetTextDirection());
                }
            }
            // At the first category, a tick is drawn at the starting edge (bounds.Right when
            // reversed). A block border is drawn half a tick interval beyond that edge, but only
            // if that point lies strictly inside the bounds.
            if (index == 0) {
                float edgeX;
                if (axis.IsReversed()) {
                    edgeX = bounds.Right;
                } else {
                    edgeX = bounds.X;
                }
                if (edgeX >= bounds.X && edgeX <= bounds.X + bounds.Width) {
                    DrawConnectors(context, axis, isAbove, edgeX, axisY, bounds);
                }
                float edgeMid = edgeX;
                if (axis.IsReversed()) {
                    edgeMid += (float)(slotWidth * axis.GetTickInterval() / 2d);
                } else {
                    edgeMid -= (float)(slotWidth * axis.GetTickInterval() / 2d);
                }
                if (edgeMid > bounds.X && edgeMid < bounds.X + bounds.Width) {
                    DrawBlockBorders(context, axis, isAbove, edgeMid, axisY, bounds);
                }
            }
            // A major tick falls after every GetTickInterval() categories. The tick and the block
            // border half an interval back toward the start are skipped when they fall outside the
            // bounds, or when they lie within half the axis line width of the last one drawn; both
            // trackers start at -1. With an interval of 2, slots of 100 and bounds.X = 0, index 1
            // gives a tick at 200 and a border at 100.
            if ((index + 1) % axis.GetTickInterval() == 0) {
                if (tickX >= bounds.X && tickX <= bounds.X + bounds.Width && System.Math.Abs(lastTick - tickX) > axis.GetAxisLine().GetWidth() / 2f) {
                    DrawConnectors(context, axis, isAbove, tickX, axisY, bounds);
                    lastTick = tickX;
                }
                float midX = tickX;
                if (axis.IsReversed()) {
                    midX += (float)(slotWidth * axis.GetTickInterval() / 2d);
                } else {
                    midX -= (float)(slotWidth * axis.GetTickInterval() / 2d);
                }
                if (midX > bounds.X && midX < bounds.X + bounds.Width && System.Math.Abs(lastMinorTick - midX) > axis.GetAxisLine().GetWidth() / 2f) {
                    DrawBlockBorders(context, axis, isAbove, midX, axisY, bounds);
                    lastMinorTick = midX;
                }
            }
        }
        // Level rows are laid out only when there are both levels and labels and the label
        // position is non-zero.
        if (levels == null || levels.Length <= 0 || labels == null || labels.Count <= 0 || axis.LabelPosition == 0) {
            return;
        }
        // The level block height is (number of levels + 1) * offset; for example, 2 levels with an
        // offset of 10 give 30.
        float levelsHeight = (levels.Length + 1) * offset;
        System.Collections.IList firstLevel = levels[0];
        // The first item of the first level is formatted and measured unrotated within the bounds;
        // only its height is used, to pull position-3 level rows back toward the axis.
        LabelItem2 firstLevelItem = (LabelItem2)firstLevel[0];
        string firstLevelText = TextFormatter2.Format(metrics.GetFormatProvider(), firstLevelItem.GetText(), firstLevelItem.GetNumberFormat(), firstLevelItem.IsDateValue());
        System.Drawing.Size levelTextSize = TextLayoutHelper.MeasureRotatedText(axis.GetTextMetrics().GetRenderContext(), firstLevelText, 0, style.GetFont(), bounds.Size, TextAlignment.Center, TextAlignment.Center);
        float levelBase = 0f;
        bool levelsUp = true;
        // labelTop is recomputed as the starting edge for the level rows. levelsUp tells
        // LayoutCellColumns whether the rows stack upward or downward, and levelBase is the bounds
        // edge or axis line they grow from.
        if (axis.LabelPosition == 1) {
            labelTop = bounds.Bottom + levelsHeight + axis.LabelMargin;
            levelBase = bounds.Bottom;
            levelsUp = false;
        } else if (axis.LabelPosition == 2) {
            labelTop = bounds.Y - levelsHeight - axis.LabelMargin;
            levelBase = bounds.Y;
            levelsUp = true;
        } else if (axis.LabelPosition == 3) {
            if (isAbove) {
                labelTop = axisY - levelsHeight - axis.LabelMargin + levelTextSize.Height;
                levelsUp = true;
            } else {
                labelTop = axisY + levelsHeight + axis.LabelMargin - levelTextSize.Height;
                levelsUp = false;
            }
            levelBase = axisY;
        }
        float levelStart;
        // Level columns start from the right edge on a reversed axis, matching the order of the
        // category slots.
        if (axis.IsReversed()) {
            levelStart = bounds.Right;
        } else {
            levelStart = bounds.X;
        }
        LayoutCellColumns(context, levels, levelStart, labelTop, offset, levelsUp, axis, slotWidth, style, alignment, levelBase, bounds, wrapLabels);
    }
    /// <summary>
    /// Draws one major tick of GetTickLength() at x, running up from y, down from y, or both,
    /// according to the major tick mark kind. The side is chosen from isAbove and from
    /// IsTickFlipped on the axis returned by ResolveTextSource.
    /// </summary>
    private static void DrawConnectors(RenderContext3 context, AxisRange axis, bool isAbove, float x, float y, System.Drawing.Rectangle bounds) {
        AxisRange source = ResolveTextSource(axis);
        bool drawUp = false;
        bool drawDown = false;
        EdgeKind kind = axis.GetMajorTickMark();
        // Cross draws both halves. Inside points up for axes below and down for axes above, and
        // Outside does the opposite; IsTickFlipped swaps the direction for both kinds. None, and
        // any kind not listed, draws nothing.
        switch (kind) {
            case EdgeKind.Cross:
                drawUp = true;
                drawDown = true;
                break;
            case EdgeKind.Inside:
                drawUp = true;
                if (isAbove) {
                    drawUp = false;
                    drawDown = true;
                }
                if (source.IsTickFlipped) {
                    if (isAbove) {
                        drawUp = true;
                        drawDown = false;
                    } else {
                        drawUp = false;
                        drawDown = true;
                    }
                }
                break;
            case EdgeKind.None:
                break;
            case EdgeKind.Outside:
                drawDown = true;
                if (isAbove) {
                    drawDown = false;
                    drawUp = true;
                }
                if (source.IsTickFlipped) {
                    if (isAbove) {
                        drawUp = false;
                        drawDown = true;
                    } else {
                        drawUp = true;
                        drawDown = false;
                    }
                }
                break;
        }
        // The upward half ends at y and the downward half starts at y, so a Cross tick is two
        // segments that meet on the axis line.
        if (drawUp) {
            axis.GetAxisLine().DrawLine(x, y - axis.GetTickLength(), x, y);
        }
        if (drawDown) {
            axis.GetAxisLine().DrawLine(x, y, x, y + axis.GetTickLength());
        }
    }
}
