/*
 * Writer for text chunks: it rounds numbers to whole values, returns character arrays unchanged,
 * and feeds a character range to uqy piece by piece before calling apgg on the sink.
 */
using System;

internal class TextChunkWriter : ChunkWriterBase
{
    internal TextChunkWriter(FormatContext context, string name)
        : base(context, name)
    {
    }

    protected override double __n5feceb66ffc86f38d952786c(double value)
    {
        // Default Math.Round rounds halves to even, so 2.5 gives 2 and 3.5 gives 4.
        return Math.Round(value);
    }

    protected override char[] __n5feceb66ffc86f38d952786c(char[] chars, int[] indices, int[] counts)
    {
        return chars;
    }

    protected override void __n5feceb66ffc86f38d952786c(char[] chars, int start, int end, ChunkSink sink)
    {
        ChunkLog.yvj(-1);

        // uqy must return a later index each pass or this loop never ends; an empty range goes
        // straight to apgg.
        while (start < end)
        {
            start = uqy(chars, start, end, sink);
        }

        sink.apgg(false, 0);
    }
}
