/*
 * Encodes a string cell as a 20-byte header of flags and value count, then its text in UTF-16.
 */
using System;
using System.Text;

class StringRecordWriter : PacketBase
{
    internal StringRecordWriter(StringCellSource source)
    {
        SetRecordType((short)0x88f);
        // Twenty header bytes plus two per character; text "abc" gives 26.
        SetLength(20);
        if (source.GetText() != null)
            SetLength((short)(GetLength() + (short)(source.GetText().Length * 2)));
        Data = new byte[GetLength()];
        Data[0] = 0x8f;
        Data[1] = 8;
        byte bits = 0;
        if (source.HasPrimaryFlag())
        {
            bits |= 2;
        }
        if (source.HasSecondaryFlag())
        {
            bits |= 4;
        }
        // Value 2 marks the primary flag and 4 the secondary.
        Data[12] = bits;
        ItemCollection2 values = source.GetValues();
        Array.Copy(BitConverter.GetBytes(values.Count), 0, Data, 14, 4);
        int length = 20;
        if (source.GetText() != null)
        {
            // Two length bytes at 18 end just before the text at 20.
            Array.Copy(BitConverter.GetBytes(source.GetText().Length), 0, Data, 18, 2);
            byte[] category = Encoding.Unicode.GetBytes(source.GetText());
            Array.Copy(category, 0, Data, length, category.Length);
        }
    }
}
