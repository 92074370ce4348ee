/*
 * Lays out and paints horizontal bars: data values run along plotRect's width from a zero or cross
 * position, and categories are spaced down plotRect's height. CalculateBarLayout,
 * CalculateOverlappedLayout and CalculatePercentLayout handle plain, stacked and percent-of-total
 * bars. Each one paints its bars through DrawBar as it goes and returns object[4] entries (series
 * index, point index, clipped RectangleF, side flag), which DrawBarLabels later turns into label
 * rectangles through Cylinder. When axis.__n1f39eded36cd314c88345af8() is SelectionMode2.Value2,
 * each hands off to a Category* twin that places points by integer keys instead of by position.
 * DrawPointMarkers, DrawLineSeries and DrawPercentLineSeries build depth-projected box or elliptic
 * bars through ChartLayout2.smethod_48, order stacked pieces with InsertSorted, and label them
 * last through DrawPointLabels. Nothing is kept between calls; every list lives only for the call
 * that made it.
 */
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

internal partial struct ChartLabelLayout
{
    /// <summary>
    /// 绘制柱面图。
    /// </summary>
    internal static ArrayList CalculateBarLayout(IGraphicsCanvas g, ChartModel chart, ChartSeries2 series, Rectangle plotRect, float zeroX, double crossValue, int categoryCount)
    {
        // The series' method_22() picks the axis pair. axis decides the vertical slot of each
        // category, and horzAxis supplies the value range that is scaled across plotRect.Width.
        // countAxis, from seriesList.method_18, is the number of bar positions each category slot
        // is split into, so it sets how thin each bar is.
        AccessLevel seriesBarType = series.method_22();
        ChartKind axisType = ChartKind.const_6;
        SeriesCollection2 seriesList = chart.method_7();
        int seriesCount = seriesList.Count;

        Axis horzAxis;
        Axis axis;
        int countAxis;
        if (seriesBarType == AccessLevel.Value0)
        {
            axis = chart.method_1();
            horzAxis = chart.method_9();
            countAxis = seriesList.method_18(AccessLevel.Value0, ChartKind.const_6);
        }
        else
        {
            axis = chart.method_2();
            horzAxis = chart.method_10();
            countAxis = seriesList.method_18(AccessLevel.Value1, ChartKind.const_6);
        }

        // For axis.__n1f39eded36cd314c88345af8() equal to SelectionMode2.Value2, layout moves to
        // CalculateCategoryBarLayout. That method places each point by an integer key from
        // ChartUtils.smethod_77 rather than by its index, and none of the band arithmetic below
        // runs.
        if (axis.__n1f39eded36cd314c88345af8() == SelectionMode2.Value2)
        {
            return CalculateCategoryBarLayout(g, chart, series, plotRect, zeroX, crossValue);
        }

        // When horzAxis.__n18dc4d5e261718c95125c1b2() is true, both range ends and crossValue go
        // through ChartHelpers.Log10Value before scaling. Otherwise they are used as read.
        // crossValue is a parameter, so the caller's value is unaffected.
        double maximum = horzAxis.__n18dc4d5e261718c95125c1b2() ? ChartHelpers.Log10Value(horzAxis.__nd3d27c4a5258b3c1648283f7()) : horzAxis.__nd3d27c4a5258b3c1648283f7();
        double minimum = horzAxis.__n18dc4d5e261718c95125c1b2() ? ChartHelpers.Log10Value(horzAxis.__n56e1a10eef361a7de3ba7295()) : horzAxis.__n56e1a10eef361a7de3ba7295();
        crossValue = horzAxis.__n18dc4d5e261718c95125c1b2() ? ChartHelpers.Log10Value(crossValue) : crossValue;

        // Both series settings are percentages turned into fractions. A slot holds countAxis bars
        // of height num5 that overlap by num6 = num5 * barWidthPercent, plus one gap num7.
        // Therefore countAxis*num5 - (countAxis-1)*num6 + num7 always equals the slot height
        // exactly.
        float barWidthPercent = series.__nd6c76e13bcba4c31455923d4() / 100f;
        float gapWidthPercent = series.__n3881cb4abec8244bb9f1f261() / 100f;

        ArrayList result = new ArrayList();
        int n = 0;
        // When axis.__n3f0903e7038c3d6a89ebfffa() and chart.__n0af72d3f56f39a01b652fd81() are both
        // false, categories sit on the dividing lines instead of inside bands. The height is then
        // cut into categoryCount - 1 intervals, and every bar is pulled back half an interval
        // below. Example: five categories over 200 px give n = 4 and rangeWidth 50. A single
        // category would give n = 0, which is raised to 1 so the division stays finite.
        if (!axis.__n3f0903e7038c3d6a89ebfffa() && !chart.__n0af72d3f56f39a01b652fd81())
        {
            n = categoryCount - 1;
            if (n == 0)
            {
                n = 1;
            }
        }
        else
        {
            // Here each category owns a full band, so n is the category count itself with no lower
            // bound applied.
            n = categoryCount;
        }

        // rangeWidth is the band height in pixels; it is a double so the per-category offsets
        // below keep their fractions.
        double rangeWidth = (double)plotRect.Height / n;
        float valueHeight = 0;

        // plotIndex is this series' position among the ChartKind.const_6 series on the same axis
        // pair. Each of its bars is shifted by plotIndex*(num5 - num6), which puts the series side
        // by side in the slot. index2, from series.method_30(), is what the returned entries carry
        // and what DrawBarLabels later passes to seriesList.method_9.
        int plotIndex = seriesList.method_24(series, seriesBarType, new ChartKind[] { axisType });
        int index2 = series.method_30();
        PointCollection values = series.method_11();

        for (int i = 0; i < values.Count; i++)
        {
            DataPoint2 value = values.method_1(i);
            // Worked example: rangeWidth 100, countAxis 2, barWidthPercent 0 and gapWidthPercent
            // 1.5. The denominator is 3.5, so num5 ≈ 28.6, num6 = 0 and num7 ≈ 42.9. The two bars
            // take 57.1 px and the gap 42.9 px, filling the band. None of these inputs change
            // inside the loop, so every pass gets the same three numbers.
            float num5 = (float)rangeWidth / (countAxis - (barWidthPercent * (countAxis - 1)) + gapWidthPercent);
            float num6 = num5 * barWidthPercent;
            float num7 = num5 * gapWidthPercent;

            // centerY starts as the bar's top offset inside plotRect. Category i begins at
            // rangeWidth*i, half the gap comes before the first series, and each earlier series
            // takes num5 - num6. Example with the numbers above, plotIndex 1 and i = 2: 200 + 21.4
            // + 28.6 = 250.
            valueHeight = plotIndex * (num5 - num6);
            float centerY = (float)rangeWidth * i + num7 / 2 + valueHeight;
            if (!axis.__n3f0903e7038c3d6a89ebfffa() && !chart.__n0af72d3f56f39a01b652fd81())
            {
                centerY -= (float)(rangeWidth / 2);
            }

            // When axis.__n7031245003a5041e8b66955c() is false, the offset is mirrored so category
            // 0 lands at the bottom of plotRect. The bar's top becomes plotRect.Bottom - offset -
            // num5; subtracting num5 keeps the bar inside its slot after the flip. When the flag
            // is true, the offset is simply measured down from plotRect.Y.
            if (!axis.__n7031245003a5041e8b66955c())
            {
                centerY = plotRect.Y + plotRect.Height - centerY - num5;
            }
            else
            {
                centerY = plotRect.Y + centerY;
            }

            // Points that are null, or whose imethod_2() is true, get neither a painted bar nor a
            // label entry in this layout.
            if (value != null && !value.imethod_2())
            {
                double value1 = value.__na85700f27edee9e1be1fc1c1();
                // This is the signed pixel length from crossValue to the value; it is positive
                // when the value lies below crossValue. Example: horzAxis 0..100, plotRect.Width
                // 400, crossValue 0, value 25 gives -100. The range (maximum - minimum) must be
                // non-zero, or the float division yields infinity or NaN instead of throwing.
                float barWidth = (float)(crossValue - value1) / (float)(maximum - minimum) * plotRect.Width;

                // flag3 marks a zero-length bar. Such a bar is not painted, but an entry is still
                // produced so its label can be placed at zeroX.
                bool flag3 = false;
                if (barWidth == 0)
                {
                    flag3 = true;
                }

                // item may be null, in which case no error marks are placed. Otherwise
                // __n15afb8c282ceb822a70985bd() chooses where num14 and num15 come from.
                // NodeKind3.Value0 reads the two per-point lists at i (0 when a list is shorter).
                // Value1 uses one fixed amount for both. Value2 takes a percentage of |value1|;
                // for example, a setting of 10 with value1 = -40 gives 4.
                ErrorBar item = series.method_5();
                PointF point = new PointF(zeroX, centerY + num5 / 2);
                double num14 = 0d;
                double num15 = 0d;
                float num16 = 0f;
                float num17 = 0f;

                if (item != null)
                {
                    switch (item.__n15afb8c282ceb822a70985bd())
                    {
                        case NodeKind3.Value0:
                            num14 = item.__n2766e60a59bd7d5e6080c40e().Count > i ? item.method_3(item.__n2766e60a59bd7d5e6080c40e()[i]) : 0d;
                            num15 = item.__nb5eaf72f420fd39c5074ef2c().Count > i ? item.method_3(item.__nb5eaf72f420fd39c5074ef2c()[i]) : 0d;
                            break;
                        case NodeKind3.Value1:
                            num14 = item.__nfe1efa6701e9c6ed86da6152();
                            num15 = num14;
                            break;
                        case NodeKind3.Value2:
                            num14 = item.__nfe1efa6701e9c6ed86da6152() * System.Math.Abs(value1) / 100d;
                            num15 = num14;
                            break;
                    }
                    // The error amounts are turned into pixels with the same scale as the bar, so
                    // one value unit has the same width in both.
                    num16 = (float)num14 / (float)(maximum - minimum) * plotRect.Width;
                    num17 = (float)num15 / (float)(maximum - minimum) * plotRect.Width;

                    // The error anchor follows the bar's direction rule and ends up at the bar's
                    // far end. With horzAxis.__n7031245003a5041e8b66955c() false, the example
                    // value 25 gives barWidth -100, so the anchor moves 100 px right of zeroX.
                    if (!horzAxis.__n7031245003a5041e8b66955c())
                    {
                        point.X -= barWidth;
                    }
                    else
                    {
                        point.X += barWidth;
                    }
                    item.method_0(point, num16, num17);
                }
                // This turns the signed length into a left edge and a positive width. With
                // horzAxis.__n7031245003a5041e8b66955c() false, values above crossValue (negative
                // barWidth) grow right from zeroX and values below grow left. When the flag is
                // true, the directions swap. Example with the flag false: barWidth -100 becomes
                // 100 and x stays at zeroX.
                float x = zeroX;
                if (horzAxis.__n7031245003a5041e8b66955c())
                {
                    if (barWidth < 0)
                    {
                        barWidth = -barWidth;
                        x -= barWidth;
                    }
                }
                else if (barWidth < 0)
                {
                    barWidth = -barWidth;
                }
                else
                {
                    x -= barWidth;
                }

                // The rectangle gets one extra pixel of width. It is then clipped to plotRect
                // horizontally in every case, but only vertically if it overlaps plotRect's rows
                // at all.
                RectangleF barBounds = new RectangleF(x, centerY, barWidth + 1, num5);
                // Check whether the bar is visible.
                if (barBounds.X < plotRect.X)
                {
                    barBounds.Width -= plotRect.X - barBounds.X;
                    barBounds.X = plotRect.X;
                }
                // The right edge may overshoot plotRect.Right by one pixel, matching the extra
                // pixel added to the width. Past that, the bar is cut back to end at
                // plotRect.Right.
                if (barBounds.Right > plotRect.Right + 1)
                {
                    barBounds.Width -= barBounds.Right - plotRect.Right;
                }
                // Bars lying completely above or below plotRect are dropped without an entry. For
                // a bar crossing an edge, the top is trimmed if it sticks out upward; only
                // otherwise is the bottom trimmed.
                if (barBounds.Bottom >= plotRect.Y && barBounds.Y <= plotRect.Bottom)
                {
                    if (barBounds.Y < plotRect.Y)
                    {
                        barBounds.Height -= plotRect.Y - barBounds.Y;
                        barBounds.Y = plotRect.Y;
                    }
                    else if (barBounds.Bottom > plotRect.Bottom)
                    {
                        barBounds.Height -= barBounds.Bottom - plotRect.Bottom;
                    }
                    // A bar whose visible height dropped below about a third of the slot height is
                    // discarded, including its label entry. Example: num5 = 30 requires Height + 1
                    // >= 9.67, so a bar trimmed to 8 px is skipped.
                    if (barBounds.Height + 1 >= (num5 - 1) / 3)
                    {
                        if (!flag3)
                        {
                            // zeroX and horzAxis are passed so DrawBar can tell which side of the
                            // baseline the bar is on. It needs that when deciding on rounded
                            // corners and on the vertical shadow edge.
                            DrawBar(g, value, barBounds, chart.method_14(series.__nfa12ab50904310729f5c558e()).method_0(index2), zeroX, horzAxis);
                        }
                        // The fourth entry element tells whether the bar counts as extending right
                        // of zeroX. It is false when the bar starts left of zeroX; for a zero
                        // value it follows the inverse of horzAxis.__n7031245003a5041e8b66955c();
                        // otherwise it is true. Cylinder uses it to choose the label's end of the
                        // bar.
                        object[] objArray = new object[4];
                        bool flag;
                        if (barBounds.X < zeroX)
                        {
                            flag = false;
                        }
                        else if (value1 != 0)
                        {
                            flag = true;
                        }
                        else if (horzAxis.__n7031245003a5041e8b66955c())
                        {
                            flag = false;
                        }
                        else
                        {
                            flag = true;
                        }
                        // DrawBarLabels reads the entry back with direct unboxing casts, so the
                        // element types must stay int, int, RectangleF and bool in this order.
                        objArray[0] = index2;
                        objArray[1] = i;
                        objArray[2] = barBounds;
                        objArray[3] = flag;
                        result.Add(objArray);
                    }
                }
            }
        }

        return result;
    }

