/*
 * RangeRecord packs a data source's bounds and payload bytes into one buffer, an 8-byte header
 * followed by the payload; RecordTableState holds label, value-range and prefix/suffix fields.
 */
using System;
using MellaRio.Core.Spreadsheet.Collections;

internal class RangeRecord : GzipWriterBase
{
    internal RangeRecord()
    {
        base.fww(1212);
    }

    internal void FillRecordData(RecordDataSource A_0)
    {
        byte[] array = A_0.aded();
        // The 8 extra bytes are the header written below.
        base.fws((short)(array.Length + 8));
        base.fwo = new byte[base.fwr()];
        CellBounds bounds = A_0.adeb();
        Array.Copy(BitConverter.GetBytes((ushort)bounds.addo), 0, base.fwo, 0, 2);
        Array.Copy(BitConverter.GetBytes((ushort)bounds.addp), 0, base.fwo, 2, 2);
        base.fwo[4] = (byte)bounds.addq;
        base.fwo[5] = (byte)bounds.adds;
        // Byte 7 holds the product of both inclusive spans, for example 2..4 by 1..3 gives 3 * 3 =
        // 9, truncated to one byte; byte 6 stays zero.
        base.fwo[7] = (byte)((bounds.addp - bounds.addo + 1) * (bounds.adds - bounds.addq + 1));
        // The payload starts right after the header, at offset 8.
        Array.Copy(array, 0, base.fwo, 8, array.Length);
    }
}

internal partial class RecordTableState
{
    internal string LabelText;

    internal double MinValue;

    internal double MaxValue;

    internal string Prefix;

    internal string Suffix;

    public RecordTableState()
    {
        short flags = 14;
        LabelText = RecordTableEnumerator.b(String.Empty, flags);
        Suffix = RecordTableEnumerator.b(String.Empty, flags);
    }
}
