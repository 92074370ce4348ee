/// <summary>
/// Formats a value by splitting a format string at each '@' into literal pieces and, for text,
/// putting the value's text between every pair of neighbouring pieces. Parse builds the pieces and
/// records each '_' or '*' marker as a width entry tied to a piece and an offset within it.
/// FormatValue rewrites the buffer only when the base section reports NumberKind.General.
/// FormatText and WritePieces then emit the pieces and report the width positions to the buffer.
/// FormatText keeps its write cursor and width cursor in fields, which are reset at the start of
/// each call and advanced by AppendPiece.
/// </summary>
internal class CompositeFormatter : FormatSection

{
    /// <summary>
    /// Literal segments in format order, one more than the number of '@' marks; a slot is null
    /// where its segment was empty.
    /// </summary>
    private char[][] pieces;
    private int piecesLength;
    /// <summary>
    /// Parallel arrays with one entry per width marker: the piece the marker precedes, its offset
    /// inside that piece's text, and the value computed for it; all stay null when the format has
    /// no marker.
    /// </summary>
    private int[] widthPieces;
    private int[] widthOffsets;
    private int[] widths;
    private int writePosition;
    private int widthIndex;

    internal CompositeFormatter(ColorParser parser, string format) : base(parser, format)
    {
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal override int[] GetWidths()
    {
        return widths;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal int PieceLength()
    {
        return piecesLength;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal bool IsSinglePiece()
    {
        // Parse always adds at least one piece, so this is true exactly when the format contained
        // no '@'.
        return pieces.Length < 2;
    }

    protected override void Parse(char[] format, int start, int end)
    {
        System.Collections.ArrayList pieceList = new System.Collections.ArrayList(3);
        System.Collections.ArrayList pieceIndexes = null;
        System.Collections.ArrayList offsets = null;
        System.Collections.ArrayList widthList = null;
        System.Text.StringBuilder text = new System.Text.StringBuilder(end - start);
        for (; start < end; start++)
        {
            char current = format[start];
            switch (current)
            {
                // The loop's own increment steps past the closing quote; with no closing quote the
                // rest of the format is copied as text.
                case '"':
                    start++;
                    while (start < end)
                    {
                        if (format[start] == '"')
                        {
                            break;
                        }

                        text.Append(format[start]);
                        start++;
                    }

                    break;
                case '[':
                    // ParseColor returns the position after the bracketed part, and the minus one
                    // offsets the loop increment.
                    start = etg.ParseColor(format, start, end, null, true) - 1;
                    break;
                case '\\':
                    // The escaped character is taken literally; a trailing backslash is dropped.
                    start++;
                    if (start < end)
                    {
                        text.Append(format[start]);
                    }

                    break;
                // '@' closes the current piece; an empty piece is stored as null so that its
                // position is still counted.
                case '@':
                    if (text.Length > 0)
                    {
                        pieceList.Add(text.ToString());
                        text.Length = 0;
                    }
                    else
                    {
                        pieceList.Add(null);
                    }

                    break;
                case '_':
                case '*':
                    // A marker needs a following character, which is consumed with it; a marker at
                    // the very end is ignored. The piece index is pieceList.Count, which never
                    // decreases, so widthPieces ends up in nondecreasing order, as AppendPiece
                    // needs.
                    if (start + 1 < end)
                    {
                        if (pieceIndexes == null)
                        {
                            pieceIndexes = new System.Collections.ArrayList(3);
                            offsets = new System.Collections.ArrayList(3);
                            widthList = new System.Collections.ArrayList(3);
                        }

                        pieceIndexes.Add(pieceList.Count);
                        offsets.Add(text.Length);
                        widthList.Add(FormatBuffer.adez(format[start] == '*', text.Length, format[start + 1]));
                        start++;
                    }

                    break;
                default:
                    {
                        text.Append(format[start]);
                        break;
                    }
            }
        }

        // The text left after the last '@' always becomes the final piece. For example, "a@b"
        // gives the pieces "a" and "b".
        if (text.Length > 0)
        {
            pieceList.Add(text.ToString());
        }
        else
        {
            pieceList.Add(null);
        }

        pieces = new char[pieceList.Count][];
        piecesLength = 0;
        for (int index = 0; index < pieces.Length; index++)
        {
            object piece = pieceList[index];
            if (piece == null)
            {
                continue;
            }

            pieces[index] = ((string)piece).ToCharArray();
            piecesLength += pieces[index].Length;
        }

        if (widthList != null)
        {
            widths = new int[widthList.Count];
            widthPieces = new int[widths.Length];
            widthOffsets = new int[widths.Length];
            for (int index = 0; index < widths.Length; index++)
            {
                widthPieces[index] = (int)pieceIndexes[index];
                widthOffsets[index] = (int)offsets[index];
                widths[index] = (int)widthList[index];
            }
        }
    }

    public override FormatBuffer Format(FormatContext2 cell, System.TypeCode typeCode, object value)
    {
        return FormatValue(cell, typeCode, value, false);
    }

    internal FormatBuffer FormatValue(FormatContext2 cell, System.TypeCode typeCode, object value, bool plainText)
    {
        FormatBuffer buffer = base.__n5feceb66ffc86f38d952786c(cell, typeCode, value);
        // Buffers of any other kind are returned just as the base section produced them.
        switch (buffer.adfb())
        {
            case NumberKind.General:
                switch (typeCode)
                {
                    case System.TypeCode.Boolean:
                        // A Boolean is upper-cased, so True becomes "TRUE".
                        FormatText(cell, value.ToString().ToUpper(), buffer, plainText);
                        break;
                    case System.TypeCode.Double:
                        FormatNumber(cell, (double)value, buffer, plainText);
                        break;
                    case System.TypeCode.Int32:
                        FormatNumber(cell, (double)((int)value), buffer, plainText);
                        break;
                    case System.TypeCode.DateTime:
                        __n5feceb66ffc86f38d952786c((System.DateTime)value);
                        FormatText(cell, __n5feceb66ffc86f38d952786c((System.DateTime)value), buffer, plainText);
                        break;
                    case System.TypeCode.Decimal:
                    default:
                        FormatText(cell, value.ToString(), buffer, plainText);
                        break;
                }

                break;
        }

        return buffer;
    }

    private void FormatNumber(FormatContext2 cell, double number, FormatBuffer buffer, bool plainText)
    {
        // With a single piece, only that literal piece is written, with a sign for negatives, and
        // the number's own digits are not. With several pieces, the raw text is the adfd result of
        // formatting the number as a Double through the section from etg.Source.mli(), or an empty
        // string for plain text.
        if (IsSinglePiece())
        {
            WritePieces(buffer, number < 0);
        }
        else
        {
            WriteRawText(buffer, plainText ? "" : ((FormatSection)etg.Source.mli()).__n5feceb66ffc86f38d952786c(cell, System.TypeCode.Double, number).adfd());
        }
    }

    private void FormatText(FormatContext2 cell, string text, FormatBuffer buffer, bool plainText)
    {
        if (IsSinglePiece())
        {
            if (!plainText)
            {
                WriteRawText(buffer, text);
                return;
            }

            WritePieces(buffer, false);
            return;
        }

        if (widths != null)
        {
            buffer.adez(widths);
        }

        char[] textChars = text.ToCharArray();
        // Each gap between pieces holds one copy of the text. For example, pieces "a","b","c" with
        // text "xy" need 3 + 2*2 = 7 chars, giving "axybxyc".
        char[] result = new char[piecesLength + textChars.Length * (pieces.Length - 1)];
        writePosition = 0;
        widthIndex = 0;
        AppendPiece(result, 0, buffer);
        for (int index = 1; index < pieces.Length; index++)
        {
            System.Array.Copy(textChars, 0, result, writePosition, textChars.Length);
            writePosition += textChars.Length;
            AppendPiece(result, index, buffer);
        }

        buffer.adez(NumberKind.Text, result);
    }

    private void WriteRawText(FormatBuffer buffer, string text)
    {
        // A null width array and Color.Empty are passed before the text is written.
        buffer.adez((int[])null);
        buffer.adez(System.Drawing.Color.Empty);
        buffer.adez(NumberKind.Text, text);
    }

    private void WritePieces(FormatBuffer buffer, bool negative)
    {
        if (widths != null)
        {
            buffer.adez(widths);
            for (int index = 0; index < widths.Length; index++)
            {
                int offset = widthOffsets[index];
                // The leading '-' moves every width position one character to the right. For
                // example, piece "ab" with offset 0 becomes "-ab" with offset 1.
                if (negative)
                {
                    offset = 1 + widthOffsets[index];
                }

                buffer.adez(index, offset);
            }
        }

        char[] text = default;
        if (!negative)
        {
            if (pieces[0] == null)
            {
                text = new char[0];
            }
            else
            {
                text = pieces[0];
            }
        }
        else
        {
            if (pieces[0] == null)
            {
                text = new char[] { '-' };
            }
            else
            {
                text = new char[pieces[0].Length + 1];
                System.Array.Copy(pieces[0], 0, text, 1, pieces[0].Length);
                text[0] = '-';
            }
        }

        buffer.adez(NumberKind.Text, text);
    }

    private void AppendPiece(char[] target, int pieceIndex, FormatBuffer buffer)
    {
        // Before a piece is copied, each marker recorded for it is reported at its absolute
        // position, writePosition plus its offset. This relies on widthPieces being sorted, so
        // widthIndex only moves forward. A null piece adds no characters.
        while (widths != null && widthIndex < widthPieces.Length && widthPieces[widthIndex] == pieceIndex)
        {
            buffer.adez(widthIndex, writePosition + widthOffsets[widthIndex]);
            widthIndex++;
        }

        char[] piece = pieces[pieceIndex];
        if (piece == null)
        {
            return;
        }

        System.Array.Copy(piece, 0, target, writePosition, piece.Length);
        writePosition += piece.Length;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override NumberKind GetNumberKind()
    {
        return NumberKind.Text;
    }

    public override void Configure(FormatVisitor visitor)
    {
    }
}
