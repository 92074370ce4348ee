/*
 * A percent sign token. The numeric ToString returns "%" without changing value, the string
 * overload returns an empty string, and GetSymbol and SectionType report '%' and Percentage.
 */
using System.Globalization;

internal class PercentFormatToken : FormatToken
{
	#region Fields
	private const char PercentChar = '%';
	#endregion

	#region Methods
	public override string ToString(ref double value, bool bPositive, CultureInfo culture, FormatContext3 format)
	{
		return PercentChar.ToString();
	}

	public override string ToString(string strValue, bool bPositive)
	{
		return string.Empty;
	}

	public override char GetSymbol()
	{
		return PercentChar;
	}
	#endregion

	#region Properties
	internal override TokenKind2 SectionType
	{
		get { return TokenKind2.Percentage; }
	}
	#endregion
}
