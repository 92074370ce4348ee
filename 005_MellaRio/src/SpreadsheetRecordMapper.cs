/*
 * Converts between the integer codes stored in spreadsheet records and the library's enum values,
 * with paired Parse and Code methods for most enums, plus string builders and a name lookup. Parse
 * methods take a raw code and return an enum value. On a code outside their table they either fall
 * back to a fixed default or throw FormulaException. Code methods run the reverse mapping for
 * writing. WriteRecordTo is the one method that acts on an object passed in: it sets the content
 * kind of a Cell from three code levels, and some of its branches read further fields out of the
 * record bytes. IndexOfName builds its lookup dictionary on the first call and caches it in
 * LookupTables.bbsf for later calls.
 */
using System;
using System.Collections.Generic;
using MellaRio.Core.Spreadsheet.Collections;

internal class SpreadsheetRecordMapper
{
	/// <summary>
	/// Content-type strings for the package parts of a binary workbook, one per part role from
	/// styles through shared strings. Being const, their values are compiled into each caller, so a
	/// change needs the callers rebuilt.
	/// </summary>
	internal const string StylesContentType = "application/vnd.ms-excel.styles";

	internal const string MacroSheetContentType = "application/vnd.ms-excel.sheet.binary.macroEnabled.main";

	internal const string WorksheetContentType = "application/vnd.ms-excel.worksheet";

	internal const string ChartsheetContentType = "application/vnd.ms-excel.chartsheet";

	internal const string CommentsContentType = "application/vnd.ms-excel.comments";

	internal const string TableContentType = "application/vnd.ms-excel.table";

	internal const string SharedStringsContentType = "application/vnd.ms-excel.sharedStrings";

	/// <summary>
	/// Maps a stored code 0 to 8 onto CriterionOperator in a shuffled order: code 5 gives operator
	/// 2 and code 6 gives operator 4. Code 0 and every code outside 0 to 8 both give operator 6, so
	/// an unknown code reads as if it were 0.
	/// </summary>
	internal static CriterionOperator ParseFormatKind(int value)
	{
		switch (value)
		{
		case 0:
			return (CriterionOperator)6;
		case 1:
			return (CriterionOperator)0;
		case 2:
			return (CriterionOperator)7;
		case 3:
			return (CriterionOperator)1;
		case 4:
			return (CriterionOperator)8;
		case 5:
			return (CriterionOperator)2;
		case 6:
			return (CriterionOperator)4;
		case 7:
			return (CriterionOperator)3;
		case 8:
			return (CriterionOperator)5;
		default:
			return (CriterionOperator)6;
		}
	}

	/// <summary>
	/// Inverse of ParseFormatKind for operators 0 to 8: operator 4 writes 6, and ParseFormatKind(6)
	/// returns operator 4 again. Any other operator value writes 0, which reads back as operator 6.
	/// </summary>
	internal static int FormatKindCode(CriterionOperator value)
	{
		switch (value)
		{
		case (CriterionOperator)0:
			return 1;
		case (CriterionOperator)1:
			return 3;
		case (CriterionOperator)2:
			return 5;
		case (CriterionOperator)3:
			return 7;
		case (CriterionOperator)4:
			return 6;
		case (CriterionOperator)5:
			return 8;
		case (CriterionOperator)6:
			return 0;
		case (CriterionOperator)7:
			return 2;
		case (CriterionOperator)8:
			return 4;
		default:
			return 0;
		}
	}

	/// <summary>
	/// Starts from the RecordTableEnumerator.b result for key 15. Only kinds 1 and 2 append index.
	/// Kinds 16 to 19 append kind - 15 instead and ignore index, so kind 17 ends in 2. Kinds 12 to
	/// 14, negative kinds and kinds above 19 return null, so a caller has to handle a null result.
	/// </summary>
	internal static string BuildReference(int kind, int index)
	{
		int key = 15;
		switch (kind)
		{
		case 0:
			return RecordTableEnumerator.b("", key);
		case 1:
			return RecordTableEnumerator.b("", key) + index;
		case 2:
			return RecordTableEnumerator.b("", key) + index;
		case 3:
			return RecordTableEnumerator.b("", key);
		case 4:
			return RecordTableEnumerator.b("", key);
		case 5:
			return RecordTableEnumerator.b("", key);
		case 6:
			return RecordTableEnumerator.b("", key);
		case 7:
			return RecordTableEnumerator.b("", key);
		case 8:
			return RecordTableEnumerator.b("", key);
		case 9:
			return RecordTableEnumerator.b("", key);
		case 10:
			return RecordTableEnumerator.b("", key);
		case 11:
			return RecordTableEnumerator.b("", key);
		case 12:
		case 13:
		case 14:
			return null;
		case 15:
			return RecordTableEnumerator.b("", key);
		case 16:
		case 17:
		case 18:
		case 19:
			return RecordTableEnumerator.b("", key) + (kind - 15);
		default:
			return null;
		}
	}

