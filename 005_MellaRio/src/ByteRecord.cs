/// <summary>
/// Carries a two-byte payload: the given value, then a zero byte.
/// </summary>
internal class ByteRecord : RecordBase
{
	internal ByteRecord(byte value)
	{
		method_5(4197);
		method_1(2);
		byte_0 = new byte[2];
		byte_0[0] = value;
	}
}
