/*
 * Lays out the bars of one series in a horizontal, percent-stacked bar chart and returns their
 * rectangles. At each point, the series value and the same-signed values of earlier bar series on
 * the same axis are turned into shares of that point's absolute total. Those shares become pixel
 * widths across the value-axis range, measured from the x position of the value-axis zero.
 * Category slots split the plot height, and each series takes a row inside its slot based on its
 * position among that axis's bar series. Error-bar bounds are set on the series during layout, and
 * bars are clipped to the plot area. DrawConnector is called for each point whose total is
 * nonzero. Category axes with centered alignment are handed to BuildSeriesRows instead.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Drawing;


using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.Drawing.Imaging;//System.Drawing.dll

internal partial struct ChartRenderer
{
    /// <summary>
    /// 获取行定位信息
    /// </summary>
    /// <param name="sheet">绘制上下文</param>
    /// <param name="chart">普通图表</param>
    /// <param name="series">数据序列</param>
    /// <param name="parentArea">父类表区域</param>
    /// <param name="NumberOfbarOrColumn">包含有定位为clustered的柱状的组数，用于计算柱状宽度和间距</param>
    /// <returns>返回包含有矩形区域和状态信息的array</returns>
    internal static System.Collections.ArrayList LayoutSeries(ShapeContext sheet, ChartModel chart, ChartElement series, Rectangle parentArea, int NumberOfbarOrColumn)
    {
        // The axis kind chooses the axis pair and the bar-group count, and all of the later
        // geometry depends on that choice.
        AxisKind axisKind = series.GetAxisKind();
        CellType barType = CellType.Bar;
        AxisCollection seriesCollection = chart.GetSeriesCollection();
        AxisScale catAxis;
        AxisScale valAxis;
        int groupCount;

        if (axisKind == AxisKind.Primary)
        {
            catAxis = chart.GetPrimaryCategoryAxis();
            valAxis = chart.GetPrimaryValueAxis();
            groupCount = seriesCollection.CountGroups(AxisKind.Primary, barType);
        }
        else
        {
            catAxis = chart.GetSecondaryCategoryAxis();
            valAxis = chart.GetSecondaryValueAxis();
            groupCount = seriesCollection.CountGroups(AxisKind.Secondary, barType);
        }

        //值轴零点所在的x坐标
        float crossAt = 0f;
        // crossAt is where the value zero falls. For example, with min -50, max 100, Width 300 and
        // Right 400, a non-reversed axis gives 400 - 100/150*300 = 200. A reversed axis measures
        // the same distance from the left edge instead.
        if (!valAxis.IsReversed())
        {
            crossAt = parentArea.Right - (float)valAxis.GetMaximum() / (float)(valAxis.GetMaximum() - valAxis.GetMinimum()) * parentArea.Width;
        }
        else
        {
            crossAt = parentArea.X + (float)valAxis.GetMaximum() / (float)(valAxis.GetMaximum() - valAxis.GetMinimum()) * parentArea.Width;
        }

        if (catAxis.GetAlignment() == Alignment3.Center)
        {
            return BuildSeriesRows(sheet, chart, series, parentArea, crossAt);
        }

        // Overlap and gap width are stored as percentages, so 100 becomes 1.0 and means one full
        // bar height.
        float overlap = series.GetOverlap() / 100f;
        float gapWidth = series.GetGapWidth() / 100f;
        System.Collections.ArrayList cs = new System.Collections.ArrayList();

        int categoryCount = 0;
        // When categories sit between tick marks, each category gets a full slot. Otherwise the
        // slots span one fewer category, and a result of zero is raised to 1 so that the division
        // below stays finite.
        if (catAxis.IsBetweenCategories() || chart.IsCategoryCentered())
        {
            categoryCount = NumberOfbarOrColumn;
        }
        else
        {
            categoryCount = NumberOfbarOrColumn - 1;
            if (categoryCount == 0)
            {
                categoryCount = 1;
            }
        }

        double categoryHeight = (double)parentArea.Height / (double)categoryCount;
        float offset = 0f;
        System.Collections.IList allSeries = seriesCollection.GetSeries(axisKind, new CellType[] { barType });
        int seriesPos = seriesCollection.IndexOfSeries(series, axisKind, new CellType[] { barType });

        // If the series is not among this axis's bar series, the method returns an empty list and
        // nothing is laid out or connected.
        if (seriesPos == -1)
        {
            return new System.Collections.ArrayList();
        }

        int seriesIndex = series.GetIndex();
        BarGroup points = series.GetPoints();
        System.Collections.ArrayList connectors = new System.Collections.ArrayList();

        for (int p = 0; p < points.Count; p++)
        {
            DataPoint point = points.GetPoint(p);

            // For example, with a category height of 60, two groups, overlap 0 and gap 1.0,
            // barHeight is 60/(2+1) = 20, gapHeight is 20, and series position 1 is offset by 20.
            // The top is then 60p + 10 + 20 before orientation.
            float barHeight = (float)categoryHeight / (groupCount - overlap * (groupCount - 1) + gapWidth);//计算bar的高度
            float overlapHeight = barHeight * overlap;
            float gapHeight = barHeight * gapWidth;//计算bar的间距
            offset = seriesPos * (barHeight - overlapHeight);
            float top = (float)categoryHeight * p + gapHeight / 2f + offset;

            // With ticks on categories, the slot is shifted up by half a category so that the bars
            // center on the tick.
            if (!catAxis.IsBetweenCategories() && !chart.IsCategoryCentered())
            {
                top -= (float)(categoryHeight / 2d);
            }

            // On a reversed category axis, rows are counted down from the top. Otherwise they are
            // counted up from the bottom, which is why barHeight is subtracted so that top stays
            // the upper edge.
            if (catAxis.IsReversed())
            {
                top = parentArea.Y + top;
            }
            else
            {
                top = parentArea.Y + parentArea.Height - top - barHeight;
            }

            // lineInfo stays empty when the point is null or the bar is dropped, but DrawConnector
            // still receives it.
            System.Collections.ArrayList lineInfo = new System.Collections.ArrayList();

            if (point != null)
            {
                double value = point.GetValue();
                // Each sign stacks separately. A positive value adds only the earlier positive
                // values, while a negative value adds earlier values that are at most zero. For
                // example, earlier values of 10, -5 and 20 with a value of 30 give stacked = 60.
                double stacked = value;
                double total = 0d;

                //累加前面序列中同号的值
                if (value >= 0d)
                {
                    for (int k = 0; k < seriesPos; k++)
                    {
                        DataPoint before = ((ChartElement)allSeries[k]).GetPoints().GetPoint(p);
                        if (before != null)
                        {
                            double beforeValue = before.GetValue();
                            if (beforeValue > 0d)
                            {
                                stacked += beforeValue;
                            }
                        }
                    }
                }
                else
                {
                    for (int k = 0; k < seriesPos; k++)
                    {
                        DataPoint before = ((ChartElement)allSeries[k]).GetPoints().GetPoint(p);
                        if (before != null)
                        {
                            double beforeValue = before.GetValue();
                            if (beforeValue <= 0d)
                            {
                                stacked += beforeValue;
                            }
                        }
                    }
                }

                //所有序列绝对值之和
                for (int k = 0; k < allSeries.Count; k++)
                {
                    // The total is the sum of absolute values over all bar series at this point,
                    // including this one, so every share is measured against the same total.
                    DataPoint other = ((ChartElement)allSeries[k]).GetPoints().GetPoint(p);
                    if (other != null)
                    {
                        double otherValue = other.GetValue();
                        total += Math.Abs(otherValue);
                    }
                }

                // A zero total skips the rest of the loop body, including DrawConnector, so this
                // point gets no entry and no connector call.
                if (total == 0d)
                {
                    continue;
                }

                float range = (float)(valAxis.GetMaximum() - valAxis.GetMinimum());
                // Width is the value's share of the total in percent, mapped across the axis
                // range. For example, value 30 with total 120 gives 25, and with range 100 and
                // width 400 that is 100 px. barEnd does the same for the stacked sum: 60 gives 200
                // px.
                float barWidth = (float)Math.Abs(value) * 100f / (float)total / range * parentArea.Width;
                float barEnd = (float)Math.Abs(stacked) * 100f / (float)total / range * parentArea.Width;
                bool empty = false;

                // Zero-width bars are left out of the result, but they can still feed series lines
                // below.
                if (barWidth == 0f)
                {
                    empty = true;
                }

                SeriesRenderer errorBars = series.GetErrorBars();
                PointF origin = new PointF(crossAt, top + barHeight / 2f);
                double plus = 0d;
                double minus = 0d;
                float plusWidth = 0f;
                float minusWidth = 0f;

                if (errorBars != null)
                {
                    // Custom takes per-point plus and minus values and uses 0 where a list is too
                    // short. Fixed uses the amount on both sides. Percentage takes the amount as a
                    // percent of |value|. Any other style leaves both at 0.
                    switch (errorBars.GetStyle())
                    {
                        case BarStyle.Custom:
                            if (errorBars.GetPlusValues().Count > p)
                            {
                                plus = errorBars.ToDouble(errorBars.GetPlusValues()[p]);
                            }
                            else
                            {
                                plus = 0d;
                            }

                            if (errorBars.GetMinusValues().Count > p)
                            {
                                minus = errorBars.ToDouble(errorBars.GetMinusValues()[p]);
                            }
                            else
                            {
                                minus = 0d;
                            }
                            break;

                        case BarStyle.Fixed:
                            plus = errorBars.GetAmount();
                            minus = plus;
                            break;

                        case BarStyle.Percentage:
                            plus = errorBars.GetAmount() * Math.Abs(value) / 100d;
                            minus = plus;
                            break;
                    }

                    // Error amounts are rescaled as shares of the total, just like the bar widths,
                    // before being converted to pixels.
                    minus = total != 0d ? minus * 100d / total : 0d;
                    plus = total != 0d ? plus * 100d / total : 0d;
                    plusWidth = (float)plus / range * parentArea.Width;
                    minusWidth = (float)minus / range * parentArea.Width;

                    // The error-bar origin moves from the zero line to the stacked bar's outer
                    // end, in the direction set by the value's sign and the axis reversal.
                    if (valAxis.IsReversed())
                    {
                        if (value < 0d)
                        {
                            origin.X += barEnd;
                        }
                        else
                        {
                            origin.X -= barEnd;
                        }
                    }
                    else
                    {
                        if (value < 0d)
                        {
                            origin.X -= barEnd;
                        }
                        else
                        {
                            origin.X += barEnd;
                        }
                    }

                    errorBars.SetBounds(origin, plusWidth, minusWidth);
                }

                float left;
                // The bar's outer edge sits at barEnd from the zero line, and the bar extends
                // barWidth back toward zero. A reversed value axis mirrors both sign cases.
                if (!valAxis.IsReversed())
                {
                    if (value >= 0d)
                    {
                        left = crossAt + barEnd - barWidth;
                    }
                    else
                    {
                        left = crossAt - barEnd;
                    }
                }
                else
                {
                    if (value >= 0d)
                    {
                        left = crossAt - barEnd;
                    }
                    else
                    {
                        left = crossAt + barEnd - barWidth;
                    }
                }

                RectangleF bar = new RectangleF(left, top, barWidth, barHeight);

                //判断数据点超出图表区边界
                if (bar.X < parentArea.X)
                {
                    // A bar that starts left of the plot area is trimmed so that it begins at the
                    // left edge.
                    bar.Width -= parentArea.X - bar.X;
                    bar.X = parentArea.X;
                }

                // A one-pixel tolerance is allowed before the right edge is trimmed.
                if (bar.Right > parentArea.Right + 1)
                {
                    bar.Width -= bar.Right - parentArea.Right;
                }

                // Only bars that vertically touch the plot area are kept. A bar is trimmed at
                // whichever vertical edge it crosses.
                if (bar.Bottom >= parentArea.Y && bar.Y <= parentArea.Bottom)
                {
                    if (bar.Y < parentArea.Y)
                    {
                        bar.Height -= parentArea.Y - bar.Y;
                        bar.Y = parentArea.Y;
                    }
                    else if (bar.Bottom > parentArea.Bottom)
                    {
                        bar.Height -= bar.Bottom - parentArea.Bottom;
                    }

                    // A clipped bar is kept only if roughly a third of its height remains. For
                    // barHeight 20, the test is height + 1 >= 19/3, so the height must be at least
                    // about 5.33.
                    if (bar.Height + 1f >= (barHeight - 1f) / 3f)
                    {
                        if (!empty)
                        {
                            ApplyCellPadding(sheet, point, bar, crossAt, valAxis);
                        }

                        object[] info = new object[4];
                        bool positive;

                        // A bar whose center lies left of the zero line counts as negative. A zero
                        // value falls back to the axis direction.
                        if (bar.X + bar.Width / 2f < crossAt)
                        {
                            positive = false;
                        }
                        else if (value != 0d)
                        {
                            positive = true;
                        }
                        else
                        {
                            positive = !valAxis.IsReversed();
                        }

                        // Each result entry holds the series index, point index, rectangle and
                        // sign, in that order.
                        info[0] = seriesIndex;
                        info[1] = p;
                        info[2] = bar;
                        info[3] = positive;

                        if (!empty)
                        {
                            cs.Add(info);
                        }

                        // Series lines use the bar and sign even for empty bars.
                        if (series.HasSeriesLines())
                        {
                            lineInfo.Add(bar);
                            lineInfo.Add(positive);
                        }
                    }
                }
            }

            // connectors is passed by ref and carries state from point to point across the loop.
            DrawConnector(sheet, series, ref connectors, lineInfo);
        }

        return cs;
    }
}
