/*
 * Formats the seconds part of an OLE Automation date for a number-format token. The string
 * overload matches the static FormatRegex from startIndex through the base helper. The double
 * overload converts the value to a DateTime and renders its seconds, which can be rounded up from
 * the milliseconds.
 */
using System;
using System.Globalization;
using System.Text.RegularExpressions;

internal class SecondToken : bh
{
  private const string DefaultFormat = "00";

  private const int RoundingThreshold = 500;

  private static readonly Regex FormatRegex;

  public SecondToken() => this.roundUp = true;

  public override int ᜀ(string value, int startIndex)
    => ᜀ(SecondToken.FormatRegex, value, startIndex);

  public override string ᜀ(ref double value, bool bShowMilliseconds, CultureInfo cultureInfo, azz generator)
  {
    DateTime dateTime = DateTime.FromOADate(value);
    int second = dateTime.Second;
    int millisecond = dateTime.Millisecond;
    // With RoundUp on, 12 s 600 ms gives 13 and 12 s 499 ms stays 12; the milliseconds are
    // otherwise dropped.
    if (this.roundUp && millisecond >= 500)
      ++second;
    // When ejt.Length exceeds 1, the result is padded to two digits, so 5 becomes "05".
    if (this.ejt.Length > 1)
      return second.ToString(DefaultFormat);
    return second.ToString();
  }

  /// <summary>
  /// This overload always yields an empty string.
  /// </summary>
  public override string ᜀ(string value, bool bShowMilliseconds) => string.Empty;

  internal override MellaRio.Core.FormatParser.FormatTokens.TokenType ᜀ()
    => MellaRio.Core.FormatParser.FormatTokens.TokenType.Second;

  public bool RoundUp
  {
    get { return this.roundUp; }
    set { this.roundUp = value; }
  }

  static SecondToken() => SecondToken.FormatRegex = new Regex("\u0090\u0089\u008F\u0096\u0096\u0082\u0085\u008E\u0099\u008C\u0095\u0091\u0084\u0089\u008E\u008B\u008D\u0091\u0099\u0086\u008C\u0085\u009B\u0087\u008A\u0087\u0099\u008E\u008B\u0085\u008C\u0081\u0093\u0098\u008A\u009A\u0097\u0094\u0099\u008A\u0093\u0094\u0091\u009A\u0099\u0099\u0096\u008A\u0099\u0082\u008A\u0099", RegexOptions.Compiled);

  private bool roundUp = true;
}
