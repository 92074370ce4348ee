/*
 * Keeps a sorted table of string tags, from name to value, in step with a tag container record
 * that belongs to a presentation, slide, shape group or shape. The constructor finds or creates
 * that container for the owner's type, then fills the table from the FixedTagRecord children whose
 * first two items are AttributeItems holding a name and a value. SetEntry, Add2, Remove and Clear
 * each change both the table and the container's bfk list, so the two stay aligned only if changes
 * go through these methods. A view subclass exposes the table through ICollection, an abstract
 * element base looks up one named child element, and a factory builds a fixed preset of adjust
 * values, formula terms, guides and a single path track.
 */
using System;
using System.Xml;

internal class NamedCollection
{
    /// <summary>
    /// Sorted table from tag name to value; because SortedList orders its keys, GetNameAt and
    /// enumeration follow key order, not the order of records in the container.
    /// </summary>
    internal System.Collections.SortedList entries = null;
    private object owner;
    /// <summary>
    /// Record whose bfk list holds one FixedTagRecord per tag; it stays null only when a
    /// presentation has no table record or a renderer has no parent group or document.
    /// </summary>
    private ContainerRecord2 tagContainer;

    /// <summary>
    /// Tests the owner's type in a fixed order: PresentationDocument, ShapeGroup4, Slide2,
    /// ShapeWrapper, and otherwise ShapeRenderer; each branch reuses an existing container or
    /// builds one, calls __n4e07408562bedb8b60ce05c1(15) on it, copies bez from its parent and
    /// attaches it there.
    /// </summary>
    internal NamedCollection(object owner)
    {
        this.entries = new System.Collections.SortedList();
        this.owner = owner;
        if (this.owner is PresentationDocument)
        {
            PresentationDocument document = (PresentationDocument)this.owner;
            // A presentation takes its container from the table record's SecondaryItem; when hzu()
            // gives null, no container is made and the table stays empty.
            TableRecord record = document.Presentation().nby().hzu();
            if (record != null)
            {
                this.tagContainer = record.SecondaryItem();
                if (this.tagContainer == null)
                {
                    this.tagContainer = new ContainerRecord2();
                    this.tagContainer.__n4e07408562bedb8b60ce05c1(15);
                    this.tagContainer.bez = record.bez;
                    // The new container is added to the table record's bfk list, so the parent
                    // holds it from now on.
                    record.bfk.Add(this.tagContainer);
                }
            }
        }
        else if (this.owner is ShapeGroup4)
        {
            ShapeGroup4 group = (ShapeGroup4)this.owner;
            // The container from dqv() is reused when present; only otherwise is a new one built
            // and handed to btt.
            if (group.btt != null && group.btt.dqv() != null)
            {
                this.tagContainer = group.btt.dqv();
            }
            if (this.tagContainer == null)
            {
                this.tagContainer = new ContainerRecord2();
                this.tagContainer.__n4e07408562bedb8b60ce05c1(15);
                this.tagContainer.bez = group.btt.bez;
                group.btt.__n5feceb66ffc86f38d952786c(this.tagContainer);
            }
        }
        else if (this.owner is Slide2)
        {
            Slide2 slide = (Slide2)this.owner;
            // Same reuse-or-create rule as for groups, with nbj() supplying the existing
            // container.
            if (slide.bsy != null && slide.bsy.nbj() != null)
            {
                this.tagContainer = slide.bsy.nbj();
            }
            if (this.tagContainer == null)
            {
                this.tagContainer = new ContainerRecord2();
                this.tagContainer.__n4e07408562bedb8b60ce05c1(15);
                this.tagContainer.bez = slide.bsy.bez;
                slide.bsy.__n5feceb66ffc86f38d952786c(this.tagContainer);
            }
        }
        else if (this.owner is ShapeWrapper)
        {
            ShapeWrapper wrapper = (ShapeWrapper)this.owner;
            // Same reuse-or-create rule again, with lqj() supplying the existing container.
            if (wrapper.ufn != null && wrapper.ufn.lqj() != null)
            {
                this.tagContainer = wrapper.ufn.lqj();
            }
            if (this.tagContainer == null)
            {
                this.tagContainer = new ContainerRecord2();
                this.tagContainer.__n4e07408562bedb8b60ce05c1(15);
                this.tagContainer.bez = wrapper.ufn.bez;
                wrapper.ufn.__n5feceb66ffc86f38d952786c(this.tagContainer);
            }
        }
        else
        {
            // Any other owner is cast to ShapeRenderer, so an owner of an unrelated type throws
            // InvalidCastException here.
            ShapeRenderer renderer = (ShapeRenderer)this.owner;
            bool hasParent = renderer.GetParentGroup() != null;
            // A GroupShape2 with no parent group still counts as attached when it has a document,
            // whose list is then used instead.
            if (!hasParent && this.owner is GroupShape2)
            {
                hasParent = ((GroupShape2)this.owner).GetDocument() != null;
            }
            if (hasParent)
            {
                ChildListRecord tagList;
                if (this.owner is GroupShape2)
                {
                    // GroupShape2 takes its tag list from its document's dce(); other renderers
                    // take it from their parent group's GetFonts().
                    tagList = ((GroupShape2)this.owner).GetDocument().dce();
                }
                else
                {
                    tagList = renderer.GetParentGroup().GetFonts();
                }
                if (tagList == null)
                {
                    // With no list yet, a new ChildListRecord is built, its header marked with
                    // HasExtendedKind(true) and __n4e07408562bedb8b60ce05c1(15), and given the
                    // Source of the document's or parent group's header.
                    tagList = new ChildListRecord();
                    tagList.bxg().HasExtendedKind(true);
                    tagList.bxg().__n4e07408562bedb8b60ce05c1(15);
                    PackedHeader header = tagList.bxg();
                    if (this.owner is GroupShape2)
                    {
                        header.Source = ((GroupShape2)this.owner).GetDocument().bxg().Source;
                    }
                    else
                    {
                        header.Source = renderer.GetParentGroup().bxg().Source;
                    }
                    SerializedArrayList items;
                    if (this.owner is GroupShape2)
                    {
                        // For GroupShape2 the new list goes into the items of the document's first
                        // item, which must be a SlideTiming or the cast throws.
                        items = ((SlideTiming)((GroupShape2)this.owner).GetDocument().GetItems()[0]).GetItems();
                    }
                    else
                    {
                        items = renderer.GetParentGroup().GetItems();
                    }
                    items.Add(tagList);
                }
                // Inside the list, the child found by FindFirstOfTypeC is reused; otherwise a new
                // container is appended to Children() with bez taken from the list header's
                // Source.
                this.tagContainer = tagList.FindFirstOfTypeC();
                if (this.tagContainer == null)
                {
                    this.tagContainer = new ContainerRecord2();
                    this.tagContainer.__n4e07408562bedb8b60ce05c1(15);
                    this.tagContainer.bez = tagList.bxg().Source;
                    tagList.Children().Add(this.tagContainer);
                }
            }
        }

        // Without a container there is nothing to read, and the table stays empty.
        if (this.tagContainer == null)
            return;

        // A record yields a tag only when it has at least two children and both of the first two
        // are AttributeItems; every other record leaves the name empty and is skipped by the
        // length check below.
        for (int index = 0; index < this.tagContainer.bfk.Count; index++)
        {
            if (!(this.tagContainer.bfk[index] is FixedTagRecord))
                continue;
            FixedTagRecord record = (FixedTagRecord)this.tagContainer.bfk[index];
            string name = "";
            string value = "";
            if (record.bfk.Count > 1)
            {
                if (record.bfk[0] is AttributeItem)
                {
                    if (record.bfk[1] is AttributeItem)
                    {
                        name = ((AttributeItem)record.bfk[0]).jcg();
                        value = ((AttributeItem)record.bfk[1]).jcg();
                    }
                }
            }
            if (name.Length > 0)
            {
                // The indexer overwrites, so duplicate names keep the last value read: records
                // ("A","1") then ("A","2") leave entries["A"] as "2".
                this.entries[(object)name] = value;
            }
        }
    }

