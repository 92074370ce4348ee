/*
 * Turns a date or time number format into a .NET pattern string plus a CultureInfo, then renders
 * values with them. The constructor picks both from the code returned by gfr.aexu(): the two
 * special codes take the culture's long time or long date pattern, and every other code builds the
 * pattern from the format text. The render override asks the base class first and only fills in
 * the text itself when the base reports kind 7. The locale refresh method updates only the two
 * long-pattern cases; the other cases keep what the constructor set.
 */
using System;
using System.Text;
using System.Globalization;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class CultureDateFormat : CultureFormatBase
{
	internal CultureDateFormat(FormatContext format, string text, bool isFraction)
		: base(format, text)
	{
		switch (gfr.aexu())
		{
		// Codes -3072 and -2048 ignore the format text and take the pattern from the culture's
		// DateTimeFormat.
		case -3072:
			m_culture = gfr.aexv().oan();
			m_pattern = m_culture.DateTimeFormat.LongTimePattern;
			break;
		case -2048:
			m_culture = gfr.aexv().oan();
			m_pattern = m_culture.DateTimeFormat.LongDatePattern;
			break;
		case 0:
			m_culture = gfr.aexv().oan();
			m_pattern = BuildPattern(text, isFraction);
			break;
		// For any other nonzero code the culture comes from the code itself rather than from
		// gfr.aexv(). When the 256 check passes, the calendar may be switched to Japanese or
		// Korean.
		default:
			m_pattern = BuildPattern(text, isFraction);
			m_culture = CultureHelper.awdz(gfr.aexu());
			if (!__n5feceb66ffc86f38d952786c((short)256))
			{
				break;
			}
			if (CultureHelper.awdz((short)17, gfr.aexu()))
			{
				m_culture.DateTimeFormat.Calendar = new JapaneseCalendar();
			}
			else if (CultureHelper.awdz((short)18, gfr.aexu()))
			{
				m_culture.DateTimeFormat.Calendar = new KoreanCalendar();
			}
			break;
		}
	}

	protected override void __n5feceb66ffc86f38d952786c(char[] arrChars, int start, int finish)
	{
	}

	private string BuildPattern(string text, bool isFraction)
	{
		char[] chars = text.ToCharArray();
		StringBuilder builder = new StringBuilder(chars.Length);
		// Fraction text is handed to ggf in one call. Other text is consumed piece by piece, and
		// each call must return a position beyond the one it was given or the loop never ends.
		if (isFraction)
		{
			ggf(chars, 0, chars.Length, builder);
		}
		else
		{
			int position = 0;
			while (position < chars.Length)
			{
				position = __n5feceb66ffc86f38d952786c(chars, position, chars.Length, builder);
			}
		}
		return builder.ToString();
	}

	internal override FormatOutput __n5feceb66ffc86f38d952786c(ConvertContext locale, DateTime dtValue, double dblValue, bool bUSFormat)
	{
		if (bUSFormat)
		{
			// Half a second is added below, so dates later than s_lastDate skip the addition;
			// otherwise AddMilliseconds would go past DateTime.MaxValue and throw.
			if (dtValue.CompareTo(s_lastDate) > 0)
			{
				FormatOutput output = base.__n5feceb66ffc86f38d952786c(locale, dtValue, dblValue, bUSFormat);
				if (output.aexg() == (TokenKind)7)
				{
					output.aexe(locale.Separator());
				}
				return output;
			}
			// Adding 500 ms before formatting makes the shown seconds round to the nearest second
			// instead of dropping the fraction. This happens only on the US path.
			dtValue = dtValue.AddMilliseconds(500.0);
		}
		FormatOutput result = base.__n5feceb66ffc86f38d952786c(locale, dtValue, dblValue, bUSFormat);
		if (result.aexg() != (TokenKind)7)
		{
			return result;
		}
		// A value from 0 up to but not including 1 has no day part. Wherever the text matches the
		// pattern rendered for OA day 1.0, it is replaced by the same pattern rendered for OA day
		// 3.0.
		if (dblValue >= 0.0 && dblValue < 1.0)
		{
			string sample = DateTime.FromOADate(3.0).ToString(m_pattern, m_culture);
			sample = sample.Replace(RecordTableEnumerator.b("", 5), RecordTableEnumerator.b("", 5));
			string baseText = DateTime.FromOADate(1.0).ToString(m_pattern, m_culture);
			string text = dtValue.ToString(m_pattern, m_culture);
			text = text.Replace(baseText, sample);
			result.aexe((TokenKind)3, text);
			return result;
		}
		result.aexe((TokenKind)3, dtValue.ToString(m_pattern, m_culture));
		return result;
	}

	public override void __n5feceb66ffc86f38d952786c(ExpressionVisitor oLocale)
	{
		short code = gfr.aexu();
		if (code == -3072)
		{
			m_culture = oLocale.oan();
			m_pattern = m_culture.DateTimeFormat.LongTimePattern;
		}
		else if (code == -2048)
		{
			m_culture = oLocale.oan();
			m_pattern = m_culture.DateTimeFormat.LongDatePattern;
		}
	}

	/// <summary>
	/// Computes the half-second guard once for every instance: DateTime.MaxValue minus 500 ms.
	/// </summary>
	static CultureDateFormat()
	{
		DateTime dtLastDate = DateTime.MaxValue;
		s_lastDate = dtLastDate.AddMilliseconds(-500.0);
	}
}
