/*
 * Lays out a bar-like element for each non-empty data point of each series. For each point it
 * takes a category slot from the point's period label and a length from its value, renders it with
 * RenderBranch, and passes its anchor point to DrawEntries. The chart's rotation sets the order of
 * the two loops: series outer and labels inner, or labels outer and series inner. A rotation
 * outside 0 to 360 matches neither branch, so nothing is drawn.
 */
using System.Collections;
using System.Drawing;

internal partial struct RadialLayout
{
    private static void LayoutRadialNodes(RenderContext context, PrintLayout layout, float depth, double baseValue)
    {
        EntryCollection2 pages = layout.GetPageList();
        AnimationEffect6 valueAxis = layout.GetPageThreeView();
        AnimationEffect6 categoryAxis = layout.GetPageOneView();
        AnimationEffect6 seriesAxis = layout.GetPageFiveView();
        // The three layout settings are percentages, so 50 becomes 0.5 before it is used in the
        // slot arithmetic below.
        float gapRatio = layout.MinimumWidth() / 100f;
        float widthRatio = layout.MaximumWidth() / 100f;
        float overlapRatio = layout.PageSpacingValue() / 100f;
        ArrayList entries = new ArrayList();
        int start = (int)categoryAxis.StartOffset();
        int end = (int)categoryAxis.MoveDistance();
        CropMode unit = categoryAxis.Easing();
        // The +1 counts both end periods, so the category range from start to end gives one slot
        // per period, each sharing the host width equally.
        int slotCount = AutoFitLayout.DiffInPeriodUnits(unit, start, end, layout.IsModifiedFlag()) + 1;
        float slotWidth = layout.GetPageOneHost().GetWidth() / slotCount;
        // Worked example: a width of 600 and 6 slots give slotWidth 100. An overlapRatio of 0.25
        // then gives barWidth 80 and overlap 20. A gapRatio of 0.5 with a widthRatio of 1 gives
        // gapOffset 100 * 0.5 / 2 = 25.
        float barWidth = slotWidth / (1f + overlapRatio);
        float overlap = barWidth * overlapRatio;
        float gapOffset = slotWidth * gapRatio / (1f + widthRatio);
        IList sortedSeries = pages.SortedCopy();
        ArrayList labels = LabelFormatter.BuildLabelList(layout.GetPageList().PrimaryItems(), layout.IsModifiedFlag());
        int labelCount = labels.Count;

        var rotation = layout.SpacingValue();
        // Rotation in [0,90) or [180,270) puts series in the outer loop. Rotation in [90,180) or
        // [270,360) puts labels in the outer loop.
        bool alongCategories = (rotation >= 0 && rotation < 90) || (rotation >= 180 && rotation < 270);
        bool alongSeries = (rotation >= 90 && rotation < 180) || (rotation >= 270 && rotation < 360);

        if (alongCategories)
        {
            for (int seriesStep = 0; seriesStep < sortedSeries.Count; seriesStep++)
            {
                // By default series are visited from last to first. A rotation of 180 or more
                // restores first-to-last order, and a looping series axis flips the order once
                // more, so two flips cancel out.
                int seriesIndex = sortedSeries.Count - 1 - seriesStep;
                if (rotation >= 180)
                {
                    seriesIndex = sortedSeries.Count - 1 - seriesIndex;
                }
                if (seriesAxis.IsLooping())
                {
                    seriesIndex = sortedSeries.Count - 1 - seriesIndex;
                }
                ChartSeries2 series = (ChartSeries2)sortedSeries[seriesIndex];
                int seriesNumber = series.GetIndex();
                PointCollection points = series.GetPoints();

                for (int labelStep = 0; labelStep < labelCount; labelStep++)
                {
                    int labelIndex = labelStep;
                    if (rotation >= 180)
                    {
                        labelIndex = labelCount - 1 - labelIndex;
                    }
                    // Each label must be an integer period value, because int.Parse throws on
                    // anything else.
                    int period = int.Parse(labels[labelIndex].ToString());
                    period = AutoFitLayout.NormalizeToPeriodStart(unit, period, layout.IsModifiedFlag());
                    // The slot is found from the period's distance to the category axis end, so
                    // the slot offset is slotWidth times that count. The centre is then shifted by
                    // half the overlap.
                    int periodOffset = AutoFitLayout.DiffInPeriodUnits(unit, period, (int)categoryAxis.MoveDistance(), layout.IsModifiedFlag());
                    float slotOffset = (float)(slotWidth * periodOffset);
                    float center = layout.GetPageOneHost().GetLeft() + slotOffset + overlap / 2f;

                    // The label index picks the point by position. On a looping category axis the
                    // point is taken from the mirrored position instead, while the slot centre
                    // still follows the label.
                    int pointIndex = labelIndex;
                    if (categoryAxis.IsLooping())
                    {
                        pointIndex = labelCount - 1 - labelIndex;
                    }
                    AnimationSequence2 point = points.GetEntry(pointIndex);
                    // Missing or empty points are skipped, so they get neither a rendered branch
                    // nor a drawn entry.
                    if (point == null || point.IsEmpty())
                    {
                        continue;
                    }

                    double pointValue = valueAxis.GetValuePosition(point.Offset());
                    // The RoundDifference result is scaled by the host height over the value axis
                    // span. For example, 20 with a span of 100 and a height of 300 gives 60. A
                    // looping value axis inverts the sign.
                    float length = (float)ShapeLayoutHelper.RoundDifference(baseValue, pointValue) / (float)(valueAxis.StartOffset() - valueAxis.MoveDistance()) * layout.GetPageOneHost().GetHeight();
                    if (valueAxis.IsLooping())
                    {
                        length = -length;
                    }

                    RenderBranch(context, point, layout, depth, length, center, barWidth, gapOffset, seriesNumber + 1, sortedSeries.Count);
                    // The sign of the length decides isNegative, which both ComputeOffsetPoint and
                    // the drawn entry receive.
                    bool isNegative = ShapeLayoutHelper.RoundDifference(length, 0d) < 0d;

                    PointF position = ComputeOffsetPoint(layout, depth, length, center, barWidth, gapOffset, seriesNumber + 1, sortedSeries.Count, isNegative);
                    // The list is reused, and each DrawEntries call gets exactly one entry: series
                    // index, point index, position and sign, in that order.
                    entries.Clear();
                    entries.Add(new object[] { seriesNumber, pointIndex, position, isNegative });
                    DrawEntries(context, layout, entries);
                }
            }
        }
        else if (alongSeries)
        {
            // When labels are in the outer loop, the slot centre is computed once per label and
            // shared by every series in it.
            for (int labelStep = 0; labelStep < labelCount; labelStep++)
            {
                int labelIndex = labelStep;
                if (rotation >= 270)
                {
                    labelIndex = labelCount - 1 - labelIndex;
                }
                int period = int.Parse(labels[labelIndex].ToString());
                period = AutoFitLayout.NormalizeToPeriodStart(unit, period, layout.IsModifiedFlag());
                int periodOffset = AutoFitLayout.DiffInPeriodUnits(unit, period, (int)categoryAxis.MoveDistance(), layout.IsModifiedFlag());
                float slotOffset = (float)(slotWidth * periodOffset);
                float center = layout.GetPageOneHost().GetLeft() + slotOffset + overlap / 2f;

                for (int seriesStep = 0; seriesStep < sortedSeries.Count; seriesStep++)
                {
                    // Here series run first to last by default. A rotation of 270 or more reverses
                    // both the series and the label order, and a looping series axis reverses the
                    // series again.
                    int seriesIndex = seriesStep;
                    if (rotation >= 270)
                    {
                        seriesIndex = sortedSeries.Count - 1 - seriesIndex;
                    }
                    if (seriesAxis.IsLooping())
                    {
                        seriesIndex = sortedSeries.Count - 1 - seriesIndex;
                    }
                    ChartSeries2 series = (ChartSeries2)sortedSeries[seriesIndex];
                    int seriesNumber = series.GetIndex();
                    PointCollection points = series.GetPoints();

                    int pointIndex = labelIndex;
                    if (categoryAxis.IsLooping())
                    {
                        pointIndex = labelCount - 1 - labelIndex;
                    }
                    AnimationSequence2 point = points.GetEntry(pointIndex);
                    if (point == null || point.IsEmpty())
                    {
                        continue;
                    }

                    double pointValue = valueAxis.GetValuePosition(point.Offset());
                    float length = (float)ShapeLayoutHelper.RoundDifference(baseValue, pointValue) / (float)(valueAxis.StartOffset() - valueAxis.MoveDistance()) * layout.GetPageOneHost().GetHeight();
                    if (valueAxis.IsLooping())
                    {
                        length = -length;
                    }

                    // RenderBranch gets the one-based series number with the series count, the
                    // same arguments ComputeOffsetPoint gets, so the drawn entry lines up with the
                    // rendered branch.
                    RenderBranch(context, point, layout, depth, length, center, barWidth, gapOffset, seriesNumber + 1, sortedSeries.Count);
                    bool isNegative = ShapeLayoutHelper.RoundDifference(length, 0d) < 0d;

                    PointF position = ComputeOffsetPoint(layout, depth, length, center, barWidth, gapOffset, seriesNumber + 1, sortedSeries.Count, isNegative);
                    entries.Clear();
                    entries.Add(new object[] { seriesNumber, pointIndex, position, isNegative });
                    DrawEntries(context, layout, entries);
                }
            }
        }
    }
}
