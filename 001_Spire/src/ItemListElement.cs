/*
 * Wraps an element that exposes a Label attribute in its own namespace and a typed array of the
 * child items that LoadChildren collects.
 */
using System.Xml;

using Spire.Presentation.Collections;

class ItemListElement : XmlElementBase
{
    /// <summary>
    /// Null until LoadChildren runs. Each load replaces it with a new array of the size found, so
    /// zero children give an empty array.
    /// </summary>
    ChildElement2[] childItems;
    internal static readonly string ItemPrefixName;
    internal static readonly string ItemNamespaceName;

    internal override void LoadChildren()
    {
        base.LoadChildren();
        XmlElementBase[] children = dro(TextLineFormatCollection.b("", 11), ItemNamespaceName);
        childItems = new ChildElement2[children.Length];
        int i = 0;
        foreach (XmlElementBase element in children)
        {
            // If any child is not a ChildElement2 this cast throws, and childItems is left only
            // partly filled.
            childItems[i] = (ChildElement2)element;
            i++;
        }
    }
    public ItemListElement(string A_0, string A_1, string A_2, XmlDocument A_3) : base(A_0, A_1, A_2, A_3) { }
    public string Label
    {
        get
        {
            return drn(TextLineFormatCollection.b("", 7), NamespaceURI, "");
        }
        set
        {
            SetAttribute(TextLineFormatCollection.b("", 2), NamespaceURI, value);
        }
    }
    public ChildElement2[] ChildItems
    {
        get
        {
            return childItems;
        }
    }
    /// <summary>
    /// Sets both names once before first use of the type, so LoadChildren always sees
    /// ItemNamespaceName set.
    /// </summary>
    static ItemListElement()
    {
        ItemPrefixName = TextLineFormatCollection.b("", 9);
        ItemNamespaceName = TextLineFormatCollection.b("", 9);
    }
}
