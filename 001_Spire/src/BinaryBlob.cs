using System.IO;

// BinaryBlob: a property-table entry that holds a block of bytes (its flag marks it complex), written from its
// callers and its subclass GridRecord: this fragment holds no definition of it. bxr() is the block's declared
// length, bxq() the bytes. Its fixed part is the header and that length; the bytes follow the table's fixed parts.
internal class BinaryBlob : ItemValue
{
	private int size;
	private byte[] data;

	internal BinaryBlob(int id, bool flag, int size) : base(id, flag)
	{
		this.size = size;
	}

	internal byte[] bxq()
	{
		return data;
	}

	internal int bxr()
	{
		return size;
	}

	internal void bxs(int size)
	{
		this.size = size;
	}

	internal void __n5feceb66ffc86f38d952786c(byte[] data)
	{
		this.data = data;
	}

	internal virtual void Read(BinaryReader reader)
	{
		data = reader.ReadBytes(size);
	}

	internal override void __n5feceb66ffc86f38d952786c(BinaryWriter writer)
	{
		int header = bxm();
		if (bxn())
		{
			header |= 32768;
		}
		writer.Write((short)header);
		writer.Write(size);
	}

	internal override int __n5feceb66ffc86f38d952786c()
	{
		return 6;
	}
}
