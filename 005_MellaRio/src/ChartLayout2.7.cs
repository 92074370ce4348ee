/*
 * Works out screen points for 3D bars, cone- and cylinder-like solids and the side strips between
 * neighbouring points, then fills and outlines them. Each geometry routine follows the same steps.
 * It scales depth by the percentage from chart.__nd8c56203ee83804a082cb51e(), then compares a
 * value with chart.method_13().method_13() to pick a corner index and a doubled distance. It takes
 * a side offset from where the series index falls relative to half of seriesCount, and passes each
 * vertex through GetRotatedCorner. DrawSeriesByType routes a point to the eight-point face builder
 * or to the sampled circular builder. DrawSeriesChain joins consecutive point arrays through
 * DrawSegmentBetween, and the remaining helpers compute value ratios and signed sums.
 */
using System;
using System.Drawing;

internal partial struct ChartLayout2
{
    // Returns the 3d points according to the anglevalue of the graph.
    internal static System.Drawing.PointF[] CalculateBarEnds(
        IGraphicsCanvas canvas, ChartModel chart, float position, float offset, 
        float value, float depth, int seriesIndex, int seriesCount)
    {
        // Depth is treated as a percentage here: depth 20 with a factor of 50 gives depth3D 10.
        float depth3D = depth * chart.__nd8c56203ee83804a082cb51e() / 100f;
        System.Drawing.PointF[] result = new System.Drawing.PointF[2];
        float angle;
        float angleY;
        float height3D = chart.method_13().method_13();
        Axis range = chart.method_11();
        // The method_9() width is split evenly across the series. A seriesCount of zero gives an
        // infinite float rather than an exception.
        float subWidth = chart.method_13().method_9() / (float)seriesCount;
        float scale = seriesCount / 2f;
        // When the axis flag is set, the series order is mirrored, so with 4 series index 1
        // becomes 4 and index 4 becomes 1.
        if (range.__n7031245003a5041e8b66955c())
        {
            seriesIndex = seriesCount + 1 - seriesIndex;
        }
        // Because the flag is tested again, a set flag sends every series to the else branch, even
        // after mirroring. Otherwise the branch takes indices up to half the count, such as 1 and
        // 2 out of 4.
        if (seriesIndex <= scale && !range.__n7031245003a5041e8b66955c())
        {
            // Example: count 4, index 1, subWidth 10, depth3D 10, depth 20 gives ((2-1)*10 + 5 +
            // 20)*2 = 70, and the second end then uses 70 - 40 = 30.
            angleY = ((scale - seriesIndex) * subWidth + depth3D / 2 + depth) * 2;
            // A value at or below height3D uses corner 0 with angle 2*(height3D - value), and a
            // value above it uses corner 1. Both ends share the angle and differ only in angleY,
            // which moves by 2*depth.
            if (value <= height3D)
            {
                angle = 2 * (height3D - value);
                result[0] = GetRotatedCorner(chart, position + offset, angle, angleY, 0);
                angleY -= depth * 2;
                result[1] = GetRotatedCorner(chart, position + offset, angle, angleY, 0);
            }
            else
            {
                angle = 2 * (value - height3D);
                result[0] = GetRotatedCorner(chart, position + offset, angle, angleY, 1);
                angleY -= depth * 2;
                result[1] = GetRotatedCorner(chart, position + offset, angle, angleY, 1);
            }
        }
        else
        {
            // On this side the offset is the negated form of the other branch and angleY grows by
            // 2*depth for the second end. Corner 3 is used at or below height3D, and corner 2 is
            // used above it.
            angleY = ((seriesIndex - scale) * subWidth - depth3D / 2 - depth) * 2;
            if (value <= height3D)
            {
                angle = 2 * (height3D - value);
                result[0] = GetRotatedCorner(chart, position + offset, angle, angleY, 3);
                angleY += depth * 2;
                result[1] = GetRotatedCorner(chart, position + offset, angle, angleY, 3);
            }
            else
            {
                angle = 2 * (value - height3D);
                result[0] = GetRotatedCorner(chart, position + offset, angle, angleY, 2);
                angleY += depth * 2;
                result[1] = GetRotatedCorner(chart, position + offset, angle, angleY, 2);
            }
        }

        return result;
    }

