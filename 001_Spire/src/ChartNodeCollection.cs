/// <summary>
/// Exposes the inherited Items through the non-generic ICollection interface: CopyTo forwards to
/// Items, IsSynchronized reports false and SyncRoot is the collection itself.
/// </summary>
internal sealed class ChartNodeCollection : LineFormatCollection, System.Collections.ICollection
{
    internal ChartNodeCollection()
    {
    }

    public void CopyTo(System.Array A_0, int A_1)
    {
        Items.CopyTo(A_0, A_1);
    }

    bool System.Collections.ICollection.IsSynchronized
    {
        get
        {
            return false;
        }
    }

    object System.Collections.ICollection.SyncRoot
    {
        get
        {
            return this;
        }
    }
}
