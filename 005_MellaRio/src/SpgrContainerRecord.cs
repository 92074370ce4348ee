/*
 * Shape group container record: each constructor hands its arguments to the Escher container base,
 * and only the parent-only constructor also sets Version itself.
 */
using System;
using MellaRio.Core.Parser.Biff_Records.MsoDrawing;

/// <summary>
/// Shape group container record.
/// </summary>
[CLSCompliant(false)]
[MsoRecord(MsoRecords.msofbtSpgrContainer)]
internal class SpgrContainerRecord : EscherContainer
{
	public SpgrContainerRecord(BiffRecord parent) : base(parent)
	{
		// The buffer-based constructors leave Version to the base.
		Version = 0x0f;
	}

    public SpgrContainerRecord(BiffRecord parent, byte[] buffer, int offset)
        : base(parent, buffer, offset)
	{
	}
    public SpgrContainerRecord(BiffRecord parent, byte[] buffer, int offset, RecordContext2 recordFactory)
        : base(parent, buffer, offset, recordFactory)
	{
	}
}
