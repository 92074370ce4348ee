/// <summary>
/// Record with type 4074 whose default constructor calls an inherited helper with 15 and adds one
/// DocumentContainer child. Header fetches the child through bfl(4101) and casts it to
/// DocumentContainer. FindFirstEntry goes one level deeper to that child's own Header, and yields
/// null when Header is null.
/// </summary>
internal class EffectContainerRecord : RecordBase, IEffectOwner, AnimationEffect4
{
    internal const int TypeId = 4074;
    internal EffectContainerRecord()
    {
        this.RecordType = 4074;
        this.__n4e07408562bedb8b60ce05c1((short)15);
        this.bfk.Add(new DocumentContainer());
    }

    internal EffectContainerRecord(object owner, int version, int instance, int length, byte[] data) : base(owner, version, instance, length, data)
    {
    }

    internal override int __n5feceb66ffc86f38d952786c()
    {
        return 4074;
    }

    public DocumentContainer Header
    {
        get
        {
            return (DocumentContainer)this.bfl(4101);
        }
    }

    public StyleRecord2 FindFirstEntry
    {
        get
        {
            StyleRecord2 result = null;
            DocumentContainer header = this.Header;
            if (header != null)
            {
                result = header.Header;
            }
            return result;
        }
    }
}
