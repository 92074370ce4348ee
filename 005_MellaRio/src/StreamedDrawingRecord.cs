/*
 * Holds a drawing record body as raw bytes, reading exactly m_iLength bytes from the stream and
 * writing them back unchanged, with nothing read or written when the length is zero or negative.
 */
using System;
using System.Collections.Generic;
using System.IO;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.MsoDrawing;

[ClientTextboxAttribute(MsoRecords.msoUnknown)]
[CLSCompliant(false)]
internal class StreamedDrawingRecord : BiffRecord
{
    public StreamedDrawingRecord(BiffRecord parent) : base(parent)
    {
    }

    public StreamedDrawingRecord(BiffRecord parent, byte[] data, int offset) : base(parent, data, offset)
    {
    }

    public override void ParseData(Stream stream)
    {
        if (this.m_iLength > 0)
        {
            this.m_data = new byte[this.m_iLength];
            stream.Read(this.m_data, 0, this.m_iLength);
        }
    }

    public override void SerializeData(Stream stream, int offset, List<int> breaks, List<List<BiffRecordRaw>> records)
    {
        if (this.m_iLength > 0)
        {
            // The bytes go out exactly as they were read, so SerializeData ignores the offset,
            // breaks and records arguments.
            stream.Write(this.m_data, 0, this.m_iLength);
        }
    }

    /// <summary>
    /// This record always reports itself as 64-bit aligned.
    /// </summary>
    public override bool Is64bitAligned =>
        true;
}
