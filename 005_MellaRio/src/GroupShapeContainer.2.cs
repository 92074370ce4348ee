/*
 * Declares a shape-group container record whose constructors all pass their arguments to
 * ContainerRecord; two of them load it from a byte array at an offset.
 */
using System;
using MellaRio.Core.Parser.Biff_Records.MsoDrawing;

/// <summary>
/// Represent container of group of shapes
/// </summary>
[CLSCompliant(false)]
[MsoRecordAttribute(MsoRecords.msofbtSpgrContainer)]
internal partial class GroupShapeContainer : ContainerRecord
{
	public GroupShapeContainer(MsoRecord shapecontainer)
		: base(shapecontainer)
	{
		// Only this constructor, which builds a new record, sets version 15 here.
		SetVersion(15);
	}

	public GroupShapeContainer(MsoRecord shapecontainer, byte[] data, int offset)
		: base(shapecontainer, data, offset) { }

	public GroupShapeContainer(MsoRecord shapes, byte[] data, int offset, EscherLoadContext parent)
		: base(shapes, data, offset, parent) { }
}