    // Fills a surface in 3d form.
    private static void DrawSeriesByType(IGraphicsCanvas canvas, DataPoint2 point, 
        ChartModel chart, float position, float height, float start, 
        float size, float depth, int seriesIndex, int seriesCount)
    {
        // Value0 and Value3 pass topRatio 1, so the top face matches the base. Value1 and Value4
        // pass 0, which collapses the top to the middle of the span. Any other format draws
        // nothing.
        switch (point.method_1().method_0().__n593f09e4aca94914d567435b())
        {
            case ExportFormat.Value0:
                DrawRadialBarFaces(canvas, point, chart, position, height, 
                    start, size, depth, seriesIndex, seriesCount, 1);
                break;
            case ExportFormat.Value1:
                DrawRadialBarFaces(canvas, point, chart, position, height,
                    start, size, depth, seriesIndex, seriesCount, 0);
                break;
            case ExportFormat.Value3:
                DrawCircularSurface(canvas, point, chart, position, height,
                    start, size, depth, seriesIndex, seriesCount, 1);
                break;
            case ExportFormat.Value4:
                DrawCircularSurface(canvas, point, chart, position, height,
                    start, size, depth, seriesIndex, seriesCount, 0);
                break;
        }
    }

    /// <summary>
    /// Fills eight points: 0 to 3 go round the base and 4 to 7 go round the top in the same order.
    /// Indices 0 and 4 sit at start on the first angleY, 1 and 5 at start+size, 2 and 6 at
    /// start+size on the stepped angleY, and 3 and 7 at start on the stepped angleY.
    /// </summary>
    private static void DrawRadialBarFaces(IGraphicsCanvas canvas, DataPoint2 point,
    ChartModel chart, float position, float height, float start,
    float size, float depth, int seriesIndex, int seriesCount, float topRatio)
    {
        float depth3D = depth * chart.__nd8c56203ee83804a082cb51e() / 100f;
        System.Drawing.PointF[] result = new System.Drawing.PointF[8];
        float angle;
        float angleY;
        float height3D = chart.method_13().method_13();

        float point1 = start;
        // The top face is inset by half of its shrinkage. With size 40 and topRatio 0.5 it starts
        // 10 past start, and with topRatio 0 it starts at the midpoint.
        float point2 = start + size * (1 - topRatio) / 2f;

        Axis range = chart.method_11();
        float subWidth = chart.method_13().method_9() / (float)seriesCount;
        float scale = seriesCount / 2f;

        if (range.__n7031245003a5041e8b66955c())
        {
            seriesIndex = seriesCount + 1 - seriesIndex;
        }
        bool flag = false;

        if (seriesIndex <= scale && !range.__n7031245003a5041e8b66955c())
        {
            flag = true;
        }

        // Negating this when flag is set gives exactly the ((scale - seriesIndex)*subWidth +
        // depth3D/2 + depth)*2 offset that CalculateBarEnds uses for the lower half.
        angleY = ((seriesIndex - scale) * subWidth - depth3D / 2 - depth) * 2;

        int index, index2;
        if (flag)
        {
            angleY = -angleY;
            index = 0;
            index2 = 1;
        }
        else
        {
            index = 3;
            index2 = 2;
        }
        // num is the distance from slot i to its stepped partner. It is 3 on the first pass (0 and
        // 3) and 1 on the second (1 and 2), so the four base points stay in perimeter order.
        int num = 3;

        //结果point
        System.Drawing.PointF pointf = System.Drawing.PointF.Empty;
        for (int i = 0; i < 2; i++)
        {
            // Each point takes the same corner choice as CalculateBarEnds: the first index at or
            // below height3D and the second index above it.
            if (point1 <= height3D)
            {
                angle = 2 * (height3D - point1);
                result[i] = GetRotatedCorner(chart, position, angle, angleY, index);

                if (flag)
                {
                    angleY -= depth * 2;
                }
                else
                {
                    angleY += depth * 2;
                }
                result[i + num] = GetRotatedCorner(chart, position, angle, angleY, index);
            }
            else
            {
                angle = 2 * (point1 - height3D);
                result[i] = GetRotatedCorner(chart, position, angle, angleY, index2);

                if (flag)
                {
                    angleY -= depth * 2;
                }
                else
                {
                    angleY += depth * 2;
                }
                result[i + num] = GetRotatedCorner(chart, position, angle, angleY, index2);
            }

            //结果point2
            angleY = ((seriesIndex - scale) * subWidth - depth3D / 2 - depth) * 2;
            // angleY is reset because the base points above have already stepped it by 2*depth.
            if (flag)
                angleY = -angleY;

            if (point2 <= height3D)
            {
                angle = 2 * (height3D - point2);
                // AdjustOffsetForDirection moves the top inward by depth*(1 - topRatio). With
                // topRatio 0 and no step, both top points land midway between the two base angleY
                // values; with 1 they match the base.
                pointf = GetRotatedCorner(chart, position, angle, AdjustOffsetForDirection(angleY, flag, depth, topRatio), index);
                result[i + 4].X = pointf.X;
                // Height is added to Y after rotation, so the top face is a vertical screen shift
                // of the computed points.
                result[i + 4].Y = pointf.Y + height;

                // The second top point steps by 2*depth only when topRatio is exactly 1. Any other
                // ratio leaves both top points on the same angleY.
                if (topRatio == 1)
                {
                    if (flag)
                    {
                        angleY -= depth * 2;
                    }
                    else
                    {
                        angleY += depth * 2;
                    }
                }
                pointf = GetRotatedCorner(chart, position, angle, AdjustOffsetForDirection(angleY, flag, depth, topRatio), index);
                result[i + num + 4].X = pointf.X;
                result[i + num + 4].Y = pointf.Y + height;
            }
            else
            {
                angle = 2 * (point2 - height3D);
                pointf = GetRotatedCorner(chart, position, angle, AdjustOffsetForDirection(angleY, flag, depth, topRatio), index2);
                result[i + 4].X = pointf.X;
                result[i + 4].Y = pointf.Y + height;

                if (topRatio == 1)
                {
                    if (flag)
                    {
                        angleY -= depth * 2;
                    }
                    else
                    {
                        angleY += depth * 2;
                    }
                }
                pointf = GetRotatedCorner(chart, position, angle, AdjustOffsetForDirection(angleY, flag, depth, topRatio), index2);
                result[i + num + 4].X = pointf.X;
                result[i + num + 4].Y = pointf.Y + height;
            }

            // The second pass moves the base to start+size and the top to its own far edge,
            // size*topRatio further on. It then restores angleY so that pass starts from the
            // unstepped side.
            num = 1;
            point1 += size;
            point2 += size * topRatio;
            angleY = ((seriesIndex - scale) * subWidth - depth3D / 2 - depth) * 2;
            if (flag)
                angleY = -angleY;
        }
        // The eight points are passed in the order described above, with height forwarded as well.
        DrawPieSlice(canvas, chart, point, result, height);
    }

