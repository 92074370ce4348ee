// AlignmentConverter: written from its caller TileElement, which reads and writes a RectangleAlignment attribute
// through unj; built like the other enum converters (BlackWhiteModeConverter, TileFlipModeConverter): a name table in
// the enum's order, whose names are hidden strings like theirs (they stay blank here).
using Spire.Presentation;
using Spire.Presentation.Collections;

internal class AlignmentConverter
{
    private static readonly StringIndexMap names;

    public static RectangleAlignment unj(string value)
    {
        return (RectangleAlignment)names.GetIndex(value);
    }

    public static string unj(RectangleAlignment value)
    {
        return names.GetName((int)value);
    }

    static AlignmentConverter()
    {
        string[] values = new string[10];
        for (int i = 0; i < values.Length; i++)
        {
            values[i] = TextLineFormatCollection.b("", 11);
        }
        names = new StringIndexMap(values);
    }
}
