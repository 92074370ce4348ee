/// <summary>
/// ColorListEffect whose only constructor is private and sets Kind to Fill.
/// </summary>
internal class FillColorListEffect : ColorListEffect
{
    internal const string FillClrLst = "fillClrLst";

    private FillColorListEffect()
    {
        Kind = ColorListKind.Fill;
    }
}
