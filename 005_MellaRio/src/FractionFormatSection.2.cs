/*
 * Parses a number format that shows values as fractions, then formats doubles with it. Parse
 * normalizes the pattern and scans it once to find where the integer digit run ends, where the
 * slash sits and whether whole numbers need padding. It then builds separate sub-sections for the
 * integer part, the numerator, the denominator and an optional whole-number pattern. RoundValue
 * and Format rely on the state Parse leaves, above all fixedDenominator: a positive value is a
 * literal denominator, and a negative one is the count of denominator placeholders that bounds
 * FindBestDenominator's search.
 */
using System;
using System.Collections;
using System.Text;

internal class FractionFormatSection : FormatSection
{
  internal FractionFormatSection(FormatParser A_0, string A_1)
      : base(A_0, A_1)
  {
  }

  /// <summary>
  /// Token indices merged from the numeric sub-sections during Parse; stays null when none of them
  /// reported any.
  /// </summary>
  internal override int[] TokenIndices
  {
    get
    {
      return this.tokenIndices;
    }
  }

  /// <summary>
  /// After normalizing, the pattern is split at runStart (just after the integer digit run) and
  /// slashIndex. Each piece is rebuilt into its own sub-pattern. When buildWhole is set, a parallel
  /// wholeBuilder pattern is also built, used for values with no fractional part.
  /// </summary>
  protected override void Parse(char[] A_0, int A_1, int A_2)
  {
    int spacingKey = 11;
    StringBuilder builder = new StringBuilder(A_2 - A_1);
    this.NormalizeFormat(A_0, A_1, A_2, builder);
    A_0 = builder.ToString().ToCharArray();
    A_1 = 0;
    A_2 = A_0.Length;
    builder.Length = 0;
    // runStart becomes the end of the previous digit run whenever a new run starts after a gap, so
    // with "# ?/?" it marks the end of the integer "#". padWhole records whether the latest run
    // (the numerator) holds a '?'.
    int runStart = -1;
    int slashIndex = -1;
    int digitEnd = -1;
    bool padWhole = false;
    bool buildWhole = false;
    bool denominatorPadOnly = false;
    while (A_1 < A_2)
    {
      char ch = A_0[A_1];
      if (ch == '#' || ch == '0')
      {
        // A digit that follows a gap begins a new run. A '#' or '0' run clears padWhole, so only a
        // numerator with '?' keeps it set.
        if (digitEnd > 0 && digitEnd < A_1)
        {
          runStart = digitEnd;
          padWhole = false;
        }
        ++A_1;
        digitEnd = A_1;
      }
      else if (ch == '?')
      {
        if (digitEnd > 0 && digitEnd < A_1)
          runStart = digitEnd;
        padWhole = true;
        ++A_1;
        digitEnd = A_1;
      }
      else if (ch == '/')
      {
        slashIndex = A_1;
        // With no integer run there is no whole-number pattern to pad. A '?' numerator turns on
        // buildWhole directly. Otherwise the denominator is scanned: a '?' there turns on
        // buildWhole, and padWhole is set only if no '#' or '0' came before that '?'.
        if (runStart < 0)
        {
          padWhole = false;
        }
        else if (padWhole)
        {
          buildWhole = true;
        }
        else
        {
          ++A_1;
          digitEnd = -1;
          denominatorPadOnly = true;
          while (A_1 < A_2)
          {
            char next = A_0[A_1];
            if (next == '#' || next == '0')
            {
              ++A_1;
              digitEnd = A_1;
              if (!buildWhole)
                denominatorPadOnly = false;
            }
            else if (next == '?')
            {
              buildWhole = true;
              ++A_1;
              digitEnd = A_1;
            }
            else if (digitEnd <= -1)
              A_1 = ValueFormatSection.SkipToken(A_0, A_1, A_2);
            else if (next > '0' && next <= '9')
            {
              ++A_1;
              digitEnd = A_1;
            }
            else
              break;
          }
          if (buildWhole && denominatorPadOnly)
            padWhole = true;
        }
        break;
      }
      else
        A_1 = ValueFormatSection.SkipToken(A_0, A_1, A_2);
    }

    bool isLiteral = true;
    bool hasZero = false;
    StringBuilder wholeBuilder = null;
    bool wholeIsLiteral = true;
    ArrayList tokens = new ArrayList();
    digitEnd = -1;
    A_1 = 0;
    // Rebuilds the integer pattern from characters before runStart. A '#' after a '0' becomes '0'.
    // Any gap between digits, or any '?', '*' or '_', makes the section numeric rather than
    // literal.
    if (runStart > -1)
    {
      builder.Length = 0;
      while (A_1 < runStart)
      {
        char ch = A_0[A_1];
        switch (ch)
        {
          case '#':
            if (digitEnd > -1 && digitEnd < A_1)
              isLiteral = false;
            builder.Append(hasZero ? '0' : '#');
            digitEnd = A_1 + 1;
            ++A_1;
            break;
          case '0':
            if (digitEnd > -1 && digitEnd < A_1)
              isLiteral = false;
            hasZero = true;
            builder.Append('0');
            digitEnd = A_1 + 1;
            ++A_1;
            break;
          case '?':
            builder.Append('?');
            isLiteral = false;
            digitEnd = A_1 + 1;
            ++A_1;
            break;
          case '[':
            A_1 = this.parser.ParseBracket(A_0, A_1, A_2, builder, false);
            break;
          case '*':
          case '_':
            isLiteral = false;
            builder.Append(A_0[A_1]);
            ++A_1;
            if (A_1 < A_2)
            {
              builder.Append(A_0[A_1]);
              ++A_1;
            }
            break;
          default:
            A_1 = this.AppendLiteral(A_0, A_1, A_2, builder);
            break;
        }
      }
      // When no '0' was present, the character at runStart-1 is replaced by '0'. The whole-number
      // copy gets this replacement plus a trailing space.
      if (buildWhole)
      {
        wholeBuilder = new StringBuilder(A_0.Length);
        wholeBuilder.Append(builder.ToString());
        if (!hasZero)
          wholeBuilder[runStart - 1] = '0';
        wholeBuilder.Append(' ');
        wholeIsLiteral = isLiteral;
      }
      else if (!hasZero)
        builder[runStart - 1] = '0';
      // A pattern with no gaps, '?', '*' or '_' becomes a LiteralFormatSection. Otherwise it
      // becomes a NumericFormatSection, whose tokens are also used for whole numbers.
      if (isLiteral)
      {
        this.integerSection = new LiteralFormatSection(this.parser, builder.ToString());
      }
      else
      {
        NumericFormatSection section = new NumericFormatSection(this.parser, builder.ToString());
        this.AddTokens(section.TokenIndices, tokens);
        this.integerSection = section;
        this.wholeTokenIndices = section.TokenIndices;
      }
    }
    isLiteral = true;
    hasZero = false;
    builder.Length = 0;
    digitEnd = -1;

    while (A_1 < slashIndex)
    {
      char ch = A_0[A_1];
      switch (ch)
      {
        case '#':
          // A leading '#' is dropped, and its builder position p is stored as -p-2 so a '0' can be
          // inserted there later. A '?' instead stores its positive end position.
          if (hasZero)
            builder.Append('0');
          else
            digitEnd = -builder.Length - 2;
          ++A_1;
          break;
        case '0':
          hasZero = true;
          builder.Append('0');
          if (padWhole)
          {
            wholeIsLiteral = false;
            wholeBuilder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", spacingKey));
          }
          ++A_1;
          break;
        case '?':
          builder.Append('?');
          isLiteral = false;
          if (padWhole)
            wholeBuilder.Append(' ');
          digitEnd = builder.Length;
          ++A_1;
          break;
        case '[':
          A_1 = this.parser.ParseBracket(A_0, A_1, A_2, builder, false);
          break;
        case '*':
        case '_':
          isLiteral = false;
          builder.Append(A_0[A_1]);
          if (padWhole)
          {
            wholeIsLiteral = false;
            wholeBuilder.Append(A_0[A_1]);
          }
          ++A_1;
          if (A_1 < A_2)
          {
            builder.Append(A_0[A_1]);
            if (padWhole)
              wholeBuilder.Append(A_0[A_1]);
            ++A_1;
          }
          break;
        default:
          if (padWhole)
          {
            wholeIsLiteral = false;
            this.AppendAsSpacing(A_0, A_1, A_2, wholeBuilder);
          }
          A_1 = this.AppendLiteral(A_0, A_1, A_2, builder);
          break;
      }
    }
    // Ensures the numerator ends up with a '0' placeholder. For "##", digitEnd is -2 and '0' is
    // inserted at 0, giving "0". For "??", digitEnd is 2 and builder[1] becomes '0', giving "?0".
    if (!hasZero)
    {
      if (digitEnd > 0)
        builder[digitEnd - 1] = '0';
      else if (digitEnd < -1)
        builder.Insert(-digitEnd - 2, '0');
    }
    if (isLiteral)
    {
      this.numeratorSection = new LiteralFormatSection(this.parser, builder.ToString());
    }
    else
    {
      NumericFormatSection section = new NumericFormatSection(this.parser, builder.ToString());
      this.AddTokens(section.TokenIndices, tokens);
      this.numeratorSection = section;
    }
    // One more spacing string is added to the whole pattern at the point where the slash is
    // reached.
    if (padWhole)
      wholeBuilder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", spacingKey));
    isLiteral = true;
    hasZero = false;
    builder.Length = 0;
    digitEnd = -1;
    this.fixedDenominator = 0;
    int digitCount = 0;
    // Steps past the '/' to parse the denominator.
    ++A_1;

    while (A_1 < A_2)
    {
      char ch = A_0[A_1];
      switch (ch)
      {
        case '#':
          // A placeholder that comes after a gap is not a digit of the denominator; only a spacing
          // string is added in its place.
          if (digitEnd > -1 && digitEnd < A_1)
          {
            builder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", spacingKey));
          }
          else
          {
            builder.Append(hasZero ? '0' : '#');
            ++digitCount;
            digitEnd = A_1 + 1;
          }
          ++A_1;
          break;
        case '0':
          if (digitEnd > -1 && digitEnd < A_1)
          {
            builder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", spacingKey));
          }
          else
          {
            hasZero = true;
            builder.Append('0');
            ++digitCount;
            // A '0' placeholder that directly follows literal digits extends the fixed
            // denominator, so "/10" parses '1' as 1 and then '0' as 10.
            if (this.fixedDenominator > 0)
              this.fixedDenominator *= 10;
            digitEnd = A_1 + 1;
          }
          if (buildWhole)
          {
            wholeIsLiteral = false;
            wholeBuilder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", spacingKey));
          }
          ++A_1;
          break;
        case '?':
          if (digitEnd > -1 && digitEnd < A_1)
          {
            builder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", spacingKey));
          }
          else
          {
            builder.Append('?');
            ++digitCount;
            isLiteral = false;
            if (buildWhole)
              wholeBuilder.Append(' ');
            digitEnd = A_1 + 1;
          }
          ++A_1;
          break;
        case '[':
          A_1 = this.parser.ParseBracket(A_0, A_1, A_2, builder, false);
          break;
        case '*':
        case '_':
          isLiteral = false;
          builder.Append(A_0[A_1]);
          if (buildWhole)
          {
            wholeIsLiteral = false;
            wholeBuilder.Append(A_0[A_1]);
          }
          ++A_1;
          if (A_1 < A_2)
          {
            builder.Append(A_0[A_1]);
            if (buildWhole)
              wholeBuilder.Append(A_0[A_1]);
            ++A_1;
          }
          break;
        default:
          // Digits 1 to 9 count as a fixed denominator only before any placeholder or directly
          // after the previous digit. For "/16", '1' gives 1 and '6' gives 16. Later digits are
          // treated as literals.
          if ((digitEnd < 0 || digitEnd == A_1) && ch > '0' && ch <= '9')
          {
            if (this.fixedDenominator > 0)
              this.fixedDenominator = this.fixedDenominator * 10 + (ch - '0');
            else
              this.fixedDenominator = ch - '0';
            builder.Append(ch);
            digitEnd = A_1 + 1;
            ++A_1;
          }
          else
          {
            if (buildWhole && digitEnd > -1)
            {
              wholeIsLiteral = false;
              this.AppendAsSpacing(A_0, A_1, A_2, wholeBuilder);
            }
            A_1 = this.AppendLiteral(A_0, A_1, A_2, builder);
          }
          break;
      }
    }
    // A literal denominator such as "/8" is always printed as written. Placeholder denominators
    // are formatted from the computed value.
    if (this.fixedDenominator != 0)
      this.denominatorSection = new FixedDenominatorFormatSection(this.parser, builder.ToString());
    else
      this.denominatorSection = this.CreateDenominatorSection(isLiteral, builder, tokens);
    // The negative placeholder count drives FindBestDenominator. For "?/??", fixedDenominator
    // becomes -2, so denominators 2 to 99 are tried.
    if (this.fixedDenominator == 0)
      this.fixedDenominator = -digitCount;
    if (tokens.Count > 0)
    {
      this.tokenIndices = new int[tokens.Count];
      for (int index = 0; index < this.tokenIndices.Length; ++index)
        this.tokenIndices[index] = (int) tokens[index];
    }
    if (buildWhole)
    {
      if (wholeIsLiteral)
      {
        this.wholeNumberSection = new LiteralFormatSection(this.parser, wholeBuilder.ToString());
      }
      else
      {
        NumericFormatSection section = new NumericFormatSection(this.parser, wholeBuilder.ToString());
        this.wholeTokenIndices = section.TokenIndices;
        this.wholeNumberSection = section;
      }
    }
    else if (this.integerSection != null)
      this.wholeNumberSection = this.integerSection;
  }

