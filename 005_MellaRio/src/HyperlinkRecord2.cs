/*
 * Builds the byte payload of a hyperlink record for a cell range, choosing one of four layouts
 * from the form of the address. The constructor sets record code 440 and calls WriteHyperlink.
 * That method defaults the caption to the address, then tests the address against strings from
 * RecordTableEnumerator.GetString, a drive-letter colon and a cell-reference check. It hands off
 * to WriteUncLink, WriteFileLink or WriteRelativeFileLink, or writes the fourth layout itself.
 * Each writer first sums the record length through SetLength and GetLength, allocates Data at
 * exactly that size, and fills it at running offsets that must match the summed length.
 */
using System;
using System.Text;
using System.Text.RegularExpressions;

internal class HyperlinkRecord2 : RecordBase
{
    /// <summary>
    /// Set only by WriteFileLink, from the cell's own location.
    /// </summary>
    private CellRange4 cellRange;

    /// <summary>
    /// Scratch holder for constant byte blocks before they are copied into Data.
    /// </summary>
    private byte[] guidBuffer;

    /// <summary>
    /// Sixteen-byte constant that WriteHyperlink inserts after the caption, only in its second
    /// layout.
    /// </summary>
    private byte[] urlMonikerGuid;

    internal HyperlinkRecord2(CellRange4 range, string caption, string address, FormulaCell cell)
    {
        SetRecordCode((short)440);
        WriteHyperlink(range, caption, address, cell);
    }

    /// <summary>
    /// Ignores the range and address passed to WriteHyperlink and reads the target, caption and
    /// location from the cell itself.
    /// </summary>
    private void WriteFileLink(FormulaCell cell)
    {
        string text = null;
        // The first '#' splits the content into the path before it and a fragment after it.
        int num = cell.Content().IndexOf('#');
        string text2 = cell.Content();
        string caption = cell.Caption();
        bool hasCaption = caption != null && caption != "";
        if (num != -1)
        {
            text = text2.Substring(num + 1);
            text2 = text2.Substring(0, num);
        }
        // Counting non-zero UTF-16 bytes tests for non-ASCII text: "C:\a.txt" gives 16 bytes, 8 of
        // them non-zero, so the count equals the character count and isUnicode stays false.
        byte[] bytes = Encoding.Unicode.GetBytes(text2);
        int num2 = 0;
        foreach (byte b in bytes)
        {
            if (b != 0)
            {
                num2++;
            }
        }
        bool isUnicode = num2 != bytes.Length / 2;
        // Keeps only the non-zero bytes; for ASCII text this is the single-byte form of the path.
        byte[] array = new byte[num2];
        num2 = 0;
        foreach (byte b in bytes)
        {
            if (b != 0)
            {
                array[num2] = b;
                num2++;
            }
        }
        SetRecordCode((short)440);
        // Worked length for caption "Doc" and path "C:\a.txt" with no fragment: 32, plus 12 for
        // the caption, plus 18, plus 13 for the path, plus 28, gives 103.
        SetLength((short)32);
        if (hasCaption)
        {
            SetLength((short)(GetLength() + (short)(6 + caption.Length * 2)));
        }
        SetLength((short)(GetLength() + 18));
        SetLength((short)(GetLength() + (short)(array.Length + 1 + 4)));
        SetLength((short)(GetLength() + 28));
        if (isUnicode)
        {
            SetLength((short)(GetLength() + (short)(6 + text2.Length * 2 + 2)));
        }
        if (text != null)
        {
            SetLength((short)(GetLength() + (short)(4 + text.Length * 2 + 2)));
        }
        Data = new byte[GetLength()];
        cellRange = cell.Location();
        Array.Copy(BitConverter.GetBytes(cellRange.FirstColumn), 0, Data, 0, 2);
        Array.Copy(BitConverter.GetBytes(cellRange.LastColumn), 0, Data, 2, 2);
        // Only the low byte of each row is written; bytes 5 and 7 stay zero.
        Data[4] = (byte)cellRange.FirstRow;
        Data[6] = (byte)cellRange.LastRow;
        guidBuffer = new byte[20]
        {
            208,
            201,
            234,
            121,
            249,
            186,
            206,
            17,
            140,
            130,
            0,
            170,
            0,
            75,
            169,
            11,
            2,
            0,
            0,
            0
        };
        Array.Copy(guidBuffer, 0, Data, 8, 20);
        // The constant has been copied into Data, so the holder is cleared.
        guidBuffer = null;
        // Flags byte: starts at 3, gains 8 for a fragment and 20 for a caption.
        Data[28] = 3;
        if (text != null)
        {
            Data[28] |= 8;
        }
        int num3 = 32;
        if (hasCaption)
        {
            Data[28] |= 20;
            // The caption count includes a terminator; the two terminator bytes are skipped, not
            // written, because Data is zero-filled.
            Array.Copy(BitConverter.GetBytes(caption.Length + 1), 0, Data, num3, 4);
            num3 += 4;
            Array.Copy(Encoding.Unicode.GetBytes(caption), 0, Data, num3, caption.Length * 2);
            num3 += caption.Length * 2 + 2;
        }
        guidBuffer = new byte[16]
        {
            3,
            3,
            0,
            0,
            0,
            0,
            0,
            0,
            192,
            0,
            0,
            0,
            0,
            0,
            0,
            70
        };
        Array.Copy(guidBuffer, 0, Data, num3, 16);
        guidBuffer = null;
        // Advances 18 past a 16-byte block, leaving two zero bytes.
        num3 += 18;
        Array.Copy(BitConverter.GetBytes(array.Length + 1), 0, Data, num3, 4);
        num3 += 4;
        Array.Copy(array, 0, Data, num3, array.Length);
        // The extra 1 leaves a zero terminator after the single-byte path.
        num3 += array.Length + 1;
        guidBuffer = new byte[24];
        guidBuffer[0] = byte.MaxValue;
        guidBuffer[1] = byte.MaxValue;
        guidBuffer[2] = 173;
        guidBuffer[3] = 222;
        Array.Copy(guidBuffer, 0, Data, num3, 24);
        num3 += 24;
        // Non-ASCII paths also get the full UTF-16 form: a size of byte count plus 6, the byte
        // count, a 3 followed by a zero, then the bytes.
        if (isUnicode)
        {
            Array.Copy(BitConverter.GetBytes(bytes.Length + 6), 0, Data, num3, 4);
            num3 += 4;
            Array.Copy(BitConverter.GetBytes(bytes.Length), 0, Data, num3, 4);
            num3 += 4;
            Data[num3] = 3;
            num3 += 2;
            Array.Copy(bytes, 0, Data, num3, bytes.Length);
            num3 += bytes.Length;
        }
        else
        {
            // Leaves a four-byte zero field in place of the UTF-16 block.
            num3 += 4;
        }
        if (text != null)
        {
            Array.Copy(BitConverter.GetBytes(text.Length + 1), 0, Data, num3, 4);
            num3 += 4;
            Array.Copy(Encoding.Unicode.GetBytes(text), 0, Data, num3, text.Length * 2);
        }
    }

