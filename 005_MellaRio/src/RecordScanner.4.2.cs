/*
 * Rewrites two-byte sheet and name indexes inside a byte-coded formula so that it fits a different
 * index layout or book. Both methods walk the buffer token by token from offset to end. Each token
 * is skipped by its fixed width, or by a width read from its own bytes, and some indexes are
 * patched in place from lookup tables the caller supplies. DiffNodes works between a source and a
 * target RecordContext: it can copy names into the target book and records new indexes in nameMap,
 * and it returns false on any token it cannot handle. EncodeNodes only remaps sheet references and
 * returns without a signal when it meets an unknown token.
 */
using System;
using System.Collections;

internal partial class RecordScanner
{
    /// <summary>
    /// Returns true only when every token up to end was skipped or remapped. On a false return,
    /// tokens before the failing one have already been rewritten in place in formula, and entries
    /// added to nameMap stay.
    /// </summary>
    internal static bool DiffNodes(Hashtable sheetMap, Hashtable nameMap, RecordContext source, RecordContext target, Hashtable externMap, int fallbackSheet, int offset, int end, byte[] formula)
    {
        WorkbookContext sourceBook = source.kuf();
        WorkbookContext targetBook = target.kuf();
        // This is a reference comparison. When both contexts give the same WorkbookContext
        // instance, unmapped names and sheets are left as stored.
        bool otherBook = !((object)sourceBook == (object)targetBook);
        int sheet;

        // Passing -1 as offset means the whole formula. Its first two bytes hold the token length,
        // so the length bytes 05 00 give end = 2 + 5 = 7.
        if (offset == -1)
        {
            offset = 2;
            end = offset + BitConverter.ToUInt16(formula, 0);
        }

        // A token whose width carries the scan past end also ends the loop, and the method still
        // returns true.
        while (offset < end)
        {
            byte token = formula[offset];
            switch (token)
            {
                case 1:
                case 2:
                    offset += 7;
                    break;
                case 3: case 4: case 5: case 6: case 7: case 8: case 9: case 10:
                case 11: case 12: case 13: case 14: case 15: case 16: case 17: case 18:
                case 19: case 20: case 21: case 22:
                    offset++;
                    break;
                case 23:
                    // Reads a length byte and a flag byte. A nonzero flag doubles the width per
                    // character: a length of 4 skips 4*2+3 = 11 bytes with the flag set, or 4+3 =
                    // 7 bytes with it clear.
                    int length = formula[offset + 1];
                    if (formula[offset + 2] != 0)
                    {
                        offset += length * 2 + 3;
                    }
                    else
                    {
                        offset += length + 3;
                    }
                    break;
                case 25:
                    byte attribute = formula[offset + 1];
                    if (attribute == 4)
                    {
                        // With attribute 4, a count of 3 skips 3*2+6 = 12 bytes. Every other
                        // attribute is four bytes wide.
                        ushort jumpCount = BitConverter.ToUInt16(formula, offset + 2);
                        offset += jumpCount * 2 + 6;
                    }
                    else
                    {
                        offset += 4;
                    }
                    break;
                case 28:
                case 29:
                    offset += 2;
                    break;
                case 30: case 33: case 65: case 97:
                case 41: case 73: case 105:
                    offset += 3;
                    break;
                case 31:
                case 37: case 69: case 101:
                case 43: case 75: case 107:
                case 45: case 77: case 109:
                    offset += 9;
                    break;
                case 32: case 64: case 96:
                    offset += 8;
                    break;
                case 34: case 66: case 98:
                    offset += 4;
                    break;
                case 35: case 67: case 99:
                    // The stored index is one-based, so the stored value 1 becomes key 0. nameMap
                    // keys and values are zero-based, and the value written back adds one again.
                    int nameIndex = BitConverter.ToUInt16(formula, offset + 1) - 1;
                    int newName = nameIndex + 1;
                    // Hashtable compares boxed keys by type, so map keys must be int. A key boxed
                    // as ushort or long would never match here.
                    if (nameMap[nameIndex] != null)
                    {
                        newName = (int)nameMap[nameIndex] + 1;
                    }
                    else if (otherBook)
                    {
                        ChunkNode name = sourceBook.ses().pty(nameIndex);
                        // A source name whose ywa() is not -1 cannot be carried over, so the whole
                        // rewrite is abandoned.
                        if (name.ywa() != -1)
                        {
                            return false;
                        }
                        int scope = target.kws();
                        // The new name gets the target's kws() scope unless
                        // targetBook.ses().ptx(name.yvq(), -1, false) returns -1, in which case
                        // the scope is -1.
                        if (targetBook.ses().ptx(name.yvq(), -1, false) == -1)
                        {
                            scope = -1;
                        }
                        int added = targetBook.ses().pty(scope, name.yvs());
                        ChunkNode copy = targetBook.ses().pty(added);
                        copy.yvc(name);
                        // Recording the new index means later tokens that refer to the same source
                        // name reuse this copy instead of adding another.
                        nameMap.Add(nameIndex, added);
                        newName = added + 1;
                    }
                    // Within the same book with no mapping, newName keeps the stored index.
                    Array.Copy(BitConverter.GetBytes((ushort)newName), 0, formula, offset + 1, 2);
                    offset += 5;
                    break;
                case 36: case 68: case 100:
                case 42: case 74: case 106:
                case 44: case 76: case 108:
                    offset += 5;
                    break;
                case 38: case 70: case 102:
                case 39: case 71: case 103:
                case 40: case 72: case 104:
                    offset += 7;
                    break;
                case 57: case 89: case 121:
                    // A mapped sheet is written back as two bytes, so map values above 65535 would
                    // be truncated by the ushort cast.
                    sheet = BitConverter.ToUInt16(formula, offset + 1);
                    if (sheetMap[sheet] != null)
                    {
                        sheet = (int)sheetMap[sheet];
                        Array.Copy(BitConverter.GetBytes((ushort)sheet), 0, formula, offset + 1, 2);
                    }
                    else if (otherBook)
                    {
                        // When the source book's sft().lkz(sheet) equals its sfx(), this reference
                        // cannot be moved to another book, so the method fails.
                        int bookIndex = sourceBook.sft().lkz(sheet);
                        if (sourceBook.sfx() == bookIndex)
                        {
                            return false;
                        }
                        // For this token an unresolved sheet (-1) fails the whole call. The two
                        // groups below substitute fallbackSheet instead.
                        sheet = FormulaEvaluator.ResolveIndex(sheet, sourceBook, targetBook, sheetMap, externMap);
                        if (sheet == -1)
                        {
                            return false;
                        }
                        Array.Copy(BitConverter.GetBytes((ushort)sheet), 0, formula, offset + 1, 2);
                    }
                    offset += 7;
                    break;
                case 58: case 60: case 90: case 92: case 122: case 124:
                    sheet = BitConverter.ToUInt16(formula, offset + 1);
                    if (sheetMap[sheet] != null)
                    {
                        sheet = (int)sheetMap[sheet];
                        Array.Copy(BitConverter.GetBytes((ushort)sheet), 0, formula, offset + 1, 2);
                    }
                    else if (otherBook)
                    {
                        // An unresolved sheet is replaced by fallbackSheet, so the token stays
                        // valid but points at the caller's chosen sheet.
                        sheet = FormulaEvaluator.ResolveIndex(sheet, sourceBook, targetBook, sheetMap, externMap);
                        if (sheet == -1)
                        {
                            sheet = fallbackSheet;
                        }
                        Array.Copy(BitConverter.GetBytes((ushort)sheet), 0, formula, offset + 1, 2);
                    }
                    offset += 7;
                    break;
                case 59: case 61: case 91: case 93: case 123: case 125:
                    sheet = BitConverter.ToUInt16(formula, offset + 1);
                    if (sheetMap[sheet] != null)
                    {
                        sheet = (int)sheetMap[sheet];
                        Array.Copy(BitConverter.GetBytes((ushort)sheet), 0, formula, offset + 1, 2);
                    }
                    else if (otherBook)
                    {
                        sheet = FormulaEvaluator.ResolveIndex(sheet, sourceBook, targetBook, sheetMap, externMap);
                        if (sheet == -1)
                        {
                            sheet = fallbackSheet;
                        }
                        Array.Copy(BitConverter.GetBytes((ushort)sheet), 0, formula, offset + 1, 2);
                    }
                    // This group is eleven bytes wide, compared with seven for the group above.
                    // Both keep the sheet index at offset + 1.
                    offset += 11;
                    break;
                default:
                    return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Needs no book context: only the two sheet-reference groups are remapped through sheetMap.
    /// Names and the 57/89/121 tokens are skipped without change.
    /// </summary>
    internal static void EncodeNodes(Hashtable sheetMap, bool keepUnmapped, int fallbackSheet, int offset, int end, byte[] formula)
    {
        int sheet;

        if (offset == -1)
        {
            offset = 2;
            end = offset + BitConverter.ToUInt16(formula, 0);
        }

        while (offset < end)
        {
            byte token = formula[offset];
            switch (token)
            {
                case 1:
                    offset += 5;
                    break;
                case 3: case 4: case 5: case 6: case 7: case 8: case 9: case 10:
                case 11: case 12: case 13: case 14: case 15: case 16: case 17: case 18:
                case 19: case 20: case 21: case 22:
                    offset++;
                    break;
                case 23:
                    // The skipped width is at most 255*2+3 = 513, so the ushort cast does not
                    // truncate it.
                    byte length = formula[offset + 1];
                    if (formula[offset + 2] != 0)
                    {
                        offset += (ushort)(length * 2 + 3);
                    }
                    else
                    {
                        offset += (ushort)(length + 3);
                    }
                    break;
                case 25:
                    byte attribute = formula[offset + 1];
                    if (attribute == 4)
                    {
                        ushort jumpCount = BitConverter.ToUInt16(formula, offset + 2);
                        offset += jumpCount * 2 + 6;
                    }
                    else
                    {
                        offset += 4;
                    }
                    break;
                case 28:
                case 29:
                    offset += 2;
                    break;
                case 30: case 33: case 65: case 97:
                case 41: case 73: case 105:
                    offset += 3;
                    break;
                case 31:
                case 37: case 69: case 101:
                case 43: case 75: case 107:
                case 45: case 77: case 109:
                    offset += 9;
                    break;
                case 32: case 64: case 96:
                    // These tokens are eight bytes here, as in DiffNodes.
                    offset += 8;
                    break;
                case 34: case 66: case 98:
                    offset += 4;
                    break;
                case 35: case 67: case 99:
                case 36: case 68: case 100:
                case 42: case 74: case 106:
                case 44: case 76: case 108:
                    offset += 5;
                    break;
                case 38: case 70: case 102:
                case 39: case 71: case 103:
                case 40: case 72: case 104:
                // Unlike in DiffNodes, these tokens are only skipped here and their sheet index is
                // never rewritten.
                case 57: case 89: case 121:
                    offset += 7;
                    break;
                case 58: case 60: case 90: case 92: case 122: case 124:
                    sheet = BitConverter.ToUInt16(formula, offset + 1);
                    if (sheetMap[sheet] != null)
                    {
                        sheet = (int)sheetMap[sheet];
                        Array.Copy(BitConverter.GetBytes((ushort)sheet), 0, formula, offset + 1, 2);
                    }
                    else if (!keepUnmapped)
                    {
                        sheet = fallbackSheet;
                        Array.Copy(BitConverter.GetBytes((ushort)sheet), 0, formula, offset + 1, 2);
                    }
                    offset += 7;
                    break;
                case 59: case 61: case 91: case 93: case 123: case 125:
                    sheet = BitConverter.ToUInt16(formula, offset + 1);
                    if (sheetMap[sheet] != null)
                    {
                        sheet = (int)sheetMap[sheet];
                        Array.Copy(BitConverter.GetBytes((ushort)sheet), 0, formula, offset + 1, 2);
                    }
                    else if (!keepUnmapped)
                    {
                        sheet = fallbackSheet;
                        Array.Copy(BitConverter.GetBytes((ushort)sheet), 0, formula, offset + 1, 2);
                    }
                    offset += 11;
                    break;
                // The caller gets no signal, and tokens after an unknown one stay unscanned and
                // unchanged. Token 2, handled in DiffNodes, also lands here.
                default:
                    return;
            }
        }
    }
}