    /// <summary>
    /// 绘制每个柱子。
    /// </summary>
    private static void DrawBar(IGraphicsCanvas g, DataPoint2 dataPoint, RectangleF bounds, Color color, float zeroX, Axis valueAxis)
    {
        // If the point has a non-zero method_4() fill value, or method_5().method_1() is true, it
        // keeps a copy of the bounds through method_15. This happens before the rounding and
        // border shrink below change the rectangle.
        if (dataPoint.method_4().__nc87ddbf6c11dd6a6d5049953() != 0 || dataPoint.method_5().method_1())
        {
            dataPoint.method_15(new RectangleF(bounds.X, bounds.Y, bounds.Width, bounds.Height));
        }

        // For bars under 10 px tall, the top is truncated to a whole pixel. Only Y moves; the
        // height is not adjusted.
        if (bounds.Height < 10)
        {
            bounds.Y = (int)bounds.Y;
        }

        // 绘制柱子与阴影边角
        bool flag = dataPoint.method_1().method_0().method_8().__n3d9bdc7176c33ae0c226cfd2();
        // The rounded-corner switch normally comes from the owning series through
        // method_1().method_0().method_8(). When the point's method_4().bool_1 is false, the
        // point's own __n3d9bdc7176c33ae0c226cfd2() value takes over.
        if (!dataPoint.method_4().bool_1)
        {
            flag = dataPoint.method_4().__n3d9bdc7176c33ae0c226cfd2();
        }

        bool isApplyRoundCorners = false;
        // Rounded corners are used only for bars reaching more than 2 px past zeroX on one side.
        // That side is the left when valueAxis.__n7031245003a5041e8b66955c() is false and the
        // right when it is true. Bars on the other side, or barely leaving the baseline, keep
        // square corners even if the switch is on.
        if ((bounds.X + 2 < zeroX && flag && !valueAxis.__n7031245003a5041e8b66955c())
            || (bounds.Right - 2 > zeroX && flag && valueAxis.__n7031245003a5041e8b66955c()))
        {
            isApplyRoundCorners = true;
        }

        // The fill is skipped when the point's fill value is 0. Otherwise a brush is built for
        // exactly these bounds and is disposed right after the single fill.
        if (dataPoint.method_4().__nc87ddbf6c11dd6a6d5049953() != 0)
        {
            using (Brush brush = BrushFactory2.smethod_2(dataPoint.method_4(), bounds, isApplyRoundCorners))
            {
                g.FillRectangleFSpan(brush, bounds, -1f);
            }
        }

        // Each dimension loses half of the border width read from method_5(), but only when it is
        // larger than that half. Example: a border of 4 turns a 10 px width into 8, while a 1.5 px
        // width stays 1.5. These shrinks come after the fill, so they only affect the outline
        // drawn by LineRenderer.smethod_2 and the shadow below.
        if (bounds.Width > (dataPoint.method_5().__n4ce403afbd5b097e9c40c948().imethod_0()) / 2d)
        {
            bounds.Width -= (float)(dataPoint.method_5().__n4ce403afbd5b097e9c40c948().imethod_0()) / 2;
        }

        if (bounds.Height > (dataPoint.method_5().__n4ce403afbd5b097e9c40c948().imethod_0()) / 2d)
        {
            bounds.Height -= (float)(dataPoint.method_5().__n4ce403afbd5b097e9c40c948().imethod_0()) / 2;
        }

        LineRenderer.smethod_2(g, bounds, dataPoint.method_5());

        bool zeroAxisPositionToRight = false;
        // zeroAxisPositionToRight is true when the bar ends more than 2 px left of zeroX. Such
        // bars get only the bottom shadow stroke, without the vertical stroke along the right
        // edge.
        if (bounds.Right - 2 < zeroX)
        {
            zeroAxisPositionToRight = true;
        }

        // A shadow is drawn only when dataPoint.__n8566b7f69d0a5faa8ec27fcd() is true and the
        // point has a non-zero fill or line value. It is a 2 px black path one pixel below the
        // bottom edge, running from X+2 to Right+1. Unless zeroAxisPositionToRight is set, it then
        // turns up the right side to 2 px below the top.
        if (dataPoint.__n8566b7f69d0a5faa8ec27fcd())
        {
            if (dataPoint.method_4().__nc87ddbf6c11dd6a6d5049953() != 0 || dataPoint.method_5().__ne1c05a9c3998fd09030bbc05() != 0)
            {
                Pen pen = new Pen(Color.Black, 2f);
                int lineShift = 2;
                int penWidth = 1;
                GraphicsPath path = new GraphicsPath();
                path.AddLine(bounds.X + 2, bounds.Bottom + 1, bounds.Right + 1, bounds.Bottom + 1);
                if (!zeroAxisPositionToRight)
                {
                    path.AddLine(bounds.Right + penWidth, bounds.Bottom + penWidth, bounds.Right + penWidth, bounds.Y + lineShift);
                }
                g.DrawPathSimple(pen, path);
                pen.Dispose();
            }
        }
    }
    /// <summary>
    /// 绘制系列中的每列
    /// </summary>
    internal static void DrawBarLabels(IGraphicsCanvas g, ChartModel chart, Rectangle plotRect, ArrayList barList)
    {
        // An empty plot rectangle means nothing is labelled, whatever barList holds.
        if (ChartHelpers.IsEmptyRectangle(plotRect))
        {
            return;
        }

        SeriesCollection2 seriesList = chart.method_7();
        // Each entry is an object[4] built by one of the layout methods, unboxed with the same
        // types it was stored with. Entry [0] indexes seriesList.method_9 directly. That series'
        // method_22() again selects chart.method_1() or chart.method_2(), so the label is measured
        // against the same axis its bar used.
        for (int i = 0; i < barList.Count; i++)
        {
            object[] objArray = (object[])barList[i];
            int plotIndex = (int)objArray[0];
            int plotIndex2 = (int)objArray[1];
            RectangleF rect = (RectangleF)objArray[2];
            bool flag = (bool)objArray[3];

            Axis axis;
            if (seriesList.method_9(plotIndex).method_22() == AccessLevel.Value0)
            {
                axis = chart.method_1();
            }
            else
            {
                axis = chart.method_2();
            }

            // plotRect.Width is passed as the width argument that LabelLayout.smethod_0 receives
            // when measuring the label.
            Cylinder(g, axis, seriesList, plotIndex, plotIndex2, rect, flag, plotRect.Width);
        }
    }
    /// <summary>
    /// 绘制一个系列里的一列。
    /// </summary>
    private static void Cylinder(
        IGraphicsCanvas g,
        Axis axis,
        SeriesCollection2 seriesList,
        int seriesIndex,
        int itemIndex,
        RectangleF rect,
        bool black,
        int seriesWidth)
    {
        // The label belongs to point itemIndex of series seriesIndex. Its size is measured first
        // because every placement rule below centres on it or subtracts it.
        LabelBox label = seriesList.method_9(seriesIndex).method_11().method_1(itemIndex).method_7();
        SizeF size = LabelLayout.smethod_0(g, axis, seriesList, seriesIndex, itemIndex, seriesWidth);

        #region 计算标签位置
        float x = 0;
        // The label is always centred vertically on the bar. Example: a bar at Y 100 and 20 px
        // tall with a 12 px label gives y = 104; a label taller than the bar starts above it.
        float y = rect.Y + (rect.Height - size.Height) / 2;

        // LabelAlignment.const_9 is not a placement of its own. It is replaced by the value
        // LabelLayout.smethod_12 derives from the series' imethod_20(), and the switch below sees
        // only the resolved value.
        LabelAlignment position = label.__na0b0105825508a37d8af78d0();
        if (position == LabelAlignment.const_9)
        {
            position = LabelLayout.smethod_12(seriesList.imethod_2(seriesIndex).imethod_20());
        }

        switch (position)
        {
            // Centred horizontally on the bar. Example: bar X 50, width 100, label 30 wide gives x
            // = 85.
            case LabelAlignment.const_1:
                x = rect.X + rect.Width / 2 - size.Width / 2;
                break;
            // The label stays inside the bar at the end that touches the baseline. For a
            // right-extending bar (black true) it sits 5 px in from the left edge; for a
            // left-extending bar it sits flush against the right edge.
            case LabelAlignment.const_2:
                if (black)
                {
                    x = rect.X;
                    x += 5;
                }
                else
                {
                    x = rect.X + rect.Width - size.Width;
                }
                break;
            // The label stays inside the bar at its far end. For a right-extending bar it ends 1
            // px beyond the point where it would touch the right edge; for a left-extending bar it
            // starts 6 px in from the left edge.
            case LabelAlignment.const_3:
                if (black)
                {
                    x = rect.X + rect.Width - size.Width;
                    x += -1;
                }
                else
                {
                    x = rect.X;
                    x += 6;
                }
                break;
            // Any other position puts the label just past the far end. For a right-extending bar
            // it starts 5 px after the right edge; for a left-extending bar it ends exactly at the
            // left edge.
            default:
                if (black)
                {
                    x = rect.X + rect.Width;
                    x += 5;
                }
                else
                {
                    x = rect.X - size.Width;
                }
                break;
        }

        // 判断处理
        if (seriesList.method_9(seriesIndex).method_26(new ChartKind[] { ChartKind.const_6 }))
        {
            if (black)
            {
                if (x - LabelLayout.int_0 < rect.X)
                {
                    x += rect.X - (x - LabelLayout.int_0);
                }
            }
            else
            {
                if (x + LabelLayout.int_0 + size.Width > rect.Right)
                {
                    x -= x + LabelLayout.int_0 + size.Width - rect.Right;
                }
                // This checks the label's own setting, not the resolved position. When it was
                // const_9 and the bar is at most 3 px wide, a left-extending bar's label is moved
                // to start at the bar's right edge, that is, on the baseline side.
                if (label.__na0b0105825508a37d8af78d0() == LabelAlignment.const_9 && rect.Width <= 3)
                {
                    x = rect.Right;
                }
            }
        }

        // The label rectangle is stored as integers: the position goes through
        // ChartHelpers.RoundHalfUp and the size through ChartHelpers.RoundUp before the int casts.
        label.method_0().rectangle_1 = new Rectangle(
            (int)ChartHelpers.RoundHalfUp(x),
            (int)ChartHelpers.RoundHalfUp(y),
            (int)ChartHelpers.RoundUp(size.Width),
            (int)ChartHelpers.RoundUp(size.Height));
        // rectangle_1 is written, then method_10 is called, and only afterwards is rectangle_0
        // handed to LabelLayout.smethod_1. Keep that sequence when editing this block.
        label.method_0().method_10();
        #endregion

        LabelLayout.smethod_1(g, axis, seriesList, seriesIndex, itemIndex, label.method_0().rectangle_0);
    }
    /// <summary>
    /// 绘制纵轴分类柱面图
    /// </summary>
    /// <returns>系列高度列表</returns>
    private static ArrayList CalculateCategoryBarLayout(IGraphicsCanvas g, ChartModel chart, ChartSeries2 series, Rectangle plotRect, float zeroX, double crossValue)
    {
        AccessLevel seriesBarType = series.method_22();
        ChartKind axisType = ChartKind.const_6;
        int count = chart.method_7().Count;
        SeriesCollection2 seriesList = chart.method_7();

        Axis horzAxis;
        int countAxis;
        Axis axis;
        ArrayList axisValues;
        // The axis pair is chosen as in CalculateBarLayout, and the list of category keys is built
        // as well. ChartUtils.smethod_77 builds it from seriesList.method_0() or method_2() with
        // chart.__nc9921ec50396ad7d9aecf10f(). The loop runs over this list's length, not over the
        // series' point count.
        if (seriesBarType == AccessLevel.Value0)
        {
            axis = chart.method_1();
            horzAxis = chart.method_9();
            countAxis = seriesList.method_18(AccessLevel.Value0, ChartKind.const_6);
            axisValues = ChartUtils.smethod_77(chart.method_7().method_0(), chart.__nc9921ec50396ad7d9aecf10f());
        }
        else
        {
            axis = chart.method_2();
            horzAxis = chart.method_10();
            countAxis = seriesList.method_18(AccessLevel.Value1, ChartKind.const_6);
            axisValues = ChartUtils.smethod_77(chart.method_7().method_2(), chart.__nc9921ec50396ad7d9aecf10f());
        }

        // The log transform of the range and crossValue matches CalculateBarLayout, so both paths
        // scale values the same way.
        double maximum = horzAxis.__n18dc4d5e261718c95125c1b2() ? ChartHelpers.Log10Value(horzAxis.__nd3d27c4a5258b3c1648283f7()) : horzAxis.__nd3d27c4a5258b3c1648283f7();
        double minimum = horzAxis.__n18dc4d5e261718c95125c1b2() ? ChartHelpers.Log10Value(horzAxis.__n56e1a10eef361a7de3ba7295()) : horzAxis.__n56e1a10eef361a7de3ba7295();
        crossValue = horzAxis.__n18dc4d5e261718c95125c1b2() ? ChartHelpers.Log10Value(crossValue) : crossValue;

        float barWidthPercent = series.__nd6c76e13bcba4c31455923d4() / 100f;
        float gapWidthPercent = series.__n3881cb4abec8244bb9f1f261() / 100f;
        ArrayList result = new ArrayList();
        int axisYValsCount = axisValues.Count;
        // point1Index and point2Index are the axis range ends truncated to int.
        // AxisCalculator.smethod_30 with ptsOrder turns two such keys into a count of intervals.
        // It is used both for the whole span here and for each point's offset inside the loop.
        RankTier ptsOrder = axis.__n02c48cb5daf7fcc504965c5f();
        int point2Index = (int)axis.__n56e1a10eef361a7de3ba7295();
        int point1Index = (int)axis.__nd3d27c4a5258b3c1648283f7();
        int ptsCount = 0;
        // This mirrors the band rule of CalculateBarLayout. With both flags false, the span is the
        // interval count (at least 1) and bars are pulled back half an interval. Otherwise one
        // more interval is added so the last key also gets a full band. Example: a span of 9 with
        // a flag set gives 10 intervals; over 300 px, axisInterval is 30.
        if (!axis.__n3f0903e7038c3d6a89ebfffa() && !chart.__n0af72d3f56f39a01b652fd81())
        {
            ptsCount = AxisCalculator.smethod_30(ptsOrder, point1Index, point2Index, chart.__nc9921ec50396ad7d9aecf10f());
            if (ptsCount == 0)
            {
                ptsCount = 1;
            }
        }
        else
        {
            ptsCount = AxisCalculator.smethod_30(ptsOrder, point1Index, point2Index, chart.__nc9921ec50396ad7d9aecf10f()) + 1;
        }
        double axisInterval = (double)plotRect.Height / ptsCount;

        for (int z = 0; z < axisYValsCount; z++)
        {
            DataPoint2 serValue = series.method_11().method_1(z);
            // This is the same slot split as CalculateBarLayout, with axisInterval in place of
            // rangeWidth. The inputs do not change between iterations.
            float num5 = (float)(axisInterval / (countAxis - (barWidthPercent * (countAxis - 1)) + gapWidthPercent));
            float num6 = num5 * barWidthPercent;
            float num7 = num5 * gapWidthPercent;

            // Each key must print as an integer, or int.Parse throws a FormatException. The key is
            // adjusted by AxisCalculator.smethod_33, and its interval count from point2Index sets
            // the slot start. Example: 4 intervals of 30 px give strideHeight 120, or 105 once
            // half an interval is removed.
            int y2Value = int.Parse(axisValues[z].ToString());
            y2Value = AxisCalculator.smethod_33(ptsOrder, y2Value, chart.__nc9921ec50396ad7d9aecf10f());

            int ptsGetCount = AxisCalculator.smethod_30(ptsOrder, y2Value, point2Index, chart.__nc9921ec50396ad7d9aecf10f());
            float strideHeight = (float)(axisInterval * ptsGetCount);
            if (!axis.__n3f0903e7038c3d6a89ebfffa() && !chart.__n0af72d3f56f39a01b652fd81())
            {
                strideHeight -= (float)(axisInterval / 2);
            }

            // With axis.__n7031245003a5041e8b66955c() true, slots run down from plotRect.Y.
            // Otherwise they run up from plotRect.Bottom, where num5 is also subtracted so BarY is
            // still the bar's top edge. Half the gap comes before the first series in both
            // directions.
            float BarY = 0;
            if (axis.__n7031245003a5041e8b66955c())
            {
                BarY = (float)(plotRect.Y + strideHeight + num7 / 2);
            }
            else
            {
                BarY = plotRect.Y + plotRect.Height - num5 - strideHeight - num7 / 2;
            }

            int plotIndex = seriesList.method_24(series, seriesBarType, new ChartKind[] { axisType });
            int index2 = series.method_30();

            // The series offset plotIndex*(num5 - num6) is added when slots run downward and
            // subtracted when they run upward. Later series therefore move further along the same
            // direction as the categories.
            if (axis.__n7031245003a5041e8b66955c())
            {
                BarY += plotIndex * (num5 - num6);
            }
            else
            {
                BarY -= plotIndex * (num5 - num6);
            }

            // A null point, or one whose imethod_2() is true, yields no bar and no entry.
            if (serValue != null && !serValue.imethod_2())
            {
                double value1 = serValue.__na85700f27edee9e1be1fc1c1();
                // This is the same signed length as in CalculateBarLayout: crossValue minus the
                // value, scaled to plotRect.Width. A positive result means the value lies below
                // crossValue.
                float num12 = (float)(crossValue - value1) / (float)(maximum - minimum) * plotRect.Width;

                // A zero length is flagged so the bar is not painted, while its entry is still
                // produced.
                bool isLineVisible = false;
                if (num12 == 0)
                {
                    isLineVisible = true;
                }

                float zeroValueX = zeroX;
                ErrorBar lineMark = series.method_5();

                PointF point = new PointF(zeroX, BarY + num5 / 2);
                double num14 = 0d;
                double num15 = 0f;
                float num16 = 0f;
                float num17 = 0f;

                // Error amounts come from the same three sources as in CalculateBarLayout, with
                // the per-point lists indexed by z. The anchor then moves from zeroX to the bar's
                // far end before ErrorBar.method_0 receives it.
                if (lineMark != null)
                {
                    switch (lineMark.__n15afb8c282ceb822a70985bd())
                    {
                        case NodeKind3.Value0:
                            num14 = lineMark.__n2766e60a59bd7d5e6080c40e().Count > z ? lineMark.method_3(lineMark.__n2766e60a59bd7d5e6080c40e()[z]) : 0d;
                            num15 = lineMark.__nb5eaf72f420fd39c5074ef2c().Count > z ? lineMark.method_3(lineMark.__nb5eaf72f420fd39c5074ef2c()[z]) : 0d;
                            break;
                        case NodeKind3.Value1:
                            num14 = lineMark.__nfe1efa6701e9c6ed86da6152();
                            num15 = num14;
                            break;
                        case NodeKind3.Value2:
                            num14 = lineMark.__nfe1efa6701e9c6ed86da6152() * System.Math.Abs(value1) / 100d;
                            num15 = num14;
                            break;
                    }
                    num16 = (float)num14 / (float)(maximum - minimum) * plotRect.Width;
                    num17 = (float)num15 / (float)(maximum - minimum) * plotRect.Width;

                    if (!horzAxis.__n7031245003a5041e8b66955c())
                    {
                        point.X -= num12;
                    }
                    else
                    {
                        point.X += num12;
                    }
                    lineMark.method_0(point, num16, num17);
                }

                // The flag test is written the other way round from CalculateBarLayout but gives
                // the same rule. With horzAxis.__n7031245003a5041e8b66955c() false, a positive
                // length moves the left edge left by that amount, and a negative one is flipped
                // and starts at zeroX. With the flag true, only negative lengths move the left
                // edge.
                if (!horzAxis.__n7031245003a5041e8b66955c())
                {
                    if (num12 < 0)
                    {
                        num12 = -num12;
                    }
                    else
                    {
                        zeroValueX -= num12;
                    }
                }
                else
                {
                    if (num12 < 0)
                    {
                        num12 = -num12;
                        zeroValueX -= num12;
                    }
                }

                // Clipping runs in a different order from CalculateBarLayout. Top and bottom are
                // trimmed unconditionally, and the visibility test is horizontal. A bar wholly
                // left or right of plotRect is dropped, and one overlapping a side is trimmed on
                // that side only.
                RectangleF barBounds = new RectangleF(zeroValueX, BarY, num12 + 1, num5);
                if (barBounds.Y < plotRect.Y)
                {
                    barBounds.Height -= plotRect.Y - barBounds.Y;
                    barBounds.Y = plotRect.Y;
                }
                // The bottom edge may overshoot plotRect.Bottom by one pixel before it is trimmed.
                if (barBounds.Bottom > plotRect.Bottom + 1)
                {
                    barBounds.Height -= barBounds.Bottom - plotRect.Bottom;
                }
                if (barBounds.Right >= plotRect.X && barBounds.Left <= plotRect.Right)
                {
                    if (barBounds.X < plotRect.X)
                    {
                        barBounds.Width -= plotRect.X - barBounds.X;
                        barBounds.X = plotRect.X;
                    }
                    else if (barBounds.Right > plotRect.Right)
                    {
                        barBounds.Width -= barBounds.Right - plotRect.Right;
                    }
                    // Bars whose visible height fell below about a third of num5 produce no entry,
                    // exactly as in CalculateBarLayout.
                    if (barBounds.Height + 1 >= (num5 - 1) / 3)
                    {
                        if (!isLineVisible)
                        {
                            DrawBar(g, serValue, barBounds, chart.method_14(series.__nfa12ab50904310729f5c558e()).method_0(index2), zeroX, horzAxis);
                        }
                        // The side flag and the entry layout match CalculateBarLayout, so
                        // DrawBarLabels can read entries from either method.
                        object[] objArray = new object[4];
                        bool flag;
                        if (barBounds.X < zeroX)
                        {
                            flag = false;
                        }
                        else if (value1 != 0)
                        {
                            flag = true;
                        }
                        else if (horzAxis.__n7031245003a5041e8b66955c())
                        {
                            flag = false;
                        }
                        else
                        {
                            flag = true;
                        }
                        objArray[0] = index2;
                        objArray[1] = z;
                        objArray[2] = barBounds;
                        objArray[3] = flag;
                        result.Add(objArray);
                    }
                }
            }
        }

        return result;
    }

