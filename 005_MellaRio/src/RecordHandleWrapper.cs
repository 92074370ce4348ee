/// <summary>
/// Passes its source, parent, info and index unchanged to ObjectHandleBase and adds no members.
/// </summary>
internal class RecordHandleWrapper : ObjectHandleBase
{
	internal RecordHandleWrapper(ContextSource source, object parent, RecordInfo info, int index)
		: base(source, parent, info, index)
	{
	}
}
