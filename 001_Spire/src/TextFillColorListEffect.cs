/// <summary>
/// ColorListEffect whose only constructor is private and sets Kind to TextFill.
/// </summary>
internal class TextFillColorListEffect : ColorListEffect
{
    internal const string TxFillClrLst = "txFillClrLst";

    private TextFillColorListEffect()
    {
        Kind = ColorListKind.TextFill;
    }
}
