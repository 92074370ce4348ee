/*
 * Fits a chart axis's value range and tick list to its data and to the length it is drawn on.
 * FitAxisRange picks an anchor mode from which ends of the range are automatic. AdjustTickSpacing
 * then compares the pixel gap between ticks with the tick-label height and, through
 * AppendTickValues, rebuilds the axis's shared TickValues list. The tick list is kept in
 * descending order: index 0 is the top tick, which becomes the axis maximum, and the last index
 * becomes the axis minimum. MeasureLabelWidth returns the narrowest rendered label among the
 * current ticks.
 */
using System;
using System.Collections;
using System.Drawing;
using MellaRio.Core.Spreadsheet.Collections;

internal partial struct AxisLayout
{
    /// <summary>
    /// Works only on a visible axis that already has more than two ticks, and only when both
    /// autoScale and autoStep are set. maximum and minimum are the value range the rebuilt ticks
    /// must cover.
    /// </summary>
    internal static void FitAxisRange( ChartAxis axis, double maximum, double minimum, ChartType chartType, float axisLength, bool isAutoScale, DataSeries series, bool isAutoMaximum, bool isAutoMinimum, bool isAutoStep )
    {
        LayoutContext context = axis.GetContext();
        ArrayList ticks = axis.TickValues;
        if( axis.GetVisibility() == VisibilityState.Hidden )
        {
            return;
        }
        if( ticks.Count <= 2 )
        {
            return;
        }
        double maxValue = maximum;
        double minValue = minimum;
        // An all-zero range becomes 0 to 1, and both ends count as fixed for the rest of the call,
        // so mode 2 is chosen below.
        if( maximum == minimum && maximum == 0d )
        {
            axis.SetMaximum( 1d );
            maximum = 1d;
            maxValue = 1d;
            axis.SetMinimum( 0d );
            isAutoMaximum = false;
            isAutoMinimum = false;
        }
        if( !isAutoScale || !isAutoStep )
        {
            return;
        }
        // The column and bar percent types are read from the chartType argument, but the line and
        // area percent types are read from the context's chart type.
        bool isPercent = chartType == ChartType.ColumnPercentStacked
            || chartType == ChartType.BarPercentStacked
            || context.GetChartType() == ChartType.LinePercentStacked
            || context.GetChartType() == ChartType.AreaPercentStacked;
        if( isPercent )
        {
            if( maximum == 100d && isAutoMaximum )
            {
                axis.SetMaximum( 100d );
            }
            if( minimum == -100d && isAutoMinimum )
            {
                axis.SetMinimum( -100d );
            }
        }
        // Mode 1 builds ticks downward from the top tick, mode 2 upward from the bottom tick, and
        // mode 3 outward from zero. With both ends automatic, mode 3 is used, except that mode 2
        // is used when the bottom tick is 0 and mode 1 when the top tick is 0; the top-tick check
        // runs last, so it wins if both are 0. With only the minimum automatic the mode stays 1;
        // every other case gets mode 2.
        int mode = 1;
        // The list is descending, so lastTick is the lowest tick and firstTick the highest.
        double lastTick = (double)ticks[ticks.Count - 1];
        double firstTick = (double)ticks[0];
        if( isAutoMaximum && isAutoMinimum )
        {
            mode = 3;
            if( lastTick == 0d )
            {
                mode = 2;
            }
            if( firstTick == 0d )
            {
                mode = 1;
            }
        }
        else if( isAutoMaximum || !isAutoMinimum )
        {
            mode = 2;
        }
        double step = axis.GetTickStep();
        AdjustTickSpacing( ref step, axis, series, axisLength, mode, lastTick, firstTick, maxValue, minValue, isAutoMaximum, isAutoMinimum, isPercent );
        // AdjustTickSpacing may leave fewer than two ticks; the range is then left as it was.
        if( ticks.Count < 2 )
        {
            return;
        }
        axis.SetMaximum( (double)ticks[0] );
        axis.SetMinimum( (double)ticks[ticks.Count - 1] );
        axis.SetMajorUnit( step );
        if( axis.HasMinorTicks() )
        {
            // The minor step is one fifth of the axis's current tick step, not of the local step
            // just stored as the major unit.
            axis.SetTickStep( axis.GetTickStep() / 5d );
        }
    }

