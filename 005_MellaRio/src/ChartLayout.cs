/*
 * Lays out and paints horizontal bar charts: the value axis runs across the plot width and the
 * categories run down its height. The 2D methods cover clustered, stacked and 100% stacked bars,
 * each with a variant for interval-based category axes. They draw each bar through DrawBar,
 * arrange error bars and series lines, and return a list of object[] {series index, point index,
 * rectangle, isRight} that PlaceLabels reads in a later call, so bars are painted before their
 * labels. The 3D methods build boxes or cylinders through DrawShape, collect label anchor points
 * as they go, and call PlaceBarLabels themselves at the end. Stacked 3D segments are gathered per
 * category, ordered by InsertByStackEnd, and only then drawn. LayoutBarsBySize and
 * BuildLegendItems serve a separate layout that orders the first series' points by value.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

internal partial struct ChartLayout
{
    ///<summary>
    /// 构建柱子形状列表
    ///</summary>
    ///<returns>返回一个list集合,每个元素是一个索引数组:0.系列索引 1.数据点索引 2.矩形区域 3.是否在右侧</returns>
    internal static ArrayList CalculateColumnLayout(IGraphicsCanvas canvas, ChartArea chartArea, ChartSeries series, Rectangle plotRect, float baseX, double crossValue, int categoryCount)
    {
        // The series direction picks the axis pair. AccessLevel.Value0 uses the primary category
        // and value axes; anything else uses the secondary ones. clusterCount is the number of
        // clustered-bar series on that side, which is how many bars must share one category band.
        AccessLevel direction = series.GetDirection();
        ChartKind kind = ChartKind.BarClustered;
        SeriesCollection collection = chartArea.GetSeriesCollection();
        ChartAxis valueAxis, categoryAxis;
        int clusterCount;
        if (direction == AccessLevel.Value0)
        {
            categoryAxis = chartArea.GetCategoryAxis();
            valueAxis = chartArea.GetValueAxis();
            clusterCount = collection.CountSeries(AccessLevel.Value0, ChartKind.BarClustered);
        }
        else
        {
            categoryAxis = chartArea.GetSecondaryCategoryAxis();
            valueAxis = chartArea.GetSecondaryValueAxis();
            clusterCount = collection.CountSeries(AccessLevel.Value1, ChartKind.BarClustered);
        }
        // When the category type is SelectionMode2.Value2, the whole layout is handed to
        // CalculateDateAxisLayout. That variant places bars by base-unit intervals counted from
        // the axis minimum instead of by point index, so nothing below runs for such axes.
        if (categoryAxis.GetCategoryType() == SelectionMode2.Value2)
        {
            return CalculateDateAxisLayout(canvas, chartArea, series, plotRect, baseX, crossValue);
        }
        // On a log-scale value axis the axis max, axis min and crossing value are converted with
        // ToLogValue. All pixel lengths below divide by (axisMax - axisMin), so the scale is taken
        // from the transformed extent. On a linear axis the three values are used unchanged.
        double axisMax = valueAxis.IsLogScale() ? valueAxis.ToLogValue(valueAxis.GetMax()) : valueAxis.GetMax();
        double axisMin = valueAxis.IsLogScale() ? valueAxis.ToLogValue(valueAxis.GetMin()) : valueAxis.GetMin();
        crossValue = valueAxis.IsLogScale() ? valueAxis.ToLogValue(crossValue) : crossValue;
        // Overlap and gap width arrive as percentages and are turned into fractions of one bar
        // height. For example, a gap width of 150 becomes 1.5 and an overlap of -20 becomes -0.2.
        float overlap = series.GetOverlap() / 100f;
        float gapWidth = series.GetGapWidth() / 100f;
        ArrayList result = new ArrayList();
        int bandCount = 0;
        // If neither the category axis nor the chart area crosses between categories, categories
        // sit on band boundaries, so n categories span n - 1 bands. The count is raised to 1 so a
        // single category does not divide by zero. Otherwise each category gets a band of its own.
        // Example: 5 categories give 4 bands in boundary mode and 5 bands otherwise.
        if (!categoryAxis.IsCrossBetween() && !chartArea.IsCrossBetween())
        {
            bandCount = categoryCount - 1;
            if (bandCount == 0)
            {
                bandCount = 1;
            }
        }
        else
        {
            bandCount = categoryCount;
        }
        //当前示意图每栏的高度
        double bandHeight = (double)plotRect.Height / (double)bandCount;
        //当前系列在同类系列中的index
        int stackIndex = collection.GetStackIndex(series, direction, new ChartKind[] { kind });
        if (stackIndex == -1)
        {
            return new ArrayList();
        }
        int seriesIndex = series.GetIndex();
        DataPointCollection points = series.GetDataPoints();
        for (int i = 0; i < points.Count; i++)
        {
            DataPoint point = points.GetPoint(i);
            // The band must hold clusterCount bars, less the overlap shared by each neighbouring
            // pair, plus one gap that is later split half before and half after the cluster.
            // Example: band 100, 3 series, overlap 0 and gap 1.5 give 100 / 4.5 ≈ 22.22 px per
            // bar, and a gap of ≈ 33.33 px.
            float barHeight = (float)bandHeight / (clusterCount - overlap * (clusterCount - 1) + gapWidth);
            float overlapHeight = barHeight * overlap;
            float gapHeight = barHeight * gapWidth;
            // Each series after the first moves down the band by one bar height minus the
            // overlapping part. A positive overlap therefore makes neighbouring bars share pixels,
            // and a negative one spreads them apart.
            float clusterOffset = stackIndex * (barHeight - overlapHeight);
            // y is first measured from the start of the category sequence: i whole bands, then
            // half the gap, then the cluster offset. Continuing the example with i = 2 and
            // stackIndex 1: 200 + 16.67 + 22.22 = 238.89.
            float y = (float)bandHeight * i + gapHeight / 2f + clusterOffset;
            // In boundary mode each band is centred on its category line, so the bar moves back by
            // half a band. This is why the first category's bar can start before the plot edge and
            // be clipped below.
            if (!categoryAxis.IsCrossBetween() && !chartArea.IsCrossBetween())
            {
                y -= (float)(bandHeight / 2d);
            }
            // An unreversed category axis puts the first category at the bottom, so the offset is
            // mirrored. The top edge becomes plot bottom - y - barHeight. A reversed axis simply
            // adds the offset to the plot top.
            if (!categoryAxis.IsReversed())
            {
                y = plotRect.Y + plotRect.Height - y - barHeight;
            }
            else
            {
                y = plotRect.Y + y;
            }
            // Null or empty points get no rectangle and no result entry, but they still keep their
            // band slot, because y depends only on i.
            if (point != null && !point.IsEmpty())
            {
                double value = point.GetValue();
                // The signed length is (crossValue - value) / extent × plot width, so it is
                // negative for values above the crossing value. Example: crossing 0, value 50,
                // axis 0..100 and width 400 give -200 px. The sign is resolved into a position and
                // a positive width further down.
                float length = (float)(crossValue - value) / (float)(axisMax - axisMin) * plotRect.Width;
                bool isZero = false;
                // A zero-length bar is flagged so that DrawBar skips it. Unlike in the stacked
                // layouts, it is still added to the result, so its label can still be placed.
                if (length == 0f)
                {
                    isZero = true;
                }
                DataLabel2 errorBars = series.GetErrorBars();
                PointF anchor = new PointF(baseX, y + barHeight / 2f);
                double plusValue = 0d;
                double minusValue = 0d;
                float plusLength = 0f;
                float minusLength = 0f;
                if (errorBars != null)
                {
                    // The error amount depends on the value type. NodeKind3.Value0 reads the i-th
                    // entry of the separate plus and minus lists, falling back to 0 past their
                    // end. Value1 uses one fixed amount for both directions. Value2 takes that
                    // amount as a percentage of |value|, so amount 10 and value -40 give 4. Any
                    // other type leaves both at 0.
                    switch (errorBars.GetValueType())
                    {
                        case NodeKind3.Value0:
                            plusValue = errorBars.GetPlusValues().Count > i ? errorBars.ToNumber(errorBars.GetPlusValues()[i]) : 0d;
                            minusValue = errorBars.GetMinusValues().Count > i ? errorBars.ToNumber(errorBars.GetMinusValues()[i]) : 0d;
                            break;
                        case NodeKind3.Value1:
                            plusValue = errorBars.GetAmount();
                            minusValue = plusValue;
                            break;
                        case NodeKind3.Value2:
                            plusValue = errorBars.GetAmount() * Math.Abs(value) / 100d;
                            minusValue = plusValue;
                            break;
                    }
                    // The plus and minus amounts are converted to pixels with the same per-unit
                    // scale as the bar length, so an error of 10 on a 0..100 axis 400 px wide
                    // spans 40 px.
                    plusLength = (float)plusValue / (float)(axisMax - axisMin) * plotRect.Width;
                    minusLength = (float)minusValue / (float)(axisMax - axisMin) * plotRect.Width;
                    // The error bar anchor starts at baseX, at the vertical middle of the bar, and
                    // moves to the value end. Because length is crossValue - value, subtracting it
                    // moves right for values above the crossing value on a normal axis; a reversed
                    // axis mirrors this.
                    if (!valueAxis.IsReversed())
                    {
                        anchor.X -= length;
                    }
                    else
                    {
                        anchor.X += length;
                    }
                    errorBars.Arrange(anchor, plusLength, minusLength);
                }
                // RectangleF needs a non-negative width, so the sign of length is turned into a
                // start x. On a normal axis a negative length means the bar grows right from baseX
                // and x stays put, while a positive length means it grows left and x shifts left.
                // On a reversed axis it is the other way round.
                float x = baseX;
                if (valueAxis.IsReversed())
                {
                    if (length < 0f)
                    {
                        length = -length;
                        x -= length;
                    }
                }
                else if (length < 0f)
                {
                    length = -length;
                }
                else
                {
                    x -= length;
                }
                // One extra pixel is added to the width. The clipping below allows for it with a
                // one-pixel slack on the right.
                RectangleF bar = new RectangleF(x, y, length + 1f, barHeight);
                // Horizontal clipping to the plot. A bar starting left of the plot is cut at
                // plotRect.X, and its right edge is trimmed only when it passes plotRect.Right by
                // more than one pixel.
                if (bar.X < plotRect.X)
                {
                    bar.Width -= plotRect.X - bar.X;
                    bar.X = plotRect.X;
                }
                if (bar.Right > plotRect.Right + 1)
                {
                    bar.Width -= bar.Right - plotRect.Right;
                }
                // Bars lying entirely above or below the plot are dropped without drawing. A bar
                // that is partly visible is trimmed to the plot rectangle at the top or bottom.
                if (bar.Bottom >= plotRect.Y && bar.Y <= plotRect.Bottom)
                {
                    if (bar.Y < plotRect.Y)
                    {
                        bar.Height -= plotRect.Y - bar.Y;
                        bar.Y = plotRect.Y;
                    }
                    else if (bar.Bottom > plotRect.Bottom)
                    {
                        bar.Height -= bar.Bottom - plotRect.Bottom;
                    }
                    // A bar is drawn and recorded only when enough of it remains after clipping:
                    // its height plus 1 must be at least a third of (barHeight - 1). Example: for
                    // barHeight 22.22 this is 7.07, so the clipped bar must keep at least 6.07 px.
                    if (bar.Height + 1f >= (barHeight - 1f) / 3f)
                    {
                        if (!isZero)
                        {
                            DrawBar(canvas, point, bar, baseX, valueAxis);
                        }
                        // isRight tells PlaceLabel which way the bar points. A bar starting left
                        // of baseX points left. Otherwise any nonzero value points right, and a
                        // zero value falls back to the axis direction: right on a normal axis,
                        // left on a reversed one.
                        bool isRight;
                        if (bar.X < baseX)
                        {
                            isRight = false;
                        }
                        else if (value != 0d)
                        {
                            isRight = true;
                        }
                        else
                        {
                            isRight = !valueAxis.IsReversed();
                        }
                        // The record layout is {series index, point index, clipped rectangle,
                        // isRight}. PlaceLabels unpacks these four items by position, so their
                        // order must not change.
                        object[] item = new object[] { seriesIndex, i, bar, isRight };
                        result.Add(item);
                    }
                }
            }
        }
        return result;
    }

    /// <summary>
    /// Paints one 2D bar with the point's fill and border. The rectangle is stored on the point
    /// only when a fill or a visible border exists; DrawLeaderTick reads it back later. Default
    /// label colours are applied through BarLayout.ApplyDefaultLabelColors before anything is
    /// painted.
    /// </summary>
    private static void DrawBar(IGraphicsCanvas canvas, DataPoint point, RectangleF bounds, float baseX, ChartAxis valueAxis)
    {
        if (point.GetFill().GetFillKind() != FillKind.None || point.GetBorder().IsVisible())
        {
            point.SetBounds(new RectangleF(bounds.X, bounds.Y, bounds.Width, bounds.Height));
        }
        BarLayout.ApplyDefaultLabelColors(point);
        if (point.GetFill().GetFillKind() != FillKind.None)
        {
            point.GetFill().FillRectangle(bounds);
        }
        // bounds is a RectangleF passed by value, so moving it here for the outline does not
        // change the rectangle already stored with SetBounds or the one in the caller's result
        // record. The rectangle branch is used while the width exceeds half the border width.
        if (bounds.Width - point.GetBorder().GetWidth() / 2f > 0f)
        {
            // 线条宽度/2：用于线条中心和柱子边缘对齐
            bounds.X += point.GetBorder().GetWidth() / 2f;
            bounds.Width -= point.GetBorder().GetWidth() / 2f;
            point.GetBorder().DrawRectangle(bounds);
            return;
        }
        //0值的矩形框只是一条直线
        float singleValMinWidth = point.GetBorder().GetWidth() + (bounds.Width - point.GetBorder().GetWidth() / 2f);
        GraphicsPath graphicsPath = new GraphicsPath();
        PointF p1 = new PointF(bounds.X + singleValMinWidth / 2f, bounds.Y - point.GetBorder().GetWidth() / 2f);
        PointF p2 = new PointF(bounds.X + singleValMinWidth / 2f, bounds.Y + bounds.Height + point.GetBorder().GetWidth() / 2f);
        graphicsPath.AddLine(p1, p2);
        //设置线条宽度
        float lineWidth = point.GetBorder().GetWidth();
        point.GetBorder().GetLineFormat().SetWidth(singleValMinWidth);
        point.GetBorder().DrawPath(graphicsPath);
        point.GetBorder().GetLineFormat().SetWidth(lineWidth);
    }

    ///<summary>
    /// 放置数据标签
    ///</summary>
    ///<param name="bars">柱子列表（0：系列索引，1：数据点索引，2：矩形区域，3：是否在右侧）</param>
    internal static void PlaceLabels(IGraphicsCanvas canvas, ChartArea chartArea, Rectangle plotRect, ArrayList bars)
    {
        // An empty plot rectangle means nothing was laid out, so no label is measured or drawn.
        if (DrawingUtilities.IsRectangleEmpty(plotRect))
        {
            return;
        }
        SeriesCollection collection = chartArea.GetSeriesCollection();
        // Each record produced by the 2D layout methods is unpacked by position. The category axis
        // of the series' own side (primary for AccessLevel.Value0, secondary otherwise) is passed
        // on to measure and draw its label.
        for (int idx = 0; idx < bars.Count; idx++)
        {
            object[] item = (object[])bars[idx];
            int seriesIndex = (int)item[0];
            int pointIndex = (int)item[1];
            RectangleF bounds = (RectangleF)item[2];
            bool isRight = (bool)item[3];
            ChartAxis axis;
            if (collection.GetSeries(seriesIndex).GetDirection() == AccessLevel.Value0)
            {
                axis = chartArea.GetCategoryAxis();
            }
            else
            {
                axis = chartArea.GetSecondaryCategoryAxis();
            }
            // The plot width is passed as the widest a label may be measured.
            PlaceLabel(canvas, axis, collection, seriesIndex, pointIndex, bounds, isRight, plotRect.Width);
        }
    }

    private static void PlaceLabel(IGraphicsCanvas canvas, ChartAxis axis, SeriesCollection collection, int seriesIndex, int pointIndex, RectangleF bounds, bool isRight, int maxWidth)
    {
        // The label is reached through the series and point index stored in the record, so the
        // series collection must still hold the same series in the same positions as when the bars
        // were laid out.
        DataLabel label = collection.GetSeries(seriesIndex).GetDataPoints().GetPoint(pointIndex).GetDataLabel();
        SizeF labelSize = LabelFormatter.MeasureLabel(canvas, axis, collection, seriesIndex, pointIndex, maxWidth);
        float markX = 0f;
        // The label is centred vertically on the bar. Example: bar y 100, height 20, label height
        // 12 give markY = 104.
        float markY = bounds.Y + (bounds.Height - labelSize.Height) / 2f;
        // A label set to Auto takes the default position for the series' chart type from
        // LabelFormatter.GetDefaultPosition before the switch below picks x.
        LabelAlignment position = label.GetPosition();
        if (position == LabelAlignment.Auto)
        {
            position = LabelFormatter.GetDefaultPosition(collection.GetSeries(seriesIndex).GetChartType());
        }
        // Horizontal placement. Center: middle of the bar, e.g. X 100, width 80, label 30 give
        // 125. InsideEnd: a right bar puts the label 5 px in from its left edge, a left bar flush
        // with its right edge. InsideBase: the reverse, with offsets of -1 and +6. Any other
        // position sits just outside the bar: 5 px right of a right bar, or ending at a left bar's
        // left edge.
        switch (position)
        {
            case LabelAlignment.Center://居中
                markX = bounds.X + bounds.Width / 2f - labelSize.Width / 2f;
                break;
            case LabelAlignment.InsideEnd://内侧
                if (isRight)
                {
                    markX = bounds.X;
                    markX += 5f;
                }
                else
                {
                    markX = bounds.X + bounds.Width - labelSize.Width;
                }
                break;
            case LabelAlignment.InsideBase://内侧反
                if (isRight)
                {
                    markX = bounds.X + bounds.Width - labelSize.Width;
                    markX += -1f;
                }
                else
                {
                    markX = bounds.X;
                    markX += 6f;
                }
                break;
            default:
                if (isRight)
                {
                    markX = bounds.X + bounds.Width;
                    markX += 5f;
                }
                else
                {
                    markX = bounds.X - labelSize.Width;
                }
                break;
        }
        // The position is then bounded by the bar. For a right bar, the label's left side minus
        // LabelMargin may not start before bars.X, so markX becomes at least bounds.X + margin.
        // For a left bar, the label's right side plus the margin may not pass bounds.Right.
        if (isRight)
        {
            if ((markX - LabelFormatter.LabelMargin) < bounds.X)
            {
                markX += bounds.X - (markX - LabelFormatter.LabelMargin);
            }
        }
        else
        {
            if (((markX + LabelFormatter.LabelMargin) + labelSize.Width) > bounds.Right)
            {
                markX -= ((markX + LabelFormatter.LabelMargin) + labelSize.Width) - bounds.Right;
            }
        }
        // The position is rounded half up, while the size is rounded up so the frame is never
        // smaller than the measured label.
        label.GetFrame().Target = new Rectangle(DrawingUtilities.RoundHalfUpToInt(markX), DrawingUtilities.RoundHalfUpToInt(markY), DrawingUtilities.CeilingToInt(labelSize.Width), DrawingUtilities.CeilingToInt(labelSize.Height));
        // Target and the right-alignment flag are both set before UpdateBounds, and the recomputed
        // Bounds is what DrawLabel paints into, so this order must be kept.
        label.GetFrame().SetRightAligned(isRight);
        label.GetFrame().UpdateBounds();
        LabelFormatter.DrawLabel(canvas, axis, collection, seriesIndex, pointIndex, label.GetFrame().Bounds);
    }

    ///<summary>
    /// 构建柱子形状列表(分类轴为日期轴)
    ///</summary>
    private static ArrayList CalculateDateAxisLayout(IGraphicsCanvas canvas, ChartArea chartArea, ChartSeries series, Rectangle plotRect, float baseX, double crossValue)
    {
        // Same steps as CalculateColumnLayout, except that bars are placed by where each category
        // value falls on the interval axis rather than by point position.
        AccessLevel direction = series.GetDirection();
        ChartKind kind = ChartKind.BarClustered;
        SeriesCollection collection = chartArea.GetSeriesCollection();
        ChartAxis valueAxis;
        int clusterCount;
        ChartAxis categoryAxis;
        ArrayList categories;
        if (direction == AccessLevel.Value0)
        {
            categoryAxis = chartArea.GetCategoryAxis();
            valueAxis = chartArea.GetValueAxis();
            clusterCount = collection.CountSeries(AccessLevel.Value0, ChartKind.BarClustered);
            // The categories come from the primary or secondary series collection, converted with
            // the area's date system. The loop below runs over these categories, and point i of
            // the series is paired with category i.
            categories = SeriesValueHelper.GetCategoryValues(chartArea.GetSeriesCollection().GetPrimarySeries(), chartArea.GetDateSystem());
        }
        else
        {
            categoryAxis = chartArea.GetSecondaryCategoryAxis();
            valueAxis = chartArea.GetSecondaryValueAxis();
            clusterCount = collection.CountSeries(AccessLevel.Value1, ChartKind.BarClustered);
            categories = SeriesValueHelper.GetCategoryValues(chartArea.GetSeriesCollection().GetSecondarySeries(), chartArea.GetDateSystem());
        }
        // As in CalculateColumnLayout, a log-scale axis has its extent and crossing value
        // converted with ToLogValue before any pixel length is computed.
        double axisMax = valueAxis.IsLogScale() ? valueAxis.ToLogValue(valueAxis.GetMax()) : valueAxis.GetMax();
        double axisMin = valueAxis.IsLogScale() ? valueAxis.ToLogValue(valueAxis.GetMin()) : valueAxis.GetMin();
        crossValue = valueAxis.IsLogScale() ? valueAxis.ToLogValue(crossValue) : crossValue;
        float overlap = series.GetOverlap() / 100f;
        float gapWidth = series.GetGapWidth() / 100f;
        ArrayList result = new ArrayList();
        int count = categories.Count;
        RankTier baseUnit = categoryAxis.GetBaseUnit();
        // The axis bounds are truncated to whole numbers, which AxisIntervalMath takes as its
        // interval end points.
        int categoryMin = (int)categoryAxis.GetMin();
        int categoryMax = (int)categoryAxis.GetMax();
        int bandCount = 0;
        // In boundary mode the band count is the number of base-unit intervals from min to max,
        // raised to 1 if zero; otherwise it is one more. Example: an axis spanning 6 units gives 6
        // bands in boundary mode and 7 otherwise.
        if (!categoryAxis.IsCrossBetween() && !chartArea.IsCrossBetween())
        {
            bandCount = AxisIntervalMath.CountIntervals(baseUnit, categoryMax, categoryMin, chartArea.GetDateSystem());
            if (bandCount == 0)
            {
                bandCount = 1;
            }
        }
        else
        {
            bandCount = AxisIntervalMath.CountIntervals(baseUnit, categoryMax, categoryMin, chartArea.GetDateSystem()) + 1;
        }
        double bandHeight = (double)plotRect.Height / (double)bandCount;
        for (int i = 0; i < count; i++)
        {
            DataPoint point = series.GetDataPoints().GetPoint(i);
            // The bar height uses the same formula as in CalculateColumnLayout: the band divided
            // among the clustered bars, less overlaps, plus one gap.
            float barHeight = (float)(bandHeight / (clusterCount - overlap * (clusterCount - 1) + gapWidth));
            float overlapHeight = barHeight * overlap;
            float gapHeight = barHeight * gapWidth;
            // Each category is parsed as an integer, aligned to the base unit, and counted in
            // whole intervals from the axis minimum, which gives its band. int.Parse throws if the
            // text is not an integer. Example: a category three units after the minimum lands 3 ×
            // bandHeight from the start.
            int category = int.Parse(categories[i].ToString());
            category = AxisIntervalMath.AlignToUnit(baseUnit, category, chartArea.GetDateSystem());
            int categoryOffset = AxisIntervalMath.CountIntervals(baseUnit, category, categoryMin, chartArea.GetDateSystem());
            float offset = (float)(bandHeight * categoryOffset);
            if (!categoryAxis.IsCrossBetween() && !chartArea.IsCrossBetween())
            {
                offset -= (float)(bandHeight / 2d);
            }
            float y = 0f;
            // Here half the gap is applied while placing the bar. On a reversed axis the bar is
            // measured down from the plot top; otherwise it is measured up from the plot bottom,
            // with the bar's own height subtracted so y stays its top edge.
            if (categoryAxis.IsReversed())
            {
                y = (float)(plotRect.Y + offset + gapHeight / 2f);
            }
            else
            {
                y = plotRect.Y + plotRect.Height - barHeight - offset - gapHeight / 2f;
            }
            // The stack index is looked up inside the loop. A -1 ends the method on its first pass
            // with an empty list, so a series outside the clustered group draws nothing.
            int stackIndex = collection.GetStackIndex(series, direction, new ChartKind[] { kind });
            if (stackIndex == -1)
            {
                return new ArrayList();
            }
            int seriesIndex = series.GetIndex();
            // The cluster offset goes down the plot on a reversed axis and up on a normal one.
            // Later series therefore always sit further from the category's starting side.
            if (categoryAxis.IsReversed())
            {
                y += stackIndex * (barHeight - overlapHeight);
            }
            else
            {
                y -= stackIndex * (barHeight - overlapHeight);
            }
            // Points that are null or empty leave their category without a bar or a result record.
            if (point != null && !point.IsEmpty())
            {
                double value = point.GetValue();
                float length = (float)(crossValue - value) / (float)(axisMax - axisMin) * plotRect.Width;
                bool isZero = false;
                if (length == 0f)
                {
                    isZero = true;
                }
                float x = baseX;
                DataLabel2 errorBars = series.GetErrorBars();
                PointF anchor = new PointF(baseX, y + barHeight / 2f);
                double plusValue = 0d;
                double minusValue = 0d;
                float plusLength = 0f;
                float minusLength = 0f;
                if (errorBars != null)
                {
                    switch (errorBars.GetValueType())
                    {
                        case NodeKind3.Value0:
                            plusValue = errorBars.GetPlusValues().Count > i ? errorBars.ToNumber(errorBars.GetPlusValues()[i]) : 0d;
                            minusValue = errorBars.GetMinusValues().Count > i ? errorBars.ToNumber(errorBars.GetMinusValues()[i]) : 0d;
                            break;
                        case NodeKind3.Value1:
                            plusValue = errorBars.GetAmount();
                            minusValue = plusValue;
                            break;
                        case NodeKind3.Value2:
                            plusValue = errorBars.GetAmount() * Math.Abs(value) / 100d;
                            minusValue = plusValue;
                            break;
                    }
                    plusLength = (float)plusValue / (float)(axisMax - axisMin) * plotRect.Width;
                    minusLength = (float)minusValue / (float)(axisMax - axisMin) * plotRect.Width;
                    if (!valueAxis.IsReversed())
                    {
                        anchor.X -= length;
                    }
                    else
                    {
                        anchor.X += length;
                    }
                    errorBars.Arrange(anchor, plusLength, minusLength);
                }
                // The sign of length is resolved as in CalculateColumnLayout. On a normal axis a
                // negative length keeps x at baseX and grows right, and a positive one shifts x
                // left; a reversed axis mirrors this.
                if (!valueAxis.IsReversed())
                {
                    if (length < 0f)
                    {
                        length = -length;
                    }
                    else
                    {
                        x -= length;
                    }
                }
                else if (length < 0f)
                {
                    length = -length;
                    x -= length;
                }
                // Clipping here starts with the vertical direction, with a one-pixel slack at the
                // bottom. It then drops bars lying wholly left or right of the plot and trims
                // partly visible ones at the side that overhangs.
                RectangleF bar = new RectangleF(x, y, length + 1f, barHeight);
                if (bar.Y < plotRect.Y)
                {
                    bar.Height -= plotRect.Y - bar.Y;
                    bar.Y = plotRect.Y;
                }
                if (bar.Bottom > plotRect.Bottom + 1)
                {
                    bar.Height -= bar.Bottom - plotRect.Bottom;
                }
                if (bar.Right >= plotRect.X && bar.Left <= plotRect.Right)
                {
                    if (bar.X < plotRect.X)
                    {
                        bar.Width -= plotRect.X - bar.X;
                        bar.X = plotRect.X;
                    }
                    else if (bar.Right > plotRect.Right)
                    {
                        bar.Width -= bar.Right - plotRect.Right;
                    }
                    // The same visibility rule as before: clipped height plus 1 must reach a third
                    // of (barHeight - 1) for the bar to be drawn and recorded.
                    if (bar.Height + 1f >= (barHeight - 1f) / 3f)
                    {
                        if (!isZero)
                        {
                            DrawBar(canvas, point, bar, baseX, valueAxis);
                        }
                        // isRight follows the same rule as in CalculateColumnLayout. The start
                        // edge is compared with baseX, and a zero value follows the axis
                        // direction.
                        bool isRight;
                        if (bar.X < baseX)
                        {
                            isRight = false;
                        }
                        else if (value != 0d)
                        {
                            isRight = true;
                        }
                        else
                        {
                            isRight = !valueAxis.IsReversed();
                        }
                        object[] item = new object[] { seriesIndex, i, bar, isRight };
                        result.Add(item);
                    }
                }
            }
        }
        return result;
    }

    ///<summary>
    /// 构建堆积条形形状列表
    ///</summary>
    internal static ArrayList CalculateStackedBarLayout(IGraphicsCanvas canvas, ChartArea chartArea, ChartSeries series, Rectangle plotRect, int categoryCount)
    {
        // Stacked bars share one slot per category. Each series segment starts where the same-sign
        // segments of the series before it end.
        AccessLevel direction = series.GetDirection();
        ChartKind kind = ChartKind.BarStacked;
        SeriesCollection collection = chartArea.GetSeriesCollection();
        ChartAxis valueAxis, categoryAxis;
        int clusterCount;
        if (direction == AccessLevel.Value0)
        {
            categoryAxis = chartArea.GetCategoryAxis();
            valueAxis = chartArea.GetValueAxis();
            clusterCount = collection.CountSeries(AccessLevel.Value0, kind);
        }
        else
        {
            categoryAxis = chartArea.GetSecondaryCategoryAxis();
            valueAxis = chartArea.GetSecondaryValueAxis();
            clusterCount = collection.CountSeries(AccessLevel.Value1, kind);
        }
        // For stacked bars baseX is where zero falls on the value axis. On a normal axis it is
        // Right - max / (max - min) × width. Example: axis -50..150, plot X 0, width 400 give 400
        // - 150/200 × 400 = 100. On a reversed axis it is measured the same way from the left
        // edge.
        float baseX = 0f;
        if (valueAxis.IsReversed())
        {
            baseX = plotRect.X + (float)valueAxis.GetMax() / (float)(valueAxis.GetMax() - valueAxis.GetMin()) * plotRect.Width;
        }
        else
        {
            baseX = plotRect.Right - (float)valueAxis.GetMax() / (float)(valueAxis.GetMax() - valueAxis.GetMin()) * plotRect.Width;
        }
        // The interval-axis variant reuses this baseX, so both paths stack from the same zero
        // position.
        if (categoryAxis.GetCategoryType() == SelectionMode2.Value2)
        {
            return CalculateStackedDateAxisLayout(canvas, chartArea, series, plotRect, baseX);
        }
        float overlap = series.GetOverlap() / 100f;
        float gapWidth = series.GetGapWidth() / 100f;
        ArrayList result = new ArrayList();
        int bandCount = 0;
        if (!categoryAxis.IsCrossBetween() && !chartArea.IsCrossBetween())
        {
            bandCount = categoryCount - 1;
            if (bandCount == 0)
            {
                bandCount = 1;
            }
        }
        else
        {
            bandCount = categoryCount;
        }
        double bandHeight = (double)plotRect.Height / (double)bandCount;
        // stackedSeries lists every same-kind series on this side, in the order that stackIndex
        // counts. The loops below read the series before this one from it to find where this
        // segment begins.
        IList stackedSeries = collection.GetSeriesOfKind(direction, new ChartKind[] { kind });
        int stackIndex = collection.GetStackIndex(series, direction, new ChartKind[] { kind });
        if (stackIndex == -1)
        {
            return new ArrayList();
        }
        int seriesIndex = series.GetIndex();
        DataPointCollection points = series.GetDataPoints();
        // previous holds the rectangle and side of the last bar that had series-line data.
        // DrawSeriesLine replaces it by reference after each category.
        ArrayList previous = new ArrayList();
        for (int i = 0; i < points.Count; i++)
        {
            DataPoint point = points.GetPoint(i);
            float barHeight = (float)bandHeight / (clusterCount - overlap * (clusterCount - 1) + gapWidth);
            float overlapHeight = barHeight * overlap;
            float gapHeight = barHeight * gapWidth;
            float clusterOffset = stackIndex * (barHeight - overlapHeight);
            // Band and cluster placement match CalculateColumnLayout, including the half-band
            // shift in boundary mode and the flip for an unreversed category axis.
            float y = (float)bandHeight * i + gapHeight / 2f + clusterOffset;
            if (!categoryAxis.IsCrossBetween() && !chartArea.IsCrossBetween())
            {
                y -= (float)(bandHeight / 2d);
            }
            if (!categoryAxis.IsReversed())
            {
                y = plotRect.Y + plotRect.Height - y - barHeight;
            }
            else
            {
                y = plotRect.Y + y;
            }
            ArrayList current = new ArrayList();
            // Only null points are skipped here. Points of other series found null are likewise
            // left out of the stack sum.
            if (point != null)
            {
                double value = point.GetValue();
                // stackEnd adds this value to the earlier series' values of the same sign at the
                // same index. Positive values stack on earlier values above 0, and zero or
                // negative values on earlier values at or below 0. Example: earlier 10, -5, 20 and
                // value 15 give 45; value -3 gives -8.
                double stackEnd = value;
                if (value >= 0d)
                {
                    for (int s = 0; s < stackIndex; s++)
                    {
                        DataPoint below = ((ChartSeries)stackedSeries[s]).GetDataPoints().GetPoint(i);
                        if (below != null)
                        {
                            double belowValue = below.GetValue();
                            if (belowValue > 0d)
                            {
                                stackEnd += belowValue;
                            }
                        }
                    }
                }
                else
                {
                    for (int s = 0; s < stackIndex; s++)
                    {
                        DataPoint below = ((ChartSeries)stackedSeries[s]).GetDataPoints().GetPoint(i);
                        if (below != null)
                        {
                            double belowValue = below.GetValue();
                            if (belowValue <= 0d)
                            {
                                stackEnd += belowValue;
                            }
                        }
                    }
                }
                // Both the segment length and the distance from zero to its far end use absolute
                // values scaled by the raw axis extent. Example: axis 0..200 and width 400 give 2
                // px per unit, so value 15 is 30 px and stackEnd 45 is 90 px.
                float length = (float)Math.Abs(value) / (float)(valueAxis.GetMax() - valueAxis.GetMin()) * plotRect.Width;
                float endLength = (float)Math.Abs(stackEnd) / (float)(valueAxis.GetMax() - valueAxis.GetMin()) * plotRect.Width;
                bool isZero = false;
                if (length == 0f)
                {
                    isZero = true;
                }
                DataLabel2 errorBars = series.GetErrorBars();
                PointF anchor = new PointF(baseX, y + barHeight / 2f);
                double plusValue = 0d;
                double minusValue = 0d;
                float plusLength = 0f;
                float minusLength = 0f;
                if (errorBars != null)
                {
                    switch (errorBars.GetValueType())
                    {
                        case NodeKind3.Value0:
                            plusValue = errorBars.GetPlusValues().Count > i ? errorBars.ToNumber(errorBars.GetPlusValues()[i]) : 0d;
                            minusValue = errorBars.GetMinusValues().Count > i ? errorBars.ToNumber(errorBars.GetMinusValues()[i]) : 0d;
                            break;
                        case NodeKind3.Value1:
                            plusValue = errorBars.GetAmount();
                            minusValue = plusValue;
                            break;
                        case NodeKind3.Value2:
                            plusValue = errorBars.GetAmount() * Math.Abs(value) / 100d;
                            minusValue = plusValue;
                            break;
                    }
                    plusLength = (float)plusValue / (float)(valueAxis.GetMax() - valueAxis.GetMin()) * plotRect.Width;
                    minusLength = (float)minusValue / (float)(valueAxis.GetMax() - valueAxis.GetMin()) * plotRect.Width;
                    // The error bar anchor is set at the far end of the whole stack, not at this
                    // segment's own length. It moves right for positive values on a normal axis
                    // and left for negative ones, and mirrors on a reversed axis.
                    if (!valueAxis.IsReversed())
                    {
                        if (value < 0d)
                        {
                            anchor.X -= endLength;
                        }
                        else
                        {
                            anchor.X += endLength;
                        }
                    }
                    else if (value < 0d)
                    {
                        anchor.X += endLength;
                    }
                    else
                    {
                        anchor.X -= endLength;
                    }
                }
                // Error bars are arranged only when the series has them.
                if (errorBars != null)
                {
                    errorBars.Arrange(anchor, plusLength, minusLength);
                }
                // A positive segment on a normal axis ends endLength right of baseX and starts
                // length before that. A negative one starts endLength left of baseX and reaches
                // toward zero. Example: baseX 100, endLength 90, length 30 give x = 160, so the
                // segment spans 160..190.
                float x;
                if (!valueAxis.IsReversed())
                {
                    if (value >= 0d)
                    {
                        x = baseX + endLength - length;
                    }
                    else
                    {
                        x = baseX - endLength;
                    }
                }
                else if (value >= 0d)
                {
                    x = baseX - endLength;
                }
                else
                {
                    x = baseX + endLength - length;
                }
                // Stacked segments get no extra pixel of width, so adjacent segments butt against
                // each other exactly.
                RectangleF bar = new RectangleF(x, y, length, barHeight);
                if (bar.X < plotRect.X)
                {
                    bar.Width -= plotRect.X - bar.X;
                    bar.X = plotRect.X;
                }
                if (bar.Right > plotRect.Right + 1)
                {
                    bar.Width -= bar.Right - plotRect.Right;
                }
                if (bar.Bottom >= plotRect.Y && bar.Y <= plotRect.Bottom)
                {
                    if (bar.Y < plotRect.Y)
                    {
                        bar.Height -= plotRect.Y - bar.Y;
                        bar.Y = plotRect.Y;
                    }
                    else if (bar.Bottom > plotRect.Bottom)
                    {
                        bar.Height -= bar.Bottom - plotRect.Bottom;
                    }
                    if (bar.Height + 1f >= (barHeight - 1f) / 3f)
                    {
                        if (!isZero)
                        {
                            DrawBar(canvas, point, bar, baseX, valueAxis);
                        }
                        bool isRight;
                        // The side is judged by the segment's centre rather than its start. A
                        // negative segment that still touches baseX then counts as pointing left.
                        if (bar.X + bar.Width / 2f < baseX)
                        {
                            isRight = false;
                        }
                        else if (value != 0d)
                        {
                            isRight = true;
                        }
                        else
                        {
                            isRight = !valueAxis.IsReversed();
                        }
                        object[] item = new object[] { seriesIndex, i, bar, isRight };
                        // Zero-length segments get no label record. They still enter the
                        // series-line data below, so the connecting line can pass through them.
                        if (!isZero)
                        {
                            result.Add(item);
                        }
                        // The line data is two items, the rectangle then the side, and
                        // DrawSeriesLine reads them at index 0 and 1.
                        if (series.HasSeriesLines())
                        {
                            current.Add(bar);
                            current.Add(isRight);
                        }
                    }
                }
            }
            // DrawSeriesLine is called for every category, even when nothing was drawn for it. An
            // empty current list leaves previous unchanged, so the next drawn bar links back to
            // the last one drawn.
            DrawSeriesLine(canvas, series, ref previous, current);
        }
        return result;
    }

    /// <summary>
    /// 条形图与上一条之间的系列线
    /// </summary>
    private static void DrawSeriesLine(IGraphicsCanvas canvas, ChartSeries series, ref ArrayList previous, ArrayList current)
    {
        // A line needs a bar on both sides and series lines enabled. It joins the facing edges:
        // when the previous bar lies above (smaller Y), its bottom is joined to the current bar's
        // top, otherwise its top to the current bar's bottom. Each end uses the right edge of a
        // right-pointing bar and the left edge of a left-pointing one.
        if (previous.Count > 0 && current.Count > 0 && series.HasSeriesLines())
        {
            RectangleF previousBar = (RectangleF)previous[0];
            bool previousRight = (bool)previous[1];
            RectangleF currentBar = (RectangleF)current[0];
            bool currentRight = (bool)current[1];
            PointF start;
            PointF end;
            if (previousBar.Y < currentBar.Y)
            {
                if (previousRight)
                {
                    start = new PointF(previousBar.Right, previousBar.Bottom);
                }
                else
                {
                    start = new PointF(previousBar.Left, previousBar.Bottom);
                }
                if (currentRight)
                {
                    end = new PointF(currentBar.Right, currentBar.Top);
                }
                else
                {
                    end = new PointF(currentBar.Left, currentBar.Top);
                }
            }
            else
            {
                if (previousRight)
                {
                    start = new PointF(previousBar.Right, previousBar.Top);
                }
                else
                {
                    start = new PointF(previousBar.Left, previousBar.Top);
                }
                if (currentRight)
                {
                    end = new PointF(currentBar.Right, currentBar.Bottom);
                }
                else
                {
                    end = new PointF(currentBar.Left, currentBar.Bottom);
                }
            }
            series.GetSeriesLines().DrawLine(start, end);
        }
        // previous is passed by reference because it is replaced here. It is replaced only when
        // current holds a bar, so categories without bars are bridged.
        if (current.Count > 0)
        {
            previous = current;
        }
    }

    /// <summary>
    /// Interval-axis counterpart of CalculateStackedBarLayout. Bands are placed as in
    /// CalculateDateAxisLayout, and segments are stacked, sized, clipped and joined by series lines
    /// as in the category version, starting from the baseX it is given.
    /// </summary>
    private static ArrayList CalculateStackedDateAxisLayout(IGraphicsCanvas canvas, ChartArea chartArea, ChartSeries series, Rectangle plotRect, float baseX)
    {
        AccessLevel direction = series.GetDirection();
        ChartKind kind = ChartKind.BarStacked;
        SeriesCollection collection = chartArea.GetSeriesCollection();
        ChartAxis valueAxis;
        int clusterCount;
        ChartAxis categoryAxis;
        ArrayList categories;
        if (direction == AccessLevel.Value0)
        {
            categoryAxis = chartArea.GetCategoryAxis();
            valueAxis = chartArea.GetValueAxis();
            clusterCount = collection.CountSeries(AccessLevel.Value0, kind);
            categories = SeriesValueHelper.GetCategoryValues(chartArea.GetSeriesCollection().GetPrimarySeries(), chartArea.GetDateSystem());
        }
        else
        {
            categoryAxis = chartArea.GetSecondaryCategoryAxis();
            valueAxis = chartArea.GetSecondaryValueAxis();
            clusterCount = collection.CountSeries(AccessLevel.Value1, kind);
            categories = SeriesValueHelper.GetCategoryValues(chartArea.GetSeriesCollection().GetSecondarySeries(), chartArea.GetDateSystem());
        }
        float overlap = series.GetOverlap() / 100f;
        float gapWidth = series.GetGapWidth() / 100f;
        ArrayList result = new ArrayList();
        int count = categories.Count;
        RankTier baseUnit = categoryAxis.GetBaseUnit();
        int categoryMin = (int)categoryAxis.GetMin();
        int categoryMax = (int)categoryAxis.GetMax();
        int bandCount = 0;
        // The band count follows the interval rule of CalculateDateAxisLayout: intervals from min
        // to max in boundary mode, raised to 1 if zero, and one more otherwise.
        if (!categoryAxis.IsCrossBetween() && !chartArea.IsCrossBetween())
        {
            bandCount = AxisIntervalMath.CountIntervals(baseUnit, categoryMax, categoryMin, chartArea.GetDateSystem());
            if (bandCount == 0)
            {
                bandCount = 1;
            }
        }
        else
        {
            bandCount = AxisIntervalMath.CountIntervals(baseUnit, categoryMax, categoryMin, chartArea.GetDateSystem()) + 1;
        }
        double bandHeight = (double)plotRect.Height / (double)bandCount;
        ArrayList previous = new ArrayList();
        for (int i = 0; i < count; i++)
        {
            DataPoint point = series.GetDataPoints().GetPoint(i);
            float barHeight = (float)(bandHeight / (clusterCount - overlap * (clusterCount - 1) + gapWidth));
            float overlapHeight = barHeight * overlap;
            float gapHeight = barHeight * gapWidth;
            // Categories are parsed as integers, aligned to the base unit and counted in intervals
            // from the axis minimum to find each band.
            int category = int.Parse(categories[i].ToString());
            category = AxisIntervalMath.AlignToUnit(baseUnit, category, chartArea.GetDateSystem());
            int categoryOffset = AxisIntervalMath.CountIntervals(baseUnit, category, categoryMin, chartArea.GetDateSystem());
            float offset = (float)(bandHeight * categoryOffset);
            if (!categoryAxis.IsCrossBetween() && !chartArea.IsCrossBetween())
            {
                offset -= (float)(bandHeight / 2d);
            }
            float y = 0f;
            if (categoryAxis.IsReversed())
            {
                y = (float)(plotRect.Y + offset + gapHeight / 2f);
            }
            else
            {
                y = plotRect.Y + plotRect.Height - barHeight - offset - gapHeight / 2f;
            }
            // The same-kind series list and the stack index are read again on every pass. A -1
            // index returns an empty list straight away.
            IList stackedSeries = collection.GetSeriesOfKind(direction, new ChartKind[] { kind });
            int stackIndex = collection.GetStackIndex(series, direction, new ChartKind[] { kind });
            if (stackIndex == -1)
            {
                return new ArrayList();
            }
            int seriesIndex = series.GetIndex();
            if (categoryAxis.IsReversed())
            {
                y += stackIndex * (barHeight - overlapHeight);
            }
            else
            {
                y -= stackIndex * (barHeight - overlapHeight);
            }
            ArrayList current = new ArrayList();
            if (point != null)
            {
                double value = point.GetValue();
                // The stack end adds up same-sign values of the earlier series exactly as in
                // CalculateStackedBarLayout: positives over positives, zero and negatives over
                // non-positives.
                double stackEnd = value;
                if (value >= 0d)
                {
                    for (int s = 0; s < stackIndex; s++)
                    {
                        DataPoint below = ((ChartSeries)stackedSeries[s]).GetDataPoints().GetPoint(i);
                        if (below != null)
                        {
                            double belowValue = below.GetValue();
                            if (belowValue > 0d)
                            {
                                stackEnd += belowValue;
                            }
                        }
                    }
                }
                else
                {
                    for (int s = 0; s < stackIndex; s++)
                    {
                        DataPoint below = ((ChartSeries)stackedSeries[s]).GetDataPoints().GetPoint(i);
                        if (below != null)
                        {
                            double belowValue = below.GetValue();
                            if (belowValue <= 0d)
                            {
                                stackEnd += belowValue;
                            }
                        }
                    }
                }
                float length = (float)Math.Abs(value) / (float)(valueAxis.GetMax() - valueAxis.GetMin()) * plotRect.Width;
                float endLength = (float)Math.Abs(stackEnd) / (float)(valueAxis.GetMax() - valueAxis.GetMin()) * plotRect.Width;
                bool isZero = false;
                if (length == 0f)
                {
                    isZero = true;
                }
                DataLabel2 errorBars = series.GetErrorBars();
                PointF anchor = new PointF(baseX, y + barHeight / 2f);
                double plusValue = 0d;
                double minusValue = 0d;
                float plusLength = 0f;
                float minusLength = 0f;
                if (errorBars != null)
                {
                    switch (errorBars.GetValueType())
                    {
                        case NodeKind3.Value0:
                            plusValue = errorBars.GetPlusValues().Count > i ? errorBars.ToNumber(errorBars.GetPlusValues()[i]) : 0d;
                            minusValue = errorBars.GetMinusValues().Count > i ? errorBars.ToNumber(errorBars.GetMinusValues()[i]) : 0d;
                            break;
                        case NodeKind3.Value1:
                            plusValue = errorBars.GetAmount();
                            minusValue = plusValue;
                            break;
                        case NodeKind3.Value2:
                            plusValue = errorBars.GetAmount() * Math.Abs(value) / 100d;
                            minusValue = plusValue;
                            break;
                    }
                    plusLength = (float)plusValue / (float)(valueAxis.GetMax() - valueAxis.GetMin()) * plotRect.Width;
                    minusLength = (float)minusValue / (float)(valueAxis.GetMax() - valueAxis.GetMin()) * plotRect.Width;
                    if (!valueAxis.IsReversed())
                    {
                        if (value < 0d)
                        {
                            anchor.X -= endLength;
                        }
                        else
                        {
                            anchor.X += endLength;
                        }
                    }
                    else if (value < 0d)
                    {
                        anchor.X += endLength;
                    }
                    else
                    {
                        anchor.X -= endLength;
                    }
                }
                if (errorBars != null)
                {
                    errorBars.Arrange(anchor, plusLength, minusLength);
                }
                // The segment's start x uses the same four-way rule as the category version: its
                // far end sits endLength from baseX, and its near end sits length closer to zero.
                float x;
                if (!valueAxis.IsReversed())
                {
                    if (value >= 0d)
                    {
                        x = baseX + endLength - length;
                    }
                    else
                    {
                        x = baseX - endLength;
                    }
                }
                else if (value >= 0d)
                {
                    x = baseX - endLength;
                }
                else
                {
                    x = baseX + endLength - length;
                }
                // Vertical clipping comes first, with a one-pixel slack at the bottom. Then
                // segments wholly outside the plot horizontally are dropped and partly visible
                // ones are trimmed.
                RectangleF bar = new RectangleF(x, y, length, barHeight);
                if (bar.Y < plotRect.Y)
                {
                    bar.Height -= plotRect.Y - bar.Y;
                    bar.Y = plotRect.Y;
                }
                if (bar.Bottom > plotRect.Bottom + 1)
                {
                    bar.Height -= bar.Bottom - plotRect.Bottom;
                }
                if (bar.Right >= plotRect.X && bar.Left <= plotRect.Right)
                {
                    if (bar.X < plotRect.X)
                    {
                        bar.Width -= plotRect.X - bar.X;
                        bar.X = plotRect.X;
                    }
                    else if (bar.Right > plotRect.Right)
                    {
                        bar.Width -= bar.Right - plotRect.Right;
                    }
                    if (bar.Height + 1f >= (barHeight - 1f) / 3f)
                    {
                        if (!isZero)
                        {
                            DrawBar(canvas, point, bar, baseX, valueAxis);
                        }
                        bool isRight;
                        if (bar.X + bar.Width / 2f < baseX)
                        {
                            isRight = false;
                        }
                        else if (value != 0d)
                        {
                            isRight = true;
                        }
                        else
                        {
                            isRight = !valueAxis.IsReversed();
                        }
                        object[] item = new object[] { seriesIndex, i, bar, isRight };
                        // As in the category version, zero-length segments get no label record but
                        // still feed the series lines.
                        if (!isZero)
                        {
                            result.Add(item);
                        }
                        if (series.HasSeriesLines())
                        {
                            current.Add(bar);
                            current.Add(isRight);
                        }
                    }
                }
            }
            DrawSeriesLine(canvas, series, ref previous, current);
        }
        return result;
    }

    ///<summary>
    /// 构建百分比堆积条形形状列表
    ///</summary>
    internal static ArrayList CalculatePercentBarLayout(IGraphicsCanvas canvas, ChartArea chartArea, ChartSeries series, Rectangle plotRect, int categoryCount)
    {
        // Each segment is drawn as a percentage of the total of absolute values across all
        // same-kind series at that index, so the stack of each category fills the same share of
        // the axis.
        AccessLevel direction = series.GetDirection();
        ChartKind kind = ChartKind.BarStacked100;
        SeriesCollection collection = chartArea.GetSeriesCollection();
        ChartAxis valueAxis, categoryAxis;
        int clusterCount;
        if (direction == AccessLevel.Value0)
        {
            categoryAxis = chartArea.GetCategoryAxis();
            valueAxis = chartArea.GetValueAxis();
            clusterCount = collection.CountSeries(AccessLevel.Value0, kind);
        }
        else
        {
            categoryAxis = chartArea.GetSecondaryCategoryAxis();
            valueAxis = chartArea.GetSecondaryValueAxis();
            clusterCount = collection.CountSeries(AccessLevel.Value1, kind);
        }
        // baseX is computed exactly as for plain stacked bars: where zero falls between the axis
        // min and max.
        float baseX = 0f;
        if (valueAxis.IsReversed())
        {
            baseX = plotRect.X + (float)valueAxis.GetMax() / (float)(valueAxis.GetMax() - valueAxis.GetMin()) * plotRect.Width;
        }
        else
        {
            baseX = plotRect.Right - (float)valueAxis.GetMax() / (float)(valueAxis.GetMax() - valueAxis.GetMin()) * plotRect.Width;
        }
        // Interval category axes go to CalculatePercentDateAxisLayout with the same baseX.
        if (categoryAxis.GetCategoryType() == SelectionMode2.Value2)
        {
            return CalculatePercentDateAxisLayout(canvas, chartArea, series, plotRect, baseX);
        }
        float overlap = series.GetOverlap() / 100f;
        float gapWidth = series.GetGapWidth() / 100f;
        ArrayList result = new ArrayList();
        int bandCount = 0;
        // Same band count rule as the other category layouts: n - 1 bands in boundary mode, at
        // least 1, and n otherwise.
        if (!categoryAxis.IsCrossBetween() && !chartArea.IsCrossBetween())
        {
            bandCount = categoryCount - 1;
            if (bandCount == 0)
            {
                bandCount = 1;
            }
        }
        else
        {
            bandCount = categoryCount;
        }
        double bandHeight = (double)plotRect.Height / (double)bandCount;
        IList stackedSeries = collection.GetSeriesOfKind(direction, new ChartKind[] { kind });
        int stackIndex = collection.GetStackIndex(series, direction, new ChartKind[] { kind });
        if (stackIndex == -1)
        {
            return new ArrayList();
        }
        int seriesIndex = series.GetIndex();
        DataPointCollection points = series.GetDataPoints();
        ArrayList previous = new ArrayList();
        for (int i = 0; i < points.Count; i++)
        {
            DataPoint point = points.GetPoint(i);
            float barHeight = (float)bandHeight / (clusterCount - overlap * (clusterCount - 1) + gapWidth);
            float overlapHeight = barHeight * overlap;
            float gapHeight = barHeight * gapWidth;
            float clusterOffset = stackIndex * (barHeight - overlapHeight);
            float y = (float)bandHeight * i + gapHeight / 2f + clusterOffset;
            if (!categoryAxis.IsCrossBetween() && !chartArea.IsCrossBetween())
            {
                y -= (float)(bandHeight / 2d);
            }
            if (!categoryAxis.IsReversed())
            {
                y = plotRect.Y + plotRect.Height - y - barHeight;
            }
            else
            {
                y = plotRect.Y + y;
            }
            ArrayList current = new ArrayList();
            if (point != null)
            {
                double value = point.GetValue();
                // The stack end is summed by sign as in the plain stacked layout, before it is
                // converted to a percentage.
                double stackEnd = value;
                double total = 0d;
                if (value >= 0d)
                {
                    for (int s = 0; s < stackIndex; s++)
                    {
                        DataPoint below = ((ChartSeries)stackedSeries[s]).GetDataPoints().GetPoint(i);
                        if (below != null)
                        {
                            double belowValue = below.GetValue();
                            if (belowValue > 0d)
                            {
                                stackEnd += belowValue;
                            }
                        }
                    }
                }
                else
                {
                    for (int s = 0; s < stackIndex; s++)
                    {
                        DataPoint below = ((ChartSeries)stackedSeries[s]).GetDataPoints().GetPoint(i);
                        if (below != null)
                        {
                            double belowValue = below.GetValue();
                            if (belowValue <= 0d)
                            {
                                stackEnd += belowValue;
                            }
                        }
                    }
                }
                // total adds |value| of every same-kind series at this index, this one included,
                // and is the 100% reference. Example: values 10, -30 and 60 give 100.
                for (int s = 0; s < stackedSeries.Count; s++)
                {
                    DataPoint other = ((ChartSeries)stackedSeries[s]).GetDataPoints().GetPoint(i);
                    if (other != null)
                    {
                        double otherValue = other.GetValue();
                        total += Math.Abs(otherValue);
                    }
                }
                // A category whose values are all zero or null is skipped with continue. This also
                // skips DrawSeriesLine, so previous stays as it was.
                if (total == 0d)
                {
                    continue;
                }
                // Lengths are first turned into percentages of total and then scaled by the axis
                // extent. Example: values 1 and 3 give total 4, so value 3 is 75%, and on a 0..100
                // axis 400 px wide that is 300 px.
                float length = (float)Math.Abs(value) * 100f / (float)total / (float)(valueAxis.GetMax() - valueAxis.GetMin()) * plotRect.Width;
                float endLength = (float)Math.Abs(stackEnd) * 100f / (float)total / (float)(valueAxis.GetMax() - valueAxis.GetMin()) * plotRect.Width;
                bool isZero = false;
                if (length == 0f)
                {
                    isZero = true;
                }
                DataLabel2 errorBars = series.GetErrorBars();
                PointF anchor = new PointF(baseX, y + barHeight / 2f);
                double plusValue = 0d;
                double minusValue = 0d;
                float plusLength = 0f;
                float minusLength = 0f;
                if (errorBars != null)
                {
                    switch (errorBars.GetValueType())
                    {
                        case NodeKind3.Value0:
                            plusValue = errorBars.GetPlusValues().Count > i ? errorBars.ToNumber(errorBars.GetPlusValues()[i]) : 0d;
                            minusValue = errorBars.GetMinusValues().Count > i ? errorBars.ToNumber(errorBars.GetMinusValues()[i]) : 0d;
                            break;
                        case NodeKind3.Value1:
                            plusValue = errorBars.GetAmount();
                            minusValue = plusValue;
                            break;
                        case NodeKind3.Value2:
                            plusValue = errorBars.GetAmount() * Math.Abs(value) / 100d;
                            minusValue = plusValue;
                            break;
                    }
                    // The error amounts are converted to percentages of the same total before
                    // becoming pixels. An amount of 2 with total 4 becomes 50 units.
                    minusValue = total != 0d ? minusValue * 100d / total : 0d;
                    plusValue = total != 0d ? plusValue * 100d / total : 0d;
                    plusLength = (float)plusValue / (float)(valueAxis.GetMax() - valueAxis.GetMin()) * plotRect.Width;
                    minusLength = (float)minusValue / (float)(valueAxis.GetMax() - valueAxis.GetMin()) * plotRect.Width;
                    // The error anchor goes to the percentage stack end: right of baseX for
                    // positive values on a normal axis, left for negative ones, and mirrored on a
                    // reversed axis.
                    if (!valueAxis.IsReversed())
                    {
                        if (value < 0d)
                        {
                            anchor.X -= endLength;
                        }
                        else
                        {
                            anchor.X += endLength;
                        }
                    }
                    else if (value < 0d)
                    {
                        anchor.X += endLength;
                    }
                    else
                    {
                        anchor.X -= endLength;
                    }
                    errorBars.Arrange(anchor, plusLength, minusLength);
                }
                float x;
                // The segment's x is placed from the percentage lengths with the same rule as
                // plain stacked bars.
                if (!valueAxis.IsReversed())
                {
                    if (value >= 0d)
                    {
                        x = baseX + endLength - length;
                    }
                    else
                    {
                        x = baseX - endLength;
                    }
                }
                else if (value >= 0d)
                {
                    x = baseX - endLength;
                }
                else
                {
                    x = baseX + endLength - length;
                }
                // Clipping, the visibility threshold, the centre-based isRight and the series-line
                // data all follow CalculateStackedBarLayout.
                RectangleF bar = new RectangleF(x, y, length, barHeight);
                if (bar.X < plotRect.X)
                {
                    bar.Width -= plotRect.X - bar.X;
                    bar.X = plotRect.X;
                }
                if (bar.Right > plotRect.Right + 1)
                {
                    bar.Width -= bar.Right - plotRect.Right;
                }
                if (bar.Bottom >= plotRect.Y && bar.Y <= plotRect.Bottom)
                {
                    if (bar.Y < plotRect.Y)
                    {
                        bar.Height -= plotRect.Y - bar.Y;
                        bar.Y = plotRect.Y;
                    }
                    else if (bar.Bottom > plotRect.Bottom)
                    {
                        bar.Height -= bar.Bottom - plotRect.Bottom;
                    }
                    if (bar.Height + 1f >= (barHeight - 1f) / 3f)
                    {
                        if (!isZero)
                        {
                            DrawBar(canvas, point, bar, baseX, valueAxis);
                        }
                        bool isRight;
                        if (bar.X + bar.Width / 2f < baseX)
                        {
                            isRight = false;
                        }
                        else if (value != 0d)
                        {
                            isRight = true;
                        }
                        else
                        {
                            isRight = !valueAxis.IsReversed();
                        }
                        object[] item = new object[] { seriesIndex, i, bar, isRight };
                        if (!isZero)
                        {
                            result.Add(item);
                        }
                        if (series.HasSeriesLines())
                        {
                            current.Add(bar);
                            current.Add(isRight);
                        }
                    }
                }
            }
            DrawSeriesLine(canvas, series, ref previous, current);
        }
        return result;
    }

    /// <summary>
    /// Interval-axis counterpart of CalculatePercentBarLayout. It places bands by base-unit
    /// intervals, stacks segments by sign, and scales every length, error amount and stack end by
    /// the total of absolute values at the same point index.
    /// </summary>
    private static ArrayList CalculatePercentDateAxisLayout(IGraphicsCanvas canvas, ChartArea chartArea, ChartSeries series, Rectangle plotRect, float baseX)
    {
        AccessLevel direction = series.GetDirection();
        ChartKind kind = ChartKind.BarStacked100;
        SeriesCollection collection = chartArea.GetSeriesCollection();
        ChartAxis valueAxis;
        int clusterCount;
        ChartAxis categoryAxis;
        ArrayList categories;
        if (direction == AccessLevel.Value0)
        {
            categoryAxis = chartArea.GetCategoryAxis();
            valueAxis = chartArea.GetValueAxis();
            clusterCount = collection.CountSeries(AccessLevel.Value0, kind);
            categories = SeriesValueHelper.GetCategoryValues(chartArea.GetSeriesCollection().GetPrimarySeries(), chartArea.GetDateSystem());
        }
        else
        {
            categoryAxis = chartArea.GetSecondaryCategoryAxis();
            valueAxis = chartArea.GetSecondaryValueAxis();
            clusterCount = collection.CountSeries(AccessLevel.Value1, kind);
            categories = SeriesValueHelper.GetCategoryValues(chartArea.GetSeriesCollection().GetSecondarySeries(), chartArea.GetDateSystem());
        }
        float overlap = series.GetOverlap() / 100f;
        float gapWidth = series.GetGapWidth() / 100f;
        ArrayList result = new ArrayList();
        int count = categories.Count;
        RankTier baseUnit = categoryAxis.GetBaseUnit();
        int categoryMin = (int)categoryAxis.GetMin();
        int categoryMax = (int)categoryAxis.GetMax();
        int bandCount = 0;
        // Band counting follows the other interval layouts: intervals from min to max in boundary
        // mode (at least 1), plus one otherwise.
        if (!categoryAxis.IsCrossBetween() && !chartArea.IsCrossBetween())
        {
            bandCount = AxisIntervalMath.CountIntervals(baseUnit, categoryMax, categoryMin, chartArea.GetDateSystem());
            if (bandCount == 0)
            {
                bandCount = 1;
            }
        }
        else
        {
            bandCount = AxisIntervalMath.CountIntervals(baseUnit, categoryMax, categoryMin, chartArea.GetDateSystem()) + 1;
        }
        double bandHeight = (double)plotRect.Height / (double)bandCount;
        ArrayList previous = new ArrayList();
        for (int i = 0; i < count; i++)
        {
            DataPoint point = series.GetDataPoints().GetPoint(i);
            float barHeight = (float)(bandHeight / (clusterCount - overlap * (clusterCount - 1) + gapWidth));
            float overlapHeight = barHeight * overlap;
            float gapHeight = barHeight * gapWidth;
            // Each category text is parsed as an integer, aligned to the base unit, and turned
            // into a band offset from the axis minimum.
            int category = int.Parse(categories[i].ToString());
            category = AxisIntervalMath.AlignToUnit(baseUnit, category, chartArea.GetDateSystem());
            int categoryOffset = AxisIntervalMath.CountIntervals(baseUnit, category, categoryMin, chartArea.GetDateSystem());
            float offset = (float)(bandHeight * categoryOffset);
            if (!categoryAxis.IsCrossBetween() && !chartArea.IsCrossBetween())
            {
                offset -= (float)(bandHeight / 2d);
            }
            float y = 0f;
            if (categoryAxis.IsReversed())
            {
                y = (float)(plotRect.Y + offset + gapHeight / 2f);
            }
            else
            {
                y = plotRect.Y + plotRect.Height - barHeight - offset - gapHeight / 2f;
            }
            // The same-kind series list and the stack index are fetched on each pass. A -1 index
            // returns an empty list.
            IList stackedSeries = collection.GetSeriesOfKind(direction, new ChartKind[] { kind });
            int stackIndex = collection.GetStackIndex(series, direction, new ChartKind[] { kind });
            if (stackIndex == -1)
            {
                return new ArrayList();
            }
            int seriesIndex = series.GetIndex();
            if (categoryAxis.IsReversed())
            {
                y += stackIndex * (barHeight - overlapHeight);
            }
            else
            {
                y -= stackIndex * (barHeight - overlapHeight);
            }
            ArrayList current = new ArrayList();
            if (point != null)
            {
                double value = point.GetValue();
                double stackEnd = value;
                double total = 0d;
                if (value >= 0d)
                {
                    for (int s = 0; s < stackIndex; s++)
                    {
                        DataPoint below = ((ChartSeries)stackedSeries[s]).GetDataPoints().GetPoint(i);
                        if (below != null)
                        {
                            double belowValue = below.GetValue();
                            if (belowValue > 0d)
                            {
                                stackEnd += belowValue;
                            }
                        }
                    }
                }
                else
                {
                    for (int s = 0; s < stackIndex; s++)
                    {
                        DataPoint below = ((ChartSeries)stackedSeries[s]).GetDataPoints().GetPoint(i);
                        if (below != null)
                        {
                            double belowValue = below.GetValue();
                            if (belowValue <= 0d)
                            {
                                stackEnd += belowValue;
                            }
                        }
                    }
                }
                // The 100% reference is the sum of absolute values of all same-kind series at
                // index i.
                for (int s = 0; s < stackedSeries.Count; s++)
                {
                    DataPoint other = ((ChartSeries)stackedSeries[s]).GetDataPoints().GetPoint(i);
                    if (other != null)
                    {
                        double otherValue = other.GetValue();
                        total += Math.Abs(otherValue);
                    }
                }
                // An all-zero category is skipped entirely, without drawing, labels or a
                // series-line update.
                if (total == 0d)
                {
                    continue;
                }
                // Percentage lengths: |value| × 100 / total and |stackEnd| × 100 / total, each
                // scaled by the axis extent and the plot width.
                float length = (float)Math.Abs(value) * 100f / (float)total / (float)(valueAxis.GetMax() - valueAxis.GetMin()) * plotRect.Width;
                float endLength = (float)Math.Abs(stackEnd) * 100f / (float)total / (float)(valueAxis.GetMax() - valueAxis.GetMin()) * plotRect.Width;
                bool isZero = false;
                if (length == 0f)
                {
                    isZero = true;
                }
                DataLabel2 errorBars = series.GetErrorBars();
                PointF anchor = new PointF(baseX, y + barHeight / 2f);
                double plusValue = 0d;
                double minusValue = 0d;
                float plusLength = 0f;
                float minusLength = 0f;
                if (errorBars != null)
                {
                    switch (errorBars.GetValueType())
                    {
                        case NodeKind3.Value0:
                            plusValue = errorBars.GetPlusValues().Count > i ? errorBars.ToNumber(errorBars.GetPlusValues()[i]) : 0d;
                            minusValue = errorBars.GetMinusValues().Count > i ? errorBars.ToNumber(errorBars.GetMinusValues()[i]) : 0d;
                            break;
                        case NodeKind3.Value1:
                            plusValue = errorBars.GetAmount();
                            minusValue = plusValue;
                            break;
                        case NodeKind3.Value2:
                            plusValue = errorBars.GetAmount() * Math.Abs(value) / 100d;
                            minusValue = plusValue;
                            break;
                    }
                    // Error amounts become percentages of the same total, so they are measured in
                    // the same units as the bars.
                    minusValue = total != 0d ? minusValue * 100d / total : 0d;
                    plusValue = total != 0d ? plusValue * 100d / total : 0d;
                    plusLength = (float)plusValue / (float)(valueAxis.GetMax() - valueAxis.GetMin()) * plotRect.Width;
                    minusLength = (float)minusValue / (float)(valueAxis.GetMax() - valueAxis.GetMin()) * plotRect.Width;
                    if (!valueAxis.IsReversed())
                    {
                        if (value < 0d)
                        {
                            anchor.X -= endLength;
                        }
                        else
                        {
                            anchor.X += endLength;
                        }
                    }
                    else if (value < 0d)
                    {
                        anchor.X += endLength;
                    }
                    else
                    {
                        anchor.X -= endLength;
                    }
                    errorBars.Arrange(anchor, plusLength, minusLength);
                }
                float x;
                if (!valueAxis.IsReversed())
                {
                    if (value >= 0d)
                    {
                        x = baseX + endLength - length;
                    }
                    else
                    {
                        x = baseX - endLength;
                    }
                }
                else if (value >= 0d)
                {
                    x = baseX - endLength;
                }
                else
                {
                    x = baseX + endLength - length;
                }
                // Clipping, the visibility threshold and the side rule match
                // CalculateStackedDateAxisLayout.
                RectangleF bar = new RectangleF(x, y, length, barHeight);
                if (bar.Y < plotRect.Y)
                {
                    bar.Height -= plotRect.Y - bar.Y;
                    bar.Y = plotRect.Y;
                }
                if (bar.Bottom > plotRect.Bottom + 1)
                {
                    bar.Height -= bar.Bottom - plotRect.Bottom;
                }
                if (bar.Right >= plotRect.X && bar.Left <= plotRect.Right)
                {
                    if (bar.X < plotRect.X)
                    {
                        bar.Width -= plotRect.X - bar.X;
                        bar.X = plotRect.X;
                    }
                    else if (bar.Right > plotRect.Right)
                    {
                        bar.Width -= bar.Right - plotRect.Right;
                    }
                    if (bar.Height + 1f >= (barHeight - 1f) / 3f)
                    {
                        if (!isZero)
                        {
                            DrawBar(canvas, point, bar, baseX, valueAxis);
                        }
                        bool isRight;
                        if (bar.X + bar.Width / 2f < baseX)
                        {
                            isRight = false;
                        }
                        else if (value != 0d)
                        {
                            isRight = true;
                        }
                        else
                        {
                            isRight = !valueAxis.IsReversed();
                        }
                        object[] item = new object[] { seriesIndex, i, bar, isRight };
                        if (!isZero)
                        {
                            result.Add(item);
                        }
                        if (series.HasSeriesLines())
                        {
                            current.Add(bar);
                            current.Add(isRight);
                        }
                    }
                }
            }
            DrawSeriesLine(canvas, series, ref previous, current);
        }
        return result;
    }

    /// <summary>
    /// Draws a thin black connector from a bar to a label that has been moved away from it. The
    /// bar's rectangle is the one stored on the point by DrawBar, so a point with no stored
    /// rectangle of nonzero size gets no connector.
    /// </summary>
    internal static void DrawLeaderTick(DataPoint point, Rectangle labelRect, IGraphicsCanvas canvas)
    {
        RectangleF bounds = point.GetBounds();
        bool hasSize = bounds.Width > 0f || bounds.Height > 0f;
        // First case: the bar's right edge lies left of the label, or the bar's y minus its height
        // is below the label's top. Then the connector starts at the middle of the bar's top edge.
        bool outsideAbove = bounds.X + bounds.Width < labelRect.X || bounds.Y - bounds.Height > labelRect.Y;
        if (outsideAbove && hasSize)
        {
            Pen topPen = new Pen(Color.Black);
            bounds = point.GetBounds();
            PointF top = new PointF(bounds.X + bounds.Width / 2f, bounds.Y);
            PointF target = new PointF((float)labelRect.X, (float)(labelRect.Y + labelRect.Height / 2));
            // If the label's left edge minus 3 px does not clear the bar's top centre, one
            // straight line goes to the middle of the label's bottom edge. Otherwise an elbow 3 px
            // left of the label, at its vertical middle, is reached first. The label's middle uses
            // integer division, so a height of 15 gives 7.
            if (target.X - 3f < top.X)
            {
                target = new PointF((float)(labelRect.X + labelRect.Width / 2), (float)(labelRect.Y + labelRect.Height));
                canvas.DrawLineF(topPen, top, target, -1, -1);
                return;
            }
            PointF elbow = new PointF(target.X - 3f, target.Y);
            canvas.DrawLineF(topPen, elbow, target, -1, -1);
            canvas.DrawLineF(topPen, top, elbow, -1, -1);
            return;
        }
        bounds = point.GetBounds();
        // Second case: the bar's right edge lies left of the label, or the bar's bottom is above
        // the label's top. The connector then starts at the middle of the bar's bottom edge.
        bool outsideBelow = bounds.X + bounds.Width < labelRect.X || bounds.Y + bounds.Height < labelRect.Y;
        if (!outsideBelow || !(bounds.Width > 0f || bounds.Height > 0f))
        {
            return;
        }
        Pen pen = new Pen(Color.Black);
        bounds = point.GetBounds();
        PointF bottom = new PointF(bounds.X + bounds.Width / 2f, bounds.Y + bounds.Height);
        PointF anchor = new PointF((float)labelRect.X, (float)(labelRect.Y + labelRect.Height / 2));
        // Same choice as above: a single line to the middle of the label's top edge when the elbow
        // would not clear the bar, otherwise two segments through a point 3 px left of the label.
        if (anchor.X - 3f < bottom.X)
        {
            anchor = new PointF((float)(labelRect.X + labelRect.Width / 2), (float)labelRect.Y);
            canvas.DrawLineF(pen, bottom, anchor, -1, -1);
            return;
        }
        PointF corner = new PointF(anchor.X - 3f, anchor.Y);
        canvas.DrawLineF(pen, corner, anchor, -1, -1);
        canvas.DrawLineF(pen, bottom, corner, -1, -1);
    }

    ///<summary>
    /// 三维簇状条形图
    ///</summary>
    internal static void LayoutColumnSeries(IGraphicsCanvas canvas, ChartArea chartArea, float baseX, double crossValue, int categoryCount)
    {
        // The 3D clustered layout reads only the primary category and value axes. All sizes come
        // from the area's geometry object, and every series in the collection counts toward the
        // bar thickness.
        SeriesCollection collection = chartArea.GetSeriesCollection();
        int seriesCount = collection.Count;
        ChartAxis valueAxis = chartArea.GetValueAxis();
        ChartAxis categoryAxis = chartArea.GetCategoryAxis();
        // Category type SelectionMode2.Value2 goes to LayoutColumnSeriesOnDateAxis, which places
        // bars by base-unit intervals.
        if (categoryAxis.GetCategoryType() == SelectionMode2.Value2)
        {
            LayoutColumnSeriesOnDateAxis(canvas, chartArea, baseX, crossValue);
            return;
        }
        ArrayList labelPoints = new ArrayList();
        // Each category gets an equal share of the plot height, with no boundary mode here. The
        // gap is a percentage of one bar's thickness, read from the area.
        float bandWidth = chartArea.GetGeometry().GetPlotHeight() / categoryCount;
        float barThickness = chartArea.GetGeometry().GetBarThickness(true, categoryCount, seriesCount);
        float barDepth = chartArea.GetGeometry().GetBarDepth();
        float gap = barThickness * chartArea.GetGapWidth() / 100f;
        for (int c = 0; c < categoryCount; c++)
        {
            // The drawing order is fetched for every category and reversed when the category axis
            // is reversed. This keeps the series order across a category consistent with the
            // reversed point order below.
            ArrayList ordered = collection.GetDrawingOrder();
            if (categoryAxis.IsReversed())
            {
                ordered.Reverse();
            }
            for (int s = 0; s < ordered.Count; s++)
            {
                ChartSeries series = (ChartSeries)ordered[s];
                int seriesIndex = series.GetIndex();
                // Series s sits s thicknesses further into the band after half the gap. position
                // is then measured up from the plot bottom, so higher categories and later series
                // sit higher on screen.
                float seriesOffset = s * barThickness;
                float position = bandWidth * c + gap / 2f + seriesOffset;
                position = chartArea.GetGeometry().GetPlotBottom() - position;
                DataPointCollection points = series.GetDataPoints();
                // On a reversed category axis, category slot c shows point categoryCount - 1 - c.
                // Example: 5 categories put point 4 in slot 0.
                int pointIndex = c;
                if (categoryAxis.IsReversed())
                {
                    pointIndex = categoryCount - 1 - pointIndex;
                }
                DataPoint point = points.GetPoint(pointIndex);
                if (point != null && !point.IsEmpty())
                {
                    // The length runs from the crossing value to the point's transformed value,
                    // scaled by the axis extent, and is negated on a reversed axis. Example: value
                    // 30, crossing 0, extent 100 and width 500 give 150 px.
                    float length = (float)(valueAxis.TransformValue(point.GetValue()) - crossValue) / (float)(valueAxis.GetMax() - valueAxis.GetMin()) * chartArea.GetGeometry().GetPlotWidth();
                    if (valueAxis.IsReversed())
                    {
                        length = -length;
                    }
                    // NaN is passed as the stack end because unstacked shapes do not use it in
                    // DrawShape's scale calculations.
                    DrawShape(canvas, point, chartArea, position, barThickness, barDepth, baseX, length, double.NaN);
                    PointF labelPoint = GetColumnLabelPoint(chartArea, position, barThickness, barDepth, baseX, length);
                    object[] item = new object[] { seriesIndex, pointIndex, labelPoint };
                    labelPoints.Add(item);
                }
            }
        }
        // All labels are placed after every bar has been drawn, so no later bar paints over a
        // label.
        PlaceBarLabels(canvas, chartArea, labelPoints);
    }

    ///<summary>
    /// 三维簇状条形图,分类轴为日期轴
    ///</summary>
    private static void LayoutColumnSeriesOnDateAxis(IGraphicsCanvas canvas, ChartArea chartArea, float baseX, double crossValue)
    {
        // Interval-axis version of the 3D clustered layout. Bands are counted as base-unit
        // intervals plus one, and each category value is mapped to its band offset from the axis
        // minimum.
        SeriesCollection collection = chartArea.GetSeriesCollection();
        ChartAreaGeometry geometry = chartArea.GetGeometry();
        int seriesCount = collection.Count;
        ChartAxis valueAxis = chartArea.GetValueAxis();
        ChartAxis categoryAxis = chartArea.GetCategoryAxis();
        ArrayList labelPoints = new ArrayList();
        int categoryMax = (int)categoryAxis.GetMax();
        int categoryMin = (int)categoryAxis.GetMin();
        RankTier baseUnit = categoryAxis.GetBaseUnit();
        int bandCount = AxisIntervalMath.CountIntervals(baseUnit, categoryMax, categoryMin, chartArea.GetDateSystem()) + 1;
        float bandWidth = geometry.GetPlotHeight() / bandCount;
        float barThickness = chartArea.GetGeometry().GetBarThickness(true, bandCount, seriesCount);
        float barDepth = chartArea.GetGeometry().GetBarDepth();
        float gap = barThickness * chartArea.GetGapWidth() / 100f;
        ArrayList categories = SeriesValueHelper.GetCategoryValues(chartArea.GetSeriesCollection().GetPrimarySeries(), chartArea.GetDateSystem());
        for (int count = categories.Count, c = 0; c < count; c++)
        {
            int category = int.Parse(categories[c].ToString());
            category = AxisIntervalMath.AlignToUnit(baseUnit, category, chartArea.GetDateSystem());
            int categoryOffset = AxisIntervalMath.CountIntervals(baseUnit, category, (int)categoryAxis.GetMin(), chartArea.GetDateSystem());
            // position starts one thickness too low, and each series subtracts one thickness
            // before drawing. Series 0 therefore sits at plot bottom - band offset - gap/2, and
            // each later series one thickness higher.
            float position = (float)(bandWidth * categoryOffset) + gap / 2f;
            position = chartArea.GetGeometry().GetPlotBottom() - position + barThickness;
            // Unlike the category version, the drawing order is not reversed here; only the point
            // index is mirrored on a reversed category axis.
            IList ordered = collection.GetDrawingOrder();
            for (int s = 0; s < ordered.Count; s++)
            {
                ChartSeries series = (ChartSeries)ordered[s];
                int seriesIndex = series.GetIndex();
                position -= barThickness;
                DataPointCollection points = series.GetDataPoints();
                int pointIndex = c;
                if (categoryAxis.IsReversed())
                {
                    pointIndex = count - 1 - pointIndex;
                }
                DataPoint point = points.GetPoint(pointIndex);
                if (point != null && !point.IsEmpty())
                {
                    // The length is measured from the crossing value to the transformed point
                    // value over the axis extent, and negated on a reversed axis.
                    float length = (float)(valueAxis.TransformValue(point.GetValue()) - crossValue) / (float)(valueAxis.GetMax() - valueAxis.GetMin()) * chartArea.GetGeometry().GetPlotWidth();
                    if (valueAxis.IsReversed())
                    {
                        length = -length;
                    }
                    DrawShape(canvas, point, chartArea, position, barThickness, barDepth, baseX, length, double.NaN);
                    PointF labelPoint = GetColumnLabelPoint(chartArea, position, barThickness, barDepth, baseX, length);
                    labelPoints.Add(new object[] { seriesIndex, pointIndex, labelPoint });
                }
            }
        }
        PlaceBarLabels(canvas, chartArea, labelPoints);
    }

    ///<summary>
    /// 三维堆积条形图
    ///</summary>
    internal static void LayoutLineSeries(IGraphicsCanvas canvas, ChartArea chartArea, double crossValue, int categoryCount)
    {
        // The 3D stacked layout draws all series of a category as segments of one bar. Their
        // screen positions are computed first, then they are drawn in the order set by
        // InsertByStackEnd, and their labels are placed at the end.
        SeriesCollection collection = chartArea.GetSeriesCollection();
        ChartAxis valueAxis = chartArea.GetValueAxis();
        ChartAxis categoryAxis = chartArea.GetCategoryAxis();
        // Stacking starts at the plot's left edge, or its right edge when the value axis is
        // reversed, because lengths are measured from the axis minimum below.
        float baseX = 0f;
        if (chartArea.GetValueAxis().IsReversed())
        {
            baseX = chartArea.GetGeometry().GetPlotLeft() + chartArea.GetGeometry().GetPlotWidth();
        }
        else
        {
            baseX = chartArea.GetGeometry().GetPlotLeft();
        }
        if (categoryAxis.GetCategoryType() == SelectionMode2.Value2)
        {
            LayoutLineSeriesOnDateAxis(canvas, chartArea, baseX, crossValue);
            return;
        }
        ArrayList labelPoints = new ArrayList();
        float bandWidth = chartArea.GetGeometry().GetPlotHeight() / categoryCount;
        // The thickness is computed for a single series, since all stacked segments share one bar
        // slot.
        float barThickness = chartArea.GetGeometry().GetBarThickness(true, categoryCount, 1);
        float barDepth = chartArea.GetGeometry().GetBarDepth();
        float gap = barThickness * chartArea.GetGapWidth() / 100f;
        for (int c = 0; c < categoryCount; c++)
        {
            ArrayList stack = new ArrayList();
            IList ordered = collection.GetDrawingOrder();
            for (int s = 0; s < ordered.Count; s++)
            {
                ChartSeries series = (ChartSeries)ordered[s];
                int seriesIndex = series.GetIndex();
                // Every series in a category uses the same position; the segments differ only in
                // start and length along the value axis.
                float position = bandWidth * c + gap / 2f;
                position = chartArea.GetGeometry().GetPlotBottom() - position;
                DataPointCollection points = series.GetDataPoints();
                int pointIndex = c;
                if (categoryAxis.IsReversed())
                {
                    pointIndex = categoryCount - 1 - pointIndex;
                }
                DataPoint point = points.GetPoint(pointIndex);
                int order = s;
                if (point != null && !point.IsEmpty())
                {
                    double value = point.GetValue();
                    double stackEnd;
                    // AdjustValueWithinLimits may change value and sets stackEnd using the other
                    // series in the drawing order and the axis limits. When it returns false, this
                    // point is neither drawn nor labelled.
                    if (DrawingUtilities.AdjustValueWithinLimits(ref value, out stackEnd, ordered, order, pointIndex, valueAxis.GetMax(), valueAxis.GetMin()))
                    {
                        float length = 0f;
                        // The first series in the drawing order is measured from the axis minimum,
                        // and later series use their value as the segment length. Example: min 20,
                        // first value 50, extent 100 and width 400 give 120 px.
                        if (s == 0)
                        {
                            length = (float)(value - valueAxis.GetMin()) / (float)(valueAxis.GetMax() - valueAxis.GetMin()) * chartArea.GetGeometry().GetPlotWidth();
                        }
                        else
                        {
                            length = (float)value / (float)(valueAxis.GetMax() - valueAxis.GetMin()) * chartArea.GetGeometry().GetPlotWidth();
                        }
                        // endLength runs from the axis minimum to the stack end, and the segment
                        // starts length before it. Example: min 0, extent 100, width 400, value 20
                        // and stackEnd 50 give endLength 200, length 80 and start at base + 120.
                        float endLength = (float)(stackEnd - valueAxis.GetMin()) / (float)(valueAxis.GetMax() - valueAxis.GetMin()) * chartArea.GetGeometry().GetPlotWidth();
                        float start;
                        if (valueAxis.IsReversed())
                        {
                            start = baseX - (endLength - length);
                            length = -length;
                        }
                        else
                        {
                            start = baseX + (endLength - length);
                        }
                        object[] item = new object[] { point, position, start, length, stackEnd };
                        // Segments are kept in a per-category list sorted by their far end on
                        // screen, which sets the order in which they are drawn.
                        InsertByStackEnd(value, item, stack, valueAxis);
                        PointF labelPoint = GetStackedLabelPoint(chartArea, position, barThickness, barDepth, start, length);
                        labelPoints.Add(new object[] { seriesIndex, pointIndex, labelPoint });
                    }
                }
            }
            // Each entry is {point, position, start, signed length, stackEnd}, and DrawShape
            // receives them in that order.
            for (int k = 0; k < stack.Count; k++)
            {
                object[] entry = (object[])stack[k];
                DataPoint stackedPoint = (DataPoint)entry[0];
                DrawShape(canvas, stackedPoint, chartArea, (float)entry[1], barThickness, barDepth, (float)entry[2], (float)entry[3], (double)entry[4]);
            }
            stack.Clear();
        }
        PlaceBarLabels(canvas, chartArea, labelPoints);
    }

    ///<summary>
    /// 三维堆积条形图,分类轴为日期轴
    ///</summary>
    private static void LayoutLineSeriesOnDateAxis(IGraphicsCanvas canvas, ChartArea chartArea, float baseX, double crossValue)
    {
        // Interval-axis version of the 3D stacked layout. It computes one band position per
        // category value and otherwise stacks, orders and draws segments exactly like
        // LayoutLineSeries.
        SeriesCollection collection = chartArea.GetSeriesCollection();
        ChartAxis valueAxis = chartArea.GetValueAxis();
        ChartAxis categoryAxis = chartArea.GetCategoryAxis();
        ArrayList labelPoints = new ArrayList();
        int categoryMax = (int)categoryAxis.GetMax();
        int categoryMin = (int)categoryAxis.GetMin();
        RankTier baseUnit = categoryAxis.GetBaseUnit();
        int bandCount = AxisIntervalMath.CountIntervals(baseUnit, categoryMax, categoryMin, chartArea.GetDateSystem()) + 1;
        float bandWidth = chartArea.GetGeometry().GetPlotHeight() / bandCount;
        float barThickness = chartArea.GetGeometry().GetBarThickness(true, bandCount, 1);
        float barDepth = chartArea.GetGeometry().GetBarDepth();
        float gap = barThickness * chartArea.GetGapWidth() / 100f;
        ArrayList categories = SeriesValueHelper.GetCategoryValues(chartArea.GetSeriesCollection().GetPrimarySeries(), chartArea.GetDateSystem());
        for (int count = categories.Count, c = 0; c < count; c++)
        {
            ArrayList stack = new ArrayList();
            int category = int.Parse(categories[c].ToString());
            category = AxisIntervalMath.AlignToUnit(baseUnit, category, chartArea.GetDateSystem());
            int categoryOffset = AxisIntervalMath.CountIntervals(baseUnit, category, (int)categoryAxis.GetMin(), chartArea.GetDateSystem());
            // Every series shares this position; the segments differ only in start and length.
            float position = (float)(bandWidth * categoryOffset) + gap / 2f;
            position = chartArea.GetGeometry().GetPlotBottom() - position;
            IList ordered = collection.GetDrawingOrder();
            for (int s = 0; s < ordered.Count; s++)
            {
                ChartSeries series = (ChartSeries)ordered[s];
                int seriesIndex = series.GetIndex();
                DataPointCollection points = series.GetDataPoints();
                int pointIndex = c;
                if (categoryAxis.IsReversed())
                {
                    pointIndex = count - 1 - pointIndex;
                }
                DataPoint point = points.GetPoint(pointIndex);
                int order = s;
                if (point != null && !point.IsEmpty())
                {
                    double value = point.GetValue();
                    double stackEnd;
                    if (DrawingUtilities.AdjustValueWithinLimits(ref value, out stackEnd, ordered, order, pointIndex, valueAxis.GetMax(), valueAxis.GetMin()))
                    {
                        // As in the category version, only the first series in the drawing order
                        // is measured from the axis minimum, and later ones use their value as the
                        // length.
                        float length = (float)(s != 0 ? value : value - valueAxis.GetMin()) / (float)(valueAxis.GetMax() - valueAxis.GetMin()) * chartArea.GetGeometry().GetPlotWidth();
                        float endLength = (float)(stackEnd - valueAxis.GetMin()) / (float)(valueAxis.GetMax() - valueAxis.GetMin()) * chartArea.GetGeometry().GetPlotWidth();
                        float start;
                        if (valueAxis.IsReversed())
                        {
                            start = baseX - (endLength - length);
                            length = -length;
                        }
                        else
                        {
                            start = baseX + (endLength - length);
                        }
                        object[] item = new object[] { point, position, start, length, stackEnd };
                        InsertByStackEnd(value, item, stack, valueAxis);
                        PointF labelPoint = GetStackedLabelPoint(chartArea, position, barThickness, barDepth, start, length);
                        labelPoints.Add(new object[] { seriesIndex, pointIndex, labelPoint });
                    }
                }
            }
            for (int k = 0; k < stack.Count; k++)
            {
                object[] entry = (object[])stack[k];
                DataPoint stackedPoint = (DataPoint)entry[0];
                DrawShape(canvas, stackedPoint, chartArea, (float)entry[1], barThickness, barDepth, (float)entry[2], (float)entry[3], (double)entry[4]);
            }
            stack.Clear();
        }
        PlaceBarLabels(canvas, chartArea, labelPoints);
    }

    ///<summary>
    /// 三维百分比堆积条形图
    ///</summary>
    internal static void LayoutPercentLineSeries(IGraphicsCanvas canvas, ChartArea chartArea, double crossValue, int categoryCount)
    {
        // The 3D 100% stacked layout converts each segment to a share of the total of absolute
        // values at its point index and then draws it like the plain stacked version.
        SeriesCollection collection = chartArea.GetSeriesCollection();
        ChartAxis valueAxis = chartArea.GetValueAxis();
        ChartAxis categoryAxis = chartArea.GetCategoryAxis();
        // baseX is where zero falls: plot left plus |min / extent| of the width, or |max / extent|
        // on a reversed axis. Example: axis -20..100 and width 600 give left + 100.
        float baseX = 0f;
        if (chartArea.GetValueAxis().IsReversed())
        {
            baseX = chartArea.GetGeometry().GetPlotLeft() + (float)Math.Abs(valueAxis.GetMax() / (float)(valueAxis.GetMax() - valueAxis.GetMin())) * chartArea.GetGeometry().GetPlotWidth();
        }
        else
        {
            baseX = chartArea.GetGeometry().GetPlotLeft() + (float)Math.Abs(valueAxis.GetMin() / (float)(valueAxis.GetMax() - valueAxis.GetMin())) * chartArea.GetGeometry().GetPlotWidth();
        }
        if (categoryAxis.GetCategoryType() == SelectionMode2.Value2)
        {
            LayoutPercentLineSeriesOnDateAxis(canvas, chartArea, baseX, crossValue);
            return;
        }
        ArrayList labelPoints = new ArrayList();
        float bandWidth = chartArea.GetGeometry().GetPlotHeight() / categoryCount;
        float barThickness = chartArea.GetGeometry().GetBarThickness(true, categoryCount, 1);
        float barDepth = chartArea.GetGeometry().GetBarDepth();
        float gap = barThickness * chartArea.GetGapWidth() / 100f;
        for (int c = 0; c < categoryCount; c++)
        {
            ArrayList stack = new ArrayList();
            IList ordered = collection.GetDrawingOrder();
            for (int s = 0; s < ordered.Count; s++)
            {
                ChartSeries series = (ChartSeries)ordered[s];
                int seriesIndex = series.GetIndex();
                float position = bandWidth * c + gap / 2f;
                position = chartArea.GetGeometry().GetPlotBottom() - position;
                DataPointCollection points = series.GetDataPoints();
                int pointIndex = c;
                if (categoryAxis.IsReversed())
                {
                    pointIndex = categoryCount - 1 - pointIndex;
                }
                DataPoint point = points.GetPoint(pointIndex);
                int order = s;
                if (point != null && !point.IsEmpty())
                {
                    // A point index whose values add up to zero in absolute terms is skipped,
                    // which avoids dividing by zero below.
                    double total = DrawingUtilities.SumAbsoluteValues(ordered, pointIndex);
                    if (total != 0d)
                    {
                        double value = point.GetValue();
                        double stackEnd;
                        // AdjustValueByPercent may change value and sets stackEnd given the total.
                        // When it returns false, the point is neither drawn nor labelled.
                        if (DrawingUtilities.AdjustValueByPercent(ref value, out stackEnd, ordered, order, pointIndex, valueAxis, total))
                        {
                            // Both lengths become percentages of total before being scaled by the
                            // axis extent and the plot width. Example: value 25, total 50, extent
                            // 100 and width 400 give 200 px.
                            float length = (float)value * 100f / (float)total / (float)(valueAxis.GetMax() - valueAxis.GetMin()) * chartArea.GetGeometry().GetPlotWidth();
                            float endLength = (float)stackEnd * 100f / (float)total / (float)(valueAxis.GetMax() - valueAxis.GetMin()) * chartArea.GetGeometry().GetPlotWidth();
                            float start;
                            if (valueAxis.IsReversed())
                            {
                                start = baseX - (endLength - length);
                                length = -length;
                            }
                            else
                            {
                                start = baseX + (endLength - length);
                            }
                            object[] item = new object[] { point, position, start, length, stackEnd };
                            InsertByStackEnd(value, item, stack, valueAxis);
                            PointF labelPoint = GetStackedLabelPoint(chartArea, position, barThickness, barDepth, start, length);
                            labelPoints.Add(new object[] { seriesIndex, pointIndex, labelPoint });
                        }
                    }
                }
            }
            for (int k = 0; k < stack.Count; k++)
            {
                object[] entry = (object[])stack[k];
                DataPoint stackedPoint = (DataPoint)entry[0];
                DrawShape(canvas, stackedPoint, chartArea, (float)entry[1], barThickness, barDepth, (float)entry[2], (float)entry[3], (double)entry[4]);
            }
            stack.Clear();
        }
        PlaceBarLabels(canvas, chartArea, labelPoints);
    }

    ///<summary>
    /// 三维百分比堆积条形图,分类轴为日期轴
    ///</summary>
    private static void LayoutPercentLineSeriesOnDateAxis(IGraphicsCanvas canvas, ChartArea chartArea, float baseX, double crossValue)
    {
        // Interval-axis version of the 3D 100% stacked layout: band placement as in the other
        // interval 3D layouts, and percentage stacking as in LayoutPercentLineSeries.
        SeriesCollection collection = chartArea.GetSeriesCollection();
        ChartAxis valueAxis = chartArea.GetValueAxis();
        ChartAxis categoryAxis = chartArea.GetCategoryAxis();
        ArrayList labelPoints = new ArrayList();
        int categoryMax = (int)categoryAxis.GetMax();
        int categoryMin = (int)categoryAxis.GetMin();
        RankTier baseUnit = categoryAxis.GetBaseUnit();
        int bandCount = AxisIntervalMath.CountIntervals(baseUnit, categoryMax, categoryMin, chartArea.GetDateSystem()) + 1;
        float bandWidth = chartArea.GetGeometry().GetPlotHeight() / bandCount;
        float barThickness = chartArea.GetGeometry().GetBarThickness(true, bandCount, 1);
        float barDepth = chartArea.GetGeometry().GetBarDepth();
        float gap = barThickness * chartArea.GetGapWidth() / 100f;
        ArrayList categories = SeriesValueHelper.GetCategoryValues(chartArea.GetSeriesCollection().GetPrimarySeries(), chartArea.GetDateSystem());
        for (int count = categories.Count, c = 0; c < count; c++)
        {
            ArrayList stack = new ArrayList();
            int category = int.Parse(categories[c].ToString());
            category = AxisIntervalMath.AlignToUnit(baseUnit, category, chartArea.GetDateSystem());
            int categoryOffset = AxisIntervalMath.CountIntervals(baseUnit, category, (int)categoryAxis.GetMin(), chartArea.GetDateSystem());
            float position = (float)(bandWidth * categoryOffset) + gap / 2f;
            position = chartArea.GetGeometry().GetPlotBottom() - position;
            IList ordered = collection.GetDrawingOrder();
            for (int s = 0; s < ordered.Count; s++)
            {
                ChartSeries series = (ChartSeries)ordered[s];
                int seriesIndex = series.GetIndex();
                DataPointCollection points = series.GetDataPoints();
                int pointIndex = c;
                if (categoryAxis.IsReversed())
                {
                    pointIndex = count - 1 - pointIndex;
                }
                DataPoint point = points.GetPoint(pointIndex);
                int order = s;
                if (point != null && !point.IsEmpty())
                {
                    // Categories with a zero total are skipped so that no division by zero reaches
                    // the length calculation.
                    double total = DrawingUtilities.SumAbsoluteValues(ordered, pointIndex);
                    if (total != 0d)
                    {
                        double value = point.GetValue();
                        double stackEnd;
                        if (DrawingUtilities.AdjustValueByPercent(ref value, out stackEnd, ordered, order, pointIndex, valueAxis, total))
                        {
                            float length = (float)value * 100f / (float)total / (float)(valueAxis.GetMax() - valueAxis.GetMin()) * chartArea.GetGeometry().GetPlotWidth();
                            float endLength = (float)stackEnd * 100f / (float)total / (float)(valueAxis.GetMax() - valueAxis.GetMin()) * chartArea.GetGeometry().GetPlotWidth();
                            float start;
                            if (valueAxis.IsReversed())
                            {
                                start = baseX - (endLength - length);
                                length = -length;
                            }
                            else
                            {
                                start = baseX + (endLength - length);
                            }
                            object[] item = new object[] { point, position, start, length, stackEnd };
                            InsertByStackEnd(value, item, stack, valueAxis);
                            PointF labelPoint = GetStackedLabelPoint(chartArea, position, barThickness, barDepth, start, length);
                            labelPoints.Add(new object[] { seriesIndex, pointIndex, labelPoint });
                        }
                    }
                }
            }
            for (int k = 0; k < stack.Count; k++)
            {
                object[] entry = (object[])stack[k];
                DataPoint stackedPoint = (DataPoint)entry[0];
                DrawShape(canvas, stackedPoint, chartArea, (float)entry[1], barThickness, barDepth, (float)entry[2], (float)entry[3], (double)entry[4]);
            }
            stack.Clear();
        }
        PlaceBarLabels(canvas, chartArea, labelPoints);
    }

    ///<summary>
    /// 按堆积终点排序插入
    ///</summary>
    ///<param name="value">数据值</param>
    ///<param name="item">数据数组</param>
    ///<param name="list">图形列表</param>
    ///<param name="valueAxis">数值轴</param>
    private static void InsertByStackEnd(double value, object[] item, ArrayList list, ChartAxis valueAxis)
    {
        valueAxis.Prepare();
        // The far end of a segment is start plus its signed length, entries 2 and 3 of the item,
        // in screen x.
        float end = (float)item[2] + (float)item[3];
        if (list.Count == 0)
        {
            list.Add(item);
            return;
        }
        // The list is kept in ascending order of far end: the item goes before the first entry
        // whose end is larger. Example: ends [100, 150] and a new end 120 give [100, 120, 150]. An
        // item larger than all entries is appended on the last pass.
        for (int i = 0; i < list.Count; i++)
        {
            object[] other = (object[])list[i];
            float otherEnd = (float)other[2] + (float)other[3];
            if (end >= otherEnd)
            {
                // Equal ends are ordered by sign and axis direction. On a normal axis a negative
                // value goes before the equal entry; on a reversed axis a positive value does.
                // Everything else goes after it.
                if (end == otherEnd)
                {
                    if (valueAxis.IsReversed())
                    {
                        if (value > 0)
                        {
                            list.Insert(i, item);
                            return;
                        }
                        list.Insert(i + 1, item);
                        return;
                    }
                    else
                    {
                        if (value < 0)
                        {
                            list.Insert(i, item);
                            return;
                        }
                        list.Insert(i + 1, item);
                        return;
                    }
                }
                else
                {
                    if (i == list.Count - 1)
                    {
                        list.Add(item);
                        return;
                    }
                }
            }
            else
            {
                list.Insert(i, item);
                return;
            }
        }
    }

    /// <summary>
    /// Finds the label anchor at the value end of a 3D clustered bar. The bar end's distance from
    /// the geometry centre, doubled, is the offset given to BarLayout.ProjectPoint. The corner
    /// index depends on which side of centre the end lies and whether the bar points left (start
    /// &gt; end).
    /// </summary>
    private static PointF GetColumnLabelPoint(ChartArea chartArea, float position, float thickness, float depth, float start, float length)
    {
        PointF corner;
        float end = start + length;
        float offset;
        float centerX = chartArea.GetGeometry().GetCenterX();
        int cornerIndex;
        if (end <= centerX)
        {
            offset = 2f * (centerX - end);
            if (start > end)
            {
                cornerIndex = 0;
            }
            else
            {
                cornerIndex = 3;
            }
            corner = BarLayout.ProjectPoint(chartArea, position, offset, depth, cornerIndex);
        }
        else
        {
            if (start > end)
            {
                cornerIndex = 1;
            }
            else
            {
                cornerIndex = 2;
            }
            offset = 2f * (end - centerX);
            corner = BarLayout.ProjectPoint(chartArea, position, offset, depth, cornerIndex);
        }
        // The vertical position comes from a reference corner projected at offset 1. It is raised
        // by half of the thickness plus depth × sin(elevation). Example: depth 20, elevation 30°
        // and thickness 16 give reference y - 13.
        PointF reference = BarLayout.ProjectPoint(chartArea, position, 1f, depth, 0);
        float elevationOffset = depth * (float)Math.Sin(chartArea.GetElevation() * Math.PI / 180d);
        return new PointF(corner.X, reference.Y - (thickness + elevationOffset) / 2f);
    }

    /// <summary>
    /// Puts a stacked segment's label at its middle along the value axis, halfway through the bar's
    /// thickness. It projects corner 0 when that middle is at or left of the geometry centre and
    /// corner 1 otherwise, using twice the distance from centre as the offset.
    /// </summary>
    private static PointF GetStackedLabelPoint(ChartArea chartArea, float position, float thickness, float depth, float start, float length)
    {
        start += length / 2f;
        float offset;
        float centerX = chartArea.GetGeometry().GetCenterX();
        if (start <= centerX)
        {
            offset = 2f * (centerX - start);
            return BarLayout.ProjectPoint(chartArea, position - thickness / 2f, offset, depth, 0);
        }
        offset = 2f * (start - centerX);
        return BarLayout.ProjectPoint(chartArea, position - thickness / 2f, offset, depth, 1);
    }

    ///<summary>
    /// 放置所有数据标签
    ///</summary>
    ///<param name="labelPoints">0：系列索引，1：数据点索引,2:点</param>
    private static void PlaceBarLabels(IGraphicsCanvas canvas, ChartArea chartArea, ArrayList labelPoints)
    {
        // Every anchor is turned into a label frame centred vertically on it, measured with the
        // primary category axis and at most the plot width.
        SeriesCollection collection = chartArea.GetSeriesCollection();
        for (int idx = 0; idx < labelPoints.Count; idx++)
        {
            object[] item = (object[])labelPoints[idx];
            int seriesIndex = (int)item[0];
            int pointIndex = (int)item[1];
            PointF point = (PointF)item[2];
            DataLabel label = collection.GetSeries(seriesIndex).GetDataPoints().GetPoint(pointIndex).GetDataLabel();
            SizeF markSize = LabelFormatter.MeasureLabel(canvas, chartArea.GetCategoryAxis(), collection, seriesIndex, pointIndex, (int)chartArea.GetGeometry().GetPlotWidth());
            // Labels are centred horizontally on the anchor, except for the clustered 3D, pyramid,
            // cone and cylinder bar kinds, whose labels start at the anchor so they extend past
            // the bar end.
            float x = -markSize.Width / 2f;
            if (chartArea.GetChartKind() == ChartKind.BarClustered3D || chartArea.GetChartKind() == ChartKind.PyramidBarClustered ||
                chartArea.GetChartKind() == ChartKind.ConeBarClustered || chartArea.GetChartKind() == ChartKind.CylinderBarClustered)
            {
                x = 0f;
            }
            // The frame uses truncating casts for both position and size, then UpdateBounds runs
            // before Bounds is read for drawing.
            label.GetFrame().Target = new Rectangle((int)(point.X + x), (int)(point.Y - markSize.Height / 2f), (int)markSize.Width, (int)markSize.Height);
            label.GetFrame().UpdateBounds();
            LabelFormatter.DrawLabel(canvas, chartArea.GetCategoryAxis(), collection, seriesIndex, pointIndex, label.GetFrame().Bounds);
        }
    }

    /// <summary>
    /// Chooses the body drawing for the series' bar shape and works out how much the bar narrows at
    /// each end, as 0..1 factors of thickness and depth. ExportFormat.Value0 to Value2 use DrawBox
    /// and Value3 to Value5 use DrawCylinder. Any other shape draws nothing.
    /// </summary>
    private static void DrawShape(IGraphicsCanvas canvas, DataPoint point, ChartArea chartArea, float position, float thickness, float depth, float start, float length, double stackEnd)
    {
        ChartSeries series = point.GetCollection().GetSeries();
        double endScale = 1d;
        double startScale = 1d;
        switch (series.GetBarShape())
        {
            default:
                return;
            case ExportFormat.Value0:
                DrawBox(canvas, point, chartArea, position, thickness, depth, start, length, (float)endScale, (float)startScale);
                return;
            case ExportFormat.Value1:
                // For this shape an unstacked bar narrows to zero at its far end. Stacked and
                // percent bars take their scale from where the segment sits within the point's
                // positive or negative sum. A sum of zero leaves both scales at 1.
                if (!series.IsStacked() && !series.IsPercentStacked())
                {
                    endScale = 0d;
                }
                else
                {
                    double positiveSum, negativeSum;
                    BarLayout.SumPositiveNegative(series.GetOwner(), point.GetIndex(), out positiveSum, out negativeSum);
                    if (point.GetValue() > 0d)
                    {
                        // Example: positive sum 100 and a segment of 30 ending at 70 give endScale
                        // 0.3 and startScale 0.6, so the segment continues the taper of the whole
                        // stack.
                        endScale = positiveSum == 0d ? 1d : (positiveSum - stackEnd) / positiveSum;
                        startScale = positiveSum == 0d ? 1d : (positiveSum - (stackEnd - point.GetValue())) / positiveSum;
                    }
                    else
                    {
                        endScale = negativeSum == 0d ? 1d : (negativeSum - stackEnd) / negativeSum;
                        startScale = negativeSum == 0d ? 1d : (negativeSum - (stackEnd - point.GetValue())) / negativeSum;
                    }
                }
                DrawBox(canvas, point, chartArea, position, thickness, depth, start, length, (float)endScale, (float)startScale);
                return;
            case ExportFormat.Value2:
                // Stacked bars of this shape scale against the largest sums from
                // BarLayout.FindMaxSums, while percent bars use the sums at this point. An
                // unstacked bar narrows by BarLayout.ComputeValueRatio at its end and keeps full
                // size at its start.
                if (series.IsStacked())
                {
                    double maxPositive, maxNegative;
                    BarLayout.FindMaxSums(series.GetOwner(), point.GetIndex(), out maxPositive, out maxNegative);
                    if (point.GetValue() > 0d)
                    {
                        endScale = maxPositive == 0d ? 1d : (maxPositive - stackEnd) / maxPositive;
                        startScale = maxPositive == 0d ? 1d : (maxPositive - (stackEnd - point.GetValue())) / maxPositive;
                    }
                    else
                    {
                        endScale = maxNegative == 0d ? 1d : (maxNegative - stackEnd) / maxNegative;
                        startScale = maxNegative == 0d ? 1d : (maxNegative - (stackEnd - point.GetValue())) / maxNegative;
                    }
                }
                else if (series.IsPercentStacked())
                {
                    double positiveSum, negativeSum;
                    BarLayout.SumPositiveNegative(series.GetOwner(), point.GetIndex(), out positiveSum, out negativeSum);
                    if (point.GetValue() > 0d)
                    {
                        endScale = positiveSum == 0d ? 1d : (positiveSum - stackEnd) / positiveSum;
                        startScale = positiveSum == 0d ? 1d : (positiveSum - (stackEnd - point.GetValue())) / positiveSum;
                    }
                    else
                    {
                        endScale = negativeSum == 0d ? 1d : (negativeSum - stackEnd) / negativeSum;
                        startScale = negativeSum == 0d ? 1d : (negativeSum - (stackEnd - point.GetValue())) / negativeSum;
                    }
                }
                else
                {
                    endScale = (float)BarLayout.ComputeValueRatio(point);
                    startScale = 1d;
                }
                DrawBox(canvas, point, chartArea, position, thickness, depth, start, length, (float)endScale, (float)startScale);
                return;
            // This shape is drawn as a cylinder at full size at both ends.
            case ExportFormat.Value3:
                DrawCylinder(canvas, point, chartArea, position, thickness, depth, start, length, (float)endScale, (float)startScale);
                return;
            case ExportFormat.Value4:
                // Tapered like ExportFormat.Value1: an unstacked bar narrows to zero at its end,
                // and stacked or percent segments are scaled from the positive or negative sum at
                // their point.
                if (!series.IsStacked() && !series.IsPercentStacked())
                {
                    endScale = 0d;
                }
                else
                {
                    double positiveSum, negativeSum;
                    BarLayout.SumPositiveNegative(series.GetOwner(), point.GetIndex(), out positiveSum, out negativeSum);
                    if (point.GetValue() > 0d)
                    {
                        endScale = positiveSum == 0d ? 1d : (positiveSum - stackEnd) / positiveSum;
                        startScale = positiveSum == 0d ? 1d : (positiveSum - (stackEnd - point.GetValue())) / positiveSum;
                    }
                    else
                    {
                        endScale = negativeSum == 0d ? 1d : (negativeSum - stackEnd) / negativeSum;
                        startScale = negativeSum == 0d ? 1d : (negativeSum - (stackEnd - point.GetValue())) / negativeSum;
                    }
                }
                DrawCylinder(canvas, point, chartArea, position, thickness, depth, start, length, (float)endScale, (float)startScale);
                return;
            case ExportFormat.Value5:
                // Scaled like ExportFormat.Value2 (largest sums for stacked, point sums for
                // percent, value ratio for unstacked), then drawn as a cylinder.
                if (series.IsStacked())
                {
                    double maxPositive, maxNegative;
                    BarLayout.FindMaxSums(series.GetOwner(), point.GetIndex(), out maxPositive, out maxNegative);
                    if (point.GetValue() > 0d)
                    {
                        endScale = maxPositive == 0d ? 1d : (maxPositive - stackEnd) / maxPositive;
                        startScale = maxPositive == 0d ? 1d : (maxPositive - (stackEnd - point.GetValue())) / maxPositive;
                    }
                    else
                    {
                        endScale = maxNegative == 0d ? 1d : (maxNegative - stackEnd) / maxNegative;
                        startScale = maxNegative == 0d ? 1d : (maxNegative - (stackEnd - point.GetValue())) / maxNegative;
                    }
                }
                else if (series.IsPercentStacked())
                {
                    double positiveSum, negativeSum;
                    BarLayout.SumPositiveNegative(series.GetOwner(), point.GetIndex(), out positiveSum, out negativeSum);
                    if (point.GetValue() > 0d)
                    {
                        endScale = positiveSum == 0d ? 1d : (positiveSum - stackEnd) / positiveSum;
                        startScale = positiveSum == 0d ? 1d : (positiveSum - (stackEnd - point.GetValue())) / positiveSum;
                    }
                    else
                    {
                        endScale = negativeSum == 0d ? 1d : (negativeSum - stackEnd) / negativeSum;
                        startScale = negativeSum == 0d ? 1d : (negativeSum - (stackEnd - point.GetValue())) / negativeSum;
                    }
                }
                else
                {
                    endScale = (float)BarLayout.ComputeValueRatio(point);
                    startScale = 1d;
                }
                DrawCylinder(canvas, point, chartArea, position, thickness, depth, start, length, (float)endScale, (float)startScale);
                return;
        }
    }

    /// <summary>
    /// Builds the eight projected corners of a 3D box and fills its visible faces. The bar's scale
    /// changes from startScale at its start edge to endScale at its far edge.
    /// </summary>
    private static void DrawBox(IGraphicsCanvas canvas, DataPoint point, ChartArea chartArea, float position, float thickness, float depth, float start, float length, float endScale, float startScale)
    {
        BrushFactory fill = point.GetFill();
        ChartGridLines border = point.GetBorder();
        PointF[] corners = new PointF[8];
        float offset;
        float centerX = chartArea.GetGeometry().GetCenterX();
        // The loop runs twice. On the first pass corners 0 and 3 (and their raised copies 4 and 7)
        // are made at the start edge with the start scale. On the second pass corners 1 and 2 (and
        // 5 and 6) are made at start + length with the end scale.
        float edge = start;
        int opposite = 3;
        float scaledDepth = depth * startScale;
        float scaledThickness = thickness * startScale;
        // A scaled face stays centred on the bar: it moves by half the lost thickness. Example:
        // thickness 20 and scale 0.5 give a 10 px face 5 px below position.
        float scaledPosition = position - thickness * (1f - startScale) / 2f;
        for (int m = 0; m < 2; m++)
        {
            // Edges at or left of the geometry centre are projected with corners 0 and 3, those
            // right of it with corners 1 and 2, each using twice the distance from centre as the
            // offset. The raised corners sit one scaled thickness higher on screen.
            if (edge <= centerX)
            {
                offset = 2f * (centerX - edge);
                corners[m] = BarLayout.ProjectPoint(chartArea, scaledPosition, offset, scaledDepth, 0);
                corners[m + 4].X = corners[m].X;
                corners[m + 4].Y = corners[m].Y - scaledThickness;
                corners[m + opposite] = BarLayout.ProjectPoint(chartArea, scaledPosition, offset, scaledDepth, 3);
                corners[m + opposite + 4].X = corners[m + opposite].X;
                corners[m + opposite + 4].Y = corners[m + opposite].Y - scaledThickness;
            }
            else
            {
                offset = 2f * (edge - centerX);
                corners[m] = BarLayout.ProjectPoint(chartArea, scaledPosition, offset, scaledDepth, 1);
                corners[m + 4].X = corners[m].X;
                corners[m + 4].Y = corners[m].Y - scaledThickness;
                corners[m + opposite] = BarLayout.ProjectPoint(chartArea, scaledPosition, offset, scaledDepth, 2);
                corners[m + opposite + 4].X = corners[m + opposite].X;
                corners[m + opposite + 4].Y = corners[m + opposite].Y - scaledThickness;
            }
            opposite = 1;
            edge += length;
            scaledPosition = position - thickness * (1f - endScale) / 2f;
            scaledDepth = depth * endScale;
            scaledThickness = thickness * endScale;
        }
        // Bars of nonzero length get a front face (0, 1, 5, 4) and a top face (4, 5, 6, 7), filled
        // and outlined. The top is passed a different shading factor from the front.
        if (length != 0f)
        {
            GraphicsPath front = new GraphicsPath();
            front.AddPolygon(new PointF[] { corners[0], corners[1], corners[5], corners[4] });
            fill.FillPath(front);
            GraphicsPath top = new GraphicsPath();
            top.AddPolygon(new PointF[] { corners[4], corners[5], corners[6], corners[7] });
            fill.FillPathShaded(top, 0.6666667f);
            border.DrawPath(front);
            border.DrawPath(top);
        }
        // Only one end face is drawn: the far face (1, 2, 6, 5) for positive lengths, the start
        // face (0, 3, 7, 4) for negative ones. A zero-length bar draws just that start-side face.
        if (length > 0f)
        {
            GraphicsPath endFace = new GraphicsPath();
            endFace.AddPolygon(new PointF[] { corners[1], corners[2], corners[6], corners[5] });
            fill.FillPathShaded(endFace, 0.5f);
            border.DrawPath(endFace);
            return;
        }
        if (length < 0f)
        {
            GraphicsPath startFace = new GraphicsPath();
            startFace.AddPolygon(new PointF[] { corners[0], corners[3], corners[7], corners[4] });
            fill.FillPathShaded(startFace, 0f);
            border.DrawPath(startFace);
            return;
        }
        GraphicsPath flatFace = new GraphicsPath();
        flatFace.AddPolygon(new PointF[] { corners[0], corners[3], corners[7], corners[4] });
        fill.FillPathShaded(flatFace, 0.5f);
        border.DrawPath(flatFace);
    }

    /// <summary>
    /// Builds the two end ellipses of a 3D cylinder as 361 projected points keyed by angle, paints
    /// the curved body as shaded strips between them, then draws an end cap and the outline.
    /// </summary>
    private static void DrawCylinder(IGraphicsCanvas canvas, DataPoint point, ChartArea chartArea, float position, float thickness, float depth, float start, float length, float endScale, float startScale)
    {
        BrushFactory fill = point.GetFill();
        float edge = start;
        float offset;
        float centerX = chartArea.GetGeometry().GetCenterX();
        Hashtable linePoint = new Hashtable();//起始端
        Hashtable linePointTwo = new Hashtable();//结束端
        // center is the middle of the bar's thickness. At each angle, radius follows cos along the
        // depth and front/back follow sin across the thickness.
        float center = position - thickness / 2f;
        // The quarter from 0° to 90° is mirrored into keys 180 - i, 180 + i, i and 360 - i,
        // filling every whole key from 0 to 360. Keys produced twice, such as 90 and 270, keep
        // their first point.
        for (int i = 0; i <= 90; i++)
        {
            double angle = i * Math.PI / 180d;
            float radius = (float)(depth * startScale * Math.Cos(angle));
            float front = (float)(center - thickness * startScale / 2f * Math.Sin(angle));
            float back = (float)(center + thickness * startScale / 2f * Math.Sin(angle));
            // As in DrawBox, ends at or left of the geometry centre use ProjectPoint corners 0 and
            // 3, and those right of it use 1 and 2.
            if (edge <= centerX)
            {
                offset = 2f * (centerX - edge);
                if (!linePoint.ContainsKey(180 - i))
                {
                    linePoint.Add(180 - i, BarLayout.ProjectPoint(chartArea, front, offset, radius, 0));
                }
                if (!linePoint.ContainsKey(180 + i))
                {
                    linePoint.Add(180 + i, BarLayout.ProjectPoint(chartArea, back, offset, radius, 0));
                }
                if (!linePoint.ContainsKey(i))
                {
                    linePoint.Add(i, BarLayout.ProjectPoint(chartArea, front, offset, radius, 3));
                }
                if (!linePoint.ContainsKey(360 - i))
                {
                    linePoint.Add(360 - i, BarLayout.ProjectPoint(chartArea, back, offset, radius, 3));
                }
            }
            else
            {
                offset = 2f * (edge - centerX);
                if (!linePoint.ContainsKey(180 - i))
                {
                    linePoint.Add(180 - i, BarLayout.ProjectPoint(chartArea, front, offset, radius, 1));
                }
                if (!linePoint.ContainsKey(180 + i))
                {
                    linePoint.Add(180 + i, BarLayout.ProjectPoint(chartArea, back, offset, radius, 1));
                }
                if (!linePoint.ContainsKey(i))
                {
                    linePoint.Add(i, BarLayout.ProjectPoint(chartArea, front, offset, radius, 2));
                }
                if (!linePoint.ContainsKey(360 - i))
                {
                    linePoint.Add(360 - i, BarLayout.ProjectPoint(chartArea, back, offset, radius, 2));
                }
            }
            // The far ellipse is built the same way at start + length with the end scale and is
            // stored in linePointTwo.
            float endEdge = edge + length;
            float endRadius = (float)(depth * endScale * Math.Cos(angle));
            front = (float)(center - thickness * endScale / 2f * Math.Sin(angle));
            back = (float)(center + thickness * endScale / 2f * Math.Sin(angle));
            if (endEdge <= centerX)
            {
                offset = 2f * (centerX - endEdge);
                if (!linePointTwo.ContainsKey(180 - i))
                {
                    linePointTwo.Add(180 - i, BarLayout.ProjectPoint(chartArea, front, offset, endRadius, 0));
                }
                if (!linePointTwo.ContainsKey(180 + i))
                {
                    linePointTwo.Add(180 + i, BarLayout.ProjectPoint(chartArea, back, offset, endRadius, 0));
                }
                if (!linePointTwo.ContainsKey(i))
                {
                    linePointTwo.Add(i, BarLayout.ProjectPoint(chartArea, front, offset, endRadius, 3));
                }
                if (!linePointTwo.ContainsKey(360 - i))
                {
                    linePointTwo.Add(360 - i, BarLayout.ProjectPoint(chartArea, back, offset, endRadius, 3));
                }
            }
            else
            {
                offset = 2f * (endEdge - centerX);
                if (!linePointTwo.ContainsKey(180 - i))
                {
                    linePointTwo.Add(180 - i, BarLayout.ProjectPoint(chartArea, front, offset, endRadius, 1));
                }
                if (!linePointTwo.ContainsKey(180 + i))
                {
                    linePointTwo.Add(180 + i, BarLayout.ProjectPoint(chartArea, back, offset, endRadius, 1));
                }
                if (!linePointTwo.ContainsKey(i))
                {
                    linePointTwo.Add(i, BarLayout.ProjectPoint(chartArea, front, offset, endRadius, 2));
                }
                if (!linePointTwo.ContainsKey(360 - i))
                {
                    linePointTwo.Add(360 - i, BarLayout.ProjectPoint(chartArea, back, offset, endRadius, 2));
                }
            }
        }
        PointF startMax, startMin;
        int startMaxKey, startMinKey;
        PointF endMax, endMin;
        int endMaxKey, endMinKey;
        // The highest and lowest points on screen of each ellipse mark the cylinder's silhouette.
        // They close the first and last body strips and carry the outline lines.
        FindExtremePoints(linePoint, out startMax, out startMin, out startMaxKey, out startMinKey);
        FindExtremePoints(linePointTwo, out endMax, out endMin, out endMaxKey, out endMinKey);
        if (length != 0f)
        {
            // The body is painted from 90 - elevation to 270 - elevation degrees in 7.5° steps.
            // Some steps are doubled (at 30° past 90 when elevation ≤ 30, at 75°, and at 120° when
            // elevation > 30), and the first step is shortened to elevation mod 7.5 when elevation
            // is not a multiple of it.
            int firstAngle = 90;
            int lastAngle = 270;
            float singleOfAngle = 0.5f;
            int elevation = chartArea.GetElevation();
            //每格角度
            float step = 7.5f;
            float currentAngle = 90 - elevation;
            while (currentAngle <= lastAngle - elevation)
            {
                // Angles can be negative, so the key is wrapped into 0..359. Example: -20 becomes
                // 340.
                int index = ((int)(currentAngle % 360f) + 360) % 360;
                PointF startPoint = (PointF)linePoint[index];
                PointF endPoint = (PointF)linePointTwo[index];
                // The first strip starts at the ellipses' lowest points, and the last one ends at
                // their highest points, so the body meets the silhouette exactly.
                if (currentAngle == firstAngle - elevation)
                {
                    startPoint = startMin;
                    endPoint = endMin;
                }
                float span = step;
                float diff = currentAngle - firstAngle;
                if ((diff == 30f && elevation <= 30) || diff == 75f || (diff == 120f && elevation > 30))
                {
                    span = 2f * step;
                }
                if (currentAngle == firstAngle - elevation && elevation % step != 0f)
                {
                    span = elevation % step;
                }
                int index2 = currentAngle + span > lastAngle - elevation ? ((lastAngle - elevation) % 360 + 360) % 360 : ((int)((currentAngle + span) % 360f) + 360) % 360;
                PointF nextStart = (PointF)linePoint[index2];
                PointF nextEnd = (PointF)linePointTwo[index2];
                if (currentAngle + span >= lastAngle - elevation)
                {
                    nextStart = startMax;
                    nextEnd = endMax;
                }
                GraphicsPath path = new GraphicsPath();
                path.AddLine(startPoint, nextStart);
                path.AddLine(nextStart, nextEnd);
                path.AddLine(nextEnd, endPoint);
                path.AddLine(endPoint, startPoint);
                // The shading factor changes linearly with diff. For elevations up to 30 it rises
                // to 1 at diff 30 and falls after that; for higher ones it reaches 1 at diff 120.
                // A factor of exactly 1 is lowered slightly before use.
                if (elevation >= 0 && elevation <= 30)
                {
                    if (diff <= 30f)
                    {
                        singleOfAngle = 0.9166667f + 0.5f * (diff / 180f);
                    }
                    else
                    {
                        singleOfAngle = 1.0833334f - 0.5f * (diff / 180f);
                    }
                }
                else if (diff <= 120f)
                {
                    singleOfAngle = 0.6666666f + 0.5f * (diff / 180f);
                }
                else
                {
                    singleOfAngle = 1.3333334f - 0.5f * (diff / 180f);
                }
                if (singleOfAngle == 1f)
                {
                    singleOfAngle -= 0.011111111f;
                }
                fill.FillPathShaded(path, singleOfAngle);
                // The two steps together advance the angle by the whole span of the strip just
                // painted.
                currentAngle += span - step;
                currentAngle += step;
            }
        }
        ChartGridLines border = point.GetBorder();
        // Both arrays hold all 361 keyed points, read in key order 0..360, so each ellipse is
        // traced as one continuous curve.
        PointF[] pointFArray = new PointF[linePoint.Count];
        PointF[] pointFArray2 = new PointF[linePointTwo.Count];
        for (int k = 0; k <= 360; k++)
        {
            pointFArray[k] = (PointF)linePoint[k];
            pointFArray2[k] = (PointF)linePointTwo[k];
        }
        GraphicsPath graphicsPath = new GraphicsPath();
        graphicsPath.AddCurve(pointFArray);
        GraphicsPath path1 = new GraphicsPath();
        path1.AddCurve(pointFArray2);
        // With a nonzero depth percent the visible cap is filled: the far cap for positive
        // lengths, the start cap for negative ones, and the start cap alone for zero length.
        // BarLayout.DrawConeSide then receives the other end's extreme keys and points. With zero
        // depth, each end is drawn as a straight line between its extremes.
        if (chartArea.GetDepthPercent() != 0)
        {
            if (length > 0f)
            {
                fill.FillPathShaded(path1, 0.7f);
                border.DrawPath(path1);
                BarLayout.DrawConeSide(canvas, point, startMaxKey, startMinKey, linePoint);
            }
            else if (length < 0f)
            {
                fill.FillPathShaded(graphicsPath, 0f);
                border.DrawPath(graphicsPath);
                BarLayout.DrawConeSide(canvas, point, endMaxKey, endMinKey, linePointTwo);
            }
            else
            {
                fill.FillPathShaded(graphicsPath, 0.7f);
                border.DrawPath(graphicsPath);
            }
        }
        else
        {
            border.DrawLine(startMin.X, startMin.Y, startMax.X, startMax.Y);
            border.DrawLine(endMin.X, endMin.Y, endMax.X, endMax.Y);
        }
        // Bars of nonzero length get two straight silhouette lines joining the low points and the
        // high points of the two ends.
        if (length != 0f)
        {
            border.DrawLine(startMin.X, startMin.Y, endMin.X, endMin.Y);
            border.DrawLine(startMax.X, startMax.Y, endMax.X, endMax.Y);
        }
    }

    ///<summary>
    /// 寻找最大最小的点
    ///</summary>
    ///<param name="points">点集合</param>
    ///<param name="maxPoint">Y最大的点</param>
    ///<param name="minPoint">Y最小的点</param>
    ///<param name="maxKey">Y最大的点的键</param>
    ///<param name="minKey">Y最小的点的键</param>
    private static void FindExtremePoints(Hashtable points, out PointF maxPoint, out PointF minPoint, out int maxKey, out int minKey)
    {
        // PointF.Empty marks "not found yet", so the first point read sets both extremes.
        // Hashtable enumeration order is unspecified, so among points with equal Y the one
        // enumerated first is kept.
        maxPoint = PointF.Empty;
        minPoint = PointF.Empty;
        maxKey = 0;
        minKey = 0;
        IDictionaryEnumerator enumerator = points.GetEnumerator();
        while (enumerator.MoveNext())
        {
            PointF point = (PointF)enumerator.Value;
            if (maxPoint == PointF.Empty || point.Y > maxPoint.Y)
            {
                maxPoint = point;
                maxKey = (int)enumerator.Key;
            }
            if (minPoint == PointF.Empty || point.Y < minPoint.Y)
            {
                minPoint = point;
                minKey = (int)enumerator.Key;
            }
        }
    }

    ///<summary>
    /// 按数值从小到大生成分类标签
    ///</summary>
    ///<param name="seriesList">系列列表</param>
    internal static void BuildLegendItems(IList seriesList)
    {
        // A null list leaves the axes untouched. Only the first series in the list is used.
        if (seriesList == null)
        {
            return;
        }
        ChartSeries series = seriesList[0] as ChartSeries;
        ChartArea chartArea = series.GetChartArea();
        // The value axis is hidden and the category labels are rebuilt from scratch, so earlier
        // labels do not survive.
        chartArea.GetValueAxis().SetVisible(false);
        ChartAxis categoryAxis = chartArea.GetCategoryAxis();
        categoryAxis.CategoryLabels.Clear();
        IObjectList2 categories;
        // Category items come from the primary or secondary collection, matching the axis group of
        // the category axis.
        if (categoryAxis.GetAxisGroup() == AxisGroupKind.Primary)
        {
            categories = chartArea.GetSeriesCollection().GetPrimaryCategories();
        }
        else
        {
            categories = chartArea.GetSeriesCollection().GetSecondaryCategories();
        }
        DataPointCollection points = series.GetDataPoints();
        ArrayList used = new ArrayList();
        // A selection sort over point numbers: each pass picks the smallest unused value, and ties
        // go to the lowest index. Example: values [5, 2, 9] add labels for categories 1, 0 and 2.
        for (int k = 0; k < points.Count; k++)
        {
            //数值越小越靠前
            int index = k;
            double minValue = double.MaxValue;
            for (int l = 0; l < points.Count; l++)
            {
                if (!used.Contains(l) && minValue > points.GetItem(l).GetNumber())
                {
                    minValue = points.GetItem(l).GetNumber();
                    index = l;
                }
            }
            //添加点的分类keys
            CategoryItem category = (CategoryItem)categories.GetItem(index);
            // The label text is formatted with the workbook, the category's own number format and
            // its value type, so dates and numbers keep their display format.
            string name = LabelFormatter.FormatCategory(chartArea.GetWorkbook(), category.GetValue(), category.GetNumberFormat(), category.GetValueType());
            categoryAxis.CategoryLabels.Add(name);
            used.Add(index);
        }
    }

    ///<summary>
    /// 按数值大小居中排列条形
    ///</summary>
    ///<param name="seriesList">系列列表</param>
    ///<param name="plotRect">图表主绘图区</param>
    ///<param name="top">起始点坐标</param>
    ///<returns>条形列表</returns>
    internal static ArrayList LayoutBarsBySize(IGraphicsCanvas canvas, IList seriesList, Rectangle plotRect, float top)
    {
        // A null list returns an empty result. Otherwise only the first series is laid out, one
        // bar per data point.
        if (seriesList == null)
        {
            return new ArrayList();
        }
        ChartSeries series = seriesList[0] as ChartSeries;
        ChartArea chartArea = series.GetChartArea();
        DataPointCollection points = series.GetDataPoints();
        DataPoint[] sortedPoints = new DataPoint[points.Count];
        int[] indices = new int[points.Count];
        // The points are exchange-sorted in descending value order, and the indices array is
        // swapped alongside so each bar can still report its original point index.
        for (int i = 0; i < points.Count; i++)
        {
            sortedPoints[i] = points.GetPoint(i);
            indices[i] = i;
        }
        //从大到小排序
        for (int k = 0; k < sortedPoints.Length; k++)
        {
            for (int j = k + 1; j < sortedPoints.Length; j++)
            {
                if (sortedPoints[k].GetValue() < sortedPoints[j].GetValue())
                {
                    DataPoint swap = sortedPoints[k];
                    sortedPoints[k] = sortedPoints[j];
                    sortedPoints[j] = swap;
                    int index = indices[k];
                    indices[k] = indices[j];
                    indices[j] = index;
                }
            }
        }
        int totalColumn = sortedPoints.Length;
        //最大值
        double maxValue = sortedPoints[0].GetValue();
        // The slot height is the plot height integer-divided by the bar count. The gap takes (gap
        // - 100) / gap of the slot when the gap width is over 100, and gap / 100 otherwise.
        // Example: height 300, 3 bars and gap 150 give 33.3 px of gap and 66.7 px of bar per slot.
        float singleColHeight = plotRect.Height / totalColumn * (chartArea.GetGapWidth() > 100f ? (chartArea.GetGapWidth() - 100f) / chartArea.GetGapWidth() : chartArea.GetGapWidth() / 100f);
        float singleBarHeight = plotRect.Height / totalColumn - singleColHeight;
        ArrayList result = new ArrayList();
        for (int i = 0; i < totalColumn; i++)
        {
            float singleValWidth = (float)(sortedPoints[i].GetValue() / maxValue * plotRect.Width);
            float singleValWidthX = plotRect.X + (plotRect.Width - singleValWidth) / 2f;
            // Bar i starts half a gap below top and i whole slots further down, so the gaps are
            // split evenly around each bar.
            float singleValHeight = top + singleColHeight / 2f + (singleBarHeight + singleColHeight) * i;
            RectangleF singleValRectF = new RectangleF(singleValWidthX, singleValHeight, singleValWidth, singleBarHeight);
            sortedPoints[i].GetFill().FillRectangle(singleValRectF);
            sortedPoints[i].GetBorder().DrawRectangle(singleValRectF);
            // Records use series index 0 and the original point index, with isRight false,
            // matching the {series, point, rectangle, side} layout that PlaceLabels reads.
            object[] item = new object[] { 0, indices[i], singleValRectF, false };
            result.Add(item);
        }
        return result;
    }
}
