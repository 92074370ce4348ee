/*
 * Keeps a set of PartRelationship entries keyed by generated id, reads them from XML and writes
 * them back, and finds or creates entries by matching values. LoadFromXml turns relative targets
 * into absolute paths against a base directory, and Save turns them back into paths relative to a
 * source path, so a loaded collection saves back in relative form. A shared table of excluded keys
 * hides some entries from Save and from enumeration unless ᜃ() reports true for them. Most lookups
 * and changes lock the sorted list's SyncRoot, and GetOrCreate keeps its last hit in a one-entry
 * cache that removals clear.
 */
using System;
using System.Collections;
using System.IO;
using System.Text;
using System.Xml;
using Spire.Presentation;
using Spire.Presentation.Collections;

internal class SettingCollection : IEnumerable
{
    /// <summary>
    /// Entries keyed by their id string; SortedList keeps them ordered by key, which sets the order
    /// in which Save writes them and enumeration returns them.
    /// </summary>
    internal SortedList entries = new SortedList();
    /// <summary>
    /// Shared empty table used whenever no excluded keys are given, so the default and Hashtable
    /// constructors never leave excludedKeys null.
    /// </summary>
    private static readonly Hashtable EmptyExcludedKeys;
    /// <summary>
    /// Next number tried by CreateUniqueId; GetOrCreate can reset it to 1, which is why
    /// CreateUniqueId skips numbers already taken.
    /// </summary>
    private int nextId = 1;
    /// <summary>
    /// Counts removals since the last id reset; GetOrCreate compares it with a fifth of the entry
    /// count.
    /// </summary>
    private int removedCount;
    private static readonly char[] PathSeparators;
    /// <summary>
    /// Checked against ᜄ() of each entry; matching entries are skipped by Save and
    /// SettingEnumerator unless their ᜃ() is true.
    /// </summary>
    private Hashtable excludedKeys;
    /// <summary>
    /// One-entry cache for GetOrCreate; Remove and RemoveByPath clear it so a removed entry is not
    /// handed out again.
    /// </summary>
    private PartRelationship lastFound;

    public SettingCollection() : this(EmptyExcludedKeys)
    {
    }

    /// <summary>
    /// Copies each entry through the PartRelationship copy constructor but shares the excluded-key
    /// table by reference, so changes made inside that Hashtable show in both collections. The copy
    /// starts with nextId at 1 and no counted removals.
    /// </summary>
    public SettingCollection(SettingCollection source)
    {
        this.entries = new SortedList(source.entries.Count);
        foreach (DictionaryEntry entry in source.entries)
        {
            this.entries.Add(entry.Key, new PartRelationship((PartRelationship) entry.Value));
        }
        this.excludedKeys = source.excludedKeys;
    }

    /// <summary>
    /// A null table is replaced by the shared empty one so later Contains calls need no null check.
    /// </summary>
    public SettingCollection(Hashtable excluded)
    {
        this.excludedKeys = excluded;
        if (this.excludedKeys == null)
        {
            this.excludedKeys = EmptyExcludedKeys;
        }
    }

