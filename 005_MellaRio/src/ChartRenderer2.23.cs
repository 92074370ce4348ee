/*
 * Lays out each point of one bar series as a rectangle clipped to the plot area, passes non-zero
 * bars to DrawLabelCell, queues error bars and returns one row per kept bar. Primary or secondary
 * axes are picked from the series' axis group, and a date category axis is handed to the
 * five-argument overload instead. Bar width, gap and series offset come from the overlap and gap
 * width of the group's first series. Each row is an object array of colour index, point index,
 * clipped bounds, category axis and a flag saying whether the label goes above the bar.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct ChartRenderer2
{
    internal static ArrayList CollectLabelRows(RenderContext context, DataSeries series, Rectangle plotArea, float baseline, double crossValue, int pointCount)
    {
        ArrayList rows = new ArrayList();
        ChartModel2 chart = series.GetChart();
        SeriesCollection seriesList = chart.GetSeries();
        AxisKind axisGroup = series.GetAxisGroup();
        ValueRange categoryAxis;
        ValueRange valueAxis;
        int barSeriesCount;
        if (axisGroup == AxisKind.Primary)
        {
            categoryAxis = chart.GetCategoryAxis();
            valueAxis = chart.GetValueAxis();
            barSeriesCount = seriesList.CountSeries(AxisKind.Primary);
        }
        else
        {
            categoryAxis = chart.GetSecondaryCategoryAxis();
            valueAxis = chart.GetSecondaryValueAxis();
            barSeriesCount = seriesList.CountSeries(AxisKind.Secondary);
        }

        if (categoryAxis.GetScaleKind() == ScaleKind2.Date)
        {
            return CollectLabelRows(context, series, plotArea, baseline, crossValue);
        }

        // Maximum, minimum and cross value are moved onto the log scale together, so the height
        // ratio later divides like with like.
        double axisMax = valueAxis.IsLogarithmic() ? MathHelper2.ToLog(valueAxis.GetMaximum()) : valueAxis.GetMaximum();
        double axisMin = valueAxis.IsLogarithmic() ? MathHelper2.ToLog(valueAxis.GetMinimum()) : valueAxis.GetMinimum();
        crossValue = valueAxis.IsLogarithmic() ? MathHelper2.ToLog(crossValue) : crossValue;

        // Defaults used when the group has no first series: no overlap and a gap of 1.5 bar
        // widths; stored settings are percentages, hence the division by 100.
        float overlap = 0f;
        float gapWidth = 1.5f;
        DataSeries groupSeries = chart.GetSeries().GetFirstSeries(axisGroup);
        if (groupSeries != null)
        {
            overlap = groupSeries.GetOverlap() / 100f;
            gapWidth = groupSeries.GetGapWidth() / 100f;
        }

        int categoryCount;
        int categoryTotal = pointCount;
        if (categoryAxis.HasMaximum)
        {
            categoryTotal = (int)categoryAxis.GetMaximum();
        }
        // Between categories, n categories give n slots; on tick marks, n points span n-1
        // intervals, kept at least 1 to avoid dividing by zero. With 5 points and width 400: 80
        // pixels versus 100.
        bool betweenCategories = categoryAxis.IsBetweenCategories() || chart.IsCategoryBanded();
        if (betweenCategories)
        {
            categoryCount = categoryTotal;
        }
        else
        {
            categoryCount = categoryTotal - 1;
            if (categoryCount == 0)
            {
                categoryCount = 1;
            }
        }

        double categoryWidth = (double)plotArea.Width / (double)categoryCount;
        // Position among the group's bar series; -1 means this series is not a bar series, so an
        // empty list is returned.
        int seriesIndex = seriesList.IndexOfSeries(series, axisGroup, new TokenKind[] { TokenKind.Bar });
        if (seriesIndex == -1)
        {
            return rows;
        }

        int colorIndex = series.GetIndex();
        SampleCollection points = series.GetPoints();
        for (int pointIndex = 0; pointIndex < points.Count; pointIndex++)
        {
            DataPoint3 point = points.GetSample(pointIndex);
            // E.g. category width 100, 2 series, overlap 0, gap 1.5: bar width 100/3.5 ≈ 28.57,
            // gap ≈ 42.86, and series 1 starts at 100*i + 21.43 + 28.57.
            float barWidth = (float)categoryWidth / (barSeriesCount - overlap * (barSeriesCount - 1) + gapWidth);
            float overlapWidth = barWidth * overlap;
            float gapSize = barWidth * gapWidth;
            float seriesOffset = seriesIndex * (barWidth - overlapWidth);
            float barX = (float)categoryWidth * pointIndex + gapSize / 2f + seriesOffset;
            if (!categoryAxis.IsBetweenCategories() && !chart.IsCategoryBanded())
            {
                // On-tick layout shifts the cluster left by half a category so it centres on the
                // tick.
                barX -= (float)(categoryWidth / 2d);
            }
            if (categoryAxis.IsReversed())
            {
                // Mirrors within the plot area; subtracting the bar width keeps barX as the left
                // edge.
                barX = plotArea.X + plotArea.Width - barX - barWidth;
            }
            else
            {
                barX = plotArea.X + barX;
            }

            // Blank or missing points produce no row and no bar.
            if (point == null || point.IsBlank())
            {
                continue;
            }

            double value = point.GetValue();
            // Signed pixel height, negative when the value lies beyond the cross value: cross 0,
            // value 50, range 0..100, height 200 gives -100.
            float barHeight = (float)(crossValue - value) / (float)(axisMax - axisMin) * plotArea.Height;
            bool isZero = false;
            if (barHeight == 0f)
            {
                isZero = true;
            }

            Axis errorBars = series.GetErrorBars();
            if (errorBars != null && errorBars.GetScaleKind() != ScaleKind.None)
            {
                // Error bars hang from the bar's horizontal centre at the baseline moved by the
                // signed height; missing custom entries count as 0, and percentage uses the
                // absolute value.
                PointF anchor = new PointF(barX + barWidth / 2f, baseline);
                double plusValue = 0d;
                double minusValue = 0d;
                switch (errorBars.GetValueKind())
                {
                    case LabelPosition.Custom:
                        plusValue = errorBars.GetPlusValues().Count > pointIndex ? errorBars.ToDouble(errorBars.GetPlusValues()[pointIndex]) : 0d;
                        minusValue = errorBars.GetMinusValues().Count > pointIndex ? errorBars.ToDouble(errorBars.GetMinusValues()[pointIndex]) : 0d;
                        break;
                    case LabelPosition.Fixed:
                        plusValue = errorBars.GetValue();
                        minusValue = plusValue;
                        break;
                    case LabelPosition.Percentage:
                        plusValue = errorBars.GetValue() * Math.Abs(value) / 100d;
                        minusValue = plusValue;
                        break;
                }
                float plusHeight = (float)plusValue / (float)(axisMax - axisMin) * plotArea.Height;
                float minusHeight = (float)minusValue / (float)(axisMax - axisMin) * plotArea.Height;
                if (valueAxis.IsReversed())
                {
                    anchor.Y -= barHeight;
                }
                else
                {
                    anchor.Y += barHeight;
                }
                errorBars.AddErrorBar(anchor, plusHeight, minusHeight);
            }

            // Turns the signed height into a positive height with barTop as the upper edge; which
            // sign moves the top up depends on whether the value axis is reversed.
            float barTop = baseline;
            if (valueAxis.IsReversed())
            {
                if (barHeight < 0f)
                {
                    barHeight = -barHeight;
                }
                else
                {
                    barTop -= barHeight;
                }
            }
            else if (barHeight < 0f)
            {
                barHeight = -barHeight;
                barTop -= barHeight;
            }

            // One extra pixel of height is added to every bar.
            RectangleF bounds = new RectangleF(barX, barTop, barWidth, (float)barHeight + 1f);
            // Clips to the plot's top, then its bottom, allowing one pixel of slack below.
            if (bounds.Y < plotArea.Y)
            {
                bounds.Height -= plotArea.Y - bounds.Y;
                bounds.Y = (float)plotArea.Y;
            }
            if (bounds.Bottom > plotArea.Bottom + 1)
            {
                bounds.Height -= bounds.Bottom - plotArea.Bottom;
            }
            // Bars wholly left or right of the plot are dropped before horizontal clipping.
            if (!(bounds.Right >= plotArea.X) || !(bounds.Left <= plotArea.Right))
            {
                continue;
            }
            if (bounds.X < plotArea.X)
            {
                bounds.Width -= plotArea.X - bounds.X;
                bounds.X = (float)plotArea.X;
            }
            else if (bounds.Right > plotArea.Right)
            {
                bounds.Width -= bounds.Right - plotArea.Right;
            }
            // Drops bars clipped below roughly a third of their width: with bar width 28.57, width
            // + 1 must reach about 9.19.
            if (!(bounds.Width + 1f >= (barWidth - 1f) / 3f))
            {
                continue;
            }

            // Zero-height bars get no cell but still yield a row.
            if (!isZero)
            {
                DrawLabelCell(context, point, bounds, chart.GetColorScheme(series.GetFormat()).GetColor(colorIndex), baseline, valueAxis);
            }

            object[] row = new object[5];
            bool showAbove;
            // The label goes above when the top edge is above the baseline; a zero value falls
            // back to the axis direction.
            if (bounds.Y < baseline)
            {
                showAbove = true;
            }
            else if (value != 0d)
            {
                showAbove = false;
            }
            else
            {
                showAbove = !valueAxis.IsReversed();
            }
            row[0] = colorIndex;
            row[1] = pointIndex;
            row[2] = bounds;
            row[3] = categoryAxis;
            row[4] = showAbove;
            rows.Add(row);
        }

        return rows;
    }
}
