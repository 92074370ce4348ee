/*
 * Axis-scaling helpers for chart layout. AreMergeable and the two Pick methods decide whether
 * primary and secondary series can share one axis and which axis leads. TryGetValueRange and
 * GetValueRange find a combined value range across runs of series. LayoutSeries turns that range
 * into an axis scale and tick list, widening the major unit until the labels fit. CopyState and
 * SnapshotState copy axis settings to another axis or into the axis's own saved fields.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial class ArrangeLayoutHelper
{
    /// <summary>
    /// Only the first series in each list decides the chart kind. A line kind pairs only with a
    /// line kind, a bar kind only with a bar kind, and radar only with radar. Even then, merging is
    /// allowed only when at least one of the two axes is hidden.
    /// </summary>
    private static bool AreMergeable(LayoutContext context, IList primarySeries, IList secondarySeries)
    {
        if (secondarySeries.Count <= 0)
            return false;
        if (primarySeries.Count <= 0)
            return false;

        AxisRange primaryAxis = context.GetPrimaryAxis();
        AxisRange secondaryAxis = context.GetSecondaryAxis();
        ChartData first = (ChartData)primarySeries[0];
        ChartData second = (ChartData)secondarySeries[0];

        switch (first.Kind)
        {
            case TokenKind.Line:
            case TokenKind.LineStacked:
            case TokenKind.LineStacked100:
            case TokenKind.LineMarkers:
                if (second.Kind != TokenKind.Line
                    && second.Kind != TokenKind.LineStacked
                    && second.Kind != TokenKind.LineStacked100
                    && second.Kind != TokenKind.LineMarkers)
                    return false;
                break;
            case TokenKind.BarClustered:
            case TokenKind.BarStacked:
            case TokenKind.BarStacked100:
                if (second.Kind != TokenKind.BarClustered
                    && second.Kind != TokenKind.BarStacked
                    && second.Kind != TokenKind.BarStacked100)
                    return false;
                break;
            case TokenKind.Radar:
                if (second.Kind != TokenKind.Radar)
                    return false;
                break;
            default:
                return false;
        }

        return !primaryAxis.IsVisible || !secondaryAxis.IsVisible;
    }

    /// <summary>
    /// Returns the secondary axis only when the primary is hidden and the secondary is visible;
    /// otherwise returns the primary. PickLeadingBoundary makes the opposite choice under the same
    /// test.
    /// </summary>
    private static AxisRange PickBoundary(LayoutContext context)
    {
        AxisRange primaryAxis = context.GetPrimaryAxis();
        AxisRange secondaryAxis = context.GetSecondaryAxis();
        if (!primaryAxis.IsVisible && secondaryAxis.IsVisible)
            return secondaryAxis;
        return primaryAxis;
    }

    private static AxisRange PickLeadingBoundary(LayoutContext context)
    {
        AxisRange primaryAxis = context.GetPrimaryAxis();
        AxisRange secondaryAxis = context.GetSecondaryAxis();
        if (!primaryAxis.IsVisible && secondaryAxis.IsVisible)
            return primaryAxis;
        return secondaryAxis;
    }

    /// <summary>
    /// Takes the lower of the two minimums and the higher of the two maximums. A fixed axis limit
    /// then replaces the computed one, moved to log space on a log axis, so a fixed minimum of 100
    /// becomes 2. The out values are set even when the method returns false, which happens when any
    /// series in either list has no values.
    /// </summary>
    internal static bool TryGetValueRange(ArrayList primarySeries, ArrayList secondarySeries, out double minimum, out double maximum, AxisRange axis)
    {
        double primaryMin, primaryMax, secondaryMin, secondaryMax;
        GetValueRange(primarySeries, out primaryMin, out primaryMax, axis);
        GetValueRange(secondarySeries, out secondaryMin, out secondaryMax, axis);

        if (primaryMin < secondaryMin)
            minimum = primaryMin;
        else
            minimum = secondaryMin;

        if (primaryMax < secondaryMax)
            maximum = secondaryMax;
        else
            maximum = primaryMax;

        if (!axis.IsMinimumAuto)
            minimum = axis.IsLogScale ? MathHelper.Log10(axis.Minimum) : axis.Minimum;
        if (!axis.IsMaximumAuto)
            maximum = axis.IsLogScale ? MathHelper.Log10(axis.Maximum) : axis.Maximum;

        if (!AllSatisfy(primarySeries))
            return false;
        return AllSatisfy(secondarySeries);
    }

    internal static void GetValueRange(ArrayList series, out double minimum, out double maximum, AxisRange axis)
    {
        double runMin, runMax;
        // Each run is evaluated on its own, and the results are merged. The first run replaces the
        // starting zeros, so zero is not forced into the range. An empty list yields 0 to 0.
        ArrayList runs = GroupIntoRuns(series);
        minimum = 0;
        maximum = 0;
        for (int i = 0; i < runs.Count; i++)
        {
            EvaluateTrend((ArrayList)runs[i], out runMin, out runMax, axis);

            if ((i == 0)
                || (runMin < minimum))
                minimum = runMin;
            if ((i == 0)
                || (runMax > maximum))
                maximum = runMax;
        }
    }

    private static void CopyState(AxisRange target, AxisRange source)
    {
        target.ScaleType = source.ScaleType;
        target.Maximum = source.Maximum;
        target.Minimum = source.Minimum;
        target.SetCrossesAt(source.CrossesAt);
        target.SetMajorUnit(source.MajorUnit);
        target.SetMajorUnit(source.BaseMajorUnit);
        target.SetMinorUnit(source.MinorUnit);
    }

    private static void SnapshotState(AxisRange axis)
    {
        axis.SavedScaleType = axis.ScaleType;
        axis.SavedMaximum = axis.Maximum;
        axis.SavedMinimum = axis.Minimum;
        axis.SavedMajorUnit = axis.MajorUnit;
        axis.SavedMinorUnit = axis.MinorUnit;
    }

    /// <summary>
    /// Checks every item without stopping early; true for an empty list.
    /// </summary>
    private static bool AllSatisfy(IList series)
    {
        bool result = true;
        foreach (ChartData item in series)
        {
            if (!item.HasValues())
                result = false;
        }
        return result;
    }

    private static bool AllEntriesVisible(IList series)
    {
        bool result = true;
        foreach (ChartData item in series)
        {
            if (!item.IsShown())
                result = false;
        }
        return result;
    }

    /// <summary>
    /// rangeMaximum and rangeMinimum keep the incoming data range before any of the adjustments
    /// below and are passed on to ComputeAxisRange and GenerateTicks.
    /// </summary>
    internal static void LayoutSeries(RenderContext context, AxisRange axis, double maximum, double minimum, bool allowHeadroom, ArrayList ticks, TokenKind kind, Rectangle bounds, bool vertical, ChartData data)
    {
        if (axis.IsLogScale)
        {
            DrawSeriesLine(context, axis, maximum, minimum, ticks, kind, bounds, vertical, data);
            return;
        }

        double rangeMaximum = maximum;
        double rangeMinimum = minimum;
        LayoutContext layout = axis.GetLayoutContext();
        bool isClosing = IsClosingToken(kind);

        // An all-zero range gets a default span from 0 to 1.2, or from 0 to 1 for the listed
        // kinds, a plot-area layout, or when headroom is not allowed.
        if (maximum == minimum && maximum == 0d)
        {
            double defaultMaximum = 1.2;
            if (IsKeywordToken(kind)
                || isClosing
                || axis.GetLayoutContext().HasPlotAreaLayout()
                || IsMarkerToken(kind)
                || !allowHeadroom)
                defaultMaximum = 1d;

            axis.Maximum = defaultMaximum;
            maximum = defaultMaximum;
            rangeMaximum = defaultMaximum;
            axis.Minimum = 0d;

            if (isClosing && axis.Title.Text == "")
            {
                axis.Title.SetText(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17));
                axis.Title.SetVisible(false);
            }
        }
        else if (maximum <= minimum)
        {
            if (!axis.IsMaximumAuto && axis.IsMinimumAuto)
            {
                axis.Minimum = maximum - 1d;
                minimum = axis.Minimum;
            }
            else if (axis.IsMaximumAuto && !axis.IsMinimumAuto)
            {
                axis.Maximum = minimum + 1d;
                maximum = axis.Maximum;
            }
        }

        bool maximumAuto = axis.IsMaximumAuto;
        bool minimumAuto = axis.IsMinimumAuto;
        double majorUnit = 0d;
        int tickLevel = 1;

        // For closing kinds, a data extreme of exactly 100 or -100 is written back to the axis
        // while that limit is auto.
        if (isClosing)
        {
            if (maximum == 100d && axis.IsMaximumAuto)
                axis.Maximum = 100d;
            if (minimum == -100d && axis.IsMinimumAuto)
                axis.Minimum = -100d;
        }

        double rangeStart = 0d;
        double rangeEnd = 0d;
        ComputeAxisRange(ref rangeStart, ref rangeEnd, ref minimum, ref maximum, ref majorUnit, ref tickLevel, axis, vertical, rangeMaximum, rangeMinimum, maximumAuto, minimumAuto, isClosing);

        // An explicit minor unit larger than an explicit major unit is rejected. Otherwise the
        // working major unit is raised to at least the minor unit.
        if (!axis.IsMinorUnitAuto)
        {
            if (!axis.IsMajorUnitAuto && axis.MajorUnit < axis.MinorUnit)
                throw new ArgumentException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17));
            if (majorUnit < axis.MinorUnit)
                majorUnit = axis.MinorUnit;
        }

        GenerateTicks(axis, tickLevel, majorUnit, rangeEnd, rangeStart, ticks, rangeMaximum, rangeMinimum, maximumAuto, minimumAuto, isClosing);
        int labelExtent = MeasureLabelExtent2(context, axis, vertical, data, bounds);
        int available = 0;
        // The room for labels is the width for a vertical axis and the height otherwise, taken
        // from the plot area when the layout defines one and from bounds when it does not.
        if (!axis.GetLayoutContext().HasPlotAreaLayout())
        {
            if (vertical)
                available = bounds.Width;
            else
                available = bounds.Height;
        }
        else
        {
            if (vertical)
                available = (int)axis.GetLayoutContext().GetPlotArea().GetWidth();
            else
                available = (int)axis.GetLayoutContext().GetPlotArea().GetHeight();
        }

        // A short area lowers the tick floor from 3 to 2, so the loop below may thin labels
        // further.
        bool compact = false;
        if (bounds.Height <= 15 || bounds.Height <= layout.GetPrimaryAxis().Title.GetSize().Height)
            compact = true;

        int minimumTickCount = 3;
        if (compact)
            minimumTickCount = 2;

        // While labels overflow, each pass normalizes the major unit, multiplies it by ten, and
        // regenerates and remeasures the ticks. The loop stops once the labels fit or the tick
        // count falls to the floor. An explicit major unit, or zero available space, skips it.
        while (axis.IsMajorUnitAuto
            && ticks.Count > minimumTickCount
            && labelExtent > available
            && available != 0)
        {
            double remainder;
            NormalizeRange(majorUnit, out majorUnit, out remainder);
            majorUnit *= 10d;
            GenerateTicks(axis, tickLevel, majorUnit, rangeEnd, rangeStart, ticks, rangeMaximum, rangeMinimum, maximumAuto, minimumAuto, isClosing);
            labelExtent = MeasureLabelExtent2(context, axis, vertical, data, bounds);
        }

        // With fewer than two ticks, the axis keeps its earlier limits and units.
        if (ticks.Count < 2)
            return;

        // Ticks run from the top down, so the first is the maximum and the last the minimum.
        axis.Maximum = (double)ticks[0];
        axis.Minimum = (double)ticks[ticks.Count - 1];
        if (axis.IsMajorUnitAuto)
            axis.SetMajorUnit(majorUnit);
        // An auto minor unit is a fifth of the axis major unit, whether that unit is explicit or
        // computed; a major unit of 20 gives a minor unit of 4.
        if (axis.IsMinorUnitAuto)
            axis.SetMinorUnit(axis.MajorUnit / 5d);
    }
}
