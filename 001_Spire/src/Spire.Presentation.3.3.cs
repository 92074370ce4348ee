/*
 * Lays out and draws stacked vertical columns for one chart series, then returns label placement
 * records for them. BuildCellLayout picks the primary or secondary axes and hands off to
 * BuildBarLayout when the category axis is vertical. Otherwise it maps the value range onto the
 * bounds to find a baseline, splits the width into category slots and places each point's column
 * by the series' position among same-template series. Column heights stack only same-sign values
 * of earlier series at the same point. Each clipped column goes to DrawClippedEdges, which keeps
 * the previous column in a ref list so consecutive columns can be joined by a line.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct LabelLayout3 {
    /// <summary>
    /// Returns object[5] entries holding series order, point index, clipped rectangle, category
    /// axis and an above-baseline flag, one per drawn, non-hidden point; returns an empty list if
    /// the series is not among the stacked series of its axis kind.
    /// </summary>
    internal static ArrayList BuildCellLayout(RenderContext context, ChartSeries2 series, Rectangle bounds, int categoryCount) {
        ChartModel2 chart = series.Presentation();
        SymbolSet template = SymbolSet.StackedColumn;
        NodeList nodes = chart.SeriesNodes();
        ArrowType2 kind = series.Mode();
        AxisRange categoryAxis;
        AxisRange valueAxis;
        int groupCount;
        if (kind == ArrowType2.Primary) {
            categoryAxis = chart.PrimaryCategoryAxis();
            valueAxis = chart.PrimaryValueAxis();
            // groupCount is the divisor that shares each slot among stacked series of the same
            // axis kind.
            groupCount = nodes.CountByKindAndTemplate(ArrowType2.Primary, template);
        } else {
            categoryAxis = chart.SecondaryCategoryAxis();
            valueAxis = chart.SecondaryValueAxis();
            groupCount = nodes.CountByKindAndTemplate(ArrowType2.Secondary, template);
        }
        if (categoryAxis.Kind() == AxisKind.Vertical) {
            return BuildBarLayout(context, series, bounds);
        }

        // On a logarithmic axis the range ends go through ComputeLog10, so every pixel scale below
        // divides by the converted span max - min.
        double max = valueAxis.IsLogarithmic() ? GeometryHelper.ComputeLog10(valueAxis.Maximum()) : valueAxis.Maximum();
        double min = valueAxis.IsLogarithmic() ? GeometryHelper.ComputeLog10(valueAxis.Minimum()) : valueAxis.Minimum();
        float baseline;
        if (valueAxis.IsReversed()) {
            // Baseline example: max 100, min -50 and height 300 give 100/150*300 = 200, so zero
            // sits 200 px below the top, or 200 px above the bottom when reversed.
            baseline = bounds.Bottom - (float)max / (float)(max - min) * bounds.Height;
        } else {
            baseline = bounds.Y + (float)max / (float)(max - min) * bounds.Height;
        }

        float overlapRatio = series.Rotation() / 100f;
        float gapRatio = series.Duration() / 100f;
        ArrayList labels = new ArrayList();
        int slotCount;
        // Between categories gives one slot per category; on tick marks n categories span n-1
        // gaps, clamped to 1 so a single category does not divide by zero.
        if (categoryAxis.IsBetweenCategories() || chart.PlotBetweenCategories()) {
            slotCount = categoryCount;
        } else {
            slotCount = categoryCount - 1;
            if (slotCount == 0) {
                slotCount = 1;
            }
        }

        double slotWidth = (double)bounds.Width / (double)slotCount;
        float offset = 0f;
        IList stackedSeries = nodes.GetNodesByKindAndTemplates(kind, new SymbolSet[] { template });
        int seriesIndex = nodes.IndexOfNodeByKindAndTemplates(series, kind, new SymbolSet[] { template });
        if (seriesIndex == -1) {
            return new ArrayList();
        }

        int seriesOrder = series.IndexInParent();
        DataSeries points = series.Values2();
        ArrayList previousEdges = new ArrayList();
        for (int pointIndex = 0; pointIndex < points.Count; pointIndex++) {
            DataPoint point = points.GetPoint(pointIndex);
            // Example: slotWidth 120, two groups, overlap 0 and gap ratio 1.5 give barWidth
            // 120/3.5 = 34.29, gap 51.43, and series index 1 shifts right by 34.29.
            float barWidth = (float)slotWidth / (groupCount - overlapRatio * (groupCount - 1) + gapRatio);
            float overlap = barWidth * overlapRatio;
            float gap = barWidth * gapRatio;
            offset = seriesIndex * (barWidth - overlap);
            float left = (float)slotWidth * pointIndex + gap / 2f + offset;
            if (!categoryAxis.IsBetweenCategories() && !chart.PlotBetweenCategories()) {
                // On tick marks the column is centred on the tick, so it moves back half a slot.
                left -= (float)(slotWidth / 2d);
            }
            if (categoryAxis.IsReversed()) {
                // A reversed category axis mirrors the left edge across the width and subtracts
                // barWidth so the column stays inside its mirrored slot.
                left = bounds.X + bounds.Width - left - barWidth;
            } else {
                left = bounds.X + left;
            }

            ArrayList edges = new ArrayList();
            double value = point.Value();
            double stackTotal = value;
            // Positive values add only earlier positive values and negative values add only
            // earlier non-positive ones. Example: earlier values 3 and -2 with current 4 give 7;
            // with current -1 they give -3.
            if (value >= 0d) {
                for (int row = 0; row < seriesIndex; row++) {
                    DataPoint below = ((ChartSeries2)stackedSeries[row]).Values2().GetPoint(pointIndex);
                    if (below != null) {
                        double belowValue = below.Value();
                        if (belowValue > 0d) {
                            stackTotal += belowValue;
                        }
                    }
                }
            } else {
                for (int row = 0; row < seriesIndex; row++) {
                    DataPoint below = ((ChartSeries2)stackedSeries[row]).Values2().GetPoint(pointIndex);
                    if (below != null) {
                        double belowValue = below.Value();
                        if (belowValue <= 0d) {
                            stackTotal += belowValue;
                        }
                    }
                }
            }

            // barHeight is this point's own extent, while top is the distance from the baseline to
            // the far end of the whole stack, both on the same pixel scale.
            float barHeight = (float)Math.Abs(value) / (float)(max - min) * bounds.Height;
            float top = (float)Math.Abs(stackTotal) / (float)(max - min) * bounds.Height;
            bool zeroHeight = barHeight == 0f;

            ValueSeries errorBars = series.Path();
            PointF errorOrigin = new PointF(left + barWidth / 2f, baseline);
            double plus = 0d;
            double minus = 0d;
            float plusLength = 0f;
            float minusLength = 0f;
            if (errorBars != null) {
                switch (errorBars.ValueType()) {
                case LabelMode.Custom:
                    double custom = 0d;
                    try {
                        // Custom values are read per point; a missing entry counts as 0 and a
                        // conversion error is logged instead of thrown.
                        custom = errorBars.PlusValues().Count <= pointIndex ? 0d : Convert.ToDouble(errorBars.PlusValues()[pointIndex]);
                    } catch (Exception ex) {
                        GraphicsUtils.LogException(ex);
                    }
                    plus = custom;
                    try {
                        custom = errorBars.MinusValues().Count <= pointIndex ? 0d : Convert.ToDouble(errorBars.MinusValues()[pointIndex]);
                    } catch (Exception ex) {
                        GraphicsUtils.LogException(ex);
                    }
                    minus = custom;
                    break;
                case LabelMode.Fixed:
                    plus = errorBars.FixedValue();
                    minus = plus;
                    break;
                case LabelMode.Percentage:
                    // Percentage example: FixedValue 10 and value -40 give 4 in each direction.
                    plus = errorBars.FixedValue() * Math.Abs(value) / 100d;
                    minus = plus;
                    break;
                }
                plusLength = (float)plus / (float)(max - min) * bounds.Height;
                minusLength = (float)minus / (float)(max - min) * bounds.Height;
                // The error bar origin moves from the baseline to the far end of the stack, upward
                // for positive values unless the value axis is reversed.
                if (valueAxis.IsReversed()) {
                    if (value < 0d) {
                        errorOrigin.Y -= top;
                    } else {
                        errorOrigin.Y += top;
                    }
                } else {
                    if (value < 0d) {
                        errorOrigin.Y += top;
                    } else {
                        errorOrigin.Y -= top;
                    }
                }
                errorBars.Draw(errorOrigin, plusLength, minusLength);
            }

            if (valueAxis.IsReversed()) {
                // Turns the stack distance into a y coordinate. Example, not reversed: baseline
                // 200 and stack 70 px give top 130 for a positive value; a negative value starts
                // at 270 - barHeight so the column ends at the stack's far end.
                top = value < 0d ? baseline - top : baseline + top - barHeight;
            } else {
                top = value < 0d ? baseline + top - barHeight : baseline - top;
            }

            // With a visible outline the +1 below cancels, so the rectangle is barHeight tall;
            // without one it is one pixel taller.
            if (point.Outline().IsVisible()) {
                barHeight--;
            }
            RectangleF rect = new RectangleF(left, top, barWidth, barHeight + 1f);
            // The top is clipped to the bounds, but the bottom only when it overshoots by more
            // than one pixel, then it is cut back to the bounds edge.
            if (rect.Y < bounds.Y) {
                rect.Height -= bounds.Y - rect.Y;
                rect.Y = bounds.Y;
            }
            if (rect.Bottom > bounds.Bottom + 1) {
                rect.Height -= rect.Bottom - bounds.Bottom;
            }
            // Only columns that overlap the bounds horizontally are trimmed and kept; a column is
            // trimmed on the left or on the right, not both.
            if (rect.Right >= bounds.X && rect.Left <= bounds.Right) {
                if (rect.X < bounds.X) {
                    rect.Width -= bounds.X - rect.X;
                    rect.X = bounds.X;
                } else if (rect.Right > bounds.Right) {
                    rect.Width -= rect.Right - bounds.Right;
                }
                // Columns clipped to under about a third of their width are dropped; barWidth 31
                // needs width + 1 of at least 10.
                if (rect.Width + 1f >= (barWidth - 1f) / 3f) {
                    // Zero-height columns are not drawn but still receive a label entry.
                    if (!zeroHeight) {
                        DrawCellBorder(context, point, rect, chart.Palette(series.Marked()).GetColor(seriesOrder), baseline, valueAxis);
                    }
                    object[] label = new object[5];
                    bool above;
                    // A zero value counts as above the baseline unless the value axis is reversed.
                    if (rect.Y + rect.Height / 2f < baseline) {
                        above = true;
                    } else if (value == 0d) {
                        above = !valueAxis.IsReversed();
                    } else {
                        above = false;
                    }
                    label[0] = seriesOrder;
                    label[1] = pointIndex;
                    label[2] = rect;
                    label[3] = categoryAxis;
                    label[4] = above;
                    // Hidden points get no label but still contribute edges for the connecting
                    // line.
                    if (!point.IsHidden()) {
                        labels.Add(label);
                    }
                    if (series.AutoPlay()) {
                        edges.Add(rect);
                        edges.Add(above);
                    }
                }
            }
            // Called for every point; an empty edge list leaves the previous column in place, so
            // the line bridges skipped columns.
            DrawClippedEdges(context, series, ref previousEdges, edges);
        }
        return labels;
    }

    /// <summary>
    /// Draws a line from the previous column's side facing the current column to the current
    /// column's facing side, at the top or bottom corner chosen by each column's above flag, then
    /// makes the current column the previous one when it has edges.
    /// </summary>
    private static void DrawClippedEdges(RenderContext context, ChartSeries2 series, ref ArrayList previous, ArrayList current) {
        if (previous.Count > 0 && current.Count > 0 && series.AutoPlay()) {
            RectangleF previousRect = (RectangleF)previous[0];
            bool previousAbove = (bool)previous[1];
            RectangleF currentRect = (RectangleF)current[0];
            bool currentAbove = (bool)current[1];
            PointF start;
            PointF end;
            // When the current column lies to the left, as on a reversed axis, the left and right
            // sides swap.
            if (previousRect.X < currentRect.X) {
                start = previousAbove ? new PointF(previousRect.Right, previousRect.Top) : new PointF(previousRect.Right, previousRect.Bottom);
                end = currentAbove ? new PointF(currentRect.Left, currentRect.Top) : new PointF(currentRect.Left, currentRect.Bottom);
            } else {
                start = previousAbove ? new PointF(previousRect.Left, previousRect.Top) : new PointF(previousRect.Left, previousRect.Bottom);
                end = currentAbove ? new PointF(currentRect.Right, currentRect.Top) : new PointF(currentRect.Right, currentRect.Bottom);
            }
            StrokeDrawing.DrawLine(context, start, end, series.StartState());
        }
        if (current.Count > 0) {
            previous = current;
        }
    }
}
