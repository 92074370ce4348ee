/*
 * Reads, looks up and writes a segmented code-to-glyph mapping table. The constructor scans a
 * directory of entries, keeps the first whose two ids pass the check and whose target starts with
 * format 4, then ReadSubtable fills the segment arrays (kkz end codes, kla start codes, klb
 * deltas, klc range offsets, kld glyph list). FindByPrefix walks every code of every segment and
 * resolves its glyph from those arrays. BuildTables rebuilds the arrays from a source of
 * single-code pairs, and WriteRecord emits a one-entry directory followed by the subtable.
 */
using System;

internal partial class CryptoPassRecord : StreamWriterBase
{
    internal CryptoPassRecord(RecordReader reader)
    {
        // Entry offsets are relative to this position, so it is captured before anything is read.
        int start = (int)reader.ajex().Position;
        int version = reader.ajfb();
        if (version != 0)
        {
            throw new InvalidOperationException("UnexpectedBiff8FilePassRecordLength");
        }
        int tableCount = reader.ajfb();
        for (int i = 0; i < tableCount; i++)
        {
            kks = reader.ajfb();
            kkt = reader.ajfb();
            int offset = reader.ajey();
            if (kks != 3 || (kkt != 1 && kkt != 0))
            {
                continue;
            }
            // The position is saved so that, if the target is not format 4, the scan resumes at
            // the next directory entry.
            int savedPosition = (int)reader.ajex().Position;
            int target = start + offset;
            reader.ajex().Position = target;
            if (reader.ajfb() == 4)
            {
                reader.ajex().Position = target;
                ReadSubtable(reader);
                return;
            }
            reader.ajex().Position = savedPosition;
        }
        // Reached when the table count is zero or no entry qualifies.
        throw new InvalidOperationException("UnexpectedBiff8FilePassRecordLength");
    }

    private void ReadSubtable(RecordReader reader)
    {
        int start = (int)reader.ajex().Position;
        int format = reader.ajfb();
        if (format != 4)
        {
            throw new InvalidOperationException("UnexpectedBiff8FilePassRecordFormat");
        }
        int length = reader.ajfb();
        kku = reader.ajfb();
        kkv = reader.ajfb();
        kkw = reader.ajfb();
        kkx = reader.ajfb();
        kky = reader.ajfb();
        // kkv holds twice the segment count, so 8 gives 4 segments.
        int segmentCount = kkv / 2;
        kkz = ReadUnsignedArray(reader, segmentCount);
        // A single value between the end codes and the start codes is skipped.
        reader.ajfb();
        kla = ReadUnsignedArray(reader, segmentCount);
        klb = ReadSignedArray(reader, segmentCount);
        klc = ReadUnsignedArray(reader, segmentCount);
        int end = start + length;
        int remaining = end - (int)reader.ajex().Position;
        // Whatever lies between the arrays and the declared end is taken as the glyph list; when
        // at least four more bytes follow the end, two extra entries are read past it.
        int glyphCount = remaining / 2;
        if (end + 4 <= reader.ajex().Length)
        {
            glyphCount += 2;
        }
        kld = ReadUnsignedArray(reader, glyphCount);
    }

    internal SearchResult FindByPrefix(RecordStream stream, string text)
    {
        SearchResult result = new SearchResult();
        int segmentCount = kkz.Length;
        for (int segment = 0; segment < segmentCount; segment++)
        {
            // Both bounds are inclusive, so a segment with start 65 and end 67 yields three
            // entries.
            for (int code = kla[segment]; code <= kkz[segment]; code++)
            {
                int glyph;
                if (code == 65535)
                {
                    glyph = 0;
                }
                else
                {
                    int rangeOffset = klc[segment];
                    if (rangeOffset == 0)
                    {
                        // The sum wraps at 16 bits: code 65500 with delta 100 gives 65600 & 0xFFFF
                        // = 64.
                        glyph = (code + klb[segment]) & 0xFFFF;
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
                        // The offset is counted from this segment's own slot in klc, so stepping
                        // past the remaining segmentCount - segment slots lands in kld; with 4
                        // segments, segment 1, offset 8 and code = start + 2, the index is 4 + 2 -
                        // 4 + 1 = 3.
                        int index = rangeOffset / 2 + (code - kla[segment]) - segmentCount + segment;
                        if (index < 0 || index >= kld.Length)
                        {
                            glyph = 0;
                        }
                        else
                        {
                            glyph = kld[index];
                            if (glyph != 0)
                            {
                                glyph = (glyph + klb[segment]) & 0xFFFF;
                            }
                        }
                    }
                }
                EntryInfo info = stream.xpq(glyph);
                long value = code;
                // For short xpo values, codes from 61441 to 65534 keep only their low 12 bits, so
                // 0xF041 becomes 0x041.
                if (stream.xpo.Length < 255 && code > 61440 && code != 65535)
                {
                    value &= 0xFFF;
                }
                MatchEntry entry = new MatchEntry((char)value, glyph, info.hdh, info.hdi);
                result.ahbr(entry);
                if (entry.aqvk() == 0)
                {
                    result.ahbs(entry);
                }
            }
        }
        return result;
    }

