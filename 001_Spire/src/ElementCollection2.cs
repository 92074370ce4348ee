/*
 * Holds a named, ordered list that mixes ListAttributeSerializer and TextLineFormatter items.
 * ReadXml builds one item per child node and chooses the type by comparing the child's local name
 * with a fixed string. ToChildArray and FirstGroup filter the list by type. WriteXml writes Name
 * and then each item in list order.
 */
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using Spire.Presentation.Collections;

[DefaultMember("Item")]
internal class ElementCollection2 : ElementBase2, IEnumerable
{
    public ElementCollection2()
    {
    }

    internal string Name = "";

    private ArrayList items = new ArrayList();

    /// <summary>
    /// Keeps only the ListAttributeSerializer items in their stored order; returns an empty array
    /// when there are none.
    /// </summary>
    internal ListAttributeSerializer[] ToChildArray()
    {
        List<ListAttributeSerializer> result = new List<ListAttributeSerializer>();
        foreach (object item in items)
        {
            if (item is ListAttributeSerializer)
            {
                result.Add(item as ListAttributeSerializer);
            }
        }
        return result.ToArray();
    }

    /// <summary>
    /// Returns the earliest TextLineFormatter in the list, or null if the list holds none.
    /// </summary>
    internal TextLineFormatter FirstGroup()
    {
        foreach (object item in items)
        {
            if (item is TextLineFormatter)
            {
                return item as TextLineFormatter;
            }
        }
        return null;
    }

    public IEnumerator GetEnumerator()
    {
        return items.GetEnumerator();
    }

    public int Count()
    {
        return items.Count;
    }

    /// <summary>
    /// Accepts any ElementBase2, so an item stored here may be of a type that both ToChildArray and
    /// FirstGroup skip.
    /// </summary>
    internal int Add(ElementBase2 item)
    {
        return items.Add(item);
    }

    public ElementBase2 Item(int index)
    {
        return (ElementBase2)items[index];
    }

    /// <summary>
    /// ReadXml does not clear items, so reading a second time appends the children again after the
    /// first set.
    /// </summary>
    internal override void ReadXml(ElementNode node)
    {
        Name = node.dcg(TextLineFormatCollection.b("", 0), "", "");
        // Each item is given this collection's edd as its edb right after it is created, so every
        // child read here receives the same value.
        foreach (ElementNode child in node.ChildNodes)
        {
            // Only the local name is compared, so any child whose name differs becomes a
            // TextLineFormatter.
            if (child.LocalName == TextLineFormatCollection.b("", 0))
            {
                items.Add(new ListAttributeSerializer(child));
            }
            else
            {
                items.Add(new TextLineFormatter(child));
            }
            ((ElementBase2)items[items.Count - 1]).edb = edd;
        }
    }

    internal override void WriteXml(ElementNode node)
    {
        node.dcg(TextLineFormatCollection.b("", 4), "", Name, "");
        // Items are written in list order, each into its own child node, and each item's WriteXml
        // fills that child.
        foreach (ElementBase2 item in items)
        {
            ElementNode child;
            if (item is ListAttributeSerializer)
            {
                child = node.dch(TextLineFormatCollection.b("", 4), TextLineFormatCollection.b("", 4));
            }
            else
            {
                child = node.dch(TextLineFormatCollection.b("", 4), TextLineFormatCollection.b("", 4));
            }
            item.WriteXml(child);
        }
    }
}
