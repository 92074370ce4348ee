/*
 * Parses a text format into pieces split at each '@' and formats a value by inserting its text
 * between those pieces. ParseSegments fills the segment, total-length and literal arrays that
 * every print method reads. ConvertValueWith first lets the base handle the value and only goes on
 * when the result is Pending, then chooses a print path by type code. For multi-piece formats,
 * strings are spliced in at every '@' and numbers are printed as plain converted text.
 * Single-piece formats print the piece itself, with a leading '-' for negative numbers.
 * outputPosition and literalIndex are working state shared by PrintString and PrintSegment during
 * one call.
 */
using System;
using System.Collections;
using System.Text;
using System.Drawing;
using MellaRio.Core.Spreadsheet.Collections;

internal class SegmentPattern : ConverterBase
{
    /// <summary>
    /// One entry per piece, so the count is the number of '@' plus one; an empty piece is stored as
    /// null, so "@" gives two null entries.
    /// </summary>
    private char[][] segments;
    private int totalLength;
    /// <summary>
    /// These three arrays run in parallel, one entry per '*' or '_' pair: the piece index it
    /// occurred in, its offset within that piece's text, and the value built by FormatOutput.aerg.
    /// </summary>
    private int[] literalSegments;
    private int[] literalPositions;
    private int[] literalValues;
    private int outputPosition;
    private int literalIndex;

    #region Constructors

    internal SegmentPattern(FormatContext context, string format)
        : base(context, format)
    {
    }

    #endregion

    /// <summary>
    /// Returns the literal values array, which stays null when the format had no '*' or '_' pair.
    /// </summary>
    internal override int[] SegmentLengths
    {
        get { return literalValues; }
    }

    internal int TotalLength
    {
        get { return totalLength; }
    }

    /// <summary>
    /// True when the format had no '@', since a format with no '@' yields exactly one piece.
    /// </summary>
    internal bool IsSingleSegment
    {
        get { return segments.Length < 2; }
    }

    public override ValueKind2 __n4e07408562bedb8b60ce05c1
    {
        get { return ValueKind2.Text; }
    }

    #region Parse Section

    protected override void ParseSegments(char[] format, int start, int end)
    {
        System.Collections.ArrayList buffers = new System.Collections.ArrayList(3);
        ArrayList literalSegmentList = null;
        ArrayList literalPositionList = null;
        ArrayList literalValueList = null;

        StringBuilder strBuffer = new StringBuilder(end - start);
        while (start < end)
        {
            char chr = format[start];
            switch (chr)
            {
                case '"':
                    ++start;
                    // Copies up to the closing quote; the quote itself is then skipped by the
                    // shared increment at the loop end, and an unclosed quote consumes the rest of
                    // the format.
                    while (start < end && format[start] != '"')
                    {
                        strBuffer.Append(format[start]);
                        ++start;
                    }
                    break;
                case '*':
                case '_':
                    // A trailing '*' or '_' with nothing after it is dropped; otherwise the next
                    // character is recorded but never added to the text.
                    if (start + 1 < end)
                    {
                        if (literalSegmentList == null)
                        {
                            literalSegmentList = new ArrayList(3);
                            literalPositionList = new ArrayList(3);
                            literalValueList = new ArrayList(3);
                        }

                        // buffers.Count is the number of '@' seen so far, and strBuffer is cleared
                        // at each '@', so these record the piece index and an offset within that
                        // piece.
                        literalSegmentList.Add(buffers.Count);
                        literalPositionList.Add(strBuffer.Length);
                        literalValueList.Add(FormatOutput.aerg(format[start] == '*', strBuffer.Length, format[start + 1]));
                        ++start;
                    }
                    break;
                case '@':
                    if (strBuffer.Length > 0)
                    {
                        buffers.Add(strBuffer.ToString());
                        strBuffer.Length = 0;
                    }
                    else
                    {
                        buffers.Add(null);
                    }
                    break;
                case '[':
                    // The helper returns the position after the bracketed part, and continue skips
                    // the shared increment so that position is used as is.
                    start = FormatEnvironment.aerw(format, start, end, (StringBuilder)null, true);
                    continue;
                case '\\':
                    ++start;
                    // A trailing backslash adds nothing; otherwise the escaped character is kept
                    // literally.
                    if (start < end)
                        strBuffer.Append(format[start]);
                    break;
                default:
                    {
                        strBuffer.Append(format[start]);
                        break;
                    }
            }

            ++start;
        }

        // The last piece is always added, so segments has at least one entry even for an empty
        // format.
        if (strBuffer.Length > 0)
        {
            buffers.Add(strBuffer.ToString());
        }
        else
        {
            buffers.Add(null);
        }

        segments = new char[buffers.Count][];
        totalLength = 0;
        for (int i = 0; i < segments.Length; i++)
        {
            object segment = buffers[i];
            if (segment != null)
            {
                segments[i] = ((string)segment).ToCharArray();
                totalLength += segments[i].Length;
            }
        }

        // Without any '*' or '_' pair the literal arrays stay null, which each print method tests
        // before using them.
        if (literalValueList == null)
        {
            return;
        }

        literalValues = new int[literalValueList.Count];
        literalSegments = new int[literalValues.Length];
        literalPositions = new int[literalValues.Length];
        for (int i = 0; i < literalValues.Length; i++)
        {
            literalSegments[i] = (int)literalSegmentList[i];
            literalPositions[i] = (int)literalPositionList[i];
            literalValues[i] = (int)literalValueList[i];
        }
    }

