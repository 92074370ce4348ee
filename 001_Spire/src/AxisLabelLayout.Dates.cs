// AxisLabelLayout's names for the date-unit steps (ChartLabelLayout3's date arithmetic does the work): a serial moved
// by a count of offset units, the units between two serials, a serial truncated to its unit.
internal partial struct AxisLabelLayout
{
    internal static int ToBaseUnitCount(PairedIndex baseUnit, PairedIndex offsetUnit, int offsetInterval, int baseValue, bool isDate1904)
    {
        return ChartLabelLayout3.AddDateUnits(baseUnit, offsetUnit, offsetInterval, baseValue, isDate1904);
    }

    // The number of units between two serials, and a serial truncated to the start of its unit.
    internal static int paf(PairedIndex unit, int serial1, int serial2, bool isDate1904) => ChartLabelLayout3.CalculateDateDifference(unit, serial1, serial2, isDate1904);
    internal static int pag(PairedIndex unit, int serial, bool isDate1904) => ChartLabelLayout3.TruncateDateToUnit(unit, serial, isDate1904);

    // The category values as whole date serials, one a category (ChartLayoutHelper.BuildNestedList does the work).
    internal static System.Collections.ArrayList CollectDescendants(System.Collections.IList categories, bool isDate1904) => ChartLayoutHelper.BuildNestedList(categories, isDate1904);
}
