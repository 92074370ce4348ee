/*
 * Builds a record of type 240 holding 8 bytes, or 12 when the fields have an extension. Bytes 0
 * and 1 hold Kind and SubKind, bytes 2–3 hold Key, bytes 4–5 stay zero, and bytes 6–7 hold the
 * entry count, which is zero when Entries is null.
 */
using System;

internal class LayoutRecord : PacketBase
{
    internal LayoutRecord(FieldSet fields)
    {
        this.SetRecordType((short)240);
        this.SetLength(8);
        if (fields.HasExtension())
            this.SetLength((short)((int)this.GetLength() + 4));
        this.Data = new byte[(int)this.GetLength()];
        this.Data[0] = fields.Kind;
        this.Data[1] = fields.SubKind;
        // Only the first two bytes of Key's encoding are copied.
        Array.Copy((Array)BitConverter.GetBytes(fields.Key), 0, (Array)this.Data, 2, 2);
        if (fields.Entries != null)
            Array.Copy((Array)BitConverter.GetBytes((ushort)fields.Entries.Count), 0, (Array)this.Data, 6, 2);
        if (fields.HasExtension())
        {
            // Bytes 8 to 11 exist only because the length was raised by 4 above.
            this.Data[8] = fields.Option1;
            this.Data[9] = fields.Option2;
            this.Data[10] = fields.Option3;
            this.Data[11] = fields.Option4;
        }
    }
}
