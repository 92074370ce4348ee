/*
 * Builds a record of kind 0xC6 from a DrawingKey, with numeric fields followed by a string. The
 * buffer is sized to 21 bytes plus the text before any field is written.
 */
using System;
using System.Text;

internal class StringRecord2 : PacketBase
{
    internal StringRecord2(DrawingKey _data)
    {
        fwl((short)0xC6);
        int offset = 0;
        
        bool isDde = AddressValidator.azzj(_data.alai);

        int variableSize = 21;

        // Example: a three-character text gives 21 + 6 = 27 bytes when azzj returns false, and 24
        // when it returns true.
        if (isDde)
            variableSize += _data.alai.Length;
        else
            variableSize += _data.alai.Length * 2;
        
        int recordSize = variableSize;
        
        fwh((short)recordSize);

        fwd = new byte[fwg()];

        // Layout: bytes 0–3 akzw, 4–5 alad (1 when alad is 0), 6–7 akzx, 8–9 alak, 10–11 akzu,
        // 12–13 alab.Count, 14–15 the constant 1, 16–17 akzp, 18–19 the text length, then the text
        // from byte 20.
        System.Array.Copy(BitConverter.GetBytes(_data.akzw), 0, fwd, offset, 4);

        if (_data.alad != 0)
            System.Array.Copy(BitConverter.GetBytes((ushort)_data.alad), 0, fwd, offset + 4, 2);
        else
            System.Array.Copy(BitConverter.GetBytes((ushort)1), 0, fwd, offset + 4, 2);
        System.Array.Copy(BitConverter.GetBytes(_data.akzx), 0, fwd, offset + 6, 2);
        offset += 8;
        System.Array.Copy(BitConverter.GetBytes((ushort)_data.alak), 0, fwd, offset, 2);
        System.Array.Copy(BitConverter.GetBytes((ushort)_data.akzu), 0, fwd, offset + 2, 2);

        // When alab is null these two bytes stay zero, because a new byte array starts zeroed.
        if (_data.alab != null)
            System.Array.Copy(BitConverter.GetBytes((ushort)_data.alab.Count), 0, fwd, offset + 4, 2);

        System.Array.Copy(BitConverter.GetBytes((ushort)1), 0, fwd, offset + 6, 2);
        offset += 8;

        System.Array.Copy(BitConverter.GetBytes((ushort)(byte)_data.akzp), 0, fwd, offset, 2);
        offset += 2;

        string text = _data.alai;
        System.Array.Copy(BitConverter.GetBytes((short)text.Length), 0, fwd, offset, 2);
        offset += 2;

        offset += StringEncoder.akcr(fwd, offset, text);
    }
}
