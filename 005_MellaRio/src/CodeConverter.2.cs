/*
 * Converts between text and the ResultKind2, ShortCode, LongCode and CellDataType enumerations,
 * and joins runs of RecordItem entries into text. Each Parse method rejects null, builds a
 * string-to-position dictionary on its first call and stores it in a static LookupTables field so
 * later calls reuse it, then turns the position into an enum member through a switch. The code
 * Format methods go the other way with one switch case per member. The Parse and code Format
 * methods report null, unknown or unmatched input by throwing FormulaException with
 * ErrorCode.InvalidArgument. Every string here comes from RecordTableEnumerator.b with a fixed
 * index, including keys, separators and messages.
 */
using System.Collections;
using System.Collections.Generic;
using System.Text;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class CodeConverter
{
	/// <summary>
	/// Maps text to a ResultKind2 member. Matching is exact because the dictionary uses the default
	/// ordinal, case-sensitive string comparer, so text that differs only in case or in surrounding
	/// spaces is rejected.
	/// </summary>
	internal static ResultKind2 ParseKind(string text)
	{
		// Null is rejected before the lookup because TryGetValue would throw ArgumentNullException
		// on a null key instead of FormulaException.
		if (text == null)
		{
			throw new FormulaException(ErrorCode.InvalidArgument, RecordTableEnumerator.b("", 14));
		}
		// The table is built only while the cached field is null, and every later call reuses it.
		// The capacity of 8 equals the number of entries added, so the dictionary never has to
		// grow.
		if (LookupTables.KindLookup == null)
		{
			Dictionary<string, int> dictionary = new Dictionary<string, int>(8);
			dictionary.Add(RecordTableEnumerator.b("", 14), 0);
			dictionary.Add(RecordTableEnumerator.b("", 37), 1);
			dictionary.Add(RecordTableEnumerator.b("", 41), 2);
			dictionary.Add(RecordTableEnumerator.b("", 48), 3);
			dictionary.Add(RecordTableEnumerator.b("", 53), 4);
			dictionary.Add(RecordTableEnumerator.b("", 61), 5);
			dictionary.Add(RecordTableEnumerator.b("", 65), 6);
			dictionary.Add(RecordTableEnumerator.b("", 68), 7);
			// The field is assigned only after every Add has finished. If Add throws on a
			// duplicate key, the field stays null and the next call rebuilds the table.
			LookupTables.KindLookup = dictionary;
		}
		// Text that is not in the table throws the same FormulaException as null input, so callers
		// cannot tell the two cases apart by error code.
		if (!LookupTables.KindLookup.TryGetValue(text, out int value))
		{
			throw new FormulaException(ErrorCode.InvalidArgument, RecordTableEnumerator.b("", 14));
		}
		// The stored number is a position, not the enum value, and this switch reorders it. For
		// example, text registered at position 2 yields Value4 and position 7 yields Value1.
		// Editing only the table or only this switch changes which member a string parses to.
		switch (value)
		{
		case 0:
			return ResultKind2.Value7;
		case 1:
			return ResultKind2.Value0;
		case 2:
			return ResultKind2.Value4;
		case 3:
			return ResultKind2.Value2;
		case 4:
			return ResultKind2.Value3;
		case 5:
			return ResultKind2.Value6;
		case 6:
			return ResultKind2.Value5;
		case 7:
			return ResultKind2.Value1;
		default:
			throw new FormulaException(ErrorCode.InvalidArgument, RecordTableEnumerator.b("", 14));
		}
	}

	/// <summary>
	/// Returns the text for a ShortCode, with its own case for each of Code0 through Code8 and
	/// index 16. Any other value, such as an integer cast to ShortCode, throws FormulaException.
	/// </summary>
	internal static string FormatCode(ShortCode code)
	{
		switch (code)
		{
		case ShortCode.Code0:
			return RecordTableEnumerator.b("", 16);
		case ShortCode.Code1:
			return RecordTableEnumerator.b("", 16);
		case ShortCode.Code2:
			return RecordTableEnumerator.b("", 16);
		case ShortCode.Code3:
			return RecordTableEnumerator.b("", 16);
		case ShortCode.Code4:
			return RecordTableEnumerator.b("", 16);
		case ShortCode.Code5:
			return RecordTableEnumerator.b("", 16);
		case ShortCode.Code6:
			return RecordTableEnumerator.b("", 16);
		case ShortCode.Code7:
			return RecordTableEnumerator.b("", 16);
		case ShortCode.Code8:
			return RecordTableEnumerator.b("", 16);
		default:
			throw new FormulaException(ErrorCode.InvalidArgument, RecordTableEnumerator.b("", 16));
		}
	}

	/// <summary>
	/// Second text form for ShortCode, drawn with index 9 instead of 16. It covers the same nine
	/// members and throws the same way for any other value.
	/// </summary>
	internal static string FormatShortCode(ShortCode code)
	{
		switch (code)
		{
		case ShortCode.Code0:
			return RecordTableEnumerator.b("", 9);
		case ShortCode.Code1:
			return RecordTableEnumerator.b("", 9);
		case ShortCode.Code2:
			return RecordTableEnumerator.b("", 9);
		case ShortCode.Code3:
			return RecordTableEnumerator.b("", 9);
		case ShortCode.Code4:
			return RecordTableEnumerator.b("", 9);
		case ShortCode.Code5:
			return RecordTableEnumerator.b("", 9);
		case ShortCode.Code6:
			return RecordTableEnumerator.b("", 9);
		case ShortCode.Code7:
			return RecordTableEnumerator.b("", 9);
		case ShortCode.Code8:
			return RecordTableEnumerator.b("", 9);
		default:
			throw new FormulaException(ErrorCode.InvalidArgument, RecordTableEnumerator.b("", 9));
		}
	}

	/// <summary>
	/// Parses text into a ShortCode in the same three steps as ParseKind: reject null, build and
	/// cache the eight-entry table on first use, then map the stored position to a member.
	/// </summary>
	internal static ShortCode ParseShortCode(string text)
	{
		if (text == null)
		{
			throw new FormulaException(ErrorCode.InvalidArgument, RecordTableEnumerator.b("", 6));
		}
		if (LookupTables.ShortCodeLookup == null)
		{
			Dictionary<string, int> dictionary = new Dictionary<string, int>(8);
			dictionary.Add(RecordTableEnumerator.b("", 6), 0);
			dictionary.Add(RecordTableEnumerator.b("", 29), 1);
			dictionary.Add(RecordTableEnumerator.b("", 35), 2);
			dictionary.Add(RecordTableEnumerator.b("", 41), 3);
			dictionary.Add(RecordTableEnumerator.b("", 44), 4);
			dictionary.Add(RecordTableEnumerator.b("", 48), 5);
			dictionary.Add(RecordTableEnumerator.b("", 54), 6);
			dictionary.Add(RecordTableEnumerator.b("", 57), 7);
			LookupTables.ShortCodeLookup = dictionary;
		}
		if (!LookupTables.ShortCodeLookup.TryGetValue(text, out int value))
		{
			throw new FormulaException(ErrorCode.InvalidArgument, RecordTableEnumerator.b("", 6));
		}
		// Positions 2 and 3 swap to Code3 and Code2, and positions 4 and 5 swap to Code5 and
		// Code4. Position 6 yields Code7 and position 7 yields Code8.
		switch (value)
		{
		case 0:
			return ShortCode.Code0;
		case 1:
			return ShortCode.Code1;
		case 2:
			return ShortCode.Code3;
		case 3:
			return ShortCode.Code2;
		case 4:
			return ShortCode.Code5;
		case 5:
			return ShortCode.Code4;
		case 6:
			return ShortCode.Code7;
		case 7:
			return ShortCode.Code8;
		default:
			throw new FormulaException(ErrorCode.InvalidArgument, RecordTableEnumerator.b("", 6));
		}
	}

	/// <summary>
	/// Joins items from index start up to but not including end, placing the separator before every
	/// item except the first. For start 2 and end 5 it writes item 2, separator, item 3, separator,
	/// item 4. When end is not above start the loop never runs and the result has no characters.
	/// </summary>
	internal static string FormatRange(ArrayList items, int start, int end)
	{
		StringBuilder stringBuilder = new StringBuilder();
		for (int i = start; i < end; i++)
		{
			if (i > start)
			{
				stringBuilder.Append(RecordTableEnumerator.b("", 3));
			}
			// Every element in the range must be a RecordItem, or the cast throws
			// InvalidCastException. An index outside the list makes ArrayList throw
			// ArgumentOutOfRangeException.
			RecordItem value = (RecordItem)items[i];
			stringBuilder.Append(FormatItem(value));
		}
		return stringBuilder.ToString();
	}

	/// <summary>
	/// Same join as FormatRange, but it uses the separator from index 5 and formats each item with
	/// FormatItemShort.
	/// </summary>
	internal static string FormatRangeShort(ArrayList items, int start, int end)
	{
		StringBuilder stringBuilder = new StringBuilder();
		for (int i = start; i < end; i++)
		{
			if (i > start)
			{
				stringBuilder.Append(RecordTableEnumerator.b("", 5));
			}
			RecordItem value = (RecordItem)items[i];
			stringBuilder.Append(FormatItemShort(value));
		}
		return stringBuilder.ToString();
	}

	/// <summary>
	/// Returns the text for each of the 19 members Code0 through Code18, using index 9. Any other
	/// LongCode value throws FormulaException.
	/// </summary>
	internal static string FormatLongCode(LongCode code)
	{
		switch (code)
		{
		case LongCode.Code0:
			return RecordTableEnumerator.b("", 9);
		case LongCode.Code1:
			return RecordTableEnumerator.b("", 9);
		case LongCode.Code2:
			return RecordTableEnumerator.b("", 9);
		case LongCode.Code3:
			return RecordTableEnumerator.b("", 9);
		case LongCode.Code4:
			return RecordTableEnumerator.b("", 9);
		case LongCode.Code5:
			return RecordTableEnumerator.b("", 9);
		case LongCode.Code6:
			return RecordTableEnumerator.b("", 9);
		case LongCode.Code7:
			return RecordTableEnumerator.b("", 9);
		case LongCode.Code8:
			return RecordTableEnumerator.b("", 9);
		case LongCode.Code9:
			return RecordTableEnumerator.b("", 9);
		case LongCode.Code10:
			return RecordTableEnumerator.b("", 9);
		case LongCode.Code11:
			return RecordTableEnumerator.b("", 9);
		case LongCode.Code12:
			return RecordTableEnumerator.b("", 9);
		case LongCode.Code13:
			return RecordTableEnumerator.b("", 9);
		case LongCode.Code14:
			return RecordTableEnumerator.b("", 9);
		case LongCode.Code15:
			return RecordTableEnumerator.b("", 9);
		case LongCode.Code16:
			return RecordTableEnumerator.b("", 9);
		case LongCode.Code17:
			return RecordTableEnumerator.b("", 9);
		case LongCode.Code18:
			return RecordTableEnumerator.b("", 9);
		default:
			throw new FormulaException(ErrorCode.InvalidArgument, RecordTableEnumerator.b("", 9));
		}
	}

	/// <summary>
	/// Parses text into a LongCode with the same null check, cached table and position switch as
	/// ParseKind, over 19 entries.
	/// </summary>
	internal static LongCode ParseLongCode(string text)
	{
		if (text == null)
		{
			throw new FormulaException(ErrorCode.InvalidArgument, RecordTableEnumerator.b("", 18));
		}
		if (LookupTables.LongCodeLookup == null)
		{
			// The capacity of 19 matches the 19 keys added below.
			Dictionary<string, int> dictionary = new Dictionary<string, int>(19);
			dictionary.Add(RecordTableEnumerator.b("", 18), 0);
			dictionary.Add(RecordTableEnumerator.b("", 60), 1);
			dictionary.Add(RecordTableEnumerator.b("", 73), 2);
			dictionary.Add(RecordTableEnumerator.b("", 97), 3);
			dictionary.Add(RecordTableEnumerator.b("", 107), 4);
			dictionary.Add(RecordTableEnumerator.b("", 115), 5);
			dictionary.Add(RecordTableEnumerator.b("", 124), 6);
			dictionary.Add(RecordTableEnumerator.b("", 131), 7);
			dictionary.Add(RecordTableEnumerator.b("", 140), 8);
			dictionary.Add(RecordTableEnumerator.b("", 145), 9);
			dictionary.Add(RecordTableEnumerator.b("", 170), 10);
			dictionary.Add(RecordTableEnumerator.b("", 178), 11);
			dictionary.Add(RecordTableEnumerator.b("", 186), 12);
			dictionary.Add(RecordTableEnumerator.b("", 195), 13);
			dictionary.Add(RecordTableEnumerator.b("", 202), 14);
			dictionary.Add(RecordTableEnumerator.b("", 214), 15);
			dictionary.Add(RecordTableEnumerator.b("", 219), 16);
			dictionary.Add(RecordTableEnumerator.b("", 225), 17);
			dictionary.Add(RecordTableEnumerator.b("", 234), 18);
			LookupTables.LongCodeLookup = dictionary;
		}
		if (!LookupTables.LongCodeLookup.TryGetValue(text, out int value))
		{
			throw new FormulaException(ErrorCode.InvalidArgument, RecordTableEnumerator.b("", 18));
		}
		// Positions do not follow declaration order. Positions 2 and 3 swap to Code3 and Code2,
		// and positions 5 and 6 jump to Code17 and Code18. From 7 to 18, each position p yields
		// the member numbered p minus 2, so position 10 yields Code8.
		switch (value)
		{
		case 0:
			return LongCode.Code0;
		case 1:
			return LongCode.Code1;
		case 2:
			return LongCode.Code3;
		case 3:
			return LongCode.Code2;
		case 4:
			return LongCode.Code4;
		case 5:
			return LongCode.Code17;
		case 6:
			return LongCode.Code18;
		case 7:
			return LongCode.Code5;
		case 8:
			return LongCode.Code6;
		case 9:
			return LongCode.Code7;
		case 10:
			return LongCode.Code8;
		case 11:
			return LongCode.Code9;
		case 12:
			return LongCode.Code10;
		case 13:
			return LongCode.Code11;
		case 14:
			return LongCode.Code12;
		case 15:
			return LongCode.Code13;
		case 16:
			return LongCode.Code14;
		case 17:
			return LongCode.Code15;
		case 18:
			return LongCode.Code16;
		default:
			throw new FormulaException(ErrorCode.InvalidArgument, RecordTableEnumerator.b("", 18));
		}
	}

	/// <summary>
	/// Returns the text for each of the fourteen members Type0 through Type13, using index 17. Any
	/// other CellDataType value throws FormulaException.
	/// </summary>
	internal static string FormatTypeCode(CellDataType type)
	{
		switch (type)
		{
		case CellDataType.Type0:
			return RecordTableEnumerator.b("", 17);
		case CellDataType.Type1:
			return RecordTableEnumerator.b("", 17);
		case CellDataType.Type2:
			return RecordTableEnumerator.b("", 17);
		case CellDataType.Type3:
			return RecordTableEnumerator.b("", 17);
		case CellDataType.Type4:
			return RecordTableEnumerator.b("", 17);
		case CellDataType.Type5:
			return RecordTableEnumerator.b("", 17);
		case CellDataType.Type6:
			return RecordTableEnumerator.b("", 17);
		case CellDataType.Type7:
			return RecordTableEnumerator.b("", 17);
		case CellDataType.Type8:
			return RecordTableEnumerator.b("", 17);
		case CellDataType.Type9:
			return RecordTableEnumerator.b("", 17);
		case CellDataType.Type10:
			return RecordTableEnumerator.b("", 17);
		case CellDataType.Type11:
			return RecordTableEnumerator.b("", 17);
		case CellDataType.Type12:
			return RecordTableEnumerator.b("", 17);
		case CellDataType.Type13:
			return RecordTableEnumerator.b("", 17);
		default:
			throw new FormulaException(ErrorCode.InvalidArgument, RecordTableEnumerator.b("", 17));
		}
	}
}
