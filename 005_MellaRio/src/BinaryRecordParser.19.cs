internal partial class BinaryRecordParser
{
    /// <summary>
    /// Encodes a value as a length-prefixed record. Bytes 0..3 hold the payload size from
    /// BitConverter.GetBytes or a literal, byte 4 holds the type code, and the payload follows.
    /// Deserialize with offset -1 reads this layout back.
    /// </summary>
    internal static byte[] Serialize(object value)
    {
        // Stays null for every type code that has no encoding below (Char, SByte, Byte, the
        // unsigned and 64-bit integers, Single, Decimal and any other), so callers get null rather
        // than an exception for those.
        byte[] result = null;

        // GetType is called on value, so value must not be null.
        System.TypeCode typeCode = System.Type.GetTypeCode(value.GetType());

        switch (typeCode)
        {
            case System.TypeCode.Boolean:
                // Payload size 2 is the type byte plus the flag byte. true gives {2,0,0,0,0x1D,1}
                // and false gives {2,0,0,0,0x1D,0}.
                result = new byte[6] { 2, 0, 0, 0, 0x1D, (byte)((bool)value ? 1 : 0) };
                break;

            case System.TypeCode.Char:
                break;

            case System.TypeCode.SByte:
                break;

            case System.TypeCode.Byte:
                break;

            case System.TypeCode.Int16:
                // Uses the same 17-byte number layout as Double: prefix 9, type 0x1F at byte 4,
                // eight double bytes at 5..12, and bytes 13..16 left zero.
                result = new byte[17];
                result[0] = 9;
                result[4] = 0x1F;
                // The short is widened to double before encoding, so Deserialize returns a double
                // here, never a short. For example, 7 comes back as 7.0.
                System.Array.Copy(System.BitConverter.GetBytes((double)(short)value), 0, result, 5, 8);
                break;

            case System.TypeCode.UInt16:
                break;

            case System.TypeCode.Int32:
                result = new byte[17];
                result[0] = 9;
                result[4] = 0x1F;
                // The int is also stored as a double, which holds every Int32 exactly, so the
                // round trip keeps the number but changes its type to double.
                System.Array.Copy(System.BitConverter.GetBytes((double)(int)value), 0, result, 5, 8);
                break;

            case System.TypeCode.UInt32:
                break;

            case System.TypeCode.Int64:
                break;

            case System.TypeCode.UInt64:
                break;

            case System.TypeCode.Single:
                break;

            case System.TypeCode.Double:
                // The array is 17 bytes but the prefix declares only 9. The four trailing zero
                // bytes sit outside the declared payload and are never read by Deserialize.
                result = new byte[17];
                result[0] = 9;  //Length
                result[4] = 0x1F; //Type NUMBER
                System.Array.Copy(System.BitConverter.GetBytes((double)value), 0, result, 5, 8);
                break;

            case System.TypeCode.Decimal:
                break;

            case System.TypeCode.DateTime:
                result = new byte[17];
                result[0] = 9;
                result[4] = 0x1F;
                // The DateTime is stored as the double returned by DateConverter.avft with false,
                // under the number type. It therefore reads back as a double, not a DateTime.
                System.Array.Copy(System.BitConverter.GetBytes(DateConverter.avft((System.DateTime)value, false)), 0, result, 5, 8);
                break;

            case System.TypeCode.String:
                {
                    string str = value as string;

                    // Size is 4 prefix bytes + 1 type byte + 2 count bytes + 2 bytes per char + 4
                    // trailing zero bytes. For "ab" that is 7 + 4 + 4 = 15 bytes.
                    result = new byte[7 + 2 * str.Length + 4];

                    // Prefix = type byte + 2-byte count + UTF-16 bytes, so "ab" gives 3 + 4 = 7,
                    // which is the size Deserialize checks for.
                    System.Array.Copy(System.BitConverter.GetBytes(3 + 2 * str.Length), 0, result, 0, 4);
                    result[4] = 0x17; // TYPE STRING

                    // The character count is cast to ushort, so the count field wraps for strings
                    // of 65536 or more chars while the array and prefix use the full length.
                    System.Array.Copy(System.BitConverter.GetBytes((ushort)str.Length), 0, result, 5, 2);//Length
                    // Encoding.Unicode writes two bytes per UTF-16 code unit, matching str.Length
                    // * 2 exactly, surrogate pairs included.
                    System.Array.Copy(System.Text.Encoding.Unicode.GetBytes(str), 0, result, 7, str.Length * 2);
                    break;
                }

            default:
                break;
        }

        return result;
    }//End method

    /// <summary>
    /// Decodes one record whose type byte is at offset. max is the payload size each type must
    /// match exactly, otherwise null is returned.
    /// </summary>
    internal static object Deserialize(byte[] value, int offset)
    {
        int max = value.Length;

        // With -1, the size comes from the 4-byte prefix and the type byte is taken at index 4.
        // With any other offset, max is the whole array length, so the array must hold exactly the
        // payload.
        if (offset == -1)
        {
            //Length prefix at the start of the buffer
            max = System.BitConverter.ToInt32(value, 0);
            offset = 4;
        }

        // A zero-size record yields null before any type byte is read.
        if (max == 0)
        {
            return null;
        }

        byte type = value[offset];

        switch (type)
        {
            case 0x1E: //TYPE INTEGER
                // Integer payload is the type byte plus a UInt16, so size 3.
                if (max == 3)
                {
                    // The UInt16 is widened to int, so values range 0..65535.
                    return (int)System.BitConverter.ToUInt16(value, offset + 1);
                }
                return null;

            case 0x1D: //TYPE BOOLEAN
                if (max == 2)
                {
                    return value[offset + 1] != 0;
                }
                return null;

            case 0x17:
                // The char count is read from the two bytes after the type byte. The size must be
                // 3 + 2*count, so for "ab" max must equal 7.
                int len = System.BitConverter.ToUInt16(value, offset + 1);
                if (max == len * 2 + 3)
                {
                    return System.Text.Encoding.Unicode.GetString(value, offset + 3, 2 * len);
                }
                return null;

            case 0x1F:
                if (max == 9)
                {
                    // Reads the eight double bytes following the type byte.
                    return System.BitConverter.ToDouble(value, offset + 1);
                }
                return null;

            default:
                //Invalid piece of data
                return null;
        }
    }//End method

    /// <summary>
    /// Reports whether the record at offset is well formed for its type, using the same framing and
    /// size rules as Deserialize. Boolean records are never accepted.
    /// </summary>
    internal static bool MatchesValueAt(byte[] value, int offset, bool check)
    {
        int max = value.Length;

        if (offset == -1)
        {
            //Length prefix at the start of the buffer
            max = System.BitConverter.ToInt32(value, 0);
            offset = 4;
        }

        byte type = value[offset];

        // With check false, integer, string and number records pass when their sizes agree. With
        // check true, strings are always rejected and only integers and numbers can pass.
        if (!check)
        {
            switch (type)
            {
                case 0x1E:
                    return (max == 3);

                case 0x17:
                    int len = System.BitConverter.ToUInt16(value, offset + 1);
                    return (len * 2 + 3 == max);

                case 0x1F:
                    return (max == 9);
            }

            return false;
        }
        else
        {
            switch (type)
            {
                case 0x1E:
                    return (max == 3);

                case 0x17:
                    return false;

                case 0x1F:
                    return (max == 9);
            }
            return false;
        }
    }//End method

    /// <summary>
    /// Walks a token stream from pos to length, advancing numOffset by each token's fixed or
    /// encoded size. Along the way it copies the cell values referenced by cross-sheet tokens into
    /// obj, per sheet. It stops silently at the first unknown token.
    /// </summary>
    internal static void ParseEntries(byte[] value, int pos, int length, SheetContext3 bag, SheetContext3 fmls, int formula, PathValue obj, bool isfile)
    {
        int last = 0, book = 0, numOffset = pos;

        // As in Deserialize, -1 means a 4-byte size prefix. Scanning starts at 4 and ends at 4 +
        // prefix, so a prefix of 20 scans bytes 4..23.
        if (numOffset == -1)
        {
            //Length prefix at the start of the buffer
            numOffset = 4;
            length = numOffset + System.BitConverter.ToInt32(value, 0);
        }

        int firstRow = 0, firstCol = 0, lastRow = 0, lastCol = 0, sheet = 0;

        CellGrid temp = null;
        CellValue8 type = null;

        // Each case must advance numOffset. The only exit other than reaching length is the
        // default return.
        while (numOffset < length)
        {
            byte token = value[numOffset];

            switch (token)
            {
                // Tokens that share a case share one size. This pair always takes 7 bytes.
                case 0x01:
                case 0x02:
                    numOffset += 7;
                    break;

                case 0x03:
                case 0x04:
                case 0x05:
                case 0x06:
                case 0x07:
                case 0x08:
                case 0x09:
                case 0x0A:
                case 0x0B:
                case 0x0C:
                case 0x0D:
                case 0x0E:
                case 0x0F:
                case 0x10:
                case 0x11:
                case 0x12:
                case 0x13:
                case 0x14:
                case 0x15:
                case 0x16:
                    //Operators
                    numOffset++;
                    break;

                case 0x17:
                    {
                        //String constant
                        int strLen = System.BitConverter.ToUInt16(value, numOffset + 1);
                        // Skips the type byte, the 2-byte count and 2 bytes per char. A count of 4
                        // skips 11 bytes.
                        numOffset += (ushort)(strLen * 2 + 3);
                        break;
                    }

                // The size depends on the following byte: 0x19 gives 14 bytes, 0x1D gives 6, and
                // anything else gives just this byte.
                case 0x18:
                    if (value[numOffset + 1] == 0x19)
                    {
                        numOffset += 14;
                    }
                    else if (value[numOffset + 1] == 0x1D)
                    {
                        numOffset += 6;
                    }
                    else
                    {
                        numOffset++;
                    }
                    break;

                case 0x19:
                    {
                        byte attr = value[numOffset + 1];
                        if (attr == 4)
                        {
                            // With attribute 4, a UInt16 count at +2 adds 2 bytes per entry to a
                            // 6-byte base. A count of 3 skips 12 bytes. Every other attribute
                            // takes 4 bytes.
                            numOffset += 2 * System.BitConverter.ToUInt16(value, numOffset + 2) + 6;
                        }
                        else
                        {
                            numOffset += 4;
                        }
                        break;
                    }

                case 0x1C:
                case 0x1D:
                    numOffset += 2;
                    break;

                case 0x1E:
                case 0x21:
                case 0x41:
                case 0x61:
                case 0x29:
                case 0x49:
                case 0x69:
                    numOffset += 3;
                    break;

                case 0x22:
                case 0x42:
                case 0x62:
                    numOffset += 4;
                    break;

                case 0x23:
                case 0x43:
                case 0x63:
                    numOffset += 5;
                    break;

                case 0x24:
                case 0x44:
                case 0x64:
                case 0x26:
                case 0x46:
                case 0x66:
                case 0x27:
                case 0x47:
                case 0x67:
                case 0x28:
                case 0x48:
                case 0x68:
                case 0x2A:
                case 0x4A:
                case 0x6A:
                case 0x2C:
                case 0x4C:
                case 0x6C:
                case 0x39:
                case 0x59:
                case 0x79:
                    numOffset += 7;
                    break;

                case 0x1F:
                case 0x3C:
                case 0x5C:
                case 0x7C:
                    numOffset += 9;
                    break;

                case 0x25:
                case 0x45:
                case 0x65:
                case 0x2B:
                case 0x4B:
                case 0x6B:
                case 0x2D:
                case 0x4D:
                case 0x6D:
                    numOffset += 13;
                    break;

                case 0x20:
                case 0x40:
                case 0x60:
                    numOffset += 15;
                    break;

                case 0x3D:
                case 0x5D:
                case 0x7D:
                    // The size depends on the layout. The isfile form is 13 bytes, the other form
                    // is 15.
                    numOffset += isfile ? 13 : 15;
                    break;

                case 0x3A:
                case 0x5A:
                case 0x7A:
                    {
                        //Single cell on another sheet
                        bool found = false;

                        // In the isfile layout, the UInt16 at +1 is used directly as the sheet
                        // index, the row is a UInt16 at +5 and the column a single byte at +7.
                        // Being unsigned, the index only needs the upper bound check.
                        if (isfile)
                        {
                            sheet = System.BitConverter.ToUInt16(value, numOffset + 1);
                            if (sheet < fmls.Count)
                            {
                                firstRow = System.BitConverter.ToUInt16(value, numOffset + 5);
                                firstCol = value[numOffset + 7];
                                found = true;
                            }
                        }
                        else
                        {
                            // In the other layout, the UInt16 at +1 is resolved through bag.tcx().
                            // A reference counts only when mef maps it to formula and meh gives a
                            // sheet index within fmls. The row is then an Int32 at +3 and the
                            // column comes from ReadUInt14 at +7.
                            last = System.BitConverter.ToUInt16(value, numOffset + 1);
                            book = bag.tcx().mef(last);
                            if (book == formula)
                            {
                                sheet = bag.tcx().meh(last);
                                if (sheet >= 0 && sheet < fmls.Count)
                                {
                                    firstRow = System.BitConverter.ToInt32(value, numOffset + 3);
                                    firstCol = ExternalReferenceFormatter.ReadUInt14(value, numOffset + 7);
                                    found = true;
                                }
                            }
                        }

                        // found guards the lookup, so row and column values left over from an
                        // earlier token are never used.
                        if (found)
                        {
                            temp = fmls.tco(sheet).lnm();
                            type = temp.agpy(firstRow, firstCol);
                            if (type != null)
                            {
                                // EnsureNode is called only once a cell value exists, so obj is
                                // touched only for sheets that contribute at least one value.
                                EntryCollection2 entries = obj.EnsureNode(sheet);
                                entries.SetValue(firstRow, firstCol, type.ReadValue());
                            }
                        }

                        // A single-cell reference is 9 bytes in both layouts, whatever the lookup
                        // outcome.
                        numOffset += 9;
                        break;
                    }

                case 0x3B:
                case 0x5B:
                case 0x7B:
                    {
                        //Cell range on another sheet
                        bool found = false;

                        if (isfile)
                        {
                            // Range layout for isfile: sheet at +1, first and last rows as UInt16
                            // at +5 and +7, and first and last columns as bytes at +9 and +11.
                            sheet = System.BitConverter.ToUInt16(value, numOffset + 1);
                            if (sheet < fmls.Count)
                            {
                                firstRow = System.BitConverter.ToUInt16(value, numOffset + 5);
                                lastRow = System.BitConverter.ToUInt16(value, numOffset + 7);
                                firstCol = value[numOffset + 9];
                                lastCol = value[numOffset + 11];
                                found = true;
                            }
                        }
                        else
                        {
                            last = System.BitConverter.ToUInt16(value, numOffset + 1);
                            book = bag.tcx().mef(last);
                            if (book == formula)
                            {
                                sheet = bag.tcx().meh(last);
                                if (sheet >= 0 && sheet < fmls.Count)
                                {
                                    // Range layout otherwise: Int32 rows at +3 and +7, and
                                    // ReadUInt14 columns at +11 and +13.
                                    firstRow = System.BitConverter.ToInt32(value, numOffset + 3);
                                    lastRow = System.BitConverter.ToInt32(value, numOffset + 7);
                                    firstCol = ExternalReferenceFormatter.ReadUInt14(value, numOffset + 11);
                                    lastCol = ExternalReferenceFormatter.ReadUInt14(value, numOffset + 13);
                                    found = true;
                                }
                            }
                        }

                        if (found)
                        {
                            temp = fmls.tco(sheet).lnm();
                            // Both bounds are inclusive. Rows 2..3 by columns 1..2 visit four
                            // cells, and if first exceeds last nothing is visited.
                            for (int row = firstRow; row <= lastRow; row++)
                            {
                                CellInfo4 rowInfo = temp.agpz(row);
                                // Rows without stored data are skipped whole, and within a row,
                                // empty cells are skipped by the null check below.
                                if (rowInfo == null)
                                {
                                    continue;
                                }

                                for (int column = firstCol; column <= lastCol; column++)
                                {
                                    type = rowInfo.akct(column);
                                    if (type != null)
                                    {
                                        EntryCollection2 entries = obj.EnsureNode(sheet);
                                        entries.SetValue(row, column, type.ReadValue());
                                    }
                                }
                            }
                        }

                        // Range tokens always advance by their full size, even when the sheet
                        // could not be resolved.
                        numOffset += isfile ? 13 : 15;
                        break;
                    }

                // An unrecognized token ends parsing at once, leaving the values collected so far
                // in obj.
                default:
                    return;
            }//End switch
        }
    }//End method
}
