/// <summary>
/// A control-kind Cell4 built over a shape collection; CopyFrom hands copying to the base.
/// </summary>
internal class ControlRecord : Cell4
{
	internal ControlRecord(ShapeCollection shapes) : base(shapes, ObjectKind.Control, (object)shapes)
	{
	}

	internal void CopyFrom(ControlRecord source, CellFormat9 format)
	{
		CopyProperties((Cell4)source, format);
	}
}
