/*
 * Computes and draws the stacked-column bars of one chart series, and returns label placement
 * entries for its non-empty points. BuildLabelPositions chooses the primary or secondary axes,
 * finds the zero line and the per-category slot width, and stacks each point on the same-index
 * values of the earlier same-type series. It then records error bars, clips each bar to the plot
 * rectangle and draws it. For each point it hands the bar to DrawLeaderLines, which joins it to
 * the last bar kept through the shared `previous` list. When the category axis puts its labels
 * Low, the whole job goes to BuildSeriesShapes instead.
 */
using System;
using System.Drawing;
using System.Collections;
using Spire.Presentation.Converter.Cells.Charts.Interface.Enums;

internal partial struct ChartLayoutEngine
{
    internal static ArrayList BuildLabelPositions(RenderContext3 svgHelper, ChartSeries2 serie, Rectangle rect, int iRow)
    {
        ChartModel2 lt = serie.GetChartModel();
        ChartType_Chart drawType = ChartType_Chart.ColumnStacked;
        ChartBuilder series = lt.GetSeries();
        AxisGroup axisGroup = serie.GetAxisGroup();
        ValueAxis x;
        ValueAxis y;
        int number;
        if (axisGroup == AxisGroup.Primary)
        {
            x = lt.GetPrimaryCategoryAxis();
            y = lt.GetPrimaryValueAxis();
            // Number of stacked-column series in this axis group; every one of them shares a
            // category slot, so it sets the bar width.
            number = series.CountByType(AxisGroup.Primary, drawType);
        }
        else
        {
            x = lt.GetSecondaryCategoryAxis();
            y = lt.GetSecondaryValueAxis();
            number = series.CountByType(AxisGroup.Secondary, drawType);
        }
        if (x.GetLabelPosition() == LabelPosition.Low)
        {
            return BuildSeriesShapes(svgHelper, serie, rect);
        }
        // On a logarithmic value axis the bounds are taken as base-10 logs, so max - min is a span
        // in decades.
        double max = y.IsLogarithmic() ? MathUtil.Log10(y.GetMaximum()) : y.GetMaximum();
        double min = y.IsLogarithmic() ? MathUtil.Log10(y.GetMinimum()) : y.GetMinimum();
        float zeroLine;
        if (y.IsReversed())
        {
            // Pixel row of value zero. Example: rect.Y=10, Height=200, max=100, min=-100 gives 10
            // + 100/200*200 = 110.
            zeroLine = rect.Bottom - (float)max / (float)(max - min) * rect.Height;
        }
        else
        {
            zeroLine = rect.Y + (float)max / (float)(max - min) * rect.Height;
        }
        float overlap = serie.GetOverlap() / 100f;
        float gapWidth = serie.GetGapWidth() / 100f;
        ArrayList result = new ArrayList();
        int num;
        // Slots per category: between-categories axes and bar layouts use iRow slots, others use
        // one fewer so points fall on slot edges. An iRow of 1 gives 0, which is raised to 1 to
        // keep the division defined.
        if (x.IsBetweenCategories() || lt.IsBarLayout())
        {
            num = iRow;
        }
        else
        {
            num = iRow - 1;
            if (num == 0)
            {
                num = 1;
            }
        }
        double num2 = (double)rect.Width / (double)num;
        float num3 = 0f;
        IList sameTypeSeries = series.GetSeriesByType(axisGroup, new ChartType_Chart[]
        {
            drawType
        });
        int length = series.IndexOfSeries(serie, axisGroup, new ChartType_Chart[]
        {
            drawType
        });
        // The series is not among the same-type series of its group, so there is nothing to lay
        // out.
        if (length == -1)
        {
            return new ArrayList();
        }
        int seriesIndex = serie.GetIndex();
        PointCollection points = serie.GetPoints();
        ArrayList previous = new ArrayList();
        double average = 0.0;
        int averagedCount = 0;
        for (int i = 0; i < points.Count; i++)
        {
            DataPoint2 current = points.GetItem(i);
            if (current != null && !current.IsEmpty())
            {
                average += current.GetValue();
                averagedCount++;
            }
        }
        // The sum skips empty and null points, and so does the divisor. With no such points the
        // average stays at zero.
        if (averagedCount > 0)
        {
            average /= averagedCount;
        }
        for (int i = 0; i < points.Count; i++)
        {
            DataPoint2 point = points.GetItem(i);
            // Example: slot 100 px, number=2, overlap=1, gapWidth=1.5 gives 100/(2 - 1 + 1.5) = 40
            // px. overlapWidth is then 40 and gapSize 60, so the offset below is 0 and left =
            // 100*i + 30.
            float barWidth = (float)num2 / (number - overlap * (number - 1) + gapWidth);
            float overlapWidth = barWidth * overlap;
            float gapSize = barWidth * gapWidth;
            // Running offset for this series within its category group: each earlier series of the
            // same type adds one bar width minus the overlap. It is the same for every point,
            // so each category gets the same offset.
            num3 = length * (barWidth - overlapWidth);
            float left = (float)num2 * i + gapSize / 2f + num3;
            if (!x.IsBetweenCategories() && !lt.IsBarLayout())
            {
                // With points on the category lines, the bar is moved back half a slot to centre
                // it on the line.
                left -= (float)(num2 / 2.0);
            }
            if (x.IsReversed())
            {
                // On a reversed category axis the bar is mirrored inside rect, so its right edge
                // lands where the left edge would be.
                left = rect.X + rect.Width - left - barWidth;
            }
            else
            {
                left = rect.X + left;
            }
            ArrayList ro = new ArrayList();
            double value = point.GetValue();
            double stacked = value;
            // Positive values stack only on the positive values of earlier series, and negative
            // values stack only on the zero-or-negative ones. Example: earlier values 30 and -10
            // with the current value 20 give stacked = 50.
            if (value >= 0.0)
            {
                for (int row = 0; row < length; row++)
                {
                    DataPoint2 other = ((ChartSeries2)sameTypeSeries[row]).GetPoints().GetItem(i);
                    if (other != null)
                    {
                        double otherValue = other.GetValue();
                        if (otherValue > 0.0)
                        {
                            stacked += otherValue;
                        }
                    }
                }
            }
            else
            {
                for (int row = 0; row < length; row++)
                {
                    DataPoint2 other = ((ChartSeries2)sameTypeSeries[row]).GetPoints().GetItem(i);
                    if (other != null)
                    {
                        double otherValue = other.GetValue();
                        if (otherValue <= 0.0)
                        {
                            stacked += otherValue;
                        }
                    }
                }
            }
            // height is the bar's own length in pixels, and top is the distance from the zero line
            // to the stack's outer end. Example: with a 200-value span on 200 px, 20 and 50 give
            // 20 px and 50 px.
            float height = (float)Math.Abs(value) / (float)(max - min) * rect.Height;
            float top = (float)Math.Abs(stacked) / (float)(max - min) * rect.Height;
            // Taken before any outline adjustment, so a zero value is never drawn but may still
            // get a label.
            bool isZero = height == 0f;
            DataLabel2 errorBars = serie.GetErrorBars();
            PointF barPoint = new PointF(left + barWidth / 2f, zeroLine);
            float plus = 0f;
            float minus = 0f;
            if (errorBars != null)
            {
                TabStop errorType = errorBars.GetErrorType();
                float deviationY = 0f;
                double range;
                double tickInterval = y.TickValues.Count > 1 ? (double)rect.Height / (y.TickValues.Count - 1) : 0.0;
                switch (errorType)
                {
                    case TabStop.Custom:
                        double custom = 0.0;
                        try
                        {
                            // Points past the end of the plus list get 0. A failed conversion is
                            // logged, and custom keeps whatever value it held before.
                            custom = errorBars.GetPlusValues().Count <= i ? 0.0 : Convert.ToDouble(errorBars.GetPlusValues()[i]);
                        }
                        catch (Exception ex)
                        {
                            ErrorLogger.Log(ex);
                        }
                        // A data value is turned into pixels through the major unit and the
                        // spacing between ticks. With fewer than two ticks
                        // this is zero.
                        range = tickInterval * (custom / y.GetMajorUnit());
                        float.TryParse(range.ToString(), out plus);
                        try
                        {
                            custom = errorBars.GetMinusValues().Count <= i ? 0.0 : Convert.ToDouble(errorBars.GetMinusValues()[i]);
                        }
                        catch (Exception ex)
                        {
                            ErrorLogger.Log(ex);
                        }
                        range = tickInterval * (custom / y.GetMajorUnit());
                        float.TryParse(range.ToString(), out minus);
                        break;
                    case TabStop.FixedValue:
                        range = tickInterval * (errorBars.GetValue() / y.GetMajorUnit());
                        float.TryParse(range.ToString(), out plus);
                        minus = plus;
                        break;
                    case TabStop.Percentage:
                        range = tickInterval * (point.GetValue() / y.GetMajorUnit() * (errorBars.GetValue() / 100.0));
                        float.TryParse(range.ToString(), out plus);
                        minus = plus;
                        break;
                    case TabStop.StandardDeviation:
                        range = tickInterval * average * errorBars.GetValue();
                        float.TryParse(range.ToString(), out plus);
                        minus = plus;
                        deviationY = (float)(average / (max - min) * rect.Height) - rect.Y / points.Count;
                        break;
                    case TabStop.StandardError:
                        // Standard error uses a fixed multiple of the tick spacing: 1.2 on plot
                        // areas that are at least as wide as they are tall, 0.8 on taller ones.
                        if (rect.Height <= rect.Width)
                        {
                            plus = (float)(tickInterval * 1.2);
                        }
                        else
                        {
                            plus = (float)(tickInterval * 0.8);
                        }
                        minus = plus;
                        break;
                }
                // Moves the error-bar anchor from the zero line to the outer end of the stacked
                // bar, in the direction set by the sign and by axis reversal.
                if (y.IsReversed())
                {
                    if (value < 0.0)
                    {
                        barPoint.Y -= top;
                    }
                    else
                    {
                        barPoint.Y += top;
                    }
                }
                else
                {
                    if (value < 0.0)
                    {
                        barPoint.Y += top;
                    }
                    else
                    {
                        barPoint.Y -= top;
                    }
                }
                if (errorType == TabStop.StandardDeviation)
                {
                    // Standard deviation bars are anchored at deviationY rather than at the end of
                    // the bar.
                    errorBars.Add(new PointF(barPoint.X, deviationY), plus, minus);
                }
                else
                {
                    errorBars.Add(barPoint, plus, minus);
                }
            }
            if (y.IsReversed())
            {
                top = value < 0.0 ? zeroLine - top : zeroLine + top - height;
            }
            else
            {
                // Example, not reversed: a value of 20 with top 50 and zeroLine 110 gives top =
                // 60, so the bar covers 60 to 80.
                top = value < 0.0 ? zeroLine + top - height : zeroLine - top;
            }
            if (point.GetFormat().HasOutline())
            {
                // Together with the +1 below, an outlined bar keeps its computed height and any
                // other bar grows by one pixel.
                height--;
            }
            RectangleF rectangleF = new RectangleF(left, top, barWidth, height + 1f);
            if (rectangleF.Y < rect.Y)
            {
                rectangleF.Height -= rect.Y - rectangleF.Y;
                rectangleF.Y = (float)rect.Y;
            }
            // The bottom is trimmed only when it overshoots rect by more than one pixel, and then
            // it is cut back to rect.Bottom.
            if (rectangleF.Bottom > rect.Bottom + 1)
            {
                rectangleF.Height -= rectangleF.Bottom - rect.Bottom;
            }
            // Bars lying fully outside rect horizontally are neither drawn nor labelled, and they
            // give no series-line entry.
            if (rectangleF.Right >= rect.X && rectangleF.Left <= rect.Right)
            {
                if (rectangleF.X < rect.X)
                {
                    rectangleF.Width -= rect.X - rectangleF.X;
                    rectangleF.X = (float)rect.X;
                }
                else if (rectangleF.Right > rect.Right)
                {
                    rectangleF.Width -= rectangleF.Right - rect.Right;
                }
                // A bar clipped to a sliver is dropped. Example: barWidth 40 needs a clipped width
                // of at least 12 (12 + 1 >= 13).
                if (rectangleF.Width + 1f >= (barWidth - 1f) / 3f)
                {
                    if (!isZero)
                    {
                        DrawBarSegment(svgHelper, point, rectangleF, lt.GetColorPalette(serie.GetStyle()).GetColor(seriesIndex), zeroLine, y);
                    }
                    // Label entry holds series index, point index, clipped rectangle, category
                    // axis and whether the label goes above the bar.
                    object[] label = new object[5];
                    bool atTop;
                    if (rectangleF.Y + rectangleF.Height / 2f < zeroLine)
                    {
                        atTop = true;
                    }
                    else if (value == 0.0)
                    {
                        // A zero value has no real extent, so its side follows axis reversal
                        // alone.
                        atTop = !y.IsReversed();
                    }
                    else
                    {
                        atTop = false;
                    }
                    label[0] = seriesIndex;
                    label[1] = i;
                    label[2] = rectangleF;
                    label[3] = x;
                    label[4] = atTop;
                    // Empty points are still drawn and still join series lines, but they are left
                    // out of the returned labels.
                    if (!point.IsEmpty())
                    {
                        result.Add(label);
                    }
                    if (serie.HasSeriesLines())
                    {
                        ro.Add(rectangleF);
                        ro.Add(atTop);
                    }
                }
            }
            // Called on every point; an empty ro leaves previous untouched, so the next kept bar
            // links back across skipped ones.
            DrawLeaderLines(svgHelper, serie, ref previous, ro);
        }
        return result;
    }