    public int Count
    {
        get
        {
            // Number of distinct names in the table, not the number of child records in the
            // container.
            return entries.Count;
        }
    }

    /// <summary>
    /// The key is upper-cased before lookup, so the lookup ignores case; a missing name gives null
    /// from the SortedList indexer, and a null key throws from ToUpper.
    /// </summary>
    public string GetEntry(string key)
    {
        return (string)entries[(object)key.ToUpper()];
    }

    /// <summary>
    /// A null or empty value is turned into Remove, a name not yet present is passed to Add2, and
    /// only an existing name falls through to update the matching record in place; for example
    /// SetEntry("title", "") removes "TITLE".
    /// </summary>
    public void SetEntry(string key, string value)
    {
        if (key == null)
            throw new System.ArgumentNullException(Spire.Presentation.Collections.AnimationEffectCollection.b("", 6));
        if (key.Length <= 0)
            throw new System.ArgumentNullException(Spire.Presentation.Collections.AnimationEffectCollection.b("", 6));
        if (value == null || value.Length <= 0)
        {
            this.Remove(key);
            return;
        }
        string name = key.ToUpper();
        if (!entries.ContainsKey((object)name))
        {
            this.Add2(key, value);
            return;
        }
        // Finds the first FixedTagRecord whose name item equals the upper-cased key and rewrites
        // both the table value and that record's second AttributeItem; if none matches, the loop
        // ends with nothing changed.
        for (int index = 0; index < tagContainer.bfk.Count; index++)
        {
            if (!(tagContainer.bfk[index] is FixedTagRecord))
                continue;
            FixedTagRecord record = (FixedTagRecord)tagContainer.bfk[index];
            string recordName = "";
            if (record.bfk.Count > 1)
            {
                if (record.bfk[0] is AttributeItem)
                {
                    if (record.bfk[1] is AttributeItem)
                    {
                        recordName = ((AttributeItem)record.bfk[0]).jcg();
                    }
                }
            }
            if (recordName.Equals(name))
            {
                entries[(object)name] = value;
                ((AttributeItem)record.bfk[1]).__n5feceb66ffc86f38d952786c(value);
                return;
            }
        }
    }

