/*
 * Reads a table that maps codes to indexes from a RecordReader and keeps it either as segment
 * arrays (format 4) or as a flat code-to-index OffsetTable in azdb (format 12). WriteRecord writes
 * it back as a single format-4 subtable. The constructor scans the header records and hands off to
 * ReadFormat4 or ReadFormat12 according to the format value found at each record's offset.
 * FindRanges turns both stores into CellRange items against a SheetData. When azdb is empty,
 * LoadOffsetTable rebuilds the segment arrays from an OffsetTable so WriteRecord can emit them.
 */
using System;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class CellIndexTable : RecordTableBase
{
    internal CellIndexTable(RecordReader A_0)
    {
        azdb = new OffsetTable();
        // Record offsets are relative to this start position, so it is captured before the first
        // value is read.
        int num = (int)A_0.ajfs().Position;
        // The first value must be 0; any other value falls through to the exception.
        if (A_0.ajfw() == 0)
        {
            int num2 = A_0.ajfw();
            for (int i = 0; i < num2; i++)
            {
                azcp = A_0.ajfw();
                azcq = A_0.ajfw();
                int num3 = A_0.ajft();
                // Only records with azcp 3 and azcq 1, 10 or 0 are used; others are skipped after
                // their offset has been read, which leaves the reader on the next record.
                if (azcp != 3 || (azcq != 1 && azcq != 10 && azcq != 0))
                {
                    continue;
                }
                // The position after this record is saved so scanning can resume after a format-4
                // read.
                int num4 = (int)A_0.ajfs().Position;
                int num5 = num + num3;
                A_0.ajfs().Position = num5;
                // The format value is only peeked here; both readers rewind to num5 because they
                // read it again themselves.
                int num6 = A_0.ajfw();
                if (num6 == 12)
                {
                    A_0.ajfs().Position = num5;
                    this.ReadFormat12(A_0);
                    return;
                }
                if (num6 == 4)
                {
                    A_0.ajfs().Position = num5;
                    this.ReadFormat4(A_0);
                    // A format-4 read returns only when it was the final record; otherwise the
                    // reader goes back to the record list and a later matching record overwrites
                    // the same fields.
                    if (i >= num2 - 1)
                    {
                        return;
                    }
                    A_0.ajfs().Position = num4;
                }
            }
        }
        throw new InvalidOperationException("This table format is unsupported!");
    }

    /// <summary>
    /// Reads a header, four arrays of azcs / 2 segment values and a trailing array azda that fills
    /// the rest of the subtable, which FindRanges reaches through azcz.
    /// </summary>
    private void ReadFormat4(RecordReader A_0)
    {
        int num = (int)A_0.ajfs().Position;
        int num2 = A_0.ajfw();
        if (num2 == 4)
        {
            int num3 = A_0.ajfw();
            azcr = A_0.ajfw();
            azcs = A_0.ajfw();
            azct = A_0.ajfw();
            azcu = A_0.ajfw();
            azcv = A_0.ajfw();
            int size = azcs / 2;
            azcw = ReadUnsignedArray(A_0, size);
            // The value between azcw and azcx is read and dropped; WriteFormat4 writes a 0 in its
            // place.
            A_0.ajfw();
            azcx = ReadUnsignedArray(A_0, size);
            azcy = ReadSignedArray(A_0, size);
            azcz = ReadUnsignedArray(A_0, size);
            // num4 is the subtable end, and its distance from the current position gives the bytes
            // left for azda at two per value, e.g. length 40 from start 100 with the position at
            // 132 leaves 8 bytes, so 4 values.
            int num4 = num + num3;
            int num5 = num4 - (int)A_0.ajfs().Position;
            if (num5 < 0)
            {
                throw new InvalidOperationException("This table format is unsupported!");
            }
            int count = num5 / 2;
            // When at least 4 more bytes exist past the subtable end, two extra values beyond it
            // are read as well.
            if (num4 + 4 <= A_0.ajfs().Length)
            {
                count += 2;
            }
            int[] array = ReadUnsignedArray(A_0, count);
            azda = array;
            return;
        }
        throw new InvalidOperationException("This table format is unsupported!");
    }

    /// <summary>
    /// Skips the subtable header, then expands each group into azdb with one entry per code, e.g. a
    /// group from 0x41 to 0x43 starting at index 5 adds 0x41→5, 0x42→6 and 0x43→7.
    /// </summary>
    private void ReadFormat12(RecordReader A_0)
    {
        A_0.ajfw();
        A_0.ajfw();
        A_0.ajft();
        A_0.ajft();
        int num = A_0.ajft();
        azdb = new OffsetTable();
        for (int i = 0; i < num; i++)
        {
            int num2 = A_0.ajft();
            int num3 = A_0.ajft();
            int num4 = A_0.ajft();
            if (num2 > num3 || num2 < 0 || num4 < 0 || num3 > 0x10FFFF)
            {
                throw new InvalidOperationException("This table format is unsupported!");
            }
            for (int j = num2; j <= num3; j++)
            {
                azdb.acng(j, num4++);
            }
        }
        // A closing entry of 65535 mapped to 0 is appended, which is the last entry
        // LoadOffsetTable requires.
        azdb.acng(65535, 0);
    }

    /// <summary>
    /// Builds the result from azdb first and then from every code the segment arrays cover; each
    /// CellRange takes the code, its index and the anchor asib returns for that index, and ranges
    /// whose jlu() is 0 are also passed to avnq.
    /// </summary>
    internal CellRangeSet FindRanges(SheetData A_0, string A_1)
    {
        CellRangeSet spr = new CellRangeSet();
        if (azdb != null && azdb.acng() > 0)
        {
            for (int i = 0; i < azdb.acng(); i++)
            {
                int num8 = azdb.acnj(i);
                int num9 = (int)azdb.acng(i);
                CellAnchor r2 = A_0.asib(num9);
                CellRange spr2 = new CellRange(num8, num9, r2.vjx, r2.vjy);
                spr.avnp(spr2);
                if (spr2.jlu() == 0)
                {
                    spr.avnq(spr2);
                }
            }
        }
        int num3 = azcw.Length;
        for (int num4 = 0; num4 < num3; num4++)
        {
            for (int num = azcx[num4]; num <= azcw[num4]; num++)
            {
                int num5;
                if (num == 65535)
                {
                    num5 = 0;
                }
                else if (azcz[num4] == 0)
                {
                    // With no range offset the index is code plus azcy wrapped to 16 bits, e.g.
                    // code 65 with azcy -29 gives 36; a result of 65535 counts as 0.
                    num5 = num + azcy[num4] & 0xFFFF;
                    if (num5 == 65535)
                    {
                        num5 = 0;
                    }
                }
                else if (azcz[num4] == 65535)
                {
                    num5 = 0;
                }
                else
                {
                    // Halving azcz and subtracting the num3 - num4 slots from azcz[num4] to the
                    // start of azda gives the azda position, e.g. 4 segments, segment 1, azcz 8
                    // and code 2 past the start: 4 + 2 - 4 + 1 = 3.
                    int num7 = azcz[num4] / 2 + (num - azcx[num4]) - num3 + num4;
                    // Out-of-range positions give 0, and a nonzero value still gets azcy added
                    // with 16-bit wrap.
                    num5 = (num7 >= 0 && num7 < azda.Length) ? azda[num7] : 0;
                    if (num5 != 0)
                    {
                        num5 = num5 + azcy[num4] & 0xFFFF;
                    }
                }
                CellAnchor r = A_0.asib(num5);
                int num6 = num;
                // When A_0.ashz has a Length below 255, codes above 61440 other than 65535 keep
                // only their low 12 bits, e.g. 0xF041 becomes 0x041.
                if (A_0.ashz.Length < 255 && num > 61440 && num != 65535)
                {
                    num6 &= 4095;
                }
                CellRange item = new CellRange(num6, num5, r.vjx, r.vjy);
                spr.avnp(item);
                if (item.jlu() == 0)
                {
                    spr.avnq(item);
                }
            }
        }
        return spr;
    }

    /// <summary>
    /// An existing nonempty azdb is simply replaced; otherwise each entry becomes a single-code
    /// segment with azcy holding index minus code and azcz left at 0, so FindRanges takes the delta
    /// path for it.
    /// </summary>
    internal void LoadOffsetTable(OffsetTable A_0)
    {
        if (azdb != null && azdb.acng() > 0)
        {
            azdb = A_0;
            return;
        }
        // The last entry must be the 65535→0 closing entry that ReadFormat12 appends.
        int num4 = A_0.acng() - 1;
        if (A_0.acnj(num4) != 65535 || (int)A_0.acng(num4) != 0)
        {
            throw new InvalidOperationException("This table format is unsupported!");
        }
        int num = A_0.acng();
        azcs = num * 2;
        // azct is twice the largest power of two not above the count, azcu is the log2 of half of
        // it, and azcv is the rest of azcs; e.g. 5 entries give azcs 10, azct 8, azcu 2 and azcv
        // 2.
        azct = 2 << (int)Math.Floor(Math.Log(num) / Math.Log(2.0));
        azcu = (int)(Math.Log((double)azct / 2.0) / Math.Log(2.0));
        azcv = 2 * num - azct;
        azcw = new int[num];
        azcx = new int[num];
        azcy = new int[num];
        azcz = new int[num];
        azda = new int[0];
        for (int i = 0; i < num; i++)
        {
            int num2 = A_0.acnj(i);
            int num3 = (int)A_0.acng(i);
            azcw[i] = num2;
            azcx[i] = num2;
            azcy[i] = num3 - num2;
        }
    }

    /// <summary>
    /// Always writes format 4, whichever format was read; the header holds one record with azcp and
    /// azcq, and 12u fills the offset slot the constructor reads through ajft.
    /// </summary>
    internal override void WriteRecord(RecordWriter2 A_0)
    {
        A_0.ajfp(0);
        A_0.ajfp(1);
        A_0.ajfp(azcp);
        A_0.ajfp(azcq);
        A_0.ajfp(12u);
        this.WriteFormat4(A_0);
    }

    private void WriteFormat4(RecordWriter2 A_0)
    {
        A_0.ajfp(4);
        // 16 covers the seven header values plus the pad, azcs * 4 covers the four segment arrays
        // since azcs is twice the segment count, and azda takes two per value; e.g. 3 segments and
        // no azda give 16 + 24 = 40.
        int num = 16 + azcs * 4 + azda.Length * 2;
        A_0.ajfp(num);
        A_0.ajfp(azcr);
        A_0.ajfp(azcs);
        A_0.ajfp(azct);
        A_0.ajfp(azcu);
        A_0.ajfp(azcv);
        WriteArray(azcw, A_0);
        A_0.ajfp(0);
        WriteArray(azcx, A_0);
        WriteArray(azcy, A_0);
        WriteArray(azcz, A_0);
        WriteArray(azda, A_0);
    }

    /// <summary>
    /// Fills the array with ajfw reads; ReadSignedArray does the same with ajfv and is used only
    /// for azcy.
    /// </summary>
    private static int[] ReadUnsignedArray(RecordReader A_0, int A_1)
    {
        int[] array = new int[A_1];
        for (int i = 0; i < A_1; i++)
        {
            array[i] = A_0.ajfw();
        }
        return array;
    }

    private static int[] ReadSignedArray(RecordReader A_0, int A_1)
    {
        int[] array = new int[A_1];
        for (int i = 0; i < A_1; i++)
        {
            array[i] = A_0.ajfv();
        }
        return array;
    }

    private static void WriteArray(int[] A_0, RecordWriter2 A_1)
    {
        foreach (int p in A_0)
        {
            A_1.ajfp(p);
        }
    }
}
