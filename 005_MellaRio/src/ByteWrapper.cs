/// <summary>
/// Hands the byte array unchanged to spr3670.afdz and returns what that call returns.
/// </summary>
internal class ByteWrapper
{
public static byte[] WrapBytes(byte[] data)
{
return spr3670.afdz(data);
}
}
