/// <summary>
/// Converts between raw integer, byte and string codes and the program's enum values (PassFlag,
/// KindValue, ParseError, ArrowDirection, ByteGroup, Category2, ModeKind, NameTag), mostly as pairs
/// of one method that reads a code and one that writes it back. The string lookups first reject
/// empty input and input not starting with '#'. They then build a string-to-index dictionary once,
/// store it in a static field of LookupTables and reuse it on later calls. The index picks the
/// result through a switch. Values with no mapping fall back to a default such as None, 0, -1, null
/// or false instead of throwing.
/// </summary>
internal class RecordCodeMapper
{
	internal static PassFlag ParseFlag(int value)
	{
		// Several inputs share First: 1, 3 and any value not listed (0 or 5, for example). So
		// First cannot be turned back into a single code.
		switch (value)
		{
		case 1:
			return PassFlag.First;
		case 2:
			return PassFlag.Second;
		case 3:
			return PassFlag.First;
		case 4:
			return PassFlag.Third;
		case 8:
			return PassFlag.Fourth;
		default:
			return PassFlag.First;
		}
	}

	internal static KindValue FromInt(int value)
	{
		// A plain cast with no range check: an int outside the enum's defined values still yields
		// a KindValue holding that number. ToInt below reverses it exactly.
		return (KindValue)value;
	}

	internal static int ToInt(KindValue value)
	{
		return (int)value;
	}

