/*
 * Converts between internal enum values and their text or numeric codes. Each Get method turns an
 * enum into a string or int, and the matching Parse method turns it back, throwing
 * FormulaException with ErrorCode3.InvalidValue when the text does not match. Strings come from
 * RecordTableEnumerator.b calls and are compared with ordinal, case-sensitive string equality.
 * ParseStyleFlag keeps its lookup dictionary in LookupTables.StyleFlagIndex, which it builds on
 * first use and reuses after that. ParseTrailingNumber stands apart: it pulls the digits off the
 * end of a string, and no method depends on another having been called first.
 */
using System.Collections.Generic;
using System.Text;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class CodeMapper {

	/// <summary>
	/// Groups styles into levels 3, 4 or 5. Style17 and Style19 fall in level 3 and Style18 in
	/// level 5, out of numeric order. Any value not listed keeps the initial 0.
	/// </summary>
	internal static int MapScanStateToLevel(BorderStyle3 A_0) {
		
        int result = 0;
        switch (A_0)
        {
            case BorderStyle3.Style0:
            case BorderStyle3.Style1:
            case BorderStyle3.Style2:
            case BorderStyle3.Style3:
            case BorderStyle3.Style4:
            case BorderStyle3.Style5:
            case BorderStyle3.Style6:
            case BorderStyle3.Style7:
            case BorderStyle3.Style17:
            case BorderStyle3.Style19:
                result = 3;
                break;
            case BorderStyle3.Style8:
            case BorderStyle3.Style9:
            case BorderStyle3.Style10:
            case BorderStyle3.Style11:
            case BorderStyle3.Style12:
                result = 4;
                break;
            case BorderStyle3.Style13:
            case BorderStyle3.Style14:
            case BorderStyle3.Style15:
            case BorderStyle3.Style16:
            case BorderStyle3.Style18:
                result = 5;
                break;
        }
        return result;
    
	}

	/// <summary>
	/// Returns the integer formed by the run of ASCII digits at the end of the string, or -1 when
	/// there is none. For example, "Row42" yields 42 and "42x" yields -1, because the scan meets
	/// the final 'x' before any digit. Null or empty input also yields -1.
	/// </summary>
	internal static int ParseTrailingNumber(string A_0) {
		int result = -1;
        
        if (A_0 != null)
        {
            if (A_0.Length == 0)
            {
                result = -1;
            }
            else
            {
                try
                {
                    bool flag = false;
                    StringBuilder stringBuilder = new StringBuilder(A_0.Length);
                    // Walking backwards and inserting each digit at index 0 rebuilds the digits in
                    // their original order. The loop ends at the first non-digit, so digits
                    // earlier in the string are ignored: "a1b2" keeps only "2".
                    for (int num = A_0.Length - 1; num >= 0; num--)
                    {
                        char c = A_0[num];
                        if (c < '0' || c > '9')
                        {
                            break;
                        }
                        // The flag records that at least one digit was seen, so a string ending in
                        // a non-digit never reaches the parse.
                        flag = true;
                        stringBuilder.Insert(0, c);
                    }
                    if (flag)
                    {
                        // Any exception raised while parsing is swallowed by the empty catch, so
                        // result stays -1.
                        result = ParseInvariantInt(stringBuilder.ToString());
                    }
                }
                catch
                {
                }
            }
        }
        return result;
    
	}

	/// <summary>
	/// Maps each of the four CacheSourceType values to its text. Any other value returns null,
	/// which ParseLabelKind rejects with a throw.
	/// </summary>
	internal static string GetLabelName(CacheSourceType A_0) {
		switch (A_0)
        {
            case CacheSourceType.Worksheet:
                return RecordTableEnumerator.b("", 3);
            case CacheSourceType.External:
                return RecordTableEnumerator.b("", 3);
            case CacheSourceType.Consolidation:
                return RecordTableEnumerator.b("", 3);
            case CacheSourceType.Scenario:
                return RecordTableEnumerator.b("", 3);
        }
        return null;
    
	}

	/// <summary>
	/// Inverse of GetLabelName. Comparisons run in order and the first equal one wins, so
	/// Consolidation is tested before External. Null or unmatched text throws FormulaException with
	/// InvalidValue rather than returning a default.
	/// </summary>
	internal static CacheSourceType ParseLabelKind(string A_0) {
		string text;
        // Assigning to text and testing for null in one expression lets null input skip every
        // comparison and go straight to the throw.
        if ((text = A_0) != null)
        {
            if (text == RecordTableEnumerator.b("", 7))
            {
                return CacheSourceType.Worksheet;
            }
            if (text == RecordTableEnumerator.b("", 7))
            {
                return CacheSourceType.Consolidation;
            }
            if (text == RecordTableEnumerator.b("", 7))
            {
                return CacheSourceType.External;
            }
            if (text == RecordTableEnumerator.b("", 7))
            {
                return CacheSourceType.Scenario;
            }
        }
        throw new FormulaException(ErrorCode3.InvalidValue, RecordTableEnumerator.b("", 7));
    
	}

	/// <summary>
	/// Kind2 through Kind21 map to consecutive codes 4096 through 4115, one step per kind. Kind0,
	/// Kind1 and any unlisted value all give 4117, and 4116 is never produced.
	/// </summary>
	internal static int GetControlCode(ChartKind A_0) {
		switch (A_0)
        {
            case ChartKind.Kind0:
                return 4117;
            case ChartKind.Kind1:
                return 4117;
            case ChartKind.Kind2:
                return 4096;
            case ChartKind.Kind3:
                return 4097;
            case ChartKind.Kind4:
                return 4098;
            case ChartKind.Kind5:
                return 4099;
            case ChartKind.Kind6:
                return 4100;
            case ChartKind.Kind7:
                return 4101;
            case ChartKind.Kind8:
                return 4102;
            case ChartKind.Kind9:
                return 4103;
            case ChartKind.Kind10:
                return 4104;
            case ChartKind.Kind11:
                return 4105;
            case ChartKind.Kind12:
                return 4106;
            case ChartKind.Kind13:
                return 4107;
            case ChartKind.Kind14:
                return 4108;
            case ChartKind.Kind15:
                return 4109;
            case ChartKind.Kind16:
                return 4110;
            case ChartKind.Kind17:
                return 4111;
            case ChartKind.Kind18:
                return 4112;
            case ChartKind.Kind19:
                return 4113;
            case ChartKind.Kind20:
                return 4114;
            case ChartKind.Kind21:
                return 4115;
        }
        return 4117;
    
	}

	/// <summary>
	/// Reverses GetControlCode for 4096 to 4115, so 4100 gives Kind6. Every other value, including
	/// 4116 and 4117, falls to Kind0, so a Kind1 encoded by GetControlCode reads back as Kind0.
	/// </summary>
	internal static ChartKind GetControlKind(int A_0) {
		switch (A_0)
        {
            case 4096:
                return ChartKind.Kind2;
            case 4097:
                return ChartKind.Kind3;
            case 4098:
                return ChartKind.Kind4;
            case 4099:
                return ChartKind.Kind5;
            case 4100:
                return ChartKind.Kind6;
            case 4101:
                return ChartKind.Kind7;
            case 4102:
                return ChartKind.Kind8;
            case 4103:
                return ChartKind.Kind9;
            case 4104:
                return ChartKind.Kind10;
            case 4105:
                return ChartKind.Kind11;
            case 4106:
                return ChartKind.Kind12;
            case 4107:
                return ChartKind.Kind13;
            case 4108:
                return ChartKind.Kind14;
            case 4109:
                return ChartKind.Kind15;
            case 4110:
                return ChartKind.Kind16;
            case 4111:
                return ChartKind.Kind17;
            case 4112:
                return ChartKind.Kind18;
            case 4113:
                return ChartKind.Kind19;
            case 4114:
                return ChartKind.Kind20;
            case 4115:
                return ChartKind.Kind21;
            default:
                return ChartKind.Kind0;
        }
    
	}

	/// <summary>
	/// Only Flag1, Flag2, Flag4 and Flag8 have names. A combined value such as Flag1 | Flag2
	/// matches no case and returns null, as does any other value.
	/// </summary>
	internal static string GetItemName(FlagSet A_0) {
		switch (A_0)
        {
            case FlagSet.Flag1:
                return RecordTableEnumerator.b("", 18);
            case FlagSet.Flag2:
                return RecordTableEnumerator.b("", 18);
            case FlagSet.Flag4:
                return RecordTableEnumerator.b("", 18);
            case FlagSet.Flag8:
                return RecordTableEnumerator.b("", 18);
            default:
                return null;
        }
    
	}

	/// <summary>
	/// Tests candidates in the order Flag4, Flag1, Flag2, Flag8 and returns the first match. Null
	/// or unmatched text throws FormulaException with InvalidValue.
	/// </summary>
	internal static FlagSet ParseItemKind(string A_0) {
		string text;
        if ((text = A_0) != null)
        {
            if (text == RecordTableEnumerator.b("", 10))
            {
                return FlagSet.Flag4;
            }
            if (text == RecordTableEnumerator.b("", 10))
            {
                return FlagSet.Flag1;
            }
            if (text == RecordTableEnumerator.b("", 10))
            {
                return FlagSet.Flag2;
            }
            if (text == RecordTableEnumerator.b("", 10))
            {
                return FlagSet.Flag8;
            }
        }
        throw new FormulaException(ErrorCode3.InvalidValue, RecordTableEnumerator.b("", 10));
    
	}

	/// <summary>
	/// Names twelve values, Flag1 through Flag2048 in powers of two. Anything else, including a
	/// combination of flags, returns null.
	/// </summary>
	internal static string GetStyleFlagName(FlagBits A_0) {
		switch (A_0)
        {
            case FlagBits.Flag1:
                return RecordTableEnumerator.b("", 14);
            case FlagBits.Flag2:
                return RecordTableEnumerator.b("", 14);
            case FlagBits.Flag4:
                return RecordTableEnumerator.b("", 14);
            case FlagBits.Flag8:
                return RecordTableEnumerator.b("", 14);
            case FlagBits.Flag16:
                return RecordTableEnumerator.b("", 14);
            case FlagBits.Flag32:
                return RecordTableEnumerator.b("", 14);
            case FlagBits.Flag64:
                return RecordTableEnumerator.b("", 14);
            case FlagBits.Flag128:
                return RecordTableEnumerator.b("", 14);
            case FlagBits.Flag256:
                return RecordTableEnumerator.b("", 14);
            case FlagBits.Flag512:
                return RecordTableEnumerator.b("", 14);
            case FlagBits.Flag1024:
                return RecordTableEnumerator.b("", 14);
            case FlagBits.Flag2048:
                return RecordTableEnumerator.b("", 14);
            default:
                return null;
        }
    
	}

	/// <summary>
	/// Text is looked up in a shared dictionary that gives an index from 0 to 14, and the index is
	/// then mapped to a flag. Indices 11 to 14 all map to Flag1, so several strings parse to the
	/// same flag, while GetStyleFlagName gives Flag1 only one name.
	/// </summary>
	internal static FlagBits ParseStyleFlag(string A_0) {
		if (A_0 != null)
        {
            // The table is built only on the first call with non-null text and is stored in
            // LookupTables.StyleFlagIndex, so later calls reuse it. The capacity of 15 equals the
            // number of entries added.
            if (LookupTables.StyleFlagIndex == null)
            {
                Dictionary<string, int> dictionary = new Dictionary<string, int>(15);
                dictionary.Add(RecordTableEnumerator.b("", 11), 0);
                dictionary.Add(RecordTableEnumerator.b("", 11), 1);
                dictionary.Add(RecordTableEnumerator.b("", 11), 2);
                dictionary.Add(RecordTableEnumerator.b("", 11), 3);
                dictionary.Add(RecordTableEnumerator.b("", 11), 4);
                dictionary.Add(RecordTableEnumerator.b("", 11), 5);
                dictionary.Add(RecordTableEnumerator.b("", 11), 6);
                dictionary.Add(RecordTableEnumerator.b("", 11), 7);
                dictionary.Add(RecordTableEnumerator.b("", 11), 8);
                dictionary.Add(RecordTableEnumerator.b("", 11), 9);
                dictionary.Add(RecordTableEnumerator.b("", 11), 10);
                dictionary.Add(RecordTableEnumerator.b("", 11), 11);
                dictionary.Add(RecordTableEnumerator.b("", 11), 12);
                dictionary.Add(RecordTableEnumerator.b("", 11), 13);
                dictionary.Add(RecordTableEnumerator.b("", 11), 14);
                LookupTables.StyleFlagIndex = dictionary;
            }
            int num;
            // TryGetValue avoids an exception for unknown text. A miss falls through to the throw
            // at the end, as does null input.
            if (LookupTables.StyleFlagIndex.TryGetValue(A_0, out num))
            {
                // The indices do not follow the bit order of FlagBits: index 0 gives Flag8, index
                // 1 gives Flag4 and index 8 gives Flag2.
                switch (num)
                {
                    case 0:
                        return FlagBits.Flag8;
                    case 1:
                        return FlagBits.Flag4;
                    case 2:
                        return FlagBits.Flag128;
                    case 3:
                        return FlagBits.Flag16;
                    case 4:
                        return FlagBits.Flag32;
                    case 5:
                        return FlagBits.Flag64;
                    case 6:
                        return FlagBits.Flag256;
                    case 7:
                        return FlagBits.Flag512;
                    case 8:
                        return FlagBits.Flag2;
                    case 9:
                        return FlagBits.Flag1024;
                    case 10:
                        return FlagBits.Flag2048;
                    case 11:
                    case 12:
                    case 13:
                    case 14:
                        return FlagBits.Flag1;
                }
            }
        }
        // Reached for null text, or for text that is not in the table.
        throw new FormulaException(ErrorCode3.InvalidValue, RecordTableEnumerator.b("", 11));
    
	}

	/// <summary>
	/// Kind1 through Kind10 each have a branch. Kind0 shares the default branch with any unlisted
	/// value, so this method, unlike the other name getters, has no branch that returns null.
	/// </summary>
	internal static string GetValueKindName(CodeKind A_0) {
		switch (A_0)
        {
            case CodeKind.Kind1:
                return RecordTableEnumerator.b("", 17);
            case CodeKind.Kind2:
                return RecordTableEnumerator.b("", 17);
            case CodeKind.Kind3:
                return RecordTableEnumerator.b("", 17);
            case CodeKind.Kind4:
                return RecordTableEnumerator.b("", 17);
            case CodeKind.Kind5:
                return RecordTableEnumerator.b("", 17);
            case CodeKind.Kind6:
                return RecordTableEnumerator.b("", 17);
            case CodeKind.Kind7:
                return RecordTableEnumerator.b("", 17);
            case CodeKind.Kind8:
                return RecordTableEnumerator.b("", 17);
            case CodeKind.Kind9:
                return RecordTableEnumerator.b("", 17);
            case CodeKind.Kind10:
                return RecordTableEnumerator.b("", 17);
            case CodeKind.Kind0:
            default:
                return RecordTableEnumerator.b("", 17);
        }
    
	}
}