    /// <summary>
    /// Needs a non-null, non-empty key and value; an empty key or value falls through to the
    /// ArgumentNullException at the end, and a name already present throws ArgumentException.
    /// </summary>
    public void Add2(string key, string value)
    {
        if (key == null)
            throw new System.ArgumentNullException(Spire.Presentation.Collections.AnimationEffectCollection.b("", 9));
        if (key.Length > 0)
        {
            if (value != null && value.Length > 0)
            {
                string name = key.ToUpper();
                if (!entries.ContainsKey((object)name))
                {
                    // The new record gets the same __n4e07408562bedb8b60ce05c1(15) call and the
                    // container's bez, as the constructor does for new containers.
                    FixedTagRecord record = new FixedTagRecord();
                    record.__n4e07408562bedb8b60ce05c1(15);
                    record.bez = tagContainer.bez;
                    // Inserted at index 0, so the newest tag comes before earlier children in bfk.
                    tagContainer.bfk.Insert(0, record);
                    // The name is stored upper-cased as item 0 and the value as item 1, the order
                    // the constructor and the lookup loops read back.
                    AttributeItem nameItem = new AttributeItem(name, 0);
                    nameItem.bez = tagContainer.bez;
                    record.bfk.Add(nameItem);
                    AttributeItem valueItem = new AttributeItem(value, 1);
                    record.bfk.Add(valueItem);
                    entries[(object)name] = value;
                    return;
                }

                throw new System.ArgumentException(Spire.Presentation.Collections.AnimationEffectCollection.b("", 9));
            }
        }

        throw new System.ArgumentNullException(Spire.Presentation.Collections.AnimationEffectCollection.b("", 9));
    }

    /// <summary>
    /// Empties the table and removes every FixedTagRecord from bfk, leaving other child records;
    /// walking from the end keeps RemoveAt from shifting items not yet visited.
    /// </summary>
    public void Clear()
    {
        entries.Clear();
        int index = tagContainer.bfk.Count - 1;
        for (; index >= 0; )
        {
            if (tagContainer.bfk[index] is FixedTagRecord)
            {
                tagContainer.bfk.RemoveAt(index);
            }

            index--;
        }
    }

    public bool ContainsName(string key)
    {
        // Upper-cases the key like GetEntry, so the match ignores case; a null key throws from
        // ToUpper.
        return entries.Contains((object)key.ToUpper());
    }

    public string GetNameAt(int index)
    {
        // Returns the key at that position in sorted order; SortedList.GetKey throws
        // ArgumentOutOfRangeException for an index outside 0 to Count - 1.
        return (string)entries.GetKey(index);
    }

