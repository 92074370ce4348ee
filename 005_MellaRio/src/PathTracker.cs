/*
 * Tracks the files, folders, parts and records that belong to a WorkbookContext3 and keeps its
 * folder list in step with what the workbook still uses. PruneMissingFiles runs through FilePaths
 * and, for each path whose file name is found in no folder part and no sheet, drops the matching
 * Folder through RemoveFolder. UpdateFilePaths rewrites part paths that match a folder's apre, and
 * ResetCollections strips records and items carrying a fixed key and clears IsUpdating. Most file
 * comparisons use Path.GetFileName, so directories are ignored; UpdateFilePaths also compares
 * directories.
 */
using System.Collections;
using System.IO;

internal class PathTracker
{
    internal WorkbookContext3 Owner;
    internal Context Context;
    internal bool IsLoaded;
    internal string CurrentPath;
    internal bool IsDirty;
    internal bool IsReadOnly;
    internal string LastError;
    internal HeaderFooter Refresher;
    internal bool IsUpdating;
    internal ArrayList Records = new ArrayList();
    internal ArrayList Names = new ArrayList();
    internal ArrayList FilePaths = new ArrayList();
    internal ArrayList Items = new ArrayList();
    internal ArrayList Folders = new ArrayList();
    internal ObjectMap Tracker = new ObjectMap();

    internal PathTracker(WorkbookContext3 owner)
    {
        Owner = owner;
        // Refresher is bound to this tracker at construction, so Refresh can call it at any time.
        Refresher = new HeaderFooter(this);
    }

    /// <summary>
    /// Removes the folders of file paths that are neither held by a folder nor used by any sheet.
    /// </summary>
    internal void PruneMissingFiles()
    {
        // RemoveFolder changes Folders rather than FilePaths, so the index stays valid; folders
        // removed for earlier paths are no longer seen by IsInFolders for later ones.
        for (int i = 0; i < FilePaths.Count; i++)
        {
            string path = (string)FilePaths[i];
            if (IsInFolders(path))
                continue;
            if (IsReferencedBySheets(path))
                continue;
            RemoveFolder(path);
        }
    }

    private bool IsInFolders(string path)
    {
        // Only file names are compared: "a/x.png" and "b/x.png" both reduce to "x.png" and count
        // as a match.
        path = Path.GetFileName(path);
        for (int i = 0; i < Folders.Count; i++)
        {
            Folder folder = (Folder)Folders[i];
            for (int j = 0; j < folder.aprg.Count; j++)
            {
                PartInfo part = (PartInfo)folder.aprg[j];
                string name = Path.GetFileName(part.absv);
                if (path == name)
                    return true;
            }
        }
        return false;
    }

    private bool ListContainsFile(ItemList2 list, string fileName)
    {
        // A null list, or a null result from vyw, counts as no match.
        if (list == null)
            return false;
        ArrayList items = list.vyw();
        if (items == null)
            return false;
        for (int i = 0; i < items.Count; i++)
        {
            PartInfo part = (PartInfo)items[i];
            string name = Path.GetFileName(part.absv);
            if (fileName == name)
                return true;
        }
        return false;
    }

    private bool IsReferencedBySheets(string path)
    {
        path = Path.GetFileName(path);
        // Each sheet is checked in three places: its lqq list, the rpv list of every entry in lpe,
        // and the parts in lnd.aypp; the first hit returns true.
        Workbook2 workbook = Owner.afos();
        for (int i = 0; i < workbook.Count; i++)
        {
            Worksheet2 sheet = workbook.tdj(i);
            if (ListContainsFile(sheet.lqq(), path))
                return true;
            if (sheet.lpe() != null)
            {
                for (int j = 0; j < sheet.lpe().Count; j++)
                {
                    WorkbookContext2 context = sheet.lpe().amnw(j);
                    if (ListContainsFile(context.rpv(), path))
                        return true;
                }
            }
            if (sheet.lnd == null)
                continue;
            foreach (PartInfo part in sheet.lnd.aypp)
            {
                string name = Path.GetFileName(part.absv);
                if (path == name)
                    return true;
            }
        }
        return false;
    }

    internal void RemoveFolder(string path)
    {
        Folder found = null;
        for (int i = 0; i < Folders.Count; i++)
        {
            Folder folder = (Folder)Folders[i];
            // A folder matches by its full apre or by the file name of apre; only the first match
            // is removed, and no match leaves Folders unchanged.
            if (folder.apre == path || Path.GetFileName(folder.apre) == path)
            {
                found = folder;
                break;
            }
        }
        if (found != null)
            Folders.Remove(found);
    }

    internal void UpdateFilePaths(ICollection parts)
    {
        if (parts == null)
            return;
        IEnumerator enumerator = parts.GetEnumerator();
        while (enumerator.MoveNext())
        {
            PartInfo part = (PartInfo)enumerator.Current;
            // File name and directory are taken once per part before the folder loop, so later
            // folders are compared against the path as it was before any rewrite in this pass; a
            // null parts collection does nothing.
            string fileName = Path.GetFileName(part.absv);
            string directory = CodeTranslator.StripLastSegment(part.absv);
            ArrayList folders = Folders;
            for (int i = 0; i < folders.Count; i++)
            {
                Folder folder = (Folder)folders[i];
                string folderFileName = Path.GetFileName(folder.apre);
                string folderDirectory = CodeTranslator.StripLastSegment(folder.apre);
                if (fileName == folderFileName && directory == folderDirectory)
                {
                    string newName = Path.GetFileName(folder.aprf);
                    // Both file name and directory must equal those of the folder's apre; the
                    // part's absv then goes through CodeTranslator.AppendToPath with the file name
                    // of aprf.
                    part.absv = CodeTranslator.AppendToPath(part.absv, newName);
                }
            }
        }
    }

    internal void ClearCurrentPath()
    {
        CurrentPath = null;
    }

    internal bool ContainsName(string name)
    {
        int count = Names.Count;
        for (int i = 0; i < count; i++)
        {
            string item = (string)Names[i];
            // Exact, case-sensitive string equality; the first match ends the search.
            if (item == name)
                return true;
        }
        return false;
    }

    internal CustomProperty FindRecord(string name)
    {
        for (int i = 0; i < Records.Count; i++)
        {
            CustomProperty record = (CustomProperty)Records[i];
            // Returns the first record whose krh equals name, or null if none does.
            if (record.krh == name)
                return record;
        }
        return null;
    }

    internal void Refresh()
    {
        Refresher.pgx();
    }

    internal void ResetCollections()
    {
        // Matches are gathered first and removed afterwards, because removing inside the index
        // loop would shift later entries and skip some; toRemove is then cleared and reused for
        // Items.
        ArrayList toRemove = new ArrayList();
        for (int i = 0; i < Records.Count; i++)
        {
            CustomProperty record = (CustomProperty)Records[i];
            if (record.krh == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14)
                || record.krh == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14))
            {
                toRemove.Add(record);
            }
        }
        foreach (object item in toRemove)
        {
            Records.Remove(item);
        }

        toRemove.Clear();
        for (int i = 0; i < Items.Count; i++)
        {
            PartInfo part = (PartInfo)Items[i];
            if (part.absu == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14))
                toRemove.Add(part);
        }
        foreach (object item in toRemove)
        {
            Items.Remove(item);
        }
        IsUpdating = false;
    }
}
