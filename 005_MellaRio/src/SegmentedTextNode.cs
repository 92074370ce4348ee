/*
 * Turns a date/time format string into an ordered array of child formatters, then renders a value
 * by joining their outputs. Parse normalizes the characters and scans them, collecting date codes,
 * number-format text and literals in one shared builder. AddFormatter and FlushNumber close the
 * pending run whenever a special token appears: an AM/PM marker, fractional seconds, an
 * elapsed-time bracket or a five-letter month. Format reads children, segmentSizes,
 * roundingMilliseconds and latestRoundable, which Parse sets.
 */
using System;
using System.Collections;
using System.Text;

internal partial class SegmentedTextNode : IsZeroCondition
{
  /// <summary>
  /// Flag bit set once any AM/PM marker is parsed. It later decides whether hour letters in plain
  /// date-code sections become 'h' or 'H'.
  /// </summary>
  private const short AmPmOption = 128;

  internal SegmentedTextNode(FormatContext context, string format)
    : base(context, format)
  {
  }

  internal override int[] GetSegmentSizes() => this.segmentSizes;

  internal override CellWriter Format(
    FormatContext2 formatContext,
    DateTime value,
    double number,
    bool round)
  {
    // Rounding needs all three conditions: the caller asks for it, roundingMilliseconds is nonzero
    // (three or more fractional digits set it to 0), and date/time fields exist. With the default
    // 500, 10:00:00.600 becomes 10:00:01.100 before formatting.
    if (round && this.roundingMilliseconds != 0 && this.HasDateTimeFields())
    {
      // latestRoundable is DateTime.MaxValue minus the rounding amount, so a later value would
      // overflow in AddMilliseconds. Such a value is formatted unrounded, and if that result is
      // still unformatted it gets the context's overflow text.
      if (value.CompareTo(this.latestRoundable) > 0)
      {
        CellWriter overflow = base.Format(formatContext, value, number, round);
        if (overflow.GetKind() == CellDataKind.Unformatted)
          overflow.Assign(formatContext.GetOverflowText());
        return overflow;
      }
      value = value.AddMilliseconds((double) this.roundingMilliseconds);
    }
    // Rounding has already been applied to value, so the base call gets false.
    CellWriter result = base.Format(formatContext, value, number, false);
    if (result.GetKind() != CellDataKind.Unformatted)
      return result;
    if (this.segmentSizes != null)
      result.Assign(this.segmentSizes);
    StringBuilder valueBuilder = new StringBuilder();
    int position = 0;
    for (int index = 0; index < this.children.Length; ++index)
    {
      // Number children are formatted from the constant 0.0, not from the value. AppendNumber
      // takes the running position and returns the updated one for the next number child.
      if (this.children[index].GetKind() == CellDataKind.Number)
      {
        position = this.AppendNumber(result, ((CellValueFormatter) this.children[index]).Format(formatContext, TypeCode.Double, (object) 0.0), valueBuilder, position);
      }
      else
      {
        // Every other child gets the same, possibly rounded, value.
        CellWriter part = ((IsZeroCondition) this.children[index]).Format(formatContext, value, number, false);
        valueBuilder.Append(part.GetText());
      }
    }
    result.Assign(CellDataKind.Text, valueBuilder.ToString());
    return result;
  }

