/*
 * Formats a date value as text with a CultureInfo and a .NET date pattern, both chosen in the
 * constructor from CultureLocator.urz(). Section -3072 or -2048 takes the culture's long time or
 * long date pattern, 0 builds a pattern from the format string, and any other value is read as a
 * locale id. _DoubleToString1 replaces a DateTime part from the base class with that text, and
 * EnsureCached reloads the two long-pattern sections.
 */
using System;
using System.Globalization;
using System.Text;

class CultureDateFormatter : DateHandler
{
	private CultureInfo m_culture;
	private string m_pattern;
	private static readonly DateTime maxRoundableDateTime;

	internal CultureDateFormatter(FormatContext formatInfo, string str, bool date1904)
		: base(formatInfo, str)
	{
		short section = CultureLocator.urz();
		switch (section)
		{
		case (-3072):
			{
				m_culture = CultureLocator.urx().rod();
				m_pattern = m_culture.DateTimeFormat.LongTimePattern;
			}
			break;
		case (-2048):
			{
				m_culture = CultureLocator.urx().rod();
				m_pattern = m_culture.DateTimeFormat.LongDatePattern;
			}
			break;
		case 0:
			{
				m_culture = CultureLocator.urx().rod();
				m_pattern = GetPattern(str, date1904);
			}
			break;
		default:
			{
				m_pattern = GetPattern(str, date1904);
				m_culture = LocaleIds.LcidToCulture(CultureLocator.urz());
				// Under flag 256, a locale whose low byte matches 17 or 18 gets the Japanese or
				// Korean calendar.
				if (HasFormatFlag((short)256))
				{
					if (LocaleIds.SameLowByte((short)17, CultureLocator.urz()))
						m_culture.DateTimeFormat.Calendar = new JapaneseCalendar();
					else if (LocaleIds.SameLowByte((short)18, CultureLocator.urz()))
						m_culture.DateTimeFormat.Calendar = new KoreanCalendar();
				}
			}
			break;
		}
	}

	protected override void WriteLiteral(char[] chs, int start, int count)
	{
	}

	/// <summary>
	/// With date1904 set, fur handles the whole array in one call. Otherwise WDGPattern is called
	/// repeatedly and returns the index to resume from, so each call must advance past i for the
	/// loop to end.
	/// </summary>
	private string GetPattern(string formatStr, bool date1904)
	{
		char[] chs = formatStr.ToCharArray();
		StringBuilder sb = new StringBuilder(chs.Length);
		if (date1904)
		{
			fur(chs, 0, chs.Length, sb);
		}
		else
		{
			int i = 0;
			while (i < chs.Length)
			{
				i = WDGPattern(chs, i, chs.Length, sb);
			}
		}
		return sb.ToString();
	}

	internal override FormatPart _DoubleToString1(ExportOptions nf, DateTime dateTime, double dSerial, bool valueAppended)
	{
		FormatPart result;
		if (valueAppended)
		{
			if (dateTime.CompareTo(maxRoundableDateTime) > 0)
			{
				result = base._DoubleToString1(nf, dateTime, dSerial, valueAppended);
				if (result.rni() == PartKind.DateTime)
				{
					result.rnf(nf.yvx());
				}
				return result;
			}
			// Half a second is added before formatting. The guard above skips this near
			// DateTime.MaxValue, where AddMilliseconds would throw.
			dateTime = dateTime.AddMilliseconds(500.0);
		}
		result = base._DoubleToString1(nf, dateTime, dSerial, valueAppended);
		if (result.rni() == PartKind.DateTime)
		{
			result.rnf(PartKind.Text, dateTime.ToString(m_pattern, m_culture));
		}
		return result;
	}

	public override void EnsureCached(CultureSettings nfi)
	{
		short section = CultureLocator.urz();
		if (section == -3072)
		{
			m_culture = nfi.rod();
			m_pattern = m_culture.DateTimeFormat.LongTimePattern;
		}
		else if (section == -2048)
		{
			m_culture = nfi.rod();
			m_pattern = m_culture.DateTimeFormat.LongDatePattern;
		}
	}

	/// <summary>
	/// MaxValue minus 500 ms is the latest time that can take the +500 ms step without overflow.
	/// </summary>
	static CultureDateFormatter()
	{
		DateTime maxDateTime = DateTime.MaxValue;
		maxRoundableDateTime = maxDateTime.AddMilliseconds(-500.0);
	}
}
