// The names that the drawing records (RecordBase2 and its subclasses) call the header's parts by: the version is
// its kind, the instance its level, the record type its index, the body length its size, and the owner its source.
// A container has the version 0xF.
internal partial class PackedHeader
{
    internal object Owner
    {
        get { return Source; }
        set { Source = value; }
    }

    internal int GetRecordType() => index;
    internal void SetRecordType(int value) => index = value;
    internal int GetLength() => size;
    internal void SetLength(int value) => size = value;
    internal int GetVersion() => kind;
    internal void SetVersion(int value) => kind = value;
    internal int GetInstance() => level;
    internal void SetInstance(int value) => level = value;
    internal bool IsContainer() => kind == 0xF;
    internal void SetIsContainer(bool value) => SetContainer(value);
    internal void SetContainer(bool value)
    {
        if (value)
        {
            kind = 0xF;
        }
        else if (kind == 0xF)
        {
            kind = 0;
        }
    }
}
