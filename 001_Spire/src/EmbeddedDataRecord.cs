/*
 * Reads and writes a record body in one of two shapes, chosen by the head's extended-kind flag.
 * With the flag set, the body is a byte block of the head's size, wrapped in a ContainerNode of
 * type 15. Without it, the body is a single 32-bit integer. Reading, writing and GetRecordLen all
 * branch on the same flag, so it must stay unchanged between load and save.
 */
using System.IO;

internal class EmbeddedDataRecord : RecordBase2
{
    private int size;
    private ContainerNode payload;

    public EmbeddedDataRecord()
    {
    }

    protected override void ReadRecordContent(BinaryReader reader)
    {
        if (GetHead().HasExtendedKind)
        {
            int length = GetHead().Size;
            // A negative size, or one running past the stream's end, raises InvalidDataException
            // before any bytes are read or allocated.
            if (length < 0 || length > reader.BaseStream.Length - reader.BaseStream.Position)
            {
                throw new InvalidDataException();
            }
            byte[] bytes = reader.ReadBytes(length);
            // The node gets the head's own size, so the byte count read and the node's length
            // agree.
            this.payload = new ContainerNode(GetHead().Source, 4080, 0, GetHead().Size, bytes);
            this.payload.SetType((short)15);
        }
        else
        {
            this.size = reader.ReadInt32();
        }
    }

    protected override void WriteRecordContent(BinaryWriter writer)
    {
        if (GetHead().HasExtendedKind)
        {
            byte[] bytes = new byte[this.payload.GetRecordLen()];
            this.payload.WriteRecordContent(0, bytes);
            writer.Write(bytes);
        }
        else
        {
            writer.Write(this.size);
        }
    }

    internal override int GetRecordLen()
    {
        if (GetHead().HasExtendedKind)
        {
            return 8 + this.payload.GetRecordLen();
        }
        return 12;
    }

    internal int Size
    {
        get { return size; }
        set { size = value; }
    }

    internal ContainerNode Payload
    {
        get { return payload; }
    }
}
