/*
 * Maps a shape's rotation, lock flags and on-screen box onto stored property cells and an anchor.
 * Rotation is kept in property 4 as a signed 16-bit angle in the upper half of the cell value, and
 * lock flags are combined into one mask in property 0x7f. Box geometry is read and written through
 * ResolveTarget, which caches the anchor. The Yaw, Tilt, Roll and Pitch accessors report and set
 * the box as it appears after rotation, exchanging width and height for angles in the 45–135 and
 * 225–315 bands. SetRotation reads the old rotation to decide whether to swap the stored box, so
 * that read must come before the new angle is written.
 */
using System;

internal partial class PathRenderer
{
    public virtual void SetLocks(StyleFlags value)
    {
        try
        {
            Block block = Owner().GetBlock();
            uint mask = 0u;

            // Each flag ORs in its own constant, and each constant sets one low bit plus the same
            // bit 16 places higher, e.g. 65537 is bits 0 and 16, so any subset of flags yields one
            // distinct mask.
            if ((value & StyleFlags.LockGrouping) != 0)
                mask |= 65537u;
            if ((value & StyleFlags.LockAdjustHandles) != 0)
                mask |= 131074u;
            if ((value & StyleFlags.LockText) != 0)
                mask |= 262148u;
            if ((value & StyleFlags.LockVertices) != 0)
                mask |= 524296u;
            if ((value & StyleFlags.LockCropping) != 0)
                mask |= 1048592u;
            if ((value & StyleFlags.LockSelection) != 0)
                mask |= 2097184u;
            if ((value & StyleFlags.LockPosition) != 0)
                mask |= 4194368u;
            if ((value & StyleFlags.LockAspectRatio) != 0)
                mask |= 8388736u;
            if ((value & StyleFlags.LockRotation) != 0)
                mask |= 16777472u;
            if ((value & StyleFlags.LockUngrouping) != 0)
                mask |= 33554944u;

            // With no flags set, the cell is removed instead of being stored as zero, so a shape
            // with no locks has no property 0x7f.
            if (mask > 0u)
            {
                Cell2 cell = new Cell2(0x7f, false, mask);
                block.GetProperties()[0x7f] = cell;
            }
            else
            {
                block.GetProperties().Remove(0x7f);
            }
        }
        catch (Exception e)
        {
            // Any failure, such as a missing owner or block, is logged and swallowed, so the
            // caller gets no exception and the properties may be left unchanged.
            ErrorLogger.Log(e);
        }
    }

    public virtual int GetRotation()
    {
        // With no owner or block, or no Cell2 under key 4, rotation reads as 0.
        if (Owner() == null || Owner().GetBlock() == null)
            return 0;

        Cell2 cell = Owner().GetBlock().GetProperties()[4] as Cell2;

        if (cell == null) return 0;

        uint rotation = cell.GetValue() >> 16;

        // Bit 15 marks a negative 16-bit angle, which becomes 360 plus that angle: stored 65446
        // (−90) gives 360 − 90 = 270.
        if ((rotation & 32768u) != 0u)
            rotation = 360u - (65535u - rotation + 1u);

        return (int)rotation;
    }

    public virtual void SetRotation(int value)
    {
        // % keeps the sign, so −450 becomes −90, which is stored as ushort 65446 shifted into the
        // upper half.
        short angle = (short)(value % 360);
        uint fixedAngle = (uint)(ushort)angle << 16;
        bool swap;
        // The old orientation must be read before the new angle is written, because the swap
        // decision depends on it.
        int current = NormalizeAngle();
        int next = angle;

        if (next < 0)
            next += 360;

        // A swap is needed only when the angle moves between the sideways bands (45–135, 225–315)
        // and the upright ones.
        if ((current >= 45 && current < 135) || (current >= 225 && current < 315))
            swap = next < 45 || next >= 315 || (next >= 135 && next < 225);
        else
            swap = (next >= 45 && next < 135) || (next >= 225 && next < 315);

        if (swap)
        {
            int x = GetPrimaryX();
            int y = GetPrimaryY();
            int width = GetSecondaryX();
            int height = GetSecondaryY();

            // Width and height trade places around the same centre: x=0, y=0, 100×40 becomes x=30,
            // y=−30, 40×100, and the centre stays at (50,20). Subtraction binds before >>, which
            // halves the difference and rounds down.
            SetPrimaryX(x + (width - height >> 1));
            SetPrimaryY(y + (height - width >> 1));
            SetSecondaryX(height);
            SetSecondaryY(width);
        }

        // By this point the box has already been swapped, even when the angle cannot be stored.
        if (Owner() == null || Owner().GetBlock() == null)
            return;

        Owner().GetBlock().GetProperties()[4] = new Cell2(4, false, fixedAngle);
    }

    internal int NormalizeAngle()
    {
        int rotation = GetRotation();

        // Adds enough whole turns to make the value non-negative before the modulo: −400 + 720 =
        // 320.
        if (rotation < 0)
            rotation += 360 + -rotation / 360 * 360;

        rotation = rotation % 360;

        return rotation;
    }

    internal virtual IDimensions ResolveTarget()
    {
        // After the first lookup the anchor is cached in target and not looked up again. If both
        // sources return null, the lookup runs again on every call.
        if (target != null)
            return target;

        target = Owner().GetAnchor();

        if (target == null)
            return target = Owner().GetClientAnchor();

        return target;
    }

    internal int GetPrimaryX()
    {
        // Without a target, every geometry getter returns 0 and every setter does nothing.
        return ResolveTarget() == null ? 0 : ResolveTarget().GetX();
    }

    internal void SetPrimaryX(int value)
    {
        if (ResolveTarget() != null)
        {
            ResolveTarget().SetX(value);
        }
    }

