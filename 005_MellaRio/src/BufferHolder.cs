internal partial class BufferHolder
{
    /// <summary>
    /// Null until SetBuffer runs; holds the caller's array reference, not a copy.
    /// </summary>
    private byte[] buffer;

    internal byte[] GetBuffer()
    {
        return this.buffer;
    }

    internal void SetBuffer(byte[] value)
    {
        this.buffer = value;
    }

    /// <summary>
    /// Returns 0 for a null buffer as well as for an empty one.
    /// </summary>
    internal int GetBufferLength()
    {
        if (this.GetBuffer() != null)
        {
            return this.GetBuffer().Length;
        }
        return 0;
    }
}