    /// <summary>
    /// 绘制纵轴堆积柱面图
    /// </summary>
    /// <returns>系列的高度列表</returns>
    internal static ArrayList CalculateOverlappedLayout(IGraphicsCanvas g, ChartModel chart, ChartSeries2 series, Rectangle plotRect, int categoryCount)
    {
        AccessLevel seriesBarType = series.method_22();
        // Stacked bars are matched by ChartKind.const_7. Both the slot split count and the
        // stacking list below are taken for that kind only.
        ChartKind axisType = ChartKind.const_7;
        SeriesCollection2 seriesList = chart.method_7();
        int seriesCount = seriesList.Count;

        Axis horzAxis;
        Axis axis;
        int countAxis;
        if (seriesBarType == AccessLevel.Value0)
        {
            axis = chart.method_1();
            horzAxis = chart.method_9();
            countAxis = seriesList.method_18(AccessLevel.Value0, axisType);
        }
        else
        {
            axis = chart.method_2();
            horzAxis = chart.method_10();
            countAxis = seriesList.method_18(AccessLevel.Value1, axisType);
        }

        // zeroValueX is where the value 0 falls on horzAxis; no cross value is involved. Example:
        // range -50..100 over 300 px. With __n7031245003a5041e8b66955c() false it is
        // plotRect.Right - 200, which equals plotRect.X + 100. With the flag true it is plotRect.X
        // + 200, since values then grow leftward.
        float zeroValueX = 0;
        if (horzAxis.__n7031245003a5041e8b66955c())
        {
            zeroValueX = plotRect.X + (float)horzAxis.__nd3d27c4a5258b3c1648283f7() / (float)(horzAxis.__nd3d27c4a5258b3c1648283f7() - horzAxis.__n56e1a10eef361a7de3ba7295()) * plotRect.Width;
        }
        else
        {
            zeroValueX = plotRect.Right - (float)horzAxis.__nd3d27c4a5258b3c1648283f7() / (float)(horzAxis.__nd3d27c4a5258b3c1648283f7() - horzAxis.__n56e1a10eef361a7de3ba7295()) * plotRect.Width;
        }

        // The handoff happens after zeroValueX is computed, and the category variant uses it as
        // its zeroX.
        if (axis.__n1f39eded36cd314c88345af8() == SelectionMode2.Value2)
        {
            return CalculateCategoryOverlappedLayout(g, chart, series, plotRect, zeroValueX);
        }
        // Unlike CalculateBarLayout, no log transform is applied. The width formulas below also
        // read the range ends straight from horzAxis.
        double maximum = horzAxis.__nd3d27c4a5258b3c1648283f7();
        double minimum = horzAxis.__n56e1a10eef361a7de3ba7295();

        float barWidthPercent = series.__nd6c76e13bcba4c31455923d4() / 100f;
        float gapWidthPercent = series.__n3881cb4abec8244bb9f1f261() / 100f;

        ArrayList result = new ArrayList();
        int n = 0;
        if (!axis.__n3f0903e7038c3d6a89ebfffa() && !chart.__n0af72d3f56f39a01b652fd81())
        {
            n = categoryCount - 1;
            if (n == 0)
            {
                n = 1;
            }
        }
        else
        {
            n = categoryCount;
        }

        double rangeWidth = (double)plotRect.Height / n;
        float valueHeight = 0;

        // sameOrderList holds the ChartKind.const_7 series on this axis pair, and plotIndex is
        // this series' position in it. Only series before it at the same index add to its stack. A
        // plotIndex of -1 means the series is not in that list, and an empty result is returned.
        IList sameOrderList = seriesList.method_22(seriesBarType, new ChartKind[] { axisType });
        int plotIndex = seriesList.method_24(series, seriesBarType, new ChartKind[] { axisType });
        if (plotIndex == -1)
        {
            return result;
        }
        int index2 = series.method_30();
        PointCollection values = series.method_11();
        // beforeBounds carries the last painted bar's bounds and side flag from one category to
        // the next for ConnectSeriesLines. It starts empty, so the first bar has nothing to join.
        ArrayList beforeBounds = new ArrayList();

        for (int i = 0; i < values.Count; i++)
        {
            DataPoint2 value = values.method_1(i);
            float num5 = (float)rangeWidth / (countAxis - (barWidthPercent * (countAxis - 1)) + gapWidthPercent);
            float num6 = num5 * barWidthPercent;
            float num7 = num5 * gapWidthPercent;

            valueHeight = plotIndex * (num5 - num6);
            float num9 = (float)rangeWidth * i + num7 / 2 + valueHeight;
            if (!axis.__n3f0903e7038c3d6a89ebfffa() && !chart.__n0af72d3f56f39a01b652fd81())
            {
                num9 -= (float)(rangeWidth / 2);
            }

            if (!axis.__n7031245003a5041e8b66955c())
            {
                num9 = plotRect.Y + plotRect.Height - num9 - num5;
            }
            else
            {
                num9 = plotRect.Y + num9;
            }

            // boundsList collects this category's [bounds, flag] pair for the connector. It stays
            // empty when nothing is painted, and then beforeBounds keeps pointing at the last bar
            // that was.
            ArrayList boundsList = new ArrayList();
            if (value != null)
            {
                // num11 becomes the running stack end: the value plus every earlier series' value
                // at this index with the same sign. A zero value joins the positive branch;
                // earlier zeros fall into the negative test (<= 0) and add nothing. Example:
                // earlier values 3, -2, 5 with a current value of 4 give 12; a current value of -1
                // gives -3.
                double value1 = value.__na85700f27edee9e1be1fc1c1();
                double num11 = value1;
                if (value1 >= 0)
                {
                    for (int j = 0; j < plotIndex; j++)
                    {
                        DataPoint2 valueItem1 = ((ChartSeries2)sameOrderList[j]).method_11().method_1(i);
                        if (valueItem1 != null)
                        {
                            double num13 = valueItem1.__na85700f27edee9e1be1fc1c1();
                            if (num13 > 0)
                            {
                                num11 += num13;
                            }
                        }
                    }
                }
                else
                {
                    for (int j = 0; j < plotIndex; j++)
                    {
                        DataPoint2 valueItem1 = ((ChartSeries2)sameOrderList[j]).method_11().method_1(i);
                        if (valueItem1 != null)
                        {
                            double num13 = valueItem1.__na85700f27edee9e1be1fc1c1();
                            if (num13 <= 0)
                            {
                                num11 += num13;
                            }
                        }
                    }
                }
                // num14 is the bar's own length, and num15 is the distance from zeroValueX to the
                // far end of the whole stack, both in pixels. Example: range -50..100 over 300 px
                // (2 px per unit), value 4 with a stack end of 12 gives num14 = 8 and num15 = 24.
                float num14 = (float)System.Math.Abs(value1) / (float)(horzAxis.__nd3d27c4a5258b3c1648283f7() - horzAxis.__n56e1a10eef361a7de3ba7295()) * plotRect.Width;
                float num15 = (float)System.Math.Abs(num11) / (float)(horzAxis.__nd3d27c4a5258b3c1648283f7() - horzAxis.__n56e1a10eef361a7de3ba7295()) * plotRect.Width;

                // A zero-length bar is not painted but still gets an entry, so its label can still
                // be placed.
                bool isLineVisible = false;
                if (num14 == 0)
                {
                    isLineVisible = true;
                }

                // The error mark is anchored at the far end of the stack, num15 away from
                // zeroValueX, rather than at the bar's own length. The direction comes from the
                // value's sign combined with horzAxis.__n7031245003a5041e8b66955c().
                ErrorBar lineMark = series.method_5();
                PointF point = new PointF(zeroValueX, num9 + num5 / 2);
                double num17 = 0d;
                double num18 = 0d;
                float num19 = 0f;
                float num20 = 0f;

                if (lineMark != null)
                {
                    switch (lineMark.__n15afb8c282ceb822a70985bd())
                    {
                        case NodeKind3.Value0:
                            num17 = lineMark.__n2766e60a59bd7d5e6080c40e().Count > i ? lineMark.method_3(lineMark.__n2766e60a59bd7d5e6080c40e()[i]) : 0d;
                            num18 = lineMark.__nb5eaf72f420fd39c5074ef2c().Count > i ? lineMark.method_3(lineMark.__nb5eaf72f420fd39c5074ef2c()[i]) : 0d;
                            break;
                        case NodeKind3.Value1:
                            num17 = lineMark.__nfe1efa6701e9c6ed86da6152();
                            num18 = num17;
                            break;
                        case NodeKind3.Value2:
                            num17 = lineMark.__nfe1efa6701e9c6ed86da6152() * System.Math.Abs(value1) / 100d;
                            num18 = num17;
                            break;
                    }
                    num19 = (float)num17 / (float)(horzAxis.__nd3d27c4a5258b3c1648283f7() - horzAxis.__n56e1a10eef361a7de3ba7295()) * plotRect.Width;
                    num20 = (float)num18 / (float)(horzAxis.__nd3d27c4a5258b3c1648283f7() - horzAxis.__n56e1a10eef361a7de3ba7295()) * plotRect.Width;

                    if (!horzAxis.__n7031245003a5041e8b66955c())
                    {
                        if (value1 < 0)
                        {
                            point.X -= num15;
                        }
                        else
                        {
                            point.X += num15;
                        }
                    }
                    else
                    {
                        if (value1 < 0)
                        {
                            point.X += num15;
                        }
                        else
                        {
                            point.X -= num15;
                        }
                    }
                    lineMark.method_0(point, num19, num20);
                }

                // num15 is reused here as the bar's left edge. With
                // horzAxis.__n7031245003a5041e8b66955c() false, a positive bar starts where the
                // earlier stack ended (zero + num15 - num14), and a negative bar starts at its far
                // end (zero - num15). Example: 4 stacked on 8 spans zero+16 to zero+24; -1 under
                // -2 spans zero-6 to zero-4. A true flag mirrors both cases.
                if (!horzAxis.__n7031245003a5041e8b66955c())
                {
                    if (value1 >= 0)
                    {
                        num15 = zeroValueX + num15 - num14;
                    }
                    else
                    {
                        num15 = zeroValueX - num15;
                    }
                }
                else
                {
                    if (value1 >= 0)
                    {
                        num15 = zeroValueX - num15;
                    }
                    else
                    {
                        num15 = zeroValueX + num15 - num14;
                    }
                }

                // The width is exactly num14 here, with none of the extra pixel the unstacked
                // layout adds, so stacked pieces meet edge to edge.
                RectangleF barBounds = new RectangleF(num15, num9, num14, num5);
                if (barBounds.X < plotRect.X)
                {
                    barBounds.Width -= plotRect.X - barBounds.X;
                    barBounds.X = plotRect.X;
                }
                if (barBounds.Right > plotRect.Right + 1)
                {
                    barBounds.Width -= barBounds.Right - plotRect.Right;
                }
                // Vertical clipping and the visibility test follow CalculateBarLayout.
                if (barBounds.Bottom >= plotRect.Y && barBounds.Y <= plotRect.Bottom)
                {
                    if (barBounds.Y < plotRect.Y)
                    {
                        barBounds.Height -= plotRect.Y - barBounds.Y;
                        barBounds.Y = plotRect.Y;
                    }
                    else if (barBounds.Bottom > plotRect.Bottom)
                    {
                        barBounds.Height -= barBounds.Bottom - plotRect.Bottom;
                    }
                    if (barBounds.Height + 1 >= (num5 - 1) / 3)
                    {
                        if (!isLineVisible)
                        {
                            DrawBar(g, value, barBounds, chart.method_14(series.__nfa12ab50904310729f5c558e()).method_0(index2), zeroValueX, horzAxis);
                        }

                        object[] objArray = new object[4];
                        bool flag;
                        // The side flag compares the bar's horizontal midpoint with zeroValueX. A
                        // stacked piece counts as right-extending when its centre is right of the
                        // baseline, even if it never touches the baseline.
                        if (barBounds.X + barBounds.Width / 2 < zeroValueX)
                        {
                            flag = false;
                        }
                        else if (value1 != 0)
                        {
                            flag = true;
                        }
                        else if (horzAxis.__n7031245003a5041e8b66955c())
                        {
                            flag = false;
                        }
                        else
                        {
                            flag = true;
                        }
                        objArray[0] = index2;
                        objArray[1] = i;
                        objArray[2] = barBounds;
                        objArray[3] = flag;

                        // Points whose imethod_2() is true are still painted and still join the
                        // connector line, but no label entry is returned for them.
                        if (!value.imethod_2())
                        {
                            result.Add(objArray);
                        }

                        // Bounds are recorded for connectors only when
                        // series.__n357fa0f58abce7dc57c17aff() is true. ConnectSeriesLines checks
                        // the same flag again before drawing.
                        if (series.__n357fa0f58abce7dc57c17aff())
                        {
                            boundsList.Add(barBounds);
                            boundsList.Add(flag);
                        }
                    }
                }
            }
            // This runs for every category, painted or not. With an empty boundsList it draws
            // nothing and leaves beforeBounds as it was.
            ConnectSeriesLines(g, series, ref beforeBounds, boundsList);
        }

        return result;
    }
    /// <summary>
    /// Draws one connector from the previous painted bar to the current one, then makes the current
    /// bar the new previous bar. Both lists hold a [RectangleF, bool] pair. previousBounds is
    /// passed by ref because the caller's variable itself must be replaced.
    /// </summary>
    private static void ConnectSeriesLines(IGraphicsCanvas g, ChartSeries2 series, ref ArrayList previousBounds, ArrayList currentBounds)
    {
        if (previousBounds.Count > 0 && currentBounds.Count > 0 && series.__n357fa0f58abce7dc57c17aff())
        {
            RectangleF rect1 = (RectangleF)previousBounds[0];
            bool num1 = (bool)previousBounds[1];
            RectangleF rect2 = (RectangleF)currentBounds[0];
            bool num2 = (bool)currentBounds[1];

            PointF point1, point2;
            // If the previous bar is higher up (smaller Y, as Y grows downward), the line runs
            // from its bottom edge to the current bar's top edge. Otherwise it runs from its top
            // edge to the current bar's bottom edge. Either way it crosses the gap between the two
            // bars.
            if (rect1.Y < rect2.Y)
            {
                // Each end point uses the bar's far edge: Right when its flag marks it
                // right-extending, Left otherwise.
                if (num1)
                {
                    point1 = new PointF(rect1.Right, rect1.Bottom);
                }
                else
                {
                    point1 = new PointF(rect1.Left, rect1.Bottom);
                }
                if (num2)
                {
                    point2 = new PointF(rect2.Right, rect2.Top);
                }
                else
                {
                    point2 = new PointF(rect2.Left, rect2.Top);
                }
            }
            else
            {
                if (num1)
                {
                    point1 = new PointF(rect1.Right, rect1.Top);
                }
                else
                {
                    point1 = new PointF(rect1.Left, rect1.Top);
                }
                if (num2)
                {
                    point2 = new PointF(rect2.Right, rect2.Bottom);
                }
                else
                {
                    point2 = new PointF(rect2.Left, rect2.Bottom);
                }
            }

            // The line is drawn with the series' method_19() style through LineRenderer.smethod_1.
            LineRenderer.smethod_1(g, point1, point2, series.method_19());
        }

        // previousBounds is replaced only when the current category painted something, so a
        // category with no bar is bridged. Bars at categories 0 and 2 are joined directly when
        // category 1 drew nothing. The list is stored as is, not copied; each caller builds a new
        // boundsList per category.
        if (currentBounds.Count > 0)
        {
            previousBounds = currentBounds;
        }
    }
    /// <summary>
    /// 绘制横轴堆积柱面图
    /// </summary>
    /// <returns>系列高度列表</returns>
    private static ArrayList CalculateCategoryOverlappedLayout(IGraphicsCanvas g, ChartModel chart, ChartSeries2 series, Rectangle plotRect, float zeroX)
    {
        AccessLevel seriesBarType = series.method_22();
        // This is the key-based twin of CalculateOverlappedLayout. It uses the same
        // ChartKind.const_7 stacking, and zeroX arrives already computed by the caller.
        ChartKind axisType = ChartKind.const_7;

        SeriesCollection2 seriesList = chart.method_7();
        int count = seriesList.Count;

        Axis horzAxis;
        Axis axis;
        int countAxis;
        ArrayList axisValues;
        if (seriesBarType == AccessLevel.Value0)
        {
            axis = chart.method_1();
            horzAxis = chart.method_9();
            countAxis = seriesList.method_18(AccessLevel.Value0, axisType);
            // The category keys come from ChartUtils.smethod_77 exactly as in
            // CalculateCategoryBarLayout, and the loop runs over their count.
            axisValues = ChartUtils.smethod_77(chart.method_7().method_0(), chart.__nc9921ec50396ad7d9aecf10f());
        }
        else
        {
            axis = chart.method_2();
            horzAxis = chart.method_10();
            countAxis = seriesList.method_18(AccessLevel.Value1, axisType);
            axisValues = ChartUtils.smethod_77(chart.method_7().method_2(), chart.__nc9921ec50396ad7d9aecf10f());
        }

        double maximum = horzAxis.__nd3d27c4a5258b3c1648283f7();
        double minimum = horzAxis.__n56e1a10eef361a7de3ba7295();
        float barWidthPercent = series.__nd6c76e13bcba4c31455923d4() / 100f;
        float gapWidthPercent = series.__n3881cb4abec8244bb9f1f261() / 100f;

        ArrayList result = new ArrayList();
        int axisYValsCount = axisValues.Count;
        RankTier ptsOrder = axis.__n02c48cb5daf7fcc504965c5f();
        int point2Index = (int)axis.__n56e1a10eef361a7de3ba7295();
        int point1Index = (int)axis.__nd3d27c4a5258b3c1648283f7();
        int ptsCount = 0;
        // Interval counting matches CalculateCategoryBarLayout: the key span (at least 1) when
        // both flags are false, and the span plus one otherwise.
        if (!axis.__n3f0903e7038c3d6a89ebfffa() && !chart.__n0af72d3f56f39a01b652fd81())
        {
            ptsCount = AxisCalculator.smethod_30(ptsOrder, point1Index, point2Index, chart.__nc9921ec50396ad7d9aecf10f());
            if (ptsCount == 0)
            {
                ptsCount = 1;
            }
        }
        else
        {
            ptsCount = AxisCalculator.smethod_30(ptsOrder, point1Index, point2Index, chart.__nc9921ec50396ad7d9aecf10f()) + 1;
        }
        double axisInterval = (double)plotRect.Height / ptsCount;

        ArrayList beforeBounds = new ArrayList();
        for (int z = 0; z < axisYValsCount; z++)
        {
            DataPoint2 serValue = series.method_11().method_1(z);
            // axisHeight here plays the part num5 plays in the other layouts: the height of one
            // bar in a slot of axisInterval.
            float axisHeight = (float)(axisInterval / (countAxis - (barWidthPercent * (countAxis - 1)) + gapWidthPercent));
            float num6 = axisHeight * barWidthPercent;
            float num7 = axisHeight * gapWidthPercent;
            // Keys must parse as integers. After AxisCalculator.smethod_33 adjusts a key, its
            // interval count from point2Index places the slot.
            int y2Value = int.Parse(axisValues[z].ToString());
            y2Value = AxisCalculator.smethod_33(ptsOrder, y2Value, chart.__nc9921ec50396ad7d9aecf10f());
            int ptsGetCount = AxisCalculator.smethod_30(ptsOrder, y2Value, point2Index, chart.__nc9921ec50396ad7d9aecf10f());

            float strideHeight = (float)(axisInterval * ptsGetCount);
            if (!axis.__n3f0903e7038c3d6a89ebfffa() && !chart.__n0af72d3f56f39a01b652fd81())
            {
                strideHeight -= (float)(axisInterval / 2);
            }

            // Slots run down from plotRect.Y when axis.__n7031245003a5041e8b66955c() is true and
            // up from the bottom otherwise, with half the gap before the first series.
            float barY = 0;
            if (axis.__n7031245003a5041e8b66955c())
            {
                barY = (float)(plotRect.Y + strideHeight + num7 / 2);
            }
            else
            {
                barY = plotRect.Y + plotRect.Height - axisHeight - strideHeight - num7 / 2;
            }

            // The stacking list and plotIndex are fetched inside the loop. A plotIndex of -1
            // returns on the first key, before anything is added.
            IList sameOrderList = seriesList.method_22(seriesBarType, new ChartKind[] { axisType });
            int plotIndex = seriesList.method_24(series, seriesBarType, new ChartKind[] { axisType });
            if (plotIndex == -1)
            {
                return result;
            }
            int index2 = series.method_30();
            // The series offset follows the slot direction, as in CalculateCategoryBarLayout.
            if (axis.__n7031245003a5041e8b66955c())
            {
                barY += plotIndex * (axisHeight - num6);
            }
            else
            {
                barY -= plotIndex * (axisHeight - num6);
            }

            ArrayList boundsList = new ArrayList();
            if (serValue != null)
            {
                // The running stack end is formed exactly as in CalculateOverlappedLayout: the
                // value plus the same-signed values of earlier series at this key's index.
                double value1 = serValue.__na85700f27edee9e1be1fc1c1();
                double num11 = value1;
                if (value1 >= 0)
                {
                    for (int k = 0; k < plotIndex; k++)
                    {
                        DataPoint2 valItem1 = ((ChartSeries2)sameOrderList[k]).method_11().method_1(z);
                        if (valItem1 != null)
                        {
                            double num13 = valItem1.__na85700f27edee9e1be1fc1c1();
                            if (num13 > 0)
                            {
                                num11 += num13;
                            }
                        }
                    }
                }
                else
                {
                    for (int k = 0; k < plotIndex; k++)
                    {
                        DataPoint2 valItem1 = ((ChartSeries2)sameOrderList[k]).method_11().method_1(z);
                        if (valItem1 != null)
                        {
                            double num13 = valItem1.__na85700f27edee9e1be1fc1c1();
                            if (num13 <= 0)
                            {
                                num11 += num13;
                            }
                        }
                    }
                }

                // num14 is this piece's length and num15 the distance from zeroX to the stack's
                // far end, both scaled to plotRect.Width.
                float num14 = (float)System.Math.Abs(value1) / (float)(horzAxis.__nd3d27c4a5258b3c1648283f7() - horzAxis.__n56e1a10eef361a7de3ba7295()) * plotRect.Width;
                float num15 = (float)System.Math.Abs(num11) / (float)(horzAxis.__nd3d27c4a5258b3c1648283f7() - horzAxis.__n56e1a10eef361a7de3ba7295()) * plotRect.Width;

                bool isLineVisible = false;
                if (num14 == 0)
                {
                    isLineVisible = true;
                }

                ErrorBar lineMark = series.method_5();
                PointF point = new PointF(zeroX, barY + axisHeight / 2);
                double num17 = 0f;
                double num18 = 0f;
                float num19 = 0f;
                float num20 = 0f;

                // The error mark is anchored at the stack's far end, as in
                // CalculateOverlappedLayout, with per-point lists indexed by z.
                if (lineMark != null)
                {
                    switch (lineMark.__n15afb8c282ceb822a70985bd())
                    {
                        case NodeKind3.Value0:
                            num17 = lineMark.__n2766e60a59bd7d5e6080c40e().Count > z ? lineMark.method_3(lineMark.__n2766e60a59bd7d5e6080c40e()[z]) : 0d;
                            num18 = lineMark.__nb5eaf72f420fd39c5074ef2c().Count > z ? lineMark.method_3(lineMark.__nb5eaf72f420fd39c5074ef2c()[z]) : 0d;
                            break;
                        case NodeKind3.Value1:
                            num17 = lineMark.__nfe1efa6701e9c6ed86da6152();
                            num18 = num17;
                            break;
                        case NodeKind3.Value2:
                            num17 = lineMark.__nfe1efa6701e9c6ed86da6152() * System.Math.Abs(value1) / 100d;
                            num18 = num17;
                            break;
                    }
                    num19 = (float)num17 / (float)(horzAxis.__nd3d27c4a5258b3c1648283f7() - horzAxis.__n56e1a10eef361a7de3ba7295()) * plotRect.Width;
                    num20 = (float)num18 / (float)(horzAxis.__nd3d27c4a5258b3c1648283f7() - horzAxis.__n56e1a10eef361a7de3ba7295()) * plotRect.Width;

                    if (!horzAxis.__n7031245003a5041e8b66955c())
                    {
                        if (value1 < 0)
                        {
                            point.X -= num15;
                        }
                        else
                        {
                            point.X += num15;
                        }
                    }
                    else
                    {
                        if (value1 < 0)
                        {
                            point.X += num15;
                        }
                        else
                        {
                            point.X -= num15;
                        }
                    }
                    lineMark.method_0(point, num19, num20);
                }

                // The left-edge rule for stacked pieces is the same as in
                // CalculateOverlappedLayout. Positive pieces start where the earlier stack ended,
                // and negative pieces start at their far end, mirrored when the flag is true.
                if (!horzAxis.__n7031245003a5041e8b66955c())
                {
                    if (value1 >= 0)
                    {
                        num15 = zeroX + num15 - num14;
                    }
                    else
                    {
                        num15 = zeroX - num15;
                    }
                }
                else
                {
                    if (value1 >= 0)
                    {
                        num15 = zeroX - num15;
                    }
                    else
                    {
                        num15 = zeroX + num15 - num14;
                    }
                }

                // Clipping follows CalculateCategoryBarLayout: top and bottom first, then the
                // horizontal visibility test and a trim on one side.
                RectangleF barBounds = new RectangleF(num15, barY, num14, axisHeight);
                if (barBounds.Y < plotRect.Y)
                {
                    barBounds.Height -= plotRect.Y - barBounds.Y;
                    barBounds.Y = plotRect.Y;
                }
                if (barBounds.Bottom > plotRect.Bottom + 1)
                {
                    barBounds.Height -= barBounds.Bottom - plotRect.Bottom;
                }
                if (barBounds.Right >= plotRect.X && barBounds.Left <= plotRect.Right)
                {
                    if (barBounds.X < plotRect.X)
                    {
                        barBounds.Width -= plotRect.X - barBounds.X;
                        barBounds.X = plotRect.X;
                    }
                    else if (barBounds.Right > plotRect.Right)
                    {
                        barBounds.Width -= barBounds.Right - plotRect.Right;
                    }
                    if (barBounds.Height + 1 >= (axisHeight - 1) / 3)
                    {
                        if (!isLineVisible)
                        {
                            DrawBar(g, serValue, barBounds, chart.method_14(series.__nfa12ab50904310729f5c558e()).method_0(index2), zeroX, horzAxis);
                        }
                        object[] objArray = new object[4];
                        bool flag;
                        // The side flag uses the piece's midpoint against zeroX, as in the other
                        // stacked layouts.
                        if (barBounds.X + barBounds.Width / 2 < zeroX)
                        {
                            flag = false;
                        }
                        else if (value1 != 0)
                        {
                            flag = true;
                        }
                        else if (horzAxis.__n7031245003a5041e8b66955c())
                        {
                            flag = false;
                        }
                        else
                        {
                            flag = true;
                        }
                        objArray[0] = index2;
                        objArray[1] = z;
                        objArray[2] = barBounds;
                        objArray[3] = flag;

                        // Pieces whose imethod_2() is true are painted and can be connected, but
                        // they get no label entry.
                        if (!serValue.imethod_2())
                        {
                            result.Add(objArray);
                        }

                        if (series.__n357fa0f58abce7dc57c17aff())
                        {
                            boundsList.Add(barBounds);
                            boundsList.Add(flag);
                        }
                    }
                }
            }
            // The connector links this category's piece to the last painted one, bridging keys
            // that produced nothing.
            ConnectSeriesLines(g, series, ref beforeBounds, boundsList);
        }
        return result;
    }
    /// <summary>
    /// 纵轴百分比堆积型柱面图绘制处理
    /// </summary>
    /// <returns>系列的高度列表</returns>
    internal static ArrayList CalculatePercentLayout(IGraphicsCanvas g, ChartModel chart, ChartSeries2 series, Rectangle plotRect, int categoryCount)
    {
        AccessLevel seriesBarType = series.method_22();
        // Percent stacks are matched by ChartKind.const_8.
        ChartKind axisType = ChartKind.const_8;

        SeriesCollection2 seriesList = chart.method_7();
        int seriesCount = seriesList.Count;

        Axis horzAxis;
        Axis axis;
        int countAxis;
        if (seriesBarType == AccessLevel.Value0)
        {
            axis = chart.method_1();
            horzAxis = chart.method_9();
            countAxis = seriesList.method_18(AccessLevel.Value0, axisType);
        }
        else
        {
            axis = chart.method_2();
            horzAxis = chart.method_10();
            countAxis = seriesList.method_18(AccessLevel.Value1, axisType);
        }

        // zeroValueX is computed as in CalculateOverlappedLayout: the position of value 0 on
        // horzAxis, mirrored by __n7031245003a5041e8b66955c().
        float zeroValueX = 0;
        if (horzAxis.__n7031245003a5041e8b66955c())
        {
            zeroValueX = plotRect.X + (float)horzAxis.__nd3d27c4a5258b3c1648283f7() / (float)(horzAxis.__nd3d27c4a5258b3c1648283f7() - horzAxis.__n56e1a10eef361a7de3ba7295()) * plotRect.Width;
        }
        else
        {
            zeroValueX = plotRect.Right - (float)horzAxis.__nd3d27c4a5258b3c1648283f7() / (float)(horzAxis.__nd3d27c4a5258b3c1648283f7() - horzAxis.__n56e1a10eef361a7de3ba7295()) * plotRect.Width;
        }

        // The category variant receives the computed zeroValueX as its zeroX.
        if (axis.__n1f39eded36cd314c88345af8() == SelectionMode2.Value2)
        {
            return CalculateCategoryPercentLayout(g, chart, series, plotRect, zeroValueX);
        }

        float barWidthPercent = series.__nd6c76e13bcba4c31455923d4() / 100f;
        float gapWidthPercent = series.__n3881cb4abec8244bb9f1f261() / 100f;

        ArrayList result = new ArrayList();
        int n = 0;
        if (!axis.__n3f0903e7038c3d6a89ebfffa() && !chart.__n0af72d3f56f39a01b652fd81())
        {
            n = categoryCount - 1;
            if (n == 0)
            {
                n = 1;
            }
        }
        else
        {
            n = categoryCount;
        }

        double rangeWidth = (double)plotRect.Height / n;
        float valueHeight = 0;

        // plotIndex -1 means the series is not in the const_8 list, and an empty result is
        // returned.
        IList sameOrderList = seriesList.method_22(seriesBarType, new ChartKind[] { axisType });
        int plotIndex = seriesList.method_24(series, seriesBarType, new ChartKind[] { axisType });
        if (plotIndex == -1)
        {
            return result;
        }
        int index2 = series.method_30();

        // beforeBounds links painted percent pieces across categories for ConnectSeriesLines,
        // starting empty.
        ArrayList beforeBounds = new ArrayList();

        PointCollection values = series.method_11();
        for (int i = 0; i < values.Count; i++)
        {
            DataPoint2 value = values.method_1(i);
            float num5 = (float)rangeWidth / (countAxis - (barWidthPercent * (countAxis - 1)) + gapWidthPercent);
            float num6 = num5 * barWidthPercent;
            float num7 = num5 * gapWidthPercent;
            valueHeight = plotIndex * (num5 - num6);
            float centerY = (float)rangeWidth * i + num7 / 2 + valueHeight;
            if (!axis.__n3f0903e7038c3d6a89ebfffa() && !chart.__n0af72d3f56f39a01b652fd81())
            {
                centerY -= (float)(rangeWidth / 2);
            }

            if (!axis.__n7031245003a5041e8b66955c())
            {
                centerY = plotRect.Y + plotRect.Height - centerY - num5;
            }
            else
            {
                centerY = plotRect.Y + centerY;
            }

            ArrayList boundsList = new ArrayList();
            if (value != null)
            {
                // num11 is the same-signed running stack end as in CalculateOverlappedLayout.
                // num12 will hold the total of absolute values at this index.
                double num10 = value.__na85700f27edee9e1be1fc1c1();
                double num11 = num10;
                double num12 = 0;
                if (num10 >= 0)
                {
                    for (int j = 0; j < plotIndex; j++)
                    {
                        DataPoint2 valueItem1 = ((ChartSeries2)sameOrderList[j]).method_11().method_1(i);
                        if (valueItem1 != null)
                        {
                            double num14 = valueItem1.__na85700f27edee9e1be1fc1c1();
                            if (num14 > 0)
                            {
                                num11 += num14;
                            }
                        }
                    }
                }
                else
                {
                    for (int j = 0; j < plotIndex; j++)
                    {
                        DataPoint2 valueItem1 = ((ChartSeries2)sameOrderList[j]).method_11().method_1(i);
                        if (valueItem1 != null)
                        {
                            double num14 = valueItem1.__na85700f27edee9e1be1fc1c1();
                            if (num14 <= 0)
                            {
                                num11 += num14;
                            }
                        }
                    }
                }

                // The total covers every series in sameOrderList at index i, including this one
                // and the later ones. Positive and negative values both enlarge it, so the pieces
                // of one category sum to 100 percent.
                for (int j = 0; j < sameOrderList.Count; j++)
                {
                    DataPoint2 valueItem1 = ((ChartSeries2)sameOrderList[j]).method_11().method_1(i);
                    if (valueItem1 != null)
                    {
                        double num14 = valueItem1.__na85700f27edee9e1be1fc1c1();
                        num12 += System.Math.Abs(num14);
                    }
                }

                float num15 = 0;
                float num16 = 0;
                // Both lengths are percentages of num12 mapped onto the horzAxis range. Example:
                // values 30, -10 and 60 at this index, with this series third (60), give num12 =
                // 100 and num11 = 90. On an axis 0..100 over 400 px that means num15 = 240 and
                // num16 = 360. When num12 is 0, both lengths stay 0, so nothing is painted but an
                // entry can still be made.
                if (num12 != 0)
                {
                    num15 = (float)System.Math.Abs(num10) * 100 / (float)num12 / (float)(horzAxis.__nd3d27c4a5258b3c1648283f7() - horzAxis.__n56e1a10eef361a7de3ba7295()) * plotRect.Width;
                    num16 = (float)System.Math.Abs(num11) * 100 / (float)num12 / (float)(horzAxis.__nd3d27c4a5258b3c1648283f7() - horzAxis.__n56e1a10eef361a7de3ba7295()) * plotRect.Width;
                }

                // A zero percentage means no painted bar; the label entry is still considered
                // below.
                bool isLineVisible = false;
                if (num15 == 0)
                {
                    isLineVisible = true;
                }

                ErrorBar lineMark = series.method_5();
                PointF point = new PointF(zeroValueX, centerY + num5 / 2);
                double num19 = 0d;
                double num20 = 0d;
                float num21 = 0f;
                float num22 = 0f;

                if (lineMark != null)
                {
                    switch (lineMark.__n15afb8c282ceb822a70985bd())
                    {
                        case NodeKind3.Value0:
                            num19 = lineMark.__n2766e60a59bd7d5e6080c40e().Count > i ? lineMark.method_3(lineMark.__n2766e60a59bd7d5e6080c40e()[i]) : 0d;
                            num20 = lineMark.__nb5eaf72f420fd39c5074ef2c().Count > i ? lineMark.method_3(lineMark.__nb5eaf72f420fd39c5074ef2c()[i]) : 0d;
                            break;
                        case NodeKind3.Value1:
                            num19 = lineMark.__nfe1efa6701e9c6ed86da6152();
                            num20 = num19;
                            break;
                        case NodeKind3.Value2:
                            num19 = lineMark.__nfe1efa6701e9c6ed86da6152() * System.Math.Abs(num10) / 100d;
                            num20 = num19;
                            break;
                    }
                    // The error amounts are converted to percentages of the same total before
                    // scaling, so they use the bar's units.
                    num20 = num20 * 100 / num12;
                    num19 = num19 * 100 / num12;
                    num21 = (float)num19 / (float)(horzAxis.__nd3d27c4a5258b3c1648283f7() - horzAxis.__n56e1a10eef361a7de3ba7295()) * plotRect.Width;
                    num22 = (float)num20 / (float)(horzAxis.__nd3d27c4a5258b3c1648283f7() - horzAxis.__n56e1a10eef361a7de3ba7295()) * plotRect.Width;

                    // The error anchor moves to the stack's far end, num16, in the direction given
                    // by the value's sign and horzAxis.__n7031245003a5041e8b66955c().
                    if (!horzAxis.__n7031245003a5041e8b66955c())
                    {
                        if (num10 < 0)
                        {
                            point.X -= num16;
                        }
                        else
                        {
                            point.X += num16;
                        }
                    }
                    else
                    {
                        if (num10 < 0)
                        {
                            point.X += num16;
                        }
                        else
                        {
                            point.X -= num16;
                        }
                    }
                    lineMark.method_0(point, num21, num22);
                }

                // num16 becomes the piece's left edge. Continuing the example with the flag false,
                // the 60 piece starts at zeroValueX + 120 and ends at zeroValueX + 360.
                if (!horzAxis.__n7031245003a5041e8b66955c())
                {
                    if (num10 >= 0)
                    {
                        num16 = zeroValueX + num16 - num15;
                    }
                    else
                    {
                        num16 = zeroValueX - num16;
                    }
                }
                else
                {
                    if (num10 >= 0)
                    {
                        num16 = zeroValueX - num16;
                    }
                    else
                    {
                        num16 = zeroValueX + num16 - num15;
                    }
                }

                // Clipping and the size test follow CalculateBarLayout: horizontal first, then
                // vertical only for bars overlapping plotRect's rows.
                RectangleF barBounds = new RectangleF(num16, centerY, num15, num5);
                if (barBounds.X < plotRect.X)
                {
                    barBounds.Width -= plotRect.X - barBounds.X;
                    barBounds.X = plotRect.X;
                }
                if (barBounds.Right > plotRect.Right + 1)
                {
                    barBounds.Width -= barBounds.Right - plotRect.Right;
                }
                if (barBounds.Bottom >= plotRect.Y && barBounds.Y <= plotRect.Bottom)
                {
                    if (barBounds.Y < plotRect.Y)
                    {
                        barBounds.Height -= plotRect.Y - barBounds.Y;
                        barBounds.Y = plotRect.Y;
                    }
                    else if (barBounds.Bottom > plotRect.Bottom)
                    {
                        barBounds.Height -= barBounds.Bottom - plotRect.Bottom;
                    }

                    if (barBounds.Height + 1 >= (num5 - 1) / 3)
                    {
                        if (!isLineVisible)
                        {
                            DrawBar(g, value, barBounds, chart.method_14(series.__nfa12ab50904310729f5c558e()).method_0(index2), zeroValueX, horzAxis);
                        }

                        object[] objArray = new object[4];
                        bool flag;
                        // As in the other stacked layouts, the side flag depends on the piece's
                        // midpoint relative to zeroValueX.
                        if (barBounds.X + barBounds.Width / 2 < zeroValueX)
                        {
                            flag = false;
                        }
                        else if (num10 != 0)
                        {
                            flag = true;
                        }
                        else if (horzAxis.__n7031245003a5041e8b66955c())
                        {
                            flag = false;
                        }
                        else
                        {
                            flag = true;
                        }
                        objArray[0] = index2;
                        objArray[1] = i;
                        objArray[2] = barBounds;
                        objArray[3] = flag;

                        // Pieces whose imethod_2() is true are painted and connected but not
                        // labelled.
                        if (!value.imethod_2())
                        {
                            result.Add(objArray);
                        }

                        if (series.__n357fa0f58abce7dc57c17aff())
                        {
                            boundsList.Add(barBounds);
                            boundsList.Add(flag);
                        }
                    }
                }
            }
            // The connector is attempted after each category, whether or not a piece was painted.
            ConnectSeriesLines(g, series, ref beforeBounds, boundsList);
        }

        return result;
    }
    /// <summary>
    /// 横轴百分比堆积型柱面图绘制处理
    /// </summary>
    /// <returns>系列的高度列表</returns>
    private static ArrayList CalculateCategoryPercentLayout(IGraphicsCanvas g, ChartModel chart, ChartSeries2 series, Rectangle plotRect, float zeroX)
    {
        // This is the key-based twin of CalculatePercentLayout, using ChartKind.const_8 and the
        // zeroX computed by the caller.
        AccessLevel seriesBarType = series.method_22();
        ChartKind axisType = ChartKind.const_8;
        SeriesCollection2 seriesList = chart.method_7();
        int count = seriesList.Count;

        Axis horzAxis;
        Axis axis;
        int countAxis;
        ArrayList axisValues;
        if (seriesBarType == AccessLevel.Value0)
        {
            axis = chart.method_1();
            horzAxis = chart.method_9();
            countAxis = seriesList.method_18(AccessLevel.Value0, axisType);
            // The keys come from ChartUtils.smethod_77 with the same axis-pair choice as the other
            // category variants.
            axisValues = ChartUtils.smethod_77(chart.method_7().method_0(), chart.__nc9921ec50396ad7d9aecf10f());
        }
        else
        {
            axis = chart.method_2();
            horzAxis = chart.method_10();
            countAxis = seriesList.method_18(AccessLevel.Value1, axisType);
            axisValues = ChartUtils.smethod_77(chart.method_7().method_2(), chart.__nc9921ec50396ad7d9aecf10f());
        }

        double maximum = horzAxis.__nd3d27c4a5258b3c1648283f7();
        double minimum = horzAxis.__n56e1a10eef361a7de3ba7295();
        float barWidthPercent = series.__nd6c76e13bcba4c31455923d4() / 100f;
        float gapWidthPercent = series.__n3881cb4abec8244bb9f1f261() / 100f;

        ArrayList result = new ArrayList();
        int axisYValsCount = axisValues.Count;
        RankTier ptsOrder = axis.__n02c48cb5daf7fcc504965c5f();
        int point2Index = (int)axis.__n56e1a10eef361a7de3ba7295();
        int point1Index = (int)axis.__nd3d27c4a5258b3c1648283f7();
        int ptsCount = 0;
        // Interval counting is the same as in CalculateCategoryBarLayout.
        if (!axis.__n3f0903e7038c3d6a89ebfffa() && !chart.__n0af72d3f56f39a01b652fd81())
        {
            ptsCount = AxisCalculator.smethod_30(ptsOrder, point1Index, point2Index, chart.__nc9921ec50396ad7d9aecf10f());
            if (ptsCount == 0)
            {
                ptsCount = 1;
            }
        }
        else
        {
            ptsCount = AxisCalculator.smethod_30(ptsOrder, point1Index, point2Index, chart.__nc9921ec50396ad7d9aecf10f()) + 1;
        }
        double axisInterval = (double)plotRect.Height / ptsCount;

        ArrayList beforeBounds = new ArrayList();
        for (int z = 0; z < axisYValsCount; z++)
        {
            DataPoint2 serValue = series.method_11().method_1(z);
            float axisHeight = (float)(axisInterval / (countAxis - (barWidthPercent * (countAxis - 1)) + gapWidthPercent));
            float num6 = axisHeight * barWidthPercent;
            float num7 = axisHeight * gapWidthPercent;
            // Keys must parse as integers; the adjusted key's interval count from point2Index
            // gives the slot position.
            int y2Value = int.Parse(axisValues[z].ToString());
            y2Value = AxisCalculator.smethod_33(ptsOrder, y2Value, chart.__nc9921ec50396ad7d9aecf10f());
            int ptsGetCount = AxisCalculator.smethod_30(ptsOrder, y2Value, point2Index, chart.__nc9921ec50396ad7d9aecf10f());

            float strideHeight = (float)(axisInterval * ptsGetCount);
            if (!axis.__n3f0903e7038c3d6a89ebfffa() && !chart.__n0af72d3f56f39a01b652fd81())
            {
                strideHeight -= (float)(axisInterval / 2);
            }

            float barY = 0;
            if (axis.__n7031245003a5041e8b66955c())
            {
                barY = (float)(plotRect.Y + strideHeight + num7 / 2);
            }
            else
            {
                barY = plotRect.Y + plotRect.Height - axisHeight - strideHeight - num7 / 2;
            }

            // The const_8 list and this series' position in it are fetched per key; -1 returns
            // before any entry is made.
            IList sameOrderList = seriesList.method_22(seriesBarType, new ChartKind[] { axisType });
            int plotIndex = seriesList.method_24(series, seriesBarType, new ChartKind[] { axisType });
            if (plotIndex == -1)
            {
                return result;
            }
            int index2 = series.method_30();

            if (axis.__n7031245003a5041e8b66955c())
            {
                barY += plotIndex * (axisHeight - num6);
            }
            else
            {
                barY -= plotIndex * (axisHeight - num6);
            }

            ArrayList boundsList = new ArrayList();
            if (serValue != null)
            {
                double value1 = serValue.__na85700f27edee9e1be1fc1c1();
                double num11 = value1;
                // num11 is the same-signed stack end and num12 the absolute total at this key's
                // index, as in CalculatePercentLayout.
                double num12 = 0;
                if (value1 >= 0)
                {
                    for (int j = 0; j < plotIndex; j++)
                    {
                        DataPoint2 valueItem1 = ((ChartSeries2)sameOrderList[j]).method_11().method_1(z);
                        if (valueItem1 != null)
                        {
                            double num14 = valueItem1.__na85700f27edee9e1be1fc1c1();
                            if (num14 > 0)
                            {
                                num11 += num14;
                            }
                        }
                    }
                }
                else
                {
                    for (int j = 0; j < plotIndex; j++)
                    {
                        DataPoint2 valueItem1 = ((ChartSeries2)sameOrderList[j]).method_11().method_1(z);
                        if (valueItem1 != null)
                        {
                            double num14 = valueItem1.__na85700f27edee9e1be1fc1c1();
                            if (num14 <= 0)
                            {
                                num11 += num14;
                            }
                        }
                    }
                }

                // Every series in the list contributes |value| at index z to the total, whether it
                // comes before or after this one.
                for (int j = 0; j < sameOrderList.Count; j++)
                {
                    DataPoint2 valueItem1 = ((ChartSeries2)sameOrderList[j]).method_11().method_1(z);
                    if (valueItem1 != null)
                    {
                        double num14 = valueItem1.__na85700f27edee9e1be1fc1c1();
                        num12 += System.Math.Abs(num14);
                    }
                }

                float num15 = 0;
                float num16 = 0;
                // Lengths are scaled as percentages of num12; a zero total leaves both at 0, so
                // the piece is not painted.
                if (num12 != 0)
                {
                    num15 = (float)System.Math.Abs(value1) * 100 / (float)num12 / (float)(horzAxis.__nd3d27c4a5258b3c1648283f7() - horzAxis.__n56e1a10eef361a7de3ba7295()) * plotRect.Width;
                    num16 = (float)System.Math.Abs(num11) * 100 / (float)num12 / (float)(horzAxis.__nd3d27c4a5258b3c1648283f7() - horzAxis.__n56e1a10eef361a7de3ba7295()) * plotRect.Width;
                }

                bool isLineVisible = false;
                if (num15 == 0)
                {
                    isLineVisible = true;
                }

                ErrorBar lineMark = series.method_5();
                PointF point = new PointF(zeroX, barY + axisHeight / 2);
                double num19 = 0f;
                double num20 = 0f;
                float num21 = 0f;
                float num22 = 0f;

                if (lineMark != null)
                {
                    switch (lineMark.__n15afb8c282ceb822a70985bd())
                    {
                        case NodeKind3.Value0:
                            num19 = lineMark.__n2766e60a59bd7d5e6080c40e().Count > z ? lineMark.method_3(lineMark.__n2766e60a59bd7d5e6080c40e()[z]) : 0d;
                            num20 = lineMark.__nb5eaf72f420fd39c5074ef2c().Count > z ? lineMark.method_3(lineMark.__nb5eaf72f420fd39c5074ef2c()[z]) : 0d;
                            break;
                        case NodeKind3.Value1:
                            num19 = lineMark.__nfe1efa6701e9c6ed86da6152();
                            num20 = num19;
                            break;
                        case NodeKind3.Value2:
                            num19 = lineMark.__nfe1efa6701e9c6ed86da6152() * System.Math.Abs(value1) / 100d;
                            num20 = num19;
                            break;
                    }
                    // The error amounts are expressed as percentages of the same total before
                    // being scaled to pixels.
                    num20 = num20 * 100 / num12;
                    num19 = num19 * 100 / num12;
                    num21 = (float)num19 / (float)(horzAxis.__nd3d27c4a5258b3c1648283f7() - horzAxis.__n56e1a10eef361a7de3ba7295()) * plotRect.Width;
                    num22 = (float)num20 / (float)(horzAxis.__nd3d27c4a5258b3c1648283f7() - horzAxis.__n56e1a10eef361a7de3ba7295()) * plotRect.Width;

                    if (!horzAxis.__n7031245003a5041e8b66955c())
                    {
                        if (value1 < 0)
                        {
                            point.X -= num16;
                        }
                        else
                        {
                            point.X += num16;
                        }
                    }
                    else
                    {
                        if (value1 < 0)
                        {
                            point.X += num16;
                        }
                        else
                        {
                            point.X -= num16;
                        }
                    }
                    lineMark.method_0(point, num21, num22);
                }

                // The left edge follows the stacked rule: positive pieces continue the earlier
                // stack, and negative ones start at their far end, mirrored for a true flag.
                if (!horzAxis.__n7031245003a5041e8b66955c())
                {
                    if (value1 >= 0)
                    {
                        num16 = zeroX + num16 - num15;
                    }
                    else
                    {
                        num16 = zeroX - num16;
                    }
                }
                else
                {
                    if (value1 >= 0)
                    {
                        num16 = zeroX - num16;
                    }
                    else
                    {
                        num16 = zeroX + num16 - num15;
                    }
                }

                // The piece is clipped top and bottom first, then trimmed or dropped horizontally,
                // as in CalculateCategoryBarLayout.
                RectangleF barBounds = new RectangleF(num16, barY, num15, axisHeight);
                if (barBounds.Y < plotRect.Y)
                {
                    barBounds.Height -= plotRect.Y - barBounds.Y;
                    barBounds.Y = plotRect.Y;
                }
                if (barBounds.Bottom > plotRect.Bottom + 1)
                {
                    barBounds.Height -= barBounds.Bottom - plotRect.Bottom;
                }
                if (barBounds.Right >= plotRect.X && barBounds.Left <= plotRect.Right)
                {
                    if (barBounds.X < plotRect.X)
                    {
                        barBounds.Width -= plotRect.X - barBounds.X;
                        barBounds.X = plotRect.X;
                    }
                    else if (barBounds.Right > plotRect.Right)
                    {
                        barBounds.Width -= barBounds.Right - plotRect.Right;
                    }
                    if (barBounds.Height + 1 >= (axisHeight - 1) / 3)
                    {
                        if (!isLineVisible)
                        {
                            DrawBar(g, serValue, barBounds, chart.method_14(series.__nfa12ab50904310729f5c558e()).method_0(index2), zeroX, horzAxis);
                        }
                        object[] objArray = new object[4];
                        bool flag;
                        if (barBounds.X + barBounds.Width / 2 < zeroX)
                        {
                            flag = false;
                        }
                        else if (value1 != 0)
                        {
                            flag = true;
                        }
                        else if (horzAxis.__n7031245003a5041e8b66955c())
                        {
                            flag = false;
                        }
                        else
                        {
                            flag = true;
                        }
                        objArray[0] = index2;
                        objArray[1] = z;
                        objArray[2] = barBounds;
                        objArray[3] = flag;

                        // Pieces whose imethod_2() is true are painted and connected, but they get
                        // no label entry.
                        if (!serValue.imethod_2())
                        {
                            result.Add(objArray);
                        }

                        if (series.__n357fa0f58abce7dc57c17aff())
                        {
                            boundsList.Add(barBounds);
                            boundsList.Add(flag);
                        }
                    }
                }
            }
            ConnectSeriesLines(g, series, ref beforeBounds, boundsList);
        }
        return result;
    }

