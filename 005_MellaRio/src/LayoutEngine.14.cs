/*
 * Computes the tick values for a chart value axis and writes the final bounds and units back onto
 * the canvas. Row-layout canvases are handed to LayoutRows instead. Otherwise degenerate ranges
 * are widened first, ComputeLayout derives the units and the tick step, and BuildAxisTicks fills
 * ticks. The step is then enlarged until the height that ComputeRowHeight reports fits the
 * available side length.
 */
using System.Collections;
using System.Drawing;

internal partial struct LayoutEngine
{
    internal static void ComputeTickLayout(RenderContext context, Canvas2 canvas, double maximum, double minimum, bool applyMargin, ArrayList ticks, TokenKind kind, Rectangle bounds, bool horizontal, Series2 series)
    {
        if (canvas.UseRowLayout())
        {
            LayoutRows(context, canvas, maximum, minimum, ticks, kind, bounds, horizontal, series);
            return;
        }

        double minorUnit = maximum;
        double majorUnit = minimum;
        canvas.GetChart();
        bool force = IsNavigationKey(kind);
        // When both bounds are zero, the range becomes 0 to 1.2. It becomes 0 to 1 without margin
        // or when every series value is valid, and 0 to 100 for navigation kinds.
        if (maximum == minimum && maximum == 0d)
        {
            double defaultMaximum = 1.2;
            if (!applyMargin || AllEntriesValid(series.GetValues()))
                defaultMaximum = 1d;
            if (force)
                defaultMaximum = 100d;
            canvas.SetMaximum(defaultMaximum);
            maximum = defaultMaximum;
            minorUnit = defaultMaximum;
            canvas.SetMinimum(0d);
        }
        else if (maximum <= minimum)
        {
            // Only when exactly one bound is auto is that bound moved one unit away from the fixed
            // one. For example, a fixed maximum of 5 gives a minimum of 4. If both or neither
            // bound is auto, the range stays as it is.
            if (!canvas.IsMaximumAuto() && canvas.IsMinimumAuto())
            {
                canvas.SetMinimum(maximum - 1d);
                minimum = canvas.GetMinimum();
            }
            else if (canvas.IsMaximumAuto() && !canvas.IsMinimumAuto())
            {
                canvas.SetMaximum(minimum + 1d);
                maximum = canvas.GetMaximum();
            }
        }

        // These auto flags are reapplied after the forced bounds below, and are passed on to
        // ComputeLayout and BuildAxisTicks.
        bool is4000 = canvas.IsMaximumAuto();
        bool is8000 = canvas.IsMinimumAuto();
        double oldMinValue = 0d;
        int adjustIndex = 1;
        if (force)
        {
            if (maximum == 100d && canvas.IsMaximumAuto())
                canvas.SetMaximum(100d);
            if (minimum == -100d && canvas.IsMinimumAuto())
                canvas.SetMinimum(-100d);
            canvas.SetMaximumAuto(is4000);
            canvas.SetMinimumAuto(is8000);
        }

        double lowerUnit = 0d;
        double upperUnit = 0d;
        ComputeLayout(ref lowerUnit, ref upperUnit, ref minimum, ref maximum, ref oldMinValue, ref adjustIndex, canvas, horizontal, minorUnit, majorUnit, is4000, is8000);
        // With a fixed minor unit, a fixed major unit smaller than it is rejected, and the step is
        // raised to at least the minor unit.
        if (!canvas.IsMinorUnitAuto())
        {
            if (!canvas.IsMajorUnitAuto() && canvas.GetMajorUnit() < canvas.GetMinorUnit())
                throw new System.ArgumentException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decode("", 13));
            if (oldMinValue < canvas.GetMinorUnit())
                oldMinValue = canvas.GetMinorUnit();
        }

        BuildAxisTicks(canvas, adjustIndex, oldMinValue, upperUnit, lowerUnit, ticks, minorUnit, majorUnit, is4000, is8000, force);
        int rate = ComputeRowHeight(context, canvas, horizontal, series, bounds);
        int sideHeight = 0;
        // The available length comes from the manual layout size when there is one, otherwise from
        // bounds: width for horizontal axes, height otherwise.
        if (canvas.GetChart().HasManualLayout())
        {
            if (horizontal)
            {
                sideHeight = (int)canvas.GetChart().GetLayoutSize().GetWidth();
            }
            else
            {
                sideHeight = (int)canvas.GetChart().GetLayoutSize().GetHeight();
            }
        }
        else
        {
            if (horizontal)
            {
                sideHeight = bounds.Width;
            }
            else
            {
                sideHeight = bounds.Height;
            }
        }

        // The step's DecomposeMantissa result is multiplied by ten and the ticks are rebuilt. This
        // stops once the labels fit, once there are three or fewer ticks, or for pie, doughnut and
        // radar kinds once there are twelve or fewer ticks.
        while (canvas.IsMajorUnitAuto() && ticks.Count > 3 && rate > sideHeight && sideHeight != 0)
        {
            TokenKind chartKind = canvas.GetChart().GetKind();
            bool fewCategoriesKind = chartKind == TokenKind.Doughnut
                || chartKind == TokenKind.Pie
                || chartKind == TokenKind.Pie3D
                || chartKind == TokenKind.PieExploded
                || chartKind == TokenKind.DoughnutExploded
                || chartKind == TokenKind.Radar;
            if (fewCategoriesKind && ticks.Count <= 12)
                break;

            double temp;
            DecomposeMantissa(oldMinValue, out oldMinValue, out temp);
            oldMinValue *= 10d;
            BuildAxisTicks(canvas, adjustIndex, oldMinValue, upperUnit, lowerUnit, ticks, minorUnit, majorUnit, is4000, is8000, force);
            rate = ComputeRowHeight(context, canvas, horizontal, series, bounds);
        }

        // With fewer than two ticks, the canvas bounds are left untouched.
        if (ticks.Count < 2)
            return;

        // The first tick is the maximum and the last is the minimum. An auto minor unit becomes
        // one fifth of the major unit, so a major unit of 10 gives 2.
        canvas.SetMaximum((double)ticks[0]);
        canvas.SetMinimum((double)ticks[ticks.Count - 1]);
        if (canvas.IsMajorUnitAuto())
            canvas.SetMajorUnit(oldMinValue);
        if (canvas.IsMinorUnitAuto())
            canvas.SetMinorUnit(canvas.GetMajorUnit() / 5d);
    }
}
