/*
 * Converts text tokens to the spreadsheet core's internal enum values and back, and builds image
 * file names. The table-based parsers build a shared string-to-index dictionary in LookupTables on
 * first use, look the text up, and then map that index through a switch to an enum value. The
 * smaller parsers test the text against decoded strings one at a time, and the formatters map an
 * enum value back to a decoded string. Unknown input or an unsupported value raises a
 * FormulaException with error code 6.
 */
using System.Collections.Generic;
using System.Drawing.Imaging;
using System.Xml;
using MellaRio.Core.Spreadsheet.Collections;
#pragma warning disable

internal partial class CodeConverter
{
	/// <summary>
	/// The match is exact and case-sensitive because the dictionary uses the default string
	/// comparer. For example, "twips" gives index 10 and then CellDataType 0, and "picas" gives
	/// index 6 and then CellDataType 2. Null text throws before the table is touched.
	/// </summary>
	internal static CellDataType ParseCellDataType(string text)
	{
		int key = 19;
		int value;
		if (text == null)
		{
			throw new FormulaException((ErrorCode)6, RecordTableEnumerator.Decode("y_n$\u020e\u0270\u02b2\u02b4϶\u02b9н\u02b3\u02e9ԫ", key));
		}
		// The table is created once, on the first call that finds it null, and later calls reuse
		// it. The shared field is assigned only after all 14 entries have been added.
		if (LookupTables.CellDataTypeMap == null)
		{
			Dictionary<string, int> dictionary = new Dictionary<string, int>(14);
			dictionary.Add("centimeters", 0);
			dictionary.Add("inches", 1);
			dictionary.Add("pixels", 2);
			dictionary.Add("document", 3);
			dictionary.Add("points", 4);
			dictionary.Add("millimeters", 5);
			dictionary.Add("picas", 6);
			dictionary.Add("millicenters", 7);
			dictionary.Add("microinches", 8);
			dictionary.Add("hairlines", 9);
			dictionary.Add("twips", 10);
			dictionary.Add("chars", 11);
			dictionary.Add("quarters", 12);
			dictionary.Add("characters", 13);
			LookupTables.CellDataTypeMap = dictionary;
		}
		if (!LookupTables.CellDataTypeMap.TryGetValue(text, out value))
		{
			throw new FormulaException((ErrorCode)6, RecordTableEnumerator.Decode("y_n$\u020e\u0270\u02b2\u02b4϶\u02b9н\u02b3\u02e9ԫ", key));
		}
		// The index-to-enum mapping is not the identity. Both "chars" (index 11) and "characters"
		// (index 13) are accepted, but they produce different values: 13 and 1.
		switch (value)
		{
			case 0:
				return (CellDataType)9;
			case 1:
				return (CellDataType)11;
			case 2:
				return (CellDataType)3;
			case 3:
				return (CellDataType)4;
			case 4:
				return (CellDataType)6;
			case 5:
				return (CellDataType)7;
			case 6:
				return (CellDataType)2;
			case 7:
				return (CellDataType)10;
			case 8:
				return (CellDataType)12;
			case 9:
				return (CellDataType)8;
			case 10:
				return (CellDataType)0;
			case 11:
				return (CellDataType)13;
			case 12:
				return (CellDataType)5;
			case 13:
				return (CellDataType)1;
		}
		// This is reached only for an index outside 0–13, which the table built above never
		// yields.
		throw new FormulaException((ErrorCode)6, RecordTableEnumerator.Decode("y_n$\u020e\u0270\u02b2\u02b4϶\u02b9н\u02b3\u02e9ԫ", key));
	}

	/// <summary>
	/// Only PatternType values 1 through 8 have a name here; 0 and any other value throw. That
	/// range matches exactly what ParsePatternType can return.
	/// </summary>
	internal static string FormatPatternName(PatternType pattern)
	{
		int key = 7;
		switch (pattern)
		{
			case (PatternType)1:
				return RecordTableEnumerator.Decode("", key);
			case (PatternType)2:
				return RecordTableEnumerator.Decode("", key);
			case (PatternType)3:
				return RecordTableEnumerator.Decode("", key);
			case (PatternType)4:
				return RecordTableEnumerator.Decode("", key);
			case (PatternType)5:
				return RecordTableEnumerator.Decode("", key);
			case (PatternType)6:
				return RecordTableEnumerator.Decode("", key);
			case (PatternType)7:
				return RecordTableEnumerator.Decode("", key);
			case (PatternType)8:
				return RecordTableEnumerator.Decode("", key);
			default:
				throw new FormulaException((ErrorCode)6, RecordTableEnumerator.Decode("y_n$ȩ́ԱϱϽ࿌୽๎ࢩࢽ෩", key));
		}
	}

