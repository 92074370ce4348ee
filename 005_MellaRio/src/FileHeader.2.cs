/*
 * Reads and writes a header of a signature and three integers, and computes an additive checksum
 * over a byte range as big-endian 32-bit words.
 */
using System;

internal partial class FileHeader
{
    internal const int BlockLength = 16;

    internal string Signature;

    internal int Version;

    internal int Offset;

    internal int Length;

    internal FileHeader(DataReader A_0)
    {
        Signature = new string(A_0.ahxk(4));
        Version = A_0.ahxk();
        Offset = A_0.ahxk();
        Length = A_0.ahxk();
    }

    internal void WriteTo(DataWriter writer)
    {
        for (int i = 0; i < Signature.Length; i++)
        {
            // Each character is cast to a single byte, so only its low eight bits are written.
            writer.ahxg((byte)Signature[i]);
        }
        writer.ahxh(Version);
        writer.ahxh(Offset);
        writer.ahxh(Length);
    }

    internal static int ComputeChecksum(byte[] data, int offset, int length)
    {
        int sum = 0;
        int position = offset;
        int wordCount = length / 4;

        for (int i = 0; i < wordCount; i++)
        {
            int first = data[position++];
            int second = data[position++];
            int third = data[position++];
            int fourth = data[position++];
            sum += fourth | third << 8 | second << 16 | first << 24;
        }

        // One to three leftover bytes fill the high end of a final word; for example, 01 02 03 04
        // 05 06 sums 0x01020304 + 0x05060000.
        int restFirst = position < offset + length ? data[position++] : 0;
        int restSecond = position < offset + length ? data[position++] : 0;
        int restThird = position < offset + length ? data[position++] : 0;
        // When the length is a multiple of four, all three are zero and nothing is added.
        sum += 0 | restThird << 8 | restSecond << 16 | restFirst << 24;
        return sum;
    }
}
