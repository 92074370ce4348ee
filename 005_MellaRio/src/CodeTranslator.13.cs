/*
 * Converts between short text codes and enum values in both directions. Parse methods map a string
 * to an enum member and fall back to a fixed default for null or unrecognized text. ToText methods
 * map an enum member back to its code. The two larger parsers look strings up in dictionaries that
 * are built on first use and kept in static fields of LookupTables, then turn the dictionary's
 * running index into the enum number through a switch. Matching is exact and case-sensitive
 * throughout.
 */
using System.Collections.Generic;

internal partial class CodeTranslator
{
	/// <summary>
	/// Null text, unknown text and unmatched indices all give (ImageFormat4)22. No listed string
	/// produces 22, because index 22 maps to 23.
	/// </summary>
	internal static ImageFormat4 ParseFunction2(string value)
	{
		if (value == null)
		{
			return (ImageFormat4)22;
		}
		// The table is built on the first non-null call and reused afterwards; the capacity of 34
		// matches the number of entries added.
		if (LookupTables.bcsq == null)
		{
			Dictionary<string, int> dictionary = new Dictionary<string, int>(34);
			dictionary.Add("Spr1", 0);
			dictionary.Add("Spr2", 1);
			dictionary.Add("Spr3", 2);
			dictionary.Add("Spr4", 3);
			dictionary.Add("Spr5", 4);
			dictionary.Add("Spr6", 5);
			dictionary.Add("Spr7", 6);
			dictionary.Add("Spr8", 7);
			dictionary.Add("Spr9", 8);
			dictionary.Add("Spr10", 9);
			dictionary.Add("Spr11", 10);
			dictionary.Add("Belsarel", 11);
			dictionary.Add("Spr13", 12);
			dictionary.Add("Spr14", 13);
			dictionary.Add("Spr15", 14);
			dictionary.Add("Spr16", 15);
			dictionary.Add("Spr17", 16);
			dictionary.Add("Spr18", 17);
			dictionary.Add("Spr19", 18);
			dictionary.Add("Spr20", 19);
			dictionary.Add("Spr21", 20);
			dictionary.Add("Spr22", 21);
			dictionary.Add("Spr23", 22);
			dictionary.Add("Spr24", 23);
			dictionary.Add("Spr25", 24);
			dictionary.Add("Spr26", 25);
			dictionary.Add("Spr27", 26);
			dictionary.Add("Spr28", 27);
			dictionary.Add("Spr29", 28);
			dictionary.Add("Spr30", 29);
			dictionary.Add("Spr31", 30);
			dictionary.Add("Spr32", 31);
			dictionary.Add("Spr33", 32);
			dictionary.Add("Spr34", 33);
			LookupTables.bcsq = dictionary;
		}
		if (!LookupTables.bcsq.TryGetValue(value, out int num))
		{
			return (ImageFormat4)22;
		}
		// The index-to-value mapping is not the identity: indices 7 to 14 move up by three, and 15
		// to 17 drop to 7 to 9. For example, "Spr8" is index 7 and returns (ImageFormat4)10, while
		// "Spr16" is index 15 and returns (ImageFormat4)7.
		return num switch
		{
			0 => (ImageFormat4)0, 
			1 => (ImageFormat4)1, 
			2 => (ImageFormat4)2, 
			3 => (ImageFormat4)3, 
			4 => (ImageFormat4)4, 
			5 => (ImageFormat4)5, 
			6 => (ImageFormat4)6, 
			7 => (ImageFormat4)10, 
			8 => (ImageFormat4)11, 
			9 => (ImageFormat4)12, 
			10 => (ImageFormat4)13, 
			11 => (ImageFormat4)14, 
			12 => (ImageFormat4)15, 
			13 => (ImageFormat4)16, 
			14 => (ImageFormat4)17, 
			15 => (ImageFormat4)7, 
			16 => (ImageFormat4)8, 
			17 => (ImageFormat4)9, 
			18 => (ImageFormat4)18, 
			19 => (ImageFormat4)19, 
			20 => (ImageFormat4)20, 
			21 => (ImageFormat4)21, 
			22 => (ImageFormat4)23, 
			23 => (ImageFormat4)24, 
			24 => (ImageFormat4)25, 
			25 => (ImageFormat4)26, 
			26 => (ImageFormat4)27, 
			27 => (ImageFormat4)28, 
			28 => (ImageFormat4)29, 
			29 => (ImageFormat4)30, 
			30 => (ImageFormat4)31, 
			31 => (ImageFormat4)32, 
			32 => (ImageFormat4)33, 
			33 => (ImageFormat4)34, 
			_ => (ImageFormat4)22, 
		};
	}

	/// <summary>
	/// Every unlisted value, including 0, falls through to "Spr11".
	/// </summary>
	internal static string ToText(AttributeKind value)
	{
		return (value switch
		{
			(AttributeKind)2 => "Spr5", 
			(AttributeKind)3 => "Spr6", 
			(AttributeKind)4 => "Spr7", 
			(AttributeKind)1 => "Belsarel", 
			(AttributeKind)5 => "Spr13", 
			_ => "Spr11", 
		}) ?? "";
	}

	/// <summary>
	/// Null or unmatched text gives (AttributeKind)0.
	/// </summary>
	internal static AttributeKind ParseValueKind4(string value)
	{
		string key = default(string);
		if ((key = value) != null)
		{
			if (key == "Spr8")
			{
				return (AttributeKind)2;
			}
			if (key == "Spr9")
			{
				return (AttributeKind)3;
			}
			if (key == "Spr10")
			{
				return (AttributeKind)4;
			}
			if (key == "Belsarel")
			{
				return (AttributeKind)1;
			}
			if (key == "Spr13")
			{
				return (AttributeKind)5;
			}
		}
		return (AttributeKind)0;
	}

