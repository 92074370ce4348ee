internal partial class EntryCollection3 :
    System.Collections.CollectionBase
{
    private const ushort UnspecifiedSheet = 65534;

    [System.Runtime.CompilerServices.SpecialName]
    public FilePath GetEntry(int index)
    {
        return (FilePath)this.InnerList[index];
    }

    /// <summary>
    /// Finds the internal reference in the reference table, creating it when missing,
    /// and registers its address in the workbook.
    /// </summary>
    /// <param name="workbook">The workbook.</param>
    /// <returns>An array containing the address index, the index of the internal
    /// reference and the two sheet labels.</returns>
    public int[] FindRecordAddress(Workbook2 workbook)
    {
        // Searches for the Internal reference
        int b = -1;
        for (int i = 0; i < this.Count; ++i)
        {
            FilePath itn;

            itn = this.GetEntry(i);
            if (itn.Mode == ValueKind6.InternalReference)
            {
                b = i;
                break;
            }
        }

        // Not found, create a new one
        if (b == -1)
        {
            FilePath itn;

            itn = new FilePath(ValueKind6.InternalReference);
            this.InnerList.Add(itn);
            b = this.InnerList.Count - 1;
        }

        // Writes the data
        int c = workbook.tds().mfb((ushort)b, UnspecifiedSheet, UnspecifiedSheet);

        // Returns and exit
        return new int[] { c, b, UnspecifiedSheet, UnspecifiedSheet };
    }

    /// <summary>
    /// Adds an external reference to the external reference table.
    /// </summary>
    /// <param name="entry">The external reference.</param>
    /// <returns>The position of the added external reference.</returns>
    public int AppendEntry(FilePath entry)
    {
        this.InnerList.Add(entry);
        return this.Count - 1;
    }

    /// <summary>
    /// Finds an external reference by its name.
    /// </summary>
    /// <param name="name">The name.</param>
    /// <returns>The index of the external reference.</returns>
    internal int FindIndexByName(string name)
    {
        for (int i = 0; i < this.Count; ++i)
        {
            FilePath itn;

            itn = this.GetEntry(i);
            if (itn.Prefix == name)
            {
                return i;
            }
        }
        return -1;
    }

    /// <summary>
    /// Finds an external reference by its properties.
    /// </summary>
    /// <param name="entry">The external reference.</param>
    /// <returns>The index of the external reference</returns>
    internal int FindIndexByKey(FilePath entry)
    {
        for (int i = 0; i < this.Count; ++i)
        {
            FilePath itn;

            itn = this.GetEntry(i);
            if (itn.Mode == entry.Mode)
            {
                if ((itn.Path == null) && (entry.Path == null))
                {
                    return i;
                }
                if ((itn.Path != null) && (entry.Path != null))
                {
                    if ((itn.Path.ToLower() == entry.Path.ToLower()))
                    {
                        return i;
                    }
                }
            }
        }
        return -1;
    }

    /// <summary>
    /// Adds a copy of an external reference of another workbook and registers
    /// the addresses of that reference in the target workbook.
    /// </summary>
    /// <param name="target">The workbook that receives the reference.</param>
    /// <param name="source">The workbook that holds the reference.</param>
    /// <param name="sheetIndex">The extern Sheet number.</param>
    /// <param name="keys">The external reference keys.</param>
    /// <returns>The index of the external reference.</returns>
    internal int ResolveEntry(
        Workbook2 target,
        Workbook2 source,
        int sheetIndex,
        System.Collections.Hashtable keys)
    {
        FilePath sourceEntry;
        int entryIndex;
        string[] segments;

        sourceEntry = source.tel().GetEntry(sheetIndex);
        if (!sourceEntry.IsRelative)
        {
            // Copies the external reference data
            FilePath copy = new FilePath();
            copy.Path = sourceEntry.Path;   // Copys the name
            copy.Mode = sourceEntry.Mode;   // Copys the ref type
            entryIndex = this.InnerList.Count;
            this.InnerList.Add(copy);

            if (sourceEntry.Segments != null)
            {
                segments = new string[sourceEntry.Segments.Length];
                System.Array.Copy(sourceEntry.Segments, segments, segments.Length);
                copy.Segments = segments;
            }
            copy.Entries = sourceEntry.Entries;
        }
        else
        {
            // The reference points to the source workbook itself
            FilePath bookEntry = new FilePath();
            entryIndex = this.InnerList.Count;
            this.InnerList.Add(bookEntry);
            string path = source.tdi().afpd();
            if (path == null || path == "")
            {
                string head = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5);
                string tail = source.tdi().afpr()
                    ? MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5)
                    : MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5);
                path = head + tail;
            }

            segments = new string[source.Count];
            for (int i = 0; i < segments.Length; ++i)
            {
                segments[i] = source.tdj(i).loo();
            }
            bookEntry.AssignPathAndSegments(path, segments, AttributeFlags2.None);
        }

        // Registers the addresses that belong to the sheet
        for (int k = 0; k < source.tds().Count; ++k)
        {
            AddressInfo info = source.tds().mfb(k);
            if (info.kdm != sheetIndex)
            {
                continue;
            }
            int key = target.tds().mfb((ushort)entryIndex, info.kdn, info.kdo);
            if (keys[k] == null)
            {
                keys.Add(k, key);
            }
        }

        // Returns
        return entryIndex;
    }

    /// <summary>
    /// Returns the external reference from an address of the form "book!sheet".
    /// </summary>
    /// <param name="workbook">The workbook.</param>
    /// <param name="address">The address.</param>
    /// <returns>
    /// An array containing the address index of the external reference and
    /// the one-based index of the sheet name.
    /// </returns>
    internal static int[] ParseAddress(Workbook2 workbook, string address)
    {
        // Divides the designation of the sheet
        string[] parts = address.Split('!');
        string bookPart = parts[0];
        string sheetName = parts[1];
        if (sheetName[0] == '\'')
        {
            sheetName = sheetName.Substring(1, sheetName.Length - 2);
        }

        // Initializes
        int entryIndex = -1;
        EntryCollection3 entries = workbook.tel();
        int addressIndex = -1;
        FilePath entry = null;

        if (bookPart != null
            && bookPart.Length > 2
            && bookPart[0] == '['
            && bookPart[bookPart.Length - 1] == ']'
            && NameValidator.bbkf(bookPart.Substring(1, bookPart.Length - 2)))
        {
            // The book is given by its index in brackets
            bookPart = bookPart.Substring(1, bookPart.Length - 2);
            entryIndex = int.Parse(bookPart);
            entry = entries.GetEntry(entryIndex);
            addressIndex = workbook.tds().mez(entryIndex, UnspecifiedSheet, UnspecifiedSheet);
        }
        else
        {
            // The book is given by its path, find it
            string[] pathParts = bookPart.Split('|');
            for (int i = 0; i < entries.Count; ++i)
            {
                FilePath candidate = entries.GetEntry(i);
                if (candidate.Mode == ValueKind6.ExternalReference || candidate.Mode == ValueKind6.DdeReference)
                {
                    string directory;
                    string fileName;
                    candidate.SplitPath(out directory, out fileName);
                    if (directory == pathParts[0] && fileName == pathParts[1])
                    {
                        entryIndex = i;
                        break;
                    }
                }
            }

            if (entryIndex == -1)
            {
                // Not found, create a new one
                entry = new FilePath(ValueKind6.ExternalReference);
                entry.JoinPathParts(pathParts[0], pathParts[1]);
                entries.AppendEntry(entry);
                entryIndex = entries.Count - 1;
                addressIndex = workbook.tds().mfa((ushort)entryIndex, UnspecifiedSheet, UnspecifiedSheet);
            }
            else
            {
                entry = entries.GetEntry(entryIndex);
                addressIndex = workbook.tds().mez(entryIndex, UnspecifiedSheet, UnspecifiedSheet);
            }
        }

        // Searches the sheet name
        System.Collections.ArrayList names = entry.Entries;
        int nameIndex = -1;
        for (int i = 0; i < names.Count; ++i)
        {
            if (((ExternalName)names[i]).axux() == sheetName)
            {
                nameIndex = i;
                break;
            }
        }

        // Not found, adds it
        if (nameIndex == -1)
        {
            if (names.Count == 0)
            {
                nameIndex = 0;
                ExternalName name = new ExternalName(entry);
                name.axut(sheetName);
                names.Add(name);
                name = new ExternalName(entry);
                name.axut(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17));
                names.Add(name);
            }
            else
            {
                ExternalName name = new ExternalName(entry);
                name.axut(sheetName);
                ExternalName last = (ExternalName)names[names.Count - 1];
                if (last.axux() == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17))
                {
                    nameIndex = names.Count - 1;
                    names.Insert(nameIndex, name);
                }
                else
                {
                    names.Add(name);
                    nameIndex = names.Count - 1;
                }
            }
        }

        // Returns
        return new int[] { addressIndex, nameIndex + 1 };
    }
}