    /// <summary>
    /// Walks the reader to end of file, adding an entry for each element with the expected
    /// namespace and local name; every other node is passed over by the Read at the bottom of the
    /// loop.
    /// </summary>
    internal void LoadFromXml(XmlReader reader, string baseDirectory)
    {
        lock (this.entries.SyncRoot)
        {
            reader.MoveToContent();
            while (reader.ReadState != ReadState.EndOfFile)
            {
                if ((reader.NodeType == XmlNodeType.Element)
                    && (reader.NamespaceURI == TextLineFormatCollection.b("", 0))
                    && (reader.LocalName == TextLineFormatCollection.b("", 0)))
                {
                    string id = null;
                    string type = null;
                    string target = null;
                    // Stays Null when the attribute parsed into mode is absent or holds neither
                    // recognised value, and Save then writes no such attribute.
                    TriState mode = TriState.Null;
                    if (reader.MoveToFirstAttribute())
                    {
                        do
                        {
                            string localName = reader.LocalName;
                            if (localName == null)
                            {
                                continue;
                            }
                            if (localName == TextLineFormatCollection.b("", 0))
                            {
                                if (reader.Value == TextLineFormatCollection.b("", 0))
                                {
                                    mode = TriState.True;
                                }
                                else if (reader.Value == TextLineFormatCollection.b("", 0))
                                {
                                    mode = TriState.False;
                                }
                            }
                            else if (localName == TextLineFormatCollection.b("", 0))
                            {
                                target = reader.Value;
                            }
                            else if (localName == TextLineFormatCollection.b("", 0))
                            {
                                type = reader.Value;
                            }
                            else if (localName == TextLineFormatCollection.b("", 0))
                            {
                                id = reader.Value;
                            }
                        }
                        while (reader.MoveToNextAttribute());

                        // Elements missing any of the three required attributes are skipped
                        // without error; a repeated id throws from SortedList.Add.
                        if ((id != null) && (type != null) && (target != null))
                        {
                            // Only targets whose mode is not True, that are non-empty, not rooted
                            // at '/' and free of a fixed marker string are resolved against
                            // baseDirectory; the rest are stored as read.
                            if ((mode != TriState.True) && (target.Length > 0) && (target[0] != '/')
                                && (target.IndexOf(TextLineFormatCollection.b("", 0)) < 0))
                            {
                                // Joins and splits on '/', e.g. baseDirectory "ppt/slides" and
                                // target "x/y.xml" give the segments ppt, slides, x and y.xml.
                                string[] segments = string.Concat(baseDirectory, '/', target).Split(PathSeparators);
                                for (int i = 0; i < segments.Length; i++)
                                {
                                    // Each segment equal to a fixed marker clears itself and the
                                    // nearest earlier segment not already cleared, walking back no
                                    // further than index 0, so one marker cancels one preceding
                                    // directory.
                                    if (segments[i] != TextLineFormatCollection.b("", 0))
                                    {
                                        continue;
                                    }
                                    segments[i] = null;
                                    int previous = i - 1;
                                    while ((previous > 0) && (segments[previous] == null))
                                    {
                                        previous--;
                                    }
                                    segments[previous] = null;
                                }
                                // Rebuilds the path from the surviving non-empty segments, putting
                                // a fixed prefix string before each; empty segments from doubled
                                // separators drop out here.
                                target = "";
                                foreach (string segment in segments)
                                {
                                    if ((segment != null) && (segment.Length > 0))
                                    {
                                        target = target + TextLineFormatCollection.b("", 0) + segment;
                                    }
                                }
                            }
                            this.entries.Add(id, new PartRelationship(id, type, target, mode));
                        }
                        // Returns from the attributes to the element so the following Read
                        // advances past it.
                        reader.MoveToElement();
                    }
                }
                reader.Read();
            }
        }
    }

