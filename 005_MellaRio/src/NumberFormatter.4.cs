using System;
using System.Text;
using System.Collections;
using System.Drawing;
using System.Text.RegularExpressions;

internal partial class NumberFormatter : CharComparer
{
    internal NumberFormatter(FormatContext context, string format)
        : base(context, format) { }

    internal override int[] Widths()
    {
        return markerWidths;
    }
    internal int TotalLength()
    {
        return totalLength;
    }
    internal bool IsSingleSegment()
    {
        return segments.Length < 2;
    }
    protected override void Tokenize(char[] chars, int start, int end)
    {
        ArrayList segmentList = new ArrayList(3);
        ArrayList markerSegmentList = null;
        ArrayList markerPositionList = null;
        ArrayList markerWidthList = null;

        StringBuilder current = new StringBuilder(end - start);

        while (start < end)
        {
            char ch = chars[start];

            switch (ch)
            {
                case '\\':
                    {
                        start++;

                        if (start < end)
                            current.Append(chars[start]);

                        break;
                    }

                case '[':
                    {
                        start = ConverterOptions.SkipSection(chars, start, end, null, true);
                        continue;
                    }

                case '"':
                    {
                        start++;

                        while (start < end && chars[start] != '"')
                        {
                            current.Append(chars[start]);
                            start++;
                        }

                        break;
                    }

                case '*':
                case '_':
                    {
                        if (start + 1 >= end)
                            break;

                        if (markerSegmentList == null)
                        {
                            markerSegmentList = new ArrayList(3);
                            markerPositionList = new ArrayList(3);
                            markerWidthList = new ArrayList(3);
                        }

                        markerSegmentList.Add(segmentList.Count);
                        markerPositionList.Add(current.Length);
                        markerWidthList.Add(ConversionResult.EncodeWidth(ch == '*', current.Length, chars[start + 1]));

                        start++;

                        break;
                    }

                case '@':
                    {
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
                    }

                default:
                    current.Append(ch);
                    break;
            }

            start++;
        }

        if (current.Length > 0)
            segmentList.Add(current.ToString());
        else
            segmentList.Add(null);

        segments = new char[segmentList.Count][];
        totalLength = 0;

        for (int i = 0; i < segments.Length; i++)
        {
            object segment = segmentList[i];
            if (segment == null)
                continue;

            segments[i] = ((string)segment).ToCharArray();
            totalLength += segments[i].Length;
        }

        if (markerWidthList == null)
            return;

        markerWidths = new int[markerWidthList.Count];
        markerSegments = new int[markerWidths.Length];
        markerPositions = new int[markerWidths.Length];

        for (int i = 0; i < markerWidths.Length; i++)
        {
            markerSegments[i] = (int)markerSegmentList[i];
            markerPositions[i] = (int)markerPositionList[i];
            markerWidths[i] = (int)markerWidthList[i];
        }
    }
    public override ConversionResult FormatValue(CellWriter writer, TypeCode typeCode, object value)
    {
        return FormatValueCore(writer, typeCode, value, false);
    }
    internal ConversionResult FormatValueCore(CellWriter writer, TypeCode typeCode, object value, bool forceFormat)
    {
        ConversionResult result = base.Convert(writer, typeCode, value);

        if (result.GetKind() != ValueKind3.Number)
            return result;

        switch (typeCode)
        {
            case TypeCode.Boolean:
                FormatText(writer, value.ToString().ToUpper(), result, forceFormat);
                break;

            case TypeCode.Int32:
                FormatNumber(writer, (double)(int)value, result, forceFormat);
                break;

            case TypeCode.Double:
                FormatNumber(writer, (double)value, result, forceFormat);
                break;

            case TypeCode.DateTime:
                {
                    DateTime dt = (DateTime)value;
                    this.Convert(dt);
                    FormatText(writer, this.Convert(dt), result, forceFormat);
                    break;
                }

            default:
                FormatText(writer, value.ToString(), result, forceFormat);
                break;
        }

        return result;
    }
    private void FormatNumber(CellWriter writer, double value, ConversionResult result, bool forceFormat)
    {
        if (this.IsSingleSegment())
        {
            if (ConverterOptions.GetNumberMode() == null || !ConverterOptions.GetNumberMode().ToLower().Equals(""))
            {
                WriteLiteral(result, value < 0);
                return;
            }

            WriteDigits(result, value);
            return;
        }

        string text = forceFormat ? "" : ((CharComparer)ConverterOptions.GetDefaultStyle().GetFormatter()).Convert(writer, TypeCode.Double, (object)value).GetText();
        WritePlainText(result, text);
    }
    private void WriteDigits(ConversionResult result, double value)
    {
        string digits = FormatDouble(value);
        result.SetValue(ValueKind3.String, digits);
    }
    internal static string FormatDouble(double value)
    {
        string scientific = value.ToString("E18");

        string mantissa = Regex.Replace(scientific, @"E[\+\-][0-9]*", "");
        if (digitEvaluator == null)
            digitEvaluator = new MatchEvaluator(MapDigit);
        return Regex.Replace(mantissa, @"0{2,}$", digitEvaluator);
    }
    private void FormatText(CellWriter writer, string text, ConversionResult result, bool forceFormat)
    {
        if (this.IsSingleSegment())
        {
            if (forceFormat)
                WriteLiteral(result, false);
            else
                WritePlainText(result, text);
            return;
        }

        if (markerWidths != null)
            result.SetWidths(markerWidths);

        char[] textChars = text.ToCharArray();
        char[] buffer = new char[totalLength + textChars.Length * (segments.Length - 1)];
        writePosition = 0;
        markerIndex = 0;
        this.AppendSegment(buffer, 0, result);

        for (int segmentIndex = 1; segmentIndex < segments.Length; segmentIndex++)
        {
            Array.Copy(textChars, 0, buffer, writePosition, textChars.Length);

            writePosition += textChars.Length;

            this.AppendSegment(buffer, segmentIndex, result);
        }

        result.SetValue(ValueKind3.String, buffer);
    }
    private void WritePlainText(ConversionResult result, string text)
    {
        result.SetWidths(null);
        result.SetColor(Color.Empty);
        result.SetValue(ValueKind3.String, text);
    }
    private void WriteLiteral(ConversionResult result, bool negative)
    {
        if (markerWidths != null)
        {
            result.SetWidths(markerWidths);

            for (int i = 0; i < markerWidths.Length; i++)
            {
                result.SetPosition(i, negative ? 1 + markerPositions[i] : markerPositions[i]);
            }
        }

        char[] literal;

        if (negative)
        {
            if (segments[0] != null)
            {
                literal = new char[segments[0].Length + 1];
                Array.Copy(segments[0], 0, literal, 1, segments[0].Length);
                literal[0] = '-';
            }
            else
            {
                literal = new char[] { '-' };
            }
        }
        else
        {
            literal = segments[0] != null ? segments[0] : new char[0];
        }

        result.SetValue(ValueKind3.String, literal);
    }
    private void AppendSegment(char[] buffer, int segmentIndex, ConversionResult result)
    {
        if (markerWidths != null)
        {
            while (markerIndex < markerSegments.Length && markerSegments[markerIndex] == segmentIndex)
            {
                result.SetPosition(markerIndex, writePosition + markerPositions[markerIndex]);
                markerIndex++;
            }
        }

        char[] segment = segments[segmentIndex];

        if (segment == null)
            return;

        Array.Copy(segment, 0, buffer, writePosition, segment.Length);

        writePosition += segment.Length;
    }
    public override ValueKind3 ResultKind()
    {
        return ValueKind3.String;
    }

    public override void Accept(FormatVisitor visitor) { }


    /// <summary>
    /// RegEx callback method
    /// </summary>
    private static string MapDigit(Match match)
    {
        char mapped = "-"[match.Value[0] - 45];
        return mapped.ToString().Replace("-", "");
    }
}
