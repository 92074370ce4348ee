using System.Drawing;

// Moved unchanged from ShapeGeometry2.3.cs (which does not build yet): the text padding the painters take from a font.
internal partial struct ShapeGeometry2
{
    internal static float GetFontPadding(Font font)
    {
        return (float)(font.Size / 4f);
    }
}
