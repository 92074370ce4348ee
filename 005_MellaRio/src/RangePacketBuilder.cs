/// <summary>
/// Builds a byte packet in the inherited fxh field from one of two fixed templates, writing one or
/// two values into it as 16-bit numbers.
/// </summary>
internal class RangePacketBuilder : RecordBase {
    internal RangePacketBuilder()
    {
        fxp((short)2138);
    }

    internal void BuildRangePacket(int first, int second)
    {
        if (first != -1 && second != -1)
        {
            // The value passed to fxl matches the template length, 16 here and 12 below.
            fxl(16);
            fxh = new byte[] { 90, 8, 0, 0, 9, 0, 2, 0, 1, 0, 0, 0, 1, 0, 0, 0 };
            System.Array.Copy(System.BitConverter.GetBytes((ushort)first), 0, fxh, 10, 2);
            System.Array.Copy(System.BitConverter.GetBytes((ushort)second), 0, fxh, 14, 2);
            return;
        }
        int num;
        // If both arguments are -1, second is chosen, and (ushort)(-1) writes 65535 at offset 10.
        if (first == -1)
        {
            num = second;
        }
        else
        {
            num = first;
        }
        fxl(12);
        fxh = new byte[] { 90, 8, 0, 0, 9, 0, 1, 0, 1, 0, 5, 0 };
        System.Array.Copy(System.BitConverter.GetBytes((ushort)num), 0, fxh, 10, 2);
    }
}
