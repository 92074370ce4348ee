/*
 * Represents one storage in a compound document's directory tree. Its child streams and storages
 * sit in a SortedList ordered by NameComparer, alongside two insertion-ordered name lists. Opening
 * from an existing entry loads every child at once through LoadEntries, while CreateStream and
 * CreateStorage register new children through the owner. Save first saves each child, so nested
 * storages save recursively, then relinks the children in sorted order.
 */
using System;
using System.Collections.Generic;
using MellaRio.Core.Spreadsheet.Collections;

internal class EntryStorage : ArchiveIndex, IDirectoryEntry
{
    private CompoundDocument owner;
    private DirectoryEntry entry;
    /// <summary>
    /// Save links children in exactly this sorted order. SortedList.Add throws ArgumentException on
    /// a repeated name.
    /// </summary>
    private SortedList<string, IDirectoryEntry> entries = new SortedList<string, IDirectoryEntry>(new NameComparer());
    /// <summary>
    /// These lists keep insertion order, separate from the sorted entries. StreamNames and
    /// StorageNames return array copies of them.
    /// </summary>
    private List<string> storageNames = new List<string>();
    private List<string> streamNames = new List<string>();

    public EntryStorage(CompoundDocument owner, string name, int index)
    {
        if (owner == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 14));
        }
        this.owner = owner;
        entry = new DirectoryEntry(name, DirectoryEntry.EntryType.Storage, index);
    }

    /// <summary>
    /// Accepts only Storage or Root entries and loads every child at once, starting from the index
    /// that entry.ᜅ() returns.
    /// </summary>
    public EntryStorage(CompoundDocument owner, DirectoryEntry entry)
    {
        if (owner == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 2));
        }
        if (entry == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 2));
        }
        if (entry.ᜄ() != DirectoryEntry.EntryType.Storage && entry.ᜄ() != DirectoryEntry.EntryType.Root)
        {
            throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("", 2));
        }
        this.entry = entry;
        this.owner = owner;
        LoadEntries(entry.ᜅ());
    }

    /// <summary>
    /// Walks the tree recursively: first the subtree at child.ᜈ(), then the entry itself, then the
    /// subtree at child.ᜉ(). A negative index ends a branch. Each child storage builds its own
    /// EntryStorage, so everything below loads in one pass.
    /// </summary>
    private void LoadEntries(int index)
    {
        if (index < 0)
        {
            return;
        }
        List<DirectoryEntry> directory = owner.ᜍ().ᜁ();
        DirectoryEntry child = directory[index];
        int left = child.ᜈ();
        string name = child.ᜀ();
        LoadEntries(left);
        switch (child.ᜄ())
        {
            case DirectoryEntry.EntryType.Storage:
                entries.Add(name, new EntryStorage(owner, child));
                storageNames.Add(name);
                break;
            case DirectoryEntry.EntryType.Stream:
                // A repeated stream name is skipped, so only the first entry with that name is
                // kept. Storages get no such check.
                if (!streamNames.Contains(name))
                {
                    EntryStream stream = new EntryStream(owner, child);
                    entries.Add(name, stream);
                    streamNames.Add(name);
                }
                break;
            default:
                throw new NotSupportedException();
        }
        LoadEntries(child.ᜉ());
    }

    public NamedStream CreateStream(string name)
    {
        // Both checks look up the same sorted list, so any existing child, stream or storage,
        // blocks the name.
        if (ContainsEntry(name) || ContainsStream(name))
        {
            throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("", 7), RecordTableEnumerator.b("", 7));
        }
        DirectoryEntry created = owner.ᜀ(name, DirectoryEntry.EntryType.Stream);
        EntryStream stream;
        // The owner's ᜄ() decides whether a sprḄ or a plain EntryStream backs the new entry.
        if (owner.ᜄ())
        {
            stream = new sprḄ(owner, created);
        }
        else
        {
            stream = new EntryStream(owner, created);
        }
        streamNames.Add(name);
        entries.Add(name, stream);
        stream.Open();
        return new sprᮣ(stream);
    }

    public NamedStream OpenStream(string name)
    {
        // An unknown name throws KeyNotFoundException from the indexer. A storage name yields null
        // from the cast, so nothing is opened.
        EntryStream stream = entries[name] as EntryStream;
        if (stream != null)
        {
            stream.Open();
        }
        return new sprᮣ(stream);
    }

    NamedStream ArchiveIndex.ᜁ(string name)
    {
        return OpenStream(name);
    }

    public void DeleteStream(string name)
    {
        EntryStream stream = entries[name] as EntryStream;
        if (stream != null)
        {
            // The owner receives the entry first; the stream is then disposed and dropped from
            // both collections.
            owner.ᜁ(stream.Entry);
            stream.Dispose();
            entries.Remove(name);
            streamNames.Remove(name);
        }
    }

    void ArchiveIndex.ᜂ(string name)
    {
        DeleteStream(name);
    }

    public bool ContainsEntry(string name)
    {
        return entries.ContainsKey(name);
    }

    bool ArchiveIndex.ᜃ(string name)
    {
        return ContainsEntry(name);
    }

    public ArchiveIndex CreateStorage(string name)
    {
        if (ContainsEntry(name) || ContainsStream(name))
        {
            throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("", 14), RecordTableEnumerator.b("", 14));
        }
        DirectoryEntry created = owner.ᜀ(name, DirectoryEntry.EntryType.Storage);
        DateTime now = DateTime.Now;
        created.ᜀ(now);
        created.ᜁ(now);
        EntryStorage storage = new EntryStorage(owner, created);
        storageNames.Add(name);
        entries.Add(name, storage);
        storage.EnsureLoaded();
        return new ReadOnlyStorage(storage);
    }

    public ArchiveIndex OpenStorage(string name)
    {
        EntryStorage storage = entries[name] as EntryStorage;
        if (storage != null)
        {
            storage.EnsureLoaded();
        }
        return new ReadOnlyStorage(storage);
    }

    private void EnsureLoaded()
    {
    }

    public void DeleteStorage(string name)
    {
        EntryStorage storage = entries[name] as EntryStorage;
        if (storage != null)
        {
            storage.Dispose();
            entries.Remove(name);
            storageNames.Remove(name);
        }
    }

    /// <summary>
    /// A null owner marks the storage as disposed, so a second call does nothing. Afterwards
    /// entries is null and the other members can no longer be used.
    /// </summary>
    public void Dispose()
    {
        if (owner != null)
        {
            owner = null;
            entries = null;
            entry = null;
            GC.SuppressFinalize(this);
        }
    }

    public bool ContainsStream(string name)
    {
        return entries.ContainsKey(name);
    }

    /// <summary>
    /// Runs in two passes. First each child's ᜁ() runs, which for a child EntryStorage is Save
    /// itself, so the subtree saves depth first. Then children are chained in NameComparer order:
    /// the first child entry's ᜁ() value goes to entry.ᜅ, and each earlier child's entry gets the
    /// next child's value through ᜀ and -1 through ᜁ. For children A, B, C, the storage points at
    /// A, A at B and B at C.
    /// </summary>
    public void Save()
    {
        entry.ᜁ(-1);
        foreach (IDirectoryEntry item in entries.Values)
        {
            item.ᜁ();
        }

        IDirectoryEntry previous = null;
        foreach (IDirectoryEntry current in entries.Values)
        {
            if (previous == null)
            {
                entry.ᜅ(current.ᜀ().ᜁ());
            }
            else
            {
                previous.ᜀ().ᜀ(current.ᜀ().ᜁ());
                previous.ᜀ().ᜁ(-1);
            }
            previous = current;
        }
    }

    void ArchiveIndex.ᜀ()
    {
        Save();
    }

    void IDirectoryEntry.ᜁ()
    {
        Save();
    }

    public string[] StreamNames
    {
        get { return streamNames.ToArray(); }
    }

    string[] ArchiveIndex.ᜁ()
    {
        return StreamNames;
    }

    public string[] StorageNames
    {
        get { return storageNames.ToArray(); }
    }

    string[] ArchiveIndex.ᜂ()
    {
        return StorageNames;
    }

    public string Name
    {
        get { return entry.ᜀ(); }
    }

    string ArchiveIndex.ᜃ()
    {
        return Name;
    }

    public DirectoryEntry Entry
    {
        get { return entry; }
    }

    DirectoryEntry IDirectoryEntry.ᜀ()
    {
        return Entry;
    }

    /// <summary>
    /// Creates a storage with the source's name under this one, copies every stream into it, then
    /// recurses into each substorage, so the whole source tree is duplicated. The using blocks
    /// dispose each opened source stream and storage. A name already present here makes
    /// CreateStorage throw.
    /// </summary>
    public void CopyFrom(ArchiveIndex source)
    {
        ArchiveIndex target = CreateStorage(source.ᜃ());

        string[] streams = source.ᜁ();
        for (int i = 0; i < streams.Length; i++)
        {
            using (NamedStream stream = source.ᜁ(streams[i]))
            {
                target.CopyStream(stream);
            }
        }

        string[] storages = source.ᜂ();
        for (int i = 0; i < storages.Length; i++)
        {
            using (ArchiveIndex storage = source.OpenStorage(storages[i]))
            {
                target.CopyFrom(storage);
            }
        }
    }

    public void CopyStream(NamedStream source)
    {
        if (source == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 14));
        }
        NamedStream target = CreateStream(source.Name);
        // Copies from position zero whatever the caller's position was, then restores that
        // position. With this 32768-byte buffer, a 70000-byte source is read as 32768, 32768 and
        // 4464 bytes, and the next Read returning 0 ends the loop.
        byte[] buffer = new byte[32768];
        long position = source.Position;
        source.Position = 0L;
        int read;
        while ((read = source.Read(buffer, 0, 32768)) > 0)
        {
            target.Write(buffer, 0, read);
        }
        source.Position = position;
    }
}