	/// <summary>
	/// Returns the kind number for a name, or -1 for a null or unknown name. The dictionary uses
	/// its default string comparer, so the match is ordinal and case-sensitive.
	/// </summary>
	internal static int IndexOfName(string name)
	{
		int key = 16;
		if (name == null)
		{
			return -1;
		}
		// The table is built once and kept in LookupTables.bbsf, so later calls go straight to
		// TryGetValue.
		if (LookupTables.bbsf == null)
		{
			// The capacity of 17 matches the seventeen entries added below, which map
			// RecordTableEnumerator.b results with key 16 to positions 0 to 16.
			Dictionary<string, int> dictionary = new Dictionary<string, int>(17);
			dictionary.Add(RecordTableEnumerator.b("箤ପᱮɰᥲ怴ᱶɸᵺɼ婀暂簅", key), 0);
			dictionary.Add(RecordTableEnumerator.b("箤ପᱮɰᥲ怴ᱶɸᵺɼ婀暂簇Ϊ", key), 1);
			dictionary.Add(RecordTableEnumerator.b("箤ପᱮɰᥲ怴ᱶɸᵺɼ婀暂簇鿬ຮ剴ΰ妺", key), 2);
			dictionary.Add(RecordTableEnumerator.b("箤ପᱮɰᥲ怴ᱶɸᵺɼ婀暂簇鿬ຮ剴ΰ", key), 3);
			dictionary.Add(RecordTableEnumerator.b("箤ପᱮɰᥲ怴ᱶɸᵺɼ婀暂簇鿬", key), 4);
			dictionary.Add(RecordTableEnumerator.b("箤ପᱮɰᥲ怴ᱶɸᵺɼ婀暂簇鿬自倿෈兄⍊ⱌ", key), 5);
			dictionary.Add(RecordTableEnumerator.b("箤ପᱮɰᥲ怴ᱶɸᵺɼ婀暂簇Ϊ", key), 6);
			dictionary.Add(RecordTableEnumerator.b("箤ପᱮɰᥲ怴ᱶɸᵺɼ婀暂簇Ϊ剰ᱲ勴ᑶ呸ᙺ", key), 7);
			dictionary.Add(RecordTableEnumerator.b("箤ପᱮɰᥲ怴ᱶɸᵺɼ婀暂簇Ϊ剰ᱲ勴ᑶ呸ᙺ坼݄Ơ䥢帤ᑦ在bf" + '\u0934' + "〼ሾꜿ煁⁃", key), 8);
			dictionary.Add(RecordTableEnumerator.b("箤ପᱮɰᥲ怴ᱶɸᵺɼ婀暂簇Ϊ剰ᱲ勴ᑶ呸ᙺ坼݄Ơ䥢帤ᑦ在bf" + '\u0934' + '〼', key), 9);
			dictionary.Add(RecordTableEnumerator.b("箤ପᱮɰᥲ怴ᱶɸᵺɼ婀暂簇Ϊ剰ᱲ勴ᑶ呸ᙺ坼݄Ơ䥢帤ᑦ在bf" + '\u0934' + '〼' + '\uec35' + "ꑷ恹㱻", key), 10);
			dictionary.Add(RecordTableEnumerator.b("箤ପᱮɰᥲ怴ᱶɸᵺɼ婀暂簇Ϊ剰ᱲ勴ᑶ呸ᙺ坼݄Ơ䥢帤ᑦ在bf" + '\u0934' + '〼' + '\uec35' + "ꑷ恹㱻㍽", key), 11);
			dictionary.Add(RecordTableEnumerator.b("箤ପᱮɰᥲ怴ᱶɸᵺɼ婀暂簇Ϊ剰ᱲ勴ᑶ呸ᙺ坼݄Ơ䥢帤ᑦ在bf" + '\u0934' + '〼' + '\uec35' + "ꑷ恹", key), 12);
			dictionary.Add(RecordTableEnumerator.b("箤ପᱮɰᥲ怴ᱶɸᵺɼ婀暂簇Ϊ剰ᱲ勴ᑶ呸ᙺ坼݄Ơ䥢帤ᑦ在bf" + '\u0934' + '〼' + '\uec35' + "ꑷ恹㱻㍽ᅿ嵁", key), 13);
			dictionary.Add(RecordTableEnumerator.b("箤ପᱮɰᥲ怴ᱶɸᵺɼ婀暂簇Ϊ剰ᱲ勴ᑶ呸ᙺ坼݄Ơ䥢帤ᑦ在bf" + '\u0934' + '〼' + '\uec35' + "ꑷ恹㱻㍽ᅿ嵁", key), 14);
			dictionary.Add(RecordTableEnumerator.b("箤ପᱮɰᥲ怴ᱶɸᵺɼ婀暂簇鿬", key), 15);
			dictionary.Add(RecordTableEnumerator.b("箤ପᱮɰᥲ怴ᱶɸᵺɼ婀暂簇Ϊ剰ᱲ勴ᑶ呸ᙺ坼݄Ơ䥢帤ᑦ在bf" + '\u0934' + '〼' + '\uec35' + "ꑷ恹死セ⁁⁃⩅⽇ホ㡋㝍≏㙑㙓偕चର׿瘆㜫", key), 16);
			LookupTables.bbsf = dictionary;
		}
		int index;
		if (!LookupTables.bbsf.TryGetValue(name, out index))
		{
			return -1;
		}
		// Positions 0 to 11 return unchanged, and positions 12 to 16 shift up by three to 15 to
		// 19; position 13 returns 16, for example. The results therefore skip 12 to 14, the kinds
		// for which BuildReference returns null.
		switch (index)
		{
		case 0:
			return 0;
		case 1:
			return 1;
		case 2:
			return 2;
		case 3:
			return 3;
		case 4:
			return 4;
		case 5:
			return 5;
		case 6:
			return 6;
		case 7:
			return 7;
		case 8:
			return 8;
		case 9:
			return 9;
		case 10:
			return 10;
		case 11:
			return 11;
		case 12:
			return 15;
		case 13:
			return 16;
		case 14:
			return 17;
		case 15:
			return 18;
		case 16:
			return 19;
		default:
			return -1;
		}
	}

	/// <summary>
	/// Only codes 1, 2, 33 and 34 map to TokenKind 1 to 4. Any other code, zero and negatives
	/// included, gives TokenKind 0.
	/// </summary>
	internal static TokenKind ParseTokenKind(int value)
	{
		switch (value)
		{
		case 1:
			return (TokenKind)1;
		case 2:
			return (TokenKind)2;
		case 33:
			return (TokenKind)3;
		case 34:
			return (TokenKind)4;
		default:
			return (TokenKind)0;
		}
	}

	/// <summary>
	/// Reverse of ParseTokenKind: TokenKind 3 writes 33. TokenKind 0 and any unlisted value write
	/// 0, which parses back to TokenKind 0.
	/// </summary>
	internal static int TokenKindCode(TokenKind value)
	{
		switch (value)
		{
		case (TokenKind)1:
			return 1;
		case (TokenKind)2:
			return 2;
		case (TokenKind)3:
			return 33;
		case (TokenKind)4:
			return 34;
		default:
			return 0;
		}
	}

	/// <summary>
	/// Reads the 0-to-4 numbering of ValueKind3: 0 gives 9, 2 gives 0, 3 gives 6 and 4 gives 3.
	/// Code 1 and any other code give 1.
	/// </summary>
	internal static ValueKind3 ParseRecordType(int value)
	{
		switch (value)
		{
		case 0:
			return (ValueKind3)9;
		case 1:
			return (ValueKind3)1;
		case 2:
			return (ValueKind3)0;
		case 3:
			return (ValueKind3)6;
		case 4:
			return (ValueKind3)3;
		default:
			return (ValueKind3)1;
		}
	}

	/// <summary>
	/// Writes ValueKind3 in the 0-to-4 numbering. Values 2, 4, 5, 7 and 8 share code 1 with value
	/// 1, so they read back as 1. For example, value 6 writes 3 and ParseRecordType(3) returns 6.
	/// </summary>
	internal static int RecordTypeCode(ValueKind3 value)
	{
		switch (value)
		{
		case (ValueKind3)0:
			return 2;
		case (ValueKind3)1:
			return 1;
		case (ValueKind3)2:
			return 1;
		case (ValueKind3)3:
			return 4;
		case (ValueKind3)4:
			return 1;
		case (ValueKind3)5:
			return 1;
		case (ValueKind3)6:
			return 3;
		case (ValueKind3)9:
			return 0;
		default:
			return 1;
		}
	}

	/// <summary>
	/// Reads a second numbering of the same ValueKind3 enum, running from 1 to 7. Code 0 and every
	/// code above 7 give 5. Value 6 is code 5 here but code 3 in RecordTypeCode, so a code must be
	/// read with the scheme that wrote it.
	/// </summary>
	internal static ValueKind3 ParseAltRecordType(int value)
	{
		switch (value)
		{
		case 1:
			return (ValueKind3)7;
		case 2:
			return (ValueKind3)1;
		case 3:
			return (ValueKind3)8;
		case 4:
			return (ValueKind3)4;
		case 5:
			return (ValueKind3)6;
		case 6:
			return (ValueKind3)2;
		case 7:
			return (ValueKind3)3;
		default:
			return (ValueKind3)5;
		}
	}

