// AxisLabelLayout's name for the date-unit step: a count of offset units on a date axis in base units
// (ChartLabelLayout3.AddDateUnits does the arithmetic).
internal partial struct AxisLabelLayout
{
    internal static int ToBaseUnitCount(PairedIndex baseUnit, PairedIndex offsetUnit, int offsetInterval, int baseValue, bool isDate1904)
    {
        return ChartLabelLayout3.AddDateUnits(baseUnit, offsetUnit, offsetInterval, baseValue, isDate1904);
    }
}
