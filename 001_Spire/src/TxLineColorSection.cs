/// <summary>
/// Marks a color list section as the TextLine kind, with listKind set to match ColorType.
/// </summary>
internal class TxLineColorSection : ColorSectionBase
{
    internal const string TxLineColorListName = "txLinClrLst";

    internal override ColorListKind ColorType
    {
        get { return ColorListKind.TextLine; }
    }

    private TxLineColorSection()
    {
        listKind = ColorListKind.TextLine;
    }
}
