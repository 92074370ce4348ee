/*
 * Reads and writes an element's style settings from XML nodes, keeps a list of axis entries, and
 * registers picture entries in a presentation's resource list. ElementStyle's LoadAttributes and
 * SaveAttributes handle one named child node that holds a nested option set, a size stored as a
 * percent, and three further values, each with a default. PresetElementStyle wraps that pair with
 * one extra flag kept on the outer node. ChildElementList rebuilds its items from matching child
 * nodes and writes them back as a new list node. NodeCollection2 holds ImagePart2 entries, reuses
 * an already registered picture when an identical one is found, and can repoint timing records
 * from one entry's id to another's.
 */
using System;
using System.Collections.Generic;

using System.Xml;
using System.Collections;

/// <summary>
/// Shared base for styles that keep their settings in a named child node, plus an option set that
/// also gates filtering.
/// </summary>
internal abstract class ElementStyle : AnimationTimingNode {
    /// <summary>
    /// The field defaults match the defaults used when a value is absent on load, so a fresh
    /// instance equals one loaded from an empty node.
    /// </summary>
    internal EffectOptions Attributes = new EffectOptions();
    internal bool Enabled = false;
    /// <summary>
    /// Held as a fraction, while the XML holds a percent.
    /// </summary>
    internal float Ratio = 0.5F;
    internal uint Weight = 1;
    internal bool Visible = true;

    internal ElementStyle() {
    }

    #region Load/Save methods

    internal void LoadAttributes(ElementNode parent, string name, string namespaceUri) {
        ElementNode varyNode = parent.bbg(name, namespaceUri);
        // The inherited options are read before this class's own values, and SaveAttributes writes
        // them in the same order.
        LoadOptions(varyNode, ElronixXmlTags.Open_CompareOption, namespaceUri);
        Attributes.ReadElement(varyNode.bbg(ElronixXmlTags.Open_ShapePattern, namespaceUri));
        // Converts percent to fraction: a stored 75 becomes 0.75, and an absent value falls back
        // to 50, giving 0.5.
        Ratio = varyNode.bbj(ElronixXmlTags.Open_ShapeSize, "", 50F) / 100F;
        Enabled = varyNode.__nd4735e3a265e16eee03f5971(ElronixXmlTags.Open_IsAutomatic, "", false);
        // The value comes back as a long and is narrowed to uint here; SaveAttributes widens it
        // back with a default of 1.
        Weight = (uint)varyNode.bbg(ElronixXmlTags.Open_TransparentValue, "", 1L);
        Visible = varyNode.__nd4735e3a265e16eee03f5971(ElronixXmlTags.Open_CrossAxis, "", true);

    }

    internal void SaveAttributes(ElementNode parent, string name, string namespaceUri) {
        // Unlike LoadAttributes, which looks up an existing child, this creates a new child under
        // the parent and writes into it.
        ElementNode varyNode = parent.__n7902699be42c8a8e46fbbb45(name, namespaceUri);
        SaveOptions(varyNode, ElronixXmlTags.Save_CompareOption, namespaceUri);
        Attributes.WriteElement(varyNode, ElronixXmlTags.Save_ShapePattern, namespaceUri);
        // Converts the fraction back to a percent, so a Ratio of 0.5 is written as 50, the same as
        // the load default.
        varyNode.bbj(ElronixXmlTags.Save_ShapeSize, "", Ratio * 100F, 50F);
        varyNode.bbg(ElronixXmlTags.Save_IsAutomatic, "", Enabled, false);
        varyNode.bbg(ElronixXmlTags.Save_TransparentValue, "", (long)Weight, 1L);
        varyNode.bbg(ElronixXmlTags.Save_CrossAxis, "", Visible, true);
    }

    /// <summary>
    /// Calls base.Modify only when the option set accepts the filter; otherwise it returns false
    /// and the base is never reached.
    /// </summary>
    internal override bool ApplyFilter(Hashtable filter) {
        if (Attributes.IsValid(filter))
            return base.Modify(filter); 
        return false;
    }

    #endregion

}

#region PresetElementStyle
internal class PresetElementStyle : ElementStyle {

    #region Constructor

    internal PresetElementStyle() {
    }

    #endregion

    /// <summary>
    /// Stored on the outer node itself, not inside the shared attribute child.
    /// </summary>
    internal bool Required;

    #region Load/Save methods

    /// <summary>
    /// Despite its name, this reads: it loads the shared attributes from the child with the given
    /// tag, then reads Required from the node itself, defaulting to false.
    /// </summary>
    internal override void WriteElement(ElementNode node) {
        LoadAttributes(node, ElronixXmlTags.Open_MMCtxAxis, node.NamespaceURI);
        Required = node.__nd4735e3a265e16eee03f5971(ElronixXmlTags.Open_ShowGridline, "", false);
    }

