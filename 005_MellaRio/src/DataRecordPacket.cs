/*
 * Fills the payload of a type-2175 record for one node's cell range, using one of three layouts: a
 * UTF-16 text value, an entity record's fields, or a short fixed block. Each layout begins with
 * the 12-byte range header from WriteRangeHeader. Each Write method adds its size to the current
 * length and reallocates Data before writing.
 */
using System;
using System.Text;

internal class DataRecordPacket : PacketBase
{
    internal DataRecordPacket()
    {
        SetRecordType(2175);
        SetLength(12);
    }

    internal void WriteText(NodeEntry node, object value)
    {
        string text = value.ToString();
        byte[] bytes = Encoding.Unicode.GetBytes(text);
        // The length grows by 11 plus the text bytes. "abc" gives 12 + 11 + 6 = 29, with the
        // characters starting at offset 23.
        SetLength((short)(GetLength() + (short)(11 + bytes.Length)));
        Data = new byte[GetLength()];
        int offset = WriteRangeHeader(node.GetOwner().GetCell().GetRange());
        Data[offset] = 6;
        Data[offset + 1] = 2;
        // The character count is stored in one byte, so it wraps past 255.
        Data[offset + 2] = (byte)(bytes.Length / 2);
        // Offset 15 is set to 1 only when the text contains neither '?' nor '*'.
        if (text.IndexOf('?') < 0 && text.IndexOf('*') < 0)
        {
            Data[offset + 3] = 1;
        }
        offset += 10;
        Data[offset] = 1;
        offset++;
        Array.Copy(bytes, 0, Data, offset, bytes.Length);
    }

    internal void WriteRecord(NodeEntry node, EntityRecord record)
    {
        SetLength((short)(GetLength() + 24));
        Data = new byte[GetLength()];
        int offset = WriteRangeHeader(node.GetOwner().GetCell().GetRange());
        Array.Copy(BitConverter.GetBytes((short)record.GetId()), 0, Data, offset, 2);
        Array.Copy(BitConverter.GetBytes((short)record.GetSubtype()), 0, Data, offset + 2, 2);
        Array.Copy(BitConverter.GetBytes(record.GetDataId()), 0, Data, offset + 4, 4);
        Array.Copy(BitConverter.GetBytes((short)record.GetPosition()), 0, Data, offset + 8, 2);
        Array.Copy(BitConverter.GetBytes((short)record.GetStyle()), 0, Data, offset + 10, 2);
        Array.Copy(BitConverter.GetBytes((short)record.GetCount()), 0, Data, offset + 12, 2);
        offset += 20;

        // Kinds not listed here leave the four bytes at offsets 32 to 35 as zero.
        int code = 0;
        switch (record.GetKind())
        {
            case RecordKind.Default:
                code = 2;
                break;
            case RecordKind.Numeric:
                code = 3;
                break;
            case RecordKind.Text:
                code = 4;
                break;
            case RecordKind.Logical:
                code = 1;
                break;
            case RecordKind.Error:
                code = 5;
                break;
        }

        if (code != 0)
        {
            Array.Copy(BitConverter.GetBytes(code), 0, Data, offset, 4);
        }
    }

    internal void WriteHeader(NodeEntry node)
    {
        SetLength((short)(GetLength() + 10));
        Data = new byte[GetLength()];
        int offset = WriteRangeHeader(node.GetOwner().GetCell().GetRange());
        Data[offset] = 12;
        Data[offset + 1] = 2;
    }

    /// <summary>
    /// Writes the first two bytes of each bound's BitConverter form at offsets 4 to 11, then
    /// returns 12, the offset where callers start their own fields.
    /// </summary>
    private int WriteRangeHeader(CellRange3 range)
    {
        Data[0] = 127;
        Data[1] = 8;
        Data[2] = 1;
        Array.Copy(BitConverter.GetBytes(range.FirstRow), 0, Data, 4, 2);
        Array.Copy(BitConverter.GetBytes(range.LastRow), 0, Data, 6, 2);
        Array.Copy(BitConverter.GetBytes(range.FirstColumn), 0, Data, 8, 2);
        Array.Copy(BitConverter.GetBytes(range.LastColumn), 0, Data, 10, 2);
        return 12;
    }
}
