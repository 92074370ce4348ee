/*
 * Encodes a double as a two-byte count of 1/256 units, shifted by offset.
 */
using System;

internal class FixedPointRecord : BiffRecord3
    {
        internal FixedPointRecord(double value, int offset)
        {
            fwg(153);
            fwc(2);
            buffer = new byte[2];
            // Values at or below zero skip encoding, so both bytes stay zero. Adding 0.5 before
            // flooring rounds to nearest: 0.1 with offset 0 gives 25.6 + 0.5, stored as 26.
            if (value > 0.0)
            {
                ushort num = (ushort)Math.Floor(value * 256.0 + (double)offset + 0.5);
                Array.Copy(BitConverter.GetBytes(num), buffer, 2);
            }
        }
    }
