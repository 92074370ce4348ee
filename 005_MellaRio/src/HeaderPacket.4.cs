/// <summary>
/// Carries a 64-byte payload. The constructor sets only base values through fxp and fxl. The array
/// is created by InitializeHeader, which fills fixed bytes at chosen positions and leaves all
/// others zero.
/// </summary>
internal class HeaderPacket : RecordBase
{
	public HeaderPacket()
	{
		base.fxp(426);
		base.fxl(64);
	}

	internal void InitializeHeader()
	{
		base.fxh = new byte[64];
		base.fxh[0] = 82;
		base.fxh[1] = 26;
		base.fxh[2] = 251;
		base.fxh[3] = 131;
		base.fxh[4] = 117;
		base.fxh[5] = 0;
		base.fxh[6] = 174;
		base.fxh[7] = 70;
		base.fxh[8] = 142;
		base.fxh[9] = 162;
		base.fxh[10] = 36;
		base.fxh[11] = 108;
		base.fxh[12] = 94;
		base.fxh[13] = 6;
		base.fxh[14] = 56;
		base.fxh[15] = 108;
		base.fxh[16] = 1;
		base.fxh[20] = 100;
		base.fxh[24] = 64;
		base.fxh[28] = 3;
		base.fxh[32] = 60;
		base.fxh[38] = 33;
		base.fxh[42] = 15;
		base.fxh[60] = byte.MaxValue;
		base.fxh[61] = byte.MaxValue;
		base.fxh[62] = byte.MaxValue;
		base.fxh[63] = byte.MaxValue;
	}
}
