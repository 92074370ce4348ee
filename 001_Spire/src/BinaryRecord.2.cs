internal abstract partial class BinaryRecord
{
	protected int RecordType;
	protected int DataLength;
	protected byte[] Data;
	protected short LowNibble;
	protected short HighNibble;
	protected bool Continued;
	internal int Reserved;
	private int level;
	internal object Owner;

	internal int Level
	{
		get
		{
			return this.level;
		}
		set
		{
			this.level = value;
		}
	}

	internal BinaryRecord()
	{
	}
	/// <summary>
	/// RecordType and Owner are set before the abstract parse method runs on data, so an override
	/// can read them. The override runs before the derived class's constructor body, so nothing set
	/// up there is available to the parse.
	/// </summary>
	internal BinaryRecord(object owner, int recordType, int offset, int length, byte[] data)
	{
		this.RecordType = recordType;
		this.Owner = owner;
		this.__n5feceb66ffc86f38d952786c(data, offset, length);
	}

	protected abstract void __n5feceb66ffc86f38d952786c(byte[] data, int offset, int length);

	internal short Prefix
	{
		get
		{
			return this.LowNibble;
		}
		set
		{
			this.LowNibble = value;
		}
	}

	internal short Suffix
	{
		get
		{
			return this.HighNibble;
		}
		set
		{
			this.HighNibble = value;
		}
	}

	internal bool IsContinued
	{
		get
		{
			return this.Continued;
		}
		set
		{
			this.Continued = value;
		}
	}

	/// <summary>
	/// HighNibble goes into the bits above 4 and LowNibble into the low 4 bits. When Continued is
	/// set, the low nibble reads 15 whatever LowNibble holds. Example: HighNibble 3 and LowNibble 2
	/// give 0x32 (50), and with Continued set they give 0x3F (63).
	/// </summary>
	internal short Packed
	{
		get
		{
			if (this.Continued)
			{
				return (short)((this.HighNibble << 4) | 15);
			}
			return (short)((this.HighNibble << 4) | (this.LowNibble & 15));
		}
		set
		{
			this.__n4e07408562bedb8b60ce05c1(value);
		}
	}

	/// <summary>
	/// A low nibble of 15 marks the value as continued and stores LowNibble as 0, so 0x3F gives
	/// HighNibble 3, LowNibble 0 and Continued true. Any other low nibble is kept, so 0x32
	/// round-trips through Packed.
	/// </summary>
	internal void __n4e07408562bedb8b60ce05c1(short value)
	{
		this.Continued = (value & 15) == 15;
		if (!this.Continued)
		{
			this.LowNibble = (short)(value & 15);
			this.HighNibble = (short)(value >> 4);
		}
		else
		{
			this.LowNibble = 0;
			this.HighNibble = (short)(value >> 4);
		}
	}

	internal virtual void __n5feceb66ffc86f38d952786c(RecordVisitor visitor)
	{
	}

	internal abstract int __n5feceb66ffc86f38d952786c(int offset, byte[] buffer);

	internal abstract int __n4e07408562bedb8b60ce05c1();

	internal abstract int __n5feceb66ffc86f38d952786c();
}
