/*
 * Converts between text and the enum types FunctionId, SlotKind, BorderKind3, MatchResult and
 * AlignmentKind. The ToText overloads switch on an enum value and return the result of a
 * RecordTableEnumerator.b call, an empty string or null. The parse methods work the other way:
 * they compare an input string against RecordTableEnumerator.b results and return a fixed fallback
 * value when nothing matches. ParseItemKind2 is the only method with shared state; it builds a
 * string-to-index dictionary on first use, keeps it in LookupTables.bbhk and reuses it on later
 * calls. Each parse method checks its input for null and returns its fallback in that case.
 */
using System.Collections.Generic;
using MellaRio.Core.Spreadsheet.Collections;


internal partial class CodeMapper
{
	/// <summary>
	/// Every named FunctionId case and the default make one RecordTableEnumerator.b call with
	/// argument 15. A value outside the named members, such as a cast integer, reaches the default
	/// branch instead of throwing.
	/// </summary>
	internal static string ToText(FunctionId A_0)
	{
		switch (A_0)
		{
		case FunctionId.Regular:
			return RecordTableEnumerator.b("", 15);
		case FunctionId.Underline:
			return RecordTableEnumerator.b("", 15);
		case FunctionId.Italic:
			return RecordTableEnumerator.b("", 15);
		case FunctionId.UnderlineItalic:
			return RecordTableEnumerator.b("", 15);
		case FunctionId.Strikeout:
			return RecordTableEnumerator.b("", 15);
		case FunctionId.StrikeoutItalic:
			return RecordTableEnumerator.b("", 15);
		case FunctionId.Bold:
			return RecordTableEnumerator.b("", 15);
		case FunctionId.BoldItalic:
			return RecordTableEnumerator.b("", 15);
		case FunctionId.BoldUnderline:
			return RecordTableEnumerator.b("", 15);
		case FunctionId.BoldUnderlineItalic:
			return RecordTableEnumerator.b("", 15);
		case FunctionId.BoldStrikeout:
			return RecordTableEnumerator.b("", 15);
		case FunctionId.BoldStrikeoutItalic:
			return RecordTableEnumerator.b("", 15);
		case FunctionId.BoldStrikeoutUnderline:
			return RecordTableEnumerator.b("", 15);
		case FunctionId.BoldStrikeoutUnderlineItalic:
			return RecordTableEnumerator.b("", 15);
		case FunctionId.Value14:
			return RecordTableEnumerator.b("", 15);
		case FunctionId.Value15:
			return RecordTableEnumerator.b("", 15);
		case FunctionId.Value16:
			return RecordTableEnumerator.b("", 15);
		case FunctionId.Value17:
			return RecordTableEnumerator.b("", 15);
		case FunctionId.Value18:
			return RecordTableEnumerator.b("", 15);
		case FunctionId.Value19:
			return RecordTableEnumerator.b("", 15);
		case FunctionId.Value20:
			return RecordTableEnumerator.b("", 15);
		case FunctionId.Value21:
			return RecordTableEnumerator.b("", 15);
		case FunctionId.Value22:
			return RecordTableEnumerator.b("", 15);
		case FunctionId.Value23:
			return RecordTableEnumerator.b("", 15);
		case FunctionId.Value24:
			return RecordTableEnumerator.b("", 15);
		case FunctionId.Value25:
			return RecordTableEnumerator.b("", 15);
		case FunctionId.Value26:
			return RecordTableEnumerator.b("", 15);
		case FunctionId.Value27:
			return RecordTableEnumerator.b("", 15);
		case FunctionId.Value28:
			return RecordTableEnumerator.b("", 15);
		case FunctionId.Value29:
			return RecordTableEnumerator.b("", 15);
		case FunctionId.Value30:
			return RecordTableEnumerator.b("", 15);
		case FunctionId.Value31:
			return RecordTableEnumerator.b("", 15);
		case FunctionId.Value32:
			return RecordTableEnumerator.b("", 15);
		case FunctionId.Value33:
			return RecordTableEnumerator.b("", 15);
		case FunctionId.Value34:
			return RecordTableEnumerator.b("", 15);
		default:
			return RecordTableEnumerator.b("", 15);
		}
	}