    /// <summary>
    /// Tunes step until the label density is acceptable. When the gap is more than 9 label heights,
    /// it calls ReverseScaleFraction and rebuilds once. When the gap is under 3 label heights, it
    /// calls ClampToUnitFraction, rebuilds, and calls itself again.
    /// </summary>
    private static void AdjustTickSpacing( ref double step, ChartAxis axis, DataSeries series, float axisLength, int mode, double lastTick, double firstTick, double maxValue, double minValue, bool isAutoMaximum, bool isAutoMinimum, bool isPercent )
    {
        LayoutContext context = axis.GetContext();
        ArrayList ticks = axis.TickValues;
        if( axis.GetVisibility() == VisibilityState.Hidden )
        {
            return;
        }
        if( ticks.Count <= 2 )
        {
            return;
        }
        float labelHeight = axis.GetTickLabels().GetHeight();
        // For example, axisLength 300 with 11 ticks gives a spacing of 30; with a label height of
        // 12 the ratio is 2.5, which takes the crowded branch.
        float spacing = axisLength / ( axis.TickValues.Count - 1 );
        if( spacing / labelHeight > 9f && ( IsNumberStart( context ) || !isAutoMaximum || !isAutoMinimum ) )
        {
            ReverseScaleFraction( ref step );
            // If the current range already spans more than 11 of the new steps, the step goes
            // through ClampToUnitFraction instead and the ticks are not rebuilt.
            if( (double)ticks[0] - (double)ticks[ticks.Count - 1] > 11d * step )
            {
                ClampToUnitFraction( ref step );
                return;
            }
            AppendTickValues( axis, mode, step, lastTick, firstTick, ticks, maxValue, minValue, isAutoMaximum, isAutoMinimum, isPercent );
            return;
        }
        if( spacing / labelHeight < 3f )
        {
            ClampToUnitFraction( ref step );
            AppendTickValues( axis, mode, step, lastTick, firstTick, ticks, maxValue, minValue, isAutoMaximum, isAutoMinimum, isPercent );
            // The recursion recomputes spacing from the rebuilt tick count and stops once the
            // ratio is at least 3 or two or fewer ticks remain.
            AdjustTickSpacing( ref step, axis, series, axisLength, mode, lastTick, firstTick, maxValue, minValue, isAutoMaximum, isAutoMinimum, isPercent );
        }
    }

    /// <summary>
    /// Formats each tick value the way it would be drawn and returns the smallest rotated text
    /// width.
    /// </summary>
    private static float MeasureLabelWidth( ChartAxis axis, DataSeries series, float length )
    {
        ChartType chartType = series.GetChartType();
        LayoutContext context = axis.GetContext();
        TickLabelSettings labels = axis.GetTickLabels();
        DataPoint point = series.GetPoints().GetAt( 0 );
        string numberFormat = point != null ? point.GetNumberFormat() : null;
        bool isSourceLinked = point != null && point.IsSourceLinked();
        bool useSourceFormat = false;
        // Source formatting needs both the labels' source link and a first point to take the
        // format from.
        if( labels.IsLinkedToSource() && point != null )
        {
            useSourceFormat = true;
        }
        // Starts at int.MaxValue, so that value is returned when there are no ticks.
        float minWidth = int.MaxValue;
        for( int index = 0; index < axis.TickValues.Count; index++ )
        {
            double value = (double)axis.TickValues[index];
            if( chartType == ChartType.ColumnPercentStacked || chartType == ChartType.BarPercentStacked )
            {
                // Percent-stacked values are divided by 100, and the first point's format is
                // replaced by the one from RecordTableEnumerator.b.
                value /= 100d;
                numberFormat = RecordTableEnumerator.b( "", 19 );
            }
            string text;
            // Ticks are scaled by the display unit's power of ten; for example, with power 3, 2.5
            // becomes 2500.
            value *= Math.Pow( 10d, (int)axis.GetDisplayUnit().GetPowerOfTen() );
            if( !useSourceFormat )
            {
                text = IndexMath.FormatAxisValue( axis, value );
            }
            else
            {
                text = ValueFormatter.Format( context.GetFormatProvider(), value, numberFormat, isSourceLinked );
            }
            Size bounds = new Size( axis.GetContext().GetWidth(), axis.GetContext().GetHeight() );
            Size textSize = TextMeasurer2.MeasureRotatedText( axis.GetContext().GetTextAngle(), text, labels.GetFont(), labels.GetStringFormat(), bounds, TextAlignment.Center, TextAlignment.Center );
            if( textSize.Width < minWidth )
            {
                minWidth = textSize.Width;
            }
        }
        return minWidth;
    }

