/*
 * Record 4124 carrying the given byte followed by a zero byte.
 */
#pragma warning disable 1591

internal class SingleByteMessage : BiffRecord3
{
	internal SingleByteMessage(byte value)
	{
		base.SetRecordCode((short)4124);
		base.SetLength((short)2);
		this.buffer = new byte[2];
		this.buffer[0] = value;
	}
}
