/*
 * Reads one XML element into up to three optional children and writes them back out in a fixed
 * order: first a child of one of two kinds held in a ChildHolder, then a FontScheme2, then a
 * ColorFormat. ReadXmlContent walks the element's nodes until its matching end tag and builds each
 * recognised child from the reader. WriteXmlContent emits only the children that are non-null.
 * InitializeHandlers binds the delegates that other code uses to create or assign children. The
 * create paths throw when their slot is already filled, so each child is built through them at
 * most once.
 */
using System;
using System.Xml;
using Spire.Presentation.Collections;

internal class PresentationXmlSerializer : ElementReaderBase
{
    /// <summary>
    /// Holds whichever of the two child reader kinds was read or created; the two kinds share this
    /// one slot.
    /// </summary>
    private ChildHolder items;
    private FontScheme2 body;
    private ColorFormat color;
    private ChildHolder.VoidAction itemLoader;
    private FontScheme2.FontSchemeFactory bodyFactory;
    private FontScheme2.FontSchemeChangedHandler bodyInitializer;
    private ColorFormat.ColorFactoryHandler colorFactory;
    private ColorFormat.ColorInitHandler colorInitializer;

    protected override void ReadXmlContent(XmlReader reader)
    {
        string elementName = reader.LocalName;
        CheckElement(reader);
        if (reader.IsEmptyElement)
        {
            return;
        }

        // Set after Skip, which already leaves the reader on the following node; calling Read
        // again would pass over that node. At EOF a Read is forced, returns false and ends the
        // loop.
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

            // Reading ends at the first end tag whose local name equals the element's own name,
            // captured before the loop.
            if (reader.NodeType == XmlNodeType.EndElement && reader.LocalName == elementName)
            {
                return;
            }

            skipped = false;
            // Text, whitespace and other non-element nodes are passed over one Read at a time.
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
            else if (name == TextLineFormatCollection.b("", 0))
            {
                // Each recognised child replaces any earlier value in its field, so a repeated
                // child keeps the last one read.
                items = ChildHolder.CreateChild<EffectChildReader>(TextLineFormatCollection.b("", 0), new EffectChildReader(reader));
            }
            else if (name == TextLineFormatCollection.b("", 0))
            {
                items = ChildHolder.CreateChild<EffectListChildReader>(TextLineFormatCollection.b("", 0), new EffectListChildReader(reader));
            }
            else if (name == TextLineFormatCollection.b("", 0))
            {
                body = new FontScheme2(reader);
            }
            else if (name == TextLineFormatCollection.b("", 0))
            {
                color = new ColorFormat(reader);
            }
            else
            {
                // Unknown elements are skipped whole, including their descendants.
                reader.Skip();
                skipped = true;
            }
        }
    }

    private void CheckElement(XmlReader reader)
    {
    }

    public PresentationXmlSerializer(XmlReader reader) : base(reader)
    {
    }

    public PresentationXmlSerializer()
    {
    }

    protected override void OnReset()
    {
    }

    protected override void InitializeHandlers()
    {
        itemLoader = new ChildHolder.VoidAction(LoadItem);
        bodyFactory = new FontScheme2.FontSchemeFactory(CreateBody);
        bodyInitializer = new FontScheme2.FontSchemeChangedHandler(SetBody);
        colorFactory = new ColorFormat.ColorFactoryHandler(CreateColor);
        colorInitializer = new ColorFormat.ColorInitHandler(SetColor);
    }

    protected override void OnAfterLoad()
    {
    }

    public override void WriteXmlContent(string prefix, XmlWriter writer, string ns)
    {
        writer.WriteStartElement(prefix, ns, null);

        if (items != null)
        {
            // The stored child name selects which concrete reader to unwrap; a name matching
            // neither branch writes nothing for this slot.
            string childName = items.som();
            if (childName != null)
            {
                if (childName == TextLineFormatCollection.b("", 4))
                {
                    items.soo<EffectChildReader>().WriteXmlContent(TextLineFormatCollection.b("", 4), writer, items.som());
                }
                else if (childName == TextLineFormatCollection.b("", 4))
                {
                    items.soo<EffectListChildReader>().WriteXmlContent(TextLineFormatCollection.b("", 4), writer, items.som());
                }
            }
        }

        if (body != null)
        {
            // The body is written after the items child and before the color, whatever order they
            // had when read.
            body.WriteXmlContent(TextLineFormatCollection.b("", 4), writer, TextLineFormatCollection.b("", 4));
        }

        if (color != null)
        {
            color.WriteXmlContent(TextLineFormatCollection.b("", 4), writer, TextLineFormatCollection.b("", 4));
        }

        writer.WriteEndElement();
    }

    public FontScheme2.FontSchemeFactory BodyFactory()
    {
        return bodyFactory;
    }

    public FontScheme2.FontSchemeChangedHandler BodyInitializer()
    {
        return bodyInitializer;
    }

    /// <summary>
    /// Runs through bodyFactory and throws if a body already exists. SetBody, by contrast, replaces
    /// the body without checking.
    /// </summary>
    private FontScheme2 CreateBody()
    {
        if (body != null)
        {
            throw new Exception(TextLineFormatCollection.b("", 19));
        }
        body = new FontScheme2();
        return body;
    }

    private void SetBody(FontScheme2 value)
    {
        body = value;
    }

    public ColorFormat.ColorFactoryHandler ColorFactory()
    {
        return colorFactory;
    }

    public ColorFormat.ColorInitHandler ColorInitializer()
    {
        return colorInitializer;
    }

    /// <summary>
    /// Works like CreateBody for the color slot: it throws if a color is already present, otherwise
    /// it stores and returns a new one.
    /// </summary>
    private ColorFormat CreateColor()
    {
        if (color != null)
        {
            throw new Exception(TextLineFormatCollection.b("", 19));
        }
        color = new ColorFormat();
        return color;
    }

    private void SetColor(ColorFormat value)
    {
        color = value;
    }

    public ChildHolder.VoidAction ItemLoader()
    {
        return itemLoader;
    }

    /// <summary>
    /// Runs through itemLoader. It throws if items is already set, and throws with the name
    /// appended when the name is null or matches neither kind.
    /// </summary>
    private ChildHolder LoadItem(string name)
    {
        if (items != null)
        {
            throw new Exception(TextLineFormatCollection.b("", 5));
        }

        if (name != null)
        {
            if (name == TextLineFormatCollection.b("", 5))
            {
                items = ChildHolder.CreateChild<EffectChildReader>(TextLineFormatCollection.b("", 5), new EffectChildReader());
                return items;
            }
            if (name == TextLineFormatCollection.b("", 5))
            {
                items = ChildHolder.CreateChild<EffectListChildReader>(TextLineFormatCollection.b("", 5), new EffectListChildReader());
                return items;
            }
        }

        throw new Exception(string.Concat(TextLineFormatCollection.b("", 5), name));
    }

    public ChildHolder Items()
    {
        return items;
    }

    /// <summary>
    /// Replaces items directly and skips the guard that LoadItem applies.
    /// </summary>
    public void SetItems(ChildHolder value)
    {
        items = value;
    }

    public FontScheme2 Body()
    {
        return body;
    }

    public ColorFormat Color()
    {
        return color;
    }
}
