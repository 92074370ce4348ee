/*
 * Holds an ordered list of effect elements owned by one EffectSerializerBase. It fills the list
 * from the element children of an XML node and writes it back out as child elements. A static
 * table maps a node's local name to the parameterless constructor of a registered element type.
 * Add(ElementNode) looks that constructor up, builds the element, hands it the node, and records
 * this collection and the name on it. Saving reuses that recorded name as the tag in the
 * presentation namespace, and the search methods walk the tree depth first through each element's
 * saveTracker collection.
 */
using System;
using System.Xml;
using System.Collections;
using System.Reflection;

/// <summary>
/// Enumeration yields the stored elements in insertion order.
/// </summary>
internal class ElementCollection5 : IEnumerable
{
    internal EffectSerializerBase Owner;

    /// <summary>
    /// Empty argument array shared by every constructor invocation, matching the parameterless
    /// constructors kept in the table.
    /// </summary>
    private static readonly object[] constructorParameters;

    /// <summary>
    /// Maps a local name to a ConstructorInfo, which is null when the registered type has no
    /// parameterless instance constructor.
    /// </summary>
    private static readonly Hashtable constructorTypeTable;
    /// <summary>
    /// Uses the same keys as constructorTypeTable, mapped to the Type itself and kept in sorted key
    /// order.
    /// </summary>
    private static readonly SortedList classTypeTable;

    /// <summary>
    /// Fills both lookup tables once, before any instance or static member of the class is used.
    /// </summary>
    static ElementCollection5()
    {
        constructorParameters = new object[0];
        constructorTypeTable = new Hashtable();
        classTypeTable = new SortedList();

        addUnkownTypeTable("", typeof(RegisteredElement1));
        addUnkownTypeTable("", typeof(EffectAttributeSerializer));
        addUnkownTypeTable("", typeof(RegisteredElement1));
        addUnkownTypeTable("", typeof(StringAttributeEffect));
        addUnkownTypeTable("", typeof(ShapeFillElement));
        addUnkownTypeTable("", typeof(RegisteredElement5));
        addUnkownTypeTable("", typeof(FillColorListEffect));
        addUnkownTypeTable("", typeof(LineColorListEffect));
        addUnkownTypeTable("", typeof(RegisteredElement8));
        addUnkownTypeTable("", typeof(TextFillColorListEffect));
        addUnkownTypeTable("", typeof(TextLineColorListEffect));
        addUnkownTypeTable("", typeof(EffectSerializerBase));
        addUnkownTypeTable("", typeof(RegisteredElement11));
        addUnkownTypeTable("", typeof(AnimationEffectList2));
        addUnkownTypeTable("", typeof(EffectGroup));
        addUnkownTypeTable("", typeof(TextEffectStep));
        addUnkownTypeTable("", typeof(BooleanAttributeEffect));
        addUnkownTypeTable("", typeof(AnimationEffect7));
        addUnkownTypeTable("", typeof(EffectList2));
        addUnkownTypeTable("", typeof(ContainerElement));
        addUnkownTypeTable("", typeof(EntryList2));
        addUnkownTypeTable("", typeof(RegisteredElement19));
        addUnkownTypeTable("", typeof(AnimationEffectSerializer2));
        addUnkownTypeTable("", typeof(RegisteredElement21));
        addUnkownTypeTable("", typeof(ShapeAttributesElement));
        addUnkownTypeTable("", typeof(AnimationTimingCollection));
        addUnkownTypeTable("", typeof(BoolAttributeNode));
        addUnkownTypeTable("", typeof(RegisteredElement25));
        addUnkownTypeTable("", typeof(RegisteredElement26));
        addUnkownTypeTable("", typeof(RegisteredElement27));
        addUnkownTypeTable("", typeof(RegisteredElement27));
        addUnkownTypeTable("", typeof(RegisteredElement27));
    }

    /// <summary>
    /// Adds the same key to both tables so the two stay in step, and accepts public and non-public
    /// constructors alike.
    /// </summary>
    private static void addUnkownTypeTable(string strippedUnkownType, Type type)
    {
        constructorTypeTable.Add(strippedUnkownType,
            type.GetConstructor(BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance, null, Type.EmptyTypes, null));
        classTypeTable.Add(strippedUnkownType, type);
    }

    /// <summary>
    /// The indexer and ApplyChildNodes cast every entry to EffectSerializerBase.
    /// </summary>
    private ArrayList effectList = new ArrayList();

    internal ElementCollection5(EffectSerializerBase owner)
    {
        this.Owner = owner;
    }

    /// <summary>
    /// Replaces the content with the elements built from the child nodes of the given node.
    /// </summary>
    internal void AddFromXmlNodes(ElementNode xmlNodeList)
    {
        // The list is cleared before the null check, so passing null empties the collection
        // instead of keeping the old content.
        effectList.Clear();

        if (xmlNodeList == null)
            return;

        foreach (XmlNode currentNode in xmlNodeList.ChildNodes)
        {
            // Non-element children such as text or comments fail the cast and are skipped, and
            // each element node goes through Add, which may throw ValidationException.
            ElementNode element = currentNode as ElementNode;
            if (element != null)
                Add(element);
        }
    }

