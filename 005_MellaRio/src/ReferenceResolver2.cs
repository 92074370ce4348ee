/*
 * Resolves names to evaluation results by trying a cache first and then a date parser. It binds
 * names or indexes through the layout engine. It also swaps the configured decimal and list
 * separators with '.' and ',' in both directions. Lookups return null when neither source yields a
 * value, or when a parsed date's serial number is below zero. The separator conversions return the
 * input string unchanged when the separators are default or nothing was replaced.
 */
using System;

internal partial class ReferenceResolver2
{
	public static EvaluationResult LookupCached(string name, FormatSettings2 settings)
	{
		MemoryCache cache = settings.Cache();
		// The cache is checked before the date parser, so a cached entry wins even if the name
		// would also parse as a date.
		if (cache.GetValue(name) != null)
		{
			return cache.GetResult();
		}
		DateTimeParser parser = settings.DateParser();
		object value = parser.GetValue(name);
		if (value != null)
		{
			// A date whose serial number under the settings' date base falls below zero is
			// rejected with null rather than returned.
			if (DateConverter.ToSerialNumber((DateTime)value, settings.DateBase()) < 0.0)
			{
				return null;
			}
			return parser.GetResult();
		}
		return null;
	}

	public static EvaluationResult LookupCachedInContext(string name, CellFormat2 format)
	{
		MemoryCache cache = format.LayoutEngine().Cache();
		if (cache.GetValue(name) != null)
		{
			return cache.GetResult();
		}
		DateTimeParser parser = format.LayoutEngine().DateParser();
		object value = parser.GetValue(name);
		if (value != null)
		{
			// Same rule as LookupCached, but the base comes from format.AutoFit().
			if (DateConverter.ToSerialNumber((DateTime)value, format.AutoFit()) < 0.0)
			{
				return null;
			}
			return parser.GetResult();
		}
		return null;
	}

	public static FormatResult BindByName(object target, string name, CellFormat2 format)
	{
		return format.LayoutEngine().BindName(name, target, false);
	}

	public static FormatResult BindByIndex(object target, int index, CellFormat2 format)
	{
		return format.LayoutEngine().BindIndex(index, target);
	}

	internal static string ToInternalSeparators(string text, CellFormat2 format)
	{
		// With default separators no conversion is needed, and the original string instance is
		// returned.
		if (format.LayoutEngine().Separators().IsDefault())
		{
			return text;
		}
		char decimalSeparator = format.LayoutEngine().Separators().DecimalSeparator();
		char listSeparator = format.LayoutEngine().Separators().ListSeparator();
		char[] chars = text.ToCharArray();
		int i = 0;
		bool changed = false;
		while (i < chars.Length)
		{
			if (chars[i] == decimalSeparator)
			{
				chars[i] = '.';
				changed = true;
			}
			else
			{
				// A character matching neither separator hands control to SkipToken, and its
				// returned index becomes the next position without the i++.
				if (chars[i] != listSeparator)
				{
					i = TextFormatBase.SkipToken(chars, i, chars.Length);
					continue;
				}
				chars[i] = ',';
				changed = true;
			}
			i++;
		}
		if (!changed)
		{
			// Returning the original text when nothing changed avoids allocating a new string.
			return text;
		}
		return new string(chars);
	}

	internal static bool UsesDefaultSeparators(CellFormat2 format)
	{
		return format.LayoutEngine().Separators().IsDefault();
	}

	internal static string ToExternalSeparators(string text, CellFormat2 format)
	{
		if (format.LayoutEngine().Separators().IsDefault())
		{
			return text;
		}
		char decimalSeparator = format.LayoutEngine().Separators().DecimalSeparator();
		char listSeparator = format.LayoutEngine().Separators().ListSeparator();
		char[] chars = text.ToCharArray();
		int i = 0;
		bool changed = false;
		while (i < chars.Length)
		{
			// Reverse of ToInternalSeparators: '.' maps to the configured decimal separator and
			// ',' to the list separator.
			if (chars[i] == '.')
			{
				chars[i] = decimalSeparator;
				changed = true;
			}
			else
			{
				if (chars[i] != ',')
				{
					i = TextFormatBase.SkipToken(chars, i, chars.Length);
					continue;
				}
				chars[i] = listSeparator;
				changed = true;
			}
			i++;
		}
		if (!changed)
		{
			return text;
		}
		return new string(chars);
	}
}
