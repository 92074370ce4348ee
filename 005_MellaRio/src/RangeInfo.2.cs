/*
 * Holds a parent CellValue3, a flags value starting at 32765, two indexes and two reference
 * strings. CopyFrom copies only the flags.
 */
using System;
internal partial class RangeInfo
{
	internal CellValue3 Parent;
	internal short Flags;
	internal int FirstIndex;
	internal int LastIndex;
	internal string StartRef;
	internal string EndRef;
	internal RangeInfo(CellValue3 parent)
	{
		Parent = parent;
		Flags = 32765;
	}

	internal void CopyFrom(RangeInfo source)
	{
		Flags = source.Flags;
	}
}
