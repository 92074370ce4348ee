/*
 * Reads and writes a fixed-layout picture header of 28 or 32 bytes. Flags sit at offset 0, width,
 * height and two offsets are 32-bit values at 8 to 20, a 16-bit image format is at 24, and an
 * optional 32-bit data size is at 28. ReadFrom fills the fields from a buffer and WriteTo lays
 * them back out. The DataSize setter keeps headerSize in step, so reading and writing agree on the
 * length.
 */
using Spire.Presentation.Collections;

internal class PictureHeaderRecord : RecordBase
{
    internal const int TypeCode = 4085;

    private int width;

    private int height;

    private int xOffset;

    private int yOffset;

    private PictureFormat imageFormat;

    private int dataSize;

    /// <summary>
    /// The defaults fit a header without a data size; the DataSize setter switches this between 28
    /// and 32.
    /// </summary>
    private int headerSize = 28;

    private uint flags = 256u;

    internal PictureHeaderRecord()
    {
        recordType = 4085;
    }

    internal PictureHeaderRecord(object A_0, int A_1, int A_2, int A_3, byte[] A_4)
        : base(A_0, A_1, A_2, A_3, A_4)
    {
    }

    protected override void ReadFrom(byte[] A_0, int A_1, int A_2)
    {
        // The DataSize assignments below overwrite this value. A 32-byte header whose stored size
        // is 0 therefore ends up with headerSize 28 and is written back as 28 bytes.
        headerSize = A_2;
        flags = (uint)BinaryHelper.ReadInt32(A_0, A_1);
        width = BinaryHelper.ReadInt32(A_0, A_1 + 8);
        height = BinaryHelper.ReadInt32(A_0, A_1 + 12);
        xOffset = BinaryHelper.ReadInt32(A_0, A_1 + 16);
        yOffset = BinaryHelper.ReadInt32(A_0, A_1 + 20);
        imageFormat = (PictureFormat)BinaryHelper.ReadInt16(A_0, A_1 + 24);
        if (A_2 == 28)
        {
            DataSize = 0;
            return;
        }
        if (A_2 == 32)
        {
            DataSize = BinaryHelper.ReadInt32(A_0, A_1 + 28);
            return;
        }
        // Any length other than 28 or 32 is rejected as corrupt.
        throw new CorruptFileException(TextLineFormatCollection.GetText("", 14));
    }

    internal override int WriteTo(int A_0, byte[] A_1)
    {
        BinaryHelper.WriteInt32(A_1, A_0, (int)flags);
        // Bytes 4 to 7 and 26 to 27 are not kept when reading; writing always puts these fixed
        // values there.
        BinaryHelper.WriteInt32(A_1, 4 + A_0, 50335164);
        BinaryHelper.WriteInt32(A_1, 8 + A_0, width);
        BinaryHelper.WriteInt32(A_1, 12 + A_0, height);
        BinaryHelper.WriteInt32(A_1, 16 + A_0, xOffset);
        BinaryHelper.WriteInt32(A_1, 20 + A_0, yOffset);
        BinaryHelper.WriteInt16(A_1, 24 + A_0, (short)imageFormat);
        BinaryHelper.WriteInt16(A_1, 26 + A_0, (short)18);
        // The buffer needs room for GetHeaderSize bytes starting at A_0. The returned count lets
        // the caller move past the header.
        if (dataSize != 0)
        {
            BinaryHelper.WriteInt32(A_1, 28 + A_0, dataSize);
        }
        return GetHeaderSize();
    }

    internal override int GetHeaderSize()
    {
        return headerSize;
    }

    internal override int GetTypeCode()
    {
        return 4085;
    }

    internal uint Flags
    {
        get
        {
            return flags;
        }
        set
        {
            flags = value;
        }
    }

    internal int Width
    {
        get
        {
            return width;
        }
        set
        {
            width = value;
        }
    }

    internal int Height
    {
        get
        {
            return height;
        }
        set
        {
            height = value;
        }
    }

    internal int XOffset
    {
        get
        {
            return xOffset;
        }
        set
        {
            xOffset = value;
        }
    }

    internal int YOffset
    {
        get
        {
            return yOffset;
        }
        set
        {
            yOffset = value;
        }
    }

    internal PictureFormat ImageFormat
    {
        get
        {
            return imageFormat;
        }
        set
        {
            imageFormat = value;
        }
    }

    public int DataSize
    {
        get
        {
            return dataSize;
        }
        set
        {
            if (value == 0)
            {
                headerSize = 28;
            }
            else
            {
                headerSize = 32;
            }
            dataSize = value;
        }
    }
}
