/*
 * Splits a date/time format string into an ordered list of branches, then formats a value by
 * running those branches in turn. Parse normalizes the pattern and scans it once. Runs of date
 * letters become plain strings. Special tokens become marker objects: fractional seconds, AM/PM
 * pairs, runs of A, five M's, bracketed elapsed units, and fill characters after '*' or '_'.
 * Literal text is attached to these markers as a prefix or suffix. Parse also records fill segment
 * lengths as offsets and a rounding step for the finest unit shown. Write adds that step, lets the
 * base class produce a writer and, when that writer is deferred, rebuilds its text from each
 * branch.
 */
using System;
using System.Collections;
using System.Text;

#pragma warning disable 0169, 0219, 1591

internal partial class MarkupSplitter : DateNode
{
    internal MarkupSplitter(FormatContext2 context, string format)
      : base(context, format)
    {
    }

    /// <summary>
    /// Returns the segment lengths gathered from fill text during Parse; it stays null when the
    /// pattern had no fill text.
    /// </summary>
    internal override int[] Offsets()
    {
      return this.offsets;
    }

    internal override CellWriter Write(CellContext context, DateTime value, double number, bool round)
    {
      // Rounding happens only when it is requested, Parse left a nonzero step, and some branch
      // shows date or time text. Values above roundingLimit skip the addition because
      // DateTime.AddMilliseconds throws past DateTime.MaxValue; for those values the base writer
      // is called with round still set.
      if (round && this.roundingMs != 0 && this.IsMixed())
      {
        if (value.CompareTo(this.roundingLimit) > 0)
        {
          CellWriter rounded = base.Write(context, value, number, round);
          if (rounded.Kind() == SlotKind2.Deferred)
            rounded.Apply(context.Settings());
          return rounded;
        }
        // Example: with "ss.0" the step is 50 ms, so 12.96 s becomes 13.01 s before formatting,
        // and every later pass sees the moved value.
        value = value.AddMilliseconds((double) this.roundingMs);
      }
      // From here on the base call is made with round off, so the step is applied only once.
      CellWriter result = base.Write(context, value, number, false);
      // Only a deferred writer has its text rebuilt from the branches below; any other kind is
      // returned as the base produced it.
      if (result.Kind() != SlotKind2.Deferred)
        return result;
      if (this.offsets != null)
        result.Apply(this.offsets);
      StringBuilder stringBuilder = new StringBuilder();
      int position = 0;
      int index = 0;
      // Branches are visited in pattern order, so the built text keeps the layout of the format
      // string. Text branches are formatted with 0.0 and merged through AppendParts, whose
      // returned position is passed to the next text branch. Every other branch is written as a
      // DateNode without rounding, since value already carries the step.
      while (index < this.branches.Length)
      {
        if (this.branches[index].Kind() == SlotKind2.Text)
        {
          position = this.AppendParts(result, ((RichTextWriter) this.branches[index]).Format(context, TypeCode.Double, (object) 0.0), stringBuilder, position);
        }
        else
        {
          CellWriter part = ((DateNode) this.branches[index]).Write(context, value, number, false);
          stringBuilder.Append(part.Text());
        }
        ++index;
      }
      // The joined text is stored in the writer under the Daytime kind.
      result.Apply(SlotKind2.Daytime, stringBuilder.ToString());
      return result;
    }

