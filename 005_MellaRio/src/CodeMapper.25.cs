/*
 * Converts between several enums and their text forms, and builds a header string from a file path
 * and a sheet part. Each enum has a GetKindName overload that maps a member to its text through a
 * switch. Most enums also have a parse method that turns text back into a member and falls back to
 * a fixed member when the text is not recognised. The larger parsers build a string-to-index
 * dictionary once, store it in a shared LookupTables field, and reuse it on later calls.
 * BuildHeader relies on GetFileStem to pull the stem out of the path.
 */
using System;
using System.Collections.Generic;
using System.Text;

internal partial class CodeMapper
{
	/// <summary>
	/// Returns the text for a colour space kind, or null for any value outside Kind0 to Kind9,
	/// including Unknown.
	/// </summary>
	internal static string GetKindName(ColorSpaceKind A_0)
	{
		switch (A_0)
		{
		case ColorSpaceKind.Kind0:
			return "";
		case ColorSpaceKind.Kind1:
			return "";
		case ColorSpaceKind.Kind2:
			return "";
		case ColorSpaceKind.Kind3:
			return "";
		case ColorSpaceKind.Kind4:
			return "";
		case ColorSpaceKind.Kind5:
			return "";
		case ColorSpaceKind.Kind6:
			return "";
		case ColorSpaceKind.Kind7:
			return "";
		case ColorSpaceKind.Kind8:
			return "";
		case ColorSpaceKind.Kind9:
			return "";
		}
		return null;
	}

	/// <summary>
	/// Null input skips the lookup, because Dictionary.TryGetValue throws on a null key, and
	/// returns Unknown, as any unmatched text does.
	/// </summary>
	internal static ColorSpaceKind ParseTableKind(string A_0)
	{
		if (A_0 != null)
		{
			int num;
			// Builds the table only while the shared field is still null, so every later call
			// reuses the same dictionary.
			if (LookupTables.TableKindMap == null)
			{
				Dictionary<string, int> dictionary = new Dictionary<string, int>(10);
				dictionary.Add("", 0);
				dictionary.Add("", 1);
				dictionary.Add("", 2);
				dictionary.Add("", 3);
				dictionary.Add("", 4);
				dictionary.Add("", 5);
				dictionary.Add("", 6);
				dictionary.Add("", 7);
				dictionary.Add("", 8);
				dictionary.Add("", 9);
				LookupTables.TableKindMap = dictionary;
			}
			if (LookupTables.TableKindMap.TryGetValue(A_0, out num))
			{
				// The stored index is turned into an enum member here, so the dictionary only has
				// to hold plain ints.
				switch (num)
				{
				case 0:
					return ColorSpaceKind.Kind0;
				case 1:
					return ColorSpaceKind.Kind1;
				case 2:
					return ColorSpaceKind.Kind2;
				case 3:
					return ColorSpaceKind.Kind3;
				case 4:
					return ColorSpaceKind.Kind4;
				case 5:
					return ColorSpaceKind.Kind5;
				case 6:
					return ColorSpaceKind.Kind6;
				case 7:
					return ColorSpaceKind.Kind7;
				case 8:
					return ColorSpaceKind.Kind8;
				case 9:
					return ColorSpaceKind.Kind9;
				}
			}
		}
		return ColorSpaceKind.Unknown;
	}

	/// <summary>
	/// Values outside Type0 to Type7 get the same fallback text as the trailing return.
	/// </summary>
	internal static string GetKindName(FieldType2 A_0)
	{
		switch (A_0)
		{
		case FieldType2.Type0:
			return "";
		case FieldType2.Type1:
			return "";
		case FieldType2.Type2:
			return "";
		case FieldType2.Type3:
			return "";
		case FieldType2.Type4:
			return "";
		case FieldType2.Type5:
			return "";
		case FieldType2.Type6:
			return "";
		case FieldType2.Type7:
			return "";
		}
		return "";
	}

