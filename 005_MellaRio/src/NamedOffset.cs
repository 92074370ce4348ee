/// <summary>
/// Pairs a name with a long offset. IsCopy marks an instance made by the copy constructor and stays
/// set until Offset is assigned through the property.
/// </summary>
internal class NamedOffset
{
    internal string Name;

    private long offset;

    internal bool IsCopy;

    public long Offset
    {
        get
        {
            return offset;
        }
        set
        {
            offset = value;
            IsCopy = false;
        }
    }

    internal NamedOffset(string name, long offset)
    {
        Name = name;
        this.offset = offset;
    }

    internal NamedOffset(NamedOffset other)
    {
        Name = other.Name;
        offset = other.offset;
        IsCopy = true;
    }
}
