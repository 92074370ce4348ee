/*
 * Turns a text format pattern into literal segments split at '@' markers, then builds cell text by
 * placing the value at each marker. ParseChars fills the segment and offset arrays once;
 * FormatValueCore reads the value's type code and sends it to FormatNumber or FormatString. Those
 * write into a CellData through WriteSingleSegment, SetPlainText or AppendSegment. For '_' and '*'
 * markers, the offset inside the finished text is set on the output as the text is built.
 */
using System;
using System.Collections;
using System.Text;
using System.Drawing;

internal class PatternFormatter : FormulaWriterBase
{
    /// <summary>
    /// Literal text between '@' markers, in pattern order; an empty piece stays null rather than an
    /// empty array.
    /// </summary>
    private char[][] segments;

    /// <summary>
    /// Sum of the non-null segment lengths, used to size the output buffer.
    /// </summary>
    private int totalLength;

    /// <summary>
    /// Packed entries from CellData.PackOffset, one per '_' or '*' marker; null when the pattern
    /// has none.
    /// </summary>
    private int[] offsets;

    /// <summary>
    /// For each marker, the segment it falls in; values never decrease, because they are recorded
    /// in parse order.
    /// </summary>
    private int[] segmentIndices;

    /// <summary>
    /// For each marker, its character position within its own segment.
    /// </summary>
    private int[] textOffsets;

    /// <summary>
    /// Scratch write position and next marker index, shared by FormatString and AppendSegment and
    /// reset at the start of each multi-segment FormatString.
    /// </summary>
    private int writePos;

    private int offsetCursor;

    internal PatternFormatter(SheetContext template, string str)
        :
        base(template, str)
    {
    }

    internal override int[] Offsets
    {
        get { return this.offsets; }
    }

    internal int TotalLength
    {
        get { return this.totalLength; }
    }

    /// <summary>
    /// True when the pattern has no '@', so the value is never inserted.
    /// </summary>
    internal bool IsSingleSegment
    {
        get { return (segments.Length < 2); }
    }

    protected override void ParseChars(char[] buf, int first, int last)
    {
        ArrayList segs; // <string>
        ArrayList mins; // <int>
        ArrayList offs; // <int>
        ArrayList wraps; // <int>
        StringBuilder text;
        int i;
        char sigchar;

        segs = new ArrayList(3);
        mins = null;
        offs = null;
        wraps = null;
        text = new StringBuilder(last - first);

        while (first < last)
        {
            sigchar = buf[first];
            if (sigchar == '[')
            {
                // Bracketed sections are skipped through the owner's scanner and add nothing to
                // the text.
                first = owner.ScanSection(buf, first, last, (StringBuilder)null, true);
                continue;
            }

            if (sigchar == '@')
            {
                // An '@' closes the current segment; an empty one is stored as null.
                segs.Add(text.Length > 0 ? text.ToString() : null);
                text.Length = 0;
            }
            else if (sigchar == '_' || sigchar == '*')
            {
                // A marker needs a following character, which is packed with it and then skipped;
                // a '_' or '*' as the last character is dropped.
                if (first + 1 < last)
                {
                    if (mins == null)
                    {
                        mins = new ArrayList(3);
                        offs = new ArrayList(3);
                        wraps = new ArrayList(3);
                    }
                    mins.Add(segs.Count);
                    offs.Add(text.Length);
                    wraps.Add(CellData.PackOffset(buf[first] == '*',
                        text.Length, buf[first + 1]));

                    first++;
                }
            }
            else if (sigchar == '"')
            {
                first++;
                // Quoted text is copied literally; the closing quote is passed over by the shared
                // increment below.
                while (first < last && buf[first] != '"')
                {
                    text.Append(buf[first]);
                    first++;
                }
            }
            else if (sigchar == '\\')
            {
                first++;
                if (first < last)
                    text.Append(buf[first]);
            }
            else
                text.Append(sigchar);

            first++;
        }

        // Always adds the final segment, so n '@' markers give n+1 segments.
        segs.Add(text.Length > 0 ? text.ToString() : null);

        segments = new char[segs.Count][];
        totalLength = 0;
        for (i = 0; i < segments.Length; i++)
        {
            object seg = segs[i];

            if (seg != null)
            {
                segments[i] = ((String)seg).ToCharArray();
                totalLength += segments[i].Length;
            }
        }

        if (wraps != null)
        {
            offsets = new int[wraps.Count];
            segmentIndices = new int[offsets.Length];
            textOffsets = new int[offsets.Length];

            for (i = 0; i < offsets.Length; i++)
            {
                segmentIndices[i] = (int)mins[i];
                textOffsets[i] = (int)offs[i];
                offsets[i] = (int)wraps[i];
            }
        }
    }

