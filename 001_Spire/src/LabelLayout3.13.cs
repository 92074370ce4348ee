/*
 * Draws a vertical value axis for a chart: the axis line, a text label for each major tick, a
 * major tick mark beside each of those labels, and a run of minor tick marks along the whole axis.
 * DrawDataLabels works out the origin, the label side and the number formatting once. It then
 * walks the axis tick values, maps each major one to a y position and calls DrawConnector for its
 * mark. After the loop it calls DrawWrappedConnector for the minor marks. Both tick helpers choose
 * the side of the axis line from the tick mark mode and from whether the axis lies right of the
 * scale's horizontal center.
 */
using Spire.Presentation;

internal partial struct LabelLayout3
{
    internal static void DrawDataLabels(RenderContext2 context, ValueAxis axis)
    {
        // When the plot area is hidden nothing is drawn, not even the axis line.
        if (axis.GetDataSource().GetPlotArea().IsHidden())
        {
            return;
        }

        ChartModel2 dataSource = axis.GetDataSource();
        Spire.Presentation.Converter.Cells.Charts.Interface.Enums.ChartType_Chart chartType = dataSource.GetChartType();
        AxisScale2 scale = dataSource.GetScale();
        System.Drawing.PointF origin = GeometryHelper2.GetAxisOrigin(dataSource);
        // The axis line runs upward from the origin by the scale height, because screen y grows
        // downward.
        LineDrawer.DrawLine(context, origin.X, origin.Y, origin.X, origin.Y - scale.GetHeight(), axis.GetLineFormat());
        TextFormat textFormat = axis.GetTextFormat();
        // Only the first data point of the first series supplies the number format used when the
        // axis text is linked to its source.
        ChartSeries2 series = dataSource.GetSeries().GetItem(0);
        DataPoint2 point = series.GetDataPoints().GetItem(0);
        string pointFormat = point != null ? point.GetNumberFormat() : null;
        bool pointFormatLinked = point != null && point.IsFormatLinked();
        bool useSourceFormat = false;
        if (textFormat.IsSourceLinked() && point != null)
        {
            useSourceFormat = true;
        }

        float labelX = 0f;
        Alignment alignment = Alignment.Right;
        float gap = ScaleTo40Percent(axis.GetTextFormat().GetFont().Size);
        // An axis right of center gets left-aligned labels that start a font-based gap to its
        // right; otherwise labels are right-aligned and end the same gap to its left, so labels
        // sit on the side of the axis away from the center.
        if (origin.X > dataSource.GetScale().GetCenterX())
        {
            alignment = Alignment.Left;
            labelX = origin.X;
            labelX += gap;
        }
        else
        {
            labelX = origin.X - axis.LabelWidth;
            labelX -= gap;
        }

        System.Collections.ArrayList values = axis.TickValues;
        // On a logarithmic axis the range and major unit are turned into base-10 logarithms, so
        // they match tick values held in log space, and Pow10 turns each tick back into the value
        // shown on its label.
        double max = axis.IsLogarithmic() ? MathUtil.Log10(axis.GetMaximum()) : axis.GetMaximum();
        double min = axis.IsLogarithmic() ? MathUtil.Log10(axis.GetMinimum()) : axis.GetMinimum();
        double majorUnit = axis.IsLogarithmic() ? MathUtil.Log10(axis.GetMajorUnit()) : axis.GetMajorUnit();

        for (int index = 0; index < axis.TickValues.Count; index++)
        {
            double value = (double)axis.TickValues[index];
            double labelValue = axis.IsLogarithmic() ? MathUtil.Pow10(value) : value;

            bool isMajor;
            // Ticks at index 0 and 1 are compared with the following tick, and a tick with no
            // follower counts as major; later ticks are compared with the preceding one. A tick is
            // major only when the gap equals the major unit exactly, and a non-major tick gets
            // neither a label nor a major tick mark.
            if (index - 1 <= 0)
            {
                isMajor = index + 1 >= values.Count
                    || System.Math.Abs(MathUtil.Subtract(value, (double)values[index + 1])) == majorUnit;
            }
            else
            {
                isMajor = System.Math.Abs(MathUtil.Subtract(value, (double)values[index - 1])) == majorUnit;
            }
            if (!isMajor)
            {
                continue;
            }

            // Example: min 0, max 100, value 25 and height 200 give 50. Normally the label sits 50
            // above the origin; on a reversed axis it sits 50 below the top of the axis.
            float labelY = (float)((value - min) / (max - min) * dataSource.GetScale().GetHeight());
            if (axis.IsReversed())
            {
                labelY = origin.Y - scale.GetHeight() + labelY;
            }
            else
            {
                labelY = origin.Y - labelY;
            }

            if (axis.GetLabelOrientation() != Orientation.None)
            {
                // Percent charts divide the value by 100 and clear the point format; pointFormat
                // is declared before the loop, so it stays cleared for every later tick.
                if (ListHelper.IsPercentChart(chartType))
                {
                    labelValue /= 100d;
                    pointFormat = "";
                }

                if (!axis.IsLogarithmic())
                {
                    // Display units scale values on a non-log axis by a whole power of ten; for
                    // example, power 3 turns 2.5 into 2500.
                    labelValue = labelValue * System.Math.Pow(10d, (int)axis.GetDisplayUnit().GetPower());
                }

                string text;
                System.Drawing.Color color = textFormat.GetColor();
                if (useSourceFormat)
                {
                    text = TextFormatter2.Format((object)labelValue, pointFormat, pointFormatLinked);
                    color = TextFormatter2.Format((object)labelValue, pointFormat, color);
                }
                else
                {
                    text = FormatTickValue(axis, (object)labelValue);
                    color = TextFormatter2.Format((object)labelValue, textFormat.GetNumberFormat(), color);
                }

                // The label box is centered vertically on the tick y and rounded to integer
                // coordinates before the text is drawn.
                System.Drawing.RectangleF rect = new System.Drawing.RectangleF(labelX, labelY - axis.LabelHeight / 2f, axis.LabelWidth, axis.LabelHeight);
                DrawRotatedText(context, System.Drawing.Rectangle.Round(rect), text, textFormat.GetRotation(), textFormat.GetFont(), color, alignment, Alignment.Middle);
            }

            // The major tick mark is drawn even when the orientation is None and the label is
            // skipped.
            DrawConnector(context, axis, origin.X, labelY);
        }

        // Minor marks span the full axis, from its top down to the origin, independently of the
        // major ticks.
        DrawWrappedConnector(context, axis, origin.X, origin.Y - scale.GetHeight(), origin.Y);
    }