    /// <summary>
    /// Writes every element into a new child node of the given node.
    /// </summary>
    internal void ApplyChildNodes(ElementNode root)
    {
        // An empty collection appends nothing to root.
        if (Count == 0)
            return;

        foreach (EffectSerializerBase element in effectList)
        {
            // Uses the name recorded by Add(ElementNode), while elements added through
            // Add(EffectSerializerBase) keep whatever sourceName they already had.
            string tagName = element.sourceName;
            element.SaveTo(root.AppendChildElement(tagName, Namespaces.presentation));
        }
    }

    public int Count
    {
        get { return effectList.Count; }
    }

    public EffectSerializerBase this[int index]
    {
        get { return (EffectSerializerBase)effectList[index]; }
    }

    public void RemoveAt(int index)
    {
        effectList.RemoveAt(index);
    }

    public void Remove(EffectSerializerBase valueObject)
    {
        effectList.Remove(valueObject);
    }

    public void Clear()
    {
        effectList.Clear();
    }

    /// <summary>
    /// Builds the element registered for the node's local name and adds it.
    /// </summary>
    internal int Add(ElementNode root)
    {
        EffectSerializerBase element;
        try
        {
            // Hashtable returns null for a missing key, so an unregistered name lands in the null
            // check below, just as a type without a parameterless constructor does.
            ConstructorInfo ctor = (ConstructorInfo)constructorTypeTable[root.LocalName];
            // An unknown node is dropped, and 0 is returned without adding anything.
            if (ctor == null)
                return 0;

            element = (EffectSerializerBase)ctor.Invoke(constructorParameters);
            element.WriteTo(root);
        }
        catch (Exception e)
        {
            // Any failure while constructing or loading the element is wrapped, and nothing is
            // added to the list.
            throw new ValidationException(base.GetType().FullName + ".encounterUnknownType" + "unkownType", e);
        }

        // These are set only after loading succeeds, and the return value is the new element's
        // index from ArrayList.Add.
        element.loadTracker = this;
        element.sourceName = root.LocalName;
        return effectList.Add(element);
    }

    /// <summary>
    /// Takes an already built element, records that it belongs here, and leaves its sourceName
    /// unchanged.
    /// </summary>
    internal int Add(EffectSerializerBase vml)
    {
        vml.loadTracker = this;
        return effectList.Add(vml);
    }

    /// <summary>
    /// Finds the first element of the given type below the given element, or below this collection.
    /// </summary>
    internal EffectSerializerBase FindElement(Type type, EffectSerializerBase vml)
    {
        // Searches vml's saveTracker when vml is given, otherwise this collection. The search is
        // depth first, so with the list [A, B] where A holds a child of the type and B is of the
        // type, A's child is returned.
        ElementCollection5 collection;
        if (vml != null)
            collection = vml.saveTracker;
        else
            collection = this;

        foreach (EffectSerializerBase subeffect in collection)
        {
            if (type == subeffect.GetType())
                return subeffect;

            EffectSerializerBase found = FindElement(type, subeffect);
            if (found != null)
                return found;
        }
        return null;
    }

    /// <summary>
    /// Collects all elements of the given type, descending into container elements.
    /// </summary>
    internal EffectSerializerBase[] CollectElements(Type type, EffectSerializerBase vml)
    {
        ArrayList arrayList = new ArrayList();
        ElementCollection5 collection;
        if (vml != null)
            collection = vml.saveTracker;
        else
            collection = this;

        // For a container, its own saveTracker is not searched, and the search starts at each
        // child's saveTracker, so the direct children are never tested against the type.
        if (vml is ContainerElement)
        {
            foreach (EffectSerializerBase child in (ContainerElement)vml)
                getElements(type, child.saveTracker, arrayList);
        }
        else
        {
            getElements(type, collection, arrayList);
        }
        // Returns a typed copy, which is an empty array when nothing matches.
        return (EffectSerializerBase[])arrayList.ToArray(typeof(EffectSerializerBase));
    }

    private void getElements(Type type, ElementCollection5 collection, ArrayList arrayList)
    {
        // Every element is tested first and then its subtree is searched, so matches come out in
        // pre-order.
        foreach (EffectSerializerBase subeffect in collection)
        {
            if (type == subeffect.GetType())
                arrayList.Add(subeffect);

            // A container's subtree is reached through its children's saveTracker collections,
            // while any other element's subtree is reached through its own saveTracker.
            if (subeffect is ContainerElement)
            {
                foreach (EffectSerializerBase child in (ContainerElement)subeffect)
                    getElements(type, child.saveTracker, arrayList);
            }
            else
            {
                getElements(type, subeffect.saveTracker, arrayList);
            }
        }
    }

    /// <summary>
    /// Returns all elements of the given type below the given element, or below this collection.
    /// </summary>
    internal EffectSerializerBase[] GetElementsOfType(Type type, EffectSerializerBase vml)
    {
        ArrayList arrayList = new ArrayList();
        ElementCollection5 collection;
        if (vml != null)
            collection = vml.saveTracker;
        else
            collection = this;

        // Unlike CollectElements, this always starts at the collection itself, so a container
        // passed as vml is searched through its own saveTracker.
        getElements(type, collection, arrayList);
        return (EffectSerializerBase[])arrayList.ToArray(typeof(EffectSerializerBase));
    }

    /// <summary>
    /// Enumerates the live list, so changing the collection inside a foreach makes ArrayList's
    /// enumerator throw InvalidOperationException.
    /// </summary>
    public IEnumerator GetEnumerator()
    {
        return effectList.GetEnumerator();
    }
}
