/*
 * Draws the tick labels of a category axis by splitting the segment between two chart corner
 * points into equal slots and placing one label rectangle per slot. Axes positioned as Series go
 * to DrawSegmentLabels instead. Otherwise the method first finds a vertical offset from the
 * crossing axis's values and may shift the segment by it. It then places labels either inside
 * slots or centred on tick points, below or above the segment, with separate geometry for shallow
 * and steep segments. Afterwards it draws the stroked path and, for horizontal segments, hands any
 * extra category rows to LayoutColumns.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct AxisLabelLayout
{
    /// <summary>
    /// count is the number of label positions along the segment; bounds only sizes a text
    /// measurement, and flag is passed through to LayoutColumns unchanged.
    /// </summary>
    internal static void PlaceLabels(RenderContext2 context, AxisScale axis, int count, Rectangle bounds, bool flag)
    {
        if (axis.ahxw().aghf().atin())
        {
            return;
        }
        if (axis.__n4e07408562bedb8b60ce05c1() == AxisPosition.Series)
        {
            DrawSegmentLabels(context, axis);
            return;
        }
        ChartModel2 chart = axis.ahxw();
        chart.aghk();
        // dirPos[0] and dirPos[1] are the two ends of the axis segment; every label position below
        // is interpolated between them.
        PointF[] dirPos = ChartLayoutEngine.GetCornerPoints(chart);
        AxisScale crossAxis = chart.aghg();
        double captionInterval = crossAxis.__n4a44dc15364204a80fe80e90();
        double captionOffset = crossAxis.ahye();
        double seriesInterval = crossAxis.__nd4735e3a265e16eee03f5971();
        bool crossesAtEdge = false;
        // When these two cross-axis values are equal, the above-axis placement branches further
        // down are never taken.
        if (crossAxis.__nf5ca38f748a1d6eaf726b8a4() == crossAxis.__n4b227777d4dd1fc61c6f884f())
        {
            crossesAtEdge = true;
        }
        // Turns seriesInterval into a distance from one end of the cross axis's range, measured
        // from the far end when the cross axis is reversed.
        if (crossAxis.__n2c624232cdd221771294dfbb())
        {
            seriesInterval = captionInterval - seriesInterval;
        }
        else
        {
            seriesInterval -= captionOffset;
        }
        // Scales that distance to pixels and truncates it to an int, with 0 when the range is
        // empty. Example: range 0..100, value 25, pixel extent 200 gives 25/100*200 = 50, or
        // 75/100*200 = 150 when reversed.
        int captionOffsetHeight = captionInterval == captionOffset ? 0 : (int)(seriesInterval / (captionInterval - captionOffset) * chart.aghk().aget());
        if (captionOffsetHeight != 0)
        {
            axis.ahxy().__n5feceb66ffc86f38d952786c(dirPos[0].X, dirPos[0].Y - captionOffsetHeight, dirPos[1].X, dirPos[1].Y - captionOffsetHeight);
        }
        if (chart.__n5f9c4ab08cac7457e9111a30() >= 0)
        {
            axis.ahxy().__n5feceb66ffc86f38d952786c(dirPos[0].X, dirPos[0].Y, dirPos[1].X, dirPos[1].Y);
        }
        // For Percent_Stacked, the segment itself moves up by the offset, so labels and baseY
        // below follow the shifted line.
        if (axis.__n6f4b6612125fb3a0daecd279() == Orientation.Percent_Stacked)
        {
            dirPos[0].Y -= captionOffsetHeight;
            dirPos[1].Y -= captionOffsetHeight;
        }
        chart.aghe();
        TextStyle2 textStyle = axis.ahyc();
        ArrayList catArray = chart.aghe().avlv();
        // Gap between the segment and the label row; all orientations except Stacked_100_Percent
        // add two terms derived from the font size.
        float catValueHeight = axis.ahyc().tcr();
        if (axis.__n6f4b6612125fb3a0daecd279() != Orientation.Stacked_100_Percent)
        {
            float fontSize = axis.ahyc().__n5feceb66ffc86f38d952786c().Size;
            catValueHeight += ScaleByPointFour(fontSize) + ScaleByPointTwoEight(fontSize);
        }
        bool betweenTickMarks = axis.__n5feceb66ffc86f38d952786c() || chart.__n624b60c58c9d8bfb6ff1886c();
        int rotationAdd;
        // Between tick marks, count labels need count slots; on tick points, count labels span
        // count-1 intervals, with a floor of 1 so a single label does not divide by zero.
        if (betweenTickMarks)
        {
            rotationAdd = count;
        }
        else
        {
            rotationAdd = count - 1;
            if (rotationAdd == 0)
            {
                rotationAdd = 1;
            }
        }
        double levedR;
        // Angle of the segment from horizontal, in 0..π/2; a vertical segment is set to π/2
        // directly to avoid dividing by zero. Example: (0,100) to (100,0) gives atan(1) = π/4.
        if (dirPos[1].X == dirPos[0].X)
        {
            levedR = Math.PI / 2;
        }
        else
        {
            levedR = Math.Atan(Math.Abs((dirPos[0].Y - dirPos[1].Y) / (dirPos[1].X - dirPos[0].X)));
        }
        // Signed step per slot. Example: X from 50 to 450 with 4 slots gives dValueX = 100; a
        // right-to-left segment gives -100.
        float dValueX = (dirPos[1].X - dirPos[0].X) / rotationAdd;
        float dValueY = (dirPos[1].Y - dirPos[0].Y) / rotationAdd;
        PointF labelPos = PointF.Empty;
        for (int numAddTemp = 0; numAddTemp < count; numAddTemp++)
        {
            // A reversed axis reads the label data backwards while slot positions still advance
            // from dirPos[0].
            int numTemp = axis.__n2c624232cdd221771294dfbb() ? count - 1 - numAddTemp : numAddTemp;
            string plusSign = "";
            Color labelColor = textStyle.__n6b86b273ff34fce19d6b804e();
            // Indices past the end of axis.ahxh keep an empty label and the style's default
            // colour.
            if (numTemp < axis.ahxh.Count)
            {
                plusSign = pag(axis, axis.ahxh[numTemp]);
                labelColor = TextFormatter.cud(axis.ahxh[numTemp], textStyle.__nd4735e3a265e16eee03f5971(), labelColor);
                // When this style flag is set, category items replace the text and colour; indices
                // past catArray fall back to an empty string and false.
                if (textStyle.__n4e07408562bedb8b60ce05c1() && catArray.Count > 0)
                {
                    string catTempStr = numTemp < catArray.Count ? ((Item)catArray[numTemp]).__nd4735e3a265e16eee03f5971() : "";
                    bool caption = numTemp < catArray.Count && ((Item)catArray[numTemp]).__n6b86b273ff34fce19d6b804e();
                    plusSign = TextFormatter.cud(axis.ahxh[numTemp], catTempStr, caption);
                    labelColor = TextFormatter.cud(axis.ahxh[numTemp], catTempStr, labelColor);
                }
            }
            // Text is worked out before this test, but only every n-th index is drawn. The stride
            // must be nonzero, since % by zero throws DivideByZeroException.
            if (axis.__n6f4b6612125fb3a0daecd279() == Orientation.Stacked_100_Percent
                || numTemp % axis.__n535fa30d7e25dd8a49f15367() != 0)
            {
                continue;
            }
            RectangleF dValue = new RectangleF(0, 0, 0, 0);
            bool placeAtPoint = false;
            if (betweenTickMarks)
            {
                // A non-negative chart value places labels below the segment; the else-if branch
                // mirrors them above it.
                if (chart.__n5f9c4ab08cac7457e9111a30() >= 0)
                {
                    if (dirPos[0].Y == dirPos[1].Y)
                    {
                        // A negative step takes the slot's far end so the rectangle's X is always
                        // its left edge. Example: start 450, step -100, index 0 gives X = 350 and
                        // width 100, covering 350..450, with labelPos.X = 400 at the slot centre.
                        dValue.X = dValueX < 0 ? dirPos[0].X + (numAddTemp + 1) * dValueX : dirPos[0].X + numAddTemp * dValueX;
                        dValue.Y = dirPos[0].Y + catValueHeight;
                        dValue.Width = Math.Abs(dValueX);
                        dValue.Height = axis.ahxd;
                        placeAtPoint = true;
                        labelPos.X = dValueX < 0 ? dValue.X - dValueX / 2 : dValue.X + dValueX / 2;
                        labelPos.Y = dValue.Y;
                    }
                    else if (levedR <= Math.PI / 4)
                    {
                        // Segment at 45° or less: the rectangle follows the slot in both X and Y
                        // and keeps the slot's width.
                        dValue.X = dValueX < 0 ? dirPos[0].X + (numAddTemp + 1) * dValueX : dirPos[0].X + numAddTemp * dValueX;
                        dValue.Y = dValueY > 0 ? dirPos[0].Y + (numAddTemp + 1) * dValueY : dirPos[0].Y + numAddTemp * dValueY;
                        dValue.Width = Math.Abs(dValueX);
                        dValue.Height = axis.ahxd;
                    }
                    else
                    {
                        // Steep segment: a fixed-width box is pushed sideways by
                        // catValueHeight·sin(angle), to the right or left depending on the sign of
                        // dValueX·dValueY, and centred vertically within the slot.
                        dValue.X = dValueY > 0 ? dirPos[0].X + numAddTemp * dValueX : dirPos[0].X + (numAddTemp + 1) * dValueX;
                        dValue.X = dValueX * dValueY <= 0 ? dValue.X + catValueHeight * (float)Math.Sin(levedR) : dValue.X - catValueHeight * (float)Math.Sin(levedR) - axis.ahxe;
                        dValue.Y = dValueY > 0 ? dirPos[0].Y + numAddTemp * dValueY : dirPos[0].Y + (numAddTemp + 1) * dValueY;
                        dValue.Y += (Math.Abs(dValueY) - axis.ahxd) * (float)Math.Sin(levedR) / 2;
                        dValue.Width = axis.ahxe;
                        dValue.Height = axis.ahxd;
                    }
                }
                else if (chart.__n5f9c4ab08cac7457e9111a30() < 0 && !crossesAtEdge
                    && axis.__n6f4b6612125fb3a0daecd279() == Orientation.Percent_Stacked)
                {
                    // Mirror of the below-axis cases: the rectangle ends catValueHeight above the
                    // segment instead of starting below it. If neither condition holds, dValue
                    // stays an empty rectangle at the origin.
                    if (dirPos[0].Y == dirPos[1].Y)
                    {
                        dValue.X = dValueX > 0 ? dirPos[0].X + numAddTemp * dValueX : dirPos[0].X + (numAddTemp + 1) * dValueX;
                        dValue.Y = dirPos[0].Y - axis.ahxd - catValueHeight;
                        dValue.Width = Math.Abs(dValueX);
                        dValue.Height = axis.ahxd;
                    }
                    else if (levedR <= Math.PI / 4)
                    {
                        dValue.X = dValueX < 0 ? dirPos[0].X + (numAddTemp + 1) * dValueX : dirPos[0].X + numAddTemp * dValueX;
                        dValue.Y = dValueY < 0 ? dirPos[0].Y + (numAddTemp + 1) * dValueY : dirPos[0].Y + numAddTemp * dValueY;
                        dValue.Y -= axis.ahxd;
                        dValue.Width = Math.Abs(dValueX);
                        dValue.Height = axis.ahxd;
                    }
                    else
                    {
                        dValue.X = dValueY < 0 ? dirPos[0].X + numAddTemp * dValueX : dirPos[0].X + (numAddTemp + 1) * dValueX;
                        dValue.X = dValueX * dValueY >= 0 ? dValue.X + catValueHeight * (float)Math.Sin(levedR) : dValue.X - catValueHeight * (float)Math.Sin(levedR) - axis.ahxe;
                        dValue.Y = dValueY < 0 ? dirPos[0].Y + numAddTemp * dValueY : dirPos[0].Y + (numAddTemp + 1) * dValueY;
                        dValue.Y -= (Math.Abs(dValueY) - axis.ahxd) * (float)Math.Sin(levedR) / 2;
                        dValue.Y -= axis.ahxd;
                        dValue.Width = axis.ahxe;
                        dValue.Height = axis.ahxd;
                    }
                }
            }
            else
            {
                if (chart.__n5f9c4ab08cac7457e9111a30() >= 0)
                {
                    if (dirPos[0].Y == dirPos[1].Y)
                    {
                        // Labels centre on tick points, so each rectangle starts half a step
                        // before its point. Example: start 50, step 100, index 0 gives X = 0 and
                        // width 100, centred on 50.
                        dValue.X = dValueX < 0 ? dirPos[0].X + numAddTemp * dValueX + dValueX / 2 : dirPos[0].X + numAddTemp * dValueX - dValueX / 2;
                        dValue.Y = dirPos[0].Y + catValueHeight;
                        dValue.Width = Math.Abs(dValueX);
                        dValue.Height = axis.ahxd;
                    }
                    else if (levedR <= Math.PI / 4)
                    {
                        // Only Math.Abs(dValueX)/2 is subtracted here, so the centring also holds
                        // for a negative step.
                        dValue.X = dirPos[0].X + numAddTemp * dValueX - Math.Abs(dValueX) / 2;
                        dValue.Y = dirPos[0].Y + numAddTemp * dValueY + catValueHeight;
                        dValue.Width = Math.Abs(dValueX);
                        dValue.Height = axis.ahxd;
                    }
                    else
                    {
                        dValue.X = dirPos[0].X + numAddTemp * dValueX;
                        dValue.X = dValueX * dValueY <= 0 ? dValue.X + catValueHeight * (float)Math.Sin(levedR) : dValue.X - catValueHeight * (float)Math.Sin(levedR) - axis.ahxe;
                        dValue.Y = dirPos[0].Y + numAddTemp * dValueY - axis.ahxd / 2;
                        dValue.Width = axis.ahxe;
                        dValue.Height = axis.ahxd;
                    }
                }
                else if (chart.__n5f9c4ab08cac7457e9111a30() < 0 && !crossesAtEdge
                    && axis.__n6f4b6612125fb3a0daecd279() == Orientation.Percent_Stacked)
                {
                    if (dirPos[0].Y == dirPos[1].Y)
                    {
                        dValue.X = dValueX > 0 ? dirPos[0].X + numAddTemp * dValueX - dValueX / 2 : dirPos[0].X + numAddTemp * dValueX + dValueX / 2;
                        dValue.Y = dirPos[0].Y - axis.ahxd - catValueHeight;
                        dValue.Width = Math.Abs(dValueX);
                        dValue.Height = axis.ahxd;
                    }
                    else if (levedR <= Math.PI / 4)
                    {
                        dValue.X = dirPos[0].X + numAddTemp * dValueX - Math.Abs(dValueX) / 2;
                        dValue.Y = dirPos[0].Y + numAddTemp * dValueY;
                        dValue.Y -= axis.ahxd + catValueHeight;
                        dValue.Width = Math.Abs(dValueX);
                        dValue.Height = axis.ahxd;
                    }
                    else
                    {
                        dValue.X = dValueY < 0 ? dirPos[0].X + numAddTemp * dValueX : dirPos[0].X + numAddTemp * dValueX;
                        dValue.X = dValueX * dValueY >= 0 ? dValue.X + catValueHeight * (float)Math.Sin(levedR) : dValue.X - catValueHeight * (float)Math.Sin(levedR) - axis.ahxe;
                        dValue.Y = dirPos[0].Y + numAddTemp * dValueY - axis.ahxd / 2;
                        dValue.Width = axis.ahxe;
                        dValue.Height = axis.ahxd;
                    }
                }
            }
            // Only horizontal between-tick labels at an angle other than 0 or ±90 use
            // DrawWrappedText, anchored at the slot centre; everything else is drawn rotated
            // inside its rectangle.
            if (textStyle.__nef2d127de37b942baad06145() == 0
                || textStyle.__nef2d127de37b942baad06145() == 90
                || textStyle.__nef2d127de37b942baad06145() == -90
                || !placeAtPoint)
            {
                DrawRotatedText(context, Rectangle.Round(dValue), plusSign, textStyle.__nef2d127de37b942baad06145(),
                        textStyle.__n5feceb66ffc86f38d952786c(), labelColor, Alignment.Center, Alignment.Center);
            }
            else
            {
                DrawWrappedText(context, plusSign, labelPos, new SizeF(axis.ahxe, axis.ahxd),
                        textStyle.__nef2d127de37b942baad06145(),
                        textStyle.__n5feceb66ffc86f38d952786c(), labelColor, axis.ahxq());
            }
        }
        // Drawn once after all tick labels, using the same offset and count.
        DrawStrokedPath(context, axis, captionOffsetHeight, count);
        ArrayList[] ands = chart.aghe().avlz();
        chart.aghg().__n2c624232cdd221771294dfbb();
        float baseY = dirPos[0].Y;
        Alignment xtcenter = Alignment.TopCenter;
        // Extra category rows are laid out only when there is at least one row list, at least one
        // category, and the orientation is not Stacked_100_Percent.
        if (ands == null || ands.Length <= 0 || catArray.Count <= 0
            || axis.__n6f4b6612125fb3a0daecd279() == Orientation.Stacked_100_Percent)
        {
            return;
        }
        // The first list in ands must hold at least one item, or this indexing throws.
        Item andes = (Item)ands[0][0];
        string labelString = TextFormatter.cud(andes.__n5feceb66ffc86f38d952786c(),
                                               andes.__nd4735e3a265e16eee03f5971(),
                                               andes.__n6b86b273ff34fce19d6b804e());
        TextMeasurer2.aemw(axis.ahxw().__n0b918943df0962bc7a1824c0(),
                           labelString,
                           0,
                           textStyle.__n5feceb66ffc86f38d952786c(),
                           new SizeF(bounds.Width, bounds.Height),
                           Alignment.Center,
                           Alignment.Center);
        // A reversed axis starts the column layout from the segment's other end.
        float startX = axis.__n2c624232cdd221771294dfbb() ? dirPos[1].X : dirPos[0].X;
        // Puts the rows below every label level, one catValueHeight per list plus one for the tick
        // labels, plus the axis spacing. Example: baseY 300, height 14, two lists, spacing 5 gives
        // 347.
        float rowY = baseY + catValueHeight * (ands.Length + 1) + axis.ahxc;
        // Only a horizontal segment gets the column layout; sloped or vertical segments stop after
        // the tick labels.
        if (dirPos[0].Y == dirPos[1].Y)
        {
            LayoutColumns(context, ands, startX, rowY, catValueHeight, false, axis, dValueX, textStyle, xtcenter, baseY, bounds, flag);
        }
    }
}
