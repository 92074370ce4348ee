/// <summary>
/// Holds a ByteTransform configured once from the constructor's key; Transform and TransformBytes
/// each return a new array of the input's length, filled by that transform.
/// </summary>
internal class ByteTransformer
{
    private ByteTransform transform = new ByteTransform();

    #region 构造函数

    public ByteTransformer(byte[] key)
    {
        transform.ᜁ(key);
    }
    #endregion

    #region 方法

    public byte[] TransformBytes(byte[] data)
    {
        return this.Transform(data);
    }

    public byte[] Transform(byte[] data)
    { 
        byte[] RetVal = new byte[data.Length];
        transform.ᜀ(data, RetVal);
        return RetVal;
    }
    #endregion
}
