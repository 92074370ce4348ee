/*
 * Builds the stacked shapes and label positions for each series of a line chart, then passes them
 * on for drawing. The first method lays out one row of point shapes on the baseline and one row
 * per series, stacking each value on the earlier series' values. It also collects label positions,
 * then hands the rows and the last present point of each series to another overload. The second
 * method turns pairs of shapes into eight-vertex polygons, splitting a segment in two where the
 * front edges of the two rows cross. The third method finds where two non-vertical segments cross.
 */
using System;
using System.Drawing;
using System.Collections;

internal partial struct sprᭁ
{
    /// <summary>
    /// 绘制折线图的各数据系列
    /// </summary>
    /// <param name="device">设备</param>
    /// <param name="chart">线性图表</param>
    /// <param name="baseline">基准数据行的位置</param>
    /// <param name="adjust">偏移量</param>
    /// <param name="percent">是否按百分比堆积</param>
    internal static void ᜀ(hh device, ayk chart, float baseline, double adjust, bool percent)
    {
        // Each entry is an object[3] of series number, point index and label position; the list
        // goes to bgf.ᜀ at the end.
        ArrayList labels = new ArrayList();
        spr⃫ seriesCollection = chart.ᜪ();
        sprᤵ valueAxis = chart.rbv();
        sprᤵ categoryAxis = chart.rbs();
        // Both settings are percentages turned into fractions, so a setting of 150 becomes 1.5.
        float widthRatio = chart.__n72e339a6c48df2d7f70e5ceb() / 100f;
        float gapRatio = chart.__nf49f21b85715087a7275ff65() / 100f;

        //0刻度线的位置
        float zeroLine;
        // Both branches place the value 0 on the pixel scale from the axis span. For example, with
        // a max of 100, a min of -50, ᜅ() of 400 and ᜌ() of 300, the else branch gives 100 +
        // 100/150*300 = 300.
        if (valueAxis.ᜐ())
        {
            zeroLine = (float)chart.rbw().ᜅ() - (float)valueAxis.__n353581f5e56762bc03effb33() / (float)(valueAxis.__n353581f5e56762bc03effb33() - valueAxis.__n9ba8e90e2376b82eff7294a5()) * chart.rbw().ᜌ();
        }
        else
        {
            zeroLine = (float)(chart.rbw().ᜅ() - chart.rbw().ᜌ()) + (float)valueAxis.__n353581f5e56762bc03effb33() / (float)(valueAxis.__n353581f5e56762bc03effb33() - valueAxis.__n9ba8e90e2376b82eff7294a5()) * chart.rbw().ᜌ();
        }

        sprᬲ categories = categoryAxis.ᜢ();
        int axisMin = (int)categoryAxis.__n9ba8e90e2376b82eff7294a5();
        int axisMax = (int)categoryAxis.__n353581f5e56762bc03effb33();

        // In this mode the categories get one extra slot, and each point is shifted half a step to
        // the right at the points where left is set.
        bool between = categoryAxis.ᜎ() || chart.ᜠ();
        int categoryCount;
        if (between)
        {
            categoryCount = acj.ᜁ(categories, axisMax, axisMin, chart.__n7d47d6f177ecfcc035affa0d()) + 1;
        }
        else
        {
            categoryCount = acj.ᜁ(categories, axisMax, axisMin, chart.__n7d47d6f177ecfcc035affa0d());
            // Keeps the divisor below above zero when the category range is empty.
            if (categoryCount == 0)
            {
                categoryCount = 1;
            }
        }

        // For example, a width of 500 over 4 categories gives a step of 125, or 100 when the extra
        // slot makes it 5.
        float step = chart.rbw().ᜀ() / categoryCount;//表格数据间的间距
        // For example, a step of 100, a width ratio of 1.5 and a gap ratio of 0.5 give 100*1.5/1.5
        // = 100.
        float pointWidth = step * widthRatio / (1f + gapRatio);

        ArrayList indexes = sprᵣ.ᜀ(chart.ᜪ().ᜅ(), chart.__n7d47d6f177ecfcc035affa0d());
        int pointCount = indexes.Count;

        ArrayList rows = new ArrayList();
        ArrayList baseRow = new ArrayList();
        // The baseline row becomes rows[0], so the first series' shapes pair with it for both
        // polygons and labels.
        for (int k = 0; k < pointCount; k++)
        {
            int index = int.Parse(indexes[k].ToString());
            index = acj.ᜀ(categories, index, chart.__n7d47d6f177ecfcc035affa0d());
            int position = acj.ᜁ(categories, index, (int)categoryAxis.__n9ba8e90e2376b82eff7294a5(), chart.__n7d47d6f177ecfcc035affa0d());
            float offset = (float)(step * position);
            float left = chart.rbw().ᜆ() + offset;
            if (between)
            {
                left += step / 2f;
            }

            PointF[] shape = ᜀ(chart, left, pointWidth, baseline, device);
            baseRow.Add(shape);
        }
        rows.Add(baseRow);

        IList seriesList = seriesCollection.ᜆ();
        // Holds, for each series, the last point that was present; it stays null for a series with
        // no such point.
        bkf[] lastPoints = new bkf[seriesList.Count];
        ArrayList previousRow = baseRow;

        for (int seriesIndex = 0; seriesIndex < seriesList.Count; seriesIndex++)
        {
            auh series = (auh)seriesList[seriesIndex];
            int seriesNumber = series.oys();
            sprἤ points = series.ᜏ();
            ArrayList row = new ArrayList();

            for (int k = 0; k < pointCount; k++)
            {
                int index = int.Parse(indexes[k].ToString());
                index = acj.ᜀ(categories, index, chart.__n7d47d6f177ecfcc035affa0d());
                int position = acj.ᜁ(categories, index, (int)categoryAxis.__n9ba8e90e2376b82eff7294a5(), chart.__n7d47d6f177ecfcc035affa0d());
                float offset = (float)(step * position);
                float left = chart.rbw().ᜆ() + offset;
                if (between)
                {
                    left += step / 2f;
                }

                int pointIndex = k;
                // With a reversed category axis, column k reads the data from the opposite end.
                if (categoryAxis.ᜐ())
                {
                    pointIndex = pointCount - 1 - k;
                }

                bkf point = points.ᜁ(pointIndex);
                double value = 0d;
                double total = 0d;

                //堆积数据：加上前面各系列的值
                if (point != null && !point.__n844e20388dd97f9e974f1348())
                {
                    lastPoints[seriesIndex] = point;
                    value = point.__nf49f21b85715087a7275ff65();
                    // Earlier series are summed at the same index, so values 10, 20 and 5 stack
                    // the third series to 35.
                    for (int below = 0; below < seriesIndex; below++)
                    {
                        bkf belowPoint = ((auh)seriesList[below]).ᜏ().ᜁ(pointIndex);
                        if (belowPoint != null)
                        {
                            value += belowPoint.__nf49f21b85715087a7275ff65();
                        }
                    }
                }

                //所有系列的合计
                for (int other = 0; other < seriesList.Count; other++)
                {
                    bkf otherPoint = ((auh)seriesList[other]).ᜏ().ᜁ(pointIndex);
                    if (otherPoint != null && !otherPoint.__n844e20388dd97f9e974f1348())
                    {
                        total += Math.Abs(otherPoint.__nf49f21b85715087a7275ff65());
                    }
                }

                //数据点与0刻度线的高度的距离
                float height;
                if (percent)
                {
                    // A point whose series total is zero has no percentage, so its shape sits on
                    // the zero line.
                    if (total == 0d)
                    {
                        height = 0f;
                    }
                    else
                    {
                        // For example, a value of 30, a total of 60, an axis span of 100 and ᜌ()
                        // of 200 give 50/100*200 = 100.
                        height = (float)Math.Abs(value) * 100f / (float)total / (float)(valueAxis.__n353581f5e56762bc03effb33() - valueAxis.__n9ba8e90e2376b82eff7294a5()) * chart.rbw().ᜌ();
                    }
                }
                else
                {
                    height = (float)Math.Abs(value) / (float)(valueAxis.__n353581f5e56762bc03effb33() - valueAxis.__n9ba8e90e2376b82eff7294a5()) * chart.rbw().ᜌ();
                }

                //数据点高度
                float top;
                // The sign of the stacked value picks which side of the zero line the point goes
                // on, and a reversed value axis swaps the sides.
                if (valueAxis.ᜐ())
                {
                    top = value <= 0d ? zeroLine - height : zeroLine + height;
                }
                else
                {
                    top = value <= 0d ? zeroLine + height : zeroLine - height;
                }

                // The shape is added even for a missing point, so row[k] and previousRow[k] always
                // refer to the same column.
                PointF[] shape = ᜀ(chart, left, pointWidth, top, device);
                row.Add(shape);

                if (point == null || point.__n844e20388dd97f9e974f1348())
                {
                    continue;
                }

                //标签
                if (series.oyx())
                {
                    // Only one label is made per series, once the whole row exists, because it
                    // reads columns from the middle of the row.
                    if (k != pointCount - 1)
                    {
                        continue;
                    }

                    // For 5 points the columns read are 1 and 3, which surround the middle column
                    // 2; for 4 points they are 1 and 2; for 1 point both are 0.
                    PointF[] first = (PointF[])row[Math.Max(pointCount / 2 - 1, 0)];
                    PointF[] second = (PointF[])row[pointCount / 2];
                    PointF[] previousFirst = (PointF[])previousRow[Math.Max(pointCount / 2 - 1, 0)];
                    PointF[] previousSecond = (PointF[])previousRow[pointCount / 2];
                    if (pointCount % 2 != 0 && pointCount > 1)
                    {
                        second = (PointF[])row[pointCount / 2 + 1];
                        previousSecond = (PointF[])previousRow[pointCount / 2 + 1];
                    }

                    PointF center = new PointF(0f, 0f);
                    // The angle decides whether vertex 0 or vertex 1 of each shape anchors the
                    // label.
                    if (chart.__nb90eea43b1018d208bd0d121() < 90 || chart.__nb90eea43b1018d208bd0d121() >= 270)
                    {
                        center.X = (first[0].X + previousFirst[0].X + second[0].X + previousSecond[0].X) / 4f;
                        center.Y = (first[0].Y + previousFirst[0].Y + second[0].Y + previousSecond[0].Y) / 4f;
                    }
                    else
                    {
                        center.X = (first[1].X + previousFirst[1].X + second[1].X + previousSecond[1].X) / 4f;
                        center.Y = (first[1].Y + previousFirst[1].Y + second[1].Y + previousSecond[1].Y) / 4f;
                    }

                    object[] label = new object[3];
                    label[0] = seriesNumber;
                    label[1] = 0;
                    label[2] = center;
                    labels.Add(label);
                }
                else
                {
                    PointF labelPoint = new PointF(0f, 0f);
                    // This is the same column in the series below, or in the baseline row for the
                    // first series, so the label sits halfway up the band.
                    PointF[] previousShape = (PointF[])previousRow[k];
                    if (chart.__nb90eea43b1018d208bd0d121() < 90 || chart.__nb90eea43b1018d208bd0d121() >= 270)
                    {
                        labelPoint.X = shape[0].X;
                        labelPoint.Y = (previousShape[0].Y + shape[0].Y) / 2f;
                    }
                    else
                    {
                        labelPoint.X = shape[1].X;
                        labelPoint.Y = (previousShape[1].Y + shape[1].Y) / 2f;
                    }

                    object[] label = new object[3];
                    label[0] = seriesNumber;
                    label[1] = pointIndex;
                    label[2] = labelPoint;
                    labels.Add(label);
                }
            }

            // The next series stacks its labels against this row.
            previousRow = row;
            rows.Add(row);
        }

        // rows holds the baseline row plus one row per series, in series order.
        ᜀ(device, chart, lastPoints, (IList)rows);
        bgf.ᜀ(device, chart, labels);
    }

