/*
 * Decodes and encodes cell-reference tokens inside formula byte arrays, turning them into row and
 * column numbers, sheet names, address text or a filled FilePassData, and building such tokens
 * back from a range. Several readers accept offset -1, which means the array starts with a
 * two-byte length followed by the token. These readers reject a token whose length does not match
 * its type's fixed size. ReadFilePassRecord gets sheet names from ResolveSheetReference and
 * follows indirect tokens through wb.hrt() records recursively, while BuildFormulaText walks a
 * whole token stream through ReadReferenceText. WriteCellRange and EncodeReference produce the
 * length-prefixed form that the readers take with offset -1.
 */
using System;
using System.Text;

/// <summary>
/// Reads and writes reference tokens of BIFF formula data.
/// </summary>
internal class FilePassRecordCodec
{
    /// <summary>
    /// Checks whether the reference token at the offset has the expected size (7 or 11 bytes)
    /// </summary>
    /// <param name="bytes">BIFF formated byte array</param>
    /// <param name="offset">Token offset, -1 to read the size prefix first</param>
    /// <returns></returns>
    internal static bool IsValidFilePassHeader(byte[] bytes, int offset)
    {
        //Byte size,7 or 11
        int bytesize;
        //Token type
        byte encryptType;
        // A null array gives false. With a real offset, the whole array length is taken as the
        // token size, so the array itself must be 7 or 11 bytes long.
        if (bytes == null)
            return false;
        bytesize = bytes.Length;
        // With offset -1 the first two bytes give the token size and the token starts at index 2.
        // A prefix larger than the remaining bytes fails, so a prefix of 7 needs at least 9 bytes.
        if (offset == -1)
        {
            if (bytes.Length < 3)
                return false;
            bytesize = BitConverter.ToUInt16(bytes, 0);
            offset = 2;
            if (bytesize > bytes.Length - offset)
                return false;
        }
        encryptType = bytes[offset];
        // Each group of three type codes shares one layout: the first group is a single-cell token
        // that must be 7 bytes, the second a two-corner range that must be 11 bytes, and any other
        // code is rejected.
        switch (encryptType)
        {
            case 58:
            case 90:
            case 122:
                // For example, a 7-byte array whose byte at offset is 58 returns true, while the
                // same array with 59 returns false.
                return bytesize == 7;
            case 59:
            case 91:
            case 123:
                return bytesize == 11;
            default:
                return false;
        }
    }

    /// <summary>
    /// Reads the row and column values of a reference token, optionally relative to a base cell
    /// </summary>
    /// <param name="wb"></param>
    /// <param name="bytes"></param>
    /// <param name="offset"></param>
    /// <param name="relative"></param>
    /// <param name="baseRow"></param>
    /// <param name="baseColumn"></param>
    /// <returns></returns>
    internal static int[] ReadEncryptionKeys(WorkbookContext wb, byte[] bytes, int offset, bool relative, int baseRow, int baseColumn)
    {
        int bytelen;
        byte ptgType;
        if (bytes == null)
            return null;
        // Arrays of two bytes or fewer are rejected first, so the prefix read at index 0 always
        // has its two bytes.
        if (bytes.Length <= 2)
            return null;
        bytelen = bytes.Length;
        if (offset == -1)
        {
            bytelen = BitConverter.ToUInt16(bytes, 0);
            offset = 2;
            if (bytelen > bytes.Length - offset)
                return null;
        }
        ptgType = bytes[offset];
        switch (ptgType)
        {
            case 58:
            case 90:
            case 122:
                {
                    if (bytelen != 7)
                        return null;
                    // Result layout: [0] the two-byte sheet index, [1] first row, [2] first
                    // column, [3] last row, [4] last column. A single cell copies first into last,
                    // so callers can treat both token kinds as ranges.
                    int[] target = new int[5];
                    target[0] = BitConverter.ToUInt16(bytes, offset + 1);
                    if (!relative)
                    {
                        target[1] = BitConverter.ToUInt16(bytes, offset + 3);
                        target[2] = bytes[offset + 5];
                    }
                    else
                    {
                        // In relative mode the byte at offset+6, which follows the column byte, is
                        // passed to CryptoUtil together with the base row or base column to
                        // compute each value. Absolute mode stores the raw row and column.
                        target[1] = CryptoUtil.aikv(bytes, offset + 3, baseRow, bytes[offset + 6]);
                        target[2] = CryptoUtil.aiku(bytes, offset + 5, baseColumn, bytes[offset + 6]);
                    }
                    target[3] = target[1];
                    target[4] = target[2];
                    return target;
                }
            case 59:
            case 91:
            case 123:
                {
                    if (bytelen != 11)
                        return null;
                    int[] target = new int[5];
                    // The 11-byte layout has the sheet index at +1, first row at +3, last row at
                    // +5, first column at +7 and last column at +9. Each column byte is followed
                    // by its flag byte, at +8 and +10.
                    target[0] = BitConverter.ToUInt16(bytes, offset + 1);
                    if (!relative)
                    {
                        target[1] = BitConverter.ToUInt16(bytes, offset + 3);
                        target[3] = BitConverter.ToUInt16(bytes, offset + 5);
                        target[2] = bytes[offset + 7];
                        target[4] = bytes[offset + 9];
                    }
                    else
                    {
                        target[1] = CryptoUtil.aikv(bytes, offset + 3, baseRow, bytes[offset + 8]);
                        target[2] = CryptoUtil.aiku(bytes, offset + 7, baseColumn, bytes[offset + 8]);
                        target[3] = CryptoUtil.aikv(bytes, offset + 5, baseRow, bytes[offset + 10]);
                        target[4] = CryptoUtil.aiku(bytes, offset + 9, baseColumn, bytes[offset + 10]);
                    }
                    return target;
                }
            default:
                return null;
        }
    }

