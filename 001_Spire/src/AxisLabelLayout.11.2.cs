/*
 * Draws a chart's vertical value axis: the axis line, a label and major tick for each kept tick
 * value, and then the minor ticks. DrawLabels is the entry point. It anchors the axis at the point
 * from ChartLayoutEngine.GetAnchorPoint, maps each entry of TickValues to a Y coordinate inside
 * the plot area, formats and draws its label, and calls DrawTick. After the loop it calls DrawBar
 * for the minor ticks. DrawTick and DrawBar pick the tick side with the same switch and draw
 * through the axis line object, not the render context.
 */
using System;
using System.Collections;
using System.Drawing;
using Spire.Presentation.Converter.Cells.Charts.Interface.Enums;

internal partial struct AxisLabelLayout
{
    /// <summary>
    /// Returns without drawing anything when the chart's value axis is deleted. Otherwise the axis
    /// line runs from the anchor point straight up by the plot area height.
    /// </summary>
    internal static void DrawLabels(RenderContext2 A_0, AxisScale A_1)
    {
        if (A_1.GetChart().GetValueAxis().IsDeleted())
        {
            return;
        }

        ChartModel2 chart = A_1.GetChart();
        ChartType_Chart chartType_Chart = chart.GetChartType();
        BlockStyle plotArea = chart.GetPlotArea();
        PointF pointF = ChartLayoutEngine.GetAnchorPoint(chart);

        A_1.GetAxisLine().DrawLine(pointF.X, pointF.Y, pointF.X, pointF.Y - plotArea.GetHeight());

        TextStyle2 formatArea = A_1.GetTextStyle();
        ChartSeries3 series = chart.GetSeriesCollection().GetSeries(0);
        DataPoint3 dataPoint = series.GetDataPoints().GetItem(0);
        // The first data point of series 0 supplies the number format used when the axis text
        // style is linked to the source; with no such point, useSourceFormat stays false.
        string styleTextFormat = dataPoint != null ? dataPoint.GetNumberFormat() : null;
        bool isSourceLinked = dataPoint != null && dataPoint.IsSourceLinked();

        bool useSourceFormat = false;
        if (formatArea.IsLinkedToSource() && dataPoint != null)
        {
            useSourceFormat = true;
        }

        float labelX;
        Alignment alignment = Alignment.Right;
        // If the anchor lies right of the plot's middle, labels sit to the right of the axis and
        // are left-aligned. Otherwise their box ends tickLength before the axis and they are
        // right-aligned.
        float tickLength = ScaleByPointFour(A_1.GetTextStyle().GetFont().Size);
        if (pointF.X > chart.GetPlotArea().GetMidX())
        {
            alignment = Alignment.Left;
            labelX = pointF.X;
            labelX += tickLength;
        }
        else
        {
            labelX = pointF.X - A_1.LabelWidth;
            labelX -= tickLength;
        }

        ArrayList tickValues = A_1.TickValues;
        // On a logarithmic axis, the bounds and major unit are converted with ToLogScale so that
        // they share a scale with the stored tick values.
        double maximum = A_1.IsLogarithmic() ? A_1.ToLogScale(A_1.GetMaximum()) : A_1.GetMaximum();
        double minimum = A_1.IsLogarithmic() ? A_1.ToLogScale(A_1.GetMinimum()) : A_1.GetMinimum();
        double majorUnit = A_1.IsLogarithmic() ? A_1.ToLogScale(A_1.GetMajorUnit()) : A_1.GetMajorUnit();

        for (int i = 0; i < A_1.TickValues.Count; i++)
        {
            double num_axis = (double)A_1.TickValues[i];
            double value = A_1.IsLogarithmic() ? A_1.FromLogScale(num_axis) : num_axis;

            // Ticks 0 and 1 are compared with the following tick, and later ticks with the
            // preceding one. A tick whose gap to that neighbour is not exactly majorUnit is
            // skipped, which means it gets no label and no major tick.
            if (i - 1 <= 0)
            {
                if (i + 1 < tickValues.Count && Math.Abs(MathHelper.Difference(num_axis, (double)tickValues[i + 1])) != majorUnit)
                {
                    continue;
                }
            }
            else if (Math.Abs(MathHelper.Difference(num_axis, (double)tickValues[i - 1])) != majorUnit)
            {
                continue;
            }

            // Linear position within the plot height. For example, with minimum 0, maximum 100,
            // height 200 and tick 25, the offset is 50. With anchor Y 300, that gives y 250, or
            // 150 when the axis is reversed.
            float yOffset = (float)((num_axis - minimum) / (maximum - minimum) * chart.GetPlotArea().GetHeight());
            if (A_1.IsReversed())
            {
                yOffset = pointF.Y - plotArea.GetHeight() + yOffset;
            }
            else
            {
                yOffset = pointF.Y - yOffset;
            }

            if (A_1.GetLabelPosition() != Orientation.None)
            {
                if (ChartLayoutHelper2.IsPercentStacked(chartType_Chart))
                {
                    // On percent-stacked charts a maximum above 1.1 divides the value by 100, so
                    // 50 becomes 0.5, and the source format text is cleared.
                    if (maximum > 1.1)
                    {
                        value /= 100d;
                    }
                    styleTextFormat = "";
                }

                if (!A_1.IsLogarithmic())
                {
                    // The display-unit exponent scales non-log values. For example, exponent 3
                    // turns 2 into 2000.
                    value = value * Math.Pow(10d, (double)(int)A_1.GetDisplayUnits().GetExponent());
                }

                string text;
                Color color = formatArea.GetColor();
                if (useSourceFormat)
                {
                    text = TextFormatter.Format(value, styleTextFormat, isSourceLinked);
                    color = TextFormatter.GetFormatColor(value, styleTextFormat, color);
                }
                else
                {
                    text = FormatAxisValue(A_1, value);
                    color = TextFormatter.GetFormatColor(value, formatArea.GetNumberFormat(), color);
                }

                RectangleF bounds = new RectangleF(labelX, yOffset - A_1.LabelHeight / 2f, A_1.LabelWidth, A_1.LabelHeight);
                // The label box is centred vertically on the tick and rounded to whole pixels
                // before drawing.
                DrawRotatedText(A_0, (RectangleF)System.Drawing.Rectangle.Round(bounds), text, formatArea.GetRotation(), formatArea.GetFont(), color, alignment, Alignment.Center);
            }

            DrawTick(A_0, A_1, pointF.X, yOffset);
        }

        //次刻度
        DrawBar(A_0, A_1, pointF.X, pointF.Y - plotArea.GetHeight(), pointF.Y);
    }

