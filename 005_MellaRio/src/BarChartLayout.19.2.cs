/*
 * Computes the projected outline points of a chart bar and draws them, plus filled bands between
 * consecutive point pairs. PlotSlicePoints builds an eight-corner box whose top face is scaled by
 * rate and hands it to RenderCube. CollectSidePoints samples a rounded outline and its rate-scaled
 * copy and hands both to DrawSliceOutlines. Both derive their lateral offset and corner index the
 * same way from index, count and the axis flag, then convert each level into a distance from the
 * baseline for GetCornerPoint. DrawPolygonSequence walks a list of point pairs and calls
 * FillBandPolygon for each adjacent non-null pair, and FillBandPolygon picks a fill variant from a
 * chart angle value.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

internal partial struct BarChartLayout
{
    /// <summary>
    /// Fills corners[0..3] with the bottom face at levels start and start + length, and
    /// corners[4..7] with the top face, shifted by verticalShift and scaled around the same centre
    /// by rate.
    /// </summary>
    private static void PlotSlicePoints(RenderContext context, DataPoint3 dataPoint, ChartModel chart, float depth, float verticalShift, float start, float length, float width, int index, int count, float rate)
    {
        float barWidth = width * chart.__n5f9c4ab08cac7457e9111a30() / 100f;
        PointF[] corners = new PointF[8];
        float baseline = chart.agdn().hmg();
        AxisScale axis = chart.agdl();
        float lower = start;
        // With start 0, length 40 and rate 0.5, the bottom spans levels 0 to 40 and the top spans
        // 10 to 30, because upper later grows by length * rate.
        float upper = start + length * (1f - rate) / 2f;
        float step = chart.agdn().hmd() / count;
        float middle = count / 2f;
        if (axis.__n2c624232cdd221771294dfbb())
        {
            index = count + 1 - index;
        }
        bool reversed = false;
        // With count 4, middle is 2, so indexes 1 and 2 mirror to the negative side and 3 and 4 do
        // not. When the axis flag is set, index is mirrored above instead, and reversed stays
        // false.
        if (index <= middle && !axis.__n2c624232cdd221771294dfbb())
        {
            reversed = true;
        }
        // The offset is doubled, as distance is below. Reversed bars negate it and switch to
        // corners 0 and 1, so their width grows away from the centre.
        float offset = ((index - middle) * step - barWidth / 2f - width) * 2f;
        int belowCorner;
        int aboveCorner;
        if (reversed)
        {
            offset = -offset;
            belowCorner = 0;
            aboveCorner = 1;
        }
        else
        {
            belowCorner = 3;
            aboveCorner = 2;
        }
        // Corners are paired as 0 with 3 and 1 with 2 on the bottom, and 4 with 7 and 5 with 6 on
        // the top. gap becomes 1 after the first pass to produce that order.
        int gap = 3;
        for (int row = 0; row < 2; row++)
        {
            float distance;
            int cornerIndex;
            // A level on or below the baseline uses the below corner and a level above it uses the
            // above corner. Distance is always the doubled absolute gap, so it is never negative.
            if (lower <= baseline)
            {
                distance = 2f * (baseline - lower);
                cornerIndex = belowCorner;
            }
            else
            {
                distance = 2f * (lower - baseline);
                cornerIndex = aboveCorner;
            }
            corners[row] = GetCornerPoint(chart, depth, distance, offset, cornerIndex);
            offset = reversed ? offset - width * 2f : offset + width * 2f;
            corners[row + gap] = GetCornerPoint(chart, depth, distance, offset, cornerIndex);

            // The offset is reset because the step above advanced it for the bottom face, and the
            // top face must start again from the bar's base offset.
            offset = ((index - middle) * step - barWidth / 2f - width) * 2f;
            if (reversed)
            {
                offset = -offset;
            }
            if (upper <= baseline)
            {
                distance = 2f * (baseline - upper);
                cornerIndex = belowCorner;
            }
            else
            {
                distance = 2f * (upper - baseline);
                cornerIndex = aboveCorner;
            }
            // AdjustValueByDirection moves the top edge inward by width * (1 - rate). Together
            // with the rate-scaled advance, the top face keeps the bottom face's centre at offset
            // + width.
            PointF cornerPoint = GetCornerPoint(chart, depth, distance, AdjustValueByDirection(offset, reversed, width, rate), cornerIndex);
            corners[row + 4].X = cornerPoint.X;
            corners[row + 4].Y = cornerPoint.Y + verticalShift;
            // The far upper corner advances by width * 2 scaled by rate, so the upper face narrows
            // with rate instead of collapsing to an edge.
            if (rate != 0f)
            {
                offset = reversed ? offset - width * 2f * rate : offset + width * 2f * rate;
            }
            cornerPoint = GetCornerPoint(chart, depth, distance, AdjustValueByDirection(offset, reversed, width, rate), cornerIndex);
            corners[row + gap + 4].X = cornerPoint.X;
            corners[row + gap + 4].Y = cornerPoint.Y + verticalShift;

            // The second pass takes the far level of each face: bottom at start + length and top
            // at upper + length * rate.
            gap = 1;
            lower += length;
            upper += length * rate;
            offset = ((index - middle) * step - barWidth / 2f - width) * 2f;
            if (reversed)
            {
                offset = -offset;
            }
        }
        RenderCube(context, chart, dataPoint, corners, verticalShift);
    }

    /// <summary>
    /// Samples a rounded outline from 0 to 180 degrees and mirrors it into keys 180 to 360. It
    /// stores it once at full size in fullPoints and once scaled by rate and shifted by
    /// verticalShift in scaledPoints, both keyed by whole degree.
    /// </summary>
    private static void CollectSidePoints(RenderContext context, DataPoint3 dataPoint, ChartModel chart, float depth, float verticalShift, float start, float length, float width, int index, int count, float rate)
    {
        float baseline = chart.agdn().hmg();
        Hashtable fullPoints = new Hashtable();
        Hashtable scaledPoints = new Hashtable();
        float center = start + length / 2f;
        float barWidth = width * chart.__n5f9c4ab08cac7457e9111a30() / 100f;
        AxisScale axis = chart.agdl();
        float step = chart.agdn().hmd() / count;
        float middle = count / 2f;
        if (axis.__n2c624232cdd221771294dfbb())
        {
            index = count + 1 - index;
        }
        bool reversed = false;
        if (index <= middle && !axis.__n2c624232cdd221771294dfbb())
        {
            reversed = true;
        }
        // Unlike PlotSlicePoints, only half the width is subtracted here, so the offset marks the
        // outline's centre line and sine spreads to both sides of it.
        float offset = ((index - middle) * step - barWidth / 2f - width / 2f) * 2f;
        int belowCorner;
        int aboveCorner;
        if (reversed)
        {
            offset = -offset;
            belowCorner = 0;
            aboveCorner = 1;
        }
        else
        {
            belowCorner = 3;
            aboveCorner = 2;
        }
        for (int angle = 0; angle <= 180; angle++)
        {
            double radians = angle * Math.PI / 180d;
            float sine = (float)(width * Math.Sin(radians));
            // Cosine runs the level from center + length/2 at 0 degrees down to center - length/2
            // at 180 degrees. Sine, which is never negative in this range, supplies the lateral
            // spread.
            float level = (float)(center + length / 2f * Math.Cos(radians));
            float distance;
            int cornerIndex;
            if (level <= baseline)
            {
                distance = 2f * (baseline - level);
                cornerIndex = belowCorner;
            }
            else
            {
                distance = 2f * (level - baseline);
                cornerIndex = aboveCorner;
            }
            // Hashtable.Add throws on a repeated key. At 180 degrees, key 360 - 180 is added first
            // and the key 180 step is skipped, leaving 361 keys from 0 to 360.
            if (!fullPoints.ContainsKey(360 - angle))
            {
                fullPoints.Add(360 - angle, GetCornerPoint(chart, depth, distance, ResolveAngleOffset(360 - angle, reversed, offset, sine), cornerIndex));
            }
            if (!fullPoints.ContainsKey(angle))
            {
                fullPoints.Add(angle, GetCornerPoint(chart, depth, distance, ResolveAngleOffset(angle, reversed, offset, sine), cornerIndex));
            }

            // The inner outline uses the same centre with both radii multiplied by rate, so a rate
            // of 0 shrinks it to a single point.
            level = (float)(center + length / 2f * rate * Math.Cos(radians));
            sine = (float)(width * rate * Math.Sin(radians));
            if (level <= baseline)
            {
                distance = 2f * (baseline - level);
                cornerIndex = belowCorner;
            }
            else
            {
                distance = 2f * (level - baseline);
                cornerIndex = aboveCorner;
            }
            if (!scaledPoints.ContainsKey(360 - angle))
            {
                PointF mirrored = GetCornerPoint(chart, depth, distance, ResolveAngleOffset(360 - angle, reversed, offset, sine), cornerIndex);
                mirrored.Y += verticalShift;
                scaledPoints.Add(360 - angle, mirrored);
            }
            if (!scaledPoints.ContainsKey(angle))
            {
                PointF current = GetCornerPoint(chart, depth, distance, ResolveAngleOffset(angle, reversed, offset, sine), cornerIndex);
                current.Y += verticalShift;
                scaledPoints.Add(angle, current);
            }
        }
        DrawSliceOutlines(context, dataPoint, fullPoints, scaledPoints, verticalShift);
    }

    /// <summary>
    /// Keys above 180 lie on the mirrored side, so the sign of delta flips there. Reversed bars
    /// flip the sign again, matching their negated offset.
    /// </summary>
    private static float ResolveAngleOffset(int angle, bool reversed, float offset, float delta)
    {
        if (reversed)
        {
            if (angle > 180)
            {
                return offset + delta;
            }
            return offset - delta;
        }
        if (angle > 180)
        {
            return offset - delta;
        }
        return offset + delta;
    }

    /// <summary>
    /// Moves value inward by width * (1 - rate): negative for reversed bars and positive otherwise.
    /// A rate of 1 leaves it unchanged.
    /// </summary>
    private static float AdjustValueByDirection(float value, bool reversed, float width, float rate)
    {
        if (reversed)
        {
            value -= width * (1f - rate);
        }
        else
        {
            value += width * (1f - rate);
        }
        return value;
    }

    /// <summary>
    /// Each non-null item is an object[] of a DataPoint3 and a PointF[]. A null item breaks the
    /// chain, so no band joins the points on either side of it.
    /// </summary>
    private static void DrawPolygonSequence(RenderContext context, ChartModel chart, IList items)
    {
        if (items.Count <= 1)
        {
            return;
        }
        PointF[] previous = null;
        // Finds the first non-null item to seed previous. Its data point is never drawn; each
        // later band uses the data point of its upper item.
        int first = 0;
        while (first < items.Count)
        {
            if (items[first] != null)
            {
                object[] entry = (object[])items[first];
                previous = (PointF[])entry[1];
                first++;
                break;
            }
            first++;
        }
        for (int position = first; position < items.Count; position++)
        {
            if (items[position] == null)
            {
                previous = null;
                continue;
            }
            object[] item = (object[])items[position];
            DataPoint3 dataPoint = (DataPoint3)item[0];
            PointF[] current = (PointF[])item[1];
            FillBandPolygon(context, chart, dataPoint, previous, current);
            previous = current;
        }
    }

    /// <summary>
    /// Draws a quadrilateral from lower[0] to upper[0] to upper[1] to lower[1] and outlines its
    /// four edges. It returns without drawing when any argument is null.
    /// </summary>
    private static void FillBandPolygon(RenderContext context, ChartModel chart, DataPoint3 dataPoint, PointF[] lower, PointF[] upper)
    {
        if (lower == null || upper == null || dataPoint == null)
        {
            return;
        }
        GradientSettings gradient = dataPoint.xki();
        GraphicsPath path = new GraphicsPath();
        PointF[] polygon = new PointF[4];
        polygon[0] = lower[0];
        polygon[1] = upper[0];
        polygon[2] = upper[1];
        polygon[3] = lower[1];
        path.AddPolygon(polygon);
        path.CloseAllFigures();
        Brush brush = null;
        Pen pen = GraphicsHelper.xir(dataPoint.xkj());
        try
        {
            bool shaded = false;
            // At 0 or 360 the band is shaded when upper[1] sits lower on screen than upper[0], and
            // 180 inverts this test. At 90 or 270 the test compares upper[0] with lower[0].
            if (chart.__nc2356069e9d1e79ca9243781() == 0 || chart.__nc2356069e9d1e79ca9243781() == 360 || chart.__nc2356069e9d1e79ca9243781() == 180)
            {
                bool flat = chart.__nc2356069e9d1e79ca9243781() == 0 || chart.__nc2356069e9d1e79ca9243781() == 360;
                if (upper[1].Y > upper[0].Y)
                {
                    shaded = flat;
                }
                else
                {
                    shaded = !flat;
                }
            }
            else if (chart.__nc2356069e9d1e79ca9243781() == 90 || chart.__nc2356069e9d1e79ca9243781() == 270)
            {
                shaded = !(upper[0].Y > lower[0].Y);
            }
            else if (lower[1].X != upper[1].X && lower[1].Y != upper[1].Y)
            {
                // Y values are negated so the line through lower[1] and upper[1] uses
                // upward-positive coordinates. For lower[1] = (0,10) and upper[1] = (10,0), slope
                // is 1 and intercept is -10. Then upper[0] = (5,0) gives edge 0 against projected
                // -5. Bands sharing an X or Y at index 1 stay unshaded, which also avoids a zero
                // divisor.
                float origin = 0f;
                float slope = (origin - lower[1].Y - (origin - upper[1].Y)) / (lower[1].X - upper[1].X);
                float intercept = origin - upper[1].Y - slope * upper[1].X;
                float edge = origin - upper[0].Y;
                float projected = slope * upper[0].X + intercept;
                // Angles between 90 and 270 reverse the comparison used for the other angles,
                // mirroring the 0 versus 180 rule above.
                if ((chart.__nc2356069e9d1e79ca9243781() > 0 && chart.__nc2356069e9d1e79ca9243781() < 90)
                    || (chart.__nc2356069e9d1e79ca9243781() > 270 && chart.__nc2356069e9d1e79ca9243781() < 360))
                {
                    shaded = edge > projected;
                }
                else if (chart.__nc2356069e9d1e79ca9243781() > 90 && chart.__nc2356069e9d1e79ca9243781() < 270)
                {
                    shaded = edge < projected;
                }
            }
            // Shaded bands pass an extra 0.6666667 factor to the brush factory, and the fill and
            // edges are drawn with the same path.
            if (shaded)
            {
                brush = BrushFactory.uez(gradient, PathConverter.actr(path), 0.6666667f);
            }
            else
            {
                brush = BrushFactory.uez(gradient, PathConverter.actr(path));
            }
            context.__n5feceb66ffc86f38d952786c(brush, path);
            context.__n5feceb66ffc86f38d952786c(pen, lower[0], upper[0]);
            context.__n5feceb66ffc86f38d952786c(pen, upper[0], upper[1]);
            context.__n5feceb66ffc86f38d952786c(pen, upper[1], lower[1]);
            context.__n5feceb66ffc86f38d952786c(pen, lower[1], lower[0]);
            if (brush != null)
            {
                brush.Dispose();
            }
        }
        finally
        {
            // The pen is released in the finally block even if drawing throws.
            if (pen != null)
            {
                pen.Dispose();
            }
        }
    }
}
