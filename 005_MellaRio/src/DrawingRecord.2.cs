/*
 * Handles a drawing record by keeping its body as raw bytes: parsing copies m_iLength bytes from
 * the stream into m_data, and writing emits those bytes back unchanged.
 */
using System;
using System.IO;
using System.Collections.Generic;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.MsoDrawing;

[CLSCompliant(false)]
[MsoUnknownRecordAttribute(MsoRecords.msoUnknown)]
internal class DrawingRecord : BaseDrawingRecord
{
    public DrawingRecord(BaseDrawingRecord parent)
        : base(parent)
    {
    }

    public DrawingRecord(BaseDrawingRecord parent, byte[] data, int offset)
        : base(parent, data, offset)
    {
    }

    public override void ParseStructure(Stream stream)
    {
        // A zero or negative length leaves m_data unset.
        if (m_iLength > 0)
        {
            m_data = new byte[m_iLength];
            stream.Read(m_data, 0, m_iLength);
        }
    }

    public override void InfillInternalData(Stream stream, int offset, List<int> breaks, List<List<BiffRecordRaw>> records)
    {
        // Writes nothing for a zero or negative length, matching the parse step; offset, breaks
        // and records are unused.
        if (m_iLength > 0)
        {
            stream.Write(m_data, 0, m_iLength);
        }
    }

    public override bool StoresRawData
    {
        get
        {
            return true;
        }
    }
}
