/// <summary>
/// Color list of kind TextEffect, element name txEffectClrLst; the private constructor stores the
/// kind in asop, and the override reports it.
/// </summary>
internal class TextEffectColorSelector : ColorListBase
{
    internal const string ElementName = "txEffectClrLst";

    [System.Runtime.CompilerServices.SpecialName]
    internal override ColorKind __n5feceb66ffc86f38d952786c()
    {
        return ColorKind.TextEffect;
    }

    private TextEffectColorSelector()
    {
        asop = ColorKind.TextEffect;
    }
}
