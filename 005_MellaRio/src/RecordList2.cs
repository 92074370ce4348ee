/*
 * Keeps an ordered list of raw byte-array records and builds or edits short record sequences in
 * it. Records are told apart by their first two bytes. An options record starts with 0, 2 and
 * holds a 32-bit value at offset 2, and an 8-byte record with byte 1 set to 255 is appended after
 * it. The hidden state is bit 256 of the first options record found.
 */
using System;
using System.Collections;
internal partial class RecordList2 : System.Collections.CollectionBase
{
    internal void AddRecord(byte[] record)
    {
        InnerList.Add(record);
    }

    public byte[] this[int index]
    {
        get
        {
            return ((byte[])(InnerList[index]));
        }
    }

    /// <summary>
    /// Appends three records: one with context.amen at offset 2, one with four 0xff bytes at offset
    /// 8 and the converted context.ameo date at offset 14, and the 8-byte 255 record.
    /// </summary>
    internal void AddWindowRecords(BindingContext context)
    {
        byte[] record = null;
        DateTime date;
        record = new byte[8];
        record[0] = 3;
        record[2] = 1;
        Array.Copy(BitConverter.GetBytes(context.amen), 0, record, 2, 4);
        InnerList.Add(record);
        record = new byte[24];
        record[0] = 3;
        record[1] = 2;
        record[8] = record[9] = record[10] = record[11] = 0xff;
        record[12] = 2;
        date = context.ameo;
        Array.Copy(BitConverter.GetBytes(DateConverter.avgo(date, false)), 0, record, 14, 8);
        InnerList.Add(record);
        record = new byte[8];
        record[0] = 3;
        record[1] = 0xff;
        InnerList.Add(record);
    }

    internal void AddStringRecord(CellRecord14 cell)
    {
        byte[] record = null;
        string text = cell.Expression();
        // The text length is written as a 16-bit value at offsets 2 and 8, and StringDecoder.algp
        // writes the text itself from offset 10.
        int length = 10 + NameValidator.bbkk(text);
        record = new byte[length];
        Array.Copy(BitConverter.GetBytes(((System.Int16)(text.Length))), 0, record, 2, 2);
        Array.Copy(BitConverter.GetBytes(((System.Int16)(text.Length))), 0, record, 8, 2);
        StringDecoder.algp(record, 10, text);
        InnerList.Add(record);
        record = new byte[8] {0, 2, 1, 65, 0, 0, 0,
            0};
        InnerList.Add(record);
        record = new byte[8];
        record[1] = 255;
        InnerList.Add(record);
    }

    internal uint ReadOptions()
    {
        foreach (byte[] record in InnerList)
        {
            if (record[0] == 0 && record[1] == 2)
            {
                return BitConverter.ToUInt32(record, 2);
            }
        }

        // With no options record present, the result is 16641, the value the default bytes 1, 65,
        // 0, 0 used by WriteOptions give on a little-endian machine.
        return 16641;
    }

    internal void WriteOptions(uint options)
    {
        for (int i = 0; i < InnerList.Count; i++)
        {
            byte[] existing = (byte[])InnerList[i];
            if (existing[0] == 0 && existing[1] == 2)
            {
                Array.Copy(BitConverter.GetBytes(options), 0, existing, 2, 4);
                return;
            }
        }

        // When no options record exists, a new one is appended with its 255 record after it.
        byte[] record = new byte[8] {0, 2, 1, 65, 0, 0, 0,
            0};
        Array.Copy(BitConverter.GetBytes(options), 0, record, 2, 4);
        InnerList.Add(record);
        byte[] terminator = new byte[8];
        terminator[1] = 255;
        InnerList.Add(terminator);
    }

    internal bool IsHidden()
    {
        return ((ReadOptions() & 256) != 0);
    }

    internal void SetHidden(bool hidden)
    {
        if (hidden)
        {
            WriteOptions((ReadOptions() | 256));
        }
        else
        {
            // The mask 0xfffffeff clears only bit 256 and keeps every other option bit.
            WriteOptions((ReadOptions() & 0xfffffeff));
        }
    }

    internal void CopyFrom(RecordList2 source)
    {
        for (int i = 0; i < source.Count; i++)
        {
            byte[] original = source[i];
            // Each record gets its own new array, so later edits to one list's records do not
            // change the other list.
            byte[] copy = new byte[original.Length];
            Array.Copy(original, copy, original.Length);
            AddRecord(copy);
        }
    }
}
