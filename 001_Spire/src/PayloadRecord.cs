/*
 * Holds an 80-byte binary record of type 1025 (0x401) and converts it to and from a byte buffer at
 * fixed offsets: ticks at 0 as four bytes, limit at 4, kind at 8, extra at 10, 64 payload bytes
 * from 12 and flags at 76. The write returns 80 so callers can advance past the record. Most
 * boolean accessors are get/set pairs over bits of flags. The three-way flag-state accessors share
 * bits 0x80 and 0x100 with IsHidden and IsSelected, so setting one changes what the others report.
 */
using System;

internal class PayloadRecord : BinaryRecord
{
    internal const int TypeCode = 0x401;

    private long ticks;
    private int limit;
    private short kind;
    private short extra;
    private byte[] payload;
    /// <summary>
    /// Bits 0x1, 0x2, 0x40 and 0x100 are inverted: a cleared bit means visible, locked, enabled and
    /// selected in turn. A set 0x80 means hidden, and 0x4 and 0x8 carry the phase.
    /// </summary>
    private int flags;

    /// <summary>
    /// With flags 1, a new record reads IsVisible false, IsLocked, IsEnabled and IsSelected true,
    /// IsHidden false, GetFlagState 2 and GetPhase 0.
    /// </summary>
    internal PayloadRecord()
    {
        RecordType = 1025;

        base.__n4e07408562bedb8b60ce05c1((short)1);
        ticks = 16777216L;
        limit = int.MaxValue;
        kind = 0;
        extra = 0;
        flags = 1;
        payload = new byte[64];
    }

    internal PayloadRecord(object owner, int options, int length, int offset, byte[] data)
        : base(owner, options, length, offset, data)
    {
    }

    protected override void __n5feceb66ffc86f38d952786c(byte[] data, int offset, int length)
    {
        ticks = EndianBinaryCodec.ReadUInt32At(data, offset);
        limit = EndianBinaryCodec.ReadInt32At(data, offset + 4);
        kind = EndianBinaryCodec.ReadInt16At(data, offset + 8);
        extra = EndianBinaryCodec.ReadInt16At(data, offset + 10);
        payload = EndianBinaryCodec.CopyBytes(data, offset + 12, 64);
        flags = EndianBinaryCodec.ReadInt32At(data, offset + 76);
    }

    /// <summary>
    /// Array.Copy throws if payload holds fewer than 64 bytes.
    /// </summary>
    internal override int __n5feceb66ffc86f38d952786c(int offset, byte[] buffer)
    {
        EndianBinaryCodec.WriteUInt32At(buffer, offset, ticks);
        EndianBinaryCodec.WriteInt32At(buffer, 4 + offset, limit);
        EndianBinaryCodec.WriteInt16At(buffer, 8 + offset, kind);
        EndianBinaryCodec.WriteInt16At(buffer, 10 + offset, extra);
        Array.Copy(payload, 0, buffer, 12 + offset, 64);
        EndianBinaryCodec.WriteInt32At(buffer, 76 + offset, flags);
        return __n4e07408562bedb8b60ce05c1();
    }

    internal override int __n4e07408562bedb8b60ce05c1()
    {
        return 80;
    }

    internal override int __n5feceb66ffc86f38d952786c()
    {
        return 1025;
    }

    internal bool IsVisible()
    {
        return (flags & 1) == 0;
    }

    internal void IsVisible(bool value)
    {
        if (value)
        {
            flags &= -2;
        }
        else
        {
            flags |= 1;
        }
    }

    internal bool IsLocked()
    {
        return (flags & 2) == 0;
    }

    internal void IsLocked(bool value)
    {
        if (value)
        {
            flags &= -3;
        }
        else
        {
            flags |= 2;
        }
    }

    internal long Ticks()
    {
        return ticks;
    }

    internal void Ticks(long value)
    {
        ticks = value;
    }

    internal short Kind()
    {
        return kind;
    }

    internal void Kind(short value)
    {
        kind = value;
    }

    internal short Extra()
    {
        return extra;
    }

    internal void Extra(short value)
    {
        extra = value;
    }

    internal int Limit()
    {
        return limit;
    }

    internal void Limit(int value)
    {
        limit = value;
    }

    internal bool IsEnabled()
    {
        return (flags & 0x40) == 0;
    }

    internal void IsEnabled(bool value)
    {
        if (value)
        {
            flags &= -65;
        }
        else
        {
            flags |= 64;
        }
    }

    internal bool IsHidden()
    {
        return (flags & 0x80) != 0;
    }

    internal void IsHidden(bool value)
    {
        if (value)
        {
            flags |= 128;
        }
        else
        {
            flags &= -129;
        }
    }

    internal bool IsSelected()
    {
        return (flags & 0x100) == 0;
    }

    internal void IsSelected(bool value)
    {
        if (value)
        {
            flags &= -257;
        }
        else
        {
            flags |= 256;
        }
    }

    /// <summary>
    /// 0x1A0 is 0x20 | 0x80 | 0x100. All three set gives 0 even if 0x10 is also set, so 0x1B0
    /// returns 0. Otherwise a set 0x10 gives 1, and anything else gives 2.
    /// </summary>
    internal int GetFlagState()
    {
        if ((flags & 0x1A0) == 0x1A0)
        {
            return 0;
        }
        if ((flags & 16) == 16)
        {
            return 1;
        }
        return 2;
    }

    /// <summary>
    /// -433 is ~0x1B0, clearing 0x10, 0x20, 0x80 and 0x100 for state 2. -417 is ~0x1A0 for state 1.
    /// Any other value clears 0x10 and sets 416 (0x1A0), which reads back as 0.
    /// </summary>
    internal void SetFlagState(int value)
    {
        if (value == 2)
        {
            flags &= -433;
        }
        else if (value == 1)
        {
            flags &= -417;
            flags |= 16;
        }
        else
        {
            flags &= -17;
            flags |= 416;
        }
    }

    internal int GetPhase()
    {
        if ((flags & 4) == 4)
        {
            return 2;
        }
        if ((flags & 8) == 8)
        {
            return 1;
        }
        return 0;
    }

    /// <summary>
    /// Value 1 clears 0x4 and sets 0x8. Any value other than 0 or 1 sets 0x4 and clears 0x8, so it
    /// reads back as 2.
    /// </summary>
    internal void SetPhase(int value)
    {
        if (value == 0)
        {
            flags &= -15;
        }
        else if (value == 1)
        {
            flags &= -5;
            flags |= 8;
        }
        else
        {
            flags &= -9;
            flags |= 4;
        }
    }
}
