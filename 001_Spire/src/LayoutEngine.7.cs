/*
 * Draws the text labels of a numeric axis, either spread along a horizontal line or placed around
 * a circle. PlaceLabels draws a line at the baseline, keeps only axis values that sit one major
 * unit from a neighbour, maps each to an x position across the bounds, and draws its label and a
 * tick through DrawTopBorder. PlaceRadialLabels gives each inner node of the node list one label
 * on a circle just outside the bounds, shifting each label by its measured size so it sits clear
 * of the circle. Both choose between the series' or entries' number format and the axis's own
 * format, and both draw through DrawRotatedText.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct LayoutEngine
{
    /// <summary>
    /// Labels are drawn left to right, or right to left when the axis is reversed, with one text
    /// box and one tick per major value. The unit label's position is set here and then registered
    /// with the render cache at the end.
    /// </summary>
    internal static void PlaceLabels(RenderContext context, AxisRange axis, bool alongEdge, float baseline, Rectangle bounds, ChartSeries2 series)
    {
        // Nothing at all is drawn, not even the baseline, when GeometryHelper.CheckRectangleSize
        // reports true for the bounds.
        if (GeometryHelper.CheckRectangleSize(bounds))
        {
            return;
        }

        StrokeDrawing.DrawSegment(context, bounds.X, baseline, bounds.Right, baseline, axis.GetLineStyle());
        ShapeController unitLabel = axis.GetDisplayUnitLabel();
        float top = 0f;
        // The gap between the labels and the edge or baseline they hang from.
        float offset = axis.GetTextFormat().GetAlphaLevel();

        // Position 1 puts labels under the bounds with the unit label below them, and position 2
        // puts them above with the unit label above them. For any other position, top stays 0 and
        // the unit label's Y is left unchanged.
        if (axis.Position == 1)
        {
            top = bounds.Bottom + offset;
            unitLabel.GetEngine().Bounds.Y = (int)(top + axis.LabelHeight);
        }
        else if (axis.Position == 2)
        {
            top = bounds.Y - offset - axis.LabelHeight;
            unitLabel.GetEngine().Bounds.Y = (int)top - unitLabel.GetEngine().Bounds.Height;
        }
        else if (axis.Position == 3)
        {
            // For position 3, labels hang from the baseline: above it when alongEdge is true,
            // below it otherwise.
            if (alongEdge)
            {
                top = baseline - offset - axis.LabelHeight;
                unitLabel.GetEngine().Bounds.Y = (int)top - unitLabel.GetEngine().Bounds.Height;
            }
            else
            {
                top = baseline + offset;
                unitLabel.GetEngine().Bounds.Y = (int)(top + axis.LabelHeight);
            }
        }

        // The unit label is right-aligned with the right edge of the bounds.
        unitLabel.GetEngine().Bounds.X = bounds.Right - unitLabel.GetEngine().Bounds.Width;
        TextFormat format = axis.GetTextFormat();
        DataPoint firstPoint = series.Values2().GetItem(0);
        string numberFormat = firstPoint != null ? firstPoint.GetNumberFormat() : null;
        bool formatLinked = firstPoint != null && firstPoint.IsFormatLinked();
        // The first data point's format is used only when the axis text format is linked to the
        // source and the series has a first point. Otherwise FormatCellValue and the axis caption
        // format are used.
        bool useSourceFormat = false;
        if (format.IsLinkedToSource() && firstPoint != null)
        {
            useSourceFormat = true;
        }

        ArrayList values = axis.Values;
        // On a logarithmic axis the limits and major unit are compared in log10 space, so the
        // stored values are treated as already in log space and turned back with PowerOfTen only
        // for display.
        double maximum = axis.IsLogarithmic() ? GeometryHelper.ComputeLog10(axis.GetMaximum()) : axis.GetMaximum();
        double minimum = axis.IsLogarithmic() ? GeometryHelper.ComputeLog10(axis.GetMinimum()) : axis.GetMinimum();
        double majorUnit = axis.IsLogarithmic() ? GeometryHelper.ComputeLog10(axis.GetMajorUnit()) : axis.GetMajorUnit();

        if (axis.IsReversed())
        {
            // A reversed axis runs from the last value down, and its x formula puts the maximum at
            // the left edge.
            for (int index = values.Count - 1; index >= 0; index--)
            {
                double value = (double)values[index];
                double displayValue = axis.IsLogarithmic() ? GeometryHelper.PowerOfTen(value) : value;

                bool isMajor;
                // Values at index 0 or 1 are checked against the next value, and every later value
                // against the previous one. A lone value counts as major. The test is exact
                // equality, so with values 0, 5, 10 and a major unit of 5, all three pass.
                if (index - 1 <= 0)
                {
                    isMajor = index + 1 >= values.Count
                        || Math.Abs(GeometryHelper.RoundedDifference(value, (double)values[index + 1])) == majorUnit;
                }
                else
                {
                    isMajor = Math.Abs(GeometryHelper.RoundedDifference(value, (double)values[index - 1])) == majorUnit;
                }
                if (!isMajor)
                {
                    continue;
                }

                // Example: X 10, width 200, minimum 0, maximum 100 and value 25 give (100 - 25) /
                // 100 * 200 + 10 = 160, compared with 60 on a normal axis.
                float x = (float)(bounds.X + (maximum - value) / (maximum - minimum) * bounds.Width);
                // Position 0 draws no text, but the tick below is still drawn.
                if (axis.Position != 0)
                {
                    string text;
                    Color color = format.ForeColor();
                    if (!axis.IsLogarithmic())
                    {
                        // Non-logarithmic values are scaled by ten to the power of the unit
                        // label's status. For example, a status of 3 turns 2 into 2000.
                        displayValue = displayValue * Math.Pow(10d, (int)axis.GetDisplayUnitLabel().GetStatus());
                    }
                    if (useSourceFormat)
                    {
                        text = TextLayoutHelper.FormatValue(displayValue, numberFormat, formatLinked);
                        color = TextLayoutHelper.ParseColorOrDefault(displayValue, numberFormat, color);
                    }
                    else
                    {
                        text = FormatCellValue(axis, displayValue);
                        color = TextLayoutHelper.ParseColorOrDefault(displayValue, format.Caption(), color);
                    }
                    // The label box is LabelWidth wide and centred horizontally on the value's x.
                    RectangleF labelBounds = new RectangleF(x - axis.LabelWidth / 2f, top, axis.LabelWidth, axis.LabelHeight);
                    DrawRotatedText(context, Rectangle.Round(labelBounds), text, format.GetRotation(), format.GetDefaultSpacing(), color, TextAlignment.Center, TextAlignment.Center);
                }
                // The tick is drawn for every major value, whatever the position.
                DrawTopBorder(context, axis, alongEdge, x, baseline, bounds);
            }
        }
        else
        {
            for (int index = 0; index < values.Count; index++)
            {
                double value = (double)values[index];
                double displayValue = axis.IsLogarithmic() ? GeometryHelper.PowerOfTen(value) : value;

                bool isMajor;
                if (index - 1 <= 0)
                {
                    isMajor = index + 1 >= values.Count
                        || Math.Abs(GeometryHelper.RoundedDifference(value, (double)values[index + 1])) == majorUnit;
                }
                else
                {
                    isMajor = Math.Abs(GeometryHelper.RoundedDifference(value, (double)values[index - 1])) == majorUnit;
                }
                if (!isMajor)
                {
                    continue;
                }

                // Same mapping as the reversed loop, but measured from the minimum, so the minimum
                // lands at bounds.X and the maximum at bounds.Right.
                float x = (float)(bounds.X + (value - minimum) / (maximum - minimum) * bounds.Width);
                if (axis.Position != 0)
                {
                    string text;
                    Color color = format.ForeColor();
                    if (!axis.IsLogarithmic())
                    {
                        displayValue = displayValue * Math.Pow(10d, (int)axis.GetDisplayUnitLabel().GetStatus());
                    }
                    if (useSourceFormat)
                    {
                        text = TextLayoutHelper.FormatValue(displayValue, numberFormat, formatLinked);
                        color = TextLayoutHelper.ParseColorOrDefault(displayValue, numberFormat, color);
                    }
                    else
                    {
                        text = FormatCellValue(axis, displayValue);
                        color = TextLayoutHelper.ParseColorOrDefault(displayValue, format.Caption(), color);
                    }
                    RectangleF labelBounds = new RectangleF(x - axis.LabelWidth / 2f, top, axis.LabelWidth, axis.LabelHeight);
                    DrawRotatedText(context, Rectangle.Round(labelBounds), text, format.GetRotation(), format.GetDefaultSpacing(), color, TextAlignment.Center, TextAlignment.Center);
                }
                DrawTopBorder(context, axis, alongEdge, x, baseline, bounds);
            }
        }

        // When there are no values, both loops are skipped, but the baseline and this final
        // drawing still happen.
        DrawNode(context, axis, alongEdge, baseline, (float)bounds.X, (float)bounds.Right, bounds);
        RenderCache.Register(axis.GetChartData(), unitLabel);
    }

    /// <summary>
    /// The first label is at the top of the circle, and the rest follow at equal angles in
    /// decreasing angle order. Each label's measured size decides how it is anchored to its point
    /// on the circle.
    /// </summary>
    internal static void PlaceRadialLabels(RenderContext context, NodeList nodeList, AxisRange axis, Rectangle bounds)
    {
        if (GeometryHelper.CheckRectangleSize(bounds))
        {
            return;
        }
        // An axis whose quad kind is None gets no radial labels.
        if (axis.GetQuadKind() == QuadKind.None)
        {
            return;
        }

        ChartModel2 chartData = axis.GetChartData();
        TextFormat format = axis.GetTextFormat();
        nodeList.FindFirstByKind(0);

        ArrayList entries;
        // Per-label number formats come from the node list's links when the label source kind is
        // nonzero, and from its nodes otherwise.
        if (axis.GetLabelSourceKind() != 0)
        {
            entries = chartData.GetNodeList().GetLinks();
            chartData.GetNodeList().GetSpans();
        }
        else
        {
            entries = chartData.GetNodeList().GetNodes();
            chartData.GetNodeList().GetGroups();
        }

        float offset = axis.GetTextFormat().GetAlphaLevel();
        // One label per inner node, so each label takes a 360 / count degree slice. With 4 nodes,
        // labels sit at 90, 0, -90 and -180 degrees.
        int count = ListHelper.CountItems((IList)nodeList.GetInnerNodes());
        double step = 2d * Math.PI / count;
        double centerX = bounds.X + bounds.Width / 2d;
        double centerY = bounds.Y + bounds.Height / 2d;
        // The angle starts one step past 90 degrees because the loop subtracts the step before
        // using it.
        double angle = Math.PI / 2d + step;
        // Integer division halves the width, so an odd width loses half a pixel.
        double radius = bounds.Width / 2;

        for (int index = 0; index < count; index++)
        {
            angle -= step;
            string text;
            Color color = format.ForeColor();
            SizeF maxSize = new SizeF(axis.LabelWidth, axis.LabelHeight);

            if (format.IsLinkedToSource() && entries.Count > 0)
            {
                // Entries past the end of the list get an empty format and are treated as not
                // linked.
                string numberFormat = index < entries.Count ? ((LabelEntry)entries[index]).GetNumberFormat() : "";
                bool formatLinked = index < entries.Count && ((LabelEntry)entries[index]).IsFormatLinked();
                text = TextLayoutHelper.FormatValue(axis.Values[index], numberFormat, formatLinked);
                color = TextLayoutHelper.ParseColorOrDefault(axis.Values[index], numberFormat, color);
            }
            else
            {
                text = FormatCellValue(axis, axis.Values[index]);
                color = TextLayoutHelper.ParseColorOrDefault(axis.Values[index], format.Caption(), color);
            }

            Font font = format.GetDefaultSpacing();
            int rotation = format.GetRotation();
            // The text is measured after rotation, and that size is used both to shift the label
            // off the circle and as the drawn box.
            Size size = TextMeasurer.MeasureRotatedText(axis.GetChartData().GetRenderContext(), text, rotation, font, maxSize, TextAlignment.Center, TextAlignment.Center);
            double x = (radius + offset) * Math.Cos(angle);
            double y = (radius + offset) * Math.Sin(angle);
            // Degrees run from 90 downward, staying above -270, so the ranges below cover the
            // whole circle.
            double degrees = angle / Math.PI * 180d;

            // Along the bottom, the horizontal shift slides linearly from 0 at -45 to -width at
            // -135, so the label is centred at -90. The top two ranges centre the label at 90 and
            // -270 the same way. The first matching branch wins at shared bounds.
            if (degrees >= -135d && degrees <= -45d)
            {
                x = (float)(x + (degrees + 45d) * size.Width / 90d);
            }
            else if (degrees <= -225d && degrees >= -270d)
            {
                x = (float)(x - (degrees + 315d) * size.Width / 90d);
            }
            else if (degrees <= 90d && degrees >= 45d)
            {
                x = (float)(x - (degrees - 45d) * size.Width / 90d);
            }
            else if (degrees <= -135d && degrees >= -225d)
            {
                // On the left side the label's right edge touches the circle point. On the right
                // side, between -45 and 45, its left edge does.
                x -= size.Width;
            }

            // On the left and right sides, the vertical shift moves from 0 to a full height, which
            // centres the label vertically at -180 and at 0.
            if (degrees >= -225d && degrees <= -135d)
            {
                y = (float)(y - (degrees + 135d) * size.Height / 90d);
            }
            else if (degrees >= -45d && degrees <= 45d)
            {
                y = (float)(y + (degrees + 45d) * size.Height / 90d);
            }
            else if ((degrees <= -225d && degrees >= -270d) || (degrees <= 90d && degrees >= 45d))
            {
                // Near the top, a full height is added so the label's bottom edge rests on the
                // circle point. Along the bottom, no shift is applied, so the label hangs below
                // the point.
                y += size.Height;
            }

            x = centerX + x;
            // The y value is subtracted because screen y grows downward while the circle maths
            // treats positive y as up.
            y = centerY - y;
            Rectangle labelBounds = new Rectangle((int)x, (int)y, size.Width, size.Height);
            DrawRotatedText(context, labelBounds, text, rotation, font, color, TextAlignment.Center, TextAlignment.Center);
        }
    }
}
