internal partial class FileIndex
{
    internal EvaluationContext Host;

    internal System.Collections.ArrayList NamedItems = new System.Collections.ArrayList();

    internal RecordStreamLoader ActiveSession;

    internal bool Changed;

    internal string CurrentPath;

    internal bool IsLoaded;

    internal bool IsBusy;

    internal string LastName;

    internal System.Collections.ArrayList Names = new System.Collections.ArrayList();

    internal System.Collections.ArrayList PendingPaths = new System.Collections.ArrayList();

    internal FontInfo2 Refresher;

    internal System.Collections.ArrayList Entries = new System.Collections.ArrayList();

    internal System.Collections.ArrayList Folders = new System.Collections.ArrayList();

    internal AuxStorage Options = new AuxStorage();

    internal bool IsComplete;

    internal FileIndex(EvaluationContext context)
    {
        Host = context;
        Refresher = new FontInfo2(this);
    }

    /// <summary>
    /// Drops folder links that no longer have any user. A pending path is kept if its file name
    /// still appears under any folder link or anywhere on a sheet; otherwise the path is passed
    /// unchanged to RemoveFolderByName. The PendingPaths list itself is left as it is.
    /// </summary>
    internal void ProcessPending()
    {
        string text = null;
        for (int i = 0; i < PendingPaths.Count; i++)
        {
            text = (string)PendingPaths[i];
            if (IsLinkedByFolder(text))
            {
                continue;
            }
            if (IsReferencedBySheets(text))
            {
                continue;
            }
            RemoveFolderByName(text);
        }
    }