    internal int GetPrimaryY()
    {
        return ResolveTarget() == null ? 0

            : ResolveTarget().GetY();
    }

    internal void SetPrimaryY(int value)
    {
        if (ResolveTarget() != null)
        {
            ResolveTarget().SetY(value);
        }
    }

    internal int GetSecondaryX()
    {
        return ResolveTarget() == null ? 0 : ResolveTarget().GetWidth();
    }

    internal void SetSecondaryX(int value)
    {
        if (ResolveTarget() != null) ResolveTarget().SetWidth(value);
    }

    internal int GetSecondaryY()
    {
        return ResolveTarget() == null ? 0 : ResolveTarget().GetHeight();
    }

    internal void SetSecondaryY(int value)
    {
        if (ResolveTarget() != null) ResolveTarget().SetHeight(value);
    }

    public int GetYaw()
    {
        // Alignment runs before the read here, while SetYaw compares against ComputeYaw without
        // it.
        ApplyAlignment();

        return ComputeYaw();
    }

    public void SetYaw(int value)
    {
        // The change count rises only when the value actually differs.
        if (ComputeYaw() != value)
        {
            ApplyYaw(value);
            IncrementChangeCount();
        }
    }

    internal virtual int ComputeYaw()
    {
        // When sideways, the visible left edge is the centre minus half the height: x=30, width
        // 40, height 100 at 90° gives 50 − 50 = 0.
        int centerX = GetPrimaryX() + (GetSecondaryX() >> 1);

        int rotation = NormalizeAngle();

        if (rotation >= 45 && rotation < 135)
            return centerX - (GetSecondaryY() >> 1);

        if (rotation >= 225 && rotation < 315)
            return centerX - (GetSecondaryY() >> 1);

        return GetPrimaryX();
    }

    internal virtual void ApplyYaw(int value)
    {
        int rotation = NormalizeAngle();

        if ((rotation >= 45 && rotation < 135) || (rotation >= 225 && rotation < 315))
        {
            // This inverts ComputeYaw: value 0 with width 40 and height 100 gives x = 0 + (100 −
            // 40 >> 1) = 30.
            SetPrimaryX(value + (GetSecondaryY() - GetSecondaryX() >> 1));
            return;
        }

        SetPrimaryX(value);
    }

    public int GetTilt()
    {
        ApplyAlignment();

        return ComputeTilt();
    }

    public void SetTilt(int value)
    {
        if (ComputeTilt() != value)
        {
            ApplyTilt(value);
            IncrementChangeCount();
        }
    }

    internal virtual int ComputeTilt()
    {
        // This mirrors ComputeYaw on the vertical axis, with width and height exchanged.
        int centerY = GetPrimaryY() + (GetSecondaryY() >> 1);

        int rotation = NormalizeAngle();

        if (rotation >= 45 && rotation < 135) return centerY - (GetSecondaryX() >> 1);
        if (rotation >= 225 && rotation < 315) return centerY - (GetSecondaryX() >> 1);

        return GetPrimaryY();
    }

    internal virtual void ApplyTilt(int value)
    {
        int rotation = NormalizeAngle();

        if ((rotation >= 45 && rotation < 135) || (rotation >= 225 && rotation < 315))
        {
            // This inverts ComputeTilt for the sideways bands by shifting the stored top by half
            // the difference between width and height.
            SetPrimaryY(value + (GetSecondaryX() - GetSecondaryY() >> 1));
            return;
        }

        SetPrimaryY(value);
    }

    public int GetRoll()
    {
        ApplyAlignment();

        return ComputeRoll();
    }

    public void SetRoll(int value)
    {
        if (ComputeRoll() != value)
        {
            ApplyRoll(value);

            IncrementChangeCount();
        }
    }

    internal virtual int ComputeRoll()
    {
        int rotation = NormalizeAngle();

        // Roll is the visible width, which is the stored height when the shape is sideways.
        if (rotation >= 45 && rotation < 135)
            return GetSecondaryY();

        if (rotation >= 225 && rotation < 315)
            return GetSecondaryY();

        return GetSecondaryX();
    }

    internal virtual void ApplyRoll(int value)
    {
        int rotation = NormalizeAngle();

        if ((rotation >= 45 && rotation < 135) || (rotation >= 225 && rotation < 315))
        {
            SetSecondaryY(value);
            return;
        }

        SetSecondaryX(value);
    }

    public int GetPitch()
    {
        ApplyAlignment();
        return ComputePitch();
    }

    public void SetPitch(int value)
    {
        if (ComputePitch() != value)
        {
            ApplyPitch(value);

            IncrementChangeCount();
        }
    }

    internal virtual int ComputePitch()
    {
        int rotation = NormalizeAngle();

        // Pitch is the visible height, which is the stored width when the shape is sideways.
        if (rotation >= 45 && rotation < 135)
        {
            return GetSecondaryX();
        }
        else if (rotation >= 225 && rotation < 315)
        {
            return GetSecondaryX();
        }

        return GetSecondaryY();
    }

    internal virtual void ApplyPitch(int value)
    {
        int rotation = NormalizeAngle();

        if (rotation >= 45 && rotation < 135)
        {
            SetSecondaryX(value);
        }
        else if (rotation >= 225 && rotation < 315)
        {
            SetSecondaryX(value);
        }
        else
        {
            SetSecondaryY(value);
        }
    }

    public virtual bool IsCalibrated()
    {
        // A missing owner or calibration counts as not calibrated.
        if (Owner() == null || Owner().GetCalibration() == null)
        {
            return false;
        }

        return Owner().GetCalibration().IsEnabled();
    }
}
