/*
 * Converts between strings, enum values and numbers for formula and spreadsheet code. Three name
 * lookups each build a string-to-index dictionary on first use, keep it in a static field of
 * LookupTables, and then use a switch to turn the index into an enum value or a flag.
 * ConvertIndexToLabel goes the other way, from an integer index to a label string. The
 * ToInvariantString overloads and the ParseInvariant methods format and read numbers with the
 * invariant culture, so text written by one is read back the same way by the other on any machine.
 */
using System.Collections.Generic;
using System.Globalization;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class CodeConverter
{
    /// <summary>
    /// Returns ColorPalette.const_1 in three cases: the name is null, the name is not a key in the
    /// table, or the name maps to index 2. Every other index from 0 to 16 gives its own constant;
    /// for example, a name stored with index 3 returns const_15.
    /// </summary>
    internal static ColorPalette ResolveTokenKind(string name)
    {
		string text = name;
		if (text == null)
		{
			return ColorPalette.const_1;
		}
		// The table is built only while the static field is null, so the first call pays the cost
		// and later calls reuse it; the capacity of 17 matches the 17 entries, so the dictionary
		// never has to grow.
		if (LookupTables.bbfg == null)
		{
			Dictionary<string, int> l = new Dictionary<string, int>(17);
			l.Add(RecordTableEnumerator.b("", 17), 0);
			l.Add(RecordTableEnumerator.b("", 17), 1);
			l.Add(RecordTableEnumerator.b("", 17), 2);
			l.Add(RecordTableEnumerator.b("", 17), 3);
			l.Add(RecordTableEnumerator.b("", 17), 4);
			l.Add(RecordTableEnumerator.b("", 17), 5);
			l.Add(RecordTableEnumerator.b("", 17), 6);
			l.Add(RecordTableEnumerator.b("", 17), 7);
			l.Add(RecordTableEnumerator.b("", 17), 8);
			l.Add(RecordTableEnumerator.b("", 17), 9);
			l.Add(RecordTableEnumerator.b("", 17), 10);
			l.Add(RecordTableEnumerator.b("", 17), 11);
			l.Add(RecordTableEnumerator.b("", 17), 12);
			l.Add(RecordTableEnumerator.b("", 17), 13);
			l.Add(RecordTableEnumerator.b("", 17), 14);
			l.Add(RecordTableEnumerator.b("", 17), 15);
			l.Add(RecordTableEnumerator.b("", 17), 16);
			LookupTables.bbfg = l;
		}
		int value;
		// TryGetValue lets an unknown name fall back to const_1 instead of throwing; the
		// dictionary uses the default string comparer, so a match must be exact, including letter
		// case.
		if (!LookupTables.bbfg.TryGetValue(text, out value))
		{
			return ColorPalette.const_1;
		}
		// The enum constants are not in index order (index 5 gives const_14, index 6 gives
		// const_5), so changing the index given to a key in the table above changes which constant
		// that name resolves to.
		switch (value)
		{
		case 0:
			return ColorPalette.const_0;
		case 1:
			return ColorPalette.const_2;
		case 2:
			return ColorPalette.const_1;
		case 3:
			return ColorPalette.const_15;
		case 4:
			return ColorPalette.const_13;
		case 5:
			return ColorPalette.const_14;
		case 6:
			return ColorPalette.const_5;
		case 7:
			return ColorPalette.const_8;
		case 8:
			return ColorPalette.const_9;
		case 9:
			return ColorPalette.const_10;
		case 10:
			return ColorPalette.const_11;
		case 11:
			return ColorPalette.const_7;
		case 12:
			return ColorPalette.const_12;
		case 13:
			return ColorPalette.const_6;
		case 14:
			return ColorPalette.const_16;
		case 15:
			return ColorPalette.const_18;
		case 16:
			return ColorPalette.const_17;
		default:
			return ColorPalette.const_1;
		}
    }

    /// <summary>
    /// Several indices share one label, and 23 to 26 fall into the default branch, as does any
    /// index not listed, including negative numbers.
    /// </summary>
    internal static string ConvertIndexToLabel(int index)
    {
		switch (index)
		{
		case 0:
			return RecordTableEnumerator.b("", 0);
		case 1:
			return RecordTableEnumerator.b("", 0);
		case 2:
			return RecordTableEnumerator.b("", 0);
		case 3:
			return RecordTableEnumerator.b("", 0);
		case 4:
			return RecordTableEnumerator.b("", 0);
		case 5:
			return RecordTableEnumerator.b("", 0);
		case 6:
			return RecordTableEnumerator.b("", 0);
		case 7:
			return RecordTableEnumerator.b("", 0);
		case 8:
			return RecordTableEnumerator.b("", 0);
		case 9:
			return RecordTableEnumerator.b("", 0);
		case 10:
			return RecordTableEnumerator.b("", 0);
		case 11:
			return RecordTableEnumerator.b("", 0);
		case 12:
			return RecordTableEnumerator.b("", 0);
		case 13:
			return RecordTableEnumerator.b("", 0);
		case 14:
			return RecordTableEnumerator.b("", 0);
		case 15:
			return RecordTableEnumerator.b("", 0);
		case 16:
			return RecordTableEnumerator.b("", 0);
		case 17:
			return RecordTableEnumerator.b("", 0);
		case 18:
			return RecordTableEnumerator.b("", 0);
		case 19:
			return RecordTableEnumerator.b("", 0);
		case 20:
			return RecordTableEnumerator.b("", 0);
		case 21:
			return RecordTableEnumerator.b("", 0);
		case 22:
			return RecordTableEnumerator.b("", 0);
		// These five indices return one shared label, so a change here affects all of them
		// together.
		case 27:
		case 36:
		case 50:
		case 52:
		case 57:
			return RecordTableEnumerator.b("", 0);
		// This group of six indices shares one label in the same way.
		case 28:
		case 29:
		case 51:
		case 53:
		case 54:
		case 58:
			return RecordTableEnumerator.b("", 0);
		case 30:
			return RecordTableEnumerator.b("", 0);
		case 31:
			return RecordTableEnumerator.b("", 0);
		case 32:
			return RecordTableEnumerator.b("", 0);
		case 33:
			return RecordTableEnumerator.b("", 0);
		// Indices 34 and 55 return the same label, as do 35 and 56 just below.
		case 34:
		case 55:
			return RecordTableEnumerator.b("", 0);
		case 35:
		case 56:
			return RecordTableEnumerator.b("", 0);
		case 37:
			return RecordTableEnumerator.b("", 0);
		case 38:
			return RecordTableEnumerator.b("", 0);
		case 39:
			return RecordTableEnumerator.b("", 0);
		case 40:
			return RecordTableEnumerator.b("", 0);
		case 41:
			return RecordTableEnumerator.b("", 0);
		case 42:
			return RecordTableEnumerator.b("", 0);
		case 43:
			return RecordTableEnumerator.b("", 0);
		case 44:
			return RecordTableEnumerator.b("", 0);
		case 45:
			return RecordTableEnumerator.b("", 0);
		case 46:
			return RecordTableEnumerator.b("", 0);
		case 47:
			return RecordTableEnumerator.b("", 0);
		case 48:
			return RecordTableEnumerator.b("", 0);
		case 49:
			return RecordTableEnumerator.b("", 0);
		case 23:
		case 24:
		case 25:
		case 26:
		default:
			return RecordTableEnumerator.b("", 0);
		}
    }

    /// <summary>
    /// The invariant culture fixes the decimal separator as '.' and adds no digit grouping whatever
    /// the current thread culture is; for example, 1.5 becomes "1.5" even where the local culture
    /// would write "1,5".
    /// </summary>
    internal static string ToInvariantString(double value)
    {
		return value.ToString(CultureInfo.InvariantCulture);
    }

    internal static string ToInvariantString(int value)
    {
		return value.ToString(CultureInfo.InvariantCulture);
    }

    internal static string ToInvariantString(uint value)
    {
		return value.ToString(CultureInfo.InvariantCulture);
    }

    internal static string ToInvariantString(float value)
    {
		// Single-precision values are formatted as float, so the text keeps only float precision
		// and is not widened to double first.
		return value.ToString(CultureInfo.InvariantCulture);
    }

    internal static string ToInvariantString(short value)
    {
		return value.ToString(CultureInfo.InvariantCulture);
    }

    internal static string ToInvariantString(byte value)
    {
		return value.ToString(CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// The parse methods throw instead of returning a fallback: null text raises
    /// ArgumentNullException, text that is not a number raises FormatException, and a value outside
    /// the target type raises OverflowException.
    /// </summary>
    internal static double ParseInvariantDouble(string text)
    {
		return double.Parse(text, CultureInfo.InvariantCulture);
    }

    internal static int ParseInvariantInt(string text)
    {
		return int.Parse(text, CultureInfo.InvariantCulture);
    }

    internal static uint ParseInvariantUInt(string text)
    {
		return uint.Parse(text, CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// The range is -32768 to 32767, so ParseInvariantShort("40000") throws OverflowException
    /// rather than wrapping.
    /// </summary>
    internal static short ParseInvariantShort(string text)
    {
		return short.Parse(text, CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// Returns true exactly when the name is a key in its table, because every stored index from 0
    /// to 17 reaches the true branch; null and unknown names return false without throwing.
    /// </summary>
    internal static bool IsRecognizedName(string name)
    {
		string text = name;
		if (text == null)
		{
			return false;
		}
		// This table has its own static field and 18 entries, separate from the ones used by
		// ResolveTokenKind and ResolveNameKind, so a name found here is not thereby known to those
		// methods.
		if (LookupTables.bbfh == null)
		{
			Dictionary<string, int> i = new Dictionary<string, int>(18);
			i.Add(RecordTableEnumerator.b("", 18), 0);
			i.Add(RecordTableEnumerator.b("", 18), 1);
			i.Add(RecordTableEnumerator.b("", 18), 2);
			i.Add(RecordTableEnumerator.b("", 18), 3);
			i.Add(RecordTableEnumerator.b("", 18), 4);
			i.Add(RecordTableEnumerator.b("", 18), 5);
			i.Add(RecordTableEnumerator.b("", 18), 6);
			i.Add(RecordTableEnumerator.b("", 18), 7);
			i.Add(RecordTableEnumerator.b("", 18), 8);
			i.Add(RecordTableEnumerator.b("", 18), 9);
			i.Add(RecordTableEnumerator.b("", 18), 10);
			i.Add(RecordTableEnumerator.b("", 18), 11);
			i.Add(RecordTableEnumerator.b("", 18), 12);
			i.Add(RecordTableEnumerator.b("", 18), 13);
			i.Add(RecordTableEnumerator.b("", 18), 14);
			i.Add(RecordTableEnumerator.b("", 18), 15);
			i.Add(RecordTableEnumerator.b("", 18), 16);
			i.Add(RecordTableEnumerator.b("", 18), 17);
			LookupTables.bbfh = i;
		}
		int value;
		if (!LookupTables.bbfh.TryGetValue(text, out value))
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
		case 7:
		case 8:
		case 9:
		case 10:
		case 11:
		case 12:
		case 13:
		case 14:
		case 15:
		case 16:
		case 17:
			return true;
		default:
			return false;
		}
    }

    /// <summary>
    /// Unlike the other two lookups, this one has no fallback value: a null or unknown name throws
    /// FormulaException with ErrorCode.const_6, so callers must be ready to catch it.
    /// </summary>
    internal static NameKind ResolveNameKind(string name)
    {
		string text = name;
		if (text == null)
		{
			throw new FormulaException(ErrorCode.const_6, RecordTableEnumerator.b("", 6));
		}
		// Built once and cached in the same way as the other tables, with a capacity of 18 to
		// match its entries.
		if (LookupTables.bbfi == null)
		{
			Dictionary<string, int> l = new Dictionary<string, int>(18);
			l.Add(RecordTableEnumerator.b("", 6), 0);
			l.Add(RecordTableEnumerator.b("", 6), 1);
			l.Add(RecordTableEnumerator.b("", 6), 2);
			l.Add(RecordTableEnumerator.b("", 6), 3);
			l.Add(RecordTableEnumerator.b("", 6), 4);
			l.Add(RecordTableEnumerator.b("", 6), 5);
			l.Add(RecordTableEnumerator.b("", 6), 6);
			l.Add(RecordTableEnumerator.b("", 6), 7);
			l.Add(RecordTableEnumerator.b("", 6), 8);
			l.Add(RecordTableEnumerator.b("", 6), 9);
			l.Add(RecordTableEnumerator.b("", 6), 10);
			l.Add(RecordTableEnumerator.b("", 6), 11);
			l.Add(RecordTableEnumerator.b("", 6), 12);
			l.Add(RecordTableEnumerator.b("", 6), 13);
			l.Add(RecordTableEnumerator.b("", 6), 14);
			l.Add(RecordTableEnumerator.b("", 6), 15);
			l.Add(RecordTableEnumerator.b("", 6), 16);
			l.Add(RecordTableEnumerator.b("", 6), 17);
			LookupTables.bbfi = l;
		}
		int value;
		if (LookupTables.bbfi.TryGetValue(text, out value))
		{
			// The 18 cases cover indices 0 to 17; as in ResolveTokenKind, the constants are not in
			// index order (index 5 gives const_17, index 16 gives const_5).
			switch (value)
			{
			case 0:
				return NameKind.const_0;
			case 1:
				return NameKind.const_1;
			case 2:
				return NameKind.const_2;
			case 3:
				return NameKind.const_3;
			case 4:
				return NameKind.const_4;
			case 5:
				return NameKind.const_17;
			case 6:
				return NameKind.const_10;
			case 7:
				return NameKind.const_12;
			case 8:
				return NameKind.const_14;
			case 9:
				return NameKind.const_8;
			case 10:
				return NameKind.const_7;
			case 11:
				return NameKind.const_11;
			case 12:
				return NameKind.const_13;
			case 13:
				return NameKind.const_15;
			case 14:
				return NameKind.const_9;
			case 15:
				return NameKind.const_16;
			case 16:
				return NameKind.const_5;
			case 17:
				return NameKind.const_6;
			}
		}
		// Reached when the name is not in the table, so an unknown name fails the same way a null
		// one does.
		throw new FormulaException(ErrorCode.const_6, RecordTableEnumerator.b("", 6));
    }
}
