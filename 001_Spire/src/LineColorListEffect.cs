/// <summary>
/// ColorListEffect whose only constructor is private and sets Kind to Line.
/// </summary>
internal class LineColorListEffect : ColorListEffect
{
    internal const string LinClrLst = "linClrLst";

    private LineColorListEffect()
    {
        Kind = ColorListKind.Line;
    }
}