  protected override void Parse(char[] chars, int index, int length)
  {
    this.hasElapsedTime = false;
    this.hasDateTimeFields = false;
    // 500 is the rounding used when no fractional-second digits are present. Fractional codes
    // later lower it with Math.Min, so the smallest step wins.
    this.roundingMilliseconds = 500;
    bool inDateCodes = false;
    bool inNumber = false;
    ArrayList sections = new ArrayList(3);
    ArrayList sizes = new ArrayList(3);
    StringBuilder builder = new StringBuilder(length - index);
    // The normalized copy replaces chars, and index and length are reset so the scan covers it
    // from its start.
    this.Normalize(chars, index, length, builder);
    chars = builder.ToString().ToCharArray();
    builder.Length = 0;
    index = 0;
    length = chars.Length;
    while (index < length)
    {
      char c1 = chars[index];
      switch (c1)
      {
        case '*':
        case '_':
          // A '*' or '_' ends any pending date codes. It consumes itself and the next character,
          // when there is one.
          if (inDateCodes)
          {
            sections.Add((object) builder.ToString());
            builder.Length = 0;
            inDateCodes = false;
          }
          inNumber = true;
          builder.Append(chars[index]);
          ++index;
          if (index < length)
          {
            builder.Append(chars[index]);
            ++index;
          }
          break;
        case '.':
          // A '.' means fractional seconds only right after 's'. For "ss.00" two zeros are
          // counted, giving a RunSpan of 2 and rounding of 5 ms. One zero gives 50 ms, and three
          // or more disable rounding.
          if (index > 0 && chars[index - 1] == 's')
          {
            ++index;
            int digitsStart = index;
            while (index < length && chars[index] == '0')
              ++index;
            // With no zeros after the point, the '.' is kept as literal text and index is already
            // past it.
            if (index > digitsStart)
            {
              int digits = index - digitsStart;
              this.AddFormatter(sections, sizes, builder, inDateCodes, inNumber, (FormatterBase) new RunSpan(this.context, (string) null, (string) null, digits));
              inDateCodes = false;
              inNumber = false;
              switch (digits)
              {
                case 1:
                  this.roundingMilliseconds = Math.Min(50, this.roundingMilliseconds);
                  break;
                case 2:
                  this.roundingMilliseconds = Math.Min(5, this.roundingMilliseconds);
                  break;
                default:
                  this.roundingMilliseconds = 0;
                  break;
              }
            }
            else
              builder.Append('.');
          }
          else
          {
            builder.Append('.');
            ++index;
          }
          break;
        case 'A':
        case 'a':
          // "a/p" yields one-letter markers and consumes 3 characters, "AM/PM" yields two-letter
          // markers and consumes 5. A run of three or more A's becomes a FlaggedSpan, flagged when
          // there are four or more. Two A's, or any other shape, fall through to literal handling.
          if (index + 2 < chars.Length)
          {
            char next = chars[index + 1];
            if (next == '/' && (chars[index + 2] == 'p' || chars[index + 2] == 'P'))
            {
              this.AddFormatter(sections, sizes, builder, inDateCodes, inNumber, (FormatterBase) new AmPmFormatter(this.context, (string) null, (string) null, new string(chars, index, 1), new string(chars, index + 2, 1)));
              inDateCodes = false;
              inNumber = false;
              index += 3;
              this.SetOption(AmPmOption, true);
              break;
            }
            if ((next == 'M' || next == 'm') && chars[index + 2] == '/' && index + 4 < chars.Length && (chars[index + 3] == 'p' || chars[index + 3] == 'P') && (chars[index + 4] == 'm' || chars[index + 4] == 'M'))
            {
              this.AddFormatter(sections, sizes, builder, inDateCodes, inNumber, (FormatterBase) new AmPmFormatter(this.context, (string) null, (string) null, new string(chars, index, 2), new string(chars, index + 3, 2)));
              inDateCodes = false;
              inNumber = false;
              this.SetOption(AmPmOption, true);
              index += 5;
              break;
            }
            if (next == 'A' || next == 'a')
            {
              int stop = index + 2;
              while (stop < chars.Length && (chars[stop] == 'A' || chars[stop] == 'a'))
                ++stop;
              if (stop - index > 2)
              {
                this.AddFormatter(sections, sizes, builder, inDateCodes, inNumber, (FormatterBase) new FlaggedSpan(this.context, (string) null, (string) null, stop - index > 3));
                inDateCodes = false;
                inNumber = false;
                index = stop;
                break;
              }
            }
          }
          // AppendLiteral returns the index just past whatever it consumed.
          index = this.AppendLiteral(chars, index, chars.Length, builder);
          break;
        case 'G':
        case 'H':
        case 'd':
        case 'g':
        case 'h':
        case 'm':
        case 's':
        case 'y':
          // These letters end a pending number run and start or extend a date-code run.
          if (inNumber)
          {
            this.FlushNumber(sections, sizes, builder);
            inNumber = false;
          }
          inDateCodes = true;
          builder.Append(chars[index]);
          ++index;
          break;
        case 'M':
          int first = index;
          ++index;
          while (index < length && chars[index] == 'M')
            ++index;
          // Exactly five M's become a narrow month formatter. Any other count is kept as date
          // codes by re-appending the same number of M's.
          if (index - first == 5)
          {
            this.AddFormatter(sections, sizes, builder, inDateCodes, inNumber, (FormatterBase) new MonthNarrowFormatter(this.context, (string) null, (string) null));
            inDateCodes = false;
            inNumber = false;
          }
          else
          {
            if (inNumber)
            {
              this.FlushNumber(sections, sizes, builder);
              inNumber = false;
            }
            inDateCodes = true;
            for (; first < index; ++first)
              builder.Append('M');
          }
          break;
        case '[':
          // A bracket opening with h, m or s is elapsed time with unit 0, 1 or 2; other brackets
          // are read by the context. The width is the letter count: for "[hh]", unitStart points
          // at the second h, the loop stops at ']' one step later, and stepping past it gives 2.
          int unit = -1;
          if (index + 1 < length)
          {
            switch (chars[index + 1])
            {
              case 'H':
              case 'h':
                unit = 0;
                break;
              case 'M':
              case 'm':
                unit = 1;
                break;
              case 'S':
              case 's':
                unit = 2;
                break;
            }
          }
          if (unit > -1)
          {
            this.hasElapsedTime = true;
            index += 2;
            int unitStart = index;
            while (index < length && chars[index] != ']')
              ++index;
            ++index;
            this.AddFormatter(sections, sizes, builder, inDateCodes, inNumber, (FormatterBase) new IndexedSpan(this.context, (string) null, (string) null, unit, index - unitStart));
            inDateCodes = false;
            inNumber = false;
          }
          else
            index = this.context.ReadBracket(chars, index, length, builder, false);
          break;
        case '上':
          // Only the full five-character morning/afternoon pattern from MarkerTable is treated as
          // an AM/PM marker with two-character strings. Otherwise the character is literal.
          if (index + 4 < chars.Length && chars[index + 1] == MarkerTable.Morning[1] && chars[index + 2] == '/' && chars[index + 3] == MarkerTable.Afternoon[0] && chars[index + 4] == MarkerTable.Afternoon[1])
          {
            this.AddFormatter(sections, sizes, builder, inDateCodes, inNumber, (FormatterBase) new AmPmFormatter(this.context, (string) null, (string) null, new string(chars, index, 2), new string(chars, index + 3, 2)));
            inDateCodes = false;
            inNumber = false;
            this.SetOption(AmPmOption, true);
            index += 5;
          }
          else
          {
            builder.Append(chars[index]);
            ++index;
          }
          break;
        default:
          index = this.AppendLiteral(chars, index, length, builder);
          break;
      }
    }
    // The pending run is closed at the end. Date codes become a string section and number text is
    // flushed. Leftover literal text becomes the suffix of the last section, or a section of its
    // own when there are none.
    if (inDateCodes)
      sections.Add((object) builder.ToString());
    else if (inNumber)
    {
      this.FlushNumber(sections, sizes, builder);
      inNumber = false;
    }
    else if (builder.Length > 0)
    {
      if (sections.Count > 0)
        ((FormatterBase) sections[sections.Count - 1]).SetSuffix(this.Unquote(builder));
      else
        sections.Add((object) builder.ToString());
    }
    if (sections.Count > 0)
    {
      this.children = new ChildNode[sections.Count];
      for (int position = 0; position < sections.Count; ++position)
      {
        // String sections become FieldFormatter children and always mark date/time fields. Their
        // hour letters are switched to 'h' when an AM/PM marker was seen, otherwise to 'H'.
        // Formatter children of Text kind report their own date/time fields.
        if (!(sections[position] is string))
        {
          this.children[position] = (ChildNode) sections[position];
          if (!this.hasDateTimeFields && this.children[position].GetKind() == CellDataKind.Text)
            this.hasDateTimeFields = ((IsZeroCondition) this.children[position]).HasDateTimeFields();
        }
        else
        {
          string text = (string) sections[position];
          char[] textChars = text.ToCharArray();
          if (this.HasOption(AmPmOption))
          {
            if (FormatterBase2.Replace(textChars, 0, textChars.Length, 'H', 'h'))
              text = new string(textChars);
          }
          else if (FormatterBase2.Replace(textChars, 0, textChars.Length, 'h', 'H'))
            text = new string(textChars);
          this.children[position] = new FieldFormatter(this.context, text, false);
          this.hasDateTimeFields = true;
        }
      }
    }
    if (sizes.Count > 0)
    {
      this.segmentSizes = new int[sizes.Count];
      for (int position = 0; position < this.segmentSizes.Length; ++position)
        this.segmentSizes[position] = (int) sizes[position];
    }
    // latestRoundable is only computed when rounding is active, matching the check in Format.
    if (this.roundingMilliseconds > 0)
      this.latestRoundable = DateTime.MaxValue.AddMilliseconds((double) -this.roundingMilliseconds);
  }

