/*
 * Writes a type-23 record holding the word count divided by three, followed by every word in
 * PageWords, each unboxed as ushort. A list of 4107 words or more is split. The first record
 * carries 4104 words with a length of 8210, and type-60 continuations then carry up to 4110 words
 * each.
 */
using System.Collections;

internal class PageIndexPacket : PacketBase
{
    internal ArrayList PageWords;

    internal PageIndexPacket(CellFormat5 format)
    {
        Format = format;
        SetRecordType(23);
        SetLength(2);
        PageWords = new ArrayList();
    }

    internal override void WriteChunks(ByteSink sink)
    {
        // Below the split threshold, the length is 2 plus two bytes per word, at most 8214 for
        // 4106 words.
        SetLength((short)(2 + PageWords.Count * 2));
        if (PageWords.Count >= 4107)
        {
            sink.Write(GetRecordType());
            sink.Write((short)8210);
            sink.Write((ushort)(PageWords.Count / 3));
            for (int index = 0; index < 4104; index++)
            {
                sink.Write((ushort)PageWords[index]);
            }

            int start = 4104;
            int left = PageWords.Count - start;
            // For example, 10000 words go out as 4104, then 4110, then 1786.
            while (true)
            {
                sink.WriteWord(60);
                if (left <= 4110)
                {
                    sink.Write((short)(left * 2));
                    for (int index = 0; index < left; index++)
                    {
                        sink.Write((ushort)PageWords[start + index]);
                    }
                    return;
                }

                sink.Write((short)8220);
                for (int index = 0; index < 4110; index++)
                {
                    sink.Write((ushort)PageWords[start + index]);
                }
                start += 4110;
                left = PageWords.Count - start;
            }
        }

        sink.Write(GetRecordType());
        sink.Write(GetLength());
        sink.Write((ushort)(PageWords.Count / 3));
        for (int index = 0; index < PageWords.Count; index++)
        {
            sink.Write((ushort)PageWords[index]);
        }
    }
}
