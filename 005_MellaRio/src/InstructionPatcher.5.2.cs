/*
 * Walks a byte stream of variable-length tokens, each led by a one-byte code, and rewrites the
 * 2-byte index stored one byte after certain codes, in place in `data`. Each method switches on
 * the code to find the token's full length, including the code byte, then moves `offset` past it.
 * `RelinkRecords` remaps name indices through `nameMap` and reference indices through
 * `referenceMap`. When the two sheets use different row collections, it also creates or resolves
 * missing entries in the target, and it can fail with false. `RewriteRecordOffsets` only remaps
 * the two reference groups, through `referenceMap` or a fixed replacement.
 */
using System;
using System.Collections;

internal partial class InstructionPatcher
{
    /// <summary>
    /// Returns true once every token up to `end` has been walked and rewritten. Rewrites already
    /// written to `data`, and entries already added to `nameMap`, stay in place when a later token
    /// makes it return false.
    /// </summary>
    internal static bool RelinkRecords(Hashtable referenceMap, Hashtable nameMap, WorksheetRecord sourceSheet, WorksheetRecord targetSheet,
        Hashtable externMap, int fallbackIndex, int offset, int end, byte[] data)
    {
        int value;
        RowCollection workbook = sourceSheet.GetRows();
        RowCollection workbook2 = targetSheet.GetRows();
        // True when the source and target sheets return different row collections. Only then are
        // unmapped indices resolved against the target instead of left as they are.
        bool flag = !ReferenceEquals(workbook, workbook2);
        // An offset of -1 means `data` starts with its own 2-byte length. For example, a length of
        // 20 walks tokens from 2 up to 22.
        if (offset == -1)
        {
            offset = 2;
            end = offset + BitConverter.ToUInt16(data, 0);
        }
        // Stops once `offset` reaches or passes `end`. A token whose length overshoots `end` still
        // ends the loop.
        while (offset < end)
        {
            byte code = data[offset];
            switch (code)
            {
                // Codes 1 and 2 are 7-byte tokens here. `RewriteRecordOffsets` reads code 1 as 5
                // bytes and does not list code 2.
                case 1:
                case 2:
                    offset += 7;
                    break;

                // Codes 3 through 22 are bare one-byte tokens.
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
                        // A one-byte count and a flag byte; a nonzero flag means 2-byte entries.
                        // A count of 4 skips 11 bytes, otherwise 7.
                        int key = data[offset + 1];
                        if (data[offset + 2] != 0)
                        {
                            offset += key * 2 + 3;
                        }
                        else
                        {
                            offset += key + 3;
                        }
                        break;
                    }

                case 25:
                    {
                        // Attribute 4 carries a 16-bit count and count + 1 two-byte offsets, 2 * count
                        // + 6 bytes in all; every other attribute is a fixed 4 bytes.
                        byte kind = data[offset + 1];
                        if (kind == 4)
                        {
                            ushort length = BitConverter.ToUInt16(data, offset + 2);
                            offset += length * 2 + 6;
                        }
                        else
                        {
                            offset += 4;
                        }
                        break;
                    }

                // The 0x20, 0x40 and 0x60 variants of one token share the same length, so they are
                // grouped together. For example, 32, 64 and 96 are each 8 bytes.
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
                    offset += 8;
                    break;

                case 34:
                case 66:
                case 98:
                    offset += 4;
                    break;

                // Name tokens store a 1-based name index in the 2 bytes after the code, and the
                // whole token is 5 bytes.
                case 35:
                case 67:
                case 99:
                    {
                        // Converts the stored 1-based index to the 0-based key used by `nameMap`.
                        // `newIndex` starts as the original stored value, so an unmapped name in
                        // the same collection is written back unchanged.
                        int nameIndex = BitConverter.ToUInt16(data, offset + 1) - 1;
                        int newIndex = nameIndex + 1;
                        // `Hashtable` compares boxed keys, so `nameMap` keys must be boxed `int`s
                        // to match. For example, a stored 3 gives key 2; if `nameMap[2]` is 5,
                        // then 6 is written.
                        if (nameMap[nameIndex] != null)
                        {
                            newIndex = (int)nameMap[nameIndex] + 1;
                        }
                        else if (flag)
                        {
                            // Reads the source entry at the 0-based index. If its `ziw()` is
                            // anything but -1, the whole relink fails.
                            AreaReference name = workbook.src().qfm(nameIndex);
                            if (name.ziw() != -1)
                            {
                                return false;
                            }
                            // The scope for the new entry is the target sheet's
                            // `GetItemCountValue()`. It becomes -1 when looking up the source
                            // entry's `zik()` in the target collection returns -1.
                            int scope = targetSheet.GetItemCountValue();
                            if (workbook2.src().qfk(name.zik(), -1, false) == -1)
                            {
                                scope = -1;
                            }
                            // Adds an entry to the target collection and copies the source entry's
                            // contents into it with `zib`.
                            int added = workbook2.src().qfm(scope, name.zio());
                            AreaReference addedName = workbook2.src().qfm(added);
                            addedName.zib(name);
                            // Recording the mapping makes later tokens naming the same source
                            // index reuse this entry rather than add another.
                            nameMap.Add(nameIndex, added);
                            newIndex = added + 1;
                        }
                        // The cast to `ushort` keeps only the low 16 bits of the new index.
                        Array.Copy(BitConverter.GetBytes((ushort)newIndex), 0, data, offset + 1, 2);
                        offset += 5;
                        break;
                    }

                case 36:
                case 68:
                case 100:
                    offset += 5;
                    break;

                case 37:
                case 69:
                case 101:
                    offset += 9;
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
                    offset += 5;
                    break;

                case 43:
                case 75:
                case 107:
                    offset += 9;
                    break;

                case 44:
                case 76:
                case 108:
                    offset += 5;
                    break;

                case 45:
                case 77:
                case 109:
                    offset += 9;
                    break;

                // Tokens in this group are 7 bytes, with a 2-byte reference index after the code.
                // A mapped index is swapped directly.
                case 57:
                case 89:
                case 121:
                    value = BitConverter.ToUInt16(data, offset + 1);
                    if (referenceMap[value] != null)
                    {
                        value = (int)referenceMap[value];
                        Array.Copy(BitConverter.GetBytes((ushort)value), 0, data, offset + 1, 2);
                    }
                    else if (flag)
                    {
                        // Fails if `lwg` maps the index to the same value that the source
                        // collection's `ssc()` returns.
                        int sheetIndex = workbook.srz().lwg(value);
                        if (workbook.ssc() == sheetIndex)
                        {
                            return false;
                        }
                        // `jue` receives both maps, so its result depends on their current
                        // contents. A result of -1 fails the whole relink for this group.
                        value = OffsetCalculator2.jue(value, workbook, workbook2, referenceMap, externMap);
                        if (value == -1)
                        {
                            return false;
                        }
                        Array.Copy(BitConverter.GetBytes((ushort)value), 0, data, offset + 1, 2);
                    }
                    offset += 7;
                    break;

                // These two groups, 7-byte and 11-byte tokens, resolve unmapped indices the same
                // way. Unlike the 57 group, they never fail.
                case 58:
                case 60:
                case 90:
                case 92:
                case 122:
                case 124:
                    value = BitConverter.ToUInt16(data, offset + 1);
                    if (referenceMap[value] != null)
                    {
                        value = (int)referenceMap[value];
                        Array.Copy(BitConverter.GetBytes((ushort)value), 0, data, offset + 1, 2);
                    }
                    else if (flag)
                    {
                        value = OffsetCalculator2.jue(value, workbook, workbook2, referenceMap, externMap);
                        if (value == -1)
                        {
                            // An unresolved index falls back to the caller's index instead of
                            // failing. `(ushort)` writes -1 as 0xFFFF.
                            value = fallbackIndex;
                        }
                        Array.Copy(BitConverter.GetBytes((ushort)value), 0, data, offset + 1, 2);
                    }
                    offset += 7;
                    break;

                // Same index handling as the group above, with an 11-byte token length.
                case 59:
                case 61:
                case 91:
                case 93:
                case 123:
                case 125:
                    value = BitConverter.ToUInt16(data, offset + 1);
                    if (referenceMap[value] != null)
                    {
                        value = (int)referenceMap[value];
                        Array.Copy(BitConverter.GetBytes((ushort)value), 0, data, offset + 1, 2);
                    }
                    else if (flag)
                    {
                        value = OffsetCalculator2.jue(value, workbook, workbook2, referenceMap, externMap);
                        if (value == -1)
                        {
                            value = fallbackIndex;
                        }
                        Array.Copy(BitConverter.GetBytes((ushort)value), 0, data, offset + 1, 2);
                    }
                    offset += 11;
                    break;

                // Any code not listed makes the length of the rest unknown, so the walk stops and
                // reports failure.
                default:
                    return false;
            }
        }
        // True only when every token up to `end` was recognized and no lookup failed.
        return true;
    }

    /// <summary>
    /// Walks the same token layout as `RelinkRecords` but touches only the reference indices of the
    /// 58/60 and 59/61 groups. A mapped value is replaced through `referenceMap`. An unmapped one
    /// is kept when `keepUnmapped` is true and otherwise overwritten with `replacement`. Nothing is
    /// returned, and an unknown code simply ends the walk.
    /// </summary>
    internal static void RewriteRecordOffsets(Hashtable referenceMap, bool keepUnmapped, int replacement, int offset, int end, byte[] data)
    {
        int value;
        // As above, -1 means the 2-byte length at position 0 sets `end`, with tokens starting at
        // 2.
        if (offset == -1)
        {
            offset = 2;
            end = offset + BitConverter.ToUInt16(data, 0);
        }
        while (offset < end)
        {
            byte code = data[offset];
            switch (code)
            {
                // Code 1 is 5 bytes in this walk, and code 2 is not recognized.
                case 1:
                    offset += 5;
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
                    offset++;
                    break;

                case 23:
                    {
                        // Same layout as in `RelinkRecords`. For example, a count of 5 with a zero
                        // flag advances 8 bytes.
                        byte count = data[offset + 1];
                        if (data[offset + 2] != 0)
                        {
                            offset += (ushort)(count * 2 + 3);
                        }
                        else
                        {
                            offset += (ushort)(count + 3);
                        }
                        break;
                    }

                case 25:
                    {
                        byte kind = data[offset + 1];
                        if (kind == 4)
                        {
                            ushort length = BitConverter.ToUInt16(data, offset + 2);
                            // Same length rule as in `RelinkRecords`. For example, a count of 3
                            // advances 12 bytes.
                            offset += length * 2 + 6;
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
                    offset += 8;
                    break;

                case 34:
                case 66:
                case 98:
                    offset += 4;
                    break;

                // Name tokens are skipped without rewriting their index.
                case 35:
                case 67:
                case 99:
                    offset += 5;
                    break;

                case 36:
                case 68:
                case 100:
                    offset += 5;
                    break;

                case 37:
                case 69:
                case 101:
                    offset += 9;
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
                    offset += 5;
                    break;

                case 43:
                case 75:
                case 107:
                    offset += 9;
                    break;

                case 44:
                case 76:
                case 108:
                    offset += 5;
                    break;

                case 45:
                case 77:
                case 109:
                    offset += 9;
                    break;

                // Tokens in the 57 group are skipped whole here, so their index is left untouched.
                case 57:
                case 89:
                case 121:
                    offset += 7;
                    break;

                case 58:
                case 60:
                case 90:
                case 92:
                case 122:
                case 124:
                    value = BitConverter.ToUInt16(data, offset + 1);
                    if (referenceMap[value] != null)
                    {
                        value = (int)referenceMap[value];
                        Array.Copy(BitConverter.GetBytes((ushort)value), 0, data, offset + 1, 2);
                    }
                    else if (!keepUnmapped)
                    {
                        value = replacement;
                        Array.Copy(BitConverter.GetBytes((ushort)value), 0, data, offset + 1, 2);
                    }
                    offset += 7;
                    break;

                // Same rewrite as the 58/60 group, over an 11-byte token.
                case 59:
                case 61:
                case 91:
                case 93:
                case 123:
                case 125:
                    value = BitConverter.ToUInt16(data, offset + 1);
                    if (referenceMap[value] != null)
                    {
                        value = (int)referenceMap[value];
                        Array.Copy(BitConverter.GetBytes((ushort)value), 0, data, offset + 1, 2);
                    }
                    else if (!keepUnmapped)
                    {
                        value = replacement;
                        Array.Copy(BitConverter.GetBytes((ushort)value), 0, data, offset + 1, 2);
                    }
                    offset += 11;
                    break;

                // An unrecognized code ends the walk quietly. Tokens before it are already
                // rewritten, and the rest of the stream is left as it was.
                default:
                    return;
            }
        }
    }
}
