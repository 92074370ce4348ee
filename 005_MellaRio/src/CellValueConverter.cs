/*
 * Converts between .NET strings, numbers and dates and the forms a spreadsheet cell stores. The
 * Latin-1 test and the narrow-byte conversion use the same check: encode the string as UTF-16
 * little-endian and see whether every high byte is zero. GetEncodedLength uses that check to size
 * a string at one or two bytes per character, plus one. ParseCellValue tries a plain number first,
 * then a number with a currency-style marker, then a date that must pass a regex. It returns a
 * double, with dates as OLE Automation dates, or null. ToExcelSerial and FromExcelSerial map
 * between DateTime and a day count on a 1900 or 1904 base.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Globalization;

partial class CellValueConverter
{
	/// <summary>
	/// Null gives 0, "abc" gives 4, and a string holding any character above 0xFF gives Length * 2
	/// + 1.
	/// </summary>
	internal static int GetEncodedLength(string text)
	{
		if (text == null)
		{
			return 0;
		}
		else if (IsLatin1Text(text))
		{
			return text.Length + 1;
		}
		
		return text.Length * 2 + 1;
	}
	
	internal static bool IsLatin1Text(string text)
	{
		bool isLatin1 = true;
		// Null and empty strings skip the loop and so count as Latin-1.
		if (text != "" && text != null)
		{
			byte[] bytes = System.Text.ASCIIEncoding.Unicode.GetBytes(text);
			
			// UTF-16LE stores each character's low byte at an even index and its high byte at the
			// next odd index, so a non-zero odd byte means a character above 0xFF.
			for (int i = 0; i < bytes.Length / 2; i++)
			{
				if (bytes[2 * i + 1] != 0)
				{
					isLatin1 = false;
					break;
				}
			}
		}
		
		return isLatin1;
	}
	
	/// <summary>
	/// Returns null for null and also for "", because result is only assigned inside the non-empty
	/// branch.
	/// </summary>
	internal static byte[] ToNarrowBytes(string text)
	{
		if (text != null)
		{
			bool isNarrow = false;
			byte[] result = null;
			
			if (text != "")
			{
				isNarrow = true;
				byte[] unicodeBytes = System.Text.ASCIIEncoding.Unicode.GetBytes(text);
				int index;
				
				for (index = 0; index < unicodeBytes.Length / 2; index++)
				{
					if (unicodeBytes[2 * index + 1] != 0)
					{
						isNarrow = false;
						break;
					}
				}
				
				if (isNarrow)
				{
					result = new byte[unicodeBytes.Length / 2];
					int position;
					
					for (position = 0; position < unicodeBytes.Length / 2; position++)
					{
						// Keeps only the low byte of each character, so "é" becomes the single
						// byte 0xE9.
						result[position] = unicodeBytes[2 * position];
					}
				}
				else
				{
					// When any character is wide, the whole string stays as UTF-16LE, two bytes
					// per character.
					result = unicodeBytes;
				}
			}
			
			return result;
		}
		
		return null;
	}
	
	internal static System.Globalization.CultureInfo GetCurrentCulture()
	{
		return System.Threading.Thread.CurrentThread.CurrentCulture;
	}
	
	internal static bool IsPlainNumber(string text)
	{
		if (text == null)
		{
			return false;
		}
		
		if (text == "")
		{
			return false;
		}
		
		text = text.Trim();
		
		if (text.Length == 0)
		{
			return false;
		}
		
		int decimalCount = 0;
		int exponentCount = 0;
		bool hasDigit = false;
		// The group separator checked further down also comes from the current thread culture, so
		// both separators follow the same culture.
		char decimalSeparator = GetCurrentCulture().NumberFormat.NumberDecimalSeparator[0];
		int index = 0;
		
		while (index < text.Length)
		{
			char current = text[index];
			
			if (current >= '0' && current <= '9')
			{
				hasDigit = true;
			}
			else if (current == decimalSeparator)
			{
				decimalCount++;
				
				if (decimalCount > 1)
				{
					return false;
				}
				
				if (text.Length == 1)
				{
					return false;
				}
			}
			else if (current == '+' || current == '-')
			{
				if (index != 0)
				{
					return false;
				}
				
				if (text.Length == 1)
				{
					return false;
				}
			}
			else if (current == 'E')
			{
				if (text.Length == 1)
				{
					return false;
				}
				
				if (index == 0)
				{
					return false;
				}
				
				// An 'E' needs at least two characters after it, a sign and one more, so "1E+" is
				// rejected while "1.5E+3" passes.
				if (index > text.Length - 3)
				{
					return false;
				}
				
				if (text[index + 1] != '+' && text[index + 1] != '-')
				{
					return false;
				}
				
				exponentCount++;
				
				if (exponentCount > 1)
				{
					return false;
				}
				
				// Steps over the sign after 'E' so the leading-sign rule does not reject it. Only
				// uppercase 'E' followed by a sign is accepted, so "1.5E3" fails.
				index++;
			}
			else if (current != System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberGroupSeparator[0])
			{
				return false;
			}
			
			index++;
		}
		
		// Text made only of separators or signs, such as ",,", reaches here with no digit and
		// returns false.
		return hasDigit;
	}
	
	public static double ToExcelSerial(System.DateTime date, bool use1904)
	{
		if (use1904)
		{
			// The 1904 base counts days from spr1519.zdu, and any earlier date yields -1.
			System.TimeSpan offset = date - spr1519.zdu;
			double days = offset.TotalDays;
			
			if (days < 0)
			{
				return -1;
			}
			
			return days;
		}
		
		System.TimeSpan span = System.DateTime.MaxValue - date;
		
		if (span.TotalDays < 0)
		{
			return -1;
		}
		
		// Dates after spr1519.zdt are measured from spr1519.zdv, and all others from spr1519.zdw.
		// A negative span then yields -1.
		span = date - spr1519.zdt;
		
		if (span.TotalDays > 0)
		{
			span = date - spr1519.zdv;
		}
		else
		{
			span = date - spr1519.zdw;
		}
		
		if (span.TotalDays < 0)
		{
			return -1;
		}
		
		double serial = span.TotalDays;
		
		// The date 1 March 1900 gets one extra day added to its serial.
		if (date.Year == 1900 && date.Month == 3 && date.Day == 1)
		{
			serial++;
		}
		
		return serial;
	}
	
	internal static bool MatchesCellPattern(string text)
	{
		// The match is case-sensitive and anchored only at the start, so " true1" matches and
		// "True" does not.
		string pattern = @"^(\s*\t{0,1})*(true|false)";
		System.Text.RegularExpressions.Match match = System.Text.RegularExpressions.Regex.Match(text, pattern);
		
		if (match.Success)
		{
			return true;
		}
		
		return false;
	}
	
	public static System.DateTime FromExcelSerial(double serial, bool use1904)
	{
		// Any serial above 2958465.99 is clamped to DateTime.MaxValue rather than converted.
		if (serial > 2958465.99)
		{
			return System.DateTime.MaxValue;
		}
		
		if (use1904)
		{
			serial += 1462;
		}
		
		// Serials below 60 are shifted up by one before conversion, so serial 1 becomes
		// FromOADate(2).
		if (serial < 60)
		{
			serial++;
		}
		
		return System.DateTime.FromOADate(serial);
	}
	
	/// <summary>
	/// This check is stricter than IsPlainNumber. It accepts '.' as well as the culture's
	/// separator, and 'e' or 'E' with an optional sign that must be followed by a digit. A group
	/// separator is allowed only before any decimal point and must be followed by three digits.
	/// </summary>
	public static bool IsFormattedNumber(string text)
	{
		if (text == null)
		{
			return false;
		}
		
		if (text == "")
		{
			return false;
		}
		
		text = text.Trim();
		
		if (text.Length == 0)
		{
			return false;
		}
		
		int decimalCount = 0, exponentCount = 0;
		bool hasDigit = false;
		char decimalSeparator = CultureHelper2.GetCurrentCulture().NumberFormat.NumberDecimalSeparator[0];
		int index = 0;
		
		while (index < text.Length)
		{
			char current = text[index];
			
			if (current >= '0' && current <= '9')
			{
				hasDigit = true;
			}
			else if (current == decimalSeparator || current == '.')
			{
				decimalCount++;
				
				if (decimalCount > 1)
				{
					return false;
				}
				
				if (text.Length == 1)
				{
					return false;
				}
			}
			else if (current == '+' || current == '-')
			{
				if (index != 0)
				{
					return false;
				}
				
				if (text.Length == 1)
				{
					return false;
				}
			}
			else if (current == 'E' || current == 'e')
			{
				if (text.Length == 1)
				{
					return false;
				}
				
				if (index == 0)
				{
					return false;
				}
				
				if (index + 1 >= text.Length)
				{
					return false;
				}
				
				char next = text[index + 1];
				
				if (next == '+' || next == '-')
				{
					if (index + 2 >= text.Length)
					{
						return false;
					}
					
					if (!char.IsDigit(text[index + 2]))
					{
						return false;
					}
				}
				else if (next < '0' || next > '9')
				{
					return false;
				}
				
				exponentCount++;
				
				if (exponentCount > 1)
				{
					return false;
				}
				
				index++;
			}
			else
			{
				if (decimalCount != 0)
				{
					return false;
				}
				
				if (current != System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberGroupSeparator[0])
				{
					return false;
				}
				
				// Checks that three characters exist after the group separator. "1,000" passes,
				// while "1,23" and "1.234,5" fail.
				if (index + 3 >= text.Length)
				{
					return false;
				}
				
				for (int digit = 0; digit < 3; digit++)
				{
					if (!char.IsDigit(text[index + 1 + digit]))
					{
						return false;
					}
				}
				
				// Skips the three group digits, and the loop's own increment then moves past the
				// last of them.
				index += 3;
			}
			
			index++;
		}
		
		return hasDigit;
	}
	
	internal static bool IsMatchingPattern(string text)
	{
		string pattern = @"^(\s*\t{0,1})*(?=[^dmhs]*[ymhdsa])([0-9ym:/\.,\-]+)([\s\t]+[0-9]+\s*\:\s*[0-9]+)?(?!([0-9]+\s*\:\s*[0-9]+))([0-9ym:/\.,\-]+)?(\s*a{1,2}|\s*AM|\s*am|\s*PM|\s*pm|\s*p{1,2})?(\s*T{1})?((([0-9]+\s*\:\s*[0-9]+)+(\s*a{1,2}|\s*p{1,2}|\s*AM|\s*am|\s*PM|\s*pm)?)|([0-9]+\s*\++\d{4}+(\s*a{1,2}|\s*AM|\s*am|\s*PM|\s*pm|\s*p{1,2})?))?(\s*\t{0,1})*$";
		
		return System.Text.RegularExpressions.Regex.IsMatch(text, pattern, System.Text.RegularExpressions.RegexOptions.IgnoreCase);
	}
	
	#region NumeralValue
	
	internal static object ParseCellValue(string text)
	{
		if (IsFormattedNumber(text))
		{
			return double.Parse(text);
		}
		
		if (string.IsNullOrEmpty(text))
		{
			return null;
		}
		
		System.DateTime date;
		string numberText = null;
		char first = text[0];
		
		// A leading character code of 65505 or 65509, a leading '$' or 8364, or a trailing 8364 is
		// stripped into numberText. Any other text leaves numberText null.
		if (first > 8364)
		{
			if (first == 65505)
			{
				numberText = text.Substring(1);
			}
			else if (first == 65509)
			{
				numberText = text.Substring(1);
			}
			else if (text[text.Length - 1] == 8364)
			{
				numberText = text.Substring(0, text.Length - 1);
			}
		}
		else if (first == '$')
		{
			numberText = text.Substring(1);
		}
		else if (first == 8364)
		{
			numberText = text.Substring(1);
		}
		else
		{
			if (text[text.Length - 1] == 8364)
			{
				numberText = text.Substring(0, text.Length - 1);
			}
		}
		
		// Text with no marker can only succeed as a date, so it must match the date regex before
		// parsing.
		if (numberText == null)
		{
			string datePattern = @"^(\s*\t{0,1})*(?=[^dmhs]*[ymhdsa])([0-9ym:/\.,\-]+)([\s\t]+[0-9]+\s*\:\s*[0-9]+)?(?!([0-9]+\s*\:\s*[0-9]+))([0-9ym:/\.,\-]+)?(\s*a{1,2}|\s*AM|\s*am|\s*PM|\s*pm|\s*p{1,2})?(\s*T{1})?((([0-9]+\s*\:\s*[0-9]+)+(\s*a{1,2}|\s*p{1,2}|\s*AM|\s*am|\s*PM|\s*pm)?)|([0-9]+\s*\++\d{4}+(\s*a{1,2}|\s*AM|\s*am|\s*PM|\s*pm|\s*p{1,2})?))?(\s*\t{0,1})*$";
			
			if (!System.Text.RegularExpressions.Regex.IsMatch(text, datePattern, System.Text.RegularExpressions.RegexOptions.IgnoreCase))
			{
				return null;
			}
		}
		else
		{
			// With a culture using '.', "$12.5" strips to "12.5" and returns 12.5.
			if (IsFormattedNumber(numberText))
			{
				return double.Parse(numberText);
			}
			
			string datePattern = @"^(\s*\t{0,1})*(?=[^dmhs]*[ymhdsa])(\s*\+?\-?\$?[ymdh\-:/\.,\\]+)(\s*[ymdh\-\:\+]+)?((\s*\+?\-?\$?[ymdhs\-\:\/\.\,]+\$?)(\s*[ymdh\-\:\+]+)?)?((\s*\+?\-?\$?[ymdhs\-\:\/\.\,]+)(\s*[ymdh\-\:\+]+)?)?(\s*a{1,2}|\s*AM|\s*am|\s*PM|\s*pm|\s*p{1,2})?(\s*T{1})?((([0-9]+\s*\:\s*[0-9]+)+(\s*a{1,2}|\s*p{1,2}|\s*AM|\s*am|\s*PM|\s*pm)?)|([0-9]+\s*\++\d{4}+(\s*a{1,2}|\s*AM|\s*am|\s*PM|\s*pm|\s*p{1,2})?))?(\s*\t{0,1})*$";
			
			if (!System.Text.RegularExpressions.Regex.IsMatch(text, datePattern, System.Text.RegularExpressions.RegexOptions.IgnoreCase))
			{
				return null;
			}
		}
		
		// DateTime.Parse uses the current culture. Any parse failure returns null instead of
		// throwing, and success returns the OLE Automation day number.
		try
		{
			date = System.DateTime.Parse(text);
			
			return date.ToOADate();
		}
		catch
		{
			return null;
		}
	}
	
	#endregion
	
	internal static List<int> MergeIntegerLists(List<int> first, List<int> second, bool intersect)
	{
		List<int> result = new List<int>();
		
		// The intersection adds a value once for every equal pair, so [1, 1] and [1, 1] give four
		// 1s.
		if (intersect)
		{
			foreach(int i in first)
			{
				foreach(int e in second)
				{
					if (i == e)
					{
						result.Add(i);
					}
				};
			};
		}
		else
		{
			// The union keeps all of first, including duplicates, and then appends each element of
			// second that is absent from first. Repeats within second stay, so [1] and [2, 2] give
			// [1, 2, 2].
			foreach(int i in first)
			{
				result.Add(i);
			};
			
			foreach(int e in second)
			{
				bool found = false;
				
				foreach(int i in first)
				{
					if (i == e)
					{
						found = true;
						break;
					}
				}
				
				if (!found)
				{
					result.Add(e);
				}
			};
		}
		
		return result;
	}
}
