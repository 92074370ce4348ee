/// <summary>
/// Keeps an ordered list of AttributeSetter objects for the owning Workbook2, each wrapping a
/// FilePath. GetOrAddPage and LoadPage build a path from a name and segments. They then either
/// replace the page whose Prefix matches the name, ignoring case, or append a new page and also
/// register its path with the owner's entry collection. Each returns the page's position in this
/// list. CopyFrom fills the list from an EntryCollection3.
/// </summary>
internal class ConfigProvider {
    private Workbook2 owner;
    private System.Collections.ArrayList pages;
    private int selfIndex;

    internal Workbook2 Owner {
        get {
            return owner;
        }
    }

    internal ConfigProvider(Workbook2 workbook) {
        owner = workbook;
        pages = new System.Collections.ArrayList();
    }

    public int Count {
        get {
            return pages.Count;
        }
    }

    public int GetOrAddPage(string name, string[] segments) {
        FilePath path = new FilePath();
        path.AssignPathAndSegments(name, segments, AttributeFlags2.None);
        AttributeSetter setter = new AttributeSetter(this);
        setter.Table = path;
        // A match replaces the setter at the same index, so indices stay stable and the owner's
        // entry collection is not appended to again. With no pages, the loop is skipped and the
        // path is always added.
        for (int index = 0; index < Count; index++) {
            FilePath existing = this[index].Table;
            if (string.Compare(existing.Prefix, name, true) == 0) {
                pages[index] = setter;
                return index;
            }
        }
        owner.GetEntryCollection().AppendEntry(path);
        return pages.Add(setter);
    }

    public int LoadPage(RangeKind kind, string name, string[] segments) {
        FilePath path = new FilePath();
        // Unlisted kinds fall back to AttributeFlags2.None, the same flags GetOrAddPage uses.
        switch (kind) {
        case RangeKind.Internal:
            path.AssignPathAndSegments(name, segments, AttributeFlags2.Internal);
            break;
        case RangeKind.External:
            path.AssignPathAndSegments(name, segments, AttributeFlags2.External);
            break;
        case RangeKind.AddIn:
            path.AssignPathAndSegments(name, segments, AttributeFlags2.AddIn);
            break;
        default:
            path.AssignPathAndSegments(name, segments, AttributeFlags2.None);
            break;
        }
        AttributeSetter setter = new AttributeSetter(this);
        setter.Table = path;
        for (int index = 0; index < Count; index++) {
            FilePath existing = this[index].Table;
            if (string.Compare(existing.Prefix, name, true) == 0) {
                pages[index] = setter;
                return index;
            }
        }
        owner.GetEntryCollection().AppendEntry(path);
        return pages.Add(setter);
    }

    /// <summary>
    /// Adds without registering the path in the owner's entry collection, unlike the two page
    /// methods.
    /// </summary>
    internal int AddEntry(AttributeSetter setter) {
        return pages.Add(setter);
    }

    public AttributeSetter this[int index] {
        get {
            return (AttributeSetter)pages[index];
        }
    }

    internal void CopyFrom(EntryCollection3 entries) {
        if (entries == null) {
            return;
        }
        for (int index = 0; index < entries.Count; index++) {
            FilePath path = entries.GetEntry(index);
            // Relative entries are not added, and selfIndex keeps the index of the last one seen:
            // relative entries at 1 and 3 leave it at 3.
            if (path.IsRelative) {
                selfIndex = index;
            } else if (path.IsEmpty) {
                AttributeSetter setter = new AttributeSetter(this);
                setter.Table = path;
                AddEntry(setter);
            }
        }
    }
}
