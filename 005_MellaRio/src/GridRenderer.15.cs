internal partial struct GridRenderer
{
    #region Methods_Renamed

    /// <summary>
    /// Draws a line between the two points from GeometryHelper.ajwz (a second copy moved up by
    /// moveHight when that is nonzero), then lays out one text box per entry of range.aqmi along
    /// that segment, and finally hands the same moveHight to DrawBranch.
    /// </summary>
    private static void DrawLabels2(RenderContext context, AxisRange range)
    {
        var area = range.aqnd();
        area.akbf();
        System.Drawing.PointF[] points = GeometryHelper.ajwz(area);
        double offset = 0.0;
        // The flag picks which pair of area.akbb() values gives offset: __nb17… minus __n5f9… when
        // it is set, or __n5f9… minus __nf5ca… when it is not.
        if (area.akbb().__n2c624232cdd221771294dfbb())
        {
            offset = area.akbb().__nb17ef6d19c7a5b1ee83b907c() - area.akbb().__n5f9c4ab08cac7457e9111a30();

        }
        else
        {
            offset = area.akbb().__n5f9c4ab08cac7457e9111a30() - area.akbb().__nf5ca38f748a1d6eaf726b8a4();
        }
        // Scales offset by its share of the span __nb17… minus __nf5ca…, times aftf(), then
        // truncates to int. Example: span 0 to 100, __n5f9… = 25, flag clear, aftf() = 200 gives
        // 25 / 100 × 200 = 50.
        int moveHight = (int)(offset / (area.akbb().__nb17ef6d19c7a5b1ee83b907c() - area.akbb().__nf5ca38f748a1d6eaf726b8a4()) * area.akbf().aftf());
        if (moveHight != 0)
        {
            // Subtracting moveHight from Y moves the line up on screen, since Y grows downward.
            range.aqnf().afxf(points[0].X, points[0].Y - moveHight, points[1].X, points[1].Y - moveHight);
        }
        if (area.__n59e19706d51d39f66711c265() >= 0)
        {
            // When __n59e… is zero or more, the unshifted line is drawn as well, so both lines can
            // appear.
            range.aqnf().afxf(points[0].X, points[0].Y, points[1].X, points[1].Y);
        }

        if (range.__n6f4b6612125fb3a0daecd279() == ItemKind.htg)
        {
            // Only for htg are the endpoints themselves moved, so the label boxes below follow the
            // shifted line and not the original one.
            points[0].Y -= moveHight;
            points[1].Y -= moveHight;
        }
        // PointF is a struct, so point is a copy of the start after any htg shift; later changes
        // to points[0] do not reach it.
        System.Drawing.PointF point = points[0];
        area.akaz();
        TextStyle2 font = range.__ne7f6c011776e8db7cd330b54();
        System.Collections.ArrayList texts = area.akaz().omi();
        float textHight = range.__ne7f6c011776e8db7cd330b54().__n5feceb66ffc86f38d952786c();

        // The gap between line and text grows by aqng() + aqnn() except for htd, which draws no
        // text at all (see the check inside the loop).
        if (range.__n6f4b6612125fb3a0daecd279() != ItemKind.htd)
            textHight += range.aqng() + range.aqnn();

        double beta;
        // beta is the segment's angle from horizontal, in 0..π/2. A vertical segment is caught
        // here to avoid dividing by zero. Example: (0,0) to (100,100) gives atan(1) = π/4.
        if (points[1].X == point.X)
        {
            beta = System.Math.PI / 2;
        }
        else
        {
            beta = System.Math.Atan(System.Math.Abs((point.Y - points[1].Y) / (points[1].X - point.X)));
        }
        int paraWidth = (int)range.__nb17ef6d19c7a5b1ee83b907c();
        int paraHeight = (int)range.__nf5ca38f748a1d6eaf726b8a4();
        AxisScale fr = range.__nd4735e3a265e16eee03f5971();
        // b chooses between slot layout, where each text fills the space between two divisions,
        // and tick layout, where each text is centered on a division.
        bool b = range.__n5feceb66ffc86f38d952786c() || area.__ne29c9c180c6279b0b02abd6a();

        int columns;
        if (b)
        {
            // Slot layout needs one more column than DateDifference returns. In tick layout a zero
            // result is raised to 1 so the divisions at the next step never divide by zero.
            columns = DateDifference(fr, paraWidth, paraHeight, range.aqnd().__n7a61b53701befdae0eeeffae()) + 1;
        }
        else
        {
            columns = DateDifference(fr, paraWidth, paraHeight, range.aqnd().__n7a61b53701befdae0eeeffae());
            if (columns == 0)
                columns = 1;
        }

        // Per-column step along the segment. Example: X from 0 to 300 with 3 columns gives xOffset
        // = 100.
        float xOffset = (float)(points[1].X - point.X) / columns;
        float yOffset = (float)(points[1].Y - point.Y) / columns;
        System.Collections.ArrayList fontTexts = range.aqmi;

        for (int i = 0; i < fontTexts.Count; i++)
        {
            // With the flag set, texts are taken in reverse while positions still advance with i.
            // Example with 3 entries: i = 0 uses entry 2.
            int realindex = i;
            if (range.__n2c624232cdd221771294dfbb())
                realindex = fontTexts.Count - 1 - i;
            int columnindex = System.Convert.ToInt32(range.aqmi[i]);
            int foNo = DateDifference(fr, columnindex, paraHeight, range.aqnd().__n7a61b53701befdae0eeeffae());


            string text = "";
            System.Drawing.Color color = font.__n6b86b273ff34fce19d6b804e();
            if (realindex < range.aqmi.Count)
            {
                text = FormatCellValue(range, range.aqmi[realindex]);
                color = TextFormatter2.xfv(range.aqmi[realindex], font.__nd4735e3a265e16eee03f5971(), color);
                // When the font flag is set and the area has label items, the text and color are
                // rebuilt from the LabelItem at the same index. A missing item counts as an empty
                // string and false.
                if (font.__n4e07408562bedb8b60ce05c1() && texts.Count > 0)
                {
                    string tempText;
                    bool t1b;
                    if (realindex < texts.Count)
                    {
                        tempText = ((LabelItem)texts[realindex]).__nd4735e3a265e16eee03f5971();
                    }
                    else
                    {
                        tempText = "";
                    }
                    if (realindex < texts.Count)
                    {
                        t1b = ((LabelItem)texts[realindex]).__n6b86b273ff34fce19d6b804e();
                    }
                    else
                    {
                        t1b = false;
                    }

                    text = TextFormatter2.xfv(area.__n3d914f9348c9cc0ff8a79716(), range.aqmi[realindex], tempText, t1b);
                    color = TextFormatter2.xfv(range.aqmi[realindex], tempText, color);
                }
            }

            // Kind htd skips label drawing entirely. Only the lines and DrawBranch run.
            if (range.__n6f4b6612125fb3a0daecd279() != ItemKind.htd)
            {
                // If no branch below assigns it, the box stays zero-sized and DrawRotatedText
                // still gets called with it. This happens, for example, with __n59e… below zero
                // when offset is 0 or the kind is not htg.
                System.Drawing.RectangleF rectangleF = new System.Drawing.RectangleF(0, 0, 0, 0);
                if (b)
                {
                    // When __n59e… is zero or more, boxes go below the line (Y plus textHight).
                    // Otherwise they go above it, and only for htg.
                    if (area.__n59e19706d51d39f66711c265() >= 0)
                    {
                        System.Drawing.RectangleF tempRect;
                        if (points[0].Y == points[1].Y)
                        {
                            // Horizontal line: slot i starts at the smaller end of its column.
                            // Example: point.X 300, xOffset −100, i = 0 gives X = 200 and width
                            // 100, covering 200..300.
                            tempRect = new System.Drawing.RectangleF(xOffset < 0 ? point.X + (i + 1) * xOffset : point.X + i * xOffset, point.Y + textHight, System.Math.Abs(xOffset), range.aqmd);
                            rectangleF = tempRect;
                        }
                        else
                        {

                            // Lines at up to 45° get a box under the slot. Steeper lines get a box
                            // beside the slot, moved sideways by textHight × sin(beta). The sign
                            // of xOffset × yOffset decides whether it moves right or left, and a
                            // move left also subtracts the box width aqmc.
                            if (beta <= System.Math.PI / 4)
                            {
                                tempRect = new System.Drawing.RectangleF(xOffset < 0 ? point.X + (i + 1) * xOffset : point.X + i * xOffset, (yOffset > 0 ? point.Y + (i + 1) * yOffset : point.Y + i * yOffset), range.aqmc, range.aqmd);
                                rectangleF = tempRect;
                            }
                            else
                            {
                                tempRect = new System.Drawing.RectangleF(yOffset > 0 ? point.X + i * xOffset : point.X + (i + 1) * xOffset, yOffset > 0 ? point.Y + i * yOffset : point.Y + (i + 1) * yOffset, range.aqmc, range.aqmd);
                                tempRect.X = xOffset * yOffset <= 0 ? tempRect.X + textHight * (float)System.Math.Sin(beta) : tempRect.X - textHight * (float)System.Math.Sin(beta) - range.aqmc;
                                // Centers the box of height aqmd vertically inside the slot's
                                // |yOffset| extent, scaled by sin(beta).
                                tempRect.Y = (yOffset > 0 ? point.Y + i * yOffset : point.Y + (i + 1) * yOffset) + ((System.Math.Abs(yOffset) - range.aqmd) * (float)System.Math.Sin(beta)) / 2;
                                rectangleF = tempRect;
                            }
                        }
                    }
                    else
                    {
                        System.Drawing.RectangleF tempRect;
                        // Above the line, labels are placed only when offset is nonzero and the
                        // kind is htg.
                        if (offset != 0.0)
                        {
                            if (range.__n6f4b6612125fb3a0daecd279() == ItemKind.htg)
                            {
                                if (points[0].Y == points[1].Y)
                                {
                                    // The box sits fully above the line: its top is aqmd +
                                    // textHight above point.Y.
                                    tempRect = new System.Drawing.RectangleF(xOffset > 0 ? point.X + i * xOffset : point.X + (i + 1) * xOffset, point.Y - range.aqmd - textHight, range.aqmc, range.aqmd);
                                    rectangleF = tempRect;
                                }
                                else
                                {
                                    if (beta <= System.Math.PI / 4)
                                    {
                                        tempRect = new System.Drawing.RectangleF(xOffset < 0 ? point.X + (i + 1) * xOffset : point.X + i * xOffset, (yOffset < 0 ? point.Y + (i + 1) * yOffset : point.Y + i * yOffset) - range.aqmd, range.aqmc, range.aqmd);
                                        rectangleF = tempRect;
                                    }
                                    else
                                    {
                                        tempRect = new System.Drawing.RectangleF(yOffset < 0 ? point.X + i * xOffset : point.X + (i + 1) * xOffset, yOffset < 0 ? point.Y + i * yOffset : point.Y + (i + 1) * yOffset, range.aqmc, range.aqmd);
                                        tempRect.X = xOffset * yOffset >= 0 ? tempRect.X + textHight * (float)System.Math.Sin(beta) : tempRect.X - textHight * (float)System.Math.Sin(beta) - range.aqmc;
                                        // Mirror of the below-line steep case: the box is centered
                                        // in the slot, then lifted by its own height aqmd.
                                        tempRect.Y = (yOffset < 0 ? point.Y + i * yOffset : point.Y + (i + 1) * yOffset) - (System.Math.Abs(yOffset) - range.aqmd) * (float)System.Math.Sin(beta) / 2 - range.aqmd;
                                        rectangleF = tempRect;
                                    }
                                }
                            }

                        }
                    }
                }
                else
                {
                    // Tick layout: each box is centered on division i. Example: point.X 0, xOffset
                    // 100, i = 1 gives X = 50 and width 100, so the box is centered at 100.
                    if (area.__n59e19706d51d39f66711c265() >= 0)
                    {
                        System.Drawing.RectangleF tempRect;
                        if (points[0].Y == points[1].Y)
                        {
                            tempRect = new System.Drawing.RectangleF(xOffset < 0 ? point.X + i * xOffset + xOffset / 2 : point.X + i * xOffset - xOffset / 2, point.Y + textHight, System.Math.Abs(xOffset), range.aqmd);
                            rectangleF = tempRect;
                        }
                        else
                        {
                            if (beta <= System.Math.PI / 4)
                            {
                                tempRect = new System.Drawing.RectangleF(point.X + i * xOffset - System.Math.Abs(xOffset) / 2, point.Y + i * yOffset + textHight, System.Math.Abs(xOffset), range.aqmd);
                                rectangleF = tempRect;
                            }
                            else
                            {
                                // Steep line: the box is vertically centered on the tick by
                                // subtracting aqmd / 2, then moved sideways like the slot case.
                                tempRect = new System.Drawing.RectangleF(point.X + i * xOffset, point.Y + i * yOffset - range.aqmd / 2, range.aqmc, range.aqmd);
                                tempRect.X = xOffset * yOffset <= 0 ? tempRect.X + textHight * (float)System.Math.Sin(beta) : tempRect.X - textHight * (float)System.Math.Sin(beta) - range.aqmc;
                                rectangleF = tempRect;
                            }
                        }
                    }
                    else
                    {
                        if (offset != 0.0)
                        {
                            System.Drawing.RectangleF tempRect;
                            if (range.__n6f4b6612125fb3a0daecd279() == ItemKind.htg)
                            {
                                if (point.Y == points[1].Y)
                                {
                                    // Same centering as the below-line horizontal case, with the
                                    // box raised by aqmd + textHight.
                                    tempRect = new System.Drawing.RectangleF(xOffset > 0 ? point.X + i * xOffset - xOffset / 2 : point.X + i * xOffset + xOffset / 2, point.Y - range.aqmd - textHight, System.Math.Abs(xOffset), range.aqmd);
                                    rectangleF = tempRect;
                                }
                                else
                                {
                                    if (beta <= System.Math.PI / 4)
                                    {
                                        tempRect = new System.Drawing.RectangleF(point.X + i * xOffset - System.Math.Abs(xOffset) / 2, point.Y + i * yOffset - (range.aqmd + textHight), System.Math.Abs(xOffset), range.aqmd);
                                        rectangleF = tempRect;
                                    }
                                    else
                                    {
                                        tempRect = new System.Drawing.RectangleF(point.X + i * xOffset, point.Y + i * yOffset - range.aqmd / 2, range.aqmc, range.aqmd);
                                        tempRect.X = xOffset * yOffset >= 0 ? tempRect.X + textHight * (float)System.Math.Sin(beta) : tempRect.X - textHight * (float)System.Math.Sin(beta) - range.aqmc;
                                        rectangleF = tempRect;
                                    }

                                }

                            }
                        }
                    }
                }
                // The box is rounded to whole pixels, and hbz is passed for both alignments.
                DrawRotatedText(context, System.Drawing.Rectangle.Round(rectangleF), text, font.__nef2d127de37b942baad06145(), font.__n19581e27de7ced00ff1ce50b(), color, TextAlignment.hbz, TextAlignment.hbz);//rendering

            }
        }
        // DrawBranch receives the same vertical shift that was applied to the line.
        DrawBranch(context, range, moveHight);
    }
    #endregion

}