    /// <summary>
    /// 两组相邻数据点之间的四边形处理，线段相交时从交点处拆分
    /// </summary>
    /// <param name="device">设备</param>
    /// <param name="chart">线性图</param>
    /// <param name="point">数据点</param>
    /// <param name="shapes">两行数据点的顶点坐标</param>
    private static void ᜀ(hh device, ayk chart, bkf point, IList shapes)
    {
        // Fewer than two shape pairs give no segment to fill, and without a point there is nothing
        // to draw with.
        if (shapes.Count < 4)
        {
            return;
        }
        if (point == null)
        {
            return;
        }

        // The list alternates between two rows, so entries 2i and 2i+1 are column i of row A and
        // row B; vertex 0 is taken as front and vertex 1 as back.
        int count = shapes.Count / 2;
        PointF[] frontA = new PointF[count];
        PointF[] backA = new PointF[count];
        PointF[] frontB = new PointF[count];
        PointF[] backB = new PointF[count];

        for (int k = 0; k < shapes.Count; k += 2)
        {
            PointF[] first = (PointF[])shapes[k];
            PointF[] second = (PointF[])shapes[k + 1];
            frontA[k / 2] = first[0];
            backA[k / 2] = first[1];
            frontB[k / 2] = second[0];
            backB[k / 2] = second[1];
        }

        for (int n = 1; n < count; n++)
        {
            PointF[] polygon = new PointF[8];
            PointF crossFront;
            // If the front edges do not cross, one polygon covers the whole segment, with four
            // vertices from row A and four from row B.
            if (!ᜀ(frontA[n - 1], frontA[n], frontB[n - 1], frontB[n], out crossFront))
            {
                polygon[0] = frontA[n - 1];
                polygon[1] = frontA[n];
                polygon[2] = backA[n];
                polygon[3] = backA[n - 1];
                polygon[4] = frontB[n - 1];
                polygon[5] = frontB[n];
                polygon[6] = backB[n];
                polygon[7] = backB[n - 1];
                ᜀ(device, chart, point, polygon);
                continue;
            }

            PointF crossBack;
            // When the front edges cross but the back edges do not, this segment draws nothing.
            if (!ᜀ(backA[n - 1], backA[n], backB[n - 1], backB[n], out crossBack))
            {
                continue;
            }

            // The part left of the crossing ends at the two crossing points for both rows.
            polygon[0] = frontA[n - 1];
            polygon[1] = crossFront;
            polygon[2] = crossBack;
            polygon[3] = backA[n - 1];
            polygon[4] = frontB[n - 1];
            polygon[5] = crossFront;
            polygon[6] = crossBack;
            polygon[7] = backB[n - 1];
            ᜀ(device, chart, point, polygon);

            // The part right of the crossing starts at those same crossing points.
            polygon[0] = crossFront;
            polygon[1] = frontA[n];
            polygon[2] = backA[n];
            polygon[3] = crossBack;
            polygon[4] = crossFront;
            polygon[5] = frontB[n];
            polygon[6] = backB[n];
            polygon[7] = crossBack;
            ᜀ(device, chart, point, polygon);
        }

        // After the per-segment polygons, the full edge arrays go to another overload.
        ᜀ(device, chart, point, frontA, backA, frontB, backB);
    }

