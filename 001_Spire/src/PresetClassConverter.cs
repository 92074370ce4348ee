/*
 * Maps TimeNodePresetClassType values to and from strings through a StringIndexMap filled once in
 * the static constructor, casting the map's index on parse and passing the enum's integer value on
 * format.
 */
using Spire.Presentation.Collections;
using Spire.Presentation.Drawing.Animation;

internal class PresetClassConverter
{
    private static readonly StringIndexMap values;

    public static TimeNodePresetClassType ParsePresetClass(string value)
    {
        return (TimeNodePresetClassType)values.GetIndex(value);
    }

    public static string FormatPresetClass(TimeNodePresetClassType format)
    {
        return values.GetName((int)format);
    }

    static PresetClassConverter()
    {
        // Six names, each returned by TextLineFormatCollection.b with argument 6.
        string[] enums = new string[]
        {
            TextLineFormatCollection.b("", 6),
            TextLineFormatCollection.b("", 6),
            TextLineFormatCollection.b("", 6),
            TextLineFormatCollection.b("", 6),
            TextLineFormatCollection.b("", 6),
            TextLineFormatCollection.b("", 6)
        };

        values = new StringIndexMap(enums);
    }
}
