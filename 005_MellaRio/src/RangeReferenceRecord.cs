/*
 * Keeps a cell range as two row/column corners plus a flag byte, and converts it to and from a
 * 10-byte record. Flag bit 0x08 marks both corners as present; when it is clear, bit 0x04 picks
 * the first corner (set) or the second (clear). The reference getters return strings from
 * DateConverter.ᜀ only for the corners those bits mark as present, and the setters fill the corner
 * fields from DateConverter.ᜀ.
 */
using System;

internal class RangeReferenceRecord
{
    internal CellRange Format;
    internal int TopLeftRow;

    internal int TopLeftColumn;

    internal int BottomRightRow;

    internal int BottomRightColumn;

    /// <summary>
    /// Bit 0x01 locked, 0x04 first corner, 0x08 both corners, 0x10 merged, 0x20 wrapped; other bits
    /// pass through GetFlags and SetFlags unchanged.
    /// </summary>
    private byte flags;

    internal byte GetFlags()
    {
        return flags;
    }

    internal void SetFlags(byte value)
    {
        flags = value;
    }

    internal bool IsLocked()
    {
        return (flags & 1) != 0;
    }

    internal void SetLocked(bool value)
    {
        if (value)
        {
            flags = (byte)(flags | 1);
        }
        else
        {
            // -2 is every bit except bit 0, so only the locked bit is cleared.
            flags = (byte)(flags & -2);
        }
    }

    internal bool IsMerged()
    {
        return (flags & 0x10) != 0;
    }

    internal void SetMerged(bool value)
    {
        if (value)
        {
            flags = (byte)(flags | 0x10);
        }
        else
        {
            flags = (byte)(flags & 0xEF);
        }
    }

    internal bool IsWrapped()
    {
        return (flags & 0x20) != 0;
    }

    internal void SetWrapped(bool value)
    {
        if (value)
        {
            flags = (byte)(flags | 0x20);
        }
        else
        {
            flags = (byte)(flags & 0xDF);
        }
    }

    internal bool IsItalic()
    {
        return (flags & 8) != 0;
    }

    internal void SetItalic(bool value)
    {
        if (value)
        {
            flags = (byte)(flags | 8);
        }
        else
        {
            flags = (byte)(flags & 0xF7);
        }
    }

    /// <summary>
    /// True when 0x08 or 0x04 is set, so the first corner counts as present in both-corner records.
    /// </summary>
    internal bool IsBordered()
    {
        if (!IsItalic())
        {
            return (flags & 4) != 0;
        }
        return true;
    }

    internal void SetBordered(bool value)
    {
        if (value)
        {
            flags = (byte)(flags | 4);
        }
        else
        {
            flags = (byte)(flags & 0xFB);
        }
    }

    /// <summary>
    /// True when 0x08 is set or 0x04 is clear; without 0x08 this is exactly the opposite of
    /// IsBordered.
    /// </summary>
    internal bool IsUnbordered()
    {
        if (!IsItalic())
        {
            return (flags & 4) == 0;
        }
        return true;
    }

    internal string GetFirstReference()
    {
        if (IsBordered())
        {
            // A row or column of ushort.MaxValue gives an empty string rather than a reference.
            if (TopLeftRow == ushort.MaxValue || TopLeftColumn == ushort.MaxValue)
            {
                return string.Empty;
            }
            return DateConverter.ᜀ(TopLeftRow, TopLeftColumn);
        }
        // Null means this record does not carry the first corner, which differs from the empty
        // string above.
        return null;
    }

    internal void SetFirstReference(string value)
    {
        DateConverter.ᜀ(value, out TopLeftRow, out TopLeftColumn);
    }

    internal string GetSecondReference()
    {
        if (IsUnbordered())
        {
            if (BottomRightRow == ushort.MaxValue || BottomRightColumn == ushort.MaxValue)
            {
                return string.Empty;
            }
            return DateConverter.ᜀ(BottomRightRow, BottomRightColumn);
        }
        return null;
    }

    internal void SetSecondReference(string value)
    {
        DateConverter.ᜀ(value, out BottomRightRow, out BottomRightColumn);
    }

    /// <summary>
    /// Byte 0 is the flags, byte 1 stays zero, and the present corners follow as ushorts in
    /// BitConverter's machine byte order; values above 65535 are truncated by the casts. With flags
    /// 0x04, row 3 and column 5, a little-endian machine writes 03 00 05 00 at bytes 2 to 5 and
    /// leaves bytes 6 to 9 zero.
    /// </summary>
    internal byte[] Serialize()
    {
        byte[] array = new byte[10];
        array[0] = GetFlags();
        if (IsItalic())
        {
            Array.Copy(BitConverter.GetBytes((ushort)TopLeftRow), 0, array, 2, 2);
            Array.Copy(BitConverter.GetBytes((ushort)TopLeftColumn), 0, array, 4, 2);
            Array.Copy(BitConverter.GetBytes((ushort)BottomRightRow), 0, array, 6, 2);
            Array.Copy(BitConverter.GetBytes((ushort)BottomRightColumn), 0, array, 8, 2);
        }
        else if (IsBordered())
        {
            Array.Copy(BitConverter.GetBytes((ushort)TopLeftRow), 0, array, 2, 2);
            Array.Copy(BitConverter.GetBytes((ushort)TopLeftColumn), 0, array, 4, 2);
        }
        else
        {
            // A single second corner is written at offsets 2 and 4, the same slots the first
            // corner uses.
            Array.Copy(BitConverter.GetBytes((ushort)BottomRightRow), 0, array, 2, 2);
            Array.Copy(BitConverter.GetBytes((ushort)BottomRightColumn), 0, array, 4, 2);
        }
        return array;
    }

    /// <summary>
    /// The input needs at least 10 bytes when 0x08 is set and 6 otherwise; the corner fields that
    /// are not read keep their earlier values.
    /// </summary>
    internal void Deserialize(byte[] A_0)
    {
        SetFlags(A_0[0]);
        if (IsItalic())
        {
            TopLeftRow = BitConverter.ToUInt16(A_0, 2);
            TopLeftColumn = BitConverter.ToUInt16(A_0, 4);
            BottomRightRow = BitConverter.ToUInt16(A_0, 6);
            BottomRightColumn = BitConverter.ToUInt16(A_0, 8);
        }
        else if (IsUnbordered())
        {
            BottomRightRow = BitConverter.ToUInt16(A_0, 2);
            BottomRightColumn = BitConverter.ToUInt16(A_0, 4);
        }
        else
        {
            TopLeftRow = BitConverter.ToUInt16(A_0, 2);
            TopLeftColumn = BitConverter.ToUInt16(A_0, 4);
        }
    }
}
