/*
 * Serializes a CacheFieldSet into record 176 when constructed: SerializeBody sizes the buffer as
 * 44 fixed bytes plus the bbjp sizes of strings lva and lvb, then writes fields in order while
 * advancing the offset iid. The fixed bytes are an 8-byte range from WriteEntry, 6 from CaretIndex
 * and gcb(), 4 from Body, 4 for the current cell's mode and index, 10 of five counts, 4 of two
 * sizes, 4 from lvc and lvd, and 4 of string lengths.
 */
using System;

internal class PageRecordWriter : PacketBase
{
    private CacheFieldSet fieldSet;

    /// <summary>
    /// 【描述】：建構方法
    /// </summary>
    internal PageRecordWriter(CacheFieldSet A_0)
    {
        fye((short)176);
        // fieldSet has to be stored before SerializeBody runs, since the body is read entirely
        // from it.
        fieldSet = A_0;
        SerializeBody();
    }

    internal int WriteEntry(byte[] A_0, int A_1, CellRange4 A_2)
    {
        Array.Copy(BitConverter.GetBytes((ushort)A_2.aedv), 0, A_0, A_1, 2);
        Array.Copy(BitConverter.GetBytes((ushort)A_2.aedw), 0, A_0, A_1 + 2, 2);
        Array.Copy(BitConverter.GetBytes((ushort)A_2.aedx), 0, A_0, A_1 + 4, 2);
        // aedy is capped at 255, e.g. 300 is written as 255; the entry is always 8 bytes, which is
        // what the return reports.
        if (A_2.aedy <= 255)
        {
            Array.Copy(BitConverter.GetBytes((ushort)A_2.aedy), 0, A_0, A_1 + 6, 2);
        }
        else
        {
            int limit = 255;
            Array.Copy(BitConverter.GetBytes((ushort)limit), 0, A_0, A_1 + 6, 2);
        }
        return 8;
    }

    internal void SerializeBody()
    {
        int nameSize = NameValidator2.bbjp(fieldSet.lva);
        nameSize += NameValidator2.bbjp(fieldSet.lvb);
        fya((short)(44 + nameSize));
        fxw = new byte[(int)fxz()];

        int iid = 0;
        FormatOptions ie = fieldSet.luu;
        WriteEntry(fxw, iid, ie.gce());
        iid += 8;

        CellRange4 jde = ie.gcb();
        int nextRow = jde.aedw + 1;

        Array.Copy(BitConverter.GetBytes((ushort)ie.CaretIndex), 0, fxw, iid, 2);
        Array.Copy(BitConverter.GetBytes((ushort)nextRow), 0, fxw, iid + 2, 2);
        Array.Copy(BitConverter.GetBytes((ushort)jde.aedx), 0, fxw, iid + 4, 2);
        iid += 6;

        if (ie.Body != null)
        {
            // With no Body these two bytes stay zero; the following two are always zero.
            Array.Copy(BitConverter.GetBytes((short)ie.Body.amel()), 0, fxw, iid, 2);
        }
        Array.Copy(BitConverter.GetBytes((short)0), 0, fxw, iid + 2, 2);
        iid += 4;

        // With two or more luw items, mode 1 or 2 is written, and the index becomes 65535 when it
        // is the last of Footers or Headers; e.g. with a Footers count of 3, index 2 gives 65535
        // and index 1 gives 1. Other modes leave the mode bytes zero.
        if (fieldSet.luw.aqsv() >= 2)
        {
            PivotField2 cell = ie.CurrentCellAddress();
            int i = cell.qnm();
            LayoutMode mode = cell.qmh;
            switch (mode)
            {
                case (LayoutMode)1:
                    Array.Copy(BitConverter.GetBytes((short)1), 0, fxw, iid, 2);
                    if (i == ie.Footers().aqsv() - 1)
                    {
                        i = -1;
                    }
                    break;
                case (LayoutMode)2:
                    Array.Copy(BitConverter.GetBytes((short)2), 0, fxw, iid, 2);
                    if (i == ie.Headers().aqsv() - 1)
                    {
                        i = -1;
                    }
                    break;
            }
            if (i != -1)
            {
                Array.Copy(BitConverter.GetBytes((ushort)i), 0, fxw, iid + 2, 2);
            }
            else
            {
                Array.Copy(BitConverter.GetBytes((ushort)65535), 0, fxw, iid + 2, 2);
            }
        }
        else
        {
            // Fewer than two luw items always write mode 1 with index 65535.
            Array.Copy(BitConverter.GetBytes((short)1), 0, fxw, iid, 2);
            Array.Copy(BitConverter.GetBytes((ushort)65535), 0, fxw, iid + 2, 2);
        }
        iid += 4;

        int on = fieldSet.luv.aqsv();
        Array.Copy(BitConverter.GetBytes((short)on), 0, fxw, iid, 2);
        iid += 2;
        on = fieldSet.lux.aqsv();
        Array.Copy(BitConverter.GetBytes((short)on), 0, fxw, iid, 2);
        on = fieldSet.luy.aqsv();
        Array.Copy(BitConverter.GetBytes((short)on), 0, fxw, iid + 2, 2);
        on = fieldSet.luz.aqsv();
        Array.Copy(BitConverter.GetBytes((short)on), 0, fxw, iid + 4, 2);
        on = fieldSet.luw.aqsv();
        Array.Copy(BitConverter.GetBytes((short)on), 0, fxw, iid + 6, 2);
        iid += 8;

        int[] i3 = new int[2];
        i3[0] = ie.RowCount2();
        i3[1] = ie.gca();
        // Zero sizes are written as 1, so both fields are at least 1.
        i3[0] = (i3[0] == 0) ? 1 : i3[0];
        i3[1] = (i3[1] == 0) ? 1 : i3[1];
        Array.Copy(BitConverter.GetBytes((short)i3[0]), 0, fxw, iid, 2);
        Array.Copy(BitConverter.GetBytes((short)i3[1]), 0, fxw, iid + 2, 2);
        iid += 4;

        Array.Copy(BitConverter.GetBytes(fieldSet.lvc), 0, fxw, iid, 2);
        iid += 2;
        Array.Copy(BitConverter.GetBytes(fieldSet.lvd), 0, fxw, iid, 2);
        iid += 2;

        // These are character counts, while the buffer was sized by bbjp; the return value of alfu
        // advances iid past each string.
        on = fieldSet.lva.Length;
        Array.Copy(BitConverter.GetBytes((short)on), 0, fxw, iid, 2);
        iid += 2;
        on = fieldSet.lvb.Length;
        Array.Copy(BitConverter.GetBytes((short)on), 0, fxw, iid, 2);
        iid += 2;

        iid += TextDecoder.alfu(fxw, iid, fieldSet.lva);
        iid += TextDecoder.alfu(fxw, iid, fieldSet.lvb);
    }
}