	/// <summary>
	/// Works in two steps. The cached dictionary maps the string to an int index from 0 to 33, and
	/// the switch then maps that index to a FunctionId. For example, a key stored with index 11
	/// returns Value14, and one stored with 15 returns BoldItalic. The indexes are not FunctionId
	/// values, and the switch is the only link between the two. Adding an entry therefore needs
	/// both a dictionary index and a matching case.
	/// </summary>
	internal static FunctionId ParseItemKind2(string A_0)
	{
		Dictionary<string, int> dictionary;
		string key;
		// The dictionary is built only on a call that finds LookupTables.bbhk null and is reused
		// afterwards. Edits to its keys or indexes take effect only when the table is built.
		if (LookupTables.bbhk == null)
		{
			// The capacity of 34 equals the entry count, so filling the dictionary needs no
			// resize. The collection initializer calls Add, which throws ArgumentException if two
			// keys come out equal, so every key must be distinct.
			dictionary = new Dictionary<string, int>(34)
			{
				{
					RecordTableEnumerator.b("", 18),
					0

				},

				{
					RecordTableEnumerator.b("", 18),
					1

				},

				{
					RecordTableEnumerator.b("", 18),
					2

				},

				{
					RecordTableEnumerator.b("", 18),
					3

				},

				{
					RecordTableEnumerator.b("", 18),
					4

				},

				{
					RecordTableEnumerator.b("", 18),
					5

				},

				{
					RecordTableEnumerator.b("", 18),
					6

				},

				{
					RecordTableEnumerator.b("", 18),
					7

				},

				{
					RecordTableEnumerator.b("", 18),
					8

				},

				{
					RecordTableEnumerator.b("", 18),
					9

				},

				{
					RecordTableEnumerator.b("", 18),
					10

				},

				{
					RecordTableEnumerator.b("", 18),
					11

				},

				{
					RecordTableEnumerator.b("", 18),
					12

				},

				{
					RecordTableEnumerator.b("", 18),
					13

				},

				{
					RecordTableEnumerator.b("", 18),
					14

				},

				{
					RecordTableEnumerator.b("", 18),
					15

				},

				{
					RecordTableEnumerator.b("", 18),
					16

				},

				{
					RecordTableEnumerator.b("", 18),
					17

				},

				{
					RecordTableEnumerator.b("", 18),
					18

				},

				{
					RecordTableEnumerator.b("", 18),
					19

				},

				{
					RecordTableEnumerator.b("", 18),
					20

				},

				{
					RecordTableEnumerator.b("", 18),
					21

				},

				{
					RecordTableEnumerator.b("", 18),
					22

				},

				{
					RecordTableEnumerator.b("", 18),
					23

				},

				{
					RecordTableEnumerator.b("", 18),
					24

				},

				{
					RecordTableEnumerator.b("", 18),
					25

				},

				{
					RecordTableEnumerator.b("", 18),
					26

				},

				{
					RecordTableEnumerator.b("", 18),
					27

				},

				{
					RecordTableEnumerator.b("", 18),
					28

				},

				{
					RecordTableEnumerator.b("", 18),
					29

				},

				{
					RecordTableEnumerator.b("", 18),
					30

				},

				{
					RecordTableEnumerator.b("", 18),
					31

				},

				{
					RecordTableEnumerator.b("", 18),
					32

				},

				{
					RecordTableEnumerator.b("", 18),
					33

				}
			};
			// The field is assigned only after the initializer has added all 34 entries, so the
			// stored table is complete when later calls read it.
			LookupTables.bbhk = dictionary;
		}
		// Null is filtered here because Dictionary.TryGetValue throws ArgumentNullException for a
		// null key.
		if ((key = A_0) != null)
		{
			int num;
			// The lookup uses the default string comparer, so a key matches only if it is exactly
			// equal, including case.
			if (LookupTables.bbhk.TryGetValue(key, out num))
			{
				switch (num)
				{
				case 0:
					return FunctionId.Regular;
				case 1:
					return FunctionId.Underline;
				case 2:
					return FunctionId.Italic;
				case 3:
					return FunctionId.UnderlineItalic;
				case 4:
					return FunctionId.Strikeout;
				case 5:
					return FunctionId.StrikeoutItalic;
				case 6:
					return FunctionId.Bold;
				case 7:
					return FunctionId.BoldStrikeout;
				case 8:
					return FunctionId.BoldStrikeoutItalic;
				case 9:
					return FunctionId.BoldStrikeoutUnderline;
				case 10:
					return FunctionId.BoldStrikeoutUnderlineItalic;
				case 11:
					return FunctionId.Value14;
				case 12:
					return FunctionId.Value15;
				case 13:
					return FunctionId.Value16;
				case 14:
					return FunctionId.Value17;
				case 15:
					return FunctionId.BoldItalic;
				case 16:
					return FunctionId.BoldUnderline;
				case 17:
					return FunctionId.BoldUnderlineItalic;
				case 18:
					return FunctionId.Value18;
				case 19:
					return FunctionId.Value19;
				case 20:
					return FunctionId.Value20;
				case 21:
					return FunctionId.Value21;
				case 22:
					return FunctionId.Value23;
				case 23:
					return FunctionId.Value24;
				case 24:
					return FunctionId.Value25;
				case 25:
					return FunctionId.Value26;
				case 26:
					return FunctionId.Value27;
				case 27:
					return FunctionId.Value28;
				case 28:
					return FunctionId.Value29;
				case 29:
					return FunctionId.Value30;
				case 30:
					return FunctionId.Value31;
				case 31:
					return FunctionId.Value32;
				case 32:
					return FunctionId.Value33;
				case 33:
					return FunctionId.Value34;
				}
			}
		}
		// This line is reached for null, for an unknown string, or for an index without a case.
		// Cases 0 to 33 cover all 34 stored indexes, so in practice only the first two apply.
		// Value22 has no index of its own.
		return FunctionId.Value22;
	}

