/// <summary>
/// Holds a window size and an acknowledgement number under type code 523 and writes them through a
/// RecordWriter6. The ack is stored plus one, so a stored 0 reads as ushort.MaxValue: setting 65535
/// stores 0, and setting 7 stores 8. Serialize first adds four bytes per DataLength unit to the
/// recorded length, starting from 16. It then writes fyd(), the length, reserved, the window size,
/// the stored ack, reserved again, and finally a zero-filled block of DataLength×4 bytes.
/// </summary>
internal class WindowPacket : PacketBase
{
    private int reserved;

    private int windowSize;

    private int ackNumber;

    private int dataLength;

    internal ushort WindowSize()
    {
        return (ushort)windowSize;
    }

    internal void AckNumber(ushort A_0)
    {
        ackNumber = A_0 != ushort.MaxValue ? A_0 + 1 : 0;
    }

    internal ushort AckNumber()
    {
        if (ackNumber != 0)
        {
            return (ushort)(ackNumber - 1);
        }
        return ushort.MaxValue;
    }

    internal void WindowSize(ushort A_0)
    {
        windowSize = A_0;
    }

    internal int DataLength()
    {
        return dataLength;
    }

    internal void DataLength(int A_0)
    {
        dataLength = A_0;
    }

    internal WindowPacket(Connection A_0)
    {
        reserved = 0;
        fye((short)523);
        windowSize = 0;
        ackNumber = 0;
        fxv = A_0;
        fya(16);
    }

    internal override void Serialize(RecordWriter6 A_0)
    {
        fya((short)(fxz() + dataLength * 4));
        A_0.abqh(fyd());
        A_0.abqh(fxz());
        A_0.abqh(reserved);
        A_0.abqh(windowSize);
        A_0.abqh(ackNumber);
        A_0.abqh(reserved);
        if (DataLength() != 0)
        {
            fxw = new byte[dataLength * 4];
            A_0.abqh(fxw);
        }
    }
}
