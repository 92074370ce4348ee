/*
 * Converts between names held as strings and the enums CellDataType4, LineStyle3 and BlockKind,
 * and between keyword strings and the integer indices 0 to 11. Every string compared or returned
 * comes from RecordTableEnumerator.b. ParseFunction and ParseOperator2 share state: on first use
 * they build their lookup tables and store them in LookupTables.FunctionNames and
 * LookupTables.OperatorNames, and later calls reuse those tables. FormatNormalized passes the
 * result of FormatIndex through NormalizeName, so changing either one changes its output.
 */
using System.Collections.Generic;

internal partial class CodeTranslator {
	/// <summary>
	/// Maps each of the fifteen named CellDataType4 members to its own string with an exhaustive
	/// switch, so adding an enum member requires a new case here.
	/// </summary>
	internal static string ToFunctionName(CellDataType4 A_0) {
		switch (A_0) {
		case CellDataType4.flag:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("編", 15);
		case CellDataType4.kIgnore:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("編", 15);
		case CellDataType4.integer:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("編", 15);
		case CellDataType4.any:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("編", 15);
		case CellDataType4.none:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("編", 15);
		case CellDataType4.safeArray:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("編", 15);
		case CellDataType4.owner:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("編", 15);
		case CellDataType4.danger:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("編", 15);
		case CellDataType4.nothing:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("編", 15);
		case CellDataType4.released:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("編", 15);
		case CellDataType4.input:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("編", 15);
		case CellDataType4.text:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("編", 15);
		case CellDataType4.date:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("編", 15);
		case CellDataType4.block:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("編", 15);
		case CellDataType4.method:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("編", 15);
		// Any CellDataType4 value not listed above, such as a value cast from an out-of-range
		// integer, falls through to this separate string instead of throwing.
		default:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("编", 15);
		}
	}

