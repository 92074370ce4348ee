/// <summary>
/// Fixed 12-byte packet; ResetFlags(false) clears byte 4, which starts at 1.
/// </summary>
internal class InitPacket : PacketBase
{
	internal InitPacket()
	{
		fyz((short)2137);
		fyv(12);
		fyr = new byte[fyu()];
		fyr[0] = 0x59;
		fyr[1] = 8;
		fyr[4] = 1;
	}
	internal void ResetFlags(bool enabled)
	{
		if (!enabled)
		{
			fyr[4] = 0;
		}
	}
}
