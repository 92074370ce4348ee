/*
 * Fills the inherited size and data fields of a record whose type is set to 0x3c, ready for
 * Serialize. Each Write method replaces the previous payload rather than appending to it.
 * WriteEncodedString is the only method that calls Serialize itself: it sends full-length chunks
 * to the sink and leaves the final chunk in data for the caller to serialize.
 */
using System;
using System.Collections;
using System.Text;

class RecordWriter3 : PacketBase
{
    internal RecordWriter3()
    {
        type = (short)0x3c;
    }

    internal void WriteSegment(byte[] aBuffer, int aIndex, int aLength)
    {
        size = (short)aLength;
        data = new byte[aLength];

        Array.Copy(aBuffer, aIndex, data, 0, aLength);
    }

    internal void WriteEncodedString(String aString, ByteSink aInterner)
    {
        byte[] sUnicodeData = Encoding.Unicode.GetBytes(aString);

        // compressed when every character fits in a single byte
        bool bCompressed = true;

        // Encoding.Unicode is little-endian UTF-16, so each odd byte is a character's high byte.
        for (int c = 0; c < sUnicodeData.Length / 2; c++)
        {
            if (sUnicodeData[2 * c + 1] != 0)
            {
                bCompressed = false;
                break;
            }
        }

        if (bCompressed)
        {
            // aString.Length equals the UTF-16 code unit count, so i * 2 stays inside
            // sUnicodeData.
            byte[] sCompressedData = new byte[aString.Length];

            for (int i = 0; i < sCompressedData.Length; i++)
            {
                sCompressedData[i] = sUnicodeData[i * 2];
            }

            sUnicodeData = sCompressedData;
        }

        int UnicodeOffset = 0;
        int remainingBytes;

        // 8224 (0x2020) is the maximum record length
        while ((remainingBytes = sUnicodeData.Length - UnicodeOffset) + 1 > 8224)
        {
            if (bCompressed)
            {
                size = 8224;
                data = new byte[size];
                data[0] = 0x00;
            }
            else
            {
                // An uncompressed chunk carries 8222 payload bytes, an even count, so no two-byte
                // character is split across chunks.
                size = 8223;
                data = new byte[size];
                data[0] = 0x01;
            }

            Array.Copy(sUnicodeData, UnicodeOffset, data, 1, size - 1);

            UnicodeOffset += (size - 1);

            // pass to serialize method to write to the sink
            Serialize(aInterner);
        }

        // Example: 10000 compressed characters give one 8224-byte chunk holding 8223 characters,
        // leaving 1777 bytes for a final size of 1778.
        size = (short)(remainingBytes + 1);
        data = new byte[size];
        data[0] = bCompressed ? (byte)0x00 : (byte)0x01;
        Array.Copy(sUnicodeData, UnicodeOffset, data, 1, size - 1);
    }

    internal void WriteHeader(ushort aFirstRow, ushort aLastRow)
    {
        size = (short)16;
        data = new byte[16];
        // The first row goes at offsets 2 and 10 and the last row at offset 8; all other bytes
        // stay zero.
        Array.Copy(BitConverter.GetBytes(aFirstRow), 0, data, 2, 2);
        Array.Copy(BitConverter.GetBytes(aLastRow), 0, data, 8, 2);
        Array.Copy(BitConverter.GetBytes(aFirstRow), 0, data, 10, 2);
    }

    internal void WriteEntries(ArrayList aReferences)
    {
        size = (short)(aReferences.Count * 8);
        data = new byte[size];
        int i = 0;

        foreach (IndexEntry2 aReference in aReferences)
        {
            // Each entry takes 8 bytes, but only the first four are written and the rest stay
            // zero.
            Array.Copy(BitConverter.GetBytes((ushort)aReference.First), 0, data, i, 2);
            Array.Copy(BitConverter.GetBytes((ushort)aReference.Second), 0, data, i + 2, 2);
            i += 8;
        }
    }
}