    /// <summary>
    /// Samples a circle at one-degree steps. i runs from 0 to 180, and each step fills key i and
    /// its mirror key 360-i, so each table ends with 361 keys (0 to 360). The first table holds the
    /// base ring and the second holds the top ring lifted by height.
    /// </summary>
    private static void DrawCircularSurface(IGraphicsCanvas canvas, DataPoint2 point,
    ChartModel chart, float position, float height, float start,
    float size, float depth, int seriesIndex, int seriesCount, float topRatio)
    {
        float angle;
        float height3D = chart.method_13().method_13();
        System.Collections.Hashtable hashtable = new System.Collections.Hashtable();
        System.Collections.Hashtable hashtable2 = new System.Collections.Hashtable();
        float num = start + size / 2;
        float depth3D = depth * chart.__nd8c56203ee83804a082cb51e() / 100;
        float angleY;

        Axis range = chart.method_11();
        float subWidth = chart.method_13().method_9() / (float)seriesCount;
        float scale = seriesCount / 2f;

        if (range.__n7031245003a5041e8b66955c())
        {
            seriesIndex = seriesCount + 1 - seriesIndex;
        }
        bool flag = false;

        if (seriesIndex <= scale && !range.__n7031245003a5041e8b66955c())
        {
            flag = true;
        }

        // Only depth/2 is subtracted here, versus depth in the bar builders. After doubling, this
        // puts the centre depth units inside the bar's 2*depth span, and the sine offset of up to
        // depth reaches both edges.
        angleY = ((seriesIndex - scale) * subWidth - depth3D / 2 - depth / 2) * 2;

        int index, index2;
        if (flag)
        {
            angleY = -angleY;
            index = 0;
            index2 = 1;
        }
        else
        {
            index = 3;
            index2 = 2;
        }
        for (int i = 0; i <= 180; i++)
        {
            // Converts degrees to radians.
            double num2 = (i * 3.141592653589793) / 180;

            //结果point
            //angle值 
            float num3 = (float)(depth * Math.Sin(num2));
            // The cosine walks the value axis from start+size at i=0, through the centre at 90, to
            // start at 180.
            float num4 = (float)(num + size / 2 * Math.Cos(num2));
            if (num4 <= height3D)
            {
                angle = 2 * (height3D - num4);
                // Hashtable.Add throws on a duplicate key, and at i=180 both 360-i and i equal
                // 180, so the second insert must be skipped. At i=0 the keys are 360 and 0, which
                // are distinct.
                if (!hashtable.ContainsKey(360 - i))
                {
                    hashtable.Add(360 - i, GetRotatedCorner(chart, position, angle, OffsetAngleForSide(360 - i, flag, angleY, num3), index));
                }
                if (!hashtable.ContainsKey(i))
                {
                    hashtable.Add(i, GetRotatedCorner(chart, position, angle, OffsetAngleForSide(i, flag, angleY, num3), index));
                }
            }
            else
            {
                angle = 2 * (num4 - height3D);
                if (!hashtable.ContainsKey(360 - i))
                {
                    hashtable.Add(360 - i, GetRotatedCorner(chart, position, angle, OffsetAngleForSide(360 - i, flag, angleY, num3), index2));
                }
                if (!hashtable.ContainsKey(i))
                {
                    hashtable.Add(i, GetRotatedCorner(chart, position, angle, OffsetAngleForSide(i, flag, angleY, num3), index2));
                }
            }

            //结果point2
            num4 = (float)(num + size / 2 * topRatio * Math.Cos(num2));
            // The top ring is scaled by topRatio. With 0, every sample collapses to the centre
            // with no side offset, which gives a single apex point.
            num3 = (float)(depth * topRatio * Math.Sin(num2));
            if (num4 <= height3D)
            {
                angle = 2 * (height3D - num4);
                if (!hashtable2.ContainsKey(360 - i))
                {
                    PointF pointF3 = GetRotatedCorner(chart, position, angle, OffsetAngleForSide(360 - i, flag, angleY, num3), index);
                    // Height is added after rotation, as in the bar builder.
                    pointF3.Y += height;
                    hashtable2.Add(360 - i, pointF3);
                }
                if (!hashtable2.ContainsKey(i))
                {
                    PointF pointF4 = GetRotatedCorner(chart, position, angle, OffsetAngleForSide(i, flag, angleY, num3), index);
                    pointF4.Y += height;
                    hashtable2.Add(i, pointF4);
                }
            }
            else
            {
                angle = 2 * (num4 - height3D);
                if (!hashtable2.ContainsKey(360 - i))
                {
                    PointF pointF5 = GetRotatedCorner(chart, position, angle, OffsetAngleForSide(360 - i, flag, angleY, num3), index2);
                    pointF5.Y += height;
                    hashtable2.Add(360 - i, pointF5);
                }
                if (!hashtable2.ContainsKey(i))
                {
                    PointF pointF6 = GetRotatedCorner(chart, position, angle, OffsetAngleForSide(i, flag, angleY, num3), index2);
                    pointF6.Y += height;
                    hashtable2.Add(i, pointF6);
                }
            }
        }
        DrawSurface(canvas, point, hashtable, hashtable2, height);
    }

