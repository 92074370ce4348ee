/*
 * MsoRecord type tagged msoUnknown that carries its body as opaque bytes. ReadBody reads m_iLength
 * bytes into RecordData, WriteBody writes the same count back, and UsesRawData returns true.
 */
using System;
using System.Collections.Generic;
using System.Security.Permissions;
using MellaRio.Core;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.MsoDrawing;
using MellaRio;
using MellaRio.Core.Spreadsheet;
using System.IO;
using System.Runtime;

[MsoRecordAttribute(MsoRecords.msoUnknown)]
[CLSCompliant(false)]
internal class RawBlobRecord : MsoRecord
{
    public RawBlobRecord(MsoRecord parent) : base(parent)
    {
    }

    public RawBlobRecord(MsoRecord parent, byte[] buffer, int offset) : base(parent, buffer, offset)
    {
    }

    public override void ReadBody(Stream stream)
    {
        // With a zero length nothing is read and RecordData is left as it was.
        if (m_iLength > 0)
        {
            RecordData = new byte[m_iLength];
            stream.Read(RecordData, 0, m_iLength);
        }
    }

    public override void WriteBody(Stream stream, int offset, List<int> breaks, List<List<BiffRecordRaw>> records)
    {
        if (m_iLength > 0)
        {
            stream.Write(RecordData, 0, m_iLength);
        }
    }

    public override bool UsesRawData
    {
        get { return true; }
    }
}