    /// <summary>
    /// 计算两条线段的交点
    /// </summary>
    /// <param name="start1">第一条线段起点</param>
    /// <param name="end1">第一条线段终点</param>
    /// <param name="start2">第二条线段起点</param>
    /// <param name="end2">第二条线段终点</param>
    /// <param name="intersection">交点</param>
    /// <returns>两条线段是否在两端点之间相交</returns>
    private static bool ᜀ(PointF start1, PointF end1, PointF start2, PointF end2, out PointF intersection)
    {
        intersection = new PointF(0f, 0f);

        // Vertical segments have no slope, so they are reported as not crossing.
        if (start1.X == end1.X)
        {
            return false;
        }

        if (start2.X == end2.X)
        {
            return false;
        }

        float slope1 = (start1.Y - end1.Y) / (start1.X - end1.X);
        float intercept1 = start1.Y - slope1 * start1.X;
        float slope2 = (start2.Y - end2.Y) / (start2.X - end2.X);
        float intercept2 = start2.Y - slope2 * start2.X;
        // Parallel or overlapping lines have no single crossing.
        if (slope1 == slope2)
        {
            return false;
        }

        // For (0,0)-(2,2) and (0,2)-(2,0), the slopes are 1 and -1 and the intercepts are 0 and 2,
        // so x = 2/2 = 1 and y = 1.
        intersection.X = (intercept2 - intercept1) / (slope1 - slope2);
        intersection.Y = slope1 * intersection.X + intercept1;

        // The crossing counts only if it lies strictly inside both segments and both run in the
        // same X direction. Touching at an endpoint returns false.
        if (start1.X < intersection.X && end1.X > intersection.X && start2.X < intersection.X && end2.X > intersection.X)
        {
            return true;
        }

        return start1.X > intersection.X && end1.X < intersection.X && start2.X > intersection.X && end2.X < intersection.X;
    }
}
