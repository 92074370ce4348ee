/// <summary>
/// Wraps one byte as a two-byte payload whose second byte stays zero.
/// </summary>
internal class BytePacket : RecordBase
{
	internal BytePacket(byte value)
	{
		base.fxp(4129);
		base.fxl(2);
		base.fxh = new byte[2];
		base.fxh[0] = value;
	}
}
