/*
 * Recognises pieces of number, currency, percent, date and time text inside a char array, one
 * position at a time. Each Match method returns how many characters it consumed at the given
 * index, with 0 meaning no match, so a caller can advance by the returned count. Separators come
 * from the shared CultureFormatParser, while the currency and percent symbols are copied from the
 * culture's NumberFormat when the matcher is built. The two Replace methods also append an
 * "AM/PM"-style pair to a StringBuilder.
 */
using System.Text;
using System.Globalization;

internal class CurrencyPercentMatcher : NumberSymbolMatcherBase
{
	static readonly string[] monthNames =
	{
		"january", "february", "march", "april", "may", "june",
		"july", "august", "september", "october", "november", "december"
	};

	/// <summary>
	/// Set once by either constructor. The second constructor reuses a given parser, but still
	/// takes both symbols from the culture.
	/// </summary>
	readonly CultureFormatParser m_fmt;
	readonly char[] currencySymbol, percentSymbol;

	public CurrencyPercentMatcher(CultureInfo culture)
	{
		m_fmt = new CultureFormatParser(culture);
		currencySymbol = culture.NumberFormat.CurrencySymbol.ToCharArray();
		percentSymbol = culture.NumberFormat.PercentSymbol.ToCharArray();
	}

	internal CurrencyPercentMatcher(CultureInfo culture, CultureFormatParser dfmt)
	{
		this.m_fmt = dfmt;
		this.currencySymbol = culture.NumberFormat.CurrencySymbol.ToCharArray();
		this.percentSymbol = culture.NumberFormat.PercentSymbol.ToCharArray();
	}

	public virtual int MatchDecimalSeparator(char[] str, int index)
	{
		if (str[index] != m_fmt.DecimalSeparator()) return 0;
		return 1;
	}
	public virtual int MatchLastSymbolChar(char[] str, int index)
	{
		if (str[index] != m_fmt.GroupSeparator()) return 0;
		return 1;
	}

	// With endsAtIndex set, the symbol is expected to end at index instead of starting there.
	public virtual int MatchPercentSymbol(char[] str, int index, bool endsAtIndex)
	{
		// Moves the start back so the symbol's last character sits on index. With "%" (length 1)
		// the start stays put, and with a two-character symbol it moves back by one.
		if (endsAtIndex)
		{
			index -= percentSymbol.Length - 1;
			if (index < 0)
				return 0;
		}
		else if (index + percentSymbol.Length > str.Length)
		{
			return 0;
		}
		for (int i = 0; i < percentSymbol.Length; ++i)
		{
			if (str[i + index] != percentSymbol[i])
				return 0;
		}
		return percentSymbol.Length;
	}
	public virtual int MatchCurrencySymbol(char[] str, int index, bool euroOnly)
	{
		// str[index] is read before any bounds check, so callers must pass an index inside the
		// array.
		char cur = str[index];
		if (euroOnly)
			return cur == '\u20AC' ? 1 : 0;

		// These four characters are accepted whatever the culture, each counting as one character,
		// before the culture's own symbol is tried.
		if (cur == '$' ||
				cur == '\u20AC' ||
				cur == '\uFFE1' ||
				cur == '\uFFE5'
		   )
		{
			return 1;
		}
		// The culture symbol must fit from index onward. For example, "kr" at index 3 of "123kr"
		// returns 2.
		if (index + currencySymbol.Length > str.Length)
			return 0;

		for (int i = 0; i < currencySymbol.Length; ++i)
		{
			if (str[index + i] != currencySymbol[i])
				return 0;
		}
		return currencySymbol.Length;
	}
	public virtual int MatchSpaceSeparatedSign(char[] str, int index)
	{
		int counter = index;
		// Skips leading spaces and fails if only spaces remain. For " - 5" at index 0, the '-'
		// sits at position 1, the trailing space is skipped, and the result is 3.
		while (str[counter] == ' ')
		{
			if (++counter >= str.Length) return 0;
		}
		char ch = str[counter];
		if (ch != '-' && ch != '/' && ch != m_fmt.DateSeparator()) return 0;

		// Trailing spaces are consumed too, so the returned span covers the sign and the spaces on
		// both sides of it.
		for (++counter; counter < str.Length; ++counter)
		{
			if (str[counter] == ' ') continue;
			break;
		}
		return counter - index;
	}

	public virtual int MatchTimeSeparator(char[] str, int index)
	{
		int counter = index;
		while (str[counter] == ' ')
		{
			if (++counter >= str.Length) return 0;
		}
		// Works like MatchSpaceSeparatedSign, but the only character accepted is the parser's time
		// separator.
		if (str[counter] != m_fmt.TimeSeparator()) return 0;

		for (++counter; counter < str.Length; ++counter)
		{
			if (str[counter] == ' ') continue;
			break;
		}
		return counter - index;
	}

	public virtual int MatchNoOpPrefix(char[] str, int index)
	{
		return 0;
	}
	public virtual int MatchYearCharacter(char[] Str, int index)
	{
		char ch = Str[index];
		if (ch == '年')
			return 1;
		return 0;
	}
	public virtual int MatchNoOpSuffix(char[] Str, int index)
	{
		return 0;
	}

