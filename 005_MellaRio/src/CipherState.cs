/// <summary>
/// Running state of an RC4-style stream cipher: two position indices and a 256-entry permutation.
/// </summary>
internal class CipherState
{
	public uint IndexI;

	public uint IndexJ;

	public uint[] SBox = new uint[256u];
}
