/*
 * Turns a date/time format pattern into an ordered list of converter nodes, then renders a date by
 * joining what each node produces. The parse override first rewrites the pattern through gdn, then
 * scans it, collecting runs of date letters or number/fill characters in one buffer and closing
 * that run whenever an AM/PM marker, fraction-of-second, bracketed elapsed field or five-M token
 * adds its own node. Parsing also records a rounding amount, the widths reported by number parts,
 * and whether date parts exist. The render override reads all of that state and only uses the
 * nodes when the base conversion returns Unformatted.
 */
using System;
using System.Collections;
using System.Text;

internal class TextFormatter : DateConverter
{
  /// <summary>
  /// Parts in pattern order; the render loop and the visitor walk them front to back.
  /// </summary>
  private Converter2[] nodes;
  /// <summary>
  /// Widths gathered from every NumberFormatter part, in order; stays null when the pattern has no
  /// number part.
  /// </summary>
  private int[] lineStarts;
  /// <summary>
  /// Milliseconds added before rendering: 500, 50 and 5 are half of a second, a tenth and a
  /// hundredth; three or more fraction digits give 0.
  /// </summary>
  private int roundingMs;
  private bool escaped;
  private bool hasDateParts;
  /// <summary>
  /// DateTime.MaxValue minus roundingMs, the last date that can take the rounding shift without
  /// passing DateTime.MaxValue.
  /// </summary>
  private DateTime maxDate;

  internal TextFormatter(FormatContext context, string format) : base(context, format)
  {
  }

  internal override int[] LineStarts()
  {
    return lineStarts;
  }

  /// <summary>
  /// Only builds text from the nodes when the base result is Unformatted; any other base result is
  /// returned unchanged.
  /// </summary>
  internal override ConversionResult __n5feceb66ffc86f38d952786c(CellWriter writer, DateTime date, double value, bool adjust)
  {
    // Rounding applies only when the caller asks for it, rounding is non-zero and the
    // parameterless override reports date parts.
    if (adjust && roundingMs != 0 && __n5feceb66ffc86f38d952786c())
    {
      // Adding roundingMs past maxDate would exceed DateTime.MaxValue and throw, so such dates go
      // straight to the base with adjust kept.
      if (date.CompareTo(maxDate) > 0)
      {
        ConversionResult overflow = base.__n5feceb66ffc86f38d952786c(writer, date, value, adjust);
        if (overflow.aeuj() == ValueKind3.Unformatted)
        {
          overflow.aeuh(writer.anlo());
        }

        return overflow;
      }

      // For example, with ".00" roundingMs is 5, so 12:00:00.996 becomes 12:00:01.001 before the
      // parts render it.
      date = date.AddMilliseconds(roundingMs);
    }

    ConversionResult result = base.__n5feceb66ffc86f38d952786c(writer, date, value, false);
    if (result.aeuj() != ValueKind3.Unformatted)
    {
      return result;
    }

    if (lineStarts != null)
    {
      // The number-part widths are attached to the result before the text is built.
      result.aeuh(lineStarts);
    }

    StringBuilder text = new StringBuilder();
    int position = 0;
    for (int index = 0; index < nodes.Length; ++index)
    {
      ValueKind3 kind = nodes[index].__nf5ca38f748a1d6eaf726b8a4();
      if (kind == ValueKind3.Number)
      {
        // Number parts are formatted with 0.0 as a Double, not with value, and the four-argument
        // overload appends to text and returns the next position.
        position = __n5feceb66ffc86f38d952786c(result, ((NumberFormatter) (object) nodes[index]).__n5feceb66ffc86f38d952786c(writer, TypeCode.Double, 0.0), text, position);
      }
      else
      {
        // Every other part gets the already shifted date with adjust false, and its aeuk() text is
        // appended.
        ConversionResult part = ((DateConverter) (object) nodes[index]).__n5feceb66ffc86f38d952786c(writer, date, value, false);
        text.Append(part.aeuk());
      }
    }

    result.aeuh(ValueKind3.Date, text.ToString());
    return result;
  }

