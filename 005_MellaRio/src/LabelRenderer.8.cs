/*
 * Draws the numeric labels of a horizontal axis and of labels set around a circle, using the
 * shared text helpers of this struct for formatting and drawing. RenderAxisLabels draws the axis
 * line, sets where the label row and its label box sit, then walks the axis values in forward or
 * reversed order and draws a label and border mark at each value that lies one major unit from its
 * neighbour. RenderRadialLabels spreads one label per category evenly around the centre of the
 * bounds and shifts each label box by its angle so the text sits outside the circle.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct LabelRenderer {
    /// <summary>
    /// Label text may come from the number format of the cell's first data point, or from the axis
    /// text style; the label box is moved in line with the label row and handed to the chart once
    /// all ticks are drawn.
    /// </summary>
    internal static void RenderAxisLabels(RenderContext context, LayoutNode axis, bool isAbove, float axisY,
                            Rectangle bounds, CellItem cell) {
        if (MathHelper3.IsEmpty(bounds)) {
            return;
        }
        // The axis line spans the full width of the bounds at axisY.
        LineRenderer.DrawLine(context, bounds.X, axisY, bounds.Right, axisY, axis.GetLinePen());
        LayoutBox2 labelBox = axis.GetLabelBox();
        // Position 1 puts labels below the bounds and position 2 above them, while position 3 puts
        // them beside the axis line, on the side that isAbove picks; any other position leaves
        // labelTop at 0 and the label box Y unchanged.
        float labelTop = 0f;
        float offset = axis.GetTextStyle().GetOffset();
        if (axis.LabelPosition == 1) {
            labelTop = bounds.Bottom + offset;
            labelBox.GetShape().Bounds.Y = (int)(labelTop + axis.LabelHeight);
        }
        else if (axis.LabelPosition == 2) {
            labelTop = bounds.Y - offset - axis.LabelHeight;
            labelBox.GetShape().Bounds.Y = (int)labelTop - labelBox.GetShape().Bounds.Height;
        }
        else if (axis.LabelPosition == 3) {
            if (isAbove) {
                labelTop = axisY - offset - axis.LabelHeight;
                labelBox.GetShape().Bounds.Y = (int)labelTop - labelBox.GetShape().Bounds.Height;
            }
            else {
                labelTop = axisY + offset;
                labelBox.GetShape().Bounds.Y = (int)(labelTop + axis.LabelHeight);
            }
        }
        // The label box is right-aligned to the bounds, whatever the label position.
        labelBox.GetShape().Bounds.X = bounds.Right - labelBox.GetShape().Bounds.Width;
        TextStyle style = axis.GetTextStyle();
        DataPoint2 firstPoint = cell.GetDataPoints().GetItem(0);
        string sourceFormat = firstPoint != null ? firstPoint.GetNumberFormat() : "";
        bool sourceLinked = firstPoint != null && firstPoint.IsSourceLinked();
        // Source formatting applies only when the style links to the source and the cell has a
        // first data point.
        bool useSourceFormat = false;
        if (style.IsLinkedToSource() && firstPoint != null) {
            useSourceFormat = true;
        }
        ArrayList values = axis.Values;
        // On a logarithmic axis the stored values are already in log space, so the limits and
        // major unit are converted to match before comparing and positioning.
        double maximum = axis.IsLogarithmic() ? MathHelper3.ToLog(axis.GetMaximum()) : axis.GetMaximum();
        double minimum = axis.IsLogarithmic() ? MathHelper3.ToLog(axis.GetMinimum()) : axis.GetMinimum();
        double majorUnit = axis.IsLogarithmic() ? MathHelper3.ToLog(axis.GetMajorUnit()) : axis.GetMajorUnit();
        if (!axis.IsReversed()) {
            for (int index = 0; index < values.Count; index++) {
                double rawValue = Convert.ToDouble(values[index]);
                double value = axis.IsLogarithmic() ? MathHelper3.FromLog(rawValue) : rawValue;
                bool onTick;
                // Indexes 0 and 1 test their gap to the next value, and later indexes test their
                // gap to the previous one; a value with no next neighbour counts as a tick. The
                // gap must equal majorUnit exactly, so a rounding difference skips that value.
                if (index - 1 <= 0) {
                    onTick = index + 1 >= values.Count
                            || Math.Abs(MathHelper3.Difference(rawValue, Convert.ToDouble(values[index + 1]))) == majorUnit;
                }
                else {
                    onTick = Math.Abs(MathHelper3.Difference(rawValue, Convert.ToDouble(values[index - 1]))) == majorUnit;
                }
                if (!onTick) {
                    continue;
                }
                // Linear map from value to pixel: with minimum 0, maximum 100, bounds.X 10 and
                // width 200, a raw value of 25 gives x = 10 + 0.25 * 200 = 60.
                float x = (float)(bounds.X + (rawValue - minimum) / (maximum - minimum) * bounds.Width);
                // Position 0 draws no text, but the border mark below is still drawn.
                if (axis.LabelPosition != 0) {
                    string text;
                    Color color = style.GetColor();
                    // On a linear axis the value is scaled by ten to the display-unit exponent
                    // before formatting; for example, exponent 3 turns 2.5 into 2500.
                    value = axis.IsLogarithmic()
                            ? value
                            : value * Math.Pow(10d, (int)axis.GetLabelBox().GetDisplayUnit());
                    if (useSourceFormat) {
                        text = TextFormatter2.FormatValue(axis.GetChart().GetWorkbook(), (object)value, sourceFormat, sourceLinked);
                        color = TextFormatter2.ResolveColor((object)value, sourceFormat, color);
                    }
                    else {
                        text = FormatCellText(axis, (object)value);
                        color = TextFormatter2.ResolveColor((object)value, style.GetNumberFormat(), color);
                    }
                    // The text box is LabelWidth wide and centred on the tick x.
                    RectangleF textBounds = new RectangleF(x - axis.LabelWidth / 2f, labelTop, axis.LabelWidth, axis.LabelHeight);
                    DrawAlignedText(context, Rectangle.Round(textBounds), text, style.GetRotation(), style.GetFont(), color,
                            Alignment4.Center, Alignment4.Center);
                }
                // Called for every tick that passes the test, whether or not a label was drawn.
                DrawTopBorder(context, axis, isAbove, x, axisY, bounds);
            }
        }
        else {
            // Reversed axis: values are walked from last to first, and x is measured back from the
            // right-hand end.
            for (int index = values.Count - 1; index >= 0; index--) {
                double rawValue = Convert.ToDouble(values[index]);
                double value = axis.IsLogarithmic() ? MathHelper3.FromLog(rawValue) : rawValue;
                bool onTick;
                if (index - 1 <= 0) {
                    onTick = index + 1 >= values.Count
                            || Math.Abs(MathHelper3.Difference(rawValue, Convert.ToDouble(values[index + 1]))) == majorUnit;
                }
                else {
                    onTick = Math.Abs(MathHelper3.Difference(rawValue, Convert.ToDouble(values[index - 1]))) == majorUnit;
                }
                if (!onTick) {
                    continue;
                }
                // Mirror of the forward mapping: with the same numbers, a raw value of 25 gives x
                // = 10 + 0.75 * 200 = 160.
                float x = (float)(bounds.X + (maximum - rawValue) / (maximum - minimum) * bounds.Width);
                if (axis.LabelPosition != 0) {
                    string text;
                    Color color = style.GetColor();
                    value = axis.IsLogarithmic()
                            ? value
                            : value * Math.Pow(10d, (int)axis.GetLabelBox().GetDisplayUnit());
                    if (useSourceFormat) {
                        text = TextFormatter2.FormatValue(axis.GetChart().GetWorkbook(), (object)value, sourceFormat, sourceLinked);
                        color = TextFormatter2.ResolveColor((object)value, sourceFormat, color);
                    }
                    else {
                        text = FormatCellText(axis, (object)value);
                        color = TextFormatter2.ResolveColor((object)value, style.GetNumberFormat(), color);
                    }
                    RectangleF textBounds = new RectangleF(x - axis.LabelWidth / 2f, labelTop, axis.LabelWidth, axis.LabelHeight);
                    DrawAlignedText(context, Rectangle.Round(textBounds), text, style.GetRotation(), style.GetFont(), color,
                            Alignment4.Center, Alignment4.Center);
                }
                DrawTopBorder(context, axis, isAbove, x, axisY, bounds);
            }
        }
        // The row segment and the label box registration run once, after every tick is drawn.
        DrawRowSegment(context, axis, isAbove, axisY, (float)bounds.X, (float)bounds.Right, bounds);
        ShapeRenderer.AddLabelBox(axis.GetChart(), labelBox);
    }

    /// <summary>
    /// Returns without drawing when the bounds are empty or the axis kind is None.
    /// </summary>
    internal static void RenderRadialLabels(RenderContext context, ItemList items, LayoutNode axis, Rectangle bounds) {
        if (MathHelper3.IsEmpty(bounds)) {
            return;
        }
        if (axis.GetAxisKind() == AxisKind2.None) {
            return;
        }
        ChartSeries chart = axis.GetChart();
        TextStyle style = axis.GetTextStyle();
        items.Reset(0);
        ArrayList sourceLabels;
        // A non-zero axis type reads the value labels and otherwise the category labels; the list
        // is taken before the cache's clear call.
        if ((int)axis.GetAxisType() != 0) {
            sourceLabels = chart.GetLabelCache().GetValueLabels();
            chart.GetLabelCache().ClearValueLabels();
        }
        else {
            sourceLabels = chart.GetLabelCache().GetCategoryLabels();
            chart.GetLabelCache().ClearCategoryLabels();
        }
        float offset = axis.GetTextStyle().GetOffset();
        // The number of labels is the largest child count among the items, and the circle is split
        // into that many equal steps.
        int count = AxisScaleCalculator.LargestChildCount((IList)items.GetItems());
        double step = 2 * Math.PI / count;
        double centerX = bounds.X + bounds.Width / 2d;
        double centerY = bounds.Y + bounds.Height / 2d;
        // The angle is lowered before each use, so the first label sits at the top (pi/2) and the
        // next ones follow clockwise; for example, with count 4 the labels fall at 90, 0, -90 and
        // -180 degrees.
        double angle = Math.PI / 2 + step;
        // Integer division, so an odd width is rounded down: a width of 201 gives a radius of 100.
        double radius = bounds.Width / 2;
        for (int index = 0; index < count; index++) {
            angle -= step;
            string text;
            Color color = style.GetColor();
            SizeF maxSize = new SizeF(axis.LabelWidth, axis.LabelHeight);
            if (style.IsLinkedToSource() && sourceLabels.Count > 0) {
                // An index past the end of the source labels falls back to an empty format and no
                // link.
                string format = index < sourceLabels.Count ? ((CellValue3)sourceLabels[index]).GetNumberFormat() : "";
                bool linked = index < sourceLabels.Count && ((CellValue3)sourceLabels[index]).IsSourceLinked();
                text = TextFormatter2.FormatValue(axis.GetChart().GetWorkbook(), axis.Values[index], format, linked);
                color = TextFormatter2.ResolveColor(axis.Values[index], format, color);
            }
            else {
                text = FormatCellText(axis, axis.Values[index]);
                color = TextFormatter2.ResolveColor(axis.Values[index], style.GetNumberFormat(), color);
            }
            Font font = style.GetFont();
            int rotation = style.GetRotation();
            Size textSize = TextMeasure.MeasureText(axis.GetChart().GetGraphics(), text, rotation, font, maxSize,
                    Alignment4.Center, Alignment4.Center);
            // The offset polar point is in y-up coordinates relative to the centre; it is flipped
            // to screen coordinates further down.
            double x = (radius + offset) * Math.Cos(angle);
            double y = (radius + offset) * Math.Sin(angle);
            // Degrees run from 90 down to just above -270, so the ranges below cover the whole
            // circle; where a boundary value fits two ranges, the first matching branch wins.
            double degrees = angle / Math.PI * 180d;

            // Near the bottom the box slides left by up to its width, so at -90 degrees it moves
            // left by half the width and is centred; the left side (-135 to -225) right-aligns the
            // box at the point, and the right side keeps its left edge there.
            if (degrees >= -135d && degrees <= -45d) {
                x = (float)(x + (degrees + 45d) * textSize.Width / 90d);
            }
            else if (degrees <= -225d && degrees >= -270d) {
                x = (float)(x - (degrees + 315d) * textSize.Width / 90d);
            }
            else if (degrees <= 90d && degrees >= 45d) {
                x = (float)(x - (degrees - 45d) * textSize.Width / 90d);
            }
            else if (degrees <= -135d && degrees >= -225d) {
                x -= textSize.Width;
            }

            // Adding height moves the box up, since y is flipped later: at 0 degrees the box rises
            // by half its height and is centred vertically, the top quarter lifts it fully above
            // the point, and the bottom quarter leaves it hanging below.
            if (degrees >= -225d && degrees <= -135d) {
                y = (float)(y - (degrees + 135d) * textSize.Height / 90d);
            }
            else if (degrees >= -45d && degrees <= 45d) {
                y = (float)(y + (degrees + 45d) * textSize.Height / 90d);
            }
            else if (degrees <= -225d && degrees >= -270d) {
                y += textSize.Height;
            }
            else if (degrees <= 90d && degrees >= 45d) {
                y += textSize.Height;
            }

            // Screen y grows downward, so y is subtracted from the centre; the int casts truncate
            // the box corner.
            x = centerX + x;
            y = centerY - y;
            Rectangle textBounds = new Rectangle((int)x, (int)y, textSize.Width, textSize.Height);
            DrawAlignedText(context, textBounds, text, rotation, font, color, Alignment4.Center, Alignment4.Center);
        }
    }
}
