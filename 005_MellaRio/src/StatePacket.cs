/// <summary>
/// Writes a 17-byte type-170 payload: byte 0 holds flag bits 1 (hdu), 2 (hdw) and 4 (hdv set), hdt
/// is a double at offset 1, and hdv goes at 9 when present.
/// </summary>
internal class StatePacket : TaggedPayload
{
	internal StatePacket()
	{
		typeCode = 170;
	}

	internal void WriteState(CellStyleInfo style)
	{
		payload = new byte[17];
		byte flags = 0;
		if (style.hdu())
		{
			flags |= 1;
		}
		if (style.hdw())
		{
			flags |= 2;
		}
		if (style.hdv() != null)
		{
			flags |= 4;
		}
		payload[0] = flags;
		System.Array.Copy(System.BitConverter.GetBytes((double)style.hdt()), 0, payload, 1, 8);
		if (style.hdv() != null)
		{
			System.Array.Copy(System.BitConverter.GetBytes((double)style.hdv()), 0, payload, 9, 8);
		}
	}
}
