/// <summary>
/// Forwards byte arrays to ByteCodec.agfv and returns whatever it produces.
/// </summary>
internal class Compressor
{
    public static byte[] Compress(byte[] A_0)
    {
        return ByteCodec.agfv(A_0);
    }
}
