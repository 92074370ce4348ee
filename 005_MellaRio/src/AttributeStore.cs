/*
 * Holds drawing state as fields and packs it into 16-bit words. Fourteen boolean pending flags map
 * one to one onto bits of the word that GetAttributes builds and SetAttributes unpacks. Flags and
 * PriorityBits are read and written through masked accessors. SetLowBits, SetNibble and
 * SetHighBits only OR bits in, and SetFlagBit is the only method here that clears a bit of Flags.
 */
using System;
using System.Collections;
class AttributeStore
{
    /// <summary>
    /// GetNibble reads bits 0 to 3; SetHighBits shifts its value left by six before ORing it in.
    /// </summary>
    internal ushort PriorityBits;
    /// <summary>
    /// Starts at 0x400, the bit IsFlagSet tests, so a new store reports IsFlagSet as true while
    /// GetLowBits returns 0, because 0x400 lies outside the 0x3FF mask.
    /// </summary>
    internal ushort Flags = 0x400;
    internal System.Collections.ArrayList Items = new System.Collections.ArrayList();
    internal bool MoveToPending = false;
    internal bool ClosePending = false;
    internal bool LinePending = false;
    internal bool ArcPending = false;
    internal bool StrokePending = false;
    internal bool CurvePending = false;
    internal bool DashPending = false;
    internal bool FillPending = false;
    internal bool TextPending = false;
    internal bool ImagePending = false;
    internal bool MarkerPending = false;
    internal bool GroupPending = false;
    internal bool ClipPending = false;
    internal bool EndPending = false;
    private void ResetPending()
    {
        this.MoveToPending = false;
        this.ClosePending = false;
        this.LinePending = false;
        this.ArcPending = false;
        this.StrokePending = false;
        this.CurvePending = false;
        this.DashPending = false;
        this.FillPending = false;
        this.TextPending = false;
        this.ImagePending = false;
        this.MarkerPending = false;
        this.GroupPending = false;
        this.ClipPending = false;
        this.EndPending = false;
    }

    /// <summary>
    /// MoveTo is 0x1, rising by powers of two through Marker 0x400, Group 0x800 and Clip 0x1000,
    /// then End at 0x4000; bits 0x2000 and 0x8000 are never set. MoveTo, Line and End pending give
    /// 0x4005.
    /// </summary>
    internal ushort GetAttributes()
    {
        ushort result = 0;
        if (this.MoveToPending)
        {
            result |= 1;
        }
        if (this.ClosePending)
        {
            result |= 2;
        }
        if (this.LinePending)
        {
            result |= 4;
        }
        if (this.ArcPending)
        {
            result |= 8;
        }
        if (this.StrokePending)
        {
            result |= 0x10;
        }
        if (this.CurvePending)
        {
            result |= 32;
        }
        if (this.DashPending)
        {
            result |= 64;
        }
        if (this.FillPending)
        {
            result |= 0x80;
        }
        if (this.TextPending)
        {
            result |= 0x100;
        }
        if (this.ImagePending)
        {
            result |= 0x200;
        }
        if (this.MarkerPending)
        {
            result |= 0x400;
        }
        if (this.GroupPending)
        {
            result |= 0x800;
        }
        if (this.ClipPending)
        {
            result |= 0x1000;
        }
        if (this.EndPending)
        {
            result |= 0x4000;
        }
        return result;
    }

    /// <summary>
    /// Clearing every flag first means only bits present in value end up set. The masks match
    /// GetAttributes, and bits 0x2000 and 0x8000 are ignored, so 0x6001 sets only MoveToPending and
    /// EndPending.
    /// </summary>
    internal void SetAttributes(ushort value)
    {
        this.ResetPending();
        if ((value & 0x1) > 0)
        {
            this.MoveToPending = true;
        }
        if ((value & 0x2) > 0)
        {
            this.ClosePending = true;
        }
        if ((value & 0x4) > 0)
        {
            this.LinePending = true;
        }
        if ((value & 0x8) > 0)
        {
            this.ArcPending = true;
        }
        if ((value & 0x10) > 0)
        {
            this.StrokePending = true;
        }
        if ((value & 0x20) > 0)
        {
            this.CurvePending = true;
        }
        if ((value & 0x40) > 0)
        {
            this.DashPending = true;
        }
        if ((value & 0x80) > 0)
        {
            this.FillPending = true;
        }
        if ((value & 0x100) > 0)
        {
            this.TextPending = true;
        }
        if ((value & 0x0200) > 0)
        {
            this.ImagePending = true;
        }
        if ((value & 0x400) > 0)
        {
            this.MarkerPending = true;
        }
        if ((value & 0x800) > 0)
        {
            this.GroupPending = true;
        }
        if ((value & 0x1000) > 0)
        {
            this.ClipPending = true;
        }
        if ((value & 0x4000) > 0)
        {
            this.EndPending = true;
        }
    }

    /// <summary>
    /// Masks Flags to its ten low bits, giving 0 to 1023, and reports anything above 255 as 0xFFFE:
    /// low bits 0x1FF yield 0xFFFE, while 0x0FF yields 255.
    /// </summary>
    internal ushort GetLowBits()
    {
        ushort res = (ushort)(this.Flags & 0x3FF);
        bool outOfRange = res > 255;
        if (outOfRange)
        {
            return unchecked((ushort)(-2));
        }
        return res;
    }

    /// <summary>
    /// Bits already set stay set, and bit 0x400 is never affected; calling with 0x01 and then 0x02
    /// leaves the low bits at 0x03.
    /// </summary>
    internal void SetLowBits(ushort value)
    {
        this.Flags |= (ushort)(value & 0x3FF);
    }

    internal byte GetNibble()
    {
        return (byte)(this.PriorityBits & 0xF);
    }

    /// <summary>
    /// ORs the whole byte into PriorityBits, so bits set earlier remain set.
    /// </summary>
    internal void SetNibble(byte value)
    {
        this.PriorityBits |= (ushort)(value);
    }

    internal byte GetHighBits()
    {
        return (byte)(this.PriorityBits & 65472);
    }

    /// <summary>
    /// A value of 3 becomes 0xC0 after the shift.
    /// </summary>
    internal void SetHighBits(byte value)
    {
        this.PriorityBits |= (ushort)((value) << 6);
    }

    internal bool IsFlagSet()
    {
        return (this.Flags & 1024) > 0;
    }

    /// <summary>
    /// Changes only bit 0x400, leaving the ten low bits read by GetLowBits as they were.
    /// </summary>
    internal void SetFlagBit(bool value)
    {
        if (value)
        {
            this.Flags |= 1024;
        }
        else
        {
            this.Flags &= unchecked((ushort)~1024);
        }
    }
}