	/// <summary>
	/// Reverse of ParseAltRecordType: value 5 writes 0 and parses back to 5. Values 0 and 9, which
	/// ParseRecordType can produce, fall to the default 0 and so read back as 5.
	/// </summary>
	internal static int AltRecordTypeCode(ValueKind3 value)
	{
		switch (value)
		{
		case (ValueKind3)1:
			return 2;
		case (ValueKind3)2:
			return 6;
		case (ValueKind3)3:
			return 7;
		case (ValueKind3)4:
			return 4;
		case (ValueKind3)5:
			return 0;
		case (ValueKind3)6:
			return 5;
		case (ValueKind3)7:
			return 1;
		case (ValueKind3)8:
			return 3;
		default:
			return 0;
		}
	}

	/// <summary>
	/// Codes 1 to 13 map to the same CellState2 number. Code 0 and any code outside that range give
	/// CellState2 0.
	/// </summary>
	internal static CellState2 ParseCellType(int value)
	{
		switch (value)
		{
		case 1:
			return (CellState2)1;
		case 2:
			return (CellState2)2;
		case 3:
			return (CellState2)3;
		case 4:
			return (CellState2)4;
		case 5:
			return (CellState2)5;
		case 6:
			return (CellState2)6;
		case 7:
			return (CellState2)7;
		case 8:
			return (CellState2)8;
		case 9:
			return (CellState2)9;
		case 10:
			return (CellState2)10;
		case 11:
			return (CellState2)11;
		case 12:
			return (CellState2)12;
		case 13:
			return (CellState2)13;
		default:
			return (CellState2)0;
		}
	}

	/// <summary>
	/// Identity back to codes 1 to 13, with 0 for CellState2 0 or any other value, so a write
	/// followed by a read leaves 1 to 13 unchanged.
	/// </summary>
	internal static int CellTypeCode(CellState2 value)
	{
		switch (value)
		{
		case (CellState2)1:
			return 1;
		case (CellState2)2:
			return 2;
		case (CellState2)3:
			return 3;
		case (CellState2)4:
			return 4;
		case (CellState2)5:
			return 5;
		case (CellState2)6:
			return 6;
		case (CellState2)7:
			return 7;
		case (CellState2)8:
			return 8;
		case (CellState2)9:
			return 9;
		case (CellState2)10:
			return 10;
		case (CellState2)11:
			return 11;
		case (CellState2)12:
			return 12;
		case (CellState2)13:
			return 13;
		default:
			return 0;
		}
	}

	/// <summary>
	/// Identity over CellFlag2 0 to 18. Any other value writes 0, the same code as CellFlag2 0.
	/// </summary>
	internal static int CellFlagCode(CellFlag2 value)
	{
		switch (value)
		{
		case (CellFlag2)0:
			return 0;
		case (CellFlag2)1:
			return 1;
		case (CellFlag2)2:
			return 2;
		case (CellFlag2)3:
			return 3;
		case (CellFlag2)4:
			return 4;
		case (CellFlag2)5:
			return 5;
		case (CellFlag2)6:
			return 6;
		case (CellFlag2)7:
			return 7;
		case (CellFlag2)8:
			return 8;
		case (CellFlag2)9:
			return 9;
		case (CellFlag2)10:
			return 10;
		case (CellFlag2)11:
			return 11;
		case (CellFlag2)12:
			return 12;
		case (CellFlag2)13:
			return 13;
		case (CellFlag2)14:
			return 14;
		case (CellFlag2)15:
			return 15;
		case (CellFlag2)16:
			return 16;
		case (CellFlag2)17:
			return 17;
		case (CellFlag2)18:
			return 18;
		default:
			return 0;
		}
	}

	/// <summary>
	/// Identity over codes 0 to 18. A code such as 19 or -1 reads as CellFlag2 0.
	/// </summary>
	internal static CellFlag2 ParseCellFlag(int value)
	{
		switch (value)
		{
		case 0:
			return (CellFlag2)0;
		case 1:
			return (CellFlag2)1;
		case 2:
			return (CellFlag2)2;
		case 3:
			return (CellFlag2)3;
		case 4:
			return (CellFlag2)4;
		case 5:
			return (CellFlag2)5;
		case 6:
			return (CellFlag2)6;
		case 7:
			return (CellFlag2)7;
		case 8:
			return (CellFlag2)8;
		case 9:
			return (CellFlag2)9;
		case 10:
			return (CellFlag2)10;
		case 11:
			return (CellFlag2)11;
		case 12:
			return (CellFlag2)12;
		case 13:
			return (CellFlag2)13;
		case 14:
			return (CellFlag2)14;
		case 15:
			return (CellFlag2)15;
		case 16:
			return (CellFlag2)16;
		case 17:
			return (CellFlag2)17;
		case 18:
			return (CellFlag2)18;
		default:
			return (CellFlag2)0;
		}
	}

	/// <summary>
	/// Codes 0 to 2, 8, 9 and 12 to 14 keep their number. Codes 3 to 7 rotate (3 gives 6, 4 gives
	/// 7, 5 gives 3, 6 gives 4, 7 gives 5), 10 and 11 swap, and 15 and 16 swap. Out-of-range codes
	/// give BorderStyle3 0.
	/// </summary>
	internal static BorderStyle3 ParseBorderStyle(int value)
	{
		switch (value)
		{
		case 0:
			return (BorderStyle3)0;
		case 1:
			return (BorderStyle3)1;
		case 2:
			return (BorderStyle3)2;
		case 3:
			return (BorderStyle3)6;
		case 4:
			return (BorderStyle3)7;
		case 5:
			return (BorderStyle3)3;
		case 6:
			return (BorderStyle3)4;
		case 7:
			return (BorderStyle3)5;
		case 8:
			return (BorderStyle3)8;
		case 9:
			return (BorderStyle3)9;
		case 10:
			return (BorderStyle3)11;
		case 11:
			return (BorderStyle3)10;
		case 12:
			return (BorderStyle3)12;
		case 13:
			return (BorderStyle3)13;
		case 14:
			return (BorderStyle3)14;
		case 15:
			return (BorderStyle3)16;
		case 16:
			return (BorderStyle3)15;
		default:
			return (BorderStyle3)0;
		}
	}

