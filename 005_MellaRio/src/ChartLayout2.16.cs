/*
 * Lays out a 3D chart one data point at a time. Each point's value becomes a pixel height,
 * measured from the baseline A_3 across the value axis range. LayoutSlices gives each point its
 * own slot on a date-aware category axis and passes it to DrawBranch. LayoutSeriesRow collects
 * each series' points into a row and passes that row to DrawSegments. Both methods choose their
 * visiting order from the rotation quadrant, flip it for back-side views and reversed axes, then
 * send each label anchor to PositionLabels.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct ChartLayout2
{
    /// <summary>
    /// Category slots come from the span between the category axis minimum and maximum in scale
    /// units, so a date missing from the data still takes a slot. Series and categories are visited
    /// in an order set by the rotation.
    /// </summary>
    private static void LayoutSlices(RenderContext2 A_0, ChartModel4 A_1, float A_2, double A_3)
    {
        SeriesCollection ser = A_1.GetSeriesCollection();
        ChartSeries2 yvalue = A_1.GetValueAxis();
        ChartSeries2 xvalue = A_1.GetCategoryAxis();
        ChartSeries2 format = A_1.GetSeriesAxis();

        // Percent settings become fractions, e.g. a gap width of 150 gives gap_scale 1.5.
        float depth_ratio = A_1.GetDepthPercent() / 100f;
        float depth_gap = A_1.GetGapDepth() / 100f;
        float gap_scale = A_1.GetGapWidth() / 100f;
        ArrayList atr = new ArrayList();
        // On a log axis, the maximum, the minimum and the baseline A_3 are all moved to log10, so
        // the height ratio below is computed in one space.
        double maxvalue = yvalue.IsLogScale() ? MathHelper.ToLog10(yvalue.GetMaximum()) : yvalue.GetMaximum();
        double minvalue = yvalue.IsLogScale() ? MathHelper.ToLog10(yvalue.GetMinimum()) : yvalue.GetMinimum();
        A_3 = yvalue.IsLogScale() ? MathHelper.ToLog10(A_3) : A_3;

        // The casts truncate the axis limits to whole numbers, and lblstamp is the origin that
        // every slot offset is measured from.
        int lblEnd = (int)xvalue.GetMaximum();
        int lblstamp = (int)xvalue.GetMinimum();
        AxisScale2 cat = xvalue.GetScale();
        // The slot count is the span plus one, e.g. if GetDateDifference returns 4 between the
        // limits, som is 5.
        int som = ChartRenderer4.GetDateDifference(cat, lblEnd, lblstamp, A_1.IsDate1904()) + 1;

        // Each slot is split into a body and a gap. With a category length of 300 and som 5, a
        // slot is 60; a gap width of 150 gives a body of 24 and a gap of 36. With a depth of 100
        // and a gap depth of 150, h is 60*1/(2.5) = 24.
        float totalwidth = A_1.GetPlotBounds().GetCategoryLength() / som;
        float width_ratio = totalwidth / (1f + gap_scale);
        float gap_width = width_ratio * gap_scale;
        float h = totalwidth * depth_ratio / (1f + depth_gap);

        IList list = ser.GetSeriesList();

        // Each flattened category key must render as integer text, because it is parsed with
        // int.Parse below and other text throws a FormatException.
        ArrayList cats = AxisTickCalculator.FlattenNestedLists(A_1.GetSeriesCollection().GetCategoryKeys(), A_1.IsDate1904());
        int lblcnt = cats.Count;
        double rotation = A_1.GetRotation();

        #region series outside, categories inside
        // Rotations in [0,90) or [180,270) put the series in the outer loop, and the next branch
        // covers the other quadrants. A rotation outside 0 to 360 matches neither branch, so
        // nothing is laid out.
        if ((rotation >= 0 && rotation < 90) || (rotation >= 180 && rotation < 270))
        {
            bool back_side = rotation >= 180 && rotation < 270;
            for (int i = 0; i < list.Count; i++)//draw each ser
            {
                // Series start from the last one, the back side flips them to forward, and a
                // reversed series axis flips them again. For 3 series with i=0 this gives 2, then
                // 0 on the back side, then 2 if the axis is also reversed.
                int ser_spc = list.Count - 1 - i;
                if (back_side)
                {
                    ser_spc = list.Count - 1 - ser_spc;
                }
                if (format.IsReversed())
                {
                    ser_spc = list.Count - 1 - ser_spc;
                }
                ChartModel3 ser_base = (ChartModel3)list[ser_spc];
                int ser_idx = ser_base.GetSeriesIndex();
                DataPointCollection2 ser_bvalueable = ser_base.GetDataPoints();

                for (int catidx = 0; catidx < lblcnt; catidx++)
                {
                    // On the back side, categories are walked from last to first.
                    int cat_spc = catidx;
                    if (back_side)
                    {
                        cat_spc = lblcnt - 1 - cat_spc;
                    }
                    // A reversed category axis reads the key from the mirrored index, so the slot
                    // is found from the point actually drawn.
                    int cati = int.Parse(cats[xvalue.IsReversed() ? lblcnt - 1 - cat_spc : cat_spc].ToString());
                    // The key is truncated to the axis base unit, then turned into a slot offset
                    // from lblstamp. A reversed axis mirrors it, e.g. with som 5, slot 1 becomes
                    // 3.
                    int valueInteger = ChartRenderer4.TruncateDatePart(cat, cati, A_1.IsDate1904());
                    int posInteger = ChartRenderer4.GetDateDifference(cat, valueInteger, lblstamp, A_1.IsDate1904());
                    if (xvalue.IsReversed())
                    {
                        posInteger = som - 1 - posInteger;
                    }
                    float base_value = totalwidth * posInteger;
                    // Half the gap is added so the body is centred in its slot. For left 0, slot
                    // 2, slot width 60 and gap 36, base_pos is 138.
                    float base_pos = A_1.GetPlotBounds().GetLeft() + base_value + gap_width / 2f;

                    int point_idx = cat_spc;
                    // The point index is mirrored for a reversed category axis, and the slot above
                    // comes from that point's date, mirrored.
                    if (xvalue.IsReversed())
                    {
                        point_idx = lblcnt - 1 - cat_spc;
                    }
                    DataPoint3 point = ser_bvalueable.GetAt(point_idx);
                    // Missing or empty points get no branch and no label.
                    if (point == null || point.IsEmpty())
                    {
                        continue;
                    }

                    //to get the height
                    double scaled = yvalue.ToScaleValue(point.GetValue());
                    // Height is (baseline - value) / range * value length. For baseline 0, value
                    // 50, range 0..100 and length 200, this gives -100. A reversed value axis
                    // negates it.
                    float height = (float)(A_3 - scaled) / (float)(maxvalue - minvalue) * A_1.GetPlotBounds().GetValueLength();
                    if (yvalue.IsReversed())
                    {
                        height = -height;
                    }

                    // DrawBranch and ComputeNodePosition get the same geometry, so the label
                    // anchor matches the drawn element. atr is cleared before each add, so
                    // PositionLabels sees one entry of {series index, point index, position} per
                    // call.
                    DrawBranch(A_0, point, A_1, A_2, height, base_pos, width_ratio, h, ser_idx + 1, list.Count);
                    PointF labelPos = ComputeNodePosition(A_1, A_2, height, base_pos, width_ratio, h, ser_idx + 1, list.Count);
                    atr.Clear();
                    atr.Add(new object[] { ser_idx, point_idx, labelPos });
                    PositionLabels(A_0, A_1, atr);
                }
            }
        }
        #endregion
        #region categories outside, series inside
        else if ((rotation >= 90 && rotation < 180) || (rotation >= 270 && rotation < 360))
        {
            // Here categories form the outer loop, and series run forward unless the back side or
            // a reversed series axis flips them.
            bool back_side = rotation >= 270 && rotation < 360;
            for (int catidx = 0; catidx < lblcnt; catidx++)
            {
                int cat_spc = catidx;
                if (back_side)
                {
                    cat_spc = lblcnt - 1 - cat_spc;
                }
                int cati = int.Parse(cats[xvalue.IsReversed() ? lblcnt - 1 - cat_spc : cat_spc].ToString());
                int valueInteger = ChartRenderer4.TruncateDatePart(cat, cati, A_1.IsDate1904());
                int posInteger = ChartRenderer4.GetDateDifference(cat, valueInteger, lblstamp, A_1.IsDate1904());
                if (xvalue.IsReversed())
                {
                    posInteger = som - 1 - posInteger;
                }
                float base_value = totalwidth * posInteger;
                float base_pos = A_1.GetPlotBounds().GetLeft() + base_value + gap_width / 2f;

                for (int i = 0; i < list.Count; i++)//draw each ser
                {
                    int ser_spc = i;
                    if (back_side)
                    {
                        ser_spc = list.Count - 1 - ser_spc;
                    }
                    if (format.IsReversed())
                    {
                        ser_spc = list.Count - 1 - ser_spc;
                    }
                    ChartModel3 ser_base = (ChartModel3)list[ser_spc];
                    int ser_idx = ser_base.GetSeriesIndex();
                    DataPointCollection2 ser_bvalueable = ser_base.GetDataPoints();

                    int point_idx = cat_spc;
                    if (xvalue.IsReversed())
                    {
                        point_idx = lblcnt - 1 - cat_spc;
                    }
                    DataPoint3 point = ser_bvalueable.GetAt(point_idx);
                    if (point == null || point.IsEmpty())
                    {
                        continue;
                    }

                    //to get the height
                    double scaled = yvalue.ToScaleValue(point.GetValue());
                    float height = (float)(A_3 - scaled) / (float)(maxvalue - minvalue) * A_1.GetPlotBounds().GetValueLength();
                    if (yvalue.IsReversed())
                    {
                        height = -height;
                    }

                    DrawBranch(A_0, point, A_1, A_2, height, base_pos, width_ratio, h, ser_idx + 1, list.Count);
                    PointF labelPos = ComputeNodePosition(A_1, A_2, height, base_pos, width_ratio, h, ser_idx + 1, list.Count);
                    atr.Clear();
                    atr.Add(new object[] { ser_idx, point_idx, labelPos });
                    PositionLabels(A_0, A_1, atr);
                }
            }
        }
        #endregion
    }

    /// <summary>
    /// A_4 is the number of categories in each row. Radial category labels send the whole layout to
    /// PlaceItemsAlongArc, and none of the code below runs.
    /// </summary>
    internal static void LayoutSeriesRow(RenderContext2 A_0, ChartModel4 A_1, float A_2, double A_3, int A_4)
    {
        SeriesCollection ser = A_1.GetSeriesCollection();
        ChartSeries2 yvalue = A_1.GetValueAxis();
        ChartSeries2 xvalue = A_1.GetCategoryAxis();

        if (xvalue.GetLabelPosition() == LabelPosition2.Radial)
        {
            PlaceItemsAlongArc(A_0, A_1, A_2, A_3);
            return;
        }

        float depth_ratio = A_1.GetDepthPercent() / 100f;
        float depth_gap = A_1.GetGapDepth() / 100f;
        ArrayList atr = new ArrayList();

        double maxvalue = yvalue.IsLogScale() ? MathHelper.ToLog10(yvalue.GetMaximum()) : yvalue.GetMaximum();
        double minvalue = yvalue.IsLogScale() ? MathHelper.ToLog10(yvalue.GetMinimum()) : yvalue.GetMinimum();
        A_3 = yvalue.IsLogScale() ? MathHelper.ToLog10(A_3) : A_3;

        // When points sit between ticks there are A_4 slots and each point sits at a slot centre.
        // Otherwise there are A_4-1 intervals with points on the edges, e.g. 5 categories over 200
        // gives 40-wide slots centred at 20, 60 and so on, or 50-wide intervals with points at 0,
        // 50 up to 200. A single category would give 0 intervals, so it is raised to 1 to keep the
        // division valid.
        bool between = xvalue.IsCrossBetween() || A_1.IsBetweenCategories();
        int som;
        if (between)
        {
            som = A_4;
        }
        else
        {
            som = A_4 - 1;
            if (som == 0)
            {
                som = 1;
            }
        }

        float totalwidth = A_1.GetPlotBounds().GetCategoryLength() / som;
        float h = totalwidth * depth_ratio / (1f + depth_gap);
        // segments holds one row: a {point, PointF[] from BuildDepthPoints} entry per category, or
        // null where a point is missing.
        ArrayList segments = new ArrayList();
        IList list = ser.GetSeriesList();
        double rotation = A_1.GetRotation();

        #region series outside, categories inside
        // In both branches categories form the inner loop, so a whole series row is built before
        // it is drawn. Only the order of series differs between the branches.
        if ((rotation >= 0 && rotation < 90) || (rotation >= 180 && rotation < 270))
        {
            bool back_side = rotation >= 180 && rotation < 270;
            for (int i = 0; i < list.Count; i++)
            {
                // Series start from the last one. The back-side and reversed-axis flips each
                // mirror the index once more, as in LayoutSlices.
                int ser_spc = list.Count - 1 - i;
                if (back_side)
                {
                    ser_spc = list.Count - 1 - ser_spc;
                }
                if (A_1.GetSeriesAxis().IsReversed())
                {
                    ser_spc = list.Count - 1 - ser_spc;
                }
                ChartModel3 ser_base = (ChartModel3)list[ser_spc];
                int ser_idx = ser_base.GetSeriesIndex();
                DataPointCollection2 ser_bvalueable = ser_base.GetDataPoints();

                for (int catidx = 0; catidx < A_4; catidx++)
                {
                    int cat_spc = catidx;
                    if (back_side)
                    {
                        cat_spc = A_4 - 1 - cat_spc;
                    }
                    // Slot positions here are even steps with no date arithmetic, plus half a slot
                    // when points sit between ticks.
                    float base_pos = A_1.GetPlotBounds().GetLeft() + totalwidth * cat_spc;
                    if (between)
                    {
                        base_pos += totalwidth / 2f;
                    }

                    int point_idx = cat_spc;
                    // A reversed category axis reads the point from the mirrored index, while the
                    // slot position stays as walked.
                    if (xvalue.IsReversed())
                    {
                        point_idx = A_4 - 1 - cat_spc;
                    }
                    DataPoint3 point = ser_bvalueable.GetAt(point_idx);
                    if (point == null || point.IsEmpty())
                    {
                        // A null entry marks a break in this series' row, so DrawSegments does not
                        // join across a missing point. The inside-series branch below does the same.
                        segments.Add(null);
                        continue;
                    }

                    double scaled = yvalue.ToScaleValue(point.GetValue());
                    float height = (float)(A_3 - scaled) / (float)(maxvalue - minvalue) * A_1.GetPlotBounds().GetValueLength();
                    if (yvalue.IsReversed())
                    {
                        height = -height;
                    }

                    object[] segment = new object[2];
                    segment[0] = point;
                    segment[1] = BuildDepthPoints(A_0, A_1, A_2, height, base_pos, h, ser_idx + 1, list.Count);
                    segments.Add(segment);

                    // The label is anchored at depth point 0 when rotation is below 90 or at least
                    // 270, and at point 1 otherwise, e.g. rotation 200 uses point 1.
                    int corner = (rotation < 90 || rotation >= 270) ? 0 : 1;
                    atr.Add(new object[] { ser_idx, point_idx, ((PointF[])segment[1])[corner] });
                }

                // Each row is drawn and then cleared before the next series, so one row is never
                // joined to another. That row's labels are placed after it.
                DrawSegments(A_0, A_1, segments);
                segments.Clear();
                PositionLabels(A_0, A_1, atr);
                atr.Clear();
            }
        }
        #endregion
        #region series inside, categories inside the series
        else if ((rotation >= 90 && rotation < 180) || (rotation >= 270 && rotation < 360))
        {
            // Series start in forward order here, before the back-side and reversed-axis flips.
            bool back_side = rotation >= 270 && rotation < 360;
            for (int i = 0; i < list.Count; i++)
            {
                int ser_spc = i;
                if (back_side)
                {
                    ser_spc = list.Count - 1 - ser_spc;
                }
                if (A_1.GetSeriesAxis().IsReversed())
                {
                    ser_spc = list.Count - 1 - ser_spc;
                }
                ChartModel3 ser_base = (ChartModel3)list[ser_spc];
                int ser_idx = ser_base.GetSeriesIndex();
                DataPointCollection2 ser_bvalueable = ser_base.GetDataPoints();

                for (int catidx = 0; catidx < A_4; catidx++)
                {
                    int cat_spc = catidx;
                    if (back_side)
                    {
                        cat_spc = A_4 - 1 - cat_spc;
                    }
                    float base_pos = A_1.GetPlotBounds().GetLeft() + totalwidth * cat_spc;
                    if (between)
                    {
                        base_pos += totalwidth / 2f;
                    }

                    int point_idx = cat_spc;
                    if (xvalue.IsReversed())
                    {
                        point_idx = A_4 - 1 - cat_spc;
                    }
                    DataPoint3 point = ser_bvalueable.GetAt(point_idx);
                    if (point == null || point.IsEmpty())
                    {
                        segments.Add(null);
                        continue;
                    }

                    double scaled = yvalue.ToScaleValue(point.GetValue());
                    float height = (float)(A_3 - scaled) / (float)(maxvalue - minvalue) * A_1.GetPlotBounds().GetValueLength();
                    if (yvalue.IsReversed())
                    {
                        height = -height;
                    }

                    object[] segment = new object[2];
                    segment[0] = point;
                    segment[1] = BuildDepthPoints(A_0, A_1, A_2, height, base_pos, h, ser_idx + 1, list.Count);
                    segments.Add(segment);

                    // In this branch the corner is 1 for [90,180) and 0 for [270,360).
                    int corner = (rotation < 90 || rotation >= 270) ? 0 : 1;
                    atr.Add(new object[] { ser_idx, point_idx, ((PointF[])segment[1])[corner] });
                }

                // Drawing, clearing and label placement happen once per series, as in the first
                // branch.
                DrawSegments(A_0, A_1, segments);
                segments.Clear();
                PositionLabels(A_0, A_1, atr);
                atr.Clear();
            }
        }
        #endregion
    }
}
