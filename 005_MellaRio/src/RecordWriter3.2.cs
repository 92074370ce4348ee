/*
 * Builds a byte record from a RecordWriter7. It has a 6-byte header with kind, comparison code and
 * two lengths, then a block copied from record.Reader or 6 zero bytes, then one or two value
 * buffers with their first 2 bytes dropped. EncodeKind maps DataKind values to the single
 * comparison byte.
 */
using System;

internal class RecordWriter3 : PacketBase
{
    internal RecordWriter3()
    {
        fye((short)433);
    }

    #region Methods

    internal void WriteRecord(RecordWriter7 record)
    {
        Cell3 definition = record.Definition;
        // Base length is the 6-byte header plus either the reader's bytes or 6 blank bytes.
        // Example: no Reader and a 7-byte buffer give 12 + 5 = 17.
        int iLen = record.Reader == null ? 12 : record.Reader.fxz() + 6;
        int firstLength = 0;
        int secondLength = 0;
        RecordKind2 kind = definition.xtf;
        DataKind comparison = definition.xte;
        byte[] arrBuffer;

        // A payload overrides the definition and forces the Formula kind. Otherwise xua() runs
        // before xtv() supplies the buffer.
        if (record.Payload != null)
        {
            kind = RecordKind2.Formula;
            arrBuffer = record.Payload;
        }
        else
        {
            definition.xua();
            arrBuffer = definition.xtv();
        }

        // Formula records carry no comparison, which also keeps the second buffer out of the
        // record below.
        if (kind == RecordKind2.Formula)
            comparison = DataKind.None;

        iLen += arrBuffer.Length - 2;
        firstLength = arrBuffer.Length - 2;

        // Only CellValue records with a between-style comparison and a non-null second buffer get
        // a second length.
        if (kind == RecordKind2.CellValue && definition.xtz() != null &&
            (comparison == DataKind.Between || comparison == DataKind.NotBetween))
        {
            iLen += definition.xtz().Length - 2;
            secondLength = definition.xtz().Length - 2;
        }

        fya((short)iLen);
        fxw = new byte[(int)fxz()];
        iLen = 0;

        // Kinds other than CellValue and Formula leave byte 0 zero.
        switch (kind)
        {
            case RecordKind2.CellValue:
                fxw[iLen] = 1;
                break;

            case RecordKind2.Formula:
                fxw[iLen] = 2;
                break;
        }

        fxw[iLen + 1] = EncodeKind(comparison);
        iLen += 2;
        Array.Copy(BitConverter.GetBytes((Int16)firstLength), 0, fxw, iLen, 2);
        Array.Copy(BitConverter.GetBytes((Int16)secondLength), 0, fxw, iLen + 2, 2);
        iLen += 4;

        if (record.Reader != null)
        {
            Array.Copy(record.Reader.fyc(), 0, fxw, iLen, (int)record.Reader.fxz());
            iLen += record.Reader.fxz();
        }
        else
        {
            // Without a reader these 6 bytes stay zero, matching the 12-byte base length.
            iLen += 6;
        }

        Array.Copy(arrBuffer, 2, fxw, iLen, arrBuffer.Length - 2);
        iLen += arrBuffer.Length - 2;

        if (comparison == DataKind.Between || comparison == DataKind.NotBetween)
        {
            byte[] secondBuffer = definition.xtz();
            Array.Copy(secondBuffer, 2, fxw, iLen, secondBuffer.Length - 2);
            iLen += secondBuffer.Length - 2;
        }
    }

    /// <summary>
    /// Values not listed fall back to 0, the same code as None.
    /// </summary>
    internal static byte EncodeKind(DataKind kind)
    {
        switch (kind)
        {
            case DataKind.Between:
                return 1;

            case DataKind.Equal:
                return 3;

            case DataKind.Greater:
                return 5;

            case DataKind.GreaterOrEqual:
                return 7;

            case DataKind.Less:
                return 6;

            case DataKind.LessOrEqual:
                return 8;

            case DataKind.None:
                return 0;

            case DataKind.NotBetween:
                return 2;

            case DataKind.NotEqual:
                return 4;

            default:
                return 0;
        }
    }
    #endregion
}
