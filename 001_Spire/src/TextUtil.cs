// DataTableDecoder names TextUtil TextDecoder: one class.
global using TextDecoder = TextUtil;
using System.Globalization;

// Turns the text a font's number parsers (DictionaryParser, DataTableDecoder) build from a packed real number
// into its value. Written from those callers.
internal static class TextUtil
{
    internal static double ParseDouble(string text)
    {
        return double.Parse(text, NumberStyles.Float, CultureInfo.InvariantCulture);
    }
}