	/// <summary>
	/// Exact inverse of ParseBorderStyle over 0 to 16: style 6 writes 3, for example. Unlike the
	/// parser, this method writes -1 for an unknown style rather than 0, so an unknown style can be
	/// told apart from style 0.
	/// </summary>
	internal static int BorderStyleCode(BorderStyle3 value)
	{
		switch (value)
		{
		case (BorderStyle3)0:
			return 0;
		case (BorderStyle3)1:
			return 1;
		case (BorderStyle3)2:
			return 2;
		case (BorderStyle3)3:
			return 5;
		case (BorderStyle3)4:
			return 6;
		case (BorderStyle3)5:
			return 7;
		case (BorderStyle3)6:
			return 3;
		case (BorderStyle3)7:
			return 4;
		case (BorderStyle3)8:
			return 8;
		case (BorderStyle3)9:
			return 9;
		case (BorderStyle3)10:
			return 11;
		case (BorderStyle3)11:
			return 10;
		case (BorderStyle3)12:
			return 12;
		case (BorderStyle3)13:
			return 13;
		case (BorderStyle3)14:
			return 14;
		case (BorderStyle3)15:
			return 16;
		case (BorderStyle3)16:
			return 15;
		default:
			return -1;
		}
	}

	/// <summary>
	/// Each value from 1 to 12 returns the RecordTableEnumerator.b result for key 12. Any other
	/// value, 0 included, takes the default branch and still returns a string rather than null.
	/// </summary>
	internal static string BuildLabel(int value)
	{
		int key = 12;
		switch (value)
		{
		case 1:
			return RecordTableEnumerator.b("", key);
		case 2:
			return RecordTableEnumerator.b("", key);
		case 3:
			return RecordTableEnumerator.b("", key);
		case 4:
			return RecordTableEnumerator.b("", key);
		case 5:
			return RecordTableEnumerator.b("", key);
		case 6:
			return RecordTableEnumerator.b("", key);
		case 7:
			return RecordTableEnumerator.b("", key);
		case 8:
			return RecordTableEnumerator.b("", key);
		case 9:
			return RecordTableEnumerator.b("", key);
		case 10:
			return RecordTableEnumerator.b("", key);
		case 11:
			return RecordTableEnumerator.b("", key);
		case 12:
			return RecordTableEnumerator.b("", key);
		default:
			return RecordTableEnumerator.b("", key);
		}
	}

	/// <summary>
	/// Maps codes 1 to 39 onto FunctionId in a shuffled order: code 8 gives 32 and code 29 gives
	/// 10. Codes 3 to 7, code 0 and codes above 39 all give FunctionId 22.
	/// </summary>
	internal static FunctionId ParseFunctionId(int value)
	{
		switch (value)
		{
		case 1:
			return (FunctionId)0;
		case 2:
			return (FunctionId)1;
		case 3:
		case 4:
		case 5:
		case 6:
		case 7:
			return (FunctionId)22;
		case 8:
			return (FunctionId)32;
		case 9:
			return (FunctionId)31;
		case 10:
			return (FunctionId)34;
		case 11:
			return (FunctionId)20;
		case 12:
			return (FunctionId)29;
		case 13:
			return (FunctionId)4;
		case 14:
			return (FunctionId)18;
		case 15:
			return (FunctionId)27;
		case 16:
			return (FunctionId)2;
		case 17:
			return (FunctionId)19;
		case 18:
			return (FunctionId)28;
		case 19:
			return (FunctionId)3;
		case 20:
			return (FunctionId)21;
		case 21:
			return (FunctionId)30;
		case 22:
			return (FunctionId)5;
		case 23:
			return (FunctionId)33;
		case 24:
			return (FunctionId)23;
		case 25:
			return (FunctionId)24;
		case 26:
			return (FunctionId)25;
		case 27:
			return (FunctionId)26;
		case 28:
			return (FunctionId)6;
		case 29:
			return (FunctionId)10;
		case 30:
			return (FunctionId)11;
		case 31:
			return (FunctionId)12;
		case 32:
			return (FunctionId)13;
		case 33:
			return (FunctionId)14;
		case 34:
			return (FunctionId)15;
		case 35:
			return (FunctionId)16;
		case 36:
			return (FunctionId)17;
		case 37:
			return (FunctionId)7;
		case 38:
			return (FunctionId)8;
		case 39:
			return (FunctionId)9;
		default:
			return (FunctionId)22;
		}
	}

	/// <summary>
	/// Inverse of ParseFunctionId: FunctionId 32 writes 8 and FunctionId 10 writes 29. FunctionId
	/// 22 writes 0, so codes 3 to 7 do not survive a read followed by a write; code 5 reads as 22
	/// and is written back as 0.
	/// </summary>
	internal static int FunctionIdCode(FunctionId value)
	{
		switch (value)
		{
		case (FunctionId)0:
			return 1;
		case (FunctionId)1:
			return 2;
		case (FunctionId)2:
			return 16;
		case (FunctionId)3:
			return 19;
		case (FunctionId)4:
			return 13;
		case (FunctionId)5:
			return 22;
		case (FunctionId)6:
			return 28;
		case (FunctionId)7:
			return 37;
		case (FunctionId)8:
			return 38;
		case (FunctionId)9:
			return 39;
		case (FunctionId)10:
			return 29;
		case (FunctionId)11:
			return 30;
		case (FunctionId)12:
			return 31;
		case (FunctionId)13:
			return 32;
		case (FunctionId)14:
			return 33;
		case (FunctionId)15:
			return 34;
		case (FunctionId)16:
			return 35;
		case (FunctionId)17:
			return 36;
		case (FunctionId)18:
			return 14;
		case (FunctionId)19:
			return 17;
		case (FunctionId)20:
			return 11;
		case (FunctionId)21:
			return 20;
		case (FunctionId)22:
			return 0;
		case (FunctionId)23:
			return 24;
		case (FunctionId)24:
			return 25;
		case (FunctionId)25:
			return 26;
		case (FunctionId)26:
			return 27;
		case (FunctionId)27:
			return 15;
		case (FunctionId)28:
			return 18;
		case (FunctionId)29:
			return 12;
		case (FunctionId)30:
			return 21;
		case (FunctionId)31:
			return 9;
		case (FunctionId)32:
			return 8;
		case (FunctionId)33:
			return 23;
		case (FunctionId)34:
			return 10;
		default:
			return 0;
		}
	}

	/// <summary>
	/// Codes 1 to 6 map to OperandKind 0 to 5, with the order changed so that 3 gives 0 and 4 gives
	/// 3. Any other code gives OperandKind 2, the same as code 2.
	/// </summary>
	internal static OperandKind ParseOperatorKind(int value)
	{
		switch (value)
		{
		case 1:
			return (OperandKind)1;
		case 2:
			return (OperandKind)2;
		case 3:
			return (OperandKind)0;
		case 4:
			return (OperandKind)3;
		case 5:
			return (OperandKind)4;
		case 6:
			return (OperandKind)5;
		default:
			return (OperandKind)2;
		}
	}

	/// <summary>
	/// Reverse mapping, returned as a byte: OperandKind 0 writes 3. An unlisted value writes 0,
	/// which ParseOperatorKind turns into OperandKind 2.
	/// </summary>
	internal static byte OperatorKindCode(OperandKind value)
	{
		switch (value)
		{
		case (OperandKind)0:
			return 3;
		case (OperandKind)1:
			return 1;
		case (OperandKind)2:
			return 2;
		case (OperandKind)3:
			return 4;
		case (OperandKind)4:
			return 5;
		case (OperandKind)5:
			return 6;
		default:
			return 0;
		}
	}