    /// <summary>
    /// Writes each visible entry as a child of one root element, with targets made relative to
    /// sourcePath; the writer is flushed but not closed, so stream stays open for the caller.
    /// </summary>
    public void Save(ISaveContext context, Stream stream, string sourcePath)
    {
        XmlTextWriter writer = new XmlTextWriter(stream, Encoding.UTF8) {
            Namespaces = true
        };
        XmlTextWriter writer2 = writer;
        // context.ᜂ chooses indented or unindented output.
        if (context.ᜂ)
        {
            writer2.Formatting = Formatting.Indented;
        }
        else
        {
            writer2.Formatting = Formatting.None;
        }
        writer.WriteStartDocument(true);
        writer.WriteStartElement(TextLineFormatCollection.b("", 9));
        writer.WriteAttributeString(TextLineFormatCollection.b("", 9), TextLineFormatCollection.b("", 9));
        IDictionaryEnumerator enumerator = this.entries.GetEnumerator();
        try
        {
            while (enumerator.MoveNext())
            {
                DictionaryEntry current = (DictionaryEntry) enumerator.Current;
                PartRelationship relationship = (PartRelationship) current.Value;
                // Same visibility rule as SettingEnumerator.MoveNext: an entry is dropped when ᜃ()
                // is false and its ᜄ() is in the excluded table.
                if (!relationship.ᜃ() && this.excludedKeys.Contains(relationship.ᜄ()))
                {
                    continue;
                }
                string target = relationship.ᜁ();
                // Targets with mode True, or containing a fixed marker, are written unchanged;
                // others first pass through context.ᜁ, and the entry is left out entirely when
                // that returns null.
                if ((relationship.ᜀ() != TriState.True) && (target.IndexOf(TextLineFormatCollection.b("", 9)) < 0))
                {
                    target = context.ᜁ(target);
                    if (target == null)
                    {
                        continue;
                    }
                    // Finds the last '/' inside the common prefix of sourcePath and target. For
                    // sourcePath "/a/b/c.xml" and target "/a/d/e.xml", lastSeparator ends at 2.
                    int index = 0;
                    int length = Math.Min(sourcePath.Length, target.Length);
                    int lastSeparator = 0;
                    while ((index < length) && (sourcePath[index] == target[index]))
                    {
                        if (sourcePath[index] == '/')
                        {
                            lastSeparator = index;
                        }
                        index++;
                    }
                    StringBuilder builder = new StringBuilder();
                    // Counts each '/' in sourcePath after lastSeparator, starting one before the
                    // last character, and appends a fixed string for each; in the example only the
                    // '/' at index 4 counts. The target's tail after lastSeparator, "d/e.xml", is
                    // then appended.
                    index = sourcePath.Length - 2;
                    while (index > lastSeparator)
                    {
                        if (sourcePath[index--] == '/')
                        {
                            builder.Append(TextLineFormatCollection.b("", 9));
                        }
                    }
                    builder.Append(target, lastSeparator + 1, (target.Length - lastSeparator) - 1);
                    target = builder.ToString();
                }
                writer.WriteStartElement(TextLineFormatCollection.b("", 9));
                writer.WriteAttributeString(TextLineFormatCollection.b("", 9), relationship.ᜅ());
                writer.WriteAttributeString(TextLineFormatCollection.b("", 9), relationship.ᜄ());
                writer.WriteAttributeString(TextLineFormatCollection.b("", 9), target);
                TriState state = relationship.ᜀ();
                // Null mode writes no attribute; True writes one fixed value and False another.
                if (state != TriState.Null)
                {
                    string str3 = TextLineFormatCollection.b("", 9);
                    if (state != TriState.True)
                    {
                        str3 = TextLineFormatCollection.b("", 9);
                    }
                    writer.WriteAttributeString(TextLineFormatCollection.b("", 9), str3);
                }
                writer.WriteEndElement();
            }
        }
        finally
        {
            if (enumerator is IDisposable)
            {
                (enumerator as IDisposable).Dispose();
            }
        }
        writer.WriteEndElement();
        writer.WriteEndDocument();
        writer.Flush();
    }

    /// <summary>
    /// Shorthand for the overload with mode Null.
    /// </summary>
    public PartRelationship GetOrCreate(string name, string val)
    {
        return this.GetOrCreate(name, val, TriState.Null);
    }

    /// <summary>
    /// Returns an existing entry whose ᜁ(), ᜄ() and ᜀ() equal val, name and vis, checking the
    /// cached last hit before a linear scan; otherwise adds a new entry under a fresh id and caches
    /// it.
    /// </summary>
    public PartRelationship GetOrCreate(string name, string val, TriState vis)
    {
        lock (this.entries.SyncRoot)
        {
            if ((this.lastFound != null) && (this.lastFound.ᜁ() == val) && (this.lastFound.ᜄ() == name) && (this.lastFound.ᜀ() == vis))
            {
                return this.lastFound;
            }
            foreach (DictionaryEntry entry in this.entries)
            {
                PartRelationship relationship = (PartRelationship) entry.Value;
                if ((relationship.ᜁ() == val) && (relationship.ᜄ() == name) && (relationship.ᜀ() == vis))
                {
                    this.lastFound = relationship;
                    return relationship;
                }
            }
            // Once removals exceed a fifth of the current count, ids restart from 1 so
            // CreateUniqueId reuses freed numbers; with 10 entries and 3 removals, 3 > 10 / 5 = 2
            // triggers the reset. With fewer than 5 entries, integer division gives 0, so any
            // removal triggers it.
            if (this.removedCount > (this.entries.Count / 5))
            {
                this.removedCount = 0;
                this.nextId = 1;
            }
            string key = this.CreateUniqueId();
            this.lastFound = new PartRelationship(key, name, val, vis);
            this.entries[key] = this.lastFound;
            return this.lastFound;
        }
    }

    /// <summary>
    /// Unlike GetOrCreate, it never reuses an existing entry with equal values.
    /// </summary>
    public void Add(string name, string val, TriState vis = TriState.Null)
    {
        string str = this.CreateUniqueId();
        PartRelationship relationship = new PartRelationship(str, name, val, vis);
        this.entries.Add(relationship.ᜅ(), relationship);
    }

