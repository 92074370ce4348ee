/// <summary>
/// Wraps a BinaryDataReader with typed reads, a big-endian packer that turns fixed-width byte
/// groups into ints, and a factory for ReaderScope objects bound to this instance.
/// </summary>
internal class ValueReader
{
    private readonly BinaryDataReader reader;

    internal ValueReader( BinaryDataReader reader )
    {
        this.reader = reader;
    }

    internal short ReadShort()
    {
        return reader.ReadShort();
    }

    internal ushort ReadUShort()
    {
        return reader.ReadUInt16();
    }

    internal short ReadSignedShort()
    {
        short result = reader.ReadShort();
        return result;
    }

    internal int[] ReadBitColumns( short width, int count )
    {
        int[] array = new int[count];
        // Each group of width bytes is packed most significant byte first, so width 2 over bytes
        // 0x01 0x02 gives 0x0102 (258). A width of 0 reads nothing and leaves every entry zero.
        byte[] bytes = reader.ReadBytes( width * count );
        for( int i = 0; i < count; i++ )
        {
            for( int j = 0; j < width; j++ )
            {
                array[i] |= bytes[i * width + j];
                if( width - j - 1 > 0 )
                {
                    array[i] <<= 8;
                }
            }
        }
        return array;
    }

    internal BinaryDataReader Reader()
    {
        return reader;
    }

    internal ReaderScope CreateScope()
    {
        ReaderScope result = new ReaderScope( this );
        return result;
    }
}
