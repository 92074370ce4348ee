/// <summary>
/// Holds an item index, a parent link and a count of extra slots for a record with a 16-byte base
/// body, which WriteTo writes field by field, followed by four zero bytes per extra slot.
/// ParentLink is stored plus one so that 0 means none: setting 4 stores 5 and reads back 4, while
/// ushort.MaxValue stores 0.
/// </summary>
internal class IndexRecord : RecordBase
{
	internal IndexRecord(AccessMode2 mode)
	{
		this.reserved = 0;
		this.method_5(523);
		this.itemIndex = 0;
		this.parentLink = 0;
		this.enum560_0 = mode;
		this.method_1(16);
	}

	internal ushort ItemIndex
	{
		get
		{
			return (ushort)this.itemIndex;
		}
		set
		{
			this.itemIndex = (int)value;
		}
	}

	internal ushort ParentLink
	{
		get
		{
			if (this.parentLink == 0)
			{
				return ushort.MaxValue;
			}
			return (ushort)(this.parentLink - 1);
		}
		set
		{
			if (value == 65535)
			{
				this.parentLink = 0;
				return;
			}
			this.parentLink = (int)(value + 1);
		}
	}

	internal int ExtraCount
	{
		get
		{
			return this.extraCount;
		}
		set
		{
			this.extraCount = value;
		}
	}

	internal override void WriteTo(RecordWriter writer)
	{
		this.method_1((short)(this.method_0() + this.extraCount * 4));
		writer.method_9(this.method_4());
		writer.method_9(this.method_0());
		writer.method_7(this.reserved);
		writer.method_7(this.itemIndex);
		writer.method_7(this.parentLink);
		writer.method_7(this.reserved);
		if (this.ExtraCount != 0)
		{
			this.byte_0 = new byte[this.extraCount * 4];
			writer.method_3(this.byte_0);
		}
	}

	private int reserved;

	private int itemIndex;

	private int parentLink;

	private int extraCount;
}
