/*
 * Holds a list of ChildElement2 entries, an optional ChartDataSerializer part and one raw node,
 * all under the child named by ListTag. ReadList moves into that child, clears Items and rebuilds
 * it from every match of ChildElement2.aijf in document order. WriteList creates the child and
 * writes the extension data first, then the items in list order, then the raw node.
 */
using System.Collections;
internal class TrendlineListElement
{

    internal XmlElementNode ListElement;

    /// <summary>
    /// Holds only ChildElement2 objects; WriteList's foreach casts each entry, so any other type
    /// would throw InvalidCastException.
    /// </summary>
    internal System.Collections.ArrayList Items = new System.Collections.ArrayList();
    internal ChartDataSerializer ExtensionData;

    internal static string ListTag;
    internal void ReadList(XmlElementNode element)
    {
        int index;
        XmlElementNode[] children;

        element = element.dck(ListTag, element.NamespaceURI);
        ListElement = element.dck(Spire.Presentation.Collections.TextLineFormatCollection.b("", 5), element.NamespaceURI);
        // Clearing first keeps a repeated read from appending duplicate entries.
        this.Items.Clear();
        children = element.dco(ChildElement2.aijf, element.NamespaceURI);

        for (index = 0; index < children.Length; index++)
        {
            var childNode = children[index];
            var child = new ChildElement2();
            child.aijg(childNode);
            this.Items.Add(child);
        }
        // ExtensionData is left unchanged when the tag is missing.
        if (element.dck(ChartDataSerializer.akqk, element.NamespaceURI) != null)
        {
            ExtensionData = new ChartDataSerializer();
            ExtensionData.akql(element);
        }
    }

    internal void WriteList(XmlElementNode element)
    {
        element = element.dcl(ListTag, element.NamespaceURI);
        if (ExtensionData != null)
        {
            ExtensionData.akqm(element);
        }
        foreach (ChildElement2 child in this.Items)
        {
            child.aijh(element);
        }
        if (ListElement != null)
        {
            element.AppendChild(ListElement);
        }
    }

    static TrendlineListElement()
    {
        ListTag = Spire.Presentation.Collections.TextLineFormatCollection.b("", 17);
    }
}
