/*
 * Draws a date axis line and its category labels into a render context. The crossing point of the
 * other axis sets a vertical offset, which shifts an extra axis line and, for a secondary axis,
 * the label baseline. The axis angle and the number of date slots between minimum and maximum set
 * where each label goes. Each label's text and colour come from the node's formatting. A value
 * format from the series replaces them when the format is linked and an entry matches. Each label
 * is boxed on the side chosen by axis kind, slope and direction, drawn, and the offset is passed
 * on at the end.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct LabelRenderer {
    /// <summary>
    /// Labels are placed one per date slot along the segment returned by
    /// GeometryHelper.GetAxisPoints, and the same text style and spacing are used for every label.
    /// </summary>
    private static void LayoutLabels(RenderContext context, LayoutNode node) {
        ChartSeries series = node.GetSeries();
        series.GetAxisGeometry();
        PointF[] points = GeometryHelper.GetAxisPoints(series);
        // Later, when the line style is negative, a secondary axis gets labels only if the other
        // axis does not cross at its minimum.
        bool crossesAtMinimum = false;
        if (series.GetCrossAxis().GetMinimum() == series.GetCrossAxis().GetCrossesAt()) {
            crossesAtMinimum = true;
        }

        // Measured from the maximum when the other axis is reversed, so the distance always runs
        // from that axis's starting end to the crossing point.
        double distance;
        if (series.GetCrossAxis().IsReversed()) {
            distance = series.GetCrossAxis().GetMaximum() - series.GetCrossAxis().GetCrossesAt();
        } else {
            distance = series.GetCrossAxis().GetCrossesAt() - series.GetCrossAxis().GetMinimum();
        }
        // Scales the crossing point onto the axis length and truncates it; with minimum 0, maximum
        // 100, crossing at 25 and length 200, the offset is 25 / 100 * 200 = 50.
        int crossOffset = (int)(distance / (series.GetCrossAxis().GetMaximum() - series.GetCrossAxis().GetMinimum()) * series.GetAxisGeometry().GetLength());

        if (crossOffset != 0) {
            // Y is reduced by the offset, so this second line sits that many units above the axis
            // points.
            LineRenderer.DrawLine(context, points[0].X, points[0].Y - crossOffset, points[1].X, points[1].Y - crossOffset, node.GetLineFormat());
        }
        if (series.GetLineStyle() >= 0) {
            LineRenderer.DrawLine(context, points[0].X, points[0].Y, points[1].X, points[1].Y, node.GetLineFormat());
        }
        // The shift happens after both lines are drawn, so only label positions move for a
        // secondary axis.
        if (node.GetAxisKind() == AxisKind2.Secondary) {
            points[0].Y -= crossOffset;
            points[1].Y -= crossOffset;
        }

        series.GetNumberFormat();
        TextStyle textStyle = node.GetTextStyle();
        ArrayList valueFormats = series.GetNumberFormat().GetValueFormats();
        float spacing = node.GetTextStyle().GetSpacing();

        double angle;
        // A vertical axis gets 90 degrees directly, which keeps the slope division from dividing
        // by zero.
        if (points[1].X == points[0].X) {
            angle = Math.PI / 2;
        } else {
            // The absolute slope gives an angle from 0 up to just under 90 degrees whatever the
            // direction; from (0,0) to (100,-100) the slope is 1, so the angle is 45 degrees.
            angle = Math.Atan((double)Math.Abs((points[0].Y - points[1].Y) / (points[1].X - points[0].X)));
        }
        int degrees = MathHelper3.RoundToInt(180d * angle / Math.PI);
        bool isShallow = false;
        // Axes at or below MathHelper3.MaxLabelAngle are labelled under the point like a
        // horizontal axis, while steeper ones are labelled beside it.
        if (degrees <= MathHelper3.MaxLabelAngle) {
            isShallow = true;
        }

        // The limits are cut to whole numbers before GetDateDifference counts the base units
        // between them.
        int maximum = (int)node.GetMaximum();
        int minimum = (int)node.GetMinimum();
        DateUnit baseUnit = node.GetBaseUnit();
        bool betweenTicks = node.IsBetweenTickMarks() || series.IsBetweenTickMarks();

        int intervals;
        // Between tick marks each label fills a slot, so a difference of 4 gives 5 slots; on tick
        // marks it gives 4, and 0 becomes 1 so the step division never divides by zero.
        if (betweenTicks) {
            intervals = GetDateDifference(baseUnit, maximum, minimum, node.GetSeries().Is1904DateSystem()) + 1;
        } else {
            intervals = GetDateDifference(baseUnit, maximum, minimum, node.GetSeries().Is1904DateSystem());
            if (intervals == 0) {
                intervals = 1;
            }
        }

        // stepX and stepY keep their signs, and the placement branches below use those signs to
        // tell the axis direction.
        float stepX = (float)(points[1].X - points[0].X) / intervals;
        float stepY = (float)(points[1].Y - points[0].Y) / intervals;
        ArrayList labels = node.LabelValues;
        Alignment4 horizontalAlignment = Alignment4.Center;
        Alignment4 verticalAlignment = Alignment4.Center;

        // index sets the position and labelIndex the value, so a reversed node puts the last value
        // in the first slot.
        for (int index = 0; index < labels.Count; index++) {
            int labelIndex = index;
            if (node.IsReversed()) {
                labelIndex = labels.Count - 1 - index;
            }

            object value = node.LabelValues[labelIndex];
            string text = "";
            Color color = textStyle.GetColor();
            text = FormatCellText(node, value);
            color = TextFormatter2.GetValueColor(value, textStyle.GetNumberFormat(), color);

            // Only the first format entry whose integer value equals the label value is used, and
            // it replaces both the text and the colour.
            if (textStyle.IsFormatLinked() && series.GetNumberFormat().HasValueFormats) {
                string format = "";
                bool formatFlag = false;
                foreach (CellValue3 valueFormat in valueFormats) {
                    if (AxisScaleCalculator.ToIntValue(valueFormat.GetValue(), series.Is1904DateSystem()) == Convert.ToInt32(value)) {
                        format = valueFormat.GetFormat();
                        formatFlag = valueFormat.GetFormatFlag();
                        text = TextFormatter2.FormatValue(node.GetSeries().GetFormatContext(), value, format, formatFlag);
                        color = TextFormatter2.GetValueColor(value, format, color);
                        break;
                    }
                }
            }

            // For an axis of kind None, text and colour are still worked out, but nothing is
            // placed or drawn.
            if (node.GetAxisKind() == AxisKind2.None) {
                continue;
            }

            // If no branch below fills the rectangle, it stays empty and the draw check skips this
            // label.
            RectangleF bounds = RectangleF.Empty;
            horizontalAlignment = Alignment4.Center;
            verticalAlignment = Alignment4.Center;
            // Middle of slot index; with a start X of 50 and stepX of 20, index 2 gives 50 + 40 +
            // 10 = 100.
            float centerX = points[0].X + index * stepX + stepX / 2f;

            if (series.GetLineStyle() >= 0) {
                if (points[0].Y == points[1].Y) {
                    bounds.X = centerX - node.LabelWidth / 2f;
                    bounds.Y = points[0].Y + spacing;
                    verticalAlignment = Alignment4.Top;
                    // On tick marks the label moves back half a step, so in that example it
                    // centres at 90, the tick for index 2.
                    if (!betweenTicks) {
                        bounds.X -= stepX / 2f;
                    }
                    bounds.Width = node.LabelWidth;
                    bounds.Height = node.LabelHeight;
                } else if (isShallow) {
                    bounds.X = centerX - node.LabelWidth / 2f;
                    bounds.Y = points[0].Y + index * stepY + stepY / 2f;
                    bounds.Y += spacing;
                    verticalAlignment = Alignment4.Top;
                    bounds.Width = node.LabelWidth;
                    bounds.Height = node.LabelHeight;
                    if (!betweenTicks) {
                        bounds.X -= stepX / 2f;
                        bounds.Y -= stepY / 2f;
                    }
                } else {
                    // Sideways gap that keeps a label of this height clear of the slanted line; at
                    // 90 degrees the tangent term is near zero, so the gap is just the spacing.
                    float gap = (float)(node.LabelHeight / 2f / Math.Tan(angle) + spacing / Math.Sin(angle));
                    // The signs of the two steps choose the side, and the alignment is set to face
                    // the line.
                    if (stepX > 0f && stepY > 0f) {
                        bounds.X = centerX - gap - node.LabelWidth;
                        horizontalAlignment = Alignment4.Right;
                    } else if (stepX < 0f && stepY > 0f) {
                        bounds.X = centerX + gap;
                        horizontalAlignment = Alignment4.Left;
                    } else if (stepX < 0f && stepY < 0f) {
                        bounds.X = centerX - gap - node.LabelWidth;
                        horizontalAlignment = Alignment4.Right;
                    } else {
                        bounds.X = centerX + gap;
                        horizontalAlignment = Alignment4.Left;
                    }
                    bounds.Y = points[0].Y + index * stepY + stepY / 2f - node.LabelHeight / 2f;
                    bounds.Width = node.LabelWidth;
                    bounds.Height = node.LabelHeight;
                    if (!betweenTicks) {
                        bounds.X -= stepX / 2f;
                        bounds.Y -= stepY / 2f;
                    }
                }
            } else if (!crossesAtMinimum && node.GetAxisKind() == AxisKind2.Secondary) {
                if (points[0].Y == points[1].Y) {
                    bounds.X = centerX - node.LabelWidth / 2f;
                    // The box ends spacing units above the line, since its top is set one label
                    // height plus spacing higher.
                    bounds.Y = points[0].Y - node.LabelHeight - spacing;
                    if (!betweenTicks) {
                        bounds.X -= stepX / 2f;
                    }
                    bounds.Width = node.LabelWidth;
                    bounds.Height = node.LabelHeight;
                } else if (isShallow) {
                    bounds.X = centerX - node.LabelWidth / 2f;
                    bounds.Y = points[0].Y + index * stepY + stepY / 2f;
                    bounds.Y -= spacing;
                    bounds.Y -= node.LabelHeight;
                    verticalAlignment = Alignment4.Bottom;
                    bounds.Width = node.LabelWidth;
                    bounds.Height = node.LabelHeight;
                    if (!betweenTicks) {
                        bounds.X -= stepX / 2f;
                        bounds.Y -= stepY / 2f;
                    }
                } else {
                    float gap = (float)(node.LabelHeight / 2f / Math.Tan(angle) + spacing / Math.Sin(angle));
                    if (stepX > 0f && stepY < 0f) {
                        bounds.X = centerX - gap - node.LabelWidth;
                        horizontalAlignment = Alignment4.Right;
                    } else if (stepX < 0f && stepY < 0f) {
                        bounds.X = centerX + gap;
                        horizontalAlignment = Alignment4.Left;
                    } else if (stepX < 0f && stepY > 0f) {
                        bounds.X = centerX - gap - node.LabelWidth;
                        horizontalAlignment = Alignment4.Right;
                    } else {
                        bounds.X = centerX + gap;
                        horizontalAlignment = Alignment4.Left;
                    }
                    bounds.Y = points[0].Y + index * stepY + stepY / 2f - node.LabelHeight / 2f;
                    bounds.Width = node.LabelWidth;
                    bounds.Height = node.LabelHeight;
                    if (!betweenTicks) {
                        bounds.X -= stepX / 2f;
                        bounds.Y -= stepY / 2f;
                    }
                }
            }

            // Rounded to whole pixels, and only a box with positive width and height is drawn.
            if (!bounds.IsEmpty && bounds.Width > 0f && bounds.Height > 0f) {
                DrawAlignedText(context, Rectangle.Round(bounds), text, textStyle.GetRotation(), textStyle.GetFont(), color, horizontalAlignment, verticalAlignment);
            }
        }

        // Called once after the loop, even when no label was drawn.
        QuariRialine(context, node, crossOffset);
    }
}
