/*
 * Lays out horizontal bars for one series of a bar chart, draws each bar's frame, and places and
 * draws the data label of a single bar. BuildPointList turns category positions into bar rows
 * along the plot height and values into bar lengths along its width. It measured from baseX,
 * records error-bar anchors, and clips each bar to the plot area. It returns entries of series
 * index, point index, rectangle and direction, which match the inputs LayoutLabel takes.
 * LayoutLabel positions the measured label against that rectangle, stores the bounds in the
 * point's label layout, then draws into the layout's DrawBounds.
 */
using System;
using System.Collections;
using System.Drawing;
using Spire.Presentation.Converter.Cells.Charts.Interface.Enums;

internal partial struct BarChartLayout
{
    #region Methods

    /// <summary>
    /// 布局并绘制数据标签
    /// </summary>
    /// <param name="context">绘制上下文</param>
    /// <param name="axis">坐标轴</param>
    /// <param name="seriesCollection">系列集合</param>
    /// <param name="seriesIndex">系列索引</param>
    /// <param name="pointIndex">数据点索引</param>
    /// <param name="rec_box">数据点矩形框</param>
    /// <param name="isMirror">左右是否翻转</param>
    /// <param name="barTableLeft">测量标签大小时使用的参数</param>
    private static void LayoutLabel(RenderContext3 context, ValueAxis axis, ChartBuilder seriesCollection, int seriesIndex, int pointIndex, RectangleF rec_box, bool isMirror, int barTableLeft)
    {
        Rectangle tbr_box = default(Rectangle);
        // The label holder belongs to the data point; its layout object receives the final bounds
        // further down.
        BoundsHolder label = seriesCollection.GetSeries(seriesIndex).GetDataPoints().GetPoint(pointIndex).GetBoundsHolder();

        //将标签看做矩形，获取其大小
        SizeF size = TableCellPainter.MeasureCell(context, axis, seriesCollection, seriesIndex, pointIndex, barTableLeft);
        //上下居中
        float tbr_X = 0;
        // Example: a box at Y 100 with height 20 and a label 12 high gives Y 104, so the label's
        // middle lines up with the bar's middle.
        float tbr_Y = rec_box.Y + (rec_box.Height - size.Height) / 2;
        int off_adjust = 0;
        int off_d = 0;
        // Center centres the label on the box. InsideEnd and InsideBase put it against one inner
        // edge, with small pixel nudges (5, -1, 6). Which edge is used swaps when isMirror is set.
        switch (label.GetLabelPosition())
        {
            case LabelPosition2.Center:
                tbr_X = rec_box.X + (rec_box.Width / 2) - (size.Width / 2);
                break;
            case LabelPosition2.InsideEnd:
                if (isMirror)
                {
                    tbr_X = rec_box.X;
                    off_d = 5;
                    tbr_X = tbr_X + off_d;
                }
                else
                {
                    tbr_X = rec_box.Right - size.Width;
                }
                break;
            case LabelPosition2.InsideBase:
                if (isMirror)
                {
                    tbr_X = rec_box.Right - size.Width;
                    off_d = -1;
                    tbr_X = tbr_X + off_d;
                }
                else
                {
                    tbr_X = rec_box.X;
                    off_adjust = 6;
                    tbr_X = tbr_X + off_adjust;
                }
                break;
            // Every other position lands here. Unmirrored, the label's right edge meets the box's
            // left edge; mirrored, the label starts 5 pixels past the box's right edge.
            default:
                if (isMirror)
                {
                    tbr_X = rec_box.Right;
                    off_d = 5;
                    tbr_X = tbr_X + off_d;
                }
                else
                {
                    tbr_X = rec_box.X - size.Width;
                }
                break;
        }
        ChartSeries2 series = seriesCollection.GetSeries(seriesIndex);
        // The padding clamps below apply only to series whose chart type is Bar; other types keep
        // the position chosen above.
        if (series.IsChartType(new ChartType_Chart[] { ChartType_Chart.Bar }))
        {
            if (isMirror)
            {
                //超出左侧时，移回左边界内
                if (tbr_X - TableCellPainter.CellPadding < rec_box.X)
                    tbr_X = tbr_X + (rec_box.X - (tbr_X - TableCellPainter.CellPadding));
            }
            else
            {
                //超出右侧时，往左偏移超出的距离
                if ((tbr_X + TableCellPainter.CellPadding + size.Width) > (rec_box.Right))
                {
                    // Example: label at 90, padding 2, width 20 against a box right edge of 100
                    // overshoots by 12, so X becomes 78.
                    tbr_X = tbr_X - ((tbr_X + TableCellPainter.CellPadding + size.Width) - rec_box.Right);
                }
                // For bars 3 pixels wide or less, the label is moved just past the right edge.
                // This does not happen when the layout is both manual and fixed.
                if (!(label.GetLayout().IsManualLayout() && label.GetLayout().IsFixedPosition()) && rec_box.Width <= 3f)
                {
                    tbr_X = rec_box.Right;
                }
            }
        }

        // Position is floored and size is ceiled, so the integer rectangle covers the measured
        // size. For example, X 10.6 becomes 10 and width 20.2 becomes 21.
        tbr_box = new Rectangle(MathUtil.FloorToInt(tbr_X), MathUtil.FloorToInt(tbr_Y), MathUtil.CeilingToInt(size.Width), MathUtil.CeilingToInt(size.Height));
        label.GetLayout().Bounds = tbr_box;
        // UpdateLayout must follow the Bounds assignment, because drawing uses DrawBounds from the
        // updated layout rather than the raw rectangle.
        label.GetLayout().UpdateLayout();
        TableCellPainter.DrawCellInRectangle(context, axis, seriesCollection, seriesIndex, pointIndex, label.GetLayout().DrawBounds);
    }

