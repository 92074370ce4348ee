/*
 * Builds packet 0x204 from three 16-bit values. For a nonempty name it adds the name's character
 * count, a flag byte and the bytes from NameValidator2.bbjg.
 */
using System;
using System.Text;

class NamedMessagePacket : PacketBase
{
    internal NamedMessagePacket()
    {
        fye((short)0x204);
    }

    internal void BuildNamedPacket(ushort first, ushort second, ushort third, string name)
    {
        // An empty name gives fya the length 9 and leaves bytes 6 to 8 zero.
        if (name == "")
        {
            fya(9);
            fxw = new byte[(int)fxz()];
            Array.Copy(BitConverter.GetBytes(first), 0, fxw, 0, 2);
            Array.Copy(BitConverter.GetBytes(second), 0, fxw, 2, 2);
            Array.Copy(BitConverter.GetBytes(third), 0, fxw, 4, 2);
            return;
        }

        byte[] nameBytes = NameValidator2.bbjg(name);
        fya((short)(9 + nameBytes.Length));
        fxw = new byte[(int)fxz()];
        Array.Copy(BitConverter.GetBytes(first), 0, fxw, 0, 2);
        Array.Copy(BitConverter.GetBytes(second), 0, fxw, 2, 2);
        Array.Copy(BitConverter.GetBytes(third), 0, fxw, 4, 2);
        Array.Copy(BitConverter.GetBytes((UInt16)name.Length), 0, fxw, 6, 2);
        // Byte 8 becomes 1 when the encoded byte count differs from the character count, for
        // example 4 characters giving 8 bytes.
        if (name.Length != nameBytes.Length)
        {
            fxw[8] = 1;
        }
        Array.Copy(nameBytes, 0, fxw, 9, nameBytes.Length);
    }

    internal void BuildSimplePacket(ushort value)
    {
        // Only bytes 2 and 3 are overwritten, so fxw must already be allocated, for example by
        // BuildNamedPacket.
        Array.Copy(BitConverter.GetBytes(value), 0, fxw, 2, 2);
    }
}
