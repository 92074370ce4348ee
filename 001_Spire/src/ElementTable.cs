/// <summary>
/// Keeps a Hashtable of entries together with a modified flag and the Archive passed to its
/// constructor, which get_Owner returns.
/// </summary>
internal class ElementTable
{
    internal System.Collections.Hashtable Entries;
    internal bool IsModified;
    private Archive owner;

    public ElementTable(Archive col)
    {
        owner = col;
        Entries = new System.Collections.Hashtable();
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal Archive get_Owner()
    {

        return this.owner;
    }
}
