/// <summary>
/// Marks a color list section as the Fill kind, with listKind set to match ColorType.
/// </summary>
internal class FillColorSection : ColorSectionBase
{
    internal const string FillColorListName = "fillClrLst";

    internal override ColorListKind ColorType
    {
        get { return ColorListKind.Fill; }
    }

    private FillColorSection()
    {
        listKind = ColorListKind.Fill;
    }
}