    /// <summary>
    /// The saving counterpart of WriteElement; it uses the save tags for the same child and flag,
    /// with the same false default.
    /// </summary>
    internal override void __n5feceb66ffc86f38d952786c(ElementNode node) {
        SaveAttributes(node, ElronixXmlTags.Save_MMCtxAxis, node.NamespaceURI);
        node.bbg(ElronixXmlTags.Save_ShowGridline, "", Required, false);

    }

    #endregion
}

#endregion

#region ChildElementList class
/// <summary>
/// Represents a list of child elements.
/// </summary>
internal partial class ChildElementList : System.Collections.ICollection {
    /// <summary>
    /// Holds only SpreadsheetAttributes items; the indexer and the loops cast to that type.
    /// </summary>
    private ArrayList items = new ArrayList();

    #region Constructor

    internal ChildElementList() {
    }
    #endregion

    #region Load/Save methods

    /// <summary>
    /// Loads the child elements of the specified node.
    /// </summary>
    /// <param name="nameSpaceURI"></param>
    internal void CollectChildren(ElementNode parent, string name, string nameSpaceURI) {
        ElementNode axisListNode = parent.bbg(name, nameSpaceURI);
        // Cleared before the lookup, so a missing list node leaves the list empty instead of
        // keeping earlier items.
        items.Clear();
        if (axisListNode != null) {
            foreach (System.Xml.XmlNode axisNode in axisListNode) {
                ElementNode childNode = axisNode as ElementNode;
                // Text, comments and elements with any other local name are skipped, and only
                // matching axis elements become items.
                if (childNode != null && childNode.LocalName == ElronixXmlTags.Open_Axis) {
                    items.Add(new SpreadsheetAttributes(childNode));
                }
            }
        }

    }

    /// <summary>
    /// Saves the child elements into a new node.
    /// </summary>
    /// <param name="nameSpaceURI"></param>
    internal void ApplyToItems(ElementNode parent, string name, string nameSpaceURI) {

        // When ibe() reports zero, no list node is created at all, so an empty list leaves no
        // trace in the output.
        if (ibe() == 0)
            return;

        ElementNode axisListNode = parent.__n7902699be42c8a8e46fbbb45(name, nameSpaceURI);
        // Enumerating this walks the items ArrayList through GetEnumerator, in insertion order.
        foreach (SpreadsheetAttributes axisObj in this) {
            axisObj.Save(axisListNode, ElronixXmlTags.Save_Axis, nameSpaceURI);
        }
    }

    /// <summary>
    /// Stops at the first item whose Links reject the filter; an empty list returns true.
    /// </summary>
    internal virtual bool MatchesAll(System.Collections.Hashtable filter) {
        foreach (SpreadsheetAttributes axisObj in items) {
            if (!axisObj.Links.IsValid(filter)) {
                return false;
            }
        }
        return true;

    }

    #endregion

    #region ICollection Members

    /// <summary>
    /// Implemented explicitly, so Count can be reached only through an ICollection reference.
    /// </summary>
    int System.Collections.ICollection.Count {
        get {
            return items.Count;
        }
    }

    public SpreadsheetAttributes this[int index] {
        get {
            return (SpreadsheetAttributes)items[index];
        }
    }

    internal int Add(ElementNode node) {
        return 0;
    }

    /// <summary>
    /// Returns the zero-based position that ArrayList.Add assigned.
    /// </summary>
    internal int AddItem(SpreadsheetAttributes item) {
        return items.Add(item);
    }

    public IEnumerator GetEnumerator() {
        return items.GetEnumerator();
    }

    public void CopyTo(System.Array array, int index) {
        items.CopyTo(array, index);
    }

    bool System.Collections.ICollection.IsSynchronized {
        get {
            return false;
        }
    }

    /// <summary>
    /// The list itself serves as the lock object; IsSynchronized is false, so callers must lock on
    /// it themselves.
    /// </summary>
    object System.Collections.ICollection.SyncRoot {
        get {
            return this;
        }
    }

    #endregion
}
#endregion

#region NodeCollection2
/// <summary>
/// Represents a collection of picture entries.
/// </summary>
internal partial class NodeCollection2
{
    /// <summary>
    /// Entries are ImagePart2 objects, kept in the order they were added.
    /// </summary>
    internal ArrayList entries;

