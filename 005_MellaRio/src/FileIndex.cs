/*
 * Keeps PartInfo entries in the ItemsByPath hashtable and answers string-key lookups against it,
 * alongside several string fields, a root Worksheet2 and the owning RecordTable6. GetRelativePath
 * reads a raw value through XmlEntryReader.LookupValue, drops its leading characters and adds a
 * fixed prefix, while GetPathByKey and FindItem read the table directly. WriteEntries feeds
 * PendingItems and a caller's list through XmlEntryReader.AddMatchingEntries. ItemsByPath is never
 * created here, so it must be assigned before FindItem or WriteEntries run.
 */
using System.Collections;

internal partial class FileIndex
{
    internal int Index;
    internal string FirstPart;
    internal string SecondPart;
    internal Worksheet2 RootNode;
    /// <summary>
    /// Starts null; GetPathByKey tolerates that, but FindItem does not.
    /// </summary>
    internal Hashtable ItemsByPath;
    internal string ThirdPart;
    internal string FourthPart;
    internal string FifthPart;
    internal string SixthPart;
    internal string SeventhPart;
    internal Hashtable ItemsByName;
    internal RecordTable6 Owner;
    /// <summary>
    /// Created empty at construction, unlike the two hashtables.
    /// </summary>
    internal ArrayList PendingItems = new ArrayList();
    internal ArrayList Keys = new ArrayList();

    internal FileIndex(RecordTable6 owner, Worksheet2 rootNode)
    {
        Owner = owner;
        RootNode = rootNode;
    }

    private string GetRelativePath(string key)
    {
        string value = XmlEntryReader.LookupValue(ItemsByPath, key);
        if (value == null)
            return null;
        // The value must have at least four characters, since index 3 is read. Example: "abc/x"
        // drops four characters and yields the prefix plus "x", while "abcdx" drops three and
        // yields the prefix plus "dx".
        if (value[3] != '/')
            return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8) + value.Substring(3);
        return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8) + value.Substring(4);
    }

    internal string GetDefaultRelativePath()
    {
        return GetRelativePath(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19));
    }

    internal void WriteEntries(ArrayList entries)
    {
        // PendingItems goes through first, then the caller's list, each time keyed by the same
        // fixed string.
        XmlEntryReader.AddMatchingEntries(ItemsByPath, PendingItems, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2));
        XmlEntryReader.AddMatchingEntries(ItemsByPath, entries, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2));
        XmlEntryReader.AddMatchingEntries(ItemsByPath, entries, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2));
        XmlEntryReader.AddMatchingEntries(ItemsByPath, entries, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2));
        XmlEntryReader.AddMatchingEntries(ItemsByPath, entries, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2));
        XmlEntryReader.AddMatchingEntries(ItemsByPath, entries, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2));
        XmlEntryReader.AddMatchingEntries(ItemsByPath, entries, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2));
    }

    internal string GetPathByKey(string key)
    {
        // Returns null for a null key, an unset table or an unknown key, and otherwise the stored
        // part's absv.
        if (key == null)
            return null;
        if (ItemsByPath == null)
            return null;
        if (!ItemsByPath.ContainsKey(key))
            return null;
        PartInfo part = (PartInfo)ItemsByPath[key];
        return part.absv;
    }

    internal PartInfo FindItem(string key)
    {
        if (key == null)
            return null;
        if (!ItemsByPath.ContainsKey(key))
            return null;
        return (PartInfo)ItemsByPath[key];
    }
}
