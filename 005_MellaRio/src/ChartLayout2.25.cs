/*
 * Turns a line-chart data series into pixel points inside the plot rectangle and hands them to
 * CreateLineSegments, which fills the returned list. BuildPolyline spaces points evenly by
 * category index, and passes date-scaled category axes to BuildSegments, which places each point
 * by how many base-unit periods its date lies after the axis minimum. Both methods call
 * series.PrepareSamples before reading samples. Missing samples become gap indices, blank samples
 * sit on the baseline, and each plotted point gets its error bar drawn as soon as it is placed.
 */
#pragma warning disable
using System;
using System.Collections;
using System.Drawing;

internal partial struct ChartLayout2 {
    /// <summary>
    /// Create line chart points data
    /// </summary>
    /// <param name="context">render context</param>
    /// <param name="chart">chart model</param>
    /// <param name="series">data series</param>
    /// <param name="plotArea">chart plot area rectangle</param>
    /// <param name="baseline">vertical position of the base value</param>
    /// <param name="baseValue">base value</param>
    /// <param name="count">number of points</param>
    /// <returns>points data collection</returns>
    internal static ArrayList BuildPolyline(RenderContext context, ChartModel2 chart, DataSeries series, Rectangle plotArea, float baseline, double baseValue, int count) {
        ArrayList result = new ArrayList();
        // With fewer than two points no line can be drawn, so an empty list is returned; this
        // check comes before the date-axis branch, so it applies to date axes too.
        if (count < 2) {
            return result;
        }

        ValueRange categoryAxis;
        ValueRange valueAxis;
        if (series.GetAxisGroup() == AxisKind.Primary) {
            categoryAxis = chart.GetPrimaryCategoryAxis();
            valueAxis = chart.GetPrimaryValueAxis();
        } else {
            categoryAxis = chart.GetSecondaryCategoryAxis();
            valueAxis = chart.GetSecondaryValueAxis();
        }

        if (categoryAxis.GetScaleKind() == ScaleKind2.Date) {
            return BuildSegments(context, chart, series, plotArea, baseline, (float)baseValue);
        }

        // On a logarithmic value axis the bounds and the base value are moved to log scale, so the
        // offset formula below measures the span in that scale.
        double maximum = valueAxis.IsLogarithmic() ? MathHelper2.ToLogScale(valueAxis.GetMaximum()) : valueAxis.GetMaximum();
        double minimum = valueAxis.IsLogarithmic() ? MathHelper2.ToLogScale(valueAxis.GetMinimum()) : valueAxis.GetMinimum();
        baseValue = valueAxis.IsLogarithmic() ? MathHelper2.ToLogScale(baseValue) : baseValue;
        bool hasLabels = series.HasDataLabels();
        LabelStyle2 labelStyle = series.GetLabelStyle();
        int pointCount = count;
        // A fixed category maximum replaces count as the number of slots walked; slots past the
        // series' samples come back null and become gaps.
        if (categoryAxis.IsMaximumFixed) {
            pointCount = (int)categoryAxis.GetMaximum();
        }

        int divisions;
        // Between-category or centred layouts give each point its own slot, while tick-aligned
        // points need one interval fewer. Example with width 400 and 5 points: between gives step
        // 80 and x = 40, 120 … 360; tick-aligned gives step 100 and x = 0, 100 … 400. The clamp to
        // 1 prevents division by zero when only one slot exists.
        if (categoryAxis.IsBetweenCategories() || chart.CentersCategories()) {
            divisions = pointCount;
        } else {
            divisions = pointCount - 1;
            if (divisions == 0) {
                divisions = 1;
            }
        }

        double step = (double)plotArea.Width / (double)divisions;
        series.PrepareSamples();
        ArrayList points = new ArrayList();
        ArrayList gaps = new ArrayList();
        SampleCollection samples = series.GetSamples();
        bool hasPositive = false;
        bool hasNegative = false;
        for (int index = 0; index < pointCount; index++) {
            DataPoint3 sample = samples.GetSample(index);
            double x = (float)step * index;
            if (categoryAxis.IsBetweenCategories() || chart.CentersCategories()) {
                x += (float)(step / 2d);
            }
            // A reversed category axis mirrors the position from the right edge of the plot area.
            if (categoryAxis.IsReversed()) {
                x = plotArea.X + plotArea.Width - x;
            } else {
                x = plotArea.X + x;
            }

            // The x position is computed first but not used for a null sample; only its index is
            // kept so the line can be broken there.
            if (sample == null) {
                gaps.Add(index);
                continue;
            }
            if (sample.IsBlank()) {
                AddPoint(new PointF((float)x, baseline), points);
                continue;
            }

            double value = sample.GetValue();
            if (value > 0d) {
                hasPositive = true;
            } else if (value < 0d) {
                hasNegative = true;
            }

            double y = baseline;
            // The value's distance from the base value is scaled by plot height over the axis
            // span. Example: baseline 300, base 0, min 0, max 100, height 200, value 25 gives
            // offset 50 and y = 250, because screen y grows downward; a reversed axis adds the
            // offset instead.
            double offset = (value - baseValue) / (maximum - minimum) * plotArea.Height;
            if (valueAxis.IsReversed()) {
                y += offset;
            } else {
                y -= offset;
            }

            PointF point = new PointF((float)x, (float)y);
            // When the series has a visible line and the last point falls within 1 pixel of the
            // plot's right edge, that point is moved 1 pixel to the right.
            if (!series.GetLineFormat().IsNone() && index == pointCount - 1 && plotArea.Right - point.X <= 1f) {
                point.X += 1f;
            }
            AddPoint(point, points);

            Axis errorBars = series.GetErrorBars();
            double plus = 0d;
            double minus = 0d;
            float plusHeight = 0f;
            float minusHeight = 0f;
            // Custom error bars read per-point plus and minus lists and use 0 where a list is
            // shorter than the index; Fixed uses one amount both ways; Percentage takes that
            // percent of the absolute value, so amount 10 and value -50 give 5. Other kinds leave
            // both at 0. Heights use the same span scaling as the points.
            if (errorBars != null) {
                switch (errorBars.GetValueKind()) {
                case LabelPosition.Custom:
                    plus = errorBars.GetPlusValues().Count > index ? errorBars.ToDouble(errorBars.GetPlusValues()[index]) : 0d;
                    minus = errorBars.GetMinusValues().Count > index ? errorBars.ToDouble(errorBars.GetMinusValues()[index]) : 0d;
                    break;
                case LabelPosition.Fixed:
                    plus = errorBars.GetAmount();
                    minus = plus;
                    break;
                case LabelPosition.Percentage:
                    plus = errorBars.GetAmount() * Math.Abs(value) / 100d;
                    minus = plus;
                    break;
                }
                plusHeight = (float)plus / (float)(maximum - minimum) * plotArea.Height;
                minusHeight = (float)minus / (float)(maximum - minimum) * plotArea.Height;
                errorBars.Draw(point, plusHeight, minusHeight);
            }
        }

        // Encodes the sign mix for CreateLineSegments: 1 only positive, 2 only negative, 3 both, 0
        // when no sample had a nonzero value.
        int sign = 0;
        if (hasPositive && !hasNegative) {
            sign = 1;
        } else if (!hasPositive && hasNegative) {
            sign = 2;
        } else if (hasPositive && hasNegative) {
            sign = 3;
        }

        CreateLineSegments(context, series, points, gaps, baseline, hasLabels, labelStyle, result, categoryAxis, plotArea, sign);
        return result;
    }

