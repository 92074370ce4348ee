internal abstract partial class ItemCollectionBase : ElementGroupBase, System.Collections.IEnumerable, ISizedEnumerable, IIndexedCollection2 {
    /// <summary>
    /// The cast uses "as", so an item that is not a Document comes back as null instead of
    /// throwing.
    /// </summary>
    Document IIndexedCollection2.GetEntry(int index) {
        return Items().Get(index) as Document;
    }
    public Document First() {
        if (GetSize() <= 0) {
            return null;
        }
        return ItemAt(0);
    }
    public Document Last() {
        if (GetSize() <= 0) {
            return null;
        }
        return ItemAt(GetSize() - 1);
    }
    internal bool HasParent() {
        return base.Parent() != null;
    }
    /// <summary>
    /// Hides the base Parent with a Document-typed view; a null base parent stays null, and any
    /// other non-Document parent makes the cast throw.
    /// </summary>
    internal new Document Parent() {
        return (Document)(object)base.Parent();
    }
    internal ItemCollectionBase(Document2 document) : this(document, (Document)null) {
    }
    /// <summary>
    /// Each collection gets its own notifier, so handlers registered on one collection never hear
    /// about changes to another.
    /// </summary>
    internal ItemCollectionBase(Document2 document, Document owner) : base(document, owner) {
        changeNotifier = new ItemCollectionBase.ChangeNotifier();
    }
    public int Append(IStyleHolder entity) {
        if (entity == null) {
            throw new System.ArgumentNullException("entity");
        }
        // The size is read before Add, so it is the new item's position: with three items the
        // entity lands at, and the method returns, 3.
        int index = GetSize();
        Items().Add(entity);
        ((object)entity as Document).SetParent(Parent());
        return index;
    }
    public void Clear() {
        // OnClearing runs before the list is emptied, so every element can still be reached to be
        // detached and the Cleared event fires while the items exist.
        OnClearing();
        Items().Clear();
    }
    public bool Contains(IStyleHolder entity) {
        return Items().Contains(entity);
    }
    public int IndexOf(IStyleHolder entity) {
        return Items().IndexOf(entity);
    }
    public void Insert(int index, IStyleHolder entity) {
        if (entity == null) {
            throw new System.ArgumentNullException("entity");
        }
        Items().Insert(index, entity);
        ((object)entity as Document).SetParent(Parent());
    }
    /// <summary>
    /// Same null check as Insert, but the entity's parent is left as it was and no parent link is
    /// made.
    /// </summary>
    internal void InsertRaw(int index, IStyleHolder entity) {
        if (entity == null) {
            throw new System.ArgumentNullException("entity");
        }
        Items().Insert(index, entity);
    }
    public void Remove(IStyleHolder entity) {
        // OnRemoving runs first so the element is detached and reported while it still sits at
        // that index.
        OnRemoving(IndexOf(entity));
        Items().Remove(entity);
    }
    public void RemoveAt(int index) {
        OnRemoving(index);
        Items().RemoveAt(index);
    }
    internal Document NextOf(Document element) {
        int index = IndexOf(element);
        // Only indexes up to size minus two have a successor; the last element and an absent one
        // (index -1) both give null.
        if (index >= 0 && index <= GetSize() - 2) {
            return ItemAt(index + 1);
        }
        return null;
    }
    internal Document PreviousOf(Document element) {
        int index = IndexOf(element);
        // The first element (index 0) and an absent one (index -1) have no predecessor, so both
        // give null.
        if (index >= 1 && index <= GetSize() - 1) {
            return ItemAt(index - 1);
        }
        return null;
    }
    internal int FindNextIndex(int start, NodeKind2 kind, bool forward) {
        int step = forward ? 1 : -1;
        // The scan begins one step past start, so start itself is never tested; start -1 forward
        // scans from 0, start equal to Count backward scans from the last item.
        int index = start + step;
        while (index <= Items().Count() - 1 && index >= 0) {
            if ((Items().Get(index) as Document).GetKind() == kind) {
                return index;
            }
            index += step;
        }
        return -1;
    }
    internal void RemoveAllOfKind(NodeKind2 kind) {
        for (int i = 0; i < GetSize(); i++) {
            Document element = ItemAt(i);
            if (element.GetKind() == kind) {
                element.SetParent(null);
                Items().RemoveAt(i);
                // Stepping back re-tests the slot the next element shifted into; this removal
                // raises no change event, unlike Remove and RemoveAt.
                i--;
            }
        }
    }
    protected virtual void OnClearing() {
        for (int i = 0, count = GetSize(); i < count; i++) {
            ItemAt(i).SetParent(null);
        }
        // Cleared is raised with a null element, since it describes the whole collection.
        changeNotifier.Raise(ItemCollectionBase.ElementChange.Cleared, null);
    }
    protected virtual void OnRemoving(int index) {
        Document element = ItemAt(index);
        element.SetParent(null);
        // Removed carries the detached element, whose parent is already null when handlers see it.
        changeNotifier.Raise(ItemCollectionBase.ElementChange.Removed, element);
    }
    private bool IsAllowedType(Document element) {
        element.GetType();
        bool allowed;
        // Only the first three allowed types are checked, each only if the array is long enough;
        // the array must hold at least one type.
        if (!(allowed = GetAllowedTypes()[0].IsInstanceOfType((object)element)) && GetAllowedTypes().Length > 1) {
            allowed = GetAllowedTypes()[1].IsInstanceOfType((object)element);
        }
        if (!allowed && GetAllowedTypes().Length > 2) {
            allowed = GetAllowedTypes()[2].IsInstanceOfType((object)element);
        }
        return allowed;
    }
    internal Document FirstOfKind(NodeKind2 kind) {
        for (int i = 0, count = GetSize(); i < count; i++) {
            Document element = ItemAt(i);
            if (element.GetKind() == kind) {
                return element;
            }
        }
        return null;
    }
    internal Document LastOfKind(NodeKind2 kind) {
        // Scans from the end, so with several matches the one at the highest index is returned.
        for (int i = GetSize() - 1; i >= 0; i--) {
            Document element = ItemAt(i);
            if (element.GetKind() == kind) {
                return element;
            }
        }
        return null;
    }
    internal partial class ChangeNotifier : System.Collections.IEnumerable {
        public void AddHandler(ItemCollectionBase.ElementChangedHandler handler) {
            // Duplicate registration is rejected, so each handler runs at most once per event.
            if (handlers.Contains(handler)) {
                throw new System.ArgumentException("handler already exists");
            }
            handlers.Add(handler);
        }
        public void RemoveHandler(ItemCollectionBase.ElementChangedHandler handler) {
            // Removing a handler that was never added throws rather than being ignored.
            if (!handlers.Contains(handler)) {
                throw new System.ArgumentException("handler not exists");
            }
            handlers.Remove(handler);
        }
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() {
            return (System.Collections.IEnumerator)handlers.GetEnumerator();
        }
        public void Raise(ItemCollectionBase.ElementChange change, Document element) {
            // Handlers run in registration order; if one throws, the rest are skipped, and
            // changing the handler list from inside a handler breaks the enumeration.
            foreach (ItemCollectionBase.ElementChangedHandler handler in handlers) {
                handler.DynamicInvoke(new object[]{(object)change, element});
            }
        }
        public ChangeNotifier() {
            handlers = new System.Collections.Generic.List<ItemCollectionBase.ElementChangedHandler>();
        }
    }
}