    /// <summary>
    /// Draws one major tick at (A_2, A_3). Nothing is drawn when the major tick mark is None or the
    /// axis line is hidden. Cross draws both sides. Outside draws rightward unless A_2 is right of
    /// the plot's middle, in which case it draws leftward. Inside does the reverse.
    /// </summary>
    private static void DrawTick(RenderContext2 A_0, AxisScale A_1, float A_2, float A_3)
    {
        if (A_1.GetMajorTickMark() == LayoutMode.None)
        {
            return;
        }

        if (!A_1.GetAxisLine().IsVisible())
        {
            return;
        }

        ChartModel2 chart = A_1.GetChart();
        bool drawRight = false;
        bool drawLeft = false;

        switch (A_1.GetMajorTickMark())
        {
            case LayoutMode.Cross:
                drawRight = true;
                drawLeft = true;
                break;
            case LayoutMode.Outside:
                drawRight = true;
                if (A_2 > chart.GetPlotArea().GetMidX())
                {
                    drawRight = false;
                    drawLeft = true;
                }
                break;
            case LayoutMode.Inside:
                drawLeft = true;
                if (A_2 > chart.GetPlotArea().GetMidX())
                {
                    drawLeft = false;
                    drawRight = true;
                }
                break;
        }

        float tickLength = ScaleByPointFour(A_1.GetTextStyle().GetFont().Size);

        if (drawRight)
        {
            A_1.GetAxisLine().DrawLine(A_2, A_3, A_2 + tickLength, A_3);
        }

        if (drawLeft)
        {
            A_1.GetAxisLine().DrawLine(A_2 - tickLength, A_3, A_2, A_3);
        }
    }

    /// <summary>
    /// Draws minor ticks between y A_3 and A_4, using the same side rules as DrawTick but with a
    /// shorter length.
    /// </summary>
    private static void DrawBar(RenderContext2 A_0, AxisScale A_1, float A_2, float A_3, float A_4)
    {
        if (A_1.GetMinorTickMark() == LayoutMode.None)
        {
            return;
        }

        if (!A_1.GetAxisLine().IsVisible())
        {
            return;
        }

        ChartModel2 chart = A_1.GetChart();
        bool drawRight = false;
        bool drawLeft = false;

        switch (A_1.GetMinorTickMark())
        {
            case LayoutMode.Cross:
                drawRight = true;
                drawLeft = true;
                break;
            case LayoutMode.Outside:
                drawRight = true;
                if (A_2 > chart.GetPlotArea().GetMidX())
                {
                    drawRight = false;
                    drawLeft = true;
                }
                break;
            case LayoutMode.Inside:
                drawLeft = true;
                if (A_2 > chart.GetPlotArea().GetMidX())
                {
                    drawLeft = false;
                    drawRight = true;
                }
                break;
        }

        // Converts the minor unit into pixels. For example, a minor unit of 5 over a range of 100
        // on a span of 200 gives a step of 10.
        float step = (float)(A_1.GetMinorUnit() / (A_1.GetMaximum() - A_1.GetMinimum()) * (A_4 - A_3));
        float start;
        // A non-reversed axis starts at the bottom (A_4) and steps upward with a negative step; a
        // reversed axis starts at the top.
        if (A_1.IsReversed())
        {
            start = A_3;
        }
        else
        {
            start = A_4;
            step = -step;
        }

        float y = start;
        float tickLength = ScaleByPointTwoEight(A_1.GetTextStyle().GetFont().Size);

        // The do-while loop always draws at least the starting tick, and stops once y leaves the
        // closed range from A_3 to A_4.
        do
        {
            if (drawRight)
            {
                A_1.GetAxisLine().DrawLine(A_2, y, A_2 + tickLength, y);
            }

            if (drawLeft)
            {
                A_1.GetAxisLine().DrawLine(A_2 - tickLength, y, A_2, y);
            }

            y += step;
        }
        while (A_3 <= y && y <= A_4);
    }
}
