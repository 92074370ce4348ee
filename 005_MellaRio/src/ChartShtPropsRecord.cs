/*
 * Fills the record's 4-byte ere buffer from an xk unit, both in the constructor and in Update,
 * which repeats the same steps without the base calls. A flags value from ᝈ() gets 0x18 when
 * either jgb() check fails and 0x1 when jee holds more than one entry. Its low 16 bits go into
 * bytes 0–1, its low 8 bits go back through ᜀ, and byte 2 becomes 1 or 2 by the jft() value,
 * otherwise 0.
 */
using System;
using LanvoDex;
using LanvoDex.Widget;
using LanvoDex.Graphics;
using INT = System.Int32;
using CHAR = System.Char;
using BOOLEAN = System.Boolean;
using BYTE = System.Byte;
using CHAR_POINTER = System.IntPtr;
using CONST_CHAR_POINTER = System.IntPtr;
using INT_POINTER = System.IntPtr;
using VOID = System.Void;

internal class ChartShtPropsRecord : bz
{
    internal long recordOffset;

    internal ChartShtPropsRecord(xk xfa_unit)
    {
        base.ᜁ((short)4164);
        base.ᜂ(4);
        base.ere = new byte[4];
        INT i = xfa_unit.ᝈ();
        if (!xfa_unit.jgb().jct())
        {
            i |= 0x18;
        }
        else if (!xfa_unit.jgb().ᝑ())
        {
            i |= 0x18;
        }

        if (xfa_unit.jee.Count > 1)
        {
            i |= 0x1;
        }

        // BitConverter uses machine byte order, so flags 0x1B are stored as 0x1B, 0x00 on a
        // little-endian machine.
        System.Array.Copy((Array)System.BitConverter.GetBytes((ushort)i), 0, (Array)ere, 0, 2);

        xfa_unit.ᜀ((BYTE)i);
        switch (xfa_unit.jft())
        {
            case aks.ᜁ:
                ere[2] = 1;
                break;
            case aks.ᜂ:
                ere[2] = 2;
                break;
        }
    }

    internal void Update(xk xfa_unit)
    {
        ere = new byte[4];
        int num = xfa_unit.ᝈ();
        if (!xfa_unit.jgb().jct())
        {
            num |= 0x18;
        }
        else if (!xfa_unit.jgb().ᝑ())
        {
            num |= 0x18;
        }

        if (xfa_unit.jee.Count > 1)
        {
            num |= 0x1;
        }

        System.Array.Copy((Array)System.BitConverter.GetBytes((ushort)num), 0, (Array)ere, 0, 2);

        xfa_unit.ᜀ((BYTE)num);
        aks aks = xfa_unit.jft();
        switch (aks)
        {
            case aks.ᜁ:
                ere[2] = 1;
                return;
            case aks.ᜂ:
                ere[2] = 2;
                return;
        }
    }
}
