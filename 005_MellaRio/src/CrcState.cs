/// <summary>
/// Groups a 256-entry uint table with uint polynomial and crc fields and has no behavior of its
/// own.
/// </summary>
internal class CrcState
{
	public uint[] table = new uint[256u];

	public uint polynomial;

	public uint crc;
}