    /// <summary>
    /// Paints one depth-projected bar per point, side by side within each category, and then all
    /// the labels. Series come from seriesList.method_21(). vertAxis and horzAxis are always
    /// chart.method_1() and chart.method_9() here, whatever axis a series uses.
    /// </summary>
    internal static void DrawPointMarkers(IGraphicsCanvas g, ChartModel chart, float xValue, double crossValue, int categoryCount)
    {
        SeriesCollection2 seriesList = chart.method_7();
        int count = seriesList.Count;

        Axis horzAxis = chart.method_9();
        Axis vertAxis = chart.method_1();

        if (vertAxis.__n1f39eded36cd314c88345af8() == SelectionMode2.Value2)
        {
            DrawCategoryPointMarkers(g, chart, xValue, crossValue);
        }
        else
        {
            ArrayList pointList = new ArrayList();
            // barWidth, from method_11() divided by categoryCount, is one category band. barGap,
            // from method_14(true, categoryCount, count), is the thickness given to each series. x
            // is chart.__n64b46ac44c4e9af752c1600f() percent of barGap, and half of it is left
            // before the first series.
            float barWidth = chart.method_13().method_11() / categoryCount;
            float barGap = chart.method_13().method_14(true, categoryCount, count);
            float barHeightBorder = chart.method_13().method_15();
            float x = barGap * chart.__n64b46ac44c4e9af752c1600f() / 100f;

            for (int h = 0; h < categoryCount; h++)
            {
                ArrayList serList = seriesList.method_21();
                for (int i = 0; i < serList.Count; i++)
                {
                    ChartSeries2 serials = (ChartSeries2)serList[i];
                    int vertAxisIndex = serials.method_30();
                    // This is the bar's base y, counted up from chart.method_13().method_5() by
                    // whole category bands, half of x, and one barGap per earlier series. Example:
                    // method_5() = 400, barWidth 60, barGap 20 and x 10; category 1, series 2
                    // gives 400 - (60 + 5 + 40) = 295.
                    float yValue = i * barGap;
                    yValue = barWidth * h + x / 2 + yValue;
                    yValue = chart.method_13().method_5() - yValue;

                    PointCollection values = serials.method_11();
                    int valueIndex = h;
                    // When vertAxis.__n7031245003a5041e8b66955c() is true, category h reads point
                    // categoryCount - 1 - h. The label entry records that reversed index.
                    if (vertAxis.__n7031245003a5041e8b66955c())
                    {
                        valueIndex = categoryCount - 1 - valueIndex;
                    }
                    DataPoint2 value = values.method_1(valueIndex);
                    // A point is skipped when it is null or when imethod_2() or method_13() is
                    // true. Its slot stays empty, but the other series keep their positions
                    // because y depends only on i.
                    if (value != null && !value.imethod_2() && !value.method_13())
                    {
                        // This is the signed length from crossValue to the value, with the value
                        // mapped through horzAxis.method_22 and scaled to method_7() pixels. It is
                        // negated when horzAxis.__n7031245003a5041e8b66955c() is true. Example:
                        // value 75, crossValue 25, range 0..100 over 400 px gives 200.
                        float num9 = (float)(horzAxis.method_22(value.__na85700f27edee9e1be1fc1c1()) - crossValue) /
                            (float)(horzAxis.__nd3d27c4a5258b3c1648283f7() - horzAxis.__n56e1a10eef361a7de3ba7295()) * chart.method_13().method_7();
                        if (horzAxis.__n7031245003a5041e8b66955c())
                        {
                            num9 = -num9;
                        }

                        DrawBarShape(g, value, chart, yValue, barGap, barHeightBorder, xValue, num9, double.NaN);

                        // Label points are only collected here. They are drawn after every
                        // category, so no later bar is painted over them.
                        PointF point = GetMarkerLabelPoint(chart, yValue, barGap, barHeightBorder, xValue, num9);
                        object[] objArray = new object[3];
                        objArray[0] = vertAxisIndex;
                        objArray[1] = valueIndex;
                        objArray[2] = point;
                        pointList.Add(objArray);
                    }
                }
            }
            DrawPointLabels(g, chart, pointList);
        }
    }

