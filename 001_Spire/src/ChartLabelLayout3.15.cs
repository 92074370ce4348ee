internal partial struct ChartLabelLayout3
{
    /// <summary>
    /// Draws the axis line, then one label per index along the two-point outline from
    /// ChartLayout3.GetPieSliceOutline, then calls MeasureSpacing, and finally passes the grouped
    /// levels to LayoutItems. labelCount drives the label loop, the interval spacing and
    /// MeasureSpacing, while alternate is used only by LayoutItems.
    /// </summary>
    internal static void DrawLabels(RenderContext3 context, ValueAxis axis, int labelCount, System.Drawing.Rectangle area, bool alternate)
    {
        // Nothing is drawn at all when MathUtil.avmu returns true for the area.
        if (MathUtil.avmu(area))
        {
            return;
        }

        // With LabelPosition.None the text goes to DrawTextAlongPath and none of the layout below
        // runs.
        if (axis.__n4e07408562bedb8b60ce05c1() == LabelPosition.None)
        {
            DrawTextAlongPath(context, axis);
            return;
        }

        ChartModel2 model = axis.pcx();
        model.cxr();
        // outline[0] and outline[1] are the two ends of the axis line, and every label position
        // below is measured from them.
        System.Drawing.PointF[] outline = ChartLayout3.GetPieSliceOutline(model);
        ValueAxis crossAxis = model.cxn();
        double maximum = crossAxis.__n4a44dc15364204a80fe80e90();
        double minimum = crossAxis.pdf();
        double crossValue = crossAxis.__nd4735e3a265e16eee03f5971();
        // When isFlatRange is true, the above-the-line branch (negative model value) places no
        // labels at all.
        bool isFlatRange = crossAxis.__nf5ca38f748a1d6eaf726b8a4() == crossAxis.__n4b227777d4dd1fc61c6f884f();
        // With this flag the crossing is measured down from the maximum instead of up from the
        // minimum. For example, on a 0..100 range a crossing of 30 becomes 70 here instead of 30.
        if (crossAxis.__n2c624232cdd221771294dfbb())
        {
            crossValue = maximum - crossValue;
        }
        else
        {
            crossValue -= minimum;
        }

        // Scales the crossing value into pixels along the cross axis. Example: crossValue 25 on a
        // 0..100 range over 200 px gives 50. A flat range (maximum equal to minimum) leaves the
        // line unshifted.
        int crossOffset = maximum == minimum ? 0 : (int)(crossValue / (maximum - minimum) * model.cxr().axss());
        // The shifted line is drawn only when the shift is nonzero, so no second line is drawn
        // over the base position.
        if (crossOffset != 0)
        {
            PenFactory.amif(context, outline[0].X, outline[0].Y - crossOffset, outline[1].X, outline[1].Y - crossOffset, axis.pcz());
        }

        if (model.__n5f9c4ab08cac7457e9111a30() >= 0)
        {
            PenFactory.amif(context, outline[0].X, outline[0].Y, outline[1].X, outline[1].Y, axis.pcz());
        }

        // Only value axes move the outline in place, so their labels follow the shifted line. Both
        // draw calls above must run first because they read the unshifted coordinates.
        if (axis.__n6f4b6612125fb3a0daecd279() == ChartKind.Value)
        {
            outline[0].Y -= crossOffset;
            outline[1].Y -= crossOffset;
        }

        model.cxl();
        TextStyle2 textStyle = axis.pdc();
        System.Collections.ArrayList dataPoints = model.cxl().atjc();
        System.Collections.ArrayList[] levels = model.cxl().atjg();
        float labelOffset = axis.pdc().rdl();
        bool onTickMarks = axis.__n5feceb66ffc86f38d952786c() || model.__n624b60c58c9d8bfb6ff1886c();

        // On tick marks each label gets its own interval; otherwise labels sit on interval
        // boundaries, so there is one interval fewer, clamped to 1 so the step divisions stay
        // finite. For example, 5 labels give 5 intervals on ticks and 4 between them, and 1 label
        // gives 1.
        int intervalCount;
        if (onTickMarks)
        {
            intervalCount = labelCount;
        }
        else
        {
            intervalCount = labelCount - 1;
            if (intervalCount == 0)
            {
                intervalCount = 1;
            }
        }

        // angle is the unsigned slope of the outline in radians, from 0 to π/2. A vertical outline
        // gets π/2 directly to avoid dividing by zero, and an outline from (0,100) to (100,0)
        // gives atan(1), which is 45 degrees.
        double angle;
        if (outline[1].X == outline[0].X)
        {
            angle = System.Math.PI / 2d;
        }
        else
        {
            angle = System.Math.Atan(System.Math.Abs((outline[0].Y - outline[1].Y) / (outline[1].X - outline[0].X)));
        }

        int angleDegrees = MathUtil.avms(angle * 180d / System.Math.PI);
        bool isShallow = angleDegrees <= MathUtil.avmo;

        // Each step is the signed offset from one interval to the next. For example, an outline
        // from x 0 to 400 with 4 intervals gives a stepX of 100.
        float stepX = (outline[1].X - outline[0].X) / intervalCount;
        float stepY = (outline[1].Y - outline[0].Y) / intervalCount;
        TextAlignment horizontalAlignment = TextAlignment.Center;
        TextAlignment verticalAlignment = TextAlignment.Center;

        // index fixes where a label is placed, and labelIndex picks which value it shows. When the
        // axis flag is set the values run backwards, so with 4 labels index 0 shows labelIndex 3.
        for (int index = 0; index < labelCount; index++)
        {
            int labelIndex = index;
            if (axis.__n2c624232cdd221771294dfbb())
            {
                labelIndex = labelCount - 1 - index;
            }

            // If labelIndex is past the end of axis.pci, the label keeps empty text and the
            // style's default color but is still placed.
            string text = "";
            System.Drawing.Color color = textStyle.__n6b86b273ff34fce19d6b804e();
            if (labelIndex < axis.pci.Count)
            {
                text = FormatAxisValue(axis, axis.pci[labelIndex]);
                color = TableCellPainter.ParseColorValue(axis.pci[labelIndex], textStyle.__nd4735e3a265e16eee03f5971(), color);
                // Here the matching data point supplies the format and linked flag for both text
                // and color. Indices beyond dataPoints fall back to an empty format and false.
                if (textStyle.__n4e07408562bedb8b60ce05c1() && dataPoints.Count > 0)
                {
                    string format = "";
                    if (labelIndex < dataPoints.Count)
                    {
                        format = ((ChartDataPoint2)dataPoints[labelIndex]).__nd4735e3a265e16eee03f5971();
                    }

                    bool linked = false;
                    if (labelIndex < dataPoints.Count)
                    {
                        linked = ((ChartDataPoint2)dataPoints[labelIndex]).__n6b86b273ff34fce19d6b804e();
                    }

                    text = TableCellPainter.FormatValue(axis.pci[labelIndex], format, linked);
                    color = TableCellPainter.ParseColorValue(axis.pci[labelIndex], format, color);
                }
            }

            // Series axes format each value but place no labels, and the level layout at the end
            // returns early for them too.
            if (axis.__n6f4b6612125fb3a0daecd279() == ChartKind.Series)
            {
                continue;
            }

            // Only every Nth value index is drawn, where N comes from the axis. For example, N = 2
            // draws labelIndex 0, 2, 4 and so on, and N = 0 throws DivideByZeroException.
            if (labelIndex % axis.__n535fa30d7e25dd8a49f15367() != 0)
            {
                continue;
            }

            System.Drawing.RectangleF bounds = System.Drawing.RectangleF.Empty;
            horizontalAlignment = TextAlignment.Center;
            verticalAlignment = TextAlignment.Center;
            // The tick point is the middle of interval index. For example, with an outline
            // starting at x 0 and a stepX of 100, index 2 gives a tickX of 250.
            float tickX = outline[0].X + index * stepX + stepX / 2f;
            float tickY = outline[0].Y + index * stepY + stepY / 2f;

            // A negative model value puts labels above the line by subtracting the offset and the
            // height; the else branch mirrors this below the line. In this branch only non-flat
            // value axes get bounds, and empty bounds are skipped at the draw step.
            if (model.__n5f9c4ab08cac7457e9111a30() < 0)
            {
                if (!isFlatRange && axis.__n6f4b6612125fb3a0daecd279() == ChartKind.Value)
                {
                    if (outline[0].Y == outline[1].Y)
                    {
                        bounds.X = tickX - axis.pcf / 2f;
                        bounds.Y = outline[0].Y - axis.pce - labelOffset;
                        // Between-tick labels move back half a step onto the interval boundary;
                        // for example, a tickX of 250 with a stepX of 100 becomes 200.
                        if (!onTickMarks)
                        {
                            bounds.X -= stepX / 2f;
                        }

                        bounds.Width = axis.pcf;
                        bounds.Height = axis.pce;
                    }
                    else
                    {
                        // On shallow slopes the box is centered over the tick point and lifted by
                        // the offset plus its own height, so its bottom edge sits near the line.
                        if (isShallow)
                        {
                            bounds.X = tickX - axis.pcf / 2f;
                            bounds.Y = tickY;
                            bounds.Y -= labelOffset;
                            bounds.Y -= axis.pce;
                            verticalAlignment = TextAlignment.Bottom;
                            bounds.Width = axis.pcf;
                            bounds.Height = axis.pce;
                        }
                        else
                        {
                            // On steep slopes the label goes beside the line instead. sideOffset
                            // is half the box height over tan(angle) plus labelOffset over
                            // sin(angle), which is the horizontal distance that keeps the box off
                            // the slanted line; for a vertical line the first term is about 0 and
                            // the second equals labelOffset.
                            float sideOffset = (float)(axis.pce / 2f / System.Math.Tan(angle) + labelOffset / System.Math.Sin(angle));
                            // The signs of the steps choose the side: here opposite signs put the
                            // box to the left with right alignment. The below-the-line branch
                            // tests matching signs, so labels land on the opposite side there.
                            if ((stepX > 0f && stepY < 0f) || (stepX < 0f && stepY > 0f))
                            {
                                bounds.X = tickX - sideOffset - axis.pcf;
                                horizontalAlignment = TextAlignment.Right;
                            }
                            else
                            {
                                bounds.X = tickX + sideOffset;
                                horizontalAlignment = TextAlignment.Left;
                            }

                            bounds.Y = tickY - axis.pce / 2f;
                            bounds.Width = axis.pcf;
                            bounds.Height = axis.pce;
                        }

                        if (!onTickMarks)
                        {
                            bounds.X -= stepX / 2f;
                            bounds.Y -= stepY / 2f;
                        }
                    }
                }
            }
            else
            {
                // A horizontal outline gets a centered, top-aligned box starting labelOffset below
                // the line.
                if (outline[0].Y == outline[1].Y)
                {
                    bounds.X = tickX - axis.pcf / 2f;
                    bounds.Y = outline[0].Y + labelOffset;
                    verticalAlignment = TextAlignment.Top;
                    if (!onTickMarks)
                    {
                        bounds.X -= stepX / 2f;
                    }

                    bounds.Width = axis.pcf;
                    bounds.Height = axis.pce;
                }
                else
                {
                    if (isShallow)
                    {
                        bounds.X = tickX - axis.pcf / 2f;
                        bounds.Y = tickY;
                        bounds.Y += labelOffset;
                        verticalAlignment = TextAlignment.Top;
                        bounds.Width = axis.pcf;
                        bounds.Height = axis.pce;
                    }
                    else
                    {
                        // This uses the same side-offset formula as the above-the-line branch,
                        // with the side test reversed.
                        float sideOffset = (float)(axis.pce / 2f / System.Math.Tan(angle) + labelOffset / System.Math.Sin(angle));
                        if ((stepX > 0f && stepY > 0f) || (stepX < 0f && stepY < 0f))
                        {
                            bounds.X = tickX - sideOffset - axis.pcf;
                            horizontalAlignment = TextAlignment.Right;
                        }
                        else
                        {
                            bounds.X = tickX + sideOffset;
                            horizontalAlignment = TextAlignment.Left;
                        }

                        bounds.Y = tickY - axis.pce / 2f;
                        bounds.Width = axis.pcf;
                        bounds.Height = axis.pce;
                    }

                    if (!onTickMarks)
                    {
                        bounds.X -= stepX / 2f;
                        bounds.Y -= stepY / 2f;
                    }
                }
            }

            // Boxes left empty by skipped placements, or sized zero or less by axis.pcf or
            // axis.pce, are not drawn; the rest are rounded to whole pixels.
            if (!bounds.IsEmpty && bounds.Width > 0f && bounds.Height > 0f)
            {
                DrawLabel(context, System.Drawing.Rectangle.Round(bounds), text, textStyle.__nef2d127de37b942baad06145(), textStyle.__n5feceb66ffc86f38d952786c(), color, horizontalAlignment, verticalAlignment);
            }
        }

        MeasureSpacing(context, axis, crossOffset, labelCount);
        model.cxn().__n2c624232cdd221771294dfbb();
        float baseY = outline[0].Y;
        verticalAlignment = TextAlignment.Top;

        // The level layout needs both levels and data points, otherwise nothing more is drawn.
        if (levels == null || levels.Length <= 0 || dataPoints.Count <= 0)
        {
            return;
        }

        if (axis.__n6f4b6612125fb3a0daecd279() == ChartKind.Series)
        {
            return;
        }

        System.Collections.IList firstLevel = levels[0];
        // The first entry of the first level is cast to ChartDataPoint2, so an empty first level
        // or an element of another type throws here.
        ChartDataPoint2 firstPoint = (ChartDataPoint2)firstLevel[0];
        string firstText = TableCellPainter.FormatValue(firstPoint.__n5feceb66ffc86f38d952786c(), firstPoint.__nd4735e3a265e16eee03f5971(), firstPoint.__n6b86b273ff34fce19d6b804e());
        TextMeasurer.vcw(axis.pcx().__n0b918943df0962bc7a1824c0(), firstText, 0, textStyle.__n5feceb66ffc86f38d952786c(), new System.Drawing.SizeF(area.Width, area.Height), TextAlignment.Center, TextAlignment.Center);

        float startX;
        // The level layout starts from whichever outline end the first value was placed at,
        // matching the reversed label order.
        if (axis.__n2c624232cdd221771294dfbb())
        {
            startX = outline[1].X;
        }
        else
        {
            startX = outline[0].X;
        }

        // Levels begin below the base line by labelOffset once per level plus one, plus axis.pcd.
        // For example, a base of 300, an offset of 4, 2 levels and a pcd of 20 give 300 + 12 + 20
        // = 332.
        float levelTop = baseY + labelOffset * (levels.Length + 1) + axis.pcd;
        float levelBase = baseY;
        bool reversed = false;
        // LayoutItems runs only for a horizontal outline, so sloped outlines get no level labels,
        // and reversed is always false here.
        if (outline[0].Y == outline[1].Y)
        {
            LayoutItems(context, levels, startX, levelTop, labelOffset, reversed, axis, stepX, textStyle, verticalAlignment, levelBase, area, alternate);
        }
    }
}
