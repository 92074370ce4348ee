using System;
using MellaRio.Core.Parser.Biff_Records.MsoDrawing;

/// <summary>
/// Represents the msofbtDgg container
/// </summary>
[RecordType(MsoRecords.msofbtDggContainer)]
[CLSCompliant(false)]
internal class DrawingGroupContainer : MsoContainer
{
	/// <summary>
	/// Initializes a new instance of the <see cref="DrawingGroupContainer"/> class.
	/// </summary>
	/// <param name="parent">The parent.</param>
	public DrawingGroupContainer( MsoRecord parent) : base (parent)
	{
		Add(15);
	}

	/// <summary>
	/// Initializes a new instance of the <see cref="DrawingGroupContainer"/> class.
	/// </summary>
	/// <param name="parent">The parent.</param>
	/// <param name="src">The SRC.</param>
	/// <param name="offset">The offset.</param>
	public DrawingGroupContainer( MsoRecord parent, byte[] src, int offset ) : base( parent, src, offset )
	{
	}

	/// <summary>
	/// Initializes a new instance of the <see cref="DrawingGroupContainer"/> class.
	/// </summary>
	/// <param name="parent">The parent.</param>
	/// <param name="src">The SRC.</param>
	/// <param name="offset">The offset.</param>
	/// <param name="processRecord">The process record.</param>
	public DrawingGroupContainer( MsoRecord parent, byte[] src, int offset, RecordFactory processRecord ) : base( parent, src, offset, processRecord)
	{
	}
}
