using System.IO;

// ItemValue: one entry of a shape's property table (its id and its flag), written from its subclasses
// (FlagRecord, BinaryBlob, GridRecord) and its callers: this fragment holds no definition of it.
internal abstract class ItemValue
{
	private int id;
	private bool flag;

	internal ItemValue(int id, bool flag)
	{
		this.id = id;
		this.flag = flag;
	}

	internal int bxm()
	{
		return id;
	}

	internal bool bxn()
	{
		return flag;
	}

	// Writes the entry's fixed part.
	internal abstract void __n5feceb66ffc86f38d952786c(BinaryWriter writer);

	// The size in bytes of what the method above writes.
	internal abstract int __n5feceb66ffc86f38d952786c();
}
