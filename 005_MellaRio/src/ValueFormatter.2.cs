internal partial class ValueFormatter : FormatElement
{
    internal ValueFormatter(FormatContext context, string format) : base(context, format)
    {

    }

    /// <summary>
    /// Returns the marker values collected by ParseSegments, or null when the format had no '*' or
    /// '_' followed by another character.
    /// </summary>
    internal override int[] GetSegmentLengths()
    {
        return tzc;
    }

    internal int GetTotalLength()
    {
        return tyz;
    }

    /// <summary>
    /// True when the format held no '@', since ParseSegments stores at least one segment and adds
    /// one more for each '@'.
    /// </summary>
    internal bool HasSingleSegment()
    {
        return tyy.Length < 2;
    }

    /// <summary>
    /// Splits the format at each '@' into literal segments kept in tyy, with tyz their total
    /// length; for example "&lt;@&gt;" gives "&lt;" and "&gt;" with tyz 2, and "@" gives two null
    /// segments. Each '*' or '_' marker records its segment index in tza, its offset within that
    /// segment in tzb and the FormatSink.adfg result in tzc.
    /// </summary>
    protected override void ParseSegments(char[] chars, int start, int end)
    {
        var segments = new System.Collections.ArrayList(3);
        System.Collections.ArrayList segmentIndexes = null, offsets = null, markers = null;
        System.Text.StringBuilder
            current = new System.Text.StringBuilder(end - start);
        while (start < end)
        {
            char ch = chars[start];
            if (ch == '"')
            {
                // Quoted text is copied verbatim; the closing quote is passed over by the
                // increment at the end of the loop, and an unclosed quote runs to the end.
                start++;
                while (start < end && chars[start] != '"')
                {
                    current.Append(chars[start]);
                    start++;
                }
            }
            else if (ch == '@')
            {
                if (current.Length > 0)
                {
                    segments.Add(current.ToString());
                    current.Length = 0;
                }
                else
                {
                    // An empty segment is kept as null so that segment indexes still line up with
                    // the '@' separators.
                    segments.Add(null);
                }
            }
            else if (ch == '*' || ch == '_')
            {
                // A marker also consumes the character after it, since start advances twice; a '*'
                // or '_' as the last character is dropped.
                if (start + 1 < end)
                {
                    if (segmentIndexes == null)
                    {
                        segmentIndexes = new System.Collections.ArrayList(3);
                        offsets = new System.Collections.ArrayList(3);
                        markers = new System.Collections.ArrayList(3);
                    }
                    segmentIndexes.Add(segments.Count);
                    offsets.Add(current.Length);
                    markers.Add(FormatSink.adfg(ch == '*', current.Length, chars[start + 1]));
                    start++;
                }
            }
            else if (ch == '[')
            {
                // FormatHelper.adfw returns the position to resume from, so continue skips the
                // usual increment.
                start = FormatHelper.adfw(chars, start, end, (System.Text.StringBuilder)null, true);
                continue;
            }
            else if (ch == '\\')
            {
                // A backslash makes the next character literal; a trailing backslash adds nothing.
                start++;
                if (start < end)
                    current.Append(chars[start]);
            }
            else
            {
                current.Append(ch);
            }
            start++;
        }
        if (current.Length > 0)
            segments.Add(current.ToString());
        else
            segments.Add(null);

        tyy = new char[segments.Count][];
        tyz = 0;
        int index;
        object item;
        // Null segments add nothing to tyz, which counts only literal text.
        for (index = 0; index < tyy.Length; index++)
        {
            item = segments[index];
            if (item == null) continue;
            tyy[index] = ((string)item).ToCharArray();
            tyz += tyy[index].Length;
        }
        // Without markers the marker arrays are not assigned here, and the formatting methods test
        // tzc for null before using them.
        if (markers == null)
            return;
        tzc = new int[markers.Count];
        tza = new int[tzc.Length];
        tzb = new int[tzc.Length];
        int markerIndex;
        for (markerIndex = 0; markerIndex < tzc.Length; markerIndex++)
        {
            tza[markerIndex] = (int)segmentIndexes[markerIndex];
            tzb[markerIndex] = (int)offsets[markerIndex];
            tzc[markerIndex] = (int)markers[markerIndex];
        }
    }

    public override FormatSink FormatValue(FormatSpec spec, System.TypeCode typeCode, object value)
    {
        return FormatValueCore(spec, typeCode, value, false);
    }

    internal FormatSink FormatValueCore(FormatSpec spec, System.TypeCode typeCode, object value, bool omitValue)
    {
        var result = base.__n5feceb66ffc86f38d952786c(spec, typeCode, value);
        // Only a base result of kind 7 is filled in here; any other result is returned as the base
        // produced it.
        if (result.adfi() != (FormatOutputKind)7)
            return result;
        switch (typeCode)
        {
            case System.TypeCode.Boolean:
                {
                    // Booleans are upper-cased, so true is written as TRUE.
                    FormatText(spec, value.ToString().ToUpper(), result, omitValue);
                    break;
                }
            case System.TypeCode.Int32:
                {
                    FormatNumber(spec, (double)(int)value, result, omitValue);
                    break;
                }
            case System.TypeCode.Double:
                {
                    FormatNumber(spec, (double)value, result, omitValue);
                    break;
                }
            case System.TypeCode.DateTime:
                {
                    this.__n5feceb66ffc86f38d952786c((System.DateTime)value);
                    // A DateTime is turned into a double by the DateTime overload and then
                    // formatted as a number.
                    FormatNumber(spec, this.__n5feceb66ffc86f38d952786c((System.DateTime)value), result, omitValue);
                    break;
                }
            default:
                {
                    FormatText(spec, value.ToString(), result, omitValue);
                    break;
                }
        }
        return result;
    }

    /// <summary>
    /// With a single segment the number itself is not written, only that literal, prefixed with '-'
    /// when negative. Otherwise the number is formatted through the element from
    /// FormatHelper.adfx().mls(), or replaced by empty text when omitValue is set.
    /// </summary>
    private void FormatNumber(FormatSpec spec, double number, FormatSink sink, bool omitValue)
    {
        if (HasSingleSegment())
        {
            WriteLiteral(sink, (number < 0));
            return;
        }
        WriteText(sink, omitValue ? "" : ((FormatElement)FormatHelper.adfx().mls())
            .__n5feceb66ffc86f38d952786c(spec,
                System.TypeCode.Double, number).adfk());
    }

    private void FormatText(FormatSpec spec, string text, FormatSink sink, bool omitValue)
    {
        if (HasSingleSegment())
        {
            if (omitValue)
                WriteLiteral(sink, false);
            else
                WriteText(sink, text);
            return;
        }
        if (tzc != null)
        {
            sink.adfg(tzc);
        }
        var value = text.ToCharArray();
        // The text goes between each pair of adjacent segments; for "<@>" and "ab" the buffer has
        // 2 + 2 * 1 = 4 chars and ends up holding "<ab>".
        var buffer = new char[tyz + value.Length * (tyy.Length - 1)];
        // tzd is the write position and tze the next marker to report; both are fields, so they
        // are reset before each build.
        tzd = 0;
        tze = 0;
        AppendSegment(buffer, 0, sink);
        int index;
        for (index = 1; index < tyy.Length; index++)
        {
            System.Array.Copy(value, 0, buffer, tzd, value.Length);
            tzd += value.Length;
            AppendSegment(buffer, index, sink);
        }
        sink.adfg((FormatOutputKind)1, buffer);
    }

    private void WriteText(FormatSink sink, string text)
    {
        // Marker and color settings are cleared on the sink before the plain text is written.
        sink.adfg((int[])null);
        sink.adfg(System.Drawing.Color.Empty);
        sink.adfg((FormatOutputKind)1, text);
    }

    private void WriteLiteral(FormatSink sink, bool negative)
    {
        var index = 0;
        char[] literal;
        if (tzc != null)
        {
            sink.adfg(tzc);
            for (index = 0; index < tzc.Length; index++)
            {
                // When the value is negative, each marker position moves one to the right to allow
                // for the '-' placed in front of the first segment.
                if (negative)
                    sink.adfg(index, 1 + tzb[index]);
                else
                    sink.adfg(index, tzb[index]);
            }
        }
        if (negative)
        {
            // Only the first segment is written here, with or without the leading '-'.
            if (tyy[0] != null)
            {
                literal = new char[tyy[0].Length + 1];
                System.Array.Copy(tyy[0], 0, literal, 1, tyy[0].Length);
                literal[0] = '-';
            }
            else
            {
                var minus = new char[1];
                minus[0] = '-';
                literal = minus;
            }
        }
        else
        {
            if (tyy[0] != null)
                literal = tyy[0];
            else
                literal = new char[0];
        }
        sink.adfg((FormatOutputKind)1, literal);
    }

    private void AppendSegment(char[] buffer, int segmentIndex, FormatSink sink)
    {
        char[] segment;
        if (tzc != null)
        {
            // Markers are stored in parse order, so their segment indexes never decrease; each one
            // belonging to the segment being appended is reported at tzd plus its offset, before
            // tzd moves past the segment.
            while (tze < tza.Length && tza[tze] == segmentIndex)
            {
                sink.adfg(tze, tzd + tzb[tze]);
                tze++;
            }
        }
        segment = tyy[segmentIndex];
        // A null segment copies nothing, but its markers have already been reported at the current
        // position.
        if (segment == null)
            return;
        System.Array.Copy(segment, 0, buffer, tzd, segment.Length);
        tzd += segment.Length;
    }

    /// <summary>
    /// Reports kind 1, the same kind the sink is given whenever text is written.
    /// </summary>
    public override FormatOutputKind __n4e07408562bedb8b60ce05c1()
    {
        return (FormatOutputKind)1;
    }

    public override void Accept(FormatInfoSource source)
    {
    }
}
