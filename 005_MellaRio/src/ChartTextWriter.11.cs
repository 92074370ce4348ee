/*
 * Builds, once per run, the string lookup tables that ChartTextWriter reads: one dictionary keyed
 * by ChartLinePatternType and six jagged string arrays. Every string comes from a call to
 * RecordTableEnumerator.b with the shared local pts, so the tables hold whatever that call
 * returns. The runtime runs the static constructor before the class is first used, so no caller
 * has to set anything up first. Each outer array is given its row count up front and then filled
 * row by row by index. If a row is added or removed, its index and the outer array's size have to
 * change together.
 */
using System.Collections.Generic;
using MellaRio;

internal partial class ChartTextWriter
{
    /// <summary>
    /// The runtime runs this at most once per application domain, even when several threads touch
    /// the type at the same moment. Any exception thrown here, such as from a duplicate dictionary
    /// key or an out-of-range row index, is rethrown as TypeInitializationException, and every
    /// later use of ChartTextWriter fails the same way. In all, the body makes 214 calls to b: 11
    /// for the dictionary and 63, 27, 48, 39, 11 and 15 for the six arrays in order.
    /// </summary>
    static ChartTextWriter()
    {
        // Every b call below passes pts as its second argument, and no call uses any other value.
        // Changing this one local therefore changes the input for every string in every table at
        // once.
        int pts = 3;
        // Starts empty and uses the default equality for enum keys. Entries are added with Add
        // rather than the indexer, so listing the same ChartLinePatternType twice throws
        // ArgumentException instead of quietly replacing the first entry.
        patternNames = new System.Collections.Generic.Dictionary<MellaRio.ChartLinePatternType, System.Collections.Generic.KeyValuePair<string, string>>();
        // Nine rows. Indices 0 through 8 are each assigned below with a seven-element array, so
        // ShadowAttributeNames[8][6] is the last valid element and the table holds 9 × 7 = 63
        // strings.
        ShadowAttributeNames = new string[9][];
        // Nine rows of three strings each, 27 in all. It has the same row count as
        // ShadowAttributeNames, so any row index from 0 to 8 is valid in both tables.
        ShadowSettingNames = new string[9][];
        // Six rows of eight strings, 48 in all. Valid row indices are 0 through 5, and valid
        // element indices are 0 through 7.
        InnerShadowAttributeNames = new string[6][];
        // Thirteen rows of three strings, 39 in all. Reading EffectSettingNames[13] would throw
        // IndexOutOfRangeException, because the last row is at index 12.
        EffectSettingNames = new string[13][];
        // Eleven rows, each a one-element array, so every valid lookup has the form
        // BevelValueNames[i][0] with i from 0 to 10.
        BevelValueNames = new string[11][];
        // Fifteen rows, each a one-element array, so valid lookups are LightingValueNames[i][0]
        // with i from 0 to 14.
        LightingValueNames = new string[15][];
        // Each dictionary value is a pair. For this entry and the next four (Solid, Dash, Dot,
        // DashDot, DashDotDot), only the Key comes from b and the Value is string.Empty. A reader
        // that needs to know whether a pattern has a second string can test Value for emptiness.
        patternNames.Add(MellaRio.ChartLinePatternType.Solid, new System.Collections.Generic.KeyValuePair<string, string>(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", pts), string.Empty));
        patternNames.Add(MellaRio.ChartLinePatternType.Dash, new System.Collections.Generic.KeyValuePair<string, string>(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", pts), string.Empty));
        // Each entry makes its own call to b, even though the arguments are the same for every
        // entry. Each Key therefore holds the result of a separate call.
        patternNames.Add(MellaRio.ChartLinePatternType.Dot, new System.Collections.Generic.KeyValuePair<string, string>(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", pts), string.Empty));
        patternNames.Add(MellaRio.ChartLinePatternType.DashDot, new System.Collections.Generic.KeyValuePair<string, string>(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", pts), string.Empty));
        // The last entry whose Value is string.Empty. The five entries above this line each make
        // one b call, for five calls so far.
        patternNames.Add(MellaRio.ChartLinePatternType.DashDotDot, new System.Collections.Generic.KeyValuePair<string, string>(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", pts), string.Empty));
        // From here on, both parts of the pair come from b, through two separate calls. The three
        // gray entries account for six calls, bringing the dictionary's total to eleven.
        patternNames.Add(MellaRio.ChartLinePatternType.DarkGray, new System.Collections.Generic.KeyValuePair<string, string>(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", pts), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", pts)));
        patternNames.Add(MellaRio.ChartLinePatternType.MediumGray, new System.Collections.Generic.KeyValuePair<string, string>(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", pts), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", pts)));
        // Last of the eight dictionary entries. A ChartLinePatternType value not listed here has
        // no key, so looking it up with the indexer throws KeyNotFoundException, while TryGetValue
        // returns false.
        patternNames.Add(MellaRio.ChartLinePatternType.LightGray, new System.Collections.Generic.KeyValuePair<string, string>(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", pts), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", pts)));
        ShadowAttributeNames[0] = new string[]
        {
            MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", pts),
            MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", pts),
            MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", pts),
            MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", pts),
            MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", pts),
            MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", pts),
            MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", pts)
        };
        // Same shape as row 0: seven strings, each from its own b call with pts.
        ShadowAttributeNames[1] = new string[]
        {
            MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", pts),
            MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", pts),
            MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", pts),
            MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", pts),
            MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", pts),
            MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", pts),
            MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", pts)
        };
        ShadowAttributeNames[2] = new string[]
        {
            MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", pts),
            MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", pts),
            MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", pts),
            MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", pts),
            MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", pts),
            MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", pts),
            MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", pts)
        };
        // Fourth of nine rows. Every row in this table has exactly seven elements, so an element
        // index checked against one row is valid for all of them.
        ShadowAttributeNames[3] = new string[]
        {
            MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", pts),
            MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", pts),
            MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", pts),
            MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", pts),
            MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", pts),
            MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", pts),
            MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", pts)
        };
        ShadowAttributeNames[4] = new string[]
        {
            MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", pts),
            MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", pts),
            MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", pts),
            MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", pts),
            MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", pts),
            MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", pts),
            MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", pts)
        };
        ShadowAttributeNames[5] = new string[]
        {
            MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", pts),
            MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", pts),
            MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", pts),
            MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", pts),
            MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", pts),
            MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", pts),
            MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", pts)
        };
        // Seventh row. Indices 0 through 8 are all filled, with none skipped, so every row of
        // ShadowAttributeNames is non-null once the constructor finishes.
        ShadowAttributeNames[6] = new string[]
        {
            MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", pts),
            MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", pts),
            MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", pts),
            MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", pts),
            MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", pts),
            MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", pts),
            MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", pts)
        };
        ShadowAttributeNames[7] = new string[]
        {
            MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", pts),
            MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", pts),
            MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", pts),
            MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", pts),
            MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", pts),
            MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", pts),
            MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", pts)
        };
        ShadowAttributeNames[8] = new string[]
        {
            MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", pts),
            MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", pts),
            MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", pts),
            MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", pts),
            MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", pts),
            MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", pts),
            MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", pts)
        };
        // First row of the three-string table. Its element indices run 0 to 2, unlike the 0 to 6
        // of ShadowAttributeNames rows.
        ShadowSettingNames[0] = new string[]
        {
            MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", pts),
            MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", pts),
            MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", pts)
        };
        ShadowSettingNames[1] = new string[]
        {
            MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", pts),
            MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", pts),
            MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", pts)
        };
        ShadowSettingNames[2] = new string[]
        {
            MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", pts),
            MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", pts),
            MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", pts)
        };
        // Fourth of nine three-element rows. Like every row here, its strings come from
        // independent b calls.
        ShadowSettingNames[3] = new string[]
        {
            MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", pts),
            MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", pts),
            MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", pts)
        };
        ShadowSettingNames[4] = new string[]
        {
            MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", pts),
            MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", pts),
            MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", pts)
        };
        ShadowSettingNames[5] = new string[]
        {
            MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", pts),
            MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", pts),
            MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", pts)
        };
        ShadowSettingNames[6] = new string[]
        {
            MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", pts),
            MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", pts),
            MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", pts)
        };
        ShadowSettingNames[7] = new string[]
        {
            MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", pts),
            MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", pts),
            MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", pts)
        };
        // Final ShadowSettingNames row, at index 8. It completes 9 rows × 3 = 27 strings, and no
        // index of this table is left null.
        ShadowSettingNames[8] = new string[]
        {
            MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", pts),
            MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", pts),
            MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", pts)
        };
        // First row of the eight-string table, which has six rows in all. This is the widest row
        // shape of the six arrays.
        InnerShadowAttributeNames[0] = new string[]
        {
            MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", pts),
            MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", pts),
            MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", pts),
            MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", pts),
            MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", pts),
            MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", pts),
            MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", pts),
            MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", pts)
        };
        InnerShadowAttributeNames[1] = new string[]
        {
            MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", pts),
            MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", pts),
            MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", pts),
            MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", pts),
            MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", pts),
            MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", pts),
            MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", pts),
            MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", pts)
        };
        // Third row of InnerShadowAttributeNames, with eight elements like the others.
        InnerShadowAttributeNames[2] = new string[]
        {
            MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", pts),
            MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", pts),
            MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", pts),
            MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", pts),
            MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", pts),
            MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", pts),
            MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", pts),
            MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", pts)
        };
        InnerShadowAttributeNames[3] = new string[]
        {
            MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", pts),
            MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", pts),
            MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", pts),
            MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", pts),
            MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", pts),
            MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", pts),
            MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", pts),
            MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", pts)
        };
        InnerShadowAttributeNames[4] = new string[]
        {
            MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", pts),
            MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", pts),
            MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", pts),
            MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", pts),
            MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", pts),
            MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", pts),
            MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", pts),
            MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", pts)
        };
        InnerShadowAttributeNames[5] = new string[]
        {
            MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", pts),
            MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", pts),
            MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", pts),
            MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", pts),
            MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", pts),
            MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", pts),
            MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", pts),
            MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", pts)
        };
        // First of thirteen three-element rows. This array has the most rows of any table with
        // more than one string per row.
        EffectSettingNames[0] = new string[]
        {
            MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", pts),
            MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", pts),
            MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", pts)
        };
        EffectSettingNames[1] = new string[]
        {
            MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", pts),
            MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", pts),
            MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", pts)
        };
        EffectSettingNames[2] = new string[]
        {
            MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", pts),
            MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", pts),
            MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", pts)
        };
        EffectSettingNames[3] = new string[]
        {
            MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", pts),
            MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", pts),
            MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", pts)
        };
        // Fifth row of EffectSettingNames. The rows are filled in ascending index order, though
        // the result would be the same in any order, since each assignment is independent.
        EffectSettingNames[4] = new string[]
        {
            MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", pts),
            MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", pts),
            MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", pts)
        };
        EffectSettingNames[5] = new string[]
        {
            MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", pts),
            MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", pts),
            MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", pts)
        };
        EffectSettingNames[6] = new string[]
        {
            MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", pts),
            MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", pts),
            MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", pts)
        };
        EffectSettingNames[7] = new string[]
        {
            MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", pts),
            MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", pts),
            MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", pts)
        };
        EffectSettingNames[8] = new string[]
        {
            MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", pts),
            MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", pts),
            MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", pts)
        };
        EffectSettingNames[9] = new string[]
        {
            MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", pts),
            MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", pts),
            MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", pts)
        };
        EffectSettingNames[10] = new string[]
        {
            MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", pts),
            MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", pts),
            MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", pts)
        };
        EffectSettingNames[11] = new string[]
        {
            MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", pts),
            MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", pts),
            MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", pts)
        };
        // Last EffectSettingNames row, at index 12. It completes 13 × 3 = 39 strings.
        EffectSettingNames[12] = new string[]
        {
            MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", pts),
            MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", pts),
            MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", pts)
        };
        // Each BevelValueNames row wraps a single string in its own one-element array, so callers
        // index the row first and then element 0.
        BevelValueNames[0] = new string[]
        {
            MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", pts)
        };
        BevelValueNames[1] = new string[]
        {
            MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", pts)
        };
        BevelValueNames[2] = new string[]
        {
            MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", pts)
        };
        BevelValueNames[3] = new string[]
        {
            MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", pts)
        };
        BevelValueNames[4] = new string[]
        {
            MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", pts)
        };
        // Sixth one-element row, at index 5. Indexing [i][1] on any row of this table would throw
        // IndexOutOfRangeException.
        BevelValueNames[5] = new string[]
        {
            MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", pts)
        };
        BevelValueNames[6] = new string[]
        {
            MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", pts)
        };
        BevelValueNames[7] = new string[]
        {
            MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", pts)
        };
        BevelValueNames[8] = new string[]
        {
            MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", pts)
        };
        BevelValueNames[9] = new string[]
        {
            MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", pts)
        };
        BevelValueNames[10] = new string[]
        {
            MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", pts)
        };
        // Start of the largest one-element table: fifteen rows, each holding one b result.
        LightingValueNames[0] = new string[]
        {
            MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", pts)
        };
        LightingValueNames[1] = new string[]
        {
            MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", pts)
        };
        LightingValueNames[2] = new string[]
        {
            MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", pts)
        };
        LightingValueNames[3] = new string[]
        {
            MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", pts)
        };
        LightingValueNames[4] = new string[]
        {
            MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", pts)
        };
        LightingValueNames[5] = new string[]
        {
            MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", pts)
        };
        LightingValueNames[6] = new string[]
        {
            MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", pts)
        };
        // Eighth row, at index 7, the midpoint of the 0 to 14 range.
        LightingValueNames[7] = new string[]
        {
            MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", pts)
        };
        LightingValueNames[8] = new string[]
        {
            MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", pts)
        };
        LightingValueNames[9] = new string[]
        {
            MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", pts)
        };
        LightingValueNames[10] = new string[]
        {
            MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", pts)
        };
        LightingValueNames[11] = new string[]
        {
            MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", pts)
        };
        LightingValueNames[12] = new string[]
        {
            MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", pts)
        };
        LightingValueNames[13] = new string[]
        {
            MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", pts)
        };
        LightingValueNames[14] = new string[]
        {
            MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", pts)
        };
    }
}
