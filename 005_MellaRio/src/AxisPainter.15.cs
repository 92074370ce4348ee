/*
 * Draws a vertical value axis: the axis line, a label and major tick mark at each tick that sits
 * one major unit from its neighbour, and then minor tick marks across the whole axis height. Tick
 * values come from the axis, are mapped to y positions between the plot bottom and top, and are
 * formatted with either the first data cell's number format or the axis's own format. The label
 * side, the label alignment and the tick direction all depend on whether the axis origin lies
 * right or left of the plot centre.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct AxisPainter
{
    internal static void PaintCellText(RenderContext3 context, AxisRange axis)
    {
        // Nothing is drawn when the layout is empty, not even the axis line.
        if (axis.GetMetrics().GetLayout().IsEmpty())
        {
            return;
        }

        TextMetrics metrics = axis.GetMetrics();
        TokenKind3 chartType = metrics.GetChartType();
        FontMetrics bounds = metrics.GetBounds();
        PointF origin = CurveGeometry.GetAxisOrigin(metrics);
        axis.GetAxisLine().DrawLine(origin.X, origin.Y, origin.X, origin.Y - bounds.GetHeight());
        LabelStyle labelStyle = axis.GetLabelStyle();
        CellFormat4 series = metrics.GetSeriesList().Get(0);
        CellStyle firstCell = series.GetDataCells().Get(0);
        // Only the first cell of the first series supplies the source format; without it, the
        // label style's source-linked setting is ignored.
        string numberFormat = firstCell != null ? firstCell.GetNumberFormat() : "";
        bool isLinked = firstCell != null && firstCell.IsLinked();
        bool useSourceFormat = labelStyle.IsSourceLinked() && firstCell != null;

        float labelX = 0f;
        TextAlignment alignment = TextAlignment.Far;
        // An axis right of the plot centre puts labels to its right, near-aligned, just past the
        // major tick length; otherwise the label box ends one tick length left of the axis.
        if (origin.X > metrics.GetBounds().GetCenterX())
        {
            alignment = TextAlignment.Near;
            labelX = origin.X;
            labelX += axis.GetMajorTickLength();
        }
        else
        {
            labelX = origin.X - axis.LabelWidth;
            labelX -= axis.GetMajorTickLength();
        }

        ArrayList values = axis.TickValues;
        // On a log scale the range and unit are converted into log space so they match the tick
        // values used for positioning.
        double maximum = axis.IsLogScale() ? axis.ToLogValue(axis.GetMaximum()) : axis.GetMaximum();
        double minimum = axis.IsLogScale() ? axis.ToLogValue(axis.GetMinimum()) : axis.GetMinimum();
        double majorUnit = axis.IsLogScale() ? axis.ToLogValue(axis.GetMajorUnit()) : axis.GetMajorUnit();

        for (int index = 0; index < axis.TickValues.Count; index++)
        {
            double value = (double)axis.TickValues[index];
            double cellValue = axis.IsLogScale() ? axis.FromLogValue(value) : value;

            bool isMajorStep;
            // Ticks at index 0 and 1 are checked against the following tick, later ones against
            // the preceding tick; a single tick counts as major. The difference must equal the
            // major unit exactly, so other ticks get no label or major mark.
            if (index - 1 <= 0)
            {
                isMajorStep = index + 1 >= values.Count
                    || Math.Abs(MathUtil.Subtract(value, Convert.ToDouble(values[index + 1]))) == majorUnit;
            }
            else
            {
                isMajorStep = Math.Abs(MathUtil.Subtract(value, Convert.ToDouble(values[index - 1]))) == majorUnit;
            }

            if (!isMajorStep)
            {
                continue;
            }

            // Maps the value linearly onto the plot height, for example minimum 0, maximum 100,
            // height 200 and value 25 give 50; with origin.Y 300 that is y 250, or y 150 when the
            // axis is reversed.
            float labelY = (float)((value - minimum) / (maximum - minimum) * metrics.GetBounds().GetHeight());
            if (axis.IsReversed())
            {
                labelY = origin.Y - bounds.GetHeight() + labelY;
            }
            else
            {
                labelY = origin.Y - labelY;
            }

            if (axis.GetLabelPosition() != LayoutMode2.None)
            {
                if (AngleMath.IsPercentType(chartType))
                {
                    // Percent charts store values scaled by 100, so they are divided back before
                    // formatting.
                    cellValue /= 100d;
                    numberFormat = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decode("", 0);
                }

                string text = "";
                double displayValue;
                if (axis.IsLogScale())
                {
                    displayValue = cellValue;
                }
                else
                {
                    // A linear axis scales the label by ten to the display unit's power, so a
                    // scale of 2 turns 0.5 into 50; log-scale labels are left unscaled.
                    displayValue = cellValue * Math.Pow(10d, (int)axis.GetDisplayUnit().GetScale());
                }

                cellValue = displayValue;
                Color color = labelStyle.GetColor();
                if (useSourceFormat)
                {
                    text = TextFormatter2.Format(metrics.GetWorkbook(), (object)cellValue, numberFormat, isLinked);
                    color = TextFormatter2.ResolveColor((object)cellValue, numberFormat, color);
                }
                else
                {
                    text = FormatCellText(axis, (object)cellValue);
                    color = TextFormatter2.ResolveColor((object)cellValue, labelStyle.GetNumberFormat(), color);
                }

                // The label box is centred vertically on the tick's y position.
                RectangleF labelRect = new RectangleF(labelX, labelY - axis.LabelHeight / 2f, axis.LabelWidth, axis.LabelHeight);
                DrawRotatedText(context, Rectangle.Round(labelRect), text, labelStyle.GetRotation(), labelStyle.GetFont(), color, alignment, TextAlignment.Center);
            }

            // The major tick is drawn even when labels are turned off.
            DrawDecoration(context, axis, origin.X, labelY);
        }

        // Minor ticks span from the plot top to the origin, independent of the major tick
        // filtering above.
        DrawDecorationRange(context, axis, origin.X, origin.Y - bounds.GetHeight(), origin.Y);
    }

    /// <summary>
    /// Draws one major tick at (x, y); both the tick mark setting and a visible axis line are
    /// required.
    /// </summary>
    private static void DrawDecoration(RenderContext3 context, AxisRange axis, float x, float y)
    {
        if (axis.GetMajorTickMark() == EdgeKind.None)
        {
            return;
        }

        if (!axis.GetAxisLine().IsVisible())
        {
            return;
        }

        TextMetrics metrics = axis.GetMetrics();
        bool drawRight = false;
        bool drawLeft = false;
        switch (axis.GetMajorTickMark())
        {
            case EdgeKind.Cross:
                drawRight = true;
                drawLeft = true;
                break;

            // Inside and Outside swap direction on an axis right of centre, so the marks point
            // into or out of the plot on either side.
            case EdgeKind.Inside:
                drawRight = true;
                if (x > metrics.GetBounds().GetCenterX())
                {
                    drawRight = false;
                    drawLeft = true;
                }

                break;

            case EdgeKind.None:
                break;

            case EdgeKind.Outside:
                drawLeft = true;
                if (x > metrics.GetBounds().GetCenterX())
                {
                    drawLeft = false;
                    drawRight = true;
                }

                break;
        }

        if (drawRight)
        {
            axis.GetAxisLine().DrawLine(x, y, x + axis.GetMajorTickLength(), y);
        }

        if (drawLeft)
        {
            axis.GetAxisLine().DrawLine(x - axis.GetMajorTickLength(), y, x, y);
        }
    }

    /// <summary>
    /// Walks minor ticks between start and end, drawing them to the side or sides chosen by the
    /// minor tick mark setting.
    /// </summary>
    private static void DrawDecorationRange(RenderContext3 context, AxisRange axis, float x, float start, float end)
    {
        if (axis.GetMinorTickMark() == EdgeKind.None)
        {
            return;
        }

        if (!axis.GetAxisLine().IsVisible())
        {
            return;
        }

        TextMetrics metrics = axis.GetMetrics();
        bool drawRight = false;
        bool drawLeft = false;
        switch (axis.GetMinorTickMark())
        {
            case EdgeKind.Cross:
                drawRight = true;
                drawLeft = true;
                break;

            case EdgeKind.Inside:
                drawRight = true;
                if (x > metrics.GetBounds().GetCenterX())
                {
                    drawRight = false;
                    drawLeft = true;
                }

                break;

            case EdgeKind.None:
                break;

            case EdgeKind.Outside:
                drawLeft = true;
                if (x > metrics.GetBounds().GetCenterX())
                {
                    drawLeft = false;
                    drawRight = true;
                }

                break;
        }

        // Converts the minor unit into pixels, for example unit 5 over a range of 0 to 100 and a
        // span from 100 to 300 gives 10; this uses the raw range, not the log values.
        float step = (float)(axis.GetMinorUnit() / (axis.GetMaximum() - axis.GetMinimum()) * (end - start));
        float position;
        if (axis.IsReversed())
        {
            position = start;
        }
        else
        {
            // A normal axis starts at the bottom and steps upward by a negative step; a reversed
            // axis starts at the top.
            position = end;
            step = -step;
        }

        do
        {
            if (drawRight)
            {
                axis.GetAxisLine().DrawLine(x, position, x + axis.GetMinorTickLength(), position);
            }

            if (drawLeft)
            {
                axis.GetAxisLine().DrawLine(x - axis.GetMinorTickLength(), position, x, position);
            }

            position += step;
        }
        while (step != 0f && start <= position && position <= end);
    }
}
