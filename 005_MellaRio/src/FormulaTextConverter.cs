/*
 * Converts between text and several enums: token kinds, aggregate kinds, function codes and
 * function ids. It also has helpers that read a string out of a byte buffer, trim a workbook and
 * sheet prefix off a reference, and build a reference string from a CellRange. Text to
 * FunctionCode and text to CellValue3 go through dictionaries that are built on first use and then
 * cached in static fields. The reverse direction, and the smaller enums, use switch statements.
 * Every text value on either side comes from RecordTableEnumerator.b with a key chosen per method,
 * so a value that must survive a parse-then-format round trip needs a matching entry in both the
 * lookup builder and the switch. The class keeps no instance state, and null or unmatched input
 * falls back to a fixed default instead of throwing.
 */
using System.Collections.Generic;
using System.Text;
using MellaRio.Core.Spreadsheet.Collections;

/// <summary>
/// Holds only static members. The only shared state is the pair of cached lookup dictionaries,
/// which every caller in the process reuses once they are built.
/// </summary>
internal class FormulaTextConverter
{
    /// <summary>
    /// Null until the first ParseFunctionCode call, then holds the 65 entries from
    /// CreateFunctionCodeLookup. Nothing in this class resets it, so the table is built at most
    /// once under normal use.
    /// </summary>
    private static Dictionary<string, FunctionCode> functionCodeLookup;
    /// <summary>
    /// Null until the first ParseFunctionId call, then holds the 86 entries from
    /// CreateFunctionIdLookup. Like the field above, it is filled lazily and kept for the life of
    /// the process.
    /// </summary>
    private static Dictionary<string, CellValue3> functionIdLookup;

    /// <summary>
    /// Maps each of the three TokenKind5 members to text produced by RecordTableEnumerator.b with
    /// key 5. Any other value, such as an integer cast to the enum, falls through the switch.
    /// </summary>
    internal static string DescribeTokenKind(TokenKind5 kind)
    {
        const int key = 5;
        switch (kind)
        {
            case TokenKind5.ᜀ:
                return RecordTableEnumerator.b("", key);
            case TokenKind5.ᜁ:
                return RecordTableEnumerator.b("", key);
            case TokenKind5.ᜂ:
                return RecordTableEnumerator.b("", key);
        }
        // Reached only for values that match no case, so callers get an empty result rather than
        // an exception.
        return "";
    }

    /// <summary>
    /// Works in the opposite direction to DescribeTokenKind, but uses key 0 instead of 5. The
    /// comparisons use ordinary string equality, which is ordinal and case-sensitive, and they run
    /// top to bottom, so the first match wins.
    /// </summary>
    internal static TokenKind5 ParseTokenKind(string text)
    {
        const int key = 0;
        // Null is handled before any comparison and gives ᜂ, the same result as text that matches
        // nothing.
        if (text == null)
        {
            return TokenKind5.ᜂ;
        }
        if (text == RecordTableEnumerator.b("", key))
        {
            return TokenKind5.ᜀ;
        }
        if (text == RecordTableEnumerator.b("", key))
        {
            return TokenKind5.ᜁ;
        }
        if (text == RecordTableEnumerator.b("", key))
        {
            return TokenKind5.ᜂ;
        }
        // Unrecognised text lands here, so a caller cannot tell a genuine ᜂ match from a failed
        // parse by the return value alone.
        return TokenKind5.ᜂ;
    }

    /// <summary>
    /// Maps indexes 0 to 7 onto ᜀ to ᜇ in declaration order. ColumnKindToCode performs the reverse
    /// mapping, so the pair round-trips for any index in that range.
    /// </summary>
    internal static AggregateKind ColumnKindFromIndex(int index)
    {
        switch (index)
        {
            case 0:
                return AggregateKind.ᜀ;
            case 1:
                return AggregateKind.ᜁ;
            case 2:
                return AggregateKind.ᜂ;
            case 3:
                return AggregateKind.ᜃ;
            case 4:
                return AggregateKind.ᜄ;
            case 5:
                return AggregateKind.ᜅ;
            case 6:
                return AggregateKind.ᜆ;
            case 7:
                return AggregateKind.ᜇ;
        }
        // Any index outside 0 to 7, including negatives, becomes ᜀ. For example, index 9 gives ᜀ
        // here and then 0 from ColumnKindToCode, so out-of-range input is silently turned into 0.
        return AggregateKind.ᜀ;
    }

    /// <summary>
    /// Gives each AggregateKind member its text from RecordTableEnumerator.b with key 12, the same
    /// key FunctionCodeToText uses.
    /// </summary>
    internal static string ColumnKindToText(AggregateKind kind)
    {
        const int key = 12;
        switch (kind)
        {
            case AggregateKind.ᜀ:
                return RecordTableEnumerator.b("", key);
            case AggregateKind.ᜁ:
                return RecordTableEnumerator.b("", key);
            case AggregateKind.ᜂ:
                return RecordTableEnumerator.b("", key);
            case AggregateKind.ᜃ:
                return RecordTableEnumerator.b("", key);
            case AggregateKind.ᜄ:
                return RecordTableEnumerator.b("", key);
            case AggregateKind.ᜅ:
                return RecordTableEnumerator.b("", key);
            case AggregateKind.ᜆ:
                return RecordTableEnumerator.b("", key);
            case AggregateKind.ᜇ:
                return RecordTableEnumerator.b("", key);
        }
        // Values outside the eight listed members produce an empty result instead of throwing.
        return "";
    }

