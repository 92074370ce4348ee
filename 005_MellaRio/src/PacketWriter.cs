using System.Collections;
using System.IO;
using System;

/// <summary>
/// Represents the drawing stored inside the OBJ record.
/// </summary>

internal partial class PacketWriter
{
    // The OBJ record.
    private BlockWriter2 objectRecord;
    // The Node record.
    private ExtraData extraData;
    // The shape.
    private ChunkStore store;
    // Reference to the shape collection for easy access.
    private ShapeCollection shapes;
    // The MSODrawing.
    private CacheEntry2 cache;

    /// <summary>
    /// Initializes an instance of the class.
    /// </summary>
    /// <param name="shapes"></param>
    /// <param name="store"></param>
    /// <param name="objId"></param>
    internal PacketWriter(ShapeCollection shapes, ChunkStore store, int objId)
    {
        this.store = store;
        this.shapes = shapes;
        objectRecord = new BlockWriter2(objId);
    }

    /// <summary>
    /// Initializes an instance of the class.
    /// </summary>
    /// <param name="shapes"></param>
    /// <param name="store"></param>
    /// <param name="id1"></param>
    /// <param name="id2"></param>
    internal PacketWriter(ShapeCollection shapes, ChunkStore store, int id1, int id2)
    {
        this.store = store;
        this.shapes = shapes;
        objectRecord = new BlockWriter2(id1, id2);
    }

    // Wraps shape.
    internal ChunkStore Store()
    {
        return store;
    }

    // Wraps the workbook.
    internal SheetContext3 SourceInfo()
    {
        return shapes.GetWorkbook();
    }

    // Synchronizes the object identifier with the MSODrawing record.
    internal int WriteTo(ChartShape shape, Stream stream)
    {
        // The object id must be synced before the drawing id is copied to the shape, which reads
        // it from the same writer.
        this.Writer().ObjectId(this.Store(), 1);
        shape.GetProperties().Settings().SetDrawingId(Writer().DrawingId());

        // With a null stream nothing is serialized and 0 is returned.
        if (stream != null)
            return store.Serialize(stream);

        return 0;
    }

    // Synchronizes the object identifier with the MSODrawing record.
    internal void WriteHeader(ChartShape shape)
    {
        this.Writer().ObjectId(this.Store(), 1);
        shape.GetProperties().Settings().SetDrawingId(Writer().DrawingId());
    }

    // Gets the object record.
    internal BlockWriter2 Writer()
    {
        return objectRecord;
    }

    // Gets the Node record.
    internal ExtraData Extras()
    {
        // Created lazily; ComputeLength counts it only once this has been called.
        if (extraData == null)
            extraData = new ExtraData();
        return extraData;
    }

    // Gets the total size of all shapes.
    internal uint ComputeSize()
    {
        // Starts from a fixed 48 bytes. Each shape with adjustments adds 90 per item: a
        // RangeEditor with span 3 adds 270.
        long fileSize = 48;

        foreach (object record in shapes)
        {
            ChartShape storeRecord = (ChartShape)record;

            if (storeRecord.HasAdjustments())
            {
                ElementKind4 recordId = storeRecord.Dock();

                if (recordId == ElementKind4.Composite)
                {
                    object content = ((ChildNode2)(object)storeRecord).Content();

                    if (content is RangeEditor)
                    {
                        fileSize += ((RangeEditor)content).SpanLength() * 90;
                    }
                    else if (content is FormatOptions)
                    {
                        FormatOptions dataSector = (FormatOptions)content;
                        fileSize += dataSector.Margins().Count() * 90;
                    }
                    else
                    {
                        fileSize += 90;
                    }
                }
                else
                {
                    fileSize += 90;
                }
            }
            else
            {
                fileSize += storeRecord.ComputeOffset();
            }
        }

        // The sum is kept as long and then truncated to uint, so totals above uint range wrap.
        return (uint)fileSize;
    }

