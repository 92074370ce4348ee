/// <summary>
/// Color list of kind TextLinear, element name txLinClrLst; the constructor sets asop, matching
/// what the override returns.
/// </summary>
internal class TextLinearColorSelector : ColorListBase
{
    internal const string ElementName = "txLinClrLst";

    [System.Runtime.CompilerServices.SpecialName]
    internal override ColorKind __n5feceb66ffc86f38d952786c()
    {
        return ColorKind.TextLinear;
    }

    private TextLinearColorSelector()
    {
        asop = ColorKind.TextLinear;
    }
}