    /// <summary>
    /// Get sheet name
    /// </summary>
    /// <param name="wb"></param>
    /// <param name="sheetindex">Reference index</param>
    /// <param name="externsheetindex">Index in ExternSheets</param>
    /// <returns></returns>
    internal static string[] ResolveSheetReference(WorkbookContext wb, int sheetindex, out int externsheetindex)
    {
        // Both the extern-sheet index and the position later used as a sheet index come from
        // wb.hss() for the same reference index.
        externsheetindex = wb.hss().ailt(sheetindex);

        int start = wb.hss().ailv(sheetindex);
        string[] sheetNames = new string[2];
        // Any extern index other than wb.hsx() is looked up in wb.htm(). The first name comes from
        // that block, and the second from its axvi() list.
        if (externsheetindex != wb.hsx())
        {
            CellBlock externSheet = wb.htm().abod(externsheetindex);
            sheetNames[0] = externSheet.axvg(wb.hsj());
            // The do/while(false) runs once and lets each failed check break out after storing the
            // fallback from FilePassRecord.b. A null list, or a start outside 0..Length-1,
            // therefore never indexes the array.
            do
            {
                if (externSheet.axvi() == null)
                {
                    sheetNames[1] = MellaRio.Core.Parser.Biff_Records.FilePassRecord.b("", 17);
                    break;
                }
                if (start < 0)
                {
                    sheetNames[1] = MellaRio.Core.Parser.Biff_Records.FilePassRecord.b("", 17);
                    break;
                }
                if (start >= externSheet.axvi().Length)
                {
                    sheetNames[1] = MellaRio.Core.Parser.Biff_Records.FilePassRecord.b("", 17);
                    break;
                }
                else
                    sheetNames[1] = externSheet.axvi()[start];

            }
            while (false);
            return sheetNames;
        }

        // For wb.hsx() the first name stays null and the second comes from the workbook's own
        // sheet at position start. The same fallback is used when start is outside 0..Count-1.
        if (start < 0 || start >= wb.Count)
        {
            sheetNames[1] = MellaRio.Core.Parser.Biff_Records.FilePassRecord.b("", 17);
        }
        else
        {
            sheetNames[1] = wb.hsk(start).fff();
        }
        return sheetNames;
    }

