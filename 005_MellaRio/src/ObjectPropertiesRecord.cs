/*
 * Builds a 38-byte record of kind 0x1de from a CellFormat11. Five 32-bit values fill bytes 0 to 19
 * only when whr is true. wic fills bytes 20 to 23 only when wir is false. Two values always go at
 * 24 and 28, a 16-bit flag word at 32, and four 0xFF bytes at 34.
 */
using System;
using System.Runtime.CompilerServices;

internal class ObjectPropertiesRecord : SerializableRecord
{
    internal ObjectPropertiesRecord(CellFormat11 propOpt)
    {
        base.Kind = 0x1de;
        base.Payload = new byte[0x26];
        ushort num = 0;
        // When whr is false, bytes 0 to 19 stay zero and bit 0x4 is set instead.
        if (!propOpt.whr())
        {
            num = (ushort) (num | 4);
        }
        else
        {
            // Inside the whr branch, a wil of zero adds bit 0x2.
            if (propOpt.wil() == 0)
            {
                num = (ushort) (num | 2);
            }
            Array.Copy(BitConverter.GetBytes(propOpt.wii()), 0, base.Payload, 0, 4);
            Array.Copy(BitConverter.GetBytes(propOpt.wik()), 0, base.Payload, 4, 4);
            Array.Copy(BitConverter.GetBytes(propOpt.whg()), 0, base.Payload, 8, 4);
            Array.Copy(BitConverter.GetBytes(propOpt.wit()), 0, base.Payload, 12, 4);
            Array.Copy(BitConverter.GetBytes(propOpt.wiv()), 0, base.Payload, 0x10, 4);
        }
        if (!propOpt.wir())
        {
            Array.Copy(BitConverter.GetBytes(propOpt.wic()), 0, base.Payload, 20, 4);
            // Bit 0x80 marks that wic was written.
            num = (ushort) (num | 0x80);
        }
        Array.Copy(BitConverter.GetBytes(propOpt.wif()), 0, base.Payload, 0x18, 4);
        Array.Copy(BitConverter.GetBytes(propOpt.wid()), 0, base.Payload, 0x1c, 4);
        if (propOpt.wha() == ValueKind3.Gradient)
        {
            num = (ushort) (num | 1);
        }
        if (propOpt.whh())
        {
            num = (ushort) (num | 8);
        }
        if (propOpt.who())
        {
            num = (ushort) (num | 0x10);
        }
        // Any underline other than Single sets 0x20, and Double also sets 0x100.
        if (propOpt.wim() != UnderlineKind.Single)
        {
            num = (ushort) (num | 0x20);
            if (propOpt.wim() == UnderlineKind.Double)
            {
                num = (ushort) (num | 0x100);
            }
        }
        // Alignment uses bits 8 and 9: Center 0x100, Right 0x200, Left 0x300. Any other value adds
        // nothing to the bits already set.
        switch (propOpt.win())
        {
            case BorderStyle3.Left:
                num = (ushort) (num | 0x300);
                break;

            case BorderStyle3.Center:
                num = (ushort) (num | 0x100);
                break;

            case BorderStyle3.Right:
                num = (ushort) (num | 0x200);
                break;
        }
        Array.Copy(BitConverter.GetBytes(num), 0, base.Payload, 0x20, 2);
        byte[] value = new byte[] { 0xff, 0xff, 0xff, 0xff };
        Array.Copy(value, 0, base.Payload, 0x22, 4);
    }
}