  protected override void __n5feceb66ffc86f38d952786c(char[] pattern, int start, int end)
  {
    escaped = false;
    hasDateParts = false;
    // State is reset on each parse; roundingMs starts at the whole-second value.
    roundingMs = 500;
    bool inDate = false;
    bool inNumber = false;
    ArrayList parts = new ArrayList(3);
    ArrayList starts = new ArrayList(3);
    StringBuilder buffer = new StringBuilder(end - start);
    // The scan below works on the copy gdn writes into buffer, so the indices are reset to cover
    // that copy.
    this.gdn(pattern, start, end, buffer);
    pattern = buffer.ToString().ToCharArray();
    buffer.Length = 0;
    start = 0;
    end = pattern.Length;
    while (start < end)
    {
      char current = pattern[start];
      switch (current)
      {
        case 'G':
        case 'H':
        case 'd':
        case 'g':
        case 'h':
        case 'm':
        case 's':
        case 'y':
        {
          // A date letter closes any pending number run first, so date and number characters never
          // share one part.
          if (inNumber)
          {
            FlushNumber(parts, starts, buffer);
            inNumber = false;
          }

          inDate = true;
          buffer.Append(pattern[start]);
          start++;
          break;
        }

        case '*':
        // Fill and padding markers consume the marker and the character after it, if any, so the
        // two stay together in the number buffer.
        case '_':
        {
          if (inDate)
          {
            parts.Add(buffer.ToString());
            buffer.Length = 0;
            inDate = false;
          }

          inNumber = true;
          buffer.Append(pattern[start]);
          start++;
          if (start < end)
          {
            buffer.Append(pattern[start]);
            start++;
          }
          break;
        }

        case 'M':
        {
          int monthStart = start;
          start++;
          while (start < end && pattern[start] == 'M')
          {
            start++;
          }

          // Exactly five Ms becomes a BreakNode; any other run length stays date text, for example
          // "MMM" appends three Ms.
          if (start - monthStart == 5)
          {
            AddNode(parts, starts, buffer, inDate, inNumber, new BreakNode(this.ConverterOptions, null, null));
            inDate = false;
            inNumber = false;
          }
          else
          {
            if (inNumber)
            {
              FlushNumber(parts, starts, buffer);
              inNumber = false;
            }

            inDate = true;
            for (; monthStart < start; monthStart++)
            {
              buffer.Append('M');
            }
          }

          break;
        }

        case '.':
        {
          // A dot is a fraction field only right after 's' and before at least one '0'; "ss.00"
          // gives a HeadingNode with 2 digits and roundingMs 5.
          if (start > 0 && pattern[start - 1] == 's')
          {
            start++;
            int fractionStart = start;
            while (start < end && pattern[start] == '0')
            {
              start++;
            }

            if (start > fractionStart)
            {
              int digits = start - fractionStart;
              AddNode(parts, starts, buffer, inDate, inNumber, new HeadingNode(this.ConverterOptions, null, null, digits));
              inDate = false;
              inNumber = false;
              switch (digits)
              {
                case 1:
                  // Math.Min keeps the finest rounding when a pattern has several fraction fields.
                  roundingMs = Math.Min(50, roundingMs);
                  break;
                case 2:
                  roundingMs = Math.Min(5, roundingMs);
                  break;
                default:
                  roundingMs = 0;
                  break;
              }
            }
            else
            {
              // The dot was already stepped over above, so only the character is kept as text.
              buffer.Append('.');
            }
          }
          else
          {
            buffer.Append('.');
            start++;
          }

          break;
        }

        case 'A':
        case 'a':
        {
          // Needs two characters after the letter; the forms are "a/p", "am/pm" and a run of three
          // or more A/a letters.
          if (start + 2 < pattern.Length)
          {
            char next = pattern[start + 1];
            if (next == '/')
            {
              if (pattern[start + 2] == 'p' || pattern[start + 2] == 'P')
              {
                AddNode(parts, starts, buffer, inDate, inNumber, new ExternalLinkNode(this.ConverterOptions, null, null, new String(pattern, start, 1), new String(pattern, start + 2, 1)));
                inDate = false;
                inNumber = false;
                start += 3;
                // Sets flag 128, which the literal conversion after the scan reads.
                __n5feceb66ffc86f38d952786c((short) 128, true);
                continue;
              }
            }
            else if (next == 'M' || next == 'm')
            {
              // Index start + 2 is known to be in range from the outer check; start + 4 is checked
              // before reaching it.
              if (pattern[start + 2] == '/' && start + 4 < pattern.Length
                && (pattern[start + 3] == 'p' || pattern[start + 3] == 'P')
                && (pattern[start + 4] == 'm' || pattern[start + 4] == 'M'))
              {
                AddNode(parts, starts, buffer, inDate, inNumber, new ExternalLinkNode(this.ConverterOptions, null, null, new String(pattern, start, 2), new String(pattern, start + 3, 2)));
                inDate = false;
                inNumber = false;
                __n5feceb66ffc86f38d952786c((short) 128, true);
                start += 5;
                continue;
              }
            }
            else if (next == 'A' || next == 'a')
            {
              int nameEnd = start + 2;
              while (nameEnd < pattern.Length && (pattern[nameEnd] == 'A' || pattern[nameEnd] == 'a'))
              {
                nameEnd++;
              }

              if (nameEnd - start > 2)
              {
                // The flag is true when the run has more than three letters, for example "aaaa".
                AddNode(parts, starts, buffer, inDate, inNumber, new LocalizedTextExporter(this.ConverterOptions, null, null, nameEnd - start > 3));
                inDate = false;
                inNumber = false;
                start = nameEnd;
                continue;
              }
            }
          }

          // Any A/a that matched no marker form is left to gda, which returns the next index to
          // scan.
          start = gda(pattern, start, pattern.Length, buffer);
          break;
        }

        case '[':
        {
          // 0, 1 and 2 stand for bracketed hours, minutes and seconds.
          int elapsedKind = -1;
          if (start + 1 < end)
          {
            switch (pattern[start + 1])
            {
              case 'H':
              case 'h':
                elapsedKind = 0;
                break;
              case 'M':
              case 'm':
                elapsedKind = 1;
                break;
              case 'S':
              case 's':
                elapsedKind = 2;
                break;
            }
          }

          if (elapsedKind > -1)
          {
            escaped = true;
            start += 2;
            int countStart = start;
            while (start < end && pattern[start] != ']')
            {
              start++;
            }

            start++;
            // The count covers the letters inside the brackets: "[hh]" gives 2; with no closing
            // ']' it runs to one past the end.
            AddNode(parts, starts, buffer, inDate, inNumber, new OffsetFormatter(this.ConverterOptions, null, null, elapsedKind, start - countStart));
            inDate = false;
            inNumber = false;
          }
          else
          {
            // Brackets that do not open an elapsed field are handled by aeux, which returns the
            // next index.
            start = this.ConverterOptions.aeux(pattern, start, end, buffer, false);
          }

          break;
        }

        case '\u4E0A':
        {
          // Requires four characters after the first one so all four indexed checks stay in range.
          if (start + 4 < pattern.Length
            && pattern[start + 1] == MarkerTable.lzw[1]
            && pattern[start + 2] == '/'
            && pattern[start + 3] == MarkerTable.lzx[0]
            && pattern[start + 4] == MarkerTable.lzx[1])
          {
            AddNode(parts, starts, buffer, inDate, inNumber, new ExternalLinkNode(this.ConverterOptions, null, null, new String(pattern, start, 2), new String(pattern, start + 3, 2)));
            inDate = false;
            inNumber = false;
            __n5feceb66ffc86f38d952786c((short) 128, true);
            start += 5;
          }
          else
          {
            buffer.Append(pattern[start]);
            start++;
          }

          break;
        }

        default:
        {
          start = gda(pattern, start, end, buffer);
          break;
        }
      }
    }

    // A trailing date run becomes a string part, a number run a NumberFormatter; leftover literal
    // text goes, unescaped, to the last node through gds, or stays a string part if no node
    // exists.
    if (inDate)
    {
      parts.Add(buffer.ToString());
    }
    else if (inNumber)
    {
      FlushNumber(parts, starts, buffer);
      inNumber = false;
    }
    else if (buffer.Length > 0)
    {
      if (parts.Count > 0)
      {
        ((FormatterBase)parts[parts.Count - 1]).gds(Unescape(buffer));
      }
      else
      {
        parts.Add(buffer.ToString());
      }
    }

    if (parts.Count > 0)
    {
      nodes = new Converter2[parts.Count];
      for (int index = 0; index < nodes.Length; index++)
      {
        // String parts become LinkNodes; when CharComparer returns true, the literal is rebuilt
        // from the changed array, in a direction that depends on flag 128.
        if (parts[index] is String)
        {
          string literal = (string)parts[index];
          char[] chars = literal.ToCharArray();
          if (__n5feceb66ffc86f38d952786c((short) 128))
          {
            if (CharComparer.__n5feceb66ffc86f38d952786c(chars, 0, chars.Length, 'H', 'h'))
            {
              literal = new String(chars);
            }
          }
          else if (CharComparer.__n5feceb66ffc86f38d952786c(chars, 0, chars.Length, 'h', 'H'))
          {
            literal = new String(chars);
          }

          nodes[index] = new LinkNode(this.ConverterOptions, literal, false);
          // Any string part counts as a date part.
          hasDateParts = true;
        }
        else
        {
          nodes[index] = (Converter2)parts[index];
          if (!hasDateParts && nodes[index].__nf5ca38f748a1d6eaf726b8a4() == ValueKind3.Date)
          {
            // Otherwise the first Date-kind node decides hasDateParts through its own check.
            hasDateParts = ((DateConverter) (object) nodes[index]).__n5feceb66ffc86f38d952786c();
          }
        }
      }
    }

    if (starts.Count > 0)
    {
      lineStarts = new int[starts.Count];
      for (int index = 0; index < lineStarts.Length; index++)
      {
        lineStarts[index] = (int)starts[index];
      }
    }

    // With no rounding, maxDate is left unset, and the render override never reads it in that
    // case.
    if (roundingMs > 0)
    {
      DateTime latest = DateTime.MaxValue;
      maxDate = latest.AddMilliseconds((double) -roundingMs);
    }
  }

