/// <summary>
/// Marks a color list section as the Effect kind, with listKind set to match ColorType.
/// </summary>
internal class EffectColorSection : ColorSectionBase
{
    internal const string EffectColorListName = "effectClrLst";

    internal override ColorListKind ColorType
    {
        get { return ColorListKind.Effect; }
    }

    private EffectColorSection()
    {
        listKind = ColorListKind.Effect;
    }
}
