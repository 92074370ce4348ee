/*
 * Packs one name entry: id, kind, optional flag, index, character count, byte 10 set to 1, then
 * UTF-16 text.
 */
using System;

internal class NamedRecord : PacketBase
{
    internal NamedRecord()
    {
        fye(28);
    }

    internal void WriteNamedEntry(ushort recordId, byte kind, ushort index, bool hasFlag, string name)
    {
        byte[] buffer = System.Text.Encoding.Unicode.GetBytes(name);
        // Size is 12 plus the text bytes while the text starts at 11, so the last byte stays zero;
        // "AB" gives 16 bytes.
        fya((short)(12 + buffer.Length));
        fxw = new byte[fxz()];
        Array.Copy(BitConverter.GetBytes(recordId), 0, fxw, 0, 2);
        fxw[2] = kind;
        if (hasFlag)
        {
            fxw[4] = 2;
        }

        Array.Copy(BitConverter.GetBytes(index), 0, fxw, 6, 2);
        Array.Copy(BitConverter.GetBytes((ushort)name.Length), 0, fxw, 8, 2);
        fxw[10] = 1;
        Array.Copy(buffer, 0, fxw, 11, buffer.Length);
    }
}
