/*
 * Maps one XML element to an object with up to three optional child slots. The item slot holds
 * either an EffectListElement or an sprᮧ, wrapped through ChildElement.ᜀ. The other two slots hold
 * a primary sprⷳ and a secondary aqh. ReadXmlContent fills the slots from an XmlReader, and
 * WriteXmlContent writes them back in the fixed order items, primary, secondary. WireHandlers
 * builds delegates over the Create and Set methods, which the Get...Handler accessors hand out,
 * and each Create method refuses to run when its slot is already filled.
 */
using System;
using System.Xml;
using Spire.Presentation.Collections;

internal class ElementContainer : XmlElementBase2
{
    /// <summary>
    /// Holds one wrapped child at most; a later matching child element found while reading
    /// overwrites the earlier one.
    /// </summary>
    private ChildElement items;
    private sprⷳ primary;
    private aqh secondary;
    /// <summary>
    /// These delegate fields stay null until WireHandlers assigns them, so the accessors that
    /// return them give null before that call.
    /// </summary>
    private ChildElement.ElementHandler itemAddedHandler;
    private sprⷳ.bir primaryChangedHandler;
    private sprⷳ.bit primaryRemovedHandler;
    private aqh.aqi secondaryChangedHandler;
    private aqh.aqk secondaryRemovedHandler;

    public ElementContainer(XmlReader reader) : base(reader)
    {
    }

    public ElementContainer()
    {
    }

