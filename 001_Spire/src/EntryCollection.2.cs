/// <summary>
/// Keeps an ordered list of folder entries, one per distinct directory string. AddEntry takes the
/// directory part of the item's path and returns the index of the entry whose directory matches it
/// with case-sensitive ordinal equality. If none matches, it copies the entries into an array one
/// slot larger, appends a new entry and returns the last index. Existing indices never move, so
/// "a/x.txt" and then "a/y.txt" both return 0.
/// </summary>
internal class EntryCollection
{
    private FolderEntry[] entries;

    internal EntryCollection()
    {
        this.entries = new FolderEntry[0];
    }

    public FolderEntry this[int index]
    {
        get
        {
            return this.entries[index];
        }
    }

    internal int AddEntry(FileItem item)
    {
        string directoryName = System.IO.Path.GetDirectoryName(item.ᜁ);
        int num = 0;
        while (num < this.entries.Length)
        {
            if (this.entries[num].ᜁ() == directoryName)
            {
                return num;
            }
            num++;
        }
        FolderEntry[] array = new FolderEntry[this.entries.Length + 1];
        for (int i = 0; i < this.entries.Length; i++)
        {
            array[i] = this.entries[i];
        }
        array[array.Length - 1] = new FolderEntry(directoryName, item.ᜁ);
        this.entries = array;
        return this.entries.Length - 1;
    }
}
