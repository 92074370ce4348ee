/// <summary>
/// Record with type id 0x1006 whose default constructor seeds dya with a new ik; Child casts
/// ᜅ(0x1005) to ik, and FindFirstItem returns that child's ᜁ() result, or null when Child is null.
/// </summary>
internal class  ChildListBox : RecordBase2, IBinaryHolder, xc
{
    internal const int TypeId = 0x1006;
    internal ChildListBox()
    {
        dxc = 0x1006;
        ᜂ(0x0f);
        dya.Add(new ik());
    }
    internal ChildListBox(object owner, int recordType, int offset, int length, byte[] data) : base(owner, recordType, offset, length, data)
    { }
    ///<inheritdoc/>
    internal override int GetTypeId() => 0x1006;
    /// <summary>
    /// A null result passes through the cast, but an object of another type makes it throw.
    /// </summary>
    public ik Child => (ik)ᜅ(0x1005);
    ik xc.ᜀ() => Child;
    public xb FindFirstItem
    {
        get
        {
            xb item = null;
            ik child = Child;
            if (child != null)
                item = child.ᜁ();
            return item;
        }
    }
    xb IBinaryHolder.GetValue() => FindFirstItem;
}