    #endregion

    #region Methods

    public override FormatOutput ConvertValue(FormatContext2 context, TypeCode fieldType, object value)
    {
        return this.ConvertValueWith(context, fieldType, value, false);
    }

    internal FormatOutput ConvertValueWith(FormatContext2 context, TypeCode fieldType, object value, bool suppressText)
    {
        // Any result other than Pending is returned untouched; type codes not listed below also
        // leave the buffer as the base returned it.
        FormatOutput buffer = base.__n5feceb66ffc86f38d952786c(context, fieldType, value);
        if (buffer.aeri() != ValueKind2.Pending)
        {
            return buffer;
        }

        switch (fieldType)
        {
            case TypeCode.Boolean:
                // Prints booleans in upper case, so true becomes "TRUE".
                this.PrintString(context, value.ToString().ToUpper(), buffer, suppressText);
                break;

            case TypeCode.Double:
                this.PrintDouble(context, (double)value, buffer, suppressText);
                break;

            case TypeCode.Decimal:
                this.PrintString(context, value.ToString(), buffer, suppressText);
                break;

            case TypeCode.DateTime:
                this.__n5feceb66ffc86f38d952786c((DateTime)value);
                // Dates are turned into a number by the base helper and printed like any double.
                this.PrintDouble(context, this.__n5feceb66ffc86f38d952786c((DateTime)value), buffer, suppressText);
                break;

            case TypeCode.Int32:
                this.PrintDouble(context, (double)(int)value, buffer, suppressText);
                break;
        }

        return buffer;
    }

    private void PrintDouble(FormatContext2 context, double value, FormatOutput buffer, bool suppressText)
    {
        // A single-piece format prints either a default number text, when the environment mode
        // matches, or the piece with a sign.
        if (IsSingleSegment)
        {
            string mode = FormatEnvironment.aerv();
            if (mode != null && mode.ToLower().Equals(RecordTableEnumerator.b("", 2)))
            {
                PrintDoubleDefault(buffer, value);
                return;
            }

            PrintSegments(buffer, value < 0d);
            return;
        }

        string text;
        // Multi-piece formats print the number through the converter the environment supplies, or
        // as empty text when suppressText is set, with no literal or color data.
        if (suppressText)
        {
            text = "";
        }
        else
        {
            text = ((ConverterBase)FormatEnvironment.aerx().nwm()).__n5feceb66ffc86f38d952786c(context, TypeCode.Double, (object)value).aerk();
        }
        PrintText(buffer, text);
    }

    private void PrintDoubleDefault(FormatOutput buffer, double value)
    {
        string str = ChangeExponentSign(value);
        buffer.aerg(ValueKind2.Text, str);
    }

