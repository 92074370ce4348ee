/// <summary>
/// Color list of kind TextFill, element name txFillClrLst; the constructor sets asop and the
/// override returns the same kind.
/// </summary>
internal class TextFillColorSelector : ColorListBase
{
    internal const string ElementName = "txFillClrLst";

    [System.Runtime.CompilerServices.SpecialName]
    internal override ColorKind __n5feceb66ffc86f38d952786c()
    {
        return ColorKind.TextFill;
    }

    private TextFillColorSelector()
    {
        asop = ColorKind.TextFill;
    }
}
