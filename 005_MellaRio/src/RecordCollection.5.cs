/*
 * Holds a workbook's record lists and name fields around EntryMap, a Hashtable whose values are
 * read back as PartEntry objects keyed by name. SaveRecords feeds PendingItems and the given
 * records to CollectionHelper.AddEntries under fixed keys, and the lookup methods read entries
 * back by name. The constructor leaves EntryMap unset, so it must be assigned before FindEntry
 * runs.
 */
using System.Collections;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;

internal class RecordCollection
{
    
    internal int ItemCount;
    internal string SourcePath;
    internal string DisplayName;
    
    internal SheetContext3 ParentBook;
    
    internal Hashtable EntryMap;
    internal string Label;
    internal string Title;
    internal string Prefix;
    internal string Suffix;
    internal string Alias;
    internal Hashtable LookupMap;
    
    internal WorkbookContext Context;
    
    internal ArrayList PendingItems = new ArrayList();
    
    internal ArrayList Records = new ArrayList();

    
    internal RecordCollection(WorkbookContext context, SheetContext3 parentBook)
    {
        Context = context;
        ParentBook = parentBook;
    }

    /// <summary>
    /// Cuts a three-character lead from the stored string, or four if the fourth character is '/',
    /// and prefixes two single quotes: "abc/x" and "abcx" both give "''x". A found value needs at
    /// least four characters.
    /// </summary>
    private string ResolveName(string name)
    {
        string value = CollectionHelper.GetString(EntryMap, name);
        if (value != null)
        {
            if (value[3] == '/')
            {
                return "''" + value.Substring(4);
            }
            return "''" + value.Substring(3);
        }
        return null;
    }

    
    internal string ResolveDefaultName()
    {
        return ResolveName("Shapes");
    }

    
    /// <summary>
    /// PendingItems goes under "Internal", while the same records list goes under each of the other
    /// six keys.
    /// </summary>
    internal void SaveRecords(ArrayList records)
    {
        CollectionHelper.AddEntries(EntryMap, PendingItems, "Internal");
        CollectionHelper.AddEntries(EntryMap, records, "Chart");
        CollectionHelper.AddEntries(EntryMap, records, "Format");
        CollectionHelper.AddEntries(EntryMap, records, "Names");
        CollectionHelper.AddEntries(EntryMap, records, "Styles");
        CollectionHelper.AddEntries(EntryMap, records, "Worksheet");
        CollectionHelper.AddEntries(EntryMap, records, "Theme");
    }

    
    internal string GetEntryValue(string name)
    {
        PartEntry entry;
        if (name != null && EntryMap != null && EntryMap.ContainsKey(name))
        {
            entry = (PartEntry)EntryMap[name];
            return entry.Value;
        }
        return null;
    }

    
    /// <summary>
    /// Unlike GetEntryValue, this has no null check on EntryMap.
    /// </summary>
    internal PartEntry FindEntry(string name)
    {
        PartEntry entry;
        if (name != null && EntryMap.ContainsKey(name))
        {
            entry = (PartEntry)EntryMap[name];
            return entry;
        }
        return null;
    }
}