    /// <summary>
    /// Fills en from the token at offset and returns a flag. Tokens of type 57/89/121 and 35/67/99
    /// point to another record in wb.hrt(), and the method recurses on that record's bytes with
    /// offset -1, so the chain ends at a 7- or 11-byte reference token or a rejection.
    /// </summary>
    internal static bool ReadFilePassRecord(WorkbookContext wb, FilePassData en, byte[] bytes, int offset)
    {
        int bytelen;
        int sheetindex;
        int externsheetindex;
        string[] sheetNames;
        if (bytes == null)
            return false;
        if (bytes.Length <= 2)
            return false;
        bytelen = bytes.Length;
        if (offset == -1)
        {
            bytelen = BitConverter.ToUInt16(bytes, 0);
            offset = 2;
            if (bytelen > bytes.Length - offset)
                return false;
        }
        switch (bytes[offset])
        {
            case 57:
            case 89:
            case 121:
                if (bytelen != 7)
                    return false;
                sheetindex = BitConverter.ToUInt16(bytes, offset + 1);
                sheetNames = ResolveSheetReference(wb, sheetindex, out externsheetindex);
                // The sheet names are stored in en before any later check can return false.
                en.aowc = sheetNames[0];
                en.aowd = sheetNames[1];
                if (sheetNames[1] == MellaRio.Core.Parser.Biff_Records.FilePassRecord.b("", 3))
                    return false;
                // The stored record index is one-based, hence the minus one. The record is only
                // followed when the sheet resolves to wb.hsx().
                int extsheetindex = BitConverter.ToUInt16(bytes, offset + 3) - 1;
                if (externsheetindex != wb.hsx())
                    return false;
                CellFormatter sup = wb.hrt().ayjg(extsheetindex);
                return ReadFilePassRecord(wb, en, sup.apbj(), -1);
            case 58:
            case 90:
            case 122:
                if (bytelen != 7)
                    return false;
                sheetindex = BitConverter.ToUInt16(bytes, offset + 1);
                sheetNames = ResolveSheetReference(wb, sheetindex, out externsheetindex);
                en.aowc = sheetNames[0];
                en.aowd = sheetNames[1];
                en.aowe = BitConverter.ToUInt16(bytes, offset + 3);
                en.aowf = bytes[offset + 5];
                en.aowg = en.aowe;
                en.aowh = en.aowf;
                // In the single-cell token one flag byte at offset+6 drives both the first and the
                // last corner flags.
                en.aowi = en.aowj = (bytes[offset + 6] & 0x80) == 0; //&0x80==0as true
                en.aowk = en.aowl = (bytes[offset + 6] & 0x40) == 0; //&0x40==0as true
                return sheetNames[1] == MellaRio.Core.Parser.Biff_Records.FilePassRecord.b("", 3);
            case 59:
            case 91:
            case 123:
                if (bytelen != 11)
                    return false;
                sheetindex = BitConverter.ToUInt16(bytes, offset + 1);
                sheetNames = ResolveSheetReference(wb, sheetindex, out externsheetindex);
                en.aowc = sheetNames[0];
                en.aowd = sheetNames[1];
                en.aowe = BitConverter.ToUInt16(bytes, offset + 3);
                en.aowg = BitConverter.ToUInt16(bytes, offset + 5);
                en.aowf = bytes[offset + 7];
                en.aowh = bytes[offset + 9];
                // In the range token each corner has its own flag byte, +8 for the first corner
                // and +10 for the last.
                en.aowi = (bytes[offset + 8] & 0x80) == 0; //&0x80==0as true
                en.aowk = (bytes[offset + 8] & 0x40) == 0; //&0x40==0as true
                en.aowj = (bytes[offset + 10] & 0x80) == 0; //&0x80==0as true
                en.aowl = (bytes[offset + 10] & 0x40) == 0; //&0x40==0as true
                return sheetNames[1] == MellaRio.Core.Parser.Biff_Records.FilePassRecord.b("", 3);
            case 35:
            case 67:
            case 99:
                if (bytelen != 5)
                    return false;
                // The 5-byte token carries a one-based index at +1, so a stored 3 selects ayjg(2).
                CellFormatter name = wb.hrt().ayjg(BitConverter.ToUInt16(bytes, offset + 1) - 1);
                return ReadFilePassRecord(wb, en, name.apbj(), -1);
            default:
                return false;
        }
    }

