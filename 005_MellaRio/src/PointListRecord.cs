/*
 * Builds a record for a run of numeric entries on one row, each a format index plus a four-byte
 * compact value. Each double is packed into that form with two flag bits in its lowest byte.
 */
using System;
using MellaRio;

using Spire.License;

internal class PointListRecord : PacketBase
{
    // row: row index
    // firstColumn: first column byte
    // lastColumn: last column byte
    // formatIndexes: format index of each entry
    // values: numeric value of each entry
    public PointListRecord(ushort row, byte firstColumn, byte lastColumn, System.Collections.ArrayList formatIndexes, System.Collections.ArrayList values)
    {
        fye((short)189);
        // For 2 entries this gives 18 bytes: row 0-1, first column 2-3, entries 4-15, last column
        // 16-17, with the high column bytes left zero.
        fya((short)(6 + 6 * formatIndexes.Count));
        fxw = new byte[fxz()];
        System.Array.Copy(BitConverter.GetBytes(row), fxw, 2);
        fxw[2] = firstColumn;
        int offset = 4;
        for (int i = 0; i < formatIndexes.Count; i++)
        {
            // Both lists share the index, so values needs at least formatIndexes.Count items, and
            // each must be a boxed ushort or double or the cast throws.
            ushort tx = (ushort)formatIndexes[i];
            double value = (double)values[i];
            System.Array.Copy(BitConverter.GetBytes(tx), 0, fxw, offset, 2);
            offset += 2;
            System.Array.Copy(EncodeCompactDouble(value), 0, fxw, offset, 4);
            offset += 4;
        }
        fxw[offset] = lastColumn;
    }

    // Convert a double to its Excel binary representation.
    internal static byte[] EncodeCompactDouble(double value)
    {
        byte[] result = new byte[4];
        byte[] bytes = System.BitConverter.GetBytes(value);
        // A double whose low 32 bits are zero and whose two lowest upper bits are clear keeps its
        // upper half, flag bits 0.
        if ((bytes[4] & 3) == 0 && bytes[0] == 0 && bytes[1] == 0 && bytes[2] == 0 && bytes[3] == 0)
        {
            result[0] = bytes[4];
            result[1] = bytes[5];
            result[2] = bytes[6];
            result[3] = bytes[7];
            return result;
        }

        // Whole numbers below 2^29 in magnitude are shifted left 2 and flagged 2; 123456789 is
        // stored as 493827158.
        if (System.Math.Abs(value - (int)value) < double.Epsilon && System.Math.Abs((int)value) < 536870911)
        {
            int shifted = (int)value << 2;
            bytes = System.BitConverter.GetBytes(shifted);
            result[0] = (byte)(bytes[0] + 2);
            result[1] = bytes[1];
            result[2] = bytes[2];
            result[3] = bytes[3];
            return result;
        }

        // The same two tests are repeated on value * 100, adding flag 1.
        double scaled = value * 100d;
        bytes = System.BitConverter.GetBytes(scaled);
        if ((bytes[4] & 3) == 0 && bytes[0] == 0 && bytes[1] == 0 && bytes[2] == 0 && bytes[3] == 0)
        {
            result[0] = (byte)(bytes[4] + 1);
            result[1] = bytes[5];
            result[2] = bytes[6];
            result[3] = bytes[7];
            return result;
        }

        bytes = System.BitConverter.GetBytes((int)scaled << 2);
        result[0] = (byte)(bytes[0] + 3);
        result[1] = bytes[1];
        result[2] = bytes[2];
        result[3] = bytes[3];
        return result;
    }
}
