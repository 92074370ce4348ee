internal partial class CodeMapper {
	/// <summary>
	/// Turns a text token into an Alignment5 by comparing it in turn against three strings from
	/// RecordTableEnumerator.b. The first match wins, so the order of the checks decides the
	/// result. Both null and unmatched input throw FormulaException with error code 6 rather than
	/// returning a default value.
	/// </summary>
	internal static Alignment5 ParseResultKind(string value) {
		string text = value;
		if (text == null) {
			throw new FormulaException((ErrorCode3)6, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3));
		}
		// The check order does not follow the enum's order: the first match returns 1, the second
		// returns 2, and the third returns 0.
		if (text == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3)) {
			return (Alignment5)1;
		}
		if (text == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3)) {
			return (Alignment5)2;
		}
		if (text == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3)) {
			return (Alignment5)0;
		}
		throw new FormulaException((ErrorCode3)6, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3));
	}

	/// <summary>
	/// Works the other way from ParseChartType: each AsyncMode value from 0 to 5 gives its own
	/// string. Any other value, such as (AsyncMode)6 produced by a cast, throws FormulaException
	/// code 6.
	/// </summary>
	internal static string FormatChartType(AsyncMode value) {
		switch (value) {
		case (AsyncMode)0:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11);
		case (AsyncMode)1:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11);
		case (AsyncMode)2:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11);
		case (AsyncMode)3:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11);
		case (AsyncMode)4:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11);
		case (AsyncMode)5:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11);
		}
		throw new FormulaException((ErrorCode3)6, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11));
	}

	internal static AsyncMode ParseChartType(string value) {
		string text = value;
		// Null is rejected before the dictionary lookup because Dictionary.TryGetValue throws
		// ArgumentNullException for a null key. Doing it here means callers see a FormulaException
		// instead.
		if (text == null) {
			throw new FormulaException((ErrorCode3)6, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9));
		}
		// The lookup table is built once, on the first call, and kept in LookupTables.bbgr. It
		// maps six strings to slot indices 0 to 5. Dictionary.Add throws on a duplicate key, so
		// these six strings must be distinct.
		if (LookupTables.bbgr == null) {
			System.Collections.Generic.Dictionary<string, int> dictionary = new System.Collections.Generic.Dictionary<string, int>(6);
			dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9), 0);
			dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9), 1);
			dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9), 2);
			dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9), 3);
			dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9), 4);
			dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9), 5);
			LookupTables.bbgr = dictionary;
		}
		int index;
		if (LookupTables.bbgr.TryGetValue(text, out index)) {
			// Slots 0 and 1 are swapped when turned into AsyncMode 1 and 0. Slots 2 to 5 pass
			// straight through, so slot 3 returns (AsyncMode)3.
			switch (index) {
			case 0:
				return (AsyncMode)1;
			case 1:
				return (AsyncMode)0;
			case 2:
				return (AsyncMode)2;
			case 3:
				return (AsyncMode)3;
			case 4:
				return (AsyncMode)4;
			case 5:
				return (AsyncMode)5;
			}
		}
		// This throw is reached whenever the text is not a key in the table.
		throw new FormulaException((ErrorCode3)6, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9));
	}

	/// <summary>
	/// Only CellKind2 values 0, 1 and 3 can be formatted, and ParseOrientation2 likewise never
	/// returns 2. A value of 2, or any other value, throws FormulaException code 6.
	/// </summary>
	internal static string FormatOrientation(CellKind2 value) {
		switch (value) {
		case (CellKind2)0:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6);
		case (CellKind2)1:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6);
		case (CellKind2)3:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6);
		}
		throw new FormulaException((ErrorCode3)6, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6));
	}

	/// <summary>
	/// Reverses FormatOrientation using three ordered string comparisons that return 0, 1 and 3.
	/// Null and unmatched text both throw FormulaException code 6.
	/// </summary>
	internal static CellKind2 ParseOrientation2(string value) {
		string text = value;
		if (text == null) {
			throw new FormulaException((ErrorCode3)6, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13));
		}
		if (text == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13)) {
			return (CellKind2)0;
		}
		if (text == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13)) {
			return (CellKind2)1;
		}
		if (text == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13)) {
			return (CellKind2)3;
		}
		throw new FormulaException((ErrorCode3)6, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13));
	}

	/// <summary>
	/// Each FlagKind value from 0 to 4 maps to one string. Values outside that range throw
	/// FormulaException code 6.
	/// </summary>
	internal static string FormatPosition(FlagKind value) {
		switch (value) {
		case (FlagKind)0:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19);
		case (FlagKind)1:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19);
		case (FlagKind)2:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19);
		case (FlagKind)3:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19);
		case (FlagKind)4:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19);
		}
		throw new FormulaException((ErrorCode3)6, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19));
	}

	/// <summary>
	/// Runs five ordered comparisons: the first four matches return FlagKind 1 to 4, and the fifth
	/// returns 0. Null and unmatched text throw FormulaException code 6.
	/// </summary>
	internal static FlagKind ParsePosition(string value) {
		string text = value;
		if (text == null) {
			throw new FormulaException((ErrorCode3)6, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6));
		}
		if (text == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6)) {
			return (FlagKind)1;
		}
		if (text == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6)) {
			return (FlagKind)2;
		}
		if (text == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6)) {
			return (FlagKind)3;
		}
		if (text == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6)) {
			return (FlagKind)4;
		}
		if (text == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6)) {
			return (FlagKind)0;
		}
		throw new FormulaException((ErrorCode3)6, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6));
	}

	/// <summary>
	/// Each Delimiter value from 0 to 5 maps to a string. ParseDelimiter below has no branch that
	/// returns 0, so the string for 0 is not parsed back to 0.
	/// </summary>
	internal static string FormatDelimiter(Delimiter value) {
		switch (value) {
		case (Delimiter)0:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4);
		case (Delimiter)1:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4);
		case (Delimiter)2:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4);
		case (Delimiter)3:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4);
		case (Delimiter)4:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4);
		case (Delimiter)5:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4);
		}
		throw new FormulaException((ErrorCode3)6, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4));
	}

	/// <summary>
	/// Unlike the other parsers, this one tests whether the value contains each search string using
	/// IndexOf, not exact equality, and it never throws on unmatched text. Because the first search
	/// that hits decides the result, a value containing both the first and the fourth search
	/// strings returns Delimiter 2. The value must not be null, since IndexOf is called on it
	/// directly.
	/// </summary>
	internal static Delimiter ParseDelimiter(string value) {
		if (value.IndexOf(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0)) != -1) {
			return (Delimiter)2;
		}
		if (value.IndexOf(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0)) != -1) {
			return (Delimiter)4;
		}
		if (value.IndexOf(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0)) != -1) {
			return (Delimiter)3;
		}
		if (value.IndexOf(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0)) != -1) {
			return (Delimiter)1;
		}
		if (value.IndexOf(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0)) != -1) {
			return (Delimiter)5;
		}
		// When none of the searches hits, the result is the same as the first branch's, Delimiter
		// 2.
		return (Delimiter)2;
	}

	/// <summary>
	/// Sorts RecordKind2 values into seven groups, and each group writes its own pair of strings
	/// into the two out parameters. Both out parameters are set before every return. Any kind
	/// outside all the groups throws FormulaException code 6, so callers cannot rely on default out
	/// values.
	/// </summary>
	internal static void GetNameParts(RecordKind2 kind, out string firstPart, out string secondPart) {
		switch (kind) {
		// Every listed kind falls through to the shared assignment below it. For example, kind 23
		// takes the same pair of strings as kind 16.
		case (RecordKind2)16:
		case (RecordKind2)20:
		case (RecordKind2)23:
		case (RecordKind2)30:
		case (RecordKind2)52:
			firstPart = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6);
			secondPart = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6);
			return;
		case (RecordKind2)8:
		case (RecordKind2)11:
		case (RecordKind2)26:
		case (RecordKind2)33:
		case (RecordKind2)55:
			firstPart = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6);
			secondPart = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6);
			return;
		// This group has four kinds while each of the other six has five. Adding a kind to a group
		// only requires another case label here.
		case (RecordKind2)17:
		case (RecordKind2)27:
		case (RecordKind2)34:
		case (RecordKind2)56:
			firstPart = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6);
			secondPart = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6);
			return;
		case (RecordKind2)15:
		case (RecordKind2)19:
		case (RecordKind2)22:
		case (RecordKind2)29:
		case (RecordKind2)51:
			firstPart = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6);
			secondPart = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6);
			return;
		case (RecordKind2)7:
		case (RecordKind2)10:
		case (RecordKind2)25:
		case (RecordKind2)32:
		case (RecordKind2)54:
			firstPart = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6);
			secondPart = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6);
			return;
		case (RecordKind2)14:
		case (RecordKind2)18:
		case (RecordKind2)21:
		case (RecordKind2)28:
		case (RecordKind2)50:
			firstPart = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6);
			secondPart = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6);
			return;
		case (RecordKind2)6:
		case (RecordKind2)9:
		case (RecordKind2)24:
		case (RecordKind2)31:
		case (RecordKind2)53:
			firstPart = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6);
			secondPart = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6);
			return;
		}
		// Any kind not listed in a group ends here, including gaps in the ranges such as 12, 13
		// and 35 to 49.
		throw new FormulaException((ErrorCode3)6, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6));
	}
}