	/// <summary>
	/// Accepts codes -1 to 5: 0 gives 5 and 1 gives 3. Codes -1 and 2 and any out-of-range code all
	/// give SlotKind 0.
	/// </summary>
	internal static SlotKind ParseAlignment(int value)
	{
		switch (value)
		{
		case -1:
			return (SlotKind)0;
		case 0:
			return (SlotKind)5;
		case 1:
			return (SlotKind)3;
		case 2:
			return (SlotKind)0;
		case 3:
			return (SlotKind)1;
		case 4:
			return (SlotKind)2;
		case 5:
			return (SlotKind)4;
		default:
			return (SlotKind)0;
		}
	}

	/// <summary>
	/// SlotKind 0 writes 2, so a stored -1 comes back as 2 after a read and a write. An unlisted
	/// SlotKind writes -1.
	/// </summary>
	internal static int AlignmentCode(SlotKind value)
	{
		switch (value)
		{
		case (SlotKind)0:
			return 2;
		case (SlotKind)1:
			return 3;
		case (SlotKind)2:
			return 4;
		case (SlotKind)3:
			return 1;
		case (SlotKind)4:
			return 5;
		case (SlotKind)5:
			return 0;
		default:
			return -1;
		}
	}

	/// <summary>
	/// Chooses the cell's content kind from kind, then subKind, then detail, and returns after the
	/// first matching branch. Only the branches for subKind 25, 26, 29 and 30 and for kind 5 read
	/// data. A kind outside 1 to 6 throws FormulaException with ErrorCode3 6 without touching cell.
	/// </summary>
	internal static void WriteRecordTo(byte[] data, int kind, int subKind, int detail, Cell cell)
	{
		switch (kind)
		{
		case 1:
			cell.wyj((ContentKind)0);
			return;
		case 2:
			// Within kind 2, a subKind with no case of its own, such as 13, 14 or 28, gives
			// ContentKind 1.
			switch (subKind)
			{
			case 7:
				cell.wyj((ContentKind)6);
				return;
			case 8:
				// detail is used only for subKind 8: detail 0 to 3 gives ContentKind 8 to 11, and
				// any other detail gives 8, the same as 0.
				switch (detail)
				{
				case 0:
					cell.wyj((ContentKind)8);
					return;
				case 1:
					cell.wyj((ContentKind)9);
					return;
				case 2:
					cell.wyj((ContentKind)10);
					return;
				case 3:
					cell.wyj((ContentKind)11);
					return;
				default:
					cell.wyj((ContentKind)8);
					return;
				}
			case 9:
				cell.wyj((ContentKind)12);
				return;
			case 10:
				cell.wyj((ContentKind)13);
				return;
			case 11:
				cell.wyj((ContentKind)14);
				return;
			case 12:
				cell.wyj((ContentKind)15);
				return;
			// SubKinds 15 to 24 all give ContentKind 16 and differ only in the RecordCode2 set
			// first. That mapping is out of order: 16 gives 2, 17 gives 1, 22 gives 9, 23 gives 8
			// and 24 gives 4.
			case 15:
				cell.wyj((RecordCode2)0);
				cell.wyj((ContentKind)16);
				return;
			case 16:
				cell.wyj((RecordCode2)2);
				cell.wyj((ContentKind)16);
				return;
			case 17:
				cell.wyj((RecordCode2)1);
				cell.wyj((ContentKind)16);
				return;
			case 18:
				cell.wyj((RecordCode2)3);
				cell.wyj((ContentKind)16);
				return;
			case 19:
				cell.wyj((RecordCode2)5);
				cell.wyj((ContentKind)16);
				return;
			case 20:
				cell.wyj((RecordCode2)6);
				cell.wyj((ContentKind)16);
				return;
			case 21:
				cell.wyj((RecordCode2)7);
				cell.wyj((ContentKind)16);
				return;
			case 22:
				cell.wyj((RecordCode2)9);
				cell.wyj((ContentKind)16);
				return;
			case 23:
				cell.wyj((RecordCode2)8);
				cell.wyj((ContentKind)16);
				return;
			case 24:
				cell.wyj((RecordCode2)4);
				cell.wyj((ContentKind)16);
				return;
			// SubKinds 25, 26, 29 and 30 set ContentKind 17 first, then set three values on
			// cell.wza(). The first flag is true for 25 and 29, and the second is true for 29 and
			// 30. The third value is the 32-bit integer at byte offset 16 of data, read in machine
			// byte order, so data needs at least 20 bytes or BitConverter throws.
			case 25:
				cell.wyj((ContentKind)17);
				cell.wza().mbc(true);
				cell.wza().mba(false);
				cell.wza().mba(BitConverter.ToInt32(data, 16));
				return;
			case 26:
				cell.wyj((ContentKind)17);
				cell.wza().mbc(false);
				cell.wza().mba(false);
				cell.wza().mba(BitConverter.ToInt32(data, 16));
				return;
			case 27:
				cell.wyj((ContentKind)7);
				return;
			case 29:
				cell.wyj((ContentKind)17);
				cell.wza().mbc(true);
				cell.wza().mba(true);
				cell.wza().mba(BitConverter.ToInt32(data, 16));
				return;
			case 30:
				cell.wyj((ContentKind)17);
				cell.wza().mbc(false);
				cell.wza().mba(true);
				cell.wza().mba(BitConverter.ToInt32(data, 16));
				return;
			default:
				cell.wyj((ContentKind)1);
				return;
			}
		case 3:
			cell.wyj((ContentKind)2);
			return;
		case 4:
			cell.wyj((ContentKind)3);
			return;
		case 5:
		{
			// Kind 5 attaches a new FlagRecord to the cell before filling it. Bits 0x08 and 0x10
			// of byte 28 give two flags, and the integer at offset 16 gives a value, so data needs
			// at least 29 bytes. For example, a byte 28 of 0x18 sets both flags, while 0x08 sets
			// only the first.
			cell.wyj((ContentKind)5);
			FlagRecord flags = new FlagRecord();
			cell.wyj(flags);
			flags.awqf((data[28] & 8) != 0);
			flags.awqg((data[28] & 16) != 0);
			flags.awqf(BitConverter.ToInt32(data, 16));
			return;
		}
		case 6:
			cell.wyj((ContentKind)4);
			return;
		default:
			throw new FormulaException((ErrorCode3)6, RecordTableEnumerator.b("", 1));
		}
	}

	/// <summary>
	/// This parser has no fallback: codes 1 to 5 and 7 map to DataKind 3, 2, 1, 4, 5 and 0. Codes 0
	/// and 6 and any other code throw FormulaException.
	/// </summary>
	internal static DataKind ParseDataKind(int value)
	{
		switch (value)
		{
		case 1:
			return (DataKind)3;
		case 2:
			return (DataKind)2;
		case 3:
			return (DataKind)1;
		case 4:
			return (DataKind)4;
		case 5:
			return (DataKind)5;
		case 7:
			return (DataKind)0;
		default:
			throw new FormulaException((ErrorCode3)6, RecordTableEnumerator.b("", 10));
		}
	}