    /// <summary>
    /// Keys 0 to 180 go to one side of baseValue and keys 181 to 360 go to the other, and reversed
    /// swaps the sides. Example: base 30, offset 5, not reversed, gives 35 for angle 90 and 25 for
    /// 270. At 0 and 180 the sine offset is about zero, so the halves meet.
    /// </summary>
    private static float OffsetAngleForSide(int angle, bool reversed, float baseValue, float offset)
    {
        if (reversed)
        {
            if (angle <= 180)
            {
                return baseValue - offset;
            }
            return baseValue + offset;
        }
        if (angle <= 180)
        {
            return baseValue + offset;
        }
        return baseValue - offset;
    }
    /// <summary>
    /// Shifts by depth*(1 - ratio) in the same direction that DrawRadialBarFaces steps angleY: down
    /// when reversed and up otherwise. Ratio 1 leaves the value as it is, and ratio 0 moves it a
    /// full depth.
    /// </summary>
    private static float AdjustOffsetForDirection(float value, bool reversed, float depth, float ratio)
    {
        if (reversed)
        {
            value -= depth * (1 - ratio);
        }
        else
        {
            value += depth * (1 - ratio);
        }
        return value;
    }

    // Fills the surface in 3d form(in the perspective sheet).
    private static void DrawSeriesChain(IGraphicsCanvas canvas, ChartModel chart, System.Collections.IList items)
    {
        // Each non-null item must be an object[] holding a DataPoint2 at 0 and a PointF[] at 1. A
        // list with fewer than two items draws nothing.
        if (items.Count > 1)
        {
            System.Drawing.PointF[] pointFArray = null;
            int index = 0;
            // This loop finds the first non-null item to start the chain, and leaves index just
            // past it.
            while (index < items.Count)
            {
                if (items[index] != null)
                {
                    pointFArray = (System.Drawing.PointF[])((object[])items[index])[1];
                    index++;
                    break;
                }
                index++;
            }
            while (index < items.Count)
            {
                if (items[index] != null)
                {
                    object[] objArray = (object[])items[index];
                    DataPoint2 dataPoint = (DataPoint2)objArray[0];
                    System.Drawing.PointF[] pointFArray2 = (System.Drawing.PointF[])objArray[1];
                    DrawSegmentBetween(canvas, chart, dataPoint, pointFArray, pointFArray2);
                    pointFArray = pointFArray2;
                }
                else
                {
                    // A null item breaks the chain. In [A, B, null, C, D], A-B and C-D are joined,
                    // and C is skipped because previous is null.
                    pointFArray = null;
                }
                index++;
            }
        }
    }

