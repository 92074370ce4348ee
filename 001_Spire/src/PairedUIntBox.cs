/// <summary>
/// Eight-byte record of type 0xFAF holding two unsigned values at offsets 0 and 4. ReadFrom and
/// WriteTo use the same layout. The second value is exposed as a DefaultSettings enum, with a cast
/// in each direction.
/// </summary>
internal class PairedUIntBox : RecordBase
{
    internal const int TypeId = 0xFAF;
    private uint first;
    private uint second;

    internal PairedUIntBox()
    {
        dxc = 0xFAF;
    }
    internal PairedUIntBox(object owner, int recordType, int offset, int length, byte[] data) : base(owner, recordType, offset, length, data)
    { }
    ///<inheritdoc/>
    internal override int WriteTo(int offset, byte[] buffer)
    {
        sprᩣ.ᜁ(buffer, offset, first);
        // The second value follows the first at offset + 4, and the return is 8 whatever the
        // offset is.
        offset += 4;
        sprᩣ.ᜁ(buffer, offset, second);
        return PayloadSize();
    }
    ///<inheritdoc/>
    internal override int PayloadSize() => 8;
    ///<inheritdoc/>
    protected override void ReadFrom(byte[] data, int offset, int length)
    {
        // length is not checked, and the reads sit at offset and offset + 4, matching the layout
        // WriteTo writes.
        first = (uint)sprᩣ.ᜄ(data, offset);
        second = (uint)sprᩣ.ᜄ(data, offset + 4);
    }
    ///<inheritdoc/>
    internal override int GetTypeId() => 0xFAF;
    public uint First
    {
        get => first;
        set => first = value;
    }
    internal DefaultSettings Second
    {
        get => (DefaultSettings)second;
        set => second = (uint)value;
    }
}
