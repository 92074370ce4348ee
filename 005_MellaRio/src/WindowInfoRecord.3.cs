/// <summary>
/// Builds a record with ᜁ set to 449 and a constant 8-byte body.
/// </summary>
internal class WindowInfoRecord : PacketBase
{
	internal WindowInfoRecord(sprἋ A_0)
	{
		ᜁ((short)449);
		ᜂ(8);
		epv = new byte[8];
		epv[0] = 193;
		epv[1] = 1;
		epv[4] = 34;
		epv[5] = 190;
		epv[6] = 1;
	}
}
