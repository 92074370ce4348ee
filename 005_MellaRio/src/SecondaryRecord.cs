/*
 * SXEXTRULEITM record on a CellList, adding nothing to its base.
 */
#pragma warning disable
internal class SecondaryRecord : RecordBase
{
	internal SecondaryRecord(CellList book)
		: base(book, RecordKind3.SXEXTRULEITM, book)
	{
	}
}
