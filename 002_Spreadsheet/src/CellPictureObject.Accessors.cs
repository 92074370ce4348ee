using System.Drawing;

/// <summary>
/// The names under which the other files read and size a picture: its image, its size and its
/// offsets inside the cell.
/// </summary>
internal partial class CellPictureObject
{
    internal Image GetImage() { return image; }
    internal void SetWidth(int value) { horizontalScale = value; }
    internal void SetHeight(int value) { verticalScale = value; }
    internal int GetOffsetX() { return horizontalOffset; }
    internal int GetOffsetY() { return verticalOffset; }
    internal int GetLeftOffset() { return horizontalOffset; }
    internal int GetTopOffset() { return verticalOffset; }
    internal void SetOffsetX(int value) { horizontalOffset = value; }
    internal void SetOffsetY(int value) { verticalOffset = value; }
}