    /// <summary>
    /// Uses the last '#' for the fragment, unlike WriteFileLink, which uses the first.
    /// </summary>
    private void WriteUncLink(CellRange4 range, string caption, string address)
    {
        string text = null;
        int num = address.LastIndexOf('#');
        if (num != -1)
        {
            text = address.Substring(num + 1);
            address = address.Substring(0, num);
        }
        // Example: a 3-character caption and 5-character address give 44 + 16 = 60; a fragment
        // "top" adds 4 + 6 + 2 = 12.
        SetLength((short)(44 + 2 * (caption.Length + address.Length)));
        if (text != null)
        {
            SetLength((short)(GetLength() + (short)(4 + text.Length * 2 + 2)));
        }
        Data = new byte[GetLength()];
        Array.Copy(BitConverter.GetBytes(range.FirstColumn), 0, Data, 0, 2);
        Array.Copy(BitConverter.GetBytes(range.LastColumn), 0, Data, 2, 2);
        Data[4] = (byte)range.FirstRow;
        Data[6] = (byte)range.LastRow;
        guidBuffer = new byte[20]
        {
            208,
            201,
            234,
            121,
            249,
            186,
            206,
            17,
            140,
            130,
            0,
            170,
            0,
            75,
            169,
            11,
            2,
            0,
            0,
            0
        };
        Array.Copy(guidBuffer, 0, Data, 8, 20);
        // Flags start at 23 with byte 29 set to 1; a fragment adds 8.
        Data[28] = 23;
        Data[29] = 1;
        if (text != null)
        {
            Data[28] |= 8;
        }
        int num2 = 32;
        Array.Copy(BitConverter.GetBytes(caption.Length + 1), 0, Data, num2, 4);
        Array.Copy(Encoding.Unicode.GetBytes(caption), 0, Data, num2 + 4, 2 * caption.Length);
        // Offset after the caption: 32 + 4 count bytes + 2c text bytes + 2 terminator bytes.
        num2 = 38 + 2 * caption.Length;
        Array.Copy(BitConverter.GetBytes(address.Length + 1), 0, Data, num2, 4);
        num2 += 4;
        Array.Copy(Encoding.Unicode.GetBytes(address), 0, Data, num2, 2 * address.Length);
        // Skips the address terminator so a fragment count lands right after it.
        num2 += 2 + 2 * address.Length;
        if (text != null)
        {
            Array.Copy(BitConverter.GetBytes(text.Length + 1), 0, Data, num2, 4);
            num2 += 4;
            Array.Copy(Encoding.Unicode.GetBytes(text), 0, Data, num2, text.Length * 2);
        }
    }