  /// <summary>
  /// Writes a width-only version of the literal at A_1: each character is prefixed by '_', and
  /// quotes and a backslash are dropped. It does not return a position; the caller advances with
  /// AppendLiteral afterwards.
  /// </summary>
  private void AppendAsSpacing(
    char[] A_0,
    int A_1,
    int A_2,
    StringBuilder A_3)
  {
    char ch = A_0[A_1];
    if (ch == '"')
    {
      ++A_1;
      while (A_1 < A_2)
      {
        if (A_0[A_1] == '"')
          return;
        A_3.Append('_');
        A_3.Append(A_0[A_1]);
        ++A_1;
      }
    }
    else if (ch == '\\')
    {
      A_3.Append('_');
      ++A_1;
      if (A_1 < A_2)
        A_3.Append(A_0[A_1]);
    }
    else
    {
      A_3.Append('_');
      A_3.Append(A_0[A_1]);
    }
  }

  /// <summary>
  /// Builds the denominator section, registering tokens only for the non-literal case, and clears
  /// the shared builder for reuse.
  /// </summary>
  private FormatSection CreateDenominatorSection(
    bool A_0,
    StringBuilder A_1,
    ArrayList A_2)
  {
    FormatSection section;
    if (!A_0)
    {
      DenominatorFormatSection denominator = new DenominatorFormatSection(this.parser, A_1.ToString());
      this.AddTokens(denominator.TokenIndices, A_2);
      section = denominator;
    }
    else
      section = new LiteralFormatSection(this.parser, A_1.ToString());
    A_1.Length = 0;
    return section;
  }