    /// <summary>
    /// This is the key-based twin of DrawPointMarkers. Category bands are placed by integer keys
    /// from ChartUtils.smethod_77 instead of by index.
    /// </summary>
    private static void DrawCategoryPointMarkers(IGraphicsCanvas g, ChartModel chart, float xValue, double crossValue)
    {
        SeriesCollection2 seriesList = chart.method_7();
        ChartArea2 plotArea = chart.method_13();
        int count = seriesList.Count;
        Axis horzAxis = chart.method_9();
        Axis vertAxis = chart.method_1();

        ArrayList pointList = new ArrayList();
        int point1Index = (int)vertAxis.__nd3d27c4a5258b3c1648283f7();
        int point2Index = (int)vertAxis.__n56e1a10eef361a7de3ba7295();
        RankTier ptsOrder = vertAxis.__n02c48cb5daf7fcc504965c5f();
        // territory is the key span plus one, so every key between the axis ends has its own band.
        // Example: a span of 6 gives 7 bands, and barWidth is method_11() / 7.
        int territory = AxisCalculator.smethod_30(ptsOrder, point1Index, point2Index, chart.__nc9921ec50396ad7d9aecf10f()) + 1;
        float barWidth = plotArea.method_11() / territory;
        float barGap = chart.method_13().method_14(true, territory, count);
        float barHeightBorder = chart.method_13().method_15();
        float x = barGap * chart.__n64b46ac44c4e9af752c1600f() / 100f;
        ArrayList vertAxisValues = ChartUtils.smethod_77(chart.method_7().method_0(), chart.__nc9921ec50396ad7d9aecf10f());
        int ptsCount = vertAxisValues.Count;
        for (int k = 0; k < ptsCount; k++)
        {
            int yValue = int.Parse(vertAxisValues[k].ToString());
            yValue = AxisCalculator.smethod_33(ptsOrder, yValue, chart.__nc9921ec50396ad7d9aecf10f());
            int pts = AxisCalculator.smethod_30(ptsOrder, yValue, (int)vertAxis.__n56e1a10eef361a7de3ba7295(), chart.__nc9921ec50396ad7d9aecf10f());
            // num8 starts one barGap lower than the band base, and each series subtracts barGap
            // before drawing. Series 0 therefore lands at method_5() - barWidth*pts - x/2, the
            // same base DrawPointMarkers computes for series 0.
            float num8 = (float)(barWidth * pts) + x / 2;
            num8 = chart.method_13().method_5() - num8 + barGap;

            IList serList = seriesList.method_21();
            for (int i = 0; i < serList.Count; i++)
            {
                ChartSeries2 serials = (ChartSeries2)serList[i];
                int vertAxisIndex = serials.method_30();
                float num10 = barGap;
                // num8 is reduced for every series, including skipped ones, so each series keeps
                // the same offset in every band.
                num8 -= num10;
                PointCollection values = serials.method_11();
                int valueIndex = k;
                if (vertAxis.__n7031245003a5041e8b66955c())
                {
                    // The reversed index uses ptsCount, the number of keys, not territory.
                    valueIndex = ptsCount - 1 - valueIndex;
                }
                DataPoint2 value = values.method_1(valueIndex);

                if (value != null && !value.imethod_2() && !value.method_13())
                {
                    // The length is computed as in DrawPointMarkers: the mapped value minus
                    // crossValue, scaled to method_7(), and negated for a true
                    // horzAxis.__n7031245003a5041e8b66955c().
                    float num12 = (float)(horzAxis.method_22(value.__na85700f27edee9e1be1fc1c1()) - crossValue) /
                        (float)(horzAxis.__nd3d27c4a5258b3c1648283f7() - horzAxis.__n56e1a10eef361a7de3ba7295()) * chart.method_13().method_7();
                    if (horzAxis.__n7031245003a5041e8b66955c())
                    {
                        num12 = -num12;
                    }

                    DrawBarShape(g, value, chart, num8, barGap, barHeightBorder, xValue, num12, double.NaN);

                    PointF point = GetMarkerLabelPoint(chart, num8, barGap, barHeightBorder, xValue, num12);
                    object[] objArray = new object[] { vertAxisIndex, valueIndex, point };
                    pointList.Add(objArray);
                }
            }
        }
        // Labels are drawn after all bands so later bars do not cover them.
        DrawPointLabels(g, chart, pointList);
    }