    /// <summary>
    /// Splits the address at the last match of a GetString result, skipping three characters past
    /// it, and writes the count num2/3 + 1 as a 16-bit value.
    /// </summary>
    private void WriteRelativeFileLink(CellRange4 range, string caption, string address)
    {
        int num = 0;
        int num2 = address.LastIndexOf(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 1L));
        string text;
        if (num2 != -1)
        {
            // Example: a match at index 6 gives num = 3; with no match num stays 0.
            num = num2 / 3 + 1;
            text = address.Substring(num2 + 3);
        }
        else
        {
            text = address;
        }
        string[] array = text.Split('#');
        text = array[0];
        string text2 = null;
        if (array.Length > 1)
        {
            text2 = array[1];
        }
        // The path is ASCII-only when every UTF-16 pair has a zero high byte and a low byte equal
        // to the ASCII byte; ASCII encoding turns other characters into different bytes, so flag
        // drops to false.
        byte[] bytes = Encoding.ASCII.GetBytes(text);
        byte[] bytes2 = Encoding.Unicode.GetBytes(text);
        bool flag = true;
        for (int i = 0; i < bytes2.Length; i += 2)
        {
            if (bytes2[i + 1] != 0 || bytes2[i] != bytes[i / 2])
            {
                flag = false;
                break;
            }
        }
        // Base length 89 covers the fixed fields, the caption terminator, and the path's count and
        // terminator; non-ASCII adds the UTF-16 block.
        SetLength((short)(89 + 2 * caption.Length + bytes.Length));
        if (!flag)
        {
            SetLength((short)(GetLength() + (short)(6 + bytes2.Length)));
        }
        if (text2 != null)
        {
            SetLength((short)(GetLength() + (short)(4 + text2.Length * 2 + 2)));
        }
        Data = new byte[GetLength()];
        Array.Copy(BitConverter.GetBytes(range.FirstColumn), 0, Data, 0, 2);
        Array.Copy(BitConverter.GetBytes(range.LastColumn), 0, Data, 2, 2);
        Data[4] = (byte)range.FirstRow;
        Data[6] = (byte)range.LastRow;
        guidBuffer = new byte[20]
        {
            208,
            201,
            234,
            121,
            249,
            186,
            206,
            17,
            140,
            130,
            0,
            170,
            0,
            75,
            169,
            11,
            2,
            0,
            0,
            0
        };
        Array.Copy(guidBuffer, 0, Data, 8, 20);
        // Flags start at 21; a fragment adds 8.
        Data[28] = 21;
        if (text2 != null)
        {
            Data[28] |= 8;
        }
        Array.Copy(BitConverter.GetBytes(caption.Length + 1), 0, Data, 32, 4);
        Array.Copy(Encoding.Unicode.GetBytes(caption), 0, Data, 36, 2 * caption.Length);
        int num3 = 38 + 2 * caption.Length;
        // Writes a 16-byte constant field byte by byte at fixed positions inside a zeroed region.
        Data[num3] = 3;
        num3++;
        Data[num3] = 3;
        num3 += 7;
        Data[num3] = 192;
        num3 += 7;
        Data[num3] = 70;
        num3++;
        Array.Copy(BitConverter.GetBytes((short)num), 0, Data, num3, 2);
        num3 += 2;
        Array.Copy(BitConverter.GetBytes(bytes.Length + 1), 0, Data, num3, 4);
        num3 += 4;
        Array.Copy(bytes, 0, Data, num3, bytes.Length);
        num3 += bytes.Length + 1;
        // Starts a 24-byte block of which only the first four bytes are non-zero.
        Data[num3] = byte.MaxValue;
        num3++;
        Data[num3] = byte.MaxValue;
        num3++;
        Data[num3] = 173;
        num3++;
        Data[num3] = 222;
        num3++;
        // Skips the remaining 20 zero bytes of that block.
        num3 += 20;
        if (!flag)
        {
            Array.Copy(BitConverter.GetBytes(6 + bytes2.Length), 0, Data, num3, 4);
            num3 += 4;
            Array.Copy(BitConverter.GetBytes(bytes2.Length), 0, Data, num3, 4);
            num3 += 4;
            Data[num3++] = 3;
            Data[num3++] = 0;
            Array.Copy(bytes2, 0, Data, num3, bytes2.Length);
            num3 += bytes2.Length;
        }
        else
        {
            num3 += 4;
        }
        if (text2 != null)
        {
            Array.Copy(BitConverter.GetBytes(text2.Length + 1), 0, Data, num3, 4);
            Array.Copy(Encoding.Unicode.GetBytes(text2), 0, Data, num3 + 4, text2.Length * 2);
        }
    }

    /// <summary>
    /// Order of tests matters: the GetString prefix is checked before the drive-letter test, and
    /// the relative-file test only runs when neither matched.
    /// </summary>
    private void WriteHyperlink(CellRange4 range, string caption, string address, FormulaCell cell)
    {
        if (caption == null || caption == "")
        {
            caption = address;
        }
        if (address.StartsWith(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 5L)))
        {
            WriteUncLink(range, caption, address);
            return;
        }
        // A colon at index 1, as in "C:\...", routes to WriteFileLink, which reads the cell rather
        // than these arguments.
        if (address.Length > 1 && address[1] == ':')
        {
            WriteFileLink(cell);
            return;
        }
        if (address.IndexOf(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 5L)) != -1)
        {
            bool flag = true;
            string text = address.ToLower();
            // Any listed prefix keeps the address out of the relative-file path.
            if (text.StartsWith(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 5L)) || text.StartsWith(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 5L)) || text.StartsWith(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 5L)) || text.StartsWith(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 5L)))
            {
                flag = false;
            }
            else if (address.IndexOf(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 5L)) != -1 && address.LastIndexOf('#') == -1)
            {
                // Without a '#', the text after the first '!' is checked; a cell reference there
                // also rules out the relative-file layout.
                string[] array = address.Split('!');
                if (array[1] != null && array[1] != "" && TextHelper2.IsCellReference(array[1]))
                {
                    flag = false;
                }
            }
            if (flag)
            {
                WriteRelativeFileLink(range, caption, address);
                return;
            }
        }
        bool flag2 = false;
        string text2 = address.ToLower();
        // flag2 is set when the regex fails and the prefix check fails, and it selects the shorter
        // layout.
        System.Text.RegularExpressions.Match match = Regex.Match(text2, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 5L), RegexOptions.IgnoreCase);
        if (!match.Success && !text2.StartsWith(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 5L)))
        {
            flag2 = true;
        }
        if (flag2)
        {
            // Example: caption "Go" and address "abc" give 44 + 10 = 54 with flag2, or 60 + 10 =
            // 70 without, the extra 16 bytes holding urlMonikerGuid.
            SetLength((short)(44 + 2 * (caption.Length + address.Length)));
        }
        else
        {
            SetLength((short)(60 + 2 * (caption.Length + address.Length)));
        }
        Data = new byte[GetLength()];
        Array.Copy(BitConverter.GetBytes(range.FirstColumn), 0, Data, 0, 2);
        Array.Copy(BitConverter.GetBytes(range.LastColumn), 0, Data, 2, 2);
        Data[4] = (byte)range.FirstRow;
        Data[6] = (byte)range.LastRow;
        guidBuffer = new byte[20]
        {
            208,
            201,
            234,
            121,
            249,
            186,
            206,
            17,
            140,
            130,
            0,
            170,
            0,
            75,
            169,
            11,
            2,
            0,
            0,
            0
        };
        Array.Copy(guidBuffer, 0, Data, 8, 20);
        if (flag2)
        {
            // Flags byte 28 for the short layout, 23 for the long one.
            Data[28] = 28;
        }
        else
        {
            Data[28] = 23;
        }
        Array.Copy(BitConverter.GetBytes(caption.Length + 1), 0, Data, 32, 4);
        Array.Copy(Encoding.Unicode.GetBytes(caption), 0, Data, 36, 2 * caption.Length);
        int num = 38 + 2 * caption.Length;
        urlMonikerGuid = new byte[16]
        {
            224,
            201,
            234,
            121,
            249,
            186,
            206,
            17,
            140,
            130,
            0,
            170,
            0,
            75,
            169,
            11
        };
        if (!flag2)
        {
            Array.Copy(urlMonikerGuid, 0, Data, num, 16);
            num += 16;
        }
        // The short layout counts characters plus a terminator; the long one counts UTF-16 bytes
        // plus two.
        if (flag2)
        {
            Array.Copy(BitConverter.GetBytes(address.Length + 1), 0, Data, num, 4);
        }
        else
        {
            Array.Copy(BitConverter.GetBytes(2 * address.Length + 2), 0, Data, num, 4);
        }
        num += 4;
        // The trailing two bytes stay zero as the address terminator.
        Array.Copy(Encoding.Unicode.GetBytes(address), 0, Data, num, 2 * address.Length);
    }

    /// <summary>
    /// Sets only the record code; Data is not allocated here.
    /// </summary>
    internal HyperlinkRecord2()
    {
        SetRecordCode((short)440);
    }
}