    /// <summary>
    /// Inverse of ColumnKindFromIndex: ᜀ to ᜇ become 0 to 7. If the enum gains or reorders members,
    /// both switches must change together.
    /// </summary>
    internal static int ColumnKindToCode(AggregateKind kind)
    {
        switch (kind)
        {
            case AggregateKind.ᜀ:
                return 0;
            case AggregateKind.ᜁ:
                return 1;
            case AggregateKind.ᜂ:
                return 2;
            case AggregateKind.ᜃ:
                return 3;
            case AggregateKind.ᜄ:
                return 4;
            case AggregateKind.ᜅ:
                return 5;
            case AggregateKind.ᜆ:
                return 6;
            case AggregateKind.ᜇ:
                return 7;
        }
        // An unlisted value also yields 0, which is the same code as ᜀ, so the returned number
        // cannot tell the two apart.
        return 0;
    }

    /// <summary>
    /// Resolves function text to a FunctionCode through the cached dictionary, building it on the
    /// first call. Null and unknown text both resolve to Code55.
    /// </summary>
    internal static FunctionCode ParseFunctionCode(string text)
    {
        if (text == null)
        {
            // Null returns before the cache is touched, because Dictionary lookups throw on a null
            // key.
            return FunctionCode.Code55;
        }
        // The table is built on the first request rather than when the class loads. Every later
        // call reuses the same instance.
        if (functionCodeLookup == null)
        {
            functionCodeLookup = CreateFunctionCodeLookup();
        }
        FunctionCode code;
        // TryGetValue avoids an exception for unknown text. The dictionary uses the default string
        // comparer, which is ordinal and case-sensitive, so text that differs only in letter case
        // will not match.
        if (!functionCodeLookup.TryGetValue(text, out code))
        {
            // Code55 is the fallback, and it has no entry in the lookup, so parsing produces it
            // only for null or unmatched input.
            return FunctionCode.Code55;
        }
        return code;
    }