	/// <summary>
	/// Inverse of ParseDataKind, so DataKind 0 writes 7. A DataKind outside 0 to 5 throws instead
	/// of writing a default.
	/// </summary>
	internal static int DataKindCode(DataKind value)
	{
		switch (value)
		{
		case (DataKind)0:
			return 7;
		case (DataKind)1:
			return 3;
		case (DataKind)2:
			return 2;
		case (DataKind)3:
			return 1;
		case (DataKind)4:
			return 4;
		case (DataKind)5:
			return 5;
		default:
			throw new FormulaException((ErrorCode3)6, RecordTableEnumerator.b("", 4));
		}
	}

	/// <summary>
	/// Only codes 2 and 3 keep their value. Every other code, including 1, reads as Orientation2 0.
	/// </summary>
	internal static Orientation2 ParseOrientation(int value)
	{
		switch (value)
		{
		case 2:
			return (Orientation2)2;
		case 3:
			return (Orientation2)3;
		default:
			return (Orientation2)0;
		}
	}

	/// <summary>
	/// Writes Orientation2 2 and 3 as themselves and any other value as 0, so Orientation2 1 reads
	/// back as 0.
	/// </summary>
	internal static int OrientationCode(Orientation2 value)
	{
		switch (value)
		{
		case (Orientation2)2:
			return 2;
		case (Orientation2)3:
			return 3;
		default:
			return 0;
		}
	}

	/// <summary>
	/// Identity over 0 to 9. Other codes give BorderIndex 0.
	/// </summary>
	internal static BorderIndex ParseBorderIndex(int value)
	{
		switch (value)
		{
		case 0:
			return (BorderIndex)0;
		case 1:
			return (BorderIndex)1;
		case 2:
			return (BorderIndex)2;
		case 3:
			return (BorderIndex)3;
		case 4:
			return (BorderIndex)4;
		case 5:
			return (BorderIndex)5;
		case 6:
			return (BorderIndex)6;
		case 7:
			return (BorderIndex)7;
		case 8:
			return (BorderIndex)8;
		case 9:
			return (BorderIndex)9;
		default:
			return (BorderIndex)0;
		}
	}

	/// <summary>
	/// Identity back to 0 to 9, with 0 for any other BorderIndex, which matches the parser's
	/// fallback.
	/// </summary>
	internal static int BorderIndexCode(BorderIndex value)
	{
		switch (value)
		{
		case (BorderIndex)0:
			return 0;
		case (BorderIndex)1:
			return 1;
		case (BorderIndex)2:
			return 2;
		case (BorderIndex)3:
			return 3;
		case (BorderIndex)4:
			return 4;
		case (BorderIndex)5:
			return 5;
		case (BorderIndex)6:
			return 6;
		case (BorderIndex)7:
			return 7;
		case (BorderIndex)8:
			return 8;
		case (BorderIndex)9:
			return 9;
		default:
			return 0;
		}
	}

	/// <summary>
	/// Maps codes 0 to 27 onto FontStyle3 in a permuted order: 1 gives 9, 19 gives 18 and 26 gives
	/// 1. There is no default, so a code outside 0 to 27 throws FormulaException.
	/// </summary>
	internal static FontStyle3 ParseFontStyle(int value)
	{
		switch (value)
		{
		case 0:
			return (FontStyle3)0;
		case 1:
			return (FontStyle3)9;
		case 2:
			return (FontStyle3)10;
		case 3:
			return (FontStyle3)8;
		case 4:
			return (FontStyle3)7;
		case 5:
			return (FontStyle3)5;
		case 6:
			return (FontStyle3)6;
		case 7:
			return (FontStyle3)3;
		case 8:
			return (FontStyle3)4;
		case 9:
			return (FontStyle3)11;
		case 10:
			return (FontStyle3)12;
		case 11:
			return (FontStyle3)13;
		case 12:
			return (FontStyle3)14;
		case 13:
			return (FontStyle3)15;
		case 14:
			return (FontStyle3)16;
		case 15:
			return (FontStyle3)17;
		case 16:
			return (FontStyle3)19;
		case 17:
			return (FontStyle3)20;
		case 18:
			return (FontStyle3)21;
		case 19:
			return (FontStyle3)18;
		case 20:
			return (FontStyle3)22;
		case 21:
			return (FontStyle3)23;
		case 22:
			return (FontStyle3)24;
		case 23:
			return (FontStyle3)25;
		case 24:
			return (FontStyle3)26;
		case 25:
			return (FontStyle3)27;
		case 26:
			return (FontStyle3)1;
		case 27:
			return (FontStyle3)2;
		default:
			throw new FormulaException((ErrorCode3)6, RecordTableEnumerator.b("", 2));
		}
	}

	/// <summary>
	/// Inverse of ParseFontStyle, so FontStyle3 18 writes 19. FontStyle3 28 and 29 keep their own
	/// numbers, and any value outside 0 to 29 throws.
	/// </summary>
	internal static int FontStyleCode(FontStyle3 value)
	{
		switch (value)
		{
		case (FontStyle3)0:
			return 0;
		case (FontStyle3)1:
			return 26;
		case (FontStyle3)2:
			return 27;
		case (FontStyle3)3:
			return 7;
		case (FontStyle3)4:
			return 8;
		case (FontStyle3)5:
			return 5;
		case (FontStyle3)6:
			return 6;
		case (FontStyle3)7:
			return 4;
		case (FontStyle3)8:
			return 3;
		case (FontStyle3)9:
			return 1;
		case (FontStyle3)10:
			return 2;
		case (FontStyle3)11:
			return 9;
		case (FontStyle3)12:
			return 10;
		case (FontStyle3)13:
			return 11;
		case (FontStyle3)14:
			return 12;
		case (FontStyle3)15:
			return 13;
		case (FontStyle3)16:
			return 14;
		case (FontStyle3)17:
			return 15;
		case (FontStyle3)18:
			return 19;
		case (FontStyle3)19:
			return 16;
		case (FontStyle3)20:
			return 17;
		case (FontStyle3)21:
			return 18;
		case (FontStyle3)22:
			return 20;
		case (FontStyle3)23:
			return 21;
		case (FontStyle3)24:
			return 22;
		case (FontStyle3)25:
			return 23;
		case (FontStyle3)26:
			return 24;
		case (FontStyle3)27:
			return 25;
		case (FontStyle3)28:
			return 28;
		case (FontStyle3)29:
			return 29;
		default:
			throw new FormulaException((ErrorCode3)6, RecordTableEnumerator.b("", 2));
		}
	}

