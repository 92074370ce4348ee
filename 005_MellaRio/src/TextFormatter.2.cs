/*
 * Renders a date as text by splitting a format string into fragments and joining each fragment's
 * output in order. Parse runs first and fills the shared state that Evaluate reads: fragments,
 * pieceWidths, roundingMs, roundingLimit and the elapsed and date-pattern flags. It preprocesses
 * the format, then scans it into plain date/time pattern runs, number runs and special elements.
 * Evaluate may move the date forward by a rounding amount, lets the base class decide whether the
 * result is composite, and then builds the text while passing a running offset through the number
 * fragments.
 */
using System;
using System.Text;
using System.Collections;

internal class TextFormatter : DateTimeFormatter {
  internal TextFormatter(FormatContext context, string format)
    : base(context, format) {
  }

  /// <summary>
  /// Holds the widths collected from every number run, in format order; null when the format has no
  /// '*' or '_' run.
  /// </summary>
  internal override int[] PieceWidths {
    get {
      return pieceWidths;
    }
  }

  internal override FormatResult Evaluate(DateInfo info, DateTime value, double number, bool round) {
    // Rounding adds half of the smallest unit shown: 500 ms for whole seconds, 50 for "s.0", 5 for
    // "s.00", and nothing for three or more fraction digits.
    if (round && roundingMs != 0 && HasDateTimePattern) {
      // Past roundingLimit, adding roundingMs would go beyond DateTime.MaxValue, which makes
      // AddMilliseconds throw. The base class evaluates with rounding instead, and a composite
      // result is replaced by the overflow text.
      if (value.CompareTo(roundingLimit) > 0) {
        FormatResult overflow = base.Evaluate(info, value, number, round);
        if (overflow.GetKind() == CellValueKind.Composite) {
          overflow.Assign(info.GetOverflowText());
        }
        return overflow;
      }
      value = value.AddMilliseconds((double)roundingMs);
    }

    FormatResult result = base.Evaluate(info, value, number, false);
    // Only a composite result is rebuilt from the fragments; any other kind is returned as the
    // base produced it.
    if (result.GetKind() != CellValueKind.Composite) {
      return result;
    }
    if (pieceWidths != null) {
      result.Assign(pieceWidths);
    }

    StringBuilder text = new StringBuilder();
    int offset = 0;
    for (int i = 0; i < fragments.Length; i++) {
      // Number fragments come from FlushNumber and are evaluated with 0. AppendNumber gets the
      // current offset and returns the next one, so the widths in pieceWidths line up across
      // several number runs.
      if (fragments[i].GetKind() == CellValueKind.Number) {
        offset = AppendNumber(result, ((CompositeFormat)fragments[i]).Evaluate(info, TypeCode.Double, 0d), text, offset);
      } else {
        FormatResult part = ((DateTimeFormatter)fragments[i]).Evaluate(info, value, number, false);
        text.Append(part.GetText());
      }
    }
    result.Assign(CellValueKind.Text, text.ToString());
    return result;
  }

