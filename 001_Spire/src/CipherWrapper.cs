/// <summary>
/// Wraps one keyed Rc4Cipher instance, reused by every call, and returns each transform as a new
/// array the same length as the input.
/// </summary>
internal class CipherWrapper
{
	private Rc4Cipher cipher = new Rc4Cipher();

	public CipherWrapper(byte[] key)
	{
		cipher.SetKey(key);
	}

	public byte[] Apply(byte[] data)
	{
		return Transform(data);
	}

	public byte[] Transform(byte[] data)
	{
		byte[] result = new byte[data.Length];
		cipher.Transform(data, result);
		return result;
	}
}