    /// <summary>
    /// Reads a single-cell or range token at offset without any size check. Any other type code
    /// sets found to false and returns a default range. pjc and pjd hold the first and last row,
    /// pje and pjf the first and last column.
    /// </summary>
    internal static ArrowTheme ReadCellRange(WorkbookContext wb, byte[] bytes, int offset, int row, int column, out bool found)
    {
        ArrowTheme range = default(ArrowTheme);
        byte ptgType = bytes[offset];
        switch (ptgType)
        {
            // These tokens have no sheet index, so the row is at +1 and the column at +3. The 58
            // and 59 groups skip a two-byte sheet index and start at +3.
            case 36:
            case 68:
            case 100:
                {
                    ushort firstRow = BitConverter.ToUInt16(bytes, offset + 1);
                    range.pjd = firstRow;
                    range.pjc = firstRow;
                    byte firstColumn = bytes[offset + 3];
                    range.pjf = firstColumn;
                    range.pje = firstColumn;
                    found = true;
                    break;
                }
            case 37:
            case 69:
            case 101:
                range.pjc = BitConverter.ToUInt16(bytes, offset + 1);
                range.pjd = BitConverter.ToUInt16(bytes, offset + 3);
                range.pje = bytes[offset + 5];
                range.pjf = bytes[offset + 7];
                found = true;
                break;
            case 58:
            case 90:
            case 122:
                {
                    ushort firstRow = BitConverter.ToUInt16(bytes, offset + 3);
                    range.pjd = firstRow;
                    range.pjc = firstRow;
                    byte firstColumn = bytes[offset + 5];
                    range.pjf = firstColumn;
                    range.pje = firstColumn;
                    found = true;
                    break;
                }
            case 59:
            case 91:
            case 123:
                range.pjc = BitConverter.ToUInt16(bytes, offset + 3);
                range.pjd = BitConverter.ToUInt16(bytes, offset + 5);
                range.pje = bytes[offset + 7];
                range.pjf = bytes[offset + 9];
                found = true;
                break;
            default:
                found = false;
                break;
        }
        return range;
    }

    /// <summary>
    /// Formats the reference token at index as address text and moves index past it, by 7 or 11
    /// bytes. For any other type code, index is unchanged and null is returned.
    /// </summary>
    internal static string ReadReferenceText(byte[] bytes, ref int index, out bool wholeRows, out bool wholeColumns)
    {
        string text = null;
        wholeRows = false;
        wholeColumns = false;
        byte ptgType = bytes[index];
        switch (ptgType)
        {
            case 58:
            case 90:
            case 122:
                {
                    ushort row = BitConverter.ToUInt16(bytes, index + 3);
                    byte column = bytes[index + 5];
                    text = AddressParser.pwr((int)row, (int)column);
                    index = index + 7;
                    return text;
                }
            case 59:
            case 91:
            case 123:
                {
                    ushort firstRow = BitConverter.ToUInt16(bytes, index + 3);
                    ushort lastRow = BitConverter.ToUInt16(bytes, index + 5);
                    byte firstColumn = bytes[index + 7];
                    byte lastColumn = bytes[index + 9];
                    // A column span of 0..255 is written as a row range with one-based rows, so
                    // rows 4..9 become 5 and 10 around the separators. This test runs first, so a
                    // token covering every row and every column counts as whole rows.
                    if (firstColumn == 0 && lastColumn == 255)
                    {
                        text = MellaRio.Core.Parser.Biff_Records.FilePassRecord.b("", 8) + (firstRow + 1)
                            + MellaRio.Core.Parser.Biff_Records.FilePassRecord.b("", 8) + (lastRow + 1);
                        wholeRows = true;
                    }
                    else if (firstRow == 0 && lastRow == 65535)
                    {
                        text = MellaRio.Core.Parser.Biff_Records.FilePassRecord.b("", 8) + AddressParser.pws((int)firstColumn)
                            + MellaRio.Core.Parser.Biff_Records.FilePassRecord.b("", 8) + AddressParser.pws((int)lastColumn);
                        wholeColumns = true;
                    }
                    else
                    {
                        // Any other range joins the two corner addresses with the same separator.
                        string first = AddressParser.pwr((int)firstRow, (int)firstColumn);
                        string last = AddressParser.pwr((int)lastRow, (int)lastColumn);
                        text = first + MellaRio.Core.Parser.Biff_Records.FilePassRecord.b("", 8) + last;
                    }
                    index = index + 11;
                    return text;
                }
            default:
                return text;
        }
    }