    /// <summary>
    /// 计算条形图系列中各数据点的矩形区域
    /// </summary>
    /// <param name="context">绘制上下文</param>
    /// <param name="chart">图表</param>
    /// <param name="series">系列</param>
    /// <param name="plotArea">绘图区矩形框</param>
    /// <param name="baseX">条形起始x坐标</param>
    /// <param name="crossValue">数值轴交叉值</param>
    /// <returns>每项为 {系列索引, 数据点索引, 矩形, 是否正向}</returns>
    private static ArrayList BuildPointList(RenderContext3 context, ChartModel2 chart, ChartSeries2 series, Rectangle plotArea, float baseX, double crossValue)
    {
        ValueAxis categoryAxis;
        ValueAxis valueAxis;
        int barCount;
        ArrayList categories;
        AxisGroup axisGroup = series.GetAxisGroup();
        ChartBuilder seriesCollection = chart.GetSeriesCollection();
        // The series' axis group selects both axes, counts only Bar series in that same group for
        // the slot width, and selects that group's category list.
        if (axisGroup == AxisGroup.Primary)
        {
            categoryAxis = chart.GetPrimaryCategoryAxis();
            valueAxis = chart.GetPrimaryValueAxis();
            barCount = seriesCollection.CountSeries(AxisGroup.Primary, ChartType_Chart.Bar);
            categories = ChartLayoutHelper.BuildNestedList(chart.GetSeriesCollection().GetPrimaryCategories(), chart.IsDate1904());
        }
        else
        {
            categoryAxis = chart.GetSecondaryCategoryAxis();
            valueAxis = chart.GetSecondaryValueAxis();
            barCount = seriesCollection.CountSeries(AxisGroup.Secondary, ChartType_Chart.Bar);
            categories = ChartLayoutHelper.BuildNestedList(chart.GetSeriesCollection().GetSecondaryCategories(), chart.IsDate1904());
        }

        // On a log axis the range ends and the crossing value are all moved to log scale before
        // lengths are computed from them.
        double maxValue = valueAxis.IsLogScale() ? MathUtil.ToLogScale(valueAxis.GetMaxValue()) : valueAxis.GetMaxValue();
        double minValue = valueAxis.IsLogScale() ? MathUtil.ToLogScale(valueAxis.GetMinValue()) : valueAxis.GetMinValue();
        crossValue = valueAxis.IsLogScale() ? MathUtil.ToLogScale(crossValue) : crossValue;
        // Overlap and gap width arrive as percentages. For example, 150 becomes 1.5 bar heights of
        // gap.
        float overlap = series.GetOverlap() / 100f;
        float gapWidth = series.GetGapWidth() / 100f;
        ArrayList result = new ArrayList();
        int categoryCount = categories.Count;
        PairedIndex baseUnit = categoryAxis.GetBaseUnit();
        int minCategory = (int)categoryAxis.GetMinValue();
        int maxCategory = (int)categoryAxis.GetMaxValue();
        int unitCount;
        // With between-categories placement each category gets a full band, so one extra unit is
        // added. Otherwise categories sit on tick lines, and at least one unit is kept to avoid
        // dividing by zero.
        if (categoryAxis.IsBetweenCategories() || chart.IsBetweenCategories())
        {
            unitCount = ChartLabelLayout3.CalculateDateDifference(baseUnit, maxCategory, minCategory, chart.IsDate1904()) + 1;
        }
        else
        {
            unitCount = ChartLabelLayout3.CalculateDateDifference(baseUnit, maxCategory, minCategory, chart.IsDate1904());
            if (unitCount == 0)
                unitCount = 1;
        }

        double unitHeight = (double)plotArea.Height / (double)unitCount;
        //数据点平均值
        double average = 0d;
        int averagedCount = 0;
        // Only non-null, non-empty points among the first categoryCount are summed. The average
        // feeds the standard deviation error bar.
        for (int k = 0; k < categoryCount; k++)
        {
            DataPoint2 dataPoint = series.GetDataPoints().GetPoint(k);
            if (dataPoint != null && !dataPoint.IsEmpty())
            {
                average += dataPoint.GetValue();
                averagedCount++;
            }
        }
        // The sum and the divisor include only non-empty points. With none the average stays 0.
        if (averagedCount > 0)
        {
            average /= averagedCount;
        }

        for (int index = 0; index < categoryCount; index++)
        {
            DataPoint2 point = series.GetDataPoints().GetPoint(index);
            // Example: unitHeight 60, two bar series, no overlap, gap 1.5 gives 60 / (2 + 1.5) ≈
            // 17.1. Overlap 0.5 gives 60 / (2 - 0.5 + 1.5) = 20.
            float barHeight = (float)(unitHeight / (barCount - overlap * (barCount - 1) + gapWidth));
            float overlapHeight = barHeight * overlap;
            float gapHeight = barHeight * gapWidth;
            // Categories are read back as integers from their text. Text that is not an integer
            // makes int.Parse throw.
            int category = int.Parse(categories[index].ToString());
            category = ChartLabelLayout3.TruncateDateToUnit(baseUnit, category, chart.IsDate1904());
            int offset = ChartLabelLayout3.CalculateDateDifference(baseUnit, category, minCategory, chart.IsDate1904());
            float categoryOffset = (float)(unitHeight * offset);
            // When categories sit on tick lines, shifting back half a unit centres the band on the
            // tick instead of starting at it.
            if (!categoryAxis.IsBetweenCategories() && !chart.IsBetweenCategories())
                categoryOffset -= (float)(unitHeight / 2d);

            float barTop;
            // A reversed category axis stacks bands downward from the top. Otherwise they stack
            // upward from the bottom, which is why barHeight is also subtracted.
            if (categoryAxis.IsReversed())
                barTop = plotArea.Y + categoryOffset + gapHeight / 2f;
            else
                barTop = plotArea.Y + plotArea.Height - barHeight - categoryOffset - gapHeight / 2f;

            // Each earlier Bar series in the same group moves this bar one bar height, less the
            // overlap, further along the band.
            int seriesOrder = seriesCollection.IndexOfSeries(series, axisGroup, new ChartType_Chart[] { ChartType_Chart.Bar });
            int seriesIndex = series.GetIndex();
            if (categoryAxis.IsReversed())
                barTop += seriesOrder * (barHeight - overlapHeight);
            else
                barTop -= seriesOrder * (barHeight - overlapHeight);

            // Empty points are skipped after their position is computed, so they produce no frame
            // and no entry in the result.
            if (point == null || point.IsEmpty())
                continue;

            double value = point.GetValue();
            // The sign follows crossValue minus value. For example, cross 0, value 25, range
            // 0..100, width 400 gives -100, meaning the bar extends right of baseX on a normal
            // axis.
            float barLength = (float)(crossValue - value) / (float)(maxValue - minValue) * plotArea.Width;
            bool isZero = false;
            if (barLength == 0f)
                isZero = true;

            float barLeft = baseX;
            DataLabel2 errorBar = series.GetErrorBar();
            // The error bar anchor starts at baseX on the bar's vertical middle. It is later moved
            // by the signed barLength to the bar's value end.
            PointF center = new PointF(baseX, barTop + barHeight / 2f);
            float plus = 0f;
            float minus = 0f;
            if (errorBar != null)
            {
                // Pixel size of one major unit, taken from the plot height divided by the tick
                // gaps. With one tick or none it is 0, so all error bar lengths become 0.
                double tickInterval = valueAxis.Ticks.Count > 1 ? (double)plotArea.Height / (valueAxis.Ticks.Count - 1) : 0d;
                switch (errorBar.GetErrorBarType())
                {
                    case TabStop.Custom:
                        double customValue = 0d;
                        try
                        {
                            // A missing entry for this index counts as 0. If conversion throws,
                            // the exception is logged and customValue keeps its previous value.
                            customValue = errorBar.GetPlusValues().Count <= index ? 0d : Convert.ToDouble(errorBar.GetPlusValues()[index]);
                        }
                        catch (Exception ex)
                        {
                            ErrorLogger.Log(ex);
                        }
                        double plusLength = tickInterval * (customValue / valueAxis.GetMajorUnit());
                        // Example: tickInterval 50, custom value 10 and major unit 20 give 25
                        // pixels. A failed parse leaves plus at 0.
                        float.TryParse(plusLength.ToString(), out plus);
                        try
                        {
                            customValue = errorBar.GetMinusValues().Count <= index ? 0d : Convert.ToDouble(errorBar.GetMinusValues()[index]);
                        }
                        catch (Exception ex)
                        {
                            ErrorLogger.Log(ex);
                        }
                        double minusLength = tickInterval * (customValue / valueAxis.GetMajorUnit());
                        float.TryParse(minusLength.ToString(), out minus);
                        break;
                    case TabStop.FixedValue:
                        double fixedLength = tickInterval * (errorBar.GetAmount() / valueAxis.GetMajorUnit());
                        float.TryParse(fixedLength.ToString(), out plus);
                        minus = plus;
                        break;
                    case TabStop.Percentage:
                        double percentLength = tickInterval * (point.GetValue() / valueAxis.GetMajorUnit() * (errorBar.GetAmount() / 100d));
                        float.TryParse(percentLength.ToString(), out plus);
                        minus = plus;
                        break;
                    case TabStop.StandardDeviation:
                        // Standard deviation uses the series average times the amount. It records
                        // its own anchor with a Y derived from the average, so the shared anchor
                        // step after the switch skips this type.
                        double deviationLength = tickInterval * (average * errorBar.GetAmount() / valueAxis.GetMajorUnit());
                        float.TryParse(deviationLength.ToString(), out plus);
                        minus = plus;
                        float deviationY = (float)((average - crossValue) / (maxValue - minValue) * plotArea.Height) - plotArea.Y / categoryCount;
                        if (valueAxis.IsReversed())
                            center.X += barLength;
                        else
                            center.X -= barLength;
                        errorBar.AddErrorBar(new PointF(center.X, deviationY), plus, minus);
                        break;
                    case TabStop.StandardError:
                        // Standard error uses a fixed share of one tick interval: 1.2 when the
                        // plot is wider than tall or square, 0.8 otherwise.
                        if (plotArea.Height <= plotArea.Width)
                            plus = (float)(tickInterval * 1.2);
                        else
                            plus = (float)(tickInterval * 0.8);
                        minus = plus;
                        break;
                }

                if (errorBar.GetErrorBarType() != TabStop.StandardDeviation)
                {
                    if (valueAxis.IsReversed())
                        center.X += barLength;
                    else
                        center.X -= barLength;
                    errorBar.AddErrorBar(center, plus, minus);
                }
            }

            // After this step barLength is non-negative and barLeft is the bar's left edge. A bar
            // extends left of baseX only when the sign and the axis direction call for it.
            if (valueAxis.IsReversed())
            {
                if (barLength < 0f)
                {
                    barLength = -barLength;
                    barLeft -= barLength;
                }
            }
            else
            {
                if (barLength < 0f)
                    barLength = -barLength;
                else
                    barLeft -= barLength;
            }

            // One extra pixel of width is added, so even a zero-length bar gets a rectangle.
            RectangleF barRect = new RectangleF(barLeft, barTop, barLength + 1f, barHeight);
            //裁剪到绘图区内
            if (barRect.Y < plotArea.Y)
            {
                barRect.Height -= plotArea.Y - barRect.Y;
                barRect.Y = plotArea.Y;
            }
            // Bottom overflow is trimmed only when it exceeds one pixel beyond the plot bottom.
            if (barRect.Bottom > plotArea.Bottom + 1)
            {
                barRect.Height -= barRect.Bottom - plotArea.Bottom;
            }
            // A bar lying wholly left or right of the plot area adds no entry.
            if (!(barRect.Right >= plotArea.X) || !(barRect.Left <= plotArea.Right))
                continue;
            if (barRect.X < plotArea.X)
            {
                barRect.Width -= plotArea.X - barRect.X;
                barRect.X = plotArea.X;
            }
            else if (barRect.Right > plotArea.Right)
            {
                barRect.Width -= barRect.Right - plotArea.Right;
            }
            // Bars clipped to less than roughly a third of their height are dropped. For example,
            // with barHeight 19 a clipped height of 4 is dropped, since 4 + 1 < 6.
            if (!(barRect.Height + 1f >= (barHeight - 1f) / 3f))
                continue;

            // Zero-length bars get no frame, but they still add an entry, so their label can still
            // be placed.
            if (!isZero)
            {
                DrawBarFrame(context, point, barRect, chart.GetPalette(series.GetColorScheme()).GetColor(seriesIndex), baseX, valueAxis);
            }

            object[] entry = new object[4];
            bool isPositive;
            // A bar starting left of baseX points negative. A zero value takes its direction from
            // the value axis orientation.
            if (barRect.X < baseX)
                isPositive = false;
            else if (value != 0d)
                isPositive = true;
            else
                isPositive = !valueAxis.IsReversed();
            entry[0] = seriesIndex;
            entry[1] = index;
            entry[2] = barRect;
            entry[3] = isPositive;
            result.Add(entry);
        }
        // The list holds only bars that survived clipping, in category order.
        return result;
    }
    #endregion
}
