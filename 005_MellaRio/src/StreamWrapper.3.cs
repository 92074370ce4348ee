/// <summary>
/// Hands the parser, as a CollectionOwner, to the CellRecord base.
/// </summary>
internal class StreamWrapper : CellRecord
{
	internal StreamWrapper(ObjectHandle parser, object o)
		: base((CollectionOwner)parser, o)
	{
	}
}
