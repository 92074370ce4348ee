/// <summary>
/// Turns string keys into stored CellInfo3 entries held in the Lookup hashtable. The constructor
/// does not create Lookup, so it must be assigned before FindEntry, RegisterKeys or ResolvePath are
/// used. GetPathValue alone returns null while Lookup is unset. ResolvePath takes the string that
/// PartParser.nan returns for a key and drops its first three characters, or four if the fourth is
/// '/', then puts a fixed prefix in front. For example, "abc/x" becomes the prefix plus "x", while
/// "abcdx" becomes the prefix plus "dx". GetRootPath is ResolvePath with a fixed key. RegisterKeys
/// passes Lookup together with KeyList, and then the given keys, to PartParser.naq.
/// </summary>
internal class PathResolver
{
    internal System.Collections.ArrayList KeyList = new System.Collections.ArrayList();

    internal int Level;

    internal string RootPath;

    internal string BasePath;

    internal WorkbookContext RootDirectory;

    internal System.Collections.Hashtable Lookup;

    internal string ServerPath;

    internal string ShareRoot;

    internal string ProtocolPrefix;

    internal string DisplayName;

    internal string DefaultName;

    internal System.Collections.Hashtable Aliases;

    internal System.Collections.ArrayList ReservedKeys = new System.Collections.ArrayList();

    internal RecordTable2 Owner;

    internal PathResolver(RecordTable2 owner, WorkbookContext rootDirectory)
    {
        Owner = owner;
        RootDirectory = rootDirectory;
    }

    private string ResolvePath(string key)
    {
        string text = PartParser.nan(Lookup, key);
        if (text != null)
        {
            if (text[3] != '/')
            {
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12) + text.Substring(3);
            }
            return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12) + text.Substring(4);
        }
        return null;
    }

    internal string GetRootPath()
    {
        return ResolvePath(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2));
    }

    internal void RegisterKeys(System.Collections.ArrayList keys)
    {
        PartParser.naq(Lookup, KeyList, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3));
        PartParser.naq(Lookup, keys, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3));
        PartParser.naq(Lookup, keys, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3));
        PartParser.naq(Lookup, keys, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3));
        PartParser.naq(Lookup, keys, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3));
        PartParser.naq(Lookup, keys, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3));
        PartParser.naq(Lookup, keys, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3));
    }

    internal string GetPathValue(string key)
    {
        if (key == null)
        {
            return null;
        }
        if (Lookup != null)
        {
            if (!Lookup.ContainsKey((object)key))
            {
                return null;
            }
            return ((CellInfo3)Lookup[(object)key]).absa;
        }
        return null;
    }

    internal CellInfo3 FindEntry(string key)
    {
        if (key == null)
        {
            return null;
        }
        if (!Lookup.ContainsKey((object)key))
        {
            return null;
        }
        return (CellInfo3)Lookup[(object)key];
    }
}
