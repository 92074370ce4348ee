/*
 * Reads and writes a code-to-glyph mapping laid out like a TrueType/OpenType cmap table. The
 * constructor scans the encoding records for platform 3 with encoding 1, 10 or 0. It then loads
 * either a format 12 group subtable into the axry index, or a format 4 segment subtable into the
 * axro–axrx fields. FindRanges turns the group index and then the segments into CellRange entries,
 * one per code, looking positions up in sheet. InitializeIndex rebuilds the format 4 fields from a
 * code-to-value index, and WriteRecord writes a one-record header followed by that format 4
 * subtable.
 */
using System;

internal partial class TableRecordReader : RecordBase
{
    internal TableRecordReader(RecordReader reader)
    {
        axry = new CellIndex();
        // Offsets in the encoding records are relative to this position.
        int tableStart = (int)reader.ahus().Position;
        int version = reader.ahuw();
        if (version != 0)
        {
            throw new InvalidOperationException("已到表格结尾");
        }
        int count = reader.ahuw();
        for (int entry = 0; entry < count; entry++)
        {
            // axrm and axrn keep the first two values of the last record read, and WriteRecord
            // writes them back.
            axrm = reader.ahuw();
            axrn = reader.ahuw();
            int offset = reader.ahut();
            if (axrm != 3 || (axrn != 1 && axrn != 10 && axrn != 0))
            {
                continue;
            }
            int nextEntry = (int)reader.ahus().Position;
            int subtableStart = tableStart + offset;
            // Jumps to the subtable; nextEntry lets scanning resume after a format 4 subtable.
            reader.ahus().Position = subtableStart;
            int format = reader.ahuw();
            // A format 12 subtable ends the constructor at once.
            if (format == 12)
            {
                reader.ahus().Position = subtableStart;
                ReadGroupTable(reader);
                return;
            }
            if (format != 4)
            {
                continue;
            }
            reader.ahus().Position = subtableStart;
            ReadSegmentTable(reader);
            // A format 4 subtable read from the last record ends the constructor; otherwise
            // scanning resumes at the next record.
            if (entry >= count - 1)
            {
                return;
            }
            reader.ahus().Position = nextEntry;
        }
        throw new InvalidOperationException("已到表格结尾");
    }

    private void ReadSegmentTable(RecordReader reader)
    {
        int start = (int)reader.ahus().Position;
        int format = reader.ahuw();
        if (format != 4)
        {
            throw new InvalidOperationException("不支持的子表格式");
        }
        int length = reader.ahuw();
        axro = reader.ahuw();
        axrp = reader.ahuw();
        axrq = reader.ahuw();
        axrr = reader.ahuw();
        axrs = reader.ahuw();
        // axrp holds twice the segment count. Example: start 0, length 32 and axrp 4 give 2
        // segments. The 14 header bytes, four 4-byte arrays and the 2-byte pad reach position 32,
        // which leaves no glyph entries.
        int segmentCount = axrp / 2;
        axrt = ReadUnsignedArray(reader, segmentCount);
        // Reserved value between the end-code and start-code arrays; WriteSegmentTable writes 0 in
        // this slot.
        reader.ahuw();
        axru = ReadUnsignedArray(reader, segmentCount);
        axrv = ReadSignedArray(reader, segmentCount);
        axrw = ReadUnsignedArray(reader, segmentCount);
        int end = start + length;
        int remaining = end - (int)reader.ahus().Position;
        int glyphCount = remaining / 2;
        // Two extra glyph entries are read when the stream holds at least 4 more bytes past the
        // stated length.
        if (end + 4 <= reader.ahus().Length)
        {
            glyphCount += 2;
        }
        axrx = ReadUnsignedArray(reader, glyphCount);
    }

    private void ReadGroupTable(RecordReader reader)
    {
        reader.ahuw();
        reader.ahuw();
        reader.ahut();
        reader.ahut();
        int groupCount = reader.ahut();
        axry = new CellIndex();
        for (int group = 0; group < groupCount; group++)
        {
            int first = reader.ahut();
            int last = reader.ahut();
            int value = reader.ahut();
            // Each group maps first..last to consecutive values starting at value; (65, 67, 10)
            // adds 65→10, 66→11 and 67→12.
            if (first > last || first < 0 || value < 0 || last > 0x10FFFF)
            {
                throw new InvalidOperationException("无效行索引");
            }
            for (int code = first; code <= last; code++)
            {
                axry.abbo(code, value++);
            }
        }
        // Terminal 65535→0 entry, which InitializeIndex requires as the last element.
        axry.abbo(65535, 0);
    }