	/// <summary>
	/// Turns a function name into a CellDataType4. The name is looked up in a dictionary that maps
	/// it to an index from 0 to 14, and that index is then mapped to an enum member. The index
	/// order does not follow the case order in ToFunctionName.
	/// </summary>
	internal static CellDataType4 ParseFunction(string A_0) {
		int num3 = 1;
		// A null name fails the same way as an unknown one, with an UnknownFunction
		// FormulaException, because a null key cannot be passed to TryGetValue.
		if (A_0 == null) {
			throw new FormulaException(ErrorCode3.UnknownFunction, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("缏", num3));
		}
		// The table is built only while LookupTables.FunctionNames is null, so the entries below
		// are added once and then shared by every later call.
		if (LookupTables.FunctionNames == null) {
			// The capacity of 15 equals the number of entries added, so the dictionary is sized
			// for the full table from the start.
			Dictionary<string, int> dictionary = new Dictionary<string, int>(15);
			dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("沏", num3), 0);
			dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("沏", num3), 1);
			dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("沏", num3), 2);
			dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("沏", num3), 3);
			dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("沏", num3), 4);
			dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("沏", num3), 5);
			dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("沏", num3), 6);
			dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("沏", num3), 7);
			dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("沏", num3), 8);
			dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("沏", num3), 9);
			dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("沏", num3), 10);
			dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("沏", num3), 11);
			dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("沏", num3), 12);
			dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("沏", num3), 13);
			dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("沏", num3), 14);
			// The field is assigned only after all entries have been added, so a reader that finds
			// it non-null sees the complete table.
			LookupTables.FunctionNames = dictionary;
		}
		int num2;
		// The stored index selects the enum member. For example, a name stored with 4 yields
		// CellDataType4.integer and one stored with 14 yields CellDataType4.date. Keys are matched
		// with the dictionary's default ordinal, case-sensitive comparer.
		if (LookupTables.FunctionNames.TryGetValue(A_0, out num2)) {
			switch (num2) {
			case 0:
				return CellDataType4.kIgnore;
			case 1:
				return CellDataType4.nothing;
			case 2:
				return CellDataType4.flag;
			case 3:
				return CellDataType4.any;
			case 4:
				return CellDataType4.integer;
			case 5:
				return CellDataType4.owner;
			case 6:
				return CellDataType4.safeArray;
			case 7:
				return CellDataType4.danger;
			case 8:
				return CellDataType4.none;
			case 9:
				return CellDataType4.released;
			case 10:
				return CellDataType4.input;
			case 11:
				return CellDataType4.text;
			case 12:
				return CellDataType4.block;
			case 13:
				return CellDataType4.method;
			case 14:
				return CellDataType4.date;
			}
		}
		// This point is reached when the name is not in the table, or when its stored index has no
		// case in the switch.
		throw new FormulaException(ErrorCode3.UnknownFunction, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("缏", num3));
	}

	/// <summary>
	/// Maps a LineStyle3 to a string. jsEnum, jsPrototype, jsImplements and any unlisted value
	/// return null, so callers must handle a null result.
	/// </summary>
	internal static string ToOperatorName(LineStyle3 A_0) {
		switch (A_0) {
		case LineStyle3.output:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("編", 17);
		case LineStyle3.comment:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("編", 17);
		case LineStyle3.jsEnum:
			return null;
		case LineStyle3.jsArray:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("編", 17);
		case LineStyle3.jsPrototype:
			return null;
		case LineStyle3.jsImplements:
			return null;
		case LineStyle3.jsInherits:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("編", 17);
		case LineStyle3.jsDefault:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("編", 17);
		case LineStyle3.jsReturns:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("編", 17);
		case LineStyle3.jsRenameProperty:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("編", 17);
		default:
			return null;
		}
	}

	/// <summary>
	/// Parses an operator name with a lazily built seven-entry table stored in
	/// LookupTables.OperatorNames. Unlike ParseFunction, it never throws for a bad name. Null and
	/// unknown input both yield LineStyle3.jsImplements.
	/// </summary>
	internal static LineStyle3 ParseOperator2(string A_0) {
		if (A_0 == null) {
			return LineStyle3.jsImplements;
		}
		// The table is built once and reused, as in ParseFunction. Its capacity of 7 matches the
		// seven indices that are added.
		if (LookupTables.OperatorNames == null) {
			Dictionary<string, int> dictionary = new Dictionary<string, int>(7);
			dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("ズ", 17), 0);
			dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("ズ", 17), 1);
			dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("ズ", 17), 2);
			dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("ズ", 17), 3);
			dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("ズ", 17), 4);
			dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("ズ", 17), 5);
			dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("ズ", 17), 6);
			LookupTables.OperatorNames = dictionary;
		}
		int num2;
		if (LookupTables.OperatorNames.TryGetValue(A_0, out num2)) {
			switch (num2) {
			case 0:
				return LineStyle3.jsDefault;
			case 1:
				return LineStyle3.comment;
			case 2:
				return LineStyle3.jsReturns;
			case 3:
				return LineStyle3.jsInherits;
			case 4:
				return LineStyle3.jsArray;
			case 5:
				return LineStyle3.jsRenameProperty;
			case 6:
				return LineStyle3.output;
			}
		}
		// jsImplements is the fallback value, and it is also one of the members for which
		// ToOperatorName returns null.
		return LineStyle3.jsImplements;
	}

	/// <summary>
	/// Returns the index of the first matching keyword, tested in order with ordinal string.Equals.
	/// A null argument throws NullReferenceException because Equals is called on it. Input that
	/// matches nothing returns 11.
	/// </summary>
	internal static int IndexOfKeyword(string A_0) {
		// Indices 0 to 3 each accept either of two strings. Indices 4 to 10 below accept one
		// string each.
		if (A_0.Equals(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("璒", 19)) || A_0.Equals(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("璒", 19))) {
			return 0;
		}
		if (A_0.Equals(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("璒", 19)) || A_0.Equals(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("璒", 19))) {
			return 1;
		}
		if (A_0.Equals(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("璒", 19)) || A_0.Equals(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("璒", 19))) {
			return 2;
		}
		if (A_0.Equals(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("璒", 19)) || A_0.Equals(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("璒", 19))) {
			return 3;
		}
		if (A_0.Equals(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("璒", 19))) {
			return 4;
		}
		if (A_0.Equals(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("璒", 19))) {
			return 5;
		}
		if (A_0.Equals(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("璒", 19))) {
			return 6;
		}
		if (A_0.Equals(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("璒", 19))) {
			return 7;
		}
		if (A_0.Equals(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("璒", 19))) {
			return 8;
		}
		if (A_0.Equals(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("璒", 19))) {
			return 9;
		}
		if (A_0.Equals(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("璒", 19))) {
			return 10;
		}
		// 11 is the result for any unrecognised string. FormatIndex has its own case for 11.
		return 11;
	}

	/// <summary>
	/// Maps an index from 0 to 11 to a string. Any other value, such as -1 or 12, takes the default
	/// branch.
	/// </summary>
	internal static string FormatIndex(int A_0) {
		switch (A_0) {
		case 0:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("関", 7);
		case 1:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("関", 7);
		case 2:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("関", 7);
		case 3:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("関", 7);
		case 4:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("関", 7);
		case 5:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("関", 7);
		case 6:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("関", 7);
		case 7:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("関", 7);
		case 8:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("関", 7);
		case 9:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("関", 7);
		case 10:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("関", 7);
		case 11:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("関", 7);
		// This branch covers negative values and values above 11, so it is the only result for
		// those inputs.
		default:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("関", 7);
		}
	}

	/// <summary>
	/// The result of FormatIndex is passed on to NormalizeName, so FormatNormalized(n) equals
	/// NormalizeName(FormatIndex(n)) for every n.
	/// </summary>
	internal static string FormatNormalized(int A_0) {
		return CodeTranslator.NormalizeName(CodeTranslator.FormatIndex(A_0));
	}

	/// <summary>
	/// Replaces up to four specific strings with their counterparts, using ordinal == comparison.
	/// The first match wins, so the order of the checks matters if two of the compared strings are
	/// equal.
	/// </summary>
	internal static string NormalizeName(string A_0) {
		if (A_0 == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("関", 16)) {
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("関", 16);
		}
		if (A_0 == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("関", 16)) {
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("関", 16);
		}
		if (A_0 == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("関", 16)) {
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("関", 16);
		}
		if (A_0 == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("関", 16)) {
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("関", 16);
		}
		// Any other input, null included, is returned as it was passed in.
		return A_0;
	}

	/// <summary>
	/// Parses a separator name into a BlockKind. The three checks run in order and the first match
	/// wins. Null or unmatched input gives kIndeterminate.
	/// </summary>
	internal static BlockKind ParseSeparator2(string A_0) {
		string str;
		if ((str = A_0) == null) {
			return BlockKind.kIndeterminate;
		}
		if (str == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("編", 16)) {
			return BlockKind.kInherit;
		}
		if (str == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("編", 16)) {
			return BlockKind.kOn;
		}
		if (str == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("編", 16)) {
			return BlockKind.kOff;
		}
		// kIndeterminate is also the result for null, so callers cannot tell a null input from an
		// unknown name.
		return BlockKind.kIndeterminate;
	}

	/// <summary>
	/// Turns a BlockKind into its string. This is the reverse direction of ParseSeparator2.
	/// </summary>
	internal static string ToSeparatorName(BlockKind A_0) {
		switch (A_0) {
		case BlockKind.kOff:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("編", 6);
		case BlockKind.kOn:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("編", 6);
		case BlockKind.kInherit:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("編", 6);
		// kIndeterminate and any unlisted value share this default string.
		default:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("編", 6);
		}
	}
}
