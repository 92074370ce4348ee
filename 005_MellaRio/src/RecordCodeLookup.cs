/*
 * Converts between numeric codes, text names and the program's enum values in both directions,
 * such as byte codes to ErrorValue members, alignment codes to TextAlignment3 and category codes
 * to CellNumberFormat. Name lookups first reject anything that does not start with '#'. They then
 * consult a Dictionary that is built on first use and cached in a static field of LookupTables2,
 * and a switch turns the dictionary index into the result. Many methods come in decoder and
 * encoder pairs whose tables mirror each other, so a change on one side needs the matching change
 * on the other. Unmatched input falls back to a default (None, General, Normal, -1 or null)
 * instead of throwing, and the codes GetRecordId returns are the same byte codes ByteToRecordKind
 * and ByteToRecordName decode.
 */
using System.Collections.Generic;
internal class RecordCodeLookup
{
	/// <summary>
	/// Maps a numeric code to an AxisPosition. Codes 1 and 3 both give UpDown, and so does any code
	/// other than 1, 2, 3, 4 and 8, so the result cannot tell these inputs apart.
	/// </summary>
	internal static AxisPosition MapCodeToFlag(int code)
	{
		switch (code)
		{
		case 1:
			return AxisPosition.UpDown;
		case 2:
			return AxisPosition.LeftRight;
		case 3:
			return AxisPosition.UpDown;
		case 4:
			return AxisPosition.Vert270;
		case 8:
			return AxisPosition.RotateHalf;
		}
		return AxisPosition.UpDown;
	}
	/// <summary>
	/// This is a plain cast with no range check, so any int comes back as is, even one with no
	/// named PaletteIndex member. PaletteIndexToInt undoes it exactly.
	/// </summary>
	internal static PaletteIndex IntToPaletteIndex(int value)
	{
		return (PaletteIndex)value;
	}
	internal static int PaletteIndexToInt(PaletteIndex index)
	{
		return (int)index;
	}
	/// <summary>
	/// Returns a code for a '#'-prefixed name, or -1 when the name is empty, lacks the '#' or is
	/// not in the table. name must not be null, since Length is read first.
	/// </summary>
	internal static int GetRecordId(string name)
	{
		if (name.Length == 0 || name[0] != '#')
		{
			return -1;
		}
		// The table is built once on the first call and kept in LookupTables2.RecordIdNames for
		// all later calls. The seven keys must differ, because Dictionary.Add throws on a
		// duplicate.
		if (LookupTables2.RecordIdNames == null)
		{
			Dictionary<string, int> dictionary = new Dictionary<string, int>(7);
			dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12), 0);
			dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12), 1);
			dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12), 2);
			dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12), 3);
			dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12), 4);
			dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12), 5);
			dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12), 6);
			LookupTables2.RecordIdNames = dictionary;
		}
		// A name that passes the '#' check but is not a key also gives -1.
		if (!LookupTables2.RecordIdNames.TryGetValue(name, out int value))
		{
			return -1;
		}
		// Each dictionary index becomes a code that ByteToRecordKind decodes to the same
		// ErrorValue that ParseRecordKind gives for that index. For example, index 1 gives 42,
		// which ByteToRecordKind maps to NA, and index 3 gives 0, which maps to Null.
		switch (value)
		{
		case 0:
			return 7;
		case 1:
			return 42;
		case 2:
			return 29;
		case 3:
			return 0;
		case 4:
			return 36;
		case 5:
			return 23;
		case 6:
			return 15;
		default:
			return -1;
		}
	}
	/// <summary>
	/// Works like GetRecordKindByName but adds an eighth entry for Spill and an out flag. isKnown
	/// starts true and is set false on every path that returns None, so callers can tell an
	/// unrecognized name from a real result.
	/// </summary>
	internal static ErrorValue ParseRecordKind(string name, out bool isKnown)
	{
		isKnown = true;
		if (name.Length == 0 || name[0] != '#')
		{
			isKnown = false;
			return ErrorValue.None;
		}
		// Built on first use and cached in LookupTables2.RecordKindNames, apart from the
		// seven-entry table that GetRecordKindByName uses.
		if (LookupTables2.RecordKindNames == null)
		{
			Dictionary<string, int> dictionary = new Dictionary<string, int>(8);
			dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18), 0);
			dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18), 1);
			dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18), 2);
			dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18), 3);
			dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18), 4);
			dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18), 5);
			dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18), 6);
			dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18), 7);
			LookupTables2.RecordKindNames = dictionary;
		}
		// A '#'-prefixed name that is not a key ends here, with isKnown false and None returned.
		if (!LookupTables2.RecordKindNames.TryGetValue(name, out int value))
		{
			isKnown = false;
			return ErrorValue.None;
		}
		switch (value)
		{
		case 0:
			return ErrorValue.Div0;
		case 1:
			return ErrorValue.NA;
		case 2:
			return ErrorValue.Name;
		case 3:
			return ErrorValue.Null;
		case 4:
			return ErrorValue.Num;
		case 5:
			return ErrorValue.Ref;
		case 6:
			return ErrorValue.Value;
		case 7:
			return ErrorValue.Spill;
		default:
			isKnown = false;
			return ErrorValue.None;
		}
	}
	/// <summary>
	/// Goes the reverse way from ParseRecordKind and returns a text for each of the eight named
	/// ErrorValue members. None or any other value gives null, so callers must handle a null
	/// result.
	/// </summary>
	internal static string RecordKindToName(ErrorValue error)
	{
		switch (error)
		{
		case ErrorValue.Div0:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1);
		case ErrorValue.Ref:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1);
		case ErrorValue.Null:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1);
		case ErrorValue.Name:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1);
		case ErrorValue.Num:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1);
		case ErrorValue.NA:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1);
		case ErrorValue.Value:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1);
		case ErrorValue.Spill:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1);
		default:
			return null;
		}
	}
	/// <summary>
	/// Decodes the byte codes that GetRecordId produces. Spill has no byte code here, so it cannot
	/// make the round trip through this pair, and any unlisted byte gives None.
	/// </summary>
	internal static ErrorValue ByteToRecordKind(byte code)
	{
		switch (code)
		{
		case 0:
			return ErrorValue.Null;
		case 36:
			return ErrorValue.Num;
		case 29:
			return ErrorValue.Name;
		case 7:
			return ErrorValue.Div0;
		case 23:
			return ErrorValue.Ref;
		case 42:
			return ErrorValue.NA;
		case 15:
			return ErrorValue.Value;
		default:
			return ErrorValue.None;
		}
	}
	/// <summary>
	/// Uses the same byte codes as ByteToRecordKind but returns text instead of an enum, with null
	/// for any unlisted byte.
	/// </summary>
	internal static string ByteToRecordName(byte code)
	{
		switch (code)
		{
		case 0:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4);
		case 36:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4);
		case 29:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4);
		case 7:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4);
		case 23:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4);
		case 42:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4);
		case 15:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4);
		default:
			return null;
		}
	}
	/// <summary>
	/// True only when the '#'-prefixed name is a key in the table and its index lies from 0 to 7.
	/// The lookup uses the dictionary's default comparer, which is case-sensitive.
	/// </summary>
	internal static bool IsKnownRecordName(string name)
	{
		if (name.Length == 0 || name[0] != '#')
		{
			return false;
		}
		// Cached in LookupTables2.KnownRecordNames after the first build, like the other name
		// tables.
		if (LookupTables2.KnownRecordNames == null)
		{
			Dictionary<string, int> dictionary = new Dictionary<string, int>(8);
			dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9), 0);
			dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9), 1);
			dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9), 2);
			dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9), 3);
			dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9), 4);
			dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9), 5);
			dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9), 6);
			dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9), 7);
			LookupTables2.KnownRecordNames = dictionary;
		}
		if (!LookupTables2.KnownRecordNames.TryGetValue(name, out int value))
		{
			return false;
		}
		return value >= 0 && value <= 7;
	}
	/// <summary>
	/// Delegates entirely to OleDateConverter.IsBuiltinName, and no '#' check is applied here.
	/// </summary>
	internal static bool IsValidNameToken(string name)
	{
		return OleDateConverter.IsBuiltinName(name);
	}
	/// <summary>
	/// A seven-entry form of ParseRecordKind, with no Spill entry and no isKnown flag. A bad prefix
	/// and an unknown name both give None.
	/// </summary>
	internal static ErrorValue GetRecordKindByName(string name)
	{
		if (name.Length == 0 || name[0] != '#')
		{
			return ErrorValue.None;
		}
		if (LookupTables2.ErrorKindNames == null)
		{
			Dictionary<string, int> dictionary = new Dictionary<string, int>(7);
			dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17), 0);
			dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17), 1);
			dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17), 2);
			dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17), 3);
			dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17), 4);
			dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17), 5);
			dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17), 6);
			LookupTables2.ErrorKindNames = dictionary;
		}
		if (!LookupTables2.ErrorKindNames.TryGetValue(name, out int value))
		{
			return ErrorValue.None;
		}
		switch (value)
		{
		case 0:
			return ErrorValue.Div0;
		case 1:
			return ErrorValue.NA;
		case 2:
			return ErrorValue.Name;
		case 3:
			return ErrorValue.Null;
		case 4:
			return ErrorValue.Num;
		case 5:
			return ErrorValue.Ref;
		case 6:
			return ErrorValue.Value;
		default:
			return ErrorValue.None;
		}
	}
	/// <summary>
	/// Returns true for any name found in the table. Only the entry at index 7 also writes true to
	/// flag. Every other path leaves flag as the caller set it, so the caller must set it before
	/// the call, and this method never clears it.
	/// </summary>
	internal static bool TryGetRecordFlag(string name, ref bool flag)
	{
		if (name.Length == 0 || name[0] != '#')
		{
			return false;
		}
		if (LookupTables2.RecordFlagNames == null)
		{
			Dictionary<string, int> dictionary = new Dictionary<string, int>(8);
			dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), 0);
			dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), 1);
			dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), 2);
			dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), 3);
			dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), 4);
			dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), 5);
			dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), 6);
			dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), 7);
			LookupTables2.RecordFlagNames = dictionary;
		}
		if (!LookupTables2.RecordFlagNames.TryGetValue(name, out int value))
		{
			return false;
		}
		switch (value)
		{
		case 0:
		case 1:
		case 2:
		case 3:
		case 4:
		case 5:
		case 6:
			return true;
		case 7:
			flag = true;
			return true;
		default:
			return false;
		}
	}
	/// <summary>
	/// Decodes an alignment code with one of two tables, chosen by vertical. Horizontal codes 0 to
	/// 7 and vertical codes 0 to 4 each have a member, and any other code gives General in both
	/// modes. Center, Justify and Distributed appear in both tables under different codes; for
	/// example, Justify is 5 horizontally and 3 vertically.
	/// </summary>
	internal static TextAlignment3 ResolveValueKind(int code, bool vertical)
	{
		if (!vertical)
		{
			switch (code)
			{
			case 0:
				return TextAlignment3.General;
			case 1:
				return TextAlignment3.Left;
			case 2:
				return TextAlignment3.Center;
			case 3:
				return TextAlignment3.Right;
			case 4:
				return TextAlignment3.Fill;
			case 5:
				return TextAlignment3.Justify;
			case 6:
				return TextAlignment3.CenterAcrossSelection;
			case 7:
				return TextAlignment3.Distributed;
			default:
				return TextAlignment3.General;
			}
		}
		// A trace through the vertical table: ResolveValueKind(9, true) gives General.
		// ValueKindToCode(General, true) then falls to the default 0, which decodes back as Top.
		switch (code)
		{
		case 0:
			return TextAlignment3.Top;
		case 1:
			return TextAlignment3.Center;
		case 2:
			return TextAlignment3.Bottom;
		case 3:
			return TextAlignment3.Justify;
		case 4:
			return TextAlignment3.Distributed;
		default:
			return TextAlignment3.General;
		}
	}
	/// <summary>
	/// The inverse of ResolveValueKind for the same vertical flag. A member missing from the chosen
	/// table, such as Top in horizontal mode, encodes as 0.
	/// </summary>
	internal static int ValueKindToCode(TextAlignment3 alignment, bool vertical)
	{
		if (!vertical)
		{
			switch (alignment)
			{
			case TextAlignment3.Center:
				return 2;
			case TextAlignment3.CenterAcrossSelection:
				return 6;
			case TextAlignment3.Distributed:
				return 7;
			case TextAlignment3.Fill:
				return 4;
			case TextAlignment3.General:
				return 0;
			case TextAlignment3.Justify:
				return 5;
			case TextAlignment3.Left:
				return 1;
			case TextAlignment3.Right:
				return 3;
			default:
				return 0;
			}
		}
		// Top needs no case here, because its code 0 is the same value the default returns.
		switch (alignment)
		{
		case TextAlignment3.Bottom:
			return 2;
		case TextAlignment3.Center:
			return 1;
		case TextAlignment3.Distributed:
			return 4;
		case TextAlignment3.Justify:
			return 3;
		default:
			return 0;
		}
	}
	/// <summary>
	/// Codes 1 to 8 map to named kinds, and every other byte, 0 included, gives Normal.
	/// ColorThemeToCode is the exact inverse for these nine values.
	/// </summary>
	internal static DataKind ByteToColorTheme(byte code)
	{
		switch (code)
		{
		case 1:
			return DataKind.Difference;
		case 2:
			return DataKind.Percent;
		case 3:
			return DataKind.PercentDiff;
		case 4:
			return DataKind.RunTotal;
		case 5:
			return DataKind.PercentOfRow;
		case 6:
			return DataKind.PercentOfColumn;
		case 7:
			return DataKind.PercentOfTotal;
		case 8:
			return DataKind.Index;
		default:
			return DataKind.Normal;
		}
	}
	internal static int ColorThemeToCode(DataKind kind)
	{
		switch (kind)
		{
		case DataKind.Difference:
			return 1;
		case DataKind.PercentDiff:
			return 3;
		case DataKind.PercentOfRow:
			return 5;
		case DataKind.PercentOfTotal:
			return 7;
		case DataKind.PercentOfColumn:
			return 6;
		case DataKind.Index:
			return 8;
		case DataKind.Normal:
			return 0;
		case DataKind.Percent:
			return 2;
		case DataKind.RunTotal:
			return 4;
		default:
			return 0;
		}
	}
	/// <summary>
	/// Codes 0 to 16 map one-to-one onto CellNumberFormat members, and FunctionCategoryToCode
	/// reverses them. An out-of-range code decodes as None, which encodes back as 0, so
	/// out-of-range codes do not survive a round trip.
	/// </summary>
	internal static CellNumberFormat IntToFunctionCategory(int code)
	{
		switch (code)
		{
		case 0:
			return CellNumberFormat.None;
		case 1:
			return CellNumberFormat.Financial;
		case 2:
			return CellNumberFormat.DateTime;
		case 3:
			return CellNumberFormat.MathTrig;
		case 4:
			return CellNumberFormat.Statistical;
		case 5:
			return CellNumberFormat.LookupReference;
		case 6:
			return CellNumberFormat.Database;
		case 7:
			return CellNumberFormat.Text;
		case 8:
			return CellNumberFormat.Logical;
		case 9:
			return CellNumberFormat.Information;
		case 10:
			return CellNumberFormat.Commands;
		case 11:
			return CellNumberFormat.Customizing;
		case 12:
			return CellNumberFormat.MacroControl;
		case 13:
			return CellNumberFormat.DdeExternal;
		case 14:
			return CellNumberFormat.UserDefined;
		case 15:
			return CellNumberFormat.Engineering;
		case 16:
			return CellNumberFormat.Cube;
		default:
			return CellNumberFormat.None;
		}
	}
	internal static int FunctionCategoryToCode(CellNumberFormat category)
	{
		switch (category)
		{
		case CellNumberFormat.None:
			return 0;
		case CellNumberFormat.Financial:
			return 1;
		case CellNumberFormat.DateTime:
			return 2;
		case CellNumberFormat.MathTrig:
			return 3;
		case CellNumberFormat.Statistical:
			return 4;
		case CellNumberFormat.LookupReference:
			return 5;
		case CellNumberFormat.Database:
			return 6;
		case CellNumberFormat.Text:
			return 7;
		case CellNumberFormat.Logical:
			return 8;
		case CellNumberFormat.Information:
			return 9;
		case CellNumberFormat.Commands:
			return 10;
		case CellNumberFormat.Customizing:
			return 11;
		case CellNumberFormat.MacroControl:
			return 12;
		case CellNumberFormat.DdeExternal:
			return 13;
		case CellNumberFormat.UserDefined:
			return 14;
		case CellNumberFormat.Engineering:
			return 15;
		case CellNumberFormat.Cube:
			return 16;
		default:
			return 0;
		}
	}
	/// <summary>
	/// Codes 0 to 5 each give a named kind, and any other code gives None.
	/// </summary>
	internal static PointGroupKind IntToTrendlineKind(int code)
	{
		switch (code)
		{
		case 0:
			return PointGroupKind.Exponential;
		case 1:
			return PointGroupKind.Linear;
		case 2:
			return PointGroupKind.Logarithmic;
		case 3:
			return PointGroupKind.MovingAverage;
		case 4:
			return PointGroupKind.Polynomial;
		case 5:
			return PointGroupKind.Power;
		default:
			return PointGroupKind.None;
		}
	}
	/// <summary>
	/// The inverse for the six named kinds. None and any other value fall to the default, which
	/// returns 5, the code for Power. For example, IntToTrendlineKind(9) gives None, encoding that
	/// gives 5, and 5 decodes as Power.
	/// </summary>
	internal static int TrendlineKindToCode(PointGroupKind kind)
	{
		switch (kind)
		{
		case PointGroupKind.Exponential:
			return 0;
		case PointGroupKind.Linear:
			return 1;
		case PointGroupKind.Logarithmic:
			return 2;
		case PointGroupKind.MovingAverage:
			return 3;
		case PointGroupKind.Polynomial:
			return 4;
		case PointGroupKind.Power:
			return 5;
		default:
			return 5;
		}
	}
	/// <summary>
	/// Compares name with each candidate in turn using string equality, which is ordinal and
	/// case-sensitive, and returns the first match. A name that matches none gives None.
	/// </summary>
	internal static PatternKind3 NameToPatternKind(string name)
	{
		if (name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10))
		{
			return PatternKind3.Linear;
		}
		if (name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10))
		{
			return PatternKind3.Radial;
		}
		if (name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10))
		{
			return PatternKind3.Rectangular;
		}
		if (name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10))
		{
			return PatternKind3.Path;
		}
		if (name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10))
		{
			return PatternKind3.Shape;
		}
		return PatternKind3.None;
	}
	/// <summary>
	/// result starts with a fallback text, which is kept for any kind without a case, such as None.
	/// Each of the five listed kinds overwrites it.
	/// </summary>
	internal static string PatternKindToName(PatternKind3 kind)
	{
		string result = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1);
		switch (kind)
		{
		case PatternKind3.Radial:
			result = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1);
			break;
		case PatternKind3.Rectangular:
			result = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1);
			break;
		case PatternKind3.Shape:
			result = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1);
			break;
		case PatternKind3.Path:
			result = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1);
			break;
		case PatternKind3.Linear:
			result = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1);
			break;
		}
		return result;
	}
}
