/*
 * Positions and draws data point labels for charts, and computes, connects and decorates the
 * points of a line series. PlaceLabel works out a label's top-left corner from the anchor point,
 * the marker size and the resolved position, then stores the bounds in the label layout before
 * drawing. BuildPointLists maps each category of the line series sharing the drawn series' axis
 * group to a plot coordinate. It keeps one category-aligned list per series, with null for blank
 * or hidden points. Those lists then feed the high-low lines and up/down bars drawn for each
 * category.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct ChartRenderer2
{
    #region Internal Methods

    /// <summary> 
    /// 绘制数据点标签
    /// </summary>
    internal static void PlaceLabel(RenderContext g, ValueRange range, int seriesIndex, int pointIndex, PointF location, int maxWidth)
    {
        // The series collection is passed on to the measuring and drawing helpers, which look the
        // point up again by series and point index.
        SeriesCollection serColl = range.GetModel().GetSeries();
        DataSeries ser = serColl.GetSeries(seriesIndex);
        DataPoint3 p = ser.GetPoints().GetPoint(pointIndex);
        SliceLabel dp = p.GetLabel();
        //处理数据点
        SizeF sz = TextFormatter.MeasureLabel(g, range, serColl, seriesIndex, pointIndex, maxWidth);
        float tx = 0;
        float ty = 0;
        // tm is the gap between the anchor and the label's nearest edge. It starts at 4 and grows
        // by half the marker size, so the label clears the marker.
        float tm = 4;
        //带标记的折线图，标签需避开标记
        if (ser.GetChartType() == TokenKind.LineMarkers || ser.GetChartType() == TokenKind.StackedLineMarkers)
        {
            // Line-with-marker types use the point's MarkerSize as a float half. Other types use
            // the marker's own size, truncated to an int after halving, and only when a marker
            // shape is set.
            tm += p.MarkerSize / 2f;
        }
        else if (p.GetMarker().GetShape() != MarkerShape.None)
        {
            tm += (int)(p.GetMarker().GetSize() / 2f);
        }
        LabelPosition2 paplc = dp.GetPosition();
        // Auto resolves to a per-chart-type default, so the switch below never sees Auto unless
        // that default is Auto itself, in which case it falls to the default branch.
        if (paplc == LabelPosition2.Auto)
        {
            paplc = TextFormatter.GetDefaultPosition(serColl.GetSeriesAt(seriesIndex).GetChartType());
        }
        switch (paplc)
        {
            // Below centres the label horizontally and puts its top edge tm plus padding under the
            // anchor. For example, anchor (100,50), size 40x12 and tm 4 give tx 80 and ty 54 plus
            // padding.
            case LabelPosition2.Below:
                tx = location.X - (sz.Width / 2);
                ty = location.Y + tm;
                ty += TextFormatter.LabelPadding;
                break;
            case LabelPosition2.Center:
                tx = location.X - (sz.Width / 2);
                ty = location.Y - (sz.Height / 2);
                break;
            // Above puts the label's bottom edge tm plus padding over the anchor. With the same
            // numbers, ty = 50 - (12 + 4) = 34, then the padding is subtracted.
            case LabelPosition2.Above:
                tx = location.X - (sz.Width / 2);
                ty = location.Y - (sz.Height + tm);
                ty -= TextFormatter.LabelPadding;
                break;
            // Left ends the label tm before the anchor and centres it vertically. The extra
            // padding is applied only when the label is flagged as offset.
            case LabelPosition2.Left:
                tx = location.X - sz.Width - tm;
                ty = location.Y - (sz.Height / 2);
                if (dp.IsOffset())
                {
                    tx -= TextFormatter.LabelPadding;
                }
                break;
            // Right, InsideEnd, InsideBase and any other value all start the label tm to the right
            // of the anchor, centred vertically.
            case LabelPosition2.Right:
            case LabelPosition2.InsideEnd:
            case LabelPosition2.InsideBase:
            default:
                tx = location.X + tm;
                ty = location.Y - (sz.Height / 2);
                if (dp.IsOffset())
                {
                    tx += TextFormatter.LabelPadding;
                }
                break;
        }
        // The position is rounded and the size is rounded up, so the stored rectangle never cuts
        // off the measured text.
        dp.GetLayout().Bounds = new Rectangle(
            MathHelper2.RoundToInt(tx),
            MathHelper2.RoundToInt(ty),
            MathHelper2.CeilToInt(sz.Width),
            MathHelper2.CeilToInt(sz.Height));
        // Update must run after Bounds is set, because the label is drawn into the layout's
        // DrawBounds rather than into Bounds.
        dp.GetLayout().Update();
        TextFormatter.DrawLabel(g, range, serColl, seriesIndex, pointIndex, dp.GetLayout().DrawBounds);
    }

    /// <summary>
    /// 计算折线图数据点并绘制连接线、垂直线、高低点连线和涨跌柱
    /// </summary>
    /// <param name="g">可用于绘图的上下文</param>
    /// <param name="series">数据序列</param>
    /// <param name="plotBounds">数据点的有效绘图区</param>
    /// <param name="baseY">基线的纵坐标</param>
    /// <param name="baseValue">基线对应的数值</param>
    private static System.Collections.ArrayList BuildPointLists(
        RenderContext g,
        DataSeries series,
        Rectangle plotBounds,
        float baseY,
        double baseValue)
    {
        //存储曲线图中数据点列表
        System.Collections.ArrayList points = new System.Collections.ArrayList();
        //多序列
        ChartModel2 multi = series.GetModel();
        // Only series of the line chart types in this array are collected for this axis group.
        // These are the plain line kinds LayoutLabels lays out, so the series being drawn is
        // among them and high-low lines and up/down bars span the line series of the group.
        TokenKind[] mprty = { TokenKind.Line, TokenKind.LineMarkers };
        // The axis group chooses between the primary and secondary axes and category lists, and it
        // also filters which series take part in the high-low and bar pass.
        AxisKind lntyp = series.GetAxisGroup();
        SeriesCollection cnt = multi.GetSeries();
        //获取序列的数量
        int law = cnt.Count;
        // The gap width is a percentage; 150 becomes 1.5 and later narrows the up/down bars.
        float pnh = series.GetGapWidth() / 100f;

        ValueRange categoryAxis;
        ValueRange valueAxis;
        System.Collections.ArrayList categories;
        if (lntyp != AxisKind.Secondary)
        {
            categoryAxis = multi.GetPrimaryCategoryAxis();
            valueAxis = multi.GetPrimaryValueAxis();
            categories = ChartLayoutHelper.CollectChildLists(
                (IList)multi.GetSeries().GetPrimaryCategories(),
                series.GetModel().Is1904DateSystem());
        }
        else
        {
            categoryAxis = multi.GetSecondaryCategoryAxis();
            valueAxis = multi.GetSecondaryValueAxis();
            categories = ChartLayoutHelper.CollectChildLists(
                (IList)multi.GetSeries().GetSecondaryCategories(),
                series.GetModel().Is1904DateSystem());
        }

        // On a log axis the limits and the base value move to log10 space, so the height fraction
        // below is taken over the log range.
        double axisMax = valueAxis.IsLogScale() ? MathHelper2.Log10(valueAxis.GetMaximum()) : valueAxis.GetMaximum();
        double axisMin = valueAxis.IsLogScale() ? MathHelper2.Log10(valueAxis.GetMinimum()) : valueAxis.GetMinimum();
        baseValue = valueAxis.IsLogScale() ? MathHelper2.Log10(baseValue) : baseValue;

        bool dropLines = series.HasDropLines();
        LabelStyle2 dropLineStyle = series.GetDropLineStyle();
        LabelStyle2 highLowStyle = series.GetHighLowLineStyle();
        Extent upBar = series.GetUpBar();
        Extent downBar = series.GetDownBar();
        int categoryCount = categories.Count;
        ScaleInfo baseUnit = categoryAxis.GetBaseUnit();
        int minCategory = (int)categoryAxis.GetMinimum();
        int maxCategory = (int)categoryAxis.GetMaximum();
        int slots = 0;
        // When the axis crosses between categories or the chart has bar series, each category gets
        // its own slot, so the count is one more than the span of units. Otherwise the points sit
        // on the slot edges.
        if (categoryAxis.IsCrossBetween() || multi.HasBarSeries())
        {
            slots = LabelLayout2.CountYearsBetween(baseUnit, maxCategory, minCategory, series.GetModel().Is1904DateSystem()) + 1;
        }
        else
        {
            slots = LabelLayout2.CountYearsBetween(baseUnit, maxCategory, minCategory, series.GetModel().Is1904DateSystem());
            // A single category with no span would divide by zero, so at least one slot is used.
            if (slots == 0)
            {
                slots = 1;
            }
        }

        // For example, a plot 400 wide with 4 slots gives a slot width of 100 pixels per base
        // unit.
        double slotWidth = (double)plotBounds.Width / (double)slots;
        float barWidth = 0f;
        System.Collections.ArrayList seriesLists = new System.Collections.ArrayList();
        System.Collections.ArrayList visiblePoints = new System.Collections.ArrayList();
        // Every line series in the same axis group is visited. The drawn series contributes
        // drawing, drop lines and returned points, while the others only supply coordinates for
        // high-low lines and up/down bars.
        IList lineSeries = cnt.GetSeries(lntyp, mprty);

        //计算每个序列的数据点
        for (int s = 0; s < lineSeries.Count; s++)
        {
            DataSeries current = (DataSeries)lineSeries[s];
            // In single-series mode only the drawn series is processed, even when high-low lines
            // or bars are on.
            if (multi.IsSingleSeriesMode() && !current.Equals(series))
            {
                continue;
            }
            // Other series are needed only for high-low lines or up/down bars. Without either,
            // only the drawn series is computed.
            if (!series.HasUpDownBars() && !series.HasHighLowLines() && !current.Equals(series))
            {
                continue;
            }

            int seriesIndex = current.GetIndex();
            Pen linePen = null;
            System.Collections.ArrayList seriesPoints = new System.Collections.ArrayList();
            for (int k = 0; k < categoryCount; k++)
            {
                DataPoint3 dataPoint = current.GetPoints().GetPoint(k);
                // A null is stored instead of skipping, so index k in every list still refers to
                // category k for the per-category pass below.
                if (dataPoint == null || dataPoint.IsBlank() || dataPoint.IsHidden())
                {
                    seriesPoints.Add(null);
                    if (current.Equals(series))
                    {
                        visiblePoints.Add(null);
                    }
                    continue;
                }

                // A pen is made from each visible point's line format, and the previous one is
                // disposed first. The pen left after the loop, from the last visible point, is the
                // one used to trace the line.
                if (linePen != null)
                {
                    linePen.Dispose();
                }
                linePen = PenFactory.CreatePen(dataPoint.GetLineFormat());

                // The category text must parse as an integer; it is truncated to the start of its
                // base-unit period before its slot offset is counted.
                int category = int.Parse(categories[k].ToString());
                category = LabelLayout2.TruncateToPeriod(baseUnit, category, series.GetModel().Is1904DateSystem());
                int offset = LabelLayout2.CountYearsBetween(baseUnit, category, minCategory, series.GetModel().Is1904DateSystem());
                float x = (float)(slotWidth * offset);
                // Bar width is the slot width times the number of base units in one major unit
                // from this category. It is overwritten on each visible point, so the bars use the
                // last computed value.
                barWidth = (float)(slotWidth * LabelLayout2.CountYearsBetween(
                    baseUnit,
                    LabelLayout2.AddDateUnits(
                        categoryAxis.GetBaseUnit(),
                        categoryAxis.GetMajorUnitScale(),
                        (int)categoryAxis.GetMajorUnit(),
                        category,
                        series.GetModel().Is1904DateSystem()),
                    category,
                    series.GetModel().Is1904DateSystem()));
                // With cross-between slots the point moves to the slot's centre; for example,
                // offset 2 and width 100 give x = 250.
                if (categoryAxis.IsCrossBetween() || multi.HasBarSeries())
                {
                    x += (float)(slotWidth / 2d);
                }

                float px = 0f;
                // A reversed category axis measures x from the right edge of the plot.
                if (categoryAxis.IsReversed())
                {
                    px = plotBounds.X + plotBounds.Width - x;
                }
                else
                {
                    px = plotBounds.X + x;
                }

                float py = baseY;
                float value = (float)dataPoint.GetValue();
                // Height is the value's share of the axis range scaled to the plot. For example,
                // range 0 to 100, base 0, value 25 and plot height 200 give 50.
                float height = (float)((value - baseValue) / (axisMax - axisMin) * plotBounds.Height);

                //误差线
                Axis errorBar = series.GetErrorBar();
                // Only non-horizontal error bars are built here. The origin starts at the base
                // line and moves by the same height as the point.
                if (errorBar != null && errorBar.GetDirection() != ScaleKind.Horizontal)
                {
                    PointF barOrigin = new PointF(px, baseY);
                    double plus = 0d;
                    double minus = 0d;
                    switch (errorBar.GetValueType())
                    {
                        case LabelPosition.Custom:
                            // Custom amounts are read per category index, and a missing entry
                            // counts as zero.
                            plus = errorBar.GetPlusValues().Count > k
                                ? errorBar.ToValue(errorBar.GetPlusValues()[k])
                                : 0d;
                            minus = errorBar.GetMinusValues().Count > k
                                ? errorBar.ToValue(errorBar.GetMinusValues()[k])
                                : 0d;
                            break;
                        case LabelPosition.Fixed:
                            plus = errorBar.GetAmount();
                            minus = plus;
                            break;
                        case LabelPosition.Percentage:
                            // Percentage bars are that percent of the value's magnitude on both
                            // sides; for example, 10 percent of -40 gives 4 each way.
                            plus = errorBar.GetAmount() * Math.Abs(value) / 100d;
                            minus = plus;
                            break;
                    }
                    // Error amounts are scaled to pixels with the same axis range and plot height
                    // as the point heights.
                    float plusLength = (float)plus / (float)(axisMax - axisMin) * plotBounds.Height;
                    float minusLength = (float)minus / (float)(axisMax - axisMin) * plotBounds.Height;
                    // Screen y grows downward, so a normal axis subtracts the height and a
                    // reversed axis adds it.
                    if (valueAxis.IsReversed())
                    {
                        barOrigin.Y += height;
                    }
                    else
                    {
                        barOrigin.Y -= height;
                    }
                    // Error bars are collected from the drawn series only, although the other
                    // series pass through this code as well.
                    if (current.Equals(series))
                    {
                        errorBar.AddBar(barOrigin, plusLength, minusLength);
                    }
                }

                if (valueAxis.IsReversed())
                {
                    py += height;
                }
                else
                {
                    py -= height;
                }

                PointF pt = new PointF(px, py);
                // Every point after the first in a series goes through InsertSortedPoint, which is
                // given the category-axis direction.
                if (seriesPoints.Count != 0)
                {
                    InsertSortedPoint(pt, seriesPoints, categoryAxis.IsReversed());
                }
                else
                {
                    seriesPoints.Add(pt);
                }

                if (current.Equals(series))
                {
                    //垂直线
                    if (dropLines)
                    {
                        // A drop line runs straight down or up from the point to the base line,
                        // using the series' drop line style.
                        PenFactory.DrawLine(g, px, py, px, baseY, dropLineStyle);
                    }
                    visiblePoints.Add(pt);
                    points.Add(new object[] { seriesIndex, k, pt, categoryAxis });
                }
            }

            // Only the drawn series is traced. If none of its points was visible, the pen comes
            // from the series' own line format.
            if (current.Equals(series))
            {
                if (linePen == null)
                {
                    linePen = PenFactory.CreatePen(current.GetLineFormat());
                }
                //绘制数据点之间的连线
                TraceRoute(g, series, (IList)seriesPoints, linePen, plotBounds);
            }
            if (linePen != null)
            {
                linePen.Dispose();
            }
            // Each processed series adds one list in visiting order. The first and last lists
            // supply the open and close values for the up/down bars.
            seriesLists.Add(seriesPoints);
        }

        //高低点连线和涨跌柱
        for (int k = 0; k < categoryCount; k++)
        {
            // For each category, the high, low, open and close values are gathered across all
            // series lists. x ends up as the x of the last series with a point in that category.
            bool hasHigh = false;
            bool hasLow = false;
            float high = 0f;
            float low = 0f;
            float x = 0f;
            bool hasFirst = false;
            bool hasLast = false;
            float firstY = 0f;
            float lastY = 0f;
            for (int s = 0; s < seriesLists.Count; s++)
            {
                System.Collections.ArrayList list = (System.Collections.ArrayList)seriesLists[s];
                if (list.Count <= k || list[k] == null)
                {
                    continue;
                }
                PointF pt = (PointF)list[k];
                x = pt.X;
                // high holds the largest screen y and low the smallest, and low exists only once
                // two points are found. For example, y values 30, 80 and 50 give high 80 and low
                // 30.
                if (!hasHigh)
                {
                    high = pt.Y;
                    hasHigh = true;
                }
                else if (hasLow)
                {
                    if (high < pt.Y)
                    {
                        high = pt.Y;
                    }
                    if (low > pt.Y)
                    {
                        low = pt.Y;
                    }
                }
                else if (high < pt.Y)
                {
                    low = high;
                    high = pt.Y;
                    hasLow = true;
                }
                else
                {
                    low = pt.Y;
                    hasLow = true;
                }

                // Open comes from the first collected list and close from the last one.
                if (s == 0)
                {
                    firstY = pt.Y;
                    hasFirst = true;
                }
                else if (s == seriesLists.Count - 1)
                {
                    lastY = pt.Y;
                    hasLast = true;
                }
            }

            // A line needs at least two points. FitLabelInBounds takes x, high and low by
            // reference under the axis clip mode, and the line is drawn only when it returns true.
            if (series.HasHighLowLines() && hasHigh && hasLow
                && FitLabelInBounds(valueAxis.GetClipMode(), plotBounds, ref x, ref high, ref x, ref low))
            {
                PenFactory.DrawLine(g, x, high, x, low, highLowStyle);
            }

            // A bar needs a point in the first list and, through the else-if, one in a different
            // last list, so one series alone never draws a bar.
            if (series.HasUpDownBars() && hasFirst && hasLast)
            {
                // The bar is narrowed by the gap ratio and truncated. For example, a width of 60
                // with gap 150 gives 60 / 2.5 = 24.
                int barW = (int)(barWidth / (1f + pnh));
                RectangleF rgb = new RectangleF();
                // A close y at or below the open y on screen draws with the down-bar format, and a
                // close higher on screen draws with the up-bar format.
                if (firstY <= lastY)
                {
                    rgb.Width = (float)barW;
                    rgb.Height = lastY - firstY;
                    rgb.X = x - rgb.Width / 2f;
                    rgb.Y = firstY;
                    DrawHeaderCell(g, downBar, rgb);
                }
                else
                {
                    rgb.Width = (float)barW;
                    rgb.Height = firstY - lastY;
                    rgb.X = x - rgb.Width / 2f;
                    rgb.Y = lastY;
                    DrawHeaderCell(g, upBar, rgb);
                }
            }
        }

        // Point markers are drawn after the lines and bars, from the category-aligned list, so
        // they appear on top.
        DrawVisiblePoints(g, series, (IList)visiblePoints, plotBounds);
        // Each returned entry holds the series index, the category index, the plot point and the
        // category axis for one visible point of the drawn series.
        return points;
    }

    #endregion Internal Methods
}
