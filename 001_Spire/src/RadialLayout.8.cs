/*
 * Lays out one stacked line series on a category axis whose positions are integers measured in
 * period units. Every series of the two stacked line kinds in the same axis group is positioned,
 * so that the series passed in can stack on those before it. For the passed series only, it adds
 * error-bar vertices and drop lines, sets point positions, draws the line and records each point
 * in the result. A second pass then walks each category across all series to draw high-low lines
 * and up/down bars.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct RadialLayout
{
    /// <summary>
    /// Returns object arrays of series index, point index, pixel location and category axis, one
    /// for each non-empty point of the passed series; baseLineY is where its drop lines end.
    /// </summary>
    private static ArrayList BuildLayout(RenderContext context, ChartSeries2 series, Rectangle bounds, float baseLineY)
    {
        PrintLayout layout = series.GetLayout();
        // Only series of these two kinds are gathered and stacked together; other series on the
        // same axis group are ignored.
        SymbolSet[] chartTypes = new SymbolSet[2];
        chartTypes[0] = SymbolSet.LineStacked;
        chartTypes[1] = SymbolSet.LineMarkersStacked;
        ArrowType2 axisGroup = series.GetAxisGroup();
        EntryCollection2 entries = layout.GetPageList();
        // GapWidth is a percentage, so 150 gives 1.5; this later shrinks the up/down bar width.
        float gapRatio = series.GapWidth() / 100f;

        AnimationEffect6 categoryAxis;
        AnimationEffect6 valueAxis;
        ArrayList categories;
        // The axis group picks which pair of axis views and which category label list are used.
        if (axisGroup == ArrowType2.Primary)
        {
            categoryAxis = layout.GetPageOneView();
            valueAxis = layout.GetPageThreeView();
            categories = LabelFormatter.FormatLabels(layout.GetPageList().PrimaryItems(), layout.IsModifiedFlag());
        }
        else
        {
            categoryAxis = layout.GetPageTwoView();
            valueAxis = layout.GetPageFourView();
            categories = LabelFormatter.FormatLabels(layout.GetPageList().SecondaryItems(), layout.IsModifiedFlag());
        }

        float zeroY;
        // zeroY places the zero value at the fraction StartOffset / (StartOffset - MoveDistance)
        // of the height. With 100 and -50 that is 100/150 = 0.667, so with a height of 300 it sits
        // 200 pixels from the top, or from the bottom when the axis runs in reverse.
        if (valueAxis.IsLooping())
        {
            zeroY = bounds.Bottom - (float)valueAxis.StartOffset() / (float)(valueAxis.StartOffset() - valueAxis.MoveDistance()) * bounds.Height;
        }
        else
        {
            zeroY = bounds.Y + (float)valueAxis.StartOffset() / (float)(valueAxis.StartOffset() - valueAxis.MoveDistance()) * bounds.Height;
        }

        bool showDropLines = series.HasDropLines();
        LineFormat dropLines = series.GetDropLines();
        LineFormat highLowLines = series.GetHighLowLines();
        TextAutoFit upBars = series.GetUpBars();
        TextAutoFit downBars = series.GetDownBars();
        int categoryCount = categories.Count;
        CropMode baseUnit = categoryAxis.Easing();
        int minCategory = (int)categoryAxis.MoveDistance();
        int maxCategory = (int)categoryAxis.StartOffset();
        int slotCount;
        // When points sit between categories, each category gets a whole slot, so the count is the
        // period difference plus one. Otherwise the count is the plain difference, never less than
        // one. With a difference of 10 that gives 11 slots or 10.
        if (categoryAxis.IsBetweenCategories() || layout.IsModified())
        {
            slotCount = AutoFitLayout.DiffInPeriodUnits(baseUnit, maxCategory, minCategory, layout.IsModifiedFlag()) + 1;
        }
        else
        {
            slotCount = AutoFitLayout.DiffInPeriodUnits(baseUnit, maxCategory, minCategory, layout.IsModifiedFlag());
            if (slotCount == 0)
            {
                slotCount = 1;
            }
        }

        // A width of 440 split into 11 slots gives 40 pixels per slot.
        double slotWidth = (double)bounds.Width / (double)slotCount;
        float barWidth = 0f;
        ArrayList result = new ArrayList();
        ArrayList seriesPoints = new ArrayList();
        IList seriesList = entries.SelectByKindAndTags(axisGroup, chartTypes);

        // position is this series' place among the stacked series, and sets how many earlier
        // series contribute to its stacked values.
        for (int seriesIndex = 0; seriesIndex < seriesList.Count; seriesIndex++)
        {
            ChartSeries2 current = (ChartSeries2)seriesList[seriesIndex];
            int position = entries.IndexOfSelected(current, axisGroup, chartTypes);
            int seriesId = current.GetIndex();
            ArrayList points = new ArrayList();
            ArrayList columnPoints = new ArrayList();

            for (int pointIndex = 0; pointIndex < categoryCount; pointIndex++)
            {
                AnimationSequence2 point = current.GetPoints().GetItem(pointIndex);
                // Null placeholders keep both lists the same length as the categories, so the
                // column pass below can index them by category.
                if (point == null || point.IsEmpty())
                {
                    points.Add(null);
                    columnPoints.Add(null);
                    continue;
                }

                // Category labels must parse as integers. Each is snapped to the start of its
                // period, then measured in periods from the axis minimum.
                int category = int.Parse(categories[pointIndex].ToString());
                category = AutoFitLayout.NormalizeToPeriodStart(baseUnit, category, layout.IsModifiedFlag());
                int offsetUnits = AutoFitLayout.DiffInPeriodUnits(baseUnit, category, minCategory, layout.IsModifiedFlag());
                float offsetX = (float)(slotWidth * offsetUnits);
                // barWidth is the pixel width of one major step from this category. Only the value
                // from the last point processed survives for the up/down bars.
                barWidth = (float)(slotWidth * AutoFitLayout.DiffInPeriodUnits(baseUnit, AutoFitLayout.AddPeriods(categoryAxis.Easing(), categoryAxis.FadeEase(), (int)categoryAxis.RepeatCount(), category, layout.IsModifiedFlag()), category, layout.IsModifiedFlag()));
                if (categoryAxis.IsBetweenCategories() || layout.IsModified())
                {
                    // Shifting by half a slot puts the point in the middle of its slot.
                    offsetX += (float)(slotWidth / 2d);
                }

                float pointX;
                if (categoryAxis.IsLooping())
                {
                    // A reversed category axis measures from the right edge.
                    pointX = bounds.X + bounds.Width - offsetX;
                }
                else
                {
                    pointX = bounds.X + offsetX;
                }

                double value = point.Offset();
                double stackedValue = value;
                // Positive values stack only on earlier positive values, and negative values only
                // on earlier zero or negative ones. For values 3, -2 and 4 in that order, the
                // third gives 4 + 3 = 7 and the second stays -2. Earlier points are checked only
                // for null.
                if (value >= 0d)
                {
                    for (int other = 0; other < position; other++)
                    {
                        AnimationSequence2 below = ((ChartSeries2)seriesList[other]).GetPoints().GetItem(pointIndex);
                        if (below != null)
                        {
                            double belowValue = below.Offset();
                            if (belowValue > 0d)
                            {
                                stackedValue += belowValue;
                            }
                        }
                    }
                }
                else
                {
                    for (int other = 0; other < position; other++)
                    {
                        AnimationSequence2 below = ((ChartSeries2)seriesList[other]).GetPoints().GetItem(pointIndex);
                        if (below != null)
                        {
                            double belowValue = below.Offset();
                            if (belowValue <= 0d)
                            {
                                stackedValue += belowValue;
                            }
                        }
                    }
                }

                // height is the stacked magnitude as a share of the axis span, in pixels.
                float height = (float)Math.Abs(stackedValue) / (float)(valueAxis.StartOffset() - valueAxis.MoveDistance()) * bounds.Height;
                ShapeNode errorBars = series.GetErrorBars();
                PointF errorPoint = new PointF(pointX, zeroY);
                double plusValue = 0d;
                double minusValue = 0d;
                float plusHeight = 0f;
                float minusHeight = 0f;
                // Error bars come from the passed series, but they are computed for every series.
                // They are only added as vertices for the passed series.
                if (errorBars != null)
                {
                    switch (errorBars.GetStyleMode())
                    {
                        // Custom values are read per point from two lists, giving 0 when a list is
                        // too short. If conversion throws, the exception is logged and parsed
                        // keeps what it held: 0 for the plus value, or the plus value for the
                        // minus value.
                        case LabelMode.Custom:
                            double parsed = 0d;
                            try
                            {
                                parsed = errorBars.GetPrimaryItems().Count <= pointIndex ? 0d : Convert.ToDouble(errorBars.GetPrimaryItems()[pointIndex]);
                            }
                            catch (Exception ex)
                            {
                                GraphicsUtils.LogException(ex);
                            }
                            plusValue = parsed;
                            try
                            {
                                parsed = errorBars.GetSecondaryItems().Count <= pointIndex ? 0d : Convert.ToDouble(errorBars.GetSecondaryItems()[pointIndex]);
                            }
                            catch (Exception ex)
                            {
                                GraphicsUtils.LogException(ex);
                            }
                            minusValue = parsed;
                            break;
                        case LabelMode.Fixed:
                            plusValue = errorBars.GetScale();
                            minusValue = plusValue;
                            break;
                        case LabelMode.Percentage:
                            // Percentage uses the unstacked value, so a scale of 10 on -20 gives 2
                            // each way.
                            plusValue = errorBars.GetScale() * Math.Abs(value) / 100d;
                            minusValue = plusValue;
                            break;
                    }

                    plusHeight = (float)plusValue / (float)(valueAxis.StartOffset() - valueAxis.MoveDistance()) * bounds.Height;
                    minusHeight = (float)minusValue / (float)(valueAxis.StartOffset() - valueAxis.MoveDistance()) * bounds.Height;
                    // The error bar is anchored at the stacked top of the point, moving the same
                    // way as pointY below.
                    if (valueAxis.IsLooping())
                    {
                        if (value < 0d)
                        {
                            errorPoint.Y -= height;
                        }
                        else
                        {
                            errorPoint.Y += height;
                        }
                    }
                    else
                    {
                        if (value < 0d)
                        {
                            errorPoint.Y += height;
                        }
                        else
                        {
                            errorPoint.Y -= height;
                        }
                    }
                }

                if (current.Equals(series) && errorBars != null)
                {
                    errorBars.AddVertex(errorPoint, plusHeight, minusHeight);
                }

                float pointY;
                if (valueAxis.IsLooping())
                {
                    // On a normal axis, positive values move up, so Y becomes smaller than zeroY;
                    // a reversed axis flips this.
                    pointY = value < 0d ? zeroY - height : zeroY + height;
                }
                else
                {
                    pointY = value < 0d ? zeroY + height : zeroY - height;
                }

                PointF location = new PointF(pointX, pointY);
                columnPoints.Add(location);
                // points is kept ordered by X through insertion, skipping nulls when comparing, so
                // the line is always drawn left to right even on a reversed axis. columnPoints
                // stays in category order for the column pass.
                if (points.Count == 0)
                {
                    points.Add(location);
                }
                else
                {
                    int insertAt;
                    for (insertAt = 0; insertAt < points.Count; insertAt++)
                    {
                        if (points[insertAt] != null && location.X < ((PointF)points[insertAt]).X)
                        {
                            points.Insert(insertAt, location);
                            break;
                        }
                    }
                    if (insertAt == points.Count)
                    {
                        points.Add(location);
                    }
                }

                // Drop lines, sequencer positions and result entries are produced only for the
                // passed series.
                if (current.Equals(series))
                {
                    if (showDropLines)
                    {
                        dropLines.DrawLine(pointX, pointY, pointX, baseLineY);
                    }
                    point.Sequencer().SetPosition(pointX, pointY);
                    result.Add(new object[] { seriesId, pointIndex, location, categoryAxis });
                }
            }

            if (current.Equals(series))
            {
                DrawSeriesLine(context, current, points, bounds);
            }
            seriesPoints.Add(columnPoints);
        }

        // For each category, the largest and smallest Y among all series are collected, along with
        // the Y of the first and last series.
        for (int column = 0; column < categoryCount; column++)
        {
            bool hasMax = false;
            bool hasMin = false;
            float maxY = 0f;
            float minY = 0f;
            float columnX = 0f;
            bool hasFirst = false;
            bool hasLast = false;
            float firstY = 0f;
            float lastY = 0f;

            for (int index = 0; index < seriesPoints.Count; index++)
            {
                ArrayList points = (ArrayList)seriesPoints[index];
                if (points.Count <= column || points[column] == null)
                {
                    continue;
                }

                PointF location = (PointF)points[column];
                columnX = location.X;
                // The first point seeds maxY and the second decides which of the two is larger.
                // After that both ends are widened. maxY is the larger screen Y, so it is the
                // lower point on screen.
                if (!hasMax)
                {
                    maxY = location.Y;
                    hasMax = true;
                }
                else if (!hasMin)
                {
                    if (maxY < location.Y)
                    {
                        minY = maxY;
                        maxY = location.Y;
                    }
                    else
                    {
                        minY = location.Y;
                    }
                    hasMin = true;
                }
                else
                {
                    if (maxY < location.Y)
                    {
                        maxY = location.Y;
                    }
                    if (minY > location.Y)
                    {
                        minY = location.Y;
                    }
                }

                // firstY comes only from series 0 and lastY only from the last series. If either
                // has no point here, or there is just one series, no up/down bar is drawn.
                if (index == 0)
                {
                    firstY = location.Y;
                    hasFirst = true;
                }
                else if (index == seriesPoints.Count - 1)
                {
                    lastY = location.Y;
                    hasLast = true;
                }
            }

            // A high-low line needs at least two points in the column.
            if (series.HasHighLowLines() && hasMax && hasMin)
            {
                highLowLines.DrawLine(columnX, maxY, columnX, minY);
            }

            if (series.HasUpDownBars() && hasFirst && hasLast)
            {
                // A step width of 40 with a gap ratio of 1.5 gives a bar of 40 / 2.5 = 16 pixels,
                // centred on the column.
                int barSize = (int)(barWidth / (1f + gapRatio));
                RectangleF barBounds = default(RectangleF);
                // When the first series' point is at or above the last one on screen, the down-bar
                // format is used. Otherwise the up-bar format is used, with the rectangle spanning
                // between the two Y values.
                if (firstY <= lastY)
                {
                    barBounds.Width = barSize;
                    barBounds.Height = lastY - firstY;
                    barBounds.X = columnX - barBounds.Width / 2f;
                    barBounds.Y = firstY;
                    TrimCellBounds(context, downBars, barBounds);
                }
                else
                {
                    barBounds.Width = barSize;
                    barBounds.Height = firstY - lastY;
                    barBounds.X = columnX - barBounds.Width / 2f;
                    barBounds.Y = lastY;
                    TrimCellBounds(context, upBars, barBounds);
                }
            }
        }

        return result;
    }
}
