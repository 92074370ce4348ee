/*
 * Keeps a checkbox subrecord's check state as a single byte. ParseData takes it from the first
 * data byte, the getter and setter convert it to and from CheckState, and WriteData emits a fixed
 * 16-byte layout around it.
 */
using System;
[System.CLSCompliant(false)]
internal partial class CheckBoxRecord : ObjSubRecord {
    public MellaRio.CheckState GetCheckState() {
        return (MellaRio.CheckState)checkState;
    }

    public void SetCheckState(MellaRio.CheckState value) {
        checkState = (byte)value;
    }

    public CheckBoxRecord() : base(MellaRio.Core.Parser.Biff_Records.ObjRecords.TObjSubRecordType.ftCbls) {
    }

    public CheckBoxRecord(MellaRio.Core.Parser.Biff_Records.ObjRecords.TObjSubRecordType type, ushort length, byte[] data) : base(type, length, data) {
    }

    /// <summary>
    /// A null array throws, and only data[0] is read, so an empty array fails with an index error.
    /// </summary>
    protected override void ParseData(byte[] data) {
        if (data == null) {
            throw new System.ArgumentNullException(MellaRio.Core.Parser.Biff_Records.FilePassRecord.b("", 18));
        }
        checkState = data[0];
    }

    public override void WriteData(MellaRio.Core.Parser.Biff_Records.DataProvider provider, int offset) {
        provider.WriteInt16(offset, (short)GetRecordType());
        offset += 2;
        // The length field counts the bytes after the 2-byte type and 2-byte length that precede
        // it, which is why 4 is subtracted.
        short length = (short)(GetStoreSize(MellaRio.ExcelVersion.Version97to2003) - 4);
        provider.WriteInt16(offset, length);
        offset += 2;
        provider.WriteByte(offset, checkState);
        offset++;
        // Everything after the state byte is constant: two zero ints, then the bytes 0, 3 and 0,
        // whatever the parsed data held.
        provider.WriteInt32(offset, 0);
        offset += 4;
        provider.WriteInt32(offset, 0);
        offset += 4;
        provider.WriteByte(offset, 0);
        offset++;
        provider.WriteByte(offset, 3);
        offset++;
        provider.WriteByte(offset, 0);
    }

    public override int GetFixedSize(MellaRio.ExcelVersion version) {
        return 16;
    }
}
