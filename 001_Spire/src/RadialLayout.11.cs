internal partial struct RadialLayout
{
    /// <summary>
    /// Computes screen positions for every point of the percent-stacked line series that share this
    /// series' group, then draws this series' own line, drop lines and error bars, plus group-wide
    /// high-low lines and up/down bars. Returns one object[] {series id, point index, PointF,
    /// category axis} per plotted point of this series only. If the chosen category axis reports
    /// kind 2, all of this is skipped and DrawSeriesLayer's result is returned instead.
    /// </summary>
    internal static System.Collections.ArrayList BuildChartLayout(RenderContext context, ChartSeries2 series, System.Drawing.Rectangle bounds, float baseline, int pointCount)
    {
        PrintLayout layout = series.oei();
        SymbolSet[] symbolTags = new SymbolSet[2];
        symbolTags[0] = (SymbolSet)39;
        symbolTags[1] = (SymbolSet)42;
        ArrowType2 arrowType = series.oey();

        AnimationEffect6 categoryAxis;
        AnimationEffect6 valueAxis;
        // The arrow type picks which pair of axis views applies: type 1 uses the first and third
        // views, any other type the second and fourth.
        if (arrowType != (ArrowType2)1)
        {
            categoryAxis = layout.GetPageTwoView();
            valueAxis = layout.GetPageFourView();
        }
        else
        {
            categoryAxis = layout.GetPageOneView();
            valueAxis = layout.GetPageThreeView();
        }

        if (categoryAxis.__n4e07408562bedb8b60ce05c1() == (AxisKind)2)
        {
            return DrawSeriesLayer(context, series, bounds, baseline);
        }

        // baseY is where the value axis crosses zero. It is StartOffset / (StartOffset −
        // MoveDistance) of the height, measured up from the bottom when the value axis loops and
        // down from the top otherwise.
        float baseY;
        if (valueAxis.IsLooping())
        {
            baseY = bounds.Bottom - (float)valueAxis.StartOffset() / (float)(valueAxis.StartOffset() - valueAxis.MoveDistance()) * bounds.Height;
        }
        else
        {
            baseY = bounds.Y + (float)valueAxis.StartOffset() / (float)(valueAxis.StartOffset() - valueAxis.MoveDistance()) * bounds.Height;
        }

        EntryCollection2 entries = layout.GetPageList();
        // The gap setting is stored as a percentage, so 150 becomes 1.5 here and later divides the
        // slot width for up/down bars.
        float gapRatio = series.__n4523540f1504cd17100c4835() / 100f;
        bool showDropLines = series.__n9400f1b21cb527d7fa3d3eab();
        LineFormat dropLine = series.oes();
        LineFormat highLowLine = series.oet();
        TextAutoFit upBar = series.oev();
        TextAutoFit downBar = series.oew();
        System.Collections.ArrayList result = new System.Collections.ArrayList();

        // When points sit between tick marks, each category gets a whole slot. Otherwise points
        // sit on the ticks and n points span n − 1 gaps. The minimum of one keeps a single-point
        // series from dividing the width by zero.
        bool betweenTicks = categoryAxis.__n5feceb66ffc86f38d952786c() || layout.IsModified();
        int slotCount;
        if (betweenTicks)
        {
            slotCount = pointCount;
        }
        else
        {
            slotCount = pointCount - 1;
            if (slotCount == 0)
            {
                slotCount = 1;
            }
        }

        double slotWidth = (double)bounds.Width / (double)slotCount;
        System.Collections.ArrayList seriesPoints = new System.Collections.ArrayList();
        // Only series matching the arrow type and both symbol tags take part in stacking. Their
        // order in this list decides which series stack beneath which.
        System.Collections.IList selected = entries.SelectByKindAndTags(arrowType, symbolTags);

        for (int seriesIndex = 0; seriesIndex < selected.Count; seriesIndex++)
        {
            ChartSeries2 current = (ChartSeries2)selected[seriesIndex];
            int currentIndex = entries.IndexOfSelected(current, arrowType, symbolTags);
            int seriesId = current.ofb();
            System.Collections.ArrayList points = new System.Collections.ArrayList();
            PointCollection dataPoints = current.oeq();

            for (int pointIndex = 0; pointIndex < pointCount; pointIndex++)
            {
                AnimationSequence2 entry = dataPoints.GetEntry(pointIndex);
                // Missing or flagged points still add a null, so each series' list stays indexed
                // by point for the high-low and up/down pass below.
                if (entry == null || entry.__n5feceb66ffc86f38d952786c())
                {
                    points.Add(null);
                    continue;
                }

                // Example: width 400 and 4 points between ticks give slotWidth 100. Point 2 lands
                // at 201 + 50 = 251 from the left edge, or mirrored from the right edge when the
                // category axis loops.
                double posX = (float)slotWidth * pointIndex + 1f;
                if (categoryAxis.__n5feceb66ffc86f38d952786c() || layout.IsModified())
                {
                    posX += (float)(slotWidth / 2d);
                }
                if (categoryAxis.IsLooping())
                {
                    posX = bounds.X + bounds.Width - posX;
                }
                else
                {
                    posX = bounds.X + posX;
                }

                double value = entry.Offset();
                double stacked = value;
                double total = 0d;

                // Positive values stack only on earlier positive values and negative values only
                // on earlier zero-or-negative ones, so the two directions build separate stacks.
                // Only series before this one in the selection are added.
                if (value >= 0d)
                {
                    for (int row = 0; row < currentIndex; row++)
                    {
                        AnimationSequence2 other = ((ChartSeries2)selected[row]).oeq().GetEntry(pointIndex);
                        if (other != null)
                        {
                            double otherValue = other.Offset();
                            if (otherValue > 0d)
                            {
                                stacked += otherValue;
                            }
                        }
                    }
                }
                else
                {
                    for (int row = 0; row < currentIndex; row++)
                    {
                        AnimationSequence2 other = ((ChartSeries2)selected[row]).oeq().GetEntry(pointIndex);
                        if (other != null)
                        {
                            double otherValue = other.Offset();
                            if (otherValue <= 0d)
                            {
                                stacked += otherValue;
                            }
                        }
                    }
                }

                // The total is the sum of absolute values of every selected series at this point,
                // so each stack height becomes a share of 100.
                for (int row = 0; row < selected.Count; row++)
                {
                    AnimationSequence2 item = ((ChartSeries2)selected[row]).oeq().GetEntry(pointIndex);
                    if (item != null)
                    {
                        double itemValue = item.Offset();
                        total += System.Math.Abs(itemValue);
                    }
                }

                // A category whose values are all zero is skipped outright, with no entry added
                // for it.
                if (total == 0d)
                {
                    continue;
                }

                // Example: values 30 then 10 give a total of 40. The second series stacks to 40,
                // which is 100%. With a value range of 100 and a height of 200 px, it sits 200 px
                // from baseY, and the first series at 75%, which is 150 px.
                float height = (float)System.Math.Abs(stacked) * 100f / (float)total / (float)(valueAxis.StartOffset() - valueAxis.MoveDistance()) * bounds.Height;
                ShapeNode errorBar = series.oek();
                System.Drawing.PointF anchor = new System.Drawing.PointF((float)posX, baseY);

                if (errorBar != null)
                {
                    double plusValue = 0d;
                    double minusValue = 0d;
                    switch (errorBar.GetStyleMode())
                    {
                        // Mode 0 reads per-point custom plus and minus amounts, and a point beyond
                        // the end of a list gets 0. A failed plus conversion is logged and leaves
                        // 0. A failed minus conversion leaves custom holding the plus amount, so
                        // minus then equals plus.
                        case (LabelMode)0:
                        {
                            double custom = 0d;
                            try
                            {
                                custom = errorBar.GetPrimaryItems().Count <= pointIndex
                                    ? 0d
                                    : System.Convert.ToDouble(errorBar.GetPrimaryItems()[pointIndex]);
                            }
                            catch (System.Exception ex)
                            {
                                GraphicsUtils.LogException(ex);
                            }
                            plusValue = custom;
                            try
                            {
                                custom = errorBar.__nef2d127de37b942baad06145().Count <= pointIndex
                                    ? 0d
                                    : System.Convert.ToDouble(errorBar.__nef2d127de37b942baad06145()[pointIndex]);
                            }
                            catch (System.Exception ex)
                            {
                                GraphicsUtils.LogException(ex);
                            }
                            minusValue = custom;
                            break;
                        }
                        case (LabelMode)1:
                            plusValue = errorBar.GetScale();
                            minusValue = plusValue;
                            break;
                        // Mode 2 treats the scale as a percentage of this point's own absolute
                        // value.
                        case (LabelMode)2:
                            plusValue = errorBar.GetScale() * System.Math.Abs(value) / 100d;
                            minusValue = plusValue;
                            break;
                    }

                    // Error amounts are converted to the same percent-of-total units as the stack
                    // height before being turned into pixel lengths.
                    minusValue = total != 0d ? minusValue * 100d / total : 0d;
                    plusValue = total != 0d ? plusValue * 100d / total : 0d;
                    float plusLength = (float)plusValue / (float)(valueAxis.StartOffset() - valueAxis.MoveDistance()) * bounds.Height;
                    float minusLength = (float)minusValue / (float)(valueAxis.StartOffset() - valueAxis.MoveDistance()) * bounds.Height;

                    // A looping value axis measures from the bottom, so positive values move the
                    // anchor down in Y and negative values up. A non-looping axis does the
                    // reverse.
                    if (valueAxis.IsLooping())
                    {
                        if (value < 0d)
                        {
                            anchor.Y -= height;
                        }
                        else
                        {
                            anchor.Y += height;
                        }
                    }
                    else
                    {
                        if (value < 0d)
                        {
                            anchor.Y += height;
                        }
                        else
                        {
                            anchor.Y -= height;
                        }
                    }

                    // All selected series are walked to build the stack, but error bars, drop
                    // lines and result entries are produced only for the series being rendered.
                    if (current.Equals(series))
                    {
                        errorBar.AddVertex(anchor, plusLength, minusLength);
                    }
                }

                float pointY;
                if (valueAxis.IsLooping())
                {
                    pointY = value < 0d ? baseY - height : baseY + height;
                }
                else
                {
                    pointY = value < 0d ? baseY + height : baseY - height;
                }

                System.Drawing.PointF point = new System.Drawing.PointF((float)posX, pointY);
                points.Add(point);

                if (!current.Equals(series))
                {
                    continue;
                }

                if (showDropLines)
                {
                    // Drop lines run from the point to the baseline argument, not to the computed
                    // baseY.
                    dropLine.DrawLine((float)posX, pointY, (float)posX, baseline);
                }

                // The point's screen position is also recorded on the data entry's sequencer.
                entry.Sequencer().mog((float)posX, pointY);
                object[] info = new object[4];
                info[0] = seriesId;
                info[1] = pointIndex;
                info[2] = point;
                info[3] = categoryAxis;
                result.Add(info);
            }

            // The connecting line is drawn once per call, for this series only, after all its
            // points are known.
            if (current.Equals(series))
            {
                DrawSeriesLine(context, current, points, bounds);
            }
            seriesPoints.Add(points);
        }

        // The second pass works on each category across every series' computed points to draw the
        // group-wide high-low lines and up/down bars.
        for (int index = 0; index < pointCount; index++)
        {
            bool hasMax = false;
            bool hasMin = false;
            float maxY = 0f;
            float minY = 0f;
            float barX = 0f;
            bool hasFirst = false;
            bool hasLast = false;
            float firstY = 0f;
            float lastY = 0f;

            for (int listIndex = 0; listIndex < seriesPoints.Count; listIndex++)
            {
                // A series list can be shorter than pointCount because all-zero categories are
                // skipped. The length check prevents indexing past its end.
                System.Collections.ArrayList list = (System.Collections.ArrayList)seriesPoints[listIndex];
                if (list.Count <= index || list[index] == null)
                {
                    continue;
                }

                System.Drawing.PointF p = (System.Drawing.PointF)list[index];
                barX = p.X;

                // maxY and minY track the largest and smallest pixel Y among non-null points.
                // hasMin becomes true only once a second point appears, so a single point draws no
                // high-low line.
                if (!hasMax)
                {
                    maxY = p.Y;
                    hasMax = true;
                }
                else if (!hasMin)
                {
                    if (maxY < p.Y)
                    {
                        minY = maxY;
                        maxY = p.Y;
                    }
                    else
                    {
                        minY = p.Y;
                    }
                    hasMin = true;
                }
                else
                {
                    if (maxY < p.Y)
                    {
                        maxY = p.Y;
                    }
                    if (minY > p.Y)
                    {
                        minY = p.Y;
                    }
                }

                // Only the first and last series in the selection count. If either has no point
                // here, no up/down bar is drawn. With one series, index 0 takes the first branch,
                // so hasLast stays false.
                if (listIndex == 0)
                {
                    firstY = p.Y;
                    hasFirst = true;
                }
                else if (listIndex == seriesPoints.Count - 1)
                {
                    lastY = p.Y;
                    hasLast = true;
                }
            }

            // barX is the X of the last non-null point seen. Every series shares the same X
            // formula for a category, so the lines and bars sit on that category's position.
            if (series.__n25fc0e7096fc653718202dc3() && hasMax && hasMin)
            {
                highLowLine.DrawLine(barX, maxY, barX, minY);
            }

            if (series.__n6f4b6612125fb3a0daecd279() && hasFirst && hasLast)
            {
                // Example: slotWidth 60 with a 150% gap gives 60 / 2.5 = 24 px. The cast truncates
                // the result to whole pixels.
                int barWidth = (int)(slotWidth / (1f + gapRatio));
                System.Drawing.RectangleF barRect = default(System.Drawing.RectangleF);
                // The rectangle always spans from the smaller to the larger Y. When the first
                // series' Y is at or above the last one's on screen, the down-bar fill is used,
                // and otherwise the up-bar fill.
                if (firstY <= lastY)
                {
                    barRect.Width = (float)barWidth;
                    barRect.Height = lastY - firstY;
                    barRect.X = barX - barRect.Width / 2f;
                    barRect.Y = firstY;
                    TrimCellBounds(context, downBar, barRect);
                }
                else
                {
                    barRect.Width = (float)barWidth;
                    barRect.Height = firstY - lastY;
                    barRect.X = barX - barRect.Width / 2f;
                    barRect.Y = lastY;
                    TrimCellBounds(context, upBar, barRect);
                }
            }
        }

        return result;
    }
}