    /// <summary>
    /// Builds the 65-entry text-to-FunctionCode table. The capacity passed in equals the number of
    /// Add calls, so the dictionary never has to grow. Dictionary.Add throws ArgumentException on a
    /// repeated key, so every text produced here must be distinct or the first parse call will
    /// fail.
    /// </summary>
    private static Dictionary<string, FunctionCode> CreateFunctionCodeLookup()
    {
        // Key 8 is used for parsing, whereas FunctionCodeToText formats with key 12. The two sides
        // are linked only by the texts they end up producing.
        const int key = 8;
        Dictionary<string, FunctionCode> lookup = new Dictionary<string, FunctionCode>(65);
        lookup.Add(RecordTableEnumerator.b("", key), FunctionCode.ᜀ);
        lookup.Add(RecordTableEnumerator.b("", key), FunctionCode.ᜁ);
        lookup.Add(RecordTableEnumerator.b("", key), FunctionCode.ᜂ);
        lookup.Add(RecordTableEnumerator.b("", key), FunctionCode.ᜃ);
        lookup.Add(RecordTableEnumerator.b("", key), FunctionCode.ᜄ);
        lookup.Add(RecordTableEnumerator.b("", key), FunctionCode.ᜅ);
        lookup.Add(RecordTableEnumerator.b("", key), FunctionCode.ᜆ);
        lookup.Add(RecordTableEnumerator.b("", key), FunctionCode.ᜇ);
        lookup.Add(RecordTableEnumerator.b("", key), FunctionCode.ᜈ);
        lookup.Add(RecordTableEnumerator.b("", key), FunctionCode.ᜉ);
        lookup.Add(RecordTableEnumerator.b("", key), FunctionCode.ᜊ);
        lookup.Add(RecordTableEnumerator.b("", key), FunctionCode.ᜋ);
        lookup.Add(RecordTableEnumerator.b("", key), FunctionCode.ᜌ);
        lookup.Add(RecordTableEnumerator.b("", key), FunctionCode.ᜍ);
        lookup.Add(RecordTableEnumerator.b("", key), FunctionCode.ᜎ);
        lookup.Add(RecordTableEnumerator.b("", key), FunctionCode.ᜏ);
        lookup.Add(RecordTableEnumerator.b("", key), FunctionCode.ᜐ);
        lookup.Add(RecordTableEnumerator.b("", key), FunctionCode.ᜑ);
        lookup.Add(RecordTableEnumerator.b("", key), FunctionCode.Code18);
        lookup.Add(RecordTableEnumerator.b("", key), FunctionCode.Code19);
        lookup.Add(RecordTableEnumerator.b("", key), FunctionCode.Code20);
        lookup.Add(RecordTableEnumerator.b("", key), FunctionCode.Code21);
        lookup.Add(RecordTableEnumerator.b("", key), FunctionCode.Code22);
        lookup.Add(RecordTableEnumerator.b("", key), FunctionCode.Code23);
        lookup.Add(RecordTableEnumerator.b("", key), FunctionCode.Code24);
        lookup.Add(RecordTableEnumerator.b("", key), FunctionCode.Code25);
        lookup.Add(RecordTableEnumerator.b("", key), FunctionCode.Code26);
        lookup.Add(RecordTableEnumerator.b("", key), FunctionCode.Code27);
        // ᜤ, ᜥ and ᜦ are added here, between Code27 and Code28, while the switch lists them after
        // ᜣ. Insertion order has no effect on lookups.
        lookup.Add(RecordTableEnumerator.b("", key), FunctionCode.ᜤ);
        lookup.Add(RecordTableEnumerator.b("", key), FunctionCode.ᜥ);
        lookup.Add(RecordTableEnumerator.b("", key), FunctionCode.ᜦ);
        lookup.Add(RecordTableEnumerator.b("", key), FunctionCode.Code28);
        lookup.Add(RecordTableEnumerator.b("", key), FunctionCode.Code29);
        lookup.Add(RecordTableEnumerator.b("", key), FunctionCode.Code30);
        lookup.Add(RecordTableEnumerator.b("", key), FunctionCode.ᜟ);
        lookup.Add(RecordTableEnumerator.b("", key), FunctionCode.ᜠ);
        lookup.Add(RecordTableEnumerator.b("", key), FunctionCode.ᜡ);
        lookup.Add(RecordTableEnumerator.b("", key), FunctionCode.ᜢ);
        lookup.Add(RecordTableEnumerator.b("", key), FunctionCode.ᜣ);
        lookup.Add(RecordTableEnumerator.b("", key), FunctionCode.ᜧ);
        lookup.Add(RecordTableEnumerator.b("", key), FunctionCode.ᜨ);
        lookup.Add(RecordTableEnumerator.b("", key), FunctionCode.ᜩ);
        lookup.Add(RecordTableEnumerator.b("", key), FunctionCode.ᜪ);
        lookup.Add(RecordTableEnumerator.b("", key), FunctionCode.ᜫ);
        lookup.Add(RecordTableEnumerator.b("", key), FunctionCode.ᜬ);
        lookup.Add(RecordTableEnumerator.b("", key), FunctionCode.ᜭ);
        lookup.Add(RecordTableEnumerator.b("", key), FunctionCode.ᜮ);
        lookup.Add(RecordTableEnumerator.b("", key), FunctionCode.ᜯ);
        lookup.Add(RecordTableEnumerator.b("", key), FunctionCode.ᜰ);
        lookup.Add(RecordTableEnumerator.b("", key), FunctionCode.ᜱ);
        lookup.Add(RecordTableEnumerator.b("", key), FunctionCode.Code50);
        lookup.Add(RecordTableEnumerator.b("", key), FunctionCode.Code51);
        lookup.Add(RecordTableEnumerator.b("", key), FunctionCode.Code52);
        lookup.Add(RecordTableEnumerator.b("", key), FunctionCode.Code53);
        lookup.Add(RecordTableEnumerator.b("", key), FunctionCode.Code54);
        // Code56 to Code63 are parseable like any other entry. These are the eight codes
        // IsReservedFunctionCode reports as true, so a parse can return a code that callers may
        // then treat specially.
        lookup.Add(RecordTableEnumerator.b("", key), FunctionCode.Code56);
        lookup.Add(RecordTableEnumerator.b("", key), FunctionCode.Code57);
        lookup.Add(RecordTableEnumerator.b("", key), FunctionCode.Code58);
        lookup.Add(RecordTableEnumerator.b("", key), FunctionCode.Code59);
        lookup.Add(RecordTableEnumerator.b("", key), FunctionCode.Code60);
        lookup.Add(RecordTableEnumerator.b("", key), FunctionCode.Code61);
        lookup.Add(RecordTableEnumerator.b("", key), FunctionCode.Code62);
        lookup.Add(RecordTableEnumerator.b("", key), FunctionCode.Code63);
        lookup.Add(RecordTableEnumerator.b("", key), FunctionCode.ᝀ);
        lookup.Add(RecordTableEnumerator.b("", key), FunctionCode.ᝁ);
        return lookup;
    }

