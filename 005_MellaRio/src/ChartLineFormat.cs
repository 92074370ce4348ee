/*
 * Holds static lookup tables shared by the whole class: a map from each line pattern type to a
 * pair of strings, plus jagged string tables.
 */
using System.Collections.Generic;
using MellaRio;
using System.Drawing.Drawing2D;

internal partial class ChartLineFormat
{
    #region internal fields

    /// <summary>
    /// Has no access modifier, so it is private, unlike the internal tables below.
    /// </summary>
    static Dictionary<ChartLinePatternType, KeyValuePair<string, string>> ChartLinePatternLookup;
    internal static string[][] OuterShadowAttributes;
    internal static string[][] InnerShadowAttributes;
    internal static string[][] AttributeTable;
    internal static string[][] BevelNames;
    internal static string[][] MaterialNames;
    internal static string[][] LightingNames;
    #endregion
}
