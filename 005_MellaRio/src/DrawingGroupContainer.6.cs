using System;
using MellaRio.Core.Parser.Biff_Records.MsoDrawing;

/// <summary>
/// Contains drawing group properties
/// </summary>
[RecordType(MsoRecords.msofbtDggContainer)]
[CLSCompliant(false)]
internal class DrawingGroupContainer : MsoContainerRecord
{
	/// <summary>
	/// Initializes a new instance of the <see cref="DrawingGroupContainer"/> class.
	/// </summary>
	/// <param name="parent">The parent.</param>
	public DrawingGroupContainer(MsoRecordBase parent)
		: base(parent)
	{
		duc(15);
	}

	/// <summary>
	/// Initializes a new instance of the <see cref="DrawingGroupContainer"/> class.
	/// </summary>
	/// <param name="parent">The parent.</param>
	/// <param name="data">The data.</param>
	/// <param name="iOffset">The i offset.</param>
	public DrawingGroupContainer(MsoRecordBase parent, byte[] data, int iOffset)
		: base(parent, data, iOffset)
	{
	}

	public DrawingGroupContainer(MsoRecordBase parent, byte[] data, int iOffset, RecordParent persist)
		: base(parent, data, iOffset, persist)
	{
	}
}
