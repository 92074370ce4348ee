/*
 * Passes a parent container and its data unchanged to the record collection base.
 */
namespace MellaRio
{
	internal class ItemWrapper : XfRecordCollection
	{
		internal ItemWrapper(ParentContainer o, object data)
			: base(o, data)
		{ }
	}
}
