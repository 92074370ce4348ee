internal partial class RecordPatcher
{
    /// <summary>
    /// Walks the token bytes in data from offset up to end, moving past each token by its own
    /// length, and when adjust is true shifts the stored values that lie at or after position by
    /// count. All changes are made in place in data. An offset of -1 makes the method read the
    /// bounds from data itself. A token byte it does not list ends the walk early and leaves the
    /// rest of the stream untouched.
    /// </summary>
    internal static void PatchRecordStream(Worksheet2 sheet, bool adjust, int position, int count, int sharedColumn, int anchorColumn, int offset, int end, byte[] data)
    {
        // Shared scratch values for whichever token is being handled; each case assigns them
        // before it reads them.
        int first;
        int last;
        // With offset -1 the first four bytes hold the length of the token area as an Int32, so a
        // prefix of 20 gives the range 4 to 24.
        if (offset == -1)
        {
            offset = 4;
            end = offset + System.BitConverter.ToInt32(data, 0);
        }

        // Each case must move offset past exactly the bytes its token owns; a wrong size would
        // make the next pass read an operand byte as a token.
        while (offset < end)
        {
            byte token = data[offset];
            switch (token)
            {
                // These tokens keep a value at offset+5 that moves only when it is at or past
                // position: with position 10 and count 3, a stored 12 becomes 15 while 9 stays.
                // The result is capped at 1048575.
                case 1:
                case 2:
                    if (adjust)
                    {
                        first = ValueCodec.ReadShortRef(data, offset + 5);
                        if (first >= position)
                        {
                            first += count;
                            if (first > 1048575)
                            {
                                first = 1048575;
                            }

                            ValueCodec.WriteShortOffset(data, offset + 5, first, 0, false, false);
                        }
                    }

                    offset += 7;
                    break;
                // Tokens with no operand bytes, one byte each.
                case 3:
                case 4:
                case 5:
                case 6:
                case 7:
                case 8:
                case 9:
                case 10:
                case 11:
                case 12:
                case 13:
                case 14:
                case 15:
                case 16:
                case 17:
                case 18:
                case 19:
                case 20:
                case 21:
                case 22:
                    offset++;
                    break;
                case 23:
                    {
                        // The UInt16 at offset+1 counts two-byte units, so the token spans twice
                        // that plus three header bytes: a count of 5 skips 13 bytes.
                        int length = System.BitConverter.ToUInt16(data, offset + 1);
                        offset += length * 2 + 3;
                        break;
                    }

                case 24:
                    {
                        // The second byte selects a sub-form; only 25 is patched, while 29 is
                        // skipped as five bytes and any other value as one.
                        byte extendedType = data[offset + 1];
                        if (extendedType == 25)
                        {
                            int sheetReference = System.BitConverter.ToUInt16(data, offset + 2);
                            int listIndex = System.BitConverter.ToInt32(data, offset + 6);
                            // The reference is resolved into a book index and a sheet index;
                            // patching goes on only when the book index equals tdw() and the sheet
                            // index is within the sheet count, so other references pass through
                            // unchanged.
                            int bookIndex = sheet.loe().tds().mfa(sheetReference);
                            int sheetIndex = sheet.loe().tds().mfc(sheetReference);
                            if (bookIndex == sheet.loe().tdw() && sheetIndex >= 0 && sheetIndex < sheet.loe().Count)
                            {
                                AttributeRecord2 table = sheet.loe().tdj(sheetIndex).lpk().tlz(listIndex);
                                // The 48 bits of the byte at offset+5 are the ones set by the true
                                // branch below, so a token already marked that way is not touched
                                // again.
                                if (table != null && (data[offset + 5] & 48) == 0)
                                {
                                    first = System.BitConverter.ToUInt16(data, offset + 10);
                                    last = System.BitConverter.ToUInt16(data, offset + 12);
                                    // first and last are positions within the table; a last past
                                    // the end of qso() is reduced to first, and a first past the
                                    // end leaves the token as it is.
                                    if (first < table.qso().Count)
                                    {
                                        if (last >= table.qso().Count)
                                        {
                                            last = first;
                                        }

                                        // Adding qsk() gives sheet positions that can be compared
                                        // with position; the else branch subtracts it again before
                                        // writing the two low bytes back. With qsk() 5, a stored
                                        // first of 2 is compared as 7.
                                        first += table.qsk();
                                        last += table.qsk();
                                        if (ClampRangeAndCompare(position, count, ref first, ref last, 16383))
                                        {
                                            // When ClampRangeAndCompare returns true the token
                                            // gets the 48 bits, and bytes offset+6 to offset+9,
                                            // which held the list index, are all set to 255.
                                            data[offset + 5] |= 48;
                                            data[offset + 6] = 255;
                                            data[offset + 7] = 255;
                                            data[offset + 8] = 255;
                                            data[offset + 9] = 255;
                                        }
                                        else
                                        {
                                            first -= table.qsk();
                                            last -= table.qsk();
                                            System.Array.Copy(System.BitConverter.GetBytes(first), 0, data, offset + 10, 2);
                                            System.Array.Copy(System.BitConverter.GetBytes(last), 0, data, offset + 12, 2);
                                        }
                                    }
                                }
                            }

                            // This sub-form is fourteen bytes long whether or not it was patched.
                            offset += 14;
                        }
                        else if (extendedType == 29)
                        {
                            offset += 5;
                        }
                        else
                        {
                            offset++;
                        }

                        break;
                    }

                case 25:
                    {
                        byte attributeType = data[offset + 1];
                        // For type 4 the UInt16 at offset+4 gives extra bytes beyond the four-byte
                        // header, so a value of 10 advances by 14.
                        if (attributeType == 4)
                        {
                            ushort skip = System.BitConverter.ToUInt16(data, offset + 4);
                            offset += skip + 4;
                        }
                        else
                        {
                            offset += 4;
                        }

                        break;
                    }

                // The groups that follow only skip a fixed length; several hold the codes that the
                // patching branches below write into the token byte.
                case 28:
                case 29:
                    offset += 2;
                    break;
                case 30:
                case 33:
                case 65:
                case 97:
                case 41:
                case 73:
                case 105:
                    offset += 3;
                    break;
                case 31:
                case 60:
                case 92:
                case 124:
                    offset += 9;
                    break;
                case 32:
                case 64:
                case 96:
                case 61:
                case 93:
                case 125:
                    offset += 15;
                    break;
                case 34:
                case 66:
                case 98:
                    offset += 4;
                    break;
                case 35:
                case 67:
                case 99:
                    offset += 5;
                    break;
                case 36:
                case 68:
                case 100:
                    if (adjust)
                    {
                        first = ValueCodec.ReadShortRef(data, offset + 5);
                        // If AdvanceWithinBounds returns true the token byte is raised by 6; the
                        // new code (42, 74 or 106) is in the seven-byte group, so the length stays
                        // the same, later tokens stay aligned, and the token is not adjusted on
                        // later passes. Otherwise the updated value is written back.
                        if (AdvanceWithinBounds(position, count, ref first, 16383))
                        {
                            data[offset] += 6;
                        }
                        else
                        {
                            ValueCodec.WriteShortOffset(data, offset + 5, first, 0, false, false);
                        }
                    }

                    offset += 7;
                    break;
                case 37:
                case 69:
                case 101:
                    if (adjust)
                    {
                        // The two values sit at offset+9 and offset+11.
                        first = ValueCodec.ReadShortRef(data, offset + 9);
                        last = ValueCodec.ReadShortRef(data, offset + 11);
                        // A pair of 0 and 16383 covers the whole span and is left as it is.
                        if (first != 0 || last != 16383)
                        {
                            if (ClampRangeAndCompare(position, count, ref first, ref last, 16383))
                            {
                                // Adding 6 gives 43, 75 or 107, which the thirteen-byte group
                                // skips, matching this token's length.
                                data[offset] += 6;
                            }
                            else
                            {
                                ValueCodec.WriteShortOffset(data, offset + 9, first, position, false, false);
                                ValueCodec.WriteShortOffset(data, offset + 11, last, position, false, false);
                            }
                        }
                    }

                    offset += 13;
                    break;
                case 38:
                case 39:
                case 70:
                case 71:
                case 102:
                case 103:
                case 40:
                case 72:
                case 104:
                case 42:
                case 74:
                case 106:
                case 57:
                case 89:
                case 121:
                    offset += 7;
                    break;
                case 43:
                case 75:
                case 107:
                    offset += 13;
                    break;
                case 44:
                case 76:
                case 108:
                    if (adjust)
                    {
                        // Bit 6 of the flag byte at offset+6 is read first; ResolveSharedColumn
                        // receives sharedColumn and that flag byte to produce first, and the
                        // inverted bit is passed when the value is written back against
                        // anchorColumn.
                        bool relative = IsBit6Set(data[offset + 6]);
                        first = ValueCodec.ResolveSharedColumn(data, offset + 5, sharedColumn, data[offset + 6]);
                        if (AdvanceWithinBounds(position, count, ref first, 16383))
                        {
                            // Subtracting 2 turns 44, 76 or 108 into 42, 74 or 106, still seven
                            // bytes long.
                            data[offset] -= 2;
                        }
                        else
                        {
                            ValueCodec.WriteShortOffset(data, offset + 5, first, anchorColumn, !relative, true);
                        }
                    }

                    offset += 7;
                    break;
                case 45:
                case 77:
                case 109:
                    if (adjust)
                    {
                        // Each end of the range has its own flag byte, at offset+10 and offset+12,
                        // read before the values are resolved.
                        bool firstRelative = IsBit6Set(data[offset + 10]);
                        bool lastRelative = IsBit6Set(data[offset + 12]);
                        first = ValueCodec.ResolveSharedColumn(data, offset + 9, sharedColumn, data[offset + 10]);
                        last = ValueCodec.ResolveSharedColumn(data, offset + 11, sharedColumn, data[offset + 12]);
                        if (ClampRangeAndCompare(position, count, ref first, ref last, 16383))
                        {
                            // Subtracting 2 turns 45, 77 or 109 into 43, 75 or 107, still thirteen
                            // bytes long.
                            data[offset] -= 2;
                        }
                        else
                        {
                            ValueCodec.WriteShortOffset(data, offset + 9, first, anchorColumn, !firstRelative, true);
                            ValueCodec.WriteShortOffset(data, offset + 11, last, anchorColumn, !lastRelative, true);
                        }
                    }

                    offset += 13;
                    break;
                case 58:
                case 90:
                case 122:
                    {
                        // Only references whose sheet index from mfc() equals this sheet's lqs()
                        // are adjusted; others are skipped whole.
                        int sheetReference = System.BitConverter.ToUInt16(data, offset + 1);
                        if (sheet.loe().tds().mfc(sheetReference) == sheet.lqs())
                        {
                            first = ValueCodec.ReadShortRef(data, offset + 7);
                            if (AdvanceWithinBounds(position, count, ref first, 16383))
                            {
                                // Adding 2 gives 60, 92 or 124, which fall in the nine-byte group.
                                data[offset] += 2;
                            }
                            else
                            {
                                ValueCodec.WriteShortOffset(data, offset + 7, first, 0, false, false);
                            }
                        }

                        offset += 9;
                        break;
                    }

                case 59:
                case 91:
                case 123:
                    {
                        int sheetReference = System.BitConverter.ToUInt16(data, offset + 1);
                        // As above, only references resolving to this sheet's lqs() are adjusted.
                        if (sheet.loe().tds().mfc(sheetReference) == sheet.lqs())
                        {
                            first = ValueCodec.ReadShortRef(data, offset + 11);
                            last = ValueCodec.ReadShortRef(data, offset + 13);
                            // The full span of 0 to 16383 is left unchanged.
                            if (first != 0 || last != 16383)
                            {
                                if (ClampRangeAndCompare(position, count, ref first, ref last, 16383))
                                {
                                    // Adding 2 gives 61, 93 or 125, which fall in the fifteen-byte
                                    // group.
                                    data[offset] += 2;
                                }
                                else
                                {
                                    ValueCodec.WriteShortOffset(data, offset + 11, first, 0, false, false);
                                    ValueCodec.WriteShortOffset(data, offset + 13, last, 0, false, false);
                                }
                            }
                        }

                        offset += 15;
                        break;
                    }

                // Any token byte not listed returns at once, so the bytes after it are neither
                // scanned nor patched.
                default:
                    return;
            }
        }
    }
}
