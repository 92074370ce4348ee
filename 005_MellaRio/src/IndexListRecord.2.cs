internal partial class IndexListRecord : PacketBase
{
    internal IndexListRecord()
    {
        SetRecordType((short)4118);
        SetLength(10);
    }

    /// <summary>
    /// Builds a count byte and two bytes per index; count 3 gives length 8, with 3 at offset 0 and
    /// 1, 2, 3 at offsets 2, 4, 6.
    /// </summary>
    internal void FillIndexes(int count)
    {
        SetLength((short)(count * 2 + 2));
        data = new byte[(int)GetLength()];
        data[0] = (byte)count;

        for (int index = 1; index <= count; index++)
        {
            data[index * 2] = (byte)index;
        }
    }
}
