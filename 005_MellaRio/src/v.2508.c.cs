/*
 * Drawing container record registered for msofbtDgContainer. All three constructors forward to
 * ContainerRecord, and only the one without byte data also calls fdu(15).
 */
using System;
using MellaRio.Core.Parser.Biff_Records.MsoDrawing;

[MsoRecordAttribute(MsoRecords.msofbtDgContainer)]
[CLSCompliant(false)]
internal class DgContainerRecord : ContainerRecord
{
	public DgContainerRecord(MsoRecord parent)
		: base(parent)
	{
		fdu(15);
	}

	public DgContainerRecord(MsoRecord parent, byte[] data, int offset)
		: base(parent, data, offset)
	{
	}

	public DgContainerRecord(MsoRecord parent, byte[] data, int offset, RecordContext context)
		: base(parent, data, offset, context)
	{
	}
}
