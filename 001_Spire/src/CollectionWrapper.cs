/// <summary>
/// Exposes the inherited Entries list through the non-generic ICollection interface: copying and
/// enumeration go straight to Entries, it reports no synchronization, and it uses itself as
/// SyncRoot.
/// </summary>
internal sealed class CollectionWrapper : EntryList, System.Collections.ICollection {
internal
CollectionWrapper()
{
}

public void CopyTo(
System.Array A_0, int A_1)
{
Entries.CopyTo(A_0, A_1);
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

public System.Collections.IEnumerator GetEnumerator()
{
return Entries.GetEnumerator();
}

}