    private static string ChangeExponentSign(double value)
    {
        string newValue = value.ToString(RecordTableEnumerator.b("", 5));
        newValue = System.Text.RegularExpressions.Regex.Replace(newValue, RecordTableEnumerator.b("", 5), RecordTableEnumerator.b("", 5));
        return System.Text.RegularExpressions.Regex.Replace(newValue, RecordTableEnumerator.b("", 5), Replacer);
    }

    static string Replacer(System.Text.RegularExpressions.Match m)
    {
        // The match's first character, taken as a distance from '-', picks a character from the
        // lookup string, so it has to fall inside that string.
        char c = RecordTableEnumerator.b("", 3)[m.Value[0] - '-'];
        return c.ToString().Replace(RecordTableEnumerator.b("", 3), "");
    }

    private void PrintString(FormatContext2 context, string value, FormatOutput buffer, bool suppressText)
    {
        // With one piece, suppressText prints only that piece, never signed; otherwise the value
        // alone is printed as plain text.
        if (IsSingleSegment)
        {
            if (suppressText)
            {
                PrintSegments(buffer, false);
            }
            else
            {
                PrintText(buffer, value);
            }
            return;
        }

        if (literalValues != null)
        {
            buffer.aerg(literalValues);
        }

        char[] valueChars = value.ToCharArray();
        // The value is inserted once per '@'; for "a@b" and "xy" the size is 2 + 2 × 1 = 4, giving
        // "axyb", and null pieces add nothing.
        char[] outBuffer = new char[totalLength + valueChars.Length * (segments.Length - 1)];
        // Both cursors are fields, so they are reset on each call; stale values would start
        // writing past the earlier output.
        outputPosition = 0;
        literalIndex = 0;
        PrintSegment(outBuffer, 0, buffer);
        for (int segmentIndex = 1; segmentIndex < segments.Length; segmentIndex++)
        {
            Array.Copy(valueChars, 0, outBuffer, outputPosition, valueChars.Length);
            outputPosition += valueChars.Length;
            PrintSegment(outBuffer, segmentIndex, buffer);
        }

        buffer.aerg(ValueKind2.Text, outBuffer);
    }

    private void PrintText(FormatOutput buffer, string text)
    {
        // Clears any literal data and color left from an earlier step before setting plain text.
        buffer.aerg((int[])null);
        buffer.aerg(Color.Empty);
        buffer.aerg(ValueKind2.Text, text);
    }

    private void PrintSegments(FormatOutput buffer, bool negative)
    {
        if (literalValues != null)
        {
            buffer.aerg(literalValues);
            for (int i = 0; i < literalValues.Length; i++)
            {
                // A negative number gets a '-' prepended, so each literal offset moves right by
                // one: piece "kg" becomes "-kg" and offset 2 becomes 3.
                buffer.aerg(i, negative ? 1 + literalPositions[i] : literalPositions[i]);
            }
        }

        char[] chars;
        if (!negative)
        {
            // Only the first piece is printed; a null piece prints as empty or as "-" alone.
            if (segments[0] != null)
            {
                chars = segments[0];
            }
            else
            {
                chars = new char[0];
            }
        }
        else if (segments[0] != null)
        {
            chars = new char[segments[0].Length + 1];
            Array.Copy(segments[0], 0, chars, 1, segments[0].Length);
            chars[0] = '-';
        }
        else
        {
            chars = new char[1];
            chars[0] = '-';
        }

        buffer.aerg(ValueKind2.Text, chars);
    }

    private void PrintSegment(char[] outBuffer, int segmentIndex, FormatOutput buffer)
    {
        if (literalValues != null)
        {
            // Literals are stored in ascending piece order and literalIndex carries over between
            // pieces, so each piece reports only its own; for "a@b*x" with "xy", offset 1 in piece
            // 1 lands at 3 + 1 = 4.
            while (literalIndex < literalSegments.Length && literalSegments[literalIndex] == segmentIndex)
            {
                buffer.aerg(literalIndex, outputPosition + literalPositions[literalIndex]);
                ++literalIndex;
            }
        }

        char[] segment = segments[segmentIndex];
        if (segment != null)
        {
            Array.Copy(segment, 0, outBuffer, outputPosition, segment.Length);
            outputPosition += segment.Length;
        }
    }

    public override void Accept(Visitor visitor)
    {
    }

    #endregion
}