    /// <summary>
    /// Paints stacked depth bars: all series share one slot per category, and each piece starts
    /// where ChartHelpers.ClampAndDistribute says it should. Pieces are ordered by their far end
    /// before painting, and labels come last.
    /// </summary>
    internal static void DrawLineSeries(IGraphicsCanvas g, ChartModel chart, double crossValue, int categoryCount)
    {
        SeriesCollection2 seriesList = chart.method_7();

        Axis horzAxis = chart.method_9();
        Axis vertAxis = chart.method_1();
        // xValue is the stacks' baseline: the plot's left edge (method_3()), or its right edge
        // (method_3() + method_7()) when horzAxis.__n7031245003a5041e8b66955c() is true.
        float xValue = 0;
        if (chart.method_9().__n7031245003a5041e8b66955c())
        {
            xValue = chart.method_13().method_3() + chart.method_13().method_7();
        }
        else
        {
            xValue = chart.method_13().method_3();
        }

        if (vertAxis.__n1f39eded36cd314c88345af8() == SelectionMode2.Value2)
        {
            DrawCategoryLineSeries(g, chart, xValue, crossValue);
            return;
        }

        ArrayList pointList = new ArrayList();

        float barWidth = chart.method_13().method_11() / categoryCount;
        // The count argument of 1 gives every series the same barGap slot, so the stacked pieces
        // of a category share one y.
        float barGap = chart.method_13().method_14(true, categoryCount, 1);
        float barHeightBorder = chart.method_13().method_15();
        float x = barGap * chart.__n64b46ac44c4e9af752c1600f() / 100f;
        for (int k = 0; k < categoryCount; k++)
        {
            // stackSeries collects this category's pieces, kept ordered by InsertSorted, and is
            // painted once every series has been seen.
            ArrayList stackSeries = new ArrayList();
            IList sameOrderList = seriesList.method_21();
            for (int i = 0; i < sameOrderList.Count; i++)
            {
                ChartSeries2 serials = (ChartSeries2)sameOrderList[i];
                int vertAxisIndex = serials.method_30();
                float yValue = barWidth * k + x / 2;
                yValue = chart.method_13().method_5() - yValue;
                PointCollection values = serials.method_11();

                int valueIndex = k;
                if (vertAxis.__n7031245003a5041e8b66955c())
                {
                    valueIndex = categoryCount - 1 - valueIndex;
                }
                DataPoint2 value = values.method_1(valueIndex);
                int index = i;

                if (value != null && !value.imethod_2() && !value.method_13())
                {
                    double num7 = value.__na85700f27edee9e1be1fc1c1();
                    // ClampAndDistribute may change num7 and sets num8. A false result drops the
                    // point completely, including its label.
                    if (ChartHelpers.ClampAndDistribute(ref num7, out double num8, sameOrderList, index, valueIndex, (double)horzAxis.__nd3d27c4a5258b3c1648283f7(), (double)horzAxis.__n56e1a10eef361a7de3ba7295()))
                    {
                        // num9 is the piece's length and num10 the distance of num8 from the axis
                        // minimum. Only the first series measures its length from the minimum;
                        // later series use the raw value. Example: range 0..100 over 400 px, a
                        // later series with num7 = 20 and num8 = 50 gives num9 = 80 and num10 =
                        // 200. The piece then starts at xValue + 120 and ends at xValue + 200.
                        float num9 = 0;
                        if (i == 0)
                        {
                            num9 = (float)(num7 - horzAxis.__n56e1a10eef361a7de3ba7295()) / (float)(horzAxis.__nd3d27c4a5258b3c1648283f7() - horzAxis.__n56e1a10eef361a7de3ba7295()) * chart.method_13().method_7();
                        }
                        else
                        {
                            num9 = (float)num7 / (float)(horzAxis.__nd3d27c4a5258b3c1648283f7() - horzAxis.__n56e1a10eef361a7de3ba7295()) * chart.method_13().method_7();
                        }
                        float num10 = (float)(num8 - horzAxis.__n56e1a10eef361a7de3ba7295()) / (float)(horzAxis.__nd3d27c4a5258b3c1648283f7() - horzAxis.__n56e1a10eef361a7de3ba7295()) * chart.method_13().method_7();
                        float num11;
                        // With the flag true, the start moves left of xValue and the length is
                        // negated. start + length then still marks the far end, which InsertSorted
                        // uses as its key.
                        if (horzAxis.__n7031245003a5041e8b66955c())
                        {
                            num11 = xValue - (num10 - num9);
                            num9 = -num9;
                        }
                        else
                        {
                            num11 = xValue + (num10 - num9);
                        }

                        // Entry layout: [0] point, [1] y as float, [2] start as float, [3] length
                        // as float, [4] num8 as double. InsertSorted and the painting loop unbox
                        // these with exactly those types.
                        object[] objArray3 = new object[5] { value, yValue, num11, num9, num8 };
                        InsertSorted(num7, objArray3, stackSeries, horzAxis);
                        // The label point is the middle of the piece, from GetStackLabelPoint.
                        PointF point = GetStackLabelPoint(chart, yValue, barGap, barHeightBorder, num11, num9);
                        object[] objArray4 = new object[] { vertAxisIndex, valueIndex, point };
                        pointList.Add(objArray4);
                    }
                }
            }
            // Pieces are painted in ascending far-end order, so a piece reaching further is drawn
            // over those that end earlier.
            for (int i = 0; i < stackSeries.Count; i++)
            {
                object[] objArray5 = (object[])stackSeries[i];
                DataPoint2 value4 = (DataPoint2)objArray5[0];
                DrawBarShape(g, value4, chart, (float)objArray5[1], barGap, barHeightBorder, (float)objArray5[2], (float)objArray5[3], (double)objArray5[4]);
            }
            stackSeries.Clear();
        }
        DrawPointLabels(g, chart, pointList);
    }

    /// <summary>
    /// This is the key-based twin of DrawLineSeries. Each category key gets one shared slot, and
    /// stacked pieces are sorted and painted per key.
    /// </summary>
    private static void DrawCategoryLineSeries(IGraphicsCanvas g, ChartModel chart, float xValue, double crossValue)
    {
        SeriesCollection2 seriesList = chart.method_7();
        int seriesCount = seriesList.Count;
        Axis horzAxis = chart.method_9();
        Axis vertAxis = chart.method_1();

        ArrayList pointList = new ArrayList();
        int point1Index = (int)vertAxis.__nd3d27c4a5258b3c1648283f7();
        int point2Index = (int)vertAxis.__n56e1a10eef361a7de3ba7295();
        RankTier ptsOrder = vertAxis.__n02c48cb5daf7fcc504965c5f();
        // territory is the key span plus one, giving one band per key; the count of 1 for
        // method_14 keeps all series in one slot.
        int territory = AxisCalculator.smethod_30(ptsOrder, point1Index, point2Index, chart.__nc9921ec50396ad7d9aecf10f()) + 1;
        float barWidth = chart.method_13().method_11() / territory;
        float barGap = chart.method_13().method_14(true, territory, 1);
        float barHeightBorder = chart.method_13().method_15();
        float x = barGap * chart.__n64b46ac44c4e9af752c1600f() / 100f;

        ArrayList vertAxisValues = ChartUtils.smethod_77(chart.method_7().method_0(), chart.__nc9921ec50396ad7d9aecf10f());
        int ptsCount = vertAxisValues.Count;

        for (int i4 = 0; i4 < ptsCount; i4++)
        {
            ArrayList stackSeries = new ArrayList();

            // Keys must parse as integers. smethod_33 adjusts the key, and smethod_30 from the
            // axis minimum gives its band number.
            int yValue = int.Parse(vertAxisValues[i4].ToString());

            yValue = AxisCalculator.smethod_33(ptsOrder, yValue, chart.__nc9921ec50396ad7d9aecf10f());
            int pts = AxisCalculator.smethod_30(ptsOrder, yValue, (int)vertAxis.__n56e1a10eef361a7de3ba7295(), chart.__nc9921ec50396ad7d9aecf10f());
            float num8 = (float)(barWidth * pts) + x / 2;
            // num8 is the band's base y, measured up from method_5() by whole bands plus half of
            // x.
            num8 = chart.method_13().method_5() - num8;

            IList sameOrderList = seriesList.method_21();
            for (int i3 = 0; i3 < sameOrderList.Count; i3++)
            {
                ChartSeries2 series = (ChartSeries2)sameOrderList[i3];
                int num7 = series.method_30();
                PointCollection ptList = series.method_11();

                int num = i4;
                if (vertAxis.__n7031245003a5041e8b66955c())
                {
                    // With vertAxis.__n7031245003a5041e8b66955c() true, the point index is taken
                    // from the far end of the key list.
                    num = ptsCount - 1 - num;
                }
                DataPoint2 valueItem = ptList.method_1(num);
                int i = i3;
                if (valueItem != null && !valueItem.imethod_2() && !valueItem.method_13())
                {
                    double yvalue = valueItem.__na85700f27edee9e1be1fc1c1();
                    // A false result from ClampAndDistribute drops the point and its label. A true
                    // result gives the adjusted value and the stack end value3.
                    if (ChartHelpers.ClampAndDistribute(ref yvalue, out double value3, sameOrderList, i, num, (double)horzAxis.__nd3d27c4a5258b3c1648283f7(), (double)horzAxis.__n56e1a10eef361a7de3ba7295()))
                    {
                        // Only the first series measures its length from the axis minimum, the
                        // same rule DrawLineSeries applies.
                        float num9 = (float)(i == 0 ? yvalue - horzAxis.__n56e1a10eef361a7de3ba7295() : yvalue) / (float)(horzAxis.__nd3d27c4a5258b3c1648283f7() - horzAxis.__n56e1a10eef361a7de3ba7295()) * chart.method_13().method_7();
                        float num10 = (float)(value3 - horzAxis.__n56e1a10eef361a7de3ba7295()) / (float)(horzAxis.__nd3d27c4a5258b3c1648283f7() - horzAxis.__n56e1a10eef361a7de3ba7295()) * chart.method_13().method_7();

                        float num11;
                        // For a true flag the start is mirrored left of xValue and the length
                        // negated, so start + length stays the far end.
                        if (horzAxis.__n7031245003a5041e8b66955c())
                        {
                            num11 = xValue - (num10 - num9);
                            num9 = -num9;
                        }
                        else
                        {
                            num11 = xValue + (num10 - num9);
                        }
                        // The entry types (point, float, float, float, double) must match the
                        // unboxing in the painting loop below.
                        object[] objArray3 = new object[5] { valueItem, num8, num11, num9, value3 };
                        InsertSorted(yvalue, objArray3, stackSeries, horzAxis);

                        PointF point = GetStackLabelPoint(chart, num8, barGap, barHeightBorder, num11, num9);
                        object[] objArray4 = new object[] { num7, num, point };
                        pointList.Add(objArray4);
                    }
                }
            }
            for (int i = 0; i < stackSeries.Count; i++)
            {
                object[] objArray5 = (object[])stackSeries[i];
                DataPoint2 value4 = (DataPoint2)objArray5[0];
                DrawBarShape(g, value4, chart, (float)objArray5[1], barGap, barHeightBorder, (float)objArray5[2], (float)objArray5[3], (double)objArray5[4]);
            }
            stackSeries.Clear();
        }

        DrawPointLabels(g, chart, pointList);
    }
    /// <summary>
    /// Paints percent-stacked depth bars: each piece's length is its share of the category's
    /// absolute total, placed by ChartHelpers.ClampAndDistributePercent. Pieces are sorted per
    /// category before painting, and labels come last.
    /// </summary>
    internal static void DrawPercentLineSeries(IGraphicsCanvas g, ChartModel chart, double crossValue, int categoryCount)
    {
        SeriesCollection2 seriesList = chart.method_7();

        Axis horzAxis = chart.method_9();
        Axis vertAxis = chart.method_1();
        float xValue = 0;

        // xValue is where the value 0 falls. Example: range -100..100 over 400 px puts it at
        // method_3() + 200 with either flag. For a range 0..100, the flag false gives method_3()
        // and the flag true gives method_3() + 400.
        if (chart.method_9().__n7031245003a5041e8b66955c())
        {
            xValue = chart.method_13().method_3() + (float)System.Math.Abs(horzAxis.__nd3d27c4a5258b3c1648283f7() / (float)(horzAxis.__nd3d27c4a5258b3c1648283f7() - horzAxis.__n56e1a10eef361a7de3ba7295())) * chart.method_13().method_7();
        }
        else
        {
            xValue = chart.method_13().method_3() + (float)System.Math.Abs(horzAxis.__n56e1a10eef361a7de3ba7295() / (float)(horzAxis.__nd3d27c4a5258b3c1648283f7() - horzAxis.__n56e1a10eef361a7de3ba7295())) * chart.method_13().method_7();
        }

        if (vertAxis.__n1f39eded36cd314c88345af8() == SelectionMode2.Value2)
        {
            DrawCategoryPercentLineSeries(g, chart, xValue, crossValue);
            return;
        }

        ArrayList pointList = new ArrayList();

        float barWidth = chart.method_13().method_11() / categoryCount;
        // The count of 1 makes all series share one slot per category.
        float barGap = chart.method_13().method_14(true, categoryCount, 1);
        float barHeightBorder = chart.method_13().method_15();
        float x = barGap * chart.__n64b46ac44c4e9af752c1600f() / 100f;
        for (int k = 0; k < categoryCount; k++)
        {
            ArrayList stackSeries = new ArrayList();
            IList sameOrderList = seriesList.method_21();
            for (int i = 0; i < sameOrderList.Count; i++)
            {
                ChartSeries2 serials = (ChartSeries2)sameOrderList[i];
                int vertAxisIndex = serials.method_30();
                float yValue = barWidth * k + x / 2;
                yValue = chart.method_13().method_5() - yValue;
                PointCollection values = serials.method_11();

                int valueIndex = k;
                if (vertAxis.__n7031245003a5041e8b66955c())
                {
                    valueIndex = categoryCount - 1 - valueIndex;
                }
                DataPoint2 value = values.method_1(valueIndex);
                int index = i;

                if (value != null && !value.imethod_2() && !value.method_13())
                {
                    // num7 is the total of absolute values at this index over all stacked series.
                    // A zero total skips the point and its label.
                    double num7 = ChartHelpers.SumAbsoluteValues(sameOrderList, valueIndex);
                    if (num7 != 0)
                    {
                        double val1 = value.__na85700f27edee9e1be1fc1c1();
                        double num8 = val1;
                        // ClampAndDistributePercent gets the total and horzAxis and sets the stack
                        // end in num8; false drops the point.
                        if (ChartHelpers.ClampAndDistributePercent(ref val1, out num8, sameOrderList, index, valueIndex, horzAxis, num7))
                        {
                            // Both values are turned into percentages of the total before scaling.
                            // Example: total 200, val1 50, num8 150, range 0..100 over 400 px.
                            // Then num9 = 100 and num10 = 300, so the piece spans xValue + 200 to
                            // xValue + 300.
                            float num9 = (float)val1 * 100 / (float)num7 / (float)(horzAxis.__nd3d27c4a5258b3c1648283f7() - horzAxis.__n56e1a10eef361a7de3ba7295()) * chart.method_13().method_7();
                            float num10 = (float)num8 * 100 / (float)num7 / (float)(horzAxis.__nd3d27c4a5258b3c1648283f7() - horzAxis.__n56e1a10eef361a7de3ba7295()) * chart.method_13().method_7();

                            float num11;
                            // A true flag mirrors the start to the left of xValue and negates the
                            // length, keeping start + length as the far end.
                            if (horzAxis.__n7031245003a5041e8b66955c())
                            {
                                num11 = xValue - (num10 - num9);
                                num9 = -num9;
                            }
                            else
                            {
                                num11 = xValue + (num10 - num9);
                            }

                            // The entry types must stay object, float, float, float and double for
                            // InsertSorted and the painting loop.
                            object[] objArray3 = new object[5] { value, yValue, num11, num9, num8 };
                            InsertSorted(val1, objArray3, stackSeries, horzAxis);

                            PointF point = GetStackLabelPoint(chart, yValue, barGap, barHeightBorder, num11, num9);
                            object[] objArray4 = new object[] { vertAxisIndex, valueIndex, point };
                            pointList.Add(objArray4);
                        }
                    }
                }
            }
            for (int i = 0; i < stackSeries.Count; i++)
            {
                object[] objArray5 = (object[])stackSeries[i];
                DataPoint2 value4 = (DataPoint2)objArray5[0];
                DrawBarShape(g, value4, chart, (float)objArray5[1], barGap, barHeightBorder, (float)objArray5[2], (float)objArray5[3], (double)objArray5[4]);
            }
            stackSeries.Clear();
        }
        DrawPointLabels(g, chart, pointList);
    }

