internal partial class ChartXmlWriter
{
    /// <summary>
    /// Maps a chart line pattern type to a pair of strings, so one lookup yields both.
    /// </summary>
    private static System.Collections.Generic.Dictionary<MellaRio.ChartLinePatternType, System.Collections.Generic.KeyValuePair<string, string>> PatternNames;

    /// <summary>
    /// Jagged table, so each row is its own array and rows may differ in length.
    /// </summary>
    internal static string[][] ShadowAttributeTable;

    internal static string[][] PresetValues;

    internal static string[][] GlowAttributeTable;

    internal static string[][] Entries;

    internal static string[][] MaterialNames;

    internal static string[][] LightingNames;
}
