/*
 * Draws two parts of a chart's value scale: the concentric polygon grid rings of a radar chart,
 * and a vertical axis with its tick labels and tick marks. DrawRadarPolygon takes the scale range
 * either from the scale's fixed settings or from its automatic values, then draws one ring for
 * each major unit and one for each minor unit. DrawCategoryAxis draws the axis line and places the
 * label column and the editor host beside it. It then walks the tick values from top to bottom,
 * skipping any tick that is not one major unit from its neighbour, and formats and draws each
 * label before drawing its tick mark. It closes with a gap segment across the plot height and a
 * call to editor.Restore.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct LabelLayout2
{
    /// <summary>
    /// Each ring is a regular polygon with `sides` vertices, centred in `bounds`, whose radius
    /// grows with the ring's value.
    /// </summary>
    internal static void DrawRadarPolygon(RenderContext2 context, AxisScale scale, Rectangle bounds, int sides)
    {
        if (ShapeGeometry2.IsEmptyRect(bounds))
        {
            return;
        }
        // A full turn divided by the side count gives the angle between vertices: five sides give
        // 72 degrees.
        double step = 6.283185307179586 / sides;
        double centerX = bounds.X + bounds.Width / 2d;
        double centerY = bounds.Y + bounds.Height / 2d;
        double radius = bounds.Width / 2;

        double maximum;
        double minimum;
        double majorUnit;
        double minorUnit;
        // Fixed settings are used only when the chart's scale is fixed and this scale is the
        // chart's value axis; on a logarithmic scale they are first converted to log space so they
        // match the automatic values.
        if (scale.Chart().IsScaleFixed && object.ReferenceEquals(scale, scale.Chart().ValueAxis()))
        {
            maximum = scale.IsLogarithmic() ? scale.ToLogScale(scale.FixedMaximum) : scale.FixedMaximum;
            minimum = scale.IsLogarithmic() ? scale.ToLogScale(scale.FixedMinimum) : scale.FixedMinimum;
            majorUnit = scale.IsLogarithmic() ? scale.ToLogScale(scale.FixedMajorUnit) : scale.FixedMajorUnit;
            minorUnit = scale.IsLogarithmic() ? scale.ToLogScale(scale.FixedMinorUnit) : scale.FixedMinorUnit;
        }
        else
        {
            maximum = scale.AutoMaximum();
            minimum = scale.AutoMinimum();
            majorUnit = scale.AutoMajorUnit();
            minorUnit = scale.AutoMinorUnit();
        }

        if (majorUnit > 0d)
        {
            // The first ring is one unit above the minimum, because a ring at the minimum would
            // have zero radius.
            for (double value = minimum + majorUnit; value <= maximum; value = ShapeGeometry2.AddRounded(value, majorUnit))
            {
                // Value 30 on a 0..50 range with radius 100 gives a ring radius of 60.
                double ringRadius = radius * Math.Abs(value - minimum) / (maximum - minimum);
                // Vertices start at the top (a quarter turn), and subtracting step while the y
                // term is negated moves them clockwise on screen.
                double angle = 1.5707963267948966;
                PointF previous = PointF.Empty;
                for (int k = 0; k < sides; k++)
                {
                    if (scale.MajorGridLines().IsVisible())
                    {
                        PointF current = new PointF((float)(centerX + ringRadius * Math.Cos(angle)), (float)(centerY - ringRadius * Math.Sin(angle)));
                        if (k == 0)
                        {
                            // The first `previous` is seeded at angle + step, which is the ring's
                            // last vertex, so the first segment drawn closes the polygon.
                            previous = new PointF((float)(centerX + ringRadius * Math.Cos(angle + step)), (float)(centerY - ringRadius * Math.Sin(angle + step)));
                        }
                        // Segments of one pixel or less are skipped, and `previous` moves only
                        // when a line is drawn, so the next segment starts from the last vertex
                        // actually drawn.
                        if (Math.Abs(current.X - previous.X) > 1f || Math.Abs(current.Y - previous.Y) > 1f)
                        {
                            scale.MajorGridLines().DrawLine(current, previous);
                            previous = current;
                        }
                    }
                    angle -= step;
                }
            }
        }

        // Minor rings follow the same steps as the major rings, using the minor unit and the minor
        // gridline style.
        if (minorUnit > 0d)
        {
            for (double value = minimum + minorUnit; value <= maximum; value = ShapeGeometry2.AddRounded(value, minorUnit))
            {
                double ringRadius = radius * Math.Abs(value - minimum) / (maximum - minimum);
                double angle = 1.5707963267948966;
                PointF previous = PointF.Empty;
                for (int k = 0; k < sides; k++)
                {
                    if (scale.MinorGridLines().IsVisible())
                    {
                        PointF current = new PointF((float)(centerX + ringRadius * Math.Cos(angle)), (float)(centerY - ringRadius * Math.Sin(angle)));
                        if (k == 0)
                        {
                            previous = new PointF((float)(centerX + ringRadius * Math.Cos(angle + step)), (float)(centerY - ringRadius * Math.Sin(angle + step)));
                        }
                        if (Math.Abs(current.X - previous.X) > 1f || Math.Abs(current.Y - previous.Y) > 1f)
                        {
                            scale.MinorGridLines().DrawLine(current, previous);
                            previous = current;
                        }
                    }
                    angle -= step;
                }
            }
        }
    }

    internal static void DrawCategoryAxis(RenderContext2 context, AxisScale scale, bool mirrored, float axisPosition, Rectangle plotArea, DataSeries series)
    {
        if (ShapeGeometry2.IsEmptyRect(plotArea))
        {
            return;
        }
        ChartModel chart = scale.Chart();
        TokenKind kind = series.Kind();
        LabelStyle labelStyle = scale.TickLabels();
        DataPoint2 firstPoint = series.Points().Get(0);
        // Source-linked formatting uses the first data point's number format; with no points the
        // format is empty and linking stays off.
        string numberFormat = firstPoint != null ? firstPoint.NumberFormat() : "";
        bool formatLinked = firstPoint != null && firstPoint.IsFormatLinked();
        bool useSourceFormat = false;
        if (labelStyle.IsSourceLinked() && firstPoint != null)
        {
            useSourceFormat = true;
        }

        scale.AxisLine().DrawLine(axisPosition, (float)plotArea.Y, axisPosition, (float)plotArea.Bottom);
        CellEditor editor = scale.LabelEditor();
        TextAlignment alignment = TextAlignment.Right;
        float labelX = 0f;
        // Twice the scale's label margin is kept between the labels and the axis and is taken off
        // the label width.
        float margin = 2 * scale.LabelMargin();
        float halfHeight = scale.LabelHeight / 2f;
        // Position 1 puts right-aligned labels to the left of the axis. Position 2 puts
        // left-aligned labels past the plot area's right edge. Position 3 uses the right side when
        // mirrored and the left side otherwise. The editor host is moved just outside the label
        // column on the same side.
        switch (scale.TickLabelPosition)
        {
            case 1:
                labelX = axisPosition - scale.LabelWidth;
                editor.Host().Bounds.X = (int)labelX - editor.Host().Bounds.Width;
                break;
            case 2:
                alignment = TextAlignment.Left;
                labelX = plotArea.Right;
                labelX += margin;
                editor.Host().Bounds.X = (int)(labelX + scale.LabelWidth);
                break;
            case 3:
                if (mirrored)
                {
                    alignment = TextAlignment.Left;
                    labelX = axisPosition;
                    labelX += margin;
                    editor.Host().Bounds.X = (int)(labelX + scale.LabelWidth);
                }
                else
                {
                    labelX = axisPosition - scale.LabelWidth;
                    editor.Host().Bounds.X = (int)labelX - editor.Host().Bounds.Width;
                }
                break;
        }

        editor.Host().Bounds.Y = plotArea.Y;
        ArrayList tickValues = scale.TickValues;
        // The range and major unit are moved into log space on logarithmic scales so that they
        // match the tick values, which are converted back for display.
        double maximum = scale.IsLogarithmic() ? scale.ToLogScale(scale.Maximum()) : scale.Maximum();
        double minimum = scale.IsLogarithmic() ? scale.ToLogScale(scale.Minimum()) : scale.Minimum();
        double majorUnit = scale.IsLogarithmic() ? scale.ToLogScale(scale.MajorUnit()) : scale.MajorUnit();
        double tolerance = 1e-10;
        // A rotation of 1000 is replaced with 0 on the label style before any label is drawn, and
        // this change stays on the style.
        if (labelStyle.Rotation() == 1000)
        {
            labelStyle.SetRotation(0);
        }

        if (scale.IsReversed())
        {
            for (int index = 0; index < tickValues.Count; index++)
            {
                double tickValue = Convert.ToDouble(tickValues[index]);
                double labelValue = scale.IsLogarithmic() ? scale.FromLogScale(tickValue) : tickValue;
                // Indices 0 and 1 are checked against the next tick and later indices against the
                // previous one. A tick is skipped when its gap differs from the major unit by more
                // than the relative tolerance: with unit 10, ticks 20 and 25 give |10 - 5| / 10 =
                // 0.5, so 25 is skipped.
                if (index - 1 <= 0)
                {
                    if (index + 1 < tickValues.Count && Math.Abs(ShapeGeometry2.SubtractRounded(majorUnit, Math.Abs(ShapeGeometry2.SubtractRounded(tickValue, Convert.ToDouble(tickValues[index + 1]))))) / majorUnit > tolerance)
                    {
                        continue;
                    }
                }
                else if (Math.Abs(ShapeGeometry2.SubtractRounded(majorUnit, Math.Abs(ShapeGeometry2.SubtractRounded(tickValue, Convert.ToDouble(tickValues[index - 1]))))) / majorUnit > tolerance)
                {
                    continue;
                }
                // On a reversed scale the minimum is at the top: on a 0..100 range with height
                // 200, tick 25 lands 50 pixels below the plot top.
                float labelY = (float)(plotArea.Y + (tickValue - minimum) / (maximum - minimum) * plotArea.Height);
                // With tick label position 0 no text is drawn, but the tick mark below is still
                // drawn.
                if (scale.TickLabelPosition != 0)
                {
                    // For these series kinds the value is divided by 100 and the number format is
                    // cleared. The cleared format stays in effect for all later ticks.
                    if (AxisLabelLayout.IsIdentifierStart(kind))
                    {
                        labelValue /= 100d;
                        numberFormat = "";
                    }
                    if (!scale.IsLogarithmic())
                    {
                        // On linear scales the value is multiplied by ten raised to the editor
                        // owner's integer value, so an exponent of 3 turns 2 into 2000.
                        labelValue = labelValue * Math.Pow(10d, (int)scale.LabelEditor().Owner());
                    }
                    Color textColor = labelStyle.TextColor();
                    string text;
                    if (useSourceFormat)
                    {
                        text = CellRenderer3.FormatValue(chart.Workbook(), labelValue, numberFormat, formatLinked);
                        // The text colour comes from the same value and format as the text,
                        // starting from the style's own colour.
                        textColor = CellRenderer3.ResolveColor(labelValue, numberFormat, textColor);
                    }
                    else
                    {
                        text = FormatCellValue(scale, labelValue);
                        textColor = CellRenderer3.ResolveColor(labelValue, labelStyle.NumberFormat(), textColor);
                    }
                    RectangleF labelBounds = new RectangleF(labelX, labelY - halfHeight, scale.LabelWidth - margin, scale.LabelHeight);
                    DrawRotatedText(context, Rectangle.Round(labelBounds), text, labelStyle.Rotation(), labelStyle.Font(), textColor, alignment, TextAlignment.Middle);
                }
                ArrangeSegment(context, scale, mirrored, axisPosition, labelY);
            }
        }
        else
        {
            // Without reversal the maximum is at the top and the ticks are walked from the last to
            // the first.
            for (int index = tickValues.Count - 1; index >= 0; index--)
            {
                double tickValue = Convert.ToDouble(tickValues[index]);
                double labelValue = scale.IsLogarithmic() ? scale.FromLogScale(tickValue) : tickValue;
                if (index - 1 <= 0)
                {
                    if (index + 1 < tickValues.Count && Math.Abs(ShapeGeometry2.SubtractRounded(majorUnit, Math.Abs(ShapeGeometry2.SubtractRounded(tickValue, Convert.ToDouble(tickValues[index + 1]))))) / majorUnit > tolerance)
                    {
                        continue;
                    }
                }
                else if (Math.Abs(ShapeGeometry2.SubtractRounded(majorUnit, Math.Abs(ShapeGeometry2.SubtractRounded(tickValue, Convert.ToDouble(tickValues[index - 1]))))) / majorUnit > tolerance)
                {
                    continue;
                }
                // With the same 0..100 range and height 200, tick 25 lands at (100 - 25) / 100 ×
                // 200 = 150 pixels below the plot top.
                float labelY = (float)(plotArea.Y + (maximum - tickValue) / (maximum - minimum) * plotArea.Height);
                if (scale.TickLabelPosition != 0)
                {
                    if (AxisLabelLayout.IsIdentifierStart(kind))
                    {
                        labelValue /= 100d;
                        numberFormat = "";
                    }
                    if (!scale.IsLogarithmic())
                    {
                        labelValue = labelValue * Math.Pow(10d, (int)scale.LabelEditor().Owner());
                    }
                    Color textColor = labelStyle.TextColor();
                    string text;
                    if (useSourceFormat)
                    {
                        text = CellRenderer3.FormatValue(chart.Workbook(), labelValue, numberFormat, formatLinked);
                        textColor = CellRenderer3.ResolveColor(labelValue, numberFormat, textColor);
                    }
                    else
                    {
                        text = FormatCellValue(scale, labelValue);
                        textColor = CellRenderer3.ResolveColor(labelValue, labelStyle.NumberFormat(), textColor);
                    }
                    RectangleF labelBounds = new RectangleF(labelX, labelY - halfHeight, scale.LabelWidth - margin, scale.LabelHeight);
                    DrawRotatedText(context, Rectangle.Round(labelBounds), text, labelStyle.Rotation(), labelStyle.Font(), textColor, alignment, TextAlignment.Middle);
                }
                ArrangeSegment(context, scale, mirrored, axisPosition, labelY);
            }
        }

        // After the tick marks, one segment is drawn between the plot's top and bottom edges.
        ArrangeSegmentWithGap(context, scale, mirrored, axisPosition, (float)plotArea.Y, (float)plotArea.Bottom);
        // The editor is restored last, after every label and tick mark has been drawn with the
        // host bounds set above.
        editor.Restore();
    }
}
