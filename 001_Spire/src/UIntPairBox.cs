/// <summary>
/// Eight-byte record of type 0x2EE5 holding two unsigned values, primary at offset 0 and secondary
/// at offset 4. ReadFrom and WriteTo use that same layout. Both values are plain read-write
/// properties with no range checks, and the default constructor leaves them at 0.
/// </summary>
internal class UIntPairBox : RecordBase
{
    internal const int TypeId = 0x2EE5;
    private uint primary;
    private uint secondary;
    internal UIntPairBox()
    {
        dxc = 0x2EE5;
    }
    internal UIntPairBox(object owner, int recordType, int offset, int length, byte[] data) : base(owner, recordType, offset, length, data)
    { }
    ///<inheritdoc/>
    protected override void ReadFrom(byte[] data, int offset, int length)
    {
        primary = (uint)sprᩣ.ᜄ(data, offset);
        // length is ignored, and the second value is read at offset + 4, matching where WriteTo
        // puts it.
        secondary = (uint)sprᩣ.ᜄ(data, 4 + offset);
    }
    ///<inheritdoc/>
    internal override int WriteTo(int offset, byte[] buffer)
    {
        sprᩣ.ᜁ(buffer, offset, primary);
        sprᩣ.ᜁ(buffer, offset + 4, secondary);
        return PayloadSize();
    }
    ///<inheritdoc/>
    internal override int PayloadSize() => 8;
    ///<inheritdoc/>
    internal override int GetTypeId() => 0x2EE5;
    internal uint Primary
    {
        get => primary;
        set => primary = value;
    }
    internal uint Secondary
    {
        get => secondary;
        set => secondary = value;
    }
}
