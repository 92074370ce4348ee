/*
 * Rewrites a byte stream of tokens, each tagged by its first byte, into a longer layout. Most
 * token bytes are copied as they are, ByteSink.areg is called after fixed fields, some tokens are
 * dropped, and single-byte text is widened to two bytes per character. BuildSegment splits the
 * input into a token section and an optional trailing section, then ConvertTokens walks the
 * tokens. It recurses into tokens that carry a length of nested tokens and pulls array constants
 * from the trailing section through ConvertArrayConstants, in the order the array tokens appear.
 * ConvertRelativeReference and ConvertRelativeArea choose the output form of reference fields, and
 * ReframePayload separately reshapes a CellSource's bytes.
 */
using System;
using System.Text;

class PayloadCodec
{
    /// <summary>
    /// Reads the record bytes with autj and writes back through autf a copy two bytes longer, with
    /// two zero bytes between the first two bytes and the rest; for example a, b, c, d, e becomes
    /// a, b, 0, 0, c, d, e. A null result or fewer than two bytes leaves the record untouched.
    /// </summary>
    internal static void ReframePayload(CellSource mrecord)
    {
        byte[] recordContent = mrecord.autj();
        if (null != recordContent)
        {
            // Exactly two bytes are replaced by four zero bytes rather than copied.
            if (recordContent.Length == 2)
            {
                mrecord.autf(new byte[4]);
                return;
            }
            else
            {
                if (recordContent.Length < 2)
                {
                    return;
                }
                // New C# arrays start zeroed, so positions 2 and 3 stay zero because the loop
                // below writes only from index 4 on.
                byte[] newRecordContent = new byte[recordContent.Length + 2];
                Array.Copy(recordContent, 0, newRecordContent, 0, 2);
                for (int i = 0; i < recordContent.Length - 2; i++)
                {
                    newRecordContent[i + 4] = recordContent[i + 2];
                }
                mrecord.autf(newRecordContent);
            }
        }
    }

    /// <summary>
    /// An offset of -1 means strm starts with a two-byte token length read by BitConverter. Tokens
    /// then fill the bytes that follow, anything after them is trailing constant data, and the
    /// result is a four-byte token length, the converted tokens, a four-byte trailing length and
    /// the converted trailing bytes. Any other offset converts tokens from there to the end of strm
    /// and returns only the converted tokens. For example, a 12-byte strm whose first two bytes
    /// give 7 has tokens in bytes 2 to 8 and a three-byte trailing section from byte 9.
    /// </summary>
    public static byte[] BuildSegment(byte[] strm, int offset, int rowOffset, int columnOffset, bool relativeReferences)
    {
        int strmLength = strm.Length;
        int end = strmLength;
        // extraOffset marks where trailing data starts; with an explicit offset it equals
        // strm.Length, so there is no trailing section and extraBuffer stays null.
        int extraOffset = end;
        bool withLengths = false;
        ByteSink outputBuffer = null;
        ByteSink extraBuffer = null;

        if (offset == -1)
        {
            offset = 2;
            strmLength = System.BitConverter.ToUInt16(strm, 0);
            extraOffset = end = strmLength + offset;
            outputBuffer = new ByteSink(strmLength * 2);
            // extraBuffer exists only when bytes follow the token section, and input with array
            // tokens needs it, since ConvertTokens passes it straight to ConvertArrayConstants.
            if (extraOffset != strm.Length)
            {
                extraBuffer = new ByteSink(strm.Length - extraOffset);
            }
            withLengths = true;
        }
        else
        {
            outputBuffer = new ByteSink(strmLength * 2);
        }

        ConvertTokens(strm, offset, extraOffset, end, outputBuffer, extraBuffer, rowOffset, columnOffset, relativeReferences);

        if (!withLengths)
        {
            // The converted size is taken from outputBuffer.aref(), and the bytes are copied into
            // an array of exactly that length.
            byte[] bufferoutputstream = new byte[outputBuffer.aref()];
            outputBuffer.aref(bufferoutputstream, 0);
            return bufferoutputstream;
        }

        // The second four-byte length slot is always counted; with no trailing section it keeps
        // the zeros of the new array.
        int outputStreamSize = 4 + outputBuffer.aref() + 4 + (null != extraBuffer ? extraBuffer.aref() : 0);
        byte[] outputStream = new byte[outputStreamSize];
        System.Array.Copy(System.BitConverter.GetBytes(outputBuffer.aref()), 0, outputStream, 0, 4);
        outputBuffer.aref(outputStream, 4);
        int outputStreamPtr = 4 + outputBuffer.aref();
        if (null != extraBuffer)
        {
            System.Array.Copy(System.BitConverter.GetBytes(extraBuffer.aref()), 0, outputStream, outputStreamPtr, 4);
            extraBuffer.aref(outputStream, outputStreamPtr + 4);
        }
        return outputStream;
    }