    /// <summary>
    /// Fills the quadrilateral previous[0], current[0], current[1], previous[1], so each array
    /// needs at least two points. A null array or point returns before anything is drawn.
    /// </summary>
    private static void DrawSegmentBetween(IGraphicsCanvas canvas, ChartModel chart, 
        DataPoint2 point, System.Drawing.PointF[] previous, 
        System.Drawing.PointF[] current)
    {
        if (previous == null || current == null || point == null)
        {
            return;
        }
        LegendLineSource fillformat = point.method_4();
        System.Drawing.Drawing2D.GraphicsPath path = 
            new System.Drawing.Drawing2D.GraphicsPath();
        path.AddPolygon(new System.Drawing.PointF[]
        {
                previous[0],
                current[0],
                current[1],
                previous[1]
        });

        path.CloseAllFigures();
        System.Drawing.Brush shadeBrush = null;
        using (System.Drawing.Pen pen = LineRenderer.smethod_5(point.method_5()))
        {
            // The brush depends on chart.__n9ddb966ab2d989ea7044e527(). At 0, 360 or 180 it
            // compares the two points of current. At 90 or 270 it compares current[0] with
            // previous[0]. Other values test a line, and 0 and 360 give the opposite choice from
            // 180.
            if ((chart.__n9ddb966ab2d989ea7044e527() == 0) || 
                (chart.__n9ddb966ab2d989ea7044e527() == 360) ||
                (chart.__n9ddb966ab2d989ea7044e527() == 180))
            {
                if (current[1].Y > current[0].Y)
                {
                    if ((chart.__n9ddb966ab2d989ea7044e527() == 0) || 
                        (chart.__n9ddb966ab2d989ea7044e527() == 360))
                    {
                        shadeBrush = BrushFactory2.smethod_3(fillformat, 
                            FontFamilyResolver.smethod_1(path), 0.6666667f);
                    }
                    else
                    {
                        shadeBrush = BrushFactory2.smethod_1(fillformat, 
                            FontFamilyResolver.smethod_1(path));
                    }
                }
                else if ((chart.__n9ddb966ab2d989ea7044e527() == 0) || 
                    (chart.__n9ddb966ab2d989ea7044e527() == 360))
                {
                    shadeBrush = BrushFactory2.smethod_1(fillformat, 
                        FontFamilyResolver.smethod_1(path));
                }
                else
                {
                    shadeBrush = BrushFactory2.smethod_3(fillformat, 
                        FontFamilyResolver.smethod_1(path), 0.6666667f);
                }
            }
            else if (((chart.__n9ddb966ab2d989ea7044e527() == 90) || 
                (chart.__n9ddb966ab2d989ea7044e527() == 270)))
            {
                if ((current[0].Y > previous[0].Y))
                {
                    shadeBrush = BrushFactory2.smethod_1(fillformat, 
                        FontFamilyResolver.smethod_1(path));
                }
                else
                {
                    shadeBrush = BrushFactory2.smethod_3(fillformat, 
                        FontFamilyResolver.smethod_1(path), 0.6666667f);
                }
            }
            else if ((previous[1].X != current[1].X) && (previous[1].Y != current[1].Y))
            {
                // Subtracting from num (zero) flips Y upward. num2 is the slope through
                // previous[1] and current[1], num3 is the intercept, and num4 and num5 compare
                // current[0] with the line. Example: (0,10) and (10,20) give slope -1 and
                // intercept -10; current[0] at (10,5) gives -5 against -20, so it lies above.
                float num = 0f;
                float num2 = ((num - previous[1].Y) - (num - current[1].Y)) / 
                    (previous[1].X - current[1].X);
                float num3 = ((num - current[1].Y) - (num2 * current[1].X));
                float num4 = (num - current[0].Y);
                float num5 = ((num2 * current[0].X) + num3);

                if (((chart.__n9ddb966ab2d989ea7044e527() > 0) && 
                    (chart.__n9ddb966ab2d989ea7044e527() < 90)) || 
                    (((chart.__n9ddb966ab2d989ea7044e527() > 270) && 
                    (chart.__n9ddb966ab2d989ea7044e527() < 360))))
                {
                    if (num4 > num5)
                    {
                        shadeBrush = BrushFactory2.smethod_3(fillformat, 
                            FontFamilyResolver.smethod_1(path), 0.6666667f);
                    }
                    else
                    {
                        shadeBrush = BrushFactory2.smethod_1(fillformat, 
                            FontFamilyResolver.smethod_1(path));
                    }
                }
                else if (((chart.__n9ddb966ab2d989ea7044e527() > 90) && 
                    (chart.__n9ddb966ab2d989ea7044e527() < 270)))
                {
                    if (num4 < num5)
                    {
                        shadeBrush = BrushFactory2.smethod_3(fillformat, 
                            FontFamilyResolver.smethod_1(path), 0.6666667f);
                    }
                    else
                    {
                        shadeBrush = BrushFactory2.smethod_1(fillformat, 
                            FontFamilyResolver.smethod_1(path));
                    }
                }
            }
            // Angles outside all the tested ranges, or a skipped slope test, get the plain
            // smethod_1 brush.
            if (shadeBrush == null)
            {
                shadeBrush = BrushFactory2.smethod_1(fillformat, FontFamilyResolver.smethod_1(path));
            }
            canvas.FillPath(shadeBrush, path);
            // The fill comes first and the outline is drawn over it. The pen is released by the
            // using block and the brush is disposed explicitly.
            canvas.DrawLineF(pen, previous[0], current[0], -1, -1);
            canvas.DrawLineF(pen, current[0], current[1], -1, -1);
            canvas.DrawLineF(pen, current[1], previous[1], -1, -1);
            canvas.DrawLineF(pen, previous[1], previous[0], -1, -1);
            if (shadeBrush != null)
            {
                shadeBrush.Dispose();
            }
        }
    }

