/// <summary>
/// Stores two unsigned 32-bit values as a record whose body is always 8 bytes. ReadFields fills
/// them from offset and offset + 4, and WriteFields writes them back at the same two positions and
/// returns RecordSize. The parameterless constructor passes dxk().ᜀ the same constant that
/// Signature returns and RecordSignature holds. ReadFields does not use its length argument.
/// </summary>
internal class DualValueRecord : RecordBase
{
	internal const int RecordSignature = 61737;

	private uint firstValue;

	private uint secondValue;

	public DualValueRecord()
	{
		dxk().ᜀ(61737);
	}

	internal DualValueRecord(object parent, int start, int count, int instance, byte[] data)
		: base(parent, start, count, instance, data)
	{
	}

	internal override int RecordSize()
	{
		return 8;
	}

	public uint FirstValue
	{
		get
		{
			return firstValue;
		}
		set
		{
			firstValue = value;
		}
	}

	public uint SecondValue
	{
		get
		{
			return secondValue;
		}
		set
		{
			secondValue = value;
		}
	}

	protected override void ReadFields(byte[] data, int offset, int length)
	{
		firstValue = (uint)sprᩣ.ᜄ(data, offset);
		secondValue = (uint)sprᩣ.ᜄ(data, offset + 4);
	}

	internal override int WriteFields(int offset, byte[] buffer)
	{
		sprᩣ.ᜁ(buffer, offset, (long)firstValue);
		sprᩣ.ᜁ(buffer, offset + 4, (long)secondValue);
		return RecordSize();
	}

	internal override int Signature()
	{
		return 61737;
	}
}