    /// <summary>
    /// Walks tokens while strmOffset is below end, choosing each token's size and output form from
    /// its first byte. Returns the source offset reached and the updated extraOffset so a nested
    /// call can hand both back. A token that runs past end is still consumed whole, so the returned
    /// offset can exceed end.
    /// </summary>
    private static int[] ConvertTokens(byte[] strm, int strmOffset, int extraOffset, int end, ByteSink stream,
        ByteSink extraStream, int rowOffset, int columnOffset, bool relativeReferences)
    {
        while (strmOffset < end)
        {
            byte token = strm[strmOffset];
            switch (token)
            {
                // Five-byte tokens: the tag and a two-byte field are copied, areg(2) follows that
                // field, then the last two bytes are copied.
                case 0x01:
                case 0x02:
                    stream.aref(strm, strmOffset, 3);
                    stream.areg(2);
                    stream.aref(strm, strmOffset + 3, 2);
                    strmOffset += 5;
                    break;

                case 0x17:
                    {
                        // Text token: byte 1 is the character count and byte 2 a flag; the output
                        // always carries a zero flag and two bytes per character.
                        byte charCount = strm[strmOffset + 1];
                        if (charCount == 0)
                        {
                            // Empty text: tag and count are copied, the flag is written as zero,
                            // and three source bytes are consumed.
                            stream.aref(strm, strmOffset, 2);
                            stream.aref((byte)0);
                            strmOffset += 3;
                        }
                        else if (strm[strmOffset + 2] != 0)
                        {
                            // A nonzero flag means the characters are already two bytes each, so
                            // they are copied after a zero flag.
                            stream.aref(strm, strmOffset, 2);
                            stream.aref((byte)0);
                            stream.aref(strm, strmOffset + 3, charCount * 2);
                            strmOffset += charCount * 2 + 3;
                        }
                        else
                        {
                            // A zero flag means one byte per character; each byte goes to an even
                            // index of a zeroed array, so characters A, B become A, 0, B, 0, and
                            // the source advances by count plus 3.
                            stream.aref(strm, strmOffset, 3);
                            byte[] chars = new byte[charCount * 2];
                            for (int i = 0; i < charCount; i++)
                            {
                                chars[i * 2] = strm[strmOffset + 3 + i];
                            }
                            stream.aref(chars, 0, chars.Length);
                            strmOffset += (ushort)(charCount + 3);
                        }
                        break;
                    }

                case 0x18:
                    // Only when the second byte is 0x19 or 0x1D is the token copied as a 14-byte
                    // or 6-byte unit; otherwise just the tag is copied and the next byte is read
                    // as a new token.
                    if (strm[strmOffset + 1] == 0x19)
                    {
                        stream.aref(strm, strmOffset, 14);
                        strmOffset += 14;
                    }
                    else if (strm[strmOffset + 1] == 0x1D)
                    {
                        stream.aref(strm, strmOffset, 6);
                        strmOffset += 6;
                    }
                    else
                    {
                        stream.aref(strm[strmOffset]);
                        strmOffset++;
                    }
                    break;

                case 0x19:
                    {
                        // Subtype 0x04 spans four bytes plus the UInt16 at offset 4 and is skipped
                        // without output; every other subtype is four bytes, kept only for 0x01
                        // and 0x10 and dropped otherwise.
                        byte attrType = strm[strmOffset + 1];
                        int attrLength;
                        if (attrType == 0x04)
                        {
                            attrLength = System.BitConverter.ToUInt16(strm, strmOffset + 4) + 4;
                        }
                        else
                        {
                            attrLength = 4;
                            if (attrType == 0x01 || attrType == 0x10)
                            {
                                stream.aref(strm, strmOffset, attrLength);
                            }
                        }
                        strmOffset += attrLength;
                        break;
                    }

                case 0x1C:
                case 0x1D:
                    stream.aref(strm, strmOffset, 2);
                    strmOffset += 2;
                    break;

                case 0x1E:
                case 0x21:
                case 0x41:
                case 0x61:
                    stream.aref(strm, strmOffset, 3);
                    strmOffset += 3;
                    break;

                case 0x1F:
                    stream.aref(strm, strmOffset, 9);
                    strmOffset += 9;
                    break;

                case 0x20:
                case 0x40:
                case 0x60:
                    // Array token: the tag is written, areg(14) follows, and its eight source
                    // bytes are consumed without copying. The constants come from the trailing
                    // section at extraOffset, which advances so the next array token reads the
                    // next block.
                    stream.aref(strm[strmOffset]);
                    stream.areg(14);
                    extraOffset = ConvertArrayConstants(strm, extraOffset, extraStream);
                    strmOffset += 8;
                    break;

                case 0x22:
                case 0x42:
                case 0x62:
                    stream.aref(strm, strmOffset, 4);
                    strmOffset += 4;
                    break;

                case 0x23:
                case 0x43:
                case 0x63:
                    stream.aref(strm, strmOffset, 5);
                    strmOffset += 5;
                    break;

                case 0x24:
                case 0x2A:
                case 0x44:
                case 0x4A:
                case 0x64:
                case 0x6A:
                    stream.aref(strm, strmOffset, 3);
                    stream.areg(2);
                    stream.aref(strm, strmOffset + 3, 2);
                    strmOffset += 5;
                    break;

                case 0x25:
                case 0x45:
                case 0x65:
                    stream.aref(strm, strmOffset, 3);
                    stream.areg(2);
                    stream.aref(strm, strmOffset + 3, 2);
                    // Nine-byte area token with rows at offsets 1 and 3 and columns at 5 and 7;
                    // when the rows are 0 and 0xFFFF, the second row gets 0x0F plus areg(1)
                    // instead of areg(2).
                    if (strm[strmOffset + 1] == 0 && strm[strmOffset + 2] == 0
                        && strm[strmOffset + 3] == 0xFF && strm[strmOffset + 4] == 0xFF)
                    {
                        stream.aref((byte)0x0F);
                        stream.areg(1);
                    }
                    else
                    {
                        stream.areg(2);
                    }
                    // When the first column's low byte is 0 and the second's is 0xFF, the second
                    // column's high byte is written with 0x3F ORed in, which keeps its top two
                    // bits.
                    if (strm[strmOffset + 5] == 0 && strm[strmOffset + 7] == 0xFF)
                    {
                        stream.aref(strm, strmOffset + 5, 3);
                        stream.aref((byte)(strm[strmOffset + 8] | 0x3F));
                    }
                    else
                    {
                        stream.aref(strm, strmOffset + 5, 4);
                    }
                    strmOffset += 9;
                    break;

                case 0x26:
                case 0x27:
                case 0x28:
                case 0x46:
                case 0x47:
                case 0x48:
                case 0x66:
                case 0x67:
                case 0x68:
                    {
                        // These tokens carry a UInt16 length of nested tokens at offset 5; the
                        // output position is saved in countPtr before areg(2) so it can be patched
                        // once the nested tokens are converted.
                        stream.aref(strm, strmOffset, 5);
                        ushort dataLength = System.BitConverter.ToUInt16(strm, strmOffset + 5);
                        int countPtr = stream.aref();
                        stream.areg(2);
                        strmOffset += 7;
                        int[] offsetResult = ConvertTokens(strm, strmOffset, extraOffset, strmOffset + dataLength, stream, extraStream, rowOffset, columnOffset, relativeReferences);
                        strmOffset = offsetResult[0];
                        extraOffset = offsetResult[1];

                        // The two bytes at countPtr are overwritten with the number of output
                        // bytes written after them. The count then holds the converted size of the
                        // nested tokens, which differs from dataLength whenever they were widened
                        // or dropped.
                        stream.aref(countPtr, System.BitConverter.GetBytes((UInt16)(stream.aref() - countPtr - 2)), 0, 2);
                        break;
                    }

                case 0x29:
                case 0x49:
                case 0x69:
                    {
                        // Same nesting as above, but the UInt16 length follows the tag directly.
                        stream.aref(strm[strmOffset]);
                        ushort dataLength = System.BitConverter.ToUInt16(strm, strmOffset + 1);
                        int countPtr = stream.aref();
                        stream.areg(2);
                        strmOffset += 3;
                        int[] offsetResult = ConvertTokens(strm, strmOffset, extraOffset, strmOffset + dataLength, stream, extraStream, rowOffset, columnOffset, relativeReferences);
                        strmOffset = offsetResult[0];
                        extraOffset = offsetResult[1];

                        stream.aref(countPtr, System.BitConverter.GetBytes((UInt16)(stream.aref() - countPtr - 2)), 0, 2);
                        break;
                    }

                case 0x2B:
                case 0x4B:
                case 0x6B:
                    // Nine-byte token: areg(2) follows each of the two two-byte fields, then the
                    // last four bytes are copied.
                    stream.aref(strm, strmOffset, 3);
                    stream.areg(2);
                    stream.aref(strm, strmOffset + 3, 2);
                    stream.areg(2);
                    stream.aref(strm, strmOffset + 5, 4);
                    strmOffset += 9;
                    break;

                case 0x2C:
                case 0x4C:
                case 0x6C:
                    // ConvertRelativeReference writes the four reference bytes but cannot move
                    // strmOffset, so the caller advances past them.
                    stream.aref(strm[strmOffset]);
                    strmOffset++;
                    ConvertRelativeReference(strm, strmOffset, stream, rowOffset, columnOffset);
                    strmOffset += 4;
                    break;

                case 0x2D:
                case 0x4D:
                case 0x6D:
                    // ConvertRelativeArea writes the tag itself, so all nine bytes are skipped
                    // here.
                    ConvertRelativeArea(strm, strmOffset, stream, rowOffset, columnOffset);
                    strmOffset += 9;
                    break;

                case 0x39:
                case 0x59:
                case 0x79:
                    stream.aref(strm, strmOffset, 7);
                    strmOffset += 7;
                    break;

                case 0x3A:
                case 0x5A:
                case 0x7A:
                    // Without relativeReferences this token is handled like 0x3C; with it, the tag
                    // and its two-byte field are copied and the next four bytes go through
                    // ConvertRelativeReference.
                    if (!relativeReferences)
                    {
                        stream.aref(strm, strmOffset, 5);
                        stream.areg(2);
                        stream.aref(strm, strmOffset + 5, 2);
                        strmOffset += 7;
                    }
                    else
                    {
                        stream.aref(strm, strmOffset, 3);
                        strmOffset += 3;
                        ConvertRelativeReference(strm, strmOffset, stream, rowOffset, columnOffset);
                        strmOffset += 4;
                    }
                    break;

                case 0x3B:
                case 0x5B:
                case 0x7B:
                    stream.aref(strm, strmOffset, 5);
                    stream.areg(2);
                    stream.aref(strm, strmOffset + 5, 2);
                    // Same area handling as 0x25, shifted two bytes by the field at offsets 1 and
                    // 2.
                    if (strm[strmOffset + 3] == 0 && strm[strmOffset + 4] == 0
                        && strm[strmOffset + 5] == 0xFF && strm[strmOffset + 6] == 0xFF)
                    {
                        stream.aref((byte)0x0F);
                        stream.areg(1);
                    }
                    else
                    {
                        stream.areg(2);
                    }
                    if (strm[strmOffset + 7] == 0 && strm[strmOffset + 9] == 0xFF)
                    {
                        stream.aref(strm, strmOffset + 7, 3);
                        stream.aref((byte)(strm[strmOffset + 10] | 0x3F));
                    }
                    else
                    {
                        stream.aref(strm, strmOffset + 7, 4);
                    }
                    strmOffset += 11;
                    break;

                case 0x3C:
                case 0x5C:
                case 0x7C:
                    stream.aref(strm, strmOffset, 5);
                    stream.areg(2);
                    stream.aref(strm, strmOffset + 5, 2);
                    strmOffset += 7;
                    break;

                case 0x3D:
                case 0x5D:
                case 0x7D:
                    // Like 0x2B shifted by two bytes: areg(2) follows the fields at offsets 3 and
                    // 5.
                    stream.aref(strm, strmOffset, 5);
                    stream.areg(2);
                    stream.aref(strm, strmOffset + 5, 2);
                    stream.areg(2);
                    stream.aref(strm, strmOffset + 7, 4);
                    strmOffset += 11;
                    break;

                default:
                    stream.aref(strm[strmOffset]);
                    strmOffset++;
                    break;
            }
        }
        return new int[] { strmOffset, extraOffset };
    }

