/*
 * Drawing shape of the group kind whose copying defers wholly to the base shape.
 */
using MellaRio.Core.Parser.Biff_Records;

internal class GroupRecord : DrawingShapeBase
{
	internal GroupRecord(DrawingEnvironment A_0)
		: base(A_0, RecordKind2.Group, A_0)
	{
	}

	internal void CopyFrom(GroupRecord A_0, CopyContext A_1)
	{
		base.CopyFrom(A_0, A_1);
	}
}
