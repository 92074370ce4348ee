/// <summary>
/// Holds a two-byte payload whose first byte starts as 15, with its low four bits set; ApplyOptions
/// clears bit 0, 1, 2 or 3 for each of xbb, xbd, xbc or xaw that returns false.
/// </summary>
internal class FormatFlagsRecord : PacketBase
{
	internal FormatFlagsRecord()
	{
		base.fwl(4195);
		base.fwh(2);
		base.fwd = new byte[2];
		base.fwd[0] = 15;
	}

	internal void ApplyOptions(ConditionalFormatCollection options)
	{
		if (!options.xbb())
		{
			base.fwd[0] = (byte)(base.fwd[0] & 0xFEu);
		}
		if (!options.xbd())
		{
			base.fwd[0] = (byte)(base.fwd[0] & 0xFDu);
		}
		if (!options.xbc())
		{
			base.fwd[0] = (byte)(base.fwd[0] & 0xFBu);
		}
		if (!options.xaw())
		{
			base.fwd[0] = (byte)(base.fwd[0] & 7u);
		}
	}
}
