/// <summary>
/// Holds one byte array that is set and read through the paired Payload methods; PayloadLength
/// reports 0 while none is set.
/// </summary>
internal class PayloadHolder
{
	private byte[] payload;

	[System.Runtime.CompilerServices.SpecialName]
	internal byte[] Payload()
	{
		return payload;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void Payload(byte[] value)
	{
		payload = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal int PayloadLength()
	{
		byte[] array = Payload();
		if (array != null)
		{
			return Payload().Length;
		}
		return 0;
	}
}
