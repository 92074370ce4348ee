/// <summary>
/// Pairs a value of any type with the sheet it belongs to.
/// </summary>
internal class SheetCell
{
    internal SheetRef Sheet;
    internal object Value;
}
