internal partial struct RadialLayout
{
    /// <summary>
    /// Lays out one stacked, percent-scaled point per category for each series that
    /// pages.SelectByKindAndTags returns. Drop lines and error-bar vertices are produced only for
    /// chartSeries, and hrb is passed only its point list. A second pass draws high-low lines and
    /// up/down bars across all those series. The returned list holds one object[4] per placed
    /// chartSeries point: series id, point index, PointF and the category-axis view.
    /// </summary>
    private static System.Collections.ArrayList DrawSeriesLayer(RenderContext context, ChartSeries2 chartSeries, System.Drawing.Rectangle bounds, float dropLineEndY)
    {
        PrintLayout layout = chartSeries.oei();
        SymbolSet[] tags = new SymbolSet[2];
        tags[0] = SymbolSet.RightToLeft;
        tags[1] = SymbolSet.TopToBottom;
        ArrowType2 kind = chartSeries.oey();
        EntryCollection2 pages = layout.GetPageList();
        // Converts a percentage into a ratio, so a stored 150 becomes 1.5 and later divides the
        // bar width by 2.5.
        float gapRatio = chartSeries.__n4523540f1504cd17100c4835() / 100f;

        AnimationEffect6 axisView;
        AnimationEffect6 valueView;
        System.Collections.ArrayList categories;
        // The series orientation decides which pair of views and which category list drive the
        // layout; TopToBottom uses the one/three views and the primary items.
        if (kind == ArrowType2.TopToBottom)
        {
            axisView = layout.GetPageOneView();
            valueView = layout.GetPageThreeView();
            categories = LabelFormatter.pyb(layout.GetPageList().PrimaryItems(), layout.IsModifiedFlag());
        }
        else
        {
            axisView = layout.GetPageTwoView();
            valueView = layout.GetPageFourView();
            categories = LabelFormatter.pyb(layout.GetPageList().SecondaryItems(), layout.IsModifiedFlag());
        }

        float baseline;
        // Places the zero line in proportion to StartOffset over the view's span. For example,
        // StartOffset 100, MoveDistance -50 and Height 300 give 100/150*300 = 200 pixels: Y+200
        // normally, or Bottom-200 when IsLooping is true. A view whose StartOffset equals
        // MoveDistance divides by zero here.
        if (valueView.IsLooping())
        {
            baseline = bounds.Bottom - (float)valueView.StartOffset() / (float)(valueView.StartOffset() - valueView.MoveDistance()) * bounds.Height;
        }
        else
        {
            baseline = bounds.Y + (float)valueView.StartOffset() / (float)(valueView.StartOffset() - valueView.MoveDistance()) * bounds.Height;
        }

        bool drawDropLines = chartSeries.__n9400f1b21cb527d7fa3d3eab();
        LineFormat dropLine = chartSeries.oes();
        LineFormat highLowLine = chartSeries.oet();
        TextAutoFit upBarFormat = chartSeries.oev();
        TextAutoFit downBarFormat = chartSeries.oew();
        int categoryCount = categories.Count;
        CropMode periodMode = axisView.Easing();
        int minCategory = (int)axisView.MoveDistance();
        int maxCategory = (int)axisView.StartOffset();

        // When axisView.__n5feceb66ffc86f38d952786c() or layout.IsModified() is true, one extra
        // slot is added and points are later shifted half a slot to sit centred. Otherwise the
        // count is forced to at least 1 so slotWidth stays finite.
        int slotCount;
        if (axisView.__n5feceb66ffc86f38d952786c() || layout.IsModified())
        {
            slotCount = AutoFitLayout.DiffInPeriodUnits(periodMode, maxCategory, minCategory, layout.IsModifiedFlag()) + 1;
        }
        else
        {
            slotCount = AutoFitLayout.DiffInPeriodUnits(periodMode, maxCategory, minCategory, layout.IsModifiedFlag());
            if (slotCount == 0)
            {
                slotCount = 1;
            }
        }

        // barWidth is overwritten by every placed point of every series, so the up/down bars below
        // use the width of the last point placed.
        double slotWidth = (double)bounds.Width / (double)slotCount;
        float barWidth = 0f;
        System.Collections.ArrayList result = new System.Collections.ArrayList();
        System.Collections.ArrayList seriesPoints = new System.Collections.ArrayList();
        System.Collections.IList seriesList = pages.SelectByKindAndTags(kind, tags);

        // stackIndex is the series' position among the selected series, and the stacking loops
        // read seriesList[0..stackIndex-1] as the series stacked beneath it.
        for (int seriesIndex = 0; seriesIndex < seriesList.Count; seriesIndex++)
        {
            ChartSeries2 entrySeries = (ChartSeries2)seriesList[seriesIndex];
            int stackIndex = pages.IndexOfSelected(entrySeries, kind, tags);
            int seriesId = entrySeries.ofb();
            System.Collections.ArrayList points = new System.Collections.ArrayList();

            for (int pointIndex = 0; pointIndex < categoryCount; pointIndex++)
            {
                AnimationSequence2 dataPoint = entrySeries.oeq().fie(pointIndex);
                // A missing point, or one whose __n5feceb66ffc86f38d952786c() is true, gets a null
                // placeholder so it still occupies a place in points.
                if (dataPoint == null || dataPoint.__n5feceb66ffc86f38d952786c())
                {
                    points.Add(null);
                    continue;
                }

                // Each category label must parse as an integer, otherwise int.Parse throws. It is
                // snapped to the start of its period, and the period count from minCategory
                // becomes its slot.
                int category = int.Parse(categories[pointIndex].ToString());
                category = AutoFitLayout.NormalizeToPeriodStart(periodMode, category, layout.IsModifiedFlag());
                int slot = AutoFitLayout.DiffInPeriodUnits(periodMode, category, minCategory, layout.IsModifiedFlag());
                float offsetX = (float)(slotWidth * slot);
                // The bar spans the number of periods between the category and the category
                // advanced by RepeatCount units of the axis view, times slotWidth. For example,
                // one period at slotWidth 20 gives 20 pixels.
                barWidth = (float)(slotWidth * AutoFitLayout.DiffInPeriodUnits(periodMode, AutoFitLayout.AddPeriods(axisView.Easing(), axisView.FadeEase(), (int)axisView.RepeatCount(), category, layout.IsModifiedFlag()), category, layout.IsModifiedFlag()));
                if (axisView.__n5feceb66ffc86f38d952786c() || layout.IsModified())
                {
                    offsetX += (float)(slotWidth / 2d);
                }

                float pointX;
                // With IsLooping on the category view, X is measured back from the right edge,
                // reversing category order.
                if (axisView.IsLooping())
                {
                    pointX = bounds.X + bounds.Width - offsetX;
                }
                else
                {
                    pointX = bounds.X + offsetX;
                }

                double value = dataPoint.Offset();
                double stackedValue = value;
                double total = 0d;
                // Positive values stack only on earlier positive values and negative values only
                // on earlier values at or below zero, so each sign builds its own stack from the
                // baseline.
                if (value >= 0d)
                {
                    for (int previousIndex = 0; previousIndex < stackIndex; previousIndex++)
                    {
                        AnimationSequence2 previous = ((ChartSeries2)seriesList[previousIndex]).oeq().fie(pointIndex);
                        if (previous != null)
                        {
                            double previousValue = previous.Offset();
                            if (previousValue > 0d)
                            {
                                stackedValue += previousValue;
                            }
                        }
                    }
                }
                else
                {
                    for (int previousIndex = 0; previousIndex < stackIndex; previousIndex++)
                    {
                        AnimationSequence2 previous = ((ChartSeries2)seriesList[previousIndex]).oeq().fie(pointIndex);
                        if (previous != null)
                        {
                            double previousValue = previous.Offset();
                            if (previousValue <= 0d)
                            {
                                stackedValue += previousValue;
                            }
                        }
                    }
                }

                // The total is the sum of absolute values of every selected series at this index,
                // so each stack is expressed as a percentage of the whole column.
                for (int totalIndex = 0; totalIndex < seriesList.Count; totalIndex++)
                {
                    AnimationSequence2 other = ((ChartSeries2)seriesList[totalIndex]).oeq().fie(pointIndex);
                    if (other != null)
                    {
                        double otherValue = other.Offset();
                        total += System.Math.Abs(otherValue);
                    }
                }

                // With nothing to scale against, the point is dropped entirely: no null
                // placeholder, drop line, error-bar vertex or result entry is produced.
                if (total == 0d)
                {
                    continue;
                }

                // Height of the stack as a percentage mapped onto the value span. For example,
                // values 30 and 70 with this series second give stackedValue 100 and total 100, so
                // 100%. With a span of 100 and Height 200 that is 200 pixels from the baseline.
                float pointY = (float)System.Math.Abs(stackedValue) * 100f / (float)total / (float)(valueView.StartOffset() - valueView.MoveDistance()) * bounds.Height;
                ShapeNode errorNode = chartSeries.oek();
                System.Drawing.PointF errorOrigin = new System.Drawing.PointF((float)pointX, baseline);
                double plusValue = 0d;
                double minusValue = 0d;
                float plusLength = 0f;
                float minusLength = 0f;

                if (errorNode != null)
                {
                    switch (errorNode.GetStyleMode())
                    {
                        // Per-point plus and minus amounts come from two item lists, and an index
                        // beyond a list's length counts as zero. If conversion throws, the
                        // exception is logged and errorValue keeps its earlier value, so a failed
                        // minus read repeats the plus amount.
                        case LabelMode.HorizontalAxis:
                            double errorValue = 0d;
                            try
                            {
                                if (errorNode.GetPrimaryItems().Count > pointIndex)
                                {
                                    errorValue = System.Convert.ToDouble(errorNode.GetPrimaryItems()[pointIndex]);
                                }
                                else
                                {
                                    errorValue = 0d;
                                }
                            }
                            catch (System.Exception ex)
                            {
                                GraphicsUtils.LogException(ex);
                            }
                            plusValue = errorValue;
                            try
                            {
                                if (errorNode.__nef2d127de37b942baad06145().Count > pointIndex)
                                {
                                    errorValue = System.Convert.ToDouble(errorNode.__nef2d127de37b942baad06145()[pointIndex]);
                                }
                                else
                                {
                                    errorValue = 0d;
                                }
                            }
                            catch (System.Exception ex)
                            {
                                GraphicsUtils.LogException(ex);
                            }
                            minusValue = errorValue;
                            break;
                        // A fixed amount applies to both sides.
                        case LabelMode.CategoryAxis:
                            plusValue = errorNode.GetScale();
                            minusValue = plusValue;
                            break;
                        // Both sides use GetScale as a percentage of the point's own absolute
                        // value; for example, 10 on a value of 50 gives 5.
                        case LabelMode.VerticalAxis:
                            plusValue = errorNode.GetScale() * System.Math.Abs(value) / 100d;
                            minusValue = plusValue;
                            break;
                    }

                    // Error amounts go through the same percent-of-total and span-to-pixels
                    // scaling as the point itself, so the bar lengths match the plotted scale.
                    minusValue = total != 0d ? minusValue * 100d / total : 0d;
                    plusValue = total != 0d ? plusValue * 100d / total : 0d;
                    plusLength = (float)plusValue / (float)(valueView.StartOffset() - valueView.MoveDistance()) * bounds.Height;
                    minusLength = (float)minusValue / (float)(valueView.StartOffset() - valueView.MoveDistance()) * bounds.Height;

                    // Moves the error origin from the baseline to the top of the stack, mirroring
                    // the pointY placement that follows.
                    if (valueView.IsLooping())
                    {
                        if (value < 0d)
                        {
                            errorOrigin.Y -= pointY;
                        }
                        else
                        {
                            errorOrigin.Y += pointY;
                        }
                    }
                    else
                    {
                        if (value < 0d)
                        {
                            errorOrigin.Y += pointY;
                        }
                        else
                        {
                            errorOrigin.Y -= pointY;
                        }
                    }
                }

                // Only the series being drawn records error-bar vertices, even though every
                // selected series is laid out for stacking and totals.
                if (entrySeries.Equals(chartSeries) && errorNode != null)
                {
                    errorNode.AddVertex(errorOrigin, plusLength, minusLength);
                }

                // Turns the pixel height into a screen Y. Without looping, positive values rise
                // above the baseline and negative ones fall below it; IsLooping flips both.
                if (valueView.IsLooping())
                {
                    if (value < 0d)
                    {
                        pointY = baseline - pointY;
                    }
                    else
                    {
                        pointY = baseline + pointY;
                    }
                }
                else
                {
                    if (value < 0d)
                    {
                        pointY = baseline + pointY;
                    }
                    else
                    {
                        pointY = baseline - pointY;
                    }
                }

                System.Drawing.PointF point = new System.Drawing.PointF(pointX, pointY);
                // Keeps points ordered by X by inserting before the first non-null point with a
                // larger X and appending otherwise. Null placeholders are skipped in the
                // comparison and keep their positions.
                if (points.Count == 0)
                {
                    points.Add(point);
                }
                else
                {
                    int insertIndex = 0;
                    for (; insertIndex < points.Count; insertIndex++)
                    {
                        if (points[insertIndex] != null)
                        {
                            System.Drawing.PointF existing = (System.Drawing.PointF)points[insertIndex];
                            if (point.X < existing.X)
                            {
                                points.Insert(insertIndex, point);
                                break;
                            }
                        }
                    }
                    if (insertIndex == points.Count)
                    {
                        points.Add(point);
                    }
                }

                // Only chartSeries points draw a drop line to dropLineEndY, have their position
                // set through Sequencer().mog and are reported in the result.
                if (entrySeries.Equals(chartSeries))
                {
                    if (drawDropLines)
                    {
                        dropLine.DrawLine(pointX, pointY, pointX, dropLineEndY);
                    }
                    dataPoint.Sequencer().mog((float)pointX, (float)pointY);
                    object[] entry = new object[4];
                    entry[0] = seriesId;
                    entry[1] = pointIndex;
                    entry[2] = point;
                    entry[3] = axisView;
                    result.Add(entry);
                }
            }

            if (entrySeries.Equals(chartSeries))
            {
                hrb(context, entrySeries, points, bounds);
            }
            // Every series' point list is kept so the per-category pass below can compare series
            // at the same list position.
            seriesPoints.Add(points);
        }

        // Pairs points by list position across all series. Lists too short for this index, or
        // holding null there, are skipped.
        for (int categoryIndex = 0; categoryIndex < categoryCount; categoryIndex++)
        {
            bool hasMax = false;
            bool hasMin = false;
            float maxY = 0f;
            float minY = 0f;
            float centerX = 0f;
            bool hasFirst = false;
            bool hasLast = false;
            float firstY = 0f;
            float lastY = 0f;

            // maxY and minY track the largest and smallest screen Y among the series at this
            // position, and centerX ends up as the X of the last series found.
            for (int index = 0; index < seriesPoints.Count; index++)
            {
                System.Collections.ArrayList list = (System.Collections.ArrayList)seriesPoints[index];
                if (list.Count <= categoryIndex || list[categoryIndex] == null)
                {
                    continue;
                }

                System.Drawing.PointF current = (System.Drawing.PointF)list[categoryIndex];
                centerX = current.X;
                if (!hasMax)
                {
                    maxY = current.Y;
                    hasMax = true;
                }
                else if (!hasMin)
                {
                    if (maxY < current.Y)
                    {
                        minY = maxY;
                        maxY = current.Y;
                    }
                    else
                    {
                        minY = current.Y;
                    }
                    hasMin = true;
                }
                else
                {
                    if (maxY < current.Y)
                    {
                        maxY = current.Y;
                    }
                    if (minY > current.Y)
                    {
                        minY = current.Y;
                    }
                }

                // firstY comes only from series index 0 and lastY only from the final series. With
                // a single series, index 0 takes the first branch, hasLast stays false and no bar
                // is drawn.
                if (index == 0)
                {
                    firstY = current.Y;
                    hasFirst = true;
                }
                else if (index == seriesPoints.Count - 1)
                {
                    lastY = current.Y;
                    hasLast = true;
                }
            }

            // A high-low line needs at least two points at this position.
            if (chartSeries.__n25fc0e7096fc653718202dc3() && hasMax && hasMin)
            {
                highLowLine.DrawLine(centerX, maxY, centerX, minY);
            }

            if (chartSeries.__n6f4b6612125fb3a0daecd279() && hasFirst && hasLast)
            {
                // Shrinks the bar by the gap ratio; for example, barWidth 40 with a gap of 150
                // gives (int)(40/2.5) = 16 pixels.
                int barPixelWidth = (int)(barWidth / (1f + gapRatio));
                System.Drawing.RectangleF barRect = default(System.Drawing.RectangleF);
                // A smaller or equal firstY means the first series sits higher on screen than the
                // last, so the down-bar format spans from firstY to lastY. Otherwise the up-bar
                // format spans from lastY to firstY.
                if (firstY <= lastY)
                {
                    barRect.Width = (float)barPixelWidth;
                    barRect.Height = lastY - firstY;
                    barRect.X = centerX - barRect.Width / 2f;
                    barRect.Y = firstY;
                    TrimCellBounds(context, downBarFormat, barRect);
                }
                else
                {
                    barRect.Width = (float)barPixelWidth;
                    barRect.Height = firstY - lastY;
                    barRect.X = centerX - barRect.Width / 2f;
                    barRect.Y = lastY;
                    TrimCellBounds(context, upBarFormat, barRect);
                }
            }
        }

        return result;
    }
}
