/*
 * Turns a text format pattern into literal segments split at each '@', then renders a value by
 * writing its text into every gap between segments. SplitSegments fills segments and totalLength,
 * and, when '*' or '_' markers occur, the parallel arrays sourceStarts, sourceLengths and
 * targetIndexes; the write methods read these, so it has to run before any value is converted.
 * ConvertValueWithFlag picks a writer by the value's type code, and WriteText, WriteSigned and
 * WritePlain set the result's text and marker positions. WriteText and CopySegment share
 * writeOffset and segmentCursor during one rendering.
 */
using System;
using System.Collections;
using System.Text;

internal partial class FormattedTextTokenizer : FormatValueWriter
{
    internal FormattedTextTokenizer(FormatContext formatContext, string pattern)
        : base(formatContext, pattern)
    {
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal override int[] SegmentPositions()
    {
        return targetIndexes;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal int TotalLength()
    {
        return totalLength;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal bool IsSingleSegment()
    {
        // SplitSegments always adds a final segment, so there is one more segment than '@'
        // characters, and this is true only when the pattern had no '@'.
        return segments.Length < 2;
    }

    protected override void SplitSegments(char[] chars, int index, int end)
    {
        ArrayList ret, fstPositions, fstLengths, saPositions;
        StringBuilder curText;
        int i;
        char ch;
        ret = new ArrayList(3);
        fstPositions = null;
        fstLengths = null;
        saPositions = null;
        curText = new StringBuilder(end - index);
        while (index < end)
        {
            ch = chars[index];
            switch (ch)
            {
                // Quoted text is copied literally up to the closing quote, which the index++ at
                // the loop end skips; an unterminated quote copies through to the end.
                case '"':
                    index++;
                    while (index < end && chars[index] != '"')
                    {
                        curText.Append(chars[index]);
                        index++;
                    }
                    break;
                // Closes the current segment; an empty one is stored as null, so a pattern of just
                // "@" yields two null segments.
                case '@':
                    if (curText.Length > 0)
                        ret.Add(curText.ToString());
                    else ret.Add(null);
                    curText.Length = 0;
                    break;
                case '[':
                    // SkipBracket returns the index past the bracketed section; continue avoids
                    // the index++ at the loop end.
                    index = NumberFormats.SkipBracket(chars, index, end, null, true);
                    continue;
                case '\\':
                    // Escapes the next character; a trailing backslash is dropped.
                    index++;
                    if (index < end)
                        curText.Append(chars[index]);
                    break;
                case '*':
                case '_':
                    // A marker counts only if another character follows; the marker and that
                    // character are both consumed, here and by the loop's index++, without
                    // entering the text, and a marker at the very end is dropped.
                    if (index + 1 < end)
                    {
                        if (fstPositions == null)
                        {
                            fstPositions = new ArrayList(3);
                            fstLengths = new ArrayList(3);
                            saPositions = new ArrayList(3);
                        }
                        // Records the segment number (segments closed so far), the offset inside
                        // it and the encoded position; entries are added in scan order, so segment
                        // numbers never decrease, which CopySegment relies on.
                        fstPositions.Add(ret.Count);
                        fstLengths.Add(curText.Length);
                        saPositions.Add(ResultWriter.EncodePosition(ch == '*', curText.Length, chars[index + 1]));
                        index++;
                    }
                    break;
                default:
                    curText.Append(ch);
                    break;
            }
            index++;
        }
        // The text after the last '@', or the whole pattern, becomes the final segment.
        if (curText.Length > 0)
            ret.Add(curText.ToString());
        else ret.Add(null);
        segments = new char[ret.Count][];
        totalLength = 0;
        for (i = 0; i < segments.Length; i++)
        {
            object o = ret[i];
            if (o != null)
            {
                segments[i] = ((string)o).ToCharArray();
                totalLength += segments[i].Length;
            }
        }
        // The three marker arrays are built only when at least one marker was found.
        if (saPositions != null)
        {
            targetIndexes = new int[saPositions.Count];
            sourceStarts = new int[targetIndexes.Length];
            sourceLengths = new int[targetIndexes.Length];
            for (i = 0; i < targetIndexes.Length; i++)
            {
                sourceStarts[i] = (int)fstPositions[i];
                sourceLengths[i] = (int)fstLengths[i];
                targetIndexes[i] = (int)saPositions[i];
            }
        }
    }

    public override ResultWriter ConvertValue(FormatSpec spec, System.TypeCode typeCode, object value)
    {
        return ConvertValueWithFlag(spec, typeCode, value, false);
    }

    internal ResultWriter ConvertValueWithFlag(FormatSpec spec, System.TypeCode typeCode, object value, bool flag)
    {
        ResultWriter ret;
        ret = base.CreateResult(spec, typeCode, value);
        // A result that CreateResult has already settled is returned as is; only Pending results
        // are written here.
        if (ret.GetKind() != ValueKind2.Pending)
            return ret;
        switch (typeCode)
        {
            case System.TypeCode.Boolean:
                // Booleans are written as their upper-cased ToString text.
                WriteText(spec, value.ToString().ToUpper(), ret, flag);
                break;
            case System.TypeCode.Int32:
                WriteNumber(spec, (int)value, ret, flag);
                break;
            case System.TypeCode.Double:
                WriteNumber(spec, (double)value, ret, flag);
                break;
            case System.TypeCode.DateTime:
                // Dates take the numeric path as serial date numbers.
                WriteNumber(spec, ToSerialDate((System.DateTime)value), ret, flag);
                break;
            default:
                WriteText(spec, value.ToString(), ret, flag);
                break;
        }
        return ret;
    }

    private void WriteNumber(FormatSpec spec, double number, ResultWriter result, bool flag)
    {
        ResultWriter constantsTable;
        if (IsSingleSegment())
        {
            // With a single segment the number's digits are not written: a format named
            // "constants", in any case, gets scientific text, and any other gets the literal
            // segment with a leading '-' for negative numbers.
            if ((NumberFormats.FormatName() != null) && NumberFormats.FormatName().ToLower().Equals("constants"))
                WriteScientific(result, number);
            else WriteSigned(result, number < 0);
        }
        else
        {
            constantsTable = result;
            string str;
            // With several segments the segments are ignored: the flag gives empty text, otherwise
            // the current number format's writer formats the number.
            if (flag)
                str = "";
            else
                str = ((FormatValueWriter)NumberFormats.Current().GetWriter()).CreateResult(spec, System.TypeCode.Double, number).GetText();
            WritePlain(constantsTable, str);
        }
    }

    private void WriteScientific(ResultWriter result, double number)
    {
        string str;
        str = FormatNumber(number);
        result.SetText(ValueKind2.Text, str);
    }

    internal static string FormatNumber(double number)
    {
        string str;
        // Formats with "E", turns every '-' into '?', then hands each '?' with any following zeros
        // and the next digit to ReplaceExponent.
        str = number.ToString("E");
        return System.Text.RegularExpressions.Regex.Replace(
            System.Text.RegularExpressions.Regex.Replace(str, @"-", "?"), @"\?[0]*([0-9])", matchEvaluator ?? (matchEvaluator = new System.Text.RegularExpressions.MatchEvaluator(ReplaceExponent)));
    }

    private void WriteText(FormatSpec spec, string text, ResultWriter result, bool flag)
    {
        if (IsSingleSegment())
        {
            if (flag)
                WriteSigned(result, false);
            else
                WritePlain(result, text);
        }
        else
        {
            char[] chArr;
            int iTop;
            if (targetIndexes != null)
                result.SetPositions(targetIndexes);
            chArr = text.ToCharArray();
            // The buffer fits exactly: all literal characters plus one copy of the text per gap;
            // segments "x" and "y" with text "ab" give 2 + 2×1 = 4 characters, "xaby".
            char[] chs = new char[totalLength + chArr.Length * (segments.Length - 1)];
            // Reset on each call because CopySegment advances both fields.
            writeOffset = 0;
            segmentCursor = 0;
            this.CopySegment(chs, 0, result);
            for (iTop = 1; iTop < segments.Length; iTop++)
            {
                System.Array.Copy(chArr, 0, chs, writeOffset, chArr.Length);
                writeOffset += chArr.Length;
                this.CopySegment(chs, iTop, result);
            }
            result.SetText(ValueKind2.Text, chs);
        }
    }

    private void WritePlain(ResultWriter result, string text)
    {
        // Plain output carries no marker positions and an empty color.
        result.SetPositions((int[])null);
        result.SetColor(System.Drawing.Color.Empty);
        result.SetText(ValueKind2.Text, text);
    }

    private void WriteSigned(ResultWriter result, bool negative)
    {
        int i;
        char[] arr;
        if (targetIndexes != null)
        {
            result.SetPositions(targetIndexes);
            for (i = 0; i < targetIndexes.Length; i++)
            {
                // A leading '-' shifts every marker one place right, so negative values add 1 to
                // the in-segment offset.
                if (negative)
                    result.SetPosition(i, 1 + sourceLengths[i]);
                else result.SetPosition(i, sourceLengths[i]);
            }
        }
        if (negative)
        {
            // Only segment 0 is read, since callers reach this only with a single segment; a null
            // segment gives just "-" or empty text.
            if (segments[0] != null)
            {
                char[] bytesTemp;
                bytesTemp = new char[segments[0].Length + 1];
                System.Array.Copy(segments[0], 0, bytesTemp, 1, segments[0].Length);
                bytesTemp[0] = '-';
                arr = bytesTemp;
            }
            else arr = new char[1] { '-' };
        }
        else if (segments[0] != null)
            arr = segments[0];
        else arr = new char[0];
        result.SetText(ValueKind2.Text, arr);
    }

    private void CopySegment(char[] target, int segment, ResultWriter result)
    {
        char[] sa;
        if (targetIndexes != null)
        {
            // Each marker recorded for this segment gets its output position, the current write
            // offset plus its offset inside the segment; for pattern a@b*x and text Q, "a" and "Q"
            // end at offset 2, so the marker gets 2 + 1 = 3, just after "b".
            while (segmentCursor < sourceStarts.Length && sourceStarts[segmentCursor] == segment)
            {
                result.SetPosition(segmentCursor, writeOffset + sourceLengths[segmentCursor]);
                segmentCursor++;
            }
        }
        sa = segments[segment];
        if (sa != null)
        {
            System.Array.Copy(sa, 0, target, writeOffset, sa.Length);
            writeOffset += sa.Length;
        }
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override ValueKind2 ResultKind()
    {
        return ValueKind2.Text;
    }

    public override void Accept(FormatDataSource source)
    {
    }

    private static string ReplaceExponent(System.Text.RegularExpressions.Match match)
    {
        return "θιικλμνξοπρςStuu"[match.Value[0] - '-'].ToString().Replace("_", "");
    }
}
