/*
 * Draws a chart's value axis. First it draws the axis line up the plot area's height from a label
 * anchor. Then, for each tick value that lies one major unit from its neighbour, it draws a
 * formatted label and a major tick. Last, it draws minor ticks along the whole span.
 * PlaceDataLabels drives this, calling DrawLabelLine once per kept tick and DrawLabelSpan once at
 * the end; both helpers choose tick sides the same way from the anchor X and the plot area width.
 */
using System;
using System.Collections;
using System.Drawing;
using Spire.Presentation.Collections;
using Spire.Presentation.Converter.Cells.Charts.Interface.Enums;

internal partial struct ChartLabelLayout3
{
    internal static void PlaceDataLabels(RenderContext3 context, ValueAxis axis)
    {
        // Nothing is drawn, not even the axis line, when the chart format reports deleted.
        if (axis.GetChart().GetChartFormat().IsDeleted())
        {
            return;
        }

        ChartModel2 chart = axis.GetChart();
        ChartType_Chart chartType = chart.GetChartType();
        ChartAxis3 plotArea = chart.GetPlotArea();
        PointF origin = ChartLayout3.GetLabelAnchor(chart);
        // The line goes upward from the anchor by the plot height, since screen Y grows downward.
        PenFactory.DrawLine(context, origin.X, origin.Y, origin.X, origin.Y - plotArea.GetHeight(), axis.GetLineFormat());

        TextStyle2 textStyle = axis.GetTextStyle();
        ChartSeries2 series = chart.GetSeries().GetAt(0);
        DataPoint2 point = series.GetPoints().GetAt(0);
        // Format and link flag come from the first point of the first series; with no point they
        // stay null and false, and series formatting is never chosen.
        string numberFormat = point != null ? point.GetNumberFormat() : null;
        bool formatLinked = point != null && point.IsFormatLinked();
        bool useSeriesFormat = false;
        if (textStyle.IsLinkedToSource() && point != null)
        {
            useSeriesFormat = true;
        }

        float labelX = 0f;
        TextAlignment alignment = TextAlignment.Right;
        float tickLength = GetMajorTickLength(axis.GetTextStyle().GetFont().Size);
        // An anchor beyond the plot width puts labels left-aligned, starting one tick length right
        // of the axis; otherwise they end one tick length left of it. E.g. origin.X 40, LabelWidth
        // 30, tick length 5 gives labelX 5.
        if (origin.X > chart.GetPlotArea().GetWidth())
        {
            alignment = TextAlignment.Left;
            labelX = origin.X;
            labelX += tickLength;
        }
        else
        {
            labelX = origin.X - axis.LabelWidth;
            labelX -= tickLength;
        }

        ArrayList values = axis.TickValues;
        // On a logarithmic axis the bounds and major unit are taken as log10, and the loop's
        // spacing test and vertical position use them in that form.
        double maximum = axis.IsLogarithmic() ? MathUtil.Log10(axis.GetMaximum()) : axis.GetMaximum();
        double minimum = axis.IsLogarithmic() ? MathUtil.Log10(axis.GetMinimum()) : axis.GetMinimum();
        double majorUnit = axis.IsLogarithmic() ? MathUtil.Log10(axis.GetMajorUnit()) : axis.GetMajorUnit();

        for (int index = 0; index < axis.TickValues.Count; index++)
        {
            double value = (double)axis.TickValues[index];
            double scaled = axis.IsLogarithmic() ? MathUtil.ToLogScale(value) : value;

            // A tick is kept only if its distance to a neighbour equals the major unit exactly.
            // Indexes 0 and 1 check the next value, later ones the previous. E.g. ticks 0, 10, 25
            // with unit 10: index 0 passes, index 1 fails against 25, and index 2 fails against
            // 10.
            if (index - 1 <= 0)
            {
                if (index + 1 < values.Count
                    && Math.Abs(MathUtil.Subtract(value, (double)values[index + 1])) != majorUnit)
                {
                    continue;
                }
            }
            else if (Math.Abs(MathUtil.Subtract(value, (double)values[index - 1])) != majorUnit)
            {
                continue;
            }

            // Y is the tick's fraction of the range times the plot height. E.g. 25 in 0..100 with
            // height 200 gives 50, placed 50 above the anchor, or 50 below the top edge when
            // reversed.
            float labelY = (float)((value - minimum) / (maximum - minimum) * chart.GetPlotArea().GetHeight());
            if (axis.IsReversed())
            {
                labelY = origin.Y - plotArea.GetHeight() + labelY;
            }
            else
            {
                labelY = origin.Y - labelY;
            }

            if (axis.GetLabelKind() != ChartKind.None)
            {
                if (ChartLayoutHelper.IsPercentStacked(chartType))
                {
                    // Percent-stacked values are divided by 100, and numberFormat is replaced for
                    // this and all later ticks.
                    scaled /= 100d;
                    numberFormat = TextLineFormatCollection.b("", 1);
                }

                string text = "";
                if (!axis.IsLogarithmic())
                {
                    // Non-log values are multiplied by 10 to the display unit's integer power
                    // before formatting.
                    scaled = scaled * Math.Pow(10d, (int)axis.GetDisplayUnit().GetPower());
                }

                Color color = textStyle.GetColor();
                // With source linking and a point present, the text and colour follow the point's
                // format; otherwise the axis formats the text and the text style's format sets the
                // colour.
                if (useSeriesFormat)
                {
                    text = TableCellPainter.FormatValue(scaled, numberFormat, formatLinked);
                    color = TableCellPainter.ParseColorValue(scaled, numberFormat, color);
                }
                else
                {
                    text = FormatAxisValue(axis, scaled);
                    color = TableCellPainter.ParseColorValue(scaled, textStyle.GetNumberFormat(), color);
                }

                // The box is centred vertically on the tick and rounded to whole pixels.
                RectangleF bounds = new RectangleF(labelX, labelY - axis.LabelHeight / 2f, axis.LabelWidth, axis.LabelHeight);
                DrawLabel(context, Rectangle.Round(bounds), text, textStyle.GetRotation(), textStyle.GetFont(), color, alignment, TextAlignment.Middle);
            }

            // The major tick is drawn even when labels are off.
            DrawLabelLine(context, axis, origin.X, labelY);
        }

        // Minor ticks are drawn once over the full axis after all labels.
        DrawLabelSpan(context, axis, origin.X, origin.Y - plotArea.GetHeight(), origin.Y);
    }

