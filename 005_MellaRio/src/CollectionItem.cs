/// <summary>
/// Adds nothing beyond forwarding its four arguments to ExternNameEntry.
/// </summary>
internal class CollectionItem : ExternNameEntry
{
	internal CollectionItem(ErrorContext parent, object owner, ExternNameRecord record, int index) : base(parent, owner, record, index)
	{
	}
}
