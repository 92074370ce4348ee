/// <summary>
/// Holds a SheetCell together with a label string and an address string.
/// </summary>
internal class SheetReference
{
    internal SheetCell Sheet;
    internal string Label;
    internal string Address;

    internal SheetReference(SheetCell sheet, string label, string address)
    {
        Sheet = sheet;
        Label = label;
        Address = address;
    }
}
