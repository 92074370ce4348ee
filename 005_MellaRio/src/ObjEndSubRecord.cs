/*
 * Represents the ftEnd object sub-record, which reads no body and always reports a size of 4
 * bytes, equal to HeaderSize, whatever the version.
 */
using System;
using MellaRio.Core.Parser.Biff_Records.ObjRecords;
using MellaRio.Core.Parser.Biff_Records;

[CLSCompliant(false)]
internal class ObjEndSubRecord:ObjSubRecord
{
    const int DefaultSize = 4;
    public ObjEndSubRecord():base(TObjSubRecordType.ftEnd)
    {
    }

    public ObjEndSubRecord(TObjSubRecordType type, ushort flags, byte[] data)
        :base(type, flags, data)
    {
    }
    
    protected override void ReadData(byte[] data)
    {
    }
    public override int GetSize(MellaRio.ExcelVersion version)
    {
        return DefaultSize;
    }
}
