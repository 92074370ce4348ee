/// <summary>
/// Wraps a byte array and reports its length, or zero when no array is set.
/// </summary>
internal class ByteBuffer2
{
	private byte[] payload;

	internal byte[] Payload
	{
		get
		{
			return payload;
		}
		set
		{
			payload = value;
		}
	}

	internal int PayloadLength
	{
		get
		{
			if (Payload != null)
			{
				return Payload.Length;
			}
			return 0;
		}
	}
}
