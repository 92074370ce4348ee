/// <summary>
/// Marks a color list section as the TextFill kind, with listKind set to match ColorType.
/// </summary>
internal class TxFillColorSection : ColorSectionBase
{
    internal const string TxFillColorListName = "txFillClrLst";

    internal override ColorListKind ColorType
    {
        get { return ColorListKind.TextFill; }
    }

    private TxFillColorSection()
    {
        listKind = ColorListKind.TextFill;
    }
}
