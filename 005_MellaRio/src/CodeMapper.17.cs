/*
 * Converts enum values to and from their text forms. The Read methods turn a string into an enum
 * value, and the Describe methods turn an enum value back into a string produced by
 * RecordTableEnumerator.Decode. ReadTokenCode and ReadKeyword build a string-to-index dictionary
 * on their first call and keep it in LookupTables, so later calls reuse it; a switch then turns
 * the index into the enum member. Null input is checked before any lookup. Unknown text falls back
 * to a default member in most readers, but ReadKeyword throws FormulaException instead.
 */
using System.Collections.Generic;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class CodeMapper
{
	/// <summary>
	/// Only Portrait and Landscape have a text form; any other value, including an undefined one
	/// cast from an int, returns null, so callers must handle a null result.
	/// </summary>
	internal static string DescribeConversion(PageLayout3 layout)
	{
		switch (layout)
		{
			case PageLayout3.Portrait:
				return RecordTableEnumerator.Decode("", 16);
			case PageLayout3.Landscape:
				return RecordTableEnumerator.Decode("", 16);
			default:
				return null;
		}
	}

	/// <summary>
	/// The candidates are tested in order with ordinal, case-sensitive string equality, and the
	/// first match wins. Null input and text that matches nothing both give ActiveFilter.Default.
	/// </summary>
	internal static ActiveFilter ReadOutcome(string text)
	{
		if (text == null)
		{
			return ActiveFilter.Default;
		}
		if (text == RecordTableEnumerator.Decode("", 13))
		{
			return ActiveFilter.Include;
		}
		if (text == RecordTableEnumerator.Decode("", 13))
		{
			return ActiveFilter.Default;
		}
		if (text == RecordTableEnumerator.Decode("", 13))
		{
			return ActiveFilter.Exclude;
		}
		return ActiveFilter.Default;
	}

	/// <summary>
	/// Never returns null: the default branch also covers integers cast to ActiveFilter that match
	/// no named member.
	/// </summary>
	internal static string DescribeOutcome(ActiveFilter filter)
	{
		switch (filter)
		{
			case ActiveFilter.Include:
				return RecordTableEnumerator.Decode("", 7);
			case ActiveFilter.Default:
				return RecordTableEnumerator.Decode("", 7);
			case ActiveFilter.Exclude:
				return RecordTableEnumerator.Decode("", 7);
			default:
				return RecordTableEnumerator.Decode("", 7);
		}
	}

	/// <summary>
	/// Null or unrecognised text gives BorderIndex.None, and so does the entry mapped to index 6,
	/// so callers cannot tell those cases apart from the result.
	/// </summary>
	internal static BorderIndex ReadTokenCode(string text)
	{
		if (text == null)
		{
			return BorderIndex.None;
		}
		// The table is built only while the shared field is still null, and it is stored only
		// after all ten entries are added. Dictionary.Add throws ArgumentException on a repeated
		// key, so every decoded key must be distinct.
		if (LookupTables.TokenCodes == null)
		{
			Dictionary<string, int> codes = new Dictionary<string, int>(10);
			codes.Add(RecordTableEnumerator.Decode("", 6), 0);
			codes.Add(RecordTableEnumerator.Decode("", 6), 1);
			codes.Add(RecordTableEnumerator.Decode("", 6), 2);
			codes.Add(RecordTableEnumerator.Decode("", 6), 3);
			codes.Add(RecordTableEnumerator.Decode("", 6), 4);
			codes.Add(RecordTableEnumerator.Decode("", 6), 5);
			codes.Add(RecordTableEnumerator.Decode("", 6), 6);
			codes.Add(RecordTableEnumerator.Decode("", 6), 7);
			codes.Add(RecordTableEnumerator.Decode("", 6), 8);
			codes.Add(RecordTableEnumerator.Decode("", 6), 9);
			LookupTables.TokenCodes = codes;
		}
		int index;
		// The default string comparer is used, so a key matches only with the exact same case.
		if (!LookupTables.TokenCodes.TryGetValue(text, out index))
		{
			return BorderIndex.None;
		}
		// The stored indexes are not in enum order. For example, text whose entry holds 3 returns
		// Outline, and text whose entry holds 4 returns Bottom.
		switch (index)
		{
			case 0:
				return BorderIndex.Left;
			case 1:
				return BorderIndex.Top;
			case 2:
				return BorderIndex.Right;
			case 3:
				return BorderIndex.Outline;
			case 4:
				return BorderIndex.Bottom;
			case 5:
				return BorderIndex.InsideVertical;
			case 6:
				return BorderIndex.None;
			case 7:
				return BorderIndex.DiagonalDown;
			case 8:
				return BorderIndex.InsideHorizontal;
			case 9:
				return BorderIndex.DiagonalUp;
			default:
				return BorderIndex.None;
		}
	}

	/// <summary>
	/// Has one branch for each BorderIndex member that ReadTokenCode can produce. The default
	/// branch handles values cast from integers, so the method never returns null.
	/// </summary>
	internal static string DescribeTokenCode(BorderIndex index)
	{
		switch (index)
		{
			case BorderIndex.None:
				return RecordTableEnumerator.Decode("", 1);
			case BorderIndex.Left:
				return RecordTableEnumerator.Decode("", 1);
			case BorderIndex.Top:
				return RecordTableEnumerator.Decode("", 1);
			case BorderIndex.Right:
				return RecordTableEnumerator.Decode("", 1);
			case BorderIndex.Bottom:
				return RecordTableEnumerator.Decode("", 1);
			case BorderIndex.InsideVertical:
				return RecordTableEnumerator.Decode("", 1);
			case BorderIndex.InsideHorizontal:
				return RecordTableEnumerator.Decode("", 1);
			case BorderIndex.DiagonalDown:
				return RecordTableEnumerator.Decode("", 1);
			case BorderIndex.DiagonalUp:
				return RecordTableEnumerator.Decode("", 1);
			case BorderIndex.Outline:
				return RecordTableEnumerator.Decode("", 1);
			default:
				return RecordTableEnumerator.Decode("", 1);
		}
	}

	/// <summary>
	/// Null input and text that matches none of the three candidates both give Horizontal, the same
	/// result as the third explicit match.
	/// </summary>
	internal static Orientation2 ReadResultKind(string text)
	{
		if (text == null)
		{
			return Orientation2.Horizontal;
		}
		if (text == RecordTableEnumerator.Decode("", 7))
		{
			return Orientation2.Stacked;
		}
		if (text == RecordTableEnumerator.Decode("", 7))
		{
			return Orientation2.Downward;
		}
		if (text == RecordTableEnumerator.Decode("", 7))
		{
			return Orientation2.Horizontal;
		}
		return Orientation2.Horizontal;
	}

	/// <summary>
	/// Only Downward and Stacked have their own branches; Horizontal and any undefined value take
	/// the default branch.
	/// </summary>
	internal static string DescribeResult(Orientation2 orientation)
	{
		switch (orientation)
		{
			case Orientation2.Downward:
				return RecordTableEnumerator.Decode("", 12);
			case Orientation2.Stacked:
				return RecordTableEnumerator.Decode("", 12);
			default:
				return RecordTableEnumerator.Decode("", 12);
		}
	}

	/// <summary>
	/// Unlike the other readers, this one has no fallback member: null or unknown text throws
	/// FormulaException with ErrorCode3.InvalidKeyword, so callers must catch it or validate the
	/// text first.
	/// </summary>
	internal static FontStyle3 ReadKeyword(string text)
	{
		if (text == null)
		{
			throw new FormulaException(ErrorCode3.InvalidKeyword, RecordTableEnumerator.Decode("", 13));
		}
		if (LookupTables.Keywords == null)
		{
			// The capacity of 28 matches the entries for indexes 0 through 27, so the dictionary
			// does not have to grow while it is filled.
			Dictionary<string, int> keywords = new Dictionary<string, int>(28);
			keywords.Add(RecordTableEnumerator.Decode("", 13), 0);
			keywords.Add(RecordTableEnumerator.Decode("", 13), 1);
			keywords.Add(RecordTableEnumerator.Decode("", 13), 2);
			keywords.Add(RecordTableEnumerator.Decode("", 13), 3);
			keywords.Add(RecordTableEnumerator.Decode("", 13), 4);
			keywords.Add(RecordTableEnumerator.Decode("", 13), 5);
			keywords.Add(RecordTableEnumerator.Decode("", 13), 6);
			keywords.Add(RecordTableEnumerator.Decode("", 13), 7);
			keywords.Add(RecordTableEnumerator.Decode("", 13), 8);
			keywords.Add(RecordTableEnumerator.Decode("", 13), 9);
			keywords.Add(RecordTableEnumerator.Decode("", 13), 10);
			keywords.Add(RecordTableEnumerator.Decode("", 13), 11);
			keywords.Add(RecordTableEnumerator.Decode("", 13), 12);
			keywords.Add(RecordTableEnumerator.Decode("", 13), 13);
			keywords.Add(RecordTableEnumerator.Decode("", 13), 14);
			keywords.Add(RecordTableEnumerator.Decode("", 13), 15);
			keywords.Add(RecordTableEnumerator.Decode("", 13), 16);
			keywords.Add(RecordTableEnumerator.Decode("", 13), 17);
			keywords.Add(RecordTableEnumerator.Decode("", 13), 18);
			keywords.Add(RecordTableEnumerator.Decode("", 13), 19);
			keywords.Add(RecordTableEnumerator.Decode("", 13), 20);
			keywords.Add(RecordTableEnumerator.Decode("", 13), 21);
			keywords.Add(RecordTableEnumerator.Decode("", 13), 22);
			keywords.Add(RecordTableEnumerator.Decode("", 13), 23);
			keywords.Add(RecordTableEnumerator.Decode("", 13), 24);
			keywords.Add(RecordTableEnumerator.Decode("", 13), 25);
			keywords.Add(RecordTableEnumerator.Decode("", 13), 26);
			keywords.Add(RecordTableEnumerator.Decode("", 13), 27);
			LookupTables.Keywords = keywords;
		}
		int index;
		// A miss here throws, in the same way as null input, rather than returning a member.
		if (!LookupTables.Keywords.TryGetValue(text, out index))
		{
			throw new FormulaException(ErrorCode3.InvalidKeyword, RecordTableEnumerator.Decode("", 13));
		}
		// Indexes map to styles out of numeric order. For example, index 0 gives Style18, index 14
		// gives Style1 and index 27 gives Style0. The default branch is reached only if the shared
		// table holds a value outside 0 to 27.
		switch (index)
		{
			case 0:
				return FontStyle3.Style18;
			case 1:
				return FontStyle3.Style8;
			case 2:
				return FontStyle3.Style3;
			case 3:
				return FontStyle3.Style22;
			case 4:
				return FontStyle3.Style11;
			case 5:
				return FontStyle3.Style5;
			case 6:
				return FontStyle3.Style25;
			case 7:
				return FontStyle3.Style15;
			case 8:
				return FontStyle3.Style19;
			case 9:
				return FontStyle3.Style13;
			case 10:
				return FontStyle3.Style9;
			case 11:
				return FontStyle3.Style7;
			case 12:
				return FontStyle3.Style12;
			case 13:
				return FontStyle3.Style14;
			case 14:
				return FontStyle3.Style1;
			case 15:
				return FontStyle3.Style2;
			case 16:
				return FontStyle3.Style4;
			case 17:
				return FontStyle3.Style23;
			case 18:
				return FontStyle3.Style6;
			case 19:
				return FontStyle3.Style26;
			case 20:
				return FontStyle3.Style16;
			case 21:
				return FontStyle3.Style20;
			case 22:
				return FontStyle3.Style24;
			case 23:
				return FontStyle3.Style27;
			case 24:
				return FontStyle3.Style17;
			case 25:
				return FontStyle3.Style21;
			case 26:
				return FontStyle3.Style10;
			case 27:
				return FontStyle3.Style0;
			default:
				throw new FormulaException(ErrorCode3.InvalidKeyword, RecordTableEnumerator.Decode("", 13));
		}
	}
}