    protected override void Parse(char[] chars, int start, int end)
    {
      // Fields are reset first so that a repeated Parse starts clean. hasDateText marks buffered
      // date letters, plus any literals read among them, and hasFillText marks buffered fill text.
      // At most one of them is true at a time, because each case below closes the other before
      // switching.
      this.isNested = false;
      this.isMixed = false;
      // 500 ms is half a second, the step used when no fraction digits are shown.
      this.roundingMs = 500;
      bool hasDateText = false;
      bool hasFillText = false;
      ArrayList parts = new ArrayList(3);
      ArrayList lengths = new ArrayList(3);
      StringBuilder buffer = new StringBuilder(end - start);
      this.Normalize(chars, start, end, buffer);
      // Scanning runs on the normalized copy, so start and end are reset to cover it.
      chars = buffer.ToString().ToCharArray();
      buffer.Length = 0;
      start = 0;
      end = chars.Length;
      while (start < end)
      {
        char ch = chars[start];
        switch (ch)
        {
          case '*':
          case '_':
            // Pending date letters are closed as their own string part before fill text begins.
            if (hasDateText)
            {
              parts.Add((object) buffer.ToString());
              buffer.Length = 0;
              hasDateText = false;
            }
            hasFillText = true;
            // Both the marker and the character after it, when there is one, are consumed.
            buffer.Append(chars[start]);
            ++start;
            if (start < end)
            {
              buffer.Append(chars[start]);
              ++start;
            }
            break;
          case '.':
          {
            // A dot counts as a fraction only right after 's' and before at least one '0';
            // otherwise it is kept as literal text. For "ss.00" the two zeros give a CountMarker
            // of 2 digits and a step of 5 ms, half a hundredth.
            if (start <= 0 || chars[start - 1] != 's')
            {
              buffer.Append('.');
              ++start;
              break;
            }
            ++start;
            int fractionStart = start;
            while (start < end && chars[start] == '0')
              ++start;
            if (start <= fractionStart)
            {
              // The dot is already consumed at this point, so only '.' is buffered and scanning
              // continues after it.
              buffer.Append('.');
              break;
            }
            this.AddPart(parts, lengths, buffer, hasDateText, hasFillText, (FormatterBase) new CountMarker(this.EngineHost, (string) null, (string) null, start - fractionStart));
            hasDateText = false;
            hasFillText = false;
            // Math.Min keeps the finest step if several fractions appear; three or more digits
            // drop the step to 0.
            switch (start - fractionStart)
            {
              case 1:
                this.roundingMs = Math.Min(50, this.roundingMs);
                break;
              case 2:
                this.roundingMs = Math.Min(5, this.roundingMs);
                break;
              default:
                this.roundingMs = 0;
                break;
            }
            break;
          }
          case 'A':
          case 'a':
          {
            // Every form here needs at least three characters from start. "A/P" and "AM/PM", with
            // letters in either case, become a SpanMarker holding the two halves and set flag 128.
            // Three or more A's become a TextFormatWriter whose flag is true only for four or
            // more. Anything else, such as "aa", is read as literal text.
            if (start + 2 < chars.Length)
            {
              char next = chars[start + 1];
              if (next == '/')
              {
                if (chars[start + 2] == 'p' || chars[start + 2] == 'P')
                {
                  this.AddPart(parts, lengths, buffer, hasDateText, hasFillText, (FormatterBase) new SpanMarker(this.EngineHost, (string) null, (string) null, new string(chars, start, 1), new string(chars, start + 2, 1)));
                  hasDateText = false;
                  hasFillText = false;
                  start += 3;
                  this.SetFlag((short) 128, true);
                  break;
                }
              }
              else if (next == 'M' || next == 'm')
              {
                if (chars[start + 2] == '/' && start + 4 < chars.Length && (chars[start + 3] == 'p' || chars[start + 3] == 'P') && (chars[start + 4] == 'm' || chars[start + 4] == 'M'))
                {
                  this.AddPart(parts, lengths, buffer, hasDateText, hasFillText, (FormatterBase) new SpanMarker(this.EngineHost, (string) null, (string) null, new string(chars, start, 2), new string(chars, start + 3, 2)));
                  hasDateText = false;
                  hasFillText = false;
                  this.SetFlag((short) 128, true);
                  start += 5;
                  break;
                }
              }
              else if (next == 'A' || next == 'a')
              {
                int stop = start + 2;
                while (stop < chars.Length && (chars[stop] == 'A' || chars[stop] == 'a'))
                  ++stop;
                if (stop - start > 2)
                {
                  this.AddPart(parts, lengths, buffer, hasDateText, hasFillText, (FormatterBase) new TextFormatWriter(this.EngineHost, (string) null, (string) null, stop - start > 3));
                  hasDateText = false;
                  hasFillText = false;
                  start = stop;
                  break;
                }
              }
            }
            start = this.ReadLiteral(chars, start, chars.Length, buffer);
            break;
          }
          case 'G':
          case 'H':
          case 'd':
          case 'g':
          case 'h':
          case 'm':
          case 's':
          case 'y':
            // Date letters collect in the buffer; pending fill text is flushed first so that it
            // keeps its own writer.
            if (hasFillText)
            {
              this.Flush(parts, lengths, buffer);
              hasFillText = false;
            }
            hasDateText = true;
            buffer.Append(chars[start]);
            ++start;
            break;
          case 'M':
          {
            // A run of exactly five M's becomes a ChangeMarker. Any other run length, such as
            // "MMM", is written back as date letters.
            int monthStart = start;
            ++start;
            while (start < end && chars[start] == 'M')
              ++start;
            if (start - monthStart == 5)
            {
              this.AddPart(parts, lengths, buffer, hasDateText, hasFillText, (FormatterBase) new ChangeMarker(this.EngineHost, (string) null, (string) null));
              hasDateText = false;
              hasFillText = false;
              break;
            }
            if (hasFillText)
            {
              this.Flush(parts, lengths, buffer);
              hasFillText = false;
            }
            hasDateText = true;
            for (; monthStart < start; ++monthStart)
              buffer.Append('M');
            break;
          }
          case '[':
          {
            // unit is 0, 1 or 2 for hours, minutes or seconds; any other bracket content is passed
            // to ReadBracket.
            int unit = -1;
            if (start + 1 < end)
            {
              switch (chars[start + 1])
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
            if (unit <= -1)
            {
              start = this.EngineHost.ReadBracket(chars, start, end, buffer, false);
              break;
            }
            this.isNested = true;
            start += 2;
            // The length passed on counts the unit letters. For "[hh]", start moves to the second
            // h, stops at ']' and steps past it, giving 2. An unclosed "[hh" also gives 2.
            int unitStart = start;
            while (start < end && chars[start] != ']')
              ++start;
            ++start;
            this.AddPart(parts, lengths, buffer, hasDateText, hasFillText, (FormatterBase) new OffsetFormatter(this.EngineHost, (string) null, (string) null, unit, start - unitStart));
            hasDateText = false;
            hasFillText = false;
            break;
          }
          case '\u4E0A':
            // This matches the two-character AM marker, '/', and the two-character PM marker. The
            // bound requires all five characters it uses.
            if (start + 4 < chars.Length && chars[start + 1] == BlankValue.AmMarker[1] && chars[start + 2] == '/' && chars[start + 3] == BlankValue.PmMarker[0] && chars[start + 4] == BlankValue.PmMarker[1])
            {
              this.AddPart(parts, lengths, buffer, hasDateText, hasFillText, (FormatterBase) new SpanMarker(this.EngineHost, (string) null, (string) null, new string(chars, start, 2), new string(chars, start + 3, 2)));
              hasDateText = false;
              hasFillText = false;
              this.SetFlag((short) 128, true);
              start += 5;
            }
            else
            {
              buffer.Append(chars[start]);
              ++start;
            }
            break;
          default:
            start = this.ReadLiteral(chars, start, end, buffer);
            break;
        }
      }
      // Leftover text is settled as in AddPart, except that a trailing literal becomes the suffix
      // of the last part. When there is no part yet, it becomes the only part, kept as typed.
      if (hasDateText)
      {
        parts.Add((object) buffer.ToString());
      }
      else if (hasFillText)
      {
        this.Flush(parts, lengths, buffer);
      }
      else if (buffer.Length > 0)
      {
        if (parts.Count > 0)
          ((FormatterBase) parts[parts.Count - 1]).SetSuffix(this.Unescape(buffer));
        else
          parts.Add((object) buffer.ToString());
      }
      if (parts.Count > 0)
      {
        // String parts become Tags. Case is adjusted only here, after the whole scan, so an AM/PM
        // marker anywhere in the pattern, even after the hour letters, turns H into h; without a
        // marker, h turns into H.
        this.branches = new Branch[parts.Count];
        for (int index = 0; index < this.branches.Length; ++index)
        {
          if (!(parts[index] is string str))
          {
            this.branches[index] = (Branch) parts[index];
            // A nested Daytime node passes its own mixed state up, and any string part makes the
            // splitter mixed.
            if (!this.isMixed && this.branches[index].Kind() == SlotKind2.Daytime)
              this.isMixed = ((DateNode) this.branches[index]).IsMixed();
            continue;
          }
          char[] chArray = str.ToCharArray();
          if (!this.HasFlag((short) 128))
          {
            if (BufferHelper.ReplaceChar(chArray, 0, chArray.Length, 'h', 'H'))
              str = new string(chArray);
          }
          else if (BufferHelper.ReplaceChar(chArray, 0, chArray.Length, 'H', 'h'))
          {
            str = new string(chArray);
          }
          this.branches[index] = (Branch) new Tag(this.EngineHost, str, false);
          this.isMixed = true;
        }
      }
      // Offsets keep the fill segment lengths in the order their writers were flushed.
      if (lengths.Count > 0)
      {
        this.offsets = new int[lengths.Count];
        for (int index = 0; index < this.offsets.Length; ++index)
          this.offsets[index] = (int) lengths[index];
      }
      // The limit is the latest value the step can be added to without passing DateTime.MaxValue.
      // No limit is set when the step is 0, because Write checks the step first.
      if (this.roundingMs > 0)
        this.roundingLimit = DateTime.MaxValue.AddMilliseconds((double) -this.roundingMs);
    }

    /// <summary>
    /// Closes whatever the buffer holds before a marker is added. Date letters become a string
    /// part, fill text gets its own writer, and a plain literal becomes the marker's prefix. In
    /// every case the buffer ends empty and the marker follows the closed part.
    /// </summary>
    private void AddPart(
      ArrayList parts,
      ArrayList lengths,
      StringBuilder buffer,
      bool hasDateText,
      bool hasFillText,
      FormatterBase marker)
    {
      if (hasDateText)
      {
        parts.Add((object) buffer.ToString());
        buffer.Length = 0;
      }
      else if (hasFillText)
      {
        this.Flush(parts, lengths, buffer);
      }
      else if (buffer.Length > 0)
      {
        marker.SetPrefix(this.Unescape(buffer));
      }
      parts.Add((object) marker);
    }

    /// <summary>
    /// Wraps the buffered fill text in a RichTextWriter and empties the buffer. It then appends
    /// that writer's segment lengths to lengths, which Parse turns into offsets.
    /// </summary>
    private void Flush(
      ArrayList parts,
      ArrayList lengths,
      StringBuilder buffer)
    {
      RichTextWriter writer = new RichTextWriter(this.EngineHost, buffer.ToString());
      buffer.Length = 0;
      parts.Add((object) writer);
      int[] numArray = writer.SegmentLengths();
      for (int index = 0; index < numArray.Length; ++index)
      {
        int num = numArray[index];
        lengths.Add((object) num);
      }
    }

    /// <summary>
    /// Strips format quoting in place and returns the result, leaving the buffer empty. Quote marks
    /// are removed and the text between them is kept; an unclosed quote only loses its opening
    /// mark. A backslash is removed and the index steps past the next character, so that character
    /// stays even if it is a quote or a backslash. Example: "ab"\c becomes abc.
    /// </summary>
    private string Unescape(StringBuilder buffer)
    {
      int index = 0;
      while (index < buffer.Length)
      {
        char ch = buffer[index];
        switch (ch)
        {
          case '"':
            buffer.Remove(index, 1);
            while (index < buffer.Length && buffer[index] != '"')
              ++index;
            if (index < buffer.Length)
              buffer.Remove(index, 1);
            continue;
          case '\\':
            buffer.Remove(index, 1);
            ++index;
            continue;
          default:
            ++index;
            continue;
        }
      }
      string str = buffer.ToString();
      buffer.Length = 0;
      return str;
    }

    public override bool IsNested()
    {
      // isNested becomes true once Parse has seen a bracketed h, m or s unit.
      return this.isNested;
    }

    public override bool IsMixed()
    {
      return this.isMixed;
    }

    public override SlotKind2 NodeKind()
    {
      return SlotKind2.Daytime;
    }

    public override void Traverse(IVisitor visitor)
    {
      // Visits branches in pattern order; branches is assigned only when Parse produced at least
      // one part.
      foreach (Branch branch in this.branches)
        branch.Accept(visitor);
    }
}
