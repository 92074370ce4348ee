/*
 * Keeps entries keyed by their ayax field: SetValue and AddRange overwrite the first entry with
 * that key or append a new one, while Add appends unchecked and returns the new index.
 */
using System.Collections;

internal class EntryList5 : System.Collections.CollectionBase
{
    internal int Add(Entry A_0)
    {
        InnerList.Add(A_0);
        return InnerList.Count - 1;
    }

    internal void SetValue(ValueKind5 A_0, object A_1)
    {
        // Only the first match is updated, so duplicates appended through Add keep their values.
        foreach (Entry obj in (IEnumerable)this)
        {
            if (obj.ayax == A_0)
            {
                obj.ayay = A_1;
                return;
            }
        }
        Entry entry = new Entry();
        entry.ayax = A_0;
        entry.ayay = A_1;
        InnerList.Add(entry);
    }

    internal Entry Find(ValueKind5 A_0)
    {
        foreach (Entry obj in (IEnumerable)this)
        {
            if (obj.ayax == A_0)
                return obj;
        }
        return null;
    }

    internal void AddRange(EntryList5 A_0)
    {
        foreach (Entry entry in A_0)
            this.SetValue(entry.ayax, entry.ayay);
    }
}
