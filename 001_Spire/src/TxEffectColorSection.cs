/// <summary>
/// Marks a color list section as the TextEffect kind, with listKind set to match ColorType.
/// </summary>
internal class TxEffectColorSection : ColorSectionBase
{
    internal const string TxEffectColorListName = "txEffectClrLst";

    internal override ColorListKind ColorType
    {
        get { return ColorListKind.TextEffect; }
    }

    private TxEffectColorSection()
    {
        listKind = ColorListKind.TextEffect;
    }
}
