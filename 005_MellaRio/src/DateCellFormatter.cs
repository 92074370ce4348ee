internal partial class DateCellFormatter : FormatterBase2
{
	/// <summary>
	/// Picks Culture and FormatString from the locale id on CharSource. Two special ids take the
	/// current formatter's culture with its long time or long date pattern. Id 0 takes that culture
	/// with the converted format. Any other id looks its culture up by id, and only that path can
	/// swap the calendar.
	/// </summary>
	internal DateCellFormatter(ExportOptions options, string format, bool eastAsian)
		: base(options, format)
	{
		short localeId = CharSource.GetLocaleId();
		if (localeId == -3072)
		{
			Culture = CharSource.GetFormatter().GetCulture();
			FormatString = Culture.DateTimeFormat.LongTimePattern;
			return;
		}
		if (localeId == -2048)
		{
			Culture = CharSource.GetFormatter().GetCulture();
			FormatString = Culture.DateTimeFormat.LongDatePattern;
			return;
		}
		if (localeId == 0)
		{
			Culture = CharSource.GetFormatter().GetCulture();
			FormatString = GetDateTimeFormat(format, eastAsian);
			return;
		}
		FormatString = GetDateTimeFormat(format, eastAsian);
		Culture = CultureChecker.GetCultureById(CharSource.GetLocaleId());
		// Without option 256 the looked-up culture keeps its default calendar.
		if (!IsOptionSet((short)256))
		{
			return;
		}
		if (CultureChecker.IsLanguage((short)17, CharSource.GetLocaleId()))
		{
			// Sets the calendar on the culture found for this id, so later ToString calls with
			// FormatString use Japanese era dating.
			Culture.DateTimeFormat.Calendar = new System.Globalization.JapaneseCalendar();
			return;
		}
		if (CultureChecker.IsLanguage((short)18, CharSource.GetLocaleId()))
		{
			Culture.DateTimeFormat.Calendar = new System.Globalization.KoreanCalendar();
		}
	}

	protected override void FormatOther(char[] text, int start, int end)
	{
	}

	/// <summary>
	/// The East Asian path converts the whole pattern in one call. Otherwise FormatToken is called
	/// repeatedly, each call returning where the next token starts, so it must advance or the loop
	/// never ends.
	/// </summary>
	private string GetDateTimeFormat(string format, bool eastAsian)
	{
		char[] text = format.ToCharArray();
		System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder(text.Length);
		if (eastAsian)
		{
			FormatEastAsian(text, 0, text.Length, stringBuilder);
			return stringBuilder.ToString();
		}
		int start = 0;
		while (start < text.Length)
		{
			start = FormatToken(text, start, text.Length, stringBuilder);
		}
		return stringBuilder.ToString();
	}

	internal override FormatResult FormatValue(EvalContext context, System.DateTime date, double value, bool round)
	{
		// Rounding adds half a second so the shown seconds round to nearest. Dates past MaxDate
		// skip the addition, since it would overflow DateTime, and get the overflow text if the
		// base result is invalid.
		if (round)
		{
			if (date.CompareTo(MaxDate) > 0)
			{
				FormatResult limited = base.FormatValue(context, date, value, round);
				if (limited.GetDataType() != CellDataType2.Invalid)
				{
					return limited;
				}
				limited.SetValue(context.GetOverflowText());
				return limited;
			}
			date = date.AddMilliseconds(500.0);
		}
		FormatResult result = base.FormatValue(context, date, value, round);
		// A valid base result is returned unchanged; only invalid ones fall through to local
		// formatting.
		if (result.GetDataType() != CellDataType2.Invalid)
		{
			return result;
		}
		// Values outside [0, 1), including NaN because both comparisons fail, are formatted
		// directly with FormatString and Culture.
		if (!(value >= 0.0) || !(value < 1.0))
		{
			result.SetValue(CellDataType2.String, date.ToString(FormatString, Culture));
			return result;
		}
		System.Globalization.CultureInfo culture = null;
		if (FormatString.Contains(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3)))
		{
			culture = CultureChecker.GetCultureById((short)2057);
		}
		else if (FormatString.Contains(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3)) && CharSource.GetCultureName().ToLower().Contains(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3)))
		{
			culture = CultureChecker.GetCultureById((short)2057);
		}
		else if (FormatString.Contains(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3)) && CharSource.GetCultureName().ToLower().Contains(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3)))
		{
			culture = CultureChecker.GetCultureById((short)2052);
		}
		// If none of the checks picked a culture, the instance Culture is used.
		System.Globalization.CultureInfo provider = culture ?? Culture;
		// OA date 3.0 is 2 January 1900 and 1.0 is 31 December 1899; wherever the output contains
		// the day 1 rendering, it is replaced by the adjusted day 3 rendering.
		string thirdDay = System.DateTime.FromOADate(3.0).ToString(FormatString, provider);
		thirdDay = thirdDay.Replace(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3));
		string firstDay = System.DateTime.FromOADate(1.0).ToString(FormatString, provider);
		string text = date.ToString(FormatString, provider);
		text = text.Replace(firstDay, thirdDay);
		result.SetValue(CellDataType2.String, text);
		return result;
	}

	/// <summary>
	/// Only the two special locale ids follow the new formatter; any other id keeps the culture
	/// chosen in the constructor.
	/// </summary>
	public override void UpdateCulture(LocaleFormatter formatter)
	{
		short localeId = CharSource.GetLocaleId();
		if (localeId == -3072)
		{
			Culture = formatter.GetCulture();
			FormatString = Culture.DateTimeFormat.LongTimePattern;
			return;
		}
		if (localeId == -2048)
		{
			Culture = formatter.GetCulture();
			FormatString = Culture.DateTimeFormat.LongDatePattern;
		}
	}

	/// <summary>
	/// MaxDate is the latest date to which FormatValue can add 500 ms without passing
	/// DateTime.MaxValue.
	/// </summary>
	static DateCellFormatter()
	{
		System.DateTime dateTime = System.DateTime.MaxValue;
		MaxDate = dateTime.AddMilliseconds(-500.0);
	}
}
