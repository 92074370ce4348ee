/*
 * Collects uint values in insertion order, skipping duplicates; GetEntries returns the list
 * itself.
 */
using System.Collections;

internal class UniqueItemList : RecordVisitor
{
    public ArrayList GetEntries()
    {
        return entries;
    }

    public void AddIfAbsent(uint value)
    {
        if (entries.Contains(value))
        {
            return;
        }
        entries.Add(value);
    }

    ArrayList entries = new ArrayList();
}