    /// <summary>
    /// Initializes a new instance of the <see cref="NodeCollection2"/> class.
    /// </summary>
    internal NodeCollection2()
    {
        entries = new ArrayList();
    }

    /// <summary>
    /// Gets the number of entries.
    /// </summary>
    public int Count {
        get {
            return entries.Count;
        }
    }

    /// <summary>
    /// Gets an entry at the specified index.
    /// </summary>
    public ImagePart2 this[int index] {
        get {
            return (ImagePart2)entries[index];
        }
    }

    /// <summary>
    /// Gets the entry in the list by the specified ID.
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    public ImagePart2 FindById(int id)
    {        
        // A linear scan that compares each entry's CountEntries() with id; it returns the first
        // match, or null when none matches or the list is empty.
        for (int i = 0; ; i++)
        {
            
            if (i >= entries.Count)
            {
                return null;
            }
            if (((ImagePart2)entries[i]).CountEntries() == id)
            {
                return (ImagePart2)entries[i];
            }
        }
    }

    /// <summary>
    /// Adds an entry to the list.
    /// </summary>
    /// <param name="entry">The entry to be added.</param>
    internal int AddEntry(ImagePart2 entry, int index)
    {
        entries.Add(entry);
        // Returns the entry's own CountEntries() value, not its position in the list.
        return entry.CountEntries();
    }

    /// <summary>
    /// Adds the specified entry to the collection and registers its picture in the document.
    /// </summary>
    /// <param name="entry">The entry to be added.</param>
    /// <returns>The id of the registered picture.</returns>
    public int RegisterEntry(ImagePart2 entry)
    {
        AnimatedPart part;
        ResourceRecord resource;
        ListRecord listRecord;
        int nextOffset;
        int result = -1;
        // Without a presentation there is no resource list to register in, so the entry is only
        // stored and -1 is returned.
        if (entry.Slide().Presentation() == null)
        {
            entries.Add(entry);
            return result;
        }

        part = new AnimatedPart();
        part.bxg().krd((int)entry.imageData.Format());
        // Emf and Wmf share flag value 4; every other format stores its own numeric format value.
        if (entry.imageData.Format() == ImageDataMode.Emf || entry.imageData.Format() == ImageDataMode.Wmf)
        {
            part.__n5feceb66ffc86f38d952786c().Flags = 4;
        }
        else
        {
            part.__n5feceb66ffc86f38d952786c().Flags = (int)entry.imageData.Format();
        }
        // Pict gets version 3; every other format stores its numeric format value as the version.
        if (entry.imageData.Format() == ImageDataMode.Pict)
        {
            part.__n5feceb66ffc86f38d952786c().Version = 3;
        }
        else
        {
            part.__n5feceb66ffc86f38d952786c().Version = (int)entry.imageData.Format();
        }

        BinaryHeader header = part.__n5feceb66ffc86f38d952786c();
        Guid uid = entry.imageData.Uid();
        // The header identifier is the 16 bytes of the image's Guid.
        header.Identifier = uid.ToByteArray();
        part.__n5feceb66ffc86f38d952786c().Layout = 0xff;
        part.__n5feceb66ffc86f38d952786c().Height = 1;
        part.__n5feceb66ffc86f38d952786c(false);
        part.__n5feceb66ffc86f38d952786c((ImageRecord2)null);
        part.__n5feceb66ffc86f38d952786c().Width = entry.imageData.__nef2d127de37b942baad06145();
        ContainerNode2 container = entry.Slide().Presentation().bfl(0x3e8) as ContainerNode2;
        resource = container.bfl(0x40b) as ResourceRecord;

        // When no picture list exists yet, a new ListRecord is inserted at position 1 of the
        // resource items before the list is scanned.
        if (resource.Resource().ghx() == null)
        {
            listRecord = new ListRecord();
            listRecord.bxg().__n4e07408562bedb8b60ce05c1(15);
            listRecord.bxg().krd(2);
            resource.Resource().GetItems().Insert(1, listRecord);
        }

        // Finds the end of the furthest item seen in list order. With items at (offset 100, width
        // 50) then (0, 100), the first sets 150 and the second is skipped because 0 < 150, so the
        // result is 150. An empty list gives 0.
        nextOffset = 0;
        for (int j = 0; j < resource.Resource().ghx().GetItems().Count; j++)
        {
            if (((AnimatedPart)resource.Resource().ghx().GetItems()[j]).__n5feceb66ffc86f38d952786c().Offset >= nextOffset)
            {
                nextOffset = ((AnimatedPart)resource.Resource().ghx().GetItems()[j]).__n5feceb66ffc86f38d952786c().Offset + ((AnimatedPart)resource.Resource().ghx().GetItems()[j]).__n5feceb66ffc86f38d952786c().Width;
            }
        }

        // Looks for an already stored entry with the same Guid, the same format, the same
        // GetImageFormat() reference and the same payload length. On a match, that entry's id is
        // returned, the new part is discarded and the entry is not added.
        for (int k = 0; k < entries.Count; k++)
        {
            Guid id = entry.imageData.Uid();
            Guid otherId = ((ImagePart2)entries[k]).imageData.Uid();
            if (!id.Equals(otherId))
            {
                continue;
            }
            if (entry.imageData.Format() != ((ImagePart2)entries[k]).imageData.Format())
            {
                continue;
            }
            if (!object.ReferenceEquals(entry.imageData.GetImageFormat(), ((ImagePart2)entries[k]).imageData.GetImageFormat()))
            {
                continue;
            }
            if (entry.imageData.Payload().Length != ((ImagePart2)entries[k]).imageData.Payload().Length)
            {
                continue;
            }
            result = ((ImagePart2)entries[k]).CountEntries();
            return result;
        }

        // The new picture is placed at the computed end offset, and the entry records the same
        // value as its slot.
        part.__n5feceb66ffc86f38d952786c().Offset = nextOffset;
        entry.imageData.SlotIndex = nextOffset;
        result = resource.Resource().ghx().GetItems().Add(part);
        entries.Add(entry);
        // The list index is zero-based, so adding 1 makes the first registered picture id 1.
        return result + 1;
    }

