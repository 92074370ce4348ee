// ConvertUnitSpan, written from its caller (AxisLabelLayout's unit check): the length, in the axis' base time unit,
// of a span of count units that starts at a date serial. It hands on to ChartLabelLayout3's date arithmetic.
internal partial struct ChartLabelLayout
{
    internal static int ConvertUnitSpan(PairedIndex baseUnit, PairedIndex unit, int count, int start, bool date1904)
    {
        int end = ChartLabelLayout3.AddDateUnits(baseUnit, unit, count, start, date1904);
        return ChartLabelLayout3.CalculateDateDifference(baseUnit, end, start, date1904);
    }

    // The category layouts' names for the date steps: the number of units from one serial back to another, and a
    // serial truncated to the start of its unit.
    internal static int pac(PairedIndex unit, int serial1, int serial2, bool date1904) => ChartLabelLayout3.CalculateDateDifference(unit, serial1, serial2, date1904);
    internal static int pad(PairedIndex unit, int serial, bool date1904) => ChartLabelLayout3.TruncateDateToUnit(unit, serial, date1904);
    // A serial moved by a count of offset units, counted in the base unit.
    internal static int pad(PairedIndex baseUnit, PairedIndex offsetUnit, int offsetInterval, int baseValue, bool date1904) => ChartLabelLayout3.AddDateUnits(baseUnit, offsetUnit, offsetInterval, baseValue, date1904);
}
