/*
 * Builds this record's byte payload from an AreaReference in two passes. The first pass adds up
 * the exact buffer size from the header, the reference's strings and its optional byte array. The
 * second pass allocates hsb and writes the same fields in the same order. Both passes must stay in
 * step, because each field takes the same space in both.
 */
using System;
using System.Text;

internal class AreaReferenceRecord : BiffRecordBase
{
    internal AreaReferenceRecord()
    {
        this.hsc = 39;
    }

    internal void Serialize(AreaReference reference)
    {
        String text = reference.aadz();

        // The nine header bytes are a 4-byte int from aadk, one byte from aadx and a 4-byte int
        // from aaej. The sizing assumes avfw writes length*2+4 bytes, so a 5-character string adds
        // 14.
        int size = 9;
        if (text != null)
        {
            size += text.Length * 2 + 4;
        }
        else
        {
            // A null string still takes 4 bytes, which the write pass fills with the 0xFF
            // placeholder.
            size += 4;
        }
        byte[] data = reference.aadm();
        byte[] copy = null;
        if (data != null)
        {
            copy = new byte[data.Length];
            System.Array.Copy(data, 0, copy, 0, data.Length);
            size += copy.Length;
        }
        else
        {
            // A null array still reserves 8 bytes; the write pass skips them, so they stay zero in
            // the new array.
            size += 8;
        }
        if (reference.aadv() != null)
        {
            size += reference.aadv().Length * 2 + 4;
        }
        else
        {
            size += 4;
        }
        // The four trailing strings are counted only under this condition; the write pass returns
        // early under its negation, so both passes agree on the size.
        if (reference.aaei() && !reference.aadt())
        {
            if (reference.aado() != null)
            {
                size += reference.aado().Length * 2 + 4;
            }
            else
            {
                size += 4;
            }
            if (reference.aadq() != null)
            {
                size += reference.aadq().Length * 2 + 4;
            }
            else
            {
                size += 4;
            }
            if (reference.aads() != null)
            {
                size += reference.aads().Length * 2 + 4;
            }
            else
            {
                size += 4;
            }
            if (reference.aadu() != null)
            {
                size += reference.aadu().Length * 2 + 4;
            }
            else
            {
                size += 4;
            }
        }
        this.hsb = new byte[size];
        System.Array.Copy(BitConverter.GetBytes((int)reference.aadk()), 0, hsb, 0, 4);
        hsb[4] = reference.aadx();
        // Stores aaej() minus one, in the platform byte order used by BitConverter.
        System.Array.Copy(BitConverter.GetBytes(reference.aaej() - 1), 0, hsb, 5, 4);

        int offset = 9;
        // Four 0xFF bytes mark each absent string.
        byte[] filler = new byte[] { 255, 255, 255, 255 };
        if (text == null)
        {
            System.Array.Copy(filler, 0, hsb, offset, 4);
            offset += 4;
        }
        else
        {
            BinaryHelper2.avfw(hsb, ref offset, text);
        }
        if (copy == null)
        {
            // Leaves the reserved 8 bytes at zero.
            offset += 8;
        }
        else
        {
            System.Array.Copy(copy, 0, hsb, offset, copy.Length);
            offset += copy.Length;
        }
        if (reference.aadv() == null)
        {
            System.Array.Copy(filler, 0, hsb, offset, 4);
            offset += 4;
        }
        else
        {
            BinaryHelper2.avfw(hsb, ref offset, reference.aadv());
        }
        // Without the trailing strings the buffer is already full here.
        if (!reference.aaei() || reference.aadt())
        {
            return;
        }
        if (reference.aado() == null)
        {
            System.Array.Copy(filler, 0, hsb, offset, 4);
            offset += 4;
        }
        else
        {
            BinaryHelper2.avfw(hsb, ref offset, reference.aado());
        }
        if (reference.aadq() == null)
        {
            System.Array.Copy(filler, 0, hsb, offset, 4);
            offset += 4;
        }
        else
        {
            BinaryHelper2.avfw(hsb, ref offset, reference.aadq());
        }
        if (reference.aads() == null)
        {
            System.Array.Copy(filler, 0, hsb, offset, 4);
            offset += 4;
        }
        else
        {
            BinaryHelper2.avfw(hsb, ref offset, reference.aads());
        }
        if (reference.aadu() == null)
        {
            System.Array.Copy(filler, 0, hsb, offset, 4);
            offset += 4;
        }
        else
        {
            BinaryHelper2.avfw(hsb, ref offset, reference.aadu());
        }
    }
}
