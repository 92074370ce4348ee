/// <summary>
/// Fixed four-byte record of type 0xF9E carrying one int. The reading constructor sets recordType,
/// Context and the owner itself rather than calling a base constructor, then parses the value.
/// WriteTo stores the value back at the given offset and reports 4 bytes.
/// </summary>
internal class  IntegerBox : RecordBase
{
    internal const int TypeId = 0xF9E;
    internal ContentSource Context;
    private int number;

    internal IntegerBox()
    {
        dxc = 0xF9E;
    }
    internal IntegerBox(object owner, int recordType, int offset, int length, byte[] data, ContentSource context)
    {
        dxc = recordType;
        Context = context;
        ᜈ = owner;
        // ReadFrom ignores length and reads only at offset.
        ReadFrom(data, offset, length);
    }
    ///<inheritdoc/>
    protected override void ReadFrom(byte[] data, int offset, int length) => number = sprᩣ.ᜅ(data, offset);
    ///<inheritdoc/>
    internal override int WriteTo(int offset, byte[] buffer)
    {
        sprᩣ.ᜂ(buffer, offset, number);
        return PayloadSize();
    }
    ///<inheritdoc/>
    internal override int PayloadSize() => 4;
    ///<inheritdoc/>
    internal override int GetTypeId() => 0xF9E;
    internal int Value => number;
}
