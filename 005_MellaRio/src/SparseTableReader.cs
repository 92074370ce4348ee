/*
 * Reads and writes an OpenType cmap table mapping character codes to glyph IDs. The constructor
 * scans encoding records for Windows platform 3 with encoding 0, 1 or 10. It loads either a format
 * 12 subtable into groups or a format 4 subtable into the segment arrays. LookupCells walks groups
 * and then the segments, pairing each code and glyph with the ColumnFormat a FontHeader returns.
 * LoadOffsets replaces the mapping with a code-to-glyph list, and WriteBody emits the segment
 * arrays as one format 4 subtable.
 */
using System;

internal class SparseTableReader : RecordBase2
{
    /// <summary>
    /// Platform and encoding of the record examined last; WriteBody writes them back.
    /// </summary>
    private int platformId;
    private int encodingId;
    private int language;
    /// <summary>
    /// Format 4 header values: the segment count doubled and the binary-search helpers derived from
    /// it.
    /// </summary>
    private int segCountX2;
    private int searchRange;
    private int entrySelector;
    private int rangeShift;
    private int[] endCodes;
    private int[] startCodes;
    private int[] idDeltas;
    private int[] idRangeOffsets;
    /// <summary>
    /// Format 4 glyph ID array that non-zero idRangeOffsets index into.
    /// </summary>
    private int[] glyphIds;
    /// <summary>
    /// Code-to-glyph pairs from a format 12 subtable; this stays empty when format 4 was loaded.
    /// </summary>
    private FontOptions groups;

    internal SparseTableReader(ByteSource A_0)
    {
        this.groups = new FontOptions();
        // Subtable offsets are relative to the table start, so the start is captured before the
        // version is read.
        int start = (int)A_0.akmi().Position;
        int version = A_0.akmm();
        if (version != 0)
        {
            throw new InvalidOperationException();
        }
        // Each encoding record holds a platform ID and an encoding ID of 16 bits each, then a
        // 32-bit subtable offset.
        int tableCount = A_0.akmm();
        for (int index = 0; index < tableCount; index++)
        {
            this.platformId = A_0.akmm();
            this.encodingId = A_0.akmm();
            int offset = A_0.akmj();
            if (this.platformId != 3)
            {
                continue;
            }
            if (this.encodingId != 1 && this.encodingId != 10 && this.encodingId != 0)
            {
                continue;
            }
            int returnPosition = (int)A_0.akmi().Position;
            int tablePosition = start + offset;
            A_0.akmi().Position = tablePosition;
            int format = A_0.akmm();
            // A format 12 subtable ends the scan at once, since it can cover codes beyond 0xFFFF.
            if (format == 12)
            {
                A_0.akmi().Position = tablePosition;
                this.ReadGroupTable(A_0);
                return;
            }
            if (format != 4)
            {
                continue;
            }
            A_0.akmi().Position = tablePosition;
            this.ReadSegmentTable(A_0);
            // After a format 4 subtable, the scan resumes at the next record, so a later format 12
            // subtable can still be loaded. Reaching the last record ends the scan.
            if (index >= tableCount - 1)
            {
                return;
            }
            A_0.akmi().Position = returnPosition;
        }
        // Reached whenever the loop finishes without one of the returns above.
        throw new InvalidOperationException();
    }

    private void ReadSegmentTable(ByteSource A_0)
    {
        int start = (int)A_0.akmi().Position;
        int format = A_0.akmm();
        if (format != 4)
        {
            throw new InvalidOperationException();
        }
        int length = A_0.akmm();
        this.language = A_0.akmm();
        this.segCountX2 = A_0.akmm();
        this.searchRange = A_0.akmm();
        this.entrySelector = A_0.akmm();
        this.rangeShift = A_0.akmm();
        int segmentCount = this.segCountX2 / 2;
        this.endCodes = ReadUInt16Array(A_0, segmentCount);
        // Skips the reserved pad word between the endCode and startCode arrays.
        A_0.akmm();
        this.startCodes = ReadUInt16Array(A_0, segmentCount);
        // idDelta is read signed so the masked additions in LookupCells wrap modulo 65536.
        this.idDeltas = ReadInt16Array(A_0, segmentCount);
        this.idRangeOffsets = ReadUInt16Array(A_0, segmentCount);
        int end = start + length;
        // The glyph array fills the rest of the subtable. With length 40 and the arrays ending 32
        // bytes in, 4 entries are read; a too-short length clamps the count to 0.
        int glyphCount = (end - (int)A_0.akmi().Position) / 2;
        if (glyphCount < 0)
        {
            glyphCount = 0;
        }
        // Two extra entries are read whenever at least 4 bytes of the stream follow the subtable's
        // declared end.
        if (end + 4 <= A_0.akmi().Length)
        {
            glyphCount += 2;
        }
        this.glyphIds = ReadUInt16Array(A_0, glyphCount);
    }

