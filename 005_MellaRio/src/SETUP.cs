/// <summary>
/// Builds a 34-byte body whose bytes 2 to 33 form a 256-bit mask, all set at first; ClearBit
/// subtracts a page's bit, so page 10 clears bit 2 of byte 3.
/// </summary>
internal class SETUP : PacketBase
{
    internal SETUP()
    {
        base.SetType(0xAB); // Record identifier
        base.SetDataLen(34); // Record data length
        _data = new byte[34];

        _data[0] = 0x20;
        _data[1] = 0x00;
        for(int i = 2; i < 34; i++)
        {
            _data[i] = 0xFF;
        }
    }

    internal void ClearBit(byte byPageNumber)
    {
        byte row = (byte)(byPageNumber / 8);
        byte column = (byte)(byPageNumber % 8);
        byte value = (byte)(1 << column);
        _data[2 + row] = (byte)(_data[2 + row] - value);
    }
}