    internal RangeList FindRanges(SheetData sheet, string name)
    {
        RangeList ranges = new RangeList();
        // Group-index entries are emitted first; both loops run when the index and the segment
        // arrays are both filled.
        if (axry != null && axry.abbo() > 0)
        {
            for (int i = 0; i < axry.abbo(); i++)
            {
                int key = axry.abbr(i);
                int value = (int)axry.abbo(i);
                CellPoint point = sheet.aqwp(value);
                CellRange range = new CellRange(key, value, point.tyx, point.tyy);
                ranges.aucr(range);
                if (range.iba() == 0)
                {
                    ranges.aucs(range);
                }
            }
        }
        int segmentCount = axrt.Length;
        for (int segment = 0; segment < segmentCount; segment++)
        {
            for (int code = axru[segment]; code <= axrt[segment]; code++)
            {
                int glyph;
                if (code == 65535)
                {
                    glyph = 0;
                }
                else if (axrw[segment] == 0)
                {
                    // With no range offset, the delta is added modulo 65536; code 65 with delta
                    // -29 gives 36.
                    glyph = (code + axrv[segment]) & 65535;
                    if (glyph == 65535)
                    {
                        glyph = 0;
                    }
                }
                else if (axrw[segment] == 65535)
                {
                    glyph = 0;
                }
                else
                {
                    // Counts from the offset's own slot: offset/2 words forward, minus the
                    // segmentCount-segment words left in the offset array. Example: 2 segments,
                    // segment 0, offset 4 and code == start give 2 + 0 - 2 + 0 = 0. An
                    // out-of-range index gives 0.
                    int glyphIndex = axrw[segment] / 2 + (code - axru[segment]) - segmentCount + segment;
                    glyph = (glyphIndex >= 0 && glyphIndex < axrx.Length) ? axrx[glyphIndex] : 0;
                    if (glyph != 0)
                    {
                        glyph = (glyph + axrv[segment]) & 65535;
                    }
                }
                CellPoint point = sheet.aqwp(glyph);
                int key = code;
                // When sheet.aqwn has fewer than 255 entries, codes 61441..65534 keep only their
                // low 12 bits, so 61505 becomes 65.
                if (sheet.aqwn.Length < 255 && code > 61440 && code != 65535)
                {
                    key &= 4095;
                }
                CellRange range = new CellRange(key, glyph, point.tyx, point.tyy);
                ranges.aucr(range);
                // Ranges whose iba() is 0 are also passed to aucs.
                if (range.iba() == 0)
                {
                    ranges.aucs(range);
                }
            }
        }
        return ranges;
    }

    internal void InitializeIndex(CellIndex index)
    {
        // When a group index is loaded, the argument replaces it and the segment fields stay
        // unchanged.
        if (axry != null && axry.abbo() > 0)
        {
            axry = index;
            return;
        }
        int last = index.abbo() - 1;
        // The last entry must be the 65535→0 sentinel that ReadGroupTable appends.
        if (index.abbr(last) != 65535 || (int)index.abbo(last) != 0)
        {
            throw new InvalidOperationException("无法记录行索引");
        }
        int count = index.abbo();
        axrp = count * 2;
        // Derived search fields: for count 5, axrq = 2 << 2 = 8, axrr = log2(4) = 2 and axrs = 10
        // - 8 = 2.
        axrq = 2 << (int)Math.Floor(Math.Log(count) / Math.Log(2.0));
        axrr = (int)(Math.Log(axrq / 2.0) / Math.Log(2.0));
        axrs = 2 * count - axrq;
        axrt = new int[count];
        axru = new int[count];
        axrv = new int[count];
        axrw = new int[count];
        axrx = new int[0];
        // Builds one single-code segment per entry: start = end = code, delta = value - code and a
        // zero range offset. FindRanges then computes (code + value - code) & 65535, which is
        // value.
        for (int i = 0; i < index.abbo(); i++)
        {
            int code = index.abbr(i);
            int value = (int)index.abbo(i);
            axrt[i] = code;
            axru[i] = code;
            axrv[i] = value - code;
        }
    }

    internal override void WriteRecord(RecordWriter writer)
    {
        // Writes version 0 and one encoding record carrying axrm and axrn. The offset 12 places
        // the subtable right after this header and record, as the constructor adds offsets to the
        // table start.
        writer.ahup(0);
        writer.ahup(1);
        writer.ahup(axrm);
        writer.ahup(axrn);
        writer.ahup(12u);
        WriteSegmentTable(writer);
    }

    private void WriteSegmentTable(RecordWriter writer)
    {
        writer.ahup(4);
        // 16 covers the 14-byte header and the 2-byte pad, and each of the four segment arrays
        // takes axrp bytes. For axrp 10 and no glyph entries the length is 16 + 40 = 56.
        int length = 16 + axrp * 4 + axrx.Length * 2;
        writer.ahup(length);
        writer.ahup(axro);
        writer.ahup(axrp);
        writer.ahup(axrq);
        writer.ahup(axrr);
        writer.ahup(axrs);
        WriteArray(axrt, writer);
        writer.ahup(0);
        WriteArray(axru, writer);
        WriteArray(axrv, writer);
        WriteArray(axrw, writer);
        WriteArray(axrx, writer);
    }

    private static int[] ReadUnsignedArray(RecordReader reader, int length)
    {
        int[] array = new int[length];
        for (int i = 0; i < length; i++)
        {
            array[i] = reader.ahuw();
        }
        return array;
    }

    private static int[] ReadSignedArray(RecordReader reader, int length)
    {
        int[] array = new int[length];
        for (int i = 0; i < length; i++)
        {
            // Deltas are read with ahuv, while the other arrays use ahuw.
            array[i] = reader.ahuv();
        }
        return array;
    }

    private static void WriteArray(int[] source, RecordWriter writer)
    {
        for (int i = 0; i < source.Length; i++)
        {
            int value = source[i];
            writer.ahup(value);
        }
    }
}
