/*
 * Builds a buffer with the 16-bit value at bytes 2–3, and sets byte 12 to 1 when the packet is not
 * enabled.
 */
using System;
using System.Text;

internal class ControlPacket : BiffRecord3
{

    internal ControlPacket(ushort value, bool enabled)
        : base()
    {
        fwg(0x88C);
        fwc(0x10);
        buffer = new byte[fwb()];
        // 140 and 8 are 0x88C in little-endian order, the same number passed to fwg.
        buffer[0] = 140;
        buffer[1] = 8;
        System.Array.Copy(System.BitConverter.GetBytes(value), 0, buffer, 2, 2);
        if (!enabled)
        {
            buffer[12] = 1;
        }
    }
}