	internal static int LookupCode(string value)
	{
		int result = 0;
		// Empty input returns -1 here, and so does any input that falls through the checks and the
		// lookup below.
		if (value.Length <= 0)
		{
			return -1;
		}
		if (value[0] == '#')
		{
			string key;
			if ((key = value) != null)
			{
				// The table is built lazily on the first call and kept in LookupTables, so later
				// calls only do the dictionary lookup.
				if (LookupTables.ErrorCodes == null)
				{
					System.Collections.Generic.Dictionary<string, int> dictionary = new System.Collections.Generic.Dictionary<string, int>(7);
					dictionary.Add("A", 0);
					dictionary.Add("C", 1);
					dictionary.Add("E", 2);
					dictionary.Add("F", 3);
					dictionary.Add("G", 4);
					dictionary.Add("I", 5);
					dictionary.Add("R", 6);
					LookupTables.ErrorCodes = dictionary;
				}
				// The out value is first the dictionary index, and the switch then replaces it
				// with the code returned to the caller. These codes are the same set of numbers
				// that ParseByteKind accepts.
				if (LookupTables.ErrorCodes.TryGetValue(key, out result))
				{
					switch (result)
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
					}
				}
			}
		}
		return -1;
	}

	internal static ParseError ParseKind(string value, out bool found)
	{
		// found starts as true and is cleared on every early exit and on a failed lookup, so
		// callers can tell "no error text" apart from a real result, since both return None.
		found = true;
		if (value.Length == 0)
		{
			found = false;
			return ParseError.None;
		}
		if (value[0] != '#')
		{
			found = false;
			return ParseError.None;
		}
		string key;
		if ((key = value) != null)
		{
			if (LookupTables.ErrorKinds == null)
			{
				// Keys are the full error texts including the leading '#', and the comparison is
				// the dictionary's default ordinal, case-sensitive one. So "#n/a" finds nothing
				// and returns None with found set to false.
				System.Collections.Generic.Dictionary<string, int> dictionary = new System.Collections.Generic.Dictionary<string, int>(8);
				dictionary.Add("#DIV/0!", 0);
				dictionary.Add("#N/A", 1);
				dictionary.Add("#NAME?", 2);
				dictionary.Add("#NULL!", 3);
				dictionary.Add("#NUM!", 4);
				dictionary.Add("#REF!", 5);
				dictionary.Add("#VALUE!", 6);
				dictionary.Add("#UNSUPP!", 7);
				LookupTables.ErrorKinds = dictionary;
			}
			int index;
			if (LookupTables.ErrorKinds.TryGetValue(key, out index))
			{
				switch (index)
				{
				case 0:
					return ParseError.DivisionByZero;
				case 1:
					return ParseError.NotAvailable;
				case 2:
					return ParseError.Name;
				case 3:
					return ParseError.Null;
				case 4:
					return ParseError.Number;
				case 5:
					return ParseError.Reference;
				case 6:
					return ParseError.Value;
				case 7:
					return ParseError.Unsupported;
				}
			}
		}
		found = false;
		return ParseError.None;
	}

	internal static string KindToName(ParseError value)
	{
		// The inverse of ParseKind. For example, NotAvailable gives "#N/A", which ParseKind maps
		// back to NotAvailable. None and any unlisted value give null.
		switch (value)
		{
		case ParseError.DivisionByZero:
			return "#DIV/0!";
		case ParseError.NotAvailable:
			return "#N/A";
		case ParseError.Name:
			return "#NAME?";
		case ParseError.Null:
			return "#NULL!";
		case ParseError.Number:
			return "#NUM!";
		case ParseError.Reference:
			return "#REF!";
		case ParseError.Unsupported:
			return "#UNSUPP!";
		case ParseError.Value:
			return "#VALUE!";
		}
		return null;
	}

	internal static ParseError ParseByteKind(byte value)
	{
		// Reads a one-byte error code. The seven listed bytes are the only ones that produce a
		// kind, and any other byte returns None. Unsupported has no byte code here.
		switch (value)
		{
		case 0:
			return ParseError.Null;
		case 7:
			return ParseError.DivisionByZero;
		case 15:
			return ParseError.Value;
		case 23:
			return ParseError.Reference;
		case 29:
			return ParseError.Name;
		case 36:
			return ParseError.Number;
		case 42:
			return ParseError.NotAvailable;
		}
		return ParseError.None;
	}

	internal static string ByteToName(byte value)
	{
		// Returns the display text for the same seven byte codes as ParseByteKind, and null for
		// any other byte.
		switch (value)
		{
		case 0:
			return "#NULL!";
		case 7:
			return "#N/A";
		case 15:
			return "#REF!";
		case 23:
			return "#NUM!";
		case 29:
			return "#VALUE!";
		case 36:
			return "#NAME?";
		case 42:
			return "#DIV/0!";
		}
		return null;
	}

	internal static bool IsKnownName(string value)
	{
		// Returns false for empty input, for input not starting with '#', and for text not found
		// in the KnownNames table.
		if (value.Length <= 0)
		{
			return false;
		}
		if (value[0] != '#')
		{
			return false;
		}
		string key;
		if ((key = value) != null)
		{
			if (LookupTables.KnownNames == null)
			{
				System.Collections.Generic.Dictionary<string, int> dictionary = new System.Collections.Generic.Dictionary<string, int>(8);
				dictionary.Add("N/A", 0);
				dictionary.Add("NAME?", 1);
				dictionary.Add("NUM!", 2);
				dictionary.Add("NULL!", 3);
				dictionary.Add("DIV/0!", 4);
				dictionary.Add("VALUE!", 5);
				dictionary.Add("REF!", 6);
				dictionary.Add("REFERENCE!", 7);
				LookupTables.KnownNames = dictionary;
			}
			int result;
			if (LookupTables.KnownNames.TryGetValue(key, out result))
			{
				switch (result)
				{
				case 0:
					return true;
				case 1:
					return true;
				case 2:
					return true;
				case 3:
					return true;
				case 4:
					return true;
				case 5:
					return true;
				case 6:
					return true;
				case 7:
					return true;
				}
			}
		}
		return false;
	}

	internal static bool IsValidCode(string value)
	{
		// Delegates entirely to ExcelValueHelper.IsErrorText and adds no checks of its own.
		return ExcelValueHelper.IsErrorText(value);
	}

	internal static ParseError ParseSpecialKind(string value)
	{
		int result = 0;
		// Returns None for empty input, a missing '#' prefix or a string not found in
		// SpecialKinds. Only a found key reaches the switch.
		if (value.Length <= 0)
		{
			return ParseError.None;
		}
		if (value[0] != '#')
		{
			return ParseError.None;
		}
		string key;
		if ((key = value) != null)
		{
			if (LookupTables.SpecialKinds == null)
			{
				System.Collections.Generic.Dictionary<string, int> dictionary = new System.Collections.Generic.Dictionary<string, int>(7);
				dictionary.Add("REF!", 0);
				dictionary.Add("STACK!", 1);
				dictionary.Add("NUM!", 2);
				dictionary.Add("N/A", 3);
				dictionary.Add("VALUE!", 4);
				dictionary.Add("DIV/0!", 5);
				dictionary.Add("BLOCKED!", 6);
				LookupTables.SpecialKinds = dictionary;
			}
			if (LookupTables.SpecialKinds.TryGetValue(key, out result))
			{
				switch (result)
				{
				case 0:
					return ParseError.DivisionByZero;
				case 1:
					return ParseError.NotAvailable;
				case 2:
					return ParseError.Name;
				case 3:
					return ParseError.Null;
				case 4:
					return ParseError.Number;
				case 5:
					return ParseError.Reference;
				case 6:
					return ParseError.Value;
				}
			}
		}
		return ParseError.None;
	}

	/// <summary>
	/// isSpecial is passed by ref and is only ever set to true, for table index 7. On every other
	/// path it keeps whatever value the caller passed in, so callers must reset it themselves.
	/// </summary>
	internal static bool TryMatchName(string value, ref bool isSpecial)
	{
		if (value.Length <= 0)
		{
			return false;
		}
		if (value[0] != '#')
		{
			return false;
		}
		string key;
		if ((key = value) != null)
		{
			if (LookupTables.MatchNames == null)
			{
				System.Collections.Generic.Dictionary<string, int> dictionary = new System.Collections.Generic.Dictionary<string, int>(8);
				dictionary.Add("N/A", 0);
				dictionary.Add("NAME?", 1);
				dictionary.Add("NUM!", 2);
				dictionary.Add("NULL!", 3);
				dictionary.Add("DIV/0!", 4);
				dictionary.Add("VALUE!", 5);
				dictionary.Add("REF!", 6);
				dictionary.Add("UNSUPP!", 7);
				LookupTables.MatchNames = dictionary;
			}
			int index;
			if (LookupTables.MatchNames.TryGetValue(key, out index))
			{
				switch (index)
				{
				case 0:
					return true;
				case 1:
					return true;
				case 2:
					return true;
				case 3:
					return true;
				case 4:
					return true;
				case 5:
					return true;
				case 6:
					return true;
				case 7:
					isSpecial = true;
					return true;
				}
			}
		}
		return false;
	}

	internal static ArrowDirection ResolveKind(int value, bool alternate)
	{
		// Two separate code tables: alternate picks the second one, which covers only the values 0
		// to 4. For example, code 1 means UpLeft normally but Right when alternate is set.
		// Unlisted codes give None in both tables.
		if (!alternate)
		{
			switch (value)
			{
			case 0:
				return ArrowDirection.None;
			case 1:
				return ArrowDirection.UpLeft;
			case 2:
				return ArrowDirection.Right;
			case 3:
				return ArrowDirection.UpRight;
			case 4:
				return ArrowDirection.LeftRight;
			case 5:
				return ArrowDirection.UpDown;
			case 6:
				return ArrowDirection.Up;
			case 7:
				return ArrowDirection.Down;
			}
			return ArrowDirection.None;
		}
		switch (value)
		{
		case 0:
			return ArrowDirection.DownLeft;
		case 1:
			return ArrowDirection.Right;
		case 2:
			return ArrowDirection.Left;
		case 3:
			return ArrowDirection.UpDown;
		case 4:
			return ArrowDirection.Down;
		}
		return ArrowDirection.None;
	}

	internal static int KindToCode(ArrowDirection value, bool alternate)
	{
		// Mirrors ResolveKind, so codes round-trip. For example, UpDown is 5 normally and 3 in the
		// alternate table, and each maps back to UpDown. In the alternate table, DownLeft and any
		// direction not listed fall to the final return of 0, which ResolveKind reads back as
		// DownLeft.
		if (!alternate)
		{
			switch (value)
			{
			case ArrowDirection.Right:
				return 2;
			case ArrowDirection.Up:
				return 6;
			case ArrowDirection.Down:
				return 7;
			case ArrowDirection.LeftRight:
				return 4;
			case ArrowDirection.None:
				return 0;
			case ArrowDirection.UpDown:
				return 5;
			case ArrowDirection.UpLeft:
				return 1;
			case ArrowDirection.UpRight:
				return 3;
			}
			return 0;
		}
		switch (value)
		{
		case ArrowDirection.Left:
			return 2;
		case ArrowDirection.Right:
			return 1;
		case ArrowDirection.Down:
			return 4;
		case ArrowDirection.UpDown:
			return 3;
		}
		return 0;
	}

	internal static ByteGroup ByteToGroup(byte value)
	{
		// The byte codes are not in enum order: 2 maps to Seventh and 3 to Second. Bytes 0 and
		// above 8 give None.
		switch (value)
		{
		case 1:
			return ByteGroup.First;
		case 2:
			return ByteGroup.Seventh;
		case 3:
			return ByteGroup.Second;
		case 4:
			return ByteGroup.Eighth;
		case 5:
			return ByteGroup.Third;
		case 6:
			return ByteGroup.Fifth;
		case 7:
			return ByteGroup.Fourth;
		case 8:
			return ByteGroup.Sixth;
		}
		return ByteGroup.None;
	}

	internal static int GroupToCode(ByteGroup value)
	{
		// Inverse of ByteToGroup. For example, Seventh gives 2, and 2 maps back to Seventh. None
		// and unlisted values give 0.
		switch (value)
		{
		case ByteGroup.First:
			return 1;
		case ByteGroup.Second:
			return 3;
		case ByteGroup.Third:
			return 5;
		case ByteGroup.Fourth:
			return 7;
		case ByteGroup.Fifth:
			return 6;
		case ByteGroup.Sixth:
			return 8;
		case ByteGroup.None:
			return 0;
		case ByteGroup.Seventh:
			return 2;
		case ByteGroup.Eighth:
			return 4;
		}
		return 0;
	}

	internal static Category2 IntToCategory(int value)
	{
		// Mostly in order, but three pairs are swapped: 3 and 4 map to Sixth and Seventh, 10 and
		// 11 to Eleventh and Tenth, and 15 and 16 to Sixteenth and Fifteenth. Other values give
		// None.
		switch (value)
		{
		case 0:
			return Category2.None;
		case 1:
			return Category2.First;
		case 2:
			return Category2.Second;
		case 3:
			return Category2.Sixth;
		case 4:
			return Category2.Seventh;
		case 5:
			return Category2.Third;
		case 6:
			return Category2.Fourth;
		case 7:
			return Category2.Fifth;
		case 8:
			return Category2.Eighth;
		case 9:
			return Category2.Ninth;
		case 10:
			return Category2.Eleventh;
		case 11:
			return Category2.Tenth;
		case 12:
			return Category2.Twelfth;
		case 13:
			return Category2.Thirteenth;
		case 14:
			return Category2.Fourteenth;
		case 15:
			return Category2.Sixteenth;
		case 16:
			return Category2.Fifteenth;
		}
		return Category2.None;
	}

	internal static int CategoryToCode(Category2 value)
	{
		// Inverse of IntToCategory, including the swapped pairs. For example, Eleventh gives 10,
		// which IntToCategory maps back to Eleventh.
		switch (value)
		{
		case Category2.None:
			return 0;
		case Category2.First:
			return 1;
		case Category2.Second:
			return 2;
		case Category2.Third:
			return 5;
		case Category2.Fourth:
			return 6;
		case Category2.Fifth:
			return 7;
		case Category2.Sixth:
			return 3;
		case Category2.Seventh:
			return 4;
		case Category2.Eighth:
			return 8;
		case Category2.Ninth:
			return 9;
		case Category2.Tenth:
			return 11;
		case Category2.Eleventh:
			return 10;
		case Category2.Twelfth:
			return 12;
		case Category2.Thirteenth:
			return 13;
		case Category2.Fourteenth:
			return 14;
		case Category2.Fifteenth:
			return 16;
		case Category2.Sixteenth:
			return 15;
		}
		return 0;
	}

	internal static ModeKind IntToMode(int value)
	{
		// Codes 0 to 5 map to First through Sixth. Any other int leaves the Unknown default.
		ModeKind result = ModeKind.Unknown;
		switch (value)
		{
		case 0:
			result = ModeKind.First;
			break;
		case 1:
			result = ModeKind.Second;
			break;
		case 2:
			result = ModeKind.Third;
			break;
		case 3:
			result = ModeKind.Fourth;
			break;
		case 4:
			result = ModeKind.Fifth;
			break;
		case 5:
			result = ModeKind.Sixth;
			break;
		}
		return result;
	}

	internal static int ModeToCode(ModeKind value)
	{
		// result starts at 5, so Unknown and any unlisted value return 5. IntToMode reads 5 back
		// as Sixth, not Unknown.
		int result = 5;
		switch (value)
		{
		case ModeKind.First:
			result = 0;
			break;
		case ModeKind.Second:
			result = 1;
			break;
		case ModeKind.Third:
			result = 2;
			break;
		case ModeKind.Fourth:
			result = 3;
			break;
		case ModeKind.Fifth:
			result = 4;
			break;
		case ModeKind.Sixth:
			result = 5;
			break;
		}
		return result;
	}

	internal static NameTag ParseTag(string value)
	{
		NameTag result = NameTag.None;
		// A null input returns None here instead of reaching the comparisons. Matching uses string
		// ==, which is ordinal and case-sensitive, and any unmatched text also gives None.
		if (value == null)
		{
			return result;
		}
		if (value == "Tag0")
		{
			result = NameTag.First;
		}
		else if (value == "Tag1")
		{
			result = NameTag.Second;
		}
		else if (value == "Tag2")
		{
			result = NameTag.Third;
		}
		else if (value == "Tag3")
		{
			result = NameTag.Fourth;
		}
		else if (value == "Tag4")
		{
			result = NameTag.Fifth;
		}
		return result;
	}

	internal static string TagToName(NameTag value)
	{
		// "Tag5" is the default, returned for None and any unlisted value. ParseTag does not
		// recognise "Tag5", so it comes back as None.
		string result = "Tag5";
		switch (value)
		{
		case NameTag.First:
			result = "Tag0";
			break;
		case NameTag.Second:
			result = "Tag1";
			break;
		case NameTag.Third:
			result = "Tag2";
			break;
		case NameTag.Fourth:
			result = "Tag3";
			break;
		case NameTag.Fifth:
			result = "Tag4";
			break;
		}
		return result;
	}
}
