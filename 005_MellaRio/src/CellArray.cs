/*
 * Holds per-cell attributes in two packed 16-bit words and a set of boolean flags. Level and
 * Active share LevelValue: the low 10 bits and bit 10. Kind and Extra share PackedBits: the low 4
 * bits and bits 6 up. Flags converts between the fourteen booleans and a ushort bitmask in both
 * directions. Items is an untyped list kept alongside, which no member here reads.
 */
using System;
using System.Collections;

internal class CellArray
{

    /// <summary>
    /// Kind lives in bits 0-3 and Extra from bit 6 upward; bits 4 and 5 are read or written by
    /// neither accessor.
    /// </summary>
    internal ushort PackedBits;
    internal bool Bit1Enabled;
    internal bool Bit2Enabled;
    internal bool Bit4Enabled;
    internal bool Bit8Enabled;
    internal bool Bit16Enabled;
    internal bool Bit32Enabled;
    internal bool Bit64Enabled;
    internal bool Bit128Enabled;
    internal bool Bit256Enabled;
    internal bool Bit512Enabled;
    internal bool Bit1024Enabled;
    internal bool Bit2048Enabled;
    internal bool Bit4096Enabled;
    internal bool Bit16384Enabled;

    /// <summary>
    /// The Flags setter calls this first, so an assignment replaces the previous flag set instead
    /// of merging into it.
    /// </summary>
    private void ClearBits()
    {
        this.Bit1Enabled = false;
        this.Bit2Enabled = false;
        this.Bit4Enabled = false;
        this.Bit8Enabled = false;
        this.Bit16Enabled = false;
        this.Bit32Enabled = false;
        this.Bit64Enabled = false;
        this.Bit128Enabled = false;
        this.Bit256Enabled = false;
        this.Bit512Enabled = false;
        this.Bit1024Enabled = false;
        this.Bit2048Enabled = false;
        this.Bit4096Enabled = false;
        this.Bit16384Enabled = false;
    }
    /// <summary>
    /// 1024 is 0x0400, so a new instance reads Active as true and Level as 0.
    /// </summary>
    internal ushort LevelValue = 1024;
    internal ArrayList Items = new ArrayList();
    /// <summary>
    /// Bits 0x2000 and 0x8000 have no backing field, so they do not survive a round trip: setting
    /// 0xA001 and reading back gives 0x0001.
    /// </summary>
    internal ushort Flags
    {
        get
        {
            ushort result = new ushort();
            result = 0;
            if (this.Bit1Enabled) result |= (ushort)1;
            if (this.Bit2Enabled) result |= (ushort)2;
            if (this.Bit4Enabled) result |= (ushort)4;
            if (this.Bit8Enabled) result |= (ushort)8;
            if (this.Bit16Enabled) result |= (ushort)16;
            if (this.Bit32Enabled) result |= (ushort)32;
            if (this.Bit64Enabled) result |= (ushort)64;
            if (this.Bit128Enabled) result |= (ushort)128;
            if (this.Bit256Enabled) result |= (ushort)256;
            if (this.Bit512Enabled) result |= (ushort)512;
            if (this.Bit1024Enabled) result |= (ushort)1024;
            if (this.Bit2048Enabled) result |= (ushort)2048;
            if (this.Bit4096Enabled) result |= (ushort)4096;
            if (this.Bit16384Enabled) result |= (ushort)0x4000;
            return result;
        }
        set
        {
            this.ClearBits();
            if ((value & 1) > 0) this.Bit1Enabled = true;
            if ((value & 2) > 0) this.Bit2Enabled = true;
            if ((value & 4) > 0) this.Bit4Enabled = true;
            if ((value & 8) > 0) this.Bit8Enabled = true;
            if ((value & 16) > 0) this.Bit16Enabled = true;
            if ((value & 32) > 0) this.Bit32Enabled = true;
            if ((value & 64) > 0) this.Bit64Enabled = true;
            if ((value & 128) > 0) this.Bit128Enabled = true;
            if ((value & 256) > 0) this.Bit256Enabled = true;
            if ((value & 512) > 0) this.Bit512Enabled = true;
            if ((value & 1024) > 0) this.Bit1024Enabled = true;
            if ((value & 2048) > 0) this.Bit2048Enabled = true;
            if ((value & 4096) > 0) this.Bit4096Enabled = true;
            if ((value & 0x4000) > 0) this.Bit16384Enabled = true;
        }
    }
    internal ushort Level
    {
        get
        {
            ushort result = new ushort();
            result = (ushort)(LevelValue & 0x03FF);
            // Any stored level from 256 to 1023 reads back as 65534, the ushort wrap of -2.
            if (result > 255) return unchecked((ushort)-2);
            return result;
        }
        set
        {
            // Keeps the upper six bits, including Active, and stores only the low 10 bits of
            // value, so setting 1500 stores 476.
            this.LevelValue = (ushort)((this.LevelValue & 0xFC00) | ((value) & 0x03FF));
        }
    }
    internal byte Kind
    {
        get
        {
            return (byte)((PackedBits) & 0x000F);
        }
        set
        {
            this.PackedBits = (ushort)((this.PackedBits & 0xFFF0) | ((value) & 0x000F));
        }
    }
    internal byte Extra
    {
        get
        {
            // The field is 10 bits wide, but the byte cast keeps only its low 8 bits: PackedBits
            // 0xFFC0 yields 0x3FF, which is returned as 255.
            return (byte)(((PackedBits) & 0xFFC0) >> 6);
        }
        set
        {
            // A byte shifted left by 6 reaches at most bit 13, so this setter always clears bits
            // 14 and 15.
            this.PackedBits = (ushort)((this.PackedBits & 0x003F) | ((value << 6) & 0xFFC0));
        }
    }
    internal bool Active
    {
        get
        {
            return (LevelValue & 0x0400) > 0;
        }
        set
        {
            // Clearing uses the mask 0xFBFF, which removes only bit 10 and leaves the stored level
            // intact.
            if (value) this.LevelValue |= 0x0400;
            else this.LevelValue &= (ushort)(0xffff - 0x0400);
        }
    }
}