	/// <summary>
	/// Turns a byte code into a single-bit FlagBits value. Code 2 gives bit 2, 8 gives bit 4, 4 to
	/// 7 give bits 8 to 64, 3 gives bit 128, and 9 to 12 give bits 256 to 2048. Every other byte, 0
	/// and 1 included, gives bit 1.
	/// </summary>
	internal static FlagBits ParseFlagBits(byte value)
	{
		switch (value)
		{
		case 2:
			return (FlagBits)2;
		case 3:
			return (FlagBits)128;
		case 4:
			return (FlagBits)8;
		case 5:
			return (FlagBits)16;
		case 6:
			return (FlagBits)32;
		case 7:
			return (FlagBits)64;
		case 8:
			return (FlagBits)4;
		case 9:
			return (FlagBits)256;
		case 10:
			return (FlagBits)512;
		case 11:
			return (FlagBits)1024;
		case 12:
			return (FlagBits)2048;
		default:
			return (FlagBits)1;
		}
	}

	/// <summary>
	/// Matches single bits only. A combined value such as bit 2 plus bit 4 (6) has no case and
	/// writes 1, which reads back as bit 1.
	/// </summary>
	internal static byte FlagBitsCode(FlagBits value)
	{
		switch (value)
		{
		case (FlagBits)2:
			return 2;
		case (FlagBits)4:
			return 8;
		case (FlagBits)8:
			return 4;
		case (FlagBits)16:
			return 5;
		case (FlagBits)32:
			return 6;
		case (FlagBits)64:
			return 7;
		case (FlagBits)128:
			return 3;
		case (FlagBits)256:
			return 9;
		case (FlagBits)512:
			return 10;
		case (FlagBits)1024:
			return 11;
		case (FlagBits)2048:
			return 12;
		default:
			return 1;
		}
	}

	/// <summary>
	/// Codes 0 to 3 give the single-bit CacheSourceType values 1, 2, 4 and 8. Any other code gives
	/// 1, the same as code 0.
	/// </summary>
	internal static CacheSourceType ParseFillKind(int value)
	{
		switch (value)
		{
		case 0:
			return (CacheSourceType)1;
		case 1:
			return (CacheSourceType)2;
		case 2:
			return (CacheSourceType)4;
		case 3:
			return (CacheSourceType)8;
		default:
			return (CacheSourceType)1;
		}
	}

	/// <summary>
	/// Unlike the other methods, this one is an instance method, so calling it needs a
	/// SpreadsheetRecordMapper object. Bits 1, 2, 4 and 8 write 0 to 3. The combination 3 and any
	/// other value write 0, which reads back as CacheSourceType 1.
	/// </summary>
	internal int FillKindCode(CacheSourceType value)
	{
		switch (value)
		{
		case (CacheSourceType)1:
			return 0;
		case (CacheSourceType)2:
			return 1;
		case (CacheSourceType)3:
			return 0;
		case (CacheSourceType)4:
			return 2;
		case (CacheSourceType)8:
			return 3;
		default:
			return 0;
		}
	}

	/// <summary>
	/// Maps codes 1 to 65 onto PaletteIndex in a permuted order: 1 gives 14 and 18 gives 57. Code
	/// 0, negative codes and codes above 65 give PaletteIndex 55.
	/// </summary>
	internal static PaletteIndex ParsePaletteIndex(int value)
	{
		switch (value)
		{
		case 1:
			return (PaletteIndex)14;
		case 2:
			return (PaletteIndex)43;
		case 3:
			return (PaletteIndex)48;
		case 4:
			return (PaletteIndex)4;
		case 5:
			return (PaletteIndex)13;
		case 6:
			return (PaletteIndex)0;
		case 7:
			return (PaletteIndex)9;
		case 8:
			return (PaletteIndex)3;
		case 9:
			return (PaletteIndex)12;
		case 10:
			return (PaletteIndex)2;
		case 11:
			return (PaletteIndex)11;
		case 12:
			return (PaletteIndex)5;
		case 13:
			return (PaletteIndex)6;
		case 14:
			return (PaletteIndex)7;
		case 15:
			return (PaletteIndex)8;
		case 16:
			return (PaletteIndex)1;
		case 17:
			return (PaletteIndex)10;
		case 18:
			return (PaletteIndex)57;
		case 19:
			return (PaletteIndex)63;
		case 20:
			return (PaletteIndex)58;
		case 21:
			return (PaletteIndex)59;
		case 22:
			return (PaletteIndex)60;
		case 23:
			return (PaletteIndex)61;
		case 24:
			return (PaletteIndex)56;
		case 25:
			return (PaletteIndex)62;
		case 26:
			return (PaletteIndex)16;
		case 27:
			return (PaletteIndex)21;
		case 28:
			return (PaletteIndex)17;
		case 29:
			return (PaletteIndex)15;
		case 30:
			return (PaletteIndex)54;
		case 31:
			return (PaletteIndex)53;
		case 32:
			return (PaletteIndex)65;
		case 33:
			return (PaletteIndex)41;
		case 34:
			return (PaletteIndex)51;
		case 35:
			return (PaletteIndex)25;
		case 36:
			return (PaletteIndex)39;
		case 37:
			return (PaletteIndex)49;
		case 38:
			return (PaletteIndex)23;
		case 39:
			return (PaletteIndex)40;
		case 40:
			return (PaletteIndex)50;
		case 41:
			return (PaletteIndex)24;
		case 42:
			return (PaletteIndex)42;
		case 43:
			return (PaletteIndex)52;
		case 44:
			return (PaletteIndex)26;
		case 45:
			return (PaletteIndex)64;
		case 46:
			return (PaletteIndex)44;
		case 47:
			return (PaletteIndex)45;
		case 48:
			return (PaletteIndex)46;
		case 49:
			return (PaletteIndex)47;
		case 50:
			return (PaletteIndex)27;
		case 51:
			return (PaletteIndex)28;
		case 52:
			return (PaletteIndex)29;
		case 53:
			return (PaletteIndex)30;
		case 54:
			return (PaletteIndex)31;
		case 55:
			return (PaletteIndex)32;
		case 56:
			return (PaletteIndex)33;
		case 57:
			return (PaletteIndex)34;
		case 58:
			return (PaletteIndex)35;
		case 59:
			return (PaletteIndex)36;
		case 60:
			return (PaletteIndex)37;
		case 61:
			return (PaletteIndex)38;
		case 62:
			return (PaletteIndex)20;
		case 63:
			return (PaletteIndex)22;
		case 64:
			return (PaletteIndex)18;
		case 65:
			return (PaletteIndex)19;
		default:
			return (PaletteIndex)55;
		}
	}