	/// <summary>
	/// Accepts exactly the five strings that ToText(ErrorInput) produces, and returns the member
	/// that ToText maps back to the same string. Anything else, including null, gives 0.
	/// </summary>
	internal static ErrorInput ParseReferenceKind(string value)
	{
		string key = default(string);
		if ((key = value) != null)
		{
			if (key == "Belsarel")
			{
				return (ErrorInput)2;
			}
			if (key == "Spr8")
			{
				return (ErrorInput)8;
			}
			if (key == "Spr9")
			{
				return (ErrorInput)1;
			}
			if (key == "Spr14")
			{
				return (ErrorInput)5;
			}
			if (key == "Spr16")
			{
				return (ErrorInput)9;
			}
		}
		return (ErrorInput)0;
	}

	/// <summary>
	/// Unlisted members, including 0, hit the null arm, and the null-coalescing turns that into an
	/// empty string.
	/// </summary>
	internal static string ToText(ErrorInput value)
	{
		return (value switch
		{
			(ErrorInput)2 => "Belsarel", 
			(ErrorInput)8 => "Spr8", 
			(ErrorInput)1 => "Spr9", 
			(ErrorInput)5 => "Spr14", 
			(ErrorInput)9 => "Spr16", 
			_ => null, 
		}) ?? "";
	}

	/// <summary>
	/// Member 1 and every unlisted value share "Spr17".
	/// </summary>
	internal static string ToText(CellFormat10 value)
	{
		return (value switch
		{
			(CellFormat10)0 => "Spr9", 
			(CellFormat10)2 => "Belsarel", 
			(CellFormat10)1 => "Spr17", 
			_ => "Spr17", 
		}) ?? "";
	}

	/// <summary>
	/// Unlike the other ToText overloads, this one has no null-coalescing, so member 2 and any
	/// unlisted value return null and callers must handle that.
	/// </summary>
	internal static string ToText(CellType value)
	{
		return value switch
		{
			(CellType)0 => "Spr4", 
			(CellType)1 => "Spr7", 
			(CellType)5 => "Spr16", 
			(CellType)3 => "Spr6", 
			(CellType)4 => "Spr10", 
			_ => null, 
		};
	}

	/// <summary>
	/// Null and unknown text return (CellType)2, the same result as "Spr13" at index 5. For
	/// example, "Spr4" is index 0 and returns (CellType)3.
	/// </summary>
	internal static CellType ParsePrintScope(string value)
	{
		if (value == null)
		{
			return (CellType)2;
		}
		// This uses the same build-once cache as ParseFunction2, here with seven entries.
		if (LookupTables.bcsr == null)
		{
			Dictionary<string, int> dictionary = new Dictionary<string, int>(7);
			dictionary.Add("Spr4", 0);
			dictionary.Add("Spr7", 1);
			dictionary.Add("Spr16", 2);
			dictionary.Add("Spr6", 3);
			dictionary.Add("Spr10", 4);
			dictionary.Add("Spr13", 5);
			dictionary.Add("Spr24", 6);
			LookupTables.bcsr = dictionary;
		}
		if (LookupTables.bcsr.TryGetValue(value, out int num))
		{
			return num switch
			{
				0 => (CellType)3, 
				1 => (CellType)5, 
				2 => (CellType)1, 
				3 => (CellType)0, 
				4 => (CellType)4, 
				5 => (CellType)2, 
				6 => (CellType)6, 
				_ => (CellType)2, 
			};
		}
		return (CellType)2;
	}

	/// <summary>
	/// Null or unknown text defaults to (CellFormat10)1, which is also what "Spr16" returns.
	/// </summary>
	internal static CellFormat10 ParseSortOrder(string value)
	{
		string key = default(string);
		if ((key = value) != null)
		{
			if (key == "Belsarel")
			{
				return (CellFormat10)2;
			}
			if (key == "Spr17")
			{
				return (CellFormat10)0;
			}
			if (key == "Spr16")
			{
				return (CellFormat10)1;
			}
		}
		return (CellFormat10)1;
	}

	internal static string ToText(ColorKind2 value)
	{
		return (value switch
		{
			(ColorKind2)1 => "Spr8", 
			(ColorKind2)2 => "Belsarel", 
			_ => "Spr4", 
		}) ?? "";
	}

	/// <summary>
	/// This is the inverse of ToText(ColorKind2) for its two named strings. Everything else gives
	/// 0, which ToText writes as "Spr4".
	/// </summary>
	internal static ColorKind2 ParseDisplayMode(string value)
	{
		string key = default(string);
		if ((key = value) != null)
		{
			if (key == "Spr8")
			{
				return (ColorKind2)1;
			}
			if (key == "Belsarel")
			{
				return (ColorKind2)2;
			}
		}
		return (ColorKind2)0;
	}

	internal static string ToText(TextAlignment4 value)
	{
		return (value switch
		{
			(TextAlignment4)2 => "Spr9", 
			(TextAlignment4)3 => "Spr10", 
			(TextAlignment4)1 => "Spr8", 
			_ => "Spr4", 
		}) ?? "";
	}

	/// <summary>
	/// This is the inverse of ToText(TextAlignment4): "Spr8", "Spr9" and "Spr10" round-trip to 1, 2
	/// and 3. Other text gives 0, which ToText writes as "Spr4".
	/// </summary>
	internal static TextAlignment4 ParseTextAlignment(string value)
	{
		string key = default(string);
		if ((key = value) != null)
		{
			if (key == "Spr8")
			{
				return (TextAlignment4)1;
			}
			if (key == "Spr10")
			{
				return (TextAlignment4)3;
			}
			if (key == "Spr9")
			{
				return (TextAlignment4)2;
			}
		}
		return (TextAlignment4)0;
	}
}