    private static void DrawConnector(RenderContext2 context, ValueAxis axis, float x, float y)
    {
        // No mark is drawn when the major tick mark mode is None or the axis line is not visible.
        if (axis.GetMajorTickMark() == LayoutMode.None)
        {
            return;
        }
        if (!axis.GetLineFormat().IsVisible())
        {
            return;
        }

        ChartModel2 dataSource = axis.GetDataSource();
        dataSource.GetScale();
        bool drawRight = false;
        bool drawLeft = false;
        // Cross puts marks on both sides, Inside puts them on the side facing the scale center,
        // and Outside puts them on the side away from it; any other mode draws nothing.
        switch (axis.GetMajorTickMark())
        {
            case LayoutMode.Cross:
                drawRight = true;
                drawLeft = true;
                break;
            case LayoutMode.Inside:
                drawRight = true;
                if (x > dataSource.GetScale().GetCenterX())
                {
                    drawRight = false;
                    drawLeft = true;
                }
                break;
            case LayoutMode.Outside:
                drawLeft = true;
                if (x > dataSource.GetScale().GetCenterX())
                {
                    drawLeft = false;
                    drawRight = true;
                }
                break;
        }

        // Major marks take the same font-based length as the label gap.
        float length = ScaleTo40Percent(axis.GetTextFormat().GetFont().Size);
        if (drawRight)
        {
            LineDrawer.DrawLine(context, x, y, x + length, y, axis.GetLineFormat());
        }
        if (drawLeft)
        {
            LineDrawer.DrawLine(context, x - length, y, x, y, axis.GetLineFormat());
        }
    }

    private static void DrawWrappedConnector(RenderContext2 context, ValueAxis axis, float x, float top, float bottom)
    {
        if (axis.GetMinorTickMark() == LayoutMode.None)
        {
            return;
        }
        if (!axis.GetLineFormat().IsVisible())
        {
            return;
        }

        ChartModel2 dataSource = axis.GetDataSource();
        dataSource.GetScale();
        bool drawRight = false;
        bool drawLeft = false;
        switch (axis.GetMinorTickMark())
        {
            case LayoutMode.Cross:
                drawRight = true;
                drawLeft = true;
                break;
            case LayoutMode.Inside:
                drawRight = true;
                if (x > dataSource.GetScale().GetCenterX())
                {
                    drawRight = false;
                    drawLeft = true;
                }
                break;
            case LayoutMode.Outside:
                drawLeft = true;
                if (x > dataSource.GetScale().GetCenterX())
                {
                    drawLeft = false;
                    drawRight = true;
                }
                break;
        }

        // The step is the minor unit's share of the axis height; for example, min 0, max 10, minor
        // unit 2 and height 100 give 20. It uses the raw axis minimum, maximum and minor unit, not
        // their logarithms.
        float step = (float)(axis.GetMinorUnit() / (axis.GetMaximum() - axis.GetMinimum()) * (bottom - top));
        float start;
        // A reversed axis starts at the top and moves down; otherwise marks start at the bottom
        // and the step is negated so they move upward.
        if (axis.IsReversed())
        {
            start = top;
        }
        else
        {
            start = bottom;
            step = -step;
        }

        float y = start;
        float length = ScaleTo28Percent(axis.GetTextFormat().GetFont().Size);
        // The do-while always draws at least the first mark and stops when the step is zero or y
        // leaves the top-to-bottom range; in the example it draws six marks, 20 apart.
        do
        {
            if (drawRight)
            {
                LineDrawer.DrawLine(context, x, y, x + length, y, axis.GetLineFormat());
            }
            if (drawLeft)
            {
                LineDrawer.DrawLine(context, x - length, y, x, y, axis.GetLineFormat());
            }
            y += step;
        }
        while (step != 0f && top <= y && y <= bottom);
    }
}