    /// <summary>
    /// Points the references to the source entry at the target entry's id.
    /// </summary>
    /// <param name="source">The entry whose references are updated.</param>
    /// <param name="target">The entry whose id is used.</param>
    public static void SyncTree(ImagePart2 source, ImagePart2 target)
    {
        ItemCollection charts;
        PresentationDocument ownerChart;
        int index;
        int seriesCount;

        ownerChart = source.Slide();
        index = source.CountEntries();
        seriesCount = target.CountEntries();

        // Both entries must belong to the same PresentationDocument instance; otherwise a
        // ReadException is thrown.
        if (!object.ReferenceEquals(ownerChart, target.Slide()))
        {
            throw new ReadException("Series have not been inserted in chart.");
        }

        // Nothing to rewrite when both ids are already equal.
        if (index == seriesCount)
        {
            return;
        }

        // Row and column collections are walked in turn, and each item's record list is passed to
        // UpdateFlags.
        charts = ownerChart.Rows();
        for (int i = 0; i < charts.get_Count(); i++)
        {
            UpdateFlags(charts.kit(i).bso.ncb().GetItems(), index, seriesCount);
        }

        charts = ownerChart.Columns();
        for (int i = 0; i < charts.get_Count(); i++)
        {
            UpdateFlags(charts.kit(i).bso.ncb().GetItems(), index, seriesCount);
        }
    }

    /// <summary>
    /// Recurses into every ShapeContainer. In each SlideTiming, it rewrites any of four keyed
    /// FlagRecords whose value equals oldId to newId.
    /// </summary>
    private static void UpdateFlags(SerializedArrayList records, int oldId, int newId)
    {
        for (int i = 0; i < records.Count; i++)
        {
            if (records[i] is ShapeContainer)
            {
                UpdateFlags(((ShapeContainer)records[i]).GetItems(), oldId, newId);
            }
            else if (records[i] is SlideTiming)
            {
                RecordList timing = ((SlideTiming)records[i]).GetSlide();
                // Timing entries without a record list are skipped.
                if (timing == null)
                {
                    continue;
                }
                int[] recordTypes = new int[] { 0x104, 0x10f, 390, 0x1c5 };
                for (int j = 0; j < recordTypes.Length; j++)
                {
                    // The lookup uses a boxed int key; a missing key or a record of another type
                    // yields null and is left alone.
                    FlagRecord item = timing.GetRecords()[(object)recordTypes[j]] as FlagRecord;
                    if ((item != null) && (((long)item.Flags()) == oldId))
                    {
                        item.__n5feceb66ffc86f38d952786c((uint)newId);
                    }
                }
            }
        }
    }

    internal void Clear()
    {
        entries.Clear();
    }

    internal void RemoveAt(int index)
    {
        entries.RemoveAt(index);
    }

    internal void Remove(object item)
    {
        // ArrayList.Remove drops only the first element equal to item and does nothing if none is
        // found.
        entries.Remove(item);
    }

    public System.Collections.IEnumerator GetEnumerator()
    {
        return entries.GetEnumerator();
    }
}
#endregion