    /// <summary>
    /// Same as SetAllFlags(false).
    /// </summary>
    internal void ResetAll()
    {
        this.SetAllFlags(false);
    }

    /// <summary>
    /// Entries whose ᜄ() is in the excluded table receive value through ᜀ(bool); all other entries
    /// receive true, whatever value is.
    /// </summary>
    internal void SetAllFlags(bool value)
    {
        IEnumerator enumerator = this.entries.GetEnumerator();
        try
        {
            while (enumerator.MoveNext())
            {
                DictionaryEntry current = (DictionaryEntry) enumerator.Current;
                PartRelationship relationship = (PartRelationship) current.Value;
                if (this.excludedKeys.Contains(relationship.ᜄ()))
                {
                    relationship.ᜀ(value);
                }
                else
                {
                    relationship.ᜀ(true);
                }
            }
        }
        finally
        {
            if (enumerator is IDisposable)
            {
                (enumerator as IDisposable).Dispose();
            }
        }
    }

    /// <summary>
    /// Builds a fixed prefix plus nextId, advancing nextId until the key is unused, so ids stay
    /// unique after nextId has been reset.
    /// </summary>
    private string CreateUniqueId()
    {
        string str;
        do
        {
            str = TextLineFormatCollection.b("", 13) + this.nextId++;
        }
        while (this.entries.ContainsKey(str));
        return str;
    }

    /// <summary>
    /// Returns null for an unknown id, as the non-generic SortedList indexer does.
    /// </summary>
    public PartRelationship this[string id]
    {
        get
        {
            lock (this.entries.SyncRoot)
            {
                return (PartRelationship) this.entries[id];
            }
        }
    }

    /// <summary>
    /// Returns every entry FindMatches selects as a typed array, empty when nothing matches.
    /// </summary>
    public PartRelationship[] GetByPath(string path)
    {
        lock (this.entries.SyncRoot)
        {
            return (PartRelationship[]) this.FindMatches(path).ToArray(typeof(PartRelationship));
        }
    }

    /// <summary>
    /// Matches on ᜄ() when name contains '/', otherwise on ᜂ(), taking the first entry in id order.
    /// A hit has val and vis applied to it in place; a miss falls through to GetOrCreate, whose
    /// lock on the same SyncRoot is re-entered by this thread, which Monitor allows.
    /// </summary>
    public PartRelationship Find(string name, string val, TriState vis)
    {
        lock (this.entries.SyncRoot)
        {
            PartRelationship found = null;
            if (name.IndexOf('/') >= 0)
            {
                IEnumerator enumerator = this.entries.Values.GetEnumerator();
                try
                {
                    while (enumerator.MoveNext())
                    {
                        PartRelationship candidate = (PartRelationship) enumerator.Current;
                        if (candidate.ᜄ() == name)
                        {
                            found = candidate;
                            break;
                        }
                    }
                }
                finally
                {
                    if (enumerator is IDisposable)
                    {
                        (enumerator as IDisposable).Dispose();
                    }
                }
            }
            else
            {
                IEnumerator enumerator2 = this.entries.Values.GetEnumerator();
                try
                {
                    while (enumerator2.MoveNext())
                    {
                        PartRelationship current = (PartRelationship) enumerator2.Current;
                        if (current.ᜂ() == name)
                        {
                            found = current;
                            break;
                        }
                    }
                }
                finally
                {
                    if (enumerator2 is IDisposable)
                    {
                        (enumerator2 as IDisposable).Dispose();
                    }
                }
            }
            if (found != null)
            {
                found.ᜀ(val);
                found.ᜀ(vis);
                return found;
            }
            return this.GetOrCreate(name, val, vis);
        }
    }

