// The date arithmetic of the chart label layout (date serials, differences and sums in days, months and years),
// moved out of ChartLabelLayout3.10.cs so that it builds while the label measuring there waits for TextStyle2.
using System;
using System.Collections;
using System.Drawing;
using Spire.Presentation.Converter.Cells.Charts.Interface.Enums;
using Spire.Presentation.Collections;
using Spire.Presentation.Converter.Cells.Charts;

internal partial struct ChartLabelLayout3
{
    // The marker padding that a label's clipping margin is 1.5 times (the first commit's LayoutEngine.Factor, 4, in the same
    // step of LabelLayout3_SeriesLabels.cs; LabelMetrics.MarkerPadding in LabelLayout.5.cs).
    internal static float ffr = 4f;
    internal static float MarkerPadding => ffr;

    internal static DateTime ConvertToDate(double d, bool isDate1904)
    {
        return MathUtil.avmp(d, isDate1904);
    }
    internal static int ConvertDateToSerial(DateTime dt, bool isDate1904)
    {
        return (int)MathUtil.avmp(dt, isDate1904);
    }
    internal static int CalculateDateDifference(PairedIndex unit, int serial1, int serial2, bool isDate1904)
    {
        int result;
        DateTime dateTime = ConvertToDate((double)serial1, isDate1904);
        DateTime dateTime2 = ConvertToDate((double)serial2, isDate1904);
        switch (unit)
        {
            case PairedIndex.Day:
                result = serial1 - serial2;
                break;
            case PairedIndex.Month:
                result = (dateTime.Year - dateTime2.Year) * 12 + (dateTime.Month - dateTime2.Month);
                break;
            default:
                result = dateTime.Year - dateTime2.Year;
                break;
        }
        return result;
    }
    internal static int CountDateUnitsBetween(PairedIndex unit, int serial1, int serial2, bool isDate1904)
    {
        int result = 0;
        DateTime dateTime = ConvertToDate((double)serial1, isDate1904);
        DateTime dateTime2 = ConvertToDate((double)serial2, isDate1904);
        switch (unit)
        {
            case PairedIndex.Day:
                result = serial1 - serial2;
                break;
            case PairedIndex.Month:
                result = (dateTime.Year - dateTime2.Year) * 12 + (dateTime.Month - dateTime2.Month);
                if (dateTime.Day - dateTime2.Day > 0)
                {
                    result++;
                }
                break;
            default:
                result = dateTime.Year - dateTime2.Year;
                if (dateTime.Month - dateTime2.Month > 0)
                {
                    result++;
                    break;
                }
                if (dateTime.Day - dateTime2.Day > 0)
                {
                    result++;
                }
                break;
        }
        return result;
    }
    internal static int AddDateUnits(PairedIndex baseUnit, PairedIndex offsetUnit, int offsetInterval, int baseValue, bool IsDate1904)
    {
        DateTime dt = ConvertToDate((double)baseValue, IsDate1904);
        DateTime dateTime;
        switch (baseUnit)
        {
            case PairedIndex.Day:
                switch (offsetUnit)
                {
                    case PairedIndex.Day:
                        dateTime = dt.AddDays(offsetInterval);
                        break;
                    case PairedIndex.Month:
                        dateTime = dt.AddMonths(offsetInterval);
                        break;
                    default:
                        dateTime = dt.AddYears(offsetInterval);
                        break;
                }
                break;
            case PairedIndex.Month:
                if (offsetUnit == PairedIndex.Month)
                {
                    dateTime = dt.AddMonths(offsetInterval);
                }
                else
                {
                    dateTime = dt.AddYears(offsetInterval);
                }
                break;
            default:
                dateTime = dt.AddYears(offsetInterval);
                break;
        }
        return ConvertDateToSerial(dateTime, IsDate1904);
    }
    internal static int TruncateDateToUnit(PairedIndex unit, int baseValue, bool IsDate1904)
    {
        switch (unit)
        {
            case PairedIndex.Day:
                return baseValue;
            case PairedIndex.Month:
                {
                    DateTime dateTime = ConvertToDate((double)baseValue, IsDate1904);
                    DateTime dt = new DateTime(dateTime.Year, dateTime.Month, 1);
                    return ConvertDateToSerial(dt, IsDate1904);
                }
            default:
                {
                    DateTime dateTime = ConvertToDate((double)baseValue, IsDate1904);
                    DateTime dt = new DateTime(dateTime.Year, 1, 1);
                    return ConvertDateToSerial(dt, IsDate1904);
                }
        }
    }
    // The names the layout files that call this helper LabelMetrics (GlobalUsings.Chart.cs) give the same steps.
    internal static int CountUnits(PairedIndex unit, int serial1, int serial2, bool isDate1904) => CalculateDateDifference(unit, serial1, serial2, isDate1904);
    internal static int ᜁ(PairedIndex unit, int serial1, int serial2, bool isDate1904) => CalculateDateDifference(unit, serial1, serial2, isDate1904);
    internal static int AlignToUnit(PairedIndex baseUnit, PairedIndex offsetUnit, int offsetInterval, int baseValue, bool isDate1904) => AddDateUnits(baseUnit, offsetUnit, offsetInterval, baseValue, isDate1904);
    internal static int ᜀ(PairedIndex baseUnit, PairedIndex offsetUnit, int offsetInterval, int baseValue, bool isDate1904) => AddDateUnits(baseUnit, offsetUnit, offsetInterval, baseValue, isDate1904);
    internal static int Normalize(PairedIndex unit, int baseValue, bool isDate1904) => TruncateDateToUnit(unit, baseValue, isDate1904);
    internal static int ᜀ(PairedIndex unit, int baseValue, bool isDate1904) => TruncateDateToUnit(unit, baseValue, isDate1904);
}
