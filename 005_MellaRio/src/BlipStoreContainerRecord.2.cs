/*
 * Blip store container record whose WriteBody passes fdw the current length of the array that
 * ntf() returns, then lets the base container write the body, so that value is refreshed at every
 * write.
 */
using System;
using System.Collections.Generic;
using System.IO;
using MellaRio.Core.Parser.Biff_Records;

[CLSCompliant(false)]
[MsoRecordAttribute(MellaRio.Core.Parser.Biff_Records.MsoDrawing.MsoRecords.msofbtBstoreContainer)]
internal class BlipStoreContainerRecord : ContainerRecord
{
	public BlipStoreContainerRecord(MsoRecord parent)
		: base(parent)
	{
		fdu(15);
		fdw(1);
	}

	public BlipStoreContainerRecord(MsoRecord parent, byte[] data, int offset)
		: base(parent, data, offset)
	{
	}

	public BlipStoreContainerRecord(MsoRecord parent, byte[] data, int offset, RecordContext context)
		: base(parent, data, offset, context)
	{
	}

	public override void WriteBody(Stream stream, int offset, List<int> breaks, List<List<BiffRecordRaw>> records)
	{
		// This must run before base.WriteBody so the refreshed value is already in place when the
		// base writes.
		fdw(ntf().Length);
		base.WriteBody(stream, offset, breaks, records);
	}
}