    private void ReadGroupTable(ByteSource A_0)
    {
        // Skips format, reserved word, length and language before numGroups.
        A_0.akmm();
        A_0.akmm();
        A_0.akmj();
        A_0.akmj();
        int groupCount = A_0.akmj();
        // Each group is three 32-bit values, so a count needing more bytes than remain is rejected
        // before the loop.
        if (groupCount < 0 || groupCount > (A_0.akmi().Length - A_0.akmi().Position) / 12)
        {
            throw new InvalidOperationException();
        }
        this.groups = new FontOptions();
        for (int group = 0; group < groupCount; group++)
        {
            int startCode = A_0.akmj();
            int endCode = A_0.akmj();
            int glyph = A_0.akmj();
            if (startCode > endCode || startCode < 0 || glyph < 0 || endCode > 0x10FFFF)
            {
                throw new InvalidOperationException();
            }
            // Codes in a group map to consecutive glyphs: start 0x41, end 0x43 and glyph 10 give
            // 0x41→10, 0x42→11 and 0x43→12.
            for (int code = startCode; code <= endCode; code++)
            {
                this.groups.adqz(code, glyph++);
            }
        }
        // The final 0xFFFF→0 pair matches the last-entry rule that LoadOffsets enforces.
        this.groups.adqz(65535, 0);
    }

    /// <summary>
    /// Builds one CellEntry per mapped code. Entries whose jvc() is 0 are also passed to axap.
    /// </summary>
    internal CellRecordList2 LookupCells(FontHeader A_0, string A_1)
    {
        CellRecordList2 result = new CellRecordList2();
        if (this.groups != null && this.groups.adra() > 0)
        {
            for (int index = 0; index < this.groups.adra(); index++)
            {
                int code = this.groups.adri(index);
                int glyph = (int)this.groups.adrh(index);
                ColumnFormat format = A_0.attt(glyph);
                CellEntry entry = new CellEntry(code, glyph, format.whz, format.wia);
                result.axao(entry);
                if (entry.jvc() == 0)
                {
                    result.axap(entry);
                }
            }
        }
        // Every code of every segment is visited, including the closing 0xFFFF segment.
        int segmentCount = this.endCodes.Length;
        for (int segment = 0; segment < segmentCount; segment++)
        {
            for (int code = this.startCodes[segment]; code <= this.endCodes[segment]; code++)
            {
                int glyph;
                if (code == 65535)
                {
                    glyph = 0;
                }
                else
                {
                    int rangeOffset = this.idRangeOffsets[segment];
                    if (rangeOffset == 0)
                    {
                        // Delta arithmetic is modulo 65536: code 0x41 with delta -29 gives glyph
                        // 36.
                        glyph = (code + this.idDeltas[segment]) & 65535;
                        if (glyph == 65535)
                        {
                            glyph = 0;
                        }
                    }
                    else if (rangeOffset == 65535)
                    {
                        glyph = 0;
                    }
                    else
                    {
                        // idRangeOffset counts bytes from its own slot, so subtracting the slots
                        // left in that array lands in glyphIds. Example: segCount 4, segment 1,
                        // offset 8, code start+2 gives 4+2-4+1 = index 3. An index out of range
                        // yields glyph 0.
                        int glyphIndex = this.idRangeOffsets[segment] / 2 + (code - this.startCodes[segment]) - segmentCount + segment;
                        glyph = (glyphIndex >= 0 && glyphIndex < this.glyphIds.Length) ? this.glyphIds[glyphIndex] : 0;
                        if (glyph != 0)
                        {
                            glyph = (glyph + this.idDeltas[segment]) & 65535;
                        }
                    }
                }
                ColumnFormat format = A_0.attt(glyph);
                int charCode = code;
                // When attr has fewer than 255 entries, codes 0xF001 to 0xFFFE are cut to their
                // low 12 bits: 0xF041 becomes 0x41.
                if (A_0.attr.Length < 255 && code > 61440 && code != 65535)
                {
                    charCode &= 4095;
                }
                CellEntry entry = new CellEntry(charCode, glyph, format.whz, format.wia);
                result.axao(entry);
                if (entry.jvc() == 0)
                {
                    result.axap(entry);
                }
            }
        }
        return result;
    }

