/*
 * Builds the data of a record whose type is set once in the constructor. Each write method
 * replaces RecordData with a new zeroed buffer sized by DataSize() after DataSize(12), so only the
 * last call's bytes remain.
 */
using System;

internal class BinaryRecordWriter : RecordBase2 {
    internal BinaryRecordWriter() {
        RecordType((short)2131);
    }
    internal void WriteRectangle(int left, int top, int right, int bottom) {
        DataSize(12);
        RecordData = new byte[DataSize()];
        RecordData[0] = 83;
        RecordData[1] = 8;
        // Each coordinate keeps only its low 16 bits, so 70000 becomes 4464. The four coordinates
        // go in machine byte order at offsets 4 to 11, and bytes 2 and 3 stay zero.
        Array.Copy(BitConverter.GetBytes((ushort)left), 0, RecordData, 4, 2);
        Array.Copy(BitConverter.GetBytes((ushort)top), 0, RecordData, 6, 2);
        Array.Copy(BitConverter.GetBytes((ushort)right), 0, RecordData, 8, 2);
        Array.Copy(BitConverter.GetBytes((ushort)bottom), 0, RecordData, 10, 2);
    }
    internal void WriteByte(int value) {
        DataSize(12);
        RecordData = new byte[DataSize()];
        RecordData[0] = 83;
        RecordData[1] = 8;
        RecordData[4] = (byte)value;
    }
    internal void WriteValue(int value) {
        DataSize(12);
        RecordData = new byte[DataSize()];
        RecordData[0] = 83;
        RecordData[1] = 8;
        RecordData[4] = (byte)value;
    }
}
