/*
 * Reads a 16-bit or 8-bit value from a byte array; a set flag bit adds a base and wraps past the
 * type's top, else the raw unsigned value returns.
 */
using System;
using System.Text;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core;
using System.Collections;

internal partial class ExternalReferenceFormatter
{
    internal static int ReadWordVariant(byte[] data, int offset, int baseValue, byte flags)
    {
        if ((flags & 0x80) != 0)
        {
            int value = BitConverter.ToInt16(data, offset) + baseValue;
            if (value > 65535)
            {
                // Wraps by subtracting 65536: base 65000 plus a raw 1000 gives 66000, then 464.
                value = value - 65535 - 1;
            }
            return value;
        }
        else
        {
            return BitConverter.ToUInt16(data, offset);
        }
    }

    internal static int ReadByteVariant(byte[] data, int offset, int baseValue, byte flags)
    {
        if ((flags & 0x40) != 0)
        {
            int value = data[offset] + baseValue;
            if (value > 255)
            {
                // Base 250 plus byte 10 gives 260, which wraps to 4.
                value = value - 255 - 1;
            }
            return value;
        }
        else
        {
            return data[offset];
        }
    }
}