    /// <summary>
    /// Clears and refills the shared tick list in descending order, then trims or pads its ends.
    /// The threshold 0.9523809523809523 compares how far the data reaches toward the outermost
    /// tick.
    /// </summary>
    private static void AppendTickValues( ChartAxis axis, int mode, double step, double lastTick, double firstTick, ArrayList ticks, double maxValue, double minValue, bool isAutoMaximum, bool isAutoMinimum, bool isPercent )
    {
        LayoutContext context = axis.GetContext();
        ticks.Clear();
        if( mode == 1 )
        {
            double value = firstTick;
            int digits = RenderDefaults.GetSignificantDigits( step );
            // Keeps stepping down until a value lies more than one step below lastTick, so the
            // bottom tick reaches past the old range.
            while( value >= lastTick || lastTick - value < step )
            {
                value = RenderDefaults.RoundToSignificant( value, digits );
                // With a fixed minimum, any value below it is replaced by the axis minimum.
                if( !isAutoMinimum && value < axis.GetMinimum() )
                {
                    ticks.Add( axis.GetMinimum() );
                }
                else
                {
                    ticks.Add( value );
                }
                value -= step;
            }
            if( isAutoMinimum )
            {
                double lowest = int.MaxValue;
                if( ticks.Count > 0 )
                {
                    lowest = (double)ticks[ticks.Count - 1];
                }
                // Top 100, step 20, bottom tick -40, minValue -10: the gap of 30 exceeds the step,
                // and (-10-100)/(-20-100) = 0.917 is at or below the threshold, so -40 is dropped.
                // With minValue -15 the ratio is 0.958, so -40 is kept.
                if( minValue - lowest > step && lowest != 0d )
                {
                    lowest += step;
                    if( ( minValue - firstTick ) / ( lowest - firstTick ) <= 0.9523809523809523 )
                    {
                        ticks.RemoveAt( ticks.Count - 1 );
                    }
                }
                else if( ( minValue - firstTick ) / ( lowest - firstTick ) > 0.9523809523809523 && lowest != 0d )
                {
                    // Bottom tick -20, minValue -15: (-15-100)/(-20-100) = 0.958 is above the
                    // threshold, so -40 is added as padding.
                    value = RenderDefaults.RoundToSignificant( lowest - step, digits );
                    ticks.Add( value );
                }
            }
        }
        else if( mode == 2 )
        {
            // Mirror of mode 1: builds upward from the bottom tick and pads or trims the top, then
            // reverses.
            double value = lastTick;
            int digits = RenderDefaults.GetSignificantDigits( step );
            while( value <= firstTick || value < firstTick + step )
            {
                value = RenderDefaults.RoundToSignificant( value, digits );
                if( !isAutoMaximum && value > axis.GetMaximum() )
                {
                    ticks.Add( axis.GetMaximum() );
                }
                else
                {
                    ticks.Add( value );
                }
                value += step;
            }
            if( isAutoMaximum )
            {
                double highest = int.MinValue;
                if( ticks.Count > 0 )
                {
                    highest = (double)ticks[ticks.Count - 1];
                }
                if( highest - maxValue > step && highest != 0d )
                {
                    highest -= step;
                    if( ( maxValue - lastTick ) / ( highest - lastTick ) <= 0.9523809523809523 )
                    {
                        ticks.RemoveAt( ticks.Count - 1 );
                    }
                }
                else if( ( maxValue - lastTick ) / ( highest - lastTick ) > 0.9523809523809523 && highest != 0d )
                {
                    value = RenderDefaults.RoundToSignificant( highest + step, digits );
                    ticks.Add( value );
                }
            }
            ticks.Reverse();
        }
        else
        {
            // Builds the non-negative half upward from zero, reverses it, then appends the
            // negative half. Zero appears once, and the list stays descending.
            double value = 0d;
            int digits = RenderDefaults.GetSignificantDigits( step );
            while( value <= firstTick || value - firstTick < step )
            {
                value = RenderDefaults.RoundToSignificant( value, digits );
                ticks.Add( value );
                value += step;
            }
            if( isAutoMaximum )
            {
                double highest = int.MinValue;
                if( ticks.Count > 0 )
                {
                    highest = (double)ticks[ticks.Count - 1];
                }
                if( highest - maxValue > step )
                {
                    highest -= step;
                    // Mode 3 measures both ratios against the whole data span rather than against
                    // a tick.
                    if( ( maxValue - minValue ) / ( highest - minValue ) <= 0.9523809523809523 )
                    {
                        ticks.RemoveAt( ticks.Count - 1 );
                    }
                }
                else if( ( maxValue - minValue ) / ( highest - minValue ) > 0.9523809523809523 )
                {
                    value = RenderDefaults.RoundToSignificant( highest + step, digits );
                    ticks.Add( value );
                }
            }
            ticks.Reverse();
            value = 0d - step;
            while( value >= lastTick || lastTick - value < step )
            {
                value = RenderDefaults.RoundToSignificant( value, digits );
                ticks.Add( value );
                value -= step;
            }
            if( isAutoMinimum )
            {
                double lowest = int.MaxValue;
                if( ticks.Count > 0 )
                {
                    lowest = (double)ticks[ticks.Count - 1];
                }
                if( minValue - lowest > step )
                {
                    lowest += step;
                    if( ( minValue - maxValue ) / ( lowest - maxValue ) <= 0.9523809523809523 )
                    {
                        ticks.RemoveAt( ticks.Count - 1 );
                    }
                }
                else if( ( minValue - maxValue ) / ( lowest - maxValue ) > 0.9523809523809523 )
                {
                    value = RenderDefaults.RoundToSignificant( lowest - step, digits );
                    ticks.Add( value );
                }
            }
        }
        if( ticks.Count < 2 )
        {
            return;
        }
        // A top tick that is at least a full step above the data is dropped, but only for percent
        // or IsNumberStart axes, only when it is nonzero, and only when more than three ticks
        // exist.
        if( ( isPercent || IsNumberStart( context ) )
            && (double)ticks[0] >= maxValue + step
            && (double)ticks[0] != 0d
            && isAutoMaximum
            && ticks.Count > 3 )
        {
            ticks.RemoveAt( 0 );
        }
        // The same rule applies to the bottom tick when it is at least a step below the data.
        if( ( isPercent || IsNumberStart( context ) )
            && (double)ticks[ticks.Count - 1] <= minValue - step
            && (double)ticks[ticks.Count - 1] != 0d
            && isAutoMinimum
            && ticks.Count > 3 )
        {
            ticks.RemoveAt( ticks.Count - 1 );
        }
    }
}
