/*
 * Builds variable-length records of type 2212 into foi. Both builders share a header with fixed
 * bytes and the entry type at offset 12. BuildAddressedPacket then writes the address, the payload
 * length and the payload from offset 24, while BuildPacket writes the payload directly from offset
 * 16.
 */
using System;

internal class ClientPacket : PacketBase
{
    internal ClientPacket()
    {
        foq(2212);
    }

    internal void BuildAddressedPacket(int entryType, uint address, byte[] payload)
    {
        // The total is the 24 header bytes plus the payload, so a 10-byte payload gives 34 bytes.
        fom((short)((uint)(24 + payload.Length) & 0xFFFFu));
        foi = new byte[fol()];
        foi[0] = 164;
        foi[1] = 8;
        Array.Copy(BitConverter.GetBytes((short)entryType), 0, foi, 12, 2);
        foi[14] = 129;
        foi[15] = 1;
        Array.Copy(BitConverter.GetBytes(address), 0, foi, 16, 4);
        Array.Copy(BitConverter.GetBytes(payload.Length), 0, foi, 20, 4);
        Array.Copy(payload, 0, foi, 24, payload.Length);
    }

    internal void BuildPacket(int entryType, byte[] payload)
    {
        // Without the address and length fields the header is 16 bytes, so a 10-byte payload gives
        // 26 bytes.
        fom((short)((uint)(16 + payload.Length) & 0xFFFFu));
        foi = new byte[fol()];
        foi[0] = 164;
        foi[1] = 8;
        Array.Copy(BitConverter.GetBytes((short)entryType), 0, foi, 12, 2);
        foi[14] = 129;
        foi[15] = 1;
        Array.Copy(payload, 0, foi, 16, payload.Length);
    }
}
