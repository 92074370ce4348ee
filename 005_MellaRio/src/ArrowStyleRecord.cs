/*
 * Builds a six-byte data buffer for a record. The constructor fills the first four bytes from two
 * integers, and ApplyStyle later sets byte 4 from an arrow type plus an optional bit; nothing here
 * writes byte 5.
 */
using System;

internal class ArrowStyleRecord : BiffRecord
{
    internal ArrowStyleRecord(sprἌ parent, int first, int second)
    {
        this.ᜁ((short)4119);
        this.epo = parent;
        this.ᜂ(6);
        this.epp = new byte[6];
        // The first value is negated before the cast to short, so first = 100 is stored as -100.
        // BitConverter writes in machine byte order, and values outside the short range wrap.
        Array.Copy(BitConverter.GetBytes((short)-first), 0, this.epp, 0, 2);
        Array.Copy(BitConverter.GetBytes((short)second), 0, this.epp, 2, 2);
    }

    internal void ApplyStyle(ArrowType arrowType, bool useFlag)
    {
        // Each group of five arrow types maps to one code in byte 4 (1, 3, 7, 2 or 6); a type in
        // no group leaves the byte as it was.
        switch (arrowType)
        {
            case ArrowType.ᜆ:
            case ArrowType.ᜉ:
            case (ArrowType)24:
            case ArrowType.ᜟ:
            case (ArrowType)53:
                this.epp[4] = 1;
                break;
            case ArrowType.ᜇ:
            case ArrowType.ᜊ:
            case (ArrowType)25:
            case ArrowType.ᜠ:
            case (ArrowType)54:
                this.epp[4] = 3;
                break;
            case ArrowType.ᜈ:
            case ArrowType.ᜋ:
            case (ArrowType)26:
            case ArrowType.ᜡ:
            case (ArrowType)55:
                this.epp[4] = 7;
                break;
            case ArrowType.ᜏ:
            case (ArrowType)19:
            case (ArrowType)22:
            case (ArrowType)29:
            case (ArrowType)51:
                this.epp[4] = 2;
                break;
            case ArrowType.ᜐ:
            case (ArrowType)20:
            case (ArrowType)23:
            case (ArrowType)30:
            case (ArrowType)52:
                this.epp[4] = 6;
                break;
        }
        // The flag sets bit 3 on top of the chosen code, so code 3 becomes 11.
        if (useFlag)
            this.epp[4] |= 8;
    }
}
