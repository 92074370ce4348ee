/*
 * Lays out horizontal bars for one series inside a plot rectangle, then places and draws a data
 * label inside or beside each bar. ComputeLabelRuns turns each data point into a clipped bar
 * rectangle and registers error bars and point bounds along the way. It returns an ArrayList of
 * four-element object arrays holding the series number, point index, rectangle and side flag. Date
 * category axes go to ComputeBarLayout instead. DrawLabelRuns later unpacks those arrays, looks
 * each series up again by number and calls DrawLabel, so the element order and types of a run must
 * match on both sides.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct ChartLayout3
{
    internal static ArrayList ComputeLabelRuns(RenderContext context, PlotArea2 plotArea, Series2 series, Rectangle bounds, float baseX, double baseValue, int categoryCount)
    {
        AxisKind axisGroup = series.GetAxisGroup();
        TokenKind chartKind = TokenKind.Bar;
        SeriesCollection2 seriesList = plotArea.GetSeriesCollection();
        Canvas2 categoryAxis;
        Canvas2 valueAxis;
        int groupCount;
        // Axes and the Bar-series count come from the series' own axis group; any group other than
        // Primary uses the secondary axes.
        if (axisGroup == AxisKind.Primary)
        {
            categoryAxis = plotArea.GetPrimaryCategoryAxis();
            valueAxis = plotArea.GetPrimaryValueAxis();
            groupCount = seriesList.GetSeriesCount(AxisKind.Primary, chartKind);
        }
        else
        {
            categoryAxis = plotArea.GetSecondaryCategoryAxis();
            valueAxis = plotArea.GetSecondaryValueAxis();
            groupCount = seriesList.GetSeriesCount(AxisKind.Secondary, chartKind);
        }
        if (categoryAxis.GetScaleType() == ScaleKind2.Date)
        {
            return ComputeBarLayout(context, plotArea, series, bounds, baseX, baseValue);
        }
        // On a log value axis the extent and the base value are taken in log units.
        double maximum = valueAxis.GetIsLogScale() ? valueAxis.ToLog(valueAxis.GetMaximum()) : valueAxis.GetMaximum();
        double minimum = valueAxis.GetIsLogScale() ? valueAxis.ToLog(valueAxis.GetMinimum()) : valueAxis.GetMinimum();
        if (valueAxis.GetIsLogScale())
        {
            baseValue = valueAxis.ToLog(baseValue);
        }
        // Overlap and gap width are stored as percentages, so 50 becomes 0.5.
        float overlap = series.GetOverlap() / 100f;
        float gapWidth = series.GetGapWidth() / 100f;
        ArrayList runs = new ArrayList();
        int slotCount;
        // Categories placed between tick marks, or centred, get one slot each. Otherwise points
        // sit on the ticks and N categories span N-1 intervals, with a single category kept at one
        // slot so the division below is never by zero.
        if (categoryAxis.GetIsBetweenCategories() || plotArea.GetIsCategoryCentered())
        {
            slotCount = categoryCount;
        }
        else
        {
            slotCount = categoryCount - 1;
            if (slotCount == 0)
            {
                slotCount = 1;
            }
        }
        double categoryHeight = (double)bounds.Height / (double)slotCount;
        // The series' position among the Bar series of its axis group sets its vertical offset
        // inside a category; a series not found there yields no runs.
        int seriesIndex = seriesList.GetSeriesIndex(series, axisGroup, new TokenKind[] { chartKind });
        if (seriesIndex == -1)
        {
            return new ArrayList();
        }
        int seriesNumber = series.GetIndex();
        DataPointList points = series.GetDataPoints();
        for (int index = 0; index < points.Count; index++)
        {
            DataPoint2 point = points.GetPoint(index);
            // Each category holds groupCount bars that overlap by the overlap fraction, plus one
            // gap of gapWidth bar heights. Example: categoryHeight 100, 2 series, overlap 0 and
            // gapWidth 1.5 give 100 / 3.5 ≈ 28.57 per bar and a gap of ≈ 42.86 split across both
            // sides, and the second series is offset by 28.57.
            float barHeight = (float)categoryHeight / (groupCount - overlap * (groupCount - 1) + gapWidth);
            float overlapHeight = barHeight * overlap;
            float gapHeight = barHeight * gapWidth;
            float seriesOffset = seriesIndex * (barHeight - overlapHeight);
            float top = (float)categoryHeight * index + gapHeight / 2f + seriesOffset;
            // On-tick placement centres the category on its tick, so the slot starts half a
            // category earlier.
            if (!categoryAxis.GetIsBetweenCategories() && !plotArea.GetIsCategoryCentered())
            {
                top -= (float)(categoryHeight / 2d);
            }
            // Offsets count down from the top when the category axis is reversed; otherwise they
            // are mirrored up from the bottom, so the first category ends up lowest.
            if (categoryAxis.GetIsReversed())
            {
                top = bounds.Y + top;
            }
            else
            {
                top = bounds.Y + bounds.Height - top - barHeight;
            }
            // Blank or missing points are skipped only after their slot is computed, because the
            // slot is derived from the index alone.
            if (point == null || point.GetIsBlank())
            {
                continue;
            }
            double value = point.GetValue();
            // Length is signed, and a value above the base gives a negative length. Example: base
            // 0, value 25, range 0..100 and width 400 give -100.
            float length = (float)(baseValue - value) / (float)(maximum - minimum) * bounds.Width;
            bool isZeroLength = length == 0f;
            BarRenderer errorBars = series.GetErrorBars();
            PointF origin = new PointF(baseX, top + barHeight / 2f);
            double plusAmount = 0d;
            double minusAmount = 0d;
            float plusLength = 0f;
            float minusLength = 0f;
            // The error bar origin is moved by the still-signed length to the bar's value end,
            // before the length is made positive below.
            if (errorBars != null)
            {
                switch (errorBars.GetValueType())
                {
                    case LabelPosition.Custom:
                        // Custom amounts are read per point index; a missing entry counts as zero.
                        plusAmount = errorBars.GetPlusValues().Count > index ? errorBars.ToDouble(errorBars.GetPlusValues()[index]) : 0d;
                        minusAmount = errorBars.GetMinusValues().Count > index ? errorBars.ToDouble(errorBars.GetMinusValues()[index]) : 0d;
                        break;
                    case LabelPosition.FixedValue:
                        plusAmount = errorBars.GetAmount();
                        minusAmount = plusAmount;
                        break;
                    case LabelPosition.Percentage:
                        plusAmount = errorBars.GetAmount() * Math.Abs(value) / 100d;
                        minusAmount = plusAmount;
                        break;
                }
                plusLength = (float)plusAmount / (float)(maximum - minimum) * bounds.Width;
                minusLength = (float)minusAmount / (float)(maximum - minimum) * bounds.Width;
                if (valueAxis.GetIsReversed())
                {
                    origin.X += length;
                }
                else
                {
                    origin.X -= length;
                }
                errorBars.AddErrorBar(origin, plusLength, minusLength);
            }
            // After this block, length is non-negative and left is the bar's left edge. The bar
            // either starts at baseX and runs right, or ends at baseX and runs left, depending on
            // the sign and the value axis direction.
            float left = baseX;
            if (valueAxis.GetIsReversed())
            {
                if (length < 0f)
                {
                    length = -length;
                    left -= length;
                }
            }
            else if (length < 0f)
            {
                length = -length;
            }
            else
            {
                left -= length;
            }
            // One extra pixel of width is added, then horizontal overflow is clipped to the bounds
            // with one pixel of slack on the right.
            RectangleF barRect = new RectangleF(left, top, length + 1f, barHeight);
            if (barRect.X < bounds.X)
            {
                barRect.Width -= bounds.X - barRect.X;
                barRect.X = bounds.X;
            }
            if (barRect.Right > bounds.Right + 1)
            {
                barRect.Width -= barRect.Right - bounds.Right;
            }
            // Bars lying wholly above or below the plot are dropped, and partly visible ones are
            // trimmed.
            if (barRect.Bottom < bounds.Y || barRect.Y > bounds.Bottom)
            {
                continue;
            }
            if (barRect.Y < bounds.Y)
            {
                barRect.Height -= bounds.Y - barRect.Y;
                barRect.Y = bounds.Y;
            }
            else if (barRect.Bottom > bounds.Bottom)
            {
                barRect.Height -= barRect.Bottom - bounds.Bottom;
            }
            // Bars that lost most of their height to clipping are dropped. With barHeight 28.57
            // the limit is 27.57 / 3 ≈ 9.19, so a trimmed height under about 8.19 is skipped.
            if (barRect.Height + 1f < (barHeight - 1f) / 3f)
            {
                continue;
            }
            // Zero-length bars get no point, fill or border bounds, but they still produce a run.
            if (!isZeroLength)
            {
                ClipLabelBounds(context, point, barRect, baseX, valueAxis);
            }
            // DrawLabelRuns reads back exactly this layout: series number, point index, clipped
            // rectangle and side flag.
            object[] run = new object[4];
            bool isPositive;
            // The side flag records which way the bar runs from the base, and a bar left of baseX
            // is negative. A zero value at baseX follows the value axis direction.
            if (barRect.X < baseX)
            {
                isPositive = false;
            }
            else if (value != 0d)
            {
                isPositive = true;
            }
            else
            {
                isPositive = !valueAxis.GetIsReversed();
            }
            run[0] = seriesNumber;
            run[1] = index;
            run[2] = barRect;
            run[3] = isPositive;
            runs.Add(run);
        }
        return runs;
    }

    /// <summary>
    /// Stores the clipped bar rectangle on the point when it has a fill or a visible border, then
    /// applies ArcPainter to the point. The fill format gets the same rectangle, and the border
    /// gets it shrunk by half the border width. Because RectangleF is a struct, that shrink does
    /// not reach the caller's run rectangle.
    /// </summary>
    private static void ClipLabelBounds(RenderContext context, DataPoint2 point, RectangleF barRect, float baseX, Canvas2 valueAxis)
    {
        if (point.GetFormat().GetFillType() != FillType.None || point.GetBorder().GetIsVisible())
        {
            point.SetBounds(new RectangleF(barRect.X, barRect.Y, barRect.Width, barRect.Height));
        }
        ArcPainter.Apply(point);
        if (point.GetFormat().GetFillType() != FillType.None)
        {
            point.GetFormat().SetBounds(barRect);
        }
        barRect.Width -= point.GetBorder().GetWidth() / 2f;
        barRect.Height -= point.GetBorder().GetWidth() / 2f;
        point.GetBorder().SetBounds(barRect);
    }

    /// <summary>
    /// Draws one label per run, in list order, and draws nothing when the plot bounds are empty.
    /// Each label uses the category axis of its own series' group and is measured against the plot
    /// width.
    /// </summary>
    internal static void DrawLabelRuns(RenderContext context, PlotArea2 plotArea, Rectangle bounds, ArrayList runs)
    {
        if (MathHelper.IsEmpty(bounds))
        {
            return;
        }
        SeriesCollection2 seriesList = plotArea.GetSeriesCollection();
        for (int i = 0; i < runs.Count; i++)
        {
            object[] run = (object[])runs[i];
            int seriesNumber = (int)run[0];
            int pointIndex = (int)run[1];
            RectangleF barRect = (RectangleF)run[2];
            bool isPositive = (bool)run[3];
            Series2 series = seriesList.GetSeries(seriesNumber);
            Canvas2 axis;
            if (series.GetAxisGroup() == AxisKind.Primary)
            {
                axis = plotArea.GetPrimaryCategoryAxis();
            }
            else
            {
                axis = plotArea.GetSecondaryCategoryAxis();
            }
            DrawLabel(context, axis, seriesList, seriesNumber, pointIndex, barRect, isPositive, bounds.Width);
        }
    }

    private static void DrawLabel(RenderContext context, Canvas2 axis, SeriesCollection2 seriesList, int seriesNumber, int pointIndex, RectangleF barRect, bool isPositive, int width)
    {
        seriesList.GetSeries(seriesNumber);
        DocumentRenderer label = seriesList.GetSeries(seriesNumber).GetDataPoints().GetPoint(pointIndex).GetDataLabel();
        SizeF labelSize = TextFormatter2.MeasureLabel(context, axis, seriesList, seriesNumber, pointIndex, width);
        float x = 0f;
        // The label is centred vertically on the clipped bar.
        float y = barRect.Y + (barRect.Height - labelSize.Height) / 2f;
        LabelPosition2 position = label.GetState();
        // Auto resolves to the default position for the series' chart type.
        if (position == LabelPosition2.Auto)
        {
            position = TextFormatter2.GetDefaultPosition(seriesList.GetSeries(seriesNumber).GetChartType());
        }
        switch (position)
        {
            case LabelPosition2.Center:
                x = barRect.X + barRect.Width / 2f - labelSize.Width / 2f;
                break;
            // A positive bar's base is its left edge, so the label starts 5 px inside it. A
            // negative bar's base is its right edge, so the label is right-aligned there.
            case LabelPosition2.InsideBase:
                if (isPositive)
                {
                    x = barRect.X;
                    x += 5;
                }
                else
                {
                    x = barRect.X + barRect.Width - labelSize.Width;
                }
                break;
            // This mirrors inside base: the label is right-aligned at the far end of a positive
            // bar, or starts 6 px in from the left end of a negative one.
            case LabelPosition2.InsideEnd:
                if (isPositive)
                {
                    x = barRect.X + barRect.Width - labelSize.Width;
                    x += -1;
                }
                else
                {
                    x = barRect.X;
                    x += 6;
                }
                break;
            // Any other position puts the label outside the bar's end: 5 px past the right end, or
            // wholly left of a negative bar.
            default:
                if (isPositive)
                {
                    x = barRect.X + barRect.Width;
                    x += 5;
                }
                else
                {
                    x = barRect.X - labelSize.Width;
                }
                break;
        }
        // For positive bars the label may not start before the bar's left edge plus LabelPadding;
        // for negative bars it may not end past the right edge minus the padding. Example: a bar
        // at X 50 with a computed x of 48 and padding p moves x to 50 + p.
        if (isPositive)
        {
            if (x - TextFormatter2.LabelPadding < barRect.X)
            {
                x += barRect.X - (x - TextFormatter2.LabelPadding);
            }
        }
        else if (x + TextFormatter2.LabelPadding + labelSize.Width > barRect.Right)
        {
            x -= x + TextFormatter2.LabelPadding + labelSize.Width - barRect.Right;
        }
        // Bounds are snapped to whole pixels, and Layout must run before LayoutBounds is read for
        // drawing.
        label.GetSource().Bounds = new Rectangle(MathHelper.FloorToInt(x), MathHelper.FloorToInt(y), MathHelper.CeilToInt(labelSize.Width), MathHelper.CeilToInt(labelSize.Height));
        label.GetSource().SetIsPositive(isPositive);
        label.GetSource().Layout();
        TextFormatter2.DrawLabel(context, axis, seriesList, seriesNumber, pointIndex, label.GetSource().LayoutBounds);
    }
}
