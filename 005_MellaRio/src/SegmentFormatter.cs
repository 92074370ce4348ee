/*
 * Splits a format text into literal segments at each '@' and, when a value is formatted, places
 * the value's text between consecutive segments. Tokenize fills the fields shared by the other
 * methods. vpn holds each segment's characters, with null for an empty segment, and vpo holds
 * their total length. The parallel arrays vpp, vpq and vpr give, for each '_' or '*' marker, its
 * segment, its offset within that segment and its code. FormatTypedValue goes further only when
 * the base formatter returns the General kind, and then sends the value to a numeric or a text
 * FormatContent. That text path uses the cursors vps and vpt together with CopySegment.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Text;
using System.Text.RegularExpressions;
using MellaRio.Core.Spreadsheet.Collections;

/// <summary>
/// Formats values with a format whose text is split into segments by '@' placeholders.
/// </summary>
internal partial class SegmentFormatter : CharSequenceComparer
{
    internal SegmentFormatter(FormatContext context, string format)
        : base(context, format)
    {
    }

    internal override int[] GetOffsets()
    {
        return vpr;
    }

    internal int TotalLength()
    {
        return vpo;
    }

    internal bool HasSingleSegment()
    {
        return vpn.Length < 2;
    }

    /// <summary>
    /// n '@' characters always produce n+1 segments. For example, "a"@"b" yields the segments a and
    /// b.
    /// </summary>
    protected override void Tokenize(char[] chars, int start, int end)
    {
        ArrayList segments = new ArrayList(3);
        ArrayList segmentIndexes = null;
        ArrayList offsets = null;
        ArrayList codes = null;
        StringBuilder current = new StringBuilder(end - start);
        while (start < end)
        {
            char ch = chars[start];
            switch (ch)
            {
                case '@':
                    // An '@' with nothing collected since the previous one adds null rather than
                    // an empty string, so "@@" gives three null segments.
                    if (current.Length > 0)
                    {
                        segments.Add(current.ToString());
                        current.Length = 0;
                    }
                    else
                    {
                        segments.Add(null);
                    }
                    break;
                case '[':
                    // The index returned by CharBuffers.aexu is used directly, and continue
                    // bypasses the shared increment at the loop's end.
                    start = CharBuffers.aexu(chars, start, end, null, true);
                    continue;
                case '\\':
                    // The character after a backslash is kept literally; a backslash at the very
                    // end adds nothing.
                    start++;
                    if (start < end)
                    {
                        current.Append(chars[start]);
                    }
                    break;
                case '"':
                    // Quoted characters are copied without their quotes, and the loop-end
                    // increment steps past the closing quote. An unterminated quote takes the rest
                    // of the text.
                    start++;
                    while (start < end && chars[start] != '"')
                    {
                        current.Append(chars[start]);
                        start++;
                    }
                    break;
                case '_':
                case '*':
                    // A marker needs a following character, which is consumed into its code and
                    // never added to the text, so a trailing '_' or '*' is ignored. The marker
                    // records the index of the segment being built and its offset within that
                    // segment.
                    if (start + 1 < end)
                    {
                        // The lists are created only when a marker appears, so a format without
                        // markers leaves vpr unassigned here, and later methods test vpr for null.
                        if (segmentIndexes == null)
                        {
                            segmentIndexes = new ArrayList(3);
                            offsets = new ArrayList(3);
                            codes = new ArrayList(3);
                        }
                        segmentIndexes.Add(segments.Count);
                        offsets.Add(current.Length);
                        codes.Add(FormatOutput.aexe(ch == '*', current.Length, chars[start + 1]));
                        start++;
                    }
                    break;
                default:
                    current.Append(ch);
                    break;
            }
            start++;
        }

        // The final segment is always added, as null when empty, so vpn has at least one entry.
        if (current.Length > 0)
        {
            segments.Add(current.ToString());
        }
        else
        {
            segments.Add(null);
        }

        // Null segments stay null in vpn and add nothing to vpo. For example, ab@c gives lengths 2
        // and 1, so vpo is 3.
        vpn = new char[segments.Count][];
        vpo = 0;
        for (int i = 0; i < vpn.Length; i++)
        {
            string segment = (string)segments[i];
            if (segment != null)
            {
                vpn[i] = segment.ToCharArray();
                vpo += vpn[i].Length;
            }
        }

        if (codes != null)
        {
            vpr = new int[codes.Count];
            vpp = new int[vpr.Length];
            vpq = new int[vpr.Length];
            for (int i = 0; i < vpr.Length; i++)
            {
                vpp[i] = (int)segmentIndexes[i];
                vpq[i] = (int)offsets[i];
                vpr[i] = (int)codes[i];
            }
        }
    }

    public override FormatOutput FormatValue(ConvertContext context, TypeCode typeCode, object value)
    {
        return FormatTypedValue(context, typeCode, value, false);
    }

    internal FormatOutput FormatTypedValue(ConvertContext context, TypeCode typeCode, object value, bool suppressText)
    {
        // A base result of any kind other than General is returned as it is.
        FormatOutput output = base.__n5feceb66ffc86f38d952786c(context, typeCode, value);
        if (output.aexg() != TokenKind.General)
        {
            return output;
        }
        // Booleans become uppercase text such as TRUE, Int32 is widened to double, and Decimal
        // goes through ToString. Any other type code keeps the base output.
        switch (typeCode)
        {
            case TypeCode.Boolean:
                FormatContent(context, value.ToString().ToUpper(), output, suppressText);
                break;
            case TypeCode.Int32:
                FormatContent(context, (double)(int)value, output, suppressText);
                break;
            case TypeCode.Double:
                FormatContent(context, (double)value, output, suppressText);
                break;
            case TypeCode.Decimal:
                FormatContent(context, value.ToString(), output, suppressText);
                break;
            case TypeCode.DateTime:
                FormatContent(context, this.__n5feceb66ffc86f38d952786c((DateTime)value), output, suppressText);
                break;
        }
        return output;
    }

    private void FormatContent(ConvertContext context, double value, FormatOutput output, bool suppressText)
    {
        // With no '@', the number is written by SetNumberText when CharBuffers.aext() matches a
        // fixed string after lowercasing. Otherwise only the first segment is used, with a sign
        // flag.
        if (HasSingleSegment())
        {
            if (CharBuffers.aext() != null && CharBuffers.aext().ToLower().Equals(RecordTableEnumerator.b("", 3)))
            {
                SetNumberText(output, value);
                return;
            }
            ApplySegments(output, value < 0d);
            return;
        }

        string text;
        if (suppressText)
        {
            text = "";
        }
        else
        {
            // With several segments the number is not spliced into them; the whole output becomes
            // this formatter's text, or an empty string when suppressText is set.
            text = ((CharSequenceComparer)CharBuffers.aexv().oax()).__n5feceb66ffc86f38d952786c(context, TypeCode.Double, value).aexi();
        }
        SetText(output, text);
    }

    private void SetNumberText(FormatOutput output, double value)
    {
        string text = FormatDouble(value);
        output.aexe(TokenKind.Text, text);
    }

    internal static string FormatDouble(double value)
    {
        // Formats with a fixed pattern, then applies two regex replacements; the second maps each
        // match through ReplaceDigit.
        string text = value.ToString(RecordTableEnumerator.b("", 7));
        string trimmed = Regex.Replace(text, RecordTableEnumerator.b("", 7), RecordTableEnumerator.b("", 7));
        return Regex.Replace(trimmed, RecordTableEnumerator.b("", 7), new MatchEvaluator(ReplaceDigit));
    }

    private void FormatContent(ConvertContext context, string text, FormatOutput output, bool suppressText)
    {
        if (HasSingleSegment())
        {
            if (suppressText)
            {
                ApplySegments(output, false);
                return;
            }
            SetText(output, text);
            return;
        }

        // The marker codes are set before CopySegment fills in their positions.
        if (vpr != null)
        {
            output.aexe(vpr);
        }
        char[] textChars = text.ToCharArray();
        // The size is the total segment length plus one copy of the text per gap. For segments x
        // and y (vpo 2) and text ab, that is 2 + 2*1 = 4 characters, giving xaby.
        char[] buffer = new char[vpo + textChars.Length * (vpn.Length - 1)];
        // vps is the write position and vpt the next marker, and both are fields that CopySegment
        // advances, so they must be reset for each build.
        vps = 0;
        vpt = 0;
        CopySegment(buffer, 0, output);
        for (int i = 1; i < vpn.Length; i++)
        {
            Array.Copy(textChars, 0, buffer, vps, textChars.Length);
            vps += textChars.Length;
            CopySegment(buffer, i, output);
        }
        output.aexe(TokenKind.Text, buffer);
    }

    private void SetText(FormatOutput output, string text)
    {
        // Markers and color are cleared so that nothing from the segments applies to the
        // replacement text.
        output.aexe((int[])null);
        output.aexe(Color.Empty);
        output.aexe(TokenKind.Text, text);
    }

    private void ApplySegments(FormatOutput output, bool negative)
    {
        if (vpr != null)
        {
            output.aexe(vpr);
            for (int i = 0; i < vpr.Length; i++)
            {
                // A negative value shifts each marker one place right to make room for the leading
                // '-'.
                output.aexe(i, negative ? 1 + vpq[i] : vpq[i]);
            }
        }

        char[] text;
        // Only the first segment is used. A null first segment gives just "-" when negative, or
        // empty text otherwise.
        if (negative)
        {
            if (vpn[0] != null)
            {
                text = new char[vpn[0].Length + 1];
                Array.Copy(vpn[0], 0, text, 1, vpn[0].Length);
                text[0] = '-';
            }
            else
            {
                text = new char[] { '-' };
            }
        }
        else if (vpn[0] != null)
        {
            text = vpn[0];
        }
        else
        {
            text = new char[0];
        }
        output.aexe(TokenKind.Text, text);
    }

    private void CopySegment(char[] buffer, int segment, FormatOutput output)
    {
        if (vpr != null)
        {
            // Relies on markers being ordered by segment, as Tokenize records them in scan order.
            // Each marker's absolute position is vps plus its offset, so offset 1 with vps 3 gives
            // 4.
            while (vpt < vpp.Length && vpp[vpt] == segment)
            {
                output.aexe(vpt, vps + vpq[vpt]);
                vpt++;
            }
        }

        char[] chars = vpn[segment];
        if (chars != null)
        {
            Array.Copy(chars, 0, buffer, vps, chars.Length);
            vps += chars.Length;
        }
    }

    public override TokenKind __n4e07408562bedb8b60ce05c1()
    {
        return TokenKind.Text;
    }

    public override void Accept(ExpressionVisitor visitor)
    {
    }

    private static string ReplaceDigit(Match match)
    {
        // Indexes a fixed table by the match's first character code minus 45, then strips a fixed
        // string from the result.
        char mapped = RecordTableEnumerator.b("", 6)[match.Value[0] - 45];
        return mapped.ToString().Replace(RecordTableEnumerator.b("", 6), "");
    }
}
