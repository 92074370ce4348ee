/*
 * Converts BlackWhiteMode values to and from strings through a single StringIndexMap that the
 * static constructor builds once. Parsing casts the map's index for a string to the enum, and
 * formatting asks the map for the name at the enum's integer value.
 */
using Spire.Presentation.Collections;
using Spire.Presentation.Drawing;

internal class BlackWhiteModeConverter
{
    private static readonly StringIndexMap values;

    public static BlackWhiteMode ParseBlackWhiteMode(string value)
    {
        return (BlackWhiteMode)values.GetIndex(value);
    }

    public static string FormatBlackWhiteMode(BlackWhiteMode format)
    {
        return values.GetName((int)format);
    }

    static BlackWhiteModeConverter()
    {
        // Eleven names, each returned by TextLineFormatCollection.b with argument 2.
        string[] enums = new string[]
        {
            TextLineFormatCollection.b("", 2),
            TextLineFormatCollection.b("", 2),
            TextLineFormatCollection.b("", 2),
            TextLineFormatCollection.b("", 2),
            TextLineFormatCollection.b("", 2),
            TextLineFormatCollection.b("", 2),
            TextLineFormatCollection.b("", 2),
            TextLineFormatCollection.b("", 2),
            TextLineFormatCollection.b("", 2),
            TextLineFormatCollection.b("", 2),
            TextLineFormatCollection.b("", 2)
        };

        values = new StringIndexMap(enums);
    }
}