    /// <summary>
    /// This is the key-based twin of DrawPercentLineSeries. There is one shared slot per key, and
    /// percent pieces are sorted and painted per key.
    /// </summary>
    private static void DrawCategoryPercentLineSeries(IGraphicsCanvas g, ChartModel chart, float xValue, double crossValue)
    {
        SeriesCollection2 seriesList = chart.method_7();
        int seriesCount = seriesList.Count;
        Axis horzAxis = chart.method_9();
        Axis vertAxis = chart.method_1();

        ArrayList pointList = new ArrayList();
        int point1Index = (int)vertAxis.__nd3d27c4a5258b3c1648283f7();
        int point2Index = (int)vertAxis.__n56e1a10eef361a7de3ba7295();
        RankTier ptsOrder = vertAxis.__n02c48cb5daf7fcc504965c5f();
        // territory is the key span plus one, so each key has a band.
        int territory = AxisCalculator.smethod_30(ptsOrder, point1Index, point2Index, chart.__nc9921ec50396ad7d9aecf10f()) + 1;
        float barWidth = chart.method_13().method_11() / territory;
        float barGap = chart.method_13().method_14(true, territory, 1);
        float barHeightBorder = chart.method_13().method_15();
        float x = barGap * chart.__n64b46ac44c4e9af752c1600f() / 100f;

        ArrayList vertAxisValues = ChartUtils.smethod_77(chart.method_7().method_0(), chart.__nc9921ec50396ad7d9aecf10f());
        int ptsCount = vertAxisValues.Count;

        for (int i4 = 0; i4 < ptsCount; i4++)
        {
            ArrayList stackSeries = new ArrayList();

            // Keys must parse as integers or int.Parse throws. The adjusted key's band number sets
            // num8 below.
            int yValue = int.Parse(vertAxisValues[i4].ToString());

            yValue = AxisCalculator.smethod_33(ptsOrder, yValue, chart.__nc9921ec50396ad7d9aecf10f());
            int pts = AxisCalculator.smethod_30(ptsOrder, yValue, (int)vertAxis.__n56e1a10eef361a7de3ba7295(), chart.__nc9921ec50396ad7d9aecf10f());
            float num8 = (float)(barWidth * pts) + x / 2;
            num8 = chart.method_13().method_5() - num8;

            IList sameOrderList = seriesList.method_21();
            for (int i3 = 0; i3 < sameOrderList.Count; i3++)
            {
                ChartSeries2 series = (ChartSeries2)sameOrderList[i3];
                int num7 = series.method_30();
                PointCollection ptList = series.method_11();

                int num = i4;
                if (vertAxis.__n7031245003a5041e8b66955c())
                {
                    num = ptsCount - 1 - num;
                }
                DataPoint2 valueItem = ptList.method_1(num);
                int i = i3;
                if (valueItem != null && !valueItem.imethod_2() && !valueItem.method_13())
                {
                    // This is the absolute total at this point index; a zero total skips the
                    // point.
                    double num12 = ChartHelpers.SumAbsoluteValues(sameOrderList, num);
                    if (num12 != 0)
                    {
                        double val1 = valueItem.__na85700f27edee9e1be1fc1c1();
                        double num13 = val1;
                        if (ChartHelpers.ClampAndDistributePercent(ref val1, out num13, sameOrderList, i, num, horzAxis, num12))
                        {
                            // Both values become percentages of num12 scaled onto the horzAxis
                            // range, as in DrawPercentLineSeries.
                            float num14 = (float)val1 * 100 / (float)num12 / (float)(horzAxis.__nd3d27c4a5258b3c1648283f7() - horzAxis.__n56e1a10eef361a7de3ba7295()) * chart.method_13().method_7();
                            float num15 = (float)num13 * 100 / (float)num12 / (float)(horzAxis.__nd3d27c4a5258b3c1648283f7() - horzAxis.__n56e1a10eef361a7de3ba7295()) * chart.method_13().method_7();

                            float num16;
                            if (horzAxis.__n7031245003a5041e8b66955c())
                            {
                                num16 = xValue - (num15 - num14);
                                num14 = -num14;
                            }
                            else
                            {
                                num16 = xValue + (num15 - num14);
                            }

                            // num8 is a float here, matching the float unboxing of entry [1] in
                            // the painting loop.
                            object[] objArray3 = new object[5] { valueItem, num8, num16, num14, num13 };
                            InsertSorted(val1, objArray3, stackSeries, horzAxis);

                            PointF point = GetStackLabelPoint(chart, num8, barGap, barHeightBorder, num16, num14);
                            object[] objArray4 = new object[] { num7, num, point };
                            pointList.Add(objArray4);
                        }
                    }
                }
            }
            for (int i = 0; i < stackSeries.Count; i++)
            {
                object[] objArray5 = (object[])stackSeries[i];
                DataPoint2 value4 = (DataPoint2)objArray5[0];
                DrawBarShape(g, value4, chart, (float)objArray5[1], barGap, barHeightBorder, (float)objArray5[2], (float)objArray5[3], (double)objArray5[4]);
            }
            stackSeries.Clear();
        }
        DrawPointLabels(g, chart, pointList);
    }
    /// <summary>
    /// 进行排序
    /// </summary>
    private static void InsertSorted(double number, object[] item, ArrayList sortedList, Axis axis)
    {
        axis.method_6();
        float value = (float)item[2] + (float)item[3];

        //当list为空时
        if (sortedList.Count == 0)
        {
            sortedList.Add(item);
            return;
        }

        // The item goes in front of the first entry whose far end is larger, or at the end of the
        // list. Example: ends [10, 30]; a new 20 is inserted between them, and a new 40 reaches
        // the last entry and is appended.
        for (int j = 0; j < sortedList.Count; j++)
        {
            object[] objArray = (object[])sortedList[j];
            float num4 = (float)objArray[2] + (float)objArray[3];
            if (value >= num4)
            {
                // Ties are decided against the first equal entry found. With
                // axis.__n7031245003a5041e8b66955c() true, a non-negative number goes before it
                // and a negative one after. With the flag false this is reversed. Example: flag
                // false, existing end 30, new end 30 with number 5: the new item goes after.
                if (value == num4)
                {
                    if (axis.__n7031245003a5041e8b66955c())
                    {
                        if (number >= 0)
                        {
                            sortedList.Insert(j, item);
                        }
                        else
                        {
                            sortedList.Insert(j + 1, item);
                        }
                    }
                    else
                    {
                        if (number < 0)
                        {
                            sortedList.Insert(j, item);
                        }
                        else
                        {
                            sortedList.Insert(j + 1, item);
                        }
                    }
                    return;
                }
                // Reaching the last entry without a larger end leaves the loop, and the item is
                // appended below.
                if (j == (sortedList.Count - 1))
                {
                    break;
                }
            }
            else
            {
                sortedList.Insert(j, item);
                return;
            }
        }
        sortedList.Add(item);
    }

    private static PointF GetMarkerLabelPoint(ChartModel chart, float y, float barGap, float depth, float x, float length)
    {
        PointF pointF;
        // num is the bar's far end and value the reference x from method_13(). The distance
        // between them is doubled. The corner index for ChartLayout2.smethod_48 depends on which
        // side of the reference the end lies and on whether the bar runs rightward (x <= num).
        // Example: reference 300, x 200, length 150 gives end 350, num2 = 100 and corner 2.
        float num = x + length;
        float num2;
        float value = chart.method_13().method_13();
        int point;
        if (num <= value)
        {
            num2 = 2 * (value - num);
            point = ((x <= num) ? 3 : 0);
            pointF = ChartLayout2.smethod_48(chart, y, num2, depth, point);
        }
        else
        {
            point = ((x <= num) ? 2 : 1);
            num2 = 2 * (num - value);
            pointF = ChartLayout2.smethod_48(chart, y, num2, depth, point);
        }
        // The label's Y is based on a width-1 projection at corner 0. It is raised by half of
        // barGap plus depth*sin(angle), with chart.__n5668df047f31638b7bcb1bb2() in degrees.
        // Example: depth 10, angle 30, barGap 20 raises it by 12.5.
        PointF point2 = ChartLayout2.smethod_48(chart, y, 1f, depth, 0);
        float num3 = depth * (float)System.Math.Sin(chart.__n5668df047f31638b7bcb1bb2() * System.Math.PI / 180.0);
        return new PointF(pointF.X, point2.Y - (barGap + num3) / 2f);
    }

    private static PointF GetStackLabelPoint(ChartModel chart, float y, float barGap, float depth, float x, float length)
    {
        // The label point is the middle of the piece. Example: x 100 and length 80 give 140; with
        // a reference of 300, the doubled distance is 320 and corner 0 is used, at y - barGap/2.
        x += length / 2;
        float num;
        float value = chart.method_13().method_13();
        if (x <= value)
        {
            num = 2f * (value - x);
            return ChartLayout2.smethod_48(chart, y - barGap / 2, num, depth, 0);
        }
        num = 2f * (x - value);
        return ChartLayout2.smethod_48(chart, y - barGap / 2, num, depth, 1);
    }

