/*
 * Models a drawing group container record as a token group. It can be built empty, or from record
 * data at a pointer with an optional drawing context, which is passed to the base.
 */
using System;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.MsoDrawing;

[DrawingRecordType(MsoRecords.msofbtDggContainer), CLSCompliant(false)]
internal class DrawingGroupContainer : TokenGroup
{
	public DrawingGroupContainer(BiffRecordBase parent)
		: base(parent)
	{
		// Only an empty container sets its header format number to 15. The parsing constructors
		// leave the header as the base sets it.
		Header.FormatNum = 15;
	}

	public DrawingGroupContainer(BiffRecordBase parent, byte[] recordData, int pointer)
		: base(parent, recordData, pointer)
	{
	}

	public DrawingGroupContainer(BiffRecordBase parent, byte[] recordData, int pointer, DrawingContext context)
		: base(parent, recordData, pointer, context)
	{
	}

}
