/// <summary>
/// Builds a 34-byte record with code 171. Byte 0 is 0x20, then 32 bytes hold one bit per column,
/// all set. ShowColumn clears one bit; for example, column 10 subtracts 0x04 from byte 3.
/// </summary>
internal class HiddenColumnsRecord : PacketBase
{
    internal HiddenColumnsRecord()
    {
        SetCode((short)171);
        SetLength(0x22);

        Data = new byte[0x22];

        Data[0] = 0x20;
        Data[1] = 0x00;

        for (int i = 2; i < 34; i++)
            Data[i] = 0xFF;
    }

    internal void ShowColumn(byte column)
    {
        byte num2 = (byte)(column / 8);
        byte num3 = (byte)(column % 8);
        byte num4 = (byte)((int)1 << num3);
        Data[2 + num2] = (byte)((int)Data[2 + num2] - (int)num4);
    }
}
