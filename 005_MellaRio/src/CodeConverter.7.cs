/*
 * Converts between strings and the enums FunctionId, FormatCategory, ChartLayoutKind,
 * TriStateOption and DataBarAxisPosition, with every string produced by RecordTableEnumerator.b.
 * The two dictionary-backed parsers build their table on first use and keep it in a static field
 * of LookupTables, so later calls only look it up. Those tables map each string to a running
 * index, and a switch then turns the index into the enum value, so table order and enum order are
 * independent. The ToName methods switch on the value and return null for anything they do not
 * list. Parsers fall back to a default for null or unknown input, except RecordKindFromName, which
 * throws.
 */
using System.Collections.Generic;
using MellaRio.Core.Converter.Spreadsheet.ConditionalFormatting.XLSX;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class CodeConverter
{
	/// <summary>
	/// Parses a name into a FunctionId in two steps: the cached table gives a positional index, and
	/// the switch below turns that index into the enum value.
	/// </summary>
	internal static FunctionId FunctionIdFromName(string name)
	{
		// Null input gets the same result as an unknown name, (FunctionId)3, so callers see no
		// exception here.
		if (name == null)
		{
			return (FunctionId)3;
		}
		// The table is built only while the cached field is null; later calls reuse the stored
		// dictionary.
		if (LookupTables.bbfv == null)
		{
			int key = 0;
			// The capacity of 48 equals the number of entries added below, so the dictionary never
			// has to grow while it is filled.
			Dictionary<string, int> table = new Dictionary<string, int>(48);
			table.Add(RecordTableEnumerator.b("", key), 0);
			table.Add(RecordTableEnumerator.b("", key), 1);
			table.Add(RecordTableEnumerator.b("", key), 2);
			table.Add(RecordTableEnumerator.b("", key), 3);
			table.Add(RecordTableEnumerator.b("", key), 4);
			table.Add(RecordTableEnumerator.b("", key), 5);
			table.Add(RecordTableEnumerator.b("", key), 6);
			table.Add(RecordTableEnumerator.b("", key), 7);
			table.Add(RecordTableEnumerator.b("", key), 8);
			table.Add(RecordTableEnumerator.b("", key), 9);
			table.Add(RecordTableEnumerator.b("", key), 10);
			table.Add(RecordTableEnumerator.b("", key), 11);
			table.Add(RecordTableEnumerator.b("", key), 12);
			table.Add(RecordTableEnumerator.b("", key), 13);
			table.Add(RecordTableEnumerator.b("", key), 14);
			table.Add(RecordTableEnumerator.b("", key), 15);
			table.Add(RecordTableEnumerator.b("", key), 16);
			table.Add(RecordTableEnumerator.b("", key), 17);
			table.Add(RecordTableEnumerator.b("", key), 18);
			table.Add(RecordTableEnumerator.b("", key), 19);
			table.Add(RecordTableEnumerator.b("", key), 20);
			table.Add(RecordTableEnumerator.b("", key), 21);
			table.Add(RecordTableEnumerator.b("", key), 22);
			table.Add(RecordTableEnumerator.b("", key), 23);
			table.Add(RecordTableEnumerator.b("", key), 24);
			table.Add(RecordTableEnumerator.b("", key), 25);
			table.Add(RecordTableEnumerator.b("", key), 26);
			table.Add(RecordTableEnumerator.b("", key), 27);
			table.Add(RecordTableEnumerator.b("", key), 28);
			table.Add(RecordTableEnumerator.b("", key), 29);
			table.Add(RecordTableEnumerator.b("", key), 30);
			table.Add(RecordTableEnumerator.b("", key), 31);
			table.Add(RecordTableEnumerator.b("", key), 32);
			table.Add(RecordTableEnumerator.b("", key), 33);
			table.Add(RecordTableEnumerator.b("", key), 34);
			table.Add(RecordTableEnumerator.b("", key), 35);
			table.Add(RecordTableEnumerator.b("", key), 36);
			table.Add(RecordTableEnumerator.b("", key), 37);
			table.Add(RecordTableEnumerator.b("", key), 38);
			table.Add(RecordTableEnumerator.b("", key), 39);
			table.Add(RecordTableEnumerator.b("", key), 40);
			table.Add(RecordTableEnumerator.b("", key), 41);
			table.Add(RecordTableEnumerator.b("", key), 42);
			table.Add(RecordTableEnumerator.b("", key), 43);
			table.Add(RecordTableEnumerator.b("", key), 44);
			table.Add(RecordTableEnumerator.b("", key), 45);
			table.Add(RecordTableEnumerator.b("", key), 46);
			table.Add(RecordTableEnumerator.b("", key), 47);
			// The table is stored only after all 48 entries are added, so the cache never holds a
			// partly filled dictionary.
			LookupTables.bbfv = table;
		}
		int index;
		// Lookup uses the dictionary's default comparer, so a name must match a table string
		// exactly to be found.
		if (!LookupTables.bbfv.TryGetValue(name, out index))
		{
			return (FunctionId)3;
		}
		// Indices follow insertion order, not enum order. For example, index 0 returns
		// (FunctionId)26 and index 6 returns (FunctionId)16. When adding a name, append it to the
		// table and add a matching case here.
		switch (index)
		{
		case 0:
			return (FunctionId)26;
		case 1:
			return (FunctionId)29;
		case 2:
			return (FunctionId)27;
		case 3:
			return (FunctionId)28;
		case 4:
			return (FunctionId)34;
		case 5:
			return (FunctionId)38;
		case 6:
			return (FunctionId)16;
		case 7:
			return (FunctionId)25;
		case 8:
			return (FunctionId)17;
		case 9:
			return (FunctionId)24;
		case 10:
			return (FunctionId)40;
		case 11:
			return (FunctionId)39;
		case 12:
			return (FunctionId)35;
		case 13:
			return (FunctionId)47;
		case 14:
			return (FunctionId)31;
		case 15:
			return (FunctionId)45;
		case 16:
			return (FunctionId)14;
		case 17:
			return (FunctionId)21;
		case 18:
			return (FunctionId)15;
		case 19:
			return (FunctionId)20;
		case 20:
			return (FunctionId)23;
		case 21:
			return (FunctionId)22;
		case 22:
			// Index 22 yields (FunctionId)3, the same value as the fallback, so callers cannot
			// tell this name apart from an unknown or null one.
			return (FunctionId)3;
		case 23:
			return (FunctionId)4;
		case 24:
			return (FunctionId)13;
		case 25:
			return (FunctionId)5;
		case 26:
			return (FunctionId)6;
		case 27:
			return (FunctionId)2;
		case 28:
			return (FunctionId)7;
		case 29:
			return (FunctionId)8;
		case 30:
			return (FunctionId)9;
		case 31:
			return (FunctionId)10;
		case 32:
			return (FunctionId)11;
		case 33:
			return (FunctionId)12;
		case 34:
			return (FunctionId)37;
		case 35:
			return (FunctionId)41;
		case 36:
			return (FunctionId)46;
		case 37:
			return (FunctionId)30;
		case 38:
			return (FunctionId)44;
		case 39:
			return (FunctionId)49;
		case 40:
			return (FunctionId)43;
		case 41:
			return (FunctionId)42;
		case 42:
			return (FunctionId)33;
		case 43:
			return (FunctionId)18;
		case 44:
			return (FunctionId)19;
		case 45:
			return (FunctionId)36;
		case 46:
			return (FunctionId)32;
		case 47:
			return (FunctionId)48;
		// The table only holds indices 0 through 47, so this branch exists for the compiler and
		// returns the usual fallback.
		default:
			return (FunctionId)3;
		}
	}

	/// <summary>
	/// Maps each FormatCategory from 0 to 20 to its string, 21 cases in all, matching the 21
	/// entries of the table in RecordKindFromName.
	/// </summary>
	internal static string RecordKindToName(FormatCategory value)
	{
		const int key = 2;
		switch (value)
		{
		case (FormatCategory)0:
			return RecordTableEnumerator.b("", key);
		case (FormatCategory)1:
			return RecordTableEnumerator.b("", key);
		case (FormatCategory)2:
			return RecordTableEnumerator.b("", key);
		case (FormatCategory)3:
			return RecordTableEnumerator.b("", key);
		case (FormatCategory)4:
			return RecordTableEnumerator.b("", key);
		case (FormatCategory)5:
			return RecordTableEnumerator.b("", key);
		case (FormatCategory)6:
			return RecordTableEnumerator.b("", key);
		case (FormatCategory)7:
			return RecordTableEnumerator.b("", key);
		case (FormatCategory)8:
			return RecordTableEnumerator.b("", key);
		case (FormatCategory)9:
			return RecordTableEnumerator.b("", key);
		case (FormatCategory)10:
			return RecordTableEnumerator.b("", key);
		case (FormatCategory)11:
			return RecordTableEnumerator.b("", key);
		case (FormatCategory)12:
			return RecordTableEnumerator.b("", key);
		case (FormatCategory)13:
			return RecordTableEnumerator.b("", key);
		case (FormatCategory)14:
			return RecordTableEnumerator.b("", key);
		case (FormatCategory)15:
			return RecordTableEnumerator.b("", key);
		case (FormatCategory)16:
			return RecordTableEnumerator.b("", key);
		case (FormatCategory)17:
			return RecordTableEnumerator.b("", key);
		case (FormatCategory)18:
			return RecordTableEnumerator.b("", key);
		case (FormatCategory)19:
			return RecordTableEnumerator.b("", key);
		case (FormatCategory)20:
			return RecordTableEnumerator.b("", key);
		// Values outside 0 to 20 give null rather than an exception, so callers must handle a
		// missing name.
		default:
			return null;
		}
	}

	/// <summary>
	/// Parses a FormatCategory name with the same cached-table-then-switch scheme as
	/// FunctionIdFromName, but it has no default: unknown input throws.
	/// </summary>
	internal static FormatCategory RecordKindFromName(string name)
	{
		const int key = 8;
		// Null throws a FormulaException with ErrorCode 6, the same code used when a name is not
		// found.
		if (name == null)
		{
			throw new FormulaException((ErrorCode)6, RecordTableEnumerator.b("", key));
		}
		// The table is built on the first call and cached in LookupTables.bbfw, with capacity 21
		// matching its entries.
		if (LookupTables.bbfw == null)
		{
			Dictionary<string, int> table = new Dictionary<string, int>(21);
			table.Add(RecordTableEnumerator.b("", key), 0);
			table.Add(RecordTableEnumerator.b("", key), 1);
			table.Add(RecordTableEnumerator.b("", key), 2);
			table.Add(RecordTableEnumerator.b("", key), 3);
			table.Add(RecordTableEnumerator.b("", key), 4);
			table.Add(RecordTableEnumerator.b("", key), 5);
			table.Add(RecordTableEnumerator.b("", key), 6);
			table.Add(RecordTableEnumerator.b("", key), 7);
			table.Add(RecordTableEnumerator.b("", key), 8);
			table.Add(RecordTableEnumerator.b("", key), 9);
			table.Add(RecordTableEnumerator.b("", key), 10);
			table.Add(RecordTableEnumerator.b("", key), 11);
			table.Add(RecordTableEnumerator.b("", key), 12);
			table.Add(RecordTableEnumerator.b("", key), 13);
			table.Add(RecordTableEnumerator.b("", key), 14);
			table.Add(RecordTableEnumerator.b("", key), 15);
			table.Add(RecordTableEnumerator.b("", key), 16);
			table.Add(RecordTableEnumerator.b("", key), 17);
			table.Add(RecordTableEnumerator.b("", key), 18);
			table.Add(RecordTableEnumerator.b("", key), 19);
			table.Add(RecordTableEnumerator.b("", key), 20);
			LookupTables.bbfw = table;
		}
		int index;
		// If the lookup fails, control falls through to the throw at the end of the method.
		if (LookupTables.bbfw.TryGetValue(name, out index))
		{
			switch (index)
			{
			// The early indices are interleaved. For example, index 1 returns category 8 and index
			// 3 returns category 1. Keep this mapping in step with the table order above.
			case 0:
				return (FormatCategory)0;
			case 1:
				return (FormatCategory)8;
			case 2:
				return (FormatCategory)13;
			case 3:
				return (FormatCategory)1;
			case 4:
				return (FormatCategory)9;
			case 5:
				return (FormatCategory)14;
			case 6:
				return (FormatCategory)2;
			case 7:
				return (FormatCategory)15;
			case 8:
				return (FormatCategory)10;
			case 9:
				return (FormatCategory)16;
			case 10:
				return (FormatCategory)11;
			case 11:
				return (FormatCategory)3;
			case 12:
				return (FormatCategory)4;
			case 13:
				return (FormatCategory)5;
			case 14:
				return (FormatCategory)6;
			case 15:
				return (FormatCategory)7;
			case 16:
				return (FormatCategory)12;
			// Indices 17 to 20 map to the category with the same number.
			case 17:
				return (FormatCategory)17;
			case 18:
				return (FormatCategory)18;
			case 19:
				return (FormatCategory)19;
			case 20:
				return (FormatCategory)20;
			}
		}
		// Reached only for a name missing from the table, since indices 0 to 20 each return above.
		throw new FormulaException((ErrorCode)6, RecordTableEnumerator.b("", key));
	}

	/// <summary>
	/// Only layouts 0 through 7 have a string. Any other value returns null.
	/// </summary>
	internal static string ChartLayoutToName(ChartLayoutKind value)
	{
		const int key = 9;
		switch (value)
		{
		case (ChartLayoutKind)0:
			return RecordTableEnumerator.b("", key);
		case (ChartLayoutKind)1:
			return RecordTableEnumerator.b("", key);
		case (ChartLayoutKind)2:
			return RecordTableEnumerator.b("", key);
		case (ChartLayoutKind)3:
			return RecordTableEnumerator.b("", key);
		case (ChartLayoutKind)4:
			return RecordTableEnumerator.b("", key);
		case (ChartLayoutKind)5:
			return RecordTableEnumerator.b("", key);
		case (ChartLayoutKind)6:
			return RecordTableEnumerator.b("", key);
		case (ChartLayoutKind)7:
			return RecordTableEnumerator.b("", key);
		default:
			return null;
		}
	}

	/// <summary>
	/// Null and every unrecognised string both give (TriStateOption)0. Only the two strings checked
	/// below select values 1 and 2.
	/// </summary>
	internal static TriStateOption TriStateFromName(string name)
	{
		const int key = 4;
		// TriStateToName returns null for value 0, and null parses back to 0, so the unset state
		// survives a round trip.
		if (name == null)
		{
			return (TriStateOption)0;
		}
		// Plain == on strings in C# compares their contents, not references. Each call to
		// RecordTableEnumerator.b builds the string being compared against.
		if (name == RecordTableEnumerator.b("", key))
		{
			return (TriStateOption)1;
		}
		if (name == RecordTableEnumerator.b("", key))
		{
			return (TriStateOption)2;
		}
		return (TriStateOption)0;
	}

	/// <summary>
	/// Only values 1 and 2 have strings. Value 0 and anything else return null, which
	/// TriStateFromName reads back as 0.
	/// </summary>
	internal static string TriStateToName(TriStateOption value)
	{
		const int key = 16;
		switch (value)
		{
		case (TriStateOption)1:
			return RecordTableEnumerator.b("", key);
		case (TriStateOption)2:
			return RecordTableEnumerator.b("", key);
		default:
			return null;
		}
	}

	/// <summary>
	/// Null and unrecognised names both give DataBarAxisAutomatic. Only the two strings checked
	/// below choose DataBarAxisNone or DataBarAxisMidpoint.
	/// </summary>
	internal static DataBarAxisPosition DataBarAxisPositionFromName(string name)
	{
		const int key = 14;
		if (name == null)
		{
			return DataBarAxisPosition.DataBarAxisAutomatic;
		}
		if (name == RecordTableEnumerator.b("", key))
		{
			return DataBarAxisPosition.DataBarAxisNone;
		}
		if (name == RecordTableEnumerator.b("", key))
		{
			return DataBarAxisPosition.DataBarAxisMidpoint;
		}
		// An unmatched string is not reported as an error; it falls back to the same automatic
		// position as null.
		return DataBarAxisPosition.DataBarAxisAutomatic;
	}
}
