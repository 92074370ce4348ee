/// <summary>
/// Exposes the inherited entries through the non-generic ICollection interface for array copying,
/// reports no synchronization, and uses itself as SyncRoot.
/// </summary>
internal sealed class ReadOnlyCollectionWrapper : NodeCollection2, System.Collections.ICollection {
internal
ReadOnlyCollectionWrapper()
{
}

public void CopyTo(
System.Array A_0, int A_1)
{
entries.CopyTo(A_0, A_1);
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
