/*
 * Rescales numbers along a 1, 2, 5, 10 step pattern and classifies chart types into stacking,
 * percent-stacking, scatter and bubble groups. Both scaling methods read the leading significant
 * digit from the number's current-culture text and multiply by a factor chosen from that digit,
 * keeping the sign. ScaleFromNiceValue undoes ScaleToNiceValue on the 1, 2, 5 sequence, so the two
 * can step a value up or down that series. The chart-type predicates are independent switch
 * lookups with no shared state.
 */
using System;
using System.Globalization;

internal partial class ChartLayoutHelper
{
    /// <summary>
    /// Moves a value one step up the 1, 2, 5 sequence in place, keeping its sign and decimal
    /// magnitude: 1 becomes 2, 2 becomes 5, 5 becomes 10, and -0.2 becomes -0.5.
    /// </summary>
    private static void ScaleToNiceValue(ref double value)
    {
        // double.ToString below also uses the current culture, so this separator is the one the
        // fraction scan has to skip.
        char decimalSeparator = Convert.ToChar(NumberFormatInfo.CurrentInfo.NumberDecimalSeparator);
        bool isPositive = true;
        if (value < 0)
            isPositive = false;
        // The sign is stored first and restored at the end, so the digit lookup sees only the
        // magnitude.
        value = Math.Abs(value);
        // Stays 1 when value is exactly 1, because neither the greater-than-one branch nor the
        // fraction branch runs for it.
        int leadingDigit = 1;

        if (value > 1)
        {
            // The first character of the text is the leading digit, for example 350 gives '3'.
            string wholeText = value.ToString();
            leadingDigit = int.Parse(wholeText[0].ToString());
        }
        else if (value == 0)
        {
            // Zero, including negative zero, returns 0 here and never reaches the sign restore.
            value = 0;
            return;
        }

        if (value < 1)
        {
            // Leading zeros and the separator are skipped to reach the first significant digit, so
            // 0.05 becomes "0.05" and yields 5.
            string fractionText = value.ToString();
            for (int index = 0; index < fractionText.Length; index++)
            {
                if (fractionText[index] == '0' || fractionText[index] == decimalSeparator)
                    continue;
                leadingDigit = int.Parse(fractionText[index].ToString());
                break;
            }
        }

        // A leading 1 or 5 doubles the value (1 to 2, 5 to 10) and any other digit scales it by
        // 2.5, so 2 goes to 5 and 3 goes to 7.5.
        if (leadingDigit == 1 || leadingDigit == 5)
            value = 2 * value;
        else
            value = value * 5 / 2;

        if (!isPositive)
            value = -value;
    }

    /// <summary>
    /// Moves a value one step down the 1, 2, 5 sequence in place, reversing ScaleToNiceValue: 10
    /// becomes 5, 5 becomes 2, 2 becomes 1 and 1 becomes 0.5.
    /// </summary>
    private static void ScaleFromNiceValue(ref double value)
    {
        char decimalSeparator = Convert.ToChar(NumberFormatInfo.CurrentInfo.NumberDecimalSeparator);
        bool isPositive = true;
        if (value < 0)
            isPositive = false;
        value = Math.Abs(value);
        int leadingDigit = 1;

        if (value > 1)
        {
            string wholeText = value.ToString();
            leadingDigit = int.Parse(wholeText[0].ToString());
        }
        else if (value == 0)
        {
            value = 0;
            return;
        }

        if (value < 1)
        {
            string fractionText = value.ToString();
            for (int index = 0; index < fractionText.Length; index++)
            {
                if (fractionText[index] == '0' || fractionText[index] == decimalSeparator)
                    continue;
                leadingDigit = int.Parse(fractionText[index].ToString());
                break;
            }
        }

        // A leading 1 or 2 halves the value (2 to 1, 1 to 0.5) and any other digit scales it by
        // 0.4, so 5 goes to 2 and 0.5 goes to 0.2.
        if (leadingDigit == 1 || leadingDigit == 2)
            value = value / 2;
        else
            value = value * 2 / 5;

        if (!isPositive)
            value = -value;
    }

