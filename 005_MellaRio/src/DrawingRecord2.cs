/*
 * A fixed 8-byte drawing record body: a uint drawing id (alrq) followed by an int shape count
 * (alrr), each exposed through a get/set pair. Read and Write handle the two fields in the same
 * order, and GetRecordSize2 reports 8 for every version.
 */
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.MsoDrawing;
using System.Collections.Generic;
using System.IO;
using System;

[CLSCompliant(false), RecordTypeAttribute2(MsoRecords.msofbtDg)]
internal partial class DrawingRecord2 : BiffRecord4
{
    public DrawingRecord2(BiffRecord4 mainRaw) : base(mainRaw)
    {
        // A newly built record starts with instance 1; parsed records keep what the base
        // constructor set.
        Instance(1);
    }

    public DrawingRecord2(BiffRecord4 mainRaw, byte[] rawData, int pos) : base(mainRaw, rawData, pos)
    {
    }

    public uint GetDrawingId()
    {
        return alrq;
    }

    public void SetDrawingId(uint value)
    {
        alrq = value;
    }

    public int GetShapeCount()
    {
        return alrr;
    }

    public void SetShapeCount(int value)
    {
        alrr = value;
    }

    public override void Write(Stream mainStream, int iLength, List<int> arrContLengths, List<List<BiffRecordRaw>> arrOfArrContinues)
    {
        // Sets m_iLength to the 8 bytes the two 4-byte fields take, matching GetRecordSize2;
        // iLength and the continuation lists are not consulted.
        m_iLength = 8;
        BiffRecord4.WriteUInt32(mainStream, alrq);
        BiffRecord4.WriteInt32(mainStream, alrr);
    }

    public override void Read(Stream mainStream)
    {
        // The fields must be read in the order Write emits them, id then count, or the two values
        // would be swapped.
        alrq = BiffRecord4.ReadUInt32(mainStream);
        alrr = BiffRecord4.ReadInt32(mainStream);
    }

    public override int GetRecordSize2(ExcelVersion version)
    {
        return 8;
    }
}