  /// <summary>
  /// Closes the caller's pending run before appending node; the caller must reset its inDate and
  /// inNumber flags itself.
  /// </summary>
  private void AddNode(ArrayList parts, ArrayList starts, StringBuilder buffer, bool inDate, bool inNumber, FormatterBase node)
  {
    if (inDate)
    {
      parts.Add(buffer.ToString());
      buffer.Length = 0;
    }
    else if (inNumber)
    {
      FlushNumber(parts, starts, buffer);
    }
    else if (buffer.Length > 0)
    {
      // Plain literal text in front of the node is unescaped and handed to the node instead of
      // becoming its own part.
      node.__n5feceb66ffc86f38d952786c(Unescape(buffer));
    }

    parts.Add(node);
  }

  /// <summary>
  /// Clears the shared buffer and adds the new part's widths to starts, which later become
  /// lineStarts.
  /// </summary>
  private void FlushNumber(ArrayList parts, ArrayList starts, StringBuilder buffer)
  {
    string text = buffer.ToString();
    NumberFormatter number = new NumberFormatter(this.ConverterOptions, text);
    buffer.Length = 0;
    parts.Add(number);
    int[] widths = number.Widths();
    for (int index = 0; index < widths.Length; ++index)
    {
      int width = widths[index];
      starts.Add(width);
    }
  }

