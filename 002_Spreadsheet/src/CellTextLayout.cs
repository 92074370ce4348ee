/*
 * Groups a piece of text with its bounds, clip rectangle, rotation, color, font and string format
 * for drawing.
 */
using System.Drawing;

internal class CellTextLayout
{
    public string Text;
    public RectangleF Bounds = Rectangle.Empty;
    public RectangleF ClipArea = Rectangle.Empty;
    public int Rotation;
    public Color TextColor = Color.Black;
    public Font Font;
    public StringFormat Format;

    public CellTextLayout()
    {
    }
}
