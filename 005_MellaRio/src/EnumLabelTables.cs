/*
 * Turns enum values from the spreadsheet core and from System.Drawing into text, and builds two
 * identity-indexed color tables. Each name lookup is a switch whose listed cases get their text
 * from RecordTableEnumerator.b, passing a number that is fixed within each method, while unlisted
 * values get a fixed fallback. The class holds no state and every member is static, so the methods
 * can be called in any order and do not depend on one another. The fallback differs between
 * methods (empty string, null, or another b call), so callers should check which one they use.
 */
using MellaRio.Core.Spreadsheet.Collections;

/// <summary>
/// Static lookup helpers only; nothing here is created or cached, and each call recomputes its
/// result.
/// </summary>
internal class EnumLabelTables
{
	/// <summary>
	/// Only the fourteen CellState2 members from State0 to State13 have cases, and each case asks b
	/// for its text with the number 1.
	/// </summary>
	internal static string PatternKindName(CellState2 value)
	{
		switch (value)
		{
			case CellState2.State0:
				return RecordTableEnumerator.b("", 1);
			case CellState2.State1:
				return RecordTableEnumerator.b("", 1);
			case CellState2.State2:
				return RecordTableEnumerator.b("", 1);
			case CellState2.State3:
				return RecordTableEnumerator.b("", 1);
			case CellState2.State4:
				return RecordTableEnumerator.b("", 1);
			case CellState2.State5:
				return RecordTableEnumerator.b("", 1);
			case CellState2.State6:
				return RecordTableEnumerator.b("", 1);
			case CellState2.State7:
				return RecordTableEnumerator.b("", 1);
			case CellState2.State8:
				return RecordTableEnumerator.b("", 1);
			case CellState2.State9:
				return RecordTableEnumerator.b("", 1);
			case CellState2.State10:
				return RecordTableEnumerator.b("", 1);
			case CellState2.State11:
				return RecordTableEnumerator.b("", 1);
			case CellState2.State12:
				return RecordTableEnumerator.b("", 1);
			case CellState2.State13:
				return RecordTableEnumerator.b("", 1);
		}
		// Any CellState2 value without a case, such as an out-of-range cast integer, gets an empty
		// string here rather than an exception.
		return "";
	}
	/// <summary>
	/// Only the eight listed FieldId members have cases, each using the number 4. A value made by
	/// OR-ing members that matches none of those eight falls through to the empty-string return.
	/// </summary>
	internal static string BorderFlagsName(FieldId value)
	{
		switch (value)
		{
			case FieldId.Field1:
				return RecordTableEnumerator.b("", 4);
			case FieldId.Field2:
				return RecordTableEnumerator.b("", 4);
			case FieldId.Field4:
				return RecordTableEnumerator.b("", 4);
			case FieldId.Field8:
				return RecordTableEnumerator.b("", 4);
			case FieldId.Field16:
				return RecordTableEnumerator.b("", 4);
			case FieldId.Field32:
				return RecordTableEnumerator.b("", 4);
			case FieldId.Field63:
				return RecordTableEnumerator.b("", 4);
			case FieldId.Field64:
				return RecordTableEnumerator.b("", 4);
		}
		return "";
	}
	/// <summary>
	/// Covers ValueKind5 members Value0 to Value5 with the number 5.
	/// </summary>
	internal static string OrientationKindName(ValueKind5 value)
	{
		switch (value)
		{
			case ValueKind5.Value0:
				return RecordTableEnumerator.b("", 5);
			case ValueKind5.Value1:
				return RecordTableEnumerator.b("", 5);
			case ValueKind5.Value2:
				return RecordTableEnumerator.b("", 5);
			case ValueKind5.Value3:
				return RecordTableEnumerator.b("", 5);
			case ValueKind5.Value4:
				return RecordTableEnumerator.b("", 5);
			case ValueKind5.Value5:
				return RecordTableEnumerator.b("", 5);
		}
		// Unlike most methods here, an unlisted ValueKind5 value does not give an empty string: it
		// also calls b with the number 5, so callers always get whatever b returns.
		return RecordTableEnumerator.b("", 5);
	}
	/// <summary>
	/// Names the eleven CodeKind members Code0 to Code10, each through b with the number 6.
	/// </summary>
	internal static string CodeKindName(CodeKind value)
	{
		switch (value)
		{
			case CodeKind.Code0:
				return RecordTableEnumerator.b("", 6);
			case CodeKind.Code1:
				return RecordTableEnumerator.b("", 6);
			case CodeKind.Code2:
				return RecordTableEnumerator.b("", 6);
			case CodeKind.Code3:
				return RecordTableEnumerator.b("", 6);
			case CodeKind.Code4:
				return RecordTableEnumerator.b("", 6);
			case CodeKind.Code5:
				return RecordTableEnumerator.b("", 6);
			case CodeKind.Code6:
				return RecordTableEnumerator.b("", 6);
			case CodeKind.Code7:
				return RecordTableEnumerator.b("", 6);
			case CodeKind.Code8:
				return RecordTableEnumerator.b("", 6);
			case CodeKind.Code9:
				return RecordTableEnumerator.b("", 6);
			case CodeKind.Code10:
				return RecordTableEnumerator.b("", 6);
		}
		// Unlisted CodeKind values return null, not an empty string, so callers that concatenate
		// or dereference the result must check for null.
		return null;
	}
	/// <summary>
	/// Maps each CodeKind to a fixed integer that does not follow declaration order; for example
	/// Code0 gives 9, Code1 gives 2, Code2 gives 1 and Code6 gives 3, while Code9 and Code10 give
	/// 10 and 11. Changing any of these changes what callers read from the mapping.
	/// </summary>
	internal static int CodeKindNumber(CodeKind value)
	{
		switch (value)
		{
			case CodeKind.Code0:
				return 9;
			case CodeKind.Code1:
				return 2;
			case CodeKind.Code2:
				return 1;
			case CodeKind.Code3:
				return 4;
			case CodeKind.Code4:
				return 5;
			case CodeKind.Code5:
				return 6;
			case CodeKind.Code6:
				return 3;
			case CodeKind.Code7:
				return 7;
			case CodeKind.Code8:
				return 8;
			case CodeKind.Code9:
				return 10;
			case CodeKind.Code10:
				return 11;
		}
		// The fallback is 9, the same number as Code0, so an unknown CodeKind cannot be told apart
		// from Code0 by its result.
		return 9;
	}
	/// <summary>
	/// Code0 has no case of its own and so reaches the final return. Code1 to Code10 each call b
	/// with the number 14.
	/// </summary>
	internal static string CodeKindNameForCulture(CodeKind value, CalculationContext context)
	{
		switch (value)
		{
			case CodeKind.Code1:
				return RecordTableEnumerator.b("", 14);
			case CodeKind.Code2:
				return RecordTableEnumerator.b("", 14);
			case CodeKind.Code3:
				return RecordTableEnumerator.b("", 14);
			case CodeKind.Code4:
				return RecordTableEnumerator.b("", 14);
			case CodeKind.Code5:
				return RecordTableEnumerator.b("", 14);
			case CodeKind.Code6:
				return RecordTableEnumerator.b("", 14);
			case CodeKind.Code7:
				return RecordTableEnumerator.b("", 14);
			case CodeKind.Code8:
				return RecordTableEnumerator.b("", 14);
			case CodeKind.Code9:
				return RecordTableEnumerator.b("", 14);
			case CodeKind.Code10:
				return RecordTableEnumerator.b("", 14);
		}
		// Both Code0 and any unlisted CodeKind end here, calling b with the same number 14 as the
		// listed cases.
		return RecordTableEnumerator.b("", 14);
	}
	/// <summary>
	/// Covers CellFlag2 members Flag0 to Flag18 with the number 12, the same number that
	/// ImageFlagsName uses.
	/// </summary>
	internal static string ScriptKindName(CellFlag2 value)
	{
		switch (value)
		{
			case CellFlag2.Flag0:
				return RecordTableEnumerator.b("", 12);
			case CellFlag2.Flag1:
				return RecordTableEnumerator.b("", 12);
			case CellFlag2.Flag2:
				return RecordTableEnumerator.b("", 12);
			case CellFlag2.Flag3:
				return RecordTableEnumerator.b("", 12);
			case CellFlag2.Flag4:
				return RecordTableEnumerator.b("", 12);
			case CellFlag2.Flag5:
				return RecordTableEnumerator.b("", 12);
			case CellFlag2.Flag6:
				return RecordTableEnumerator.b("", 12);
			case CellFlag2.Flag7:
				return RecordTableEnumerator.b("", 12);
			case CellFlag2.Flag8:
				return RecordTableEnumerator.b("", 12);
			case CellFlag2.Flag9:
				return RecordTableEnumerator.b("", 12);
			case CellFlag2.Flag10:
				return RecordTableEnumerator.b("", 12);
			case CellFlag2.Flag11:
				return RecordTableEnumerator.b("", 12);
			case CellFlag2.Flag12:
				return RecordTableEnumerator.b("", 12);
			case CellFlag2.Flag13:
				return RecordTableEnumerator.b("", 12);
			case CellFlag2.Flag14:
				return RecordTableEnumerator.b("", 12);
			case CellFlag2.Flag15:
				return RecordTableEnumerator.b("", 12);
			case CellFlag2.Flag16:
				return RecordTableEnumerator.b("", 12);
			case CellFlag2.Flag17:
				return RecordTableEnumerator.b("", 12);
			case CellFlag2.Flag18:
				return RecordTableEnumerator.b("", 12);
		}
		// Unlisted CellFlag2 values get an empty string.
		return ("");
	}
	/// <summary>
	/// Covers the twenty BorderStyle3 members Style0 to Style19, each using the number 3.
	/// </summary>
	internal static string FormatCategoryName(BorderStyle3 value)
	{
		switch (value)
		{
			case BorderStyle3.Style0:
				return RecordTableEnumerator.b("", 3);
			case BorderStyle3.Style1:
				return RecordTableEnumerator.b("", 3);
			case BorderStyle3.Style2:
				return RecordTableEnumerator.b("", 3);
			case BorderStyle3.Style3:
				return RecordTableEnumerator.b("", 3);
			case BorderStyle3.Style4:
				return RecordTableEnumerator.b("", 3);
			case BorderStyle3.Style5:
				return RecordTableEnumerator.b("", 3);
			case BorderStyle3.Style6:
				return RecordTableEnumerator.b("", 3);
			case BorderStyle3.Style7:
				return RecordTableEnumerator.b("", 3);
			case BorderStyle3.Style8:
				return RecordTableEnumerator.b("", 3);
			case BorderStyle3.Style9:
				return RecordTableEnumerator.b("", 3);
			case BorderStyle3.Style10:
				return RecordTableEnumerator.b("", 3);
			case BorderStyle3.Style11:
				return RecordTableEnumerator.b("", 3);
			case BorderStyle3.Style12:
				return RecordTableEnumerator.b("", 3);
			case BorderStyle3.Style13:
				return RecordTableEnumerator.b("", 3);
			case BorderStyle3.Style14:
				return RecordTableEnumerator.b("", 3);
			case BorderStyle3.Style15:
				return RecordTableEnumerator.b("", 3);
			case BorderStyle3.Style16:
				return RecordTableEnumerator.b("", 3);
			case BorderStyle3.Style17:
				return RecordTableEnumerator.b("", 3);
			case BorderStyle3.Style18:
				return RecordTableEnumerator.b("", 3);
			case BorderStyle3.Style19:
				return RecordTableEnumerator.b("", 3);
		}
		// Any BorderStyle3 value outside those twenty gets an empty string.
		return "";
	}
	/// <summary>
	/// Returns a new 25-entry array on every call, so callers may change it without affecting other
	/// callers.
	/// </summary>
	internal static ColorPaletteIndex[] BuildPaletteTable()
	{
		ColorPaletteIndex[] table = new ColorPaletteIndex[25];
		// The loop starts at 1 because slot 0 already holds the enum's default, which is the value
		// 0. The result is that table[i] equals (ColorPaletteIndex)i for every i from 0 to 24; for
		// example table[7] holds value 7.
		for (int i = 1; i < table.Length; i++)
		{
			table[i] = (ColorPaletteIndex)i;
		}
		return table;
	}
	/// <summary>
	/// Builds the theme table the same way as the palette table: 25 entries, each slot holding the
	/// enum value equal to its index, in a new array on each call.
	/// </summary>
	internal static ColorThemeIndex[] BuildThemeTable()
	{
		ColorThemeIndex[] table = new ColorThemeIndex[25];
		for (int i = 1; i < table.Length; i++)
		{
			table[i] = (ColorThemeIndex)i;
		}
		return table;
	}
	/// <summary>
	/// FontStyle is a flags enum, so only the five single values (Regular, which is 0, Bold,
	/// Italic, Underline, Strikeout) have cases, each using the number 7.
	/// </summary>
	internal static string FontStyleName(System.Drawing.FontStyle value)
	{
		switch (value)
		{
			case System.Drawing.FontStyle.Regular:
				return RecordTableEnumerator.b("", 7);
			case System.Drawing.FontStyle.Bold:
				return RecordTableEnumerator.b("", 7);
			case System.Drawing.FontStyle.Italic:
				return RecordTableEnumerator.b("", 7);
			case System.Drawing.FontStyle.Underline:
				return RecordTableEnumerator.b("", 7);
			case System.Drawing.FontStyle.Strikeout:
				return RecordTableEnumerator.b("", 7);
			// Combinations such as Bold | Italic match no case and return an empty string instead
			// of a combined name.
			default:
				return "";
		}
	}
	/// <summary>
	/// ImageFlags is also a flags enum, and the switch compares whole values, so only the fourteen
	/// listed values, each alone, are named, each using the number 12.
	/// </summary>
	internal static string ImageFlagsName(System.Drawing.Imaging.ImageFlags value)
	{
		switch (value)
		{
			case System.Drawing.Imaging.ImageFlags.None:
				return RecordTableEnumerator.b("", 12);
			case System.Drawing.Imaging.ImageFlags.Scalable:
				return RecordTableEnumerator.b("", 12);
			case System.Drawing.Imaging.ImageFlags.HasAlpha:
				return RecordTableEnumerator.b("", 12);
			case System.Drawing.Imaging.ImageFlags.HasTranslucent:
				return RecordTableEnumerator.b("", 12);
			case System.Drawing.Imaging.ImageFlags.PartiallyScalable:
				return RecordTableEnumerator.b("", 12);
			case System.Drawing.Imaging.ImageFlags.ColorSpaceRgb:
				return RecordTableEnumerator.b("", 12);
			case System.Drawing.Imaging.ImageFlags.ColorSpaceCmyk:
				return RecordTableEnumerator.b("", 12);
			case System.Drawing.Imaging.ImageFlags.ColorSpaceGray:
				return RecordTableEnumerator.b("", 12);
			case System.Drawing.Imaging.ImageFlags.ColorSpaceYcbcr:
				return RecordTableEnumerator.b("", 12);
			case System.Drawing.Imaging.ImageFlags.ColorSpaceYcck:
				return RecordTableEnumerator.b("", 12);
			case System.Drawing.Imaging.ImageFlags.HasRealDpi:
				return RecordTableEnumerator.b("", 12);
			case System.Drawing.Imaging.ImageFlags.HasRealPixelSize:
				return RecordTableEnumerator.b("", 12);
			case System.Drawing.Imaging.ImageFlags.ReadOnly:
				return RecordTableEnumerator.b("", 12);
			case System.Drawing.Imaging.ImageFlags.Caching:
				return RecordTableEnumerator.b("", 12);
			// A real image usually reports several flags at once, for example HasAlpha together
			// with ColorSpaceRgb, and such a value lands here and returns an empty string.
			default:
				return "";
		}
	}
	/// <summary>
	/// Only the RecordKind3 members listed below have cases, each using the number 17. The case
	/// list is not a continuous run of Kind numbers, so do not assume a member has a case just
	/// because nearby members do.
	/// </summary>
	internal static string ValueKindName(RecordKind3 value)
	{
		switch (value)
		{
			case RecordKind3.Kind0:
				return RecordTableEnumerator.b("", 17);
			case RecordKind3.Kind1:
				return RecordTableEnumerator.b("", 17);
			case RecordKind3.Kind2:
				return RecordTableEnumerator.b("", 17);
			case RecordKind3.Kind3:
				return RecordTableEnumerator.b("", 17);
			case RecordKind3.Kind4:
				return RecordTableEnumerator.b("", 17);
			case RecordKind3.Kind5:
				return RecordTableEnumerator.b("", 17);
			case RecordKind3.Kind6:
				return RecordTableEnumerator.b("", 17);
			case RecordKind3.Kind7:
				return RecordTableEnumerator.b("", 17);
			case RecordKind3.Kind8:
				return RecordTableEnumerator.b("", 17);
			case RecordKind3.Kind9:
				return RecordTableEnumerator.b("", 17);
			case RecordKind3.Kind11:
				return RecordTableEnumerator.b("", 17);
			case RecordKind3.Kind12:
				return RecordTableEnumerator.b("", 17);
			case RecordKind3.Kind14:
				return RecordTableEnumerator.b("", 17);
			case RecordKind3.Kind15:
				return RecordTableEnumerator.b("", 17);
			case RecordKind3.Kind16:
				return RecordTableEnumerator.b("", 17);
			case RecordKind3.Kind17:
				return RecordTableEnumerator.b("", 17);
			case RecordKind3.Kind18:
				return RecordTableEnumerator.b("", 17);
			case RecordKind3.Kind19:
				return RecordTableEnumerator.b("", 17);
			case RecordKind3.Kind20:
				return RecordTableEnumerator.b("", 17);
			case RecordKind3.Kind24:
				return RecordTableEnumerator.b("", 17);
			case RecordKind3.Kind25:
				return RecordTableEnumerator.b("", 17);
			case RecordKind3.Kind29:
				return RecordTableEnumerator.b("", 17);
			case RecordKind3.Kind30:
				return RecordTableEnumerator.b("", 17);
		}
		// Any RecordKind3 value without a case, including out-of-range casts, gets an empty
		// string.
		return "";
	}
}
