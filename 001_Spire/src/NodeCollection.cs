/*
 * Holds WorksheetPart objects for a PresentationReader and hands out indexes from NextId, which
 * both Add and AppendNewItem keep above every stored item's Index. AppendNewItem registers a new
 * part and its rels part in the reader's package store before wrapping it; CreateItem then sets
 * the relationship ID that FindItem searches by.
 */
using System;
using System.Collections;
using Spire.Presentation.Collections;

internal sealed class NodeCollection : ICollection
{
    private ArrayList items;

    private PresentationReader reader;

    internal int NextId;

    internal NodeCollection(PresentationReader reader)
    {
        this.items = new ArrayList();
        this.reader = reader;
    }

    int ICollection.Count
    {
        get
        {
            return this.items.Count;
        }
    }

    public WorksheetPart this[int index]
    {
        get
        {
            return (WorksheetPart)this.items[index];
        }
    }

    internal int Add(WorksheetPart item)
    {
        // Moves NextId past any index that is brought in, so generated parts never reuse it; e.g.
        // adding an item with Index 7 while NextId is 3 sets NextId to 8.
        if (this.NextId <= item.Index())
        {
            this.NextId = item.Index() + 1;
        }
        return this.items.Add(item);
    }

    public WorksheetPart CreateItem(string relationshipId)
    {
        WorksheetPart item = this.AppendNewItem();
        item.RelationshipId(relationshipId);
        return item;
    }

    public WorksheetPart AppendNewItem()
    {
        // The part resource and its rels resource, named by GetRelsPartName from the part's
        // Source, are both added to the store's lgz table keyed by Source before the WorksheetPart
        // is built.
        CachedResource resource = new CachedResource(AnimationEffectCollection.b("뫻ꧏ", 9) + this.reader.Package.lhj() + AnimationEffectCollection.b("뫻ꧏ", 9));
        DocumentStore store = this.reader.Package;
        resource.Info = new EffectTypeRegistry();
        resource.Info.hc = resource;
        resource.Info.hd = new XmlEntryCollection();
        DocumentStore.lhf(resource.Info);
        store.lgz.Add(resource.Source, resource);
        resource.Location = AnimationEffectCollection.b("뫻ꧏ", 9);
        CachedResource relsResource = new CachedResource(PresentationPackage.GetRelsPartName(resource.Source));
        relsResource.Metadata = resource.Info.ho();
        relsResource.Location = AnimationEffectCollection.b("뫻ꧏ", 9);
        store.lgz.Add(relsResource.Source, relsResource);
        WorksheetPart result = new WorksheetPart(this.reader, resource.Info.hs(), this.reader.TextValues);
        // A part whose relationship ID still equals the constant gets NextId appended to it, so
        // generated IDs differ from one item to the next.
        if (result.RelationshipId() == AnimationEffectCollection.b("뫻ꧏ", 9))
        {
            result.RelationshipId(AnimationEffectCollection.b("뫻ꧏ", 9) + this.NextId);
        }
        // Uses NextId and then increments it, and the item goes straight into the list, so Add's
        // NextId check is not needed here.
        result.Index(this.NextId++);
        this.items.Add(result);
        return result;
    }

    public IEnumerator GetEnumerator()
    {
        return this.items.GetEnumerator();
    }

    public WorksheetPart FindItem(string relationshipId)
    {
        // Linear scan that returns the first match, or null when nothing matches.
        foreach (WorksheetPart item in this.items)
        {
            if (item.RelationshipId() == relationshipId)
            {
                return item;
            }
        }
        return null;
    }

    public void CopyTo(Array array, int index)
    {
        this.items.CopyTo(array, index);
    }

    /// <summary>
    /// Reports no synchronization, and SyncRoot is the collection itself.
    /// </summary>
    bool ICollection.IsSynchronized
    {
        get
        {
            return false;
        }
    }

    object ICollection.SyncRoot
    {
        get
        {
            return this;
        }
    }
}