	internal static FieldType2 ParseValueKind(string A_0)
	{
		if (A_0 != null)
		{
			int num;
			if (LookupTables.ValueKindMap == null)
			{
				Dictionary<string, int> dictionary = new Dictionary<string, int>(8);
				dictionary.Add("", 0);
				dictionary.Add("", 1);
				dictionary.Add("", 2);
				dictionary.Add("", 3);
				dictionary.Add("", 4);
				dictionary.Add("", 5);
				dictionary.Add("", 6);
				dictionary.Add("", 7);
				LookupTables.ValueKindMap = dictionary;
			}
			if (LookupTables.ValueKindMap.TryGetValue(A_0, out num))
			{
				// The index-to-member order is not declaration order: index 0 gives Type4 and
				// index 5 gives Type0, so entries in the table and cases in this switch must be
				// edited together.
				switch (num)
				{
				case 0:
					return FieldType2.Type4;
				case 1:
					return FieldType2.Type3;
				case 2:
					return FieldType2.Type2;
				case 3:
					return FieldType2.Type5;
				case 4:
					return FieldType2.Type6;
				case 5:
					return FieldType2.Type0;
				case 6:
					return FieldType2.Type1;
				case 7:
					return FieldType2.Type7;
				}
			}
		}
		// Null or unknown text gives Type0, which is also what index 5 gives, so callers cannot
		// tell a miss from a real Type0.
		return FieldType2.Type0;
	}

	/// <summary>
	/// Gives each of the fifteen pattern kinds its text and uses the fallback text for anything
	/// else.
	/// </summary>
	internal static string GetKindName(PatternKind3 A_0)
	{
		switch (A_0)
		{
		case PatternKind3.Pattern0:
			return "";
		case PatternKind3.Pattern1:
			return "";
		case PatternKind3.Pattern2:
			return "";
		case PatternKind3.Pattern3:
			return "";
		case PatternKind3.Pattern4:
			return "";
		case PatternKind3.Pattern5:
			return "";
		case PatternKind3.Pattern6:
			return "";
		case PatternKind3.Pattern7:
			return "";
		case PatternKind3.Pattern8:
			return "";
		case PatternKind3.Pattern9:
			return "";
		case PatternKind3.Pattern10:
			return "";
		case PatternKind3.Pattern11:
			return "";
		case PatternKind3.Pattern12:
			return "";
		case PatternKind3.Pattern13:
			return "";
		case PatternKind3.Pattern14:
			return "";
		}
		return "";
	}

	internal static PatternKind3 ParsePatternKind(string A_0)
	{
		if (A_0 != null)
		{
			int num;
			if (LookupTables.PatternKindMap == null)
			{
				Dictionary<string, int> dictionary = new Dictionary<string, int>(15);
				dictionary.Add("", 0);
				dictionary.Add("", 1);
				dictionary.Add("", 2);
				dictionary.Add("", 3);
				dictionary.Add("", 4);
				dictionary.Add("", 5);
				dictionary.Add("", 6);
				dictionary.Add("", 7);
				dictionary.Add("", 8);
				dictionary.Add("", 9);
				dictionary.Add("", 10);
				dictionary.Add("", 11);
				dictionary.Add("", 12);
				dictionary.Add("", 13);
				dictionary.Add("", 14);
				LookupTables.PatternKindMap = dictionary;
			}
			if (LookupTables.PatternKindMap.TryGetValue(A_0, out num))
			{
				// The mapping is again reordered: index 2 gives Pattern5, and index 11 gives
				// Pattern2.
				switch (num)
				{
				case 0:
					return PatternKind3.Pattern0;
				case 1:
					return PatternKind3.Pattern1;
				case 2:
					return PatternKind3.Pattern5;
				case 3:
					return PatternKind3.Pattern4;
				case 4:
					return PatternKind3.Pattern3;
				case 5:
					return PatternKind3.Pattern13;
				case 6:
					return PatternKind3.Pattern6;
				case 7:
					return PatternKind3.Pattern7;
				case 8:
					return PatternKind3.Pattern8;
				case 9:
					return PatternKind3.Pattern9;
				case 10:
					return PatternKind3.Pattern10;
				case 11:
					return PatternKind3.Pattern2;
				case 12:
					return PatternKind3.Pattern11;
				case 13:
					return PatternKind3.Pattern12;
				case 14:
					return PatternKind3.Pattern14;
				}
			}
		}
		// A miss, including null input, yields Pattern1, the same member that index 1 gives.
		return PatternKind3.Pattern1;
	}