    /// <summary>
    /// adri gives a pair's code and adrh its glyph, as the 0xFFFF check below shows.
    /// </summary>
    internal void LoadOffsets(FontOptions A_0)
    {
        // With a format 12 mapping loaded, only groups is swapped and the segment arrays stay as
        // they were.
        if (this.groups != null && this.groups.adra() > 0)
        {
            this.groups = A_0;
            return;
        }
        // The list must end with 0xFFFF mapped to glyph 0, the closing segment format 4 requires.
        int last = A_0.adra() - 1;
        if (A_0.adri(last) != 65535)
        {
            throw new InvalidOperationException();
        }
        if ((int)A_0.adrh(last) != 0)
        {
            throw new InvalidOperationException();
        }
        int count = A_0.adra();
        this.segCountX2 = count * 2;
        // Example: count 5 gives floor(log2 5) = 2, searchRange 2<<2 = 8, entrySelector log2(4) =
        // 2 and rangeShift 10-8 = 2.
        this.searchRange = 2 << (int)Math.Floor(Math.Log(count) / Math.Log(2d));
        this.entrySelector = (int)(Math.Log(this.searchRange / 2d) / Math.Log(2d));
        this.rangeShift = 2 * count - this.searchRange;
        this.endCodes = new int[count];
        this.startCodes = new int[count];
        this.idDeltas = new int[count];
        this.idRangeOffsets = new int[count];
        this.glyphIds = new int[0];
        // Each pair becomes a one-code segment with idRangeOffset 0, so LookupCells gets the glyph
        // from idDelta alone. Code 0x41 mapped to glyph 36 stores -29.
        for (int index = 0; index < A_0.adra(); index++)
        {
            int code = A_0.adri(index);
            int glyph = (int)A_0.adrh(index);
            this.endCodes[index] = code;
            this.startCodes[index] = code;
            this.idDeltas[index] = glyph - code;
        }
    }

    internal override void WriteBody(IRecordWriter A_0)
    {
        // Writes the cmap header (version 0, one record) and then the record. Offset 12 is the
        // 4-byte header plus the 8-byte record, so the subtable follows right after.
        A_0.akmg(0);
        A_0.akmg(1);
        A_0.akmg(this.platformId);
        A_0.akmg(this.encodingId);
        A_0.akmg(12u);
        this.WriteSegmentTable(A_0);
    }

    private void WriteSegmentTable(IRecordWriter A_0)
    {
        A_0.akmg(4);
        // The length is 16 bytes of header and pad, plus four arrays of segCountX2 bytes, plus two
        // bytes per glyph ID. Five segments and no glyph IDs give 56.
        int length = 16 + this.segCountX2 * 4 + this.glyphIds.Length * 2;
        A_0.akmg(length);
        A_0.akmg(this.language);
        A_0.akmg(this.segCountX2);
        A_0.akmg(this.searchRange);
        A_0.akmg(this.entrySelector);
        A_0.akmg(this.rangeShift);
        WriteArray(this.endCodes, A_0);
        // Reserved pad between the endCode and startCode arrays.
        A_0.akmg(0);
        WriteArray(this.startCodes, A_0);
        WriteArray(this.idDeltas, A_0);
        WriteArray(this.idRangeOffsets, A_0);
        WriteArray(this.glyphIds, A_0);
    }

    private static int[] ReadUInt16Array(ByteSource A_0, int A_1)
    {
        int[] values = new int[A_1];
        for (int index = 0; index < A_1; index++)
        {
            values[index] = A_0.akmm();
        }
        return values;
    }

    private static int[] ReadInt16Array(ByteSource A_0, int A_1)
    {
        int[] values = new int[A_1];
        for (int index = 0; index < A_1; index++)
        {
            values[index] = A_0.akml();
        }
        return values;
    }

    private static void WriteArray(int[] A_0, IRecordWriter A_1)
    {
        for (int index = 0; index < A_0.Length; index++)
        {
            A_1.akmg(A_0[index]);
        }
    }
}