    private static void DrawLabelLine(RenderContext3 context, ValueAxis axis, float x, float y)
    {
        // Returns without drawing when there is no major tick mark or the axis line is hidden.
        if (axis.GetMajorTickMark() == FillKind3.None)
        {
            return;
        }
        if (!axis.GetLineFormat().IsVisible())
        {
            return;
        }

        ChartModel2 chart = axis.GetChart();
        chart.GetPlotArea();
        bool drawRight = false;
        bool drawLeft = false;
        // Cross draws both sides. Inside draws right and Outside draws left, each mirrored when x
        // lies beyond the plot width. Any other kind leaves both flags false, so nothing is drawn.
        switch (axis.GetMajorTickMark())
        {
            case FillKind3.Cross:
                drawRight = true;
                drawLeft = true;
                break;
            case FillKind3.Inside:
                drawRight = true;
                if (x > chart.GetPlotArea().GetWidth())
                {
                    drawRight = false;
                    drawLeft = true;
                }
                break;
            case FillKind3.Outside:
                drawLeft = true;
                if (x > chart.GetPlotArea().GetWidth())
                {
                    drawLeft = false;
                    drawRight = true;
                }
                break;
        }

        float length = GetMajorTickLength(axis.GetTextStyle().GetFont().Size);
        if (drawRight)
        {
            PenFactory.DrawLine(context, x, y, x + length, y, axis.GetLineFormat());
        }
        if (drawLeft)
        {
            PenFactory.DrawLine(context, x - length, y, x, y, axis.GetLineFormat());
        }
    }

    /// <summary>
    /// Draws minor ticks across the span at minor-unit spacing, using the same side rules as the
    /// major ticks.
    /// </summary>
    private static void DrawLabelSpan(RenderContext3 context, ValueAxis axis, float x, float top, float bottom)
    {
        if (axis.GetMinorTickMark() == FillKind3.None)
        {
            return;
        }
        if (!axis.GetLineFormat().IsVisible())
        {
            return;
        }

        ChartModel2 chart = axis.GetChart();
        chart.GetPlotArea();
        bool drawRight = false;
        bool drawLeft = false;
        switch (axis.GetMinorTickMark())
        {
            case FillKind3.Cross:
                drawRight = true;
                drawLeft = true;
                break;
            case FillKind3.Inside:
                drawRight = true;
                if (x > chart.GetPlotArea().GetWidth())
                {
                    drawRight = false;
                    drawLeft = true;
                }
                break;
            case FillKind3.Outside:
                drawLeft = true;
                if (x > chart.GetPlotArea().GetWidth())
                {
                    drawLeft = false;
                    drawRight = true;
                }
                break;
        }

        // The step is the minor unit's share of the raw range, in pixels; e.g. unit 5 over 0..100
        // on a 200-pixel span gives 10. Ticks move up from the bottom, or down from the top when
        // reversed.
        float step = (float)(axis.GetMinorUnit() / (axis.GetMaximum() - axis.GetMinimum()) * (bottom - top));
        float start;
        if (axis.IsReversed())
        {
            start = top;
        }
        else
        {
            start = bottom;
            step = -step;
        }

        float position = start;
        float length = GetMinorTickLength(axis.GetTextStyle().GetFont().Size);
        // The first tick at the start is always drawn; the loop stops on a zero step or once the
        // position leaves top..bottom.
        do
        {
            if (drawRight)
            {
                PenFactory.DrawLine(context, x, position, x + length, position, axis.GetLineFormat());
            }
            if (drawLeft)
            {
                PenFactory.DrawLine(context, x - length, position, x, position, axis.GetLineFormat());
            }
            position += step;
        }
        while (step != 0f && top <= position && position <= bottom);
    }
}
