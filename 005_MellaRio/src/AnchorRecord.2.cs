/*
 * Holds the four integers of an msofbtAnchor drawing record and moves them between the properties
 * and a stream. ReadData fills them first to fourth, and WriteData emits them in that same order.
 * A record that is written and then read back therefore keeps each value in its own property.
 */
using System;
using System.Collections.Generic;
using System.IO;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;

[ClientTextboxAttribute(MellaRio.Core.Parser.Biff_Records.MsoDrawing.MsoRecords.msofbtAnchor)]
[CLSCompliant(false)]
internal partial class AnchorRecord : BiffRecordBase
{
    public int FirstValue
    {
        get
        {
            return this.aoyz;
        }
        set
        {
            this.aoyz = value;
        }
    }

    public int SecondValue
    {
        get
        {
            return this.aoza;
        }
        set
        {
            this.aoza = value;
        }
    }

    public int ThirdValue
    {
        get
        {
            return this.aozb;
        }
        set
        {
            this.aozb = value;
        }
    }

    public int FourthValue
    {
        get
        {
            return this.aozc;
        }
        set
        {
            this.aozc = value;
        }
    }

    public AnchorRecord(BiffRecordBase parent)
        : base(parent)
    {
    }

    public AnchorRecord(BiffRecordBase parent, byte[] data, int offset)
        : base(parent, data, offset)
    {
    }

    public override void WriteData(
        Stream stream,
        int offset,
        List<int> lengths,
        List<List<BiffRecordRaw>> records)
    {
        // The length set here and the value from GetRecordSize are both 16. Keep them in step with
        // each other and with the number of values written below, or the size reported for the
        // record will disagree with what is emitted.
        this.m_iLength = 16;
        BiffRecordBase.fck(stream, this.aoyz);
        BiffRecordBase.fck(stream, this.aoza);
        BiffRecordBase.fck(stream, this.aozb);
        BiffRecordBase.fck(stream, this.aozc);
    }

    public override void ReadData(Stream stream)
    {
        // The read order must mirror the write order in WriteData. Swapping any two of these lines
        // would move values between the properties.
        this.aoyz = BiffRecordBase.fcn(stream);
        this.aoza = BiffRecordBase.fcn(stream);
        this.aozb = BiffRecordBase.fcn(stream);
        this.aozc = BiffRecordBase.fcn(stream);
    }

    public override int GetRecordSize(ExcelVersion version)
    {
        return 16;
    }
}
