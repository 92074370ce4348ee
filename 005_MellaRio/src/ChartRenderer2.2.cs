/*
 * Lays out and draws column bars for one series on a date-based category axis, then records where
 * each bar's label should go. CollectLabelRows sizes each bar from the axis ranges, the number of
 * column series, and the overlap and gap width. It clips the bar to the plot area, adds error
 * bars, and paints it through DrawLabelCell. For each bar that survives clipping it stores a
 * five-element row, which DrawLabelRows later unpacks in the same order and passes to PlaceLabel.
 * DrawHeaderCell fills and outlines an extent with that extent's own fill and border.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

internal partial struct ChartRenderer2
{
    /// <summary>
    /// Returns one row per drawn point. If the series is not among the Column series on its axis,
    /// it returns the rows gathered so far.
    /// </summary>
    private static ArrayList CollectLabelRows(RenderContext context, DataSeries series, Rectangle plotArea, float baseline, double origin)
    {
        ChartModel2 chart = series.GetChart();
        SeriesCollection allSeries = chart.GetSeriesCollection();
        AxisKind axisKind = series.GetAxisKind();
        // Without a first series on this axis, the defaults are no overlap and a gap of 1.5 bar
        // widths. The stored values are percentages, so 150 becomes 1.5.
        float overlap = 0f;
        float gapWidth = 1.5f;
        DataSeries firstSeries = chart.GetSeriesCollection().GetFirstSeries(axisKind);
        if (firstSeries != null)
        {
            overlap = firstSeries.GetOverlap() / 100f;
            gapWidth = firstSeries.GetGapWidth() / 100f;
        }

        ValueRange categoryRange;
        ValueRange valueRange;
        int seriesCount;
        ArrayList categories;
        // Any axis kind other than Primary takes its ranges, series count and category lists from
        // the secondary axis.
        if (axisKind != AxisKind.Primary)
        {
            categoryRange = chart.GetSecondaryCategoryRange();
            valueRange = chart.GetSecondaryValueRange();
            seriesCount = allSeries.CountSeries(AxisKind.Secondary);
            categories = ChartLayoutHelper.CollectChildLists((IList)chart.GetSeriesCollection().GetSecondaryCategories(), series.GetChart().IsDate1904());
        }
        else
        {
            categoryRange = chart.GetPrimaryCategoryRange();
            valueRange = chart.GetPrimaryValueRange();
            seriesCount = allSeries.CountSeries(AxisKind.Primary);
            categories = ChartLayoutHelper.CollectChildLists((IList)chart.GetSeriesCollection().GetPrimaryCategories(), series.GetChart().IsDate1904());
        }

        // On a logarithmic axis, maximum, minimum and origin are all moved to log scale so the
        // height arithmetic below uses one scale.
        double maximum = valueRange.IsLogarithmic() ? MathHelper2.ToLogScale(valueRange.GetMaximum()) : valueRange.GetMaximum();
        double minimum = valueRange.IsLogarithmic() ? MathHelper2.ToLogScale(valueRange.GetMinimum()) : valueRange.GetMinimum();
        origin = valueRange.IsLogarithmic() ? MathHelper2.ToLogScale(origin) : origin;

        ArrayList rows = new ArrayList();
        int categoryCount = categories.Count;
        ScaleInfo scale = categoryRange.GetScaleInfo();
        int minCategory = (int)categoryRange.GetMinimum();
        int maxCategory = (int)categoryRange.GetMaximum();
        int slotCount;
        // Crossing between ticks, or a category offset, adds one slot so bars sit between tick
        // marks. Otherwise a zero count is raised to 1, which keeps the division below from
        // dividing by zero.
        if (categoryRange.IsCrossBetween() || chart.HasCategoryOffset())
        {
            slotCount = LabelLayout2.CountYearsBetween(scale, maxCategory, minCategory, series.GetChart().IsDate1904()) + 1;
        }
        else
        {
            slotCount = LabelLayout2.CountYearsBetween(scale, maxCategory, minCategory, series.GetChart().IsDate1904());
            if (slotCount == 0)
            {
                slotCount = 1;
            }
        }

        // For example, a 600-pixel plot with 12 slots gives a slot width of 50.
        double slotWidth = (double)plotArea.Width / (double)slotCount;
        for (int index = 0; index < categoryCount; index++)
        {
            DataPoint3 point = series.GetPoints().GetItem(index);
            // The slot holds seriesCount bars minus the overlapped parts, plus one gap. With 2
            // series, no overlap and a gap of 1.5, the bar width is 50 / 3.5 ≈ 14.29 and the gap
            // is ≈ 21.43.
            float barWidth = (float)(slotWidth / (seriesCount - overlap * (seriesCount - 1) + gapWidth));
            float overlapWidth = barWidth * overlap;
            float gapSize = barWidth * gapWidth;
            int category = int.Parse(categories[index].ToString());
            // Truncating the category to its period gives points in the same period the same slot
            // index.
            category = LabelLayout2.TruncateToPeriod(scale, category, series.GetChart().IsDate1904());
            int slotIndex = LabelLayout2.CountYearsBetween(scale, category, minCategory, series.GetChart().IsDate1904());
            float slotOffset = (float)(slotWidth * slotIndex);
            // When the axis does not cross between ticks, the slot is centred on its tick, so it
            // is moved half a slot left.
            if (!categoryRange.IsCrossBetween() && !chart.HasCategoryOffset())
            {
                slotOffset -= (float)(slotWidth / 2d);
            }

            float left;
            if (!categoryRange.IsReversed())
            {
                left = plotArea.X + slotOffset + gapSize / 2f + 1f;
            }
            else
            {
                // A reversed axis measures from the right edge and subtracts the bar width, so
                // left is still the bar's left edge.
                left = plotArea.X + plotArea.Width - slotOffset - gapSize / 2f - barWidth - 1f;
            }

            int seriesIndex = allSeries.GetSeriesIndex(series, axisKind, new TokenKind[] { TokenKind.Column });
            if (seriesIndex == -1)
            {
                return rows;
            }

            int seriesNumber = series.GetIndex();
            if (!categoryRange.IsReversed())
            {
                // Each later series is shifted by one bar width minus the overlap. With index 1,
                // width 14.29 and no overlap, the shift is 14.29.
                left += seriesIndex * (barWidth - overlapWidth);
            }
            else
            {
                left -= seriesIndex * (barWidth - overlapWidth);
            }

            // Empty points are skipped only after the series check, so a missing series still ends
            // the loop.
            if (point == null || point.IsEmpty())
            {
                continue;
            }

            double value = point.GetValue();
            // Height is origin minus value, scaled to pixels, so a value above the origin gives a
            // negative height. With origin 0, value 50, range 0–100 and a 200-pixel plot, height
            // is −100.
            float height = (float)(origin - value) / (float)(maximum - minimum) * plotArea.Height;
            bool isZeroHeight = false;
            // A zero-height bar is not painted but still gets a row, so its label is placed.
            if (height == 0f)
            {
                isZeroHeight = true;
            }

            Axis errorBar = series.GetErrorBar();
            // The error bar is anchored at the bar's horizontal centre and moved from the baseline
            // to the bar's end by the same height. Custom values fall back to 0 when their list is
            // shorter than the point index. Percentage amounts use the absolute value.
            if (errorBar != null && errorBar.GetScaleKind() != ScaleKind.None)
            {
                PointF anchor = new PointF(left + barWidth / 2f, baseline);
                double plus = 0d;
                double minus = 0d;
                float plusLength = 0f;
                float minusLength = 0f;
                switch (errorBar.GetLabelPosition())
                {
                    case LabelPosition.Custom:
                        plus = errorBar.GetPlusValues().Count > index ? errorBar.ToValue(errorBar.GetPlusValues()[index]) : 0d;
                        minus = errorBar.GetMinusValues().Count > index ? errorBar.ToValue(errorBar.GetMinusValues()[index]) : 0d;
                        break;
                    case LabelPosition.FixedValue:
                        plus = errorBar.GetAmount();
                        minus = plus;
                        break;
                    case LabelPosition.Percentage:
                        plus = errorBar.GetAmount() * Math.Abs(value) / 100d;
                        minus = plus;
                        break;
                }

                plusLength = (float)plus / (float)(maximum - minimum) * plotArea.Height;
                minusLength = (float)minus / (float)(maximum - minimum) * plotArea.Height;
                if (valueRange.IsReversed())
                {
                    anchor.Y -= height;
                }
                else
                {
                    anchor.Y += height;
                }

                errorBar.AddBar(anchor, plusLength, minusLength);
            }

            // A negative height is flipped and the top moved up by it. On a non-reversed axis, for
            // example, height −100 becomes a 100-pixel bar whose top is 100 pixels above the
            // baseline.
            float top = baseline;
            if (valueRange.IsReversed())
            {
                if (height < 0f)
                {
                    height = -height;
                }
                else
                {
                    top -= height;
                }
            }
            else if (height < 0f)
            {
                height = -height;
                top -= height;
            }

            RectangleF cell = new RectangleF(left, top, barWidth, height + 1f);
            // The top is clipped to the plot area. The bottom is clipped only when it overshoots
            // by more than one pixel.
            if (cell.Y < plotArea.Y)
            {
                cell.Height -= plotArea.Y - cell.Y;
                cell.Y = plotArea.Y;
            }

            if (cell.Bottom > plotArea.Bottom + 1)
            {
                cell.Height -= cell.Bottom - plotArea.Bottom;
            }

            // Bars lying entirely to the left or right of the plot area are dropped.
            if (!(cell.Right >= plotArea.X) || !(cell.Left <= plotArea.Right))
            {
                continue;
            }

            if (cell.X < plotArea.X)
            {
                cell.Width -= plotArea.X - cell.X;
                cell.X = plotArea.X;
            }
            else if (cell.Right > plotArea.Right)
            {
                cell.Width -= cell.Right - plotArea.Right;
            }

            // Bars clipped to less than about a third of their width are dropped. With a width of
            // 14.29 the threshold is (14.29 − 1) / 3 ≈ 4.43, so the clipped width must be at least
            // about 3.43.
            if (!(cell.Width + 1f >= (barWidth - 1f) / 3f))
            {
                continue;
            }

            if (!isZeroHeight)
            {
                DrawLabelCell(context, point, cell, chart.GetPalette(series.GetStyle()).GetColor(seriesNumber), baseline, valueRange);
            }

            // The element order here must match the unpacking in DrawLabelRows.
            object[] row = new object[5];
            bool isAboveBaseline;
            if (cell.Y < baseline)
            {
                isAboveBaseline = true;
            }
            else if (value != 0d)
            {
                isAboveBaseline = false;
            }
            else
            {
                // A zero value on the baseline counts as above it, unless the value axis is
                // reversed.
                isAboveBaseline = !valueRange.IsReversed();
            }

            row[0] = seriesNumber;
            row[1] = index;
            row[2] = cell;
            row[3] = categoryRange;
            row[4] = isAboveBaseline;
            rows.Add(row);
        }

        return rows;
    }

    /// <summary>
    /// Paints one bar: its fill, which may be inverted for bars past the baseline, then its border,
    /// then an optional shadow. bounds is a copy, so the adjustments here stay local.
    /// </summary>
    private static void DrawLabelCell(RenderContext context, DataPoint3 point, RectangleF bounds, Color color, float baseline, ValueRange valueRange)
    {
        if ((int)point.GetFill().GetFillType() != 0 || point.GetBorder().IsVisible())
        {
            // The point keeps its bounds only when it has a fill or a visible border.
            point.SetBounds(new RectangleF(bounds.X, bounds.Y, bounds.Width, bounds.Height));
        }

        // Bars narrower than 10 pixels have their X truncated to a whole pixel.
        if (bounds.Width < 10f)
        {
            bounds.X = (float)(int)bounds.X;
        }

        bool invertIfNegative = point.GetSeries().GetFormat().GetFill().GetInvertIfNegative();
        // A point with a non-automatic fill uses its own invert setting instead of the series
        // format's setting.
        if (!point.GetFill().IsAutomatic)
        {
            invertIfNegative = point.GetFill().GetInvertIfNegative();
        }

        bool invert = false;
        // Inversion applies when the bar reaches more than 2 pixels below the baseline on a normal
        // axis, or above it on a reversed axis.
        if (bounds.Bottom - 2f > baseline && invertIfNegative && !valueRange.IsReversed())
        {
            invert = true;
        }
        else if (bounds.Y + 2f < baseline && invertIfNegative && valueRange.IsReversed())
        {
            invert = true;
        }

        if ((int)point.GetFill().GetFillType() != 0)
        {
            using (Brush brush = BrushPainter.CreateBrush(point.GetFill(), bounds, invert))
            {
                bounds.Y -= 0.5f;
                context.FillRectangle(brush, bounds);
            }
        }

        // Width and height shrink by half the border width, but only when larger than it, so the
        // stroke stays inside the bar.
        if (bounds.Width > point.GetBorder().GetWidth().ToPoints() / 2d)
        {
            bounds.Width -= (float)(point.GetBorder().GetWidth().ToPoints() / 2d);
        }

        if (bounds.Height > point.GetBorder().GetWidth().ToPoints() / 2d)
        {
            bounds.Height -= (float)point.GetBorder().GetWidth().ToPoints() / 2f;
        }

        PenFactory.DrawBorder(context, bounds, point.GetBorder());
        bool endsAboveBaseline = false;
        // This flag is taken after the shrink and decides whether the shadow gets a bottom edge.
        if (bounds.Bottom - 2f < baseline)
        {
            endsAboveBaseline = true;
        }

        if (!point.HasShadow())
        {
            return;
        }

        // There is no shadow when the point has neither a fill nor a border line style.
        if ((int)point.GetFill().GetFillType() == 0 && (int)point.GetBorder().GetLineStyle() == 0)
        {
            return;
        }

        using (Pen pen = new Pen(Color.Black, 2f))
        {
            int inset = 2;
            int shift = 1;
            GraphicsPath path = new GraphicsPath();
            // The shadow is a 2-pixel black line down the right side, offset by one pixel. The
            // bottom edge is added only when the bar does not end above the baseline.
            path.AddLine(bounds.Right + shift, bounds.Y + inset, bounds.Right + shift, bounds.Bottom + shift);
            if (!endsAboveBaseline)
            {
                path.AddLine(bounds.X + inset, bounds.Bottom + shift, bounds.Right + shift, bounds.Bottom + shift);
            }

            context.DrawPath(pen, path);
        }
    }

    /// <summary>
    /// Fills the extent when it has a fill type, then draws its border only when that border is
    /// visible.
    /// </summary>
    private static void DrawHeaderCell(RenderContext context, Extent extent, RectangleF bounds)
    {
        if ((int)extent.GetFill().GetFillType() != 0)
        {
            using (Brush brush = BrushPainter.CreateBrush(extent.GetFill(), bounds))
            {
                context.FillRectangle(brush, bounds);
            }
        }

        if (!extent.GetBorder().IsVisible())
        {
            return;
        }

        // Half the border width is removed from the width, and the height is kept at least one
        // pixel so a flat extent still shows a border.
        if (bounds.Width > extent.GetBorder().GetWidth().ToPoints() / 2d)
        {
            bounds.Width -= (float)extent.GetBorder().GetWidth().ToPoints() / 2f;
        }

        if (bounds.Height < 1f)
        {
            bounds.Height = 1f;
        }

        PenFactory.DrawBorder(context, bounds, extent.GetBorder());
    }

    /// <summary>
    /// Unpacks each row from CollectLabelRows in the same element order and places its label.
    /// </summary>
    internal static void DrawLabelRows(RenderContext context, ChartModel2 chart, ArrayList rows)
    {
        for (int index = 0; index < rows.Count; index++)
        {
            object[] row = (object[])rows[index];
            int seriesNumber = (int)row[0];
            int pointIndex = (int)row[1];
            RectangleF bounds = (RectangleF)row[2];
            ValueRange range = (ValueRange)row[3];
            bool isAboveBaseline = (bool)row[4];
            // The label size is the chart scale times PixelScale, truncated to an integer.
            int scaledSize = (int)(chart.GetScale() * MathHelper2.PixelScale);
            PlaceLabel(context, range, seriesNumber, pointIndex, bounds, isAboveBaseline, scaledSize);
        }
    }
}