    /// <summary>
    /// Converts a two-byte row and a two-byte column whose high byte holds flags: a clear 0x80 bit
    /// marks the row absolute and a clear 0x40 bit the column. The offsets never change the copied
    /// values; they only pick which form is written.
    /// </summary>
    private static void ConvertRelativeReference(byte[] strm, int strmOffset, ByteSink stream, int rowOffset, int columnOffset)
    {
        bool rowAbsolute = (strm[strmOffset + 3] & 0x80) == 0;
        bool columnAbsolute = (strm[strmOffset + 3] & 0x40) == 0;
        int row = System.BitConverter.ToUInt16(strm, strmOffset);

        // A relative row whose sum with rowOffset exceeds 0xFFFF gets 0x0F and areg(1) after it
        // instead of areg(2); for example row 0xFFFE with rowOffset 5 sums to 0x10003 and takes
        // that branch.
        if (rowAbsolute || row + rowOffset <= 0xFFFF)
        {
            stream.aref(strm, strmOffset, 2);
            stream.areg(2);
        }
        else
        {
            stream.aref(strm, strmOffset, 2);
            stream.aref((byte)0x0F);
            stream.areg(1);
        }
        strmOffset += 2;

        // Only the column's low byte is tested: low byte 0xFE with columnOffset 3 sums to 0x101,
        // so the high byte is written with 0x3F ORed in, keeping both flag bits.
        if (columnAbsolute || strm[strmOffset] + columnOffset <= 0xFF)
        {
            stream.aref(strm, strmOffset, 2);
        }
        else
        {
            stream.aref(strm[strmOffset]);
            stream.aref((byte)(strm[strmOffset + 1] | 0x3F));
        }
    }

