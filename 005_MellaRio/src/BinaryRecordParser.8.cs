/*
 * Walks a stream of typed byte tokens. When shiftReferences is set, it moves the 14-bit column
 * numbers in reference tokens by count positions relative to index, editing data in place. Each
 * token's leading byte decides how many bytes it occupies, so the walk depends on every case
 * advancing offset by exactly that size. When AdvanceWithinLimit or ResolveRangeBounds returns
 * true, the token's type byte becomes a code that the same switch skips with an equal size.
 * Otherwise the adjusted columns are written back through ExternalReferenceFormatter.
 */
using System;

internal partial class BinaryRecordParser
{
    /// <summary>
    /// Pass offset as -1 to take the bounds from the stream's own four-byte prefix; otherwise
    /// offset and end bound the scan. readOrigin and writeOrigin are used only by the 44, 76 and
    /// 108 and the 45, 77 and 109 codes.
    /// </summary>
    internal static void RewriteRecords(WorkbookContext context, bool shiftReferences, int index, int count, int readOrigin, int writeOrigin, int offset, int end, byte[] data)
    {
        // Scratch values shared by every case; each case reloads them before use, so nothing
        // carries over from one token to the next.
        int first = 0;
        int last = 0;

        // With offset -1 the first four bytes hold the stream length, so a length of 20 puts the
        // tokens from byte 4 up to byte 24.
        if (offset == -1)
        {
            offset = 4;
            end = offset + BitConverter.ToInt32(data, 0);
        }

        // A token that starts before end is read whole, even if its bytes run past end.
        while (offset < end)
        {
            byte tokenType = data[offset];
            switch (tokenType)
            {
                case 1:
                case 2:
                    if (shiftReferences)
                    {
                        // The value moves up by count only when it is at or beyond index, and is
                        // clamped at 1048575; e.g. index 3 and count 2 turn 5 into 7 and leave 2
                        // alone.
                        first = ExternalReferenceFormatter.ReadUInt14(data, offset + 5);
                        if (first >= index)
                        {
                            first += count;
                            if (first > 1048575)
                            {
                                first = 1048575;
                            }
                            ExternalReferenceFormatter.WriteInt16(data, offset + 5, first, 0, false, false);
                        }
                    }
                    offset += 7;
                    break;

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
                    // These single-byte tokens carry no operands.
                    offset++;
                    break;

                case 23:
                {
                    // A 16-bit character count follows the type byte and each character takes two
                    // bytes, so a count of 5 advances 5*2+3 = 13 bytes.
                    int length = BitConverter.ToUInt16(data, offset + 1);
                    offset += length * 2 + 3;
                    break;
                }

                case 24:
                {
                    // The second byte selects a sub-kind: only 25 carries table columns, 29 spans
                    // five bytes and any other spans one.
                    byte extendedType = data[offset + 1];
                    if (extendedType == 25)
                    {
                        int extIndex = BitConverter.ToUInt16(data, offset + 2);
                        int tableId = BitConverter.ToInt32(data, offset + 6);
                        int bookIndex = context.lnj().tcx().mef(extIndex);
                        int sheetIndex = context.lnj().tcx().meh(extIndex);
                        // The table is looked up only when mef of the index equals tdb() and meh
                        // gives a sheet index inside lnj().Count.
                        if (bookIndex == context.lnj().tdb() && sheetIndex >= 0 && sheetIndex < context.lnj().Count)
                        {
                            CellIterator table = context.lnj().tco(sheetIndex).lop().tle(tableId);
                            // Tokens with either bit of mask 48 set at offset+5 are left alone;
                            // the true branch below sets those bits.
                            if (table != null && (data[offset + 5] & 48) == 0)
                            {
                                int firstColumn = BitConverter.ToUInt16(data, offset + 10);
                                int lastColumn = BitConverter.ToUInt16(data, offset + 12);
                                // Column numbers here are positions in the table's qrt() list; a
                                // first column past its end leaves the token unchanged.
                                if (firstColumn < table.qrt().Count)
                                {
                                    // A last column past the list collapses the range onto the
                                    // first; e.g. 2..9 in a 4-entry list becomes 2..2.
                                    if (lastColumn >= table.qrt().Count)
                                    {
                                        lastColumn = firstColumn;
                                    }
                                    // Adding qrp() turns table positions into sheet columns that
                                    // can be compared with index; e.g. qrp() 3 and position 2 give
                                    // column 5.
                                    firstColumn += table.qrp();
                                    lastColumn += table.qrp();
                                    if (ResolveRangeBounds(index, count, ref firstColumn, ref lastColumn, 16383))
                                    {
                                        // The token keeps its type and length, but bytes offset+6
                                        // to offset+9, where the table id was read, become 255.
                                        data[offset + 5] |= 48;
                                        data[offset + 6] = 255;
                                        data[offset + 7] = 255;
                                        data[offset + 8] = 255;
                                        data[offset + 9] = 255;
                                    }
                                    else
                                    {
                                        // The shifted columns are made table-relative again before
                                        // being stored.
                                        firstColumn -= table.qrp();
                                        lastColumn -= table.qrp();
                                        // GetBytes yields the int's four bytes in platform order
                                        // and only two are copied, which on little-endian hardware
                                        // are the low 16 bits.
                                        Array.Copy(BitConverter.GetBytes(firstColumn), 0, data, offset + 10, 2);
                                        Array.Copy(BitConverter.GetBytes(lastColumn), 0, data, offset + 12, 2);
                                    }
                                }
                            }
                        }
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
                    if (attributeType == 4)
                    {
                        // For attribute kind 4 the 16-bit value at offset+4 is added to the
                        // four-byte header; e.g. a value of 3 advances 7 bytes.
                        ushort choiceCount = BitConverter.ToUInt16(data, offset + 4);
                        offset += choiceCount + 4;
                    }
                    else
                    {
                        offset += 4;
                    }
                    break;
                }

                case 28:
                case 29:
                    offset += 2;
                    break;

                case 30:
                case 33:
                case 65:
                case 97:
                    offset += 3;
                    break;

                case 31:
                    offset += 9;
                    break;

                case 32:
                case 64:
                case 96:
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
                    if (shiftReferences)
                    {
                        first = ExternalReferenceFormatter.ReadUInt14(data, offset + 5);
                        if (AdvanceWithinLimit(index, count, ref first, 16383))
                        {
                            // Adding 6 gives 42, 74 or 106, which the switch also skips as
                            // seven-byte tokens, so the walk stays aligned.
                            data[offset] = (byte)(data[offset] + 6);
                        }
                        else
                        {
                            ExternalReferenceFormatter.WriteInt16(data, offset + 5, first, 0, false, false);
                        }
                    }
                    offset += 7;
                    break;

                case 37:
                case 69:
                case 101:
                    if (shiftReferences)
                    {
                        first = ExternalReferenceFormatter.ReadUInt14(data, offset + 9);
                        last = ExternalReferenceFormatter.ReadUInt14(data, offset + 11);
                        // A range covering columns 0 through 16383 spans every column and is left
                        // as is.
                        if (first != 0 || last != 16383)
                        {
                            if (ResolveRangeBounds(index, count, ref first, ref last, 16383))
                            {
                                // Adding 6 gives 43, 75 or 107, which are also 13-byte tokens.
                                data[offset] = (byte)(data[offset] + 6);
                            }
                            else
                            {
                                ExternalReferenceFormatter.WriteInt16(data, offset + 9, first, index, false, false);
                                ExternalReferenceFormatter.WriteInt16(data, offset + 11, last, index, false, false);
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
                    offset += 7;
                    break;

                case 41:
                case 73:
                case 105:
                    offset += 3;
                    break;

                case 42:
                case 74:
                case 106:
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
                    if (shiftReferences)
                    {
                        // The flag comes from byte offset+6, the high byte of the packed column,
                        // and its negation is passed to WriteInt16 below.
                        bool relative = IsBit6Set(data[offset + 6]);
                        // The column is read against readOrigin but written against writeOrigin,
                        // so a token can be moved from one origin to another.
                        first = ExternalReferenceFormatter.ReadPackedUInt14(data, offset + 5, readOrigin, data[offset + 6]);
                        if (AdvanceWithinLimit(index, count, ref first, 16383))
                        {
                            // Subtracting 2 gives 42, 74 or 106, seven-byte tokens like these.
                            data[offset] = (byte)(data[offset] - 2);
                        }
                        else
                        {
                            ExternalReferenceFormatter.WriteInt16(data, offset + 5, first, writeOrigin, !relative, true);
                        }
                    }
                    offset += 7;
                    break;

                case 45:
                case 77:
                case 109:
                    if (shiftReferences)
                    {
                        bool firstRelative = IsBit6Set(data[offset + 10]);
                        bool lastRelative = IsBit6Set(data[offset + 12]);
                        first = ExternalReferenceFormatter.ReadPackedUInt14(data, offset + 9, readOrigin, data[offset + 10]);
                        last = ExternalReferenceFormatter.ReadPackedUInt14(data, offset + 11, readOrigin, data[offset + 12]);
                        if (ResolveRangeBounds(index, count, ref first, ref last, 16383))
                        {
                            // Subtracting 2 gives 43, 75 or 107, also 13-byte tokens.
                            data[offset] = (byte)(data[offset] - 2);
                        }
                        else
                        {
                            ExternalReferenceFormatter.WriteInt16(data, offset + 9, first, writeOrigin, !firstRelative, true);
                            ExternalReferenceFormatter.WriteInt16(data, offset + 11, last, writeOrigin, !lastRelative, true);
                        }
                    }
                    offset += 13;
                    break;

                case 57:
                case 89:
                case 121:
                    offset += 7;
                    break;

                case 58:
                case 90:
                case 122:
                {
                    int sheetReference = BitConverter.ToUInt16(data, offset + 1);
                    // Columns move only when meh of the 16-bit value after the type byte equals
                    // context.lpx(); other tokens of this kind pass unchanged.
                    if (context.lnj().tcx().meh(sheetReference) == context.lpx())
                    {
                        first = ExternalReferenceFormatter.ReadUInt14(data, offset + 7);
                        if (AdvanceWithinLimit(index, count, ref first, 16383))
                        {
                            // Adding 2 gives 60, 92 or 124, which are skipped as nine-byte tokens.
                            data[offset] = (byte)(data[offset] + 2);
                        }
                        else
                        {
                            ExternalReferenceFormatter.WriteInt16(data, offset + 7, first, 0, false, false);
                        }
                    }
                    offset += 9;
                    break;
                }

                case 59:
                case 91:
                case 123:
                {
                    int sheetReference = BitConverter.ToUInt16(data, offset + 1);
                    if (context.lnj().tcx().meh(sheetReference) == context.lpx())
                    {
                        first = ExternalReferenceFormatter.ReadUInt14(data, offset + 11);
                        last = ExternalReferenceFormatter.ReadUInt14(data, offset + 13);
                        // This is the same full-width check as the 37 codes, with the columns at
                        // offset+11 and offset+13.
                        if (first != 0 || last != 16383)
                        {
                            if (ResolveRangeBounds(index, count, ref first, ref last, 16383))
                            {
                                // Adding 2 gives 61, 93 or 125, fifteen-byte tokens like these.
                                data[offset] = (byte)(data[offset] + 2);
                            }
                            else
                            {
                                ExternalReferenceFormatter.WriteInt16(data, offset + 11, first, 0, false, false);
                                ExternalReferenceFormatter.WriteInt16(data, offset + 13, last, 0, false, false);
                            }
                        }
                    }
                    offset += 15;
                    break;
                }

                case 60:
                case 92:
                case 124:
                    offset += 9;
                    break;

                case 61:
                case 93:
                case 125:
                    offset += 15;
                    break;

                // An unknown type byte ends the walk at once, since its size is not known, leaving
                // the rest of the stream unchanged.
                default:
                    return;
            }
        }
    }
}