  /// <summary>
  /// Closes whatever run is pending before appending the formatter. Date codes become a string
  /// section and number text is flushed; otherwise pending literal text, unquoted, becomes the
  /// formatter's prefix. The flags are passed by value, so each caller resets its own afterwards.
  /// </summary>
  private void AddFormatter(
    ArrayList sections,
    ArrayList sizes,
    StringBuilder builder,
    bool inDateCodes,
    bool inNumber,
    FormatterBase formatter)
  {
    if (inDateCodes)
    {
      sections.Add((object) builder.ToString());
      builder.Length = 0;
    }
    else if (inNumber)
    {
      this.FlushNumber(sections, sizes, builder);
    }
    else if (builder.Length > 0)
    {
      formatter.SetPrefix(this.Unquote(builder));
    }
    sections.Add((object) formatter);
  }

  /// <summary>
  /// Clears the builder and appends the new formatter's segment lengths to sizes in order. Parse
  /// later copies these into segmentSizes.
  /// </summary>
  private void FlushNumber(ArrayList sections, ArrayList sizes, StringBuilder builder)
  {
    CellValueFormatter formatter = new CellValueFormatter(this.context, builder.ToString());
    builder.Length = 0;
    sections.Add((object) formatter);
    int[] lengths = formatter.SegmentLengths();
    for (int index = 0; index < lengths.Length; ++index)
    {
      int num = lengths[index];
      sizes.Add((object) num);
    }
  }

