/*
 * Fills byte buffers for record 2206, whose id 0x089E is written little-endian into the first two
 * bytes. WriteRawPayload wraps arbitrary bytes. WriteRecordHeader and WriteRecordFooter each lay
 * out one tagged field at offset 20 through the static field writers.
 */
using System;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;

internal class WorkbookPropRecord : RecordBase
{
    internal WorkbookPropRecord()
    {
        SetRecordId(2206);
    }

    internal void WriteRawPayload(byte[] payload)
    {
        // The payload length goes at offset 12 and the payload starts at 16, so a 5-byte payload
        // makes a 25-byte record.
        SetLength((short)(20 + payload.Length));
        Data = new byte[GetLength()];
        Data[0] = 0x9E;
        Data[1] = 0x08;
        Array.Copy(System.BitConverter.GetBytes(payload.Length), 0, Data, 12, 4);
        Array.Copy(payload, 0, Data, 16, payload.Length);
    }
    internal void WriteRecordHeader(CellBinder _type)
    {
        SetLength(30);

        Data = new byte[GetLength()];

        // record id
        Data[0] = 0x9E;
        Data[1] = 0x08;

        int dataPos = 12;

        // data/length
        Data[dataPos] = 10;
        // Skips the 4-byte length plus 2 more bytes, so dataPos is 18, then 20 after the next
        // write, where the field starts.
        dataPos += 4 + 2;

        Data[dataPos] = 4;
        dataPos += 2;

        WriteBoolField(_type.IsDefault() == false, (byte)('R' & 0xFF), Data, dataPos);
    }
    internal void WriteRecordFooter(CellBinder _type)
    {
        SetLength(32);
        Data = new byte[GetLength()];

        // record id
        Data[0] = 0x9E;
        Data[1] = 0x08;

        int dataPos = 12;

        // data/length
        Data[dataPos] = 12;
        dataPos += 4 + 2;

        Data[dataPos] = 4;
        dataPos += 2;

        WriteIntField((int)_type.GetValue(), (byte)('Q' & 0xFF), Data, dataPos);
    }


    /// <summary>
    /// Writes length 4 at dataPos, the tag two bytes later and the value's bytes from dataPos + 4,
    /// then returns 8, the bytes the field spans.
    /// </summary>
    internal static int WriteIntField(int value, byte tag, byte[] data, int dataPos)
    {
        data[dataPos] = 4;//length
        data[dataPos + 2] = tag;
        Array.Copy(System.BitConverter.GetBytes(value), 0, data, dataPos + 4, 4);
        return 4 + 4;
    }

    internal static int WriteBoolField(bool value, byte tag, byte[] data, int dataPos)
    {
        data[dataPos] = 2;//length
        data[dataPos + 2] = tag;
        if (value)
            data[dataPos + 4] = 0;
        return 2 + 4;
    }

}