    /// <summary>
    /// Applies the ConvertRelativeReference rules to an area: tag, first row, last row, first
    /// column, last column. The flags sit in the high bytes of the two columns, five and seven
    /// bytes past the tag.
    /// </summary>
    private static void ConvertRelativeArea(byte[] strm, int strmOffset, ByteSink stream, int rowOffset, int columnOffset)
    {
        stream.aref(strm[strmOffset]);
        strmOffset++;
        bool firstRowAbsolute = (strm[strmOffset + 5] & 0x80) == 0;
        bool firstColumnAbsolute = (strm[strmOffset + 5] & 0x40) == 0;
        bool lastRowAbsolute = (strm[strmOffset + 7] & 0x80) == 0;
        bool lastColumnAbsolute = (strm[strmOffset + 7] & 0x40) == 0;
        int row = System.BitConverter.ToUInt16(strm, strmOffset);

        if (firstRowAbsolute || rowOffset + row <= 0xFFFF)
        {
            stream.aref(strm, strmOffset, 2);
            stream.areg(2);
        }
        else
        {
            stream.aref(strm, strmOffset, 2);
            stream.aref((byte)0x0F);
            stream.areg(1);
        }
        strmOffset += 2;
        // Each row is tested on its own, so one row of an area can take the 0x0F form while the
        // other does not.
        row = System.BitConverter.ToUInt16(strm, strmOffset);

        if (lastRowAbsolute || rowOffset + row <= 0xFFFF)
        {
            stream.aref(strm, strmOffset, 2);
            stream.areg(2);
        }
        else
        {
            stream.aref(strm, strmOffset, 2);
            stream.aref((byte)0x0F);
            stream.areg(1);
        }
        strmOffset += 2;

        if (firstColumnAbsolute || strm[strmOffset] + columnOffset <= 0xFF)
        {
            stream.aref(strm, strmOffset, 2);
        }
        else
        {
            stream.aref(strm[strmOffset]);
            stream.aref((byte)(strm[strmOffset + 1] | 0x3F));
        }
        strmOffset += 2;

        if (lastColumnAbsolute || strm[strmOffset] + columnOffset <= 0xFF)
        {
            stream.aref(strm, strmOffset, 2);
        }
        else
        {
            stream.aref(strm[strmOffset]);
            stream.aref((byte)(strm[strmOffset + 1] | 0x3F));
        }
    }

