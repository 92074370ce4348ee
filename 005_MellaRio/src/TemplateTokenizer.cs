/*
 * Parses a text format template into literal segments split at '@' and records field markers
 * written with '*' or '_'. It then formats values by splicing them between those segments.
 * Tokenize fills segments, totalLength and the parallel field arrays. FormatValue first defers to
 * the base conversion and handles only results still marked Unformatted. With a single segment,
 * the output is the template text plus field positions. With several segments, text values are
 * inserted at each '@'. The position and fieldIndex fields are instance state reset by each
 * FormatText call.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Text;
using System.Runtime.InteropServices;
internal class TemplateTokenizer : FormatConverter
{
    private char[][] segments;
    private int totalLength;
    private int[] fieldSegments;
    private int[] fieldOffsets;
    private int[] fields;
    private int position;
    private int fieldIndex;

    internal TemplateTokenizer(FormatContext A_0, string A_1)
        : base(A_0, A_1) { }
    internal override int[] FieldWidths
    {
        get { return fields; }
    }
    internal int TotalLength
    {
        get { return totalLength; }
    }
    internal bool IsSingleSegment
    {
        get { return segments.Length < 2; }
    }
    protected override void Tokenize(char[] A_0, int A_1, int A_2)
    {
        // parts holds one entry per segment, with null for an empty one. The three lazily created
        // lists run in parallel, one entry per field marker.
        ArrayList parts = new ArrayList(3);
        ArrayList partIndexes = null;
        ArrayList offsets = null;
        ArrayList codes = null;
        StringBuilder text =
            new StringBuilder(A_2 - A_1);
        while (A_1 < A_2)
        {
            switch (A_0[A_1])
            {
                case '[':
                    // Bracketed sections are skipped. The continue uses the returned index as is,
                    // without the trailing increment.
                    A_1 = CultureProvider.SkipBracket
                        (A_0, A_1, A_2, null, true);
                    continue;
                case '\"':
                    // Quoted text is copied literally up to the closing quote, which the final
                    // increment then steps past. An unterminated quote consumes the rest of the
                    // input.
                    while (++A_1 < A_2 && A_0[A_1] != '\"')
                        text.Append(A_0[A_1]);
                    break;
                case '\\':
                    // A backslash makes the next character literal. A trailing backslash adds
                    // nothing.
                    if (++A_1 < A_2)
                        text.Append(A_0[A_1]);
                    break;
                case '@':
                    // Each '@' closes the current segment. For example, "a@b" gives segments "a"
                    // and "b", while "@" alone gives two null segments.
                    if (text.Length > 0)
                    {
                        parts.Add(text.ToString());
                        text.Length = 0;
                    }
                    else
                        parts.Add(null);
                    break;
                case '*':
                case '_':
                    // A marker that is the last character is ignored. Otherwise the field records
                    // the current segment index, its offset in that segment's text, and a code
                    // built from the following character, which is also consumed.
                    if (A_1 + 1 >= A_2)
                        break;
                    if (partIndexes == null)
                    {
                        partIndexes = new ArrayList(3);
                        offsets = new ArrayList(3);
                        codes = new ArrayList(3);
                    }
                    partIndexes.Add(parts.Count);
                    offsets.Add(text.Length);
                    codes.Add(FormatResult.EncodeField
                        (A_0[A_1] == '*', text.Length, A_0[A_1 + 1]));
                    A_1++;
                    break;
                default:
                    text.Append(A_0[A_1]);
                    break;
            }
            A_1++;
        }
        // The remaining text always adds a final segment, so there is one more segment than there
        // are '@' markers.
        if (text.Length > 0)
            parts.Add(text.ToString());
        else
            parts.Add(null);
        segments = new char[parts.Count][];
        totalLength = 0;
        for (int level = 0; level < segments.Length; level++)
        {
            object part = parts[level];
            // Empty segments stay null in the array and add nothing to totalLength.
            if (part == null)
                continue;
            segments[level] = ((string)part).ToCharArray();
            totalLength += segments[level].Length;
        }
        if (codes == null)
            return;
        fields = new int[codes.Count];
        fieldSegments = new int[fields.Length];
        fieldOffsets = new int[fields.Length];
        for (int frame = 0; frame < fields.Length; frame++)
        {
            fieldSegments[frame] = (int)partIndexes[frame];
            fieldOffsets[frame] = (int)offsets[frame];
            fields[frame] = (int)codes[frame];
        }
    }
    public override FormatResult Format(FormatContext2 A_0,
        TypeCode A_1, object A_2)
    {
        return FormatValue(A_0, A_1, A_2, false);
    }
    internal FormatResult FormatValue(FormatContext2 A_0,
        TypeCode A_1, object A_2, bool A_3)
    {
        FormatResult result = base.ConvertValue(A_0, A_1, A_2);
        if (result.GetCode() != ErrorCode.Unformatted)
            return result;
        switch (A_1)
        {
            case TypeCode.Boolean:
                // Booleans are shown as upper-case text, for example TRUE.
                FormatText(A_0, A_2.ToString().ToUpper(), result, A_3);
                break;
            case TypeCode.Int32:
                FormatNumber(A_0, (double)(int)A_2, result, A_3);
                break;
            case TypeCode.Double:
                FormatNumber(A_0, (double)A_2, result, A_3);
                break;
            case TypeCode.DateTime:
                // Dates are formatted as their serial number.
                var sertime = ToSerialDate((DateTime)A_2);
                FormatNumber(A_0, sertime, result, A_3);
                break;
            case TypeCode.Decimal:
            default:
                FormatText(A_0, A_2.ToString(), result, A_3);
                break;
        }
        return result;
    }
    private void FormatNumber(FormatContext2 A_0,
        double A_1, FormatResult A_2, bool A_3)
    {
        // With a single segment, the number's digits are not shown: the output is the template
        // text, with a leading '-' when the value is negative. Otherwise the result is the number
        // in the current culture's general format, or empty when A_3 is set, with fields and color
        // cleared.
        if (IsSingleSegment)
        {
            ApplyFields(A_2, A_1 < 0);
            return;
        }
        SetText(A_2, A_3 ? "" :
            ((FormatConverter)CultureProvider.GetCurrent().GetGeneralFormat()).ConvertValue
                (A_0, TypeCode.Double, A_1).GetText());
    }
    private void FormatText(FormatContext2 A_0,
        string A_1, FormatResult A_2, bool A_3)
    {
        if (IsSingleSegment)
        {
            if (A_3)
                ApplyFields(A_2, false);
            else
                SetText(A_2, A_1);
            return;
        }
        if (fields != null)
            A_2.SetFields(fields);
        char[] value = A_1.ToCharArray();
        // The buffer holds the segment text plus one copy of the value per '@'. For example,
        // segments "<" and ">" with value "x" give 2 + 1*1 = 3 characters, producing "<x>".
        char[] buffer = new char[totalLength +
            value.Length * (segments.Length - 1)];
        position = 0;
        fieldIndex = 0;
        // Field positions are assigned as each segment is copied, so position must start at 0 and
        // fieldIndex must advance in segment order.
        CopySegment(buffer, 0, A_2);
        for (int level = 1; level < segments.Length; level++)
        {
            System.Array.Copy(value, 0, buffer, position, value.Length);
            position += value.Length;
            CopySegment(buffer, level, A_2);
        }
        A_2.SetValue(ErrorCode.Text, buffer);
    }
    private void SetText(FormatResult A_0, string A_1)
    {
        A_0.SetFields((int[])null);
        A_0.SetColor(Color.Empty);
        A_0.SetValue(ErrorCode.Text, A_1);
    }
    private void ApplyFields(FormatResult A_0, bool A_1)
    {
        if (fields != null)
        {
            A_0.SetFields(fields);
            for (int index = 0; index < fields.Length; index++)
                A_0.SetFieldPosition(index,
                    A_1 ? 1 + fieldOffsets[index] : fieldOffsets[index]);
        }
        char[] text;
        if (!A_1)
            text = segments[0] != null ? segments[0] : new char[0];
        else if (segments[0] != null)
        {
            text = new char[segments[0].Length + 1];
            System.Array.Copy(segments[0], 0, text, 1, segments[0].Length);
            text[0] = '-';
        }
        else
            text = new char[] { '-' };
        A_0.SetValue(ErrorCode.Text, text);
    }
    private void CopySegment(char[] A_0, int A_1, FormatResult A_2)
    {
        if (fields != null)
            while (fieldIndex < fieldSegments.Length &&
                fieldSegments[fieldIndex] == A_1)
            {
                A_2.SetFieldPosition(fieldIndex,
                    position + fieldOffsets[fieldIndex]);
                fieldIndex++;
            }
        char[] segment = segments[A_1];
        // A null segment still gets its fields positioned but copies no characters.
        if (segment == null)
            return;
        System.Array.Copy(segment, 0,
            A_0, position, segment.Length);
        position += segment.Length;
    }
    public override ErrorCode ResultCode
    {
        get { return ErrorCode.Text; }
    }

    public override void Accept(FormatInfo A_0)
    {
        return;
    }
}
