/*
 * Helpers for chart axis scaling. ParseNumberParts reads a value's leading digits from its string
 * form and rounds it up to a tick unit and a rounded bound. NormalizeMantissa steps a value up
 * along a 1-2-5 progression, and ScaleToUnitRange steps it back down. The two step helpers read
 * digits from the absolute value and put the sign back afterwards. Three predicates sort
 * ChartType_Chart values into percent-stacked, stacked and bubble kinds.
 */
using System;
using System.Xml.XPath;
using Spire.Presentation.Collections;
using Spire.Presentation.Converter.Cells.Charts.Interface.Enums;

internal partial struct ChartLayoutHelper2
{
    /// <summary>
    /// Works on the absolute value and returns it rounded up to two significant digits in rounded,
    /// with a matching tick size in unit. Both outputs start at 1 before they are worked out.
    /// </summary>
    static void ParseNumberParts(double value, out double unit, out double rounded)
    {
        // The current culture's decimal separator is used because value.ToString() formats with
        // that culture, so digits must be told apart from it.
        char separator = Convert.ToChar(System.Globalization.NumberFormatInfo.CurrentInfo.NumberDecimalSeparator);
        value = Math.Abs(value);
        unit = 1;
        rounded = 1;
        string text = value.ToString();
        string exponent = "";
        // When the text holds the marker string past its first character, the mantissa before 'E'
        // is kept for digit parsing. The exponent part is saved with the marker in front, to be
        // put back on the results at the end.
        if (text.IndexOf(TextLineFormatCollection.b("", 3)) > 0)
        {
            string[] parts;
            parts = (text.Split('E'));
            text = parts[0];
            exponent = TextLineFormatCollection.b("", 3) + parts[1];
        }
        // first is the leading digit. second is the next digit, with the decimal separator
        // skipped.
        int first = int.Parse(text[0].ToString());
        int second = 0;
        if (text.Length > 1)
        {
            if (text[1] == separator)
            {
                second = int.Parse(text[2].ToString());
            }
            else
            {
                second = int.Parse(text[1].ToString());
            }
        }
        // onlyZeros stays true only if every digit from the second character up to the one before
        // the last is zero.
        bool onlyZeros = true;
        for (int index = 1; index < text.Length - 1; index++)
        {
            if (text[index] != separator && int.Parse(text[index].ToString()) != 0)
            {
                onlyZeros = false;
            }
        }
        // Example: 15 gives first 1 and second 5, and onlyZeros stays true. unit becomes 1, and
        // second becomes (5/2+1)*2 = 6, so rounded is 16.
        if (first == 1)
        {
            if (onlyZeros)
            {
                unit = 1;
            }
            else
            {
                unit = 2;
            }
            int half = second / 2;
            half++;
            second = half * 2;
        }
        else if (first >= 5)
        {
            // Example: 820 gives first 9, second 0 and unit 10. With three integer digits, that
            // scales to unit 100 and rounded 900.
            first++;
            unit = 10;
            second = 0;
        }
        else
        {
            // Example: 37 has 7%5 = 2, so first becomes 4 and second 0. That gives unit 5 and
            // rounded 40. A second digit of 0 or 5 becomes 5 instead.
            if (second % 5 > 0)
            {
                first++;
                second = 0;
            }
            else
            {
                second = 5;
            }
            unit = 5;
        }
        // length is the count of integer digits. The two-digit value first*10+second is scaled by
        // 10^(length-2) to restore its magnitude.
        int length = text.Length;
        int separatorIndex = text.IndexOf(separator, 0);
        if (separatorIndex > 0)
        {
            length = separatorIndex;
        }
        unit = unit * Math.Pow(10, length - 2);
        rounded = (first * 10 + second) * Math.Pow(10, length - 2);
        // The exponent is restored by adding it to each result's text and parsing that text again.
        if (exponent != "")
        {
            unit = Convert.ToDouble(unit.ToString() + exponent);
            rounded = Convert.ToDouble(rounded.ToString() + exponent);
        }
    }

