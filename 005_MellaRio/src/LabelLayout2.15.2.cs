internal partial struct LabelLayout2 {
    /// <summary>
    /// Draws the axis line or lines, then splits the line between corners[0] and corners[1] into
    /// equal slots and places one label rectangle per slot. Where each label goes depends on the
    /// axis position, the line's slope and the layout mode. DrawStroke runs last with the same
    /// crossOffset, including in LayoutMode2.None.
    /// </summary>
    private static void LayoutLabels2(RenderContext context, ValueRange range) {
        ChartModel2 model = range.GetChartModel();
        model.GetPlotArea();
        System.Drawing.PointF[] corners = ChartLabelLayout.ComputeLabelCorners(model);
        bool crossesAtMinimum = false;
        // Exact equality: a crossing at the axis minimum turns off the next-to-axis branch further
        // down, so those labels are not drawn.
        if (model.GetValueAxis().GetMinimum() == model.GetValueAxis().GetCrossesAt()) {
            crossesAtMinimum = true;
        }
        // Distance from the crossing value to the axis start; the start is the maximum when the
        // value axis is reversed.
        double distance;
        if (model.GetValueAxis().IsReversed()) {
            distance = model.GetValueAxis().GetMaximum() - model.GetValueAxis().GetCrossesAt();
        } else {
            distance = model.GetValueAxis().GetCrossesAt() - model.GetValueAxis().GetMinimum();
        }
        // The distance as a share of the value span, scaled to plot height and truncated. Example:
        // min 0, max 100, crosses at 25, height 200 gives 25/100*200 = 50; the same axis reversed
        // gives 75/100*200 = 150.
        int crossOffset = (int)(distance / (model.GetValueAxis().GetMaximum() - model.GetValueAxis().GetMinimum()) * model.GetPlotArea().GetHeight());
        if (crossOffset != 0) {
            // Draws a copy of the corner line moved up by crossOffset, because screen Y grows
            // downward.
            PenFactory.DrawLine(context, corners[0].X, corners[0].Y - crossOffset, corners[1].X, corners[1].Y - crossOffset, range.GetAxisPen());
        }
        if (model.GetAxisPosition() >= 0) {
            PenFactory.DrawLine(context, corners[0].X, corners[0].Y, corners[1].X, corners[1].Y, range.GetAxisPen());
        }
        // In NextToAxis mode the corners are moved onto the crossing line, so every position
        // computed below follows that line.
        if (range.GetLayoutMode() == LayoutMode2.NextToAxis) {
            corners[0].Y -= crossOffset;
            corners[1].Y -= crossOffset;
        }
        model.GetCustomLabels();
        TextStyle style = range.GetTextStyle();
        System.Collections.ArrayList customItems = model.GetCustomLabels().GetItems();
        float offset = range.GetTextStyle().GetOffset();
        double angle;
        // Angle of the corner line from horizontal, from 0 to π/2. A vertical line is set to π/2
        // directly so the slope division never divides by zero.
        if (corners[1].X == corners[0].X) {
            angle = System.Math.PI / 2;
        } else {
            angle = System.Math.Atan((double)System.Math.Abs((corners[0].Y - corners[1].Y) / (corners[1].X - corners[0].X)));
        }
        int degrees = MathHelper2.RoundToInt(180d * angle / System.Math.PI);
        bool belowAxis = false;
        // At or below MathHelper2.AngleLimit the line counts as near-horizontal, and labels are
        // centred across it rather than set beside it.
        if (!(degrees > MathHelper2.AngleLimit)) {
            belowAxis = true;
        }
        int maximum = (int)range.GetMaximum();
        int minimum = (int)range.GetMinimum();
        ScaleInfo unit = range.GetBaseUnit();
        bool betweenTicks = range.IsBetweenTicks() || model.IsBetweenCategories();
        int count;
        // Outside between-tick mode, a count of zero is raised to 1 so the steps below stay
        // finite. Between ticks, one slot is added so each label sits in its own slot. Example: a
        // count of 4 with corners 500 px apart gives 5 slots and stepX = 100.
        if (!betweenTicks) {
            count = CountYearsBetween(unit, maximum, minimum, range.GetChartModel().IsDate1904());
            if (count == 0) {
                count = 1;
            }
        } else {
            count = CountYearsBetween(unit, maximum, minimum, range.GetChartModel().IsDate1904()) + 1;
        }
        // The steps are signed. Their signs follow the direction from corners[0] to corners[1] and
        // pick the side branch below.
        float stepX = (corners[1].X - corners[0].X) / count;
        float stepY = (corners[1].Y - corners[0].Y) / count;
        System.Collections.ArrayList labels = range.Labels;
        for (int index = 0; index < labels.Count; index++) {
            int labelIndex = index;
            // Positions still advance from corners[0]. In a reversed range only the order in which
            // values are read is reversed.
            if (range.IsReversed()) {
                labelIndex = labels.Count - 1 - index;
            }
            object value = range.Labels[labelIndex];
            string text = "";
            System.Drawing.Color color = style.GetColor();
            // Default text and colour come from the style's number format.
            text = FormatCellText(range, value);
            color = TextFormatter.ResolveColor(value, style.GetNumberFormat(), color);
            // Custom item formats override the default only for the first item whose key,
            // converted to an int, equals the label value.
            if (style.UsesItemFormats() && model.GetCustomLabels().IsEnabled) {
                string itemFormat = "";
                bool formatLinked = false;
                foreach (SeriesItem item in customItems) {
                    if (ChartLayoutHelper.ConvertToInt(item.GetKey(), model.IsDate1904()) == System.Convert.ToInt32(value)) {
                        itemFormat = item.GetNumberFormat();
                        formatLinked = item.IsFormatLinked();
                        text = TextFormatter.FormatValue(range.GetChartModel().GetFormatSettings(), value, itemFormat, formatLinked);
                        color = TextFormatter.ResolveColor(value, itemFormat, color);
                        break;
                    }
                }
            }
            // Skips placement and drawing for this label in None mode.
            if (range.GetLayoutMode() == LayoutMode2.None) {
                continue;
            }
            System.Drawing.RectangleF bounds = System.Drawing.RectangleF.Empty;
            TextAlignment horizontal = TextAlignment.Center;
            TextAlignment vertical = TextAlignment.Center;
            // With axis position >= 0, labels sit below the line, or beside it when the line is
            // steep.
            if (model.GetAxisPosition() >= 0) {
                if (corners[0].Y == corners[1].Y) {
                    // Centres the label on its slot. Example: corners[0].X = 0, stepX = 100, index
                    // 2, width 40 gives 0+200+50-20 = 230.
                    bounds.X = corners[0].X + index * stepX + stepX / 2f - range.LabelWidth / 2f;
                    bounds.Y = corners[0].Y + offset;
                    vertical = TextAlignment.Top;
                    if (!betweenTicks) {
                        // Outside between-tick mode the label moves back half a step to centre on
                        // the tick. In the example, 230 becomes 180, so the label is centred at
                        // 200.
                        bounds.X -= stepX / 2f;
                    }
                    bounds.Width = range.LabelWidth;
                    bounds.Height = range.LabelHeight;
                } else if (belowAxis) {
                    bounds.X = corners[0].X + index * stepX + stepX / 2f - range.LabelWidth / 2f;
                    bounds.Y = corners[0].Y + index * stepY + stepY / 2f;
                    bounds.Y += offset;
                    vertical = TextAlignment.Top;
                    bounds.Width = range.LabelWidth;
                    bounds.Height = range.LabelHeight;
                    if (!betweenTicks) {
                        bounds.X -= stepX / 2f;
                        bounds.Y -= stepY / 2f;
                    }
                } else {
                    // Horizontal clearance from a slanted line: half the label height over
                    // tan(angle), plus offset over sin(angle). For a vertical line this is roughly
                    // just offset.
                    float sideShift = (float)(range.LabelHeight / 2f / System.Math.Tan(angle) + offset / System.Math.Sin(angle));
                    // The signs of the two steps choose the side. The label is right-aligned when
                    // it sits left of the line and left-aligned when it sits right of it.
                    if (stepX > 0f && stepY > 0f) {
                        bounds.X = corners[0].X + index * stepX + stepX / 2f - sideShift - range.LabelWidth;
                        horizontal = TextAlignment.Right;
                    } else if (stepX < 0f && stepY > 0f) {
                        bounds.X = corners[0].X + index * stepX + stepX / 2f + sideShift;
                        horizontal = TextAlignment.Left;
                    } else if (stepX < 0f && stepY < 0f) {
                        bounds.X = corners[0].X + index * stepX + stepX / 2f - sideShift - range.LabelWidth;
                        horizontal = TextAlignment.Right;
                    } else {
                        bounds.X = corners[0].X + index * stepX + stepX / 2f + sideShift;
                        horizontal = TextAlignment.Left;
                    }
                    // Vertically centred on the slot's midpoint along the line.
                    bounds.Y = corners[0].Y + index * stepY + stepY / 2f - range.LabelHeight / 2f;
                    bounds.Width = range.LabelWidth;
                    bounds.Height = range.LabelHeight;
                    if (!betweenTicks) {
                        bounds.X -= stepX / 2f;
                        bounds.Y -= stepY / 2f;
                    }
                }
            } else if (!crossesAtMinimum && range.GetLayoutMode() == LayoutMode2.NextToAxis) {
                if (corners[0].Y == corners[1].Y) {
                    bounds.X = corners[0].X + index * stepX + stepX / 2f - range.LabelWidth / 2f;
                    // Mirrors the first branch: the label goes above the line, clear of it by
                    // offset.
                    bounds.Y = corners[0].Y - range.LabelHeight - offset;
                    if (!betweenTicks) {
                        bounds.X -= stepX / 2f;
                    }
                    bounds.Width = range.LabelWidth;
                    bounds.Height = range.LabelHeight;
                } else if (belowAxis) {
                    bounds.X = corners[0].X + index * stepX + stepX / 2f - range.LabelWidth / 2f;
                    bounds.Y = corners[0].Y + index * stepY + stepY / 2f;
                    bounds.Y -= offset;
                    bounds.Y -= range.LabelHeight;
                    // Bottom alignment keeps the text next to the line while it sits above it.
                    vertical = TextAlignment.Bottom;
                    bounds.Width = range.LabelWidth;
                    bounds.Height = range.LabelHeight;
                    if (!betweenTicks) {
                        bounds.X -= stepX / 2f;
                        bounds.Y -= stepY / 2f;
                    }
                } else {
                    float sideShift = (float)(range.LabelHeight / 2f / System.Math.Tan(angle) + offset / System.Math.Sin(angle));
                    // The sign pairs for each side are flipped compared with the first branch,
                    // because these labels go on the other side of the line.
                    if (stepX > 0f && stepY < 0f) {
                        bounds.X = corners[0].X + index * stepX + stepX / 2f - sideShift - range.LabelWidth;
                        horizontal = TextAlignment.Right;
                    } else if (stepX < 0f && stepY < 0f) {
                        bounds.X = corners[0].X + index * stepX + stepX / 2f + sideShift;
                        horizontal = TextAlignment.Left;
                    } else if (stepX < 0f && stepY > 0f) {
                        bounds.X = corners[0].X + index * stepX + stepX / 2f - sideShift - range.LabelWidth;
                        horizontal = TextAlignment.Right;
                    } else {
                        bounds.X = corners[0].X + index * stepX + stepX / 2f + sideShift;
                        horizontal = TextAlignment.Left;
                    }
                    bounds.Y = corners[0].Y + index * stepY + stepY / 2f - range.LabelHeight / 2f;
                    bounds.Width = range.LabelWidth;
                    bounds.Height = range.LabelHeight;
                    if (!betweenTicks) {
                        bounds.X -= stepX / 2f;
                        bounds.Y -= stepY / 2f;
                    }
                }
            }
            // Only a non-empty rectangle with positive size is drawn. It is rounded to whole
            // pixels before rotation.
            if (!bounds.IsEmpty && bounds.Width > 0f && bounds.Height > 0f) {
                DrawRotatedString(context, System.Drawing.Rectangle.Round(bounds), text, style.GetRotation(), style.GetFont(), color, horizontal, vertical);
            }
        }
        // Receives crossOffset, so the stroke can follow the shifted crossing line.
        DrawStroke(context, range, crossOffset);
    }
}
