using System;
using System.Linq;
using System.Globalization;

/// <summary>
/// Represents Character token.
/// </summary>
internal partial class MonthToken : FormatToken
{
	#region Constants

	private const char PrefixChar = '\\';
	private const char _cAtCharacter = '@';

	#endregion

	#region Methods

	/// <summary>
	/// Matches string against toke and returns index
	/// of character right after matched string.
	/// </summary>
	/// <param name="format">Format string to match against.</param>
	/// <param name="startIndex">Start index from which to match.</param>
	/// <returns>Index after matched string.</returns>
	public override int MatchString(string format, int startIndex)
	{
		if (format == null)
			throw new System.ArgumentNullException("format");
		if (format.Length == 0)
			throw new ArgumentException();

		if (format[startIndex] == PrefixChar)
		{
			_strCharacter = format[startIndex + 1].ToString();
			if (_strCharacter != _cAtCharacter.ToString())
				startIndex = startIndex + 2;
			else
				_strCharacter = _cAtCharacter.ToString();
		}
		else if (format[startIndex] == '[')
		{
			if (format[startIndex + 1] != '$')
				return startIndex;

			int endIndex = format.IndexOf('-', startIndex);
			int closeIndex = format.IndexOf(']', startIndex);
			if (endIndex < 0 || (closeIndex >= 0 && closeIndex < endIndex))
				endIndex = closeIndex;
			_strCharacter = format.Substring(startIndex + 2, endIndex - (startIndex + 2));

			startIndex = format.IndexOf(']', startIndex + 3) + 1;
		}

		return startIndex;
	}


	/// <summary>
	/// Formats string representation of a value.
	/// </summary>
	/// <param name="value">Value to format.</param>
	/// <param name="isNumber">Determines if value passed is number of not.</param>
	/// <param name="CurrentCulture">Culture in which format string.</param>
	/// <param name="color">Color of token.</param>
	/// <returns></returns>
	public override string Format(ref double value, bool isNumber,
		System.Globalization.CultureInfo CurrentCulture, FormatContext color)
	{
		return _strCharacter;
	}


	/// <summary>
	/// Formats string representation of a value.
	/// </summary>
	/// <param name="value">Value to format.</param>
	/// <param name="isNumber">Determines if value passed is number of not.</param>
	/// <returns></returns>
	public override string Format(string value, bool isNumber)
	{
		return _strCharacter;
	}


	#endregion

	#region Properties

	internal override MellaRio.Core.FormatParser.FormatTokens.TokenType Type
	{
		get { return MellaRio.Core.FormatParser.FormatTokens.TokenType.Character; }
	}

	#endregion
}