	/// <summary>
	/// C# matches case labels by value, not by position, so Cross still reaches its own branch even
	/// though it follows default. Only values outside the six named members take the default
	/// branch.
	/// </summary>
	internal static string ToText(SlotKind A_0)
	{
		switch (A_0)
		{
		case SlotKind.Horizontal:
			return RecordTableEnumerator.b("", 19);
		case SlotKind.Vertical:
			return RecordTableEnumerator.b("", 19);
		case SlotKind.BackwardDiagonal:
			return RecordTableEnumerator.b("", 19);
		case SlotKind.ForwardDiagonal:
			return RecordTableEnumerator.b("", 19);
		case SlotKind.DiagonalCross:
			return RecordTableEnumerator.b("", 19);
		default:
			return RecordTableEnumerator.b("", 19);
		case SlotKind.Cross:
			return RecordTableEnumerator.b("", 19);
		}
	}

	/// <summary>
	/// Compares the input in turn against six RecordTableEnumerator.b results with argument 17,
	/// using string ==, which is an ordinal, case-sensitive value comparison, and the first equal
	/// one decides. Null or no match returns Horizontal, the same value as the first test, so a
	/// caller cannot tell a Horizontal match from a miss.
	/// </summary>
	internal static SlotKind ParseOrientation3(string A_0)
	{
		string text;
		if ((text = A_0) != null)
		{
			if (text == RecordTableEnumerator.b("", 17))
			{
				return SlotKind.Horizontal;
			}
			if (text == RecordTableEnumerator.b("", 17))
			{
				return SlotKind.Vertical;
			}
			if (text == RecordTableEnumerator.b("", 17))
			{
				return SlotKind.BackwardDiagonal;
			}
			if (text == RecordTableEnumerator.b("", 17))
			{
				return SlotKind.ForwardDiagonal;
			}
			if (text == RecordTableEnumerator.b("", 17))
			{
				return SlotKind.DiagonalCross;
			}
			if (text == RecordTableEnumerator.b("", 17))
			{
				return SlotKind.Cross;
			}
		}
		return SlotKind.Horizontal;
	}

	/// <summary>
	/// Uses the same first-match scheme with argument 18 and five candidates. Times has no test of
	/// its own and is returned for null or any unmatched string.
	/// </summary>
	internal static BorderKind3 ParsePatternType(string A_0)
	{
		string text;
		if ((text = A_0) != null)
		{
			if (text == RecordTableEnumerator.b("", 18))
			{
				return BorderKind3.Courier;
			}
			if (text == RecordTableEnumerator.b("", 18))
			{
				return BorderKind3.HelveticaBold;
			}
			if (text == RecordTableEnumerator.b("", 18))
			{
				return BorderKind3.TimesItalic;
			}
			if (text == RecordTableEnumerator.b("", 18))
			{
				return BorderKind3.HelveticaBoldItalic;
			}
			if (text == RecordTableEnumerator.b("", 18))
			{
				return BorderKind3.HelveticaItalic;
			}
		}
		return BorderKind3.Times;
	}

	/// <summary>
	/// Covers the same five members that ParsePatternType tests for, each with argument 19. Times
	/// and any other value fall out of the switch and return an empty string.
	/// </summary>
	internal static string ToText(BorderKind3 A_0)
	{
		switch (A_0)
		{
		case BorderKind3.Courier:
			return RecordTableEnumerator.b("", 19);
		case BorderKind3.HelveticaBold:
			return RecordTableEnumerator.b("", 19);
		case BorderKind3.TimesItalic:
			return RecordTableEnumerator.b("", 19);
		case BorderKind3.HelveticaBoldItalic:
			return RecordTableEnumerator.b("", 19);
		case BorderKind3.HelveticaItalic:
			return RecordTableEnumerator.b("", 19);
		}
		return "";
	}

	/// <summary>
	/// Typewriter and HelveticaBold are tested explicitly, and every other MatchResult value,
	/// including undefined ones, takes the final call. All three calls use argument 3.
	/// </summary>
	internal static string ToText(MatchResult A_0)
	{
		if (A_0 == MatchResult.Typewriter)
		{
			return RecordTableEnumerator.b("", 3);
		}
		if (A_0 == MatchResult.HelveticaBold)
		{
			return RecordTableEnumerator.b("", 3);
		}
		return RecordTableEnumerator.b("", 3);
	}

	/// <summary>
	/// Callers must handle null here, because Right returns null, as does any value outside the six
	/// named members. Left, Center, Fill, Justify and Distributed each return a call with argument
	/// 10.
	/// </summary>
	internal static string ToText(AlignmentKind A_0)
	{
		switch (A_0)
		{
		case AlignmentKind.Left:
			return RecordTableEnumerator.b("", 10);
		case AlignmentKind.Center:
			return RecordTableEnumerator.b("", 10);
		case AlignmentKind.Right:
			return null;
		case AlignmentKind.Fill:
			return RecordTableEnumerator.b("", 10);
		case AlignmentKind.Justify:
			return RecordTableEnumerator.b("", 10);
		case AlignmentKind.Distributed:
			return RecordTableEnumerator.b("", 10);
		default:
			return null;
		}
	}
}
