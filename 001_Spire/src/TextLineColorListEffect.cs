/// <summary>
/// ColorListEffect whose only constructor is private and sets Kind to TextLine.
/// </summary>
internal class TextLineColorListEffect : ColorListEffect
{
    internal const string TxLinClrLst = "txLinClrLst";

    private TextLineColorListEffect()
    {
        Kind = ColorListKind.TextLine;
    }
}
