/*
 * Parses the General keyword of a number format and renders values under it. Parse checks its
 * arguments, then skips the keyword at position if present, matching case-insensitively. Doubles
 * are shown as decimal text, or as the double's culture text when that is long or exponential.
 * Strings pass through unchanged.
 */
using System;

internal class GeneralFormatSection : FormatSection
{
	private const string GeneralName = "General";

	public GeneralFormatSection() { }

	public override int Parse(string format, int position)
	{
		if (format == null)
			throw new ArgumentNullException(GeneralName);

		int _num = format.Length;

		if (_num == 0)
			throw new ArgumentException(GeneralName, GeneralName);

		if(position < 0 || position > _num - 1)
			throw new ArgumentOutOfRangeException(GeneralName, GeneralName);

		// The compare covers at most the keyword's length, so "0;general" at position 2 returns 9,
		// while a shorter or different tail leaves position unchanged.
		if (string.Compare(format, position, GeneralName, 0, GeneralName.Length, StringComparison.CurrentCultureIgnoreCase) == 0)
			position += GeneralName.Length;

		return position;
	}

	public override string ApplyFormat(ref double value, bool showHiddenSymbols, System.Globalization.CultureInfo culture, NumberFormatContext context)
	{
		string _decValue;
		try
		{
			decimal _dbValue = System.Convert.ToDecimal(value);
			_decValue = _dbValue.ToString();
		}
		catch (OverflowException)
		{
			_decValue = value.ToString();
		}
		// For example, 0.25 stays "0.25", but 123456789012 gives 12 characters and uses the
		// culture text.
		if (_decValue.Contains("E") || _decValue.Length >= 12)
			return value.ToString(culture);
		else
			return _decValue;
	}

	public override string ApplyFormat(string value, bool showHiddenSymbols)
	{
		return value;
	}

	internal override MellaRio.Core.FormatParser.FormatTokens.TokenType TokenType
	{
		get
		{
			return MellaRio.Core.FormatParser.FormatTokens.TokenType.General;
		}
	}
}