    // Gets the total size of MsoDrawing
    internal int ComputeLength()
    {
        // The two 8s account for two 8-byte record headers on top of the object record length.
        int size = Writer().Length() + 8 + 8;
        if (extraData != null)
            size += extraData.Size();

        return size;
    }

    // Gets the MSDrawing
    internal CacheEntry2 Cache()
    {
        if (cache == null)
        {
            cache = new CacheEntry2();
        }

        return cache;
    }

    // Gets the MSDrawing value only.
    internal CacheEntry2 PeekCache()
    {
        return cache;
    }

    // Gets the CONTINUE size.
    internal int ComputeBlockCount()
    {
        int count = 0;
        ArrayList chart = store.Container().Children();
        foreach (ChildNode point in chart)
        {
            // Returns 1024 per position up to and including the matching child; with three
            // children before it the result is (3 + 1) * 1024 = 4096. Falls back to 1024 when no
            // child matches or the list is empty.
            if (point.Id == Writer().ObjectId())
            {
                return (count + 1) * 1024;
            }

            count++;
        }
        return 1024;
    }

    // Gets the drawing stream size.
    internal int ReadBlock()
    {
        return store.Serialize((int)Writer().ObjectId());
    }

    // Takes the stream information.
    internal int WriteBlock(byte[] buffer, int offset, int totalLength, int containerLength)
    {
        // Writes an 8-byte record header at offset: bytes 0-1 hold version/instance, bytes 2-3 the
        // record type, bytes 4-7 the length. Bytes left unset keep whatever the buffer already
        // held, so the caller must pass a zeroed buffer.
        buffer[offset] = 0xF; buffer[offset + 2] = 0x2; buffer[offset + 3] = 0xF0;
        Array.Copy(BitConverter.GetBytes(totalLength), 0, buffer, offset + 4, 4); offset += 8;

        ushort objInfo = 0;
        // The object id sits in the upper 12 bits of the version/instance word; ids above 4095 are
        // cut off when cast to ushort.
        objInfo |= (ushort)(((int)Writer().ObjectId() << 4));
        Array.Copy(BitConverter.GetBytes(objInfo), 0, buffer, offset, 2);
        buffer[offset + 2] = 0x8; buffer[offset + 3] = 0xF0; buffer[offset + 4] = 0x8; offset += 8;
        // Flags and drawing id fill the 8-byte body of the preceding record, so offset advances by
        // 8 after both.
        Array.Copy(BitConverter.GetBytes((int)Writer().Flags()), 0, buffer, offset, 4);
        Array.Copy(BitConverter.GetBytes((int)Writer().DrawingId()), 0, buffer, offset + 4, 4); offset += 8;
        buffer[offset] = 0xF; buffer[offset + 2] = 0x3; buffer[offset + 3] = 0xF0;
        Array.Copy(BitConverter.GetBytes(containerLength), 0, buffer, offset + 4, 4); offset += 8;
        buffer[offset] = 0xF; buffer[offset + 2] = 0x4; buffer[offset + 3] = 0xF0; buffer[offset + 4] = 0x28; offset += 8;
        // offset moves 24 here, not 8: the 8-byte header plus its 16-byte body (length 0x10),
        // which this method leaves unwritten.
        buffer[offset] = 1; buffer[offset + 2] = 0x9; buffer[offset + 3] = 0xF0; buffer[offset + 4] = 0x10; offset += 24;
        buffer[offset] = 2; buffer[offset + 2] = 0xA; buffer[offset + 3] = 0xF0; buffer[offset + 4] = 0x8; offset += 8;

        // The block count value is written as the body of the last record, followed by the byte
        // 0x5. The returned offset is the first byte after the fixed header area.
        Array.Copy(BitConverter.GetBytes(ComputeBlockCount()), 0, buffer, offset, 4); buffer[offset + 4] = 0x5; offset += 8;
        return offset;
    }
}