    private static PointF GetLabelAnchorPoint(ChartModel chart, float position, float offset, 
        float value, float width, float depth, int seriesIndex, int seriesCount)
    {
        // Integer division groups the angle into 45-degree bands, so 100 gives 2. Values outside 0
        // to 8 match no case and leave both adjustments at zero.
        int multiple = chart.__n9ddb966ab2d989ea7044e527() / 45;
        float widthOffset = 0;
        float height3D = 0;

        switch (multiple)
        {
            case 1:
                widthOffset = width;
                height3D = depth / 2f;
                break;
            case 2:
                widthOffset = width;
                height3D = depth / 2f;
                break;
            case 3:
                widthOffset = width / 2f;
                height3D = depth;
                break;
            case 4:
                widthOffset = width / 2f;
                height3D = depth;
                break;
            case 5:
                widthOffset = 0;
                height3D = depth / 2f;
                break;
            case 6:
                widthOffset = 0;
                height3D = depth / 2f;
                break;
            case 7:
                widthOffset = width / 2f;
                height3D = 0f;
                break;
            case 0:
            case 8:
                widthOffset = width / 2f;
                height3D = 0f;
                break;
        }

        float num = chart.method_13().method_13();

        // value is moved by widthOffset along the value axis and the position by half of offset.
        // Here height3D is a depth-based shift; the chart height is num.
        value += widthOffset;
        offset /= 2f;
        System.Drawing.PointF pointF;
        float angle;
        float angleY;

        Axis range = chart.method_11();
        float depth3D = depth * chart.__nd8c56203ee83804a082cb51e() / 100f;
        float subWidth = chart.method_13().method_9() / (float)seriesCount;
        float scale = seriesCount / 2f;

        if (range.__n7031245003a5041e8b66955c())
        {
            seriesIndex = seriesCount + 1 - seriesIndex;
        }
        if ((seriesIndex <= scale) && !range.__n7031245003a5041e8b66955c())
        {
            // This is the CalculateBarEnds offset, moved toward the centre by height3D on either
            // side, with the same corner choices.
            angleY = (((scale - seriesIndex) * subWidth) + (depth3D / 2) + depth - height3D) * 2;
            if (value <= num)
            {
                angle = 2 * (num - value);
                pointF = GetRotatedCorner(chart, position + offset, angle, angleY, 0);
            }
            else
            {
                angle = 2 * (value - num);
                pointF = GetRotatedCorner(chart, position + offset, angle, angleY, 1);
            }
        }
        else
        {
            angleY = (((seriesIndex - scale) * subWidth) - (depth3D / 2) - depth + height3D) * 2;
            if (value <= num)
            {
                angle = 2 * (num - value);
                pointF = GetRotatedCorner(chart, position + offset, angle, angleY, 3);
            }
            else
            {
                angle = 2 * (value - num);
                pointF = GetRotatedCorner(chart, position + offset, angle, angleY, 2);
            }
        }

        return pointF;
    }

    
    /// <summary>
    /// Scans every series in the collection for point indices up to point.method_1().Count. It
    /// tracks the largest distance above axis.method_19() in result1 and below it in result2. A
    /// null point is skipped.
    /// </summary>
    internal static double GetRelativeBarFactor(DataPoint2 point)
    {
        double result1 = 0;
        double result2 = 0;
        Axis axis = point.method_3().method_9();
        double value = axis.method_19();

        SeriesCollection2 categorys = point.method_3().method_7();
        categorys.method_12();
        for (int i = 0; i < point.method_1().Count; i++)
        {
            for (int j = 0; j < categorys.Count; j++)
            {
                DataPoint2 data = categorys.method_9(j).method_11().method_1(i);
                if (data != null)
                {
                    double num4 = data.__na85700f27edee9e1be1fc1c1();
                    if ((num4 > value) && ((result1 < (num4 - value))))
                    {
                        result1 = num4 - value;
                    }
                    if ((num4 < value) && ((result2 < (value - num4))))
                    {
                        result2 = value - num4;
                    }
                }
            }
        }
        double toDouble = axis.method_22(point.__na85700f27edee9e1be1fc1c1());
        
        // The side is chosen from the raw value, but the distance uses the value converted by
        // method_22.
        if (point.__na85700f27edee9e1be1fc1c1() >= value)
        {
            if (result1 != 0)
            {
                return ((result1 - (toDouble - value)) / result1);
            }
            return 1;
        }
        if (result2 != 0)
        {
            return ((result2 - (value - toDouble)) / result2);
        }
        return 1;
    }


