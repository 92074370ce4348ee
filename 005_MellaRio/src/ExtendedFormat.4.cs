/*
 * Stores one format record whose Flags word packs several boolean options and two 4-bit fields,
 * with getter and setter pairs that read or change one part of Flags while keeping the rest. Bits
 * 0-3 give OutlineLevel, bits 4-7 Category, and 0x100, 0x200, 0x400, 0x800, 0x1000 and 0x4000 back
 * the pivot, hidden, locked, merged, wrapped and special accessors. Each setter ORs its bit in or
 * ANDs with its complement, then casts back to ushort.
 */
using System;
using System.Collections;

internal partial class ExtendedFormat
{
    internal byte FormatType;
    internal byte ParentIndex;
    internal ushort Flags;
    internal ushort ExtraFlags;
    internal ArrayList Entries;
    internal byte Rotation;
    internal byte Indent;
    internal byte HorizontalAlign;
    internal byte VerticalAlign;
    internal bool Applied;

    internal ExtendedFormat()
    {
        Entries = new ArrayList();
        ParentIndex = byte.MaxValue;
        // 528 is 0x200 plus 0x10, so a new format reports IsHidden true and Category 1.
        Flags = 528;
        ExtraFlags = 0;
    }

    internal bool IsHidden()
    {
        return (Flags & 512) != 0;
    }

    internal void SetHidden(bool value)
    {
        if (value)
        {
            Flags = (ushort)(Flags | 512u);
        }
        else
        {
            // -513 is the int complement of 512; the AND clears only that bit and the ushort cast
            // keeps the other 15 bits as they were.
            Flags = (ushort)(Flags & -513);
        }
    }

    internal bool IsLocked()
    {
        return (Flags & 1024) != 0;
    }

    internal void SetLocked(bool value)
    {
        if (value)
        {
            Flags = (ushort)(Flags | 1024u);
        }
        else
        {
            Flags = (ushort)(Flags & -1025);
        }
    }

    internal bool IsMerged()
    {
        return (Flags & 2048) != 0;
    }

    internal void SetMerged(bool value)
    {
        if (value)
        {
            Flags = (ushort)(Flags | 2048u);
        }
        else
        {
            Flags = (ushort)(Flags & -2049);
        }
    }

    internal bool IsWrapped()
    {
        return (Flags & 4096) != 0;
    }

    internal void SetWrapped(bool value)
    {
        if (value)
        {
            Flags = (ushort)(Flags | 4096u);
        }
        else
        {
            Flags = (ushort)(Flags & -4097);
        }
    }

    internal bool IsSpecial()
    {
        return (Flags & 16384) != 0;
    }

    internal void SetSpecial(bool value)
    {
        if (value)
        {
            Flags = (ushort)(Flags | 0x4000u);
        }
        else
        {
            Flags = (ushort)(Flags & -16385);
        }
    }

    internal byte OutlineLevel()
    {
        return (byte)(Flags & 0xFu);
    }

    /// <summary>
    /// Only ORs into the low byte, so it can set outline and category bits but never clear them.
    /// </summary>
    internal void OrFlags(byte value)
    {
        Flags = (ushort)(Flags | value);
    }

    internal byte Category()
    {
        return (byte)((Flags & 0xF0) >> 4);
    }

    internal void SetCategory(byte value)
    {
        // -241 is ~0xF0, clearing bits 4-7 before the new value goes in; for example Flags 528
        // with value 3 becomes 512 and then 560, and Category returns 3. A value above 15 spills
        // past bit 7, so 16 sets 0x100 and turns IsPivot true.
        Flags = (ushort)(Flags & -241);
        Flags = (ushort)(Flags | (value << 4));
    }

    internal bool IsShrunk()
    {
        return (ExtraFlags & 1) != 0;
    }

    internal void SetShrunk(bool value)
    {
        if (value)
        {
            Flags = (ushort)(Flags | 1u);
        }
        else
        {
            Flags = (ushort)(Flags & -2);
        }
    }

    internal bool IsPivot()
    {
        return (Flags & 0x100) != 0;
    }

    internal void SetPivot(bool value)
    {
        if (value)
        {
            Flags = (ushort)(Flags | 256u);
        }
        else
        {
            Flags = (ushort)(Flags & -257);
        }
    }
}
