/*
 * Lays out banded chart shapes as closed polygons and records where each value label should sit.
 * LayoutBranches pairs a row of points with the row before it, or with a fixed baseline
 * coordinate, to build a filled band. LayoutLevels splits an axis span into equal slots and
 * computes an inner and outer arc for each data point. It then hands each series' arcs to
 * SubdivideCurves and its labels to ChartLayout2.LayoutBoxes. The buffer and label lists are
 * reused across series and cleared after each one, so every series is passed only its own entries.
 */
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;

internal partial struct BezierOutline
{
    private static void LayoutBranches(RenderContext3 shape, IList data, IList supportingArray, float spaceBetweenR0LineAndSoloPoint, bool adjusted,
        AxisOwner soloPointLine, ArrayList soloLinesEndPointsInfo, AxisScale2 soloPointLineStyle)
    {
        for (int n = supportingArray.Count - 1; n < supportingArray.Count; n++)
        {
            // Each entry of supportingArray is an ArrayList of PointF, and data must have an item
            // at the same index.
            ArrayList pair = (ArrayList)supportingArray[n];
            ChartSeries2 item = (ChartSeries2)data[n];
            ArrayList pairSupporting = null;
            // The previous row becomes this band's lower edge, so the previous row needs at least
            // as many points as this one.
            if (n > 0)
            {
                pairSupporting = (ArrayList)supportingArray[n - 1];
            }
            if (pair.Count < 2)
            {
                continue;
            }

            PointF point = (PointF)pair[0];
            item.avkf().__n5feceb66ffc86f38d952786c(point.X, point.Y, point.X, spaceBetweenR0LineAndSoloPoint);
            // The polygon walks the upper row forward and the lower row backward. With 3 points,
            // j=0 fills slots 0 and 5, and j=2 fills slots 2 and 3, which closes the outline.
            PointF[] points = new PointF[2 * pair.Count];
            for (int j = 0; j < pair.Count; j++)
            {
                PointF r1 = (PointF)pair[j];
                points[j] = r1;
                if (pairSupporting != null)
                {
                    points[points.Length - 1 - j] = (PointF)pairSupporting[j];
                }
                else
                {
                    points[points.Length - 1 - j] = new PointF(r1.X, spaceBetweenR0LineAndSoloPoint);
                }

                object[] data1 = new object[4];
                data1[0] = item.avkt();
                data1[1] = j;
                // The label anchor sits halfway between the upper point and its lower partner at
                // the same X.
                data1[2] = new PointF(r1.X, (r1.Y + points[points.Length - 1 - j].Y) / 2f);
                data1[3] = soloPointLineStyle;
                soloLinesEndPointsInfo.Add(data1);
            }

            GraphicsPath fillPath = new GraphicsPath();
            fillPath.AddPolygon(points);
            item.avkg().__n5feceb66ffc86f38d952786c(fillPath);
            item.avkf().__n5feceb66ffc86f38d952786c(fillPath);
        }

        if (!adjusted)
        {
            return;
        }
        for (int i = 0; i < supportingArray.Count; i++)
        {
            ArrayList list = (ArrayList)supportingArray[i];
            // The first and last points are skipped, so only interior points get a vertical line
            // down to the baseline.
            for (int k = 1; k < list.Count - 1; k++)
            {
                PointF point1 = (PointF)list[k];
                soloPointLine.__n5feceb66ffc86f38d952786c(point1.X, point1.Y, point1.X, spaceBetweenR0LineAndSoloPoint);
            }
        }
    }