    public override CellData FormatTyped(ShapeWriter2 context, TypeCode outcode, object indata)
    {
        return (FormatValueCore(context, outcode, indata, false));
    }

    internal CellData FormatValueCore(ShapeWriter2 context, TypeCode outcode, object indata, bool upsizeonly)
    {
        CellData outloc;

        // Only values the base writer leaves Unformatted are handled here.
        outloc = base.FormatTyped(context, outcode, indata);
        if (outloc.GetKind() != CellKind4.Unformatted)
            return (outloc);

        switch (outcode)
        {
        case TypeCode.Boolean:
            // Booleans print in upper case, such as "TRUE".
            FormatString(context, indata.ToString().ToUpper(), outloc, upsizeonly);
            return (outloc);

        case TypeCode.Int32:
            FormatNumber(context, (double)(int)indata, outloc, upsizeonly);
            return (outloc);

        case TypeCode.Double:
            FormatNumber(context, (double)indata, outloc, upsizeonly);
            return (outloc);

        case TypeCode.DateTime:
            ToOADate((DateTime)indata);
            // Dates are formatted as OLE Automation date numbers.
            FormatNumber(context, ToOADate((DateTime)indata), outloc, upsizeonly);
            return (outloc);

        default:
            FormatString(context, indata.ToString(), outloc, upsizeonly);
            return (outloc);
        }
    }

    private void FormatNumber(ShapeWriter2 context, double line, CellData outloc, bool upsizeonly)
    {
        if (IsSingleSegment)
        {
            // With no '@', a number shows only the literal text, with a '-' prefix when negative.
            WriteSingleSegment(outloc, line < 0);
        }
        else
        {
            // Otherwise the number is written with the owner's general format, or as an empty
            // string when upsizeonly is set.
            SetPlainText(outloc, upsizeonly ? "" :
                ((FormulaWriterBase)owner.GetGeneralFormat().GetFormatter()).FormatTyped(context, TypeCode.Double, line).GetText());
        }
    }

    private void FormatString(ShapeWriter2 context, String line, CellData outloc, Boolean upsizeonly)
    {
        if (IsSingleSegment)
        {
            if (!upsizeonly)
                SetPlainText(outloc, line);
            else
                WriteSingleSegment(outloc, false);
            return;
        }

        if (offsets != null)
            outloc.SetOffsets(offsets);

        char[] chars = line.ToCharArray();
        // Each '@' receives a full copy of the value; for pattern "a@b@" and value "xy" the
        // segments are "a", "b" and null, so the size is 2 + 2*2 = 6 and the text becomes
        // "axybxy".
        char[] text = new char[totalLength + (chars.Length * (segments.Length - 1))];
        writePos = 0;
        offsetCursor = 0;

        AppendSegment(text, 0, outloc);

        for (int i = 1; i < segments.Length; ++i)
        {
            System.Array.Copy(chars, 0, text, writePos, chars.Length);
            writePos += chars.Length;

            AppendSegment(text, i, outloc);
        }
        outloc.SetValue(CellKind4.Text, text);
    }

    private void SetPlainText(CellData outloc, string line)
    {
        outloc.SetOffsets((int[])null);
        outloc.SetColor(Color.Empty);
        outloc.SetValue(CellKind4.Text, line);
    }

    private void WriteSingleSegment(CellData outloc, bool negative)
    {
        char[] hold1;

        if (offsets != null)
        {
            outloc.SetOffsets(offsets);
            for (int n = 0; n < offsets.Length; n++)
                outloc.SetOffset(n, negative ? 1 + textOffsets[n] : textOffsets[n]);
        }

        if (!negative)
        {
            if (segments[0] != null)
                hold1 = segments[0];
            else
                hold1 = new char[0];
        }
        else if (segments[0] != null)
        {
            hold1 = new Char[segments[0].Length + 1];
            System.Array.Copy(segments[0], 0, hold1, 1, segments[0].Length);
            hold1[0] = '-';
        }
        else
        {
            hold1 = new char[1] { '-' };
        }
        outloc.SetValue(CellKind4.Text, hold1);
    }

    private void AppendSegment(char[] comptext, int compindex, CellData outloc)
    {
        char[] buf;

        if (offsets != null)
        {
            // Markers in this segment get their final position by adding writePos; this depends on
            // segmentIndices never decreasing.
            while (offsetCursor < segmentIndices.Length && segmentIndices[offsetCursor] == compindex)
            {
                outloc.SetOffset(offsetCursor, writePos + textOffsets[offsetCursor]);
                offsetCursor++;
            }
        }

        buf = segments[compindex];
        if (buf != null)
        {
            System.Array.Copy(buf, 0, comptext, writePos, buf.Length);
            writePos += buf.Length;
        }
    }

    public override CellKind4 ValueKind
    {
        get { return (CellKind4.Text); }
    }

    public override void Emit(FormatEngine table)
    {
    }
}
