/// <summary>
/// A sheet object built from an extern name record and an index, adding nothing to its base.
/// </summary>
internal class SheetObjectWrapper : SheetObjectBase
{
    internal SheetObjectWrapper(ObjectHandle handle, object parent,
                ExternNameRecord nameRecord, int index) : base(handle, parent, nameRecord, index)
    {
    }
}