    internal static void LayoutLevels(RenderContext3 shape, ChartModel style, float baseExtremityPos, double foregroundNumDataPos, int foregroundNumDataCount)
    {
        if (foregroundNumDataCount < 2)
        {
            return;
        }
        ChartBuilder builder = style.aggy();
        int _ = builder.Count;

        AxisScale2 items = style.agha();
        AxisScale2 direction = style.__n6b51d431df5d7f141cbececc();
        if (direction.__n4e07408562bedb8b60ce05c1() == LabelPosition.Outside)
        {
            // Outside label positions are handled entirely by BuildSegments.
            BuildSegments(shape, style, baseExtremityPos, foregroundNumDataPos);
            return;
        }

        // Both settings are percentages, so 80 becomes 0.8.
        float depthRatio = style.__n535fa30d7e25dd8a49f15367() / 100f;
        float gapRatio = style.__nc2356069e9d1e79ca9243781() / 100f;
        ArrayList labels = new ArrayList();
        bool centered = direction.__n5feceb66ffc86f38d952786c() || style.__n624b60c58c9d8bfb6ff1886c();
        int slotCount;
        if (centered)
        {
            slotCount = foregroundNumDataCount;
        }
        else
        {
            slotCount = foregroundNumDataCount - 1;
            if (slotCount == 0)
            {
                slotCount = 1;
            }
        }

        // Centered layouts give each point its own slot, and the others place points on slot
        // boundaries. For example, a span of 300 with 4 points gives a step of 100 when not
        // centered. A depth of 80% and a gap of 25% then give a width of 100*0.8/1.25 = 64.
        float step = style.aghe().agel() / slotCount;
        float width = step * depthRatio / (1f + gapRatio);
        ArrayList buffer = new ArrayList();
        IList seriesList = builder.avlz();

        var rotation = style.__n785f3ec7eb32f30b90cd0fcf();
        // Any rotation in [0, 360) falls into exactly one of these two groups. Values outside that
        // range fail both, and the method returns without drawing.
        bool evenQuadrant = (rotation >= 0 && rotation < 90) || (rotation >= 180 && rotation < 270);
        bool oddQuadrant = (rotation >= 90 && rotation < 180) || (rotation >= 270 && rotation < 360);
        if (!evenQuadrant && !oddQuadrant)
        {
            return;
        }
        bool reverseSeries = rotation < 90 || rotation >= 270;
        bool reverseSlots = rotation >= 180;
        // Selects which end of the arc point arrays the label anchor is taken from.
        int edge = rotation < 90 || rotation >= 270 ? 0 : 1;

        for (int n = 0; n < seriesList.Count; n++)
        {
            int index = reverseSeries ? seriesList.Count - 1 - n : n;
            // This flag flips the order a second time, so together with reverseSeries it can
            // restore forward order.
            if (style.aghc().__n2c624232cdd221771294dfbb())
            {
                index = seriesList.Count - 1 - index;
            }

            ChartSeries2 series = (ChartSeries2)seriesList[index];
            int seriesIndex = series.avkt();
            DataPointCollection2 points = series.avkj();
            DataPoint lastPoint = null;

            for (int k = 0; k < foregroundNumDataCount; k++)
            {
                int slot = reverseSlots ? foregroundNumDataCount - 1 - k : k;
                float offset = step * slot;
                offset = style.aghe().ageh() + offset;
                if (centered)
                {
                    // Centered layouts shift by half a step to reach the middle of the slot.
                    offset += step / 2f;
                }

                int pointIndex = direction.__n2c624232cdd221771294dfbb() ? foregroundNumDataCount - 1 - slot : slot;
                DataPoint point = points.aeoa(pointIndex);
                double baseValue = 0d;
                // A null point, or one that reports true here, keeps a base of 0 and so sweeps the
                // full distance, in every quadrant.
                if (point != null && !point.__n5feceb66ffc86f38d952786c())
                {
                    baseValue = point.__n3fdba35f04dc8c462986c992();
                }
                bool visible = point != null && !point.__n5feceb66ffc86f38d952786c();
                if (visible)
                {
                    lastPoint = point;
                }

                // Scales the distance from the base value by the range of the two values read from
                // items. For example, (100-40)/200*360 gives 108.
                float sweep = (float)(foregroundNumDataPos - baseValue)
                    / (float)(items.__nb17ef6d19c7a5b1ee83b907c() - items.__nf5ca38f748a1d6eaf726b8a4())
                    * style.aghe().agen();
                if (items.__n2c624232cdd221771294dfbb())
                {
                    sweep = -sweep;
                }

                // The inner arc has zero sweep and the outer arc has the full sweep. Both are
                // added, so each slot puts two arrays into the buffer.
                PointF[] inner = ChartLayout2.ComputeArcPoints(shape, style, baseExtremityPos, 0f, offset, width, seriesIndex + 1, seriesList.Count);
                buffer.Add(inner);
                PointF[] outer = ChartLayout2.ComputeArcPoints(shape, style, baseExtremityPos, sweep, offset, width, seriesIndex + 1, seriesList.Count);
                buffer.Add(outer);

                if (!visible)
                {
                    // A null follows the two arcs of a hidden point, so such a slot adds three
                    // entries and gets no label.
                    buffer.Add(null);
                    continue;
                }

                PointF labelPoint = new PointF(0f, 0f);
                labelPoint.X = (inner[edge].X + outer[edge].X) / 2f;
                labelPoint.Y = (inner[edge].Y + outer[edge].Y) / 2f;
                labels.Add(new object[3] { seriesIndex, pointIndex, labelPoint });
            }

            // lastPoint is the last visible point in slot order, or null if none were visible.
            SubdivideCurves(shape, style, lastPoint, buffer);
            buffer.Clear();
            ChartLayout2.LayoutBoxes(shape, style, labels);
            labels.Clear();
        }
    }
}