    /// <summary>
    /// Uses the same rule as Find to choose between ᜄ() and ᜂ(), but collects every match instead
    /// of the first.
    /// </summary>
    private ArrayList FindMatches(string path)
    {
        if (path.IndexOf('/') >= 0)
        {
            ArrayList list = new ArrayList();
            lock (this.entries.SyncRoot)
            {
                IEnumerator enumerator = this.entries.Values.GetEnumerator();
                try
                {
                    while (enumerator.MoveNext())
                    {
                        PartRelationship candidate = (PartRelationship) enumerator.Current;
                        if (candidate.ᜄ() == path)
                        {
                            list.Add(candidate);
                        }
                    }
                }
                finally
                {
                    if (enumerator is IDisposable)
                    {
                        (enumerator as IDisposable).Dispose();
                    }
                }
            }
            return list;
        }
        ArrayList list2 = new ArrayList();
        lock (this.entries.SyncRoot)
        {
            IEnumerator enumerator2 = this.entries.Values.GetEnumerator();
            try
            {
                while (enumerator2.MoveNext())
                {
                    PartRelationship current = (PartRelationship) enumerator2.Current;
                    if (current.ᜂ() == path)
                    {
                        list2.Add(current);
                    }
                }
            }
            finally
            {
                if (enumerator2 is IDisposable)
                {
                    (enumerator2 as IDisposable).Dispose();
                }
            }
        }
        return list2;
    }

    /// <summary>
    /// removedCount rises on each call, which feeds the id reset in GetOrCreate.
    /// </summary>
    public void Remove(string id)
    {
        lock (this.entries.SyncRoot)
        {
            this.entries.Remove(id);
            this.removedCount++;
        }
        this.lastFound = null;
    }

    /// <summary>
    /// Matches are collected before any removal, so the sorted list is not changed while it is
    /// being enumerated.
    /// </summary>
    public void RemoveByPath(string path)
    {
        lock (this.entries.SyncRoot)
        {
            ArrayList list = this.FindMatches(path);
            foreach (PartRelationship relationship in list)
            {
                this.entries.Remove(relationship.ᜅ());
            }
            this.removedCount += list.Count;
        }
        this.lastFound = null;
    }

    internal Hashtable GetExcludedKeys()
    {
        return this.excludedKeys;
    }

    internal void SetExcludedKeys(Hashtable value)
    {
        this.excludedKeys = value;
    }

    /// <summary>
    /// Each key is stored under a fixed prefix plus the key, with the bare key as value; a repeated
    /// key throws from Hashtable.Add.
    /// </summary>
    internal static Hashtable CreateKeyTable(string[] keys)
    {
        Hashtable hashtable = new Hashtable(keys.Length);
        foreach (string str in keys)
        {
            hashtable.Add(TextLineFormatCollection.b("", 0x10) + str, str);
        }
        return hashtable;
    }

    /// <summary>
    /// True as soon as any entry's ᜃ() is true; false for an empty collection.
    /// </summary>
    internal bool HasChanges()
    {
        IEnumerator enumerator = this.entries.Values.GetEnumerator();
        try
        {
            while (enumerator.MoveNext())
            {
                PartRelationship current = (PartRelationship) enumerator.Current;
                if (current.ᜃ())
                {
                    return true;
                }
            }
        }
        finally
        {
            if (enumerator is IDisposable)
            {
                (enumerator as IDisposable).Dispose();
            }
        }
        return false;
    }

    /// <summary>
    /// Enumerates the same entries Save writes, in id order.
    /// </summary>
    public IEnumerator GetEnumerator()
    {
        return new SettingEnumerator(this);
    }

    /// <summary>
    /// PathSeparators holds only '/', so LoadFromXml splits on forward slashes alone.
    /// </summary>
    static SettingCollection()
    {
        EmptyExcludedKeys = new Hashtable(0);
        PathSeparators = new char[] { '/' };
    }

    /// <summary>
    /// Yields PartRelationship values from the owner's list, skipping entries hidden by the same
    /// rule Save uses.
    /// </summary>
    internal class SettingEnumerator : IEnumerator
    {
        private IEnumerator inner;
        private SettingCollection owner;

        public SettingEnumerator(SettingCollection collection)
        {
            this.owner = collection;
            this.inner = collection.entries.Values.GetEnumerator();
        }

        /// <summary>
        /// Resets only the inner enumerator; the next MoveNext applies the filter again from the
        /// start.
        /// </summary>
        public void Reset()
        {
            this.inner.Reset();
        }

        object IEnumerator.Current
        {
            get
            {
                return this.inner.Current;
            }
        }

        public bool MoveNext()
        {
            while (this.inner.MoveNext())
            {
                PartRelationship relationship = (PartRelationship) this.inner.Current;
                if (relationship.ᜃ() || !this.owner.excludedKeys.Contains(relationship.ᜄ()))
                {
                    return true;
                }
            }
            return false;
        }
    }
}