    /// <summary>
    /// An unknown name returns quietly; otherwise only the first matching FixedTagRecord is taken
    /// out of bfk, along with its table entry.
    /// </summary>
    public void Remove(string key)
    {
        if (key == null)
            throw new System.ArgumentNullException(Spire.Presentation.Collections.AnimationEffectCollection.b("", 17));
        if (key.Length <= 0)
            throw new System.ArgumentNullException(Spire.Presentation.Collections.AnimationEffectCollection.b("", 17));
        string name = key.ToUpper();
        if (!entries.ContainsKey((object)name))
            return;
        for (int index = 0; index < tagContainer.bfk.Count; index++)
        {
            if (!(tagContainer.bfk[index] is FixedTagRecord))
                continue;
            FixedTagRecord record = (FixedTagRecord)tagContainer.bfk[index];
            string recordName = "";
            if (record.bfk.Count > 1)
            {
                if (record.bfk[0] is AttributeItem)
                {
                    if (record.bfk[1] is AttributeItem)
                    {
                        recordName = ((AttributeItem)record.bfk[0]).jcg();
                    }
                }
            }
            if (recordName.Equals(name))
            {
                entries.Remove((object)name);
                tagContainer.bfk.RemoveAt(index);
                return;
            }
        }
    }
}

/// <summary>
/// Exposes the tag table as an ICollection; copying and enumeration hand out the SortedList's
/// DictionaryEntry items in key order.
/// </summary>
internal sealed class NamedCollectionView : NamedCollection, System.Collections.ICollection
{
    internal NamedCollectionView(object owner) : base(owner) { }

    public void CopyTo(Array array, int index)
    {
        entries.CopyTo(array, index);
    }

    /// <summary>
    /// Reports no synchronization, and SyncRoot is the view itself, so callers that need locking
    /// must lock on this object.
    /// </summary>
    bool System.Collections.ICollection.IsSynchronized
    {
        get
        {
            return false;
        }
    }

    object System.Collections.ICollection.SyncRoot
    {
        get
        {
            return this;
        }
    }

    public System.Collections.IEnumerator GetEnumerator()
    {
        return entries.GetEnumerator();
    }
}

internal abstract class XmlElementBase : ElementNode
{
    protected XmlElementBase(string prefix, string localName, string namespaceUri, System.Xml.XmlDocument document) : base(prefix, localName, namespaceUri, document) { }

    /// <summary>
    /// Looks up a child through bbg using a name from AnimationEffectCollection.b and this
    /// element's own namespace, then casts it to GroupElement, which throws if the found node is of
    /// another type.
    /// </summary>
    internal GroupElement FindChildElement()
    {
        string elementName = Spire.Presentation.Collections.AnimationEffectCollection.b("", 16);
        return (GroupElement)this.bbg(elementName, this.NamespaceURI);
    }
}

