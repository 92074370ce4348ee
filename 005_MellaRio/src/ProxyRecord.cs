/// <summary>
/// Adds no members. It passes the factory, as a CollectionOwner, and the parent to XfRecord.
/// </summary>
internal class ProxyRecord : XfRecord
{
	internal ProxyRecord(ExcelObjectFactory factory, object parent) : base((CollectionOwner)factory, parent)
	{
	}
}
