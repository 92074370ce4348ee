/// <summary>
/// Builds a 10-byte record from a LayoutState. Bottom, top, primary width and current height go in
/// as 16-bit values at bytes 0, 2, 4 and 6, the mode byte goes at 8, and byte 9 is left zero. Both
/// writers produce the same bytes.
/// </summary>
internal class StatusPacket:RecordBase
{
    internal StatusPacket()
    {
        SetCode(65);
    }

    internal void WriteStatusRecord(LayoutState state)
    {
        SetLength(10);
        Data=new byte[10];
        // Each value is truncated to 16 bits, so 70000 is stored as 4464 and -1 as 65535.
        byte[] value=System.BitConverter.GetBytes((ushort)state.Bottom());
        System.Buffer.BlockCopy(value, 0, Data, 0, 2);
        byte[] value2=System.BitConverter.GetBytes((ushort)state.Top());
        System.Buffer.BlockCopy(value2, 0, Data, 2, 2);
        byte[] value3=System.BitConverter.GetBytes((ushort)state.PrimaryWidth());
        System.Buffer.BlockCopy(value3, 0, Data, 4, 2);
        byte[] value4=System.BitConverter.GetBytes((ushort)state.CurrentHeight());
        System.Buffer.BlockCopy(value4, 0, Data, 6, 2);
        Data[8]=state.Mode();
    }

    /// <summary>
    /// Writes exactly what WriteStatusRecord writes, so any layout change must be made in both.
    /// </summary>
    internal void WriteStatusRecordCopy(LayoutState state)
    {
        SetLength(10);
        Data=new byte[10];
        byte[] value=System.BitConverter.GetBytes((ushort)state.Bottom());
        System.Buffer.BlockCopy(value, 0, Data, 0, 2);
        byte[] value2=System.BitConverter.GetBytes((ushort)state.Top());
        System.Buffer.BlockCopy(value2, 0, Data, 2, 2);
        byte[] value3=System.BitConverter.GetBytes((ushort)state.PrimaryWidth());
        System.Buffer.BlockCopy(value3, 0, Data, 4, 2);
        byte[] value4=System.BitConverter.GetBytes((ushort)state.CurrentHeight());
        System.Buffer.BlockCopy(value4, 0, Data, 6, 2);
        Data[8]=state.Mode();
    }
}
