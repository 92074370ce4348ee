// PropertyTracker: the child elements of an element that the model does not read (a text body's scene3d / sp3d /
// flatTx, through ColumnBinder), kept as they were read and written back unchanged. Written from its callers:
// cqh(node, names, ns) keeps the children of node with one of those local names in that namespace, cqi(node) appends
// them to the element written, cqi() tells whether nothing is kept, cqh(other) takes another tracker's children.
using System.Collections.Generic;
using System.Xml;

internal class PropertyTracker
{
    private List<XmlElement> kept = new List<XmlElement>();

    internal void cqh(ElementNode node, string name, string namespaceUri)
    {
        cqh(node, new string[] { name }, namespaceUri);
    }

    internal void cqh(ElementNode node, string[] names, string namespaceUri)
    {
        kept.Clear();
        foreach (XmlNode child in node.ChildNodes)
        {
            if (child is XmlElement && child.NamespaceURI == namespaceUri && System.Array.IndexOf(names, child.LocalName) >= 0)
            {
                kept.Add((XmlElement)child.CloneNode(true));
            }
        }
    }

    internal void cqh(PropertyTracker source)
    {
        kept.Clear();
        foreach (XmlElement element in source.kept)
        {
            kept.Add((XmlElement)element.CloneNode(true));
        }
    }

    internal void cqi(ElementNode node)
    {
        foreach (XmlElement element in kept)
        {
            node.AppendChild(node.OwnerDocument.ImportNode(element, true));
        }
    }

    internal bool cqi()
    {
        return kept.Count == 0;
    }
}
