/// <summary>
/// Compiles a template pattern in which each '@' marks where a value's text is inserted, then
/// formats values by splicing that text between the literal pieces. Parse reads the pattern once
/// and splits it into literal segments, storing null for an empty one. It also handles backslash
/// escapes, quoted runs and bracket groups, and records each '*' or '_' pair as an argument code
/// together with the segment and offset where the pair sits. Formatting first goes through the base
/// FormatCore and fills the sink only when that call leaves it Pending. The pattern's layout is
/// kept in segments, totalLength and the parallel argument arrays, while writePosition and
/// argumentCursor are scratch state shared by FormatText and WriteSegment during one call.
/// </summary>
internal class TemplateParser : FormatSection
{
    internal TemplateParser(FormatContext2 context, string pattern) : base(context, pattern)
    {
    }

    internal override int[] GetArgumentIndexes()
    {
        return arguments;
    }

    internal int GetTotalLength()
    {
        return totalLength;
    }

    /// <summary>
    /// True when the pattern had no '@', so there is no insertion point and only the first literal
    /// segment exists.
    /// </summary>
    internal bool IsSingleSegment()
    {
        return segments.Length < 2;
    }

    /// <summary>
    /// Each '@' closes the current segment; for example, "ab@cd" gives the segments "ab" and "cd"
    /// with totalLength 4.
    /// </summary>
    protected override void Parse(char[] chars, int start, int end)
    {
        System.Collections.ArrayList segmentList = new System.Collections.ArrayList(3);
        System.Collections.ArrayList segmentIndexes = null;
        System.Collections.ArrayList offsets = null;
        System.Collections.ArrayList codes = null;
        System.Text.StringBuilder text = new System.Text.StringBuilder(end - start);
        while (start < end)
        {
            char ch = chars[start];
            switch (ch)
            {
                case '@':
                    if (text.Length > 0)
                    {
                        segmentList.Add(text.ToString());
                        text.Length = 0;
                    }
                    else
                    {
                        segmentList.Add(null);
                    }
                    break;
                case '[':
                    // SkipBracket returns the index past the bracket group, so continue skips the
                    // shared increment and nothing inside the brackets is kept.
                    start = FormatDefaults.SkipBracket(chars, start, end, null, true);
                    continue;
                case '\\':
                    // A backslash at the very end of the pattern adds nothing.
                    start++;
                    if (start < end)
                    {
                        text.Append(chars[start]);
                    }
                    break;
                case '"':
                    // Copies up to the closing quote, which the increment after the switch then
                    // steps past; an unclosed quote takes the rest of the pattern.
                    start++;
                    while (start < end && chars[start] != '"')
                    {
                        text.Append(chars[start]);
                        start++;
                    }
                    break;
                case '*':
                case '_':
                    // The marker and the character after it form one argument, and a lone marker
                    // at the end is dropped. In "a*xb@c", '*x' is recorded at segment 0, offset 1,
                    // and neither character enters the text.
                    if (start + 1 < end)
                    {
                        if (segmentIndexes == null)
                        {
                            segmentIndexes = new System.Collections.ArrayList(3);
                            offsets = new System.Collections.ArrayList(3);
                            codes = new System.Collections.ArrayList(3);
                        }
                        segmentIndexes.Add(segmentList.Count);
                        offsets.Add(text.Length);
                        codes.Add(FormatSink.EncodeArgument(chars[start] == '*', text.Length, chars[start + 1]));
                        // Steps over the argument character; the shared increment below steps over
                        // the marker.
                        start++;
                    }
                    break;
                default:
                    text.Append(chars[start]);
                    break;
            }
            start++;
        }
        // The last segment is always added, so there is one more segment than there are '@'
        // characters.
        if (text.Length > 0)
        {
            segmentList.Add(text.ToString());
        }
        else
        {
            segmentList.Add(null);
        }
        segments = new char[segmentList.Count][];
        totalLength = 0;
        for (int index = 0; index < segments.Length; index++)
        {
            object item = segmentList[index];
            // Null segments stay null and add nothing to totalLength.
            if (item != null)
            {
                segments[index] = ((string)item).ToCharArray();
                totalLength += segments[index].Length;
            }
        }
        // Without markers the argument arrays are not assigned here.
        if (codes == null)
        {
            return;
        }
        arguments = new int[codes.Count];
        argumentSegments = new int[arguments.Length];
        argumentOffsets = new int[arguments.Length];
        for (int index = 0; index < arguments.Length; index++)
        {
            // Entries are appended in pattern order, so argumentSegments never decreases, and
            // WriteSegment relies on that order.
            argumentSegments[index] = (int)segmentIndexes[index];
            argumentOffsets[index] = (int)offsets[index];
            arguments[index] = (int)codes[index];
        }
    }

    public override FormatSink Format(FormatWriter writer, System.TypeCode typeCode, object value)
    {
        return FormatValue(writer, typeCode, value, false);
    }