  /// <summary>
  /// Drops quote pairs but keeps their contents, and drops each backslash while stepping over the
  /// character after it; for example "ab"\c becomes abc.
  /// </summary>
  private string Unescape(StringBuilder text)
  {
    int index = 0;
    while (index < text.Length)
    {
      char current = text[index];
      if (current == '"')
      {
        text.Remove(index, 1);
        while (index < text.Length && text[index] != '"')
        {
          index++;
        }

        // An unclosed quote only loses its opening mark.
        if (index < text.Length)
        {
          text.Remove(index, 1);
        }
      }
      else
      {
        if (current == '\\')
        {
          text.Remove(index, 1);
        }

        index++;
      }
    }

    string result = text.ToString();
    // The builder is emptied so the caller's shared buffer starts the next run empty.
    text.Length = 0;

    return result;
  }

  public override bool IsEscaped()
  {
    // True once the pattern contained a bracketed elapsed field.
    return escaped;
  }

  public override bool __n5feceb66ffc86f38d952786c()
  {
    return hasDateParts;
  }

  /// <summary>
  /// The formatter as a whole always reports the Date kind, whatever kinds its parts have.
  /// </summary>
  public override ValueKind3 __n4e07408562bedb8b60ce05c1()
  {
    return ValueKind3.Date;
  }

  public override void __n5feceb66ffc86f38d952786c(FormatVisitor visitor)
  {
    // Hands the visitor to each part in pattern order.
    Converter2[] items = nodes;
    int index = 0;
    for (; index < items.Length; index++)
    {
      Converter2 item = items[index];
      item.__n6f4b6612125fb3a0daecd279(visitor);
    }

  }
}
