/*
 * Builds a record buffer holding a format's index and text, sized from the text's length.
 */
using System;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;

internal class RowWriterBase : BaseRecord
{
    internal RowWriterBase()
    {
        Code = 651;
    }

    internal void WriteRow(Workbook4 format)
    {
        string strToWrite = format.GetText();
        // The buffer is 14 fixed bytes plus two per character, so a 3-character text gives 20
        // bytes, with the string written from offset 10.
        int len = 14;
        if (strToWrite != null)
            len += strToWrite.Length * 2;

        Buffer = new byte[len];
        WriteValue(Buffer, 2, format.GetIndex());
        int pos = 10;
        PrimitiveReader.WriteString(Buffer, ref pos, strToWrite);
    }
}