    /// <summary>
    /// Formats a FunctionCode using RecordTableEnumerator.b with key 12. It lists the same 65
    /// members that CreateFunctionCodeLookup registers; any member missing from this switch falls
    /// to the empty default.
    /// </summary>
    internal static string FunctionCodeToText(FunctionCode code)
    {
        const int key = 12;
        switch (code)
        {
            case FunctionCode.ᜀ:
                return RecordTableEnumerator.b("", key);
            case FunctionCode.ᜁ:
                return RecordTableEnumerator.b("", key);
            case FunctionCode.ᜂ:
                return RecordTableEnumerator.b("", key);
            case FunctionCode.ᜃ:
                return RecordTableEnumerator.b("", key);
            case FunctionCode.ᜄ:
                return RecordTableEnumerator.b("", key);
            case FunctionCode.ᜅ:
                return RecordTableEnumerator.b("", key);
            case FunctionCode.ᜆ:
                return RecordTableEnumerator.b("", key);
            case FunctionCode.ᜇ:
                return RecordTableEnumerator.b("", key);
            case FunctionCode.ᜈ:
                return RecordTableEnumerator.b("", key);
            case FunctionCode.ᜉ:
                return RecordTableEnumerator.b("", key);
            case FunctionCode.ᜊ:
                return RecordTableEnumerator.b("", key);
            case FunctionCode.ᜋ:
                return RecordTableEnumerator.b("", key);
            case FunctionCode.ᜌ:
                return RecordTableEnumerator.b("", key);
            case FunctionCode.ᜍ:
                return RecordTableEnumerator.b("", key);
            case FunctionCode.ᜎ:
                return RecordTableEnumerator.b("", key);
            case FunctionCode.ᜏ:
                return RecordTableEnumerator.b("", key);
            case FunctionCode.ᜐ:
                return RecordTableEnumerator.b("", key);
            case FunctionCode.ᜑ:
                return RecordTableEnumerator.b("", key);
            case FunctionCode.Code18:
                return RecordTableEnumerator.b("", key);
            case FunctionCode.Code19:
                return RecordTableEnumerator.b("", key);
            case FunctionCode.Code20:
                return RecordTableEnumerator.b("", key);
            case FunctionCode.Code21:
                return RecordTableEnumerator.b("", key);
            case FunctionCode.Code22:
                return RecordTableEnumerator.b("", key);
            case FunctionCode.Code23:
                return RecordTableEnumerator.b("", key);
            case FunctionCode.Code24:
                return RecordTableEnumerator.b("", key);
            case FunctionCode.Code25:
                return RecordTableEnumerator.b("", key);
            case FunctionCode.Code26:
                return RecordTableEnumerator.b("", key);
            case FunctionCode.Code27:
                return RecordTableEnumerator.b("", key);
            case FunctionCode.Code28:
                return RecordTableEnumerator.b("", key);
            case FunctionCode.Code29:
                return RecordTableEnumerator.b("", key);
            case FunctionCode.Code30:
                return RecordTableEnumerator.b("", key);
            case FunctionCode.ᜟ:
                return RecordTableEnumerator.b("", key);
            case FunctionCode.ᜠ:
                return RecordTableEnumerator.b("", key);
            case FunctionCode.ᜡ:
                return RecordTableEnumerator.b("", key);
            case FunctionCode.ᜢ:
                return RecordTableEnumerator.b("", key);
            case FunctionCode.ᜣ:
                return RecordTableEnumerator.b("", key);
            case FunctionCode.ᜤ:
                return RecordTableEnumerator.b("", key);
            case FunctionCode.ᜥ:
                return RecordTableEnumerator.b("", key);
            case FunctionCode.ᜦ:
                return RecordTableEnumerator.b("", key);
            case FunctionCode.ᜧ:
                return RecordTableEnumerator.b("", key);
            case FunctionCode.ᜨ:
                return RecordTableEnumerator.b("", key);
            case FunctionCode.ᜩ:
                return RecordTableEnumerator.b("", key);
            case FunctionCode.ᜪ:
                return RecordTableEnumerator.b("", key);
            case FunctionCode.ᜫ:
                return RecordTableEnumerator.b("", key);
            case FunctionCode.ᜬ:
                return RecordTableEnumerator.b("", key);
            case FunctionCode.ᜭ:
                return RecordTableEnumerator.b("", key);
            case FunctionCode.ᜮ:
                return RecordTableEnumerator.b("", key);
            case FunctionCode.ᜯ:
                return RecordTableEnumerator.b("", key);
            case FunctionCode.ᜰ:
                return RecordTableEnumerator.b("", key);
            case FunctionCode.ᜱ:
                return RecordTableEnumerator.b("", key);
            case FunctionCode.Code50:
                return RecordTableEnumerator.b("", key);
            case FunctionCode.Code51:
                return RecordTableEnumerator.b("", key);
            case FunctionCode.Code52:
                return RecordTableEnumerator.b("", key);
            case FunctionCode.Code53:
                return RecordTableEnumerator.b("", key);
            case FunctionCode.Code54:
                return RecordTableEnumerator.b("", key);
            case FunctionCode.Code56:
                return RecordTableEnumerator.b("", key);
            case FunctionCode.Code57:
                return RecordTableEnumerator.b("", key);
            case FunctionCode.Code58:
                return RecordTableEnumerator.b("", key);
            case FunctionCode.Code59:
                return RecordTableEnumerator.b("", key);
            case FunctionCode.Code60:
                return RecordTableEnumerator.b("", key);
            case FunctionCode.Code61:
                return RecordTableEnumerator.b("", key);
            case FunctionCode.Code62:
                return RecordTableEnumerator.b("", key);
            case FunctionCode.Code63:
                return RecordTableEnumerator.b("", key);
            case FunctionCode.ᝀ:
                return RecordTableEnumerator.b("", key);
            case FunctionCode.ᝁ:
                return RecordTableEnumerator.b("", key);
            // Code55, the parse fallback, shares the default branch, so parsing unknown text and
            // then formatting the result gives an empty string, not the original text.
            case FunctionCode.Code55:
            default:
                return "";
        }
    }

    /// <summary>
    /// Returns true only for the eight consecutive members Code56 to Code63, and false for
    /// everything else, including Code55 and values outside the enum.
    /// </summary>
    internal static bool IsReservedFunctionCode(FunctionCode code)
    {
        switch (code)
        {
            case FunctionCode.Code56:
            case FunctionCode.Code57:
            case FunctionCode.Code58:
            case FunctionCode.Code59:
            case FunctionCode.Code60:
            case FunctionCode.Code61:
            case FunctionCode.Code62:
            case FunctionCode.Code63:
                return true;
        }
        return false;
    }

