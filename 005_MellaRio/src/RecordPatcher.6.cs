internal partial class RecordPatcher {
    /// <summary>
    /// Scans a byte buffer of tokens from offset up to end and, when adjust is true, shifts the
    /// stored integers at or after start by delta, writing the new values back into data in place.
    /// Each token type moves offset forward by its own fixed size, or by a size read from the
    /// buffer, so the scan depends on every size being right. The method changes only data and
    /// returns nothing.
    /// </summary>
    internal static void Rewrite(Worksheet2 sheet, bool adjust, int start, int delta, int sourceRow, int targetRow, int offset, int end, byte[] data) 
    {
        int first;
        int last;
        int sheetIndex;
        int length;
        ushort skip;
        byte token;
        byte attribute;
        bool firstRelative;
        bool lastRelative;

        // An offset of -1 means data starts with a 4-byte length prefix, so the scan begins after
        // it and stops at the prefix value plus 4. For example, a prefix of 20 scans bytes 4
        // through 23.
        if (offset==-1) 
        {
            offset=4;
            end=offset+System.BitConverter.ToInt32(data, 0);
        }
        for (;offset<end;) 
        {
            token=data[offset];
            if (token==1 || token==2) 
            {
                if (adjust) 
                {
                    // Only values at or above start are moved, and any result above 1048575 is
                    // clamped down to it. For example, with start 10 and delta 3, a stored 12
                    // becomes 15, a stored 9 stays 9, and a stored 1048574 becomes 1048575.
                    first=System.BitConverter.ToInt32(data, offset+1);
                    if (first>=start) 
                    {
                        first+=delta;
                        if (first>1048575) 
                        {
                            first=1048575;
                        }
                        ValueCodec.WriteIntOffset(data, offset+1, first, 0, false, false);
                    }
                }
                // The token is 7 bytes long: the token byte, the 4-byte value and two more bytes.
                // It is skipped whether or not adjust is set.
                offset+=7;
            }
            else  if (token>=3 && token<=22) 
            {
                offset++;
            }
            else  if (token==23) 
            {
                // A 2-byte count follows the token, and the token spans count times 2 bytes after
                // its 3 header bytes. For example, a count of 5 advances offset by 13.
                length=System.BitConverter.ToUInt16(data, offset+1);
                offset+=length*2+3;
            }
            else  if (token==25) 
            {
                attribute=data[offset+1];
                // With attribute 4, the 2-byte value at offset+4 gives how far to advance past the
                // first 4 bytes. Every other attribute uses a fixed 4-byte step.
                if (attribute==4) 
                {
                    skip=System.BitConverter.ToUInt16(data, offset+4);
                    offset+=skip+4;
                }
                else 
                {
                    offset+=4;
                }
            }
            else  if (token==28 || token==29) 
            {
                offset+=2;
            }
            else  if (token==30 || token==33 || token==65 || token==97) 
            {
                offset+=3;
            }
            else  if (token==31) 
            {
                offset+=9;
            }
            else  if (token==32 || token==64 || token==96) 
            {
                offset+=15;
            }
            else  if (token==34 || token==66 || token==98) 
            {
                offset+=4;
            }
            else  if (token==35 || token==67 || token==99) 
            {
                offset+=5;
            }
            else  if (token==36 || token==68 || token==100) 
            {
                if (adjust) 
                {
                    first=System.BitConverter.ToInt32(data, offset+1);
                    // When AdvanceWithinBounds returns false, the updated value is written back.
                    // When it returns true, the value is left as it is and the token byte is
                    // raised by 6, which turns it into a different token code.
                    if (!AdvanceWithinBounds(start, delta, ref first, 1048575)) 
                    {
                        ValueCodec.WriteIntOffset(data, offset+1, first, 0, false, false);
                    }
                    else 
                    {
                        data[offset]=(byte)(data[offset]+6);
                    }
                }
                offset+=7;
            }
            else  if (token==37 || token==69 || token==101) 
            {
                if (adjust) 
                {
                    first=System.BitConverter.ToInt32(data, offset+1);
                    last=System.BitConverter.ToInt32(data, offset+5);
                    // A pair stored as exactly 0 and 1048575 is left untouched, so only narrower
                    // pairs are shifted.
                    if (first!=0 || last!=1048575) 
                    {
                        // Both ends are written back only when ClampRangeAndCompare returns false.
                        // Otherwise the token code is raised by 6 and the stored values are left
                        // as they were.
                        if (!ClampRangeAndCompare(start, delta, ref first, ref last, 1048575)) 
                        {
                            ValueCodec.WriteIntOffset(data, offset+1, first, 0, false, false);
                            ValueCodec.WriteIntOffset(data, offset+5, last, 0, false, false);
                        }
                        else 
                        {
                            data[offset]=(byte)(data[offset]+6);
                        }
                    }
                }
                offset+=13;
            }
            else  if (token==40 || token==72 || token==104) 
            {
                offset+=7;
            }
            else  if (token==41 || token==73 || token==105) 
            {
                offset+=3;
            }
            else  if (token==42 || token==74 || token==106) 
            {
                offset+=7;
            }
            else  if (token==43 || token==75 || token==107) 
            {
                offset+=13;
            }
            else  if (token==44 || token==76 || token==108) 
            {
                if (adjust) 
                {
                    // The high bit of the byte at offset+6 is read before ResolveSharedRow uses
                    // that byte with sourceRow to get the value to shift. The negated flag is then
                    // passed to WriteIntOffset along with targetRow.
                    firstRelative=IsHighBitSet(data[offset+6]);
                    first=ValueCodec.ResolveSharedRow(data, offset+1, sourceRow, data[offset+6]);
                    if (!AdvanceWithinBounds(start, delta, ref first, 1048575)) 
                    {
                        ValueCodec.WriteIntOffset(data, offset+1, first, targetRow, !firstRelative, true);
                    }
                    else 
                    {
                        // When the shift is refused here, the token code is lowered by 2 instead
                        // of raised.
                        data[offset]=(byte)(data[offset]-2);
                    }
                }
                offset+=7;
            }
            else  if (token==45 || token==77 || token==109) 
            {
                if (adjust) 
                {
                    // Each end has its own flag byte, at offset+10 and offset+12. Each end is
                    // resolved and written back with its own flag.
                    firstRelative=IsHighBitSet(data[offset+10]);
                    lastRelative=IsHighBitSet(data[offset+12]);
                    first=ValueCodec.ResolveSharedRow(data, offset+1, sourceRow, data[offset+10]);
                    last=ValueCodec.ResolveSharedRow(data, offset+5, sourceRow, data[offset+12]);
                    if (!ClampRangeAndCompare(start, delta, ref first, ref last, 1048575)) 
                    {
                        ValueCodec.WriteIntOffset(data, offset+1, first, targetRow, !firstRelative, true);
                        ValueCodec.WriteIntOffset(data, offset+5, last, targetRow, !lastRelative, true);
                    }
                    else 
                    {
                        data[offset]=(byte)(data[offset]-2);
                    }
                }
                offset+=13;
            }
            else  if (token==57 || token==89 || token==121) 
            {
                offset+=7;
            }
            else  if (token==58 || token==90 || token==122) 
            {
                sheetIndex=System.BitConverter.ToUInt16(data, offset+1);
                // The value is rewritten only when the 2-byte index at offset+1, passed through
                // sheet.loe().tds().mfc, gives the same object as sheet.lqs(). Otherwise the token
                // is skipped unchanged.
                if (sheet.loe().tds().mfc(sheetIndex)==sheet.lqs()) 
                {
                    // The value sits after the 2-byte index, at offset+3, and the token is 9 bytes
                    // long in total.
                    first=System.BitConverter.ToInt32(data, offset+3);
                    if (!AdvanceWithinBounds(start, delta, ref first, 1048575)) 
                    {
                        ValueCodec.WriteIntOffset(data, offset+3, first, 0, false, false);
                    }
                    else 
                    {
                        data[offset]=(byte)(data[offset]+2);
                    }
                }
                offset+=9;
            }
            else  if (token==59 || token==91 || token==123) 
            {
                sheetIndex=System.BitConverter.ToUInt16(data, offset+1);
                if (sheet.loe().tds().mfc(sheetIndex)==sheet.lqs()) 
                {
                    first=System.BitConverter.ToInt32(data, offset+3);
                    last=System.BitConverter.ToInt32(data, offset+7);
                    // As with the pair tokens above, a pair stored as exactly 0 and 1048575 is not
                    // shifted. The two values here sit at offset+3 and offset+7.
                    if (first!=0 || last!=1048575) 
                    {
                        if (!ClampRangeAndCompare(start, delta, ref first, ref last, 1048575)) 
                        {
                            ValueCodec.WriteIntOffset(data, offset+3, first, 0, false, false);
                            ValueCodec.WriteIntOffset(data, offset+7, last, 0, false, false);
                        }
                        else 
                        {
                            data[offset]=(byte)(data[offset]+2);
                        }
                    }
                }
                offset+=15;
            }
            else  if (token==60 || token==92 || token==124) 
            {
                offset+=9;
            }
            else  if (token==61 || token==93 || token==125) 
            {
                offset+=15;
            }
            else 
            {
                // An unrecognised token code ends the scan at once and leaves the rest of the
                // buffer unchanged, because its size cannot be known.
                return;
            }
        }
    }
}
