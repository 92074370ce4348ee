/*
 * Builds a kind 0x2b record from a FontInfo4. Call the constructor, then BuildLabel. The payload
 * holds numeric fields in bytes 0 to 20 and the xrd string from byte 21.
 */
using System;
using System.Runtime.CompilerServices;

internal class EntityRecord : SerializableRecord
{
    internal EntityRecord()
    {
        base.Kind = 0x2b;
    }

    internal void BuildLabel(FontInfo4 format, WorkbookContext3 context)
    {
        // Size is 25 bytes plus two per character of xrd; for example, five characters give 35
        // bytes.
        int num = 0x19 + (format.xrd().Length * 2);
        base.Payload = new byte[num];
        Array.Copy(BitConverter.GetBytes((ushort) format.xrh()), 0, base.Payload, 0, 2);
        // Bit 3 comes from xqv and bit 1 from xqr.
        int num2 = 0;
        if (format.xqv())
        {
            num2 |= 8;
        }
        if (format.xqr())
        {
            num2 |= 2;
        }
        Array.Copy(BitConverter.GetBytes((ushort) num2), 0, base.Payload, 2, 2);
        Array.Copy(BitConverter.GetBytes((ushort) format.xrb()), 0, base.Payload, 4, 2);
        // Bytes 7 and 11 are never written and stay zero.
        base.Payload[6] = format.xqp();
        base.Payload[8] = (byte) NumericHelper.bblz(format.xrc());
        base.Payload[9] = format.xra();
        base.Payload[10] = format.xql();
        // Byte 12 onward is filled by WriteValue from xpx, with 0x40 and the context.
        base.WriteValue(base.Payload, 12, format.xpx, 0x40, context);
        base.Payload[20] = NumericHelper.bblz(format.xqj());
        int startIndex = 0x15;
        BinarySerializer.WriteString(base.Payload, ref startIndex, format.xrd());
    }
}
