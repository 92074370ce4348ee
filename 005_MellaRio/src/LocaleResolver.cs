/*
 * Reads a locale code from a format string and turns it into a culture. The inherited matcher runs
 * the compiled pattern from startIndex. When it advances, one capture is parsed as hex into
 * localeId, which ResolveCulture and HasPrivateUseCode read afterwards.
 */
using System;
using System.Globalization;
using System.Text.RegularExpressions;
using MellaRio.Core.Spreadsheet.Collections;

internal class LocaleResolver : FormatterBase
{
	private const string LocaleIdGroup = "LocaleID";
	private const string CharacterGroup = "Character";
	private const int PrivateUseLocaleId = 0xF800;
	private static readonly Regex LocalePattern;
	private int localeId;

	public LocaleResolver()
		: base()
	{
	}

	public override int __n5feceb66ffc86f38d952786c(string format, int startIndex)
	{
		Match match;
		int keyIndex = 10;
		// An unchanged position means no match here, so localeId keeps its earlier value.
		int position = __n5feceb66ffc86f38d952786c(LocalePattern, format, startIndex, out match);
		if (position == startIndex)
		{
			return position;
		}
		string text = match.Groups[RecordTableEnumerator.b("", keyIndex)].Value;
		// Parsed as hex, so a capture of "409" gives 1033.
		this.localeId = int.Parse(text, NumberStyles.HexNumber);
		return position;
	}

	internal override FormatCategory __n5feceb66ffc86f38d952786c()
	{
		return FormatCategory.Locale;
	}

	public CultureInfo ResolveCulture()
	{
		CultureInfo culture;
		try
		{
			culture = new CultureInfo(this.localeId);
		}
		catch (Exception)
		{
			// A locale ID the CultureInfo constructor rejects falls back to the current culture.
			culture = CultureInfo.CurrentCulture;
		}
		return culture;
	}

	public bool HasPrivateUseCode()
	{
		// 63488 is the same value as PrivateUseLocaleId, 0xF800.
		return (this.localeId == 63488);
	}

	public override string __n5feceb66ffc86f38d952786c(ref double value, bool flag, CultureInfo culture, FormatContext2 context)
	{
		// Emits no text, because this piece only supplies the locale.
		return string.Empty;
	}

	public override string __n5feceb66ffc86f38d952786c(string value, bool flag)
	{
		return string.Empty;
	}

	static LocaleResolver()
	{
		int keyIndex = 10;
		LocalePattern = new Regex(RecordTableEnumerator.b("", keyIndex), RegexOptions.Compiled);
	}
}
