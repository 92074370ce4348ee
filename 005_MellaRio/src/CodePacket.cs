/*
 * Builds a packet tagged 4157 whose two-byte body holds the code cut to 16 bits, in BitConverter
 * byte order.
 */
using System;
using System.Text;
using MellaRio;

internal class CodePacket : PacketBase
{
    public CodePacket(int code) : base()
    {
        foq((short)4157);
        fom(2);
        foi = new byte[2];
        Array.Copy(BitConverter.GetBytes((ushort)code), 0, foi, 0, 2);
    }
}
