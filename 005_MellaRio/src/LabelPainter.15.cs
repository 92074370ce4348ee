internal partial struct LabelPainter {
    /// <summary>
    /// Lays out one label per category along the axis segment from axisPoints[0] to axisPoints[1]
    /// and draws it. It then draws the stroke segments and, for a horizontal axis with grouped
    /// items, passes the remaining layout to LayoutColumns. categoryCount sets how many slots the
    /// axis is cut into. bounds and layoutFlag are only forwarded to the group layout at the end.
    /// </summary>
    internal static void DrawLabels(RenderContext context, ChartCanvas canvas, int categoryCount, System.Drawing.Rectangle bounds, bool layoutFlag) {
        // Nothing is drawn at all when hhr() reports true, not even the axis line.
        if (canvas.aqmc().akac().hhr())
            return;
        // For DateField 2 the whole job goes to DrawLabels2, and none of the geometry below runs.
        if (canvas.__n4e07408562bedb8b60ce05c1() == (DateField)2) {
            DrawLabels2(context, canvas);
            return;
        }

        PlotArea2 plotArea = canvas.aqmc();
        plotArea.akah();
        System.Drawing.PointF[] axisPoints = GeometryHelper.ajwb(plotArea);
        ChartCanvas valueAxis = plotArea.akad();
        double maximum = valueAxis.aqmi();
        double minimum = valueAxis.aqmj();
        double crossing = valueAxis.aqmg();
        bool sameDirection = false;
        // sameDirection is only read later, where it disables the LayoutMode 2 placement of labels
        // above the axis.
        if (valueAxis.__nf5ca38f748a1d6eaf726b8a4() == valueAxis.__n5f9c4ab08cac7457e9111a30())
            sameDirection = true;
        // Turns the crossing value into a distance from one end of the value range. It is measured
        // from maximum when the flag is set and from minimum otherwise. Example: minimum 0,
        // maximum 100, crossing 25 gives 25, or 75 in the first case.
        if (valueAxis.__n2c624232cdd221771294dfbb())
            crossing = maximum - crossing;
        else
            crossing -= minimum;
        // Scales that distance to pixels and truncates it toward zero. Example: 25 / (100 - 0) *
        // afsg() of 400 gives an offset of 100.
        int offset = (int)(crossing / (maximum - minimum) * plotArea.akah().afsg());
        // The shifted axis line is drawn only when the crossing point lies away from the range
        // end.
        if (offset != 0)
            canvas.aqme().afwg(axisPoints[0].X, axisPoints[0].Y - offset, axisPoints[1].X, axisPoints[1].Y - offset);
        // The unshifted line is drawn before the LayoutMode 2 shift below, so it always uses the
        // original endpoints.
        if (plotArea.__n59e19706d51d39f66711c265() >= 0)
            canvas.aqme().afwg(axisPoints[0].X, axisPoints[0].Y, axisPoints[1].X, axisPoints[1].Y);
        // In LayoutMode 2 the labels follow the shifted line, so the endpoints move up by offset
        // from here on.
        if (canvas.__n6f4b6612125fb3a0daecd279() == (LayoutMode)2) {
            axisPoints[0].Y -= offset;
            axisPoints[1].Y -= offset;
        }

        plotArea.akab();
        ChartLabelStyle style = canvas.__ne7f6c011776e8db7cd330b54();
        System.Collections.ArrayList items = plotArea.akab().oll();
        float gap = canvas.__ne7f6c011776e8db7cd330b54().__n5feceb66ffc86f38d952786c();
        // Outside LayoutMode 3, aqmf() and aqmm() are added to the style's own gap. The result is
        // the distance between the axis and the labels.
        if (canvas.__n6f4b6612125fb3a0daecd279() != (LayoutMode)3)
            gap += canvas.aqmf() + canvas.aqmm();

        // When labels sit between ticks each category owns a whole slot, so there are
        // categoryCount divisions. Otherwise labels sit on the ticks and there are categoryCount -
        // 1 intervals.
        bool betweenTicks = canvas.__n5feceb66ffc86f38d952786c() || plotArea.__ne29c9c180c6279b0b02abd6a();
        int divisions;
        if (betweenTicks) {
            divisions = categoryCount;
        } else {
            divisions = categoryCount - 1;
            // A single on-tick category would give zero divisions, so it is raised to 1 to keep
            // the step divisions below finite.
            if (divisions == 0)
                divisions = 1;
        }

        double angle;
        // The angle is the axis slope as a value between 0 and pi/2. A vertical axis is set to
        // pi/2 directly rather than dividing by a zero width. Later checks against pi/4 separate
        // mostly flat axes from mostly steep ones.
        if (axisPoints[1].X == axisPoints[0].X)
            angle = 1.5707963267948966;
        else
            angle = System.Math.Atan((double)System.Math.Abs((axisPoints[0].Y - axisPoints[1].Y) / (axisPoints[1].X - axisPoints[0].X)));
        // The per-division step can be negative when the axis runs right to left or upward.
        // Example: X from 50 to 450 with 4 divisions gives stepX 100.
        float stepX = (float)(axisPoints[1].X - axisPoints[0].X) / divisions;
        float stepY = (float)(axisPoints[1].Y - axisPoints[0].Y) / divisions;
        System.Drawing.PointF anchor = System.Drawing.PointF.Empty;

        // index drives where the label is placed, while position picks which category text goes
        // there. With the reverse flag the order of texts is flipped but the slots are not.
        for (int index = 0; index < categoryCount; index++) {
            int position = index;
            if (canvas.__n2c624232cdd221771294dfbb())
                position = categoryCount - 1 - index;

            // Positions beyond aqlh keep an empty text and the style colour, but they are still
            // laid out and drawn.
            string text = "";
            System.Drawing.Color color = style.Color();
            if (position < canvas.aqlh.Count) {
                text = ubs(canvas, canvas.aqlh[position]);
                color = TextFormatter.xey(canvas.aqlh[position], style.Label(), color);
                // When the style flag is set and items exist, the text is rebuilt from the
                // LabelItem at the same position. Positions past the end of items use an empty id
                // and false.
                if (style.__n4e07408562bedb8b60ce05c1() && items.Count > 0) {
                    string id = position < items.Count ? ((LabelItem)items[position]).__nd4735e3a265e16eee03f5971() : "";
                    bool linked = position < items.Count ? ((LabelItem)items[position]).__n6b86b273ff34fce19d6b804e() : false;
                    text = TextFormatter.xey(plotArea.__n3d914f9348c9cc0ff8a79716(), canvas.aqlh[position], id, linked);
                    color = TextFormatter.xey(canvas.aqlh[position], id, color);
                }
            }

            // In LayoutMode 3 the texts are computed but none is drawn.
            if (canvas.__n6f4b6612125fb3a0daecd279() == (LayoutMode)3)
                continue;
            // Only every n-th position gets a label, where n is __n535fa30d7e25dd8a49f15367().
            // Position 0 is always kept. The test uses the possibly reversed position, not index.
            if (position % canvas.__n535fa30d7e25dd8a49f15367() != 0)
                continue;

            // The rectangle stays zero-sized when none of the placement cases below applies. That
            // happens when __n59e19706d51d39f66711c265() is negative and the LayoutMode 2 branch
            // is not taken.
            System.Drawing.RectangleF labelRect = new System.Drawing.RectangleF(0f, 0f, 0f, 0f);
            bool centeredAnchor = false;
            if (betweenTicks) {
                if (plotArea.__n59e19706d51d39f66711c265() >= 0) {
                    if (axisPoints[0].Y == axisPoints[1].Y) {
                        // The slot runs from index*step to (index+1)*step. With a negative step
                        // the (index+1) end is taken so X stays the left edge. Example: start 450,
                        // stepX -100, index 2 gives X 150 and width 100.
                        labelRect.X = stepX < 0 ? axisPoints[0].X + (index + 1) * stepX : axisPoints[0].X + index * stepX;
                        labelRect.Y = axisPoints[0].Y + gap;
                        labelRect.Width = System.Math.Abs(stepX);
                        labelRect.Height = canvas.aqld;
                        // Only this case, a horizontal axis with labels between ticks, sets
                        // centeredAnchor. That makes it the only case that can reach
                        // DrawAngledText below.
                        centeredAnchor = true;
                        // The anchor is the slot midpoint for either sign of stepX. Example: X 150
                        // with stepX -100 gives 200.
                        anchor.X = stepX < 0 ? labelRect.X - stepX / 2 : labelRect.X + stepX / 2;
                        anchor.Y = labelRect.Y;
                    } else if (angle <= 0.7853981633974483) {
                        labelRect.X = stepX < 0 ? axisPoints[0].X + (index + 1) * stepX : axisPoints[0].X + index * stepX;
                        labelRect.Y = stepY > 0 ? axisPoints[0].Y + (index + 1) * stepY : axisPoints[0].Y + index * stepY;
                        labelRect.Width = System.Math.Abs(stepX);
                        labelRect.Height = canvas.aqld;
                    } else {
                        labelRect.X = stepY > 0 ? axisPoints[0].X + index * stepX : axisPoints[0].X + (index + 1) * stepX;
                        labelRect.X = stepX * stepY <= 0 ? labelRect.X + gap * (float)System.Math.Sin(angle) : labelRect.X - gap * (float)System.Math.Sin(angle) - canvas.aqle;
                        labelRect.Y = stepY > 0 ? axisPoints[0].Y + index * stepY : axisPoints[0].Y + (index + 1) * stepY;
                        // Centres the label vertically in the slot, with the slack scaled by
                        // sin(angle).
                        labelRect.Y += (System.Math.Abs(stepY) - canvas.aqld) * (float)System.Math.Sin(angle) / 2;
                        labelRect.Width = canvas.aqle;
                        labelRect.Height = canvas.aqld;
                    }
                } else if (!sameDirection && canvas.__n6f4b6612125fb3a0daecd279() == (LayoutMode)2) {
                    if (axisPoints[0].Y == axisPoints[1].Y) {
                        labelRect.X = stepX > 0 ? axisPoints[0].X + index * stepX : axisPoints[0].X + (index + 1) * stepX;
                        labelRect.Y = axisPoints[0].Y - canvas.aqld - gap;
                        labelRect.Width = System.Math.Abs(stepX);
                        labelRect.Height = canvas.aqld;
                    } else if (angle <= 0.7853981633974483) {
                        labelRect.X = stepX < 0 ? axisPoints[0].X + (index + 1) * stepX : axisPoints[0].X + index * stepX;
                        labelRect.Y = stepY < 0 ? axisPoints[0].Y + (index + 1) * stepY : axisPoints[0].Y + index * stepY;
                        labelRect.Y -= canvas.aqld;
                        labelRect.Width = System.Math.Abs(stepX);
                        labelRect.Height = canvas.aqld;
                    } else {
                        labelRect.X = stepY < 0 ? axisPoints[0].X + index * stepX : axisPoints[0].X + (index + 1) * stepX;
                        labelRect.X = stepX * stepY >= 0 ? labelRect.X + gap * (float)System.Math.Sin(angle) : labelRect.X - gap * (float)System.Math.Sin(angle) - canvas.aqle;
                        labelRect.Y = stepY < 0 ? axisPoints[0].Y + index * stepY : axisPoints[0].Y + (index + 1) * stepY;
                        labelRect.Y -= (System.Math.Abs(stepY) - canvas.aqld) * (float)System.Math.Sin(angle) / 2;
                        labelRect.Y -= canvas.aqld;
                        labelRect.Width = canvas.aqle;
                        labelRect.Height = canvas.aqld;
                    }
                }
            } else {
                if (plotArea.__n59e19706d51d39f66711c265() >= 0) {
                    if (axisPoints[0].Y == axisPoints[1].Y) {
                        labelRect.X = stepX < 0 ? axisPoints[0].X + index * stepX + stepX / 2 : axisPoints[0].X + index * stepX - stepX / 2;
                        labelRect.Y = axisPoints[0].Y + gap;
                        labelRect.Width = System.Math.Abs(stepX);
                        labelRect.Height = canvas.aqld;
                    } else if (angle <= 0.7853981633974483) {
                        labelRect.X = axisPoints[0].X + index * stepX - System.Math.Abs(stepX) / 2;
                        labelRect.Y = axisPoints[0].Y + index * stepY + gap;
                        labelRect.Width = System.Math.Abs(stepX);
                        labelRect.Height = canvas.aqld;
                    } else {
                        labelRect.X = axisPoints[0].X + index * stepX;
                        labelRect.X = stepX * stepY <= 0 ? labelRect.X + gap * (float)System.Math.Sin(angle) : labelRect.X - gap * (float)System.Math.Sin(angle) - canvas.aqle;
                        // Centres the label vertically on the tick by moving it up half its
                        // height.
                        labelRect.Y = axisPoints[0].Y + index * stepY - canvas.aqld / 2;
                        labelRect.Width = canvas.aqle;
                        labelRect.Height = canvas.aqld;
                    }
                } else if (!sameDirection && canvas.__n6f4b6612125fb3a0daecd279() == (LayoutMode)2) {
                    if (axisPoints[0].Y == axisPoints[1].Y) {
                        labelRect.X = stepX > 0 ? axisPoints[0].X + index * stepX - stepX / 2 : axisPoints[0].X + index * stepX + stepX / 2;
                        labelRect.Y = axisPoints[0].Y - canvas.aqld - gap;
                        labelRect.Width = System.Math.Abs(stepX);
                        labelRect.Height = canvas.aqld;
                    } else if (angle <= 0.7853981633974483) {
                        labelRect.X = axisPoints[0].X + index * stepX - System.Math.Abs(stepX) / 2;
                        labelRect.Y = axisPoints[0].Y + index * stepY;
                        labelRect.Y -= canvas.aqld + gap;
                        labelRect.Width = System.Math.Abs(stepX);
                        labelRect.Height = canvas.aqld;
                    } else {
                        labelRect.X = stepY < 0 ? axisPoints[0].X + index * stepX : axisPoints[0].X + index * stepX;
                        labelRect.X = stepX * stepY >= 0 ? labelRect.X + gap * (float)System.Math.Sin(angle) : labelRect.X - gap * (float)System.Math.Sin(angle) - canvas.aqle;
                        labelRect.Y = axisPoints[0].Y + index * stepY - canvas.aqld / 2;
                        labelRect.Width = canvas.aqle;
                        labelRect.Height = canvas.aqld;
                    }
                }
            }

            // Text that is unrotated or at ±90 degrees, and every case without a centred anchor,
            // is drawn into the rectangle. Other angles in the centred case are drawn around the
            // anchor point.
            if (style.__nef2d127de37b942baad06145() == 0 || style.__nef2d127de37b942baad06145() == 90 || style.__nef2d127de37b942baad06145() == -90 || !centeredAnchor) {
                System.Drawing.Size measured = TextMeasurer.afrk(context, text, style.__nef2d127de37b942baad06145(), style.Font(), labelRect.Size, (Alignment)1, (Alignment)1);
                TextMeasurer.afrj(context, text, style.Font(), new System.Drawing.SizeF(labelRect.Height, labelRect.Width));
                // Only the height is replaced by the measured height. The width keeps the slot
                // width.
                labelRect.Height = (float)measured.Height;
                DrawRotatedText(context, System.Drawing.Rectangle.Round(labelRect), text, style.__nef2d127de37b942baad06145(), style.Font(), color, (Alignment)1, (Alignment)1);
            } else {
                DrawAngledText(context, text, anchor, new System.Drawing.SizeF(canvas.aqle, canvas.aqld), style.__nef2d127de37b942baad06145(), style.Font(), color, canvas.aqlv());
            }
        }

        // The stroke segments are drawn after all labels and use the same axis offset.
        DrawStrokeSegments(context, canvas, offset, categoryCount);
        System.Collections.ArrayList[] groups = plotArea.akab().olp();
        plotArea.akad().__n2c624232cdd221771294dfbb();
        float baseY = axisPoints[0].Y;
        Alignment alignment = (Alignment)9;
        // Group columns are laid out only when there are groups and items and the mode is not
        // LayoutMode 3.
        if (groups == null)
            return;
        if (groups.Length <= 0)
            return;
        if (items.Count <= 0)
            return;
        if (canvas.__n6f4b6612125fb3a0daecd279() == (LayoutMode)3)
            return;

        System.Collections.IList firstGroup = groups[0];
        LabelItem firstItem = (LabelItem)firstGroup[0];
        string firstText = TextFormatter.xey(plotArea.__n3d914f9348c9cc0ff8a79716(), firstItem.__n5feceb66ffc86f38d952786c(), firstItem.__nd4735e3a265e16eee03f5971(), firstItem.__n6b86b273ff34fce19d6b804e());
        TextMeasurer.afrk(canvas.aqmc().__n5feceb66ffc86f38d952786c(), firstText, 0, style.Font(), new System.Drawing.SizeF((float)bounds.Width, (float)bounds.Height), (Alignment)1, (Alignment)1);
        float startX;
        // With the reverse flag the columns start from the far endpoint, matching the reversed
        // order of texts.
        if (canvas.__n2c624232cdd221771294dfbb())
            startX = axisPoints[1].X;
        else
            startX = axisPoints[0].X;
        // Leaves one gap per group level plus one, and adds aqlc. Example: baseY 300, gap 5, two
        // groups and aqlc 20 give 335. baseY already includes any LayoutMode 2 shift.
        float top = baseY + gap * (groups.Length + 1) + canvas.aqlc;
        float rowBase = baseY;
        bool centered = false;
        // Group columns are laid out only for a horizontal axis.
        if (axisPoints[0].Y != axisPoints[1].Y)
            return;
        // stepX is passed as the column unit, so the group layout uses the same slot width as the
        // labels.
        LayoutColumns(context, groups, startX, top, gap, centered, canvas, (double)stepX, style, alignment, rowBase, bounds, layoutFlag);
    }
}
