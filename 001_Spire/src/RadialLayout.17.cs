/*
 * Lays out one chart's bars and their data labels in an order that depends on a rotation angle.
 * LayoutEntries walks the series and categories in that order. For each point it turns the value
 * into a length along the value axis, gets corner points from ComputeArcPoints, and queues a
 * branch record and a label record. After each series it passes the branches to
 * CollectBranchPoints and the labels to DrawEntries, then clears both lists. InsertEntry keeps
 * records sorted by a rounded key, and ComputeAnchor and PlaceLabel map a horizontal position to a
 * quad vertex through GetQuadVertex.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct RadialLayout
{
    private static void LayoutEntries(RenderContext context, PrintLayout layout, float baseOffset, double crossValue)
    {
        EntryCollection2 segments = layout.GetPageList();
        AnimationEffect6 valueAxis = layout.GetPageThreeView();
        AnimationEffect6 categoryAxis = layout.GetPageOneView();
        AnimationEffect6 seriesAxis = layout.GetPageFiveView();
        // Both settings are percentages scaled to ratios, so 150 becomes 1.5.
        float gapRatio = layout.MinimumWidth() / 100f;
        float overlapRatio = layout.MaximumWidth() / 100f;
        ArrayList labels = new ArrayList();
        CropMode periodUnit = categoryAxis.Easing();
        int minimum = (int)categoryAxis.MoveDistance();
        int maximum = (int)categoryAxis.StartOffset();

        // With categories drawn between tick marks, the span gets one extra slot, so a span of 4
        // periods gives 5 slots. Otherwise a zero span is raised to 1 so the division below never
        // divides by zero.
        bool betweenCategories = categoryAxis.__n5feceb66ffc86f38d952786c() || layout.IsModified();
        int periodCount;
        if (betweenCategories)
        {
            periodCount = AutoFitLayout.DiffInPeriodUnits(periodUnit, maximum, minimum, layout.IsModifiedFlag()) + 1;
        }
        else
        {
            periodCount = AutoFitLayout.DiffInPeriodUnits(periodUnit, maximum, minimum, layout.IsModifiedFlag());
            if (periodCount == 0)
            {
                periodCount = 1;
            }
        }

        float periodWidth = layout.GetPageOneHost().rca() / periodCount;
        // Worked example: a period width of 40 with ratios 1.5 and 0.5 gives 40 * 1.5 / 1.5 = 40.
        float barWidth = periodWidth * gapRatio / (1f + overlapRatio);
        ArrayList branches = new ArrayList();
        IList seriesList = segments.SortedCopy();
        ArrayList categories = LabelFormatter.pyb(layout.GetPageList().PrimaryItems(), layout.IsModifiedFlag());
        int categoryCount = categories.Count;

        // Angles outside 0 to 359 draw nothing for this layout.
        int angle = layout.SpacingValue();
        if (angle < 0 || angle >= 360)
        {
            return;
        }

        // Series are visited back to front when the angle faces the front half (below 90 or from
        // 270 up). Categories are reversed from 180 up. The same test picks which of the first two
        // arc points anchors the label.
        bool reverseSeries = angle < 90 || angle >= 270;
        bool reverseCategories = angle >= 180;
        int vertex = reverseSeries ? 0 : 1;

        for (int seriesPass = 0; seriesPass < seriesList.Count; seriesPass++)
        {
            int seriesIndex = reverseSeries ? seriesList.Count - 1 - seriesPass : seriesPass;
            if (seriesAxis.IsLooping())
            {
                // A reversed series axis flips the angle-chosen order a second time.
                seriesIndex = seriesList.Count - 1 - seriesIndex;
            }

            ChartSeries2 series = (ChartSeries2)seriesList[seriesIndex];
            int seriesId = series.ofb();
            PointCollection points = series.oeq();

            for (int categoryPass = 0; categoryPass < categoryCount; categoryPass++)
            {
                int categoryIndex = reverseCategories ? categoryCount - 1 - categoryPass : categoryPass;

                // Category values must parse as integers. They are snapped to the start of their
                // period and counted in whole periods from the category axis minimum to get the
                // slot index.
                int period = int.Parse(categories[categoryIndex].ToString());
                period = AutoFitLayout.NormalizeToPeriodStart(periodUnit, period, layout.IsModifiedFlag());
                int periodIndex = AutoFitLayout.DiffInPeriodUnits(periodUnit, period, (int)categoryAxis.MoveDistance(), layout.IsModifiedFlag());
                float offset = periodWidth * periodIndex;
                float position = layout.GetPageOneHost().rbx() + offset;
                if (betweenCategories)
                {
                    // Between-category placement centres the bar in its slot rather than on the
                    // slot's left edge.
                    position += periodWidth / 2f;
                }

                int pointIndex = categoryIndex;
                if (categoryAxis.IsLooping())
                {
                    // A reversed category axis reads points from the far end, while the slot
                    // position stays the one computed above.
                    pointIndex = categoryCount - 1 - categoryIndex;
                }

                AnimationSequence2 point = points.GetEntry(pointIndex);
                if (point == null || point.__n5feceb66ffc86f38d952786c())
                {
                    // A null placeholder keeps branch positions aligned with categories for
                    // missing or flagged points. No label is queued for them.
                    branches.Add(null);
                    continue;
                }

                double scaled = valueAxis.__n4e07408562bedb8b60ce05c1(point.Offset());
                // The length is the distance from the crossing value, as a fraction of the axis
                // range, times the plot extent. With crossing 0, value 50, range 0 to 100 and
                // extent 200, it is -100. A reversed value axis flips the sign.
                float length = (float)(crossValue - scaled) / (float)(valueAxis.StartOffset() - valueAxis.MoveDistance()) * layout.GetPageOneHost().rbz();
                if (valueAxis.IsLooping())
                {
                    length = -length;
                }

                object[] branch = new object[2];
                branch[0] = point;
                // Series numbers are passed 1-based along with the series count.
                branch[1] = ComputeArcPoints(context, layout, baseOffset, length, position, barWidth, seriesId + 1, seriesList.Count);
                branches.Add(branch);

                // Three-element label records have no placement flag, so DrawEntries centres them
                // on the anchor.
                object[] label = new object[3];
                label[0] = seriesId;
                label[1] = pointIndex;
                label[2] = ((PointF[])branch[1])[vertex];
                labels.Add(label);
            }

            // Branches and labels are flushed and cleared per series, so each series is handled
            // before the next is laid out.
            CollectBranchPoints(context, layout, branches);
            branches.Clear();
            DrawEntries(context, layout, labels);
            labels.Clear();
        }
    }

    private static void InsertEntry(double angle, object[] entry, ArrayList entries, AnimationEffect6 effect)
    {
        PrintLayout layout = effect.Slide();
        // The key is the sum of elements 2 and 3, rounded half up: 3.2 + 4.4 gives 8. Both
        // elements must be boxed floats or the cast throws.
        int key = (int)((float)entry[2] + (float)entry[3] + 0.5);

        for (int index = 0; index < entries.Count; index++)
        {
            object[] current = (object[])entries[index];
            int currentKey = (int)((float)current[2] + (float)current[3] + 0.5);

            // A negative margin keeps the list ascending by key. Otherwise it is descending, and
            // the entry goes in front of the first record it outranks.
            bool insertBefore = layout.MarginValue() < 0 ? key < currentKey : key > currentKey;
            if (insertBefore)
            {
                entries.Insert(index, entry);
                return;
            }

            if (key == currentKey)
            {
                // On a tie, the sign of the angle decides between before and after the first equal
                // record. A reversed effect inverts that test.
                bool beforeCurrent = effect.IsLooping() ? angle < 0d : angle > 0d;
                entries.Insert(beforeCurrent ? index : index + 1, entry);
                return;
            }
        }

        // No earlier slot fits, including the empty-list case, so the entry goes last.
        entries.Add(entry);
    }

    private static PointF ComputeAnchor(PrintLayout layout, float position, float width, float baseOffset, float depth, bool raised)
    {
        float halfWidth = width / 2f;
        float shift = MathConstants.lji;
        if (raised)
        {
            // The depth moves by a fixed amount, inward when raised and outward otherwise.
            depth -= shift;
        }
        else
        {
            depth += shift;
        }

        float center = layout.GetPageOneHost().rcc();
        // The anchor is measured from the middle of the width. With centre 100, position 80 and
        // width 10, the middle is at 85, the distance is 30, and vertex 0 (left) is used.
        position += halfWidth;
        if (position <= center)
        {
            float distance = 2f * (center - position);
            return GetQuadVertex(layout, baseOffset + depth, distance, 0f, 0);
        }
        else
        {
            float distance = 2f * (position - center);
            return GetQuadVertex(layout, baseOffset + depth, distance, 0f, 1);
        }
    }

    internal static PointF PlaceLabel(PrintLayout layout, float position, float width, float height, float baseOffset, float depth)
    {
        // Each 45-degree octant picks a horizontal shift, whether the height counts, and which
        // side's corners are used. Octants 1, 2, 5 and 6 drop the height. Octants beyond 8 or
        // below 0 match no case and keep a zero shift and the full height.
        int octant = layout.SpacingValue() / 45;
        float shift = 0f;
        int side = 0;
        switch (octant)
        {
            case 0:
            case 8:
                shift = width / 2f;
                break;
            case 1:
            case 2:
                shift = width;
                height = 0f;
                break;
            case 3:
                shift = width / 2f;
                side = 1;
                break;
            case 4:
                shift = width / 2f;
                side = 2;
                break;
            case 5:
            case 6:
                shift = 0f;
                height = 0f;
                break;
            case 7:
                shift = width / 2f;
                break;
        }

        float center = layout.GetPageOneHost().rcc();
        position += shift;
        float distance;
        int corner;
        if (position <= center)
        {
            distance = 2f * (center - position);
            // Left of centre maps to corner 0, or 3 when a side is set. Right of centre maps to
            // corner 1, or 2.
            corner = side != 0 ? 3 : 0;
        }
        else
        {
            distance = 2f * (position - center);
            corner = side != 0 ? 2 : 1;
        }
        // The label sits at half the depth. Example: spacing 100 gives octant 2, so the shift is
        // the full width and the height is 0.
        return GetQuadVertex(layout, baseOffset + depth / 2f, distance, height, corner);
    }

    internal static void DrawEntries(RenderContext context, PrintLayout layout, ArrayList entries)
    {
        EntryCollection2 segments = layout.GetPageList();
        for (int index = 0; index < entries.Count; index++)
        {
            object[] entry = (object[])entries[index];
            int segmentIndex = (int)entry[0];
            int pointIndex = (int)entry[1];
            PointF anchor = (PointF)entry[2];
            bool hasPlacement = false;
            bool above = false;
            // An optional fourth boolean switches from centring on the anchor to placing the label
            // wholly above or below it.
            if (entry.Length == 4)
            {
                hasPlacement = true;
                above = (bool)entry[3];
            }

            SliceLabel2 label = segments.GetSegment(segmentIndex).oeq().GetEntry(pointIndex).Trigger();
            // The text is measured with the plot width as its wrap limit.
            SizeF size = TextBlockRenderer.MeasureTextBlock(context, layout.GetPageOneView(), segments, segmentIndex, pointIndex, (int)layout.GetPageOneHost().rca());
            float left = anchor.X - size.Width / 2f;
            float top = anchor.Y - size.Height / 2f;
            if (hasPlacement)
            {
                top = above ? anchor.Y - size.Height : anchor.Y;
            }

            // The top-left corner is rounded half up and the size is rounded up, so the rectangle
            // is never smaller than the measured text. The rectangle is assigned before htq is
            // called and before rendering reads hsu from the same object.
            label.dna().hsv = new Rectangle(ShapeLayoutHelper.RoundHalfUp((double)left), ShapeLayoutHelper.RoundHalfUp((double)top), ShapeLayoutHelper.RoundUp(size.Width), ShapeLayoutHelper.RoundUp(size.Height));
            label.dna().htq();
            TextBlockRenderer.RenderTextBlockInRectangle(context, layout.GetPageOneView(), segments, segmentIndex, pointIndex, label.dna().hsu);
        }
    }
}
