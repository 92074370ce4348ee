/*
 * Converts a day-fraction value into a whole count of minutes for a minute token. A compiled
 * regex, built once in the static constructor, matches the token in a format string.
 */
using System.Globalization;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using MellaRio.Core.Spreadsheet.Collections;

internal class MinutesFormatter : FormatterBase
{
	private static readonly Regex MinutesPattern;

	public MinutesFormatter()
	{
	}

	public override int __n5feceb66ffc86f38d952786c(string format, int startIndex)
	{
		return __n5feceb66ffc86f38d952786c(MinutesPattern, format, startIndex);
	}

	public override string __n5feceb66ffc86f38d952786c(ref double value, bool isNegative, CultureInfo culture, FormatOptions options)
	{
		// A day has 1440 minutes, so 0.5 gives 720. The cast truncates, so the result is total
		// minutes, not minutes within the hour: 0.75 gives 1080.
		double minutes = value * 1440.0;
		return ((int)minutes).ToString();
	}

	public override string __n5feceb66ffc86f38d952786c(string value, bool isNegative)
	{
		// Text values produce no output for this token.
		return string.Empty;
	}

	[SpecialName]
	internal override TokenKind2 __n5feceb66ffc86f38d952786c()
	{
		return TokenKind2.Minute;
	}

	static MinutesFormatter()
	{
		MinutesPattern = new Regex(RecordTableEnumerator.b("kєƷǁ́Ամ݉क়୍\u0c4fาྏሑᏑᓓᕕ᚛᜝", 3), RegexOptions.Compiled);
	}
}
