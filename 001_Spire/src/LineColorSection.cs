/// <summary>
/// Marks a color list section as the Line kind, with listKind set to match ColorType.
/// </summary>
internal class LineColorSection : ColorSectionBase
{
    internal const string LineColorListName = "linClrLst";

    internal override ColorListKind ColorType
    {
        get { return ColorListKind.Line; }
    }

    private LineColorSection()
    {
        listKind = ColorListKind.Line;
    }
}
