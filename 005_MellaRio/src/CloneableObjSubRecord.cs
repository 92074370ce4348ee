/*
 * Keeps an object subrecord's bytes as they were read and writes them back after a type and length
 * header. It also exposes the first 16-bit word of that data. Cloning gives the copy its own byte
 * array.
 */
using System;
[System.CLSCompliant(false)]
internal partial class CloneableObjSubRecord : ObjSubRecord, System.ICloneable {
    // The subrecord's data as it was read, written back unchanged, and its first 16-bit word.
    private short firstWord;
    private byte[] rawData;

    public short GetFirstWord() {
        return firstWord;
    }

    [System.CLSCompliant(false)]
    public CloneableObjSubRecord(MellaRio.Core.Parser.Biff_Records.ObjRecords.TObjSubRecordType type, ushort length, byte[] data) : base(type, length, data) {
    }

    protected override void ParseData(byte[] data) {
        // A zero-length subrecord gets length 2 and a zeroed 2-byte buffer, so GetInt16 at offset
        // 0 always has two bytes to read.
        if (GetLength() == 0) {
            SetLength(2);
            data = new byte[GetLength()];
        }
        // Cloning the input means later changes to the caller's array do not reach the stored
        // bytes.
        rawData = (byte[])data.Clone();
        firstWord = MellaRio.Core.Parser.Biff_Records.BiffRecordRaw.GetInt16(data, 0);
    }

    public override void WriteData(MellaRio.Core.Parser.Biff_Records.DataProvider provider, int offset) {
        provider.WriteInt16(offset, (short)GetRecordType());
        offset += 2;
        // The length field is written as the constant 2, and the whole of rawData follows it.
        provider.WriteInt16(offset, 2);
        offset += 2;
        provider.WriteBytes(offset, rawData, 0, rawData.Length);
    }

    public override object CloneRecord() {
        CloneableObjSubRecord clone = (CloneableObjSubRecord)base.Clone();
        // The clone takes its rawData from ArrayCopier.CopyBytes rather than keeping the field as
        // base.Clone left it.
        clone.rawData = ArrayCopier.CopyBytes(rawData);
        return clone;
    }

    public override int GetFixedSize(MellaRio.ExcelVersion version) {
        return 6;
    }
}
