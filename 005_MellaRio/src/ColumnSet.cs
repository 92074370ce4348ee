/// <summary>
/// Builds a packet payload: the constructor passes 2151 to fyz, and BuildFeatureMask allocates
/// base.fyr, writes fixed bytes, then sets one bit in byte 19 or 20 for each option the
/// SheetOptions2 argument reports true.
/// </summary>
internal class ColumnSet : PacketBase
{
	internal ColumnSet()
	{
		fyz(2151);
	}

	internal void BuildFeatureMask(SheetOptions2 A_0)
	{
		fyv(23);
		// A fresh zeroed buffer on each call means earlier flags never carry over; fyu() must be
		// at least 21 or the writes to bytes 19 and 20 throw.
		base.fyr = new byte[fyu()];
		base.fyr[0] = 103;
		base.fyr[1] = 8;
		base.fyr[12] = 2;
		base.fyr[14] = 1;
		base.fyr[15] = byte.MaxValue;
		base.fyr[16] = byte.MaxValue;
		base.fyr[17] = byte.MaxValue;
		base.fyr[18] = byte.MaxValue;
		// The bits are ORed, so order is irrelevant; for example, qlo and qkn both true give byte
		// 19 = 1 | 16 = 17.
		if (A_0.qlb())
		{
			base.fyr[20] |= 4;
		}
		if (A_0.qls())
		{
			base.fyr[20] |= 64;
		}
		if (A_0.qlo())
		{
			base.fyr[19] |= 1;
		}
		if (A_0.qlp())
		{
			base.fyr[19] |= 2;
		}
		if (A_0.qkw())
		{
			base.fyr[19] |= 4;
		}
		if (A_0.qla())
		{
			base.fyr[19] |= 8;
		}
		if (A_0.qkn())
		{
			base.fyr[19] |= 16;
		}
		if (A_0.qlf())
		{
			base.fyr[19] |= 32;
		}
		if (A_0.qkr())
		{
			base.fyr[19] |= 128;
		}
		if (A_0.qli())
		{
			base.fyr[19] |= 64;
		}
		if (A_0.qkm())
		{
			base.fyr[20] |= 1;
		}
		if (A_0.qkl())
		{
			base.fyr[20] |= 2;
		}
		if (A_0.qle())
		{
			base.fyr[20] |= 8;
		}
		if (A_0.qks())
		{
			base.fyr[20] |= 16;
		}
		if (A_0.qlj())
		{
			base.fyr[20] |= 32;
		}
	}
}