    /// <summary>
    /// True for the fourteen 100-percent-stacked area, bar, column, line, cone, cylinder and
    /// pyramid types listed, and false for every other chart type.
    /// </summary>
    internal static bool IsPercentStacked(Spire.Presentation.Converter.Cells.Charts.Interface.Enums.ChartType_Chart chartType)
    {
        switch (chartType)
        {
            case Spire.Presentation.Converter.Cells.Charts.Interface.Enums.ChartType_Chart.ConicalBar100PercentStacked:
            case Spire.Presentation.Converter.Cells.Charts.Interface.Enums.ChartType_Chart.Area3D100PercentStacked:
            case Spire.Presentation.Converter.Cells.Charts.Interface.Enums.ChartType_Chart.PyramidBar100PercentStacked:
            case Spire.Presentation.Converter.Cells.Charts.Interface.Enums.ChartType_Chart.Pyramid100PercentStacked:
            case Spire.Presentation.Converter.Cells.Charts.Interface.Enums.ChartType_Chart.Bar3D100PercentStacked:
            case Spire.Presentation.Converter.Cells.Charts.Interface.Enums.ChartType_Chart.Bar100PercentStacked:
            case Spire.Presentation.Converter.Cells.Charts.Interface.Enums.ChartType_Chart.Column100PercentStacked:
            case Spire.Presentation.Converter.Cells.Charts.Interface.Enums.ChartType_Chart.Line100PercentStackedWithDataMarkers:
            case Spire.Presentation.Converter.Cells.Charts.Interface.Enums.ChartType_Chart.CylindricalBar100PercentStacked:
            case Spire.Presentation.Converter.Cells.Charts.Interface.Enums.ChartType_Chart.Cone100PercentStacked:
            case Spire.Presentation.Converter.Cells.Charts.Interface.Enums.ChartType_Chart.Column3D100PercentStacked:
            case Spire.Presentation.Converter.Cells.Charts.Interface.Enums.ChartType_Chart.Cylinder100PercentStacked:
            case Spire.Presentation.Converter.Cells.Charts.Interface.Enums.ChartType_Chart.Area100PercentStacked:
            case Spire.Presentation.Converter.Cells.Charts.Interface.Enums.ChartType_Chart.Line100PercentStacked:
                return true;
        }
        return false;
    }

    /// <summary>
    /// True for the two bubble types and the five scatter types, including scatter with or without
    /// lines, curves and markers.
    /// </summary>
    internal static bool IsScatterOrBubble(Spire.Presentation.Converter.Cells.Charts.Interface.Enums.ChartType_Chart chartType)
    {
        switch (chartType)
        {
            case Spire.Presentation.Converter.Cells.Charts.Interface.Enums.ChartType_Chart.Bubble:
            case Spire.Presentation.Converter.Cells.Charts.Interface.Enums.ChartType_Chart.Bubble3D:
            case Spire.Presentation.Converter.Cells.Charts.Interface.Enums.ChartType_Chart.Scatter:
            case Spire.Presentation.Converter.Cells.Charts.Interface.Enums.ChartType_Chart.ScatterConnectedByCurvesWithDataMarker:
            case Spire.Presentation.Converter.Cells.Charts.Interface.Enums.ChartType_Chart.ScatterConnectedByCurvesWithoutDataMarker:
            case Spire.Presentation.Converter.Cells.Charts.Interface.Enums.ChartType_Chart.ScatterConnectedByLinesWithDataMarker:
            case Spire.Presentation.Converter.Cells.Charts.Interface.Enums.ChartType_Chart.ScatterConnectedByLinesWithoutDataMarker:
                return true;
        }
        return false;
    }

    /// <summary>
    /// Matches plain stacked types only, so no type in this list is also in IsPercentStacked and a
    /// 100-percent-stacked chart returns false here.
    /// </summary>
    private static bool IsStacked(Spire.Presentation.Converter.Cells.Charts.Interface.Enums.ChartType_Chart chartType)
    {
        switch (chartType)
        {
            case Spire.Presentation.Converter.Cells.Charts.Interface.Enums.ChartType_Chart.ConicalBarStacked:
            case Spire.Presentation.Converter.Cells.Charts.Interface.Enums.ChartType_Chart.Area3DStacked:
            case Spire.Presentation.Converter.Cells.Charts.Interface.Enums.ChartType_Chart.PyramidBarStacked:
            case Spire.Presentation.Converter.Cells.Charts.Interface.Enums.ChartType_Chart.PyramidStacked:
            case Spire.Presentation.Converter.Cells.Charts.Interface.Enums.ChartType_Chart.Bar3DStacked:
            case Spire.Presentation.Converter.Cells.Charts.Interface.Enums.ChartType_Chart.BarStacked:
            case Spire.Presentation.Converter.Cells.Charts.Interface.Enums.ChartType_Chart.ColumnStacked:
            case Spire.Presentation.Converter.Cells.Charts.Interface.Enums.ChartType_Chart.LineStackedWithDataMarkers:
            case Spire.Presentation.Converter.Cells.Charts.Interface.Enums.ChartType_Chart.CylindricalBarStacked:
            case Spire.Presentation.Converter.Cells.Charts.Interface.Enums.ChartType_Chart.ConeStacked:
            case Spire.Presentation.Converter.Cells.Charts.Interface.Enums.ChartType_Chart.Column3DStacked:
            case Spire.Presentation.Converter.Cells.Charts.Interface.Enums.ChartType_Chart.CylinderStacked:
            case Spire.Presentation.Converter.Cells.Charts.Interface.Enums.ChartType_Chart.AreaStacked:
            case Spire.Presentation.Converter.Cells.Charts.Interface.Enums.ChartType_Chart.LineStacked:
                return true;
        }
        return false;
    }

    /// <summary>
    /// Both types matched here are also in IsScatterOrBubble, so this narrows that group down to
    /// bubbles.
    /// </summary>
    private static bool IsBubble(Spire.Presentation.Converter.Cells.Charts.Interface.Enums.ChartType_Chart chartType)
    {
        if (chartType == Spire.Presentation.Converter.Cells.Charts.Interface.Enums.ChartType_Chart.Bubble3D)
            return true;
        if (chartType == Spire.Presentation.Converter.Cells.Charts.Interface.Enums.ChartType_Chart.Bubble)
            return true;
        return false;
    }
}
