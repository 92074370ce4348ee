/*
 * Works out the scale of a chart value axis. LayoutItem takes the data range and has ComputeBounds
 * snap it to whole-number bounds and pick a tick mode. CollectTickPositions then fills the shared
 * ticksList, and the label length from MeasureLineHeight is compared with the room on the axis.
 * While the major unit is automatic and the labels overflow, the step grows by one and ticks and
 * labels are redone; the largest and smallest ticks then become the axis maximum and minimum.
 * Smaller helpers turn category cells into integers and check a series' formula nodes.
 */
using System;
using System.Collections;
using System.Drawing;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class AxisScaleCalculator
{
    /// <summary>
    /// Returns one integer per item, in list order, from ToIntValue on the cell's value. An empty
    /// list gives an empty ArrayList, and an item that is not a CellValue3 throws on the cast.
    /// </summary>
    internal static ArrayList CollectDescendants(IList seriesCollCategory, bool isCrossTab)
    {
        ArrayList seriesAll = new ArrayList();
        for (int index = 0; index < seriesCollCategory.Count; index++)
        {
            int tmpValue = ToIntValue(((CellValue3)seriesCollCategory[index]).GetValue(), isCrossTab);

            seriesAll.Add(tmpValue);
        }

        return seriesAll;
    }

    internal static void LayoutItem(RenderContext context, LayoutNode axis, double maxValue, double minValue, ArrayList ticksList, CellKind4 kind, Rectangle textBounds, bool isHorizontal, CellItem item)
    {
        double originalMax = maxValue;
        double originalMin = minValue;
        axis.GetOwner();

        // An all-zero range has no span to divide, so the axis is forced to 1 through 10. minValue
        // stays 0; only the maximum variables are updated.
        if (maxValue == minValue && maxValue == 0d)
        {
            axis.SetMaximum(10d);
            maxValue = 10d;
            originalMax = 10d;
            axis.SetMinimum(1d);
        }

        // The auto flags are read after the zero-range fix and passed down, so tick collection
        // uses these values rather than reading them again.
        bool isAutoMax = axis.IsAutoMaximum();
        bool isAutoMin = axis.IsAutoMinimum();
        double interval = 0d;
        int mode = 1;
        bool isPercent = item.IsPercent();

        if (isPercent)
        {
            // For percent data, a top of exactly 100 pins the maximum at 100, and a minimum of at
            // least 1 pins the minimum at 1, each only while that end is automatic.
            if (maxValue == 100d && axis.IsAutoMaximum())
            {
                axis.SetMaximum(100d);
            }
            if (minValue >= 1d && axis.IsAutoMinimum())
            {
                axis.SetMinimum(1d);
            }
        }

        double upperBound = 0d;
        double lowerBound = 0d;
        // ComputeBounds may rewrite minValue and maxValue from fixed axis limits; originalMax and
        // originalMin keep the values from before that call.
        ComputeBounds(ref upperBound, ref lowerBound, ref minValue, ref maxValue, ref interval, ref mode, axis, isHorizontal);
        CollectTickPositions(axis, mode, interval, lowerBound, upperBound, ticksList, originalMax, originalMin, isAutoMax, isAutoMin, isPercent);
        int labelLength = MeasureLineHeight(context, axis, isHorizontal, item, textBounds);

        // A manual layout on the owner overrides textBounds as the room for labels: width for a
        // horizontal axis, height otherwise.
        int availableLength = 0;
        if (axis.GetOwner().HasManualLayout())
        {
            if (isHorizontal)
            {
                availableLength = (int)axis.GetOwner().GetManualLayout().GetWidth();
            }
            else
            {
                availableLength = (int)axis.GetOwner().GetManualLayout().GetHeight();
            }
        }
        else
        {
            if (isHorizontal)
            {
                availableLength = textBounds.Width;
            }
            else
            {
                availableLength = textBounds.Height;
            }
        }

        // widen the step until the labels fit the available length
        while (axis.IsAutoMajorUnit() && ticksList.Count > 3 && labelLength > availableLength && availableLength != 0)
        {
            // The loop stops once labels fit, once three or fewer ticks remain, or at once when
            // the available length is zero. Example: over 0..10, interval 1 yields eleven ticks
            // and interval 2 leaves six.
            interval++;
            CollectTickPositions(axis, mode, interval, lowerBound, upperBound, ticksList, originalMax, originalMin, isAutoMax, isAutoMin, isPercent);
            labelLength = MeasureLineHeight(context, axis, isHorizontal, item, textBounds);
        }

        // With fewer than two ticks, the axis limits and units are left as set so far.
        if (ticksList.Count < 2)
        {
            return;
        }

        // Every tick mode leaves ticksList in descending order, so the first entry is the new
        // maximum and the last is the new minimum.
        axis.SetMaximum(MathHelper3.Round((double)ticksList[0]));
        axis.SetMinimum(MathHelper3.Round((double)ticksList[ticksList.Count - 1]));

        if (axis.IsAutoMajorUnit())
        {
            axis.SetMajorUnit(MathHelper3.Round(interval));
        }

        if (axis.IsAutoMinorUnit())
        {
            // An automatic minor unit simply mirrors the major unit.
            axis.SetMinorUnit(axis.GetMajorUnit());
        }
    }

    /// <summary>
    /// Fills in the bounds, step and tick mode for LayoutItem. With an automatic major unit the
    /// step is 1 and the data range is widened to whole numbers by the two snap helpers. A fixed
    /// unit truncates the minimum and adds one unit above the maximum. Mode 2 (count up from the
    /// lower bound) is chosen unless only the maximum is fixed, which gives mode 1 (count down from
    /// it). A fixed end replaces the matching bound and data value.
    /// </summary>
    private static void ComputeBounds(ref double upperBound, ref double lowerBound, ref double minValue, ref double maxValue, ref double interval, ref int mode, LayoutNode axis, bool isHorizontal)
    {
        double lower;
        double upper;
        interval = 1d;

        if (axis.IsAutoMajorUnit())
        {
            lower = SnapToStepNegative(minValue);
            upper = SnapToStep(maxValue);
        }
        else
        {
            interval = MathHelper3.Normalize(axis.GetMajorUnit());
            lower = (int)minValue;
            upper = (int)maxValue + interval;
        }

        lowerBound = lower;
        upperBound = upper;

        if (axis.IsAutoMaximum() && axis.IsAutoMinimum())
        {
            // When both ends are automatic and both snapped bounds are non-negative, the axis is
            // anchored at zero, so data from 5 to 9 still starts at 0.
            if (lower >= 0d && upper >= 0d)
            {
                axis.SetMinimum(MathHelper3.Round(0d));
                mode = 2;
                lowerBound = 0d;
                return;
            }

            // A range reaching below zero keeps its snapped lower bound as the minimum.
            axis.SetMinimum(MathHelper3.Round(lower));
            mode = 2;
            lowerBound = lower;
            return;
        }

        if (!axis.IsAutoMaximum() && axis.IsAutoMinimum())
        {
            mode = 1;
            upperBound = MathHelper3.Normalize(axis.GetMaximum());
            maxValue = upperBound;
            return;
        }

        if (axis.IsAutoMaximum() && !axis.IsAutoMinimum())
        {
            mode = 2;
            lowerBound = MathHelper3.Normalize(axis.GetMinimum());
            minValue = lowerBound;
            return;
        }

        mode = 2;
        lowerBound = MathHelper3.Normalize(axis.GetMinimum());
        upperBound = MathHelper3.Normalize(axis.GetMaximum());
        minValue = MathHelper3.Normalize(axis.GetMinimum());
        maxValue = MathHelper3.Normalize(axis.GetMaximum());
    }

    /// <summary>
    /// Clears ticksList and refills it from high to low. Each loop adds one tick past its bound
    /// while the overshoot stays under one interval, so the bound is covered. A tick beyond a fixed
    /// limit is replaced by that limit. The loops advance only while interval is greater than zero.
    /// </summary>
    private static void CollectTickPositions(LayoutNode axis, int mode, double interval, double lowerBound, double upperBound, ArrayList ticksList, double maxValue, double minValue, bool isAutoMax, bool isAutoMin, bool isPercent)
    {
        ticksList.Clear();

        if (mode == 1)
        {
            double descending = upperBound;
            // Taking MathHelper3.Subtract as a difference: upper 10, lower 0 and interval 3 give
            // 10, 7, 4, 1, then -2, since 0 - (-2) is under 3. The loop stops before -5.
            while (descending >= lowerBound || MathHelper3.Subtract(lowerBound, descending) < interval)
            {
                if (!axis.IsAutoMinimum() && descending < axis.GetMinLimit())
                {
                    ticksList.Add(axis.GetMinLimit());
                }
                else
                {
                    ticksList.Add(descending);
                }
                descending -= interval;
            }
            return;
        }

        if (mode == 2)
        {
            double ascending = lowerBound;
            // Example: lower 0, upper 10 and interval 3 yield 0, 3, 6, 9 and 12, since 12 is still
            // below 13. The reverse then puts 12 first.
            while (ascending <= upperBound || ascending < upperBound + interval)
            {
                if (!axis.IsAutoMaximum() && ascending > axis.GetMaxLimit())
                {
                    ticksList.Add(axis.GetMaxLimit());
                }
                else
                {
                    ticksList.Add(ascending);
                }
                ascending += interval;
            }
            ticksList.Reverse();
            return;
        }

        // Any other mode counts outward from zero. Upward ticks are reversed so the largest comes
        // first, then negative ticks from -interval downward are appended, keeping the whole list
        // descending.
        double position = 0d;
        while (position <= upperBound || MathHelper3.Subtract(position, upperBound) < interval)
        {
            if (!axis.IsAutoMaximum() && position > axis.GetMaxLimit())
            {
                ticksList.Add(axis.GetMaxLimit());
            }
            else
            {
                ticksList.Add(position);
            }
            position += interval;
        }

        ticksList.Reverse();
        position = 0d - interval;

        while (position >= lowerBound || MathHelper3.Subtract(lowerBound, position) < interval)
        {
            if (!axis.IsAutoMinimum() && position < axis.GetMinLimit())
            {
                ticksList.Add(axis.GetMinLimit());
            }
            else
            {
                ticksList.Add(position);
            }
            position -= interval;
        }
    }

    /// <summary>
    /// Rounds the magnitude up and keeps the sign: 2.1 gives 3 and -2.1 gives -3.
    /// </summary>
    private static int RoundAwayFromZero(double value)
    {
        if (value >= 0d)
        {
            return (int)Math.Ceiling(value);
        }
        return -(int)Math.Ceiling(-value);
    }

    /// <summary>
    /// Estimates how much axis length the labels for axis.TickValues take, returning 0 for a series
    /// axis. Each label is formatted and measured within textBounds at the style's rotation. Its
    /// width (horizontal) or height (vertical) is added, with the first and last labels counting
    /// half. Then 1 is taken off for an edge label and 2 for any other. Example: widths 40, 50 and
    /// 40 give 19 + 48 + 19 = 86.
    /// </summary>
    private static int MeasureLineHeight(RenderContext context, LayoutNode axis, bool isHorizontal, CellItem item, Rectangle textBounds)
    {
        if (axis.GetAxisKind() == AxisKind2.Series)
        {
            return 0;
        }

        TextStyle labelStyle = axis.GetTickLabelStyle();
        DataPoint2 firstPoint = item.GetDataPoints().GetPoint(0);
        string numberFormat = firstPoint != null ? firstPoint.GetNumberFormat() : "";
        bool isLocalFormat = firstPoint != null && firstPoint.IsLocalFormat();
        bool useSourceFormat = false;

        // Source number formats are used only when the tick label style links to source and a
        // first data point exists; otherwise LabelRenderer formats the value.
        if (labelStyle.IsLinkedToSource() && firstPoint != null)
        {
            useSourceFormat = true;
        }

        int totalLength = 0;
        for (int index = 0; index < axis.TickValues.Count; index++)
        {
            double value = MathHelper3.Round((double)axis.TickValues[index]);
            // Percent ticks are divided by 100 and given a fixed format string in place of the
            // data point's own format.
            if (item.IsPercent())
            {
                value /= 100d;
                numberFormat = RecordTableEnumerator.GetString("", 10);
            }

            string text;
            if (useSourceFormat)
            {
                text = TextFormatter2.FormatValue(axis.GetOwner().GetWorkbook(), (object)value, numberFormat, isLocalFormat);
            }
            else
            {
                text = LabelRenderer.FormatCellText(axis, (object)value);
            }

            Size maxSize = new Size(textBounds.Width, textBounds.Height);
            Size textSize = TextMeasure.MeasureString(axis.GetOwner().GetGraphics(), text, labelStyle.GetFont(), labelStyle.GetRotation(), maxSize, Alignment4.Center, Alignment4.Center);

            bool isEdge = index == 0 || index == axis.TickValues.Count - 1;
            if (isHorizontal)
            {
                totalLength += isEdge ? textSize.Width / 2 : textSize.Width;
            }
            else
            {
                totalLength += isEdge ? textSize.Height / 2 : textSize.Height;
            }

            if (isEdge)
            {
                totalLength--;
            }
            else
            {
                totalLength -= 2;
            }
        }

        return (int)(totalLength + 0.5);
    }

    /// <summary>
    /// If MathHelper3.Floor drops the fraction, this rounds up toward positive infinity for either
    /// sign: 7.3 gives 8, 7 stays 7, and -7.3 gives -7.
    /// </summary>
    private static double SnapToStep(double maxNum)
    {
        bool isPositive = true;
        if (maxNum < 0d)
        {
            isPositive = false;
        }

        maxNum = Math.Abs(maxNum);
        if (isPositive)
        {
            double result = MathHelper3.Floor(maxNum);
            if (result != maxNum)
            {
                result++;
            }
            return result;
        }

        return -MathHelper3.Floor(maxNum);
    }

    /// <summary>
    /// On the same terms this rounds down: 7.3 gives 7 and -7.3 gives -8, so paired with SnapToStep
    /// the data range only widens.
    /// </summary>
    private static double SnapToStepNegative(double minNum)
    {
        bool isPositive = true;
        if (minNum < 0d)
        {
            isPositive = false;
        }

        minNum = Math.Abs(minNum);
        if (isPositive)
        {
            return MathHelper3.Floor(minNum);
        }

        double result = MathHelper3.Floor(minNum);
        if (result != minNum)
        {
            result++;
        }
        return -result;
    }

    /// <summary>
    /// Returns false as soon as any formula node is a NameX, Area3d or Ref3d. Otherwise it returns
    /// true if at least one node reports valid, and false for an empty collection.
    /// </summary>
    private static bool IsRowCollectionValid(ChartSeries series)
    {
        for (int index = 0; index < series.GetFormulaNodes().Count; index++)
        {
            FormulaNode node = series.GetFormulaNodes().GetItem(index);
            if (node.GetKind() == CellKind4.NameX
                || node.GetKind() == CellKind4.Area3d
                || node.GetKind() == CellKind4.Ref3d)
            {
                return false;
            }
        }

        for (int index = 0; index < series.GetFormulaNodes().Count; index++)
        {
            FormulaNode node = series.GetFormulaNodes().GetItem(index);
            if (node.IsValid())
            {
                return true;
            }
        }

        return false;
    }
}
