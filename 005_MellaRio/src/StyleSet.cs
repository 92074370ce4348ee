/// <summary>
/// Holds style data: an entry count, a numeric value, a flag kind and value, font and color tables,
/// and two sets of border style, pen and fill brush; HasEntries reports a nonzero count.
/// </summary>
internal class StyleSet
{
    private int entryCount;
    private NumericValue numericValue;
    private FlagKind flagKind;
    private int flagValue;
    private FontTable fontTable;
    private ColorTable colorTable;
    private BorderStyle4 firstBorderStyle;
    private BorderPen firstBorderPen;
    private FillBrush firstFillBrush;
    private BorderStyle4 secondBorderStyle;
    private BorderPen secondBorderPen;
    private FillBrush secondFillBrush;

    internal bool HasEntries()
    {
        return entryCount != 0;
    }

    public StyleSet()
    {
    }
}
