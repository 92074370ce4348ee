using System;
using System.Collections;
using System.Drawing;

internal partial struct BarChartLayout {
    /// <summary>
    /// Lays out every bar of the series and returns one object[5] entry per drawn bar: series
    /// number, point index, unclipped bounds, category axis and an above flag. RenderPendingLabels
    /// unpacks entries in that same order. Along the way it stores fill and frame bounds on each
    /// point and registers error-bar points. Overlap and gap width come from the first series on
    /// the axis, as percentages divided by 100. Without that series they default to 0 and 1.5.
    /// </summary>
    private static ArrayList LayoutLabels(RenderContext context, DataSeries2 series, Rectangle plotBounds, float baseline, double crossValue) {
        ChartArea chart = series.GetChartArea();
        LayoutEngine layout = chart.GetLayout();
        AxisKind axisKind = series.GetAxisKind();
        float overlap = 0f;
        float gapWidth = 1.5f;
        DataSeries2 firstSeries = layout.GetSeries(axisKind);
        if (firstSeries != null) {
            overlap = firstSeries.Overlap() / 100f;
            gapWidth = firstSeries.GapWidth() / 100f;
        }

        AxisRange categoryAxis;
        AxisRange valueAxis;
        int seriesCount;
        ArrayList categories;
        if (axisKind == AxisKind.Primary) {
            categoryAxis = chart.PrimaryCategoryAxis();
            valueAxis = chart.PrimaryValueAxis();
            seriesCount = layout.SeriesCount(AxisKind.Primary);
            categories = ListBuilder.BuildCategoryList(layout.PrimaryCategories(), chart.Is1904DateSystem());
        } else {
            categoryAxis = chart.SecondaryCategoryAxis();
            valueAxis = chart.SecondaryValueAxis();
            seriesCount = layout.SeriesCount(AxisKind.Secondary);
            categories = ListBuilder.BuildCategoryList(layout.SecondaryCategories(), chart.Is1904DateSystem());
        }

        // On a log axis the maximum, minimum and cross value are all converted, so the height
        // below works in one scale.
        double maximum = valueAxis.IsLogScale() ? valueAxis.ToLogScale(valueAxis.Maximum()) : valueAxis.Maximum();
        double minimum = valueAxis.IsLogScale() ? valueAxis.ToLogScale(valueAxis.Minimum()) : valueAxis.Minimum();
        if (valueAxis.IsLogScale()) {
            crossValue = valueAxis.ToLogScale(crossValue);
        }

        ArrayList result = new ArrayList();
        int categoryCount = categories.Count;
        AxisScale scale = categoryAxis.BaseUnit();
        int firstCategory = (int)categoryAxis.Minimum();
        int lastCategory = (int)categoryAxis.Maximum();
        // The category axis or the chart may turn crossing between on. Crossing between adds one
        // slot beyond the date difference. Otherwise the count is raised to at least 1, so the
        // division into slotWidth never divides by zero.
        bool between = categoryAxis.CrossesBetween() || chart.CrossesBetween();
        int slotCount;
        if (between) {
            slotCount = GridRenderer.DateDifference(scale, lastCategory, firstCategory, chart.Is1904DateSystem()) + 1;
        } else {
            slotCount = GridRenderer.DateDifference(scale, lastCategory, firstCategory, chart.Is1904DateSystem());
            if (slotCount == 0) {
                slotCount = 1;
            }
        }

        double slotWidth = (double)plotBounds.Width / slotCount;
        for (int index = 0; index < categoryCount; index++) {
            DataPoint2 point = series.Points().Get(index);
            // A slot holds seriesCount bars minus the overlapped parts, plus one gap. Example:
            // slotWidth 70, two series, overlap 0, gap 1.5 gives 70 / 3.5 = 20 wide bars and a 30
            // wide gap. With overlap 0.5 the divisor is 3, so bars are about 23.3 wide.
            float barWidth = (float)(slotWidth / (seriesCount - overlap * (seriesCount - 1) + gapWidth));
            float overlapWidth = barWidth * overlap;
            float gapSize = barWidth * gapWidth;
            // The category text must parse as an integer, or int.Parse throws. It is snapped to
            // the start of its interval before the slot is found.
            int category = int.Parse(categories[index].ToString());
            category = GridRenderer.StartOfInterval(scale, category, chart.Is1904DateSystem());
            int slot = GridRenderer.DateDifference(scale, category, firstCategory, chart.Is1904DateSystem());
            float offset = (float)(slotWidth * slot);
            // When not crossing between, the category sits on a tick, so the group is shifted back
            // half a slot to centre on it.
            if (!between) {
                offset -= (float)(slotWidth / 2d);
            }

            float left;
            // A reversed axis mirrors the offset from the right edge. It also subtracts barWidth
            // so the bar still extends to the right of left.
            if (categoryAxis.IsReversed()) {
                left = plotBounds.X + plotBounds.Width - offset - gapSize / 2f - barWidth - 1f;
            } else {
                left = plotBounds.X + offset + gapSize / 2f + 1f;
            }

            // This is the series' position among bar series on this axis. If it is missing, the
            // entries gathered so far are returned at once.
            int seriesIndex = layout.IndexOf(series, axisKind, new ElementKind2[] { ElementKind2.Bar });
            if (seriesIndex == -1) {
                return result;
            }
            int seriesNumber = series.GetIndex();
            if (categoryAxis.IsReversed()) {
                // Each earlier series shifts the bar by barWidth minus the overlap. Example: width
                // 20 with overlap 0.5 steps by 10.
                left -= seriesIndex * (barWidth - overlapWidth);
            } else {
                left += seriesIndex * (barWidth - overlapWidth);
            }

            // Blank or missing points are skipped after positioning, so they produce no entry and
            // keep their slot empty.
            if (point == null || point.IsBlank()) {
                continue;
            }

            double value = point.Value();
            // The height is signed and positive when the value lies below the cross value.
            // Example: cross 0, value 50, range 100, plot height 200 gives -100.
            float height = (float)(crossValue - value) / (float)(maximum - minimum) * plotBounds.Height;
            // This is captured before the sign flip below. Zero-height bars skip FitCellBounds.
            bool zeroHeight = height == 0f;

            PlotSeries errorBars = series.ErrorBars();
            // Custom kind reads plus and minus per point index, using 0 when the list is too
            // short. FixedValue uses Opacity as both amounts. Percentage takes that many percent
            // of the absolute value.
            if (errorBars != null && errorBars.MarkerShape() != ValueKind4.None) {
                PointF center = new PointF(left + barWidth / 2f, baseline);
                double plus = 0d;
                double minus = 0d;
                switch (errorBars.Kind()) {
                case LabelPosition2.Custom:
                    plus = errorBars.Labels().Count > index ? errorBars.ConvertToDouble(errorBars.Labels()[index]) : 0d;
                    minus = errorBars.PointValues().Count > index ? errorBars.ConvertToDouble(errorBars.PointValues()[index]) : 0d;
                    break;
                case LabelPosition2.FixedValue:
                    plus = errorBars.Opacity();
                    minus = plus;
                    break;
                case LabelPosition2.Percentage:
                    plus = errorBars.Opacity() * Math.Abs(value) / 100d;
                    minus = plus;
                    break;
                }
                float plusLength = (float)plus / (float)(maximum - minimum) * plotBounds.Height;
                float minusLength = (float)minus / (float)(maximum - minimum) * plotBounds.Height;
                // For negative values the plus length is negated, so it points along the bar's own
                // direction.
                if (value < 0d) {
                    plusLength = -plusLength;
                }
                // The signed height moves the error-bar centre from the baseline to the bar's end.
                if (valueAxis.IsReversed()) {
                    center.Y -= height;
                } else {
                    center.Y += height;
                }
                errorBars.AddPoint(center, plusLength, minusLength);
            }

            // This turns the signed height into a positive rectangle. In the example, height -100
            // becomes 100 and top becomes baseline - 100, so the bar rises above the baseline.
            float top = baseline;
            if (valueAxis.IsReversed()) {
                if (height < 0f) {
                    height = -height;
                } else {
                    top -= height;
                }
            } else if (height < 0f) {
                height = -height;
                top -= height;
            }

            // The extra pixel of height is kept in fullBounds, an unclipped copy that labels are
            // placed against.
            RectangleF barBounds = new RectangleF(left, top, barWidth, height + 1f);
            RectangleF fullBounds = new RectangleF(barBounds.X, barBounds.Y, barBounds.Width, barBounds.Height);
            if (barBounds.Y < plotBounds.Y) {
                barBounds.Height -= plotBounds.Y - barBounds.Y;
                barBounds.Y = plotBounds.Y;
            }
            // The bottom may overhang the plot by one pixel before it is clipped.
            if (barBounds.Bottom > plotBounds.Bottom + 1) {
                barBounds.Height -= barBounds.Bottom - plotBounds.Bottom;
            }
            // Bars wholly outside the plot horizontally get no entry.
            if (!(barBounds.Right >= plotBounds.X) || !(barBounds.Left <= plotBounds.Right)) {
                continue;
            }
            if (barBounds.X < plotBounds.X) {
                barBounds.Width -= plotBounds.X - barBounds.X;
                barBounds.X = plotBounds.X;
            } else if (barBounds.Right > plotBounds.Right) {
                barBounds.Width -= barBounds.Right - plotBounds.Right;
            }
            // Bars clipped narrower than about a third of their width are dropped. Example: with
            // barWidth 20 the visible width must reach about 5.33.
            if (!(barBounds.Width + 1f >= (barWidth - 1f) / 3f)) {
                continue;
            }

            if (!zeroHeight) {
                FitCellBounds(context, point, barBounds, baseline, valueAxis, plotBounds);
            }

            bool above;
            // At value zero the bar has no extent, so the axis direction decides the side.
            if (barBounds.Y < baseline) {
                above = true;
            } else if (value == 0d) {
                above = !valueAxis.IsReversed();
            } else {
                above = false;
            }

            object[] entry = new object[5];
            entry[0] = seriesNumber;
            entry[1] = index;
            entry[2] = fullBounds;
            entry[3] = categoryAxis;
            entry[4] = above;
            result.Add(entry);
        }
        return result;
    }