    private static void DrawLeaderLines(RenderContext3 svgHelper, ChartSeries2 serie, ref ArrayList style, ArrayList ro)
    {
        // Draws only when both a previous bar and a current bar exist and the series has series
        // lines turned on.
        if (style.Count > 0 && ro.Count > 0 && serie.HasSeriesLines())
        {
            RectangleF rectangleF = (RectangleF)style[0];
            bool value = (bool)style[1];
            RectangleF rectangleF2 = (RectangleF)ro[0];
            bool value2 = (bool)ro[1];
            PointF start;
            PointF end;
            // The line joins facing edges: the right edge of the bar further left meets the left
            // edge of the other. The atTop flag of each bar picks its top or bottom corner.
            if (rectangleF.X < rectangleF2.X)
            {
                start = value ? new PointF(rectangleF.Right, rectangleF.Top) : new PointF(rectangleF.Right, rectangleF.Bottom);
                end = value2 ? new PointF(rectangleF2.Left, rectangleF2.Top) : new PointF(rectangleF2.Left, rectangleF2.Bottom);
            }
            else
            {
                start = value ? new PointF(rectangleF.Left, rectangleF.Top) : new PointF(rectangleF.Left, rectangleF.Bottom);
                end = value2 ? new PointF(rectangleF2.Right, rectangleF2.Top) : new PointF(rectangleF2.Right, rectangleF2.Bottom);
            }
            PenFactory.DrawLine(svgHelper, start, end, serie.GetSeriesLines());
        }
        // previous is replaced only by a non-empty entry, so the last kept bar stays the start of
        // the next line.
        if (ro.Count > 0)
        {
            style = ro;
        }
    }
}
