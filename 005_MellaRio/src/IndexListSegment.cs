/*
 * Turns a format string into literal text pieces split at '@' marks, plus items marked by '_' or
 * '*', and then writes values through that layout. ParseChars has to run before any write, because
 * the write methods read the pieces, total length and item arrays it fills. Write passes formatted
 * results to WriteText or WriteNumber. These either splice the value's text into every '@' gap,
 * or, when the format has no '@', emit the first literal piece with an optional leading minus
 * sign. WriteText and AppendPart share writePosition and itemIndex as a cursor, which is reset at
 * the start of each spliced write.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Text;

internal class IndexListSegment : ValueWriterBase
{
    internal IndexListSegment(ColorValueParser source, string format)
      : base(source, format)
    {
    }

    [global::System.Runtime.CompilerServices.SpecialName]
    internal override int[] Offsets()
    {
        return this.offsets;
    }

    [global::System.Runtime.CompilerServices.SpecialName]
    internal int TotalLength()
    {
        return this.totalLength;
    }

    [global::System.Runtime.CompilerServices.SpecialName]
    internal bool HasMultipleParts()
    {
        // True only when there is a single piece, that is, when the format held no '@'. For
        // example "0.0" gives one piece and true, while "x@y" gives two pieces and false.
        return this.parts.Length < 2;
    }

    protected override void ParseChars(char[] value, int start, int end)
    {
        // Collects the literal pieces; its count ends up as the number of '@' marks plus one.
        ArrayList texts = new ArrayList(3);
        ArrayList partIndexList = null;
        ArrayList positionList = null;
        ArrayList codeList = null;
        StringBuilder buffer = new StringBuilder(end - start);
        while (start < end)
        {
            char c = value[start];
            // '@' closes the current piece. An empty piece is stored as null so that piece indexes
            // still count every '@'.
            if (c == '@')
            {
                if (buffer.Length > 0)
                {
                    texts.Add(buffer.ToString());
                    buffer.Length = 0;
                }
                else
                {
                    texts.Add(null);
                }
            }
            else if (c == '[')
            {
                // ParseColorAt returns the index to resume at, so continue skips the start++ at
                // the end of the loop.
                start = this.Source.ParseColorAt(value, start, end, (StringBuilder)null, true);
                continue;
            }
            else if (c == '\\')
            {
                start++;
                if (start < end)
                {
                    buffer.Append(value[start]);
                }
            }
            else if (c == '_' || c == '*')
            {
                // '_' or '*' needs a following character, which becomes part of the item code and
                // is not copied into the text; a trailing '_' or '*' is dropped.
                if (start + 1 < end)
                {
                    if (partIndexList == null)
                    {
                        partIndexList = new ArrayList(3);
                        positionList = new ArrayList(3);
                        codeList = new ArrayList(3);
                    }
                    // The item is recorded as its piece index and its offset within that piece;
                    // AppendPart or WriteSign later turns this into an absolute position.
                    partIndexList.Add(texts.Count);
                    positionList.Add(buffer.Length);
                    codeList.Add(FormatPart.EncodeItem(c == '*', buffer.Length, value[start + 1]));
                    start++;
                }
            }
            else if (c == '"')
            {
                // Copies quoted text verbatim. The start++ at the loop's end skips the closing
                // quote, and an unterminated quote runs to the end.
                start++;
                while (start < end && value[start] != '"')
                {
                    buffer.Append(value[start]);
                    start++;
                }
            }
            else
            {
                buffer.Append(c);
            }
            start++;
        }

        // The last piece is always added, even when empty, so a format ending in '@' still has a
        // gap after that mark.
        if (buffer.Length > 0)
        {
            texts.Add(buffer.ToString());
        }
        else
        {
            texts.Add(null);
        }

        this.parts = new char[texts.Count][];
        this.totalLength = 0;
        for (int i = 0; i < this.parts.Length; i++)
        {
            string text = (string)texts[i];
            if (text != null)
            {
                this.parts[i] = text.ToCharArray();
                this.totalLength += this.parts[i].Length;
            }
        }

        // Without any '_' or '*' item the offsets array stays unset, and the write methods check
        // it for null.
        if (codeList == null)
        {
            return;
        }
        this.offsets = new int[codeList.Count];
        this.itemPartIndexes = new int[this.offsets.Length];
        this.itemPositions = new int[this.offsets.Length];
        for (int i = 0; i < this.offsets.Length; i++)
        {
            this.itemPartIndexes[i] = (int)partIndexList[i];
            this.itemPositions[i] = (int)positionList[i];
            this.offsets[i] = (int)codeList[i];
        }
    }

    public override FormatPart Write(ValueDescriptor infoTable, TypeCode code, object value)
    {
        return this.WriteValueCore(infoTable, code, value, false);
    }

    internal FormatPart WriteValueCore(ValueDescriptor infoTable, TypeCode code, object value, bool isEndTag)
    {
        FormatPart part = base.Write(infoTable, code, value);
        // Only results tagged Formatted are rewritten; any other result is returned exactly as the
        // base produced it.
        if (part.Tag() == ValueTag.Formatted)
        {
            switch (code)
            {
                case TypeCode.Boolean:
                    this.WriteText(infoTable, value.ToString().ToUpper(), part, isEndTag);
                    break;
                case TypeCode.Int32:
                    this.WriteNumber(infoTable, (double)((int)value), part, isEndTag);
                    break;
                case TypeCode.Double:
                    this.WriteNumber(infoTable, (double)value, part, isEndTag);
                    break;
                case TypeCode.DateTime:
                    this.ToOADate((DateTime)value);
                    this.WriteNumber(infoTable, this.ToOADate((DateTime)value), part, isEndTag);
                    break;
                default:
                    this.WriteText(infoTable, value.ToString(), part, isEndTag);
                    break;
            }
        }
        return part;
    }

    private void WriteNumber(ValueDescriptor infoTable, double number, FormatPart part, bool isEndTag)
    {
        // A format without '@' ignores the number's digits and writes only the literal with its
        // sign. Otherwise the general writer formats the number, and an end tag gets empty text.
        if (this.HasMultipleParts())
        {
            this.WriteSign(part, number < 0.0);
            return;
        }
        this.SetText(part, isEndTag ? "" : ((ValueWriterBase)this.Source.Palette().GeneralWriter()).Write(infoTable, TypeCode.Double, (object)number).Text());
    }

    private void WriteText(ValueDescriptor infoTable, string text, FormatPart part, bool isEndTag)
    {
        // With a single piece, the value's own text is written plainly, except for an end tag,
        // which gets the literal piece.
        if (this.HasMultipleParts())
        {
            if (!isEndTag)
            {
                this.SetText(part, text);
                return;
            }
            this.WriteSign(part, false);
            return;
        }
        if (this.offsets != null)
        {
            part.SetOffsets(this.offsets);
        }
        char[] array = text.ToCharArray();
        // For the format "a@b@" the pieces are "a", "b" and null, so totalLength is 2. With the
        // text "xy" the buffer is 2 + 2*2 = 6 long and is filled as "axybxy".
        char[] array2 = new char[this.totalLength + array.Length * (this.parts.Length - 1)];
        // Resets the shared cursor that AppendPart advances.
        this.writePosition = 0;
        this.itemIndex = 0;
        this.AppendPart(array2, 0, part);
        for (int i = 1; i < this.parts.Length; i++)
        {
            Array.Copy(array, 0, array2, this.writePosition, array.Length);
            this.writePosition += array.Length;
            this.AppendPart(array2, i, part);
        }
        part.SetValue(ValueTag.Text, array2);
    }

    private void SetText(FormatPart part, string text)
    {
        // Clears item offsets and color so that positions from the format don't apply to plain
        // text.
        part.SetOffsets((int[])null);
        part.SetColor(Color.Empty);
        part.SetValue(ValueTag.Text, text);
    }

    private void WriteSign(FormatPart part, bool negative)
    {
        if (this.offsets != null)
        {
            part.SetOffsets(this.offsets);
            for (int i = 0; i < this.offsets.Length; i++)
            {
                if (negative)
                {
                    // Shifts each item right by one to make room for the '-' inserted at index 0.
                    part.SetItemPosition(i, 1 + this.itemPositions[i]);
                }
                else
                {
                    part.SetItemPosition(i, this.itemPositions[i]);
                }
            }
        }
        char[] value;
        if (!negative)
        {
            if (this.parts[0] != null)
            {
                value = this.parts[0];
            }
            else
            {
                value = new char[0];
            }
        }
        else if (this.parts[0] != null)
        {
            value = new char[this.parts[0].Length + 1];
            Array.Copy(this.parts[0], 0, value, 1, this.parts[0].Length);
            value[0] = '-';
        }
        else
        {
            value = new char[1];
            value[0] = '-';
        }
        part.SetValue(ValueTag.Text, value);
    }

    private void AppendPart(char[] buffer, int partIndex, FormatPart part)
    {
        if (this.offsets != null)
        {
            // Items were recorded in rising piece order during parsing, so one forward cursor
            // meets each item exactly once.
            while (this.itemIndex < this.itemPartIndexes.Length && this.itemPartIndexes[this.itemIndex] == partIndex)
            {
                // Turns the item's offset within its piece into an index in the output buffer.
                part.SetItemPosition(this.itemIndex, this.writePosition + this.itemPositions[this.itemIndex]);
                this.itemIndex++;
            }
        }
        char[] array = this.parts[partIndex];
        if (array != null)
        {
            Array.Copy(array, 0, buffer, this.writePosition, array.Length);
            this.writePosition += array.Length;
        }
    }

    [global::System.Runtime.CompilerServices.SpecialName]
    public override ValueTag Encoding()
    {
        return ValueTag.Text;
    }

    /// <summary>
    /// Has nothing to read from the palette.
    /// </summary>
    public override void Read(ColorPalette2 palette)
    {
    }
}