    internal FormatSink FormatValue(FormatWriter writer, System.TypeCode typeCode, object value, bool hideValue)
    {
        FormatSink sink = base.FormatCore(writer, typeCode, value);
        // A result the base already settled is returned untouched; only Pending sinks are filled
        // here.
        if (sink.GetKind() != FormatTokenKind.Pending)
        {
            return sink;
        }
        switch (typeCode)
        {
            case System.TypeCode.Boolean:
                // Boolean text is upper-cased, so true becomes "TRUE".
                FormatText(writer, value.ToString().ToUpper(), sink, hideValue);
                break;
            case System.TypeCode.Int32:
                // Int32 is widened to double so both numeric cases share one path.
                FormatNumber(writer, (double)(int)value, sink, hideValue);
                break;
            case System.TypeCode.Double:
                FormatNumber(writer, (double)value, sink, hideValue);
                break;
            case System.TypeCode.DateTime:
                this.FormatCore((System.DateTime)value);
                // The date text comes from the DateTime overload of FormatCore.
                FormatText(writer, this.FormatCore((System.DateTime)value), sink, hideValue);
                break;
            default:
                FormatText(writer, value.ToString(), sink, hideValue);
                break;
        }
        return sink;
    }

    private void FormatNumber(FormatWriter writer, double value, FormatSink sink, bool hideValue)
    {
        // Without an insertion point the number itself is not written; only its sign is applied to
        // the literal text.
        if (IsSingleSegment())
        {
            ApplySign(sink, value < 0d);
            return;
        }
        // With an insertion point the template is not used: the sink gets the general section's
        // rendering of the number, or an empty string when hideValue is set.
        ApplyText(sink, hideValue ? "" : ((FormatSection)FormatDefaults.GetInstance().GetGeneralSection()).FormatCore(writer, System.TypeCode.Double, value).GetText());
    }

    private void FormatText(FormatWriter writer, string text, FormatSink sink, bool hideValue)
    {
        // A pattern without '@' shows the value text alone, or the literal segment when the value
        // is hidden.
        if (IsSingleSegment())
        {
            if (!hideValue)
            {
                ApplyText(sink, text);
                return;
            }
            ApplySign(sink, false);
            return;
        }
        if (arguments != null)
        {
            sink.SetArguments(arguments);
        }
        char[] textChars = text.ToCharArray();
        // Makes room for every literal character plus one copy of the value text per '@'; for
        // "ab@cd" and "xy" that is 4 + 2*1 = 6, giving "abxycd".
        char[] buffer = new char[totalLength + textChars.Length * (segments.Length - 1)];
        // Reset here because WriteSegment advances these fields across the whole buffer.
        writePosition = 0;
        argumentCursor = 0;
        WriteSegment(buffer, 0, sink);
        for (int index = 1; index < segments.Length; index++)
        {
            System.Array.Copy(textChars, 0, buffer, writePosition, textChars.Length);
            writePosition += textChars.Length;
            WriteSegment(buffer, index, sink);
        }
        sink.SetText(FormatTokenKind.Text, buffer);
    }

    private void ApplyText(FormatSink sink, string text)
    {
        // Clears the arguments and the color so nothing from the template carries into the plain
        // text.
        sink.SetArguments(null);
        sink.SetColor(System.Drawing.Color.Empty);
        sink.SetText(FormatTokenKind.Text, text);
    }

    private void ApplySign(FormatSink sink, bool negative)
    {
        char[] result;
        if (arguments != null)
        {
            sink.SetArguments(arguments);
            for (int index = 0; index < arguments.Length; index++)
            {
                // A minus sign put before the literal text moves each argument one place to the
                // right.
                int position = negative ? 1 + argumentOffsets[index] : argumentOffsets[index];
                sink.SetArgumentPosition(index, position);
            }
        }
        // Only the first segment is used, since this path runs when there is just one segment.
        if (negative)
        {
            if (segments[0] != null)
            {
                result = new char[segments[0].Length + 1];
                System.Array.Copy(segments[0], 0, result, 1, segments[0].Length);
                result[0] = '-';
            }
            else
            {
                result = new char[] { '-' };
            }
        }
        else if (segments[0] != null)
        {
            result = segments[0];
        }
        else
        {
            result = new char[0];
        }
        sink.SetText(FormatTokenKind.Text, result);
    }

    private void WriteSegment(char[] buffer, int segmentIndex, FormatSink sink)
    {
        if (arguments != null)
        {
            // Sets the positions of the arguments recorded in this segment, measured from where
            // the segment starts in the buffer; with "a*xb@c" and the value "Q", the argument
            // lands at 1 in "abQc".
            while (argumentCursor < argumentSegments.Length && argumentSegments[argumentCursor] == segmentIndex)
            {
                sink.SetArgumentPosition(argumentCursor, writePosition + argumentOffsets[argumentCursor]);
                argumentCursor++;
            }
        }
        char[] segment = segments[segmentIndex];
        if (segment != null)
        {
            System.Array.Copy(segment, 0, buffer, writePosition, segment.Length);
            writePosition += segment.Length;
        }
    }

    public override FormatTokenKind GetKind()
    {
        return FormatTokenKind.Text;
    }

    /// <summary>
    /// Options have no effect on this section.
    /// </summary>
    public override void Accept(FormatOptions options)
    {
    }
}
