/*
 * Parses one fraction number format into the sub-sections that the formatting code uses. The
 * characters are first normalized through jxu. A first scan then finds the slash, the end of a
 * separate whole-number digit group, and flags that decide whether a padded fallback format is
 * built. A second pass walks the whole part, the numerator and the denominator in that order,
 * sharing one StringBuilder and a start index that carries on from loop to loop. Each part becomes
 * a ScientificFormatter when plain, or a richer section otherwise, and the index arrays of the
 * richer sections are gathered into DigitPositions.
 */
using System.Linq;
using System.Text;

internal partial class NumberFormatParser : FormatSection
{
  internal NumberFormatParser(FormatContext context, string format)
    : base(context, format)
  {
  }

  internal override int[] GetDigitPositions()
  {
    return DigitPositions;
  }

  protected override void __n5feceb66ffc86f38d952786c(char[] format, int start, int end)
  {
    System.Text.StringBuilder text = new System.Text.StringBuilder(end - start);
    jxu(format, start, end, text);
    format = text.ToString().ToCharArray();
    start = 0;
    end = format.Length;
    text.Length = 0;
    // wholeEnd is the index just past the whole-part digit group. It is set when a later digit
    // group starts after a gap and stays -1 when the digits before the slash form one run. For
    // example, "# ?/?" gives 1, while "0/0" gives none.
    int wholeEnd = -1;
    int slashIndex = -1;
    int lastIndex = -1;
    // separated is set by a '?' and cleared when a new '#' or '0' group starts after a gap.
    bool separated = false;
    bool useFallback = false;
    bool plainDenominator = false;

    while (start < end)
    {
      switch (format[start])
      {
        case '#':
        case '0':
          if (lastIndex > 0 && lastIndex < start)
          {
            wholeEnd = lastIndex;
            separated = false;
          }
          start++;
          lastIndex = start;
          break;
        case '?':
          if (lastIndex > 0 && lastIndex < start)
            wholeEnd = lastIndex;
          separated = true;
          start++;
          lastIndex = start;
          break;
        case '/':
          slashIndex = start;
          // A slash with no whole group ends the scan with no fallback. A '?' in the numerator
          // group also ends the scan, but it requests a fallback.
          if (wholeEnd < 0)
          {
            separated = false;
            start = end;
          }
          else if (separated)
          {
            useFallback = true;
            start = end;
          }
          else
          {
            start++;
            lastIndex = -1;
            plainDenominator = true;
            // Scans the denominator. A '?' requests a fallback, and tokens before any placeholder
            // are skipped. After a placeholder or digit, literal digits 1 to 9 are accepted and
            // any other character ends the scan.
            while (start < end)
            {
              char ch = format[start];
              if (ch == '#' || ch == '0')
              {
                start++;
                lastIndex = start;
                if (!useFallback)
                  plainDenominator = false;
              }
              else if (ch == '?')
              {
                useFallback = true;
                start++;
                lastIndex = start;
              }
              else if (lastIndex <= -1)
              {
                start = TokenParserBase.SkipToken(format, start, end);
              }
              else if (ch > '0' && ch <= '9')
              {
                start++;
                lastIndex = start;
              }
              else
              {
                start = end;
              }
            }
            // plainDenominator stays true only when no '#' or '0' comes before the first '?'. In
            // that case the numerator is treated as separated as well.
            if (useFallback && plainDenominator)
              separated = true;
          }
          break;
        default:
          start = TokenParserBase.SkipToken(format, start, end);
          break;
      }
    }

    bool simple = true;
    bool zeroSeen = false;
    System.Text.StringBuilder fallbackText = null;
    bool fallbackSimple = true;
    System.Collections.ArrayList positions = new System.Collections.ArrayList();
    lastIndex = -1;
    start = 0;

    if (wholeEnd > -1)
    {
      text.Length = 0;
      while (start < wholeEnd)
      {
        char ch = format[start];
        switch (ch)
        {
          case '#':
            if (lastIndex > -1 && lastIndex < start)
              simple = false;
            // Once a '0' has appeared, later '#' placeholders are written as '0'. A gap between
            // placeholders, a '?', or a '*' or '_' pair makes the part non-simple.
            text.Append(zeroSeen ? '0' : '#');
            lastIndex = start + 1;
            start++;
            break;
          case '0':
            if (lastIndex > -1 && lastIndex < start)
              simple = false;
            zeroSeen = true;
            text.Append('0');
            lastIndex = start + 1;
            start++;
            break;
          case '?':
            text.Append('?');
            simple = false;
            lastIndex = start + 1;
            start++;
            break;
          case '[':
            start = Workbook.afvy(format, start, end, text, false);
            break;
          case '*':
          case '_':
            simple = false;
            text.Append(format[start]);
            start++;
            if (start < end)
            {
              text.Append(format[start]);
              start++;
            }
            break;
          default:
            start = ScanValue(format, start, end, text);
            break;
        }
      }

      // The fallback copies the whole-part text, forces a '0' at wholeEnd - 1 when no zero was
      // seen, and ends with a space. Without a fallback, that '0' goes into the section text
      // instead.
      if (useFallback)
      {
        fallbackText = new System.Text.StringBuilder(format.Length);
        fallbackText.Append(text.ToString());
        if (!zeroSeen)
          fallbackText[wholeEnd - 1] = '0';
        fallbackText.Append(' ');
        fallbackSimple = simple;
      }
      else if (!zeroSeen)
      {
        text[wholeEnd - 1] = '0';
      }

      if (simple)
      {
        PositiveSection = new ScientificFormatter(Workbook, text.ToString());
      }
      else
      {
        ParsedFormat parsed = new ParsedFormat(Workbook, text.ToString());
        AddIndexes(parsed.GetIndexes(), positions);
        PositiveSection = parsed;
        // FormatWhole reads PlaceholderPositions, and the fallback section's indexes may replace
        // it below.
        PlaceholderPositions = parsed.GetIndexes();
      }
    }

    simple = true;
    zeroSeen = false;
    text.Length = 0;
    lastIndex = -1;
    // The numerator loop continues from wholeEnd, or from 0 when there is no whole group, and runs
    // up to the slash.
    while (start < slashIndex)
    {
      char ch = format[start];
      switch (ch)
      {
        case '#':
          if (!zeroSeen)
            lastIndex = -text.Length - 2;
          else
            text.Append('0');
          start++;
          break;
        case '0':
          zeroSeen = true;
          text.Append('0');
          if (separated)
          {
            fallbackSimple = false;
            fallbackText.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10));
          }
          start++;
          break;
        case '?':
          text.Append('?');
          simple = false;
          if (separated)
            fallbackText.Append(' ');
          // A '?' stores the position just past it as a positive lastIndex, so the latest
          // placeholder decides where the forced digit goes.
          lastIndex = text.Length;
          start++;
          break;
        case '[':
          start = Workbook.afvy(format, start, end, text, false);
          break;
        case '*':
        case '_':
          simple = false;
          text.Append(format[start]);
          if (separated)
          {
            fallbackSimple = false;
            fallbackText.Append(format[start]);
          }
          start++;
          if (start < end)
          {
            text.Append(format[start]);
            if (separated)
              fallbackText.Append(format[start]);
            start++;
          }
          break;
        default:
          if (separated)
          {
            fallbackSimple = false;
            CopyAsPadding(format, start, end, fallbackText);
          }
          start = ScanValue(format, start, end, text);
          break;
      }
    }

    if (!zeroSeen)
    {
      // Ensures that a numerator without zeros gets one '0'. For example, "??" becomes "?0", and
      // "##" writes nothing and then gets '0' inserted at index 0.
      if (lastIndex > 0)
        text[lastIndex - 1] = '0';
      else if (lastIndex < -1)
        text.Insert(-lastIndex - 2, '0');
    }

    if (simple)
    {
      TextSection = new ScientificFormatter(Workbook, text.ToString());
    }
    else
    {
      ParsedFormat parsed = new ParsedFormat(Workbook, text.ToString());
      AddIndexes(parsed.GetIndexes(), positions);
      TextSection = parsed;
    }

    if (separated)
      fallbackText.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10));

    simple = true;
    zeroSeen = false;
    text.Length = 0;
    lastIndex = -1;
    DecimalScale = 0;
    int denominatorDigits = 0;
    start++;

    while (start < end)
    {
      char ch = format[start];
      switch (ch)
      {
        case '#':
          // A placeholder after a gap does not count as a denominator digit; the string from
          // RecordTableEnumerator.b is appended in its place.
          if (lastIndex > -1 && lastIndex < start)
          {
            text.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10));
          }
          else
          {
            text.Append(zeroSeen ? '0' : '#');
            denominatorDigits++;
            lastIndex = start + 1;
          }
          start++;
          break;
        case '0':
          if (lastIndex > -1 && lastIndex < start)
          {
            text.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10));
          }
          else
          {
            zeroSeen = true;
            text.Append('0');
            denominatorDigits++;
            // A '0' right after literal digits extends the fixed denominator, so "/10" gives 1 and
            // then 10.
            if (DecimalScale > 0)
              DecimalScale *= 10;
            lastIndex = start + 1;
          }
          if (useFallback)
          {
            fallbackSimple = false;
            fallbackText.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10));
          }
          start++;
          break;
        case '?':
          if (lastIndex > -1 && lastIndex < start)
          {
            text.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10));
          }
          else
          {
            text.Append('?');
            denominatorDigits++;
            simple = false;
            if (useFallback)
              fallbackText.Append(' ');
            lastIndex = start + 1;
          }
          start++;
          break;
        case '[':
          start = Workbook.afvy(format, start, end, text, false);
          break;
        case '*':
        case '_':
          simple = false;
          text.Append(format[start]);
          if (useFallback)
          {
            fallbackSimple = false;
            fallbackText.Append(format[start]);
          }
          start++;
          if (start < end)
          {
            text.Append(format[start]);
            if (useFallback)
              fallbackText.Append(format[start]);
            start++;
          }
          break;
        default:
          // Digits 1 to 9 build the fixed denominator only at the start or directly after the
          // previous digit. For example, "/16" gives 1 and then 16.
          if ((lastIndex < 0 || lastIndex == start) && ch > '0' && ch <= '9')
          {
            if (DecimalScale > 0)
              DecimalScale = DecimalScale * 10 + (ch - '0');
            else
              DecimalScale = ch - '0';
            text.Append(ch);
            lastIndex = start + 1;
            start++;
          }
          else
          {
            // Literals after the first denominator placeholder are copied into the fallback as
            // padding.
            if (useFallback && lastIndex > -1)
            {
              fallbackSimple = false;
              CopyAsPadding(format, start, end, fallbackText);
            }
            start = ScanValue(format, start, end, text);
          }
          break;
      }
    }

    if (DecimalScale != 0)
    {
      FractionDenominator = new CompositeExpression(Workbook, text.ToString());
    }
    else
    {
      FractionDenominator = CreateSection(simple, text, positions);
      // A negative DecimalScale marks a variable denominator, and its magnitude bounds the
      // candidates that FindDenominator tries. For example, "??" gives -2.
      DecimalScale = -denominatorDigits;
    }

    // DigitPositions stays null when no sub-section reported indexes. Otherwise the indexes follow
    // the order whole part, numerator, denominator.
    if (positions.Count > 0)
    {
      DigitPositions = new int[positions.Count];
      for (int index = 0; index < DigitPositions.Length; index++)
        DigitPositions[index] = (int)positions[index];
    }

    // With a fallback, FormatWhole uses the padded text. Otherwise FallbackSection reuses the
    // whole-part section, and it stays unset when there is no whole part.
    if (useFallback)
    {
      if (fallbackSimple)
      {
        FallbackSection = new ScientificFormatter(Workbook, fallbackText.ToString());
      }
      else
      {
        ParsedFormat parsed = new ParsedFormat(Workbook, fallbackText.ToString());
        PlaceholderPositions = parsed.GetIndexes();
        FallbackSection = parsed;
      }
      return;
    }

    if (PositiveSection != null)
      FallbackSection = PositiveSection;
  }

  /// <summary>
  /// Writes a literal token into the fallback as '_' pairs, which in spreadsheet number formats
  /// reserve the width of the next character. A quoted string gives one pair per character up to
  /// the closing quote, and a backslash escape gives one pair. The caller moves past the token
  /// itself.
  /// </summary>
  private void CopyAsPadding(char[] format, int start, int end, System.Text.StringBuilder output)
  {
    char ch = format[start];
    if (ch == '"')
    {
      start++;
      while (start < end)
      {
        if (format[start] == '"')
          return;
        output.Append('_');
        output.Append(format[start]);
        start++;
      }
      return;
    }
    if (ch == '\\')
    {
      output.Append('_');
      start++;
      if (start < end)
        output.Append(format[start]);
      return;
    }
    output.Append('_');
    output.Append(format[start]);
  }
}
