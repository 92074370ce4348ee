using System.Globalization;

using MellaRio.Core.FormatParser.FormatTokens;

/// <summary>
/// Thousands separator format token.
/// </summary>
internal class ScaledNumberFormatter : BaseNumberFormatter
{
	/// <summary>
	/// thousands separator char
	/// </summary>
	private const char THOUSANDS_SEPARATOR = ',';

	/// <summary>
	/// thousands separator flag
	/// </summary>
	private bool m_has_Separator = false;

	/// <summary>
	/// default constructor
	/// </summary>
	public ScaledNumberFormatter()
	{
	}

	/// <summary>
	/// creation string from double
	/// </summary>
	/// <param name="dblValue">double value</param>
	/// <param name="IsSeconds">seconds flag</param>
	/// <param name="cultureInfo">culture info</param>
	/// <param name="parentToken">parent format context</param>
	/// <returns>string</returns>
	public override string SetValue(ref double dblValue,
                                bool IsSeconds, CultureInfo cultureInfo, FormatContext parentToken)
	{
		// The token writes no text itself, and the value passed by ref is left unchanged here;
		// scaling is done only in UpdateValue.
		return string.Empty;
	}

	/// <summary>
	/// creation string from string
	/// </summary>
	/// <param name="strValue">string value</param>
	/// <param name="IsSeconds">seconds flag</param>
	/// <returns>string</returns>
	public override string SetValue(string strValue, bool IsSeconds)
	{
		// Text values give no output for this token either.
		return string.Empty;
	}

	/// <summary>
	/// separator char
	/// </summary>
	public override char GetGroupSeparator()
	{
		return THOUSANDS_SEPARATOR;
	}

	/// <summary>
	/// token type
	/// </summary>
	internal override TokenType TypeToken
	{
		get { return TokenType.ThousandsSeparator; }
	}

	/// <summary>
	/// has separator
	/// </summary>
	public bool GetScaleThousands()
	{
		// This flag is false until SetScaleThousands sets it.
		return m_has_Separator;
	}

	/// <summary>
	/// sets the separator flag
	/// </summary>
	public void SetScaleThousands(bool value)
	{
		m_has_Separator = value;
	}

    /// <summary>
    /// update value
    /// </summary>
    /// <param name="value">double value</param>
    /// <returns>updated double value</returns>
    public double UpdateValue(double value)
    {
        // The divide happens only when the scale flag is set; with it clear the value comes back
        // unchanged. Each call divides once, so a value passed through twice is scaled twice:
        // 5,000,000 becomes 5,000 and then 5.
        if (m_has_Separator)
        {
            value /= 1000.0;
        }
        return value;
    }
}