    /// <summary>
    /// Moves the magnitude one step up the 1-2-5 sequence. A leading digit of 1 or 5 doubles the
    /// value, and any other digit multiplies it by 2.5. Example: 2 becomes 5, 5 becomes 10, and 0.2
    /// becomes 0.5. Zero stays zero.
    /// </summary>
    static void NormalizeMantissa(ref double value)
    {
        char separator = Convert.ToChar(System.Globalization.NumberFormatInfo.CurrentInfo.NumberDecimalSeparator);
        bool positive = true;
        if(value < 0)
        {
            positive = false;
        }
        value = Math.Abs(value);
        int digit = 1;
        // A value of exactly 1 matches no branch, so digit stays 1 and the value doubles to 2.
        if(value > 1)
        {
            string text = value.ToString();
            digit = int.Parse(text[0].ToString());
        }
        else if(value == 0)
        {
            value = 0;
            return;
        }
        else if(value < 1)
        {
            string text = value.ToString();
            // Leading zeros and the separator are skipped to reach the first significant digit.
            // Example: 0.05 finds 5 and becomes 0.1.
            for(int index = 0; index < text.Length; index++)
            {
                if(text[index] == '0' || text[index] == separator)
                {
                    continue;
                }
                digit = int.Parse(text[index].ToString());
                break;
            }
        }
        if(digit == 1 || digit == 5)
        {
            value = 2 * value;
        }
        else
        {
            value = value * 5 / 2;
        }
        if(!positive)
        {
            value = -value;
        }
    }

    /// <summary>
    /// Reverses NormalizeMantissa. A leading digit of 1 or 2 halves the value, and any other digit
    /// multiplies it by 0.4. Example: 10 becomes 5, 5 becomes 2, and 2 becomes 1.
    /// </summary>
    static void ScaleToUnitRange(ref double value)
    {
        char separator = Convert.ToChar(System.Globalization.NumberFormatInfo.CurrentInfo.NumberDecimalSeparator);
        bool positive = true;
        if(value < 0)
        {
            positive = false;
        }
        value = Math.Abs(value);
        int digit = 1;
        if(value > 1)
        {
            string text = value.ToString();
            digit = int.Parse(text[0].ToString());
        }
        else if(value == 0)
        {
            value = 0;
            return;
        }
        else if(value < 1)
        {
            string text = value.ToString();
            for(int index = 0; index < text.Length; index++)
            {
                if(text[index] == '0' || text[index] == separator)
                {
                    continue;
                }
                digit = int.Parse(text[index].ToString());
                break;
            }
        }
        if(digit == 1 || digit == 2)
        {
            value = value / 2;
        }
        else
        {
            value = value * 2 / 5;
        }
        if(!positive)
        {
            value = -value;
        }
    }

    /// <summary>
    /// Returns true only for the fourteen listed 100-percent-stacked kinds.
    /// </summary>
    internal static bool IsPercentStacked(ChartType_Chart chartType)
    {
        switch(chartType)
        {
        case ChartType_Chart.ConicalBar100PercentStacked:
        case ChartType_Chart.Area3D100PercentStacked:
        case ChartType_Chart.Pyramid100PercentStacked:
        case ChartType_Chart.PyramidBar100PercentStacked:
        case ChartType_Chart.Bar3D100PercentStacked:
        case ChartType_Chart.Bar100PercentStacked:
        case ChartType_Chart.Column100PercentStacked:
        case ChartType_Chart.Line100PercentStackedWithDataMarkers:
        case ChartType_Chart.CylindricalBar100PercentStacked:
        case ChartType_Chart.Cone100PercentStacked:
        case ChartType_Chart.Column3D100PercentStacked:
        case ChartType_Chart.Cylinder100PercentStacked:
        case ChartType_Chart.Area100PercentStacked:
        case ChartType_Chart.Line100PercentStacked:
            return true;
        default:
            return false;
        }
    }

    /// <summary>
    /// Returns true only for the fourteen listed plain stacked kinds. None of these is a
    /// 100-percent kind.
    /// </summary>
    static bool IsStacked(ChartType_Chart chartType)
    {
        switch(chartType)
        {
        case ChartType_Chart.ConicalBarStacked:
        case ChartType_Chart.Area3DStacked:
        case ChartType_Chart.PyramidBarStacked:
        case ChartType_Chart.Bar3DStacked:
        case ChartType_Chart.PyramidStacked:
        case ChartType_Chart.ColumnStacked:
        case ChartType_Chart.LineStackedWithDataMarkers:
        case ChartType_Chart.CylindricalBarStacked:
        case ChartType_Chart.ConeStacked:
        case ChartType_Chart.Column3DStacked:
        case ChartType_Chart.CylinderStacked:
        case ChartType_Chart.AreaStacked:
        case ChartType_Chart.LineStacked:
        case ChartType_Chart.BarStacked:
            return true;
        default:
            return false;
        }
    }

    /// <summary>
    /// Returns true only for Bubble and Bubble3D.
    /// </summary>
    static bool IsBubble(ChartType_Chart chartType)
    {
        if(chartType == ChartType_Chart.Bubble3D || chartType == ChartType_Chart.Bubble)
        {
            return true;
        }
        else
        {
            return false;
        }
    }
}
