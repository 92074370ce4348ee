/*
 * Reads and writes a binary record, created with 0xf007 and 2, that carries a BinaryHeader and may
 * also carry an embedded ImageRecord2. On load, the header is read first; when this.bxg().krg() is
 * above 36, the record is marked linked and the image is read inline. ReadLinkedPart reads the
 * image from Header.Offset instead. On save, the header is written, and for linked records the
 * image follows. The header is then rewritten in place with the Width that bxf returned.
 */
using System;
using System.IO;

#pragma warning disable CS1591

internal partial class AnimatedPart : RecordBase2
{
    internal AnimatedPart() : base(0xf007, 2)
    {
        this.uiy = new BinaryHeader();
    }

    internal override void __n5feceb66ffc86f38d952786c(object visitorObject)
    {
        AnimatedPart.Visitor visitor = visitorObject as AnimatedPart.Visitor;
        if (visitor != null)
        {
            visitor.__n5feceb66ffc86f38d952786c(this);
        }
    }

    internal void ReadLinkedPart(BinaryReader reader)
    {
        long position;

        position = reader.BaseStream.Position;
        // Header.Offset is an absolute stream position. The saved position is restored afterwards
        // so the caller keeps reading where it left off.
        reader.BaseStream.Seek((long)this.uiy.Offset, SeekOrigin.Begin);
        this.uiz = (ElementFactory.ReadElement(this.bxg().kqx, reader) as ImageRecord2);
        reader.BaseStream.Seek(position, SeekOrigin.Begin);
    }

    internal void WriteLinkedPart(BinaryWriter writer)
    {
        // Offset takes the position from before bxf runs, so ReadLinkedPart can later seek back to
        // it.
        this.uiy.Offset = (int)writer.BaseStream.Position;
        this.uiy.Width = this.uiz.bxf(writer);
    }

    internal BinaryHeader Header
    {
        get
        {
            return this.uiy;
        }
    }

    internal bool IsLinked
    {
        get
        {
            return this.uja;
        }
        set
        {
            this.uja = value;
        }
    }

    internal ImageRecord2 Target
    {
        get
        {
            return this.uiz;
        }
        set
        {
            this.uiz = value;
        }
    }

    protected override void __n5feceb66ffc86f38d952786c(BinaryReader reader)
    {
        this.uiy.Read(reader);
        if (this.bxg().krg() > 36)
        {
            this.uja = true;
            this.uiz = (ElementFactory.ReadElement(this.bxg().kqx, reader) as ImageRecord2);
        }
    }

    protected override void __n5feceb66ffc86f38d952786c(BinaryWriter writer)
    {
        // The header position is kept because Width is known only after the image is written, so a
        // linked header is written twice.
        int headerPosition = Convert.ToInt32(writer.BaseStream.Position);
        this.uiy.Write(writer);
        if (!this.uja)
        {
            return;
        }
        this.uiy.Width = this.uiz.bxf(writer);
        int endPosition = Convert.ToInt32(writer.BaseStream.Position);
        writer.BaseStream.Seek((long)headerPosition, SeekOrigin.Begin);
        this.uiy.Write(writer);
        // Returning to the end leaves the writer after the image for whatever is written next.
        writer.BaseStream.Seek((long)endPosition, SeekOrigin.Begin);
    }

    internal override int __nef2d127de37b942baad06145()
    {
        // For example, a header size of 16 gives 24, plus the image size when linked.
        int size = 8 + this.uiy.ComputeSize();
        if (this.uja)
        {
            size += this.uiz.__nef2d127de37b942baad06145();
        }
        return size;
    }
}

#pragma warning restore CS1591