    // Sums the positive and the negative values at the given index.
    internal static void SumValuesBySign(SeriesCollection2 seriesCollection, int index, out double positiveSum, out double negativeSum)
    {
        // A zero value lands in neither sum. For 3, -2, 0 and 5 the results are 8 and -2.
        positiveSum = 0;
        negativeSum = 0;

        for (int i = 0; i < seriesCollection.Count; i++)
        {
            double cur = seriesCollection.method_9(i).method_11().imethod_0(index).imethod_26();
            if (cur > 0)
            {
                positiveSum += cur;
            }
            if (cur < 0)
            {
                negativeSum += cur;
            }
        }
    }

    internal static void GetMaxPositiveNegativeSums(SeriesCollection2 seriesCollection, int index, out double maxPositive, out double minNegative)
    {
        // Both results start at zero, so if every index sums negative, maxPositive stays 0, and if
        // every index sums positive, minNegative stays 0.
        maxPositive = 0;
        minNegative = 0;

        // One index is processed for each value that method_12() returns, with signed sums across
        // all series at that index. Sums 8/-2 and 5/-6 give 8 and -6.
        int count = seriesCollection.method_12();

        for (int i = 0; i < count; i++)
        {
            double first, second;
            SumValuesBySign(seriesCollection, i, out first, out second);
            if (first > maxPositive)
            {
                maxPositive = first;
            }
            if (second < minNegative)
            {
                minNegative = second;
            }
        }
    }

