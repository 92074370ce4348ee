/*
 * Sets up a value axis's scale. ScaleAxis places the range ends on a grid of the major unit and
 * then passes the unit through nice-number rounding. UpdateAxisLayout fixes a zero range, picks a
 * bound mode and passes to ComputeTickSpacing, which compares the gap between ticks with the label
 * size. ComputeTickSpacing reruns ComputeTickLevels with a changed unit, then the range ends and
 * major unit are read back from axis.TickValues, where index 0 is the top and the last entry the
 * bottom. MeasureLabelWidth formats and measures each tick label.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial class ArrangeLayoutHelper
{
    #region Methods
    /// <summary>
    /// Finds a lower end (dValue) and an upper end (dCross) lying on multiples of majorUnit, then
    /// changes only majorUnit. boundMode 1 steps down from maximum, boundMode 2 steps up from
    /// minimum, and any other value steps both ways from zero. The ends are used only to count
    /// units.
    /// </summary>
    internal static void ScaleAxis(AxisRange axis,
        double minimum, double maximum,
        ref double majorUnit, int boundMode,
        double dataMaximum, double dataMinimum,
        bool adjustMaximum, bool adjustMinimum, bool forceAdjust)
    {
        double dValue = minimum;
        double dCross = maximum;

        // Lets a zero end still take the extra unit below in bound mode 1 and above in bound mode
        // 2.
        bool bBetween = IsNewlineToken(axis.GetPlotArea().GetTokenKind()) && axis.IsCrossBetween();

        IsDelimiterToken(axis.GetPlotArea());

        double dSpace = majorUnit;

        // Each step is rounded to the unit's decimal places so that repeated fractional steps such
        // as 0.1 do not drift.
        int iSpace = MathHelper.GetDecimalPlaces(dSpace);

        if (boundMode == 1)
        {
            if (axis.IsMinimumAuto())
            {
                double dStep = maximum;
                // Stops one step after the first value that lies a full unit below minimum, so
                // dValue is the grid value in (minimum - majorUnit, minimum]; e.g. maximum 10,
                // minimum 3, unit 2 gives steps 10, 8, 6, 4, 2 and dValue 2.
                while (dStep >= minimum || minimum - dStep < majorUnit)
                {
                    dStep = MathHelper.Round(dStep, iSpace);
                    dValue = dStep;
                    dStep = MathHelper.Subtract(dStep, dSpace);
                }

                if (forceAdjust || IsDelimiterToken(axis.GetPlotArea()))
                {
                    // A lower end a whole unit or more below the data minimum is raised by one
                    // unit, but not when it is zero.
                    if (dValue <= MathHelper.Subtract(dataMinimum, dSpace) && dValue != 0d && adjustMinimum)
                        dValue = MathHelper.Add(dValue, dSpace);
                }

                // Adds one more unit below when the data minimum sits near the lower end; e.g.
                // maximum 10, dValue 2, dataMinimum 2.3 gives 7.7 / 8 = 0.9625, which passes, so
                // dValue becomes 0.
                if ((dValue != 0d || bBetween)
                    && !(MathHelper.Subtract(dataMinimum, dValue) > majorUnit)
                    && (dataMinimum - maximum) / (dValue - maximum) > 0.9523809523809523)
                {
                    dValue = MathHelper.Round(dValue - majorUnit, iSpace);
                }
            }
            else
            {
                dValue = axis.GetMinimum();
            }
        }
        else if (boundMode == 2)
        {
            // Mirror of bound mode 1: steps up from minimum until a value lies a full unit above
            // maximum, keeping the step before it.
            if (axis.IsMaximumAuto())
            {
                double dStep = minimum;
                while (dStep <= maximum || dStep < maximum + majorUnit)
                {
                    dStep = MathHelper.Round(dStep, iSpace);
                    dCross = dStep;
                    dStep = MathHelper.Add(dStep, dSpace);
                }

                if (forceAdjust || IsDelimiterToken(axis.GetPlotArea()))
                {
                    if (dCross >= dataMaximum + majorUnit && dCross != 0d && adjustMaximum)
                        dCross = MathHelper.Subtract(dCross, dSpace);
                }

                if ((dCross != 0d || bBetween)
                    && !(MathHelper.Subtract(dCross, dataMaximum) > majorUnit)
                    && (dataMaximum - minimum) / (dCross - minimum) > 0.9523809523809523)
                {
                    dCross = MathHelper.Round(dCross + majorUnit, iSpace);
                }
            }
            else
            {
                dCross = axis.GetMaximum();
            }
        }
        else
        {
            // Both ends are stepped out from zero, so zero stays a grid line; unlike the other
            // modes, bBetween cannot make a zero end move.
            if (axis.IsMinimumAuto())
            {
                double dStep = 0d;
                while (dStep >= minimum || minimum - dStep < majorUnit)
                {
                    dStep = MathHelper.Round(dStep, iSpace);
                    dValue = dStep;
                    dStep = MathHelper.Subtract(dStep, dSpace);
                }

                if (forceAdjust || IsDelimiterToken(axis.GetPlotArea()))
                {
                    if (dValue <= MathHelper.Subtract(dataMinimum, dSpace) && dValue != 0d && adjustMinimum)
                        dValue = MathHelper.Add(dValue, dSpace);
                }

                if (dValue != 0d
                    && !(MathHelper.Subtract(dataMinimum, dValue) > majorUnit)
                    && (dataMinimum - maximum) / (dValue - maximum) > 0.9523809523809523)
                {
                    dValue = MathHelper.Round(dValue - majorUnit, iSpace);
                }
            }
            else
            {
                dValue = axis.GetMinimum();
            }

            if (axis.IsMaximumAuto())
            {
                double dStep = 0d;
                while (dStep <= maximum || dStep < maximum + majorUnit)
                {
                    dStep = MathHelper.Round(dStep, iSpace);
                    dCross = dStep;
                    dStep = MathHelper.Add(dStep, dSpace);
                }

                if (forceAdjust || IsDelimiterToken(axis.GetPlotArea()))
                {
                    if (dCross >= dataMaximum + majorUnit && dCross != 0d && adjustMaximum)
                        dCross = MathHelper.Subtract(dCross, dSpace);
                }

                if (dCross != 0d
                    && !(MathHelper.Subtract(dCross, dataMaximum) > majorUnit)
                    && (dataMaximum - minimum) / (dCross - minimum) > 0.9523809523809523)
                {
                    dCross = MathHelper.Round(dCross + majorUnit, iSpace);
                }
            }
            else
            {
                dCross = axis.GetMaximum();
            }
        }

        double dSaveSpace = majorUnit;
        // Number of major units in the range; e.g. 0 to 24 with unit 2 gives 12, at least the cap
        // of 10 or 11, so the unit is rounded up.
        double dCount = (dCross - dValue) / majorUnit;
        int iMaxCount = IsNewlineToken(axis.GetPlotArea().GetTokenKind()) ? 10 : 11;

        if (dCount >= iMaxCount)
        {
            RoundUpToNiceNumber(ref majorUnit);
            return;
        }

        RoundDownToNiceNumber(ref majorUnit);

        // Rounding down is undone when it would leave more than ten units across the range.
        if (dCross - dValue > 10d * majorUnit)
            majorUnit = dSaveSpace;
    }

    /// <summary>
    /// Returns early for custom alignment, for two ticks or fewer, and unless both autoScale and
    /// autoUnit are set. Otherwise the tick list's ends and new spacing are written back to the
    /// axis.
    /// </summary>
    internal static void UpdateAxisLayout(AxisRange axis, double maximum, double minimum, TokenKind tokenKind, float axisLength,
        bool autoScale, ChartData chartData, bool adjustMaximum, bool adjustMinimum, bool autoUnit)
    {
        axis.GetPlotArea();

        ArrayList dValues = axis.TickValues;

        if (axis.GetAlignmentMode() == AlignmentMode5.Custom)
            return;
        if (dValues.Count <= 2)
            return;

        double dValue = maximum, dCross = minimum;
        // A range of 0 to 0 becomes 0 to 1 and both ends are held fixed.
        if (maximum == minimum && maximum == 0d)
        {
            axis.SetMaximum(1d);
            maximum = 1d;
            dValue = 1d;
            axis.SetMinimum(0d);
            adjustMaximum = false;
            adjustMinimum = false;
        }

        if (!autoScale || !autoUnit)
            return;

        bool isClosing = IsClosingToken(tokenKind);
        if (isClosing)
        {
            if (maximum == 100d && adjustMaximum)
                axis.SetMaximum(100d);
            if (minimum == -100d && adjustMinimum)
                axis.SetMinimum(-100d);
        }

        int iPoints;
        // Ticks are listed from top to bottom, so the last entry is the lowest tick.
        double dMin = (double)axis.TickValues[axis.TickValues.Count - 1];
        double dMax = (double)axis.TickValues[0];
        // With both ends adjustable the mode is 3, or 2 when the lowest tick is zero, or 1 when
        // the top tick is zero; the top-tick test runs last and wins.
        if (adjustMaximum && adjustMinimum)
        {
            iPoints = 3;
            if (dMin == 0d)
                iPoints = 2;
            if (dMax == 0d)
                iPoints = 1;
        }
        else if (adjustMaximum)
        {
            iPoints = 2;
        }
        else if (adjustMinimum)
        {
            iPoints = 1;
        }
        else
        {
            iPoints = 2;
        }

        double dSpace = axis.GetMajorUnit();
        // iPoints becomes boundMode, and the lowest and top ticks become lastTick and firstTick.
        ComputeTickSpacing(ref dSpace, axis, chartData, axisLength, iPoints, dMin, dMax,
            dValue, dCross, adjustMaximum, adjustMinimum, isClosing);

        // ComputeTickSpacing hands this same list to ComputeTickLevels, so it is read again here
        // and needs two entries to give a range.
        if (dValues.Count < 2)
            return;

        axis.SetMaximum((double)dValues[0]);
        axis.SetMinimum((double)dValues[dValues.Count - 1]);
        axis.SetMajorUnit(dSpace);
        // An automatic minor unit is one fifth of the major unit.
        if (axis.IsMinorUnitAuto())
            axis.SetMinorUnit(axis.GetMajorUnit() / 5d);
    }

    /// <summary>
    /// Compares the distance between ticks with the label size. Between 3 and 9 labels' worth per
    /// gap the unit stays as it is.
    /// </summary>
    private static void ComputeTickSpacing(ref double majorUnit,
        AxisRange axis, ChartData chartData, float axisLength,
        int boundMode, double lastTick, double firstTick,
        double maximum, double minimum, bool adjustMaximum, bool adjustMinimum, bool isClosing)
    {
        LayoutContext plotArea = axis.GetPlotArea();
        ArrayList dValues = axis.TickValues;

        if (axis.GetAlignmentMode() == AlignmentMode5.Custom)
            return;
        if (dValues.Count <= 2)
            return;

        float labelSize = axis.GetAxisFormat().GetLabelSize();
        // e.g. axis length 300 with 6 ticks gives 60 per gap; with label size 5 the ratio is 12,
        // so the unit is rounded down.
        float tickDistance = axisLength / (axis.TickValues.Count - 1);

        if (tickDistance / labelSize > 9f && (IsDelimiterToken(plotArea) || !adjustMaximum || !adjustMinimum))
        {
            RoundDownToNiceNumber(ref majorUnit);
            // If the smaller unit leaves more than eleven units across the tick range, it is
            // rounded back up and the levels are not rebuilt.
            if ((double)dValues[0] - (double)dValues[dValues.Count - 1] > 11d * majorUnit)
            {
                RoundUpToNiceNumber(ref majorUnit);
                return;
            }

            double saveSpace = majorUnit;
            ComputeTickLevels(axis, boundMode,
                saveSpace, lastTick, firstTick,
                dValues, maximum, minimum, adjustMaximum, adjustMinimum, isClosing);
            return;
        }

        // Ticks too close for their labels: the unit is rounded up, the levels are rebuilt and the
        // check runs again on the new tick list.
        if (tickDistance / labelSize < 3f)
        {
            RoundUpToNiceNumber(ref majorUnit);
            double saveSpace = majorUnit;
            ComputeTickLevels(axis, boundMode,
                saveSpace, lastTick, firstTick,
                dValues, maximum, minimum, adjustMaximum, adjustMinimum, isClosing);
            ComputeTickSpacing(ref majorUnit, axis, chartData, axisLength, boundMode,
                lastTick, firstTick, maximum, minimum, adjustMaximum, adjustMinimum, isClosing);
        }
    }

    /// <summary>
    /// Returns the smallest width among the measured labels of all ticks, or int.MaxValue when
    /// there are no ticks.
    /// </summary>
    private static float MeasureLabelWidth(AxisRange axis,
        ChartData chartData, float axisLength)
    {
        TokenKind fontFormat = chartData.GetTokenKind();
        DataRange2 axises = axis.GetAxisFormat();
        DataPoint2 valAxis = chartData.GetPoints().GetPoint(0);
        string numberFormat = valAxis != null ? valAxis.GetNumberFormat() : "";
        bool bFormat = valAxis != null && valAxis.IsFormatLinked();

        bool useSourceFormat = false;
        // The source number format is used only when the axis asks for it and the chart has a
        // first point.
        if (axises.UsesSourceFormat() && valAxis != null)
            useSourceFormat = true;

        float rVal = int.MaxValue;
        int i;

        i = 0;
        while (i < axis.TickValues.Count)
        {
            double value = (double)axis.TickValues[i];

            // For this token kind the value is divided by 100 and a separate number format
            // replaces the point's format for every later tick.
            if (IsClosingToken(fontFormat))
            {
                value /= 100d;
                numberFormat = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13);
            }

            // Scales by the display unit, e.g. a power of 3 multiplies the tick value by 1000
            // before formatting.
            value *= Math.Pow(10d, (int)axis.GetDisplayUnit().GetPower());

            string largerLabel;
            if (useSourceFormat)
                largerLabel = FormatService.FormatValue(axis.GetPlotArea().GetWorkbook(), value, numberFormat, bFormat);
            else
                largerLabel = Arithmetic.FormatNumber(axis, value);

            Size axisSize = new Size(axis.GetPlotArea().GetWidth(), axis.GetPlotArea().GetHeight());

            Size newMinorSize = TextMeasurer.MeasureRotatedSizedLayout(axis.GetPlotArea().GetGraphics(), largerLabel,
                axises.GetRotation(),
                axises.GetFont(),
                axisSize,
                TextAlignment.Center,
                TextAlignment.Center);

            // Only the smallest label width is kept; heights are not used.
            if (newMinorSize.Width < rVal)
                rVal = newMinorSize.Width;
            i++;
        }
        return rVal;
    }
    #endregion
}
