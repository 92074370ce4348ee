/*
 * Reads and writes an XML element that is a flat list of ItemElement children. ReadContent builds
 * an ItemElement for each child start tag whose local name matches the one returned by
 * TextLineFormatCollection.b, and it skips every other element. WriteContent writes the items back
 * in list order between a start tag and an end tag. CreateItems and CreateHandlers set up the list
 * and the two delegates that callers use to add items.
 */
using System.Collections.Generic;
using System.Xml;
using System.Xml.XPath;
using System.Xml.Schema;
using System.Xml.Serialization;
using Spire.Presentation.Collections;

internal partial class ItemList2 : XmlElementBase2
{
    
    private System.Collections.Generic.List<ItemElement> items;
    
    private ItemElement.ItemCreator itemCreator;
    
    private ItemElement.ItemHandler itemHandler;

    protected override void ReadContent(System.Xml.XmlReader reader)
    {
        // True right after reader.Skip(), which has already moved the reader to the next node, so
        // the loop must not call Read again.
        bool skipped = false;
        string localName;
        string startName = reader.LocalName;
        ReadAttributes(reader);
        // A self-closing element has no items and no end tag to wait for.
        if (reader.IsEmptyElement)
        {
            return;
        }
        while (true)
        {
            // When the reader is at EOF, Read is still called so that it returns false and the
            // method ends.
            if (!skipped || reader.EOF)
            {
                if (!reader.Read())
                {
                    return;
                }
            }
            if (reader.NodeType == System.Xml.XmlNodeType.EndElement && reader.LocalName == startName)
            {
                return;
            }
            skipped = false;
            if (reader.NodeType != System.Xml.XmlNodeType.Element)
            {
                continue;
            }
            localName = reader.LocalName;
            // Only one element name is accepted; anything else, including nested unknown markup,
            // is skipped whole.
            if (localName != null && localName == TextLineFormatCollection.b("", 14))
            {
                // Repeated item elements each add a new entry, so duplicates are kept in document
                // order.
                items.Add(new ItemElement(reader));
            }
            else
            {
                reader.Skip();
                skipped = true;
            }
        }
    }
    
    private void ReadAttributes(System.Xml.XmlReader reader)
    {
    }
    
    public ItemList2(System.Xml.XmlReader reader) : 
            base(reader)
    {
    }
    
    public ItemList2()
    {
    }
    
    protected override void CreateItems()
    {
        // Must exist before ReadContent, CreateItem, AddItem or WriteContent runs, or those calls
        // throw NullReferenceException.
        items = new System.Collections.Generic.List<ItemElement>();
    }
    
    protected override void CreateHandlers()
    {
        itemCreator = new ItemElement.ItemCreator(CreateItem);
        itemHandler = new ItemElement.ItemHandler(AddItem);
    }
    
    protected override void ResetState()
    {
    }
    
    public override void WriteContent(string prefix, System.Xml.XmlWriter writer, string localName)
    {
        writer.WriteStartElement(prefix, localName, null);
        foreach (ItemElement item in items)
        {
            item.WriteContent(TextLineFormatCollection.b("", 2), writer, TextLineFormatCollection.b("", 2));
        }
        writer.WriteEndElement();
    }
    
    public ItemElement.ItemCreator ItemFactory()
    {
        return itemCreator;
    }
    
    public ItemElement.ItemHandler ItemAdded()
    {
        return itemHandler;
    }
    
    /// <summary>
    /// The new item is registered in the list before it is returned, so a caller filling it in
    /// later still has it written out.
    /// </summary>
    private ItemElement CreateItem()
    {
        ItemElement item = new ItemElement();
        items.Add(item);
        return item;
    }
    
    private void AddItem(ItemElement item)
    {
        items.Add(item);
    }
    
    public ItemElement[] GetItems()
    {
        // Returns a snapshot copy; later additions do not appear in an array that was already
        // returned.
        return items.ToArray();
    }
    
    public delegate void ElementAction(ItemList2 list);
    
    public delegate ItemList2 ElementFactory();
    
    public delegate void ElementVisitor(ItemList2 list);
}
