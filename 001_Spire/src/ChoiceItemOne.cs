/*
 * Holds at most one child element picked from a fixed set of six element types, and reads and
 * writes it as XML. ReadElement walks the reader's child elements and looks each name up in a
 * dictionary built once and kept in AttributeNames; the index it finds picks which type to
 * construct from the reader. WriteElement does the reverse with a second name table, and
 * CreateItem uses a third table to build an empty child by name through the delegate that Handler
 * returns. All three paths store their result in the same _items field.
 */
using System;
using System.Collections.Generic;
using System.Xml;

internal class ChoiceItemOne : XmlElementBase2
{
    /// <summary>
    /// The single chosen child, which carries its element name and the typed item; null until a
    /// child is read, created or set.
    /// </summary>
    private ChildElement _items;
    /// <summary>
    /// Null until InitializeHandler runs; afterwards it points at CreateItem.
    /// </summary>
    private ChildElement.ElementHandler _handler;

    /// <summary>
    /// The element's local name is captured first so the loop can stop at the end tag with the same
    /// name rather than at a nested child's end tag.
    /// </summary>
    protected override void ReadElement(XmlReader reader)
    {
        string localName = reader.LocalName;
        ReadAttributes(reader);
        // A self-closing element has no children, so _items keeps whatever value it already had.
        if (reader.IsEmptyElement)
        {
            return;
        }
        // reader.Skip already moves past the skipped element onto the next node, so this flag
        // stops the loop from calling Read a second time and losing that node. At end of file Read
        // is still called so the loop can return.
        bool skipped = false;
        while (true)
        {
            if (!skipped || reader.EOF)
            {
                if (!reader.Read())
                {
                    return;
                }
            }
            skipped = false;
            if (reader.NodeType == XmlNodeType.EndElement && reader.LocalName == localName)
            {
                return;
            }
            // Text, whitespace and other non-element nodes between children are ignored.
            if (reader.NodeType != XmlNodeType.Element)
            {
                continue;
            }
            string name = reader.LocalName;
            int index;
            // The lookup table is built on the first element met by any instance and then reused.
            if (name != null && AttributeNames.ChoiceOneReadNames == null)
            {
                AttributeNames.ChoiceOneReadNames = new Dictionary<string, int>(6)
                {
                    { Spire.Presentation.Collections.TextLineFormatCollection.b("", 13), 0 },
                    { Spire.Presentation.Collections.TextLineFormatCollection.b("", 13), 1 },
                    { Spire.Presentation.Collections.TextLineFormatCollection.b("", 13), 2 },
                    { Spire.Presentation.Collections.TextLineFormatCollection.b("", 13), 3 },
                    { Spire.Presentation.Collections.TextLineFormatCollection.b("", 13), 4 },
                    { Spire.Presentation.Collections.TextLineFormatCollection.b("", 13), 5 }
                };
            }
            // Names not in the table are skipped as a whole subtree, so unknown markup does not
            // stop parsing.
            if (name == null || !AttributeNames.ChoiceOneReadNames.TryGetValue(name, out index))
            {
                reader.Skip();
                skipped = true;
                continue;
            }
            // Each recognised child replaces _items, so if several appear, the last one read is
            // kept. The child's constructor reads from the same reader, and the loop then
            // continues from the reader's new position.
            switch (index)
            {
            case 0:
                _items = ChildElement.Create<ItemParserE>(Spire.Presentation.Collections.TextLineFormatCollection.b("", 13), new ItemParserE(reader));
                break;
            case 1:
                _items = ChildElement.Create<GradientFillElement>(Spire.Presentation.Collections.TextLineFormatCollection.b("", 13), new GradientFillElement(reader));
                break;
            case 2:
                _items = ChildElement.Create<TransitionElement>(Spire.Presentation.Collections.TextLineFormatCollection.b("", 13), new TransitionElement(reader));
                break;
            case 3:
                _items = ChildElement.Create<ItemParserF>(Spire.Presentation.Collections.TextLineFormatCollection.b("", 13), new ItemParserF(reader));
                break;
            case 4:
                _items = ChildElement.Create<ItemElementD>(Spire.Presentation.Collections.TextLineFormatCollection.b("", 13), new ItemElementD(reader));
                break;
            case 5:
                _items = ChildElement.Create<ItemParserA>(Spire.Presentation.Collections.TextLineFormatCollection.b("", 13), new ItemParserA(reader));
                break;
            default:
                reader.Skip();
                skipped = true;
                break;
            }
        }
    }

    private void ReadAttributes(XmlReader reader)
    {
    }

    public ChoiceItemOne(XmlReader reader)
        : base(reader)
    {
    }

    public ChoiceItemOne()
    {
    }

    protected override void ResetItems()
    {
    }

    protected override void InitializeHandler()
    {
        _handler = new ChildElement.ElementHandler(CreateItem);
    }

    protected override void ClearState()
    {
    }

