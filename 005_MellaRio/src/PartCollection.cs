/*
 * Holds a list of PartEntry2 entries and a label, and round-trips them through a stream in this
 * order: a 4-byte size, an entry count, each entry, then the label. Save fills in the size after
 * the rest is written, and the stream constructor reads past it.
 */
using System;
using System.IO;
using System.Collections.Generic;

internal class PartCollection
{
    private List<PartEntry2> items = new List<PartEntry2>();
    public List<PartEntry2> Items()
    {
        return this.items;
    }

    private string label;
    public string Label()
    {
        return this.label;
    }
    public void Label(string value)
    {
        this.label = value;
    }

    public PartCollection()
    {
    }

    public PartCollection(Stream stream)
    {
        byte[] bufInt32 = new byte[4];
        // This first int is the size that Save writes back; it is read only to step past it and is
        // not checked.
        BinaryStreamWriter.awlr(stream, bufInt32);
        int r = BinaryStreamWriter.awlr(stream, bufInt32);
        for (int i = 0; i < r; i++)
        {
            PartEntry2 entry = new PartEntry2(stream);
            this.items.Add(entry);
        }
        this.label = BinaryStreamWriter.awls(stream);
    }

    public void Save(Stream stream)
    {
        if (stream == null)
            throw new ArgumentNullException("stream");

        long startPosition = stream.Position;

        // Skip the size slot for now; it is filled in at the end, so the stream must support
        // seeking.
        stream.Position += 4;

        int count = this.items.Count;
        BinaryStreamWriter.awlr(stream, count);

        for (int i = 0; i < count; i++)
        {
            PartEntry2 entry = this.items[i];
            entry.anrf(stream);
        }

        BinaryStreamWriter.awls(stream, this.label);

        long curPosition = stream.Position;
        stream.Position = startPosition;
        // The size is counted from the start of the slot, so it includes its own 4 bytes; e.g. a
        // slot at 100 with writing ending at 160 stores 60.
        BinaryStreamWriter.awlr(stream, (int)(curPosition - startPosition));
        stream.Position = curPosition;
    }
}
