/*
 * Derives value-axis scaling for a layout node from its data range. FillSeriesValues checks the
 * node, fills in a 0 to 1 range when both bounds are zero, and picks a mode from the trim flags
 * and the ends of node.Values. It then hands the node's major unit to AdjustTickStep, which
 * rescales the step by how much room each tick label gets and relays the segments. Finally it
 * writes back values[0] as the maximum, the last entry as the minimum, and the new major and minor
 * units. ComputeAxisScale builds stepped bounds by the same modes to choose between ScaleUpToRange
 * and ScaleDownToRange, and MeasureLabelWidth finds the narrowest formatted label.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial class AxisScaleCalculator
{
    /// <summary>
    /// Only step leaves this method, through ref. The bounds built here serve just to count the
    /// intervals that decide how step is rescaled. Mode 1 builds a grid down from maximum, mode 2
    /// builds one up from minimum, and any other mode builds both ends on a grid through zero.
    /// </summary>
    internal static void ComputeAxisScale(LayoutNode node, double minimum, double maximum, ref double step, int mode, double dataMaximum, double dataMinimum, bool trimMaximum, bool trimMinimum, bool allowTrim)
    {
        // Both bounds start as the inputs, so mode 1 keeps upper at maximum and mode 2 keeps lower
        // at minimum.
        double lower = minimum;
        double upper = maximum;
        bool stacked;
        // Stacking is read only for line-break kinds. In modes 1 and 2 it lets a zero bound still
        // be pushed out.
        if (IsLineBreakKind(node.GetSeries().GetKind()))
        {
            stacked = node.IsStacked();
        }
        else
        {
            stacked = false;
        }
        IsNumericStart(node.GetSeries());
        // Each grid value is rounded to the step's decimal places.
        int decimals = MathHelper3.GetDecimalPlaces(step);
        double candidate;

        if (mode == 1)
        {
            candidate = maximum;
            if (node.IsMinimumAuto())
            {
                // The loop ends once the candidate is a full step below minimum, so lower is the
                // last grid value at or under minimum. For example, maximum 10, minimum 3 and step
                // 2 visit 10, 8, 6, 4 and 2, which gives lower 2.
                while (candidate >= minimum || minimum - candidate < step)
                {
                    candidate = MathHelper3.Round(candidate, decimals);
                    lower = candidate;
                    candidate = MathHelper3.Subtract(candidate, step);
                }
                // Trimming pulls a nonzero lower back up one step when it lies at least one step
                // below the real data minimum.
                if ((allowTrim || IsNumericStart(node.GetSeries())) && lower <= MathHelper3.Subtract(dataMinimum, step) && lower != 0d && trimMinimum)
                {
                    lower = MathHelper3.Add(lower, step);
                }
                if (!(MathHelper3.Subtract(dataMinimum, lower) > step) || (lower == 0d && !stacked))
                {
                    // This adds one step when the data would fill most of the axis. For example,
                    // maximum 10, lower 2, dataMinimum 2.3 and step 2 give 7.7/8 = 0.9625, so
                    // lower becomes 0.
                    if ((dataMinimum - maximum) / (lower - maximum) > 0.9523809523809523 && (lower != 0d || stacked))
                    {
                        lower = MathHelper3.Round(lower - step, decimals);
                    }
                }
            }
            else
            {
                lower = node.GetMinimum();
            }
        }
        else if (mode == 2)
        {
            candidate = minimum;
            if (node.IsMaximumAuto())
            {
                // This mirrors the mode 1 loop: upper becomes the first grid value at or above
                // maximum.
                while (candidate <= maximum || candidate < maximum + step)
                {
                    candidate = MathHelper3.Round(candidate, decimals);
                    upper = candidate;
                    candidate = MathHelper3.Add(candidate, step);
                }
                if ((allowTrim || IsNumericStart(node.GetSeries())) && upper >= dataMaximum + step && upper != 0d && trimMaximum)
                {
                    upper = MathHelper3.Subtract(upper, step);
                }
                if (!(MathHelper3.Subtract(upper, dataMaximum) > step) || (upper == 0d && !stacked))
                {
                    if ((dataMaximum - minimum) / (upper - minimum) > 0.9523809523809523 && (upper != 0d || stacked))
                    {
                        upper = MathHelper3.Round(upper + step, decimals);
                    }
                }
            }
            else
            {
                upper = node.GetMaximum();
            }
        }
        else
        {
            // Mode 3 anchors both grids at zero. Here the stacked flag is ignored, so a zero bound
            // is never extended.
            candidate = 0d;
            if (node.IsMinimumAuto())
            {
                while (candidate >= minimum || minimum - candidate < step)
                {
                    candidate = MathHelper3.Round(candidate, decimals);
                    lower = candidate;
                    candidate = MathHelper3.Subtract(candidate, step);
                }
                if ((allowTrim || IsNumericStart(node.GetSeries())) && lower <= MathHelper3.Subtract(dataMinimum, step) && lower != 0d && trimMinimum)
                {
                    lower = MathHelper3.Add(lower, step);
                }
                if (!(MathHelper3.Subtract(dataMinimum, lower) > step) || lower == 0d)
                {
                    if ((dataMinimum - maximum) / (lower - maximum) > 0.9523809523809523 && lower != 0d)
                    {
                        lower = MathHelper3.Round(lower - step, decimals);
                    }
                }
            }
            else
            {
                lower = node.GetMinimum();
            }

            candidate = 0d;
            if (node.IsMaximumAuto())
            {
                while (candidate <= maximum || candidate < maximum + step)
                {
                    candidate = MathHelper3.Round(candidate, decimals);
                    upper = candidate;
                    candidate = MathHelper3.Add(candidate, step);
                }
                if ((allowTrim || IsNumericStart(node.GetSeries())) && upper >= dataMaximum + step && upper != 0d && trimMaximum)
                {
                    upper = MathHelper3.Subtract(upper, step);
                }
                if (!(MathHelper3.Subtract(upper, dataMaximum) > step) || upper == 0d)
                {
                    if ((dataMaximum - minimum) / (upper - minimum) > 0.9523809523809523 && upper != 0d)
                    {
                        upper = MathHelper3.Round(upper + step, decimals);
                    }
                }
            }
            else
            {
                upper = node.GetMaximum();
            }
        }

        double originalStep = step;
        // The limit is 10 intervals for line-break kinds and 11 otherwise. For example, a span of
        // 0 to 24 with step 2 gives 12 intervals, so the step is scaled up.
        double intervals = (upper - lower) / step;
        int limit = IsLineBreakKind(node.GetSeries().GetKind()) ? 10 : 11;
        if (intervals >= limit)
        {
            ScaleUpToRange(ref step);
            return;
        }
        ScaleDownToRange(ref step);
        // If the smaller step would leave more than ten intervals, the step from before the call
        // is kept.
        if (upper - lower > 10d * step)
        {
            step = originalStep;
        }
    }

    /// <summary>
    /// The method returns early, without changes, for series axes and for lists of two or fewer
    /// values. Flags that trim neither end fall through to mode 2.
    /// </summary>
    internal static void FillSeriesValues(LayoutNode node, double maximum, double minimum, CellKind4 kind, float length, bool applyLimits, CellItem item, bool trimMaximum, bool trimMinimum, bool checkKind)
    {
        node.GetSeries();
        ArrayList values = node.Values;
        if (node.GetAxisKind() == AxisKind2.Series)
        {
            return;
        }
        if (values.Count <= 2)
        {
            return;
        }

        double upperLimit = maximum;
        double lowerLimit = minimum;
        // A zero-to-zero range becomes 0 to 1 with trimming turned off. This default is stored
        // even when the next check returns.
        if (maximum == minimum && maximum == 0d)
        {
            node.SetMaximum(1d);
            maximum = 1d;
            upperLimit = 1d;
            node.SetMinimum(0d);
            trimMaximum = false;
            trimMinimum = false;
        }
        if (!applyLimits || !checkKind)
        {
            return;
        }

        bool separator = IsSeparatorKind(kind);
        if (separator)
        {
            // For separator kinds, a full ±100 bound that is being trimmed is pinned on the node.
            if (maximum == 100d && trimMaximum)
            {
                node.SetMaximum(100d);
            }
            if (minimum == -100d && trimMinimum)
            {
                node.SetMinimum(-100d);
            }
        }

        double last = (double)node.Values[node.Values.Count - 1];
        double first = (double)node.Values[0];
        int mode;
        // With both ends trimmed the mode is 3. A zero last value switches it to 2, and a zero
        // first value switches it to 1, taking precedence.
        if (trimMaximum && trimMinimum)
        {
            mode = 3;
            if (last == 0d)
            {
                mode = 2;
            }
            if (first == 0d)
            {
                mode = 1;
            }
        }
        else if (trimMinimum)
        {
            mode = 1;
        }
        else
        {
            mode = 2;
        }

        double majorUnit = node.GetMajorUnit();
        AdjustTickStep(ref majorUnit, node, item, length, mode, last, first, upperLimit, lowerLimit, trimMaximum, trimMinimum, separator);
        // The count is checked again on the list as it stands after AdjustTickStep.
        if (values.Count < 2)
        {
            return;
        }
        // values[0] is stored as the maximum and the last entry as the minimum.
        node.SetMaximum((double)values[0]);
        node.SetMinimum((double)values[values.Count - 1]);
        node.SetMajorUnit(majorUnit);
        if (node.IsMinorUnitAuto())
        {
            // For example, a major unit of 10 gives an automatic minor unit of 2.
            node.SetMinorUnit(node.GetMajorUnit() / 5d);
        }
    }

    /// <summary>
    /// Spacing is the axis length per gap between ticks, measured in label line heights. Above 9
    /// (with a numeric start or at least one untrimmed end) the step shrinks. Below 3 it grows and
    /// the method repeats. Between these it is left alone.
    /// </summary>
    private static void AdjustTickStep(ref double step, LayoutNode node, CellItem item, float length, int mode, double last, double first, double upperLimit, double lowerLimit, bool trimMaximum, bool trimMinimum, bool separator)
    {
        ChartSeries series = node.GetSeries();
        ArrayList values = node.Values;
        if (node.GetAxisKind() == AxisKind2.Series)
        {
            return;
        }
        if (values.Count <= 2)
        {
            return;
        }

        float lineHeight = node.GetTextStyle().GetLineHeight();
        // For example, a length of 300 with 11 values gives 30 per gap. With a line height of 12,
        // the ratio is 2.5, which is below 3.
        float spacing = length / (node.Values.Count - 1);
        if (spacing / lineHeight > 9f && (IsNumericStart(series) || !trimMaximum || !trimMinimum))
        {
            ScaleDownToRange(ref step);
            // If the smaller step would split the current span into more than 11 parts, the step
            // is scaled back up and no relayout happens.
            if ((double)values[0] - (double)values[values.Count - 1] > 11d * step)
            {
                ScaleUpToRange(ref step);
                return;
            }
            LayoutAxisSegments(node, mode, step, last, first, values, upperLimit, lowerLimit, trimMaximum, trimMinimum, separator);
            return;
        }
        if (spacing / lineHeight < 3f)
        {
            ScaleUpToRange(ref step);
            LayoutAxisSegments(node, mode, step, last, first, values, upperLimit, lowerLimit, trimMaximum, trimMinimum, separator);
            // This recursion recomputes spacing from node.Values after relayout. It repeats until
            // the ratio is no longer below 3 or a guard returns.
            AdjustTickStep(ref step, node, item, length, mode, last, first, upperLimit, lowerLimit, trimMaximum, trimMinimum, separator);
        }
    }

    /// <summary>
    /// Each value in node.Values is formatted and measured, and the smallest measured width is
    /// returned.
    /// </summary>
    private static float MeasureLabelWidth(LayoutNode node, CellItem item, float maxWidth)
    {
        CellKind4 kind = item.GetKind();
        TextStyle style = node.GetTextStyle();
        DataPoint2 point = item.GetDataPoints().GetPoint(0);
        string numberFormat = point != null ? point.GetNumberFormat() : "";
        bool sourceLinked = point != null && point.IsSourceLinked();
        bool useNumberFormat = false;
        if (style.HasNumberFormat() && point != null)
        {
            useNumberFormat = true;
        }

        // The start value is larger than any label width, so the first measurement replaces it. An
        // empty list returns it unchanged.
        float minWidth = 2.1474836e+09f;
        for (int index = 0; index < node.Values.Count; index++)
        {
            double value = (double)node.Values[index];
            if (IsSeparatorKind(kind))
            {
                // Separator kinds show value/100 with no number format, so 50 is measured as 0.5.
                value /= 100d;
                numberFormat = "";
            }
            // The display unit's exponent scales the value. For example, exponent 3 turns 2.5 into
            // 2500.
            value *= Math.Pow(10d, (double)(int)node.GetDisplayUnit().GetExponent());
            string text;
            if (useNumberFormat)
            {
                text = TextFormatter2.Format(node.GetSeries().GetFormatContext(), (object)value, numberFormat, sourceLinked);
            }
            else
            {
                text = LabelRenderer.FormatCellText(node, (object)value);
            }
            Size bounds = new Size(node.GetSeries().GetWidth(), node.GetSeries().GetHeight());
            // Each label is measured centred within the series' width and height, using the
            // style's font and rotation.
            Size size = TextMeasure.MeasureString(node.GetSeries().GetRenderer(), text, style.GetFont(), style.GetRotation(), bounds, Alignment4.Center, Alignment4.Center);
            if (size.Width < minWidth)
            {
                minWidth = size.Width;
            }
        }
        return minWidth;
    }
}
