/*
 * Converts between lowercase text tokens and several enums in both directions, and each parser
 * returns a fixed default for unknown text instead of throwing.
 */
using System;

internal sealed class EnumConverter
{
	internal static LookupResult2 ParseLookup(string value, bool ignoreCase)
	{
		if (ignoreCase)
		{
			// Only the input is lowercased, because every case label is already lowercase;
			// mixed-case input without ignoreCase, such as "Row", falls to the default None.
			value = value.ToLower();
		}
		switch (value)
		{
		case "row":
			return LookupResult2.Row;
		case "none":
			return LookupResult2.None;
		case "column":
			return LookupResult2.Column;
		case "all":
			return LookupResult2.All;
		default:
			return LookupResult2.None;
		}
	}

	internal static string FormatLookup(LookupResult2 value)
	{
		switch (value)
		{
		case LookupResult2.None:
			return "none";
		case LookupResult2.Row:
			return "row";
		case LookupResult2.Column:
			return "column";
		case LookupResult2.All:
			return "all";
		default:
			// Values outside the four named members format as "traditional", which ParseLookup
			// does not list and would read back as None.
			return "traditional";
		}
	}

	internal static string FormatFieldKind(FieldKind value)
	{
		if (value != FieldKind.None)
		{
			return "yes";
		}
		return "no";
	}

	internal static MellaRio.Core.Converter.OpenXML.WhichTime ParseTime(string value, bool ignoreCase)
	{
		if (ignoreCase)
		{
			value = value.ToLower();
		}
		switch (value)
		{
		// Unknown text falls back to atime, the same member that FormatTime uses for unnamed
		// values.
		default:
			return MellaRio.Core.Converter.OpenXML.WhichTime.atime;
		case "atime":
			return MellaRio.Core.Converter.OpenXML.WhichTime.atime;
		case "mtime":
			return MellaRio.Core.Converter.OpenXML.WhichTime.mtime;
		case "ctime":
			return MellaRio.Core.Converter.OpenXML.WhichTime.ctime;
		}
	}

	internal static string FormatTime(MellaRio.Core.Converter.OpenXML.WhichTime value)
	{
		switch (value)
		{
		case MellaRio.Core.Converter.OpenXML.WhichTime.atime:
		default:
			return "atime";
		case MellaRio.Core.Converter.OpenXML.WhichTime.mtime:
			return "mtime";
		case MellaRio.Core.Converter.OpenXML.WhichTime.ctime:
			return "ctime";
		}
	}

	internal static ConverterResult ParseResult(string value)
	{
		// Matching is case-sensitive and has no ignoreCase option: "veryhidden" and "veryHidden"
		// give different members, and any unmatched text, including "VISIBLE", gives
		// FullyHiddenAlternate.
		switch (value)
		{
		case "visible":
			return ConverterResult.Visible;
		case "hidden":
			return ConverterResult.Hidden;
		case "veryhidden":
			return ConverterResult.VeryHidden;
		case "fullyhidden":
			return ConverterResult.FullyHidden;
		case "veryHidden":
			return ConverterResult.VeryHiddenAlternate;
		case "fullyHidden":
			return ConverterResult.FullyHiddenAlternate;
		default:
			return ConverterResult.FullyHiddenAlternate;
		}
	}

	public EnumConverter()
	{
	}
}