    /// <summary>
    /// Reads a string whose character count is supplied by the caller and whose encoding is chosen
    /// by a one-byte flag at offset. On return, offset has moved past both the flag and the string
    /// bytes, so consecutive calls can walk a record. The caller must make sure the buffer holds
    /// enough bytes; otherwise the encoding call throws.
    /// </summary>
    internal static string ReadLengthPrefixedString(ref int offset, int length, byte[] data)
    {
        string result = null;
        // A nonzero flag selects two bytes per character; zero selects one byte per character.
        if (data[offset] != 0)
        {
            // Encoding.Unicode is UTF-16 little-endian. For example, with offset 10 and length 3
            // it reads the 6 bytes at 11 to 16, and offset becomes 10 + 6 + 1 = 17.
            result = Encoding.Unicode.GetString(data, offset + 1, length * 2);
            offset = offset + (length * 2 + 1);
        }
        else
        {
            // With the same offset 10 and length 3, it reads the 3 bytes at 11 to 13 as ASCII and
            // moves offset to 14. Bytes above 127 decode as '?'.
            result = Encoding.ASCII.GetString(data, offset + 1, length);
            offset = offset + (length + 1);
        }
        return result;
    }

    /// <summary>
    /// Removes an optional leading bracketed workbook part and an optional sheet part ending in
    /// '!', and returns the remaining reference text. It returns null when the bracket is not
    /// closed or the named sheet cannot be found. The formula must not be empty, because its first
    /// character is read straight away.
    /// </summary>
    internal static string StripSheetPrefix(string formula, SheetContext3 sheet)
    {
        int index = -1;
        if (formula[0] == '[')
        {
            // LastIndexOf is used, so everything up to the final ']' is dropped. For example,
            // "[Book1]Data!B2" becomes "Data!B2".
            index = formula.LastIndexOf(']');
            if (index == -1)
            {
                return null;
            }
            formula = formula.Substring(index + 1);
        }
        // The search for '!' runs on the text left after bracket removal. It also uses the last
        // occurrence, so a '!' inside a quoted sheet name before the final one stays part of the
        // name.
        index = formula.LastIndexOf('!');
        string sheetName = sheet.ᜮ();
        if (index == -1)
        {
            // Without '!' the text has no sheet part and is returned as it stands. If a bracket
            // part was present, it has already been removed.
            return formula;
        }
        // The sheet name is everything before the final '!'. In "Data!B2" that is "Data", with
        // index 4.
        sheetName = formula.Substring(0, index);
        // A quoted name loses its first and last characters, so "'My Sheet'!A1" gives "My Sheet".
        // This assumes the closing quote comes directly before the '!'.
        if (sheetName[0] == '\'')
        {
            sheetName = sheetName.Substring(1, sheetName.Length - 2);
        }
        // Resolves the name through sheet.ᜯ().ᜈ. A null result means no match, and the whole call
        // then fails with null, not a partial reference.
        sheet = sheet.ᜯ().ᜈ(sheetName);
        if (sheet == null)
        {
            return null;
        }
        // Only the text after '!' is returned. For "Data!B2" with a known sheet, the result is
        // "B2".
        formula = formula.Substring(index + 1);
        return formula;
    }

    /// <summary>
    /// Builds a reference string with '$' markers, starting with sheetName and the text from
    /// RecordTableEnumerator.b with key 11. It appends one endpoint and adds a second only when the
    /// range's two endpoints differ. sheetName is copied as given, so any quoting it needs must
    /// already be present.
    /// </summary>
    internal static string BuildAbsoluteRange(CellRange range, string sheetName)
    {
        const int key = 11;
        StringBuilder builder = new StringBuilder();
        builder.Append(sheetName).Append(RecordTableEnumerator.b("", key));
        builder.Append('$');
        // The first endpoint uses range.ᜂ formatted by DateConverter.ᜁ, then '$', then nwh
        // formatted by ValueConverter2.ᜅ.
        builder.Append(DateConverter.ᜁ(range.ᜂ));
        builder.Append('$');
        // nwh is shifted up by one before formatting, so a stored 0 is passed on as 1. The second
        // endpoint applies the same shift to ᜁ.
        builder.Append(ValueConverter2.ᜅ(range.nwh + 1));
        // When ᜂ equals ᜃ and nwh equals ᜁ, only the first endpoint is written. A difference in
        // either pair adds the second endpoint.
        if (range.ᜂ != range.ᜃ || range.nwh != range.ᜁ)
        {
            // Two more pieces of text from RecordTableEnumerator.b with the same key 11 separate
            // the two endpoints and come before the second endpoint's values.
            builder.Append(RecordTableEnumerator.b("", key)).Append(RecordTableEnumerator.b("", key));
            builder.Append(DateConverter.ᜁ(range.ᜃ));
            builder.Append('$');
            builder.Append(ValueConverter2.ᜅ(range.ᜁ + 1));
        }
        return builder.ToString();
    }

