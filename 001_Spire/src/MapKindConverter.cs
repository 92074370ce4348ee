/*
 * Converts MapKind values to and from strings with one StringIndexMap set up in the static
 * constructor. ParseMapKind casts the map's index for a name to MapKind, and FormatMapKind looks
 * up the name for the enum's integer value.
 */
using Spire.Presentation.Collections;

internal class MapKindConverter
{
    private static readonly StringIndexMap baseValue;

    internal static MapKind ParseMapKind(string value)
    {
        return (MapKind)baseValue.GetIndex(value);
    }

    internal static string FormatMapKind(MapKind itemsType)
    {
        return baseValue.GetName((int)itemsType);
    }

    static MapKindConverter()
    {
        // Nine names, each returned by TextLineFormatCollection.b with argument 9.
        string[] enums = new string[]
        {
            TextLineFormatCollection.b("", 9),
            TextLineFormatCollection.b("", 9),
            TextLineFormatCollection.b("", 9),
            TextLineFormatCollection.b("", 9),
            TextLineFormatCollection.b("", 9),
            TextLineFormatCollection.b("", 9),
            TextLineFormatCollection.b("", 9),
            TextLineFormatCollection.b("", 9),
            TextLineFormatCollection.b("", 9)
        };

        baseValue = new StringIndexMap(enums);
    }
}
