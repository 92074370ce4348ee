/*
 * Computes the value range that a value axis must cover for a set of chart series. TryGetRange
 * sorts the series and picks a rule from the first one. Stacked series use running sums or
 * separate positive and negative sums. Percent-stacked series use integer percentages of each
 * group's absolute total, and all other series use the plain min and max of their entries.
 * ClassifyItems serves the stacked rule by reporting whether the points are all positive, all
 * negative or mixed. TryGetExtremes widens each series' own min and max by the largest margins of
 * its visible axis items, and fixed axis bounds override the result.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
internal partial class LayoutEngine2
{
/// <summary>
/// Needs at least one series, because indexing an empty ArrayList at 0 throws. Stacked and
/// percent-stacked lists always return true; other lists return true only when some entry is a
/// number or an error. Bounds that nothing seeds stay 0.
/// </summary>
private static bool TryGetRange(ArrayList seriesList, out double min, out double max, ValueAxis axis)
{
bool found = false;
SeriesComparer comparer = new SeriesComparer();
// Sorts the caller's list in place. The stacked loops below walk the series in this order and stop
// at the first series that doesn't match the first one's stacking, so only that leading run of
// series counts.
seriesList.Sort(comparer);
min = 0;
max = 0;
DataSeries first = (DataSeries)seriesList[0];
if (first.IsStacked())
{
found = true;
if (first.UsesSignedSum())
{
// For each group index, adds the series' points one after another and keeps the lowest and highest
// partial sum. Example: 5, -8, 2 gives partial sums 5, -3, -1, so min is -3 and max is 5.
int groupCount = GetMaxGroupSize(seriesList);
for (int idx = 0; idx < groupCount; idx++)
{
    double sum = 0;
    for (int idw = 0; idw < seriesList.Count; idw++)
    {
        DataSeries series = (DataSeries)seriesList[idw];
        if (!series.IsStacked()) break;
        DataPoint3 point = series.GetPoints().GetPoint(idx);
        if (point == null) continue;
        double value = axis.IsLogScale() ? point.GetLogValue() : point.GetValue();
        if (first.GetKind() == ElementKind2.AbsoluteStack)
        {
            value = Math.Abs(value);
        }
        sum += value;
        // The very first partial sum seeds both bounds, so the starting 0 doesn't have to lie in
        // the range.
        if (idw == 0 && idx == 0)
        {
            min = sum;
            max = sum;
            continue;
        }
        if (sum < min)
        {
            min = sum;
        }
        if (sum > max)
        {
            max = sum;
        }
    }
}
}
else
{
// Returns 1 when every point is positive, 2 when every point is negative and 3 otherwise.
int kind = ClassifyItems(seriesList, axis);
int groupCount = GetMaxGroupSize(seriesList);
for (int idx = 0; idx < groupCount; idx++)
{
    double positiveSum = 0;
    double negativeSum = 0;
    bool hasPositive = false;
    bool hasNegative = false;
    for (int idw = 0; idw < seriesList.Count; idw++)
    {
        DataSeries series = (DataSeries)seriesList[idw];
        if (!series.IsStacked()) break;
        DataPoint3 point = series.GetPoints().GetPoint(idx);
        if (point == null) continue;
        double value = axis.IsLogScale() ? point.GetLogValue() : point.GetValue();
        // The first series' own value sets the bound that the sign sums can't reach. With
        // all-positive data min follows it, with all-negative data max does, and with mixed data
        // both bounds start at 0.
        if (idw == 0)
        {
            if (idx == 0)
            {
                if (kind == 1)
                {
                    min = value;
                }
                else if (kind == 2)
                {
                    max = value;
                }
            }
            else
            {
                if (kind == 1)
                {
                    if (value < min)
                    {
                        min = value;
                    }
                }
                else if (kind == 2)
                {
                    if (value > max)
                    {
                        max = value;
                    }
                }
            }
        }
        // Positives and negatives stack separately, so each side's total bounds the group.
        // Example: 4, -3, 6 gives max 10 and min -3.
        if (value < 0)
        {
            hasNegative = true;
            negativeSum += value;
        }
        if (value > 0)
        {
            hasPositive = true;
            positiveSum += value;
        }
    }
    if (hasNegative && negativeSum < min)
    {
        min = negativeSum;
    }
    if (hasPositive && positiveSum > max)
    {
        max = positiveSum;
    }
}
}
// Only this stacked branch converts its bounds; the percent and plain branches return them
// unchanged.
if (axis.IsLogScale())
{
max = MathUtil.Log10(max);
min = MathUtil.Log10(min);
}
return found;
}
if (first.IsPercentStacked())
{
found = true;
int groupCount = GetMaxGroupSize(seriesList);
if (first.UsesRunningTotal())
{
// The int cast truncates each percentage toward zero. Because lowest and highest start at 0, zero
// always stays in range. Example: 30, -10, 20 give running sums 30, 20, 40 and an absolute total
// of 60, so the percentages are 0 and 66.
for (int idx = 0; idx < groupCount; idx++)
{
    double running = 0;
    double absTotal = 0;
    double lowest = 0;
    double highest = 0;
    for (int idw = 0; idw < seriesList.Count; idw++)
    {
        DataSeries series = (DataSeries)seriesList[idw];
        if (!series.IsPercentStacked()) break;
        DataPoint3 point = series.GetPoints().GetPoint(idx);
        if (point == null) continue;
        double value = point.GetValue();
        if (first.GetKind() == ElementKind2.AbsolutePercent)
        {
            value = Math.Abs(value);
        }
        running += value;
        absTotal += Math.Abs(value);
        if (running < lowest)
        {
            lowest = running;
        }
        if (running > highest)
        {
            highest = running;
        }
    }
    // Skips a group whose points are all zero or missing, which also avoids dividing by zero.
    if (absTotal == 0) continue;
    int percent = (int)(100 * lowest / absTotal);
    if (percent < min)
    {
        min = percent;
    }
    percent = (int)(100 * highest / absTotal);
    if (percent > max)
    {
        max = percent;
    }
}
}
else
{
// Without a running total, the negative and positive shares of the absolute total bound the group.
// Example: 30, -10, 20 give a total of 60, so the bounds are -16 and 83.
for (int idx = 0; idx < groupCount; idx++)
{
    double total = 0;
    double positiveSum = 0;
    double negativeSum = 0;
    for (int idw = 0; idw < seriesList.Count; idw++)
    {
        DataSeries series = (DataSeries)seriesList[idw];
        if (!series.IsPercentStacked()) break;
        DataPoint3 point = series.GetPoints().GetPoint(idx);
        if (point == null) continue;
        double value = point.GetValue();
        total += Math.Abs(value);
        if (value < 0)
        {
            negativeSum += value;
        }
        if (value > 0)
        {
            positiveSum += value;
        }
    }
    if (total == 0) continue;
    if ((int)(100 * negativeSum / total) < min)
    {
        min = (int)(100 * negativeSum / total);
    }
    if ((int)(100 * positiveSum / total) > max)
    {
        max = (int)(100 * positiveSum / total);
    }
}
}
return found;
}
bool isFirst = true;
for (int idx = 0; idx < seriesList.Count; idx++)
{
NodeList points = ((DataSeries)seriesList[idx]).GetPoints();
for (int idw = 0; idw < points.Count; idw++)
{
    // Blanks are ignored. Errors make the result true without moving the bounds, and a null entry
    // counts as 0.
    if (points.GetEntry(idw) != null && points.GetEntry(idw).IsBlank()) continue;
    if (points.GetEntry(idw) != null && points.GetEntry(idw).IsError())
    {
        found = true;
        continue;
    }
    double value = points.GetEntry(idw) != null ? points.GetEntry(idw).GetValue() : 0;
    if (isFirst)
    {
        min = value;
        max = value;
        found = true;
        isFirst = false;
        continue;
    }
    if (value < min)
    {
        min = value;
    }
    if (value > max)
    {
        max = value;
    }
}
}
return found;
}
/// <summary>
/// Scans every non-null point, using log values on a log axis. Zeros count as neither sign, so
/// lists holding only zeros, or no points at all, return 3.
/// </summary>
internal static int ClassifyItems(ArrayList seriesList, ValueAxis axis)
{
bool hasPositive = false;
bool hasNegative = false;
NodeList points;
DataPoint3 point;
double value;
for (int idx = 0; idx < seriesList.Count; idx++)
{
points = ((DataSeries)seriesList[idx]).GetPoints();
for (int js = 0; js < points.Count; js++)
{
point = points.GetPoint(js);
if (point == null) continue;
value = axis.IsLogScale() ? point.GetLogValue() : point.GetValue();
if (value > 0)
{
hasPositive = true;
}
else if (value < 0)
{
hasNegative = true;
}
}
}
if (hasPositive && !hasNegative) return 1;
if (!hasPositive && hasNegative) return 2;
return 3;
}
/// <summary>
/// Starting at int.MaxValue and int.MinValue lets the first series replace both bounds. With no
/// series the bounds stay there unless the axis fixes them. The return value comes from
/// AllElementsMatch alone.
/// </summary>
private static bool TryGetExtremes(IList seriesList, out double min, out double max, ValueAxis axis)
{
min = int.MaxValue;
max = int.MinValue;
for (int idx = 0; idx < seriesList.Count; idx++)
{
DataSeries series = (DataSeries)seriesList[idx];
NodeList points = series.GetPoints();
double seriesMin = int.MaxValue;
double seriesMax = int.MinValue;
bool empty = true;
for (int idw = 0; idw < points.Count; idw++)
{
// Skips null and empty entries; a series with no values left is treated as spanning 0 to 0.
if(points.GetEntry(idw) == null) continue;
if(points.GetEntry(idw).IsEmpty()) continue;
double value = points.GetEntry(idw).GetNumber();
if (empty)
{
seriesMin = value;
seriesMax = value;
empty = false;
}
if (value < seriesMin)
{
seriesMin = value;
}
if (value > seriesMax)
{
seriesMax = value;
}
}
if (empty)
{
seriesMin = 0;
seriesMax = 0;
}
double minusMargin = 0;
double plusMargin = 0;
// Only the largest plus and minus amounts among the visible axis items widen the range. Example:
// values 2 to 8 with plus 1.5 and minus 0.5 give 1.5 to 9.5.
for (int ww = 0; ww < series.GetAxisItems().Count; ww++)
{
AxisItem item = series.GetAxisItems().GetItem(ww);
if (item.GetFormat().IsVisible() == false) continue;
if (item.GetPlusAmount() > plusMargin)
{
plusMargin = item.GetPlusAmount();
}
if (item.GetMinusAmount() > minusMargin)
{
minusMargin = item.GetMinusAmount();
}
}
seriesMin = seriesMin - minusMargin;
seriesMax = seriesMax + plusMargin;
if(seriesMin < min)
{
min = seriesMin;
}
if(seriesMax > max)
{
max = seriesMax;
}
}
// A fixed axis bound replaces the computed one, taken as Log10 of the setting on a log axis.
if (!axis.IsMinAuto())
{
min = axis.IsLogScale() ? MathUtil.Log10(axis.GetMinValue()) : axis.GetMinValue();
}
if (!axis.IsMaxAuto())
{
max = axis.IsLogScale() ? MathUtil.Log10(axis.GetMaxValue()) : axis.GetMaxValue();
}
return AllElementsMatch(seriesList);
}
}