    /// <summary>
    /// Date-axis variant: the point count comes from the collected category values rather than a
    /// count argument, and the value axis bounds are used as they are, without log conversion.
    /// </summary>
    private static ArrayList BuildSegments(RenderContext context, ChartModel2 chart, DataSeries series, Rectangle plotArea, float baseline, float baseValue) {
        ArrayList result = new ArrayList();
        ValueRange categoryAxis;
        ValueRange valueAxis;
        ArrayList categories;
        if (series.GetAxisGroup() == AxisKind.Primary) {
            categoryAxis = chart.GetPrimaryCategoryAxis();
            valueAxis = chart.GetPrimaryValueAxis();
            categories = ChartLayoutHelper.CollectChildLists((IList)chart.GetSeries().GetPrimaryCategoryValues(), chart.IsDate1904());
        } else {
            categoryAxis = chart.GetSecondaryCategoryAxis();
            valueAxis = chart.GetSecondaryValueAxis();
            categories = ChartLayoutHelper.CollectChildLists((IList)chart.GetSeries().GetSecondaryCategoryValues(), chart.IsDate1904());
        }

        double minimum = valueAxis.GetMinimum();
        double maximum = valueAxis.GetMaximum();
        bool hasLabels = series.HasDataLabels();
        LabelStyle2 labelStyle = series.GetLabelStyle();
        int count = categories.Count;
        ScaleInfo baseUnit = categoryAxis.GetBaseUnit();
        int firstDate = (int)categoryAxis.GetMinimum();
        int lastDate = (int)categoryAxis.GetMaximum();
        int divisions;
        if (categoryAxis.IsBetweenCategories() || chart.CentersCategories()) {
            // Divisions are the number of base-unit periods between the first and last axis dates,
            // plus one slot when points are centred between categories.
            divisions = LabelLayout2.CountYearsBetween(baseUnit, lastDate, firstDate, chart.IsDate1904()) + 1;
        } else {
            divisions = LabelLayout2.CountYearsBetween(baseUnit, lastDate, firstDate, chart.IsDate1904());
            if (divisions == 0) {
                divisions = 1;
            }
        }

        double step = (double)plotArea.Width / (double)divisions;
        series.PrepareSamples();
        ArrayList points = new ArrayList();
        ArrayList gaps = new ArrayList();
        for (int index = 0; index < count; index++) {
            DataPoint3 sample = series.GetSamples().GetSample(index);
            // Each category value is parsed as an integer date serial and truncated to the start
            // of its base-unit period. Its slot index is its distance in periods from the axis
            // minimum.
            int date = int.Parse(categories[index].ToString());
            date = LabelLayout2.TruncateToPeriod(baseUnit, date, chart.IsDate1904());
            int position = LabelLayout2.CountYearsBetween(baseUnit, date, firstDate, chart.IsDate1904());
            float offset = (float)(step * position);
            LabelLayout2.CountYearsBetween(baseUnit, LabelLayout2.AddDateUnits(categoryAxis.GetBaseUnit(), categoryAxis.GetMajorUnitScale(), (int)categoryAxis.GetMajorUnit(), date, chart.IsDate1904()), date, chart.IsDate1904());
            if (categoryAxis.IsBetweenCategories() || chart.CentersCategories()) {
                offset += (float)(step / 2d);
            }

            float x;
            if (categoryAxis.IsReversed()) {
                x = plotArea.X + plotArea.Width - offset;
            } else {
                x = plotArea.X + offset;
            }

            if (sample == null) {
                gaps.Add(index);
                continue;
            }
            if (sample.IsBlank()) {
                AddPoint(new PointF(x, baseline), points);
                continue;
            }

            // Unlike BuildPolyline, this mapping is done in float arithmetic, with the same
            // baseline and reversal rules.
            float y = baseline;
            float value = (float)sample.GetValue();
            float height = (value - baseValue) / (float)(maximum - minimum) * plotArea.Height;
            if (valueAxis.IsReversed()) {
                y += height;
            } else {
                y -= height;
            }

            PointF point = new PointF(x, y);
            AddPoint(point, points);

            Axis errorBars = series.GetErrorBars();
            double plus = 0d;
            double minus = 0d;
            float plusHeight = 0f;
            float minusHeight = 0f;
            if (errorBars != null) {
                switch (errorBars.GetValueKind()) {
                case LabelPosition.Custom:
                    plus = errorBars.GetPlusValues().Count > index ? errorBars.ToDouble(errorBars.GetPlusValues()[index]) : 0d;
                    minus = errorBars.GetMinusValues().Count > index ? errorBars.ToDouble(errorBars.GetMinusValues()[index]) : 0d;
                    break;
                case LabelPosition.Fixed:
                    plus = errorBars.GetAmount();
                    minus = plus;
                    break;
                case LabelPosition.Percentage:
                    plus = errorBars.GetAmount() * Math.Abs(value) / 100d;
                    minus = plus;
                    break;
                }
                // The error-bar heights read the axis maximum and minimum again, which matches the
                // span used above since neither is converted here.
                plusHeight = (float)plus / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * plotArea.Height;
                minusHeight = (float)minus / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * plotArea.Height;
                errorBars.Draw(point, plusHeight, minusHeight);
            }
        }

        // The sign mix is not tracked for date axes; 1 is always passed.
        CreateLineSegments(context, series, points, gaps, baseline, hasLabels, labelStyle, result, categoryAxis, plotArea, 1);
        return result;
    }
}
