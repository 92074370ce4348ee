/// <summary>
/// Constructs a fixed header from two constants and a ten-byte array.
/// </summary>
internal class DefaultHeader : GzipWriterBase
{
	internal DefaultHeader()
	{
		fww((short)2134);
		fws(0x0a);
		fwo = new byte[] { 0x56, 0x08, 0x00, 0x00, 0x64, 0x00, 0x02, 0x00, 0xAC, 0xB1 };
	}
}
