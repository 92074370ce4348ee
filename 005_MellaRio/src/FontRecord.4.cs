/*
 * Builds the payload of a record with type 0xC5 from a RecordSource: six two-byte fields copied
 * from the source, then either a two-byte 0xFFFF marker or a length-prefixed string. WriteRecord
 * sizes RecordData first and then fills it at fixed offsets, so the size formula and the write
 * steps must stay in step.
 */
using System;

internal class FontRecord : RecordBase2
{
    internal FontRecord()
    {
        RecordType = 0xC5;
    }

    internal void WriteRecord(RecordSource source)
    {
        int offset;

        // The 14 covers the twelve bytes of fixed fields plus the two-byte marker or length; the
        // string's own bytes are added only when acbq is set.
        DataSize = (short)(14 + (source.acbq == null ? 0 : 
            ShapeMath.aavm(source.acbu())));
        RecordData = new byte[DataSize];
        offset = 0;
        Array.Copy(BitConverter.GetBytes((short)source.acbr.amle()), 0, RecordData, offset, 2);
        Array.Copy(BitConverter.GetBytes((short)source.acbk), 0, RecordData, offset + 2, 2);
        Array.Copy(BitConverter.GetBytes((ushort)source.acbl), 0, 
            RecordData, offset + 4, 2);
        Array.Copy(BitConverter.GetBytes((short)source.acbm), 0, RecordData, offset + 
            6, 2);
        Array.Copy(BitConverter.GetBytes((short)source.acbn), 0, RecordData, offset + 
            8, 2);
        Array.Copy(BitConverter.GetBytes(source.acbo), 0, RecordData, offset + 10, 2);
        offset += 12;
        if(source.acbq == null)
        {
            RecordData[offset++] = byte.MaxValue;
            RecordData[offset++] = byte.MaxValue;
        }
        else
        {
            string name;

            name = source.acbu();
            // The prefix is name.Length, a character count, not the byte count that aavm added to
            // DataSize.
            Array.Copy(BitConverter.GetBytes((short)name.Length), 0, RecordData, 
                offset, 2);
            offset += 2;
            offset += BinaryStringWriter.agot(RecordData, offset, name);
        }
    }
}