	/// <summary>
	/// This parser lowercases the text before the lookup, so it is case-insensitive, unlike
	/// ParseCellDataType. For example, "Center" becomes "center", which gives index 2 and then
	/// PatternType 1.
	/// </summary>
	internal static PatternType ParsePatternType(string text)
	{
		int key = 19;
		string lowered;
		int value;
		if ((lowered = text.ToLower()) == null)
		{
			throw new FormulaException((ErrorCode)6, RecordTableEnumerator.Decode("y_n$ȩ́ԱϱϽ࿌୽๎ࢩࢽ෩", key));
		}
		if (LookupTables.PatternTypeMap == null)
		{
			Dictionary<string, int> dictionary = new Dictionary<string, int>(8);
			dictionary.Add("left", 0);
			dictionary.Add("start", 1);
			dictionary.Add("center", 2);
			dictionary.Add("end", 3);
			dictionary.Add("right", 4);
			dictionary.Add("justify", 5);
			dictionary.Add("char", 6);
			dictionary.Add("visual", 7);
			LookupTables.PatternTypeMap = dictionary;
		}
		if (!LookupTables.PatternTypeMap.TryGetValue(lowered, out value))
		{
			throw new FormulaException((ErrorCode)6, RecordTableEnumerator.Decode("y_n$ȩ́ԱϱϽ࿌୽๎ࢩࢽ෩", key));
		}
		// The eight indexes map onto PatternType values 1 through 8, each used once. Any parsed
		// value can therefore be passed to FormatPatternName.
		switch (value)
		{
			case 0:
				return (PatternType)5;
			case 1:
				return (PatternType)7;
			case 2:
				return (PatternType)1;
			case 3:
				return (PatternType)8;
			case 4:
				return (PatternType)6;
			case 5:
				return (PatternType)2;
			case 6:
				return (PatternType)3;
			case 7:
				return (PatternType)4;
		}
		throw new FormulaException((ErrorCode)6, RecordTableEnumerator.Decode("y_n$ȩ́ԱϱϽ࿌୽๎ࢩࢽ෩", key));
	}

	/// <summary>
	/// Only PatternType 0, 1, 3, 6 and 9 are accepted, which are the same five values
	/// ParseBorderStyle returns. Any other value throws.
	/// </summary>
	internal static string GetPatternName(PatternType pattern)
	{
		int key = 8;
		switch (pattern)
		{
			case (PatternType)0:
				return RecordTableEnumerator.Decode("", key);
			case (PatternType)1:
				return RecordTableEnumerator.Decode("", key);
			case (PatternType)3:
				return RecordTableEnumerator.Decode("", key);
			case (PatternType)6:
				return RecordTableEnumerator.Decode("", key);
			case (PatternType)9:
				return RecordTableEnumerator.Decode("", key);
			default:
				throw new FormulaException((ErrorCode)6, RecordTableEnumerator.Decode("y_n$ಅತൈຐൎྈ୘ஒ၈ống", key));
		}
	}

	/// <summary>
	/// The text is compared with each decoded string in turn, and the first equal one decides the
	/// result. The comparison is exact and case-sensitive, so the order of the checks matters only
	/// if two decoded strings are equal.
	/// </summary>
	internal static PatternType ParseBorderStyle(string text)
	{
		int key = 15;
		if (text == null)
		{
			throw new FormulaException((ErrorCode)6, RecordTableEnumerator.Decode("y_n$ಅತൈຐൎྈ୘ஒ၈ống", key));
		}
		if (text == RecordTableEnumerator.Decode("", key))
		{
			return (PatternType)9;
		}
		if (text == RecordTableEnumerator.Decode("", key))
		{
			return (PatternType)1;
		}
		if (text == RecordTableEnumerator.Decode("", key))
		{
			return (PatternType)0;
		}
		if (text == RecordTableEnumerator.Decode("", key))
		{
			return (PatternType)6;
		}
		if (text == RecordTableEnumerator.Decode("", key))
		{
			return (PatternType)3;
		}
		throw new FormulaException((ErrorCode)6, RecordTableEnumerator.Decode("y_n$ಅತൈຐൎྈ୘ஒ၈ống", key));
	}

	/// <summary>
	/// This reads a single attribute of the reader's current element. A missing attribute yields 0
	/// instead of an error, and a present one is passed to ParseInvariantInt.
	/// </summary>
	internal static int ReadIntAttribute(XmlTextReader reader)
	{
		int key = 9;
		string attribute = reader.GetAttribute(RecordTableEnumerator.Decode("", key));
		if (attribute != null)
		{
			return ParseInvariantInt(attribute);
		}
		return 0;
	}

	/// <summary>
	/// As in ParseBorderStyle, the first match wins and returns ShapeType 0, 2 or 1. Text matching
	/// none of the three throws.
	/// </summary>
	internal static ShapeType ParseShapeType(string text)
	{
		int key = 3;
		if (text == null)
		{
			throw new FormulaException((ErrorCode)6, RecordTableEnumerator.Decode("", key));
		}
		if (text == RecordTableEnumerator.Decode("", key))
		{
			return (ShapeType)0;
		}
		if (text == RecordTableEnumerator.Decode("", key))
		{
			return (ShapeType)2;
		}
		if (text == RecordTableEnumerator.Decode("", key))
		{
			return (ShapeType)1;
		}
		throw new FormulaException((ErrorCode)6, RecordTableEnumerator.Decode("", key));
	}

