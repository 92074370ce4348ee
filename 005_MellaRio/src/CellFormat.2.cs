/*
 * Holds one cell's formatting, packing its boolean options and two 4-bit alignment fields into the
 * 16-bit flags word, and keeping one more boolean in bit 0 of parentStyle. Each Is method tests
 * one mask bit. Each matching Set method ORs that mask in, or ANDs with its complement narrowed to
 * ushort to clear it. The alignment accessors read and replace whole nibbles without touching the
 * other bits. The constructor sets the starting values, so a new format starts locked, with
 * vertical alignment 1.
 */
using System;

internal class CellFormat
{
    internal Byte borderLeft;
    internal Byte borderRight;
    internal UInt16 flags;
    internal UInt16 parentStyle;
    internal System.Collections.ArrayList extensions;
    internal Byte alignment;
    internal Byte orientation;
    internal Byte diagonal;
    internal Byte fillPattern;
    internal Boolean hidden;

    internal CellFormat()
    {
        this.extensions = new System.Collections.ArrayList();
        this.borderRight = 0xff;
        // 0x210 is 0x200 | 0x10: locked is set, vertical alignment is 1 (0x10 >> 4), and
        // horizontal alignment is 0. Wrap, hidden, right-to-left, shrink-to-fit and merged all
        // start cleared.
        this.flags = 0x210;
        this.parentStyle = 0x0;
    }

    internal Boolean IsLocked()
    {
        return (this.flags & 0x200) != 0;
    }

    internal void SetLocked(Boolean value)
    {
        if (value)
        {
            this.flags |= 0x200;
        }
        else
        {
            Int32 _FF_NOT_HEADER_ = ~0x200;
            // The complement is built as an Int32 and narrowed to ushort, giving 0xFDFF, so the
            // AND clears only bit 0x200 and keeps every other flag.
            this.flags &= (ushort)_FF_NOT_HEADER_;
        }
    }

    internal Boolean IsHidden()
    {
        return (this.flags & 0x400) != 0;
    }

    internal void SetHidden(Boolean value)
    {
        if (value)
        {
            this.flags |= 0x400;
        }
        else
        {
            Int32 _FF_BYROW_ = ~0x400;
            this.flags &= (ushort)_FF_BYROW_;
        }
    }

    internal Boolean IsRightToLeft()
    {
        return (this.flags & 0x800) != 0;
    }

    internal void SetRightToLeft(Boolean value)
    {
        if (value)
        {
            this.flags |= 0x800;
        }
        else
        {
            Int32 ANIMATION_FLAG = ~0x800;
            this.flags &= (ushort)ANIMATION_FLAG;
        }
    }

    internal Boolean IsShrinkToFit()
    {
        return (this.flags & 0x1000) != 0;
    }

    internal void SetShrinkToFit(Boolean value)
    {
        if (value)
        {
            this.flags |= 0x1000;
        }
        else
        {
            Int32 ANIMATION_FLAG = ~0x1000;
            this.flags &= (ushort)ANIMATION_FLAG;
        }
    }

    internal Boolean IsMerged()
    {
        return (this.flags & 0x4000) != 0;
    }

    internal void SetMerged(Boolean value)
    {
        if (value)
        {
            this.flags |= 0x4000;
        }
        else
        {
            Int32 ANIMATION_FLAG = ~0x4000;
            this.flags &= (ushort)ANIMATION_FLAG;
        }
    }

    internal Byte HorizontalAlignment()
    {
        // Horizontal alignment occupies bits 0 to 3, so the result is always 0 to 15.
        return (Byte)(this.flags & 15);
    }

    internal void SetHorizontalAlignment(Byte value)
    {
        this.flags &= 0xFFF0;
        // The value is ORed in without masking, so it must be 0 to 15. For example, 0x12 would set
        // horizontal alignment 2 and also set bit 0x10 of the vertical field.
        this.flags |= value;
    }

    internal Byte VerticalAlignment()
    {
        return (Byte)((this.flags & 0xF0) >> 4);
    }

    internal void SetVerticalAlignment(Byte value)
    {
        this.flags &= 0xFF0F;
        // The shifted value is not masked, so it must be 0 to 15. For example, 0x11 << 4 is 0x110,
        // which would also set the wrap-text bit 0x100.
        this.flags |= (ushort)(value << 4);
    }

    internal Boolean IsStyleParent()
    {
        // This flag lives in parentStyle, not in flags, and only its bit 0 is read or changed
        // here.
        return (this.parentStyle & 1) != 0;
    }

    internal void SetStyleParent(Boolean value)
    {
        if (value)
        {
            this.parentStyle |= (ushort)1;
        }
        else
        {
            Int32 SORTTYPE = ~1;
            this.parentStyle &= (ushort)SORTTYPE;
        }
    }

    internal Boolean IsWrapText()
    {
        // Wrap text is bit 0x100, the first bit above the vertical-alignment nibble.
        return (this.flags & 0x100) != 0;
    }

    internal void SetWrapText(Boolean value)
    {
        if (value)
        {
            this.flags |= 0x100;
        }
        else
        {
            Int32 SORTTYPE = ~0x100;
            this.flags &= (ushort)SORTTYPE;
        }
    }
}
