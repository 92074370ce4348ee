/*
 * Maps a shape's lock and rotation settings onto numbered flag records in its parent group's
 * record list, and converts its stored frame between unrotated and on-screen (rotated)
 * coordinates. Rotation lives in the high 16 bits of record 4, and NormalizeAngle folds it into
 * 0..359. Every position and size accessor uses that angle to pick one of two cases: near 0°/180°
 * the frame is used as stored, and near 90°/270° width and height swap roles. Frame reads and
 * writes go through a cached FrameTarget and silently do nothing, or return 0, when there is none.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

internal partial class ShapeRenderer
{
    [SpecialName]
    public virtual void SetLayoutFlags(LayoutFlags A_0)
    {
        // Any failure, including a missing parent group, is logged and swallowed, so the caller
        // never sees an exception and the record list may stay unchanged.
        try {
            RecordList a = GetParentGroup().ika();
            uint b = 0;
            // Each constant sets one bit in the low 16 bits and the same bit 16 positions higher;
            // for example 65537 is 0x00010001. Several flags OR together into one mask.
            if ((A_0 & LayoutFlags.NoGroup) != 0)
            {
                b |= 65537;
            }
            if ((A_0 & LayoutFlags.NoAdjustHandles) != 0)
            {
                b |= 131074;
            }
            if ((A_0 & LayoutFlags.NoTextEdit) != 0)
            {
                b |= 262148;
            }
            if ((A_0 & LayoutFlags.NoEditPoints) != 0)
            {
                b |= 524296;
            }
            if ((A_0 & LayoutFlags.NoCrop) != 0)
            {
                b |= 1048592;
            }
            if ((A_0 & LayoutFlags.NoSelect) != 0)
            {
                b |= 2097184;
            }
            if ((A_0 & LayoutFlags.NoMove) != 0)
            {
                b |= 4194368;
            }
            if ((A_0 & LayoutFlags.NoChangeAspectRatio) != 0)
            {
                b |= 8388736;
            }
            if ((A_0 & LayoutFlags.NoRotation) != 0)
            {
                b |= 16777472;
            }
            if ((A_0 & LayoutFlags.NoUngroup) != 0)
            {
                b |= 33554944;
            }
            // b is unsigned, so this is the zero case: with no flags set, record 127 is removed
            // instead of being stored as an empty mask.
            if (b <= 0)
            {
                a.GetRecords().Remove(127);
            }
            else
            {
                FlagRecord c = new FlagRecord(127, false, b);
                a.GetRecords()[127] = c;
            }
        } catch (Exception ex_ba) {
            GraphicsUtils.LogException(ex_ba);
        }
    }

    /// <summary>
    /// Returns the angle stored in the upper 16 bits of record 4, or 0 when the group, its record
    /// list or that record is missing.
    /// </summary>
    [SpecialName]
    public virtual int GetRotation()
    {
        FlagRecord a = null;
        uint b = 0;
        if (GetParentGroup() == null)
        {
            return 0;
        }
        if (GetParentGroup().ika() == null)
        {
            return 0;
        }
        a = GetParentGroup().ika().GetRecords()[4] as FlagRecord;
        if (a == null)
        {
            return 0;
        }
        b = a.Flags() >> 16;
        // Bit 15 set means a negative 16-bit angle, which is turned into its positive equivalent.
        // For example, -90 is stored as 65446, and 360 - (65535 - 65446 + 1) gives 270.
        if ((b & 32768) != 0)
        {
            b = 360 - (65535 - b + 1);
        }
        return (int)b;
    }

    [SpecialName]
    public virtual void SetRotation(int A_0)
    {
        // Brings the angle into -180..180 before storing it. For example, 270 % 360 = 270 and
        // |270| > 180, so it becomes -90. The short is then stored as an unsigned 16-bit value in
        // the high half, with the low half zero.
        short a = (short)(A_0 % 360);
        if (System.Math.Abs(a) > 180)
        {
            a = (short)(a > 0 ? a - 360 : a + 360);
        }
        uint b = (uint)((ushort)a) << 16;
        bool c = false;
        // This reads the old angle, because record 4 is only rewritten at the end. Adjusting the
        // frame first depends on that order.
        int i = NormalizeAngle();
        int x = a;
        if (x < 0)
        {
            x += 360;
        }
        // c is set when the shape crosses between the 0°/180° group and the 90°/270° group. Only
        // then does the stored frame need its width and height swapped.
        if ((i < 45 || i >= 315) || (i >= 135 && i < 225))
        {
            if ((x >= 45 && x < 135) || (x >= 225 && x < 315))
            {
                c = true;
            }
        }
        else
        {
            if ((x < 45 || x >= 315) || (x >= 135 && x < 225))
            {
                c = true;
            }
        }
        if (c)
        {
            // Swaps width and height around the same center. For example, left 0, top 0, width 100
            // and height 40 become left 30, top -30, width 40 and height 100.
            int left = ReadLeft();
            int top = ReadTop();
            int width = ReadWidth();
            int height = ReadHeight();
            WriteLeft(left + ((width - height) >> 1));
            WriteTop(top + ((height - width) >> 1));
            WriteWidth(height);
            WriteHeight(width);
        }
        if (GetParentGroup() != null && GetParentGroup().ika() != null)
        {
            GetParentGroup().ika().GetRecords()[4] = new FlagRecord(4, false, b);
        }
    }

    [SpecialName]
    internal int NormalizeAngle()
    {
        int a = GetRotation();
        if (a < 0)
        {
            // Adds enough whole turns to make a negative angle non-negative. For example, -400
            // gives 400/360 = 1, so a += 720 and a = 320; -30 gives 330.
            a += 360 + (-a) / 360 * 360;
        }
        a %= 360;
        return a;
    }

    /// <summary>
    /// Caches the frame in Text on first success, trying ijy and then ijx. It returns null without
    /// caching when ParentGroup is null or both calls return null.
    /// </summary>
    [SpecialName]
    internal virtual FrameTarget GetTarget()
    {
        if (Text != null)
        {
            return Text;
        }
        if (ParentGroup == null)
        {
            return null;
        }
        Text = GetParentGroup().ijy();
        if (Text == null)
        {
            Text = GetParentGroup().ijx();
            if (Text == null) return null;
        }
        return Text;
    }

    [SpecialName]
    internal int ReadLeft()
    {
        FrameTarget proxy = GetTarget();
        if (proxy == null)
            return 0;
        return proxy.Left();
    }

    [SpecialName]
    internal void WriteLeft(int A_0)
    {
        FrameTarget proxy = GetTarget();
        if (proxy != null)
            proxy.Left(A_0);
    }

    [SpecialName]
    internal int ReadTop()
    {
        FrameTarget proxy = GetTarget();
        if (proxy == null)
            return 0;
        return proxy.Top();
    }

    [SpecialName]
    internal void WriteTop(int A_0)
    {
        FrameTarget proxy = GetTarget();
        if (proxy != null)
            proxy.Top(A_0);
    }

    [SpecialName]
    internal int ReadWidth()
    {
        FrameTarget proxy = GetTarget();
        if (proxy == null)
            return 0;
        return proxy.Width();
    }

    [SpecialName]
    internal void WriteWidth(int A_0)
    {
        FrameTarget proxy = GetTarget();
        if (proxy != null)
            proxy.Width(A_0);
    }

    [SpecialName]
    internal int ReadHeight()
    {
        FrameTarget proxy = GetTarget();
        if (proxy == null)
            return 0;
        return proxy.Height();
    }

    [SpecialName]
    internal void WriteHeight(int A_0)
    {
        FrameTarget proxy = GetTarget();
        if (proxy != null)
            proxy.Height(A_0);
    }

    /// <summary>
    /// Refreshes the layout before reading. The setter does not refresh and only marks the shape
    /// dirty when the value actually changes.
    /// </summary>
    [SpecialName]
    public int GetCenterX()
    {
        RefreshLayout();
        return ComputeCenterX();
    }

    [SpecialName]
    public void SetCenterX(int A_0)
    {
        if (ComputeCenterX() != A_0)
        {
            ApplyCenterX(A_0);
            this.MarkDirty();
        }
    }

    /// <summary>
    /// Despite the name, this returns the left edge of the on-screen box. At 0°/180° that is the
    /// stored left. At 90°/270° it is left + width/2 - height/2; for example, left 30, width 40 and
    /// height 100 give 30 + 20 - 50 = 0.
    /// </summary>
    [SpecialName]
    internal virtual int ComputeCenterX()
    {
        int a = ReadLeft() + (ReadWidth() >> 1);
        int b = NormalizeAngle();
        if (((b >= 315 || b < 45)) || ((b >= 135) && (b < 225)))
            return ReadLeft();
        else if (((b >= 225) && (b < 315)) || ((b >= 45) && (b < 135)))
            return a - (ReadHeight() >> 1);
        return 0;
    }

    [SpecialName]
    internal virtual void ApplyCenterX(int A_0)
    {
        // Inverse of ComputeCenterX: in the swapped case, the stored left is shifted by (height -
        // width)/2 so that the on-screen left equals A_0.
        int a = NormalizeAngle();
        if (((a < 45) || (a >= 315)) || ((a >= 135 && a < 225)))
            WriteLeft(A_0);
        else if (((a < 315 && a >= 225)) || ((a >= 45 && a < 135)))
            WriteLeft(A_0 + ((ReadHeight() - ReadWidth()) >> 1));
    }

    [SpecialName]
    public int GetCenterY()
    {
        RefreshLayout();
        return ComputeCenterY();
    }

    [SpecialName]
    public void SetCenterY(int A_0)
    {
        if (ComputeCenterY() != A_0)
        {
            ApplyCenterY(A_0);
            this.MarkDirty();
        }
    }

    /// <summary>
    /// Same scheme as ComputeCenterX on the vertical axis. At 90°/270° the on-screen top is top +
    /// height/2 - width/2.
    /// </summary>
    [SpecialName]
    internal virtual int ComputeCenterY()
    {
        int a = ReadTop() + (ReadHeight() >> 1);
        int b = NormalizeAngle();
        if (((b < 45) || (b >= 315)) || ((b >= 135) && (b < 225)))
            return ReadTop();
        else if (((b < 315) && (b >= 225)) || ((b >= 45) && (b < 135)))
            return a - (ReadWidth() >> 1);
        return 0;
    }

    [SpecialName]
    internal virtual void ApplyCenterY(int A_0)
    {
        int i = NormalizeAngle();
        if (((i < 45) || (i >= 315)) || ((i >= 135 && i < 225)))
            WriteTop(A_0);
        else if (((i < 315 && i >= 225)) || ((i >= 45 && i < 135)))
            WriteTop(A_0 + ((ReadWidth() - ReadHeight()) >> 1));
    }

    [SpecialName]
    public int GetRotatedWidth()
    {
        RefreshLayout();
        return ComputeRotatedWidth();
    }

    [SpecialName]
    public void SetRotatedWidth(int A_0)
    {
        if (ComputeRotatedWidth() != A_0)
        {
            ApplyRotatedWidth(A_0);
            this.MarkDirty();
        }
    }

    /// <summary>
    /// At 90°/270° the visible width is the stored height. Reads and writes in ApplyRotatedWidth
    /// follow the same swap.
    /// </summary>
    [SpecialName]
    internal virtual int ComputeRotatedWidth()
    {
        int a = NormalizeAngle();
        if (((a < 45) || (a >= 315)) || ((a >= 135) && (a < 225)))
            return ReadWidth();
        else if (((a >= 315) || (a >= 45 && a < 135)) || ((a >= 225)))
            return ReadHeight();
        return 0;
    }

    [SpecialName]
    internal virtual void ApplyRotatedWidth(int A_0)
    {
        int a = NormalizeAngle();
        if (((a < 45) || (a >= 315)) || ((a >= 135 && a < 225)))
            WriteWidth(A_0);
        else if (((a >= 315) || (a >= 45 && a < 135)) || ((a >= 225)))
            WriteHeight(A_0);
    }

    [SpecialName]
    public int GetRotatedHeight()
    {
        RefreshLayout();
        return ComputeRotatedHeight();
    }

    [SpecialName]
    public void SetRotatedHeight(int A_0)
    {
        if (ComputeRotatedHeight() != A_0)
        {
            ApplyRotatedHeight(A_0);
            this.MarkDirty();
        }
    }

    /// <summary>
    /// Mirrors ComputeRotatedWidth: the visible height is the stored width when the angle is near
    /// 90° or 270°.
    /// </summary>
    [SpecialName]
    internal virtual int ComputeRotatedHeight()
    {
        int a = NormalizeAngle();
        if (((a < 45) || (a >= 315)) || ((a >= 135) && (a < 225)))
            return ReadHeight();
        else if ((a >= 315) || ((a >= 45 && a < 135)) || ((a >= 225)))
            return ReadWidth();
        return 0;
    }

    [SpecialName]
    internal virtual void ApplyRotatedHeight(int A_0)
    {
        int a = NormalizeAngle();
        if (((a < 45) || (a >= 315)) || ((a >= 135) && (a < 225)))
            WriteHeight(A_0);
        else if ((a >= 315) || ((a >= 45 && a < 135)) || ((a >= 225)))
            WriteWidth(A_0);
    }

    /// <summary>
    /// True only when the parent group exists, ijv returns an object and tkb on it reports true.
    /// </summary>
    [SpecialName]
    public virtual bool IsLoaded()
    {
        return GetParentGroup() != null && GetParentGroup().ijv() != null && GetParentGroup().ijv().tkb();
    }
}