  protected override void Parse(char[] format, int pos, int end) {
    // Every flag and the rounding amount are reset because Parse rebuilds all state from the
    // format it is given.
    hasElapsed = false;
    hasDateTimePattern = false;
    roundingMs = 500;
    bool inPattern = false;
    bool inNumber = false;
    ArrayList items = new ArrayList(3);
    ArrayList positions = new ArrayList(3);
    StringBuilder text = new StringBuilder(end - pos);
    // Scanning then works on the preprocessed copy, so pos, end and every look-back such as
    // format[pos - 1] refer to that copy.
    Preprocess(format, pos, end, text);
    format = text.ToString().ToCharArray();
    text.Length = 0;
    pos = 0;
    end = format.Length;

    while (pos < end) {
      char ch = format[pos];
      switch (ch) {
        case 'd':
        case 'g':
        case 'h':
        case 'm':
        case 's':
        case 'y':
        case 'G':
        case 'H': {
          // Pending literal text is not flushed here, so literals between date letters join the
          // same pattern string given to PatternFormatter.
          if (inNumber) {
            FlushNumber(items, positions, text);
            inNumber = false;
          }
          inPattern = true;
          text.Append(format[pos]);
          pos++;
          break;
        }
        case 'M': {
          int first = pos;
          pos++;
          while (pos < end && format[pos] == 'M') {
            pos++;
          }
          // Exactly five M's become a MonthNamePart. Any other run, such as "MM" or "MMMM", stays
          // in the pattern text.
          if (pos - first == 5) {
            AddElement(items, positions, text, inPattern, inNumber, new MonthNamePart(TemplateHelper, null, null));
            inPattern = false;
            inNumber = false;
          } else {
            if (inNumber) {
              FlushNumber(items, positions, text);
              inNumber = false;
            }
            inPattern = true;
            for (; first < pos; first++) {
              text.Append('M');
            }
          }
          break;
        }
        case '[': {
          // Unit 0, 1 or 2 stands for hours, minutes or seconds. Any other bracket goes to
          // TemplateHelper.ParseBracket.
          int unit = -1;
          if (pos + 1 < end) {
            switch (format[pos + 1]) {
              case 'h':
              case 'H':
                unit = 0;
                break;
              case 'm':
              case 'M':
                unit = 1;
                break;
              case 's':
              case 'S':
                unit = 2;
                break;
            }
          }
          if (unit <= -1) {
            pos = TemplateHelper.ParseBracket(format, pos, end, text, false);
          } else {
            hasElapsed = true;
            // The bracket and the unit letter are skipped, so pos - start counts the unit letters.
            // For "[hh]", start is 2, the closing ']' is at 3, pos ends at 4, and the width is 2.
            pos += 2;
            int start = pos;
            while (pos < end && format[pos] != ']') {
              pos++;
            }
            pos++;
            AddElement(items, positions, text, inPattern, inNumber, new OffsetFormatter(TemplateHelper, null, null, unit, pos - start));
            inPattern = false;
            inNumber = false;
          }
          break;
        }
        case '*':
        case '_': {
          // Pattern text is flushed, but pending literal text stays in the buffer and becomes the
          // start of the number run's format string.
          if (inPattern) {
            items.Add(text.ToString());
            text.Length = 0;
            inPattern = false;
          }
          inNumber = true;
          text.Append(format[pos]);
          pos++;
          // '*' and '_' consume the following character as well; a trailing '*' or '_' with
          // nothing after it takes only the marker.
          if (pos < end) {
            text.Append(format[pos]);
            pos++;
          }
          break;
        }
        case '.': {
          // A dot counts as a fraction separator only right after 's'. Its zeros give the digit
          // count, as in "ss.000" giving 3.
          if (pos > 0 && format[pos - 1] == 's') {
            pos++;
            int digitsStart = pos;
            while (pos < end && format[pos] == '0') {
              pos++;
            }
            // A dot after 's' with no zeros stays literal. pos has already moved past it.
            if (pos <= digitsStart) {
              text.Append('.');
            } else {
              AddElement(items, positions, text, inPattern, inNumber, new IndentToken(TemplateHelper, null, null, pos - digitsStart));
              inPattern = false;
              inNumber = false;
              switch (pos - digitsStart) {
                case 1:
                  // Math.Min keeps the smallest rounding amount when several fraction parts
                  // appear.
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
          } else {
            text.Append('.');
            pos++;
          }
          break;
        }
        case 'a':
        case 'A': {
          bool handled = false;
          if (pos + 2 < format.Length) {
            char next = format[pos + 1];
            if (next == '/') {
              if (format[pos + 2] == 'p' || format[pos + 2] == 'P') {
                // "a/p" uses one-character markers. SetFlag 128 records that a 12-hour marker
                // exists, and the fragment pass later uses it.
                AddElement(items, positions, text, inPattern, inNumber, new AmPmPart(TemplateHelper, null, null, new string(format, pos, 1), new string(format, pos + 2, 1)));
                inPattern = false;
                inNumber = false;
                pos += 3;
                SetFlag((short)128, true);
                handled = true;
              }
            } else if (next == 'M' || next == 'm') {
              // "AM/PM" (any case) needs five characters, so pos + 4 must also be in range.
              if (format[pos + 2] == '/' && pos + 4 < format.Length
                  && (format[pos + 3] == 'p' || format[pos + 3] == 'P')
                  && (format[pos + 4] == 'm' || format[pos + 4] == 'M')) {
                AddElement(items, positions, text, inPattern, inNumber, new AmPmPart(TemplateHelper, null, null, new string(format, pos, 2), new string(format, pos + 3, 2)));
                inPattern = false;
                inNumber = false;
                SetFlag((short)128, true);
                pos += 5;
                handled = true;
              }
            } else if (next == 'a' || next == 'A') {
              int stop = pos + 2;
              while (stop < format.Length && (format[stop] == 'A' || format[stop] == 'a')) {
                stop++;
              }
              // Three or more a's make a DateSuffixFormatter. Its flag is true for four or more:
              // "aaaa" gives true and "aaa" gives false.
              if (stop - pos > 2) {
                AddElement(items, positions, text, inPattern, inNumber, new DateSuffixFormatter(TemplateHelper, null, null, stop - pos > 3));
                inPattern = false;
                inNumber = false;
                pos = stop;
                handled = true;
              }
            }
          }
          if (!handled) {
            pos = AppendLiteral(format, pos, format.Length, text);
          }
          break;
        }
        case '\u4E0A': {
          // The marker is matched as two characters, '/', two characters, checked against
          // CharTables.AmMarker[1] and the PmMarker pair. Otherwise the character is kept as
          // literal text.
          if (pos + 4 < format.Length
              && format[pos + 1] == CharTables.AmMarker[1]
              && format[pos + 2] == '/'
              && format[pos + 3] == CharTables.PmMarker[0]
              && format[pos + 4] == CharTables.PmMarker[1]) {
            AddElement(items, positions, text, inPattern, inNumber, new AmPmPart(TemplateHelper, null, null, new string(format, pos, 2), new string(format, pos + 3, 2)));
            inPattern = false;
            inNumber = false;
            SetFlag((short)128, true);
            pos += 5;
          } else {
            text.Append(format[pos]);
            pos++;
          }
          break;
        }
        default: {
          pos = AppendLiteral(format, pos, end, text);
          break;
        }
      }
    }

    // Leftover text is closed the same way AddElement closes it. A trailing literal becomes a
    // plain pattern item when nothing came before it, and otherwise becomes the suffix of the last
    // element.
    if (inPattern) {
      items.Add(text.ToString());
    } else if (inNumber) {
      FlushNumber(items, positions, text);
      inNumber = false;
    } else if (text.Length > 0) {
      if (items.Count <= 0) {
        items.Add(text.ToString());
      } else {
        ((FormatElement)items[items.Count - 1]).SetSuffix(Unquote(text));
      }
    }

    if (items.Count > 0) {
      fragments = new Fragment[items.Count];
      for (int r = 0; r < fragments.Length; r++) {
        string pattern = items[r] as string;
        if (pattern != null) {
          char[] chars = pattern.ToCharArray();
          bool replaced;
          // When an AM/PM marker was found, hour letters become 'h'; otherwise they become 'H'. A
          // new string is built only when Replace reports a change.
          if (HasFlag((short)128)) {
            replaced = AsciiMatcher.Replace(chars, 0, chars.Length, 'H', 'h');
          } else {
            replaced = AsciiMatcher.Replace(chars, 0, chars.Length, 'h', 'H');
          }
          if (replaced) {
            pattern = new string(chars);
          }
          fragments[r] = new PatternFormatter(TemplateHelper, pattern, false);
          hasDateTimePattern = true;
        } else {
          fragments[r] = (Fragment)items[r];
          // Text-kind elements pass on their own HasDateTimePattern, so a nested date part still
          // enables rounding in Evaluate.
          if (!hasDateTimePattern && fragments[r].GetKind() == CellValueKind.Text) {
            hasDateTimePattern = ((DateTimeFormatter)fragments[r]).HasDateTimePattern;
          }
        }
      }
    }

    if (positions.Count > 0) {
      pieceWidths = new int[positions.Count];
      for (int w = 0; w < pieceWidths.Length; w++) {
        pieceWidths[w] = (int)positions[w];
      }
    }

    if (roundingMs > 0) {
      // roundingLimit is the latest value that can take roundingMs without overflowing.
      roundingLimit = DateTime.MaxValue.AddMilliseconds((double)(-roundingMs));
    }
  }

  /// <summary>
  /// Before an element is added, pending text is closed: a pattern run as a string item, a number
  /// run as a CompositeFormat, or plain literals as the element's unquoted prefix.
  /// </summary>
  private void AddElement(ArrayList items, ArrayList positions, StringBuilder text, bool inPattern, bool inNumber, FormatElement element) {
    if (inPattern) {
      items.Add(text.ToString());
      text.Length = 0;
    } else if (inNumber) {
      FlushNumber(items, positions, text);
    } else if (text.Length > 0) {
      element.SetPrefix(Unquote(text));
    }
    items.Add(element);
  }

  private void FlushNumber(ArrayList items, ArrayList positions, StringBuilder text) {
    // Each number run's positions are appended to the shared list, which becomes pieceWidths.
    CompositeFormat composite = new CompositeFormat(TemplateHelper, text.ToString());
    text.Length = 0;
    items.Add(composite);
    int[] widths = composite.Positions;
    for (int i = 0; i < widths.Length; i++) {
      positions.Add(widths[i]);
    }
  }

  /// <summary>
  /// Removes each pair of double quotes but keeps the text between them, and drops each backslash
  /// while keeping the character after it. For "ab"\x the result is abx. The builder is emptied
  /// afterwards, so the caller's buffer is ready for new text.
  /// </summary>
  private string Unquote(StringBuilder text) {
    for (int i = 0; i < text.Length; i++) {
      char ch = text[i];
      if (ch == '"') {
        text.Remove(i, 1);
        while (i < text.Length && text[i] != '"') {
          i++;
        }
        if (i < text.Length) {
          text.Remove(i, 1);
          i--;
        }
      } else if (ch == '\\') {
        text.Remove(i, 1);
      }
    }
    string result = text.ToString();
    text.Length = 0;
    return result;
  }

  /// <summary>
  /// True once an elapsed-time bracket such as [h], [mm] or [ss] has been parsed.
  /// </summary>
  public override bool HasBreak {
    get {
      return hasElapsed;
    }
  }

  public override bool HasDateTimePattern {
    get {
      return hasDateTimePattern;
    }
  }

  public override CellValueKind ValueKind {
    get {
      return CellValueKind.Text;
    }
  }

  /// <summary>
  /// Visits the fragments in the same order that Evaluate renders them.
  /// </summary>
  public override void AcceptChildren(Visitor visitor) {
    Fragment[] parts = fragments;
    for (int i = 0; i < parts.Length; i++) {
      parts[i].Accept(visitor);
    }
  }
}