    /// <summary>
    /// Only file names are compared, so the directory parts are ignored. For example, "a/b/x.png"
    /// matches an item whose absa is "c/x.png". The comparison uses ==, so it is ordinal and
    /// case-sensitive.
    /// </summary>
    private bool IsLinkedByFolder(string path)
    {
        CellLink link = null;
        int num = 0;
        path = System.IO.Path.GetFileName(path);
        for (int i = 0; i < Folders.Count; i++)
        {
            link = (CellLink)Folders[i];
            for (num = 0; num < link.apql.Count; num++)
            {
                CellInfo3 info = (CellInfo3)link.apql[num];
                string fileName = System.IO.Path.GetFileName(info.absa);
                if (path == fileName)
                {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// A null collection, or a null list returned by vyb, counts as no reference rather than an
    /// error.
    /// </summary>
    private bool ShapesReference(ShapeCollection shapes, string fileName)
    {
        if (shapes == null)
        {
            return false;
        }
        System.Collections.ArrayList arrayList = shapes.vyb();
        if (arrayList == null)
        {
            return false;
        }
        for (int i = 0; i < arrayList.Count; i++)
        {
            CellInfo3 info = (CellInfo3)arrayList[i];
            string name = System.IO.Path.GetFileName(info.absa);
            if (fileName == name)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// For each sheet from Host.afnx(), this checks three places in order: the sheet's own shapes
    /// from lpv(), the shapes of each entry in loj(), and the CellInfo3 items in lmi.ayou. It
    /// returns true on the first file-name match.
    /// </summary>
    private bool IsReferencedBySheets(string path)
    {
        path = System.IO.Path.GetFileName(path);
        SheetContext3 sheets = Host.afnx();
        for (int i = 0; i < sheets.Count; i++)
        {
            WorkbookContext sheet = sheets.tco(i);
            if (ShapesReference(sheet.lpv(), path))
            {
                return true;
            }
            if (sheet.loj() != null)
            {
                for (int j = 0; j < sheet.loj().Count; j++)
                {
                    WorkbookContext2 chart = sheet.loj().amnb(j);
                    if (ShapesReference(chart.rpa(), path))
                    {
                        return true;
                    }
                }
            }
            if (sheet.lmi != null)
            {
                System.Collections.IEnumerator enumerator = sheet.lmi.ayou.GetEnumerator();
                while (enumerator.MoveNext())
                {
                    CellInfo3 info = (CellInfo3)enumerator.Current;
                    string fileName = System.IO.Path.GetFileName(info.absa);
                    if (path == fileName)
                    {
                        return true;
                    }
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Matches on either the whole apqj value or just its file name. Only the first match is
    /// removed, so any later duplicates stay in Folders.
    /// </summary>
    internal void RemoveFolderByName(string name)
    {
        CellLink link = null;
        for (int i = 0; i < Folders.Count; i++)
        {
            CellLink candidate = (CellLink)Folders[i];
            if (candidate.apqj == name || System.IO.Path.GetFileName(candidate.apqj) == name)
            {
                link = candidate;
                break;
            }
        }
        if (link != null)
        {
            Folders.Remove(link);
        }
    }

    /// <summary>
    /// Each entry is matched to a folder link when both the file name and the ValueFormatter.anjh
    /// result of the two paths agree. On a match, the entry's absa is rebuilt by angc using the
    /// file name of the link's apqk. The loop does not stop at the first match, and fileName is
    /// taken before any rewrite, so a later matching link rewrites absa again.
    /// </summary>
    internal void RenameEntries(System.Collections.ICollection entries)
    {
        if (entries == null)
        {
            return;
        }
        System.Collections.IEnumerator enumerator = entries.GetEnumerator();
        while (enumerator.MoveNext())
        {
            CellInfo3 info = (CellInfo3)enumerator.Current;
            string fileName = System.IO.Path.GetFileName(info.absa);
            string entryFolder = ValueFormatter.anjh(info.absa);
            System.Collections.ArrayList arrayList = Folders;
            for (int i = 0; i < arrayList.Count; i++)
            {
                CellLink link = (CellLink)arrayList[i];
                string fileName2 = System.IO.Path.GetFileName(link.apqj);
                string linkFolder = ValueFormatter.anjh(link.apqj);
                if (fileName == fileName2 && linkFolder == entryFolder)
                {
                    string fileName3 = System.IO.Path.GetFileName(link.apqk);
                    info.absa = ValueFormatter.angc(info.absa, fileName3);
                }
            }
        }
    }

    internal void ResetPath()
    {
        CurrentPath = null;
    }

    /// <summary>
    /// This is a linear scan with an ordinal, case-sensitive comparison.
    /// </summary>
    internal bool HasName(string name)
    {
        for (int i = 0; i < Names.Count; i++)
        {
            string text = (string)Names[i];
            if (text == name)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Returns the first item whose kqm equals the key, or null if none does.
    /// </summary>
    internal NamedItem2 FindItemByKey(string key)
    {
        for (int i = 0; i < NamedItems.Count; i++)
        {
            NamedItem2 item = (NamedItem2)NamedItems[i];
            if (item.kqm == key)
            {
                return item;
            }
        }
        return null;
    }

    internal void RefreshAll()
    {
        Refresher.pgc();
    }

    /// <summary>
    /// Matches are first gathered into a temporary list and removed afterwards, because removing
    /// inside the index loop would shift later items and skip them. The same list is cleared and
    /// reused for Entries.
    /// </summary>
    internal void ClearEntries()
    {
        System.Collections.ArrayList arrayList = new System.Collections.ArrayList();
        for (int i = 0; i < NamedItems.Count; i++)
        {
            NamedItem2 item = (NamedItem2)NamedItems[i];
            if (item.kqm == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2) || item.kqm == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2))
            {
                arrayList.Add(item);
            }
        }
        foreach (NamedItem2 item2 in arrayList)
        {
            NamedItems.Remove(item2);
        }
        arrayList.Clear();
        for (int j = 0; j < Entries.Count; j++)
        {
            CellInfo3 info = (CellInfo3)Entries[j];
            if (info.abrz == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2))
            {
                arrayList.Add(info);
            }
        }
        foreach (CellInfo3 item4 in arrayList)
        {
            Entries.Remove(item4);
        }
        // The index is marked as no longer complete after items have been removed.
        IsComplete = false;
    }
}
