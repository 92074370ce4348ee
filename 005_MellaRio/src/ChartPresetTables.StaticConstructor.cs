/*
 * Fills seven static lookup tables that map chart line patterns and preset row indexes to strings,
 * most of them returned by RecordTableEnumerator.b for a literal and the number 7. The runtime
 * runs this static constructor once, before the first use of any member of ChartPresetTables, so
 * callers can read the tables without building them first. LinePatternLookup is keyed by
 * ChartLinePatternType. The other six are jagged arrays of fixed-length rows read by position.
 * Each table is built in its own block and none reads another, so the order of the blocks does not
 * matter.
 */
using MellaRio;
using MellaRio.Core.Spreadsheet.Collections;
using System.Collections.Generic;

internal partial class ChartPresetTables
{
    /// <summary>
    /// If any call in here throws, the runtime wraps it in a TypeInitializationException, and every
    /// later use of ChartPresetTables throws again. A change that fails in any block therefore
    /// breaks every table of this type, not just the one being edited.
    /// </summary>
    static ChartPresetTables()
    {
        // Dictionary.Add throws ArgumentException on a repeated key, so each ChartLinePatternType
        // may be added only once below; a duplicate would fail type initialization. Reading a
        // pattern that is not among these eight throws KeyNotFoundException with the indexer,
        // while TryGetValue returns false.
        LinePatternLookup = new Dictionary<ChartLinePatternType, KeyValuePair<string, string>>();
        // For the five line styles from Solid through DashDotDot, only Key comes from
        // RecordTableEnumerator.b and Value is string.Empty, so callers reading Value for these
        // get an empty string rather than null.
        LinePatternLookup.Add(ChartLinePatternType.Solid, new KeyValuePair<string, string>(RecordTableEnumerator.b("ၖჾ", 7), string.Empty));
        LinePatternLookup.Add(ChartLinePatternType.Dash, new KeyValuePair<string, string>(RecordTableEnumerator.b("ၖჾ", 7), string.Empty));
        LinePatternLookup.Add(ChartLinePatternType.Dot, new KeyValuePair<string, string>(RecordTableEnumerator.b("ၖჾ", 7), string.Empty));
        LinePatternLookup.Add(ChartLinePatternType.DashDot, new KeyValuePair<string, string>(RecordTableEnumerator.b("ၖჾ", 7), string.Empty));
        LinePatternLookup.Add(ChartLinePatternType.DashDotDot, new KeyValuePair<string, string>(RecordTableEnumerator.b("ၖჾ", 7), string.Empty));
        // The three gray entries set both Key and Value from RecordTableEnumerator.b. DarkGray and
        // MediumGray pass the same literal for both halves, while LightGray passes different
        // literals for Key and Value.
        LinePatternLookup.Add(ChartLinePatternType.DarkGray, new KeyValuePair<string, string>(RecordTableEnumerator.b("ၖჾ", 7), RecordTableEnumerator.b("ၖჾ", 7)));
        LinePatternLookup.Add(ChartLinePatternType.MediumGray, new KeyValuePair<string, string>(RecordTableEnumerator.b("ႄᅼႳ", 7), RecordTableEnumerator.b("ႄᅼႳ", 7)));
        LinePatternLookup.Add(ChartLinePatternType.LightGray, new KeyValuePair<string, string>(RecordTableEnumerator.b("ႄᅽ䓚", 7), RecordTableEnumerator.b("ႄᅽႼ", 7)));

        // Nine rows of seven strings each, 63 values in all, so valid indexes are [0..8][0..6].
        // For example, OuterShadowValues[8][6] is the last value, and OuterShadowValues[9] throws
        // IndexOutOfRangeException.
        OuterShadowValues = new string[9][];
        // Every row index from 0 to 8 is assigned here and in the lines after, so no row is left
        // null. Adding a row means raising the 9 in new string[9][] as well; otherwise the new
        // assignment throws during type initialization.
        OuterShadowValues[0] = new string[7] { RecordTableEnumerator.b("ႤႷႾ", 7), RecordTableEnumerator.b("ႤႲ", 7), RecordTableEnumerator.b("ႤႲႾ", 7), RecordTableEnumerator.b("ႤႵႴ", 7), RecordTableEnumerator.b("ႤႵၽ", 7), RecordTableEnumerator.b("ႤႵࢹ", 7), RecordTableEnumerator.b("ႤᅻႿ", 7) };
        OuterShadowValues[1] = new string[7] { RecordTableEnumerator.b("ႤႷႾႹ", 7), RecordTableEnumerator.b("ႤႲႷ", 7), RecordTableEnumerator.b("ႤႲႾႷ", 7), RecordTableEnumerator.b("ႤႵႴႲ", 7), RecordTableEnumerator.b("ႤႵၽႤ", 7), RecordTableEnumerator.b("ႤႵࢹჼ", 7), RecordTableEnumerator.b("ႤᅻႿ", 7) };
        OuterShadowValues[2] = new string[7] { RecordTableEnumerator.b("ႤႷႾႳ", 7), RecordTableEnumerator.b("ႤႲჼ", 7), RecordTableEnumerator.b("ႤႲႾჼ", 7), RecordTableEnumerator.b("ႤႵႴჾ", 7), RecordTableEnumerator.b("ႤႵၽၾ", 7), RecordTableEnumerator.b("ႤႵࢹႼ", 7), RecordTableEnumerator.b("ႤᅻႿჾ", 7) };
        OuterShadowValues[3] = new string[7] { RecordTableEnumerator.b("ႤႷႾႵ", 7), RecordTableEnumerator.b("ႤႲႿ", 7), RecordTableEnumerator.b("ႤႲႾႿ", 7), RecordTableEnumerator.b("ႤႵႴᅼ", 7), RecordTableEnumerator.b("ႤႵၽᄾ", 7), RecordTableEnumerator.b("ႤႵࢹᅾ", 7), RecordTableEnumerator.b("ႤᅻႿᅼ", 7) };
        OuterShadowValues[4] = new string[7] { RecordTableEnumerator.b("ႤႷႾᅻ", 7), RecordTableEnumerator.b("ႤႲᄾ", 7), RecordTableEnumerator.b("ႤႲႾᄾ", 7), RecordTableEnumerator.b("ႤႵႴᅾ", 7), RecordTableEnumerator.b("ႤႵၽᅰ", 7), RecordTableEnumerator.b("ႤႵࢹᅲ", 7), RecordTableEnumerator.b("ႤᅻႿᅾ", 7) };
        OuterShadowValues[5] = new string[7] { RecordTableEnumerator.b("ႤႷႾᄂ", 7), RecordTableEnumerator.b("ႤႲᅰ", 7), RecordTableEnumerator.b("ႤႲႾᅰ", 7), RecordTableEnumerator.b("ႤႵႴᄂ", 7), RecordTableEnumerator.b("ႤႵၽᅼ", 7), RecordTableEnumerator.b("ႤႵࢹᄂ", 7), RecordTableEnumerator.b("ႤᅻႿᄂ", 7) };
        OuterShadowValues[6] = new string[7] { RecordTableEnumerator.b("ႤႷႾᅴ", 7), RecordTableEnumerator.b("ႤႲᅾ", 7), RecordTableEnumerator.b("ႤႲႾᅾ", 7), RecordTableEnumerator.b("ႤႵႴᄾ", 7), RecordTableEnumerator.b("ႤႵၽᄀ", 7), RecordTableEnumerator.b("ႤႵࢹᄾ", 7), RecordTableEnumerator.b("ႤᅻႿᄀ", 7) };
        OuterShadowValues[7] = new string[7] { RecordTableEnumerator.b("ႤႷႾᅼ", 7), RecordTableEnumerator.b("ႤႲᅲ", 7), RecordTableEnumerator.b("ႤႲႾᅲ", 7), RecordTableEnumerator.b("ႤႵႴᅲ", 7), RecordTableEnumerator.b("ႤႵၽᅲ", 7), RecordTableEnumerator.b("ႤႵࢹᅲ", 7), RecordTableEnumerator.b("ႤᅻႿᅲ", 7) };
        // Row 8 is the last row that fits in the nine-slot outer array.
        OuterShadowValues[8] = new string[7] { RecordTableEnumerator.b("ႤႷႾᅿ", 7), RecordTableEnumerator.b("ႤႲᅲ", 7), RecordTableEnumerator.b("ႤႲႾᅲ", 7), RecordTableEnumerator.b("ႤႵႴᅾ", 7), RecordTableEnumerator.b("ႤႵၽᅻ", 7), RecordTableEnumerator.b("ႤႵࢹᅿ", 7), RecordTableEnumerator.b("ႤᅻႿᅿ", 7) };
        
        // Nine rows of three strings, 27 values, with indexes [0..8][0..2]. This is the same row
        // count as OuterShadowValues, so a row index in 0..8 is valid in both tables.
        PatternRowsSecond = new string[9][];
        // The three columns of each row are read by position, so swapping two literals within a
        // row changes which string a caller gets for that column.
        PatternRowsSecond[0] = new string[3] { RecordTableEnumerator.b("ႤႼႺ", 7), RecordTableEnumerator.b("ၾႯ", 7), RecordTableEnumerator.b("ႄၸၾ", 7) };
        PatternRowsSecond[1] = new string[3] { RecordTableEnumerator.b("ႤႼႺႹ", 7), RecordTableEnumerator.b("ၾႯჼ", 7), RecordTableEnumerator.b("ႄၸၾჼ", 7) };
        PatternRowsSecond[2] = new string[3] { RecordTableEnumerator.b("ႤႼႺႶ", 7), RecordTableEnumerator.b("ၾႯᅹ", 7), RecordTableEnumerator.b("ႄၸၾᅹ", 7) };
        PatternRowsSecond[3] = new string[3] { RecordTableEnumerator.b("ႤႼႺႿ", 7), RecordTableEnumerator.b("ၾႯᅼ", 7), RecordTableEnumerator.b("ႄၸၾᅼ", 7) };
        PatternRowsSecond[4] = new string[3] { RecordTableEnumerator.b("ႤႼႺᅲ", 7), RecordTableEnumerator.b("ၾႯᄯ", 7), RecordTableEnumerator.b("ႄၸၾᄯ", 7) };
        PatternRowsSecond[5] = new string[3] { RecordTableEnumerator.b("ႤႼႺᅴ", 7), RecordTableEnumerator.b("ၾႯᄲ", 7), RecordTableEnumerator.b("ႄၸၾᄲ", 7) };
        PatternRowsSecond[6] = new string[3] { RecordTableEnumerator.b("ႤႼႺᅹ", 7), RecordTableEnumerator.b("ၾႯᅿ", 7), RecordTableEnumerator.b("ႄၸၾᅿ", 7) };
        PatternRowsSecond[7] = new string[3] { RecordTableEnumerator.b("ႤႼႺᄂ", 7), RecordTableEnumerator.b("ၾႯᄆ", 7), RecordTableEnumerator.b("ႄၸၾᄆ", 7) };
        PatternRowsSecond[8] = new string[3] { RecordTableEnumerator.b("ႤႼႺᄆ", 7), RecordTableEnumerator.b("ၾႯᄆ", 7), RecordTableEnumerator.b("ႄၸၾᄆ", 7) };
        
        // Six rows of eight strings, 48 values, with valid row indexes 0..5. That is fewer rows
        // than the nine in OuterShadowValues, so a row index that is valid there can overrun here:
        // index 6 throws IndexOutOfRangeException.
        InnerShadowValues = new string[6][];
        // Rows here hold eight entries, one more than the rows of OuterShadowValues. Loops over
        // columns should therefore use each row's Length rather than a count shared between
        // tables.
        InnerShadowValues[0] = new string[8] { RecordTableEnumerator.b("ႤႻႨ", 7), RecordTableEnumerator.b("ႄၪႽ", 7), RecordTableEnumerator.b("ႄၪႨ", 7), RecordTableEnumerator.b("ႄႷႾ", 7), RecordTableEnumerator.b("ႄႲႿ", 7), RecordTableEnumerator.b("ႄႲႾႿ", 7), RecordTableEnumerator.b("ႄႵႴႳ", 7), RecordTableEnumerator.b("ႄᅻႿႳ", 7) };
        InnerShadowValues[1] = new string[8] { RecordTableEnumerator.b("ႤႻႨჼ", 7), RecordTableEnumerator.b("ႄၪႽჼ", 7), RecordTableEnumerator.b("ႄၪႨჼ", 7), RecordTableEnumerator.b("ႄႷႾჼ", 7), RecordTableEnumerator.b("ႄႲႿჼ", 7), RecordTableEnumerator.b("ႄႲႾႿჼ", 7), RecordTableEnumerator.b("ႄႵႴႳჼ", 7), RecordTableEnumerator.b("ႄᅻႿႳჼ", 7) };
        InnerShadowValues[2] = new string[8] { RecordTableEnumerator.b("ႤႻႨᅹ", 7), RecordTableEnumerator.b("ႄၪႽᅹ", 7), RecordTableEnumerator.b("ႄၪႨᅹ", 7), RecordTableEnumerator.b("ႄႷႾᅹ", 7), RecordTableEnumerator.b("ႄႲႿᅹ", 7), RecordTableEnumerator.b("ႄႲႾႿᅹ", 7), RecordTableEnumerator.b("ႄႵႴႳᅹ", 7), RecordTableEnumerator.b("ႄᅻႿႳᅹ", 7) };
        InnerShadowValues[3] = new string[8] { RecordTableEnumerator.b("ႤႻႨᅼ", 7), RecordTableEnumerator.b("ႄၪႽᅼ", 7), RecordTableEnumerator.b("ႄၪႨᅼ", 7), RecordTableEnumerator.b("ႄႷႾᅼ", 7), RecordTableEnumerator.b("ႄႲႿᅼ", 7), RecordTableEnumerator.b("ႄႲႾႿᅼ", 7), RecordTableEnumerator.b("ႄႵႴႳᅼ", 7), RecordTableEnumerator.b("ႄᅻႿႳᅼ", 7) };
        InnerShadowValues[4] = new string[8] { RecordTableEnumerator.b("ႤႻႨᄯ", 7), RecordTableEnumerator.b("ႄၪႽᄯ", 7), RecordTableEnumerator.b("ႄၪႨᄯ", 7), RecordTableEnumerator.b("ႄႷႾᄯ", 7), RecordTableEnumerator.b("ႄႲႿᄯ", 7), RecordTableEnumerator.b("ႄႲႾႿᄯ", 7), RecordTableEnumerator.b("ႄႵႴႳᄯ", 7), RecordTableEnumerator.b("ႄᅻႿႳᄯ", 7) };
        InnerShadowValues[5] = new string[8] { RecordTableEnumerator.b("ႤႻႨᄲ", 7), RecordTableEnumerator.b("ႄၪႽᄲ", 7), RecordTableEnumerator.b("ႄၪႨᄲ", 7), RecordTableEnumerator.b("ႄႷႾᄲ", 7), RecordTableEnumerator.b("ႄႲႿᄲ", 7), RecordTableEnumerator.b("ႄႲႾႿᄲ", 7), RecordTableEnumerator.b("ႄႵႴႳᄲ", 7), RecordTableEnumerator.b("ႄᅻႿႳᄲ", 7) };
        
        // Thirteen rows of three strings, 39 values, with indexes [0..12][0..2].
        ElementRows = new string[13][];
        ElementRows[0] = new string[3] { RecordTableEnumerator.b("ႤႹᅴ", 7), RecordTableEnumerator.b("ႄႶᅾ", 7), RecordTableEnumerator.b("ႄႶᄯ", 7) };
        ElementRows[1] = new string[3] { RecordTableEnumerator.b("ႤႹᅴჼ", 7), RecordTableEnumerator.b("ႄႶᅾჼ", 7), RecordTableEnumerator.b("ႄႶᄯჼ", 7) };
        ElementRows[2] = new string[3] { RecordTableEnumerator.b("ႤႹᅴᅹ", 7), RecordTableEnumerator.b("ႄႶᅾᅹ", 7), RecordTableEnumerator.b("ႄႶᄯᅹ", 7) };
        ElementRows[3] = new string[3] { RecordTableEnumerator.b("ႤႹᅴᅼ", 7), RecordTableEnumerator.b("ႄႶᅾᅼ", 7), RecordTableEnumerator.b("ႄႶᄯᅼ", 7) };
        ElementRows[4] = new string[3] { RecordTableEnumerator.b("ႤႹᅴᄯ", 7), RecordTableEnumerator.b("ႄႶᅾᄯ", 7), RecordTableEnumerator.b("ႄႶᄯᄯ", 7) };
        ElementRows[5] = new string[3] { RecordTableEnumerator.b("ႤႹᅴᄲ", 7), RecordTableEnumerator.b("ႄႶᅾᄲ", 7), RecordTableEnumerator.b("ႄႶᄯᄲ", 7) };
        ElementRows[6] = new string[3] { RecordTableEnumerator.b("ႤႹᅴᅿ", 7), RecordTableEnumerator.b("ႄႶᅾᅿ", 7), RecordTableEnumerator.b("ႄႶᄯᅿ", 7) };
        ElementRows[7] = new string[3] { RecordTableEnumerator.b("ႤႹᅴᄆ", 7), RecordTableEnumerator.b("ႄႶᅾᄆ", 7), RecordTableEnumerator.b("ႄႶᄯᄆ", 7) };
        ElementRows[8] = new string[3] { RecordTableEnumerator.b("ႤႹᅴᄰ", 7), RecordTableEnumerator.b("ႄႶᅾᄰ", 7), RecordTableEnumerator.b("ႄႶᄯᄰ", 7) };
        ElementRows[9] = new string[3] { RecordTableEnumerator.b("ႤႹᅴᅲ", 7), RecordTableEnumerator.b("ႄႶᅾᅲ", 7), RecordTableEnumerator.b("ႄႶᄯᅲ", 7) };
        ElementRows[10] = new string[3] { RecordTableEnumerator.b("ႤႹᅴᅻ", 7), RecordTableEnumerator.b("ႄႶᅾᅻ", 7), RecordTableEnumerator.b("ႄႶᄯᅻ", 7) };
        ElementRows[11] = new string[3] { RecordTableEnumerator.b("ႤႹᅴᄂ", 7), RecordTableEnumerator.b("ႄႶᅾᄂ", 7), RecordTableEnumerator.b("ႄႶᄯᄂ", 7) };
        // Row 12 is the last slot of the thirteen-row array. A fourteenth row needs the 13 above
        // raised first, or the assignment to ElementRows[13] throws during type initialization.
        ElementRows[12] = new string[3] { RecordTableEnumerator.b("ႤႹᅴᄀ", 7), RecordTableEnumerator.b("ႄႶᅾᄀ", 7), RecordTableEnumerator.b("ႄႶᄯᄀ", 7) };
        
        // Eleven rows, each holding a single string, so 0 is the only valid column index. For
        // example, AttributeRows[4][0] returns the fifth row's string, while AttributeRows[4][1]
        // throws IndexOutOfRangeException.
        AttributeRows = new string[11][];
        AttributeRows[0] = new string[1] { RecordTableEnumerator.b("ႤႰႽ", 7) };
        AttributeRows[1] = new string[1] { RecordTableEnumerator.b("ႤႹႨ", 7) };
        AttributeRows[2] = new string[1] { RecordTableEnumerator.b("ႤႲမ", 7) };
        AttributeRows[3] = new string[1] { RecordTableEnumerator.b("ႤႼᄲ", 7) };
        AttributeRows[4] = new string[1] { RecordTableEnumerator.b("ႤႿႧ", 7) };
        AttributeRows[5] = new string[1] { RecordTableEnumerator.b("ႤႻႨ", 7) };
        AttributeRows[6] = new string[1] { RecordTableEnumerator.b("ႤႰႧ", 7) };
        AttributeRows[7] = new string[1] { RecordTableEnumerator.b("ႤႼႶ", 7) };
        AttributeRows[8] = new string[1] { RecordTableEnumerator.b("ႤႽႧ", 7) };
        AttributeRows[9] = new string[1] { RecordTableEnumerator.b("ႤႻႦ", 7) };
        AttributeRows[10] = new string[1] { RecordTableEnumerator.b("ႤႱႲ", 7) };
        
        // Fifteen single-string rows with row indexes 0..14. This is the same one-column shape as
        // AttributeRows, with four more rows, so an index of 11 to 14 is valid here but not there.
        DefaultPatternRows = new string[15][];
        DefaultPatternRows[0] = new string[1] { RecordTableEnumerator.b("ႄၼႺ", 7) };
        DefaultPatternRows[1] = new string[1] { RecordTableEnumerator.b("ႄႻႳ", 7) };
        DefaultPatternRows[2] = new string[1] { RecordTableEnumerator.b("ႄႵၾ", 7) };
        DefaultPatternRows[3] = new string[1] { RecordTableEnumerator.b("ႄႿႽ", 7) };
        DefaultPatternRows[4] = new string[1] { RecordTableEnumerator.b("ႄႹᄲ", 7) };
        DefaultPatternRows[5] = new string[1] { RecordTableEnumerator.b("ႄႲၸ", 7) };
        DefaultPatternRows[6] = new string[1] { RecordTableEnumerator.b("ႄႰႾ", 7) };
        DefaultPatternRows[7] = new string[1] { RecordTableEnumerator.b("ႄႲႧ", 7) };
        DefaultPatternRows[8] = new string[1] { RecordTableEnumerator.b("ႄႳၵ", 7) };
        DefaultPatternRows[9] = new string[1] { RecordTableEnumerator.b("ႄႰࢺ", 7) };
        DefaultPatternRows[10] = new string[1] { RecordTableEnumerator.b("ႄႼႳ", 7) };
        DefaultPatternRows[11] = new string[1] { RecordTableEnumerator.b("ႄႻท", 7) };
        DefaultPatternRows[12] = new string[1] { RecordTableEnumerator.b("ႄႸ࢙", 7) };
        DefaultPatternRows[13] = new string[1] { RecordTableEnumerator.b("ႄႰၻ", 7) };
        // This is the last assignment. Once the constructor returns, all seven tables are non-null
        // and every row in them is filled.
        DefaultPatternRows[14] = new string[1] { RecordTableEnumerator.b("ႄႰၻ", 7) };
    }
}