    /// <summary>
    /// Bounds are stored on the point only when it has a fill or a visible frame. RectangleF is a
    /// struct, so the trimming here never changes the caller's rectangle. The background is cut at
    /// the plot bottom unless the frame allows overflow. The frame is then shrunk by half its line
    /// width.
    /// </summary>
    private static void FitCellBounds(RenderContext context, DataPoint2 point, RectangleF bounds, float baseline, AxisRange valueAxis, Rectangle plotBounds) {
        if (point.Background().Mode() != 0 || point.Frame().IsVisible()) {
            point.SetBounds(new RectangleF(bounds.X, bounds.Y, bounds.Width, bounds.Height));
        }
        ResetCellStyle(point);
        if (point.Background().Mode() != 0) {
            if (bounds.Bottom > plotBounds.Bottom && !point.Frame().AllowOverflow()) {
                bounds.Height -= bounds.Bottom - plotBounds.Bottom;
            }
            point.Background().SetBounds(bounds);
        }
        bounds.Width -= point.Frame().LineWidth() / 2f;
        bounds.Height -= point.Frame().LineWidth() / 2f;
        point.Frame().SetBounds(bounds);
    }

    /// <summary>
    /// Styling is applied only to shared-brush backgrounds without a custom fill and with a nonzero
    /// mode. Owners with a style number above 16 take the automatic colour. Others get white when
    /// no colour is set, plus a black frame if the frame has a fill mode.
    /// </summary>
    internal static void ResetCellStyle(DataPoint2 point) {
        CellBackground background = point.Background();
        PlotArea frame = point.Frame();
        bool useSharedBrush = background.UseSharedBrush();
        if (!useSharedBrush || background.IsCustomFill() || background.Mode() == 0) {
            return;
        }
        if (point.GetOwner().StyleNumber() > 16) {
            background.DisplayColor(background.AutomaticColor());
            return;
        }
        if (background.DisplayColor().IsEmpty) {
            background.DisplayColor(Color.White);
        }
        if (frame.GetFillMode() != FillMode.None) {
            frame.SetColor(Color.Black);
        }
    }

