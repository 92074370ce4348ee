/// <summary>
/// Record of type 0x100E. Target casts ᜅ(0x1004) to xb and also serves as its IBinaryHolder value,
/// and Format casts ᜅ(0x1012) to blb.
/// </summary>
internal class  TargetContainer : RecordBase2, IBinaryHolder
{
    internal const int TypeId = 0x100E;
    internal TargetContainer()
    {
        dxc = 0x100E;
    }
    internal TargetContainer(object owner, int recordType, int offset, int length, byte[] data) : base(owner, recordType, offset, length, data)
    { }
    ///<inheritdoc/>
    internal override int GetTypeId() => 0x100E;
    public xb Target => (xb)ᜅ(0x1004);
    xb IBinaryHolder.GetValue() => Target;
    internal blb Format => (blb)ᜅ(0x1012);
}
