/*
 * Builds a body of 12 bytes plus the UTF-16 author: row at 0–1, column at 2, visibility bit at
 * byte 4, object id at 6–7, character count at 8–9, marker 1 at byte 10 and the author text from
 * byte 11.
 */
using System;
using System.Text;

internal class StringRecord3 : PacketBase
{
    internal StringRecord3()
    {
        SetRecordType((short)0x1C);
    }

    internal void WriteRecord(ushort row, byte column, ushort objectId, bool isVisible, string author)
    {
        byte[] authorBytes = Encoding.Unicode.GetBytes(author);
        SetLength((short)(12 + authorBytes.Length));
        _data = new byte[GetLength()];
        Array.Copy(BitConverter.GetBytes(row), 0, _data, 0, 2);
        _data[2] = column;

        if (isVisible)
        {
            _data[4] = 2;
        }

        Array.Copy(BitConverter.GetBytes(objectId), 0, _data, 6, 2);
        Array.Copy(BitConverter.GetBytes((ushort)author.Length), 0, _data, 8, 2);
        _data[10] = 1;
        Array.Copy(authorBytes, 0, _data, 11, authorBytes.Length);
    }
}
