/*
 * Draws the value labels and major tick marks along a horizontal value axis of a chart: a baseline
 * across the plot rectangle, one centred label per accepted value, connector lines at each
 * accepted value and a row of ticks. LayoutDataLabels picks the vertical slot for the label row
 * from the canvas label placement and moves the display-unit bounds next to it. It then walks the
 * canvas values in screen order and calls LayoutLabelRow for the ticks. The display-unit bounds
 * are restored only after all drawing is done.
 */
using System;
using System.Drawing;

internal partial struct LabelPainter {
    /// <summary>
    /// Returns at once for an empty plot rectangle, so no baseline, labels or ticks are drawn.
    /// </summary>
    internal static void LayoutDataLabels(RenderContext context, ChartCanvas canvas, bool isTop, float baseline, Rectangle plotRect, ChartSeries series) {
        int formatKey = 18;
        if (MathHelper.IsEmpty(plotRect)) {
            return;
        }

        AxisInfo axisInfo = series.GetAxisInfo();
        PlotArea2 plotArea = canvas.GetPlotArea();
        ChartLabelStyle style = canvas.TickLabelStyle();
        CellItem firstItem = series.GetCells().GetItem(0);
        string numberFormat = firstItem != null ? firstItem.NumberFormat() : "";
        bool linked = firstItem != null && firstItem.IsLinkedToSource();
        bool useSourceFormat = false;
        // Cell number formatting is used only when the tick style is linked to the source and the
        // series has a first cell; otherwise the canvas tick formatting is used.
        if (style.IsSourceLinked() && firstItem != null) {
            useSourceFormat = true;
        }

        canvas.GetLineDrawer().DrawLine((float)plotRect.X, baseline, (float)plotRect.Right, baseline);
        ColumnBounds unitBounds = canvas.DisplayUnit();
        float top = 0f;
        float padding = 2 * canvas.Padding();
        float halfWidth = canvas.LabelWidth / 2f;

        // Placement 1 puts the labels below the plot and 2 above it; 3 puts them at the baseline,
        // below it unless isTop. Placement 0 leaves top at zero, but labels are then skipped. The
        // display-unit bounds go just past the label row, below it or above it by its offset.
        if (canvas.LabelPlacement == 1) {
            top = plotRect.Bottom;
            top += padding;
            unitBounds.GetBounds().Bounds.Y = (int)(top + canvas.LabelHeight);
        } else if (canvas.LabelPlacement == 2) {
            top = plotRect.Y - canvas.LabelHeight;
            unitBounds.GetBounds().Bounds.Y = (int)top - unitBounds.GetBounds().Offset();
        } else if (canvas.LabelPlacement == 3) {
            if (!isTop) {
                top = baseline;
                top += padding;
                unitBounds.GetBounds().Bounds.Y = (int)(top + canvas.LabelHeight);
            } else {
                top = baseline - canvas.LabelHeight;
                unitBounds.GetBounds().Bounds.Y = (int)top - unitBounds.GetBounds().Offset();
            }
        }
        // Right-aligns the display-unit bounds with the plot rectangle.
        unitBounds.GetBounds().Bounds.X = plotRect.Right - unitBounds.GetBounds().Bounds.Width;

        // The reversed branch walks from the last value down so labels are still drawn in index
        // order of the screen mapping below; both branches share the same filter and drawing
        // steps.
        if (canvas.IsReversed()) {
            for (int index = canvas.Values.Count - 1; index >= 0; index--) {
                double value = (double)canvas.Values[index];
                // A value is labelled only when its gap to a neighbour equals the tick spacing,
                // rounded to the decimal digits reported for the pair. Indexes 0 and 1 are
                // compared with the following value, later indexes with the preceding one.
                // Example: with spacing 0.5, 1.5 next to 1.0 is drawn, while 1.2 next to 1.0 is
                // skipped.
                if (index - 1 > 0) {
                    double[] previous = new double[2];
                    previous[0] = value;
                    previous[1] = (double)canvas.Values[index - 1];
                    int digits = MathHelper.GetDecimalDigits(previous);
                    if (Math.Abs(MathHelper.Subtract(value, (double)canvas.Values[index - 1])) != MathHelper.RoundTo(canvas.TickSpacing(), digits)) {
                        continue;
                    }
                } else if (index + 1 < canvas.Values.Count) {
                    double[] next = new double[2];
                    next[0] = value;
                    next[1] = (double)canvas.Values[index + 1];
                    int digits = MathHelper.GetDecimalDigits(next);
                    if (Math.Abs(MathHelper.Subtract(value, (double)canvas.Values[index + 1])) != MathHelper.RoundTo(canvas.TickSpacing(), digits)) {
                        continue;
                    }
                }

                // Reversed mapping measures from the maximum. Example: min 0, max 100, X 10, width
                // 200, value 25 gives 10 + 0.75 × 200 = 160.
                float x = (float)(plotRect.X + (canvas.Maximum() - value) / (canvas.Maximum() - canvas.Minimum()) * plotRect.Width);
                if (canvas.LabelPlacement != 0) {
                    // On a percent-stacked axis the value is divided by 100 and the number format
                    // is replaced with the one obtained through formatKey.
                    if (AngleMath.IsPercentStacked(axisInfo)) {
                        value /= 100d;
                        numberFormat = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.DecryptString("", formatKey);
                    }
                    string text = "";
                    Color color = style.Color();
                    // Scales by a power of ten from the display unit, after any percent division;
                    // a unit of 3 turns 2.5 into 2500.
                    value *= Math.Pow(10d, (double)(int)canvas.DisplayUnit().Unit());
                    if (!useSourceFormat) {
                        text = FormatTickLabel(canvas, (object)value);
                        color = TextFormatter.ResolveColor((object)value, style.Label(), color);
                    } else {
                        text = TextFormatter.FormatValue(plotArea.FormatProvider(), (object)value, numberFormat, linked);
                        color = TextFormatter.ResolveColor((object)value, numberFormat, color);
                    }
                    // The label box is centred on x, and padding is taken off its height.
                    RectangleF labelRect = new RectangleF(x - halfWidth, top, canvas.LabelWidth, canvas.LabelHeight - padding);
                    DrawRotatedText(context, Rectangle.Round(labelRect), text, style.Rotation(), style.Font(), color, Alignment.Center, Alignment.Center);
                }
                // Connector lines are drawn for every accepted value, even when placement 0
                // suppresses the text.
                DrawConnectorLines(context, canvas, isTop, x, baseline, plotRect);
            }
        } else {
            for (int index = 0; index < canvas.Values.Count; index++) {
                double value = (double)canvas.Values[index];
                if (index - 1 > 0) {
                    double[] previous = new double[2];
                    previous[0] = value;
                    previous[1] = (double)canvas.Values[index - 1];
                    int digits = MathHelper.GetDecimalDigits(previous);
                    if (Math.Abs(MathHelper.Subtract(value, (double)canvas.Values[index - 1])) != MathHelper.RoundTo(canvas.TickSpacing(), digits)) {
                        continue;
                    }
                } else if (index + 1 < canvas.Values.Count) {
                    double[] next = new double[2];
                    next[0] = value;
                    next[1] = (double)canvas.Values[index + 1];
                    int digits = MathHelper.GetDecimalDigits(next);
                    if (Math.Abs(MathHelper.Subtract(value, (double)canvas.Values[index + 1])) != MathHelper.RoundTo(canvas.TickSpacing(), digits)) {
                        continue;
                    }
                }

                // Forward mapping from the minimum: min 0, max 100, X 10, width 200, value 25
                // gives 10 + 0.25 × 200 = 60.
                float x = (float)(plotRect.X + (value - canvas.Minimum()) / (canvas.Maximum() - canvas.Minimum()) * plotRect.Width);
                if (canvas.LabelPlacement != 0) {
                    if (AngleMath.IsPercentStacked(axisInfo)) {
                        value /= 100d;
                        numberFormat = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.DecryptString("", formatKey);
                    }
                    string text = "";
                    Color color = style.Color();
                    value *= Math.Pow(10d, (double)(int)canvas.DisplayUnit().Unit());
                    if (!useSourceFormat) {
                        text = FormatTickLabel(canvas, (object)value);
                        color = TextFormatter.ResolveColor((object)value, style.Label(), color);
                    } else {
                        text = TextFormatter.FormatValue(plotArea.FormatProvider(), (object)value, numberFormat, linked);
                        color = TextFormatter.ResolveColor((object)value, numberFormat, color);
                    }
                    RectangleF labelRect = new RectangleF(x - halfWidth, top, canvas.LabelWidth, canvas.LabelHeight - padding);
                    DrawRotatedText(context, Rectangle.Round(labelRect), text, style.Rotation(), style.Font(), color, Alignment.Center, Alignment.Center);
                }
                DrawConnectorLines(context, canvas, isTop, x, baseline, plotRect);
            }
        }

        LayoutLabelRow(context, canvas, isTop, baseline, (float)plotRect.X, (float)plotRect.Right, plotRect);
        // Runs once all labels and ticks are drawn, after the X and Y changes made to the
        // display-unit bounds above.
        unitBounds.Restore();
    }