  /// <summary>
  /// Drops double quotes but keeps their contents, and drops a backslash but keeps the next
  /// character, because index steps over it. For "ab"\c the quotes go first, giving ab\c, then the
  /// backslash, giving abc. The builder is left empty.
  /// </summary>
  private string Unquote(StringBuilder builder)
  {
    int index = 0;
    while (index < builder.Length)
    {
      char current = builder[index];
      if (current == '"')
      {
        builder.Remove(index, 1);
        while (index < builder.Length && builder[index] != '"')
          ++index;
        if (index < builder.Length)
          builder.Remove(index, 1);
      }
      else if (current == '\\')
      {
        builder.Remove(index, 1);
        ++index;
      }
      else
        ++index;
    }
    string str = builder.ToString();
    builder.Length = 0;
    return str;
  }

  /// <summary>
  /// True only when an elapsed-time bracket such as [h] was parsed.
  /// </summary>
  public override bool IsAnnotated() => this.hasElapsedTime;

  public override bool HasDateTimeFields() => this.hasDateTimeFields;

  public override CellDataKind GetValueKind() => CellDataKind.Text;

  public override void UpdateSettings(FormatSettings settings)
  {
    // Settings reach each child built during Parse.
    foreach (ChildNode child in this.children)
      child.ApplySettings(settings);
  }
}