    /// <summary>
    /// Builds the reference text of the formula tokens, split into ranges and whole-column ranges
    /// </summary>
    /// <param name="rec"></param>
    /// <param name="RelativeOnCopy2NowSheet"></param>
    /// <param name="refers"></param>
    /// <param name="names"></param>
    internal static void BuildFormulaText(CellFormatter rec, bool RelativeOnCopy2NowSheet, out string refers, out string names)
    {
        refers = null;
        names = null;
        byte[] bytes = rec.apbj();
        if (bytes == null)
        {
            return;
        }
        StringBuilder builder = new StringBuilder();
        StringBuilder builder2 = new StringBuilder();
        // Index starts at 2 to skip the length prefix. Every branch advances index by at least one
        // byte, so the loop ends.
        int index = 2;
        bool dot = false;
        bool comma = false;
        while (index < bytes.Length)
        {
            byte ptgType = bytes[index];
            switch (ptgType)
            {
                case 58:
                case 59:
                case 90:
                case 91:
                case 122:
                case 123:
                    {
                        // ReadReferenceText's wholeRows lands in dot and its wholeColumns lands in
                        // comma.
                        string first = ReadReferenceText(bytes, ref index, out dot, out comma);
                        StringBuilder target = builder;
                        bool append = true;
                        // With RelativeOnCopy2NowSheet set, every reference goes to refers.
                        // Otherwise whole-column ranges go to names, whole-row ranges go to
                        // refers, and all others, single cells included, are dropped.
                        if (!RelativeOnCopy2NowSheet)
                        {
                            if (comma)
                                target = builder2;
                            else if (!dot)
                                append = false;
                        }
                        if (append)
                        {
                            // Entries within each builder are separated by commas.
                            if (target.Length > 0)
                                target.Append(',');
                            target.Append(first);
                        }
                        break;
                    }
                // Other token types are skipped by fixed widths: 16 is one byte, 41 is three, the
                // 60/92/124 group is seven and the 61/93/125 group is eleven. Unknown codes
                // advance one byte.
                case 16:
                    index++;
                    break;
                case 41:
                    index = index + 3;
                    break;
                case 60:
                case 92:
                case 124:
                    index = index + 7;
                    break;
                case 61:
                case 93:
                case 125:
                    index = index + 11;
                    break;
                default:
                    index++;
                    break;
            }
        }
        // An empty builder gives null rather than an empty string.
        refers = builder.Length == 0 ? null : builder.ToString();
        names = builder2.Length == 0 ? null : builder2.ToString();
    }

    internal static byte[] WriteCellRange(WorkbookContext for_wb, int sheetindex, ArrowTheme arg)
    {
        byte[] target;
        // The extern-sheet index comes from the two-argument ailt called with wb.hsx(), and is
        // written at bytes 3..4 in either layout.
        int externsheetindex = for_wb.hss().ailt(for_wb.hsx(), sheetindex);
        // A differing first and last row or column gives 13 bytes: length 11, type 59, extern
        // index, first row at 5..6, last row at 7..8, first column at 9 and last column at 11,
        // with bytes 10 and 12 left zero.
        if (arg.pjc != arg.pjd || arg.pje != arg.pjf)
        {
            target = new byte[13];
            target[0] = 11;
            target[2] = 59;
            Array.Copy(BitConverter.GetBytes((ushort)arg.pjc),0,target,5,2);
            Array.Copy(BitConverter.GetBytes((ushort)arg.pjd),0,target,7,2);
            target[9] =(byte)arg.pje;
            target[11] =(byte)arg.pjf;
        }
        else
        {
            // A single cell, such as pjc=pjd=4 and pje=pjf=2, gives 9 bytes: length 7, type 58,
            // row 4 at bytes 5..6, column 2 at byte 7, and byte 8 zero.
            target = new byte[9];
            target[0] = 7;
            target[2] = 58;
            Array.Copy(BitConverter.GetBytes((ushort)arg.pjc),0,target,5,2);
            target[7] =(byte)arg.pje;
        }
        Array.Copy(BitConverter.GetBytes((ushort) externsheetindex),0,target,3,2);
        return target;
    }

    internal static byte[] EncodeReference(WorkbookContext for_wb, int sheetindex, string fmla_string_sheetname)
    {
        byte[] formula = null;
        bool ack = false;
        byte[] targetBytes;
        // Text without a comma goes through the six-argument jer call, and text containing a comma
        // goes through the five-argument one.
        if (fmla_string_sheetname.IndexOf(',') == -1)
            formula = RecordSerializer.jer(for_wb, sheetindex, fmla_string_sheetname, true, true, true, out ack);
        else
            formula = RecordSerializer.jer(for_wb, sheetindex, fmla_string_sheetname, false, true, out ack);
        // A false ack gives null even if bytes were produced, and a null formula also gives null.
        if (!ack)
            return null;
        if (formula == null)
            return formula;
        // The result is the token bytes behind a two-byte length, taken from the first two bytes
        // of BitConverter.GetBytes(formula.Length). This is the form the readers accept with
        // offset -1.
        targetBytes = new byte[formula.Length + 2];
        Array.Copy(BitConverter.GetBytes(formula.Length), 0, targetBytes, 0, 2);
        Array.Copy(formula, 0, targetBytes, 2, formula.Length);
        return targetBytes;
    }
}