    /// <summary>
    /// Formats a CellValue3 using RecordTableEnumerator.b with key 5. It lists all 86 members that
    /// CreateFunctionIdLookup registers, Value85 included.
    /// </summary>
    internal static string FunctionIdToText(CellValue3 id)
    {
        const int key = 5;
        switch (id)
        {
            case CellValue3.ᜀ:
                return RecordTableEnumerator.b("", key);
            case CellValue3.ᜁ:
                return RecordTableEnumerator.b("", key);
            case CellValue3.ᜂ:
                return RecordTableEnumerator.b("", key);
            case CellValue3.ᜃ:
                return RecordTableEnumerator.b("", key);
            case CellValue3.ᜄ:
                return RecordTableEnumerator.b("", key);
            case CellValue3.ᜅ:
                return RecordTableEnumerator.b("", key);
            case CellValue3.ᜆ:
                return RecordTableEnumerator.b("", key);
            case CellValue3.ᜇ:
                return RecordTableEnumerator.b("", key);
            case CellValue3.ᜈ:
                return RecordTableEnumerator.b("", key);
            case CellValue3.ᜉ:
                return RecordTableEnumerator.b("", key);
            case CellValue3.ᜊ:
                return RecordTableEnumerator.b("", key);
            case CellValue3.ᜋ:
                return RecordTableEnumerator.b("", key);
            case CellValue3.ᜌ:
                return RecordTableEnumerator.b("", key);
            case CellValue3.ᜍ:
                return RecordTableEnumerator.b("", key);
            case CellValue3.ᜎ:
                return RecordTableEnumerator.b("", key);
            case CellValue3.ᜏ:
                return RecordTableEnumerator.b("", key);
            case CellValue3.ᜐ:
                return RecordTableEnumerator.b("", key);
            case CellValue3.ᜑ:
                return RecordTableEnumerator.b("", key);
            case CellValue3.Value18:
                return RecordTableEnumerator.b("", key);
            case CellValue3.Value19:
                return RecordTableEnumerator.b("", key);
            case CellValue3.Value20:
                return RecordTableEnumerator.b("", key);
            case CellValue3.Value21:
                return RecordTableEnumerator.b("", key);
            case CellValue3.Value22:
                return RecordTableEnumerator.b("", key);
            case CellValue3.Value23:
                return RecordTableEnumerator.b("", key);
            case CellValue3.Value24:
                return RecordTableEnumerator.b("", key);
            case CellValue3.Value25:
                return RecordTableEnumerator.b("", key);
            case CellValue3.Value26:
                return RecordTableEnumerator.b("", key);
            case CellValue3.Value27:
                return RecordTableEnumerator.b("", key);
            case CellValue3.Value28:
                return RecordTableEnumerator.b("", key);
            case CellValue3.Value29:
                return RecordTableEnumerator.b("", key);
            case CellValue3.Value30:
                return RecordTableEnumerator.b("", key);
            case CellValue3.ᜟ:
                return RecordTableEnumerator.b("", key);
            case CellValue3.ᜠ:
                return RecordTableEnumerator.b("", key);
            case CellValue3.ᜡ:
                return RecordTableEnumerator.b("", key);
            case CellValue3.ᜢ:
                return RecordTableEnumerator.b("", key);
            case CellValue3.ᜣ:
                return RecordTableEnumerator.b("", key);
            case CellValue3.ᜤ:
                return RecordTableEnumerator.b("", key);
            case CellValue3.ᜥ:
                return RecordTableEnumerator.b("", key);
            case CellValue3.ᜦ:
                return RecordTableEnumerator.b("", key);
            case CellValue3.ᜧ:
                return RecordTableEnumerator.b("", key);
            case CellValue3.ᜨ:
                return RecordTableEnumerator.b("", key);
            case CellValue3.ᜩ:
                return RecordTableEnumerator.b("", key);
            case CellValue3.ᜪ:
                return RecordTableEnumerator.b("", key);
            case CellValue3.ᜫ:
                return RecordTableEnumerator.b("", key);
            case CellValue3.ᜬ:
                return RecordTableEnumerator.b("", key);
            case CellValue3.ᜭ:
                return RecordTableEnumerator.b("", key);
            case CellValue3.ᜮ:
                return RecordTableEnumerator.b("", key);
            case CellValue3.ᜯ:
                return RecordTableEnumerator.b("", key);
            case CellValue3.ᜰ:
                return RecordTableEnumerator.b("", key);
            case CellValue3.ᜱ:
                return RecordTableEnumerator.b("", key);
            case CellValue3.Value50:
                return RecordTableEnumerator.b("", key);
            case CellValue3.Value51:
                return RecordTableEnumerator.b("", key);
            case CellValue3.Value52:
                return RecordTableEnumerator.b("", key);
            case CellValue3.Value53:
                return RecordTableEnumerator.b("", key);
            case CellValue3.Value54:
                return RecordTableEnumerator.b("", key);
            case CellValue3.Value55:
                return RecordTableEnumerator.b("", key);
            case CellValue3.Value56:
                return RecordTableEnumerator.b("", key);
            case CellValue3.Value57:
                return RecordTableEnumerator.b("", key);
            case CellValue3.Value58:
                return RecordTableEnumerator.b("", key);
            case CellValue3.Value59:
                return RecordTableEnumerator.b("", key);
            case CellValue3.Value60:
                return RecordTableEnumerator.b("", key);
            case CellValue3.Value61:
                return RecordTableEnumerator.b("", key);
            case CellValue3.Value62:
                return RecordTableEnumerator.b("", key);
            case CellValue3.Value63:
                return RecordTableEnumerator.b("", key);
            case CellValue3.ᝀ:
                return RecordTableEnumerator.b("", key);
            case CellValue3.ᝁ:
                return RecordTableEnumerator.b("", key);
            case CellValue3.ᝂ:
                return RecordTableEnumerator.b("", key);
            case CellValue3.ᝃ:
                return RecordTableEnumerator.b("", key);
            case CellValue3.ᝄ:
                return RecordTableEnumerator.b("", key);
            case CellValue3.ᝅ:
                return RecordTableEnumerator.b("", key);
            case CellValue3.ᝆ:
                return RecordTableEnumerator.b("", key);
            case CellValue3.ᝇ:
                return RecordTableEnumerator.b("", key);
            case CellValue3.ᝈ:
                return RecordTableEnumerator.b("", key);
            case CellValue3.ᝉ:
                return RecordTableEnumerator.b("", key);
            case CellValue3.ᝊ:
                return RecordTableEnumerator.b("", key);
            case CellValue3.ᝋ:
                return RecordTableEnumerator.b("", key);
            case CellValue3.ᝌ:
                return RecordTableEnumerator.b("", key);
            case CellValue3.ᝍ:
                return RecordTableEnumerator.b("", key);
            case CellValue3.ᝎ:
                return RecordTableEnumerator.b("", key);
            case CellValue3.ᝏ:
                return RecordTableEnumerator.b("", key);
            case CellValue3.ᝐ:
                return RecordTableEnumerator.b("", key);
            case CellValue3.ᝑ:
                return RecordTableEnumerator.b("", key);
            case CellValue3.Value82:
                return RecordTableEnumerator.b("", key);
            case CellValue3.Value83:
                return RecordTableEnumerator.b("", key);
            case CellValue3.Value84:
                return RecordTableEnumerator.b("", key);
            case CellValue3.Value85:
                return RecordTableEnumerator.b("", key);
        }
        // Unlike FunctionCodeToText, a value with no case still gets text from
        // RecordTableEnumerator.b with the same key, not an empty result.
        return RecordTableEnumerator.b("", key);
    }

