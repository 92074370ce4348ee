/*
 * Keeps an ordered list of ChildElement2 wrappers for the child nodes of an XML element.
 * LoadChildren rebuilds the list from the nodes that dco returns for the element's own namespace.
 * SaveChildren obtains a container node named tagName through dcl and has every item write itself
 * into it, in list order.
 */
using System.Collections;

using Spire.Presentation.Collections;

internal class ChildCollection : IEnumerable
{
    internal ArrayList items = new ArrayList();
    internal static string tagName;
    internal void LoadChildren(XmlElementNode node)
    {
        XmlElementNode child;
        XmlElementNode[] children = node.dco(TextLineFormatCollection.b(spr2091.bxj, 6), node.NamespaceURI);
        // Clearing first makes a second load replace the list instead of appending to it.
        items.Clear();
        for(int i = 0; i < children.Length; i++){
            child = children[i];
            items.Add(new ChildElement2(child));
        }
    }
    internal void SaveChildren(XmlElementNode node)
    {
        node = node.dcl(ChildCollection.tagName, node.NamespaceURI);
        // With no items, only the container node is produced and nothing is written into it.
        if (ChildCount != 0)
        {
            for (System.Collections.IEnumerator enumerator = GetEnumerator(); enumerator.MoveNext(); ){
                ChildElement2 child = (ChildElement2)enumerator.Current;
                child.aijh(node);
            }
        }
    }
    public System.Collections.IEnumerator GetEnumerator()
    {
        return items.GetEnumerator();
    }
    public int ChildCount
    {
        get
        {
            return items.Count;
        }
    }
    public ChildElement2 this[int index]
    {
        get
        {
            return (ChildElement2)items[index];
        }
    }
    internal int Add(ChildElement2 child)
    {
        return items.Add(child);
    }
    static ChildCollection()
    {
        ChildCollection.tagName = TextLineFormatCollection.b("", 14);
    }
}