    /// <summary>
    /// Builds the same eight-point layout as DrawRadialBarFaces, but with no per-series side
    /// offset: both sides come from one angleY (depth times the face's ratio) and differ only by
    /// corner index. Bottom and top are each inset by their own ratio.
    /// </summary>
    private static void DrawMultiSeriesBars(IGraphicsCanvas canvas, 
        DataPoint2 point, ChartModel chart, float start, 
        float size, float depth, float position, float height, 
        float topRatio, float bottomRatio)
    {
        PointF[] pointFArray = new PointF[8];
        float num;
        float height3D = chart.method_13().method_13();
        int num2 = 3;
        System.Drawing.PointF pointf = System.Drawing.PointF.Empty;
        // Example: start 0, size 40, bottomRatio 1, topRatio 0.5 gives a base from 0 to 40 and a
        // top from 10 to 30.
        float point1 = start + (((size * (1f - topRatio)) / 2f));
        float num22 = start + (((size * (1f - bottomRatio)) / 2f));
        for (int i = 0; i < 2; i++)
        {
            // At or below height3D the pair is corners 0 and 3, and above it the pair is 1 and 2.
            // num2 places the partner at 3 and then at 1, keeping perimeter order.
            if (num22 <= height3D)
            {
                num = 2 * (height3D - num22);
                pointFArray[i] = GetRotatedCorner(chart, position, num, depth * bottomRatio, 0);
                pointFArray[i + num2] = GetRotatedCorner(chart, position, num, depth * bottomRatio, 3);
            }
            else
            {
                num = 2 * (num22 - height3D);
                pointFArray[i] = GetRotatedCorner(chart, position, num, depth * bottomRatio, 1);
                pointFArray[i + num2] = GetRotatedCorner(chart, position, num, depth * bottomRatio, 2);
            }
            if (point1 <= height3D)
            {
                num = 2 * (height3D - point1);
                pointf = GetRotatedCorner(chart, position, num, depth * topRatio, 0);
                pointFArray[i + 4].X = pointf.X;
                pointFArray[i + 4].Y = pointf.Y + height;
                pointf = GetRotatedCorner(chart, position, num, depth * topRatio, 3);
                pointFArray[i + num2 + 4].X = pointf.X;
                pointFArray[i + num2 + 4].Y = pointf.Y + height;
            }
            else
            {
                num = 2 * (point1 - height3D);
                pointf = GetRotatedCorner(chart, position, num, depth * topRatio, 1);
                pointFArray[i + 4].X = pointf.X;
                pointFArray[i + 4].Y = pointf.Y + height;
                pointf = GetRotatedCorner(chart, position, num, depth * topRatio, 2);
                pointFArray[i + num2 + 4].X = pointf.X;
                pointFArray[i + num2 + 4].Y = pointf.Y + height;
            }
            num2 = 1;
            // Each face advances by its own scaled size, so the far edges line up with the insets
            // computed above.
            num22 += size * bottomRatio;
            point1 += size * topRatio;
        }
        DrawPieSlice(canvas, chart, point, pointFArray, height);
    }
}