  /// <summary>
  /// Appends every index from A_0 to A_1, doing nothing for a null array.
  /// </summary>
  private void AddTokens(int[] A_0, ArrayList A_1)
  {
    if (A_0 == null)
      return;
    for (int index = 0; index < A_0.Length; ++index)
      A_1.Add(A_0[index]);
  }

  /// <summary>
  /// Rounds the magnitude to the nearest multiple of 1/denominator and restores the sign. For 2.3
  /// with "/4", floor(9.2+0.5)/4 gives 2.25. Zero returns at once, so a best denominator is never
  /// searched for it.
  /// </summary>
  protected override double RoundValue(double A_0)
  {
    if (A_0 == 0.0)
      return 0.0;
    bool negative = A_0 < 0.0;
    if (negative)
      A_0 = -A_0;
    int denominator;
    if (this.fixedDenominator > 0)
      denominator = this.fixedDenominator;
    else
      denominator = this.FindBestDenominator(A_0 - Math.Floor(A_0));
    A_0 = Math.Floor(A_0 * denominator + 0.5) / denominator;
    return negative ? -A_0 : A_0;
  }

  /// <summary>
  /// Formats the magnitude and restores the sign through a leading '-' or a negative numerator.
  /// When an integer section exists, only the fractional part becomes the fraction. Without one,
  /// the whole value goes into the numerator: 1.5 gives denominator 2 and numerator 3, printed as
  /// "3/2".
  /// </summary>
  internal override void Format(
    FormatContext A_0,
    double A_1,
    FormatResult A_2)
  {
    StringBuilder builder = new StringBuilder();
    bool negative = A_1 < 0.0;
    if (negative)
      A_1 = -A_1;
    double integerPart = Math.Floor(A_1);
    if (this.integerSection != null)
    {
      A_1 -= integerPart;
      if (A_1 == 0.0)
      {
        this.FormatWhole(A_0, negative ? -integerPart : integerPart, A_2, builder);
        return;
      }
    }
    double numerator;
    int denominator;
    if (this.fixedDenominator > 0)
    {
      numerator = A_1 * this.fixedDenominator;
      // The numerator is limited to below 32767.5. Without an integer section it includes the
      // whole value, so large values print the overflow text.
      if (numerator >= 32767.5)
      {
        A_2.Add(A_0.GetOverflowText());
        return;
      }
      // A fraction that rounds to 0/d or d/d is printed as a whole number. For 2.97 with "/8",
      // 0.97*8 rounds to 8, so 3 is printed.
      if (this.integerSection != null)
      {
        int rounded = (int) (numerator + 0.5);
        if (rounded == 0)
        {
          this.FormatWhole(A_0, negative ? -integerPart : integerPart, A_2, builder);
          return;
        }
        if (rounded == this.fixedDenominator)
        {
          this.FormatWhole(A_0, negative ? -integerPart - 1.0 : integerPart + 1.0, A_2, builder);
          return;
        }
      }
      denominator = this.fixedDenominator;
    }
    else
    {
      if (A_1 == 0.0)
      {
        numerator = 0.0;
        denominator = 1;
      }
      else
      {
        denominator = this.FindBestDenominator(this.integerSection != null ? A_1 : A_1 - integerPart);
        numerator = A_1 * denominator;
      }
      int rounded = (int) (numerator + 0.5);
      // Without an integer section, a near-zero numerator is shown over 1, and a full d/d becomes
      // 1/1.
      if (rounded == 0)
      {
        if (this.integerSection != null)
        {
          this.FormatWhole(A_0, negative ? -integerPart : integerPart, A_2, builder);
          return;
        }
        denominator = 1;
      }
      else if (rounded == denominator)
      {
        if (this.integerSection != null)
        {
          this.FormatWhole(A_0, negative ? -integerPart - 1.0 : integerPart + 1.0, A_2, builder);
          return;
        }
        numerator = 1.0;
        denominator = 1;
      }
    }
    int position = 0;
    if (this.tokenIndices != null)
      A_2.Add(this.tokenIndices);
    // The integer part carries the sign. negative is then cleared so the numerator is not negated
    // a second time.
    if (this.integerSection != null)
    {
      if (negative)
        builder.Append('-');
      position = this.AppendResult(A_2, ((ValueFormatSection) this.integerSection).FormatValue(A_0, TypeCode.Double, integerPart), builder, 0);
      negative = false;
    }
    position = this.AppendResult(A_2, ((ValueFormatSection) this.numeratorSection).FormatValue(A_0, TypeCode.Double, negative ? -numerator : numerator), builder, position);
    builder.Append('/');
    if (this.denominatorSection != null)
      position = this.AppendResult(A_2, this.denominatorSection.FormatValue(A_0, TypeCode.Int32, denominator), builder, position);
    A_2.Add(TokenKind.Text, builder.ToString().ToCharArray());
  }