    internal void BuildTables(IndecydaRel source)
    {
        int last = source.ahee() - 1;
        // The last pair must be 65535 mapped to 0, which serves as the closing segment.
        if (source.aheh(last) != 65535 || (int)source.ahee(last) != 0)
        {
            throw new InvalidOperationException("UnexpectedbiffHighRVerticalPageBreakTerminator");
        }
        int segmentCount = source.ahee();
        kkv = segmentCount * 2;
        // For 5 segments, floor(log2 5) = 2, so kkw = 2 << 2 = 8, kkx = log2(4) = 2 and kky = 10 -
        // 8 = 2.
        kkw = 2 << (int)Math.Floor(Math.Log((double)segmentCount) / Math.Log(2d));
        kkx = (int)(Math.Log(kkw / 2d) / Math.Log(2d));
        kky = 2 * segmentCount - kkw;
        kkz = new int[segmentCount];
        kla = new int[segmentCount];
        klb = new int[segmentCount];
        // klc stays all zero, so FindByPrefix resolves every built segment through the delta
        // branch.
        klc = new int[segmentCount];
        kld = new int[0];
        for (int i = 0; i < source.ahee(); i++)
        {
            int first = source.aheh(i);
            int second = (int)source.ahee(i);
            kkz[i] = first;
            kla[i] = first;
            // Start and end are equal, so each segment covers one code, and the delta maps it
            // straight to its paired value.
            klb[i] = second - first;
        }
    }

    internal override void WriteRecord(BiffWriter writer)
    {
        writer.ajeu(0);
        writer.ajeu(1);
        writer.ajeu(kks);
        writer.ajeu(kkt);
        // 12 is the subtable offset, relative to the record start in the same way the constructor
        // resolves offsets.
        writer.ajeu(12u);
        WriteSubtable(writer);
    }

    private void WriteSubtable(BiffWriter writer)
    {
        writer.ajeu(4);
        // With 3 segments (kkv = 6) and an empty glyph list, the written length is 16 + 24 = 40.
        int value = 16 + kkv * 4 + kld.Length * 2;
        writer.ajeu(value);
        writer.ajeu(kku);
        writer.ajeu(kkv);
        writer.ajeu(kkw);
        writer.ajeu(kkx);
        writer.ajeu(kky);
        WriteArray(kkz, writer);
        // Writes the single value that ReadSubtable skips between the end codes and the start
        // codes.
        writer.ajeu(0);
        WriteArray(kla, writer);
        WriteArray(klb, writer);
        WriteArray(klc, writer);
        WriteArray(kld, writer);
    }

    private static int[] ReadUnsignedArray(RecordReader reader, int count)
    {
        int[] array = new int[count];
        for (int i = 0; i < count; i++)
        {
            array[i] = reader.ajfb();
        }
        return array;
    }

    private static int[] ReadSignedArray(RecordReader reader, int count)
    {
        int[] array = new int[count];
        for (int i = 0; i < count; i++)
        {
            array[i] = reader.ajfa();
        }
        return array;
    }

    private static void WriteArray(int[] values, BiffWriter writer)
    {
        foreach (int value in values)
        {
            writer.ajeu(value);
        }
    }
}
