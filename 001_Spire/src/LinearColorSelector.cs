/// <summary>
/// Color list of kind Linear, element name linClrLst; the private constructor sets asop and the
/// override returns that kind.
/// </summary>
internal class LinearColorSelector : ColorListBase
{
    internal const string ElementName = "linClrLst";

    [System.Runtime.CompilerServices.SpecialName]
    internal override ColorKind __n5feceb66ffc86f38d952786c()
    {
        return ColorKind.Linear;
    }

    private LinearColorSelector()
    {
        asop = ColorKind.Linear;
    }
}
