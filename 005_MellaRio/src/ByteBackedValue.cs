internal partial class ByteBackedValue : ExpressionBase
{
    /// <summary>
    /// Each constructor only stores the byte and hands the options arguments to the base
    /// constructor.
    /// </summary>
    public ByteBackedValue(BindingOptions options, byte value) : base(options)
    {
        storedByte = value;
    }
    public ByteBackedValue(BindingOptions options, BindingOptions first, BindingOptions second, byte value) : base(options, first, second)
    {
        storedByte = value;
    }
    public ByteBackedValue(BindingOptions options, BindingOptions[] first, BindingOptions[] second, byte value) : base(options, first, second)
    {
        storedByte = value;
    }
    public override int __n5feceb66ffc86f38d952786c()
    {
        // Masking with 0xFF keeps the result in the range 0 to 255.
        return storedByte & 0xFF;
    }
    public override int StoredFlags()
    {
        // Returns the same masked value as the method above, so both report the stored byte.
        return storedByte & 0xFF;
    }
    public override bool IsEnabled()
    {
        return true;
    }
}