    /// <summary>
    /// Converts one block of array constants at strmOffset and returns the offset just past it. The
    /// first byte is the column count minus one and the next UInt16 the row count minus one, so
    /// bytes 2, 0, 0 mean three columns and one row. Both counts are written as four-byte integers,
    /// then each value is read row by row by its type byte.
    /// </summary>
    private static int ConvertArrayConstants(byte[] strm, int strmOffset, ByteSink stream)
    {
        int cV = strm[strmOffset] + 1;
        int cb = System.BitConverter.ToUInt16(strm, strmOffset + 1) + 1;
        strmOffset += 3;
        stream.aref(System.BitConverter.GetBytes(cV), 0, 4);
        stream.aref(System.BitConverter.GetBytes(cb), 0, 4);

        for (int row = 0; row < cb; row++)
        {
            for (int column = 0; column < cV; column++)
            {
                switch (strm[strmOffset])
                {
                    // Each non-text value takes nine source bytes, a type byte plus eight; type
                    // 0x00 becomes output type 0x01 with areg(2), the same form as empty text
                    // below.
                    case 0x00:
                        stream.aref((byte)0x01);
                        stream.areg(2);
                        strmOffset += 9;
                        break;

                    case 0x01:
                        strmOffset++;
                        // Type 0x01 becomes output type 0x00 with its eight value bytes copied.
                        stream.aref((byte)0x00);
                        stream.aref(strm, strmOffset, 8);
                        strmOffset += 8;
                        break;

                    case 0x02:
                        {
                            strmOffset++;
                            int textLength = System.BitConverter.ToUInt16(strm, strmOffset);
                            if (textLength == 0)
                            {
                                stream.aref((byte)0x01);
                                stream.areg(2);
                                strmOffset += 3;
                                break;
                            }
                            stream.aref((byte)0x01);
                            string textString;
                            // A nonzero flag means UTF-16 text at two bytes per character; a zero
                            // flag means code page 28591 at one byte per character.
                            if (strm[strmOffset + 2] != 0)
                            {
                                textString = Encoding.Unicode.GetString(strm, strmOffset + 3, textLength * 2);
                                strmOffset += 3 + textLength * 2;
                            }
                            else
                            {
                                textString = Encoding.GetEncoding(28591).GetString(strm, strmOffset + 3, textLength);
                                strmOffset += 3 + textLength;
                            }
                            // Both kinds are re-encoded as UTF-16 after the two-byte length, so
                            // three single-byte characters take seven source bytes (type, length,
                            // flag, text) and become nine output bytes (type, length, six text
                            // bytes).
                            stream.aref(System.BitConverter.GetBytes(textLength), 0, 2);
                            stream.aref(Encoding.Unicode.GetBytes(textString), 0, textLength * 2);
                            break;
                        }

                    case 0x04:
                        // Type 0x04 becomes 0x02 and keeps only its first value byte; type 0x10
                        // below becomes 0x04 with its first value byte and areg(3).
                        stream.aref((byte)0x02);
                        stream.aref(strm[strmOffset + 1]);
                        strmOffset += 9;
                        break;

                    case 0x10:
                        stream.aref((byte)0x04);
                        stream.aref(strm[strmOffset + 1]);
                        stream.areg(3);
                        strmOffset += 9;
                        break;
                }
            }
        }

        // The returned offset becomes BuildSegment's extraOffset for the next array token.
        return strmOffset;
    }
}