	/// <summary>
	/// Placement2 shares its branch with default, so any undefined value gets Placement2's text.
	/// </summary>
	internal static string GetKindName(LabelPlacement A_0)
	{
		switch (A_0)
		{
		case LabelPlacement.Placement0:
			return "";
		case LabelPlacement.Placement1:
			return "";
		case LabelPlacement.Placement2:
		default:
			return "";
		}
	}

	/// <summary>
	/// Compares with ==, so null matches neither literal and falls through to Placement2 like any
	/// other unmatched text.
	/// </summary>
	internal static LabelPlacement ParseTriState(string A_0)
	{
		if (A_0 == "")
		{
			return LabelPlacement.Placement0;
		}
		if (A_0 == "")
		{
			return LabelPlacement.Placement1;
		}
		return LabelPlacement.Placement2;
	}

	internal static string GetKindName(Direction2 A_0)
	{
		switch (A_0)
		{
		case Direction2.Direction0:
			return "";
		case Direction2.Direction1:
			return "";
		case Direction2.Direction2:
			return "";
		case Direction2.Direction3:
			return "";
		case Direction2.Direction4:
			return "";
		}
		return "";
	}

	/// <summary>
	/// The literals are checked in order and the first match wins. Unmatched text, including null,
	/// gives Direction1 rather than a separate unknown value.
	/// </summary>
	internal static Direction2 ParseDirection(string A_0)
	{
		if (A_0 == "")
		{
			return Direction2.Direction0;
		}
		if (A_0 == "")
		{
			return Direction2.Direction1;
		}
		if (A_0 == "")
		{
			return Direction2.Direction2;
		}
		if (A_0 == "")
		{
			return Direction2.Direction3;
		}
		if (A_0 == "")
		{
			return Direction2.Direction4;
		}
		return Direction2.Direction1;
	}

	/// <summary>
	/// Takes the text between the last backslash and the last marker. With a backslash at index 5
	/// and the marker at 10, the result is Substring(6, 4). With no backslash, num2 is -1 and the
	/// slice starts at 0. The marker must come after the last backslash or Substring throws, and a
	/// null path throws at the first call.
	/// </summary>
	internal static string GetFileStem(string A_0)
	{
		int num = A_0.LastIndexOf("");
		int num2 = A_0.LastIndexOf('\\');
		if (num != -1)
		{
			return A_0.Substring(num2 + 1, num - num2 - 1);
		}
		return "";
	}

	internal static string BuildHeader(string A_0, SheetPart A_1)
	{
		// Starts with an 8000-character capacity so the many appends rarely force the buffer to
		// grow.
		StringBuilder stringBuilder = new StringBuilder(8000);
		stringBuilder.Append("");
		// With a part that has items, writes the item count plus one, so 3 items give 4. A null
		// part or null list gets fixed text instead.
		if (A_1 != null && A_1.Items != null)
		{
			stringBuilder.Append(A_1.Items.Count + 1);
		}
		else
		{
			stringBuilder.Append("");
		}
		stringBuilder.Append("");
		stringBuilder.Append("");
		// The stem is written here and the full path later, so both forms of A_0 appear in the
		// header.
		stringBuilder.Append(GetFileStem(A_0));
		stringBuilder.Append("");
		stringBuilder.Append("");
		stringBuilder.Append("");
		stringBuilder.Append("");
		stringBuilder.Append("");
		stringBuilder.Append("");
		stringBuilder.Append("");
		stringBuilder.Append("");
		stringBuilder.Append("");
		stringBuilder.Append("");
		stringBuilder.Append(A_0);
		stringBuilder.Append("");
		stringBuilder.Append("");
		stringBuilder.Append("");
		stringBuilder.Append("");
		return stringBuilder.ToString();
	}
}