	public virtual int MatchMonthCharacter(char[] Str, int index)
	{
		char ch = Str[index];
		if (ch == '月')
			return 1;
		return 0;
	}
	public virtual int MatchAlwaysFails(char[] Str, int index)
	{
		return 0;
	}
	public virtual int MatchDayCharacter(char[] Str, int index)
	{
		char ch = Str[index];
		if (ch == '日')
			return 1;
		return 0;
	}
	public virtual int MatchNoOpInfix(char[] Str, int index)
	{
		return 0;
	}
	public virtual int MatchHourCharacter(char[] Str, int index)
	{
		char ch = Str[index];
		if (ch == '时')
			return 1;
		return 0;
	}
	public virtual int MatchNoOpSeparator(char[] Str, int index)
	{
		return 0;
	}
	public virtual int MatchMinuteCharacter(char[] Str, int index)
	{
		char ch = Str[index];
		if (ch == '分')
			return 1;
		return 0;
	}
	public virtual int MatchNoOpLeading(char[] Str, int index)
	{
		return 0;
	}
	public virtual int MatchSecondCharacter(char[] Str, int index)
	{
		char ch = Str[index];
		if (ch == '秒')
			return 1;
		return 0;
	}

	// Writes the found AM marker together with its PM counterpart, e.g. "AM/PM" or "A/P".
	public virtual int ReplaceAmWithPm(char[] str, int index, StringBuilder result)
	{
		// The AmPmMarkers.mik marker is tried first. If it matches, the AmPmMarkers.mil marker is
		// appended after a slash.
		if (MatchesAt(str, index, AmPmMarkers.mik))
		{
			result.Append(AmPmMarkers.mik);
			result.Append('/');
			result.Append(AmPmMarkers.mil);
			return AmPmMarkers.mik.Length;
		}

		char charInStr = str[index];
		if (charInStr != 'A' && charInStr != 'a')
			return 0;
		++index;
		// A lone 'A' or 'a' must be followed by a space or the end of the array, and gives "A/P"
		// or "a/p".
		if (index == str.Length || str[index] == ' ')
		{
			result.Append(str[index - 1]);
			result.Append('/');
			result.Append(str[index - 1] == 'A' ? 'P' : 'p');
			return 1;
		}

		charInStr = str[index];
		if (charInStr != 'M' && charInStr != 'm')
			return 0;
		++index;
		// "AM" only counts as a whole word. The P copies the case of the first letter and the M
		// copies the found second letter, so "Am" becomes "Am/Pm".
		if (index != str.Length && str[index] != ' ')
			return 0;

		result.Append(str, index - 2, 2);
		result.Append('/');
		result.Append(str[index - 2] == 'A' ? 'P' : 'p');
		result.Append(str[index - 1]);
		return 2;
	}

	// Writes the found PM marker preceded by its AM counterpart, e.g. "AM/PM" or "A/P".
	public virtual int ReplacePmWithAm(char[] str, int index, StringBuilder result)
	{
		if (MatchesAt(str, index, AmPmMarkers.mil))
		{
			result.Append(AmPmMarkers.mik);
			result.Append('/');
			result.Append(AmPmMarkers.mil);
			return AmPmMarkers.mil.Length;
		}

		char charInStr = str[index];
		if (charInStr != 'P' && charInStr != 'p')
			return 0;
		++index;
		if (index == str.Length || str[index] == ' ')
		{
			result.Append(str[index - 1] == 'P' ? 'A' : 'a');
			result.Append('/');
			result.Append(str[index - 1]);
			return 1;
		}

		charInStr = str[index];
		if (charInStr != 'M' && charInStr != 'm')
			return 0;
		++index;
		if (index != str.Length && str[index] != ' ')
			return 0;

		// Mirrors ReplaceAmWithPm. For example, "pm" becomes "am/pm" and "PM" becomes "AM/PM".
		result.Append(str[index - 2] == 'P' ? 'A' : 'a');
		result.Append(str[index - 1]);
		result.Append('/');
		result.Append(str, index - 2, 2);
		return 2;
	}

	bool MatchesAt(char[] str, int from, char[] symbol)
	{
		// A null symbol never matches, so a missing marker falls through to the fallback letter
		// checks.
		if (symbol == null)
			return false;
		if (from + symbol.Length > str.Length)
			return false;
		for (int i = 0; i < symbol.Length; ++i)
		{
			if (str[from + i] != symbol[i])
				return false;
		}
		return true;
	}

	// Returns the month number in the top four bits and the matched length in the low bits,
	// or 0 when no English month name (abbreviated or full) starts at the given position.
	public virtual int MatchMonthName(char[] str, int index)
	{
		// Requires index + 3 to be below the array length, so at least four characters must remain
		// from index.
		if (index + 3 >= str.Length)
			return 0;
		for (int month = 0; month < monthNames.Length; ++month)
		{
			string name = monthNames[month];
			if (!MatchesIgnoreCase(str, index, name, 3))
				continue;
			// The month number goes in the top bits. For "Mar 5" at index 0, "mar" matches month
			// 3, the full "march" check fails on the space, and the result is (3 << 28) | 3.
			int code = (month + 1) << 28;
			if (index + name.Length <= str.Length && MatchesIgnoreCase(str, index, name, name.Length))
				return code | name.Length;
			return code | 3;
		}
		return 0;
	}

	static bool MatchesIgnoreCase(char[] str, int from, string name, int length)
	{
		for (int i = 0; i < length; ++i)
		{
			char ch = str[from + i];
			// Each character must equal either the lowercase name letter or its invariant
			// uppercase form. Bounds are not checked here, so callers must ensure length
			// characters exist.
			if (ch != name[i] && ch != char.ToUpperInvariant(name[i]))
				return false;
		}
		return true;
	}
}
