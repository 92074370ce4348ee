/// <summary>
/// Packs two CellData flags into values 1 and 2 of byte 0 of a 4-byte buffer.
/// </summary>
internal class ModeStatePacket : PacketBase
{
	internal ModeStatePacket(CellData protekt)
	{
		this.fyz(4160);
		this.fyv(4);
		fyr = new byte[4];
		if (protekt.akwc())
		{
			fyr[0] = 1;
		}
		if (protekt.akwb())
		{
			fyr[0] |= 2;
		}
		fyr[2] = 18;
	}
}
