/// <summary>
/// Packs three booleans as bits of byte 0 in a 2-byte buffer.
/// </summary>
internal class ThreeFlagPacket : PacketBase
{
	internal ThreeFlagPacket(bool isundocumented, bool noautofilter, bool hassort)
	{
		this.fyz(4189);
		this.fyv(2);
		fyr = new byte[2];
		if (isundocumented)
		{
			fyr[0] |= 1;
		}
		// hassort takes value 2 and noautofilter 4, which is not the parameter order.
		if (hassort)
		{
			fyr[0] |= 2;
		}
		if (noautofilter)
		{
			fyr[0] |= 4;
		}
	}
}