    /// <summary>
    /// Each entry is [series index, point index, PointF centre]. The label is measured with
    /// chart.method_1() and method_7() as its width argument, then centred on the point. Example:
    /// centre (100, 50) and size 40 x 12 give bounds (80, 44, 40, 12).
    /// </summary>
    private static void DrawPointLabels(IGraphicsCanvas g, ChartModel chart, ArrayList labelPoints)
    {
        SeriesCollection2 seriesList = chart.method_7();
        for (int i = 0; i < labelPoints.Count; i++)
        {
            object[] objArray = (object[])labelPoints[i];
            int plotIndex = (int)objArray[0];
            int plotIndex2 = (int)objArray[1];
            PointF textPoint = (PointF)objArray[2];
            seriesList.method_9(plotIndex).method_4();
            SizeF size = LabelLayout.smethod_0(g, chart.method_1(), seriesList, plotIndex, plotIndex2, (int)chart.method_13().method_7());
            RectangleF bounds = new RectangleF(textPoint.X - size.Width / 2, textPoint.Y - size.Height / 2, size.Width, size.Height);
            LabelLayout.smethod_2(g, chart.method_1(), seriesList, plotIndex, plotIndex2, bounds);
        }
    }
    /// <summary>
    /// Dispatches on the series' __n593f09e4aca94914d567435b(). ExportFormat Value0 to Value2 draw
    /// boxes and Value3 to Value5 elliptic bars; any other value draws nothing. num is the far-end
    /// scale and num2 the start scale, both 1 unless a case changes them.
    /// </summary>
    private static void DrawBarShape(IGraphicsCanvas g, DataPoint2 dataPoint, ChartModel chart, float y, float barGap, float depth, float x, float length, double stackBase)
    {
        ChartSeries2 ptList = dataPoint.method_1().method_0();
        double num = 1;
        double num2 = 1;

        switch (ptList.__n593f09e4aca94914d567435b())
        {
            case ExportFormat.Value0:
                DrawBox(g, dataPoint, chart, y, barGap, depth, x, length, (float)num, (float)num2);
                break;
            case ExportFormat.Value1:
                // Value1 and Value4 use a far-end scale of 0 when neither method_36() nor
                // method_38() holds, so the shape narrows to nothing at its far end. Otherwise
                // both scales come from percentPositive or percentNegative from
                // ChartLayout2.smethod_59, chosen by the value's sign.
                if (!ptList.method_36() && !ptList.method_38())
                {
                    num = 0;
                }
                else
                {
                    ChartLayout2.smethod_59(ptList.method_28(), dataPoint.method_12(), out double percentPositive, out double percentNegative);
                    if (dataPoint.__na85700f27edee9e1be1fc1c1() > 0)
                    {
                        // Example: percentPositive 100, stackBase 60, value 20. The far-end scale
                        // is 0.4 and the start scale (100 - 40)/100 = 0.6. A zero percent gives a
                        // scale of 1 instead of dividing by zero.
                        num = percentPositive == 0 ? 1 : (percentPositive - stackBase) / percentPositive;
                        num2 = percentPositive == 0 ? 1 : (percentPositive - (stackBase - dataPoint.__na85700f27edee9e1be1fc1c1())) / percentPositive;
                    }
                    else
                    {
                        num = percentNegative == 0 ? 1 : (percentNegative - stackBase) / percentNegative;
                        num2 = percentNegative == 0 ? 1 : (percentNegative - (stackBase - dataPoint.__na85700f27edee9e1be1fc1c1())) / percentNegative;
                    }
                }
                DrawBox(g, dataPoint, chart, y, barGap, depth, x, length, (float)num, (float)num2);
                break;
            case ExportFormat.Value2:
                // Value2 and Value5 pick the source in order: method_36() uses smethod_60, then
                // method_38() uses smethod_59. Otherwise the far-end scale comes from smethod_58
                // and the start scale stays 1.
                if (ptList.method_36())
                {
                    ChartLayout2.smethod_60(ptList.method_28(), dataPoint.method_12(), out double pointAxisPercentPositive, out double pointAxisPercentNegative);
                    if (dataPoint.__na85700f27edee9e1be1fc1c1() > 0)
                    {
                        num = pointAxisPercentPositive == 0 ? 1 : (pointAxisPercentPositive - stackBase) / pointAxisPercentPositive;
                        num2 = pointAxisPercentPositive == 0 ? 1 : (pointAxisPercentPositive - (stackBase - dataPoint.__na85700f27edee9e1be1fc1c1())) / pointAxisPercentPositive;
                    }
                    else
                    {
                        num = pointAxisPercentNegative == 0 ? 1 : (pointAxisPercentNegative - stackBase) / pointAxisPercentNegative;
                        num2 = pointAxisPercentNegative == 0 ? 1 : (pointAxisPercentNegative - (stackBase - dataPoint.__na85700f27edee9e1be1fc1c1())) / pointAxisPercentNegative;
                    }
                }
                else if (ptList.method_38())
                {
                    ChartLayout2.smethod_59(ptList.method_28(), dataPoint.method_12(), out double percentPositive, out double percentNegative);
                    if (dataPoint.__na85700f27edee9e1be1fc1c1() > 0)
                    {
                        num = percentPositive == 0 ? 1 : (percentPositive - stackBase) / percentPositive;
                        num2 = percentPositive == 0 ? 1 : (percentPositive - (stackBase - dataPoint.__na85700f27edee9e1be1fc1c1())) / percentPositive;
                    }
                    else
                    {
                        num = percentNegative == 0 ? 1 : (percentNegative - stackBase) / percentNegative;
                        num2 = percentNegative == 0 ? 1 : (percentNegative - (stackBase - dataPoint.__na85700f27edee9e1be1fc1c1())) / percentNegative;
                    }
                }
                else
                {
                    num = (float)ChartLayout2.smethod_58(dataPoint);
                    num2 = 1;
                }
                DrawBox(g, dataPoint, chart, y, barGap, depth, x, length, (float)num, (float)num2);
                break;
            case ExportFormat.Value3:
                // Value3 always draws the elliptic bar at full scale at both ends.
                DrawEllipticBar(g, dataPoint, chart, y, barGap, depth, x, length, (float)num, (float)num2);
                break;
            case ExportFormat.Value4:
                if (!ptList.method_36() && !ptList.method_38())
                {
                    num = 0;
                }
                else
                {
                    ChartLayout2.smethod_59(ptList.method_28(), dataPoint.method_12(), out double percentPositive, out double percentNegative);
                    if (dataPoint.__na85700f27edee9e1be1fc1c1() > 0)
                    {
                        num = percentPositive == 0 ? 1 : (percentPositive - stackBase) / percentPositive;
                        num2 = percentPositive == 0 ? 1 : (percentPositive - (stackBase - dataPoint.__na85700f27edee9e1be1fc1c1())) / percentPositive;
                    }
                    else
                    {
                        num = percentNegative == 0 ? 1 : (percentNegative - stackBase) / percentNegative;
                        num2 = percentNegative == 0 ? 1 : (percentNegative - (stackBase - dataPoint.__na85700f27edee9e1be1fc1c1())) / percentNegative;
                    }
                }
                DrawEllipticBar(g, dataPoint, chart, y, barGap, depth, x, length, (float)num, (float)num2);
                break;
            case ExportFormat.Value5:
                if (ptList.method_36())
                {
                    ChartLayout2.smethod_60(ptList.method_28(), dataPoint.method_12(), out double pointAxisPercentPositive, out double pointAxisPercentNegative);
                    if (dataPoint.__na85700f27edee9e1be1fc1c1() > 0)
                    {
                        num = pointAxisPercentPositive == 0 ? 1 : (pointAxisPercentPositive - stackBase) / pointAxisPercentPositive;
                        num2 = pointAxisPercentPositive == 0 ? 1 : (pointAxisPercentPositive - (stackBase - dataPoint.__na85700f27edee9e1be1fc1c1())) / pointAxisPercentPositive;
                    }
                    else
                    {
                        num = pointAxisPercentNegative == 0 ? 1 : (pointAxisPercentNegative - stackBase) / pointAxisPercentNegative;
                        num2 = pointAxisPercentNegative == 0 ? 1 : (pointAxisPercentNegative - (stackBase - dataPoint.__na85700f27edee9e1be1fc1c1())) / pointAxisPercentNegative;
                    }
                }
                else if (ptList.method_38())
                {
                    ChartLayout2.smethod_59(ptList.method_28(), dataPoint.method_12(), out double percentPositive, out double percentNegative);
                    if (dataPoint.__na85700f27edee9e1be1fc1c1() > 0)
                    {
                        num = percentPositive == 0 ? 1 : (percentPositive - stackBase) / percentPositive;
                        num2 = percentPositive == 0 ? 1 : (percentPositive - (stackBase - dataPoint.__na85700f27edee9e1be1fc1c1())) / percentPositive;
                    }
                    else
                    {
                        num = percentNegative == 0 ? 1 : (percentNegative - stackBase) / percentNegative;
                        num2 = percentNegative == 0 ? 1 : (percentNegative - (stackBase - dataPoint.__na85700f27edee9e1be1fc1c1())) / percentNegative;
                    }
                }
                else
                {
                    num = (float)ChartLayout2.smethod_58(dataPoint);
                    num2 = 1;
                }
                DrawEllipticBar(g, dataPoint, chart, y, barGap, depth, x, length, (float)num, (float)num2);
                break;
        }
    }
    /// <summary>
    /// 绘制长方体柱子
    /// </summary>
    private static void DrawBox(IGraphicsCanvas g, DataPoint2 dataPoint, ChartModel chart, float y, float barGap, float depth, float x, float length, float endScale, float startScale)
    {
        // Builds eight projected corners and fills up to three faces. The start face uses
        // startScale and the end face endScale, so the box can taper.
        LegendLineSource seriesStyle = dataPoint.method_4();

        // Indices 0 and 3 are the start face's lower corners and 1 and 2 the end face's. Indices 4
        // to 7 repeat them raised by the scaled barGap.
        PointF[] ptfArr = new PointF[8];

        float num3;
        float value = chart.method_13().method_13();
        float tempValue = x;

        // On the first pass, point = 3 makes i + point write index 3; on the second pass point = 1
        // makes it write index 2.
        int point = 3;
        float num7 = depth * startScale;
        float num8 = barGap * startScale;
        // num9 centres the scaled face within the full band. Example: barGap 20 and scale 0.5 give
        // num8 = 10 and num9 = y - 5, so the face spans y-5 to y-15 around the same centre y-10 as
        // a full face.
        float num9 = y - barGap * (1 - startScale) / 2;

        for (int i = 0; i < 2; i++)
        {
            // The corner pair depends on which side of the reference x the face lies; the doubled
            // distance goes to ChartLayout2.smethod_48.
            if (tempValue <= value)
            {
                num3 = 2 * (value - tempValue);
                ptfArr[i] = ChartLayout2.smethod_48(chart, num9, num3, num7, 0);
                ptfArr[i + 4].X = ptfArr[i].X;
                ptfArr[i + 4].Y = ptfArr[i].Y - num8;
                ptfArr[i + point] = ChartLayout2.smethod_48(chart, num9, num3, num7, 3);
                ptfArr[i + point + 4].X = ptfArr[i + point].X;
                ptfArr[i + point + 4].Y = ptfArr[i + point].Y - num8;
            }
            else
            {
                num3 = 2 * (tempValue - value);
                ptfArr[i] = ChartLayout2.smethod_48(chart, num9, num3, num7, 1);
                ptfArr[i + 4].X = ptfArr[i].X;
                ptfArr[i + 4].Y = ptfArr[i].Y - num8;
                ptfArr[i + point] = ChartLayout2.smethod_48(chart, num9, num3, num7, 2);
                ptfArr[i + point + 4].X = ptfArr[i + point].X;
                ptfArr[i + point + 4].Y = ptfArr[i + point].Y - num8;
            }
            // After the start face, the loop switches to the end face: index offset 1, x moved by
            // length, and the end-scale values.
            point = 1;
            tempValue += length;

            num9 = y - barGap * (1 - endScale) / 2;
            num7 = depth * endScale;
            num8 = barGap * endScale;
        }

        using (Pen pen = LineRenderer.smethod_5(dataPoint.method_5()))
        {
            // Side faces exist only for a non-zero length. The lower side (0, 1, 5, 4) uses
            // smethod_1 and the upper side (4, 5, 6, 7) uses smethod_3 at 2/3; both are outlined
            // afterwards.
            if (length != 0)
            {
                GraphicsPath path1 = new GraphicsPath();
                path1.AddPolygon(new PointF[] { ptfArr[0], ptfArr[1], ptfArr[5], ptfArr[4] });
                using (Brush brush = BrushFactory2.smethod_1(seriesStyle, FontFamilyResolver.smethod_1(path1)))
                {
                    g.FillPath(brush, path1);
                }

                GraphicsPath path2 = new GraphicsPath();
                path2.AddPolygon(new PointF[] { ptfArr[4], ptfArr[5], ptfArr[6], ptfArr[7] });
                using (Brush brush = BrushFactory2.smethod_3(seriesStyle, FontFamilyResolver.smethod_1(path2), 2 / 3f))
                {
                    g.FillPath(brush, path2);
                }

                g.DrawPathSimple(pen, path1);
                g.DrawPathSimple(pen, path2);
            }

            // Only one cap is painted. A positive length fills the end face at 0.5, a negative
            // length the start face at 0, and a zero length the start face at 0.5.
            if (length > 0)
            {
                GraphicsPath path = new GraphicsPath();
                path.AddPolygon(new PointF[] { ptfArr[1], ptfArr[2], ptfArr[6], ptfArr[5] });
                using (Brush brush = BrushFactory2.smethod_3(seriesStyle, FontFamilyResolver.smethod_1(path), 0.5f))
                {
                    g.FillPath(brush, path);
                }
                g.DrawPathSimple(pen, path);
            }
            else if (length < 0)
            {
                GraphicsPath path = new GraphicsPath();
                path.AddPolygon(new PointF[] { ptfArr[0], ptfArr[3], ptfArr[7], ptfArr[4] });
                using (Brush brush = BrushFactory2.smethod_3(seriesStyle, FontFamilyResolver.smethod_1(path), 0))
                {
                    g.FillPath(brush, path);
                }
                g.DrawPathSimple(pen, path);
            }
            else
            {
                GraphicsPath path = new GraphicsPath();
                path.AddPolygon(new PointF[] { ptfArr[0], ptfArr[3], ptfArr[7], ptfArr[4] });
                using (Brush brush = BrushFactory2.smethod_3(seriesStyle, FontFamilyResolver.smethod_1(path), 0.5f))
                {
                    g.FillPath(brush, path);
                }
                g.DrawPathSimple(pen, path);
            }
        }
    }
    /// <summary>
    /// 绘制椭圆形的柱子。
    /// </summary>
    private static void DrawEllipticBar(IGraphicsCanvas g, DataPoint2 dataPoint, ChartModel chart, float y, float barGap, float depth, float x, float length, float endScale, float startScale)
    {
        // Builds two ellipse outlines (start and end) from projected points, fills shading strips
        // between them, caps one end and draws the outline. The scales narrow either ellipse as in
        // DrawBox.
        LegendLineSource seriesStyle = dataPoint.method_4();

        float tempValue = x;

        float num3;
        float value = chart.method_13().method_13();
        // Each table maps whole-degree keys 0 to 360 to projected points: allPtftable1 for the
        // start ellipse, allPtftable2 for the end ellipse.
        Hashtable allPtftable1 = new Hashtable();
        Hashtable allPtftable2 = new Hashtable();

        float num8 = y - barGap / 2;
        // Each angle in the quarter turn yields four mirrored keys; ContainsKey skips repeats. For
        // example, i3 = 0 offers key 180 twice plus 0 and 360. The result is exactly 361 keys per
        // table, 0 to 360.
        for (int i3 = 0; i3 <= 90; i3++)
        {
            double num = i3 * 3.1415926535897931 / 180;

            // The horizontal radius is depth*scale*cos and the vertical half-height
            // barGap*scale/2*sin around num8. Example: depth 10, barGap 20, scale 1, i3 = 60 gives
            // num7 = 5 and num9 = num8 - 8.66.
            float num7 = (float)(depth * startScale * System.Math.Cos(num));
            float num9 = (float)(num8 - barGap * startScale / 2 * System.Math.Sin(num));
            float num10 = (float)(num8 + barGap * startScale / 2 * System.Math.Sin(num));

            // Keys 90 to 270 use corner 0 or 1 and the others corner 3 or 2, depending on which
            // side of the reference x the ellipse lies.
            if (tempValue <= value)
            {
                num3 = 2 * (value - tempValue);
                if (!allPtftable1.ContainsKey(180 - i3))
                {
                    allPtftable1.Add(180 - i3, ChartLayout2.smethod_48(chart, num9, num3, num7, 0));
                }
                if (!allPtftable1.ContainsKey(180 + i3))
                {
                    allPtftable1.Add(180 + i3, ChartLayout2.smethod_48(chart, num10, num3, num7, 0));
                }
                if (!allPtftable1.ContainsKey(i3))
                {
                    allPtftable1.Add(i3, ChartLayout2.smethod_48(chart, num9, num3, num7, 3));
                }
                if (!allPtftable1.ContainsKey(360 - i3))
                {
                    allPtftable1.Add(360 - i3, ChartLayout2.smethod_48(chart, num10, num3, num7, 3));
                }
            }
            else
            {
                num3 = 2 * (tempValue - value);
                if (!allPtftable1.ContainsKey(180 - i3))
                {
                    allPtftable1.Add(180 - i3, ChartLayout2.smethod_48(chart, num9, num3, num7, 1));
                }
                if (!allPtftable1.ContainsKey(180 + i3))
                {
                    allPtftable1.Add(180 + i3, ChartLayout2.smethod_48(chart, num10, num3, num7, 1));
                }
                if (!allPtftable1.ContainsKey(i3))
                {
                    allPtftable1.Add(i3, ChartLayout2.smethod_48(chart, num9, num3, num7, 2));
                }
                if (!allPtftable1.ContainsKey(360 - i3))
                {
                    allPtftable1.Add(360 - i3, ChartLayout2.smethod_48(chart, num10, num3, num7, 2));
                }
            }

            // The end ellipse repeats the construction at x + length with endScale.
            float num11 = tempValue + length;
            num7 = (float)(depth * endScale * System.Math.Cos(num));
            num9 = (float)(num8 - barGap * endScale / 2 * System.Math.Sin(num));
            num10 = (float)(num8 + barGap * endScale / 2 * System.Math.Sin(num));

            if (num11 <= value)
            {
                num3 = 2 * (value - num11);
                if (!allPtftable2.ContainsKey(180 - i3))
                {
                    allPtftable2.Add(180 - i3, ChartLayout2.smethod_48(chart, num9, num3, num7, 0));
                }
                if (!allPtftable2.ContainsKey(180 + i3))
                {
                    allPtftable2.Add(180 + i3, ChartLayout2.smethod_48(chart, num10, num3, num7, 0));
                }
                if (!allPtftable2.ContainsKey(i3))
                {
                    allPtftable2.Add(i3, ChartLayout2.smethod_48(chart, num9, num3, num7, 3));
                }
                if (!allPtftable2.ContainsKey(360 - i3))
                {
                    allPtftable2.Add(360 - i3, ChartLayout2.smethod_48(chart, num10, num3, num7, 3));
                }
            }
            else
            {
                num3 = 2 * (num11 - value);
                if (!allPtftable2.ContainsKey(180 - i3))
                {
                    allPtftable2.Add(180 - i3, ChartLayout2.smethod_48(chart, num9, num3, num7, 1));
                }
                if (!allPtftable2.ContainsKey(180 + i3))
                {
                    allPtftable2.Add(180 + i3, ChartLayout2.smethod_48(chart, num10, num3, num7, 1));
                }
                if (!allPtftable2.ContainsKey(i3))
                {
                    allPtftable2.Add(i3, ChartLayout2.smethod_48(chart, num9, num3, num7, 2));
                }
                if (!allPtftable2.ContainsKey(360 - i3))
                {
                    allPtftable2.Add(360 - i3, ChartLayout2.smethod_48(chart, num10, num3, num7, 2));
                }
            }
        }

        // The extreme points and their keys of each ellipse serve as strip ends and silhouette
        // line ends below.
        FindExtremePoints(allPtftable1, out PointF topPtf1, out PointF bottomPtf1, out int ptf1Value, out int topEnd1);
        FindExtremePoints(allPtftable2, out PointF topPtf2, out PointF bottomPtf2, out int ptf2Value, out int topEnd2);

        if (length != 0)
        {
            int point6 = 90;
            int point5 = 270;
            float num19 = 0.5f;
            int startAngle = chart.__n5668df047f31638b7bcb1bb2();
            float num17 = 7.5f;
            // Strips run from 90 - startAngle to 270 - startAngle in 7.5 degree steps. Keys are
            // num18 % 360 cast to int.
            float num18 = point6 - startAngle;
            while (num18 <= point5 - startAngle) // 从顶端开始向下
            {
                int point = (int)((num18 % 360));
                PointF topPtf = (PointF)allPtftable1[point];
                PointF ptf4 = (PointF)allPtftable2[point];
                // The first strip starts at the bottom extreme points rather than at the keyed
                // points.
                if (num18 == point6 - startAngle)
                {
                    topPtf = bottomPtf1;
                    ptf4 = bottomPtf2;
                }
                // Steps are doubled where the offset from 90 is 30 (startAngle at most 30), 75, or
                // 120 (startAngle above 30). The offset is measured from 90, not from the start
                // angle.
                float num20 = num17;
                if (num18 - point6 == 30 && startAngle <= 30 || num18 - point6 == 75 || (num18 - point6 == 120 && startAngle > 30))
                {
                    num20 = 2 * num17;
                }
                // When startAngle is not a multiple of 7.5, the first step is shortened. Example:
                // startAngle 20 starts at 70 with a 5 degree strip, then continues from 75 in 7.5
                // steps.
                if (num18 == (point6 - startAngle) && startAngle % num17 != 0)
                {
                    float num13 = startAngle % num17;
                    num20 = num13;
                }
                int point2 = (num18 + num20 > point5 - startAngle) ?
                    ((point5 - startAngle) % 360) : ((int)((num18 + num20) % 360));
                PointF ptf46 = (PointF)allPtftable1[point2];
                PointF ptf3 = (PointF)allPtftable2[point2];
                // The last strip ends at the top extreme points.
                if ((num18 + num20) >= point5 - startAngle)
                {
                    ptf46 = topPtf1;
                    ptf3 = topPtf2;
                }
                GraphicsPath graphicsPath = new GraphicsPath();
                graphicsPath.AddLine(topPtf, ptf46);
                graphicsPath.AddLine(ptf46, ptf3);
                graphicsPath.AddLine(ptf3, ptf4);
                graphicsPath.AddLine(ptf4, topPtf);
                // The shade changes with the offset from 90. Example for startAngle 0: offset 0
                // gives 0.917; offset 30 gives 1.0, which is nudged to 0.989; offset 90 gives
                // 0.833.
                if (startAngle >= 0 && startAngle <= 30)
                {
                    if (num18 - point6 <= 30)
                    {
                        num19 = 11 / 12f + 0.5f * ((num18 - point6) / 180);
                    }
                    else
                    {
                        num19 = 13 / 12f - 0.5f * ((num18 - point6) / 180);
                    }
                }
                else if (num18 - point6 <= 120)
                {
                    num19 = 8 / 12f + 0.5f * ((num18 - point6) / 180);
                }
                else
                {
                    num19 = 16 / 12f - 0.5f * ((num18 - point6) / 180);
                }
                if (num19 == 1)
                {
                    num19 -= 1 / 90f;
                }
                using (Brush brush = BrushFactory2.smethod_3(seriesStyle, FontFamilyResolver.smethod_1(graphicsPath), num19))
                {
                    g.FillPath(brush, graphicsPath);
                }
                // The two lines together advance num18 by num20.
                num18 = num18 + num20 - num17;
                num18 += num17;
            }
        }
        // The arrays get 361 slots because each table has keys 0 to 360, which the loop below
        // reads in order.
        PointF[] pointFArray1 = new PointF[allPtftable1.Count];
        PointF[] pointFArray2 = new PointF[allPtftable2.Count];
        using (Pen pen = LineRenderer.smethod_5(dataPoint.method_5()))
        {
            for (int i = 0; i <= 360; i++)
            {
                pointFArray1[i] = (PointF)allPtftable1[i];
                pointFArray2[i] = (PointF)allPtftable2[i];
            }
            GraphicsPath topPath = new GraphicsPath();
            topPath.AddCurve(pointFArray1);
            GraphicsPath bottomPath = new GraphicsPath();
            bottomPath.AddCurve(pointFArray2);
            // When chart.__n9ddb966ab2d989ea7044e527() is non-zero, one cap is filled and
            // outlined. A positive length fills the end ellipse at 0.7 and draws smethod_68. A
            // negative length fills the start ellipse at 0, and a zero length fills it at 0.7.
            if (chart.__n9ddb966ab2d989ea7044e527() != 0)
            {
                if (length > 0)
                {
                    using (Brush brush = BrushFactory2.smethod_3(seriesStyle, FontFamilyResolver.smethod_1(bottomPath), 0.7f))
                    {
                        g.FillPath(brush, bottomPath);
                    }

                    g.DrawPathSimple(pen, bottomPath);
                    ChartLayout2.smethod_68(g, ptf1Value, topEnd1, allPtftable1, pen);
                }
                else if (length < 0)
                {
                    using (Brush brush = BrushFactory2.smethod_3(seriesStyle, FontFamilyResolver.smethod_1(bottomPath), 0))
                    {
                        g.FillPath(brush, topPath);
                    }

                    g.DrawPathSimple(pen, topPath);
                    ChartLayout2.smethod_68(g, ptf1Value, topEnd1, allPtftable2, pen);
                }
                else
                {
                    using (Brush brush = BrushFactory2.smethod_3(seriesStyle, FontFamilyResolver.smethod_1(bottomPath), 0.7f))
                    {
                        g.FillPath(brush, topPath);
                    }
                    g.DrawPathSimple(pen, topPath);
                }
            }
            else
            {
                // Otherwise no cap is filled, and each ellipse gets only a straight line between
                // its two extremes.
                g.DrawLineFloats(pen, bottomPtf1.X, bottomPtf1.Y, topPtf1.X, topPtf1.Y, -1, -1);
                g.DrawLineFloats(pen, bottomPtf2.X, bottomPtf2.Y, topPtf2.X, topPtf2.Y, -1, -1);
            }

            // For a non-zero length, the bottom extremes and the top extremes of both ellipses are
            // joined to form the outline.
            if (length != 0)
            {
                g.DrawLineFloats(pen, bottomPtf1.X, bottomPtf1.Y, bottomPtf2.X, bottomPtf2.Y, -1, -1);
                g.DrawLineFloats(pen, topPtf1.X, topPtf1.Y, topPtf2.X, topPtf2.Y, -1, -1);
            }
        }
    }

    /// <summary>
    /// Scans every entry: top receives the largest Y and bottom the smallest Y, each with its key.
    /// Hashtable enumeration order is not defined, so when several points share an extreme Y, which
    /// key is reported can vary.
    /// </summary>
    private static void FindExtremePoints(Hashtable points, out PointF top, out PointF bottom, out int topKey, out int bottomKey)
    {
        top = PointF.Empty;
        bottom = PointF.Empty;
        topKey = 0;
        bottomKey = 0;
        IDictionaryEnumerator enumerator = points.GetEnumerator();
        while (enumerator.MoveNext())
        {
            PointF ptf = (PointF)enumerator.Value;
            if (top == PointF.Empty || ptf.Y > top.Y)
            {
                top = ptf;
                topKey = (int)enumerator.Key;
            }
            if (bottom == PointF.Empty || ptf.Y < bottom.Y)
            {
                bottom = ptf;
                bottomKey = (int)enumerator.Key;
            }
        }
    }
}