internal class PresetFactory
{
    /// <summary>
    /// Returns a new AnimationEffectTables on every call, built from fixed arrays: two ShapeAdjust,
    /// sixteen FormulaTerm, four AdjustRecord, two BlockEntry, two AdjustGuide and one
    /// AnimationTrack, with every number passed through as written.
    /// </summary>
    public static AnimationEffectTables CreatePreset()
    {
        Spire.Presentation.ShapeAdjust[] adjusts = new Spire.Presentation.ShapeAdjust[2];
        adjusts[0] = new Spire.Presentation.ShapeAdjust(Spire.Presentation.Collections.AnimationEffectCollection.b("", 6), 16667L);
        adjusts[1] = new Spire.Presentation.ShapeAdjust(Spire.Presentation.Collections.AnimationEffectCollection.b("", 6), 0L);
        FormulaTerm[] terms = new FormulaTerm[16];
        // The last FormulaTerm argument is false for terms 0 to 12 and true only for terms 13 to
        // 15.
        terms[0] = new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("", 6), EffectKind.Pin, 0L, 27273042316901L, 50000L, false);
        terms[1] = new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("", 6), EffectKind.Pin, 0L, 27273042316902L, 50000L, false);
        terms[2] = new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("", 6), EffectKind.MultiplyDivide, -27273042329604L, -27273042329612L, 100000L, false);
        terms[3] = new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("", 6), EffectKind.AddSubtract, -27273042329610L, 0L, -27273042329614L, false);
        terms[4] = new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("", 6), EffectKind.MultiplyDivide, -27273042329604L, -27273042329613L, 100000L, false);
        terms[5] = new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("", 6), EffectKind.AddSubtract, -27273042329610L, 0L, -27273042329616L, false);
        terms[6] = new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("", 6), EffectKind.AddSubtract, -27273042329611L, 0L, -27273042329616L, false);
        terms[7] = new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("", 6), EffectKind.AddSubtract, -27273042329614L, 0L, -27273042329616L, false);
        terms[8] = new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("", 6), EffectKind.IfElse, -27273042329619L, -27273042329614L, -27273042329616L, false);
        terms[9] = new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("", 6), EffectKind.MultiplyDivide, -27273042329620L, 1L, 2L, false);
        terms[10] = new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("", 6), EffectKind.AddSubtract, -27273042329610L, 0L, -27273042329621L, false);
        terms[11] = new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("", 6), EffectKind.MultiplyDivide, -27273042329614L, 1L, 2L, false);
        terms[12] = new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("", 6), EffectKind.AddDivide, -27273042329618L, -27273042329611L, 2L, false);
        terms[13] = new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("", 6), EffectKind.MultiplyDivide, -27273042329601L, 1L, 4L, true);
        terms[14] = new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("", 6), EffectKind.MultiplyDivide, -27273042329601L, 1L, 2L, true);
        terms[15] = new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("", 6), EffectKind.MultiplyDivide, -27273042329601L, 3L, 4L, true);
        AnimationEffectTables.AdjustRecord[] records = new AnimationEffectTables.AdjustRecord[4];
        records[0] = new AnimationEffectTables.AdjustRecord(-27273042329610L, -27273042329607L, 0L);
        records[1] = new AnimationEffectTables.AdjustRecord(-27273042329606L, -27273042329611L, -27273042329625L);
        records[2] = new AnimationEffectTables.AdjustRecord(-27273042329608L, -27273042329607L, -27273042329626L);
        records[3] = new AnimationEffectTables.AdjustRecord(-27273042329606L, -27273042329609L, -27273042329627L);
        AnimationEffectTables.BlockEntry[] blocks = new AnimationEffectTables.BlockEntry[2];
        // Both block entries share the same 0 and 50000 values and long.MaxValue in their middle
        // three slots, and differ only in their identifier and last two values.
        blocks[0] = new AnimationEffectTables.BlockEntry(false, 27273042316901L, 0L, 50000L, long.MaxValue, long.MaxValue, long.MaxValue, -27273042329615L, -27273042329609L);
        blocks[1] = new AnimationEffectTables.BlockEntry(false, 27273042316902L, 0L, 50000L, long.MaxValue, long.MaxValue, long.MaxValue, -27273042329616L, -27273042329611L);
        AnimationEffectTables.AdjustGuide firstGuide = new AnimationEffectTables.AdjustGuide(-27273042329621L, -27273042329623L);
        AnimationEffectTables.AdjustGuide secondGuide = new AnimationEffectTables.AdjustGuide(-27273042329622L, -27273042329624L);
        AnimationTrack[] tracks = new AnimationTrack[1];
        // Command slots 0 to 7 are set as one MoveTo followed by seven LineTo.
        ConnectorType[] commands = new ConnectorType[9];
        commands[0] = ConnectorType.MoveTo;
        commands[1] = ConnectorType.LineTo;
        commands[2] = ConnectorType.LineTo;
        commands[3] = ConnectorType.LineTo;
        commands[4] = ConnectorType.LineTo;
        commands[5] = ConnectorType.LineTo;
        commands[6] = ConnectorType.LineTo;
        commands[7] = ConnectorType.LineTo;
        // The coordinate array holds sixteen values, twice the eight commands set above, and the
        // track is built with CodeKind.Normal and both flags true.
        tracks[0] = new AnimationTrack(commands, new long[] {-27273042329614L, -27273042329609L, -27273042329615L, -27273042329609L, -27273042329610L, -27273042329614L, -27273042329610L, -27273042329618L, -27273042329617L, -27273042329611L, -27273042329616L, -27273042329611L, -27273042329608L, -27273042329618L, -27273042329608L, -27273042329614L}, 0L, 0L, CodeKind.Normal, true, true);
        // The arrays are handed to the constructor in a fixed order: adjusts, terms, records,
        // blocks, tracks, then the two guides.
        AnimationEffectTables tables = new AnimationEffectTables(adjusts, terms, records, blocks, tracks, firstGuide, secondGuide);
        return tables;
    }
}
