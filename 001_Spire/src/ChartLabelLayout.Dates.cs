// ConvertUnitSpan, written from its caller (AxisLabelLayout's unit check): the length, in the axis' base time unit,
// of a span of count units that starts at a date serial. It hands on to ChartLabelLayout3's date arithmetic.
internal partial struct ChartLabelLayout
{
    internal static int ConvertUnitSpan(PairedIndex baseUnit, PairedIndex unit, int count, int start, bool date1904)
    {
        int end = ChartLabelLayout3.AddDateUnits(baseUnit, unit, count, start, date1904);
        return ChartLabelLayout3.CalculateDateDifference(baseUnit, end, start, date1904);
    }
}