    /// <summary>
    /// Draws major tick marks along the baseline between left and right, spaced by the major unit;
    /// nothing is drawn when the major tick mark is None.
    /// </summary>
    private static void LayoutLabelRow(RenderContext context, ChartCanvas canvas, bool isTop, float baseline, float left, float right, Rectangle plotRect) {
        if (canvas.MajorTickMark() == LabelPosition.None) {
            return;
        }

        ChartCanvas crossAxis = ResolveSubobject(canvas);
        bool drawUp = false;
        bool drawDown = false;
        LabelPosition tickMark = canvas.MajorTickMark();
        switch (tickMark) {
        // Cross draws ticks both ways. Inside points up on a bottom axis and down on a top axis,
        // and Outside does the reverse. An opposite cross axis swaps both cases.
        case LabelPosition.Cross:
            drawUp = true;
            drawDown = true;
            break;
        case LabelPosition.Inside:
            drawUp = true;
            if (isTop) {
                drawUp = false;
                drawDown = true;
            }
            if (crossAxis.IsOpposite) {
                if (isTop) {
                    drawUp = true;
                    drawDown = false;
                } else {
                    drawUp = false;
                    drawDown = true;
                }
            }
            break;
        case LabelPosition.Outside:
            drawDown = true;
            if (isTop) {
                drawDown = false;
                drawUp = true;
            }
            if (crossAxis.IsOpposite) {
                if (isTop) {
                    drawUp = false;
                    drawDown = true;
                } else {
                    drawUp = true;
                    drawDown = false;
                }
            }
            break;
        }

        // Converts the major unit to pixels. Example: unit 20, range 0 to 100, width 200 gives a
        // step of 40, so ticks fall at left, left + 40, and so on up to right.
        float step = (float)(canvas.MajorUnit() / (canvas.Maximum() - canvas.Minimum()) * (right - left));
        float start;
        // A reversed axis starts at the right edge and steps leftwards, matching the reversed
        // label mapping.
        if (!canvas.IsReversed()) {
            start = left;
        } else {
            start = right;
            step = -step;
        }

        float position = start;
        // The do-while draws the first tick before checking bounds, then stops once the position
        // leaves the left to right span.
        do {
            if (drawUp) {
                canvas.GetLineDrawer().DrawLine(position, baseline, position, baseline - canvas.TickLength());
            }
            if (drawDown) {
                canvas.GetLineDrawer().DrawLine(position, baseline, position, baseline + canvas.TickLength());
            }
            position += step;
        } while (left <= position && position <= right);
    }
}
