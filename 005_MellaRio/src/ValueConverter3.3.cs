/*
 * Converts between text and numbers, dates and booleans, mostly with the invariant culture so the
 * text does not depend on the machine's settings; a few methods read the current culture instead.
 * Format strings come from indexed RecordTableEnumerator.b calls, and the formatPatterns table is
 * filled once by the static constructor. Public parse wrappers share private overloads that take
 * the culture. The helpers near the end shape a number's text to fit a given character width,
 * choosing between fixed and exponent forms and trimming trailing zeros.
 */
using System;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class ValueConverter3
{
  /// <summary>
  /// Filled with 11 entries by the static constructor, so valid indexes for
  /// FormatIntegerWithFormatIndex are 0 to 10; any other index throws IndexOutOfRangeException.
  /// </summary>
  private static readonly string[] formatPatterns;

  public static string FormatDateInvariant(DateTime value)
  {
    return value.ToString(RecordTableEnumerator.b("", 14), CultureInfo.InvariantCulture);
  }

  public static string FormatDateTimeInvariant(DateTime value)
  {
    return value.ToString(RecordTableEnumerator.b("", 19), CultureInfo.InvariantCulture);
  }

  public static string FormatDateWithoutColon(DateTime value)
  {
    string text = value.ToString(RecordTableEnumerator.b("", 5), DateTimeFormatInfo.InvariantInfo);
    // Only the last colon is removed, so "12:00" becomes "1200" while earlier colons stay; if the
    // formatted text has no colon, LastIndexOf returns -1 and Remove throws
    // ArgumentOutOfRangeException.
    text = text.Remove(text.LastIndexOf(':'), 1);
    return text;
  }

  public static DateTime ParseDateTime(string value)
  {
    DateTime result;
    // Failure yields DateTime.MinValue instead of an exception, so callers cannot tell unparseable
    // text from a real MinValue.
    if (!TryParseDateTime(value, CultureInfo.InvariantCulture, out result))
      result = DateTime.MinValue;
    return result;
  }

  public static string IntToString(int value)
  {
    return FormatInteger(value);
  }

  public static int ParseIntValue(string value)
  {
    // Parsing goes through double, so "3.9" gives 3 and "-3.9" gives -3 (the cast truncates toward
    // zero), and unparseable text gives 0.
    return (int) ParseDoubleOrZero(value);
  }

  public static string DoubleToStringAuto(double value)
  {
    return FormatDoubleInvariant(value);
  }

  public static string DoubleToString(double value)
  {
    return FormatDoubleQuinary(value);
  }

  public static double ParseDoubleOrZero(string value)
  {
    double result;
    // Float style allows whitespace, a sign, a decimal point and an exponent but no thousands
    // separator, so "1,000" returns 0.
    if (!double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out result))
      return 0.0;
    return result;
  }

  public static bool IsNumericString(string value)
  {
    double result;
    // NumberStyles.None accepts digits only, so "12" is true while "-12", " 12" and "1.5" are
    // false.
    return double.TryParse(value, NumberStyles.None, CultureInfo.InvariantCulture, out result);
  }

  private static bool TryParseDouble(string value, CultureInfo culture, out double result)
  {
    // Shared by the invariant and current-culture variants, which differ only in culture: "1,5"
    // fails under the invariant culture but gives 1.5 where the comma is the decimal separator.
    return double.TryParse(value, NumberStyles.Float, culture, out result);
  }

  public static bool TryParseDouble(string value, out double result)
  {
    return TryParseDouble(value, CultureInfo.InvariantCulture, out result);
  }

  public static bool TryParseDoubleCurrentCulture(string value, out double result)
  {
    return TryParseDouble(value, CultureInfo.CurrentCulture, out result);
  }

  public static bool TryParseInt(string value, out int result)
  {
    result = 0;
    double parsed;
    // Integer style allows whitespace and a leading sign but no decimal point, so "1.5" fails; the
    // value is read as double and then truncated by the cast.
    if (double.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out parsed))
    {
      result = (int) parsed;
      return true;
    }
    return false;
  }

  public static bool TryParseFloat(string value, out float result)
  {
    double parsed;
    result = 0.0f;
    if (!double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out parsed))
      return false;
    // The range is checked before narrowing because a cast of an out-of-range double to float
    // yields infinity rather than failing.
    if (parsed < float.MinValue)
      return false;
    if (parsed > float.MaxValue)
      return false;
    result = (float) parsed;
    return true;
  }

  public static bool TryParseCurrency(string value, out double result)
  {
    // Currency style with the current culture accepts that culture's currency symbol, group
    // separators and parentheses for negatives.
    return double.TryParse(value, NumberStyles.Currency, CultureInfo.CurrentCulture, out result);
  }

  public static bool ContainsCurrencySymbol(string value)
  {
    return value.IndexOf(NumberFormatInfo.CurrentInfo.CurrencySymbol) != -1;
  }

  public static bool ContainsGroupSeparator(string value)
  {
    return value.IndexOf(NumberFormatInfo.CurrentInfo.NumberGroupSeparator) != -1;
  }

  public static string GetGroupSeparator()
  {
    return NumberFormatInfo.CurrentInfo.NumberGroupSeparator;
  }

  public static bool TryParseDateTime(string value, out DateTime result)
  {
    return TryParseDateTime(value, CultureInfo.CurrentCulture, out result);
  }

  private static bool TryParseDateTime(string value, CultureInfo culture, out DateTime result)
  {
    // AdjustToUniversal converts text that carries a zone offset to UTC.
    return DateTime.TryParse(value, culture, DateTimeStyles.AdjustToUniversal, out result);
  }

  public static double ParseDouble(string value)
  {
    // Unlike ParseDoubleOrZero, this throws FormatException or OverflowException on bad input.
    return double.Parse(value, NumberStyles.Float, CultureInfo.InvariantCulture);
  }

  public static int ParseInteger(string value)
  {
    return int.Parse(value, NumberStyles.Integer, CultureInfo.InvariantCulture);
  }

  public static int ParseHexInteger(string value)
  {
    // Hex text takes no "0x" prefix; "FF" gives 255 and "FFFFFFFF" gives -1, because the digits
    // are read as a 32-bit two's-complement value.
    return int.Parse(value, NumberStyles.HexNumber, CultureInfo.InvariantCulture);
  }

  public static bool ParseBoolean(string value)
  {
    // Accepts "true" or "false" in any letter case with surrounding whitespace and throws
    // FormatException otherwise.
    return bool.Parse(value);
  }

  public static string FormatBoolean(bool value)
  {
    if (!value)
      return RecordTableEnumerator.b("", 16);
    return RecordTableEnumerator.b("", 16);
  }

  public static string FormatInteger(int value)
  {
    return value.ToString(CultureInfo.InvariantCulture);
  }

  public static string FormatIntegerWithFormatIndex(int value, int formatIndex)
  {
    return string.Format(formatPatterns[formatIndex], (object) value);
  }

  public static string FormatDoubleCustom(double value)
  {
    return value.ToString(RecordTableEnumerator.b("", 17), CultureInfo.InvariantCulture);
  }

  public static string IntToStringOrEmpty(int value)
  {
    // Zero maps to the empty string; ParseDoubleOrZero("") returns 0, so this value still reads
    // back as zero.
    if (value != 0)
      return FormatInteger(value);
    return "";
  }

  public static string FormatIntegerCustom(int value)
  {
    return value.ToString(RecordTableEnumerator.b("", 19), CultureInfo.InvariantCulture);
  }

  public static string FormatIntegerPlain(int value)
  {
    return value.ToString(RecordTableEnumerator.b("", 0), CultureInfo.InvariantCulture);
  }

  public static string FormatIntegerSecondary(int value)
  {
    return value.ToString(RecordTableEnumerator.b("", 2), CultureInfo.InvariantCulture);
  }

  public static string FormatIntegerTertiary(int value)
  {
    return value.ToString(RecordTableEnumerator.b("", 9), CultureInfo.InvariantCulture);
  }

  public static string FormatIntegerQuaternary(int value)
  {
    return value.ToString(RecordTableEnumerator.b("", 14), CultureInfo.InvariantCulture);
  }

  public static string FormatIntegerQuinary(int value)
  {
    return value.ToString(RecordTableEnumerator.b("", 13), CultureInfo.InvariantCulture);
  }

  public static string FormatIntegerSenary(int value)
  {
    return value.ToString(RecordTableEnumerator.b("", 9), CultureInfo.InvariantCulture);
  }

  public static string FormatIntegerSeptenary(int value)
  {
    return value.ToString(RecordTableEnumerator.b("", 5), CultureInfo.InvariantCulture);
  }

  public static string FormatDoubleInvariant(double value)
  {
    return value.ToString(CultureInfo.InvariantCulture);
  }

  public static string FormatDoubleSecondary(double value)
  {
    return value.ToString(RecordTableEnumerator.b("", 3), CultureInfo.InvariantCulture);
  }

  public static string FormatDoubleTertiary(double value)
  {
    return value.ToString(RecordTableEnumerator.b("", 5), CultureInfo.InvariantCulture);
  }

  public static string FormatDoubleQuaternary(double value)
  {
    return value.ToString(RecordTableEnumerator.b("", 18), CultureInfo.InvariantCulture);
  }

  public static string FormatDoubleQuinary(double value)
  {
    return value.ToString(RecordTableEnumerator.b("", 14), CultureInfo.InvariantCulture);
  }

  public static string FormatDoubleSenary(double value)
  {
    return value.ToString(RecordTableEnumerator.b("", 15), CultureInfo.InvariantCulture);
  }

  public static string FormatFloatAlternate(float value)
  {
    // The float is widened to double before formatting, so the format sees the double's exact
    // value; 0.1f, for example, is 0.100000001490116 as a double.
    double number = value;
    return number.ToString(RecordTableEnumerator.b("", 1), CultureInfo.InvariantCulture);
  }

  public static string FormatObject(object value, string format, bool keepFormat)
  {
    // With keepFormat false, the format is first rewritten by a regular expression before it is
    // applied.
    if (!keepFormat)
      format = Regex.Replace(format, RecordTableEnumerator.b("", 2), RecordTableEnumerator.b("", 2));
    // Throws InvalidCastException if value does not implement IFormattable; the current culture
    // supplies the separators in the output.
    return ((IFormattable) value).ToString(format, CultureInfo.CurrentCulture);
  }

  public static string FormatNumberWithOptions(double value, bool firstOption, bool secondOption)
  {
    string format;
    if (firstOption)
      format = RecordTableEnumerator.b("", 8);
    else if (secondOption)
      format = RecordTableEnumerator.b("", 8);
    else
      format = RecordTableEnumerator.b("", 8);
    // The double is boxed and goes through FormatObject with keepFormat false, so the regex
    // rewrite applies.
    return FormatObject(value, format, false);
  }

  public static string FormatDoubleWithPattern(double value, string pattern)
  {
    // The pattern arrives in the user's culture's symbols, is converted to invariant placeholders,
    // and FormatObject then renders it back with the current culture.
    return FormatObject(value, ConvertToInvariantPattern(pattern), false);
  }

  /// <summary>
  /// Scans the pattern left to right and swaps each current-culture separator or symbol for the
  /// fixed placeholder that .NET custom numeric formats expect; in a culture with ',' as decimal
  /// and '.' as group separator, "#.##0,00" becomes "#,##0.00". The decimal separator is tested
  /// first at each position.
  /// </summary>
  private static string ConvertToInvariantPattern(string pattern)
  {
    NumberFormatInfo info = NumberFormatInfo.CurrentInfo;
    StringBuilder stringBuilder = new StringBuilder();
    int index = 0;
    // A matched token advances the index by its full length, so a multi-character separator is
    // consumed once; all other characters are copied one at a time.
    while (index < pattern.Length)
    {
      if (MatchesAt(pattern, index, info.NumberDecimalSeparator))
      {
        stringBuilder.Append('.');
        index += info.NumberDecimalSeparator.Length;
      }
      else if (MatchesAt(pattern, index, info.NumberGroupSeparator))
      {
        stringBuilder.Append(',');
        index += info.NumberGroupSeparator.Length;
      }
      else if (MatchesAt(pattern, index, info.PercentSymbol))
      {
        stringBuilder.Append('%');
        index += info.PercentSymbol.Length;
      }
      else if (MatchesAt(pattern, index, info.PerMilleSymbol))
      {
        stringBuilder.Append('€');
        index += info.PerMilleSymbol.Length;
      }
      else
      {
        stringBuilder.Append(pattern[index]);
        ++index;
      }
    }
    return stringBuilder.ToString();
  }

  private static bool MatchesAt(string text, int index, string token)
  {
    return spr2022.alfy(text, index, token, 0, token.Length);
  }

  public static string GetShortDatePattern()
  {
    // Reads the current thread's culture at each call, so the result follows any change to that
    // thread's culture.
    return Thread.CurrentThread.CurrentCulture.DateTimeFormat.ShortDatePattern;
  }

  public static string GetShortTimePattern()
  {
    return Thread.CurrentThread.CurrentCulture.DateTimeFormat.ShortTimePattern;
  }

  public static string GetListSeparator()
  {
    return Thread.CurrentThread.CurrentCulture.TextInfo.ListSeparator;
  }

  public static string FormatIntegerRange(int formatIndex, int unused)
  {
    // Only indexes 14 and 22 yield a pattern; every other index returns null and the second
    // argument is ignored.
    if (formatIndex == 14)
      return RecordTableEnumerator.b("", 8);
    if (formatIndex == 22)
      return RecordTableEnumerator.b("", 8);
    return (string) null;
  }

  /// <summary>
  /// Builds an exponent form at width 10 and a fixed form at width 11, parses both back and returns
  /// the one whose magnitude is closer to the input; on a tie, the fixed form wins.
  /// </summary>
  internal static string FormatNearestValue(double value)
  {
    string result = "";
    string scientific = FormatNumberToWidth(value, 10);
    string rounded = FormatRoundedNumber(value, 11);
    // Both helpers format with the invariant info at these widths, so parsing back with the same
    // info reads their text.
    double scientificValue = double.Parse(scientific, NumberFormatInfo.InvariantInfo);
    double roundedValue = double.Parse(rounded, NumberFormatInfo.InvariantInfo);
    if (Math.Abs(Math.Abs(scientificValue) - Math.Abs(value)) < Math.Abs(Math.Abs(roundedValue) - Math.Abs(value)))
      result = scientific;
    else
      result = rounded;
    return result;
  }

  internal static string FormatRoundedNumber(double value, int width)
  {
    // The cast truncates toward zero; for a value such as -0.5 the integer text is "0" with no
    // sign, and only that case gets a prefix before its length is measured.
    long integerPart = (long) value;
    string integerText = integerPart.ToString(NumberFormatInfo.InvariantInfo);
    int decimals = 0;
    if (integerPart == 0L && value < 0.0)
      integerText = RecordTableEnumerator.b("", 13) + integerText;
    // One character is reserved for the decimal point: with width 11 and 123.456 the integer text
    // "123" leaves 11-1-3 = 7 decimals; an integer part of width-1 characters or more leaves 0.
    if (integerText.Length < width - 1)
      decimals = width - 1 - integerText.Length;
    string text = value.ToString(RecordTableEnumerator.b("", 13) + decimals, NumberFormatInfo.InvariantInfo);
    int length = text.Length;
    // Runs only when decimals were requested, so integer text such as "100" keeps its zeros;
    // "123.4560000" becomes "123.456" and "5.0000000" becomes "5".
    for (int index = text.Length - 1; index >= 0 && decimals > 0; --index)
    {
      char ch = text[index];
      if (ch == '0')
      {
        length = index;
        continue;
      }
      if (ch == '.' || ch == ',')
        length = index;
      break;
    }
    return text.Substring(0, length);
  }

  internal static string FormatNumberToWidth(double value, int width)
  {
    // Widths below 7 fall back to the integer cast formatted with the current culture.
    if (width < 7)
      return ((int) value).ToString();
    string format = RecordTableEnumerator.b("", 9);
    // The number of '#' characters grows with the width: width 10 adds 4.
    for (int count = 0; count < width - 6; ++count)
      format += "#";
    format += RecordTableEnumerator.b("", 9);
    string text = value.ToString(format, NumberFormatInfo.InvariantInfo);
    // Zero returns a fixed string before the exponent is examined.
    if (value == 0.0)
      return RecordTableEnumerator.b("", 9);
    int exponentIndex = text.IndexOf('E');
    int cutIndex = exponentIndex;
    // Trailing zeros and then a bare separator are cut from the mantissa only, and the exponent
    // part is appended unchanged: a mantissa "1.2300" keeps "1.23".
    for (int index = exponentIndex - 1; index >= 0; --index)
    {
      char ch = text[index];
      if (ch == '0')
      {
        cutIndex = index;
        continue;
      }
      if (ch == '.' || ch == ',')
        cutIndex = index;
      break;
    }
    return text.Substring(0, cutIndex) + text.Substring(exponentIndex);
  }

  internal static string PadOrTruncateString(int width, string text, int unusedCount, char unusedChar)
  {
    if (width < 5)
    {
      // For widths below 5 the text must parse as a number or FormatException is thrown; with
      // |number| below 1 and a width of 0 or less, no branch returns and the width check below
      // handles the text.
      double number = double.Parse(text, NumberFormatInfo.InvariantInfo);
      if (Math.Abs(number) < 1.0)
      {
        if (width < 2)
        {
          if (width == 1)
            return RecordTableEnumerator.b("", 16);
        }
        else
        {
          if (double.Parse(text, NumberFormatInfo.InvariantInfo) > 0.0)
            return RecordTableEnumerator.b("", 16);
          return RecordTableEnumerator.b("", 16);
        }
      }
      else
      {
        if (width < 1)
          return RecordTableEnumerator.b("", 16);
        text = "";
        // Values of magnitude 1 or more are replaced by width repetitions of one string.
        for (int count = 0; count < width; ++count)
          text += RecordTableEnumerator.b("", 16);
        return text;
      }
    }
    // From here the text is expected to carry an 'e' or 'E' exponent.
    if (text.Length <= width)
      return text;
    int exponentIndex = text.ToLower().IndexOf('e');
    int exponentLength = text.Length - exponentIndex;
    // exponentLength counts the 'e' and its digits: "1.23456e+05" at width 8 leaves 8-1-4 = 3
    // digits, so the mantissa rounds to 1.235; Math.Round throws if that count is negative or
    // above 15.
    double mantissa = Math.Round(double.Parse(text.Substring(0, exponentIndex), NumberFormatInfo.InvariantInfo), width - 1 - exponentLength);
    // Rounding can carry the mantissa to 10, such as 9.9996 to 3 digits; that case falls through
    // and the exponent is raised by one instead.
    if (Math.Abs(mantissa) < 10.0)
      return mantissa.ToString(RecordTableEnumerator.b("", 16), NumberFormatInfo.InvariantInfo) + text.Substring(exponentIndex);
    string prefix;
    if (mantissa > 0.0)
      prefix = RecordTableEnumerator.b("", 16);
    else
      prefix = RecordTableEnumerator.b("", 16);
    // The exponent text may keep its sign, such as "+05", which int.Parse accepts; 5 then becomes
    // 6.
    int exponent = int.Parse(text.Substring(exponentIndex + 1), NumberFormatInfo.InvariantInfo);
    ++exponent;
    string suffix = RecordTableEnumerator.b("", 16) + exponent.ToString(RecordTableEnumerator.b("", 16), NumberFormatInfo.InvariantInfo);
    return prefix + suffix;
  }

  public static string FormatFixedDecimals(string text, int width)
  {
    double number = double.Parse(text, NumberFormatInfo.InvariantInfo);
    int separatorIndex = text.IndexOf('.');
    // A point at the last allowed position means no decimals fit, so the integer part is cut off
    // unrounded: "123.456" at width 4 gives "123".
    if (separatorIndex == width - 1)
      return text.Substring(0, separatorIndex);
    if (separatorIndex < width)
    {
      // "123.456" at width 6 gives 6-3-1 = 2 decimals, rounded by the format; text with no '.' has
      // index -1, so width 3 asks for 3 decimals.
      int decimals = width - separatorIndex - 1;
      string format = RecordTableEnumerator.b("", 16) + decimals;
      return number.ToString(format, NumberFormatInfo.InvariantInfo);
    }
    // A point at or beyond the width means no form fits, and the empty string signals that to
    // TruncateTrailingZeros.
    return "";
  }

  public static string TruncateTrailingZeros(int width, string text, int unusedCount, char unusedChar)
  {
    if (text.Length <= width)
      return text;
    string result = FormatFixedDecimals(text, width);
    // Zeros are trimmed only when a point follows the first character, so the zeros of integer
    // text stay.
    if (result.IndexOf('.') > 0)
      result = result.TrimEnd('0');
    if (result.Length != 0)
      return result;
    // An empty result becomes width '#' characters, such as "###" for width 3.
    for (int count = 0; count < width; ++count)
      result += "#";
    return result;
  }

  public static int CompareObjectArrays(object[] first, object[] second)
  {
    return -1;
  }

  static ValueConverter3()
  {
    // Runs once before the class is first used, so formatPatterns is filled before any lookup.
    formatPatterns = new string[11]
    {
      RecordTableEnumerator.b("", 7),
      RecordTableEnumerator.b("", 7),
      RecordTableEnumerator.b("", 7),
      RecordTableEnumerator.b("", 7),
      RecordTableEnumerator.b("", 7),
      RecordTableEnumerator.b("", 7),
      RecordTableEnumerator.b("", 7),
      RecordTableEnumerator.b("", 7),
      RecordTableEnumerator.b("", 7),
      RecordTableEnumerator.b("", 7),
      RecordTableEnumerator.b("", 7)
    };
  }
}
