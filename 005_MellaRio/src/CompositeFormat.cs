/*
 * Splits a text template into literal segments at each '@' placeholder and records optional
 * markers from '*' or '_' pairs. It then renders a value by placing the value's text between the
 * segments. ParseTemplate fills segments, totalLength and the three marker arrays. FormatValueCore
 * first asks the base class and falls back to Render only when that result is Blank. writePosition
 * and markerIndex are instance fields that each string render resets and then advances, so renders
 * on one instance share them.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Globalization;
using System.Text;
internal class CompositeFormat : AsciiMatcher
{
    private char[][] segments;
    private int totalLength;
    private int[] markerSegments;
    private int[] markerOffsets;
    private int[] markers;
    private int writePosition;
    private int markerIndex;

    internal CompositeFormat(FormatContext context, string format) : base(context, format)
    {
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal override int[] Positions()
    {
        return markers;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal int TotalLength()
    {
        return totalLength;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal bool IsSingleSegment()
    {
        return segments.Length < 2;
    }
    protected override void ParseTemplate(char[] format, int start, int end)
    {
        // N placeholders give N+1 entries, because the text after the last '@' is added once the
        // loop ends. Empty segments are stored as null rather than as empty strings.
        ArrayList segmentList = new ArrayList(3);
        ArrayList segmentIndexList = null;
        ArrayList offsetList = null;
        ArrayList markerList = null;
        StringBuilder current = new StringBuilder(end - start);
        while (start < end)
        {
            char ch = format[start];
            switch (ch)
            {
                // Quoted text is copied literally up to the closing quote. The start++ at the end
                // of the loop then steps past that quote, and an unclosed quote copies to the end.
                case '"':
                    for (start++; start < end && format[start] != '"'; start++)
                    {
                        current.Append(format[start]);
                    }
                    break;
                case '@':
                    if (current.Length > 0)
                    {
                        segmentList.Add(current.ToString());
                        current.Length = 0;
                    }
                    else
                    {
                        segmentList.Add(null);
                    }
                    break;
                case '[':
                    // start jumps to the position adgd returns, and continue skips the increment
                    // at the bottom of the loop.
                    start = TemplateHelper.adgd(format, start, end, null, true);
                    continue;
                case '\\':
                    // A backslash copies the next character literally, and a backslash at the very
                    // end adds nothing.
                    start++;
                    if (start < end)
                    {
                        current.Append(format[start]);
                    }
                    break;
                case '*':
                case '_':
                    // The character after '*' or '_' is consumed and never appended. It only feeds
                    // the marker, which records the current segment count and the offset within
                    // the current segment. For "ab_x@", the marker lands at segment 0, offset 2. A
                    // '*' or '_' in the last position is ignored.
                    if (start + 1 < end)
                    {
                        if (segmentIndexList == null)
                        {
                            segmentIndexList = new ArrayList(3);
                            offsetList = new ArrayList(3);
                            markerList = new ArrayList(3);
                        }
                        segmentIndexList.Add(segmentList.Count);
                        offsetList.Add(current.Length);
                        markerList.Add(FormatResult5.adfn(ch == '*', current.Length, format[start + 1]));
                        start++;
                    }
                    break;
                default:
                    current.Append(ch);
                    break;
            }
            start++;
        }
        if (current.Length > 0)
        {
            segmentList.Add(current.ToString());
        }
        else
        {
            segmentList.Add(null);
        }
        // totalLength counts only non-null segments. For "Total: @ items", the segments are
        // "Total: " (7) and " items" (6), so totalLength is 13.
        segments = new char[segmentList.Count][];
        totalLength = 0;
        for (int i = 0; i < segments.Length; i++)
        {
            string s = (string)segmentList[i];
            if (s != null)
            {
                segments[i] = s.ToCharArray();
                totalLength += segments[i].Length;
            }
        }
        // With no markers, markers, markerSegments and markerOffsets stay null, and Positions
        // returns null.
        if (markerList == null)
        {
            return;
        }
        markers = new int[markerList.Count];
        markerSegments = new int[markers.Length];
        markerOffsets = new int[markers.Length];
        for (int k = 0; k < markers.Length; k++)
        {
            markerSegments[k] = (int)segmentIndexList[k];
            markerOffsets[k] = (int)offsetList[k];
            markers[k] = (int)markerList[k];
        }
    }
    public override FormatResult5 FormatValue(DateInfo date, TypeCode typeCode, object value)
    {
        return FormatValueCore(date, typeCode, value, false);
    }
    /// <summary>
    /// Any non-Blank base result is returned as is. Booleans are upper-cased with the invariant
    /// culture, so true renders as "TRUE". Int32 values are widened to double. Any other type falls
    /// back to its ToString text.
    /// </summary>
    internal FormatResult5 FormatValueCore(DateInfo date, TypeCode typeCode, object value, bool literalOnly)
    {
        FormatResult5 result = base.__n5feceb66ffc86f38d952786c(date, typeCode, value);
        if (result.adfp() != CellValueKind.Blank)
        {
            return result;
        }
        if (typeCode == TypeCode.Boolean)
        {
            Render(date, value.ToString().ToUpper(CultureInfo.InvariantCulture), result, literalOnly);
        }
        else if (typeCode == TypeCode.Int32)
        {
            Render(date, (double)(int)value, result, literalOnly);
        }
        else
        {
            switch (typeCode)
            {
                case TypeCode.Double:
                    Render(date, (double)value, result, literalOnly);
                    break;
                case TypeCode.DateTime:
                    Render(date, this.__n5feceb66ffc86f38d952786c((DateTime)value), result, literalOnly);
                    break;
                default:
                    Render(date, value.ToString(), result, literalOnly);
                    break;
            }
        }
        return result;
    }
    private void Render(DateInfo date, double number, FormatResult5 result, bool literalOnly)
    {
        // With a single segment the number is not written at all; only the first segment is
        // emitted, with a '-' in front when the number is negative. With more segments the number
        // is formatted by the matcher from TemplateHelper, or replaced by "" when literalOnly is
        // set.
        if (IsSingleSegment())
        {
            WriteFirstSegment(result, number < 0.0);
            return;
        }
        SetText(result, literalOnly ? "" : ((AsciiMatcher)TemplateHelper.adge().mmd()).__n5feceb66ffc86f38d952786c(date, TypeCode.Double, number).adfr());
    }
    private void Render(DateInfo date, string text, FormatResult5 result, bool literalOnly)
    {
        // With a single segment, literalOnly emits just the literal segment; otherwise the value
        // text replaces the output entirely.
        if (IsSingleSegment())
        {
            if (literalOnly)
            {
                WriteFirstSegment(result, false);
                return;
            }
            SetText(result, text);
            return;
        }
        if (markers != null)
        {
            result.adfn(markers);
        }
        char[] textChars = text.ToCharArray();
        // The value text fills every gap between segments. For segments "Total: " and " items"
        // with text "5", the size is 13 + 1*1 = 14, giving "Total: 5 items".
        char[] output = new char[totalLength + textChars.Length * (segments.Length - 1)];
        // Both cursors must restart at zero here, because AppendSegment advances them across the
        // whole render.
        this.writePosition = 0;
        markerIndex = 0;
        AppendSegment(output, 0, result);
        for (int i = 1; i < segments.Length; i++)
        {
            Array.Copy(textChars, 0, output, writePosition, textChars.Length);
            writePosition += textChars.Length;
            AppendSegment(output, i, result);
        }
        result.adfn(CellValueKind.String, output);
    }
    private void SetText(FormatResult5 result, string text)
    {
        // Clears the marker positions and colour so that nothing from this template sticks to
        // plain text.
        result.adfn((int[])null);
        result.adfn(Color.Empty);
        result.adfn(CellValueKind.String, text);
    }
    private void WriteFirstSegment(FormatResult5 result, bool negative)
    {
        char[] output;
        if (markers != null)
        {
            result.adfn(markers);
            for (int index = 0; index < markers.Length; index++)
            {
                // A negative value gets a '-' prepended below, so every marker moves one place to
                // the right.
                int offset = negative ? 1 + markerOffsets[index] : markerOffsets[index];
                result.adfn(index, offset);
            }
        }
        if (negative)
        {
            if (segments[0] != null)
            {
                output = new char[segments[0].Length + 1];
                Array.Copy(segments[0], 0, output, 1, segments[0].Length);
                output[0] = '-';
            }
            else
            {
                output = new char[] { '-' };
            }
        }
        else
        {
            output = segments[0] != null ? segments[0] : new char[0];
        }
        result.adfn(CellValueKind.String, output);
    }
    private void AppendSegment(char[] output, int segmentIndex, FormatResult5 result)
    {
        char[] segment;
        if (markers != null)
        {
            // Markers are placed in order, which works because ParseTemplate records them in
            // template order with non-decreasing segment indexes. The loop stops at the first
            // marker that belongs to a later segment.
            while (markerIndex < markerSegments.Length && markerSegments[markerIndex] == segmentIndex)
            {
                // A marker's final position is where this segment starts in the output plus its
                // offset inside the segment.
                result.adfn(markerIndex, writePosition + markerOffsets[markerIndex]);
                markerIndex++;
            }
        }
        segment = segments[segmentIndex];
        if (segment != null)
        {
            Array.Copy(segment, 0, output, writePosition, segment.Length);
            writePosition += segment.Length;
        }
    }
    [System.Runtime.CompilerServices.SpecialName]
    public override CellValueKind __n4e07408562bedb8b60ce05c1()
    {
        return CellValueKind.String;
    }
    public override void Visit(Visitor visitor)
    {
        return;
    }
}
