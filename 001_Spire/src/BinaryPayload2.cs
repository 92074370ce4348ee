/// <summary>
/// Wraps a byte array; GetBytes returns the same array reference that was passed to the
/// constructor.
/// </summary>
internal class BinaryPayload2
{
    private byte[] data;

    public byte[] GetBytes()
    {
        return this.data;
    }

    public BinaryPayload2(byte[] data)
    {
        this.data = data;
    }
}
