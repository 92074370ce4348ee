/*
 * Maps one series' values to pixel positions inside a plot rectangle, then hands the positions to
 * DrawAreaFill, which fills the returned list. The public ComputePoints picks the primary or
 * secondary axis pair from the point's axis side. It sends date category axes to the private
 * overload, which places each point by how many base units its date lies from the axis minimum.
 * Otherwise each point is placed by its index. In both, an empty or missing element is placed on
 * the baseline and its index recorded. Where error bars exist, each plotted point's plus and minus
 * extents are converted to pixels and registered with them.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct ChartGeometry
{
    /// <summary>
    /// 计算数据点在绘图区中的位置
    /// </summary>
    internal static ArrayList ComputePoints(RenderContext context, Analyzer analyzer, DataPoint point, Rectangle bounds, float baseline, double origin, int count)
    {
        // Returned empty when fewer than two values exist, so DrawAreaFill is never reached in
        // that case.
        ArrayList result = new ArrayList();
        if (count < 2)
        {
            return result;
        }

        ValueRange categoryAxis;
        ValueRange valueAxis;
        if (point.GetAxisSide() == AxisSide.Secondary)
        {
            categoryAxis = analyzer.GetSecondaryCategoryAxis();
            valueAxis = analyzer.GetSecondaryValueAxis();
        }
        else
        {
            categoryAxis = analyzer.GetPrimaryCategoryAxis();
            valueAxis = analyzer.GetPrimaryValueAxis();
        }

        // Date category axes take a separate path; the origin is narrowed to float for it.
        if (categoryAxis.GetAxisKind() == StepKind2.Date)
        {
            return ComputePoints(context, analyzer, point, bounds, baseline, (float)origin);
        }

        // On a logarithmic value axis the extremes and the origin are all moved into log space, so
        // the later ratio (value - origin) / (maximum - minimum) compares like with like.
        double maximum = valueAxis.IsLogarithmic() ? valueAxis.ToLogScale(valueAxis.GetMaximum()) : valueAxis.GetMaximum();
        double minimum = valueAxis.IsLogarithmic() ? valueAxis.ToLogScale(valueAxis.GetMinimum()) : valueAxis.GetMinimum();
        if (valueAxis.IsLogarithmic())
        {
            origin = valueAxis.ToLogScale(origin);
        }

        bool smooth = point.IsSmooth();
        LayoutOptions options = point.GetLayoutOptions();
        int slotCount;
        int categoryCount = count;
        // A fixed category maximum replaces the value count when dividing the width, so points may
        // occupy only part of the rectangle.
        if (categoryAxis.HasFixedMaximum)
        {
            categoryCount = (int)categoryAxis.GetMaximum();
        }

        // Between-category or bar layouts give each category a full slot and centre the point in
        // it. Otherwise points sit on slot edges, so n categories need n - 1 gaps. The gap count
        // is floored at 1 to avoid dividing by zero.
        if (categoryAxis.IsBetweenCategories() || analyzer.HasBarSeries())
        {
            slotCount = categoryCount;
        }
        else
        {
            slotCount = categoryCount - 1;
            if (slotCount == 0)
            {
                slotCount = 1;
            }
        }

        // Example: width 300 with 4 categories on edges gives 3 slots of 100, so index 2 lands at
        // 201. Between categories it gives 4 slots of 75, so index 2 lands at 150 + 1 + 37.5 =
        // 188.5.
        double slotWidth = (double)bounds.Width / (double)slotCount;
        point.UpdateLayout();
        ArrayList points = new ArrayList();
        ArrayList emptyIndices = new ArrayList();
        ChartSheet sheet = point.GetSheet();

        for (int index = 0; index < count; index++)
        {
            ChartElement element = sheet.GetElement(index);
            double x = (float)slotWidth * index + 1f;
            if (categoryAxis.IsBetweenCategories() || analyzer.HasBarSeries())
            {
                x += (float)(slotWidth / 2d);
            }

            // A reversed category axis mirrors the offset from the rectangle's right edge instead
            // of adding it to the left edge.
            if (categoryAxis.IsReversed())
            {
                x = bounds.X + bounds.Width - x;
            }
            else
            {
                x = bounds.X + x;
            }

            // Empty or missing elements still get a baseline point, keeping the list aligned with
            // indices, and DrawAreaFill learns of them through emptyIndices.
            if (element == null || element.IsEmpty())
            {
                points.Add(new PointF((float)x, baseline));
                emptyIndices.Add(index);
                continue;
            }

            double y = baseline;
            double value = element.Left();
            // Example: baseline 200, origin 0, range 0 to 100, height 200 and value 25 give an
            // offset of 50. The point is drawn at y 150, or at 250 when the value axis is
            // reversed.
            double offset = (value - origin) / (maximum - minimum) * bounds.Height;
            if (valueAxis.IsReversed())
            {
                y += offset;
            }
            else
            {
                y -= offset;
            }

            PointF location = new PointF((float)x, (float)y);
            points.Add(location);

            // Error bar amounts are in value units and are scaled by the same range-to-height
            // ratio as the point itself. Modes other than the three handled leave both extents at
            // zero.
            AxisScale errorBars = point.GetScale();
            double plus = 0d;
            double minus = 0d;
            float plusHeight = 0f;
            float minusHeight = 0f;
            if (errorBars != null)
            {
                switch (errorBars.GetMode())
                {
                    case Alignment2.Custom:
                        // Custom lists shorter than the series yield zero for the missing indices
                        // rather than failing.
                        plus = errorBars.PlusValues().Count > index ? errorBars.ToDouble(errorBars.PlusValues()[index]) : 0d;
                        minus = errorBars.MinusValues().Count > index ? errorBars.ToDouble(errorBars.MinusValues()[index]) : 0d;
                        break;
                    case Alignment2.Fixed:
                        plus = errorBars.GetAmount();
                        minus = plus;
                        break;
                    case Alignment2.Percentage:
                        // Percentage mode takes the magnitude of the value, so a value of -40 with
                        // amount 10 gives 4 in each direction.
                        plus = errorBars.GetAmount() * Math.Abs(value) / 100d;
                        minus = plus;
                        break;
                }

                plusHeight = (float)plus / (float)(maximum - minimum) * bounds.Height;
                minusHeight = (float)minus / (float)(maximum - minimum) * bounds.Height;
                errorBars.AddPoint(location, plusHeight, minusHeight);
            }
        }

        DrawAreaFill(context, point, points, emptyIndices, baseline, smooth, options, result, categoryAxis, bounds);
        return result;
    }

    /// <summary>
    /// 计算日期坐标轴上数据点的位置
    /// </summary>
    private static ArrayList ComputePoints(RenderContext context, Analyzer analyzer, DataPoint point, Rectangle bounds, float baseline, float origin)
    {
        ArrayList result = new ArrayList();
        ValueRange categoryAxis;
        ValueRange valueAxis;
        ArrayList dates;
        if (point.GetAxisSide() == AxisSide.Secondary)
        {
            categoryAxis = analyzer.GetSecondaryCategoryAxis();
            valueAxis = analyzer.GetSecondaryValueAxis();
            // Category labels are turned into serial date numbers using the workbook's date
            // system; the count of these dates, not a passed count, drives the loop.
            dates = ArrayUtil.ToDateList(analyzer.GetSeriesCollection().GetSecondaryCategories(), analyzer.GetDateSystem());
        }
        else
        {
            categoryAxis = analyzer.GetPrimaryCategoryAxis();
            valueAxis = analyzer.GetPrimaryValueAxis();
            dates = ArrayUtil.ToDateList(analyzer.GetSeriesCollection().GetPrimaryCategories(), analyzer.GetDateSystem());
        }

        double minimum = valueAxis.GetMinimum();
        double maximum = valueAxis.GetMaximum();
        bool smooth = point.IsSmooth();
        LayoutOptions options = point.GetLayoutOptions();
        int count = dates.Count;
        Grid2 baseUnit = categoryAxis.GetBaseUnit();
        int firstDate = (int)categoryAxis.GetMinimum();
        int lastDate = (int)categoryAxis.GetMaximum();
        int slotCount;
        if (categoryAxis.IsBetweenCategories() || analyzer.HasBarSeries())
        {
            // The slot count is the number of base units between the axis minimum and maximum. One
            // more is added when points are centred in slots, and zero is raised to 1 when they
            // sit on edges.
            slotCount = ChartRenderer.CountUnits(baseUnit, lastDate, firstDate, analyzer.GetDateSystem()) + 1;
        }
        else
        {
            slotCount = ChartRenderer.CountUnits(baseUnit, lastDate, firstDate, analyzer.GetDateSystem());
            if (slotCount == 0)
            {
                slotCount = 1;
            }
        }

        double slotWidth = (double)bounds.Width / (double)slotCount;
        point.UpdateLayout();
        ArrayList points = new ArrayList();
        ArrayList emptyIndices = new ArrayList();

        for (int index = 0; index < count; index++)
        {
            ChartElement element = point.GetSheet().GetElement(index);
            int date = int.Parse(dates[index].ToString());
            // Each date is first snapped to its base unit, so dates within the same unit share an
            // x position.
            date = ChartRenderer.AlignDate(baseUnit, date, analyzer.GetDateSystem());
            int units = ChartRenderer.CountUnits(baseUnit, date, firstDate, analyzer.GetDateSystem());
            float offsetX = (float)(slotWidth * units);
            if (categoryAxis.IsBetweenCategories() || analyzer.HasBarSeries())
            {
                offsetX += (float)(slotWidth / 2d);
            }

            float x;
            if (categoryAxis.IsReversed())
            {
                x = bounds.X + bounds.Width - offsetX;
            }
            else
            {
                x = bounds.X + offsetX;
            }

            if (element == null || element.IsEmpty())
            {
                points.Add(new PointF(x, baseline));
                emptyIndices.Add(index);
                continue;
            }

            float y = baseline;
            float value = (float)element.Left();
            // Unlike the index path, the raw value and origin are used here without any
            // logarithmic conversion.
            float offset = (value - origin) / (float)(maximum - minimum) * bounds.Height;
            if (valueAxis.IsReversed())
            {
                y += offset;
            }
            else
            {
                y -= offset;
            }

            PointF location = new PointF(x, y);
            // Points are kept sorted by x, inserting before the first point further right, so
            // dates out of order still produce a left-to-right list. The recorded empty indices
            // keep their original data positions.
            if (points.Count == 0)
            {
                points.Add(location);
            }
            else
            {
                int position = 0;
                for (; position < points.Count; position++)
                {
                    if (points[position] != null && location.X < ((PointF)points[position]).X)
                    {
                        points.Insert(position, location);
                        break;
                    }
                }

                if (position == points.Count)
                {
                    points.Add(location);
                }
            }

            AxisScale errorBars = point.GetScale();
            double plus = 0d;
            double minus = 0d;
            float plusHeight = 0f;
            float minusHeight = 0f;
            if (errorBars != null)
            {
                switch (errorBars.GetMode())
                {
                    case Alignment2.Custom:
                        plus = errorBars.PlusValues().Count > index ? errorBars.ToDouble(errorBars.PlusValues()[index]) : 0d;
                        minus = errorBars.MinusValues().Count > index ? errorBars.ToDouble(errorBars.MinusValues()[index]) : 0d;
                        break;
                    case Alignment2.Fixed:
                        plus = errorBars.GetAmount();
                        minus = plus;
                        break;
                    case Alignment2.Percentage:
                        plus = errorBars.GetAmount() * Math.Abs(value) / 100d;
                        minus = plus;
                        break;
                }

                // The pixel scale here is taken from the value axis's raw maximum and minimum.
                plusHeight = (float)plus / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * bounds.Height;
                minusHeight = (float)minus / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * bounds.Height;
                errorBars.AddPoint(location, plusHeight, minusHeight);
            }
        }

        DrawAreaFill(context, point, points, emptyIndices, baseline, smooth, options, result, categoryAxis, bounds);
        return result;
    }
}
