/*
 * Turns dash-separated spec strings into OptionBase objects and memoizes them in a static
 * Hashtable keyed by the spec. A one-letter spec is a single scope. Longer specs hold two numbers,
 * a scope letter and two strings of scope letters, with an optional sixth number. CreateFromParts
 * picks the result type from whether the numbers match and how long the scope arrays are.
 * PackComponent and UnpackComponent store a scope in two bits.
 */
using System;
using System.Collections;

using StringTable = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator;

internal abstract partial class ValueParser
{
	public const int SmallArrayLimit = 7;

	private static Hashtable cache = new Hashtable();

	protected ValueParser()
	{
	}

	public static OptionBase ParseCached(string spec)
	{
		object cached = cache[spec];
		if (cached != null)
		{
			return (OptionBase)cached;
		}
		OptionBase result;
		if (spec.Length == 1)
		{
			result = new ByteLevelOption(ParseScope(spec[0]));
		}
		else
		{
			// Fewer than five fields makes the indexing below throw IndexOutOfRangeException.
			// Example: "2-3-A-R-V" has single-letter fields and 2≠3, so it yields
			// ByteTaggedNode(All, Range, Visible, 2, 3).
			string[] parts = spec.Split(new char[] { '-' });
			if (parts[2].Length != 1)
			{
				throw new SpreadsheetException(ErrorCode.InvalidFormat, StringTable.b("", 1) + spec);
			}
			// A sixth field selects FullColorValue; any fields after the sixth are ignored.
			if (parts.Length > 5)
			{
				result = new FullColorValue(ParseScope(parts[2][0]), ParseScopes(parts[3]), ParseScopes(parts[4]), (byte)int.Parse(parts[0]), (byte)int.Parse(parts[1]), int.Parse(parts[5]));
			}
			else if (parts[3].Length == 1 && parts[4].Length == 1)
			{
				if (parts[0] == parts[1])
				{
					return new TripleValue(ParseScope(parts[2][0]), ParseScope(parts[3][0]), ParseScope(parts[4][0]), (byte)int.Parse(parts[0]));
				}
				return new ByteTaggedNode(ParseScope(parts[2][0]), ParseScope(parts[3][0]), ParseScope(parts[4][0]), (byte)int.Parse(parts[0]), (byte)int.Parse(parts[1]));
			}
			else
			{
				result = CreateFromParts(int.Parse(parts[0]), int.Parse(parts[1]), ParseScope(parts[2][0]), ParseScopes(parts[3]), ParseScopes(parts[4]));
			}
		}
		cache.Add(spec, result);
		return result;
	}

	/// <summary>
	/// Only uppercase A, R and V are accepted; any other letter throws SpreadsheetException.
	/// </summary>
	private static PrintScope ParseScope(char letter)
	{
		switch (letter)
		{
		case 'A':
			return PrintScope.All;
		case 'R':
			return PrintScope.Range;
		case 'V':
			return PrintScope.Visible;
		default:
			throw new SpreadsheetException(ErrorCode.InvalidFormat, StringTable.b("", 10));
		}
	}

	private static PrintScope[] ParseScopes(string letters)
	{
		char[] array = letters.ToCharArray();
		PrintScope[] array2 = new PrintScope[array.Length];
		for (int i = 0; i < array.Length; i++)
		{
			array2[i] = ParseScope(array[i]);
		}
		return array2;
	}

	public static OptionBase CreateFromParts(int first, int second, PrintScope scope, PrintScope[] outerScopes, PrintScope[] innerScopes)
	{
		// Both numbers zero ignores the scope arrays entirely.
		if (first == 0 && second == 0)
		{
			return new ByteLevelOption(scope);
		}
		if (outerScopes.Length == 1 && innerScopes.Length == 1)
		{
			if (first != second)
			{
				return new ByteTaggedNode(scope, outerScopes[0], innerScopes[0], (byte)first, (byte)second);
			}
			return new TripleValue(scope, outerScopes[0], innerScopes[0], (byte)first);
		}
		// A trailing run repeating the last scope is cut to one copy. Example: nine entries
		// ARARVVVVV stop the scan at index 3, count becomes 5, giving ARARV. If the array has one
		// value throughout, two entries remain.
		if (outerScopes.Length > SmallArrayLimit)
		{
			PrintScope last = outerScopes[outerScopes.Length - 1];
			int count = outerScopes.Length - 2;
			while (count > 0 && outerScopes[count] == last)
			{
				count--;
			}
			count += 2;
			// Still too long after trimming, so both arrays go untrimmed into a ComponentArray.
			if (count > SmallArrayLimit)
			{
				return new WrappedValue(new ComponentArray(scope, outerScopes, innerScopes), (byte)first, (byte)second);
			}
			PrintScope[] array = new PrintScope[count];
			Array.Copy(outerScopes, 0, array, 0, count);
			outerScopes = array;
		}
		if (innerScopes.Length > SmallArrayLimit)
		{
			PrintScope last = innerScopes[innerScopes.Length - 1];
			int count = innerScopes.Length - 2;
			while (count > 0 && innerScopes[count] == last)
			{
				count--;
			}
			count += 2;
			if (count > SmallArrayLimit)
			{
				return new WrappedValue(new ComponentArray(scope, outerScopes, innerScopes), (byte)first, (byte)second);
			}
			PrintScope[] array2 = new PrintScope[count];
			Array.Copy(innerScopes, 0, array2, 0, count);
			innerScopes = array2;
		}
		if (first != second)
		{
			return new ByteTaggedNode(scope, outerScopes, innerScopes, (byte)first, (byte)second);
		}
		return new TripleValue(scope, outerScopes, innerScopes, (byte)first);
	}

	/// <summary>
	/// Range sets 1 and All sets 2 at the shift, while Visible adds nothing, so the caller must
	/// pass those two bits clear.
	/// </summary>
	internal static int PackComponent(PrintScope scope, int shift, int result)
	{
		switch (scope)
		{
		case PrintScope.Range:
			result |= 1 << shift;
			break;
		case PrintScope.All:
			result |= 2 << shift;
			break;
		}
		return result;
	}

	internal static PrintScope UnpackComponent(int data, int shift)
	{
		// Example: PackComponent(All, 4, 0) gives 0x20, and (0x20 & 0x30) >> 4 is 2, which maps
		// back to All; a field value of 1 or 3 reads as Range.
		int num = (data & (3 << shift)) >> shift;
		switch (num)
		{
		case 0:
			return PrintScope.Visible;
		case 2:
			return PrintScope.All;
		default:
			return PrintScope.Range;
		}
	}
}
