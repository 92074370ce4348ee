/// <summary>
/// Contract for types that produce a byte array through GetBytes.
/// </summary>
internal interface IByteSource
{
	byte[] GetBytes();
}