    /// <summary>
    /// The outer element is always written. If _items is null or its name is not in the write
    /// table, the output is an empty element with that name.
    /// </summary>
    public override void WriteElement(string prefix, XmlWriter writer, string localName)
    {
        writer.WriteStartElement(prefix, localName, null);
        if (_items != null)
        {
            string name = _items.GetName();
            int index;
            if (name != null)
            {
                if (AttributeNames.ChoiceOneWriteNames == null)
                {
                    AttributeNames.ChoiceOneWriteNames = new Dictionary<string, int>(6)
                    {
                        { Spire.Presentation.Collections.TextLineFormatCollection.b("", 6), 0 },
                        { Spire.Presentation.Collections.TextLineFormatCollection.b("", 6), 1 },
                        { Spire.Presentation.Collections.TextLineFormatCollection.b("", 6), 2 },
                        { Spire.Presentation.Collections.TextLineFormatCollection.b("", 6), 3 },
                        { Spire.Presentation.Collections.TextLineFormatCollection.b("", 6), 4 },
                        { Spire.Presentation.Collections.TextLineFormatCollection.b("", 6), 5 }
                    };
                }
                // Each child is written under the name stored in _items rather than a fixed name,
                // so a name read in is written back out unchanged.
                if (AttributeNames.ChoiceOneWriteNames.TryGetValue(name, out index))
                {
                    switch (index)
                    {
                    case 0:
                        _items.GetItem<ItemParserE>().WriteElement(Spire.Presentation.Collections.TextLineFormatCollection.b("", 6), writer, _items.GetName());
                        break;
                    case 1:
                        _items.GetItem<GradientFillElement>().WriteElement(Spire.Presentation.Collections.TextLineFormatCollection.b("", 6), writer, _items.GetName());
                        break;
                    case 2:
                        // This child type is written through WriteXml; the other five use
                        // WriteElement with the same arguments.
                        _items.GetItem<TransitionElement>().WriteXml(Spire.Presentation.Collections.TextLineFormatCollection.b("", 6), writer, _items.GetName());
                        break;
                    case 3:
                        _items.GetItem<ItemParserF>().WriteElement(Spire.Presentation.Collections.TextLineFormatCollection.b("", 6), writer, _items.GetName());
                        break;
                    case 4:
                        _items.GetItem<ItemElementD>().WriteElement(Spire.Presentation.Collections.TextLineFormatCollection.b("", 6), writer, _items.GetName());
                        break;
                    case 5:
                        _items.GetItem<ItemParserA>().WriteElement(Spire.Presentation.Collections.TextLineFormatCollection.b("", 6), writer, _items.GetName());
                        break;
                    }
                }
            }
        }
        writer.WriteEndElement();
    }

    public ChildElement.ElementHandler Handler()
    {
        return _handler;
    }

    /// <summary>
    /// Builds an empty child by name, for callers that fill in the element themselves rather than
    /// parsing it from a reader.
    /// </summary>
    private ChildElement CreateItem(string name)
    {
        // Only one child is allowed, so a second request throws even when the name is valid;
        // calling SetItems(null) first clears the slot.
        if (_items != null)
        {
            throw new Exception(Spire.Presentation.Collections.TextLineFormatCollection.b("", 3));
        }
        int index;
        if (name == null)
        {
            // A null name is rejected before the dictionary lookup, because TryGetValue would
            // throw ArgumentNullException on a null key.
            throw new Exception(string.Concat(Spire.Presentation.Collections.TextLineFormatCollection.b("", 3), name));
        }
        if (AttributeNames.ChoiceOneCreateNames == null)
        {
            AttributeNames.ChoiceOneCreateNames = new Dictionary<string, int>(6)
            {
                { Spire.Presentation.Collections.TextLineFormatCollection.b("", 3), 0 },
                { Spire.Presentation.Collections.TextLineFormatCollection.b("", 3), 1 },
                { Spire.Presentation.Collections.TextLineFormatCollection.b("", 3), 2 },
                { Spire.Presentation.Collections.TextLineFormatCollection.b("", 3), 3 },
                { Spire.Presentation.Collections.TextLineFormatCollection.b("", 3), 4 },
                { Spire.Presentation.Collections.TextLineFormatCollection.b("", 3), 5 }
            };
        }
        // An unknown name throws here rather than being skipped as in ReadElement, so creation is
        // stricter than parsing.
        if (!AttributeNames.ChoiceOneCreateNames.TryGetValue(name, out index))
        {
            throw new Exception(string.Concat(Spire.Presentation.Collections.TextLineFormatCollection.b("", 3), name));
        }
        switch (index)
        {
        case 0:
            _items = ChildElement.Create<ItemParserE>(Spire.Presentation.Collections.TextLineFormatCollection.b("", 3), new ItemParserE());
            break;
        case 1:
            _items = ChildElement.Create<GradientFillElement>(Spire.Presentation.Collections.TextLineFormatCollection.b("", 3), new GradientFillElement());
            break;
        case 2:
            _items = ChildElement.Create<TransitionElement>(Spire.Presentation.Collections.TextLineFormatCollection.b("", 3), new TransitionElement());
            break;
        case 3:
            _items = ChildElement.Create<ItemParserF>(Spire.Presentation.Collections.TextLineFormatCollection.b("", 3), new ItemParserF());
            break;
        case 4:
            _items = ChildElement.Create<ItemElementD>(Spire.Presentation.Collections.TextLineFormatCollection.b("", 3), new ItemElementD());
            break;
        case 5:
            _items = ChildElement.Create<ItemParserA>(Spire.Presentation.Collections.TextLineFormatCollection.b("", 3), new ItemParserA());
            break;
        default:
            throw new Exception(string.Concat(Spire.Presentation.Collections.TextLineFormatCollection.b("", 3), name));
        }
        // The same instance is stored and returned, so changes the caller makes to it show up in a
        // later WriteElement.
        return _items;
    }

    public ChildElement Items()
    {
        return _items;
    }

    /// <summary>
    /// Replaces the child without checking its name; WriteElement writes nothing for a name that is
    /// not in its table.
    /// </summary>
    public void SetItems(ChildElement items)
    {
        _items = items;
    }

    public delegate ChoiceItemOne ReaderFactory();
    public delegate void ReaderAction(ChoiceItemOne item);
    public delegate void ReaderCallback(ChoiceItemOne item);
}
