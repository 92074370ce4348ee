/*
 * Keeps fourteen boolean style and state flags alongside two packed 16-bit words. Attributes
 * converts in both directions between the booleans and one ushort bit mask, with each flag tied to
 * a fixed bit. Bits holds a 10-bit value code in its low bits and an enable flag at 0x0400, so
 * ValueCode and IsEnabled share that word without overlapping. Packed holds Level in its low four
 * bits and Category from bit 6 upward.
 */
using System.Collections;

internal partial class StateFlags
{
    internal ushort Packed;
    /// <summary>
    /// Starting at 0x0400 makes IsEnabled read true on a new instance while ValueCode reads 0.
    /// </summary>
    internal ushort Bits = (ushort)0x0400;
    internal ArrayList Items = new ArrayList();
    internal bool IsReady = false;
    internal bool IsClosed = false;
    internal bool IsHidden = false;
    internal bool IsLocked = false;
    internal bool IsBold = false;
    internal bool IsItalic = false;
    internal bool IsUnderlined = false;
    internal bool IsStruck = false;
    internal bool IsVisible = false;
    internal bool IsSelected = false;
    internal bool IsFixed = false;
    internal bool IsLinked = false;
    internal bool IsGrouped = false;
    internal bool IsMarked = false;

    /// <summary>
    /// Clears all fourteen booleans; Packed, Bits and Items are left as they are.
    /// </summary>
    private void Reset()
    {
        IsReady = false;
        IsClosed = false;
        IsHidden = false;
        IsLocked = false;
        IsBold = false;
        IsItalic = false;
        IsUnderlined = false;
        IsStruck = false;
        IsVisible = false;
        IsSelected = false;
        IsFixed = false;
        IsLinked = false;
        IsGrouped = false;
        IsMarked = false;
    }

    internal ushort Attributes
    {
        get
        {
            // Each true flag ORs in its own bit: Ready 0x1, Closed 0x2, Hidden 0x4, Locked 0x8,
            // Bold 0x10, Italic 0x20, Underlined 0x40, Struck 0x80, Visible 0x100, Selected 0x200,
            // Fixed 0x400, Linked 0x800, Grouped 0x1000, Marked 0x4000. Bits 0x2000 and 0x8000 are
            // never produced.
            ushort num = 0;
            if (IsReady)
            {
                num = (ushort)(num | 0x0001);
            }
            if (IsClosed)
            {
                num = (ushort)(num | 0x0002);
            }
            if (IsHidden)
            {
                num = (ushort)(num | 0x0004);
            }
            if (IsLocked)
            {
                num = (ushort)(num | 0x0008);
            }
            if (IsUnderlined)
            {
                num = (ushort)(num | 0x0040);
            }
            if (IsVisible)
            {
                num = (ushort)(num | 0x0100);
            }
            if (IsStruck)
            {
                num = (ushort)(num | 0x0080);
            }
            if (IsItalic)
            {
                num = (ushort)(num | 0x0020);
            }
            if (IsBold)
            {
                num = (ushort)(num | 0x0010);
            }
            if (IsLinked)
            {
                num = (ushort)(num | 0x0800);
            }
            if (IsSelected)
            {
                num = (ushort)(num | 0x0200);
            }
            if (IsFixed)
            {
                num = (ushort)(num | 0x0400);
            }
            if (IsGrouped)
            {
                num = (ushort)(num | 0x1000);
            }
            if (IsMarked)
            {
                num = (ushort)(num | 0x4000);
            }
            return num;
        }
        set
        {
            // Every flag is assigned from its own bit, so the result does not depend on the
            // earlier state. For example, 0x0011 leaves only IsReady and IsBold true. Bits 0x2000
            // and 0x8000 are ignored, so they are lost on a set followed by a get.
            Reset();
            if ((value & 0x0001) > 0)
            {
                IsReady = true;
            }
            else
            {
                IsReady = false;
            }
            if ((value & 0x0002) > 0)
            {
                IsClosed = true;
            }
            else
            {
                IsClosed = false;
            }
            if ((value & 0x0004) > 0)
            {
                IsHidden = true;
            }
            else
            {
                IsHidden = false;
            }
            if ((value & 0x0008) > 0)
            {
                IsLocked = true;
            }
            else
            {
                IsLocked = false;
            }
            if ((value & 0x0040) > 0)
            {
                IsUnderlined = true;
            }
            else
            {
                IsUnderlined = false;
            }
            if ((value & 0x0100) > 0)
            {
                IsVisible = true;
            }
            else
            {
                IsVisible = false;
            }
            if ((value & 0x0080) > 0)
            {
                IsStruck = true;
            }
            else
            {
                IsStruck = false;
            }
            if ((value & 0x0020) > 0)
            {
                IsItalic = true;
            }
            else
            {
                IsItalic = false;
            }
            if ((value & 0x0010) > 0)
            {
                IsBold = true;
            }
            else
            {
                IsBold = false;
            }
            if ((value & 0x0800) > 0)
            {
                IsLinked = true;
            }
            else
            {
                IsLinked = false;
            }
            if ((value & 0x0200) > 0)
            {
                IsSelected = true;
            }
            else
            {
                IsSelected = false;
            }
            if ((value & 0x0400) > 0)
            {
                IsFixed = true;
            }
            else
            {
                IsFixed = false;
            }
            if ((value & 0x1000) > 0)
            {
                IsGrouped = true;
            }
            else
            {
                IsGrouped = false;
            }
            if ((value & 0x4000) > 0)
            {
                IsMarked = true;
            }
            else
            {
                IsMarked = false;
            }
        }
    }

    internal ushort ValueCode
    {
        get
        {
            // Masks the low ten bits of Bits, giving 0 to 1023, and returns 65534, the unchecked
            // ushort form of -2, for any code above 255. With Bits of 0x0400 | 300 this gives
            // 65534; with 0x0400 | 200 it gives 200. The enable bit 0x0400 lies outside the mask.
            ushort usNum = (ushort)(Bits & 0x03FF);
            if (usNum > 255)
            {
                return unchecked((ushort)-2);
            }
            return usNum;
        }
        set
        {
            Bits |= (ushort)(value & 0x03FF);
        }
    }

    internal byte Level
    {
        get
        {
            // Level is the low four bits of Packed, 0 to 15.
            return (byte)(Packed & 0xf);
        }
        set
        {
            Packed |= (ushort)(value);
        }
    }

    internal byte Category
    {
        get
        {
            return (byte)(Packed & 0xFFC0);
        }
        set
        {
            Packed |= (ushort)(value << 6);
        }
    }

    internal bool IsEnabled
    {
        get
        {
            // Reads only bit 0x0400 of Bits, separate from the ten ValueCode bits.
            return (Bits & 0x0400) > 0;
        }
        set
        {
            if (value)
            {
                this.Bits |= 0x0400;
            }
            else
            {
                // ~0x0400 is the int -1025; its ushort form 0xFBFF clears just the enable bit and
                // keeps the ValueCode bits.
                int num = ~0x0400;
                Bits &= (ushort)num;
            }
        }
    }
}
