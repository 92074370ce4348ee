/*
 * Splits a format string into text segments at each '@', records marker entries, and writes a
 * value into a cell sink by placing the value's text between each pair of segments. Tokenize fills
 * the shared fields: arvb holds the segments (null when empty) and arvc their total length. For
 * markers it fills arvd (segment index), arve (offset within that segment) and arvf (codes).
 * WriteValue lets the base class resolve the value first and formats it here only while the base
 * result is still Unresolved. WriteString and AppendSegment share the cursors arvg and arvh, which
 * are reset at the start of each templated write.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Text;

internal partial class TemplateWriter : FormatNode
{
    internal TemplateWriter( FormatContext context, string format ) : base( context, format )
    {}
    [System.Runtime.CompilerServices.SpecialName]
    internal override int[] Flags()
    {
        return arvf;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal int TotalLength()
    {
        return arvc;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal bool IsSingleSegment()
    {
        // True when the format had no '@', since Tokenize always stores one more segment than
        // there are '@' characters.
        return arvb.Length < 2;
    }
    /// <summary>
    /// Scans format from index up to end. Each '@' closes the current segment, so "a@b" gives
    /// segments "a" and "b", and "@" alone gives two null segments.
    /// </summary>
    protected override void Tokenize( char[] format, int index, int end )
    {
        ArrayList segments = new ArrayList(3);
        ArrayList markerSegments = null;
        ArrayList markerOffsets = null;
        ArrayList markerCodes = null;
        StringBuilder text = new StringBuilder(end - index);
        while (index < end)
        {
            char ch = format[index];
            if (ch == '@')
            {
                if (text.Length <= 0)
                    segments.Add(null);
                else
                {
                    segments.Add(text.ToString());
                    text.Length = 0;
                }
            }
            else if (ch == '[')
            {
                // The helper's return value becomes the next index to scan, and continue skips the
                // shared index++ at the bottom of the loop.
                index = ApplicationInfo.xrn(format, index, end, null, true);
                continue;
            }
            else if (ch == '\\')
            {
                // A backslash takes the next character as plain text; a trailing backslash adds
                // nothing.
                index ++;
                if (index < end)
                    text.Append(format[index]);
            }
            else if (ch == '*' || ch == '_')
            {
                // A '*' or '_' needs a following character, which goes into the marker code and is
                // then skipped; a final '*' or '_' is dropped.
                if (index + 1 < end)
                {
                    if (markerSegments == null)
                    {
                        markerSegments = new ArrayList(3);
                        markerOffsets = new ArrayList(3);
                        markerCodes = new ArrayList(3);
                    }
                    // The marker keeps its segment and its offset within that segment, so its
                    // position can be recomputed once the value has been inserted.
                    markerSegments.Add(segments.Count);
                    markerOffsets.Add(text.Length);
                    markerCodes.Add(CellValueSink.arun(format[index] == '*', text.Length, format[index + 1]));
                    index ++;
                }
            }
            else if (ch == '"')
            {
                // Quoted text is copied unchanged; the loop stops on the closing quote, which the
                // index++ below passes, and an unclosed quote runs to end.
                index ++;
                while (index < end && format[index] != '"')
                {
                    text.Append(format[index]);
                    index ++;
                }
            }
            else
                text.Append(ch);
            index ++;
        }
        if (text.Length <= 0)
            segments.Add(null);
        else
            segments.Add(text.ToString());

        arvb = new char[segments.Count][];
        arvc = 0;
        int position = 0;
        foreach (object segment in segments)
        {
            if (segment != null)
            {
                arvb[position] = ((string)segment).ToCharArray();
                // Null segments add nothing to arvc.
                arvc += arvb[position].Length;
            }
            position ++;
        }
        // Markers are stored in scan order, so arvd never decreases, which AppendSegment depends
        // on.
        if (markerCodes != null)
        {
            arvf = new int[markerCodes.Count];
            arvd = new int[arvf.Length];
            arve = new int[arvf.Length];
            for (int i = 0; i < arvf.Length; i ++)
            {
                arvd[i] = (int)markerSegments[i];
                arve[i] = (int)markerOffsets[i];
                arvf[i] = (int)markerCodes[i];
            }
        }
    }
    public override CellValueSink WriteValue( FormatContext context, TypeCode typeCode, object value )
    {
        return WriteValue(context, typeCode, value, false);
    }
    internal CellValueSink WriteValue( FormatContext context, TypeCode typeCode, object value, bool literal )
    {
        CellValueSink result = base.__n5feceb66ffc86f38d952786c(context, typeCode, value);
        if (result.arup() != ValueKind3.Unresolved)
            return result;
        switch (typeCode)
        {
        case TypeCode.Boolean:
            // Booleans are written in upper case, so True becomes TRUE.
            WriteString(context, value.ToString().ToUpper(), result, literal);
            break;
        case TypeCode.Int32:
            WriteNumber(context, (double)(int)value, result, literal);
            break;
        case TypeCode.Double:
            WriteNumber(context, (double)value, result, literal);
            break;
        case TypeCode.DateTime:
            this.__n5feceb66ffc86f38d952786c((DateTime)value);
            WriteString(context, this.__n5feceb66ffc86f38d952786c((DateTime)value), result, literal);
            break;
        default:
            WriteString(context, value.ToString(), result, literal);
            break;
        }
        return result;
    }
    /// <summary>
    /// With no '@' the number's digits are not written: WriteLiteral emits only the first segment,
    /// with a leading '-' for a negative number. Otherwise another FormatNode formats the number,
    /// and its result is set as plain text, or empty text when literal is set.
    /// </summary>
    private void WriteNumber( FormatContext context, double number, CellValueSink sink, bool literal )
    {
        if (IsSingleSegment())
            WriteLiteral(sink, number < 0d);
        else
            SetPlainText(sink, literal ? "" : ((FormatNode)ApplicationInfo.xro().aaxj()).__n5feceb66ffc86f38d952786c(context, TypeCode.Double, number).arur());
    }
    private void WriteString( FormatContext context, string value, CellValueSink sink, bool literal )
    {
        if (IsSingleSegment())
        {
            if (literal)
                WriteLiteral(sink, false);
            else
                SetPlainText(sink, value);
            return;
        }
        if (arvf != null)
            sink.arun(arvf);
        char[] insert = value.ToCharArray();
        // Each of the arvb.Length - 1 gaps receives one copy of the value: segments "a" and "b"
        // with value "xy" need 2 + 2*1 = 4 chars and give "axyb".
        char[] buffer = new char[arvc + insert.Length * (arvb.Length - 1)];
        // The write position and the next-marker index start at zero on every call.
        arvg = 0;
        arvh = 0;
        AppendSegment(buffer, 0, sink);
        for (int segment = 1; segment < arvb.Length; segment ++)
        {
            Array.Copy(insert, 0, buffer, arvg, insert.Length);
            arvg += insert.Length;
            AppendSegment(buffer, segment, sink);
        }
        sink.arun(ValueKind3.Text, buffer);
    }
    /// <summary>
    /// Sends a null and Color.Empty before the text, and no marker codes or positions, unlike the
    /// templated paths.
    /// </summary>
    private void SetPlainText( CellValueSink sink, string text )
    {
        sink.arun(null);
        sink.arun(Color.Empty);
        sink.arun(ValueKind3.Text, text);
    }
    private void WriteLiteral( CellValueSink sink, bool negative )
    {
        if (arvf != null)
        {
            sink.arun(arvf);
            for (int marker = 0; marker < arvf.Length; marker ++)
            {
                // A leading '-' shifts every marker right by one: with segment "5" and a marker at
                // offset 0, a negative value gives "-5" with the marker at 1.
                int offset = negative ? 1 + arve[marker] : arve[marker];
                sink.arun(marker, offset);
            }
        }
        char[] text;
        if (negative)
        {
            if (arvb[0] == null)
                text = new[] { '-' };
            else
            {
                text = new char[arvb[0].Length + 1];
                Array.Copy(arvb[0], 0, text, 1, arvb[0].Length);
                text[0] = '-';
            }
        }
        else
            text = arvb[0] ?? new char[0];
        sink.arun(ValueKind3.Text, text);
    }
    private void AppendSegment( char[] buffer, int segmentIndex, CellValueSink sink )
    {
        if (arvf != null)
        {
            // Markers of this segment are reported at arvg, the buffer position where the segment
            // starts, plus their stored offset. arvh only moves forward, which works because arvd
            // is ascending.
            while (arvh < arvd.Length && arvd[arvh] == segmentIndex)
            {
                sink.arun(arvh, arvg + arve[arvh]);
                arvh ++;
            }
        }
        char[] segment = arvb[segmentIndex];
        if (segment != null)
        {
            Array.Copy(segment, 0, buffer, arvg, segment.Length);
            arvg += segment.Length;
        }
    }
    /// <summary>
    /// Reports Text whatever value is written.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public override ValueKind3 Kind()
    {
        return ValueKind3.Text;
    }
    /// <summary>
    /// Leaves all tokenized state as it is and ignores dateInfo.
    /// </summary>
    public override void Reset( DateInfoSource dateInfo )
    {
        return;
    }
}
