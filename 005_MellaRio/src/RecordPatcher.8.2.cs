/*
 * Walks a byte buffer laid out as a run of tokens, where the first byte of each token decides how
 * many bytes it spans, and either edits column bytes inside the tokens or pulls out the first
 * piece of text. PatchInstructions rewrites columns in place, driven by a start column and a
 * delta, while ReadStringAt only reads. Both step through tokens with the same size for each token
 * byte, so they stay in step on the same buffer, even after patching has rewritten some token
 * bytes. Passing position -1 to either makes it read a 16-bit length at offset 0 and scan from
 * offset 2. A token byte neither recognises ends the scan early.
 */
using System;

internal partial class RecordPatcher
  {
    /// <summary>
    /// Shifts column bytes of tokens in data between position and end, changing the array in place.
    /// startColumn and delta drive the shift, while sourceColumn and targetColumn only turn stored
    /// offsets into columns and back for flagged tokens. adjustLocal gates every edit except the 58
    /// and 59 families, which are gated by a context check instead. Where a bounds helper returns
    /// true, the token byte is rewritten instead of its columns.
    /// </summary>
    internal static void PatchInstructions(WorkbookContext context, bool adjustLocal, int startColumn, int delta, int sourceColumn, int targetColumn, int position, int end, byte[] data)
    {
        // Columns are held as int so a shifted value can pass 255 or drop below zero before it is
        // clamped or written back as a byte.
        int firstColumn;
        int lastColumn;
        int sheetIndex;
        int length;
        bool firstRelative;
        bool lastRelative;
        byte token;
        byte attribute;
        ushort skip;
        // With position -1 the caller's end is ignored: the buffer starts with a 16-bit length
        // read by BitConverter, so a prefix of 20 gives end 22 with scanning from offset 2.
        if (position == -1)
            {
                position = 2;
                end = position + BitConverter.ToUInt16(data, 0);
            }

        // Each case must advance position by the token's full size, because one wrong size
        // misaligns every later token; the loop stops once position reaches or passes end.
        while (position < end)
            {
                token = data[position];
                switch (token)
                    {
                        case 1:
                            {
                                // Only the column byte at offset 3 is touched, and columns below
                                // startColumn stay put. With startColumn 5 and delta 3, a byte of
                                // 10 becomes 13, while 254 becomes 257 and is clamped to 255.
                                if (adjustLocal)
                                    {
                                        firstColumn = data[position + 3];
                                        if (firstColumn >= startColumn)
                                            {
                                                firstColumn += delta;
                                                if (firstColumn > 255)
                                                    {
                                                        firstColumn = 255;
                                                    }

                                                data[position + 3] = (byte)firstColumn;
                                            }
                                    }

                                // The five bytes are skipped whether or not the column was edited,
                                // so adjustLocal false disables only the edit, not the walk.
                                position += 5;
                                break;
                            }

                        case 23:
                            {
                                // The length byte counts characters, and a non-zero flag at offset
                                // 2 means two bytes each. Length 5 skips 13 bytes with the flag
                                // set and 8 without, counting the 3 header bytes.
                                length = data[position + 1];
                                if (data[position + 2] != 0)
                                    {
                                        position += length * 2 + 3;
                                    }
                                else
                                    {
                                        position += length + 3;
                                    }

                                break;
                            }

                        case 25:
                            {
                                attribute = data[position + 1];
                                // Only attribute 4 has a variable tail: the 16-bit value at offset
                                // 4 plus 4 header bytes, so a value of 10 moves position by 14.
                                // Every other attribute is 4 bytes.
                                if (attribute == 4)
                                    {
                                        skip = BitConverter.ToUInt16(data, position + 4);
                                        position += skip + 4;
                                    }
                                else
                                    {
                                        position += 4;
                                    }

                                break;
                            }

                        case 28:
                        case 29:
                            {
                                position += 2;
                                break;
                            }

                        case 30:
                        case 33:
                        case 65:
                        case 97:
                        case 41:
                        case 73:
                        case 105:
                            {
                                position += 3;
                                break;
                            }

                        // The 43, 75 and 107 tokens here are also what the 37 and 45 families
                        // become when rewritten, so a rewritten token keeps its 9-byte size and is
                        // skipped unedited on any later pass.
                        case 31:
                        case 43:
                        case 75:
                        case 107:
                            {
                                position += 9;
                                break;
                            }

                        case 32:
                        case 64:
                        case 96:
                            {
                                position += 8;
                                break;
                            }

                        case 34:
                        case 66:
                        case 98:
                            {
                                position += 4;
                                break;
                            }

                        // The 42, 74 and 106 tokens are what the 36 and 44 families are rewritten
                        // to, so such a token keeps its 5-byte size and is only skipped on a later
                        // pass.
                        case 35:
                        case 67:
                        case 99:
                        case 42:
                        case 74:
                        case 106:
                            {
                                position += 5;
                                break;
                            }

                        // The 60, 92 and 124 tokens here are the rewritten form of the 58 family,
                        // with the same 7-byte size.
                        case 38:
                        case 39:
                        case 70:
                        case 71:
                        case 102:
                        case 103:
                        case 40:
                        case 72:
                        case 104:
                        case 57:
                        case 89:
                        case 121:
                        case 60:
                        case 92:
                        case 124:
                            {
                                position += 7;
                                break;
                            }

                        // These are the rewritten form of the 59 family, with the same 11-byte
                        // size.
                        case 61:
                        case 93:
                        case 125:
                            {
                                position += 11;
                                break;
                            }

                        case 36:
                        case 68:
                        case 100:
                            {
                                // When IsWithinBounds returns true, the column is left as stored
                                // and the token byte is raised by 6 (36 to 42, 68 to 74, 100 to
                                // 106), a token of the same 5-byte size. Otherwise the column it
                                // updated through ref is written back.
                                if (adjustLocal)
                                    {
                                        firstColumn = data[position + 3];
                                        if (IsWithinBounds(startColumn, delta, ref firstColumn, 255))
                                            {
                                                data[position] = (byte)(data[position] + 6);
                                            }
                                        else
                                            {
                                                data[position + 3] = (byte)firstColumn;
                                            }
                                    }

                                position += 5;
                                break;
                            }

                        case 37:
                        case 69:
                        case 101:
                            {
                                // Columns sit at offsets 5 and 7. A pair of 0 and 255 is left
                                // untouched whatever the shift. Otherwise AdvanceBounds either
                                // updates both columns through ref, or the token is raised by 6
                                // into the 9-byte 43, 75 or 107 group.
                                if (adjustLocal)
                                    {
                                        firstColumn = data[position + 5];
                                        lastColumn = data[position + 7];
                                        if (firstColumn != 0 || lastColumn != 255)
                                            {
                                                if (AdvanceBounds(startColumn, delta, ref firstColumn, ref lastColumn, 255))
                                                    {
                                                        data[position] = (byte)(data[position] + 6);
                                                    }
                                                else
                                                    {
                                                        data[position + 5] = (byte)firstColumn;
                                                        data[position + 7] = (byte)lastColumn;
                                                    }
                                            }
                                    }

                                position += 9;
                                break;
                            }

                        case 44:
                        case 76:
                        case 108:
                            {
                                if (adjustLocal)
                                    {
                                        // The flag IsBit6Set reports for byte 4 marks the column
                                        // byte as an offset from sourceColumn, with values 127 and
                                        // up counted as negative. Byte 254 with sourceColumn 10
                                        // gives 254 - 256 + 10 = 8, and byte 3 gives 13. An
                                        // unflagged byte is used as an absolute column.
                                        firstRelative = IsBit6Set(data[position + 4]);
                                        firstColumn = data[position + 3];
                                        if (firstRelative)
                                            {
                                                if (firstColumn >= 127)
                                                    {
                                                        firstColumn = firstColumn - 255 - 1 + sourceColumn;
                                                    }
                                                else
                                                    {
                                                        firstColumn += sourceColumn;
                                                    }
                                            }

                                        // A true result lowers the token by 2 (44 to 42), which
                                        // keeps its 5-byte size. Otherwise a flagged column is
                                        // stored again as an offset, but from targetColumn rather
                                        // than sourceColumn.
                                        if (IsWithinBounds(startColumn, delta, ref firstColumn, 255))
                                            {
                                                data[position] = (byte)(data[position] - 2);
                                            }
                                        else if (!firstRelative)
                                            {
                                                data[position + 3] = (byte)firstColumn;
                                            }
                                        else if (firstColumn <= targetColumn)
                                            {
                                                // At or left of targetColumn the offset wraps.
                                                // Column 8 with targetColumn 10 stores 255 - 10 + 8
                                                // + 1 = 254, and column 10 gives 256, which the byte
                                                // cast turns into 0.
                                                data[position + 3] = (byte)(255 - targetColumn + firstColumn + 1);
                                            }
                                        else
                                            {
                                                // Right of targetColumn the plain difference is
                                                // stored, so column 13 with targetColumn 10 stores
                                                // 3.
                                                data[position + 3] = (byte)(firstColumn - targetColumn);
                                            }
                                    }

                                position += 5;
                                break;
                            }

                        case 45:
                        case 77:
                        case 109:
                            {
                                if (adjustLocal)
                                    {
                                        // Each end of the range has its own flag, in bytes 6 and
                                        // 8, and is decoded from sourceColumn on its own by the
                                        // same rule as the single-column case, so one end may be
                                        // absolute while the other is an offset.
                                        firstRelative = IsBit6Set(data[position + 6]);
                                        lastRelative = IsBit6Set(data[position + 8]);
                                        firstColumn = data[position + 5];
                                        if (firstRelative)
                                            {
                                                if (firstColumn >= 127)
                                                    {
                                                        firstColumn = firstColumn - 255 - 1 + sourceColumn;
                                                    }
                                                else
                                                    {
                                                        firstColumn += sourceColumn;
                                                    }
                                            }

                                        lastColumn = data[position + 7];
                                        if (lastRelative)
                                            {
                                                if (lastColumn >= 127)
                                                    {
                                                        lastColumn = lastColumn - 255 - 1 + sourceColumn;
                                                    }
                                                else
                                                    {
                                                        lastColumn += sourceColumn;
                                                    }
                                            }

                                        // Unlike the 37 family, a 0 and 255 pair is not exempted
                                        // here. A true result lowers the token by 2 into the
                                        // 9-byte 43, 75 or 107 group.
                                        if (AdvanceBounds(startColumn, delta, ref firstColumn, ref lastColumn, 255))
                                            {
                                                data[position] = (byte)(data[position] - 2);
                                            }
                                        else
                                            {
                                                // Each end is written back on its own terms: an
                                                // absolute column as is, and an offset re-encoded
                                                // against targetColumn with the same wrap as the
                                                // single-column case.
                                                if (!firstRelative)
                                                    {
                                                        data[position + 5] = (byte)firstColumn;
                                                    }
                                                else if (firstColumn <= targetColumn)
                                                    {
                                                        data[position + 5] = (byte)(255 - targetColumn + firstColumn + 1);
                                                    }
                                                else
                                                    {
                                                        data[position + 5] = (byte)(firstColumn - targetColumn);
                                                    }

                                                if (!lastRelative)
                                                    {
                                                        data[position + 7] = (byte)lastColumn;
                                                    }
                                                else if (lastColumn <= targetColumn)
                                                    {
                                                        data[position + 7] = (byte)(255 - targetColumn + lastColumn + 1);
                                                    }
                                                else
                                                    {
                                                        data[position + 7] = (byte)(lastColumn - targetColumn);
                                                    }
                                            }
                                    }

                                position += 9;
                                break;
                            }

                        case 58:
                        case 90:
                        case 122:
                            {
                                // These tokens are not gated by adjustLocal. The 16-bit index at
                                // offset 1 is passed to context.lnj().tcx().meh, and the column at
                                // offset 5 is shifted only when the result equals context.lpx(). A
                                // true IsWithinBounds raises the token by 2 (58 to 60), which
                                // keeps the 7-byte size.
                                sheetIndex = BitConverter.ToUInt16(data, position + 1);
                                if (context.lnj().tcx().meh(sheetIndex) == context.lpx())
                                    {
                                        firstColumn = data[position + 5];
                                        if (IsWithinBounds(startColumn, delta, ref firstColumn, 255))
                                            {
                                                data[position] = (byte)(data[position] + 2);
                                            }
                                        else
                                            {
                                                data[position + 5] = (byte)firstColumn;
                                            }
                                    }

                                position += 7;
                                break;
                            }

                        case 59:
                        case 91:
                        case 123:
                            {
                                sheetIndex = BitConverter.ToUInt16(data, position + 1);
                                // This uses the same index check as the 58 family, with columns at
                                // offsets 7 and 9. A 0 and 255 pair is left alone, and a true
                                // AdvanceBounds raises the token by 2 into the 11-byte 61 group.
                                if (context.lnj().tcx().meh(sheetIndex) == context.lpx())
                                    {
                                        firstColumn = data[position + 7];
                                        lastColumn = data[position + 9];
                                        if (firstColumn != 0 || lastColumn != 255)
                                            {
                                                if (AdvanceBounds(startColumn, delta, ref firstColumn, ref lastColumn, 255))
                                                    {
                                                        data[position] = (byte)(data[position] + 2);
                                                    }
                                                else
                                                    {
                                                        data[position + 7] = (byte)firstColumn;
                                                        data[position + 9] = (byte)lastColumn;
                                                    }
                                            }
                                    }

                                position += 11;
                                break;
                            }

                        default:
                            {
                                // Token bytes 3 through 22 are single bytes. Any other unlisted
                                // byte stops patching at once, leaving the rest of the buffer
                                // unscanned and unchanged.
                                if (token >= 3 && token <= 22)
                                    {
                                        position++;
                                        break;
                                    }

                                return;
                            }
                    }
            }
    }

    /// <summary>
    /// Returns the decoded text of the first token with byte 23 in data, walking earlier tokens
    /// with the same sizes as PatchInstructions. With position -1 the 16-bit prefix bounds the
    /// scan; with any other start the scan runs to the end of the array. Returns null when an
    /// unrecognised token byte comes first or when no such token is found before the end.
    /// </summary>
    internal static string ReadStringAt(byte[] data, int position)
    {
        int end = data.Length;
        int length;
        bool compressed;
        byte token;
        byte attribute;
        ushort skip;
        // This is the same prefix handling as PatchInstructions; otherwise end keeps the
        // data.Length set above.
        if (position == -1)
            {
                position = 2;
                end = position + BitConverter.ToUInt16(data, 0);
            }

        while (position < end)
            {
                token = data[position];
                switch (token)
                    {
                        case 1:
                        case 35:
                        case 67:
                        case 99:
                        case 36:
                        case 68:
                        case 100:
                        case 42:
                        case 74:
                        case 106:
                        case 44:
                        case 76:
                        case 108:
                            {
                                position += 5;
                                break;
                            }

                        case 23:
                            {
                                // The flag byte at offset 2 is inverted into compressed, which is
                                // true when the flag is 0, the one-byte-per-character case that
                                // PatchInstructions skips by length + 3. The characters start at
                                // offset 3, and length counts characters.
                                length = data[position + 1];
                                compressed = data[position + 2] == 0;
                                return TextDecoder.alfu(data, position + 3, compressed, length);
                            }

                        case 25:
                            {
                                // Attribute 4 again skips the 16-bit value at offset 4 plus 4, so
                                // nothing inside its tail is searched for text.
                                attribute = data[position + 1];
                                if (attribute == 4)
                                    {
                                        skip = BitConverter.ToUInt16(data, position + 4);
                                        position += skip + 4;
                                    }
                                else
                                    {
                                        position += 4;
                                    }

                                break;
                            }

                        case 28:
                        case 29:
                            {
                                position += 2;
                                break;
                            }

                        case 30:
                        case 33:
                        case 65:
                        case 97:
                        case 41:
                        case 73:
                        case 105:
                            {
                                position += 3;
                                break;
                            }

                        // This group merges token families that PatchInstructions keeps apart,
                        // because here only their shared 9-byte size matters.
                        case 31:
                        case 37:
                        case 69:
                        case 101:
                        case 43:
                        case 75:
                        case 107:
                        case 45:
                        case 77:
                        case 109:
                            {
                                position += 9;
                                break;
                            }

                        case 32:
                        case 64:
                        case 96:
                            {
                                position += 8;
                                break;
                            }

                        case 34:
                        case 66:
                        case 98:
                            {
                                position += 4;
                                break;
                            }

                        case 38:
                        case 39:
                        case 70:
                        case 71:
                        case 102:
                        case 103:
                        case 40:
                        case 72:
                        case 104:
                        case 57:
                        case 89:
                        case 121:
                        // The 58 family needs no index check here, because reading ignores the
                        // 16-bit index it carries.
                        case 58:
                        case 90:
                        case 122:
                        case 60:
                        case 92:
                        case 124:
                            {
                                position += 7;
                                break;
                            }

                        case 59:
                        case 91:
                        case 123:
                        case 61:
                        case 93:
                        case 125:
                            {
                                position += 11;
                                break;
                            }

                        default:
                            {
                                // As in PatchInstructions, bytes 3 through 22 are single-byte
                                // tokens, and any other unlisted byte ends the search with null.
                                if (token >= 3 && token <= 22)
                                    {
                                        position++;
                                        break;
                                    }

                                return null;
                            }
                    }
            }

        // This is reached when the scan passes end without meeting a text token.
        return null;
    }
}