    /// <summary>
    /// Resolves text to a CellValue3 through the cached dictionary, building it on first use. Null
    /// and unmatched text both give Value85.
    /// </summary>
    internal static CellValue3 ParseFunctionId(string text)
    {
        if (text == null)
        {
            // Value85 is also a real entry in the lookup, so a Value85 result cannot show whether
            // the text matched or was null or unknown.
            return CellValue3.Value85;
        }
        // Built lazily like the function-code table and kept in the static field for later calls.
        if (functionIdLookup == null)
        {
            functionIdLookup = CreateFunctionIdLookup();
        }
        CellValue3 id;
        // Matching uses the dictionary's default comparer, which is ordinal and case-sensitive.
        if (!functionIdLookup.TryGetValue(text, out id))
        {
            return CellValue3.Value85;
        }
        return id;
    }

    /// <summary>
    /// Builds the 86-entry text-to-CellValue3 table, with capacity set to the exact number of Add
    /// calls. A repeated text would make Add throw ArgumentException on the first ParseFunctionId
    /// call.
    /// </summary>
    private static Dictionary<string, CellValue3> CreateFunctionIdLookup()
    {
        // Key 10 is used here, while FunctionIdToText formats with key 5.
        const int key = 10;
        Dictionary<string, CellValue3> lookup = new Dictionary<string, CellValue3>(86);
        lookup.Add(RecordTableEnumerator.b("", key), CellValue3.ᜀ);
        lookup.Add(RecordTableEnumerator.b("", key), CellValue3.ᜁ);
        lookup.Add(RecordTableEnumerator.b("", key), CellValue3.ᜂ);
        lookup.Add(RecordTableEnumerator.b("", key), CellValue3.ᜃ);
        lookup.Add(RecordTableEnumerator.b("", key), CellValue3.ᜄ);
        lookup.Add(RecordTableEnumerator.b("", key), CellValue3.ᜅ);
        lookup.Add(RecordTableEnumerator.b("", key), CellValue3.ᜆ);
        lookup.Add(RecordTableEnumerator.b("", key), CellValue3.ᜇ);
        lookup.Add(RecordTableEnumerator.b("", key), CellValue3.ᜈ);
        lookup.Add(RecordTableEnumerator.b("", key), CellValue3.ᜉ);
        lookup.Add(RecordTableEnumerator.b("", key), CellValue3.ᜊ);
        lookup.Add(RecordTableEnumerator.b("", key), CellValue3.ᜋ);
        lookup.Add(RecordTableEnumerator.b("", key), CellValue3.ᜌ);
        lookup.Add(RecordTableEnumerator.b("", key), CellValue3.ᜍ);
        lookup.Add(RecordTableEnumerator.b("", key), CellValue3.ᜎ);
        lookup.Add(RecordTableEnumerator.b("", key), CellValue3.ᜏ);
        lookup.Add(RecordTableEnumerator.b("", key), CellValue3.ᜐ);
        lookup.Add(RecordTableEnumerator.b("", key), CellValue3.ᜑ);
        lookup.Add(RecordTableEnumerator.b("", key), CellValue3.Value18);
        lookup.Add(RecordTableEnumerator.b("", key), CellValue3.Value19);
        lookup.Add(RecordTableEnumerator.b("", key), CellValue3.Value20);
        lookup.Add(RecordTableEnumerator.b("", key), CellValue3.Value21);
        lookup.Add(RecordTableEnumerator.b("", key), CellValue3.Value22);
        lookup.Add(RecordTableEnumerator.b("", key), CellValue3.Value23);
        lookup.Add(RecordTableEnumerator.b("", key), CellValue3.Value24);
        lookup.Add(RecordTableEnumerator.b("", key), CellValue3.Value25);
        lookup.Add(RecordTableEnumerator.b("", key), CellValue3.Value26);
        lookup.Add(RecordTableEnumerator.b("", key), CellValue3.Value27);
        lookup.Add(RecordTableEnumerator.b("", key), CellValue3.Value28);
        lookup.Add(RecordTableEnumerator.b("", key), CellValue3.Value29);
        lookup.Add(RecordTableEnumerator.b("", key), CellValue3.Value30);
        lookup.Add(RecordTableEnumerator.b("", key), CellValue3.ᜟ);
        lookup.Add(RecordTableEnumerator.b("", key), CellValue3.ᜠ);
        lookup.Add(RecordTableEnumerator.b("", key), CellValue3.ᜡ);
        lookup.Add(RecordTableEnumerator.b("", key), CellValue3.ᜢ);
        lookup.Add(RecordTableEnumerator.b("", key), CellValue3.ᜣ);
        lookup.Add(RecordTableEnumerator.b("", key), CellValue3.ᜤ);
        lookup.Add(RecordTableEnumerator.b("", key), CellValue3.ᜥ);
        lookup.Add(RecordTableEnumerator.b("", key), CellValue3.ᜦ);
        lookup.Add(RecordTableEnumerator.b("", key), CellValue3.ᜧ);
        lookup.Add(RecordTableEnumerator.b("", key), CellValue3.ᜨ);
        lookup.Add(RecordTableEnumerator.b("", key), CellValue3.ᜩ);
        lookup.Add(RecordTableEnumerator.b("", key), CellValue3.ᜪ);
        lookup.Add(RecordTableEnumerator.b("", key), CellValue3.ᜫ);
        lookup.Add(RecordTableEnumerator.b("", key), CellValue3.ᜬ);
        lookup.Add(RecordTableEnumerator.b("", key), CellValue3.ᜭ);
        lookup.Add(RecordTableEnumerator.b("", key), CellValue3.ᜮ);
        lookup.Add(RecordTableEnumerator.b("", key), CellValue3.ᜯ);
        lookup.Add(RecordTableEnumerator.b("", key), CellValue3.ᜰ);
        lookup.Add(RecordTableEnumerator.b("", key), CellValue3.ᜱ);
        lookup.Add(RecordTableEnumerator.b("", key), CellValue3.Value50);
        lookup.Add(RecordTableEnumerator.b("", key), CellValue3.Value51);
        lookup.Add(RecordTableEnumerator.b("", key), CellValue3.Value52);
        lookup.Add(RecordTableEnumerator.b("", key), CellValue3.Value53);
        lookup.Add(RecordTableEnumerator.b("", key), CellValue3.Value54);
        lookup.Add(RecordTableEnumerator.b("", key), CellValue3.Value55);
        lookup.Add(RecordTableEnumerator.b("", key), CellValue3.Value56);
        lookup.Add(RecordTableEnumerator.b("", key), CellValue3.Value57);
        lookup.Add(RecordTableEnumerator.b("", key), CellValue3.Value58);
        lookup.Add(RecordTableEnumerator.b("", key), CellValue3.Value59);
        lookup.Add(RecordTableEnumerator.b("", key), CellValue3.Value60);
        lookup.Add(RecordTableEnumerator.b("", key), CellValue3.Value61);
        lookup.Add(RecordTableEnumerator.b("", key), CellValue3.Value62);
        lookup.Add(RecordTableEnumerator.b("", key), CellValue3.Value63);
        lookup.Add(RecordTableEnumerator.b("", key), CellValue3.ᝀ);
        lookup.Add(RecordTableEnumerator.b("", key), CellValue3.ᝁ);
        lookup.Add(RecordTableEnumerator.b("", key), CellValue3.ᝂ);
        lookup.Add(RecordTableEnumerator.b("", key), CellValue3.ᝃ);
        lookup.Add(RecordTableEnumerator.b("", key), CellValue3.ᝄ);
        lookup.Add(RecordTableEnumerator.b("", key), CellValue3.ᝅ);
        lookup.Add(RecordTableEnumerator.b("", key), CellValue3.ᝆ);
        lookup.Add(RecordTableEnumerator.b("", key), CellValue3.ᝇ);
        lookup.Add(RecordTableEnumerator.b("", key), CellValue3.ᝈ);
        lookup.Add(RecordTableEnumerator.b("", key), CellValue3.ᝉ);
        lookup.Add(RecordTableEnumerator.b("", key), CellValue3.ᝊ);
        lookup.Add(RecordTableEnumerator.b("", key), CellValue3.ᝋ);
        lookup.Add(RecordTableEnumerator.b("", key), CellValue3.ᝌ);
        lookup.Add(RecordTableEnumerator.b("", key), CellValue3.ᝍ);
        lookup.Add(RecordTableEnumerator.b("", key), CellValue3.ᝎ);
        lookup.Add(RecordTableEnumerator.b("", key), CellValue3.ᝏ);
        lookup.Add(RecordTableEnumerator.b("", key), CellValue3.ᝐ);
        lookup.Add(RecordTableEnumerator.b("", key), CellValue3.ᝑ);
        lookup.Add(RecordTableEnumerator.b("", key), CellValue3.Value82);
        lookup.Add(RecordTableEnumerator.b("", key), CellValue3.Value83);
        lookup.Add(RecordTableEnumerator.b("", key), CellValue3.Value84);
        // This last entry maps text to Value85, the same value ParseFunctionId returns as its
        // fallback.
        lookup.Add(RecordTableEnumerator.b("", key), CellValue3.Value85);
        return lookup;
    }
}