    protected override void ReadXmlContent(XmlReader reader)
    {
        string elementName = reader.LocalName;
        ReadAttributes(reader);
        // An empty element has no children and no end tag, so the slots keep whatever they held
        // before the read.
        if (reader.IsEmptyElement)
        {
            return;
        }
        // skipped records that reader.Skip() has already moved the reader onto the next node, and
        // calling Read as well would pass over that node unseen. Read therefore runs only when the
        // last step was not a skip, or when the reader is at EOF, where Read returns false and the
        // method returns.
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
            // The loop stops only at an end tag whose local name matches the element being read;
            // end tags with other names fall through and are ignored.
            if (reader.NodeType == XmlNodeType.EndElement && reader.LocalName == elementName)
            {
                return;
            }
            skipped = false;
            // Text, whitespace, comments and other non-element nodes are ignored.
            if (reader.NodeType != XmlNodeType.Element)
            {
                continue;
            }
            string name = reader.LocalName;
            if (name == null)
            {
                reader.Skip();
                skipped = true;
            }
            else if (name == TextLineFormatCollection.b("", 12))
            {
                this.items = ChildElement.ᜀ<EffectListElement>(TextLineFormatCollection.b("", 12), new EffectListElement(reader));
            }
            else if (name == TextLineFormatCollection.b("", 12))
            {
                this.items = ChildElement.ᜀ<sprᮧ>(TextLineFormatCollection.b("", 12), new sprᮧ(reader));
            }
            else if (name == TextLineFormatCollection.b("", 12))
            {
                this.primary = new sprⷳ(reader);
            }
            else if (name == TextLineFormatCollection.b("", 12))
            {
                this.secondary = new aqh(reader);
            }
            else
            {
                reader.Skip();
                skipped = true;
            }
        }
    }

    private void ReadAttributes(XmlReader reader)
    {
    }

    protected override void ResetItems()
    {
    }

    /// <summary>
    /// This must run before the Get...Handler accessors are used, and each delegate is bound to
    /// this instance's slots.
    /// </summary>
    protected override void WireHandlers()
    {
        this.itemAddedHandler = new ChildElement.ElementHandler(this.CreateItems);
        this.primaryChangedHandler = new sprⷳ.bir(this.CreatePrimary);
        this.primaryRemovedHandler = new sprⷳ.bit(this.SetPrimary);
        this.secondaryChangedHandler = new aqh.aqi(this.CreateSecondary);
        this.secondaryRemovedHandler = new aqh.aqk(this.SetSecondary);
    }

    protected override void Finish()
    {
    }

    public override void WriteXmlContent(string prefix, XmlWriter writer, string localName)
    {
        // The element is written with a null namespace URI, so the writer resolves the prefix
        // against the namespaces already in scope.
        writer.WriteStartElement(prefix, localName, (string) null);
        if (this.items != null)
        {
            // The value from items.ᜂ() picks which typed child to write; when it is null or
            // matches neither comparison, nothing is written for this slot.
            string name = this.items.ᜂ();
            if (name != null)
            {
                if (name == TextLineFormatCollection.b("", 6))
                {
                    this.items.ᜁ<EffectListElement>().WriteXmlContent(TextLineFormatCollection.b("", 6), writer, this.items.ᜂ());
                }
                else if (name == TextLineFormatCollection.b("", 6))
                {
                    this.items.ᜁ<sprᮧ>().WriteXmlContent(TextLineFormatCollection.b("", 6), writer, this.items.ᜂ());
                }
            }
        }
        if (this.primary != null)
        {
            this.primary.WriteXmlContent(TextLineFormatCollection.b("", 6), writer, TextLineFormatCollection.b("", 6));
        }
        if (this.secondary != null)
        {
            this.secondary.WriteXmlContent(TextLineFormatCollection.b("", 6), writer, TextLineFormatCollection.b("", 6));
        }
        writer.WriteEndElement();
    }

    public sprⷳ.bir GetPrimaryChangedHandler()
    {
        return this.primaryChangedHandler;
    }

    public sprⷳ.bit GetPrimaryRemovedHandler()
    {
        return this.primaryRemovedHandler;
    }

    /// <summary>
    /// Throws when a primary already exists, so this handler can only fill an empty slot, while
    /// SetPrimary replaces or clears the slot with any value, null included.
    /// </summary>
    private sprⷳ CreatePrimary()
    {
        if (this.primary != null)
        {
            throw new Exception(TextLineFormatCollection.b("", 0));
        }
        this.primary = new sprⷳ();
        return this.primary;
    }

    private void SetPrimary(sprⷳ value)
    {
        this.primary = value;
    }

    public aqh.aqi GetSecondaryChangedHandler()
    {
        return this.secondaryChangedHandler;
    }

    public aqh.aqk GetSecondaryRemovedHandler()
    {
        return this.secondaryRemovedHandler;
    }

    /// <summary>
    /// Like CreatePrimary, this fills only an empty secondary slot and throws otherwise;
    /// SetSecondary has no such check.
    /// </summary>
    private aqh CreateSecondary()
    {
        if (this.secondary != null)
        {
            throw new Exception(TextLineFormatCollection.b("", 18));
        }
        this.secondary = new aqh();
        return this.secondary;
    }

    private void SetSecondary(aqh value)
    {
        this.secondary = value;
    }

    public ChildElement.ElementHandler GetItemAddedHandler()
    {
        return this.itemAddedHandler;
    }

    /// <summary>
    /// Throws if the slot is already filled. Otherwise name selects a new, empty EffectListElement
    /// or sprᮧ, and any other name, null included, throws with the name appended to the message.
    /// </summary>
    private ChildElement CreateItems(string name)
    {
        if (this.items != null)
        {
            throw new Exception(TextLineFormatCollection.b("", 12));
        }
        if (name != null && name == TextLineFormatCollection.b("", 12))
        {
            this.items = ChildElement.ᜀ<EffectListElement>(TextLineFormatCollection.b("", 12), new EffectListElement());
        }
        else if (name != null && name == TextLineFormatCollection.b("", 12))
        {
            this.items = ChildElement.ᜀ<sprᮧ>(TextLineFormatCollection.b("", 12), new sprᮧ());
        }
        else
        {
            throw new Exception(TextLineFormatCollection.b("", 12) + name);
        }
        return this.items;
    }

    public ChildElement GetItems()
    {
        return this.items;
    }

    /// <summary>
    /// Replaces the slot directly, without the occupancy check that CreateItems makes.
    /// </summary>
    public void SetItems(ChildElement value)
    {
        this.items = value;
    }

    public sprⷳ GetPrimary()
    {
        return this.primary;
    }

    public aqh GetSecondary()
    {
        return this.secondary;
    }

    public delegate ElementContainer ElementFactory();

    public delegate void ElementAction(ElementContainer sender);

    public delegate void ElementCallback(ElementContainer sender);
}
