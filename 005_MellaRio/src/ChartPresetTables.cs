/*
 * Static string tables for chart presets: a line-pattern lookup keyed by pattern type, plus
 * several jagged arrays of string rows.
 */
using System.Collections.Generic;

using MellaRio;

internal partial class ChartPresetTables
{
    /// <summary>
    /// Starts null, so any lookup made before it is assigned throws.
    /// </summary>
    static Dictionary<ChartLinePatternType, KeyValuePair<string, string>> LinePatternLookup = null;

    internal static string[][] OuterShadowValues;

    internal static string[][] PatternRowsSecond;

    internal static string[][] InnerShadowValues;

    internal static string[][] ElementRows;

    internal static string[][] AttributeRows;

    internal static string[][] DefaultPatternRows;
}