    internal static void RenderPendingLabels(RenderContext context, ChartArea chart, ArrayList entries) {
        for (int index = 0; index < entries.Count; index++) {
            object[] entry = (object[])entries[index];
            int seriesIndex = (int)entry[0];
            int pointIndex = (int)entry[1];
            RectangleF bounds = (RectangleF)entry[2];
            AxisRange axis = (AxisRange)entry[3];
            bool above = (bool)entry[4];
            // The zoom is the chart factor scaled by PercentMultiplier and cast to int. It is
            // recomputed for each entry.
            int zoom = (int)(chart.ZoomFactor() * MathHelper.PercentMultiplier);
            PlaceLabel(context, axis, seriesIndex, pointIndex, bounds, above, zoom);
        }
    }

    private static void PlaceLabel(RenderContext context, AxisRange axis, int seriesIndex, int pointIndex, RectangleF bounds, bool above, int zoom) {
        LayoutEngine layout = axis.GetChartArea().GetLayout();
        LabelInfo label = layout.GetSeries(seriesIndex).Points().Get(pointIndex).Label();
        SizeF size = TextFormatter2.MeasureLabel(context, axis, layout, seriesIndex, pointIndex, zoom);
        // The label is always centred horizontally on the bar.
        float left = bounds.X + bounds.Width / 2f - size.Width / 2f;
        float top;
        LabelPosition position = label.Position();
        // An Automatic position resolves to the series' own label placement.
        if (position == LabelPosition.Automatic) {
            position = TextFormatter2.ToLabelPosition(layout.GetSeries(seriesIndex).LabelPlacement());
        }

        switch (position) {
        case LabelPosition.Center:
            top = bounds.Y + bounds.Height / 2f - size.Height / 2f;
            break;
        // InsideBase sits at the baseline end. For a bar above the baseline that is its bottom,
        // one pixel in; for a bar below, its top plus 5.
        case LabelPosition.InsideBase:
            top = above ? bounds.Y + bounds.Height - size.Height - 1 : bounds.Y + 5;
            break;
        case LabelPosition.InsideEnd:
            top = above ? bounds.Y + 5 : bounds.Y + bounds.Height - size.Height - 1;
            break;
        // Any other position puts the label outside the bar's end, 1 pixel above it or 5 below it.
        default:
            top = above ? bounds.Y - size.Height - 1 : bounds.Y + bounds.Height + 5;
            break;
        }

        // For bar series, a label above the baseline is lifted until its bottom plus padding stays
        // within the bar's bottom. A label below is pushed down to the bar's top.
        if (layout.GetSeries(seriesIndex).HasElement(new ElementKind2[] { ElementKind2.Bar })) {
            if (above) {
                if (top + TextFormatter2.LabelPadding + size.Height > bounds.Bottom) {
                    top -= top + TextFormatter2.LabelPadding + size.Height - bounds.Bottom;
                }
            } else if (top < bounds.Y) {
                top += bounds.Y - top;
            }
        }

        // The bounds are rounded to whole pixels, and Update runs before drawing so ContentBounds
        // reflects the new area.
        label.Area().Bounds = new Rectangle(MathHelper.RoundCoordinate(left), MathHelper.RoundCoordinate(top), MathHelper.RoundLength(size.Width), MathHelper.RoundLength(size.Height));
        label.Area().Update();
        TextFormatter2.DrawLabel(context, axis, layout, seriesIndex, pointIndex, label.Area().ContentBounds);
    }
}