	/// <summary>
	/// Inverse of ParsePaletteIndex for PaletteIndex 0 to 65 except 55: 14 writes 1 and 57 writes
	/// 18. PaletteIndex 55, the parser's fallback, writes -1, as does any value outside 0 to 65, so
	/// an unmapped code never comes back as a valid code.
	/// </summary>
	internal static int PaletteIndexCode(PaletteIndex value)
	{
		switch (value)
		{
		case (PaletteIndex)0:
			return 6;
		case (PaletteIndex)1:
			return 16;
		case (PaletteIndex)2:
			return 10;
		case (PaletteIndex)3:
			return 8;
		case (PaletteIndex)4:
			return 4;
		case (PaletteIndex)5:
			return 12;
		case (PaletteIndex)6:
			return 13;
		case (PaletteIndex)7:
			return 14;
		case (PaletteIndex)8:
			return 15;
		case (PaletteIndex)9:
			return 7;
		case (PaletteIndex)10:
			return 17;
		case (PaletteIndex)11:
			return 11;
		case (PaletteIndex)12:
			return 9;
		case (PaletteIndex)13:
			return 5;
		case (PaletteIndex)14:
			return 1;
		case (PaletteIndex)15:
			return 29;
		case (PaletteIndex)16:
			return 26;
		case (PaletteIndex)17:
			return 28;
		case (PaletteIndex)18:
			return 64;
		case (PaletteIndex)19:
			return 65;
		case (PaletteIndex)20:
			return 62;
		case (PaletteIndex)21:
			return 27;
		case (PaletteIndex)22:
			return 63;
		case (PaletteIndex)23:
			return 38;
		case (PaletteIndex)24:
			return 41;
		case (PaletteIndex)25:
			return 35;
		case (PaletteIndex)26:
			return 44;
		case (PaletteIndex)27:
			return 50;
		case (PaletteIndex)28:
			return 51;
		case (PaletteIndex)29:
			return 52;
		case (PaletteIndex)30:
			return 53;
		case (PaletteIndex)31:
			return 54;
		case (PaletteIndex)32:
			return 55;
		case (PaletteIndex)33:
			return 56;
		case (PaletteIndex)34:
			return 57;
		case (PaletteIndex)35:
			return 58;
		case (PaletteIndex)36:
			return 59;
		case (PaletteIndex)37:
			return 60;
		case (PaletteIndex)38:
			return 61;
		case (PaletteIndex)39:
			return 36;
		case (PaletteIndex)40:
			return 39;
		case (PaletteIndex)41:
			return 33;
		case (PaletteIndex)42:
			return 42;
		case (PaletteIndex)43:
			return 2;
		case (PaletteIndex)44:
			return 46;
		case (PaletteIndex)45:
			return 47;
		case (PaletteIndex)46:
			return 48;
		case (PaletteIndex)47:
			return 49;
		case (PaletteIndex)48:
			return 3;
		case (PaletteIndex)49:
			return 37;
		case (PaletteIndex)50:
			return 40;
		case (PaletteIndex)51:
			return 34;
		case (PaletteIndex)52:
			return 43;
		case (PaletteIndex)53:
			return 31;
		case (PaletteIndex)54:
			return 30;
		case (PaletteIndex)55:
			return -1;
		case (PaletteIndex)56:
			return 24;
		case (PaletteIndex)57:
			return 18;
		case (PaletteIndex)58:
			return 20;
		case (PaletteIndex)59:
			return 21;
		case (PaletteIndex)60:
			return 22;
		case (PaletteIndex)61:
			return 23;
		case (PaletteIndex)62:
			return 25;
		case (PaletteIndex)63:
			return 19;
		case (PaletteIndex)64:
			return 45;
		case (PaletteIndex)65:
			return 32;
		default:
			return -1;
		}
	}

	/// <summary>
	/// Code 1 gives WrapMode 0 and code 2 gives WrapMode 1. Code 0 and any other code give WrapMode
	/// 2.
	/// </summary>
	internal static WrapMode ParseWrapMode(int value)
	{
		switch (value)
		{
		case 0:
			return (WrapMode)2;
		case 1:
			return (WrapMode)0;
		case 2:
			return (WrapMode)1;
		default:
			return (WrapMode)2;
		}
	}

	/// <summary>
	/// WrapMode 2 writes 0, the code the parser maps back to 2. An unlisted value also writes 0.
	/// </summary>
	internal static int WrapModeCode(WrapMode value)
	{
		switch (value)
		{
		case (WrapMode)0:
			return 1;
		case (WrapMode)1:
			return 2;
		case (WrapMode)2:
			return 0;
		default:
			return 0;
		}
	}

	/// <summary>
	/// Identity over 0 to 7. Other codes give FieldType2 0.
	/// </summary>
	internal static FieldType2 ParseHorizontalAlign(int value)
	{
		switch (value)
		{
		case 0:
			return (FieldType2)0;
		case 1:
			return (FieldType2)1;
		case 2:
			return (FieldType2)2;
		case 3:
			return (FieldType2)3;
		case 4:
			return (FieldType2)4;
		case 5:
			return (FieldType2)5;
		case 6:
			return (FieldType2)6;
		case 7:
			return (FieldType2)7;
		default:
			return (FieldType2)0;
		}
	}

	/// <summary>
	/// Identity back to 0 to 7, with 0 for any other FieldType2.
	/// </summary>
	internal static int HorizontalAlignCode(FieldType2 value)
	{
		switch (value)
		{
		case (FieldType2)0:
			return 0;
		case (FieldType2)1:
			return 1;
		case (FieldType2)2:
			return 2;
		case (FieldType2)3:
			return 3;
		case (FieldType2)4:
			return 4;
		case (FieldType2)5:
			return 5;
		case (FieldType2)6:
			return 6;
		case (FieldType2)7:
			return 7;
		default:
			return 0;
		}
	}

	/// <summary>
	/// Takes a byte: 1 and 2 keep their value, and every other byte gives StateFlag 0.
	/// </summary>
	internal static StateFlag ParseVerticalAlign(byte value)
	{
		switch (value)
		{
		case 1:
			return (StateFlag)1;
		case 2:
			return (StateFlag)2;
		default:
			return (StateFlag)0;
		}
	}

	/// <summary>
	/// Returns null for 0 and for any byte above 2. Bytes 1 and 2 return the
	/// RecordTableEnumerator.b result for the same literal with key 13.
	/// </summary>
	internal static string FormatByteLabel(byte value)
	{
		int key = 13;
		switch (value)
		{
		case 0:
			return null;
		case 1:
			return RecordTableEnumerator.b("ー婘婑嵔ꙌꙎ슐釒ꅔ煖様⩚瘜神ʠ", key);
		case 2:
			return RecordTableEnumerator.b("ー婘婑嵔ꙌꙎ슐釒ꅔ煖様⩚瘜神ʠ", key);
		default:
			return null;
		}
	}

	/// <summary>
	/// Returns 0 for null. Otherwise it compares name with the string == operator, an ordinal value
	/// comparison, against RecordTableEnumerator.b results for key 19, returning 1 on the first
	/// match and 2 on the second. A name that matches neither also returns 0, the same as null.
	/// </summary>
	internal static byte LookupCode(string name)
	{
		int key = 19;
		if (name == null)
		{
			return 0;
		}
		if (name == RecordTableEnumerator.b("ー婘婑嵔ꙌꙎ슐釒ꅔ煖様⩚瘜神ʠ", key))
		{
			return 1;
		}
		if (name == RecordTableEnumerator.b("ー婘婑嵔ꙌꙎ슐釒ꅔ煖様⩚瘜神ʠ", key))
		{
			return 2;
		}
		return 0;
	}
}
