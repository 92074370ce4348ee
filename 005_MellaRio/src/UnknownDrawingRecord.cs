/*
 * Keeps a drawing record of unrecognised type as raw bytes so it can be written back unchanged.
 * ReadData copies m_iLength bytes from the stream into data, WriteData writes that many bytes of
 * data back, and StoresRawData reports true.
 */
using System;
using System.Collections.Generic;
using System.IO;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.MsoDrawing;
using System.Runtime;

[DrawingRecordType(MsoRecords.msoUnknown)]
[CLSCompliant(false)]
internal partial class UnknownDrawingRecord : BiffRecordBase
{

public UnknownDrawingRecord(BiffRecordBase record) : base(record)
{
}

public UnknownDrawingRecord(BiffRecordBase header, byte[] bytes, int offset)  : base(header, bytes, offset)
{
}


public override void ReadData(Stream stream)
{
// With a zero length no buffer is allocated, and WriteData also writes nothing.
if (m_iLength > 0)
{
            data = new byte[m_iLength];
stream.Read(data, 0, m_iLength);

}
}
public override void WriteData(Stream stream, int lstStart, List<int> lstStartAdd,
			List<List<BiffRecordRaw>> lstRecordContinue)
		{
if (m_iLength > 0)
{
                stream.Write(data, 0, m_iLength);
       } // if
		}
public override bool StoresRawData
{
get
{
return true;
}

}
}
