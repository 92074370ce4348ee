/*
 * Defines the composite record type registered for the drawing group container; all three
 * constructors hand their arguments to the base record, and only the parent-only constructor, used
 * for a record built without data, sets Version to 15.
 */
using System;
using MellaRio.Core.Parser.Biff_Records.MsoDrawing;

/// <summary>
/// MSO Record msoFBTdggContainer
/// </summary>
[CLSCompliant(false)]
[RecordTypeAttribute2(MsoRecords.msofbtDggContainer)]
internal class DrawingGroupRecord : CompositeRecord
{
	public DrawingGroupRecord(BiffRecord4 parent) : base(parent)
	{
		this.Version = 15;
	}

	public DrawingGroupRecord(BiffRecord4 parent, byte[] data, int pos) : base(parent, data, pos)
	{
	}

	public DrawingGroupRecord(BiffRecord4 parent, byte[] data, int pos, BiffRecordGetter context) : base(parent, data, pos, context)
	{
	}
}