  /// <summary>
  /// Writes a value with no fractional part through the whole-number section and its token indices.
  /// </summary>
  private void FormatWhole(
    FormatContext A_0,
    double A_1,
    FormatResult A_2,
    StringBuilder A_3)
  {
    A_2.Add(this.wholeTokenIndices);
    this.AppendResult(A_2, ((ValueFormatSection) this.wholeNumberSection).FormatValue(A_0, TypeCode.Double, A_1), A_3, 0);
    A_2.Add(TokenKind.Text, A_3.ToString().ToCharArray());
  }

  /// <summary>
  /// Tries every denominator from 2 up to, but not including, 10 to the power of the placeholder
  /// count. It keeps the one whose multiple of A_0 lies nearest an integer; the strict '&lt;' keeps
  /// the smaller denominator on ties. For 0.333 with limit 10, 3 wins with error 0.001. With a
  /// limit of 2 or less, no denominator is tried and 2 is returned.
  /// </summary>
  private int FindBestDenominator(double A_0)
  {
    int maxDenominator = (int) Math.Pow(10.0, (double) -this.fixedDenominator);
    int best = 2;
    double bestError = 1.0;
    for (int denominator = 2; denominator < maxDenominator; ++denominator)
    {
      double error = A_0 * denominator;
      error -= Math.Floor(error);
      if (error >= 0.5)
        error = 1.0 - error;
      if (error < bestError)
      {
        bestError = error;
        best = denominator;
      }
    }
    return best;
  }

  /// <summary>
  /// Passes the options to the numerator and denominator sections only, not to the integer or
  /// whole-number sections.
  /// </summary>
  public override void ApplyOptions(FormatOptions A_0)
  {
    this.numeratorSection.ApplyOptions(A_0);
    this.denominatorSection.ApplyOptions(A_0);
  }
}