	/// <summary>
	/// This uses the same lazy-table pattern with 11 case-sensitive entries. For example, "normal"
	/// gives index 0 and then FontStyle 2, and "unconfirmed" gives index 8 and then FontStyle 4.
	/// </summary>
	internal static FontStyle ParseFontStyle(string text)
	{
		int key = 7;
		int value;
		if (text == null)
		{
			throw new FormulaException((ErrorCode)6, RecordTableEnumerator.Decode("y_n$෻ൽ඿ඹඳගඹ෠෽෻", key));
		}
		if (LookupTables.FontStyleMap == null)
		{
			Dictionary<string, int> dictionary = new Dictionary<string, int>(11);
			dictionary.Add("normal", 0);
			dictionary.Add("occluded", 1);
			dictionary.Add("confirmed", 2);
			dictionary.Add("auto", 3);
			dictionary.Add("excluded", 4);
			dictionary.Add("unoccluded", 5);
			dictionary.Add("lnd", 6);
			dictionary.Add("mapped", 7);
			dictionary.Add("unconfirmed", 8);
			dictionary.Add("unmapped", 9);
			dictionary.Add("lnu", 10);
			LookupTables.FontStyleMap = dictionary;
		}
		if (!LookupTables.FontStyleMap.TryGetValue(text, out value))
		{
			throw new FormulaException((ErrorCode)6, RecordTableEnumerator.Decode("y_n$෻ൽ඿ඹඳගඹ෠෽෻", key));
		}
		// The switch is a permutation of 0–10, so every FontStyle that FormatFontStyle accepts can
		// be produced here.
		switch (value)
		{
			case 0:
				return (FontStyle)2;
			case 1:
				return (FontStyle)1;
			case 2:
				return (FontStyle)0;
			case 3:
				return (FontStyle)3;
			case 4:
				return (FontStyle)5;
			case 5:
				return (FontStyle)6;
			case 6:
				return (FontStyle)7;
			case 7:
				return (FontStyle)8;
			case 8:
				return (FontStyle)4;
			case 9:
				return (FontStyle)10;
			case 10:
				return (FontStyle)9;
		}
		throw new FormulaException((ErrorCode)6, RecordTableEnumerator.Decode("y_n$෻ൽ඿ඹඳගඹ෠෽෻", key));
	}

	/// <summary>
	/// Values 0 through 10 each have a case; any other value throws.
	/// </summary>
	internal static string FormatFontStyle(FontStyle style)
	{
		int key = 15;
		switch (style)
		{
			case (FontStyle)0:
				return RecordTableEnumerator.Decode("", key);
			case (FontStyle)1:
				return RecordTableEnumerator.Decode("", key);
			case (FontStyle)2:
				return RecordTableEnumerator.Decode("", key);
			case (FontStyle)3:
				return RecordTableEnumerator.Decode("", key);
			case (FontStyle)4:
				return RecordTableEnumerator.Decode("", key);
			case (FontStyle)5:
				return RecordTableEnumerator.Decode("", key);
			case (FontStyle)6:
				return RecordTableEnumerator.Decode("", key);
			case (FontStyle)7:
				return RecordTableEnumerator.Decode("", key);
			case (FontStyle)8:
				return RecordTableEnumerator.Decode("", key);
			case (FontStyle)9:
				return RecordTableEnumerator.Decode("", key);
			case (FontStyle)10:
				return RecordTableEnumerator.Decode("", key);
			default:
				throw new FormulaException((ErrorCode)6, RecordTableEnumerator.Decode("", key));
		}
	}

	/// <summary>
	/// string.Concat turns the index into text with int.ToString. For example, name "chart" with
	/// index 3 gives the escaped "chart", then "3", then the extension from GetImageExtension.
	/// </summary>
	internal static string BuildImageFileName(string name, int index, ImageFormat format)
	{
		return string.Concat(EscapeFileName(name), index, GetImageExtension(format));
	}

	/// <summary>
	/// Each Replace runs on the result of the previous one, left to right, and is ordinal and
	/// case-sensitive. The order of the calls therefore matters whenever one token's replacement
	/// could produce or split another token. A null text throws at the first Replace.
	/// </summary>
	internal static string EscapeFileName(string text)
	{
		return text.Replace("ESC", "\u001b").Replace("AGM", "㩇").Replace("EGM", "㭍").Replace("LGM", "㱌").Replace("BLK", "㵐").Replace("RES", "㹥").Replace("SO", "㽐").Replace("SI", "㡩");
	}
}
