/// <summary>
/// Builds a two-byte payload whose first byte ORs in 1, 2, 4 and 24 from four entry checks, and
/// sets hsx to 477.
/// </summary>
internal class FlagsEncoder : EncoderFlagsBase
{
	internal FlagsEncoder(EntryHash entry)
	{
		this.hsx = 477;
		this.hsw = new byte[2];
		if (entry.vnd())
		{
			this.hsw[0] |= 1;
		}
		if (entry.vne())
		{
			this.hsw[0] |= 2;
		}
		if (entry.vns())
		{
			this.hsw[0] |= 4;
		}
		if (entry.vnh())
		{
			this.hsw[0] |= 24;
		}
	}
}
