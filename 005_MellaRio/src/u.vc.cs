/*
 * Serializes a CellFormat2 into the byte buffer of a RecordBase: the constructor passes 0xc5 to
 * fxp, and WriteRecord sizes the buffer, writes six two-byte fields, then either a length-prefixed
 * text or a two-byte 255 marker.
 */
using System;

internal class RecordWriter2 : RecordBase
{
    // Methods
    internal RecordWriter2()
    {
        base.fxp(0xc5);
    }

    internal void WriteRecord(CellFormat2 format)
    {
        // Twelve fixed bytes plus two for the length or the marker, so a record without text is
        // exactly 14 bytes.
        int size = 14;
        int textSize;
        if (format.adjz != null)
        {
            textSize = TextHelper2.bbix(format.adkd());
        }
        else
        {
            textSize = 0;
        }
        base.fxl((short)(size + textSize));
        base.fxh = new byte[(int)base.fxk()];
        int offset = 0;
        Array.Copy(BitConverter.GetBytes((short)format.adka.qmu()), 0, base.fxh, offset, 2);
        Array.Copy(BitConverter.GetBytes((short)format.adjt), 0, base.fxh, offset + 2, 2);
        Array.Copy(BitConverter.GetBytes((ushort)format.adju), 0, base.fxh, offset + 4, 2);
        Array.Copy(BitConverter.GetBytes((short)format.adjv), 0, base.fxh, offset + 6, 2);
        Array.Copy(BitConverter.GetBytes((short)format.adjw), 0, base.fxh, offset + 8, 2);
        Array.Copy(BitConverter.GetBytes(format.adjx), 0, base.fxh, offset + 10, 2);
        offset += 12;
        if (format.adjz != null)
        {
            string text = format.adkd();
            // The prefix holds the character count, while the number of bytes actually written
            // comes back from alfe.
            Array.Copy(BitConverter.GetBytes((short)text.Length), 0, base.fxh, offset, 2);
            offset += 2;
            offset += StringEncoder.alfe(base.fxh, offset, text);
        }
        else
        {
            base.fxh[offset++] = 255;
            base.fxh[offset++] = 255;
        }
    }
}
