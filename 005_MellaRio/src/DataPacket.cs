/*
 * Fills a packet created with code 60 from raw bytes, text, a row and column pair, or a list of
 * entries; each setter replaces the buffer fxw and passes a length to fya.
 */
using System;
using System.Collections;
using System.Text;
class DataPacket : PacketBase
{
    internal DataPacket()
    {
        this.fye(60);
    }

    internal void SetPayload(byte[] _data, int _offset, int _size)
    {
        fya((short)_size);
        fxw = new byte[_size];
        System.Array.Copy(_data, _offset, fxw, 0, _size);
    }

    /// <summary>
    /// Text whose UTF-16 high bytes are all zero is stored at one byte per character with flag byte
    /// 0; otherwise it stays UTF-16 with flag 1.
    /// </summary>
    internal void SetUnicodeText(string text, RecordWriter6 writer)
    {
        bool compressible = true;
        byte[] bytes = Encoding.Unicode.GetBytes(text);
        for (int j = 0; j < bytes.Length / 2; j++)
        {
            if (bytes[2 * j + 1] != 0)
            {
                compressible = false;
                break;
            }
        }

        if (compressible)
        {
            byte[] compressed = new byte[text.Length];
            for (int k = 0; k < text.Length; k++)
            {
                compressed[k] = bytes[2 * k];
            }

            bytes = compressed;
        }

        int offset = 0;
        int remaining = bytes.Length - offset;
        // While the data plus its flag byte exceed 8224, a full chunk is sent through writer.qvab;
        // the UTF-16 limit of 8223 leaves 8222 data bytes, an even count that never splits a
        // character. For example, 10000 compressed bytes send one 8224-byte chunk carrying 8223
        // bytes, leaving 1777.
        while (remaining + 1 > 8224)
        {
            if (compressible)
            {
                fya(8224);
                fxw = new byte[fxz()];
                fxw[0] = 0;
            }
            else
            {
                fya(8223);
                fxw = new byte[fxz()];
                fxw[0] = 1;
            }

            System.Array.Copy(bytes, offset, fxw, 1, fxz() - 1);
            offset += fxz() - 1;
            writer.qvab(this);
            remaining = bytes.Length - offset;
        }

        // The last chunk, 1778 bytes in that example, stays in this packet rather than going to
        // the writer, so the caller still has to write it.
        fya((short)(remaining + 1));
        fxw = new byte[fxz()];
        fxw[0] = (byte)(compressible ? 0 : 1);
        System.Array.Copy(bytes, offset, fxw, 1, fxz() - 1);
    }

    /// <summary>
    /// Other bytes of the 16-byte buffer stay zero.
    /// </summary>
    internal void SetIdentifiers(ushort _row, ushort _col)
    {
        this.fya(16);
        this.fxw = new byte[16];
        System.BitConverter.GetBytes(_row).CopyTo(this.fxw, 2);
        System.BitConverter.GetBytes(_col).CopyTo(this.fxw, 8);
        System.BitConverter.GetBytes(_row).CopyTo(this.fxw, 10);
    }

    /// <summary>
    /// Each entry takes eight bytes, with anaw and anax as 16-bit values in the first four and the
    /// rest zero; an empty list gives a zero-length buffer.
    /// </summary>
    internal void SetEntries(ArrayList _merged_col_range)
    {
        fya((short)(_merged_col_range.Count * 8));
        fxw = new byte[fxz()];
        int position = 0;
        foreach (EntryRecord entry in _merged_col_range)
        {
            System.Array.Copy(System.BitConverter.GetBytes((ushort)entry.anaw), 0, fxw, position, 2);
            System.Array.Copy(System.BitConverter.GetBytes((ushort)entry.anax), 0, fxw, position + 2, 2);
            position += 8;
        }
    }
}
